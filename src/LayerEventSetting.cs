using UnityEngine;

// Setting data holders for FMOD marker Events

[System.Serializable]
public class LayerEventSetting
{
    public int layerID;

    /// <summary>
    /// Any negative ID is reported as -1, so all negative values count as one "no layer" value.
    /// </summary>
    public int GetLayerID()
    {
        return layerID < 0 ? -1 : layerID;
    }
}
