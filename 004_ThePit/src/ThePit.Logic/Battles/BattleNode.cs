/*
 * Models one cell of a battle grid, indexed as nodes[x][y] with Y growing northward, and answers
 * geometric questions about it. Once every node of a map exists, SetNeighbors links each node to
 * its up to eight adjacent cells and caches the non-null ones in Neighbors. Occupancy is held per
 * node: SetFighter places or clears a fighter, and IsBlocked combines that with the terrain flag
 * set by SetIsNaturalBlocked. The other methods compare coordinates with another node to give
 * distances, adjacency, quadrant directions, packed path ids and the cells on a straight line
 * between two nodes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NUtility.Shared;

namespace ThePit.Logic.Battles
{
  public class BattleNode : SbHashedObject
  {
    public readonly BattleMap Map;
    public readonly int X;
    public readonly int Y;
    public readonly string Name;
    private BattleNode _nw;
    private BattleNode _n;
    private BattleNode _ne;
    private BattleNode _e;
    private BattleNode _se;
    private BattleNode _s;
    private BattleNode _sw;
    private BattleNode _w;
    /// <summary>
    /// Holds only the neighbors that exist, in the order NW, NE, SW, SE, N, S, E, W, so a corner
    /// node gets 3 entries, an edge node 5 and an interior node 8; it stays null until SetNeighbors
    /// runs.
    /// </summary>
    private BattleNode[] _neighbors;
    internal int F, G;
    internal BattleNode Parent;
    private FighterInstance _fighter;
    private bool _isNaturalBlocked;

    public BattleNode NW => _nw;
    public BattleNode N => _n;
    public BattleNode NE => _ne;
    public BattleNode E => _e;
    public BattleNode SE => _se;
    public BattleNode S => _s;
    public BattleNode SW => _sw;
    public BattleNode W => _w;
    public BattleNode[] Neighbors => _neighbors;
    public FighterInstance Fighter => _fighter;
    /// <summary>
    /// True for impassable terrain or for any occupying fighter, so a free cell becomes blocked
    /// through SetFighter alone.
    /// </summary>
    public bool IsBlocked => _isNaturalBlocked || _fighter != null;
    public bool IsNaturalBlocked => _isNaturalBlocked;

    public BattleNode ( BattleMap map, int x, int y )
    {
      Map = map;
      X = x;
      Y = y;
      // Name is fixed at construction, e.g. (3, 5) gives "[3 / 5]", and is reused by ToString and
      // by SetFighter's error text.
      Name = $"[{X} / {Y}]";
    }

    public void SetIsNaturalBlocked ( bool value )
    {
      _isNaturalBlocked = value;
    }

    /// <summary>
    /// Must run after the jagged array holds all nodes: a slot that is still null is stored as a
    /// missing neighbor, just like one outside the bounds, and is left out of Neighbors.
    /// </summary>
    internal void SetNeighbors ( BattleNode[][] nodes )
    {
      _nw = TryGet( nodes, X - 1, Y + 1 );
      _ne = TryGet( nodes, X + 1, Y + 1 );
      _sw = TryGet( nodes, X - 1, Y - 1 );
      _se = TryGet( nodes, X + 1, Y - 1 );
      _n = TryGet( nodes, X, Y + 1 );
      _s = TryGet( nodes, X, Y - 1 );
      _e = TryGet( nodes, X + 1, Y );
      _w = TryGet( nodes, X - 1, Y );

      var list = new List< BattleNode >();

      if( _nw != null )
        list.Add( _nw );
      if( _ne != null )
        list.Add( _ne );
      if( _sw != null )
        list.Add( _sw );
      if( _se != null )
        list.Add( _se );
      if( _n != null )
        list.Add( _n );
      if( _s != null )
        list.Add( _s );
      if( _e != null )
        list.Add( _e );
      if( _w != null )
        list.Add( _w );

      _neighbors = list.ToArray();
    }

    /// <summary>
    /// Returns null for a coordinate below zero or at or past nodes.Length, which is how border
    /// nodes end up with null directions.
    /// </summary>
    private static BattleNode TryGet ( BattleNode[][] nodes, int x, int y )
    {
      if( ( x >= 0 ) && ( y >= 0 ) && ( x < nodes.Length ) && ( y < nodes.Length ) )
        return nodes[ x ][ y ];
      else
        return null;
    }

    /// <summary>
    /// Passing null always clears the cell; placing a fighter where one already stands throws, even
    /// if it is the same fighter, so a move has to clear the old node before setting the new one.
    /// </summary>
    public void SetFighter ( FighterInstance value )
    {
      if( value != null && _fighter != null )
      {
        var msg = "Tried to set " + Name + " fighter " + value.Name + " when " + _fighter.Name + " already here";
        throw new Exception( msg );
      }

      _fighter = value;
    }

    public bool HasEnemy ( FighterInstance other )
    {
      return ( _fighter != null ) && ( _fighter.IsEnemy( other ) );
    }

    public bool HasFriend ( FighterInstance other )
    {
      return ( _fighter != null ) && ( _fighter.IsFriend( other ) );
    }

    public bool HasInjuredFriend ( FighterInstance other )
    {
      return ( _fighter != null ) && ( _fighter.NeedsHealingOther ) && ( _fighter.IsFriend( other ) );
    }

    public bool HasInjuredEnemy ( FighterInstance other )
    {
      return ( _fighter != null ) && ( _fighter.NeedsHealingOther ) && ( _fighter.IsEnemy( other ) );
    }

    public int GetPathId ( BattleNode target )
    {
      return GetPathId( X, Y, target.X, target.Y );
    }

    public BattleNode[] GetLine ( BattleNode[][] nodes, BattleNode target )
    {
      return GetLine( nodes, X, Y, target.X, target.Y ).ToArray();
    }

    public BattleNode GetNeighbor ( Direction dir )
    {
      switch( dir )
      {
        case Direction.NW: return _nw;
        case Direction.N: return _n;
        case Direction.NE: return _ne;
        case Direction.E: return _e;
        case Direction.SE: return _se;
        case Direction.S: return _s;
        case Direction.SW: return _sw;
        case Direction.W: return _w;
        default: return null;
      }
    }

    /// <summary>
    /// Packs the four coordinates into one int, one byte each: x1 in bits 0-7, y1 in 8-15, x2 in
    /// 16-23 and y2 in 24-31, e.g. (1,2) to (3,4) gives 0x04030201. Ids stay distinct only while
    /// each coordinate is within 0..255, and direction matters: swapping source and target gives a
    /// different id.
    /// </summary>
    public static int GetPathId ( int x1, int y1, int x2, int y2 )
    {
      return ( x1 | y1 << 8 | x2 << 16 | y2 << 24 );
    }

    /// <summary>
    /// Exact integer squared distance, suited to comparisons without a square root; (0,0) to (3,4)
    /// gives 25, where GetDistance gives 5.
    /// </summary>
    public int GetDistanceSqr ( BattleNode target )
    {
      var dx = target.X - X;
      var dy = target.Y - Y;
      return dx * dx + dy * dy;
    }

    public float GetDistance ( BattleNode target )
    {
      var dx = target.X - X;
      var dy = target.Y - Y;
      return (float) Math.Sqrt( dx * dx + dy * dy );
    }

    /// <summary>
    /// Eight-way adjacency: true when X and Y each differ by at most one and the target is not this
    /// node, so diagonals count.
    /// </summary>
    public bool IsNeighbor ( BattleNode target )
    {
      if( target == null )
        return false;

      switch( X - target.X )
      {
        case 0:
          switch( Y - target.Y )
          {
            case -1: return true;
            case 0: return false;
            case 1: return true;
            default: return false;
          }

        case -1:
        case +1:
          switch( Y - target.Y )
          {
            case -1: return true;
            case 0: return true;
            case 1: return true;
            default: return false;
          }
      }

      return false;
    }


    /// <summary>
    /// Four-way adjacency: exactly one axis differs, by exactly one; diagonals and the node itself
    /// give false.
    /// </summary>
    public bool IsQuadNeighbor ( BattleNode target )
    {
      if( target == null )
        return false;

      if( X == target.X )
        return Math.Abs( Y - target.Y ) == 1;
      else if( Y == target.Y )
        return Math.Abs( X - target.X ) == 1;

      return false;
    }


    /// <summary>
    /// True when the target shares this node's row or column, including the node itself.
    /// </summary>
    public bool IsQuadAligned ( BattleNode target )
    {
      if( target == null )
        return false;

      return ( ( target.X == X ) || ( target.Y == Y ) );
    }


    /// <summary>
    /// Because Y grows northward, topLeft carries the larger Y and the smaller X; the bounds are
    /// inclusive, so a node on the rectangle's edge counts as inside.
    /// </summary>
    public bool IsInside ( BattleNode topLeft, BattleNode bottomRight )
    {
      if( ( topLeft == null ) || ( bottomRight == null ) )
        return false;

      if( ( Y > topLeft.Y ) || ( Y < bottomRight.Y ) )
        return false;

      if( ( X < topLeft.X ) || ( X > bottomRight.X ) )
        return false;

      return true;
    }


    /// <summary>
    /// Treats a facing as a half-plane that includes the node's own row or column: facing N sees
    /// every target with Y at or above this node. Any diagonal facing gives false.
    /// </summary>
    public bool CanSeeNodeQuad ( Direction facing, BattleNode target )
    {
      switch( facing )
      {
        case Direction.N: return ( target.Y >= Y );
        case Direction.E: return ( target.X >= X );
        case Direction.S: return ( target.Y <= Y );
        case Direction.W: return ( target.X <= X );
      }
      return false;
    }


    public override string ToString ()
    {
      return Name;
    }


    public Direction GetQuadDirection ( BattleNode node )
    {
      if( node != null )
        return GetQuadDirection( X, Y, node.X, node.Y );
      else
        return Direction.NULL;
    }

    /// <summary>
    /// Picks the dominant axis, with ties going horizontal: (0,0) to (3,2) gives E, (0,0) to (2,-2)
    /// gives E and (0,0) to (1,-3) gives S. Equal coordinates give NULL.
    /// </summary>
    public static Direction GetQuadDirection ( int sourceX, int sourceY, int targetX, int targetY )
    {
      if( Math.Abs( targetX - sourceX ) >= Math.Abs( targetY - sourceY ) )
      {
        if( sourceX < targetX )
          return Direction.E;
        if( sourceX > targetX )
          return Direction.W;

        if( sourceY < targetY )
          return Direction.N;
        if( sourceY > targetY )
          return Direction.S;
      }
      else
      {
        if( sourceY < targetY )
          return Direction.N;
        if( sourceY > targetY )
          return Direction.S;

        if( sourceX < targetX )
          return Direction.E;
        if( sourceX > targetX )
          return Direction.W;
      }

      return Direction.NULL;
    }

    /// <summary>
    /// Integer line walk from (x, y) to (x2, y2) that yields longest+1 nodes, both ends included.
    /// Each step moves along the longer axis by (dx2, dy2), and also along the shorter one once the
    /// accumulated numerator reaches longest. Example (0,0) to (4,2): longest 4, shortest 2 and
    /// numerator starting at 2 yield (0,0), (1,1), (2,1), (3,2), (4,2).
    /// </summary>
    private static IEnumerable< BattleNode > GetLine ( BattleNode[][] nodes, int x, int y, int x2, int y2 )
    {
      var w = x2 - x;
      var h = y2 - y;
      var dx1 = 0;
      var dy1 = 0;
      var dx2 = 0;
      var dy2 = 0;

      if( w < 0 )
        dx1 = -1;
      else if( w > 0 )
        dx1 = 1;

      if( h < 0 )
        dy1 = -1;
      else if( h > 0 )
        dy1 = 1;

      if( w < 0 )
        dx2 = -1;
      else if( w > 0 )
        dx2 = 1;

      var longest = Math.Abs( w );
      var shortest = Math.Abs( h );
      // When the vertical span is at least as long, the axes swap so that the plain step becomes
      // vertical; equal spans also land here and give a pure diagonal, because numerator plus
      // shortest then always reaches longest.
      if( longest <= shortest )
      {
        longest = Math.Abs( h );
        shortest = Math.Abs( w );
        if( h < 0 )
          dy2 = -1;
        else if( h > 0 )
          dy2 = 1;

        dx2 = 0;
      }

      // Starting at half of longest rounds each shorter-axis step to the nearest cell instead of
      // truncating.
      var numerator = longest >> 1;
      for( var i = 0; i <= longest; i++ )
      {
        // Yields lazily and indexes nodes[x][y] directly; the coordinates change after the yield,
        // so the final update is never read.
        yield return nodes[ x ][ y ];
        numerator += shortest;
        if( numerator < longest )
        {
          x += dx2;
          y += dy2;
        }
        else
        {
          numerator -= longest;
          x += dx1;
          y += dy1;
        }
      }
    }
  }
}
