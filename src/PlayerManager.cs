/*
 * Tracks the player's lives, gold balance, sword and background choice and sound setting, reacting
 * to global events that Awake subscribes and OnDestroy unsubscribes. Gold, sword and background
 * choices, the first-time flag and the sound flag are saved through PlayerPrefs. Every gold change
 * goes through SaveNumberOfGolds, which also refreshes the static mirror goldNumberStatic and
 * broadcasts GOLDS_CHANGED. Lives, the play flags, the first-time flag and the sound flag are
 * static, so they outlive this object and scene changes.
 */
using UnityEngine;
using System.Collections;
using System;

public class PlayerManager : MonoBehaviour {	
	/// <summary>
	/// Refilled to 3 by UPDATE_PLAYER_INFO, and life candies never raise it above 3.
	/// </summary>
	public static int lifes = 3;
	public static bool ALIVE = true;
	public static bool CAN_PLAY = true;
	private int goldsNumber = 1;
    /// <summary>
    /// Gold gained since the current level started, restarted or loaded; reported by
    /// SendResultInformation.
    /// </summary>
    private int goldsCollectedPerLevel;
	
	private GameObject selectedSword;
	private GameObject selectedBackground;

	/// <summary>
	/// Static copy of goldsNumber, kept in step by Awake, Start and SaveNumberOfGolds, so static
	/// checks need no instance.
	/// </summary>
	public static int goldNumberStatic = 1;
	public static bool goingToGiftChooser;
	private int leatestModePlayed;
	
	public static bool FIRST_TIME = true;
	public static bool playSound = true;
	
	private int selectedSwordIndex;
	private int selectedBackgroundIndex;

	void Awake() {
		GlobalEventManager.AddListener <CandyObject,bool> (GlobalEvent.CANDY_FELL,CandyFell);
		GlobalEventManager.AddListener(GlobalEvent.KILL_PLAYER,KillPlayerImmediate);
		GlobalEventManager.AddListener<BombScript> (GlobalEvent.BOMB_HIT,BombHit);
		GlobalEventManager.AddListener(GlobalEvent.UPDATE_PLAYER_INFO, UpdatePlayerInfo);
		GlobalEventManager.AddListener<int,bool> (GlobalEvent.SWORD_SELECTION_CHANGED,ChangeSelectedSword);
		GlobalEventManager.AddListener<int> (GlobalEvent.BACKGROUND_SELECTION_CHANGED,ChangeSelectedBackground);
		GlobalEventManager.AddListener<CandyObject> (GlobalEvent.GOLD_CANDY_SLICED, GoldCandySliced);
		GlobalEventManager.AddListener(GlobalEvent.QUERY_RESULT_INFO, SendResultInformation);
		GlobalEventManager.AddListener<int,int> (GlobalEvent.CONFIRM_PURCHASE_ITEM, PurchaseItemDone);
		GlobalEventManager.AddListener (GlobalEvent.VIDEO_WATCHED,VideoWatched);
		GlobalEventManager.AddListener (GlobalEvent.COLLECT_FIRST_GOLD,CollectFirstGold);
		GlobalEventManager.AddListener<CandyObject>(GlobalEvent.LIFE_CANDY_SLICED, LifeCandySliced);
        GlobalEventManager.AddListener<int>(GlobalEvent.LEVEL_STARTED,LevelStarted);
        GlobalEventManager.AddListener<int>(GlobalEvent.LEVEL_RESTARTED,LevelStarted);

		
		// Missing keys read as 0, so a new install starts with sword 0 and no gold.
		selectedSwordIndex = PlayerPrefs.GetInt("SWORD_SELECTION");
		goldsNumber = PlayerPrefs.GetInt("GOLD_NUMBER");
		goldNumberStatic = goldsNumber;
		String firstTimeTest = PlayerPrefs.GetString("FIRST_TIME");
		
		// Any stored non-empty value means the first-time state is over.
		if(string.IsNullOrEmpty(firstTimeTest)){
			FIRST_TIME = true;
		}else {
			FIRST_TIME = false;	
		}
		
		String soundOn = PlayerPrefs.GetString("SOUND_ON");
		
		// A missing key means sound on; any stored value other than "yes" means off.
		if(string.IsNullOrEmpty(soundOn)){
			playSound = true;
		}else if(soundOn.Equals("yes")){
			playSound = true;
		}else{
			playSound = false;		
		}
	}
	
	/// <summary>
	/// Announcing the balance here rather than in Awake lets listeners added in other objects'
	/// Awake receive GOLDS_CHANGED.
	/// </summary>
	void Start() {
		goldsNumber = PlayerPrefs.GetInt("GOLD_NUMBER");
		goldNumberStatic = goldsNumber;
		GlobalEventManager.Broadcast (GlobalEvent.GOLDS_CHANGED, goldsNumber);
	}
	
	void OnDestroy()
	{
		GlobalEventManager.RemoveListener <CandyObject,bool> (GlobalEvent.CANDY_FELL,CandyFell);
        GlobalEventManager.RemoveListener(GlobalEvent.KILL_PLAYER, KillPlayerImmediate);
		GlobalEventManager.RemoveListener<BombScript> (GlobalEvent.BOMB_HIT,BombHit);
		GlobalEventManager.RemoveListener(GlobalEvent.UPDATE_PLAYER_INFO, UpdatePlayerInfo);
		GlobalEventManager.RemoveListener<int, bool> (GlobalEvent.SWORD_SELECTION_CHANGED,ChangeSelectedSword);
		GlobalEventManager.RemoveListener<CandyObject> (GlobalEvent.GOLD_CANDY_SLICED, GoldCandySliced);
		GlobalEventManager.RemoveListener (GlobalEvent.QUERY_RESULT_INFO, SendResultInformation);
		GlobalEventManager.RemoveListener<int,int> (GlobalEvent.CONFIRM_PURCHASE_ITEM, PurchaseItemDone);
		GlobalEventManager.RemoveListener<int> (GlobalEvent.BACKGROUND_SELECTION_CHANGED, ChangeSelectedBackground);
		GlobalEventManager.RemoveListener (GlobalEvent.VIDEO_WATCHED, VideoWatched);
		GlobalEventManager.RemoveListener (GlobalEvent.COLLECT_FIRST_GOLD, CollectFirstGold);
		GlobalEventManager.RemoveListener<CandyObject> (GlobalEvent.LIFE_CANDY_SLICED, LifeCandySliced);
        GlobalEventManager.RemoveListener<int>(GlobalEvent.LEVEL_STARTED, LevelStarted);
        GlobalEventManager.RemoveListener<int>(GlobalEvent.LEVEL_RESTARTED, LevelStarted);
	}

    void LevelStarted(int level)
    {
        goldsCollectedPerLevel = 0;
    }

	private void LifeCandySliced(CandyObject candyObject) {
		// Example: 2 lives become 3 and LIVES_CHANGED carries 3; at 3 nothing changes and nothing
		// is broadcast.
		if (lifes < 3) {
			lifes++;
			GlobalEventManager.Broadcast (GlobalEvent.LIVES_CHANGED, lifes);
		}
	}

	public static bool UserHaveEnoughMoneyForGifts() {
		return goldNumberStatic >= 100;
	}
	
	private void SendResultInformation() {
		// Answers QUERY_RESULT_INFO with a one-element list holding this level's gold.
		ArrayList list = new ArrayList();
        list.Add(goldsCollectedPerLevel);
		
		GlobalEventManager.Broadcast(GlobalEvent.GOLD_RESULT_ARRIVED, list);
	}
	
	public void IncrementLife() {
	}

	private void GoldCandySliced(CandyObject candyObject) {
        IncreamentNumberOfGold(1);
	}

	
	private void UpdatePlayerInfo() {
		lifes = 3;
		GlobalEventManager.Broadcast(GlobalEvent.LIVES_CHANGED,lifes);
	}
	
	// Listner when the candy fell
	public void CandyFell(CandyObject candyObject, bool generatedAtPowerUp) {
		CandyGenerator candyGenerator = GameUtils.GetCandyGeneratorScript();
		// Only in levels that are not time-based, and never for bombs, power-up spawns or candies
		// carrying a power-up.
		if(!Setup.timeBasedLevel && !(candyObject is BombScript) && !generatedAtPowerUp && candyObject.powerUpType == GameConstants.POWERUPS_ENUM.none) {
			HurtPlayer();
		}
	}
	
	// when a cundy fell, use this to decrement the live
	public void HurtPlayer() {
		if(!CAN_PLAY) {
			return;
		}
		CandyGenerator candyGenerator = GameUtils.GetCandyGeneratorScript();
		// No lives are lost while the generator is in fierce mode.
		if(candyGenerator.FierceMode) {
			return;
		}
		// Keeps lives from going below zero. Example: with 1 life, lives become 0, LOST_LIFE,
		// LIVES_CHANGED(0) and PLAYER_DIED go out, and CAN_PLAY false makes later calls return at
		// once.
		if((lifes - 1)>=0) {
			lifes--;
			GlobalEventManager.Broadcast(GlobalEvent.LOST_LIFE);
		}
		GlobalEventManager.Broadcast(GlobalEvent.LIVES_CHANGED,lifes);
		// Player died
		if(lifes == 0) {
			CAN_PLAY = false;
			GlobalEventManager.Broadcast(GlobalEvent.PLAYER_DIED);
		}
	
	}
	
	// Bomb The BOMB
	public void BombHit(BombScript script) {
		// Lives are zeroed first so the LIVES_CHANGED sent by KillPlayerImmediate reports 0.
		if(!Setup.timeBasedLevel) {
			lifes = 0;
			KillPlayerImmediate();
		}
	}
	
	/// <summary>
	/// Leaves the life count as it is, so a KILL_PLAYER event broadcasts the remaining lives.
	/// </summary>
	public void KillPlayerImmediate() {
		CAN_PLAY = false;
		GlobalEventManager.Broadcast(GlobalEvent.PLAYER_DIED);
		GlobalEventManager.Broadcast(GlobalEvent.LIVES_CHANGED,lifes);
	}
	
	
	
	public int GetLifes() {
		return lifes;
	}

	public void ChangeSelectedSword(int value, bool fromGift){
		selectedSwordIndex = value;
		PlayerPrefs.SetInt("SWORD_SELECTION", value);
		GlobalEventManager.Broadcast(GlobalEvent.SWORD_SELECTION_CHANGED_TOOKEFFECT, value);
	}
	
	public void ChangeSelectedBackground(int value){
		selectedBackgroundIndex = value;
		PlayerPrefs.SetInt("BACKGROUND_SELECTION", value);
		GlobalEventManager.Broadcast(GlobalEvent.BACKGROUND_SELECTION_CHANGED_TOOKEFFECT, value);

    }
	
	public int getSelectedSword() {
		return selectedSwordIndex;
	}
	
	// maintain gold
	public void IncreamentNumberOfGold(int value) {
        // Counts toward both this level's total and the saved balance.
        goldsCollectedPerLevel += value;
		SaveNumberOfGolds(goldsNumber + value);
	}
	
	
	void OnLevelWasLoaded(int level) {
        goldsCollectedPerLevel = 0;
	}
	
	
	private void VideoWatched() {
		SaveNumberOfGolds(goldsNumber + 10);
		GlobalEventManager.Broadcast(GlobalEvent.GENERATE_COINS);
	}
	
	public void PurchaseItemDone(int selectionIndex,int valueInGolds) {
			// Example: 150 gold and a price of 100 leave 50; a price of 200 leaves 150 with no
			// broadcast.
			if((goldsNumber - valueInGolds) >= 0) {
				// we have enough money
				int num = goldsNumber - valueInGolds;
				SaveNumberOfGolds(num);
			}
	}
	
	private void CollectFirstGold() {
		// Tops the balance up to exactly ITEM_PRICE_VALUE when below it; the unlock notice goes
		// out either way.
		int extra = GameConstants.ITEM_PRICE_VALUE - goldsNumber;
		if(extra > 0) {
			SaveNumberOfGolds(GameConstants.ITEM_PRICE_VALUE);
		}
		GlobalEventManager.Broadcast (GlobalEvent.NOTIFY_ENOUGH_GOLD_TO_UNLOCK_NEW_ITEM);
	}
	
	private void SaveNumberOfGolds(int numberOfGolds) {
		PlayerPrefs.SetInt("GOLD_NUMBER", numberOfGolds);
		goldsNumber = numberOfGolds;
		goldNumberStatic = goldsNumber;
		
		// Stores a non-empty value so later Awake calls also see the first-time state as over.
		if(FIRST_TIME && goldsNumber >= GameConstants.ITEM_PRICE_VALUE) {
			PlayerPrefs.SetString("FIRST_TIME","FIRST_TIME");
			FIRST_TIME = false;
		}
		GlobalEventManager.Broadcast (GlobalEvent.GOLDS_CHANGED, goldsNumber);
	}
	
	public static void MuteSound() {
		PlayerPrefs.SetString("SOUND_ON", "no");
		playSound = false;
		
		GlobalEventManager.Broadcast(GlobalEvent.SOUND_CONFIG_CHANGED, playSound);
		
		
	}
	
	public static void UnMuteSound() {
		PlayerPrefs.SetString("SOUND_ON", "yes");
		playSound = true;
		
		GlobalEventManager.Broadcast(GlobalEvent.SOUND_CONFIG_CHANGED, playSound);
	}


	/// <summary>
	/// Routes through MuteSound or UnMuteSound so the setting is saved and SOUND_CONFIG_CHANGED is
	/// sent.
	/// </summary>
	public static void ToggleSoundOnOff()
	{
		if(playSound)
			MuteSound();
		else
			UnMuteSound();
	}
	

}
