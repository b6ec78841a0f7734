/*
 * Seeds default preferences only for missing keys: music on, a best of -1 meaning no game yet, and
 * the first-launch flag unset.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class NormalSetting : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        if(!PlayerPrefs.HasKey("Music"))
        {
            PlayerPrefs.SetInt("Music", 1);
        }
        if(!PlayerPrefs.HasKey("Best"))
        {
            PlayerPrefs.SetInt("Best", -1);
        }
        if(!PlayerPrefs.HasKey("TheFirst"))
        {
            PlayerPrefs.SetInt("TheFirst", 0);
        }

    }
}
