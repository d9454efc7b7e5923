/*
 * Counts kills per KillsType; every enum value starts at zero, so totals and resets cover all
 * kinds.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using RenleTra;

public class GamerStatistics {

    Dictionary<KillsType, int> killStats = new Dictionary<KillsType, int>();

    public GamerStatistics() {
        foreach (KillsType _type in Enum.GetValues(typeof(KillsType)))
            killStats.Add(_type, 0);
    }

    /// <summary>
    /// A key missing from the table is added first, so counting never throws.
    /// </summary>
    public void AddDead(KillsType type) {

        if (!killStats.ContainsKey(type))
            killStats.Add(type, 0);
        killStats[type]++;
    }

    /// <summary>
    /// Kinds other than these four are not counted.
    /// </summary>
    public void AddDeadEnemy(BaseEnemy be) {
        // Each kill counts once, under its most derived kind.
        if (be is EnemyCar)
            AddDead(KillsType.ENEMYCAR);
        else if (be is Enemy)
            AddDead(KillsType.ENEMY);
        else if (be is BankMiniBoss)
            AddDead(KillsType.ENEMYMIDBOSS);
        else if (be is Boss)
            AddDead(KillsType.BOSS);
    }

    /// <summary>
    /// Sum of every kind's count.
    /// </summary>
    public int GetTotalKills() {
        int result = 0;
        foreach (var entry in killStats)
            result += entry.Value;
        return result;
    }

    /// <summary>
    /// Zeroes the counts in place and keeps every key.
    /// </summary>
    public void Reset() {
        foreach (KillsType _type in Enum.GetValues(typeof (KillsType))) {
            if(killStats.ContainsKey(_type))
                killStats[_type] = 0;
        }
        Debug.Log("GameSettings.Reset");
    }
}
