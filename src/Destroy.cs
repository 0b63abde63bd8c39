/*
 * Destroys its own GameObject lifetime seconds after it wakes, two by default.
 */
using UnityEngine;
public class Destroy : MonoBehaviour
{
    public float lifetime = 2f;
    void Awake()
    {
        Destroy(this.gameObject, lifetime);
    }
}
