/*
 * Drives the on-screen body of one battle fighter. SetFighter binds it to a fighter exactly once
 * and builds race, armor, hair, skin, scale and weapons from it. Each frame, Update refreshes
 * changed visuals, pulses the outline, syncs guarding, maintains the highlight ring, enforces the
 * pending-event timeout and advances any position lerp. Attack, heal and haste handlers run on the
 * acting controller: they store the target's resulting health in the target's pending map, then
 * begin a PitCombatEvent whose resolve callback runs on the target and applies that health.
 * CanExecuteEvents reports whether this fighter is still busy with movement, combat animation,
 * unresolved health or a text delay.
 */
using System;
using System.Collections.Generic;
using NUtility.Shared;
using Brarator.Unity;
using ThePit.Logic;
using ThePit.Logic.Battles;
using ThePit.Logic.Events;
using ThePit.Logic.Fighters;
using ThePit.Logic.Items;
using UnityEngine;

/// <summary>
/// Controller for instance of a Fighter GameObject
/// </summary>
[DisallowMultipleComponent]
public class FighterController : SbBehaviour
{
    #region Private Constants

    /// <summary>
    /// Uniform scales picked by GetLocalScale: heroes and non-heroes each get a slightly larger
    /// scale when vanity is shown, and deity AI fighters override both.
    /// </summary>
    private readonly static Vector3 _heroVanitySize = new Vector3(1.21f, 1.21f, 1.21f);
    private readonly static Vector3 _heroSize = new Vector3(1.14f, 1.14f, 1.14f);
    private readonly static Vector3 _nonHeroVanitySize = new Vector3(1.17f, 1.17f, 1.17f);
    private readonly static Vector3 _deitySize = new Vector3(3.0f, 3.0f, 3.0f);
    
    #endregion

    #region Private Constants

    /// <summary>
    /// A non-hero without vanity keeps the prefab's own scale.
    /// </summary>
    private readonly static Vector3 _nonHeroSize = Vector3.one;

    /// <summary>
    /// Base durations in seconds for a full move lerp, despite the name; lower values finish
    /// sooner, so knockback at 0.25 is the quickest. StartMoveLerp stretches them for moves longer
    /// than three world units.
    /// </summary>
    private const float MOVED_LERP_SPEED = 1;
    private const float MOVE_FAST_LERP_SPEED = 0.75f;
    private const float CHARGE_LERP_SPEED = 0.5f;
    private const float PUSHED_LERP_SPEED = 0.5f;
    private const float KNOCKBACK_LERP_SPEED = 0.25f;

    /// <summary>
    /// Seconds after SetNextEventsTimeout before Update forces ClearPendingEvents.
    /// </summary>
    private const float TIMEOUT_TIME = 3.5f;

    /// <summary>
    /// Outline width when not glowing versus while GlowGreen or GlowRed pulses; SetOutlineColor
    /// only sends a width to the character when it differs from the cached one.
    /// </summary>
    private const float OUTLINE_WIDTH_OFF = 0.005f;
    private const float OUTLINE_WIDTH_ON = 0.035f;

    #endregion



    #region Public Finelds
    
    /// <summary>
    /// When set, CanExecuteEvents returns true regardless of movement, animation, stored health or
    /// text delay; DoWasPushedAnimation sets it so a push lerp does not hold back the following
    /// event.
    /// </summary>
    public bool DoNotDelayNextEvent;

    #endregion



    #region Private Fields
    
    /// <summary>
    /// Health results keyed by the combat event that will deliver them: filled by StorePendingEvent
    /// on the target, removed by FirePendingEvent when that event resolves, emptied by
    /// ClearPendingEvents. Any entry keeps CanExecuteEvents false.
    /// </summary>
    private readonly Dictionary<PitCombatEvent, HealthChangeEvent> _healthEvents = new Dictionary<PitCombatEvent, HealthChangeEvent>();
    /// <summary>
    /// Deadline at which Update clears pending events; float.MaxValue means no timeout is armed.
    /// </summary>
    private float _nextEventsTimeout = float.MaxValue;


    private PitCharacter _character;
    private PitCharacterAnimator _animator;
    private FighterHighlightRing _highlightRing;

    private IPitFighter _myFighter;

    private bool _isMoving;
    private float _moveLerpStartTime;
    private float _moveLerpSpeed;
    private Vector3 _moveStart;
    private Vector3 _moveEnd;
    private Quaternion _rotateStart;
    private Quaternion _rotateEnd;

    /// <summary>
    /// LastChangedId last applied by RefreshVisuals; TryRefreshVisuals rebuilds appearance whenever
    /// the fighter reports a different id.
    /// </summary>
    private int _lastFighterChangeId = int.MinValue;
    private bool _showHealthBar = true;
    private bool _showTurnList = true;

    /// <summary>
    /// Only feeds the ShowHealthBar property; the highlight ring reads _showHealthBar directly and
    /// ignores this override.
    /// </summary>
    private bool _hideHealthBarOverride;

    /// <summary>
    /// Percentage of max health shown to the UI, starting at 100. It changes only when a pending
    /// event resolves or events are cleared, so during an attack it can lag the instance's real
    /// health.
    /// </summary>
    private float _displayedHealthPercent = 100f;

    /// <summary>
    /// Set by a stored critical event or by OnKnockback; consumed by the next FirePendingEvent or
    /// ClearPendingEvents, which lerps to the current node at knockback speed.
    /// </summary>
    private bool _pendingKnockdown;
    /// <summary>
    /// Earliest time CanExecuteEvents allows the next event; reset by every floating or combat
    /// text.
    /// </summary>
    private float _nextEventTime = float.MinValue;

    /// <summary>
    /// Guard state last sent to the animator, so SetIsGuarding is only called when the instance's
    /// state changes.
    /// </summary>
    private bool _lastIsGuarding;

    /// <summary>
    /// Cached outline values so the character is only updated on change.
    /// </summary>
    private Color _lastOutlineColor = Color.black;
    private float _lastOutlineWidth;
    /// <summary>
    /// Seconds into the current half of the glow pulse (0 to 1), and whether that half fades toward
    /// the glow colour or back to black.
    /// </summary>
    private float _glowLerpProgress;
    private bool _glowLerpUp;

    /// <summary>
    /// Whether this fighter's next projectile flies in an arc; set when an attack starts and
    /// consumed by OnProjectile.
    /// </summary>
    private bool _nextProjectileIsParabola;

    #endregion



    #region Public Properties

    /// <summary>
    /// False when there is no instance, so a fighter with no instance counts as alive.
    /// </summary>
    public bool IsDead
    {
        get
        {
            var instance = MyInstance;
            return instance != null && instance.IsDead;
        }
    }

    public bool IsAlive
    {
        get
        {
            return !IsDead;
        }
    }

    /// <summary>
    /// Dereferences _myFighter, so this and every property built on it throw if read before
    /// SetFighter.
    /// </summary>
    public FighterInstance MyInstance
    {
        get
        {
            return _myFighter.MyInstance;
        }
    }

    public BattleNode MyNode
    {
        get
        {
            return _myFighter.MyInstance == null ? null : _myFighter.MyInstance.MyLoc;
        }
    }

    public Direction MyFacing
    {
        get
        {
            return _myFighter.MyInstance == null ? Direction.NULL : _myFighter.MyInstance.Facing;
        }
    }

    public IPitFighter MyFighter
    {
        get
        {
            return _myFighter;
        }
    }

    public GameObject Top
    {
        get
        {
            return _character.Top;
        }
    }

    public GameObject Bottom
    {
        get
        {
            return _character.Bottom;
        }
    }

    public GameObject Center
    {
        get
        {
            return _character.Center;
        }
    }

    public GameObject MP_HeadTop
    {
        get
        {
            return _character.MP_HeadTop;
        }
    }

    public GameObject MP_LeftShoulder
    {
        get
        {
            return _character.MP_LeftShoulder;
        }
    }

    public GameObject MP_RightShoulder
    {
        get
        {
            return _character.MP_RightShoulder;
        }
    }

    public GameObject MP_RightHand
    {
        get
        {
            return _character.MP_RightHand;
        }
    }

    public GameObject MP_LeftHand
    {
        get
        {
            return _character.MP_LeftHand;
        }
    }

    public GameObject MP_Shield
    {
        get
        {
            return _character.MP_Shield;
        }
    }

    /// <summary>
    /// Backed by the character's left hip holster mount point.
    /// </summary>
    public GameObject MP_BeltHolster
    {
        get
        {
            return _character.MP_LeftHipHolster;
        }
    }

    public GameObject MP_BackHolster
    {
        get
        {
            return _character.MP_BackHolster;
        }
    }

    public GameObject MP_PortraitLookAt
    {
        get
        {
            return _character.MP_PortraitLookAt;
        }
    }

    public FighterHighlightRing HighlightRing
    {
        get
        {
            return _highlightRing;
        }
    }

    /// <summary>
    /// False once a resolved health result was lethal, when pending events are cleared outside
    /// active combat, or while the override is on.
    /// </summary>
    public bool ShowHealthBar
    {
        get
        {
            return _showHealthBar && !_hideHealthBarOverride;
        }
    }

    public bool ShowTurnList
    {
        get
        {
            return _showTurnList;
        }
    }

    public float DisplayedHealthPercent
    {
        get
        {
            return _displayedHealthPercent;
        }
    }

    /// <summary>
    /// True when there is nothing to animate: no instance, animator or character. Reading
    /// MyInstance first means this still throws before SetFighter.
    /// </summary>
    public bool SkipEvents
    {
        get
        {
            return MyInstance == null || _animator == null || _character == null;
        }
    }

    /// <summary>
    /// DoNotDelayNextEvent short-circuits before _animator is touched. Otherwise all conditions
    /// must hold; e.g. text shown at time 10 with the default eventTime of 1 keeps this false until
    /// time 11 even when idle.
    /// </summary>
    public bool CanExecuteEvents
    {
        get
        {
            if (DoNotDelayNextEvent) return true;

            return !_isMoving && !_animator.IsInCombat && _healthEvents.Count == 0 && Time.time >= _nextEventTime;
        }
    }

    /// <summary>
    /// Drive the pulsing outline in Update; green is used when both flags are set.
    /// </summary>
    public bool GlowGreen
    {
        get; set;
    }

    public bool GlowRed
    {
        get; set;
    }

    /// <summary>
    /// Set from outside; ClearUiStates resets both sprites but leaves their colours.
    /// </summary>
    public Sprite TargetWithWeapon1Sprite
    {
        get; set;
    }

    public Color32 TargetWithWeapon1Color
    {
        get; set;
    }

    public Sprite TargetWithWeapon2Sprite
    {
        get; set;
    }

    public Color32 TargetWithWeapon2Color
    {
        get; set;
    }
    
    #endregion



    #region Initialization
    /// <summary>
    /// Caches the character on this object and the animator on this object or a child, throwing at
    /// once if either is missing; SetFighter and RefreshVisuals repeat these checks.
    /// </summary>
    private void Awake()
    {
        _character = GetComponent<PitCharacter>();
        _animator = GetComponentInChildren<PitCharacterAnimator>();
        
        if (_character == null)
        {
            throw new NullReferenceException("FighterController.Awake: No character component");
        }

        if (_animator == null)
        {
            throw new NullReferenceException("FighterController.Awake: No animator component");
        }
    }

    public void ClearUiStates()
    {
        GlowGreen = false;
        GlowRed = false;
        TargetWithWeapon1Sprite = null;
        TargetWithWeapon2Sprite = null;
    }

    private void OnDestroy()
    {
        Debug.Log("Destroying " + name);
    }
    #endregion


    #region Update
    /// <summary>
    /// Refreshes visuals before the battle check, so appearance changes apply even with no battle.
    /// Any missing fighter, battle or instance turns the outline off and skips the rest of the
    /// frame.
    /// </summary>
    private void Update()
    {
        if (_myFighter == null)
        {
            SetOutlineColor(Color.black, OUTLINE_WIDTH_OFF);
            return;
        }

        TryRefreshVisuals();


        var battle = ClientManager.Battle;
        if (battle == null)
        {
            SetOutlineColor(Color.black, OUTLINE_WIDTH_OFF);
            return;
        }

        var myInstance = MyInstance;
        if (myInstance == null)
        {
            SetOutlineColor(Color.black, OUTLINE_WIDTH_OFF);
            return;
        }

        // Each half-cycle lasts one second: progress runs 0 to 1, then flips direction, giving a
        // black-to-colour-to-black pulse with a two-second period. Progress is kept, not reset,
        // when glowing stops.
        if (GlowGreen || GlowRed)
        {
            _glowLerpProgress += Time.deltaTime;
            if (_glowLerpProgress >= 1)
            {
                _glowLerpProgress = 0;
                _glowLerpUp = !_glowLerpUp;
            }

            if (_glowLerpUp)
            {
                SetOutlineColor(Color.Lerp(Color.black, GlowGreen ? Color.green : Color.red, _glowLerpProgress), OUTLINE_WIDTH_ON);
            }
            else
            {
                SetOutlineColor(Color.Lerp(GlowGreen ? Color.green : Color.red, Color.black, _glowLerpProgress), OUTLINE_WIDTH_ON);
            }
        }
        else
        {
            SetOutlineColor(Color.black, OUTLINE_WIDTH_OFF);
        }
        
        if (_lastIsGuarding != myInstance.IsGuarding)
        {
            _lastIsGuarding = myInstance.IsGuarding;
            _animator.SetIsGuarding(_lastIsGuarding);
        }

        UpdateHighlightRing(battle, myInstance);

        // Recovery path when resolve callbacks never arrive within TIMEOUT_TIME.
        if (Time.time >= _nextEventsTimeout)
        {
            ClearPendingEvents(myInstance);
        }

        UpdateLerp();
    }

    /// <summary>
    /// Advances the running move, then makes nearby idle fighters dodge out of this fighter's path.
    /// Does nothing while not moving.
    /// </summary>
    private void UpdateLerp()
    {
        if (!_isMoving)
        {
            return;
        }

        // Lerp the position and rotation with the time
        var lerp = (Time.time - _moveLerpStartTime) / _moveLerpSpeed;
        // lerp is the elapsed fraction of _moveLerpSpeed seconds: with a duration of 0.5, 0.25 s
        // after the start it is 0.5. At 1 or above the move snaps exactly to its end, tells the
        // animator it ended and stops.
        if (lerp >= 1)
        {
            _animator.DoMoveEnded();
            _isMoving = false;
            transform.position = _moveEnd;
            transform.rotation = _rotateEnd;
        }
        else
        {
            transform.position = Vector3.Lerp(_moveStart, _moveEnd, lerp);
            transform.rotation = Quaternion.Lerp(_rotateStart, _rotateEnd, lerp);
        }

        // Also runs on the frame the move ends, because _isMoving was checked before the end was
        // reached.
        var allFighterControllers = DireBattleManager.GetAllFighterControllers();
        foreach (var fighterController in allFighterControllers)
        {
            if (fighterController == null || fighterController == this)
            {
                continue;
            }


            var distance = Vector3.Distance(transform.position, fighterController.transform.position);
            // Only fighters closer than 1.5 world units react, and only if their own
            // CanExecuteEvents says they are idle.
            if (distance >= 1.5f)
            {
                continue;
            }


            if (!fighterController.CanExecuteEvents)
            {
                continue;
            }


            var myNode = MyNode;
            var theirNode = fighterController.MyNode;

            // Without two distinct nodes there is no direction to judge, so the neighbour just
            // steps back.
            if (myNode == null || theirNode == null || myNode == theirNode)
            {
                fighterController._animator.DoDodgeBack();
                continue;
            }

            var quadDirection = theirNode.GetQuadDirection(myNode);
            var theirFacing = fighterController.MyFacing;
            if (quadDirection == Direction.NULL || theirFacing == Direction.NULL)
            {
                fighterController._animator.DoDodgeBack();
                continue;
            }

            // If this fighter lies straight ahead of or behind the other one's facing, the other
            // sidesteps left or right at random; from either side it steps back.
            var reverseFacing = theirFacing.Inverse();

            if (quadDirection == theirFacing || quadDirection == reverseFacing)
            {
                if (RNG.Coin())
                {
                    fighterController._animator.DoDodgeLeft();
                }
                else
                {
                    fighterController._animator.DoDodgeRight();
                }
            }
            else
            {
                fighterController._animator.DoDodgeBack();
            }
        }
    }

    /// <summary>
    /// Width and colour are cached separately, so a colour-only change does not resend the width.
    /// </summary>
    private void SetOutlineColor(Color color, float outlineWidth)
    {
        if (!NFloat.NearEquals(outlineWidth, _lastOutlineWidth))
        {
            _lastOutlineWidth = outlineWidth;
            _character.SetOutlineWidth(outlineWidth);
        }

        if (_lastOutlineColor == color) return;

        _lastOutlineColor = color;
        _character.SetOutlineColor(color);
    }

    public void SetOverrideHideHealthBar(bool value)
    {
        _hideHealthBarOverride = value;
    }

    /// <summary>
    /// Skipped silently if the character component is missing.
    /// </summary>
    public void DestroyUnusedMaterials()
    {
        if (null == _character) return;
        _character.DestroyUnusedArmorMaterials();
        _character.DestroyUnusedSkinMaterials();
    }

    public void DoTaunt()
    {
        _animator.DoTaunt();
    }

    /// <summary>
    /// Creates the ring lazily on the first frame the fighter is alive, using the friend prefab
    /// when its team matches battle.MyTeamId and the enemy prefab otherwise; a fighter already dead
    /// by then gets no ring. Afterwards the ring follows _showHealthBar and marks whose turn it is.
    /// </summary>
    private void UpdateHighlightRing(PitBattle battle, FighterInstance myInstance)
    {
        if (_highlightRing == null)
        {
            if (myInstance.IsDead)
            {
                return;
            }

            var isMyTeam = myInstance.TeamId == battle.MyTeamId;
            var effectPrefabs = DireEffectsPrefabManager.Instance;
            var prefab = isMyTeam ? effectPrefabs.FriendHighlightRing : effectPrefabs.EnemyHighlightRing;

            _highlightRing = Instantiate(prefab);
            // Parented without keeping world position and then zeroed locally, so it sits at the
            // fighter's origin and inherits its scale.
            _highlightRing.transform.SetParent(transform, false);
            _highlightRing.gameObject.SetLayerAndChildLayers(UiManager.LAYER_ID_Characters);
            _highlightRing.transform.localPosition = Vector3.zero;
        }

        if (_showHealthBar)
        {
            var isMyTurn = battle.ActiveFighter == myInstance;

            _highlightRing.Enable();
            _highlightRing.SetIsMyTurn(isMyTurn);
        }
        else
        {
            _highlightRing.Disable();
        }
    }
    #endregion



    #region Life cycle
    /// <summary>
    /// One-shot binding: repeats the component checks, rejects null and throws on a second call, so
    /// a controller never switches fighters. Then names the GameObject after the fighter, builds
    /// appearance, mounts weapons and applies the character layer to the object and its children
    /// after the weapons are mounted.
    /// </summary>
    public void SetFighter(IPitFighter fighter)
    {
        if (_character == null)
        {
            throw new NullReferenceException("FighterController.SetFighter: No character component");
        }

        if (_animator == null)
        {
            throw new NullReferenceException("FighterController.SetFighter: No animator component");
        }

        if (fighter == null)
        {
            throw new ArgumentNullException("fighter");
        }

        if (_myFighter != null)
        {
            throw new Exception("Fighter is already set. Cannot re-use this component. Create a new FighterController.");
        }

        _myFighter = fighter;

        name = fighter.Name;
        RefreshVisuals();
        MountWeapons(fighter.MainHand, fighter.Offhand);
        gameObject.SetLayerAndChildLayers(UiManager.LAYER_ID_Characters);

        // A fighter already dead at binding falls without the critical variant.
        if (IsDead)
        {
            DoDeathFallBackward(false);
        }
    }

    public void DoDeathFallBackward(bool isCritical)
    {
        _animator.DoDeathFallBackward(isCritical);
    }

    private void TryRefreshVisuals()
    {
        if (_lastFighterChangeId != _myFighter.LastChangedId)
        {
            RefreshVisuals();
        }
    }

    /// <summary>
    /// Besides appearance it clears pending events, which resyncs health display from the instance
    /// and can fire a pending knockdown. Missing armor is shown at rarity R1.
    /// </summary>
    private void RefreshVisuals()
    {
        if (_character == null)
        {
            throw new NullReferenceException("FighterController.RefreshVisuals: No character component");
        }

        if (_animator == null)
        {
            throw new NullReferenceException("FighterController.RefreshVisuals: No animator component");
        }

        if (_myFighter == null)
        {
            throw new NullReferenceException("FighterController.RefreshVisuals: MyFighter is NULL");
        }

        Debug.Log("Refreshing visuals for " + _myFighter.Name);
        _lastFighterChangeId = _myFighter.LastChangedId;

        _character.SetRace(_myFighter.Race, _myFighter.ShowVanity);
        _character.SetArmor(_myFighter.Armor == null ? RarityType.R1 : _myFighter.Armor.Rarity);
        _character.SetHair(_myFighter.ShowHelm, _myFighter.HairType, _myFighter.HairColor);
        _character.SetSkin(_myFighter.SkinColor);

        transform.localScale = GetLocalScale(_myFighter);

        ClearPendingEvents(MyInstance);
    }
    #endregion



    #region Event Visuals
    /// <summary>
    /// Runs on the healer. Shows the roll above this fighter, picks the mounted weapon matching the
    /// event's weapon, arcs the projectile when a blocked node lies on the straight line to the
    /// target, and stores the target's resulting health before Begin so the resolve callback can
    /// find it.
    /// </summary>
    public void OnHealedTarget(FighterHealedTargetEventArgs e, FighterController target)
    {
        // FinalRoll is formatted with no decimals: 87.6 shows as 88% HEAL.
        var floatText = e.FinalRoll.ToString("0") + "% HEAL";
        ShowFloatingText(floatText, e.ActionTime, Color.white, false);
        DireCameraManager.SetBattleModeFocus(Top, Top);

        var weapon = GetCharacterWeapon(e.Weapon);
        _nextProjectileIsParabola = GetIsBlockBetweenFighters(MyInstance, target.MyInstance);

        var combatEvent = new PitCombatEvent(_animator, target._animator, weapon, e.IsCritical, false, OnProjectile, target.OnResolveWasHealed, e);
        target.StorePendingEvent(combatEvent, e.TargetHealth, e.IsCritical);
        combatEvent.Begin();
    }

    /// <summary>
    /// Runs on the target when the heal lands: applies the stored health, plays the reaction,
    /// clears DelayPrint on the event args and shows the healed amount at the body centre.
    /// </summary>
    private void OnResolveWasHealed(PitCombatEvent ce, object state)
    {
        FirePendingEvent(ce);
        _animator.DoWasHealed();
        
        var e = (FighterHealedTargetEventArgs)state;
        e.DelayPrint = false;
        
        ShowCombatText(e.Damage + " HEALED", 0, Color.green, e.IsCritical);
        DireCameraManager.SetBattleModeFocus(Top, Top, false, true);
    }

    /// <summary>
    /// Same sequence as OnHealedTarget, resolving through OnResolveWasHasted on the target.
    /// </summary>
    public void OnHastedTarget(FighterHastedTargetEventArgs e, FighterController target)
    {
        var floatText = e.FinalRoll.ToString("0") + "% HASTE";
        ShowFloatingText(floatText, e.ActionTime, Color.white, false);
        DireCameraManager.SetBattleModeFocus(Top, Top);

        var weapon = GetCharacterWeapon(e.Weapon);
        _nextProjectileIsParabola = GetIsBlockBetweenFighters(MyInstance, target.MyInstance);

        var combatEvent = new PitCombatEvent(_animator, target._animator, weapon, e.IsCritical, false, OnProjectile, target.OnResolveWasHasted, e);
        target.StorePendingEvent(combatEvent, e.TargetHealth, e.IsCritical);
        combatEvent.Begin();
    }

    private void OnResolveWasHasted(PitCombatEvent ce, object state)
    {
        FirePendingEvent(ce);
        _animator.DoWasHasted();

        var e = (FighterHastedTargetEventArgs)state;
        e.DelayPrint = false;

        var text = e.Haste + " HASTE";
        var hasteColor = SbManager<UiManager>.Instance.SpecialAbilityColor;
        // Haste is passed negated as the combat text's action time: a Haste of 2 displays with an
        // action time of -2.
        ShowCombatText(text, -e.Haste, hasteColor, e.IsCritical);
        DireCameraManager.SetBattleModeFocus(Top, Top, false, true);
    }

    /// <summary>
    /// Label priority is counter-attack, then graze, then critical, so a critical counter-attack
    /// reads COUNTER-ATTACK. Damage of zero or less sets the same combat-event flag that misses
    /// pass as true.
    /// </summary>
    public void OnDamagedTarget(FighterDamagedTargetEventArgs e, FighterController target)
    {
        string floatText;
        if (e.IsCounterAttack)
        {
            floatText = e.FinalRoll.ToString("0") + "% COUNTER-ATTACK";
        }
        else if (e.IsGraze)
        {
            floatText = e.FinalRoll.ToString("0") + "% GRAZE";
        }
        else if (e.IsCritical)
        {
            floatText = e.FinalRoll.ToString("0") + "% CRITICAL";
        }
        else
        {
            floatText = e.FinalRoll.ToString("0") + "% ATTACK";
        }

        ShowFloatingText(floatText, e.ActionTime, Color.white, false);
        DireCameraManager.SetBattleModeFocus(Top, Top);

        var weapon = GetCharacterWeapon(e.Weapon);
        _nextProjectileIsParabola = GetIsBlockBetweenFighters(MyInstance, target.MyInstance);

        var combatEvent = new PitCombatEvent(_animator, target._animator, weapon, e.IsCritical, e.Damage <= 0, OnProjectile, target.OnResolveWasDamaged, e);
        target.StorePendingEvent(combatEvent, e.TargetHealth, e.IsCritical);
        combatEvent.Begin();
    }

    /// <summary>
    /// Runs on the target. IsDead reads the instance, not the stored health. The strong critical
    /// reaction plays for a critical on a survivor, or on a kill only when FinalRoll is at least
    /// 110; a critical kill with roll 95 gets the normal one. The text is the damage plus the
    /// weapon enchant's damage label, with StunDuration as action time.
    /// </summary>
    private void OnResolveWasDamaged(PitCombatEvent ce, object state)
    {
        FirePendingEvent(ce);

        var e = (FighterDamagedTargetEventArgs)state;
        e.DelayPrint = false;

        var attacker = e.Fighter.Instance;

        var playSuperMan = e.IsCritical && (!IsDead || e.FinalRoll >= 110);
        DoWasHitAnimation(attacker, playSuperMan, IsDead);

        var dmgType = e.Weapon.Enchant.GetDamage();
        var text = e.Damage + " " + dmgType;
        ShowCombatText(text, e.StunDuration, Color.red, e.IsCritical);
        DireCameraManager.SetBattleModeFocus(Top, Top, false, true);
    }

    /// <summary>
    /// Facing logic and lerp live in DoWasPushedAnimation; a null attacker is handled there.
    /// </summary>
    public void OnWasPushed(FighterPushedEventArgs e)
    {
        DoWasPushedAnimation(e.Attacker.Instance);
    }

    public void OnPushedOther(FighterPushedEventArgs e)
    {
        _animator.DoPushedOther();
    }

    /// <summary>
    /// Picks anger or desperation at random, then snaps straight to the logical node, cancelling
    /// any lerp.
    /// </summary>
    public void OnWasTaunted(FighterTauntedEventArgs e)
    {
        if (RNG.R.NextBool())
        {
            _animator.DoTauntAnger();
        }
        else
        {
            _animator.DoTauntDesperation();
        }

        SnapToLocation();
        ShowFloatingText("TAUNTED", e.TargetDisplayActionTime, Color.red, false);
        DireCameraManager.SetBattleModeFocus(Top, Top);
    }

    public void OnTauntedOther(FighterTauntedEventArgs e)
    {
        var color = SbManager<UiManager>.Instance.SpecialAbilityColor;
        ShowFloatingText("TAUNT", e.AttackerDisplayActionTime, color, false);

        _animator.DoTauntPoint();
    }

    /// <summary>
    /// Only flags the knockdown; the lerp runs when the next pending event fires or events are
    /// cleared.
    /// </summary>
    public void OnKnockback(FighterKnockbackEventArgs e)
    {
        _pendingKnockdown = true;
    }

    /// <summary>
    /// Each call pushes the deadline to 3.5 s from now.
    /// </summary>
    public void SetNextEventsTimeout()
    {
        _nextEventsTimeout = Time.time + TIMEOUT_TIME;
    }

    public void OnMyTurnBegins()
    {
        // End the knockdown animation
        _animator.SetKnockedDown(false, false, false);
    }

    /// <summary>
    /// Lerps to wherever the instance now stands, at knockback speed.
    /// </summary>
    private void FireKnockdown()
    {
        _pendingKnockdown = false;
        StartMoveLerp(KNOCKBACK_LERP_SPEED);
    }

    /// <summary>
    /// Runs on the target before its combat event begins. Any critical queues a knockdown, heals
    /// and hastes included. Health becomes an alive flag and percentage at store time; storing
    /// again for the same event replaces the entry. Without an instance nothing is stored and no
    /// knockdown is queued.
    /// </summary>
    private void StorePendingEvent(PitCombatEvent ce, int health, bool isCritical)
    {
        var instance = MyInstance;
        if (instance == null)
        {
            return;
        }

        if (isCritical)
        {
            _pendingKnockdown = true;
        }

        var evt = new HealthChangeEvent(health, instance.MaxHealth);
        _healthEvents[ce] = evt;
    }

    /// <summary>
    /// The knockdown fires even when this event has no stored health, as with misses, so a
    /// knockdown flagged by OnKnockback plays on whichever event resolves next.
    /// </summary>
    private void FirePendingEvent(PitCombatEvent ce)
    {
        if (_pendingKnockdown)
        {
            FireKnockdown();
        }

        HealthChangeEvent evt;
        if (!_healthEvents.TryGetValue(ce, out evt))
        {
            return;
        }

        _healthEvents.Remove(ce);

        // A lethal result hides the health bar and turn list until they are resynced.
        _showHealthBar = evt.IsAlive;
        _showTurnList = _showHealthBar;
        _displayedHealthPercent = evt.HealthPercent;
    }

    /// <summary>
    /// Resyncs displayed state with the instance after a timeout, a rest or a visuals refresh. If
    /// the animator still had an attack to end, it is ended and the timeout rearmed, keeping stored
    /// health for the next pass; otherwise the timeout is disarmed and stored health and the
    /// animator's active-event count are reset.
    /// </summary>
    private void ClearPendingEvents(FighterInstance myInstance)
    {
        // HACK lol
        if (_animator.TryEndLastAttack())
        {
            SetNextEventsTimeout();
            Debug.LogError("FighterController.ClearPendingEvents() -- ENDED LAST ATTACK! THIS IS BAD!");
        }
        else
        {
            _nextEventsTimeout = float.MaxValue;

            _animator.ActiveCombatEvents = 0;
            _healthEvents.Clear();
        }

        // Bar and turn list show only while the instance reports combat active.
        _showHealthBar = myInstance != null && myInstance.IsCombatActive;
        _showTurnList = _showHealthBar;
        // Taken straight from the instance: 30 of 120 health shows 25. No instance shows 0.
        _displayedHealthPercent = myInstance == null ? 0 : myInstance.Health * 100f / myInstance.MaxHealth;

        if (_pendingKnockdown)
        {
            FireKnockdown();
        }
    }

    /// <summary>
    /// Half-second delay instead of the default one second, so the next event follows sooner.
    /// </summary>
    public void OnWaits(FighterWaitsEventArgs e)
    {
        ShowFloatingText("WAIT", e.ActionTime, Color.white, false, 0.5f);
        DireCameraManager.SetBattleModeFocus(Top, Top);
    }

    public void OnGuards(FighterGuardsEventArgs e)
    {
        ShowFloatingText("GUARD", e.ActionTime, Color.white, false, 0.5f);
        DireCameraManager.SetBattleModeFocus(Top, Top);
    }

    /// <summary>
    /// Healing text appears only when something was healed. No combat event carries a rest's
    /// health, so the display is resynced from the instance directly.
    /// </summary>
    public void OnRests(FighterRestsEventArgs e)
    {
        ShowFloatingText("REST", e.ActionTime, Color.white, false, 0.5f);
        DireCameraManager.SetBattleModeFocus(Top, Top);

        if (e.Healed > 0)
        {
            _animator.DoWasHealed();
            ShowCombatText(e.Healed + " HEALED", 0, Color.green, false, 0.5f);
        }
        ClearPendingEvents(MyInstance);
    }

    /// <summary>
    /// An attack with no target: no projectile or resolve callback and no stored health, and the
    /// projectile flag is cleared.
    /// </summary>
    public void OnAttackMissed(FighterAttackMissedEventArgs e)
    {
        ShowFloatingText("MISS", e.ActionTime, Color.yellow, false);

        var weapon = GetCharacterWeapon(e.Weapon);
        _nextProjectileIsParabola = false;

        var combatEvent = new PitCombatEvent(_animator, null, weapon, false, true, null, null, e);
        combatEvent.Begin();
    }

    /// <summary>
    /// Nothing is stored for the target, so resolving only fires a knockdown already pending there.
    /// </summary>
    public void OnMissedTarget(FighterMissedTargetEventArgs e, FighterController target)
    {
        string floatText;
        floatText = e.FinalRoll.ToString("0") + (e.IsCounterAttack ? "% COUNTER-ATTACK" : "% ATTACK");

        ShowFloatingText(floatText, e.ActionTime, Color.yellow, false);
        DireCameraManager.SetBattleModeFocus(Top, Top);

        var weapon = GetCharacterWeapon(e.Weapon);
        _nextProjectileIsParabola = GetIsBlockBetweenFighters(MyInstance, target.MyInstance);

        var combatEvent = new PitCombatEvent(_animator, target._animator, weapon, e.IsCritical, true, OnProjectile, target.OnResolveWasMissed, e);
        combatEvent.Begin();
    }

    /// <summary>
    /// Label order: NO EFFECT for a friend, then RESIST for magic-stat weapons, then DEFLECT for
    /// ranged, else MISS; a friendly magic miss therefore shows NO EFFECT.
    /// </summary>
    private void OnResolveWasMissed(PitCombatEvent ce, object state)
    {
        FirePendingEvent(ce);

        var e = (FighterMissedTargetEventArgs)state;
        e.DelayPrint = false;

        var myInstance = MyInstance;
        var attacker = e.Fighter.Instance;
        var weapon = e.Weapon;

        DoEvasionAnimation(attacker, myInstance);

        if (myInstance.IsFriend(attacker))
        {
            ShowCombatText("NO EFFECT", 0, Color.yellow, false);
        }
        else if (weapon.UsesMagicStat)
        {
            ShowCombatText("RESIST", 0, Color.yellow, false);
        }
        else if (weapon.IsRanged)
        {
            ShowCombatText("DEFLECT", 0, Color.yellow, false);
        }
        else
        {
            ShowCombatText("MISS", 0, Color.yellow, false);
        }

        DireCameraManager.SetBattleModeFocus(Top, Top, false, true);
    }
    
    /// <summary>
    /// Empty text still shows the action time and sets the one-second event delay.
    /// </summary>
    public void OnMoved(FighterMovedEventArgs e)
    {
        ShowFloatingText(string.Empty, e.ActionTime, Color.white, false);
        DoMoveAnimation(e.Action);
        DireCameraManager.SetBattleModeFocus(Top, Top);
    }

    /// <summary>
    /// Matches by item id, main hand first, so an id equal to both slots resolves to the main hand.
    /// Null, or a weapon in neither slot, gives null.
    /// </summary>
    public PitCharacterWeapon GetCharacterWeapon(WeaponItem weapon)
    {
        if (weapon == null)
        {
            return null;
        }

        if (_myFighter.MainHand != null && _myFighter.MainHand.Id == weapon.Id)
        {
            return _animator.MainHandWeapon;
        }
        else if (_myFighter.Offhand != null && _myFighter.Offhand.Id == weapon.Id)
        {
            return _animator.OffhandWeapon;
        }

        return null;
    }

    /// <summary>
    /// Blink and shadow step snap straight to the node with a special-ability label; a normal dash
    /// animates like a move and shows text only for a positive ActionTime, so a zero-time dash sets
    /// no event delay.
    /// </summary>
    public void OnDashed(FighterDashEventArgs e)
    {
        DireCameraManager.SetBattleModeFocus(Top, Top);
        if (e.IsBlink)
        {
            _animator.DoTauntBlink();
            SnapToLocation();
            var color = SbManager<UiManager>.Instance.SpecialAbilityColor;
            ShowFloatingText("BLINK", e.ActionTime, color, false);
        }
        else if (e.IsShadowStep)
        {
            _animator.DoTauntShadowStep();
            SnapToLocation();
            var color = SbManager<UiManager>.Instance.SpecialAbilityColor;
            ShowFloatingText("SHADOW STEP", e.ActionTime, color, false);
        }
        else
        {
            if (e.ActionTime > 0)
            {
                ShowFloatingText(string.Empty, e.ActionTime, Color.white, false);
            }
            DoMoveAnimation(e.Action);
        }
    }


    /// <summary>
    /// No attacker means a front hit. Same facing picks the back reaction, opposite facing the
    /// front, and any other pair a coin flip.
    /// </summary>
    private void DoWasHitAnimation(FighterInstance attacker, bool isCritical, bool isDead)
    {
        if (attacker == null)
        {
            _animator.DoWasHitFromFront(isCritical, isDead);
            return;
        }

        var f1 = MyInstance.Facing;
        var f2 = attacker.Facing;

        if (f1 == f2)
        {
            _animator.DoWasHitFromBack(isCritical, isDead);
        }
        else if (f1.Inverse() == f2)
        {
            _animator.DoWasHitFromFront(isCritical, isDead);
        }
        else if (RNG.Coin())
        {
            _animator.DoWasHitFromFront(isCritical, isDead);
        }
        else
        {
            _animator.DoWasHitFromBack(isCritical, isDead);
        }
    }

    /// <summary>
    /// Sets DoNotDelayNextEvent and starts the lerp toward the instance's node before choosing the
    /// animation. Same facing pushes forward, opposite facing backward, otherwise at random; a null
    /// attacker pushes backward.
    /// </summary>
    private void DoWasPushedAnimation(FighterInstance attacker)
    {
        DoNotDelayNextEvent = true;
        StartMoveLerp(PUSHED_LERP_SPEED);

        if (attacker == null)
        {
            _animator.DoWasPushedBackward(PUSHED_LERP_SPEED);
            return;
        }

        var f1 = MyInstance.Facing;
        var f2 = attacker.Facing;

        if (f1 == f2)
        {
            _animator.DoWasPushedForward(PUSHED_LERP_SPEED);
        }
        else if (f1.Inverse() == f2)
        {
            _animator.DoWasPushedBackward(PUSHED_LERP_SPEED);
        }
        else if (RNG.Coin())
        {
            _animator.DoWasPushedForward(PUSHED_LERP_SPEED);
        }
        else
        {
            _animator.DoWasPushedBackward(PUSHED_LERP_SPEED);
        }
    }

    /// <summary>
    /// A shield, or missing or shared nodes, always blocks. With the same facing it sidesteps at
    /// random. Otherwise half the time it parries or steps back; in the other half an attacker on
    /// the quad-left of this fighter's facing gives a dodge right, and any other direction a dodge
    /// left.
    /// </summary>
    private void DoEvasionAnimation(FighterInstance attacker, FighterInstance myInstance)
    {
        var attackerNode = attacker == null ? null : attacker.MyLoc;
        var myNode = myInstance == null ? null : myInstance.MyLoc;

        if (_animator.HasShield || attackerNode == null || myNode == null || attackerNode == myNode)
        {
            _animator.DoBlock();
            return;
        }

        var attackerFacing = attacker.Facing;
        var myFacing = myInstance.Facing;

        if (attackerFacing == myFacing)
        {
            if (RNG.Coin())
            {
                _animator.DoDodgeLeft();
            }
            else
            {
                _animator.DoDodgeRight();
            }
        }
        else if (RNG.Coin())
        {
            if (RNG.Coin())
            {
                _animator.DoParry();
            }
            else
            {
                _animator.DoDodgeBack();
            }
        }
        else
        {
            var attackerDirection = myNode.GetQuadDirection(attackerNode);
            if (myFacing.QuadLeft() == attackerDirection)
            {
                _animator.DoDodgeRight();
            }
            else
            {
                _animator.DoDodgeLeft();
            }
        }
    }


    /// <summary>
    /// Durations: dash 0.5 s, evade 0.75 s, others 1 s. The lerp heads for the instance's current
    /// node and facing, so it only shows motion once the instance already holds the new location.
    /// </summary>
    private void DoMoveAnimation(FighterAction action)
    {
        if (action.IsMovement())
        {
            var isDash = action.IsDash();
            var speed = isDash ? CHARGE_LERP_SPEED : action.IsEvade() ? MOVE_FAST_LERP_SPEED : MOVED_LERP_SPEED;
            StartMoveLerp(speed);

            var instance = MyInstance;
            var myFacing = instance.Facing;
            // The relative direction is taken from the current facing; a result matching none of
            // the four relative directions throws, as does any action that is neither a move nor a
            // turn.
            var direction = action.GetDirection(myFacing);

            if (direction == myFacing)
            {
                if (isDash)
                {
                    _animator.DoRunForward(speed);
                }
                else
                {
                    _animator.DoMoveForward(speed);
                }
            }
            else if (direction == myFacing.Inverse())
            {
                _animator.DoMoveBackward(speed);
            }
            else if (direction == myFacing.QuadLeft())
            {
                _animator.DoMoveLeft(speed);
            }
            else if (direction == myFacing.QuadRight())
            {
                _animator.DoMoveRight(speed);
            }
            else
            {
                throw new Exception("Bad move MyFacing=" + myFacing + " Dir=" + direction);
            }
        }
        else if (action == FighterAction.TurnLeft)
        {
            StartMoveLerp(MOVED_LERP_SPEED);
            _animator.DoTurnLeft(MOVED_LERP_SPEED);
        }
        else if (action == FighterAction.TurnRight)
        {
            StartMoveLerp(MOVED_LERP_SPEED);
            _animator.DoTurnRight(MOVED_LERP_SPEED);
        }
        else
        {
            throw new Exception("Bad move animation Action=" + action);
        }
    }

    /// <summary>
    /// Starts from the current transform rather than the old node, so a move interrupting another
    /// continues from where the body is. Does nothing, leaving _isMoving unchanged, if there is no
    /// instance or node.
    /// </summary>
    private void StartMoveLerp(float speed)
    {
        var instance = MyInstance;
        if (instance == null)
        {
            return;
        }

        var node = instance.MyLoc;
        if (node == null)
        {
            return;
        }

        _isMoving = true;
        _moveLerpStartTime = Time.time;
        _moveStart = transform.position;

        SetLerpMoveEnd(node);

        // Move speed will varies depending on distance
        var distance = Vector3.Distance(_moveStart, _moveEnd);
        // Distances up to 3 keep the base duration; beyond that it grows linearly, so a 6-unit
        // charge at 0.5 becomes 0.5 * 2 = 1 s.
        var distMod = distance / 3;
        _moveLerpSpeed = distMod <= 1 ? speed : speed * distMod;

        _rotateStart = transform.rotation;

        SetLerpRotateEnd(instance.Facing);
    }

    /// <summary>
    /// Node coordinates map to world x and z at 3 units per step plus map offsets: node (2,1) gives
    /// x = 6 + MapXOffset and z = 3 + MapZOffset. Height is fixed at CharactersY.
    /// </summary>
    private void SetLerpMoveEnd(BattleNode node)
    {
        _moveEnd.x = node.X * 3f + DireBattleManager.MapXOffset;
        _moveEnd.y = DireBattleManager.CharactersY;
        _moveEnd.z = node.Y * 3f + DireBattleManager.MapZOffset;
    }

    /// <summary>
    /// Yaw is the direction's degrees plus 90 around the Y axis; a NULL direction uses identity.
    /// </summary>
    private void SetLerpRotateEnd(Direction dir)
    {
        if (dir == Direction.NULL)
        {
            _rotateEnd = Quaternion.identity;
        }
        else
        {
            _rotateEnd = Quaternion.Euler(0f, dir.GetDegrees() + 90, 0f);
        }
    }

    /// <summary>
    /// Cancels any lerp without calling DoMoveEnded and places the body at its node and facing at
    /// once.
    /// </summary>
    public void SnapToLocation()
    {
        var instance = MyInstance;
        if (instance == null)
        {
            return;
        }

        var node = instance.MyLoc;
        if (node == null)
        {
            return;
        }

        _isMoving = false;

        SetLerpMoveEnd(node);
        SetLerpRotateEnd(instance.Facing);

        transform.position = _moveEnd;
        transform.rotation = _rotateEnd;
    }

    /// <summary>
    /// Anchored at Top and marked as non-combat text. It overwrites _nextEventTime rather than
    /// extending it, so a shorter eventTime can shorten a delay still running.
    /// </summary>
    public void ShowFloatingText(string text, int actionTime, Color color, bool bigText, float eventTime = 1)
    {
        _nextEventTime = Time.time + eventTime;

        var e = new FloatingTextEvent(Top, text, color, actionTime, false, bigText);
        FloatingTextManager.Show(e);
    }

    /// <summary>
    /// Same as ShowFloatingText, but anchored at Center and marked as combat text.
    /// </summary>
    public void ShowCombatText(string text, int actionTime, Color color, bool bigText, float eventTime = 1)
    {
        _nextEventTime = Time.time + eventTime;

        var e = new FloatingTextEvent(Center, text, color, actionTime, true, bigText);
        FloatingTextManager.Show(e);
    }

    /// <summary>
    /// Looks up prefabs for both slots, passing null items through. Enchant and rarity are applied
    /// to a slot only when both the item and its mounted child exist. Skinned mesh renderers are
    /// rediscovered after mounting.
    /// </summary>
    private void MountWeapons(WeaponItem mainHandWeapon, WeaponItem offhandWeapon)
    {
        var charWeaponPrefabs = DireWeaponPrefabManager.Instance;
        var attachWpn1 = charWeaponPrefabs.Get(mainHandWeapon);
        var attachWpn2 = charWeaponPrefabs.Get(offhandWeapon);

        _animator.MountWeapons(attachWpn1, attachWpn2);

        var child1 = _animator.MainHandWeapon;
        var child2 = _animator.OffhandWeapon;

        if (mainHandWeapon != null && child1 != null)
        {
            var enchant = DireEffectsPrefabManager.Instance.GetEnchant(mainHandWeapon, child1);
            child1.SetEnchant(enchant);
            child1.RarityMaterials.Show(mainHandWeapon.Rarity);
        }

        if (offhandWeapon != null && child2 != null)
        {
            var enchant = DireEffectsPrefabManager.Instance.GetEnchant(offhandWeapon, child2);
            child2.SetEnchant(enchant);
            child2.RarityMaterials.Show(offhandWeapon.Rarity);
        }

        _character.DiscoverSkinnedMeshRenderers();
    }

    /// <summary>
    /// Consumes the arc flag so it applies to this one projectile, then points the camera at the
    /// projectile.
    /// </summary>
    private void OnProjectile(PitWeaponProjectile projectile, GameObject target)
    {
        projectile.Parabola = _nextProjectileIsParabola;
        _nextProjectileIsParabola = false;

        DireCameraManager.SetBattleModeFocus(projectile.gameObject, projectile.gameObject);
    }

    /// <summary>
    /// Walks from a toward b one neighbour at a time in GetQuadDirection's direction and returns
    /// true at the first blocked node before b. Missing instances or nodes, or adjacent nodes,
    /// return false; the walk ends at b or when no neighbour follows. E.g. a at column 0, b at 3, a
    /// block at 2: checks 1, then 2, returns true.
    /// </summary>
    private static bool GetIsBlockBetweenFighters(FighterInstance a, FighterInstance b)
    {
        if (a == null || b == null)
        {
            return false;
        }

        var aNode = a.MyLoc;
        var bNode = b.MyLoc;
        if (aNode == null || bNode == null || aNode.IsNeighbor(bNode))
        {
            return false;
        }

        var direction = aNode.GetQuadDirection(bNode);
        var tmp = aNode.GetNeighbor(direction);

        while (tmp != null && tmp != bNode)
        {
            if (tmp.IsBlocked)
            {
                return true;
            }
            tmp = tmp.GetNeighbor(direction);
        }

        return false;
    }

    /// <summary>
    /// Deity AI takes precedence over fighter type; vanity then chooses between the two sizes for
    /// heroes or non-heroes.
    /// </summary>
    private static Vector3 GetLocalScale(IPitFighter fighter)
    {
        if (fighter.AiType == FighterAiType.Deity)
        {
            return _deitySize;
        }

        if (fighter.Type == FighterType.Hero)
        {
            return fighter.ShowVanity ? _heroVanitySize : _heroSize;
        }

        return fighter.ShowVanity ? _nonHeroVanitySize : _nonHeroSize;
    }
    #endregion

    #region Private Types
    /// <summary>
    /// Snapshot of a health value taken when the event is stored: health 0 or below counts as dead,
    /// and 45 of 60 gives 75 percent.
    /// </summary>
    private class HealthChangeEvent
    {
        public readonly bool IsAlive;
        public readonly float HealthPercent;

        public HealthChangeEvent(int health, int maxHealth)
        {
            IsAlive = health > 0;
            HealthPercent = health * 100f / maxHealth;
        }

        public override string ToString()
        {
            return "PendingStatusEvent: IsAlive=" + IsAlive + " HealthPercent=" + HealthPercent;
        }
    }
    #endregion
}
