/*
 * Runs one fighter. Update gathers input each rendered frame, either from the named input buttons
 * and axes or from a position-based AI that steers toward the opponent, recovers toward the stage
 * and picks attacks, and then records directional taps. FixedUpdate uses those inputs on each
 * physics step. It checks the ground, applies jumps, spawns special-attack projectiles, counts
 * down grab and daze time, picks ground or air actions by animation tags, and integrates
 * horizontal and vertical speed. It then clears the one-frame input flags, decrements tap
 * counters, and advances animation frames and collision tests. The input fields are shared state:
 * Update only raises press flags and FixedUpdate clears them. AnimationTransition and AnimationSet
 * feed jump and gravity state back into the next step.
 */
using System;
using UnityEngine;

namespace Characters {
	public class Madotsuki : Character {
		//Non-Serialized Madotsuki Variable Declaration

		[NonSerialized]
		public int sideSpecialCounter = 0;

		/// <summary>
		/// Latch that lets the down special spawn a single lightning object while the animation
		/// sits on frame 4; it is cleared once the animation passes frame 4.
		/// </summary>
		[NonSerialized]
		bool clapped = false;

		/// <summary>
		/// Read only by the AI branch of Update, which dereferences it on every frame where
		/// aiControl is set, so it must be assigned before an AI-controlled instance updates.
		/// </summary>
		[NonSerialized]
		public Madotsuki opponent;

		/// <summary>
		/// Remaining mid-air jumps. Start and every grounded physics step refill it to maxAirJumps,
		/// and each air jump decrements it.
		/// </summary>
		[NonSerialized]
		public int airJumps = 0;

		/// <summary>
		/// Chooses the AI input branch in Update, and also the player number that UpdateText shows
		/// (2 when set, 1 otherwise).
		/// </summary>
		public bool aiControl = false;
		int bubsyCount = 0;

		//Madotsuki Variable Declaration

		[NonSerialized]
		public int maxAirJumps = 1;

		/// <summary>
		/// Ground speeds are in units per physics step added to velocity.x. Walk acceleration
		/// equals the walk cap, so one step of input from rest already reaches full walk speed: 0 +
		/// 44/15 is about 2.93, which is exactly the cap.
		/// </summary>
		[NonSerialized]
		public float walkAcceleration = 44/15f;

		[NonSerialized]
		public float maxWalkSpeed = 44/15f;

		[NonSerialized]
		public float runAcceleration = 64/15f;

		[NonSerialized]
		public float maxRunSpeed = 64/15f;

		/// <summary>
		/// Slowdown per step with no direction input (0.12). From full walk speed, 2.93 / 0.12
		/// gives about 25 steps to stop.
		/// </summary>
		[NonSerialized]
		public float idleTraction = 9/75f;

		/// <summary>
		/// Slowdown per step when the input points against the current motion. Below this speed the
		/// character turns around at once (see the slide-to-stop branch).
		/// </summary>
		[NonSerialized]
		public float stopTraction = 12/15f;

		/// <summary>
		/// Written into velocity.y rather than added, so a jump's height does not depend on the
		/// speed before it. hopVelocity replaces it for a grounded short hop.
		/// </summary>
		[NonSerialized]
		public float jumpVelocity = 5f;

		[NonSerialized]
		public float hopVelocity = 4f;

		/// <summary>
		/// Per-step air drift acceleration. The air slide-to-stop branch sums this with
		/// airDeceleration and airFriction: (14 + 2 + 3) / 75, about 0.253.
		/// </summary>
		[NonSerialized]
		public float airAcceleration = 14/75f;

		[NonSerialized]
		public float airDeceleration = 2/75f;

		[NonSerialized]
		public float airFriction = 3/75f;

		[NonSerialized]
		public float maxAirSpeed = 46/15f;

		/// <summary>
		/// Falling faster than this is clamped, or eased back gradually while in hitstun or tumble.
		/// </summary>
		[NonSerialized]
		public float maxFallSpeed = -4f;

		[NonSerialized]
		public float fallAcceleration = 1f;

		[NonSerialized]
		public float fallGravity = 1f;

		/// <summary>
		/// Once isFastFalling is set, the air speed section pins vertical velocity to this value on
		/// every step.
		/// </summary>
		[NonSerialized]
		public float maxFastFallSpeed = -6f;

		[NonSerialized]
		public float fastFallAcceleration = 1.5f;

		[NonSerialized]
		public float fastFallMultiplier = 1.5f;

		[NonSerialized]
		public bool lefthanded = true;

		//Monobehaviour Functions

		protected override void Awake(){
			// Runs base.Awake first, so the shield scale and knockback resistance set below
			// override any value it assigns.
			base.Awake();

			shieldScale = 0.125f;
			knockbackResistance = 98;
		}

		protected override void Start () {
			// Shifts the shield slightly below the character's centre.
			shieldObject.transform.localPosition = new Vector3(0,-0.125f,0);

			// Random.value times 256, floored, normally gives an integer from 0 to 255.
			bubsyCount = Mathf.FloorToInt(UnityEngine.Random.value * 256);

			//Initialize Jumps

			airJumps = maxAirJumps;

			//Initialize Shield

			shieldObject.GetComponent<ShieldObject>().shieldScale = shieldScale;

			// Baseline gravity. Starting a special lowers it, and AnimationSet restores it to
			// fallGravity when a special animation ends.
			rigidbody2D.gravityScale = fallGravity;

			base.Start ();
		}

		/// <summary>
		/// Runs each rendered frame and only sets input state. Press flags are raised here and are
		/// never cleared here, so a press survives until the next FixedUpdate consumes and resets
		/// it.
		/// </summary>
		void Update(){
			//Reset Last Input History

			lastInputHorizontal = inputHorizontal;
			// Last frame's axes are saved before new input is read, so the tap detection below can
			// measure how far an axis moved within one frame.
			lastInputVertical = inputVertical;

			//Get AI Inputs

			if(aiControl){
				//AI Control Functions

				float aiHorizontalTendency = float.NaN;
				// NaN means the AI made no choice on that axis. At the end a NaN becomes 0 input,
				// while any explicit value, including 0, is used as is.
				float aiVerticalTendency = float.NaN;

				// Own position minus the opponent's, so a positive x means the opponent is to the
				// left and a negative y means the opponent is higher.
				Vector2 opponentDifferentialVector = transform.position - opponent.transform.position;
				bool avoidEdge = false;
				bool recoveryEdge = false;

				// Near the stage edges (|x| at least 4) the AI first steers toward x = 0 at 0.45
				// strength. Being airborne there sets avoidEdge, which skips the opponent-chasing
				// logic below.
				if(Mathf.Abs(transform.position.x) >= 4f){
					//Pursue Opponent

					if(transform.position.x > 0f){
						aiHorizontalTendency = -0.45f;
					}else{
						aiHorizontalTendency = 0.45f;
					}

					//Recover from Mid Air

					if(!isGrounded){
						avoidEdge = true;

						//Use Air Jumps If Applicable

						if(airJumps > 0){
							// The air jump is held back until the character has dropped to y -1.5
							// or lower.
							if(transform.position.y <= -1.5f){
								inputJump = true;
							}

						//Use Recovery If Applicable

						}else{
							// Without air jumps, nothing changes above y -0.7. Below -3.2 it uses
							// an upward special. In between, the horizontal choice depends on
							// distance from centre: inside 4.4 it is reversed to point away from
							// centre, from 4.4 to 4.45 it is zeroed, and beyond that it keeps
							// pointing toward centre. For example, x 4.2 and y -2 flips -0.45 to
							// +0.45.
							if(transform.position.y > -0.7f){
							}else if(transform.position.y < -3.2f){
								aiHorizontalTendency = 0f;
								aiVerticalTendency = 1f;

								inputSpecialAttack = true;
							}else if(Mathf.Abs(transform.position.x) < 4.4f){
								aiHorizontalTendency *= -1;
							}else if(Mathf.Abs(transform.position.x) < 4.45f){
								aiHorizontalTendency = 0f;
							}

							if(transform.position.y < -2.2f){
								recoveryEdge = true;
							}
						}

					//On The Ground Near The Edge, Jump

					}else{
						// Standing near an edge makes the AI jump every frame; the jump only takes
						// effect through the Jump animation in FixedUpdate.
						inputJump = true;
					}
				}

				//Do Not Stand Up

				if(AnimHasTag("lie")){
					aiVerticalTendency = 1;
				}

				//Control Character In Ground And Air

				if(!avoidEdge){
					if(isGrounded){
						if(grabTarget == opponent.gameObject){
							// The threshold is checked against the held opponent's remaining
							// grabDuration. Above it, attack input is sent, which the grabbing
							// branch of FixedUpdate turns into a pummel when the axes are neutral.
							// Otherwise a random axis is pushed fully, which that branch reads as
							// a throw direction.
							if(opponent.grabDuration > 128.7f){
								inputStandardAttack = true;
							}else{
								int randomNumber = InteractableObjectList.randomizer.Next(4);

								if(randomNumber == 0){
									aiHorizontalTendency = facing;
								}else if(randomNumber == 1){
									aiHorizontalTendency = -facing;
								}else if(randomNumber == 2){
									aiVerticalTendency = 1;
								}else{
									aiVerticalTendency = -1;
								}
							}
						}else if(opponentDifferentialVector.x > 0.6f){
							// The opponent is more than 0.6 to the left, so the AI walks left
							// unless it is already at x -3.8 or further left. The next branch
							// mirrors this for the right.
							if(transform.position.x > -3.8f){
								aiHorizontalTendency = -0.45f;
							}
						}else if(opponentDifferentialVector.x < -0.6f){
							if(transform.position.x < 3.8f){
								aiHorizontalTendency = 0.45f;
							}
						}else if(Mathf.Abs(opponentDifferentialVector.y) <= 0.3f){
							// At the same height within 0.3 and within 0.32 horizontally, the AI
							// attacks. It aims up (0.46, past the 0.3 tilt threshold) when the
							// opponent is rising, and down otherwise.
							if(Mathf.Abs(opponentDifferentialVector.x) <= 0.32f && AnimHasTag("canUseAnyAttack")){
								if(opponent.rigidbody2D.velocity.y > 0f){
									aiVerticalTendency = 0.46f;
								}else{
									aiVerticalTendency = -1;
								}

								inputStandardAttack = true;
							}else if(Mathf.Abs(opponentDifferentialVector.x - facing) < Mathf.Abs(opponentDifferentialVector.x)){
								aiHorizontalTendency = -facing * 0.45f;
							}else if(opponent.shieldObject.GetComponent<ShieldObject>().activeBool == true){
								inputGrab = true;
							}else if(AnimHasTag("canUseAnyAttack")){
								inputStandardAttack = true;
							}
						}else if(AnimHasTag("canTiltUp") && Mathf.Abs(opponentDifferentialVector.x) <= 0.24f && opponentDifferentialVector.y >= -0.64f){
							aiVerticalTendency = 0.45f;

							inputStandardAttack = true;
						}
					}else if(opponentDifferentialVector.x > 0.3f || (opponentDifferentialVector.y < -0.3f && opponentDifferentialVector.x > 0.1f)){
						if(transform.position.x > -3.8f){
							aiHorizontalTendency = -0.45f;
						}
					}else if(opponentDifferentialVector.x < -0.3f || (opponentDifferentialVector.y < -0.3f && opponentDifferentialVector.x < -0.1f)){
						if(transform.position.x < 3.8f){
							aiHorizontalTendency = 0.45f;
						}
					}
				}

				//Implement AI Tendencies

				if(float.IsNaN(aiHorizontalTendency)){
					inputHorizontal = 0f;
				}else{
					inputHorizontal = aiHorizontalTendency;
				}

				if(float.IsNaN(aiVerticalTendency)){
					inputVertical = 0f;
				}else{
					inputVertical = aiVerticalTendency;
				}
				
				// The AI has no real buttons, so a press also marks the button as held for this
				// step. Charge and chain checks in FixedUpdate read the held flags.
				if(inputStandardAttack && !inputStandardAttackConstant){
					inputStandardAttackConstant = true;
				}

				if(inputSpecialAttack && !inputSpecialAttackConstant){
					inputSpecialAttackConstant = true;
				}

				if(inputShield && !inputShieldConstant){
					inputShieldConstant = true;
				}

				if(inputGrab && !inputGrabConstant){
					inputGrabConstant = true;
				}
			}else{
				//Player Control Functions

				if(Input.GetButtonDown("Jump")){
					// A jump press takes priority: Run is only read on frames where Jump was not
					// pressed.
					inputJump = true;
				}else if(Input.GetButton("Run")){
					inputRun = true;
				}

				inputJumpConstant = Input.GetButton("Jump");

				// The held flags below are overwritten on every Update. The press flags only go
				// true here and stay set until FixedUpdate clears them, so a press between physics
				// steps is not lost.
				if(Input.GetButtonDown("Attack")){
					inputStandardAttack = true;
				}

				inputStandardAttackConstant = Input.GetButton("Attack");

				if(Input.GetButtonDown("Special")){
					inputSpecialAttack = true;
				}

				inputSpecialAttackConstant = Input.GetButton("Special");

				if(Input.GetButtonDown("Shield")){
					inputShield = true;
				}

				inputShieldConstant = Input.GetButton("Shield");

				if(Input.GetButtonDown("Grab")){
					inputGrab = true;
				}

				inputGrabConstant = Input.GetButton("Grab");

				if(Input.GetButtonDown("Taunt")){
					inputTaunt = true;
				}

				// Unity axes range from -1 to 1. The 0.3, 0.5 and 0.1 thresholds in FixedUpdate
				// are measured against these values.
				inputHorizontal = Input.GetAxis("Horizontal");
				inputVertical = Input.GetAxis("Vertical");
			}

			//Spot Tap Jumps

			if(inputHorizontal < -0.5f && inputHorizontal - lastInputHorizontal <= -0.5f){
				// A left tap is a reading below -0.5 that moved by at least 0.5 since the last
				// Update; for example, 0.1 then -0.7 moves by -0.8. A tap cancels any pending
				// opposite tap and restarts its own counter at tapCounterStart. The other three
				// directions follow the same rule.
				if(tapCounterList[(int)Inputs.RIGHT] > 0){
					tapCounterList[(int)Inputs.RIGHT] = 0;
				}

				tapCounterList[(int)Inputs.LEFT] = tapCounterStart;
			}else if(inputHorizontal > 0.5f && inputHorizontal - lastInputHorizontal >= 0.5f){
				if(tapCounterList[(int)Inputs.LEFT] > 0){
					tapCounterList[(int)Inputs.LEFT] = 0;
				}

				tapCounterList[(int)Inputs.RIGHT] = tapCounterStart;
			}

			if(inputVertical < -0.5f && inputVertical - lastInputVertical <= -0.5f){
				if(tapCounterList[(int)Inputs.UP] > 0){
					tapCounterList[(int)Inputs.UP] = 0;
				}

				tapCounterList[(int)Inputs.DOWN] = tapCounterStart;
			}else if(inputVertical > 0.5f && inputVertical - lastInputVertical >= 0.5f){
				if(tapCounterList[(int)Inputs.DOWN] > 0){
					tapCounterList[(int)Inputs.DOWN] = 0;
				}

				tapCounterList[(int)Inputs.UP] = tapCounterStart;
			}

			//Determine Last Used Axis

			if(Mathf.Abs(inputHorizontal) > Mathf.Abs(inputVertical)){
				// Records which axis dominated. When both are equal it is left unchanged, which is
				// how the aerial attack choice breaks ties.
				lastAxisInput = 0;
			}else if(Mathf.Abs(inputHorizontal) < Mathf.Abs(inputVertical)){
				lastAxisInput = 1;
			}
		}

		/// <summary>
		/// Runs on each physics step and consumes the input set by Update. The order matters:
		/// specials and grab or daze countdowns read the press and tap state before the reset block
		/// near the end clears them.
		/// </summary>
		void FixedUpdate(){
			float inputFinalHorizontal = inputHorizontal;
			float inputFinalVertical = inputVertical;

			float xSpeed = rigidbody2D.velocity.x;

			// Sign of the velocity before this step, 0 when stopped. The acceleration branches
			// compare it with the input direction to tell pushing forward from reversing.
			float lastDirection = 0;
			if(rigidbody2D.velocity.x != 0){
				lastDirection = Mathf.Sign(rigidbody2D.velocity.x);
			}

			float currentDirection = 0;
			if(inputFinalHorizontal > 0f){
				currentDirection = 1;
			}else if(inputFinalHorizontal < 0f){
				currentDirection = -1;
			}

			// Ground check using a 0.002-wide box about 0.3 below groundCheck, tested against the
			// stage layer mask.
			isGrounded = Physics2D.OverlapArea(new Vector2(groundCheck.position.x - 0.001f, groundCheck.position.y - 0.301f), new Vector2(groundCheck.position.x + 0.001f, groundCheck.position.y - 0.299f), (int)stageLayer);

			//Apply Jump

			if(!DisableJump()){
				// Air jumps need a fresh press, a remaining air jump and no ground contact. A
				// grounded press only starts the Jump animation (the branch below). The actual
				// takeoff happens on a later step, once AnimationTransition sets commandJumped,
				// and short hop versus full jump is decided then.
				if((inputJump && airJumps > 0 && !isGrounded) || (commandJumped && isGrounded)){
					float jumpForce = jumpVelocity;

					if(!isGrounded){
						airJumps--;

						SetAnimation("Rise");
					}else if(isShortHopping){
						jumpForce = hopVelocity;
					}

					isFastFalling = false;

					rigidbody2D.velocity = new Vector2(rigidbody2D.velocity.x, jumpForce);
				}else if(inputJump && isGrounded){
					SetAnimation("Jump");
				}
			}

			bool changedByInput = false;
			bool autoFlipped = false;

			//Special Attack Projectiles

			if(AnimHasTag("specialSide")){
				// While the side special stays on frame 2, the counter rises once per step and an
				// icicle spawns each time it passes 10. That is one icicle every 11 steps, placed
				// within ±0.64 horizontally (Next(-64, 65) / 100) and 0 to 0.40 above the
				// character. Leaving frame 2 resets the count.
				if(currentFrame == 2){
					sideSpecialCounter++;

					if(sideSpecialCounter > 10){
						sideSpecialCounter = 0;

						GameObject icicle = Instantiate(InteractableObjectList.icicleObject) as GameObject;
						icicle.GetComponent<Icicle>().owner = this.gameObject;
						icicle.GetComponent<Icicle>().interactableOwner = this;

						if(facing == -1){
							icicle.GetComponent<Icicle>().Flip();
						}

						icicle.GetComponent<Icicle>().staleMoveQueue = staleMoveQueue;
						icicle.transform.position = new Vector3(transform.position.x + InteractableObjectList.randomizer.Next(-64, 65)/100f, transform.position.y + InteractableObjectList.randomizer.Next(41)/100f, 0);
					}
				}else if(currentFrame > 2 && sideSpecialCounter > 0){
					sideSpecialCounter = 0;
				}
			}else if(AnimHasTag("specialDown")){
				if(currentFrame == 4 && !clapped){
					clapped = true;

					GameObject lightningObject = Instantiate(InteractableObjectList.lightningObject) as GameObject;
					lightningObject.GetComponent<Lightning>().owner = this.gameObject;
					lightningObject.GetComponent<Lightning>().interactableOwner = this;

					if(facing == -1){
						lightningObject.GetComponent<Lightning>().Flip();
					}

					lightningObject.GetComponent<Lightning>().staleMoveQueue = staleMoveQueue;
					// The lightning appears 2 units ahead of the character in the facing
					// direction, at the same height.
					lightningObject.transform.position = new Vector3(transform.position.x + 2 * facing, transform.position.y, 0);
				}else if(currentFrame > 4 && clapped){
					clapped = false;
				}
			}

			//Pocket Specials

			if(AnimHasTag("specialCharge") && !inputSpecialAttackConstant){
				// Releasing special during a charge starts the attack for the charge level
				// reached. Any other charge animation, such as Charge 0, drops back to Idle.
				if(currentAnimation.name == "Neutral Special Charge 2"){
					changedByInput = SetAnimation("Neutral Special Cyan");
				}else if(currentAnimation.name == "Neutral Special Charge 1"){
					changedByInput = SetAnimation("Neutral Special Yellow");
				}else{
					SetAnimation("Idle");
				}
			}

			//Pass Position To Child

			if(transform.parent != null){
				// A grabbed character is parented to its grabber and kept at the grabber's origin.
				// During the grabber's up throw, frames 1, 2 and 3 raise it by 0.12, 0.38 and
				// 0.58. The position is only rewritten when it differs.
				float verticalOffset = 0f;
				if(transform.parent.gameObject.GetComponent<Madotsuki>().AnimHasTag("throwU") && transform.parent.gameObject.GetComponent<Madotsuki>().currentFrame < 4){
					if(transform.parent.gameObject.GetComponent<Madotsuki>().currentFrame == 1){
						verticalOffset = 0.12f;
					}else if(transform.parent.gameObject.GetComponent<Madotsuki>().currentFrame == 2){
						verticalOffset = 0.38f;
					}else if(transform.parent.gameObject.GetComponent<Madotsuki>().currentFrame == 3){
						verticalOffset = 0.58f;
					}
				}

				Vector3 verticalOffsetVector = new Vector3(0f, verticalOffset, 0f);

				if(transform.position != transform.parent.position + verticalOffsetVector){
					transform.localPosition = verticalOffsetVector;
				}
			}

			//Stun Counter

			if(grabDuration > 0f && transform.parent != null && !transform.parent.gameObject.GetComponent<Madotsuki>().AnimHasTag("throw")){
				// The grab escape timer drops by 1 per step, plus 14.3 on a button press and 8 on
				// a fresh tap. A step with both costs 23.3. It is paused while the grabber plays a
				// throw and clamped at 0.
				grabDuration -= 1f;

				if(inputStandardAttack || inputSpecialAttack || inputShield || inputGrab){
					grabDuration -= 14.3f;
				}

				if(tapCounterList[(int)Inputs.UP] >= tapCounterStart || tapCounterList[(int)Inputs.DOWN] >= tapCounterStart || tapCounterList[(int)Inputs.LEFT] >= tapCounterStart || tapCounterList[(int)Inputs.RIGHT] >= tapCounterStart){
					grabDuration -= 8f;
				}

				if(grabDuration < 0f){
					grabDuration = 0f;
				}
			}

			//Daze Counter
			
			if(dazeTime > 0){
				// The Daze Wakeup switch happens near the end of this step, once the count reaches
				// 0.
				dazeTime -= 1;
				
				// Presses and taps each take off one extra daze tick, and the value never goes
				// below 0. This runs before the one-frame inputs and tap counters are reset below.
				if(inputStandardAttack || inputSpecialAttack || inputShield || inputGrab){
					dazeTime -= 1;
				}
				
				if(tapCounterList[(int)Inputs.UP] >= tapCounterStart || tapCounterList[(int)Inputs.DOWN] >= tapCounterStart || tapCounterList[(int)Inputs.LEFT] >= tapCounterStart || tapCounterList[(int)Inputs.RIGHT] >= tapCounterStart){
					dazeTime -= 1;
				}
				
				if(dazeTime < 0){
					dazeTime = 0;
				}
			}
			
			//Initialize Special Attacks

			if(!changedByInput && inputSpecialAttack){
				// The special direction is chosen like this: a horizontal input past 0.3 that is
				// at least as strong as vertical gives side, otherwise vertical past ±0.3 gives up
				// or down, otherwise neutral. Each choice lowers gravity (0.75, 0, 0.7 or 0.8
				// times fallGravity) until AnimationSet restores it. A pocket-special release this
				// step blocks all of them.
				if(Mathf.Abs(inputHorizontal) >= Mathf.Abs(inputVertical) && Mathf.Abs(inputHorizontal) > 0.3f){
					//Side Special

					if(AnimHasTag("canSpecialSide")){
						if((inputHorizontal < 0 && facing > 0) || (inputHorizontal > 0 && facing < 0)){
							Flip();

							autoFlipped = true;
						}

						changedByInput = SetAnimation("Side Special");
						currentAttack = "specialSide";

						rigidbody2D.gravityScale = fallGravity * 0.75f;
					}
				}else if(inputVertical > 0.3f){
					//Up Special

					if(AnimHasTag("canSpecialUp")){
						changedByInput = SetAnimation("Up Special");
						currentAttack = "specialUp";

						rigidbody2D.gravityScale = 0f;
					}
				}else if(inputVertical < -0.3f){
					//Down Special

					if(AnimHasTag("canSpecialDown")){
						changedByInput = SetAnimation("Down Special");
						currentAttack = "specialDown";

						rigidbody2D.gravityScale = fallGravity * 0.7f;
					}
				}else{
					//Neutral Special

					if(AnimHasTag("canSpecialNeutral")){
						changedByInput = SetAnimation("Neutral Special Charge 0");
						currentAttack = "specialNeutral";

						rigidbody2D.gravityScale = fallGravity * 0.8f;
					}
				}
			}

			//Up Special Boost

			if(AnimHasTag("specialUp")){
				// The up special's vertical speed is set to 3.8637 again on every step it is
				// tagged, and gravity is 0 from its start.
				rigidbody2D.velocity = new Vector2(1.5f * 0.6902f * facing, 3.8637f);
			}

			//Calculate Speed

			if(isGrounded){
				//Grounded Direct Inputs

				if(!changedByInput && inputStandardAttack){
					// Ground attacks are tried in priority order: shield with attack becomes a
					// grab, running gives a dash attack, then recent side, down or up taps give
					// smashes, then the dominant axis past 0.3 gives tilts, and otherwise a
					// standard attack. A smash needs its tap counter above 0, so the tap must have
					// been recent.
					if(inputShield && AnimHasTag("canGrab")){
						inputGrab = true;
					}else if(AnimHasTag("run")){
						changedByInput = SetAnimation("Dash Attack");
						currentAttack = "dashAttack";
					}else if(sideTap > 0 && sideTap > tapCounterList[(int)Inputs.DOWN] && sideTap > tapCounterList[(int)Inputs.UP]){
						if(AnimHasTag("canSmashSide")){
							if((tapCounterList[(int)Inputs.LEFT] > tapCounterList[(int)Inputs.RIGHT] && facing > 0) || (tapCounterList[(int)Inputs.LEFT] < tapCounterList[(int)Inputs.RIGHT] && facing < 0)){
								Flip();

								autoFlipped = true;
							}

							changedByInput = SetAnimation("Side Smash Startlag");

							currentAttack = "smashSide";
						}
					}else if(tapCounterList[(int)Inputs.DOWN] > 0 && tapCounterList[(int)Inputs.DOWN] > tapCounterList[(int)Inputs.UP]){
						if(AnimHasTag("canSmashDown")){
							if(facing == 1){
								changedByInput = SetAnimation("Down Smash Startlag");
							}else{
								changedByInput = SetAnimation("Down Smash Startlag Mirrored");
							}

							currentAttack = "smashDown";
						}
					}else if(tapCounterList[(int)Inputs.UP] > 0 && tapCounterList[(int)Inputs.UP] > tapCounterList[(int)Inputs.DOWN]){
						if(AnimHasTag("canSmashUp")){
							if(facing == 1){
								changedByInput = SetAnimation("Up Smash Startlag");
							}else{
								changedByInput = SetAnimation("Up Smash Startlag Mirrored");
							}

							currentAttack = "smashUp";
						}
					}else if(Mathf.Abs(inputHorizontal) >= Mathf.Abs(inputVertical) && Mathf.Abs(inputHorizontal) > 0.3f){
						if(AnimHasTag("canTiltSide")){
							if((inputHorizontal < 0 && facing > 0) || (inputHorizontal > 0 && facing < 0)){
								Flip();

								autoFlipped = true;
							}

							changedByInput = SetAnimation("Side Tilt");

							currentAttack = "tiltSide";
						}
					}else if(inputVertical > 0.3f){
						if(AnimHasTag("canTiltUp")){
							if(facing == 1){
								changedByInput = SetAnimation("Up Tilt");
							}else{
								changedByInput = SetAnimation("Up Tilt Mirrored");
							}

							currentAttack = "tiltUp";
						}
					}else if(inputVertical < -0.3f){
						if(AnimHasTag("canTiltDown")){
							changedByInput = SetAnimation("Down Tilt");

							currentAttack = "tiltDown";
						}
					}else if(AnimHasTag("canStandardAttack")){
						changedByInput = SetAnimation("Standard Attack");

						currentAttack = "standardAttack";
					}
				}else if(inputStandardAttackConstant && currentAnimation.name == "Standard Attack Endlag"){
					// Holding attack through the standard attack's endlag chains another standard
					// attack. Releasing during a smash charge moves on to that animation's
					// transitionTo.
					changedByInput = SetAnimation("Standard Attack");
				}else if(AnimHasTag("smashCharge") && !inputStandardAttackConstant){
					changedByInput = SetAnimation(currentAnimation.transitionTo);
				}

				//Shielding

				if(!changedByInput && inputShieldConstant && AnimHasTag("canShield")){
					// The shield starts while the button is held. The held flag is cleared on each
					// step, so in player control it reflects the latest Update.
					changedByInput = SetAnimation("Shield");

					shieldObject.GetComponent<ShieldObject>().Activate();
				}

				if(AnimHasTag("shield")){
					// Inside the shield, release ends it. Health at 0 or below breaks it and
					// launches the character up at 10. A fresh left or right tap (not both) rolls,
					// and a fresh down tap sidesteps. Every exit except the break turns the shield
					// object off.
					if(!inputShieldConstant){
						changedByInput = SetAnimation("Shield Endlag");

						shieldObject.GetComponent<ShieldObject>().Deactivate();
					}else if(shieldObject.GetComponent<ShieldObject>().health <= 0){
						shieldObject.GetComponent<ShieldObject>().BreakShield();

						changedByInput = SetAnimation("Shield Break Tumble");

						rigidbody2D.velocity = new Vector2(rigidbody2D.velocity.x, 10f);
					}else if((tapCounterList[(int)Inputs.LEFT] >= tapCounterStart && tapCounterList[(int)Inputs.RIGHT] < tapCounterStart) || (tapCounterList[(int)Inputs.RIGHT] >= tapCounterStart && tapCounterList[(int)Inputs.LEFT] < tapCounterStart) || (tapCounterList[(int)Inputs.DOWN] >= tapCounterStart && tapCounterList[(int)Inputs.UP] < tapCounterStart)){
						//Shield Lock

						if(tapCounterList[(int)Inputs.LEFT] >= tapCounterStart && tapCounterList[(int)Inputs.RIGHT] < tapCounterStart){
							changedByInput = SetAnimation("Roll Left Startlag");
						}else if(tapCounterList[(int)Inputs.RIGHT] >= tapCounterStart && tapCounterList[(int)Inputs.LEFT] < tapCounterStart){
							changedByInput = SetAnimation("Roll Right Startlag");
						}else{
							changedByInput = SetAnimation("Sidestep");
						}

						shieldObject.GetComponent<ShieldObject>().Deactivate();
					}
				}

				//Throwing

				if(!changedByInput && AnimHasTag("canGrab") && inputGrab){
					// Grab starts a dash grab while running. While already grabbing, the dominant
					// axis past 0.3 picks a throw relative to facing. With no direction, attack
					// gives a pummel. Equal axes pick no throw.
					if(AnimHasTag("run")){
						changedByInput = SetAnimation("Dash Grab");
					}else{
						changedByInput = SetAnimation("Grab");
					}
				}else if(!changedByInput && AnimHasTag("grabbing")){
					if(Mathf.Abs(inputHorizontal) > 0.3f && Mathf.Abs(inputHorizontal) > Mathf.Abs(inputVertical)){
						if(inputHorizontal * facing > 0.3f){
							changedByInput = SetAnimation("Forward Throw");
						}else if(inputHorizontal * facing < -0.3f){
							changedByInput = SetAnimation("Backward Throw");
						}
					}else if(Mathf.Abs(inputVertical) > 0.3f && Mathf.Abs(inputVertical) > Mathf.Abs(inputHorizontal)){
						if(inputVertical > 0.3f){
							changedByInput = SetAnimation("Upward Throw");
						}else if(inputVertical < -0.3f){
							changedByInput = SetAnimation("Downward Throw");
						}
					}else if(inputStandardAttack){
						changedByInput = SetAnimation("Pummel");
					}
				}

				//Taunting

				if(!changedByInput && AnimHasTag("canTaunt") && inputTaunt){
					// Taunt direction: up when vertical exceeds |horizontal|, down when it is
					// below -|horizontal|, otherwise side, turning first to face the horizontal
					// input.
					if(inputVertical > Mathf.Abs(inputHorizontal)){
						if(facing > 0){
							changedByInput = SetAnimation("Up Taunt");
						}else{
							changedByInput = SetAnimation("Up Taunt Mirrored");
						}
					}else if(inputVertical < -Mathf.Abs(inputHorizontal)){
						if(facing > 0){
							changedByInput = SetAnimation("Down Taunt");
						}else{
							changedByInput = SetAnimation("Down Taunt Mirrored");
						}
					}else{
						if(inputHorizontal != 0){
							if((inputHorizontal < 0 && facing > 0) || (inputHorizontal > 0 && facing < 0)){
								Flip();

								autoFlipped = true;
							}
						}

						if(facing > 0){
							changedByInput = SetAnimation("Side Taunt");
						}else{
							changedByInput = SetAnimation("Side Taunt Mirrored");
						}
					}
				}

				//Recovering From Lie Down

				if(!changedByInput && AnimHasTag("lie")){
					// Getting up from lying: a fresh left or right tap rolls that way, and a fresh
					// up tap or a shield press stands up in place. Since && binds tighter than ||,
					// the shield press counts even without an up tap.
					if((tapCounterList[(int)Inputs.LEFT] >= tapCounterStart && tapCounterList[(int)Inputs.RIGHT] < tapCounterStart) || (tapCounterList[(int)Inputs.RIGHT] >= tapCounterStart && tapCounterList[(int)Inputs.LEFT] < tapCounterStart) || (tapCounterList[(int)Inputs.UP] >= tapCounterStart && tapCounterList[(int)Inputs.DOWN] < tapCounterStart || inputShield)){
						if(tapCounterList[(int)Inputs.LEFT] >= tapCounterStart && tapCounterList[(int)Inputs.RIGHT] < tapCounterStart){
							changedByInput = SetAnimation("LieToRollLeft Startlag");
						}else if(tapCounterList[(int)Inputs.RIGHT] >= tapCounterStart && tapCounterList[(int)Inputs.LEFT] < tapCounterStart){
							changedByInput = SetAnimation("LieToRollRight Startlag");
						}else{
							changedByInput = SetAnimation("LieToNeutral");
						}
					}
				}
				
				//Roll Displacement
				
				if(AnimHasTag("rollLeft") && !AnimHasTag("startlag") && !AnimHasTag("endlag")){
					// Rolls move the body 0.1 per step directly, only during the active part of
					// the roll (not in startlag or endlag).
					rigidbody2D.position = new Vector2(rigidbody2D.position.x - 0.1f, rigidbody2D.position.y);
				}
				
				if(AnimHasTag("rollRight") && !AnimHasTag("startlag") && !AnimHasTag("endlag")){
					rigidbody2D.position = new Vector2(rigidbody2D.position.x + 0.1f, rigidbody2D.position.y);
				}
				
				//Non-Input Ground State Transitions

				if(!changedByInput && ((!AnimHasTag("aerial") && AnimHasTag("movementDependent")) || (AnimHasTag("aerial") && AnimHasTag("breakOnStateChange") && rigidbody2D.velocity.y < 0))){
					//Ground State
					
					if(currentDirection != 0){
						// With direction input, movement-dependent animations, and falling aerial
						// ones that break on state change, become Run or Walk, following the
						// isRunning latch. Without input they become Idle.
						if(isRunning && !AnimHasTag("run")){
							SetAnimation("Run");
						}else if(!isRunning && !AnimHasTag("walk")){
							SetAnimation("Walk");
						}
					}else if(currentAnimation.name != "Idle" && currentDirection == 0){
						SetAnimation("Idle");
					}
				}else if(!changedByInput && AnimHasTag("aerial") && AnimHasTag("landlagOnStateChange")){
					// Aerial animations tagged for landlag switch to the animation of the same
					// name with " Landlag" added.
					SetAnimation(currentAnimation.name + " Landlag");
				}
				
				//Determine Speed
				
				airJumps = maxAirJumps;
				// Any grounded step restores all air jumps and ends a fast fall.
				isFastFalling = false;
				
				// Running latches: it needs Run held while moving and only ends when direction
				// input returns to 0, so releasing Run mid-run keeps running.
				if(currentDirection != 0 && inputRun){
					isRunning = true;
				}else if(currentDirection == 0){
					isRunning = false;
				}
				
				float acceleration;
				float speedCap;
				if(isRunning){
					acceleration = runAcceleration;
					speedCap = maxRunSpeed;
				}else{
					acceleration = walkAcceleration;
					speedCap = maxWalkSpeed;
				}
				
				// The dash attack holds speed at full run speed in the facing direction, whatever
				// the input.
				if(AnimHasTag("dashAttack")){
					xSpeed = maxRunSpeed * facing;
				}else{
					// Acceleration only applies when moving is allowed and the input does not
					// oppose the current motion. The result is capped, for example 2.93 + 4.27
					// while walking caps at the run speed of 4.27.
					if(!DisableMovement() && currentDirection != 0 && (lastDirection == 0 || lastDirection == currentDirection)){
						//Acceleration
						
						xSpeed += acceleration * currentDirection;
						
						if(Mathf.Abs(xSpeed) > speedCap){
							xSpeed = speedCap * currentDirection;
						}
					}else if(lastDirection != 0){
						// Friction pulls speed toward 0 and clamps it when the sign would flip:
						// 0.1 - 0.12 gives -0.02, which becomes 0.
						if(currentDirection == 0 || DisableMovement()){
							//Idle Traction
							
							xSpeed -= idleTraction * lastDirection;
							
							float xSpeedTest = xSpeed * lastDirection;
							if(xSpeedTest < 0){
								xSpeed = 0;
							}
						}else{
							//Slide To Stop
							
							float velocityRatio = Mathf.Abs(xSpeed) / stopTraction;
							
							// The ratio is taken before slowing. At or above 0.8 speed drops by
							// 0.8 per step. Below it the character turns at once: moving right at
							// 0.4 with left input gives ratio 0.5, so the new speed is 2.93 × 0.5
							// × -1, about -1.47.
							xSpeed -= stopTraction * lastDirection;
							
							if(velocityRatio < 1){
								xSpeed = acceleration * (1f - velocityRatio) * currentDirection;
							}
						}
					}
				}

				//Face Direction Of Movement

				if(!autoFlipped){
					// The character turns to face the sign of the new horizontal speed, except on
					// steps where an attack or taunt already turned it deliberately.
					float movementDirection = 0;
					if(xSpeed != 0){
						movementDirection = Mathf.Sign(xSpeed);
					}

					if(movementDirection != facing && movementDirection != 0){
						Flip();
					}
				}
			}else{
				//Transition To Air

				if(AnimHasTag("grounded")){
					// Leaving the ground during a grounded animation switches to Air Transition or
					// Tumble, depending on its tags.
					if(AnimHasTag("breakOnStateChange")){
						SetAnimation("Air Transition");
					}else if(AnimHasTag("tumbleOnStateChange")){
						SetAnimation("Tumble");
					}
				}

				//Aerial Direct Inputs

				if(!changedByInput && inputStandardAttack){
					// The aerial attack comes from the dominant axis past a 0.1 dead zone, with
					// ties going to lastAxisInput. Forward and back are relative to facing.
					// Neutral air needs both axes within 0.1.
					if(AnimHasTag("canAirFront") && inputHorizontal * facing > 0.1f && (Mathf.Abs(inputHorizontal) > Mathf.Abs(inputVertical) || (Mathf.Abs(inputHorizontal) == Mathf.Abs(inputVertical) && lastAxisInput == 0))){
						changedByInput = SetAnimation("Forward Air");
						currentAttack = "airF";
					}else if(AnimHasTag("canAirBack") && inputHorizontal * facing < -0.1f && (Mathf.Abs(inputHorizontal) > Mathf.Abs(inputVertical) || (Mathf.Abs(inputHorizontal) == Mathf.Abs(inputVertical) && lastAxisInput == 0))){
						changedByInput = SetAnimation("Backward Air");
						currentAttack = "airB";
					}else if(AnimHasTag("canAirUp") && inputVertical > 0.1f && (Mathf.Abs(inputHorizontal) < Mathf.Abs(inputVertical) || (Mathf.Abs(inputHorizontal) == Mathf.Abs(inputVertical) && lastAxisInput == 1))){
						changedByInput = SetAnimation("Upward Air");
						currentAttack = "airU";
					}else if(AnimHasTag("canAirDown") && inputVertical < -0.1f && (Mathf.Abs(inputHorizontal) < Mathf.Abs(inputVertical) || (Mathf.Abs(inputHorizontal) == Mathf.Abs(inputVertical) && lastAxisInput == 1))){
						changedByInput = SetAnimation("Downward Air");
						currentAttack = "airD";
					}else if(AnimHasTag("canAirNeutral") && Mathf.Abs(inputHorizontal) <= 0.1f && Mathf.Abs(inputVertical) <= 0.1f){
						changedByInput = SetAnimation("Neutral Air");
						currentAttack = "airN";
					}
				}

				//Fast Fall

				if(changedByInput){
					// Starting an aerial attack restarts the fast-fall count.
					fastFallTimer = 0;
				}

				if(inputFinalVertical < -0.5f && !isFastFalling && rigidbody2D.velocity.y < 0){
					fastFallTimer += 1;
				}

				// Down held below -0.5 while falling counts up once per step. On the 4th
				// consecutive step fast falling starts. Easing the stick off resets the count.
				if(fastFallTimer > 3){
					isFastFalling = true;
					rigidbody2D.velocity = new Vector2(rigidbody2D.velocity.x, rigidbody2D.velocity.y * fastFallMultiplier);
					fastFallTimer = 0;
				}else if(fastFallTimer > 0 && inputFinalVertical >= -0.5f){
					fastFallTimer = 0;
				}

				//Dodges

				if(!changedByInput && AnimHasTag("canDodge") && inputShield){
					// The shield button in the air starts an air dodge.
					changedByInput = SetAnimation("Air Dodge");
				}
				
				//Determine Speed
				
				float yVelocity = rigidbody2D.velocity.y;
				
				// In hitstun or tumble, a fall faster than maxFallSpeed is slowed each step by
				// airFriction plus gravity times gravityScale / 60, and never pushed past
				// maxFallSpeed. Otherwise the speed is clamped straight to maxFallSpeed.
				if(isFastFalling){
					yVelocity = maxFastFallSpeed;
				}else if(yVelocity < maxFallSpeed){
					if(AnimHasTag("hitstun") || AnimHasTag("tumble")){
						yVelocity += airFriction - Physics2D.gravity.y * rigidbody2D.gravityScale / 60f;
						
						if(yVelocity > maxFallSpeed){
							yVelocity = maxFallSpeed;
						}
					}else{
						yVelocity = maxFallSpeed;
					}
				}
				
				//Air State Transition

				if(currentAnimation.name == "Rise" && yVelocity <= 0){
					// Rise animations end once upward speed reaches 0.
					SetAnimation("Air Transition");
				}
				
				if(currentAnimation.name == "Helpless Rise" && yVelocity <= 0){
					SetAnimation("Helpless Air Transition");
				}
				
				// Vertical velocity is written here. Horizontal velocity comes from xSpeed at the
				// end of the step.
				rigidbody2D.velocity = new Vector2(rigidbody2D.velocity.x, yVelocity);
				
				// Same scheme as on the ground with air values. Reversing at 0.2 gives a ratio of
				// about 0.79 against the 0.253 traction, so the new speed is about 0.187 × 0.21,
				// roughly 0.04 in the input direction.
				if(!DisableMovement() && currentDirection != 0 && (lastDirection == 0 || lastDirection == currentDirection)){
					//Air Acceleration
					
					xSpeed += airAcceleration * currentDirection;
					
					if(Mathf.Abs(xSpeed) > maxAirSpeed){
						xSpeed = maxAirSpeed * currentDirection;
					}
				}else if(lastDirection != 0){
					if(currentDirection == 0){
						//Air Friction
						
						xSpeed -= airFriction * lastDirection;
						
						float xSpeedTest = xSpeed * lastDirection;
						if(xSpeedTest < 0){
							xSpeed = 0;
						}
					}else{
						//Slide To Stop
						
						float airTraction = airAcceleration + airDeceleration + airFriction;
						float velocityRatio = Mathf.Abs(xSpeed) / airTraction;
						
						xSpeed -= airTraction * lastDirection;
						
						if(velocityRatio < 1){
							xSpeed = airAcceleration * (1f - velocityRatio) * currentDirection;
						}
					}
				}
			}
			
			//Script Function On State Change
			
			if((AnimHasTag("grounded") && !isGrounded) || (AnimHasTag("aerial") && isGrounded)){
				// A flinch that changes between ground and air swaps to the matching flinch
				// variant on the same frame.
				if(AnimHasTag("scriptOnStateChange")){
					if(currentAnimation.name == "Flinch Ground"){
						SetAnimation("Flinch Air", currentFrame, 0f, false);
					}else if(currentAnimation.name == "Flinch Air"){
						SetAnimation("Flinch Ground", currentFrame, 0f, false);
					}
				}
			}

			// All branches above only adjust xSpeed, and this single write applies it.
			rigidbody2D.velocity = new Vector2(xSpeed, rigidbody2D.velocity.y);
			
			//Reset One-Frame Variables
			
			inputRun = false;
			
			// Held flags are cleared too. Player input rewrites them on every Update, while the AI
			// only sets them together with a press.
			commandJumped = false;
			
			inputJump = false;
			
			inputStandardAttack = false;
			inputStandardAttackConstant = false;
			
			inputSpecialAttack = false;
			inputSpecialAttackConstant = false;
			
			inputShield = false;
			inputShieldConstant = false;
			
			inputGrab = false;
			inputGrabConstant = false;
			
			inputTaunt = false;
			
			//Tapping
			
			if(tapCounterList[(int)Inputs.LEFT] > 0){
				// Counters drop by one per physics step. A tap therefore reads at least
				// tapCounterStart only on the first step after it, which is what the fresh-tap
				// checks rely on.
				tapCounterList[(int)Inputs.LEFT]--;
			}
			
			if(tapCounterList[(int)Inputs.RIGHT] > 0){
				tapCounterList[(int)Inputs.RIGHT]--;
			}

			if(tapCounterList[(int)Inputs.DOWN] > 0){
				tapCounterList[(int)Inputs.DOWN]--;
			}
			
			if(tapCounterList[(int)Inputs.UP] > 0){
				tapCounterList[(int)Inputs.UP]--;
			}
			
			//Absolute Out Of Bounds Correction
			
			if(transform.position.y < -10f || transform.position.y > 10f || transform.position.x < -10f || transform.position.x > 10f){
				// A character beyond ±10 on either axis is put back at (0, 1) with no velocity and
				// 0 damage, in the Fall animation, and the damage text is refreshed.
				transform.position = new Vector2(0f, 1f);
				
				rigidbody2D.velocity = new Vector2(0f, 0f);
				
				damage = 0;
				
				SetAnimation("Fall");
				
				UpdateText();
			}

			//Deactivate Shield Outside Shield Animations
			
			if(shieldObject.GetComponent<ShieldObject>().activeBool && !AnimHasTag("shield")){
				// The shield object is turned off whenever the animation is not a shield one, then
				// updated on every step.
				shieldObject.GetComponent<ShieldObject>().Deactivate();
			}
			
			shieldObject.GetComponent<ShieldObject>().UpdateShield();
			
			//Animation Frame Control
			
			frameCurrentTime = Time.fixedTime * 1000;
			// Frame timing uses the physics clock in milliseconds.
			AnimateFrames();
			
			if(hitboxObjectArray.Count > 0 || grabboxObjectArray.Count > 0){
				// Collisions are only tested while this character has active hitboxes or
				// grabboxes.
				InteractableObjectList.TestForCollisions(this);
			}
			
			//Edge Collider Transformation
			
			if(edgeCollider.layer == 2 && Landlocked()){
				// The edge collider's layer switches between 2 and 14 depending on Landlocked(),
				// and is changed only when the current layer does not match.
				edgeCollider.layer = 14;
			}else if(edgeCollider.layer == 14 && !Landlocked()){
				edgeCollider.layer = 2;
			}
			
			//Daze Wakeup
			
			if(AnimHasTag("daze") && dazeTime <= 0){
				SetAnimation("Daze Wakeup");
			}
			
			//Sprite Display Adjustment

			Vector3 rotationVector = sprite.transform.localEulerAngles;
			// Sprite rotation and scale follow the current frame, mirrored by facing. They are
			// written only when they differ.
			if(rotationVector.z != currentAnimation.frames[currentFrame].rotation * -facing % 360){
				sprite.transform.localEulerAngles = new Vector3(0f, 0f, currentAnimation.frames[currentFrame].rotation * -facing % 360f);
			}

			Vector3 scaleVector = sprite.transform.localScale;
			if(scaleVector.x * facing != currentAnimation.frames[currentFrame].scale.x || scaleVector.y != currentAnimation.frames[currentFrame].scale.y){
				sprite.transform.localScale = new Vector3(currentAnimation.frames[currentFrame].scale.x * facing, currentAnimation.frames[currentFrame].scale.y, sprite.transform.localScale.z);
			}
		}

		//Public Functions

		public override bool ChangeAnimation(string animationTag = "", int startFrame = 0, float animationParameter = float.NaN){
			// An empty tag falls back to the queued tag, consuming it, and returns false when none
			// is queued. A NaN parameter takes the queued one and resets it to 0. A hitstun with a
			// parameter of 80 or less becomes a ground or air flinch, larger ones become Hitstun.
			// Other tags besides rebound return false.
			if(animationTag == string.Empty){
				if(queuedAnimationTag == string.Empty){
					return false;
				}else{
					animationTag = queuedAnimationTag;
					queuedAnimationTag = string.Empty;
				}
			}
			
			if(float.IsNaN(animationParameter)){
				animationParameter = queuedAnimationParameter;
				queuedAnimationParameter = 0f;
			}

			if(animationTag == "hitstun"){
				string animation = "Hitstun";
				
				if(animationParameter <= 80f){
					if(isGrounded){
						animation = "Flinch Ground";
					}else{
						animation = "Flinch Air";
					}
				}
				
				return SetAnimation(animation, startFrame, animationParameter);
			}else if(animationTag == "rebound"){
				return SetAnimation("Rebound", startFrame, animationParameter);
			}
			
			return false;
		}

		//Delegate Functions

		protected override void AnimationTransition(){
			// The Jump animation's transition triggers the grounded takeoff on the next
			// FixedUpdate. It is a short hop when jump is no longer held at that moment.
			if(currentAnimation.name == "Jump"){
				commandJumped = true;
				
				isShortHopping = !inputJumpConstant;
			}
		}
		
		protected override void AnimationSet(InteractableObject.Animations lastAnimation){
			base.AnimationSet(lastAnimation);
			
			// Leaving any special animation for a non-special one restores the normal gravity that
			// the special lowered.
			if(AnimHasTag("special", lastAnimation) && !AnimHasTag("special")){
				rigidbody2D.gravityScale = fallGravity;
			}
		}
		
		public override void UpdateText(){
			string playerAssociation = "1";
			if(aiControl){
				playerAssociation = "2";
			}
			
			// The cast truncates fractional damage toward zero for display.
			int displayDamage = (int)damage;
			
			textReference.text = "Player " + playerAssociation + " Damage: " + displayDamage;
		}
	}
}
