/// <summary>
/// The overwrite flag of GameState.SaveDataToServer: USER data (0) does not overwrite the server
/// save, IRREPLACEABLE data (1, such as diamonds and staff) does.
/// </summary>
public static class SaveDataType {
	public const int USER = 0;
	public const int IRREPLACEABLE = 1;
}
