/*
 * Moves a car along a patrol route by pathfinding between its points. FixedUpdate steps a small
 * state machine: after spawning it picks the nearest point, then drives toward the current point
 * and picks the next one once within patrolPointRadius. Driving uses the Path list from the
 * Pathfinding2D base. MoveToPosAndSearch reruns FindPath on a timer, steers at Path's first node,
 * and drops nodes as they are reached. Init needs a route before the first FixedUpdate, and
 * OnDestroy unregisters from that route.
 */
using UnityEngine;

namespace RenleTra{
	public class PatrolCarAI : Pathfinding2D{
		[HideInInspector] public PatrolRoute patrolRoute;

		enum AIStates
		{
			SPAWNED,
			GET_NEAREST_POINT,
			GET_NEXT_POINT,
			SEARCH_PATH,
			MOVE_TO_POINT,
			
			ATTACK,
			TEST_SEARCH,
			GOOD_PATH,
			BAD_PATH
		}

		AIStates _curState;

		int _nextPatrolPoint;

		// patrol data
		public float patrolPointRadius = 0.5f;
		int _patrolDirection = 1; // -1 or +1, used for pingpong disposition

		public float Speed = 2.0f;
		
		//объект плавно ворачивается
		public float rotateDamping = 3f;
		bool smoothMoving = true;

		/// <summary>
		/// Seconds since the last FindPath; setting it to 10 forces a search on the next step,
		/// because 10 exceeds both intervals.
		/// </summary>
		float _searchTime = 0;
		
		public PatrolCarAI(){}

		void SetState(AIStates st){
			_curState = st;
		}

		public void Init(PatrolRoute route)
		{
			patrolRoute = route;
			_searchTime = 0;
			patrolRoute.Register(gameObject);
			SetState(AIStates.SPAWNED);
		}

		void OnEnable(){}
		
		void OnDestroy()
		{
			patrolRoute.UnRegister(gameObject);
		}

		void FixedUpdate(){
			CheckState ();
		}

		void CheckState(){
			switch (_curState) {

			case AIStates.SPAWNED:
				SetState (AIStates.GET_NEAREST_POINT);
				break;

			case AIStates.GET_NEAREST_POINT:
				_nextPatrolPoint = patrolRoute.GetClosestPatrolPoint(transform.position);
				SetState (AIStates.MOVE_TO_POINT);
				break;

			case AIStates.GET_NEXT_POINT:
				GetNextPatrolPoint ();
				SetState (AIStates.MOVE_TO_POINT);
		
				break;

			case AIStates.MOVE_TO_POINT:
				MoveToNextPatrolPoint();
				break;
			}
		}

		bool SearchPath(Vector3 targetPos){
			FindPath(transform.position, targetPos);
			
			if(Path.Count <= 0){
				return false;
			}
		
			return true;
		}

		void MoveToPosAndSearch(Vector3 targetPos){
			
			_searchTime += Time.deltaTime;
			
			// A new search runs every 4 s normally and every 0.1 s while Path is empty.
			float interval = 4f;

			//checking path and find new way
			
			//if path is empty - search will too frequently... but our path mustn`t be empty any time
			if (Path == null || Path.Count == 0) {
				interval = 0.1f;
			}
			
			if (_searchTime > interval) {
				_searchTime = 0f;
				// When a search finds nothing, this returns before moving, so the car gets no new
				// force on this step.
				if (!SearchPath (targetPos)) {
					//path is null
					return;
				}
			}

			// Nodes closer than 0.2 are used up, so Path[0] stays the next node not yet reached.
			if (Path.Count > 0 && Vector3.Distance (transform.position, Path [0]) < 0.2f) {
				Path.RemoveAt (0);
			}

			if (Path.Count < 1) {
				// An emptied path forces a new search on the next step.
				_searchTime = 10f;
				return;
			}

			MoveToPos (new Vector3 (Path [0].x, Path [0].y, 0));
		}
		
		void MoveToNextPatrolPoint()
		{
			if (patrolRoute == null || patrolRoute.patrolPoints.Count == 0)
				return;

			Vector3 vectorToTarget = patrolRoute.patrolPoints[_nextPatrolPoint].position - transform.position;
			
			// Squared lengths avoid a square root; e.g. a radius of 0.5 is compared against 0.25.
			if (vectorToTarget.sqrMagnitude < patrolPointRadius * patrolPointRadius)
			{
				//достигли точки можно сразу обновлять путь
				
				_searchTime = 10f;
				
				SetState (AIStates.GET_NEXT_POINT);
				return;
			}

			if (vectorToTarget.sqrMagnitude > 1)
				vectorToTarget.Normalize();

			MoveToPosAndSearch (patrolRoute.patrolPoints [_nextPatrolPoint].position);
		}

		void GetNextPatrolPoint ()
		{
			//get the next point in the patrol route

			_nextPatrolPoint += _patrolDirection;

			// Stepping back past the first point turns the car around toward index 1.
			if (_nextPatrolPoint < 0) {
				_nextPatrolPoint = 1;
				_patrolDirection = 1;
			}

			// Past the last point, pingPong turns back to the second-to-last one, e.g. with 5
			// points the order runs 3, 4, 3, 2, 1, 0, 1; without pingPong the route loops to 0.
			if (_nextPatrolPoint >= patrolRoute.patrolPoints.Count) {
				if (patrolRoute.pingPong) {
					_patrolDirection = -1;
					_nextPatrolPoint = patrolRoute.patrolPoints.Count - 2;
				}
				else
					_nextPatrolPoint = 0;
			}
		}

		void MoveToPos(Vector3 targetPos)
		{
			MoveTo(targetPos);
		}
		
		void MoveToPoint() {
			
			if (patrolRoute == null || patrolRoute.patrolPoints.Count == 0)
				return;
			
			MoveToPos(patrolRoute.patrolPoints[_nextPatrolPoint].position);
		}
		
		public virtual void MoveTo(Vector3 target) {
			// With smoothMoving false, the transform is moved straight toward the target,
			// bypassing physics forces.
			if (smoothMoving)
			{
				// Atan2 gives the heading from the x axis; subtracting 90 makes it relative to the
				// car's up axis, and negative values are wrapped into 0 to 360.
				float angle = Mathf.Atan2(target.y - transform.position.y, target.x - transform.position.x) * Mathf.Rad2Deg - 90;
				
				if (angle < 0) {
					angle = 360 + angle;
				}
				
				// The shorter way round, so headings either side of 0/360 count as close.
				float angleQ = Mathf.Abs (Mathf.DeltaAngle (transform.eulerAngles.z, angle));
				
				Quaternion lookRotation = Quaternion.AngleAxis(angle, Vector3.forward);
				transform.rotation 		= Quaternion.Slerp(transform.rotation, lookRotation, Time.deltaTime * rotateDamping);
				
				float k = Speed;
				if(angleQ > 1){
					// Force shrinks as the heading error grows, e.g. Speed 2 at 20 degrees off
					// gives 0.1, so the car turns before it speeds away.
					k = Speed / angleQ;
				}
			
				rigidbody2D.AddForce(gameObject.transform.up * k);			
			}
			else
				this.transform.position = Vector3.MoveTowards(transform.position, target, Time.deltaTime * Speed);
		}
		
		public virtual void LookAt(Vector3 nextPos)
		{	
			Vector3 relativePos = nextPos - transform.position;
			// There is no -90 offset here, so this aims the x axis at the target rather than the
			// up axis.
			float angle = Mathf.Atan2 (relativePos.y, relativePos.x) * Mathf.Rad2Deg;
			Quaternion lookRotation = Quaternion.AngleAxis(angle, Vector3.forward);
			transform.rotation 		= Quaternion.Slerp(transform.rotation, lookRotation, Time.deltaTime * rotateDamping);
		}
		
		public void OnDrawGizmos () {
	
			Vector3 prev = Vector3.zero;

			// Draws the current path in the scene view as red segments between consecutive nodes.
			foreach (var node in Path) {

				if (prev != Vector3.zero) {
					Gizmos.color = Color.red;
					Gizmos.DrawLine(prev, node);
				}

				prev = node;
			}
		}	
	}
}
