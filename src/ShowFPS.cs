using UnityEngine;

/// <summary>
/// Counts frames; FPS gives the frames per second over the last whole second.
/// </summary>
public class ShowFPS : MonoBehaviour
{
    public static ShowFPS instance;
    float timer;
    int frames;
    float fps;

    void Awake()
    {
        instance = this;
    }

    void Update()
    {
        frames++;
        timer += Time.deltaTime;
        if (timer >= 1)
        {
            fps = frames / timer;
            frames = 0;
            timer = 0;
        }
    }

    public float FPS()
    {
        return fps;
    }
}
