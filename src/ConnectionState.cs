/*
 * Subscribes to the networking layer's disconnect event with a handler that takes no action.
 */
using KBEngine;
using UnityEngine;

public class ConnectionState : MonoBehaviour
{
    void Start()
    {
        KBEngine.Event.registerOut("onDisconnected", this, "onDisconnected");
    }
    public void onDisconnected()
    {

    }
}
