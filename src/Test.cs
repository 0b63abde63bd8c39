/*
 * Prints the distance to target twice, once with floats and once through Tools' fixed-point
 * vectors, so the two results can be compared.
 */
using UnityEngine;
using DG.Tweening;
public class Test : MonoBehaviour
{
    public Transform target;
    void Start()
    {
        print(Vector3.Distance(target.position, transform.position));
        print(Tools.FDDistance(Tools.ToFDVector(target.position),Tools.ToFDVector( transform.position)));

    }
}
