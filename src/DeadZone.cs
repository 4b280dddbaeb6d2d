/*
 * Kill volume: any object entering it, whether by trigger or by collision, is destroyed unless it
 * is tagged Player, in which case the defeat handler on a sibling pause canvas runs.
 */
using UnityEngine;

public class DeadZone : MonoBehaviour
{

    private void OnTriggerEnter(Collider other)
    {
        if (other.transform.tag != "Player") //"Player"
        {
            Destroy(other.gameObject);
        }
        else
        {
            // The PauseCanvas_Script is looked up among the parent's children, so this zone must
            // share a parent with that canvas.
            transform.parent.GetComponentInChildren<PauseCanvas_Script>().DefeatCondition();
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        if (collision.transform.tag != "Player")
        {
            Destroy(collision.gameObject);
        }
        else
        {
            transform.parent.GetComponentInChildren<PauseCanvas_Script>().DefeatCondition();
        }
    }
}
