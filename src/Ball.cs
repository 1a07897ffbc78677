using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The ball: who holds it, who kicked it, and who wins it each fixed step.
/// </summary>
public class Ball : MonoBehaviour
{
	public static Ball Instance;

	[HideInInspector]
	public List<Character> players = new List<Character>();
	// Where the held ball sits, in the holder's space.
	public Vector3 playerBallPosition = new Vector3(0f, 0.2f, 0.6f);

	[HideInInspector]
	public Character CurrentHolder;
	[HideInInspector]
	public Character WhoKicked;
	[HideInInspector]
	public bool wasKicked;

	/// <summary>
	/// How far the ball moved over the last step, per second, so that a dribbled ball counts too.
	/// </summary>
	public Vector3 DeltaVelocity
	{
		get;
		private set;
	}

	private const float radius = 0.2f;
	private Rigidbody body;
	private Vector3 centreSpot, lastPosition;
	private bool leftKicker;

	void Awake()
	{
		Instance = this;
		body = GetComponent<Rigidbody>();
		centreSpot = lastPosition = transform.position;
	}

	void FixedUpdate()
	{
		Vector3 position = transform.position;
		DeltaVelocity = (position - lastPosition) / Time.deltaTime;
		lastPosition = position;

		foreach (Character c in players.ToArray())
		{
			if (!c.enabled || !c.gameObject.activeInHierarchy || c == CurrentHolder)
			{
				continue;
			}
			Vector3 gap = c.ballCollider.transform.position - position;
			gap.y = 0f;
			bool inReach = gap.magnitude <= c.ballCollider.radius + radius;

			// The kicker, whichever of its scripts is on, gets the ball back only once it has left
			// its reach.
			if (CurrentHolder == null && WhoKicked != null && c.gameObject == WhoKicked.gameObject && !leftKicker)
			{
				leftKicker = !inReach;
				continue;
			}
			if (inReach && (CurrentHolder == null || c.startedSliding && c.team != CurrentHolder.team))
			{
				Receive (c);
				return;
			}
		}
	}

	private void Receive(Character c)
	{
		if (CurrentHolder != null)
		{
			CurrentHolder.CopyBall (false);
		}
		CurrentHolder = c;
		leftKicker = true;
		body.velocity = Vector3.zero;
		c.HasBall = true;
	}

	public void Kicked(Vector3 velocity)
	{
		WhoKicked = CurrentHolder;
		CurrentHolder = null;
		leftKicker = false;
		wasKicked = true;
		body.velocity = velocity;
	}

	/// <summary>
	/// When the user passes to a mate that the AI controls, control follows the ball.
	/// </summary>
	public void PassTo(Character receiver)
	{
		PlayerCharacter passer = WhoKicked as PlayerCharacter;
		PlayerCharacter mate = receiver.GetComponent<PlayerCharacter>();
		if (passer != null && passer.enabled && mate != null && !mate.enabled)
		{
			passer.SwitchPlayer ();
			mate.SwitchPlayer ();
		}
	}

	/// <summary>
	/// Back on the centre spot, loose and not kicked.
	/// </summary>
	public void KickOff()
	{
		if (CurrentHolder != null)
		{
			CurrentHolder.CopyBall (false);
		}
		CurrentHolder = null;
		wasKicked = false;
		body.velocity = Vector3.zero;
		transform.position = lastPosition = centreSpot;
	}
}
