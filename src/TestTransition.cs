/*
 * A debug driver for ScreenTransition: it loads a preset at start and uses keys to reverse, reset,
 * or start and stop the transition.
 */
using UnityEngine;

public class TestTransition : MonoBehaviour
{
    public ScreenTransition _fader;

    public TransitionPreset _preset;
	
    void Start ()
    {
        if (_fader != null)
            _fader.Set (_preset);
    }
	
    void Update ()
    {
        if (_fader == null)
            return;
        
        // The else-if chain means only one key acts per frame: R reverses, E resets and S toggles
        // running.
        if (InputManager.GetKeyDown (KeyCode.R))
        {
            _fader.Reverse ();
        }
        else if (InputManager.GetKeyDown (KeyCode.E))
        {
            _fader.Reset ();
        }
        else if (InputManager.GetKeyDown (KeyCode.S))
        {
            if (_fader.IsRunning)
            {
                // These messages log the returned result. Run returns false when no preset was
                // set.
                Debug.Log ("Transition Stopped :" + _fader.Stop ());
            }
            else
            {
                Debug.Log ("Transition started :" + _fader.Run ());
            }
        }
    }
}
