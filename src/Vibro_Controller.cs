/*
 * Stores the vibration on/off choice in "Settings.vibro" and gates vibration calls on the vibrate
 * flag; Vibrate_High calls Handheld.Vibrate when it is set. The flag starts false each session and
 * changes only through Vibrate_ON and Vibrate_OFF, while Is_Muted reads the stored value, so the
 * two can differ until one of those runs.
 */
using UnityEngine;

public class Vibro_Controller : MonoBehaviour
{
    public static Vibro_Controller instance;

    bool vibrate;

    void Awake()
    {
        instance = this;

        if (!PlayerPrefs.HasKey("Settings.vibro"))
        {
            PlayerPrefs.SetInt("Settings.vibro", 1);
        }
    }


    public void Vibrate_Soft()
    {
        if (!vibrate) return;
    }

    public void Vibrate_Medium()
    {
        if (!vibrate) return;
    }

    public void Vibrate_High()
    {
        if (!vibrate) return;
        Handheld.Vibrate();
    }


    public void Vibrate_ON()
    {
        vibrate = true;
        PlayerPrefs.SetInt("Settings.vibro", 1);
    }

    public void Vibrate_OFF()
    {
        vibrate = false;
        PlayerPrefs.SetInt("Settings.vibro", 0);
    }

    public bool Is_Muted()
    {
        if (PlayerPrefs.GetInt("Settings.vibro") == 1)
            return false;
        else
            return true;
    }

    
}
