/*
 * Trigger zone that sets the canTelek flag of the player whose id is 'M' to the enable value when
 * a Player-tagged collider enters.
 */
using UnityEngine;

public class DisableTelek : MonoBehaviour
{
    public bool enable;

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            if (other.gameObject.GetComponent<PlayerController>().id == 'M')
                other.gameObject.GetComponent<PlayerController>().canTelek = enable;
            else
            {
                // When the entering player is not 'M', the 'M' player is still switched in
                // single-player by searching every Player-tagged object; in multiplayer nothing
                // changes.
                if (!GameManager.instance.isMultiplayer)
                {
                    GameObject[] playerList = GameObject.FindGameObjectsWithTag("Player");
                    foreach (GameObject player in playerList)
                    {
                        if (player.GetComponent<PlayerController>().id == 'M')
                            player.GetComponent<PlayerController>().canTelek = enable;
                    }
                }
            }
        }
    }
}
