// Stand-in for the Mirror networking library run as a host: server and local client share one scene.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Mirror
{
    public class NetworkBehaviour : MonoBehaviour
    {
        // Set by the host on the player that this client owns.
        public bool isLocalPlayer;
    }

    // On a host, a command runs where it is called.
    public class CommandAttribute : Attribute { }

    public static class NetworkServer
    {
        public static List<GameObject> spawned = new List<GameObject>();

        public static void Spawn(GameObject obj) { spawned.Add(obj); }
    }
}
