/*
 * Turns UI button taps into GlobalEventManager broadcasts or scene loads, leaving the showing and
 * hiding of panels to listeners such as UIManager. Sword and background taps check unlock state
 * through Setup. An unlocked item broadcasts its selection. A locked one records selectionType and
 * goes through ShowPurchaseWindow, which either requests the purchase dialog at
 * GameConstants.ITEM_PRICE_VALUE or shows the not-enough-gold panel. The public static fields
 * expose selection state to other classes.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;


public class UIActionManager : MonoBehaviour {
	
    /// <summary>
    /// Holds SelectionType.SWORD or SelectionType.BACKGROUND, set just before a purchase window is
    /// requested, and records which kind of locked item the pending index refers to.
    /// </summary>
    public static int selectionType;

    public static int currentSelectedSwordIndex = -1;
    public static int currentSelectedPrice = -1;

    // BackGround Index Set by Tapping item in Tablist
    public static int currentSelectedBackgroundIndex = -1;
    public static int currentSelectedBackgroundPrice = -1;
	
    public void PauseGame(){  
		// Pause the Game Play
		GlobalEventManager.Broadcast(GlobalEvent.PAUSE_LEVEL);
    }
	
    public void ResumeGame(){

		GlobalEventManager.Broadcast(GlobalEvent.RESUME_LEVEL);
    }

    public void RestartCurrentLevel() {

        // Application.LoadLevel switches scenes only at the end of the frame, so the flag, time
        // scale and broadcast below still run in the current scene.
        Application.LoadLevel(GameConstants.LEVEL_2);

        PlayerManager.CAN_PLAY = true;

        // Time.timeScale carries across scene loads, so a paused scale of 0 would otherwise follow
        // into the reloaded level.
        Time.timeScale = 1;

        // Listeners receive 1 for a time-based level and 0 otherwise.
        if(Setup.timeBasedLevel){
            GlobalEventManager.Broadcast<int>(GlobalEvent.LEVEL_RESTARTED, 1);
        }
        else{
            GlobalEventManager.Broadcast<int>(GlobalEvent.LEVEL_RESTARTED, 0);
        }
    }

    public void PlayGame() {

        // Normal play maps to DO_CREATION_ITEM_TWO and time-based play to DO_CREATION_ITEM_ONE;
        // keep this pairing in step with the listeners.
        GlobalEventManager.Broadcast(GlobalEvent.DO_CREATION_ITEM_TWO);
    }

    public void PlayGameTimeBased() {

        GlobalEventManager.Broadcast(GlobalEvent.DO_CREATION_ITEM_ONE);
    }
	
	public void GoHome(){
		// Resume the Game Paly
		PlayerManager.CAN_PLAY = true;
		// RESUME_LEVEL goes out before the load takes effect, so listeners still in this scene
		// leave their paused state first.
		GlobalEventManager.Broadcast(GlobalEvent.RESUME_LEVEL);		
		Application.LoadLevel(GameConstants.LEVEL_1);
	}

    public void ShowUIConfigurations() {
        GlobalEventManager.Broadcast(GlobalEvent.OPEN_CHOOSER_PANEL_EVENT);
    }

    public void SwordSelectionChanged( int value) {

        // A locked sword opens the purchase window instead, or the not-enough-gold panel.
        bool result = Setup.CheckUnlocked(value);

        if (result) {
            GlobalEventManager.Broadcast<int, bool>(GlobalEvent.SWORD_SELECTION_CHANGED, value, false);
        } else {
            selectionType = SelectionType.SWORD;
            ShowPurchaseWindow(value);
        }
        
    }

    void ShowPurchaseWindow(int value) {
        // Only the flat ITEM_PRICE_VALUE is compared, and equal gold is enough. With a price of
        // 100, a player with 100 gold sees the purchase window and one with 99 sees the not-enough
        // panel.
        if (PlayerManager.goldNumberStatic >= GameConstants.ITEM_PRICE_VALUE) {
            GlobalEventManager.Broadcast<int, int>(GlobalEvent.SHOWE_INDIVIDUAL_PURCHASE_WINDOW, value, GameConstants.ITEM_PRICE_VALUE);
        } else {
            GlobalEventManager.Broadcast(GlobalEvent.SHOW_DONT_HAVE_ENOUGH);
        }
    }

	
	public void CloseChooserPanel() {
		GlobalEventManager.Broadcast(GlobalEvent.CLOSE_CHOOSER_PANEL_EVENT);
	}

    /// <summary>
    /// Does the same as GoHome, but first tells the result window to close.
    /// </summary>
    public void CloseResultWindow() {
        GlobalEventManager.Broadcast(GlobalEvent.CLOSE_RESULT_WINDOW);
        // Resume the Game Paly
        PlayerManager.CAN_PLAY = true;
        GlobalEventManager.Broadcast(GlobalEvent.RESUME_LEVEL);
        Application.LoadLevel(GameConstants.LEVEL_1);
    }
	
	public void CloseIndividualPurchaseWindow() {
		// To ChooserChildrenController( The Class which controls all the items)
		GlobalEventManager.Broadcast(GlobalEvent.CLOSE_INDIVIDUAL_PURCHASE_WINDOW);
	}

	public void ConfirmPurchaseItem() {

		// Only signals TICK_PURCHASE_WINDOW; UIManager reacts by hiding the confirm and cancel
		// buttons.
		GlobalEventManager.Broadcast(GlobalEvent.TICK_PURCHASE_WINDOW);
    }

    public void BackgroundSelectionChanged(int value) {

        // Mirrors SwordSelectionChanged, but the unlocked broadcast carries only the index.
        bool result = Setup.CheckUnlockedBackground(value);

        if (result) {
            GlobalEventManager.Broadcast<int>(GlobalEvent.BACKGROUND_SELECTION_CHANGED, value);
        } else {
            selectionType = SelectionType.BACKGROUND;
            ShowPurchaseWindow(value);
        }
    }
	
	public void CancelPurchaseItem() {

		// Broadcasts the same event as CloseIndividualPurchaseWindow, so cancel and close act the
		// same.
		GlobalEventManager.Broadcast(GlobalEvent.CLOSE_INDIVIDUAL_PURCHASE_WINDOW);
	}

	public void HideDontHaveEnough() {
        GlobalEventManager.Broadcast(GlobalEvent.HIDE_DONT_HAVE_ENOUGH);
    }
	
	// The Tab Button
	public void ChangeToBladsTab() {
        GlobalEventManager.Broadcast(GlobalEvent.SWITCH_TO_BLADS);
    }
	
	// The Tab Button
	public void ChangeToBackgroundsTab() {
        GlobalEventManager.Broadcast(GlobalEvent.SWITCH_TO_BACKGROUNDS);
    }



	public void PlayVideoAdd() {
		// Opens the confirmation dialog only; PlayVideoAddReal is the handler that asks for
		// playback.
		GlobalEventManager.Broadcast(GlobalEvent.SHOW_VIDEO_ADD_DIALOG);
	}

	public void PlayVideoAddReal() {
        GlobalEventManager.Broadcast(GlobalEvent.PLAY_VIDEO);
    }

	public void CollectFirstGold() {
		GlobalEventManager.Broadcast(GlobalEvent.COLLECT_FIRST_GOLD);
	}

    public void CollectGift() {

        // When collectionOperation is 1, the handler grants gold directly and spawns coins. Any
        // other value sends the player toward the gift chooser through its animation.
        if (Menus.collectionOperation == 1) {
            GlobalEventManager.Broadcast(GlobalEvent.COLLECT_FIRST_GOLD);
			GlobalEventManager.Broadcast(GlobalEvent.GENERATE_COINS);
        } else {
            // Go to GiftChooserNow.
            PlayerManager.goingToGiftChooser = true;
            GlobalEventManager.Broadcast(GlobalEvent.SHOW_GRANT_GIFT_ANIMATION);
        }
    }

    public void GoToGifts(int valueSelection) {
        
        // The static flag is set before build index 1 loads, so it is already true when that
        // scene's objects start; valueSelection plays no part.
        PlayerManager.goingToGiftChooser = true;
        SceneManager.LoadScene(1);
    }

    public void PlayGameFromChooser(){
        // Closes the purchase window, chooser and gift animation before play starts.
        GlobalEventManager.Broadcast(GlobalEvent.CLOSE_INDIVIDUAL_PURCHASE_WINDOW);
        GlobalEventManager.Broadcast(GlobalEvent.CLOSE_CHOOSER_PANEL_EVENT);
        GlobalEventManager.Broadcast(GlobalEvent.CLOSE_GIFT_ANIMATION);

       // PlayerPrefs.GetInt returns 0 for a missing key, so 1 starts normal play and anything
       // else, including no saved value, starts time-based play.
       int operatingMode = PlayerPrefs.GetInt("leatestModePlayed");
        if(operatingMode == 1){
            Setup.PlayGame();
        }else{
            Setup.PlayGameTimeBased();
        }
    }

	public void ToggleSoundOnOff() {
        PlayerManager.ToggleSoundOnOff();
    }

	public void ShowCreditsDialog() {
        GlobalEventManager.Broadcast(GlobalEvent.SHOW_CREDITS_DIALOG);
    }

	public void HideCreditsDialog() {
        GlobalEventManager.Broadcast(GlobalEvent.CLOSE_CREDITS_DIALOG);
    }
    public void CloseWatchVideoDialog() {
        GlobalEventManager.Broadcast(GlobalEvent.HIDE_VIDEO_ADD_DIALOG);
    }

    public void ShareApplication() {

        string appLink = "https://play.google.com/store/apps/details?id=YOUR_PACKAGE_ID";

        appLink = "https://go.onelink.me/YOUR_ONELINK_ID?pid=ingamereferral";

		Utils.ShowShare("Share candy slice with your friends", appLink);
    }
}
