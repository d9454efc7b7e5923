/*
 * A sound toggle button. A static flag holds the on/off state for every SoundMute instance. Press
 * flips it, updates the sprite of every SoundMute it finds and mutes or restores the global
 * AudioListener. Start, focus changes and pause changes reapply the current state to this button
 * and to the listener.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RenleTra
{
    public class SoundMute : MonoBehaviour {
        /// <summary>
        /// Static, so every button shares one state and it outlives scene loads while the process
        /// runs.
        /// </summary>
        private static bool isActive = true;

        public Sprite originalSprite;
        public Sprite pressedSprite;
        private Image image;

        /// <summary>
        /// Takes the instance to update, so Press can restyle other buttons as well as this one.
        /// </summary>
        void SetSprite(SoundMute mute)
        {
            if (mute.image == null)
            {
                Debug.LogWarning("mute.image == null ");
                return;
            }

            // On means originalSprite and muted means pressedSprite. A missing sprite leaves the
            // current one in place.
            if (isActive)
            {
                if (mute.originalSprite)
                {
                    mute.image.sprite = mute.originalSprite;
                }
            }
            else
            {
                if (mute.pressedSprite)
                {
                    mute.image.sprite = mute.pressedSprite;
                }
            }
        }

        // Use this for initialization
        void Start()
        {
            Debug.Log("SoundMute Start");
            image = GetComponent<Image>();
            SetSprite(this);
            // Applies the shared state, so a button created after a mute starts muted too.
            MuteSound(!isActive);
        }

        void OnEnable()
        {
        }

        void OnDisable()
        {
        }

        void OnApplicationFocus(bool focusStatus)
        {
            SetSprite(this);
            MuteSound(!isActive);
        }

        void OnApplicationPause(bool pauseStatus)
        {
            SetSprite(this);
            MuteSound(!isActive);
        }

        public void Press()
        {
            isActive = !isActive;
            // FindObjectsOfType finds only active, loaded objects. An inactive button gets its
            // sprite when it later runs Start or sees a focus or pause change.
            SoundMute[] mutes = FindObjectsOfType(typeof(SoundMute)) as SoundMute[];
            foreach (SoundMute mute in mutes)
            {
                SetSprite(mute);
            }

            MuteSound(!isActive);
        }

        void MuteSound(bool mute)
        {
            // Muting both pauses the listener and sets its volume to 0. Unmuting unpauses it and
            // sets the volume to 1.
            AudioListener.pause = mute;
            if (mute)
            {
                AudioListener.volume = 0f;
            }
            else
            {
                AudioListener.volume = 1f;
            }
        }
    }
}
