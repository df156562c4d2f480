/*
 * Resolves which fighter an attack or support spell lands on by walking battle nodes in a straight
 * line, and lists every move or special action a fighter could take on its turn. GetAttackTarget
 * and the shadow-step and taunt lookups all rely on GetFirstFighterInDirection, which steps from
 * neighbor to neighbor until a fighter matches its filters. GetBattleActions yields moves, dashes,
 * blinks, evades, shadow steps and taunts in that order. A set of claimed destination nodes
 * ensures that each node is offered at most once per call. The Get*Action helpers turn a step
 * count or direction into the matching FighterAction value, and BattleAction records the chosen
 * action with its destination and fighters.
 */
using System.Collections.Generic;
using NUtility.Shared;
using ThePit.Logic.Fighters;
using ThePit.Logic.Items;

namespace ThePit.Logic.Battles
{
    /// <summary>
    /// Common battle-related actions.
    /// </summary>
    public static class BattleHelper
    {
        #region public methods

        /// <summary>
        /// Find the FighterInstance that the provided attacker would hit with an attack using the provided weapon in the provided direction.
        /// </summary>
        /// <param name="attacker">The attacking fighter.</param>
        /// <param name="weapon">The weapon being used in the attack.</param>
        /// <param name="facingDir">The direction attacks are executed.</param>
        /// <param name="isVolley">Gets a bool value indicating whether a volley attack was detected.</param>
        public static FighterInstance GetAttackTarget(FighterInstance attacker, WeaponItem weapon, Direction facingDir, out bool isVolley, out bool pointBlankPenalty)
        {
            // Uses the attacker's current node as the origin of the line.
            return GetAttackTarget(attacker, attacker.MyLoc, weapon, facingDir, out isVolley, out pointBlankPenalty);
        }

        /// <summary>
        /// Find the FighterInstance that the provided attacker would hit with an attack using the provided weapon in the provided direction.
        /// </summary>
        /// <param name="attacker">The attacking fighter.</param>
        /// <param name="myLoc">The battle node from which the attack will be performed.</param>
        /// <param name="weapon">The weapon being used in the attack.</param>
        /// <param name="facingDir">The direction attacks are executed.</param>
        /// <param name="isVolley">Gets a bool value indicating whether a volley attack was detected.</param>
        public static FighterInstance GetAttackTarget(FighterInstance attacker, BattleNode myLoc, WeaponItem weapon, Direction facingDir, out bool isVolley, out bool pointBlankPenalty)
        {
            // A missing weapon or origin yields no target, and both out flags are cleared.
            if (weapon == null || myLoc == null) { isVolley = false; pointBlankPenalty = false; return null; }

            int myTeamId = attacker.TeamId;
            // Non-ranged weapons only ever look at the single adjacent node in the facing
            // direction.
            if (!weapon.IsRanged)
            {
                // melee weapon (or heal freeze); easy enough
                isVolley = false;
                pointBlankPenalty = false;
                var node = myLoc.GetNeighbor(facingDir);
                if (!weapon.CanHeal)
                {
                    return node == null ? null : node.Fighter;
                }
                else
                {
                    // A healing melee weapon with nobody adjacent targets the attacker itself.
                    if (node == null || node.Fighter == null) return attacker;

                    var otherFighter = node.Fighter;
                    // Example: a hurt attacker facing a full-health ally heals itself, while a
                    // hurt ally or any enemy in that node is returned instead.
                    return otherFighter.TeamId == myTeamId && !otherFighter.IsHurt && attacker.IsHurt ? attacker : otherFighter;
                }
            }

            // Archers and fighters whose AI type is at or above Minion scan in priority order: the
            // first injured ally for a heal, then the first ally for haste, then the first enemy.
            // None of these scans stops at natural blockers.
            if (attacker.Type == FighterType.Archer || attacker.AiType >= FighterAiType.Minion)
            {
                if (weapon.CanHeal)
                {
                    // The volley flag from this friend scan is discarded and reset once a target
                    // is found.
                    FighterInstance fighter = GetFirstFighterInDirection(myTeamId, true, false, true, myLoc, facingDir, false, out isVolley);
                    if (fighter != null)
                    {
                        isVolley = false;
                        pointBlankPenalty = false;
                        return fighter;
                    }
                }

                if (weapon.CanHaste)
                {
                    FighterInstance fighter = GetFirstFighterInDirection(myTeamId, true, false, false, myLoc, facingDir, false, out isVolley);
                    // Only the first ally in line is checked for needing haste; if it does not,
                    // allies further along are never considered.
                    if (fighter != null && fighter.NeedsHaste)
                    {
                        isVolley = false;
                        pointBlankPenalty = false;
                        return fighter;
                    }
                }

                // Here isVolley keeps the scan's result and is true when the line crossed a
                // natural blocker or passed some other fighter before reaching the enemy.
                FighterInstance enemyFighter = GetFirstFighterInDirection(myTeamId, false, true, false, myLoc, facingDir, false, out isVolley);
                if (enemyFighter != null)
                {
                    // The point-blank penalty applies only to non-magic weapons against an enemy
                    // in an adjacent node.
                    pointBlankPenalty = !weapon.UsesMagicStat && myLoc.IsNeighbor(enemyFighter.MyLoc);
                    return enemyFighter;
                }
            }

            // fall through in case it's cast a heal or haste on no one

            isVolley = false;
            bool throughWall;
            // The last scan takes the first fighter of either team and gives up at the first
            // natural blocker. Its crossing flag is not reported.
            FighterInstance fighterInstance = GetFirstFighterInDirection(myTeamId, false, false, false, myLoc, facingDir, true, out throughWall);
            if (fighterInstance == null)
            {
                pointBlankPenalty = false;
                // A heal cast into an empty line falls back to healing the attacker.
                return weapon.CanHeal ? attacker : null;
            }

            // don't heal a healthy ally while the attacker is hurt...
            if (weapon.CanHeal)
            {
                // Point-blank is only checked when the target is on another team, so healing an
                // adjacent ally never carries the penalty.
                pointBlankPenalty = fighterInstance.TeamId != myTeamId && !weapon.UsesMagicStat && myLoc.IsNeighbor(fighterInstance.MyLoc);
                return fighterInstance.TeamId == myTeamId && !fighterInstance.IsHurt && attacker.IsHurt
                    ? attacker
                    : fighterInstance;
            }

            pointBlankPenalty = !weapon.UsesMagicStat && myLoc.IsNeighbor(fighterInstance.MyLoc);
            return fighterInstance;
        }

        /// <summary>
        /// Gets the number steps that are pass-able in the given direction
        /// </summary>
        public static int GetDistanceToImpact(BattleNode node, Direction dir, out BattleNode impact)
        {
            // Counts one for the first neighbor plus one for each open node passed. Example: two
            // open nodes and then a blocked one give 3, with impact set to the blocked node.
            // Impact is null when the walk leaves the map.
            var dist = 1;
            impact = node.GetNeighbor(dir);
            while (impact != null && !impact.IsBlocked)
            {
                dist++;
                impact = impact.GetNeighbor(dir);
            }
            return dist;
        }

        /// <summary>
        /// Gets a bool value indicating whether the provided node can be approached from the provided direction, given the provided team ID.
        /// </summary>
        public static bool CanMove(BattleNode source, Direction dir, int teamId)
        {
            var dest = source.GetNeighbor(dir);
            // Natural blockers always stop movement. Occupied nodes are decided below.
            if (dest == null || dest.IsNaturalBlocked) return false;

            if (dest.Fighter == null) return true;

            // An occupied destination can only be entered when the node beyond it is open, and the
            // occupant is either a teammate or not wearing plate armor.
            var blink = dest.GetNeighbor(dir);
            return blink != null && !blink.IsBlocked && (dest.Fighter.TeamId == teamId || dest.Fighter.Armor.Type != ArmorType.Plate);
        }

        public static IEnumerable<BattleAction> GetBattleActions(FighterInstance fighter)
        {
            // Passes the shared static set and clears it in finally. Because the callee is an
            // iterator, its copy of that set is taken only when enumeration starts, and the
            // sequence never writes to the shared set.
            try { return GetBattleActions(fighter, _tempNodes); }
            finally { _tempNodes.Clear(); }
        }

        /// <summary>
        /// Treats a null node as blocked, so walks that run off the map stop.
        /// </summary>
        public static bool IsBlocked(BattleNode node)
        {
            return node == null || node.IsBlocked;
        }

        /// <summary>
        /// These wrappers return false for a null fighter or node instead of calling into it.
        /// </summary>
        public static bool IsEnemy(FighterInstance other, FighterInstance myFighter)
        {
            return other != null && other.IsEnemy(myFighter);
        }

        public static bool HasEnemy(BattleNode node, FighterInstance myFighter)
        {
            return node != null && node.HasEnemy(myFighter);
        }

        public static bool IsInjuredFriend(FighterInstance other, FighterInstance myFighter)
        {
            return other != null && other.NeedsHealingOther && other.IsFriend(myFighter);
        }

        public static bool HasInjuredFriend(BattleNode node, FighterInstance myFighter)
        {
            return node != null && node.HasInjuredFriend(myFighter);
        }

        public static FighterInstance GetShadowStepTarget(FighterInstance fighter)
        {
            bool throughWall;
            // The shadow-step target is the first enemy in the facing direction, and the search
            // fails at the first natural blocker.
            return GetFirstFighterInDirection(fighter.TeamId, false, true, false, fighter.MyLoc, fighter.Facing, true, out throughWall);
        }

        public static FighterInstance GetTauntTarget(FighterInstance fighter)
        {
            bool throughWall;
            // Unlike shadow step, the taunt search keeps going past natural blockers to the first
            // enemy.
            return GetFirstFighterInDirection(fighter.TeamId, false, true, false, fighter.MyLoc, fighter.Facing, false, out throughWall);
        }

        /// <summary>
        /// Walks outward from the source in one direction and returns the first fighter that passes
        /// the filters. With neither team filter set, any fighter matches; injuredOnly additionally
        /// requires IsHurt. passedBlockedNode reports whether the walk crossed a natural blocker or
        /// went past a fighter that did not match.
        /// </summary>
        public static FighterInstance GetFirstFighterInDirection(int myTeamId, bool friendsOnly, bool enemiesOnly, bool injuredOnly, BattleNode source, Direction dir, bool stopAtNaturalBlockedNode, out bool passedBlockedNode)
        {
            passedBlockedNode = false;
            var node = source.GetNeighbor(dir);
            while (node != null)
            {
                if (node.IsNaturalBlocked)
                {
                    if (stopAtNaturalBlockedNode)
                    {
                        // When stopping at natural blockers, nothing beyond the first one is
                        // reachable.
                        return null;
                    }
                    passedBlockedNode = true;
                }
                if (node.Fighter != null)
                {
                    var otherFighter = node.Fighter;
                    if (!injuredOnly || otherFighter.IsHurt)
                    {
                        // With both team filters set, a fighter matches if it satisfies either
                        // one.
                        if (!enemiesOnly && !friendsOnly) return otherFighter;
                        if (enemiesOnly && otherFighter.TeamId != myTeamId) return otherFighter;
                        if (friendsOnly && otherFighter.TeamId == myTeamId) return otherFighter;
                    }

                    // A skipped fighter counts as an obstacle for the out flag, but the walk
                    // continues past it.
                    passedBlockedNode = true;
                }

                node = node.GetNeighbor(dir);
            }
            return null;
        }

        public static FighterAction GetDashAction(int steps)
        {
            // Only 1 to 5 steps have dash actions, and any other count throws.
            switch (steps)
            {
                case 1:
                    return FighterAction.Dash1;
                case 2:
                    return FighterAction.Dash2;
                case 3:
                    return FighterAction.Dash3;
                case 4:
                    return FighterAction.Dash4;
                case 5:
                    return FighterAction.Dash5;
                default:
                    throw new EnumValueException();
            }
        }

        public static FighterAction GetShadowStepAction(Direction dir)
        {
            switch (dir)
            {
                case Direction.N:
                    return FighterAction.ShadowStepN;
                case Direction.S:
                    return FighterAction.ShadowStepS;
                case Direction.E:
                    return FighterAction.ShadowStepE;
                case Direction.W:
                    return FighterAction.ShadowStepW;
                default:
                    throw new EnumValueException();
            }
        }

        public static FighterAction GetTauntAction(Direction dir)
        {
            switch (dir)
            {
                case Direction.N:
                    return FighterAction.TauntN;
                case Direction.S:
                    return FighterAction.TauntS;
                case Direction.E:
                    return FighterAction.TauntE;
                case Direction.W:
                    return FighterAction.TauntW;
                default:
                    throw new EnumValueException();
            }
        }

        public static FighterAction GetBlinkAction(int step, Direction dir)
        {
            // Blinks exist only for 2 to 5 steps. Any other step count throws
            // ArgumentOutOfRangeException, while an unknown direction throws EnumValueException.
            switch (step)
            {
                case 2:
                    switch (dir)
                    {
                        case Direction.N:
                            return FighterAction.BlinkN2;
                        case Direction.S:
                            return FighterAction.BlinkS2;
                        case Direction.E:
                            return FighterAction.BlinkE2;
                        case Direction.W:
                            return FighterAction.BlinkW2;
                        default:
                            throw new EnumValueException();
                    }

                case 3:
                    switch (dir)
                    {
                        case Direction.N:
                            return FighterAction.BlinkN3;
                        case Direction.S:
                            return FighterAction.BlinkS3;
                        case Direction.E:
                            return FighterAction.BlinkE3;
                        case Direction.W:
                            return FighterAction.BlinkW3;
                        default:
                            throw new EnumValueException();
                    }

                case 4:
                    switch (dir)
                    {
                        case Direction.N:
                            return FighterAction.BlinkN4;
                        case Direction.S:
                            return FighterAction.BlinkS4;
                        case Direction.E:
                            return FighterAction.BlinkE4;
                        case Direction.W:
                            return FighterAction.BlinkW4;
                        default:
                            throw new EnumValueException();
                    }

                case 5:
                    switch (dir)
                    {
                        case Direction.N:
                            return FighterAction.BlinkN5;
                        case Direction.S:
                            return FighterAction.BlinkS5;
                        case Direction.E:
                            return FighterAction.BlinkE5;
                        case Direction.W:
                            return FighterAction.BlinkW5;
                        default:
                            throw new EnumValueException();
                    }
                default:
                    throw new System.ArgumentOutOfRangeException();
            }
        }
        
        public static FighterAction GetEvadeAction(Direction dir)
        {
            switch (dir)
            {
                case Direction.N:
                    return FighterAction.EvadeN;
                case Direction.S:
                    return FighterAction.EvadeS;
                case Direction.E:
                    return FighterAction.EvadeE;
                case Direction.W:
                    return FighterAction.EvadeW;
                default:
                    throw new EnumValueException();
            }
        }
        #endregion

        #region private methods

        /// <summary>
        /// A single static set shared by every call through the public GetBattleActions wrapper.
        /// </summary>
        private static readonly HashSet<BattleNode> _tempNodes = new HashSet<BattleNode>();

        private static IEnumerable<BattleAction> GetBattleActions(FighterInstance fighter, HashSet<BattleNode> excluded)
        {
            // The method works on its own copy, so additions made during enumeration stay local to
            // this sequence.
            excluded = new HashSet<BattleNode>(excluded);
            var src = fighter.MyLoc;
            var facing = fighter.Facing;
            var myTeamId = fighter.TeamId;

            // Plain moves are offered first, in N, S, E, W order. Each destination is claimed so
            // that later action kinds skip it.
            if (CanMove(src, Direction.N, myTeamId))
            {
                excluded.Add(src.N);
                yield return new BattleAction(FighterAction.MoveN, src.N, fighter, null);
            }


            if (CanMove(src, Direction.S, myTeamId))
            {
                excluded.Add(src.S);
                yield return new BattleAction(FighterAction.MoveS, src.S, fighter, null);
            }


            if (CanMove(src, Direction.E, myTeamId))
            {
                excluded.Add(src.E);
                yield return new BattleAction(FighterAction.MoveE, src.E, fighter, null);
            }

            if (CanMove(src, Direction.W, myTeamId))
            {
                excluded.Add(src.W);
                yield return new BattleAction(FighterAction.MoveW, src.W, fighter, null);
            }


            // A dash needs an open first node but never offers that node, which is covered by the
            // plain moves. It starts at two steps. Example: with MaxDashSteps 4 and an open line,
            // it yields Dash2, Dash3 and Dash4, then breaks when step reaches 5.
            var node = src.GetNeighbor(facing);
            if (!IsBlocked(node))
            {
                node = node.GetNeighbor(facing);

                var step = 2;
                var max = fighter.MaxDashSteps;
                while (!IsBlocked(node))
                {
                    // An already-claimed node is skipped, but the dash walk continues beyond it.
                    if (!excluded.Contains(node))
                    {
                        excluded.Add(node);
                        yield return new BattleAction(GetDashAction(step), node, fighter, null);
                    }

                    if (++step > max) break;
                    node = node.GetNeighbor(facing);
                }
            }
            

            // A blink needs a remaining special action. For each direction it checks the nodes 2
            // to 5 away, skipping blocked or claimed ones without stopping, so it can pass over
            // obstacles. Only leaving the map ends a direction.
            if (fighter.Type.CanCombatBlink() && fighter.SpecialActionsRemaining > 0)
            {
                foreach (var blinkDir in PitConstants.QuadDirections)
                {
                    var blinkNode = src.GetNeighbor(blinkDir);
                    if (blinkNode == null) continue;

                    blinkNode = blinkNode.GetNeighbor(blinkDir);
                    for (int i = 2; i <= 5; i++)
                    {
                        if (blinkNode == null) break;

                        if (!blinkNode.IsBlocked && !excluded.Contains(blinkNode))
                        {
                            excluded.Add(blinkNode);
                            yield return new BattleAction(GetBlinkAction(i, blinkDir), blinkNode, fighter, null);
                        }

                        blinkNode = blinkNode.GetNeighbor(blinkDir);
                    }
                }
            }

            // An evade lands exactly two nodes away. The node in between must exist, must not be
            // naturally blocked, and must not hold an enemy, though an ally is allowed.
            if (fighter.Type.CanCombatEvade())
            {
                foreach (var evadeDir in PitConstants.QuadDirections)
                {
                    var evadeTest = src.GetNeighbor(evadeDir);
                    if (evadeTest == null || evadeTest.IsNaturalBlocked || (evadeTest.Fighter != null && evadeTest.Fighter.TeamId != myTeamId)) continue;

                    var evadeNode = evadeTest.GetNeighbor(evadeDir);
                    if (IsBlocked(evadeNode) || excluded.Contains(evadeNode)) continue;

                    excluded.Add(evadeNode);
                    yield return new BattleAction(GetEvadeAction(evadeDir), evadeNode, fighter, null);
                }
            }

            if (fighter.Type.CanShadowStep() && fighter.SpecialActionsRemaining > 0)
            {
                // A shadow step offers every open, unclaimed node next to the target and records
                // the target on the action.
                var testSubject = GetShadowStepTarget(fighter);
                if (testSubject != null)
                {
                    var origin = testSubject.MyLoc;
                    var spawnPoints = new[] { origin.N, origin.S, origin.E, origin.W };
                    var spawnDirs = new[] { Direction.N, Direction.S, Direction.E, Direction.W };
                    for (int i = 0, cnt = spawnPoints.Length; i < cnt; ++i)
                    {
                        if (!IsBlocked(spawnPoints[i]) && !excluded.Contains(spawnPoints[i]))
                        {
                            excluded.Add(spawnPoints[i]);
                            yield return new BattleAction(GetShadowStepAction(spawnDirs[i]), spawnPoints[i], fighter, testSubject);
                        }
                    }
                }
            }

            if (fighter.Type.CanTaunt() && fighter.SpecialActionsRemaining > 0)
            {
                var testSubject = GetTauntTarget(fighter);
                // Warriors cannot be taunted.
                if (testSubject != null && testSubject.Type != FighterType.Warrior)
                {
                    var origin = testSubject.MyLoc;
                    var spawnPoints = new[] { origin.N, origin.S, origin.E, origin.W };
                    var spawnDirs = new[] { Direction.N, Direction.S, Direction.E, Direction.W };
                    var tauntTargetFacing = testSubject.Facing;
                    for (int i = 0, cnt = spawnPoints.Length; i < cnt; ++i)
                    {
                        // Taunt landing spots are not checked for being blocked. The spot in the
                        // direction the target is facing is always excluded.
                        if (spawnPoints[i] == null || tauntTargetFacing == spawnDirs[i] || excluded.Contains(spawnPoints[i])) continue;

                        excluded.Add(spawnPoints[i]);
                        yield return new BattleAction(GetTauntAction(spawnDirs[i]), spawnPoints[i], fighter, testSubject);
                    }
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// An action that a FighterInstance can perform, along with the location/target.
    /// </summary>
    public class BattleAction
    {
        /// <summary>
        /// TargetFighter is null for moves, dashes, blinks and evades, and is set for shadow steps
        /// and taunts.
        /// </summary>
        public readonly FighterAction Action;
        public readonly BattleNode Node;
        public readonly FighterInstance SourceFighter;
        public readonly FighterInstance TargetFighter;

        public BattleAction(FighterAction action, BattleNode node, FighterInstance sourceFighter, FighterInstance targetFighter)
        {
            Action = action;
            Node = node;
            SourceFighter = sourceFighter;
            TargetFighter = targetFighter;
        }
    }
}
