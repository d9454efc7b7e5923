/*
 * Checks the HUD in the global map: its labels and counters, the pause panel and game clock, the
 * stage panel height, long labels on a wide screen, popup messages, line textures and the debug
 * panel. Each test starts in the map through the MapFrames constructor. Text and Shown look up a
 * HUD child by path and return its text or whether it is active in the hierarchy.
 */
using System.Collections.Generic;
using System.Linq;
using Example;
using RenleTra;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class HudTests : MapFrames
    {
        static HUD Hud { get { return GameManager.instance.hud; } }
        /// <summary>
        /// A wrong path makes Find return null and GetComponent then throws.
        /// </summary>
        static string Text(string path) { return Hud.transform.Find(path).GetComponent<Text>().text; }
        static bool Shown(string path) { return Hud.transform.Find(path).gameObject.activeInHierarchy; }

        [Fact]
        public void TheHudFollowsTheGameAndThePauseKeyStopsItsTime()
        {
            var settings = Singleton<GameSettings>.Instance;
            Assert.Equal("УР: 1  ХП: 100/100", Text("HUDpanel/HPText"));
            Assert.Equal("0", Text("HUDpanel/dollarCountText"));
            float time = settings.gameTime;
            Host.Wait(5f);
            // Five seconds of play must add five to gameTime, compared to one decimal place.
            Assert.Equal(time + 5f, settings.gameTime, 1);
            // Cancel opens the pause panel, and gameTime must not move while it is open; a second
            // Cancel closes it and the clock runs again.
            Host.Execute("press Cancel");
            Assert.True(Shown("PausePanel"));
            time = settings.gameTime;
            Host.Wait(2f);
            Assert.Equal(time, settings.gameTime);
            Host.Execute("press Cancel");
            Assert.False(Shown("PausePanel"));
            Host.Wait(1f);
            Assert.True(settings.gameTime > time + 0.9f);
            // Pausing again and clicking Continue must close the panel and leave timeScale at 1.
            Host.Execute("press Cancel");
            Host.Execute("click Continue");
            Assert.False(Shown("PausePanel"));
            Assert.Equal(1f, Time.timeScale);
        }

        [Fact]
        public void TheStagePanelIsAsHighAsItsThreeFullRowsOfStages()
        {
            Host.Execute("press Cancel");
            var levels = GameObject.Find("StagesPanel").GetComponent<GameLevels>();
            Assert.Equal(15, levels.g_levels.Count);
            Assert.Equal(5, levels.buttonsInPanel);
            // Fifteen stages at five per row make three rows. The expected height is three button
            // intervals plus two panelH, so btnIntervals.y 100 and panelH 20 give 340.
            Assert.Equal(levels.btnIntervals.y * 3 + levels.panelH * 2, ((RectTransform)levels.transform).sizeDelta.y);
        }

        [Fact]
        public void AWideScreenGetsTheLongLabels()
        {
            // At 1024 by 768 the HUD uses the long labels; the resolution is set back to 800 by
            // 600 afterwards for the other tests.
            Screen.SetResolution(1024, 768, false);
            Host.Wait(Step);
            Assert.Equal("Уровень: 1  Жизнь: 100/100", Text("HUDpanel/HPText"));
            Assert.Equal("Жертвы кризиса 0  Уровень анархии 1", Text("HUDpanel/RText"));
            Screen.SetResolution(800, 600, false);
        }

        [Fact]
        public void MessagesPopOneAtATimeAndGoAway()
        {
            var hud = Hud;
            GameManager.instance.hero.transform.position = new Vector3(0f, 20f, 0f);
            Host.Wait(0.6f);
            // Of two popups started together, only the first text is on screen. After 1.2 seconds
            // the panel is hidden again.
            hud.StartCoroutine(hud.PopupColorMsg("first", 1f, Color.red));
            hud.StartCoroutine(hud.PopupColorMsg("second", 1f, Color.red));
            Assert.True(Shown("MsgPanel"));
            Assert.Equal("first", Text("MsgPanel/Text"));
            Host.Wait(1.2f);
            Assert.False(Shown("MsgPanel"));
            // HeroPopup's message goes to the same MsgPanel and also clears after its second.
            GameManager.instance.hero.GetComponent<HeroPopup>().PopupMsg("over the hero", 1f);
            Host.Wait(0.5f);
            Assert.Equal("over the hero", Text("MsgPanel/Text"));
            Host.Wait(1f);
            Assert.False(Shown("MsgPanel"));
        }

        [Fact]
        public void LinesOfAlternatingColoursDestroyTheTexturesTheyReplace()
        {
            // The cached line texture is a non-public static field. Drawing in another colour must
            // destroy the red texture, which then compares equal to null after a Step, and leave a
            // new one.
            var texture = typeof(GuiHelper).GetField("_coloredLineTexture", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
            GuiHelper.DrawLine(Vector2.zero, new Vector2(10f, 0f), Color.red);
            var red = (Texture2D)texture.GetValue(null);
            GuiHelper.DrawLine(Vector2.zero, new Vector2(10f, 0f), Color.green);
            Host.Wait(Step);
            Assert.True(red == null);
            Assert.True((Texture2D)texture.GetValue(null) != null);
        }

        [Fact]
        public void ADuplicateDebugLineIsSkippedAndTheOthersShow()
        {
            var info = new DebugInfo();
            info.debugLines = new List<DebugInfo.DebugLine>
            {
                new DebugInfo.DebugLine { infoType = DebugInfo.DebugInfoType.BANK, line = 0 },
                new DebugInfo.DebugLine { infoType = DebugInfo.DebugInfoType.BANK, line = 1 },
                new DebugInfo.DebugLine { infoType = DebugInfo.DebugInfoType.FPS, line = 2 },
            };
            Hud.InitDebugPanel(true);
            info.DebugInfoInit();
            info.ShowDebugLine(DebugInfo.DebugInfoType.BANK, "bank");
            info.ShowDebugLine(DebugInfo.DebugInfoType.FPS, "fps");
            Assert.Equal(new[] { "bank", "", "fps" }, Hud.transform.Find("DebugPanel").GetComponentsInChildren<Text>().Select(t => t.text).ToArray());
        }
    
        [Fact]
        public void TheDebugPanelShowsItsLinesWhenTheParamsAskForIt()
        {
            Assert.False(Shown("DebugPanel"));
            Host.Boot();
            // showDebugPanel is set after Boot and before the menu commands, so the map opens with
            // the debug panel shown and its first line starting "BANK: Bank".
            Singleton<GameSettings>.Instance.GlobalParams.showDebugPanel = true;
            foreach (var command in new[] { "click Begin", "click Power01", "press Space", "wait 3" }) Host.Execute(command);
            Assert.True(Shown("DebugPanel"));
            Assert.StartsWith("BANK: Bank", Text("DebugPanel/DebugText0"));
        }
    }
}
