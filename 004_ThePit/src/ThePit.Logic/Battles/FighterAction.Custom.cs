/*
 * Lists every per-turn choice a fighter can make, sent by the client through DoBattleAction and
 * returned by an AI from GetNextAction. NULL is value 0, the default. Values are numbered by
 * position, so inserting a member shifts every later value.
 */
namespace ThePit.Logic.Battles
{
    /// <summary>
    /// A fighter action is a movement or an attack a fighter can choose to do, per turn.
    /// </summary>
    public enum FighterAction
    {
        NULL,

        GiveUp,

        MoveN,
        MoveS,
        MoveE,
        MoveW,

        TurnLeft,
        TurnRight,

        UseMainHand,
        UseOffhand,
        UseMainHand_Alt,
        UseOffhand_Alt,

        Wait1,
        Wait3,

        Guard5,
        Guard10,

        Rest5,
        Rest10,

        ShadowStepN,
        ShadowStepS,
        ShadowStepE,
        ShadowStepW,

        TauntN,
        TauntS,
        TauntE,
        TauntW,

        EvadeN,
        EvadeS,
        EvadeE,
        EvadeW,

        Dash1,
        Dash2,
        Dash3,
        Dash4,
        Dash5,

        /// <summary>
        /// Blink members exist for each direction with suffixes 2 to 5, while Dash has suffixes 1
        /// to 5 and no direction.
        /// </summary>
        BlinkN2,
        BlinkN3,
        BlinkN4,
        BlinkN5,

        BlinkS2,
        BlinkS3,
        BlinkS4,
        BlinkS5,

        BlinkE2,
        BlinkE3,
        BlinkE4,
        BlinkE5,

        BlinkW2,
        BlinkW3,
        BlinkW4,
        BlinkW5
    }
}
