using UnityEngine;

/// <summary>
/// Parents objects that touch the platform so they ride along with it.
/// </summary>
public class PlatformHook : MonoBehaviour
{
    /// <summary>
    /// Counts extra contacts from objects already parented here, so one exit does not unparent an
    /// object still touching.
    /// </summary>
    private int nbHook;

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
            nbHook++;
        }
    }

    private void OnCollisionExit(Collision collision)
    {
        if (nbHook > 0) nbHook--;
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
