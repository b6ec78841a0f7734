/*
 * Runs the turn-based board: 7 columns of cells in rows 2 to 10 that hold rails, four entries on
 * even columns that feed cars in at row 1, and exits at row 11. Player actions (placing or
 * removing a rail, the X button's second press, an early call at an entry) end in RunATurn. It
 * moves trains through Run, destroys cars that share a cell or leave on an odd column, scores cars
 * leaving on an even column, spawns queued cars, then rolls new arrivals and falling rails.
 * Difficulty tiers come from turns + score.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
namespace Game
{
    public class Game : MonoBehaviour
    {
        public int Mscore;
        public int fallingRailTurn;
        /// <summary>
        /// Per-cell car count for the current turn. RunATurn rebuilds it, Run and Runit fill it,
        /// and a count above 1 means a collision.
        /// </summary>
        public int[][] hastrain;
        public Resourced resource;
        public GameObject Map;
        public GameObject Control;
        public GameObject Score;
        public GameObject Block;
        public GameObject TrainModel;
        public GameObject RailBlock;
        public GameObject[] exits;
        public GameObject Exit;
        public GameObject[] entries;
        public GameObject Entry;
        
        public int turns;
        public Rail[][] rails;
        public Block[][] blocks;

        public Vector2 Chosen; 

        /// <summary>
        /// Selection state shared with Block and RailBlock: the picked palette rail and its slot,
        /// the picked cell, and X (removal) mode, which RailBlock.Chosen and X keep exclusive with
        /// rail selection.
        /// </summary>
        public Rail railChosen;
        public RailBlock railBlockChosen;
        public bool isRailChosen;
        public Block blockChosen;
        public bool isChosen;
        public bool isX;
        public GameObject XX;

        /// <summary>
        /// Index i belongs to the entry at column 2i and holds the turns left before spawning and
        /// the cars still to spawn. A countdown at zero is not decremented, so the entry releases
        /// one car per turn until its length runs out.
        /// </summary>
        public int[] enterTurn = new int[4];
        public int[] enterLength = new int[4];
        public List<Train> trains = new List<Train>();
        /// <summary>
        /// Boom and Finish differ only in score, -15 against +10. Both destroy the scene object,
        /// unlink the car so the one behind becomes a lead car, and drop it from trains.
        /// </summary>
        public void Boom(Train train)
        {
            score -= 15;
            Destroy(train.gameObject);
            train.Boom();
            trains.Remove(train);
        }
        public void Finish(Train train)
        {
            score += 10;
            Destroy(train.gameObject);
            train.Boom();
            trains.Remove(train);
        }
        public void RunATurn()
        {
            // Occupancy is cleared before moving, so the counts reflect only positions after this
            // turn's moves.
            for (int i = 0; i < 7; i++)
            {
                hastrain[i] = new int[15];
                for (int j = 0; j < 15; j++)
                    hastrain[i][j] = 0;
            }
            turns++;
            Run();
            // Only grid rows 2 to 10 are checked. Cars are gathered first because Boom removes
            // from trains, which cannot change while it is being enumerated.
            for (int i = 0; i < 7; i++)
            {
                for (int j = 2; j < 11; j++)
                {
                    if (hastrain[i][j] > 1)
                    {
                        List<Train> trs = new List<Train>();
                        foreach (Train train in trains)
                        {
                            if (train.position == new Vector2(i, j))
                            {
                                trs.Add(train);
                            }
                        }
                        foreach(Train train in trs)
                        {
                            Boom(train);
                        }
                    }
                }
            }
            List<Train> boomTrains = new List<Train>();
            List<Train> finishTrains = new List<Train>();
            foreach (Train train in trains)
            {
                // Row 11 lies past the last grid row: even columns line up with the exits and
                // score, odd columns blow up.
                if ((int)train.position.y == 11)
                {
                    if ((int)train.position.x % 2 == 0)
                    {
                        finishTrains.Add(train);
                    }
                    else
                    {
                        boomTrains.Add(train);
                    }
                }
            }
            foreach (Train train in boomTrains)
            {
                Boom(train);
            }
            foreach (Train train in finishTrains)
            {
                Finish(train);
            }
            for (int i = 0; i < 4; i++)
            {
                if (enterTurn[i] == 0)
                {
                    if (enterLength[i] > 0)
                    {
                        enterLength[i]--;
                        int id = trains.Count;
                        trains.Add(new Train(2 * i, 1));

                        GameObject o = Instantiate(TrainModel, Map.transform, false);
                        o.transform.localPosition = ToPosition(trains[id].position);
                        o.GetComponent<TrainScript>().train = trains[id];
                        o.GetComponent<TrainScript>().game = this;
                        trains[id].game = this;
                        // A single car on the first grid row means the previous car just moved in,
                        // so the new car is linked behind the tail car there and they travel as
                        // one chain. Example: with length 3, car A spawns; next turn A moves to
                        // row 2 and car B spawns linked behind it.
                        if (hastrain[2 * i][2] == 1)//Already connected
                        {
                            Train last = null;
                            foreach (Train train in trains)
                            {
                                if (train.position == new Vector2(2 * i, 2) && train.next == null)
                                {
                                    last = train;
                                    break;
                                }
                            }
                            if (last != null)
                            {
                                trains[id].Link(last);
                            }
                        }
                    }
                }
                else
                {
                    enterTurn[i]--;
                }
            }
            // The arrival chance rises with turns + score: 10% up to 25, then 25%, 35%, 45%, and
            // 55% above 100, since Random.Range(0, 100) yields 0 to 99.
            bool rebuild = false;
            if (turns + score > 100)
            {
                if (UnityEngine.Random.Range(0, 100) < 55)
                {
                    rebuild = true;
                }
            }
            else if(turns + score > 75)
            {
                if (UnityEngine.Random.Range(0, 100) < 45)
                {
                    rebuild = true;
                }
            }
            else if(turns + score > 50)
            {
                if (UnityEngine.Random.Range(0, 100) < 35)
                {
                    rebuild = true;
                }
            }
            else if(turns + score > 25)
            {
                if (UnityEngine.Random.Range(0, 100) < 25)
                {
                    rebuild = true;
                }
            }
            else
            {
                if (UnityEngine.Random.Range(0, 100) < 10)
                {
                    rebuild = true;
                }
            }
            // With every entry out of cars, as at the start, an arrival is forced.
            bool allEntered = true;
            foreach(int i in enterLength)
            {
                if(i != 0)
                {
                    allEntered = false;
                    break;
                }
            }
            if(allEntered)
            {
                rebuild = true;
            }
            if (rebuild)
            {
                // Integer Random.Range excludes its maximum. Above 100 the length is 5 to 8 and
                // the countdown 1 or 2; at the lowest tier they are 1 to 3 and 4 to 6. The chosen
                // entry's schedule is overwritten even if cars were still pending there.
                int length = 1;
                int turn = 6;
                if (turns + score > 100)
                {
                    length += UnityEngine.Random.Range(4, 8);
                    turn -= UnityEngine.Random.Range(4, 6);
                }
                else if (turns + score > 75)
                {
                    length += UnityEngine.Random.Range(3, 6);
                    turn -= UnityEngine.Random.Range(3, 5);
                }
                else if (turns + score > 50)
                {
                    length += UnityEngine.Random.Range(2, 5);
                    turn -= UnityEngine.Random.Range(2, 5);
                }
                else if (turns + score > 25)
                {
                    length += UnityEngine.Random.Range(1, 4);
                    turn -= UnityEngine.Random.Range(1, 4);
                }
                else
                {
                    length += UnityEngine.Random.Range(0, 3);
                    turn -= UnityEngine.Random.Range(0, 3);
                }
                int chosen = UnityEngine.Random.Range(0, 4);
                enterTurn[chosen] = turn;
                enterLength[chosen] = length;
            }
            if (fallingRailTurn == 0)
            {
                // The row count is subtracted from the length, then a non-positive result becomes
                // 2 and anything over 7 becomes 7. Example: the lowest tier gives 4 - 2, two rows
                // of 2 rails; above 100, 8–10 minus 5–7 gives 1 to 5.
                int railLength = 4;
                int rowCount = 2;
                if (turns + score > 100)
                {
                    railLength += UnityEngine.Random.Range(4, 7);
                    rowCount += UnityEngine.Random.Range(3, 6);
                }
                else if (turns + score > 75)
                {
                    railLength += UnityEngine.Random.Range(2, 5);
                    rowCount += UnityEngine.Random.Range(1, 4);
                }
                else if (turns + score > 50)
                {
                    railLength += UnityEngine.Random.Range(1, 4);
                    rowCount += UnityEngine.Random.Range(1, 3);
                }
                else if (turns + score > 25)
                {
                    railLength += UnityEngine.Random.Range(1, 3);
                }
                railLength -= rowCount;
                if (railLength <= 0)
                    railLength = 2;
                if (railLength > 7)
                    railLength = 7;
                for (int j = 0; j < rowCount; j++)
                {
                    // startX runs from 0 to 7 - railLength so the segment stays within columns 0
                    // to 6. Rows 3 to 9 are used, and SetRail overwrites any rail already there.
                    int startX = UnityEngine.Random.Range(0, 7 - railLength + 1);
                    int py = UnityEngine.Random.Range(3, 10);
                    for (int i = 0; i < railLength; i++)
                    {
                        SetRail(startX + i, py, new Rail(2));
                    }
                }
                // Higher tiers give a shorter wait before the next drop: 2 or 3 turns above 100, 4
                // or 5 at the lowest.
                if (turns + score > 100)
                {
                    fallingRailTurn = UnityEngine.Random.Range(2, 4);
                }
                else if (turns + score > 75)
                {
                    fallingRailTurn = UnityEngine.Random.Range(2, 5);
                }
                else if (turns + score > 50)
                {
                    fallingRailTurn = UnityEngine.Random.Range(3, 5);
                }
                else if (turns + score > 25)
                {
                    fallingRailTurn = UnityEngine.Random.Range(3, 6);
                }
                else
                {
                    fallingRailTurn = UnityEngine.Random.Range(4, 6);
                }
            }
            else
            {
                fallingRailTurn--;
            }
        }
        /// <summary>
        /// The first press enters removal mode and cancels any palette selection; a second press
        /// leaves it and spends a turn without acting. The railBlockChosen test uses Unity's object
        /// truth check, which is false for null or destroyed objects.
        /// </summary>
        public void X()
        {
            if (isX)
            {
                isX = false;
                isChosen = false;
                XX.GetComponent<Image>().sprite = resource.none;
                RunATurn();
            }
            else
            {
                isRailChosen = false;
                if (railBlockChosen) railBlockChosen.chosen.GetComponent<Image>().sprite = resource.none;
                railBlockChosen = null;
                isX = true;
                XX.GetComponent<Image>().sprite = resource.chosen;
            }
        }
        /// <summary>
        /// The cost uses integer division and rounds down to a multiple of 5: with Mscore 95 and 9
        /// turns, 100 / 10 / 5 * 5 = 10; with Mscore 20 it is 0. The cleared sprite is
        /// blockChosen's, so the cell at (x, y) must be the selected one, as Block.Chosen ensures.
        /// </summary>
        public void RemoveRail(int x, int y)
        {
            score -= (Mscore + 5) / (turns + 1) / 5 * 5;
            rails[x][y] = null;
            blockChosen.railImage.sprite = resource.none;
            RunATurn();
        }
        public int score_;
        /// <summary>
        /// Each write raises the session maximum Mscore if needed and saves it as Best when it
        /// beats the stored value, read with default 0. The setter never lowers Mscore.
        /// </summary>
        public int score{
            get
            {
                return score_;
            }
            set
            {
                score_ = value;
                if(score_ > Mscore)
                {
                    Mscore = score;
                }
                if(Mscore > PlayerPrefs.GetInt("Best", 0))
                {
                    PlayerPrefs.SetInt("Best", Mscore);
                }
            }
        }
        // Start is called before the first frame update
        void Start()
        {
            hastrain = new int[7][];
            for (int i = 0; i < 7; i++)
            {
                hastrain[i] = new int[15];
            }
            rails = new Rail[7][];
            for (int i = 0; i < 7; i++)
            {
                rails[i] = new Rail[15];
            }
            int spacing = 100;
            blocks = new Block[7][];
            // 600 / 100 gives columns 0 to 6, and 1200 / 100 - 1 stops the rows at 10. Positions
            // match ToPosition, e.g. cell (0, 2) sits at (300, 400).
            for (int i = 0; i <= 600 / spacing; i++)
            {
                blocks[i] = new Block[15];
                for (int j = 2; j < 1200 / spacing - 1; j++)
                {
                    GameObject o = Instantiate(Block, Map.transform, false);
                    blocks[i][j] = o.GetComponent<Block>();
                    o.GetComponent<Block>().game = this;
                    o.GetComponent<Block>().position = new Vector2(i, j);
                    o.transform.localPosition = new Vector3(300 - i * spacing, 600 - j * spacing, 0);
                }
            }

            exits = new GameObject[4];
            // Entries and exits sit on columns 0, 2, 4 and 6 with index i / 2, matching the
            // enterTurn and enterLength slots.
            for (int i = 0; i <= 600 / spacing; i += 2)
            {
                GameObject o = Instantiate(Exit, Map.transform, false);
                o.transform.localPosition = new Vector3(300 - i * spacing, -510, 0);
                exits[i / 2] = o;
            }

            entries = new GameObject[4];
            for (int i = 0; i <= 600 / spacing; i += 2)
            {
                GameObject o = Instantiate(Entry, Map.transform, false);
                o.transform.localPosition = new Vector3(300 - i * spacing, 510, 0);
                o.GetComponent<Entry>().game = this;
                o.GetComponent<Entry>().position = new Vector2(i, 1);
                o.GetComponent<Entry>().id = i / 2;
                entries[i / 2] = o;
            }

            // Palette: five slots at x = 120, 0, -120, -240, -360, each with a random rail id from
            // 1 to 10.
            spacing = 120;

            for (int i = 1; i <= 600 / spacing; i++)
            {
                GameObject o = Instantiate(RailBlock, Control.transform, false);
                o.transform.localPosition = new Vector3(300 - i * spacing - spacing / 2, 0, 0);
                o.GetComponent<RailBlock>().game = this;
                o.GetComponent<RailBlock>().rail = new Rail(UnityEngine.Random.Range(1, 11));
            }

            RunATurn();
        }
        // Update is called once per frame
        void Update()
        {
            Score.GetComponent<Text>().text = "分数：" + score.ToString() + "\n<size=25><color=orange>当局最高："+Mscore.ToString()+"</color></size>";
        }
        /// <summary>
        /// Moves a chain's followers by recursing to the tail first, so each car copies its head's
        /// position and direction before the head itself moves, then counts the car in hastrain.
        /// Run calls it before stepping the lead car.
        /// </summary>
        public void Runit(Train train)
        {
            if (train == null)
                return;
            if (train.next != null)
            {
                Runit(train.next);
            }
            train.position = train.head.position;
            train.vec = train.head.vec;
            hastrain[(int)train.position.x][(int)train.position.y]++;
        }
        /// <summary>
        /// Only lead cars (those with no head) are stepped here. position -= vec, so vec down (0,
        /// -1) raises y by one row. Leaving columns 0 to 6, or reaching row 0 or less, destroys the
        /// car after the loop.
        /// </summary>
        public void Run()
        {
            List<Train> BoomList = new List<Train>();
            foreach (Train train in trains)
            {
                if (train.head == null)
                {
                    Runit(train.next);
                    //Next
                    train.position -= train.vec;
                    if ((int)train.position.x < 0 || (int)train.position.x >= 7 || (int)train.position.y <= 0)//OverBorder
                    {
                        BoomList.Add(train);
                    }
                    else
                    {
                        if (rails[(int)train.position.x][(int)train.position.y] != null)
                        {
                            // Entering a rail with no entry equal to -vec costs 15 points, though
                            // the car still passes.
                            bool reverse = false;
                            foreach (Vector2 vec in rails[(int)train.position.x][(int)train.position.y].entry)
                            {
                                if (vec == -train.vec)
                                {
                                    reverse = true;
                                    break;
                                }
                            }
                            if(!reverse)
                            {
                                score -= 15;
                            }
                            // Keep vec if the rail lists it, otherwise take the last entry that is
                            // not -vec. Example: vec down on id 3 (up, left) skips up and turns
                            // left; on an empty cell vec is unchanged.
                            Vector2 newVec = train.vec;
                            foreach (Vector2 vec in rails[(int)train.position.x][(int)train.position.y].entry)
                            {
                                if (vec == train.vec)
                                {
                                    newVec = vec;
                                    break;
                                }
                                if(vec != -train.vec)
                                {
                                    newVec = vec;
                                }
                            }
                            train.vec = newVec;
                            Debug.Log(newVec);
                        }
                        hastrain[(int)train.position.x][(int)train.position.y]++;
                    }
                }
            }
            foreach (Train train in BoomList)
            {
                Boom(train);
            }
        }
        public void SetRail(int x, int y, Rail rail)
        {
            rails[x][y] = rail;
            blocks[x][y].railImage.sprite = resource.rail[rail.id];
        }
        /// <summary>
        /// Filling an empty cell earns 15; replacing a rail earns nothing. The placed Rail is the
        /// palette's own object, so the slot gets a fresh random one before the turn runs.
        /// </summary>
        public void putRail(int x, int y)
        {
            if (rails[x][y] == null)
            {
                score += 15;
            }
            rails[x][y] = railChosen;
            blockChosen.railImage.sprite = resource.rail[railChosen.id];
            railBlockChosen.rail = new Rail(UnityEngine.Random.Range(1, 11));
            RunATurn();
        }
        static public int[] ToXY(Vector2 position)
        {
            return new int[2] { (int)position.x, (int)position.y };
        }
        /// <summary>
        /// Maps grid cells to local map coordinates, using the same formula as cell placement: (2,
        /// 1) gives (100, 500, 0).
        /// </summary>
        static public Vector3 ToPosition(Vector2 position)
        {
            int spacing = 100;
            return new Vector3(300 - position.x * spacing, 600 - position.y * spacing, 0);
        }
    }
}
