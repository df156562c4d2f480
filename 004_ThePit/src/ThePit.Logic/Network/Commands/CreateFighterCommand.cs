/*
 * Copies a fighter's state into a flat set of fields, writes them in a fixed order and reads them
 * back in the same order. On the client it updates or creates the fighter with that id. Player and
 * squad travel as ids, with int.MinValue meaning none, and are resolved through the client's
 * Players and Squads collections. When the local player's fighter changes level, Execute shows a
 * popup, and on a gain it also fires a level event.
 */
namespace ThePit.Logic.Network.Commands
{
    using Client;
    using Events;
    using Fighters;
    using NUtility.Shared.Network;

    public class CreateFighterCommand : ServerCommand
    {
        public int FighterId;
        public string Name;
        public FighterType MyType;
        public int Xp;
        public byte AscendCount;
        public int SalePrice;
        /// <summary>
        /// int.MinValue when the fighter has no player.
        /// </summary>
        public int PlayerId;
        public bool AiControl;
        public FighterAiType AiType;
        /// <summary>
        /// int.MinValue when the fighter has no squad.
        /// </summary>
        public int SquadId;
        public RarityType Rarity;
        public bool IsHardcore;

        public override byte TypeIdentityByte
        {
            get { return PitCommandType.CommandCreateFighter; }
        }

        /// <summary>
        /// Counts the fixed-width fields plus Name's length, so Name must be non-null.
        /// </summary>
        protected override int GetCacheBufferSize()
        {
            return 27 + Name.Length;
        }

        /// <summary>
        /// Cache is cleared before the fields change, as each Set and Get in these commands does,
        /// so nothing built from the earlier values carries over.
        /// </summary>
        public void Set(PitFighter value)
        {
            Cache = null;
            FighterId = value.Id;
            Name = value.Name;
            MyType = value.Type;
            Xp = value.Xp;
            AscendCount = value.AscendCount;
            SalePrice = value.SalePrice;
            PlayerId = value.Player == null ? int.MinValue : value.Player.Id;
            AiControl = value.AiControl;
            AiType = value.AiType;
            SquadId = value.Squad == null ? int.MinValue : value.Squad.Id;
            Rarity = value.Rarity;
            IsHardcore = value.IsHardcore;
        }

        /// <summary>
        /// This write order must match Deserialize field for field. Inserting or reordering a field
        /// means changing both.
        /// </summary>
        public override void Serialize(IBinaryBuffer data)
        {
            data.Write(FighterId);
            data.Write(Name);
            data.Write((byte)MyType);
            data.Write(Xp);
            data.Write(AscendCount);
            data.Write(SalePrice);
            data.Write(PlayerId);
            data.Write(AiControl);
            data.Write((byte)AiType);
            data.Write(SquadId);
            data.Write((byte)Rarity);
            data.Write(IsHardcore);
        }

        public override void Deserialize(IBinaryBuffer data)
        {
            FighterId = data.GetInt();
            Name = data.GetString();
            MyType = (FighterType)data.GetByte();
            Xp = data.GetInt();
            AscendCount = data.GetByte();
            SalePrice = data.GetInt();
            PlayerId = data.GetInt();
            AiControl = data.GetBool();
            AiType = (FighterAiType)data.GetByte();
            SquadId = data.GetInt();
            Rarity = (RarityType)data.GetByte();
            IsHardcore = data.GetBool();
        }

        public override void Execute(IPitClient client)
        {
            int prevLevel;
            PitFighter fighter;

            // A fighter created here gets prevLevel -1, so it never triggers a level popup.
            if (!client.Fighters.TryGetValue(FighterId, out fighter))
            {
                prevLevel = -1;
                fighter = new PitFighter(false) { Id = FighterId };
                client.Fighters.Add(fighter);
            }
            else
                prevLevel = fighter.Level;

            fighter.Name = Name;
            fighter.Type = MyType;
            fighter.Xp = Xp;
            fighter.AscendCount = AscendCount;
            fighter.SalePrice = SalePrice;
            // The ids are looked up, not copied. Player and Squad must already be known to the
            // client for the links to resolve.
            fighter.Player = client.Players.Get(PlayerId);
            fighter.AiControl = AiControl;
            fighter.AiType = AiType;
            fighter.Squad = client.Squads.Get(SquadId);
            fighter.Rarity = Rarity;
            fighter.IsHardcore = IsHardcore;

            // Read only after every field is assigned, so any change the new values make to Level
            // is seen here.
            int level = fighter.Level;

            // Only existing fighters of the local player with a previous level above 0 qualify.
            // For example, 4 to 5 shows "Level Up" and fires ShowFighterLevelEventArgs, and 5 to 4
            // shows "Level Lost" with no event.
            if (fighter.Player == client.MyPlayer && prevLevel > 0 && prevLevel != level)
            {
                if (level > prevLevel)
                {
                    client.ShowPopup("Level Up", "" + Name + " is now Level " + level + "!");

                    var eargs = new ShowFighterLevelEventArgs(fighter, level);
                    client.FireEvent(eargs);
                }
                else
                {
                    client.ShowPopup("Level Lost", "" + Name + " is now Level " + level + "!");
                }
            }
        }
    }
}
