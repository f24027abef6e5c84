/// <summary>
/// What the player owns, by the HUD's asset keys ("general_&lt;item id&gt;").
/// </summary>
public class StoreHouse
{
    /// <summary>
    /// How many of the asset the player owns; 0 for a key that names no item.
    /// </summary>
    public static int getAssetQutity(string asset_key)
    {
        if (string.IsNullOrEmpty(asset_key))
        {
            return 0;
        }
        int split = asset_key.LastIndexOf('_');
        int item_id;
        if (split < 0 || !int.TryParse(asset_key.Substring(split + 1), out item_id))
        {
            return 0;
        }
        return ItemModel.GetItemOwn(item_id);
    }
}
