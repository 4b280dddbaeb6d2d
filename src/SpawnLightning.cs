/*
 * Spawns lightning effects at random points in an x/z rectangle at height yPos, one every delay
 * seconds, from a coroutine started in Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpawnLightning : MonoBehaviour
{

    [SerializeField]
    private float nbToSpawn;
    private float currentSpawn;
    [SerializeField]
    private float delay;
    [SerializeField]
    private bool unlimited;

    [SerializeField]
    private float xMin;
    [SerializeField]
    private float xMax;

    [SerializeField]
    private float yPos;

    [SerializeField]
    private float zMin;
    [SerializeField]
    private float zMax;
    Vector3 posSpawn;

    IEnumerator SpawnParticle()
    {
        // Stops after nbToSpawn effects unless unlimited is set, and unlimited with nbToSpawn 0
        // spawns nothing; for example nbToSpawn 3 and delay 2 spawn at about 0, 2 and 4 s.
        while (currentSpawn < nbToSpawn || (unlimited && nbToSpawn != 0f))
        {
            posSpawn.x = Random.Range(xMin, xMax);
            posSpawn.z = Random.Range(zMin, zMax);

            Instantiate(PrefabManager.instance.fxLightning, posSpawn, Quaternion.identity);
            currentSpawn++;
            yield return new WaitForSeconds(delay);
        }
    }

    void Start()
    {
        posSpawn.y = yPos;

        StartCoroutine(SpawnParticle());
    }
}
