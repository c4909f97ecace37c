// Host example: the Unity player's and Mirror host's part. It builds the scene, then runs a frame for
// each line of standard input, the line naming the keys held, and prints the state.
using System;
using Mirror;
using UnityEngine;

public static class Host
{
    // Returns the camera, the local player and the other player.
    public static GameObject[] BuildScene()
    {
        Engine.Reset();
        NetworkServer.spawned.Clear();
        Box<Collider>("Untagged", new Vector3(5, -1, 2.033f), new Vector3(8, 0.5f, 5));
        Box<Collider>("Boundry", new Vector3(0, -4, 2.033f), new Vector3(50, 0.5f, 50));
        GameObject cam = new GameObject("MainCamera");
        cam.transform.position = new Vector3(0, 0, -10);
        cam.AddComponent<Camera>();
        cam.AddComponent<CameraController>().offset = 1;
        // The bounce-zone prefab stays out of the scene.
        Collider zone = Box<Collider>("Untagged", Vector3.zero, new Vector3(1.5f, 1.5f, 1.5f));
        zone.isTrigger = true;
        zone.gameObject.AddComponent<Bounce>();
        Engine.objects.Remove(zone.gameObject);
        // The second player stands within reach of the zone that the first one's dash leaves.
        return new GameObject[] { cam, Player(0, zone.gameObject, true), Player(11, zone.gameObject, false) };
    }

    static T Box<T>(string tag, Vector3 position, Vector3 extents) where T : Collider, new()
    {
        GameObject o = new GameObject(tag);
        o.transform.position = position;
        T c = o.AddComponent<T>();
        c.extents = extents;
        return c;
    }

    static GameObject Player(float x, GameObject zone, bool local)
    {
        GameObject p = Box<CharacterController>("Player", new Vector3(x, 0, 2.033f), new Vector3(0.5f, 0.5f, 0.5f)).gameObject;
        PlayerScript ps = p.AddComponent<PlayerScript>();
        ps.isLocalPlayer = local;
        ps.dashEffect = p.AddComponent<ParticleSystem>();
        ps.bz = zone;
        return p;
    }

    static void Main()
    {
        GameObject[] scene = BuildScene();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Engine.Frame(line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
            Console.WriteLine($"{Engine.frame} {scene[1].transform.position} {scene[2].transform.position} "
                + $"{scene[2].GetComponent<PlayerScript>().outsideForce} {scene[0].transform.position}");
        }
    }
}
