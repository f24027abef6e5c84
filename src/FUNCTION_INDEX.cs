/// <summary>
/// Building functions (BUILDING_FUNCTION_TYPE) that the marches need, as the nest popup checks
/// them: the rally field for any march but transport, the consulate for reinforcing and rallying,
/// the marketplace for transport.
/// </summary>
public enum FUNCTION_INDEX
{
	EFUNCTION_INDEX_STRONGHOLD = (int)BUILDING_FUNCTION_TYPE.CONSULATE,
	EFUNCTION_INDEX_REMODEL = (int)BUILDING_FUNCTION_TYPE.RALLY_FIELD,
	EFUNCTION_INDEX_WARE_HOUSE = (int)BUILDING_FUNCTION_TYPE.MARKETPLACE,
}
