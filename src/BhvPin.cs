/*
 * Keeps this object at the world position of a pinned transform each frame while both exist and
 * this object is active. Only the position is copied; rotation is left alone.
 */
using UnityEngine;


public class BhvPin : MonoBehaviour {

    public Transform target;


	// Use this for initialization
	void Start () {
	
	}
	

	public void Pin( Transform trans)
    {
        target = trans;
    }

    public void UnPin()
    {
        target = null;
    }



    // Update is called once per frame
    void Update () {
    
	    if(!target) 
            return;

        if (!gameObject.activeInHierarchy)
            return;

        // Only the world position is copied, never rotation or scale.
        this.transform.position = target.position;
}

    void OnDestroy()
    {
        target = null;
    }
}
