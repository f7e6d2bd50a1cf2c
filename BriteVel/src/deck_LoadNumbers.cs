/*
 * Shows a current/maximum card count as two-digit sprite numbers with a slash between them. Each
 * sprite is fetched from the numbers bundle by name: the path prefix from GetNumberPath plus one
 * digit or "Slash". Ones come from value % 10 and tens from value / 10, so 37 gives tens "3" and
 * ones "7". Full mode uses the CardsF sprite set and shows the deck limit on both sides. Otherwise
 * it uses the Cards set, shows totalcards over the deck limit, and tints the result red when the
 * limit is exceeded.
 */
using static all_GameConstants;
using static all_SpriteLoader;
using UnityEngine;
using UnityEngine.UI;

/**
 * @brief Loads numbers on the screen
 * 
 */
public class deck_LoadNumbers : MonoBehaviour {

    /// <summary>
    /// The five digit and slash images are assigned in the inspector, and every one of them is
    /// written on each call.
    /// </summary>
    [SerializeField] Image CurCardNoOnes, CurCardNoTens, MaxCardNoOnes, MaxCardNoTens, Slash;

    /**
     * @brief Changes numbers based on parameters
     * 
     * @param full if the deck is full
     * @param totalcards total card number
     */
    public void ChangeNumbers(bool full = false, int totalcards = 0)
    {
        // When full, the current side shows the deck limit itself and totalcards is ignored, so a
        // limit of 30 reads 30/30 in the CardsF set.
        if (full)
        {
            // changing the sprite numbers
            CurCardNoOnes.sprite = SpriteLoader.GetSprite(SpriteBundleName.numbers,
                GameConstants.GetNumberPath(NumbersSprite.CardsF) + deck_DeckBuilderController.controller.GetDeckLimit() % 10);
            CurCardNoTens.sprite = SpriteLoader.GetSprite(SpriteBundleName.numbers,
                GameConstants.GetNumberPath(NumbersSprite.CardsF) + deck_DeckBuilderController.controller.GetDeckLimit() / 10);
            MaxCardNoOnes.sprite = SpriteLoader.GetSprite(SpriteBundleName.numbers,
                GameConstants.GetNumberPath(NumbersSprite.CardsF) + deck_DeckBuilderController.controller.GetDeckLimit() % 10);
            MaxCardNoTens.sprite = SpriteLoader.GetSprite(SpriteBundleName.numbers,
                GameConstants.GetNumberPath(NumbersSprite.CardsF) + deck_DeckBuilderController.controller.GetDeckLimit() / 10);
            Slash.sprite = SpriteLoader.GetSprite(SpriteBundleName.numbers, GameConstants.GetNumberPath(NumbersSprite.CardsF) + "Slash");
            PaintNumbers(Color.white);
        }
        else
        {
            // changing the sprite numbers
            CurCardNoOnes.sprite = SpriteLoader.GetSprite(SpriteBundleName.numbers, 
                GameConstants.GetNumberPath(NumbersSprite.Cards) + totalcards % 10);
            CurCardNoTens.sprite = SpriteLoader.GetSprite(SpriteBundleName.numbers, 
                GameConstants.GetNumberPath(NumbersSprite.Cards) + totalcards / 10);
            MaxCardNoOnes.sprite = SpriteLoader.GetSprite(SpriteBundleName.numbers, 
                GameConstants.GetNumberPath(NumbersSprite.Cards) + deck_DeckBuilderController.controller.GetDeckLimit() % 10);
            MaxCardNoTens.sprite = SpriteLoader.GetSprite(SpriteBundleName.numbers,
                GameConstants.GetNumberPath(NumbersSprite.Cards) + deck_DeckBuilderController.controller.GetDeckLimit() / 10);
            Slash.sprite = SpriteLoader.GetSprite(SpriteBundleName.numbers, GameConstants.GetNumberPath(NumbersSprite.Cards) + "Slash");

            // if the total cards exceeded, paint red else keep white
            if (totalcards > deck_DeckBuilderController.controller.GetDeckLimit())
            {
                // Red only when strictly above the limit, so a total of 40 against a limit of 30
                // turns red while exactly 30 stays white.
                PaintNumbers(Color.red);
            }
            else
            {
                PaintNumbers(Color.white);
            }
        }
    }

    /// <summary>
    /// Applies one tint to all five images, so the digits and the slash always share a color.
    /// </summary>
    void PaintNumbers(Color change)
    {
        // changing the color of the numbers
        CurCardNoOnes.color = change;
        CurCardNoTens.color = change;
        MaxCardNoOnes.color = change;
        MaxCardNoTens.color = change;
        Slash.color = change;
    }
}
