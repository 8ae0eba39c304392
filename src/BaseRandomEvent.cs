/*
 * Default event behaviour: each subclass gets weight 1.0 and may always trigger unless it
 * overrides these, and each must supply Trigger.
 */
using IxveVel.Public;

public abstract class BaseRandomEvent : IRandomEvent
{
    protected BaseRandomEvent()
    {
    }

    public virtual float RelativeTriggerChance
    {
        get { return 1.0F; }
    }

    public virtual bool CanTrigger(ICharacterState character)
    {
        return true;
    }

    public abstract void Trigger(IHotspotState location, ICharacterState character);
    
    public static UntranslatedText GetManOrWomanTextRandom()
    {
        // The coin flip picks which of the two text keys is looked up.
        bool man = Rnd.CoinFlip;
        return (man ? Text.Get("man") : Text.Get("woman"));
    }
}
