/*
 * Pre-creates inactive prefab instances and hands out the first one that is inactive in the
 * hierarchy; callers activate what they take.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectPooler : MonoBehaviour
{
  public static ObjectPooler current;
  public GameObject pooledObject;
  public List<GameObject> pooledObjects;
  public int pooledAmount = 10;
  public bool willGrow = true;

  void Start()
  {
    // Only the first pooler to start becomes the shared instance.
    if(current == null)
    {
      current = this;
    }

    pooledObjects = new List<GameObject>();
    for (int i = 0; i < pooledAmount; i++)
    {
      GameObject obj = Instantiate(pooledObject);
      obj.SetActive(false);
      pooledObjects.Add(obj);
    }
  }

  public GameObject GetPooledObject()
  {
    for (int i = 0; i < pooledObjects.Count; i++)
    {
      if(!pooledObjects[i].activeInHierarchy)
      {
        return pooledObjects[i];
      }
    }
    // A grown instance comes back active; with willGrow off, a full pool returns null.
    if (willGrow)
    {
      GameObject obj = Instantiate(pooledObject);
      pooledObjects.Add(obj);
      return obj;
    }
    return null;
  }
}
