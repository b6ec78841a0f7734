/*
 * Base for grid objects: a grid position, the owning game, and a scene object placed via
 * Game.ToPosition.
 */
using UnityEngine;
using UnityEngine.UI;
namespace Game
{
    public class BaseObject
    {
        public GameObject gameObject;
        public Game game;
        public Vector2 position;
        public void ToPosition()
        {
            gameObject.transform.localPosition = Game.ToPosition(position);
        }
    }
}
