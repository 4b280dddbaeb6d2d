/*
 * Checks that option values saved to player preferences come back after they are overwritten, and
 * that the language setting drives the localization manager's strings. The test sets a known state
 * and saves it, then overwrites every value without saving, then loads, so the values asserted
 * afterwards can come only from the saved copy.
 */
using UnityEngine;
using Xunit;

public class OptionValuesTests : GameTest
{
    [Fact]
    public void SettingsRoundTripThroughPlayerPrefsAndTheCultureFollows()
    {
        var localization = new GameObject("Localization").AddComponent<LocalizationManager>();
        string englishStart = localization.GetString("Start");

        // A music volume of 5 is read back after loading as 0.25, a scaled fraction rather than
        // the raw 5.
        Option_Values.SetAudioVolume((int)Option_Values.AudioType.Music, 5f);
        Option_Values.MuteAudioVolume(Option_Values.AudioType.Voice);
        Option_Values.SetLanguage((int)Language.French);
        Option_Values.SetDifficulty(4);
        Option_Values.SaveSettings();
        Assert.NotEqual(englishStart, localization.GetString("Start"));

        Option_Values.SetAudioVolume((int)Option_Values.AudioType.Music, 20f);
        Option_Values.MuteAudioVolume(Option_Values.AudioType.Voice);
        Option_Values.SetLanguage((int)Language.English);
        Option_Values.SetDifficulty(0);
        Assert.Equal(englishStart, localization.GetString("Start"));

        // Loading has to undo every change made since the save, including the second Voice mute.
        Option_Values.LoadSettings();
        Assert.Equal(0.25f, Option_Values.GetAudioVolume(Option_Values.AudioType.Music));
        Assert.True(Option_Values.GetAudioStatus(Option_Values.AudioType.Voice));
        Assert.Equal(Language.French, Option_Values.GetLanguage());
        Assert.Equal((Difficulty)4, Option_Values.GetDifficulty());
        // French is culture index 1 in the localization manager.
        Assert.Equal(1, localization.CultureIndex);
        // An unknown key yields null, not the key itself.
        Assert.Null(localization.GetString("NoSuchKey"));

        // Cycling reaches the last difficulty, then starts over.
        Option_Values.NextDifficulty();
        // Two steps from difficulty 4 reach ONE_HIT_HELL, and one step more wraps round to
        // BABY_STEPS_VERY_EASY.
        Option_Values.NextDifficulty();
        Assert.Equal(Difficulty.ONE_HIT_HELL, Option_Values.GetDifficulty());
        Option_Values.NextDifficulty();
        Assert.Equal(Difficulty.BABY_STEPS_VERY_EASY, Option_Values.GetDifficulty());
    }
}
