// Stand-in for Unity's Canvas: a marker component that draws nothing.
namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
    }
}
