/*
 * Writes tab show, tab hide and click messages to the debug log.
 */
using UnityEngine;

public class Test : MonoBehaviour
{	
	void OnShowTab()
	{
		Debug.Log ("OnShowTab: " + name);
	}
	
	void OnHideTab()
	{
		Debug.Log ("OnHideTab: " + name);
	}

	void OnClick()
	{
		Debug.Log ("OnClick");
	}
}
