/*
 * Plays the example's scenes from start to finish. Each test resets the statics, boots with
 * Player.Load and Host.Boot and lets simulated time pass. It then taps buttons by name and checks
 * the active scene, tagged objects, UI text, Time.timeScale and events. Events are recorded by
 * GlobalEventManager listeners added after the reset. Every test ends by checking that Host.Errors
 * is empty.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Through the example's scenes: boot, the classic and
/// timed rounds, pause, restart and the ways home.</summary>
public class MenuTests
{
    [Fact]
    public void BootMakesManagersAndSwordsThenTheMenuLoadsWithItsMusic()
    {
        Game.Reset();
        Player.Load();
        Host.Boot();
        // At 0.9 s the boot scene is still showing; by 1.5 s in all, the same wait BootToMenu
        // uses, the menu has loaded.
        Player.Wait(0.9f);
        Assert.Equal(GameConstants.LEVEL_0, Host.ActiveScene);

        Player.Wait(0.6f);
        Assert.Equal(GameConstants.LEVEL_1, Host.ActiveScene);
        Setup setup = Object.FindObjectOfType<Setup>();
        Assert.NotNull(setup.GetComponent<PlayerManager>());
        Assert.NotNull(setup.GetComponent<UIManager>());
        Assert.Equal(5, Game.Trails().Count);
        AudioSource music = setup.GetComponent<AudioSource>();
        Assert.Same(Resources.Load("sounds/MenuLoop"), music.clip);
        Assert.True(music.isPlaying);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void PlayGameSplitsTheClassicItemAndStartsAClassicRound()
    {
        Game.Reset();
        Game.BootToMenu();
        var started = new List<int>();
        // Added after Game.Reset, so only this round's start events are recorded.
        GlobalEventManager.AddListener<int>(GlobalEvent.LEVEL_STARTED, started.Add);

        Player.Tap("PlayGame");
        // Tapping PlayGame removes the classic button, and the piece tagged ClassicBased1 starts
        // moving left.
        Assert.Null(GameObject.FindGameObjectWithTag("ClassicGameButton"));
        Assert.True(GameObject.FindGameObjectWithTag("ClassicBased1").GetComponent<Rigidbody2D>().velocity.x < 0);
        Player.Wait(1.2f);
        Assert.Equal(GameConstants.LEVEL_2, Host.ActiveScene);
        // The classic round reports mode 0; the timed test below sees 1.
        Assert.Equal(new[] { 0 }, started);
        Assert.Equal("0", GameObject.FindGameObjectWithTag("InGameScoreLabel").GetComponent<Text>().text);
        Assert.NotNull(GameObject.Find("LifeFull3"));
        Assert.Null(GameObject.Find("TimerPanel"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void PlayGameTimeBasedShowsOneMinuteThenCountsDown()
    {
        Game.Reset();
        Game.BootToMenu();
        var started = new List<int>();
        GlobalEventManager.AddListener<int>(GlobalEvent.LEVEL_STARTED, started.Add);

        Player.Tap("PlayGameTimeBased");
        Player.Wait(1.5f);
        Assert.Equal(GameConstants.LEVEL_2, Host.ActiveScene);
        Assert.Equal(new[] { 1 }, started);
        Text timer = GameObject.Find("TimerLabel").GetComponent<Text>();
        Assert.Equal("01:00", timer.text);
        Assert.Null(GameObject.Find("LifesPanel"));
        Player.Wait(2f);
        // Two seconds later the clock reads somewhere in the fifties.
        Assert.Matches("^00:5[0-9]$", timer.text);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void PauseResumeRestartGoHomeAndCloseTheResultWindow()
    {
        Game.Reset();
        Game.BootToMenu();
        Player.Tap("PlayGame");
        Player.Wait(1.5f);
        var restarted = new List<int>();
        GlobalEventManager.AddListener<int>(GlobalEvent.LEVEL_RESTARTED, restarted.Add);

        Player.Tap("PauseGame");
        // Pausing stops time and swaps the PauseMenu button for the PausedPanel; resuming swaps
        // them back.
        Assert.Equal(0, Time.timeScale);
        Assert.NotNull(GameObject.Find("PausedPanel"));
        Assert.Null(GameObject.Find("PauseMenu"));
        Player.Tap("ResumeGame");
        Assert.Equal(1, Time.timeScale);
        Assert.Null(GameObject.Find("PausedPanel"));
        Assert.NotNull(GameObject.Find("PauseMenu"));

        Player.Tap("PauseGame");            // a restart from the paused menu runs time again
        Player.Tap("RestartCurrentLevel");
        Assert.Equal(1, Time.timeScale);
        // The restart is reported for the classic mode, 0, and the round stays in LEVEL_2.
        Assert.Equal(new[] { 0 }, restarted);
        Assert.Equal(GameConstants.LEVEL_2, Host.ActiveScene);

        Player.Tap("GoHome");
        Assert.Equal(GameConstants.LEVEL_1, Host.ActiveScene);
        Assert.NotNull(GameObject.FindGameObjectWithTag("LandingPageContainer"));

        // Again, until the candies that fall take the three lives and the result window opens.
        Player.Wait(0.5f);
        Player.Tap("PlayGame");
        Player.Wait(1.5f);
        Assert.Equal(GameConstants.LEVEL_2, Host.ActiveScene);
        // Polls in steps of 0.1 s for up to 600 steps, which is 60 simulated seconds.
        for (int i = 0; i < 600 && GameObject.FindGameObjectWithTag("GameResultWindow") == null; i++) Player.Wait(0.1f);
        Assert.NotNull(GameObject.FindGameObjectWithTag("GameResultWindow"));
        Player.Tap("CloseResultWindow");
        Assert.Equal(GameConstants.LEVEL_1, Host.ActiveScene);
        // A short wait lets the menu rebuild before its classic button is looked up.
        Player.Wait(0.1f);
        Assert.NotNull(GameObject.FindGameObjectWithTag("ClassicGameButton"));
        Assert.Empty(Host.Errors);
    }
}
