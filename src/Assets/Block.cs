/*
 * Handles a click on a grid cell with a select-then-act scheme driven by shared fields on Game. A
 * first click selects and highlights the cell, replacing any earlier selection. A second click on
 * the same cell places the chosen palette rail if one is selected, or removes the cell's rail when
 * X mode is on; either action runs a turn.
 */
using UnityEngine;
using UnityEngine.UI;

using Game;


public class Block : MonoBehaviour
{
    public Game.Game game;
    public Vector2 position;
    public Image railImage;
    /// <summary>
    /// Both action branches call into Game before clearing blockChosen and railBlockChosen, because
    /// putRail and RemoveRail read those fields to update the cell and palette sprites.
    /// </summary>
    public void Chosen()
    {
        if(game.isChosen)
        {
            if (game.blockChosen == this)
            {
                if (game.isRailChosen)
                {
                    game.putRail((int)position.x, (int)position.y);
                    game.isChosen = false;
                    game.blockChosen = null;
                    gameObject.GetComponent<Image>().sprite = game.resource.nonetile;
                    game.isRailChosen = false;
                    game.railBlockChosen.chosen.GetComponent<Image>().sprite = game.resource.none;
                    game.railBlockChosen = null;
                    return;
                }
                else if(game.isX)
                {
                    game.isX = false;
                    game.XX.GetComponent<Image>().sprite = game.resource.none;
                    game.RemoveRail((int)position.x, (int)position.y);
                    game.isChosen = false;
                    game.blockChosen = null;
                    gameObject.GetComponent<Image>().sprite = game.resource.nonetile;
                    return;
                }
            }
            else
            {
                game.blockChosen.gameObject.GetComponent<Image>().sprite = game.resource.nonetile;
                game.isChosen = true;
                game.blockChosen = this;
                gameObject.GetComponent<Image>().sprite = game.resource.chosen;
            }
        }
        else
        {
            game.isChosen = true;
            game.blockChosen = this;
            gameObject.GetComponent<Image>().sprite = game.resource.chosen;
        }
    }
}
