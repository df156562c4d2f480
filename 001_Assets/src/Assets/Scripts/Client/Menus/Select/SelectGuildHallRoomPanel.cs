/*
 * Shows the guild hall rooms that can be built and reports the chosen room's map type to a
 * callback. Awake fills in each room's price and description once. Every update then rewrites each
 * room's guard limit and its built-against-maximum count from the current dungeon's guild stats.
 * The twelve map types in _mapTypes drive both loops. Three switch helpers map each type to its
 * inspector-assigned label, so every type in the array needs a matching case in all three. A room
 * button calls OnSelect, which hides the panel and then calls the stored callback with that room's
 * type.
 */
using System;
using NUtility.Shared;
using ThePit.Logic;
using ThePit.Logic.Battles;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Guilds;
using TMPro;
using UnityEngine.UI;

public class SelectGuildHallRoomPanel : DirePanelBase
{
    /// <summary>
    /// Sets which rooms both loops visit. A type added here without a case in GetPriceText,
    /// GetInfoText and GetMaxRoomText throws EnumValueException in Awake or Update.
    /// </summary>
    private static readonly MapType[] _mapTypes =
        {
            MapType.GuildHallBarracks,
            MapType.GuildHallCorridor,
            MapType.GuildHallReliquary,
            MapType.GuildHallForge,
            MapType.GuildHallLibrary,
            MapType.GuildHallGallery,
            MapType.GuildHallCasino,
            MapType.GuildHallArena,
            MapType.GuildHallPrison,
            MapType.GuildHallShrine,
            MapType.GuildHallGauntlet,
            MapType.GuildHallVault
        };

    public ScrollRect ListScroll;
    /// <summary>
    /// Price labels, one per room. They are written only in OnPanelAwake, so they show the cost as
    /// it stood at that moment.
    /// </summary>
    public TextMeshProUGUI PriceGuildHallBarracks;
    public TextMeshProUGUI PriceGuildHallCorridor;
    public TextMeshProUGUI PriceGuildHallReliquary;
    public TextMeshProUGUI PriceGuildHallForge;
    public TextMeshProUGUI PriceGuildHallLibrary;
    public TextMeshProUGUI PriceGuildHallGallery;
    public TextMeshProUGUI PriceGuildHallCasino;
    public TextMeshProUGUI PriceGuildHallArena;
    public TextMeshProUGUI PriceGuildHallPrison;
    public TextMeshProUGUI PriceGuildHallShrine;
    public TextMeshProUGUI PriceGuildHallGauntlet;
    public TextMeshProUGUI PriceGuildHallVault;
    /// <summary>
    /// Description labels, one per room, also filled once in OnPanelAwake.
    /// </summary>
    public TextMeshProUGUI InfoGuildHallBarracks;
    public TextMeshProUGUI InfoGuildHallCorridor;
    public TextMeshProUGUI InfoGuildHallReliquary;
    public TextMeshProUGUI InfoGuildHallForge;
    public TextMeshProUGUI InfoGuildHallLibrary;
    public TextMeshProUGUI InfoGuildHallGallery;
    public TextMeshProUGUI InfoGuildHallCasino;
    public TextMeshProUGUI InfoGuildHallArena;
    public TextMeshProUGUI InfoGuildHallPrison;
    public TextMeshProUGUI InfoGuildHallShrine;
    public TextMeshProUGUI InfoGuildHallGauntlet;
    public TextMeshProUGUI InfoGuildHallVault;
    /// <summary>
    /// Guard and built-count labels, one per room. These are rewritten on every OnPanelUpdate.
    /// </summary>
    public TextMeshProUGUI MaxRoomGuildHallBarracks;
    public TextMeshProUGUI MaxRoomGuildHallCorridor;
    public TextMeshProUGUI MaxRoomGuildHallReliquary;
    public TextMeshProUGUI MaxRoomGuildHallForge;
    public TextMeshProUGUI MaxRoomGuildHallLibrary;
    public TextMeshProUGUI MaxRoomGuildHallGallery;
    public TextMeshProUGUI MaxRoomGuildHallCasino;
    public TextMeshProUGUI MaxRoomGuildHallArena;
    public TextMeshProUGUI MaxRoomGuildHallPrison;
    public TextMeshProUGUI MaxRoomGuildHallShrine;
    public TextMeshProUGUI MaxRoomGuildHallGauntlet;
    public TextMeshProUGUI MaxRoomGuildHallVault;
    private Action<MapType> _onSelectCallback;

    /// <summary>
    /// Stores only the callback. Prices and counts come from Awake and Update, not from here.
    /// </summary>
    public void Set(Action<MapType> onSelectCallback)
    {
        _onSelectCallback = onSelectCallback;
    }

    protected override void OnPanelAwake()
    {
        foreach (MapType mt in _mapTypes)
        {
            // The "#,0" format adds group separators for the current culture and drops decimals,
            // so a cost of 12500 shows as "12,500 Silvers".
            GetPriceText(mt).text = SilverCost.GetGuildHallBuildCost(mt).ToString("#,0") + " Silvers";
            GetInfoText(mt).text  = mt.GetGuildHallRoomDescription();
        }
    }

    protected override void OnPanelStart()
    {
    }

    protected override void OnPanelDestroy()
    {
    }

    protected override void OnPanelShow()
    {
        // Resets the list to the top each time the panel is shown; 1 is the top of a vertical
        // ScrollRect.
        ListScroll.verticalNormalizedPosition = 1.0f;
    }

    protected override void OnPanelHide()
    {
        // Drops the callback on hide so a later click cannot report to a caller that is no longer
        // waiting.
        _onSelectCallback = null;
    }

    protected override void OnPanelUpdate()
    {
        PitDungeon dungeon = ClientManager.Dungeon;
        // When there is no dungeon, guild or stats, this is null and every room reads 0 built.
        GuildStats stats   = dungeon?.Guild?.Stats;
        foreach (MapType mt in _mapTypes)
        {
            int builtCount = stats?.GetGuildHallRoomCount(mt) ?? 0;
            int countMax   = mt.GetGuildHallCountMax();
            // Raises the maximum to the built count so the text never shows more built than
            // allowed. For example, 3 built with a limit of 2 shows "3 / 3 Built".
            if (countMax < builtCount) countMax = builtCount;
            int maxGuards = mt.GetMaxSquadGuards();
            // For a room with 4 guards, 1 built and a limit of 2, this writes "4 Guard Max" and "1
            // / 2 Built" on two lines.
            GetMaxRoomText(mt).text = maxGuards + " Guard Max\n" + builtCount + " / " + countMax + " Built";
        }
    }

    /// <summary>
    /// Each room button handler passes its fixed map type to OnSelect.
    /// </summary>
    public void OnClick_GuildHallBarracks() => OnSelect(MapType.GuildHallBarracks);

    public void OnClick_GuildHallCorridor() => OnSelect(MapType.GuildHallCorridor);

    public void OnClick_GuildHallReliquary() => OnSelect(MapType.GuildHallReliquary);

    public void OnClick_GuildHallForge() => OnSelect(MapType.GuildHallForge);

    public void OnClick_GuildHallLibrary() => OnSelect(MapType.GuildHallLibrary);

    public void OnClick_GuildHallGallery() => OnSelect(MapType.GuildHallGallery);

    public void OnClick_GuildHallCasino() => OnSelect(MapType.GuildHallCasino);

    public void OnClick_GuildHallArena() => OnSelect(MapType.GuildHallArena);

    public void OnClick_GuildHallPrison() => OnSelect(MapType.GuildHallPrison);

    public void OnClick_GuildHallShrine() => OnSelect(MapType.GuildHallShrine);

    public void OnClick_GuildHallGauntlet() => OnSelect(MapType.GuildHallGauntlet);

    public void OnClick_GuildHallVault() => OnSelect(MapType.GuildHallVault);

    private void OnSelect(MapType map)
    {
        // Copied before Hide because OnPanelHide nulls _onSelectCallback; invoking the field
        // afterwards would do nothing.
        Action<MapType> callback = _onSelectCallback;
        Hide();
        callback?.Invoke(map);
    }

    /// <summary>
    /// Returns the price label for a room type. Any type other than the twelve rooms throws
    /// EnumValueException.
    /// </summary>
    private TextMeshProUGUI GetPriceText(MapType map)
    {
        switch (map)
        {
            case MapType.GuildHallBarracks:
                return PriceGuildHallBarracks;
            case MapType.GuildHallCorridor:
                return PriceGuildHallCorridor;
            case MapType.GuildHallReliquary:
                return PriceGuildHallReliquary;
            case MapType.GuildHallForge:
                return PriceGuildHallForge;
            case MapType.GuildHallLibrary:
                return PriceGuildHallLibrary;
            case MapType.GuildHallGallery:
                return PriceGuildHallGallery;
            case MapType.GuildHallCasino:
                return PriceGuildHallCasino;
            case MapType.GuildHallArena:
                return PriceGuildHallArena;
            case MapType.GuildHallPrison:
                return PriceGuildHallPrison;
            case MapType.GuildHallShrine:
                return PriceGuildHallShrine;
            case MapType.GuildHallGauntlet:
                return PriceGuildHallGauntlet;
            case MapType.GuildHallVault:
                return PriceGuildHallVault;
            default:
                throw new EnumValueException();
        }
    }

    /// <summary>
    /// Returns the description label for a room type, with the same twelve cases and the same throw
    /// as GetPriceText.
    /// </summary>
    private TextMeshProUGUI GetInfoText(MapType map)
    {
        switch (map)
        {
            case MapType.GuildHallBarracks:
                return InfoGuildHallBarracks;
            case MapType.GuildHallCorridor:
                return InfoGuildHallCorridor;
            case MapType.GuildHallReliquary:
                return InfoGuildHallReliquary;
            case MapType.GuildHallForge:
                return InfoGuildHallForge;
            case MapType.GuildHallLibrary:
                return InfoGuildHallLibrary;
            case MapType.GuildHallGallery:
                return InfoGuildHallGallery;
            case MapType.GuildHallCasino:
                return InfoGuildHallCasino;
            case MapType.GuildHallArena:
                return InfoGuildHallArena;
            case MapType.GuildHallPrison:
                return InfoGuildHallPrison;
            case MapType.GuildHallShrine:
                return InfoGuildHallShrine;
            case MapType.GuildHallGauntlet:
                return InfoGuildHallGauntlet;
            case MapType.GuildHallVault:
                return InfoGuildHallVault;
            default:
                throw new EnumValueException();
        }
    }

    /// <summary>
    /// Returns the guard and count label for a room type. It is called every update, so a missing
    /// case throws every frame.
    /// </summary>
    private TextMeshProUGUI GetMaxRoomText(MapType map)
    {
        switch (map)
        {
            case MapType.GuildHallBarracks:
                return MaxRoomGuildHallBarracks;
            case MapType.GuildHallCorridor:
                return MaxRoomGuildHallCorridor;
            case MapType.GuildHallReliquary:
                return MaxRoomGuildHallReliquary;
            case MapType.GuildHallForge:
                return MaxRoomGuildHallForge;
            case MapType.GuildHallLibrary:
                return MaxRoomGuildHallLibrary;
            case MapType.GuildHallGallery:
                return MaxRoomGuildHallGallery;
            case MapType.GuildHallCasino:
                return MaxRoomGuildHallCasino;
            case MapType.GuildHallArena:
                return MaxRoomGuildHallArena;
            case MapType.GuildHallPrison:
                return MaxRoomGuildHallPrison;
            case MapType.GuildHallShrine:
                return MaxRoomGuildHallShrine;
            case MapType.GuildHallGauntlet:
                return MaxRoomGuildHallGauntlet;
            case MapType.GuildHallVault:
                return MaxRoomGuildHallVault;
            default:
                throw new EnumValueException();
        }
    }
}
