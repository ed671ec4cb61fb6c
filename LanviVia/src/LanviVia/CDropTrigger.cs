/*
 * On trigger entry, sets the entity to full vertical speed and then negates it, sending it
 * downward.
 */
using UnityEngine;

namespace LanviVia {
public class CDropTrigger : MonoBehaviour {
	
	void OnTriggerEnter(Collider other) {
		CJumpingEntity entity = other.GetComponent<CJumpingEntity>();
		entity.SetYVelocityToMax();
		entity.m_vVelocity.y *= -1;
		
	}
}
}
