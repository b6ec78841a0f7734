/*
 * Shows one entry's spawn countdown and remaining car count, and lets the player call its train
 * early.
 */
using UnityEngine;
using Game;
using UnityEngine.UI;

public class Entry : MonoBehaviour
{
    public Game.Game game;
    public Vector2 position;
    public int id;
    public Text text;
    private void Update()
    {
        text.text = "还有" + game.enterTurn[id].ToString() + "回合\n火车还剩" + game.enterLength[id].ToString() + "节";
    }
    public void summon()
    {
        // An early call pays 10 points per skipped turn, so 3 turns left gives 30.
        game.score += game.enterTurn[id] * 10;
        game.enterTurn[id] = 0;
        game.RunATurn();
    }
}
