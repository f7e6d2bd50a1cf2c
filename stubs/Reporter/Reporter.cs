// Stand-in for the in-game log viewer plug-in: it collects every log line from
// Application.logMessageReceived while enabled; OnGUIDraw draws nothing but keeps what the viewer
// would show (the counts and the last lines).
using System.Collections.Generic;
using UnityEngine;

public class Reporter : MonoBehaviour
{
    /// <summary>How many of the latest lines the viewer shows.</summary>
    public int shownLineCount = 10;

    private readonly List<string> lines = new List<string>();
    private readonly List<string> shownLines = new List<string>();

    public int LogCount { get; private set; }
    public int WarningCount { get; private set; }
    public int ErrorCount { get; private set; }

    /// <summary>Every collected line, oldest first, as "[Type] message".</summary>
    public IList<string> Lines
    {
        get { return lines.AsReadOnly(); }
    }

    /// <summary>What the last OnGUIDraw would have shown: the counts line, then the latest lines.</summary>
    public IList<string> ShownLines
    {
        get { return shownLines.AsReadOnly(); }
    }

    private void OnEnable()
    {
        Application.logMessageReceived += Collect;
    }

    private void OnDisable()
    {
        Application.logMessageReceived -= Collect;
    }

    public void OnGUIDraw()
    {
        shownLines.Clear();
        shownLines.Add("Logs: " + LogCount + "  Warnings: " + WarningCount + "  Errors: " + ErrorCount);
        int first = System.Math.Max(0, lines.Count - shownLineCount);
        shownLines.AddRange(lines.GetRange(first, lines.Count - first));
    }

    private void Collect(string condition, string stackTrace, LogType type)
    {
        if (type == LogType.Log)
        {
            LogCount++;
        }
        else if (type == LogType.Warning)
        {
            WarningCount++;
        }
        else
        {
            ErrorCount++;
        }
        lines.Add("[" + type + "] " + condition);
    }
}
