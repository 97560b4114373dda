using System.Collections.Generic;
using TMPro;
using UnityEngine;

/// <summary>
/// The HUD message log: short lines such as pickups, crew losses and weapon changes. Each line
/// stays for a while, newest at the bottom, and the oldest goes first when the log is full.
/// </summary>
public class HudLog : MonoBehaviour
{
    public TextMeshProUGUI text;
    public int maxLines = 6;
    [Tooltip("Seconds of real time a line stays up")]
    public float lineDuration = 8f;

    private struct Line
    {
        public string message;
        public float expires;
    }

    private List<Line> _lines = new List<Line>();

    public void LogItem(string message)
    {
        _lines.Add(new Line { message = message, expires = Time.unscaledTime + lineDuration });
        while (_lines.Count > maxLines)
        {
            _lines.RemoveAt(0);
        }
        Redraw();
    }

    void Update()
    {
        // Real time, so lines also expire while the game is paused.
        int removed = _lines.RemoveAll(line => line.expires <= Time.unscaledTime);
        if (removed > 0)
        {
            Redraw();
        }
    }

    private void Redraw()
    {
        List<string> messages = new List<string>();
        foreach (Line line in _lines)
        {
            messages.Add(line.message);
        }
        text.text = string.Join("\n", messages);
    }
}
