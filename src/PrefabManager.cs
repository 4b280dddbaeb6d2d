/*
 * Singleton holding inspector-assigned references to effect and projectile prefabs. Other scripts
 * instantiate from PrefabManager.instance; Portal and Telekinable do so in their Start.
 */
using UnityEngine;

public class PrefabManager : MonoBehaviour
{
    public GameObject fxTelekinesable;
    public GameObject  fxTelekinised;

    //Magie prefab
    //Variable
    public GameObject magie, magie2;

    public GameObject aoe;

    //Charge Effect
    public GameObject chargeMagie, chargeMagie2;
    public GameObject chargedMagie,chargedMagie2;

    //Projectile
    public GameObject projectile,projectile2;

    //SwitchFX
    public GameObject postTP;

    //Protege
    public GameObject fxShield;

    //Guerrier
    public GameObject  VFX_WarriorChoc;

    //Boss
    public GameObject bossChocVFX;
    public GameObject bossRuneVFX;

    //Faille escouade
    public GameObject fxFaille;

    //Fx charges
    public GameObject fxCharge1, fxCharge2, fxCharge3, fxCharge4;
    public GameObject superCharge;

    //Foudre silence
    public GameObject fxLightning;
    
    //Portal pro
    public GameObject fxPortalBlue, fxPortalGreen;

    /// <summary>
    /// Set in Awake, so scripts that read it in Start depend on Awake having run first.
    /// </summary>
    public static PrefabManager instance;

    void Awake()
    {
        // A later manager destroys its whole GameObject, so the first instance and its prefab
        // references are kept.
        if (instance)
        {
            Destroy(gameObject);
        } else if (instance == null)
            instance = this;
    }
}
