/*
 * Shows the saved steering, sound and fog settings on three labels and toggles each one, writing 0
 * or 1 to PlayerPrefs. Start must fill the labels first, because the toggle methods decide from
 * the current label text rather than the stored value.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable()]
public class options : MonoBehaviour
{
    public Text steeringText;
    public Text soundText;
    public Text fogText;
    public virtual void Start()
    {
        // A saved value of 1 means ANALOG; anything else, including an unset key read as 0, shows
        // TILT.
        if (PlayerPrefs.GetInt("steering") == 1)
            steeringText.text = "ANALOG";
        else
            steeringText.text = "TILT";
        // An unset key reads as 0 and shows OFF; values other than 0 and 1 leave the label text as
        // set in the scene.
        if (PlayerPrefs.GetInt("sound") == 0)
            soundText.text = "OFF";
        else
            if (PlayerPrefs.GetInt("sound") == 1)
                soundText.text = "ON";
        if (PlayerPrefs.GetInt("fog") == 0)
            fogText.text = "OFF";
        else
            if (PlayerPrefs.GetInt("fog") == 1)
                fogText.text = "ON";
    }

    public virtual void Update()
    {
    }

    /// <summary>
    /// Hiding and showing switch this whole panel and all its children.
    /// </summary>
    public virtual void hide()
    {
        gameObject.SetActiveRecursively(false);
    }

    public virtual void show()
    {
        gameObject.SetActiveRecursively(true);
    }

    public virtual void steering()
    {
        if (steeringText.text == "ANALOG")
        {
            steeringText.text = "TILT";
            PlayerPrefs.SetInt("steering", 0);
        }
        else
        {
            steeringText.text = "ANALOG";
            PlayerPrefs.SetInt("steering", 1);
        }
    }

    public virtual void sound()
    {
        if (soundText.text == "ON")
        {
            soundText.text = "OFF";
            PlayerPrefs.SetInt("sound", 0);
        }
        else
        {
            soundText.text = "ON";
            PlayerPrefs.SetInt("sound", 1);
        }
    }

    public virtual void fog()
    {
        if (fogText.text == "ON")
        {
            fogText.text = "OFF";
            PlayerPrefs.SetInt("fog", 0);
        }
        else
        {
            fogText.text = "ON";
            PlayerPrefs.SetInt("fog", 1);
        }
    }
}
