// Stand-in for the NJG minimap asset (NJGMap, NJGMapItem): keeps the map's bounds and state; nothing is drawn.
using System;
using UnityEngine;

/// <summary>The minimap: its world bounds, whether the map texture was generated, and the full-screen world map.</summary>
public class NJGMap : MonoBehaviour
{
	/// <summary>When set, UpdateBounds takes manualBounds: a box from the origin to this size.</summary>
	public bool setBoundsManually;
	public Vector3 manualBounds;
	/// <summary>GenerateMap only renders the map texture when this is set.</summary>
	public bool generateMapTexture;

	/// <summary>The world area the map covers.</summary>
	[NonSerialized] public Bounds bounds;
	[NonSerialized] public bool mapGenerated;
	[NonSerialized] NJGWorldMap world;

	public NJGWorldMap worldMap
	{
		get
		{
			if (world == null) world = new NJGWorldMap();
			return world;
		}
	}

	public void UpdateBounds()
	{
		if (setBoundsManually) bounds = new Bounds(manualBounds * 0.5f, manualBounds);
	}

	public void GenerateMap()
	{
		if (!generateMapTexture) return;
		mapGenerated = true;
		Debug.Log("[NJGMap] map generated for bounds " + bounds.min + " - " + bounds.max);
	}
}

/// <summary>The full-screen world map view of an NJGMap.</summary>
public class NJGWorldMap
{
	public bool isVisible;
	/// <summary>How far the player has dragged the view from its centre.</summary>
	public Vector2 panning;

	public void Show()
	{
		isVisible = true;
		Debug.Log("[NJGMap] world map shown (" + UnityEngine.Object.FindObjectsOfType<NJGMapItem>().Length + " markers)");
	}

	public void Hide()
	{
		isVisible = false;
		Debug.Log("[NJGMap] world map hidden");
	}

	public void ResetPanning()
	{
		panning = Vector2.zero;
	}
}

/// <summary>A marker shown on the map for its GameObject; type picks the icon.</summary>
public class NJGMapItem : MonoBehaviour
{
	public int type;
}
