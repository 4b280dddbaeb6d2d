// Stand-in for Unity's NavMeshSurface (NavMeshComponents, namespace UnityEngine.AI): no
// navigation mesh is built; BuildNavMesh only records the bake (how many, when, which volume).
namespace UnityEngine.AI
{
    public class NavMeshSurface : MonoBehaviour
    {
        public Vector3 center = new Vector3(0f, 2f, 0f);
        public Vector3 size = new Vector3(10f, 10f, 10f);

        // Stand-in only: the record of the bakes.
        public int bakeCount;
        public float lastBakeTime = -1f;
        public Vector3 lastBakeCenter;
        public Vector3 lastBakeSize;

        public void BuildNavMesh()
        {
            bakeCount++;
            lastBakeTime = Time.time;
            lastBakeCenter = center;
            lastBakeSize = size;
        }
    }
}
