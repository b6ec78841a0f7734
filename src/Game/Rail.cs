/*
 * Describes a rail piece by the directions it opens to, with id doubling as the sprite index into
 * Resourced.rail. Game.Run reads entry to decide whether an entering train is penalised and which
 * way it leaves.
 */
using UnityEngine;
using UnityEngine.UI;
namespace Game
{
    public class Rail : BaseObject
    {
        public Vector2[] entry;
        public int id;
        /// <summary>
        /// The parameterless form builds the same straight up-down piece as id 1.
        /// </summary>
        public Rail()
        {
            entry = new Vector2[2]
            {
                Vector2.up,
                Vector2.down
            };
            id = 1;
        }
        public Rail(int tid)
        {
            id = tid;
            // Ids 1 and 2 are straights, 3 to 6 two-way bends, and 7 to 10 three-way pieces. Any
            // other id keeps its value but gets the up-down entries.
            switch(tid)
            {
                case 1:
                    entry = new Vector2[2]
                    {
                        Vector2.up,
                        Vector2.down
                    };
                    break;
                case 2:
                    entry = new Vector2[2]
                    {
                        Vector2.left,
                        Vector2.right
                    };
                    break;
                case 3:
                    entry = new Vector2[2]
                    {
                        Vector2.up,
                        Vector2.left
                    };
                    break;
                case 4:
                    entry = new Vector2[2]
                    {
                        Vector2.up,
                        Vector2.right
                    };
                    break;
                case 5:
                    entry = new Vector2[2]
                    {
                        Vector2.left,
                        Vector2.down
                    };
                    break;
                case 6:
                    entry = new Vector2[2]
                    {
                        Vector2.right,
                        Vector2.down
                    };
                    break;
                case 7:
                    // Order matters for three-way pieces: Run goes straight when an entry matches
                    // vec, and otherwise takes the last entry that is not -vec. With this piece
                    // and vec up, left is picked, down is skipped, then right replaces left, so
                    // the train leaves with vec right.
                    entry = new Vector2[3]
                    {
                        Vector2.left,
                        Vector2.down,
                        Vector2.right
                    };
                    break;
                case 8:
                    entry = new Vector2[3]
                    {
                        Vector2.left,
                        Vector2.up,
                        Vector2.right
                    };
                    break;
                case 9:
                    entry = new Vector2[3]
                    {
                        Vector2.left,
                        Vector2.up,
                        Vector2.down
                    };
                    break;
                case 10:
                    entry = new Vector2[3]
                    {
                        Vector2.right,
                        Vector2.up,
                        Vector2.down
                    };
                    break;
                default:
                    entry = new Vector2[2]
                    {
                        Vector2.up,
                        Vector2.down
                    };
                    break;
            }
        }
    }
}
