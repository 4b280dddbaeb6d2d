using UnityEngine;

/// <summary>
/// Mass of 1000 makes the object hard for other rigidbodies to push.
/// </summary>
public class Pushable : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        GetComponent<Rigidbody>().mass = 1000.0f;
    }
}
