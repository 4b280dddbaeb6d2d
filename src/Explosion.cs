/*
 * A short-lived trigger sphere that grows each frame and damages enemies and pushes rigidbodies it
 * touches. It removes itself after 0.7 seconds or when its particle effect stops, and leaves the
 * effect to clean itself up through DestroyParticule.
 */
using UnityEngine;

public class Explosion : MonoBehaviour
{

    private float timer = 0;
    private float currentScale;
    public float scale = 4;
    public GameObject FXExplosion;
    private GameObject fx;
    private float time = 0f;
    // Use this for initialization
    void Start()
    {
        fx = Instantiate(FXExplosion);
        fx.transform.position = this.transform.position;
        fx.transform.position += new Vector3(0, 0.5f, 0);
        time = 0f;
    }

    // Update is called once per frame
    void Update()
    {
        time += Time.deltaTime;
        // Growth speeds up as timer rises: with scale 4 and timer 0 it advances at (0+4)/4*3*3.5 =
        // 10.5 per second, and growth stops once timer passes scale*1.5 = 6, where currentScale is
        // 0.1*(6/4*3)+6 = 6.45.
        timer += Time.deltaTime * ((timer + 4) / scale * 3 * 3.5f);
        if (timer <= scale * 1.5f)
        {
            currentScale = 0.1f * (timer / scale * 3) + timer;
            this.transform.localScale = new Vector3(currentScale, currentScale, currentScale);
        }

        if (time > 0.7f || fx.GetComponent<ParticleSystem>().isStopped)
        {
            time = 0;
            fx.AddComponent<DestroyParticule>();
            Destroy(this.gameObject);
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (!other.isTrigger)
        {

            // Only the first matching enemy type is damaged: 100 for the two spectre types, 75
            // with the extra flag for goblins and the boss.
            if (other.transform.GetComponent<SpectreController>())
            {
                other.transform.GetComponent<SpectreController>().TakeDamage(100);
            }
            else if (other.transform.GetComponent<SpectreDistController>())
            {
                other.transform.GetComponent<SpectreDistController>().TakeDamage(100);
            }
            else if ((other.transform.GetComponent<GobelinController>()))
            {
                other.transform.GetComponent<GobelinController>().TakeDamage(75, true);
            }
            else if ((other.transform.GetComponent<BossController>()))
            {
                other.transform.GetComponent<BossController>().TakeDamage(75, true);
            }

            if (other.gameObject.GetComponent<Rigidbody>())
            {
                // The push radius is the sphere's current scale.
                other.gameObject.GetComponent<Rigidbody>().AddExplosionForce(1000, transform.position, currentScale);
            }
        }
    }
}
