using ThePit.Logic.Battles;
using Brarator.Unity;
using UnityEngine;

/// <summary>
/// Handles showing what movements a fighter can make.
/// </summary>
public class FighterMoveGrid : SbBehaviour
{
    /// <summary>
    /// Indicator for a fighter's forward movement.
    /// </summary>
    public GameObject CanMoveForward;
    
    /// <summary>
    /// Indicator for a fighter's backward movement.
    /// </summary>
    public GameObject CanMoveBackward;
    
    /// <summary>
    /// Indicator for a fighter's leftward movement.
    /// </summary>
    public GameObject CanMoveLeft;
    
    /// <summary>
    /// Indicator for a fighter's rightward movement.
    /// </summary>
    public GameObject CanMoveRight;

    public void SetMovement(FighterAction action, bool canMove)
    {
    }

    /// <summary>
    /// Hides all four direction indicators regardless of their current state.
    /// </summary>
    public void HideMovement()
    {
        Disable(CanMoveForward);
        Disable(CanMoveBackward);
        Disable(CanMoveLeft);
        Disable(CanMoveRight);
    }
}
