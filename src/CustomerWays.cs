/*
 * Holds a waypoint graph, made of points and index-pair edges, and finds shortest paths across it.
 * Init builds one node per waypoint in the same order, and FindPath must come after it. FindPath
 * runs a Dijkstra-style search that labels each node with its distance from the start, using only
 * edges whose two points are both available. It then walks back from the end along edges whose
 * length matches the difference between labels. Distances use Vector2.Distance, so the z
 * coordinate is ignored. OnDrawGizmos draws the graph and highlights the editor selection.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class CustomerWays : MonoBehaviour
{
	public static CustomerWays Instance;

	[HideInInspector]
	public List<Point> waypoints;

	[HideInInspector]
	public List<Edge> edges;

	/// <summary>
	/// Set to int.MaxValue in Awake so that no point or edge index matches, and nothing is
	/// highlighted.
	/// </summary>
	private int selected_point;
	private int selected_edge;
	private List<Node> nodes;

	private void Awake()
	{
		Instance = this;
		selected_point = int.MaxValue;
		selected_edge = int.MaxValue;
	}

	public int SelectedPoint
	{
		set { selected_point = value; }
	}

	public int SelectedEdge
	{
		set { selected_edge = value; }
		get { return selected_edge; }
	}

	public void OnDrawGizmos()
	{
		for (int i=0; i<edges.Count; i++)
		{
			Edge edge = edges[i];

			if (!IsEdgeAvailable(edge))
				continue;
			
			Gizmos.color = i == selected_edge ? Color.blue : Color.red;
			Gizmos.DrawLine(waypoints[edge.point_a].point, waypoints[edge.point_b].point);
		}
		
		for (int i=0; i<waypoints.Count; i++)
		{
			Gizmos.color = i == selected_point ? Color.yellow : Color.green;
			
			// The endpoints of the selected edge are drawn magenta, overriding yellow and green;
			// the range check also covers the int.MaxValue start value.
			if (selected_edge >= 0 && selected_edge < edges.Count)
			{
				Edge edge = edges[selected_edge];
				
				if (edge.point_a == i || edge.point_b == i)
				{
					Gizmos.color = Color.magenta;
				}
			}

			if (!IsPointAvailable(waypoints[i]))
				continue;
			
			Gizmos.DrawSphere(waypoints[i].point, 0.2f);
		}
	}

	private bool IsEdgeAvailable(Edge edge)
	{
		Point p1 = waypoints[edge.point_a];
		Point p2 = waypoints[edge.point_b];

		return IsPointAvailable(p1) && IsPointAvailable(p2);
	}

	/// <summary>
	/// A point with no referenced object is always available; otherwise it counts only while that
	/// object is active in the hierarchy.
	/// </summary>
	private bool IsPointAvailable(Point point)
	{
		return point.referenced_object == null || point.referenced_object.activeInHierarchy;
	}

	/// <summary>
	/// Node i corresponds to waypoint i, and each node starts at an infinite distance.
	/// </summary>
	public void Init()
	{
		nodes = new List<Node>();
		
		for (int i=0; i<waypoints.Count; i++)
		{
			Vector3 point = waypoints[i].point;
			Node node = new Node();
			node.point = point;
			node.min_distance = float.PositiveInfinity;
			nodes.Add(node);
		}
	}

	public List<Vector3> GetPointWithObject(GameObject obj)
	{
		List<Vector3> list = new List<Vector3>();
		
		for (int i=0; i<waypoints.Count; i++)
		{
			Point point = waypoints[i];
			
			if (point.referenced_object != null && point.referenced_object.Equals(obj))
			{
				list.Add(point.point);
			}
		}
		
		return list;
	}

	/// <summary>
	/// Returns the points from start to end inclusive, or an empty array when either loop passes
	/// 100 iterations. Both arguments are matched against waypoint positions with exact
	/// Vector3.Equals, so they must be waypoint positions.
	/// </summary>
	public Vector3[] FindPath(Vector3 start, Vector3 end)
	{
		List<Vector3> closed = new List<Vector3>();

		ResetNodes(start);

		int i, j;

		Vector3 current_point = start;
		
		i = 0;
		while (true)
		{
			List<Vector3> neighbors = GetNeighbors(current_point);
			Node current = nodes[GetNodeIndex(current_point)];
			
			for (j=neighbors.Count-1; j>=0; j--)
			{
				if (closed.Contains(neighbors[j]))
				{
					neighbors.RemoveAt(j);
				}
			}
			
			for (j=0; j<neighbors.Count; j++)
			{
				Vector3 point = neighbors[j];
				
				// Relaxation: if the current node is at 3 and a neighbor lies 4 away, the
				// neighbor's label drops to 7 unless it already holds less.
				float min_dist = current.min_distance + Vector2.Distance(current_point, point);
				int index = GetNodeIndex(point);
				Node neighbor = nodes[index];
				
				if (neighbor.min_distance > min_dist)
				{
					neighbor.min_distance = min_dist;
					nodes[index] = neighbor;
				}
			}
			
			closed.Add(current_point);
			// A closed point comes back when no unvisited node has a finite distance, which ends the
			// search.
			current_point = GetKnownPoint(closed);
			
			if (closed.Count == waypoints.Count || closed.Contains(current_point) || current_point.Equals(end))
				break;
			
			if (++i >= 100)
			{
				MonoBehaviour.print("WARNING: Something wrong, more than 100 iterations");
				return new Vector3[0];
			}
		}


		List<Vector3> path = new List<Vector3>();
		path.Add(end);

		current_point = end;
		
		i = 0;
		// Back-walk: from a node labelled 7, an edge of length 4 to a node labelled 3 gives |7 - 4
		// - 3| = 0, which is under the 0.01 tolerance, so that node becomes the next step.
		while (!current_point.Equals(start))
		{
			int index = GetNodeIndex(current_point);
			Node current = nodes[index];
			
			List<Edge> edges = GetEdgeWithPoint(current.point);
			
			for (j=0; j<edges.Count; j++)
			{
				Edge edge = edges[j];
				
				Vector3 point_a = waypoints[edge.point_a].point;
				Vector3 point_b = waypoints[edge.point_b].point;
				Vector3 neighbor_point = current.point.Equals(point_a) ? point_b : point_a;
				
				int ind = GetNodeIndex(neighbor_point);
				Node neighbor = nodes[ind];
				
				if (Mathf.Abs(current.min_distance - GetEdgeDistance(edge) - neighbor.min_distance) < 0.01f)
				{
					path.Add(neighbor.point);
					current_point = neighbor.point;
					break;
				}
			}
			
			if (++i >= 100)
			{
				MonoBehaviour.print("WARNING: Something wrong, more than 100 iterations, second loop");
				return new Vector3[0];
			}
		}

		int count = path.Count;
		Vector3[] ret = new Vector3[count];

		// Reverses the back-walk: path [end, b, start] with count 3 gives ret [start, b, end].
		for (i=count-1; i>=0; i--)
		{
			ret[count - (i+1)] = path[i];
		}

		return ret;
	}

	/// <summary>
	/// The start gets distance 0 and every other node gets infinity, so each search begins fresh.
	/// </summary>
	private void ResetNodes(Vector3 start)
	{
		for (int i=0; i<nodes.Count; i++)
		{
			Node node = nodes[i];
			node.min_distance = node.point.Equals(start) ? 0f : float.PositiveInfinity;
			nodes[i] = node;
		}
	}

	/// <summary>
	/// Picks the unclosed node with the smallest finite label; on a tie, the earlier node is kept.
	/// </summary>
	private Vector3 GetKnownPoint(List<Vector3> closed)
	{
		Vector3 res = closed[0];

		float min = float.PositiveInfinity;

		for (int i=0; i<nodes.Count; i++)
		{
			Node node = nodes[i];
			
			if (float.IsPositiveInfinity(node.min_distance))
				continue;
			
			if (closed.Contains(node.point))
				continue;
			
			if (node.min_distance < min)
			{
				min = node.min_distance;
				res = node.point;
			}
		}

		return res;
	}

	/// <summary>
	/// Returns nodes.Count, one past the last index, when no node's position equals the point.
	/// </summary>
	private int GetNodeIndex(Vector3 point)
	{
		for (int i=0; i<nodes.Count; i++)
		{
			Node node = nodes[i];

			if (node.point.Equals(point))
				return i;
		}

		return nodes.Count;
	}

	private List<Edge> GetEdgeWithPoint(Vector3 point)
	{
		List<Edge> list = new List<Edge>();

		for (int i=0; i<edges.Count; i++)
		{
			Edge edge = edges[i];

			if (!point.Equals(waypoints[edge.point_a].point) && !point.Equals(waypoints[edge.point_b].point))
				continue;

			list.Add(edge);
		}

		return list;
	}

	private float GetEdgeDistance(Edge edge)
	{
		Vector3 p1 = waypoints[edge.point_a].point;
		Vector3 p2 = waypoints[edge.point_b].point;

		return Vector2.Distance(p1, p2);
	}

	private List<Vector3> GetNeighbors(Vector3 point)
	{
		List<Vector3> list = new List<Vector3>();

		for (int i=0; i<edges.Count; i++)
		{
			Edge edge = edges[i];

			if (!IsEdgeAvailable(edge))
				continue;

			Vector3 p1 = waypoints[edge.point_a].point;
			Vector3 p2 = waypoints[edge.point_b].point;

			if (point.Equals(p1))
			{
				list.Add(p2);
			}
			else if (point.Equals(p2))
			{
				list.Add(p1);
			}
		}

		return list;
	}
}
