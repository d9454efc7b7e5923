/*
 * Extension methods that play clips on an AudioSource and ramp its volume. PlayClip swaps the clip
 * and starts it, and the other playing methods go through it. The IEnumerator versions do nothing
 * until the caller runs them with StartCoroutine. They then advance one frame per step and call
 * the optional callback once their condition ends: playback has stopped, the volume is at 0, or
 * the volume is at 1. Each fade moves the volume by a fixed amount per second, taken from the
 * level at the start, so it takes about duration seconds from any starting level.
 */
using System;
using System.Collections;
using UnityEngine;

namespace RenleTra
{
    public static class AudiosourceExtensions
    {
        public static void PlayClip(this AudioSource audioSource, AudioClip audioClip)
        {
            audioSource.clip = audioClip;
            audioSource.Play();
        }

        /// <summary>
        /// Polls isPlaying once a frame, so the callback runs on the first frame after playback
        /// stops, or on the first step if the clip never starts.
        /// </summary>
        public static IEnumerator PlayClip(this AudioSource audioSource, AudioClip audioClip, Action onComplite)
        {
            audioSource.PlayClip(audioClip);
            while (audioSource.isPlaying)
            {
                yield return null;
            }
            if (onComplite != null)
            {
                onComplite();
            }
        }

        public static void PlayRandomClip(this AudioSource audioSource, AudioClip[] audioClips)
        {
            // The int overload of Random.Range excludes its upper bound, so the index falls in
            // 0..Length-1, and the array must hold at least one clip.
            var index = UnityEngine.Random.Range(0, audioClips.Length);
            audioSource.PlayClip(audioClips[index]);
        }


        public static IEnumerator FadeOut(this AudioSource audioSource, AudioClip audioClip, float duration, Action onComplite)
        {
            if (audioClip != null)
            {
                audioSource.PlayClip(audioClip);
            }

            // Captured once so every step removes the same amount, giving a linear fade: from 0.8
            // with a duration of 2 it removes 0.4 per second and reaches 0 after 2 s.
            float startingVolume = audioSource.volume;

            while (audioSource.volume > 0)
            {
                audioSource.volume -= startingVolume / duration * Time.deltaTime;
                yield return null;
            }

            if (onComplite != null)
            {
                onComplite();
            }
        }

        public static IEnumerator FadeIn(this AudioSource audioSource, AudioClip audioClip, float duration, Action onComplite)
        {
            if (audioClip != null)
            {
                audioSource.PlayClip(audioClip);
            }

            float startingVolume = audioSource.volume;
            // Unmuted before the ramp starts, so the rising volume can be heard from the first
            // step.
            audioSource.mute = false;

            while (audioSource.volume < 1)
            {
                // Each step covers the rest from the starting volume up to 1. From 0.5 with a
                // duration of 2 it adds 0.25 per second, from 0 it adds 0.5, and reaches 1 after 2 s.
                audioSource.volume += (1 - startingVolume) / duration * Time.deltaTime;
                yield return null;
            }

            if (onComplite != null)
            {
                onComplite();
            }
        }

        /// <summary>
        /// Same ramp as the overload above, but it keeps whatever clip the source already has.
        /// </summary>
        public static IEnumerator FadeOut(this AudioSource audioSource, float duration, Action onComplite)
        {
            float startingVolume = audioSource.volume;

            while (audioSource.volume > 0)
            {
                audioSource.volume -= startingVolume / duration * Time.deltaTime;
                yield return null;
            }

            if (onComplite != null)
            {
                onComplite();
            }
        }
    }
}
