/*
 * Enables the icon and shows DireSpriteManager's sprite for a squad action.
 */
using Brarator.Unity;
using ThePit.Logic.Dungeons;
using UnityEngine.UI;

public class DireIcon : SbBehaviour
{
    public Image IconImage;

    public void Set(SquadAction action)
    {
        Enable();
        IconImage.sprite = DireSpriteManager.Get(action);
    }
}
