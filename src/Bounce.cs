/*
 * Short-lived trigger that pushes any player entering it away from its centre with force 2,
 * destroying itself 0.1 seconds after starting.
 */
using UnityEngine;

public class Bounce : MonoBehaviour
{
    void Start()
    {
        Destroy(gameObject, 0.1f);
    }

    void OnTriggerEnter(Collider other)
    {
        if(other.GetComponent<Mirror.PlayerScript>())
        {
            Mirror.PlayerScript ps = other.GetComponent<Mirror.PlayerScript>();
            ps.outsideForce = (ps.transform.position - gameObject.transform.position).normalized * 2;
        }
    }
}
