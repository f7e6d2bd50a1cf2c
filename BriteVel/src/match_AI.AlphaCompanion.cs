/*
 * Finds the first card on the player's battlefield with ID FE0116, searching the attacker line
 * before the supporter line, and returns null if neither line has it.
 */
using UnityEngine;


public partial class match_AI : all_Player {

    private match_CardBattlefield CanFindAlphaCompanion()
    {
        for (int i = 0; i < match_FieldController.fieldController.playerAttackerLine.GetCards().Count; i++)
        {
            if (match_FieldController.fieldController.playerAttackerLine.GetCards()[i].card.GetCardID() == "FE0116")
            {
                return match_FieldController.fieldController.playerAttackerLine.GetCards()[i];
            }
        }
        // This loop runs only when no attacker matched, so if both lines hold the card, the
        // attacker copy is returned.
        for (int i = 0; i < match_FieldController.fieldController.playerSupporterLine.GetCards().Count; i++)
        {
            if (match_FieldController.fieldController.playerSupporterLine.GetCards()[i].card.GetCardID() == "FE0116")
            {
                return match_FieldController.fieldController.playerSupporterLine.GetCards()[i];
            }
        }
        // A null result means neither line holds the card, so callers need a null check before
        // using it.
        return null;
    }
}
