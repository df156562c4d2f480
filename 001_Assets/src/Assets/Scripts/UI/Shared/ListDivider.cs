/*
 * Labels a section of a list: Set shows the divider and writes the given text.
 */
using Brarator.Unity;
using TMPro;
using ThePit.Logic;
using ThePit.Logic.Items;
using UnityEngine;
using UnityEngine.UI;

public class ListDivider : SbBehaviour
{
    public TextMeshProUGUI Text;

    public void Set(string text)
    {
        this.Enable();
        Text.text = text;
    }
}
