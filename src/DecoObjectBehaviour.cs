/*
 * Scenery that ignores every collision and attack check. Pooling only sets isInPool and leaves the
 * object visible.
 */
using UnityEngine;

public class DecoObjectBehaviour : ObjectBehaviour
{
	protected override void ProcessCollision(CollisionType collisionType, AttackBehaviour attackBehaviour)
	{
	}

	protected override void CheckCollisionWithAttack()
	{
	}
	
	protected override void Start()
	{
		// Base
		base.Start();
	}
	
	public override void ProcessToPool()
	{
		if (isInPool) return;
		
		isInPool = true;
	}
}
