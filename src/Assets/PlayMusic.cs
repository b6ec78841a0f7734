/*
 * Applies the saved music setting in a game scene and provides the in-game toggle.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayMusic : MonoBehaviour
{
    public AudioSource Aaaaudio;
    public Text Musictext;
    private void Awake()
    {
        // Awake only stops the source when music is off; unlike changeMusic, it never starts
        // playback.
        if (PlayerPrefs.GetInt("Music", 1) == 0) {
            Aaaaudio.Stop();
        }
        if (PlayerPrefs.GetInt("Music", 1) == 1)
        {
            Musictext.text = "<b>音乐</b>\n开";
        }
        else
        {
            Musictext.text = "<b>音乐</b>\n<color=red>关</color>";
        }
    }
    public void changeMusic()
    {
        // Same squaring toggle as on the title screen, 1 to 0 and 0 to 1; the label and playback
        // then follow the new value.
        PlayerPrefs.SetInt("Music", (PlayerPrefs.GetInt("Music", 1) - 1) * (PlayerPrefs.GetInt("Music", 1) - 1));
        if (PlayerPrefs.GetInt("Music", 1) == 1)
        {
            Musictext.text = "<b>音乐</b>\n开";
        }
        else
        {
            Musictext.text = "<b>音乐</b>\n<color=red>关</color>";
        }
        if (PlayerPrefs.GetInt("Music", 1) == 0)
        {
            Aaaaudio.Stop();

        }
        else
        {
            Aaaaudio.Play();
        }
    }
}
