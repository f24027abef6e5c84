/*
 * Holds the downloaded lake map as one static byte array and answers tile questions from it.
 * RequestMapSeeds asks the static data host for the lake table, and Parse copies its bytes into
 * the array through LoadMap and broadcasts an update. Lookups turn an x,y coordinate starting at 1
 * into a byte index, where an odd x and the even x after it share bytes, and read the tile type
 * and layer ids from bit fields. GetSpriteName then turns type and id into a name of the form
 * 0-type-id.
 */
using System;
using System.Collections.Generic;

public class MapCreater
{
	/// <summary>
	/// Shared by every call; filled only by LoadMap and zeroed by Clear, so lookups made before any
	/// load read 0.
	/// </summary>
	private static byte[] m_map_bytes = new byte[600000]; // 地图数据

	public enum WaterOffset  //水面形式
	{
		left = 0,
		top_left = 1,
		top = 2,
		top_right = 3,
		right = 4,
		bottom_right = 5,
		bottom = 6,
		bottom_left = 7
	}

	public static void Clear()
	{
		for (int i = m_map_bytes.Length-1; i >= 0; i--)
		{
			m_map_bytes[i] = 0;
		}
	}

	/// <summary>
	/// </summary>
	/// <returns>The tile type by position.</returns>
	/// <param name="x">The x coordinate.</param>
	/// <param name="y">The y coordinate.</param>
	public static int GetTileTypeByPos (int x,int y)
	{
		// -1 marks a coordinate rejected by MdUtil.CheckCoordVaild; otherwise the type is 0 to 15,
		// taken from the byte's upper four bits.
		if (MdUtil.CheckCoordVaild(x,y,false)) {
			return GetUnitType(m_map_bytes,x,y);
		}
		return  -1;
	}
	/// <summary>
	/// 返回对应小单元的地图图片
	/// </summary>
	public static string GetSpriteName(LayerType layerType,int x, int y)
	{
		string sprite_name = string.Empty;
		if (!MdUtil.CheckCoordVaild (x, y, true)) {
			return sprite_name;
		}
		int type = GetUnitType(m_map_bytes,x,y);
		// Outside layer: water tiles take tree sprites using the outside id; DarkLand,
		// GrassIsland, Water_Beach and Tree use their own type; any other type gives an empty
		// name.
		if (layerType == LayerType.Outside) 
		{
			int id =  GetUnitOutsideId(m_map_bytes,x,y);
			if (type == (int)MapLayerType.Water) 
			{
				sprite_name = GetSpriteName((int)MapLayerType.Tree,id);
			}
			else if (type == (int)MapLayerType.DarkLand ||
			         type == (int)MapLayerType.GrassIsland || 
			         type == (int)MapLayerType.Water_Beach)   
			{//返回正常图片
				sprite_name = GetSpriteName(type,id);
			}
			else if (type == (int)MapLayerType.Tree)  
			{
				sprite_name = GetSpriteName(type,id);
			}
		}
		else if (layerType == LayerType.Middle) 
		{
			int id = GetUnitMiddleId(m_map_bytes,x,y);

			// Middle layer: the four water-like types use their own sprites, while DarkLand and
			// GrassIsland borrow Water_Beach sprites.
			if (type == (int)MapLayerType.Water  ||
			    type == (int)MapLayerType.Water_Beach||
			    type == (int)MapLayerType.Water_Tree||
			    type == (int)MapLayerType.Beach)
			{
				sprite_name = GetSpriteName(type,id);
			}
			else if (type == (int)MapLayerType.DarkLand||type ==(int)MapLayerType.GrassIsland) {
				sprite_name = GetSpriteName((int)MapLayerType.Water_Beach,id);
			}
		}
		else if (layerType == LayerType.Inside) 
		{
			// Every type reads Land sprites here, with the inside id (0 to 3).
			int id = GetUnitInsideId(m_map_bytes,x,y);
			//只有土地上才有建筑
			sprite_name = GetSpriteName((int)MapLayerType.Land,id);
		}
		return sprite_name;
	}

	/// <summary>
	/// 地图数据源刷新
	/// </summary>
	public static void RequestMapSeeds()
	{
		MdNetParam param=new MdNetParam(Const.s_static_url,"getdata",(int)NetRequestType.RESELECT, false, true, false, false, false);
		int svr_id = MapModel.GetMapSvrId ();
		param.AddParam ("key0","all_lake");
		param.AddParam ("key1",svr_id);
		param.m_fail_callback = MapSeedsFailCallBack;
		param.m_suc_callback = Parse;
		NetProtocol.AsyncRequest (param);
	}

	static void MapSeedsFailCallBack(NetParam param)
	{

	}

	public static void Parse(NetParam param)
	{

		// param is not read: the table is looked up by a name built from the current map server
		// id, and nothing happens if the table or its bytes are missing.
		int id = MapModel.GetMapSvrId ();
		string pkg_name = "op_"+id + "_all_lake";
		DataTable data_table=DataManager.GetTable (pkg_name);
		if (data_table == null || data_table.m_byte_data == null) {
			return;
		}
		LoadMap (data_table.m_byte_data);
		MsgManager.Broadcast("data:action_svr_lake_update", new System.Collections.Hashtable());
	}

	/// <summary>
	/// 是否有水面
	/// </summary>
	/// <returns><c>true</c>, if is water plain was checked, <c>false</c> otherwise.</returns>
	/// <param name="x">The x coordinate.</param>
	/// <param name="y">The y coordinate.</param>
	public static bool CheckIsWaterPlain(int x, int y)
	{
		if (MdUtil.CheckCoordVaild(x, y, true))
		{
			int left_type = GetUnitType(m_map_bytes,x,y);
			return left_type == (int)MapLayerType.Water;
		}
		return false;
	}

	public static bool CheckIsWaterSwamp(int x,int y)
	{
		if (MdUtil.CheckCoordVaild (x, y, true)) {
			int left_type = GetUnitType(m_map_bytes,x,y);
			return left_type == (int)MapLayerType.Water_Tree;
		}
		return false;
	}
	public static Coord GetTileOffsetCoord(int m_x, int m_y, WaterOffset pos)
	{
		// Left and right step two columns and top and bottom two rows, while each diagonal steps
		// one in both; any value outside 0 to 7 falls through to (0,0).
		switch ((int)pos)
		{
		case 0:
			return new Coord(m_x - 2, m_y);
		case 1:
			return new Coord(m_x - 1, m_y - 1);
		case 2:
			return new Coord(m_x, m_y - 2);
		case 3:
			return new Coord(m_x + 1, m_y - 1);
		case 4:
			return new Coord(m_x + 2, m_y);
		case 5:
			return new Coord(m_x + 1, m_y + 1);
		case 6:
			return new Coord(m_x, m_y + 2);
		case 7:
			return new Coord(m_x - 1, m_y + 1);
		}
		return new Coord(0,0);
	}

	private static bool LoadMap(byte[] data)
	{
		// Copies at most 600000 bytes and drops any extra; if data is shorter, the tail keeps what
		// it held before unless Clear zeroed it.
		int length = Math.Min(data.Length, m_map_bytes.Length);
		Array.Copy(data,m_map_bytes,length);
		return true ;
	}


	private static List<Coord> GetAroundCoordList(Coord coord)
	{
		List<Coord> coord_list = new List<Coord>();
		// i = 1, 3, 5, 7 picks only the four diagonal offsets, and neighbours failing the
		// coordinate check are left out.
		for(int i = 1; i < 8; i+=2)
		{
			Coord up_coord = MapCreater.GetTileOffsetCoord(coord.m_x, coord.m_y, (WaterOffset)i);
			if (MdUtil.CheckCoordVaild(up_coord.m_x,up_coord.m_y,false)) {
				coord_list.Add(up_coord);}
		}
		return coord_list;
	}

	/// <summary>
	/// X,  Y
	/// </summary>
	private static int GetUnitType(byte[] bytes,int x, int y)
	{
		int value = 0;
		// With y=2, x=3 gives 2+500=502 and (x+1)%2=0, while x=4 gives 503-1=502: an odd x and the
		// next even x share one byte.
		int index = (x-1) + (y-1)* 500 ;  //地图大小500*500的数据块里面的数据和地图行列值为1开始 字节数组索引从0开始
		index -= (x+1)%2;
		value = bytes[index] >> 4;//取前四位
		return value;
	}

	private static int GetUnitOutsideId(byte[] bytes,int x, int y)
	{
		int value = 0;
		int index = (x-1) + (y-1)* 500 ;  
		index -= (x+1)%2;
		value = bytes[index] & 0x0F;//取后四位
		return value;
	}

	private static int GetUnitMiddleId(byte[] bytes,int x, int y)
	{
		int value = 0;
		// Starts one byte later than GetUnitType: with y=2, both x=3 and x=4 give 503. The upper
		// six bits hold the middle id.
		int index = x + (y-1)* 500 ;  
		index -= (x+1)%2;
		value = bytes[index] >> 2;
		return value;
	}

	private static int GetUnitInsideId(byte[] bytes,int x, int y)
	{
		int value = 0;
		int index = x + (y-1)* 500 ;
		index -= (x+1)%2;
		// Low two bits, so the inside id is 0 to 3.
		value = bytes[index] & 0x03;
		return value;
	}

	public static int GetSeed(int x ,int y)
	{
		int index = x + (y-1)* 500 ;
		index -= (x+1)%2;
		// Mixes the bytes at index, index/2 and index/3 with weights 2, 3 and 5; e.g. bytes 4, 1
		// and 0 give 4*2+1*3+0*5=11.
		return m_map_bytes[index]*2+m_map_bytes[index/2]*3+m_map_bytes[index/3]*5;
	}

	//资源还原类型和Id的转换函数
	private static int LakeSpriteIdToIdx( int id )
	{
		// Inverse of LakeIdxToSpriteId: 102 gives 1*15+2 = 17.
		int idx = (id / 100)*15 + id % 100;
		return idx;
	}
	
	private static int LakeIdxToSpriteId(int idx)
	{
		// Rows of 15: idx 17 gives (17/15)*100 + 17%15 = 102, i.e. row 1, column 2.
		int spriteId = ( idx / 15 ) * 100 + idx % 15;
		return spriteId;
	}
	
	// 湖泊资源的id要按行标排列，所以会在15列后自动进入下一行
	private static string GetSpriteName(int type, int id)//这个得到的类型如果和服务器对不上，说明有问题
	{
		//如果湖泊没有资源
		if (id == 0 && type != (int)MapLayerType.Water)
		{
			return string.Empty;
		}
		
		//湖泊要转换下id
		if (type == (int)MapLayerType.Water)
		{
			id = LakeIdxToSpriteId(id);
		}

		return "0-"+type+"-"+id;
	}
}
