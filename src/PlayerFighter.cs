/*
 * Handles the player's combat state: saved health and poison, the heart UI, a water slap in one of
 * four directions, aimed throws of the equipped item, and where the crosshairs sit each physics
 * step. Start loads health, poison and the equipped item from PlayerPrefs, builds the hearts and
 * the name-to-prefab table, then opens a window in which the player takes no damage. Damage goes
 * through adjustHealth or adjustHealthImmediately, which share the isCurrentlyDamageable gate,
 * refresh the hearts and can start playerController.Die. WaterSlap and Throw share the canAttack
 * cooldown, and FixedUpdate moves the crosshairs only while a real throw item is equipped.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Rewired;
using Cinemachine;
using Cinemachine.PostFX;
using static Settings;
using UnityEngine.UI;

public class PlayerFighter : MonoBehaviour, IHealthController, IDamageController
{
    #region Setting / Getting values
    /// <summary>
    /// Read-only views; health itself changes only through adjustHealth, adjustHealthImmediately
    /// and RestoreHealth.
    /// </summary>
    public float Health {
        get { return health;}
    }
    public string TargetType {
        get {return targetType;}
    }
    public int MaxHealth {
        get { return maxHealth;}
    }
    #endregion
    /// <summary>
    /// Sets how many hearts Start builds and the upper clamp for health; half of it is the
    /// threshold below which the camera tint is updated.
    /// </summary>
    [SerializeField] private int maxHealth = 5;
    /// <summary>
    /// Replaced in Start by the stored value or by maxHealth, so the inspector value has no effect
    /// at runtime. Kept as a float so one heart can be partly filled.
    /// </summary>
    [SerializeField] private float health = 10f;
    [SerializeField] private string targetType = "Enemy";
    /// <summary>
    /// Full width in degrees of the cone around the movement direction where mouse aim is followed;
    /// UpdateForMouse compares against half of it (180 gives 90, the front half-plane).
    /// </summary>
    [SerializeField] private int rangeAngle = 180;
    /// <summary>
    /// Radius around the crosshairs in which an enemy captures them during mouse or controller
    /// auto-lock; the comparison is strict, so an enemy exactly at this distance is not taken.
    /// </summary>
    [SerializeField] private float autoLockDistance = .1f;
    /// <summary>
    /// Width of the keyboard auto-lock fan, swept in 15 degree steps from -autoLockAngle/2.
    /// </summary>
    [SerializeField] private int autoLockAngle = 90;
    /// <summary>
    /// Filled by AddEnemy and shrunk by RemoveEnemy; battle music stops when it empties, and
    /// auto-lock scans it.
    /// </summary>
    private List<GameObject> enemiesInScene = new List<GameObject>();
    /// <summary>
    /// Key into the ItemList dictionaries and throwItemList; an empty string or "nothing" means no
    /// throw item is equipped.
    /// </summary>
    private string equippedThrowItem = "";
    private Dictionary<string, GameObject> throwItemList = new Dictionary<string, GameObject>();
    public List<Image> healthDisplay = new List<Image>();
    public int damageWaitTime = 3;
    public float attackWaitTime = .5f;
    public int numTotalFlashes = 10;
    public string[] throwItemNames;
    public GameObject[] throwItemPrefabs;
    public Transform crossHairs;
    public Transform luna;
    /// <summary>
    /// Last normalized movement direction, written by SetDirection; it keeps its value while the
    /// player stands still.
    /// </summary>
    private Vector2 direction;
    private Vector2 prev;
    public float waterSlapRange;
    public int waterSlapDamage;
    public GameObject heartPF;
    public RectTransform healthDisplayStartPoint;
    /// <summary>
    /// False from the start of Start until the first WaitToTakeMoreDamage ends, and again after
    /// each accepted hit.
    /// </summary>
    private bool isCurrentlyDamageable;
    private PlayerController playerController;
    private PlayerWaterController playerWaterController;
    public ColorAdjustmentController cameraColorPostProcessor;
    private CharacterAnimator characterAnimator;
    private bool isPoisoned = false;
    /// <summary>
    /// Set from outside; when BePoisoned sees it true, the poison loop ends for good rather than
    /// waiting.
    /// </summary>
    public bool poisonPaused;
    /// <summary>
    /// Handle kept so that a second poisoning replaces the running loop instead of adding another.
    /// </summary>
    private Coroutine poisonCoroutine;
    public SpriteRenderer spriteRenderer;
    private LayerMask raycastLayers;
    /// <summary>
    /// Shared cooldown flag for WaterSlap and Throw, cleared and restored by WaitToAttackEnum.
    /// </summary>
    private bool canAttack;
    private Coroutine attackWaitCoroutine;
    /// <summary>
    /// Crosshair speed per second for controller aiming. The Set/Add methods fill it, and
    /// FixedUpdate zeroes it after each step, so input has to be sent again every step.
    /// </summary>
    private Vector3 crossHairsDir;
    // Start is called before the first frame update
    void Start()
    {
        // Missing components only log a warning; later calls such as Die or UseWater still use
        // these references.
        playerController = GetComponent<PlayerController>();
        if(playerController == null) {
            Debug.LogWarning("No player controller attached to Luna");
        }

        characterAnimator = GetComponent<CharacterAnimator>();
        playerWaterController = GetComponent<PlayerWaterController>();
        if(playerWaterController == null) {
            Debug.LogWarning("No player water controller attached to Luna");
        }

        // On first run health and the stored health are seeded from maxHealth. Later runs load the
        // saved value.
        if (!PlayerPrefs.HasKey("CurrentHealth")) {
            PlayerPrefs.SetFloat("CurrentHealth", maxHealth);
            this.health = maxHealth;
        }
        else {
            this.health = PlayerPrefs.GetFloat("CurrentHealth");
        }
        this.direction = new Vector2(1,0);
        this.crossHairsDir = new Vector3(0f, 0f, 0f);
        this.prev = new Vector2(this.transform.position.x, this.transform.position.y);
        // Hearts rise by half the prefab height while x flips between 6 and -6, giving a zigzag:
        // heart 0 at (6,0), heart 1 at (-6,h/2), heart 2 at (6,h).
        float increase = heartPF.GetComponent<RectTransform>().sizeDelta.y/2f;
        float heartX = 6;
        // Every layer except Ignore Raycast and Player, so the water slap ray skips objects on
        // those two layers.
        raycastLayers = ~LayerMask.GetMask("Ignore Raycast", "Player");
        //show heart health display
        for(int i = 0; i < Mathf.RoundToInt(maxHealth); i++) {
            GameObject newHeart = Instantiate(heartPF, healthDisplayStartPoint);
            newHeart.GetComponent<RectTransform>().localPosition = new Vector2(heartX, increase * i);
            healthDisplay.Add(newHeart.GetComponent<Image>());
            heartX = -heartX;
        }
        // Names and prefabs are paired by index up to the shorter array; a repeated name would
        // make Dictionary.Add throw.
        for (int i = 0; i < throwItemNames.Length && i < throwItemPrefabs.Length; i++) {
            throwItemList.Add(throwItemNames[i], throwItemPrefabs[i]);
        }
        UpdateHealthDisplay();
        UpdateCameraColor();
        
        // The stored selection is one-based, so 0 or a missing key equips nothing. A stored 2
        // equips throwItemNames[1].
        if (PlayerPrefs.HasKey("CurrentlySelectedThrow") && PlayerPrefs.GetInt("CurrentlySelectedThrow") > 0) {
            EquipThrowItem(throwItemNames[PlayerPrefs.GetInt("CurrentlySelectedThrow") - 1]);
        }
        else {
            EquipThrowItem("");
        }

        // A saved poison flag restarts the poison at 0.1 damage every 30 seconds.
        if (!PlayerPrefs.HasKey("IsPoisoned")) {
            isPoisoned = false;
        }
        else if(PlayerPrefs.GetInt("IsPoisoned") == 1) {
            isPoisoned = true;
            GetPoisoned(30f, .1f);
        }
        else {
            isPoisoned = false;
        }
        canAttack = true;
        attackWaitCoroutine = null;
        // Starts the spawn window in which the player takes no damage; it lasts damageWaitTime
        // seconds.
        StartCoroutine(WaitToTakeMoreDamage());
    }
    /// <summary>
    /// Switches between col and opaque white every 0.1 s, so each flash takes 0.2 s. The sprite
    /// ends white, even for a count of zero.
    /// </summary>
    private IEnumerator flashColor(Color col, int numTimesToFlash) {
        for(int i = 0; i < numTimesToFlash; i++) {
            spriteRenderer.color = col;
            yield return new WaitForSeconds(.1f);
            spriteRenderer.color = new Color(1f,1f,1f,1f);
            yield return new WaitForSeconds(.1f);
        }
        spriteRenderer.color = new Color(1f,1f,1f,1f);
    }
    /// <summary>
    /// Writes the same poison state under both keys, next to the current health, so Start and
    /// RestoreHealth can restore it.
    /// </summary>
    public void SaveHealth() {
        PlayerPrefs.SetFloat("CurrentHealth", health);
        if(isPoisoned) {
            PlayerPrefs.SetInt("IsPoisoned", 1);
            PlayerPrefs.SetInt("$luna_is_poisoned", 1);
        }
        else {
            PlayerPrefs.SetInt("IsPoisoned", 0);
            PlayerPrefs.SetInt("$luna_is_poisoned", 0);
        }
        
    }
    public void getPushed(Vector3 direction, float thrust){}
    /// <param name="silent">Silences the sound of getting attacked, used for certain battles</param>
    public bool adjustHealth(float hp, bool silent = false) {
        if(hp < 0 && !isCurrentlyDamageable) {
            return false;
        }
        this.health += hp;
        // Each accepted hit restarts the window in which the player takes no damage, even when
        // silent.
        if(hp < 0) {
            if(!silent) {
                SoundEffectsPlayer.MySoundEffectsPlayer.PlayGlobalSoundEffect("LunaHit");
                DynamicInputController.InputController.VibrateController(.2f, .2f);
                StartCoroutine(flashColor(new Color(1f, 0f, 0f, .5f), 2));
            }
            StartCoroutine(WaitToTakeMoreDamage());
        }
        UpdateHealthDisplay();
        // The death check comes after the hearts are refreshed, so they show the empty state.
        if (this.health <= 0) {
            StartCoroutine(playerController.Die());
            return false;
        }
        if(this.health > maxHealth) {
            this.health = maxHealth;
        }

        // The tint is only recomputed below half health; UpdateCameraColor clamps to white from
        // half health upward.
        if(this.health < maxHealth/2f) {
            UpdateCameraColor();
        }
        return true;
    }

    /// <param name="silent">Silences the sound of getting attacked, used for certain battles</param>
    /// <param name="force">Used to immediately change health regardless of damageability, but doesn't have coroutine attached to it</param>
    public bool adjustHealthImmediately(float hp, bool silent = false, bool force = false) {
        if(hp < 0 && !isCurrentlyDamageable && !force) {
            return false;
        }
        this.health += hp;
        if(hp < 0) {
            if(!silent) {
                SoundEffectsPlayer.MySoundEffectsPlayer.PlayGlobalSoundEffect("LunaHit");
                DynamicInputController.InputController.VibrateController(.2f, .2f);
                StartCoroutine(flashColor(new Color(1f, 0f, 0f, .5f), 2));
                
            }
        }
        UpdateHealthDisplay();
        if (this.health <= 0) {
            StartCoroutine(playerController.Die());
            return false;
        }
        if(this.health > maxHealth) {
            this.health = maxHealth;
        }

        if(this.health < maxHealth/2f) {
            UpdateCameraColor();
        }
        return true;
    }
    /// <summary>
    /// Green and blue go from 0.69 at zero health to 1 at half of maxHealth; Lerp clamps the
    /// factor, so higher health stays white. With maxHealth 5 and health 1.25 the factor is 0.5,
    /// giving 0.845.
    /// </summary>
    private void UpdateCameraColor() {
        if(cameraColorPostProcessor != null) {
            float newColor = Mathf.Lerp(.69f, 1f, health/(maxHealth/2f));
            cameraColorPostProcessor.ChangeColor(new Color(1f, newColor, newColor), 1.5f);
        }
    }
    /// <summary>
    /// Resets health
    /// Used after death
    /// </summary>
    public void RestoreHealth() {
        this.health = maxHealth;
        cameraColorPostProcessor.ResetColor();
        if (!PlayerPrefs.HasKey("IsPoisoned")) {
            isPoisoned = false;
        }
        else if(PlayerPrefs.GetInt("IsPoisoned") == 1) {
            isPoisoned = true;
            GetPoisoned(30f, .1f);
        }
        else {
            isPoisoned = false;
        }
        UpdateHealthDisplay();
    }
    /// <summary>
    /// Saves the flag, syncs playerController.isPoisoned, and replaces any running loop with a new
    /// one. Every active object tagged Heart turns purple. The dialogue message is sent only the
    /// first time, guarded by the MonologuePoison key.
    /// </summary>
    public void GetPoisoned(float timeBetweenDamage, float hp) {
        PlayerPrefs.SetInt("IsPoisoned", 1);
        playerController.isPoisoned = true;
        if(poisonCoroutine != null) {
            StopCoroutine(poisonCoroutine);
            poisonCoroutine = null;
        }
        isPoisoned = true;
        poisonCoroutine = StartCoroutine(BePoisoned(timeBetweenDamage, hp));
        GameObject[] hearts = GameObject.FindGameObjectsWithTag("Heart");
        foreach(GameObject heart in hearts) {
            heart.gameObject.GetComponent<Image>().color = new Color(.5f, 0f, .5f, 1f);
        }
        if(!PlayerPrefs.HasKey("MonologuePoison")) {
            PlayerPrefs.SetInt("MonologuePoison", 1);
            StorypointMessenger.Messenger.RelayMessage("RunDialogue", "Monologue.HitByBerry");
        }
    }
    /// <summary>
    /// Reverses GetPoisoned: clears the saved flag and both isPoisoned fields, ends the loop and
    /// recolours the hearts.
    /// </summary>
    public void StopPoison() {
        PlayerPrefs.SetInt("IsPoisoned", 0);
        if(poisonCoroutine != null) {
            StopCoroutine(poisonCoroutine);
            poisonCoroutine = null;
        }
        isPoisoned = false;
        playerController.isPoisoned = false;
        GameObject[] hearts = GameObject.FindGameObjectsWithTag("Heart");
        foreach(GameObject heart in hearts) {
            heart.gameObject.GetComponent<Image>().color = new Color(255, 0, 0, 255);
        }
    }
    /// <summary>
    /// Sets the flag directly; a running WaitToTakeMoreDamage still sets it to true when its wait
    /// ends.
    /// </summary>
    public void changeDamageability(bool damageable) {
        isCurrentlyDamageable = damageable;
    }
    #region Coroutines
    /// <summary>
    /// Keeps the player from taking damage for damageWaitTime seconds; adjustHealth checks the flag
    /// before applying damage.
    /// </summary>
    private IEnumerator WaitToTakeMoreDamage() {
        this.isCurrentlyDamageable = false;
        yield return new WaitForSeconds(damageWaitTime);
        this.isCurrentlyDamageable = true;
    }
    /// <summary>
    /// Waits before each tick, so the first damage comes one interval after poisoning. For 30 and
    /// 0.1 that means 0.1 health every 30 s. The checks come after each wait, and a pause ends the
    /// loop, so only a new GetPoisoned starts it again.
    /// </summary>
    private IEnumerator BePoisoned(float timeBetweenDamage, float hp) {
        while(true) {
            yield return new WaitForSeconds(timeBetweenDamage);
            if(!isPoisoned || poisonPaused) {
                break;
            }
            adjustHealthImmediately(-hp, true, true);
        }
    }
    #endregion
    #region Attacks
    /// <summary>
    /// Damage comes from ItemList.throwItemDamage for the equipped item. A false from the target's
    /// adjustHealth, whether refused or fatal, removes it from enemiesInScene.
    /// </summary>
    public void Attack(IHealthController target) {
        if(target == null) {
            Debug.Log(targetType + " does not have health controller attached");
            return;
        }
        if(!target.adjustHealth(-ItemList.throwItemDamage[equippedThrowItem])) {
            RemoveEnemy(target.GetGameObject());
        }
    }
    /// <summary>
    /// Snaps input with two non-negligible components to its larger axis: (0.6,-0.8) gives (0,-1),
    /// and equal magnitudes go vertical. Any other input falls back to the idle animation, pointing
    /// left if Idle-Left is playing and right otherwise.
    /// </summary>
    public void WaterSlap(Vector2 direction) {
        if(!canAttack) {
            return;
        }
        WaitToAttack();
        //resolve the direction. Luna is only allowed to water slap in a cardinal direction
        //the raycast will be shot based off the calculated direction.
        Vector2 tDir = direction;
        if(Mathf.Abs(tDir.x) > 0.00001f && Mathf.Abs(tDir.y) > 0.00001f) {
            if(Mathf.Abs(tDir.x) > Mathf.Abs(tDir.y)) {
                tDir.y = 0f;
                if(tDir.x > 0f) {
                    tDir.x = 1f;
                }
                else {
                    tDir.x = -1f;
                }
            }
            else {
                tDir.x = 0f;
                if(tDir.y > 0f) {
                    tDir.y = 1f;
                }
                else {
                    tDir.y = -1f;
                }
            }
        }
        else {
            if(characterAnimator.CheckCurrentAnim("Idle-Left")) {
                tDir = new Vector2(-1,0);
            }
            else {
                tDir = new Vector2(1,0);
            }
        }
        characterAnimator.FaceDirection(tDir.x, tDir.y);
        // The raycast runs 0.2 s later with the direction fixed now, while water is spent at once.
        StartCoroutine(WaterSlapDelay(tDir));
        characterAnimator.Attack(0f, 0f, "WaterSlap");
        playerWaterController.UseWater(.1f);
    }
    /// <summary>
    /// The first collider within waterSlapRange along the ray takes waterSlapDamage and a push of
    /// strength 5 if it has an IHittable. The sound plays whether or not anything was hit, and
    /// DrawRay only shows in the editor.
    /// </summary>
    private IEnumerator WaterSlapDelay(Vector2 direction) {
        yield return new WaitForSeconds(.2f);
        RaycastHit2D hit = Physics2D.Raycast(luna.position, direction, waterSlapRange, raycastLayers);
        Debug.DrawRay(luna.position, direction, Color.red, 3);
        if (hit) {
            // Initiate combat
            IHittable hittable = hit.collider.gameObject.GetComponent<IHittable>();
            if(hittable != null) {
                hittable.GetHit(waterSlapDamage);
                hittable.GetPushed(direction, 5);
            }
        }
        SoundEffectsPlayer.MySoundEffectsPlayer.PlayGlobalSoundEffect("WaterSlap");
    }
    /// <summary>
    /// A List allows the same enemy twice, and RemoveEnemy drops one entry per call.
    /// </summary>
    public void AddEnemy(GameObject enemy, bool startBattleMusic = true) {
        this.enemiesInScene.Add(enemy);
        if(startBattleMusic) {
            MusicManager.MyMusicManager.PlayBattleMusic();
        }
    }
    /// <summary>
    /// Battle music stops whenever the list is empty afterwards, even if this enemy was never in
    /// it.
    /// </summary>
    public bool RemoveEnemy(GameObject enemy) {
        bool success = this.enemiesInScene.Remove(enemy);
        if(enemiesInScene.Count < 1) {
            MusicManager.MyMusicManager.StopBattleMusic();
        }
        return success;
    }

    /// <summary>
    /// Steps in order: cooldown, look up whether the item comes from the inventory, check the
    /// crosshairs are active, check stock, find the prefab, play the animation, schedule the spawn,
    /// spend water, remove one item. Without stock, a sound and an out-of-item alert play instead.
    /// </summary>
    public void Throw() {
        if(!canAttack) {
            return;
        }
        WaitToAttack();
        bool hasLimitedAmount;
        // hasLimitedAmount true means each throw uses up one inventory item; false means
        // unlimited.
        if(!ItemList.throwItemFromInventory.TryGetValue(equippedThrowItem, out hasLimitedAmount)) {
            Debug.LogWarning(equippedThrowItem + " is not in ItemList throwItemFromInventory dictionary");
            return;
        }
        if(crossHairs.gameObject.activeInHierarchy) {//could also check inventory here, do not want the inventory access tied too tightly to this script though
            if(!hasLimitedAmount || Inventory.PlayerInventory.ContainsItem(equippedThrowItem)) {
                Vector2 aimDirection = (Vector2)(crossHairs.position - luna.position).normalized;
                GameObject itemToThrow = throwItemList[equippedThrowItem];
                if(itemToThrow == null) {
                    Debug.LogWarning("The current throw item does not have a prefab equipped to throw");
                    return;
                }
                characterAnimator.FaceDirection(aimDirection.x, aimDirection.y);
                characterAnimator.Attack(0f, 0f, "Throw" + equippedThrowItem);
                StartCoroutine(WaitAndThrow(itemToThrow, aimDirection));
                playerWaterController.UseWater(ItemList.throwItemWaterUse[equippedThrowItem]);
                // The item is taken from the inventory at once, even though the projectile appears
                // 0.2 s later.
                if(hasLimitedAmount && !Inventory.PlayerInventory.RemoveItem(equippedThrowItem, 1)) {
                    Debug.Log("Error removing object from inventory");
                    return;
                }
                
            }
            else {
                SoundEffectsPlayer.MySoundEffectsPlayer.PlayGlobalSoundEffect("OutOfItem");
                AlertDisplay.MyAlertDisplay.ShowOutOfItemAlert(equippedThrowItem);
            }
        }
    }
    /// <summary>
    /// Moves the spawn point along the larger aim axis: right +0.4, left -0.2, up +0.6, down -1.9,
    /// with equal magnitudes counted as vertical. The launch direction is then taken from the spawn
    /// point to the crosshairs as they are now, which may have moved during the wait.
    /// </summary>
    private IEnumerator WaitAndThrow(GameObject itemToThrow, Vector2 direction) {
        yield return new WaitForSeconds(.2f);
        Vector3 spawnPosition = luna.position;
        //adjust the throwing object's position to avoid collisions
        if(Mathf.Abs(direction.x) > Mathf.Abs(direction.y)) {
            if(direction.x > 0f) {
                spawnPosition = new Vector3(spawnPosition.x + .4f, spawnPosition.y, spawnPosition.z);
            }
            else {
                spawnPosition = new Vector3(spawnPosition.x - .2f, spawnPosition.y, spawnPosition.z);
            }
        }
        else {
            if(direction.y > 0f) {
                spawnPosition = new Vector3(spawnPosition.x, spawnPosition.y + .6f, spawnPosition.z);
            }
            else {
                spawnPosition = new Vector3(spawnPosition.x, spawnPosition.y - 1.9f, spawnPosition.z);
            }
        }
        Vector2 launchDirection = (crossHairs.position - spawnPosition).normalized;
        GameObject thrownItem = Instantiate(itemToThrow, spawnPosition, Quaternion.identity);
        thrownItem.layer = 9;
        // The projectile gets the thrower position as it is when the item spawns.
        thrownItem.GetComponent<Throwable>().thrower = luna.position;
        thrownItem.GetComponent<Rigidbody2D>().AddForce(launchDirection * 10);
        SoundEffectsPlayer.MySoundEffectsPlayer.PlayGlobalSoundEffect("ThrowItem");
    }
    #endregion
    /// <summary>
    /// Changes only after movement, so standing still keeps the old facing. With prev (0,0) and
    /// current (3,4), direction becomes (0.6,0.8).
    /// </summary>
    public void SetDirection() {
        Vector2 curPos = new Vector2(this.transform.position.x, this.transform.position.y);
        if(curPos != prev) {
            this.direction = curPos - prev;
            this.direction.Normalize();
            this.prev = curPos;
        }
    }

    public GameObject FindNearestTarget() {
        return null;
    }

    private void GetCurrentEnemies() {
        this.enemiesInScene = new List<GameObject>(GameObject.FindGameObjectsWithTag("Enemy"));
        if(this.enemiesInScene.Count == 0) {
            Debug.Log("No enemies in scene");
        }
    }
    
    public GameObject GetGameObject() {
        return this.gameObject;
    }
    /// <summary>
    /// Updates the health display
    /// </summary>
    private void UpdateHealthDisplay() {
        int i = 0;
        // Counts whole hearts: each heart whose full point fits in health is filled. With health
        // 2.5, hearts 0 and 1 fill and the loop stops with i at 2. Health above the heart count
        // (before adjustHealth clamps it) fills every heart.
        for(; i + 1 <= health && i < healthDisplay.Count; i++) {
            (healthDisplay[i].transform.GetChild(0).gameObject.GetComponent<Image>()).fillAmount = 1f;
        }
        // The heart after the full ones gets the fractional rest: health 2.5 fills heart 2 to 0.5,
        // and whole health such as 3 leaves heart 3 at 0.
        if(i < healthDisplay.Count) {
            (healthDisplay[i].transform.GetChild(0).gameObject.GetComponent<Image>()).fillAmount = health - i;
        }
        // Moves past the partial heart so every remaining heart is emptied.
        i++;
        for(; i < healthDisplay.Count; i++) {
            (healthDisplay[i].transform.GetChild(0).gameObject.GetComponent<Image>()).fillAmount = 0;
        }
    }
    /// <summary>
    /// Aiming runs only with a real item equipped. The mouse or keyboard path is used without a
    /// controller, and the controller path otherwise.
    /// </summary>
    void FixedUpdate()
    {
        if(equippedThrowItem.Length > 0 && !equippedThrowItem.Equals("nothing")) {//throwing is equipped and also not equipping nothing
            SetDirection();
            //check if using controller or not
            if(!GameSettings.IsUsingController()) {
                if(GameSettings.IsUsingMouse()) {
                    UpdateForMouse();
                }
                else {
                    UpdateForKeyboard();
                }

            }
            else {
                UpdateForController();
                // Zeroing after the move means the crosshairs stop unless new stick input arrives
                // before the next step.
                SetCrosshairsDirX(0);
                SetCrosshairsDirY(0);
            }
        }
    }

    private void UpdateForMouse() {
        Vector2 mousePos = ReInput.controllers.Mouse.screenPosition;
        Vector3 mouseVectorWorld = Camera.main.ScreenToWorldPoint(new Vector3(mousePos.x, mousePos.y, 0));
        // Measured from the player's position to the cursor in world space; the range is a whole
        // number of units.
        float distanceToCrossHairs = Vector2.Distance(mouseVectorWorld, luna.position);
        int throwItemRange = ItemList.throwItemRange[equippedThrowItem];
        //check angle between direction and the vector from luna to crosshairs
        if(Vector2.Angle(mouseVectorWorld - luna.position, this.direction) <= rangeAngle/2) {
            //Check if crosshairs aren't too far away
            if(distanceToCrossHairs <= throwItemRange) {
                // Inside the cone and in range, the crosshairs sit exactly on the cursor.
                crossHairs.position = new Vector3(mouseVectorWorld.x, mouseVectorWorld.y, 0);
            }
            else {//just shoot as far as possible
                // In the cone but too far: same direction, held at full range. With range 4 and
                // the cursor 6 units away, they land 4 units out on that line.
                Vector2 maxDistanceCrossHairs = ((Vector2)mouseVectorWorld - (Vector2)luna.position).normalized * throwItemRange + (Vector2)luna.position;
                crossHairs.position = new Vector3(maxDistanceCrossHairs.x, maxDistanceCrossHairs.y, 0);
            }
        }
        else {
            // Outside the cone, the crosshairs ignore the cursor and sit at full range along the
            // movement direction.
            Vector2 maxDistanceCrossHairs = (this.direction).normalized * throwItemRange + (Vector2)luna.position;
            crossHairs.position = new Vector3(maxDistanceCrossHairs.x, maxDistanceCrossHairs.y, 0);
        }
        if(GameSettings.IsAutoLockOn()) {//auto lock, nice when controller supports it
            //Check which of the enemies are closest to the crosshairs and within a radius of them
            //set the crosshairs to them
            GameObject closest = null;
            // Starting the search at autoLockDistance means only enemies closer than that can win.
            float closestDist = this.autoLockDistance;
            Transform colliderBounds = null;
            // Distance is measured to an enemy's first child if it has one, otherwise to the enemy
            // itself. The crosshairs then snap to the winner's Renderer bounds centre or its
            // position.
            foreach(GameObject enemy in this.enemiesInScene) {
                if(enemy.transform.childCount > 0) {
                    colliderBounds = enemy.transform.GetChild(0);
                }
                else {
                    colliderBounds = enemy.transform;
                }
                float enemyDist = Vector2.Distance(colliderBounds.position, crossHairs.position);
                if(enemyDist < closestDist) {
                    closest = enemy;
                    closestDist = enemyDist;
                }
            }
            if(closest != null) {
                if(closest.GetComponent<Renderer>() != null) {
                    crossHairs.position = closest.GetComponent<Renderer>().bounds.center;
                }
                else {
                    crossHairs.position = closest.transform.position;
                }
            }
        }
    }
    /// <summary>
    /// Moves the crosshairs by crossHairsDir times the fixed step, then clamps them to the item
    /// range around the player. Unlike mouse aim there is no cone check; auto-lock works the same
    /// way.
    /// </summary>
    private void UpdateForController() {
        Vector2 newPos = (Vector2)(crossHairs.position + (this.crossHairsDir * Time.deltaTime));
        float distanceToCrossHairs = Vector2.Distance(newPos, luna.position);
        int throwItemRange = ItemList.throwItemRange[equippedThrowItem];
        if(distanceToCrossHairs <= throwItemRange) {
            crossHairs.position = newPos;
        }
        else {
            Vector2 maxDistanceCrossHairs = (newPos - (Vector2)luna.position).normalized * throwItemRange + (Vector2)luna.position;
            crossHairs.position = maxDistanceCrossHairs;
        }
        if(GameSettings.IsAutoLockOn()) {//auto lock, nice when controller supports it
            //Check which of the enemies are closest to the crosshairs and within a radius of them
            //set the crosshairs to them
            GameObject closest = null;
            float closestDist = this.autoLockDistance;
            Transform colliderBounds = null;
            foreach(GameObject enemy in this.enemiesInScene) {
                if(enemy.transform.childCount > 0) {
                    colliderBounds = enemy.transform.GetChild(0);
                }
                else {
                    colliderBounds = enemy.transform;
                }
                float enemyDist = Vector2.Distance(colliderBounds.position, crossHairs.position);
                if(enemyDist < closestDist) {
                    closest = enemy;
                    closestDist = enemyDist;
                }
            }
            if(closest != null) {
                if(closest.GetComponent<Renderer>() != null) {
                    crossHairs.position = closest.GetComponent<Renderer>().bounds.center;
                }
                else {
                    crossHairs.position = closest.transform.position;
                }
            }
        }
    }
    public void SetCrosshairsDirX(float x) {
        this.crossHairsDir.x = x;
    }
    public void SetCrosshairsDirY(float y) {
        this.crossHairsDir.y = y;
    }
    public void AddCrosshairsDirX(float x) {
        this.crossHairsDir.x += x;
    }
    public void AddCrosshairsDirY(float y) {
        this.crossHairsDir.y += y;
    }
    /// <summary>
    /// Aims along the movement direction with rays that only hit the Hittable layer, up to the item
    /// range. Without auto-lock the crosshairs go to the hit point; with no hit they go to full
    /// range.
    /// </summary>
    private void UpdateForKeyboard() {
        int throwItemRange = ItemList.throwItemRange[equippedThrowItem];
        RaycastHit2D hit = Physics2D.Raycast(luna.position, this.direction, throwItemRange, LayerMask.GetMask("Hittable"));
        if(GameSettings.IsAutoLockOn()) {
            float closestDist = throwItemRange;
            float potentialClosestDist = 0;
            // A default RaycastHit2D has no collider, so it counts as false until a hit is stored.
            RaycastHit2D prevHit = new RaycastHit2D();//no hit attribute by default apparently
            if(hit) {
                closestDist = Vector2.Distance(hit.point, luna.position);
                prevHit = hit;
            }
            
            //from middle, check both ways in steps of 15 degrees across the auto lock angle
            for(int i = -autoLockAngle/2; i <= autoLockAngle/2; i += 15) {
                // For autoLockAngle 90, rays go at -45, -30, ... 45, seven in all and including
                // the centre again. Because of integer division, 100 gives -50 to 40 in steps of
                // 15, which is not symmetric.
                Vector2 newDirection = Quaternion.Euler(0, 0, i) * this.direction;
                hit = Physics2D.Raycast(luna.position, newDirection, throwItemRange, LayerMask.GetMask("Hittable"));
                //check all directions to see which one is closest to the target
                if(hit) {
                    potentialClosestDist = Vector2.Distance(hit.point, luna.position);
                    //enemies in the way have priority, so it goes up the list one by one. Then from close enemies to far enemies
                    //if a crossHairs already is an enemy and this is another enemy, compare distances.
                    if(prevHit) {
                        //the new hit is an enemy, but the old one isn't
                        if((hit.collider.gameObject.tag == "Enemy" && prevHit.collider.gameObject.tag != "Enemy") ||
                        //both old and new are not enemies, and new dist < old dist
                        (hit.collider.gameObject.tag != "Enemy" && prevHit.collider.gameObject.tag != "Enemy" && potentialClosestDist < closestDist) ||
                        //both old and new are enemies, but new dist < old dist
                        (hit.collider.gameObject.tag == "Enemy" && prevHit.collider.gameObject.tag == "Enemy"  && potentialClosestDist < closestDist)
                        ) {
                            // Rule for the winner: a hit tagged Enemy beats one that is not, and
                            // between two of the same kind the closer one wins.
                            closestDist = potentialClosestDist;
                            prevHit = hit;
                        }
                    }
                    else {//prevHit is nothing
                        closestDist = potentialClosestDist;
                        prevHit = hit;
                    }
                }
            }
            if(prevHit) {
                hit = prevHit;
            }
            // With auto-lock, the crosshairs go to the winner's Renderer bounds centre rather than
            // the exact hit point.
            if(hit) {
                crossHairs.position = hit.collider.gameObject.GetComponent<Renderer>().bounds.center;
            }
        }//normal, non autolock
        else {
            if(hit) {
                crossHairs.position = hit.point;
            }
        }
        // No hit at all: the crosshairs sit at full range straight ahead.
        if(!hit) {//the crosshairs are just whereever the direction it's facing is
            Vector2 maxDistanceCrossHairs = (this.direction).normalized * throwItemRange + (Vector2)luna.position;
            crossHairs.position = new Vector3(maxDistanceCrossHairs.x, maxDistanceCrossHairs.y, 0);
        }
    }

    public void EquipThrowItem(string item) {
        this.equippedThrowItem = item;
        //change to empty item if equipping nothing
        if(equippedThrowItem != null && equippedThrowItem.Length > 0 && !equippedThrowItem.Equals("nothing")) {
            // Crosshairs show only for a real item; an empty, null or "nothing" selection hides
            // them, and Throw then does nothing.
            crossHairs.gameObject.SetActive(true);
        }
        else {
            crossHairs.gameObject.SetActive(false);
        }
    }
    public void EnableDisableCrosshairs(bool toEnable) {
        // Only acts while a real item is equipped, so it cannot show crosshairs when nothing is
        // equipped.
        if(equippedThrowItem != null && equippedThrowItem.Length > 0 && !equippedThrowItem.Equals("nothing")) {
            crossHairs.gameObject.SetActive(toEnable);
        }
    }
    private void WaitToAttack() {
        // Stopping the old coroutine keeps it from setting canAttack back to true early, so each
        // attack gives a full attackWaitTime.
        if(attackWaitCoroutine != null) {
            StopCoroutine(attackWaitCoroutine);
            attackWaitCoroutine = null;
        }
        attackWaitCoroutine = StartCoroutine(WaitToAttackEnum());
    }
    /// <summary>
    /// canAttack stays false for attackWaitTime seconds; WaterSlap and Throw return early during
    /// that time.
    /// </summary>
    IEnumerator WaitToAttackEnum() {
        this.canAttack = false;
        yield return new WaitForSeconds(attackWaitTime);
        this.canAttack = true;
    }
    public string GetEquippedThrowItem() {
        return equippedThrowItem;
    }
}
