using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>Through the example's scenes and prefabs: waves,
/// slices, combos, lives, bombs, gold, extra life and time, the piñata, the frenzy and level-ups.
/// A round is played with swipes as a player makes them.</summary>
public class PlayTests
{
    // Boots with a seeded Random, taps the menu button for the mode and waits for the round.
    static void StartRound(string button, int seed)
    {
        Game.Reset();
        UnityEngine.Random.InitState(seed);
        Game.BootToMenu();
        Player.Tap(button);
        Player.Wait(1.5f);
        Assert.Equal(GameConstants.LEVEL_2, Host.ActiveScene);
    }

    // The thrown candies and bombs that no swipe has cut yet (a cut one turns its collider into a
    // trigger).
    static List<CandyObject> Whole()
    {
        var whole = new List<CandyObject>();
        foreach (GameObject go in GameObject.FindGameObjectsWithTag("Candy"))
            if (!go.GetComponent<Collider2D>().isTrigger) whole.Add(go.GetComponent<CandyObject>());
        return whole;
    }

    // One moment of play: when a whole item that `cut` accepts is mid-screen with no other whole
    // item near its line, swipes straight down through where it is heading and returns it; else
    // lets a frame pass and returns null.
    static CandyObject Step(Func<CandyObject, bool> cut)
    {
        List<CandyObject> whole = Whole();
        foreach (CandyObject c in whole)
        {
            Vector3 p = c.transform.position;
            if (!cut(c) || p.y < -3 || p.y > 3) continue;
            float x = p.x + c.GetComponent<Rigidbody2D>().velocity.x * 0.1f;
            if (whole.Exists(o => o != c && Mathf.Abs(o.transform.position.x - x) < 1.5f)) continue;
            Player.Swipe(x, 6, x, -6);
            return c;
        }
        Host.Frame();
        return null;
    }

    // Plays on for at most `seconds`, cutting what `cut` accepts, until `done` holds.
    static void PlayUntil(Func<bool> done, Func<CandyObject, bool> cut, float seconds = 40)
    {
        float end = Time.time + seconds;
        while (!done() && Time.time < end) Step(cut);
        Assert.True(done(), "not reached in " + seconds + " s");
    }

    // Plays on until a whole item that `pick` accepts has been swiped at; returns it.
    static CandyObject SliceFirst(Func<CandyObject, bool> pick, float seconds = 40)
    {
        float end = Time.time + seconds;
        while (Time.time < end)
        {
            CandyObject cut = Step(pick);
            if (!ReferenceEquals(cut, null)) return cut;     // a cut bomb is destroyed: equal to null
        }
        throw new Xunit.Sdk.XunitException("nothing to slice in " + seconds + " s");
    }

    static bool IsCandy(CandyObject c) { return !(c is BombScript); }
    static bool IsBomb(CandyObject c) { return c is BombScript; }

    // The shaking fault markers on screen (untagged objects carrying FaltScript).
    static int Markers()
    {
        return Array.FindAll(GameObject.FindGameObjectsWithTag("Untagged"), go => go.GetComponent<FaltScript>() != null).Length;
    }

    static string Label(string tag) { return GameObject.FindGameObjectWithTag(tag).GetComponent<Text>().text; }

    // Where a thrown item will be after `steps` fixed steps (gravity, then drag, as the physics
    // integrates them).
    static Vector3 Ahead(CandyObject item, int steps)
    {
        Rigidbody2D body = item.GetComponent<Rigidbody2D>();
        Vector3 p = item.transform.position;
        Vector2 v = body.velocity;
        for (int i = 0; i < steps; i++)
        {
            v = (v + Physics2D.gravity * body.gravityScale * Time.fixedDeltaTime) / (1 + Time.fixedDeltaTime * body.drag);
            p += (Vector3)(v * Time.fixedDeltaTime);
        }
        return p;
    }

    // One drag that strokes down through each item in turn, a frame for each end of a stroke, each
    // stroke aimed at where its item is when that stroke first joins the trail's collider.
    static void Strokes(params CandyObject[] items)
    {
        var points = new List<Vector3>();
        for (int i = 0; i < items.Length; i++)
        {
            Vector3 at = Ahead(items[i], 2 * i + 3);
            points.Add(at + Vector3.up * 1.5f);
            points.Add(at - Vector3.up * 1.5f);
        }
        foreach (Vector3 p in points)
        {
            Input.SetMouse(Camera.main.WorldToScreenPoint(p), true);
            Host.Frame();
        }
        Input.SetMouse(Camera.main.WorldToScreenPoint(points[points.Count - 1]), false);
        Host.Frame();
    }

    [Fact]
    public void WavesThrowPooledCandiesAndBombsJoinTheFifthWave()
    {
        StartRound("PlayGameTimeBased", 4);
        var thrown = new List<CandyObject>();
        int waves = 0, bombWave = 0, markers = 0;
        GlobalEventManager.AddListener<CandyObject>(GlobalEvent.CANDY_GENERATED, c => thrown.Add(c));
        int firstWave = 0;
        GlobalEventManager.AddListener<ObjectsWave>(GlobalEvent.WAVE_FINISHED, w => { if (waves++ == 0) firstWave = thrown.Count; });
        GlobalEventManager.AddListener<BombScript>(GlobalEvent.BOMB_GENERATED, b => { if (bombWave == 0) bombWave = waves + 1; });
        GlobalEventManager.AddListener<CandyObject, bool>(GlobalEvent.CANDY_FELL, (c, p) => markers += Markers());

        PlayUntil(() => bombWave > 0 && thrown.Count > new HashSet<CandyObject>(thrown).Count, c => false);

        Assert.Equal(2, firstWave);      // the first wave throws both of its items
        Assert.Equal(5, bombWave);
        Assert.Contains(thrown, c => c.name == GameConstants.BOMBSTRING);
        Assert.Equal(0, markers);        // a missed candy in the timed round makes no fault marker
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ASwipeThroughACandyScoresOneSplashesSparksAndSounds()
    {
        StartRound("PlayGame", 5);
        var sliced = new List<CandyObject>();
        GlobalEventManager.AddListener<CandyObject, bool>(GlobalEvent.CANDY_SLICED, (c, p) => sliced.Add(c));
        int clips = AudioSource.ClipsPlayed;

        CandyObject candy = SliceFirst(IsCandy);

        Assert.Equal(new[] { candy }, sliced);
        Assert.Equal("1", Label("InGameScoreLabel"));
        FadeOut splash = Object.FindObjectOfType<FadeOut>();
        Assert.NotNull(splash);
        Assert.StartsWith("S", splash.name);
        RandomeParticles sparks = Object.FindObjectOfType<RandomeParticles>();
        Assert.NotNull(sparks);
        Assert.Equal(30, sparks.transform.childCount);
        // After a second the burst is gone, its pieces with it; a later slice shows it again, whole.
        Player.Wait(1.2f);
        Assert.False(sparks.gameObject.activeInHierarchy);
        Assert.Equal(0, sparks.transform.childCount);
        PlayUntil(() => sparks.gameObject.activeInHierarchy, IsCandy);
        Assert.Equal(30, sparks.transform.childCount);
        Assert.True(AudioSource.ClipsPlayed > clips);
        Assert.StartsWith("slice_", AudioSource.LastClipAtPoint.name);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ThreeSlicesWithinAFifthOfASecondAddFourAndShowTheT3Label()
    {
        StartRound("PlayGameTimeBased", 6);
        ProgressManager.CurrentLevel = 4;       // as after two level-ups: waves of four or five
        var sliced = new List<CandyObject>();
        var combos = new List<GameConstants.COMBOS_ENUM>();
        GlobalEventManager.AddListener<CandyObject, bool>(GlobalEvent.CANDY_SLICED, (c, p) => sliced.Add(c));
        GlobalEventManager.AddListener<CandyObject, GameConstants.COMBOS_ENUM>(GlobalEvent.COMBO_REACHED, (c, t) => combos.Add(t));

        List<CandyObject> three = null;
        PlayUntil(() => (three = Whole().FindAll(c => IsCandy(c) && Mathf.Abs(c.transform.position.y) < 3)).Count == 3, c => false);
        Strokes(three.ToArray());
        Assert.Equal(three, sliced);
        Assert.Equal("3", Label("InGameScoreLabel"));
        Assert.Null(Object.FindObjectOfType<Combo>());

        Player.Wait(0.3f);
        Assert.Equal(new[] { GameConstants.COMBOS_ENUM.T3 }, combos);
        Assert.Equal("7", Label("InGameScoreLabel"));
        Combo label = Object.FindObjectOfType<Combo>();
        Assert.Equal(GameConstants.COMBOS_ENUM.T3, label.comboType);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ThreeMissedCandiesTakeTheLivesAndOpenTheResultWindow()
    {
        StartRound("PlayGame", 7);
        var lives = new List<int>();
        var made = new List<int>();     // fault markers made by each miss that cost a life
        int died = 0, before = -1;
        // A miss costs the life first, then the fault marker is made.
        GlobalEventManager.AddListener<int>(GlobalEvent.LIVES_CHANGED, n => { lives.Add(n); before = Markers(); });
        GlobalEventManager.AddListener<CandyObject, bool>(GlobalEvent.CANDY_FELL, (c, p) =>
        {
            if (before >= 0) made.Add(Markers() - before);
            before = -1;
        });
        GlobalEventManager.AddListener(GlobalEvent.PLAYER_DIED, () => died++);
        SliceFirst(IsCandy);

        PlayUntil(() => GameObject.FindGameObjectWithTag("GameResultWindow") != null, c => false);

        Assert.Equal(new[] { 2, 1, 0 }, lives);
        Assert.Equal(new[] { 1, 1, 0 }, made);      // none once the round is over
        Assert.Equal(1, died);
        Assert.Null(GameObject.Find("LifeFull1"));
        Player.Wait(0.5f);
        Transform window = GameObject.FindGameObjectWithTag("GameResultWindow").transform;
        Assert.Equal("Score: 1 Best score: 1", window.FindChild("RedRibbon").FindChild("MainImage").FindChild("Text").GetComponent<Text>().text);
        Assert.True(window.FindChild("RedRibbon").gameObject.activeSelf);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ASlicedBombEndsTheClassicRoundAndShakesTheCamera()
    {
        StartRound("PlayGame", 8);
        int died = 0;
        GlobalEventManager.AddListener(GlobalEvent.PLAYER_DIED, () => died++);
        PlayUntil(() => Whole().Exists(IsBomb), IsCandy);
        Assert.Equal(0, died);

        SliceFirst(IsBomb, 3);
        Assert.Equal(1, died);
        Assert.False(PlayerManager.CAN_PLAY);
        Assert.True(Object.FindObjectOfType<CameraShake>().shake > 0);
        PlayUntil(() => GameObject.FindGameObjectWithTag("GameResultWindow") != null, c => false, 5);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ASlicedBombTakesFiveSecondsOffTheTimedClock()
    {
        StartRound("PlayGameTimeBased", 8);
        var clock = new List<float>();
        int hit = 0;
        GlobalEventManager.AddListener<float>(GlobalEvent.TIME_UPDATED, clock.Add);
        GlobalEventManager.AddListener<BombScript>(GlobalEvent.BOMB_HIT, b => hit = clock.Count);

        SliceFirst(IsBomb);
        Assert.True(hit > 0);
        Assert.Equal(clock[hit - 1] - 5 - Time.fixedDeltaTime, clock[hit], 3);
        Assert.True(PlayerManager.CAN_PLAY);
        Assert.True(Object.FindObjectOfType<CameraShake>().shake > 0);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void EachGoldCandySlicedAddsOneGoldAndFliesACoin()
    {
        StartRound("PlayGameTimeBased", 10);
        Func<CandyObject, bool> gold = c => c.powerUpType == GameConstants.POWERUPS_ENUM.gold;

        GlobalEventManager.Broadcast(GlobalEvent.GENERATE_GOLD_CANDY);
        CandyObject first = SliceFirst(gold);
        Assert.Equal(1, PlayerManager.goldNumberStatic);
        Assert.Equal("1", Label("InGameGoldTextValue"));
        Assert.NotNull(Object.FindObjectOfType<PointInCanvas>());
        Player.Wait(3);
        Assert.False(first.gameObject.activeSelf);      // back in the pool once the coin has flown

        GlobalEventManager.Broadcast(GlobalEvent.GENERATE_GOLD_CANDY);
        CandyObject second = SliceFirst(gold);
        Assert.Same(first, second);
        Assert.Equal(2, PlayerManager.goldNumberStatic);
        Assert.Equal("2", Label("InGameGoldTextValue"));
        Player.Wait(3);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void AnExtraLifeCandyGivesBackALostLife()
    {
        StartRound("PlayGame", 11);
        var lives = new List<int>();
        CandyObject missed = null;
        GlobalEventManager.AddListener<int>(GlobalEvent.LIVES_CHANGED, lives.Add);
        GlobalEventManager.AddListener<CandyObject>(GlobalEvent.CANDY_GENERATED, c => missed = missed ?? c);
        PlayUntil(() => lives.Count > 0, c => IsCandy(c) && c != missed);     // one candy missed
        Assert.Equal(new[] { 2 }, lives);

        // The wave that ends under three lives asks for the extra-life candy; it comes some
        // seconds later.
        CandyObject life = null;
        PlayUntil(() => life != null, c =>
        {
            if (c.powerUpType == GameConstants.POWERUPS_ENUM.extraLife) life = c;
            return IsCandy(c);
        });
        SliceFirst(c => c == life, 3);
        Assert.Equal(new[] { 2, 3 }, lives);
        Assert.NotNull(GameObject.Find("LifeFull3"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void AnExtraTimeCandyAddsTwelveSecondsUpToSixty()
    {
        StartRound("PlayGameTimeBased", 11);
        var clock = new List<float>();
        var sliced = new List<int>();
        GlobalEventManager.AddListener<float>(GlobalEvent.TIME_UPDATED, clock.Add);
        GlobalEventManager.AddListener<CandyObject>(GlobalEvent.TIME_CANDY_SLICED, c => sliced.Add(clock.Count));
        Func<CandyObject, bool> time = c => c.powerUpType == GameConstants.POWERUPS_ENUM.extraTime;

        GlobalEventManager.Broadcast(GlobalEvent.GENERATE_EXTRA_TIME_CANDY);
        SliceFirst(time);
        // The round asks for the next one itself, 12 s after the wave with the first.
        SliceFirst(time);

        Assert.Equal(2, sliced.Count);
        float before = clock[sliced[0] - 1], after = clock[sliced[0]];
        Assert.True(before > 48);
        Assert.Equal(60 - Time.fixedDeltaTime, after, 3);
        before = clock[sliced[1] - 1];
        after = clock[sliced[1]];
        Assert.True(before < 48);
        Assert.Equal(before + 12 - Time.fixedDeltaTime, after, 3);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ThreeHitsOnThePinataStartTheFrenzy()
    {
        StartRound("PlayGameTimeBased", 12);
        int hits = 0, frenzy = 0;
        GlobalEventManager.AddListener(GlobalEvent.PINATA_SLICED, () => hits++);
        GlobalEventManager.AddListener(GlobalEvent.FIERCE_MODE_ACTIVATED, () => frenzy++);
        PlayUntil(() => Whole().Count > 0, c => false);

        // As three combos raise it; with a wave in the air the piñata joins it at once.
        GlobalEventManager.Broadcast(GlobalEvent.GENERATE_PINATA_CANDY);
        HorseScript pinata = Object.FindObjectOfType<HorseScript>();
        Assert.NotNull(pinata);
        for (int swipe = 1; swipe <= 3; swipe++)
        {
            Assert.Equal(0, frenzy);
            float x = pinata.transform.position.x;
            Player.Swipe(x, 6, x, -6);
            Player.Wait(0.5f);
            Assert.Equal(swipe, hits);      // one hit a swipe: the piñata takes hits again after 0.5 s
        }
        Assert.Equal(1, frenzy);
        Assert.NotNull(Object.FindObjectOfType<FierceGeneratorComponent>());
        // The rig's nine rope links are gone and the piñata's halves fly apart.
        Transform first = pinata.transform.GetChild(0), second = pinata.transform.GetChild(1);
        Assert.Equal(1, pinata.transform.parent.childCount);
        Assert.True(first.gameObject.activeSelf && second.gameObject.activeSelf);
        Assert.True(first.GetComponent<Rigidbody2D>().velocity.x * second.GetComponent<Rigidbody2D>().velocity.x < 0);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void TheFrenzyGhostsALiveBombCostsNoLifeAndEndsAfterTenSeconds()
    {
        StartRound("PlayGame", 13);
        PlayUntil(() => Whole().Exists(IsBomb), IsCandy);
        CandyObject bomb = Whole().Find(IsBomb);
        int lives = PlayerManager.lifes, lost = 0, bombHits = 0, thrown = 0;
        float on = 0, off = 0;
        GlobalEventManager.AddListener(GlobalEvent.FIERCE_MODE_ACTIVATED, () => on = Time.time);
        GlobalEventManager.AddListener(GlobalEvent.FIERCE_MODE_DEACTIVATED, () => off = Time.time);
        GlobalEventManager.AddListener(GlobalEvent.LOST_LIFE, () => lost++);
        GlobalEventManager.AddListener<BombScript>(GlobalEvent.BOMB_HIT, b => bombHits++);
        GlobalEventManager.AddListener<CandyObject>(GlobalEvent.CANDY_GENERATED, c => thrown++);

        GlobalEventManager.Broadcast(GlobalEvent.REQUEST_ACTIVATE_FIERCE_MODE);     // as the broken piñata asks
        Host.Frame();
        Assert.True(on > 0);
        Assert.Equal(0.5f, bomb.GetComponent<SpriteRenderer>().color.a);
        PlayUntil(() => Mathf.Abs(bomb.transform.position.y) < 3, c => false, 2);
        float x = Ahead(bomb, 5).x;
        Player.Swipe(x, 6, x, -6);
        Assert.Equal(0, bombHits);
        Assert.True(PlayerManager.CAN_PLAY);

        PlayUntil(() => off > 0, c => false, 11);
        Assert.InRange(off - on, 10f, 10.2f);
        Assert.True(thrown > 40, thrown + " thrown");        // one every 0.05 to 0.2 s
        Assert.Equal(0, lost);
        Assert.Equal(lives, PlayerManager.lifes);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void TenSlicesRaiseTheLevel()
    {
        StartRound("PlayGameTimeBased", 14);
        var levels = new List<int>();
        GlobalEventManager.AddListener<CandyObject, bool>(GlobalEvent.CANDY_SLICED, (c, p) => levels.Add(ProgressManager.CurrentLevel));

        PlayUntil(() => levels.Count == 10, IsCandy);

        Assert.Equal(new[] { 2, 2, 2, 2, 2, 2, 2, 2, 2, 3 }, levels);
        // A new round throws at the first pace again.
        var pace = typeof(ProgressManager).GetField("timeToGenerateSimplificationFactor", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
        Assert.Equal(1.2f, (float)pace.GetValue(null), 4);
        Player.Tap("RestartCurrentLevel");
        Player.Wait(0.1f);
        Assert.Equal(1.3f, (float)pace.GetValue(null));
        Assert.Empty(Host.Errors);
    }
}
