/// <summary>
/// The HUD's part for asset downloads; AssetUpdateManager does the downloading, so the HUD only
/// holds it.
/// </summary>
public class AssetUpdateModule
{
}
