// Stand-in for the game server's world (stubs/PitServer): the dungeon as the dungeon and battle jobs find it,
// and the battle a squad of the player is fighting, built from the project's own classes. It plays no game rules.
using System.Collections.Generic;
using System.Linq;
using NUtility.Shared;
using ThePit.Logic;
using ThePit.Logic.Battles;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Fighters;
using ThePit.Logic.Guilds;
using ThePit.Logic.Items;
using ThePit.Logic.Players;

namespace ThePit.Stubs.Server
{
    public partial class PitWorld
    {
        private const int BATTLE_MAP_SIZE = 7;

        #region Public Methods

        /// <summary>
        /// The battle of the squads that fight under that id, with the player's fighter to act first; null if none.
        /// The map is open but for a rock north of the player's first fighter.
        /// </summary>
        public PitBattle CreateBattle(int battleId, PitPlayer player)
        {
            PitSquad[] squads = Squads.Values.Where(o => o.BattleStatus.BattleId == battleId).OrderBy(o => o.Player != player).ToArray();
            if (squads.Length == 0 || squads[0].Player != player)
            {
                return null;
            }
            var blocking = Enumerable.Range(0, BATTLE_MAP_SIZE).Select(x => new bool[BATTLE_MAP_SIZE]).ToArray();
            blocking[BATTLE_MAP_SIZE / 2][2] = true;
            DungeonNode node = squads[0].Node;
            var battle = new PitBattle(battleId, node.FullName, new BattleMap(node.Map, node.Weather, blocking), false);

            var fighters = new List<FighterInstance>();
            for (int team = 0; team < squads.Length; team++)
            {
                int index = 0;
                foreach (PitFighter fighter in squads[team].Fighters)
                {
                    FighterStats stats = fighter.Stats;
                    var instance = new FighterInstance(fighter, fighter.Player, fighter.Player.Guild, battle, team + 1, index,
                        fighter.Equipment.MainHand, fighter.Equipment.Offhand, fighter.Equipment.Armor, fighter.Equipment.Trinket,
                        (int) stats.MaxHealth, stats.Defense, stats.Magic, stats.Luck, stats.Attack, stats.Aim, stats.Deflect, stats.Evasion,
                        0, 0, 0, 0, 0, 0);
                    instance.MyLoc = battle.Map.GetNode(BATTLE_MAP_SIZE / 2 + index, team == 0 ? 1 : BATTLE_MAP_SIZE - 2);
                    instance.Facing = team == 0 ? Direction.N : Direction.S;
                    instance.MyLoc.SetFighter(instance);
                    fighters.Add(instance);
                    index++;
                }
            }
            battle.SetCurrentFighters(fighters, fighters[0].Id, 60f);
            return battle;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Beside Alpha: the player's squads Bravo (by the relic, facing the Yellow King's goblins; with Ash its veteran Orla,
        /// Level 20 so free to ascend, in a worn axe) and Charlie (fighting the Yellow King's ratmen), a guild member's squad
        /// on Alpha's node and a spare fighter, so three fighters are free to deploy.
        /// </summary>
        private void AddDungeonSquads(PitPlayer player)
        {
            PitPlayer member = player.Guild.Members.Values.First(o => o.GuildRank == GuildRankType.Member);
            var kingdom = new PitPlayer(true) { Id = NextId(), Name = "The Yellow King", Level = 5 };
            kingdom.Faction = DireFaction.TheYellowKing;

            var archer = CreateFighter(player, "Ash", FighterType.Archer, RaceType.WoodElf, 1500, RarityType.R2);
            var veteran = CreateFighter(player, "Orla", FighterType.Warrior, RaceType.Human, LevelHelper.GetXp(20), RarityType.R2);
            veteran.Equipment.MainHand = CreateWeapon(player, "Worn Axe", WeaponType.Handaxe, 1);
            veteran.Equipment.MainHand.Condition = 40;
            var warrior = CreateFighter(player, "Wren", FighterType.Warrior, RaceType.Human, 1200, RarityType.R1);
            Equip(warrior, null);
            CreateFighter(player, "Sable", FighterType.Rogue, RaceType.DarkElf, 800, RarityType.R1);
            var scout = CreateFighter(member, "Pell", FighterType.Archer, RaceType.Halfling, 2000, RarityType.R1);
            var goblin = CreateFighter(kingdom, "Goblin", FighterType.Rogue, RaceType.Goblin, 1000, RarityType.R1);
            var ratman = CreateFighter(kingdom, "Ratman", FighterType.Warrior, RaceType.Kobold, 1000, RarityType.R1);
            Equip(ratman, null);
            goblin.AiType = FighterAiType.Minion;
            ratman.AiType = FighterAiType.Minion;

            AddSquad(player, "Bravo", 11, archer, veteran);
            AddSquad(kingdom, "Goblins", 11, goblin);
            AddSquad(member, "Scouts", 7, scout);
            int battleId = NextId();
            foreach (PitSquad squad in new[] { AddSquad(player, "Charlie", 9, warrior), AddSquad(kingdom, "Ratmen", 9, ratman) })
            {
                squad.State.SetAction(SquadAction.FightingNotGuarding);
                squad.BattleStatus.BattleId = battleId;
            }
            foreach (PitSquad squad in Squads.Values.Where(o => o.State.Action == SquadAction.NULL))
            {
                squad.State.GoIdle(false);
            }
        }

        private PitSquad AddSquad(PitPlayer player, string name, int x, params PitFighter[] fighters)
        {
            PitSquad squad = CreateSquad(player, name, Dungeon.GetNode(x, 8), fighters);
            squad.AiType = fighters[0].AiType;
            return squad;
        }

        #endregion
    }
}
