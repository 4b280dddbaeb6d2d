/*
 * Keeps the scene's StandaloneInputModule axes in step with player one's axis configuration from
 * InputManager. Start finds the module on the current EventSystem and starts a coroutine that
 * copies the configured Unity axis names for "Horizontal" and "Vertical" onto it every three
 * real-time seconds, until _stopCoroutine is set.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class EventInputHelper : MonoBehaviour
{
    private StandaloneInputModule inputMod;
    private System.Collections.IEnumerator inputEventHandler;

    /// <summary>
    /// Setting this true ends the coroutine at its next loop check, which comes after the current
    /// wait.
    /// </summary>
    [HideInInspector]
    public bool _stopCoroutine;


    private void Start()
    {
        inputMod = EventSystem.current.gameObject.GetComponent<StandaloneInputModule>();
        inputEventHandler = InputEventUpdater();
        StartCoroutine(inputEventHandler);
        _stopCoroutine = false;
    }

    private void UpdateVerticalAxis()
    {  
        string _axis = InputManager.GetAxisConfig(PlayerID.One, "Vertical").UnityAxisName;
        // An empty configured name falls back to Unity's default "Vertical" axis name.
        if (_axis == string.Empty)
        {
            _axis = "Vertical";
        }
        inputMod.verticalAxis = _axis;    
    }

    private void UpdateHorizontalAxis()
    {  
        string _axis = InputManager.GetAxisConfig(PlayerID.One, "Horizontal").UnityAxisName;
        if (_axis == string.Empty)
        {
            _axis = "Horizontal";
        }
        inputMod.horizontalAxis = _axis;    
    }

    private void DebugMe()
    {
        Debug.Log("\n");
        Debug.Log(InputManager.GetAxisConfig(PlayerID.One, "Horizontal").UnityAxisName);
        Debug.Log(InputManager.GetAxisConfig(PlayerID.One, "Vertical").UnityAxisName);
        Debug.Log("\n");
    }

    private System.Collections.IEnumerator InputEventUpdater()
    {
        while(!_stopCoroutine)
        {
            UpdateHorizontalAxis();
            UpdateVerticalAxis();
            // The real-time wait keeps the refresh running even when Time.timeScale is zero.
            yield return new WaitForSecondsRealtime(3f);
        }
    }
}
