// Stand-in for the A* Pathfinding Project's AstarPath (the scene's pathfinding component, reached
// through AstarPath.active): keeps the scans and graph updates asked for; it holds no graph.
using System;
using System.Collections.Generic;
using UnityEngine;

public class AstarPath : MonoBehaviour
{
	static AstarPath s_active;

	/// <summary>
	/// The scene's pathfinding component; made on first use where the scene has none.
	/// </summary>
	public static AstarPath active
	{
		get
		{
			if (s_active == null)
			{
				s_active = new GameObject("AstarPath").AddComponent<AstarPath>();
			}
			return s_active;
		}
	}

	int m_scan_count;
	readonly List<Bounds> m_updated_bounds = new List<Bounds>();

	void Awake()
	{
		s_active = this;
	}

	/// <summary>
	/// Rebuilds every graph from the scene; here it counts the scans and drops the pending
	/// updates that the scan covers.
	/// </summary>
	public void Scan()
	{
		m_scan_count++;
		m_updated_bounds.Clear();
	}

	/// <summary>
	/// Asks for the graphs to be updated inside bounds after delay seconds.
	/// </summary>
	public void UpdateGraphs(Bounds bounds, float delay)
	{
		m_updated_bounds.Add(bounds);
	}
}
