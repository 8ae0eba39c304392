/*
 * Workshop building that keeps its crafting job in the linked hotspot's data: the item being
 * crafted, stored serialized, and an integer progress. Clicking opens the crafting screen for this
 * workshop. The points per turn come from the characters on the crafting task at the sector's main
 * hotspot.
 */
using IxveVel.Public;
using IxveVel.InternalGameCode;
using IxveVel.InternalGameCode.Serialization;

public class Workshop : SpecialBuildingBase
{
    public const string ITEM_BEING_CRAFTED_TOKEN = "ITEM_BEING_CRAFTED";
    public const string CRAFTING_PROGRESS = "ITEM_CRAFTING_PROGRESS";

    public override UntranslatedText Name
    {
        get { return Text.Get("SpecialBuildingNameWorkshop"); }
    }

    public override UntranslatedText ShortDescription
    {
        get { return Text.Get("SpecialBuildingShortDescriptionWorkshop"); }
    }

    public override void OnClick()
    {
        NGUICraftingScreen.Instance.OpenUI();
        NGUICraftingScreen.Instance.SetupUI(this);
    }

    /// <summary>
    /// Absent token means nothing is being crafted and returns null. Each get deserializes a new
    /// item from the stored string.
    /// </summary>
    public IItemLogic ItemBeingCrafted
    {
        get
        {
            if (!LinkedHotspot.HasData(ITEM_BEING_CRAFTED_TOKEN))
            {
                return null;
            }

            string itemData = (string) LinkedHotspot.GetData(ITEM_BEING_CRAFTED_TOKEN, null);
            DebugUtils.Assert(itemData != null, "itemData should not be null!");
            return (IItemLogic)Serializer.DeserializeStatelessObject(itemData);
        }

        set
        {
            // Assigning null removes the token so HasData reports false afterwards, rather than
            // storing a null value.
            if (value == null)
            {
                LinkedHotspot.ClearDataToken(ITEM_BEING_CRAFTED_TOKEN);
            }
            else
            {
                LinkedHotspot.StoreData(ITEM_BEING_CRAFTED_TOKEN, Serializer.SerializeStatelessObject(value));
            }
        }
    }

    public int CraftingProgress
    {
        // Defaults to 0 when no progress has been stored yet.
        get { return (int)LinkedHotspot.GetData(CRAFTING_PROGRESS, 0); }
        set { LinkedHotspot.StoreData(CRAFTING_PROGRESS, value); }
    }

    /// <summary>
    /// Sums Mechanics over the characters on the CraftingMapTask of the sector's main hotspot,
    /// which need not be the workshop's own hotspot. Mechanics 3 and 4 give 7 points, and no task
    /// gives 0.
    /// </summary>
    public int PointsCraftedPerTurn {
        get {
            int progress = 0;
            // Requires the linked hotspot to be a HotspotInternal, to reach its sector.
            HotspotInternal mh = (LinkedHotspot as HotspotInternal).LinkedSector.MainHotspot;
            BaseMapTask task = mh.GetTaskBeingPerformed<CraftingMapTask>();
            if (task != null) {
                foreach (ICharacterState character in task.GetInvolvedCharacters()) {
                    progress += character.Stats.Mechanics;
                }
            }

            return progress;
        }
    }
}
