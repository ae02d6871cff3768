/*
 * A spinning pickup. Once the user comes within 2 units (squared distance under 4) while the game
 * is not over, it starts recording, plays the shutter sound and destroys its holder. isActive
 * stops this from happening more than once.
 */
using UnityEngine;


[System.Serializable]
public class DSLR : MonoBehaviour {
	
	private Manager g;
	private bool isActive;
	public Transform t;
	public GameObject holder;
	public int rotSpeed;
	
	public virtual void Awake () { g = Manager.reference; }
	
	public virtual void Update () {
	
		t.RotateAround(t.position, t.up, rotSpeed*Time.deltaTime);
		var distanceSqr = DistanceSqr();
		if(!g.isOver && !isActive && distanceSqr < 4){
			isActive = true;
			StartCoroutine(g.StartRecording());
			g.shutter.Play();
			Destroy(holder);
		}
	
	}
	
	public virtual float DistanceSqr () {
	
		return (g.user.t.position - t.position).sqrMagnitude;
	
	}
	
}
