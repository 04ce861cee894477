// Stand-in for NGUI's UIDrawCall, of which the scripts use only the clipping modes of a panel.
public class UIDrawCall
{
	public enum Clipping
	{
		None,
	}
}
