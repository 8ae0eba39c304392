/*
 * Base for triggers that react to turn, phase, hotspot and battle events through empty virtual
 * hooks that subclasses override, and that remember whether they have already fired. The fired
 * flag is stored under a token built from the concrete type's full name. It goes in the linked
 * hotspot's data, unless the trigger is global or has no hotspot, in which case it goes to the
 * game-wide GameState. SetHotspot should run before the flag is read or written, or the flag lands
 * in the global store.
 */
using IxveVel.Public;
using System.Collections.Generic;

public abstract class BaseTrigger : IGameplayElementLogic, IReceivesGameEvents, IReceivesHotspotEvents, ITrigger
{
    [DoNotPersist]
    private IHotspotState _hotspot;

    public void SetHotspot(IHotspotState hotspot)
    {
        _hotspot = hotspot;
    }

    public IHotspotState GetHotspot()
    {
        return _hotspot;
    }

    protected string GetRandomEventName()
    {
        return this.GetType().FullName;
    }

    /// <summary>
    /// Built from the concrete type only, so all instances of one trigger class share a single flag
    /// within the same data store.
    /// </summary>
    private string FormatAlreadyPlayedToken()
    {
        return string.Format("TRIGGER_{0}_PLAYED", this.GetType().FullName);
    }

    /// <summary>
    /// A local trigger with a hotspot uses that hotspot's data; a global trigger, or one whose
    /// hotspot is still null, falls back to GameState.Instance.
    /// </summary>
    private IDataState GetAlreadyPlayedDataState(bool global)
    {
        IDataState dataState;
        if (!global && GetHotspot() != null)
        {
            dataState = GetHotspot();
        }
        else
        {
            dataState = GameState.Instance;
        }

        return dataState;
    }

    /// <summary>
    /// Subclasses return true to keep one played flag for the whole game instead of one per
    /// hotspot.
    /// </summary>
    protected virtual bool IsGlobalTrigger
    {
        get { return false; }
    }

    /// <summary>
    /// Read-only check: unlike AlreadyPlayed it never marks the trigger as played.
    /// </summary>
    public bool VerifyAlreadyPlayed()
    {
        string token = FormatAlreadyPlayedToken();
        IDataState dataState = GetAlreadyPlayedDataState(IsGlobalTrigger);
        return (bool)dataState.GetData(token, false);
    }

    /// <summary>
    /// Test-and-set: the first call stores true and returns false, and every later call against the
    /// same store returns true.
    /// </summary>
    public bool AlreadyPlayed()
    {
        string token = FormatAlreadyPlayedToken();
        IDataState dataState = GetAlreadyPlayedDataState(IsGlobalTrigger);

        if ((bool)dataState.GetData(token, false))
        {
            return true;
        }
        dataState.StoreData(token, true);
        return false;
    }

    public virtual void OnNewTurnStart(int turn) { }

    public virtual void OnTurnPhaseStart(int turn, TurnPhase phase) { }
    public virtual void OnTurnPhaseEnd(int turn, TurnPhase phase) { }

    public virtual void OnStateChange(HotspotState oldState, HotspotState newState) { }
    public virtual void OnBeforeBattleGlobal() { }
    public virtual void OnBattleOutcome(IBattleState battle) { }

    public virtual void OnNewTurnStart() { }
    public virtual void OnUpkeep() { }

    /// <summary>
    /// Hotspot state doesn't change, but characters assigned to the sector do (at least one teammate is assigned or removed)
    /// (not held or dropped, but actually assigned or removed)
    /// </summary>
    public virtual void OnCharactersAssignationChangeInSector() { }
    public virtual void GatherEffectsOnStatThisTurn(List<IEffectOnStat> list) { }
}
