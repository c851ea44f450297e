/*
 * A projectile that adds itself to the shared object list and plays its start animation. Each
 * physics step advances its frames and tests any hitboxes against other objects. A collision, a
 * rebound tag or staling switches it to Destroy.
 */
using System.Collections.Generic;
using UnityEngine;

public class Icicle : InteractableObject
{
	[System.NonSerialized] public string startAnimation  = "Init";

	void Start()
	{
		InteractableObjectList.objectList.Add (this);
		damage = 0f;
		currentAttack = "specialSide";
		SetAnimation (startAnimation, 0, 0f, true);
	}

	void FixedUpdate()
	{
		if (queuedAnimationTag == "rebound" || staled == true)
		{
			SetAnimation ("Destroy", 0, 0f, true);
		}

		// Frame timing runs in milliseconds of fixed time.
		frameCurrentTime = Time.fixedTime * 1000f;
		AnimateFrames ();

		if (hitboxObjectArray.Count > 0)
		{
			InteractableObjectList.TestForCollisions (this);
		}
	}

	void OnCollisionEnter2D(Collision2D collision)
	{
		SetAnimation ("Destroy", 0, 0f, true);
	}

	public override bool SetAnimation(string animationName, int startFrame, float knockbackOrDamage, bool setEndFrame)
	{
		// The reserved name removes the object from the list and the scene instead of animating,
		// reporting a staled attack to its owner first.
		if (animationName == "__destroy__")
		{
			if (staled == true)
			{
				interactableOwner.UpdateStaleMoveQueue (currentAttack);
			}
			
			InteractableObjectList.objectList.Remove (this);
			Destroy (gameObject);
			return false;
		}

		bool returnValue = base.SetAnimation (animationName, startFrame, knockbackOrDamage, setEndFrame);

		// Entering Idle launches it sideways at 4 units per second, signed by facing.
		if (currentAnimation.name == "Idle")
		{
			rigidbody2D.velocity = new Vector2 (4f * facing, 0f);
		}
		
		return returnValue;
	}
	
	protected override void AnimationSet (Animations lastAnimation) {}
}
