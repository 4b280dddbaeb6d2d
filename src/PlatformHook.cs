using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Parents objects that touch the platform so they ride along with it.
/// </summary>
public class PlatformHook : MonoBehaviour
{
    /// <summary>
    /// Counts, for each object already parented here, its extra contacts, so one exit does not
    /// unparent an object still touching.
    /// </summary>
    private Dictionary<Transform, int> nbHook = new Dictionary<Transform, int>();

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.transform.parent != transform)
        {
            collision.transform.parent = transform;
            if (collision.gameObject.GetComponent<PreventSleep>() == null)
            {
                // PreventSleep is added so the rider's rigidbody keeps getting collision callbacks
                // while carried.
                collision.gameObject.AddComponent<PreventSleep>();
            }
        }
        else
        {
            nbHook[collision.transform] = nbHook.TryGetValue(collision.transform, out int n) ? n + 1 : 1;
        }
    }

    private void OnCollisionExit(Collision collision)
    {
        if (nbHook.TryGetValue(collision.transform, out int n) && n > 0) nbHook[collision.transform] = n - 1;
        else if (collision.transform.parent != null && collision.transform.parent == transform)
        {
            collision.transform.parent = null;
        }

        // In single-player both heroes are unparented whenever any player leaves.
        if (collision.gameObject.tag == "Player")
        {
            if (!GameManager.instance.isMultiplayer)
            {
                GameObject[] playerList = GameObject.FindGameObjectsWithTag("Player");
                foreach (GameObject player in playerList)
                {
                    player.transform.parent = null;
                }
            }
        }
    }
}
