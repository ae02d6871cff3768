/*
 * Draws an immediate-mode Connect button that, when clicked, sends a named message to this
 * GameObject's components, and logs when its connected or disconnected methods are called.
 */
using System;
using UnityEngine;

[Serializable]
public class JSUseExample : MonoBehaviour
{
    public virtual void OnGUI()
    {
        if (GUI.Button(new Rect(10, 70, 200, 70), "Connect"))
            gameObject.SendMessage("ConnectToPlaySertivce");
    }

    public virtual void PlayerConnectd()
    {
        Debug.Log("Player Connected Event received");
    }

    public virtual void PlayerDisconected()
    {
        Debug.Log("Player Disconected Event received");
    }
}
