// Stand-in for Unity's NavMeshSurface (NavMeshComponents, namespace UnityEngine.AI): it keeps
// its volume; no navigation mesh is built.
namespace UnityEngine.AI
{
    public class NavMeshSurface : MonoBehaviour
    {
        public Vector3 center = new Vector3(0f, 2f, 0f);
        public Vector3 size = new Vector3(10f, 10f, 10f);

        public void BuildNavMesh()
        {
        }
    }
}
