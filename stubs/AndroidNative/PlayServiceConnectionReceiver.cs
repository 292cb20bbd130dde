// Stand-in for the native plugin's receiver of JSUseExample's "ConnectToPlaySertivce" message: it
// sits beside JSUseExample, asks Google Play to connect and answers "PlayerConnectd" (or
// "PlayerDisconected") to its object.
using UnityEngine;

public class PlayServiceConnectionReceiver : MonoBehaviour
{
    void ConnectToPlaySertivce()
    {
        GooglePlayConnection.ActionConnectionResultReceived += OnConnectionResult;
        GooglePlayConnection.Instance.Connect();
    }

    void OnConnectionResult(GooglePlayConnectionResult result)
    {
        GooglePlayConnection.ActionConnectionResultReceived -= OnConnectionResult;
        SendMessage(result.IsSuccess ? "PlayerConnectd" : "PlayerDisconected");
    }
}
