using UnityEngine;

public partial class MatchScaleToUV : MonoBehaviour
{

	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{
		// Uses only the parent's z scale, negated, as the horizontal offset; vertical offset stays
		// zero.
		if (ParentScale != null)
			GetComponent<Renderer>().material.mainTextureOffset = new Vector2(ParentScale.localScale.z * -1, 0);
	}
}
