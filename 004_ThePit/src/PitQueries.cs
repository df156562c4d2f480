using System.Collections.Generic;
using ThePit.Logic.Fighters;
using ThePit.Logic.Items;
using ThePit.Logic.Players;

public delegate IEnumerable<PitFighter> PitFighterQuery();

public delegate IEnumerable<PitItem> PitItemQuery();

public delegate IEnumerable<PitPlayer> PitPlayerQuery();
