/*
 * Holds a tutorial GameObject reference set in the Inspector; Start is empty.
 */
using UnityEngine;

public class TutorialPanel : MonoBehaviour {
    public GameObject tutorial;
    void Start () {
		
	}
	
}
