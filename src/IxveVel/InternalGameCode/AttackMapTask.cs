/*
 * Defines the task that sends its assigned characters against an enemy-held hotspot. Before
 * battles are resolved it queues a pending Attack battle with its assignees at the linked hotspot.
 * It is offered only on enemy hotspots that are secured or near a border, or on any enemy hotspot
 * while GameManager's _hasAtLeastOneSecuredSector flag is false. When nobody is assigned yet,
 * enabling is refused if the hotspot's enabled militia task is run by a different group of people.
 */
using System.Collections.Generic;
using UnityEngine;
using IxveVel.Public;
using IxveVel.InternalGameCode.Serialization;

namespace IxveVel.InternalGameCode
{
    public class AttackMapTask : BaseMapTask
    {
        public AttackMapTask()
        {
            
        }
            
        public override Sprite TaskSprite
        {
            get
            {
                return Resources.Load<Sprite>("UI/TaskIcons/AttackTaskIcon");
            }
        }

        public override UntranslatedText GeneralTooltip
        {
            get { return Text.Get("MapTaskAttackGenericTooltip"); }
        }

        public override UntranslatedText Tooltip(List<ICharacterState> newAssignees)
        {
            return Text.Get("MapTaskAttack");
        }

        public override int SortOrder
        {
            get { return 8; }
        }

        /// <summary>
        /// With zero assignees nothing is queued; otherwise the hotspot and the assignee list go to
        /// GameManager as an Attack battle.
        /// </summary>
        public override void OnBeforeBattleGlobal()
        {
            List<ICharacterState> characters = GetInvolvedCharacters();
            if (characters.Count > 0)
            {
                GameManager.Instance.AddPendingAttack(_data.LinkedHotspot, characters, BattleType.Attack);
            }
        }

        public override void OnAssignPlaySound()
        {
            GameManager.Instance.PlayOneShotSound(SoundsConfig.AttackAudioClip());
            base.OnAssignPlaySound();
        }

        /// <summary>
        /// The militia check applies only while the task has no assignees; with no enabled militia
        /// task, or once someone is assigned, this returns true.
        /// </summary>
        public override bool CanEnableTask(List<ICharacterState> newAssignees)
        {
            if (GetInvolvedCharacters().Count == 0) // If we are adding the first person then we need to check if handling the Militia gives us a good combination
            {
                MilitiaMapTask militiaTask = _data.LinkedHotspot.GetEnabledTaskBeingPerformed<MilitiaMapTask>();
                if (militiaTask != null && !MilitiaMapTask.AreTwoPeopleListsTheSame(militiaTask.GetInvolvedCharacters(), newAssignees))
                {
                    return false;
                }
            }
            return true;
        }

        public override bool CanBeDisplayedInSector(HotspotInternal hotspot)
        {
            return hotspot.State == HotspotState.Enemy && (hotspot.IsSecuredOrNearABorder() || !GameManager.Instance._hasAtLeastOneSecuredSector);
        }
    }
}
