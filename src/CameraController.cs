/*
 * Each frame, moves the main camera to the mean x and y of all objects tagged Player, raises it by
 * offset, and keeps the camera's own depth.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
    GameObject[] players = new GameObject[0];
    Camera cameraM;
    public float offset;
    
    // Start is called before the first frame update
    void Start()
    {
        cameraM = Camera.main;
    }

    // Update is called once per frame
    void Update()
    {
        players = GameObject.FindGameObjectsWithTag("Player");
        
        // With no players, the camera stays where it is, which also avoids dividing by zero below.
        if(players.Length != 0)
        {
            float avgX = 0, avgY = 0;
            for (int i = 0; i < players.Length; i++)
            {
                avgX += players[i].transform.position.x;
                avgY += players[i].transform.position.y;
            }
            avgX = avgX / players.Length;
            avgY = avgY / players.Length;
            avgY += offset;

            cameraM.transform.position = new Vector3(avgX, avgY, cameraM.transform.position.z);
        }
        
    }
}
