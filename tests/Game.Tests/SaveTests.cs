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
            talents.ResetData();
            SavesManager.SoftReset();
            SavesManager.Load(GamerController.Session);
            Assert.Equal(new[] { 2, 0 }, talents.GetOnlyOpened().ConvertAll(t => t.id));
        }
    }
}
