/*
 * Pressure plate that fires one UnityEvent when a Telekinable or Pushable object enters its
 * trigger and another when such an object leaves, swaps its material and slides 0.1 units down or
 * back up at 0.01 per frame.
 */
using UnityEngine;

public class PressurePlate : MonoBehaviour
{

    [SerializeField]
    private UnityEngine.Events.UnityEvent functionToTrigger;
    [SerializeField]
    private UnityEngine.Events.UnityEvent functionToRelease;
    private bool isPressed;
    private float valueYBase;
    private float valueYPressed;

    private Animator anim;

    [SerializeField]
    private Material matBase;
    [SerializeField]
    private Material matPressed;

    #region StartUpdate
    // Start is called before the first frame update
    void Start()
    {
        valueYBase = transform.position.y;
        // The pressed height is 0.1 below the world height recorded at Start.
        valueYPressed = valueYBase - 0.1f;
        // The release event fires once at startup, so linked objects begin in their released
        // state.
        Inaction();
    }

    // Update is called once per frame
    void Update()
    {
        if (isPressed)
        {
            if (transform.position.y > valueYPressed)
            {
                transform.Translate(Vector3.down * 0.01f);
            }
        }
        else
        {
            if (transform.position.y < valueYBase)
            {
                transform.Translate(Vector3.up * 0.01f);
            }
        }
    }
    #endregion

    private void Action()
    {
        functionToTrigger.Invoke();
    }

    private void Inaction()
    {
        functionToRelease.Invoke();
    }

    private void OnTriggerEnter(Collider other)
    {
        // A single flag is tracked: a second object entering while pressed changes nothing.
        if (!isPressed)
        {
            if (other.gameObject.GetComponent<Telekinable>() || other.gameObject.GetComponent<Pushable>())
            {
                isPressed = true;
                GetComponent<Renderer>().material = matPressed;
                Action();
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        // The first qualifying object to leave releases the plate, even if another one is still
        // inside.
        if (isPressed)
        {
            if (other.gameObject.GetComponent<Telekinable>() || other.gameObject.GetComponent<Pushable>())
            {
                isPressed = false;
                GetComponent<Renderer>().material = matBase;
                Inaction();
            }
        }
    }
}
