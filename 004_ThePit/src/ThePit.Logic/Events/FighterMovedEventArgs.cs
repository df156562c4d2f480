/*
 * Records that a fighter moved as part of a battle action, keeping the FighterAction and the
 * action time, and is filtered as a Debug chat event.
 */
using ThePit.Logic.Battles;
using ThePit.Logic.Client;
using ThePit.Logic.Fighters;

namespace ThePit.Logic.Events
{
  public class FighterMovedEventArgs : FighterBattleActionEventArgs
  {
    public readonly FighterAction Action;

    public override ChatFilterType Filter => ChatFilterType.Debug;

    public FighterMovedEventArgs ( PitBattle battle, PitFighter fighter, FighterAction action, int actionTime )
    : base( battle, fighter, actionTime )
    {
      Action = action;
    }

    /// <summary>
    /// Appends nothing, so this event adds empty log text.
    /// </summary>
    public override void GetLogMessage( IPitClient client, IGameEventStringBuilder sb )
    {
    }
  }
}
