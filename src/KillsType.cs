/*
 * Lists four kill kinds: enemy, enemy car, mid-boss and boss.
 */
using UnityEngine;

public enum KillsType
{
    ENEMY,
    ENEMYCAR,
    ENEMYMIDBOSS,
    BOSS
}
