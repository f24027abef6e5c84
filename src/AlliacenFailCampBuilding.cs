/// <summary>
/// Building ids (BUILDING_ID numbering) of the city buildings a rally on a monster tomb needs:
/// the tomb that keeps the monster cores, 61 in the gap of BUILDING_ID between the mystery shop
/// and the dragon fence.
/// </summary>
public enum AlliacenFailCampBuilding
{
	AALLIANCESTRONGTHOLD = 61,
}
