/*
 * On each left click, casts an unlimited ray forward from this object, filtered by hitlayers, and
 * fires the hit object's Clickable.OnClick if it has one.
 */
using UnityEngine;
public class Clicker : MonoBehaviour {
	public LayerMask hitlayers;
	void Update () {
		if(Input.GetMouseButtonDown(0))//left clicked
		{
			RaycastHit hit;
			if(Physics.Raycast(transform.position,transform.forward,out hit, Mathf.Infinity,hitlayers))
			{
				GameObject hitObj=hit.transform.gameObject;
				if(hitObj.GetComponent<Clickable>())
				{
					
					hitObj.GetComponent<Clickable>().OnClick.Invoke();
				}
			}
		}
	}
}
