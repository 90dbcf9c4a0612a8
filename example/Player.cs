// The Unity player's part: the scenes of the build list and the Resources folder, built as blank
// placeholder objects (no art) that carry the game's scripts, and the input a player gives:
// waiting, tapping a button, swiping, and looking at the screen.
using System;
using System.Reflection;
using System.Text;
using SeventyOneSquared;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Player
{
    static readonly string[] Clips =
    {
        "MenuLoop", "GameLoop", "End Game", "slice_apple", "slice_banana", "slice_bomb", "slice_kiwifriut",
        "slice_pear", "slice_strawberry", "slice_tomato", "slice_watermelon", "TickSound2", "pinata1", "pinata2",
        "pinata3", "bomb3", "loselife", "Collected-Gift", "Collect-Coin", "Coins", "Box shaking", "box-open",
    };

    /// <summary>Fills the host's build list, the scene builders and the Resources assets.</summary>
    public static void Load()
    {
        Host.BuildList.Clear();
        Host.BuildList.AddRange(new[] { GameConstants.LEVEL_0, GameConstants.LEVEL_1, GameConstants.LEVEL_2 });
        Host.Scenes[GameConstants.LEVEL_0] = MainEntry;
        Host.Scenes[GameConstants.LEVEL_1] = () => MakeCamera();
        Host.Scenes[GameConstants.LEVEL_2] = SliceScene;
        Host.BuildingAssets = true;
        try { BuildResources(); }
        finally { Host.BuildingAssets = false; }
    }

    // ---- scenes ----

    static void MainEntry()
    {
        MakeCamera();
        Make("DontDestroy", null, typeof(DontDestroy)).tag = "DontDestroy";     // keeps the sword trails
        GameObject canvas = Ui(null, "Canvas", typeof(Canvas), typeof(UIActionManager), typeof(SoundManager));
        Transform c = canvas.transform;
        Ui(c, "Mover", typeof(Mover));

        // The menu: the two play items with their split halves, gold, sound icons and the store.
        Transform landing = Tagged(c, "LandingPageContainer").transform;
        foreach (string mode in new[] { "Classic", "Time" })
        {
            Tagged(landing, mode + "GameButton");
            Tagged(landing, mode + "Based1", typeof(Rigidbody2D));
            Tagged(landing, mode + "Based2", typeof(Rigidbody2D));
        }
        Tagged(landing, "GoldTextValue", typeof(Text));
        Tagged(landing, "SoundOn");
        Tagged(landing, "SoundOff");
        Tagged(landing, "PlayVideoButton");
        Transform chooser = Tagged(landing, "ChooserPanel").transform;
        Transform swords = Tagged(chooser, "SwordsPanel").transform;
        for (int i = 0; i < 6; i++) Tile(swords, "Sword" + i, false).AddComponent<SwordSelectionScript>().swordIndex = i;
        Transform backgrounds = Tagged(chooser, "BackgroundsPanel").transform;
        for (int i = 0; i < 9; i++) Tile(backgrounds, "Background" + i, true).AddComponent<BackgroundSelection>().backgroundIndex = i;

        // The play screen: pause, lives, clock, score, gold and the result window.
        Transform game = Ui(c, "MainGamePlayPanel").transform;
        foreach (string panel in new[] { "PauseMenu", "PausedPanel", "GameLostPanel", "GameOverPanel" }) Ui(game, panel);
        Transform lives = Ui(game, "LifesPanel").transform;
        for (int i = 1; i <= 3; i++) Ui(lives, "LifeFull" + i);
        Ui(Ui(game, "TimerPanel").transform, "TimerLabel", typeof(Text));
        Tagged(game, "InGameScoreLabel", typeof(Text));
        Tagged(game, "InGameGoldTextValue", typeof(Text));
        Tagged(game, "InternalGoldImage");
        Ui(game, "Plus1", typeof(Animator));
        Transform result = Tagged(game, "GameResultWindow").transform;
        Ui(result, "GreenRibbon", typeof(Animator));
        foreach (string ribbon in new[] { "RedRibbon", "BlueRibbon" })
            Ui(Ui(Ui(result, ribbon).transform, "MainImage").transform, "Text", typeof(Text));
        Ui(result, "Container");

        // Pop-ups that open over either screen.
        GameObject purchase = Tagged(c, "PurchaseIndividualItem");
        Transform container = Ui(purchase.transform, "Container").transform;
        foreach (string kind in new[] { "Blad", "Background" })
        {
            Transform display = Ui(container, kind == "Blad" ? "DisplayItem" : "DisplayItemBackground").transform;
            Ui(display, "Rebon");
            Ui(display, kind + "ItemPanel", typeof(Image));
        }
        Ui(container, "ItemPriceText", typeof(Text));
        purchase.AddComponent<IndividualItemPurchaseDialog>();
        foreach (string tag in new[] { "PurchaseButton", "CancelPurchaseButton", "DontHaveEnoughGold", "CloseDontHave" })
            Tagged(c, tag);
        // The purchase window's buttons side by side.
        c.FindChild("PurchaseButton").GetComponent<RectTransform>().anchoredPosition = new Vector2(150, -240);
        c.FindChild("CancelPurchaseButton").GetComponent<RectTransform>().anchoredPosition = new Vector2(-150, -240);
        Ui(Ui(Tagged(c, "WatchVideoDialog").transform, "Container").transform, "GoldValue", typeof(Text));
        Tagged(c, "CloseWatchVideoDialog");
        Tagged(c, "CreditsDialog");
        GameObject gift = Tagged(c, "GiftAnimation");
        foreach (string box in new[] { "BackgroundGiftContainer", "SwordGiftContainer" })
        {
            Transform t = Tagged(gift.transform, box).transform;
            Ui(t, "Text", typeof(Text));
            Ui(t, "ImageContainer", typeof(Image));
        }
        // The box's clip: blank, with the animation events that GiftAnimationScript is written for.
        gift.AddComponent<Animator>().events.AddRange(new[] { (0.1f, "PlayBoxShakingSound"),
            (0.8f, "PlayBoxOpened"), (1.0f, "PlayInternalAnimation"), (2.0f, "AnimationFinished") });
        gift.AddComponent<GiftAnimationScript>();

        canvas.AddComponent<Setup>();       // last: its Awake looks up everything above
    }

    static void SliceScene()
    {
        MakeCamera(typeof(CandyGenerator), typeof(CameraShake));
        Make("Background", null, typeof(SpriteRenderer), typeof(BackgroundResource));
    }

    static GameObject MakeCamera(params Type[] scripts)
    {
        GameObject cam = Make("Main Camera", null, typeof(Camera));
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(0, 0, -10);
        foreach (Type script in scripts) cam.AddComponent(script);
        return cam;
    }

    // A store tile: the marks that SwordSelectionScript and BackgroundSelection look up.
    static GameObject Tile(Transform parent, string name, bool border)
    {
        Transform tile = Ui(parent, name).transform;
        Ui(tile, "CurrentImage");
        Ui(Ui(tile, "GoldImage").transform, "Text", typeof(Text));
        Ui(tile, "Unknown");
        Ui(tile, "NameLabel", typeof(Text));
        if (border) Ui(tile, "Border", typeof(Image));
        return tile.gameObject;
    }

    static GameObject Make(string name, Transform parent, params Type[] components)
    {
        var go = new GameObject(name, components);
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    // A UI object: its transform is a RectTransform.
    static GameObject Ui(Transform parent, string name, params Type[] components)
    {
        var types = new Type[components.Length + 1];
        types[0] = typeof(RectTransform);
        components.CopyTo(types, 1);
        return Make(name, parent, types);
    }

    // A UI object that the scripts find by its tag; it is named after the tag.
    static GameObject Tagged(Transform parent, string tag, params Type[] components)
    {
        GameObject go = Ui(parent, tag, components);
        go.tag = tag;
        return go;
    }

    // ---- Resources ----

    static void BuildResources()
    {
        for (int i = 1; i <= 20; i++)
        {
            GameObject candy = Candy("candy" + i, typeof(CandyObject));
            candy.GetComponent<CandyObject>().powerUpType =
                i == 17 ? GameConstants.POWERUPS_ENUM.gold
                : i == 18 ? GameConstants.POWERUPS_ENUM.extraTime
                : i == 19 ? GameConstants.POWERUPS_ENUM.extraLife
                : GameConstants.POWERUPS_ENUM.none;
            Halves(candy);
            Child(candy, "SliceEffect1");
            Child(candy, "SliceEffect2");
        }
        Candy("bomb", typeof(BombScript));
        Horse();
        for (int id = 1; id <= 21; id++)
            for (int n = 1; n <= 2; n++) Asset("CandySplashes/S" + id + "_" + n, typeof(SpriteRenderer), typeof(FadeOut));
        for (int i = 1; i <= 6; i++) Asset("Prefabs/Swords/Sword" + i, typeof(EdgeCollider2D), typeof(SlashKit)).layer = GameConstants.LAYER_SWORD;

        foreach (string p in new[] { "pinata", "Bomb", "ItemSelect" }) Asset("Prefabs/Particles/" + p, typeof(PDUnity));
        foreach ((string color, int count) in new[] { ("Blue", 4), ("Brown", 1), ("Green", 3), ("Orange", 3), ("Pink", 3), ("Red", 1) })
            for (int i = 1; i <= count; i++) Asset("Prefabs/Particles/" + color + "Particles/" + i, typeof(PDUnity));
        var piece = new GameObject("Piece", typeof(SpriteRenderer));
        for (int i = 1; i <= 8; i++)
            Child(Asset("Prefabs/Particles/GeneralParticle/" + i), "GameObject", typeof(RandomeParticles))
                .GetComponent<RandomeParticles>().toCreateFrom = piece;

        var coin = new GameObject("Coin", typeof(Rigidbody2D), typeof(PhysicsItem));
        Asset("CoinsGenerator", typeof(PhysicsGenerator)).GetComponent<PhysicsGenerator>().prefabToCreateFrom = coin;
        Asset("GoldItemCounter", typeof(RectTransform), typeof(PointInCanvas));
        foreach (GameConstants.COMBOS_ENUM combo in Enum.GetValues(typeof(GameConstants.COMBOS_ENUM)))
            Asset("Prefabs/combos/" + combo, typeof(SpriteRenderer), typeof(Combo)).GetComponent<Combo>().comboType = combo;
        Asset("FaultShakePrefab", typeof(FaltScript));

        for (int i = 1; i <= 9; i++)
        {
            Texture("BGBackgrounds/" + i);
            Texture("BGBackgrounds/b" + i);
        }
        for (int i = 0; i <= 6; i++) Texture("BladsBGs/" + i);
        Texture("Questions/BladQuestion");
        Texture("Questions/BackgroundQuestion");
        foreach (string clip in Clips) Host.Assets["sounds/" + clip] = new AudioClip { name = clip };
    }

    // A candy or the bomb: tag Candy on the candies' layer, a body and a circle to slice.
    static GameObject Candy(string name, Type script)
    {
        GameObject candy = Asset(name, typeof(SpriteRenderer), typeof(Rigidbody2D), typeof(CircleCollider2D), script);
        candy.tag = GameConstants.LAYER_CANDIES_STRING;
        candy.layer = GameConstants.LAYER_CANDIES;
        return candy;
    }

    // The two halves a sliced item falls apart into: still (kinematic) until the slice pushes them.
    static void Halves(GameObject item)
    {
        for (int k = 1; k <= 2; k++)
        {
            GameObject half = Child(item, "Half" + k, typeof(SpriteRenderer), typeof(Rigidbody2D));
            half.layer = GameConstants.LAYER_CANDYSLICES;
            half.GetComponent<Rigidbody2D>().isKinematic = true;
        }
    }

    // The piñata rig: a rope of nine links, the first holding the breakable joint, and the piñata
    // hanging below them as the tenth child. The joint stand-in holds no body, so the piñata body
    // is kinematic.
    static void Horse()
    {
        GameObject horse = Asset("Horse");
        var links = new GameObject[9];
        for (int i = 0; i < 9; i++)
        {
            links[i] = Child(horse, "Link" + i);
            links[i].transform.localPosition = new Vector3(0, -0.35f * i, 0);
        }
        links[0].tag = "BreakableJoin";
        HingeJoint2D joint = links[0].AddComponent<HingeJoint2D>();
        GameObject pinata = Child(horse, "Pinata", typeof(SpriteRenderer), typeof(Rigidbody2D), typeof(PolygonCollider2D), typeof(HorseScript));
        pinata.layer = GameConstants.LAYER_CANDIES;
        pinata.transform.localPosition = new Vector3(0, -3, 0);
        pinata.GetComponent<Rigidbody2D>().isKinematic = true;
        joint.connectedBody = pinata.GetComponent<Rigidbody2D>();
        Halves(pinata);
    }

    static GameObject Asset(string path, params Type[] components)
    {
        var go = new GameObject(path.Substring(path.LastIndexOf('/') + 1), components);
        Host.Assets[path] = go;
        return go;
    }

    static GameObject Child(GameObject parent, string name, params Type[] components)
    {
        return Make(name, parent.transform, components);
    }

    static void Texture(string path)
    {
        Host.Assets[path] = new Texture2D(64, 64) { name = path };
    }

    // ---- input ----

    /// <summary>Runs frames for the given seconds.</summary>
    public static void Wait(float seconds)
    {
        Host.RunSeconds(seconds);
    }

    /// <summary>A click on the button that calls this UIActionManager method (with its int, if it
    /// takes one), between frames; then one frame runs.</summary>
    public static void Tap(string method, int? value = null)
    {
        MethodInfo m = typeof(UIActionManager).GetMethod(method, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
        int count = value.HasValue ? 1 : 0;
        if (m == null || m.GetParameters().Length != count)
            throw new ArgumentException("no button calls UIActionManager." + method + " with " + count + " argument(s)");
        UIActionManager actions = Object.FindObjectOfType<UIActionManager>();
        if (actions == null) throw new InvalidOperationException("no UIActionManager is on the screen");
        try { m.Invoke(actions, value.HasValue ? new object[] { value.Value } : null); }
        catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        Host.Frame();
    }

    /// <summary>A drag in world units: presses at the start, moves over ten frames to the end and
    /// lets go.</summary>
    public static void Swipe(float x0, float y0, float x1, float y1)
    {
        const int steps = 10;
        for (int i = 0; i <= steps; i++)
        {
            Input.SetMouse(ToScreen(Vector3.Lerp(new Vector3(x0, y0, 0), new Vector3(x1, y1, 0), (float)i / steps)), true);
            Host.Frame();
        }
        Input.SetMouse(ToScreen(new Vector3(x1, y1, 0)), false);
        Host.Frame();
    }

    static Vector3 ToScreen(Vector3 world)
    {
        Camera cam = Camera.main;
        if (cam == null) throw new InvalidOperationException("no main camera to swipe in");
        return cam.WorldToScreenPoint(world);
    }

    /// <summary>What the screen shows: the scene, then each active object under the canvas,
    /// indented by depth, with its text where it carries one.</summary>
    public static string Show()
    {
        var text = new StringBuilder("scene " + Host.ActiveScene + "\n");
        if (Setup.canvas != null) Describe(Setup.canvas.transform, 0, text);
        return text.ToString();
    }

    static void Describe(Transform t, int depth, StringBuilder text)
    {
        if (!t.gameObject.activeSelf) return;
        text.Append(' ', depth * 2).Append(t.name);
        Text label = t.GetComponent<Text>();
        if (label != null) text.Append(" \"").Append(label.text).Append('"');
        text.Append('\n');
        for (int i = 0; i < t.childCount; i++) Describe(t.GetChild(i), depth + 1, text);
    }
}
