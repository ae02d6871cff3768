// Stand-in for the play-services connection that answers JSUseExample's ConnectToPlaySertivce
// message on the same object: it connects at once and sends PlayerConnectd back.
using UnityEngine;

public class PlayServicesConnection : MonoBehaviour {
	public bool connected;

	void ConnectToPlaySertivce() {
		Debug.Log("Play services: connected");
		connected = true;
		gameObject.SendMessage("PlayerConnectd");
	}
}
