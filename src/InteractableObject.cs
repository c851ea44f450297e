/*
 * Plays a frame-based sprite animation on a Unity object and builds its collision boxes from
 * per-frame data. Animations are found by name in animationList. SetAnimation switches the current
 * animation, sets the end time of its frame, rebuilds the hurt, hit and grab box child objects,
 * and then calls the AnimationSet hook. AnimateFrames moves to the next frame once
 * frameCurrentTime reaches frameEndTime, and follows transitionTo when a clip ends. Tags on the
 * current animation, read through AnimHasTag, decide what the object may do. Damage, knockback and
 * stale-move math sit in virtual methods, and nested serializable classes hold the clip, frame and
 * box data with deep-copy helpers.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Base component. Subclasses override its virtual hooks: Awake, Start, AnimationTransition,
/// AnimationSet, SetAnimation, ChangeAnimation, the collision math and UpdateText.
/// </summary>
public class InteractableObject : MonoBehaviour {
	
    [System.NonSerialized] public GameObject owner;
    [System.NonSerialized] public InteractableObject interactableOwner;
    [System.NonSerialized] public GameObject grabTarget;
    /// <summary>
    /// Each list holds the box GameObjects that GenerateBoxes created for the current frame.
    /// CleanUpBoxes destroys every entry and empties the list before the next set is built.
    /// </summary>
    [System.NonSerialized] public List<GameObject> hurtboxObjectArray = new List<GameObject> { };
    [System.NonSerialized] public List<GameObject> hitboxObjectArray = new List<GameObject> { };
    [System.NonSerialized] public List<GameObject> grabboxObjectArray = new List<GameObject> { };
    [System.NonSerialized] public GameObject shieldObject;
    /// <summary>
    /// Cleared together with targetFilterList on every successful SetAnimation, so whatever
    /// per-animation filter state they hold never carries into the next animation.
    /// </summary>
    [System.NonSerialized] public Dictionary<int, List<InteractableObject>> hitboxFilter = new Dictionary<int, List<InteractableObject>>();
    [System.NonSerialized] public List<InteractableObject> targetFilterList = new List<InteractableObject>();
    [System.NonSerialized] static public int tapCounterStart = 3;
    /// <summary>
    /// Nine slots, with index 0 the most recent attack tag. UpdateStaleMoveQueue keeps the count at
    /// nine, and GetStaleMoveNegationMultiplier reads slots 0 to 8 by index, so the list must keep
    /// that size.
    /// </summary>
    [System.NonSerialized] public List<string> staleMoveQueue = new List<string> { string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty };
    /// <summary>
    /// Weight for each queue slot, largest for the newest. An attack that fills all nine slots
    /// loses their sum, 0.4706, so the multiplier never falls below 0.5294.
    /// </summary>
    [System.NonSerialized] static public float[] staleMoveNegationMultipliers = new float[] { 0.08f, 0.07594f, 0.06782f, 0.06028f, 0.05274f, 0.04462f, 0.03766f, 0.02954f, 0.022f };
    /// <summary>
    /// Used by GetStaleMoveNegationMultiplier when it is called without a tag.
    /// </summary>
    [System.NonSerialized] public string currentAttack = string.Empty;
    [System.NonSerialized] public bool staled;


	[Header("References")]
    public Transform groundCheck;
    public GameObject edgeCollider;
    public LayerMask stageLayer;
    [System.NonSerialized] public Text textReference;
    [System.NonSerialized] public GameObject sprite;


    // Animation Settings
    [Header("Animation Settings")]
    public bool debugAnimation = false;
    public string startAnimation = "Idle";
    /// <summary>
    /// Divides frame counts in SetFrameEndTime. At 60, a 15-frame step lasts about 250 time units.
    /// </summary>
    [System.NonSerialized] public int animationFPS = 60;
    [System.NonSerialized] public int currentFrame = 0;


	//Animation List
    [Header("Animation Array")]
    public List<Animations> animationList;
    [System.NonSerialized] public Animations currentAnimation;
	/// <summary>
	/// SetFrameEndTime sets frameEndTime to frameCurrentTime plus frames / animationFPS * 1000, so
	/// the two share one time scale. AnimateFrames advances only once the first reaches the second.
	/// </summary>
	[System.NonSerialized] public float frameCurrentTime = 0;
	[System.NonSerialized] public float frameEndTime = 0;


	//Attributes
    [System.NonSerialized] public int facing = 1;
    [System.NonSerialized] public bool isGrounded = true;
    [System.NonSerialized] public bool isEarthquakeImmune = false;
    [System.NonSerialized] public bool isRunning = false;
    [System.NonSerialized] public bool isFastFalling = false;
    [System.NonSerialized] public bool isShortHopping = false;
    [System.NonSerialized] public string currentState = "idle";
    [System.NonSerialized] public string queuedAnimationTag = string.Empty;
    [System.NonSerialized] public float queuedAnimationParameter;

    //Stats
    [System.NonSerialized] public float damage;
    [System.NonSerialized] public float knockbackVelocity;
    [System.NonSerialized] public float idleTraction;
    [System.NonSerialized] public float airFriction;
    [System.NonSerialized] public float maxAirSpeed;
    [System.NonSerialized] public float maxFallSpeed;
    [System.NonSerialized] public float fallAcceleration;
    [System.NonSerialized] public float fallGravity = 1;
    [System.NonSerialized] public int knockbackResistance;


    //Inputs and Hitstop
    [System.NonSerialized] public bool inputRun,
    inputJump, inputJumpConstant, commandJumped,
    inputStandardAttack, inputStandardAttackConstant, inputSpecialAttack, inputSpecialAttackConstant, inputShield, inputShieldConstant, inputGrab, inputGrabConstant, inputTaunt;
    [System.NonSerialized] public float inputHorizontal, lastInputHorizontal, inputVertical, lastInputVertical;
    [System.NonSerialized] public int lastAxisInput; //0 for neutral, 1 for facing direction, 2 for opposite facing direction
    [System.NonSerialized] public List<int> tapCounterList = new List<int> { 0, 0, 0, 0 };
    [System.NonSerialized] public Vector3 chargeTimeRange = Vector3.zero;
    /// <summary>
    /// The larger of the first two entries in tapCounterList.
    /// </summary>
    protected int sideTap { get { return Mathf.Max(tapCounterList[0], tapCounterList[1]) ; } }


    //Timers
    [System.NonSerialized]
    public int dazeTime,
    fastFallTimer,
    invincibleTimer,
    airTime;
    [System.NonSerialized] public float grabDuration;


    //References
    protected GameObject hurtboxObjectReference { get { return InteractableObjectList.hurtboxObjectReference; } }
    protected GameObject hitboxObjectReference { get { return InteractableObjectList.hitboxObjectReference; } }
    protected GameObject grabboxObjectReference { get { return InteractableObjectList.grabboxObjectReference; } }
    
    #region FUNCTIONS

    #region PRIMITIVE GETTERS

    /// <summary>
    /// True if either the whole animation or its current frame sets the flag. The catch returns
    /// false when there is no current animation or when currentFrame is outside the frame list.
    /// </summary>
    public bool DisableJump() {
        try {
            return (currentAnimation.disableJump || currentAnimation.frames[currentFrame].disableJump);
        } catch { return false; }
    }

    /// <summary>
    /// Same rule as DisableJump, applied to the disableMovement flags.
    /// </summary>
    public bool DisableMovement() {
        try {
            return (currentAnimation.disableMovement || currentAnimation.frames[currentFrame].disableMovement);
        } catch { return false; }
    }

    /// <summary>
    /// A grounded animation locks when it is tagged landlock, or when it is walk or run while the
    /// stick points down at least as far as it points sideways. For example, h=0.5 and v=-0.6 gives
    /// -0.6 &lt;= -0.5, so it locks; h=0.8 and v=-0.6 does not.
    /// </summary>
    public bool Landlocked() {
        return (AnimHasTag("grounded") && (AnimHasTag("landlock") || ((AnimHasTag("walk") || AnimHasTag("run")) && inputVertical <= -Mathf.Abs(inputHorizontal))));
    }
    
    #endregion

    #region CORE FUNCTIONS

    /// <summary>
    /// The sprite lives on a child object so that Flip can mirror it, together with every box
    /// parented to it, by scaling only that child. Start and the animation methods all use sprite,
    /// so it has to exist before they run.
    /// </summary>
    protected virtual void Awake() {
        //instantiate renderer
        sprite = new GameObject("renderer");
		sprite.transform.parent = transform;
		sprite.transform.localPosition = Vector3.zero;
		sprite.AddComponent<SpriteRenderer>();
    }

	// Use this for initialization
	protected virtual void Start () {
        //add this object to the dictionary list for menu sorting
        InteractableObjectList.objectList.Add(this);

        //set the stats
		damage = 0;
        // currentAnimation is still null here. SetAnimation's same-name check throws, the
        // exception is caught, and the lookup by name still runs.
        SetAnimation(startAnimation);
	}

    protected void FixedUpdate() {

    }
	
    /// <summary>
    /// Boxes are children of sprite, so negating its x scale mirrors the hurtboxes, hitboxes and
    /// grabboxes along with the image.
    /// </summary>
    public void Flip() {
        facing *= -1;
        Vector3 temp = sprite.transform.localScale;
        temp.x *= -1f;
        sprite.transform.localScale = temp;
    }

    /// <summary>
    /// Hook that AnimateFrames calls just before it follows transitionTo. The base version does
    /// nothing.
    /// </summary>
    protected virtual void AnimationTransition() {}

    /// <summary>
    /// Runs at the end of every successful SetAnimation and receives the animation being replaced.
    /// Entering a hitstun animation gives the collider the shared knockbackBouncer material;
    /// leaving one clears the material. On the first call lastAnimation is null, which AnimHasTag
    /// reads as the current animation, so only the first branch can apply.
    /// </summary>
    protected virtual void AnimationSet(Animations lastAnimation) {
        if (AnimHasTag("hitstun")) {
            GetComponent<PolygonCollider2D>().sharedMaterial = InteractableObjectList.knockbackBouncer;
            transform.position = transform.position;
        } else if (AnimHasTag("hitstun", lastAnimation)) {
            GetComponent<PolygonCollider2D>().sharedMaterial = null;
            transform.position = transform.position;
        }

    }

	/// <summary>
	/// Does nothing until frameCurrentTime reaches frameEndTime. It then moves one frame on. Past
	/// the last frame it wraps to 0, and if transitionTo is set it calls AnimationTransition and
	/// switches animation; with an empty transitionTo the clip loops. After either case, the sprite
	/// and all boxes are rebuilt for the resulting frame.
	/// </summary>
	protected void AnimateFrames() {
		if (frameCurrentTime >= frameEndTime) {
			currentFrame++;
            bool transition=false;
			// For example, with 4 frames, advancing from frame 3 makes currentFrame 4, which wraps
			// to 0.
			if (currentFrame > currentAnimation.frames.Count - 1) {
				currentFrame = 0;
				if (currentAnimation.transitionTo != string.Empty) {
					AnimationTransition();
					transition=SetAnimation(currentAnimation.transitionTo);
				}
			}
            // A successful SetAnimation has already set the end time for the new animation, so it
            // is not set again here, unless the end time is still past, as when an animation
            // transitions to itself and SetAnimation leaves it playing.
            if (!transition || frameEndTime <= frameCurrentTime) SetFrameEndTime();
        } else {
            return;
        }

        //Always continue if the animation is set OR it's time to go to the next frame

        //set animation sprite
        sprite.GetComponent<SpriteRenderer>().sprite = currentAnimation.frames[currentFrame].frameSprite;

        //clean up boxes
        CleanUpBoxes();
        //generate new boxes
        GenerateBoxes();
    }

    /// <summary>
    /// Clamps frame into range: asking for 10 on a 4-frame animation gives 3, and -2 gives 0. Only
    /// the frame index, the end time and the sprite change. The existing box objects stay until the
    /// next CleanUpBoxes.
    /// </summary>
    public void SetFrame(int frame) {
        if (frame > currentAnimation.frames.Count - 1) {
            frame = currentAnimation.frames.Count - 1;
        } if (frame < 0) {
            frame = 0;
        }
        currentFrame = frame;
        SetFrameEndTime();
        sprite.GetComponent<SpriteRenderer>().sprite = currentAnimation.frames[frame].frameSprite;
    }

    /// <summary>
    /// The duration comes from the frame's frameTime unless the animation is tagged flinch, hitstun
    /// or rebound; in those cases it is derived from knockbackOrDamage. The result is floored at
    /// one frame, then converted as frames / animationFPS * 1000 and rounded up.
    /// </summary>
    private void SetFrameEndTime(float knockbackOrDamage = 0) {
        int frames = 60; //60 half assed frame block
        // Flinch is 4 frames, plus one tenth of that per 4 units: 20 gives (int)(4 * 1.5) = 6
        // frames, about 100 at 60 fps.
        if (AnimHasTag("flinch")) {
            frames = (int)(4f * (knockbackOrDamage / 40 + 1));
        } else if (AnimHasTag("hitstun")) {
            frames = (int)(knockbackOrDamage * 0.4f) - 1;
        } else if (AnimHasTag("rebound")) {
            frames = (int)(knockbackOrDamage * (15f / 8f) + 7.5f);
        } else { 
            frames = currentAnimation.frames[currentFrame].frameTime;
        }
        // The floor also covers a frameTime of 0 or below in the frame data.
        if (frames < 1) { frames = 1; }
        // Rounded up in float math, so 15 frames at 60 fps comes to about 250.
        frameEndTime = (frameCurrentTime + Mathf.CeilToInt(1f / animationFPS * frames * 1000f));
    }

    public int GetFrame() {
        return currentFrame;
    }

	protected int NumberOfFrames() {
		return currentAnimation.frames.Count;
	}

	/// <summary>
	/// With no animation passed, it checks currentAnimation and returns false if there is none.
	/// Besides a plain tag lookup, several requested tags are granted by broader tags, as described
	/// below.
	/// </summary>
	public bool AnimHasTag(string animTag, Animations animation = null) {
        if (animation == null) {
            if (currentAnimation == null) { return false; }
            animation = currentAnimation;
        }
        // canUseAnyAttack grants every ground attack tag when the animation is also grounded, and
        // every aerial tag when it is also aerial. It grants the four special tags in either case,
        // because the && ties the aerial test only to the aerial list.
        if ((animation.tags.Contains("canUseAnyAttack") && ((animation.tags.Contains("grounded") && (animTag == "canStandardAttack" || animTag == "canAttackSide" || animTag == "canAttackUp" || animTag == "canAttackDown" || animTag == "canTiltSide" || animTag == "canTiltUp" || animTag == "canTiltDown" || animTag == "canSmashSide" || animTag == "canSmashUp" || animTag == "canSmashDown"))
            || (animation.tags.Contains("aerial") && (animTag == "canAirNeutral" || animTag == "canAirFront" || animTag == "canAirBack" || animTag == "canAirUp" || animTag == "canAirDown") || (animTag == "canSpecialNeutral" || animTag == "canSpecialSide" || animTag == "canSpecialDown" || animTag == "canSpecialUp")))) 
        || ((animTag == "canTiltSide" || animTag == "canSmashSide") && (animation.tags.Contains("canAttackSide")))
        || ((animTag == "canTiltUp" || animTag == "canSmashUp") && (animation.tags.Contains("canAttackUp")))
        || ((animTag == "canTiltDown" || animTag == "canSmashDown") && (animation.tags.Contains("canAttackDown")))
        || ((animTag == "smashAttack" || (animTag=="smash" && !animation.tags.Contains("startlag") && !animation.tags.Contains("smashCharge") && !animation.tags.Contains("endlag"))) && (animation.tags.Contains("smashSide") || animation.tags.Contains("smashUp") || animation.tags.Contains("smashDown")))
        || (animTag == "special" && (animation.tags.Contains("specialNeutral") || animation.tags.Contains("specialSide") || animation.tags.Contains("specialUp") || animation.tags.Contains("specialDown")))
        || (animTag == "throw" && (animation.tags.Contains("throwF") || animation.tags.Contains("throwB") || animation.tags.Contains("throwU") || animation.tags.Contains("throwD")))) {
            return true;
        }

        return (animation.tags.Contains(animTag));
    }

    /// <summary>
    /// Case-insensitive search in which the first match in animationList wins. When nothing
    /// matches, it logs an error and returns the current animation, which may be null.
    /// </summary>
    public Animations GetAnimationInfo(string animationName) {
        for (int x = 0; x < animationList.Count; x++) {
            if (animationList[x].name.ToLower() == animationName.ToLower()) {
                return animationList[x];
            }
        }
        Debug.LogError("No animation was found by the name of " + animationName);
        return currentAnimation;
    }

    /// <summary>
    /// Same search as GetAnimationInfo, but a miss returns null. SetAnimation relies on that null
    /// to report failure.
    /// </summary>
    public Animations GetAnimationByName(string animationName) {
        for (int x = 0; x < animationList.Count; x++) {
            if (animationList[x].name.ToLower() == animationName.ToLower()) {
                return animationList[x];
            }
        }
        Debug.LogError("No animation was found by the name of " + animationName);
        return null;
    }
	
	/// <summary>
	/// Switches to the named animation and returns whether it is now playing. A name equal to the
	/// current one, ignoring case, returns true at once without restarting, so the frame, end time,
	/// boxes and filters are kept. The NullReferenceException catch lets the first call, made with
	/// no current animation, go on. An unknown name returns false and changes nothing.
	/// </summary>
	public virtual bool SetAnimation(string animationName, int startFrame = 0, float knockbackOrDamage = 0, bool setEndFrame = true) {
        try {
            if (currentAnimation.name.ToLower() == animationName.ToLower()) { return true; }
        } catch (System.NullReferenceException) { }
        Animations targetAnimation = GetAnimationByName(animationName);
        if (targetAnimation != null) {
            Animations lastAnimation = currentAnimation;
            // startFrame is clamped the same way as in SetFrame: 7 on a 5-frame animation becomes
            // 4.
            if (startFrame > targetAnimation.frames.Count - 1) {
                startFrame = targetAnimation.frames.Count - 1;
            } if (startFrame < 0) {
                startFrame = 0;
            }
            currentFrame = startFrame;
			currentAnimation = targetAnimation;
            // With setEndFrame false, neither the end time nor the sprite is updated, so the old
            // frameEndTime stays in force. The boxes are still rebuilt for the new frame.
            if (setEndFrame) {
            // knockbackOrDamage only matters for flinch, hitstun and rebound animations.
            SetFrameEndTime(knockbackOrDamage);
            //set the animation and sprite
            sprite.GetComponent<SpriteRenderer>().sprite = currentAnimation.frames[startFrame].frameSprite;
			}
			//clean up boxes
			CleanUpBoxes();
			//generate new boxes
			GenerateBoxes();

            // Done after the new boxes exist and before AnimationSet, so an override of
            // AnimationSet sees the new animation with empty filters.
            hitboxFilter.Clear();
            targetFilterList.Clear();
            AnimationSet(lastAnimation);
            return true;
        }
        return false;
    }

    /// <summary>
    /// The base version always returns false. Subclasses override it to pick an animation from a
    /// tag.
    /// </summary>
    public virtual bool ChangeAnimation(string animationTag = "", int startFrame = 0, float animationParameter = float.NaN) {
        return false;
    }

    /// <summary>
    /// Instantiates one object for each hurtbox, hitbox and grabbox of the current frame and copies
    /// the box data onto its component. SetParent with false makes the rect values act as
    /// sprite-local position and scale. FrameInfo's other box lists get no objects here. Each
    /// object is recorded in its list so that CleanUpBoxes can remove it.
    /// </summary>
    protected void GenerateBoxes() {
        //generate hurtboxes
        if (currentAnimation.frames[currentFrame].hurtboxes.Count != 0) {
            //for each in the indicated frame
            foreach (Hurtbox hurtbox in currentAnimation.frames[currentFrame].hurtboxes) {
                GameObject temp = Instantiate(hurtboxObjectReference) as GameObject;
                temp.GetComponent<HurtboxObject>().owner = gameObject; //set its owner
                temp.transform.SetParent(sprite.transform, false); //set its parent to the sprite (hitboxes are now rotatable per frame)
                temp.transform.localPosition = new Vector3(hurtbox.rect.position.x, hurtbox.rect.position.y, 0); //and set its position
                temp.transform.localScale = new Vector3(hurtbox.rect.width, hurtbox.rect.height, 0); //and set its scale using the frame as reference
                // Rotation is negated about z, so a positive value in the data turns the box
                // clockwise under Unity's counter-clockwise z rotation.
                temp.transform.localEulerAngles = new Vector3(0, 0, -hurtbox.rotation);
                temp.GetComponent<HurtboxObject>().debugBool = debugAnimation;
                temp.GetComponent<HurtboxObject>().isBubble = hurtbox.isBubble;
                temp.GetComponent<HurtboxObject>().damageMultiplier = hurtbox.damageMultiplier;
                temp.GetComponent<HurtboxObject>().knockbackMultiplier = hurtbox.knockbackMultiplier;
                temp.GetComponent<SpriteRenderer>().sortingLayerName = "Hitboxes";
                hurtboxObjectArray.Add(temp);
            }
        }

        //generate hitboxes
        if (currentAnimation.frames[currentFrame].hitboxes.Count != 0) {
            //for each in the indicated frame
            foreach (Hitbox hitbox in currentAnimation.frames[currentFrame].hitboxes) {
                GameObject temp = Instantiate(hitboxObjectReference) as GameObject;
                temp.GetComponent<HitboxObject>().owner = gameObject; //set its owner
                temp.transform.SetParent(sprite.transform, false); //set its parent to the sprite (hitboxes are now rotatable per frame)
                temp.transform.localPosition = new Vector3(hitbox.rect.position.x, hitbox.rect.position.y, 0); //and set its position
                temp.transform.localScale = new Vector3(hitbox.rect.width, hitbox.rect.height, 0); //and set its scale using the frame as reference
                temp.transform.localEulerAngles = new Vector3(0, 0, -hitbox.rotation);
                temp.GetComponent<HitboxObject>().debugBool = debugAnimation;
                temp.GetComponent<HitboxObject>().isBubble = hitbox.isBubble;
                temp.GetComponent<HitboxObject>().filterID = hitbox.filterID;
                temp.GetComponent<HitboxObject>().damage = hitbox.damage;
                temp.GetComponent<HitboxObject>().angle = hitbox.angle;
                temp.GetComponent<HitboxObject>().baseKnockback = hitbox.baseKnockback;
                temp.GetComponent<HitboxObject>().knockbackScaling = hitbox.knockbackScaling;
                temp.GetComponent<HitboxObject>().fixedKnockback = hitbox.fixedKnockback;
                temp.GetComponent<HitboxObject>().effect = hitbox.effect;
                temp.GetComponent<HitboxObject>().shieldDamage = hitbox.shieldDamage;
                temp.GetComponent<HitboxObject>().clang = hitbox.clang;
                temp.GetComponent<HitboxObject>().sound = hitbox.sound;
                temp.GetComponent<HitboxObject>().reflectId = hitbox.reflectId;
                temp.GetComponent<HitboxObject>().absorbId = hitbox.absorbId;
                temp.GetComponent<HitboxObject>().blockable = hitbox.blockable;
                temp.GetComponent<HitboxObject>().rebound = hitbox.rebound;
                temp.GetComponent<SpriteRenderer>().sortingLayerName = "Hitboxes";
                hitboxObjectArray.Add(temp);
            }
        }


        //generate grabboxes
        if (currentAnimation.frames[currentFrame].grabboxes.Count != 0) {
            //for each in the indicated frame
            foreach (Grabbox hitbox in currentAnimation.frames[currentFrame].grabboxes) {
                GameObject temp = Instantiate(grabboxObjectReference) as GameObject;
                temp.GetComponent<GrabboxObject>().owner = gameObject; //set its owner
                temp.transform.SetParent(sprite.transform, false); //set its parent to the sprite (hitboxes are now rotatable per frame)
                temp.transform.localPosition = new Vector3(hitbox.rect.position.x, hitbox.rect.position.y, 0); //and set its position
                temp.transform.localScale = new Vector3(hitbox.rect.width, hitbox.rect.height, 0); //and set its scale using the frame as reference
                temp.transform.localEulerAngles = new Vector3(0, 0, -hitbox.rotation);
                temp.GetComponent<GrabboxObject>().debugBool = debugAnimation;
                temp.GetComponent<GrabboxObject>().isBubble = hitbox.isBubble;
                temp.GetComponent<SpriteRenderer>().sortingLayerName = "Hitboxes";
                grabboxObjectArray.Add(temp);
            }
        }
    }

    /// <summary>
    /// Unity's Destroy takes effect later in the frame, so the lists are cleared right away to keep
    /// the old objects out of the set that GenerateBoxes builds next.
    /// </summary>
    protected void CleanUpBoxes() {
        foreach (GameObject hurtbox in hurtboxObjectArray) {
            Destroy(hurtbox);
        }
        hurtboxObjectArray.Clear();
        foreach (GameObject hitbox in hitboxObjectArray) {
            Destroy(hitbox);
        }
        hitboxObjectArray.Clear();
        foreach (GameObject grabbox in grabboxObjectArray) {
            Destroy(grabbox);
        }
        grabboxObjectArray.Clear();
    }

    #region COLLISION FUNCTIONS

    /// <summary>
    /// Hitbox damage times the hurtbox's damageMultiplier when a hurtbox is given. For example, 10
    /// damage on a 1.5 hurtbox gives 15.
    /// </summary>
    public virtual float CalculateDamage(GameObject hitbox, InteractableObject otherObject, GameObject hurtbox = null) {
        float damage = hitbox.GetComponent<HitboxObject>().damage;
        if (hurtbox != null) damage *= hurtbox.GetComponent<HurtboxObject>().damageMultiplier;

        return damage;
    }

    /// <summary>
    /// Without fixed knockback, the base is target damage / 10 plus target damage * newDamage *
    /// (0.3 + 0.7 * staleMoveNegation) / 20. A negation of 1 counts fully and 0 counts at 30%.
    /// Example: target damage 50, newDamage 10, negation 1 gives 5 + 25 = 30. With resistance 100
    /// that becomes 30 * 1 * 1.4 = 42, and adding 18 gives 60. Finally it is multiplied by
    /// knockbackScaling and baseKnockback is added.
    /// </summary>
    public virtual float CalculateKnockback(GameObject hitbox, InteractableObject otherObject, float newDamage, float staleMoveNegation, GameObject hurtbox = null) {
        float knockback;
        HitboxObject tempHitboxData = hitbox.GetComponent<HitboxObject>();
        // A positive fixedKnockback ignores both damage values: 20 gives 1 + 10 = 11 before the
        // shared scaling.
        if (tempHitboxData.fixedKnockback <= 0) { knockback = otherObject.damage / 10 + ((otherObject.damage * newDamage * (((1 - staleMoveNegation) * 0.3f + staleMoveNegation)))) / 20; } else { knockback = 1 + tempHitboxData.fixedKnockback / 2; }
        // Resistance 100 leaves only the 1.4 factor, 0 doubles the value, and larger values shrink
        // it.
        knockback *= (200f / (otherObject.knockbackResistance + 100f)) * (1.4f);
        knockback += 18;
        knockback *= tempHitboxData.knockbackScaling;
        knockback += tempHitboxData.baseKnockback;

        return knockback;
    }

    /// <summary>
    /// The base version returns the hitbox angle unchanged. Overrides can adjust it for the target
    /// or the hurtbox.
    /// </summary>
    public virtual float CalculateKnockbackAngle(GameObject hitbox, InteractableObject otherObject, GameObject hurtbox = null) {
        float angle = hitbox.GetComponent<HitboxObject>().angle;

        return angle;
    }

    /// <summary>
    /// angle is in degrees, and direction flips only the x part. Knockback 10 at 45 degrees with
    /// direction -1 gives about (-7.07, 7.07). The velocity is replaced, not added to.
    /// </summary>
    public void SetInitialKnockback(float knockback, float angle, int direction) {
        rigidbody2D.velocity = new Vector2(knockback * Mathf.Cos(angle * Mathf.Deg2Rad) * direction, knockback * Mathf.Sin(angle * Mathf.Deg2Rad));
    }

    /// <summary>
    /// Starts at 1 and subtracts the slot weight for each queue slot that holds the tag. An empty
    /// tag falls back to currentAttack, and if that is empty too, the result is 1. Example: the tag
    /// in slots 0 and 2 gives 1 - 0.08 - 0.06782 = 0.85218.
    /// </summary>
    public float GetStaleMoveNegationMultiplier(string attackTag = "") {
        if (attackTag == string.Empty) {
            attackTag = currentAttack;
        }
        float sum = 1;
        if (attackTag == string.Empty) { return sum; }
        for (int x = 0; x < 9; x++) {
            if (staleMoveQueue[x] == attackTag) {
                sum -= staleMoveNegationMultipliers[x];
            }
        }
        return sum;
    }

    /// <summary>
    /// Drops the oldest entry and puts the new tag in front, keeping nine slots. Every other entry
    /// moves one slot older and so gets a smaller weight.
    /// </summary>
    public void UpdateStaleMoveQueue(string attackTag) {
        staleMoveQueue.RemoveAt(8);
        staleMoveQueue.Insert(0, attackTag);
    }
    #endregion

    /// <summary>
    /// The base version does nothing.
    /// </summary>
    public virtual void UpdateText() {
    }

    #endregion

    #endregion

    #region CLASSES, STRUCTS & INTERFACES

    /// <summary>
    /// Serialized attack box for one frame. GenerateBoxes copies each of its fields except name
    /// onto a HitboxObject.
    /// </summary>
    [System.Serializable]
    public class Hitbox {    //stores all of the hitbox position data
        public string name = "New Hitbox";
        public Rect rect = new Rect();
        public float rotation = 0;
        public bool isBubble = false;
        public int filterID = 0;
        public float damage = 0;
        public float angle = 0;
        public float baseKnockback = 0;
        /// <summary>
        /// The defaults of 1 for scaling and 0 for base leave CalculateKnockback's result as
        /// computed. A fixedKnockback of 0 selects the damage-based formula.
        /// </summary>
        public float knockbackScaling = 1;
        public float fixedKnockback = 0;
        public string effect = "normal";
        public float shieldDamage = 0;
        public bool clang = true;
        public string sound = string.Empty;
        public int reflectId = 0;
        public int absorbId = 0;
        public bool blockable = true;
        public bool rebound = true;

        public Hitbox() {
        }

        public Hitbox(string newName, Rect newRect, float newRotation, bool isNewBubble, int newFilterID, float newDamage, float newAngle, float newBaseKnockback, float newKnockbackScaling, float newFixedKnockback, string newEffect, float newShieldDamage, bool newClang, string newSound, int newReflectId, int newAbsorbId, bool isNewBlockable, bool newCanRebound) {
            this.name = newName;
            this.rect = newRect;
            this.rotation = newRotation;
            this.isBubble = isNewBubble;
            this.filterID = newFilterID;
            this.damage = newDamage;
            this.angle = newAngle;
            this.baseKnockback = newBaseKnockback;
            this.knockbackScaling = newKnockbackScaling;
            this.fixedKnockback = newFixedKnockback;
            this.effect = newEffect;
            this.shieldDamage = newShieldDamage;
            this.clang = newClang;
            this.sound = newSound;
            this.reflectId = newReflectId;
            this.absorbId = newAbsorbId;
            this.blockable = isNewBlockable;
            this.rebound = newCanRebound;
        }

        /// <summary>
        /// Copies every field. Rect is a struct and strings are immutable, so the copy shares
        /// nothing that can be edited.
        /// </summary>
        public Hitbox Copy() {
            var copied = new InteractableObject.Hitbox(this.name, this.rect, this.rotation, this.isBubble, this.filterID, this.damage, this.angle, this.baseKnockback, this.knockbackScaling, this.fixedKnockback, this.effect, this.shieldDamage, this.clang, this.sound, this.reflectId, this.absorbId, this.blockable, this.rebound);
            return copied;
        }
    }

    /// <summary>
    /// damageMultiplier feeds CalculateDamage, and knockbackMultiplier is copied onto the
    /// HurtboxObject.
    /// </summary>
    [System.Serializable]
    public class Hurtbox {
        public string name = "New Hurtbox";
        public Rect rect = new Rect();
        public float rotation = 0;
        public bool isBubble = false;
        public float damageMultiplier = 1;
        public float knockbackMultiplier = 1;

        public Hurtbox() {
        }

        public Hurtbox(string newName, Rect newRect, float newRotation, bool isNewBubble, float newDamageMultiplier, float newKnockbackMultiplier) {
            this.name = newName;
            this.rect = newRect;
            this.rotation = newRotation;
            this.isBubble = isNewBubble;
            this.damageMultiplier = newDamageMultiplier;
            this.knockbackMultiplier = newKnockbackMultiplier;
        }

        public Hurtbox Copy() {
            var copied = new InteractableObject.Hurtbox(this.name, this.rect, this.rotation, this.isBubble, this.damageMultiplier, this.knockbackMultiplier);
            return copied;
        }
    }

    //Not yet added, placeholder using Hurtbox as reference
    [System.Serializable]
    public class Invincibox { //invincibox, do not hit
        public string name = "New Invincibox";
        public Rect rect = new Rect();
        public float rotation = 0;
        public bool isBubble = false;

        public Invincibox() {
        }
    }

    //Not yet added, placeholder using Hurtbox as reference
    [System.Serializable]
    public class Reflectbox { //reflectbox, ignores the hurtbox rule
        public string name = "New Reflectbox"; //set ID so that projectile reflects can't trigger each other
        public Rect rect = new Rect();
        public float rotation = 0;
        public bool isBubble = false;
        public float damageMultiplier = 1;
        public int maxReflect = 5;

        public Reflectbox() {
        }
    }

    //Not yet added, placeholder using Hurtbox as reference
    [System.Serializable]
    public class Absorbbox { //absorbbox, works like reflectbox, IDs don't interfere
        public string name = "New Absorbbox";
        public Rect rect = new Rect();
        public float rotation = 0;
        public bool isBubble = false;
        public float healMultiplier = 1;

        public Absorbbox() {
        }
    }

    /// <summary>
    /// Only rect, rotation and isBubble reach the GrabboxObject.
    /// </summary>
    [System.Serializable]
    public class Grabbox {
        public string name = "New Grabbox";
        public Rect rect = new Rect();
        public float rotation = 0;
        public bool isBubble = false;

        public Grabbox() { }

        public Grabbox(string newName, Rect newRect, float newRotation, bool isNewBubble) {
            this.name = newName;
            this.rect = newRect;
            this.rotation = newRotation;
            this.isBubble = isNewBubble;
        }

        public Grabbox Copy() {
            var copied = new InteractableObject.Grabbox(this.name, this.rect, this.rotation, this.isBubble);
            return copied;
        }
    }

    //Not yet added, placeholder
    [System.Serializable]
    public class Inertbox { //inertbox, prevents collision as long as it's not lagging
        public string name = "New Inertbox";
        public Rect rect = new Rect();
        public float rotation = 0;
        public bool isBubble = false;

        public Inertbox() {
        }
    }

    /// <summary>
    /// One animation frame: its sprite, its duration in frames, its jump and movement flags, and
    /// the boxes active while it shows.
    /// </summary>
    [System.Serializable]
    public class FrameInfo {
        public string name = "New Frame";
        public Sprite frameSprite;
        public Vector2 scale = new Vector2(1, 1);
        public float rotation;
        /// <summary>
        /// Frame count read by SetFrameEndTime. A value of 15 at 60 fps lasts about 250.
        /// </summary>
        public int frameTime = 15;
        public bool disableJump, disableMovement;
        //Boxes and their rects
        public List<Hitbox> hitboxes = new List<Hitbox>();
        public List<Hurtbox> hurtboxes = new List<Hurtbox>();
        public List<Reflectbox> reflectboxes = new List<Reflectbox>();
        public List<Absorbbox> absorbboxes = new List<Absorbbox>();
        public List<Grabbox> grabboxes = new List<Grabbox>();
        public List<Inertbox> inertboxes = new List<Inertbox>();
        public List<string> interruptableWith = new List<string>(); //interruptable animations

        public FrameInfo() {
        }

        public FrameInfo(string newName, Sprite newSprite, float newRotation, Vector2 newScale, int newFrameTime, bool newDisableJump, bool newDisableMovement) {
            this.name = newName;
            this.frameSprite = newSprite;
            this.rotation = newRotation;
            this.scale = newScale;
            this.frameTime = newFrameTime;
            this.disableJump = newDisableJump;
            this.disableMovement = newDisableMovement;
        }

        /// <summary>
        /// Copies the hitboxes, hurtboxes and grabboxes one by one. reflectboxes, absorbboxes,
        /// inertboxes and interruptableWith start empty in the copy. frameSprite stays a reference
        /// to the same asset.
        /// </summary>
        public FrameInfo Copy() {
            var copied = new InteractableObject.FrameInfo(this.name, this.frameSprite, this.rotation, this.scale, this.frameTime, this.disableJump, this.disableMovement);
            foreach (Hitbox hitbox in this.hitboxes) {
                copied.hitboxes.Add(hitbox.Copy());
            }
            foreach (Hurtbox hurtbox in this.hurtboxes) {
                copied.hurtboxes.Add(hurtbox.Copy());
            }
            foreach (Grabbox grabbox in this.grabboxes) {
                copied.grabboxes.Add(grabbox.Copy());
            }
            return copied;
        }
    }

    /// <summary>
    /// A named clip: frames played in order, tags read by AnimHasTag, and flags that DisableJump
    /// and DisableMovement combine with the per-frame ones.
    /// </summary>
    [System.Serializable]
    public class Animations {
        public string name = "New Animation";
        /// <summary>
        /// Empty means the clip loops. Otherwise AnimateFrames switches to this name after the last
        /// frame.
        /// </summary>
        public string transitionTo = string.Empty;
        public bool disableJump, disableMovement;
        public List<FrameInfo> frames = new List<FrameInfo>();
        public List<string> tags = new List<string>();

        public Animations() {
        }

        public Animations(string newName, string newTransitionTo, bool newDisableJump, bool newDisableMovement, List<string> newTags) {
            this.name = newName;
            this.transitionTo = newTransitionTo;
            this.disableJump = newDisableJump;
            this.disableMovement = newDisableMovement;
            this.tags = newTags;
        }

        /// <summary>
        /// Tags go into a new list so that editing the copy's tags leaves this one alone. Frames
        /// are copied through FrameInfo.Copy.
        /// </summary>
        public Animations Copy() {
            string[] tags = new string[this.tags.Count];
            this.tags.CopyTo(tags);
            List<string> newTags = new List<string>(tags);
            var copied = new InteractableObject.Animations(this.name, this.transitionTo, this.disableJump, this.disableMovement, newTags);
            foreach (FrameInfo frameInfo in this.frames) {
                copied.frames.Add(frameInfo.Copy());
            }
            return copied;
        }
    }
    #endregion
}
