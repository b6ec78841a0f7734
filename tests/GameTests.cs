// Each job of the rail game, run as the example joins it: its scene builders, the stand-in's frame loop,
// and the clicks that its commands make.
using System;
using System.IO;
using System.Linq;
using Game;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Tests run one at a time because the scene roots, the scene builders and the PlayerPrefs path are
/// static or shared by the whole process.
/// </summary>
public class GameTests
{
    const string MusicOn = "<b>音乐</b>\n开", MusicOff = "<b>音乐</b>\n<color=red>关</color>";

    /// <summary>
    /// Each test gets its own prefs file path in the temp folder, one that does not yet exist. So
    /// every test begins as a first start, with no saved music, best score or first-game flag.
    /// </summary>
    public GameTests()
    {
        Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()));
        Scenes.Register();
    }

    /// <summary>
    /// First throws when nothing is found, so a missing object fails the test at once.
    /// </summary>
    static T Find<T>() => Object.FindObjectsOfType<T>().First();

    /// <summary>
    /// Single fails when no block, or more than one, sits at that position.
    /// </summary>
    static Block BlockAt(int x, int y) => Object.FindObjectsOfType<Block>().Single(b => b.position == new Vector2(x, y));

    static Sprite Tile(GameObject o) => o.GetComponent<Image>().sprite;

    /// <summary>
    /// Loads the menu, presses start and runs frames. By the time it returns, the board is built
    /// and its scripts have run before the test touches them.
    /// </summary>
    static Game.Game Start()
    {
        SceneManager.LoadScene(0);
        Program.Frames();
        Find<GetAnything>().StartGame();
        Program.Frames();
        return Find<Game.Game>();
    }

    // A board with no rails, no train due for a few turns and no rails about to fall.
    static Game.Game Quiet()
    {
        // Emptying every column and pushing all entry and falling-rail countdowns out to 99 turns
        // lets a test lay out rails and trains by hand and see only their effects.
        Game.Game game = Start();
        foreach (Rail[] column in game.rails) Array.Clear(column);
        game.enterTurn = new[] { 99, 99, 99, 99 };
        game.fallingRailTurn = 99;
        return game;
    }

    static Train Put(Game.Game game, int x, int y, Vector2 vec)
    {
        // Places a train at (x, y) heading along vec without going through an entry.
        var train = new Train(x, y) { game = game, vec = vec };
        game.trains.Add(train);
        return train;
    }

    [Fact]
    public void TheMenuShowsNoGameOnAFirstStartAndTheBestScoreAfter()
    {
        SceneManager.LoadScene(0);
        Program.Frames();
        GetAnything menu = Find<GetAnything>();
        // 9 is a default that no saved key holds, so reading 1, -1 and 0 shows that the first
        // start wrote all three keys.
        Assert.Equal((1, -1, 0), (PlayerPrefs.GetInt("Music", 9), PlayerPrefs.GetInt("Best", 9), PlayerPrefs.GetInt("TheFirst", 9)));
        // A best score of -1 gives the no-game text and face, with the music on.
        Assert.Equal(("~还未开始一局~", "=x=", MusicOn, true), (menu.text.text, menu.Face.text, menu.Musictext.text, menu.Aaaaudio.isPlaying));

        PlayerPrefs.SetInt("Best", 120);
        SceneManager.LoadScene(0);
        Program.Frames();
        menu = Find<GetAnything>();
        // Once a best score is saved, the text shows it and the face changes.
        Assert.Equal(("最好分数：120", "-v-"), (menu.text.text, menu.Face.text));
    }

    [Fact]
    public void TheMusicSwitchIsKeptIntoTheGame()
    {
        SceneManager.LoadScene(0);
        Program.Frames();
        GetAnything menu = Find<GetAnything>();
        menu.changeMusic();
        // Switching the music off is saved as 0, and the board's music player starts silent after
        // StartGame.
        Assert.Equal((MusicOff, false, 0), (menu.Musictext.text, menu.Aaaaudio.isPlaying, PlayerPrefs.GetInt("Music", 1)));

        menu.StartGame();
        Program.Frames();
        PlayMusic music = Find<PlayMusic>();
        Assert.Equal((MusicOff, false), (music.Musictext.text, music.Aaaaudio.isPlaying));
        music.changeMusic();
        Assert.Equal((MusicOn, true, 1), (music.Musictext.text, music.Aaaaudio.isPlaying, PlayerPrefs.GetInt("Music", 0)));
    }

    [Fact]
    public void StartLaysTheBoardAndRestartLaysAFreshOne()
    {
        Game.Game game = Start();
        // A new board has 63 distinct block positions, 4 entries, 4 live exits and 5 tray slots,
        // and starts at turn 1.
        Assert.Equal(63, Object.FindObjectsOfType<Block>().Select(b => b.position).Distinct().Count());
        Assert.Equal(4, Object.FindObjectsOfType<Entry>().Length);
        Assert.Equal(4, game.exits.Count(e => e));
        Assert.Equal(5, Object.FindObjectsOfType<RailBlock>().Length);
        Assert.Equal(1, game.turns);

        game.score = 30;
        Find<Restart>().Res();
        Program.Frames();
        Game.Game fresh = Find<Game.Game>();
        Assert.NotSame(game, fresh);
        // Restart builds a new Game object, with score, session best and turn count reset.
        Assert.Equal((0, 0, 1, 63), (fresh.score, fresh.Mscore, fresh.turns, Object.FindObjectsOfType<Block>().Length));
    }

    [Fact]
    public void LayingARailScoresOnAnEmptyBlockAndRefillsTheTray()
    {
        Game.Game game = Start();
        RailBlock slot = Find<RailBlock>();
        Rail rail = slot.rail;
        Block block = BlockAt(3, 2);
        // Choosing a block once only marks its tile. Choosing it again while a tray rail is chosen
        // lays that rail.
        slot.Chosen();
        block.Chosen();
        Assert.Same(game.resource.chosen, Tile(block.gameObject));
        block.Chosen();
        Program.Frames();
        // Laying on an empty block scores 15 and ends the turn. The slot is refilled with a new
        // rail, and both chosen marks are cleared.
        Assert.Equal((15, 2), (game.score, game.turns));
        Assert.Same(rail, game.rails[3][2]);
        Assert.Same(game.resource.rail[rail.id], block.railImage.sprite);
        Assert.Same(game.resource.nonetile, Tile(block.gameObject));
        Assert.NotSame(rail, slot.rail);
        Assert.Same(game.resource.rail[slot.rail.id], slot.railImage.sprite);
        Assert.Same(game.resource.none, Tile(slot.chosen));

        // Laying again on the now occupied block adds nothing to the score but still passes a
        // turn.
        slot.Chosen();
        block.Chosen();
        block.Chosen();
        Assert.Equal((15, 3), (game.score, game.turns));
    }

    [Fact]
    public void XRemovesARailWithAPenaltyAndTwiceItPassesATurn()
    {
        Game.Game game = Start();
        Block block = BlockAt(3, 2);
        Find<RailBlock>().Chosen();
        block.Chosen();
        block.Chosen();
        // Choosing X and then a block twice removes that block's rail.
        game.X();
        Assert.Same(game.resource.chosen, Tile(game.XX));
        block.Chosen();
        block.Chosen();
        Assert.Null(game.rails[3][2]);
        Assert.Same(game.resource.none, block.railImage.sprite);
        Assert.Same(game.resource.none, Tile(game.XX));
        Assert.Equal((10, 3), (game.score, game.turns)); // 15 less (best 15 + 5) / (2 turns + 1) / 5 * 5

        // Two X presses in a row pass a turn without changing the score.
        game.X();
        game.X();
        Assert.Equal((10, 4), (game.score, game.turns));
    }

    [Fact]
    public void ATurnRunsTrainsAlongRailsToTheExitsAndIntoEachOther()
    {
        Game.Game game = Quiet();
        game.SetRail(2, 5, new Rail(4));
        Train curved = Put(game, 2, 4, Vector2.down);
        Put(game, 4, 10, Vector2.down);   // into an exit: +10
        Put(game, 3, 10, Vector2.down);   // below an odd column: -15
        Put(game, 0, 7, Vector2.right);   // over the side: -15
        Put(game, 5, 4, Vector2.down);    // these two meet: -30
        Put(game, 4, 5, Vector2.left);
        Put(game, 1, 9, Vector2.down);    // and these two in the last row: -30
        Put(game, 0, 10, Vector2.left);
        // The expected -80 is the sum of the commented outcomes: 10 - 15 - 15 - 30 - 30.
        game.RunATurn();
        Assert.Equal(-80, game.score);
        // Only the train on the rail is left; every other train left the board or collided.
        Assert.Equal(new[] { curved }, game.trains);
        // Rail 4 at (2, 5) takes the train coming down and sends it right.
        Assert.Equal((new Vector2(2, 5), Vector2.right), (curved.position, curved.vec));
        game.RunATurn();
        Assert.Equal(new Vector2(1, 5), curved.position);

        game = Quiet();
        Train first = Put(game, 2, 1, Vector2.down);
        (game.enterTurn[1], game.enterLength[1]) = (0, 1);
        game.RunATurn();
        Train car = game.trains.Last();
        Assert.Equal((new Vector2(2, 2), new Vector2(2, 1)), (first.position, car.position));
        Assert.Same(first, car.head);
        game.RunATurn();
        Assert.Equal((new Vector2(2, 3), new Vector2(2, 2)), (first.position, car.position));
    }

    [Fact]
    public void CallingATrainEarlyScoresTheTurnsLeft()
    {
        Game.Game game = Start();
        (game.enterTurn[2], game.enterLength[2]) = (3, 1);
        int score = game.score;
        Object.FindObjectsOfType<Entry>().Single(e => e.id == 2).summon();
        Program.Frames();
        Assert.Equal(score + 30, game.score);
        Assert.Equal(new Vector2(4, 1), Assert.Single(game.trains).position);
        Assert.Same(game.trains[0].gameObject, Assert.Single(Object.FindObjectsOfType<TrainScript>()).gameObject);
    }

    [Fact]
    public void TheScreenShowsScoreCountdownEntriesAndTrains()
    {
        Game.Game game = Quiet();
        // The session best stays at 40 after the score drops to 10, and it is saved as the best
        // score.
        game.score = 40;
        game.score = 10;
        (game.enterTurn[1], game.enterLength[1]) = (0, 1);
        game.RunATurn();
        (game.enterTurn[1], game.enterLength[1]) = (0, 1);
        game.RunATurn();
        (game.enterTurn[3], game.enterLength[3], game.fallingRailTurn) = (7, 2, 5);
        Program.Frames();
        Assert.Equal("分数：10\n<size=25><color=orange>当局最高：40</color></size>", game.Score.GetComponent<Text>().text);
        Assert.Equal(40, PlayerPrefs.GetInt("Best", 0));
        Assert.Equal("5", Find<FallingRail>().text.text);
        Assert.Equal("还有7回合\n火车还剩2节", Object.FindObjectsOfType<Entry>().Single(e => e.id == 3).text.text);
        Train head = game.trains[0], car = game.trains[1];
        // The head moving down uses train sprite 1, and its car uses sprite 5.
        Assert.Equal((game.resource.train[1], game.resource.train[5]), (Tile(head.gameObject), Tile(car.gameObject)));

        // Rail 3 at (2, 3) turns the head, which then uses sprite 2, while the car keeps sprite 5.
        game.SetRail(2, 3, new Rail(3));
        game.RunATurn();
        Program.Frames();
        Assert.Equal((game.resource.train[2], game.resource.train[5]), (Tile(head.gameObject), Tile(car.gameObject)));
    }

    [Fact]
    public void HelpComesOutOnTheFirstGameOnlyAndItsButtonMovesIt()
    {
        Start();
        HelpText help = Find<HelpText>();
        // On the first game the help panel slides out to 0, and its button sends it back to -1600.
        // After a restart it starts hidden, and the button brings it out.
        Assert.Equal(new Vector3(0, 0, 0), help.transform.localPosition);
        help.Change();
        Program.Frames();
        Assert.Equal(new Vector3(-1600, 0, 0), help.transform.localPosition);

        Find<Restart>().Res();
        Program.Frames();
        help = Find<HelpText>();
        Assert.Equal(new Vector3(-1600, 0, 0), help.transform.localPosition);
        help.Change();
        Program.Frames();
        Assert.Equal(new Vector3(0, 0, 0), help.transform.localPosition);
    }

    [Fact]
    public void ARailEnteredWhereItHasNoEntryCostsAndTurnsTheTrain()
    {
        Game.Game game = Quiet();
        // Three trains come down onto rails 2, 1 and 7. The turn costs 30 in all and turns only
        // the first train right.
        game.SetRail(0, 5, new Rail(2));
        game.SetRail(2, 5, new Rail(1));
        game.SetRail(4, 5, new Rail(7));
        Train[] trains = { Put(game, 0, 4, Vector2.down), Put(game, 2, 4, Vector2.down), Put(game, 4, 4, Vector2.down) };
        game.RunATurn();
        Assert.Equal(-30, game.score);
        Assert.Equal(new[] { Vector2.right, Vector2.down, Vector2.down }, trains.Select(t => t.vec));
    }

    [Fact]
    public void ChoosingMovesBetweenBlocksAndTrayRailsAndXDropsTheRail()
    {
        Game.Game game = Start();
        Block a = BlockAt(0, 2), b = BlockAt(1, 2);
        // Choosing a second block moves the choice there, and the first block goes back to the
        // plain tile.
        a.Chosen();
        b.Chosen();
        Assert.Equal((game.resource.nonetile, game.resource.chosen), (Tile(a.gameObject), Tile(b.gameObject)));
        RailBlock[] tray = Object.FindObjectsOfType<RailBlock>();
        tray[0].Chosen();
        // Choosing another tray slot moves the choice to it and makes its rail the chosen one.
        tray[1].Chosen();
        Assert.Equal((game.resource.none, game.resource.chosen), (Tile(tray[0].chosen), Tile(tray[1].chosen)));
        Assert.Same(tray[1].rail, game.railChosen);
        // Choosing the already chosen slot again clears the choice.
        tray[1].Chosen();
        Assert.False(game.isRailChosen);
        Assert.Same(game.resource.none, Tile(tray[1].chosen));

        tray[2].Chosen();
        // Pressing X while a tray rail is chosen drops that choice as well.
        game.X();
        Assert.False(game.isRailChosen);
        Assert.Same(game.resource.none, Tile(tray[2].chosen));
    }

    [Fact]
    public void PastAHundredRailsFallEveryTwoOrThreeTurns()
    {
        Game.Game game = Start();
        // Falling rails are random, so twenty rounds with a score of 200 and a fall due now check
        // that each new countdown lands on 2 or 3.
        for (int i = 0; i < 20; i++)
        {
            (game.score, game.fallingRailTurn) = (200, 0);
            game.trains.Clear();
            game.RunATurn();
            Assert.InRange(game.fallingRailTurn, 2, 3);
        }
    }
}
