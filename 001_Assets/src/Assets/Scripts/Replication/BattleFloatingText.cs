/*
 * Floats a name label above a battle fighter: TrySet reads the fighter's name, color and owner
 * from its controller and passes them to Set, which fills both texts and places the label.
 */
using Brarator.Unity;
using System;
using ThePit.Logic;
using ThePit.Logic.Battles;
using ThePit.Logic.Fighters;
using TMPro;
using UnityEngine;

public class BattleFloatingText : SbBehaviour
{
    public TextMeshPro Title;
    public TextMeshPro Subtitle;
    public Vector3 Offset = Vector3.up;

    public void Set(Vector3 target, string title, Color32 titleColor, string subtitle, Color32 subtitleColor)
    {
        this.Enable();
        Title.text = title;
        Title.color = titleColor;
        if (!string.IsNullOrEmpty(subtitle))
        {
            Subtitle.gameObject.Enable(false);
            Subtitle.text = subtitle;
            Subtitle.color = subtitleColor;
        }
        else
        {
            Subtitle.gameObject.Disable();
        }

        // Facing is worked out from a point straight ahead of the camera before the label moves to
        // the target, so every label shares one orientation; it is not refreshed after Set
        // returns.
        var camera = Camera.main.transform;
        transform.position = camera.position + (camera.forward * 5f);
        transform.LookAt(camera);
        transform.position = target + Offset;
    }

    /// <summary>
    /// Returns false and leaves the label untouched when there is no controller, its health bar is
    /// hidden, or it has no instance; the subtitle reads "&lt;owner name&gt; type name".
    /// </summary>
    public bool TrySet(FighterController controller)
    {
        if (controller == null || !controller.ShowHealthBar)
        {
            return false;
        }

        var instance = controller.MyInstance;
        if (instance == null)
        {
            return false;
        }

        Set(controller.Top.transform.position, instance.Name,
            UiManager.GetBattleColor(instance),
            "<" + instance.Player.Name + "> " + instance.Type.GetName(instance.Race),
            Color.white);
        return true;
    }
}
