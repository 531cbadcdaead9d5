using UnityEngine;

/// <summary>
/// Keeps the camera behind the runner. It follows the lane and the ground height, not jumps, unless
/// forceTracking is set (boombox arcs). SetShakeEnabled(true) shakes it for shakeDuration seconds.
/// </summary>
public class FollowCameraController : MonoSingleton<FollowCameraController>
{
	/// <summary>
	/// The runner faces -z, so the camera sits at +z behind it.
	/// </summary>
	public Vector3 offset = new Vector3(0f, 4f, 8f);
	public float smoothTime = 0.15f;
	public float shakeDuration = 0.3f;
	public float shakeAmount = 0.3f;

	public bool forceTracking;

	float m_shakeEndTime;
	float m_velocityX;
	float m_velocityY;

	public void SetShakeEnabled(bool shake)
	{
		m_shakeEndTime = shake ? Time.time + shakeDuration : 0f;
	}

	void LateUpdate()
	{
		if (!Player.HasInstance())
		{
			return;
		}

		Player player = Player.inst;
		Vector3 target = player.position;
		if (!forceTracking)
		{
			target.y = player.groundHeight;
		}
		target += offset;

		Vector3 position = transform.position;
		position.x = Mathf.SmoothDamp(position.x, target.x, ref m_velocityX, smoothTime);
		position.y = Mathf.SmoothDamp(position.y, target.y, ref m_velocityY, smoothTime);
		position.z = target.z;

		if (Time.time < m_shakeEndTime)
		{
			float strength = shakeAmount * (m_shakeEndTime - Time.time) / shakeDuration;
			position.x += VelteNorRandom.Range(-strength, strength);
			position.y += VelteNorRandom.Range(-strength, strength);
		}

		transform.position = position;
	}
}
