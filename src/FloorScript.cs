using UnityEngine;

public class FloorScript : MonoBehaviour
{
	private Transform Parent;
	private RoomScript parentRoomScript;

	void Awake()
	{
		Parent			=	transform.parent;
		parentRoomScript =	Parent.GetComponent<RoomScript>();
	}

	void OnCollisionEnter(Collision other)
	{
		//  collided with the player
		if (other.gameObject.layer == 12 && parentRoomScript != null)
		{
			//  report back to parent script that we just entered
			parentRoomScript.PlayerEnteredRoom();
		}
	}
}
