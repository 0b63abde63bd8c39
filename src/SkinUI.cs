/*
 * Fills one skin tile. The overload with prices shows both price labels, uses the third background
 * sprite and hooks the tile's button to open the buy panel with the stored id and prices. The
 * id-only overload hides the price labels and adds no click handler.
 */
using UnityEngine;
using UnityEngine.UI;
public class SkinUI : MonoBehaviour
{
    public Image childImage;
    public Text goldText;
    public Text purpleCoinText;
    private string id;
    private int gold;
    private int purpleCoin;
    public Sprite[] skinBackgroundSprite;
    Image currentImage;
    public void UpdateStyle(string id, int gold, int purpleCoin)
    {
        this.id = id;
        this.gold = gold;
        this.purpleCoin = purpleCoin;
        currentImage = transform.GetComponent<Image>();
        childImage.sprite = MappingTable.skinIdMapping[id].sprite;

        goldText.gameObject.SetActive(true);
        purpleCoinText.gameObject.SetActive(true);

        // skinBackgroundSprite needs at least three entries, because index 2 is read here.
        currentImage.sprite = skinBackgroundSprite[2];
        goldText.text = gold.ToString();
        purpleCoinText.text = purpleCoin.ToString();
        // Each call adds another listener, so a tile set up twice opens the buy panel once per
        // call on a single click.
        transform.GetComponent<Button>().onClick.AddListener(ClickJumpToBuy);
    }

    public void UpdateStyle(string id)
    {
        this.id = id;
        currentImage = transform.GetComponent<Image>();


        goldText.gameObject.SetActive(false);
        purpleCoinText.gameObject.SetActive(false);

        childImage.sprite = MappingTable.skinIdMapping[id].sprite;
    }

    void ClickJumpToBuy()
    {
        AudioClipManager.Play(AudioClipManager.Instance.clickClip);

        BuySkinUI.instance.UIShow(id, gold, purpleCoin);
    }
}
