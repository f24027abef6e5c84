using System.Collections.Generic;

/// <summary>
/// A knight of the HUD's data (DataLookupsCache) with the models it is shown with.
/// </summary>
public class KnightData
{
    public int m_id;
    public List<int> m_model_ids;
}
