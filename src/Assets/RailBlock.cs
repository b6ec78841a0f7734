/*
 * One palette slot holding a Rail that the player selects before clicking a grid cell.
 */
using Game;
using UnityEngine;
using UnityEngine.UI;

public class RailBlock : MonoBehaviour
{
    public GameObject chosen;
    public Image railImage;
    public Game.Game game;
    public Rail rail;
    // Update is called once per frame
    void Update()
    {
        // Redrawn every frame from rail.id, so the new Rail that putRail assigns after a placement
        // shows without extra calls.
        railImage.sprite = game.resource.rail[rail.id];
    }
    public void Chosen()
    {
        // Selecting a rail always leaves X mode, which keeps placement and removal exclusive.
        // Clicking the selected slot again deselects it, and clicking another slot moves the
        // highlight here.
        game.isX = false;
        game.XX.GetComponent<Image>().sprite = game.resource.none;
        if (game.isRailChosen)
        {
            if(game.railBlockChosen == this)
            {
                game.railChosen = null;
                game.isRailChosen = false;
                game.railBlockChosen = null;
                chosen.GetComponent<Image>().sprite = game.resource.none;
            }
            else
            {
                game.railBlockChosen.chosen.GetComponent<Image>().sprite = game.resource.none;
                game.railChosen = rail;
                game.isRailChosen = true;
                game.railBlockChosen = this;
                chosen.GetComponent<Image>().sprite = game.resource.chosen;
            }
        }
        else
        {
            game.railChosen = rail;
            game.isRailChosen = true;
            game.railBlockChosen = this;
            chosen.GetComponent<Image>().sprite = game.resource.chosen;
        }
    }
}
