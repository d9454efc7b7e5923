using UnityEngine;

namespace RenleTra
{ 
	/// <summary>
	/// Camera in origin way moves by hero's shot direction. 
	/// </summary>
	public class AimCamera : MonoBehaviour 
	{
		public float inRadius;									// Radius of weapon's concentration
		public float outRadius;									// Maximum camera offset by shot's direction
		public float moveSpeed;	
		private GameObject	hero;									// Hero link
		private Vector3		_aimPos;								// Camera aim position		
		private bool		_canUpdate;								// Flags whether camera can update
		private bool		_setHeroPos;							// Flags whether hero start position is set
		private Transform	_tr;									// Camera transform

		void Awake()
		{
			_tr = transform;			
		}

		/// <summary>
		/// Returns a squared distance, so callers compare it with squared radii.
		/// </summary>
		private float HeroDist() 
		{
			return (_aimPos - hero.transform.position).sqrMagnitude;
		}

		// Camera move towards direction
		private void MoveToDir(Vector3 dir)
		{
			Vector3 newPos = _tr.position;
			dir.z = 0;
			Vector3 newDir = dir.normalized;
			
			// Without the z gap, the camera moves at a constant moveSpeed units per second in x/y,
			// whatever the distance.
			newPos += newDir * moveSpeed * Time.deltaTime;
			newPos.z =  _tr.position.z;
			
			_tr.position = newPos;
		}

		// Camera move towards hero 
		private void MoveToHero()
		{
			Vector3 dirToHero = hero.transform.position - _tr.position;	
			MoveToDir(dirToHero);
		}

		// Camera move towards crosshair 
		private void MoveToAim()
		{
			Vector3 dirToAim = _aimPos - _tr.position;
			MoveToDir(dirToAim);
		}

		// Set camera position
		private void SetCameraPosition(float fPosX, float fPosY)
		{
			_tr.position = new Vector3(fPosX, fPosY, _tr.position.z);	
		}
		
		private void OnSetHeroPos()
		{
			_setHeroPos = true;
		}

		// Setting camera position on hero
		private System.Collections.IEnumerator Start()
		{	
			_setHeroPos = false;
			_canUpdate = false;
			// This assigns rather than adds, replacing any earlier handler on the event.
			GameEvents.onSetHeroStartPosition = () =>
			{
				this.OnSetHeroPos();
			};
			
			// Polls every 0.1 s, so the snap to the hero can lag by up to that long.
			while(!_setHeroPos)
			{
				yield return new WaitForSeconds(0.1f);
			}
			
			hero = GameManager.instance.hero;
			SetCameraPosition(hero.transform.position.x, hero.transform.position.y);
			_canUpdate = true;
		}

		void Update()
		{
			if (!_canUpdate)
			{
				return;
			}
			
			// Aim position
			_aimPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			// z is zeroed so camera depth does not count in the distance to the hero.
			_aimPos.z = 0;

			// Squared distance from hero to aim position for more performance
			float distSqr = HeroDist();

			// When aim position near to hero - nothing to do
			if (distSqr < 1f)
			{
				return;
			}

			// Concentration zone around hero
			if (distSqr < inRadius * inRadius)
			{
				MoveToHero();
			}

			// Camera move ONLY within concentration and outer zones
			if (distSqr > inRadius * inRadius && distSqr < outRadius * outRadius) 
			{
				MoveToAim();
			}
		}
	}
}
