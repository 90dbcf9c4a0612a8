using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using SeventyOneSquared;
using UnityEngine.SceneManagement;
using System.IO;
using System;
using System.Runtime.Serialization.Formatters.Binary;

public class Setup : MonoBehaviour
{
    public static GameObject pinata;                                       // particle prefab
    GameObject bombPrefab;                                          // bomb particle prefab
    GameObject itemSelectPrefab;
    GameObject selectedSwordPrefab;
    public static Texture2D selectedBackgroundTexture;                     // background texture prefab

    public static float WorldScreenHeight, WorldScreenWidth;        // Public static variables
    public static bool timeBasedLevel = false;                      // Decides if game mode is time based mode

    public static List<GameObject> blueParticlesPrefabs = new List<GameObject>();           // A list of candy types
    public static List<GameObject> brownParticlesPrefabs = new List<GameObject>();          // A list of candy types
    public static List<GameObject> greenParticlesPrefabs = new List<GameObject>();          // A list of candy types
    public static List<GameObject> orangeParticlesPrefabs = new List<GameObject>();         // A list of candy types
    public static List<GameObject> pinkParticlesPrefabs = new List<GameObject>();           // A list of candy types
    public static List<GameObject> redParticlesPrefabs = new List<GameObject>();            // A list of candy types
    public static List<GameObject> generalParticles = new List<GameObject>();

    public static List<Texture2D> smallBackgrounds = new List<Texture2D>();                 // List of small background images displayed upon unlock
    public static List<Texture2D> smallBlads = new List<Texture2D>();                       // List of small sword images displayed upon unlock

    public static List<Vector3> locations = new List<Vector3>();                            // Bottom location of screen 
    public static List<Vector3> topLocations = new List<Vector3>();                         // Top location of screen 
    public static List<Vector3> leftSideLocations = new List<Vector3>();                    // Start point in wall of left screen
    public static List<Vector3> rightSideLocations = new List<Vector3>();                   // Start point in wall of right screen

    static float landingPageGravity = 0.0f;                                  // The easiest way i found to stop the candy from falling when the game switches to the main menu screen

    static float slashingSceneGameGravity = -20.0f;                          // The game gravity

    // These are used to indicate if swords are unlocked, Increment based on their order in the list. 
    // (('SWORD_0_INDEX  is like index 0, so on ..'
    public static string SWORD_0_INDEX = "S0";
    public static string SWORD_1_INDEX = "S1";
    public static string SWORD_2_INDEX = "S2";
    public static string SWORD_3_INDEX = "S3";
    public static string SWORD_4_INDEX = "S4";
    public static string SWORD_5_INDEX = "S5";

    // These are used to indicate if backgrounds are unlocked, Increment based on their order in the list. 
    // (( BACKGROUND_0_INDEX is like index 0, so on ..)
    public static string BACKGROUND_0_INDEX = "B0";
    public static string BACKGROUND_1_INDEX = "B1";
    public static string BACKGROUND_2_INDEX = "B2";
    public static string BACKGROUND_3_INDEX = "B3";
    public static string BACKGROUND_4_INDEX = "B4";
    public static string BACKGROUND_5_INDEX = "B5";
    public static string BACKGROUND_6_INDEX = "B6";
    public static string BACKGROUND_7_INDEX = "B7";
    public static string BACKGROUND_8_INDEX = "B8";

    // they are used to display known swords images on the unlock buttons
    public static bool s1Locked = true;
    public static bool s2Locked = false;
    public static bool s3Locked = false;
    public static bool s4Locked = false;
    public static bool s5Locked = false;
    public static bool s6Locked = false;

    // they are used to display known backgrounds images on the unlock buttons
    public static bool b1Locked = true;
    public static bool b2Locked = false;
    public static bool b3Locked = false;
    public static bool b4Locked = false;
    public static bool b5Locked = false;
    public static bool b6Locked = false;
    public static bool b7Locked = false;
    public static bool b8Locked = false;
    public static bool b9Locked = false;

    static float buttonSubtractHeight = 3.0f;                        // The height of the floor making play impossilble
    float size = 1.0f;                                              // The size of each candy or items
    GameObject mainScenePanel;                                      // The main UI panel 
    GameObject inGamePlanPanel;                                     // The game UI 
    Menus menus;                                                    // Gets the Controler for buttons in this in this case in the main menu
    TransformFactory factoryClazz;                                  // Main Factory of the game    
    public static Canvas canvas;                                    // Main Canvas UI
    GameObject dontRemoveObject;                                    // Handles swipe and Slash effects that display on the UI
    float counterForInActivate = 5;                                 // This is some sort of cache to save up thigs after 5 seconds of inactivity

    public static List<Texture2D> backgroundThumps = new List<Texture2D>();                 // Backgrounds to show in chooser
    public static List<int> backgroundSelectionIndex = new List<int>();                     // The index of the image thumbs
    public static List<Texture2D> bladsThumps = new List<Texture2D>();                      // Swords to  show in chooser
    public static List<int> bladSelectionIndex = new List<int>();                           // The index of the image thumbs

    List<GameObject> swordsPrefabs = new List<GameObject>();                                // All the swordsPrefabs is put in this list for easier selection

    GameObject timeBased1, timeBased2;                                                      // these are the splits in time based items
    GameObject classicBased1, classicBased2;                                                // these are the splits in classic based items

    GameObject combo3, combo4, combo5, combo6;                                              // Combos effects
    Vector3 pos1, pos2, pos3, pos4;                                                         // One time postion for serving items split in game mode 

    Transform classicItemTransform;                                                         // Transform where all the items will be generated in classic game mode  
    Transform timeItemTransform;                                                            // Transform where all the items will be generated in time based game mode

    AudioClip menuClip, gameClip, gameFinishedClip;                                         // UI music
    AudioSource source;                                                                     // UI music

    public static PointInCanvas canvasPoint;

    public static GameObject goldItemCounterPrefab;                                         // Effect for gold

    GameObject coinsGeneratorPrefab;                                                        // Effects for coin

    private List<SlashKit> swords = new List<SlashKit>();                                    // List of sward trails effect
    int currentScene;
    bool inProgressForLevel;                                                                // This detects if item split has been played or not (a cache)
    bool alreadyLoaded;

    /// <summary>
    /// Executes when game and script loads
    /// </summary>
    void Awake()
    {
        ApsFlyInit();

        GlobalEventManager.Initialize();                        // Initializes events manager so that events can communicate between each other and different objects
        // This object persists across scenes, so its event listeners stay live for the whole run.
        // OnDestroy removes each of them again.
        DontDestroyOnLoad(gameObject);                          // Dont destroy on load so that we keep this script and all its reference live all across the game
        gameObject.AddComponent<PlayerManager>();               // Handles and controls player interactions, Player life
        gameObject.AddComponent<KPIManager>();                  // This is only for leatest KPI Information
        dontRemoveObject = GameObject.FindGameObjectWithTag("DontDestroy");     // finds any game object with tag "DontDestroy", this is used for flash effect and trail effects

        canvas = transform.GetComponent<Canvas>();              // The parent canvas
        canvas.worldCamera = Camera.main;                       // The world camera

        gameObject.AddComponent<AdManager>();                   // Handles game advertisements    


        gameObject.AddComponent<ProgressManager>();             // This is just to add the progress manager
        menus = gameObject.AddComponent<Menus>();               // Main menus controller and refference
        factoryClazz = gameObject.AddComponent<TransformFactory>();     // The main factory for candy and items generation   
        gameObject.AddComponent<GameScore>();                   // Add the game score manager
        gameObject.AddComponent<GameManager>();                 // Handles some game numbers
        
        GlobalEventManager.AddListener(GlobalEvent.PLAYER_DIED, PlayerDied);
        GlobalEventManager.AddListener<CandyObject>(GlobalEvent.GOLD_CANDY_SLICED, GoldCandySliced);    // Handles all Events triggered from other scripts

        DisableSwardCollisionsWithAllLayers();              // just some precausion in terms of seting layers

        // ScreenToWorldPoint of the screen origin gives the bottom-left corner. With the camera
        // centred on the world origin, doubling its absolute x and y gives the full visible width
        // and height.
        Vector3 topCorner = Camera.main.ScreenToWorldPoint(Vector3.zero);       // Converts the Screen size to World
        WorldScreenHeight = Mathf.Abs(topCorner.y * 2.0f);                      // Converts the Screen Height to World
        WorldScreenWidth = Mathf.Abs(topCorner.x * 2.0f);                       // Converts the Screen Width to World

        // Width / ((width / height) * 2) reduces to height / 2. For a world height of 10 this
        // gives a size of 5, which keeps the camera showing exactly the measured height.
        Camera.main.orthographicSize = WorldScreenWidth / ((WorldScreenWidth / WorldScreenHeight) * 2);         // Resize the main Camera, this seems to be crucial in somehow buggy way

        // Get the in game objects in the scene
        inGamePlanPanel = GameObject.Find("MainGamePlayPanel");                 // The main game UI panel
        mainScenePanel = GameObject.FindGameObjectWithTag("LandingPageContainer");  // The main scene panel

        // Hide them when the game is started
        if (inGamePlanPanel != null)
        {
            inGamePlanPanel.SetActive(false);
        }

        // Get the Objects that are split into two in-game objects (we got them before hand because they are used in generating random items in game)
        timeBased1 = GameObject.FindGameObjectWithTag("TimeBased1");
        timeBased2 = GameObject.FindGameObjectWithTag("TimeBased2");
        classicBased1 = GameObject.FindGameObjectWithTag("ClassicBased1");
        classicBased2 = GameObject.FindGameObjectWithTag("ClassicBased2");

        // hide them until they are split while playing in scene
        timeBased1.SetActive(false);
        timeBased2.SetActive(false);
        classicBased1.SetActive(false);
        classicBased2.SetActive(false);

        GenerateGridItems();                                                    // Some initial candy generation, in main menu scene to show cool background
        GenerateSideGridItems();                                                // Some on left and right side too
        // The menu gravity is set here before scene 1 loads. OnLevelWasLoaded sets it again each
        // time.
        Physics2D.gravity = new Vector2(0, -10.0f);                             // Sets up the initial gravity

        int i = 1;
        int swordSelectionIndex = PlayerPrefs.GetInt("SWORD_SELECTION");        // get the sword sellected, by defaul it is zero
        int backgroundSelectionIndex = PlayerPrefs.GetInt("BACKGROUND_SELECTION");  // get the background sellected, by defaul it is zero

        // Load the swords prefabs and add them up to a list
        for (i = 1; i < 7; i++)
        {
            GameObject sword = Resources.Load("Prefabs/Swords/Sword" + i) as GameObject;
            swordsPrefabs.Add(sword);

            // Saved selections start at 0 while the prefab files start at 1, so selection 0
            // matches Sword1. An unset key reads 0 and picks Sword1.
            if ((i - 1) == swordSelectionIndex)                                // check against current selection and get the current selection
            {
                selectedSwordPrefab = sword;                                    // make that as the one we have selected
            }
        }

        // Load the background  prefabs and add them up to a list
        for (i = 1; i < 10; i++)
        {
            Texture2D background = Resources.Load("BGBackgrounds/" + (i)) as Texture2D;
            smallBackgrounds.Add(background);
        }

        // Load the sword blads thumb prefabs and add them up to a list
        for (i = 0; i < 7; i++)
        {
            Texture2D blads = Resources.Load("BladsBGs/" + (i)) as Texture2D;
            smallBlads.Add(blads);
        }

        LoadBackgroundSelectionIndex();                                             // see method
        pinata = Resources.Load("Prefabs/Particles/pinata") as GameObject;          // Load pinata effect

        // Load the blue particle
        for (i = 1; i < 5; i++)
        {
            GameObject blurParticle = Resources.Load("Prefabs/Particles/BlueParticles/" + i) as GameObject;
            blueParticlesPrefabs.Add(blurParticle);
        }

        // Load the brown particle
        for (i = 1; i < 2; i++)
        {
            GameObject brownParticle = Resources.Load("Prefabs/Particles/BrownParticles/" + i) as GameObject;
            brownParticlesPrefabs.Add(brownParticle);
        }

        // Load the green particle
        for (i = 1; i < 4; i++)
        {
            GameObject greenParticle = Resources.Load("Prefabs/Particles/GreenParticles/" + i) as GameObject;
            greenParticlesPrefabs.Add(greenParticle);
        }

        // Loads the orange particle
        for (i = 1; i < 4; i++)
        {
            GameObject orangeParticle = Resources.Load("Prefabs/Particles/OrangeParticles/" + i) as GameObject;
            orangeParticlesPrefabs.Add(orangeParticle);
        }

        // Loads the pink particle
        for (i = 1; i < 4; i++)
        {
            GameObject pinkParticle = Resources.Load("Prefabs/Particles/PinkParticles/" + i) as GameObject;
            pinkParticlesPrefabs.Add(pinkParticle);
        }

        // Loads the red particle
        for (i = 1; i < 2; i++)
        {
            GameObject redParticle = Resources.Load("Prefabs/Particles/RedParticles/" + i) as GameObject;
            redParticlesPrefabs.Add(redParticle);
        }

        // Loads the general particle
        for (i = 1; i < 9; i++)
        {
            GameObject generalParticle = Resources.Load("Prefabs/Particles/GeneralParticle/" + i) as GameObject;
            generalParticles.Add(generalParticle);
        }

        bombPrefab = Resources.Load("Prefabs/Particles/Bomb") as GameObject;          // Loads the bomb effect
        itemSelectPrefab = Resources.Load("Prefabs/Particles/ItemSelect") as GameObject;  // Load the item selected effect
        coinsGeneratorPrefab = Resources.Load("CoinsGenerator") as GameObject;                // Load the coin generator effect


        menuClip = Resources.Load("sounds/MenuLoop") as AudioClip;                      // load the main menu music
        gameClip = Resources.Load("sounds/GameLoop") as AudioClip;                      // load the main game music
        gameFinishedClip = Resources.Load("sounds/End Game") as AudioClip;              // load the main game finished music

        UIManager ui = gameObject.AddComponent<UIManager>();                            // Adds the ui manager 

        GlobalEventManager.AddListener<int, bool>(GlobalEvent.SWORD_SELECTION_CHANGED, swordSelectionChanged); // listens and handles sword selection changes

        GlobalEventManager.AddListener<int>(GlobalEvent.BACKGROUND_SELECTION_CHANGED, backgroundSelectionChanged ); // listens and handles backgrown changes
        StartCoroutine(LoadLevelAfterAWhile());                                                                     // load the screen after a few seconds

        GlobalEventManager.AddListener<CandyObject, bool>(GlobalEvent.CANDY_SLICED, GenerateParticle);          // triggered when candy is sliced
        GlobalEventManager.AddListener<BombScript>(GlobalEvent.BOMB_HIT, BombHit);                              // triggered when sword hits a bomb
        GlobalEventManager.AddListener<int, int>(GlobalEvent.CONFIRM_PURCHASE_ITEM, ConfirmPurchaseItem);       // triggered when an item is purchased

        GlobalEventManager.AddListener<Transform>(GlobalEvent.GENERATE_RANDOM_CANDY_ITEM_AND_SLICED, PlayPinataParticle);   // triggered so that candy can be sliced randomly
        // Two handlers listen to CONFIRM_PURCHASE_ITEM: one unlocks the item and the other plays
        // the selection effects.
        GlobalEventManager.AddListener<int, int>(GlobalEvent.CONFIRM_PURCHASE_ITEM, CreateItemSelectedParticles);  // Item is created and generated in en game screen

        GlobalEventManager.AddListener(GlobalEvent.DO_CREATION_ITEM_ONE, DoCreateItemOne);      // Splits one item
        GlobalEventManager.AddListener(GlobalEvent.DO_CREATION_ITEM_TWO, DoCreateItemTwo);      // split other item

        GlobalEventManager.AddListener<bool>(GlobalEvent.SOUND_CONFIG_CHANGED, CheckSoundActivation);  // When sound is turned off and on
        GlobalEventManager.AddListener(GlobalEvent.GENERATE_COINS, GenerateCoinsInGame);               // when coin is sliced
        GlobalEventManager.AddListener(GlobalEvent.GAME_LOST, gameLost);                              // when game is lost

        ReadFile();                                                                                     // since we in debug mode, this is needed to just debug and draw path


        // Load the combos 
        combo3 = Resources.Load("Prefabs/combos/T3") as GameObject;
        combo4 = Resources.Load("Prefabs/combos/T4") as GameObject;
        combo5 = Resources.Load("Prefabs/combos/T5") as GameObject;
        combo6 = Resources.Load("Prefabs/combos/T6") as GameObject;

        source = gameObject.AddComponent<AudioSource>();
        source.loop = true;

        GlobalEventManager.AddListener<CandyObject, GameConstants.COMBOS_ENUM>(GlobalEvent.COMBO_REACHED, CreateCombo);    // brings up combos once combo timeout is reached

        classicItemTransform = GameObject.FindGameObjectWithTag("ClassicGameButton").transform;         // Find the classic mode itemSelectionButton
        timeItemTransform = GameObject.FindGameObjectWithTag("TimeGameButton").transform;               // find the time based mode item selection button

        goldItemCounterPrefab = Resources.Load("GoldItemCounter") as GameObject;                        // Find the golden coin counter


    }

    /// <summary>
    /// Executes when game updates
    /// </summary>
    void Update()
    {
        //Quits the application when back button is pressed on the landing page
        //Was good for increasing the number of stars, 
        if (Input.GetKeyDown(KeyCode.Escape) && currentScene == 1)
        {
            Application.Quit();
        }

    }

    /// <summary>
    /// Generate coins after screen resumes
    /// </summary>
    void GenerateCoinsInGame()
    {
        Instantiate(coinsGeneratorPrefab);      // Prefab defined in Awake
    }

    /// <summary>
    /// Stop the background music, usually this during sound is insuficcint
    /// </summary>
	void StopAllMusic()
    {
        source.Stop();
    }

    /// <summary>
    ///  Checks if sound is activated or not, if not activated, stop all sounds, else resume sounds
    /// </summary>
    /// <param name="active">Sound is active or not</param>
    void CheckSoundActivation(bool active)
    {
        if (!active)
        {
            source.Stop();
        }
        else
        {
            // Music is chosen by build index, so any scene other than 1 or 2 stays silent.
            int currentLevel = SceneManager.GetActiveScene().buildIndex;
            if (currentLevel == 1)
            {
                StartCoroutine(PlayMenuMusic());
            }
            else if (currentLevel == 2)
            {
                StartCoroutine(PlayGameMusic());
            }
        }
    }

    /// <summary>
    /// UNllucky day, just play the lost music
    /// </summary>
	void gameLost()
    {
        StartCoroutine(PlayGameFinishedMusic());
    }

    /// <summary>
    /// Plays the main menu music
    /// </summary>
    /// <returns>wait for some hundreds of m seconds</returns>
    IEnumerator PlayMenuMusic()
    {
        // Each music coroutine waits 0.1 s, and it checks PlayerManager.playSound only after that
        // wait, so a sound toggle during the wait is respected.
        yield return new WaitForSeconds(0.1f);
        if (PlayerManager.playSound)
        {
            // The source loops, so the clip must be stopped before it is replaced.
            source.Stop();      // just incase
            source.clip = menuClip;
            source.Play();
        }
    }

    /// <summary>
    /// Plays the main game music
    /// </summary>
    /// <returns>wait for some hundreds of m seconds</returns>
    IEnumerator PlayGameMusic()
    {
        yield return new WaitForSeconds(0.1f);
        if (PlayerManager.playSound)
        {
            source.Stop();          // just incase
            source.clip = gameClip;
            source.Play();
        }
    }

    /// <summary>
    /// Plays the game lost music
    /// </summary>
    /// <returns>wait for some hundreds of m seconds</returns>
    IEnumerator PlayGameFinishedMusic()
    {
        yield return new WaitForSeconds(0.1f);
        if (PlayerManager.playSound)
        {
            source.Stop();          // just incase
            source.clip = gameFinishedClip;
            source.Play();
        }
    }


    /// <summary>
    ///   Splits the time based item that we handled (its just magic)
    /// </summary>
    void DoCreateItemOne()
    {
        // This flag makes one menu slice start only one game. WaitAndSet clears it when the menu
        // scene loads again.
        if (inProgressForLevel)                 // in progress - A cache flag
        {
            return;
        }
        timeItemTransform.gameObject.SetActive(false);      // Disables the item selection so as not to play another session
        inProgressForLevel = true;                          // Each session shold only happen once

        timeBased1.SetActive(true);
        timeBased2.SetActive(true);
        // A zero position means the start positions have not been recorded yet. They are captured
        // only on the first split, so WaitAndSet can put both halves back there after every game.
        if (pos1 == Vector3.zero)
        {
            pos1 = timeBased1.transform.localPosition;
            pos2 = timeBased2.transform.localPosition;
        }
        timeBased1.GetComponent<Rigidbody2D>().AddForce(new Vector2(-300, 500));
        timeBased2.GetComponent<Rigidbody2D>().AddForce(new Vector2(300, 500));

        timeBased1.GetComponent<Rigidbody2D>().AddTorque(UnityEngine.Random.Range(-100, 100));
        timeBased2.GetComponent<Rigidbody2D>().AddTorque(UnityEngine.Random.Range(-100, 100));
        GenerateSliceParticle(timeItemTransform.position);
        StartCoroutine(StartLevel2());
    }

    /// <summary>
    ///   Splits the classic item that we handled (its just magic)
    /// </summary>
    void DoCreateItemTwo()
    {
        if (inProgressForLevel)                 // in progress - A cache flag
        {
            return;
        }
        classicItemTransform.gameObject.SetActive(false);      // Disables the item selection so as not to play another session
        inProgressForLevel = true;                              // Each session shold only happen once

        classicBased1.SetActive(true);
        classicBased2.SetActive(true);
        // The classic halves keep their start positions the same way as pos1 and pos2 do in
        // DoCreateItemOne.
        if (pos3 == Vector3.zero)
        {
            pos3 = classicBased1.transform.localPosition;
            pos4 = classicBased2.transform.localPosition;
        }
        classicBased1.GetComponent<Rigidbody2D>().AddForce(new Vector2(-500, 500));
        classicBased2.GetComponent<Rigidbody2D>().AddForce(new Vector2(500, 500));

        classicBased1.GetComponent<Rigidbody2D>().AddTorque(UnityEngine.Random.Range(-1000, 1000));
        classicBased2.GetComponent<Rigidbody2D>().AddTorque(UnityEngine.Random.Range(-1000, 1000));

        GenerateSliceParticle1(classicItemTransform.position);
        StartCoroutine(StartLevel1());
    }

    /// <summary>
    /// Starts the classic mode game
    /// </summary>
    /// <returns>wait for some hundreds of ms</returns>
    IEnumerator StartLevel1()
    {
        GlobalEventManager.Broadcast(GlobalEvent.PLAY_SLICESOUND_ONLY);     // play not so important music
        yield return new WaitForSeconds(1.0f);
        // timeBasedLevel must be set before the game scene loads, because WaitAndSet reads it
        // later to know which pair of halves to reset.
        timeBasedLevel = false;                                              // not timeBased
        // LoadScene finishes on the next frame, so the flags and broadcasts after it run before
        // OnLevelWasLoaded for the new scene.
        SceneManager.LoadScene(GameConstants.LEVEL_2);                       // load level2
        PlayerManager.CAN_PLAY = true;                                       // Make the player play
        GlobalEventManager.Broadcast<int>(GlobalEvent.LEVEL_STARTED, 0);     // sartes the game
        Time.timeScale = 1;
        // Classic mode is stored as 1 and time mode as 2.
        PlayerPrefs.SetInt("leatestModePlayed", 1);                          // save the moode to int so that we know what mode it is when user clicks 
    }

    /// <summary>
    /// Start the time based game niode
    /// </summary>
    /// <returns>wait for some hundreds of ms</returns>
    IEnumerator StartLevel2()
    {
        GlobalEventManager.Broadcast(GlobalEvent.PLAY_SLICESOUND_ONLY);     // play not so important music
        yield return new WaitForSeconds(1.0f);
        timeBasedLevel = true;                                              // timeBased
       
        SceneManager.LoadScene(GameConstants.LEVEL_2);                      //load level 2
        PlayerManager.CAN_PLAY = true;
        Time.timeScale = 1;
        
        // save the moode to int so that we know what mode it is when user clicks 
        PlayerPrefs.SetInt("leatestModePlayed", 2);
        GlobalEventManager.Broadcast<int>(GlobalEvent.LEVEL_STARTED, 1);
    }

    /// <summary>
    /// Creates a combo once certain amount of candy or item are sliced
    /// </summary>
    /// <param name="candyObject"></param>
    /// <param name="comboType"></param>
    void CreateCombo(CandyObject candyObject, GameConstants.COMBOS_ENUM comboType)
    {
        GameObject item = null;

        switch (comboType)
        {
            case GameConstants.COMBOS_ENUM.T3:  // 3 combo
                item = Instantiate(combo3) as GameObject;
                break;
            case GameConstants.COMBOS_ENUM.T4:  // 4 combo
                item = Instantiate(combo4) as GameObject;
                break;
            case GameConstants.COMBOS_ENUM.T5:  // 5 combo
                item = Instantiate(combo5) as GameObject;
                break;
            case GameConstants.COMBOS_ENUM.T6:  // 6 combo
                item = Instantiate(combo6) as GameObject;
                break;
            default:
                break;
        }

        // Combo types without a prefab create nothing.
        if (item != null)
        {
            item.transform.position = candyObject.transform.position;
        }
    }

    /// <summary>
    /// Fills in all the backgres that have not been unlocked
    /// </summary>
    public static void FillInBackgrounds()
    {
        backgroundThumps.Clear();
        backgroundSelectionIndex.Clear();
        // remember, the first one is certainly unlocked so we start with 0
        for (int i = 0; i < smallBackgrounds.Count - 1; i++)
        {
            bool unlocked = CheckUnlockedBackground(i + 1);
            if (unlocked == false)
            {
                // backgroundThumps and backgroundSelectionIndex are filled in step, so position n
                // in one matches position n in the other.
                backgroundThumps.Add(smallBackgrounds[i+1]);
                backgroundSelectionIndex.Add(i+1);
            }
        }
    }

    /// <summary>
    /// Fills in all the swords that are not unlocked yet
    /// </summary>
    public static void FillInSwords()
    {
        bladsThumps.Clear();
        bladSelectionIndex.Clear();
        // remember, the first one is certainly unlocked so we start with 0
        for (int i = 0; i < smallBlads.Count - 1; i++)
        {
            bool unlocked = CheckUnlocked(i);
            if (unlocked == false)
            {
                // bladsThumps and bladSelectionIndex stay parallel, like the background lists.
                bladsThumps.Add(smallBlads[i]);
                bladSelectionIndex.Add(i);
            }
        }
    }

    /// <summary>
    ///  Loads the background selection index, just for convinience purposes to show our current background
    /// </summary>
    void LoadBackgroundSelectionIndex()
    {
        int backgroundSelectionIndex = PlayerPrefs.GetInt("BACKGROUND_SELECTION");
        // Background files are named "b" plus the selection plus 1, so selection 0 loads "b1". An
        // unset key also gives "b1".
        selectedBackgroundTexture = Resources.Load("BGBackgrounds/b" + (backgroundSelectionIndex + 1)) as Texture2D;
    }


    /// <summary>
    /// Generates particles going up after the items or candy is sliced
    /// </summary>
    /// <param name="candyObject">The actuall candy</param>
    /// <param name="generatedAtPowerUp">Whether a power-up made the candy, as CANDY_SLICED sends it</param>
    void GenerateParticle(CandyObject candyObject, bool generatedAtPowerUp)
    {
        // Candy made by a power-up does not spawn particles here.
        if (candyObject.generatedAtPowerUp)
        {
            return;
        }

        GameObject particleGameObject = GetRandomNewParticle(candyObject);

        int random = UnityEngine.Random.Range(1, 4);

        // just an issue with pooling system, pooling has its constrains     
        GameObject gameObject = particleGameObject.Spawn(this.transform.position);
        // Pooled objects take this object's name.
        gameObject.name = this.name;

        // The prefab must have a child named "GameObject" with RandomeParticles on it, or this
        // throws.
        var particles = gameObject.transform.FindChild("GameObject").GetComponent<RandomeParticles>();
        particles.GenerateItems(candyObject.transform.position);

    }


    /// <summary>
    /// General slash effect thats generated when an item is split
    /// </summary>
    /// <param name="slicePosition">The position in the screen where the slice occured</param>
    void GenerateSliceParticle(Vector3 slicePosition)
    {
        // gets the slice of the recangle explosion
        GameObject particleGameObject = generalParticles[2];

        // just an issue with pooling system, pooling has its constrains     
        GameObject gameObject = particleGameObject.Spawn(this.transform.position);
        gameObject.name = this.name;

        // genreate the particles
        RandomeParticles particles = gameObject.transform.FindChild("GameObject").GetComponent<RandomeParticles>();
        // mainCanvasCreation is set before GenerateItems so the generated items can use it.
        particles.mainCanvasCreation = true;
        particles.GenerateItems(slicePosition);
    }

    /// <summary>
    /// General slash effect thats generated when an item from a  random item gen is split
    /// </summary>
    /// <param name="slicePosition">The position in the screen where the slice occured</param>
    void GenerateSliceParticle1(Vector3 slicePosition)
    {
        // gets the slice of the recangle explosion
        GameObject particleGameObject = generalParticles[4];

        // just an issue with pooling system, pooling has its constrains     
        GameObject gameObject = particleGameObject.Spawn(this.transform.position);
        gameObject.name = this.name;

        // genreate the particles
        RandomeParticles particles = gameObject.transform.FindChild("GameObject").GetComponent<RandomeParticles>();
        particles.mainCanvasCreation = true;
        particles.GenerateItems(slicePosition);
    }

    /// <summary>
    /// Plays particles when bomb is hit
    /// </summary>
    /// <param name="bombScript">THe bomb object that has been hit</param>
    void BombHit(BombScript bombScript)
    {
        // Check to see if its actually the one we added, this is for possible pooling issues 
        if (bombScript.generatedAtPowerUp)
        {
            return;
        }

        GameObject gameObject = bombPrefab.Spawn(this.transform.position);
        gameObject.name = this.name;

        gameObject.transform.position = bombScript.transform.position;

    }



    /// <summary>
    /// Generates particles that gives and indication that something has been selected when register overlay is activated
    /// </summary>
    /// <param name="type">Either character or Item</param>
    /// <param name="value">IS this character or item</param>
    void CreateItemSelectedParticles(int type, int valueItem)
    {
        // not the best way to create an item but its works
        GameObject selection = Instantiate(itemSelectPrefab) as GameObject;
        selection.name = name;
        selection.transform.position = new Vector3(0, 1.77f, 0);

        // PlayFirst and PlayFirst1 chain two pinata bursts, on the left and then the right, each
        // 0.2 s after the one before.
        StartCoroutine(PlayFirst());
    }

    IEnumerator PlayFirst()
    {
        yield return new WaitForSeconds(0.2f);
        GameObject item = Instantiate(pinata) as GameObject;

        item.name = name;
        item.transform.position = new Vector3(-4, 2, 0);

        StartCoroutine(PlayFirst1());
    }
    IEnumerator PlayFirst1()
    {
        yield return new WaitForSeconds(0.2f);

        GameObject item = Instantiate(pinata) as GameObject;
        item.name = name;
        item.transform.position = new Vector3(4, 2, 0);
    }


    /// <summary>
    /// The particle that is played when candy is sliced and a certain creation is reached.
    /// </summary>
    /// <param name="candyObject">Used to get the name which then identifies the candy</param>
    void CreateOrgParticles(CandyObject candyObject)
    {
        // get the particle to play
        GameObject particle = GetCandyParticle(candyObject);

        GameObject gameObject = particle.Spawn(this.transform.position);
        gameObject.name = this.name;
        gameObject.transform.position = candyObject.transform.position;
        PDUnity pdunity = gameObject.GetComponent<PDUnity>();
        pdunity.Running = true;     // start spawing the particles
    }

    /// <summary>
    /// Create slice particle
    /// </summary>
    /// <param name="position">Position in the game scene where it must be played</param>
    void CreateSliceParticle(Vector3 position)
    {
        // get the particle to play
        GameObject particle = brownParticlesPrefabs[0];

        GameObject gameObject = particle.Spawn(this.transform.position);
        gameObject.name = this.name;
        gameObject.transform.position = position;
        PDUnity pdunity = gameObject.GetComponent<PDUnity>();
        pdunity.Running = true;     // start spawing the particles
    }


    /// <summary>
    /// generates the pinata particles
    /// </summary>
    /// <param name="position"></param>
    void PlayPinataParticle(Transform pinataTransform)
    {
        GameObject item = Instantiate(pinata) as GameObject;

        item.name = name;
        item.transform.position = pinataTransform.position;
        PDUnity pdunity = item.GetComponent<PDUnity>();
        pdunity.Running = true;     // start spawing the particles
    }

    /// <summary>
    /// Gets a random particle prefab for the candy
    /// </summary>
    /// <param name="candyObject"></param>
    /// <returns></returns>
	public static GameObject GetCandyParticle(CandyObject candyObject)
    {
        string realName = candyObject.name;
        // The candy type comes from the last two characters of the object name, e.g. "Candy12"
        // gives 12. If they do not parse, as in "Candy7" where "y7" fails, only the last character
        // is used and 7 is returned. If that also fails, the exception leaves this method.
        string numberText = realName.Substring(realName.Length - 2, 2);
        GameObject particlePrefab = null;
        int value = 1;
        try
        {
            value = int.Parse(numberText);
        }
        catch (Exception e)
        {
            numberText = realName.Substring(realName.Length - 1, 1);
            value = int.Parse(numberText);
        }
        // Values outside 1 to 20 return null, so callers that Spawn the result need a name ending
        // in 1 to 20.
        switch (value)
        {
            case 1:
                // Range with ints excludes the upper bound, so Range(0, 3) picks index 0, 1 or 2
                // of a list loaded with 4 entries.
                particlePrefab = pinkParticlesPrefabs[UnityEngine.Random.Range(0, 3)];
                break;
            case 2:
                particlePrefab = brownParticlesPrefabs[0];
                break;
            case 3:
                particlePrefab = orangeParticlesPrefabs[UnityEngine.Random.Range(0, 2)];
                break;
            case 4:
                particlePrefab = greenParticlesPrefabs[UnityEngine.Random.Range(0, 2)];
                break;
            case 5:
                particlePrefab = blueParticlesPrefabs[UnityEngine.Random.Range(0, 3)];
                break;
            case 6:
                particlePrefab = brownParticlesPrefabs[0];
                break;
            case 7:
                particlePrefab = pinkParticlesPrefabs[UnityEngine.Random.Range(0, 3)];
                break;
            case 8:
                particlePrefab = redParticlesPrefabs[0];
                break;
            case 9:
                particlePrefab = redParticlesPrefabs[0];
                break;
            case 10:
                particlePrefab = pinkParticlesPrefabs[UnityEngine.Random.Range(0, 3)];
                break;
            case 11:
                particlePrefab = pinkParticlesPrefabs[UnityEngine.Random.Range(0, 3)];
                break;
            case 12:
                particlePrefab = redParticlesPrefabs[0];
                break;
            case 13:
                particlePrefab = blueParticlesPrefabs[UnityEngine.Random.Range(0, 3)];
                break;
            case 14:
                particlePrefab = greenParticlesPrefabs[UnityEngine.Random.Range(0, 2)];
                break;
            case 15:
                particlePrefab = blueParticlesPrefabs[UnityEngine.Random.Range(0, 3)];
                break;
            case 16:
                particlePrefab = brownParticlesPrefabs[0];
                break;
            case 17:
                particlePrefab = orangeParticlesPrefabs[UnityEngine.Random.Range(0, 2)];
                break;
            case 18:
                particlePrefab = blueParticlesPrefabs[UnityEngine.Random.Range(0, 3)];
                break;
            case 19:
                particlePrefab = blueParticlesPrefabs[UnityEngine.Random.Range(0, 3)];
                break;
            case 20:
                particlePrefab = blueParticlesPrefabs[UnityEngine.Random.Range(0, 3)];
                break;
            default:
                break;
        }

        return particlePrefab;
    }

    /// <summary>
    /// Gets the general particle prefab for the candy
    /// </summary>
    /// <param name="candyObject"></param>
    /// <returns></returns>
    public static GameObject GetRandomNewParticle(CandyObject candyObject)
    {
        string realName = candyObject.name;
        // This uses the same name-suffix rule as GetCandyParticle: the last two characters, or
        // else the last one. A name ending in "12" maps to generalParticles[2].
        string numberText = realName.Substring(realName.Length - 2, 2);
        GameObject particlePrefab = null;
        int value = 1;
        try
        {
            value = int.Parse(numberText);
        }
        catch (Exception e)
        {
            numberText = realName.Substring(realName.Length - 1, 1);
            value = int.Parse(numberText);
        }

        // Only indices 0 to 6 of the 8 loaded general particles are used here, and values outside
        // 1 to 20 return null.
        switch (value)
        {
            case 1:     // quad blue
                particlePrefab = generalParticles[0];
                break;
            case 2:     // quad brown
                particlePrefab = generalParticles[6];
                break;
            case 3:     //quad orange
                particlePrefab = generalParticles[5];
                break;
            case 4:     // oval green
                particlePrefab = generalParticles[1];
                break;
            case 5:     // short stick
                particlePrefab = generalParticles[3];
                break;
            case 6:     // quad brown
                particlePrefab = generalParticles[6];
                break;
            case 7:     // quad blue
                particlePrefab = generalParticles[0];
                break;
            case 8:     // quad white
                particlePrefab = generalParticles[4];
                break;
            case 9:     // rectangle
                particlePrefab = generalParticles[2];
                break;
            case 10:    // Qaud blue
                particlePrefab = generalParticles[0];
                break;
            case 11:    // Qaud blue
                particlePrefab = generalParticles[0];
                break;
            case 12:    // rectangle
                particlePrefab = generalParticles[2];
                break;
            case 13:    // Long stick
                particlePrefab = generalParticles[3];
                break;
            case 14:    // Oval small
                particlePrefab = generalParticles[1];
                break;
            case 15:    // Thin stick
                particlePrefab = generalParticles[3];
                break;
            case 16:    // Qaud brown
                particlePrefab = generalParticles[6];
                break;
            case 17:    // qaud orange
                particlePrefab = generalParticles[5];
                break;
            case 18:    // oval small
                particlePrefab = generalParticles[1];
                break;
            case 19:    // qaud white 
                particlePrefab = generalParticles[4];
                break;
            case 20:    // thin stick
                particlePrefab = generalParticles[3];
                break;
            default:
                break;
        }

        return particlePrefab;
    }




    /// <summary>
    /// Unlocks the sword onces its pruchased or when credits are used
    /// </summary>
    /// <param name="value"></param>
    public static void UnlockSword(int value)
    {
        // Values outside 0 to 5 store nothing.
        if (value == 0)
        {
            PlayerPrefs.SetString(SWORD_0_INDEX, "true");
        }

        if (value == 1)
        {
            PlayerPrefs.SetString(SWORD_1_INDEX, "true");
        }
        if (value == 2)
        {
            PlayerPrefs.SetString(SWORD_2_INDEX, "true");
        }
        if (value == 3)
        {
            PlayerPrefs.SetString(SWORD_3_INDEX, "true");
        }
        if (value == 4)
        {
            PlayerPrefs.SetString(SWORD_4_INDEX, "true");
        }
        if (value == 5)
        {
            PlayerPrefs.SetString(SWORD_5_INDEX, "true");
        }
    }

    /// <summary>
    /// Checks if a sword is unlocked or not
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    public static bool CheckUnlocked(int value)
    {
        // Sword 0 is always treated as unlocked, whatever PlayerPrefs holds.
        if (value == 0)
        {
            return true;
        }

        if (value == 1)
        {
            // GetString returns an empty string for a missing key, so a sword is unlocked only if
            // "true" was stored.
            return PlayerPrefs.GetString(SWORD_1_INDEX) != null && PlayerPrefs.GetString(SWORD_1_INDEX) == "true" ? true : false;
        }
        if (value == 2)
        {
            return PlayerPrefs.GetString(SWORD_2_INDEX) != null && PlayerPrefs.GetString(SWORD_2_INDEX) == "true" ? true : false;
        }
        if (value == 3)
        {
            return PlayerPrefs.GetString(SWORD_3_INDEX) != null && PlayerPrefs.GetString(SWORD_3_INDEX) == "true" ? true : false;
        }
        if (value == 4)
        {
            return PlayerPrefs.GetString(SWORD_4_INDEX) != null && PlayerPrefs.GetString(SWORD_4_INDEX) == "true" ? true : false;
        }
        if (value == 5)
        {
            return PlayerPrefs.GetString(SWORD_5_INDEX) != null && PlayerPrefs.GetString(SWORD_5_INDEX) == "true" ? true : false;
        }

        // Values outside 0 to 5 count as locked.
        return false;
    }

    /// <summary>
    /// Unlocks the background onces its pruchased or when credits are used
    /// </summary>
    /// <param name="value"></param>
    public static void UnlockBackground(int value)
    {
        // Values outside 0 to 8 store nothing.
        if (value == 0)
        {
            PlayerPrefs.SetString(BACKGROUND_0_INDEX, "true");
        }

        if (value == 1)
        {
            PlayerPrefs.SetString(BACKGROUND_1_INDEX, "true");
        }
        if (value == 2)
        {
            PlayerPrefs.SetString(BACKGROUND_2_INDEX, "true");
        }
        if (value == 3)
        {
            PlayerPrefs.SetString(BACKGROUND_3_INDEX, "true");
        }
        if (value == 4)
        {
            PlayerPrefs.SetString(BACKGROUND_4_INDEX, "true");
        }
        if (value == 5)
        {
            PlayerPrefs.SetString(BACKGROUND_5_INDEX, "true");
        }
        if (value == 6)
        {
            PlayerPrefs.SetString(BACKGROUND_6_INDEX, "true");
        }
        if (value == 7)
        {
            PlayerPrefs.SetString(BACKGROUND_7_INDEX, "true");
        }
        if (value == 8)
        {
            PlayerPrefs.SetString(BACKGROUND_8_INDEX, "true");
        }

    }

    /// <summary>
    /// Checks if a background is unlocked or not
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    public static bool CheckUnlockedBackground(int value)
    {
        // Background 0 is always treated as unlocked.
        if (value == 0)
        {
            return true;
        }

        if (value == 1)
        {
            return PlayerPrefs.GetString(BACKGROUND_1_INDEX) != null && PlayerPrefs.GetString(BACKGROUND_1_INDEX) == "true" ? true : false;
        }
        if (value == 2)
        {
            return PlayerPrefs.GetString(BACKGROUND_2_INDEX) != null && PlayerPrefs.GetString(BACKGROUND_2_INDEX) == "true" ? true : false;
        }
        if (value == 3)
        {
            return PlayerPrefs.GetString(BACKGROUND_3_INDEX) != null && PlayerPrefs.GetString(BACKGROUND_3_INDEX) == "true" ? true : false;
        }
        if (value == 4)
        {
            return PlayerPrefs.GetString(BACKGROUND_4_INDEX) != null && PlayerPrefs.GetString(BACKGROUND_4_INDEX) == "true" ? true : false;
        }
        if (value == 5)
        {
            return PlayerPrefs.GetString(BACKGROUND_5_INDEX) != null && PlayerPrefs.GetString(BACKGROUND_5_INDEX) == "true" ? true : false;
        }
        if (value == 6)
        {
            return PlayerPrefs.GetString(BACKGROUND_6_INDEX) != null && PlayerPrefs.GetString(BACKGROUND_6_INDEX) == "true" ? true : false;
        }
        if (value == 7)
        {
            return PlayerPrefs.GetString(BACKGROUND_7_INDEX) != null && PlayerPrefs.GetString(BACKGROUND_7_INDEX) == "true" ? true : false;
        }
        if (value == 8)
        {
            return PlayerPrefs.GetString(BACKGROUND_8_INDEX) != null && PlayerPrefs.GetString(BACKGROUND_8_INDEX) == "true" ? true : false;
        }
        // Values outside 0 to 8 count as locked.
        return false;
    }

    /// <summary>
    /// Names the sword according to its current index
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public static string GetSwordName(int index)
    {
        // Indices match swordsPrefabs order: 0 is Sword1.
        switch (index)
        {
            case 0:
                return "Neon";
            case 1:
                return "Frog";
            case 2:
                return "Dark Soul";
            case 3:
                return "Pinky Pink";
            case 4:
                return "The Claw";
            case 5:
                return "Rainbow";
            default:
                return "somethingelses";
        }
    }

    /// <summary>
    /// Names the background according to its current index
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public static string GetBackgroundName(int index)
    {
        // Indices match smallBackgrounds order.
        switch (index)
        {
            case 0:
                return "On the ball";
            case 1:
                return "Let’s Wrap";
            case 2:
                return "Green Step";
            case 3:
                return "Chocolate Waffle ";
            case 4:
                return "Pinks";
            case 5:
                return "Chocolate Wrap";
            case 6:
                return "Who chose this?";
            case 7:
                return "That’s better";
            case 8:
                return "Forest Ball";
            case 9:
                return "That’s better";
            default:
                return "anothersomething";
        }
    }


    /// <summary>
    /// Changes the sword selection
    /// </summary>
    /// <param name="selectionValue"></param>
    /// <param name="fromGift"></param>
    void swordSelectionChanged(int selectionValue, bool fromGift)
    {

        // Any selection past the end of the loaded list falls back to the first sword. A negative
        // value would still throw.
        if (selectionValue < swordsPrefabs.Count)
        {
            // The new prefab only takes effect in CreateSword below.
            selectedSwordPrefab = swordsPrefabs[selectionValue];    // New selection object
        }
        else
        {
            selectedSwordPrefab = swordsPrefabs[0];                 // otherwise deafult, but lets keep this for now
        }

        // Destroy all swords in the chooser
        foreach (SlashKit kit in swords)
        {
            Destroy(kit.gameObject);
        }
        swords.Clear();
        CreateSword();

        if(fromGift == true)
        {
            // Only gift selections broadcast SWORD_CHOOSEN.
            StartCoroutine(MoveSwordAfterWhile());      // If fromt gift coin, move swrd some ms after
        }
    }

    IEnumerator MoveSwordAfterWhile()
    {
        // Waiting until the end of the frame lets the newly created swords exist before listeners
        // move them.
        yield return new WaitForEndOfFrame();
        GlobalEventManager.Broadcast(GlobalEvent.SWORD_CHOOSEN);     // makes the script move the swor d just for animating effects i guess.
    }

    /// <summary>
    ///  changes the selected background
    /// </summary>
    /// <param name="selectionValue"></param>
    void backgroundSelectionChanged( int selectionValue)
    {
        // The file name uses the same selection plus 1 rule as LoadBackgroundSelectionIndex.
        selectedBackgroundTexture = Resources.Load("BGBackgrounds/b" + (selectionValue + 1)) as Texture2D;
    }

    /// <summary>
    ///  Returns when level must be loaded
    /// </summary>
    /// <returns></returns>
    IEnumerator LoadLevelAfterAWhile()
    {
   
        yield return new WaitForSeconds(1);
        // Scene 1, the menu, loads one second after start. The setup in Awake finishes first
        // because coroutines only resume after it.
        SceneManager.LoadScene(1);
    }


    /// <summary>
    /// Creates the sword trails
    /// </summary>
    void CreateSword()
    {
        // Five trails are made, one for each touch ID from 0 to 4. Mover.slashKit ends up holding
        // the last one created.
        for (int i = 0; i < 5; ++i)
        {
            GameObject gameobject = Instantiate(selectedSwordPrefab) as GameObject;     // Instantiates the sword from sword list
            gameobject.transform.position = Vector3.zero;                               // set position to zero
            SlashKit sword = gameobject.GetComponent<SlashKit>();                       // Get the SlashKit

            // The trails are parented to the DontDestroy object so they survive scene loads along
            // with this object.
            sword.transform.parent = dontRemoveObject.transform;                        // Just set parent to the object that exists to all the end
            sword.fadeMode = SlashFadeMode.Square;                                      // The normal shape
            sword.touchID = i;                                                          // Set tocuh id so as to determine after certain amount of seconds when to drop the sword
            swords.Add(sword);                                                          // add to swords list
            Mover.slashKit = sword;                                                     // fix it into mover so that i can compare against it
        }
    }


    /// <summary>
    /// Waits for sometime and then sets up items and flags so as to renable split items to be generated
    /// </summary>
    /// <returns>Wait for some hundreds of ms</returns>
    IEnumerator WaitAndSet()
    {
        yield return new WaitForEndOfFrame();
        // The items become sliceable again only after the menu scene has loaded again, which
        // undoes the guard set in DoCreateItemOne and DoCreateItemTwo.
        inProgressForLevel = false;
        // The time item is shown again on every return, but only the halves of the mode last
        // played are reset. The other pair was never launched.
        timeItemTransform.gameObject.SetActive(true);
        if (timeBasedLevel)
        {
            timeBased1.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
            timeBased2.GetComponent<Rigidbody2D>().velocity = Vector2.zero;

            timeBased1.transform.localPosition = pos1;
            timeBased2.transform.localPosition = pos2;

            timeBased1.SetActive(false);
            timeBased2.SetActive(false);
        }
        else
        {
            classicItemTransform.gameObject.SetActive(true);
            classicBased1.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
            classicBased2.GetComponent<Rigidbody2D>().velocity = Vector2.zero;

            classicBased1.transform.localPosition = pos3;
            classicBased2.transform.localPosition = pos4;

            classicBased1.SetActive(false);
            classicBased2.SetActive(false);
        }
    }

    /// <summary>
    /// Configures things when each scene loads
    /// </summary>
    /// <param name="level"></param>
    void OnLevelWasLoaded(int level)
    {

        currentScene = level;

        // The first trails are made here, on the first scene load, because the swords list is
        // empty after Awake. DisableSwardCollisionsWithAllLayers in Awake therefore loops over
        // nothing.
        if (swords.Count == 0)          // This might not happen, but just to be safe
        {
            CreateSword();
        }

        // Music is stopped on every scene load and then restarted by the branch for that scene.
        StopAllMusic();

        // Build index 1 is the menu scene and 2 is the game scene. The same numbers are used in
        // CheckSoundActivation and Update.
        if (level == 1)
        {
            // The menu uses gravity -10, the same value set in Awake. The game scene uses the
            // stronger slashingSceneGameGravity of -20.
            Physics2D.gravity = new Vector2(0, -10.0f);  // see indivudual notes
            ShowMainScenePanel();   // show our main menu scene
            StartCoroutine(PlayMenuMusic());        // play menu music if played earlier

            // alreadyLoaded is set only by the game scene, so the first menu load skips the reset
            // because no item has been split yet.
            if (alreadyLoaded)              // if already laoded, lets reset something j just in case
            {
                StartCoroutine(WaitAndSet());   // wait for some ms and turn all in game or effects stuff
            }
        }
        else if (level == 2)
        {
            StartCoroutine(PlayGameMusic());    // play game music if needed
            alreadyLoaded = true;               // so that its only done once
            Physics2D.gravity = new Vector2(0, slashingSceneGameGravity);               // sema as above
            ShowMainGamePlayPanel();                                                    // show main game piay panel

            GlobalEventManager.Broadcast(GlobalEvent.UPDATE_PLAYER_INFO);               // Updates all user texts
        }

        DisableSwardCollisionsWithAllLayers();                                              // Sometimes some layering issues happen so just a precaution so that it doesnt stay this way
        
        // set canvas sizes
        if (level == 1)             // The main menu
        {
            canvas.worldCamera = Camera.main;
            canvas.sortingOrder = 0;
        }
        else                        // The slash game scene
        {
            canvas.worldCamera = Camera.main;
            canvas.sortingLayerName = "foreground";
            // In the game scene the canvas draws on the "foreground" layer at order 99, above the
            // scene. The menu uses order 0.
            canvas.sortingOrder = 99;
        }

        // Go to Gifyt screen if from game scene and trigger is set to true
        if (PlayerManager.goingToGiftChooser && level == 1)
        {
            // The value stays -1 if neither gift kind is available.
            int selectionType = -1;
            if (HaveSwordGifts() && HaveBackgroundGifts())
            {
                // The int Range excludes 2, so this picks 0 (sword) or 1 (background) with equal
                // odds.
                selectionType = UnityEngine.Random.Range(0, 2);
            }
            else if (HaveSwordGifts())
            {
                selectionType = 0;
            }
            else if (HaveBackgroundGifts())
            {
                selectionType = 1;
            }

            GlobalEventManager.Broadcast(GlobalEvent.SWITCH_TO_BACKGROUNDS);        // Switches the main scenes to backgrounds
            GlobalEventManager.Broadcast(GlobalEvent.SWITCH_TO_BLADS);              // Switches the main scenes to swords
            GlobalEventManager.Broadcast(GlobalEvent.OPEN_CHOOSER_PANEL_EVENT);     // Broadcasts to UI manager, so that it does some animation stuff

            // The flag is cleared so the gift chooser opens only once for each return from a game.
            PlayerManager.goingToGiftChooser = false;                               // At the moment it goes to the gift chooser, tell the plaeer to disable the flag
            UIActionManager.selectionType = selectionType;                          // Now we have to choose a random seleciton from the gift screen
            UIActionManager.currentSelectedBackgroundIndex = 0;                     // Background 0
            UIActionManager.currentSelectedSwordIndex = 0;                          // Sword 0


        }
    }



    /// <summary>
    /// Can the player get more gift?
    /// </summary>
    /// <returns>More or not</returns>
    public static bool CanHaveMoreGifts()
    {
        FillInBackgrounds();            // Get missing backgrounds
        FillInSwords();                 // Get missing swords
        // The coin test passes only for gold above ITEM_PRICE_VALUE; gold equal to the price
        // returns false. FillInBackgrounds and FillInSwords have to run first, because the counts
        // below come from them.
        if (PlayerManager.goldNumberStatic <= GameConstants.ITEM_PRICE_VALUE)       // Get missing coins
        {
            return false;                       // There are not gift coins so cannot have gift
        }

        if (backgroundSelectionIndex.Count > 0)     // There are more backgrounds thts we can bring
        {

            return true;
        }

        if (bladSelectionIndex.Count > 0)           // There are more swords thts we can bring
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Does a quick random for basground index
    /// </summary>
    /// <returns></returns>
    public static int GetBackgroundTickValue()
    {
        // Both the empty and single-entry cases return 0, and with an empty list
        // GetBackgroundTextureImage(0) would throw.
        if (backgroundThumps.Count == 0)
        {
            return 0;           // No possibilities, just get the first background
        }
        else if (backgroundThumps.Count == 1)
        {
            return 0;           // just return that one.
        }

        // The upper bound is excluded, so the result is always a valid index into
        // backgroundThumps.
        return UnityEngine.Random.Range(0, backgroundThumps.Count);     // get a random value from zero onwards
    }

  
    /// <summary>
    /// Does a quick random for sword index
    /// </summary>
    /// <returns></returns>
    public static int GetSwordTickValue()
    {
        if (bladsThumps.Count == 0)
        {
            return 0;           // No possibilities, just get the first sword
        }
        else if (bladsThumps.Count == 1)
        {
            return 0;           // just return that one.
        }

        // The result is always a valid index into bladsThumps when the list is not empty.
        return UnityEngine.Random.Range(0, bladsThumps.Count);          // get a random value from zero onwards
    }



    /// <summary>
    /// Returns texture of backgrounds after a mshakeup
    /// </summary>
    /// <param name="tickedValue">Randomized index</param>
    /// <returns>The selection texture </returns>
    public static Texture2D GetBackgroundTextureImage(int tickedValue)
    {
        // The index is into the filtered thumb list, not the full background list.
        // backgroundSelectionIndex at the same index gives the real background.
        return backgroundThumps[tickedValue];
    }

    /// <summary>
    /// Returns texture of sword after  shake up
    /// </summary>
    /// <param name="tickedValue">Randomized index</param>
    /// <returns>The selection texture </returns>
    public static Texture2D GetSwordTextureImage(int tickedValue)
    {
        return bladsThumps[tickedValue];
    }

    /// <summary>
    /// Hae swrd gifts? using a modulo, no just random to choose that ha
    /// </summary>
    /// <returns>More or not</returns>
    public static  bool HaveSwordGifts()
    {
        // This reads the lists from the last FillInSwords call, so they must be filled beforehand.
        // Gold of exactly 100 counts as not enough.
        if (PlayerManager.goldNumberStatic <= 100)
        {
            return false;           // user doesnt have the credits, lets continue the show without something
        }

        if (bladSelectionIndex.Count > 0)           // if  there are thin swords to be unlocked, 
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Do we havwe back ground gifts?
    /// </summary>
    /// <returns>gift avialable or not</returns>
    public static bool HaveBackgroundGifts()
    {
        // Like HaveSwordGifts, this relies on the lists from an earlier FillInBackgrounds call.
        if (PlayerManager.goldNumberStatic <= 100)
        {
            return false;               // user doesnt have the credits, lets continue the show without something
        }

        if (backgroundSelectionIndex.Count > 0)     // if  there are thin backgrounds to be unlocked, 
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Shows the main game in game UI panel
    /// </summary>
    void ShowMainGamePlayPanel()
    {
        if (mainScenePanel != null)
        {
            mainScenePanel.SetActive(false);        // hide main scene panel
        }


        if (inGamePlanPanel != null)
        {
            inGamePlanPanel.SetActive(true);        // show in game panel
            menus.ShowPauseMenu();
        }
    }


    /// <summary>
    /// Shows the main scene that has been cached all along listed in the landing page container
    /// </summary>
    void ShowMainScenePanel()
    {
        if (mainScenePanel != null)
        {
            mainScenePanel.SetActive(true);     // show main scene panel
        }

        if (inGamePlanPanel != null)
        {
            inGamePlanPanel.SetActive(false);   // hide in game panel
        }
    }
    void Start()
    {
        Physics2D.IgnoreLayerCollision(GameConstants.LAYER_CANDIES, GameConstants.LAYER_CANDIES);           // layer does not need to collide
        Physics2D.IgnoreLayerCollision(GameConstants.LAYER_CANDIES, GameConstants.LAYER_CANDYSLICES);       // layer candies does not need to collide with slices
        Physics2D.IgnoreLayerCollision(GameConstants.LAYER_SWORD, GameConstants.LAYER_CANDYSLICES);         // layer sword does not need to collide with slices
        Physics2D.IgnoreLayerCollision(GameConstants.LAYER_CANDYSLICES, GameConstants.LAYER_CANDYSLICES);   // layer candy slices does not need to collide with same candy slices (optimazing)
        Physics2D.IgnoreLayerCollision(GameConstants.SIMPLE_PARTICLES, GameConstants.SIMPLE_PARTICLES);     // Same as above
        Physics2D.IgnoreLayerCollision(GameConstants.SIMPLE_PARTICLES, GameConstants.LAYER_CANDYSLICES);    // Same as above
        Physics2D.IgnoreLayerCollision(GameConstants.SIMPLE_PARTICLES, GameConstants.LAYER_CANDIES);        // Same as above
        Physics2D.IgnoreLayerCollision(GameConstants.SIMPLE_PARTICLES, GameConstants.LAYER_SWORD);          // Same as above
    }

    /// <summary>
    /// Destroys everything in this entire scene
    /// I might be wrong but thats not my job, maybe when the next scene is loaded the garbage collector does the rest
    /// </summary>
    void OnDestroy()
    {

        // Every AddListener in Awake needs a matching RemoveListener here with the same type
        // arguments.
        GlobalEventManager.RemoveListener(GlobalEvent.PLAYER_DIED, PlayerDied);                 // clears all lisyteners
        GlobalEventManager.RemoveListener<int, bool>(GlobalEvent.SWORD_SELECTION_CHANGED, swordSelectionChanged);
        GlobalEventManager.RemoveListener<CandyObject, bool>(GlobalEvent.CANDY_SLICED, GenerateParticle);
        GlobalEventManager.RemoveListener<BombScript>(GlobalEvent.BOMB_HIT, BombHit);
        GlobalEventManager.RemoveListener<int, int>(GlobalEvent.CONFIRM_PURCHASE_ITEM, ConfirmPurchaseItem);
        GlobalEventManager.RemoveListener<int>(GlobalEvent.BACKGROUND_SELECTION_CHANGED, backgroundSelectionChanged);
        GlobalEventManager.RemoveListener<Transform>(GlobalEvent.GENERATE_RANDOM_CANDY_ITEM_AND_SLICED, PlayPinataParticle);
        GlobalEventManager.RemoveListener<int, int>(GlobalEvent.CONFIRM_PURCHASE_ITEM, CreateItemSelectedParticles);
        GlobalEventManager.RemoveListener<CandyObject, GameConstants.COMBOS_ENUM>(GlobalEvent.COMBO_REACHED, CreateCombo);
        GlobalEventManager.RemoveListener(GlobalEvent.DO_CREATION_ITEM_ONE, DoCreateItemOne);
        GlobalEventManager.RemoveListener(GlobalEvent.DO_CREATION_ITEM_TWO, DoCreateItemTwo);
        GlobalEventManager.RemoveListener<bool>(GlobalEvent.SOUND_CONFIG_CHANGED, CheckSoundActivation);
        GlobalEventManager.RemoveListener<CandyObject>(GlobalEvent.GOLD_CANDY_SLICED, GoldCandySliced);
        GlobalEventManager.RemoveListener(GlobalEvent.GENERATE_COINS, GenerateCoinsInGame);
        GlobalEventManager.RemoveListener(GlobalEvent.GAME_LOST, gameLost);
    }

    /// <summary>
    /// All art work done for unlovking the swords and backgood moved her, making it a single point of theundheaval
    /// </summary>
    /// <param name="value">They value</param>
    void ConfirmPurchaseItem(int value, int price)
    {
        // selectionType 0 means swords. Any other value, including -1, unlocks a background.
        if (UIActionManager.selectionType == 0)
        {
            UnlockSword(value);
        }
        else
        {
            UnlockBackground(value);
        }
    }


    /// <summary>
    /// The beautiful and extremely powerfull Player died flag
    /// </summary>
    public void PlayerDied()
    {
        DisableSwardCollisionsWithAllLayers();          // reenable collison and setting in, basically just to be safe

    }


    /// <summary>
    /// Disables edge collider path for swords so as to avoid the sword colliding with some sort of invalid layer??
    /// seems to work without disabling layers
    /// </summary>
    void DisableSwardCollisionsWithAllLayers()
    {
        for (int i = 0; i < swords.Count; i++)
        {
            swords[i].DisableColliderPath();
        }
    }

    /// <summary>
    /// When gold candy is sliced, put effects that show candy gets sliced, then add to main gold
    /// </summary>
    /// <param name="goldCandyItem">The candyObject, just for referem=nce</param>
    void GoldCandySliced(CandyObject goldCandyItem)
    {
        // Create the particle
        GameObject item = Instantiate(goldItemCounterPrefab) as GameObject;

        // set name
        item.transform.SetParent(canvas.transform);
        // Reparenting to the canvas can change the scale, so it is reset to 1.
        item.transform.localScale = Vector3.one;

        // put it in the screen in the candy pos to ceremonialize the slice
        PointInCanvas pointInCanvas = item.GetComponent<PointInCanvas>();
        pointInCanvas.SetInitialPosition(goldCandyItem.transform.position);
    }

    /// <summary>
    /// Fill in the game with some candies so as to actuallly look active sort off
    /// </summary>
    void GenerateGridItems()
    {
        // Bottom spawn points are placed one size apart below the screen. For a width of 10 and a
        // size of 1, x runs from -4 to 4, giving 9 points at y = -height/2 - 3.
        for (float x = -WorldScreenWidth / 2 + size; x < WorldScreenWidth / 2; x += size)   // horizontal location
        {
            locations.Add(new Vector3(x, -WorldScreenHeight / 2 - buttonSubtractHeight, 0)); // bottom yes
        }

        // Top points cover the middle third of the width, one size above the top edge. For a width
        // of 9, x runs from -2 to 2.
        for (float x = -WorldScreenWidth / 3 + size; x < WorldScreenWidth / 3; x += size)   // horizontal location
        {
            topLocations.Add(new Vector3(x, WorldScreenHeight / 2 + size, 0));               // top of the screen
        }
    }

    /// <summary>
    /// Yeah just a call back that goes top bottom something in setup
    /// </summary>
    /// <returns></returns>
    public static float GetScreenFinalHeight()
    {
        // This adds the floor offset used for the bottom spawn row, so it measures from below the
        // screen to the top.
        return WorldScreenHeight + buttonSubtractHeight;
    }

    /// <summary>
    /// Same as above but in the left, right side
    /// </summary>
    void GenerateSideGridItems()
    {
        // Side points run from a third below centre to a quarter above it, at 1.5 widths to the
        // left of centre. For a height of 12, y runs from -3 up to but not including 3.
        for (float y = -WorldScreenHeight / 3 + size; y < WorldScreenHeight / 4; y += size) // vertical location
        {
            leftSideLocations.Add(new Vector3(-WorldScreenWidth / 1.5f, y, 0));            // left position
        }

        for (float y = -WorldScreenHeight / 3 + size; y < WorldScreenHeight / 4; y += size) // vertical location
        {
            rightSideLocations.Add(new Vector3(WorldScreenWidth / 1.5f, y, 0));           // right posistion
        }
    }

    /// <summary>
    /// Loads the classic based game mode scene
    /// </summary>
    public static void PlayGame()
    {
        timeBasedLevel = false;
        SceneManager.LoadScene(GameConstants.LEVEL_2);
        PlayerManager.CAN_PLAY = true;
        Time.timeScale = 1;
        GlobalEventManager.Broadcast<int>(GlobalEvent.LEVEL_STARTED, 0);
    }

    public static void PlayGameTimeBased()
    {
        timeBasedLevel = true;
        SceneManager.LoadScene(GameConstants.LEVEL_2);
        PlayerManager.CAN_PLAY = true;
        GlobalEventManager.Broadcast(GlobalEvent.PLAY_SLICESOUND_ONLY);
        Time.timeScale = 1;
        GlobalEventManager.Broadcast<int>(GlobalEvent.LEVEL_STARTED, 1);


    }

    /// <summary>
    /// Reads the path points from the debug file
    /// </summary>
    void ReadFile()
    {
        TextAsset bindData = (TextAsset)Resources.Load("MyFile");
        // Each line is one path point "x,y". Lines with fewer than two fields are skipped, and
        // extra fields are ignored.
        string[] data = bindData.text.Split(new char[] { '\n' });

        for (int i = 0; i < data.Length; i++)
        {
            if (!string.IsNullOrEmpty(data[i]))
            {
                string[] rowData = data[i].Split(new char[] { ',' });
                if (rowData.Length > 1)
                {
                    // Fields that do not parse become 0, because TryParse writes 0 on failure.
                    Vector3 center = new Vector3(GetFloat(rowData[0], 0),
                                                   GetFloat(rowData[1], 0), 0);
                    Mover.pathPoints.Add(center);
                }

            }
        }
    }



    //////// Load Bulk Paths
    bool Load(string fileName)
    {
        Debug.Log(Application.dataPath);
        try
        {
            string line;
            // Create a new StreamReader, tell it which file to read and what encoding the file
            // was saved as
            StreamReader theReader = new StreamReader(fileName, System.Text.Encoding.Default);

            // The StreamReader is what reads the lines. It is opened before the using block, which
            // still disposes of it.
            TextAsset bindData1 = (TextAsset)Resources.Load(fileName);
           
            using (theReader)
            {
                // While there's lines left in the text file, do this:
                do
                {
                    line = theReader.ReadLine();

                    if (line != null)
                    {
                        string[] rowData = line.Split(new char[] { ',' });
                        if (rowData.Length > 1)
                        {
                            Debug.Log(rowData.Length);
                            Vector3 center = new Vector3(GetFloat(rowData[0], 0),
                                                           GetFloat(rowData[1], 0), 0);
                            Mover.pathPoints.Add(center);
                        }
                    }
                }
                while (line != null);
                theReader.Close();
                return true;
            }
        }
        catch (Exception e)
        {
            Console.WriteLine("{0}\n", e.Message);
            return false;
        }
    }

    float GetFloat(String stringValue, float defaultValue)
    {
        float tempNumber = defaultValue;
        float.TryParse(stringValue, out tempNumber);
        return tempNumber;
    }

    void ApsFlyInit()
    {

        AppsFlyer.setAppsFlyerKey("YOUR_APPSFLYER_DEV_KEY");
        AppsFlyer.setAppID("YOUR_APP_ID");
        AppsFlyer.trackAppLaunch();

    }


}
