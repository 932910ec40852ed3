/*
 * A fixed-size round-robin pool for one prefab: GetObject instantiates into successive slots until
 * MaxObjects exist, then hands back the object at the current index, active or not, and
 * ReleaseObject only deactivates it.
 */
using UnityEngine;

public class GameObjectPool {
    public GameObject Prefab;
    int MaxObjects;
    GameObject[] objectsArray;
    int objectCount;
    int objectIndex;

    public GameObjectPool(int maxCount){
        MaxObjects = maxCount;
        objectsArray = new GameObject[MaxObjects];
    }

    public void ClearAll(){
        if(objectsArray != null)
            for(int i = 0; i < MaxObjects; i++)
                objectsArray[i] = null;
        objectCount = objectIndex = 0;
    }

    public void Prepopulate(int count){
        if(objectsArray == null || Prefab == null)
            return;
        if(count > MaxObjects) count = MaxObjects;

        for(int i = 0; i < count; i++)
            objectsArray[i] = GameObject.Instantiate(Prefab);
        objectCount = count;
        // Filling every slot wraps the index to 0, so the next GetObject reuses slot 0.
        objectIndex = count < MaxObjects ? count : 0;
    }

    /// <summary>
    /// Prefab must be set before the pool fills. With MaxObjects 3, calls return slots 0, 1, 2, 0
    /// and so on, so a fourth call takes back the first object even if it is still in use.
    /// </summary>
    public GameObject GetObject(Vector3 pos, Quaternion q){
        GameObject go = null;
        if(objectCount >= MaxObjects){
            go = objectsArray[objectIndex];
            if(go != null){
                go.transform.position = pos;
                go.transform.rotation = q;
                go.SetActive(true);
            }
        }else{
            objectCount++;
            go = GameObject.Instantiate(Prefab, pos, q);
            objectsArray[objectIndex] = go;
        }

        objectIndex++;
        if(objectIndex == MaxObjects)
            objectIndex = 0;

        return go;
    }

    public void ReleaseObject(GameObject go){
        go.SetActive(false);
    }
}
