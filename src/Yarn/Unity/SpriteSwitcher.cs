/*
 * Lets Yarn dialogue swap the sibling SpriteRenderer's sprite by name through the setsprite
 * command, searching the serialized name and sprite pairs.
 */
using System;
using UnityEngine;

namespace Yarn.Unity
{
    [RequireComponent(typeof(SpriteRenderer))]
    public class SpriteSwitcher : MonoBehaviour
    {
        [Serializable]
        public struct SpriteInfo
        {
            public string name;
            public Sprite sprite;
        }

        public SpriteInfo[] sprites;

        [YarnCommand("setsprite")]
        public void UseSprite(string spriteName)
        {
            Sprite found = null;

            // find the named sprite
            foreach (var info in sprites)
            {
                // The first entry with a matching name wins; if its sprite is unassigned it is
                // reported as not found and the current sprite stays.
                if (info.name == spriteName)
                {
                    found = info.sprite;
                    break;
                }
            }

            if (found == null)
            {
                Debug.LogErrorFormat("Can't find sprite named {0}!", spriteName);
                return;
            }

            GetComponent<SpriteRenderer>().sprite = found;
        }
    }
}
