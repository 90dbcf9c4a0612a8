using UnityEngine;
using System.Collections.Generic;

///<summary>
///
///Publics Methods: void MoveToPathonSomething()
///
///Description: Manage paths 
///
///</summary>
public class GameUtils {

	List<Vector3> pathToMove = new List<Vector3>();

	public GameUtils(){

	}

	void CreatePoints(){
		for(int i = 0;i<100;i++)
		{
		// Each point steps by (2, 1.5, 0), so i = 99 gives (198, 148.5, 0).
		pathToMove.Add (new Vector3 (2*i,1.5f*i,0));
		}
	}


	public void MoveToPathonSomething()
	{

	}





	/// <summary>
	/// Gets the candy generator script.
	/// </summary>
	/// <returns>The candy generator script.</returns>
	public static CandyGenerator GetCandyGeneratorScript(){
		// Camera.main only finds a camera tagged MainCamera. Without one, this line throws instead
		// of returning null.
		CandyGenerator candyGeneratorScript = Camera.main.transform.GetComponent<CandyGenerator> ();
		return candyGeneratorScript;
	}


}
