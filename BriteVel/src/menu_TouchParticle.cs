/*
 * Spawns touchParticle at the pointer on each press and, while the held pointer keeps moving,
 * again every timeTillNewSpawnOnDrag seconds.
 */
using UnityEngine;

public class menu_TouchParticle : MonoBehaviour
{

	public GameObject touchParticle;
	public float timeTillNewSpawnOnDrag;
	
	
	private float spawnTimer;

	private bool spawn;
	
	private GameObject currentMovingParticleSystem;
	Vector3 lastPointerPos = Vector3.zero;
	
	// Use this for initialization
	void Start() {
		spawnTimer = timeTillNewSpawnOnDrag;
		spawn = false;
	}
	
	// Update is called once per frame
	void Update() {
		if (Input.GetMouseButtonDown(0))
		{
			OnClick();
		}
		if (Input.GetMouseButton(0))
		{
			// A pointer that is held but has not moved since the last frame counts as a drag end,
			// so spawning pauses until it moves again.
			if(lastPointerPos != Input.mousePosition)
			{
				OnDragStart();
			}
			else
			{
				OnDragEnd();
			}
			
			lastPointerPos = Input.mousePosition;
		}
		if (Input.GetMouseButtonUp(0))
		{
			OnDragEnd();
		}
		
		if(spawn)
		{
			if(spawnTimer > 0)
			{
				// The countdown only runs while dragging and keeps its remainder between drags;
				// with 0.2 seconds at 60 frames per second, a spawn comes roughly every 13 frames.
				spawnTimer -= Time.deltaTime;
			}
			else
			{
				SpawnTouchParticle();
				spawnTimer = timeTillNewSpawnOnDrag;
			}
		}
		
	}

	
	private void SpawnTouchParticle() {
		Vector3 fingerPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		// Depth is set to 2 whatever depth ScreenToWorldPoint returns.
		fingerPos = new Vector3(fingerPos.x, fingerPos.y, 2);
		currentMovingParticleSystem = Instantiate(touchParticle, fingerPos, Quaternion.identity);
	}
	
	private void OnClick() 
	{
		Debug.Log("click");
		SpawnTouchParticle ();
	}
	
	private void OnDragStart()
	{
		Debug.Log("drag start");
		spawn = true;
	}
	
	private void OnDragEnd()
	{
		Debug.Log("drag end");
		spawn = false;
	}
}
