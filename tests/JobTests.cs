/*
 * Plays each job of the example the way a player would: a test loads a scene, drives it with
 * Frames.Step and Frames.Run given mouse clicks, keys or held arrows, then checks objects, texts
 * and printed audio lines. OpenShop leaves the round's first frame to the test, so each shop test
 * calls Frames.Step once before it looks at the set-up or moves. Heard is called right before an
 * action to drop older lines, so the next call returns only what that action printed. GameTest's
 * Dispose then fails any test during which a script threw.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// One test for each job of the design, played through the example's scenes as a player would.
/// </summary>
public class JobTests : GameTest
{
    [Fact]
    public void TitleClickShowsTheCharacterAndPlaysTheStartTransition()
    {
        Frames.LoadScene("IntroScene");
        Intro intro = Find<Intro>();
        // One plain frame runs the scene's first updates, so the title is checked in its opening
        // state and not as the objects were built.
        Frames.Step();
        Assert.True(intro.titlePic.gameObject.activeSelf);
        Assert.False(intro.charPic.gameObject.activeSelf);
        // Drops the audio printed while the scene opened, so the assertion after the click sees
        // exactly the two lines the click played.
        Heard();

        Frames.Step(mouse: true);

        Assert.False(intro.titlePic.gameObject.activeSelf);
        Assert.True(intro.charPic.gameObject.activeSelf);
        Assert.Equal(new[] { "[audio] Effects: Validate", "[audio] Music: Character Introduction in 0.5 s" }, Heard());
    }

    [Fact]
    public void DialogueTypesEachSentenceOnAClickThenLoadsTheShop()
    {
        Frames.LoadScene("IntroScene");
        Frames.Step(mouse: true);
        Sc_GameManager gameManager = Find<Sc_GameManager>();
        Sc_shakeScript shake = gameManager.go_grandma.GetComponent<Sc_shakeScript>();
        Text sentence = Find<Sc_dialogManager>().dialogText;
        string[] sentences = Find<Sc_dialogTrigger>().dialogue.sentences;

        // After 2.5 s grandma's x must lie between 5.6 and 5.8, and the dialogue box must still be
        // hidden until the next click opens it.
        Frames.Run(2.5f);
        Assert.InRange(gameManager.go_grandma.transform.position.x, 5.6f, 5.8f);
        Assert.False(gameManager.go_dialogBox.activeSelf);

        Frames.Step(mouse: true);
        Assert.True(gameManager.go_dialogBox.activeSelf);
        Assert.Equal(sentences[0].Substring(0, 1), sentence.text);
        // The click frame shows one character, and 0.2 s more brings six; while typing, the shake
        // state is st_talk, and once the sentence is complete it is back to st_normal.
        Frames.Run(0.2f);
        Assert.Equal(sentences[0].Substring(0, 6), sentence.text);
        Assert.Equal(Sc_shakeScript.GameState.st_talk, shake.currentGameState);
        // A click while the sentence types is ignored.
        Frames.Step(mouse: true);
        // Three seconds is enough to finish any sentence, so the click made while typing counts as
        // ignored only because the text ends as sentences[0] rather than the next sentence.
        Frames.Run(3);
        Assert.Equal(sentences[0], sentence.text);
        Assert.Equal(Sc_shakeScript.GameState.st_normal, shake.currentGameState);

        // Each later sentence takes one click and up to 3 s of typing; the scene is still
        // IntroScene after the last one, and only the click after it loads MainScene.
        foreach (string next in sentences.Skip(1))
        {
            Frames.Step(mouse: true);
            Frames.Run(3);
            Assert.Equal(next, sentence.text);
        }
        Assert.Equal("IntroScene", SceneManager.GetActiveScene().name);
        Frames.Step(mouse: true);
        Assert.Equal("MainScene", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void RoundSetUpPlacesCustomerMapItemsPlayerAndShoppers()
    {
        // With no character set, the round chooses its own customer, which the assertions below
        // expect to be Grandma Rose.
        GlobalContainer.INSTANCE.Character = null;
        OpenShop(3);
        Frames.Step();

        CharacterModel customer = GlobalContainer.INSTANCE.Character;
        Assert.Equal("Grandma Rose", customer.name);
        Transform shown = Find<CharacterList>().transform.GetChild(0);
        Assert.Equal(customer.name, shown.name);
        Assert.Same(customer.sprite, shown.GetComponent<SpriteRenderer>().sprite);

        Map map = Find<Map>();
        // The map object must hold 16 * 10 = 160 children, and each of its 18 inventory points an
        // item with a valid model whose sprite is also the one drawn.
        Assert.Equal(16 * 10, map.transform.childCount);
        Assert.Equal(18, map.GetInventoryPoints().Length);
        foreach (Vector2Int shelf in map.GetInventoryPoints())
        {
            Item item = Find<GameManager>().GetItemByPosition(shelf);
            Assert.True(item.model.IsValid());
            Assert.Same(item.model.sprite, item.GetComponent<SpriteRenderer>().sprite);
        }
        Assert.Equal(map.GetEntryPoints()[0], Find<Player>().position);
        Assert.Equal(3, Find<AIWrangler>().activeAis.Count);
        Assert.Contains("[audio] Music: Normal BGM in 1.5 s", Heard());

        // One second into the default round the timer must read 01:58, so the round starts with
        // between 119 and 120 s on the clock.
        Frames.Run(1);
        Transform timer = Find<GTimer>().transform;
        Assert.Equal("01", TextOf(timer, "Mins"));
        Assert.Equal("58", TextOf(timer, "Secs"));
    }

    [Fact]
    public void ArrowsMoveThePlayerOneCellPerStepUntilSomethingBlocks()
    {
        OpenShop(0);
        Frames.Step();
        Player player = Find<Player>();
        Animator animator = player.GetComponent<Animator>();
        // (2, 0) is the map's first entry point, where round set-up puts the player.
        Assert.Equal(new Vector2Int(2, 0), player.position);

        // Up from the entrance: two cells, then the shelf at (2, 3) blocks.
        List<int> moveFrames = new List<int>();
        Vector2Int last = player.position;
        // Sixty frames of Up allow far more moves than happen; only (2, 1) and (2, 2) are free
        // before the shelf, so the player must stop after exactly two moves.
        for (int frame = 0; frame < 60; frame++)
        {
            Frames.Step(Up);
            if (player.position != last)
            {
                Assert.Equal(last + Vector2Int.up, player.position);
                moveFrames.Add(frame);
                last = player.position;
            }
        }
        Assert.Equal(new Vector2Int(2, 2), player.position);
        Assert.Equal(2, moveFrames.Count);
        // Two moves 12 or 13 frames apart fix how long one step takes; at whole frames the gap can
        // round either way, hence the range.
        Assert.InRange(moveFrames[1] - moveFrames[0], 12, 13);
        Assert.Equal(1, animator.GetFloat("Vertical"));

        // Left: one cell, then the wall.
        Frames.Run(1, Left);
        // One second of Left is far more than one step; the player stops at (1, 2) because (0, 2)
        // is wall, and the animator now faces left with no vertical part.
        Assert.Equal(new Vector2Int(1, 2), player.position);
        Assert.Equal(-1, animator.GetFloat("Horizontal"));
        Assert.Equal(0, animator.GetFloat("Vertical"));

        // With no arrow held for 3 s the speed must drop to 0, and the camera must sit within 0.05
        // of the player's cell (1, 2).
        Frames.Run(3);
        Assert.Equal(0, animator.GetFloat("Speed"));
        Transform cam = Find<PlayerCam>().transform;
        Assert.InRange(cam.position.x, 0.95f, 1.05f);
        Assert.InRange(cam.position.y, 1.95f, 2.05f);
    }

    [Fact]
    public void SpaceBuysTheItemInFrontWhenTheBudgetAllows()
    {
        GameManager gameManager = OpenShop(0);
        Frames.Step();
        GlobalContainer.ShoppingCart cart = GlobalContainer.INSTANCE.Cart;
        Item a = gameManager.GetItemByPosition(new Vector2Int(2, 3));
        Item b = gameManager.GetItemByPosition(new Vector2Int(3, 3));
        Item c = gameManager.GetItemByPosition(new Vector2Int(5, 5));
        // Budget left is one less than a, b and c together: after a and b, c.cost - 1 remains, so
        // a and b can be bought and c cannot.
        Customer(a.model.cost + b.model.cost + c.model.cost - 1);
        int before = cart.GetItems().Length;
        ItemPopup popup = Find<ItemPopup>();

        // Two cells up from the entrance (2, 0) puts the player at (2, 2), facing the shelf at (2,
        // 3) that holds a; the next frame opens the popup.
        Walk(Up, 2);
        Frames.Step();
        Assert.True(popup.popupPanel.activeSelf);
        Assert.Equal(a.model.name, popup.nameText.text);
        Assert.Equal(a.model.cost + "€", popup.priceText.text);
        Heard();
        Frames.Step(key: KeyCode.Space);
        Assert.True(a.bought);
        Assert.Same(a.model, cart.GetItems().Last());
        Assert.Equal(new[] { "[audio] Effects: Buy Item" }, Heard());
        Frames.Step();
        Assert.False(popup.popupPanel.activeSelf);

        // Right reaches (3, 2); Up is then blocked by the shelf at (3, 3), so Walk holds the arrow
        // for its full 30 frames and leaves the player facing b.
        Walk(Right);
        Walk(Up);
        Frames.Step(key: KeyCode.Space);
        Assert.True(b.bought);
        Assert.Equal(before + 2, cart.GetItems().Length);

        // Over the budget left, Space buys nothing.
        Walk(Right);
        // The route ends facing the shelf at (5, 5), where c is; the popup showing c's name proves
        // the player is in front of it.
        Walk(Up, 3);
        Walk(Right);
        Assert.Equal(c.model.name, popup.nameText.text);
        Heard();
        Frames.Step(key: KeyCode.Space);
        Assert.False(c.bought);
        Assert.Equal(before + 2, cart.GetItems().Length);
        Assert.Empty(Heard());

        // An item a shopper inspects shows no popup.
        Assert.True(c.LockItem());
        Frames.Step();
        Assert.False(popup.popupPanel.activeSelf);
    }

    [Fact]
    public void CartViewShowsTheWalletAndARowForEachItemBought()
    {
        GameManager gameManager = OpenShop(0);
        Frames.Step();
        // Budget 1000 over what the shared cart already holds, so both purchases below fit.
        CharacterModel customer = Customer(1000);
        ShoppingCart view = Find<ShoppingCart>();
        // A second lets the view settle, so rowsBefore counts rows already in the cart and the two
        // new rows can be told apart.
        Frames.Run(1);
        int rowsBefore = view.transform.childCount;

        Walk(Up, 2);
        Frames.Step(key: KeyCode.Space);
        Walk(Right);
        Walk(Up);
        Frames.Step(key: KeyCode.Space);
        // Two plain frames for the view to take in the second purchase before the wallet and rows
        // are checked.
        Frames.Step();
        Frames.Step();

        int total = GlobalContainer.INSTANCE.Cart.GetTotalCost();
        Assert.Equal(customer.budget - total + "€", view.walletText.text);
        Assert.Equal(rowsBefore + 2, view.transform.childCount);
        RectTransform newest = (RectTransform)view.transform.GetChild(rowsBefore + 1);
        // The newest row starts below 10 and, after the 2 s run, must stand at 10, which is 45 -
        // 35 * 1; the rows thus slide into a column 35 apart.
        Assert.True(newest.anchoredPosition.y < 10);

        Frames.Run(2);
        Item[] bought = { gameManager.GetItemByPosition(new Vector2Int(2, 3)), gameManager.GetItemByPosition(new Vector2Int(3, 3)) };
        for (int i = 0; i < 2; i++)
        {
            Transform row = view.transform.GetChild(rowsBefore + i);
            Assert.Equal("CartItem: " + bought[i].model.name, row.name);
            Assert.Same(bought[i].model.sprite, row.Find("Icon").GetComponent<Image>().sprite);
            Assert.Equal(bought[i].model.name, TextOf(row, "Name"));
            Assert.Equal(bought[i].model.cost + "€", TextOf(row, "Price"));
            Assert.Equal(45 - 35 * i, ((RectTransform)row).anchoredPosition.y);
        }
    }

    [Fact]
    public void ShoppersInspectItemsThenLeaveAndNewOnesComeIn()
    {
        GameManager gameManager = OpenShop(3);
        Frames.Step();
        AIWrangler wrangler = Find<AIWrangler>();
        List<ShopperAI> first = new List<ShopperAI>(wrangler.activeAis);
        bool inspected = false;
        bool leaving = false;

        // Runs until one of the first three shoppers is no longer active, for at most 3000 frames;
        // the two flags record whether any item was locked or any shopper left on any frame on the
        // way.
        for (int frame = 0; frame < 3000 && wrangler.activeAis.Intersect(first).Count() == 3; frame++)
        {
            Frames.Step();
            inspected |= gameManager.GetItems().Any(item => item.locked);
            leaving |= wrangler.activeAis.Any(ai => ai.currentState == ShopperAI.State.LEAVING);
        }
        Assert.True(inspected);
        Assert.True(leaving);
        ShopperAI gone = first.Except(wrangler.activeAis).Single();
        // The shopper that went must have last stood on an exit cell, and the map must no longer
        // hold it there.
        Assert.Contains(gone.position, Find<Map>().GetExitPoints());
        Assert.NotSame(gone, Find<Map>().GetEntity(gone.position));

        // Within 2 s a new shopper brings the count back to three and starts out SHOPPING.
        Frames.Run(2);
        Assert.Equal(3, wrangler.activeAis.Count);
        ShopperAI newcomer = wrangler.activeAis.Except(first).First();
        Assert.Equal(ShopperAI.State.SHOPPING, newcomer.currentState);
    }

    [Fact]
    public void TimerCountsDownHurriesUnderAMinuteAndStopsAtZero()
    {
        // At 60.5 s the first frame leaves just over a minute: the timer must read 01:00 with 479
        // or 480 ms, and no hurry sound yet.
        OpenShop(0).roundTime = 60.5f;
        Frames.Step();
        Transform timer = Find<GTimer>().transform;
        Assert.Equal("01", TextOf(timer, "Mins"));
        Assert.Equal("00", TextOf(timer, "Secs"));
        Assert.InRange(int.Parse(TextOf(timer, "Msecs")), 479, 480);
        Assert.DoesNotContain("[audio] Effects: Speed Up", Heard());

        // 0.6 s more takes the clock under a minute, to 00:59, where the pressure music must
        // start.
        Frames.Run(0.6f);
        Assert.Equal("00", TextOf(timer, "Mins"));
        Assert.Equal("59", TextOf(timer, "Secs"));
        Assert.Contains("[audio] Transition: Pressure BGM in 0.75 s", Heard());

        // Sixty seconds more is well past zero; every field must rest at zero, and Speed Up must
        // not play along the way.
        Frames.Run(60);
        Assert.Equal(new[] { "00", "00", "000" }, new[] { TextOf(timer, "Mins"), TextOf(timer, "Secs"), TextOf(timer, "Msecs") });
        Assert.DoesNotContain("[audio] Effects: Speed Up", Heard());
    }

    [Fact]
    public void ReachingTheExitEndsTheRoundWellAndShowsTheResult()
    {
        GameManager gameManager = OpenShop(0);
        Frames.Step();
        Item a = gameManager.GetItemByPosition(new Vector2Int(2, 3));
        // Two bonus items: a's own name, which gets bought, and one the test expects no shelf to
        // carry; the last actual value shown below is 1, the bonus items met.
        CharacterModel customer = Customer(1000, a.model.name, "Nothing Sold Here");
        Walk(Up, 2);
        Frames.Step(key: KeyCode.Space);
        // The scores are taken right after the purchase, before the walk, and must match what the
        // result panel shows.
        GlobalContainer.TotalScores scores = GlobalContainer.INSTANCE.Cart.CalculateTotalScores();
        Heard();

        // From (2, 2), ten cells right to (12, 2) and two down reach the exit at (12, 0); two
        // plain frames then let the round end and the panel open.
        Walk(Right, 10);
        Walk(Down, 2);
        Frames.Step();
        Frames.Step();

        ResultPanelPopup result = Find<ResultPanelPopup>();
        Assert.True(result.panel.activeSelf);
        Assert.Equal("Tester", result.charNameText.text);
        Assert.Equal("I wanted\n1\n2\n3\n4\n5", result.requiredValues.text);
        Assert.Equal("You got met\n" + scores.utility + "\n" + scores.coziness + "\n" + scores.luxury + "\n"
            + scores.storageCapacity + "\n" + scores.hiTech + "\n1", result.actualValues.text);
        ScoreEvaluator evaluator = result.panel.GetComponent<ScoreEvaluator>();
        Assert.True(evaluator.finalScore > 0);
        // The shown final score must equal a fresh Evaluate of the same customer and cart scores.
        Assert.Equal(evaluator.Evaluate(customer, scores), evaluator.finalScore);
        Assert.Equal(new[] { "[audio] Effects: Leave Shop", "[audio] Music: stop", "[audio] Music: Good End - Home in 1.5 s" }, Heard());

        // Once the round is over, the timer stops and arrows no longer move: Msecs is unchanged
        // after a second of Up and the player stays on the exit cell.
        string msecs = TextOf(Find<GTimer>().transform, "Msecs");
        Frames.Run(1, Up);
        Assert.Equal(msecs, TextOf(Find<GTimer>().transform, "Msecs"));
        Assert.Equal(new Vector2Int(12, 0), Find<Player>().position);
    }

    [Fact]
    public void RunningOutOfTimeEndsTheRoundBadly()
    {
        // A round of 1 s must end within the 1.1 s run, with the bad ending's music.
        OpenShop(0).roundTime = 1;
        Frames.Step();
        Frames.Run(1.1f);

        Assert.True(Find<ResultPanelPopup>().panel.activeSelf);
        Assert.Contains("[audio] Music: Bad End - Game Over in 1.5 s", Heard());
        // The ended round ignores Up, so the player stays at the entrance (2, 0).
        Frames.Run(1, Up);
        Assert.Equal(new Vector2Int(2, 0), Find<Player>().position);
    }
}
