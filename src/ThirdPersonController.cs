/*
 * Drives the player avatar on every physics step. Move expires timed bonuses, eases the avatar's
 * size and magnet radius, probes for ground and walls, applies jump, run or climb velocity and
 * records the highest height reached. Giant and superman bonuses set a target size and a timer,
 * and while either lasts the avatar smashes hard bricks above it. The ground probe also tells the
 * level which floors to reactivate or deactivate and reports a floor number to the game. Start
 * doubles as the reset that ResetAvatar calls.
 */
using UnityEngine;
using GameAnalyticsSDK;

public class ThirdPersonController : MonoBehaviour {

	private Rigidbody m_Rigidbody;
	private Animator m_Animator;
	public bool m_IsGrounded;
	public bool m_BackAgainstWall;
	public bool m_FaceAgainstWall;
	private float m_OrigGroundCheckDistance;
	private float m_TurnAmount;
	private float m_ForwardAmount;
	private Vector3 m_GroundNormal;
	private float m_CapsuleHeight;
	private Vector3 m_CapsuleCenter;
	private CapsuleCollider m_Capsule;
	/// <summary>
	/// Current size multiplier. It starts at 1.3, and Start targets 1, so the avatar eases down to
	/// normal size after spawning.
	/// </summary>
	float Scale_Coef = 1.3f;
	float TargetScale_Coef;

	/// <summary>
	/// Magnet trigger radius; 0.9 is its resting value, and reaching it again ends the magnet.
	/// </summary>
	float MagnetSize = 0.9f;
	float TargetMagnetSize_Coef;

	float NormalScale_Coef = 1f;
	public GameObject Shield;
	Vector3 latestPos = Vector3.zero;

	bool jumping = false;

	bool isGiant = false;
	float GiantUntil = 0;
	bool isSuperMan = false;
	float SuperManUntil = 0;
	bool hasMagnet = false;
	float MagnetUntil = 0;
	bool hasShield = false;
	float ShieldUntil = 0;

	public GameObject MagnetArea;

	/// <summary>
	/// Largest 3 × Game.GetFloor() seen since Start. The avatar is snapped back up if it falls more
	/// than 0.6 below this height.
	/// </summary>
	float maxFloor = 0;

	public bool hasTopHat = false;
	float TopHatUntil = 0;

	bool isDying;

	GameObject LowestDea;

	float nextMagnetWaveSound;
	[SerializeField] float m_MovingTurnSpeed = 360f;
	[SerializeField] float m_StationaryTurnSpeed = 180f;
	[Range(1f, 4f)][SerializeField] float m_GravityMultiplier = 2f;
	[SerializeField] float m_RunCycleLegOffset = 0.2f;
	[SerializeField] float m_MoveSpeedMultiplier = 1f;
	[SerializeField] float m_AnimSpeedMultiplier = 1f;
	[SerializeField] float m_GroundCheckDistance = 0.1f;
	const float k_Half = 0.5f;

	bool isStuck;
	int stuckForNBFrames;
	bool unstuckMe;

	/// <summary>
	/// Floor heights from the previous CheckGroundStatus call, compared with the current ones to
	/// decide when Flz reactivates or deactivates passes.
	/// </summary>
	float HighestFloorActivated;
	float LowestFloorDeactivated = 0.6f;

	/// <summary>
	/// Start clears all five bonus flags and timers and moves the avatar back to spawn, but it
	/// leaves Scale_Coef alone, so a giant avatar eases back to normal over the following steps.
	/// </summary>
	public void ResetAvatar() {
		Start();
	}

	/// <summary>
	/// A shield counts here, but CanTransform, which Die consults, looks only at giant and
	/// superman.
	/// </summary>
	public bool Invincible() {
		if (isGiant || isSuperMan || hasShield) {
			return true;
		} else {
			return false;
		}
	}
	
	// Use this for initialization
	void Start () {

		maxFloor = 0;
		isDying = false;

		TargetScale_Coef = NormalScale_Coef;
		TargetMagnetSize_Coef = 0.9f;
		isGiant = false;
		isSuperMan = false;
		MagnetArea.SetActive(false);
		hasMagnet = false;
		hasTopHat = false;
		TopHatUntil = 0;
		GiantUntil = 0;
		SuperManUntil = 0;
		MagnetUntil = 0;
		ShieldUntil = 0;
		// This must run while hasShield still holds its old value, because DeactivateShield hides
		// the shield object only when the flag is true; the next line clears the flag when it did
		// not.
		DeactivateShield();
		hasShield = false;

		m_Animator = GetComponent<Animator>();
		m_Rigidbody = GetComponent<Rigidbody>();
		m_Capsule = GetComponent<CapsuleCollider>();
		m_CapsuleHeight = m_Capsule.height;
		m_CapsuleCenter = m_Capsule.center;

		if (GameObject.Find("Cape") != null) {
			Destroy(GameObject.Find("Cape"));
		}

		transform.position = new Vector3(0.017f, 0.178f, 0.214f);
		transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));

		// X position and all physics rotation are frozen, so the avatar stays in one plane and
		// turns only by direct rotation changes.
		m_Rigidbody.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionX;

		m_OrigGroundCheckDistance = m_GroundCheckDistance;

		jumping = false;

	}

	/// <summary>
	/// Reverses the running direction; CheckGroundStatus calls this when a wall is very close
	/// ahead.
	/// </summary>
	public void SwitchDirection() {
		transform.Rotate(0, 180, 0);
	}

	/// <summary>
	/// Moves Scale_Coef and MagnetSize toward their targets by at most 0.1 per call; going from 1
	/// to the giant target of 5 takes 40 calls. Each size change sets localScale to 0.15 × coef,
	/// publishes the coefficient to Flz and sets mass to max(1, coef / 1.5), giving 1 at normal
	/// size and about 3.33 at 5.
	/// </summary>
	void UpdateScaleCoef() {
		if (TargetScale_Coef != Scale_Coef) {
			Scale_Coef = Mathf.MoveTowards(Scale_Coef, TargetScale_Coef, 0.1f);
			Singleton<GameRoot>.Instance.Flz.Scale_Coef = Scale_Coef;
			transform.localScale = Vector3.one * 0.15f * Scale_Coef;
			m_Rigidbody.mass = Mathf.Max(1f, 1f * Scale_Coef / 1.5f);
		}

		// Giant and superman end only when the size is back at exactly normal, not when their
		// timers expire; the timers only reset the target. MoveTowards lands exactly on the
		// target, so the equality is reached, and the avatar stays invincible while it shrinks.
		if (Scale_Coef == NormalScale_Coef) {

			if (isGiant || isSuperMan) {
				if (isGiant) {
					isGiant = false;
				} else if (isSuperMan) {
					isSuperMan = false;
					transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, 0f)); 
					Destroy(GameObject.Find("Cape"));
				}
			}
		}

		if (TargetMagnetSize_Coef != MagnetSize) {
			MagnetSize = Mathf.MoveTowards(MagnetSize, TargetMagnetSize_Coef, 0.1f);
			MagnetArea.GetComponent<SphereCollider>().radius = MagnetSize;
		}

		// The wave sound repeats at most once a second. The magnet stays on until its radius has
		// eased back to exactly 0.9.
		if (hasMagnet == true) {
			if (nextMagnetWaveSound < Time.time) {
				Singleton<GameRoot>.Instance.SND.PlayMagneticWave();
				nextMagnetWaveSound = Time.time + 1.0f;
			}
			MagnetArea.transform.position = this.transform.position;
			if (MagnetSize == 0.9f) {
				hasMagnet = false;
				MagnetArea.SetActive(false);
			}
		}

		if (hasShield == true) {
			Shield.transform.position = new Vector3(0.144f, 0.155f + transform.position.y, transform.position.z);
		}
	}

	/// <summary>
	/// While giant or superman, a hard brick above the avatar's origin and within 1.3 of centre on
	/// z is broken. A BrickPart effect appears at its position, and the brick is queued for Flz to
	/// deactivate. Otherwise, bonus and checkpoint bricks fire when hit from below.
	/// </summary>
	void OnTriggerStay(Collider gameCollider) {

		if (isGiant || isSuperMan) {
			if (gameCollider.gameObject.layer == LayerMask.NameToLayer("HardBrick")) {
				if (gameCollider.gameObject.transform.position.y > transform.position.y) {
					if (Mathf.Abs(gameCollider.gameObject.transform.localPosition.z) <= 1.3f) {
						GameObject Part = Instantiate(Resources.Load("BrickPart")) as GameObject;
						Part.transform.localScale = gameCollider.gameObject.transform.lossyScale;
						Part.transform.position = Vector3.zero;
						Part.transform.localPosition = gameCollider.gameObject.transform.position;
						Singleton<GameRoot>.Instance.SND.PlayBrickBreakSound();
						// Leaving the HardBrick layer stops this trigger, which repeats every
						// physics step, from breaking the brick again, and takes it out of the
						// ground and wall probe mask.
						gameCollider.gameObject.layer = LayerMask.NameToLayer("Default");
						Singleton<GameRoot>.Instance.Flz.L_ToDeactivate.Add(gameCollider.gameObject);
					}
				}
			}
		
		} else {

			if (gameCollider.gameObject.tag == "BonusBrick") {
				BonusBlockScript tplate = gameCollider.gameObject.GetComponentInChildren<BonusBlockScript>();
				if (tplate != null) {
					// Fires only if the brick's centre is more than 0.25 × scale above the avatar
					// (0.25 at normal size), so side contact does nothing.
					if (gameCollider.gameObject.transform.position.y > transform.position.y + 0.25f * Scale_Coef) {
						tplate.SpinAndDie();
					}
				}
			} else if (gameCollider.gameObject.tag == "CheckPointBrick") {
				CheckPointBlockScript cppplate = gameCollider.gameObject.GetComponentInChildren<CheckPointBlockScript>();
				if (cppplate != null) {
					if (gameCollider.gameObject.transform.position.y > transform.position.y + 0.25f * Scale_Coef) {
						cppplate.SpinAndDie();
					}
				}
			}
		}
	}
	
	/// <summary>
	/// When the avatar is dying, only the size easing runs. Die's zero target then shrinks it away,
	/// and Resurect waits for that.
	/// </summary>
	public void Move(float fwd, float trn, bool jump) {
		if (isDying == false) {

			if (isGiant == true) {
				if (Time.time > GiantUntil) {
					LeaveGiant();
				}
			}
			if (isSuperMan == true) {
				if (Time.time > SuperManUntil) {
					LeaveSuperMan();
				}
			}
			if (hasMagnet == true) {
				if (Time.time > MagnetUntil) {
					DeactivateMagnet();
				}
			}
			if (hasTopHat == true) {
				if (Time.time > TopHatUntil) {
					DeactivateTopHat();
				}
			}
			if (hasShield == true) {
				if (Time.time > ShieldUntil) {
					DeactivateShield();
				}
			}

			UpdateScaleCoef();
			
			CheckGroundStatus();

			// A press latches a jump only while some surface touches the avatar; UpdateAnimator
			// applies and clears it in the same step.
			if (jump == true) {
				if (m_IsGrounded == true || m_BackAgainstWall == true || m_FaceAgainstWall == true) {
					jumping = true;
					Singleton<GameRoot>.Instance.SND.PlayJumpSound();
				}
			}
			m_TurnAmount = trn;
			m_ForwardAmount = fwd;
			UpdateAnimator();	

			if (transform.position.y > Singleton<GameRoot>.Instance.PlayerHighestPos) {
				Singleton<GameRoot>.Instance.PlayerHighestPos = transform.position.y;
			}
		} else {
			UpdateScaleCoef();
		}

	}
	
	
	void UpdateAnimator() {

		float uf = 3f * Singleton<GameRoot>.Instance.Game.GetFloor();
		if (uf > maxFloor) {
			maxFloor = uf;
		}
		if (m_Animator != null) {
			m_Animator.SetFloat("Forward", m_ForwardAmount);

			// Moving less than 0.03 since the last call counts as stuck. After 16 stuck calls in a
			// row, unstuckMe is set for one call and the count restarts.
			if (Vector3.Distance(transform.position, latestPos) < 0.03f) {
				isStuck = true;
			} else {
				isStuck = false;
			}
			if (isStuck == true) {
				stuckForNBFrames++;
				if (stuckForNBFrames > 15) {
					unstuckMe = true;
					stuckForNBFrames = 0;
					isStuck = false;
				} else {
					unstuckMe = false;
				}
			} else {
				unstuckMe = false;
				stuckForNBFrames = 0;
			}

			latestPos = transform.position;
		}

		if (isSuperMan == true) {

			// Superman flies straight up at 3 × scale, capped at 6, which the cap already reaches
			// at the superman target of 2.
			m_Rigidbody.velocity = transform.up * Mathf.Min(6f, 3f * Scale_Coef);

		} else {
			// The avatar is lifted onto the next step boundary above it, using a step of 0.6, or
			// 0.2 for z between 1.3 and 1.9. For example, at y = 1.0 with step 0.6, ceil(1.67) =
			// 2, giving y = 1.2 + 0.15 = 1.35. The avatar is also nudged 0.1 along its facing and
			// its velocity is cleared; a result below maxFloor uses maxFloor instead.
			if (unstuckMe == true) {
				float stepsize = 0.6f;
				if (transform.position.z > 1.3f) {
					if (transform.position.z < 1.9f) {
						stepsize = 0.2f;
					}
				}
				float currentstep = transform.position.y / stepsize;
			
				currentstep =  Mathf.Ceil(currentstep);
				if (currentstep * stepsize < maxFloor) {
					currentstep = maxFloor / stepsize;
				}


				float zshift = transform.forward.z * 0.1f;

				transform.position = new Vector3(transform.position.x, currentstep * stepsize + 0.15f, transform.position.z + zshift);
				m_Rigidbody.velocity = Vector3.zero;
			} else {
				// Velocity is zeroed before the impulse so jump height does not depend on earlier
				// falling speed. Ground takes priority over a wall behind, and that over a wall in
				// front, which flips the forward component to push away.
				if (jumping == true) {
					// As in Move, the ground or a wall behind or in front starts the jump.
					if (m_BackAgainstWall == true || m_IsGrounded == true || m_FaceAgainstWall == true) {
						Singleton<GameRoot>.Instance.JumpPool.UseJumpPart(Scale_Coef);
						if (m_IsGrounded == true) {
							m_Rigidbody.velocity = Vector3.zero;
							m_Rigidbody.AddForce((Vector3.Normalize(transform.up * 0.6f + transform.forward * 0.3f))  * 200f * Scale_Coef);
						} else {
							if (m_BackAgainstWall == true) {
								m_Rigidbody.velocity = Vector3.zero;
								m_Rigidbody.AddForce((Vector3.Normalize(transform.up * 0.6f + transform.forward * 0.3f)) * 200f * Scale_Coef);
							} else if (m_FaceAgainstWall == true) {
								m_Rigidbody.velocity = Vector3.zero;
								m_Rigidbody.AddForce((Vector3.Normalize(transform.up * 0.6f + transform.forward * -0.3f)) * 200f * Scale_Coef);
							}
						}
						jumping = false;
					}
				} else {
					if (m_IsGrounded == true && jumping == false) {
						Vector3 v = m_Rigidbody.velocity;
						v.x = transform.forward.x * 2f;
						v.z = transform.forward.z * 2f;
						m_Rigidbody.velocity = v;
					} else {
						// Falling with a wall behind clears z velocity, giving a wall slide with
						// its effect.
						if (m_BackAgainstWall == true && m_IsGrounded == false) {
							if (m_Rigidbody.velocity.y < 0f) {
								m_Rigidbody.velocity = new Vector3(m_Rigidbody.velocity.x, m_Rigidbody.velocity.y, 0f);
								Singleton<GameRoot>.Instance.JumpPool.UseWallSlideJumpPart(Scale_Coef);
							}
						}
					}
				
				}
			}
		}

		// A safety net for falls more than 0.6 below maxFloor: the avatar is placed 0.15 above
		// maxFloor, keeping its velocity.
		if (transform.position.y < maxFloor - 0.6f) {
			Debug.Log("falling anormaly!");
			transform.position = new Vector3(transform.position.x, maxFloor + 0.15f, transform.position.z);
		}

	}

	/// <summary>
	/// Giant and superman exclude each other and block the shield and magnet, but each Become or
	/// Activate call still renews its own bonus while it runs.
	/// </summary>
	bool CanTransform() {

		// is not already giant or superman
		if (isGiant || isSuperMan) {
			return false;
		}
		return true;
	}

	/// <summary>
	/// Acts only once Die's shrink has reached exactly 0; until then the call does nothing. It
	/// restarts the avatar at 0.5 and eases it back to normal.
	/// </summary>
	public void Resurect() {
		if (Scale_Coef == 0.0f) {
			
			isDying = false;
			TargetScale_Coef = NormalScale_Coef;
			Scale_Coef = 0.5f;
			
		}
	}



	/// <summary>
	/// Refused while giant or superman, or when the avatar is already dying. Otherwise it spawns
	/// death particles and targets zero size.
	/// </summary>
	public void Die() {

		if (CanTransform() == true && isDying == false) {
			GameObject Part = Instantiate(Resources.Load("DeathPartSystem")) as GameObject;
			Part.transform.localScale = Vector3.one * 0.2f;
			Part.transform.position = transform.position;
			
			isDying = true;
			TargetScale_Coef = 0.0f;
		}

	}
	
	
	public void LeaveGiant() {
		
		if (isGiant == true) {
			// The sound plays only while the target is still above normal, so repeated calls stay
			// silent.
			if (TargetScale_Coef > NormalScale_Coef) { 
				Singleton<GameRoot>.Instance.SND.PlayLeaveGiant();
			}
			TargetScale_Coef = NormalScale_Coef;
		}
		
	}
	
	
	public void BecomeGiant() {
		// A repeat pickup during giant renews the timer from now without replaying the sound.
		// Entering giant removes an active shield.
		if (CanTransform() == true || isGiant == true) {

			if (isGiant == false) {

				if (hasShield == true) {
					DeactivateShield();
				}
				Singleton<GameRoot>.Instance.SND.PlayBecomeGiant();

			}
			isGiant = true;
			TargetScale_Coef = 5.0f;
			GiantUntil = Time.time + Singleton<GameRoot>.Instance.Game.BonusGiantDuration;
		}
		
	}
	
	public void LeaveSuperMan() {
		
		if (isSuperMan == true) {
			
			if (TargetScale_Coef > NormalScale_Coef) { 
				Singleton<GameRoot>.Instance.SND.PlaySManLand();
			}
			TargetScale_Coef = NormalScale_Coef;
			
		}
		
	}

	public void BecomeSuperMan() {
		
		if (CanTransform() == true || isSuperMan == true) {
			
			if (isSuperMan == false) {
				
				if (hasShield == true) {
					DeactivateShield();
				}
				Singleton<GameRoot>.Instance.SND.PlaySManTakeOff();

				// The cape is named so that Start and UpdateScaleCoef can find and destroy it by
				// name.
				GameObject Cape = Instantiate(Resources.Load("Cape")) as GameObject;
				Cape.name = "Cape";
				Cape.transform.SetParent(this.transform);
				Cape.transform.localScale =  Vector3.one * 0.33f;
				Cape.transform.position = Vector3.zero;
				Cape.transform.localPosition = new Vector3(0f, 1.086f, -0.326f);
			} 
			isSuperMan = true;
			TargetScale_Coef = 2.0f;
			SuperManUntil = Time.time + Singleton<GameRoot>.Instance.Game.BonusSuperManDuration;
			transform.rotation = Quaternion.Euler(new Vector3(0f, -90f, 0f)); 
		}
		
	}
	
	public void DeactivateShield() {
		if (hasShield == true) {
			
			Shield.gameObject.SetActive(false);
			hasShield = false;
		}
	}
	
	public void ActivateShield() {
		
		if (CanTransform() == true || hasShield == true) {
			if (hasShield == false) {
				Shield.SetActive(true);
				hasShield = true;
			}
			ShieldUntil = Time.time + Singleton<GameRoot>.Instance.Game.BonusShieldDuration;
		}
	}

	public void DeactivateMagnet() {
		if (hasMagnet == true) {
			// This only shrinks the target; UpdateScaleCoef switches the area off once the radius
			// is back at 0.9.
			TargetMagnetSize_Coef = 0.9f;
		}
	}
	
	public void ActivateMagnet() {

		if (CanTransform() == true || hasMagnet == true) {
			if (hasMagnet == false) {
				MagnetArea.SetActive(true);
				hasMagnet = true;
			}
			// Growing from 0.9 to 5 at 0.1 per call takes 41 calls.
			TargetMagnetSize_Coef = 5.0f;
			MagnetUntil = Time.time + Singleton<GameRoot>.Instance.Game.BonusMagnetDuration;
		}
	}

	public void DeactivateTopHat () {
		if (hasTopHat == true) {
			hasTopHat = false;
			Singleton<GameRoot>.Instance.GUI.UpdateCoinsX2ActiveStatus(false);
		}
	}

	/// <summary>
	/// Unlike the other bonuses, this has no CanTransform check.
	/// </summary>
	public void ActivateTopHat () {
		hasTopHat = true;
		TopHatUntil = Time.time + Singleton<GameRoot>.Instance.Game.BonusMoneyDuration;
		
		Singleton<GameRoot>.Instance.GUI.UpdateCoinsX2ActiveStatus(true);


	}

	/// <summary>
	/// Because this handler is defined, the Animator leaves root motion to this script, and the
	/// empty body applies none.
	/// </summary>
	public void OnAnimatorMove()
	{

	}

	void CheckGroundStatus()
	{
		LayerMask mask = 1 << LayerMask.NameToLayer("HardBrick")| (1 << LayerMask.NameToLayer("SoftBrick"));
		RaycastHit hitInfo;
		
		bool newGrounded = false;
		if (isDying) {
			newGrounded = true;
		} else {

			// Two downward rays, just behind and just ahead of the origin and each
			// m_GroundCheckDistance × scale long, look for hard or soft bricks; either hit means
			// grounded. A dying avatar counts as grounded and skips every probe.
			if (Physics.Raycast(transform.position + transform.forward * -0.01f * Scale_Coef, Vector3.down, out hitInfo, m_GroundCheckDistance * Scale_Coef, mask)) {
				newGrounded = true;
			} else {
				if (Physics.Raycast(transform.position + transform.forward * 0.08f * Scale_Coef, Vector3.down, out hitInfo, m_GroundCheckDistance * Scale_Coef, mask)) {
					newGrounded = true;
				} 
			} 

			if (newGrounded == true) {
				m_IsGrounded = true;
				m_Animator.applyRootMotion = true;
				Singleton<GameRoot>.Instance.SND.ResumeRunSound();
			} else {

				m_IsGrounded = false;
				m_Animator.applyRootMotion = false;
				Singleton<GameRoot>.Instance.SND.PauseRunSound();
			
			}
			
			
			// The forward ray starts 0.1 × scale up and is 0.403 × scale long at the default
			// distance. A hit within 0.064 × scale turns the avatar around, except that a giant
			// does not turn for bricks within 1.3 of centre on z, the ones it breaks.
			if (Physics.Raycast(transform.up * 0.1f * Scale_Coef + transform.position + transform.forward * 0.03f * Scale_Coef, transform.forward, out hitInfo, m_GroundCheckDistance * 4.03f * Scale_Coef, mask)) {
				
				if (hitInfo.distance <= 0.064f * Scale_Coef) {
					if (isGiant == false || Mathf.Abs(hitInfo.collider.gameObject.transform.position.z) >= 1.3f) {
						SwitchDirection();
					}
				} 
				
				m_FaceAgainstWall = true;
				
			} else {
				
				m_FaceAgainstWall = false;
				
			}
			
			if (Physics.Raycast(transform.up * 0.1f * Scale_Coef + transform.position, transform.forward * -1f * Scale_Coef , out hitInfo, m_GroundCheckDistance * 3f * Scale_Coef, mask)) {
				m_BackAgainstWall = true;
			} else {
				
				m_BackAgainstWall = false;
				
			}



			if (m_IsGrounded == true) {

				ParticleSystem.EmissionModule emm = GetComponent<ParticleSystem>().emission;
				emm.enabled = true;

			} else {
				ParticleSystem.EmissionModule emm = GetComponent<ParticleSystem>().emission;
				emm.enabled = false;
			}
		}

		int currentFloor;
		float cf;
	

		// Floors are 0.6 apart, measured here with a 0.1 offset. For example, y = 1.35 gives 2 and
		// cf = 1.2. Flz reactivates passes only when this rises, but the stored value follows in
		// both directions.
		currentFloor = (int)(((transform.position.y - 0.1f) / 0.6f));
		cf = currentFloor;
		cf *= 0.6f;
		if (cf > HighestFloorActivated) {
			Singleton<GameRoot>.Instance.Flz.ReactivateUpPassForLvl(transform.position.y);
			HighestFloorActivated = cf;

		} else {
			HighestFloorActivated = cf;
		}
		
		// This uses no offset and takes the top of the floor. For example, y = 1.35 gives floor 2
		// and cf = 1.8. The next call deactivates only if y drops below 1.2; at y = 1.15 it calls
		// DeactivateUpPassForLvl(1.2).
		currentFloor = (int)((transform.position.y) / 0.6f);
		cf = currentFloor + 1;
		cf *= 0.6f;
		if (transform.position.y < LowestFloorDeactivated - 0.6f) {

			Singleton<GameRoot>.Instance.Flz.DeactivateUpPassForLvl(cf);
			LowestFloorDeactivated = cf;
		} else {
			LowestFloorDeactivated = cf;
		}
		
		// Integer division groups five floors: y = 1.35 reports 0, and y = 3.05, floor 5, reports
		// 1. This also runs while dying.
		Singleton<GameRoot>.Instance.Game.UpdateFloor(currentFloor / 5);

	}
	
}
