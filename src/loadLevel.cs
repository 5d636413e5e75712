/*
 * Waits five seconds after starting, then loads the scene at build index 1.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class loadLevel : MonoBehaviour
{
 	public IEnumerator Start()  
 	{
     yield return new WaitForSeconds(5); 
    Application.LoadLevel(1); 
 	}
	
public void Update () {
}
}
