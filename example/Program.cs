// The start: does Unity's part for the rail game. It builds the two scenes (Scenes.cs), runs the frames,
// turns each typed command into the click of one button and prints what the screen shows.
using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Program stands in for Unity for the rail game in a console: it loads the scenes, runs frames,
/// turns each command into one button click and prints what the screen would show.
/// </summary>
public static class Program
{
    // What each rail sprite and train sprite (by its index in Resourced) would show.
    const string RailArt = "?│─┘└┐┌┬┴┤├", TrainArt = "^v<>";

    /// <summary>
    /// Scene 0 is the menu. One screen is printed at start and one after each accepted command. A
    /// rejected command prints only its message and runs no frames, so nothing moves.
    /// </summary>
    public static void Main()
    {
        Scenes.Register();
        SceneManager.LoadScene(0);
        Frames();
        Console.WriteLine(Screen());
        string line;
        // ReadLine gives null at the end of input, which ends the loop just as "quit" does.
        // Trimming lets " start " match.
        while ((line = Console.ReadLine()?.Trim()) != null && line != "quit")
        {
            string error = Click(line);
            if (error != null)
            {
                Console.WriteLine(error);
                continue;
            }
            Frames();
            Console.WriteLine(Screen());
        }
    }

    // Enough frames for the trains (25) and the help panel (50) to arrive.
    public static void Frames()
    {
        for (int i = 0; i < 60; i++) Engine.RunFrame();
    }

    /// <summary>
    /// Gives null when no live object has a T. Click and Screen use this to tell the menu scene
    /// from the board scene.
    /// </summary>
    static T Find<T>() => Object.FindObjectsOfType<T>().FirstOrDefault();

    /// <summary>
    /// Sorted by x position, so "rail 1" names the leftmost tray slot, "rail 2" the next, and so
    /// on.
    /// </summary>
    static RailBlock[] Tray() => Object.FindObjectsOfType<RailBlock>().OrderBy(r => r.transform.localPosition.x).ToArray();

    /// <summary>
    /// Maps a command to one button's method, calls it and returns null. When the command fits
    /// nothing in the loaded scene, it calls nothing and returns a message instead.
    /// </summary>
    static string Click(string line)
    {
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Each argument that is not a number becomes -1, which matches no slot, entry or block:
        // "rail x" looks up index -2 and gets null.
        int[] n = w.Skip(1).Select(s => int.TryParse(s, out int v) ? v : -1).ToArray();
        GetAnything menu = Find<GetAnything>();
        Game.Game game = Find<Game.Game>();
        Action click = null;
        // The menu is checked first, so a one-word command in the menu scene never reaches the
        // board's list.
        if (menu && w.Length == 1)
        {
            click = w[0] switch { "start" => menu.StartGame, "music" => menu.changeMusic, _ => null };
        }
        else if (game && w.Length == 1)
        {
            click = w[0] switch
            {
                "x" => game.X,
                "help" => Find<HelpText>().Change,
                "music" => Find<PlayMusic>().changeMusic,
                "restart" => Find<Restart>().Res,
                _ => null,
            };
        }
        else if (game && w.Length == 2 && w[0] == "rail")
        {
            // ElementAtOrDefault gives null outside the tray, so "rail 0", or "rail 6" with five
            // slots, ends in the error message.
            RailBlock slot = Tray().ElementAtOrDefault(n[0] - 1);
            click = slot ? slot.Chosen : null;
        }
        else if (game && w.Length == 2 && w[0] == "summon")
        {
            Entry entry = Object.FindObjectsOfType<Entry>().FirstOrDefault(e => e.id == n[0]);
            click = entry ? entry.summon : null;
        }
        else if (game && w.Length == 3 && w[0] == "block")
        {
            // Vector2 equality is tolerant, so the whole numbers typed match the stored block
            // positions.
            Block block = Object.FindObjectsOfType<Block>().FirstOrDefault(b => b.position == new Vector2(n[0], n[1]));
            click = block ? block.Chosen : null;
        }
        if (click == null) return $"'{line}': no such command, slot, entry or block here; nothing changed";
        click();
        return null;
    }

    static string Screen()
    {
        var s = new StringBuilder("\n");
        foreach (Text t in Object.FindObjectsOfType<Text>())
        {
            Entry entry = t.transform.parent?.gameObject.GetComponent<Entry>();
            // Text on a child of an Entry is labelled with the entry's id. Rich-text tags are
            // stripped and line breaks joined, so "<b>音乐</b>\n开" prints as "音乐 开".
            s.AppendLine((entry ? "entry " + entry.id : t.gameObject.name) + ": " + Regex.Replace(t.text ?? "", "<[^>]*>", "").Replace('\n', ' '));
        }
        foreach (AudioSource a in Object.FindObjectsOfType<AudioSource>()) s.AppendLine("music " + (a.isPlaying ? "plays" : "is silent"));
        Game.Game game = Find<Game.Game>();
        // Without a Game object the menu is showing, so only its texts and its music state are
        // printed.
        if (!game) return s.Append("commands: start, music, quit").ToString();

        Resourced res = Find<Resourced>();
        // A sprite's index in the rail list picks its character in RailArt, so index 2 prints ─. A
        // sprite not in that list, such as the separate none sprite, prints a dot.
        char Art(Image image) => res.rail.IndexOf(image.sprite) is int i && i >= 0 ? RailArt[i] : '·';
        Transform[] map = game.Map.transform.Cast<Transform>().ToArray();
        Block[] blocks = Object.FindObjectsOfType<Block>();
        // Columns are ordered by where ToPosition places them on screen, which need not be the
        // order of their X numbers.
        int[] columns = blocks.Select(b => (int)b.position.x).Distinct().OrderBy(x => Game.Game.ToPosition(new Vector2(x, 0)).x).ToArray();
        // One extra row above the highest block and one below the lowest hold the entries and the
        // exits.
        int top = (int)blocks.Min(b => b.position.y) - 1, bottom = (int)blocks.Max(b => b.position.y) + 1;
        Vector3 help = Find<HelpText>().transform.localPosition;
        // 0 and -1600 are the help panel's two resting places, and -1600 is where Scenes puts it.
        // Any other position means the panel is still sliding.
        s.AppendLine("help panel: " + (help == new Vector3(0, 0, 0) ? "out" : help == new Vector3(-1600, 0, 0) ? "hidden" : "moving"));
        s.AppendLine("block X Y:" + string.Concat(columns.Select(x => $"  {x}  ")));
        for (int y = top; y <= bottom; y++)
        {
            s.Append(y == top ? "  entries " : y == bottom ? "    exits " : $"       {y,2} ");
            foreach (int x in columns)
            {
                Vector3 at = Game.Game.ToPosition(new Vector2(x, y));
                char ground = ' ', train = ' ', link = ' ';
                bool chosen = false;
                // Any map child within 50 units of the cell's centre counts as standing in that
                // cell. When several do, a later one overwrites the ground character.
                foreach (GameObject o in map.Where(t => Math.Abs(t.localPosition.x - at.x) < 50 && Math.Abs(t.localPosition.y - at.y) < 50).Select(t => t.gameObject))
                {
                    if (o.GetComponent<Block>() is Block b)
                    {
                        ground = Art(b.railImage);
                        chosen = o.GetComponent<Image>().sprite == res.chosen;
                    }
                    else if (o.GetComponent<Entry>() is Entry e) ground = (char)('0' + e.id);
                    else if (o.GetComponent<TrainScript>())
                    {
                        // Index mod 4 gives the direction character, and indexes 4 and up add '='
                        // to mark a car. For example, sprite 5 prints "v=".
                        int i = res.train.IndexOf(o.GetComponent<Image>().sprite);
                        train = i < 0 ? '?' : TrainArt[i % 4];
                        link = i >= 4 ? '=' : ' ';
                    }
                    else ground = '#';
                }
                // Brackets replace the outer spaces for a chosen block, so every cell stays five
                // characters wide, matching the column header.
                s.Append(chosen ? $"[{ground}{train}{link}]" : $" {ground}{train}{link} ");
            }
            s.AppendLine();
        }
        s.Append("tray:");
        RailBlock[] tray = Tray();
        for (int i = 0; i < tray.Length; i++)
        {
            string slot = $"{i + 1} {Art(tray[i].railImage)}";
            // A slot counts as chosen when its Chosen child shows the chosen sprite.
            s.Append(tray[i].chosen.GetComponent<Image>().sprite == res.chosen ? $" [{slot}]" : $"  {slot} ");
        }
        // The X button is bracketed the same way when its image shows the chosen sprite.
        s.AppendLine(game.XX.GetComponent<Image>().sprite == res.chosen ? "   [X]" : "    X ");
        return s.Append("commands: rail N, block X Y, x, summon N, help, music, restart, quit").ToString();
    }
}
