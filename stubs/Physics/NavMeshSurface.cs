// Stand-in for Unity's NavMeshSurface (NavMeshComponents, namespace UnityEngine.AI): no
// navigation mesh is built; BuildNavMesh only records the bake (how many, and where).
namespace UnityEngine.AI
{
    public class NavMeshSurface : MonoBehaviour
    {
        public Vector3 center = new Vector3(0f, 2f, 0f);
        public Vector3 size = new Vector3(10f, 10f, 10f);

        // Stand-in only: the record of the bakes.
        public int bakeCount;
        public Vector3 lastBakeCenter;

        public void BuildNavMesh()
        {
            bakeCount++;
            lastBakeCenter = center;
        }
    }
}
