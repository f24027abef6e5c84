/// <summary>
/// One subscription reward entry given as type, id and number.
/// </summary>
public struct SubscribeReward
{
	public int type;
	public int id;
	public int num;
}
