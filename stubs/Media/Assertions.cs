// Stand-in for Unity's UnityEngine.Assertions: the scripts only import the namespace (CameraMaster's
// using) and call nothing in it, so it holds just the Assert class, empty.
namespace UnityEngine.Assertions
{
    public static class Assert { }
}
