/*
 * Builds the scene objects for one dungeon grid node from arrays of prefab variants. It seeds a
 * random generator from the dungeon id and node coordinates, so the same node gets the same
 * variants each time it is built. Create is the entry point. A scenery node tries one whole-tile
 * prefab; otherwise BuildFullTile lays ground, four corner pieces, and walls and props on each
 * side with no neighbour. GetPathGroundOverride replaces the plain ground with a path shape chosen
 * from which neighbours exist. Every random draw shifts the ones after it, so the order of calls
 * fixes the result.
 */
using NUtility.Shared;
using System;
using ThePit.Logic;
using ThePit.Logic.Battles;
using ThePit.Logic.Dungeons;
using UnityEngine;

/// <summary>
/// Serializable so Unity can store each instance as a field of the prefab manager, with its arrays
/// and flags filled in the inspector.
/// </summary>
[Serializable]
public class DungeonNodeBuilder
{
	/// <summary>
	/// Plain ground variants, used when no path override is placed; Validate demands at least one,
	/// and the manager falls back to DefaultNode when this is empty.
	/// </summary>
	public GameObject[] Grounds;
	public GameObject[] CornerWallProps;
	public GameObject[] EdgeWallProps;
	public GameObject[] CornerWalls;
	public GameObject[] EdgeWalls;
	/// <summary>
	/// Whole-tile replacements for scenery nodes; if this yields nothing, the scenery node is built
	/// as a normal full tile.
	/// </summary>
	public GameObject[] SceneryOverride;
	/// <summary>
	/// Every entry is instantiated on every node, unrotated at the node origin, with no random
	/// draw.
	/// </summary>
	public GameObject[] EffectPrefabs;
	/// <summary>
	/// Path-shaped ground pieces picked by GetPathGroundOverride; an empty array means that shape
	/// falls back to Grounds.
	/// </summary>
	public GameObject[] PathGroundOverride_DeadEnd;
	public GameObject[] PathGroundOverride_Tee;
	public GameObject[] PathGroundOverride_Straight;
	public GameObject[] PathGroundOverride_Cross;
	public GameObject[] PathGroundOverride_Corner;
	/// <summary>
	/// When set, each corner wall is skipped if rng.Next(3) returns 0; when clear no draw is made,
	/// so toggling it changes every later pick on the node.
	/// </summary>
	public bool CanHaveEmptyCorners;
	/// <summary>
	/// Same skip rule as CanHaveEmptyCorners, applied to the four corner props.
	/// </summary>
	public bool CanHaveEmptyCornerProps;
	public bool CanHaveEmptyEdgeProps;
	/// <summary>
	/// Besides fixing the rotation, this skips a random draw, which shifts all later picks on the
	/// node.
	/// </summary>
	public bool DoNotRotateGround;
	public bool DoNotRotateScenery;

	/// <summary>
	/// Throws on the first problem found: Grounds null or empty, or a null entry in any array.
	/// Arrays other than Grounds may be empty. The map and weather values only label the message.
	/// </summary>
	public void Validate(MapType map, MapWeather weather)
	{
		if (Grounds == null || Grounds.Length == 0)
			throw new Exception("DungeonNodeBuilder: No Grounds Found " + map + ":" + weather);

		foreach (var a in Grounds)
			if (a == null)
				throw new Exception("DungeonNodeBuilder: NULL Ground " + map + ":" + weather);

		foreach (var a in SceneryOverride)
			if (a == null)
				throw new Exception("DungeonNodeBuilder: NULL SceneryOverride " + map + ":" + weather);

		foreach (var a in EffectPrefabs)
			if (a == null)
				throw new Exception("DungeonNodeBuilder: NULL EffectPrefab " + map + ":" + weather);

		foreach (var a in CornerWallProps)
			if (a == null)
				throw new Exception("DungeonNodeBuilder: NULL CornerWallProp " + map + ":" + weather);

		foreach (var a in EdgeWallProps)
			if (a == null)
				throw new Exception("DungeonNodeBuilder: NULL EdgeWallProp " + map + ":" + weather);

		foreach (var a in CornerWalls)
			if (a == null)
				throw new Exception("DungeonNodeBuilder: NULL CornerWall " + map + ":" + weather);

		foreach (var a in EdgeWalls)
			if (a == null)
				throw new Exception("DungeonNodeBuilder: NULL EdgeWall " + map + ":" + weather);

		foreach (var a in PathGroundOverride_DeadEnd)
			if (a == null)
				throw new Exception("DungeonNodeBuilder: NULL PathGroundOverride_DeadEnd " + map + ":" + weather);

		foreach (var a in PathGroundOverride_Tee)
			if (a == null)
				throw new Exception("DungeonNodeBuilder: NULL PathGroundOverride_Tee " + map + ":" + weather);

		foreach (var a in PathGroundOverride_Straight)
			if (a == null)
				throw new Exception("DungeonNodeBuilder: NULL PathGroundOverride_Straight " + map + ":" + weather);

		foreach (var a in PathGroundOverride_Cross)
			if (a == null)
				throw new Exception("DungeonNodeBuilder: NULL PathGroundOverride_Cross " + map + ":" + weather);

		foreach (var a in PathGroundOverride_Corner)
			if (a == null)
				throw new Exception("DungeonNodeBuilder: NULL PathGroundOverride_Corner " + map + ":" + weather);
	}

	public GameObject Create(DungeonNode node)
	{
		// The offsets keep a zero id or coordinate from zeroing the seed; e.g. dungeon Id 0 at X
		// 0, Y 0 gives 3 * 7 * 163 = 3423.
		var r = new SbRandom(Math.Abs((node.Dungeon.Id + 3) * (node.X + 7) * (node.Y + 163)));
		// Empty root that every piece is parented under; the caller owns it.
		var gameObject = new GameObject("Node " + node.FullName);

		if (node.IsScenery)
		{
			var scenery = CreateVariant(SceneryOverride, r, "Scenery");
			// Null when SceneryOverride is empty or the picked entry is null, in which case the
			// full tile is built instead.
			if (scenery != null)
			{
				var rot = DoNotRotateScenery ? DungeonMath.Rotation0 : DungeonMath.RandomQuadRotation(r);
				AddToParent(gameObject.transform, scenery.transform, Vector3.zero, rot);
			}
			else
			{
				BuildFullTile(r, node, gameObject.transform);
			}
		}
		else
		{
			BuildFullTile(r, node, gameObject.transform);
		}

		// Runs for scenery and full tiles alike and uses no random draws.
		foreach (var p in EffectPrefabs)
		{
			var effect = UnityEngine.Object.Instantiate(p);
			AddToParent(gameObject.transform, effect.transform, Vector3.zero, DungeonMath.Rotation0);
		}

		return gameObject;
	}


	private void BuildFullTile(SbRandom rng, DungeonNode node, Transform parent)
	{
		// The helper has already parented and rotated any override; only a null result (no
		// neighbours, empty array or null entry) falls through to a random ground.
		var groundOverride = GetPathGroundOverride(rng, node, parent);
		if (groundOverride == null)
		{
			var ground = CreateVariant(Grounds, rng, "Ground");
			// A null pick still leaves an empty child, so the tile always gets a ground object.
			if (ground == null)
				ground = new GameObject();

			var rotation = DoNotRotateGround ? DungeonMath.Rotation0 : DungeonMath.RandomQuadRotation(rng);
			AddToParent(parent, ground.transform, Vector3.zero, rotation);
		}

		// All pieces are created before any is parented. Draws run in this fixed order, NW, NE,
		// SW, SE within each group, so reordering these lines changes which prefabs every node
		// gets.
		var cpNW = (CanHaveEmptyCornerProps && rng.Next(3) == 0) ? null : CreateVariant(CornerWallProps, rng, "cornerPropNW");
		var cpNE = (CanHaveEmptyCornerProps && rng.Next(3) == 0) ? null : CreateVariant(CornerWallProps, rng, "cornerPropNE");
		var cpSW = (CanHaveEmptyCornerProps && rng.Next(3) == 0) ? null : CreateVariant(CornerWallProps, rng, "cornerPropSW");
		var cpSE = (CanHaveEmptyCornerProps && rng.Next(3) == 0) ? null : CreateVariant(CornerWallProps, rng, "cornerPropSE");

		var cwNW = (CanHaveEmptyCorners && rng.Next(3) == 0) ? null : CreateVariant(CornerWalls, rng, "cornerNW");
		var cwNE = (CanHaveEmptyCorners && rng.Next(3) == 0) ? null : CreateVariant(CornerWalls, rng, "cornerNE");
		var cwSW = (CanHaveEmptyCorners && rng.Next(3) == 0) ? null : CreateVariant(CornerWalls, rng, "cornerSW");
		var cwSE = (CanHaveEmptyCorners && rng.Next(3) == 0) ? null : CreateVariant(CornerWalls, rng, "cornerSE");

		// Edge walls go only on sides without a neighbour and are never skipped at random.
		var ewN = (node.N == null) ? CreateVariant(EdgeWalls, rng, "edgeN") : null;
		var ewS = (node.S == null) ? CreateVariant(EdgeWalls, rng, "edgeS") : null;
		var ewE = (node.E == null) ? CreateVariant(EdgeWalls, rng, "edgeE") : null;
		var ewW = (node.W == null) ? CreateVariant(EdgeWalls, rng, "edgeW") : null;

		// A side with a neighbour gets no prop and, because || short-circuits, makes no draw;
		// closed sides draw only when CanHaveEmptyEdgeProps is set.
		var epN = (node.N != null || (CanHaveEmptyEdgeProps && rng.Next(3) == 0)) ? null : CreateVariant(EdgeWallProps, rng, "edgePropN");
		var epS = (node.S != null || (CanHaveEmptyEdgeProps && rng.Next(3) == 0)) ? null : CreateVariant(EdgeWallProps, rng, "edgePropS");
		var epE = (node.E != null || (CanHaveEmptyEdgeProps && rng.Next(3) == 0)) ? null : CreateVariant(EdgeWallProps, rng, "edgePropE");
		var epW = (node.W != null || (CanHaveEmptyEdgeProps && rng.Next(3) == 0)) ? null : CreateVariant(EdgeWallProps, rng, "edgePropW");

		// Props and walls share the corner positions, with Rotation0, 90, 180 and 270 going NW,
		// NE, SE, SW.
		if (cpNW != null) AddToParent(parent, cpNW.transform, DungeonMath.NodeEdgeNW, DungeonMath.Rotation0);
		if (cpNE != null) AddToParent(parent, cpNE.transform, DungeonMath.NodeEdgeNE, DungeonMath.Rotation90);
		if (cpSW != null) AddToParent(parent, cpSW.transform, DungeonMath.NodeEdgeSW, DungeonMath.Rotation270);
		if (cpSE != null) AddToParent(parent, cpSE.transform, DungeonMath.NodeEdgeSE, DungeonMath.Rotation180);

		if (cwNW != null) AddToParent(parent, cwNW.transform, DungeonMath.NodeEdgeNW, DungeonMath.Rotation0);
		if (cwNE != null) AddToParent(parent, cwNE.transform, DungeonMath.NodeEdgeNE, DungeonMath.Rotation90);
		if (cwSW != null) AddToParent(parent, cwSW.transform, DungeonMath.NodeEdgeSW, DungeonMath.Rotation270);
		if (cwSE != null) AddToParent(parent, cwSE.transform, DungeonMath.NodeEdgeSE, DungeonMath.Rotation180);

		// Edges use W Rotation0, N Rotation90, E Rotation180, S Rotation270; edge props below
		// reuse the same placements.
		if (ewN != null) AddToParent(parent, ewN.transform, DungeonMath.NodeEdgeN, DungeonMath.Rotation90);
		if (ewS != null) AddToParent(parent, ewS.transform, DungeonMath.NodeEdgeS, DungeonMath.Rotation270);
		if (ewE != null) AddToParent(parent, ewE.transform, DungeonMath.NodeEdgeE, DungeonMath.Rotation180);
		if (ewW != null) AddToParent(parent, ewW.transform, DungeonMath.NodeEdgeW, DungeonMath.Rotation0);

		if (epN != null) AddToParent(parent, epN.transform, DungeonMath.NodeEdgeN, DungeonMath.Rotation90);
		if (epS != null) AddToParent(parent, epS.transform, DungeonMath.NodeEdgeS, DungeonMath.Rotation270);
		if (epE != null) AddToParent(parent, epE.transform, DungeonMath.NodeEdgeE, DungeonMath.Rotation180);
		if (epW != null) AddToParent(parent, epW.transform, DungeonMath.NodeEdgeW, DungeonMath.Rotation0);
	}

	/// <summary>
	/// Returns null without drawing when the node has no neighbours. Four open sides give a cross
	/// and two opposite sides a straight piece. Three open sides give a tee named for the side
	/// across from the missing one; for example, N, S and E open gives GroundTeeE at Rotation270.
	/// Two adjacent sides give a corner, and one side gives a dead end named for that side.
	/// </summary>
	private GameObject GetPathGroundOverride(SbRandom rng, DungeonNode node, Transform parent)
	{
		var N = node.N != null;
		var S = node.S != null;
		var E = node.E != null;
		var W = node.W != null;

		if (!N && !S && !E && !W)
			return null;

		Quaternion quat;
		GameObject result;

		if (N && S)
		{
			if (E && W)
			{
				result = CreateVariant(PathGroundOverride_Cross, rng, "GroundCross");
				quat = DungeonMath.Rotation0;
			}
			else if (E || W)
			{
				result = CreateVariant(PathGroundOverride_Tee, rng, "GroundTee" + (E ? 'E' : 'W'));
				quat = E ? DungeonMath.Rotation270 : DungeonMath.Rotation90;
			}
			else
			{
				result = CreateVariant(PathGroundOverride_Straight, rng, "GroundStraightNS");
				quat = DungeonMath.Rotation0;
			}
		}
		else if (E && W)
		{
			if (N || S)
			{
				result = CreateVariant(PathGroundOverride_Tee, rng, "GroundTee" + (N ? 'N' : 'S'));
				quat = N ? DungeonMath.Rotation180 : DungeonMath.Rotation0;
			}
			else
			{
				result = CreateVariant(PathGroundOverride_Straight, rng, "GroundStraightEW");
				quat = DungeonMath.Rotation90;
			}
		}
		else if (N)
		{
			if (E || W)
			{
				result = CreateVariant(PathGroundOverride_Corner, rng, "GroundCorner" + (E ? "NE" : "NW"));
				quat = E ? DungeonMath.Rotation0 : DungeonMath.Rotation270;
			}
			else
			{
				result = CreateVariant(PathGroundOverride_DeadEnd, rng, "GroundEndN");
				quat = DungeonMath.Rotation180;
			}
		}
		else if (S)
		{
			if (E || W)
			{
				result = CreateVariant(PathGroundOverride_Corner, rng, "GroundCorner" + (E ? "SE" : "SW"));
				quat = E ? DungeonMath.Rotation90 : DungeonMath.Rotation180;
			}
			else
			{
				result = CreateVariant(PathGroundOverride_DeadEnd, rng, "GroundEndS");
				quat = DungeonMath.Rotation0;
			}
		}
		else if (E)
		{
			result = CreateVariant(PathGroundOverride_DeadEnd, rng, "GroundEndE");
			quat = DungeonMath.Rotation270;
		}
		else
		{
			result = CreateVariant(PathGroundOverride_DeadEnd, rng, "GroundEndW");
			quat = DungeonMath.Rotation90;
		}

		// The piece is parented here, so the caller only checks for null and must not add it
		// again.
		if (result != null)
			AddToParent(parent, result.transform, Vector3.zero, quat);

		return result;
	}

	/// <summary>
	/// SetParent with false keeps the child's local values rather than its world pose; position and
	/// rotation are then overwritten, leaving the prefab's local scale.
	/// </summary>
	private static void AddToParent(Transform parent, Transform child, Vector3 position, Quaternion rotation)
	{
		child.SetParent(parent, false);
		child.localPosition = position;
		child.localRotation = rotation;
	}

	/// <summary>
	/// Returns null for a null or empty array or a null pick. A single-entry array uses no draw, so
	/// adding a second variant changes later picks on every node. The instance is renamed to the
	/// given label.
	/// </summary>
	private static GameObject CreateVariant(GameObject[] ary, SbRandom rng, string name)
	{
		if (ary == null)
			return null;

		if (ary.Length == 0)
			return null;

		var prefab = ary.Length == 1 ? ary[0] : ary[rng.Next(ary.Length)];
		if (prefab == null)
			return null;

		var gameObject = UnityEngine.Object.Instantiate(prefab);
		gameObject.name = name;
		return gameObject;
	}
}
