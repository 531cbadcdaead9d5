/*
 * Drives beat-synced updates for registered AudioTransform scripts. Start picks the beat source:
 * the running Track or, if there is none, a FrontendMusicManager found by name. It then polls
 * OnTheBeat once a second. When OnTheBeat sees a new TrackChunkAudio, it reschedules itself to
 * fire every BeatFrequency beats at that audio's bpm, after the source's event offset. Each beat
 * advances a 0 to 3 bar counter, flips a toggle and stamps the time. Update turns the time since
 * that stamp into a 0 to 1 fraction of a beat and passes it to each live script.
 */
using ValviLix.External.Analytics;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AudioEventController : MonoSingleton<AudioEventController>
{
    [HideInInspector]
    public List<AudioTransform> audioEventScripts = new List<AudioTransform>();
    /// <summary>
    /// Number of beats between OnTheBeat calls once a tempo is known; for example, 2 at 120 bpm
    /// fires every 1 second.
    /// </summary>
    public int BeatFrequency = 1;

    TrackChunkAudio m_chunkAudio;
    float m_beatStartTime;
    float m_beatDuration;
    bool m_isInPingPong;
    FrontendMusicManager m_frontendMusicManagerScript;
    int m_beatInBar;
    
    public void RegisterEventScript(AudioTransform script)
    {
        audioEventScripts.Add(script);
    }

    public void UnregisterEventScript(AudioTransform script)
    {
        audioEventScripts.Remove(script);
    }

    void Start()
    {
        if (Track.HasInstance())
        {
            m_frontendMusicManagerScript = null;
        }
        else
        {
            GameObject frontendMusicManager = GameObject.Find("FrontendMusicManager");
            if (frontendMusicManager == null)
            {
                this.enabled = false;
                throw new UnityException("Could not find Track.inst or FrontendMusicManager for beat detection.");
            }

            m_frontendMusicManagerScript = frontendMusicManager.GetComponent<FrontendMusicManager>();
            if (m_frontendMusicManagerScript == null)
            {
                this.enabled = false;
                throw new UnityException("Could not find FrontendMusicManager script attached to GameObject for beat detection.");
            }
        }

        m_chunkAudio = null;
        // Polls once a second until OnTheBeat finds chunk audio and replaces this schedule with a
        // tempo-based one.
        InvokeRepeating("OnTheBeat", 0f, 1f);
    }

    void OnTheBeat()
    {
        TrackChunkAudio chunkAudio;
        if (m_frontendMusicManagerScript != null)
        {
            // Get track chunk from the front-end music manager
            if (m_frontendMusicManagerScript.m_currentAudio == null)
            {
                return;
            }
            chunkAudio = m_frontendMusicManagerScript.m_currentAudio;
        }
        else if (Track.HasInstance() && Track.inst.currentChunk != null)
        {
            chunkAudio = Track.inst.currentChunk.chunkAudio;
        }
        else
        {
            return;
        }

        // Reference comparison, so the schedule is rebuilt only when the audio object changes. For
        // example, bpm 120 gives m_beatDuration 0.5. CancelInvoke drops the polling timer before
        // the new repeat is set up, and this call still counts as a beat.
        if (chunkAudio != m_chunkAudio)
        {
            m_chunkAudio = chunkAudio;
            m_beatDuration = 60f / m_chunkAudio.bpm;
            float offset = m_frontendMusicManagerScript != null ? m_frontendMusicManagerScript.m_audioEventTimeOffset : Track.inst.m_audioEventTimeOffset;
            CancelInvoke();
            InvokeRepeating("OnTheBeat", offset, m_beatDuration * BeatFrequency);
        }

        // Starting at 0 the counter runs 1, 2, 3, then 4 wraps to 0, so scripts only ever see 0 to
        // 3.
        m_beatInBar++;
        if (m_beatInBar > 3)
        {
            // restart 4/4 beat bar
            m_beatInBar -= 4;
        }

        m_beatStartTime = Time.time;
        m_isInPingPong = !m_isInPingPong;
    }

    void Update()
    {
        // Zero until the first tempo is known, which keeps the division below off a zero divisor.
        if (m_beatDuration <= 0) return;
        // Rises from 0 at the beat toward 1 one beat later, and stays at 1 if the next beat comes
        // late.
        float pingPong = Mathf.Clamp01((Time.time - m_beatStartTime) / m_beatDuration);

        // Destroyed scripts compare equal to null; walking backwards keeps indices valid while
        // they are removed before any BeatUpdate call.
        for (int i = audioEventScripts.Count - 1; i >= 0; --i)
        {
            if (audioEventScripts[i] == null)
                audioEventScripts.RemoveAt(i);
        }

        for (int i = 0; i < audioEventScripts.Count; ++i)
        {
            AudioTransform script = audioEventScripts[i];
            script.BeatUpdate(pingPong, m_isInPingPong, m_beatInBar);
        }
    }
}
