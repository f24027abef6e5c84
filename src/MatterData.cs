/// <summary>
/// The matter types (MATTER_TYPE) under the names of the market's goods categories: the materials
/// sell as equip, the souls as crystal, the fragments as article and the crystals as miyu.
/// </summary>
public class MatterData
{
    public enum TYPE
    {
        EQUIP = MATTER_TYPE.MATERIAL,
        CRYSTAL = MATTER_TYPE.SOUL,
        ARTICLE = MATTER_TYPE.FRAGMENT,
        MIYU = MATTER_TYPE.CRYSTAL,
    }
}
