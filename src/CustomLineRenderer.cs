using UnityEngine;

/// <summary>
/// A LineRenderer with a width per point: UpdateMesh builds a strip of two vertices per point, each
/// pair spread across the line by that point's width and turned to face the camera.
/// </summary>
public class CustomLineRenderer : MonoBehaviour
{
	Vector3[] m_positions = new Vector3[0];
	float[] m_widths = new float[0];

	public Vector3[] vertices { get; private set; }

	public void SetVertexCount(int count)
	{
		System.Array.Resize(ref m_positions, count);
		System.Array.Resize(ref m_widths, count);
	}

	public void SetPosition(int index, Vector3 position)
	{
		m_positions[index] = position;
	}

	public void SetWidth(int index, float width)
	{
		m_widths[index] = width;
	}

	public void UpdateMesh(Camera camera)
	{
		int count = m_positions.Length;
		Vector3[] newVertices = new Vector3[count * 2];
		for (int i = 0; i < count; i++)
		{
			Vector3 position = m_positions[i];
			Vector3 direction = m_positions[Mathf.Min(i + 1, count - 1)] - m_positions[Mathf.Max(i - 1, 0)];
			Vector3 toCamera = camera != null ? transform.InverseTransformPoint(camera.transform.position) - position : Vector3.up;
			Vector3 side = Vector3.Cross(direction, toCamera).normalized * (m_widths[i] * 0.5f);
			newVertices[i * 2] = position - side;
			newVertices[i * 2 + 1] = position + side;
		}
		vertices = newVertices;
	}
}
