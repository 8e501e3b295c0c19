// Stand-in for Photon PUN: an RPC runs at once on this client.
using UnityEngine;

namespace Photon.Pun;

public enum RpcTarget { All }

public class PhotonView : MonoBehaviour
{
    public void RPC(string methodName, RpcTarget target, params object[] parameters) =>
        gameObject.Components.ForEach(c => c.Call(methodName, parameters));
}
