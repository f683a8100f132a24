using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using Yarn;
using Yarn.Unity;

/// <summary>
/// A Yarn Spinner script can have restricted commands which will only be added if a certain requirement is met. This
/// object keeps track of which nodes have been visited thus far, and adds the relevant restricted commands.
/// </summary>
public class NodeVisitedTracker : MonoBehaviour
{
    [SerializeField] 
    private DialogueRunner dialogueRunner;

    /// <summary>
    /// A list of all the nodes that have been visited thus far
    /// </summary>
    private HashSet<string> _visitedNodes = new HashSet<string>();
    
    /// <summary>
    /// Yarn scripts call visited("NodeName"), which is true only for nodes passed to NodeComplete.
    /// </summary>
    void Start()
    {
        // Found the function "visited" in dialogue
        // Add the function to the dialogueRunner and check against _visitedNodes
        dialogueRunner.AddFunction("visited", 1, delegate(Yarn.Value[] parameters)
        {
            Yarn.Value valueToFind = parameters[0];
            return _visitedNodes.Contains(valueToFind.AsString);
        });
    }
    
    public void NodeComplete(string nodeName)
    {
        // Adding the same node again is harmless because the set keeps one copy.
        _visitedNodes.Add(nodeName);
    }
    
    public void NodeStart(string nodeName)
    {
        // Get the list of tags for node
        List<string> tags = new List<string>(dialogueRunner.GetTagsForNode(nodeName));
        // Print this info to the Console Log
        Debug.Log($"Starting the execution of node {nodeName} with {tags.Count} tags.");
    }
}
