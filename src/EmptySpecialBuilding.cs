/*
 * A special building with its own localized name and short description, no stat effects beyond the
 * base's, and its description hidden.
 */
using IxveVel.Public;
using System.Collections.Generic;

public class EmptySpecialBuilding : SpecialBuildingBase
{
    public override UntranslatedText Name
    {
        get { return Text.Get("SpecialBuildingNameEmpty"); }
    }

    public override UntranslatedText ShortDescription
    {
        get { return Text.Get("SpecialBuildingShortDescriptionEmpty"); }
    }

    public override void GatherEffectsOnStatThisTurn(List<IEffectOnStat> list)
    {
        base.GatherEffectsOnStatThisTurn(list);
    }

    /// <summary>
    /// Returning false tells the UI not to show this building's description.
    /// </summary>
    public override bool ShowDescription
    {
        get
        {
            return false;
        }
    }

}
