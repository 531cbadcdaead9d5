/*
 * Builds a coin stream from serialized node positions and runs it as a follow-the-line challenge.
 * Init places a pooled or instantiated node prefab at each node and draws a base line through
 * them. The first node's trigger calls TriggerCoinStream, which starts the run by creating an
 * overlay line and a flare and enabling the last node's collisions. The last node's trigger calls
 * it again to complete the run. While the overlay exists, Update redraws it up to the player and
 * fails the run if the player leaves the ground or strays from the line. FixedUpdate fires the hit
 * effects of the nodes under the player. Fail fades nodes and line to red and then to the fail
 * state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CoinStreamOnTrack : OnTrack
{
	static readonly float baseLineWidth = 2.342402f;
	static readonly float overlayLineWidth = 3.066269f;
	/// <summary>
	/// Longest gap allowed between line vertices; longer node-to-node segments are split by
	/// AddInterpolatedPositions.
	/// </summary>
	static readonly float maxVertexDistance = 10.0f;
	/// <summary>
	/// Scales half the base line width into the distance from the line that Update allows before
	/// failing.
	/// </summary>
	static readonly float colliderWidthMultiplier = 2.0f;
	static readonly float enableFadeTime = 0.1f;
	static readonly float fadeToRedTime = 0.1f;
	static readonly float fadeToBlackTime = 0.4f;

	static readonly float nodeYOffset = 0.32f;
	static readonly float baseYOffset = 0.15f;
	static readonly float flareYOffset = 0.2f;
	static readonly float overlayYOffset = 0.25f;

	// Prefabs
	public GameObject FlarePrefab;

	// Materials
	public Material LineRendererMaterial;
	public Material LineRendererMaterialOverlay;

	[SerializeField, HideInInspector]
	public List<MultiCoinStreamNode> nodes;
	
	CoinStreamOnTrackPrefab[] m_nodeInsts;
	CustomLineRenderer m_lineRenderer;
	CustomLineRenderer m_overlayLineRenderer;
	GameObject m_flare;
	float m_startTime;
	Effect m_effect;
	AudioClip m_audioClipStreamStart;
	AudioClip m_audioClipStreamSuccess;
	AudioClip m_AudioClipStreamFail;

	void OnDestroy()
	{
		if (m_effect != null)
		{
			m_effect.Stop();
		}
	}

	/// <summary>
	/// The new object is parented at this transform's origin with no rotation, so line positions
	/// can be given in the same local space as the nodes.
	/// </summary>
	CustomLineRenderer CreateLineRenderer(string name, bool overlay)
	{
		GameObject lineRendererObject = new GameObject(name);
		lineRendererObject.transform.parent = transform;
		lineRendererObject.transform.localPosition = Vector3.zero;
		lineRendererObject.transform.localRotation = Quaternion.identity;
		MeshRenderer lineRendererRenderer = lineRendererObject.AddComponent<MeshRenderer>();
		lineRendererRenderer.material = overlay ? LineRendererMaterialOverlay : LineRendererMaterial;
		lineRendererRenderer.receiveShadows = lineRendererRenderer.castShadows = false;
		return lineRendererObject.AddComponent<CustomLineRenderer>();
	}

	// Init / Deinit methods
	public override void Init(TrackChunk chunk)
	{
		// Materials, flare prefab and audio clips are looked up again on each Init.
		LineRendererMaterial = ResourceManager.Instance.GetResource<Material>("Materials/CoinStreamLine");
		LineRendererMaterialOverlay = ResourceManager.Instance.GetResource<Material>("Materials/CoinStreamLineOverlay");
		FlarePrefab = ResourceManager.Instance.GetResource<GameObject>("Prefabs/CoinStreamFlare");

		m_audioClipStreamStart = AudioManager.inst.FindOrRegisterClip("Dash_CStream_Start");
		m_audioClipStreamSuccess = AudioManager.inst.FindOrRegisterClip("Dash_CStream_Success");
		m_AudioClipStreamFail = AudioManager.inst.FindOrRegisterClip ("Dash_CStream_Fail");

		m_chunk = chunk;
		m_pool = m_prefab.pool;
		// Assumes at least one node, since the last node is indexed below with count - 1.
		int count = nodes.Count;
		m_nodeInsts = new CoinStreamOnTrackPrefab[count];
			
		for (int i = 0; i < count; ++i) {
			if (m_pool != null) 
			{
				// Pooled nodes get this stream as their owner through the OnInstantiate message
				// and start with the Disabled texture.
				CoinStreamOnTrackPrefab node = m_nodeInsts[i] = (CoinStreamOnTrackPrefab)m_pool.Instantiate(m_prefab);
				Transform nodeTransform = node.transform;
				nodeTransform.parent = transform;
				nodeTransform.localPosition = nodes[i].position + Vector3.up * nodeYOffset;
				node.gameObject.BroadcastMessage("OnInstantiate", this, SendMessageOptions.DontRequireReceiver);
				node.SetTextureState(CoinStreamTextureState.Disabled);
			}
			else
			{
				// Without a pool, nodes are placed but get neither the OnInstantiate message nor a
				// texture state.
				m_nodeInsts[i] = (CoinStreamOnTrackPrefab)Instantiate(prefab, transform, Space.Self);
				m_nodeInsts[i].transform.localPosition = nodes[i].position + Vector3.up * nodeYOffset;
			}

			// Only the first node collides at first; the last is enabled when the stream starts. A
			// reused node may have been switched off by a failed stream.
			m_nodeInsts[i].rigidbody.detectCollisions = i == 0;
			m_nodeInsts[i].enabled = true;
		}

		// Create line
		m_lineRenderer = CreateLineRenderer("Base", false);
		List<Vector3> positions = new List<Vector3>(count);
		// Each segment contributes its start and any split points but never its end point, so
		// shared nodes are not duplicated. The final node is added after the loop.
		for (int i = 0; i < count - 1; i++)
		{
			Vector3 startPos = nodes[i].position;
			Vector3 endPos = nodes[i + 1].position;
			AddInterpolatedPositions(positions, startPos, endPos);
		}
		positions.Add(nodes[count - 1].position);

		m_lineRenderer.SetVertexCount(positions.Count);
		for (int i = 0; i < positions.Count; i++)
		{
			m_lineRenderer.SetPosition(i, positions[i]);
			m_lineRenderer.SetWidth(i, baseLineWidth);
		}
		// The mesh is built once here. Only the overlay line is rebuilt during play.
		m_lineRenderer.UpdateMesh(Camera.main);

		m_lineRenderer.transform.localPosition = Vector3.up * baseYOffset;
		// The first node shows Enabled while the others stay Disabled until TriggerCoinStream
		// fades them in.
		m_nodeInsts[0].SetTextureState(CoinStreamTextureState.Enabled);
	}

	public override void Deinit()
	{
		Component.Destroy(m_lineRenderer.gameObject);

		int count = nodes.Count;
		for (int i = 0; i < count; ++i) {
			if (m_pool != null) 
			{
				m_pool.Destroy(m_nodeInsts[i].gameObject);
			}
			else
			{
				Component.Destroy(m_nodeInsts[i].gameObject);
			}
		}
	}

	public override bool IsVisible(float cameraZ)
	{
		// Visibility is decided by the last node alone.
		return m_nodeInsts[m_nodeInsts.Length - 1].IsVisible(cameraZ);
	}

	// Update methods
	private Vector3 ClosestPointOnLine(Vector3 vA, Vector3 vB, Vector3 vPoint)
	{
		// Projects the point onto the segment and clamps the result to the ends. Example: A
		// (0,0,0), B (0,0,-10), P (1,0,-4): the unit direction is (0,0,-1) and t = 4, which lies
		// inside 0..10, so the result is (0,0,-4).
		var vVector1 = vPoint - vA;
		var vVector2 = (vB - vA).normalized;

		var d = Vector3.Distance(vA, vB);
		var t = Vector3.Dot(vVector2, vVector1);

		if (t <= 0)
			return vA;

		if (t >= d)
			return vB;

		var vVector3 = vVector2 * t;

		var vClosestPoint = vA + vVector3;

		return vClosestPoint;
	}

	void Update()
	{
		// A null overlay means no run is in progress, either before the start, after a failure or
		// after completion.
		if (m_overlayLineRenderer == null)
		{
			return;
		}

		// Check if player is still grounded
		if (!Player.inst.grounded)
		{
			Fail();
			return;
		}

		Vector3 playerPosition = Player.inst.position;

		// Get end closest node
		float playerZ = playerPosition.z;
		int count = nodes.Count;
		// Node positions are local, so they are turned into world space to compare with the
		// player's world z. Inside the stream, the player's z is below the first node's z and
		// above the last node's z.
		Vector3 firstNodePosition = transform.TransformPoint(nodes[0].position);
		Vector3 lastNodePosition = transform.TransformPoint(nodes[count-1].position);
		bool lastNode = true;

		// If inside the coin stream
		if (playerZ < firstNodePosition.z && playerZ > lastNodePosition.z)
		{
			// Get position closest to current player Z
			Vector3 playerLocalPos = transform.InverseTransformPoint(Player.inst.position);
			
			// New positions list that will overwrite the
			// current line positions
			List<Vector3> positions = new List<Vector3>(count);

			// Iterate nodes
			Vector3 newNodePosition = Vector3.zero;
			// Stays Vector3.back if no segment contains the player.
			Vector3 forward = Vector3.back;
			for (int i = 0; i < count - 1; i++)
			{
				Vector3 node1Pos = nodes[i].position;
				Vector3 node2Pos = nodes[i + 1].position;

				// Finds the segment whose z range holds the player. Segments before it are added
				// whole, and this one is cut at the player's projection.
				if (node1Pos.z >= playerLocalPos.z && node2Pos.z < playerLocalPos.z)
				{
					newNodePosition = ClosestPointOnLine(node1Pos, node2Pos, playerLocalPos);
					forward = (node2Pos - node1Pos).normalized;

					float nodeSqrDist = (newNodePosition - playerLocalPos).sqrMagnitude;
					// With the constants above, the allowed distance is 2.342402 * 0.5 * 2 =
					// 2.342402. It is compared squared to avoid a square root.
					float lineRadius = (baseLineWidth * 0.5f) * colliderWidthMultiplier;

					if (nodeSqrDist > lineRadius * lineRadius)
					{
						Fail();
						return;
					}

					AddInterpolatedPositions(positions, node1Pos, newNodePosition);
					positions.Add(newNodePosition);
					// The line now ends at the player, so the final node must not be appended.
					lastNode = false;
					break;
				}
				else
				{
					AddInterpolatedPositions(positions, node1Pos, node2Pos);
				}
			}

			// Move flare
			m_flare.transform.localPosition = newNodePosition + Vector3.up * flareYOffset;
			m_flare.transform.forward = transform.TransformDirection(forward);
			// After the flare faces along the segment, an extra 270 degree rotation about x is
			// applied on top of that facing.
			m_flare.transform.localRotation *= Quaternion.Euler(270.0f, 0.0f, 0.0f);

			// Set new positions for the line
			if (lastNode)
			{
				positions.Add(nodes[count - 1].position);
			}
			int positionCount = positions.Count;
			m_overlayLineRenderer.SetVertexCount(positionCount);
			
			for (int i = 0; i < positionCount; ++i)
			{
				m_overlayLineRenderer.SetPosition(i, positions[i]);
				m_overlayLineRenderer.SetWidth(i, overlayLineWidth);
			}
			m_overlayLineRenderer.UpdateMesh(Camera.main);
		}
	}

	void FixedUpdate()
	{
		if (m_overlayLineRenderer == null)
		{
			return;
		}

		Vector3 playerPosition = Player.inst.position;
		CapsuleCollider playerCollider = Player.inst.GetCapsuleCollider();
		// Casts straight down from the top of the player's capsule, so it hits the node bounds
		// under the player whatever the height.
		Ray playerRay = new Ray(playerPosition + playerCollider.center + Vector3.up * playerCollider.height * 0.5f, Vector3.down);

		int nodesCount = m_nodeInsts.Length;
		for (int i = 0; i < nodesCount; ++i) {
			CoinStreamOnTrackPrefab node = m_nodeInsts[i];
			if (node.enabled && node.IntersectRay(playerRay))
			{
				// Only interior nodes play hit audio. The first and last nodes play only their
				// visual effect.
				node.OnPlayerEnter(i > 0 && i < nodesCount - 1);
			}
		}
	}

	void Fail()
	{
		AudioManager.inst.Play(m_AudioClipStreamFail);
		// Removing the overlay and nulling it stops Update and FixedUpdate and lets a later
		// TriggerCoinStream restart the run.
		Component.Destroy(m_overlayLineRenderer.gameObject);
		Component.Destroy(m_flare);
		m_overlayLineRenderer = null;

		int nodesCount = m_nodeInsts.Length;
		for (int i = 0; i < nodesCount; ++i) {
			CoinStreamOnTrackPrefab node = m_nodeInsts[i];
			// Disabled nodes are skipped by the FixedUpdate hit check.
			node.enabled = false;
		}

		StartCoroutine(FailEffects());
	}

	IEnumerator FailEffects()
	{
		// Set texture line state and effect
		if (m_effect != null)
		{
			m_effect.Stop();
			m_effect = null;
		}

		for (int i = 0; i < m_nodeInsts.Length; ++i) 
		{
			CoinStreamOnTrackPrefab node = m_nodeInsts[i];
			StartCoroutine(node.SetTextureStateFade(CoinStreamTextureState.Red, fadeToRedTime));
		}
		
		// Waits for the line's red fade to finish, so the fade to the fail state starts only after
		// the red fade is complete.
		yield return StartCoroutine(SetTextureStateFade(m_lineRenderer.renderer.material, CoinStreamTextureState.Red, fadeToRedTime, true));

		for (int i = 0; i < m_nodeInsts.Length; ++i) 
		{
			CoinStreamOnTrackPrefab node = m_nodeInsts[i];
			StartCoroutine(node.SetTextureStateFade(CoinStreamTextureState.Fail, fadeToBlackTime));
		}
		
		StartCoroutine(SetTextureStateFade(m_lineRenderer.renderer.material, CoinStreamTextureState.Fail, fadeToBlackTime, true));
	}

	void AddInterpolatedPositions(List<Vector3> positions, Vector3 startPos, Vector3 endPos)
	{
		// Example: 34 units gives round(3.4) = 3 points at t = 0, 1/3 and 2/3. The end point is
		// left for the next segment or the caller. A distance of 10 or less adds only the start.
		float distance = Vector3.Distance(startPos, endPos);

		if (distance <= maxVertexDistance)
		{
			positions.Add(startPos);
		}
		else
		{
			int numPoints = (int)Mathf.Round(distance / maxVertexDistance);
			for (int j = 0; j < numPoints; j++)
			{
				float time = (float)j / (float)numPoints;
				Vector3 newPos = Vector3.Lerp(startPos, endPos, time);
				positions.Add(newPos);
			}
		}
	}

	public void TriggerCoinStream()
	{
		int count = nodes.Count;
		CoinStreamOnTrackPrefab lastNode = m_nodeInsts[count - 1];
		// The first call starts the run. A call while the overlay exists completes it.
		if (m_overlayLineRenderer == null)
		{
			// Create overlay line renderer
			m_effect = Player.inst.m_effectCoinStream.Play();
			AudioManager.inst.Play(m_audioClipStreamStart);
			m_overlayLineRenderer = CreateLineRenderer("Overlay", true);
			m_overlayLineRenderer.transform.localPosition = Vector3.up * overlayYOffset;
			// The last node now collides, so reaching it calls this method again to complete the
			// run.
			lastNode.rigidbody.detectCollisions = true;

			m_flare = (GameObject)Instantiate(FlarePrefab);
			m_flare.transform.parent = transform;
			m_flare.transform.localPosition = nodes[0].position + Vector3.up * flareYOffset;

			for (int i = 1; i < count; ++i)
			{
				StartCoroutine(m_nodeInsts[i].SetTextureStateFade(CoinStreamTextureState.Enabled, enableFadeTime));
			}

			m_startTime = Time.time;
		}
		else
		{
			if (m_effect != null)
			{
				m_effect.Stop();
				m_effect = null;
			}

			// End effect
			Player.inst.m_effectCoinStreamEnd.Play();
			AudioManager.inst.Play(m_audioClipStreamSuccess);
			// Reports elapsed seconds plus one, truncated. Example: 2.6 s gives (int)3.6 = 3.
			StatsManager.inst.TriggerEvent(StatsEventType.CoinStreamComplete, (int)(Time.time - m_startTime + 1));
			// Set texture edges
			StartCoroutine(lastNode.SetTextureStateFade(CoinStreamTextureState.Enabled, enableFadeTime));
			// Completed: Update and FixedUpdate stop here too, so a later jump does not fail it.
			m_overlayLineRenderer = null;
		}
	}

	// Texture methods
	void SetTextureState(Material material, CoinStreamTextureState state, bool up)
	{
		// Picks a quarter-step cell in the texture along y or x by state. Example: state value 2
		// with up gives offset (0, 0.5).
		Vector2 offset = (up ? Vector2.up : Vector2.right) * (int)state / 4.0f;
		material.mainTextureOffset = offset;
		material.SetVector("_BlendParams", Vector4.zero);
	}

	IEnumerator SetTextureStateFade(Material material, CoinStreamTextureState state, float fadeTime, bool up)
	{
		Vector2 offset = (up ? Vector2.up : Vector2.right) *  (int)state / 4.0f;
		// The shader gets the offset relative to the current one. w ramps from 0 to 1 to blend
		// toward it. The real offset is committed and the blend cleared only after the loop.
		Vector2 relativeOffset = offset - material.mainTextureOffset;
		Vector4 blendParams = new Vector4(relativeOffset.x, relativeOffset.y, 0, 0);

		float animTime = 0.0f;
		while (animTime <= fadeTime)
		{
			blendParams.w = Mathf.Clamp01(animTime / fadeTime);
			material.SetVector("_BlendParams", blendParams);
			animTime += Time.deltaTime;
			yield return null;
		}

		material.mainTextureOffset = offset;
		material.SetVector ("_BlendParams", Vector4.zero);
	}
}
