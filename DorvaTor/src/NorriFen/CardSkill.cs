/*
 * Pairs a skill type with a skill ID as serializable data; both constructors start from None and
 * 0, and the second then stores the given pair.
 */
using System;

namespace NorriFen
{
    [Serializable]
    public class CardSkill
    {
        public int skillID;
        public Card.CardSkillType skillType;

        public CardSkill()
        {
            skillType = Card.CardSkillType.None;
            skillID = 0;
        }

        public CardSkill(Card.CardSkillType skillType, int skillID)
        {
            this.skillType = Card.CardSkillType.None;
            this.skillID = 0;

            this.skillType = skillType;
            this.skillID = skillID;
        }
    }
}
