/*
 * Plays sounds set up as a list of groups, found by name or id through a static instance that
 * Awake sets. Start scales each group's volume by the sound or music level. Groups flagged
 * createSource get their own child AudioSource, which can be restarted, stopped and faded; other
 * groups play as one-off clips at a point. A global sounds-off setting mutes the play calls. Each
 * play marks the group's time and counts it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace RenleTra
{
	public class SoundManager : MonoBehaviour
	{
		[Serializable]
		public class SoundGroup
		{
			/// <summary>
			/// This is the key the int overloads search by; FindSound returns the first group with
			/// it, so later groups sharing an id are never found.
			/// </summary>
			public int sound_id;
			public string soundName;
			public AudioClip audioClip;
			public bool isMusic = false;
			public bool createSource = false;
			public Vector2 pitchSpread = new Vector2();
			[Range(0, 1)]
			public float volumeCoef = 1.0f;
			[Range(0, 2.0f)]
			public float sourcePitch = 1.0f;
			public int playTimes = 0;
			public int sourcePriority = 128;
			public float minDistance = 5;
			public float maxDistance = 50;
			AudioSource source;
			float volume;
			float _lastTime;

			public void AddPlayTimes()
			{
				playTimes++;
			}
			public AudioSource Source 
			{
				get { return source;}
			}
			public float Volume 
			{
				get{ return volume;}
			}
			public void MarkTime()
			{
				_lastTime = Time.time;
			}
			public float DeltaTime()
			{
				return Time.time - _lastTime;
			}
			public bool CheckDeltaTime(float maxDeltaTime = 0)
			{
				// A group never marked (_lastTime still about 0) passes. Otherwise it passes once
				// maxDeltaTime seconds have gone by since MarkTime; every caller here passes 0.
				return (_lastTime < 0.001f) || DeltaTime() >= maxDeltaTime;
			}
			public void Init(float aVolume)
			{
				// The base level times this group's coefficient, so 0.8 with volumeCoef 0.5 gives
				// 0.4. It is set only here, so later level changes do not reach it.
				volume = aVolume * volumeCoef;
				if (createSource)
				{
					CreateSource();
				}
			}
			void CreateSource()
			{
				GameObject goSource = new GameObject("AudioSource_" + soundName);
				source = goSource.AddComponent<AudioSource>();
				source.name = "AudioSource_" + soundName;
				// The source is parented under the manager through its static instance, so Awake
				// must have run first; Init is called from Start, which Unity runs after Awake.
				source.transform.parent = SoundManager.instance.transform;
				source.playOnAwake = false;
				source.clip = audioClip;
				source.volume = volume;
				source.loop = isMusic;
				source.priority = sourcePriority;
				source.pitch = sourcePitch;
				source.minDistance = minDistance;
				source.maxDistance = maxDistance;
			}
			public void PlaySound(Vector3 atPosition, float v = 0, float pit = 0)
			{
				MarkTime();
				source.transform.position = atPosition;
				// A source that is still playing keeps playing and is not counted, though its time
				// mark and position were already updated.
				if (source.isPlaying)
				{
					return;
				}
				// A nonzero v overrides the volume, and a nonzero pit the pitch. Music then
				// restarts from the top, while effects layer a one-shot over the source.
				if (v != 0)
				{
					if (pit != 0)
					{
						source.pitch = pit;
					}
					if (isMusic)
					{
						source.volume = v;
						source.Stop();
						source.Play();
					}
					else
					{
						source.PlayOneShot(audioClip, v);
					}
				}
				else if (isMusic)
				{
					// With no volume given, music restarts at the source's own volume and effects
					// play once at it.
					source.Stop();
					source.Play();
				}
				else
				{
					source.PlayOneShot(audioClip);
				}
				AddPlayTimes();
			}
		}
		public float maxDeltaTime = 0;
		public static SoundManager instance;
		public float volume = 1.0f;
		public float musicVolume = 1.0f;
		public float maxSoundRadius = 10;
		public List<SoundGroup> sound_List = new List<SoundGroup>();
		public void Init()
		{
			foreach (SoundGroup sg in sound_List)
			{
				float tmpVolume = volume;
				if (sg.isMusic)
				{
					tmpVolume = musicVolume;
				}
				sg.Init(tmpVolume);
			}
		}
		public void Awake()
		{
			instance = this;
		}
		
		// Use this for initialization
		public void Start()
		{
			Init();
		}
		public void PlayingSound(string _soundName, Vector3 pos)
		{
			if (Singleton<GameSettings>.Instance.GlobalParams.soundsOFF)
			{
				return;
			}
			int soundIndex = FindSound(_soundName);
			if (soundIndex == -1)
			{
				Debug.LogWarning("SoudManager error: sound " + _soundName + " is not founded");
				return;
			}
			SoundGroup sg = sound_List[soundIndex];
			if (!sg.CheckDeltaTime(0.0f))
			{
				return;
			}
			sg.MarkTime();
			// Plays a one-off clip at pos with the group's volume, bypassing the group's own
			// source and pitch settings.
			AudioSource.PlayClipAtPoint(sg.audioClip, pos, sg.Volume);
			sg.AddPlayTimes();
		}
		
		public void PlayingSound(string _soundName)
		{
			// Without a position, the sound plays where the main camera is.
			PlayingSound(_soundName, Camera.main.transform.position);
		}

		public void PlayingSound(int _id, Vector3 pos)
		{
			if (Singleton<GameSettings>.Instance.GlobalParams.soundsOFF)
			{
				return;
			}
			int soundIndex = FindSound(_id);
			if (soundIndex == -1)
			{
				Debug.LogWarning("SoudManager error: sound " + _id + " is not founded");
				return;
			}
			SoundGroup sg = sound_List[soundIndex];
			if (!sg.CheckDeltaTime(0.0f))
			{
				return;
			}
			sg.MarkTime();
			AudioSource.PlayClipAtPoint(sg.audioClip, pos, sg.Volume);
			sg.AddPlayTimes();
		}
		
		public void PlayingSound(int _soundid)
		{
			// Negative ids mean no sound and are ignored.
			if (_soundid < 0)
			{
				return;
			}
			PlayingSound(_soundid, Camera.main.transform.position);
		}
		public void StopSound(int _soundid)
		{
			if (_soundid < 0)
			{
				return;
			}
			int soundIndex = FindSound(_soundid);
			if (soundIndex == -1)
			{
				Debug.LogWarning("SoudManager error: sound " + _soundid + " is not founded");
				return;
			}
			SoundGroup sg = sound_List[soundIndex];
			// Only groups that own a source can be stopped; one-off clips run to their end.
			if (sg.createSource)
			{
				sg.Source.Stop();
			}
		}
		/// <summary>
		/// Returns the clip length in seconds, or 0 when the sound was skipped because sounds are
		/// off, the id is unknown, the sound is too far away or it is throttled.
		/// </summary>
		public float PlaySelfSound(int _soundid, float volume = 0, float pit = 0, GameObject go = null)
		{
			if (Singleton<GameSettings>.Instance.GlobalParams.soundsOFF)
			{
				return 0;
			}
			if (_soundid < 0)
			{
				return 0;
			}
			int soundIndex = FindSound(_soundid);
			if (soundIndex == -1)
			{
				Debug.LogWarning("SoudManager error: sound " + _soundid + " is not founded");
				return 0;
			}
			SoundGroup sg = sound_List[soundIndex];
			if (!sg.CheckDeltaTime(0.0f))
			{
				return 0;
			}
			// The distance is measured in go's z-plane, so camera depth does not count: a camera
			// at (0,0,-10) and go at (6,8,0) are 10 apart, and the sound still plays when
			// maxSoundRadius is 10.
			Vector3 soundPoint = Camera.main.transform.position;
			if (go != null)
			{
				soundPoint = go.transform.position;
				Vector3 pos = Camera.main.transform.position;
				pos.z = go.transform.position.z;
				float distance = (pos - soundPoint).magnitude;
				if (distance > maxSoundRadius)
				{
					return 0;
				}
			}
			if (sg.createSource)
			{
				sg.PlaySound(soundPoint, volume, pit);
			}
			else
			{
				// Groups without their own source fall back to a point clip, which passes through
				// the sounds-off and time checks again.
				PlayingSound(_soundid, soundPoint);
			}
			return sg.audioClip.length;
		}
		public float PlayFadeIn(int _soundid, float fadeInTime, float volume = 1, float pit = 0, GameObject go = null)
		{
			// Starts almost silent at 0.001 so the coroutine can raise the volume to volume times
			// volumeCoef. A result of 0 means nothing played and no fade starts.
			float res = PlaySelfSound(_soundid, 0.001f, pit, go);
			if (res < 0.001f)
			{
				return 0;
			}
			int soundIndex = FindSound(_soundid);
			SoundGroup sg = sound_List[soundIndex];
			StartCoroutine(CommonFuncs.FadeInMusic(sg.Source, volume * sg.volumeCoef, fadeInTime));
			return sg.audioClip.length;
		}
		public float PlayFadeOut(int _soundid, float fadeOutTime, float volume = 1, float pit = 0, GameObject go = null)
		{
			int soundIndex = FindSound(_soundid);
			if (soundIndex == -1)
			{
				Debug.LogWarning("SoudManager error: sound " + _soundid + " is not founded");
				return 0;
			}
			SoundGroup sg = sound_List[soundIndex];
			StartCoroutine(CommonFuncs.FadeOutMusic(sg.Source, volume * sg.volumeCoef, fadeOutTime));
			return sg.audioClip.length;
		}
		int FindSound(string _soundName)
		{
			for (int i = 0; i < sound_List.Count; ++i)
			{
				if (sound_List[i].soundName == _soundName)
				{
					return i;
				}
			}
			return -1;
		}
		/// <summary>
		/// A linear scan that returns the first match, or -1 when none matches.
		/// </summary>
		int FindSound(int _id)
		{
			for (int i = 0; i < sound_List.Count; ++i)
			{
				if (sound_List[i].sound_id == _id)
				{
					return i;
				}
			}
			return -1;
		}
	}
}
