/*
 * A collectible. Start takes a random placement from the manager, marks it used and parents the
 * item to it. The item stays hidden until the inventory holds requiredToAppear entries. It then
 * shows, flashes its materials and is collected once the user is within 3 units (squared distance
 * under 9). Collect hands the item to the manager and destroys the placement object, and the item
 * goes with it as its child.
 */
using UnityEngine;

using System.Collections;

[System.Serializable]
public class Item : MonoBehaviour {
	
	private Manager g;
	private bool show;
	[HideInInspector]
	public bool used;
	public Transform t;
	public Renderer[] render;
	public Material[] mat;
	public Collider colliders;
	public ItemType type;
	public Texture2D icon;
	public bool usable;
	public int requiredToAppear;
	
	public virtual void Start () {
		
		g = Manager.reference;
		Placement();
		// In ending-test mode the item is collected automatically after one second.
		if(Manager.testEnding) StartCoroutine(TestEnding());
		
	}
	
	public virtual IEnumerator TestEnding () {
	
		yield return new WaitForSeconds(1);
		Collect();
	
	}
	
	public virtual void Placement () {
		
		var placement = g.RandomPlacement();
		placement.used = true;
		t.parent = placement.t;
		t.localPosition = Vector3.zero;
		
	}
	
	public virtual void Update () {
	
		var distanceSqr = DistanceSqr();
		var hasCondition = (g.inventory.Count >= requiredToAppear);
		
		Debug.DrawLine(g.user.camT.position, t.position, (hasCondition) ? Color.red : Color.white);
		// Renderers take show before it is updated below, so the item first appears one frame
		// after the condition is met. show is never set back to false.
		for(var i=0; i<render.Length; i++) render[i].enabled = show;
		if(hasCondition){
			show = true;	
			if(distanceSqr < 9) Collect();	
			// PingPong(Time.time * 10, 1) completes a white-gray-white cycle every 0.2 seconds.
			for(var i=0; i<mat.Length; i++)
				mat[i].color = Color.Lerp(Color.white, Color.gray, Mathf.PingPong(Time.time * 10, 1));
		}
		
	}
	
	public virtual void Collect () {
	
		g.Collect(this);
		Destroy(t.parent.gameObject);
	
	}
	
	public virtual float DistanceSqr () {
	
		return (g.user.t.position - t.position).sqrMagnitude;
	
	}
	
}
