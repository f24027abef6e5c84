using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The world map's rules as the map scene reaches them: the blocks kept around the camera (named
// "x,y", placed by their coordinate) and the ground of each tile read from the server's lake data.
public class MapTests : IDisposable
{
	public MapTests()
	{
		Engine.Reset();
		DataManager.Init();
		MapCreater.Clear();
	}

	public void Dispose()
	{
		MsgManager.RemoveAllListener();
		DataManager.UnInit();
		MapCreater.Clear();
		MapModel.SetMapSvrId(0);
		Engine.Reset();
	}

	// A camera over a map layer under a UI root 120 wide (on the 1280x720 screen): 60x20 cells
	// give 2 cells each side of the centre across and 3 up and down.
	static MapBlockCreate Blocks(out Transform layer, bool parity, bool valid)
	{
		GameObject root = new GameObject("ui_root");
		root.AddComponent<UIRoot>().manualWidth = 120;
		layer = new GameObject("world_map").transform;
		layer.parent = root.transform;
		GameObject camera = new GameObject("camera");
		camera.AddComponent<Camera>().orthographicSize = 1;
		GameObject block = new GameObject("block");
		block.AddComponent<CellControl>();
		MapBlockCreate blocks = camera.AddComponent<MapBlockCreate>();
		blocks.Init(layer, block, 60, 20, 1, parity, valid);
		return blocks;
	}

	static void LookAt(MapBlockCreate blocks, int x, int y)
	{
		blocks.transform.localPosition = blocks.CoordToLocalPos(x, y);
		blocks.CalCellByCamera();
	}

	static List<Transform> Children(Transform layer)
	{
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < layer.childCount; i++) list.Add(layer.GetChild(i));
		return list;
	}

	static HashSet<string> Rect(int x0, int x1, int y0, int y1, Func<int, int, bool> keep = null)
	{
		HashSet<string> set = new HashSet<string>();
		for (int x = x0; x <= x1; x++)
			for (int y = y0; y <= y1; y++)
				if (keep == null || keep(x, y)) set.Add(x + "," + y);
		return set;
	}

	[Fact]
	public void BlocksAroundTheCameraAreKeptPlacedAndReused()
	{
		Transform layer;
		MapBlockCreate blocks = Blocks(out layer, false, false);
		LookAt(blocks, 100, 100);
		List<Transform> made = Children(layer);
		Assert.Equal(Rect(98, 102, 97, 103), made.Select(t => t.name).ToHashSet());
		// Each block stands at its coordinate, rows going down; a position turns back into it.
		foreach (Transform t in made)
		{
			Coord c = MapBlockCreate.NameToCoord(t.name);
			Assert.Equal(new Vector3(c.m_x * 60, -c.m_y * 20, 0), t.localPosition);
			Assert.Equal(c, blocks.LocalPosToCoord(t.localPosition));
		}

		// One cell to the right: the column left behind moves to the new one, nothing is made.
		LookAt(blocks, 101, 100);
		Assert.Equal(Rect(99, 103, 97, 103), Children(layer).Select(t => t.name).ToHashSet());
		Assert.True(made.ToHashSet().SetEquals(Children(layer)));
		Transform moved = Children(layer).First(t => t.name == "103,100");
		Assert.Equal(new Vector3(103 * 60, -100 * 20, 0), moved.localPosition);

		// The ground layers keep only every other cell; the tile layer makes none off the map, and
		// opens no prompt for them.
		MapBlockCreate ground = Blocks(out layer, true, false);
		LookAt(ground, 100, 100);
		Assert.Equal(Rect(98, 102, 97, 103, (x, y) => (x + y) % 2 == 0), Children(layer).Select(t => t.name).ToHashSet());
		int prompts = 0;
		MsgManager.AddListener(MsgHelper.Action("PromptInfo", "action_open"), (Hashtable h) => prompts++);
		MapBlockCreate edge = Blocks(out layer, false, true);
		LookAt(edge, 1, 1);
		Assert.Equal(Rect(1, 3, 1, 4), Children(layer).Select(t => t.name).ToHashSet());
		Assert.Equal(0, prompts);
	}

	[Fact]
	public void LakeDataGivesEachTileItsGroundAndSprites()
	{
		// Before the lake data comes every tile on the map is land; off the map none is.
		Assert.Equal((int)MapLayerType.Land, MapCreater.GetTileTypeByPos(3, 2));
		Assert.Equal(-1, MapCreater.GetTileTypeByPos(0, 5));

		// One byte per two columns, 500 a row: the ground in its upper half and the outside sprite
		// in its lower; the next byte holds the middle sprite (upper six bits) and the inside one.
		byte[] lake = new byte[600000];
		lake[502] = (byte)((int)MapLayerType.Water << 4 | 5);
		lake[503] = (byte)(20 << 2 | 2);
		lake[4508] = (byte)((int)MapLayerType.DarkLand << 4 | 4);
		lake[4509] = (byte)(6 << 2);
		MapModel.SetMapSvrId(3);
		int updates = 0;
		MsgManager.AddListener("data:action_svr_lake_update", (Hashtable h) => updates++);
		DataManager.SetTable("op_3_all_lake", null, null, lake);
		MapCreater.Parse(null);
		Assert.Equal(1, updates);

		// (3, 2) and (4, 2) share the byte: water, so plain water and no swamp.
		Assert.Equal((int)MapLayerType.Water, MapCreater.GetTileTypeByPos(3, 2));
		Assert.Equal((int)MapLayerType.Water, MapCreater.GetTileTypeByPos(4, 2));
		Assert.True(MapCreater.CheckIsWaterPlain(4, 2));
		Assert.False(MapCreater.CheckIsWaterSwamp(4, 2));
		Assert.False(MapCreater.CheckIsWaterPlain(5, 2));
		// Water shows trees outside and its lake piece in the middle (the 20th piece is on the
		// second row of 15: sprite 105); the inside is always a land piece.
		Assert.Equal("0-2-5", MapCreater.GetSpriteName(LayerType.Outside, 3, 2));
		Assert.Equal("0-1-105", MapCreater.GetSpriteName(LayerType.Middle, 3, 2));
		Assert.Equal("0-0-2", MapCreater.GetSpriteName(LayerType.Inside, 3, 2));
		// Dark land shows its own piece outside and a beach piece in the middle.
		Assert.Equal((int)MapLayerType.DarkLand, MapCreater.GetTileTypeByPos(10, 10));
		Assert.Equal("0-3-4", MapCreater.GetSpriteName(LayerType.Outside, 10, 10));
		Assert.Equal("0-5-6", MapCreater.GetSpriteName(LayerType.Middle, 10, 10));
		// Piece 0 of a land layer is no piece; off the map there is none.
		Assert.Equal("", MapCreater.GetSpriteName(LayerType.Inside, 10, 10));
		Assert.Equal("", MapCreater.GetSpriteName(LayerType.Outside, 501, 1));
	}
}
