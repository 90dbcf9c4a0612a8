/*
 * Spawns candy in waves and switches between normal play and fierce mode. Awake loads every candy,
 * bomb and splash prefab into static dictionaries, then starts a wave-creation chain. Each
 * WAVE_FINISHED restarts that chain, and fierce mode pauses it. Update runs a bomb timer and an
 * all-bombs timer and reports GAME_LOST once play stops and no candy is left. Other code reads the
 * static prefab tables and GetCandyRandomeName, and events set the one-shot gold, extra-life,
 * extra-time and horse requests.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/**
 This class control the generation the of the candy
 Candy is the name that make reference to objects that need to be destroyed and 
 split to get the items behind their splashes
 they can be of different sprites and reacts differently when hit
*/
public class CandyGenerator : MonoBehaviour
{

    /// <summary>
    /// Static copy of fierceActive, which the FierceMode setter keeps in step so the static
    /// GetCandyRandomeName can see it.
    /// </summary>
    private static bool FierceModeStatic = false;
    /// <summary>
    /// Keyed by prefab name, candy1 to candy20 and bomb, and filled in Awake.
    /// </summary>
    public static Dictionary<string, GameObject> objectsPrefabs = new Dictionary<string, GameObject>();
    /// <summary>
    /// Splash variants keyed as name_index, for example candy3_1. Only variants found in Resources
    /// are present.
    /// </summary>
    public static Dictionary<string, GameObject> spalashPrefabs = new Dictionary<string, GameObject>();

    private int candiesCreatedInTotal = 0;
    private bool CreatingBombs = false;

    private float bombsTime = 0.0f;

    private bool fierceActive = false;

    public static bool timeToGenerateGold = false;
    public static bool timeToGenerateExtraLife = false;
    public static bool timeToGenerateExtraTime = false;
    public static bool timeToGenerateHorse = false;

    float timeToStart = 0.3f;
    /// <summary>
    /// Seconds until the next GENERATE_BOMB. The first comes after 2 s and later ones every 4 to 8
    /// s.
    /// </summary>
    float bombsFrequency = 2.0f;
    private bool notificationDoneForLost = false;

    private List<ObjectsWave> waves = new List<ObjectsWave>();

    private static string CANDY_TAG_NAME = "Candy";
    private bool allBombs = false;
    private int bombsCreated = 0;
    private int wavesGenerated = 0;

    /// <summary>
    /// Countdown to the next all-bombs wave. When it passes zero, allBombs is set and the next
    /// created wave is switched to all bombs.
    /// </summary>
    private float timeForAllBombs = GameConstants.ALL_BOMBS_TIME;

    /// <summary>
    /// A wave gets bombs when wavesGenerated is a multiple of this value.
    /// </summary>
    private int modulus = 5;

    public static bool firstTime = true;
    public static GameObject horsePrefab;


    void Awake()
    {
        notificationDoneForLost = false;

        // The dictionaries are static and Add throws on a duplicate key, so they are cleared
        // before being refilled.
        objectsPrefabs.Clear();
        spalashPrefabs.Clear();

        GlobalEventManager.AddListener(GlobalEvent.REQUEST_ACTIVATE_FIERCE_MODE, ActivateFirceMode);
        GlobalEventManager.AddListener(GlobalEvent.FIERCE_MODE_DEACTIVATED, DeactivateFirceMode);
        GlobalEventManager.AddListener<ObjectsWave>(GlobalEvent.WAVE_FINISHED, RemoveWave);
        GlobalEventManager.AddListener(GlobalEvent.TIME_OUT, TimeOut);
        GlobalEventManager.AddListener(GlobalEvent.GENERATE_GOLD_CANDY, TimeToGenerateGold);
        GlobalEventManager.AddListener(GlobalEvent.GENERATE_EXTRA_LIFE_CANDY, TimeToGeneratedExtraLife);
        GlobalEventManager.AddListener(GlobalEvent.GENERATE_EXTRA_TIME_CANDY, TimeToGeneratedExtraTime);
        GlobalEventManager.AddListener(GlobalEvent.GENERATE_PINATA_CANDY, TimeToGenerateHorse);

        GlobalEventManager.AddListener<int>(GlobalEvent.LEVEL_STARTED, LevelStarted);
        GlobalEventManager.AddListener<int>(GlobalEvent.LEVEL_RESTARTED, LevelStarted);

        StartCoroutine(WaitAndCreateNewWave());

        string literal = "candy1";
        // Ids 1 to 20 load candy1 to candy20, and id 21 loads bomb. Resources.Load gives null for
        // a missing prefab, and that null is stored under its name.
        for (int i = 1; i <= 21; i++)
        {
            switch (i)
            {
                case 1: literal = "candy1"; break;
                case 2: literal = "candy2"; break;
                case 3: literal = "candy3"; break;
                case 4: literal = "candy4"; break;
                case 5: literal = "candy5"; break;
                case 6: literal = "candy6"; break;
                case 7: literal = "candy7"; break;
                case 8: literal = "candy8"; break;
                case 9: literal = "candy9"; break;
                case 10: literal = "candy10"; break;
                case 11: literal = "candy11"; break;
                case 12: literal = "candy12"; break;
                case 13: literal = "candy13"; break;
                case 14: literal = "candy14"; break;
                case 15: literal = "candy15"; break;
                case 16: literal = "candy16"; break;
                case 17: literal = "candy17"; break;
                case 18: literal = "candy18"; break;
                case 19: literal = "candy19"; break;
                case 20: literal = "candy20"; break;
                case 21: literal = "bomb"; break;
            }
            CreateSpecialSplashes(i, literal);
            var prefab = Resources.Load(literal) as GameObject;
            objectsPrefabs.Add(literal, prefab);
        }

        horsePrefab = Resources.Load("Horse") as GameObject;

        // Static fields outlive this component, so pending requests are cleared on each Awake.
        timeToGenerateExtraLife = false;
        timeToGenerateGold = false;
        timeToGenerateExtraTime = false;
    }

    void CreateSpecialSplashes(int candyId, string candyName)
    {
        // Tries variants 0, 1 and 2 at CandySplashes/S{id}_{i}. For id 21 the keys become bomb_0
        // to bomb_2.
        for (int i = 0; i <= 2; i++)
        {
            var prefab = Resources.Load("CandySplashes/S" + candyId + "_" + i) as GameObject;

            if (prefab != null)
            {
                spalashPrefabs.Add(candyName + "_" + i, prefab);
            }
        }
    }

    void OnDestroy()
    {
        GlobalEventManager.RemoveListener(GlobalEvent.REQUEST_ACTIVATE_FIERCE_MODE, ActivateFirceMode);
        GlobalEventManager.RemoveListener(GlobalEvent.FIERCE_MODE_DEACTIVATED, DeactivateFirceMode);
        GlobalEventManager.RemoveListener<ObjectsWave>(GlobalEvent.WAVE_FINISHED, RemoveWave);
        GlobalEventManager.RemoveListener(GlobalEvent.TIME_OUT, TimeOut);
        GlobalEventManager.RemoveListener(GlobalEvent.GENERATE_GOLD_CANDY, TimeToGenerateGold);
        GlobalEventManager.RemoveListener(GlobalEvent.GENERATE_EXTRA_LIFE_CANDY, TimeToGeneratedExtraLife);
        GlobalEventManager.RemoveListener(GlobalEvent.GENERATE_EXTRA_TIME_CANDY, TimeToGeneratedExtraTime);
        GlobalEventManager.RemoveListener(GlobalEvent.GENERATE_PINATA_CANDY, TimeToGenerateHorse);
        GlobalEventManager.RemoveListener<int>(GlobalEvent.LEVEL_STARTED, LevelStarted);
        GlobalEventManager.RemoveListener<int>(GlobalEvent.LEVEL_RESTARTED, LevelStarted);
    }

    private void LevelStarted(int levelNumber)
    {
        // Resetting the count also restarts the bomb-wave schedule and makes the next wave count
        // as the first one again.
        wavesGenerated = 0;
        firstTime = true;
    }

    private void TimeToGenerateHorse()
    {
        timeToGenerateHorse = true;
        // If a wave is running, the horse goes into the oldest wave now. Otherwise the flag stays
        // set and WaitAndCreateNewWave hands it to the next wave.
        if(waves.Count > 0)
        {
            waves[0].CreateHorse();
            timeToGenerateHorse = false;
        }
    }

    private void TimeToGenerateGold()
    {
        timeToGenerateGold = true;
    }

    private void TimeToGeneratedExtraLife()
    {
        timeToGenerateExtraLife = true;
    }

    private void TimeToGeneratedExtraTime()
    {
        timeToGenerateExtraTime = true;
    }

    void RemoveWave(ObjectsWave wave)
    {
        waves.Remove(wave);
        StartCoroutine(WaitAndCreateNewWave());
    }

    IEnumerator WaitAndCreateNewWave()
    {
        yield return new WaitForSeconds(1.0f);
        // Does nothing while a wave runs, during fierce mode or after play has ended. RemoveWave
        // and DeactivateFirceMode restart the chain later.
        if (waves.Count == 0 && !FierceMode && PlayerManager.CAN_PLAY)
        {
            var wave = this.gameObject.AddComponent<ObjectsWave>();

           if (timeToGenerateHorse)
            {

                wave.CreateHorse();
                timeToGenerateHorse = false;
            }

            wavesGenerated++;
            waves.Add(wave);

            // Example: with modulus 5, wave 5 gets bombs. If modulus is then rerolled to 4, the
            // next bomb wave is wave 8, three waves later.
            if (wavesGenerated % modulus == 0)
            {
                var numberOfBombs = GetNumberOfBombsToCreate();
                wave.AssingBombsNumber(numberOfBombs);
                RegeneratedBombModulus();
                // The integer Random.Range excludes its upper bound, so the new modulus is 3, 4 or
                // 5.
                modulus = UnityEngine.Random.Range(3, 6);
            }
            if(allBombs)
            {
                // Only one wave consumes each all-bombs request.
                wave.ReAssignToAllBombs();
                allBombs = false;
            }
            if(wavesGenerated == 1)
            {
                firstTime = false;
            }
        }   
      
    }

    int RegeneratedBombModulus()
    {
        return UnityEngine.Random.Range(3, 6);
    }

    int GetNumberOfBombsToCreate()
    {
        // Waves 1 to 9 get one bomb. Later waves get one or two, since the integer range excludes
        // 3.
        if (wavesGenerated < 10)
            return 1;
        return UnityEngine.Random.Range(1, 3);
    }

    void ActivateFirceMode()
    {
        FierceMode = true;
    }

    void DeactivateFirceMode()
    {
        FierceMode = false;
        // Removes the generator component added by the FierceMode setter, then restarts wave
        // creation, which the fierce flag had blocked.
        Destroy(this.gameObject.GetComponent<FierceGeneratorComponent>());
        StartCoroutine(WaitAndCreateNewWave());
    }

    public bool FierceMode
    {
        get { return fierceActive; }
        set
        {
            // Enabling adds a FierceGeneratorComponent and broadcasts CANCEL_BOMBS. Disabling only
            // clears both flags.
            if (value == true)
            {
                CreatingBombs = false;
                this.gameObject.AddComponent<FierceGeneratorComponent>();

                GlobalEventManager.Broadcast(GlobalEvent.CANCEL_BOMBS);
            }

            this.fierceActive = value;
            FierceModeStatic = value;
        }
    }

    void TimeOut()
    {
        // During fierce mode the timeout is ignored here. FierceGeneratorComponent records it and
        // ends the game when the frenzy finishes.
        if (!FierceMode)
        {
            PlayerManager.CAN_PLAY = false;
            GlobalEventManager.Broadcast(GlobalEvent.FINISHED_FROM_TIME_OUT);
           
        }
    }

	// Update is called once per frame
    void Update ()
    {
        //Check for lost
        if (!PlayerManager.CAN_PLAY)
        {
            // After play stops, GAME_LOST waits until no object tagged Candy remains.
            // notificationDoneForLost limits it to one broadcast.
            GameObject[] gos = GameObject.FindGameObjectsWithTag(CANDY_TAG_NAME);
            if (gos.Length > 0) return;
            
            if (!notificationDoneForLost)
            {
                notificationDoneForLost = true;
                GlobalEventManager.Broadcast(GlobalEvent.GAME_LOST);
            }

        }

        // Both timers run only while playing outside fierce mode, so a frenzy pauses them.
        if (PlayerManager.CAN_PLAY && !fierceActive)
        {
            if (bombsFrequency <= 0)
            {
                bombsFrequency = UnityEngine.Random.Range(4.0f, 8.0f);
                GlobalEventManager.Broadcast(GlobalEvent.GENERATE_BOMB);
            }
            else
            {
                bombsFrequency -= Time.deltaTime;
            }

            timeForAllBombs -= Time.deltaTime;
            if(timeForAllBombs < 0)
            {
                allBombs = true;
                // The next all-bombs request comes ALL_BOMBS_TIME to ALL_BOMBS_TIME + 10 seconds
                // later.
                timeForAllBombs = UnityEngine.Random.Range(GameConstants.ALL_BOMBS_TIME, GameConstants.ALL_BOMBS_TIME + 10);
            }
        }
    }

    /// <summary>
    /// Picks a random candy name and applies pending one-shot requests. Gold forces candy17, extra
    /// life forces candy19 and extra time forces candy18; the last two apply only outside fierce
    /// mode. Without a request those ids are remapped, so the three candies appear only on request.
    /// </summary>
    public static string GetCandyRandomeName()
    {
        string literal = "candy1";
        // The integer overload excludes the upper bound, so value runs from 1 to 20.
        int value = UnityEngine.Random.Range(1, 21);

        // If candy 9 do not exist yet
        if (value == 9)
            value = 8;

        // If it is a time based level, all normal items can be created plus extra time and gold
        if (Setup.timeBasedLevel)
        {
            // On time-based levels, 19 and 20 are rerolled to 1 to 5. A drawn 18 survives only
            // while an extra-time request is pending; otherwise it becomes 4 to 7.
            if (value == 19 || value == 20)
                value = UnityEngine.Random.Range(1, 6);

            if (value == 18 && timeToGenerateExtraTime == false)
                value = UnityEngine.Random.Range(4, 8);                
        }
        if(! Setup.timeBasedLevel)
        {
            // On other levels, 18 becomes 2. A drawn 19 survives only while an extra-life request
            // is pending; otherwise it is rerolled to 1 to 5.
            if (value == 18)
                value = 2;

            if (value == 19 && timeToGenerateExtraLife == false)
                value = UnityEngine.Random.Range(1, 6);
        }

        if(value == 20)
            value = UnityEngine.Random.Range(1, 6);

        switch (value)
        {
            case 1: literal = "candy1"; break;
            case 2: literal = "candy2"; break;
            case 3: literal = "candy3"; break;
            case 4: literal = "candy4"; break;
            case 5: literal = "candy5"; break;
            case 6: literal = "candy6"; break;
            case 7: literal = "candy7"; break;
            case 8: literal = "candy8"; break;
            case 9: literal = "candy9"; break;
            case 10: literal = "candy10"; break;
            case 11: literal = "candy11"; break;
            case 12: literal = "candy12"; break;
            case 13: literal = "candy13"; break;
            case 14: literal = "candy14"; break;
            case 15: literal = "candy15"; break;
            case 16: literal = "candy16"; break;
            case 17: literal = "candy17"; break;
            case 18: literal = "candy18"; break;
            case 19: literal = "candy19"; break;
            case 20: literal = "candy20"; break;
        }


        // Gold beats the other requests and returns at once, and any pending extra-life or
        // extra-time request waits for a later call.
        if (timeToGenerateGold)
        {
            timeToGenerateGold = false;
            literal = "candy17"; 
            return literal;
        }
        if (value == 17)
            literal = "candy16"; 

        // Example: outside fierce mode with extra life pending, any draw returns candy19 and
        // clears the flag. In fierce mode the flag stays set and a drawn 19 becomes candy15.
        if (timeToGenerateExtraLife && !FierceModeStatic)
        {
            literal = "candy19";
            timeToGenerateExtraLife = false;
            return literal;
        }
        if (value == 19)
            literal = "candy15"; 

        // An extra-time request replaces whatever was drawn. Without one, or in fierce mode, a
        // drawn 18 becomes candy16.
        if (timeToGenerateExtraTime && !FierceModeStatic)
        {
            literal = "candy18";
            timeToGenerateExtraTime = false;
        }
        else
        {
            if (value == 18)
                literal = "candy16"; 
        }

        return literal;
    }

}
