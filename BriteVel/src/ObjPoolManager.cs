using ObjPoolSystem;
using System.Collections.Generic;
using UnityEngine;
using System;
/// <summary>
/// Keeps pooled instances under one persistent object: an "Instances" holder and an "Inactive"
/// holder for returned objects. Pools are filled on Start from objectsToPool.
/// </summary>
public class ObjPoolManager : MonoBehaviour
{

    /// <summary>
    /// Manager(singleton)
    /// </summary>
    public static ObjPoolManager Manager { get; private set; }

    //testing var
    public ObjectType testType; 

    GameObject instanceHolder;
    GameObject inactiveInstances;


    public List<ObjectEntry> objectsToPool = new List<ObjectEntry>(); //the object entry list that will tell the pool what to instantiate on start
    public ObjectPool objectPool = new ObjectPool(); //handles instantiate the objs and adding them into a pool entry

    /// <summary>
    /// list with all the UI elements that should follow our main canvas on resize
    /// </summary>
    List<GameObject> listOfInterfaceElements = new List<GameObject>();
 

    void Start()
    {
        
        // Set in Start rather than Awake, so other scripts reading Manager in their own Awake see
        // null. A second instance is destroyed and the existing one is kept.
        if (Manager != null && Manager != this)
        {
            Destroy(gameObject);
            return;
        }
        Manager = this;
        // Persists across scene loads so pooled cards survive scene changes.
        DontDestroyOnLoad(this);

        AssignObjectPool();

        CreateInstanceholder();
        CreateObjPoolEntrys();

    }

    /// <summary>
    /// F1 prints pool statistics.
    /// </summary>
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.F1))
        {
            objectPool.PrintStats();
        }
    }

    /// <summary>
    /// Will return the object with the specified tag and object type
    /// </summary>
    /// <param name="objType">
    /// Object type, generated from enum ObjectType
    /// </param>
    /// <returns>
    /// Returns a gameobject or null
    /// </returns>
    public GameObject GetObject(ObjectType objType)
    {
        // The pool is keyed by the integer value of ObjectType, so enum values must match the keys
        // used when entries were created.
        GameObject newInstance = objectPool.GetInstance((int)objType);
        
        switch (objType)
        {
            case ObjectType.HandCard:
                break;

            case ObjectType.BattlefieldCard:
                break;
            
            case ObjectType.EspionageCard:
                break;

            default:
                break;
        }

        return newInstance;
    }



    /// <summary>
    /// This method returns a pool object depeding in witch type of ObjectType. I recommend to create a new entry for every
    /// different type instead of using one for many. For example, a battlefieldcard and a handcard use different prefabs as animator
    /// has to be different and it differs in the animation. So you cant use the same pool.
    /// </summary>
    /// <param name="objectToPool"></param>
    /// <param name="objType"></param>
    public void ReturnObject(GameObject objectToPool, ObjectType objType, bool hideInHierarchy = false)
    {
        // Reparented under the inactive holder before handing it back to the pool.
        objectToPool.transform.parent = inactiveInstances.transform;
        objectPool.ReturnObject(objectToPool, objType, hideInHierarchy);
    }

    /// <summary>
    /// Assign esch PoolObject script so they can return a gameobject to the pool
    /// </summary>
    private void AssignObjectPool()
    {
        PoolObject.objPool = this;
    }

    /// <summary>
    /// Returns the gameobject where all the inactive instances are stored
    /// </summary>
    public GameObject GetInactiveHolder()
    {
        return inactiveInstances;
    }
    
    private void CreateInstanceholder()
    {
        instanceHolder = new GameObject("Instances");
        instanceHolder.transform.parent = transform;

        inactiveInstances = new GameObject("Inactive");
        inactiveInstances.transform.parent = transform;
    }

    /// <summary>
    /// Create new entrys with a specific amount of objects in ti
    /// </summary>
    private void CreateObjPoolEntrys()
    {
        foreach (ObjectEntry objEntry in objectsToPool)
        {
            // Each entry is created on its own; one whose prefab lacks a PoolObject component is
            // logged and skipped without stopping the rest.
            try
            {
                // The pool key comes from the prefab's PoolObject.objectType, not from the entry,
                // so two entries with the same type share one key.
                objectPool.CreateNewObjectPoolEntry(objEntry.prefab, (int)objEntry.prefab.GetComponent<PoolObject>().objectType, objEntry.count, inactiveInstances);
            }
            catch(Exception ex)
            {
                Debug.Log(ex.Message);
            }
        }
    }
}

/// <summary>
/// Contains the object with the amount of desesired instances
/// </summary>
[System.Serializable]
public class ObjectEntry
{
    public GameObject prefab;
    public int count;
}
