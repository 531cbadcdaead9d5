// Stand-in for NGUI's UIPanel, UIScrollView, UIRoot and UICamera (no drawing or input): components the scenes carry and the scripts look up.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	// Clip rectangle: x, y centre offset, z width, w height.
	public Vector4 baseClipRegion = new Vector4(0f, 0f, 300f, 400f);
}

public class UIScrollView : MonoBehaviour
{
}

public class UIRoot : MonoBehaviour
{
}

public class UICamera : MonoBehaviour
{
}
