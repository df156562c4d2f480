/*
 * Serializable settings that pair a prefab with a rotation setting, a movement-blocking flag and
 * an instance cap that defaults to 999.
 */
using ThePit.Logic.Battles;
using ThePit.Logic.Dungeons;
using UnityEngine;

[System.Serializable]
public class MapSceneryObject {
    public GameObject Prefab;
    public MapSceneryObjectRotation Rotation;
    public bool BlocksMovement;
    public int MaxInstances = 999;
}
