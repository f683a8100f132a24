using UnityEngine;
using Yarn.Unity;

//SCRIPT THAT HANDLES IN-DIALOGUE COMMANDS 
public class CustomYarnCommands : MonoBehaviour
{

    /// 
    /// This command is used to make the main camera look at a named object
    /// 
    /// camera_look <<ObjectName>>
    /// 
    /// 

    public DialogueRunner dialogueRunner;

    void Start()
    {

        // Used in a script as <<camera_look ObjectName>>; only the first parameter is read.
        dialogueRunner.AddCommandHandler(
            "camera_look",     // the name of the comman
            CameraLookAtTarget // the method to run
        );

        // Sends a message to anyone listening
        dialogueRunner.AddCommandHandler(
            "message",
            Message
        );

    }

    private void CameraLookAtTarget(string[] parameters)
    {
        // A command with no arguments throws here.
        string objectName = parameters[0];

        GameObject camTarget = GameObject.Find(objectName);
        if (camTarget == null)
        {
            Debug.LogError("Cannot make camera look at " + objectName + ":cannot find target");
            return;
        }





        // Done!
        Camera.main.transform.LookAt(camTarget.transform);
    }

    private void Message(string[] parameters)
    {
        for (int i = 0; i < parameters.Length; i++)
        {
            // Each argument is sent as a method name to this object and all its children;
            // unmatched names are an error unless a receiver exists.
            BroadcastMessage(parameters[i]);
        }
    }

}
