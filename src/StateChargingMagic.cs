using UnityEngine;

/// <summary>
/// Staged charging zone of the boss event: each AugmentState call advances one stage.
/// </summary>
public class StateChargingMagic : MonoBehaviour
{
    public float TempRadiusCollider;
    private float actualRadius;

    private Vector3 posChargeZone;

    private GameObject chargingZone;
    /// <summary>
    /// Starts at -1 so the call in Start lands on stage 0.
    /// </summary>
    private int numStateCharging = -1;

    // Start is called before the first frame update
    void Start()
    {
        AugmentState();
        actualRadius = TempRadiusCollider;
    }

    // Update is called once per frame
    void Update()
    {
        // Lets the radius be tuned at run time; applied only when it changes, to the stage 4 zone,
        // the only one with a collider (earlier stages take the radius when they reach stage 4).
        if (actualRadius != TempRadiusCollider)
        {
            actualRadius = TempRadiusCollider;
            if (numStateCharging >= 4)
                chargingZone.GetComponent<SphereCollider>().radius = TempRadiusCollider;
        }
    }

    public void Reinit()
    {
        // Back to -1 so AugmentState picks a new position at stage 0.
        numStateCharging = -1;
        Destroy(chargingZone);
        AugmentState();
    }

    public void AugmentState()
    {
        numStateCharging++;
        switch (numStateCharging)
        {
            case 0:
                // Stage 0 only chooses a random position within ±25 on x and z; nothing is shown
                // yet.
                posChargeZone.x = Random.Range(-25f, 25f);
                posChargeZone.y = 2;
                posChargeZone.z = Random.Range(-25f, 25f);
                break;
            case 1:
                // Stages 1 to 4 replace the effect at the same position with the next level.
                chargingZone = Instantiate(PrefabManager.instance.fxCharge1, posChargeZone, Quaternion.identity);
                break;
            case 2:
                Destroy(chargingZone);
                chargingZone = Instantiate(PrefabManager.instance.fxCharge2, posChargeZone, Quaternion.identity);
                break;
            case 3:
                Destroy(chargingZone);
                chargingZone = Instantiate(PrefabManager.instance.fxCharge3, posChargeZone, Quaternion.identity);
                break;
            case 4:
                Destroy(chargingZone);
                chargingZone = Instantiate(PrefabManager.instance.fxCharge4, posChargeZone, Quaternion.identity);
                // Only the last stage accepts spells, through a trigger and PermitSuperCharge.
                chargingZone.AddComponent<SphereCollider>().isTrigger = true;
                chargingZone.GetComponent<SphereCollider>().radius = TempRadiusCollider;
                chargingZone.AddComponent<PermitSuperCharge>();
                break;
            // Calls past stage 4 do nothing.
            default:
                break;
        }
    }
}
