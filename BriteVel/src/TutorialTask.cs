using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps references to the lists and arrays passed in, so later changes to them show up in the
/// task.
/// </summary>
[System.Serializable]
public class TutorialTask {

    private int _ID;
    private List<int> _targetIDs;
    private List<AllowedAction[]> _allowedActions;
    private bool[] _highlight;
    private List<int[]> _highlightIDs;
    private string[] _messages;

    /// <summary>
    /// Highlight is passed before highlightIDs, in the opposite order to the fields.
    /// </summary>
    public TutorialTask(int ID, List<int> targetIDs, List<AllowedAction[]> allowedActions, List<int[]> highlightIDs, bool[] highlight, string[] messages)
    {
        _ID = ID;
        _targetIDs = targetIDs;
        _allowedActions = allowedActions;
        _highlight = highlight;
        _highlightIDs = highlightIDs;
        _messages = messages;
    }

    public int ID
    {
        get { return _ID; }
    }

    // targets of a task (Targets are the buttons that should stop player from proceeding if pressed wrongly)
    public List<int> targetIDs
    {
        get { return _targetIDs; }
    }

    // what can the player do in a task (loaded in deck/this is for what the player can do in the arena for a specific task
    public List<AllowedAction[]> allowedActions
    {
        get { return _allowedActions; }
    }

    //if this task has a highlight (separate highlight from 'targets'  : allows player to navigate through the tutorial while highlighting
    public bool[] highlight
    {
        get { return _highlight; }
    }

    // buttons to be highlighted (and reference the allowed actions if you can hover over cards)
    public List<int[]> highlightIDs
    {
        get { return _highlightIDs; }
    }

    public string[] messages
    {
        get { return _messages; }
    }
}
