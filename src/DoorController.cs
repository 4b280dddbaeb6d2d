/*
 * Compares pressed interruptors with the number a door requires. The door opens when the count
 * reaches the requirement and closes when it drops below, with matching sounds and an Animator
 * bool.
 */
using UnityEngine;

public class DoorController : MonoBehaviour
{

    //value
    public bool isOpen;
    public int requiredInterruptors;
    public int pressedInterruptors;

    //component
    private Animator anim;

    //Initialization
    void Awake()
    {
        anim = this.GetComponent<Animator>();
        if((requiredInterruptors - pressedInterruptors) <= 0)
        {
            FalseUpdate();
        }
    }

    //permet de jouer sur l'animation
    private void FalseUpdate()
    {
        if (this.requiredInterruptors <= this.pressedInterruptors)
        {
            this.isOpen = true;
            if (AudioManager.instance)
            {
                // The open sound plays on every call while the requirement is met, even if the
                // door was already open; the closed sound plays only on an open-to-closed change.
                this.GetComponent<AudioSource>().clip = AudioManager.instance.GetSomeFX(AudioManager.Type_Sound.DoorOpened);
                this.GetComponent<AudioSource>().Play();
            }
        }
        else
        {
            if (this.isOpen && AudioManager.instance)
            {
                this.GetComponent<AudioSource>().clip = AudioManager.instance.GetSomeFX(AudioManager.Type_Sound.DoorClosed);
                this.GetComponent<AudioSource>().Play();
            }
            this.isOpen = false;
        }
        anim.SetBool("isOpen", this.isOpen);
    }


    //permet d'incrementer le nombre interruptor qui a été pressé pour la porte
    public void incrementPressedInterruptor(bool isPressed)
    {
        if (isPressed)
        {
            this.pressedInterruptors++;
        }
        else
        {
            // With requiredInterruptors 2, going from 1 to 2 opens the door and a later decrement
            // back to 1 closes it.
            this.pressedInterruptors--;
        }

        this.FalseUpdate();
    }
}
