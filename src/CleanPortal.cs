/*
 * Gives a callable instance method that forwards to the static Portal.Clean.
 */
using UnityEngine;

public class CleanPortal : MonoBehaviour
{
    public void CleanPortalz()
    {
        Portal.Clean();
    }
}
