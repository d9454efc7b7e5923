/*
 * Drives the ending in play: the dollar sum that opens the boss lair, the boss fight and its HUD
 * bar, the hardcore congratulation, the comic slide player and a slide's fading music stop. The
 * tests work through the shared GameManager.instance, GameSettings and GamerController.Session
 * singletons. They advance game time with Host.Wait, give input through Host.Execute commands, and
 * then read scene names, UI text, slider values and sprite alphas. Within a test the order
 * matters: CheckEndGame only moves the game on once the state it reads, here heroDollars, has been
 * set.
 */
using Example;
using RenleTra;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class EndGameTests : MapFrames
    {
        [Fact]
        public void TheVictorySumLeadsToTheBossLairAndThenToTheEndingComic()
        {
            var settings = Singleton<GameSettings>.Instance;
            // Called while the dollars are still short of the victory sum, so the map has to stay
            // loaded.
            GameManager.instance.CheckEndGame();
            Host.Wait(1f);
            Assert.Equal("GlobalMap", Application.loadedLevelName);
            // Setting the dollars exactly equal to victoryDollars shows the end-game check already
            // accepts the sum at that boundary.
            settings.heroDollars = settings.victoryDollars;
            Assert.True(GameManager.instance.IsEndGame());
            GameManager.instance.CheckEndGame();
            Host.Wait(1f);
            Assert.Equal("BossLair", Application.loadedLevelName);
            // The hero's HP is still expected to drop within three seconds in the lair with the
            // life-level timer stopped.
            GamerController.Session.LifeLevels.StopTimer();
            var boss = Object.FindObjectOfType<Boss>();
            var hp = GamerController.Session.AttributeByType(ERPGAttributeType.HP);
            Host.Wait(3f);
            Assert.True(hp.CurValue < hp.BaseValue);
            // The HUD slider follows the boss's health: 50 damage from full shows baseHealth minus
            // 50, so a base of 300 would read 250.
            var bar = GameManager.instance.FindHudSlider("MiniBossHealthBar");
            boss.makeDamage(50f, GameManager.instance.hero, Vector3.zero);
            Host.Wait(Step);
            Assert.Equal(boss.baseHealth - 50f, bar.value);
            // The boss's death leads through the talents to the end scene.
            boss.makeDamage(boss.health.CurValue, GameManager.instance.hero, Vector3.zero);
            Host.Wait(3f);
            Host.Execute("click Confirm");
            Host.Wait(1.5f);
            Assert.Equal("EndGame", Application.loadedLevelName);
            // The Driving object's music has to be playing as soon as the comic starts.
            Assert.True(GameObject.Find("Driving").audio.isPlaying);
            var first = GameObject.Find("Panel1").GetComponent<SpriteRenderer>();
            var last = GameObject.Find("Panel3").GetComponent<SpriteRenderer>();
            // Two seconds in, the first panel has faded fully out and the third is fully shown.
            Host.Wait(2f);
            Assert.Equal(0f, first.color.a);
            Assert.Equal(1f, last.color.a);
            // Once the comic runs out, the start scene loads without any input.
            Host.Wait(7.5f);
            Assert.Equal("StartScene", Application.loadedLevelName);
        }

        [Fact]
        public void AHardcoreWinIsCongratulatedBeforeTheEndScene()
        {
            var settings = Singleton<GameSettings>.Instance;
            // The difficulty is set on the session before the lair loads, so the boss fight runs
            // in hardcore.
            GamerController.Session.SetDifficulty(GameSettings.EGameDifficulty.HARDCORE);
            settings.heroDollars = settings.victoryDollars;
            Application.LoadLevel("BossLair");
            Host.Wait(1f);
            var boss = Object.FindObjectOfType<Boss>();
            boss.makeDamage(boss.health.CurValue, GameManager.instance.hero, Vector3.zero);
            Host.Wait(3f);
            Host.Execute("click Confirm");
            Host.Wait(1.5f);
            // In hardcore the same Confirm click keeps the lair loaded and shows the localized
            // congratulation; only SalutsContinue leads on to EndGame.
            Assert.Equal("BossLair", Application.loadedLevelName);
            Assert.Equal(settings.local.hardcoreCongratultations, GameObject.Find("SalutsPopup/Text").GetComponent<UnityEngine.UI.Text>().text);
            Host.Execute("click SalutsContinue");
            Host.Wait(1f);
            Assert.Equal("EndGame", Application.loadedLevelName);
        }

        [Fact]
        public void ComicsPlayTheirSlidesInOrderAndTheSkipKeysGoToTheStartMenu()
        {
            var go = new GameObject("Comics");
            // The object is built inactive, so its slides and startScene are filled in before its
            // components are enabled.
            go.SetActive(false);
            go.AddComponent<AudioSource>();
            var player = go.AddComponent<ComicsPlayer>();
            player.startScene = "GlobalMap";
            player.slides = new System.Collections.Generic.List<ComicsSlide>();
            for (int i = 0; i < 2; i++)
            {
                var slide = new GameObject("Slide" + i).AddComponent<ComicsSlide>();
                slide.gameObject.AddComponent<SpriteRenderer>();
                slide.gameObject.AddComponent<AudioSource>();
                // Each slide is shown alone for one second, so two slides end about three seconds
                // after activation.
                slide.playType = ComicsSlide.PlayType.ONLY_SLIDE;
                slide.delay1 = 1f;
                player.slides.Add(slide);
            }
            go.SetActive(true);
            Host.Wait(1.5f);
            // At 1.5 seconds the first slide is fading while the second is still fully opaque.
            Assert.True(player.slides[0].GetComponent<SpriteRenderer>().color.a < 1f);
            Assert.Equal(1f, player.slides[1].GetComponent<SpriteRenderer>().color.a);
            Host.Wait(2f);
            Assert.True(player.slides[1].GetComponent<SpriteRenderer>().color.a < 1f);
            Host.Wait(1f);
            // After the last slide the player loads its startScene, here GlobalMap.
            Assert.Equal("GlobalMap", Application.loadedLevelName);

            Application.LoadLevel("EndGame");
            Host.Wait(1f);
            // In the EndGame scene, Space skips the comic and reaches StartScene within one Step.
            Host.Execute("press Space");
            Host.Wait(Step);
            Assert.Equal("StartScene", Application.loadedLevelName);
        }

        [Fact]
        public void AFadingStopSlideFadesThePlayingMusicBeforeItStops()
        {
            var slide = new GameObject("Slide").AddComponent<ComicsSlide>();
            slide.musicSource = slide.gameObject.AddComponent<AudioSource>();
            slide.playType = ComicsSlide.PlayType.FADING_STOP_MUSIC;
            // Both fade flags are cleared, so the slide starts in neither fading state.
            slide.fadingOut = slide.fadingIn = false;
            var music = Resources.Load<AudioClip>("Sounds/Music#30");
            slide.PlayMusic(music);
            Host.Wait(Step);
            // Play runs as a coroutine on the slide. Half a second in, the volume lies between 0.3
            // and 0.7. By 1.1 seconds it is zero and the clip has been cleared.
            slide.StartCoroutine(slide.Play());
            Host.Wait(0.5f);
            Assert.Same(music, slide.musicSource.clip);
            Assert.InRange(slide.musicSource.volume, 0.3f, 0.7f);
            Host.Wait(0.6f);
            Assert.Equal(0f, slide.musicSource.volume);
            Assert.Null(slide.musicSource.clip);
        }
    }
}
