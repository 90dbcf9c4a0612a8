/*
 * Shows one sword slot in the selection grid. Awake caches the child objects, fills in the cost
 * and name labels, hides the overlays and calls UpdateImage. UpdateImage uses Setup.CheckUnlocked
 * and the saved SWORD_SELECTION value: a locked slot shows the gold price and unknown cover, and
 * an unlocked selected slot shows the current marker. It runs again when the purchase window
 * closes, and swordSelectionChanged updates only the marker when a selection takes effect.
 */
using UnityEngine;
using UnityEngine.UI;

public class SwordSelectionScript : MonoBehaviour {
	public int swordIndex;
	Transform CurrentImage, GoldImage;
	Text itemCostText;
	Transform unknownImageTransform;
	Text labelNameText;
	/// <summary>
	/// The cost comes from GameConstants when the object is created and is returned unchanged by
	/// GetItemCoast.
	/// </summary>
	int itemCostToUnlock=GameConstants.ITEM_PRICE_VALUE;
	private void Awake () {
		GlobalEventManager.AddListener<int> (GlobalEvent.SWORD_SELECTION_CHANGED_TOOKEFFECT, swordSelectionChanged);
		GlobalEventManager.AddListener (GlobalEvent.CLOSE_INDIVIDUAL_PURCHASE_WINDOW, UpdateImage);
		CurrentImage = this.transform.FindChild ("CurrentImage");
		GoldImage = this.transform.FindChild ("GoldImage");
		unknownImageTransform = this.transform.FindChild ("Unknown");
		itemCostText = GoldImage.FindChild ("Text").GetComponent<Text> ();
		itemCostText.text = itemCostToUnlock + string.Empty;
		Transform nameLabel = this.transform.FindChild ("NameLabel");
		labelNameText = nameLabel.GetComponent<Text> ();
		labelNameText.text = Setup.GetSwordName (swordIndex);
		// Overlays start hidden because UpdateImage leaves CurrentImage untouched on an unlocked
		// slot that is not selected.
		unknownImageTransform.gameObject.SetActive (false);
		CurrentImage.gameObject.SetActive (false);
		GoldImage.gameObject.SetActive (false);
		UpdateImage ();
	}
	private void UpdateImage(){
		// GetInt returns 0 for a key that was never saved, so sword 0 counts as selected until a
		// selection is stored.
		int selectedSwordIndex = PlayerPrefs.GetInt("SWORD_SELECTION");
		bool bladUnlocked = Setup.CheckUnlocked (swordIndex);
		if (bladUnlocked) {
			GoldImage.gameObject.SetActive (false);
			unknownImageTransform.gameObject.SetActive (false);
		} else {
			GoldImage.gameObject.SetActive (true);
			CurrentImage.gameObject.SetActive (false);
			unknownImageTransform.gameObject.SetActive (true);
			// Returning keeps a locked sword from showing the current marker even if its index
			// matches the saved selection.
			return;
		}
		if (swordIndex == selectedSwordIndex) {
			GoldImage.gameObject.SetActive (false);
			CurrentImage.gameObject.SetActive (true);
		}
	}
	public int GetItemCoast(){
		return itemCostToUnlock;
	}
	/// <summary>
	/// The event value is ignored; the saved selection decides, and the unlock state is not checked
	/// again.
	/// </summary>
	private void swordSelectionChanged(int selectionValue){// when selection finishes show new bladge image changed
		int selectedSwordIndex = PlayerPrefs.GetInt("SWORD_SELECTION");
		if (swordIndex == selectedSwordIndex) {
			GoldImage.gameObject.SetActive (false);
			CurrentImage.gameObject.SetActive (true);
		} else {
			CurrentImage.gameObject.SetActive (false);
		}
	}
	private void OnDestroy(){
		GlobalEventManager.RemoveListener<int> (GlobalEvent.SWORD_SELECTION_CHANGED_TOOKEFFECT, swordSelectionChanged);
		GlobalEventManager.RemoveListener (GlobalEvent.CLOSE_INDIVIDUAL_PURCHASE_WINDOW, UpdateImage);
	}
}
