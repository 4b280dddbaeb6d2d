/*
 * Records the object's world position and rotation in Start and restores both when ResetPosition
 * is called.
 */
using UnityEngine;

public class ResetPos : MonoBehaviour
{
    Vector3 startPos;
    Quaternion startRot;

    void Start()
    {
        startPos = transform.position;
        startRot = transform.rotation; 
    }

    public void ResetPosition()
    {
        transform.position = startPos;
        transform.rotation = startRot;
    }
}
