/*
 * Rebuilds a NavMeshSurface whose volume covers one room at a time. It bakes at Start and again
 * whenever timer, advanced by deltaTime times speed, passes 1, so speed 2 rebakes about every half
 * second. NextIndex moves to the next room and bakes at once.
 */
using UnityEngine;
using UnityEngine.AI;

public class RoomNavigator : MonoBehaviour
{
    [SerializeField]
    Transform[] roomPositions;
    [SerializeField]
    private Vector3[] roomSizes;

    private NavMeshSurface surface;
    [SerializeField]
    private int index;
    private float timer;
    [SerializeField]
    private float speed = 1;

    private void Start()
    {
        surface = GetComponent<NavMeshSurface>();
        SetVolume();
        BakeMesh();
    }

    private void Update()
    {
        if (timer > 1)
        {
            BakeMesh();
        }
        else
        {
            timer += Time.deltaTime * speed;
        }
    }

    void BakeMesh()
    {
        if (surface != null)
        {
            surface.BuildNavMesh();
            timer = 0;
        }
    }

    void SetVolume()
    {
        if (surface != null)
        {
            // The center sits half the room height above the room's position; a height of 4 raises
            // it 2 units.
            surface.center = roomPositions[index].position + ((Vector3.up * roomSizes[index].y) / 2);
            surface.size = roomSizes[index];
        }
    }

    public void NextIndex(float _newSpeed = 0)
    {
        // The default speed of 0 stops timer from advancing, so no periodic rebuilds follow this
        // bake.
        speed = _newSpeed;
        index++;

        // Clamps at the last index present in both arrays, so extra calls keep the final room.
        if (index >= roomPositions.Length || index >= roomSizes.Length)
        {
            index--;
        }

        SetVolume();
        BakeMesh();
    }


}
