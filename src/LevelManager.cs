/*
 * Plain data holder for a level's time and seven grade thresholds.
 */
using UnityEngine;

public class LevelManager
{
    public float levelTime;
    public float[] gradeThresholds = new float[7];
}
