/*
 * Shows one background slot in the selection grid. Awake caches the slot's child objects, fills in
 * the name and cost labels, hides every overlay and then calls UpdateImage, which reads the saved
 * selection from PlayerPrefs and the unlock state from Setup. A locked slot shows the gold price
 * and the unknown cover; an unlocked slot shows the current marker only when it is the saved
 * selection. UpdateImage runs again when the individual purchase window closes, and
 * backgroundSelectionChanged refreshes only the marker when a selection takes effect.
 */
using UnityEngine;
using UnityEngine.UI;

public class BackgroundSelection : MonoBehaviour {
	public int backgroundIndex;
	Transform CurrentImage, GoldImage,unknownImageTransform ,borderTransform;
	Text itemCostText ,labelNameText;
	int itemCostToUnlock=GameConstants.ITEM_PRICE_VALUE;
	private void Awake () {
		GlobalEventManager.AddListener<int> (GlobalEvent.BACKGROUND_SELECTION_CHANGED_TOOKEFFECT, backgroundSelectionChanged);
		GlobalEventManager.AddListener (GlobalEvent.CLOSE_INDIVIDUAL_PURCHASE_WINDOW, UpdateImage);
		CurrentImage = this.transform.FindChild ("CurrentImage");
		GoldImage = this.transform.FindChild ("GoldImage");
		unknownImageTransform = this.transform.FindChild ("Unknown");
		Transform nameLabel = this.transform.FindChild ("NameLabel");
		labelNameText = nameLabel.GetComponent<Text> ();
		labelNameText.text = Setup.GetBackgroundName (backgroundIndex);
		borderTransform = this.transform.FindChild ("Border");
		itemCostText = GoldImage.FindChild ("Text").GetComponent<Text> ();
		itemCostText.text = itemCostToUnlock + string.Empty;
		// All three overlays start hidden because UpdateImage, on an unlocked slot that is not
		// selected, turns nothing on or off and leaves CurrentImage as it was.
		unknownImageTransform.gameObject.SetActive (false);
		CurrentImage.gameObject.SetActive (false);
		GoldImage.gameObject.SetActive (false);
		UpdateImage ();
	}
	public int GetItemCoast(){
		return itemCostToUnlock;
	}
	private void UpdateImage(){
		// GetInt returns 0 when the key was never saved, so slot 0 counts as selected until a
		// selection is stored.
		int selectedBackgroundIndex = PlayerPrefs.GetInt("BACKGROUND_SELECTION");
		bool backgroundUnlocked = Setup.CheckUnlockedBackground(backgroundIndex);
		Image borderImage = borderTransform.GetComponent<Image> ();
		if (backgroundUnlocked) {
			unknownImageTransform.gameObject.SetActive (false);
			GoldImage.gameObject.SetActive (false);
		} else {
			GoldImage.gameObject.SetActive (true);
			CurrentImage.gameObject.SetActive (false);
			unknownImageTransform.gameObject.SetActive (true);
			// Returning here keeps a locked slot from showing the current marker even when its
			// index matches the saved selection.
			return;
		}
		if (backgroundIndex == selectedBackgroundIndex) {
			GoldImage.gameObject.SetActive (false);
			CurrentImage.gameObject.SetActive (true);
		}
	}
	/// <summary>
	/// The event's value is not used: the saved PlayerPrefs selection decides, and the unlock state
	/// is not checked again here.
	/// </summary>
	private void backgroundSelectionChanged(int selectionValue){// when selection finishes show the background image changed
		int selectedBackgroundIndex = PlayerPrefs.GetInt("BACKGROUND_SELECTION");
		if (backgroundIndex == selectedBackgroundIndex) {
			GoldImage.gameObject.SetActive (false);
			CurrentImage.gameObject.SetActive (true);
		} else {
			CurrentImage.gameObject.SetActive (false);
		}
	}
	private void OnDestroy(){
		GlobalEventManager.RemoveListener<int> (GlobalEvent.BACKGROUND_SELECTION_CHANGED_TOOKEFFECT, backgroundSelectionChanged);
		GlobalEventManager.RemoveListener (GlobalEvent.CLOSE_INDIVIDUAL_PURCHASE_WINDOW, UpdateImage);
	}
}
