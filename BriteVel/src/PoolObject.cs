using UnityEngine;

/// <summary>
/// Each pooled object keeps its ObjectType; OnEnable can branch on it each time the object is
/// reactivated.
/// </summary>
public class PoolObject : MonoBehaviour {

	public ObjectType objectType;
	// static pool of objects of this type 
	public static ObjPoolManager objPool = null;

	void Awake () {
	}

	/*
	 * if we object is deativated (e.g. hit by bullet) then we 
	 * can run code here upon activation futher down
	 */
	void OnEnable() {

		switch (objectType) {
		case ObjectType.Ranking:
			break;
		}
	}

	// Update is called once per frame
	void Update () {
	}


	/// <summary>
	/// Writes a static field, so every PoolObject shares the manager passed in last.
	/// </summary>
	public void SetObjectPool(ObjPoolManager objPoolManager){
		objPool = objPoolManager;
	}

}
