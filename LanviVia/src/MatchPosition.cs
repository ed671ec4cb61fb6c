using UnityEngine;

public partial class MatchPosition : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	    // Without a target the object stays where it was last moved.
	    if (ParentPosition != null)
        {
            transform.position = ParentPosition.position;
        }
	}
}
