/*
 * A switch with one hit point that any non-player collider entering its trigger presses. A press
 * fires its UnityEvent once and moves a visual child from the second child slot to the third; a
 * reset moves it back and reopens a CloseSpawner on the parent.
 */
using UnityEngine;
using UnityEngine.Events;

public class Interruptor : MonoBehaviour
{
    [SerializeField]
    public UnityEvent targetEvent;

    private bool wasPressed;
    private int HP = 1;
    private void Start()
    {

    }

    public void DecreaseHP()
    {
        HP--;

        if (HP <= 0 && !wasPressed)
        {
            Action();
            wasPressed = true;
            // Moves the first grandchild from child 1 under child 2 and zeroes its rotation;
            // ResetInterruptor reverses this.
            this.transform.GetChild(1).GetChild(0).parent = this.transform.GetChild(2);
            this.transform.GetChild(2).GetChild(0).localRotation = Quaternion.identity;
        }
    }

    public void ResetInterruptor()
    {
        if (wasPressed)
        {
            wasPressed = false;
            HP++;
            this.transform.GetChild(2).GetChild(0).parent = this.transform.GetChild(1);
            this.transform.GetChild(1).GetChild(0).localRotation = Quaternion.identity;

            if (this.transform.parent.GetComponent<CloseSpawner>())
            {
                this.transform.parent.GetComponent<CloseSpawner>().ReOpen();
            }
        }
    }


    public void Action()
    {
        targetEvent.Invoke();
    }


    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag != "Player")
        {
            DecreaseHP();
        }
    }

}
