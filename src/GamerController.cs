/*
 * Holds the player's global state in two static instances, Statistics and Session. A GamerSession
 * tracks level, experience and difficulty, and owns HP, speed and car HP attributes, which are
 * re-levelled whenever the level is set or rises. Difficulty selects the experience table, the
 * life-level set taken from GameManager, and the difficulty options. Experience comes in through
 * RewardExp, whose level check raises OnLevelUp, heals HP and plays a sound.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

using RenleTra;

public static class GamerController {
    public static GamerStatistics Statistics = new GamerStatistics();
    /// <summary>
    /// Created when GamerController is first used, and its constructor reads
    /// GameSettings.Instance.GlobalParams, so the settings must be available by then.
    /// </summary>
    public static GamerSession Session = new GamerSession();
}

public class GamerSession {
    public int Level { get; private set; }
    public int Exp { get; private set; }
    public GameSettings.EGameDifficulty Difficulty { get; private set; }

    /// <summary>
    /// Receives the new level; it is raised before the attributes are re-levelled.
    /// </summary>
    public System.Action<int> OnLevelUp;
    
    
    int levelUpSound_id = 17;
    float levelUpHPBonus = 10.0f;
    
    public GamerSession() : this(0, 0, GameSettings.EGameDifficulty.NORMAL) {}

    public GamerSession(int level, int exp, GameSettings.EGameDifficulty difficulty) {
        Level = level;
        Exp = exp;
        Difficulty = difficulty;

        attributes = new Dictionary<ERPGAttributeType, RPGAttribute>();
        attributes.Add(ERPGAttributeType.HP, new RPGAttribute(ERPGAttributeType.HP, GameSettings.Instance.GlobalParams.defaultHP, true, GameSettings.Instance.GlobalParams.hpTable));
        attributes.Add(ERPGAttributeType.SPEED, new RPGAttribute(ERPGAttributeType.SPEED, GameSettings.Instance.GlobalParams.defaultSpeed, false, GameSettings.Instance.GlobalParams.speedTable));
        attributes.Add(ERPGAttributeType.CAR_HP, new RPGAttribute(ERPGAttributeType.CAR_HP, GameSettings.Instance.GlobalParams.defaultCarHP, false, GameSettings.Instance.GlobalParams.carHpTable));

        IsSessionStarted = IsSessionEnded = false;
    }

    public GameObject CurrentGO { get; private set; }

    Dictionary<ERPGAttributeType, RPGAttribute> attributes { get; set; }
    public LevelUpTable ExpTable {
        get {
            return (Difficulty == GameSettings.EGameDifficulty.HARDCORE)
                ? GameSettings.Instance.GlobalParams.hardXpTable
                : GameSettings.Instance.GlobalParams.easyXpTable;
        }
    }

    /// <summary>
    /// Picked once, on first read, from the difficulty at that time; later SetDifficulty calls
    /// leave the cached set in place, while ExpTable is re-read on every access.
    /// </summary>
    public LifeLevels LifeLevels {
        get {
            if (lifeLevels == null) {
                lifeLevels = (Difficulty==GameSettings.EGameDifficulty.HARDCORE)
                    ? GameManager.instance.hardlifeLevels
                    : GameManager.instance.easylifeLevels;
            }
            return lifeLevels;
        }
    }

    LifeLevels lifeLevels;

    public bool IsSessionStarted { get; private set; }
    public bool IsSessionEnded { get; private set; }

    /// <summary>
    /// NORMAL gets the normal options and any other difficulty gets the hardcore ones.
    /// </summary>
    public DifficultyOptions GetDifficultyOptions() {
        return (Difficulty == GameSettings.EGameDifficulty.NORMAL)
            ? GameSettings.Instance.GlobalParams.normalDifficultyOptions
            : GameSettings.Instance.GlobalParams.hardcoreDifficultyOptions;
    }

    public void ResetSession(){
        IsSessionStarted = IsSessionEnded = false;
    }

    public void StartSession() {
        IsSessionStarted = true;
        Debug.Log("GamerSession.StartSession: done");
    }
    public void StartEnded() {
        IsSessionEnded = true;
        Debug.Log("GamerSession.StartSession: done");
    }

    public void SetDifficulty(GameSettings.EGameDifficulty difficulty) {
        Difficulty = difficulty;
    }

    /// <summary>
    /// Sets experience to exactly the threshold of the given level.
    /// </summary>
    public void SetLevelAndExp(int level) {
        int exp = ExpTable.GetExpByLevel(level);

        SetLevelAndExp(level, exp);
    }

    public void SetLevelAndExp(int level, int exp) {
        this.Level = level;

        // Experience is never left below the level's threshold: with a threshold of 500, exp 200
        // is raised to 500, while 650 is kept.
        this.Exp = Mathf.Max(exp, ExpTable.GetExpByLevel(level));

        var log = string.Format("ActorClass.Init: level={0}, exp={1}, ", Level, Exp);

        // Every attribute is re-levelled to the new level here, as in LevelUp.
        foreach (var attribute in attributes.Values) {
            attribute.LevelUp(Level);
            log += string.Format("{0}={1}, ", attribute.Type, attribute.CurValue);
        }

        Debug.Log(log);
    }

    public void SetAttribute(ERPGAttributeType type, float value) {
        var attr = AttributeByType(type);

        if (attr != null) {
            attr.SetBaseValue(value);
        }
    }

    public void SetCurrentGO(GameObject go) {
        CurrentGO = go;
    }

    public bool IsNormalDifficulty() {
        return Difficulty != GameSettings.EGameDifficulty.HARDCORE;
    }

    public RPGAttribute AttributeByType(ERPGAttributeType rpgType) {
        if(attributes.ContainsKey(rpgType))
            return attributes[rpgType];
        return null;
    }

    public void RewardExp(int reward) {
        Exp += reward;

        CheckLevelUp();
    }

    /// <summary>
    /// Rises by at most one level per call: with thresholds of 100 for level 2 and 250 for level 3,
    /// going from level 1 to 300 exp lands on level 2, and the next reward moves on. This check
    /// never raises Level past LevelsCount - 1.
    /// </summary>
    void CheckLevelUp() {

        if (ExpTable == null) {
            Debug.LogError("CheckLevelUp: xp_Table is null!");
            return;
        }
        var nextLevel = Level + 1;
        if (nextLevel >= ExpTable.LevelsCount) {
            Debug.LogError(string.Format("CheckLevelUp: cant find nextLevel={0} in xp_Table (count={1})",
                nextLevel, GamerController.Session.ExpTable.LevelsCount));
            return;
        }
        var nextLevelExp = ExpTable.GetExpByLevel(nextLevel);

        if (Exp >= nextLevelExp) {
            Level++;
            LevelUp();
        }
    }

    private void LevelUp() {
        if (OnLevelUp != null)
            OnLevelUp(Level);

        var log = "ActorClass.LevelUp: ";
        foreach (var attribute in attributes.Values) {
            attribute.LevelUp(Level);
            log += string.Format("{0}={1}, ", attribute.Type, attribute.CurValue);
        }

        var hp = AttributeByType(ERPGAttributeType.HP);
        // A level-up also heals HP by levelUpHPBonus.
        hp.HealDamage(levelUpHPBonus);

        SoundManager.instance.PlayingSound(levelUpSound_id);

        Debug.Log(log);
    }

    /// <summary>
    /// Width of the current level in experience, e.g. thresholds of 100 and 250 give 150; it
    /// returns 0 at the last level.
    /// </summary>
    public int GetTotalExpForLevelUp() {
        if (ExpTable == null) {
            Debug.LogError("CheckLevelUp: xp_Table is null!");
            return 0;
        }
        var nextLevel = Level + 1;

        if (nextLevel < ExpTable.LevelsCount) {
            return ExpTable.GetExpByLevel(nextLevel) - ExpTable.GetExpByLevel(Level);
        } else {

            return 0;
        }
    }

    /// <summary>
    /// Progress into the current level, e.g. 180 exp with a threshold of 100 gives 80; it returns 0
    /// at the last level.
    /// </summary>
    public int GetCurrentExpForLevelUp() {
        if (ExpTable == null) {
            Debug.LogError("CheckLevelUp: xp_Table is null!");
            return 0;
        }
        var nextLevel = Level + 1;

        if (nextLevel < ExpTable.LevelsCount) {
            return Exp - ExpTable.GetExpByLevel(Level);
        } else {
            return 0;
        }
    }
}
