/*
 * Cycles through a list of platforms so that one at a time is present, either by toggling
 * colliders and renderers outright or by fading material alpha and switching colliders at density
 * thresholds. Start prepares every platform for the chosen mode. Each Update then fades densities,
 * advances a timer that wraps at timeTillRestarting, and checks whether the timer has reached the
 * next platform's slot, which despawns the previous platform and spawns the next.
 */
using UnityEngine;

public class DisappearingPlatform : MonoBehaviour {

    private enum DisappearType
    {
        Instant,
        Gradial
    }
    [SerializeField]
    private DisappearType disappearType;
    [SerializeField]
    private float timeTillRestarting;
    [SerializeField]
    private GameObject[] platforms;
    [SerializeField]
    private float offset;
    private bool canStart;
    private float[] density;
    private bool[] activating;
    private float atTime = 0;
    private int lastPlatform = 0;
    private int nextPlatform = 0;
    /// <summary>
    /// Length of each platform's slot in tenths of a second; timeTillRestarting 3 with 4 platforms
    /// gives 30 / 4 = 7, so slots start at 0, 0.7, 1.4 and 2.1 seconds.
    /// </summary>
    private int delay;

	void Start ()
    {
        density = new float[platforms.Length];
        activating = new bool[platforms.Length];
        atTime = 0;
        canStart = true;

        if (platforms.Length != 0)
        delay = (int)(timeTillRestarting * 10) / platforms.Length;

        // In Instant mode every platform starts hidden, with colliders and renderers off, until
        // TestNextPlatform spawns one.
        if (disappearType == DisappearType.Instant)
        {
            for(int i=0 ; i < activating.Length ; i++)
            {
                foreach (BoxCollider bc in platforms[i].GetComponentsInChildren<BoxCollider>())
                {
                    bc.enabled = false;
                }

                for (int j = 0; j < platforms[i].GetComponentsInChildren<MeshRenderer>().Length; j++)
                {
                    platforms[i].GetComponentsInChildren<MeshRenderer>()[j].enabled = false;
                }
            }
        }
        else if(disappearType == DisappearType.Gradial)
        {
            density[0] = 1;
            activating[0] = true;
            for (int i = 0; i < platforms.Length; i++)
            {
                for (int j = 0; j < platforms[i].GetComponentsInChildren<MeshRenderer>().Length; j++)
                {
                    foreach (Material mat in platforms[i].GetComponentsInChildren<MeshRenderer>()[j].materials)
                    {
                        // These are the settings Unity's Standard shader uses for premultiplied
                        // transparency, with depth writes off and the transparent render queue, so
                        // the alpha written in UpdatePlatforms shows.
                        mat.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.One);
                        mat.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
                        mat.SetInt("_ZWrite", 0);
                        mat.DisableKeyword("_ALPHATEST_ON");
                        mat.DisableKeyword("_ALPHABLEND_ON");
                        mat.EnableKeyword("_ALPHAPREMULTIPLY_ON");
                        mat.renderQueue = 3000;
                    }
                }
                activating[i] = false;
                density[i] = 0;
            }
        }
    }
	
	// Update is called once per frame
	void Update ()
    {
        if (canStart)
        {
            UpdatePlatforms();
            LerpTime();
            TestNextPlatform();
        }    
	}

    private void LerpTime()
    {
        if (atTime < timeTillRestarting)
        {
            atTime += Time.deltaTime;
        }
        else
        {
            atTime = 0;
        }
    }

    private void TestNextPlatform()
    {
        if (platforms.Length != 0)
        {
            // The slot index is the timer in tenths divided by delay. With delay 7, index 0
            // matches at once, so platform 0 is despawned and 1 spawned; at 0.7 s index 1 matches
            // and platform 2 comes in; after the last slot nextPlatform wraps to 0 and waits for
            // the timer to wrap.
            if ((int)(atTime * 10) / delay == nextPlatform)
            {
                nextPlatform++;
                if (nextPlatform >= platforms.Length)
                {
                    nextPlatform = 0;
                }
                DespawnPlatform(lastPlatform);
                SpawnPlatform(nextPlatform);
                lastPlatform = nextPlatform;
            }
        }
    }

    private void DespawnPlatform(int _index)
    {
        if (disappearType == DisappearType.Instant)
        {
            foreach (BoxCollider bc in platforms[_index].GetComponentsInChildren<BoxCollider>())
            {
                bc.enabled = false;
            }
            for (int j = 0; j < platforms[_index].GetComponentsInChildren<MeshRenderer>().Length; j++)
            {
                platforms[_index].GetComponentsInChildren<MeshRenderer>()[j].enabled = false;
            }
        }
        else if(disappearType == DisappearType.Gradial)
        {
            // In Gradial mode despawning and spawning only set the fade direction; UpdatePlatforms
            // moves density and colliders over the following frames.
            activating[_index] = false;
        }
    }
    
    private void SpawnPlatform(int _index)
    {
        if (disappearType == DisappearType.Instant)
        {
            foreach (BoxCollider bc in platforms[_index].GetComponentsInChildren<BoxCollider>())
            {
                bc.enabled = true;
            }

            for (int j = 0; j < platforms[_index].GetComponentsInChildren<MeshRenderer>().Length; j++)
            {
                platforms[_index].GetComponentsInChildren<MeshRenderer>()[j].enabled = true;
            }
        }
        else if (disappearType == DisappearType.Gradial)
        {
            activating[_index] = true;
        }
    }

    private void UpdatePlatforms()
    {
        if (disappearType == DisappearType.Gradial )
        {           
            for (int i = 0; i < platforms.Length; i++)
            {
                if (activating[i])
                {
                    // Density moves by Time.deltaTime per frame and is clamped to 0..1, so a full
                    // fade in or out takes about one second.
                    if (density[i] < 1)
                    {
                        density[i] += Time.deltaTime;
                    }
                    else
                    {
                        density[i] = 1;
                    }
                }
                else
                {
                    if (density[i] > 0)
                    {
                        density[i] -= Time.deltaTime;
                    }
                    else
                    {
                        density[i] = 0;
                    }
                }

                // Maps density 0..1 onto opacity offset..1, so offset is the lowest alpha a faded
                // platform keeps; with offset 0.2 and density 0.5 the alpha is 0.6.
                float opa = density[i] * (1 - offset) + offset;

                for (int j = 0; j < platforms[i].GetComponentsInChildren<MeshRenderer>().Length; j++)
                {

                    foreach (Material mat in platforms[i].GetComponentsInChildren<MeshRenderer>()[j].materials)
                    {
                        mat.color = new Color(1, 1, 1, opa);
                        foreach (BoxCollider bc in platforms[i].GetComponentsInChildren<BoxCollider>())
                        {
                            // Colliders switch off only while fading out below 0.4 and on only
                            // while fading in above 0.2, so a platform stays solid until it is
                            // mostly faded and becomes solid early when it reappears.
                            if (density[i] < 0.4f && !activating[i])
                            {
                                bc.enabled = false;
                            }
                            else
                            {
                                if (density[i] > 0.2f && activating[i])
                                {
                                    bc.enabled = true;
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    public void LaunchPlatform()
    {
        // Only sets the flag that Update checks; Start already sets it as well.
        canStart = true;
    }
}
