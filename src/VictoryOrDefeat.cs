/*
 * Shows the first number entries of childs and hides the rest. For example, number 2 with five
 * children shows indices 0 and 1.
 */
using UnityEngine;

public class VictoryOrDefeat : MonoBehaviour {
    public GameObject[] childs;
    public void UpdateStyle(int number)
    {
        for (int i = 0; i < childs.Length; i++)
        {
            childs[i].SetActive(i < number);
        }
    }
}
