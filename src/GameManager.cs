/*
 * Holds game-wide state in one shared instance: difficulty, the multiplayer flag, timers, the
 * alive-player counter and the current checkpoint save. Save data goes through
 * SetSaveFile(SaveFile). It copies a SaveFile into ValueManager.instance when that exists, and
 * always into this object's own fields, so the two stay in step. NextLevel, RestartLevel and
 * AutoSave each build a SaveFile and pass it there. Score is derived from time played against the
 * level's time, and ComputeGrade maps it onto seven ascending thresholds. IAmDead counts deaths
 * down and hands off to defeat handling at zero.
 */
using UnityEngine.SceneManagement;
using UnityEngine;

public class GameManager : MonoBehaviour {
    /// <summary>
    /// Set by the first Awake to run; any later copy destroys its own GameObject.
    /// </summary>
    public static GameManager instance;
    public bool isMultiplayer;
    public Difficulty difficulty;

    public float score;
    public Grade grade;
    public float time;
    public float levelStartTime;
    public float nbBouteilles;

    public bool paused;

    LevelManager currentLevel;
    [HideInInspector]
    public int checkpoint = 0;
    [HideInInspector]
    public SaveFile checkpointFile;
    /// <summary>
    /// Counts players still alive; IAmDead lowers it and each reset path sets it back to 2.
    /// </summary>
    public int PlayerAlive = 2;
    public float pointsMultiplier = 1;
    public bool startAsMage = true;
    public float timeRespawn = 20;

    private void Awake() {
        if (instance) {
            Destroy(this.gameObject);
        } else if (instance == null) {
            instance = this;
        }
    }

    // Use this for initialization
    void Start() {
    }

    public void IAmDead() {
        PlayerAlive--;

        // Uses the canvas's defeat handling when InGame_Canvas is in the scene, otherwise loads
        // the scene at build index 1; both paths restore the counter to 2 first.
        if (PlayerAlive <= 0) {
            GameObject pause = GameObject.Find("InGame_Canvas");
            if (pause != null) {
                PlayerAlive = 2;
                // Go Back on last checkpoint
                pause.GetComponent<PauseCanvas_Script>().DefeatCondition();
            } else {
                //Go on Main Save
                PlayerAlive = 2;
                SceneManager.LoadScene(1);
            }

        }
    }

    public void ResetTimers() {
        // The chained assignment zeroes both ValueManager's played time and this object's copy;
        // ValueManager.instance must exist here.
        time = ValueManager.instance.timePlayed = 0;
        levelStartTime = ValueManager.instance.levelTime;
    }

    public float ComputeScoreTime() {
        float timePlayed = 0.0f;
        if (ValueManager.instance) {
            timePlayed = ValueManager.instance.timePlayed;
        }

        // Without a loaded level, a default of 150 seconds and seven thresholds is used, which
        // ComputeGrade also relies on.
        if (currentLevel == null) {
            // En dur logiquement c'est charger par un script
            currentLevel = new LevelManager {
                levelTime = 150,
                gradeThresholds = new float[] { 10, 20, 30, 50, 80, 130, 200 }
            };
        }

        // Score is (levelTime - t) * (t / levelTime), clamped to 0: with levelTime 150, t = 50
        // gives 100 * 0.333 = 33.3, the peak is t = 75 giving 37.5, and any t past 150 gives 0.
        return (currentLevel.levelTime - timePlayed) * (timePlayed / currentLevel.levelTime) > 0 ? (currentLevel.levelTime - timePlayed) * (timePlayed / currentLevel.levelTime) : 0;
    }

    /// <summary>
    /// currentLevel must already be set (ComputeScoreTime does this) with at least seven ascending
    /// thresholds; with the defaults a score of 37.5 falls in [30, 50) and gets B, and a negative
    /// score keeps the starting E.
    /// </summary>
    public Grade ComputeGrade(float currentScore) {
        Grade grade = Grade.E;

        if (currentScore >= 0 && currentScore < currentLevel.gradeThresholds[0]) {
            grade = Grade.E;
        }

        if (currentScore >= currentLevel.gradeThresholds[0] && currentScore < currentLevel.gradeThresholds[1]) {
            grade = Grade.D;
        }

        if (currentScore >= currentLevel.gradeThresholds[1] && currentScore < currentLevel.gradeThresholds[2]) {
            grade = Grade.C;
        }

        if (currentScore >= currentLevel.gradeThresholds[2] && currentScore < currentLevel.gradeThresholds[3]) {
            grade = Grade.B;
        }

        if (currentScore >= currentLevel.gradeThresholds[3] && currentScore < currentLevel.gradeThresholds[4]) {
            grade = Grade.A;
        }

        if (currentScore >= currentLevel.gradeThresholds[4] && currentScore < currentLevel.gradeThresholds[5]) {
            grade = Grade.S;
        }

        if (currentScore >= currentLevel.gradeThresholds[5] && currentScore < currentLevel.gradeThresholds[6]) {
            grade = Grade.SS;
        }

        if (currentScore >= currentLevel.gradeThresholds[6]) {
            grade = Grade.SSS;
        }

        return grade;
    }

    public void NextLevel() {
        int nextLevel = (ValueManager.instance.level + 1);

        // Starts the next level at checkpoint 0 with both heroes at 100, carrying over the current
        // timers.
        SetSaveFile(nextLevel, 0, 100, 100);
    }

    public void RestartLevel() {
        int level = (ValueManager.instance.level);

        SetSaveFile(level, 0, 100, 100);
    }

    /// <summary>
    /// Takes timer values from this object's own fields rather than from ValueManager, and resets
    /// the alive counter after storing.
    /// </summary>
    public void SetSaveFile(int _level, int _check, int _HPMage = 100, int _HPWarrior = 100) {
        SaveFile save = new SaveFile {
            level = _level,
            checkpoint = _check,
            timer = time,
            levelStartTimer = levelStartTime,
            healthMage = _HPMage,
            healthWarrior = _HPWarrior
        };
        SetSaveFile(save);
        PlayerAlive = 2;
    }

    /// <summary>
    /// ValueManager is updated only when present; this object's fields and checkpointFile are set
    /// either way.
    /// </summary>
    public void SetSaveFile(SaveFile _file) {
        if (ValueManager.instance) {
            ValueManager.instance.level = _file.level;
            ValueManager.instance.checkpoint = _file.checkpoint;
            ValueManager.instance.timePlayed = _file.timer;
            ValueManager.instance.levelTime = _file.levelStartTimer;
            ValueManager.instance.healthMage = _file.healthMage;
            ValueManager.instance.healthWarrior = _file.healthWarrior;
        }

        this.time = _file.timer;
        this.levelStartTime = _file.levelStartTimer;
        this.checkpoint = _file.checkpoint;
        this.checkpointFile = _file;
    }

    public void AutoSave(int _checkpointIndex) {
        // A negative index skips the save entirely.
        if (_checkpointIndex >= 0) {
            SaveFile save = new SaveFile {
                level = ValueManager.instance.level,
                checkpoint = _checkpointIndex,
                timer = ValueManager.instance.timePlayed,
                levelStartTimer = ValueManager.instance.levelTime,
                healthMage = ValueManager.instance.healthMage,
                healthWarrior = ValueManager.instance.healthWarrior
            };

            SetSaveFile(save);

            // Writes indented JSON to one fixed auto-save path under persistentDataPath, after the
            // in-memory state has already been updated.
            string jsonString = JsonUtility.ToJson(save, true);
            string path = Application.persistentDataPath + "\\Save\\" + "Game_" + "SaveFile_Auto" + ".dat";
            StreamHelper.WriteFile(path, jsonString);
        }
    }
}
