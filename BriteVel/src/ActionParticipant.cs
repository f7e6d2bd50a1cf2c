/*
 * Describes one side of a UserAction, its origin or its target, in one of several shapes chosen by
 * the constructor. The shapes are a plain callback, a card with its id, a player, an int callback
 * or skill callback with skill data, or a hand-reorder callback with a flag. Each constructor
 * fills only its own fields, and the rest keep default values. All fields are read through
 * getters.
 */
using System;
using UnityEngine;
[Serializable]
public class ActionParticipant
{
    SkillStruct _skillStruct;
    Action<int> _callback;
    Action _callback2;
    Action<SkillStruct> _skillCallback;
    Action<bool> _reorderHandCallback;

    all_Player _directTarget;
    int? _cardID;
    NorriFen.Card.CardType _cardType;
    match_Card _cardObj;
    bool _addedCardToHand;

    public ActionParticipant(Action callback){
        _callback2 = callback;
    }

    /// <summary>
    /// cardObj must be non-null, because its card type is read here and stored.
    /// </summary>
    public ActionParticipant(  int? cardID , match_Card cardObj )
    {
        _cardID = cardID;
        _cardType = cardObj.card.cardType;

        _cardObj = cardObj;
    }

    public ActionParticipant( all_Player directTarget)
    {
        _directTarget = directTarget;
    }

    public ActionParticipant( Action<int> callback , SkillStruct skillStruct )
    {
        _callback = callback;
        _skillStruct = skillStruct;
    }
    public ActionParticipant( Action<SkillStruct> skillCallback, SkillStruct skillStruct)
    {
        _skillCallback = skillCallback;
        _skillStruct = skillStruct;
    }

    public SkillStruct skillStruct
    {
        get
        {
            return _skillStruct;
        }
    }

    public Action<int> callback
    {
        get
        {
            return _callback;
        }
    }

    public Action callback2
    {
        get
        {
            return _callback2;
        }
    }

    public Action<SkillStruct> skillCallback
    {
        get
        {
            return _skillCallback;
        }
    }
    /// <summary>
    /// Pairs the reorder callback with whether a card was added to the hand; neither is used inside
    /// this class.
    /// </summary>
    public ActionParticipant(Action<bool> reorderHandCallback , bool addedCardToHand ){
        _addedCardToHand = addedCardToHand;
        _reorderHandCallback = reorderHandCallback;
    }

    public Action<bool> reorderHandCallback{
        get{
            return _reorderHandCallback;
        }
    }

    public all_Player directTarget
    {
        get{
            return _directTarget;
        }
    }
    public int? cardID
    {
        get{
            return _cardID;
        }
    }

    public NorriFen.Card.CardType cardType
    {
        get{
            return _cardType;
        }
    }

    public match_Card cardObj
    {
        get{
            return _cardObj;
        }
    }

    public bool addedCardToHand
    {
        get{
            return _addedCardToHand;
        }
    }
}
