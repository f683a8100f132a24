using UnityEngine;

/// <summary>
/// A tree that can hide an object (one of Clint's ducks) in its leaves. While enabled, hitting it
/// drops what it hides at its feet.
/// </summary>
public class TreeHit : MonoBehaviour, IHittable
{
    // The object hidden in this tree, kept inactive until the tree is hit
    public GameObject hiddenObject;

    // Where the hidden object lands; without one it lands dropOffset away from the tree
    public Transform dropPoint;
    public Vector3 dropOffset = new Vector3(0, -1, 0);

    public string soundEffectOnHit = "";

    public void GetHit(float damage)
    {
        // A disabled tree is just scenery
        if (!enabled)
        {
            return;
        }

        if (soundEffectOnHit.Length > 0)
        {
            SoundEffectsPlayer.MySoundEffectsPlayer.PlayGlobalSoundEffect(soundEffectOnHit);
        }

        DropHiddenObject();
    }

    public void GetHit(float damage, float poisonAmount, float poisonTime)
    {
        GetHit(damage);
    }

    // Trees do not move
    public void GetPushed(Vector3 direction, float thrust = 1)
    {
    }

    public void HideObject(GameObject toHide)
    {
        hiddenObject = toHide;
        hiddenObject.SetActive(false);
    }

    public bool IsHidingSomething()
    {
        return hiddenObject != null;
    }

    private void DropHiddenObject()
    {
        if (hiddenObject == null)
        {
            return;
        }

        if (dropPoint != null)
        {
            hiddenObject.transform.position = dropPoint.position;
        }
        else
        {
            hiddenObject.transform.position = transform.position + dropOffset;
        }

        hiddenObject.SetActive(true);
        // Each tree drops what it hides only once
        hiddenObject = null;
    }
}
