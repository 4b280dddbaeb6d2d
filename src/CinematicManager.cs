/*
 * Plays or stops one of the inspector-assigned PlayableDirectors by array index; an index outside
 * the array is ignored without any error or log.
 */
using UnityEngine;
using UnityEngine.Playables;

public class CinematicManager : MonoBehaviour
{
    [SerializeField]
    private PlayableDirector[] playables;

    public void StartCinematic(int index)
    {
        if(index >= 0 && index < this.playables.Length)
        {
            this.playables[index].Play();
        }
    }

    public void StopCinematic(int index)
    {
        if (index >= 0 && index < this.playables.Length)
        {
            this.playables[index].Stop();
        }
    }
}
