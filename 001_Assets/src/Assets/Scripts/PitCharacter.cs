/*
 * Drives the look and visual reactions of one character model. Awake deactivates the trigger
 * objects, creates the Bottom and Forward marker children, finds the child animator and caches the
 * skinned mesh renderers that the outline setters later edit. SetRace stores the race that OnHit
 * and OnDeath use to look up effect prefabs, and it swaps the ground effect. SetHair, SetArmor and
 * SetSkin pass their choices on to the part components. Hit, death, footstep and attack-begin
 * calls restart their trigger objects, and hit and death also spawn effects under Center.
 */
using System.Collections.Generic;
using ThePit.Logic;
using ThePit.Logic.Fighters;
using UnityEngine;
using Brarator.Unity;

[DisallowMultipleComponent]
public class PitCharacter : MonoBehaviour
{
	public GameObject Top;
	public GameObject Center;
	public GameObject Helmet;
	public bool ShowHairWithHelmet;
	public PitCharacterSkin[] Hairs = new PitCharacterSkin[0];
	public PitCharacterArmor[] ArmorParts = new PitCharacterArmor[0];
	public PitCharacterSkin[] SkinParts = new PitCharacterSkin[0];
	public GameObject[] Vanity;
	public GameObject MP_HeadTop;
	public GameObject MP_PortraitLookAt;
	public GameObject MP_LeftShoulder;
	public GameObject MP_RightShoulder;
	public GameObject MP_RightHand;
	public GameObject MP_LeftHand;
	public GameObject MP_Shield;
	public GameObject MP_LeftHipHolster;
	public GameObject MP_RightHipHolster;
	public GameObject MP_BackHolster;
	public GameObject[] TriggerOnDeath;
	public GameObject[] TriggerOnWasHit;
	public GameObject[] TriggerOnFootstep;
	public GameObject[] TriggerOnMagicBegin;

	public bool CanBeBald = true;

	private GameObject _forward;
	private GameObject _bottom;
	private PitCharacterAnimator _animator;
	private RaceType _race;
	private GameObject _lastGroundEffectPrefab;
	private GameObject _groundEffect;
	private SkinnedMeshRenderer[] _smrs;
	public GameObject Forward
	{
		get
		{
			return _forward;
		}
	}

	public GameObject Bottom
	{
		get
		{
			return _bottom;
		}
	}

	public PitCharacterAnimator Animator
	{
		get
		{
			return _animator;
		}
	}

	private void Awake()
	{
		// Starting these objects inactive lets the first Trigger call enable them.
		Disable(TriggerOnDeath);
		Disable(TriggerOnWasHit);
		Disable(TriggerOnFootstep);
		Disable(TriggerOnMagicBegin);

		_bottom = new GameObject("Bottom");
		_bottom.transform.SetParent(transform, false);
		_bottom.transform.position = Vector3.zero;

		_forward = new GameObject("Forward");
		_forward.transform.SetParent(transform, false);
		Vector3 pos = Vector3.forward;
		// Forward takes its height from Center's world height.
		pos.y = Center.transform.position.y;
		_forward.transform.position = pos;

		_animator = GetComponentInChildren<PitCharacterAnimator>();

		DiscoverSkinnedMeshRenderers();
	}

	public void DiscoverSkinnedMeshRenderers()
	{
		// The outline setters use this cached array, so call this again after renderers are added
		// or swapped.
		_smrs = GetComponentsInChildren<SkinnedMeshRenderer>();
	}

	public void SetOutlineColor(Color32 color)
	{
		foreach (SkinnedMeshRenderer smr in _smrs)
		{
			// Renderer.material gives this renderer its own material instance, so the outline
			// change does not reach other characters that share the asset. Renderers whose shader
			// lacks the property are skipped.
			if (smr != null && smr.enabled && smr.material.HasProperty("_OutlineColor"))
			{
				smr.material.SetColor("_OutlineColor", (Color)color);
			}
		}
	}

	public void SetOutlineWidth(float width)
	{
		foreach (SkinnedMeshRenderer smr in _smrs)
		{
			if (smr != null && smr.enabled && smr.material.HasProperty("_OutlineWidth"))
			{
				smr.material.SetFloat("_OutlineWidth", width);
			}
		}
	}

	public void SetRace(RaceType race, bool isVanityOn)
	{
		_race = race;
		if (Vanity != null && Vanity.Length > 0)
		{
			foreach (GameObject vanity in Vanity)
			{
				// Only objects whose active state differs from the wanted one are touched.
				if (vanity != null && vanity.activeSelf != isVanityOn)
				{
					vanity.SetActive(isVanityOn);
				}
			}
		}

		GameObject prefab = SbManager<DireEffectsPrefabManager>.Instance.GetGroundEffect(race, isVanityOn);
		// When there is no prefab for this race and vanity combination, any current ground effect
		// is removed.
		if (prefab == null)
		{
			_lastGroundEffectPrefab = null;
			if (_groundEffect != null)
			{
				Destroy(_groundEffect);
			}
		}
		else if (_lastGroundEffectPrefab != prefab || _groundEffect == null)
		{
			// Instantiates a new effect only when the prefab changed or the previous instance was
			// destroyed elsewhere, so repeated calls with the same race keep the existing effect.
			_lastGroundEffectPrefab = prefab;
			if (_groundEffect != null)
			{
				Destroy(_groundEffect);
			}

			_groundEffect = Instantiate<GameObject>(prefab);
			_groundEffect.transform.SetParent(transform, false);
			// Local position zero places the effect at the character's pivot.
			_groundEffect.transform.localPosition = Vector3.zero;
		}
	}

	public void SetHair(bool showHelm, byte hairType, byte hairColor)
	{
		// A missing Helmet object is treated as no helmet, so the hair is shown.
		if (showHelm && Helmet != null)
		{
			Helmet.SetActive(true);

			if (ShowHairWithHelmet)
			{
				TurnHairOn(hairType, hairColor);
			}
			else
			{
				// Passing null as the exclusion hides every hair.
				HideAllHair(null);
			}
		}
		else
		{
			if (Helmet != null)
			{
				Helmet.SetActive(false);
			}

			TurnHairOn(hairType, hairColor);
		}
	}

	private void TurnHairOn(byte hairType, byte hairColor)
	{
		PitCharacterSkin hair = GetHair(hairType);
		// Hides all other hair first. When GetHair returns null (bald), every hair ends up hidden.
		HideAllHair(hair);
		if (hair != null)
		{
			hair.Show(hairColor);
		}
	}

	private void HideAllHair(PitCharacterSkin exclude)
	{
		foreach (PitCharacterSkin hair in Hairs)
		{
			if (hair != null && hair != exclude)
			{
				hair.Hide();
			}
		}
	}

	public void SetArmor(RarityType rarity)
	{
		foreach (PitCharacterArmor armor in ArmorParts)
		{
			if (armor != null ) {
				armor.Show(rarity);
			}
		}
	}

	public void SetSkin(byte skinColor)
	{
		foreach (PitCharacterSkin skin in SkinParts)
		{
			if (skin != null) {
				skin.Show(skinColor);
			}
		}
	}

	private PitCharacterSkin GetHair(byte hairType)
	{
		if (Hairs.Length == 0)
		{
			return null;
		}

		int index;
		if (CanBeBald)
		{
			// Bald is the extra slot past the end. With 3 hairs, hairType 7 gives 7 % 4 = 3, which
			// is out of range and returns null, while hairType 5 gives index 1.
			index = hairType % (Hairs.Length + 1);
		}
		else
		{
			// Without the bald slot, every value maps to a hair: with 3 hairs, 7 % 3 = 1.
			index = hairType % Hairs.Length;
		}

		return (index >= Hairs.Length) ? null : Hairs[index];
	}

	public void OnHit(bool isCritical)
	{
		Trigger(TriggerOnWasHit);
		
		GameObject prefab = SbManager<DireEffectsPrefabManager>.Instance.GetOnHit(_race, isCritical);
		if (prefab != null)
		{
            // Passing false for worldPositionStays keeps the prefab's local offset relative to
            // Center.
            GameObject effect = Instantiate<GameObject>(prefab);
			effect.transform.SetParent(Center.transform, false);
		}
	}
	public void OnDeath(bool isCritical)
	{
		Trigger(TriggerOnDeath);

		if (isCritical)
		{
			// A critical death hides all child renderers. The death effect is instantiated after
			// this list is taken, so its renderers stay visible.
			Renderer[] renderers = GetComponentsInChildren<Renderer>();
			foreach (Renderer renderer in renderers)
			{
				if (renderer != null)
				{
					renderer.enabled = false;
				}
			}
		}

		GameObject prefab = SbManager<DireEffectsPrefabManager>.Instance.GetOnDeath(_race, isCritical);
		if (prefab != null)
		{
			GameObject effect = Instantiate<GameObject>(prefab);
			effect.transform.SetParent(Center.transform, false);
		}
	}

	public void OnFootstep()
	{
		Trigger(TriggerOnFootstep);
	}

	public void OnAttackBegin()
	{
		Trigger(TriggerOnMagicBegin);
	}

	/// <summary>
	/// Yields lazily: skin colour materials first, then armor rarity materials, skipping null
	/// material slots. Hair materials are not included.
	/// </summary>
	public IEnumerable<Material> GetAllMaterials()
	{
		foreach (PitCharacterSkin skin in SkinParts)
		{
			if (skin.Color01 != null)
			{
				yield return skin.Color01;
			}

			if (skin.Color02 != null)
			{
				yield return skin.Color02;
			}

			if (skin.Color03 != null)
			{
				yield return skin.Color03;
			}

			if (skin.Color04 != null)
			{
				yield return skin.Color04;
			}

			if (skin.Color05 != null)
			{
				yield return skin.Color05;
			}
		}

		foreach (PitCharacterArmor armor in ArmorParts)
		{
			if (armor.Rarity01 != null)
			{
				yield return armor.Rarity01;
			}

			if (armor.Rarity02 != null)
			{
				yield return armor.Rarity02;
			}

			if (armor.Rarity03 != null)
			{
				yield return armor.Rarity03;
			}

			if (armor.Rarity04 != null)
			{
				yield return armor.Rarity04;
			}

			if (armor.Rarity05 != null)
			{
				yield return armor.Rarity05;
			}

			if (armor.Rarity06 != null)
			{
				yield return armor.Rarity06;
			}
		}
	}

	public void DestroyUnusedArmorMaterials()
	{
		foreach (PitCharacterArmor armor in ArmorParts)
		{
			if (armor != null) {
				armor.DestroyUnusedMaterials();
			}
		}
	}

	public void DestroyUnusedSkinMaterials()
	{
		foreach (PitCharacterSkin skin in SkinParts)
		{
			if (skin != null) {
				skin.DestroyUnusedMaterials();
			}
		}
		// Hair entries are skin components too, so they are cleaned up along with the skin.
		foreach (PitCharacterSkin hair in Hairs)
		{
			if (hair != null) {
				hair.DestroyUnusedMaterials();
			}
		}
	}

	private static void Disable(IEnumerable<GameObject> objs)
	{
		if (objs != null)
		{
			foreach (GameObject obj in objs)
			{
				if (obj != null)
				{
					obj.SetActive(false);
				}
			}
		}
	}

	private static void Trigger(IEnumerable<GameObject> objs)
	{
		if (objs != null)
		{
			foreach (GameObject obj in objs)
			{
				if (obj != null)
				{
					// Deactivating first restarts objects that are already active, so their enable
					// logic runs again on each call.
					obj.SetActive(false);
					obj.SetActive(true);
				}
			}
		}
	}
}
