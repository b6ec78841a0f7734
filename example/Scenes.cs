// The game's two scenes, built in code as Unity would load them from their scene files.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Build index 0 is the menu and 1 the board. LoadScene destroys the current roots and then
    /// runs the builder registered for the index it is given.
    /// </summary>
    public static void Register()
    {
        SceneManager.Register(0, Menu);
        SceneManager.Register(1, Board);
    }

    /// <summary>
    /// The menu script reaches its three texts and its AudioSource only through the fields set
    /// here. NormalSetting stands alone on its own object.
    /// </summary>
    static void Menu()
    {
        new GameObject("NormalSetting").AddComponent<NormalSetting>();
        var canvas = new GameObject("Menu");
        var menu = canvas.AddComponent<GetAnything>();
        menu.text = Child(canvas, "Best").AddComponent<Text>();
        menu.Face = Child(canvas, "Face").AddComponent<Text>();
        menu.Musictext = Child(canvas, "Music").AddComponent<Text>();
        menu.Aaaaudio = canvas.AddComponent<AudioSource>();
    }

    static void Board()
    {
        var resource = new GameObject("Resourced").AddComponent<Resourced>();
        // Eight train sprites and eleven rail sprites match Program's TrainArt (four directions,
        // counted twice) and RailArt. Each is a separate object, so sprites are told apart by
        // identity.
        resource.train = Sprites(8);
        resource.rail = Sprites(11);
        resource.chosen = new Sprite();
        resource.none = new Sprite();
        resource.nonetile = new Sprite();

        var canvas = new GameObject("Game");
        var game = canvas.AddComponent<Game.Game>();
        game.resource = resource;
        game.Map = Child(canvas, "Map");
        game.Control = Child(canvas, "Control");
        game.Score = Child(canvas, "Score");
        game.Score.AddComponent<Text>();
        game.XX = Child(canvas, "XX");
        game.XX.AddComponent<Image>();

        // Objects made with true are prefabs: they stay out of the roots, so FindObjectsOfType
        // never sees them, and only copies made from them by Instantiate appear in the scene.
        game.Block = new GameObject("Block", true);
        game.Block.AddComponent<Image>();
        // The tile image sits on the block itself and the rail image on its Rail child. This lets
        // a chosen tile and the rail drawn on it change separately.
        game.Block.AddComponent<Block>().railImage = Child(game.Block, "Rail").AddComponent<Image>();
        game.TrainModel = new GameObject("Train", true);
        game.TrainModel.AddComponent<Image>();
        game.TrainModel.AddComponent<TrainScript>();
        game.RailBlock = new GameObject("RailBlock", true);
        var railBlock = game.RailBlock.AddComponent<RailBlock>();
        railBlock.chosen = Child(game.RailBlock, "Chosen");
        railBlock.chosen.AddComponent<Image>();
        railBlock.railImage = Child(game.RailBlock, "Rail").AddComponent<Image>();
        game.Exit = new GameObject("Exit", true);
        game.Entry = new GameObject("Entry", true);
        // The Entry's Text sits on a child, which is how Program recognises it and labels it with
        // the entry id.
        game.Entry.AddComponent<Entry>().text = Child(game.Entry, "Text").AddComponent<Text>();

        var falling = Child(canvas, "Rails fall in").AddComponent<FallingRail>();
        falling.game = game;
        falling.text = falling.gameObject.AddComponent<Text>();
        // -1600 is the position that Program reports as the help panel being hidden.
        new GameObject("HelpText").AddComponent<HelpText>().transform.localPosition = new Vector3(-1600, 0, 0);
        var music = new GameObject("PlayMusic").AddComponent<PlayMusic>();
        music.Aaaaudio = music.gameObject.AddComponent<AudioSource>();
        music.Aaaaudio.Play(); // Unity's play on awake
        music.Musictext = Child(music.gameObject, "Music").AddComponent<Text>();
        new GameObject("Restart").AddComponent<Restart>();
    }

    /// <summary>
    /// Each new GameObject starts among the roots. Setting parent moves it out of the roots into
    /// the parent's children, so it is destroyed and found together with its parent.
    /// </summary>
    static GameObject Child(GameObject parent, string name)
    {
        var child = new GameObject(name);
        child.transform.parent = parent.transform;
        return child;
    }

    static List<Sprite> Sprites(int count) => Enumerable.Range(0, count).Select(_ => new Sprite()).ToList();
}
