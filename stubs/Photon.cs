// Stand-in for Photon (PUN), the network service, which is not to be had here: this client is
// alone, so it is the master client, and an RPC is called on the view's own object.
using System.Reflection;
using UnityEngine;

public static class PhotonNetwork
{
	public static bool offlineMode;
	public static bool isMasterClient { get { return true; } }
	public static void Disconnect() { }
}

public class PhotonPlayer
{
	public bool IsMasterClient;
	public PhotonPlayer(bool isMasterClient) { IsMasterClient = isMasterClient; }
}

public enum PhotonTargets { All }

public class PunRPC : System.Attribute { }

public class PhotonView : MonoBehaviour
{
	public PhotonPlayer owner = new PhotonPlayer(true);
	// This client is the master, so the master's views are its own.
	public bool isMine { get { return owner.IsMasterClient; } }

	public void RPC(string methodName, PhotonTargets target)
	{
		foreach (Component c in gameObject.components)
			c.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(c, null);
	}
}
