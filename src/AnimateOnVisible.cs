using UnityEngine;

/// <summary>
/// Keeps the Animator off while the renderer is off-screen.
/// </summary>
public class AnimateOnVisible : MonoBehaviour
{
    private Animator animator;
    // Start is called before the first frame update
    void Start()
    {
        animator = GetComponent<Animator>();
        if (!animator) {
            Debug.LogWarning("no animator attached to " + gameObject.name);
            return;
        } else {
            // check if the sprite will be visible initially
            if (gameObject.GetComponent<Renderer>().isVisible) {
                animator.enabled = true;
            } else {
                animator.enabled = false;
            }
        }
    }

    void OnBecameVisible() {
        animator.enabled = true;
    }

    void OnBecameInvisible() {
        animator.enabled = false;
    }
}
