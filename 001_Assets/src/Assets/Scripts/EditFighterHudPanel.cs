using System;
using System.Collections;
using TMPro;
using ThePit.Logic;
using ThePit.Logic.Battles;
using ThePit.Logic.Fighters;
using ThePit.Logic.Items;
using ThePit.Logic.Players;
using Brarator.Unity;
using Brarator.Unity.Utilities;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// The fighter editor: shows the fighter on the podium, changes its looks there and sends them with Apply.
/// </summary>
public class EditFighterHudPanel : DirePanelBase
{
	public const int PORTRAIT_SIZE = 256;

	#region Assigned Variables
	//-----------------------------------------------------------------------

	public Transform Podium;
	public Camera PortraitCamera;
	public TextMeshProUGUI FighterName;
	public TextMeshProUGUI VisualsText;

	//-----------------------------------------------------------------------
	#endregion

	#region Runtime Variables
	//-----------------------------------------------------------------------

	private PitFighter _fighter;
	private EditedFighter _edited;

	public static bool IsLoadPending { get; private set; }

	public FighterController ActiveFighterController { get; private set; }

	//-----------------------------------------------------------------------
	#endregion

	internal override void OnEscapePressed() => OnClick_Cancel();

	public void Set(PitFighter fighter)
	{
		DestroyFighterController();
		_fighter = fighter;
		_edited = new EditedFighter(fighter);
		FighterName.text = fighter.Name;
		RefreshVisualsText();
		StartCoroutine(LoadFighter(fighter, _edited));
	}

	protected override void OnPanelAwake() { }
	protected override void OnPanelStart() { }
	protected override void OnPanelDestroy() { }
	protected override void OnPanelShow() { }
	protected override void OnPanelHide()
	{
		// A load still running stops with the panel
		IsLoadPending = false;
		DestroyFighterController();
		_fighter = null;
		_edited = null;
	}
	protected override void OnPanelUpdate() { }

	private IEnumerator LoadFighter(PitFighter fighter, EditedFighter edited)
	{
		IsLoadPending = true;
		PopupManager.BlockUi("Loading Fighter\n'" + fighter.Name + "'", null, null, -1f);

		var prefabs = SbManager<DireFighterPrefabManager>.Instance;
		using (var loader = prefabs.GetLoader())
		{
			var loadResultTimeout = Time.time + 3;
			PitCharacter characterPrefab;
			while (!loader.TryLoadFighter(fighter, out characterPrefab) && Time.time <= loadResultTimeout)
			{
				yield return new WaitForEndOfFrame();
			}
			if (null == characterPrefab)
			{
				characterPrefab = loader.GetFallbackInstance();
			}

			if (_edited == edited)
			{
				var character = Object.Instantiate(characterPrefab.gameObject).GetComponent<PitCharacter>();
				character.transform.position = Podium.position;
				character.transform.rotation = Podium.rotation;

				var fighterControl = character.gameObject.AddComponent<FighterController>();
				fighterControl.SetFighter(edited);
				fighterControl.DestroyUnusedMaterials();
				ActiveFighterController = fighterControl;
			}
		}

		PopupManager.UnblockUi();
		IsLoadPending = false;
	}

	private void DestroyFighterController()
	{
		if (ActiveFighterController != null)
		{
			Destroy(ActiveFighterController.gameObject);
		}
		ActiveFighterController = null;
	}

	private void RefreshVisualsText()
	{
		VisualsText.text = "Hair " + _edited.HairType + " - Hair Color " + _edited.HairColor + " - Skin " + _edited.SkinColor + "\n" +
		                   "Pedestal " + _edited.Pedestal + " - Pose " + _edited.Pose + " - Background " + _edited.PortraitBackground;
	}

	private void OnEdited()
	{
		_edited.LastChangedId++;
		RefreshVisualsText();
	}

	#region Button Events
	//-----------------------------------------------------------------------

	public void OnClick_NextHairType()
	{
		_edited.HairType++;
		OnEdited();
	}

	public void OnClick_NextHairColor()
	{
		_edited.HairColor++;
		OnEdited();
	}

	public void OnClick_NextSkinColor()
	{
		_edited.SkinColor++;
		OnEdited();
	}

	public void OnClick_NextPose()
	{
		_edited.Pose++;
		OnEdited();
	}

	public void OnClick_NextPortraitBackground()
	{
		_edited.PortraitBackground++;
		OnEdited();
	}

	public void OnClick_NextPedestal()
	{
		// Every pedestal but NULL, in turn
		var count = Enum.GetValues(typeof(FighterPortraitPedestal)).Length;
		_edited.Pedestal = (FighterPortraitPedestal)((int)_edited.Pedestal % (count - 1) + 1);
		OnEdited();
	}

	public void OnClick_Apply()
	{
		ClientManager.Client.DoFighterApplyVisualChanges(_fighter, _edited.HairType, _edited.HairColor, _edited.SkinColor,
			_edited.Pedestal, _edited.Pose, _edited.PortraitBackground);
		UiManager.SetUpdateGameMode();
	}

	public void OnClick_Cancel()
	{
		UiManager.SetUpdateGameMode();
	}

	public void OnClick_TakePortrait()
	{
		// The podium camera renders the fighter once into a portrait-sized texture for the portrait builder
		var target = RenderTexture.GetTemporary(PORTRAIT_SIZE, PORTRAIT_SIZE, 24);
		PortraitCamera.targetTexture = target;
		PortraitCamera.Render();
		PortraitCamera.targetTexture = null;
		var texture = FileHelper.RenderTextureToTexture2D(target);
		RenderTexture.ReleaseTemporary(target);
		PanelManager.ShowPanel<PortraitBuilderPanel>().Set(_fighter, texture);
	}

	//-----------------------------------------------------------------------
	#endregion

	/// <summary>
	/// The fighter as it looks with the changes made so far.
	/// </summary>
	private class EditedFighter : IPitFighter
	{
		private readonly PitFighter _fighter;

		public EditedFighter(PitFighter fighter)
		{
			_fighter = fighter;
			HairType = fighter.Visuals.HairType;
			HairColor = fighter.Visuals.HairColor;
			SkinColor = fighter.Visuals.SkinColor;
			Pedestal = fighter.Visuals.Pedestal;
			Pose = fighter.Visuals.Pose;
			PortraitBackground = fighter.Visuals.PortraitBackground;
		}

		public int LastChangedId { get; set; }
		public byte HairType { get; set; }
		public byte HairColor { get; set; }
		public byte SkinColor { get; set; }
		public FighterPortraitPedestal Pedestal { get; set; }
		public byte Pose { get; set; }
		public byte PortraitBackground { get; set; }

		public FighterInstance MyInstance { get { return _fighter.Instance; } }
		public int Id { get { return _fighter.Id; } }
		public string Name { get { return _fighter.Name; } }
		public FighterAiType AiType { get { return _fighter.AiType; } }
		public FighterType Type { get { return _fighter.Type; } }
		public RaceType Race { get { return _fighter.Race; } }
		public int Level { get { return _fighter.Level; } }
		public SexType Sex { get { return _fighter.Sex; } }
		public bool ShowHelm { get { return _fighter.Visuals.ShowHelm; } }
		public bool ShowVanity { get { return _fighter.Visuals.ShowVanity; } }
		public WeaponItem MainHand { get { return _fighter.MainHand; } }
		public WeaponItem Offhand { get { return _fighter.Offhand; } }
		public ArmorItem Armor { get { return _fighter.Armor; } }
		public TrinketItem Trinket { get { return _fighter.Trinket; } }
		public PitPlayer Player { get { return _fighter.Player; } }
	}
}
