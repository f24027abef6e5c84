/// <summary>
/// Item ids of the relocation items that the tile popup's move button picks, as
/// ItemlocationshiftCtl handles them: the server-changing items (333, 1552, 1553, 1630, 1636,
/// 1662), of which the event move-outs (1553, 1630, 1636, 1662) count down after a move to
/// another kingdom; and the alliance building states.
/// </summary>
public class DataConst
{
	public const int ITEM_ALLIANCE_TRANSFER = 333;
	public const int ITEM_FREE_CASTLE_SHIFT = 1552;
	public const int ITEM_SUPER_THRONE_MOVE_OUT = 1553;
	public const int ITEM_DARK_FORCE_EVENT_MOVE_OUT = 1630;
	public const int ITEM_KVK_MOVE_OUT = 1636;
	public const int ITEM_AVA_MOVE_OUT = 1662;

	/// <summary>
	/// MapTileBase.m_alliance_building_status: the SVR_ALLIANCE_BUILDING_STATUS numbers; an
	/// alliance building not yet begun is not active.
	/// </summary>
	public enum EALLIANCEBUILDINGSTATUS
	{
		EALLIANCEBUILDINGSTATUS_UN_BUILD = (int)SVR_ALLIANCE_BUILDING_STATUS.NOT_ACTIVE,
	}
}
