/*
 * Checks three game rules through the static event hub and the static candy and setup flags; each
 * test first calls Game.Reset. The hub test adds listeners before Initialize and has one listener
 * remove itself while a broadcast is running. The candy test seeds the random generator so that
 * its draws repeat on every run. The bomb test runs a timed round on the host clock and reads the
 * last time that was broadcast.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>Rules the game rests on: the event hub, the candy draw and the bomb's toll on the clock.</summary>
public class RuleTests
{
    [Fact]
    public void InitializeKeepsListenersAndABroadcastOutlivesListenersThatLeave()
    {
        Game.Reset();
        var heard = new List<string>();
        // first starts as null and is assigned afterwards, so that the lambda can refer to itself
        // when it removes its own listener.
        System.Action<int> first = null;
        first = v => { heard.Add("first " + v); GlobalEventManager.RemoveListener(GlobalEvent.GOLDS_CHANGED, first); };
        GlobalEventManager.AddListener(GlobalEvent.GOLDS_CHANGED, first);
        GlobalEventManager.AddListener<int>(GlobalEvent.GOLDS_CHANGED, v => heard.Add("second " + v));
        // This listener is added under the same event but with a bool payload, and the expected
        // list shows it never runs for the int broadcasts.
        GlobalEventManager.AddListener<bool>(GlobalEvent.GOLDS_CHANGED, v => heard.Add("wrong type"));
        GlobalEventManager.Initialize();            // as Setup.Awake does after scene scripts woke

        // first removes itself while 5 is being handled, yet second still hears 5, so a removal
        // during a broadcast does not skip the listeners still to come; 6 then reaches second
        // alone.
        GlobalEventManager.Broadcast(GlobalEvent.GOLDS_CHANGED, 5);
        GlobalEventManager.Broadcast(GlobalEvent.GOLDS_CHANGED, 6);
        Assert.Equal(new[] { "first 5", "second 5", "second 6" }, heard);
    }

    [Fact]
    public void SpecialCandiesComeOnlyWhenAskedForAndOnlyInTheirMode()
    {
        Game.Reset();
        // Seed 7 makes the 2000 draws the same on every run, so the absence checks below stay
        // stable.
        UnityEngine.Random.InitState(7);
        var drawn = new HashSet<string>();
        for (int i = 0; i < 2000; i++) drawn.Add(CandyGenerator.GetCandyRandomeName());
        foreach (string never in new[] { "candy9", "candy17", "candy18", "candy19", "candy20" }) Assert.DoesNotContain(never, drawn);

        // Each request flag yields its own candy on the next draw and is cleared by that draw, so
        // a request is served only once.
        CandyGenerator.timeToGenerateExtraLife = true;
        Assert.Equal("candy19", CandyGenerator.GetCandyRandomeName());
        Assert.False(CandyGenerator.timeToGenerateExtraLife);
        CandyGenerator.timeToGenerateGold = true;
        Assert.Equal("candy17", CandyGenerator.GetCandyRandomeName());

        Setup.timeBasedLevel = true;
        CandyGenerator.timeToGenerateExtraTime = true;
        drawn.Clear();
        // In timed mode, 2000 draws never give candy19, while candy18 turns up in the set and its
        // flag ends cleared.
        for (int i = 0; i < 2000; i++) drawn.Add(CandyGenerator.GetCandyRandomeName());
        Assert.DoesNotContain("candy19", drawn);
        Assert.Single(drawn, "candy18");                    // the one pending request
        Assert.False(CandyGenerator.timeToGenerateExtraTime);
    }

    [Fact]
    public void ABombTakesNoTimeWhenFiveSecondsOrLessRemain()
    {
        Game.Reset();
        Setup.timeBasedLevel = true;
        var times = new List<float>();
        GlobalEventManager.AddListener<float>(GlobalEvent.TIME_UPDATED, times.Add);
        // GameManager is created after the TIME_UPDATED listener is attached, and LEVEL_STARTED
        // with 1 starts the timed round.
        new GameObject("Managers").AddComponent<GameManager>();
        GlobalEventManager.Broadcast(GlobalEvent.LEVEL_STARTED, 1);
        Host.RunSeconds(57f);                               // 1 s delay, then 56 s counted: 4 left
        // The bomb is passed as null; the empty Host.Errors at the end shows that the handler
        // copes with it.
        GlobalEventManager.Broadcast<BombScript>(GlobalEvent.BOMB_HIT, null);
        Host.Frame();
        // About 4 s were left before the hit and about 4 remain one frame later, so the bomb took
        // nothing. The range leaves room for that frame's own countdown.
        Assert.InRange(times[times.Count - 1], 3.9f, 4.01f);
        Assert.Empty(Host.Errors);
    }
}
