/*
 * A pickup that adds a character of characterType to the party on contact. If the lead character
 * is a berserker, the pickup is only knocked away instead.
 */
using UnityEngine;

public class ColleagueObjectBehviour : ObjectBehaviour
{
	public CharacterType characterType = CharacterType.Undecided;

	bool addedCharacter = false;
	
	protected override void ProcessCollision(CollisionType collisionType, AttackBehaviour attackBehaviour)
	{
		// While the lead is berserking, the colleague is knocked away and is neither added nor
		// passed to the base handler.
		if (characterManager.FirstCharacterBehaviour != null && characterManager.FirstCharacterBehaviour.IsBerserker)
		{
			StartKnockback(0f, 15f);
		}
		else
		{
			if (isDying) return;
			
			// addedCharacter stops repeated collisions in one life from adding the character more
			// than once. ProcessRessurection clears it.
			if (!addedCharacter)
			{
				characterManager.AddCharacter(characterType, true);
				addedCharacter = true;
			}
			
			base.ProcessCollision(collisionType, attackBehaviour);
		}
	}
	
	// Colleagues should not attack.
	protected override void CheckCollisionWithAttack()
	{
	}
	
	public override void ProcessRessurection()
	{
		base.ProcessRessurection();
		
		// Visual recover.
		if (visual != null)
		{
			visual.color = new Color(1f, 1f, 1f, 1f);
		}
		
		addedCharacter = false;
	}
	
	/// <summary>
	/// Dying fades the visual to alpha 0, and ProcessRessurection restores alpha 1.
	/// </summary>
	protected override void ShowDieAnimation()
	{
		if (visual != null)
		{
			visual.color = new Color(1f, 1f, 1f, 0f);
		}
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
