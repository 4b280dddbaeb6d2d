/*
 * Singleton holding shared progress values. The first instance resets them on Awake: both healths
 * to 100, level to 1, and the times and checkpoint to 0.
 */
using UnityEngine;


public class ValueManager : MonoBehaviour
{
    public static ValueManager instance;

    [HideInInspector] public int healthMage, healthWarrior, checkpoint, level;
    [HideInInspector] public float timePlayed, levelTime;

    private void Awake()
    {
        // A duplicate removes only this component, not its GameObject.
        if (instance)
            Destroy(this);
        else if (instance == null)
        {
            instance = this;
            healthMage = 100;
            healthWarrior = 100;
            timePlayed = 0;
            levelTime = 0;
            checkpoint = 0;
            level = 1;
        }
    }

    public Vector3 RespawnArea()
    {
        return new Vector3();
    }
}
