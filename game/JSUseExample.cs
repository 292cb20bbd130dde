/*
 * Draws an on-screen Connect button that sends ConnectToPlaySertivce to components on this object,
 * and logs when the PlayerConnectd or PlayerDisconected messages arrive.
 */
using UnityEngine;
[System.Serializable]
public class JSUseExample : MonoBehaviour
{
    public JSUseExample()
    {
    }

    public virtual void OnGUI()
    {
        if (GUI.Button(new Rect(10f, 70f, 200f, 70f), "Connect"))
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

    public virtual void Main()
    {
    }
}
