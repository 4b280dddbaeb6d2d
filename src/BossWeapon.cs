/*
 * Deals its DMGValue, which BossController sets from the difficulty, to any Player-tagged collider
 * that enters this trigger.
 */
using UnityEngine;

public class BossWeapon : MonoBehaviour {

    public int DMGValue = 35;

    private void OnTriggerEnter(Collider other)
    {
       if(other.gameObject.CompareTag( "Player" ))
        {
            PlayerController controller = other.GetComponent<PlayerController>();
            controller.TakeDamage(DMGValue);
        }
    }
}
