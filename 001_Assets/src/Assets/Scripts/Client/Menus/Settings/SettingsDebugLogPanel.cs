/*
 * Shows the most recent log entries from SbLogManager in a pooled list of text lines and can dump
 * the log to a file. Once MaxLines lines exist, every 60th frame it copies the entries and writes
 * the newest ones into the bottom of the pool, coloring errors red. Buttons jump the scroll to
 * either end.
 */
using System.Collections.Generic;
using System.Linq;
using Brarator.Unity;
using UnityEngine;
using UnityEngine.UI;

public class SettingsDebugLogPanel : DirePanelBase
{
    public ScrollRect Scroll;
    public GameObject TextContainer;
    public TMPro.TextMeshProUGUI ChatLinePrefab;
    private readonly List<TMPro.TextMeshProUGUI> _linePool = new List<TMPro.TextMeshProUGUI>();
    /// <summary>
    /// Both the pool size and the number of entries shown. It is read when the pool is filled, so
    /// it should be set before the first refresh.
    /// </summary>
    public int MaxLines = 500;

    protected override void OnPanelAwake()
    {
    }

    protected override void OnPanelStart()
    {
    }

    protected override void OnPanelDestroy()
    {
    }

    protected override void OnPanelShow()
    {
    }

    protected override void OnPanelHide()
    {
    }

    protected override void OnPanelUpdate()
    {
        // Refreshes only on frames that are multiples of 60, such as 60 and 120, to limit the cost
        // of rewriting text.
        if (Time.frameCount % 60 != 0) return;
        if (SbLogManager.Instance == null || SbLogManager.Instance.Entries == null) return;

        while (_linePool.Count < MaxLines)
        {
            var line = Instantiate(ChatLinePrefab);
            line.transform.SetParent(TextContainer.transform, false);
            _linePool.Add(line);
        }

        // Snapshot to an array so the loop indexes a fixed copy even if entries are added
        // meanwhile.
        SbLogEntry[] entries = SbLogManager.Instance.Entries.ToArray();
        int i  = entries.Length - 1;
        int li = MaxLines - 1;
        for (; i >= 0 && li >= 0; --i, --li)
        {
            TMPro.TextMeshProUGUI line = _linePool[li];
            SbLogEntry entry = entries[i];
            line.text = entry.ToString();
            // Errors and exceptions show in red; all other log types show in white.
            line.color = entry.logType == LogType.Error || entry.logType == LogType.Exception ? Color.red : Color.white;
            line.gameObject.Enable(false);
        }

        for (; li >= 0; --li)
            _linePool[li].gameObject.Disable();
    }

    public void OnClick_DumpLog()
    {
        if (SbLogManager.Instance != null && SbLogManager.Instance.Entries != null)
        {
            string path = SbLogManager.Instance.DumpLogToFile();
            PopupManager.Show("Log File Dump", path);
        }
        else
        {
            PopupManager.Show("File Dump Error", "SbLogManager.Instance NULL or had NULL Entries!");
        }
    }

    public void OnClick_ScrollToBottom()
    {
        // 0 is the bottom of a vertical ScrollRect, where the newest lines are placed.
        Scroll.verticalNormalizedPosition = 0.0f;
    }

    public void OnClick_ScrollToTop()
    {
        Scroll.verticalNormalizedPosition = 1.0f;
    }
}
