/*
 * Holds fixed dungeon map geometry: tile sizes, layer heights, offsets from a tile centre to its
 * edges and inner points, and quarter-turn rotations. Its helpers turn node grid coordinates into
 * world positions. Grid coordinates are negated and scaled by TILE_SIZE, so larger X and Y run
 * toward negative world x and z. The edge and inside vectors keep the same signs, so N points
 * toward -z and W toward +x.
 */
using NUtility.Shared;
using ThePit.Logic;
using ThePit.Logic.Dungeons;
using UnityEngine;

public static class DungeonMath
{
	public const int MAP_SIZE = 16;
	public const float TILE_SIZE = 10;
	public const float TILE_SIZE_HALF = 5;
	/// <summary>
	/// 10 / 3, which puts the inside points a third of a tile from the centre, within the half-tile
	/// edge.
	/// </summary>
	public const float TILE_SIZE_THIRD = 3.3333333f;

	/// <summary>
	/// Heights above the map plane for each layer. Each moving direction has its own height, so
	/// icons at the same path position never share a height.
	/// </summary>
	public const float Y_OFFSET_NODES = 0;
	public const float Y_OFFSET_PORTALS = 0.08f;
	public const float Y_OFFSET_SQUADS = 0.08f;
	public const float Y_OFFSET_PATH_GUARD_ICON = 0.1f;
	public const float Y_OFFSET_PATH_CAN_MOVE_ICON = 0.12f;
	public const float Y_OFFSET_PATH_IS_MOVING_N_ICON = 0.14f;
	public const float Y_OFFSET_PATH_IS_MOVING_S_ICON = 0.16f;
	public const float Y_OFFSET_PATH_IS_MOVING_E_ICON = 0.18f;
	public const float Y_OFFSET_PATH_IS_MOVING_W_ICON = 0.20f;

	/// <summary>
	/// Offsets from a tile centre to its border. NW adds N (-z) and W (+x), and the other diagonals
	/// combine their two sides the same way.
	/// </summary>
	public static readonly Vector3 NodeEdgeNW = new(TILE_SIZE_HALF, 0, -TILE_SIZE_HALF);
	public static readonly Vector3 NodeEdgeNE = new(-TILE_SIZE_HALF, 0, -TILE_SIZE_HALF);
	public static readonly Vector3 NodeEdgeSW = new(TILE_SIZE_HALF, 0, TILE_SIZE_HALF);
	public static readonly Vector3 NodeEdgeSE = new(-TILE_SIZE_HALF, 0, TILE_SIZE_HALF);
	public static readonly Vector3 NodeEdgeN = new(0, 0, -TILE_SIZE_HALF);
	public static readonly Vector3 NodeEdgeS = new(0, 0, TILE_SIZE_HALF);
	public static readonly Vector3 NodeEdgeE = new(-TILE_SIZE_HALF, 0, 0);
	public static readonly Vector3 NodeEdgeW = new(TILE_SIZE_HALF, 0, 0);

	public static readonly Vector3 NodeInsideNW = new(TILE_SIZE_THIRD, 0, -TILE_SIZE_THIRD);
	public static readonly Vector3 NodeInsideNE = new(-TILE_SIZE_THIRD, 0, -TILE_SIZE_THIRD);
	public static readonly Vector3 NodeInsideSW = new(TILE_SIZE_THIRD, 0, TILE_SIZE_THIRD);
	public static readonly Vector3 NodeInsideSE = new(-TILE_SIZE_THIRD, 0, TILE_SIZE_THIRD);
	public static readonly Vector3 NodeInsideN = new(0, 0, -TILE_SIZE_THIRD);
	public static readonly Vector3 NodeInsideS = new(0, 0, TILE_SIZE_THIRD);
	public static readonly Vector3 NodeInsideE = new(-TILE_SIZE_THIRD, 0, 0);
	public static readonly Vector3 NodeInsideW = new(TILE_SIZE_THIRD, 0, 0);

	public static readonly Quaternion Rotation0 = Quaternion.Euler(0, 0, 0);
	public static readonly Quaternion Rotation90 = Quaternion.Euler(0, 90, 0);
	public static readonly Quaternion Rotation180 = Quaternion.Euler(0, 180, 0);
	public static readonly Quaternion Rotation270 = Quaternion.Euler(0, 270, 0);

	/// <summary>
	/// 28 slots, each Vector3.zero until something writes to it.
	/// </summary>
	public static readonly Vector3[] SquadPositions = new Vector3[28];

	public static Quaternion RandomQuadRotation(SbRandom rng = null)
	{
		// Uses the supplied generator, else RNG.R. Results 0 to 3 choose a quarter turn about Y,
		// and any other value falls back to Rotation0.
		var random = rng == null ? RNG.R.Next(4) : rng.Next(4);
		switch (random)
		{
			case 0:
				return Rotation0;
			case 1:
				return Rotation90;
			case 2:
				return Rotation180;
			case 3:
				return Rotation270;
			default:
				return Rotation0;
		}
	}

	public static Vector3 GetNodePosition(DungeonNode node, float yOffset)
	{
		return GetNodePosition(node.X, node.Y, yOffset);
	}

	public static Vector3 GetNodePosition(float nodeX, float nodeY, float yOffset)
	{
		// Example: node (3, 2) at yOffset 0.08 maps to (-30, 0.08, -20).
		return new Vector3(-nodeX * TILE_SIZE, yOffset, -nodeY * TILE_SIZE);
	}

	public static Vector3 GetPathPosition(float nodeX, float nodeY, float yOffset, Direction dir)
	{
		switch (dir)
		{
			case Direction.N:
				// Path points sit on the tile border, half a tile from the centre, matching
				// NodeEdgeN/S/E/W. For node (3, 2), N gives z -25, midway toward the tile with
				// nodeY 3. S gives -15, and E gives x -35.
				return new Vector3(-nodeX * TILE_SIZE, yOffset, -nodeY * TILE_SIZE - TILE_SIZE_HALF);
			case Direction.S:
				return new Vector3(-nodeX * TILE_SIZE, yOffset, -nodeY * TILE_SIZE + TILE_SIZE_HALF);
			case Direction.E:
				return new Vector3(-nodeX * TILE_SIZE + -TILE_SIZE_HALF, yOffset, -nodeY * TILE_SIZE);
			case Direction.W:
				return new Vector3(-nodeX * TILE_SIZE + TILE_SIZE_HALF, yOffset, -nodeY * TILE_SIZE);
			default:
				// Diagonal directions throw here, unlike in GetNodeEdge, which accepts all eight.
				throw new EnumValueException();
		}
	}

	public static float GetIsMovingIconYOffset(Direction dir)
	{
		switch (dir)
		{
			case Direction.N:
				return Y_OFFSET_PATH_IS_MOVING_N_ICON;
			case Direction.S:
				return Y_OFFSET_PATH_IS_MOVING_S_ICON;
			case Direction.E:
				return Y_OFFSET_PATH_IS_MOVING_E_ICON;
			case Direction.W:
				return Y_OFFSET_PATH_IS_MOVING_W_ICON;
			default:
				throw new EnumValueException();
		}
	}

	public static Vector3 GetNodeEdge(Direction dir)
	{
		switch (dir)
		{
			case Direction.NW:
				return NodeEdgeNW;
			case Direction.NE:
				return NodeEdgeNE;
			case Direction.SW:
				return NodeEdgeSW;
			case Direction.SE:
				return NodeEdgeSE;
			case Direction.N:
				return NodeEdgeN;
			case Direction.S:
				return NodeEdgeS;
			case Direction.E:
				return NodeEdgeE;
			case Direction.W:
				return NodeEdgeW;
			default:
				throw new EnumValueException();
		}
	}
}
