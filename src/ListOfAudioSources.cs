/*
 * Holds a public, inspector-filled array of AudioSource references.
 */
using UnityEngine;

public class ListOfAudioSources : MonoBehaviour
{
    public AudioSource[] sources;
}
