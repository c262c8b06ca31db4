/// <summary>
/// Offence categories the chat filter tells apart; ChatManager picks how much of a message to
/// hide for each.
/// </summary>
public enum CrispOffenceCode
{
	None,
	Profanity,
	PII,
	Sexual,
	Rude,
	Hate,
	Spam,
	Illegal,
	Bully,
	SelfHarm,
	Relationship,
	Flooding
}
