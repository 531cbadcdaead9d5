using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Class responsible for the player's attributes, movement, death anim etc.
/// </summary>
public class Player : MonoSingleton<Player>
{
	//We want a deterministic input order so can't use a dictionary or array
	private enum Command { MoveLeft, MoveRight, Jump, Slide, Tap };
	private Collider m_trackTrainCollider;

	[System.Serializable]
	public class MaterialSwap
	{
		public Material from;
		public Material to;
		[HideInInspector]
		public Material fromCopy;
	}

	public Collider TrackTrainCollider { get { return m_trackTrainCollider; } private set { m_trackTrainCollider = value; } }

	private const int	DeathAnimHitScreen = 0;
	private const int	DeathAnimDefault = 1;
	private const int	DeathAnimSwipeLeft = 2;
	private const int	DeathAnimSwipeRight = 3;

	public bool godMode = false;

	public GameObject characterGlidingPrefab;
	public GameObject characterBoomBoxPrefab;
	
	public AnimationClip[] runAnimationClips;

	public GameObject sonicBoomExplodeEffect;

	//	Player Audio
	public AudioClip m_audioDeathSmackIntoScreen;
	public AudioClip m_audioDeathNoSmackIntoScreen;
	public AudioEffect m_audioEffectJump;
	public AudioEffect m_audioEffectSwipe;
	public AudioEffect m_audioEffectBeatSwipePass;
	public AudioEffect m_audioEffectBeatSwipeFail;

	//	Glider Audio Effects
	public AudioEffect m_audioEffectGlidingStart;
	public AudioEffect m_audioEffectGlidingLoop;
	public AudioEffect m_audioEffectGlidingStop;

	//	Effect locators
	public EffectLocator m_effectCoinPickup;
	public EffectLocator m_effectCoinStream;
	public EffectLocator m_effectCoinStreamEnd;
	public EffectLocator m_effectCoinStreamHitNode;
	public EffectLocator m_effectShield;

	//	CUSTOM COSTUME PFX:
	public List<GameObject> PFXTrails;

	public bool started { get { return m_started; } }

	public float smoothTime = 0.1f;
	public float jumpHeight = 1.0f;
	public float jumpTime = 0.5f;
	public float jumpCancelTimeScale = 2.0f;
	public float fallTimeScale = 0.8f;
	public float bounceVulnerableTime = 5.0f;

	/// <summary>
	/// Stores the current lane
	/// </summary>
	private TrackLane m_CurrentLane = TrackLane.Center;

	/// <summary>
	/// The gameObject.
	/// </summary>
	private GameObject	m_character;

	private GameObject m_characterGliding;
	private GameObject m_characterBoomBox;

	private Animator	m_animator;
	private Projector	m_projector;
	private AudioClip   m_AudioDashBoostImpact1;
	private AudioClip   m_AudioDashBoostImpact2;
	private AudioClip   m_AudioDashBoostImpact3;

	private Vector3		m_LanePosition;
	private Vector3		m_deltaPosition;
	private float		m_currentVelocity;
	private float		m_easeTimeScale = 1.0f;

	private float m_easeTime;

	private float m_jumpHeight;
	private float m_jumpTime;
	private float m_jumpApexHeight;

	private float m_groundHeight;
	private float m_jumpGroundHeight;

	private bool m_grounded = true;
	private bool m_falling = true;

	private bool m_StartJumping = false;
	private float m_forceJumpZ = 0f;
	private float m_forceJumpY = 0f;

	private bool m_gliding = false;
	private float m_lastFramesGlidePos = 0f;
	private float m_glideStartTime;
	private float m_glideStartHeight;

	private bool m_StartSliding = false;

	private bool m_kill = false;

	private float m_bounceTime;
	private bool m_inputEnabled = true;
	private float m_SlideTime = 0f;

	private float m_EndInvincibleTime;

	private int m_lastRunAnimation = -1;
	private int m_deathAnimation = DeathAnimDefault;
	private bool m_equippedShieldUsed = false;
	private bool m_hasRevivalShield = false;

	private bool[] m_keys = new bool[EnumUtils.GetCount(typeof(Command))];

	//	Touch input
	private bool m_beganTouch;
	private Vector2 m_startPos;

	private int[] m_animatorParamHashes;

	private AnimatorOverrideController[] m_runAnimatorOverrideControllers;
	private RuntimeAnimatorController m_runtimeAnimatorController;
	private float m_maxDanceAnimationLength = 0.0f;
	private int m_runLoopCount = 0;

    //	Collision
	private CapsuleCollider m_capsule;

	//	Sonic Boom
	private int m_sonicBoomCount = 0;

	//Dance mode
	private bool m_runEnd = false;

	private float m_sonicBoomTimer = 0.0f;

	//Boombox stuff
	private GravityPhysics m_gravityPhysics;

	//Glider
	private bool m_hasGlider = false;

	//Control
	public float m_ReviveInvincibleDuration = 2.0f;
	public TrackLane GetCurrentLane()
	{
		return m_CurrentLane;
	}
	
	public Vector3 GetLanePosition()
	{
		return m_LanePosition;
	}

	[PositiveNumber]
	public int danceLoopCount = 10;
	[PositiveNumber]
	public int runLoopCount = 5;

	//	Keep track of how long player has been in the far lanes (for auto-return)
	private float m_FarLaneTimeOut = 0f;
	public float maxTimeToStayInFarLane = 0.2f;

	private JumpOverCollider m_jumpOverCollider = null;
	private SlideUnderCollider m_slideUnderCollider = null;

	private bool m_started = false;

	private Transform thisTrans;

	public Vector3 position { get { return thisTrans.position; } set { thisTrans.position = value; } }
	public float groundHeight { get { return m_groundHeight; } }
	public bool grounded { get { return m_grounded; } }
	/// <summary>
	/// A jump covers easeTime from 0 to 2 * jumpTime, rising for the first half and falling for the
	/// second.
	/// </summary>
	public bool jumping { get { return m_easeTime < m_jumpTime * 2.0f; } }
	public bool falling { get { return m_falling; } }
	public bool IsGliding() { return m_gliding; }
	public bool IsSliding() { return m_SlideTime > 0f; }
	/// <summary>
	/// Counts as vulnerable for bounceVulnerableTime seconds after the last stumble; Awake starts
	/// m_bounceTime far enough back that a new run begins outside this window.
	/// </summary>
	public bool vulnerable { get { return Time.time - m_bounceTime <= bounceVulnerableTime; } }
	public bool killed { get { return m_kill; } }

	public bool IsInvincible() { return (m_EndInvincibleTime != 0f); }

	public CapsuleCollider GetCapsuleCollider() { return m_capsule; }

	public float jumpGroundHeight { get { return m_jumpGroundHeight; } }

    public GameObject Character { get { return m_character; } }

	public float glideFallRate = 4f;
    public float effectiveGlideFallRate 
    { 
        get 
        {
			return (MonoSingleton<Track>.inst.currentChunk.difficulty == TrackChunkDifficulty.Headstart ?
					MonoSingleton<Game>.inst.headstartPlayerFallRate :
					glideFallRate);
		}
    }

	public float glideHeightOffset = 1f;
	public float GlideCameraHeight = 2.25f;

	private void Awake()
	{
		//	First find our game object references
		{
			thisTrans = transform;
			thisTrans.forward = Vector3.back;

			//	Use the CharacterCostumeView to instantiate the proper character prefab and attach it to the players transform
			m_character = CharacterCostumeView.CreateCharacterFromStorage(transform);

			// Instantiate glider character
			if (m_characterGliding == null)
			{
				m_characterGliding = Instantiate(characterGlidingPrefab, thisTrans, Space.Self) as GameObject;
				if (m_characterGliding != null)
				{
					m_characterGliding.SetActive(false);
				}
			}

			if (m_characterBoomBox == null)
			{
				m_characterBoomBox = Instantiate(characterBoomBoxPrefab, thisTrans, Space.Self) as GameObject;
				if (m_characterBoomBox != null)
				{
					m_characterBoomBox.SetActive(false);
				}
			}

			m_capsule = m_character.GetComponentInDescendants<CapsuleCollider>(true);
		}

		//	Then setup the stuff that relies on them
		
		var animatorParams = System.Enum.GetNames(typeof(AnimatorParam));
		var numAnimatorParams = animatorParams.Length;
		m_animatorParamHashes = new int[numAnimatorParams];

		for (int i = 0; i < numAnimatorParams; ++i)
		{
			m_animatorParamHashes[i] = Animator.StringToHash(animatorParams[i]);
		}

		m_jumpApexHeight = jumpHeight;

        m_animator = GetComponentInChildren<Animator>();

		m_animator.SetLayerWeight(0, 1.0f);
		for (var i = 1; i < m_animator.layerCount; i++)
		{
			m_animator.SetLayerWeight(i, 0f);
		}

		var emitter = GetComponent<MecanimEventEmitter>();
		emitter.animator = m_animator;
		emitter.animatorController = m_animator.runtimeAnimatorController;

		m_runLoopCount = runLoopCount;

		if (m_animator.avatar == null || !m_animator.avatar.isValid)
		{
			Debug.LogError("Invalid animator avatar");
        }

		//Runtime animator controllers
		m_runtimeAnimatorController = m_animator.runtimeAnimatorController;
		// Every override swaps out the clip named after the first run clip, so runAnimationClips
		// must not be empty and its first entry names the clip being replaced.
		m_runAnimatorOverrideControllers = new AnimatorOverrideController[runAnimationClips.Length];
		string clipName = runAnimationClips[0].name;
		for (int i = 0; i < runAnimationClips.Length; i++)
		{
			m_runAnimatorOverrideControllers[i] = new AnimatorOverrideController();
			m_runAnimatorOverrideControllers[i].runtimeAnimatorController = m_runtimeAnimatorController;

			//Just use the animation
			m_runAnimatorOverrideControllers[i][clipName] = runAnimationClips[i];
		}

		// A trigger; Mecanim keeps it set until a transition uses it.
		SetAnimatorTrigger(AnimatorParam.StopIdle);

		m_projector = GetComponentInDescendants<Projector>();
		// Projector draws only on layers 9, 11, 12 and 18.
		m_projector.ignoreLayers = ~((1 << 9) | (1 << 11) | (1 << 12) | (1 << 18));
		
		m_gravityPhysics = GetComponent<GravityPhysics>();
		m_gravityPhysics.Disable();

		// Puts the last stumble before the vulnerable window, so the first side bounce stumbles
		// instead of killing.
		m_bounceTime = -bounceVulnerableTime - 1.0f;

		//Handle temporary stuff
		m_jumpTime = m_easeTime = jumpTime;
		m_jumpHeight = m_jumpApexHeight = jumpHeight;

		m_FarLaneTimeOut = 0f;

		m_jumpOverCollider = GetComponentInDescendants<JumpOverCollider>();
		m_slideUnderCollider = GetComponentInDescendants<SlideUnderCollider>();
	}

	void Start()
	{
		//	Shields is a trigger for an achievement
		if (MonoSingleton<Game>.inst.shieldEquipped)
		{
			Achievements.UpdateIncrementalAchievement(Achievements.m_achievementShieldsUsed, 1);
		}

		if (MonoSingleton<Game>.inst.headstartEquipped)
		{
			//	Headstarts is a trigger for an achievement
			Achievements.UpdateIncrementalAchievement(Achievements.m_achievementHeadstartsUsed, 1);

			//	Now set up headstart
			float startingHeight = MonoSingleton<Game>.inst.headstartPlayerFallRate * MonoSingleton<Track>.inst.currentChunk.chunkAudio.length;
			thisTrans.position = new Vector3(thisTrans.position.x, startingHeight, thisTrans.position.z);
			StartGliding(true);
		}

		if (MonoSingleton<Game>.inst.maxMultiplierEquipped)
		{
			MonoSingleton<StatsManager>.inst.SetMultiplier(MonoSingleton<StatsManager>.inst.GetCurrentMaxMultiplier());
		}

		m_AudioDashBoostImpact1 = MonoSingleton<AudioManager>.inst.FindOrRegisterClip("Dash_Boost_Impact_1");
		m_AudioDashBoostImpact2 = MonoSingleton<AudioManager>.inst.FindOrRegisterClip("Dash_Boost_Impact_2");
		m_AudioDashBoostImpact3 = MonoSingleton<AudioManager>.inst.FindOrRegisterClip("Dash_Boost_Impact_3");

		AttachCostumeSpecificPFX();
		m_started = true;
	}

	private void AttachCostumeSpecificPFX()
	{
		CharacterCostumeView ccv		= m_character.GetComponent<CharacterCostumeView>();
		string				 costumeName	= SaveGame.GetCostume().ToLower();
		
		for ( int idx=0; idx<PFXTrails.Count; ++idx )
		{
			GameObject pfxPrefab			= PFXTrails[idx];
			CostumeTrail costumeTrail	= pfxPrefab.GetComponent<CostumeTrail>();

			if ( costumeTrail == null )
			{
				string error = "Could not find CostumeTrail script attached to '" +
							   pfxPrefab.name + "'";
				// Any PFX trail prefab without a CostumeTrail stops Start here, before m_started
				// is set.
				throw new UnityException( error );
			}

			// A match is a case-insensitive substring of the costume name, so one trail can match
			// several costumes.
			if ( costumeName.Contains( costumeTrail.MatchCostumeName.ToLower() ) )
			{
				if ( costumeTrail.AttachToLeftHand )
				{
					ccv.AttachPFX( CharacterCostumeView.BodyPart.HandLeft, pfxPrefab );
				}

				if ( costumeTrail.AttachToRightHand )
				{
					ccv.AttachPFX( CharacterCostumeView.BodyPart.HandRight, pfxPrefab );
				}

				if ( costumeTrail.AttachToLeftFoot )
				{
					ccv.AttachPFX( CharacterCostumeView.BodyPart.FootLeft, pfxPrefab );
				}

				if ( costumeTrail.AttachToRightFoot )
				{
					ccv.AttachPFX( CharacterCostumeView.BodyPart.FootRight, pfxPrefab );
				}
			}
		}
	}

	void Update()
	{
		if (m_kill)
		{
			return;
		}

		HandleInvincibleTimer();

		//	We're in charge, unless the gravity component is in charge
		if (!m_gravityPhysics.enabled)
		{
			if (m_runEnd)
			{
				UpdateRunEnd();
			}

			if (m_inputEnabled)
			{
				UpdateInput();
			}
			// Each command is consumed by GetCommand, so each swipe is handled once.
			if (GetCommand(Command.MoveLeft))
				MoveLeft();
			if (GetCommand(Command.MoveRight))
				MoveRight();

			UpdateJumping();
			UpdateSliding();
			SetAnimatorBool(AnimatorParam.Grounded, m_grounded);

			UpdateSonicBoom();

			// Far lanes are only held briefly; once the timeout passes, the player is pushed back
			// one lane.
			if (m_FarLaneTimeOut != 0 && Time.fixedTime > m_FarLaneTimeOut)
			{
				ForcePlayerOutOfFarLane();
			}
		}
	}
	
	private void HandleInvincibleTimer()
	{
		if (IsInvincible())
		{
			if (Time.fixedTime > m_EndInvincibleTime)
			{
				m_EndInvincibleTime = 0f;
				m_effectShield.Stop();
				if (ShieldPowerup.HasInstance())
					ShieldPowerup.inst.Deactivate();
			}
			else
			{
				float invTime = m_EndInvincibleTime - Time.fixedTime;

				// In the last m_ReviveInvincibleDuration seconds the shield blinks, toggling every
				// 1/8 s by taking the fractional second times 8.
				if (invTime < m_ReviveInvincibleDuration)
				{
					float f = (invTime - Mathf.Floor(invTime));
					int rhythm = (int)(f * 8);
					m_effectShield.transform.localScale = ((rhythm & 1) != 0) ? Vector3.zero : Vector3.one;
				}
			}
		}
	}

	/// <summary>
	/// Sets the player invincible for the next $duration$ seconds.
	/// </summary>
	public void SetInvincible(float duration)
	{	
		m_EndInvincibleTime = Time.fixedTime + duration;

		m_effectShield.Play();
		if (ShieldPowerup.HasInstance())
			ShieldPowerup.inst.Activate();
	}

	private void UpdateRunEnd()
	{
		// Runs only when RunEnd has been flagged. It counts down loops, then switches between the
		// base controller and a randomly chosen dance override.
		if(--m_runLoopCount == 0) {
			float currentWeight = m_animator.GetLayerWeight(0);
			if(m_animator.runtimeAnimatorController == m_runtimeAnimatorController)
			{
				var controllers = m_runAnimatorOverrideControllers;
				int index = VelteNorRandom.Range(0, controllers.Length);
				// Draws again until the pick differs from the last one; a single run clip is
				// picked every time.
				while (index == m_lastRunAnimation && controllers.Length > 1)
				{
					index = VelteNorRandom.Range(0, controllers.Length);
				}
				m_lastRunAnimation = index;
				m_animator.runtimeAnimatorController = controllers[index];
				// Swapping the controller resets layer weights, so the base layer weight is put
				// back.
				m_animator.SetLayerWeight(0, currentWeight);
				SetAnimatorTrigger(AnimatorParam.DanceRunStart);
				m_runLoopCount = danceLoopCount;
			}
			else
			{
				m_animator.runtimeAnimatorController = m_runtimeAnimatorController;
				m_animator.SetLayerWeight(0, currentWeight);
				SetAnimatorTrigger(AnimatorParam.DanceRunStop);
				m_runLoopCount = runLoopCount;
			}
			SetAnimatorBool(AnimatorParam.Grounded, m_grounded);
		}
		m_runEnd = false;
	}

	private void UpdateInput()
	{		
		if(MonoSingleton<Game>.inst.Paused)
		{
			return;
		}

		// Keys are cleared each frame; a swipe sets at most one of them.
		for (int i = 0; i < m_keys.Length; i++)
		{
			m_keys[i] = false;
		}

		if (Input.touchCount <= 0)
		{
			m_beganTouch = false;
		}
		else
		{
			Touch touch = Input.GetTouch(0);

			if (touch.phase == TouchPhase.Began)
			{
				m_beganTouch = true;
				m_startPos = touch.position;
			}
			else if (m_beganTouch)
			{
				if (touch.phase == TouchPhase.Moved)
				{
					Vector2 dir = touch.position - m_startPos;

					float absX = Mathf.Abs(dir.x);
					float absY = Mathf.Abs(dir.y);

					// The swipe must pass 30 pixels on its main axis. A tie between X and Y sets
					// nothing and the touch stays open.
					if (absX > absY && absX > 30f)
					{
						//Now we know we won't apply both input commands
						if (dir.x < 0)
						{
							m_keys[(int)Command.MoveLeft] = true;
							m_beganTouch = false;
						}
						else
						{
							m_keys[(int)Command.MoveRight] = true;
							m_beganTouch = false;
						}
					}
					else if (absX < absY && absY > 30f)
					{
						if (dir.y < 0)
						{
							m_keys[(int)Command.Slide] = true;
							m_beganTouch = false;
						}
						else
						{
							m_keys[(int)Command.Jump] = true;
							m_beganTouch = false;
						}
					}
				}
				else if (BeatSwipe.IsOnABeatSwipe() && BeatSwipe.GetCurrentDirection() == BeatSwipe.Direction.Tap)
				{
					m_keys[(int)Command.Tap] = true;
					m_beganTouch = false;
				}
				else if (touch.phase == TouchPhase.Ended)
				{
					m_keys[(int)Command.Tap] = true;
					m_beganTouch = false;
				}

			}
		}
	}

	private bool GetCommand(Command code)
	{
		bool value = m_keys[(int)code];
		m_keys[(int)code] = false; //Reset value

		return value;
	}

	public void MoveLeft()
	{
		//	Can't move left from the far left lane.
		if (m_CurrentLane == TrackLane.FarLeft)
		{
			return;
		}

		bool success = false;

		//	Death effect for far left
		if (m_CurrentLane == TrackLane.Left)
		{
			//	We want to see how far it is to the left, if the player is at 
			//	full speed
			float checkDistance = MonoSingleton<Track>.inst.currentChunk.playerSpeed * smoothTime;

			//	So the player can stretch to get to the far lane by input time + this, because the side walls are always 4.5
			//	from the ground. (At least for now - this may change!)
			Vector3 direction = Vector3.right * 4.5f + Vector3.back * checkDistance;

			// Reaching a far lane needs a hit on layer 27 (the side wall) along this slanted ray;
			// otherwise the player stumbles and stays put.
			if (Physics.Raycast(thisTrans.position, direction, 4.5f + checkDistance, (1 << 27)))
			{
				m_CurrentLane = TrackLane.FarLeft;

				m_FarLaneTimeOut = Time.fixedTime + maxTimeToStayInFarLane;

				success = true;
			}
			else
			{
				Stumble();
			}
		}
		else
		{
			// Relies on TrackLane values being ordered left to right.
			m_CurrentLane--;

			success = true;
		}

		if (success)
		{
			if (m_grounded || m_gliding)
			{
				SetAnimatorTrigger(AnimatorParam.SwipeLeft);
			}

			m_audioEffectSwipe.Play();

			BeatSwipe.SetCurrentDirection(BeatSwipe.Direction.Left);
		}
	}

	public void MoveRight()
	{
		//	Can't move right from the far right lane
		if (m_CurrentLane == TrackLane.FarRight)
		{
			return;
		}

		bool success = false;

		//	Death effect for far right
		if (m_CurrentLane == TrackLane.Right)
		{
			//	We want to see how far it is to the right, if the player is at 
			//	full speed
			float checkDistance = MonoSingleton<Track>.inst.currentChunk.playerSpeed * smoothTime;

			//	So the player can stretch to get to the far lane by
			//	input time + this, because the side walls are always 4.5
			//	from the ground. (At least for now - this may change!)
			Vector3 direction = Vector3.left * 4.5f + Vector3.back * checkDistance;

			if (Physics.Raycast(thisTrans.position, direction, 4.5f + checkDistance, (1 << 27)))
			{
				m_CurrentLane = TrackLane.FarRight;

				m_FarLaneTimeOut = Time.fixedTime + maxTimeToStayInFarLane;

				success = true;
			}
			else
			{
				Stumble();
			}
		}
		else
		{
			m_CurrentLane++;
			success = true;
		}

		if (success)
		{
			if (m_grounded || m_gliding)
			{
				SetAnimatorTrigger(AnimatorParam.SwipeRight);
			}

			m_audioEffectSwipe.Play();

			BeatSwipe.SetCurrentDirection(BeatSwipe.Direction.Right);
		}
	}

	private void UpdateJumping()
	{
		if (!m_StartJumping && m_grounded && !m_StartSliding && GetCommand(Command.Jump))
		{
			Jump(jumpHeight, jumpTime);
		}
	}

	private void UpdateSliding()
	{
		if (GetCommand(Command.Slide) || m_StartSliding)
		{
			if (m_grounded)
			{
				// The player layer and layer 16 stop colliding while the slide lasts; Move re-enables
				// this when m_SlideTime expires.
				Physics.IgnoreLayerCollision((int)Layer.Player, 16, true);
				SetAnimatorTrigger(AnimatorParam.Slide);
				m_StartSliding = false;
				m_SlideTime = 0.5f;

				BeatSwipe.SetCurrentDirection(BeatSwipe.Direction.Down);
				m_slideUnderCollider.Activate();
			}
			else if (!m_StartSliding)
			{
				//Force him down
				m_jumpApexHeight = thisTrans.position.y;
				m_easeTime = m_jumpTime;
				m_easeTimeScale = jumpCancelTimeScale;
				m_StartSliding = true;
			}
		}
	}

	private void UpdateSonicBoom()
	{
		if (GetCommand(Command.Tap))
		{
			BeatSwipe.SetCurrentDirection(BeatSwipe.Direction.Tap);
		}
	}

	void ForcePlayerOutOfFarLane()
	{
		if(m_CurrentLane == TrackLane.FarRight)
		{
			MoveLeft();
		}
		else if(m_CurrentLane == TrackLane.FarLeft)
		{
			MoveRight();
		}

		m_FarLaneTimeOut = 0;
	}

	private void SetAnimatorFloat(AnimatorParam param, float value)
	{
		m_animator.SetFloat(m_animatorParamHashes[(int)param], value);
	}

	private void SetAnimatorBool(AnimatorParam param, bool value)
	{
		m_animator.SetBool(m_animatorParamHashes[(int)param], value);
	}

	private void SetAnimatorTrigger( AnimatorParam param )
	{
		if ( m_animator )
		{
			m_animator.SetTrigger(m_animatorParamHashes[(int)param]);
		}
	}

	void StartGliding(bool glide)
	{
		// Abort if we are trying to start when we are already gliding
		if (glide == m_gliding)
		{
			return;
		}

		ChangeGlidingCharacter(glide);
		m_gliding = glide;
		m_hasGlider = glide;

		if (glide)
		{
			m_glideStartTime = Time.fixedTime;
			m_glideStartHeight = thisTrans.position.y;

			MonoSingleton<StatsManager>.inst.AddGliderTimesUsed();
			m_lastFramesGlidePos = Mathf.Abs(thisTrans.position.z);

			//	This is a trackable achievement
			Achievements.UpdateIncrementalAchievement(Achievements.m_achievementParagliderTotalUses, 1);
		}
	}

    bool IsMovingLeft()
    {
		Vector3 lanePosition = MonoSingleton<Track>.inst.GetLanePosition(m_CurrentLane);
        float posDiffX = lanePosition.x - thisTrans.position.x;

        if (posDiffX >= 0.01f)
        {
            return true;
        }
        
        return false; 
    }

    bool IsMovingRight()
    {
		Vector3 lanePosition = MonoSingleton<Track>.inst.GetLanePosition(m_CurrentLane);
        float posDiffX = lanePosition.x - thisTrans.position.x;

        if (posDiffX <= -0.01f)
        {
            return true;
        }
        
        return false; 
    }

    public void BounceLeft()
    {
		if (IsMovingLeft() || IsInvincible())
		{
			return;
		}
		
		//Stumble
		float time = Time.time - m_bounceTime;
		if(time > bounceVulnerableTime)
		{ 
			MoveLeft();
                    Stumble();
		}
		else if(time > 0.1f)
		{
			Kill(false);
		}
	}
	
	public void BounceRight()
	{
		if (IsMovingRight() || IsInvincible())
		{
			return;
		}
		
		//Stumble
		float time = Time.time - m_bounceTime;
		if(time > bounceVulnerableTime)
		{ 
			MoveRight();
					Stumble();
		}
		else if(time > 0.1f)
		{
					Kill(false);
		}
	}
	
	public void StartBoomboxing(Boombox current, Boombox next)
	{
		// Swap the character to the boombox character.
		ChangeBoomboxCharacter(true);
	
		//Calculate initial velocity to arc us onto the next boombox at the correct time
		Vector3 pos = position;
		Vector3 targetPos = next.transform.position;
		
		// Projectile fit: v0 = (target - pos - g*t*t/2) / t, so the arc lands on the next boombox
		// after t = zdif / speed. zdif must be positive.
		Vector3 gravity = m_gravityPhysics.gravity * Vector3.down;
		
		float zdif = pos.z - targetPos.z;
		float timeInAir = zdif / MonoSingleton<Track>.inst.currentChunk.playerSpeed;
		
		Vector3 v0 = (targetPos - pos - gravity * timeInAir * timeInAir * 0.5f) / timeInAir;

		m_gravityPhysics.Enable(v0);

		MonoSingleton<FollowCameraController>.inst.forceTracking = true;

		//	Classic terrible hack to let the score update correctly
		m_jumpGroundHeight = m_groundHeight = position.y;
	}

	void ChangeBoomboxCharacter(bool boom)
	{
		if (!m_characterBoomBox)
		{
			return;
		}
		
		m_character.SetActive(!boom);
		m_characterBoomBox.SetActive(boom);
		m_characterGliding.SetActive(false);
		
		if(boom)
			m_animator = m_characterBoomBox.GetComponentInChildren<Animator>();
		else
			m_animator = m_character.GetComponentInChildren<Animator>();
	}

	public void EndBoomboxing()
	{
		//Swap the character to a vanilla character
		ChangeBoomboxCharacter(false);
		
		m_gravityPhysics.Disable();

		MonoSingleton<FollowCameraController>.inst.forceTracking = false;

		//Sort out the lane
		Vector3 pos = thisTrans.position;
		// Lanes are picked from x by a threshold of 2.25; positive x maps to Left, matching the
		// player facing back.
		if (pos.x > 2.25f)
			m_CurrentLane = TrackLane.Left;
		else if (thisTrans.position.x < -2.25f)
			m_CurrentLane = TrackLane.Right;
		else
			m_CurrentLane = TrackLane.Center;
	}

	public bool IsBoomboxing()
	{
		return m_gravityPhysics.enabled;
	}

	public void Kill(bool smackIntoScreen)
	{
		if ( godMode )
		{
			return;
		}
		
		// An equipped shield is spent first, then a revival shield; either turns this death into
		// invincibility.
		if (!IsInvincible())
		{
			if (!m_equippedShieldUsed && MonoSingleton<Game>.inst.shieldEquipped)
			{
				SetInvincible(MonoSingleton<Game>.inst.shieldDuration);
				m_equippedShieldUsed = true;
			}
			else if (m_hasRevivalShield)
			{
				SetInvincible(MonoSingleton<Game>.inst.shieldDuration);
				m_hasRevivalShield = false;
			}
		}

		//Ignore repeated kill calls
		if (IsInvincible() || m_kill)
		{
			return;
		}

		if(m_gliding)
		{
			StartGliding(false);
		}

		if(m_StartSliding)
		{
			m_StartSliding = false;
		}

		m_kill = true;

		if (smackIntoScreen)
		{
			GetComponent<AudioSource>().PlayOneShot(m_audioDeathSmackIntoScreen);
			m_deathAnimation = DeathAnimHitScreen;
		}
		else
		{
			GetComponent<AudioSource>().PlayOneShot(m_audioDeathNoSmackIntoScreen);
		}

		SetAnimatorFloat(AnimatorParam.KillType, m_deathAnimation);
		SetAnimatorTrigger(AnimatorParam.Kill);

		m_projector.enabled = false;
		// Game and track are paused here; Revive hands resuming to ResumeGame.
		MonoSingleton<Game>.inst.Paused = true;
		MonoSingleton<Track>.inst.timeScale = 0;
		MonoSingleton<Track>.inst.Pause();

		MonoSingleton<Track>.inst.PopulateGameOverScreenChyron();
		MonoSingleton<GameOverButton>.inst.ShowGameOverScreen();
	}

	public void Revive()
	{
		m_kill = false;
		m_StartSliding = false;
		StartGliding(false);

		SetAnimatorTrigger(AnimatorParam.Revive);
		m_projector.enabled = true;

		// Load new interstitial after revive so we can show it at the end of the run
		Fuse.PreloadAd(AdZone.PlayerDeathForRevives);

		// Covers the resume countdown as well, so the shield is still up once play restarts.
		SetInvincible(m_ReviveInvincibleDuration + MonoSingleton<ResumeGame>.inst.m_countdownTime);
		MonoSingleton<ResumeGame>.inst.StartResumeGame();

		//	This is a trackable achievement
		Achievements.UpdateIncrementalAchievement(Achievements.m_achievementTimesRevived, 1);
	}

	public void ReviveWithShield()
	{
		m_hasRevivalShield = true;

		Revive();
	}

	IEnumerator BlendAnimatorLayers(int fromLayer, int toLayer, float time)
	{
		float currTime = 0f;
		// Needs time > 0; at 0 the alpha is NaN on the first frame.
		while (currTime <= time)
		{
			float alpha = currTime/time;
			m_animator.SetLayerWeight(fromLayer, 1.0f-alpha);
			m_animator.SetLayerWeight(toLayer, alpha);
			currTime += Time.deltaTime;
			yield return null;
		}
		m_animator.SetLayerWeight(fromLayer, 0f);
		m_animator.SetLayerWeight(toLayer, 1f);
	}
	
	void RunEnd()
	{
		if(m_kill)
		{
			return;
		}
		m_runEnd = true;
	}

	public void FinishRun()
	{
		SetAnimatorTrigger(AnimatorParam.StartIdle);
	
		this.enabled = false;
	}

	void OnDestroy()
	{
		base.OnDestroy();
	}

	public void Jump( float jumpHeight, float jumpTime, float forceJumpZ = 0.0f )
	{
		m_forceJumpZ = forceJumpZ;
		m_forceJumpY = thisTrans.position.y;

		// A non-zero forceJumpZ skips the ground checks and defers the start to Move when the z is
		// reached.
		if (m_forceJumpZ == 0.0f)
		{
			// Don't allow the player to jump if we are gliding
			if (m_gliding)
			{
				return;
			}

			if (m_falling)
			{
				return;
			}
			if (!m_grounded)
			{
				return;
			}

			//We're actually going to delay all jump until the next fixed tick. This lets the player correct for a tiny bit of client/server lag window
			m_StartJumping = true;

			SetAnimatorTrigger(AnimatorParam.Jump);
			m_audioEffectJump.Play();
		}

		// Height and time are stored even when the jump is refused above, so a later jump or fall
		// uses these values.
		m_jumpGroundHeight = m_groundHeight;
		m_jumpHeight = jumpHeight;
		m_jumpTime = jumpTime;
	}

	public float GetJumpHeight(float alpha, float jumpApexHeight)
	{
		return GetJumpHeight(alpha, jumpApexHeight, jumpHeight);
	}

	/// <summary>
	/// Parabola that peaks at jumpApexHeight when alpha is 1. With jumpHeight 1 and apex 3, alpha 0
	/// gives 2, alpha 1 gives 3 and alpha 2 gives 2 again.
	/// </summary>
	public float GetJumpHeight(float alpha, float jumpApexHeight, float jumpHeight )
	{
		float hx = Mathf.Sqrt(jumpHeight);
        float shiftedX = (alpha * hx - hx);
        return -(shiftedX * shiftedX) + jumpApexHeight;
	}

	private float GetJumpHeight(float alpha)
	{
		return GetJumpHeight(alpha, m_jumpApexHeight, m_jumpHeight);
	}

    void FixedUpdate()
    {
		Move();
    }

	private void Move()
	{
		//We stop moving on death
		if (m_kill)
		{
			return;
		}

		//We don't move when boomboxing
		if (m_gravityPhysics.enabled)
		{
			return;
		}

		float deltaTime	= Time.fixedDeltaTime;

		
		Track t	= MonoSingleton<Track>.inst;
		
		m_LanePosition = t.GetLanePosition(GetCurrentLane());

		float posDiffX = m_LanePosition.x - thisTrans.position.x;
		if (Mathf.Abs(posDiffX) >= 0.01f)
		{
			m_LanePosition.x = Mathf.SmoothDamp(thisTrans.position.x, m_LanePosition.x, ref m_currentVelocity, smoothTime);
			m_deathAnimation = (posDiffX < 0f) ? DeathAnimSwipeLeft : DeathAnimSwipeRight;
		}
		else
		{
			m_currentVelocity = 0.0f;
			m_deathAnimation = DeathAnimDefault;
		}

		//	Ground
		m_groundHeight = m_LanePosition.y;
		//	Now saturate with the current height to handle when the player jumps off a high point and is over a low point
		m_LanePosition.y = thisTrans.position.y;

		MonoSingleton<StatsManager>.inst.SetNewHeight(thisTrans.position.y);

		//	Cast the capsule down from above the player to find the ground beneath it
		const int layerMask =  (1 << 9) | (1 << 12) | (1 << 16) | (1 << 17);
		float halfHeight = (m_capsule.height * 0.5f);
		// The capsule's center.z is added along world up, so the capsule is taken as lying along
		// its local Z axis.
		Vector3 center = thisTrans.position + Vector3.up * m_capsule.center.z;
		Vector3 bottom = center + Vector3.down * halfHeight;
		Vector3 top = center + Vector3.up * halfHeight;
		bottom += Vector3.up * 3f;
		top += Vector3.up * 3f;


		m_trackTrainCollider = null;
        RaycastHit hit;
        // Sweeps the capsule down from 3 units above the player over up to 5 units, so ground up
        // to 2 units below the feet is still found. Layers 9 and 12 are also kept as the train
        // collider; every hit raises the ground height, never lowers it.
        if(Physics.CapsuleCast(bottom, top, m_capsule.radius, Vector3.down, out hit, 5f, layerMask))
        {
			switch(hit.collider.gameObject.layer)
			{
				case 9:
				case 12:
					m_trackTrainCollider = hit.collider;
					break;
			}
			
            m_groundHeight = Mathf.Max(m_groundHeight, hit.point.y);
        }

		bool wasGrounded = m_grounded;
		// Grounded within 0.01 of the ground height; being below it also counts as grounded.
		m_grounded = (thisTrans.position.y - m_groundHeight) < 0.01f;

		//	Check for a jump forced by the chunk
		if(m_forceJumpZ < 0.0f)
		{
			Vector3 pos = position;
			if(pos.z < m_forceJumpZ)
			{
				//We're actually going to delay all jump until the next fixed tick. This lets the player correct for a tiny bit of client/server lag window
				m_StartJumping = true;

				SetAnimatorTrigger(AnimatorParam.Jump);
				m_audioEffectJump.Play();

				// Forcing grounded here lets the grounded branch below start the jump on this same
				// tick.
				m_grounded = true;
				m_groundHeight = thisTrans.position.y;
				m_forceJumpZ = 0.0f;
			}
		}

		if (m_grounded)
		{
			m_LanePosition.y = m_groundHeight;

			// Jump requests are only consumed here, on a fixed tick while grounded; a request made
			// while airborne is dropped in the else branch below.
			if (m_StartJumping)
			{
				m_easeTime = 0f;
				m_StartJumping = false;
				m_grounded = false;
				// Apex is absolute: ground height plus jump height, e.g. ground 2 and height 1
				// gives apex 3.
				m_jumpApexHeight = m_groundHeight + m_jumpHeight;
				m_easeTimeScale = 1.0f;

				BeatSwipe.SetCurrentDirection(BeatSwipe.Direction.Up);
				m_jumpOverCollider.Activate();
			}
			else
			{
				m_jumpApexHeight = m_groundHeight;
				m_easeTime = m_jumpTime;
				m_jumpOverCollider.Deactivate();
			}

			m_falling = false;

			if(m_gliding)
            {
                StartGliding(false);
            }
		}
		else
		{
			if (wasGrounded)
            {
                m_falling = true;
            }
			else if(!m_falling)
            {
                // Once airborne, falling is set only when moving down and the ground is now more
                // than jumpHeight below where the jump started.
                if(m_deltaPosition.y <= 0.0f && ((m_jumpGroundHeight - m_groundHeight) > jumpHeight))
                {
                    m_falling = true;
                }
            }
			
			m_StartJumping = false;
		}

		if(!m_grounded)
		{
			m_easeTime += deltaTime * m_easeTimeScale;
			float alpha = m_easeTime/m_jumpTime;

            // Past the apex (alpha >= 1) the descent uses fallTimeScale, unless a slide has
            // already forced a faster jumpCancelTimeScale.
            if (!m_StartSliding && alpha >= 1f)
			{
				m_easeTimeScale = fallTimeScale;
			}


			if (m_gliding)
			{
				// Gliding currently doesn't do anything creative, it just takes the player down slowly in a straight line
				m_LanePosition.y = m_glideStartHeight - ((Time.time - m_glideStartTime) * effectiveGlideFallRate);

				//	Check for the distance we've glided
				Vector3 pos				= position;
				float forwardsDistance	= Mathf.Abs( pos.z );
				float distGlided		= forwardsDistance - m_lastFramesGlidePos;

				MonoSingleton<StatsManager>.inst.AddGlideDistance( distGlided );

				m_lastFramesGlidePos = forwardsDistance;
			}
			else
			{
				//	Jump speed up, jump slow down - does a nice parabola
				m_LanePosition.y = GetJumpHeight(alpha);
			}
		}

		// m_hasGlider is set by TriggerGlider before gliding starts, so the glide begins on the
		// next fixed tick.
		if (m_hasGlider)
		{
			StartGliding(true);
		}
		
		m_deltaPosition = m_LanePosition - thisTrans.position;

		//Forward slight adjustment (this insures you don't' get a spiral of doom from being low on the ground when you reach the end of the chunk.
		float playerSpeed = -(MonoSingleton<Track>.inst.currentChunk.playerSpeed);
		// playerSpeed is a local copy, so SmoothDamp's velocity write-back is thrown away each
		// tick.
		m_LanePosition.z = Mathf.SmoothDamp(thisTrans.position.z, m_LanePosition.z, ref playerSpeed, 0.025f);

		//	Hold the height for forced jumps
		if(m_forceJumpZ < 0.0f)
		{
			m_LanePosition.y = m_forceJumpY;
		}
        
        //Snap to position
		thisTrans.position = m_LanePosition;

		if (m_SlideTime > 0f)
		{
			m_SlideTime -= deltaTime;
			// The player layer and layer 16 stay non-colliding until the slide timer runs out; this
			// must mirror the IgnoreLayerCollision call in UpdateSliding.
			if (m_SlideTime < 0f)
			{
				m_SlideTime = 0f;
				Physics.IgnoreLayerCollision((int)Layer.Player, 16, false);
				m_StartSliding = false;
				m_slideUnderCollider.Deactivate();
			}
		}
	}

	public void OnSonicBoom(Collider collider)
	{
		float randomValue = VelteNorRandom.value;
		
		// The three impact sounds are picked with equal chance.
		if(randomValue < 1f / 3f)
		{
			MonoSingleton<AudioManager>.inst.Play(m_AudioDashBoostImpact1, 0, null, 1f, collider.transform.position);
		}
		else if(randomValue < 2f / 3f)
		{
			MonoSingleton<AudioManager>.inst.Play(m_AudioDashBoostImpact2, 0, null, 1f, collider.transform.position);
		}
		else
		{
			MonoSingleton<AudioManager>.inst.Play(m_AudioDashBoostImpact3, 0, null, 1f, collider.transform.position);
		}

		GameObject explode = Instantiate(sonicBoomExplodeEffect, null, Space.Self) as GameObject;
		explode.transform.position = collider.transform.position;

		//	Only triggers for when the player hits an obstacle with the final segment
		MonoSingleton<StatsManager>.inst.TriggerEvent( StatsEventType.SonicBoom, 0 );
	}
	
	public void SetInputEnabled(bool enabled)
	{
		m_inputEnabled = enabled;
	}

	void Stumble()
	{
		SetAnimatorTrigger(AnimatorParam.Stumble);
		m_bounceTime = Time.time;

		MonoSingleton<StatsManager>.inst.OnStumble();
		
		//Screen Shake
		MonoSingleton<FollowCameraController>.inst.SetShakeEnabled(true);
	}

	public void TriggerGlider(GliderPickup glider)
	{
		ChangeGlidingCharacter(true);

		//	Hang the player below the glider pickup
		transform.position = transform.position.SetY(glider.transform.position.y - glideHeightOffset);
	}

	void ChangeGlidingCharacter(bool gliding)
	{
		// m_hasGlider is set here so that Move calls StartGliding on the next fixed tick.
		m_hasGlider = gliding;

		m_character.SetActive(!gliding);
		m_characterGliding.SetActive(gliding);
		m_characterBoomBox.SetActive(false);
		
		if(gliding)
		{
			// Each character body has its own Animator; parameters set afterwards go to the active
			// body.
			m_animator = m_characterGliding.GetComponentInChildren<Animator>();

			m_audioEffectGlidingStart.Play();
			m_audioEffectGlidingLoop.Play();
		}
		else 
		{
			m_animator = m_character.GetComponentInChildren<Animator>();

			m_audioEffectGlidingLoop.Stop();
			m_audioEffectGlidingStop.Play();
		}
	}
}
