/// <summary>
/// Editor services used by the library. The asset database calls are those of
/// CDralaviaAssetDBAccessBase, which an editor build overrides.
/// </summary>
public class CDralaviaDllHelper : CDralaviaAssetDBAccessBase
{
	public void AssetDatabaseRefresh()
	{
		AssetDataBaseRefresh();
	}
}
