/*
 * Fades a spawned object in from transparent each time it is enabled, after waiting
 * secBeforeAppear. Until the fade ends, it keeps the BaseEnemy on its parent from attacking, or
 * the one on the object itself when there is no parent. The fade itself is done by
 * CommonFuncs.FadeInSpriteRender over appearDuration.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

namespace RenleTra
{
		public class SpawnEffect : MonoBehaviour
		{
				public float secBeforeAppear = 0;
				public float appearDuration;

				IEnumerator FadeIn(float fadeInTime)
				{
						// Needs a parent carrying a BaseEnemy, and does not fall back to this
						// object.
						var e = transform.parent.GetComponent<BaseEnemy> ();
						e.SetCanAttack (false);
						yield return StartCoroutine (CommonFuncs.FadeInSpriteRender (gameObject, fadeInTime));
						e.SetCanAttack (true);
				}

				IEnumerator StartSpawnerEffect()
				{
						//устанавливаем полную прозрачность
						var spriteRender = GetComponent<SpriteRenderer>();

						if (spriteRender == null) {
								spriteRender = GetComponentInChildren<SpriteRenderer>();
						}
		
						// Alpha is set to 0 at once so the object does not show at full opacity
						// during the wait.
						spriteRender.color = new Color(spriteRender.color.r,
				                               spriteRender.color.g,
				                               spriteRender.color.b,
				                               0f);

						var parent = transform.parent;

						if (parent == null) {
								parent = transform;
						}

						var enemy = parent.GetComponent<BaseEnemy> ();

						if (enemy != null) {
								enemy.SetCanAttack (false);
						}

						yield return new WaitForSeconds(secBeforeAppear);

						yield return StartCoroutine (CommonFuncs.FadeInSpriteRender (gameObject, appearDuration));

						if (enemy != null) {
								enemy.SetCanAttack (true);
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
						StartCoroutine(StartSpawnerEffect());
				}

				void OnDisable()
				{
				}
		}
}
