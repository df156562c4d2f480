/*
 * Holds the fighter asset bundle index and a fallback character, and builds a new
 * FighterPrefabLoader from them on every GetLoader call.
 */
using UnityEngine;
using Brarator.Unity;

public class DireFighterPrefabManager : SbManager<DireFighterPrefabManager>
{
    public DireAssetBundleIndex direAssetBundles;
    public PitCharacter CharacterFallback;
	
	protected override void OnManagerAwake() { }
	
	protected override void OnManagerStart() { }
	
	protected override void OnManagerDestroy() { }
	
	protected override void OnManagerUpdate() { }

    public FighterPrefabLoader GetLoader()
    {
        return new FighterPrefabLoader(direAssetBundles.fighterBundleConfig, CharacterFallback);
    }
}
