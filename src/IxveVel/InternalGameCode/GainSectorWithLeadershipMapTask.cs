/*
 * Rally task that adds the assignees' summed Leadership as rally points to a sector that is not
 * enemy-held and has some base food, scraps or leadership. The gain drops to zero once the
 * sector's resource generation reaches its maximum, which also blocks enabling. Reading TaskSprite
 * picks the sector's resource icon once, caches it, and copies its texture onto the rally token of
 * the hotspot's allies shield; the icon it returns is the secure icon. LeadershipPointsAdded and
 * GainXP are exposed as public members rather than acting at upkeep.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using IxveVel.InternalGameCode.Serialization;
using IxveVel.Public;
using Random = System.Random;

namespace IxveVel.InternalGameCode
{
    public class GainSectorWithLeadershipMapTask : BaseMapTask
    {

        /// <summary>
        /// Cached on the first TaskSprite read; afterwards the sector checks below are skipped.
        /// </summary>
        [DoNotPersist] private Sprite _sprite; 
        public GainSectorWithLeadershipMapTask()
        {
        }


        private Sprite SetupTexture()
        {
            // Priority is food, then scraps, then leadership: a sector with max food 1 and max
            // scraps 2 gets the food icon.
            if(_sprite == null)
            {
                if(_data.LinkedHotspot.LinkedSector.SectorStatMaxFood >= 1)
                {
                    _sprite = Resources.Load<Sprite>("UI/TaskIcons/RallyFoodTaskIcon");
                }
                else if(_data.LinkedHotspot.LinkedSector.SectorStatMaxScraps >= 1)
                {
                    _sprite = Resources.Load<Sprite>("UI/TaskIcons/RallyScrapsTaskIcon");
                }
                else if (_data.LinkedHotspot.LinkedSector.SectorStatMaxLeadership >= 1)
                {
                    _sprite = Resources.Load<Sprite>("UI/TaskIcons/RallyLeadershipTaskIcon");
                }
                else
                {
                    DebugUtils.LogError("Should never happen");
                    _sprite = Resources.Load<Sprite>("UI/Default/NOTAVAILABLE");
                }
            }
                
                // Runs on every read, not only the first, so the shield token is refreshed each
                // time; a missing health bar or shield skips the copy.
                if (_sprite != null)
                {
                    SectorHealthBar healthBar = _data.LinkedHotspot.GetComponent<SectorHealthBar>();
                    if (healthBar != null)
                    {
                        GameObject alliesShield = healthBar.AlliesShield;
                        if (alliesShield != null)
                        {
                            GameObject token = alliesShield.transform.Find("Panel/Rally_token_texture").gameObject;
                            LifeShieldScript.FindUITextureAndReplaceUISprite(token.transform); // Not possible in the prefab, has to be done in code...
                            token.GetComponent<UITexture>().mainTexture = _sprite.texture;
                        }
                    }
                }
            // The returned icon is the same whichever resource icon was cached.
            return Resources.Load<Sprite>("UI/TaskIcons/SecureTaskIcon");
        }

        public override Sprite TaskSprite
        {
            get
            {
                return SetupTexture();
            }
        }

        public override UntranslatedText GeneralTooltip
        {
            get { return Text.Get("MapTaskRallyGenericTooltip"); }
        }

        public override UntranslatedText Tooltip(List<ICharacterState> newAssignees)
        {
            int rallyPointsGained = RallyPointsGained(newAssignees);
            if (rallyPointsGained == 0)
            {
                return Text.Get("MapTaskRally020");
            }
            else
            {
                return Text.Get("MapTaskRally010", RallyPointsGained(newAssignees));
            }
        }

        /// <summary>
        /// Assignees are cast to CharacterStateInternal. Example: Leadership 2 and 3 yield 5 while
        /// generation is below its maximum, and 0 once it is at or above it.
        /// </summary>
        private int RallyPointsGained(List<ICharacterState> newAssignees)
        {
            if(_data.LinkedHotspot.LinkedSector.SectorStatResourcesGenerationCurrentValue >=  _data.LinkedHotspot.LinkedSector.SectorStatResourcesMaxValue)
            {
                return 0;
            }
            else
            {
                int stat = 0;
                foreach(CharacterStateInternal character in newAssignees)
                {
                    stat += character.Stats.Leadership;
                }
                return stat;
            }
        }

        public int LeadershipPointsAdded
        {
            get
            {
                return RallyPointsGained(GetInvolvedCharacters());
            }
        }

        public override int SortOrder
        {
            get
            {
                return 2;
            }
        }

        public override bool CanEnableTask(List<ICharacterState> newAssignees)
        {
            return RallyPointsGained(newAssignees) > 0;
        }

        /// <summary>
        /// Queues the rally token animation and gives each assignee XP; nothing here checks whether
        /// the task is enabled.
        /// </summary>
        public void GainXP()
        {
            TokenMapAnimation anim = new TokenMapAnimation("Panel/Rally_token_texture", _data.LinkedHotspot);
            MapAnimator.AddAnimationToQueue(anim);
            
            foreach (ICharacterState person in GetInvolvedCharacters())
            {
                person.GainXP(GameConfig.XPGainForOrganize);
            }
        }

        public override void OnAssignPlaySound()
        {
            GameManager.Instance.PlayOneShotSound(SoundsConfig.RallyAudioClip());
            base.OnAssignPlaySound();
        }

        /// <summary>
        /// Enemy hotspots never qualify; otherwise at least one base resource must be positive,
        /// even though the icon choice above uses the max values.
        /// </summary>
        public override bool CanBeDisplayedInSector(HotspotInternal hotspot)
        {
            if (hotspot.State == HotspotState.Enemy)
            {
                return false;
            }
            return hotspot.LinkedSector.SectorStatBaseFood > 0 ||
                   hotspot.LinkedSector.SectorStatBaseScraps > 0 ||
                   hotspot.LinkedSector.SectorStatBaseLeadership > 0;
        }
    }
}
