// Stand-in for the A* Pathfinding Project (AstarPath): the scene's pathfinding host holding the graphs.
using System;
using UnityEngine;
using Pathfinding;

/// <summary>The active instance registers itself in Awake; a level or test fills graphs.</summary>
public class AstarPath : MonoBehaviour
{
	public static AstarPath active;

	public NavGraph[] graphs = new NavGraph[0];

	/// <summary>True while graphs are being scanned; nothing scans here, so a host or test sets it.</summary>
	[NonSerialized] public bool isScanning;

	static AstarPath()
	{
		Engine.ResetHooks += () => active = null;
	}

	void Awake()
	{
		active = this;
	}

	void OnDestroy()
	{
		if (active == this) active = null;
	}
}
