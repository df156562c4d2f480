/*
 * Maps pet trinket types to the pet prefabs held on the manager's singleton instance. Get splits a
 * trinket into two parts: GetCount gives how many pets the trinket stands for (1, 2, 3, or 0 when
 * the type is not listed), and GetBaseType folds any multiple variant such as Crow_X3 down to its
 * single pet, whose prefab field is returned. GetAll walks the game's list of pet trinkets and
 * yields the prefab for each single-count entry, so the multiple variants do not add that prefab
 * again. The lifecycle hooks do nothing.
 */
using System.Collections.Generic;
using Brarator.Unity;
using ThePit.Logic;
using ThePit.Logic.Items;
using UnityEngine;

public class DirePetPrefabManager : SbManager<DirePetPrefabManager>
{
  /// <summary>
  /// One prefab per base pet; Get reads these through the singleton, and a field left unassigned
  /// makes Get return null for that pet and all its multiples.
  /// </summary>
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
      // Keeping only count 1 stops the X2 and X3 entries from yielding the same base prefab again;
      // unknown types give count 0 and are skipped as well.
      if (prefab != null && count == 1)
      {
        yield return prefab;
      }
    }
  }

  /// <summary>
  /// Shorthand that forwards the item's type.
  /// </summary>
  public static PitPetController Get(TrinketItem trinket, out int count)
  {
    return Get(trinket.Type, out count);
  }

  public static PitPetController Get(TrinketType trinket, out int count)
  {
    // The count is worked out from the original type before folding; for Rabbit_X3 it is 3, and
    // the prefab returned is Rabbit.
    count = GetCount(trinket);

    // A type that GetBaseType does not fold and that is not a base pet reaches no case and ends up
    // as null, with count 0 from GetCount.
    switch (GetBaseType(trinket))
    {
      case TrinketType.Wisp:
        return SbManager<DirePetPrefabManager>.Instance.Wisp;

      case TrinketType.Dog:
        return SbManager<DirePetPrefabManager>.Instance.Dog;

      case TrinketType.Cat:
        return SbManager<DirePetPrefabManager>.Instance.Cat;

      case TrinketType.Kitten:
        return SbManager<DirePetPrefabManager>.Instance.Kitten;

      case TrinketType.Puppy:
        return SbManager<DirePetPrefabManager>.Instance.Puppy;

      case TrinketType.Chicken:
        return SbManager<DirePetPrefabManager>.Instance.Chicken;

      case TrinketType.Cow:
        return SbManager<DirePetPrefabManager>.Instance.Cow;

      case TrinketType.Pig:
        return SbManager<DirePetPrefabManager>.Instance.Pig;

      case TrinketType.Sheep:
        return SbManager<DirePetPrefabManager>.Instance.Sheep;

      case TrinketType.Goat:
        return SbManager<DirePetPrefabManager>.Instance.Goat;

      case TrinketType.Bear:
        return SbManager<DirePetPrefabManager>.Instance.Bear;

      case TrinketType.Boar:
        return SbManager<DirePetPrefabManager>.Instance.Boar;

      case TrinketType.Rabbit:
        return SbManager<DirePetPrefabManager>.Instance.Rabbit;

      case TrinketType.Fox:
        return SbManager<DirePetPrefabManager>.Instance.Fox;

      case TrinketType.Stag:
        return SbManager<DirePetPrefabManager>.Instance.Stag;

      case TrinketType.Wolf:
        return SbManager<DirePetPrefabManager>.Instance.Wolf;

      case TrinketType.Elephant:
        return SbManager<DirePetPrefabManager>.Instance.Elephant;

      case TrinketType.Lion:
        return SbManager<DirePetPrefabManager>.Instance.Lion;

      case TrinketType.Rhino:
        return SbManager<DirePetPrefabManager>.Instance.Rhino;

      case TrinketType.Zebra:
        return SbManager<DirePetPrefabManager>.Instance.Zebra;

      case TrinketType.Hippo:
        return SbManager<DirePetPrefabManager>.Instance.Hippo;

      case TrinketType.Crocodile:
        return SbManager<DirePetPrefabManager>.Instance.Crocodile;

      case TrinketType.Crow:
        return SbManager<DirePetPrefabManager>.Instance.Crow;

      case TrinketType.Duck:
        return SbManager<DirePetPrefabManager>.Instance.Duck;

      case TrinketType.Eagle:
        return SbManager<DirePetPrefabManager>.Instance.Eagle;

      case TrinketType.Owl:
        return SbManager<DirePetPrefabManager>.Instance.Owl;

      case TrinketType.Pigeon:
        return SbManager<DirePetPrefabManager>.Instance.Pigeon;

      case TrinketType.Seagull:
        return SbManager<DirePetPrefabManager>.Instance.Seagull;

      case TrinketType.Sparrow:
        return SbManager<DirePetPrefabManager>.Instance.Sparrow;
    }

    return null;
  }

  private static int GetCount(TrinketType trinket)
  {
    // Only the multiples listed here exist in this mapping; Cow, Bear, Boar, Stag, Elephant, Lion,
    // Rhino, Zebra and Hippo have no X2 case, and only eight pets have an X3.
    switch (trinket)
    {
      // Single
      case TrinketType.Wisp:
      case TrinketType.Dog:
      case TrinketType.Cat:
      case TrinketType.Kitten:
      case TrinketType.Puppy:
      case TrinketType.Chicken:
      case TrinketType.Cow:
      case TrinketType.Pig:
      case TrinketType.Sheep:
      case TrinketType.Goat:
      case TrinketType.Bear:
      case TrinketType.Boar:
      case TrinketType.Rabbit:
      case TrinketType.Fox:
      case TrinketType.Stag:
      case TrinketType.Wolf:
      case TrinketType.Elephant:
      case TrinketType.Lion:
      case TrinketType.Rhino:
      case TrinketType.Zebra:
      case TrinketType.Hippo:
      case TrinketType.Crocodile:
      case TrinketType.Crow:
      case TrinketType.Duck:
      case TrinketType.Eagle:
      case TrinketType.Owl:
      case TrinketType.Pigeon:
      case TrinketType.Seagull:
      case TrinketType.Sparrow:
        return 1;

      // Two
      case TrinketType.Wisp_X2:
      case TrinketType.Dog_X2:
      case TrinketType.Cat_X2:
      case TrinketType.Kitten_X2:
      case TrinketType.Puppy_X2:
      case TrinketType.Chicken_X2:
      case TrinketType.Pig_X2:
      case TrinketType.Sheep_X2:
      case TrinketType.Goat_X2:
      case TrinketType.Rabbit_X2:
      case TrinketType.Fox_X2:
      case TrinketType.Wolf_X2:
      case TrinketType.Crocodile_X2:
      case TrinketType.Crow_X2:
      case TrinketType.Duck_X2:
      case TrinketType.Eagle_X2:
      case TrinketType.Owl_X2:
      case TrinketType.Pigeon_X2:
      case TrinketType.Seagull_X2:
      case TrinketType.Sparrow_X2:
        return 2;

      // Three
      case TrinketType.Wisp_X3:
      case TrinketType.Chicken_X3:
      case TrinketType.Rabbit_X3:
      case TrinketType.Crow_X3:
      case TrinketType.Duck_X3:
      case TrinketType.Pigeon_X3:
      case TrinketType.Seagull_X3:
      case TrinketType.Sparrow_X3:
        return 3;
    }

    // Unlisted types count as 0 pets, which also keeps them out of GetAll.
    return 0;
  }

  private static TrinketType GetBaseType(TrinketType trinket)
  {
    // Each multiple here must match an entry in GetCount, or Get would return a prefab with the
    // wrong count.
    switch (trinket)
    {
      case TrinketType.Wisp_X2:
      case TrinketType.Wisp_X3:
        return TrinketType.Wisp;

      case TrinketType.Dog_X2:
        return TrinketType.Dog;

      case TrinketType.Cat_X2:
        return TrinketType.Cat;

      case TrinketType.Kitten_X2:
        return TrinketType.Kitten;

      case TrinketType.Puppy_X2:
        return TrinketType.Puppy;

      case TrinketType.Chicken_X2:
      case TrinketType.Chicken_X3:
        return TrinketType.Chicken;

      case TrinketType.Pig_X2:
        return TrinketType.Pig;

      case TrinketType.Sheep_X2:
        return TrinketType.Sheep;

      case TrinketType.Goat_X2:
        return TrinketType.Goat;

      case TrinketType.Rabbit_X2:
      case TrinketType.Rabbit_X3:
        return TrinketType.Rabbit;

      case TrinketType.Fox_X2:
        return TrinketType.Fox;

      case TrinketType.Wolf_X2:
        return TrinketType.Wolf;

      case TrinketType.Crocodile_X2:
        return TrinketType.Crocodile;

      case TrinketType.Crow_X2:
      case TrinketType.Crow_X3:
        return TrinketType.Crow;

      case TrinketType.Duck_X2:
      case TrinketType.Duck_X3:
        return TrinketType.Duck;

      case TrinketType.Eagle_X2:
        return TrinketType.Eagle;

      case TrinketType.Owl_X2:
        return TrinketType.Owl;

      case TrinketType.Pigeon_X2:
      case TrinketType.Pigeon_X3:
        return TrinketType.Pigeon;

      case TrinketType.Seagull_X2:
      case TrinketType.Seagull_X3:
        return TrinketType.Seagull;

      case TrinketType.Sparrow_X2:
      case TrinketType.Sparrow_X3:
        return TrinketType.Sparrow;
    }

    // Base pets and unknown types pass through unchanged, so Get's switch handles both single
    // trinkets and values that lead to null.
    return trinket;
  }
}
