using System;
using UnityEngine;
using System.Collections.Generic;
using RenleTra;

/// <summary>
/// Kill counts per KillsType, all starting at zero.
/// </summary>
public class GamerStatistics {

    Dictionary<KillsType, int> killStats = new Dictionary<KillsType, int>();

    public GamerStatistics() {
        foreach (KillsType _type in Enum.GetValues(typeof(KillsType)))
            killStats.Add(_type, 0);
    }

    public void AddDead(KillsType type) {

        if (!killStats.ContainsKey(type))
            killStats.Add(type, 0);
        killStats[type]++;
    }

    public void AddDeadEnemy(BaseEnemy be) {
        // The checks are not exclusive: a type that derives from more than one of these classes
        // counts in each.
        if (be is Enemy)
            AddDead(KillsType.ENEMY);
        if (be is EnemyCar)
            AddDead(KillsType.ENEMYCAR);
        if (be is BankMiniBoss)
            AddDead(KillsType.ENEMYMIDBOSS);
        if (be is Boss)
            AddDead(KillsType.BOSS);
    }

    public int GetTotalKills() {
        int result = 0;
        foreach (var entry in killStats)
            result += entry.Value;
        return result;
    }

    public void Reset() {
        foreach (KillsType _type in Enum.GetValues(typeof (KillsType))) {
            if(killStats.ContainsKey(_type))
                killStats[_type] = 0;
        }
        Debug.Log("GameSettings.Reset");
    }
}
