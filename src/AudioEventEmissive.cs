/*
 * Makes emissive materials pulse and cycle tints in time with the current track chunk's beat. On
 * Awake, each AudioEventEmissive finds or creates a shared controller keyed on its frequency and
 * offset, hosted on one static GameObject, and hands it its renderer. The controller swaps each
 * material tagged Emissive for a copy it owns, so renderers with the same settings and source
 * material share one copy. On each scheduled beat it advances a tint index. Each frame it fades
 * the copies' _TintColorOn0 alpha from 1 to 0 across the beat, and it reschedules whenever
 * Track.inst.currentChunk changes.
 */
using UnityEngine;
using System.Collections.Generic;

[DontCombineMeshes]
public class AudioEventEmissive : MonoBehaviour
{
    public int offset = 0;
    public int frequency = 1;

    private static GameObject sm_controllersGo = null;
    private static Dictionary<int, AudioEventEmissiveController> sm_controllers =
        new Dictionary<int, AudioEventEmissiveController>();

    void Awake()
    {
        if (sm_controllersGo == null)
        {
            // One static host object for all controllers, created by the first instance to wake.
            // A scene load destroys it with its controllers, so their table starts over.
            sm_controllersGo = new GameObject("Audio Event Emissive Controllers");
            sm_controllers.Clear();
        }

        // Combines frequency and offset into a key; frequency 1 and offset 0 give (23*31+1)*31+0 =
        // 22134, so instances with the same pair share one controller.
        int hash = 23;
        hash = hash * 31 + frequency;
        hash = hash * 31 + offset;

        AudioEventEmissiveController controller;
        if (!sm_controllers.TryGetValue(hash, out controller))
        {
            controller = sm_controllersGo.AddComponent<AudioEventEmissiveController>();
            controller.Init(this);
            sm_controllers.Add(hash, controller);
        }

        // Runs for every instance, including those that reuse an existing controller, so all their
        // renderers get the shared copies.
        controller.AddMaterials(renderer);
    }
}

/// <summary>
/// One per key, living on the shared host object; it owns the material copies and the beat schedule
/// for every instance with that frequency and offset.
/// </summary>
class AudioEventEmissiveController : MonoBehaviour
{
    public int offset;
    public int frequency = 1;
    public int count;
    /// <summary>
    /// Maps each source material to its copy, so a source material seen on several renderers is
    /// copied once per controller.
    /// </summary>
    Dictionary<Material, Material> m_sharedMaterials = new Dictionary<Material, Material>();

    TrackChunk m_chunk;
    float m_beatTime;
    float m_beatDuration;
    float m_alpha;
    int m_tintColorIndex;

    public void Init(AudioEventEmissive inst)
    {
        frequency = inst.frequency;
        offset = inst.offset;
    }
    
    static readonly string[] kTintColorNames = { "_TintColorOn0", "_TintColorOn1", "_TintColorOn2", "_TintColorOn3" };
    public void AddMaterials(Renderer renderer)
    {
        // Builds a new array and assigns it back, because changing the array returned by
        // sharedMaterials would not change the renderer.
        Material[] sharedMaterials = renderer.sharedMaterials;
        Material[] newMaterials = new Material[sharedMaterials.Length];

        for (int i = 0; i < sharedMaterials.Length; ++i)
        {
            Material material = sharedMaterials[i];
            // GetTag searches fallback shaders and returns "False" when the tag is absent, so only
            // an explicit "True" qualifies.
            if (material.GetTag("Emissive", true, "False") == "True")
            {
                // Cache created instanced material for reuse
                Material cachedMaterial;
                if (!m_sharedMaterials.TryGetValue(material, out cachedMaterial))
                {
                    cachedMaterial = new Material(material);
                    m_sharedMaterials.Add(material, cachedMaterial);
                }
                newMaterials[i] = cachedMaterial;
            }
            else
            {
                newMaterials[i] = material;
            }
        }

        renderer.sharedMaterials = newMaterials;
    }

    /// <summary>
    /// Takes the new chunk, falling back to Track.inst.currentChunk when the argument is not a
    /// TrackChunk. For example, bpm 120, offset 2, frequency 1 and timeUntilStart 1 put the first
    /// beat at 1 + 0.5*2 = 2 seconds, then one every 0.5 seconds.
    /// </summary>
    void OnInstantiate(MonoBehaviour parentBehaviour)
    {
        if (parentBehaviour is TrackChunk)
        {
            m_chunk = (TrackChunk)parentBehaviour;
        }
        else
        {
            m_chunk = Track.inst.currentChunk;
        }

        m_beatDuration = 60f / m_chunk.chunkAudio.bpm;
        // Removes the previous chunk's schedule so beats from two tempos never run together.
        CancelInvoke();
        InvokeRepeating("OnTheBeat", m_chunk.chunkAudio.timeUntilStart + m_beatDuration * offset, m_beatDuration * frequency);
    }

    void OnDestroy()
    {
        CancelInvoke();
    }

    void Update()
    {
        // Public readout of how many material copies this controller holds.
        count = m_sharedMaterials.Count;
        TrackChunk chunk = Track.inst.currentChunk;
        // Reference check on the current chunk; a change reschedules beats with the new chunk's
        // tempo and start time.
        if (chunk != m_chunk)
        {
            OnInstantiate(chunk);
            m_chunk = chunk;
        }

        if (m_beatDuration <= 0) return;
        // Starts at 1 on a beat and falls linearly to 0 one beat later, staying at 0 until the
        // next beat.
        float pingPong = 1f - Mathf.Clamp01((Time.time - m_beatTime) / m_beatDuration);
        
        foreach (KeyValuePair<Material, Material> pair in m_sharedMaterials)
        {
            // With _TintCount 3 and index 4, 4 % 3 = 1 selects _TintColorOn1. The tints are read
            // from the original material and the result is written into the copy's _TintColorOn0.
            Material material = pair.Key;
            // _TintCount is cast to int and has to be between 1 and 4 for the modulo and the
            // four-name table lookup to work.
            int colorIndex = m_tintColorIndex % (int)material.GetFloat("_TintCount");
            Color color = material.GetColor(kTintColorNames[colorIndex]);
            color.a = pingPong;
            pair.Value.SetColor(kTintColorNames[0], color);
        }
    }

    void OnTheBeat()
    {
        m_beatTime = Time.time;
        // Only the index advances here; Update reads it, so the tint change shows on the next
        // frame.
        ++m_tintColorIndex;
    }
}
