/*
 * Models one train car as a node in a doubly linked chain: head is the car in front and next the
 * car behind, so a lead car has no head. Link attaches this car behind another, Connect attaches
 * another behind this one, and Boom unhooks both neighbours before Game drops the car.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class Train : BaseObject
    {
        private Vector2 vec_;
        public Vector2 vec
        {
            get
            {
                return vec_;
            }
            set
            {
                vec_ = value;
            }
        }
        public Train head;
        public Train next;
        public int color;
        public bool run;
        public void Link(Train train)
        {
            head = train;
            train.next = this;
        }
        public void Connect(Train train)
        {
            next = train;
            train.head = this;
        }
        public void Boom()
        {
            if (head != null)
            {
                head.next = null;
            }
            if(next != null)
            {
                next.head = null;
            }
        }
        public Train(int x, int y)
        {
            position = new Vector2(x, y);
            head = null;
            next = null;
            vec = Vector2.down;
        }
        public Train() { }
        public int ImageId()
        {
            // Index into resource.train: 0 to 3 for up, down, left and right, plus 4 for a car
            // that has a head, so a follower moving left gives 6.
            int id = 0;

            if (vec == Vector2.up)
            {
                id = 0;
            }
            if(vec == Vector2.down)
            {
                id = 1;
            }
            if (vec == Vector2.left)
            {
                id = 2;
            }
            if (vec == Vector2.right)
            {
                id = 3;
            }
            if(head != null)
                id += 4;
            return id;
        }
    }
}
