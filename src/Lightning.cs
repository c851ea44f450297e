/*
 * An attack object tagged as the down special that advances its animation frames each physics step
 * and, while it has hitboxes, tests them against the shared object list.
 */
using System.Collections.Generic;
using UnityEngine;

public class Lightning : InteractableObject
{
	protected override void Start()
	{
		currentAttack = "specialDown";
		base.Start ();
	}

	void FixedUpdate()
	{
		frameCurrentTime = Time.fixedTime * 1000f;
		AnimateFrames ();

		if (hitboxObjectArray.Count > 0)
		{
			InteractableObjectList.TestForCollisions (this);
		}
	}

	public override bool SetAnimation(string animationName, int startFrame, float knockbackOrDamage, bool setEndFrame)
	{
		// This name ends the object rather than playing an animation and returns false. A staled
		// attack is first reported to the owner's stale queue.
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

		return base.SetAnimation (animationName, startFrame, knockbackOrDamage, setEndFrame);
	}

	protected override void AnimationSet (Animations lastAnimation) {}
}
