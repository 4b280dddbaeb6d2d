/*
 * A one-shot narrator trigger whose voice number is shared by every instance through a static. The
 * first instance to wake records its NumVoice, later ones adopt it, and ChangeValueVoice replaces
 * it.
 */
using UnityEngine;

public class TriggerNarratorVoice1 : MonoBehaviour
{
    /// <summary>
    /// Static, so it outlives scene loads. It stays 0 until an instance with a nonzero NumVoice
    /// wakes, so a NumVoice of 0 leaves it unset.
    /// </summary>
    static int valueVoice = 0;

    [SerializeField] int NumVoice;
    bool isAlreadyPlayed = false;

    [SerializeField] bool canTrigger = true;

    private void Awake()
    {
        if (valueVoice == 0)
        {
            valueVoice = NumVoice;
        }
        else
        {
            if (NumVoice != valueVoice)
                NumVoice = valueVoice;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (!isAlreadyPlayed && canTrigger && other.gameObject.tag == "Player")
        {
            isAlreadyPlayed = true;
            AudioManager.instance.PlayNarrator(NumVoice);
        }
    }

    /// <summary>
    /// Updates the shared value and this instance's NumVoice. Instances already awake keep their
    /// old number.
    /// </summary>
    public void ChangeValueVoice(int newValue)
    {
        valueVoice = newValue;
        NumVoice = valueVoice;
    }

    public void ActionCall()
    {
        if(!isAlreadyPlayed)
        {
            isAlreadyPlayed = true;
            AudioManager.instance.PlayNarrator(NumVoice);
        }
    }
}
