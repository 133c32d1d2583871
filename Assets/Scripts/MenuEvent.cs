/*
 * Holds one menu event: the target object, its delay, its event type and an optional vector.
 */
using UnityEngine;

public class MenuEvent
{
	public GameObject target;
	public float delay;
	public eEventType type;
	public Vector3 vector;
	
	public MenuEvent( GameObject target,float delay,eEventType type ){
		this.target = target;
		this.delay = delay;
		this.type = type;
	}
	
	/// <summary>
	/// Same as the first constructor, but also sets vector; the first leaves it at Vector3.zero.
	/// </summary>
	public MenuEvent( GameObject target,float delay,Vector3 vec,eEventType type ){
		this.target = target;
		this.delay = delay;
		this.type = type;
		vector = vec;
	}
}
