/*
 * Finds an empty car the hero can enter and shows a HUD message with an arrow over it, or over the
 * hero's own car once it has stopped inside one. Start hides the hint, waits for GameManager to
 * finish initialising, then loops forever. Each pass runs a cheap centre-distance search over all
 * EmptyCar objects and confirms a hit with a raycast search at a shorter interval. The coroutine
 * writes _car and hides the hint when nothing is found. Update reads _car every frame, sets
 * rotation and calls DrawHint and ShowHint.
 */
using UnityEngine;
using System.Collections;

namespace RenleTra
{
	public class EmptyCarHint : MonoBehaviour
	{
		public enum Rotation { Up, Down }

		public string hintText;

		public GameObject hintArrow;
		public float hintPanelY = 1.0f;
		public float hintArrowY = 1.0f;

		public string tagetTagName = "EmptyCar";
		
		[HideInInspector]
		public Rotation rotation = Rotation.Down;

		public LayerMask emptyCarLayerMask;

		public float detailDist = 3.0f;
		public float normalTimeSpace = 0.5f;
		public float detailTimeSpace = 0.1f; //детальный просмотер дистанции
		public float appearDist = 2.0f;

		private HeroController hero;

		private GameObject _car;
		private Transform _herotr;

		private float _distNearCar;

		private bool _detailSearch;

		public GameObject NearestCar
		{
			get
			{
				return _car;
			}
		}

		/// <summary>
		/// Measures the distance along a ray to the car's collider rather than to its centre. Only
		/// a car whose collider lies within appearDist wins.
		/// </summary>
		private GameObject FindDetailNearestEmptyCar()
		{
			EmptyCar[] cars = Object.FindObjectsOfType<EmptyCar>();

			GameObject nc = null;
			float ncDistance = float.PositiveInfinity;

			Vector3 position = hero.transform.position;

			foreach (EmptyCar c in cars)
			{
				if (!EmptyCar.IsCheckLevel(c.levelAppearence))
					continue;

				Vector3 vpoint = c.transform.position - position;
				if (vpoint.magnitude > detailDist)
					continue;

				// The ray is one unit longer than the centre distance, so it can reach every part
				// of the collider. Only colliders on emptyCarLayerMask are hit.
				RaycastHit2D[] hit = Physics2D.RaycastAll(position, vpoint, vpoint.magnitude + 1.0f, emptyCarLayerMask);
				
				float curDist = -1;
				foreach (RaycastHit2D h in hit)
				{
					if (h.collider == c.collider2D)
					{
						curDist = h.distance;
						break;
					}
				}

				
				// A car whose own collider is not among the hits is logged and skipped.
				if (curDist < 0)
				{
					Debug.LogWarning(curDist + " curDist cannt found for " + c.name + " dist " +vpoint.magnitude, c);
					continue;
				}

				if (curDist < appearDist && curDist < ncDistance)
				{
					nc = c.gameObject;
					ncDistance = curDist;
				}
			}

			return nc;
		}
		
		/// <summary>
		/// Compares squared distances, so ncDistance holds squared values. With appearDist 2 the
		/// limit is 4, and a car 1.5 away (2.25) qualifies.
		/// </summary>
		private GameObject FindFastNearestEmptyCar()
		{
			EmptyCar[] cars = Object.FindObjectsOfType<EmptyCar>();

			GameObject nc = null;
			float ncDistance = float.PositiveInfinity;

			Vector3 position = hero.transform.position;

			foreach (EmptyCar c in cars)
			{
				if (!EmptyCar.IsCheckLevel(c.levelAppearence))
					continue;

				Vector3 vpoint = c.transform.position - position;
				if (vpoint.magnitude > detailDist)
					continue;

				float curDist = vpoint.sqrMagnitude;
				
				if (curDist < appearDist*appearDist && curDist < ncDistance)
				{
					nc = c.gameObject;
					ncDistance = curDist;
				}
			}

			return nc;
		}

		public void DrawHint(GameObject car)
		{
	        GameManager.instance.hud.SetMsgText(Singleton<GameSettings>.Instance.local.hintPressSpace);

			hintArrow.transform.position = (car.transform.position + Vector3.up * hintArrowY);
			// Up turns the arrow 180 degrees about z to point at the hero's car from above. Down
			// leaves it unrotated.
			if (rotation == Rotation.Up)
			{
				hintArrow.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 180));
			}
			else
			{
				hintArrow.transform.localRotation = Quaternion.Euler(Vector2.zero);
			}

			Vector3 pos = (car.transform.position + Vector3.up*hintPanelY);

	        GameManager.instance.hud.SetMsgPos(Camera.main.WorldToScreenPoint(pos));
		}

		void SetCar(GameObject car)
		{
		}

		public void ShowHint(bool show)
		{
			// Hiding an already hidden hint returns early, because the HUD message is also driven
			// by other code such as HeroPopup.
			if (!show && !hintArrow.gameObject.activeSelf)
				return;
			
	        GameManager.instance.hud.ShowMsg(show);
			CommonFuncs.ShowObject(hintArrow, show);
		
		}

	    IEnumerator WaitGameManager()
	    {
	        while (!GameManager.instance.Inited)
	        {
	            yield return new WaitForSeconds(0.05f);
	        }
	    }

		IEnumerator Start()
		{
			ShowHint(false);

	        yield return StartCoroutine(WaitGameManager());

			hero = GameManager.instance.GetHeroController();
			_herotr = hero.transform;

			_detailSearch = false;

			float timeSpace = normalTimeSpace;

			while (true)
			{
				if (!_detailSearch)
				{
					timeSpace = normalTimeSpace;
				}


				if (hero != null && !hero.IsInCar)
				{
					_car = FindFastNearestEmptyCar();

					if (_car == null)
					{
						ShowHint(false);
					}
					else
					{
						// The fast search only returns cars within detailDist, so this test holds
						// whenever a car was found. The raycast search then replaces _car.
						_distNearCar = (_car.transform.position - _herotr.position).magnitude;

						_detailSearch = (_distNearCar <= detailDist);

						if (_detailSearch)
						{
							_car = FindDetailNearestEmptyCar();
							if (_car == null)
							{
								ShowHint(false);
							}

							timeSpace = detailTimeSpace;
						}

						SetCar(_car);
					}
				}
				else
				{
					_car = null;
				}
					

				yield return new WaitForSeconds(timeSpace);

			}
		}

		private bool firstInCar = true; // разрешает отображение стрелочки на машине

		void Update()
		{
			if (hero == null)
				return;

			if (hero.IsInCar)
			{ //over car
				// firstInCar is cleared only after the car has gone faster than 1. The arrow over
				// the hero's car therefore appears only once the car has moved and then nearly
				// stopped, not right after entering.
				if (hero.rigidbody2D.velocity.magnitude < 0.1f && !firstInCar)
				{
					rotation = Rotation.Up;
					DrawHint(hero.gameObject);
					ShowHint(true);
				}
				else
				{
					if (hero.rigidbody2D.velocity.magnitude > 1.0f)
					{
						firstInCar = false;
					}
					_car = null;
					ShowHint(false);
				}

			}
			else
			{ //not on car

				// When _car is null nothing is drawn here. Hiding is left to the search coroutine.
				firstInCar = true;

				if (_car != null)
				{
					rotation = Rotation.Down;
					DrawHint(_car);
					ShowHint(true);
				}
			}
		}
	}
}
