/*
 * Fortify task offered on secured hotspots. Its strength is the sum of each assignee's Mechanics
 * times the wall HP per point, shown in the tooltip. It does nothing at upkeep itself; instead
 * FortificationPointsAdded and GainXP are exposed as public members.
 */
using System;
using System.Collections.Generic;
using IxveVel.InternalGameCode.Serialization;
using IxveVel.Public;
using UnityEngine;
using Random = System.Random;

namespace IxveVel.InternalGameCode
{
    public class FortifyMapTask : BaseMapTask
    {
        public FortifyMapTask()
        {
        }

        public override Sprite TaskSprite
        {
            get
            {
                return Resources.Load<Sprite>("UI/TaskIcons/RepairTaskIcon");
            }
        }

        public override UntranslatedText GeneralTooltip
        {
            get { return Text.Get("MapTaskFortifyGenericTooltip"); }
        }

        public override UntranslatedText Tooltip(List<ICharacterState> newAssignees)
        {
            return Text.Get("MapTaskFortify", GetFortificationPointsAdded(newAssignees), GameConfig.NumberOfWallHPPerMechanicPoint);
        }

        /// <summary>
        /// The foreach casts each assignee to CharacterStateInternal, so other ICharacterState
        /// types throw. Example: Mechanics 3 and 2 with 5 HP per point give 25.
        /// </summary>
        private int GetFortificationPointsAdded(List<ICharacterState> assignees)
        {
            int numOfHpPointsAdded = 0;
            foreach (CharacterStateInternal character in assignees)
            {
                numOfHpPointsAdded += character.Stats.Mechanics * GameConfig.NumberOfWallHPPerMechanicPoint;
            }
            return numOfHpPointsAdded;
        }


        public int FortificationPointsAdded
        {
            get
            {
                return GetFortificationPointsAdded(GetInvolvedCharacters());
            }
        }

        /// <summary>
        /// Gives every assignee XP and queues the fortify token animation; nothing here ties it to
        /// upkeep or to the task being enabled.
        /// </summary>
        public void GainXP()
        {
            foreach (ICharacterState character in GetInvolvedCharacters())
            {
                character.GainXP(GameConfig.XPGainForFortify);
            }

            TokenMapAnimation anim = new TokenMapAnimation("Panel/Fortify_Token", _data.LinkedHotspot);
            MapAnimator.AddAnimationToQueue(anim);
        }

        public override int SortOrder
        {
            get
            {
                return 3;
            }
        }

        public override void OnAssignPlaySound()
        {
            GameManager.Instance.PlayOneShotSound(SoundsConfig.FortifyAudioClip());
            base.OnAssignPlaySound();
        }

        public override bool CanBeDisplayedInSector(HotspotInternal hotspot)
        {
            return hotspot.State == HotspotState.Secured;
        }
    }
}
