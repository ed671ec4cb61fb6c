/*
 * Sets an entering entity to full vertical speed, but only when the entity is above the trigger.
 */
using UnityEngine;

namespace LanviVia
{
public class CJumpTrigger : MonoBehaviour {
	
	void OnTriggerEnter(Collider other) {
		if (transform.position.y < other.transform.position.y)
		{
			other.GetComponent<CJumpingEntity>().SetYVelocityToMax();
		}
	}

}
}
