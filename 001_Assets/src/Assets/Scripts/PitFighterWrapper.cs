/*
 * Adapts a PitFighter to the IPitFighter interface by forwarding each property to the wrapped
 * fighter, reading its Visuals for the appearance values. Every getter reads the fighter at the
 * moment it is called, so the wrapper reflects the fighter's current state rather than a snapshot.
 */
using ThePit.Logic;
using ThePit.Logic.Battles;
using ThePit.Logic.Fighters;
using ThePit.Logic.Items;
using ThePit.Logic.Players;

public class PitFighterWrapper : IPitFighter
{
    private readonly PitFighter _fighter;

    /// <summary>
    /// The fighter is stored as given; the getters dereference it, so a null fighter only throws
    /// when a property is read.
    /// </summary>
    public PitFighterWrapper(PitFighter fighter)
    {
        _fighter = fighter;
    }

    public FighterInstance MyInstance { get { return _fighter.Instance; } }
    public int LastChangedId { get { return _fighter.LastChangedId; } }
    public int Id { get { return _fighter.Id; } }
    public string Name { get { return _fighter.Name; } }
    public FighterAiType AiType { get { return _fighter.AiType; } }
    public FighterType Type { get { return _fighter.Type; } }
    public RaceType Race { get { return _fighter.Race; } }
    public int Level { get { return _fighter.Level; } }
    public SexType Sex { get { return _fighter.Sex; } }
    /// <summary>
    /// Appearance properties come from the fighter's Visuals object rather than from the fighter
    /// itself.
    /// </summary>
    public byte HairType { get { return _fighter.Visuals.HairType; } }
    public byte HairColor { get { return _fighter.Visuals.HairColor; } }
    public byte SkinColor { get { return _fighter.Visuals.SkinColor; } }
    public FighterPortraitPedestal Pedestal { get { return _fighter.Visuals.Pedestal; } }
    public byte Pose { get { return _fighter.Visuals.Pose; } }
    public byte PortraitBackground { get { return _fighter.Visuals.PortraitBackground; } }
    public bool ShowHelm { get { return _fighter.Visuals.ShowHelm; } }
    public bool ShowVanity { get { return _fighter.Visuals.ShowVanity; } }
    public WeaponItem MainHand { get { return _fighter.MainHand; } }
    public WeaponItem Offhand { get { return _fighter.Offhand; } }
    public ArmorItem Armor { get { return _fighter.Armor; } }
    public TrinketItem Trinket { get { return _fighter.Trinket; } }
    public PitPlayer Player { get { return _fighter.Player; } }
}
