/*
 * Holds the blocking tile prefabs and picks one for a tile based on which of its four sides are
 * blocked.
 */
using System;
using UnityEngine;

[Serializable]
public class BlockingTilePrefabs
{
	/// <summary>
	/// Field names list the open sides as N, S, E, W in that order and write X for a blocked side,
	/// which matches the choices made in GetEdge.
	/// </summary>
	public GameObject N_S_E_W;
	public GameObject N_S_E_X;
	public GameObject N_S_X_X;
	public GameObject N_X_X_X;
	public GameObject X_S_X_X;
	public GameObject N_X_E_X;
	public GameObject X_X_E_X;
	public GameObject N_S_X_W;
	public GameObject N_X_X_W;
	public GameObject X_X_X_W;
	public GameObject N_X_E_W;
	public GameObject X_S_E_W;
	public GameObject X_S_E_X;
	public GameObject X_S_X_W;
	public GameObject X_X_E_W;
	public GameObject X_X_X_X;
	/// <summary>
	/// GetEdge never returns these four corner prefabs.
	/// </summary>
	public GameObject N_W;
	public GameObject N_E;
	public GameObject S_W;
	public GameObject S_E;

	/// <summary>
	/// Walks the four flags as a binary tree, north first, to one of sixteen prefabs. For example,
	/// north and east blocked with south and west open gives X_S_X_W, and nothing blocked gives
	/// N_S_E_W.
	/// </summary>
	public GameObject GetEdge(bool isNorthBlocked, bool isSouthBlocked, bool isEastBlocked, bool isWestBlocked)
	{
		if (isNorthBlocked)
		{
			if (isSouthBlocked)
			{
				if (isEastBlocked)
				{
					if (isWestBlocked)
					{
						return X_X_X_X;
					}
					return X_X_X_W;
				}
				if (isWestBlocked)
				{
					return X_X_E_X;
				}
				return X_X_E_W;
			}
			if (isEastBlocked)
			{
				if (isWestBlocked)
				{
					return X_S_X_X;
				}
				return X_S_X_W;
			}
			if (isWestBlocked)
			{
				return X_S_E_X;
			}
			return X_S_E_W;
		}
		if (isSouthBlocked)
		{
			if (isEastBlocked)
			{
				if (isWestBlocked)
				{
					return N_X_X_X;
				}
				return N_X_X_W;
			}
			if (isWestBlocked)
			{
				return N_X_E_X;
			}
			return N_X_E_W;
		}
		if (isEastBlocked)
		{
			if (isWestBlocked)
			{
				return N_S_X_X;
			}
			return N_S_X_W;
		}
		if (isWestBlocked)
		{
			return N_S_E_X;
		}
		return N_S_E_W;
	}
}
