/*
 * Holds one skill definition read from a loosely typed key/value map. SetupSkill copies the
 * recognised keys into private fields, and read-only properties expose them. Each key is optional,
 * so a missing entry keeps the default of zero, empty text or SkillType.None. A repeated
 * SetupSkill call overwrites only the keys present in the new map.
 */
using System.Collections.Generic;
using NorriFen;

namespace BribeRo
{
    [System.Serializable]
    public class Skill
    {
        int _skillID = 0;
        string _skillText = "";
        int _skillValue = 0;
        SkillType _skillType = SkillType.None;
        TargetType _targetType; 

        //--------------------------------
        // PROPERTIES
        //--------------------------------
        public int skillID { get { return _skillID; } }
        public string skillText { get { return _skillText; } }
        public int skillValue { get { return _skillValue; } }
        public TargetType targetType { get { return _targetType; } }
        public SkillType skillType { get { return _skillType; } }

        //--------------------------------
        // METHODS
        //--------------------------------
        public void SetupSkill(Dictionary<string, object> skillInfo)
        {
            object targetObject = null;

            // targetObject is reused for every lookup, and each branch reads it only right after a
            // successful TryGetValue. A null value stored under a key would make ToString throw.
            if(skillInfo.TryGetValue("skill_text", out targetObject))
            {
                _skillText = targetObject.ToString();
            }

            if(skillInfo.TryGetValue("skill_id", out targetObject))
            {
                _skillID = System.Convert.ToInt32(targetObject);
            }

            if(skillInfo.TryGetValue("skill_value", out targetObject))
            {
                _skillValue = System.Convert.ToInt32(targetObject);
            }

            if(skillInfo.TryGetValue("skill_type", out targetObject))
            {
                // Numeric codes are cast straight to the enums, so 4 becomes (SkillType)4 even
                // when no member has that value. Convert.ToInt32 throws on non-numeric text.
                _skillType = (SkillType)System.Convert.ToInt32(targetObject);
            }

            if(skillInfo.TryGetValue("skill_target_type", out targetObject))
            {
                _targetType = (TargetType)System.Convert.ToInt32(targetObject);
            }
        }
    }
}
