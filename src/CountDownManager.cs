/*
 * Shows the time since the object was last enabled as MM:SS, restarting from zero on each
 * OnEnable; for example 75.4 seconds gives minute 1 and second 15, so it shows 01:15.
 */
using UnityEngine;
using UnityEngine.UI;

public class CountDownManager : MonoBehaviour
{
    public Text text;
    private float Timer;
    int minute ;
    int second ;
    float limit = 10;
    void OnEnable(){
        Timer = 0;
        limit = 10;
    }
    void Update()
    {
        Timer += Time.deltaTime;
        minute = (int)Timer /60;
        second = (int)Timer - minute * 60;
        text.text = string.Format("{0:D2}:{1:D2}",minute ,second);

        if (second > limit)
        {
            limit += Timer;
        }
    }
}
