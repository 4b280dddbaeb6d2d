/*
 * OpenRift spawns the rift effect as a child and advances the parent's StateChargingMagic stage;
 * CloseRift destroys the first child.
 */
using UnityEngine;

public class OpeningRift : MonoBehaviour
{
    public void OpenRift()
    {
        Instantiate(PrefabManager.instance.fxFaille, transform);
        transform.parent.GetComponent<StateChargingMagic>().AugmentState();
    }

    public void CloseRift()
    {
        Destroy(gameObject.transform.GetChild(0).gameObject);
    }
}
