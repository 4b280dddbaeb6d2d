using System;

/// <summary>
/// A save: level, checkpoint, both heroes' health (0-100) and the timers in seconds. Written as
/// JSON by JsonUtility, so every value is a public field.
/// </summary>
[Serializable]
public class SaveFile
{
    public int level;
    public int checkpoint;
    public int healthMage;
    public int healthWarrior;
    public float timer;
    public float levelStartTimer;
}
