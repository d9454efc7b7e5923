/*
 * Lists ten game status values covering the hero, the bank and exits.
 */
namespace RenleTra
{
    /// <summary>
    /// Game status enumerator
    /// </summary>
    public enum GameStatus
    {
        /// <summary>
        /// Implicit values run from 0 to 9 in declaration order.
        /// </summary>
        START_GAME,
        ENTER_TO_BANK,
        EXIT_FROM_BANK,
        HERO_SPAWN,
        HERO_DEAD,
        RESTART_AFTER_DEAD_INBANK,
        RESTART_AFTER_DEAD,
        EXIT_AFTER_DEAD,
        EXIT_GAME,
        BANK_BOSS_DEAD
    }
}
