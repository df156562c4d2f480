using ThePit.Logic.Battles;
using Brarator.Unity;
using UnityEngine;

/// <summary>
/// Handles the rings below the fighters that tell them their turn.
/// </summary>
public class FighterHighlightRing : SbBehaviour
{
    /// <summary>
    /// Objects enabled on when it is this fighter's turn.
    /// </summary>
    public GameObject [] EnableOnMyTurn;

    /// <summary>
    /// Objects enabled on when it is not this fighter's turn.
    /// </summary>
    public GameObject [] EnableOnNotMyTurn;

    /// <summary>
    /// The two object sets are always in opposite states, so exactly one set shows for the current
    /// turn.
    /// </summary>
    public void SetIsMyTurn(bool isMyTurn)
    {
        SetEnabled(EnableOnMyTurn, isMyTurn);
        SetEnabled(EnableOnNotMyTurn, !isMyTurn);
    }
}
