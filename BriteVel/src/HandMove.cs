/*
 * Loops a hand animation on a UI element. Start caches the hand's Image and RectTransform. Move
 * then swaps through three gesture sprites, slides the hand right until it reaches EndPosition,
 * and snaps it back to StartPosition. The Animate flag keeps only one Move coroutine running at a
 * time.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class HandMove : MonoBehaviour {

    public GameObject Hand;
    RectTransform HandPos;
    Image Handimg;
    public Sprite[] HandGestures;

    public float StartPosition;
    public float EndPosition;

    public bool Animate = true;
    public float speed = 1;

	// Use this for initialization
	void Start () {
        Handimg = Hand.GetComponent<Image>();
        HandPos = Hand.GetComponent<RectTransform>();
	}
	
	// Update is called once per frame
	void Update () {
        if (Animate)
        {
           StartCoroutine(Move());
        }
	}

    IEnumerator Move()
    {
        Animate = false;
        yield return new WaitForSeconds(0.25f);
        // The sprites are used in the order index 3, then 2, then 1, so HandGestures needs at
        // least four entries.
        Handimg.sprite = HandGestures[3];
        yield return new WaitForSeconds(0.25f);
        Handimg.sprite = HandGestures[2];
        yield return new WaitForSeconds(0.5f);
        Handimg.sprite = HandGestures[1];
        // The slide starts from wherever the hand is now and ends only once x reaches EndPosition.
        while (HandPos.anchoredPosition.x < EndPosition)
        {
            // The hand moves (End − Start) / 100 × speed per second. For example, Start 0, End 200
            // and speed 1 give 2 units per second, about 100 seconds in total.
            HandPos.anchoredPosition += new Vector2((EndPosition - StartPosition) / 100, 0) * Time.deltaTime * speed;
            yield return null;
        }
        // The hand returns to StartPosition with y fixed at −43, whatever its y was before.
        HandPos.anchoredPosition = new Vector2(StartPosition, -43f);
        Animate = true;
        yield return null;
    }
}
