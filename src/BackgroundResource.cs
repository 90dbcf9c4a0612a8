/*
 * On start, swaps this object's SpriteRenderer sprite for one built from the full rectangle of
 * Setup.selectedBackgroundTexture with a centered pivot; calling ChangeSprite again rebuilds it.
 */
using UnityEngine;

public class BackgroundResource : MonoBehaviour {

    Transform m_CashedTransform;
    Sprite sprite;

    void Start() {
        ChangeSprite();
    }

    

    public void ChangeSprite() {

		Texture2D bgTexture = Setup.selectedBackgroundTexture;
        Sprite newBgSprite = Sprite.Create(bgTexture, new Rect(0.0f, 0.0f, bgTexture.width, bgTexture.height), new Vector2(0.5f, 0.5f));
        transform.GetComponent<SpriteRenderer>().sprite = newBgSprite;
    }
}
