using UnityEngine;
using Yarn;
using Yarn.Unity;

/// <summary>
/// Yarn Integration
///
/// Include all yarn command integrations here
/// </summary>
 
namespace Yarn.Unity
{
    /// <summary>
    /// NPC
    ///
    /// Includes pertinent info about 
    /// characters that can be spoken to in the game.
    ///
    /// If there's a script on load, this will load a new script.
    /// </summary>
    public class NPC : MonoBehaviour
    {
        // The name of the character in the dialogue
        public string characterName = "";

        // The node to jump to when this character starts talking to the player
        public string talkToNode = "";
        
        [Header("Optional")]
        // A script to load when this character is instantiated. This is here to make it easier to get
        // lines in on time. It will automatically load.
        public YarnProgram scriptToLoad;

        /// <summary>
        /// Adds the script to the first DialogueRunner found, so one must already be in the scene
        /// when this starts.
        /// </summary>
        void Start()
        {
            // Automatically load the script if it's not null
            if (scriptToLoad != null)
                FindObjectOfType<DialogueRunner>().Add(scriptToLoad);
        }
    }
}
