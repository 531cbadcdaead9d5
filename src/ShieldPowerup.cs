/*
 * Adds a child camera that copies the main camera and redraws selected layers with the shield
 * replacement shader over the existing frame. Activate and Deactivate switch the camera and this
 * component together, and Awake needs Camera.main to exist.
 */
using UnityEngine;

class ShieldPowerup : MonoSingleton<ShieldPowerup>
{
	public LayerMask cameraCullingMask = (1 << 9) | (1 << 12) | (1 << 16) | (1 << 17);	// Layers to render

	private Camera m_camera;
	private Shader m_replacementShader;

	public bool IsActive()
	{
		return enabled;
	}
	
	void Awake ()
	{
		var go = new GameObject("Shield Effect");
		go.transform.parent = transform;
		go.transform.localPosition = Vector3.zero;
		go.transform.localRotation = Quaternion.identity;
		m_camera = go.AddComponent<Camera>();
		var cam = Camera.main;
		m_camera.CopyFrom(cam);

		m_camera.depth = 0;
		// Nothing is cleared, so this camera draws over the image already rendered.
		m_camera.clearFlags = CameraClearFlags.Nothing;
		m_camera.cullingMask = cameraCullingMask;

		m_replacementShader = Shader.Find("Music Dash/ShieldEffect");
		m_camera.SetReplacementShader(m_replacementShader, "RenderType");
		Deactivate();
	}
	
	public void Activate ()
	{
		enabled = true;
		m_camera.enabled = true;
	}

	public void Deactivate ()
	{
		enabled = false;
		m_camera.enabled = false;
	}
}
