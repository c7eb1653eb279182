using UnityEngine;

public class BallScript : MonoBehaviour
{
	public bool onFloor				=	false;		//  check if the ball is on the floor
	public bool hitWall				=	false;		//  check if the ball hit the wall; only for game mode 2

	public int collisionCount		=   0;			//	count how many are collided

	private int gameMode            =   1;          //  keep track on what game mode the player is in

	//  ball touched floor
	public delegate void HitObject(Vector3 _position, float _magnitude);
	public static event HitObject OnHitObject;

	//  subscribe to events
	void OnEnable()
	{
		UIManager.OnGameStarted += OnGameStarted;
		UIManager.OnGameModeChanged += OnGameModeChanged;
	}

	// unsubscribe from events
	void OnDisable()
	{
		UIManager.OnGameStarted -= OnGameStarted;
		UIManager.OnGameModeChanged -= OnGameModeChanged;
	}

	void OnGameModeChanged(int _mode)
	{
		gameMode    =   _mode;
	}

	void OnGameStarted()
	{
		collisionCount	=	0;
		onFloor			=	hitWall		=	false;
	}

	void OnCollisionEnter(Collision other)
	{
		// if the ball collided with the floor
		if (other.gameObject.layer == 11)
		{
			float vel	=	other.relativeVelocity.sqrMagnitude;

			//  check if the ball hitting hard enough to play fx and audio
			if (vel >= 40.0f && OnHitObject != null)
			{
				OnHitObject(other.transform.position, vel);
			}

			collisionCount++;
			onFloor	=	true;
		}
		else if (other.gameObject.layer == 13)	//	if blocker is a wall
		{
			float vel	=	other.relativeVelocity.sqrMagnitude;

			//  check if the ball hitting hard enough to play fx and audio
			if (vel >= 1.0f && OnHitObject != null)
			{
				OnHitObject(other.transform.position, vel);
			}

			//  used for the walking mode
			//  check if the ball hit a wall
			if (gameMode == 2)
			{
				hitWall    =    true;
			}
		}
	}

	void OnCollisionExit(Collision other)
	{
		// if the ball left the floor
		if (other.gameObject.layer == 11)
		{
			collisionCount--;
			if (collisionCount <= 0)
			{
				onFloor	=	false;
			}
		}
	}
}
