/*
 * Flickers the light intensity between 0.75 and 1.25 every frame. After 4 seconds it raises the
 * sign's _SliceAmount from 0 by one sixth per second, without limit.
 */
using UnityEngine;


[System.Serializable]
public class Logo : MonoBehaviour {
	
	private float burnTime;
	private float startTime;
	public Renderer sign;
	public Light lightSource;
	
	public virtual void Awake () {
	
		burnTime = 0;
		startTime = Time.time;
	
	}
	
	public virtual void Update () {
	
		lightSource.intensity = Random.Range(0.75f, 1.25f);
		if(Time.time - startTime > 4){
			burnTime += Time.deltaTime / 6;
			sign.material.SetFloat("_SliceAmount", burnTime);
		}
	
	}
	
}
