using UnityEngine;

/// <summary>
/// The front end's map camera; enabling or disabling this component switches the camera.
/// </summary>
public class MapCamera : MonoBehaviour
{
	public static MapCamera Instance { get; private set; }

	Camera m_camera;

	void Awake()
	{
		Instance = this;
		m_camera = GetComponent<Camera>();
	}

	void OnEnable()
	{
		if (m_camera != null)
		{
			m_camera.enabled = true;
		}
	}

	void OnDisable()
	{
		if (m_camera != null)
		{
			m_camera.enabled = false;
		}
	}

	public void DestroyCamera()
	{
		if (m_camera != null)
		{
			Destroy(m_camera);
			m_camera = null;
		}
	}

	void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}
}
