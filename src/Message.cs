/// <summary>
/// What is published on a Messenger channel: who sent it and what it says.
/// </summary>
public class Message {
	public object sender;
	public string message;

	public Message(object sender, string message) {
		this.sender = sender;
		this.message = message;
	}
}
