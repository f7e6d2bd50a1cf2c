/*
 * all_Skill reads one skill's id, value, type, target, summon trigger and localized text from a
 * dictionary. SkillStruct and EventSkill carry data about a skill being applied, or a skill tied
 * to a card event. Integers from the dictionary become SkillType and TargetType through direct
 * casts.
 */
using System;
using UnityEngine;
using System.Collections.Generic;


#region SKILL STRUCT
[Serializable]
#endregion
public class all_Skill  {

    public int skillID;

    int skillValue;
    SkillType skillType = SkillType.None;
    public TargetType targetType;
    bool isSummon;

    string skillText = string.Empty;

    //SETUP FUNCTIONS
    public string GetSkillText()
    {
        return skillText;
    }

    //MEMBER FUNCTIONS
    public int GetSkillID()
    {
        return skillID;
    }

    public int GetSkillValue()
    {
        return skillValue;
    }

    public SkillType GetSkillType()
    {
        return skillType;
    }

    //Return True if the Skill triggers at summon
    public bool GetIsSummon()
    {
        return isSummon;
    }

    public void SetupSkill(Dictionary<string, object> skillInfo)
    {
        object value;

        string skillNamePath = all_GameConstants.GameConstants.GetSkillNamePath();
        string skillDescriptionPath = all_GameConstants.GameConstants.GetSkillDescriptionPath();

        //Set Skill Name

        if (all_LocalizationController.Localizationcontroller.GetCurrentLanguage() == Language.English)
        {
            // Only English and Japanese set the text; any other language leaves it empty.
            if (skillInfo.TryGetValue("skill_text", out value))
                skillText = value.ToString();
        }
        else if (all_LocalizationController.Localizationcontroller.GetCurrentLanguage() == Language.Japanese)
        {
            if (skillInfo.TryGetValue("skill_text_jp", out value))
                skillText = value.ToString();
        }


        if (skillInfo.TryGetValue("skill_id", out value))
            skillID = Convert.ToInt32(value);

        if (skillInfo.TryGetValue("skill_value", out value))
            skillValue = Convert.ToInt32(value);

        // The number is cast straight to the enum, so a value with no named SkillType member is
        // still stored unchanged.
        if (skillInfo.TryGetValue("skill_type", out value))
            skillType = (SkillType)Convert.ToInt32(value);

        if (skillInfo.TryGetValue("skill_target_type", out value))
            targetType = (TargetType)Convert.ToInt32(value);

        if (skillInfo.TryGetValue("is_summon", out value))
        {
            // Only 1 means the skill triggers on summon; any other number gives false, and a
            // missing key leaves it false.
            if (Convert.ToInt32(value) == 1)
                isSummon = true;
            else
                isSummon = false;
        }
    }

}
#region SKILL STRUCT

[Serializable]
#endregion
public class SkillStruct {
    public int originObjectID;        //Caster/ Ability Holder
    public int objectiveObjectID;     //Affected
    public int skillID;               //Skill ID
    public int triggerObjectID;        //Used for OnDeathSkills
    public int value;
    public int skillStructID;        //Used to identify skills from same card
    public match_Session session;
}

#region SKILL STRUCT
[Serializable]
#endregion
public class EventSkill
{
    public int skillID;
    SkillEventType _eventType;
    public match_Card card;
    public int cardObjectID;

    public EventSkill(SkillEventType eventType, match_Card card, int skillID)
    {
        _eventType = eventType;
        this.card = card;
        this.skillID = skillID;

        // With no card, cardObjectID stays 0.
        if(card != null)
            cardObjectID = card.cardObjectID;
    }

    /// <summary>
    /// Read-only; it is set once by the constructor.
    /// </summary>
    public SkillEventType eventType
    {
        get
        {
            return _eventType;
        }
    }

}
