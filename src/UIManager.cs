/*
 * Controls which menu panels and dialogs are visible. Awake finds each object by tag, subscribes
 * handlers to GlobalEventManager events, and starts with the chooser, purchase window,
 * not-enough-gold panel, credits, video dialog and video button hidden. Handlers answer broadcasts
 * such as those from UIActionManager by toggling GameObjects. Those that open the chooser, video
 * dialog, purchase window or not-enough panel first call CloseAllPopups. Every tagged object must
 * be present and active when Awake runs, since tag lookup skips inactive objects and a miss throws
 * on .transform.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class UIManager : MonoBehaviour {

	Transform chooserPanel;
	/// <summary>
	/// Main gold counter; blanked in Awake and then written by GoldNumberChanged from each
	/// GOLDS_CHANGED value.
	/// </summary>
	Text goldRushText;

	Transform itemDisplayPanel;
	Transform confirmButton;
	Transform cancelButton;

	Transform youDontHaveEnoughPanel;
	Transform youDontHaveEnoughButton;

	Transform backgroundsPanel;
    Transform bladsPanel;

	Transform WatchVideoDialogTransform;
	Transform CloseWatchVideoDialogTransform;

	Transform videoAddTransform;

	Vector3 localPosition;

	Transform SoundOnImageTransform;
	Transform SoundOffImageTransform;

	Transform CreditsDialogTransform;

	/// <summary>
	/// Gold figure inside the watch-video dialog, refreshed from PlayerManager.goldNumberStatic
	/// rather than from the event value.
	/// </summary>
	Text yourGoldValueLabel;

    void Awake() {

		chooserPanel = GameObject.FindGameObjectWithTag("ChooserPanel").transform;
        backgroundsPanel = GameObject.FindGameObjectWithTag("BackgroundsPanel").transform;
        bladsPanel = GameObject.FindGameObjectWithTag("SwordsPanel").transform;

		// Item Purchase Window
		itemDisplayPanel = GameObject.FindGameObjectWithTag("PurchaseIndividualItem").transform;
		confirmButton = GameObject.FindGameObjectWithTag("PurchaseButton").transform;

		cancelButton = GameObject.FindGameObjectWithTag("CancelPurchaseButton").transform;

		// Remembers the cancel button's anchored position so ShowPurchaseButton can put it back
		// there after HidePurchaseButton moves it.
		localPosition = cancelButton.GetComponent<RectTransform>().anchoredPosition;
        youDontHaveEnoughPanel = GameObject.FindGameObjectWithTag("DontHaveEnoughGold").transform;
        youDontHaveEnoughButton = GameObject.FindGameObjectWithTag("CloseDontHave").transform;

		// VIDEO RESOURCE

		WatchVideoDialogTransform = GameObject.FindGameObjectWithTag("WatchVideoDialog").transform;

		// FindChild looks only at direct children by name, so the dialog needs a Container child
		// holding a GoldValue child with a Text component.
		yourGoldValueLabel = WatchVideoDialogTransform.FindChild("Container").FindChild("GoldValue").GetComponent<Text>();

		yourGoldValueLabel.text = PlayerManager.goldNumberStatic + string.Empty;

		CloseWatchVideoDialogTransform = GameObject.FindGameObjectWithTag("CloseWatchVideoDialog").transform;

		CreditsDialogTransform = GameObject.FindGameObjectWithTag("CreditsDialog").transform;
        CreditsDialogTransform.gameObject.SetActive(false);

		videoAddTransform = GameObject.FindGameObjectWithTag("PlayVideoButton").transform;
		// The play-video button stays hidden until VIDEO_ADD_AVAILABLE turns it on; VideoWatched
		// hides it again.
		videoAddTransform.gameObject.SetActive(false);

	
		GlobalEventManager.AddListener(GlobalEvent.CLOSE_CHOOSER_PANEL_EVENT, CloseChooserPanels);
		GlobalEventManager.AddListener(GlobalEvent.OPEN_CHOOSER_PANEL_EVENT, OpenChooserPanels);
		GlobalEventManager.AddListener(GlobalEvent.CLOSE_INDIVIDUAL_PURCHASE_WINDOW, CloseIndividualWindow);
		// The two ints are the item index and its price; only the price is passed on to the
		// dialog.
		GlobalEventManager.AddListener<int,int>(GlobalEvent.SHOWE_INDIVIDUAL_PURCHASE_WINDOW, ShowIndividualWindow);

		GlobalEventManager.AddListener(GlobalEvent.SHOW_DONT_HAVE_ENOUGH, ShowDontHaveEnough);
		GlobalEventManager.AddListener(GlobalEvent.HIDE_DONT_HAVE_ENOUGH, CloseDontHaveEnough);

		GlobalEventManager.AddListener(GlobalEvent.SWITCH_TO_BLADS, SwitchToBlads);
        GlobalEventManager.AddListener(GlobalEvent.SWITCH_TO_BACKGROUNDS, SwitchToBackgrounds);

		GlobalEventManager.AddListener(GlobalEvent.VIDEO_ADD_AVAILABLE, VideoAddAvailable);
		GlobalEventManager.AddListener(GlobalEvent.SHOW_VIDEO_ADD_DIALOG, ShowPlayVideoDialog);

		// Generic listeners need the matching generic RemoveListener in OnDestroy, with the same
		// type arguments.
		GlobalEventManager.AddListener<bool>(GlobalEvent.SOUND_CONFIG_CHANGED, CheckSoundActivation);

		GlobalEventManager.AddListener(GlobalEvent.SHOW_CREDITS_DIALOG, ShowCreditsDialog);
		GlobalEventManager.AddListener(GlobalEvent.CLOSE_CREDITS_DIALOG, CloseCreditsDialog);

		GlobalEventManager.AddListener(GlobalEvent.HIDE_PURCHASE_BUTTON, HidePurchaseButton);
		GlobalEventManager.AddListener(GlobalEvent.SHOW_PURCHASE_BUTTON, ShowPurchaseButton);

		GlobalEventManager.AddListener(GlobalEvent.TICK_PURCHASE_WINDOW, StartTicking);

		GlobalEventManager.AddListener(GlobalEvent.HIDE_VIDEO_ADD_DIALOG, CloseWatchVideo);
		GlobalEventManager.AddListener<int>(GlobalEvent.GOLDS_CHANGED, GoldChanged);
		GlobalEventManager.AddListener(GlobalEvent.ADS_FINISHED, VideoWatched);
	

		goldRushText = GameObject.FindGameObjectWithTag("GoldTextValue").transform.GetComponent<Text>();
		// Stays blank until the first GOLDS_CHANGED arrives.
		goldRushText.text = string.Empty;

		// Hidden only now, after the lookups that depend on these objects being active.
		WatchVideoDialogTransform.gameObject.SetActive(false);
		CloseWatchVideoDialogTransform.gameObject.SetActive(false);

		// A second GOLDS_CHANGED listener. This one writes the broadcast value to the main
		// counter, while GoldChanged refreshes the video dialog's label.
		GlobalEventManager.AddListener<int>(GlobalEvent.GOLDS_CHANGED, GoldNumberChanged);

        chooserPanel.gameObject.SetActive(false);

        // Hides the purchase window and the not-enough panel through the same handlers the events
        // use.
        CloseIndividualWindow();
        CloseDontHaveEnough();

		// These lookups run after the chooser and purchase window are deactivated, so the sound
		// icons must not sit under those objects, or the tag search misses them.
		SoundOnImageTransform = GameObject.FindGameObjectWithTag("SoundOn").transform;
		SoundOffImageTransform = GameObject.FindGameObjectWithTag("SoundOff").transform;

		// Matches the icons to the stored setting before any SOUND_CONFIG_CHANGED arrives.
		CheckSoundActivation(PlayerManager.playSound);
    }


	void CheckSoundActivation(bool onOffSound) {
  
		// For a given value, exactly one of the two icons is active.
		SoundOnImageTransform.gameObject.SetActive(onOffSound);
		SoundOffImageTransform.gameObject.SetActive(!onOffSound);
	}

	void HidePurchaseButton(){

		confirmButton.gameObject.SetActive(false);

		// Sets localPosition to (0, -240) in the parent's space. ShowPurchaseButton restores the
		// button through anchoredPosition instead.
		cancelButton.GetComponent<RectTransform>().localPosition = new Vector2(0, -240);

		cancelButton.gameObject.SetActive(true);
	}

	void ShowPurchaseButton(){

		confirmButton.gameObject.SetActive(true);
		cancelButton.gameObject.SetActive(true);
		cancelButton.GetComponent<RectTransform>().anchoredPosition = localPosition;
	}

    void CloseDontHaveEnough() {

        youDontHaveEnoughPanel.gameObject.SetActive(false);
        youDontHaveEnoughButton.gameObject.SetActive(false);

    }
	
    void ShowDontHaveEnough()  {
        // Hides the chooser, video and credits dialogs before showing the panel.
        CloseAllPopups();
        youDontHaveEnoughPanel.gameObject.SetActive(true);
        youDontHaveEnoughButton.gameObject.SetActive(true);
    }

	void GoldNumberChanged( int value){
        // Appending string.Empty turns the int into text, so 250 becomes "250".
        goldRushText.text = value + string.Empty;
    }
    
	System.Collections.IEnumerator CloseChooserPanelAtEndOfFrame(){

		yield return new WaitForEndOfFrame();

		chooserPanel.gameObject.SetActive(false);
    }

	void CloseChooserPanels() {

		chooserPanel.gameObject.SetActive(false);
	}

	void OpenChooserPanels() {

		// Clears other dialogs first, so the chooser never opens on top of the video or credits
		// dialog.
		CloseAllPopups();
		chooserPanel.gameObject.SetActive(true);
	}

	void CloseIndividualWindow() {

		// Hides the item panel and both of its buttons together; the cancel button keeps whatever
		// position it was last given.
		itemDisplayPanel.gameObject.SetActive(false);
		confirmButton.gameObject.SetActive (false);
		cancelButton.gameObject.SetActive (false);
	}

	void HideChooserButtons() {
		
		confirmButton.gameObject.SetActive(false);
		cancelButton.gameObject.SetActive(false);
	}

	void ShowChooserButtons() {
		
		confirmButton.gameObject.SetActive(true);
		cancelButton.gameObject.SetActive(true);
	}

	/// <summary>
	/// Reached after a confirm tap. It hides only the two buttons and leaves the item panel
	/// showing.
	/// </summary>
	void StartTicking(){
		HideChooserButtons();
	}

    /// <summary>
    /// Each AddListener in Awake has a matching removal here, with the same event, handler and type
    /// arguments; keep them paired when subscriptions change.
    /// </summary>
    void OnDestroy() {
        GlobalEventManager.RemoveListener(GlobalEvent.CLOSE_CHOOSER_PANEL_EVENT, CloseChooserPanels);
		GlobalEventManager.RemoveListener(GlobalEvent.OPEN_CHOOSER_PANEL_EVENT, OpenChooserPanels);
        GlobalEventManager.RemoveListener<int>(GlobalEvent.GOLDS_CHANGED, GoldNumberChanged);
        GlobalEventManager.RemoveListener(GlobalEvent.CLOSE_INDIVIDUAL_PURCHASE_WINDOW, CloseIndividualWindow);
        GlobalEventManager.RemoveListener<int,int>(GlobalEvent.SHOWE_INDIVIDUAL_PURCHASE_WINDOW, ShowIndividualWindow);

        GlobalEventManager.RemoveListener(GlobalEvent.SHOW_DONT_HAVE_ENOUGH, ShowDontHaveEnough);
        GlobalEventManager.RemoveListener(GlobalEvent.HIDE_DONT_HAVE_ENOUGH, CloseDontHaveEnough);

        GlobalEventManager.RemoveListener(GlobalEvent.SWITCH_TO_BLADS, SwitchToBlads);
        GlobalEventManager.RemoveListener(GlobalEvent.SWITCH_TO_BACKGROUNDS, SwitchToBackgrounds);
        GlobalEventManager.RemoveListener(GlobalEvent.VIDEO_ADD_AVAILABLE, VideoAddAvailable);
		GlobalEventManager.RemoveListener(GlobalEvent.ADS_FINISHED, VideoWatched);
        GlobalEventManager.RemoveListener(GlobalEvent.SHOW_VIDEO_ADD_DIALOG, ShowPlayVideoDialog);

		GlobalEventManager.RemoveListener<bool>(GlobalEvent.SOUND_CONFIG_CHANGED, CheckSoundActivation);

		GlobalEventManager.RemoveListener(GlobalEvent.HIDE_PURCHASE_BUTTON, HidePurchaseButton);
		GlobalEventManager.RemoveListener(GlobalEvent.SHOW_PURCHASE_BUTTON, ShowPurchaseButton);

		GlobalEventManager.RemoveListener(GlobalEvent.TICK_PURCHASE_WINDOW, StartTicking);

		GlobalEventManager.RemoveListener(GlobalEvent.SHOW_CREDITS_DIALOG, ShowCreditsDialog);
		GlobalEventManager.RemoveListener(GlobalEvent.CLOSE_CREDITS_DIALOG, CloseCreditsDialog);

		GlobalEventManager.RemoveListener(GlobalEvent.HIDE_VIDEO_ADD_DIALOG, CloseWatchVideo);

		GlobalEventManager.RemoveListener<int>(GlobalEvent.GOLDS_CHANGED, GoldChanged);
    }


	void GoldChanged(int number) {

		// Reads PlayerManager.goldNumberStatic rather than the broadcast number, so it shows
		// whatever that field holds when the event fires.
		yourGoldValueLabel.text = PlayerManager.goldNumberStatic + string.Empty;
	}

	/// <summary>
	/// Covers the chooser, watch-video dialog and credits dialog, but not the purchase window or
	/// the not-enough panel.
	/// </summary>
	void CloseAllPopups() {

		CloseChooserPanels();

		WatchVideoDialogTransform.gameObject.SetActive(false);
		CloseWatchVideoDialogTransform.gameObject.SetActive(false);

		CreditsDialogTransform.gameObject.SetActive(false);
	}


	void VideoAddAvailable() {
		videoAddTransform.gameObject.SetActive(true);
	}

	void VideoWatched() {

		// After an ad finishes, the button and the whole video dialog are hidden together.
		videoAddTransform.gameObject.SetActive(false);

		WatchVideoDialogTransform.gameObject.SetActive(false);
		CloseWatchVideoDialogTransform.gameObject.SetActive(false);

	}

	void CloseWatchVideo() {

		WatchVideoDialogTransform.gameObject.SetActive(false);
        CloseWatchVideoDialogTransform.gameObject.SetActive(false);
	}

	void ShowPlayVideoDialog() {

		CloseAllPopups();

		WatchVideoDialogTransform.gameObject.SetActive(true);
		CloseWatchVideoDialogTransform.gameObject.SetActive(true);      

	}

	void ShowCreditsDialog() {

		// Unlike the other openers, it does not close other popups first.
		CreditsDialogTransform.gameObject.SetActive(true);
	}

	void CloseCreditsDialog() {

        CreditsDialogTransform.gameObject.SetActive(false);
	}

    void SwitchToBlads() {

        // Later UI siblings draw on top, so the swords panel comes forward when it steps one index
        // past its current place. With swords at 2 and backgrounds at 3, swords moves to 3 and
        // backgrounds shifts to 2. If swords already sits later, nothing changes.
        int bladsIndex = bladsPanel.GetSiblingIndex();
        int backGroundIndex = backgroundsPanel.GetSiblingIndex();

        if(bladsIndex < backGroundIndex){
            // One step passes the backgrounds panel only when the two are adjacent siblings.
            bladsPanel.SetSiblingIndex(bladsIndex + 1);
        }
    }

    void SwitchToBackgrounds() {

        int bladsIndex = bladsPanel.GetSiblingIndex();
        int backGroundIndex = backgroundsPanel.GetSiblingIndex();

        if (backGroundIndex < bladsIndex) {
            // Same one-step move as SwitchToBlads, with the roles of the two panels swapped.
            backgroundsPanel.SetSiblingIndex(backGroundIndex + 1);
        }
    }
		
	void ShowIndividualWindow(int value, int itemPrice){

		// Hides the chooser, video and credits dialogs so the purchase window shows alone over
		// them.
		CloseAllPopups();

		itemDisplayPanel.gameObject.SetActive(true);
		confirmButton.gameObject.SetActive(true);
		cancelButton.gameObject.SetActive(true);

		// The item panel must carry an IndividualItemPurchaseDialog; it receives only the price.
		IndividualItemPurchaseDialog sm = itemDisplayPanel.GetComponent<IndividualItemPurchaseDialog>();

		sm.ChangeSprite(itemPrice);
	}

    void SwardSelectionChanged( int number) {
        
    }
       
    void BackgroundSelectionChanged() {      
        
    }
}
