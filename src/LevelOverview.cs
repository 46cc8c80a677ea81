/*
 * Global config asset under Resources/Data/LevelOverview listing all level assets, read-only in
 * the inspector.
 */
using Sirenix.OdinInspector;
using Sirenix.Utilities;

[GlobalConfig("Resources/Data/LevelOverview", UseAsset = true)]
public class LevelOverview : GlobalConfig<LevelOverview>
{
	[ListDrawerSettings(Expanded = true)]
	[ReadOnly]
	public LevelDataBase[] AllLevels;
}
