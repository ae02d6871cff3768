/*
 * Keeps a head on its holder and turned toward the player's camera holder after animation.
 */
using UnityEngine;

[System.Serializable]
public class MonsterStare : MonoBehaviour 
{
	Manager g;
	public Transform head;
	public Transform headHolder;

	public virtual void Start(){g = Manager.reference;}

	public virtual void LateUpdate()
	{
		head.position = headHolder.position;
		head.LookAt (g.user.camHolder.position);
	}
}
