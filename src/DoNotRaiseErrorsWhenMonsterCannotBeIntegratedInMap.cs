using IxveVel.Public;

/// <summary>
/// One may use the scope in order to ignore message that would raise warning and errors when we use
/// old monster class while iterating on new ones to potentially replace them.
/// </summary>
public class DoNotRaiseErrorsWhenMonsterCannotBeIntegratedInMap : System.IDisposable
{
	/// <summary>
	/// A single static flag, not a counter: nesting trips the assert, and an inner Dispose clears
	/// it for the outer scope.
	/// </summary>
	private static bool _inScope = false;
	public DoNotRaiseErrorsWhenMonsterCannotBeIntegratedInMap()
	{
		DebugUtils.Assert(!_inScope, "Entering 'CannotDisplayMonsterScope' twice");
		_inScope = true;
	}


	public virtual void Dispose()
	{
		_inScope = false;
	}


	public static bool IsInScope()
	{
		return _inScope;
	}
}
