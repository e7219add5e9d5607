/*
 * Holds static state shared across scenes: game mode, arcade level, character picks, CPU opponent
 * settings, tutorial flags and layouts, audio settings, music start offsets, character lists,
 * unlock rules and the arcade challenger table. Other components read and write these fields
 * directly. For example, the difficulty slider writes CPUdifficulty, and the difficulty block
 * reads challengers. The Challenger and CharUnlockCondition structs describe table entries and
 * unlock rules.
 */
using System;
using TouchScript.Gestures;
using UnityEngine.Purchasing;

public class GameData
{
    public static GameMode gameMode;

    public static int arcadeLevel = 0;

    public static string[] playerSelects = { "icecream", "basic" };

    public static string boardMode = string.Empty;

    public static bool CPUplayer = false;
    /// <summary>
    /// The slider sets this to 1 to 10, or to 12 for the level it shows as X.
    /// </summary>
    public static float CPUdifficulty = 3f;

    public static bool StartTutorial = false;
    public static bool StartColumnsTutorial = false;

    /// <summary>
    /// Layouts come in pairs: each desktop array has 32 entries and each Mobile array has 24.
    /// </summary>
    public static int[] tutorialChars =
        {
            1, 2, 0, 3, 2, 3, 0, 1, 3, 2, 3, 3, 1, 3, 0, 3, 2, 0, 1, 0, 3, 0, 2, 0, 1, 2, 1, 1, 2, 1, 0, 2
        };

    public static int[] tutorialCharsMobile =
        {
            2, 0, 3, 2, 3, 0, 2, 3, 3, 1, 3, 2, 0, 1, 0, 3, 0, 0, 2, 1, 1, 2, 1, 0
        };

    /// <summary>
    /// The step layouts mix -1 entries with values 0 to 3, the same range that tutorialChars uses.
    /// </summary>
    public static int[] tutorialStep1Chars =
    {
        -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, 1, 2, 3, 0, -1, -1, -1, -1, 1, 1, 2, 1, -1, -1,
    };

    public static int[] tutorialStep1CharsMobile =
    {
            -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, 1, 2, 3, 0, -1, -1, 1, 1, 2, 1, -1,
    };

    public static int[] tutorialStep2Chars =
    {
        -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, 0, 0, 3, 0, -1, -1, -1, -1, 0, 0, 1, 0, -1, -1,
    };

    public static int[] tutorialStep2CharsMobile =
    {
            -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, 0, 0, 3, 0, -1, -1, 0, 0, 1, 0, -1
    };

    public static int[] tutorialStep3Chars =
    {
        -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, 3, 0, 0, 0, 3, 0, -1, -1, 3, 3, 0, 0, 2, 1, -1,
    };

    public static int[] tutorialStep3CharsMobile =
    {
            -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, 3, 0, 0, 0, 3, 0, 3, 3, 0, 0, 2, 1
    };

    public static bool bypassDRM = false;

    public static float bgmStartTime = 0;
    public static float bossBgmStartTime = 0;

    public static bool BgOn = true;
    public static bool SfxOn = true;
    public static float BgVol = 1f;
    public static float SfxVol = 1f;
    public static bool IsCloud = false;
    public static bool isScoreOn = false;
    public static bool isAchievOn = false;

    public static void randomizeBGM()
    {
        float[] starts = { 0f, 24f, 36f, };

        // Random.Range with int bounds excludes the upper bound, so each of the three offsets has
        // an equal chance of being picked.
        bgmStartTime = starts[UnityEngine.Random.Range(0, starts.Length)];
    }

    public static void randomizeBossBGM()
    {
        float[] starts = { 0f, 32f };

        // Works like randomizeBGM, choosing between two boss offsets.
        bossBgmStartTime = starts[UnityEngine.Random.Range(0, starts.Length)];
    }

    /// <summary>
    /// Names the five arcade levels, in the same order as the rows of challengers.
    /// </summary>
    public static string[] arcadeLevelStrings = { "beginner", "easy", "medium", "hard", "extreme" };

    public static string[] allCharacters =
    {
        "basic",
        "icecream",
        "ice",
        "fire",
        "forest",
        "threes",
        "miku",
        "witchesbrew"
    };

    /// <summary>
    /// The four entries of allCharacters that are not listed here are exactly the ones that
    /// characterSetUnlockConditions unlocks.
    /// </summary>
    public static string[] ourCharacters =
    {
        "basic",
        "icecream",
        "ice",
        "fire"
    };
    
    /// <summary>
    /// Each rule pairs a condition string with a threshold. Num matches of 5, 15, 30 and 50 unlock
    /// forest, threes, miku and witchesbrew.
    /// </summary>
    public static CharUnlockCondition[] characterSetUnlockConditions = 
    { 
        new CharUnlockCondition("num matches", 5, "forest"),
        new CharUnlockCondition("num matches", 15, "threes"),
        new CharUnlockCondition("num matches", 30, "miku"),
        new CharUnlockCondition("num matches", 50, "witchesbrew"),
    };

    /// <summary>
    /// Indexed as [level, slot], with 5 rows of 7. Within each row the difficulty value never
    /// decreases, and the last slot holds the row's largest block. Example: [4, 6] is witchesbrew,
    /// character 2, difficulty 11, size 6 by 6.
    /// </summary>
    public static Challenger[,] challengers =
    {
        //beginner
        { 
            //               sprite,      character, diff,  size
            new Challenger ("basic",      0,      1f,     1,  1),
            new Challenger ("icecream",   1,      1f,     1,  1),
            new Challenger ("ice",        3,      1.2f,   2,  2),
            new Challenger ("icecream",   2,      1.4f,   2,  2),
            new Challenger ("fire",       0,      1.6f,   2,  3),
            new Challenger ("basic",      3,      1.8f,   3,  2),
            new Challenger ("ice",        0,      2f,     3,  3),
        },
        //easy
        {            
            //               sprite,      character, diff,  size
            new Challenger ("icecream",   1,      1.5f,   2,  2),
            new Challenger ("fire",       0,      2f,     2,  2),
            new Challenger ("ice",        3,      2.4f,   2,  3),
            new Challenger ("basic",      0,      2.8f,   2,  3),
            new Challenger ("fire",       1,      3f,     3,  2),
            new Challenger ("basic",      3,      3.2f,   3,  3),
            new Challenger ("forest",     1,      3.5f,   3,  4),
        },
        //medium
        {            
            //               sprite,      character, diff,  size
            new Challenger ("fire",       0,      4.3f,   2,  2),
            new Challenger ("icecream",   2,      4.5f,   3,  2),
            new Challenger ("ice",        3,      4.8f,   2,  3),
            new Challenger ("basic",      2,      5.1f,   2,  3),
            new Challenger ("icecream",   1,      5.5f,   3,  3),
            new Challenger ("ice",        3,      5.9f,   3,  3),
            new Challenger ("threes",     2,      6.3f,   4,  4),
        },
        //hard
        {            
            //               sprite,      character, diff,  size
            new Challenger ("icecream",   1,      6f,     2,  3),
            new Challenger ("fire",       0,      6.4f,   3,  2),
            new Challenger ("ice",        3,      6.9f,   3,  3),
            new Challenger ("icecream",   2,      7.2f,   3,  4),
            new Challenger ("fire",       1,      7.6f,   4,  3),
            new Challenger ("basic",      3,      7.8f,   4,  4),
            new Challenger ("miku",       3,      8.0f,   5,  5),
        },
        //extreme
        {
            //               sprite,      character, diff,  size
            new Challenger ("ice",        1,      8f,     3,  3),
            new Challenger ("basic",      2,      8.6f,   4,  3),
            new Challenger ("fire",       0,      9.2f,   3,  4),
            new Challenger ("icecream",   3,      9.8f,   4,  4),
            new Challenger ("ice",        2,      10.2f,  5,  4),
            new Challenger ("basic",      0,      10.5f,  5,  5),
            new Challenger ("witchesbrew",2,      11f,    6,  6),
        }
    };
}

/// <summary>
/// One arcade opponent: a sprite set name, a character index, a difficulty value and a block size.
/// The constructor leaves transform null.
/// </summary>
public struct Challenger
{
    public string sprite;
    public int character;
    public float difficulty;
    public IntVector2 size;
    public UnityEngine.Transform transform;

    public Challenger(string sprite, int character, float difficulty, int sizeX, int sizeY)
    {
        this.sprite = sprite;
        this.character = character;
        this.difficulty = difficulty;
        this.size = new IntVector2(sizeX, sizeY);
        this.transform = null;
    }
}

/// <summary>
/// Pairs a condition name and a required amount with the name of the character it unlocks.
/// </summary>
public struct CharUnlockCondition
{
    public string condition;
    public int requiredAmount;
    public string characterUnlocked;

    public CharUnlockCondition(string conditionIn, int numberIn, string characterUnlockedIn)
    {
        this.condition = conditionIn;
        this.requiredAmount = numberIn;
        this.characterUnlocked = characterUnlockedIn;
    }
    
}
