using UnityEngine;

public class FxDoorTriggerScript : MonoBehaviour
{
	//  the particle system of this effect
	private ParticleSystem particles		=	null;

	void Awake()
	{
		particles			=	GetComponent<ParticleSystem>();
	}

	// Update is called once per frame
	void Update ()
	{
		//  once the particles have finished playing, return to the pool
		if (particles && !particles.IsAlive())
		{
			Manager.instance.poolManager.returnFxDoorTrigger(gameObject);
		}
	}
}
