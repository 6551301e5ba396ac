// Plain stand-in for Photon PUN: there is no network here, so an RPC is printed rather than sent.
using System;
using UnityEngine;

namespace Photon.Pun {
    public enum RpcTarget { Others }
    public static class PhotonNetwork { public static bool IsMasterClient = true; }
    public class PhotonView : MonoBehaviour {
        public int ViewID;
        public void RPC(string methodName, RpcTarget target, params object[] parameters) => Console.WriteLine("[RPC] view " + ViewID + " " + methodName + " to " + target + ": " + string.Join(", ", parameters));
    }
}
