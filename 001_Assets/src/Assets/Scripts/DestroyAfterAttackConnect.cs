/*
 * Static Execute finds every active instance and has each one schedule its own GameObject's
 * destruction after Delay seconds. The _triggered flag means repeated calls schedule it only once.
 */
using System;
using UnityEngine;

[DisallowMultipleComponent]
public class DestroyAfterAttackConnect : MonoBehaviour
{
	private bool _triggered;
	public float Delay = 3f;

	private void OnAttackConnect()
	{
		if (_triggered)
		{
			return;
		}
		_triggered = true;

		if (this.gameObject != null)
		{
			UnityEngine.Object.Destroy(this.gameObject, Delay);
		}
	}

	public static void Execute()
	{
		DestroyAfterAttackConnect[] scripts = FindObjectsOfType<DestroyAfterAttackConnect>();
		if (scripts != null && scripts.Length > 0)
		{
			for (int i = 0; i < scripts.Length; ++i)
			{
				if (scripts[i] != null)
				{
					scripts[i].OnAttackConnect();
				}
			}
		}
	}
}
