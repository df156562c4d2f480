using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// This renders sample objects on each of the navigation tiles
/// depending on the blocking/not-blocking flag.
/// </summary>
[ExecuteInEditMode]
public class MapSceneryObjects : MonoBehaviour
{
    private const float TILE_SIZE = 3.0f;

    public bool GenerateTest;
    public MapSceneryObject[] Objects = new MapSceneryObject[0];

    private class Node
    {
        public readonly int X;
        public readonly int Y;
        public readonly bool Blocked;

        public Node(int x, int y, bool blocked)
        {
            X = x;
            Y = y;
            Blocked = blocked;
        }
    }

    /// <summary>
    /// Picks a random object whose blocking flag matches and that is still under its MaxInstances.
    /// It returns null only when no object has that flag at all.
    /// </summary>
    private GameObject GenerateRandom(bool isBlocking, Dictionary<MapSceneryObject, int> maxInstanceCounter)
    {
        List<MapSceneryObject> matches = new List<MapSceneryObject>(Objects.Length);

        foreach (var obj in Objects)
        {
            if (obj.BlocksMovement == isBlocking)
            {
                //Make sure this object can't be used unless it has not hit it's instance count limit
                int count;
                // An object that has never been used is missing from the dictionary, so count
                // stays 0. An object with MaxInstances of 0 or less therefore never passes here.
                maxInstanceCounter.TryGetValue(obj, out count);
                if (count < obj.MaxInstances)
                    matches.Add(obj);
            }
        }

        //This is mainly for testing - maybe all objects with max instances count have been used, so this allows us to use
        //objects that do nto meet the rule
        if (matches.Count <= 0)
        {
            // This fallback ignores MaxInstances, so limits are exceeded once every matching
            // object has been used up.
            matches.AddRange(Objects.Where(o => o.BlocksMovement == isBlocking));
        }

        if (matches.Count <= 0)
        {
            return null;
        }

        MapSceneryObject sampleObject = matches[Random.Range(0, matches.Count)];

        float yRot;
        switch (sampleObject.Rotation)
        {
            default:
                yRot = 0;
                break;

            case MapSceneryObjectRotation.Lock90Degrees:
                // The int overload excludes the upper bound, so this gives 0, 90, 180 or 270.
                yRot = Random.Range(0, 4) * 90;
                break;

            case MapSceneryObjectRotation.Full360Degrees:
                // Whole degrees only, from 0 to 359.
                yRot = Random.Range(0, 360);
                break;
        }

        GameObject result = Instantiate(sampleObject.Prefab);
        result.SetActive(true);
        result.transform.Rotate(0, yRot, 0);

        //Bookkeeping.
        int currentCount;
        maxInstanceCounter.TryGetValue(sampleObject, out currentCount);
        // The count is raised even for fallback picks, so the tally can pass MaxInstances.
        maxInstanceCounter[sampleObject] = currentCount + 1;

        return result;
    }

    /// <summary>
    /// Only blocking.Length is read, for both dimensions. The map must be square and each row must
    /// hold at least that many entries.
    /// </summary>
    public void Populate(bool[][] blocking, GameObject container, float mapOffsetX, float mapOffsetZ)
    {
        int size = blocking.Length;
        List<Node> list = new List<Node>(size*size);

        //Copy the nodes into a list, we'll remove used entries off of this list so
        //that the same sample object is not re-used for the same tile twice
        for (int i = 0; i < size; i++)
        {
            for (int j = 0; j < size; j++)
            {
                list.Add(new Node(i, j, blocking[i][j]));
            }
        }

        //Randomize the list
        int n = list.Count;
        // A Fisher-Yates shuffle. k runs from 0 to n inclusive because Random.Range(int, int)
        // excludes its maximum. Shuffling spreads capped objects randomly instead of filling the
        // low-index tiles first.
        while (n > 1)
        {
            n--;
            int k = Random.Range(0, n + 1);
            var value = list[k];
            list[k] = list[n];
            list[n] = value;
        }

        //This keeps track of how often each object was used, so we don't exceed max instance counts
        Dictionary<MapSceneryObject, int> maxInstanceCounter = new Dictionary<MapSceneryObject, int>();

        //Now finally assign an object to each tile.
        foreach (Node node in list)
        {
            var go = GenerateRandom(node.Blocked, maxInstanceCounter);

            if (go != null)
            {
                // Parenting keeps local values. The world position is set afterwards, so the tile
                // spot does not depend on the container's transform.
                go.transform.SetParent(container.transform, false);
                // Example: tile (2,1) with zero offsets lands at (6, 0, 3).
                go.transform.position = new Vector3(node.X*TILE_SIZE + mapOffsetX, 0, node.Y*TILE_SIZE + mapOffsetZ);
            }
            else if (node.Blocked)
            {
                // Only blocked tiles warn. An unblocked tile left without an object stays empty
                // silently.
                Debug.LogError("WARNING: NOT ENOUGH **BLOCKED* TILES TO COVER THE MAP! INCREASE MAX INSTANCES!");
            }
        }
    }
}
