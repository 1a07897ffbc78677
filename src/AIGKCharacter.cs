/*
 * Drives a computer-controlled goalkeeper as a three-state machine: Defend guards the goal line,
 * Attack chases a nearby ball, and Play holds a caught ball until it can be passed. Update picks
 * the state each frame from who holds the ball, how far the ball is from the keeper's start
 * position, and a throw timer. FixedUpdate and Movement turn that state into facing, a target
 * velocity and an acceleration force on the rigidbody. The opponent list is built in
 * OnGamePlayStart, which must run before Update reaches Play.
 */
using System.Collections.Generic;
using UnityEngine;

public class AIGKCharacter : Character
{
	private float nextThrowTime;
	private GoalkeeperState state;

	private List<Character> opponents;
	private Vector3 startPos;
    private Vector3 lookingAt = Vector3.zero;

    private const float attackDistanceMultiplier = 0.1f;
	private const float closestPlayerMinPassDistance = 3f;
	private const float closestPlayerMaxPassDistance = 12f;
	private const float radiusPerDefenseSkillPoint = 0.05f;

	public float maxPosDown = -2;
    public float maxPosUp = 2;

    private const float cantShootWarningTime = 3f;
	private float currentCantShotTime = 0f;

	[SerializeField]
	private float throwTime = 1.2f;

	public enum GoalkeeperState
	{
		Defend,
		Play,
		Attack
	}

	protected override void Awake()
	{
		base.Awake();

		// Each defending skill point widens the ball collider by 0.05, so skill 10 adds 0.5 units
		// of reach.
		ballCollider.radius += radiusPerDefenseSkillPoint * skills.defendingSkill;
	}

	protected override void Start()
	{
		base.Start();
		// The spawn position is captured once and anchors both the attack-range test and the
		// position the keeper returns to.
		startPos = mTransform.position;
	}

	protected override void OnGamePlayStart()
	{
		state = GoalkeeperState.Defend;

		opponents = new List<Character>();

		// The opponent list is a snapshot of the players present at game start.
		foreach (Character character in Game.Instance.players)
		{
			if (character.team != team)
			{
				opponents.Add(character);
			}
		}
	}

	protected override void Update()
	{
		if (gameEnded)
			return;

		base.Update();

		animator.SetFloat("velocity", mRigidbody.velocity.magnitude);

		bool canAttack;

		switch (state)
		{
			case GoalkeeperState.Defend:

				if (HasBall)
				{
					// The throw timer starts at the catch, so with throwTime 1.2 the earliest pass
					// comes 1.2 seconds later.
					nextThrowTime = Time.time + throwTime;
					state = GoalkeeperState.Play;
				}

				// Check if should be attacking

				canAttack = false;

				if (ballComponent.CurrentHolder == null || ballComponent.CurrentHolder.team != team)
				{
					canAttack = true;
				}

				// A loose ball that this keeper kicked itself is not chased.
				if (ballComponent.CurrentHolder == null && ballComponent.WhoKicked != null && ballComponent.WhoKicked == this)
				{
					canAttack = false;
				}

				// Range is measured from the start position, not the keeper's current position, so
				// the keeper cannot be drawn out of range step by step.
				if (Vector3.Distance(ball.position, startPos) <= stats.gkAttackDistance)
				{
					if (canAttack == true)
					{
						state = GoalkeeperState.Attack;
					}
				}

				break;

			case GoalkeeperState.Play:

				// Check if we can throw (no opponents on an area and the closest player is in the range we want)

				bool canThrow = true;

				foreach (Character opponent in opponents)
				{
					// Any opponent within 3 + 6 = 9 units blocks the throw.
					if (Vector3.Distance(mTransform.position, opponent.transform.position) <= closestPlayerMinPassDistance + 6f)
					{
						canThrow = false;
					}
				}

				Character closestPlayer = GetClosest();

				// The nearest active teammate must be between 3 and 12 units away.
				if (Vector3.Distance(closestPlayer.transform.position, mTransform.position) > closestPlayerMaxPassDistance || Vector3.Distance(closestPlayer.transform.position, mTransform.position) < closestPlayerMinPassDistance)
				{
					canThrow = false;
				}

				// State machine

				if (Time.time > nextThrowTime && canThrow == true)
				{
					Pass();
					currentCantShotTime = 0f;
					state = GoalkeeperState.Defend;
				}
				else if(Time.time > nextThrowTime && canThrow == false && !Game.Instance.gameEnded)
				{
					// Time is counted only while the throw timer has run out but the throw stays
					// blocked. After 3 seconds the hint is shown. Resetting to -90 means another
					// 93 blocked seconds pass before it shows again.
					currentCantShotTime += Time.deltaTime;
					if (currentCantShotTime >= cantShootWarningTime)
					{
						HelpManager.ShowGK();
						currentCantShotTime = -90f;
					}
				}

				break;

			case GoalkeeperState.Attack:

				// Check if should be defending

				canAttack = false;

				if (ballComponent.CurrentHolder != null && ballComponent.CurrentHolder.team == team)
				{
					canAttack = true;
				}

				// The keeper leaves Attack when the ball goes out of range or a teammate holds it.
				// A catch in the same frame then overrides this with Play.
				if (Vector3.Distance(ball.position, startPos) > stats.gkAttackDistance || canAttack)
				{
					state = GoalkeeperState.Defend;
				}

				// State machine

				if (HasBall)
				{
					nextThrowTime = Time.time + throwTime;
					state = GoalkeeperState.Play;
					break;
				}

				break;
		}
	}

    void OnAnimatorIK()
    {
        // Lerping the look target smooths head turns, with rotationSpeed setting how fast the gaze
        // catches up.
        lookingAt = Vector3.Lerp(lookingAt, ball.position, Time.deltaTime * stats.rotationSpeed);
        animator.SetLookAtPosition(lookingAt);
        animator.SetLookAtWeight(0.5f);
    }

    protected override void FixedUpdate()
	{
		if (gameEnded)
			return;

		Character closestPlayer = GetClosest();
		Vector3 direction;

		switch (state)
		{
			case GoalkeeperState.Defend:
				Movement();

				direction = ball.transform.position - mTransform.position;

				Rotation(direction);
				break;

			case GoalkeeperState.Attack:
				Movement();

				direction = ball.transform.position - mTransform.position;

				Rotation(direction);
				break;

			case GoalkeeperState.Play:
				Movement();

				// The keeper faces the nearest teammate only when that teammate is upfield: toward
				// +x for team 1, or toward -x for team 2.
				if (team == 1 && closestPlayer.transform.position.x > mTransform.position.x || team == 2 && closestPlayer.transform.position.x < mTransform.position.x)
					Rotation(closestPlayer.transform.position - mTransform.position);
				else
					Rotation(Vector3.zero);
				break;
		}
	}

	protected override void Movement()
	{
		if (gameEnded)
			return;

		Vector3 finalDirection = Vector3.zero;

		switch (state)
		{
			case GoalkeeperState.Defend:
				Vector3 ballDirection = ballComponent.DeltaVelocity; 
				// The predicted offset follows the ball's motion, with its length capped at the
				// smaller of the distance to the ball and defendingSkill. A ball 8 units away with
				// skill 5 gives an offset of length 5.
				Vector3 ballDirectionNormalized = ballDirection.normalized * Mathf.Min(Vector3.Distance(mTransform.position, ball.position),  skills.defendingSkill);

				ballDirectionNormalized.x = Mathf.Clamp(ballDirectionNormalized.x, -11f, 11f);
				Vector3 extimatedBallPath = ball.transform.position + ballDirectionNormalized;

				extimatedBallPath.x = Mathf.Clamp(extimatedBallPath.x, -11f, 11f);


				extimatedBallPath.y = mTransform.position.y;

				extimatedBallPath.z = Mathf.Clamp(extimatedBallPath.z, -2.5f, 2.5f);

				// An unkicked ball, or one held by a teammate, sends the keeper back to the centre
				// line z = 0.
				if (!ballComponent.wasKicked || (ballComponent.CurrentHolder != null && ballComponent.CurrentHolder.team == team))
				{
					extimatedBallPath.z = 0;
				}

				Debug.DrawLine(ball.transform.position, extimatedBallPath, Color.black);


				finalDirection = extimatedBallPath - mTransform.position;

				// Axis' that should not move

				finalDirection.x = (startPos - mTransform.position).x;
				finalDirection.y = (startPos - mTransform.position).y;

				// A gap of at most 1 unit counts as arrived, which stops jitter. Otherwise the
				// direction is normalized, so the keeper runs at full speed whatever the distance.
				if (finalDirection.magnitude <= 1)
					finalDirection = Vector3.zero;

				finalDirection.Normalize();
				break;

			case GoalkeeperState.Play:
                Character closestPlayer = GetClosest();
                // This flag is set on every physics step while the keeper holds the ball, and is
                // cleared in Kick and Pass.
                Game.Instance.BallAtKeeper = true;

                finalDirection = closestPlayer.transform.position - mTransform.position;

				// While holding the ball, the keeper walks back to its start position and stops
				// within 0.2 units of it.
				Vector3 startDirection = -mTransform.position + startPos;

				if (startDirection.magnitude <= 0.2f)
					startDirection = Vector3.zero;

				finalDirection = startDirection;

				finalDirection.Normalize();
				break;

			case GoalkeeperState.Attack:
				finalDirection = ball.position - mTransform.position;
				finalDirection.Normalize();
				break;
		}

		// Force

		Vector3 goalDirection = finalDirection * stats.runningSpeed;

		Debug.DrawRay(mTransform.position, goalDirection, Color.red);

		// The force is the difference between the target and current velocity, scaled by
		// snappiness plus defendingSkill/10 as an acceleration, so it steers the velocity toward
		// the target.
		Vector3 force = goalDirection - mRigidbody.velocity;

		mRigidbody.AddForce(force * (stats.snappiness + (skills.defendingSkill/10)), ForceMode.Acceleration);

	}

	// Get the closest player to the goalkeeper

	private Character GetClosest()
	{
		// The scan starts from the first teammate and switches to another only when that one is
		// enabled and active and the current pick is farther, disabled or inactive. If no teammate
		// is active, the first one is returned, so teamMates must not be empty.
		Character closestTeamMate = teamMates[0];

		foreach (Character teamMate in teamMates)
		{
			if ((Vector3.Distance(mTransform.position, closestTeamMate.transform.position) > Vector3.Distance(mTransform.position, teamMate.transform.position) || !closestTeamMate.enabled || !closestTeamMate.gameObject.activeInHierarchy) && teamMate.enabled && teamMate.gameObject.activeInHierarchy)
			{
				closestTeamMate = teamMate;
			}
		}

		return closestTeamMate;
	}

	protected override void Kick()
	{
		if (!HasBall)
			return;

        Game.Instance.BallAtKeeper = false;

		Vector3 direction = movementDirection != Vector3.zero ? movementDirection : mTransform.forward;

        // Kick strength is kickIntensity/3 plus the distance to the nearest teammate. Intensity 30
        // with a mate 8 units away gives 18.
        ballComponent.Kicked(direction * (baseStats.kickIntensity / 3f + Vector3.Distance(GetClosest().transform.position, mTransform.position)));
		KickEnding();
		KickEvent();
	}

	protected override void Pass()
	{
		base.Pass();

        Game.Instance.BallAtKeeper = false;
    }
}
