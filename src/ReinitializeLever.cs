/*
 * Resets a puzzle to its start: closes the rifts, reactivates the activator effects and resets
 * their parent Interruptors, puts every ResetPos under each crate back and restarts the
 * StateChargingMagic stages.
 */
using UnityEngine;

public class ReinitializeLever : MonoBehaviour
{
    [SerializeField]
    private GameObject[] fxActivator;

    [SerializeField]
    private GameObject[] RiftZone;

    [SerializeField]
    private GameObject[] caisses;

    [SerializeField]
    private StateChargingMagic scm;

    public void Reinitialize()
    {
        // Exactly the first four entries of RiftZone and fxActivator are used, so each array needs
        // at least four and further entries are ignored.
        RiftZone[0].GetComponent<OpeningRift>().CloseRift();
        RiftZone[1].GetComponent<OpeningRift>().CloseRift();
        RiftZone[2].GetComponent<OpeningRift>().CloseRift();
        RiftZone[3].GetComponent<OpeningRift>().CloseRift();

        fxActivator[0].SetActive(true);
        fxActivator[1].SetActive(true);
        fxActivator[2].SetActive(true);
        fxActivator[3].SetActive(true);

        fxActivator[0].transform.parent.GetComponent<Interruptor>().ResetInterruptor();
        fxActivator[1].transform.parent.GetComponent<Interruptor>().ResetInterruptor();
        fxActivator[2].transform.parent.GetComponent<Interruptor>().ResetInterruptor();
        fxActivator[3].transform.parent.GetComponent<Interruptor>().ResetInterruptor();

        foreach (GameObject caisse in caisses)
        {
            ResetPos[] crateReset = caisse.GetComponentsInChildren<ResetPos>();
            foreach (ResetPos box in crateReset)
            {
                box.ResetPosition();
            }
        }
        // Reinit returns to stage 0, which destroys the current charge zone and picks a new random
        // position for it.
        scm.Reinit();
    }
}
