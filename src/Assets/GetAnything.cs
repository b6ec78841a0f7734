/*
 * Sets up the title screen from saved preferences: a best-score line or a not-yet-played message,
 * a music label with matching playback, and a face picked by best-score band. The music button
 * toggles the saved setting and updates the label and playback together, and the start button
 * loads scene index 1.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GetAnything : MonoBehaviour
{
    public Text text;
    public Text Face;
    public Text Musictext;
    public AudioSource Aaaaudio;
    // Start is called before the first frame update
    void Start()
    {
        // -1 marks that no game has been played yet, the same value NormalSetting seeds.
        int best = PlayerPrefs.GetInt("Best", -1);
        if(best == -1)
        {
            text.text = "~还未开始一局~";
        }
        else
        {
            text.text = "最好分数：" + best.ToString();
        }
        int music = PlayerPrefs.GetInt("Music", 1);
        if (music == 1)
        {
            Musictext.text = "<b>音乐</b>\n开";
        }
        else
        {
            Musictext.text = "<b>音乐</b>\n<color=red>关</color>";
        }
        if (music == 0)
        {
            Aaaaudio.Stop();

        }
        else
        {
            Aaaaudio.Play();
        }
        // The bands are checked in rising order, so -1 falls into the first one; a best of 2500 or
        // more matches none and Face keeps its existing text.
        if (best < 15)
        {
            Face.text = "=x=";
        }
        else if (best < 50)
        {
            Face.text = "qwq";
        }
        else if (best < 150)
        {
            Face.text = "-v-";
        }
        else if (best < 250)
        {
            Face.text = "QAQ";
        }
        else if (best < 500)
        {
            Face.text = "*~*";
        }
        else if (best < 750)
        {
            Face.text = "-*-";
        }
        else if (best < 1000)
        {
            Face.text = "d(.*.)";
        }
        else if (best < 2500)
        {
            Face.text = "d(.V.)b";
        }
    }
    public void changeMusic()
    {
        // (m - 1) squared toggles the stored flag: 1 gives 0 and 0 gives 1.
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
    public void StartGame()
    {
        SceneManager.LoadScene(1);
    }
}
