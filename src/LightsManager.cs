/*
 * Treats each child object as one zone's lights and keeps at most one zone enabled at a time.
 * Awake collects and disables every child, then enables zone 0, so at least one child must exist.
 */
using UnityEngine;

public class LightsManager : MonoBehaviour {

    private GameObject[] lightsPerZone;
    private int currentActive;
    private int zoneCount;
    public int ActiveZoneIndex { get { return currentActive; } }
    public int NumberOfZone { get { return zoneCount; } }


    private void Awake()
    {
        zoneCount = transform.childCount;
        lightsPerZone = new GameObject[zoneCount];

        for(int i = 0; i < zoneCount; i++)
        {
            lightsPerZone[i] = transform.GetChild(i).gameObject;
            lightsPerZone[i].SetActive(false);
        }

        currentActive = 0;
        lightsPerZone[currentActive].SetActive(true);
    }


    public void SetActiveZone(int index)
    {
        // An index outside 0 to zoneCount-1 still becomes currentActive and leaves every zone
        // disabled.
        if(index != currentActive)
        {
            currentActive = index;

            for(int i = 0; i < zoneCount; i++)
            {
                if(i == index)
                {
                    lightsPerZone[i].SetActive(true);
                }
                else
                {
                    lightsPerZone[i].SetActive(false);
                }
            }
        }
    }
}
