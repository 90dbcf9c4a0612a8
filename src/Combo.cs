/*
 * Shows a combo sprite at sorting order 100, drops it to 10 while the level is paused and back on
 * resume, and destroys its object after about a second.
 */
using UnityEngine;

public class Combo : MonoBehaviour {

    public GameConstants.COMBOS_ENUM comboType;
    SpriteRenderer spriteRenderer;
    /// <summary>
    /// Seconds remaining. Update subtracts Time.deltaTime each frame and destroys the object on the
    /// first frame this is at or below zero.
    /// </summary>
    float timeToStay = 1f;

    void Awake() {
        GlobalEventManager.AddListener(GlobalEvent.PAUSE_LEVEL, GamePaused);
        GlobalEventManager.AddListener(GlobalEvent.RESUME_LEVEL, GameResumed);
    }

    void OnDestroy() {
        spriteRenderer.sortingOrder = 100;
        GlobalEventManager.RemoveListener(GlobalEvent.PAUSE_LEVEL, GamePaused);
        GlobalEventManager.RemoveListener(GlobalEvent.RESUME_LEVEL, GameResumed);
    }

    void Start() {
        spriteRenderer = GetComponent<SpriteRenderer>();
        spriteRenderer.sortingOrder = 100;
    }

    void GamePaused() {
        spriteRenderer.sortingOrder = 10;
    }

    void GameResumed() {
       spriteRenderer.sortingOrder = 100;
    }

    void Update() {
        if (timeToStay <= 0) {
            Destroy(gameObject);
        } else {
            timeToStay -= Time.deltaTime;
        }
    }
}
