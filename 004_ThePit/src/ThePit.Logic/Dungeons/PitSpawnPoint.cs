/*
 * Holds the settings of one dungeon node's spawn point and checks them. Values arrive through
 * public setters. Validate then changes them in place: it clamps the wander distance, cleans names
 * through PitUtility.PrepareName and throws with the node name when it rejects something.
 * IsDifferent compares two spawn points property by property, so a caller can tell whether a
 * loaded or edited point has changed.
 */
using System;
using ThePit.Logic.Events;
using ThePit.Logic.Fighters;
using ThePit.Logic.Network.Commands;

namespace ThePit.Logic.Dungeons
{
    public class PitSpawnPoint
    {
        public bool IsDisabled { get; set; }
        public DireFaction Faction { get; set; }
        public FighterAiType AiType { get; set; }
        public int MaxWanderDistance { get; set; } // Defaults to 3, minimum of 1

        public string LeaderNameOverride { get; set; }
        public RaceType LeaderRaceOverride { get; set; }
        public FighterType LeaderTypeOverride { get; set; }
        public SexType LeaderSexOverride { get; set; }

        public string MinionNameOverride { get; set; }
        public RaceType MinionRaceOverride { get; set; }
        public SexType MinionSexOverride { get; set; }

        /// <summary>
        /// Optional strings tied to a kill; null means unset. Validate drops the title, but rejects
        /// the key, when AiType ranks below Officer.
        /// </summary>
        public string OnKillTitle { get; set; }
        public string OnKillGateKey { get; set; }

        public PitSpawnPoint()
        {
            MaxWanderDistance = 3;
        }

        /// <summary>
        /// Changes this point in place and throws Exception on the first rule it finds broken;
        /// myNodeName is used only in the messages. Checks run in a fixed order, so a point with
        /// several faults reports whichever comes first. Properties normalized before a throw stay
        /// changed.
        /// </summary>
        public void Validate(string myNodeName)
        {
            // Clamps into 1..16 instead of rejecting: 0 or -5 becomes 1, 40 becomes 16, and 3
            // stays 3.
            if (MaxWanderDistance <= 0)
            {
                MaxWanderDistance = 1;
            }
            if (MaxWanderDistance > 16)
            {
                MaxWanderDistance = 16;
            }

            // NULL marks an unset enum value, and it is rejected for both of these required
            // settings.
            if (Faction == DireFaction.NULL)
            {
                throw new Exception("Invalid spawn point (Bad Faction) at " + myNodeName);
            }
            if (AiType == FighterAiType.NULL)
            {
                throw new Exception("Invalid spawn point (Bad AI Type) at " + myNodeName);
            }

            if (OnKillTitle != null)
            {
                // The length limits apply to the prepared string, not the raw input, so whatever
                // PrepareName changes counts toward the 3..22 check.
                OnKillTitle = PitUtility.PrepareName(OnKillTitle, true);
                if (OnKillTitle.Length < 3)
                {
                    throw new Exception("Invalid OnKillTitle (Too Short) on " + myNodeName + " (" + OnKillTitle + ")");
                }
                if (OnKillTitle.Length > 22)
                {
                    throw new Exception("Invalid OnKillTitle (Too Long) on " + myNodeName + " (" + OnKillTitle + ")");
                }

                // Relies on enum ordering: any AiType below Officer loses the title silently. This
                // happens only after the length checks, so a bad title still throws even on a
                // point that would have discarded it.
                if (AiType < FighterAiType.Officer)
                {
                    OnKillTitle = null;
                }
            }
            if (OnKillGateKey != null)
            {
                OnKillGateKey = PitUtility.PrepareName(OnKillGateKey, true);
                if (OnKillGateKey.Length < 3)
                {
                    throw new Exception("Invalid OnKillGateKey (Too Short) on " + myNodeName + " (" + OnKillGateKey + ")");
                }
                if (OnKillGateKey.Length > 20)
                {
                    throw new Exception("Invalid OnKillGateKey (Too Long) on " + myNodeName + " (" + OnKillGateKey + ")");
                }

                // Unlike the title, a gate key on a lower-ranked AI type is an error rather than
                // being dropped.
                if (AiType < FighterAiType.Officer)
                {
                    throw new Exception("Invalid OnKillGateKey (Officer+ Required) on " + myNodeName + "(" + OnKillGateKey + ")");
                }
            }

            // Name overrides
            if (LeaderNameOverride != null)
            {
                // Names allow 2..22 characters after preparation, a minimum one shorter than the
                // kill title and gate key.
                LeaderNameOverride = PitUtility.PrepareName(LeaderNameOverride, true);
                if (LeaderNameOverride.Length < 2)
                {
                    throw new Exception("Invalid LeaderNameOverride (Too Short) on " + myNodeName + " (" + LeaderNameOverride + ")");
                }
                if (LeaderNameOverride.Length > 22)
                {
                    throw new Exception("Invalid LeaderNameOverride (Too Long) on " + myNodeName + " (" + LeaderNameOverride + ")");
                }
            }
            if (MinionNameOverride != null)
            {
                MinionNameOverride = PitUtility.PrepareName(MinionNameOverride, true);
                if (MinionNameOverride.Length < 2)
                {
                    throw new Exception("Invalid MinionNameOverride (Too Short) on " + myNodeName + " (" + MinionNameOverride + ")");
                }
                if (MinionNameOverride.Length > 22)
                {
                    throw new Exception("Invalid MinionNameOverride (Too Long) on " + myNodeName + " (" + MinionNameOverride + ")");
                }
            }

            // Sex overrides
            if ((LeaderRaceOverride != RaceType.NULL) && (LeaderSexOverride != SexType.NULL))
            {
                // Checked only when both race and sex are set. A NULL required sex means the race
                // accepts either sex. Otherwise the sex must match, so pairing a race that
                // requires one sex with the other sex throws.
                SexType requiredSex = LeaderRaceOverride.GetRequiredSex();
                if (requiredSex != SexType.NULL && requiredSex != LeaderSexOverride)
                {
                    throw new Exception("Invalid LeaderSexOverride (" + LeaderRaceOverride + " cannot be " + LeaderSexOverride + ") on " + myNodeName);
                }
            }
            if ((MinionRaceOverride != RaceType.NULL) && (MinionSexOverride != SexType.NULL))
            {
                SexType requiredSex = MinionRaceOverride.GetRequiredSex();
                if (requiredSex != SexType.NULL && requiredSex != MinionSexOverride)
                {
                    throw new Exception("Invalid MinionSexOverride (" + MinionRaceOverride + " cannot be " + MinionSexOverride + ") on " + myNodeName);
                }
            }
        }

        /// <summary>
        /// Returns true as soon as any of the 13 properties differs, and false when all match or
        /// when other is this same instance. Strings compare by value through the string ==
        /// operator, so two separately loaded points with equal text are not different. other must
        /// not be null, because it is dereferenced after the reference check.
        /// </summary>
        public bool IsDifferent(PitSpawnPoint other)
        {
            if (other == this)
            {
                return false;
            }

            if (IsDisabled != other.IsDisabled)
            {
                return true;
            }
            if (Faction != other.Faction)
            {
                return true;
            }
            if (AiType != other.AiType)
            {
                return true;
            }
            if (MaxWanderDistance != other.MaxWanderDistance)
            {
                return true;
            }

            if (LeaderNameOverride != other.LeaderNameOverride)
            {
                return true;
            }
            if (LeaderRaceOverride != other.LeaderRaceOverride)
            {
                return true;
            }
            // LeaderTypeOverride is compared here even though Validate never checks it.
            if (LeaderTypeOverride != other.LeaderTypeOverride)
            {
                return true;
            }
            if (LeaderSexOverride != other.LeaderSexOverride)
            {
                return true;
            }

            if (MinionNameOverride != other.MinionNameOverride)
            {
                return true;
            }
            if (MinionRaceOverride != other.MinionRaceOverride)
            {
                return true;
            }
            if (MinionSexOverride != other.MinionSexOverride)
            {
                return true;
            }

            if (OnKillTitle != other.OnKillTitle)
            {
                return true;
            }
            if (OnKillGateKey != other.OnKillGateKey)
            {
                return true;
            }

            return false;
        }
    }
}
