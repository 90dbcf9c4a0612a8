using UnityEngine;
using System.Collections;
	
///<summary>
///
///Publics Methods:  void GetAndSetPersistedScore()
///
///Description: Used to store the score of the game and highscore depending on the mode.
/// Manages the PERSISTED VALUE  score and high score
/// 
///
///</summary>



public class GameScore :MonoBehaviour {

	//Classical score_rush
	int score;
	int highScore;
	//Mode 2
	int mode2HighScore;

	
	void Awake(){
		
		GlobalEventManager.AddListener<int>(GlobalEvent.SCORE_CHANGED, ScoreChanged);
		GlobalEventManager.AddListener<int> (GlobalEvent.QUERY_SCORE, SendScoreResults);
		
		GlobalEventManager.AddListener<int> (GlobalEvent.LEVEL_STARTED, LevelStarted);
		GlobalEventManager.AddListener<int> (GlobalEvent.LEVEL_RESTARTED, LevelStarted);
		
		GlobalEventManager.AddListener (GlobalEvent.QUERY_RESULT_INFO, SendResultInformation);
		
		GlobalEventManager.AddListener<CandyObject, GameConstants.COMBOS_ENUM> (GlobalEvent.COMBO_REACHED, ComboReached);

		// Loads only the best score of the mode active at this moment; LevelStarted loads the best
		// of the mode being started.
		GetAndSetPersistedScore ();
	}
	
	
	void OnDestroy(){
		///<summary>
		///Always remember use here the exact declaration as in the Awake
		///</summary>

		GlobalEventManager.RemoveListener<int>(GlobalEvent.SCORE_CHANGED, ScoreChanged);
		GlobalEventManager.RemoveListener<int>(GlobalEvent.QUERY_SCORE, SendScoreResults);
		
		GlobalEventManager.RemoveListener<int> (GlobalEvent.LEVEL_STARTED, LevelStarted);
		GlobalEventManager.RemoveListener<int> (GlobalEvent.LEVEL_RESTARTED, LevelStarted);
		
		GlobalEventManager.RemoveListener (GlobalEvent.QUERY_RESULT_INFO, SendResultInformation);
		GlobalEventManager.RemoveListener<CandyObject, GameConstants.COMBOS_ENUM>(GlobalEvent.COMBO_REACHED, ComboReached);


		
	}

	void SendResultInformation(){
		///<summary>
		/// We are creating an ArrayList with data to send to show the results at the end of the game
		/// 0-> Score
		/// 1-> bestScore
		///</summary>
		ArrayList arrayToSend = new ArrayList(); 
		arrayToSend.Add(score);
		// Index 0 is always the current score. Index 1 is the best score of the active mode, and
		// listeners read it by position.
		if(Setup.timeBasedLevel)
			arrayToSend.Add(mode2HighScore);
			else
		arrayToSend.Add(highScore);
		GlobalEventManager.Broadcast<ArrayList> (GlobalEvent.SCORE_RESULT_ARRIVED,arrayToSend);
	}

	void ScoreChanged(int scoreToAdd){
		///<summary>
		/// Used to increment score and highScore
		///</summary>
		IncrementScore (scoreToAdd);
	}
	
	void ComboReached(CandyObject candyObject, GameConstants.COMBOS_ENUM comboType){
		///<summary>
		/// Used to increment score and highScore by combos
		///</summary>
		
		switch(comboType){
			
		// Combo bonuses rise by 2 per size: T3 adds 4, T4 adds 6, T5 adds 8 and T6 adds 10. Any
		// other combo type adds nothing.
		case(GameConstants.COMBOS_ENUM.T3):
				IncrementScore(4);
				break;
		case(GameConstants.COMBOS_ENUM.T4):
				IncrementScore(6);
				break;
		case(GameConstants.COMBOS_ENUM.T5):
				IncrementScore(8);
				break;
		case(GameConstants.COMBOS_ENUM.T6):
				IncrementScore(10);
				break;

				
		}
		
	}

	
	
	private void IncrementScore(int value){
		///<summary>
		///if the current score is bigger than the high score it is replaced, and send a message to tell the system that the
		///score has been changed.
		///</summary>
		
		score = score+ value;
		
		
		// The best score of the mode being played is replaced, and saved, when the running score
		// reaches or passes it. A tie also counts, so an equal score saves again.
		if(!Setup.timeBasedLevel && highScore <= score)
		{
			highScore = score;
			SaveScore ();
		}
		else if(Setup.timeBasedLevel && mode2HighScore <= score){
			mode2HighScore = score;
			SaveScore ();
		}
		// Game mode 0 is classic and 1 is timed, matching what SendScoreResults tests.
		if(Setup.timeBasedLevel)
			SendScoreResults (1);
		else
			SendScoreResults (0);
	}
	
	public void GetAndSetPersistedScore(){
		
		if (Setup.timeBasedLevel) {
			mode2HighScore = PersistanceManager.Instance.GetPersistedIntValue (GameConstants.HIGH_SCORE1_STRING, 0);
		}
		else{
			highScore = PersistanceManager.Instance.GetPersistedIntValue(GameConstants.HIGH_SCORE_STRING,0);
		}
		
	
	}

	void SaveScore(){
		///<summary>
		/// Only vit score and high score, one score always but two different high scores
		///</summary>
		if(!Setup.timeBasedLevel)
		{
		// Both modes write the running score to the same SCORE_STRING key. Only the best scores
		// use separate keys.
		PersistanceManager.Instance.Persist(GameConstants.SCORE_STRING,score);
		PersistanceManager.Instance.Persist(GameConstants.HIGH_SCORE_STRING,highScore);
		}
		else{
			PersistanceManager.Instance.Persist(GameConstants.SCORE_STRING,score);
			PersistanceManager.Instance.Persist(GameConstants.HIGH_SCORE1_STRING,mode2HighScore);
		}
	}

	void LevelStarted(int type){
		///<summary>
		/// Used to restart the level
		///</summary>
		///
		score = 0;
		GetAndSetPersistedScore ();
		// The level type is passed on as the game mode: 0 means classic and any other value means
		// timed.
		SendScoreResults (type);
	}

	void SendScoreResults(int gameMode){
		if(gameMode==0)//Classic
		GlobalEventManager.Broadcast<int,int>(GlobalEvent.SCORE_RESULT_SENT, score,highScore);
		else//Mode 2
		GlobalEventManager.Broadcast<int,int>(GlobalEvent.SCORE_RESULT_SENT, score,mode2HighScore);
	}


}
