using UnityEngine;
using System.Text;

public class ScreenResolution : MonoBehaviour
{
	/// <summary>Returns the display measure (diagonal length) in inches of the device screen (using Unity's 'Screen.dpi' DPI-query function
	/// combined with the actual width/height of the screen).</summary>
	public static float GetPhysicalScreenSize()
	{
		// a^2 + b^2 = c^2
		return Mathf.Sqrt(Screen.width*Screen.width + Screen.height*Screen.height) / Screen.dpi;
	}

	/// <summary>Returns the perfect resolution to use on the device for a given DPI-measure (a 'pixels per inch' value).</summary>
	public static Vector2 DpiToResolution( float dpi)
	{
		// Example: a 1920x1080 screen gives an aspect of about 1.78.
		float aspect = (float)Screen.width / (float)Screen.height; // "width/height" = "x/y" (x is 'width' and y is 'height')
		// based on: 'dpi = sqrt(x*x + y*y) / screenSize' ...
		float x = dpi * aspect * GetPhysicalScreenSize() / Mathf.Sqrt(aspect*aspect + 1);
		float y = x / aspect;
		return new Vector2( x,  y);
	}

	/// <summary>Reverse function of DpiToResolution.</summary>
	public static float GetDpiFromResolution(Vector2 resolution, float screenSize)
	{
		// get the diagonal length in pixels, divide it by the screen-size in inches, and you get DPI
		return Mathf.Sqrt(resolution.x*resolution.x + resolution.y*resolution.y) / screenSize;
	}
	
	/// <summary>Sets the resolution to a lower or normal level.</summary>
	public static void AutoReduceResolutionLikePanDid()
	{
		// we want to cap the resolution so the amount of pixels in an inch is <= the desired DPI.
		float desiredMaximumDpi = Screen.dpi < 300 ? 128 : 256;
		if (Screen.dpi <= desiredMaximumDpi)
		{
			return;
		}
		// Example: a 5 inch screen at 16:9 capped to 256 dpi gives about 1116x628.
		Vector2 desiredResolution = ScreenResolution.DpiToResolution(desiredMaximumDpi);
		
		// Casting truncates toward zero, so the applied size can be up to one pixel short in each
		// axis.
		Screen.SetResolution((int)desiredResolution.x, (int)desiredResolution.y, true, 60);
	}

	/// <summary>Returns the current screen's resolution in the form "WIDTHxHEIGHT". E.g, "1920x1080".</summary>
	public static string GetResolutionString()
	{
		// Example output: "1920x1080".
		StringBuilder sb = new StringBuilder();
		sb.Append(Screen.width);
		sb.Append("x");
		sb.Append(Screen.height);
		return sb.ToString();
	}
}
