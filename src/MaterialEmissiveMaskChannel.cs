/// <summary>
/// The colour channel of the emissive mask that one bulb writes its strength to.
/// </summary>
public enum MaterialEmissiveMaskChannel
{
	RED,
	GREEN,
	BLUE,
	ALPHA
}
