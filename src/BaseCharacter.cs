/*
 * Abstract base for character logic implementing ICharacterLogic. Subclasses build the starting
 * info and may add stats on level-up. The runtime ICharacterState is held in a field marked
 * DoNotPersist and is exposed through a plain get/set property.
 */
using IxveVel.Public;
using UnityEngine;

/// <summary>
/// Subclasses should have a default constructor
/// </summary>
public abstract class BaseCharacter : ICharacterLogic
{
	[DoNotPersist]
	private ICharacterState _characterState;

	public abstract CharacterStartingInfo GenerateCharacterStartingInfo();
	public abstract bool IsSpecial { get; }

	public ICharacterState CharacterState
	{
		get { return _characterState; }
		set { _characterState = value; }
	}

	/// <summary>
	/// Called with the level being reached; subclasses decide which levels they accept and what
	/// stats they add.
	/// </summary>
	public abstract void CustomLevelUp(int newLevel);
}
