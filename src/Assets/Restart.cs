/*
 * Reloads scene index 1, starting a new game through Game.Start.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Restart : MonoBehaviour
{
    public void Res()
    {
        SceneManager.LoadScene(1);
    }
}
