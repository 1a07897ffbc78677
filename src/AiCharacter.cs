using UnityEngine;

/// <summary>
/// The outfield AI. On the user's team it shares its object with a PlayerCharacter, which hands
/// control to it and back (SwitchPlayer); on the other team it plays alone.
/// </summary>
public class AiCharacter : Character
{
	// Nearer than this to the goal it attacks, the AI shoots.
	public float shootDistance = 7f;

	private bool playing;

	protected override void OnGamePlayStart()
	{
		playing = true;
	}

	// The middle of the goal its team attacks.
	private Vector3 GoalCentre
	{
		get
		{
			Game game = Game.Instance;
			return team == 1 ? (game.Goal1Team1.position + game.Goal2Team1.position) / 2f : (game.Goal1Team2.position + game.Goal2Team2.position) / 2f;
		}
	}

	protected override void FixedUpdate()
	{
		if (!playing || gameEnded)
		{
			mRigidbody.velocity = Vector3.zero;
			return;
		}

		Movement();

		if (HasBall && Vector3.Distance(GoalCentre, mTransform.position) < shootDistance && Time.time >= nextKickTime)
		{
			nextKick = KickType.Shoot;
			animator.SetBool ("kick", true);
			nextKickTime = Time.time + 0.5f;
		}
	}

	/// <summary>
	/// With the ball at the goal; back toward the spawn spot while a mate or a keeper holds it; else
	/// at the ball.
	/// </summary>
	protected override void Movement()
	{
		Vector3 target = ball.position;
		Character holder = ballComponent.CurrentHolder;
		if (HasBall)
		{
			target = GoalCentre;
		}
		else if (holder != null && holder.team == team || Game.Instance.BallAtKeeper)
		{
			// Either keeper holding the ball is left room to throw it.
			target = new Vector3(posX, 0f, posZ);
		}

		Vector3 direction = target - mTransform.position;
		direction.y = 0f;
		if (direction.magnitude <= 0.2f)
		{
			direction = Vector3.zero;
		}
		movementDirection = direction.normalized;

		Vector3 force = movementDirection * stats.runningSpeed - mRigidbody.velocity;
		force.y = 0f;
		mRigidbody.AddForce(force * stats.snappiness, ForceMode.Acceleration);

		if (movementDirection != Vector3.zero)
		{
			Rotation(movementDirection);
		}
	}

	protected override void Kick()
	{
		if (!HasBall)
		{
			return;
		}

		KickEvent ();

		Vector3 shootDir = GoalCentre - mTransform.position;
		shootDir.y = 0f;
		ballComponent.Kicked (shootDir.normalized * stats.kickIntensity);
		KickEnding ();
	}
}
