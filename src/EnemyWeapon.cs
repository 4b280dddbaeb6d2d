/*
 * A hurtbox that damages any PlayerController touching it, but only while an owner has it switched
 * on.
 */
using UnityEngine;

public class EnemyWeapon : MonoBehaviour {

    [SerializeField]
    private Collider HurtBox;
    [SerializeField]
    private int dmg;

    private void Start()
    {
        // The serialized HurtBox is replaced by this object's own collider and disabled at start.
        // Damage can therefore only happen between ActivateHurtBox and DisableHurtBox.
        HurtBox = GetComponent<Collider>();
        DisableHurtBox();
    }

    public void ActivateHurtBox()
    {
        HurtBox.enabled = true;
    }

    public void DisableHurtBox()
    {
        HurtBox.enabled = false;
    }

    public void SetDamageValue(int value)
    {
        dmg = value;
    }

    private void OnTriggerEnter(Collider other)
    {
         // This matches any object with a PlayerController; there is no tag check.
         if(other.gameObject.GetComponent<PlayerController>())
         {
             other.gameObject.GetComponent<PlayerController>().TakeDamage(dmg);
         }
    }
}
