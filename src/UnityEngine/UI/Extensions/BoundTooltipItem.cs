/*
 * A single tooltip panel that shows a text at a given position plus ToolTipOffset and hides by
 * deactivating its GameObject. The static Instance gives callers access to it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace UnityEngine.UI.Extensions {
	[AddComponentMenu("UI/Extensions/Bound Tooltip/Tooltip Item")]
	public class BoundTooltipItem : MonoBehaviour {

		public Text TooltipText;

		public bool IsActive {
			get {
				return this.gameObject.activeSelf;
			}
		}

		public Vector3 ToolTipOffset;
		// singleton instance of a tooltip to interact with
		static BoundTooltipItem instance;

		/// <summary>
		/// Awake records this object as the instance and falls back to a child Text. It then hides
		/// the panel, so the tooltip stays inactive until ShowTooltip is called.
		/// </summary>
		void Awake() {
			instance = this;
			if (!TooltipText) {
				this.TooltipText = this.GetComponentInChildren<Text>();
			}
			// start hidden
			HideTooltip();
		}

		public void ShowTooltip(string text, Vector3 pos) {
			if (TooltipText.text != text) {
				TooltipText.text = text;
			}
			transform.position = pos + ToolTipOffset;
			gameObject.SetActive(true);
		}

		public void HideTooltip() {
			gameObject.SetActive(false);
		}

		// singleton accessor
		public static BoundTooltipItem Instance {
			get {
				if (instance == null) {
					// FindObjectOfType skips inactive objects, so this lookup finds the tooltip
					// only while it is active. Otherwise Instance relies on Awake having already
					// set it.
					instance = FindObjectOfType<BoundTooltipItem>();
				}
				return instance;
			}
		}
	}
}
