/*
 * Plays narrator line NumVoice through AudioManager once. It plays either when a Player-tagged
 * collider enters the trigger while canTrigger is set, or when ActionCall is invoked. Both paths
 * share one one-shot flag.
 */
using UnityEngine;

public class TriggerNarratorVoice : MonoBehaviour
{
    [SerializeField] int NumVoice;
    bool isAlreadyPlayed = false;

    [SerializeField] bool canTrigger = true;

    // Start is called before the first frame update
    void Start()
    {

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
    /// Ignores canTrigger, so it can play a line the trigger is set not to fire.
    /// </summary>
    public void ActionCall()
    {
        if(!isAlreadyPlayed)
        {
            isAlreadyPlayed = true;
            AudioManager.instance.PlayNarrator(NumVoice);
        }
    }
}
