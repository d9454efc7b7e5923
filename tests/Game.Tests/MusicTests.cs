/*
 * Checks music fades, sound effects and muting through AudioSource objects named "AudioSource_"
 * followed by a sound name. The fade tests read volume partway through a fade and again after it
 * ends, so their ranges bracket the midpoint. The click test captures Console output to see when
 * the click reports its end.
 */
using System.Linq;
using Example;
using RenleTra;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class MusicTests : Frames
    {
        static AudioSource Source(string name)
        {
            // Takes the last match when several exist; Last throws if there is none.
            return Object.FindObjectsOfType<AudioSource>().Last(a => a.name == "AudioSource_" + name);
        }

        [Fact]
        public void TheScenesMusicFadesInToItsVolumeAndOutWhenStopped()
        {
            Host.Boot();
            // At 0.45 seconds the menu music is mid fade-in, between 0.2 and 0.8; half a second
            // later it must be at 1.
            Host.Wait(0.2f + 0.25f);
            var music = Source("MenuMusic");
            Assert.True(music.isPlaying);
            Assert.InRange(music.volume, 0.2f, 0.8f);
            Host.Wait(0.5f);
            Assert.Equal(1f, music.volume);
            // A one-second stop leaves the volume near half after 0.5 seconds and at 0 after 1.1.
            Singleton<GameSettings>.Instance.StopCurrentMusic(1f);
            Host.Wait(0.5f);
            Assert.InRange(music.volume, 0.3f, 0.7f);
            Host.Wait(0.6f);
            Assert.Equal(0f, music.volume);
        }

        [Fact]
        public void UnknownSoundsAreReportedAndSoundsOffPlaysNothing()
        {
            Host.Boot();
            Host.Wait(0.5f);
            var sounds = SoundManager.instance;
            // Id 99 has no sound, and both calls answer 0.
            Assert.Equal(0f, sounds.PlayFadeOut(99, 1f));
            Assert.Equal(0f, sounds.PlaySelfSound(99));
            Singleton<GameSettings>.Instance.GlobalParams.soundsOFF = true;
            Assert.Equal(0f, sounds.PlaySelfSound(1));
            Assert.False(Source("ButtonClick").isPlaying);
            Singleton<GameSettings>.Instance.GlobalParams.soundsOFF = false;
            // With sounds back on, id 1 plays ButtonClick and returns 0.3, compared to three
            // decimals.
            Assert.Equal(0.3f, sounds.PlaySelfSound(1), 3);
            Assert.True(Source("ButtonClick").isPlaying);
        }

        [Fact]
        public void TheMuteButtonSilencesAllAndRestores()
        {
            Host.Boot();
            foreach (var command in new[] { "click Begin", "click Power01", "press Space", "wait 1", "click Mute" }) Host.Execute(command);
            // Mute pauses the listener and zeroes its volume; a focus-loss message must not undo
            // that, and a second click restores both.
            Assert.True(AudioListener.pause);
            Assert.Equal(0f, AudioListener.volume);
            GameObject.Find("Mute").SendMessage("OnApplicationFocus", false, SendMessageOptions.RequireReceiver);
            Assert.True(AudioListener.pause);
            Host.Execute("click Mute");
            Assert.False(AudioListener.pause);
            Assert.Equal(1f, AudioListener.volume);
        }
    
        [Fact]
        public void TheMapsMusicRisesToItsGroupsVolumeAndAShotIsHeard()
        {
            Host.Boot();
            foreach (var command in new[] { "click Begin", "click Power01", "press Space", "wait 1" }) Host.Execute(command);
            GamerController.Session.LifeLevels.StopTimer();
            var music = Source("MapMusic");
            Assert.InRange(music.volume, 0.1f, 0.7f);
            Host.Wait(2f);
            // Map music rises to 0.8 within two seconds.
            Assert.Equal(0.8f, music.volume, 3);
            Input.SetKey(KeyCode.Mouse0, true);
            Host.Wait(0.1f);
            Input.SetKey(KeyCode.Mouse0, false);
            Assert.True(Source("Shot").isPlaying);
        }
    
        [Fact]
        public void AUiClickPlaysItsClipAndAnswersWhenItEnds()
        {
            var button = new GameObject("Button");
            button.AddComponent<AudioSource>();
            var ui = button.AddComponent<ExtensionsUI>();
            ui.clip = Resources.Load<AudioClip>("Sounds/Click#0.5");
            Run(Step);
            // Console output is captured: "click" must not appear at 0.4 seconds while the clip
            // plays, but must by 0.6. The original writer is put back before the last check.
            var log = new System.IO.StringWriter();
            var console = System.Console.Out;
            System.Console.SetOut(log);
            ui.Click();
            Run(0.4f);
            Assert.True(button.audio.isPlaying);
            Assert.DoesNotContain("click", log.ToString());
            Run(0.2f);
            System.Console.SetOut(console);
            Assert.Contains("click", log.ToString());
        }
    }
}
