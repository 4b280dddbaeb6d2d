/*
 * Keeps the object carrying this component alive across scene loads, starting from Awake.
 */
using UnityEngine;

public class DDOL : MonoBehaviour
{
    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }
}
