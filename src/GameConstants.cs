/*
 * Shared enums, layer numbers and string keys used across the game. GAME_STATE is driven by
 * GameManager: it starts paused, becomes play when a level starts or restarts, and becomes
 * displayingTimeOut when the timer runs out. CandyObject acts on the fierce, gold, extraLife and
 * extraTime values of POWERUPS_ENUM.
 */
using UnityEngine;

public class GameConstants
{
    public enum GAME_STATE
    {
        play,
        paused,
        displayingScore,
        displayingTimeOut
    }

    public enum POWERUPS_ENUM
    {
        none,
        fierce,
        freez,
        gold,
        extraLife,
        extraTime,
        randomePowerUpType
    }

    public enum COMBOS_ENUM
    {
        T3,
        T4,
        T5,
        T6
    }

    public enum CREATION_LOCATION_ENUM
    {
        BUTTON,
        TOP,
        LEFT,
        RIGHT
    }

    /// <summary>
    /// Layer indices, in the 0 to 31 range Unity allows.
    /// </summary>
    public static readonly int LAYER_CANDIES = 8;

    public static readonly int LAYER_CANDYSLICES = 9;

    public static readonly int LAYER_SWORD = 10;

    public static readonly int SIMPLE_PARTICLES = 12;

    public static readonly string LAYER_CANDIES_STRING = "Candy";

    public static readonly int NUMBER_CANDIES_TOSLICE_FOR_GOLD = 20;

    /// <summary>
    /// Seconds added by a sliced time candy; GameManager caps the total at 60.
    /// </summary>
    public static readonly int TIME_TO_INCREASE_AT_TIME_CANDY = 12;

    public static readonly float ALL_BOMBS_TIME = 40f;

    public static readonly int ITEM_PRICE_VALUE = 100;

    /// <summary>
    /// Names of stored score entries and of UI objects, matched exactly as written.
    /// </summary>
    public static readonly string SCORE_STRING = "Score";

    public static readonly string HIGH_SCORE_STRING = "HighScore";

    public static readonly string HIGH_SCORE1_STRING = "HighScore1";

    public static readonly string HIGH_SCORE2_STRING = "HighScore2";

    public static readonly string HIGH_SCORE3_STRING = "HighScore3";

    public static readonly string MODE_2_HIGH_SCORE = "Mode2HighScore";

    public static readonly string PAUSED_MENU_STRING = "PausedPanel";

    public static readonly string PAUSE_MENU_STRING = "PauseMenu";

    public static readonly string LIVES_PANEL_STRING = "LifesPanel";

    public static readonly string GAME_LOST_PANEL = "GameLostPanel";

    public static readonly string BOMBSTRING = "bomb";

    /// <summary>
    /// Scene names for the entry, landing and slicing scenes.
    /// </summary>
    public static readonly string LEVEL_0 = "mainEntry";

    public static readonly string LEVEL_1 = "Landing";

    public static readonly string LEVEL_2 = "SliceScene";

    /// <summary>
    /// Object names of the special candies.
    /// </summary>
    public static readonly string TIME_CANDY_STRING = "candy18";

    public static readonly string GOLD_CANDY_STRING = "candy17";

    public static readonly string LIFE_CANDY_STRING = "candy19";
}
