/*
 * Drives the gift-box reveal. Start finds the background and sword containers by tag, caches their
 * name text and image, and hides them and this object. While the purchase draw runs,
 * TickValueChanged keeps the latest texture and name for the current
 * UIActionManager.selectionType. PlayInternalAnimation then shows the matching container with that
 * texture and broadcasts a sound event, and CLOSE_GIFT_ANIMATION hides everything again.
 * TickValueChanged must have run at least once for the current type before PlayInternalAnimation,
 * because the texture it turns into a sprite is only set there.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GiftAnimationScript : MonoBehaviour
{
	Transform CashedTransform;
	Transform BackgroundGiftContainer;
	Transform SwordGiftContainer;
	Image backgroundImage;
	Image swordImage;
	Text backgroundName;
	Text swordName;
	Texture2D selectedBackgroundTexture;
	Texture2D selectedSwordTexture;

	void Start(){
		CashedTransform = transform;
		// FindGameObjectWithTag only finds active objects, so both containers must be active when
		// Start runs.
		BackgroundGiftContainer = GameObject.FindGameObjectWithTag("BackgroundGiftContainer").transform;
		SwordGiftContainer = GameObject .FindGameObjectWithTag("SwordGiftContainer").transform;
		if (BackgroundGiftContainer != null) {
			backgroundName = BackgroundGiftContainer.FindChild ("Text").GetComponent<Text> ();
			backgroundImage = BackgroundGiftContainer.FindChild ("ImageContainer").GetComponent<Image> ();
			BackgroundGiftContainer.gameObject.SetActive (false);
		}
		if (SwordGiftContainer) {
			swordName = SwordGiftContainer.FindChild ("Text").GetComponent<Text> ();
			swordImage = SwordGiftContainer.FindChild ("ImageContainer").GetComponent<Image> ();
			SwordGiftContainer.gameObject.SetActive (false);
		}

		GlobalEventManager.AddListener<int,int>(GlobalEvent.TICK_VALUE_CHANGED , TickValueChanged);
		GlobalEventManager.AddListener (GlobalEvent.CLOSE_GIFT_ANIMATION , CloseAnimation);
		// Listeners stay registered while this object is hidden, since they are only removed in
		// OnDestroy.
		CashedTransform.gameObject.SetActive (false);
	}
	void OnDestroy(){
		GlobalEventManager.RemoveListener<int,int>(GlobalEvent.TICK_VALUE_CHANGED , TickValueChanged);
		GlobalEventManager.RemoveListener (GlobalEvent.CLOSE_GIFT_ANIMATION , CloseAnimation);
	}
	void CloseAnimation(){//this is the method in charge of closing the element
		if (BackgroundGiftContainer != null && BackgroundGiftContainer.gameObject.activeSelf) {
			BackgroundGiftContainer.gameObject.SetActive (false);
		}
		if (SwordGiftContainer != null && SwordGiftContainer.gameObject.activeSelf) {
			SwordGiftContainer.gameObject.SetActive (false);
		}
		CashedTransform.gameObject.SetActive (false);
	}
	/// <summary>
	/// The texture is looked up by tickValue and the name by realValue; only the branch for the
	/// current selection type changes, and the other keeps its last values.
	/// </summary>
	void TickValueChanged(int tickValue ,int realValue){
		if (UIActionManager.selectionType == SelectionType.SWORD) {
			selectedSwordTexture = Setup.GetSwordTextureImage (tickValue);
			swordName.text = Setup.GetSwordName (realValue);
		} else {
			selectedBackgroundTexture = Setup.GetBackgroundTextureImage (tickValue);
			backgroundName.text = Setup.GetBackgroundName (realValue);
		}
	}

	public void AnimationFinished(){
		StartCoroutine (HideAfterAWhile()); 
	}
	public void PlayInternalAnimation(){//method designed to be called as an animation event
		if (UIActionManager.selectionType == SelectionType.SWORD) {
			// X scale 0 collapses the container to zero width before it is turned on.
			SwordGiftContainer.localScale = new Vector3(0,1,1);
			SwordGiftContainer.gameObject.SetActive (true);
			// The sprite covers the whole texture with a centred pivot, and a new sprite is
			// created on each call.
			swordImage.sprite = Sprite.Create (selectedSwordTexture, new Rect(0.0f, 0.0f, selectedSwordTexture.width, selectedSwordTexture.height), new Vector2(0.5f, 0.5f));
		} else {
			BackgroundGiftContainer.localScale = new Vector3(0,1,1);
			BackgroundGiftContainer.gameObject.SetActive (true);
			backgroundImage.sprite = Sprite.Create (selectedBackgroundTexture, new Rect(0.0f, 0.0f, selectedBackgroundTexture.width, selectedBackgroundTexture.height), new Vector2(0.5f, 0.5f));
		}
		GlobalEventManager.Broadcast (GlobalEvent.PLAY_GIFT_MIDDLE_SOUND);
	}
	/// <summary>
	/// Only broadcasts; any sound comes from whatever listens to BOX_SHAKING_START.
	/// </summary>
	public void PlayBoxShakingSound(){
		GlobalEventManager.Broadcast (GlobalEvent.BOX_SHAKING_START);
	}
	public void PlayBoxOpened(){
		GlobalEventManager.Broadcast (GlobalEvent.BOX_OPEN);
	}

	IEnumerator HideAfterAWhile(){
		yield return new WaitForSeconds (1f); 
	}
}
