/*
 * Hands out queued card IDs front first, removing each ID from the list as it is drawn.
 */
using System.Collections.Generic;
using UnityEngine;

public class ComicExpoGame : MonoBehaviour{

    public List<string> cardIdsToDraw = new List<string>();

    public string GetNextCardToDraw() {
        // An empty list makes this indexer throw, so the queue must hold at least one ID.
        string tmpID = cardIdsToDraw[0];
        cardIdsToDraw.Remove(tmpID);
        return tmpID;
    }
}
