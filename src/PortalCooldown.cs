using UnityEngine;

/// <summary>
/// Marks an object that just went through a portal; it removes itself after about 0.1 seconds, so
/// it blocks the return trip for that long.
/// </summary>
public class PortalCooldown : MonoBehaviour
{
    float timer;

    [HideInInspector] public Portal lastPortal;
    // Start is called before the first frame update
    void Start()
    {
        timer = .1f;
    }

    // Update is called once per frame
    void Update()
    {
        timer -= Time.deltaTime;

        if(timer <= 0)
        {
            Destroy(this);
        }
    }
}
