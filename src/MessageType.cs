/// <summary>
/// Friend message kinds posted to the server as message_type. Their values are MessageDataType's,
/// as the server sends them back as that type.
/// </summary>
public enum MessageType
{
	RequestUnlockDay = 1,
	ROAD_BLOCK_ACCEPT = 2,
	ENERGY_ACCEPT = 4
}
