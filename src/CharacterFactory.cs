/*
 * Keeps a pool of character instances and hands them out by CharacterType. GenerateCharacter
 * reuses a pooled instance of that type or loads a new one from Resources, and
 * PreGenerateCharacters fills the pool ahead of play. characterList and premadeCharacterTypes grow
 * together, one entry per new instance, while each instance's isInPool flag marks it idle.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class CharacterFactory : MonoBehaviour 
{
	public List<CharacterBehaviour> characterList = new List<CharacterBehaviour>();
	
	public List<CharacterType> premadeCharacterTypes = new List<CharacterType>();
	
	public void Awake()
	{
	}

	//generate characters based on limit
	public void PreGenerateCharacters(List<CharacterType> characterAvailList, CharacterType firstCharacterType, List<CharacterType> previousCharacterTypes)
	{
		CharacterBehaviour behaviour = GenerateCharacter(firstCharacterType);
		behaviour.isInPool = true;

		//addFirstCharacter
		int alreadyAddedCount = 1;
		foreach(CharacterType previousCharacterType in previousCharacterTypes)
		{
			if(previousCharacterType != firstCharacterType)
			{
				behaviour = GenerateCharacter(previousCharacterType);
				behaviour.isInPool = true;
				alreadyAddedCount++;
			}
		}
		
		// Candidates leave out the first and previous types; ordering by Random.value shuffles
		// them.
		var randomTypes = from n in characterAvailList
					where n != firstCharacterType
							&& previousCharacterTypes.Contains(n) == false
					select new CharacterType?(n);
		
		//addRemaining
		foreach(var type in randomTypes.OrderBy(n => Random.value))
		{	
			if(alreadyAddedCount >= 5)
				break;
			
			behaviour = GenerateCharacter(type.Value);
			behaviour.isInPool = true;
			
			alreadyAddedCount++;
		}
	}
	
	/// <summary>
	/// Reuses an idle instance of the type if one exists, else instantiates its prefab; any type
	/// not listed, Pirate included, loads Character_Pirate. Either way the instance is resurrected,
	/// so isInPool is false on return.
	/// </summary>
	public CharacterBehaviour GenerateCharacter(CharacterType type)
	{
		CharacterBehaviour character = GetIdle(type);
		
		if(character != null)
		{
			character.ProcessResurrection();
		}
		else
		{
			GameObject characterObject;
			if(type == CharacterType.Archer)
			{
				characterObject = ((GameObject)Instantiate(Resources.Load("Character_Archer"))).gameObject;
			}
			else if(type == CharacterType.Fighter)
			{
				characterObject = ((GameObject)Instantiate(Resources.Load("Character_Fighter"))).gameObject;
			}
			else if(type == CharacterType.Thief)
			{
				characterObject = ((GameObject)Instantiate(Resources.Load("Character_Thief"))).gameObject;
			}
			else if(type == CharacterType.Mage)
			{
				characterObject = ((GameObject)Instantiate(Resources.Load("Character_Mage"))).gameObject;
			}
			else if(type == CharacterType.Hunter)
			{
				characterObject = ((GameObject)Instantiate(Resources.Load("Character_Hunter"))).gameObject;
			}
			else if(type == CharacterType.Summoner)
			{
				characterObject = ((GameObject)Instantiate(Resources.Load("Character_Summoner"))).gameObject;
			}
			else if(type == CharacterType.Princess)
			{
				characterObject = ((GameObject)Instantiate(Resources.Load("Character_Princess"))).gameObject;
			}
			else if(type == CharacterType.SharpShooter)
			{
				characterObject = ((GameObject)Instantiate(Resources.Load("Character_SharpShooter"))).gameObject;
			}
			else if(type == CharacterType.Wizard)
			{
				characterObject = ((GameObject)Instantiate(Resources.Load("Character_Wizard"))).gameObject;
			}
			else if(type == CharacterType.Babarian)
			{
				characterObject = ((GameObject)Instantiate(Resources.Load("Character_Babarian"))).gameObject;
			}
			else if(type == CharacterType.DemonHunter)
			{
				characterObject = ((GameObject)Instantiate(Resources.Load("Character_DemonHunter"))).gameObject;
			}
			else
			{
				characterObject = ((GameObject)Instantiate(Resources.Load("Character_Pirate"))).gameObject;
			}
			
			character = characterObject.GetComponent<CharacterBehaviour>();
			
			character.ProcessResurrection();
			
			// Only new instances are recorded, keeping the two lists index-aligned.
			this.characterList.Add(character);
			this.premadeCharacterTypes.Add(type);
		}
		
		return character;
	}
	
	/// <summary>
	/// First pooled instance of the type, or null when none is idle.
	/// </summary>
	public CharacterBehaviour GetIdle(CharacterType characterType)
	{	
		return characterList.Find(n=>n.isInPool && n.characterType == characterType);
	}
}
