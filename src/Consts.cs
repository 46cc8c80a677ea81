/// <summary>
/// The board's size and the Resources paths.
/// </summary>
public static class Consts
{
    /// <summary>
    /// A board of 12 rows by 8 columns.
    /// </summary>
    public const int Row = 12;
    public const int Col = 8;

    /// <summary>
    /// Prefixes joined to a name, as Scene registers Path_Prefab + "Grid" as "Prefabs/Grid".
    /// </summary>
    public const string Path_Prefab = "Prefabs/";
    public const string Path_Item_Model = "Models/Items/";
    public const string Path_Material = "Materials/";
    public const string Path_Vfx = "Prefabs/Vfx/";
    public const string Path_Atlas = "Atlas/";
    public const string Path_Data_Level = "Data/Level/";
    public const string Path_Data_LevelOverview = "Data/LevelOverview/";
}
