/*
 * Checks GameManager's score-time, grade and auto-save rules. NewManagers puts a ValueManager and
 * a GameManager on one object and seeds the play time. The tests then read and change that time,
 * the level, the healths and the checkpoint through ValueManager.instance, and the manager's
 * results follow those values.
 */
using UnityEngine;
using Xunit;

public class GameManagerTests : GameTest
{
    static GameManager NewManagers(float timePlayed)
    {
        var go = new GameObject("Managers");
        var values = go.AddComponent<ValueManager>();
        var game = go.AddComponent<GameManager>();
        values.timePlayed = timePlayed;
        return game;
    }

    [Fact]
    public void ScoreTimePeaksAtHalfTheLevelTimeAndGradesFollowTheThresholds()
    {
        GameManager game = NewManagers(75f);
        // 75 s played gives 37.5, half of it; at 200 s the score time has dropped to 0.
        Assert.Equal(37.5f, game.ComputeScoreTime(), 3);
        ValueManager.instance.timePlayed = 200f;
        Assert.Equal(0f, game.ComputeScoreTime());

        // The grade bounds as the asserts pin them: 5 is E, 10 is already D, 79.9 is still A, 130
        // is SS and 500 is SSS.
        Assert.Equal(Grade.E, game.ComputeGrade(5f));
        Assert.Equal(Grade.D, game.ComputeGrade(10f));
        Assert.Equal(Grade.A, game.ComputeGrade(79.9f));
        Assert.Equal(Grade.SS, game.ComputeGrade(130f));
        Assert.Equal(Grade.SSS, game.ComputeGrade(500f));
    }

    [Fact]
    public void AutoSaveWritesTheSaveFileThatReadsBack()
    {
        GameManager game = NewManagers(42.5f);
        ValueManager.instance.level = 1;
        ValueManager.instance.healthMage = 70;
        ValueManager.instance.healthWarrior = 35;

        game.AutoSave(3);
        string path = Application.persistentDataPath + "\\Save\\Game_SaveFile_Auto.dat";
        Assert.True(StreamHelper.FileExist(path));
        SaveFile read = JsonUtility.FromJson<SaveFile>(StreamHelper.ReadFile(path));
        Assert.Equal(1, read.level);
        Assert.Equal(3, read.checkpoint);
        Assert.Equal(70, read.healthMage);
        Assert.Equal(35, read.healthWarrior);
        Assert.Equal(42.5f, read.timer);
        Assert.Equal(3, game.checkpoint);

        // A negative checkpoint leaves the checkpoint in the save file at 3.
        game.AutoSave(-1);
        Assert.Equal(3, JsonUtility.FromJson<SaveFile>(StreamHelper.ReadFile(path)).checkpoint);
    }
}
