/*
 * Turns rows of dialogue data, each a string-keyed dictionary, into Conversation and Phrase
 * objects, and Dialogues bundles the two resulting lists. Each constructor looks up known keys one
 * at a time. A missing key leaves the field at its default, and an integer key whose text fails to
 * parse also leaves 0. The conversation ID is not read from the dictionary; the caller passes it
 * in. Phrases are attached to a Conversation only through AddPhrase or its public list, so
 * grouping phrases into conversations is up to the caller.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

[System.Serializable]
public struct Dialogues
{
    private List<Conversation> _conversations;
    private List<Phrase> _phrases;

    /// <summary>
    /// Stores the caller's lists as given. The log line reads conversations.Count, so conversations
    /// must not be null here.
    /// </summary>
    public Dialogues(List<Conversation> conversations, List<Phrase> phrases)
    {
        this._conversations = conversations;
        this._phrases = phrases;
        Debug.Log("contructor conversation lenght: " + conversations.Count);
    }

    public List<Conversation> conversations { get { return this._conversations; } }
    public List<Phrase> phrases { get { return this._phrases; } }
}

[System.Serializable]
public class Conversation
{
    private int _conversationID;
    private int _next_conv_id;
    private int _option1_conv_id;
    private int _option2_conv_id;
    private int _option3_conv_id;
    private int _option4_conv_id;
    private string _subject;
    private string _background_id;

    /// <summary>
    /// Each of the five link IDs is parsed from its text form, so the number 12 and the string "12"
    /// both give 12. An absent key, or text such as "abc", gives 0.
    /// </summary>
    public Conversation(Dictionary<string, object> info, int conversationID)
    {
        object tempobj = null;
        this._conversationID = conversationID;

        if(info.TryGetValue("next_conv_id", out tempobj))
        {
            int.TryParse(tempobj.ToString(), out this._next_conv_id);
        }
        if (info.TryGetValue("option1_conv_id", out tempobj))
        {
            int.TryParse(tempobj.ToString(), out this._option1_conv_id);
        }
        if (info.TryGetValue("option2_conv_id", out tempobj))
        {
            int.TryParse(tempobj.ToString(), out this._option2_conv_id);
        }
        if (info.TryGetValue("option3_conv_id", out tempobj))
        {
            int.TryParse(tempobj.ToString(), out this._option3_conv_id);
        }
        if (info.TryGetValue("option4_conv_id", out tempobj))
        {
            int.TryParse(tempobj.ToString(), out this._option4_conv_id);
        }
        // Only subject checks for a null value, and a null entry leaves subject as null.
        if (info.TryGetValue("subject", out tempobj) && tempobj != null)
        {
            this._subject = tempobj.ToString();
        }
        // bg_id is kept as text rather than parsed, so whatever string form the ID has is stored
        // unchanged.
        if (info.TryGetValue("bg_id", out tempobj))
        {
            this._background_id = tempobj.ToString();
        }
    }

    public int conv_id { get { return this._conversationID; } }
    public int next_conv_id { get { return this._next_conv_id; } }
    public int option1_conv_id { get { return this._option1_conv_id; } }
    public int option2_conv_id { get { return this._option2_conv_id; } }
    public int option3_conv_id { get { return this._option3_conv_id; } }
    public int option4_conv_id { get { return this._option4_conv_id; } }
    public string subject { get { return this._subject; } }
    public string background_id { get { return this._background_id; } }
    /// <summary>
    /// Starts empty and is filled by AddPhrase. It is a public field, so callers can also change it
    /// directly.
    /// </summary>
    public List<Phrase> phrasesInConv = new List<Phrase>();

    public void AddPhrase(Phrase phrase)
    {
        phrasesInConv.Add(phrase);
    }

}

[System.Serializable]
public class Phrase
{
    private string _backgroundID;
    private bool _storyPhrase;
    private int _conversationID;
    private string _phrase;
    private int _characterID0;
    private int _characterID1;
    private string _characterName;
    private int _order_conversation;
    private int _mood0;
    private int _mood1;
    private int _side;

    /// <summary>
    /// Uses the same lookup pattern as Conversation. Text keys are copied with ToString, and
    /// numeric keys go through int.TryParse, so bad or absent values become 0.
    /// </summary>
    public Phrase(Dictionary<string, object> info, int conversationID)
    {
        object tempobj = null;
        this._conversationID = conversationID;

        if(info.TryGetValue("phrase", out tempobj))
        {
            this._phrase = tempobj.ToString();
        }
        if (info.TryGetValue("charId0", out tempobj))
        {
            int.TryParse(tempobj.ToString(), out this._characterID0);
        }
        if (info.TryGetValue("charId1", out tempobj))
        {
            int.TryParse(tempobj.ToString(), out this._characterID1);
        }
        if (info.TryGetValue("mood0", out tempobj))
        {
            int.TryParse(tempobj.ToString(), out this._mood0);
        }
        if (info.TryGetValue("mood1", out tempobj))
        {
            int.TryParse(tempobj.ToString(), out this._mood1);
        }
        if (info.TryGetValue("side", out tempobj))
        {
            int.TryParse(tempobj.ToString(), out this._side);
        }
        if (info.TryGetValue("order_conversation", out tempobj))
        {
            int.TryParse(tempobj.ToString(), out this._order_conversation);
        }
        if (info.TryGetValue("bg_id", out tempobj))
        {
            this._backgroundID = tempobj.ToString();
        }
        // Only the exact text "0" gives false. Any other value, including "false" or "00", sets
        // storyPhrase to true, and a missing key leaves it false.
        if (info.TryGetValue("story", out tempobj))
        {
            if(tempobj.ToString() == "0")
            {
                this._storyPhrase = false;
            }
            else
            {
                this._storyPhrase = true;
            }
        }
        if (info.TryGetValue("name", out tempobj))
        {
            this._characterName = tempobj.ToString();
        }
    }

    public string backgroundID { get { return this._backgroundID; } }
    public bool storyPhrase { get { return this._storyPhrase; } }
    public int conversation_id { get { return this._conversationID; } }
    public string phrase { get { return this._phrase; } }
    public int charId0 { get { return this._characterID0; } }
    public int charId1 { get { return this._characterID1; } }
    public string characterName { get { return this._characterName; } }
    public int order_conversation { get { return this._order_conversation; } }
    public int mood0 { get { return this._mood0; } }
    public int mood1 { get { return this._mood1; } }
    public int side { get { return this._side; } }
}
