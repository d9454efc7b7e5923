/*
 * Checks audio behaviour: Motor's music fade-out, the FadeIn coroutine extension on AudioSource,
 * SoundMute buttons sharing one global mute state, and the level-up sound in a running session.
 * The fade tests read the source's volume halfway through and past the end of a one-second fade.
 */
using Example;
using RenleTra;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class SoundTests : Frames
    {
        [Fact]
        public void MotorMusicPlaysAndFadesOutOverOneSecond()
        {
            var go = new GameObject("Motor");
            var motor = go.AddComponent<Motor>();
            motor.musicSource = go.AddComponent<AudioSource>();
            motor.musicSound = Resources.Load<AudioClip>("Sounds/Music#30");
            // One Step lets the Motor's Start run before PlayMusic is called.
            Run(Step);
            motor.PlayMusic();
            Assert.True(motor.musicSource.isPlaying);
            motor.StopMusic();
            // StopMusic fades rather than cuts, so volume is about 0.5 at 0.5 s and exactly 0
            // after 1.1 s.
            Run(0.5f);
            Assert.InRange(motor.musicSource.volume, 0.4f, 0.6f);
            Run(0.6f);
            Assert.Equal(0f, motor.musicSource.volume);
        }

        [Fact]
        public void AFadeInFromSilenceIsHeardAndReachesFullVolumeInItsTime()
        {
            var go = new GameObject("Motor");
            var motor = go.AddComponent<Motor>();
            var source = go.AddComponent<AudioSource>();
            source.volume = 0f;
            bool done = false;
            Run(Step);
            // FadeIn runs as a coroutine hosted by the Motor. From volume 0 it is expected near
            // 0.5 after 0.5 s and at exactly 1 after 1.1 s, by which time the callback has set
            // done.
            motor.StartCoroutine(source.FadeIn(Resources.Load<AudioClip>("Sounds/Music#30"), 1f, () => done = true));
            Run(0.5f);
            Assert.True(source.isPlaying);
            Assert.False(source.mute);
            Assert.InRange(source.volume, 0.4f, 0.6f);
            Run(0.6f);
            Assert.Equal(1f, source.volume);
            Assert.True(done);
        }

        [Fact]
        public void SoundMuteButtonMutesTheListenerAndSwapsEverySprite()
        {
            var buttons = new[] { new GameObject("Mute1"), new GameObject("Mute2") };
            foreach (var b in buttons)
            {
                b.AddComponent<Image>();
                var mute = b.AddComponent<SoundMute>();
                mute.originalSprite = Resources.Load<Sprite>("Sprites/SoundOn");
                mute.pressedSprite = Resources.Load<Sprite>("Sprites/SoundOff");
            }
            Run(Step);
            // Pressing either button flips one shared state: paused with volume 0 after the first
            // press, back to 1 after the second. Both buttons' sprites follow each time.
            buttons[0].GetComponent<SoundMute>().Press();
            Assert.True(AudioListener.pause);
            Assert.Equal(0f, AudioListener.volume);
            Assert.All(buttons, b => Assert.Equal("SoundOff", b.GetComponent<Image>().sprite.name));
            buttons[1].GetComponent<SoundMute>().Press();
            Assert.False(AudioListener.pause);
            Assert.Equal(1f, AudioListener.volume);
            Assert.All(buttons, b => Assert.Equal("SoundOn", b.GetComponent<Image>().sprite.name));
        }

        [Fact]
        public void ALevelUpPlaysItsSound()
        {
            Host.Boot();
            foreach (var command in new[] { "click Begin", "click Power01", "press Space", "wait 1" }) Host.Execute(command);
            var session = GamerController.Session;
            // GetExpByLevel(1) is the experience that takes a new level-0 session to level 1.
            session.RewardExp(session.ExpTable.GetExpByLevel(1));
            Assert.Equal(1, session.Level);
            Assert.Contains(Object.FindObjectsOfType<AudioSource>(), a => a.isPlaying && a.clip.name == "LevelUp");
        }
    }
}
