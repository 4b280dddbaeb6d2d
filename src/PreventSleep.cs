using UnityEngine;

public class PreventSleep : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        if (GetComponent<Rigidbody>())
        {
            // A negative threshold keeps the body from ever sleeping, so it goes on reacting to
            // triggers and forces while at rest.
            GetComponent<Rigidbody>().sleepThreshold = -1;
        }
    }
}
