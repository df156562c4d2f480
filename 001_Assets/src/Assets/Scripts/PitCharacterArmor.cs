/*
 * Shows or hides an armor renderer and swaps one of its material slots for a material picked by
 * rarity. Show activates the object, checks the slot index, and then writes the chosen material
 * back through the material array; Hide only deactivates the object.
 */
using System;

using UnityEngine;

using ThePit.Logic;

using NUtility.Shared;

[Serializable]
public class PitCharacterArmor
{
    public Renderer Mesh = null;
    public int      TargetMaterialIndex = 0;

    public Material Rarity01 = null;
    public Material Rarity02 = null;
    public Material Rarity03 = null;
    public Material Rarity04 = null;
    public Material Rarity05 = null;
    public Material Rarity06 = null;

    /// <summary>
    /// The object is activated before the index is checked, so an invalid index still leaves the
    /// mesh visible with its old materials; a null material for this rarity does the same.
    /// </summary>
    public void Show(RarityType rarity)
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
                           " for " + Mesh.name + " (RARITY=" + rarity + ")");
            return;
        }

        Material material = GetMaterial(rarity);
        if (material != null)
        {
            // Renderer.materials hands back an array, so the slot is changed in that array and the
            // whole array is assigned back for it to take effect.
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
    /// Only clears these references; later Show calls find null and keep the slot's current
    /// material.
    /// </summary>
    public void DestroyUnusedMaterials()
    {
        Rarity01 =
        Rarity02 =
        Rarity03 =
        Rarity04 =
        Rarity05 =
        Rarity06 = null;
    }

    private Material GetMaterial(RarityType rarity)
    {
        switch (rarity)
        {
            default:
                // Any rarity outside R1 to R6 throws here instead of returning null.
                throw new EnumValueException();

            case RarityType.R1:
                return Rarity01;

            case RarityType.R2:
                return Rarity02;

            case RarityType.R3:
                return Rarity03;

            case RarityType.R4:
                return Rarity04;

            case RarityType.R5:
                return Rarity05;

            case RarityType.R6:
                return Rarity06;
        }
    }
}
