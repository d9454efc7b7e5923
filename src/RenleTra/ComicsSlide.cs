/*
 * Runs one comic slide as a timed sequence. Play waits delay1, plays sound effects, stops or fades
 * the music, starts a new clip, and then fades the slide's sprite out or in, with a pause between
 * each step. Play is a coroutine, so a caller that yields on it waits for the whole sequence.
 * Every fade follows one pattern: progress runs from 0 to just past 1 over fadeOutTime seconds,
 * one step per frame.
 */
using UnityEngine;
using System.Collections;

namespace RenleTra
{
		public class ComicsSlide : MonoBehaviour
		{
				/// <summary>
				/// Selects which steps of Play run; delay1 to delay4 are always waited in order
				/// whatever the type, while effectsDelay applies only to the effect types.
				/// </summary>
				public PlayType playType;
				public float delay1;
				public AudioClip[] effectsSoundSequence;
				public float effectsDelay;
				public float delay2;
				public AudioClip playSound;
				public float delay3;
				public float delay4;
				public AudioSource musicSource;
				/// <summary>
				/// fadingOut takes precedence over fadingIn; with both false the sprite is left as
				/// it is.
				/// </summary>
				public bool fadingOut = true;
				public bool fadingIn = true;
				public float musicVolume = 1;
				/// <summary>
				/// Serves as the duration of every fade in this class, the sprite fade in included,
				/// not only the fade outs.
				/// </summary>
				public float fadeOutTime = 1.0f;

				public enum PlayType
				{
						EFFECTS,
						START_MUSIC,
						STOP_MUSIC,
						FADING_STOP_MUSIC,
						EFFECTS_AND_FADING_STOP_MUSIC,
						LONG_EFFECT,
						ONLY_SLIDE,
						THIS_SOUND
				}

				public IEnumerator Play()
				{
						yield return new WaitForSeconds(delay1);

						// LONG_EFFECT starts each clip without waiting for its length, so clips
						// overlap unless effectsDelay spaces them; e.g. two 3 s clips with
						// effectsDelay 1 start at 0 s and 1 s.
						if (playType == PlayType.EFFECTS
							|| playType == PlayType.EFFECTS_AND_FADING_STOP_MUSIC
							|| playType == PlayType.LONG_EFFECT)
						{
								foreach (var effect in effectsSoundSequence)
								{
										// PlaySound returns 0 for a null clip or a missing audio
										// source, so such an entry costs only effectsDelay.
										float elen = PlaySound(effect);
										if (playType != PlayType.LONG_EFFECT)
												yield return new WaitForSeconds(elen);
										yield return new WaitForSeconds(effectsDelay);
								}
						}

						yield return new WaitForSeconds(delay2);

						if (playType == PlayType.STOP_MUSIC && musicSource != null)
								musicSource.Stop();

						// The yield holds the sequence here until the music has faded to silence.
						if (playType == PlayType.FADING_STOP_MUSIC || playType == PlayType.EFFECTS_AND_FADING_STOP_MUSIC)
						{
								if (musicSource != null)
										yield return StartCoroutine(FadeOutMusic());
						}

						// START_MUSIC restarts the music source at musicVolume. THIS_SOUND plays
						// on the slide's own source and is not yielded on, so delay3 and the
						// sprite fade run while it fades.
						if (playType == PlayType.START_MUSIC && playSound != null)
								PlayMusic(playSound);
						else if (playType == PlayType.THIS_SOUND && playSound)
								StartCoroutine(PlayThisSound(playSound));

						yield return new WaitForSeconds(delay3);

						if (fadingOut)
								yield return StartCoroutine(FadeOut());
						else if (fadingIn)
								yield return StartCoroutine(FadeIn());

						yield return new WaitForSeconds(delay4);
				}

				IEnumerator PlayThisSound(AudioClip clip)
				{
						// The clip plays at full volume for a third of its length and then fades
						// over fadeOutTime; e.g. a 6 s clip with fadeOutTime 1 plays 2 s, fades
						// until 3 s, and is silent for the rest.
						float end = clip.length;
						audio.PlayClip(playSound);

						Debug.Log("FadeOut Music");
						yield return new WaitForSeconds(end / 3);

						float startTime = Time.time;					            	// Keep track of when we started
						float progress = 0.0f;

						while (progress <= 1.0f)
						{                            // Loop until we're done.
								progress = (Time.time - startTime) / fadeOutTime;	// Calculate our progress.

								// On the last frame progress goes just past 1; Mathf.Lerp clamps
								// it, so the volume ends at 0.
								audio.volume = Mathf.Lerp(1.0f, 0f, progress);

								yield return null;									// Tell Unity we want to wait until the next frame.
						}

						audio.volume = 0f;
				}

				IEnumerator FadeOut()
				{
						Debug.Log("FadeOut " + gameObject.name);

						float startTime = Time.time;					            	// Keep track of when we started
						float progress = 0.0f;

						// Only this object's own SpriteRenderer is faded, not those of its
						// children.
						var spriteRender = GetComponent<SpriteRenderer>();

						while (progress <= 1.0f)
						{                            // Loop until we're done.
								progress = (Time.time - startTime) / fadeOutTime;	// Calculate our progress.

								spriteRender.color = new Color(spriteRender.color.r,
						                                       spriteRender.color.g,
						                                       spriteRender.color.b,
						                                       Mathf.Lerp(1.0f, 0f, progress));

								yield return null;									// Tell Unity we want to wait until the next frame.
						}

						// Lerp clamps the overshooting progress, so the final alpha is exactly 0.
						spriteRender.color = new Color(spriteRender.color.r,
				                               spriteRender.color.g,
				                               spriteRender.color.b,
				                               Mathf.Lerp(1.0f, 0f, progress));
				}

				IEnumerator FadeIn()
				{
						Debug.Log("FadeIn " + gameObject.name);

						float startTime = Time.time;					            	// Keep track of when we started
						float progress = 0.0f;

						var spriteRender = GetComponent<SpriteRenderer>();

						while (progress <= 1.0f)
						{                            // Loop until we're done.
								progress = (Time.time - startTime) / fadeOutTime;	// Calculate our progress.

								spriteRender.color = new Color(spriteRender.color.r,
						                                       spriteRender.color.g,
						                                       spriteRender.color.b,
						                                       Mathf.Lerp(0f, 1.0f, progress));

								yield return null;									// Tell Unity we want to wait until the next frame.
						}

						// Alpha is forced to 1 so the fade ends fully opaque, whatever progress
						// the last frame reached.
						spriteRender.color = new Color(spriteRender.color.r,
				                               spriteRender.color.g,
				                               spriteRender.color.b,
				                               1f);
				}

				IEnumerator FadeOutMusic()
				{
						Debug.Log("FadeOut Music");

						float startTime = Time.time;					            	// Keep track of when we started
						float progress = 0.0f;

						while (progress <= 1.0f)
						{                            // Loop until we're done.
								progress = (Time.time - startTime) / fadeOutTime;	// Calculate our progress.

								// The fade always starts from full volume, whatever the current
								// level, so a source playing below 1 first jumps up.
								musicSource.volume = Mathf.Lerp(1.0f, 0f, progress);

								yield return null;									// Tell Unity we want to wait until the next frame.
						}

						// The clip is replaced only once the fade is done, as replacing it stops the music.
						musicSource.clip = playSound;
						// The volume is left at 0; PlayMusic resets it from musicVolume before the
						// next play.
						musicSource.volume = 0f;
				}

				/// <summary>
				/// Plays the clip on this object's own AudioSource through audio.PlayClip and
				/// returns the clip length in seconds for the caller to wait on, or 0 when nothing
				/// plays.
				/// </summary>
				public virtual float PlaySound(AudioClip clip)
				{
						if (audio != null && clip != null)
						{
								audio.PlayClip(clip);
								return clip.length;
						}

						return 0f;
				}

				/// <summary>
				/// Works like PlaySound but on musicSource, and restores musicVolume first because
				/// a fade may have left the volume at 0.
				/// </summary>
				public virtual float PlayMusic(AudioClip clip)
				{
						if (musicSource != null && clip != null)
						{
								musicSource.volume = musicVolume;
								musicSource.PlayClip(clip);
								return clip.length;
						}

						return 0f;
				}

				/// <summary>
				/// C1, C2 and Test show nested coroutine waiting: C2 logs only after C1's 2 s wait
				/// ends.
				/// </summary>
				IEnumerator C1()
				{
						yield return new WaitForSeconds(2);
						Debug.Log("End C1");
				}

				IEnumerator C2()
				{
						yield return StartCoroutine(C1());
						Debug.Log("End C2");
				}

				void Test()
				{
						StartCoroutine(C2());
				}

				// Use this for initialization
				void Start()
				{
				}
		}
}
