using UnityEngine;

public partial class MatchPositionToUV : MonoBehaviour
{

	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{
		// Runs every frame; y is negated so the texture moves opposite to the parent's vertical
		// position.
		if (ParentPosition != null)
			GetComponent<Renderer>().material.mainTextureOffset = new Vector2(ParentPosition.position.x, ParentPosition.position.y * -1);
	}
}
