/*
 * Round-trips progress through SavesManager. Talents bought in the order 2 then 0 come back in
 * that order after a reset and reload. The saved open-stage count and hero level only rise across
 * saves, until Reset sets both to zero.
 */
using RenleTra;
using Xunit;

namespace Game.Tests
{
    public class SaveTests : MapFrames
    {
        [Fact]
        public void OpenedTalentsAreSavedAndReadBack()
        {
            var talents = TalentsManager.Instance();
            talents.BuyTalent(2);
            talents.BuyTalent(0);
            SavesManager.Save(GamerController.Session);
            // ResetData and SoftReset clear the in-memory state first, so the ids checked
            // afterwards can only come from Load.
            talents.ResetData();
            SavesManager.SoftReset();
            SavesManager.Load(GamerController.Session);
            Assert.Equal(new[] { 2, 0 }, talents.GetOnlyOpened().ConvertAll(t => t.id));
        }

        [Fact]
        public void OpenStagesOnlyGrowAndResetClearsTheSave()
        {
            var settings = Singleton<GameSettings>.Instance;
            GamerController.Session.SetLevelAndExp(2, 300);
            settings.finishedBankCount = 2;
            SavesManager.Save(GamerController.Session);
            // A lower bank count is saved second; the asserts expect the stored value to stay at
            // 2.
            settings.finishedBankCount = 1;
            SavesManager.Save(GamerController.Session);
            Assert.Equal(2, SavesManager.GetOpenStages());
            Assert.Equal(2, SavesManager.GetHeroLevel());
            SavesManager.Reset();
            Assert.Equal(0, SavesManager.GetOpenStages());
            Assert.Equal(0, SavesManager.GetHeroLevel());
        }
    }
}
