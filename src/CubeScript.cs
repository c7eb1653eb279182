/*
 * Cubes move in a repeating loop while they are live and go back to a pool once they fall below a
 * height limit. A caller sets a pattern and a start position, then calls AnimatePattern, which
 * tweens the cube to one target point. The tween's completion handler moves on to the next
 * position and calls AnimatePattern again, so the loop runs until Deactivate cancels the tween.
 * Deactivate also clears the transform, physics and pattern state before handing the object back
 * under its type.
 */
using UnityEngine;

public class CubeScript : MonoBehaviour
{
	//  cube life time
	private bool alive              =   false;

	//  cube is moving
	private int pattern				=	0;
	private int patternPosition		=	0;
	/// <summary>
	/// Defaults to 0.75 seconds, but every AnimatePattern call replaces it with the game manager's
	/// value before any tween starts.
	/// </summary>
	private float animationDuration =   0.75f;

	/// <summary>
	/// This is the key passed to returnObject when the cube is deactivated, and ReturnType exposes
	/// it.
	/// </summary>
	public int type					=	101;		//	starters type is 101

	//  cube has moved
	public delegate void CubeMoved(Transform _cube);
	/// <summary>
	/// Raised at the end of every AnimatePattern call with this cube's transform, even when the
	/// pattern and position match no branch and no tween starts.
	/// </summary>
	public static event CubeMoved OnCubeMoved;
	
	private void Update()
	{
		// The height check runs only while alive, and Deactivate clears alive first, so a cube
		// below the limit is returned once rather than every frame.
		if (alive)  //  if alive
		{
			if (transform.position.y < Manager.instance.gameManager.getDeactivateLimit())
			{
				Deactivate();
			}
		}
	}
	
	/// <summary>
	/// Only arms the height check in Update and starts no movement; movement needs SetPattern,
	/// SetPatternPosition and then AnimatePattern.
	/// </summary>
	public void Activate()
	{
		alive			=	true;
	}
	
	public void Deactivate()
	{
		alive			=	false;

		// Cancelling ends the pattern loop, since a pending tween's completion would otherwise
		// call AnimatePatternPhaseDone and restart movement on the pooled object.
		if (LeanTween.isTweening(gameObject))
		{
			LeanTween.cancel(gameObject);
		}

		// Detaching first makes the zeroed localPosition the world origin rather than a point
		// inside the old parent.
		transform.parent    =   null;
		transform.localPosition     =	Vector3.zero;
		// A non-kinematic body has its velocities cleared and is made kinematic without gravity,
		// so the pooled cube stays still; an already kinematic body is left unchanged.
		if (!transform.rigidbody.isKinematic)
		{
			transform.rigidbody.velocity	=	transform.rigidbody.angularVelocity	=	Vector3.zero;
			transform.rigidbody.isKinematic	=	true;
			transform.rigidbody.useGravity	=	false;
		}

		// Zero matches no branch in AnimatePattern, so a reused cube does not move until a new
		// pattern and position are set.
		pattern         = patternPosition   =    0;

		//  return to cubes pool
		Manager.instance.poolManager.returnObject(type, gameObject);
	}

	public int ReturnType()
	{
		return type;
	}

	//  methods used to move cubes
	public void SetPattern(int _pattern)
	{
		pattern		=	_pattern;
	}
	
	public void SetPatternPosition(int _position)
	{
		patternPosition		=	_position;
	}

	/// <summary>
	/// Each case targets one of six points about 2.4 units from the local origin on the XZ plane,
	/// (±2.07, ±1.2) and (0, ±2.4), and keeps the current local y. Patterns 1 and 8 use the plain
	/// duration, while the others add 0.5 s, so 0.75 becomes 1.25. A pattern or position with no
	/// case, such as 0 or 3, starts no tween, and the loop stops there.
	/// </summary>
	public void AnimatePattern()
	{
		animationDuration   =   Manager.instance.gameManager.GetCubeAnimationDuration();

		// Pattern 1 visits all six points in turn, starting at (2.07, 1.2) and ending at (0, 2.4).
		if (pattern == 1)
		{
			if (patternPosition == 1)
			{
				LeanTween.moveLocal(gameObject, new Vector3(2.07f, transform.localPosition.y, 1.2f), animationDuration).setEase(LeanTweenType.easeOutQuad).setOnComplete(AnimatePatternPhaseDone);
			}
			else if (patternPosition == 2)
			{
				LeanTween.moveLocal(gameObject, new Vector3(2.07f, transform.localPosition.y, -1.2f), animationDuration).setEase(LeanTweenType.easeOutQuad).setOnComplete(AnimatePatternPhaseDone);
			}
			else if (patternPosition == 3)
			{
				LeanTween.moveLocal(gameObject, new Vector3(0.0f, transform.localPosition.y, -2.4f), animationDuration).setEase(LeanTweenType.easeOutQuad).setOnComplete(AnimatePatternPhaseDone);
			}
			else if (patternPosition == 4)
			{
				LeanTween.moveLocal(gameObject, new Vector3(-2.07f, transform.localPosition.y, -1.2f), animationDuration).setEase(LeanTweenType.easeOutQuad).setOnComplete(AnimatePatternPhaseDone);
			}
			else if (patternPosition == 5)
			{
				LeanTween.moveLocal(gameObject, new Vector3(-2.07f, transform.localPosition.y, 1.2f), animationDuration).setEase(LeanTweenType.easeOutQuad).setOnComplete(AnimatePatternPhaseDone);
			}
			else if (patternPosition == 6)
			{
				LeanTween.moveLocal(gameObject, new Vector3(0.0f, transform.localPosition.y, 2.4f), animationDuration).setEase(LeanTweenType.easeOutQuad).setOnComplete(AnimatePatternPhaseDone);
			}
		}
		else if (pattern == 2)
		{
			// Pattern 2 cycles through the three points (0, -2.4), (-2.07, 1.2) and (2.07, 1.2).
			if (patternPosition == 1)
			{
				LeanTween.moveLocal(gameObject, new Vector3(0.0f, transform.localPosition.y, -2.4f), animationDuration + 0.5f).setEase(LeanTweenType.easeOutQuad).setOnComplete(AnimatePatternPhaseDone);
			}
			else if (patternPosition == 2)
			{
				LeanTween.moveLocal(gameObject, new Vector3(-2.07f, transform.localPosition.y, 1.2f), animationDuration + 0.5f).setEase(LeanTweenType.easeOutQuad).setOnComplete(AnimatePatternPhaseDone);
			}
			else if (patternPosition == 3)
			{
				LeanTween.moveLocal(gameObject, new Vector3(2.07f, transform.localPosition.y, 1.2f), animationDuration + 0.5f).setEase(LeanTweenType.easeOutQuad).setOnComplete(AnimatePatternPhaseDone);
			}
		}
		else if (pattern == 5)
		{
			// Pattern 5 cycles through the four points with x = ±2.07 and skips (0, ±2.4).
			if (patternPosition == 1)
			{
				LeanTween.moveLocal(gameObject, new Vector3(2.07f, transform.localPosition.y, -1.2f), animationDuration + 0.5f).setEase(LeanTweenType.easeOutQuad).setOnComplete(AnimatePatternPhaseDone);
			}
			else if (patternPosition == 2)
			{
				LeanTween.moveLocal(gameObject, new Vector3(-2.07f, transform.localPosition.y, -1.2f), animationDuration + 0.5f).setEase(LeanTweenType.easeOutQuad).setOnComplete(AnimatePatternPhaseDone);
			}
			else if (patternPosition == 3)
			{
				LeanTween.moveLocal(gameObject, new Vector3(-2.07f, transform.localPosition.y, 1.2f), animationDuration + 0.5f).setEase(LeanTweenType.easeOutQuad).setOnComplete(AnimatePatternPhaseDone);
			}
			else if (patternPosition == 4)
			{
				LeanTween.moveLocal(gameObject, new Vector3(2.07f, transform.localPosition.y, 1.2f), animationDuration + 0.5f).setEase(LeanTweenType.easeOutQuad).setOnComplete(AnimatePatternPhaseDone);
			}
		}
		else if (pattern == 6)
		{
			// Patterns 6 and 11 use the same three points as pattern 2 in other orders, and
			// patterns 7 and 12 use the opposite triangle (±2.07, -1.2) and (0, 2.4).
			if (patternPosition == 1)
			{
				LeanTween.moveLocal(gameObject, new Vector3(2.07f, transform.localPosition.y, 1.2f), animationDuration + 0.5f).setEase(LeanTweenType.easeOutQuad).setOnComplete(AnimatePatternPhaseDone);
			}
			else if (patternPosition == 2)
			{
				LeanTween.moveLocal(gameObject, new Vector3(-2.07f, transform.localPosition.y, 1.2f), animationDuration + 0.5f).setEase(LeanTweenType.easeOutQuad).setOnComplete(AnimatePatternPhaseDone);
			}
			else if (patternPosition == 3)
			{
				LeanTween.moveLocal(gameObject, new Vector3(0.0f, transform.localPosition.y, -2.4f), animationDuration + 0.5f).setEase(LeanTweenType.easeOutQuad).setOnComplete(AnimatePatternPhaseDone);
			}
		}
		else if (pattern == 7)
		{
			if (patternPosition == 1)
			{
				LeanTween.moveLocal(gameObject, new Vector3(-2.07f, transform.localPosition.y, -1.2f), animationDuration + 0.5f).setEase(LeanTweenType.easeOutQuad).setOnComplete(AnimatePatternPhaseDone);
			}
			else if (patternPosition == 2)
			{
				LeanTween.moveLocal(gameObject, new Vector3(2.07f, transform.localPosition.y, -1.2f), animationDuration + 0.5f).setEase(LeanTweenType.easeOutQuad).setOnComplete(AnimatePatternPhaseDone);
			}
			else if (patternPosition == 3)
			{
				LeanTween.moveLocal(gameObject, new Vector3(0.0f, transform.localPosition.y, 2.4f), animationDuration + 0.5f).setEase(LeanTweenType.easeOutQuad).setOnComplete(AnimatePatternPhaseDone);
			}
		}

		// Pattern 8 is pattern 1 mirrored in x, so it visits the same six points in the opposite
		// direction.
		if (pattern == 8)
		{
			if (patternPosition == 1)
			{
				LeanTween.moveLocal(gameObject, new Vector3(-2.07f, transform.localPosition.y, 1.2f), animationDuration).setEase(LeanTweenType.easeOutQuad).setOnComplete(AnimatePatternPhaseDone);
			}
			else if (patternPosition == 2)
			{
				LeanTween.moveLocal(gameObject, new Vector3(-2.07f, transform.localPosition.y, -1.2f), animationDuration).setEase(LeanTweenType.easeOutQuad).setOnComplete(AnimatePatternPhaseDone);
			}
			else if (patternPosition == 3)
			{
				LeanTween.moveLocal(gameObject, new Vector3(0.0f, transform.localPosition.y, -2.4f), animationDuration).setEase(LeanTweenType.easeOutQuad).setOnComplete(AnimatePatternPhaseDone);
			}
			else if (patternPosition == 4)
			{
				LeanTween.moveLocal(gameObject, new Vector3(2.07f, transform.localPosition.y, -1.2f), animationDuration).setEase(LeanTweenType.easeOutQuad).setOnComplete(AnimatePatternPhaseDone);
			}
			else if (patternPosition == 5)
			{
				LeanTween.moveLocal(gameObject, new Vector3(2.07f, transform.localPosition.y, 1.2f), animationDuration).setEase(LeanTweenType.easeOutQuad).setOnComplete(AnimatePatternPhaseDone);
			}
			else if (patternPosition == 6)
			{
				LeanTween.moveLocal(gameObject, new Vector3(0.0f, transform.localPosition.y, 2.4f), animationDuration).setEase(LeanTweenType.easeOutQuad).setOnComplete(AnimatePatternPhaseDone);
			}
		}
		else if (pattern == 10)
		{
			// Pattern 10 visits the same four corners as pattern 5, starting at (-2.07, 1.2).
			if (patternPosition == 1)
			{
				LeanTween.moveLocal(gameObject, new Vector3(-2.07f, transform.localPosition.y, 1.2f), animationDuration + 0.5f).setEase(LeanTweenType.easeOutQuad).setOnComplete(AnimatePatternPhaseDone);
			}
			else if (patternPosition == 2)
			{
				LeanTween.moveLocal(gameObject, new Vector3(-2.07f, transform.localPosition.y, -1.2f), animationDuration + 0.5f).setEase(LeanTweenType.easeOutQuad).setOnComplete(AnimatePatternPhaseDone);
			}
			else if (patternPosition == 3)
			{
				LeanTween.moveLocal(gameObject, new Vector3(2.07f, transform.localPosition.y, -1.2f), animationDuration + 0.5f).setEase(LeanTweenType.easeOutQuad).setOnComplete(AnimatePatternPhaseDone);
			}
			else if (patternPosition == 4)
			{
				LeanTween.moveLocal(gameObject, new Vector3(2.07f, transform.localPosition.y, 1.2f), animationDuration + 0.5f).setEase(LeanTweenType.easeOutQuad).setOnComplete(AnimatePatternPhaseDone);
			}
		}
		else if (pattern == 11)
		{
			if (patternPosition == 1)
			{
				LeanTween.moveLocal(gameObject, new Vector3(-2.07f, transform.localPosition.y, 1.2f), animationDuration + 0.5f).setEase(LeanTweenType.easeOutQuad).setOnComplete(AnimatePatternPhaseDone);
			}
			else if (patternPosition == 2)
			{
				LeanTween.moveLocal(gameObject, new Vector3(2.07f, transform.localPosition.y, 1.2f), animationDuration + 0.5f).setEase(LeanTweenType.easeOutQuad).setOnComplete(AnimatePatternPhaseDone);
			}
			else if (patternPosition == 3)
			{
				LeanTween.moveLocal(gameObject, new Vector3(0.0f, transform.localPosition.y, -2.4f), animationDuration + 0.5f).setEase(LeanTweenType.easeOutQuad).setOnComplete(AnimatePatternPhaseDone);
			}
		}
		else if (pattern == 12)
		{
			if (patternPosition == 1)
			{
				LeanTween.moveLocal(gameObject, new Vector3(2.07f, transform.localPosition.y, -1.2f), animationDuration + 0.5f).setEase(LeanTweenType.easeOutQuad).setOnComplete(AnimatePatternPhaseDone);
			}
			else if (patternPosition == 2)
			{
				LeanTween.moveLocal(gameObject, new Vector3(-2.07f, transform.localPosition.y, -1.2f), animationDuration + 0.5f).setEase(LeanTweenType.easeOutQuad).setOnComplete(AnimatePatternPhaseDone);
			}
			else if (patternPosition == 3)
			{
				LeanTween.moveLocal(gameObject, new Vector3(0.0f, transform.localPosition.y, 2.4f), animationDuration + 0.5f).setEase(LeanTweenType.easeOutQuad).setOnComplete(AnimatePatternPhaseDone);
			}
		}
		
		// Listeners receive the transform before the new tween has moved it.
		if (OnCubeMoved != null)
		{
			OnCubeMoved(transform);
		}
	}
	
	/// <summary>
	/// Called when a tween completes, it moves to the next position and wraps back to 1 once past
	/// the pattern's point count: 6 for patterns 1 and 8, 4 for 5 and 10, and 3 for 2, 6, 7, 11 and
	/// 12. It then calls AnimatePattern again. For example, pattern 5 at position 4 goes to 5,
	/// wraps to 1, and the cube heads back to (2.07, -1.2).
	/// </summary>
	private void AnimatePatternPhaseDone()
	{
		patternPosition++;
		
		if (pattern == 1 || pattern == 8)
		{
			if (patternPosition > 6)
			{
				patternPosition = 1;
			}
		}
		else if (pattern == 2)
		{
			if (patternPosition > 3)
			{
				patternPosition = 1;
			}
		}
		else if (pattern == 5 || pattern == 10)
		{
			if (patternPosition > 4)
			{
				patternPosition = 1;
			}
		}
		else if (pattern == 6 || pattern == 11)
		{
			if (patternPosition > 3)
			{
				patternPosition = 1;
			}
		}
		else if (pattern == 7 || pattern == 12)
		{
			if (patternPosition > 3)
			{
				patternPosition = 1;
			}
		}
		
		AnimatePattern();
	}
}
