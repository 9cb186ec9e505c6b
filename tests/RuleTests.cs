/*
 * Checks the rules under the jobs one at a time: floor plan loading, blocking and neighbours, path
 * finding, CSV parsing, cart totals, scoring, shopper energy and choice, wall sprites, sound
 * chains and the step animation. Most tests build their own maps, models or objects and call the
 * game's methods directly; the rest open MainScene through OpenShop and step its first frame
 * before they look. Map rows are given top first, so the last row given is y = 0.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules, branches and error paths that the jobs rest on.
/// </summary>
public class RuleTests : GameTest
{
    /// <summary>
    /// A map read from those rows, the first row the top, in a scene with no renderer.
    /// </summary>
    private static Map MapOf(params string[] rows)
    {
        string path = Path.GetTempFileName();
        // Writes the width, taken from the first row, and the row count, then the rows as given,
        // the same layout LoadFloorPlan reads in the next test.
        File.WriteAllLines(path, new[] { rows[0].Length.ToString(), rows.Length.ToString() }.Concat(rows));
        Frames.LoadScene("MainScene");
        Map map = new GameObject("Test Map").AddComponent<Map>();
        map.mapPath = path;
        // LoadMap reads mapPath, so the path must be set before the call.
        map.LoadMap();
        return map;
    }

    [Fact]
    public void MapLoaderSkipsBlankLinesAndCommentsAndReadsTheTopRowFirst()
    {
        string path = Path.GetTempFileName();
        // Only 3, 2, ABC and DEF count; the leading comment, the blank line, the trailing comment
        // after 2 and the line of spaces are all skipped.
        File.WriteAllText(path, "// floor plan\n3\n\n2 // rows\nABC\n   \n// next row\nDEF\n");

        char[,] map = MapLoader.LoadFloorPlan(path);

        Assert.Equal(3, map.GetLength(0));
        Assert.Equal(2, map.GetLength(1));
        // The first row read lands at the top: ABC at y = 1, DEF at y = 0, so map[0, 1] is A and
        // map[0, 0] is D.
        Assert.Equal('A', map[0, 1]);
        Assert.Equal('C', map[2, 1]);
        Assert.Equal('D', map[0, 0]);
    }

    [Fact]
    public void MapBlocksWallsShelvesAndOccupiedCellsButShelvesStayNeighbours()
    {
        OpenShop(0);
        Frames.Step();
        Map map = Find<Map>();
        Player player = Find<Player>();

        // (0, 2) is wall, (2, 3) a shelf and (16, 2) just past the 16-wide grid, so none can be
        // entered; (2, 2) is floor.
        Assert.False(map.IsTraversable(new Vector2Int(0, 2), true));
        Assert.False(map.IsTraversable(new Vector2Int(2, 3), true));
        Assert.True(map.IsTraversable(new Vector2Int(2, 2), true));
        Assert.False(map.IsTraversable(new Vector2Int(16, 2), true));
        // Neighbours come up, right, down, left; the shelf at (2, 3) is listed although
        // IsTraversable with the same flag refuses it.
        Assert.Equal(new[] { new Vector2Int(2, 3), new Vector2Int(3, 2), new Vector2Int(2, 1), new Vector2Int(1, 2) },
            map.GetTraversableNeighboors(new Vector2Int(2, 2), true));

        Item box = new GameObject("Box").AddComponent<Item>();
        Assert.True(map.AddEntity(box, new Vector2Int(2, 2)));
        // Adding the same box again to its cell fails.
        Assert.False(map.AddEntity(box, new Vector2Int(2, 2)));
        // The player stands on (2, 0), so a move onto its own cell fails; after the move to (2,
        // 1), (2, 0) is left empty.
        Assert.False(map.Move(player, new Vector2Int(2, 0)));
        Assert.True(map.Move(player, new Vector2Int(2, 1)));
        Assert.False(map.Move(player, new Vector2Int(2, 2)));
        Assert.Equal(new Vector2Int(2, 1), player.position);
        Assert.Null(map.GetEntity(new Vector2Int(2, 0)));
    }

    [Fact]
    public void PathFinderPrefersPathCellsByOffPathCost()
    {
        // Top row P, bottom row F, so y = 0 is the F row and both ends of the search lie on it.
        Map map = MapOf("PPPPP", "FFFFF");

        // The second argument is the off-path cost: at 3 the route climbs into the P row and
        // passes (2, 1); at 1 it runs straight along the five F cells.
        Vector2Int[] viaPath = new PathFinder(map, 3, true).FindPath(new Vector2Int(0, 0), new Vector2Int(4, 0));
        Vector2Int[] straight = new PathFinder(map, 1, true).FindPath(new Vector2Int(0, 0), new Vector2Int(4, 0));

        Assert.Equal(new Vector2Int(0, 0), viaPath.First());
        Assert.Equal(new Vector2Int(4, 0), viaPath.Last());
        Assert.Contains(new Vector2Int(2, 1), viaPath);
        Assert.Equal(Enumerable.Range(0, 5).Select(x => new Vector2Int(x, 0)), straight);
    }

    [Fact]
    public void PathFinderGoesAroundEntitiesButReachesTheGoalsOwnAndGivesEmptyWithoutRoute()
    {
        // Top to bottom the rows are y = 3 to 0: walls fill y = 1 and split y = 0 at (1, 0), so
        // (0, 0) and (2, 0) have no route between them.
        Map map = MapOf("FFF", "FFF", "WWW", "FWF");
        map.AddEntity(new GameObject("In the way").AddComponent<Item>(), new Vector2Int(1, 2));
        map.AddEntity(new GameObject("Goal").AddComponent<Item>(), new Vector2Int(2, 2));

        Vector2Int[] around = new PathFinder(map, 2, false).FindPath(new Vector2Int(0, 2), new Vector2Int(2, 2));
        Vector2Int[] through = new PathFinder(map, 2, true).FindPath(new Vector2Int(0, 2), new Vector2Int(2, 2));
        Vector2Int[] none = new PathFinder(map, 2, true).FindPath(new Vector2Int(0, 0), new Vector2Int(2, 0));

        // With false, the entity at (1, 2) is walked around through y = 3 and the path ends on the
        // goal's own cell (2, 2); with true it goes straight, three cells, through (1, 2).
        Assert.Equal(new[] { new Vector2Int(0, 2), new Vector2Int(0, 3), new Vector2Int(1, 3), new Vector2Int(2, 3), new Vector2Int(2, 2) }, around);
        Assert.Equal(3, through.Length);
        Assert.Empty(none);
    }

    [Fact]
    public void CsvRowsGiveModelsAndUnknownCategoryOrRarityThrows()
    {
        // Field order: name, category, utility, coziness, luxury, storage capacity, hi-tech,
        // sprite path, cost, size, rarity, complexity.
        ItemModel item = ItemModel.FromCSVLine("Monstera,Plants,0,3,1,2,4,Items/Monstera,30,1,Rare,5");
        Assert.Equal(("Monstera", ItemCategory.Plants, Rarity.Rare), (item.name, item.category, item.rarity));
        Assert.Equal(new[] { 0, 3, 1, 2, 4, 30, 1, 5 },
            new[] { item.utility, item.coziness, item.luxury, item.storageCapacity, item.hiTech, item.cost, item.size, item.complexity });
        Assert.True(item.IsValid());
        // Parses, but fails IsValid; it differs from Monstera in the Misc category and its sprite
        // path.
        Assert.False(ItemModel.FromCSVLine("Ghost,Misc,0,0,0,0,0,Items/Ghost,1,1,Common,1").IsValid());
        // TV is not a category and Legendary is not a rarity; each throws a plain Exception.
        Assert.Throws<Exception>(() => ItemModel.FromCSVLine("Telly,TV,0,0,0,0,5,Items/Monstera,30,1,Common,1"));
        Assert.Throws<Exception>(() => ItemModel.FromCSVLine("Telly,TVs,0,0,0,0,5,Items/Monstera,30,1,Legendary,1"));

        // Fields 2 to 5 are not checked; then the five scores, bonus items split on ';', budget
        // and sprite path.
        CharacterModel character = CharacterModel.fromCSVLine("Sam,21,Student,Gaming,Fun,6,4,2,3,8,Flat Screen TV;Monstera,400,Characters/Grandma Rose");
        Assert.Equal("Sam", character.name);
        Assert.Equal(new[] { 6, 4, 2, 3, 8, 400 },
            new[] { character.utility, character.coziness, character.luxury, character.storageCapacity, character.hiTech, character.budget });
        Assert.Equal(new[] { "Flat Screen TV", "Monstera" }, character.bonusItems);
        Assert.NotNull(character.sprite);
        // A score that is not a number throws FormatException.
        Assert.Throws<FormatException>(() => CharacterModel.fromCSVLine("Sam,21,Student,Gaming,Fun,six,4,2,3,8,,400,x"));
    }

    [Fact]
    public void CartTotalsCountARepeatedItemsCostTwiceAndItsNameOnce()
    {
        GlobalContainer.ShoppingCart cart = new GlobalContainer.ShoppingCart();
        ItemModel lamp = ItemModel.FromCSVLine("Lamp,Lighting,3,1,0,0,1,Items/Reading Lamp,40,1,Common,1");
        cart.AddItems(lamp);
        cart.AddItems(lamp);
        cart.AddItems(ItemModel.FromCSVLine("Sofa,Seating,2,5,1,0,0,Items/Rocking Chair,100,2,Common,1"));

        GlobalContainer.TotalScores scores = cart.CalculateTotalScores();

        // Lamp twice and the sofa: cost 40 + 40 + 100 = 180, utility 3 + 3 + 2 = 8, coziness 1 + 1
        // + 5 = 7, while the item names hold Lamp only once.
        Assert.Equal(180, scores.totalCost);
        Assert.Equal(180, cart.GetTotalCost());
        Assert.Equal(8, scores.utility);
        Assert.Equal(7, scores.coziness);
        Assert.Equal(new[] { "Lamp", "Sofa" }, scores.items.OrderBy(name => name));
    }

    [Fact]
    public void ScoreIsTheMeanSquaredGapLoweredByBudgetLeftAndBonusItems()
    {
        ScoreEvaluator evaluator = new GameObject("Evaluator").AddComponent<ScoreEvaluator>();
        CharacterModel character = new CharacterModel("C", 1, 2, 3, 4, 5, new[] { "Lamp", "Sofa" }, 100, "Characters/Grandma Rose");
        GlobalContainer.TotalScores scores = new GlobalContainer.TotalScores { utility = 2, coziness = 4, luxury = 3, storageCapacity = 4, hiTech = 6, totalCost = 50 };

        // Gaps 1, 2, 0, 0, 1: 6 / 5 = 1.2; half the budget left: 1.2 * 0.9.
        Assert.Equal(1.08f, evaluator.Evaluate(character, scores), 4);
        scores.items.Add("Lamp");
        // One bonus item in the cart scales the score again by 0.95: 1.08 * 0.95 = 1.026.
        Assert.Equal(1.08f * 0.95f, evaluator.Evaluate(character, scores), 4);
    }

    /// <summary>
    /// One shopper, come in at the entrance the player leaves free.
    /// </summary>
    private static ShopperAI OpenShopWithOneShopper()
    {
        OpenShop(0);
        Frames.Step();
        AIWrangler wrangler = Find<AIWrangler>();
        // A single SpawnAi(true) may add no shopper, so it is repeated until one is active.
        while (wrangler.activeAis.Count == 0)
        {
            wrangler.SpawnAi(true);
        }
        return wrangler.activeAis[0];
    }

    [Fact]
    public void ShopperEnergyAccumulatesBySpeedAndASatisfiedShopperLeaves()
    {
        ShopperAI shopper = OpenShopWithOneShopper();
        // Speed 2 adds 2 energy each step.
        shopper.settings.speed = 2;

        int[] energy = new int[5];
        for (int i = 0; i < 5; i++)
        {
            shopper.Step();
            energy[i] = shopper.energy;
        }
        // 2, 4, then 6 gives 1, 8 gives 3 and 10 gives 0, the running total taken modulo 5.
        Assert.Equal(new[] { 2, 4, 1, 3, 0 }, energy);

        // A very high satisfaction makes the shopper leave; three steps give the state time to
        // change.
        shopper.satisfaction = 1000;
        shopper.Step();
        shopper.Step();
        shopper.Step();
        Assert.Equal(ShopperAI.State.LEAVING, shopper.currentState);
    }

    /// <summary>
    /// The item that a shopper with that preference, come in at (5, 0), inspects first.
    /// </summary>
    private static Item FirstInspected(float targetPreference)
    {
        ShopperAI shopper = OpenShopWithOneShopper();
        Item[] items = Find<GameManager>().GetItems();
        shopper.settings.targetPreference = targetPreference;
        Assert.Equal(new Vector2Int(5, 0), shopper.position);

        // Runs until a shopper locks some item, for at most 1000 frames; Single then requires
        // exactly one locked item.
        for (int frame = 0; frame < 1000 && !items.Any(item => item.locked); frame++)
        {
            Frames.Step();
        }
        return items.Single(item => item.locked);
    }

    [Fact]
    public void ShopperPreferenceGradesTheItemsByDistance()
    {
        Assert.Equal(new Vector2Int(3, 3), FirstInspected(0).position);

        // At 0.75 the pick comes from the farthest quarter (indexes 13 to 17 of 18), not the
        // farthest item alone.
        Item far = FirstInspected(0.75f);
        float Distance(Item item) => Vector2Int.Distance(new Vector2Int(5, 0), item.position);
        // Index 13 leaves 4 items farther and index 16 leaves 1, so the range allows 13 to 16;
        // with the random state fixed at seed 1 in GameTest, the pick repeats on every run.
        Assert.InRange(Find<GameManager>().GetItems().Count(item => Distance(item) > Distance(far)), 1, 4);
    }

    [Fact]
    public void WallSpritesFollowTheirWallNeighbours()
    {
        OpenShop(0);
        Frames.Step();
        MapRenderer renderer = Find<MapRenderer>();

        // North 1, east 2, south 4, west 8; outside the grid counts as wall.
        Assert.Same(renderer.wallTileSprites[15], renderer.transform.Find("W [0, 0]").GetComponent<SpriteRenderer>().sprite);
        // (0, 0) gives 15, all four sides wall, two of them outside; (0, 5) gives 1 + 4 + 8 = 13,
        // open only to the east; (1, 0) gives 12, walls only south (outside) and west; (3, 0)
        // gives 6, walls only east and south.
        Assert.Same(renderer.wallTileSprites[13], renderer.transform.Find("W [0, 5]").GetComponent<SpriteRenderer>().sprite);
        Assert.Same(renderer.wallTileSprites[12], renderer.transform.Find("W [1, 0]").GetComponent<SpriteRenderer>().sprite);
        Assert.Same(renderer.wallTileSprites[6], renderer.transform.Find("W [3, 0]").GetComponent<SpriteRenderer>().sprite);
    }

    [Fact]
    public void EnterShopAndHurryUpChainTheirSoundsInOrder()
    {
        OpenShop(0);
        Frames.Step();
        Assert.Equal(new[] { "[audio] Transition: Enter Shop in 0.5 s", "[audio] Effects: Validate", "[audio] Music: stop", "[audio] Music: Normal BGM in 1.5 s" }, Heard());

        // Called directly and not through the timer, so only the hurry-up chain is heard, starting
        // with Speed Up.
        Find<SoundManager>().TransitionMusic(SoundManager.Transitions.hurryUp);

        Assert.Equal(new[] { "[audio] Effects: Speed Up", "[audio] Music: stop", "[audio] Transition: Pressure BGM in 0.75 s", "[audio] Music: Time's Up in 4.75 s" }, Heard());
    }

    [Fact]
    public void AStepMovesTheSpriteAlongTheStraightLine()
    {
        OpenShop(0);
        Frames.Step();
        // Walk returns on the frame the cell becomes (2, 1), which is where the six frames below
        // are counted from.
        Walk(Up);
        Transform player = Find<Player>().transform;

        // Six frames of a 0.25 s step: 0.48 of the way from (2, 0) to (2, 1).
        Frames.Run(6 * Frames.deltaTime);

        // The step is straight up, so x stays at 2; y is checked to two places.
        Assert.Equal(2, player.position.x, 4);
        Assert.Equal(0.48f, player.position.y, 2);
    }
}
