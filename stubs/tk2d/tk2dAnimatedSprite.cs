// Stand-in for 2D Toolkit: the animated sprite; only its play state is kept.
using UnityEngine;

public class tk2dAnimatedSprite : tk2dSprite
{
	[SerializeField]
	private bool playing = false;

	public bool Playing
	{
		get { return playing; }
	}
}
