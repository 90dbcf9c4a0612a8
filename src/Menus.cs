/*
 * Drives the in-game HUD and end-of-level result window. It reacts to GlobalEventManager events
 * for score, time, lives, gold, pausing, losing and gifts by switching panels on and off and
 * rewriting text labels. Awake looks up every panel and label, hides the three result ribbons and
 * subscribes the handlers, and OnDestroy removes the same handlers. When the level is lost, the
 * result window opens and its ribbons appear after short random delays. The static
 * collectionOperation records which gold offer the blue ribbon is showing, and one StringBuilder
 * is shared by the label updates.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Text;
using UnityEngine.Advertisements;

public class Menus : MonoBehaviour
{
    /// <summary>
    /// Shared across instances: 1 while the blue ribbon shows the free-gold offer set in
    /// ShowGameOverPanel, 2 once it shows the "Win a prize" offer; collectFirstGold reads it to
    /// decide whether to hide the ribbon first.
    /// </summary>
    public static int collectionOperation = 1;

    /// <summary>
    /// Prefix for the timer label, so the text always reads as zero minutes plus seconds, except
    /// the exact 60 case handled in TimeUpdated.
    /// </summary>
    const string timeFirstChars = "00:";
    const string zeroChar = "0";
    const string emptyChar = "";
    const string oneMinute = "01:00";

    private Transform pausedMenu;
    private Transform gameLostMenu;
    private Transform pauseMenu;
    private Transform livesPanel;
    private Text scoreLabel;
    private Text timerLabel;
    private Text goldNumberLabel;
    private GameObject bestLabelTransform;
    private Transform TimerPanelTransform;
    public Transform GameOverTransform;
    /// <summary>
    /// Filled in Awake in order LifeFull1, LifeFull2, LifeFull3; UpdatePlayerHealth relies on this
    /// order to show lives from the first icon onward.
    /// </summary>
    public List<Transform> lifes = new List<Transform>();
    private Transform gameResultPanel;
    private Transform greenRibbonPanel;
    private Transform redRibbonPanel;
    private Transform blueRibbonPanel;

    private Text informationText;
    private Text enoughGoldText;

    private Animator greenRibbonAnimator;
    private Animator animator;
    private Transform Plus1Transform;
    private Transform GiftAnimation;

    /// <summary>
    /// Reused by UpdateScoreResult, TimeUpdated and GoldNumberChanged; each clears it by setting
    /// Length to 0 before appending.
    /// </summary>
    private StringBuilder stringBuilder = new StringBuilder();

    void Awake()
    {
        // GameObject.Find only returns active objects, so each optional panel is null-checked and
        // later methods test these fields before using them.
        GameObject pausedMenuGameObject = GameObject.Find(GameConstants.PAUSED_MENU_STRING);

        if (pausedMenuGameObject != null)
        {
            pausedMenu = pausedMenuGameObject.transform;
        }

        GameObject pauseMenuGameObject = GameObject.Find(GameConstants.PAUSE_MENU_STRING);

        if (pauseMenuGameObject != null)
        {
            pauseMenu = pauseMenuGameObject.transform;
        }

        GameObject livesPanelGameObject = GameObject.Find(GameConstants.LIVES_PANEL_STRING);

        if (livesPanelGameObject != null)
        {
            livesPanel = livesPanelGameObject.transform;
        }

        GameObject gameLostGameObject = GameObject.Find(GameConstants.GAME_LOST_PANEL);

        if (gameLostGameObject != null)
        {
            gameLostMenu = gameLostGameObject.transform;
        }

        GameObject lifeFull1 = GameObject.Find("LifeFull1");
        GameObject lifeFull2 = GameObject.Find("LifeFull2");
        GameObject lifeFull3 = GameObject.Find("LifeFull3");

        // The three life icons are not null-checked, so they must be active in the scene when
        // Awake runs or these lines throw.
        lifes.Add(lifeFull1.transform);
        lifes.Add(lifeFull2.transform);
        lifes.Add(lifeFull3.transform);

        GameObject gameOverPanelGameObject = GameObject.Find("GameOverPanel");

        if (gameOverPanelGameObject != null)
        {
            GameOverTransform = GameObject.Find("GameOverPanel").transform;
        }

        Transform scoreLabelTransform = GameObject.FindGameObjectWithTag("InGameScoreLabel").transform;
        scoreLabel = scoreLabelTransform.GetComponent<Text>();

        Transform goldNumberLabelTransform = GameObject.FindGameObjectWithTag("InGameGoldTextValue").transform;
        goldNumberLabel = goldNumberLabelTransform.GetComponent<Text>();

        TimerPanelTransform = GameObject.Find("TimerPanel").transform;

        timerLabel = GameObject.Find("TimerLabel").GetComponent<Text>();
        
        // Each subscription here is undone with the same delegate type in OnDestroy; adding a
        // handler means adding its matching RemoveListener there.
        GlobalEventManager.AddListener<int, int>(GlobalEvent.SCORE_RESULT_SENT, UpdateScoreResult);

        GlobalEventManager.AddListener<float>(GlobalEvent.TIME_UPDATED, TimeUpdated);

        GlobalEventManager.AddListener(GlobalEvent.GAME_LOST, GameLost);

        GlobalEventManager.AddListener<int>(GlobalEvent.LIVES_CHANGED, UpdatePlayerHealth);

        GlobalEventManager.AddListener(GlobalEvent.PAUSE_LEVEL, PauseGame);

        GlobalEventManager.AddListener(GlobalEvent.RESUME_LEVEL, ResumeGame);

        GlobalEventManager.AddListener(GlobalEvent.TIME_OUT, ShowTimeOutPanel);

        GlobalEventManager.AddListener(GlobalEvent.FINISHED_FROM_TIME_OUT, ShowTimeOutPanel);

        GlobalEventManager.AddListener(GlobalEvent.CLOSE_RESULT_WINDOW, CloseResultWindow);

        GlobalEventManager.AddListener<int>(GlobalEvent.GOLDS_CHANGED, GoldNumberChanged);

        // LEVEL_STARTED has two handlers: this one resets the score label and the one added below
        // hides the ribbons.
        GlobalEventManager.AddListener<int>(GlobalEvent.LEVEL_STARTED, ResetLevelAttributes);

        GlobalEventManager.AddListener<ArrayList>(GlobalEvent.SCORE_RESULT_ARRIVED, UpdateScoreTexts);

        GlobalEventManager.AddListener<ArrayList>(GlobalEvent.GOLD_RESULT_ARRIVED, UpdateGoldTexts);

        GlobalEventManager.AddListener<BombScript>(GlobalEvent.BOMB_HIT, bombHit);

        GlobalEventManager.AddListener(GlobalEvent.COLLECT_FIRST_GOLD, collectFirstGold);

        GlobalEventManager.AddListener<int>(GlobalEvent.NOTIFY_GIFT_OF_GOLDS, NotifyGiftOfGolds);

        GlobalEventManager.AddListener(GlobalEvent.NOTIFY_ENOUGH_GOLD_TO_UNLOCK_NEW_ITEM, NotifyEnoughToUnlockNewItem);

        GlobalEventManager.AddListener(GlobalEvent.NOTIFY_WATCH_VIDEO, NotifyWatchVideo);

        GlobalEventManager.AddListener(GlobalEvent.VIDEO_WATCHED, VideoWatched);

        GlobalEventManager.AddListener(GlobalEvent.PLAY_PLUS_ONE_ANIMATION, PlayAnimation);

        GlobalEventManager.AddListener(GlobalEvent.SHOW_GRANT_GIFT_ANIMATION, ShowGrantGiftAnimation);

        GlobalEventManager.AddListener<int>(GlobalEvent.LEVEL_STARTED, LevelStarted);

        GlobalEventManager.AddListener<int>(GlobalEvent.LEVEL_RESTARTED, LevelStarted);

        GlobalEventManager.AddListener(GlobalEvent.GENERATE_COINS, coinsGenerated);

        gameResultPanel = GameObject.FindGameObjectWithTag("GameResultWindow").transform;

        // The ribbons are found under the result window by child name, their text components are
        // cached, and then they are hidden so the window opens with no ribbon visible.
        greenRibbonPanel = gameResultPanel.FindChild("GreenRibbon");

        greenRibbonAnimator = greenRibbonPanel.GetComponent<Animator>();

        greenRibbonPanel.gameObject.SetActive(false);

        redRibbonPanel = gameResultPanel.FindChild("RedRibbon");

        informationText = redRibbonPanel.FindChild("MainImage").FindChild("Text").GetComponent<Text>();

        redRibbonPanel.gameObject.SetActive(false);

        blueRibbonPanel = gameResultPanel.FindChild("BlueRibbon");

        enoughGoldText = blueRibbonPanel.FindChild("MainImage").FindChild("Text").GetComponent<Text>();

        blueRibbonPanel.gameObject.SetActive(false);

        Transform container = gameResultPanel.FindChild("Container");

        // PlayerPrefs.GetInt returns 0 when the key is missing, so a new player sees 0 gold.
        goldNumberLabel.text = PlayerPrefs.GetInt("GOLD_NUMBER") + string.Empty;

        // Sets the timer or lives panel for the current level type; OnLevelWasLoaded repeats this
        // when scene index 2 loads.
        UpdateTimerItem();

        Plus1Transform = GameObject.Find("Plus1").transform;
        animator = Plus1Transform.GetComponent<Animator>();
        // The Plus1 animator is stopped and its object hidden so the animation does not play at
        // startup.
        animator.Stop();

        Plus1Transform.gameObject.SetActive(false);

        GiftAnimation = GameObject.FindGameObjectWithTag("GiftAnimation").transform;

    }

    private void PlayGiftAnimation()
    {
        GiftAnimation.gameObject.SetActive(true);
    }

    private void PlayAnimation()
    {
        
    }

    void OnDestroy()
    {
        GlobalEventManager.RemoveListener<int, int>(GlobalEvent.SCORE_RESULT_SENT, UpdateScoreResult);

        GlobalEventManager.RemoveListener<float>(GlobalEvent.TIME_UPDATED, TimeUpdated);

        GlobalEventManager.RemoveListener(GlobalEvent.GAME_LOST, GameLost);

        GlobalEventManager.RemoveListener<int>(GlobalEvent.LIVES_CHANGED, UpdatePlayerHealth);

        GlobalEventManager.RemoveListener(GlobalEvent.PAUSE_LEVEL, PauseGame);

        GlobalEventManager.RemoveListener(GlobalEvent.RESUME_LEVEL, ResumeGame);

        GlobalEventManager.RemoveListener(GlobalEvent.TIME_OUT, ShowTimeOutPanel);

        GlobalEventManager.RemoveListener(GlobalEvent.FINISHED_FROM_TIME_OUT, ShowTimeOutPanel);

        GlobalEventManager.RemoveListener(GlobalEvent.CLOSE_RESULT_WINDOW, CloseResultWindow);

        GlobalEventManager.RemoveListener<int>(GlobalEvent.GOLDS_CHANGED, GoldNumberChanged);

        GlobalEventManager.RemoveListener<int>(GlobalEvent.LEVEL_STARTED, ResetLevelAttributes);

        GlobalEventManager.RemoveListener<ArrayList>(GlobalEvent.SCORE_RESULT_ARRIVED, UpdateScoreTexts);

        GlobalEventManager.RemoveListener<ArrayList>(GlobalEvent.GOLD_RESULT_ARRIVED, UpdateGoldTexts);

        GlobalEventManager.RemoveListener<BombScript>(GlobalEvent.BOMB_HIT, bombHit);

        GlobalEventManager.RemoveListener<int>(GlobalEvent.NOTIFY_GIFT_OF_GOLDS, NotifyGiftOfGolds);

        GlobalEventManager.RemoveListener(GlobalEvent.NOTIFY_ENOUGH_GOLD_TO_UNLOCK_NEW_ITEM, NotifyEnoughToUnlockNewItem);

        GlobalEventManager.RemoveListener(GlobalEvent.NOTIFY_WATCH_VIDEO, NotifyWatchVideo);

        GlobalEventManager.RemoveListener(GlobalEvent.VIDEO_WATCHED, VideoWatched);

        GlobalEventManager.RemoveListener(GlobalEvent.PLAY_PLUS_ONE_ANIMATION, PlayAnimation);

        GlobalEventManager.RemoveListener(GlobalEvent.SHOW_GRANT_GIFT_ANIMATION, ShowGrantGiftAnimation);

        GlobalEventManager.RemoveListener<int>(GlobalEvent.LEVEL_STARTED, LevelStarted);

        GlobalEventManager.RemoveListener<int>(GlobalEvent.LEVEL_RESTARTED, LevelStarted);

        GlobalEventManager.RemoveListener(GlobalEvent.COLLECT_FIRST_GOLD, collectFirstGold);

        GlobalEventManager.RemoveListener(GlobalEvent.GENERATE_COINS, coinsGenerated);

    }

    private void LevelStarted(int levelNumber)
    {
        // Clears any ribbons left from the previous result window on both a new start and a
        // restart.
        greenRibbonPanel.gameObject.SetActive(false);
        redRibbonPanel.gameObject.SetActive(false);
        blueRibbonPanel.gameObject.SetActive(false);
    }

    private void NotifyGiftOfGolds(int valueToContribute)
    {
        ShowNotificationPanel();
    }

    private void NotifyEnoughToUnlockNewItem()
    {
        ShowNotificationPanel();   
    }

    private void NotifyWatchVideo()
    {
        ShowNotificationPanel();
    }

    private void VideoWatched()
    {
        HideNotificationPanel();
    }

    private void ShowNotificationPanel()
    {
    }

    /// <summary>
    /// Only the green ribbon is hidden here; the red and blue ribbons stay as they are.
    /// </summary>
    private void HideNotificationPanel()
    {
        greenRibbonPanel.gameObject.SetActive(false);
    }

    private void bombHit(BombScript bombScript)
    {
        // Only levels that are not time-based hide the pause menu when a bomb hits.
        if (!Setup.timeBasedLevel)
        {
            if (pauseMenu != null)
            {
                pauseMenu.gameObject.SetActive(false);
            }
        }
    }

    private void ResetLevelAttributes(int levelType)
    {
        scoreLabel.text = "0";
    }

    /// <summary>
    /// Random.Range with int bounds excludes the upper bound, so when both gift kinds are available
    /// type is 0 (sword) or 1 (background); with only one kind it is fixed, and with neither it
    /// stays -1.
    /// </summary>
    private void ShowGrantGiftAnimation()
    {
        int type = -1;

        if (Setup.HaveSwordGifts() && Setup.HaveBackgroundGifts())
        {
            type = UnityEngine.Random.Range(0,2);   
        }
        else if (Setup.HaveSwordGifts())
        {
            type = 0;
        }
        else if (Setup.HaveBackgroundGifts())
        {
            type = 1;
        }

        PlayerManager.goingToGiftChooser = false;

        UIActionManager.selectionType = type;

        // Both selection indexes are reset to 0 before the gift animation is shown and the gift is
        // applied.
        UIActionManager.currentSelectedBackgroundIndex = 0;

        UIActionManager.currentSelectedSwordIndex = 0;

        GiftAnimation.gameObject.SetActive(true);

        AssingValuesConsumedGift();
    }

    /// <summary>
    /// The tick value from Setup picks an entry from the matching selection array, and that entry
    /// is broadcast as tick change, purchase at ITEM_PRICE_VALUE, and selection change, in that
    /// order. Any selectionType other than 0, including the -1 left when no gift kind is available,
    /// takes the background branch.
    /// </summary>
    private void AssingValuesConsumedGift()
    {
        if (UIActionManager.selectionType == 0)
        {
            int currentTickValue = Setup.GetSwordTickValue();

            int valueToAssign = Setup.bladSelectionIndex[currentTickValue];

            GlobalEventManager.Broadcast(GlobalEvent.TICK_VALUE_CHANGED, currentTickValue, valueToAssign);

            GlobalEventManager.Broadcast(GlobalEvent.CONFIRM_PURCHASE_ITEM, valueToAssign, GameConstants.ITEM_PRICE_VALUE);

            GlobalEventManager.Broadcast<int, bool>(GlobalEvent.SWORD_SELECTION_CHANGED, valueToAssign, true);
        }
        else
        {
            int currentTickValue = Setup.GetBackgroundTickValue();

            int valueToAssign = Setup.backgroundSelectionIndex[currentTickValue];

            GlobalEventManager.Broadcast(GlobalEvent.TICK_VALUE_CHANGED, currentTickValue, valueToAssign);

            GlobalEventManager.Broadcast(GlobalEvent.CONFIRM_PURCHASE_ITEM, valueToAssign, GameConstants.ITEM_PRICE_VALUE);

            GlobalEventManager.Broadcast(GlobalEvent.BACKGROUND_SELECTION_CHANGED, valueToAssign);   
        }
    }

    /// <summary>
    /// Shows the paused overlay and hides the pause, game-lost and game-over panels; PauseGame
    /// calls this just before freezing time.
    /// </summary>
    public void ShowPausedMenu()
    {
        if (pausedMenu != null)
        {
            pausedMenu.gameObject.SetActive(true);
        }

        if (pauseMenu != null)
        {
            pauseMenu.gameObject.SetActive(false);
        }

        if (gameLostMenu != null)
        {
            gameLostMenu.gameObject.SetActive(false);
        }

        if (GameOverTransform != null)
        {
            GameOverTransform.gameObject.SetActive(false);
        }
    }

    private void CloseResultWindow()
    {
        gameResultPanel.gameObject.SetActive(false);
        HideNotificationPanel();
    }

    /// <summary>
    /// Shows the pause menu and hides the paused overlay, game-lost panel, game-over panel, result
    /// window and green ribbon; ResumeGame calls it after restoring time scale.
    /// </summary>
    public void ShowPauseMenu()
    {
        if (pauseMenu != null)
        {
            pauseMenu.gameObject.SetActive(true);
        }

        if (pausedMenu != null)
        {
            pausedMenu.gameObject.SetActive(false);
        }

        if (gameLostMenu != null)
        {
            gameLostMenu.gameObject.SetActive(false);
        }

        if (GameOverTransform != null)
        {
            GameOverTransform.gameObject.SetActive(false);
        }

        if(gameResultPanel != null)
        {
            gameResultPanel.gameObject.SetActive(false);
        }

        HideNotificationPanel();
    }

    private void UpdateScoreTexts(ArrayList itemsList)
    {
        // Expects at least two entries: index 0 is the score and index 1 the best score, both
        // turned into text by string concatenation.
        informationText.text = "Score: " + itemsList[0] + " Best score: " + itemsList[1];
    }

    private void UpdateGoldTexts(ArrayList goldItemsList)
    {
    }

    /// <summary>
    /// Opens the result window and starts delayed ribbons: red always, green only when the rewarded
    /// video is ready, and blue for at most one gold offer. The two blue-ribbon conditions test
    /// FIRST_TIME in opposite ways, so only one applies unless FIRST_TIME changes between them.
    /// </summary>
    public void ShowGameOverPanel()
    {
        if (pauseMenu != null)
        {
            pauseMenu.gameObject.SetActive(true);
        }

        if (pausedMenu != null)
        {
            pausedMenu.gameObject.SetActive(false);
        }
        
        if (gameResultPanel != null)
        {
            gameResultPanel.gameObject.SetActive(true);

            StartCoroutine(ShowGoldsAndNumbersRibbonWhile());

            // The red ribbon's text comes from UpdateScoreTexts when SCORE_RESULT_ARRIVED is
            // raised.
            GlobalEventManager.Broadcast(GlobalEvent.QUERY_RESULT_INFO);

            if(PlayerManager.FIRST_TIME && PlayerManager.goldNumberStatic < GameConstants.ITEM_PRICE_VALUE)
            {
                collectionOperation = 1;

                StartCoroutine(UpdateEnoughGoldsWhile("Free gift of gold coins"));
            }

            if (Advertisement.IsReady("rewardedVideo"))
            {
                StartCoroutine(ShowWatchVideoRibbonWhile());
            }

            if (Setup.CanHaveMoreGifts() && !PlayerManager.FIRST_TIME)
            {
                collectionOperation = 2;

                StartCoroutine(UpdateEnoughGoldsWhile("Win a prize"));
            }
        }
    }

    /// <summary>
    /// Moves to the prize offer only once the static gold count reaches the item price; for
    /// example, with a price of 100, 99 coins does nothing and 100 calls collectFirstGold.
    /// </summary>
    private void coinsGenerated()
    {
        if (PlayerManager.goldNumberStatic >= GameConstants.ITEM_PRICE_VALUE)
        {
            collectFirstGold();
        }   
    }

    /// <summary>
    /// In mode 1 the free-gold ribbon is hidden at once. Mode then becomes 2, and the blue ribbon
    /// reappears after a short delay with the prize text.
    /// </summary>
    private void collectFirstGold()
    {
        if (collectionOperation == 1)
        {
            blueRibbonPanel.gameObject.SetActive(false);
        }

        collectionOperation = 2;

        StartCoroutine(UpdateEnoughGoldsWhile("Win a prize"));
    }

    /// <summary>
    /// Each of these coroutines waits a random 0.1 to 0.5 seconds, so the ribbons of one result
    /// window can appear in any order. WaitForSeconds uses scaled time, so while timeScale is 0 the
    /// wait does not finish.
    /// </summary>
    private IEnumerator ShowWatchVideoRibbonWhile()
    {
        yield return new WaitForSeconds(UnityEngine.Random.Range(0.1f,0.5f));

        ShowWatchVideoRibbon();
    }

    private IEnumerator ShowGoldsAndNumbersRibbonWhile()
    {
        yield return new WaitForSeconds(UnityEngine.Random.Range(0.1f, 0.5f));

        ShowGoldsAndNumbersRibbon();
    }

    private IEnumerator UpdateEnoughGoldsWhile(string value)
    {
        yield return new WaitForSeconds(UnityEngine.Random.Range(0.1f, 0.5f));

        UpdateEnoughGolds(value);
    }

    private void ShowWatchVideoRibbon()
    {
        greenRibbonPanel.gameObject.SetActive(true);
    }

    private void ShowGoldsAndNumbersRibbon()
    {
        redRibbonPanel.gameObject.SetActive(true);
    }

    private void UpdateEnoughGolds(string valueString)
    {
        blueRibbonPanel.gameObject.SetActive(true);

        enoughGoldText.text = valueString;
    }

    public void ShowTimeOutPanel()
    {
        TimerPanelTransform.gameObject.SetActive(false);
    }

    public void HideTimeOutPanel()
    {
    }

    /// <summary>
    /// Time-based levels show the timer and hide the lives panel; other levels do the reverse.
    /// livesPanel is used without a null check here.
    /// </summary>
    private void UpdateTimerItem()
    {
        if (Setup.timeBasedLevel)
        {
            TimerPanelTransform.gameObject.SetActive(true);
            livesPanel.gameObject.SetActive(false);
        }
        else
        {
            TimerPanelTransform.gameObject.SetActive(false);
            livesPanel.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Only scene index 2 refreshes the timer and lives panels.
    /// </summary>
    void OnLevelWasLoaded(int level)
    {
        if (level == 2)
        {
            UpdateTimerItem();
        }
    }

    public void GameLost()
    {
        ShowGameOverPanel();
    }

    public void PauseGame()
    {
        ShowPausedMenu();
        // A timeScale of 0 stops scaled time, so Update-driven movement using deltaTime and any
        // running WaitForSeconds delays halt until ResumeGame sets it back to 1.
        Time.timeScale = 0;
    }

    public void ResumeGame()
    {
        Time.timeScale = 1;
        ShowPauseMenu();
    }

    /// <summary>
    /// Hides every life icon, then shows the first numberOfLives of them; for 2 lives, LifeFull1
    /// and LifeFull2 show and LifeFull3 stays hidden. numberOfLives must not exceed lifes.Count
    /// (3), or the second loop indexes past the list and throws.
    /// </summary>
    public void UpdatePlayerHealth(int numberOfLives)
    {
        for (int index = 0; index < lifes.Count; index++)
        {
            lifes[index].gameObject.SetActive(false);
        }

        for (int index = 0; index < numberOfLives; index++)
        {
            lifes[index].gameObject.SetActive(true);
        }
    }

    private void UpdateScoreResult(int value, int highScore)
    {
        // The label receives only the current value; highScore is appended and then cleared before
        // value is written.
        stringBuilder.Length = 0; 

        stringBuilder.Append(highScore);

        stringBuilder.Length = 0; 

        stringBuilder.Append(value);

        scoreLabel.text = stringBuilder.ToString();
    }

    private void TimeUpdated(float value)
    {
        // Only seconds within the current minute are shown: 75.4 gives time 15.4 and the label
        // "00:15", while 7.9 gives "00:07" through the branch that adds a leading zero.
        float time = (value % 60);

        stringBuilder.Length = 0; 

        if ((int)time < 10)
        {
            stringBuilder.Append("00:0" + (int)time);
        }
        else
        {
            stringBuilder.Append(timeFirstChars + (int)time);
        }

        // value % 60 turns exactly 60 into 0, which would print "00:00", so that case is replaced
        // with "01:00".
        if (value == 60)
        {
            stringBuilder.Length = 0; 

            stringBuilder.Append(oneMinute);
        }

        timerLabel.text = stringBuilder.ToString();
    }

    private void GoldNumberChanged(int numberOfGold)
    {
        // The gold label shows the count exactly as received, with no padding or separators.
        stringBuilder.Length = 0; 

        stringBuilder.Append(numberOfGold);

        goldNumberLabel.text = stringBuilder.ToString();
    }
}
