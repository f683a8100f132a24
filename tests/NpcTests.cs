/*
 * Tests NPC movement and behaviour: Clint walking and fleeing, an ally's melee hits, a crow's
 * patrol and throws, Patchie's surfing and minigame, and a bee swarm. Walker builds each NPC as a
 * kinematic body moved by a Follower, with a CharacterAnimator wired to the Walk and Idle states
 * and the X parameter, and then adds the behaviour under test. Spot makes bare transforms used as
 * destinations and targets. Luna and the list of relayed events come from CombatTests helpers, and
 * Run advances time between assertions, so the distances and durations here are tuned together.
 */
using Rewired;
using UnityEngine;
using Xunit;

public class NpcTests : GameTest
{
    /// <summary>
    /// The body is kinematic, so physics never pushes it and only the Follower moves it. Speed is 5
    /// and keepDistance starts off. The animator's private state and parameter names are set
    /// through reflection.
    /// </summary>
    static T Walker<T>(string name, float x, float y) where T : Component
    {
        GameObject go = new GameObject(name);
        go.transform.position = new Vector3(x, y, 0);
        go.AddComponent<Rigidbody2D>().isKinematic = true;
        Follower f = go.AddComponent<Follower>();
        f.speed = 5;
        f.keepDistance = false;
        CharacterAnimator a = go.AddComponent<CharacterAnimator>();
        SetField(a, "startMovingAnim", "Walk");
        SetField(a, "stopMovingAnim", "Idle");
        SetField(a, "horizontalMoveValue", "X");
        return go.AddComponent<T>();
    }

    static Transform Spot(float x, float y, Transform parent = null)
    {
        Transform t = new GameObject("Spot").transform;
        // The parent is set before the position, so the given coordinates are world coordinates
        // whatever the parent.
        t.SetParent(parent, false);
        t.position = new Vector3(x, y, 0);
        return t;
    }

    [Fact]
    public void ClintWalksToHisSpotRelaysHisEventAndFleesBees()
    {
        Clint clint = null;
        Build(() =>
        {
            CombatTests.Luna();
            clint = Walker<Clint>("Clint", 0, 4);
            clint.safePoint = Spot(-6, 4);
        });
        Frame();
        Follower follower = clint.GetComponent<Follower>();
        Animator anim = clint.GetComponent<Animator>();
        // Moving right sets X to 1. On arrival Clint idles facing left (X -1), and only then is
        // "Arrived" relayed.
        clint.GoHere(Spot(6, 4), false, "Arrived", Facing.Left);
        Run(2.5f);
        Assert.Equal(1, anim.GetFloat("X"));
        Assert.DoesNotContain("Arrived", CombatTests.Heard());
        Run(2);
        Assert.InRange(clint.transform.position.x, 5, 6);
        Assert.Equal("Idle", anim.currentStateName);
        Assert.Equal(-1, anim.GetFloat("X"));
        Assert.Contains("Arrived", CombatTests.Heard());
        // An object tagged Enemy sends Clint to his safe point. Once it is destroyed he follows
        // Luna with keepDistance turned on.
        GameObject bee = new GameObject("Bee") { tag = "Enemy" };
        Run(4);
        Assert.Same(clint.safePoint, follower.target);
        Assert.InRange(clint.transform.position.x, -6, -5);
        Object.Destroy(bee);
        Run(1.5f);
        Assert.Equal("Luna", follower.target.name);
        Assert.True(follower.keepDistance);
    }

    [Fact]
    public void ClintsStickHitOnThrowWalksUpToTheBarrierOnlyWithAThrowItem()
    {
        Clint clint = null;
        BreakableObject barrier = null;
        Build(() =>
        {
            PlayerFighter f = CombatTests.Luna();
            clint = Walker<Clint>("Clint", 0, 4);
            clint.luna = f;
            barrier = Make<BreakableObject>("Barrier");
            barrier.maxHP = 1;
            barrier.unbroken = new GameObject("Whole");
            barrier.broken = new GameObject("Rubble");
            barrier.particleSystemOnHit = barrier.gameObject.AddComponent<ParticleSystem>();
            Transform target = Spot(4, 4, barrier.transform);
            target.gameObject.AddComponent<BoxCollider2D>();
            clint.gameObject.AddComponent<AllyAttacker>().SetTarget(target.gameObject);
        });
        Frame();
        // stickHit is bound to the Throw action. With "nothing" equipped Clint stays at x 0; with
        // the crystal he walks up and breaks the one-HP barrier through its collider child.
        DynamicInputController.InputController.AddEventToInput("Throw", clint.stickHit);
        clint.luna.EquipThrowItem("nothing");
        InputSim.PressAction("Throw");
        Run(3);
        Assert.Equal(0, clint.transform.position.x);
        clint.luna.EquipThrowItem("crystal");
        InputSim.PressAction("Throw");
        Run(3);
        Assert.True(barrier.broken.activeSelf);
    }

    [Fact]
    public void AnAllyHitsARootEnemyAndRetriesAgainAfterItsTargetWasCleared()
    {
        AllyAttacker ally = null;
        EnemyController crow = null;
        Build(() =>
        {
            CombatTests.Luna();
            ally = Walker<AllyAttacker>("Ally", 0, 4);
            crow = Make<EnemyController>("Crow");
            crow.gameObject.AddComponent<BoxCollider2D>();
            crow.transform.position = new Vector3(0.8f, 4, 0);
        });
        Frame();
        ally.SetTarget(crow.gameObject);
        // At 0.8 units the crow is in reach and loses a point of health. At 20 units the attack
        // fails, and after the target is cleared and set again a retry lands within five seconds.
        Assert.True(ally.AttackOnce());
        Assert.Equal(2, crow.Health);

        crow.transform.position = new Vector3(20, 4, 0);
        Assert.False(ally.AttackOnce());
        ally.SetTarget(null);
        Run(1.1f);
        ally.SetTarget(crow.gameObject);
        Assert.False(ally.AttackOnce());
        Run(5);
        Assert.Equal(1, crow.Health);
    }

    [Fact]
    public void CrowPatrolsThrowsAtLunaAndFliesOffWhenLow()
    {
        EnemyController crow = null;
        Build(() =>
        {
            PlayerFighter f = CombatTests.Luna();
            DestinationMovement patrol = Walker<DestinationMovement>("Crow", 0, 5);
            // The Follower starts aimed at the first destination, so the patrol begins toward x 3
            // before turning back toward x -3.
            patrol.destinations = new[] { Spot(3, 5), Spot(-3, 5) };
            patrol.goInOrder = patrol.attackAtDest = true;
            patrol.timeAtDest = .5f;
            patrol.GetComponent<Follower>().target = patrol.destinations[0];
            RangedAttacker thrower = patrol.gameObject.AddComponent<RangedAttacker>();
            thrower.target = f.transform;
            thrower.projectile = CombatTests.Item("crystal", false);
            thrower.projectile.GetComponent<Rigidbody2D>().mass = 1;
            thrower.projectileLayer = "EnemyProjectile";
            thrower.leftThrowStart = thrower.rightThrowStart = thrower.backwardThrowStart = patrol.transform;
            // The forward throw point sits one unit below the crow (y 4 against 5), matching the
            // 0.8 to 1.2 offset checked on the stone.
            thrower.forwardThrowStart = Spot(0, 4, patrol.transform);
            crow = patrol.gameObject.AddComponent<EnemyController>();
            crow.lowHealth = 1;
            CrowController c = patrol.gameObject.AddComponent<CrowController>();
            c.flyAwayPoint = Spot(-12, 5);
            c.flyOffScreenX = -8;
        });
        Run(1.5f);
        Throwable stone = Object.FindObjectOfType<Throwable>();
        Assert.Equal(11, stone.gameObject.layer);
        Assert.InRange(stone.thrower.y - stone.transform.position.y, .8f, 1.2f);
        Run(1.5f);
        Assert.True(crow.transform.position.x < -1);
        // Dropping the crow to its low-health threshold makes it fly off and be destroyed within
        // four seconds.
        crow.adjustHealth(-2);
        Run(4);
        Assert.True(crow == null);
    }

    [Fact]
    public void PatchieSurfsAcrossWaterRelaysArrivalAndBlocksLunaInTheMinigame()
    {
        Patchie p = null;
        Transform luna = null;
        Build(() =>
        {
            luna = CombatTests.Luna().transform;
            p = Walker<Patchie>("Patchie", 0, -5);
            p.gameObject.AddComponent<BoxCollider2D>();
            p.GetComponent<Follower>().player = luna.gameObject;
            p.surfSpeed = 8;
            p.checkLunaTime = .5f;
            p.leftMinigamePoint = Spot(4, -5);
            p.rightMinigamePoint = Spot(14, -5);
            BoxCollider2D water = Make<SurfWater>("Water").gameObject.AddComponent<BoxCollider2D>();
            water.isTrigger = true;
            water.size = new Vector2(4, 4);
            // The water spans x 2 to 6 on Patchie's path, so she surfs only while crossing it and
            // is idle again at x 9.
            water.transform.position = new Vector3(4, -5, 0);
        });
        Frame();
        Follower follower = p.GetComponent<Follower>();
        p.GoHere(Spot(9, -5), false, "Arrived");
        Run(2.7f);
        Assert.True(p.isSurfing);
        Assert.Equal("StartSurfing", p.GetComponent<Animator>().currentStateName);
        Run(2);
        Assert.False(p.isSurfing);
        Assert.Equal("Idle", p.GetComponent<Animator>().currentStateName);
        Assert.Contains("Arrived", CombatTests.Heard());
        // The minigame raises the Follower speed to surfSpeed and aims at the left point. With
        // Luna moved far right, the next check after checkLunaTime switches to the right point,
        // and ending restores speed 5.
        p.StartMinigame();
        Frame();
        Assert.Equal(8, follower.speed);
        Assert.Same(p.leftMinigamePoint, follower.target);
        luna.position = new Vector3(20, 0, 0);
        Run(.6f);
        Assert.Same(p.rightMinigamePoint, follower.target);
        p.EndMinigame();
        Assert.Equal(5, follower.speed);
    }

    [Fact]
    public void BeeSwarmSpawnsTwentyBeesThatTravelWithItTowardLuna()
    {
        BeeSwarmManager swarm = null;
        Build(() =>
        {
            CombatTests.Luna();
            swarm = Walker<BeeSwarmManager>("Swarm", 8, 0);
            swarm.parentPoint = swarm.gameObject;
            swarm.beePrefab = EngineLoop.NewPrefab("Bee", typeof(SpriteRenderer));
        });
        // After four seconds the swarm holds 20 bee children, has moved from x 8 to between 0 and
        // 2, and keeps every bee within two units of it horizontally.
        Run(4);
        Assert.Equal(20, swarm.transform.childCount);
        Assert.InRange(swarm.transform.position.x, 0, 2);
        foreach (Transform bee in swarm.transform)
        {
            Assert.InRange(bee.position.x - swarm.transform.position.x, -2, 2);
        }
    }
}
