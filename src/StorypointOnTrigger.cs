/*
 * Relays its storypoint when an object tagged Player or PlayerCollector enters the trigger.
 * Afterwards it can destroy or deactivate its own GameObject.
 */
using UnityEngine;

public class StorypointOnTrigger : MonoBehaviour
{
    public string storypoint = "";
    public bool destroyOnTrigger;
    public bool disableOnTrigger;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    private void OnTriggerEnter2D(Collider2D collider2D) {
        // Unity sends trigger callbacks even to a disabled script, so this check is what keeps a
        // disabled component silent.
        if (enabled) {
            if (collider2D.tag == "Player" || collider2D.tag == "PlayerCollector") {
                StorypointMessenger.Messenger.RelayMessage(storypoint);
                if (destroyOnTrigger) {
                    Destroy(gameObject);
                }
                if (disableOnTrigger) {
                    gameObject.SetActive(false);
                }
            }
        }
    }
}
