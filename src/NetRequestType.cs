/// <summary>
/// Request types (the queue a request waits in, NetParam.m_request_type) of the map's requests.
/// RESELECT, the lake data of the map shown, has a queue of its own, so asking again for another
/// server's map drops the request still waiting without touching the other static data
/// requests (16).
/// </summary>
public enum NetRequestType
{
	RESELECT = 17,
}
