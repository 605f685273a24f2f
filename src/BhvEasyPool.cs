/*
 * Reuses copies of cloneObject through a stack. Get pops an inactive copy, or makes a new one when
 * the stack is empty. It then activates the object, parents it under the pool and resets its
 * scale, rotation and position to those of cloneObject. Put deactivates the object, parents it
 * back and pushes it, either at once or after a coroutine delay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("Behavior/EasyPool")]
public class BhvEasyPool : MonoBehaviour {

    public Stack<GameObject> stack = new Stack<GameObject>();

    public GameObject cloneObject;
    public int initCacheSize = 5;


    /// <summary>
    /// Prefills the pool with inactive copies of cloneObject; Get activates them.
    /// </summary>
    void Awake()
    {     
        //初始化cache
        for (int i = 0; i < initCacheSize; i++) {
            GameObject obj = Instantiate(cloneObject);
            obj.SetActive(false);
            obj.transform.SetParent(this.transform);        //管理子类block
            stack.Push(obj);
        }
    }
	

	//回收，挂起来
	public void Put( GameObject obj) {
		obj.SetActive (false);
        obj.transform.SetParent(this.transform);        //管理子类block
        stack.Push(obj);
	}

    public void Put(GameObject obj, float time)
    {
        // The delay runs as a coroutine on this pool, so it stops if the pool object is disabled
        // or destroyed first.
        StartCoroutine(PutDelay(obj , time));
    }

    IEnumerator PutDelay(GameObject obj , float time) {
        yield return new WaitForSeconds(time);
        Put(obj);
    }

    //拿出来, 右
    public GameObject Get()
    {
        GameObject obj;
        if (stack.Count <= 0)
        {
            // An empty stack creates a new instance, so the pool can grow past initCacheSize once
            // those objects come back through Put.
            obj = Instantiate(cloneObject);
        }
        else {
            obj = stack.Pop();
        }

        obj.SetActive(true);
        obj.transform.SetParent(this.transform);        //管理子类block

        //维持初始缩放
        obj.transform.localScale = cloneObject.transform.localScale;
        obj.transform.rotation = cloneObject.transform.rotation;
        obj.transform.position = cloneObject.transform.position;
        
        return obj;
    }

    void OnDestroy()
    {
        stack.Clear();
    }

}
