using UnityEngine;

public class DoorTriggerScript : MonoBehaviour
{
	//  keep track on the parent object that is holding it
	private bool alive						=	false;	//	this object's life time
	private RoomScript parentRoomScript     =   null;

	// Update is called once per frame
	void Update ()
	{
		if (alive)  //  if alive
		{
			//  rotate this object
			transform.Rotate(new Vector3(1, 1, 0.25f) * Time.deltaTime * 100.0f);
			
			if (transform.position.y < Manager.instance.gameManager.getDeactivateLimit())
			{
				Deactivate();
			}
		}
	}

	public void Activate(RoomScript _roomScript)
	{
		parentRoomScript    =   _roomScript;
		
		alive           =   true;
	}
	
	public void Deactivate()
	{
		alive             =   false;

		transform.parent	=	null;

		//  return myself to my pool holder
		Manager.instance.poolManager.returnDoorTrigger(gameObject);
	}

	private void OnTriggerEnter(Collider other)
	{
		//  if the ball entered this trigger
		if (other.gameObject.layer == 12 && parentRoomScript != null)
		{
			//  report back to parent script that we just entered
			parentRoomScript.PlayerTouchedDoorTrigger(transform.position);

			//  spawn a particle fx
			GameObject fx	=	Manager.instance.poolManager.getFxDoorTrigger();
			fx.transform.position		=	transform.position;

			Deactivate();
		}
	}
}
