/*
 * Human-controlled character. The joystick drives Movement in FixedUpdate once play starts or the
 * whistle blows, and motion stops after a goal. Shoot and Pass presses, with Space counted as
 * Pass, set nextKick and the animator kick flag, and the base Animate later calls this Kick or the
 * base Pass. At low difficulty outside tournaments shots blend toward the nearer goal; otherwise
 * they get a random spread of up to 6 degrees. SwitchPlayer hands the ball and control to an
 * AiCharacter on the same object by toggling enabled. Online, only the owning client reads the
 * joystick.
 */
using UnityEngine;

public class PlayerCharacter : Character 
{
	private AiCharacter aiScript;
	private PlayerCharacter playerScript;

	[SerializeField]
	private GameObject selectedMarker;

	public Transform goal1, goal2;
	public SimpleTouchController joystick;
	private Vector3 joystickDisplacement;
	private bool idle = true;

	#region OVERRIDEN MONOBEHAVIOUR METHODS
	protected override void Awake()
	{
		base.Awake ();

		aiScript = GetComponent<AiCharacter>();
		playerScript = this;

		if (aiScript) 
		{ 
			stats = aiScript.Stats; 
			skills = aiScript.skills;
		}
	}

	protected override void Start()
	{
		base.Start ();
		// Online, the owning client takes the scene joystick, and remote copies hide the selection
		// marker.
		if (!PhotonNetwork.offlineMode) 
		{
			if (view != null && view.isMine) 
			{
				joystick = Game.Instance.Joystick;
			}
			if (view != null && !view.isMine) 
			{
				selectedMarker.SetActive (false);
			}
		}

        Game.Instance.OnWhistle += OnWhistle;
        Game.Instance.OnGoalScored += OnGoal;

		// goal1 and goal2 are the aim targets for the shot assist in Kick.
		if (team == 1)
		{
			goal1 = Game.Instance.Goal1Team1;
			goal2 = Game.Instance.Goal2Team1;
		}
		else 
		{
			goal1 = Game.Instance.Goal1Team2;
			goal2 = Game.Instance.Goal2Team2;
		}
	}

    protected override void OnDestroy()
    {
        Game.Instance.OnWhistle -= OnWhistle;
        Game.Instance.OnGoalScored -= OnGoal;
    }

    protected override void Update()
    {
        base.Update();
        PassMarker();

		if (Input.GetKeyDown (KeyCode.Space)) 
		{
			On_ButtonPress ("Pass");
		}
    }

	private void PassMarker()
	{
		// The check ends the method before GetClosestTeamMateToBall runs, since with no mates that
		// call returns null.
		if (GameHelper.Is2v2 ()) 
		{
			return;
		}

		Character closerToBall = GetClosestTeamMateToBall ();
		
		if (!HasBall) 
		{
			closerToBall.passMarker.SetActive (false);
			return;
		}

		Vector3 passDir = closerToBall.transform.position + closerToBall.mRigidbody.velocity.normalized - mTransform.position;
		passDir = mTransform.InverseTransformVector (passDir);
		// The marker shows only when the receiver lies in front of the passer (local z above 0).
		// Only the current nearest mate's marker is toggled.
		if (passDir.z > 0f) 
		{
			closerToBall.passMarker.SetActive (true);
		}
		else 
		{
			closerToBall.passMarker.SetActive (false);
		}
	}
	#endregion

	#region OVERRIDEN CHARACTER METHODS
	protected override void FixedUpdate()
	{
		// While idle the body is held still; OnGamePlayStart or the whistle clears the flag and a
		// goal sets it again.
		if (idle) 
		{
			mRigidbody.velocity = Vector3.zero;
			return;
		}
		Movement ();
	}

	protected override void Kick()
	{
		if (!HasBall) 
		{
			return;
		}

		KickEvent ();

		// FORWARD DIR
		Vector3 shootDir = movementDirection != Vector3.zero ? movementDirection : mTransform.forward;
		shootDir.y = 0f;
		shootDir.Normalize ();
		
		// SHOOT THE BALL
		// Add aim based on difficulty
		if(Data.Instance.difficulty < 3 && GameHelper.GetGameMode() != GameModeScript.GameMode.Tournament)
		{
			Transform nearGoal = goal2;
			if (Vector3.Distance(goal1.position, mTransform.position) < 
				Vector3.Distance(goal2.position, mTransform.position))
			{
				nearGoal = goal1;
			}

			Vector3 offsetshootDir = nearGoal.transform.position - mTransform.position;
			offsetshootDir.y = 0f;
			offsetshootDir.Normalize();

			// The shot direction and the goal direction are unit vectors averaged into one:
			// (1,0,0) and (0,0,1) give a shot at 45 degrees.
			shootDir += offsetshootDir;
			shootDir /= 2f;
			shootDir.Normalize();
		}

		// Add random inaccuracy
		if(Data.Instance.difficulty > 2 || GameHelper.GetGameMode() == GameModeScript.GameMode.Tournament)
		{
			float randomAngle = Random.Range(-6f, 6f);
			shootDir = Quaternion.Euler(0f, randomAngle, 0f) * shootDir;
			shootDir.Normalize();
		}

		ballComponent.Kicked (shootDir * stats.kickIntensity);
		KickEnding ();
	}

	protected override void Movement()
	{
		if (view != null && !view.isMine) 
		{
			return;
		}

        joystickDisplacement = new Vector3 (joystick.GetTouchPosition.x, 0, joystick.GetTouchPosition.y);

		movementDirection = joystickDisplacement.normalized;

        float speedValue 		= 0f;

        // A slide pushes forward at slidingSpeed. Idle and locomotion states run at full speed, or
        // at half speed when the stick's squared length is under 0.5. Other states, such as kick,
        // get a target of zero and brake.
        if (startedSliding || animState.fullPathHash == HashSlidingTackle) 
        {
			movementDirection = transform.forward;
            speedValue = stats.slidingSpeed;
        }
        else if(animState.fullPathHash == HashLocomotion || animState.fullPathHash == HashIdle)
        {
			if (joystickDisplacement.sqrMagnitude < (0.5f))
            {
                speedValue = stats.runningSpeed / 2;
            }
            else
            {
                speedValue = stats.runningSpeed;
            }
        }

        Vector3 targetVelocity = movementDirection * speedValue;
        Vector3 deltaVelocity = targetVelocity - mRigidbody.velocity;
        deltaVelocity.y = 0;

        // The force closes the horizontal velocity gap, scaled by snappiness: a target of 6
        // against a current 2 with snappiness 5 gives an acceleration of 20.
        mRigidbody.AddForce (deltaVelocity * stats.snappiness, ForceMode.Acceleration);

        if (joystick.GetTouchPosition != Vector2.zero)
        {
            Quaternion targetRotation 	= Quaternion.LookRotation(movementDirection);
            // rotationSpeed is the Lerp fraction, clamped to 0 to 1 and not scaled by time, so a
            // value of 1 or more turns instantly.
            Quaternion rotation 			= Quaternion.Lerp (mTransform.rotation, targetRotation, stats.rotationSpeed);

            mRigidbody.MoveRotation (rotation);
			mRigidbody.angularVelocity = Vector3.zero;
        }
	}
	#endregion

	#region INPUTS
	protected override void OnEnable()
	{
		base.OnEnable ();
		LegacyController.On_ButtonPress += On_ButtonPress;
	}

	protected override void OnDisable()
	{
		base.OnDisable ();
		LegacyController.On_ButtonPress -= On_ButtonPress;
	}

    /// <summary>
    /// With the ball, Shoot kicks and any other name passes; without it, only Shoot acts, as a
    /// sliding tackle.
    /// </summary>
    public void On_ButtonPress(string buttonName)
	{
		if (!enabled) {
			return;
		}
        if (HasBall)
        {
            if(buttonName == "Shoot")
			{
                KickPressed();
			}
            else
			{
                PassPressed();
			}
        }
        else if(buttonName == "Shoot")
		{
            SlidingTackle();
		}
	}

    #endregion

    private void KickPressed()
	{
		// The press only starts the animation; the shot happens later, when Animate reaches the
		// midpoint of the kick state.
		if (Time.time < nextKickTime)
		{
			return;
		}
		nextKick = KickType.Shoot;
		animator.SetBool ("kick", true);
		nextKickTime = Time.time + 0.5f; // Force this time to match animator kick time
	}

    private void PassPressed()
    {
		if (Time.time < nextKickTime)
		{
			return;
		}
        nextKick = KickType.Pass;
        animator.SetBool ("kick", true);
        nextKickTime = Time.time + 0.5f; // Force this time to match animator kick time
    }

    protected override void OnGamePlayStart()
    {
        idle = false;
    }

    #region CONTROL METHODS & CALLBACKS
    private void OnWhistle()
	{
		idle = false;
	}

	private void OnGoal(int team)
	{
		idle = true;
	}

	/// <summary>
	/// Needs an AiCharacter on the same object. Whichever script is enabled passes its possession
	/// to the other, which recomputes its stats and takes over; the selection marker shows only
	/// while the player script is active.
	/// </summary>
	public void SwitchPlayer()
	{
		if (playerScript.enabled) 
		{
			aiScript.CopyBall (playerScript.HasBall);
			aiScript.CalculateStats ();
			aiScript.enabled = true;
			playerScript.enabled = false;

			selectedMarker.SetActive (false);
		} 
		else 
		{
			selectedMarker.SetActive (true);
			playerScript.CopyBall (aiScript.HasBall);
			playerScript.CalculateStats ();
			playerScript.enabled = true;
			aiScript.enabled = false;
		}
	}
    #endregion
}
