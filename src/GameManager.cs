/*
 * Runs the countdown for timed levels and reports it through global events. Level start or restart
 * sets the state to play and, for status 1, refills the time to 60 seconds. The countdown begins
 * one second later. Bomb hits remove time and time candies add it, capped at 60. When the total
 * drops below zero, the state becomes displayingTimeOut and TIME_OUT is broadcast.
 */
using System.Collections;
using UnityEngine;

public class GameManager : MonoBehaviour
{
    private bool timerStartedCounting;

    private GameConstants.GAME_STATE gameState = GameConstants.GAME_STATE.paused;

    private float totalTime = 60f;

    public GameConstants.GAME_STATE GameState
    {
        get
        {
            return gameState;
        }
        set
        {
            gameState = value;
        }
    }

    private void Awake()
    {
        // Registered in Awake and removed in OnDestroy, so the global event manager keeps no
        // handlers for a destroyed manager.
        GlobalEventManager.AddListener<BombScript>(GlobalEvent.BOMB_HIT, takeSomeTime);
        GlobalEventManager.AddListener<int>(GlobalEvent.LEVEL_STARTED, LevelStarted);
        GlobalEventManager.AddListener<int>(GlobalEvent.LEVEL_RESTARTED, LevelRestarted);
        GlobalEventManager.AddListener<CandyObject>(GlobalEvent.TIME_CANDY_SLICED, TimeCandySliced);
    }

    private void OnDestroy()
    {
        GlobalEventManager.RemoveListener<BombScript>(GlobalEvent.BOMB_HIT, takeSomeTime);
        GlobalEventManager.RemoveListener<int>(GlobalEvent.LEVEL_STARTED, LevelStarted);
        GlobalEventManager.RemoveListener<int>(GlobalEvent.LEVEL_RESTARTED, LevelRestarted);
        GlobalEventManager.RemoveListener<CandyObject>(GlobalEvent.TIME_CANDY_SLICED, TimeCandySliced);
    }

    private void TimeCandySliced(CandyObject candyObject)
    {
        totalTime += GameConstants.TIME_TO_INCREASE_AT_TIME_CANDY;
        // The cap keeps a bonus from exceeding a full minute; 55 plus 12 gives 60, not 67.
        totalTime = Mathf.Min(totalTime, 60f);
    }

    private void LevelStarted(int status)
    {
        gameState = GameConstants.GAME_STATE.play;
        ResetTime(status);
    }

    private void LevelRestarted(int status)
    {
        gameState = GameConstants.GAME_STATE.play;
        ResetTime(status);
    }

    /// <summary>
    /// Only status 1 refills the clock; any other value keeps the remaining time. The new value is
    /// broadcast at once, and counting resumes after the one-second delay.
    /// </summary>
    private void ResetTime(int timeType)
    {
        if (timeType == 1)
        {
            totalTime = 60f;
        }

        GlobalEventManager.Broadcast(GlobalEvent.TIME_UPDATED, totalTime);
        timerStartedCounting = false;
        StartCoroutine(WaitTillStart());
    }

    private void takeSomeTime(BombScript bombScript)
    {
        // Bombs take 5 seconds only when more than 5 remain, so 7 becomes 2 but 4 stays 4.
        if (totalTime > 5f)
        {
            totalTime -= 5f;
        }
    }

    private IEnumerator WaitTillStart()
    {
        yield return new WaitForSeconds(1f);
        timerStartedCounting = true;
    }

    private void FixedUpdate()
    {
        if (PlayerManager.CAN_PLAY && gameState == GameConstants.GAME_STATE.play && Setup.timeBasedLevel && timerStartedCounting)
        {
            // The clock ends slightly below zero. Changing the state afterwards stops this branch,
            // so TIME_OUT is sent once.
            if (totalTime >= 0f)
            {
                totalTime -= Time.deltaTime;
                GlobalEventManager.Broadcast(GlobalEvent.TIME_UPDATED, totalTime);
            }
            else
            {
                gameState = GameConstants.GAME_STATE.displayingTimeOut;
                GlobalEventManager.Broadcast(GlobalEvent.TIME_OUT);
            }
        }
    }
}
