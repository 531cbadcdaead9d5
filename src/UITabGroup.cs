using UnityEngine;

/// <summary>
/// A row of tabs of which one is selected: the selected tab gets OnClick and OnShowTab, every
/// other tab OnHideTab (each tab handles these messages itself).
/// </summary>
public class UITabGroup : MonoBehaviour
{
	public GameObject[] tabs;

	public void SelectFirstTab()
	{
		SelectTab(0);
	}

	public void SelectSecondTab()
	{
		SelectTab(1);
	}

	public void SelectThirdTab()
	{
		SelectTab(2);
	}

	private void SelectTab(int index)
	{
		for (int i = 0; i < tabs.Length; i++)
		{
			if (i != index)
			{
				tabs[i].SendMessage("OnHideTab", SendMessageOptions.DontRequireReceiver);
			}
		}

		tabs[index].SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		tabs[index].SendMessage("OnShowTab", SendMessageOptions.DontRequireReceiver);
	}
}
