/// <summary>
/// What ConfirmationMenu confirms: restarting or leaving the stage.
/// </summary>
public enum ConfirmType
{
	Restart,
	Exit
}
