/*
 * Anchors for Xcode project file paths, ranging from absolute paths to the source root.
 */
namespace UnityEditor.XCodeEditor
{
    public enum TreeEnum
    {
        ABSOLUTE = 0,
        GROUP = 1,
        BUILT_PRODUCTS_DIR = 2,
        DEVELOPER_DIR = 3,
        SDKROOT = 4,
        SOURCE_ROOT = 5,
    }
}
