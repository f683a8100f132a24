using System.Collections;
using System.Collections.Generic;
using Rewired;
using UnityEngine;

/// <summary>
/// Luna's controls: walks her from the movement input (or through her Follower when a story walks
/// her somewhere), and handles throwing, the water slap, picking up items, refilling water, the
/// selector menu and her death and respawn.
/// </summary>
[RequireComponent(typeof(Rigidbody2D))]
public class PlayerController : MonoBehaviour
{
    public float speed = 5f;
    public float crosshairSpeed = 10f; //how fast the right stick moves the crosshairs
    public float timeToRespawn = 3f;

    //collectable items currently in reach, kept up to date by CollectableItem
    public List<CollectableItem> currentItems = new List<CollectableItem>();
    public Transform respawnPoint;
    public bool isPoisoned;

    //the selector menu holds the throw and ability selectors
    public GameObject selectorMenu;
    public ThrowSelectorController throwSelector;
    public AbilitySelectorController abilitySelector;

    //talks to NPCs for InteractMelee; found on Luna when empty
    public PlayerCharacter playerCharacter;

    Player player;
    Rigidbody2D rb;
    CharacterAnimator characterAnimator;
    PlayerFighter playerFighter;
    PlayerWaterController playerWaterController;
    Follower follower;

    Vector2 moveInput;
    Vector2 aiMovement;
    Vector2 faceDirection = new Vector2(1, 0);
    bool isMoving;
    bool isDying;
    bool handlersAdded;

    //set while a story walks Luna somewhere
    bool movingToLocation;
    Facing faceWhenArrived;
    string storypointWhenArrived;

    //water colliders Luna is standing in
    List<Collider2D> waterInReach = new List<Collider2D>();

    void Awake()
    {
        player = ReInput.players.GetPlayer(0);

        // Bound before any Start runs, so a story script's Start can already remove them
        if (DynamicInputController.InputController != null)
        {
            AddInputHandlers();
        }
    }

    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        characterAnimator = GetComponent<CharacterAnimator>();
        playerFighter = GetComponent<PlayerFighter>();
        playerWaterController = GetComponent<PlayerWaterController>();
        follower = GetComponent<Follower>();

        if (playerCharacter == null)
        {
            playerCharacter = GetComponent<PlayerCharacter>();
        }

        if (selectorMenu != null)
        {
            if (throwSelector == null)
            {
                throwSelector = selectorMenu.GetComponentInChildren<ThrowSelectorController>(true);
            }
            if (abilitySelector == null)
            {
                abilitySelector = selectorMenu.GetComponentInChildren<AbilitySelectorController>(true);
            }
        }

        if (respawnPoint == null)
        {
            Debug.LogWarning("No respawn point set for Luna");
        }

        // Added here when the input controller was not ready in Awake
        if (!handlersAdded)
        {
            AddInputHandlers();
        }
    }

    private void OnDestroy()
    {
        // Rewired outlives the scene, so the handlers must not stay bound to a destroyed Luna
        if (player != null)
        {
            player.RemoveInputEventDelegate(OnThrow);
            player.RemoveInputEventDelegate(OnMelee);
            player.RemoveInputEventDelegate(OnInteract);
            player.RemoveInputEventDelegate(OnInteractMelee);
            player.RemoveInputEventDelegate(OnToggleSelectorLeft);
            player.RemoveInputEventDelegate(OnToggleSelectorRight);
            player.RemoveInputEventDelegate(OnToggleSelectorMenu);
        }
    }

    /// <summary>
    /// The handlers go through DynamicInputController so story scripts can remove and re-add them.
    /// </summary>
    private void AddInputHandlers()
    {
        handlersAdded = true;
        DynamicInputController.InputController.AddEventToInput("Throw", OnThrow);
        DynamicInputController.InputController.AddEventToInput("Melee", OnMelee);
        DynamicInputController.InputController.AddEventToInput("Interact", OnInteract);
        DynamicInputController.InputController.AddEventToInput("InteractMelee", OnInteractMelee);
        DynamicInputController.InputController.AddEventToInput("ToggleSelectorLeft", OnToggleSelectorLeft);
        DynamicInputController.InputController.AddEventToInput("ToggleSelectorRight", OnToggleSelectorRight);
        DynamicInputController.InputController.AddEventToInput("ToggleSelectorMenu", OnToggleSelectorMenu);
    }

    void Update()
    {
        // The axes read zero while the Luna map is disabled
        moveInput = new Vector2(player.GetAxis("MoveHorizontal"), player.GetAxis("MoveVertical"));
        if (moveInput.magnitude > 1)
        {
            moveInput.Normalize();
        }

        //the Follower reports arrival by ending its path once Luna has stopped
        if (movingToLocation && follower.pathIsEnded && !follower.isMoving() && aiMovement == Vector2.zero)
        {
            ArriveAtLocation();
        }
    }

    void FixedUpdate()
    {
        Vector2 movement;
        if (isDying)
        {
            movement = Vector2.zero;
        }
        else if (movingToLocation)
        {
            movement = aiMovement;
        }
        else
        {
            movement = moveInput;
        }

        rb.velocity = movement * speed;

        if (movement.magnitude > 0.01f)
        {
            faceDirection = movement.normalized;
            if (characterAnimator != null)
            {
                characterAnimator.Move(movement.x, movement.y);
            }
            isMoving = true;
        }
        else if (isMoving)
        {
            if (characterAnimator != null)
            {
                characterAnimator.StopMoving();
            }
            isMoving = false;
        }

        // The right stick moves the crosshairs; PlayerFighter clears it every step
        if (playerFighter != null)
        {
            playerFighter.SetCrosshairsDirX(player.GetAxis("AimHorizontal") * crosshairSpeed);
            playerFighter.SetCrosshairsDirY(player.GetAxis("AimVertical") * crosshairSpeed);
        }
    }

    /// <summary>
    /// How the Follower walks Luna; a zero direction stops her.
    /// </summary>
    public void UpdateAIMovement(Vector2 direction)
    {
        aiMovement = direction;
    }

    /// <summary>
    /// Walks Luna to location through her Follower with her input off, then turns her to faceDir and
    /// relays storypoint.
    /// </summary>
    public void MoveToLocation(Transform location, Facing faceDir, bool keepDistance, string storypoint)
    {
        if (follower == null)
        {
            Debug.LogWarning("No follower attached to Luna, she can't be moved to " + location.name);
            return;
        }

        DynamicInputController.InputController.EnableDisableInput(InputMap.Luna, false);

        movingToLocation = true;
        faceWhenArrived = faceDir;
        storypointWhenArrived = storypoint;
        aiMovement = Vector2.zero;

        follower.enabled = true;
        follower.ChangeTarget(location, keepDistance);
    }

    private void ArriveAtLocation()
    {
        movingToLocation = false;
        follower.target = null;
        follower.path = null;

        rb.velocity = Vector2.zero;
        if (characterAnimator != null)
        {
            characterAnimator.SetFaceDirection(faceWhenArrived);
            characterAnimator.StopMoving();
        }
        isMoving = false;

        if (faceWhenArrived == Facing.Left)
        {
            faceDirection = new Vector2(-1, 0);
        }
        else if (faceWhenArrived == Facing.Right)
        {
            faceDirection = new Vector2(1, 0);
        }

        if (storypointWhenArrived != null && storypointWhenArrived.Length > 0)
        {
            StorypointMessenger.Messenger.RelayMessage(storypointWhenArrived);
        }
    }

    /// <summary>
    /// Started by PlayerFighter and PlayerWaterController when health or water runs out: Luna dies,
    /// respawns at respawnPoint with full health and water, and the scene resets.
    /// </summary>
    public IEnumerator Die()
    {
        // Running out of water keeps calling this, so only one death runs at a time
        if (isDying)
        {
            yield break;
        }
        isDying = true;

        if (characterAnimator != null)
        {
            characterAnimator.Die();
        }
        SoundEffectsPlayer.MySoundEffectsPlayer.PlayGlobalSoundEffect("LunaDie");
        DynamicInputController.InputController.EnableDisableInput(InputMap.Luna, false);

        rb.velocity = Vector2.zero;
        if (movingToLocation)
        {
            movingToLocation = false;
            follower.target = null;
            follower.path = null;
        }
        aiMovement = Vector2.zero;

        yield return new WaitForSeconds(timeToRespawn);

        if (respawnPoint != null)
        {
            transform.position = respawnPoint.position;
        }
        currentItems.Clear();
        waterInReach.Clear();

        playerFighter.RestoreHealth();
        playerWaterController.RestoreWater();

        IStorypoints storypoints = FindStorypoints();
        if (storypoints != null)
        {
            storypoints.ResetScene();
        }

        if (characterAnimator != null)
        {
            characterAnimator.WakeUp();
        }
        DynamicInputController.InputController.EnableDisableInput(InputMap.Luna, true);
        isDying = false;
    }

    // The scene's story manager, the enabled one when a scene has several
    private IStorypoints FindStorypoints()
    {
        foreach (MonoBehaviour behaviour in FindObjectsOfType<MonoBehaviour>())
        {
            if (behaviour is IStorypoints && behaviour.enabled)
            {
                return (IStorypoints)behaviour;
            }
        }
        return null;
    }

    #region Input handlers
    public void OnThrow(InputActionEventData data)
    {
        playerFighter.Throw();
    }

    public void OnMelee(InputActionEventData data)
    {
        // Slaps toward where Luna faces
        playerFighter.WaterSlap(faceDirection);
    }

    public void OnInteract(InputActionEventData data)
    {
        Interact();
    }

    /// <summary>
    /// One button for both: interacts when there is something to pick up, water to refill or
    /// someone to talk to, otherwise slaps.
    /// </summary>
    public void OnInteractMelee(InputActionEventData data)
    {
        if (playerCharacter != null && playerCharacter.TalkToNPCInReach())
        {
            return;
        }

        if (!Interact())
        {
            playerFighter.WaterSlap(faceDirection);
        }
    }

    public void OnToggleSelectorLeft(InputActionEventData data)
    {
        // The throw selector always steps, the ability selector while the menu shows it
        if (throwSelector != null)
        {
            throwSelector.SelectLeft();
        }
        if (abilitySelector != null && abilitySelector.gameObject.activeInHierarchy)
        {
            abilitySelector.SelectLeft();
        }
    }

    public void OnToggleSelectorRight(InputActionEventData data)
    {
        if (throwSelector != null)
        {
            throwSelector.SelectRight();
        }
        if (abilitySelector != null && abilitySelector.gameObject.activeInHierarchy)
        {
            abilitySelector.SelectRight();
        }
    }

    public void OnToggleSelectorMenu(InputActionEventData data)
    {
        if (selectorMenu == null)
        {
            Debug.LogWarning("No selector menu set for Luna");
            return;
        }
        selectorMenu.SetActive(!selectorMenu.activeSelf);
    }
    #endregion

    /// <summary>
    /// Picks up every item in reach and refills water while standing in it; false when there was
    /// nothing to do.
    /// </summary>
    private bool Interact()
    {
        bool interacted = false;

        // Picking up destroys collectable items, so work from a copy
        foreach (CollectableItem item in new List<CollectableItem>(currentItems))
        {
            if (item == null)
            {
                currentItems.Remove(item);
                continue;
            }
            bool willBeCollected = item.currentlyCollectable;
            item.PickupItem();
            if (willBeCollected)
            {
                currentItems.Remove(item);
            }
            interacted = true;
        }

        if (IsInWater())
        {
            playerWaterController.RefillWater();
            interacted = true;
        }

        return interacted;
    }

    private bool IsInWater()
    {
        waterInReach.RemoveAll(water => water == null || !water.enabled || !water.gameObject.activeInHierarchy);
        return waterInReach.Count > 0;
    }

    private void OnTriggerEnter2D(Collider2D collider2D)
    {
        if (collider2D.gameObject.layer == LayerMask.NameToLayer("Water") && !waterInReach.Contains(collider2D))
        {
            waterInReach.Add(collider2D);
        }
    }

    private void OnTriggerExit2D(Collider2D collider2D)
    {
        waterInReach.Remove(collider2D);
    }
}
