// Stand-in for the on-screen stick asset, which is not to be had here: the host sets where the
// stick is held.
using UnityEngine;

public class SimpleTouchController : MonoBehaviour
{
	public Vector2 GetTouchPosition { get; set; }
}
