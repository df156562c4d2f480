/*
 * Lays out test fighter assets in a grid and tears them down again. AssetDef names one race, sex
 * and armor combination, and BatchLoadDef groups such definitions under a name. AssetLoader keeps
 * the spawned instances, an optional FighterPrefabLoader and a grid cursor. GetNextPosition
 * advances the cursor, and UnloadAssets destroys the instances, disposes the loader and rewinds
 * the cursor to startPosition.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Brarator.Unity;
using ThePit.Logic;
using ThePit.Logic.Fighters;
using ThePit.Logic.Items;

namespace ThePit.Testing
{
    [Serializable]
    public class AssetDef
    {
        public RaceType race;
        public SexType sex;
        public ArmorType armor;

        /// <summary>
        /// Formats as race:sex:armor, using the enum value names.
        /// </summary>
        public override string ToString()
        {
            return race + ":" + sex + ":" + armor;
        }
    }

    [Serializable]
    public class BatchLoadDef
    {
        public string batchName;
        public List<AssetDef> assetDefs;
    }

    public class AssetLoader : MonoBehaviour
    {
        public ConsoleLog console;
        public List<AssetDef> assetDefs;

        public Vector3 startPosition;
        public float offsetX;
        public float offsetZ;
        public int rowCap;

        private Vector3 _curPos;
        private int _curX;
        private int _curZ;
        FighterPrefabLoader _loader;
        private readonly List<GameObject> _instances = new List<GameObject>();

        public void LoadAssetDefs()
        {
        }

        public void UnloadAssets()
        {
            // Removes entries from the end of the list one at a time and destroys each, so the
            // loop ends once the list is empty.
            while (0 < _instances.Count)
            {
                GameObject go = _instances.Last();
                _instances.Remove(go);
                Destroy(go);
            }
            if (_loader != null)
            {
                _loader.Dispose();
                _loader = null;
            }
            _curPos = startPosition;
            _curX = 0;
            _curZ = 0;
        }

        private void Start()
        {
            _curPos = startPosition;
        }

        private Vector3 GetNextPosition()
        {
            // With rowCap 2, the calls return startPosition, then one and two offsetX steps to the
            // right, then a new row at x = startPosition.x, y 0 and z = offsetZ, after which _curX
            // counts up from 0 again.
            if (_curX == 0 && _curZ == 0)
            {
                _curX++; //then curX is 1.
                _curPos = startPosition;
                return startPosition;
            }
            else if (_curX <= rowCap)
            {
                _curX++;
                _curPos = _curPos + new Vector3(offsetX, 0, 0);
                return _curPos;
            }
            else
            {
                _curX = 0;
                _curZ++;
                _curPos = new Vector3(startPosition.x, 0, offsetZ * _curZ);
                return _curPos;
            }
        }
    }

}
