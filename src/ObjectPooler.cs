/*
 * Keeps a reusable set of bullet objects. Start pre-creates pooledAmount inactive copies and gives
 * each Bullet this pool's speed and time. GetPooledObject returns the first inactive copy, or
 * grows the pool by one if willGrow is set, or otherwise returns null. The returned object is
 * still inactive for the caller to place and enable.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectPooler : MonoBehaviour
{
    public static ObjectPooler current;
    public GameObject pooledObject;
    public int pooledAmount;
    public bool willGrow;
    public int speed;
    public float time;


    public List<GameObject> pooledObjects;

    private void Start()
    {
        
        pooledObjects = new List<GameObject>();
        // The static reference points to whichever pooler ran Start last.
        current = this;
        for (int i = 0; i < pooledAmount; i++)
        {
            GameObject obj = Instantiate(pooledObject);
            obj.SetActive(false);
            pooledObjects.Add(obj);

        }

        foreach (var item in pooledObjects)
        {
            item.GetComponent<Bullet>().speed = speed;
            item.GetComponent<Bullet>().time = time;
        }
    }
    public GameObject GetPooledObject()
    {
        for (int i = 0; i < pooledObjects.Count; i++)
        {
            // An object counts as free when it is inactive in the hierarchy, so callers return a
            // bullet to the pool by deactivating it.
            if (!pooledObjects[i].activeInHierarchy)
            {
                return pooledObjects[i];
            }
        }
        if (willGrow)
        {
            GameObject obj = Instantiate(pooledObject);
            obj.SetActive(false);
            obj.GetComponent<Bullet>().speed = speed;
            obj.GetComponent<Bullet>().time = time;
            pooledObjects.Add(obj);
            return obj;
        }
        return null;
    }
}
