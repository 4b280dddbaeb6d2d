/*
 * Invokes its serialized UnityEvent the first time a Player-tagged collider enters the trigger.
 */
using UnityEngine;
using UnityEngine.Events;

public class EventTrigger : MonoBehaviour
{
    bool isAlreadyPlayed = false;

    [SerializeField] public UnityEvent action;

    private void OnTriggerEnter(Collider other)
    {
        if(!isAlreadyPlayed && other.gameObject.tag == "Player")
        {
            // The flag is per instance and never reset, so every later entry is ignored.
            isAlreadyPlayed = true;
            action.Invoke();
        }
    }

}
