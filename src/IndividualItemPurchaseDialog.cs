/*
 * Runs the random item draw in the single-item purchase dialog. ChangeSprite resets the dialog,
 * shows the sword or background panel for UIActionManager.selectionType with a question-mark
 * image, and sets the price text. TICK_PURCHASE_WINDOW starts tickItemsWithtime, which every 0.1 s
 * shows a random thumbnail from Setup's lists and keeps its position in tickedValue. When ticks
 * reaches 0, TickFinished maps that position through Setup's selection index array, broadcasts the
 * purchase and selection change, shows the ribbon and hides the purchase button.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
public class IndividualItemPurchaseDialog:MonoBehaviour {
	Transform displayItem, displayItemBackground ,itemDisplayCloseButton,BladItemPanelTransform;
	Text itemPrice;
	Image selectedBladImage , selectedBackgroundImage;
	int price;
	int tickedValue;
	Transform bladsRebon , backgroundsRebon;
	float timeToWait =0.1f;
	/// <summary>
	/// The first draw runs 20 ticks, about 2 s at 0.1 s each; later draws use the count rolled at
	/// the end of each draw.
	/// </summary>
	int ticks=20;
	private void Awake(){
		displayItem = this.transform.FindChild ("Container").FindChild ("DisplayItem");
		bladsRebon = displayItem.FindChild ("Rebon");
		displayItemBackground = this.transform.FindChild ("Container").FindChild ("DisplayItemBackground");
		backgroundsRebon = displayItemBackground.FindChild ("Rebon");
		BladItemPanelTransform = displayItem.FindChild("BladItemPanel");
		selectedBackgroundImage = displayItemBackground.FindChild("BackgroundItemPanel").GetComponent<Image>();
		itemPrice = this.transform.FindChild("Container").FindChild("ItemPriceText").GetComponent<Text>();
		selectedBladImage = BladItemPanelTransform.GetComponent<Image>();
		GlobalEventManager.AddListener (GlobalEvent.TICK_PURCHASE_WINDOW, StartTicking);
		bladsRebon.gameObject.SetActive (false);
		backgroundsRebon.gameObject.SetActive (false);
	}
	IEnumerator tickItemsWithtime(){
		// The wait comes before each tick, so the first thumbnail changes 0.1 s after the draw
		// starts.
		while (ticks>0) {
			yield return new WaitForSeconds (timeToWait);
			ticks--;
			if (UIActionManager.selectionType == SelectionType.SWORD) {
				TickSwordItems ();
			} else {
				TickBackgroundItems ();
			}
		}
        TickFinished();
		// Random.Range with ints excludes the upper bound, so the next draw runs 15 to 39 ticks.
		ticks = Random.Range (15, 40);
		yield return null;
	}
	void Start () {
		ResetDialogValues ();
	}
	public void ResetDialogValues(){
		PrepareValues ();
		itemPrice.text = "This item will cost you 100 gold";
		bladsRebon.gameObject.SetActive (false);
		backgroundsRebon.gameObject.SetActive (false);
		GlobalEventManager.Broadcast (GlobalEvent.SHOW_PURCHASE_BUTTON);
	}
	void OnDestroy(){
		GlobalEventManager.RemoveListener (GlobalEvent.TICK_PURCHASE_WINDOW, StartTicking);
	}
	private void TickFinished(){
		if (UIActionManager.selectionType == SelectionType.SWORD) {			
			// tickedValue is a position in bladsThumps, and bladSelectionIndex turns it into the
			// sword id, so both lists must share positions.
			int tickerValue = Setup.bladSelectionIndex [tickedValue];
			// The purchase is confirmed with the drawn id and a fixed cost of 100.
			GlobalEventManager.Broadcast<int,int> (GlobalEvent.CONFIRM_PURCHASE_ITEM, tickerValue, 100);
			GlobalEventManager.Broadcast<int, bool> (GlobalEvent.SWORD_SELECTION_CHANGED, tickerValue, true);
			bladsRebon.gameObject.SetActive (true);
			backgroundsRebon.gameObject.SetActive (false);
		} else {			
			int backData = Setup.backgroundSelectionIndex [tickedValue];
			GlobalEventManager.Broadcast<int,int> (GlobalEvent.CONFIRM_PURCHASE_ITEM, backData,100); 
			bladsRebon.gameObject.SetActive (false);
			backgroundsRebon.gameObject.SetActive (true);
			GlobalEventManager.Broadcast<int>(GlobalEvent.BACKGROUND_SELECTION_CHANGED, backData);
		}
		GlobalEventManager.Broadcast (GlobalEvent.HIDE_PURCHASE_BUTTON);
		itemPrice.text = "You will find your item in the store";
	}
	void StartTicking(){
		StartCoroutine (tickItemsWithtime ());
	}
	private void TickBackgroundItems(){
		// With no thumbnails the tick changes nothing, and TickFinished uses whatever tickedValue
		// holds, which is 0 before any draw.
		if (Setup.backgroundThumps.Count == 0) {
			return;
		}
		if (Setup.backgroundThumps.Count == 1) {
			// With a single thumbnail there is nothing to vary, so the loop ends after this tick.
			ticks = 0;
		}
		tickedValue = Random.Range (0,Setup.backgroundThumps.Count);
		Texture2D tmpTex = Setup.backgroundThumps [tickedValue];
		selectedBackgroundImage.sprite = Sprite.Create (tmpTex, new Rect(0.0f, 0.0f, tmpTex.width , tmpTex.height), new Vector2(0.5f,0.5f));
		GlobalEventManager.Broadcast (GlobalEvent.TICK_SELECTION);
	}
	private void TickSwordItems(){
		if (Setup.bladsThumps.Count == 0) {
			return;
		}
		if (Setup.bladsThumps.Count == 1) {
			ticks = 0;
		}
		tickedValue = Random.Range (0,Setup.bladsThumps.Count);
		Texture2D tmpTex = Setup.bladsThumps [tickedValue];
		selectedBladImage.sprite = Sprite.Create (tmpTex, new Rect(0.0f, 0.0f, tmpTex.width , tmpTex.height), new Vector2(0.5f,0.5f));
		GlobalEventManager.Broadcast (GlobalEvent.TICK_SELECTION);
	}
	private void PrepareValues(){
		// Setup's background and sword data are refilled on each reset, before any draw reads the
		// thumbnail lists.
		Setup.FillInBackgrounds ();
		Setup.FillInSwords ();
	}
	/// <summary>
	/// The parameter shadows the price field, so this.price is what stores it.
	/// </summary>
	public void ChangeSprite (int price) {
		ResetDialogValues ();
		this.price = price;
		if (UIActionManager.selectionType == SelectionType.SWORD) {			
			displayItem.gameObject.SetActive (true);
			displayItemBackground.gameObject.SetActive (false);
			// The as cast gives null when the resource is missing or is not a Texture2D.
			Texture2D questionBlad =  Resources.Load ("Questions/BladQuestion") as Texture2D;
			selectedBladImage.sprite = Sprite.Create (questionBlad, new Rect(0.0f, 0.0f, questionBlad.width , questionBlad.height), new Vector2(0.5f,0.5f));
		} else {			
			displayItem.gameObject.SetActive (false);
			displayItemBackground.gameObject.SetActive (true);	
			Texture2D questionBack =  Resources.Load ("Questions/BackgroundQuestion") as Texture2D;
			selectedBackgroundImage.sprite = Sprite.Create (questionBack, new Rect(0.0f, 0.0f, questionBack.width , questionBack.height), new Vector2(0.5f,0.5f));
		}

		itemPrice.text = "This item will cost you " + price + " gold";
	}

}
