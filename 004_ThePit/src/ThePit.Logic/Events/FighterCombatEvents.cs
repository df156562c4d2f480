/*
 * Event records for weapon attacks in a battle, each turned into chat-log text by GetLogMessage.
 * Hits and misses against a target extend FighterCombatEventArgs and carry the roll modifiers that
 * AppendRoll prints. An attack with no target extends FighterBattleActionEventArgs and keeps only
 * the weapon and the action time. Each message opens with the acting fighter and ends its first
 * line with the action time as "(+N T)".
 */
using System;
using ThePit.Logic.Battles;
using ThePit.Logic.Client;
using ThePit.Logic.Fighters;
using ThePit.Logic.Items;

namespace ThePit.Logic.Events
{
  public class FighterDamagedTargetEventArgs : FighterCombatEventArgs
  {
    public readonly PitFighter Target;
    public readonly bool IsCounterAttack;
    public readonly int Damage;
    public readonly int StunDuration;
    /// <summary>
    /// Zero or below makes the message report the target as killed.
    /// </summary>
    public readonly int TargetHealth;

    public FighterDamagedTargetEventArgs ( PitBattle battle, PitFighter attacker, PitFighter target, WeaponItem weapon, bool isCounterAttack, int damage, int baseRoll, float luckMod, float flankMod, float hitChanceMod, float defenseMod,
      float evasionMod, float resistMod, int actionTime, int stunDuration, int targetHealth )
    : base( battle, attacker, weapon, baseRoll, luckMod, flankMod, hitChanceMod, defenseMod, evasionMod, resistMod, actionTime )
    {
      Target = target;
      IsCounterAttack = isCounterAttack;
      Damage = damage;
      StunDuration = stunDuration;
      TargetHealth = targetHealth;
    }

    /// <summary>
    /// Builds up to four lines. For Damage 12 and StunDuration 2, the third line reads "...12
    /// &lt;enchant&gt; damage! ...Stunned 2 Turns!", where the enchant's enum name is lowercased; a
    /// NULL enchant drops that word, and Damage 0 prints "No Damage!".
    /// </summary>
    public override void GetLogMessage( IPitClient client, IGameEventStringBuilder sb )
    {
      sb.Append( Fighter );
      sb.Append( IsCounterAttack ? " countered " : " attacked " );
      sb.Append( Target );
      sb.Append( " with " );
      sb.Append( Weapon );
      sb.Append( "! (+" );
      sb.Append( ActionTime );
      sb.Append( " T)" );
      sb.Append( "\n  " );
      AppendRoll( sb );
      sb.Append( "\n     ..." );
      if( Damage > 0 )
      {
        sb.Append( Damage );
        if( Weapon.Enchant != EnchantType.NULL )
        {
          sb.Append( " " );
          sb.Append( Weapon.Enchant.ToString().ToLower() );
        }
        sb.Append( " damage!" );
      }
      else
      {
        sb.Append( "No Damage!" );
      }
      // A one-turn stun takes its own branch so that the word stays singular.
      if( StunDuration > 0 )
      {
        sb.Append( " ...Stunned " );
        if( StunDuration > 1 )
        {
          sb.Append( StunDuration );
          sb.Append( " Turns!" );
        }
        else
        {
          sb.Append( " 1 Turn!" );
        }
      }
      // Checked regardless of Damage, so the kill line can follow a hit that shows no damage.
      if( TargetHealth <= 0 )
      {
        sb.Append( "\n" );
        sb.Append( Target );
        sb.Append( " was killed by " );
        sb.Append( Fighter );
        sb.Append( "!" );
      }
    }
  }

  public class FighterAttackMissedEventArgs : FighterBattleActionEventArgs
  {
    public readonly WeaponItem Weapon;

    /// <summary>
    /// Shown under the BattleEvent chat filter, unlike the debug-only move event.
    /// </summary>
    public override ChatFilterType Filter => ChatFilterType.BattleEvent;

    public FighterAttackMissedEventArgs ( PitBattle battle, PitFighter attacker, WeaponItem weapon, int actionTime )
    : base( battle, attacker, actionTime )
    {
      Weapon = weapon;
    }

    /// <summary>
    /// A single line with no roll breakdown, since this event carries no roll values.
    /// </summary>
    public override void GetLogMessage( IPitClient client, IGameEventStringBuilder sb )
    {
      sb.Append( Fighter );
      sb.Append( " attacked with " );
      sb.Append( Weapon );
      sb.Append( "! MISS! (+" );
      sb.Append( ActionTime );
      sb.Append( " T)" );
    }
  }

  public class FighterMissedTargetEventArgs : FighterCombatEventArgs
  {
    public readonly PitFighter Target;
    public readonly bool IsCounterAttack;

    /// <summary>
    /// The modifiers arrive in a different order from the damaged event's constructor, but they are
    /// forwarded to the base in that same order, with hitChanceMod right after flankMod.
    /// </summary>
    public FighterMissedTargetEventArgs ( PitBattle battle, PitFighter attacker, PitFighter target, WeaponItem weapon, bool isCounterAttack, int baseRoll, float luckMod, float flankMod, float defenseMod, float evasionMod, float resistMod, float hitChanceMod, int actionTime )
    : base( battle, attacker, weapon, baseRoll, luckMod, flankMod, hitChanceMod, defenseMod, evasionMod, resistMod, actionTime )
    {
      Target = target;
      IsCounterAttack = isCounterAttack;
    }


    /// <summary>
    /// Same first two lines as a hit, but with no damage, stun or kill text.
    /// </summary>
    public override void GetLogMessage( IPitClient client, IGameEventStringBuilder sb )
    {
      sb.Append( Fighter );
      sb.Append( " missed " );
      sb.Append( Target );
      sb.Append( " with " );
      sb.Append( Weapon );
      sb.Append( "! (+" );
      sb.Append( ActionTime );
      sb.Append( " T)" );
      sb.Append( "\n  " );
      AppendRoll( sb );
    }
  }
}
