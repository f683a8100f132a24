// Cancel this script if we're not in the editor, and using both desktop and PlayerPrefs storage
#if !UNITY_EDITOR && (UNITY_IOS || UNITY_ANDROID)

#else
using System;
using UnityEngine;

using Yarn;
using Yarn.Unity;

public class PlayerPrefVariableStorage : VariableStorageBehaviour
{
    
   public override void SetValue(string variableName, Yarn.Value value)
   {
       if (value.type == Yarn.Value.Type.Bool)
       {
           if (value.AsBool)
           {
               PlayerPrefs.SetInt(variableName, 1);
           }
           else
           {
               PlayerPrefs.SetInt(variableName, 0);
           }
       }
       else if (value.type == Yarn.Value.Type.Number)
       {
           PlayerPrefs.SetFloat(variableName, value.AsNumber);
       }
       else if (value.type == Yarn.Value.Type.String)
       {
           PlayerPrefs.SetString(variableName, value.AsString);
       }
       else
       {
           Debug.LogWarning("Error storing variable " + variableName + ": unsupported variable type");
       }
   }

   public override Yarn.Value GetValue(string variableName)
   {
       if (PlayerPrefs.HasKey(variableName))
       {
           // We need to use a 'dirty' value to test the actual value, since it's valid for any value (float, int, bool,
           // string) to be returned as any type
           int dirtyInt = -7890;
           string dirtyString = "fhasdjklghkjadhlsfkjdgh";
           float dirtyFloat = 439673.34f;

           int testInt = PlayerPrefs.GetInt(variableName, dirtyInt);
           string testString = PlayerPrefs.GetString(variableName, dirtyString);
           float testFloat = PlayerPrefs.GetFloat(variableName, dirtyFloat);

           if (testInt != dirtyInt)
           {
               return new Yarn.Value(testInt);
           }
           else if (testString != dirtyString)
           {
               return new Yarn.Value(testString);
           }
           else if (testFloat != dirtyFloat)
           {
               return new Yarn.Value(testFloat);
           }
           else
           {
               Debug.LogWarning("Didn't find variable in playerprefs: " + variableName);
               return Yarn.Value.NULL;
           }
       }
       else
       {
           Debug.LogWarning("Error retrieving variable " + variableName + ": doesn't exist");
           return Yarn.Value.NULL;
       }
   }
   public override void ResetToDefaults()
   {
       // This should delete *ALL* PlayerPrefs, not just stuff related to the current script!
   }
}
#endif
