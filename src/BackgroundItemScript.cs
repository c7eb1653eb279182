using UnityEngine;

public class BackgroundItemScript : MonoBehaviour
{
	private bool animationStarted	=	false;

	public void Activate()
	{
		animationStarted	=	false;
		
		if (LeanTween.isTweening(gameObject))
		{
			LeanTween.cancel(gameObject);
		}
	}
	
	public void Deactivate()
	{
		animationStarted	=	false;
		
		if (LeanTween.isTweening(gameObject))
		{
			LeanTween.cancel(gameObject);
		}

		transform.parent    =   null;

		//  return to pool of holding
		Manager.instance.poolManager.returnBackgroundItem1(gameObject);
	}

	void OnBecameVisible()
	{
		//  animate when it is seen the first time
		if (!animationStarted)
		{
			animationStarted	=	true;

			LeanTween.moveLocalY(gameObject, UnityEngine.Random.Range(Manager.instance.gameManager.getBackgroundLimitYMin(), Manager.instance.gameManager.getBackgroundLimitYMax()), UnityEngine.Random.Range(1.0f, 2.0f)).setEase(LeanTweenType.easeOutBounce).setRepeat(-1).setLoopPingPong();
		}
		else //  else keep resuming the existing tween
		{
			LeanTween.resume(gameObject);
		}
	}

	void OnBecameInvisible()
	{
		//  if animation is on going, pause it
		if (animationStarted)
		{
			LeanTween.pause(gameObject);
		}
		else if (!animationStarted)	//  if animation has not start
		{
			animationStarted	=	false;
			
			if (LeanTween.isTweening(gameObject))
			{
				LeanTween.cancel(gameObject);
			}
		}
	}
}
