/*
 * Draws buffered log entries as coloured labels stacked down the screen and drops the oldest once
 * they no longer fit. The public static log and clear methods have empty bodies, and Awake
 * destroys the component as soon as it wakes.
 */
using UnityEngine;
using System.Collections.Generic;
using MaxPlay.Debug;

public class DebugLogEntry
{
    public string message;
    public DebugLogLevel level;

    public DebugLogEntry(string _message, DebugLogLevel _level)
    {
        message = _message;
        level = _level;
    }
}

public class DebugConsole : MonoBehaviour
{
    const float PaddingX = 10;
    const float PaddingY = 10;
    const float SpacingY = 0;

    int m_maxCount;
    float m_lineHeight;
    List<DebugLogEntry> m_entries = new List<DebugLogEntry>();
    /// <summary>
    /// Sized once from the screen when the component is created; after that only its y changes.
    /// </summary>
    Rect m_rect = new Rect(PaddingX, PaddingY, Screen.width - (2*PaddingX), Screen.height - (2*PaddingY));

    public static void EnsureInstance() { }

    void Prune()
    {
        if (m_entries.Count > m_maxCount)
        {
            // Removes entries from the front, so the newest ones are kept.
            m_entries.RemoveRange(0, m_entries.Count - m_maxCount);
        }
    }

    void ClearEntries()
    {
        m_entries.Clear();
    }

    void AddEntry(DebugLogEntry entry)
    {
        m_entries.Add(entry);
    }

    static void Log(DebugLogEntry entry)
    {
    }

    public static void Log(string message, DebugLogLevel level = DebugLogLevel.Message)
    {
    }

    public static void LogWarning(string message)
    {
        Log(message, DebugLogLevel.Warning);
    }

    public static void LogError(string message)
    {
        Log(message, DebugLogLevel.Error);
    }

    public static void Clear()
    {
    }

    public static void DontDestroyOnLoad() { }

    void Awake() => Destroy(this);

    void OnGUI()
    {
        if (m_entries.Count == 0)
            return;

        if (m_lineHeight == 0)
        {
            // Measured once from the first entry at the rect width, so if the first message wraps,
            // every row gets taller.
            m_lineHeight = GUI.skin.label.CalcHeight(new GUIContent(m_entries[0].message), m_rect.width);
        }

        if (m_maxCount == 0)
        {
            // For example, a 1000 pixel screen with 20 pixel lines gives (1000 - 20) / 20 = 49
            // rows.
            m_maxCount = (int)((Screen.height - (2 * PaddingY)) / m_lineHeight);
        }

        Prune();

        // y is reset here each call because the loop moves it down one line per row.
        m_rect.y = PaddingY;
        for (int i = 0; i < m_entries.Count; i++)
        {
            DebugLogEntry entry = m_entries[i];

            switch (entry.level)
            {
                case DebugLogLevel.Message:
                    GUI.color = Color.white;
                    break;
                case DebugLogLevel.Warning:
                    GUI.color = Color.yellow;
                    break;
                case DebugLogLevel.Error:
                    GUI.color = Color.red;
                    break;
            }

            GUI.Label(m_rect, entry.message);

            m_rect.y += m_lineHeight;
        }
    }
}
