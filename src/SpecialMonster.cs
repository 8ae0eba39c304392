/*
 * Base for unique, stationary monsters. Clone always throws, so instances must never be copied.
 */
using System;
using IxveVel.Public;

public abstract class SpecialMonster : BaseMonster
{
	protected SpecialMonster() : base()
	{
	}


	public override bool IsUnique
	{
		get
		{
			return true;
		}
	}


	public override bool CanMoveAround
	{
		get
		{
			return false;
		}
	}


	public override IMonsterLogic Clone()
	{
		throw new Exception("Special monsters cannot be cloned!");
	}
}
