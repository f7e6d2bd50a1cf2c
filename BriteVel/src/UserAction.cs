/*
 * Records one queued game action: its type, player id, and optional origin and target
 * participants. Placement actions also carry a drop position, card list and battlefield container.
 * Every constructor takes a new id from ActionController.controller, so the controller must exist
 * first, and names the action after its type. Fields are read-only except the checked flag, set
 * once by Checked, and the id, which SetActionID can overwrite.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class UserAction {

	int _actionID;
	string _playerID;
	string _actionName;
	ActionTypes _actionType;
	ActionParticipant _origin;
	ActionParticipant _target;
	Vector3 _dropVector;
	List<GameObject> _cardList;
	BfCardContainer _bfContainer;

	bool _checkedAction;
	bool _shatter;

    public UserAction( ActionTypes actionType, string playerID)
	{
        _origin = null;
        _target = null;
        _actionName = actionType.ToString();
        _actionID = ActionController.controller.GetFreeActionID;
        _actionType = actionType;
		_playerID = playerID;
	}

    /// <summary>
    /// The only constructor that can set shatter; the others leave it false.
    /// </summary>
    public UserAction( ActionTypes actionType, ActionParticipant target, string playerID, bool shatter = false)
    {
        _origin = null;
        _target = target;
        _actionName = actionType.ToString();
        _actionID = ActionController.controller.GetFreeActionID;
        _actionType = actionType;
        _shatter = shatter;
		_playerID = playerID;
    }

    public UserAction( ActionTypes actionType, ActionParticipant origin, ActionParticipant target, string playerID)
    {
        _origin = origin;
        _target = target;
        _actionName = actionType.ToString();
        _actionID = ActionController.controller.GetFreeActionID;
        _actionType = actionType;
		_playerID = playerID;
    }


    /// <summary>
    /// Used for card placement, and with null cards and container for the reorder actions that
    /// DoDestroyCards queues.
    /// </summary>
    public UserAction( ActionTypes actionType, Vector3 dropPos, List<GameObject> cards, BfCardContainer battlefieldZone, string playerID)
    {
        _origin = null;
        _target = null;
        _actionName = actionType.ToString();
        _actionID = ActionController.controller.GetFreeActionID;
        _actionType = actionType;
        _dropVector = dropPos;
        _cardList = cards;
        _bfContainer = battlefieldZone;
		_playerID = playerID;
    }
    public int actionID
    {
        get
        {
            return _actionID;
        }
    }

	public string playerID
	{
		get
		{
			return _playerID;
		}
	}
	public string actionName
    {
        get
        {
            return _actionName;
        }
    }

    public ActionTypes actionType
    {
        get
        {
            return _actionType;
        }
    }

    public ActionParticipant origin
    {
        get
        {
            return _origin;
        }
    }

    public ActionParticipant target
    {
        get
        {
            return _target;
        }
    }

    public Vector3 dropVector
    {
        get
        {
            return _dropVector;
        }
    }

    public List<GameObject> cardList
    {
        get
        {
            return _cardList;
        }
    }
    public BfCardContainer bfContainer
    {
        get
        {
            return _bfContainer;
        }
    }
    public bool checkedAction
    {
        get
        {
            return _checkedAction;
        }
    }

    public bool shatter
    {
        get
        {
            return _shatter;
        }
    }

    /// <summary>
    /// There is no way to clear the flag once set.
    /// </summary>
    public void Checked()
    {
        _checkedAction = true;
    }

	/// <summary>
	/// Replaces the generated id; nothing here keeps ids unique afterwards.
	/// </summary>
	public void SetActionID( int id )
	{
		_actionID = id;
	}
}
