/*
 * Garrison task offered on secured hotspots. Besides its icon, tooltip and assignment sound, its
 * only effect is XP for each assignee at upkeep while enabled. CanEnableTask is not overridden, so
 * any first assignee enables it.
 */
using System.Collections.Generic;
using UnityEngine;
using IxveVel.Public;
using IxveVel.InternalGameCode.Serialization;

namespace IxveVel.InternalGameCode
{
    public class GarrisonMapTask : BaseMapTask
    {
        public GarrisonMapTask()
        {
        }

        public override Sprite TaskSprite
        {
            get
            {
                return Resources.Load<Sprite>("UI/TaskIcons/GarrisonTaskIcon");
            }
        }

        public override UntranslatedText GeneralTooltip
        {
            get { return Text.Get("MapTaskGarrisonGenericTooltip"); }
        }

        public override UntranslatedText Tooltip(List<ICharacterState> newAssignees)
        {
            return Text.Get("MapTaskGarrison");
        }

        public override void OnAssignPlaySound()
        {
            GameManager.Instance.PlayOneShotSound(SoundsConfig.GarrisonAudioClip());
            base.OnAssignPlaySound();
        }

        /// <summary>
        /// Reached only when the base upkeep finds the task enabled; every assignee gets the same
        /// XP amount.
        /// </summary>
        public override void PerformTaskAtUpkeep()
        {
            foreach (ICharacterState person in GetInvolvedCharacters())
            {
                person.GainXP(GameConfig.XPGainForGarrisonAction);
            }
            base.PerformTaskAtUpkeep();
        }

        public override int SortOrder
        {
            get
            {
                return 1;
            }
        }

        public override bool CanBeDisplayedInSector(HotspotInternal hotspot)
        {
            return hotspot.State == HotspotState.Secured;
        }
    }
}
