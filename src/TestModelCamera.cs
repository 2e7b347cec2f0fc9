/*
 * Drives a camera that follows, orbits and zooms around a target. ManualStart caches the transform
 * and starts the input loop. SetPosition then places the camera at an offset from the target, aims
 * it, and starts a coroutine that moves the camera by however far the target moves each frame. The
 * input loop zooms along the camera's own forward axis with the Z and X keys or a two-finger
 * pinch, and rotates around the tracked target position with a one-finger drag. ManualStart must
 * run before SetPosition, because SetPosition writes through the cached transform.
 */
using UnityEngine;
using System.Collections;

public class TestModelCamera : MonoBehaviour 
{
	/// <summary>
	/// Offset added to the target's position in SetPosition to place the camera.
	/// </summary>
	public Vector3 monsterZoominDistance;
	/// <summary>
	/// Upper limit for currentZoomOutDistance. The check comes before each step, so the value can
	/// pass this limit or zero by one frame's step.
	/// </summary>
	public float monsterZoomoutDistance;
	public float zoomSpeed;
	/// <summary>
	/// Degrees of orbit per pixel of drag; with 0.2, a 50-pixel drag turns 10 degrees.
	/// </summary>
	public float weightRotation = 0.2f;
	public float currentZoomOutDistance{get;set;}
	public Transform targetMonster{get;set;}
	
	private Transform _myTransform;
	/// <summary>
	/// Last sampled target position. It is both the reference for following the target and the
	/// pivot for orbiting.
	/// </summary>
	private Vector3 _targetPosition;
	
	
	/// <summary>
	/// Mannual Start Method for Testing Model Manager
	/// </summary>
	public void ManualStart()
	{
		_myTransform = transform;
		
		// Current Zoom out Distance
		currentZoomOutDistance = 0;
		
		// Checking Touch And Key Command
		StartCoroutine(CheckTouchRespond());
		
	}
	
	private IEnumerator UpdatePosition()
	{
		currentZoomOutDistance = 0;
		// Samples the target only after the current frame has finished.
		yield return new WaitForEndOfFrame();
		_targetPosition = targetMonster.position;
		while(true)
		{
			// Only x and y are compared, so a target that moves only along z is not followed.
			if(_targetPosition.x != targetMonster.position.x|| _targetPosition.y != targetMonster.position.y)
			{
				// Moves the camera by the target's change rather than snapping it to the target,
				// so orbit and zoom offsets are kept.
				Vector3 newPosition = (targetMonster.position - _targetPosition);
				_myTransform.position += newPosition;
				_targetPosition = targetMonster.position;			
			}
			
			yield return null;
		}
	}
	
	public void SetPosition(Transform targetTransform)
	{		
		targetMonster = targetTransform;
		
		Vector3 newPosition = targetMonster.position;
		
		newPosition.x += monsterZoominDistance.x;
		newPosition.y += monsterZoominDistance.y;
		newPosition.z += monsterZoominDistance.z;
		
		_myTransform.position = newPosition;
		_myTransform.LookAt(targetTransform);
		
		StartCoroutine(UpdatePosition());
		
	}
	
	private IEnumerator CheckTouchRespond()
	{
		Vector3 tempTouchPosition1 = Vector3.zero;
    	Vector3 tempTouchPosition2 = Vector3.zero;
		
		while(true)
		{
			// Keyboard zoom
			if(Input.GetKey(KeyCode.Z) && currentZoomOutDistance > 0)
			{
				// Scaling by deltaTime makes zoomSpeed units per second. At 60 fps with zoomSpeed
				// 6, each frame moves 0.1.
				_myTransform.Translate(Vector3.forward * zoomSpeed * Time.deltaTime,Space.Self);
				currentZoomOutDistance -= zoomSpeed * Time.deltaTime;
				
			}
			if(Input.GetKey(KeyCode.X) && currentZoomOutDistance < monsterZoomoutDistance)
			{
				_myTransform.Translate(Vector3.back * zoomSpeed * Time.deltaTime,Space.Self);
				
				currentZoomOutDistance += zoomSpeed * Time.deltaTime;
			}
			// On Touch Screen Devices
			if(CustomTouchHandle.IsTouchScreen)
			{
				if(CustomTouchHandle.TouchCount == 1 && CustomTouchHandle.GetTouch(0).phase == TouchPhase.Moved)
				{
					
					// One Finger Touch , move left or right / Up and Down
					Vector2 deltaPos = CustomTouchHandle.GetTouch(0).deltaPosition;
					
					// The dominant drag axis picks the rotation. When both magnitudes are equal,
					// neither branch runs and nothing rotates.
					if(Mathf.Abs(deltaPos.x) > Mathf.Abs(deltaPos.y))
					{
						_myTransform.RotateAround(_targetPosition, Vector3.up, deltaPos.x * weightRotation);
						
					}
					if(Mathf.Abs(deltaPos.y) > Mathf.Abs(deltaPos.x))
					{						
						// Rotating about the camera's negative right axis tilts it up or down
						// around the pivot.
						_myTransform.RotateAround(_targetPosition, -transform.right, deltaPos.y * weightRotation);
					}
						
					
				}
				
				if(CustomTouchHandle.TouchCount == 2)
				{
					tempTouchPosition1 = CustomTouchHandle.GetTouch(0).position;
                    tempTouchPosition2 = CustomTouchHandle.GetTouch(1).position;
					
					// Stays in this pinch loop, one frame per pass, until a finger stops moving or
					// the touch count changes. Keys and one-finger drags are not handled
					// meanwhile.
					while( CustomTouchHandle.TouchCount == 2 )
					{
						if (CustomTouchHandle.GetTouch(0).phase != TouchPhase.Moved
						    || CustomTouchHandle.GetTouch(1).phase != TouchPhase.Moved) 
							break;
						
						// If last frame's finger spacing is larger than the current one, the
						// fingers are closing and the camera backs out. Squared distances give the
						// same ordering without square roots.
						if(Vector3.SqrMagnitude(tempTouchPosition1 - tempTouchPosition2) > 
						  		Vector3.SqrMagnitude((CustomTouchHandle.GetTouch(0).position - CustomTouchHandle.GetTouch(1).position))
							&& currentZoomOutDistance <  monsterZoomoutDistance)							
						{
							_myTransform.Translate(Vector3.back * zoomSpeed * Time.deltaTime,Space.Self);
							
							currentZoomOutDistance += zoomSpeed * Time.deltaTime;
						}
						
						if(Vector3.SqrMagnitude(tempTouchPosition1 - tempTouchPosition2) < 
						  		Vector3.SqrMagnitude((CustomTouchHandle.GetTouch(0).position - CustomTouchHandle.GetTouch(1).position))
							&& currentZoomOutDistance >  0)
						{
							_myTransform.Translate(Vector3.forward * zoomSpeed * Time.deltaTime,Space.Self);
							currentZoomOutDistance -= zoomSpeed * Time.deltaTime;
						}
						
						// Stores this frame's positions for the next frame's comparison.
						tempTouchPosition1 = CustomTouchHandle.GetTouch(0).position;
                        tempTouchPosition2 = CustomTouchHandle.GetTouch(1).position;
						yield return null;
					}
					
					
					
				}

				
			}
			yield return null;
		}
	}
}
