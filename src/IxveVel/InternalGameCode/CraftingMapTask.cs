/*
 * Advances crafting at the workshop linked to the hotspot's sector. At upkeep, if an item is being
 * crafted, it queues a token animation, gives XP and adds the workshop's per-turn points. Once
 * progress reaches the item's requirement it queues a report dialog, adds the item to the global
 * inventory and resets the workshop. Enabling needs only a workshop, and the first assignee opens
 * the workshop panel when no item is chosen yet.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using IxveVel.InternalGameCode.Serialization;
using IxveVel.Public;
using Random = System.Random;

namespace IxveVel.InternalGameCode
{
	public class CraftingMapTask : BaseMapTask
	{
		public CraftingMapTask()
        {
        }
                
        public override Sprite TaskSprite
        {
            get
            {
                return Resources.Load<Sprite>("UI/TaskIcons/CraftingTaskIcon");
            }
        }

        public override UntranslatedText GeneralTooltip
		{
			get
			{
				return Text.Get("MapTaskCraftingGeneralToolTip");
			}
		}

        private Workshop GetLinkedWorkshop()
        {
            return _data.LinkedHotspot.LinkedSector.GetLinkedWorkshop();
        }

        private bool SectorHasWorkshop
        {
            get
            {
                Workshop workshop = GetLinkedWorkshop();
                return workshop != null;
            }
        }

        /// <summary>
        /// False when the sector has no workshop, so upkeep and IsCrafting never dereference a
        /// missing one.
        /// </summary>
        private bool IsCurrentlyCrafting
        {
            get
            {
                Workshop workshop = GetLinkedWorkshop();
                if (workshop == null)
                {
                    return false;
                }
                return (workshop.ItemBeingCrafted != null);
            }
        }

        public bool IsCrafting()
        {
            return IsCurrentlyCrafting;
        }

        public override UntranslatedText Tooltip(List<ICharacterState> newAssignees)
        {
            if (!SectorHasWorkshop)
            {
                return Text.Get("MapTaskCrafting020");
            }
            else
            {
                return Text.Get("MapTaskCrafting010");
            }
        }
        
        /// <summary>
        /// Example: progress 8 plus 3 points per turn becomes 11; if the item needs 10 it completes
        /// now and progress resets to 0, so the extra point is not carried over.
        /// </summary>
        public override void PerformTaskAtUpkeep()
        {
            if (IsCurrentlyCrafting)
            {
                TokenMapAnimation anim = new TokenMapAnimation("Panel/Craft_Token", _data.LinkedHotspot);
                MapAnimator.AddAnimationToQueue(anim);
                
                foreach (ICharacterState person in GetInvolvedCharacters())
                {
                    person.GainXP(GameConfig.XPGainForCrafting);
                }

                Workshop workshop = GetLinkedWorkshop();
                workshop.CraftingProgress += workshop.PointsCraftedPerTurn;

				if (workshop.CraftingProgress >= workshop.ItemBeingCrafted.CraftingProgressionPoints)
				{
					ReportDialogScreen screen = new ReportDialogScreen(Text.Get("ItemHasFinishedCraftingText", workshop.ItemBeingCrafted.DisplayName));
					screen.ReportImage = workshop.ItemBeingCrafted.ItemImage;
				
					GameState.Instance.QueueStoryDialog(screen);

					// The dialog and item creation read ItemBeingCrafted, so they must come before
					// it is cleared.
					GameManager.Instance.CreateItemAndAddItemToGlobalInventory(workshop.ItemBeingCrafted);
					workshop.ItemBeingCrafted = null;
					workshop.CraftingProgress = 0;
				}
            }
            base.PerformTaskAtUpkeep();
        }

        public override int SortOrder
        {
            get
            {
                return 6;
            }
        }

        /// <summary>
        /// Whether an item is chosen is not checked, so an enabled task with nothing to craft does
        /// nothing at upkeep.
        /// </summary>
        public override bool CanEnableTask(List<ICharacterState> newAssignees)
        {
            return SectorHasWorkshop;
        }

        /// <summary>
        /// The panel opens only for an idle workshop; the base call then makes the usual enable
        /// attempt.
        /// </summary>
        public override void OnFirstAssign()
        {
            Workshop workshop = GetLinkedWorkshop();
            if (workshop != null && workshop.ItemBeingCrafted == null)
            {
                workshop.OnClick(); // Open the panel automatically if we will select something.
            }
            base.OnFirstAssign();
        }

        public override bool CanBeDisplayedInSector(HotspotInternal hotspot)
        {
            return hotspot.State == HotspotState.Secured;
        }
	    
    }
}
