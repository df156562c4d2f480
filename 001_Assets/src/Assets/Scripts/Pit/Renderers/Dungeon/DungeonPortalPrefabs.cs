/*
 * Maps each portal type to a prefab assigned in the inspector. Get returns null for NULL. For
 * other types it looks the type up in GetInternal and substitutes the Default prefab when the
 * matching field is unassigned. A type with no case makes GetInternal throw EnumValueException,
 * and Get passes that on.
 */
using System;
using NUtility.Shared;
using ThePit.Logic;
using ThePit.Logic.Dungeons;
using UnityEngine;

[Serializable]
public class DungeonPortalPrefabs
{
    public GameObject Default;
    public GameObject GuildHall;
    public GameObject Portal01;
    public GameObject Portal02;
    public GameObject Portal03;
    public GameObject Portal04;
    public GameObject Portal05;
    public GameObject Portal06;
    public GameObject Portal07;
    public GameObject Portal08;
    public GameObject Portal09;
    public GameObject Portal10;
    public GameObject Portal11;
    public GameObject Portal12;
    public GameObject Portal13;
    public GameObject Portal14;
    public GameObject Portal15;
    public GameObject Portal16;
    public GameObject Portal17;
    public GameObject Portal18;
    public GameObject Portal19;
    public GameObject Portal20;
    
    public GameObject Get(DungeonPortalType type)
    {
        // NULL means no portal, so it returns null before the Default fallback can apply.
        if (type == DungeonPortalType.NULL) return null;
        var result = GetInternal(type);
        // Unity's overloaded != also treats a destroyed prefab as null, so such a prefab falls
        // back to Default as well. Default itself may still be null.
        return result != null ? result : Default;
    }

    private GameObject GetInternal(DungeonPortalType type)
    {
        switch (type)
        {
            case DungeonPortalType.Default: return Default;
            case DungeonPortalType.GuildHall: return GuildHall;
            case DungeonPortalType.Portal01: return Portal01;
            case DungeonPortalType.Portal02: return Portal02;
            case DungeonPortalType.Portal03: return Portal03;
            case DungeonPortalType.Portal04: return Portal04;
            case DungeonPortalType.Portal05: return Portal05;
            case DungeonPortalType.Portal06: return Portal06;
            case DungeonPortalType.Portal07: return Portal07;
            case DungeonPortalType.Portal08: return Portal08;
            case DungeonPortalType.Portal09: return Portal09;
            case DungeonPortalType.Portal10: return Portal10;
            case DungeonPortalType.Portal11: return Portal11;
            case DungeonPortalType.Portal12: return Portal12;
            case DungeonPortalType.Portal13: return Portal13;
            case DungeonPortalType.Portal14: return Portal14;
            case DungeonPortalType.Portal15: return Portal15;
            case DungeonPortalType.Portal16: return Portal16;
            case DungeonPortalType.Portal17: return Portal17;
            case DungeonPortalType.Portal18: return Portal18;
            case DungeonPortalType.Portal19: return Portal19;
            case DungeonPortalType.Portal20: return Portal20;
            // A portal type added to the enum without a case here throws instead of falling back
            // to Default, because Get only replaces null results.
            default: throw new EnumValueException();
        }
    }
}
