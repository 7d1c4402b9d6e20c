/// <summary>
/// Holds a friend id, a MessageDataType and an integer payload, each assigned from the matching
/// constructor argument.
/// </summary>
public class MessageData {
	public string friendId;
	public MessageDataType messageDataType;
	public int data;

	public MessageData(string friendId, MessageDataType messageDataType, int data) {
		this.friendId = friendId;
		this.messageDataType = messageDataType;
		this.data = data;
	}
}
