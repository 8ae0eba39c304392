/*
 * Base for special buildings attached to a hotspot. It gives empty event hooks, an empty action
 * list and a click handler for subclasses to override. LinkHotspot must run before IsSecured,
 * IsBeingWorked or GetPeopleInside, because each of them reads the linked hotspot.
 */
using IxveVel.Public;
using System.Collections.Generic;

public abstract class SpecialBuildingBase : IReceivesHotspotEvents
{
    public abstract UntranslatedText Name { get; }
    public abstract UntranslatedText ShortDescription { get; }

    private IHotspotState _hotspot;

    public void LinkHotspot(IHotspotState hotspot) 
    {
        _hotspot = hotspot;
    }

    public IHotspotState LinkedHotspot
    {
        get { return _hotspot; }
    }

    public virtual void OnStateChange(HotspotState oldState, HotspotState newState)
    {
    }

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

    public virtual bool ShowDescription
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// Dereferences the linked hotspot, so calling it before LinkHotspot throws.
    /// </summary>
    public bool IsSecured
    {
        get { return _hotspot.State == HotspotState.Secured; }
    }

    /// <summary>
    /// True when at least one character is hosted by the linked hotspot. It stops at the first one
    /// found.
    /// </summary>
    public bool IsBeingWorked
    {
        get
        {
            return GetPeopleInside().GetEnumerator().MoveNext();
        }
    }

    public IEnumerable<ICharacterState> GetPeopleInside()
    {
        return GameState.Instance.GetCharactersForHost(_hotspot);
    }

    /// <summary>
    /// A new empty list on every call, so callers may modify it freely.
    /// </summary>
    public virtual List<IGameplayAction> GetGameplayActions()
    {
        return new List<IGameplayAction>(); // by default
    }

    public virtual void OnClick() 
    {
    }
}
