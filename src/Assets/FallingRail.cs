using Game;
using UnityEngine;
using UnityEngine.UI;

public class FallingRail : MonoBehaviour
{
    public Game.Game game;
    public Text text;
    // Update is called once per frame
    void Update()
    {
        // Shows the turns left until the next batch of horizontal rails is dropped.
        text.text = game.fallingRailTurn.ToString();
    }
}
