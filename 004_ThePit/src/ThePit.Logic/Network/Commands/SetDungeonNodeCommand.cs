/*
 * Carries one dungeon node's state from the server and applies it on the client. On the sending
 * side Set copies a DungeonNode into flat fields and Serialize writes them. On the receiving side
 * Deserialize reads them back, then Execute finds the node by dungeon id and X/Y and overwrites
 * its name, guild controller, links, map and weather, portal, relic, checkpoint and default portal
 * type. Optional parts use markers so absent data is not sent: a false link flag, int.MinValue for
 * no portal, and RarityType.NULL for no relic. Execute then marks the node explored and its linked
 * neighbours encountered, so the client's map grows by one step around the node.
 */
using NUtility.Shared.Network;
using System;
using System.Text;
using ThePit.Logic.Battles;
using ThePit.Logic.Client;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Events;
using ThePit.Logic.Players;
using ThePit.Logic.Quests;

namespace ThePit.Logic.Network.Commands
{
    /// <summary>
    /// The order of the fields here is not the order on the wire. Serialize and Deserialize set
    /// that order, and the two must stay in step.
    /// </summary>
    public class SetDungeonNodeCommand : ServerCommand
    {
        public SetDungeonNodeCommand() { }
        
        public int DungeonId;
        public byte X;
        public byte Y;
        public string Name;

        /// <summary>
        /// Holds the id of the controlling guild, or int.MinValue when the node has none. Execute
        /// passes it straight to client.Guilds.Get.
        /// </summary>
        public int NodeGuildControllerId;

        /// <summary>
        /// There is one flag per direction. When a flag is false, the matching _Type and _Weather
        /// hold the NULL values and are not written.
        /// </summary>
        public bool N_Link;
        public bool S_Link;
        public bool E_Link;
        public bool W_Link;

        public MapType N_Type;
        public MapType S_Type;
        public MapType E_Type;
        public MapType W_Type;

        public MapWeather N_Weather;
        public MapWeather S_Weather;
        public MapWeather E_Weather;
        public MapWeather W_Weather;

        public MapType Map;
        public MapWeather Weather;

        /// <summary>
        /// A PortalDestinationDungeonId of int.MinValue means there is no portal. X and Y are
        /// written and read only when it holds any other id.
        /// </summary>
        public int PortalDestinationDungeonId;
        public byte PortalDestinationX;
        public byte PortalDestinationY;

        /// <summary>
        /// A RelicRarity of RarityType.NULL means there is no relic, and RelicStat is then neither
        /// written nor read.
        /// </summary>
        public RarityType RelicRarity;
        public StatType RelicStat;

        public CheckpointType Checkpoint;

        public DungeonPortalType DefaultPortalType;

        public override byte TypeIdentityByte { get { return PitCommandType.CommandSetDungeonNode; } }

        /// <summary>
        /// Sizes the buffer for the widest layout Serialize can write. The fixed fields come to 34
        /// bytes when all four links, the portal and the relic are present; the estimate adds one
        /// more byte and Name.Length.
        /// </summary>
        protected override int GetCacheBufferSize()
        {
            return 35 + Name.Length;
        }

        /// <summary>
        /// Copies a server-side node into the fields and must run before Serialize. It clears Cache
        /// first, so nothing kept for an earlier node is reused.
        /// </summary>
        public void Set(DungeonNode value)
        {
            Cache = null;
            DungeonId = value.Dungeon.Id;
            X = value.X;
            Y = value.Y;
            Name = value.Name;

            NodeGuildControllerId = value.NodeGuildController == null ? int.MinValue : value.NodeGuildController.Id;

            // Each direction copies the neighbour's map and weather when a neighbour exists.
            // Otherwise it records no link and puts NULL in both values.
            if (value.N == null)
            {
                N_Link = false;
                N_Type = MapType.NULL;
                N_Weather = MapWeather.NULL;
            }
            else
            {
                N_Link = true;
                N_Type = value.N.Map;
                N_Weather = value.N.Weather;
            }
            if (value.S == null)
            {
                S_Link = false;
                S_Type = MapType.NULL;
                S_Weather = MapWeather.NULL;
            }
            else
            {
                S_Link = true;
                S_Type = value.S.Map;
                S_Weather = value.S.Weather;
            }
            if (value.E == null)
            {
                E_Link = false;
                E_Type = MapType.NULL;
                E_Weather = MapWeather.NULL;
            }
            else
            {
                E_Link = true;
                E_Type = value.E.Map;
                E_Weather = value.E.Weather;
            }
            if (value.W == null)
            {
                W_Link = false;
                W_Type = MapType.NULL;
                W_Weather = MapWeather.NULL;
            }
            else
            {
                W_Link = true;
                W_Type = value.W.Map;
                W_Weather = value.W.Weather;
            }

            Map = value.Map;
            Weather = value.Weather;

            // With no destination only the marker is set. PortalDestinationX and
            // PortalDestinationY keep their old values, and Serialize does not write them in this
            // case.
            var pd = value.PortalDestination;
            if(pd != null)
            {
                PortalDestinationDungeonId = pd.Dungeon.Id;
                PortalDestinationX = pd.X;
                PortalDestinationY = pd.Y;
            }
            else
            {
                PortalDestinationDungeonId = int.MinValue;
            }

            // With no relic only the rarity marker is set. RelicStat keeps its old value and is
            // not written.
            var relic = value.Relic;
            if(relic == null)
            {
                RelicRarity = RarityType.NULL;
            }
            else
            {
                RelicRarity = relic.Rarity;
                RelicStat = relic.Stat;
            }

            Checkpoint = value.Checkpoint;
            DefaultPortalType = value.DefaultPortalType;
        }

        /// <summary>
        /// Writes the dungeon id, X, Y, name and guild controller id. Then, for each direction in
        /// N, S, E, W order, it writes a bool and, if that bool is true, a map byte and a weather
        /// byte. Last come map, weather, the portal block, the relic block, the checkpoint and the
        /// default portal type. Each enum is cast to a single byte.
        /// </summary>
        public override void Serialize(IBinaryBuffer data)
        {
            data.Write(DungeonId);
            data.Write(X);
            data.Write(Y);
            data.Write(Name);
            data.Write(NodeGuildControllerId);

            // For example, if only N is linked, the link section is true, N map, N weather, false,
            // false, false: six bytes instead of the full twelve.
            if (N_Link)
            {
                data.Write(true);
                data.Write((byte)N_Type);
                data.Write((byte)N_Weather);
            }
            else
            {
                data.Write(false);
            }
            if (S_Link)
            {
                data.Write(true);
                data.Write((byte)S_Type);
                data.Write((byte)S_Weather);
            }
            else
            {
                data.Write(false);
            }
            if (E_Link)
            {
                data.Write(true);
                data.Write((byte)E_Type);
                data.Write((byte)E_Weather);
            }
            else
            {
                data.Write(false);
            }
            if (W_Link)
            {
                data.Write(true);
                data.Write((byte)W_Type);
                data.Write((byte)W_Weather);
            }
            else
            {
                data.Write(false);
            }

            data.Write((byte)Map);
            data.Write((byte)Weather);
            data.Write(PortalDestinationDungeonId);
            // This marker check must match the one in Deserialize. If they differ, the reader
            // takes or skips two bytes and misreads every field after this one.
            if(PortalDestinationDungeonId != int.MinValue)
            {
                data.Write(PortalDestinationX);
                data.Write(PortalDestinationY);
            }
            data.Write((byte)RelicRarity);
            // The relic block follows the same pattern: the stat byte is present only after a
            // rarity other than NULL.
            if(RelicRarity != RarityType.NULL)
            {
                data.Write((byte)RelicStat);
            }

            data.Write((byte)Checkpoint);

            data.Write((byte)DefaultPortalType);
        }

        /// <summary>
        /// Reads the fields in exactly the order Serialize wrote them, including the optional bytes
        /// that follow each link flag, the portal id and the relic rarity.
        /// </summary>
        public override void Deserialize(IBinaryBuffer data)
        {
            DungeonId = data.GetInt();
            X = data.GetByte();
            Y = data.GetByte();
            Name = data.GetString();

            NodeGuildControllerId = data.GetInt();

            // For an absent link, type and weather are reset to NULL, so values from an earlier
            // use of this object do not carry over.
            N_Link = data.GetBool();
            if(N_Link)
            {
                N_Type = (MapType)data.GetByte();
                N_Weather = (MapWeather)data.GetByte();
            }
            else
            {
                N_Type = MapType.NULL;
                N_Weather =  MapWeather.NULL;
            }
            S_Link = data.GetBool();
            if (S_Link)
            {
                S_Type = (MapType)data.GetByte();
                S_Weather = (MapWeather)data.GetByte();
            }
            else
            {
                S_Type = MapType.NULL;
                S_Weather = MapWeather.NULL;
            }
            E_Link = data.GetBool();
            if (E_Link)
            {
                E_Type = (MapType)data.GetByte();
                E_Weather = (MapWeather)data.GetByte();
            }
            else
            {
                E_Type = MapType.NULL;
                E_Weather = MapWeather.NULL;
            }
            W_Link = data.GetBool();
            if (W_Link)
            {
                W_Type = (MapType)data.GetByte();
                W_Weather = (MapWeather)data.GetByte();
            }
            else
            {
                W_Type = MapType.NULL;
                W_Weather = MapWeather.NULL;
            }

            Map = (MapType)data.GetByte();
            Weather = (MapWeather)data.GetByte();

            // Portal X and Y are read only for a real destination id. Otherwise they keep whatever
            // this object last held.
            PortalDestinationDungeonId = data.GetInt();
            if (PortalDestinationDungeonId != int.MinValue)
            {
                PortalDestinationX = data.GetByte();
                PortalDestinationY = data.GetByte();
            }

            RelicRarity = (RarityType)data.GetByte();
            if(RelicRarity != RarityType.NULL)
            {
                RelicStat = (StatType)data.GetByte();
            }

            Checkpoint = (CheckpointType)data.GetByte();

            DefaultPortalType = (DungeonPortalType)data.GetByte();
        }

        /// <summary>
        /// Expects the client to already hold the dungeon and its node at (X, Y). Every received
        /// field is written onto that existing node.
        /// </summary>
        public override void Execute(IPitClient client)
        {
            var dungeon = client.Dungeons.Get(DungeonId);

            var node = dungeon.GetNode(X, Y);
            node.Name = Name;
            node.NodeGuildController = client.Guilds.Get(NodeGuildControllerId);
            // The links are set before the neighbour updates below. Those updates reach the
            // neighbours through node.N, node.S, node.E and node.W.
            node.SetIsConnected(Direction.N, N_Link);
            node.SetIsConnected(Direction.S, S_Link);
            node.SetIsConnected(Direction.E, E_Link);
            node.SetIsConnected(Direction.W, W_Link);

            TrySetNode(node, Map, Weather);

            // TrySetNode skips a null neighbour, so the NULL placeholders for an unlinked
            // direction are never stored anywhere.
            TrySetNode(node.N, N_Type, N_Weather);
            TrySetNode(node.S, S_Type, S_Weather);
            TrySetNode(node.E, E_Type, E_Weather);
            TrySetNode(node.W, W_Type, W_Weather);

            // The portal's target dungeon must already be known on the client. If it is missing,
            // Execute throws, and the relic, checkpoint, portal type and status steps below are
            // not applied.
            if (PortalDestinationDungeonId != int.MinValue)
            {
                var pd = client.Dungeons.Get(PortalDestinationDungeonId);
                if(pd == null)
                {
                    throw new Exception("Got a portal node but didn't have the target's dungeon");
                }
                node.PortalDestination = pd.GetNode(PortalDestinationX, PortalDestinationY);
            }
            else
            {
                node.PortalDestination = null;
            }

            // With no relic, this call receives RarityType.NULL together with whatever RelicStat
            // last held.
            node.Relic = DungeonRelic.Get(RelicRarity, RelicStat);

            node.Checkpoint = Checkpoint;

            node.DefaultPortalType = DefaultPortalType;

            // The node becomes Explored unless it is disabled. A disabled node is marked blocked,
            // with or without an exit depending on HasExit.
            if (node.IsDisabled)
            {
                node.Client.Status = node.HasExit ? DungeonNodeStatus.BlockedWithExit : DungeonNodeStatus.BlockedNoExit;
            }
            else
            {
                node.Client.Status = DungeonNodeStatus.Explored;
            }

            // Neighbours are updated only after the node's own status is set, and only through the
            // four direction links.
            TrySetEncountered(node.N);
            TrySetEncountered(node.S);
            TrySetEncountered(node.E);
            TrySetEncountered(node.W);
        }

        /// <summary>
        /// Marks a neighbour as seen. A disabled neighbour gets a blocked status. Any other
        /// neighbour becomes Encountered, except one that is already Explored, which keeps that
        /// status.
        /// </summary>
        private static void TrySetEncountered(DungeonNode node)
        {
            if (node == null) return;

            if (node.IsDisabled)
            {
                node.Client.Status = node.HasExit ? DungeonNodeStatus.BlockedWithExit : DungeonNodeStatus.BlockedNoExit;
            }
            else
            {
                if (node.Client.Status != DungeonNodeStatus.Explored)
                    node.Client.Status = DungeonNodeStatus.Encountered;
            }
        }

        /// <summary>
        /// Sets map and weather on a node and does nothing for null, so callers can pass a missing
        /// neighbour directly.
        /// </summary>
        private static void TrySetNode(DungeonNode node, MapType map, MapWeather weather)
        {
            if (node == null) return;
            node.Map = map;
            node.Weather = weather;
        }
    }
}
