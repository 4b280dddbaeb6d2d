/*
 * Grows five pike objects up and shrinks them back down by a fixed vertical step each frame. It
 * switches off the Spawner component on the same object while they close and switches it back on
 * when they reopen. Close and ReOpen only set flags and each clears the other's flag; Update does
 * the scaling and clears a flag once its bound is reached.
 */
using UnityEngine;

public class CloseSpawner : MonoBehaviour {

    [SerializeField]
    private GameObject[] pikes;

    private bool isClosing = false;
    private bool mustReopen = false;
    private Vector3 scaleFactor;
	// Use this for initialization
	void Start () {
        scaleFactor.x = 0;
        scaleFactor.y = 0.1f;
        scaleFactor.z = 0;
    }
	
	// Update is called once per frame
	void Update () {
        if(isClosing)
        {
            // Needs at least five entries in pikes, and only pike 0 is measured; from a height of
            // 0.1, nine steps of 0.1 reach 1, and then the flag clears.
            if (pikes[0].transform.localScale.y < 1)
            {
                pikes[0].transform.localScale += scaleFactor;
                pikes[1].transform.localScale += scaleFactor;
                pikes[2].transform.localScale += scaleFactor;
                pikes[3].transform.localScale += scaleFactor;
                pikes[4].transform.localScale += scaleFactor;
            }
            else
            {
                isClosing = false;
            }
        }
        if (mustReopen)
        {
            if (pikes[0].transform.localScale.y > 0.1f)
            {
                pikes[0].transform.localScale -= scaleFactor;
                pikes[1].transform.localScale -= scaleFactor;
                pikes[2].transform.localScale -= scaleFactor;
                pikes[3].transform.localScale -= scaleFactor;
                pikes[4].transform.localScale -= scaleFactor;
            }
            else
            {
                mustReopen = false;
            }
        }

    }

    public void Close()
    {
        isClosing = true;
        mustReopen = false;
        this.gameObject.GetComponent<Spawner>().IsActive = false;
    }

    public void ReOpen()
    {
        this.gameObject.GetComponent<Spawner>().IsActive = true;
        mustReopen = true;
        isClosing = false;
    }
}
