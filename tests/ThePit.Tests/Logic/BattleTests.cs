using System;
using System.Linq;
using ThePit.Logic;
using ThePit.Logic.Battles;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Fighters;
using ThePit.Logic.Items;
using Xunit;

namespace ThePit.Tests.Logic
{
    /// <summary>The dungeon and battle pathfinders and the moves BattleHelper allows.</summary>
    public class BattleTests
    {
        private static BattleMap OpenMap(int size, params (int X, int Y)[] walls)
        {
            var blocking = Enumerable.Range(0, size).Select(x => Enumerable.Range(0, size).Select(y => walls.Contains((x, y))).ToArray()).ToArray();
            return new BattleMap(MapType.CityGates, MapWeather.Normal, blocking);
        }

        private static FighterInstance Place(BattleMap map, int x, int y, FighterType type, int teamId, ArmorType armor = ArmorType.Mail, Direction facing = Direction.N)
        {
            var fighter = new PitFighter(false) { Type = type };
            var instance = new FighterInstance(fighter, null, null, null, teamId, 0, new WeaponItem { Type = WeaponType.Club }, null,
                new ArmorItem { Type = armor }, null, 100, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0);
            instance.MyLoc = map.GetNode(x, y);
            instance.Facing = facing;
            instance.MyLoc.SetFighter(instance);
            return instance;
        }

        [Fact]
        public void DungeonPathfinderFollowsTheConnectedPathsOnly()
        {
            var dungeon = new PitDungeon(false);
            DungeonNode start = dungeon.GetCenterNode();
            DungeonNode middle = start.Connect(Direction.E);
            DungeonNode end = middle.Connect(Direction.N);
            var pathfinder = new DungeonPathfinder();

            Assert.Same(middle, pathfinder.GetNextStep(start, end));
            Assert.Equal(new[] { middle, end }, pathfinder.GetPath(start, end).ToArray());
            Assert.Equal(new[] { middle, start }, pathfinder.GetPath(end, start).ToArray());

            DungeonNode island = start.GetGridNeighbor(Direction.W);
            Assert.Null(pathfinder.GetNextStep(start, island));
            Assert.Empty(pathfinder.GetPath(start, island));

            Assert.Throws<ArgumentNullException>(() => pathfinder.GetNextStep(null, end));
            Assert.Throws<ArgumentNullException>(() => pathfinder.GetPath(start, null).ToArray());
            Assert.Throws<Exception>(() => pathfinder.GetNextStep(start, start));
            Assert.Throws<Exception>(() => pathfinder.GetPath(start, new PitDungeon(false).GetCenterNode()).ToArray());
        }

        [Fact]
        public void BattlePathfinderWalksAroundWallsAndOptionallyFighters()
        {
            // a wall across x = 1 with one gap at the top (y = 2)
            var map = OpenMap(3, (1, 0), (1, 1));
            var pathfinder = new BattlePathfinder();
            BattleNode start = map.GetNode(0, 0), end = map.GetNode(2, 0);

            Assert.Same(map.GetNode(0, 1), pathfinder.GetNextStep(start, end));
            Assert.Same(map.GetNode(1, 2), pathfinder.GetNextStep(map.GetNode(0, 2), end));

            Place(map, 1, 2, FighterType.Warrior, 2);
            Assert.Same(map.GetNode(0, 1), pathfinder.GetNextStep(start, end));
            pathfinder.IgnoreFighters = false;
            Assert.Null(pathfinder.GetNextStep(start, end));

            var walled = OpenMap(3, (1, 0), (1, 1), (1, 2));
            Assert.Null(new BattlePathfinder().GetNextStep(walled.GetNode(0, 0), walled.GetNode(2, 0)));

            Assert.Throws<ArgumentNullException>(() => pathfinder.GetNextStep(start, null));
            Assert.Throws<Exception>(() => pathfinder.GetNextStep(start, start));
        }

        [Theory]
        [InlineData("empty", true)]
        [InlineData("wall", false)]
        [InlineData("edge", false)]
        [InlineData("plateEnemy", false)]
        [InlineData("mailEnemy", true)]
        [InlineData("plateFriend", true)]
        [InlineData("mailEnemyAgainstWall", false)]
        public void AFighterMayMoveIntoFreeNodesOrPastAnyoneButAnEnemyInPlate(string ahead, bool canMove)
        {
            var map = OpenMap(4, ahead == "wall" ? new[] { (1, 2) } : ahead == "mailEnemyAgainstWall" ? new[] { (1, 3) } : new (int, int)[0]);
            if (ahead.Contains("Enemy"))
                Place(map, 1, 2, FighterType.Warrior, 2, ahead.StartsWith("plate") ? ArmorType.Plate : ArmorType.Mail);
            if (ahead == "plateFriend")
                Place(map, 1, 2, FighterType.Warrior, 1, ArmorType.Plate);
            BattleNode from = ahead == "edge" ? map.GetNode(1, 3) : map.GetNode(1, 1);

            Assert.Equal(canMove, BattleHelper.CanMove(from, Direction.N, 1));
        }

        [Theory]
        [InlineData(FighterType.Warrior, "MoveN MoveS MoveE MoveW Dash2")]
        [InlineData(FighterType.Mage, "MoveN MoveS MoveE MoveW Dash2 BlinkS2 BlinkE2 BlinkW2")]
        [InlineData(FighterType.Archer, "MoveN MoveS MoveE MoveW Dash2 EvadeS EvadeE EvadeW")]
        public void EachClassGetsItsLegalActionsOnAnOpenField(FighterType type, string actions)
        {
            var map = OpenMap(5);
            FighterInstance fighter = Place(map, 2, 2, type, 1);

            Assert.Equal(actions, string.Join(" ", BattleHelper.GetBattleActions(fighter).Select(o => o.Action)));
        }

        [Fact]
        public void AWarriorFacingAnEnemyMayTauntItButNotMoveThroughIt()
        {
            var map = OpenMap(5);
            FighterInstance warrior = Place(map, 2, 1, FighterType.Warrior, 1);
            FighterInstance mage = Place(map, 2, 2, FighterType.Mage, 2, ArmorType.Plate, Direction.S);

            var actions = BattleHelper.GetBattleActions(warrior).ToList();

            Assert.Equal("MoveS MoveE MoveW TauntN TauntE TauntW", string.Join(" ", actions.Select(o => o.Action)));
            Assert.All(actions.Where(o => o.Action.ToString().StartsWith("Taunt")), o => Assert.Same(mage, o.TargetFighter));
        }
    }
}
