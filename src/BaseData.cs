/// <summary>
/// Contract for data types that fill themselves from a JSONObject and report the outcome as a bool.
/// </summary>
public interface BaseData
{
    bool TryParse(JSONObject json);
}
