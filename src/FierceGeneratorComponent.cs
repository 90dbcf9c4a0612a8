/*
 * Runs a timed frenzy of rapid candy spawning as a wave component, which CandyGenerator adds when
 * fierce mode starts. Start broadcasts FIERCE_MODE_ACTIVATED and launches two coroutines. Generate
 * spawns an item every 0.05 to 0.2 s, and TickFierceMode ends the frenzy after 10 s. A BOMB_HIT
 * ends it early, and both paths go through BroadCastFinished, which also ends the game if a
 * timeout arrived meanwhile.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FierceGeneratorComponent : ObjectsWave
{

    private Coroutine generationCour;
    private bool timeOutWhileGoing;
    private float fierceModeTime = 10.0f;
    private float fierceFrequency = 0.1f;
    private bool activateItem = true;
    private bool finishing;

    private List<Vector3> locations = new List<Vector3>();
    private int locationIndex;
    private int direction = 1;

    private int type = 0;
    private int upType = 0;
	// Use this for initialization
	void Awake ()
    {
        GlobalEventManager.AddListener<BombScript>(GlobalEvent.BOMB_HIT, BombHit);
        GlobalEventManager.AddListener(GlobalEvent.TIME_OUT, TimeOut);
		
	}

    void OnDestroy()
    {
        GlobalEventManager.RemoveListener<BombScript>(GlobalEvent.BOMB_HIT, BombHit);
        GlobalEventManager.RemoveListener(GlobalEvent.TIME_OUT, TimeOut);
    }

    void BombHit(BombScript script)
    {
        StartCoroutine(BroadCastFinished());
    }

    void TimeOut()
    {
        // CandyGenerator ignores TIME_OUT during fierce mode, so this flag carries the timeout
        // until BroadCastFinished.
        timeOutWhileGoing = true;
    }

    // Use this for initialization
    void Start() {
        
        locations = Setup.locations;

        FierceMode = true;
        type = 0;
        upType = UnityEngine.Random.Range(0, 2);

        GlobalEventManager.Broadcast(GlobalEvent.FIERCE_MODE_ACTIVATED);
        generationCour = StartCoroutine(Generate());
        StartCoroutine(TickFierceMode());
	}

    override protected void ExtraUpdate()
    {

    }

    override protected void ObjectFell(CandyObject objectFell, bool generatedAtPowerUp)
    {
        
    }

    IEnumerator Generate()
    {
        while(activateItem)
        {
            yield return new WaitForSeconds(fierceFrequency);
            fierceFrequency = UnityEngine.Random.Range(0.05f, 0.2f);

			if (type == 0) 
            {
                GenerateCandyItem(0, null);
            }
            else
            {
                ObjectLocationInfo itemToCreate = new ObjectLocationInfo();
                itemToCreate.vector = locations[locationIndex];
                itemToCreate.locationAnchor = GameConstants.CREATION_LOCATION_ENUM.BUTTON;
                GenerateCandyItem(0, itemToCreate);
                if (direction > 0 && locationIndex >= locations.Count - 1)
                {
                    direction *= -1;
                }
                if (direction < 0 && locationIndex == 0)
                {
                    direction *= -1;
                }

                locationIndex = locationIndex + direction;

                // upType 1 is chosen at Start with even odds and replaces the sweep with a random
                // location each time.
                if(upType == 1)
                {
                    locationIndex = UnityEngine.Random.Range(0, locations.Count);
                }

            }

            
        }
    }

    IEnumerator TickFierceMode()
    {
        yield return new WaitForSeconds(fierceModeTime);
        activateItem = false;
        // Clearing activateItem alone would let Generate spawn once more after its current wait,
        // so the coroutine is also stopped at once.
        StopCoroutine(generationCour);
        StartCoroutine(BroadCastFinished());
    }

    IEnumerator BroadCastFinished()
    {
        // Only the first request finishes the frenzy; a bomb hit during the wait adds nothing.
        if (finishing)
        {
            yield break;
        }
        finishing = true;
        yield return new WaitForSeconds(0.1f);
        // CandyGenerator reacts by removing this component and restarting normal waves.
        GlobalEventManager.Broadcast(GlobalEvent.FIERCE_MODE_DEACTIVATED);
        if (timeOutWhileGoing)
        {
            PlayerManager.CAN_PLAY = false;
            GlobalEventManager.Broadcast(GlobalEvent.FINISHED_FROM_TIME_OUT);
        }

        // Destroys only this component, not the game object it shares with CandyGenerator.
        Destroy(this);
    }
}
