/*
 * Base class whose Select the click raycast calls; the default Select does nothing.
 */
using UnityEngine;

public class ClickableObject : MonoBehaviour {
	

	public virtual void Select() {
		
	}
	
	public void Unselect() {
	
	}
}
