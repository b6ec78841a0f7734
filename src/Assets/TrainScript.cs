/*
 * Draws one train car. Start hands the car its scene object so Game can destroy it, and each frame
 * the sprite eases toward the car's grid cell.
 */
using Game;
using UnityEngine;
using UnityEngine.UI;

public class TrainScript : MonoBehaviour
{
    public int timer = 25;
    public Game.Game game;
    public Train train;
    public Vector2 position;
    // Start is called before the first frame update
    void Start()
    {
        train.gameObject = gameObject;
    }

    // Update is called once per frame
    void Update()
    {
        position = train.position;
        if(gameObject.transform.localPosition != Game.Game.ToPosition(train.position))
        {
            // Uses the same countdown easing as the help panel, over 25 frames; the direction
            // sprite is refreshed only once the car has arrived.
            gameObject.transform.localPosition += (Game.Game.ToPosition(train.position) - gameObject.transform.localPosition) / timer;
            timer--;
            if(timer == 0)
            {
                timer = 1;
            }
        }
        else
        {
            timer = 25;
            gameObject.GetComponent<Image>().sprite = game.resource.train[train.ImageId()];
        }
    }
    private Vector3 Vec3(Vector2 vec)
    {
        return new Vector3(vec.x, vec.y, 0);
    }
}
