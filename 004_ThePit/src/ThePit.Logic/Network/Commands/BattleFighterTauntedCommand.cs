/*
 * Tells clients that one battle fighter taunted another, carrying both ids, new action times,
 * display times and the target's new facing. The server fills a shared static instance through
 * Get, the client Deserializes it in the same field order, and Execute applies the times and
 * facing before firing a FighterTauntedEventArgs.
 */
using NUtility.Shared.Network;
using ThePit.Logic.Battles;
using ThePit.Logic.Client;
using ThePit.Logic.Events;

namespace ThePit.Logic.Network.Commands
{
    public class BattleFighterTauntedCommand : ServerCommand
    {
        /// <summary>
        /// Single instance returned by every Get call; each call overwrites it, so it has to be
        /// sent before the next Get.
        /// </summary>
        private static readonly BattleFighterTauntedCommand _cache = new BattleFighterTauntedCommand();

        public int AttackerId;
        public int TargetId;
        public byte DisplayAttackerActionTime;
        public byte DisplayTargetActionTime;
        public byte AttackerActionTime;
        public byte TargetActionTime;
        public Direction TargetFacing;

        public override byte TypeIdentityByte => PitCommandType.CommandBattleFighterTaunted;

        /// <summary>
        /// Two ints and five bytes, 4 * 2 + 5 = 13, matching what Serialize writes.
        /// </summary>
        protected override int GetCacheBufferSize()
            => sizeof(int) * 2 + (5 * sizeof(byte));

        public override void Serialize(IBinaryBuffer data)
        {
            data.Write(this.AttackerId);
            data.Write(this.TargetId);
            data.Write(this.DisplayAttackerActionTime);
            data.Write(this.DisplayTargetActionTime);
            data.Write(this.AttackerActionTime);
            data.Write(this.TargetActionTime);
            // Direction travels as one byte, so its values must fit 0 to 255.
            data.Write((byte)this.TargetFacing);
        }
        public override void Deserialize(IBinaryBuffer data)
        {
            this.AttackerId = data.GetInt();
            this.TargetId = data.GetInt();
            this.DisplayAttackerActionTime = data.GetByte();
            this.DisplayTargetActionTime = data.GetByte();
            this.AttackerActionTime = data.GetByte();
            this.TargetActionTime = data.GetByte();
            this.TargetFacing = (Direction)data.GetByte();
        }

        public override void Execute(IPitClient client)
        {
            var battle = client.MyBattle;
            // Taunts for a battle or fighter this client does not have are dropped silently.
            if(battle == null) { return; }

            var fighters = battle.Fighters;
            var attacker = fighters.Get(AttackerId);
            if(attacker == null) { return; }
            var target = fighters.Get(TargetId);
            if(target == null) { return; }

            attacker.SetActionTime(AttackerActionTime);
            target.SetActionTime(TargetActionTime);
            target.Facing = TargetFacing;

            // Display times go only into the event; the plain action times were already applied to
            // the fighters.
            var e = new FighterTauntedEventArgs(battle, attacker.MyFighter, target.MyFighter, DisplayAttackerActionTime, DisplayTargetActionTime);
            client.FireEvent(e);
        }

        public static BattleFighterTauntedCommand Get(FighterInstance attacker, FighterInstance target, int displayAttackerActionTime, int displayTargetActionTime)
        {
            _cache.Cache = null;
            _cache.AttackerId = attacker.Id;
            _cache.TargetId = target.Id;
            // Times are narrowed to byte, so anything above 255 wraps, e.g. 300 arrives as 44.
            _cache.DisplayAttackerActionTime = (byte)displayAttackerActionTime;
            _cache.DisplayTargetActionTime = (byte)displayTargetActionTime;
            _cache.AttackerActionTime = (byte)attacker.ActionTime;
            _cache.TargetActionTime = (byte)target.ActionTime;
            _cache.TargetFacing = target.Facing;
            return _cache;
        }
    }
}
