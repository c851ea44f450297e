using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Base class for all playable characters. Inherits from InteractableObject
/// </summary>
public class Character : InteractableObject
{
    //hit stuff
    [System.NonSerialized]public bool isEarthquakeImmune = false;

    //state booleans
    [System.NonSerialized]public bool isRunning = false;
    [System.NonSerialized]public bool isFastFalling = false;
    [System.NonSerialized]public bool isShortHopping = false;
    [System.NonSerialized]public string currentState = "idle";

    //movement variables
    [System.NonSerialized]public int maxAirJumps;
    [System.NonSerialized]public float walkAcceleration;
    [System.NonSerialized]public float maxWalkSpeed;
    [System.NonSerialized]public float runAcceleration;
    [System.NonSerialized]public float maxRunSpeed;
    [System.NonSerialized]public float stopTraction;
    [System.NonSerialized]public float jumpVelocity;
    [System.NonSerialized]public float hopVelocity;
    [System.NonSerialized]public float airAcceleration;
    [System.NonSerialized]public float airDeceleration;
    [System.NonSerialized]public float maxFastFallSpeed;
    [System.NonSerialized]public float fastFallAcceleration;
    [System.NonSerialized]public float fastFallMultiplier;
    [System.NonSerialized]protected float shieldScale = 1;

    //movement variables
    [System.NonSerialized]public int airJumps = 0;

    //fighter input controls
    public bool aiControl = false;
    [System.NonSerialized]public bool inputRun = false;
    [System.NonSerialized]public bool inputJump = false;
    [System.NonSerialized]public bool inputJumpConstant = false;
    [System.NonSerialized]public bool commandJumped = false;
    [System.NonSerialized]public bool inputStandardAttack = false;
    [System.NonSerialized]public bool inputStandardAttackConstant = false;
    [System.NonSerialized]public bool inputSpecialAttack = false;
    [System.NonSerialized]public bool inputSpecialAttackConstant = false;
    [System.NonSerialized]public bool inputShield = false;
    [System.NonSerialized]public bool inputShieldConstant = false;
    [System.NonSerialized]public bool inputGrab = false;
    [System.NonSerialized]public bool inputGrabConstant = false;
    [System.NonSerialized]public bool inputTaunt = false;
    [System.NonSerialized]public float inputHorizontal;
    [System.NonSerialized]public float lastInputHorizontal;
    [System.NonSerialized]public float inputVertical;
    [System.NonSerialized]public float lastInputVertical;
    [System.NonSerialized]public int lastAxisInput;

    //tap control variables
    [System.NonSerialized]static public int tapCounterStart = 3;
    [System.NonSerialized]public List<int> tapCounterList = new List<int>() { 0, 0, 0, 0};

    //charge control variables
    [System.NonSerialized]public Vector3 chargeTimeRange = Vector3.zero;//min, max, and end

    //daze (knockdown) control variables
    [System.NonSerialized]public int dazeTime;//how long it takes to wake up

    //other timers
    [System.NonSerialized]public int fastFallTimer = 0;

    //grab variables
    [System.NonSerialized]public float grabDuration = 0;

    //stale move negation multipliers indexed by recentness (recent is 0)
    [System.NonSerialized]static public float[] staleMoveNegationMultipliers = new float[] { 0.08f, 0.07594f, 0.06782f, 0.06028f, 0.05274f, 0.04462f, 0.03766f, 0.02954f, 0.022f };

    /// <summary>
    /// Returns whether or not character can perform an attack without it falling off the ledge it is on.
    /// </summary>
    public bool Landlocked()
    {
        return AnimHasTag("grounded") && (AnimHasTag("landlock") ||
                                        (AnimHasTag("walk") || AnimHasTag("run")) && inputVertical <= -Mathf.Abs(inputHorizontal));
    }

    /// <summary>
    /// Strongest of the first two tap counters.
    /// </summary>
    protected int sideTap
    {
        get { return Mathf.Max(tapCounterList[0], tapCounterList[1]); }
    }

    /// <summary>
    /// The shield is created in Awake so it exists before Start copies shieldScale into it. The
    /// ShieldObject's own Start then parents it to this fighter.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        shieldObject = Instantiate(Resources.Load("Generic/ShieldObject") as GameObject) as GameObject;
        shieldObject.GetComponent<ShieldObject>().owner = gameObject;
        // The colour is set before ShieldObject.Start runs, so even the first hide uses it.
        if (aiControl)
            shieldObject.GetComponent<ShieldObject>().color = new Color(0.5f, 0.5f, 0.5f);
        else
            shieldObject.GetComponent<ShieldObject>().color = new Color(1f, 0.5f, 0.5f);
    }

    protected override void Start()
    {
        airJumps = maxAirJumps;
        shieldObject.GetComponent<ShieldObject>().shieldScale = shieldScale;
        // Set before base.Start, so base.Start sees fallGravity already applied.
        rigidbody2D.gravityScale = fallGravity;
        base.Start();
    }

    //called when character enters a new animation
    protected override void AnimationSet(Animations lastAnimation)
    {
        // Charge start and end are taken on entering the charge animation; the release time is
        // taken on leaving it, capped at the end time so full charge is the maximum.
        if (AnimHasTag("smashCharge"))
        {
            chargeTimeRange.x = frameCurrentTime;
            chargeTimeRange.z = frameEndTime;
        }
        else if (AnimHasTag("smashCharge", lastAnimation))
            chargeTimeRange.y = Mathf.Min(frameCurrentTime, chargeTimeRange.z);
        if (AnimHasTag("daze"))
            dazeTime = 460 - (int)damage;
        if (AnimHasTag("grabbed"))
            grabDuration = 90 + damage * 1.7f;
        // Once the animation no longer carries the current attack's tag, the attack is over. It
        // enters the stale queue only if staled was set, and staled is cleared for the next one.
        // With no current attack (a grab, pummel or throw) staled is cleared too.
        if (currentAttack == string.Empty)
            staled = false;
        else if (!AnimHasTag(currentAttack))//updates stale move queue
        {
            if (staled)
                UpdateStaleMoveQueue(currentAttack);
            staled = false;
            currentAttack = string.Empty;
        }
        base.AnimationSet(lastAnimation);
    }

    public override float CalculateDamage(GameObject hitbox, InteractableObject otherObject, GameObject hurtbox)
    {
        float damage = base.CalculateDamage(hitbox, otherObject, hurtbox);
        if (AnimHasTag("smash"))
            damage *= ((chargeTimeRange.y - chargeTimeRange.x) / (chargeTimeRange.z - chargeTimeRange.x) * 0.4f + 1);
        return damage;
    }

    //returns the stale move negation multiplier based on the move's place within the stale move queue
    public float GetStaleMoveNegationMultiplier(string attackTag = "")
    {
        if (attackTag == string.Empty)
            attackTag = currentAttack;
        float multiplier = 1;

        if(attackTag == string.Empty)
            return multiplier;

        // Every slot holding the move adds its own penalty, so a move filling all nine slots loses
        // about 0.47.
        for (int i = 0; i < 9; i++)
        {
            if (staleMoveQueue[i] == attackTag)
                multiplier -= staleMoveNegationMultipliers[i];
        }

        return multiplier;
    }

    //adds an attack to the stale move queue (in the recent position) and deletes the least recent one if the queue is full
    public void UpdateStaleMoveQueue(string attackTag)
    {
        // The queue always holds exactly nine entries; dropping the oldest before inserting keeps
        // that length, which the nine-step loop above relies on.
        staleMoveQueue.RemoveAt(8);
        staleMoveQueue.Insert(0, attackTag);
    }
}
