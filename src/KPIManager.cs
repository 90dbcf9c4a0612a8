using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;
///<summary>
/// This class is used to implement the Analytics tool Amplitude
///
///Publics Members: 
///
///Publics Methods: 
///
///Description:
///
///</summary>


public class KPIManager : MonoBehaviour {

	void Awake(){
		#if UNITY_IOS
			Amplitude.Instance.init("YOUR_AMPLITUDE_IOS_API_KEY");
		#else
			Amplitude.Instance.init("YOUR_AMPLITUDE_API_KEY");
		#endif

		GlobalEventManager.AddListener<int> (GlobalEvent.LEVEL_STARTED, LevelStarted);
		GlobalEventManager.AddListener<int> (GlobalEvent.LEVEL_RESTARTED, LevelRestarted);
		GlobalEventManager.AddListener<int, int> (GlobalEvent.CONFIRM_PURCHASE_ITEM, ItemPurchased);
		GlobalEventManager.AddListener<ArrayList>(GlobalEvent.SCORE_RESULT_ARRIVED, GameResultArrived);
	}

	void OnDestroy(){
		///<summary>
		/// Always remember use here the exact declaration as in the Awake
		///</summary>

		GlobalEventManager.RemoveListener<int> (GlobalEvent.LEVEL_STARTED, LevelStarted);
		GlobalEventManager.RemoveListener<int> (GlobalEvent.LEVEL_RESTARTED, LevelRestarted);
		GlobalEventManager.RemoveListener<int, int> (GlobalEvent.CONFIRM_PURCHASE_ITEM, ItemPurchased);
		GlobalEventManager.RemoveListener<ArrayList>(GlobalEvent.SCORE_RESULT_ARRIVED, GameResultArrived);
	}

	void GameResultArrived(ArrayList items){
		string modeString = "Classic";
		if (Setup.timeBasedLevel) {
			modeString = "Time";
		}
		int score = (int)items [0];
		LogEvent("GameFinished",new Dictionary<string, object>{
			{"Mode",modeString},
			{"Score",score},
			{"TotalGold",PlayerManager.goldNumberStatic}
		});
	}
	
	void ItemPurchased(int itemNumber, int value){
		if (UIActionManager.selectionType == SelectionType.SWORD) {
			LogEvent("UnlockItem",new Dictionary<string, object>{
				{"Type","Sword"},
				{"ItemNumber",itemNumber},
				{"GoldNumber",PlayerManager.goldNumberStatic+value}
			});
		} else {
			LogEvent("UnlockItem",new Dictionary<string, object>{
				{"Type","Background"},
				{"ItemNumber",itemNumber},
				{"GoldNumber",PlayerManager.goldNumberStatic+value}
			});
		}

	}

	
	void LevelStarted(int type){
		string modeString = "Classic";
		if (type != 0) {
			modeString = "Time";
		} 
		LogEvent("Play",new Dictionary<string, object>{
			{"Mode",modeString}
		});
	}
	
	void LevelRestarted(int type){
		string modeString = "Classic";
		if (type != 0) {
			modeString = "Time";
		} 
		LogEvent("Restart",new Dictionary<string, object>{
			{"Mode",modeString}
		});
	}

	void LogEvent(string evt){
		Amplitude.Instance.logEvent (evt.ToString ());
	}
	
	void LogEvent(string evt, IDictionary<string,object> properties){
		Amplitude.Instance.logEvent (evt, properties);
	}
	

}
