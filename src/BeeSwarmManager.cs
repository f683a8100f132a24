/*
 * Spawns a swarm of bee objects around parentPoint and moves each one along alternating arcs.
 * Start points the Follower at a target, then builds numberOfBees Bee records. Each physics step,
 * FixedUpdate shifts every record's arc by how far parentPoint moved and then advances it one
 * step. spawnSwarm is a separate path: its bees are driven by their own moveBee coroutines and are
 * never added to the bees list.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class BeeSwarmManager : MonoBehaviour
{
    public GameObject beePrefab;
    public GameObject parentPoint;
    public int numberOfBees = 20;
    public bool spawnedBee;
    private List<Bee> bees;
    private Follower myFollower;

    public Transform target;
    // Start is called before the first frame update

    void Start()
    {


        //Get AI pathfinding component
        myFollower = GetComponent<Follower>();

        //debugging
        if (myFollower == null) { Debug.LogWarning("Bees are not AI enabled"); }

        //follow a target
        if (target == null)
        {
            // With no target assigned, the object tagged "Player" is followed and ChangeTarget
            // gets an explicit false. Otherwise the one-argument overload is used.
            myFollower.ChangeTarget(GameObject.FindGameObjectWithTag("Player").transform, false);
        }
        else
        {
            myFollower.ChangeTarget(target);
        }


        //Creat Bees
        bees = new List<Bee>();
        // Each bee starts at a random offset of up to ±0.5 on x and y from parentPoint, on the
        // same z.
        for (int i = 0; i < numberOfBees; i++)
        {
            float randPointX = Random.Range(-0.5f, 0.5f);
            float randPointY = Random.Range(-0.5f, 0.5f);
            Transform spawnPos = parentPoint.GetComponent<Transform>();
            GameObject bee = Instantiate(beePrefab, parentPoint.transform);
            Vector3 newPos = new Vector3(spawnPos.position.x + randPointX, spawnPos.position.y + randPointY, spawnPos.position.z);
            bee.GetComponent<Transform>().position = newPos;

            // The arc runs from a point up to 1 unit left of the spawn to a point up to 1 unit
            // right. Its control point sits above their midpoint by 1–2 units. For example, spawn
            // (0,0), left -0.4, right 0.6 and a raise of 1.5 give a control point of (0.1,1.5).
            // The curve then peaks at (0.1,0.75), because a quadratic curve reaches half the
            // control point's height.
            Vector3 currentStepMovementTargetUp = new Vector3(newPos.x - Random.Range(0f, 1f),
                newPos.y, newPos.z);
            Vector3 currentStepMovementTargetDownwards = new Vector3(newPos.x + Random.Range(0f, 1f),
                newPos.y, newPos.z);

            Vector3 currentStepMovementTargetMiddle = currentStepMovementTargetUp + (currentStepMovementTargetDownwards - currentStepMovementTargetUp) / 2
                + Vector3.up * Random.Range(1f, 2f);
            // The parent's position is stored so that updatePosition can later shift the arc by
            // the parent's movement since this moment.
            bees.Add(new Bee(currentStepMovementTargetUp, currentStepMovementTargetMiddle, currentStepMovementTargetDownwards, bee, parentPoint.transform.position));

        }
    }
    /// <summary>
    /// Shifting happens before stepping. This way each bee's position this step is computed from
    /// the parent's current position.
    /// </summary>
    private void FixedUpdate()
    {
        Vector3 currPoint = parentPoint.transform.position;
        for (int i = 0; i < bees.Count; ++i)
        {
            bees[i].updatePosition(currPoint);
        }
        for (int i = 0; i < bees.Count; ++i)
        {
            bees[i].lerpOnce();
        }
    }


    /// <summary>
    /// Spawns size bees around pos, one after another with a short random pause of 0.001–0.01 s
    /// between them. They are parented to parentPoint, but their world position is overwritten on
    /// every step of moveBee, so they stay on arcs fixed around pos.
    /// </summary>
    public IEnumerator spawnSwarm(Transform pos, int size = 10)
    {
        int i = 0;
        while (i < size)
        {
            float randPointX = UnityEngine.Random.Range(-0.5f, 0.5f);
            float randPointY = UnityEngine.Random.Range(-0.5f, 0.5f);
            Transform spawnPos = pos;
            GameObject bee = Instantiate(beePrefab, parentPoint.transform);
            Vector3 newPos = new Vector3(spawnPos.position.x + randPointX, spawnPos.position.y + randPointY, spawnPos.position.z);
            bee.GetComponent<Transform>().position = newPos;

            Vector3 currentStepMovementTargetUp = new Vector3(newPos.x - UnityEngine.Random.Range(0f, 1f),
                newPos.y, newPos.z);
            Vector3 currentStepMovementTargetDownwards = new Vector3(newPos.x + UnityEngine.Random.Range(0f, 1f),
                newPos.y, newPos.z);

            Vector3 currentStepMovementTargetMiddle = currentStepMovementTargetUp + (currentStepMovementTargetDownwards - currentStepMovementTargetUp) / 2
                + Vector3.up * UnityEngine.Random.Range(1f, 2f);

            StartCoroutine(moveBee(currentStepMovementTargetUp, currentStepMovementTargetMiddle, currentStepMovementTargetDownwards, bee));
            yield return new WaitForSeconds(UnityEngine.Random.Range(0.001f, 0.01f));
            i++;
        }
    }

    /// <summary>
    /// Runs until the bee or this component is destroyed. Each pass advances a quadratic Bezier
    /// curve through pos0, pos1 and pos2 by 0.03 and waits 0.01 s. One arc therefore takes about 34
    /// steps.
    /// </summary>
    public IEnumerator moveBee(Vector3 p0, Vector3 p1, Vector3 p2, GameObject bee)
    {
        Vector3 pos0 = p0;
        Vector3 pos1 = p1;
        Vector3 pos2 = p2;
        bool up = true;
        float count = 0;
        do
        {
            count += 0.03f;
            Vector3 t0 = Vector3.Lerp(pos0, pos1, count);
            Vector3 t1 = Vector3.Lerp(pos1, pos2, count);
            // Lerping between the two lerps gives the quadratic curve. Unity clamps t to 1, so an
            // overshoot such as 1.02 lands exactly on pos2.
            bee.GetComponent<Transform>().position = Vector3.Lerp(t0, t1, count);

            // At the end of an arc, the endpoints swap so the bee travels back. The control point
            // alternates between a dip of 0–1 below the midpoint and a rise of 1–3 above it, and
            // the sprite flips with each direction change.
            if (count >= 1f)
            {
                count = 0;
                if (up)
                {
                    pos1 = pos0 + (pos2 - pos0) / 2
                        + Vector3.down * UnityEngine.Random.Range(0f, 1f);
                    Vector3 temp = new Vector3(pos0.x, pos0.y, pos0.z);
                    pos0 = pos2;
                    pos2 = temp;
                    up = false;
                    bee.GetComponent<SpriteRenderer>().flipX = false;
                }
                else
                {
                    pos1 = pos0 + (pos2 - pos0) / 2
                        + Vector3.up * UnityEngine.Random.Range(1f, 3f);
                    Vector3 temp = new Vector3(pos0.x, pos0.y, pos0.z);
                    pos0 = pos2;
                    pos2 = temp;
                    up = true;
                    bee.GetComponent<SpriteRenderer>().flipX = true;
                }

            }


            yield return new WaitForSeconds(0.01f);

        } while (true);

    }
}
/// <summary>
/// Holds one bee's arc state for BeeSwarmManager's FixedUpdate. It uses the same arc-and-swap
/// motion as moveBee, but one step per call rather than on a timer.
/// </summary>
public class Bee
{
    public GameObject obj;
    public Vector3 pos0;
    public Vector3 pos1;
    public Vector3 pos2;
    bool up;
    float count;
    Vector3 parentPoint;

    public Bee(Vector3 p0, Vector3 p1, Vector3 p2, GameObject bee, Vector3 point)
    {
        obj = bee;
        pos0 = p0;
        pos1 = p1;
        pos2 = p2;
        up = true;
        count = 0;
        parentPoint = point;
    }

    /// <summary>
    /// Called once per physics step, so one arc takes about 34 fixed updates rather than 34 waits
    /// of 0.01 s.
    /// </summary>
    public void lerpOnce()
    {
        count += 0.03f;
        Vector3 t0 = Vector3.Lerp(pos0, pos1, count);
        Vector3 t1 = Vector3.Lerp(pos1, pos2, count);
        obj.GetComponent<Transform>().position = Vector3.Lerp(t0, t1, count);

        // On the first completed arc, up is true, so the return arc dips below the midpoint. After
        // that, rises of 1–3 alternate with dips of 0–1.
        if (count >= 1f)
        {
            count = 0;
            if (up)
            {
                pos1 = pos0 + (pos2 - pos0) / 2
                    + Vector3.down * UnityEngine.Random.Range(0f, 1f);
                Vector3 temp = new Vector3(pos0.x, pos0.y, pos0.z);
                pos0 = pos2;
                pos2 = temp;
                up = false;
                obj.GetComponent<SpriteRenderer>().flipX = false;
            }
            else
            {
                pos1 = pos0 + (pos2 - pos0) / 2
                    + Vector3.up * UnityEngine.Random.Range(1f, 3f);
                Vector3 temp = new Vector3(pos0.x, pos0.y, pos0.z);
                pos0 = pos2;
                pos2 = temp;
                up = true;
                obj.GetComponent<SpriteRenderer>().flipX = true;
            }

        }

    }

    /// <summary>
    /// Moves all three control points by the parent's displacement since the last call. For
    /// example, a parent moving from (2,0,0) to (2.5,0.1,0) shifts each point by (0.5,0.1,0), so
    /// the arc travels with the parent.
    /// </summary>
    public void updatePosition(Vector3 newParentPoint)
    {
        float x = newParentPoint.x - parentPoint.x;
        float y = newParentPoint.y - parentPoint.y;
        float z = newParentPoint.z - parentPoint.z;
        parentPoint = newParentPoint;
        pos0.x += x;
        pos0.y += y;
        pos0.z += z;
        pos1.x += x;
        pos1.y += y;
        pos1.z += z;
        pos2.x += x;
        pos2.y += y;
        pos2.z += z;
    }
}
