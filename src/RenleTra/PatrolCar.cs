/*
 * Drives a physics car around the points of a patrol route. On each FixedUpdate while running, it
 * moves on to the next target point when close, steers toward the target with a smoothed angular
 * velocity, and pushes forward. Init registers the car with the route and starts it at the nearest
 * point. StopCar halts the car until RunCar is called again.
 */
using UnityEngine;

namespace RenleTra
{
		public class PatrolCar : MonoBehaviour
		{
				[HideInInspector]
				public PatrolRoute patrolRoute;

				public float speed = 1;
				public float turnSpeed = 8.0f;
				public float smoothedDirectionSpeed = 3;

				int pointIndex = 0;
				/// <summary>
				/// Carries the steering direction across physics steps; it starts at zero, and a
				/// zero direction sets rotation to none.
				/// </summary>
				Vector3 smoothedDirection = Vector3.zero;

				public float pointRadius = 0.5f;
				public float nearRadius = 1.5f;
				/// <summary>
				/// pointRadius moves the car on to the next point. nearRadius slows the thrust near
				/// the target, and nearRadius2 slows it just after leaving the previous point.
				/// </summary>
				public float nearRadius2 = 0.1f;

				bool _run;
				bool _nearPoint;

				public PatrolCar() { }

				public void Init(PatrolRoute route)
				{
						_run = false;
						patrolRoute = route;
						patrolRoute.Register(gameObject);
						RunCar();

						pointIndex = patrolRoute.GetClosestPatrolPoint(transform.position);
				}

				void DoAddForce()
				{
						float k = 1f;
						if (_nearPoint) {
								// Thrust drops to a tenth near a point, e.g. speed 1 gives a force
								// of 0.1, so the car turns more than it moves forward.
								k = 0.1f;
						}
			
						rigidbody2D.AddForce(transform.up * speed * k);
				}

				void DoAngularVelocity(Vector3 targetPos)
				{
						var actualDirection = targetPos - transform.position;
						actualDirection.Normalize();

						// Slerp turns the heading a fraction of Time.deltaTime times
						// smoothedDirectionSpeed toward the target on each step, e.g. 0.02 x 3
						// gives 6 percent.
						smoothedDirection = Vector3.Slerp(smoothedDirection, actualDirection, Time.deltaTime * smoothedDirectionSpeed);

						var directionToGo = smoothedDirection;

						if (directionToGo == Vector3.zero) {
								rigidbody2D.angularVelocity = 0.0f;
						} else {
								float angle = CommonFuncs.AngleAroundAxis(transform.up, directionToGo, Vector3.forward);

								//1 на первом пути
								//1 на всех остальных
								rigidbody2D.angularVelocity = angle * turnSpeed * 1f;
						}
				}

				void CheckPoint()
				{
						//есть случаи, когда врагам нужно быстрее выходить на позицию firstEnterPos
						//в таком случае считаем, что когда объект рядом с точкой по nearRadius2, то меняем траекторию раньше.
						_nearPoint = false;

						if ((patrolRoute.patrolPoints[pointIndex].position - transform.position).magnitude < nearRadius) {
								_nearPoint = true;
						}

						if (!_nearPoint && pointIndex > 0) {
								if ((patrolRoute.patrolPoints[pointIndex - 1].position - transform.position).magnitude < nearRadius2) {
										_nearPoint = true;
								}
						}

						if ((patrolRoute.patrolPoints[pointIndex].position - transform.position).magnitude < pointRadius) {
								pointIndex++;
								// Wraps to 0, so the route loops instead of turning back.
								if (pointIndex >= patrolRoute.patrolPoints.Count) {
										pointIndex = 0;
								}

								Debug.Log("CheckPoint newPoint " + pointIndex);
						}
				}

				public void RunCar()
				{
						Debug.Log("RunCar");
						_run = true;
				}

				public void StopCar()
				{
						_run = false;
						rigidbody2D.velocity = Vector2.zero;
						rigidbody2D.angularVelocity = 0;
				}

				void FixedUpdate()
				{
						if (_run) {
								CheckPoint();
								DoAngularVelocity(patrolRoute.patrolPoints[pointIndex].position);
								DoAddForce();
						}
				}
		}
}
