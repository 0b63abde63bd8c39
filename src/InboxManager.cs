/*
 * Holds the inbox item template, its grid parent and a prompt object, and runs its title-reading
 * step once in Awake.
 */
using UnityEngine;

public class InboxManager : MonoBehaviour
{
    public GameObject news;
    public Transform gridLayoutGroup;
    public GameObject prompt;
    // Use this for initialization
    void Awake()
    {
        ReadTitleNews();
    }
    void Update()
    {

    }
    void ReadTitleNews()
    {
    }
}
