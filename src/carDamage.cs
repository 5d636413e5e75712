/*
 * Dents the listed meshes where the object is hit. Each collision contact becomes a force from 0
 * to 1. Vertices within destroyRange of the contact are moved less the farther they lie, along a
 * direction blended by dirManipulator toward the object's horizontal centre. Start must run first,
 * because the squared range is zero until then and no vertex would qualify.
 */
using UnityEngine;

[System.Serializable]
public class carDamage : MonoBehaviour {
	public float maxDamage = 0.6f;
	public float maxCollPower=50f;
	public float destroyRange = 0.7f;
	public float dirManipulator = 0.95f;
	public MeshFilter[] meshes;
	
	private float sqrDestRange;
	public void Start ()	{
		sqrDestRange = destroyRange*destroyRange;
	}
	public void OnCollisionEnter (Collision coll)	{
		if (coll.contacts.Length >0){
			for (int i=0;i<coll.contacts.Length;i++){
				Vector3 point = coll.contacts[i].point;
				Vector3 relVel = coll.relativeVelocity;
				Vector3 impactVector = transform.position - point;

				// Example: relative speed 25 with the normal aligned to the direction toward the
				// object gives 25, which maxCollPower 50 turns into force 0.5.
				float power = relVel.magnitude * Vector3.Dot(coll.contacts[i].normal, impactVector.normalized);
				
				OnMeshForce(point,Mathf.Clamp01(power/maxCollPower));
			}
		}
	}
	public void OnMeshForce (Vector4 originPosAndForce){
		Vector3 originPos = new Vector3(originPosAndForce.x,originPosAndForce.y,originPosAndForce.z) ;
		OnMeshForce(originPos,originPosAndForce.w);
	}
	public void OnMeshForce (Vector3 originPos, float force){
			force =  Mathf.Clamp01(force);	
		for (int m=0;m<meshes.Length;m++){
			Vector3[] vertices = meshes[m].mesh.vertices;	
			for (int i=0;i<vertices.Length;i++) 
				{
					Vector3 worldVert = Vector3.Scale(vertices[i],transform.localScale);
					Vector3 thisPosition = meshes[m].transform.position + meshes[m].transform.rotation*worldVert;
					Vector3 localVert = thisPosition - originPos;
					Vector3 dirToCenter = (transform.position - thisPosition);
					dirToCenter.y = 0;
					if (localVert.sqrMagnitude < sqrDestRange){ 
					
						// With destroyRange 0.7 (squared 0.49), a vertex 0.35 away gives 0.25, so
						// force 0.5 moves it 0.5*0.75*0.6 = 0.225.
						float sqrMagnitude = Mathf.Clamp01(localVert.sqrMagnitude / sqrDestRange);
						float dmgScale = (force)* (1-sqrMagnitude)*maxDamage;
						
						Vector3 vel = (Vector3.Slerp(localVert,dirToCenter,dirManipulator)).normalized*dmgScale;
						vertices[i] += Quaternion.Inverse(transform.rotation)*vel;
						}
			}
			meshes[m].mesh.vertices = vertices;
			meshes[m].mesh.RecalculateBounds();
		}
	}	
}
