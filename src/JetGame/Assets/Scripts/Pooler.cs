/*
 * Object pool for one prefab. Awake instantiates initialPoolSize inactive copies. Get hands out
 * the first inactive one, activating it before returning it. When none is free and expansion is
 * allowed, it grows the pool by expandAmount copies and returns the last one added.
 */
using System.Collections.Generic;
using UnityEngine;

public class Pooler : MonoBehaviour
{
    [SerializeField] private GameObject prefab = null;

    [SerializeField]
    [MinAttribute(0)]
    [Tooltip("The max number of objects in the pool. Set to 0 for no max.")]
    private int maxPoolSize = 0;

    [SerializeField] private int initialPoolSize = 10;
    [SerializeField] private bool canExpand = true;
    [SerializeField] private int expandAmount = 1;

    private List<GameObject> pool;

    private void Awake()
    {
        pool = new List<GameObject>();

        for (int i = 0; i < initialPoolSize; i++)
        {
            AddObject();
        }
    }

    public GameObject Get()
    {
        GameObject returnObject = null;

        // Linear scan in insertion order; destroyed entries compare equal to null, so they are
        // logged and skipped.
        foreach (GameObject obj in pool)
        {
            if(obj == null)
            {
                Debug.Log("Null obj found in pooler " + this.gameObject.name);
            } 
            else
            {
                //find first inactive empty gameobject in pool
                if (!obj.activeInHierarchy)
                {
                    // activeInHierarchy is also false when a parent is inactive, so such an object
                    // counts as free here.
                    returnObject = obj;
                    break;
                }
            }

            
        }

        if (returnObject == null && canExpand)
        {
            for (int i = 0; i < expandAmount; i++)
            {
                AddObject();
            }
            // The newest copy, added by the loop just above, is the one handed out.
            returnObject = pool[pool.Count-1];
        }

        // Returns null when nothing is free and canExpand is false.
        if (returnObject != null)
        {
            returnObject.SetActive(true);
        }

        return returnObject;
    }

    private void AddObject()
    {
        // Copies are instantiated without a parent and deactivated right away, so they start out
        // available to Get.
        GameObject newObject = Instantiate(prefab);
        pool.Add(newObject);
        newObject.SetActive(false);
    }

}
