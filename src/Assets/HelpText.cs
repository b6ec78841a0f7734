/*
 * Slides a help panel between an on-screen and an off-screen local position. It opens by itself
 * only on the first launch, as recorded in PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class HelpText : MonoBehaviour
{
    private int timer = 50;
    Vector3 settle = new Vector3(0, 0, 0);
    Vector3 hidden = new Vector3(-1600, 0, 0);
    bool open;
    // Start is called before the first frame update
    void Start()
    {
        if(PlayerPrefs.GetInt("TheFirst", 0) == 0)
        {
            open = true;
            PlayerPrefs.SetInt("TheFirst", 1);
        }
    }
    // Update is called once per frame
    void Update()
    {
        if(open)
        {
            if (gameObject.transform.localPosition != settle)
            {
                // Each frame moves 1/timer of the remaining distance while timer counts down from
                // 50. At timer 1 the step covers the whole gap, so the panel lands after about 50
                // frames and timer resets. Change leaves timer alone, so reversing mid-slide keeps
                // the current divisor.
                gameObject.transform.localPosition += (settle - gameObject.transform.localPosition) / timer;
                timer--;
                if (timer == 0)
                {
                    timer = 1;
                }
            }
            else
            {
                timer = 50;
            }
        }
        else
        {
            if (gameObject.transform.localPosition != hidden)
            {
                gameObject.transform.localPosition += (hidden - gameObject.transform.localPosition) / timer;
                timer--;
                if (timer == 0)
                {
                    timer = 1;
                }
            }
            else
            {
                timer = 50;
            }
        }
    }
    public void Change()
    {
        open = !open;
    }
}
