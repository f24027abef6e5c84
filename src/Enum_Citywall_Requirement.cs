/// <summary>
/// CityWallDetail.m_requirement_status, the check result of the wall troop's requirements: 3
/// when conditions other than resources are not met (CityWallModel then keeps only those), 2 when
/// the requirements are not met at all.
/// </summary>
public enum Enum_Citywall_Requirement
{
    NOT_MET = 2,
    LACK_PROTECT = 3,
}
