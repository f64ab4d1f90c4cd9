using UnityEngine;

/// <summary>
/// Plays the game's sound effects as one-shots through a single AudioSource. clips is read by
/// index: 0 ground splash, 6 button, 7 break and death, 8 finish, 9 lock break, 10 coin.
/// </summary>
public class Audio_Manager : MonoBehaviour
{
    public static Audio_Manager instance;

    [SerializeField] AudioSource source;
    [SerializeField] AudioClip[] clips = new AudioClip[0];
    [SerializeField] AudioClip[] clipsCombo = new AudioClip[0];
    [SerializeField] AudioClip clipPerfect;
    [SerializeField] AudioClip clipUI;

    int stepCombo;

    void Awake()
    {
        instance = this;

        if (!PlayerPrefs.HasKey("Settings.audio"))
        {
            PlayerPrefs.SetInt("Settings.audio", 1);
        }
    }

    public void Play(int index, float volume)
    {
        source.PlayOneShot(clips[index], volume);
    }

    /// <summary>
    /// The combo clip is the stage moved on by the step counter, wrapping round the list, so each
    /// finished perfect run starts its combo sounds one clip higher.
    /// </summary>
    public void PlayCombo(int stage, float volume)
    {
        if (clipsCombo.Length == 0) return;

        int index = (stage + stepCombo) % clipsCombo.Length;
        source.PlayOneShot(clipsCombo[index], volume);
    }

    public void PlayPerfect()
    {
        source.PlayOneShot(clipPerfect, 1f);
    }

    public void PlayUI()
    {
        source.PlayOneShot(clipUI, 1f);
    }

    public void IncrementCombo()
    {
        stepCombo++;
    }

    /// <summary>
    /// Mutes the source and saves the choice, 0 meaning muted.
    /// </summary>
    public void Mute(bool b)
    {
        source.mute = b;

        if (b) PlayerPrefs.SetInt("Settings.audio", 0);
        else PlayerPrefs.SetInt("Settings.audio", 1);
    }

    /// <summary>
    /// Reads the saved setting, not the source's mute flag.
    /// </summary>
    public bool Is_Muted()
    {
        if (PlayerPrefs.GetInt("Settings.audio") == 1) return false;
        else return true;
    }
}
