/*
 * Holds two Portal references set in the inspector and has no behaviour of its own.
 */
using UnityEngine;

public class DualPortal : MonoBehaviour
{
    public Portal portal1;
    public Portal portal2;
}
