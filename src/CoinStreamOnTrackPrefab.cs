/*
 * Runs one node of a coin stream. It starts or completes its owning CoinStreamOnTrack when its
 * trigger is entered, and it plays a one-off hit effect when the owner's ray check calls
 * OnPlayerEnter. It also shifts or fades its material's texture offset to show the stream state.
 */
using System.Collections;
using UnityEngine;

public class CoinStreamOnTrackPrefab : OnTrackPrefab 
{
	public EffectLocator HitEffectLocator;
	public AudioEffect HitAudioEffect;

	CoinStreamOnTrack m_onTrack;

	/// <summary>
	/// The owner arrives through the OnInstantiate broadcast. Without that message, m_onTrack stays
	/// null.
	/// </summary>
	void OnInstantiate(MonoBehaviour parentBehaviour)
	{
		m_onTrack = (CoinStreamOnTrack)parentBehaviour;

		if (HitEffectLocator == null)
		{
			HitEffectLocator = GetComponent<EffectLocator>();
		}
	}

	protected	void OnTriggerEnter(Collider other)
    {
		m_onTrack.TriggerCoinStream();
		// Switching off collisions after the first contact lets each node trigger the stream once
		// until collisions are re-enabled.
		rigidbody.detectCollisions = false;
    }

	protected void OnDisable()
	{
		// Disabling runs the same cleanup as destruction: it drops the effect reference and turns
		// collisions off.
		OnDestroy();
	}

	protected void OnDestroy()
	{
		HitEffectLocator = null;
		rigidbody.detectCollisions = false;
	}

	public bool IntersectRay(Ray ray)
	{
		return renderer.bounds.IntersectRay(ray);
	}

	public void OnPlayerEnter(bool playAudio)
	{
		// Clearing the locator after playing makes the hit effect fire once per node.
		if (HitEffectLocator == null)
		{
			return;
		}
		if (playAudio)
		{
			HitAudioEffect.Play();
		}
		HitEffectLocator.Play();
		HitEffectLocator = null;
	}

	public void SetTextureState(CoinStreamTextureState state)
	{
		Material material = renderer.material;
		// Node textures move along x only, in quarter steps by state.
		Vector2 offset = Vector2.right * (int)state / 4.0f;
		material.mainTextureOffset = offset;
		material.SetVector("_BlendParams", Vector4.zero);
	}

	public IEnumerator SetTextureStateFade(CoinStreamTextureState state, float fadeTime)
	{
		Material material = renderer.material;
		Vector2 offset = Vector2.right *  (int)state / 4.0f;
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
