/*
 * Static helpers shared by gameplay code: a camera visibility test, an off-screen pointer arrow,
 * coroutines that fade sprites, UI images and audio volume, a delayed callback, and small vector,
 * rotation and UI utilities. Each fade coroutine must be run through a MonoBehaviour's
 * StartCoroutine. It measures progress as elapsed Time.time over the given duration, loops once
 * per frame until progress passes 1, and then writes the final value once more.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace RenleTra
{
	public class CommonFuncs
	{
		public CommonFuncs ()
		{
		}
		/// <summary>
		/// Tests only the object's position, not its size, against the main camera's orthographic
		/// view box, with the box center moved to z = 0 so the test is made around that plane.
		/// </summary>
		public static bool IsVisibled(Transform testObject)
		{
			Bounds cameraWorldBounds = CameraExtensions.OrthographicBounds (Camera.main);
			cameraWorldBounds.center = new Vector3 (cameraWorldBounds.center.x, cameraWorldBounds.center.y, 0.0f);
			if (cameraWorldBounds.Contains (testObject.position)) {
				return true;
			}
			return false;
		}

		/// <summary>
		/// Points arrow toward target and places it arrowToTargetDistance short of the target along
		/// the source-to-target line; it hides the arrow when the source is already that close, and
		/// does nothing when target is null.
		/// </summary>
		public static void DrawArrow(Transform arrow, Transform source, Transform target, float arrowToTargetDistance)
		{
			if (target == null) {
				return;
			}

			float distanceTargetSource = Mathf.Abs (Vector2.Distance (target.position, source.position));

			if (distanceTargetSource < arrowToTargetDistance) {
				arrow.gameObject.SetActive (false);
				return;
			} else {
				if (!arrow.gameObject.activeSelf) {
					arrow.gameObject.SetActive (true);
				}
			}

			Vector3 diff = target.position - source.position;

			// dot is the cosine of the angle between diff and +y, so Acos gives 0 to 180 degrees;
			// for example, a target directly right of the source gives a dot of 0 and an angle of
			// 90.
			float dot = diff.y / diff.magnitude;

			float angle = Mathf.Acos(dot);

			angle *= Mathf.Rad2Deg;

			// Acos cannot tell left from right, so the sign is flipped for targets left of the
			// arrow.
			if (target.position.x < arrow.position.x) {
				angle *= -1;
			}

			arrow.transform.rotation = Quaternion.AngleAxis(angle,Vector3.back);

			Vector3 exactPosition = target.position;

			// For example, a target 10 units above the source with a distance of 2 puts the arrow
			// 8 units above the source.
			arrow.transform.position = (exactPosition - (diff.normalized * arrowToTargetDistance));
		}

		/// <summary>
		/// Fades the sprite's alpha from 1 to 0 over fadeOutTime and keeps its RGB. With muteSound,
		/// it also lowers every AudioSource that was in the scene when the fade started. It ends at
		/// once if go has no SpriteRenderer.
		/// </summary>
		public static IEnumerator FadeOutSpriteRender(GameObject go, float fadeOutTime, bool muteSound)
		{
			var startTime = Time.time;
			var progress = 0f;
			var target = go.GetComponent<SpriteRenderer> ();
			if (target == null)  yield break;
			AudioSource[] sources = UnityEngine.Object.FindObjectsOfType(typeof(AudioSource)) as AudioSource[];

			yield return null;
			while( progress <= 1 )
			{
				// On the last pass progress can exceed 1, and since Mathf.Lerp clamps its t, the
				// alpha still ends at 0.
				progress = (Time.time - startTime) / fadeOutTime;
				target.color = new Color(target.color.r, target.color.g, target.color.b,Mathf.Lerp(1, 0, progress));

				if(muteSound)
				{
					foreach(AudioSource source in sources)
					{
						// Each step lerps from the current volume rather than a fixed start, so
						// volume falls faster than linearly and reaches 0 once progress hits 1.
						source.volume = Mathf.Lerp(source.volume, 0, progress);
					}
				}
				yield return null;
			}
			target.color = new Color(target.color.r, target.color.g, target.color.b,Mathf.Lerp(1, 0, progress));
			yield break;
		}

		/// <summary>
		/// Same fade, with audio left untouched.
		/// </summary>
		public static IEnumerator FadeOutSpriteRender(GameObject go, float fadeOutTime)
		{
			return FadeOutSpriteRender (go, fadeOutTime, false);

		}

		/// <summary>
		/// Raises the sprite's alpha from 0 to 1; unlike the fade-out, it changes the alpha on its
		/// first run without waiting a frame.
		/// </summary>
		public static IEnumerator FadeInSpriteRender(GameObject go, float fadeInTime)
		{
			var startTime = Time.time;
			var progress = 0f;
			var target = go.GetComponent<SpriteRenderer> ();
			if (target == null)  yield break;
			while( progress <= 1 )
			{
				progress = (Time.time - startTime) / fadeInTime;
				target.color = new Color(target.color.r, target.color.g, target.color.b,Mathf.Lerp(0, 1, progress));
				yield return null;
			}
			target.color = new Color(target.color.r, target.color.g, target.color.b,Mathf.Lerp(0, 1, progress));
			yield break;
		}

		/// <summary>
		/// Raises a UI image's alpha from 0 to 1, and with muteSound it fades the AudioSources
		/// under the scene's HeroController. The HeroController lookup runs whether or not
		/// muteSound is set.
		/// </summary>
		public static IEnumerator FadeInImage(Image img, float fadeInTime, bool muteSound)
		{
			float startTime = Time.time;
			float progress = 0f;
			Image target = img;
			if (target == null)  yield break;
			HeroController controller = (HeroController)UnityEngine.Object.FindObjectOfType(typeof(HeroController));
			AudioSource[] sources = controller.GetComponentsInChildren<AudioSource>();
			yield return null;
			while( progress <= 1 )
			{
				progress = (Time.time - startTime) / fadeInTime;
				target.color = new Color(target.color.r, target.color.g, target.color.b,Mathf.Lerp(0, 1, progress));

				if(muteSound)
				{
					foreach(AudioSource source in sources)
					{
						source.volume = Mathf.Lerp(source.volume, 0, progress);
					}
				}
				yield return null;
			}
			target.color = new Color(target.color.r, target.color.g, target.color.b, Mathf.Lerp(0, 1, progress));
		}

		public static IEnumerator FadeInImage(Image img, float fadeInTime)
		{
			return FadeInImage (img, fadeInTime, false);
		}

		/// <summary>
		/// Lowers a UI image's alpha from 1 to 0 over fadeOutTime and keeps its RGB.
		/// </summary>
		public static IEnumerator FadeOutImage(Image img, float fadeOutTime)
		{
			float startTime = Time.time;
			float progress = 0f;
			Image target = img;
			if (target == null)  yield break;
			while( progress <= 1 )
			{
				progress = (Time.time - startTime) / fadeOutTime;
				target.color = new Color(target.color.r, target.color.g, target.color.b, Mathf.Lerp(1, 0, progress));
				yield return null;
			}
			target.color = new Color(target.color.r, target.color.g, target.color.b, Mathf.Lerp(1, 0, progress));
		}

		/// <summary>
		/// Fades volume from 1 to 0 whatever the starting volume, and then sets it to exactly 0.
		/// </summary>
		public static IEnumerator FadeOutMusic(AudioSource musicSource, float fadeOutTime)
		{
			if(musicSource == null) yield break;
			var startTime = Time.time;
			float progress = 0f;
			while( progress <= 1 )
			{
				progress = (Time.time - startTime) / fadeOutTime;
				musicSource.volume = Mathf.Lerp(1, 0, progress);
				yield return null;
			}
			musicSource.volume = 0;
		}

		/// <summary>
		/// Same as the overload above, but the fade starts from maxVol instead of 1.
		/// </summary>
		public static IEnumerator FadeOutMusic(AudioSource musicSource, float maxVol, float fadeOutTime)
		{
			if(musicSource == null) yield break;
			var startTime = Time.time;
			float progress = 0f;
			while( progress <= 1 )
			{
				progress = (Time.time - startTime) / fadeOutTime;
				musicSource.volume = Mathf.Lerp(maxVol, 0, progress);
				yield return null;
			}
			musicSource.volume = 0;
		}

		/// <summary>
		/// Raises volume from 0 to 1 and then sets it to exactly 1; the volume jumps to 0 on the
		/// first frame.
		/// </summary>
		public static IEnumerator FadeInMusic(AudioSource musicSource, float fadeInTime)
		{
			if(musicSource == null) yield break;
			var startTime = Time.time;
			float progress = 0f;
			while( progress <= 1 )
			{
				progress = (Time.time - startTime) / fadeInTime;
				musicSource.volume = Mathf.Lerp(0, 1, progress);
				yield return null;
			}
			musicSource.volume = 1;
		}

		/// <summary>
		/// Same as the overload above, but the fade ends at maxVol.
		/// </summary>
		public static IEnumerator FadeInMusic(AudioSource musicSource, float maxVol, float fadeInTime)
		{
			if(musicSource == null) yield break;
			var startTime = Time.time;
			float progress = 0f;
			while( progress <= 1 )
			{
				progress = (Time.time - startTime) / fadeInTime;
				musicSource.volume = Mathf.Lerp(0, maxVol, progress);
				yield return null;
			}
			musicSource.volume = maxVol;
		}

		/// <summary>
		/// Calls callback once after time seconds of scaled game time.
		/// </summary>
		public static IEnumerator WaitThenCallback(float time, Action callback)
		{
			yield return new WaitForSeconds (time);
			callback ();
		}

		/// <summary>
		/// v is scaled by its own length, so the drawn ray is the square of v's length; for
		/// example, a v of length 2 draws a ray 4 units long.
		/// </summary>
		public static void DebugRay(Vector3 origin, Vector3 v, Color c)
		{
			Debug.DrawRay (origin, v * v.magnitude, c);
		}

		/// <summary>
		/// For example, (3,4,0) with max 2 gives (1.2,1.6,0); vectors no longer than max come back
		/// unchanged.
		/// </summary>
		public static Vector3 ClampMagnitude(Vector3 v, float max) {
			if (v.magnitude > max) {
				return v.normalized * max;
			}
			return v;
		}

		/// <summary>
		/// Turns go one step toward facing nextPos with its +x axis; a larger rotateDamping turns
		/// faster, and this is meant to be called every frame.
		/// </summary>
		public static void SlerpLookAt2D(GameObject go, Vector3 nextPos, float rotateDamping)
		{
			Vector3 diff = nextPos - go.transform.position;
			float angle = Mathf.Atan2(diff.y,diff.x) * Mathf.Rad2Deg;
			Quaternion qTo = Quaternion.AngleAxis(angle,Vector3.forward);
			go.transform.rotation = Quaternion.Slerp(go.transform.rotation, qTo, Time.deltaTime * rotateDamping);
		}
		/// <summary>
		/// Sets the slider's range and value, then moves it to the screen point height world units
		/// above the actor.
		/// </summary>
		public static void SetActorHPBarValues(UnityEngine.UI.Slider hpSlider, Vector3 actorPos, float actorHealth, float actorMaxHealth, float height)
		{
			if (hpSlider.maxValue != Mathf.RoundToInt (actorMaxHealth)) {
				hpSlider.maxValue = actorMaxHealth;
			}
			hpSlider.value = actorHealth;
			hpSlider.gameObject.transform.position = Camera.main.WorldToScreenPoint (actorPos + new Vector3 (0.0f, height, 0.0f));
		}

		/// <summary>
		/// Calls SetActive only when the state would change.
		/// </summary>
		public static void ShowObject(GameObject go, bool show)
		{
			if (go.activeSelf != show) {
				go.SetActive (show);
			}
		}

		/// <summary>
		/// Sets img and every child Image to startAlpha, then cross-fades them and every child Text
		/// to endAlpha over fadeTime; each Text starts from its current alpha.
		/// </summary>
		public static void CrossFadeAlphaImages(Image img, float startAlpha, float endAlpha, float fadeTime)
		{
			Image[] images = img.GetComponentsInChildren<Image>();
			Text[]  texts =	 img.GetComponentsInChildren<Text>();
			foreach (var tmp in images) {
				tmp.GetComponent<CanvasRenderer>().SetAlpha(startAlpha);
			}
			foreach (var tmp in images) {
				tmp.CrossFadeAlpha(endAlpha, fadeTime, false);
			}
			foreach (var tmp in texts) {
				tmp.CrossFadeAlpha(endAlpha, fadeTime, false);
			}
		}

		/// <summary>
		/// Sets the alpha at once on img and on all child Images and Texts.
		/// </summary>
		public static void SetAlphaImages(Image img, float Alpha)
		{
			Image[] images = img.GetComponentsInChildren<Image>();
			Text[]  texts =	 img.GetComponentsInChildren<Text>();

			foreach (var tmp in images) {
				tmp.GetComponent<CanvasRenderer>().SetAlpha(Alpha);
			}
			foreach (var tmp in texts) {
				tmp.GetComponent<CanvasRenderer>().SetAlpha(Alpha);
			}
		}

		/// <summary>
		/// Gives a signed angle in degrees; for example, dirA along x and dirB along y around the z
		/// axis give +90, because their cross product points along +z.
		/// </summary>
		public static float AngleAroundAxis (Vector3 dirA, Vector3 dirB, Vector3 axis) {
			// Project A and B onto the plane orthogonal target axis
			dirA = dirA - Vector3.Project (dirA, axis);
			dirB = dirB - Vector3.Project (dirB, axis);

			float angle = Vector3.Angle (dirA, dirB);
			return angle * (Vector3.Dot(axis, Vector3.Cross (dirA, dirB)) < 0 ? -1 : 1);

		}

	}
}
