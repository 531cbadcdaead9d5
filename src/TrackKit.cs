using UnityEngine;

/// <summary>
/// A straight piece of track from its origin to endTransform, pooled. It streams its OnTracks: each
/// is initialised once the runner is within Track.onTrackStreamingDistance of it and deinitialised
/// once it has passed behind the camera or is flagged for removal.
/// </summary>
public class TrackKit : Poolable
{
	public Transform endTransform;

	[HideInInspector]
	public TrackChunk chunk;

	[HideInInspector]
	public bool isTransitionKit;

	enum StreamState { Waiting, Starting, Live, Done }

	OnTrack[] m_onTracks = new OnTrack[0];
	StreamState[] m_states = new StreamState[0];

	/// <summary>
	/// World length along the track, so a transition kit scaled in z is as long as the transition.
	/// </summary>
	public float Length
	{
		get { return Mathf.Abs(endTransform.localPosition.z) * transform.localScale.z; }
	}

	/// <summary>
	/// The runner faces -z, so its left (Track.GetLaneOffset's -x) is the kit's +x, and distance
	/// runs along the kit's -z. Example: Left at distance 10 on an unrotated kit at the origin is
	/// (4.5, 0, -10).
	/// </summary>
	public Vector3 GetLanePosition(TrackLane lane, float distance)
	{
		Vector3 offset = Track.GetLaneOffset(lane);
		return transform.TransformPoint(new Vector3(-offset.x, offset.y, -distance / transform.localScale.z));
	}

	void OnInstantiate(MonoBehaviour parentBehaviour)
	{
		// Reused from the pool, so the streaming state starts over; OnTracks still initialised from
		// the last use are deinitialised first.
		for (int i = 0; i < m_onTracks.Length; i++)
		{
			if (m_states[i] == StreamState.Starting || m_states[i] == StreamState.Live)
			{
				Deinit(i);
			}
		}

		m_onTracks = GetComponentsInChildren<OnTrack>(includeInactive: true);
		m_states = new StreamState[m_onTracks.Length];
	}

	void Update()
	{
		if (!Player.HasInstance() || chunk == null)
		{
			return;
		}

		// An OnTrack initialised on an earlier frame has had its Start, so its visibility can be
		// asked.
		for (int i = 0; i < m_states.Length; i++)
		{
			if (m_states[i] == StreamState.Starting)
			{
				m_states[i] = StreamState.Live;
			}
		}

		CollectGarbage();

		float playerZ = Player.inst.position.z;
		float streamingDistance = Track.inst.onTrackStreamingDistance;
		for (int i = 0; i < m_onTracks.Length; i++)
		{
			if (m_states[i] == StreamState.Waiting && playerZ - m_onTracks[i].transform.position.z < streamingDistance)
			{
				m_states[i] = StreamState.Starting;
				m_onTracks[i].Init(chunk);
			}
		}
	}

	/// <summary>
	/// Deinitialises the OnTracks that are flagged for removal or have passed behind the camera.
	/// </summary>
	public void CollectGarbage()
	{
		Camera camera = Camera.main;
		float cameraZ = camera != null ? camera.transform.position.z : Player.inst.position.z;
		for (int i = 0; i < m_onTracks.Length; i++)
		{
			bool started = m_states[i] == StreamState.Starting || m_states[i] == StreamState.Live;
			if (started && (m_onTracks[i].destroy || (m_states[i] == StreamState.Live && !m_onTracks[i].IsVisible(cameraZ))))
			{
				Deinit(i);
			}
		}
	}

	void Deinit(int index)
	{
		m_states[index] = StreamState.Done;
		m_onTracks[index].Deinit();
	}
}
