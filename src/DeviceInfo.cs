using UnityEngine;

/// <summary>
/// Debug overlay with what the game knows of the device: screen, language, versions, detail level.
/// </summary>
public class DeviceInfo : MonoBehaviour
{
	public string text { get; private set; }

	private void Update()
	{
		text = "Resolution " + ScreenResolution.GetResolutionString()
			+ "\nDPI " + Screen.dpi + ", " + ScreenResolution.GetPhysicalScreenSize().ToString("0.0") + " in"
			+ "\nLanguage " + Application.systemLanguage
			+ "\nVersion " + CurrentBundleVersion.version + ", data " + CurrentDataVersion.dataVersion
			+ "\nDetail " + Game.CalculateDetailLevel();
	}

	private void OnGUI()
	{
		GUI.Label(new Rect(10f, 10f, Screen.width - 20f, Screen.height * 0.25f), text);
	}
}
