/*
 * Shows each of four direction markers around a dungeon node only when the neighbour on that side
 * is missing or not protected.
 */
using Brarator.Unity;
using ThePit.Logic.Dungeons;
using UnityEngine;

public class DungeonNodeHighlight : SbBehaviour
{
	public GameObject N;
	public GameObject S;
	public GameObject E;
	public GameObject W;

	public void SetForProtection(DungeonNode node)
	{
		SetEnabled(N, node.N == null || !node.N.IsProtected);
		SetEnabled(S, node.S == null || !node.S.IsProtected);
		SetEnabled(E, node.E == null || !node.E.IsProtected);
		SetEnabled(W, node.W == null || !node.W.IsProtected);
	}
}
