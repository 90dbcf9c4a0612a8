/*
 * Holds an accordion group's transition settings: instant or tweened, with a duration defaulting
 * to 0.3 seconds. It requires a vertical layout group, content size fitter and toggle group on the
 * same object.
 */
using UnityEngine.EventSystems;

namespace UnityEngine.UI.Extensions
{
    [RequireComponent(typeof(VerticalLayoutGroup))]
	[RequireComponent(typeof(ContentSizeFitter))]
	[RequireComponent(typeof(ToggleGroup))]
	[AddComponentMenu ("UI/Extensions/Accordion/Accordion Group")]
	public class Accordion : MonoBehaviour {
		public enum Transition
		{
			Instant,
			Tween
		}

		[SerializeField]
		private Transition m_Transition;
		public Transition transition { get { return m_Transition; } set { m_Transition = value; } }

		[SerializeField]
		private float m_TransitionDuration = 0.3f;
		public float transitionDuration { get { return m_TransitionDuration; } set { m_TransitionDuration = value; } }
	}
}
