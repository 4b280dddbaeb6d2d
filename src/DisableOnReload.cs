/*
 * On Start, when a flag shared by every instance is set, moves the first two waypoints of each
 * Cinemachine smooth path under this object to the world origin. DisableNeeded is what sets that
 * flag.
 */
using UnityEngine;

public class DisableOnReload : MonoBehaviour
{
    /// <summary>
    /// Static, so a value set through DisableNeeded outlives scene reloads and applies to every
    /// instance's next Start.
    /// </summary>
    static bool disableNeeded = false;

    

    // Start is called before the first frame update
    void Start()
    {
        if(disableNeeded)
        {
            foreach (Cinemachine.CinemachineSmoothPath waypoint in gameObject.GetComponentsInChildren<Cinemachine.CinemachineSmoothPath>())
            {
                // Each path needs at least two waypoints, or indexing throws.
                waypoint.m_Waypoints[0].position = Vector3.zero;
                waypoint.m_Waypoints[1].position = Vector3.zero;
            }
        }
    }

    public void DisableNeeded(bool isNeeded)
    {
        disableNeeded = isNeeded;
    }
}
