/*
 * Replaces the object with an effect: Break spawns the explosion prefab five times at the object's
 * position with no rotation, then destroys the object itself.
 */
using UnityEngine;

public class Breakable : MonoBehaviour
{
    [SerializeField]
    private GameObject explosion;
    public void Break()
    {
        Instantiate(explosion, transform.position, Quaternion.identity);
        Instantiate(explosion, transform.position, Quaternion.identity);
        Instantiate(explosion, transform.position, Quaternion.identity);
        Instantiate(explosion, transform.position, Quaternion.identity);
        Instantiate(explosion, transform.position, Quaternion.identity);
        Destroy(gameObject);
    }
}
