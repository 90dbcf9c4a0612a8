/*
 * Runs one wave of launched items. Awake sizes the wave from the current level and draws candy
 * names from CandyGenerator; Start may weave in bombs, then Create launches the pending names one
 * by one from the bottom with a computed throw. Each launched transform is tracked until a fell,
 * sliced or bomb-hit event removes it, and the last removal broadcasts the wave's end and
 * follow-up requests, then destroys this component. In FierceMode, launches draw random candies
 * from the sides instead and are not tracked.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ObjectsWave : MonoBehaviour {

	private int numberToCreate;
	private int currentGenerationIndex;
	float waveTimeToRemove = 5f;
	protected bool FierceMode;
	private int bombsNumber;
	
	private List<string> itemsToCreateNames = new List<string> ();
	private List<string> itemsToAdd = new List<string> ();
	float timeToStart = 0.3f;
	/// <summary>
	/// Holds the items this wave still waits on; FierceMode launches and CreateBomb items are never
	/// added.
	/// </summary>
	private List<Transform> objectsCreated = new List<Transform> ();


	private int twoProb = 7;
	private int threeProb = 11;
	private bool containsTimeCandy;
	private bool containsGoldCandy;
	private bool horseCreated = false;

	// Use this for initialization
	void Awake () {
		GlobalEventManager.AddListener<CandyObject, bool> (GlobalEvent.CANDY_FELL, ObjectFell);
		GlobalEventManager.AddListener<CandyObject,bool> (GlobalEvent.CANDY_SLICED, ObjectFell);
		GlobalEventManager.AddListener<BombScript> (GlobalEvent.BOMB_HIT, BombVanished);
		GlobalEventManager.AddListener (GlobalEvent.CANCEL_BOMBS , CancelBombs );

		int level = ProgressManager.CurrentLevel;
		// Integer Random.Range excludes its upper bound, so level 3 gives 3 or 4 items;
		// CandyGenerator.firstTime forces 2.
		numberToCreate = Random.Range (level , level + 2);
		if (CandyGenerator.firstTime)
		{
			numberToCreate = 2;
		}
		for (int i = 0; i < numberToCreate; i++) {
			string randomeObjectName  = CandyGenerator.GetCandyRandomeName();
			if(randomeObjectName.Equals(GameConstants.TIME_CANDY_STRING))
			{
				containsTimeCandy = true;
			}else if(randomeObjectName.Equals(GameConstants.GOLD_CANDY_STRING))
			{
				containsGoldCandy = true;
			}
			itemsToCreateNames.Add(randomeObjectName);
		}
	}

	/// <summary>
	/// Does nothing in FierceMode; otherwise places one horse at a random top location and bumps
	/// the static counter that all waves share.
	/// </summary>
	public void CreateHorse()
	{
		if (FierceMode) {
			return;
		}
		horsesCreatedNumber ++;
		horseCreated = true;
		int randomeIntValue = Random.Range(0 , Setup.topLocations.Count -1);
		Vector3 location = Setup.topLocations[randomeIntValue];
		GameObject horseTransform = Instantiate(CandyGenerator.horsePrefab);
		horseTransform.name = "Horse Clone";
		horseTransform.transform.position = location;
	}

	/// <summary>
	/// Turns every pending name into a bomb, first setting the matching CandyGenerator flag for
	/// each time, gold or life candy it drops. Up to 3 names keep their count; more are halved by
	/// integer division, so 5 become 2. Items already launched are untouched.
	/// </summary>
	public void ReAssignToAllBombs()
	{
		for(int i = 0;i < itemsToCreateNames.Count;i++)
		{
			string name = itemsToCreateNames[i];
			if(name.Equals(GameConstants.TIME_CANDY_STRING) || name.Equals(GameConstants.GOLD_CANDY_STRING) || name.Equals(GameConstants.LIFE_CANDY_STRING))
			{
				if(name.Equals(GameConstants.TIME_CANDY_STRING))
				{
					CandyGenerator.timeToGenerateExtraTime = true;
				}
				if(name.Equals(GameConstants.GOLD_CANDY_STRING))
				{
					CandyGenerator.timeToGenerateGold = true;
				}
				if(name.Equals(GameConstants.LIFE_CANDY_STRING))
				{
					CandyGenerator.timeToGenerateExtraLife = true;
				}
				
			}
		}
		
		int numberOfBombsToGenerate = itemsToCreateNames.Count;
		if(numberOfBombsToGenerate > 3)
		{
			numberOfBombsToGenerate = numberOfBombsToGenerate / 2;
		}
		itemsToCreateNames.Clear ();
		for (int i = 0; i < numberOfBombsToGenerate; i++) {
			itemsToCreateNames.Add(GameConstants.BOMBSTRING);
		}
	}

	/// <summary>
	/// AssingBombsNumber must be called after Awake and before Start runs for its bombs to be woven
	/// in.
	/// </summary>
	void Start () {
		if (bombsNumber > 0) {
			GenerateBombs();
		}
		StartCoroutine ( Create ());
	}

	private static int horsesCreatedNumber = 0;

	/// <summary>
	/// Unsubscribes on any destruction, including the Destroy(this) that ends a finished wave.
	/// </summary>
	void OnDestroy() {
		GlobalEventManager.RemoveListener<CandyObject, bool>(GlobalEvent.CANDY_FELL, ObjectFell);
		GlobalEventManager.RemoveListener<CandyObject, bool>(GlobalEvent.CANDY_SLICED, ObjectFell);
		GlobalEventManager.RemoveListener<BombScript>(GlobalEvent.BOMB_HIT, BombVanished);

		GlobalEventManager.RemoveListener(GlobalEvent.CANCEL_BOMBS , CancelBombs );
	}

	/// <summary>
	/// Ignores objects this wave did not launch. When the last tracked item leaves, it broadcasts
	/// WAVE_FINISHED, then time or gold candy events if such names were drawn in Awake. It then
	/// requests an extra life while lifes is below 3, or cancels that request otherwise.
	/// </summary>
	protected virtual void ObjectFell(CandyObject objectFell, bool generatedAtPowerUp){

		if (objectsCreated.Contains(objectFell.transform)) {
			
			objectsCreated.Remove(objectFell.transform);			
			
			if (objectsCreated.Count == 0) {
				GlobalEventManager.Broadcast<ObjectsWave> (GlobalEvent.WAVE_FINISHED, this);
				if(containsTimeCandy)
				{
					GlobalEventManager.Broadcast(GlobalEvent.TIME_CANDY_GENERATED);
				}
				if(containsGoldCandy)
				{
					GlobalEventManager.Broadcast(GlobalEvent.GOLD_CANDY_GENERATED);
				}
				if(PlayerManager.lifes < 3)
				{
					GlobalEventManager.Broadcast(GlobalEvent.REQUEST_EXTRA_LIFE_GENERATION);
				}else
				{
					GlobalEventManager.Broadcast(GlobalEvent.CANCEL_REQUEST_EXTRA_LIFE_GENERATION);
				}
				
				// Removes only this component, not the game object.
				Destroy (this);
			}
		}
	}
	
	private void BombVanished(BombScript script)
	{
		// BombScript goes where a CandyObject is expected, so tracked bombs finish the wave the
		// same way as candies.
		ObjectFell (script,false);
	}
	
	public void CancelBombs()
	{
		//If there is supossed to bombs, change the already generated in wave bombs to candies. 
		for (int i = 0; i < itemsToCreateNames.Count; i++) {
			// Only pending names change; bombs already launched stay bombs.
			if(itemsToCreateNames[i] == GameConstants.BOMBSTRING)
			{
				itemsToCreateNames[i] = CandyGenerator.GetCandyRandomeName();
			}
		}
	}

	public void CancelWave() {
		numberToCreate = 0;
		currentGenerationIndex = 0;
	}
	
	/// <summary>
	/// Inserts a bomb before each even-indexed name while bombsNumber lasts, adding one to
	/// numberToCreate per bomb. [A, B, C] with 2 bombs becomes [bomb, A, B, bomb, C]; bombs beyond
	/// the even slots stay in bombsNumber.
	/// </summary>
	private void GenerateBombs()
	{
		List<string> bombsAdapted = new List<string> ();
		
		for(int j = 0 ; j < itemsToCreateNames.Count ; j++)
		{
			if(j%2 == 0)
			{
				if(bombsNumber > 0)
				{
					bombsAdapted.Add(GameConstants.BOMBSTRING);
					numberToCreate ++;
					bombsNumber --;
				}
			}
			bombsAdapted.Add(itemsToCreateNames[j]);
		}
		itemsToCreateNames = bombsAdapted;
	}
	
	public void AssingBombsNumber(int number) {
		bombsNumber = number;
	}


	// Update is called once per frame
	void Update () {
		ExtraUpdate ();
	}

	protected virtual void ExtraUpdate()
	{}

	IEnumerator Create()
	{
		// A launched name leaves the list a frame later, so this check still counts it and the last
		// item is launched too.
		while(itemsToCreateNames.Count - 1 > 0)
		{
			// After each wait, a new random gap of 0.2 to 0.5 seconds is stored in
			// ProgressManager.
			yield return new WaitForSeconds(ProgressManager.GetTimeBetweenItems());
			ProgressManager.timeBetweenItemsToGenerate = Random.Range(0.2f,0.5f);
			StartCoroutine(CreateCandyItem(0));
		}
	}
	
	/// <summary>
	/// Waits delay seconds, then launches one item. In FierceMode a random candy is thrown from the
	/// left or right with even odds (Random.Range(1,5) gives 1 to 4), and it and every visible
	/// candy are marked generatedAtPowerUp. Otherwise the first pending name is thrown from the
	/// bottom, tracked and removed from the list. locationValue moves the item after its velocity
	/// is set.
	/// </summary>
	public IEnumerator CreateCandyItem(float delay, Vector3? locationValue = null, GameConstants.CREATION_LOCATION_ENUM? locationAnchor = null)
	{
		yield return new WaitForSeconds(delay);
		if (FierceMode) {
			int randomeItem = Random.Range(1,5);
			GameConstants.CREATION_LOCATION_ENUM location = GameConstants.CREATION_LOCATION_ENUM.LEFT;
			if(randomeItem > 2)
			{
				location = GameConstants.CREATION_LOCATION_ENUM.RIGHT;
			}
			Transform itemCreated = CreateTransform(CandyGenerator.GetCandyRandomeName(),location);
			if(locationAnchor != null)
			{
				// The anchor only changes the throw direction; the spawn spot was already picked
				// from the random side.
				location = (GameConstants.CREATION_LOCATION_ENUM)locationAnchor;
			}
			if(locationValue != null)
			{
				itemCreated.transform.position = (Vector3)locationValue;
			}
			AddRandomForce(itemCreated,location);
			CandyObject candy = itemCreated.GetComponent<CandyObject>();
			if(candy != null)
			{
				candy.generatedAtPowerUp = true;
			}
			GameObject[] allVisibleCandies = GameObject.FindGameObjectsWithTag(GameConstants.LAYER_CANDIES_STRING);
			for(int candyToChange = 0 ; candyToChange < allVisibleCandies.Length ; candyToChange ++)
			{
				candy = allVisibleCandies[candyToChange].GetComponent<CandyObject>();
				if(candy != null)
				{
					candy.generatedAtPowerUp = true;
				}
			}
			GlobalEventManager.Broadcast<CandyObject>(GlobalEvent.CANDY_GENERATED,itemCreated.GetComponent<CandyObject>());
		} else if(itemsToCreateNames.Count > 0){
			Transform itemCreated = CreateTransform(itemsToCreateNames[0], GameConstants.CREATION_LOCATION_ENUM.BUTTON);
			AddRandomForce(itemCreated, GameConstants.CREATION_LOCATION_ENUM.BUTTON);
			objectsCreated.Add(itemCreated);
			GlobalEventManager.Broadcast<CandyObject>(GlobalEvent.CANDY_GENERATED,itemCreated.GetComponent<CandyObject>());
			if(locationValue != null)
			{
				itemCreated.transform.position = (Vector3)locationValue;
			}
			itemsToCreateNames.Remove(itemsToCreateNames[0]);
			currentGenerationIndex ++;
		}
	}

	protected void GenerateCandyItem(int timeToWaitForCreation,ObjectLocationInfo locationInfo)
	{
		if(locationInfo != null)
		{
			StartCoroutine(CreateCandyItem(timeToWaitForCreation,locationInfo.vector,locationInfo.locationAnchor));
		}else{
			StartCoroutine(CreateCandyItem(timeToWaitForCreation));
		}
	}

	private void CreateBomb()
	{
		Transform item = CreateTransform (GameConstants.BOMBSTRING, GameConstants.CREATION_LOCATION_ENUM.BUTTON);
		AddRandomForce (item, GameConstants.CREATION_LOCATION_ENUM.BUTTON);
	}

	/// <summary>
	/// Spawns the named prefab from the pool, then moves it to a random Setup location of the
	/// requested kind. Every prefab used here needs a CandyObject for the Reset call. Bombs spawned
	/// in FierceMode become ghost bombs.
	/// </summary>
	private Transform CreateTransform(string name,GameConstants.CREATION_LOCATION_ENUM LOCATION_TYPE)
	{
			GameObject item = ObjectPoolExtensions.Spawn(CandyGenerator.objectsPrefabs[name],this.transform.position);
			item.name = name;

			item.GetComponent<CandyObject>().Reset();
			int randomeIntValue = 0;
			switch (LOCATION_TYPE) {
			case GameConstants.CREATION_LOCATION_ENUM.BUTTON:
				randomeIntValue = Random.Range(0 , Setup.locations.Count -1);
				item.transform.position = Setup.locations[randomeIntValue];
				break;
			case GameConstants.CREATION_LOCATION_ENUM.TOP:
				randomeIntValue = Random.Range(0 , Setup.topLocations.Count -1);
				item.transform.position = Setup.topLocations[randomeIntValue];
				break;
			case GameConstants.CREATION_LOCATION_ENUM.LEFT:
				randomeIntValue = Random.Range(0 , Setup.leftSideLocations.Count -1);
				item.transform.position = Setup.leftSideLocations[randomeIntValue];
				break;
		case GameConstants.CREATION_LOCATION_ENUM.RIGHT:
				randomeIntValue = Random.Range(0 , Setup.rightSideLocations.Count -1);
				item.transform.position = Setup.rightSideLocations[randomeIntValue];
				break;
			}
			if(FierceMode && name == GameConstants.BOMBSTRING)
			{
				item.GetComponent<BombScript>().GhostBomb();
			}
		return item.transform;
	}

	/// <summary>
	/// Sets launch velocity and spin; items without a Rigidbody2D are left as they are.
	/// </summary>
	private void AddRandomForce(Transform itemCreated,GameConstants.CREATION_LOCATION_ENUM LOCATION_TYPE)
	{
		if (itemCreated.GetComponent<Rigidbody2D>() == null) {
			return;
		}
		float x = 0;
		float y = 0;
		float extraDistance = 0;
		float heightDivisor = Random.Range(2.4f, 20f);
		
		float gravityValue = Physics2D.gravity.magnitude;
		switch (LOCATION_TYPE) {
		case GameConstants.CREATION_LOCATION_ENUM.BUTTON:
			//Randomizes the side of the object. It  could go to the right or to the left. All depends on the angle and velocity given
			if(itemCreated.transform.position.x >= 0)
			{
				// Items on the right half drift left and those on the left drift right, by up to
				// half the screen width.
				extraDistance = Random.Range(-Setup.WorldScreenWidth/2f , 0);
			}else
			{
				extraDistance = Random.Range(0f , Setup.WorldScreenWidth/2f);
			}			
			
			//Formula applied for parabolic equation
			//Setting x,y velocities
			//vyi = sqrt(2*g*height)
			y = Mathf.Sqrt( 2f * gravityValue * (Setup.GetScreenFinalHeight() - (Setup.GetScreenFinalHeight() / heightDivisor)));
			//Any object needs a estimated destination x,y. By taking  both velocities and using them as variables in two cuadratic formulas, we achieve a estimated number of seconds the object will take to reach its destination
			float t = 2*y/gravityValue;
			// t is the time to rise and fall back to launch height, so x covers extraDistance over
			// the flight. With g 9.81 and a peak 8 units up, y is about 12.53, t about 2.55 s, and
			// an extraDistance of -3 gives x about -1.18. heightDivisor puts the peak at 58% to
			// 95% of GetScreenFinalHeight.
			x = extraDistance / t;		
			break;
			
		case GameConstants.CREATION_LOCATION_ENUM.TOP:
			// Top items get no launch speed except the bomb boost below, and they fall at half
			// gravity.
			itemCreated.GetComponent<Rigidbody2D>().gravityScale = 0.5f;
			break;
		case GameConstants.CREATION_LOCATION_ENUM.LEFT:
				// Integer Random.Range gives 2 or 3, so the peak is half or two thirds of
				// WorldScreenHeight; x works out to 2*extraDistance/t over one to two screen
				// widths of travel, slowed by drag 1.2.
				extraDistance = Random.Range(2,4);
				y = Mathf.Sqrt( 2 * gravityValue * (Setup.WorldScreenHeight - (Setup.WorldScreenHeight / extraDistance)));
				t = (2 * y) / (gravityValue );
				extraDistance = Random.Range(Setup.WorldScreenWidth, (Setup.WorldScreenWidth * 2));
				x = ((extraDistance * 4) / (t *2));
			itemCreated.GetComponent<Rigidbody2D>().drag = 1.2f;
			break;
		case GameConstants.CREATION_LOCATION_ENUM.RIGHT:
			// Mirrors the left case, with a negative distance so the item travels left.
			heightDivisor = Random.Range(2,4);
			extraDistance = Random.Range( -Setup.WorldScreenWidth * 2, -Setup.WorldScreenWidth);
			y = Mathf.Sqrt( 2 * gravityValue * (Setup.WorldScreenHeight - (Setup.WorldScreenHeight / heightDivisor)));
			t = (2 * y) / (gravityValue );
			x = ((extraDistance * 4) / (t *2));
			itemCreated.GetComponent<Rigidbody2D>().drag = 1.2f;
			break;
		}
		itemCreated.GetComponent<Rigidbody2D>().velocity = new Vector3 (x, y, 0);
		// Bombs get less spin, drag 1 and 8 more upward speed; this velocity replaces the one just
		// set.
		if (itemCreated.GetComponent<BombScript>() != null) {
			itemCreated.GetComponent<Rigidbody2D>().AddTorque (40f);
			itemCreated.GetComponent<Rigidbody2D>().drag = 1f;
			itemCreated.GetComponent<Rigidbody2D>().velocity = new Vector3 (x, y + 8, 0);

		} else {
			itemCreated.GetComponent<Rigidbody2D>().AddTorque (100f);
		}
	}
}
