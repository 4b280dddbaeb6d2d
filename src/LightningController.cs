/*
 * Runs a particle effect that starts half a second after spawning and destroys its object once it
 * has played for a time chosen by difficulty.
 */
using UnityEngine;

public class LightningController : MonoBehaviour {

    float lifeTimer;
    float startTimer;

    float lifetime;
    ParticleSystem FX;

    float[] lifeTable = { 0.5f, 1.5f, 2.5f, 3.5f, 4.5f, 7.5f, 15f };

    // Use this for initialization
    void Start() {
        FX = GetComponent<ParticleSystem>();
        FX.Stop();
        // Difficulty is used as an index, so its int value must be 0 to 6.
        lifetime = lifeTable[(int)GameManager.instance.difficulty];
    }

    // Update is called once per frame
    void Update() {
        if (FX.isStopped) {
            startTimer += Time.deltaTime;

            if (startTimer >= 0.5f) {
                FX.Play();
            }
        }

        if (FX.isPlaying) {
            lifeTimer += Time.deltaTime;

            if (lifeTimer >= lifetime) {
                Destroy(gameObject);
            }
        }
    }
}
