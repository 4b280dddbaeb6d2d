/*
 * Switches the MeshRenderer and every BoxCollider on this object on or off together, so the object
 * vanishes and stops colliding at once.
 */
using UnityEngine;

public class MeshDisabler : MonoBehaviour
{
    public void MeshIsEnabled(bool isEnabled)
    {
        gameObject.GetComponent<MeshRenderer>().enabled = isEnabled;
        BoxCollider[] colliders = GetComponents<BoxCollider>();
        foreach (BoxCollider boxCollider in colliders)
            boxCollider.enabled = isEnabled;
    }
}
