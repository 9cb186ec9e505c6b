/*
 * Runs the game with no window: the scenes are registered and the first one is loaded, then each
 * input line becomes one or more frames run through Frames with the matching mouse, key or arrow
 * input. Play turns a command word and an optional seconds value into those frames. Show prints
 * the current scene as text: a character grid of the map, the indented object tree, and the final
 * score once it exists.
 */
using System;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Does the host's part: starts in IntroScene, or in the scene the one argument names, then plays
/// the commands typed on standard input, one a line, until the input ends.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        // Must come before LoadScene, which runs the builder registered under the scene's name; a
        // name that was never registered fails there.
        Scenes.Register();
        Frames.LoadScene(args.Length > 0 ? args[0] : "IntroScene");

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length > 0)
            {
                Play(words);
            }
        }
    }

    private static void Play(string[] words)
    {
        // Arrows are held for about one game step unless a time is given.
        float seconds = 0.25f;
        // Any second word must be a number whatever the command, and click, space and show ignore
        // it; "left 1" runs Mathf.RoundToInt(1 / 0.02) = 50 frames with the left arrow held.
        if (words.Length > 1 && !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
        {
            Console.WriteLine("Not a number of seconds: " + words[1]);
            return;
        }
        switch (words[0])
        {
            // A mouse or key press lasts a single 0.02 s frame, because each Frames.Step
            // overwrites the whole input state.
            case "click": Frames.Step(mouse: true); break;
            case "space": Frames.Step(key: KeyCode.Space); break;
            case "left": Frames.Run(seconds, new Vector2(-1, 0)); break;
            case "right": Frames.Run(seconds, new Vector2(1, 0)); break;
            case "up": Frames.Run(seconds, new Vector2(0, 1)); break;
            case "down": Frames.Run(seconds, new Vector2(0, -1)); break;
            case "wait": Frames.Run(seconds); break;
            case "show": Show(); break;
            default: Console.WriteLine("Commands: click, space, left|right|up|down [seconds], wait seconds, show"); break;
        }
    }

    /// <summary>
    /// The screen as text: the map with @ for the player, S for a shopper and * for an item for sale,
    /// then every active object outside the map tiles, under its parent.
    /// </summary>
    private static void Show()
    {
        Map map = Object.FindObjectOfType<Map>();
        if (map != null && map.floorLayer != null)
        {
            for (int y = map.height - 1; y >= 0; y--)
            {
                StringBuilder row = new StringBuilder();
                for (int x = 0; x < map.width; x++)
                {
                    Entity entity = map.GetEntity(x, y);
                    // A player hides a shopper, and a shopper hides an unbought item; where an
                    // item has been bought, the floor layer's value shows instead.
                    row.Append(entity is Player ? '@' : entity is ShopperAI ? 'S' : entity is Item item && !item.bought ? '*' : map.floorLayer[x, y]);
                }
                Console.WriteLine(row);
            }
        }

        foreach (GameObject root in SceneManager.GetActiveScene().GetRootGameObjects())
        {
            Show(root.transform, "");
        }

        ScoreEvaluator evaluator = Object.FindObjectOfType<ScoreEvaluator>();
        // ScoreEvaluator sits on the result panel, which starts inactive, and Frames starts only
        // active objects. So the score appears only after the panel has been activated and a frame
        // has run.
        if (evaluator != null && Frames.HasStarted(evaluator))
        {
            Console.WriteLine("finalScore: " + evaluator.finalScore.ToString("0.###", CultureInfo.InvariantCulture));
        }
    }

    private static void Show(Transform t, string indent)
    {
        // Returning here also skips every child; map tiles are left out because the grid above
        // already draws them.
        if (!t.gameObject.activeSelf || t.gameObject.tag == "MapTile")
        {
            return;
        }

        StringBuilder line = new StringBuilder(indent + t.name);
        if (t is RectTransform rect)
        {
            line.Append(" (" + Number(rect.anchoredPosition.x) + ", " + Number(rect.anchoredPosition.y) + ")");
        }
        else
        {
            line.Append(" (" + Number(t.position.x) + ", " + Number(t.position.y) + ")");
        }
        Text text = t.GetComponent<Text>();
        if (text != null)
        {
            line.Append(" \"" + text.text?.Replace("\n", " | ") + "\"");
        }
        // An Image's sprite is preferred; a SpriteRenderer's is used when there is no Image or the
        // Image has no sprite.
        Sprite sprite = t.GetComponent<Image>()?.sprite ?? t.GetComponent<SpriteRenderer>()?.sprite;
        if (sprite != null)
        {
            line.Append(" [" + sprite.name + "]");
        }
        Animator animator = t.GetComponent<Animator>();
        // An animator whose Speed was never set reads 0 and is shown as standing.
        if (animator != null && animator.GetFloat("Speed") > 0)
        {
            line.Append(" walking (" + animator.GetFloat("Horizontal") + ", " + animator.GetFloat("Vertical") + ")");
        }
        Console.WriteLine(line);

        for (int i = 0; i < t.childCount; i++)
        {
            Show(t.GetChild(i), indent + "  ");
        }
    }

    private static string Number(float value)
    {
        // At most two decimals and always a dot: 3.14159 prints as 3.14, and 2 as 2.
        return value.ToString("0.##", CultureInfo.InvariantCulture);
    }
}
