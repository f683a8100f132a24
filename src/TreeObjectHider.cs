using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hides objects (Clint's lost ducks) in a set of trees, one per tree, so the player has to hit
/// the trees to find them.
/// </summary>
public class TreeObjectHider : MonoBehaviour
{
    // The trees to hide in; if empty, every TreeHit under this object is used
    public List<TreeHit> trees = new List<TreeHit>();

    // The objects to hide; ones already collected (destroyed) are skipped
    public List<GameObject> objectsToHide = new List<GameObject>();

    public void PopulateTrees()
    {
        if (trees.Count == 0)
        {
            trees.AddRange(GetComponentsInChildren<TreeHit>(true));
        }

        // Only trees that are not already hiding something can take a new object
        List<TreeHit> freeTrees = new List<TreeHit>();
        foreach (TreeHit tree in trees)
        {
            if (tree != null && !tree.IsHidingSomething())
            {
                freeTrees.Add(tree);
            }
        }

        foreach (GameObject toHide in objectsToHide)
        {
            // Skip the ones already found or already hidden in a tree
            if (toHide == null || IsHidden(toHide))
            {
                continue;
            }

            if (freeTrees.Count == 0)
            {
                Debug.LogWarning("Not enough trees to hide " + toHide.name);
                return;
            }

            // Each object goes into a random free tree
            int index = Random.Range(0, freeTrees.Count);
            TreeHit tree = freeTrees[index];
            freeTrees.RemoveAt(index);

            tree.HideObject(toHide);
            tree.enabled = true;
        }
    }

    private bool IsHidden(GameObject toCheck)
    {
        foreach (TreeHit tree in trees)
        {
            if (tree != null && tree.hiddenObject == toCheck)
            {
                return true;
            }
        }
        return false;
    }
}
