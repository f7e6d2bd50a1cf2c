/*
 * Sums card stats into totals for the AI: player-side totals come from the alive cards in the
 * field controller's player supporter and attacker lines, and AI-side totals come from this
 * class's supporterCards and attackerCards lists. Each method only reads state and starts from
 * zero, so an empty line returns 0.
 */
using UnityEngine;
using static NorriFen.Card;
using NorriFen;

public partial class match_AI : all_Player
{
	private int GetSupporterHealth()
	{
		int health = 0;
		for (int i = 0; i < match_FieldController.fieldController.playerSupporterLine.GetAliveCards().Count; i++)
		{
			health += match_FieldController.fieldController.playerSupporterLine.GetAliveCards()[i].card.currentHealth;
		}
		return health;
	}

	private int GetDirectDamageSkillDamage()
	{
		int directDamage = 0;
		for (int i = 0; i < supporterCards.Count; i++)
		{
			// Only supporters whose Support skill is ready next turn count, and only DirectDamage
			// skills add their value; two such skills worth 3 and 4 give 7.
			if (supporterCards[i].card.IsSkillReadyNextTurn() && supporterCards[i].card.HasCardSkill(CardSkillType.Support))
			{
				all_Skill curSkill = all_SkillController.Skillcontroller.GetSkill(supporterCards[i].card.GetCardSkill(CardSkillType.Support).skillID);
				if (curSkill.GetSkillType() == SkillType.DirectDamage)
				{
					directDamage += curSkill.GetSkillValue();
				}
			}
		}
		return directDamage;
	}

	private int GetAIAttackerDamage()
	{
		int damage = 0;
		for (int i = 0; i < attackerCards.Count; i++)
		{
			// Attackers not ready to use add nothing; ready attack 5 plus unready attack 3 totals
			// 5.
			if (attackerCards[i].card.IsReadyToUse())
			{
				damage += attackerCards[i].card.currentAttack;
			}
		}
		return damage;
	}

	private int GetAISupporterHealth()
	{
		int hp = 0;
		// Unlike the player-side sums, no alive filter is applied here.
		for (int i = 0; i < supporterCards.Count; i++)
		{
			hp += supporterCards[i].card.currentHealth;
		}
		return hp;
	}

	private int GetPlayerSupporterHealth()
	{
		int health = 0;
		for (int i = 0; i < match_FieldController.fieldController.playerSupporterLine.GetAliveCards().Count; i++)
		{
			health += match_FieldController.fieldController.playerSupporterLine.GetAliveCards()[i].card.currentHealth;
		}
		return health;
	}

	private int GetPlayerAttackerDamage()
	{
		int attack = 0;
		for (int i = 0; i < match_FieldController.fieldController.playerAttackerLine.GetAliveCards().Count; i++)
		{
			attack += match_FieldController.fieldController.playerAttackerLine.GetAliveCards()[i].card.currentAttack;
		}
		return attack;
	}

	private int GetPlayerSupporterDamage()
	{
		int attack = 0;
		for (int i = 0; i < match_FieldController.fieldController.playerSupporterLine.GetAliveCards().Count; i++)
		{
			attack += match_FieldController.fieldController.playerSupporterLine.GetAliveCards()[i].card.currentAttack;
		}
		return attack;
	}
}
