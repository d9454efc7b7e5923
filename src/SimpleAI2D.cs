/*
 * Drives a 2D enemy toward the hero using the path search it inherits, keeping the waypoints in
 * Path. Update or FixedUpdate, chosen by smoothMoving, runs UpdateSearch, which re-runs FindPath
 * on a timer and then MoveAI, which steps toward Path[0] and drops waypoints that are reached.
 * OnEnable gets the hero through Init. On any enable except the first one after Awake, it starts
 * AfterSpawnMove, which heads straight at the hero and only then sets _canUpdate. UpdateSearch
 * does nothing until an AfterSpawnMove run has finished.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SimpleAI2D : Pathfinding2D {
	
	#region Search


	public Transform Player;
	[Header("Search")]
	public float SearchPerSecond = 1;
	public float SearchDistance = 20;
	
	public float tempDistance;
	public float searchTimer;
	[Header("Private")]
	public bool search = true;
	public bool _canSearching = false;
	public bool CanSearching
	{
		get {
			return _canSearching;
		}
		set{
			_canSearching = value;
		}
	}
	#endregion
	#region Moving


	[Header("Moving")]
	public float Speed = 20;
	public bool smoothMoving = false;
	public bool smartMoving = true;
	public bool _canMoving = true;
	public float rotateDamping = 3;
	public float startBreakDist = 2.0f;
	public float stopDist = 0.2f;
	public float minDistToPoint = 0.2f;
	public float _curSpeed = 20;
	public float accelDuration = 1f;
	public float searchDamping = 1.0f;
	
	#endregion

	#region Additional
	[Header("Animation")]
	public Animator animator;
	#endregion


	#region AI_LOG
	Vector3 _stopPosition;
	public States curstate;
	public enum States {
		ENTER_AWAKE,
		ENTER_ENABLE,
		ENTER_DISABLE,
		ENTER_START,
		ENTER_AFTERSPAWN,
		EXIT_AFTERSPAWN,
		ENTER_SEARCH,
		BAD_SEARCH,
		GOOD_SEARCH,
		ENTER_STOP

	}
	public List<string> ai_log;
	private float logStartTime;



	#endregion

	void AddAiLog(string log){
	}


	private Enemy _enemy;
	private Vector3 _oldHeroPos;
	private Vector3 _oldSelfPos;
	
	void Awake(){
		logStartTime = Time.time;
		ai_log = new List<string>();
		curstate = States.ENTER_AWAKE;
		AddAiLog(curstate.ToString());
		_enemy = GetComponent<Enemy>();
		
		_oldSelfPos = transform.position;
	}
	
	public void EnableSearching(){
		Debug.Log("EnableSearching");
		CanSearching = true;
		
	}
	
	public void DisableSearching(){
		Debug.Log("DisableSearching");
		CanSearching = false;
	}
	
	private Vector3 _moveTarget;
	void Init(){
		_curSpeed = Speed;
		
		// A zero rate would make the search interval 1/(SearchPerSecond*searchDamping) a division
		// by zero.
		if (SearchPerSecond == 0)
			SearchPerSecond = 1;
		
		if (SearchDistance < 0)
			SearchDistance = 0;

        Player = RenleTra.GameManager.instance.hero.transform;

		_oldSelfPos = transform.position;
	}
	private bool _canUpdate = false;
	void Start () {
		curstate = States.ENTER_START;
		AddAiLog(curstate.ToString());

		_oldSelfPos = transform.position;
	}
	
	void CheckStop(){
		float len = Vector3.Distance(transform.position, Player.position);
		_canMoving = true;
		// Inside stopDist the speed becomes 0, but _canMoving stays true, so MoveTo is still
		// called and simply leaves the position unchanged.
		_curSpeed = len < stopDist ? 0 : Speed;
		
	}
	
	void AnimateMove(float sp) {
		_enemy.SetAnimSpeed(sp);
	}
	void SmartMove(){
		if (!smartMoving){
            AnimateMove(0);
			// Each call with smartMoving off stretches the search interval. With SearchPerSecond
			// 1, one call makes it 1/0.99 ≈ 1.01 s. A search that finds a path resets the damping
			// to 1.
			searchDamping = searchDamping*0.99f;
			return;
			
		}
		StartCoroutine(AfterSpawnMove(Player.transform.position, 1/(SearchPerSecond*searchDamping)));
	}
	
	void UpdateSearch() {
		if (!_canUpdate) return;
		
		if (Player){

            if (!CanSearching) {
                AnimateMove(0);
                if (smoothMoving) rigidbody2D.velocity = Vector2.zero;
                return;
            }

			tempDistance = Vector3.Distance(transform.position, Player.position);
			
			

            searchTimer += Time.deltaTime;
			search = false;
			// With SearchPerSecond 2 and damping 1, a search fires once searchTimer passes 0.5 s.
			if (searchTimer > 1 / (SearchPerSecond * searchDamping)){
				search = true;
				searchTimer = 0.0f;
			}
			
			if (search){
				// keep updating the path if it's in view or if there's no current path
				if (SearchDistance <= 0 || tempDistance < SearchDistance){

					

					// The current path is kept when the AI has moved more than 0.1 since the last
					// record, a path exists, and the hero has moved less than 0.1. Only the self
					// position is refreshed in that case.
					if (
						Vector3.Distance(_oldSelfPos, transform.position) > 0.1f &&
					    Path != null && Path.Count > 0
						    &&
						Vector3.Distance(_oldHeroPos, Player.position) < 0.1f
						    ){
						_oldSelfPos = transform.position;
						return;
					}
					
					FindPath(transform.position, Player.position);
					_oldHeroPos = Player.transform.position;
					_oldSelfPos = transform.position;
					curstate = States.ENTER_SEARCH;
					AddAiLog(curstate.ToString());
					if (this.Path.Count > 0){
						searchDamping = 1.0f;
						AddAiLog("Path.count1: " + Path.Count);
					}

				}
			}

		
			if (this.Path.Count > 0){


				if (this.curstate != States.GOOD_SEARCH){
					this.curstate = States.GOOD_SEARCH;
					AddAiLog(curstate.ToString());
					AddAiLog("Path.count2: " + Path.Count);
				}
				MoveAI ();
			} else {
				if (this.curstate != States.BAD_SEARCH){
					this.curstate = States.BAD_SEARCH;
					AddAiLog(curstate.ToString());
				}
				AnimateMove(0);
				if (smoothMoving) rigidbody2D.velocity = Vector2.zero;
				LookAt(Player.position);
			}
		} else {
			Debug.Log("No player set in the inspector!");
		}
		
	}
	
	void Update () {

		if (!smoothMoving){
			UpdateSearch();
		}
		
	}

    void FixedUpdate () {
		if (smoothMoving){
			UpdateSearch();
		} 
	}
	
	IEnumerator SearchTimer () {
		search = false;
		yield return new WaitForSeconds(1/SearchPerSecond);
		search = true;
	}


	void MoveAI(){
		// The +1 margin lets an AI just past SearchDistance keep following its existing path, even
		// though no new search starts there.
		if (SearchDistance <= 0 || tempDistance < SearchDistance+1 ){
			AnimateMove(1);
			// check if we've reached a waypoint
			if (Vector3.Distance( transform.position, Path[0]) < 0.3f || tempDistance < Vector3.Distance(Path[0], Player.position))
			{
				// delete the current waypoint from the list
				AddAiLog("RemoveAt0 Path.count: " + Path.Count + " " + curstate.ToString());
				// A waypoint is dropped when the AI is within 0.3 of it, or when the AI is already
				// nearer the hero than that waypoint is.
				Path.RemoveAt(0);
				_canSearching = true;
			}
			
			if (Path.Count < 1) return;

			// The AI keeps its own z, so 2D movement never shifts its depth.
			Vector3 nextPos = new Vector3(Path[0].x, Path[0].y, transform.position.z);
			CheckStop();
			if (_canMoving){
				MoveTo(nextPos);
				if (_enemy.IsItAttacking){
					LookAt(Player.position);
				} else {
					
					LookAt(Path[0]);
				}
			} else {
				LookAt(Player.position);
			}
			
		} else {
			AnimateMove(0);
			if (smoothMoving) rigidbody2D.velocity = Vector2.zero;
		}
	}
	
	
	public virtual void MoveTo(Vector3 target)
	{
		_moveTarget = target;
		if (smoothMoving){
			Vector3 dir = target - transform.position;
			dir.Normalize();
			// With smoothMoving this runs from FixedUpdate through the rigidbody. Otherwise the
			// transform moves _curSpeed*deltaTime per Update.
			rigidbody2D.velocity = dir * _curSpeed;
		} else {
			// MoveTowards stops at the target instead of overshooting when the step is longer than
			// the remaining distance.
			transform.position = Vector3.MoveTowards(transform.position,target,Time.deltaTime * _curSpeed);
		}
	
	}
	
	public IEnumerator AfterSpawnMove(Vector3 target, float maxTime)
	{
	

		curstate = States.ENTER_AFTERSPAWN;
		AddAiLog(curstate.ToString());
		// Switching off UpdateSearch keeps the search from overriding this direct approach while
		// it runs.
		_canUpdate = false;
		
		float time = 0;
		Vector3 dir = target - transform.position;
		dir.Normalize();

	 
		while(time < maxTime){

			time += Time.deltaTime;
			MoveTo(Player.position);
            LookAt(Player.position);
            AnimateMove(1);
			yield return new WaitForEndOfFrame();
		}
	
		_canUpdate = true;
		_canSearching = true;
		search = true;
		searchDamping = 1.0f;
		// A timer far above any interval forces a fresh path search on the next UpdateSearch.
		searchTimer = 100.0f;
		
		curstate = States.EXIT_AFTERSPAWN;

		_oldSelfPos = transform.position;
		AddAiLog(curstate.ToString());
	}
	
	void OnEnable(){
		
		// The state is still ENTER_AWAKE only on the first enable after Awake, before Start runs.
		// Later enables follow OnDisable, so they run the 3-second approach.
		bool isSpawn = (curstate == States.ENTER_AWAKE)? true : false;
		curstate = States.ENTER_ENABLE;
		AddAiLog(curstate.ToString());
		Init();
		if (isSpawn) return;

        StartCoroutine(AfterSpawnMove((Player).transform.position, 3));
	}
	void OnDisable(){
		curstate = States.ENTER_DISABLE;
		AddAiLog(curstate.ToString());
		// If the AI is disabled during AfterSpawnMove, _canUpdate stays false until the next
		// enable starts a new run.
		StopAllCoroutines();
	}

	public virtual void LookAt(Vector3 nextPos)
	{
		Vector3 dir = nextPos - transform.position;
		// Atan2 gives the heading in radians, converted here to degrees. For a direction of (0,1)
		// the angle is 90, rotated about z.
		float angle = Mathf.Atan2(dir.y, dir.x) * 180.0f/Mathf.PI;
		Quaternion rotation = Quaternion.AngleAxis(angle, Vector3.forward);
		// Slerp moves only part of the way each frame. With deltaTime 0.02 and damping 3, it turns
		// 6% of the remaining angle.
		transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime * rotateDamping);
	}
	
	public void OnDrawGizmos(){
		// Vector3.zero is read as "no move target yet", since MoveTo has never run.
		if (_moveTarget == Vector3.zero) return;
		Gizmos.color = Color.green;
		Gizmos.DrawLine (transform.position, _moveTarget);
	}
	
}
