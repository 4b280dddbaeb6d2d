/*
 * Holds the game's options in static fields: volume and mute state for each audio channel,
 * language, difficulty and camera axis inversion. SaveSettings writes the audio, language and
 * difficulty values to PlayerPrefs, and LoadSettings reads them back with defaults. LoadSettings
 * sends language and difficulty through their setters, which pass the choice on to
 * LocalizationManager and GameManager. Volume and mute changes are combined with the Master
 * channel before they go to AudioManager, if an instance exists.
 */
using UnityEngine;

//This Class is use to Manage and Store Some values that are going to be available on an outside class
//For the Menu System and Console
public static class Option_Values
{
    //Type of Audio that can be Found on the Game
    public enum AudioType
    {
        /// <summary>
        /// The numeric values double as indexes into audioMuted and audioValue, which have four
        /// slots to match.
        /// </summary>
        Master = 0,
        Music =1,
        Sound = 2,
        Voice = 3
    }

    //Sensibility Axis
    public enum AxisType
    {
        Normal = 0,
        /// <summary>
        /// Inverted is 1, so ChangeAxis can toggle between the two values with modulo 2.
        /// </summary>
        Inverted,
    }
    //Language
    private static Language chosenLanguage = Language.English;
    /// <summary>
    /// This default is also the fallback used by SetDifficulty and LoadSettings.
    /// </summary>
    private static Difficulty chosenDifficulty = Difficulty.BRING_IT_ON_NORMAL;
    //Axis Values
    static AxisType XaxisCamera = AxisType.Normal;
    static AxisType YaxisCamera = AxisType.Normal;
    //True if its Muted, False otherwise
    private static bool[] audioMuted = new bool[4];
    //Value of the audio
    private static float[] audioValue = new float[4];

    //Saves the Current Settings
    public static void SaveSettings()
    {
        //Audio Setting
        PlayerPrefs.SetFloat("Vol_Master", audioValue[(int)AudioType.Master]);
        // Mute flags are stored as bool.ToString() text, which LoadSettings reads back with
        // bool.TryParse.
        PlayerPrefs.SetString("Muted_Master", audioMuted[(int)AudioType.Master].ToString());
        PlayerPrefs.SetFloat("Vol_Music", audioValue[(int)AudioType.Music]);
        PlayerPrefs.SetString("Muted_Music", audioMuted[(int)AudioType.Music].ToString());
        PlayerPrefs.SetFloat("Vol_Sound", audioValue[(int)AudioType.Sound]);
        PlayerPrefs.SetString("Muted_Sound", audioMuted[(int)AudioType.Sound].ToString());
        PlayerPrefs.SetFloat("Vol_Voice", audioValue[(int)AudioType.Voice]);
        PlayerPrefs.SetString("Muted_Voice", audioMuted[(int)AudioType.Voice].ToString());
        //Language
        PlayerPrefs.SetInt("Language", (int)chosenLanguage);
        // Language and difficulty are stored as their enum integers.
        PlayerPrefs.SetInt("Difficulty", (int)chosenDifficulty);
        //Save
        PlayerPrefs.Save();
    }

    //Loads the Current Settings
    public static void LoadSettings()
    {
        //Audio
        //Master
        audioValue[(int)AudioType.Master] = PlayerPrefs.GetFloat("Vol_Master", 1.0f);
        // If the stored text does not parse, TryParse writes false to the slot, so the channel
        // loads unmuted. A volume of 1.0 means full volume.
        bool.TryParse(PlayerPrefs.GetString("Muted_Master", "false"), out audioMuted[(int)AudioType.Master]);
        //Music
        audioValue[(int)AudioType.Music] = PlayerPrefs.GetFloat("Vol_Music", 1.0f);
        bool.TryParse(PlayerPrefs.GetString("Muted_Music", "false"), out audioMuted[(int)AudioType.Music]);
        //Sound
        audioValue[(int)AudioType.Sound] = PlayerPrefs.GetFloat("Vol_Sound", 1.0f);
        bool.TryParse(PlayerPrefs.GetString("Muted_Sound", "false"), out audioMuted[(int)AudioType.Sound]);
        //Voice
        audioValue[(int)AudioType.Voice] = PlayerPrefs.GetFloat("Vol_Voice", 1.0f);
        bool.TryParse(PlayerPrefs.GetString("Muted_Voice", "false"), out audioMuted[(int)AudioType.Voice]);
        //Language
        SetLanguage(PlayerPrefs.GetInt("Language", (int)Language.English));
        SetDifficulty(PlayerPrefs.GetInt("Difficulty", (int)Difficulty.BRING_IT_ON_NORMAL));
        //Save
        PlayerPrefs.Save();
        
    }

    //Get Audio Number
    public static int GetAudioNumber()
    {
        // Always 4, one slot per AudioType.
        return audioValue.Length;
    }

    //Get if the Audio is Muted
    public static bool GetAudioStatus(AudioType _audio)
    {
        // An index out of range reports the channel as not muted.
        if ((int)_audio < 0 || (int)_audio >= audioMuted.Length)
            return false;
        return audioMuted[(int)_audio];
    }

    //Get the Volume Values
    public static float GetAudioVolume(AudioType _audio)
    {
        // -1 marks an index out of range; no stored volume can be -1.
        if((int)_audio < 0 || (int)_audio >= audioValue.Length)
            return -1;
        return audioValue[(int)_audio];
    }
    
    //Invert the Mute Value of the Audio_type
    public static void MuteAudioVolume(AudioType _audio)
    {
        if ((int)_audio >= 0 && (int)_audio < audioMuted.Length)
        {
            // After the toggle, each channel's effective mute is its own flag OR the Master flag.
            // For example, with Master muted and Music unmuted, MuteVolumeMusic receives true.
            audioMuted[(int)_audio] = !audioMuted[(int)_audio];
            if (AudioManager.instance != null)
            {
                //Music
                bool value = audioMuted[(int)AudioType.Master] || audioMuted[(int)AudioType.Music];
                AudioManager.instance.MuteVolumeMusic(value);

                //Sound Effects
                value = audioMuted[(int)AudioType.Master] || audioMuted[(int)AudioType.Sound];
                AudioManager.instance.MuteVolumeSound(value);
                
                //Voice
                value = audioMuted[(int)AudioType.Master] || audioMuted[(int)AudioType.Voice];
            }
            
        }
    }

    //Set the Volume Value
    public static void SetAudioVolume(int _audio, float _value)
    {
        // Takes a 0..20 slider value and scales it by 0.05, so 20 gives 1.0 and 10 gives 0.5. The
        // value sent to AudioManager is Master times the channel: Master 0.5 and Music 0.8 gives
        // 0.4.
        if(_audio >= 0 && _audio < audioValue.Length && _value >= 0 && _value <= 20)
        {
            audioValue[_audio] = _value * 0.05f;
            if (AudioManager.instance != null)
            {
                //Music
                float value = audioValue[(int)AudioType.Master] * audioValue[(int)AudioType.Music];
                AudioManager.instance.SetVolumeMusic(value);

                //Sound Effects
                value = audioValue[(int)AudioType.Master] * audioValue[(int)AudioType.Sound];
                AudioManager.instance.SetVolumeSound(value);

                //Voice
                value = audioValue[(int)AudioType.Master] * audioValue[(int)AudioType.Voice];
            }
        }
    }

    public static Language GetLanguage()
    {
        return chosenLanguage;
    }

    public static void SetLanguage(int _value)
    {
        // Only 1 and 2 are cast directly. Any other value, including 0, becomes English.
        if (_value > 0 && _value < 3)
            chosenLanguage = (Language)_value;
        else
            chosenLanguage = Language.English;

        // The culture change runs after every call, including the fallback case.
        Object.FindObjectOfType<LocalizationManager>().ChangeCulture(chosenLanguage);
    }

    public static void NextLanguage()
    {
        // Cycles 0, 1, 2 and then wraps to 0. This method only changes the stored value.
        chosenLanguage = (Language)((int)chosenLanguage + 1);
        chosenLanguage = (Language)((int)chosenLanguage % 3);
    }

    public static Difficulty GetDifficulty()
    {
        return chosenDifficulty;
    }

    public static void SetDifficulty(int _value)
    {
        // Accepts 0..6, the range NextDifficulty cycles through.
        if (_value >= 0 && _value <= 6)
            chosenDifficulty = (Difficulty)_value;
        else
            chosenDifficulty = Difficulty.BRING_IT_ON_NORMAL;
		// Without a GameManager instance the choice is only stored here.
		if (GameManager.instance != null) {
			GameManager.instance.difficulty = chosenDifficulty;
		} 
    }

    public static void NextDifficulty()
    {
        chosenDifficulty = (Difficulty)((int)chosenDifficulty + 1);
        // After 6 the value wraps to 0, since (6 + 1) % 7 = 0.
        chosenDifficulty = (Difficulty)((int)chosenDifficulty % 7);
        if (GameManager.instance != null) {
            GameManager.instance.difficulty = chosenDifficulty;
        }
    }

    //Get the Current Axis
    public static AxisType GetAxis(int _Axis)
    {
        // 0 selects X; any other value selects Y.
        if (_Axis == 0)
            return XaxisCamera;
        return YaxisCamera;
    }

    //Change the Axis
    public static void ChangeAxis(int _Axis)
    {
        //X Axis
        if (_Axis == 0)
            XaxisCamera = (AxisType)(((int)XaxisCamera + 1) % 2);
        //Y Axis
        else
            YaxisCamera = (AxisType)(((int)YaxisCamera + 1) % 2);
    }

    //Calculates the Correct Volume Value;
    public static float CalculateVolumePercentage(float _percentage)
    {
        if (_percentage > 0)
        {
            // Converts a linear gain to decibels: 1 gives 0, 0.5 gives about -6.02 and 0.1 gives
            // -20.
            float log = 20 * Mathf.Log10(_percentage);
            return log;
        }
        // Zero or negative input has no logarithm, so it returns the floor of -80.
        return -80;
    }
}
