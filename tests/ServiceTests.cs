/*
 * Exercises services that run from events: the round clock in GameManager, the score and per-mode
 * best that GameScore keeps in PlayerPrefs, the rewarded video through UIActionManager and
 * AdManager, the saved sound toggle, and the analytics lines that KPIManager writes to the
 * console. Each test resets shared state, then adds the components it needs to fresh GameObjects.
 * It drives them with broadcasts or direct UI calls, advances frames or seconds through Host where
 * needed, and ends by checking that Host.Errors stayed empty.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

/// <summary>The clock, the score, the video reward, the sound toggle, analytics.</summary>
public class ServiceTests
{
    [Fact]
    public void TimedRoundCountsSixtySecondsDownAndTimesOutOnce()
    {
        Game.Reset();
        Setup.timeBasedLevel = true;
        PlayerManager.CAN_PLAY = true;
        new GameObject("Managers").AddComponent<GameManager>();
        var times = new List<float>();
        int timeOuts = 0;
        GlobalEventManager.AddListener<float>(GlobalEvent.TIME_UPDATED, times.Add);
        GlobalEventManager.AddListener(GlobalEvent.TIME_OUT, () => timeOuts++);

        // LEVEL_STARTED with 1 starts a timed round, and the clock broadcasts 60 straight away.
        GlobalEventManager.Broadcast(GlobalEvent.LEVEL_STARTED, 1);
        Host.RunSeconds(0.9f);
        Assert.Equal(new[] { 60f }, times);            // shown at once, then 1 s of delay

        // By this point 2.9 s have passed, about 1.9 of them counted after the delay, so the last
        // value lies between 57 and 60. Every broadcast value is also lower than the one before
        // it.
        Host.RunSeconds(2f);
        Assert.True(times[times.Count - 1] < 60f && times[times.Count - 1] > 57f);
        for (int i = 1; i < times.Count; i++) Assert.True(times[i] < times[i - 1]);
        Assert.Equal(0, timeOuts);

        // The total time is now 62.4 s, past the 1 s delay plus 60 s, and TIME_OUT has fired
        // exactly once.
        Host.RunSeconds(59.5f);
        Assert.Equal(1, timeOuts);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ScoreAndBestOfEachModeAreKeptAndReported()
    {
        Game.Reset();
        var sent = new List<(int score, int best)>();
        ArrayList arrived = null;
        GlobalEventManager.AddListener<int, int>(GlobalEvent.SCORE_RESULT_SENT, (s, b) => sent.Add((s, b)));
        GlobalEventManager.AddListener<ArrayList>(GlobalEvent.SCORE_RESULT_ARRIVED, a => arrived = a);

        // Classic: a best of 5 is kept until the score passes it.
        PlayerPrefs.SetInt(GameConstants.HIGH_SCORE_STRING, 5);
        GameObject classic = new GameObject("Classic");
        classic.AddComponent<GameScore>();
        // Starting the round sends (0, 5), a score of zero with the stored best.
        GlobalEventManager.Broadcast(GlobalEvent.LEVEL_STARTED, 0);
        // SCORE_CHANGED carries an increment: 3 and then 4 give running scores of 3 and 7. The
        // best stays at 5 until the score passes it, which 7 does.
        GlobalEventManager.Broadcast(GlobalEvent.SCORE_CHANGED, 3);
        Assert.Equal(5, PlayerPrefs.GetInt(GameConstants.HIGH_SCORE_STRING));
        GlobalEventManager.Broadcast(GlobalEvent.SCORE_CHANGED, 4);
        // QUERY_RESULT_INFO answers on SCORE_RESULT_ARRIVED with score and best as a two-item
        // ArrayList.
        GlobalEventManager.Broadcast(GlobalEvent.QUERY_RESULT_INFO);
        Assert.Equal(new[] { (0, 5), (3, 5), (7, 7) }, sent);
        Assert.Equal(new ArrayList { 7, 7 }, arrived);
        Assert.Equal(7, PlayerPrefs.GetInt(GameConstants.HIGH_SCORE_STRING));

        // Timed: its own best (2) under its own key, raised by a higher score.
        UnityEngine.Object.Destroy(classic);
        // Destroy takes effect at the end of the frame, so this frame keeps the classic GameScore
        // from answering the timed broadcasts.
        Host.Frame();
        sent.Clear();
        Setup.timeBasedLevel = true;
        // Timed mode reads and writes HIGH_SCORE1_STRING, and the classic best of 7 stays
        // untouched, as the last check confirms.
        PlayerPrefs.SetInt(GameConstants.HIGH_SCORE1_STRING, 2);
        new GameObject("Timed").AddComponent<GameScore>();
        GlobalEventManager.Broadcast(GlobalEvent.LEVEL_STARTED, 1);
        GlobalEventManager.Broadcast(GlobalEvent.SCORE_CHANGED, 1);
        Assert.Equal(2, PlayerPrefs.GetInt(GameConstants.HIGH_SCORE1_STRING));
        // 1 + 5 = 6 beats the timed best of 2, so the score and the best are both reported as 6.
        GlobalEventManager.Broadcast(GlobalEvent.SCORE_CHANGED, 5);
        GlobalEventManager.Broadcast(GlobalEvent.QUERY_RESULT_INFO);
        Assert.Equal(new[] { (0, 2), (1, 2), (6, 6) }, sent);
        Assert.Equal(new ArrayList { 6, 6 }, arrived);
        Assert.Equal(6, PlayerPrefs.GetInt(GameConstants.HIGH_SCORE1_STRING));
        Assert.Equal(7, PlayerPrefs.GetInt(GameConstants.HIGH_SCORE_STRING));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void WatchedVideoAddsTenGoldAndNoReadyAdAddsNothing()
    {
        Game.Reset();
        PlayerPrefs.SetInt("GOLD_NUMBER", 5);
        GameObject go = new GameObject("Managers");
        go.AddComponent<PlayerManager>();
        go.AddComponent<AdManager>();
        UIActionManager ui = go.AddComponent<UIActionManager>();
        // One frame runs before any listener is attached.
        Host.Frame();
        var events = new List<string>();
        GlobalEventManager.AddListener<int>(GlobalEvent.GOLDS_CHANGED, g => events.Add("gold " + g));
        GlobalEventManager.AddListener(GlobalEvent.VIDEO_WATCHED, () => events.Add("watched"));
        GlobalEventManager.AddListener(GlobalEvent.ADS_FINISHED, () => events.Add("finished"));

        // With no ad ready, nothing is broadcast and the stored gold stays at 5.
        ui.PlayVideoAddReal();                         // the ad service has no ad ready
        Assert.Empty(events);
        Assert.Equal(5, PlayerPrefs.GetInt("GOLD_NUMBER"));

        // Once an ad is ready with a Finished result, the reward adds 10 to the stored 5. The
        // events arrive in the order gold, watched, finished.
        Advertisement.MakeReadyForTest(ShowResult.Finished);
        ui.PlayVideoAddReal();
        Assert.Equal(new[] { "gold 15", "watched", "finished" }, events);
        Assert.Equal(15, PlayerPrefs.GetInt("GOLD_NUMBER"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void SoundToggleIsKeptAndAnnounced()
    {
        Game.Reset();
        GameObject go = new GameObject("Managers");
        go.AddComponent<PlayerManager>();
        UIActionManager ui = go.AddComponent<UIActionManager>();
        var states = new List<bool>();
        GlobalEventManager.AddListener<bool>(GlobalEvent.SOUND_CONFIG_CHANGED, states.Add);

        // The first toggle turns sound off and saves "no".
        ui.ToggleSoundOnOff();
        Assert.Equal("no", PlayerPrefs.GetString("SOUND_ON"));
        PlayerManager.playSound = true;                // as at a new launch
        // The static flag is set back to true and a new PlayerManager is created. Its reading
        // false shows that the flag is restored from the saved "no", not kept in memory.
        new GameObject("Relaunched").AddComponent<PlayerManager>();
        Assert.False(PlayerManager.playSound);

        ui.ToggleSoundOnOff();
        Assert.Equal("yes", PlayerPrefs.GetString("SOUND_ON"));
        // Each toggle broadcasts the new state: false for the first, true for the second.
        Assert.Equal(new[] { false, true }, states);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void KpiEventsReachAmplitude()
    {
        Game.Reset();
        TextWriter console = Console.Out;
        var output = new StringWriter();
        // The analytics calls show up as console lines, so output is captured here. The finally
        // block restores the console even if a broadcast throws.
        Console.SetOut(output);
        try
        {
            GameObject go = new GameObject("Managers");
            go.AddComponent<KPIManager>();
            go.AddComponent<GameScore>();
            // LEVEL_STARTED with 0 is logged as Classic and LEVEL_RESTARTED with 1 as Time, so the
            // int payload picks the mode.
            GlobalEventManager.Broadcast(GlobalEvent.LEVEL_STARTED, 0);
            GlobalEventManager.Broadcast(GlobalEvent.LEVEL_RESTARTED, 1);
            GlobalEventManager.Broadcast(GlobalEvent.SCORE_CHANGED, 7);
            GlobalEventManager.Broadcast(GlobalEvent.QUERY_RESULT_INFO);
            // With selection type 0 the unlock is logged as Sword, and the broadcast's item 2
            // appears as ItemNumber 2.
            UIActionManager.selectionType = 0;
            GlobalEventManager.Broadcast(GlobalEvent.CONFIRM_PURCHASE_ITEM, 2, 100);
        }
        finally
        {
            Console.SetOut(console);
        }

        string text = output.ToString();
        Assert.Contains("Amplitude event Play {Mode: Classic}", text);
        Assert.Contains("Amplitude event Restart {Mode: Time}", text);
        Assert.Contains("Amplitude event GameFinished {Mode: Classic, Score: 7, TotalGold: 1}", text);
        Assert.Contains("Amplitude event UnlockItem {Type: Sword, ItemNumber: 2, GoldNumber: 101}", text);
        Assert.Empty(Host.Errors);
    }
}
