/*
 * Drives a character's Unity Animator from game commands: weapon stance, idle, movement, turning,
 * dodges, parries, blocks, hits, deaths, taunts, weapon loading and attacks. Each public action
 * first calls ResetAllTriggers, which finishes any pending attack, clears the action triggers, and
 * may snap the character out of knockdown, before it sets its own parameters and trigger. Attacks
 * are held as AttackEvent objects in a current slot and a one-deep queue. Animation event handlers
 * fire their callbacks, and ending the current attack starts the queued one. Update blends the
 * knockdown and guard idle floats over time.
 */
using System;
using NUtility.Shared;
using Brarator.Unity;
using UnityEngine;

[DisallowMultipleComponent]
public class PitCharacterAnimator : SbBehaviour
{
	#region Constants/Variables

	/// <summary>
	/// World distance of one movement step; DoMove divides it by speed and move time to get the
	/// animation playback scale.
	/// </summary>
	public const float TILE_SIZE = 3f;

	/// <summary>
	/// Blend positions written to VariantMovement for the three dodge directions, spread over the
	/// range 0 to 1.
	/// </summary>
	public const float VARIANT_MOVEMENT_DODGE_LEFT = 0.0f;
	public const float VARIANT_MOVEMENT_DODGE_BACK = 0.5f;
	public const float VARIANT_MOVEMENT_DODGE_RIGHT = 1.0f;

	/// <summary>
	/// Parry blend positions, picked at random by GetParryVariant.
	/// </summary>
	public const float VARIANT_MOVEMENT_PARRY_1 = 0.0f;
	public const float VARIANT_MOVEMENT_PARRY_2 = 0.33f;
	public const float VARIANT_MOVEMENT_PARRY_3 = 0.66f;
	public const float VARIANT_MOVEMENT_PARRY_4 = 1.0f;

	/// <summary>
	/// Attack blend positions for non-critical attacks, picked at random by GetAttackVariant.
	/// </summary>
	public const float VARIANT_ATTACK_1 = 0.0f;
	public const float VARIANT_ATTACK_2 = 0.5f;
	public const float VARIANT_ATTACK_3 = 1.0f;
	
	/// <summary>
	/// Integer values for the Flanked parameter, set by hit and death handling.
	/// </summary>
	public const int FLANK_VALUE_NONE  = 0;
	public const int FLANK_VALUE_FRONT = 1;
	public const int FLANK_VALUE_BACK  = 2;
	public const int FLANK_VALUE_LEFT  = 3;
	public const int FLANK_VALUE_RIGHT = 4;

	/// <summary>
	/// Integer values for Impulse Direction; zero is idle, and DoMove and DoTurn set the others.
	/// </summary>
	public const int IMPULSE_IDLE       = 0;
	public const int IMPULSE_FORWARD    = 1;
	public const int IMPULSE_BACKWARD   = 2;
	public const int IMPULSE_LEFT       = 3;
	public const int IMPULSE_RIGHT      = 4;
	public const int IMPULSE_TURN_LEFT  = 5;
	public const int IMPULSE_TURN_RIGHT = 6;
	public const int IMPULSE_RUN_FORWARD= 7;

	/// <summary>
	/// Integer values written to WeaponStance by SetStance; the numbering is not in declaration
	/// order, for example Crossbow_2h is 9.
	/// </summary>
	public const int STANCE_TwoHanded    = 0;
	public const int STANCE_DualWield    = 1;
	public const int STANCE_Bow          = 2;
	public const int STANCE_Polearm      = 3;
	public const int STANCE_1h_Shield    = 4;
	public const int STANCE_Crossbow_1h  = 5;
	public const int STANCE_Crossbow_2h  = 9;
	public const int STANCE_1h_NoShield  = 6;
	public const int STANCE_Wand         = 7;
	public const int STANCE_Staff        = 8;

	/// <summary>
	/// Integer values written to AttackType by GetAttackType, and tested by the main-hand/offhand
	/// rules.
	/// </summary>
	public const int ATTACK_TYPE_2h_Slash_Hilt   = 0;
	public const int ATTACK_TYPE_2h_Thrust_Hilt  = 1;
	public const int ATTACK_TYPE_1h_Slash        = 2;
	public const int ATTACK_TYPE_1h_Thrust       = 3;
	public const int ATTACK_TYPE_2h_Slash_Polearm  = 4;
	public const int ATTACK_TYPE_2h_Thrust_Polearm = 5;
	public const int ATTACK_TYPE_ShieldBash        = 6;
	public const int ATTACK_TYPE_Bow               = 7;
	public const int ATTACK_TYPE_Crossbow_1h       = 8;
	public const int ATTACK_TYPE_Crossbow_2h       = 14;
	public const int ATTACK_TYPE_1h_Magic          = 9;
	public const int ATTACK_TYPE_2h_Magic          = 10;
	public const int ATTACK_TYPE_Throw             = 11;
	public const int ATTACK_TYPE_Bandage           = 12;
	public const int ATTACK_TYPE_Drink             = 13;

	/// <summary>
	/// Pools of AttackType values that GetAttackType picks from at random for polearm, two-handed
	/// sword and magic attacks.
	/// </summary>
	private static readonly int[] ATTACK_TYPE_2hPOLEARM_THRUST = {1, 5, 3};
	private static readonly int[] ATTACK_TYPE_2hPOLEARM_SLASH  = {0, 4, 2};

	private static readonly int[] ATTACK_TYPE_2hSWORD_THRUST = {1, 3};
	private static readonly int[] ATTACK_TYPE_2hSWORD_SLASH  = {0, 2};

	private static readonly int[] ATTACK_TYPE_MAGIC_2h_CRITICAL = {0, 1, 11, 4, 5};
	private static readonly int[] ATTACK_TYPE_MAGIC_2h_NORMAL   = {2, 3};

	private static readonly int[] ATTACK_TYPE_MAGIC_1h_CRITICAL = {0, 1};
	private static readonly int[] ATTACK_TYPE_MAGIC_1h_NORMAL   = {2, 3};

	/// <summary>
	/// Animator parameter ids are hashed once here so each SetFloat, SetInteger and SetTrigger call
	/// can skip the string lookup.
	/// </summary>
	public static readonly int WEAPON_STANCE            = Animator.StringToHash("WeaponStance");

	public static readonly int IMPULSE_DIRECTION        = Animator.StringToHash("Impulse Direction");
	public static readonly int FLANK_DIRECTION          = Animator.StringToHash("Flanked");
	public static readonly int ATTACK_TYPE              = Animator.StringToHash("AttackType");
	public static readonly int TAUNT_TYPE               = Animator.StringToHash("TauntType");
	public static readonly int MOVEMENT_SCALE           = Animator.StringToHash("WalkControl");

	public static readonly int IDLE_BLOCK               = Animator.StringToHash("IdleBlock");
	public static readonly int IDLE_STANDING            = Animator.StringToHash("Standing");
	public static readonly int IDLE_DOWN_POSITION       = Animator.StringToHash("DownPosition");
	public static readonly int VARIANT_MOVEMENT         = Animator.StringToHash("VariantMovement");
	public static readonly int ATTACK_VARIATION         = Animator.StringToHash("AttackVariation");
	public static readonly int IS_CRITICAL              = Animator.StringToHash("Critical");

	public static readonly int DO_SET_WEAPON_STANCE     = Animator.StringToHash("SetWeaponStance");
	public static readonly int DO_IS_DEAD               = Animator.StringToHash("isDead");
	public static readonly int DO_IS_HIT                = Animator.StringToHash("isHit");
	public static readonly int DO_DODGE                 = Animator.StringToHash("isDodge");
	public static readonly int DO_PARRY                 = Animator.StringToHash("isParry");
	public static readonly int DO_BLOCK                 = Animator.StringToHash("isBlock");

	public static readonly int DO_ATTACK_MAIN           = Animator.StringToHash("Attack_Main");
	public static readonly int DO_ATTACK_OFFHAND        = Animator.StringToHash("Attack_Offhand");
	public static readonly int DO_TAUNT                 = Animator.StringToHash("Taunt");
	public static readonly int DO_LOAD_MAIN             = Animator.StringToHash("Load_Main");
	public static readonly int DO_LOAD_OFFHAND          = Animator.StringToHash("Load_Offhand");
	#endregion

	#region Fields/Properties

	/// <summary>
	/// Found in Awake: the PitCharacter on this object or a parent, and the Animator on this
	/// object.
	/// </summary>
	private PitCharacter _character;
	private Animator _animator;

	/// <summary>
	/// Instances made by MountWeapons; either may be null.
	/// </summary>
	private PitCharacterWeapon _mainHandWeapon;
	private PitCharacterWeapon _offhandWeapon;

	/// <summary>
	/// Tuning speeds used as divisors in DoMove and DoTurn; values under 0.1 are raised to 0.1.
	/// </summary>
	public float AnimationRunForwardSpeed = 1f;
	public float AnimationWalkForwardSpeed = 1f;
	public float AnimationWalkBackwardSpeed = 1f;
	public float AnimationWalkLeftSpeed = 1f;
	public float AnimationWalkRightSpeed = 1f;
	public float AnimationTurnSpeed = 90f;

	/// <summary>
	/// The attack being played and at most one queued behind it; a newer queued attack overwrites
	/// the older one.
	/// </summary>
	private AttackEvent _currentAttack;
	private AttackEvent _nextAttack;

	/// <summary>
	/// Target guard state and the current IDLE_BLOCK blend value that Update moves toward 0 or 1.
	/// </summary>
	private bool _isGuarding;
	private float _guardLerp;

	private bool _isDead;

	public PitCharacter Character
	{
		get { return _character; }
	}

	public Animator Animator
	{
		get { return _animator; }
	}

	/// <summary>
	/// True if either mounted weapon reports IsShield.
	/// </summary>
	public bool HasShield
	{
		get
		{ 
			return
				(_mainHandWeapon != null && _mainHandWeapon.IsShield) ||
				(_offhandWeapon != null && _offhandWeapon.IsShield);
		}
	}

	public PitCharacterWeapon MainHandWeapon
	{
		get { return _mainHandWeapon; }
	}

	public PitCharacterWeapon OffhandWeapon
	{
		get { return _offhandWeapon; }
	}

	/// <summary>
	/// Counts as in combat while the external counter is positive or any attack is playing or
	/// queued.
	/// </summary>
	public bool IsInCombat
	{
		get { return ActiveCombatEvents > 0 || _currentAttack != null || _nextAttack != null; }
	}

	public int ActiveCombatEvents { get; set; }

	public bool IsDead
	{
		get { return _isDead; }
	}
	#endregion

	#region Methods

	/// <summary>
	/// Earliest Time.time at which DoDodge will act again.
	/// </summary>
	private float _nextDodgeAllowedTime;

	/// <summary>
	/// Knockdown flags; while either is set, Update raises _standingLerp toward 1, and once both
	/// are clear it lowers it toward 0.
	/// </summary>
	private bool _isKnockedForward;
	private bool _isKnockedBackward;
	private float _standingLerp;

	void Awake()
	{
		// Both lookups must come first, because DoIdle calls into the animator and
		// ResetAllTriggers uses it.
		_character = GetComponentInParent<PitCharacter>();
		_animator = GetComponent<Animator>();

		_animator.SetFloat(IDLE_BLOCK, 0);
		_animator.SetFloat(IDLE_STANDING, 0);

		DoIdle();
	}

	void Update()
	{
		// Only one branch runs per frame, so knockdown blending comes before guard blending. The
		// standing blend moves at 2 per second (0 to 1 in 0.5 s) and the guard blend at 1 per
		// second. Each written value is clamped to the 0 to 1 range, though the lerp field itself
		// may overshoot by one step.
		if ((_isKnockedBackward || _isKnockedForward) &&
		    _standingLerp < 1f)
		{
			_standingLerp += Time.deltaTime * 2f;
			_animator.SetFloat(IDLE_STANDING, _standingLerp >= 1f ? 1f : _standingLerp);
		}
		else if (!_isKnockedBackward &&
			!_isKnockedForward &&
			_standingLerp > 0f)
		{
			_standingLerp -= Time.deltaTime * 2f;
			_animator.SetFloat(IDLE_STANDING, _standingLerp <= 0f ? 0f : _standingLerp);
		}
		else if (_isGuarding &&
		         _guardLerp < 1f)
		{
			_guardLerp += Time.deltaTime;
			_animator.SetFloat(IDLE_BLOCK, _guardLerp >= 1f ? 1f : _guardLerp);
		}
		else if (!_isGuarding &&
			_guardLerp > 0f)
		{
			_guardLerp -= Time.deltaTime;
			_animator.SetFloat(IDLE_BLOCK, _guardLerp <= 0f ? 0f : _guardLerp);
		}
	}

	/// <summary>
	/// Re-reads the animator's current IDLE_BLOCK value, so the blend continues from where it is
	/// and does not jump. Starting to guard also clears knockdown, with a smooth blend.
	/// </summary>
	public void SetIsGuarding(bool value)
	{
		_isGuarding = value;
		_guardLerp = _animator.GetFloat(IDLE_BLOCK);
		
		if (value)
			SetKnockedDown(false, false, false);
	}

	/// <summary>
	/// With snapToState, IDLE_STANDING is set at once to 1 when knocked down and to 0 when not;
	/// otherwise Update blends from the animator's current value. DownPosition is 1 only for a
	/// forward knockdown, so backward and none both write 0.
	/// </summary>
	public void SetKnockedDown(bool forward, bool backward, bool snapToState)
	{
		_isKnockedForward = forward;
		_isKnockedBackward = backward;

		if (snapToState)
		{
			_standingLerp = (forward || backward) ? 1f : 0f;
			_animator.SetFloat(IDLE_STANDING, _standingLerp);
		}
		else
		{
			_standingLerp = _animator.GetFloat(IDLE_STANDING);
		}

		_animator.SetFloat(IDLE_DOWN_POSITION, forward ? 1 : 0);
	}


	/// <summary>
	/// Returns false if nothing is playing or queued. Both slots are cleared before any callback
	/// runs, so a callback that starts a new attack sees an empty state. Any of the current
	/// attack's begin, connect and end callbacks not yet fired now run in that order, since each
	/// fires at most once. The queued attack, if any, then starts.
	/// </summary>
	public bool TryEndLastAttack()
	{
		if (_currentAttack == null && _nextAttack == null)
			return false;

		AttackEvent currAtk = _currentAttack;
		AttackEvent nextAtk = _nextAttack;

		_currentAttack = null;
		_nextAttack = null;

		if (currAtk != null)
		{
			currAtk.OnBegin();
			currAtk.OnConnect();
			currAtk.OnEnd();
		}

		if (nextAtk != null)
			BeginAttack(nextAtk);

		return true;
	}

	#endregion

	#region Weaponry

	/// <summary>
	/// Drops both mounted weapons into the world as physics objects; the weapon fields keep their
	/// references.
	/// </summary>
	public void DetachWeapons()
	{
		if (_mainHandWeapon != null)
			DetachWeapon(_mainHandWeapon.gameObject);

		if (_offhandWeapon != null)
			DetachWeapon(_offhandWeapon.gameObject);
	}

	/// <summary>
	/// SetParent with worldPositionStays true keeps the weapon where it was in the world. The
	/// weapon gains a collider and a rigidbody if it lacks them, is pushed upward, and is destroyed
	/// 30 seconds later.
	/// </summary>
	private void DetachWeapon(GameObject obj)
	{
		if (obj == null)
			return;

		// Detach weapon and activate physics.

		obj.transform.SetParent(null, true);

		BoxCollider collider = obj.GetComponent<BoxCollider>();
		if (collider == null)
			obj.AddComponent<BoxCollider>();

		Rigidbody rigidbody = obj.GetComponent<Rigidbody>();
		if (rigidbody == null)
			rigidbody = obj.AddComponent<Rigidbody>();

		rigidbody.isKinematic = false;
		rigidbody.AddForceAtPosition(Vector3.up * 100f, UnityEngine.Random.insideUnitSphere * 3f);
		Destroy(obj, 30);
	}

	/// <summary>
	/// A bow in the main hand goes on the left hand point, and any other main-hand weapon on the
	/// right. An offhand shield goes on the shield point. When the main hand holds a shield, an
	/// offhand weapon takes the right hand; otherwise it takes the left. Null prefabs leave the
	/// existing field unchanged. The stance is refreshed afterward.
	/// </summary>
	public void MountWeapons(PitCharacterWeapon mainHandPrefab, PitCharacterWeapon offhandPrefab)
	{
		if (mainHandPrefab != null)
		{
			_mainHandWeapon = Instantiate(mainHandPrefab);

			GameObject parent = _mainHandWeapon.IsBow ?
				_character.MP_LeftHand:
				_character.MP_RightHand;

			_mainHandWeapon.transform.SetParent(parent.transform, false);
		}

		if (offhandPrefab != null)
		{
			_offhandWeapon = Instantiate(offhandPrefab);

			GameObject parent;
			if (_offhandWeapon.IsShield)
				parent = _character.MP_Shield;
			else if (_mainHandWeapon != null && _mainHandWeapon.IsShield)
				parent = _character.MP_RightHand;
			else
				parent = _character.MP_LeftHand;

			_offhandWeapon.transform.SetParent(parent.transform, false);
		}

		SetStance();
	}

	/// <summary>
	/// Resets triggers without clearing knockdown, then writes the stance chosen from both weapons
	/// and fires SetWeaponStance.
	/// </summary>
	private void SetStance()
	{
		ResetAllTriggers(false);

		int stance = GetAnimationSet(_mainHandWeapon, _offhandWeapon);

		_animator.SetInteger(WEAPON_STANCE, stance);
		_animator.SetTrigger(DO_SET_WEAPON_STANCE);
	}
	#endregion

	#region Misc. Character Actions

	/// <summary>
	/// Same as DoMoveEnded except that it also snaps out of any knockdown.
	/// </summary>
	public void DoIdle()
	{
		ResetAllTriggers(true);

		_animator.SetFloat(MOVEMENT_SCALE, 1f);
		_animator.SetInteger(IMPULSE_DIRECTION, IMPULSE_IDLE);
	}

	public void DoMoveEnded()
	{
		ResetAllTriggers(false);

		_animator.SetFloat(MOVEMENT_SCALE, 1f);
		_animator.SetInteger(IMPULSE_DIRECTION, IMPULSE_IDLE);
	}

	public void DoShocked()
	{
	}

	public void DoBurned()
	{
	}

	public void DoStunned()
	{
	}

	/// <summary>
	/// Each fall direction is sent as the opposite flank; for example, falling forward writes
	/// FLANK_VALUE_BACK.
	/// </summary>
	public void DoDeathFallForward(bool isCritical)
	{
		DoDeath(isCritical, FLANK_VALUE_BACK);
	}

	public void DoDeathFallBackward(bool isCritical)
	{
		DoDeath(isCritical, FLANK_VALUE_FRONT);
	}

	public void DoDeathFallLeft(bool isCritical)
	{
		DoDeath(isCritical, FLANK_VALUE_RIGHT);
	}

	public void DoDeathFallRight(bool isCritical)
	{
		DoDeath(isCritical, FLANK_VALUE_LEFT);
	}


	/// <summary>
	/// Marks the character dead and drops its weapons before triggering isDead, then notifies the
	/// character.
	/// </summary>
	private void DoDeath(bool isCritical, int flank)
	{
		_isDead = true;
		DetachWeapons();

		ResetAllTriggers(true);

		_animator.SetInteger(FLANK_DIRECTION, flank);
		_animator.SetBool(IS_CRITICAL, isCritical);
		_animator.SetTrigger(DO_IS_DEAD);

		_character.OnDeath(isCritical);
	}

	public void DoTauntAnger()
	{
		DoTaunt(0);
	}

	public void DoTauntDesperation()
	{
		DoTaunt(2);
	}

	public void DoTauntKiss()
	{
		DoTaunt(5);
	}

	public void DoTauntPoint()
	{
		DoTaunt(6);
	}

	public void DoTauntStretch()
	{
		DoTaunt(9);
	}

	public void DoTauntShadowStep()
	{
		DoTaunt(ATTACK_TYPE_Bandage);
	}

	public void DoTauntBlink()
	{
		DoTaunt(ATTACK_TYPE_Throw);
	}

	/// <summary>
	/// Picks a taunt value at random, with ATTACK_TYPE_Drink passed as the bound.
	/// </summary>
	public void DoTaunt()
	{
		DoTaunt(RNG.R.Next(ATTACK_TYPE_Drink));
	}

	private void DoTaunt(int value)
	{
		ResetAllTriggers(true);

		_animator.SetInteger(TAUNT_TYPE, value);
		_animator.SetTrigger(DO_TAUNT);
	}

	public void DoPushedOther()
	{
	}

	public void DoBlock()
	{
		ResetAllTriggers(true);
		_animator.SetTrigger(DO_BLOCK);
	}

	public void DoDodgeLeft()
	{
		DoDodge(VARIANT_MOVEMENT_DODGE_LEFT);
	}

	public void DoDodgeRight()
	{
		DoDodge(VARIANT_MOVEMENT_DODGE_RIGHT);
	}

	public void DoDodgeBack()
	{
		DoDodge(VARIANT_MOVEMENT_DODGE_BACK);
	}

	/// <summary>
	/// Allows one dodge per second of game time; calls inside that window return before any
	/// triggers are reset.
	/// </summary>
	private void DoDodge(float variant)
	{
		// Doge freqency
		if (Time.time < _nextDodgeAllowedTime)
			return;
		_nextDodgeAllowedTime = Time.time + 1.0f;
		// Doge freqency - end

		ResetAllTriggers(true);

		_animator.SetFloat(VARIANT_MOVEMENT, variant);
		_animator.SetTrigger(DO_DODGE);
	}

	/// <summary>
	/// Sets a random parry blend before firing isParry, so the parry clip varies.
	/// </summary>
	public void DoParry()
	{
		ResetAllTriggers(true);

		_animator.SetFloat(VARIANT_MOVEMENT, GetParryVariant());
		_animator.SetTrigger(DO_PARRY);
	}

	public void DoWasHealed()
	{
	}

	public void DoWasHasted()
	{
	}

	/// <summary>
	/// Returns 1, 2 and 3 as parry variants 2 to 4; any other value falls to the first variant.
	/// </summary>
	private static float GetParryVariant()
	{
		switch (RNG.R.Next(4))
		{
				default:
				return VARIANT_MOVEMENT_PARRY_1;
			
			case 1:
				return VARIANT_MOVEMENT_PARRY_2;
			
			case 2:
				return VARIANT_MOVEMENT_PARRY_3;
			
			case 3:
				return VARIANT_MOVEMENT_PARRY_4;
		}
	}

	/// <summary>
	/// Returns 1 and 2 as the second and third attack variants; any other value falls to the first.
	/// </summary>
	private static float GetAttackVariant()
	{
		switch (RNG.R.Next(3))
		{
				default:
				return VARIANT_ATTACK_1;
			
			case 1:
				return VARIANT_ATTACK_2;
			
			case 2:
				return VARIANT_ATTACK_3;
		}
	}
	#endregion

	#region Weapon Loading/Attacks

	/// <summary>
	/// Uses the loading variant of the attack type, so magic weapons get their plain magic type.
	/// The offhand load trigger fires only when the weapon is the mounted offhand and its type is
	/// one-handed magic; every other case uses the main-hand trigger.
	/// </summary>
	public void DoLoadWeapon(PitCharacterWeapon weapon)
	{
		if (weapon == null)
			throw new ArgumentNullException("weapon");

		ResetAllTriggers(true);

		int attackType = GetAttackType(weapon, false, true);
		_animator.SetInteger(ATTACK_TYPE, attackType);

		if (weapon != _offhandWeapon ||
			LoadRequiresMainHand(attackType))
			_animator.SetTrigger(DO_LOAD_MAIN);
		else
			_animator.SetTrigger(DO_LOAD_OFFHAND);
	}


	public void DoTurnRight(float moveTime)
	{
		DoTurn(AnimationTurnSpeed, moveTime, IMPULSE_TURN_RIGHT);
	}

	public void DoTurnLeft(float moveTime)
	{
		DoTurn(AnimationTurnSpeed, moveTime, IMPULSE_TURN_LEFT);
	}

	/// <summary>
	/// The playback scale makes a 90 degree turn fit moveTime, corrected for world scale. For
	/// example, with speed 90, moveTime 0.5 and lossyScale.x 1, the scale is 90/90/0.5 = 2. Scales
	/// at or below zero are treated as 0.1.
	/// </summary>
	private void DoTurn(float speed, float moveTime, int impulse)
	{
		if (speed < 0.1f)
			speed = 0.1f;

		ResetAllTriggers(true);

		float localX = transform.lossyScale.x;
		if (localX <= 0)
			localX = 0.1f;

		_animator.SetFloat(MOVEMENT_SCALE, (90f / speed / moveTime) / localX);
		_animator.SetInteger(IMPULSE_DIRECTION, impulse);
	}


	public void DoRunForward(float moveTime)
	{
		DoMove(AnimationRunForwardSpeed, moveTime, IMPULSE_RUN_FORWARD);
	}


	public void DoMoveRight(float moveTime)
	{
		DoMove(AnimationWalkRightSpeed, moveTime, IMPULSE_RIGHT);
	}

	public void DoMoveLeft(float moveTime)
	{
		DoMove(AnimationWalkLeftSpeed, moveTime, IMPULSE_LEFT);
	}

	public void DoMoveForward(float moveTime)
	{
		DoMove(AnimationWalkForwardSpeed, moveTime, IMPULSE_FORWARD);
	}

	public void DoMoveBackward(float moveTime)
	{
		DoMove(AnimationWalkBackwardSpeed, moveTime, IMPULSE_BACKWARD);
	}

	/// <summary>
	/// Same scaling as DoTurn, but over one tile. For example, with TILE_SIZE 3, speed 1, moveTime
	/// 0.5 and lossyScale.x 2, the scale is 3/1/0.5/2 = 3.
	/// </summary>
	private void DoMove(float speed, float moveTime, int impulse)
	{
		if (speed < 0.1f)
			speed = 0.1f;

		ResetAllTriggers(true);

		float localX = transform.lossyScale.x;
		if (localX <= 0)
			localX = 0.1f;

		_animator.SetFloat(
			MOVEMENT_SCALE,
			(TILE_SIZE / speed / moveTime) / localX);
		_animator.SetInteger(IMPULSE_DIRECTION, impulse);
	}


	public void DoWasPushedForward(float moveTime)
	{
		DoMoveForward(moveTime);
	}

	public void DoWasPushedBackward(float moveTime)
	{
		DoMoveBackward(moveTime);
	}

	public void DoWasPushedLeft(float moveTime)
	{
		DoMoveLeft(moveTime);
	}

	public void DoWasPushedRight(float moveTime)
	{
		DoMoveRight(moveTime);
	}

	public void DoWasHitFromFront(bool isCritical, bool isDead)
	{
		DoWasHit(isCritical, FLANK_VALUE_FRONT, isDead);
	}

	public void DoWasHitFromBack(bool isCritical, bool isDead)
	{
		DoWasHit(isCritical, FLANK_VALUE_BACK, isDead);
	}

	public void DoWasHitFromLeft(bool isCritical, bool isDead)
	{
		DoWasHit(isCritical, FLANK_VALUE_LEFT, isDead);
	}

	public void DoWasHitFromRight(bool isCritical, bool isDead)
	{
		DoWasHit(isCritical, FLANK_VALUE_RIGHT, isDead);
	}

	/// <summary>
	/// A hit that kills goes straight to DoDeath. A critical hit from the back knocks forward; from
	/// any other flank it knocks backward, snapping at once. Triggers are reset without clearing
	/// knockdown, so an earlier knockdown stays until the critical check replaces it.
	/// </summary>
	private void DoWasHit(bool isCritical, int flank, bool isDead)
	{
		if (!isDead)
		{
			ResetAllTriggers(false);

			_animator.SetInteger(FLANK_DIRECTION, flank);
			_animator.SetBool(IS_CRITICAL, isCritical);
			_animator.SetTrigger(DO_IS_HIT);

			_character.OnHit(isCritical);

			if (isCritical)
				SetKnockedDown(flank == FLANK_VALUE_BACK, flank != FLANK_VALUE_BACK, true);
		}
		else
			DoDeath(isCritical, flank); 
	}


	/// <summary>
	/// Any knockdown is snapped away first. If an attack is already playing, the new one is queued,
	/// replacing any earlier queued attack, and it starts when TryEndLastAttack ends the current
	/// one.
	/// </summary>
	public void BeginAttack(PitCharacterWeapon weapon, bool isCritical, Action onAttackBegin, Action onAttackConnect, Action onAttackEnd)
	{
		if (weapon == null)
			throw new ArgumentNullException("weapon");

		// Not allowed to attack while knocked down.
		SetKnockedDown(false, false, true);

		AttackEvent evt = new AttackEvent(weapon, isCritical, onAttackBegin, onAttackConnect, onAttackEnd);

		if (_currentAttack == null)
			BeginAttack(evt);
		else
			_nextAttack = evt;
	}

	/// <summary>
	/// SetStance must run before _currentAttack is assigned, because SetStance's trigger reset
	/// would otherwise end this new attack at once. Critical attacks keep the previous
	/// AttackVariation value. The offhand trigger is used only for the mounted offhand weapon with
	/// a type that does not require the main hand.
	/// </summary>
	private void BeginAttack(AttackEvent e)
	{
		SetStance();

		_currentAttack = e;

		_animator.SetBool(IS_CRITICAL, e.IsCritical);

		if (!e.IsCritical)
			_animator.SetFloat(ATTACK_VARIATION, GetAttackVariant());

		int attackType = GetAttackType(e.Weapon, e.IsCritical, false);
		_animator.SetInteger(ATTACK_TYPE, attackType);

		if (e.Weapon != _offhandWeapon ||
			 AttackRequiresMainHand(attackType))
			_animator.SetTrigger(DO_ATTACK_MAIN);
		else
			_animator.SetTrigger(DO_ATTACK_OFFHAND);
	}

	/// <summary>
	/// Any playing or queued attack is forced to finish, with its callbacks fired and any queued
	/// one started, before the triggers are cleared, and this is logged as an error. The isDead and
	/// load triggers are not reset here.
	/// </summary>
	public void ResetAllTriggers(bool clearKnockdownState)
	{
		if (TryEndLastAttack())
			Debug.LogError("Animator.ResetAllTriggers() -- ENDED LAST ATTACK! THIS IS BAD!");

		_animator.ResetTrigger(DO_ATTACK_MAIN);
		_animator.ResetTrigger(DO_ATTACK_OFFHAND);
		_animator.ResetTrigger(DO_BLOCK);
		_animator.ResetTrigger(DO_DODGE);
		_animator.ResetTrigger(DO_IS_HIT);
		_animator.ResetTrigger(DO_PARRY);
		_animator.ResetTrigger(DO_SET_WEAPON_STANCE);
		_animator.ResetTrigger(DO_TAUNT);

		if (clearKnockdownState)
			SetKnockedDown(false, false, true);
	}

	/// <summary>
	/// Fires the current attack's begin callback; later calls do nothing, because AttackEvent
	/// clears it after use.
	/// </summary>
	private void AttackStartEvent()
	{
		if (_currentAttack != null)
			_currentAttack.OnBegin();
	}

	private void AttackConnectEvent()
	{
		if (_currentAttack != null)
			_currentAttack.OnConnect();
	}

	/// <summary>
	/// Ends the current attack and starts the queued one through TryEndLastAttack.
	/// </summary>
	private void AttackEndEvent()
	{
		if (!TryEndLastAttack())
			return;
	}

	private void OffhandConnectEvent()
	{
		// Same as main hand connect.
		AttackConnectEvent();
	}

	private void FootstepEvent()
	{
		_character.OnFootstep();
	}

	/// <summary>
	/// A null main hand counts as category None and takes the default branch, as does a shield in
	/// the main hand. In that branch, no offhand gives the no-shield one-handed stance, a shield
	/// gives the shield stance, and anything else gives dual wield. A one-handed crossbow alone
	/// uses the two-handed crossbow stance, and one-handed magic alone uses the wand stance.
	/// </summary>
	private static int GetAnimationSet(PitCharacterWeapon mainHand, PitCharacterWeapon offhand)
	{
		CharacterWeaponCategory category = mainHand == null ?
			CharacterWeaponCategory.None : mainHand.Category;

		switch (category)
		{
				default:
				if (offhand == null)
					return STANCE_1h_NoShield;
				if (offhand.IsShield)
					return STANCE_1h_Shield;
				if (offhand.IsThrown)
					return STANCE_DualWield;
				if (offhand.IsMagic)
					return STANCE_DualWield;
				return STANCE_DualWield;

			case CharacterWeaponCategory.Bow:
				return STANCE_Bow;

			case CharacterWeaponCategory.Crossbow_2h:
				return STANCE_Crossbow_2h;

			case CharacterWeaponCategory.Crossbow_1h:
				if (offhand == null)
					return STANCE_Crossbow_2h;
				if (offhand.IsShield)
					return STANCE_1h_Shield;
				return STANCE_DualWield;

			case CharacterWeaponCategory.TwoHandedMelee:
				return STANCE_TwoHanded;

			case CharacterWeaponCategory.Polearm:
				return STANCE_Polearm;

			case CharacterWeaponCategory.TwoHandedMagic:
				return STANCE_Staff;

			case CharacterWeaponCategory.OneHandedMagic:
				if (offhand == null)
					return STANCE_Wand;
				if (offhand.IsShield)
					return STANCE_1h_Shield;
				if (offhand.IsThrown)
					return STANCE_DualWield;
				if (offhand.IsMagic)
					return STANCE_DualWield;
				return STANCE_DualWield;

			case CharacterWeaponCategory.Throwing:
				if (offhand == null)
					return STANCE_1h_NoShield;
				if (offhand.IsShield)
					return STANCE_1h_Shield;
				if (offhand.IsThrown)
					return STANCE_DualWield;
				if (offhand.IsMagic)
					return STANCE_DualWield;
				return STANCE_DualWield;
		}
	}

	/// <summary>
	/// Thrust is false for Never, true for Always, and otherwise decided by RNG.Coin. For example,
	/// a polearm that thrusts picks from the polearm thrust pool. Only the magic categories differ
	/// when loading; crossbows and bows return the same type either way. The weapon must not be
	/// null.
	/// </summary>
	private static int GetAttackType(PitCharacterWeapon weapon, bool isCritical, bool isLoadingWeapon)
	{
		bool thrust = weapon.Thrust != CharacterWeaponThrust.Never && (weapon.Thrust == CharacterWeaponThrust.Always || RNG.Coin());

		switch (weapon.Category)
		{
				default:
				return thrust ? ATTACK_TYPE_1h_Thrust : ATTACK_TYPE_1h_Slash;

			case CharacterWeaponCategory.Bow:
				return ATTACK_TYPE_Bow;

			case CharacterWeaponCategory.Crossbow_1h:
				return ATTACK_TYPE_Crossbow_1h;

			case CharacterWeaponCategory.Crossbow_2h:
				return ATTACK_TYPE_Crossbow_2h;

			case CharacterWeaponCategory.Polearm:
				return thrust ?
					RNG.Random(ATTACK_TYPE_2hPOLEARM_THRUST) :
					RNG.Random(ATTACK_TYPE_2hPOLEARM_SLASH);

			case CharacterWeaponCategory.Shield:
				return ATTACK_TYPE_ShieldBash;

			case CharacterWeaponCategory.Throwing:
				return ATTACK_TYPE_Throw;

			case CharacterWeaponCategory.TwoHandedMelee:
				return thrust ?
					RNG.Random(ATTACK_TYPE_2hSWORD_THRUST) :
					RNG.Random(ATTACK_TYPE_2hSWORD_SLASH);

			case CharacterWeaponCategory.OneHandedMagic:
				return isLoadingWeapon ?
					ATTACK_TYPE_1h_Magic :
					(isCritical ?
						RNG.Random(ATTACK_TYPE_MAGIC_1h_CRITICAL) :
						RNG.Random(ATTACK_TYPE_MAGIC_1h_NORMAL));

			case CharacterWeaponCategory.TwoHandedMagic:
				return isLoadingWeapon ?
					ATTACK_TYPE_2h_Magic :
					(isCritical ?
						RNG.Random(ATTACK_TYPE_MAGIC_2h_CRITICAL) :
						RNG.Random(ATTACK_TYPE_MAGIC_2h_NORMAL));
		}
	}

	/// <summary>
	/// Only one-handed magic can load with the offhand trigger.
	/// </summary>
	private static bool LoadRequiresMainHand(int attackType)
	{
		switch (attackType)
		{
				default:
				return true;

			case ATTACK_TYPE_1h_Magic:
				return false;
		}
	}

	/// <summary>
	/// These one-handed, shield, crossbow, magic and throw types may play on the offhand trigger;
	/// all others force the main hand.
	/// </summary>
	private static bool AttackRequiresMainHand(int attackType)
	{
		switch (attackType)
		{
				default:
				return true;

			case ATTACK_TYPE_1h_Slash:
			case ATTACK_TYPE_1h_Thrust:
			case ATTACK_TYPE_ShieldBash:
			case ATTACK_TYPE_Crossbow_1h:
			case ATTACK_TYPE_1h_Magic:
			case ATTACK_TYPE_Throw:
				return false;
		}
	}
	#endregion

	#region AttackEvent

	/// <summary>
	/// Holds one attack's weapon, critical flag and callbacks. Each callback is cleared before it
	/// is invoked, so it runs at most once even if it re-enters this class.
	/// </summary>
	private class AttackEvent
	{
		private readonly bool _isCritical;
		private readonly PitCharacterWeapon _weapon;
		
		private Action _onBegin;
		private Action _onConnect;
		private Action _onEnd;

		public AttackEvent(PitCharacterWeapon weapon, bool isCritical, Action onBegin, Action onConnect, Action onEnd)
		{
			_weapon = weapon;
			_isCritical = isCritical;
			
			_onBegin = onBegin;
			_onConnect = onConnect;
			_onEnd = onEnd;
		}

		public PitCharacterWeapon Weapon
		{
			get { return _weapon; }
		}

		public bool IsCritical
		{
			get { return _isCritical; }
		}

		public void OnBegin()
		{
			Action action = _onBegin;
			_onBegin = null;

			if (action != null)
				action();
		}

		public void OnConnect()
		{
			Action action = _onConnect;
			_onConnect = null;

			if (action != null)
				action();
		}

		public void OnEnd()
		{
			Action action = _onEnd;
			_onEnd = null;

			if (action != null)
				action();
		}
	}
	#endregion
}
