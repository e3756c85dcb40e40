using UnityEngine;

public class WPickupNetworkController : Photon.MonoBehaviour {
	
	// Use this for initialization
	void Start () 
	{	
		// Every client fires this after 60 s. Only the owner's RPC handler destroys the object
		// across the network.
		Invoke("DestroyMsgLocal", 60f);
	}
	
	// Update is called once per frame
	void Update () {}
	
	[PunRPC]
	void DestroyRPG() 
	{	
		// Only the owning client may call PhotonNetwork.Destroy.
		if (photonView.isMine) 
		{			
			PhotonNetwork.Destroy(gameObject);
		}
	}
	
	public void DestroyMsgLocal() 
	{
		photonView.RPC("DestroyRPG", PhotonTargets.All, new object[] {});
	}
}
