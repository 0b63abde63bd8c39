/*
 * Holds a text asset set in the Inspector. Its Start and Update do nothing.
 */
using UnityEngine;
public class TextExtractor : MonoBehaviour
{
    public  TextAsset text;

void Start () 
	{
		}
	
	void Update () 
	{
		
	}
	}
