/*
 * Plays a scripted list of animation and combat events on a character animator for testing. Each
 * serialized event counts its Delay down in Update, one event at a time. When the delay reaches
 * zero, the tester advances the index, activates the event's start object and calls the animator
 * method chosen by the event's enum value. Once the list is used up, it either restores every
 * event's captured delay and starts over, or sits idle when Loop is off. Start mounts the weapons
 * first because the load and attack cases read them back from the animator.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One step of the test script, edited in the Inspector. Delay is the number of seconds this step
/// waits once it becomes the current step.
/// </summary>
[Serializable]
public class CharacterAnimatorTesterEvent
{
	public CharacterAnimatorTesterMethod Animation;
	public bool IsCritical;
	public bool IsMiss;
	public bool IsDead;
	public GameObject ActivateOnStart;
	public PitCharacterAnimator OnHitEnemyTarget;
	public PitWeaponProjectile ProjectilePrefab;
	public GameObject ProjectileTarget;
	public float Delay = 5f;
	/// <summary>
	/// -1 marks the starting delay as not yet captured. Update stores Delay here the first time
	/// this event is current, so Reset can restore it for the next loop.
	/// </summary>
	private float _initialDelay = -1f;

	public float InitialDelay
	{
		get
		{
			return _initialDelay;
		}
	}

	internal void Reset()
	{
		// Puts the countdown back to the captured value and hides the start object, so a looped
		// run replays the way the first one did.
		Delay = _initialDelay;
		if (ActivateOnStart != null)
		{
			ActivateOnStart.SetActive(false);
		}
	}

	internal void OnStart()
	{
		if (ActivateOnStart != null)
		{
			ActivateOnStart.SetActive(true);
		}
	}

	internal void SetInitialDelay(float value)
	{
		_initialDelay = value;
	}
}

public class CharacterAnimatorTester : MonoBehaviour
{
	public PitCharacterAnimator Animator;
	public PitCharacterWeapon MainHandPrefab;
	public PitCharacterWeapon OffhandPrefab;
	public List<CharacterAnimatorTesterEvent> Events = new List<CharacterAnimatorTesterEvent>();
	public bool Loop = true;

	private int _currentEventIndex = 0;

	private void Start()
	{
		Animator.MountWeapons(MainHandPrefab, OffhandPrefab);
		Animator.DoIdle();
	}

	private void Update()
	{
		if (Events.Count == 0)
		{
			return;
		}

		// A null event means the index has run past the end of the list.
		CharacterAnimatorTesterEvent currentEvent = (_currentEventIndex < Events.Count) ? Events[_currentEventIndex] : null;
		if (currentEvent == null)
		{
			if (Loop)
			{
				// The reset takes a frame of its own, and the first event starts counting down on
				// the next frame.
				_currentEventIndex = 0;
				foreach (CharacterAnimatorTesterEvent evt in Events)
				{
					evt.Reset();
				}
			}
			// With Loop off, the index stays past the end and every later frame returns here.
			return;
		}

		// Captures the starting delay once. -1 is below any non-negative Delay, and after the
		// first decrement Delay is smaller than the stored value, so it is not overwritten.
		// Raising Delay above the stored value during play captures the new value instead.
		if (currentEvent.InitialDelay < currentEvent.Delay)
		{
			currentEvent.SetInitialDelay(currentEvent.Delay);
		}

		// For example, Delay 5 at 50 frames per second (deltaTime 0.02) fires after about 250
		// frames. Any overshoot below zero is not carried into the next event.
		currentEvent.Delay -= Time.deltaTime;
		if (currentEvent.Delay > 0)
		{
			return;
		}

		// The index moves before the switch, so at most one event fires per frame. A value with no
		// matching case is still consumed.
		_currentEventIndex++;
		currentEvent.OnStart();

		switch (currentEvent.Animation)
		{
			case CharacterAnimatorTesterMethod.DoIdle:
			Animator.DoIdle();
			break;

			case CharacterAnimatorTesterMethod.DoMoveEnded:
			Animator.DoMoveEnded();
			break;

			case CharacterAnimatorTesterMethod.DoShocked:
			Animator.DoShocked();
			break;

			case CharacterAnimatorTesterMethod.DoBurned:
			Animator.DoBurned();
			break;

			case CharacterAnimatorTesterMethod.DoStunned:
			Animator.DoStunned();
			break;

			case CharacterAnimatorTesterMethod.DoDeathFallForward:
			Animator.DoDeathFallForward(currentEvent.IsCritical);
			break;

			case CharacterAnimatorTesterMethod.DoDeathFallBackward:
			Animator.DoDeathFallBackward(currentEvent.IsCritical);
			break;

			case CharacterAnimatorTesterMethod.DoDeathFallLeft:
			Animator.DoDeathFallLeft(currentEvent.IsCritical);
			break;

			case CharacterAnimatorTesterMethod.DoDeathFallRight:
			Animator.DoDeathFallRight(currentEvent.IsCritical);
			break;

			case CharacterAnimatorTesterMethod.DoTaunt:
			Animator.DoTaunt();
			break;

			case CharacterAnimatorTesterMethod.DoPushedOther:
			Animator.DoPushedOther();
			break;

			case CharacterAnimatorTesterMethod.DoBlock:
			Animator.DoBlock();
			break;

			case CharacterAnimatorTesterMethod.DoDodgeLeft:
			Animator.DoDodgeLeft();
			break;

			case CharacterAnimatorTesterMethod.DoDodgeRight:
			Animator.DoDodgeRight();
			break;

			case CharacterAnimatorTesterMethod.DoDodgeBack:
			Animator.DoDodgeBack();
			break;

			case CharacterAnimatorTesterMethod.DoParry:
			Animator.DoParry();
			break;

			case CharacterAnimatorTesterMethod.DoWasHealed:
			Animator.DoWasHealed();
			break;

			case CharacterAnimatorTesterMethod.DoLoadMainWeapon:
			Animator.DoLoadWeapon(Animator.MainHandWeapon);
			break;

			case CharacterAnimatorTesterMethod.DoLoadOffhandWeapon:
			Animator.DoLoadWeapon(Animator.OffhandWeapon);
			break;

			case CharacterAnimatorTesterMethod.DoTurnLeft:
			// The turn, move and push cases all pass a fixed 1f.
			Animator.DoTurnLeft(1f);
			break;

			case CharacterAnimatorTesterMethod.DoTurnRight:
			Animator.DoTurnRight(1f);
			break;

			case CharacterAnimatorTesterMethod.DoRunForward:
			Animator.DoRunForward(1f);
			break;

			case CharacterAnimatorTesterMethod.DoMoveForward:
			Animator.DoMoveForward(1f);
			break;

			case CharacterAnimatorTesterMethod.DoMoveBackward:
			Animator.DoMoveBackward(1f);
			break;

			case CharacterAnimatorTesterMethod.DoMoveLeft:
			Animator.DoMoveLeft(1f);
			break;

			case CharacterAnimatorTesterMethod.DoMoveRight:
			Animator.DoMoveRight(1f);
			break;

			case CharacterAnimatorTesterMethod.DoWasPushedForward:
			Animator.DoWasPushedForward(1f);
			break;

			case CharacterAnimatorTesterMethod.DoWasPushedBackward:
			Animator.DoWasPushedBackward(1f);
			break;

			case CharacterAnimatorTesterMethod.DoWasPushedLeft:
			Animator.DoWasPushedLeft(1f);
			break;

			case CharacterAnimatorTesterMethod.DoWasPushedRight:
			Animator.DoWasPushedRight(1f);
			break;

			case CharacterAnimatorTesterMethod.DoWasHitFromFront:
			Animator.DoWasHitFromFront(currentEvent.IsCritical, currentEvent.IsDead);
			break;

			case CharacterAnimatorTesterMethod.DoWasHitFromBack:
			Animator.DoWasHitFromBack(currentEvent.IsCritical, currentEvent.IsDead);
			break;

			case CharacterAnimatorTesterMethod.DoWasHitFromLeft:
			Animator.DoWasHitFromLeft(currentEvent.IsCritical, currentEvent.IsDead);
			break;

			case CharacterAnimatorTesterMethod.DoWasHitFromRight:
			Animator.DoWasHitFromRight(currentEvent.IsCritical, currentEvent.IsDead);
			break;

			case CharacterAnimatorTesterMethod.AttackMainHand:
			{
				// Builds a combat event from this animator as the actor, the event's hit target,
				// the main-hand weapon, the critical and miss flags and the projectile target,
				// then starts it.
				PitCombatEvent combatEvent = new PitCombatEvent(Animator, currentEvent.OnHitEnemyTarget, Animator.MainHandWeapon, currentEvent.IsCritical, currentEvent.IsMiss, null, null, currentEvent.ProjectileTarget);
				combatEvent.Begin();
			}
			break;

			case CharacterAnimatorTesterMethod.AttackOffhand:
			{
				PitCombatEvent combatEvent = new PitCombatEvent(Animator, currentEvent.OnHitEnemyTarget, Animator.OffhandWeapon, currentEvent.IsCritical, currentEvent.IsMiss, null, null, currentEvent.ProjectileTarget);
				combatEvent.Begin();
			}
			break;

			case CharacterAnimatorTesterMethod.GuardOn:
			{
				Animator.SetIsGuarding(true);
			}
			break;

			case CharacterAnimatorTesterMethod.GuardOff:
			{
				Animator.SetIsGuarding(false);
			}
			break;
		}
	}
}
