#region DIContracts

/// <summary>
/// Interface to get remote resources.
/// </summary>
public interface IGameModeInstaller
{
	void LoadRemoteResourcesIfNeeded();

	/// <summary>
	/// The map name comes back through the out parameter, alongside the bool result.
	/// </summary>
	bool GetMapNameToLoad(out string outMapNameToLoad);
}

#endregion
