/*
 * Shows or hides a skin renderer and puts one of five colour materials into one slot, chosen from
 * a byte by modulo so that every value maps to a material. Show activates the object first,
 * validates the index, and then writes through the material array.
 */
using System;

using UnityEngine;

[Serializable]
public class PitCharacterSkin
{
    public Renderer Mesh = null;
    public int      TargetMaterialIndex = 0;

    public Material Color01 = null;
    public Material Color02 = null;
    public Material Color03 = null;
    public Material Color04 = null;
    public Material Color05 = null;

    public void Show(byte color)
    {
        if (Mesh == null)
        {
            return;
        }

        if (Mesh.gameObject.activeSelf == false)
        {
            Mesh.gameObject.SetActive(true);
        }

        if (TargetMaterialIndex < 0 ||
            TargetMaterialIndex >= Mesh.materials.Length)
        {
            Debug.LogError("Invalid TargetMaterialIndex of " + TargetMaterialIndex +
                           " for " + Mesh.name + " (COLOR=" + color + ")");
            return;
        }

        // A null colour material leaves the slot unchanged, but the mesh stays active.
        Material material = GetMaterial(color);
        if (material != null)
        {
            Material[] materials = Mesh.materials;
            materials[TargetMaterialIndex] = material;
            Mesh.materials = materials;
        }
    }

    public void Hide()
    {
        if (Mesh != null)
        {
            if (Mesh.gameObject.activeSelf)
            {
                Mesh.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Only nulls the references; later Show calls keep whatever material is already in the slot.
    /// </summary>
    public void DestroyUnusedMaterials()
    {
        Color01 =
        Color02 =
        Color03 =
        Color04 =
        Color05 = null;
    }

    private Material GetMaterial(byte color)
    {
        // Byte values wrap every five: 7 % 5 = 2 gives Color03, and 0, 5 or 10 reach the default
        // and give Color01.
        switch (color % 5)
        {
            default:
                return Color01;

            case 1:
                return Color02;

            case 2:
                return Color03;

            case 3:
                return Color04;

            case 4:
                return Color05;
        }
    }
}
