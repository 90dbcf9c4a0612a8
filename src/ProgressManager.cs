/*
 * Tracks gameplay pacing for the game-play scene. It counts slices to raise the level and shorten
 * spawn intervals, groups rapid slices into combos, and runs timers that use GlobalEventManager
 * broadcasts to request gold, extra-life, extra-time and pinata candies. Slice events arrive
 * through the listeners registered in Awake. Update runs the timers only after OnLevelWasLoaded
 * has seen scene index 2 and reset the counters. Most counters are static, so GetTimeBetweenItems
 * and ItemSliced can share them with the instance without holding a reference to it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ProgressManager : MonoBehaviour 
{
	private bool updateTimers = false;
	public static int CurrentLevel = 2;
	/// <summary>
	/// Slice count needed for the next level. It grows by 20 × CurrentLevel each time it is
	/// reached.
	/// </summary>
	private static int itemsToSliceToLevelUp = 10;
	private static int currentlySliced = 0;
	private static int totalItemsSliced = 0;

	public static float timeBetweenItemsToGenerate = 0.30f;
	/// <summary>
	/// Multiplier on the random spawn interval. ItemSliced lowers it by 0.1 per level while it is
	/// above 0.5.
	/// </summary>
	private static float timeToGenerateSimplificationFactor = 1.3f;

	private float timeToGenerateGold = 30f;
	private float timeToGeneratePowerUp = 2f;
	private static int numberOfClicesToGenerateGold = GameConstants.NUMBER_CANDIES_TOSLICE_FOR_GOLD;
	private float timeToGenerateExtraLife = 10f;
	private float timeToGenerateExtraTime = 12f;
	/// <summary>
	/// Added to both bounds of the random extra-life delay. Each level up that also lowers the
	/// spawn factor adds 4.
	/// </summary>
	private static int lifesFactor = 0;

	private bool timeGenerationInProgress = false;
	private bool countingForExtraLife = false;

	private int qeuedInCombo = 0;
	private float timeBetweenCombos = 0.1f;
	/// <summary>
	/// Seconds left in which another slice extends the current combo. Update counts it down and
	/// closes the combo once it goes negative.
	/// </summary>
	private float ticks = 0.20f;

	private CandyObject latestCandyItem;

	// Pinata
	private static float PINATA_TIMER = 120f;
	/// <summary>
	/// Combos needed before a pinata is requested. It rises by one after each pinata and drops back
	/// to 3 once timeToResetPinata runs out.
	/// </summary>
	private int PINATA_AFTER_VALUE = 3;
	private float timeToResetPinata = PINATA_TIMER;
	private int numberOfCombosAchieved = 0;

	void Awake() 
	{
		GlobalEventManager.AddListener<CandyObject,bool>( GlobalEvent.CANDY_SLICED, CandySliced );
		GlobalEventManager.AddListener( GlobalEvent.TIME_CANDY_GENERATED, TimeCandyGenerated );
		GlobalEventManager.AddListener( GlobalEvent.REQUEST_EXTRA_LIFE_GENERATION, RequestExtraLife );
		GlobalEventManager.AddListener( GlobalEvent.CANCEL_REQUEST_EXTRA_LIFE_GENERATION, CancelRequestExtraLife );
	}	 

	void OnDestroy()
	{
		GlobalEventManager.RemoveListener<CandyObject,bool>( GlobalEvent.CANDY_SLICED, CandySliced );
		GlobalEventManager.RemoveListener( GlobalEvent.TIME_CANDY_GENERATED, TimeCandyGenerated );
		GlobalEventManager.RemoveListener( GlobalEvent.REQUEST_EXTRA_LIFE_GENERATION, RequestExtraLife );
		GlobalEventManager.RemoveListener( GlobalEvent.CANCEL_REQUEST_EXTRA_LIFE_GENERATION, CancelRequestExtraLife );
	}

	/// <summary>
	/// Only slices not caused by a power-up count toward a combo. Each counted slice refills the
	/// window to 0.2 s, so slices less than 0.2 s apart form one combo. The last candy is kept for
	/// the combo broadcast.
	/// </summary>
	void CandySliced( CandyObject candyObject, bool generatedAtPowerup )
	{
		if (!generatedAtPowerup) {
			if (ticks > 0 || qeuedInCombo == 0) 
			{
				qeuedInCombo++;
				ticks = 0.20f;
				latestCandyItem = candyObject;
			}
		} 
	}

	void Update()
	{
		if (!updateTimers) {
			return;
		}

		if (ticks >= 0) 
		{
			ticks -= Time.deltaTime;
		} 
		else
		{
			// This branch repeats every frame until the next slice, but after the first pass the
			// count is 0, so no further combo is broadcast.
			CalculateComboAtSystem();
			qeuedInCombo = 0;
		}

		timeToGenerateGold -= Time.deltaTime;

		if (timeToResetPinata >= 0) 
		{
			timeToResetPinata -= Time.deltaTime;
		} 
		else 
		{
			if (PINATA_AFTER_VALUE > 3)
			{
				PINATA_AFTER_VALUE = 3;
			}
		}

		if (Setup.timeBasedLevel) 
		{
			// The extra-time request fires once when the 12 s countdown ends.
			// timeGenerationInProgress blocks repeats until TimeCandyGenerated restarts the
			// countdown.
			if (timeToGenerateExtraTime <= 0 && !timeGenerationInProgress )
			{
				GlobalEventManager.Broadcast( GlobalEvent.GENERATE_EXTRA_TIME_CANDY );
				timeGenerationInProgress = true;
			} 
			else 
			{
				timeToGenerateExtraTime -= Time.deltaTime;
			}
		} 
		else
		{
			// On life-based levels this countdown runs only between RequestExtraLife and either
			// the broadcast or CancelRequestExtraLife.
			if (countingForExtraLife) 
			{
				if (timeToGenerateExtraLife <= 0) 
				{
					GlobalEventManager.Broadcast( GlobalEvent.GENERATE_EXTRA_LIFE_CANDY );
					countingForExtraLife = false;
				} 
				else 
				{
					timeToGenerateExtraLife -= Time.deltaTime;
				}
			}
		}
	}

	private void TimeCandyGenerated()
	{
		timeToGenerateExtraTime = 12f;
		timeGenerationInProgress = false;
	}

	private void RequestExtraLife()
	{
		if (countingForExtraLife) {
			return;
		}

		countingForExtraLife = true;
		// Integer Random.Range excludes the upper bound, so with lifesFactor 4 the delay is 9 to
		// 13 whole seconds.
		timeToGenerateExtraLife = UnityEngine.Random.Range (5 + lifesFactor, 10 + lifesFactor);
	}

	private void CancelRequestExtraLife()
	{
		countingForExtraLife = false;
	}

	void CalculateComboAtSystem()
	{
		// Tiers are tested from the highest down, so a combo is reported once at its top tier. Six
		// or more slices give T6, and fewer than 3 give nothing.
		if (qeuedInCombo >= 6) 
		{
			numberOfCombosAchieved++;
			GlobalEventManager.Broadcast ( GlobalEvent.COMBO_REACHED, latestCandyItem, GameConstants.COMBOS_ENUM.T6 );
		} 
		else if (qeuedInCombo >= 5) 
		{
			numberOfCombosAchieved++;
			GlobalEventManager.Broadcast ( GlobalEvent.COMBO_REACHED, latestCandyItem, GameConstants.COMBOS_ENUM.T5 );
		} 
		else if (qeuedInCombo >= 4) 
		{
			numberOfCombosAchieved++;
			GlobalEventManager.Broadcast ( GlobalEvent.COMBO_REACHED, latestCandyItem, GameConstants.COMBOS_ENUM.T4 );
		}
		else if (qeuedInCombo >= 3) 
		{
			numberOfCombosAchieved++;
			GlobalEventManager.Broadcast ( GlobalEvent.COMBO_REACHED, latestCandyItem, GameConstants.COMBOS_ENUM.T3 );
		}

		// With PINATA_AFTER_VALUE at 3, the third combo requests a pinata, and the next pinata
		// then needs 4 combos.
		if (numberOfCombosAchieved >= PINATA_AFTER_VALUE) 
		{
			timeToResetPinata = PINATA_TIMER;
			GlobalEventManager.Broadcast ( GlobalEvent.GENERATE_PINATA_CANDY );
			numberOfCombosAchieved = 0;
			PINATA_AFTER_VALUE++;
		}
	}

	void OnLevelWasLoaded (int level)
	{
		if (level == 2) { // Game Play Scene
			updateTimers = true;

			// We reset all values when the level has been Loaded
			CurrentLevel = 2;
			// Statics keep their values across scene loads, so each entry into scene 2 restores
			// them and clears the CandyGenerator request flags.
			currentlySliced = 0;
			timeToGeneratePowerUp = 12f;
			timeToGenerateExtraLife = 10f;
			timeToGenerateGold = 30f;
			itemsToSliceToLevelUp = 10;
			timeToGenerateSimplificationFactor = 1.3f;
			timeToGenerateExtraTime = 12f;
			numberOfCombosAchieved = 0;
			totalItemsSliced = 0;
			lifesFactor = 0;
			numberOfClicesToGenerateGold = GameConstants.NUMBER_CANDIES_TOSLICE_FOR_GOLD;

			countingForExtraLife = false;
			CandyGenerator.timeToGenerateGold = false;
			CandyGenerator.timeToGenerateExtraLife = false;
			CandyGenerator.timeToGenerateExtraTime = false;
			CandyGenerator.timeToGenerateHorse = false;

			PINATA_AFTER_VALUE = 3;
			timeToResetPinata = PINATA_TIMER;
		} 
		else 
		{
			updateTimers = false;
		}
	}

	//	Returns time for next candy to be generated
	public static float GetTimeBetweenItems()
	{	
		// Example: a base of 0.4 s becomes 0.4 × 1.3 = 0.52 s at the start, or about 0.4 s once
		// three level ups bring the factor to 1.0.
		timeBetweenItemsToGenerate = UnityEngine.Random.Range (0.2f, 0.5f);
		return timeBetweenItemsToGenerate * timeToGenerateSimplificationFactor;
	} 

	//	Will keep track of slices and increment levels and speeds on reaching the max value.
	public static void ItemSliced()
	{
		currentlySliced ++;
		totalItemsSliced++;

		// Gold is requested whenever the running total is a multiple of the current threshold. The
		// threshold is then redrawn from NUMBER_CANDIES_TOSLICE_FOR_GOLD up to that value plus 24.
		if (totalItemsSliced % numberOfClicesToGenerateGold == 0) 
		{
			numberOfClicesToGenerateGold = UnityEngine.Random.Range (GameConstants.NUMBER_CANDIES_TOSLICE_FOR_GOLD, GameConstants.NUMBER_CANDIES_TOSLICE_FOR_GOLD + 25);
			GlobalEventManager.Broadcast( GlobalEvent.GENERATE_GOLD_CANDY );
		}

		// Example: at CurrentLevel 2, the tenth slice raises the level to 3, restarts the counter
		// and sets the next threshold to 10 + 60 = 70. From level 5 on, the level and factor stay
		// fixed but the threshold keeps growing.
		if (currentlySliced == itemsToSliceToLevelUp) 
		{
			if (CurrentLevel <= 4) 
			{
				CurrentLevel++; 
				if (timeToGenerateSimplificationFactor > 0.5f) 
				{
					timeToGenerateSimplificationFactor -= 0.1f;
					lifesFactor += 4;
				}
			}
			currentlySliced = 0;
			itemsToSliceToLevelUp += 20 * CurrentLevel;
		}

	}
}
