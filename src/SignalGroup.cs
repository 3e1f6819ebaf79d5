/// <summary>
/// Which lights of a cycle a phase drives: group A, group B or both.
/// </summary>
public enum SignalGroup
{
	NONE,
	GROUP_A,
	GROUP_B,
	BOTH
}
