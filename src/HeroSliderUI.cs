using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A hero's health bar: green for the local side, red for the other. It stays over its hero on
/// screen and goes when the hero does.
/// </summary>
public class HeroSliderUI : MonoBehaviour
{
    public Slider slider;
    public Image fill;
    HeroCommon target;

    public void InitColor(bool isLocal)
    {
        fill.color = isLocal ? Color.green : Color.red;
    }

    public void SetTarget(HeroCommon hero)
    {
        target = hero;
        HpFlashing();
    }

    public void HpFlashing()
    {
        slider.value = (float)target.hp / target.hpTotal;
    }

    void Update()
    {
        if (target == null)
        {
            Destroy(gameObject);
            return;
        }
        transform.position = Camera.main.WorldToScreenPoint(target.transform.position);
    }
}
