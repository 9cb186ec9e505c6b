using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the scenes the example builds, from the project root, with the console captured; a test
/// fails when a script throws during one of its frames.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected static readonly Vector2 Up = new Vector2(0, 1);
    protected static readonly Vector2 Down = new Vector2(0, -1);
    protected static readonly Vector2 Left = new Vector2(-1, 0);
    protected static readonly Vector2 Right = new Vector2(1, 0);

    private readonly StringWriter output = new StringWriter();
    private readonly int exceptionsBefore = Frames.exceptions;
    private int heard;

    protected GameTest()
    {
        DirectoryInfo root = new DirectoryInfo(AppContext.BaseDirectory);
        while (!Directory.Exists(Path.Combine(root.FullName, "Assets")))
        {
            root = root.Parent;
        }
        Directory.SetCurrentDirectory(root.FullName);
        Console.SetOut(output);
        Scenes.Register();
        UnityEngine.Random.InitState(1);
    }

    public void Dispose()
    {
        Assert.Equal(exceptionsBefore, Frames.exceptions);
    }

    protected static T Find<T>() where T : Object
    {
        return Object.FindObjectOfType<T>();
    }

    /// <summary>
    /// Loads MainScene with that many shoppers; its first frame is left to the test.
    /// </summary>
    protected static GameManager OpenShop(int shoppers)
    {
        Frames.LoadScene("MainScene");
        Find<AIWrangler>().desiredShopperCount = shoppers;
        return Find<GameManager>();
    }

    /// <summary>
    /// A customer with that much budget left over what the shared cart holds already.
    /// </summary>
    protected static CharacterModel Customer(int budgetLeft, params string[] bonusItems)
    {
        GlobalContainer.INSTANCE.Character = new CharacterModel("Tester", 1, 2, 3, 4, 5, bonusItems,
            GlobalContainer.INSTANCE.Cart.GetTotalCost() + budgetLeft, "Characters/Grandma Rose");
        return GlobalContainer.INSTANCE.Character;
    }

    /// <summary>
    /// Holds the arrow until the player has moved one cell, or for 0.6 s when something blocks it.
    /// </summary>
    protected static void Walk(Vector2 direction, int cells = 1)
    {
        Player player = Find<Player>();
        for (int i = 0; i < cells; i++)
        {
            Vector2Int from = player.position;
            for (int frame = 0; frame < 30 && player.position == from; frame++)
            {
                Frames.Step(direction);
            }
        }
    }

    /// <summary>
    /// The audio lines printed since the last call.
    /// </summary>
    protected string[] Heard()
    {
        string[] lines = output.ToString().Split('\n').Select(line => line.TrimEnd('\r')).ToArray();
        string[] audio = lines.Skip(heard).Where(line => line.StartsWith("[audio]")).ToArray();
        heard = lines.Length - 1;
        return audio;
    }

    protected static string TextOf(Transform parent, string child)
    {
        return parent.Find(child).GetComponent<UnityEngine.UI.Text>().text;
    }
}
