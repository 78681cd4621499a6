// Kinds of master resource rows: 1 = master table file, 2 = asset bundle.
public static class CResouceUtility
{
    public enum RESOURCE_TYPE
    {
        TABLE = 1,
        ASSET_BUNDLE = 2,
    }
}
