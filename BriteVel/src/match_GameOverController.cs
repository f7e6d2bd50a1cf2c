/*
 * Runs the end-of-match screen. StartGameOverScreen uses the winner ID to decide win or loss and
 * reads the local player's points, rank and coins. It then computes the new values, credits the
 * coins and, in ranked or tournament games, saves the new stats at once. StartAnims runs the
 * visual part: it shows the rank change, then points and coins count up or down digit by digit
 * through sprite images, and each counter sets a done flag. GoToMenuIE starts together with the
 * screen, waits for those flags or a four-second timeout, closes the session and changes scene.
 * The start and new values live in fields shared by all these steps, and the counters change
 * playerPoints, pointDiff, playerCoins and coinsForPlayer in place as they run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class match_GameOverController : MonoBehaviour
{
    /// <summary>
    /// Coin rewards. The AI pair is used when the game type is SinglePlayer, and the other pair is
    /// used for every other game type.
    /// </summary>
    const int coinsForWinning = 30;
    const int coinsForLoosing = 10;

    const int coinsForWinningAI = 30;
    const int coinsForLoosingAI = 10;

    public Animator gameOverAC;
    public Text gameOverText;

    public GameObject countingStarParticle;
    public GameObject circleGameOverParticle;

    /// <summary>
    /// Points before the match. MovePoints steps this value toward newPlayerPoints while animating,
    /// so after counting it holds the new total.
    /// </summary>
    int playerPoints;
    /// <summary>
    /// Signed change in points, negative on a loss. MovePoints turns it into its absolute value and
    /// counts it down to zero.
    /// </summary>
    int pointDiff;
    int newPlayerPoints;

    int opponentPoints;

    [Header("Images")]
    public Image Avatar;
    public Image MainImage;
    public Image rankImage;
    public Image rankChangeImage;

    /// <summary>
    /// Digit images are indexed from the right: slot 0 holds the ones digit, so number strings are
    /// reversed before mapping. The diff arrays need one slot beyond the longest digit count for
    /// the plus or minus sign.
    /// </summary>
    [Header("Number images")]
    public Image[] currentPointsImages;
    public Image[] pointDiffImages;

    public Image[] currentCoinsImages;
    public Image[] coinDiffImages;

    int playerRank;
    int newPlayerRank;
    int opponentRank;

    bool changeRank;

    /// <summary>
    /// Coins awarded this match. MoveCoins counts it down to zero while raising playerCoins.
    /// </summary>
    int coinsForPlayer;

    int playerCoins;
    int newPlayerCoins;
    
    /// <summary>
    /// Set by the rank, points and coin animations and polled by GoToMenuIE, which leaves once all
    /// three are set or its timeout passes.
    /// </summary>
    bool rankAnimDone;
    bool pointCounterDone;
    bool coinCounterDone;

    /// <summary>
    /// Compared with the local user ID. Any value that does not match, including this default,
    /// takes the loss branch.
    /// </summary>
    string winnerId = "-1";
    bool playerWon = true;

    public void StartGameOverScreen(string text, string winnerID)
    {
        // Cleared first so the rank-change badge shows nothing unless RankChangeAnim later loads
        // an up or down sprite.
        rankChangeImage.sprite = Resources.Load("BlankImage", typeof(Sprite)) as Sprite;

        Debug.Log("and the winner ID is: " + winnerID);

        winnerId = winnerID;
        
        // Order matters: SetMainImageAndText sets playerWon, and GetNewValues needs both playerWon
        // and the starting values read by GetStartingValues.
        SetMainImageAndText(text);
        GetStartingValues();
        GetNewValues();

        if (all_PhotonController.PhotonController.currentGameType == GameType.Ranked || all_PhotonController.PhotonController.currentGameType == GameType.Tournament)
        {
            // Stats are written here, before any animation runs. Other game types keep their rank
            // and points.
            all_PlayerController.PlayerController.GetLocalPlayer().UpdatePlayerStats(newPlayerRank, newPlayerPoints, playerWon, false);
        }

        gameOverAC.SetTrigger("StartGameOver");
        // The four-second timeout in GoToMenuIE starts counting now, not when StartAnims is
        // called.
        StartCoroutine(GoToMenuIE());
    }

    void SetMainImageAndText(string text)
    {
        int aiIndex = all_StageDataController.StageDataController.winsOnStage;
        // The string comparison decides the outcome, and in single player the result is also
        // reported to the stage data.
        if (winnerId == all_PlayerController.localPlayer.GetUserID())
        {
            playerWon = true;
            MainImage.sprite = Resources.Load("GameOverScreen/Won", typeof(Sprite)) as Sprite;
            Avatar.sprite = all_PlayerController.localPlayer.GetAvatar(AvatarSpriteEmotions.Happy);
            if (all_PhotonController.PhotonController.currentGameType == GameType.SinglePlayer)
            {
                all_StageDataController.StageDataController.LastBattleWon();
            }
        }
        else
        {
            playerWon = false;
            MainImage.sprite = Resources.Load("GameOverScreen/Lost", typeof(Sprite)) as Sprite;
            Avatar.sprite = all_PlayerController.localPlayer.GetAvatar(AvatarSpriteEmotions.Sad);
            if (all_PhotonController.PhotonController.currentGameType == GameType.SinglePlayer)
            {
                all_StageDataController.StageDataController.LastBattleLost();
            }
        }
       
        gameOverText.text = text;
    }

    void GetStartingValues()
    {
        playerPoints = all_PlayerController.localPlayer.GetUserPoints();
        playerRank = all_PlayerController.localPlayer.GetUserRank();
        playerCoins = all_PlayerController.localPlayer.GetAmountOfCurrency();
        // Badge sprite for the current rank. ExplosionRankChange later swaps in the one for
        // newPlayerRank.
        rankImage.sprite = all_GameConstants.GameConstants.GetAiRank(playerRank);

        opponentPoints = all_PlayerController.opponentPlayer.GetUserPoints();
        opponentRank = all_PlayerController.opponentPlayer.GetUserRank();
    }

    void GetNewValues()
    {
        GetNewPlayerPoints();
        GetNewPlayerCoins();
        GetNewRank();
    }

    void GetNewPlayerPoints()
    {
        Debug.Log("opponentRank " + opponentRank);
        // Outside single player, a win when playerRank is below opponentRank adds 100 plus ten
        // times the rank gap raised to 1.25. A loss when playerRank is above opponentRank
        // subtracts the same, and otherwise the change is exactly 100 either way. Example: ranks 2
        // and 5 give a gap of 3, and 3^1.25 is about 3.95, so a win yields (int)139.48 = 139 and a
        // loss yields (int)-139.48 = -139.
        if (all_PhotonController.PhotonController.currentGameType != GameType.SinglePlayer)
        {
            if (playerWon)
            {
                if (playerRank < opponentRank)
                {
                    pointDiff = (int) (100 + Mathf.Pow(opponentRank - playerRank, 1.25f) * 10);
                }
                else
                {
                    pointDiff = 100;
                }
            }
            else
            {
                if (playerRank > opponentRank)
                {
                    pointDiff = (int) (-100 - Mathf.Pow(playerRank - opponentRank, 1.25f) * 10);
                }
                else
                {
                    pointDiff = -100;
                }

                // Caps the loss at the points held so the total never drops below zero. With 60
                // points, a -100 change becomes -60 and the new total is 0.
                if (playerPoints < Mathf.Abs(pointDiff))
                {
                    pointDiff = -playerPoints;
                }
            }
            newPlayerPoints = playerPoints + pointDiff;
        }
        else
        {
            // Single player has no points change: the object two levels above the first points
            // digit is hidden and the counter is marked done.
            currentPointsImages[0].transform.parent.parent.gameObject.SetActive(false);
            pointCounterDone = true;
        }
    }

    void GetNewPlayerCoins()
    {
        // With the current constants the reward is 30 for a win and 10 for a loss in every game
        // type.
        if (playerWon)
        {
            if (all_PhotonController.PhotonController.currentGameType == GameType.SinglePlayer)
            {
                newPlayerCoins = (playerCoins + coinsForWinningAI);
                coinsForPlayer = coinsForWinningAI;
            }
            else
            {
                newPlayerCoins = (playerCoins + coinsForWinning);
                coinsForPlayer = coinsForWinning;
            }
        }
        else
        {
            if (all_PhotonController.PhotonController.currentGameType == GameType.SinglePlayer)
            {
                newPlayerCoins = (playerCoins + coinsForLoosingAI);
                coinsForPlayer = coinsForLoosingAI;
            }
            else
            {
                newPlayerCoins = (playerCoins + coinsForLoosing);
                coinsForPlayer = coinsForLoosing;
            }
        }

        // The currency is credited right away. The counter animation later only changes what is
        // displayed.
        all_PlayerController.PlayerController.GetLocalPlayer().AddAmountOfCurrency(coinsForPlayer);
    }

    void GetNewRank()
    {
        // Reads newPlayerPoints, so it must run after GetNewPlayerPoints.
        newPlayerRank = all_GameConstants.GameConstants.GetRankFromPoints(newPlayerPoints);
    }

    /// <summary>
    /// Entry point for the visual sequence. Nothing in this class calls it, so it must be triggered
    /// after StartGameOverScreen has filled in the values.
    /// </summary>
    public void StartAnims()
    {
        var circleGameOver = Object.Instantiate(circleGameOverParticle);

        // The circle particle is placed at the world origin.
        circleGameOver.transform.position = Vector3.zero;

        RankChangeAnim();
    }

    /// <summary>
    /// A lower newPlayerRank loads RankDown and a higher one loads RankUp. Both go through
    /// ShowRankChangeImage, which starts the counters when it ends. With no change, the counters
    /// start at once.
    /// </summary>
    void RankChangeAnim()
    {
        if (newPlayerRank < playerRank)
        {
            rankChangeImage.sprite = Resources.Load("GameOverScreen/RankDown", typeof(Sprite)) as Sprite;
            StartCoroutine(ShowRankChangeImage());
        }
        else if (newPlayerRank > playerRank)
        {
            rankChangeImage.sprite = Resources.Load("GameOverScreen/RankUp", typeof(Sprite)) as Sprite;
            StartCoroutine(ShowRankChangeImage());
        }
        else
        {
            StartWithPointsChange();
            StartWithCoinsChange();
        }

        // Set as soon as a branch is chosen, so GoToMenuIE does not wait for the flashing badge to
        // finish.
        rankAnimDone = true;
    }

    IEnumerator ShowRankChangeImage()
    {
        Debug.Log("CALLED ShowRankChangeImage");
        float timeToShown = .3f;
        float timer = 0;

        // Grows the badge from scale 0 to 1 over 0.3 seconds, with z left at 0.
        while (timer < timeToShown)
        {
            rankChangeImage.transform.localScale = new Vector3(timer / timeToShown, timer / timeToShown, 0);

            timer += Time.deltaTime;

            yield return null;
        }

        // The explosion coroutine runs alongside the blinking below.
        StartCoroutine(ExplosionRankChange());
        
        // Blinks the badge by toggling scale between 1 and 0 every 0.1 seconds, nine steps in all,
        // ending visible. The counters start about 0.9 seconds after the grow-in ends.
        rankChangeImage.transform.localScale = new Vector3(1, 1, 1);

        yield return new WaitForSeconds(.1f);

        rankChangeImage.transform.localScale = new Vector3(0, 0, 0);

        yield return new WaitForSeconds(.1f);

        rankChangeImage.transform.localScale = new Vector3(1, 1, 1);

        yield return new WaitForSeconds(.1f);

        rankChangeImage.transform.localScale = new Vector3(0, 0, 0);

        yield return new WaitForSeconds(.1f);

        rankChangeImage.transform.localScale = new Vector3(1, 1, 1);

        yield return new WaitForSeconds(.1f);

        rankChangeImage.transform.localScale = new Vector3(0, 0, 0);

        yield return new WaitForSeconds(.1f);

        rankChangeImage.transform.localScale = new Vector3(1, 1, 1);

        yield return new WaitForSeconds(.1f);

        rankChangeImage.transform.localScale = new Vector3(0, 0, 0);

        yield return new WaitForSeconds(.1f);

        rankChangeImage.transform.localScale = new Vector3(1, 1, 1);

        yield return new WaitForSeconds(.1f);

        StartWithPointsChange();
        StartWithCoinsChange();
    }

    IEnumerator ExplosionRankChange()
    {
        GameObject explosion;

        // The explosion is placed on the rank badge, and the sprite swap waits one second for it.
        explosion = Instantiate(Resources.Load("SkillAnimations/OLDO/card_FireExplosion", typeof(GameObject))) as GameObject;
        
        explosion.transform.position = rankImage.transform.position;

        yield return new WaitForSeconds(1.0f);

        // The new badge is derived from newPlayerRank.
        rankImage.sprite = all_GameConstants.GameConstants.GetAiRank(newPlayerRank);

        float timer = 0;
        float timeToShown = .3f;

        // Shrinks the new badge from five times its size to normal over 0.3 seconds (5 - 4 ×
        // fraction). It then grows from 0.9 back to 1 over 0.05 seconds for a short bounce.
        while (timer < timeToShown)
        {
            rankImage.transform.localScale = new Vector3(5 - (4 * (timer / timeToShown)), 5 - (4 * (timer / timeToShown)), 0);

            timer += Time.deltaTime;

            yield return null;
        }

        timer = 0;
        timeToShown = 0.05f;

        while (timer < timeToShown)
        {
            rankImage.transform.localScale = new Vector3(0.9f + 0.1f * (timer / timeToShown), 0.9f + 0.1f * (timer / timeToShown), 0);

            timer += Time.deltaTime;

            yield return null;
        }

        rankImage.transform.localScale = Vector3.one;

        yield return null;
    }

    void StartWithPointsChange()
    {
        if (all_PhotonController.PhotonController.currentGameType != GameType.SinglePlayer)
        {
            // Digits are reversed so index 0 is the ones digit: 1250 becomes '0','5','2','1'
            // across slots 0 to 3.
            char[] playerPointNumbers = playerPoints.ToString().ToCharArray();
            System.Array.Reverse(playerPointNumbers);
            char[] diffPointNumbers = pointDiff.ToString().ToCharArray();
            System.Array.Reverse(diffPointNumbers);

            for (int i = 0; i < playerPoints.ToString().ToCharArray().Length; i++)
            {
                currentPointsImages[i].sprite = Resources.Load("GameOverScreen/PointsNumbers/Number" + playerPointNumbers[i].ToString(), typeof(Sprite)) as Sprite;
            }

            // When there is no points change, the diff digits are never filled in, and PointsChange
            // skips counting them.
            if (pointDiff != 0)
            {
                for (int i = 0; i < pointDiff.ToString().ToCharArray().Length; i++)
                {
                    pointDiffImages[i].sprite = Resources.Load("GameOverScreen/PointsNumbers/Number" + diffPointNumbers[i].ToString(), typeof(Sprite)) as Sprite;
                }

                //+/- Sprites
                if (pointDiff > 0)
                {
                    // A positive diff such as 139 fills slots 0 to 2, and Plus goes into slot 3,
                    // index Length.
                    pointDiffImages[diffPointNumbers.Length].sprite = Resources.Load("GameOverScreen/PointsNumbers/Plus", typeof(Sprite)) as Sprite;
                }
                else
                {
                    // A negative diff such as -139 reverses to '9','3','1','-', so the loop above
                    // already used slot 3 for the '-' character. Minus then overwrites that slot
                    // at Length - 1. Either way, the sign sits in the slot right after the digits.
                    pointDiffImages[diffPointNumbers.Length - 1].sprite = Resources.Load("GameOverScreen/PointsNumbers/Minus", typeof(Sprite)) as Sprite;
                }
            }

            // Runs even when pointDiff is 0, in which case PointsChange only shows the current
            // total.
            StartCoroutine(PointsChange());
        }
        else
        {
            pointCounterDone = true;
        }
    }

    IEnumerator PointsChange()
    {
        float timeToShown = .3f;
        float timer = 0;

        // Scales every current-points slot, used or not, from 0 toward 1 over 0.3 seconds. The
        // follow-up pass sets timer / timeToShown, which is at least 1 because the loop has
        // exited.
        while (timer < timeToShown)
        {
            for (int i = 0; i < currentPointsImages.Length; i++)
            {
                currentPointsImages[i].transform.localScale = new Vector3(timer / timeToShown, timer / timeToShown, 0);
            }

            timer += Time.deltaTime;

            yield return null;
        }

        for (int i = 0; i < currentPointsImages.Length; i++)
        {
            currentPointsImages[i].transform.localScale = new Vector3(timer / timeToShown, timer / timeToShown, 0);
        }

        yield return new WaitForSeconds(.2f);

        // Counting only happens when there is a points change. Otherwise MovePoints
        // never runs and pointCounterDone relies on the timeout.
        if (pointDiff != 0)
        {
            timeToShown = .1f;
            timer = 0;

            // The diff digits pop in over 0.1 seconds, and counting starts 0.2 seconds later.
            while (timer < timeToShown)
            {
                for (int i = 0; i < pointDiffImages.Length; i++)
                {
                    pointDiffImages[i].transform.localScale = new Vector3(timer / timeToShown, timer / timeToShown, 0);
                }

                timer += Time.deltaTime;

                yield return null;
            }

            for (int i = 0; i < pointDiffImages.Length; i++)
            {
                pointDiffImages[i].transform.localScale = new Vector3(timer / timeToShown, timer / timeToShown, 0);
            }

            yield return new WaitForSeconds(.2f);

            StartCoroutine(MovePoints());

            yield return null;
        }
    }

    IEnumerator MovePoints()
    {
        GameObject pointsStars1 = Instantiate(countingStarParticle);

        // The star particle sits on the parent of the ones-digit image for the length of the
        // count.
        pointsStars1.transform.position = currentPointsImages[0].transform.parent.position;

        char[] pointsChar = playerPoints.ToString().ToCharArray();
        char[] difsChar = pointDiff.ToString().ToCharArray();

        int startingPointsLeght = pointsChar.Length;
        int startingDiffLeght = difsChar.Length;

        // The sign is not a digit, so it is left out of the diff length. This also makes
        // startingDiffLeght the index of the sign slot.
        if (pointDiff < 0)
        {
            startingDiffLeght -= 1;
        }

        // From here pointDiff is a magnitude, and playerWon decides whether points go up or down.
        // Because of the loss cap, the total stops at zero or above.
        pointDiff = Mathf.Abs(pointDiff);

        // Moves one point per frame, so a 139-point change takes 139 frames and its speed depends
        // on frame rate.
        while (pointDiff > 0)
        {
            if (playerWon)
            {
                playerPoints += 1;
                pointDiff -= 1;
            }
            else
            {
                playerPoints -= 1;
                pointDiff -= 1;
            }

            pointsChar = playerPoints.ToString().ToCharArray();
            System.Array.Reverse(pointsChar);

            // Iterates over the larger of the starting and current digit counts. Slots with no
            // matching digit get the Empty sprite.
            for (int i = 0; i < Mathf.Max(startingPointsLeght, pointsChar.Length); i++)
            {
                if (i < pointsChar.Length)
                {
                    // Example: dropping from 1000 to 999 shortens the number to three digits, so
                    // slot 3 is set to Empty.
                    currentPointsImages[i].sprite = Resources.Load("GameOverScreen/PointsNumbers/Number" + pointsChar[i], typeof(Sprite)) as Sprite;
                }
                else
                {
                    currentPointsImages[i].sprite = Resources.Load("GameOverScreen/PointsNumbers/Empty", typeof(Sprite)) as Sprite;
                }
            }

            difsChar = pointDiff.ToString().ToCharArray();
            System.Array.Reverse(difsChar);

            // Only the starting diff slots are rewritten, leaving the sign slot alone. When 139
            // falls to 99, slot 2 turns Empty.
            for (int i = 0; i < startingDiffLeght; i++)
            {
                if (i < difsChar.Length)
                {
                    pointDiffImages[i].sprite = Resources.Load("GameOverScreen/PointsNumbers/Number" + difsChar[i], typeof(Sprite)) as Sprite;
                }
                else
                {
                    pointDiffImages[i].sprite = Resources.Load("GameOverScreen/PointsNumbers/Empty", typeof(Sprite)) as Sprite;
                }
            }

            yield return null;
        }

        // The loop ends with pointDiff at 0, which the last pass drew as "0" in slot 0. That slot
        // and the sign slot are blanked so the diff disappears.
        pointDiffImages[0].sprite = Resources.Load("GameOverScreen/PointsNumbers/Empty", typeof(Sprite)) as Sprite;
        pointDiffImages[startingDiffLeght].sprite = Resources.Load("GameOverScreen/PointsNumbers/Empty", typeof(Sprite)) as Sprite; //shows +10 and not ":10", because its greater than starting lenght

        yield return new WaitForSeconds(.1f);

        Destroy(pointsStars1);

        // Signals GoToMenuIE that the points counter has finished.
        pointCounterDone = true;

        yield return null;
    }


    void StartWithCoinsChange()
    {
        // Uses the same layout as the points, with index 0 as the ones digit. Because
        // coinsForPlayer is positive here, Plus goes in the slot right after its digits, for
        // example index 2 for 30.
        char[] playerCoinsNumbers = playerCoins.ToString().ToCharArray();
        System.Array.Reverse(playerCoinsNumbers);
        char[] diffCoinNumbers = coinsForPlayer.ToString().ToCharArray();
        System.Array.Reverse(diffCoinNumbers);

        for (int i = 0; i < playerCoins.ToString().ToCharArray().Length; i++)
        {
            currentCoinsImages[i].sprite = Resources.Load("GameOverScreen/PointsNumbers/Number" + playerCoinsNumbers[i].ToString(), typeof(Sprite)) as Sprite;
        }

        for (int i = 0; i < coinsForPlayer.ToString().ToCharArray().Length; i++)
        {
            coinDiffImages[i].sprite = Resources.Load("GameOverScreen/PointsNumbers/Number" + diffCoinNumbers[i].ToString(), typeof(Sprite)) as Sprite;
        }

        coinDiffImages[coinsForPlayer.ToString().ToCharArray().Length].sprite = Resources.Load("GameOverScreen/PointsNumbers/Plus", typeof(Sprite)) as Sprite;

        // Unlike the points, the coins animate in every game type.
        StartCoroutine(CoinsChange());
    }

    IEnumerator CoinsChange()
    {
        float timeToShown = .3f;
        float timer = 0;

        while (timer < timeToShown)
        {
            for (int i = 0; i < currentCoinsImages.Length; i++)
            {
                currentCoinsImages[i].transform.localScale = new Vector3(timer / timeToShown, timer / timeToShown, 0);
            }

            timer += Time.deltaTime;

            yield return null;
        }

        for (int i = 0; i < currentCoinsImages.Length; i++)
        {
            currentCoinsImages[i].transform.localScale = new Vector3(timer / timeToShown, timer / timeToShown, 0);
        }

        yield return new WaitForSeconds(.2f);
        timeToShown = .1f;
        timer = 0;

        // The coin diff digits pop in over 0.1 seconds before counting starts.
        while (timer < timeToShown)
        {
            for (int i = 0; i < coinDiffImages.Length; i++)
            {
                coinDiffImages[i].transform.localScale = new Vector3(timer / timeToShown, timer / timeToShown, 0);
            }

            timer += Time.deltaTime;

            yield return null;
        }

        for (int i = 0; i < coinDiffImages.Length; i++)
        {
            coinDiffImages[i].transform.localScale = new Vector3(timer / timeToShown, timer / timeToShown, 0);
        }

        yield return null;

        yield return new WaitForSeconds(.2f);

        StartCoroutine(MoveCoins());
    }

    IEnumerator MoveCoins()
    {
        GameObject pointsStars1 = Instantiate(countingStarParticle);

        pointsStars1.transform.position = currentCoinsImages[0].transform.parent.position;
        
        char[] coinsChar = playerCoins.ToString().ToCharArray();
        char[] difsChar = coinsForPlayer.ToString().ToCharArray();

        // No sign adjustment is needed, since the coin diff is never negative.
        int startingCoinsLeght = coinsChar.Length;
        int startingDiffLeght = difsChar.Length;

        // Each coin takes at least 0.025 seconds plus one extra end-of-frame wait, so 30 coins
        // take at least 0.75 seconds.
        while (coinsForPlayer > 0)
        {
            playerCoins += 1;
            coinsForPlayer -= 1;

            coinsChar = playerCoins.ToString().ToCharArray();
            System.Array.Reverse(coinsChar);

            for (int i = 0; i < Mathf.Max(startingCoinsLeght, coinsChar.Length); i++)
            {
                if (i < coinsChar.Length)
                {
                    currentCoinsImages[i].sprite = Resources.Load("GameOverScreen/PointsNumbers/Number" + coinsChar[i], typeof(Sprite)) as Sprite;
                }
                else
                {
                    currentCoinsImages[i].sprite = Resources.Load("GameOverScreen/PointsNumbers/Empty", typeof(Sprite)) as Sprite;
                }
            }

            difsChar = coinsForPlayer.ToString().ToCharArray();
            System.Array.Reverse(difsChar);

            for (int i = 0; i < startingDiffLeght; i++)
            {
                if (i < difsChar.Length)
                {
                    coinDiffImages[i].sprite = Resources.Load("GameOverScreen/PointsNumbers/Number" + difsChar[i], typeof(Sprite)) as Sprite;
                }
                else
                {
                    coinDiffImages[i].sprite = Resources.Load("GameOverScreen/PointsNumbers/Empty", typeof(Sprite)) as Sprite;
                }
            }

            float timer = 0.025f;

            while (timer > 0)
            {
                timer -= Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }

            yield return new WaitForEndOfFrame();
        }

        // Same cleanup as MovePoints: the final "0" in slot 0 and the Plus sign at
        // startingDiffLeght are blanked.
        coinDiffImages[0].sprite = Resources.Load("GameOverScreen/PointsNumbers/Empty", typeof(Sprite)) as Sprite;
        coinDiffImages[startingDiffLeght].sprite = Resources.Load("GameOverScreen/PointsNumbers/Empty", typeof(Sprite)) as Sprite; //shows +10 and not ":10", because its greater than starting lenght

        yield return new WaitForSeconds(.1f);

        Destroy(pointsStars1);

        coinCounterDone = true;

        yield return null;
    }

    /// <summary>
    /// Stays in the loop only while some flag is unset and four seconds since StartGameOverScreen
    /// have not yet passed.
    /// </summary>
    public IEnumerator GoToMenuIE()
    {
        float timeout = Time.time + 4.0f;
        while ((!rankAnimDone && Time.time < timeout) || (!pointCounterDone && Time.time < timeout) || (!coinCounterDone && Time.time < timeout))
        {
            yield return null;
        }

        // After the session closes there is a fixed 3-second pause. Then it waits, with no
        // timeout, until the connection controller's stillRunning collection is empty.
        all_PlayerController.PlayerController.SessionDone();

        yield return new WaitForSeconds(3f);

        while (all_ConnectionController.Connectioncontroller.stillRunning.Count != 0)
            yield return null;

        // A win on the stage with stageID 0 raises the tutorial flag to Fights if the flag is
        // still below 4.
        if (winnerId == all_PlayerController.localPlayer.GetUserID() && all_StageDataController.StageDataController.lastStage.stageID == 0)
        {
            Debug.Log(">>> Finished all tutorial fights <<<");
            if (all_ConnectionController.Connectioncontroller.tutorialFlag < 4)
            {
                all_ConnectionController.Connectioncontroller.UpdateTutorialFlag(Tutorial.Fights);
            }

        }

        all_SoundController.SoundController.StopMusic();
        // The tutorial flag picks the target scene: below 6 goes to Tutorial_Map, otherwise
        // MenuScene.
        if (all_ConnectionController.Connectioncontroller.tutorialFlag < 6)
            all_SceneController.Scenecontroller.ChangeToScene("Tutorial_Map");
        else
            all_SceneController.Scenecontroller.ChangeToScene("MenuScene");
    }
}
