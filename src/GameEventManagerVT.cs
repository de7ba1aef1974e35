/// <summary>
/// Holds two static parameterless events and a method to raise each one. Raising an event does
/// nothing when no handler is subscribed.
/// </summary>
public static class GameEventManagerVT {

	public delegate void GameEventVT();
	public static event GameEventVT GameReklama;
	public static event GameEventVT GameReklamaEnd;

	public static void TriggerGameReklamaEnd()
	{
		if (GameReklamaEnd != null)
		{
			GameReklamaEnd ();
		}
	}

	public static void TriggerGameReklama()
	{
		if (GameReklama != null)
		{
			GameReklama ();
		}
	}
}
