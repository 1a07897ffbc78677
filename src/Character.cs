/*
 * Base behaviour for a ball-game player. Awake settles the team, caches components and registers
 * the character in Game.Instance.players. Start then loads stats and skills for that team, lists
 * the outfield teammates and joins the Ball's player list. Each frame Update carries a held ball,
 * and Animate turns animator states into actions: past the midpoint of the kick state it calls
 * Kick or Pass according to nextKick. Morale changes recompute stats through CalculateStats, and
 * goal and halftime events can add morale bonuses. Subclasses supply movement, FixedUpdate and the
 * game-start response.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public abstract class Character : MonoBehaviour
{
	public delegate void CharacterEvent();
	public delegate void CharacterEventRef(Character c);

	private bool hasBall;
	[HideInInspector]
	public bool gameEnded;
    [Range(1, 2)]
    public int team;
	[Range(0, 2)]
	public int playerNumber = 1;
	public enum KickType
	{
		Shoot,
		Pass,
	}

	public enum Role
	{
		Goalkeeper,
		Defender,
		Attacker
	}

	public Role role;
	[SerializeField]
	private bool playable;

	protected List<Character> teamMates;

	public StatsInfo baseStats;
	protected StatsInfo stats = new StatsInfo();

	public SkillInfo skills;
	protected MoraleManager moraleManager;

    [HideInInspector]
    public BoxCollider mCollider;
	[HideInInspector]
	public Transform mTransform;
	[HideInInspector]
	public Rigidbody mRigidbody;
	[SerializeField]
	public CapsuleCollider ballCollider;
	[SerializeField]
	public GameObject passMarker;

	protected Ball ballComponent;
	public Transform ball;

	protected Vector3 movementDirection = Vector3.zero;
	
	/// <summary>
	/// Setting true raises onBallReceived every time, even if the ball was already held; setting
	/// false raises nothing.
	/// </summary>
	public bool HasBall
	{ 
		get
		{
			return hasBall;
		}
		set
		{
			hasBall = value;
			if(onBallReceived != null && hasBall)
			{
				onBallReceived();
			}
		}
	}

	/// <summary>
	/// Changes possession without raising onBallReceived, so handing the ball between the player
	/// and AI scripts in SwitchPlayer does not count as a new reception.
	/// </summary>
	public void CopyBall(bool value)
	{
		hasBall = value;
	}

	public StatsInfo Stats{
		get
		{
			return stats;
		}
		protected set
		{
			stats = value;
		}
	}

	[SerializeField]
	protected PhotonView view;

	public PhotonView View
	{
		get
		{
			return view;
		}
	}

	/// <summary>
	/// posX and posZ are the spawn spot recorded in Awake and restored by ResetNow; nextKickTime
	/// and nextTackleTime are Time.time deadlines; speed is the rigidbody speed sampled in Update.
	/// </summary>
	protected float nextKickTime, posX, posZ, nextTackleTime, speed;
	protected KickType nextKick;

	public KickType NextKick
	{
		get
		{
			return nextKick;
		}
	}

	#region SLIDING
	public bool startedSliding
	{
		get;
		protected set;
	}
	/// <summary>
	/// Normal radius of ballCollider; SlidingTackle widens it to 0.9 and Animate restores this
	/// value when the slide ends.
	/// </summary>
	public const float ballColliderRadius = 0.4f;
	#endregion

	#region Events
	public event CharacterEvent onBallReceived;
	public event CharacterEventRef onBallPassed;
	public event CharacterEventRef onBallShot;
	public event CharacterEventRef onTackle;
	#endregion

	#region OVERRIDEN MONOBEHAVIOUR

	protected virtual void Awake()
	{
		// Online, the team comes from who owns the view: the master client's players are team 1
		// and the other client's are team 2, overriding the inspector value.
		// It is settled in Awake, so that every team is known before any Start lists the mates.
		if (!PhotonNetwork.offlineMode) 
		{
			if (view != null && view.isMine && PhotonNetwork.isMasterClient) 
			{
				team = 1;
			}
			if (view != null && view.isMine && !PhotonNetwork.isMasterClient) 
			{
				team = 2;
			}
			if (view != null && !view.isMine && view.owner.IsMasterClient) 
			{
				team = 1;
			}
			if (view != null && !view.isMine && !view.owner.IsMasterClient) 
			{
				team = 2;
			}
		}

		// Must be set in Awake because OnEnable, which runs right after, subscribes to its
		// OnMoraleChanged event.
		moraleManager = GetComponent<MoraleManager>();

		animator = gameObject.GetComponentInChildren<Animator>();

        mCollider = gameObject.GetComponent<BoxCollider>();
		mRigidbody 	= GetComponent<Rigidbody>();
		mTransform 	= transform;

		posX = mTransform.position.x;
		posZ = mTransform.position.z;

		audioKick = AddAudioSource(clipKick, false, false, 0.8f);
		audioSlide = AddAudioSource(clipSlide, false, false, 0.8f);

		if (playerNumber == 2 && PlayerPrefs.GetInt("2v2") == 1) 
		{
			gameObject.SetActive (false);
			return;
		}

		// Only Awake adds the character to this list, while OnDisable removes it, so re-enabling
		// does not put it back.
		Game.Instance.players.Add (this);

        Game.Instance.OnGameStarted += OnGamePlayStart;
	}

	protected virtual void Start()
	{
		// Stats and skills are taken only after the team is known, so this must stay after the
		// network team assignment in Awake.
		if (team == 1)
		{
			baseStats = Data.Instance.PlayerTeam.stats;
			skills = Data.Instance.playerSkills;
		}
		else
		{
			baseStats = Data.Instance.OpponentTeam.stats;
			skills = Data.Instance.opponentSkills;
		}

		skills.Start();
		// Needs baseStats and skills chosen above, because it reads both.
		CalculateStats ();

        teamMates = new List<Character>();
		foreach(Character c in Game.Instance.players)
		{
			// Outfield mates only: the same team, no goalkeeper, not itself and active. The list
			// is built once, so later activation changes are not reflected.
			if(c.team == team && c.role != Role.Goalkeeper && c.gameObject != this.gameObject && c.gameObject.activeInHierarchy)
			{
                teamMates.Add(c);
			}
		}

		ballComponent = Ball.Instance;
		ball = ballComponent.transform;

		ballComponent.players.Add(this);

		Game.Instance.SetTextures ();
	}

	/// <summary>
	/// These subscriptions are mirrored in OnDisable, so toggling enabled in SwitchPlayer moves the
	/// goal, halftime and morale handlers between scripts.
	/// </summary>
	protected virtual void OnEnable()
	{
		onBallReceived += OnBallReceived;
		moraleManager.OnMoraleChanged += CalculateStats;
        Game.Instance.OnGoalScored += OnGoalScored;
        Game.Instance.OnHalftime += OnHalftime;
	}

	protected virtual void OnDisable()
	{
		
		onBallReceived -= OnBallReceived;
		moraleManager.OnMoraleChanged -= CalculateStats;
        Game.Instance.OnGoalScored -= OnGoalScored;
        Game.Instance.OnHalftime -= OnHalftime;
		Game.Instance.players.Remove (this);

		if (passMarker != null) 
		{
			passMarker.SetActive (false);
		}
	}

    protected virtual void OnDestroy()
    {
        Game.Instance.OnGameStarted -= OnGamePlayStart;
    }

	/// <summary>
	/// The morale total goes to skills.ApplyBonus before the skill values are read. Example:
	/// runningSkill 12 adds 2 to running speed, 2 to snappiness, 1.5 to rotation speed and 2.4 to
	/// sliding speed; kickingSkill 8 adds 4 to kick intensity; defendingSkill 10 cuts the slide
	/// cooldown by 1.
	/// </summary>
	public void CalculateStats()
	{
		int moraleBonus = moraleManager.TotalBonus;
		skills.ApplyBonus (moraleBonus);

		stats.runningSpeed = baseStats.runningSpeed + skills.runningSkill/6f;
		stats.snappiness = baseStats.snappiness + skills.runningSkill/6f;
		stats.rotationSpeed = baseStats.rotationSpeed + skills.runningSkill/8f;
		stats.kickIntensity = baseStats.kickIntensity + skills.kickingSkill*0.5f;
		stats.slidingSpeed = baseStats.slidingSpeed + skills.runningSkill/5f;
		stats.slidingCoodown = baseStats.slidingCoodown - skills.defendingSkill*0.1f;
		stats.gkAttackDistance = baseStats.gkAttackDistance + skills.defendingSkill/8.5f;
    }

	public virtual void Reset()
	{
		if(gameEnded)
		{
			return;
		}
		// The 2.1 second wait is skipped entirely once the game has ended.
		StartCoroutine (ResetNow (2.1f));
	}

	public virtual IEnumerator ResetNow(float waitTime)
	{
        // The kick cooldown clears at once, before the wait, so a kick is possible straight after
        // a reset.
        nextKickTime = 0f;
        if (waitTime != 0)
		{
			yield return new WaitForSeconds (waitTime);
		}
        // Checked again after the wait, since the game can end while the coroutine sleeps.
        if (!gameEnded)
        {
			mTransform.position = new Vector3(posX, 0f, posZ);
			Vector3 dir = Quaternion.LookRotation (ball.position - mTransform.position).eulerAngles;
			// Only the yaw toward the ball is kept, so a ball above or below the character does
			// not tilt it.
			dir.x = dir.z = 0f;
			mTransform.rotation = Quaternion.Euler (dir);
			mRigidbody.velocity = Vector3.zero;
			mRigidbody.angularVelocity = Vector3.zero;
        }
    }

	#endregion

	#region UPDATE

	#region OVERRIDEN
	protected virtual void Update () 
	{
        speed = mRigidbody.velocity.magnitude;

        if (hasBall)
		{
			HandleBall();
		}

		Animate();
    }

    protected abstract void OnGamePlayStart();
	protected abstract void FixedUpdate ();

	protected abstract void Movement ();
	#endregion

	#region CALLBACKS
	private void OnBallReceived()
	{
		
	}
    /// <summary>
    /// A bonus goes only to the scoring team and only once, guarded by HadGoalBonus. moraleSkill is
    /// divided as an integer: 18 gives a value of 4 and a bonus of 13.5.
    /// </summary>
    private void OnGoalScored(int team)
    {
        if (!enabled)
        {
            return;
        }
        if(team != this.team)
        {
            return;
        }

		if (moraleManager.HadGoalBonus)
        {
            return;
        }
			
		moraleManager.HadGoalBonus = true;

		MoraleUpdate (skills.moraleSkill / 4, skills.moraleSkill * 0.75f, true, 2f);
    }

    private void OnHalftime(int team)
    {
		if(!enabled)
        {
            return;
        }
        if (moraleManager.HadHalftimeBonus)
        {
            return;
        }

		// The flag is set only when the bonus is granted, so a call for the other team, or a skill
		// of 15 or less, leaves a later halftime still eligible. For example, a skill of 20 gives
		// a value of 5 and a bonus of 20.
		if (team == this.team && skills.moraleSkill > 15)
        {
			moraleManager.HadHalftimeBonus = true;
			MoraleUpdate(skills.moraleSkill / 4, skills.moraleSkill, true, 2f);
        }
    }

    #endregion

    #region METHODS

    protected virtual void HandleBall()
    {
		if(gameEnded)
		{
			return;
		}

		if(!hasBall)
		{
			return;
		}
		
        // The ball is pinned each frame to playerBallPosition in the character's local space, so
        // it follows every move and turn.
        ball.position = transform.TransformPoint(ballComponent.playerBallPosition);

        if (animState.fullPathHash == HashLocomotion || animState.fullPathHash == HashKick)
        {
            Vector3 axis = transform.TransformDirection (Vector3.right);
            // The ball spins at 90 degrees per second for each unit of speed: at speed 4 that is
            // 360 degrees per second around the character's right axis.
            float speedInSeconds = speed * 90f * Time.deltaTime;

            ball.Rotate (axis, speedInSeconds, Space.World);
        }
    }

    protected virtual void Kick()
    {
        KickEvent ();
    }

    protected void KickEvent()
    {
        if (!PhotonNetwork.offlineMode) 
        {
            // Only the owner sends the RPC, and PhotonTargets.All includes the sender, so
            // onBallShot fires once on each client.
            if (view.isMine) 
            {
                view.RPC ("KickEventLocal", PhotonTargets.All);
            }
        }
        else
        {
            KickEventLocal ();
        }
    }

    [PunRPC]
    protected void KickEventLocal()
    {
        if (onBallShot != null)
        {
            onBallShot(this);
        }
    }

	protected virtual void Pass()
	{
		if (!hasBall)
		{
			return;
		}
			
		Character passTo = GetClosestTeamMateToBall();
		// With no outfield mate, as in 2v2, there is no one to pass to and the ball is kept.
		if (passTo == null)
		{
			return;
		}

		// Aims one unit ahead of the mate along its velocity direction, or straight at it if it
		// stands still.
		Vector3 passDir = passTo.transform.position + passTo.mRigidbody.velocity.normalized - mTransform.position;
		passDir.Normalize ();
		// The distance stays between base kickIntensity / 2.5 and the current kickIntensity.
		// Example: a base of 10 gives a floor of 4; a mate 8 away gives 12, which a current
		// intensity of 14 leaves as 12.
		float dist = Mathf.Clamp (baseStats.kickIntensity / 2.5f + Vector3.Distance (passTo.transform.position, mTransform.position), baseStats.kickIntensity / 2.5f, stats.kickIntensity);
		ballComponent.Kicked (passDir * dist);

		// Possession is cleared before PassTo runs, so the passer no longer holds the ball by
		// then.
		KickEnding ();
		ballComponent.PassTo (passTo);
		PassEvent ();
	}

	protected void PassEvent()
	{
		if (onBallPassed != null)
        {
            onBallPassed(this);
        }
	}

    protected void SlidingTackle()
    {
        if (Time.time < nextTackleTime)
        {
            return;
        }
        // A tackle needs the cooldown to have passed and a speed of at least 2; it then sets a 2
        // second cooldown.
        if (mRigidbody.velocity.magnitude < 2)
        {
            return;
        }

        animator.SetBool ("sliding_tackle", true);
        ballCollider.radius = 0.9f;
        nextTackleTime = Time.time + 2f;
		// Lets Animate end the slide early if the ball is won before the slide state plays.
		startedSliding = true;

		audioSlide.Play ();
        TackleEvent ();
    }

    protected void TackleEvent()
    {
        if (onTackle != null)
        {
            onTackle(this);
        }
    }

    protected void Rotation(Vector3 to)
    {
        Quaternion targetRotation 	= Quaternion.LookRotation(to);

        // The step is scaled by deltaTime, so turning is gradual; only the y and w components are
        // kept, leaving a turn about the vertical axis.
        Quaternion rotation = Quaternion.Slerp (mTransform.rotation, targetRotation, Time.deltaTime * stats.rotationSpeed);
		rotation.z = 0f;
		rotation.x = 0f;
        mRigidbody.MoveRotation (rotation);
        mRigidbody.angularVelocity = Vector3.zero;
    }

	public void Commemorate()
	{
		animator.SetBool ("kick", false);
		animator.SetBool ("commemorate", true);
		// Kinematic, so physics cannot move the character during the celebration; Animate turns
		// physics back on when the commemoration state is reached.
		mRigidbody.isKinematic = true;
		hasBall = false;
		Vector3 dir = Quaternion.LookRotation (Camera.main.transform.position - transform.position).eulerAngles;
		dir.x = dir.z = 0f;
		transform.rotation = Quaternion.Euler (dir);
		StartCoroutine (ResetNow (2.2f));
	}

    #endregion

    #region ANIMATION

	[HideInInspector]
	public Animator animator;
	protected AnimatorStateInfo animState;

	/// <summary>
	/// Compared with fullPathHash, so each name has to carry its layer prefix, here Base.
	/// </summary>
	protected static int HashLocomotion = Animator.StringToHash("Base.Locomotion");
	protected static int HashKick = Animator.StringToHash("Base.Kick");
	protected static int HashSlidingTackle = Animator.StringToHash ("Base.SlidingTackle");
	protected static int HashCommemorate = Animator.StringToHash ("Base.Commemoration");
	protected static int HashIdle = Animator.StringToHash ("Base.Idle");

	protected void Animate()
	{
        animState = animator.GetCurrentAnimatorStateInfo(0);

        if (mRigidbody.velocity == Vector3.zero)
        {
            animator.SetFloat("velocity", 0f);
        }
        else
        {
            animator.SetFloat("velocity", mRigidbody.velocity.magnitude);
        }

		// Past half of the kick animation the kick resolves; Pass returns once possession has been
		// cleared, so later frames in this state do not pass again.
		if (animState.fullPathHash == HashKick && animState.normalizedTime > 0.5f)
		{
			if (nextKick == KickType.Shoot)
			{
				Kick ();
			} 
			else
			{
				Pass ();
			}
			animator.SetBool ("kick", false);
		}
		else if (animState.fullPathHash == HashSlidingTackle || (hasBall && startedSliding))
        {
            animator.SetBool("sliding_tackle", false);
			startedSliding = false;
			ballCollider.radius = ballColliderRadius;
			Vector3 pos = mTransform.position;
			float tackleHeight = animator.GetFloat ("tacke_height");
			pos.y = tackleHeight;
			mTransform.position = pos;

			pos = mCollider.center;
			pos.y = 1f - tackleHeight;
			mCollider.center = pos;
        }
		else if(animState.fullPathHash == HashCommemorate)
		{
			animator.SetBool ("commemorate", false);
			mRigidbody.isKinematic = false;
		}
	}
	#endregion

	#region SOUND
	protected AudioSource audioKick, audioSlide;
	public AudioClip clipKick, clipSlide;

	protected AudioSource AddAudioSource(AudioClip clip, bool loop, bool awake, float vol)
	{
		AudioSource newAudio = gameObject.AddComponent<AudioSource>();
		newAudio.clip 		 = clip;
		newAudio.loop 		 = loop;
		newAudio.playOnAwake = awake;
		newAudio.volume 	 = vol;
		
		return newAudio;
	}
	#endregion

	/// <summary>
	/// Returns null if there are no teammates. The first entry is taken until an enabled one is
	/// found; later ones replace it only if enabled and nearer the ball.
	/// </summary>
	protected Character GetClosestTeamMateToBall()
	{
		Character passTo = null;
		foreach (Character c in teamMates)
		{
			if (passTo == null)
			{
				passTo = c;
				continue;
			}
			// A disabled first entry is replaced by the next enabled mate even if that mate is
			// farther away. Example: A disabled, then B enabled but far away, gives B.
			if (Vector3.Distance (passTo.transform.position, ball.position) > Vector3.Distance (c.transform.position, ball.position) || !passTo.enabled)
			{
				if (c.enabled == true)
				{
					passTo = c;
				}
			}
		}

		return passTo;
	}

	protected void KickEnding()
	{
		audioKick.Play ();
		hasBall = false;
		animator.SetBool ("kick", false);
	}

    /// <summary>
    /// The roll is 1 to 100 and passes when it is at or below moraleSkill times chanceModifier, so
    /// a skill of 20 with modifier 2 passes on 40 rolls; with ignoreChance the bonus is always
    /// added.
    /// </summary>
    private void MoraleUpdate(int value, float bonus, bool ignoreChance = true, float chanceModifier = 2f)
    {
        int chance = Random.Range(1, 101);
        if(chance <= skills.moraleSkill * chanceModifier || ignoreChance)
        {
            moraleManager.AddBonus(new MoraleBonus(value, bonus));
        }
    }
	#endregion
}
