/*
 * A single shared messenger that calls a named method on this GameObject and every child through
 * BroadcastMessage. A null or empty name is ignored, and a missing receiver is not treated as an
 * error.
 */
using UnityEngine;

public class StorypointMessenger : MonoBehaviour
{
    private static StorypointMessenger _storypointMessenger;
    public static StorypointMessenger Messenger { get { return _storypointMessenger; } }

    void Awake() { 
        if (_storypointMessenger != null && _storypointMessenger != this) { 
            Destroy(this.gameObject);
            return;
        }
        _storypointMessenger = this;
    }

    public void RelayMessage(string function) {
        if (function != null && function.Length > 0) {
            BroadcastMessage(function, null, SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// The same as the overload above, but passes one string argument to each receiver.
    /// </summary>
    public void RelayMessage(string function, string param) {
        if (function != null && function.Length > 0) {
            BroadcastMessage(function, param, SendMessageOptions.DontRequireReceiver);
        }
    }
}
