/*
 * Gives this object's Image the grey material while the component is enabled; on disable it sets
 * the material to null, so the Image uses its default material again.
 */
using UnityEngine;
using UnityEngine.UI;

public class TurnGrey : MonoBehaviour
{
    public Material grey;

	void Start ()
    {
        
    }

    void OnEnable()
    {
        GetComponent<Image>().material = grey;
    }

    void OnDisable()
    {
        GetComponent<Image>().material = null;
    }

    void Update ()
    {
	    
	}
}
