/*
 * Holds the waypoint graph (points, and edges between point indices), draws it as gizmos and finds
 * shortest paths for the waiter. A point whose referenced object is inactive is skipped along with
 * its edges. FindPath runs a Dijkstra-style search over nodes, a parallel list of positions and
 * best distances built by Init. It then walks back from the end along edges whose length matches
 * the distance difference. Points are identified by exact position equality, and Init must run
 * before FindPath.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
[ExecuteInEditMode]
public class Ways : MonoBehaviour
{
	public static Ways Instance;

	[HideInInspector]
	public List< Point > waypoints;
	[HideInInspector]
	public List< Edge > edges;

	private int selected_point;
	public int SelectedPoint
	{
		set { selected_point = value; }
	}
	private int selected_edge;
	public int SelectedEdge
	{
		get { return selected_edge; }
		set { selected_edge = value; }
	}

	void Awake()
	{
		Instance = this;
		// int.MaxValue means nothing is selected, so the gizmo highlights never match.
		selected_point = int.MaxValue;
		selected_edge = int.MaxValue;
	}

    public void OnDrawGizmos()
    {
    	for( int i = 0; i < edges.Count; ++i )
    	{
    		var edge = edges[ i ];
    		if( !IsEdgeAvailable( edge ) )
    		{
    			continue;
    		}

    		Gizmos.color = i == selected_edge ? Color.blue : Color.red;
    		Gizmos.DrawLine( waypoints[ edge.point_a ].point, waypoints[ edge.point_b ].point );
    	}

    	for( int i = 0; i < waypoints.Count; ++i )
    	{
    		Gizmos.color = i == selected_point ? Color.yellow : Color.green;
    		// The endpoints of the selected edge are drawn magenta, which overrides the
    		// selected-point yellow.
    		if( selected_edge >= 0 && selected_edge < edges.Count )
    		{
    			var edge = edges[ selected_edge ];
    			if( edge.point_a == i || edge.point_b == i )
    			{
    				Gizmos.color = Color.magenta;
    			}
    		}

    		if( !IsPointAvailable( waypoints[ i ] ) )
    		{
    			continue;
    		}

    		Gizmos.DrawSphere( waypoints[ i ].point, 0.2f );
    	}
    }

    private bool IsEdgeAvailable( Edge edge )
    {
    	var point_a = waypoints[ edge.point_a ];
    	var point_b = waypoints[ edge.point_b ];

    	return IsPointAvailable( point_a ) && IsPointAvailable( point_b );
    }

    private bool IsPointAvailable( Point point )
    {
    	// A point with no referenced object is always available.
    	return point.referenced_object == null || point.referenced_object.activeSelf;
    }

	public void Init()
	{
		nodes = new List< Node >();

		for( int i = 0; i < waypoints.Count; ++i )
		{
			var point = waypoints[ i ].point;
			var node = new Node();
			node.point = point;
			node.min_distance = float.PositiveInfinity;
			nodes.Add( node );
		}
	}

	public List< Vector3 > GetPointWithObject( GameObject obj )
	{
		var list = new List< Vector3 >();

		for( int i = 0; i < waypoints.Count; ++i )
		{
			var point = waypoints[ i ];
			if( point.referenced_object != null && point.referenced_object.Equals( obj ) )
			{
				list.Add( point.point );
			}
		}

		return list;
	}

	private List< Node > nodes;

	public Vector3[] FindPath( Vector3 start, Vector3 end )
	{
		// closed holds the positions of points whose shortest distance is settled.
		var closed = new List<Vector3>();

		ResetNodes( start );

		var curr = start;
		var safety_iter = 0;

		while( true )
		{
			var neighbors = GetNeighbors( curr );
			var curr_node = nodes[ GetNodeIndex( curr ) ];

			// Neighbors that are already settled are skipped; only unsettled ones are relaxed.
			for( int i = neighbors.Count - 1; i >= 0; --i )
			{
				if( closed.Contains( neighbors[ i ] ) )
				{
					neighbors.RemoveAt( i );
				}
			}

			for( int i = 0; i < neighbors.Count; ++i )
			{
				var neighbor = neighbors[ i ];
				var distance = curr_node.min_distance + Vector2.Distance( curr, neighbor );

				var ind = GetNodeIndex( neighbor );
				var neighbor_node = nodes[ ind ];

				if( neighbor_node.min_distance > distance )
				{
					neighbor_node.min_distance = distance;
					nodes[ ind ] = neighbor_node;
				}
			}

			closed.Add( curr );
			// Picks the unsettled node with the smallest finite distance, or falls back to
			// closed[0] (the start) when none is left.
			curr = GetKnownPoint( closed );

			// A closed point comes back when no reachable node is left.
			if( closed.Count == waypoints.Count || closed.Contains( curr ) || curr.Equals( end ) )
			{
				break;
			}

			// After 100 settled points the search gives up and returns an empty array, which
			// PathToObject treats as unreachable.
			if( ++safety_iter >= 100 )
			{
				print( "WARNING: Something wrong, more than 100 iterations" );
				return new Vector3[ 0 ];
			}
		}

		// Backtracks from the end by choosing an edge whose length equals this node's distance
		// minus the neighbor's, within 0.01. For example, end 5 with an edge of 2 to a neighbor at
		// 3 gives 5-2-3 = 0, so it matches. An end that was never reached keeps infinite distance,
		// matches no edge, and the loop returns empty after 100 rounds.
		var path = new List< Vector3 >();
		path.Add( end );

		curr = end;

		safety_iter = 0;
		while( !curr.Equals( start ) )
		{
			var ind = GetNodeIndex( curr );
			var curr_node = nodes[ ind ];

			var edges = GetEdgeWithPoint( curr_node.point );
			for( int i = 0; i < edges.Count; ++i )
			{
				var edge = edges[i];
				var a = waypoints[ edge.point_a ].point;
				var b = waypoints[ edge.point_b ].point;
				var second_point = curr_node.point.Equals( a ) ? b : a;
				var second_point_ind = GetNodeIndex( second_point );
				var second_node = nodes[ second_point_ind ];

				if( Mathf.Abs( curr_node.min_distance - GetEdgeDistance( edge ) - second_node.min_distance ) < 0.01f )
				{
					path.Add( second_node.point );
					curr = second_node.point;
					break;
				}
			}

			if( ++safety_iter >= 100 )
			{
				print( "WARNING: Something wrong, more than 100 iterations, second loop" );
				return new Vector3[ 0 ];
			}
		}

		var path_len = path.Count;
		var _path = new Vector3[ path_len ];

		// Reverses the list into start-to-end order; both start and end are included.
		for( int i = path_len - 1; i >= 0; --i )
		{
			_path[ path_len - ( i + 1) ] = path[ i ];
		}

		return _path;
	}

	private void ResetNodes( Vector3 start )
	{
		for( int i = 0; i < nodes.Count; ++i )
		{
			var node = nodes[ i ];
			// Only the node at exactly the start position gets distance 0.
			node.min_distance = node.point.Equals( start ) ? 0 : float.PositiveInfinity;
			nodes[ i ] = node;
		}
	}

	private Vector3 GetKnownPoint( List< Vector3 > closed )
	{
		var point = closed[ 0 ];
		var min = float.PositiveInfinity;

		for( int i = 0; i < nodes.Count; ++i )
		{
			var node = nodes[ i ];
			if( float.IsPositiveInfinity( node.min_distance ) || closed.Contains( node.point ) )
			{
				continue;
			}
			
			if( node.min_distance < min )
			{
				min = node.min_distance;
				point = node.point;
			}
		}

		return point;
	}

	private int GetNodeIndex( Vector3 point )
	{
		for( int i = 0; i < nodes.Count; ++i )
		{
			var node = nodes[ i ];
			if( node.point.Equals( point ) )
			{
				return i;
			}
		}

		return nodes.Count;
	}

	private List< Edge > GetEdgeWithPoint( Vector3 point )
	{
		var list = new List< Edge >();

		for( int i = 0; i < edges.Count; ++i )
		{
			var edge = edges[ i ];
			if( !point.Equals( waypoints[ edge.point_a ].point ) && !point.Equals( waypoints[ edge.point_b ].point ) )
			{
				continue;
			}

			list.Add( edge );
		}

		return list;
	}

	private float GetEdgeDistance( Edge edge )
	{
		var a = waypoints[ edge.point_a ].point;
		var b = waypoints[ edge.point_b ].point;

		// Uses the 2D distance, so z offsets do not count.
		return Vector2.Distance( a, b );
	}

	private List< Vector3 > GetNeighbors( Vector3 point )
	{
		var _points = new List< Vector3 >();

		for( int i = 0; i < edges.Count; ++i )
		{
			var edge = edges[ i ];
			if( !IsEdgeAvailable( edge ) )
			{
				continue;
			}

			var a = waypoints[ edge.point_a ].point;
			var b = waypoints[ edge.point_b ].point;

			// Edges are undirected: either endpoint yields the other as a neighbor.
			if( point.Equals( a ) )
	    	{
	    		_points.Add( b );
	    	}
	    	else if( point.Equals( b ) )
	    	{
	    		_points.Add( a );
	    	}
		}

		return _points;
	}
}
