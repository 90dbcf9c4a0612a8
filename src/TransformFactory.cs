/*
 * Builds game effects. CreateSword adds a SlashKit to the given object, with width, age and gap
 * all set to 0.6 and the sword index used as its touch id. CANDY_FELL events spawn the
 * FaultShakePrefab loaded from Resources, 0.6 units above the fallen candy, except in the cases
 * filtered out below.
 */
using UnityEngine;

public class TransformFactory : MonoBehaviour {
	private GameObject faultShakeItem;

	public TransformFactory() {
	}

	private void Start () {
		faultShakeItem = Resources.Load ("FaultShakePrefab") as GameObject;
		// The listener is added only after the prefab is loaded, so every handled event has a
		// prefab to instantiate.
		GlobalEventManager.AddListener<CandyObject, bool> (GlobalEvent.CANDY_FELL, CreateShakeFallItem);
	}

	private void OnDestroy () {
		GlobalEventManager.RemoveListener<CandyObject, bool> (GlobalEvent.CANDY_FELL, CreateShakeFallItem);
	}

	public SlashKit CreateSword (Material material, GameObject parentToCreateAt, int indexSword) {
		SlashKit slashReference = parentToCreateAt.AddComponent (typeof(SlashKit)) as SlashKit;
		slashReference.width = 0.6f;
		slashReference.maxAge = 0.6f;
		slashReference.minimumGap = 0.6f;
		slashReference.fadeMode = SlashFadeMode.Square;
		slashReference.touchID = indexSword;
		slashReference.slashEffect = material;
		return slashReference;
	}

	public void CreateShakeFallItem (CandyObject objectScript, bool generatedAtPowerUp) {
		// Nothing spawns while play is disabled, in time-based levels, for candies made by a
		// power-up or carrying one, or for bombs.
		if (!PlayerManager.CAN_PLAY || Setup.timeBasedLevel || generatedAtPowerUp || objectScript.powerUpType != GameConstants.POWERUPS_ENUM.none || objectScript is BombScript)
			return;
		GameObject newGameObject = GameObject.Instantiate (faultShakeItem);
		// Z is forced to 0 no matter where the candy sits in depth.
		Vector3 newPos = new Vector3 (objectScript.transform.position.x, objectScript.transform.position.y + 0.6f, 0f);
		newGameObject.transform.position = newPos;
	}
}
