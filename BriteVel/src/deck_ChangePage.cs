/*
 * On pointer down, brings the parent panel to the front and records pageNum as
 * deck_UIController.currentPage.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class deck_ChangePage : MonoBehaviour, IPointerDownHandler {
		
		RectTransform panelRectTransform;
		public int pageNum;

		void Awake () {
				panelRectTransform = transform.parent as RectTransform;
		}

		public void OnPointerDown (PointerEventData data) {
				panelRectTransform.SetAsLastSibling ();
				deck_UIController.currentPage = pageNum;
		}
}
