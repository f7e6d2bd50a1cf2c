/*
 * Fills a detailed card view from a dictionary of card data and removes it on request. SetupCard
 * configures the underlying card first, then reads its base values to choose number sprites for
 * health, cost, skill value and skill meter.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class match_CardDetailed : match_Card
{



    public Image cardHealthValue;

    public Image cardCostValue;

    public int skillID;

    public Image skillIcon;

    private int skillValue;

    public Image skillValueIcon;

    public Text skillName;

    public Text skillDescription;



    public Image skillMeterValue;

    public void SetupCard(Dictionary<string, object> cardReference)
    {
        // The card must be set up before the lookups below, because the health, cost and meter
        // sprites come from its base values rather than from the dictionary entries.
        card.SetupCard(cardReference, string.Empty, NorriFen.Card.PlacedType.Invalid, NorriFen.Card.CardType.Detailed);
        object elementRef;
        card.cardType = NorriFen.Card.CardType.Detailed;
        cardOwner = all_PlayerController.PlayerController.GetLocalPlayer();

        if (cardReference.TryGetValue("sec_card_id", out elementRef))
        {
            // The key only gates the lookup; the sprite name comes from the card's own ID.
            cardPictureRenderer.sprite = all_SpriteLoader.SpriteLoader.GetSprite("cardpictures", card.GetCardID());
        }

        if (cardReference.TryGetValue("skill_id", out elementRef))
        {
            // Convert.ToInt32 throws if the stored value cannot be converted.
            skillID = System.Convert.ToInt32(elementRef);
            all_Skill skill = all_SkillController.Skillcontroller.GetSkill(skillID);
            skillName.text = skill.GetSkillText();
        }



        if (cardReference.TryGetValue("health", out elementRef))
        {

            // A base HP of 3 loads "Number1/Number3".
            cardHealthValue.sprite = (Sprite)Resources.Load("Number1/Number" + card.GetBaseValue(NorriFen.Card.FilterTypes.HP), typeof(Sprite));
        }

        if (cardReference.TryGetValue("cost", out elementRef))
        {
            cardCostValue.sprite = (Sprite)Resources.Load("Number1/Number" + card.GetBaseValue(NorriFen.Card.FilterTypes.COST), typeof(Sprite));
        }

        // This runs even without a "skill_id" entry, so it uses whatever skillID already holds.
        all_Skill skillSetup = all_SkillController.Skillcontroller.GetSkill(skillID);
        skillValue = skillSetup.GetSkillValue();
        // A zero value shows a blank image rather than a number.
        if (skillValue == 0)
        {

            skillValueIcon.sprite = (Sprite)Resources.Load("BlankImage", typeof(Sprite));
        }

        else
        {
            skillValueIcon.sprite = (Sprite)Resources.Load("Number1/Number" + skillValue, typeof(Sprite));

        }

        // A cost of 4 selects "GreenL_4".
        skillMeterValue.sprite = all_SpriteLoader.SpriteLoader.GetSprite(SpriteBundleName.numbers, "GreenL_" + card.GetBaseValue(NorriFen.Card.FilterTypes.COST));

    }

    public IEnumerator ShowDetailed()
    {


        // Yields once and does nothing else.
        yield return null;
    }

    public void HideDetailed()
    {
        // The coroutine destroys this card's whole game object.
        StartCoroutine(IEHideDetailed());
    }

    IEnumerator IEHideDetailed()
    {
        Destroy(this.gameObject);

        yield return null;
    }
}
