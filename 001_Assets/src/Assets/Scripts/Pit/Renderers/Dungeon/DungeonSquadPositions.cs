/*
 * Turns 28 marker objects set in the inspector into an indexed list of local positions. Index 0 is
 * MySquad00AndRelic, indices 1 to 5 are MySquad00 to MySquad04, and indices 6 to 27 are Position01
 * to Position22. GetPositions reads every marker through Get on each call, so all 28 must be
 * assigned or the call throws.
 */
using System;
using UnityEngine;

[Serializable]
public class DungeonSquadPositions
{
    public GameObject MySquad00AndRelic;
    public GameObject MySquad00;
    public GameObject MySquad01;
    public GameObject MySquad02;
    public GameObject MySquad03;
    public GameObject MySquad04;
    public GameObject Position01;
    public GameObject Position02;
    public GameObject Position03;
    public GameObject Position04;
    public GameObject Position05;
    public GameObject Position06;
    public GameObject Position07;
    public GameObject Position08;
    public GameObject Position09;
    public GameObject Position10;
    public GameObject Position11;
    public GameObject Position12;
    public GameObject Position13;
    public GameObject Position14;
    public GameObject Position15;
    public GameObject Position16;
    public GameObject Position17;
    public GameObject Position18;
    public GameObject Position19;
    public GameObject Position20;
    public GameObject Position21;
    public GameObject Position22;

    public Vector3[] GetPositions()
    {
        // The length 28 must match the cases in Get. A larger array would reach the out-of-range
        // throw, and a smaller one would silently drop the last positions.
        var array = new Vector3[28];
        for (int i = 0; i < array.Length; i++)
            array[i] = Get(i);
        return array;
    }

    /// <summary>
    /// Positions are read live from each marker's localPosition, relative to its parent, so moving
    /// a marker changes later results.
    /// </summary>
    public Vector3 Get(int index)
    {
        switch (index)
        {
            case 0: return MySquad00AndRelic.transform.localPosition;
            case 1: return MySquad00.transform.localPosition;
            case 2: return MySquad01.transform.localPosition;
            case 3: return MySquad02.transform.localPosition;
            case 4: return MySquad03.transform.localPosition;
            case 5: return MySquad04.transform.localPosition;
            // Position numbers sit five above their index: Position01 is index 6 and Position22 is
            // index 27.
            case 6: return Position01.transform.localPosition;
            case 7: return Position02.transform.localPosition;
            case 8: return Position03.transform.localPosition;
            case 9: return Position04.transform.localPosition;
            case 10: return Position05.transform.localPosition;
            case 11: return Position06.transform.localPosition;
            case 12: return Position07.transform.localPosition;
            case 13: return Position08.transform.localPosition;
            case 14: return Position09.transform.localPosition;
            case 15: return Position10.transform.localPosition;
            case 16: return Position11.transform.localPosition;
            case 17: return Position12.transform.localPosition;
            case 18: return Position13.transform.localPosition;
            case 19: return Position14.transform.localPosition;
            case 20: return Position15.transform.localPosition;
            case 21: return Position16.transform.localPosition;
            case 22: return Position17.transform.localPosition;
            case 23: return Position18.transform.localPosition;
            case 24: return Position19.transform.localPosition;
            case 25: return Position20.transform.localPosition;
            case 26: return Position21.transform.localPosition;
            case 27: return Position22.transform.localPosition;
            // Indices below 0 or above 27 throw.
            default: throw new ArgumentOutOfRangeException(nameof(index));
        }
    }
}
