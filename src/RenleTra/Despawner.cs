using System.Collections.Generic;
using UnityEngine;
using System.Collections;

namespace RenleTra
{
		/// <summary>
		/// After enable it waits, fades the sprite, then returns the object to the pool or destroys
		/// it. Pickups take game pause into account.
		/// </summary>
		public class Despawner : MonoBehaviour
		{
				//As soon as this component is enabled, this object will
				//wait for 'secBeforeDissapear' seconds and destroy 'gameObject'

				public bool useObjectPool = true; //use standart functoion Destroy if false
				public float secBeforeDissapear = 0;
				public float dissapearDuration;
				bool _isDrop = false;

				IEnumerator FadeOut(float fadeOutTime)
				{
						float startTime = Time.time;					            	// Keep track of when we started
						float progress = 0.0f;

						// Falls back to the first child renderer when the object itself has none.
						var spriteRender = GetComponent<SpriteRenderer>();
						if (spriteRender == null) {
								spriteRender = GetComponentInChildren<SpriteRenderer>();
						}

						while (progress <= 1.0f) { // Loop until we're done.

								if (_isDrop && Singleton<GameSettings>.Instance.IsPause) {
										Debug.Log ("<color=blue>DROP & PAUSE</color> " + gameObject.name);
										yield return Singleton<GameSettings>.Instance.WaitGamePause ();
								}
				    
								progress = (Time.time - startTime) / fadeOutTime;	// Calculate our progress.

								spriteRender.color = new Color(spriteRender.color.r,
						                                       spriteRender.color.g,
						                                       spriteRender.color.b,
						                                       Mathf.Lerp(1.0f, 0f, progress));

								yield return null;									// Tell Unity we want to wait until the next frame.
						}

						spriteRender.color = new Color(spriteRender.color.r,
				                               spriteRender.color.g,
				                               spriteRender.color.b,
				                               Mathf.Lerp(1.0f, 0f, progress));
				}

				/// <summary>
				/// Fades go's SpriteRenderer, else the first one among its children, as
				/// StartDespawner finds it. Without one this ends at once and the caller goes
				/// straight on to despawn.
				/// </summary>
				public IEnumerator FadeOutSpriteRender(GameObject go, float fadeOutTime, bool muteSound)
				{
						float startTime = Time.time;					            	// Keep track of when we started
						float progress = 0.0f;

						var spriteRender = go.GetComponent<SpriteRenderer>();
						if (spriteRender == null) {
								spriteRender = go.GetComponentInChildren<SpriteRenderer>();
						}

						if (spriteRender == null) {
								yield break;
						}

						// Sources are collected once. Ones created during the fade are not muted.
						var sources = FindObjectsOfType (typeof(AudioSource)) as AudioSource[];

						// startTime was taken before this frame, so the first drawn frame already
						// counts one frame of progress.
						yield return null;

						while (progress <= 1.0f) { // Loop until we're done.

								if (_isDrop && Singleton<GameSettings>.Instance.IsPause) {
										yield return Singleton<GameSettings>.Instance.WaitGamePause ();
								}

								progress = (Time.time - startTime) / fadeOutTime;	// Calculate our progress.

								spriteRender.color = new Color(spriteRender.color.r,
						                                       spriteRender.color.g,
						                                       spriteRender.color.b,
						                                       Mathf.Lerp(1.0f, 0f, progress));

								if (muteSound) {
										foreach (var source in sources) {
												// Each source moves from its current volume toward 0
												// by progress every frame, so it drops faster than
												// linear and is 0 once progress reaches 1.
												source.volume = Mathf.Lerp(source.volume, 0f, progress);
										}
								}

								yield return null;									// Tell Unity we want to wait until the next frame.
						}

						spriteRender.color = new Color(spriteRender.color.r,
				                               spriteRender.color.g,
				                               spriteRender.color.b,
				                               Mathf.Lerp(1.0f, 0f, progress));
				}

				IEnumerator StartDespawner()
				{
						var spriteRender = GetComponent<SpriteRenderer>();

						if (spriteRender == null) {
								spriteRender = GetComponentInChildren<SpriteRenderer>();
						}
		
						// A pooled object comes back with the alpha of 0 left by the last fade, so
						// it is made opaque before the countdown.
						spriteRender.color = new Color(spriteRender.color.r,
				                               spriteRender.color.g,
				                               spriteRender.color.b,
				                               1f);

						yield return new WaitForSeconds(secBeforeDissapear);

						//if game in pause
						if (_isDrop && Singleton<GameSettings>.Instance.IsPause) {
								Debug.Log ("<color=blue>DROP & PAUSE</color> " + gameObject.name);
								yield return Singleton<GameSettings>.Instance.WaitGamePause ();
								//переожидаем тоже вермя
								//это недоработка при переходе в паузу во время выполнения secBeforeDissapear
								//можно было бы игнорировать secBeforeDissapear, но не будет хватать времени на само появление
								//остается так как есть. если всплывающие коины в паузе надоедят - оптимизировать
								yield return new WaitForSeconds (secBeforeDissapear);
						}

						//Затухание (уменьшение прозрачности) и последующее разрушение объекта
						yield return StartCoroutine(FadeOutSpriteRender(gameObject, dissapearDuration, false));
			
						//removing or deleting object
						if (useObjectPool) {
								TrashMan.despawn (gameObject);
						} else {
								Destroy (gameObject);
						}
				}

		
				void Awake()
				{
				}

				// Use this for initialization
				void Start()
				{	
				}

				// Update is called once per frame
				void Update()
				{	
				}

				void OnEnable()
				{
						//if get money or pickup is dropped - not despawn
					
						_isDrop = GetComponent<Pickup>() != null;
						// A pickup enabled while paused starts no countdown here and stays until
						// enabled again.
						if (!_isDrop || !Singleton<GameSettings>.Instance.IsPause) {
								StartCoroutine (StartDespawner());
						}
				}

				void OnDisable()
				{
						// Stopping here means a pooled object starts a fresh countdown on its next
						// enable instead of running two.
						StopAllCoroutines();
				}
		}
}
