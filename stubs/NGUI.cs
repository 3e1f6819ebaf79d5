// Stand-in for the NGUI widgets the HUD uses: a sprite with a pixel width and a label with text.
// Nothing is drawn; the example's `show` prints them.
using UnityEngine;

public class UISprite : MonoBehaviour
{
	public int width;
}

public class UILabel : MonoBehaviour
{
	public string text = "";
}
