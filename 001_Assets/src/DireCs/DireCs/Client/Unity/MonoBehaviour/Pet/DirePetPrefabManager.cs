using System.Collections.Generic;
using Brarator.Unity;
using ThePit.Logic;
using ThePit.Logic.Items;
using UnityEngine;

public class DirePetPrefabManager : SbManager<DirePetPrefabManager>
{
  public PitPetController Wisp;
  public PitPetController Dog;
  public PitPetController Cat;
  public PitPetController Kitten;
  public PitPetController Puppy;
  public PitPetController Chicken;
  public PitPetController Cow;
  public PitPetController Pig;
  public PitPetController Sheep;
  public PitPetController Goat;
  public PitPetController Bear;
  public PitPetController Boar;
  public PitPetController Rabbit;
  public PitPetController Fox;
  public PitPetController Stag;
  public PitPetController Wolf;
  public PitPetController Elephant;
  public PitPetController Lion;
  public PitPetController Rhino;
  public PitPetController Zebra;
  public PitPetController Hippo;
  public PitPetController Crocodile;
  public PitPetController Crow;
  public PitPetController Duck;
  public PitPetController Eagle;
  public PitPetController Owl;
  public PitPetController Pigeon;
  public PitPetController Seagull;
  public PitPetController Sparrow;

  protected override void OnManagerAwake()
  {
  }

  protected override void OnManagerStart()
  {
  }

  protected override void OnManagerDestroy()
  {
  }

  protected override void OnManagerUpdate()
  {
  }

  public IEnumerable<PitPetController> GetAll()
  {
    foreach (TrinketType trinket in PitConstants.PetTrinkets)
    {
      PitPetController prefab = Get(trinket, out int count);
      if (prefab != null && count == 1)
      {
        yield return prefab;
      }
    }
  }

  public static PitPetController Get(TrinketItem trinket, out int count)
  {
    return Get(trinket.Type, out count);
  }

  public static PitPetController Get(TrinketType trinket, out int count)
  {
    count = GetCount(trinket);

    switch (GetBaseType(trinket))
    {
      case TrinketType.BabyWisp:
        return SbManager<DirePetPrefabManager>.Instance.Wisp;

      case TrinketType.BabyDog:
        return SbManager<DirePetPrefabManager>.Instance.Dog;

      case TrinketType.BabyCat:
        return SbManager<DirePetPrefabManager>.Instance.Cat;

      case TrinketType.BabyKitten:
        return SbManager<DirePetPrefabManager>.Instance.Kitten;

      case TrinketType.BabyPuppy:
        return SbManager<DirePetPrefabManager>.Instance.Puppy;

      case TrinketType.BabyChicken:
        return SbManager<DirePetPrefabManager>.Instance.Chicken;

      case TrinketType.BabyCow:
        return SbManager<DirePetPrefabManager>.Instance.Cow;

      case TrinketType.BabyPig:
        return SbManager<DirePetPrefabManager>.Instance.Pig;

      case TrinketType.BabySheep:
        return SbManager<DirePetPrefabManager>.Instance.Sheep;

      case TrinketType.BabyGoat:
        return SbManager<DirePetPrefabManager>.Instance.Goat;

      case TrinketType.BabyBear:
        return SbManager<DirePetPrefabManager>.Instance.Bear;

      case TrinketType.BabyBoar:
        return SbManager<DirePetPrefabManager>.Instance.Boar;

      case TrinketType.BabyRabbit:
        return SbManager<DirePetPrefabManager>.Instance.Rabbit;

      case TrinketType.BabyFox:
        return SbManager<DirePetPrefabManager>.Instance.Fox;

      case TrinketType.BabyStag:
        return SbManager<DirePetPrefabManager>.Instance.Stag;

      case TrinketType.BabyWolf:
        return SbManager<DirePetPrefabManager>.Instance.Wolf;

      case TrinketType.BabyElephant:
        return SbManager<DirePetPrefabManager>.Instance.Elephant;

      case TrinketType.BabyLion:
        return SbManager<DirePetPrefabManager>.Instance.Lion;

      case TrinketType.BabyRhino:
        return SbManager<DirePetPrefabManager>.Instance.Rhino;

      case TrinketType.BabyZebra:
        return SbManager<DirePetPrefabManager>.Instance.Zebra;

      case TrinketType.BabyHippo:
        return SbManager<DirePetPrefabManager>.Instance.Hippo;

      case TrinketType.BabyCrocodile:
        return SbManager<DirePetPrefabManager>.Instance.Crocodile;

      case TrinketType.BabyCrow:
        return SbManager<DirePetPrefabManager>.Instance.Crow;

      case TrinketType.BabyDuck:
        return SbManager<DirePetPrefabManager>.Instance.Duck;

      case TrinketType.BabyEagle:
        return SbManager<DirePetPrefabManager>.Instance.Eagle;

      case TrinketType.BabyOwl:
        return SbManager<DirePetPrefabManager>.Instance.Owl;

      case TrinketType.BabyPigeon:
        return SbManager<DirePetPrefabManager>.Instance.Pigeon;

      case TrinketType.BabySeagull:
        return SbManager<DirePetPrefabManager>.Instance.Seagull;

      case TrinketType.BabySparrow:
        return SbManager<DirePetPrefabManager>.Instance.Sparrow;
    }

    return null;
  }

  private static int GetCount(TrinketType trinket)
  {
    switch (trinket)
    {
      // Single
      case TrinketType.BabyWisp:
      case TrinketType.BabyDog:
      case TrinketType.BabyCat:
      case TrinketType.BabyKitten:
      case TrinketType.BabyPuppy:
      case TrinketType.BabyChicken:
      case TrinketType.BabyCow:
      case TrinketType.BabyPig:
      case TrinketType.BabySheep:
      case TrinketType.BabyGoat:
      case TrinketType.BabyBear:
      case TrinketType.BabyBoar:
      case TrinketType.BabyRabbit:
      case TrinketType.BabyFox:
      case TrinketType.BabyStag:
      case TrinketType.BabyWolf:
      case TrinketType.BabyElephant:
      case TrinketType.BabyLion:
      case TrinketType.BabyRhino:
      case TrinketType.BabyZebra:
      case TrinketType.BabyHippo:
      case TrinketType.BabyCrocodile:
      case TrinketType.BabyCrow:
      case TrinketType.BabyDuck:
      case TrinketType.BabyEagle:
      case TrinketType.BabyOwl:
      case TrinketType.BabyPigeon:
      case TrinketType.BabySeagull:
      case TrinketType.BabySparrow:
        return 1;

      // Two
      case TrinketType.BabyWisp2:
      case TrinketType.BabyDog2:
      case TrinketType.BabyCat2:
      case TrinketType.BabyKitten2:
      case TrinketType.BabyPuppy2:
      case TrinketType.BabyChicken2:
      case TrinketType.BabyPig2:
      case TrinketType.BabySheep2:
      case TrinketType.BabyGoat2:
      case TrinketType.BabyRabbit2:
      case TrinketType.BabyFox2:
      case TrinketType.BabyWolf2:
      case TrinketType.BabyCrocodile2:
      case TrinketType.BabyCrow2:
      case TrinketType.BabyDuck2:
      case TrinketType.BabyEagle2:
      case TrinketType.BabyOwl2:
      case TrinketType.BabyPigeon2:
      case TrinketType.BabySeagull2:
      case TrinketType.BabySparrow2:
        return 2;

      // Three
      case TrinketType.Wisp4:
      case TrinketType.BabyChicken3:
      case TrinketType.Rabbit4:
      case TrinketType.Crow5:
      case TrinketType.Crow6:
      case TrinketType.Pigeon7:
      case TrinketType.Pigeon8:
      case TrinketType.Crow7:
        return 3;
    }

    return 0;
  }

  private static TrinketType GetBaseType(TrinketType trinket)
  {
    switch (trinket)
    {
      case TrinketType.BabyWisp2:
      case TrinketType.Wisp4:
        return TrinketType.BabyWisp;

      case TrinketType.BabyDog2:
        return TrinketType.BabyDog;

      case TrinketType.BabyCat2:
        return TrinketType.BabyCat;

      case TrinketType.BabyKitten2:
        return TrinketType.BabyKitten;

      case TrinketType.BabyPuppy2:
        return TrinketType.BabyPuppy;

      case TrinketType.BabyChicken2:
      case TrinketType.BabyChicken3:
        return TrinketType.BabyChicken;

      case TrinketType.BabyPig2:
        return TrinketType.BabyPig;

      case TrinketType.BabySheep2:
        return TrinketType.BabySheep;

      case TrinketType.BabyGoat2:
        return TrinketType.BabyGoat;

      case TrinketType.BabyRabbit2:
      case TrinketType.Rabbit4:
        return TrinketType.BabyRabbit;

      case TrinketType.BabyFox2:
        return TrinketType.BabyFox;

      case TrinketType.BabyWolf2:
        return TrinketType.BabyWolf;

      case TrinketType.BabyCrocodile2:
        return TrinketType.BabyCrocodile;

      case TrinketType.BabyCrow2:
      case TrinketType.Crow5:
        return TrinketType.BabyCrow;

      case TrinketType.BabyDuck2:
      case TrinketType.Crow6:
        return TrinketType.BabyDuck;

      case TrinketType.BabyEagle2:
        return TrinketType.BabyEagle;

      case TrinketType.BabyOwl2:
        return TrinketType.BabyOwl;

      case TrinketType.BabyPigeon2:
      case TrinketType.Pigeon7:
        return TrinketType.BabyPigeon;

      case TrinketType.BabySeagull2:
      case TrinketType.Pigeon8:
        return TrinketType.BabySeagull;

      case TrinketType.BabySparrow2:
      case TrinketType.Crow7:
        return TrinketType.BabySparrow;
    }

    return trinket;
  }
}
