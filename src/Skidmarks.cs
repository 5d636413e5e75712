using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class markSection
{
	public Vector3 pos;
	public Vector3 normal;
	public float intensity;
	public int lastIndex;
}

[System.Serializable]
public class Skidmarks : MonoBehaviour
{
	public int maxMarks = 256;
	public float markWidth = 0.3f;
	private markSection[] skidmarks;
	private int numMarks = 0;
	private Mesh marksMesh;
	public void Start () {
		skidmarks = new markSection[maxMarks];
		marksMesh = (GetComponent(typeof(MeshFilter)) as MeshFilter).mesh;
	}
	// Returns the new section's index; it chains to lastIndex, and -1 starts a new mark.
	public int AddSkidMark (Vector3 pos, Vector3 normal, float intensity, int lastIndex) {
		markSection curr = new markSection();
		curr.pos = pos;
		curr.normal = normal;
		curr.intensity = intensity;
		curr.lastIndex = lastIndex;
		// A ring: once maxMarks are laid, the oldest section is overwritten.
		int index = numMarks % maxMarks;
		skidmarks[index] = curr;
		numMarks++;
		UpdateMesh();
		return index;
	}
	// One quad, markWidth across, from each chained section back to the section it chains to.
	private void UpdateMesh () {
		List<Vector3> vertices = new List<Vector3>();
		List<int> triangles = new List<int>();
		foreach (markSection curr in skidmarks) {
			if (curr == null || curr.lastIndex == -1) continue;
			Vector3 last = skidmarks[curr.lastIndex].pos;
			Vector3 side = Vector3.Cross(curr.pos - last, curr.normal).normalized*(markWidth/2);
			int v = vertices.Count;
			vertices.Add(last - side);
			vertices.Add(last + side);
			vertices.Add(curr.pos - side);
			vertices.Add(curr.pos + side);
			triangles.AddRange(new int[] {v, v+2, v+1, v+1, v+2, v+3});
		}
		marksMesh.vertices = vertices.ToArray();
		marksMesh.triangles = triangles.ToArray();
	}
}
