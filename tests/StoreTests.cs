/*
 * Plays whole rounds and menu actions through the example's scenes with the Player helper, which
 * taps named UI actions, swipes and waits, then checks what the windows show. Lose ends a round by
 * broadcasting KILL_PLAYER and polls for the window tagged GameResultWindow; PlayAndLose first
 * starts the round from the menu. Canvas and RibbonText look up children by path. Every test
 * resets state, boots to the menu and ends by checking Host.Errors.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The timed best, then, through the
/// example's scenes: the result window's gifts, the store, the dialogs and the demo slash.</summary>
public class StoreTests
{
    // A round from the menu (PlayGame or PlayGameTimeBased), ended by Lose.
    static Transform PlayAndLose(string mode)
    {
        Player.Tap(mode);
        // A 1.5 s wait is long enough in these tests for the round to be under way before it is
        // ended.
        Player.Wait(1.5f);
        return Lose();
    }

    // Ends the round through the game's own KILL_PLAYER; waits for the result window and its
    // ribbons.
    static Transform Lose()
    {
        GlobalEventManager.Broadcast(GlobalEvent.KILL_PLAYER);
        // Waits up to 100 steps of 0.1 s, 10 s in all, for the window to appear, then 0.6 s more
        // for its ribbons to settle. If the window never shows, the lookup below finds nothing and
        // the test fails there.
        for (int i = 0; i < 100 && GameObject.FindGameObjectWithTag("GameResultWindow") == null; i++) Player.Wait(0.1f);
        Player.Wait(0.6f);
        return GameObject.FindGameObjectWithTag("GameResultWindow").transform;
    }

    /// <summary>
    /// FindChild takes a slash-separated path below Setup.canvas, so it also reaches children that
    /// are inactive.
    /// </summary>
    static Transform Canvas(string path) { return Setup.canvas.transform.FindChild(path); }

    static string RibbonText(Transform window, string ribbon)
    {
        // For example, "RedRibbon" reads the text at "RedRibbon/MainImage/Text".
        return window.FindChild(ribbon + "/MainImage/Text").GetComponent<Text>().text;
    }

    [Fact]
    public void TimedBestIsReadAtTheStartAndALowerScoreLeavesIt()
    {
        Game.Reset();
        UnityEngine.Random.InitState(3);
        PlayerPrefs.SetInt(GameConstants.HIGH_SCORE1_STRING, 30);
        Game.BootToMenu();
        var sent = new List<(int score, int best)>();
        GlobalEventManager.AddListener<int, int>(GlobalEvent.SCORE_RESULT_SENT, (s, b) => sent.Add((s, b)));

        Player.Tap("PlayGameTimeBased");
        Player.Wait(1.5f);
        // The first report, (0, 30), shows that the timed best was read from HIGH_SCORE1_STRING
        // when the round began.
        Assert.Equal((0, 30), sent[0]);
        // Swipes a horizontal line at y = -2 every 0.3 s, at most 40 times, until a score above
        // zero is reported.
        for (int i = 0; i < 40 && sent[sent.Count - 1].score == 0; i++)
        {
            Player.Swipe(-6, -2, 6, -2);
            Player.Wait(0.3f);
        }
        int score = sent[sent.Count - 1].score;
        // The score must stay below 30 for this test to show that a lower score leaves the best
        // alone.
        Assert.InRange(score, 1, 29);
        Assert.Equal(30, sent[sent.Count - 1].best);

        Transform window = Lose();
        Assert.Equal("Score: " + score + " Best score: 30", RibbonText(window, "RedRibbon"));
        Assert.Equal(30, PlayerPrefs.GetInt(GameConstants.HIGH_SCORE1_STRING));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void FreeGoldGiftTopsGoldUpToAHundredSpreadsCoinsThenOffersAPrize()
    {
        Game.Reset();
        PlayerPrefs.SetInt("GOLD_NUMBER", 40);
        Game.BootToMenu();
        Transform window = PlayAndLose("PlayGame");
        // With 40 gold stored, the blue ribbon offers the free gold gift.
        Assert.True(window.FindChild("BlueRibbon").gameObject.activeSelf);
        Assert.Equal("Free gift of gold coins", RibbonText(window, "BlueRibbon"));

        // Collecting raises the gold from 40 to 100, saves it, clears FIRST_TIME, hides the ribbon
        // and spawns coin objects.
        Player.Tap("CollectGift");
        Assert.Equal(100, PlayerManager.goldNumberStatic);
        Assert.Equal(100, PlayerPrefs.GetInt("GOLD_NUMBER"));
        Assert.False(PlayerManager.FIRST_TIME);
        Assert.False(window.FindChild("BlueRibbon").gameObject.activeSelf);
        PhysicsItem coin = UnityEngine.Object.FindObjectOfType<PhysicsItem>();
        Assert.NotNull(coin);
        Player.Wait(0.1f);
        // 0.1 s later a coin's Rigidbody2D has a negative y velocity, so the coin is falling.
        Assert.True(coin.GetComponent<Rigidbody2D>().velocity.y < 0);

        Player.Wait(0.6f);
        // 0.7 s after collecting, the ribbon comes back, now offering a prize.
        Assert.True(window.FindChild("BlueRibbon").gameObject.activeSelf);
        Assert.Equal("Win a prize", RibbonText(window, "BlueRibbon"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void PrizeSpendsAHundredGoldOnALockedItemAndNamesIt()
    {
        Game.Reset();
        UnityEngine.Random.InitState(1);
        PlayerPrefs.SetInt("GOLD_NUMBER", 150);
        // With FIRST_TIME stored and 150 gold, the result window offers a prize instead of the
        // gold gift, and Menus.collectionOperation reads 2.
        PlayerPrefs.SetString("FIRST_TIME", "FIRST_TIME");
        Game.BootToMenu();
        Transform window = PlayAndLose("PlayGame");
        Assert.Equal(2, Menus.collectionOperation);
        Assert.Equal("Win a prize", RibbonText(window, "BlueRibbon"));
        var ticks = new List<(int tick, int item)>();
        GlobalEventManager.AddListener<int, int>(GlobalEvent.TICK_VALUE_CHANGED, (t, v) => ticks.Add((t, v)));

        Player.Tap("CollectGift");
        // The prize spends 100 of the 150, leaving 50. Exactly one TICK_VALUE_CHANGED names the
        // won item in its second value.
        Assert.Equal(50, PlayerManager.goldNumberStatic);
        Assert.Single(ticks);
        int item = ticks[0].item;
        Transform gift = Canvas("GiftAnimation");
        Assert.True(gift.gameObject.activeSelf);
        // The item is checked against the unlock list of whichever kind the selection type says
        // was won.
        bool sword = UIActionManager.selectionType == SelectionType.SWORD;
        Assert.True(sword ? Setup.CheckUnlocked(item) : Setup.CheckUnlockedBackground(item));

        // The box's clip opens the won item's container through its animation events.
        Player.Wait(2f);
        // After 2 s the matching container is active, with a sprite set and with the name Setup
        // gives for that item.
        Transform container = gift.FindChild(sword ? "SwordGiftContainer" : "BackgroundGiftContainer");
        Assert.True(container.gameObject.activeSelf);
        Assert.NotNull(container.FindChild("ImageContainer").GetComponent<Image>().sprite);
        Assert.Equal(sword ? Setup.GetSwordName(item) : Setup.GetBackgroundName(item), container.FindChild("Text").GetComponent<Text>().text);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ChooserTabsReorderAndOnlyUnlockedItemsAreSelected()
    {
        Game.Reset();
        // Sword 2 and background 4 are unlocked through their PlayerPrefs keys before boot.
        PlayerPrefs.SetString(Setup.SWORD_2_INDEX, "true");
        PlayerPrefs.SetString(Setup.BACKGROUND_4_INDEX, "true");
        Game.BootToMenu();
        Player.Tap("ShowUIConfigurations");
        Transform chooser = GameObject.FindGameObjectWithTag("ChooserPanel").transform;
        Transform swords = chooser.FindChild("SwordsPanel"), backgrounds = chooser.FindChild("BackgroundsPanel");
        // Each tab moves its own panel after the other in sibling order, so that panel is drawn on
        // top.
        Player.Tap("ChangeToBladsTab");
        Assert.True(swords.GetSiblingIndex() > backgrounds.GetSiblingIndex());
        Player.Tap("ChangeToBackgroundsTab");
        Assert.True(backgrounds.GetSiblingIndex() > swords.GetSiblingIndex());

        List<SlashKit> before = Game.Trails();
        // Selecting sword 2 saves it and destroys every earlier trail; destroyed Unity objects
        // compare equal to null. It then creates five new trails, all named Sword3(Clone).
        Player.Tap("SwordSelectionChanged", 2);
        Assert.Equal(2, PlayerPrefs.GetInt("SWORD_SELECTION"));
        Assert.All(before, kit => Assert.True(kit == null));
        Assert.Equal(5, Game.Trails().Count);
        Assert.All(Game.Trails(), kit => Assert.Equal("Sword3(Clone)", kit.name));

        Player.Tap("BackgroundSelectionChanged", 4);
        Assert.Equal(4, PlayerPrefs.GetInt("BACKGROUND_SELECTION"));
        // Background 4 makes the texture loaded from BGBackgrounds/b5 the selected one.
        Assert.Same(Resources.Load("BGBackgrounds/b5"), Setup.selectedBackgroundTexture);

        Player.Tap("SwordSelectionChanged", 3);      // locked, and no gold to buy it
        Assert.Equal(2, PlayerPrefs.GetInt("SWORD_SELECTION"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void LockedSwordOpensThePurchaseWindowThatSpinsAndUnlocksOneForAHundredGold()
    {
        Game.Reset();
        // The stored gold is exactly the 100 that the item costs, so the purchase leaves 0.
        PlayerPrefs.SetInt("GOLD_NUMBER", 100);
        Game.BootToMenu();
        var bought = new List<(int item, int price)>();
        int spins = 0;
        GlobalEventManager.AddListener<int, int>(GlobalEvent.CONFIRM_PURCHASE_ITEM, (i, p) => bought.Add((i, p)));
        GlobalEventManager.AddListener(GlobalEvent.TICK_SELECTION, () => spins++);
        Player.Tap("ShowUIConfigurations");

        // Sword 3 is locked, and with enough gold the purchase window opens instead of the sword
        // being selected.
        Player.Tap("SwordSelectionChanged", 3);
        GameObject purchase = GameObject.FindGameObjectWithTag("PurchaseIndividualItem");
        Assert.NotNull(purchase);
        Text price = purchase.transform.FindChild("Container/ItemPriceText").GetComponent<Text>();
        Assert.Equal("This item will cost you 100 gold", price.text);
        RectTransform cancel = GameObject.FindGameObjectWithTag("CancelPurchaseButton").GetComponent<RectTransform>();
        Assert.Equal(new Vector2(-150, -240), cancel.anchoredPosition);     // its own place, beside the confirm button

        // Confirming starts a spin that fires TICK_SELECTION several times within 1 s.
        // CONFIRM_PURCHASE_ITEM arrives only between 1 s and 2.5 s after the confirm.
        Player.Tap("ConfirmPurchaseItem");
        Player.Wait(1f);
        Assert.True(spins > 1);
        Assert.Empty(bought);
        Player.Wait(1.5f);
        Assert.Single(bought);
        Assert.Equal(100, bought[0].price);
        Assert.True(Setup.CheckUnlocked(bought[0].item));
        Assert.Equal(0, PlayerManager.goldNumberStatic);
        // After the spin, the price text becomes a pointer to the store and no object tagged
        // PurchaseButton is left.
        Assert.Equal("You will find your item in the store", price.text);
        Assert.True(cancel.gameObject.activeInHierarchy);                    // the window can still be closed
        Assert.Null(GameObject.FindGameObjectWithTag("PurchaseButton"));

        // Out of gold now: a locked background shows the not-enough-gold panel instead.
        Player.Tap("CloseIndividualPurchaseWindow");
        Player.Tap("BackgroundSelectionChanged", 5);
        Assert.Null(GameObject.FindGameObjectWithTag("PurchaseIndividualItem"));
        Assert.NotNull(GameObject.FindGameObjectWithTag("DontHaveEnoughGold"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void CreditsDialogShowsAndHides()
    {
        Game.Reset();
        Game.BootToMenu();
        // The dialog is reached by path because it starts inactive, and tag lookups do not find
        // inactive objects.
        GameObject credits = Canvas("CreditsDialog").gameObject;
        Assert.False(credits.activeSelf);
        Player.Tap("ShowCreditsDialog");
        Assert.True(credits.activeSelf);
        Player.Tap("HideCreditsDialog");
        Assert.False(credits.activeSelf);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ShareReachesTheAndroidActivityWithTheMessageAndTheLink()
    {
        Game.Reset();
        Game.BootToMenu();
        TextWriter console = Console.Out;
        var output = new StringWriter();
        // The Android share call shows up as a console line, so output is captured around the tap
        // and restored in finally.
        Console.SetOut(output);
        try { Player.Tap("ShareApplication"); }
        finally { Console.SetOut(console); }
        Assert.Contains("Android com.unity3d.player.UnityPlayer.currentActivity.shareText(Share candy slice with your friends, https://go.onelink.me/YOUR_ONELINK_ID?pid=ingamereferral)", output.ToString());
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void AfterASwordGiftMoverWalksMyFileWithTheNewSword()
    {
        Game.Reset();
        PlayerPrefs.SetInt("GOLD_NUMBER", 100);
        Game.BootToMenu();
        int chosen = 0;
        GlobalEventManager.AddListener(GlobalEvent.SWORD_CHOOSEN, () => chosen++);
        Player.Tap("ShowUIConfigurations");
        Player.Tap("SwordSelectionChanged", 1);
        // Sword 1 is bought with the 100 gold. Frames then run, at most 300 of them, until
        // SWORD_CHOOSEN fires.
        Player.Tap("ConfirmPurchaseItem");
        for (int i = 0; i < 300 && chosen == 0; i++) Host.Frame();
        Assert.Equal(1, chosen);

        List<Vector3> path = Mover.pathPoints;
        // The path holds one point for each line of Resources/MyFile.txt in the test output
        // folder.
        Assert.Equal(File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources/MyFile.txt")).Length, path.Count);
        SlashKit kit = Mover.slashKit;
        Assert.Contains(kit, Game.Trails());
        EdgeCollider2D edge = kit.GetComponent<EdgeCollider2D>();
        Transform mover = Canvas("Mover");
        var walked = new List<Vector3> { mover.position };
        int mostPoints = 0;
        // Over 30 frames, the loop records each new Mover position. While the sword's edge
        // collider is enabled, it also tracks the collider's largest point count and requires
        // every collider point to lie on the path.
        for (int i = 0; i < 30; i++)
        {
            Host.Frame();
            if (mover.position != walked[walked.Count - 1]) walked.Add(mover.position);
            if (edge.enabled)
            {
                mostPoints = Math.Max(mostPoints, edge.points.Length);
                foreach (Vector2 p in edge.points) Assert.Contains((Vector3)p, path);
            }
        }
        // The recorded positions, starting from where the Mover stood before the loop, equal the
        // path without its first point, in order.
        Assert.Equal(path.GetRange(1, path.Count - 1), walked);
        Assert.True(mostPoints >= 2);
        Assert.False(edge.enabled);         // cleared at the end of the walk
        Assert.Empty(Host.Errors);
    }
}
