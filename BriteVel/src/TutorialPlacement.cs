/*
 * Declares serializable tutorial step records and a component holding them as an ordered list.
 * Each record keeps targets, allowed actions, highlights and messages in separate collections, and
 * its arrays start empty rather than null.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

[Serializable]
public class EditorTask
{
    public int ID;
    public int actions;
    public List<int> targetIDs = new List<int>();
    public List<AllowedAction[]> allowedActions = new List<AllowedAction[]>();
    public bool[] hasHighlight = new bool[0];
    public List<int[]> highlightID = new List<int[]>();
    public string[] message = new string[0];
}

public class TutorialCreator : MonoBehaviour
{
    /// <summary>
    /// All the tasks in the tutorial
    /// </summary>
    public List<EditorTask> tasks = new List<EditorTask>();
}
