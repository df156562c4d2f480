/*
 * Drives the game's top-level UI from a single scene-wide manager. Each frame it refreshes the
 * status, network, inactivity and debug overlays, shows queued battle reports one at a time, and
 * rescales the canvas. It also resolves which mode the UI is in: message of the day, main menu,
 * dungeon, battle or fighter editor. Mode changes are requested through a static pending flag set
 * by SetUpdateGameMode and by battle and dungeon events. UpdateGameMode applies a request only
 * once no scene or editor load is pending, then the SetMode methods load scenes, swap HUD panels
 * and hide the others. Static helpers map game objects to inspector-set colors and open a matching
 * inspect panel by type, most returning white when no instance exists.
 */
using System.Collections.Generic;
using System.Linq;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using NUtility.Shared;
using ThePit.Logic;
using ThePit.Logic.Battles;
using ThePit.Logic.Client;
using ThePit.Logic.Client.BattleReports;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Events;
using ThePit.Logic.Fighters;
using ThePit.Logic.Guilds;
using ThePit.Logic.Items;
using ThePit.Logic.Players;
using ThePit.Logic.Quests;
using Brarator.Unity;

/// <summary>
/// Static members reach the scene instance through UiManager.Instance, inherited from SbManager, so
/// they only return configured colors while the manager exists.
/// </summary>
public class UiManager : SbManager<UiManager>
{
    /// <summary>
    /// Loaded when leaving the NULL, Battle or EditFighter modes, and when entering Motd while its
    /// panel is not already showing.
    /// </summary>
    private const string DUNGEON_SCENE_NAME = "DungeonScene_General";

    public const string LAYER_NAME_Characters = "Characters";
    public const string LAYER_NAME_DungeonNodes = "DungeonNodes";
    public const string LAYER_NAME_BattleGrid = "BattleGrid";

    /// <summary>
    /// Filled in OnManagerAwake and used by other code for physics layer filtering; each mask is a
    /// single bit, so layer 8 gives mask 256.
    /// </summary>
    public static int LAYER_ID_Characters;
    public static int LAYER_ID_DungeonNodes;
    public static int LAYER_ID_BattleGrid;

    public static LayerMask LAYER_MASK_Characters;
    public static LayerMask LAYER_MASK_DungeonNodes;
    public static LayerMask LAYER_MASK_BattleGrid;

    /// <summary>
    /// Current top-level UI mode. TryEditFighter and RefreshNetworkInfo read it, and every SetMode
    /// method writes it.
    /// </summary>
    public static ClientGameMode Mode { get; private set; }

    /// <summary>
    /// Base reference resolution, multiplied each frame by the configured canvas scale before being
    /// given to the CanvasScaler.
    /// </summary>
    public Vector2 CanvasResolutionDefault = new Vector2(1920.0f, 1080.0f);

    public Color32 UrlColor;

    public Color32 UiTextTogglesOn;
    public Color32 UiTextTogglesOff;
    public Color32 UiForegroundTogglesOn;
    public Color32 UiForegroundTogglesOff;

    public Color32 UiButtonTextNormal;
    public Color32 UiButtonTextOff;
    public Color32 UiButtonTextMoney;

    public Color32 UiButtonForegroundRed;
    public Color32 UiButtonForegroundYellow;
    public Color32 UiButtonForegroundGreen;
    public Color32 UiButtonForegroundBlue;

    public Color32 UiStatLabelOn;
    public Color32 UiStatLabelOff;
    public Color32 UiStatLabelNegative;
    public Color32 UiStatLabelPositive;

    public Color32 UiEmptyIconColor;

    public Color32 UiDurabilityDamagedColor;
    public Color32 UiDurabilityNormalColor;

    /// <summary>
    /// Buckets chosen by GetPercentColor; each color covers percentages up to and including its
    /// number.
    /// </summary>
    public Color32 Condition10Color;
    public Color32 Condition25Color;
    public Color32 Condition40Color;
    public Color32 Condition60Color;
    public Color32 Condition75Color;
    public Color32 Condition90Color;
    public Color32 Condition100Color;

    /// <summary>
    /// Returned by GetColor(RarityType), which items, quests and non-hero, non-AI fighters also
    /// route through.
    /// </summary>
    public Color32 ItemRarity1;
    public Color32 ItemRarity2;
    public Color32 ItemRarity3;
    public Color32 ItemRarity4;
    public Color32 ItemRarity5;
    public Color32 ItemRarity6;

    public Color32 SpecialAbilityColor;

    /// <summary>
    /// Picked by GetColor(DamageType); any damage type outside its switch gets the physical color.
    /// </summary>
    public Color32 DamagePhysical;
    public Color32 DamageFire;
    public Color32 DamageFrost;
    public Color32 DamageLightning;
    public Color32 DamagePoison;
    public Color32 DamageDisease;
    public Color32 DamageHealing;
    public Color32 DamageHoly;

    public Color32 ChatTypeDungeon;
    public Color32 ChatTypeBattle;
    public Color32 ChatTypeTeam;
    public Color32 ChatTypeServer;
    public Color32 ChatTypeGuild;
    public Color32 ChatTypeMarket;
    public Color32 ChatTypePrivate;

    /// <summary>
    /// Chosen by GetColor(PitPlayer) from AI status, guild membership and the local player's friend
    /// list.
    /// </summary>
    public Color32 PlayerSelf;
    public Color32 PlayerAlly;
    public Color32 PlayerFriend;
    public Color32 PlayerWatched;
    public Color32 PlayerOther;
    public Color32 PlayerEnemy;

    public Color32 GuildSelf;
    public Color32 GuildOther;

    public Color32 DungeonTextColor;

    /// <summary>
    /// Used by GetUiColor and GetBattleColor; the team numbers are display slots, not battle team
    /// IDs.
    /// </summary>
    public Color32 FighterHero;
    public Color32 FighterFriendTeam1;
    public Color32 FighterFriendTeam2;
    public Color32 FighterFriendTeam3;
    public Color32 FighterFriendTeam4;
    public Color32 FighterEnemyTeam1;
    public Color32 FighterEnemyTeam2;
    public Color32 FighterEnemyTeam3;
    public Color32 FighterEnemyTeam4;

    /// <summary>
    /// Chosen by GetColor(PitSquad) from who owns the squad relative to the local player.
    /// </summary>
    public Color32 SquadSelfLeader;
    public Color32 SquadAlly;
    public Color32 SquadEnemyPlayer;
    public Color32 SquadEnemyNpc;

    public Color32 TargetFighterIconHeal;
    public Color32 TargetFighterIconBuff;
    public Color32 TargetFighterIconAttack;

    public TextMeshProUGUI DebugFPS;
    public TextMeshProUGUI DebugMemory;
    public TextMeshProUGUI DebugPing;

    public GameObject BadNetworkContainer;
    public TextMeshProUGUI BadNetworkText;
    /// <summary>
    /// -1 means no bad-network period is being timed; otherwise it holds the Time.time at which the
    /// warning becomes visible.
    /// </summary>
    private float _badNetworkTimeout = -1.0f;
    /// <summary>
    /// Last ping read while connected, or -1 before any reading. It is not reset on disconnect, so
    /// the warning logic keeps using the last known value.
    /// </summary>
    private int _lastPing = -1;

    public GameObject InactiveContainer;
    public TextMeshProUGUI InactiveText;

    public TextMeshProUGUI StatusBarSilversText;
    public TextMeshProUGUI StatusBarLocationText;
    public GameObject StatusBar;

    public GameObject JimmyOverlay;
    public TextMeshProUGUI JimmyStatusText;

    /// <summary>
    /// First-in, first-out queue filled by ShowBattleReportEventArgs and drained one report per
    /// frame by ShowNextBattleReport.
    /// </summary>
    private readonly List<BattleReport> _pendingBattleReports = new List<BattleReport>();

    public Canvas MyCanvas;
    private SbDebugInfo _debugInfo;

    /// <summary>
    /// Seconds left for JimmyOverlay, set by ShowJimmyEventArgs and counted down in
    /// RefreshJimmyStatus.
    /// </summary>
    private float _jimmySeconds;

    private CanvasScaler _canvasScaler;

    /// <summary>
    /// Starts true so the first Start or Update resolves a mode. It is static because the static
    /// SetUpdateGameMode writes it.
    /// </summary>
    private static bool _pendingUpdateGameMode = true;

    /// <summary>
    /// True while either a scene load or the fighter editor load is in progress. Mode switches and
    /// battle report popups wait until it turns false.
    /// </summary>
    public static bool IsLoadPending
    {
        get
        {
            if (DireSceneManager.IsLoadPending)
                return true;
            if (EditFighterHudPanel.IsLoadPending)
                return true;
            return false;
        }
    }

    /// <summary>
    /// Caches the scaler, computes layer data and wires message handlers. Battle and dungeon
    /// enter/exit events only request a mode update rather than switching directly. Incoming battle
    /// reports are queued instead of shown, so a report being read is not replaced.
    /// </summary>
    protected override void OnManagerAwake()
    {
        _canvasScaler = MyCanvas.gameObject.GetComponent<CanvasScaler>();

        LAYER_ID_Characters = LayerMask.NameToLayer(LAYER_NAME_Characters);
        LAYER_ID_DungeonNodes = LayerMask.NameToLayer(LAYER_NAME_DungeonNodes);
        LAYER_ID_BattleGrid = LayerMask.NameToLayer(LAYER_NAME_BattleGrid);
        // Example: a layer named Characters at index 8 gives 1 << 8 = 256.
        LAYER_MASK_Characters = 1 << LAYER_ID_Characters;
        LAYER_MASK_DungeonNodes = 1 << LAYER_ID_DungeonNodes;
        LAYER_MASK_BattleGrid = 1 << LAYER_ID_BattleGrid;

        MessageManager.Subscribe<BattleEnterEventArgs>(this, e => SetUpdateGameMode());
        MessageManager.Subscribe<BattleExitEventArgs>(this, e => SetUpdateGameMode());
        MessageManager.Subscribe<DungeonEnterEventArgs>(this, e => SetUpdateGameMode());
        MessageManager.Subscribe<DungeonExitEventArgs>(this, e => SetUpdateGameMode());

        MessageManager.Subscribe<ShowFighterEditorEventArgs>(this, e => TryEditFighter(e.Fighter));
        MessageManager.Subscribe<ShowFighterListEventArgs>(this, OnShowFighterListEvent);
        MessageManager.Subscribe<ShowQuestStoryEventArgs>(this, e => PanelManager.ShowPanel<StoryPanel>().Set(e.Story));
        MessageManager.Subscribe<ShowMailEventArgs>(this, e => ReadMail(e.Mail));
        // Queued rather than shown, so several reports arriving together are displayed in turn.
        MessageManager.Subscribe<ShowBattleReportEventArgs>(this, e => _pendingBattleReports.Add(e.Report));
        MessageManager.Subscribe<ShowJimmyEventArgs>(this, e => _jimmySeconds = e.Seconds);

        MessageManager.Subscribe<SearchResultNullEventArgs>(this, OnNullSearchResults);
        MessageManager.Subscribe<SearchResultFightersEventArgs>(this, OnFighterSearchResults);
        MessageManager.Subscribe<SearchResultItemsEventArgs>(this, OnItemSearchResults);

        MessageManager.Subscribe<ShowUnlockPvPPopupEventArgs>(this, e => PanelManager.ShowPanel<UnlockPvPPanel>());
    }

    /// <summary>
    /// Forces a first mode evaluation. If a load is pending the flag stays set and OnManagerUpdate
    /// retries each frame.
    /// </summary>
    protected override void OnManagerStart()
    {
        SetUpdateGameMode();
    }

    protected override void OnManagerDestroy() { }

    /// <summary>
    /// Refresh order matters: UpdateGameMode runs before UpdateStatusBar, so the status bar reads
    /// the top panel shown by a mode switch in the same frame.
    /// </summary>
    protected override void OnManagerUpdate()
    {
        var client = ClientManager.Client;

        RefreshJimmyStatus();
        RefreshNetworkInfo(client);
        RefreshDebugInfo();
        UpdateGameMode(client);
        UpdateStatusBar(client);
        RefreshInactiveInfo();

        if (Input.GetKeyDown(KeyCode.F12))
        {
            TakeScreenshot();
        }

        ShowNextBattleReport();

        // Example: scale 0.5 gives 960x540, which is accepted; scale 0.2 gives 384x216, which is
        // rejected and logged, and the previous reference resolution stays in place.
        var canvasRes = CanvasResolutionDefault * SbConfigManager.GetCanvasScale();

        if (canvasRes.x >= 400.0f && canvasRes.y >= 300.0f)
        {
            _canvasScaler.referenceResolution = canvasRes;
        }
        else
        {
            Debug.LogError($"UiManager.OnManagerUpdate: BAD CANVAS SIZE! {canvasRes}");
        }
    }

    /// <summary>
    /// Counts down only while a client manager exists and the app is not paused; in those early-out
    /// cases the overlay keeps its current visibility. At or below 0.1 seconds the overlay is
    /// hidden, so with 3 seconds set it shows for about 2.9 seconds of unpaused frames.
    /// </summary>
    private void RefreshJimmyStatus()
    {
        var mng = ClientManager.Instance;
        if (mng == null)
            return;
        if (mng.IsAppPaused)
            return;

        if (_jimmySeconds > 0.1f)
        {
            _jimmySeconds -= Time.deltaTime;
            Enable(JimmyOverlay);
            JimmyStatusText.text = $"Shhh... No tears. Only dreams now.\n\nJimmies rustled...\n\n{_jimmySeconds:0.0} Remaining";
        }
        else
        {
            Disable(JimmyOverlay);
        }
    }

    /// <summary>
    /// Shows at most one queued report per frame, and only when no load is pending and no
    /// BattleReportPanel is currently active with a report.
    /// </summary>
    private void ShowNextBattleReport()
    {
        if (IsLoadPending)
            return;

        if (_pendingBattleReports.Count <= 0)
            return;

        // Don't interrupt current battle report...
        var active = PanelManager.GetPanel<BattleReportPanel>();
        if (active != null && active.gameObject.activeSelf && active.ActiveReport != null)
            return;

        // The report is taken from the front and removed before the panel is set, keeping arrival
        // order.
        var nextReport = _pendingBattleReports[0];
        _pendingBattleReports.RemoveAt(0);

        active = PanelManager.ShowPanel<BattleReportPanel>();
        active.Set(nextReport);
    }

    /// <summary>
    /// Hides the bar when there is no client or the top panel asks for it, and blanks both texts
    /// when there is no player. The location text prefers the battle name, then the selected
    /// dungeon node, then the client's dungeon name.
    /// </summary>
    private void UpdateStatusBar(IPitClient client)
    {
        if (client == null)
        {
            Disable(StatusBar);
            return;
        }

        SbPanel topPanel = PanelManager.Instance.GetTopPanel();
        if (topPanel == null || topPanel.HideStatusBar)
        {
            Disable(StatusBar);
            return;
        }

        Enable(StatusBar);

        var player = client.MyPlayer;

        if (player == null)
        {
            StatusBarLocationText.text = string.Empty;
            StatusBarSilversText.text = string.Empty;
            return;
        }

        // "#,0" adds the current culture's group separators, for example 1234567 becomes
        // "1,234,567" in an English culture.
        StatusBarSilversText.text = player.Money.Value.ToString("#,0") + " Silvers";

        var battle = client.MyBattle;
        if (battle != null)
        {
            StatusBarLocationText.text = battle.Name;
        }
        else if (DireDungeonManager.SelectedNode != null)
        {
            var node = DireDungeonManager.SelectedNode;
            var dungeon = node.Dungeon;

            // Only levels 1 to 30 get the level label; level 12 inserts "- Level 12 Map -" between
            // the grid text and the node name, while level 0, negative levels or levels above 30
            // omit it.
            if (dungeon.Level <= 30 && dungeon.Level > 0)
            {
                StatusBarLocationText.text = $"{dungeon.Name} {node.GridDisplayText} - Level {dungeon.Level} Map - {node.Name}";
            }
            else
            {
                StatusBarLocationText.text = dungeon.Name + " " + node.GridDisplayText + " - " + node.Name;
            }
        }
        else
        {
            var dungeon = client.MyDungeon;
            StatusBarLocationText.text = dungeon == null ? string.Empty : dungeon.Name;
        }
    }

    /// <summary>
    /// Resetting the timer means the next bad reading starts a fresh 8-second wait.
    /// </summary>
    private void ClearBadNetwork()
    {
        Disable(BadNetworkContainer);
        _badNetworkTimeout = -1.0f;
    }

    /// <summary>
    /// While paused, shows the disconnect countdown as long as it is positive, then switches to the
    /// exit countdown. Both are formatted as whole numbers with "0".
    /// </summary>
    private void RefreshInactiveInfo()
    {
        var mng = ClientManager.Instance;
        if (mng == null)
            return;

        if (mng.IsAppPaused)
        {
            Enable(InactiveContainer);
            if (mng.InactiveDisconnectTime > 0)
            {
                InactiveText.text = "! INACTIVE " + mng.InactiveDisconnectTime.ToString("0") + " !";
            }
            else
            {
                InactiveText.text = "! INACTIVE EXIT " + mng.InactiveExitTime.ToString("0") + " !";
            }
        }
        else
        {
            Disable(InactiveContainer);
        }
    }

    /// <summary>
    /// Adds SbDebugInfo lazily on first call. While a load is pending it resets that component's
    /// bottleneck test and skips everything else, including the debug text update.
    /// </summary>
    private void RefreshDebugInfo()
    {
        if (_debugInfo == null)
            _debugInfo = this.gameObject.AddComponent<SbDebugInfo>();

        if (IsLoadPending)
        {
            _debugInfo.ResetBottleneckTest();
            return;
        }

        var config = SbConfigManager.GetConfig();
        var quality = config.Quality;
        // One-time automatic downgrade: the flag is set and saved with the config before the
        // settings are applied, so later frames do not trigger it again. HIGH or higher drops to
        // MID; lower levels are kept, with only shadows and camera effects turned off.
        if (!quality.BottleneckTriggered && _debugInfo.IsBottlenecked)
        {
            quality.BottleneckTriggered = true;
            quality.Shadows = false;
            quality.CameraEffects = false;
            if (quality.Value >= SbQualityLevel.HIGH)
                quality.Value = SbQualityLevel.MID;

            SbConfigManager.Save();
            SbConfigManager.ApplyQualitySettings();

            PopupManager.Show("Quality Settings Changed", "Quality settings reduced to improve performance!\n\nMore options under Settings Menu -> Graphics");
        }

        if (config.ShowDebugInfo)
        {
            Enable(DebugFPS.gameObject);
            Enable(DebugMemory.gameObject);
            Enable(DebugPing.gameObject);

            DebugFPS.text = _debugInfo.AverageFps.ToString("0") + " FPS";
            DebugMemory.text = _debugInfo.MemoryUsed + "/" + _debugInfo.MemoryTotal + " MEM";
            DebugPing.text = _lastPing.ToString() + " PING";
        }
        else
        {
            Disable(DebugFPS.gameObject);
            Disable(DebugMemory.gameObject);
            Disable(DebugPing.gameObject);
        }
    }

    /// <summary>
    /// Shows no warning in Motd mode or without a client. A ping from 0 to 2999 clears the warning
    /// at once; anything else must stay bad for 8 seconds. Example: ping 3500 first seen at
    /// Time.time 100 sets the timeout to 108, and if it is still bad at 108 the text reads "!
    /// NETWORK 3500 PING !".
    /// </summary>
    private void RefreshNetworkInfo(IPitClient client)
    {
        if (Mode == ClientGameMode.Motd || client == null)
        {
            ClearBadNetwork();
            return;
        }

        // The ping is read only while connected. A disconnected client keeps the previous value,
        // so the warning depends on that last reading.
        if (client.IsConnected)
            _lastPing = client.Net.Ping;

        if (_lastPing >= 0 && _lastPing < 3000)
        {
            ClearBadNetwork();
            return;
        }

        if (_badNetworkTimeout < 0)
        {
            _badNetworkTimeout = Time.time + 8.0f;
        }
        else if (Time.time >= _badNetworkTimeout)
        {
            Enable(BadNetworkContainer);
            // -1, the initial value before any ping reading, selects the no-network text.
            BadNetworkText.text = _lastPing <= -1 ? "! NO NETWORK !" : "! NETWORK " + _lastPing + " PING !";
        }
    }

    /// <summary>
    /// Writes a PNG named from the current time into Application.persistentDataPath.
    /// </summary>
    public static void TakeScreenshot()
    {
        string pictureFileName = "screenshot_" + TimeHelper.GetFileNameTime() + ".png";
        string pictureFilePath = System.IO.Path.Combine(Application.persistentDataPath, pictureFileName);

        Application.CaptureScreenshot(pictureFilePath);
    }

    /// <summary>
    /// Page is zero-based: page 0 or below shows "Search Empty", while page 2 shows the title "Page
    /// 3 Empty".
    /// </summary>
    private static void OnNullSearchResults(SearchResultNullEventArgs e)
    {
        if (e.Page <= 0)
            PopupManager.Show("Search Empty", "No search results to display!");
        else
            PopupManager.Show("Page " + (e.Page + 1) + " Empty", "No more search results to display!");
    }

    /// <summary>
    /// Results are wrapped in a query whose delegate returns the event's fighter collection.
    /// </summary>
    private static void OnFighterSearchResults(SearchResultFightersEventArgs e)
    {
        var list = PanelManager.ShowPanel<FighterListPanel>();
        list.SetSearchResult(e.Page, new PitFighterQuery(() => e.Fighters), null);
    }

    private static void OnItemSearchResults(SearchResultItemsEventArgs e)
    {
        var list = PanelManager.ShowPanel<ItemListPanel>();
        list.SetSearchResult(e.Page, new PitItemQuery(() => e.Items), null);
    }

    private static void OnShowFighterListEvent(ShowFighterListEventArgs e)
    {
        var panel = PanelManager.ShowPanel<FighterListPanel>();
        panel.SetFighters(string.Empty, false, new PitFighterQuery(() => e.Fighters), null);
    }

    /// <summary>
    /// Marks a mode update as pending and tries it at once. If a load is pending the attempt
    /// returns early and OnManagerUpdate retries it every frame.
    /// </summary>
    public static void SetUpdateGameMode()
    {
        _pendingUpdateGameMode = true;
        UpdateGameMode(ClientManager.Client);
    }

    /// <summary>
    /// Does nothing unless a request is pending and no load is running. It then restores
    /// temporarily hidden panels, unblocks popups and re-enables the canvas before choosing a mode.
    /// Battle wins over dungeon, dungeon over main menu, and any disconnected or missing client
    /// leads to Motd.
    /// </summary>
    private static void UpdateGameMode(IPitClient client)
    {
        if (!_pendingUpdateGameMode)
            return;

        if (IsLoadPending)
            return;

        // Cleared only after the load check, so a request made during a load is still applied once
        // the load finishes.
        _pendingUpdateGameMode = false;

        PanelManager.UnhideAllTemporaryHidden();
        PopupManager.UnblockUi();

        var cv = UiManager.Instance.MyCanvas;
        if (!cv.enabled)
            cv.enabled = true;

        if (client != null && client.IsConnected)
        {
            var battle = client.MyBattle;
            if (battle == null)
            {
                var dungeon = client.MyDungeon;
                if (dungeon != null)
                {
                    SetModeDungeon(client);
                }
                else
                {
                    SetModeMainMenu(client);
                }
            }
            else
            {
                SetModeBattle(battle);
            }
        }
        else
        {
            SetModeMotd();
        }
    }

    /// <summary>
    /// Refused while the mode is Battle or the client still has a battle. Otherwise the editor
    /// opens through SetModeEditFighter, which skips SetMode's cleanup of the previous mode.
    /// </summary>
    public static void TryEditFighter(PitFighter fighter)
    {
        if (Mode == ClientGameMode.Battle || ClientManager.Battle != null)
        {
            PopupManager.Show("Inspect Fighter Failed", "You may not inspect fighters during battle!");
        }
        else
        {
            SetModeEditFighter(fighter);
        }
    }

    /// <summary>
    /// Handles leaving the old mode: first use and EditFighter reload the dungeon scene; Battle
    /// ends the battle view and reloads; Dungeon calls DoDungeonExit only when switching to a
    /// different mode. Main and Motd need no cleanup. Only SetModeMainMenu and SetModeDungeon go
    /// through here, since the other SetMode methods assign Mode directly.
    /// </summary>
    private static void SetMode(IPitClient client, ClientGameMode newMode)
    {
        if (newMode == ClientGameMode.NULL)
            throw new System.ArgumentNullException(nameof(newMode));

        ClientGameMode oldMode = Mode;
        Mode = newMode;

        switch (oldMode)
        {
            case ClientGameMode.NULL:
                DireSceneManager.Load(DUNGEON_SCENE_NAME);
                break;
            case ClientGameMode.Battle:
                DireBattleManager.OnBattleEnd();
                DireSceneManager.Load(DUNGEON_SCENE_NAME);
                break;
            case ClientGameMode.Dungeon:
                if (newMode != ClientGameMode.Dungeon)
                    client.DoDungeonExit();
                break;
            case ClientGameMode.EditFighter:
                DireSceneManager.Load(DUNGEON_SCENE_NAME);
                break;
        }
    }

    /// <summary>
    /// Loads the scene and shows the MOTD panel only when it is not already active, so repeated
    /// evaluations while disconnected do not reload it. Every panel flagged CloseOnDisconnect is
    /// then hidden.
    /// </summary>
    private static void SetModeMotd()
    {
        Mode = ClientGameMode.Motd;

        MotdPanel motd = PanelManager.GetPanel<MotdPanel>();

        if (motd == null || !motd.gameObject.activeSelf)
        {
            DireSceneManager.Load(DUNGEON_SCENE_NAME);
            MotdPanel newMotd = PanelManager.ShowPanel<MotdPanel>();
            HideAllHuds(newMotd);
        }

        // The panels are copied into an array first, so the loop does not walk the manager's own
        // collection while it hides panels.
        SbPanel[] panels = PanelManager.Instance.GetAllPanels().ToArray();
        foreach (var panel in panels)
        {
            if (panel.CloseOnDisconnect)
                panel.Hide();
        }
    }

    private static void SetModeMainMenu(IPitClient client)
    {
        SetMode(client, ClientGameMode.Main);

        MainMenuPanel panel = PanelManager.ShowPanel<MainMenuPanel>();
        HideAllHuds(panel);
    }

    private static void SetModeDungeon(IPitClient client)
    {
        SetMode(client, ClientGameMode.Dungeon);
        DungeonHudPanel panel = PanelManager.ShowPanel<DungeonHudPanel>();
        HideAllHuds(panel);
    }

    /// <summary>
    /// No scene load happens here. Entering battle from Dungeon does not call DoDungeonExit, and
    /// leaving Battle later goes through SetMode, which ends the battle view and reloads the
    /// dungeon scene.
    /// </summary>
    private static void SetModeBattle(PitBattle battle)
    {
        Mode = ClientGameMode.Battle;

        DireBattleManager.OnBattleBegin(battle);

        BattleHudPanel panel = PanelManager.ShowPanel<BattleHudPanel>();
        HideAllHuds(panel);
    }

    /// <summary>
    /// Throws on a null fighter. All panels are hidden temporarily; UpdateGameMode restores them
    /// through UnhideAllTemporaryHidden on the next mode evaluation.
    /// </summary>
    private static void SetModeEditFighter(PitFighter fighter)
    {
        if (fighter == null)
            throw new System.ArgumentNullException(nameof(fighter));

        Mode = ClientGameMode.EditFighter;
        PanelManager.TemporaryHideAll(null);

        var editor = PanelManager.ShowPanel<EditFighterHudPanel>();
        editor.Set(fighter);
        HideAllHuds(editor);
    }

    /// <summary>
    /// Picks the first bucket the value falls under: 33 returns Condition40Color, values of 10 or
    /// less including negatives return Condition10Color, and anything above 90 returns
    /// Condition100Color.
    /// </summary>
    public static Color32 GetPercentColor(int percent0to100)
    {
        if (UiManager.Instance == null)
            return Color.white;

        if (percent0to100 <= 10)
            return UiManager.Instance.Condition10Color;

        if (percent0to100 <= 25)
            return UiManager.Instance.Condition25Color;

        if (percent0to100 <= 40)
            return UiManager.Instance.Condition40Color;

        if (percent0to100 <= 60)
            return UiManager.Instance.Condition60Color;

        if (percent0to100 <= 75)
            return UiManager.Instance.Condition75Color;

        if (percent0to100 <= 90)
            return UiManager.Instance.Condition90Color;

        return UiManager.Instance.Condition100Color;
    }

    /// <summary>
    /// Delegates to the rarity overload; there is no null check on the item itself.
    /// </summary>
    public static Color32 GetColor(PitItem value)
    {
        return GetColor(value.Rarity);
    }

    /// <summary>
    /// Rarity values outside R1 to R6 fall through to white.
    /// </summary>
    public static Color32 GetColor(RarityType value)
    {
        if (UiManager.Instance == null)
            return Color.white;

        switch (value)
        {
            case RarityType.R1:
                return UiManager.Instance.ItemRarity1;
            case RarityType.R2:
                return UiManager.Instance.ItemRarity2;
            case RarityType.R3:
                return UiManager.Instance.ItemRarity3;
            case RarityType.R4:
                return UiManager.Instance.ItemRarity4;
            case RarityType.R5:
                return UiManager.Instance.ItemRarity5;
            case RarityType.R6:
                return UiManager.Instance.ItemRarity6;
        }

        return Color.white;
    }

    public static Color32 GetColor(DamageType value)
    {
        if (UiManager.Instance == null)
            return Color.white;

        switch (value)
        {
            case DamageType.Physical:
                return UiManager.Instance.DamagePhysical;
            case DamageType.Fire:
                return UiManager.Instance.DamageFire;
            case DamageType.Frost:
                return UiManager.Instance.DamageFrost;
            case DamageType.Lightning:
                return UiManager.Instance.DamageLightning;
            case DamageType.Poison:
                return UiManager.Instance.DamagePoison;
            case DamageType.Disease:
                return UiManager.Instance.DamageDisease;
            case DamageType.Holy:
                return UiManager.Instance.DamageHoly;
            default:
                return UiManager.Instance.DamagePhysical;
        }
    }

    /// <summary>
    /// Chat types not listed get white.
    /// </summary>
    public static Color32 GetColor(ChatFilterType value)
    {
        if (UiManager.Instance == null)
            return Color.white;

        switch (value)
        {
            case ChatFilterType.Dungeon:
                return UiManager.Instance.ChatTypeDungeon;
            case ChatFilterType.Battle:
                return UiManager.Instance.ChatTypeBattle;
            case ChatFilterType.Team:
                return UiManager.Instance.ChatTypeTeam;
            case ChatFilterType.Server:
                return UiManager.Instance.ChatTypeServer;
            case ChatFilterType.Guild:
                return UiManager.Instance.ChatTypeGuild;
            case ChatFilterType.Market:
                return UiManager.Instance.ChatTypeMarket;
            case ChatFilterType.Private:
                return UiManager.Instance.ChatTypePrivate;
            default:
                return Color.white;
        }
    }

    /// <summary>
    /// Uses the NPC color when there is no local player or the squad has no player. Otherwise the
    /// order is: the local player's own squad, then a friendly squad via IsFriend, then AI-owned
    /// squads as NPC and human-owned squads as enemy players.
    /// </summary>
    public static Color32 GetColor(PitSquad value)
    {
        if (UiManager.Instance == null)
            return Color.white;

        var local = ClientManager.MyPlayer;
        if (local == null || value.Player == null)
        {
            return UiManager.Instance.SquadEnemyNpc;
        }

        if (value.Player == local)
            return UiManager.Instance.SquadSelfLeader;

        if (value.IsFriend(local))
            return UiManager.Instance.SquadAlly;

        return value.Player.IsAI
            ? UiManager.Instance.SquadEnemyNpc
            : UiManager.Instance.SquadEnemyPlayer;
    }

    /// <summary>
    /// AI players are colored as enemies before the local player is even checked. Within the same
    /// guild, friends get PlayerFriend and others PlayerAlly; outside the guild, friends get
    /// PlayerWatched and everyone else PlayerOther.
    /// </summary>
    public static Color32 GetColor(PitPlayer value)
    {
        if (UiManager.Instance == null)
            return Color.white;

        if (value == null)
            return UiManager.Instance.PlayerOther;

        if (value.IsAI)
            return UiManager.Instance.PlayerEnemy;

        var local = ClientManager.MyPlayer;
        if (local == null)
            return UiManager.Instance.PlayerOther;

        if (local == value)
            return UiManager.Instance.PlayerSelf;

        if (local.Guild != null && local.Guild == value.Guild)
        {
            if (local.Social.IsFriend(value))
                return UiManager.Instance.PlayerFriend;

            return UiManager.Instance.PlayerAlly;
        }

        return local.Social.IsFriend(value)
            ? UiManager.Instance.PlayerWatched
            : UiManager.Instance.PlayerOther;
    }

    /// <summary>
    /// Compares against the local player's guild, so a null value matches a local player who has no
    /// guild and returns GuildSelf.
    /// </summary>
    public static Color32 GetColor(PitGuild value)
    {
        if (UiManager.Instance == null)
            return Color.white;

        var myself = ClientManager.MyPlayer;

        return myself.Guild == value
            ? UiManager.Instance.GuildSelf
            : UiManager.Instance.GuildOther;
    }

    public static Color32 GetColor(PitDungeon value)
    {
        if (UiManager.Instance == null)
            return Color.white;

        return UiManager.Instance.DungeonTextColor;
    }

    /// <summary>
    /// Quests reuse the rarity colors.
    /// </summary>
    public static Color32 GetColor(PitQuest value)
    {
        if (UiManager.Instance == null)
            return Color.white;

        return GetColor(value.Rarity);
    }

    public static Color32 GetUiColor(FighterInstance value)
    {
        return GetUiColor(value.MyFighter);
    }

    /// <summary>
    /// Any AI type above NULL gets FighterEnemyTeam1, then heroes get FighterHero, and all
    /// remaining fighters use their rarity color.
    /// </summary>
    public static Color32 GetUiColor(PitFighter value)
    {
        if (UiManager.Instance == null)
            return Color.white;

        if (value.AiType > FighterAiType.NULL)
            return UiManager.Instance.FighterEnemyTeam1;

        if (value.Type == FighterType.Hero)
            return UiManager.Instance.FighterHero;

        return GetColor(value.Rarity);
    }

    public static Color32 GetBattleColor(FighterInstance value)
    {
        return GetBattleColor(value.MyFighter);
    }

    /// <summary>
    /// Returns white without a client or local player, and falls back to GetUiColor for fighters
    /// not in the current battle. Same-team fighters get FriendTeam1. In a two-team battle the
    /// opposing side always gets EnemyTeam1: with my team 0, a foe on team 1 hits case 1; with my
    /// team 1, a foe on team 0 hits the default branch.
    /// </summary>
    public static Color32 GetBattleColor(PitFighter value)
    {
        if (UiManager.Instance == null)
            return Color.white;

        var client = ClientManager.Client;
        if (client == null)
            return Color.white;

        var me = client.MyPlayer;
        if (me == null)
            return Color.white;

        var battle = client.MyBattle;
        var myInstance = battle?.Fighters.Get(value.Id);
        if (myInstance == null)
        {
            return GetUiColor(value);
        }

        int myTeamId = battle.MyTeamId;
        if (myInstance.TeamId == myTeamId)
            return UiManager.Instance.FighterFriendTeam1;

        var foePlayer = value.Player;
        // A fighter counts as an ally when its owner is the local player or shares the local
        // player's non-null guild, even when it sits on another team.
        bool isAlly = foePlayer != null && (foePlayer == me || (foePlayer.Guild != null && foePlayer.Guild == me.Guild));

        switch (myInstance.TeamId)
        {
            default:
                return isAlly

                    ? UiManager.Instance.FighterFriendTeam1
                    : myTeamId == 0
                        ? UiManager.Instance.FighterEnemyTeam2
                        : UiManager.Instance.FighterEnemyTeam1;
            case 1:
                return isAlly
                    ? UiManager.Instance.FighterFriendTeam2
                    : myTeamId == 0
                        ? UiManager.Instance.FighterEnemyTeam1
                        : UiManager.Instance.FighterEnemyTeam2;
            case 2:
                return isAlly
                    ? UiManager.Instance.FighterFriendTeam3
                    : UiManager.Instance.FighterEnemyTeam3;
            case 3:
                return isAlly
                    ? UiManager.Instance.FighterFriendTeam4
                    : UiManager.Instance.FighterEnemyTeam4;
        }
    }

    /// <summary>
    /// A null image or null text is skipped, so either part can be updated alone. An active
    /// foreground uses the red button color only when requested.
    /// </summary>
    public static void SetUiToggleButton(Image foregroundImg, TextMeshProUGUI text, bool isActive, bool useRedForActiveForeground = false)
    {
        if (UiManager.Instance == null)
            return;

        if (foregroundImg != null)
        {
            if (isActive)
            {
                foregroundImg.color = useRedForActiveForeground
                    ? UiManager.Instance.UiButtonForegroundRed
                    : UiManager.Instance.UiForegroundTogglesOn;
            }
            else
            {
                foregroundImg.color = UiManager.Instance.UiForegroundTogglesOff;
            }
        }

        if (text != null)
        {
            text.color = isActive
                ? UiManager.Instance.UiTextTogglesOn
                : UiManager.Instance.UiTextTogglesOff;
        }
    }

    /// <summary>
    /// Each Inspect overload ignores null input and opens one panel configured with Set.
    /// </summary>
    public static void Inspect(DungeonRelic relic)
    {
        if (relic == null)
            return;

        var panel = PanelManager.ShowPanel<RelicActionsPanel>();
        panel.Set(relic);
    }

    public static void Inspect(PitItem value)
    {
        if (value == null)
            return;

        var panel = PanelManager.ShowPanel<ItemInspectPanel>();
        panel.Set(value);
    }

    public static void Inspect(PitDungeon value)
    {
        if (value == null)
            return;

        var panel = PanelManager.ShowPanel<DungeonActionsPanel>();
        panel.Set(value);
    }

    public static void Inspect(DungeonNode value)
    {
        if (value == null)
            return;

        var panel = PanelManager.ShowPanel<DungeonActionsPanel>();
        panel.Set(value);
    }

    public static void Inspect(PitFighter value)
    {
        if (value == null)
            return;

        var panel = PanelManager.ShowPanel<FighterInspectPanel>();
        panel.Set(value);
    }

    public static void Inspect(UrlChatLink value)
    {
        if (value == null)
            return;

        WebBrowserPanel.Show(value.Url);
    }

    /// <summary>
    /// Dispatches on runtime type, with checks run in the listed order and the first match winning.
    /// Returns false for null or unhandled types, so callers can fall back to other handling.
    /// </summary>
    public static bool Inspect(PitObject obj)
    {
        if (obj == null)
            return false;

        if (obj is UrlChatLink)
        {
            Inspect((UrlChatLink)obj);
        }
        else if (obj is PitFighter)
        {
            Inspect((PitFighter)obj);
        }
        else if (obj is PitItem)
        {
            Inspect((PitItem)obj);
        }
        else if (obj is PitPlayer)
        {
            Inspect((PitPlayer)obj);
        }
        else if (obj is PitGuild)
        {
            Inspect((PitGuild)obj);
        }
        else if (obj is PitSquad)
        {
            Inspect((PitSquad)obj);
        }
        else if (obj is PitDungeon)
        {
            Inspect((PitDungeon)obj);
        }
        else if (obj is PitQuest)
        {
            Inspect((PitQuest)obj);
        }
        else
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Reuses the chat panel when it is active and enabled; otherwise shows it before preparing a
    /// private message.
    /// </summary>
    public static void BeginPrivateChat(PitPlayer player)
    {
        if (player == null)
            return;

        var chat = PanelManager.GetPanel<ChatPanel>();
        if (chat == null || !chat.isActiveAndEnabled)
            chat = PanelManager.ShowPanel<ChatPanel>();

        chat.Input.PreparePrivate(player);
    }

    /// <summary>
    /// URL links are opened instead of being linked, and every other object is inserted into the
    /// chat input. Any non-null object returns true.
    /// </summary>
    public static bool LinkInChat(PitObject obj)
    {
        if (obj == null)
            return false;

        var url = obj as UrlChatLink;
        if (url == null)
        {
            var chat = PanelManager.ShowPanel<ChatPanel>();
            chat.Input.LinkObject(obj);
        }
        else
        {
            Inspect(url);
        }

        return true;
    }

    public static void Inspect(PitQuest value)
    {
        if (value == null)
            return;

        var panel = PanelManager.ShowPanel<QuestInspectPanel>();
        panel.Set(value);
    }

    public static void Inspect(PitPlayer value)
    {
        if (value == null)
            return;

        var friends = PanelManager.ShowPanel<PlayerInspectPanel>();
        friends.Set(value);
    }

    public static void Inspect(PitGuild value)
    {
        if (value == null)
            return;

        var friends = PanelManager.ShowPanel<GuildActionsPanel>();
        friends.Set(value);
    }

    public static void Inspect(PitSquad value)
    {
        if (value == null)
            return;

        var friends = PanelManager.ShowPanel<SquadActionsPanel>();
        friends.Set(value);
    }

    /// <summary>
    /// Uses the object's own armory URL when it is non-empty, otherwise the configured default.
    /// </summary>
    public static void ShowArmory(PitObject value)
    {
        if (value != null && !string.IsNullOrEmpty(value.ArmoryUrl))
            WebBrowserPanel.Show(value.ArmoryUrl);
        else
            ShowArmory();
    }

    public static void ShowArmory()
    {
        WebBrowserPanel.Show(SbConfigManager.Instance.ArmoryUrl);
    }

    public static void ShowSelectSquad(PitPlayer player, System.Action<PitSquad> onSelectedCallback)
    {
        if (player == null)
            return;

        var select = PanelManager.ShowPanel<SquadListPanel>();
        select.Set(player, onSelectedCallback);
    }

    /// <summary>
    /// Accepting quits the application; the decline action is null.
    /// </summary>
    public static void PromptExitGame()
    {
        PopupManager.ShowAcceptDecline(0, "Heroes of Dire", "Log out and exit the game?", () => Application.Quit(), null);
    }

    public static void ShowMustLogin()
    {
        PopupManager.Show("Login Required", "Please log in to the game first!\n\nWrite to Contact@game-studio.example for help!");
    }

    public static void ShowDesktopOnly()
    {
        PopupManager.Show("Desktop Only", "Not supported on mobile devices!\n\nWrite to Contact@game-studio.example for help!");
    }

    public static void ShowMobileOnly()
    {
        PopupManager.Show("Mobile Only", "Not supported on desktop systems!\n\nWrite to Contact@game-studio.example for help!");
    }

    /// <summary>
    /// Shows the EULA only when the stored version differs from the current network version, and
    /// returns whether it was shown.
    /// </summary>
    public static bool TryShowEula()
    {
        var config = SbConfigManager.GetConfig();
        if (config.LastEulaVersion == PitConstants.SERVER_NETWORK_VERSION)
            return false;

        PanelManager.ShowPanel<EulaPanel>();
        return true;
    }

    /// <summary>
    /// Hides each of the five top-level HUD and menu panels that is active, except the one just
    /// shown for the new mode.
    /// </summary>
    private static void HideAllHuds(SbPanel exclude)
    {
        var battle = PanelManager.GetPanel<BattleHudPanel>();
        if (exclude != battle && battle != null && battle.gameObject.activeSelf)
            battle.Hide();

        var dungeon = PanelManager.GetPanel<DungeonHudPanel>();
        if (exclude != dungeon && dungeon != null && dungeon.gameObject.activeSelf)
            dungeon.Hide();

        var editFighter = PanelManager.GetPanel<EditFighterHudPanel>();
        if (exclude != editFighter && editFighter != null && editFighter.gameObject.activeSelf)
            editFighter.Hide();

        var motd = PanelManager.GetPanel<MotdPanel>();
        if (exclude != motd && motd != null && motd.gameObject.activeSelf)
            motd.Hide();

        var main = PanelManager.GetPanel<MainMenuPanel>();
        if (exclude != main && main != null && main.gameObject.activeSelf)
            main.Hide();
    }

    /// <summary>
    /// Ignores null mail; otherwise opens ReadMailPanel with it.
    /// </summary>
    public static void ReadMail(MailItem mail)
    {
        if (mail == null)
            return;

        var reading = PanelManager.ShowPanel<ReadMailPanel>();
        reading.Set(mail);
    }
}
