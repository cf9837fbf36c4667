/// <summary>
/// The platforms an asset is meant for; All keeps it everywhere.
/// </summary>
public enum RunPlatform {All, Android, iOS};
