/// <summary>
/// The light a junction SignalPost shows.
/// </summary>
public enum Signal
{
	Red,
	Yellow,
	Green
}
