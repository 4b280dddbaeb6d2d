/*
 * Plays the game's audio through one static instance whose clip arrays are indexed by the
 * Type_Music and Type_Sound enums, so each array's order must match its enum. Awake starts the
 * main ambient music and the torch ambiance on two separate sources. ChangeMusic swaps the music
 * track, and PlayNarrator picks a clip for the current language. The FX getters only return clips
 * for callers to play. The volume and mute setters treat the music source apart from the ambiance
 * and narrator sources.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public static AudioManager instance;


    [SerializeField] private Type_Sound SoundOrder;
    [SerializeField] private Type_Music MusicOrder;

    public enum Type_Music { Menu, Ambiance1, AmbianceTorch, GameOver, Victory, LoadingMusic }
    public enum Type_Sound
    {
        MageHurt, MageDeath, MageTeleport,WarriorHurt, WarriorDeath, WarriorParry, WarriorPerfectParry, GoblinHurt, GoblinDeath, GoblinVoice1, GoblinVoice2, GoblinVoice3, GoblinVoice4,
        GoblinVoice5, GoblinVoice6, GoblinVoice7, WalkNoise, ChargeMagic, MagicLaunched, MagicExplosion, AOEMagicExplosion, DisableMagic, BounceMagic, PortalActivated, PortalPassed, 
        Telekinesis, Teleportation, LeverActivated, PressurePlateActivated, PressurePlateDisabled, SpawnerClosed, DoorOpened, DoorClosed
    }

    public AudioClip[] tabSound, tabMusic, tabNarrator;
    [SerializeField] private AudioSource musicSource, ambianceSource, narratorSource;

    private void Awake()
    {
        // A second copy destroys its own GameObject, so the first registered instance keeps
        // playing.
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }

        instance = this;

        musicSource.clip = tabMusic[(int)Type_Music.Ambiance1];
        ambianceSource.clip = tabMusic[(int)Type_Music.AmbianceTorch];

        musicSource.Play();
        ambianceSource.Play();
    }

    public void ChangeMusic(Type_Music tm)
    {
        // Comparing clip references keeps a request for the track already playing from restarting
        // it.
        if (tabMusic[(int)tm] == musicSource.clip)
            return;

        musicSource.clip = tabMusic[(int)tm];
        musicSource.Play();
    }

    public void PlayNarrator(int num)
    {
        if (num >= 0 && num < tabNarrator.Length / 3f)
        {
            // Narrator clips are read in blocks of nine per language, so with language value 1 and
            // num 2 the clip comes from index 11.
            narratorSource.clip = tabNarrator[num + (int)Option_Values.GetLanguage() * 9];
            narratorSource.Play();
        }
        else
        {
            Debug.Log("Out of bound : " + (num + (int)Option_Values.GetLanguage() * 9));
            Debug.Log("On num : " + num);
        }
    }

    public AudioClip GetSomeFX(Type_Sound ts)
    {
        return tabSound[(int)ts];
    }

    public AudioClip GetGoblinSound()
    {
        // Random.Range with int bounds excludes the maximum, so the +1 lets any of GoblinVoice1 to
        // GoblinVoice7 (indices 9 to 15) be picked.
        return tabSound[Random.Range((int)Type_Sound.GoblinVoice1, (int)Type_Sound.GoblinVoice7 + 1)];
    }


    public void SetVolumeMusic(float _percentage)
    {
        musicSource.volume = _percentage;
    }

    public void SetVolumeSound(float _percentage)
    {
        ambianceSource.volume = _percentage;
        narratorSource.volume = _percentage;
    }

    public void MuteVolumeMusic(bool _muted)
    {
        musicSource.mute = _muted;
    }

    public void MuteVolumeSound(bool _muted)
    {
        ambianceSource.mute = _muted;
        narratorSource.mute = _muted;
    }
}
