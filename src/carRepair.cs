/*
 * Gradually returns a deformed mesh to sourceMesh. The Repair button stops this component's
 * coroutines. setMesh then records each vertex's position and normal difference, and morphing adds
 * one hundredth of each difference per pass for 100 passes. Both meshes need the same vertex
 * order, which Start only warns about.
 */
using UnityEngine;
using System.Collections;


[System.Serializable]
public class cellVar
{
	/// <summary>
	/// Vertex index plus the position and normal offsets still needed to reach sourceMesh.
	/// </summary>
	public int index;
 public Vector3 vert;
 public Vector3 norm;
}

[System.Serializable]
public class carRepair : MonoBehaviour
{
	private Mesh currentMesh;
	public Mesh sourceMesh;
	private int meshLength;
	private int progress;
	private UnityScript.Lang.Array deltaMesh = new UnityScript.Lang.Array();
	public void Start () {
		currentMesh = (GetComponent(typeof(MeshFilter)) as MeshFilter).mesh;
		meshLength = currentMesh.vertexCount;
		if (meshLength != sourceMesh.vertexCount) Debug.Log("Are you sure that your mesh filters are ready to morph?");
	}
	public IEnumerator setMesh() {
	deltaMesh.Clear();
		int lastI = 0;
		int i;
		for (i=0;i<meshLength;i++){
			if (currentMesh.vertices[i] != sourceMesh.vertices[i]){
						cellVar cell = new cellVar();
						cell.index = i;
						 cell.vert = sourceMesh.vertices[i]-currentMesh.vertices[i];
						 cell.norm = sourceMesh.normals[i]-currentMesh.normals[i];
						deltaMesh.Push(cell);
						}
				// Yields to the end of the frame about every 31 vertices, spreading the comparison
				// over frames.
				if (i>lastI+30) {				lastI = i;
				yield return new WaitForEndOfFrame();}
							}
	StartCoroutine(morphing(100)); 
	}
	
	public IEnumerator morphing(int incProgress) {
		progress = 0;
		Vector3[] tempVerts = currentMesh.vertices;
		Vector3[] tempNormals = currentMesh.normals;
		int lastI = 0;
		while (progress<incProgress)
		{	int i;
			for (i = 0; i<deltaMesh.length;i++){
						cellVar cell = deltaMesh[i] as cellVar;
						// After 100 passes each vertex has received its whole difference. A
						// restart recomputes the differences from the current state, so it still
						// ends at sourceMesh, up to rounding.
						tempVerts[cell.index] += cell.vert/100;
						tempNormals[cell.index] += cell.norm/100;
				if (i>lastI+30) {				lastI = i;
				yield return new WaitForEndOfFrame();}
						}
			currentMesh.vertices = tempVerts;
			currentMesh.normals = tempNormals;
			progress ++;
			yield return new WaitForEndOfFrame();}
	}
	public void OnGUI(){
		if (GUI.Button(new Rect(850,310,100,18),"Repair")) { StopAllCoroutines(); StartCoroutine(setMesh()); }
	}
}
