/*
 * Purchase popup for a single skin. UIShow shows it, fills the image from MappingTable's skin
 * lookup and the two price labels, keeps the id and prices, and subscribes to CanvasController's
 * static click event; a click on any other object then hides the popup and unsubscribes it.
 */
using UnityEngine;
using UnityEngine.UI;
using KBEngine;

public class BuySkinUI : MonoBehaviour
{
    public static BuySkinUI instance;
    public Image childImage;
    public Text goldText;
    public Text purpleCoinText;
    public Button goldBtn;
    public Button purpleBtn;
    string id;
    int gold;
    int purpleCoin;
    /// <summary>
    /// Must run before the buttons are used: it sets the static instance and binds the gold and
    /// purple buttons to currency codes GC and PC.
    /// </summary>
    public void OnInstance(){
        instance = this;
        goldBtn.onClick.AddListener(delegate(){
            BuySkin("GC");
        });
        purpleBtn.onClick.AddListener(delegate(){
            BuySkin("PC");
        });
    }

    public void UIShow(string id,int gold,int purpleCoin){
        gameObject.SetActive(true);
        CanvasController.eventPanel += OnEventPanel;
        childImage.sprite = MappingTable.skinIdMapping[id].sprite;
        goldText.text = gold.ToString();
        purpleCoinText.text = purpleCoin.ToString();
        this.id = id;
        this.gold = gold;
        this.purpleCoin = purpleCoin;
    }

    public void BuySkin(string currency){
    }

    void OnEventPanel(GameObject panel){
        if(panel != gameObject && panel != childImage.gameObject){
            gameObject.SetActive(false);
            CanvasController.eventPanel -= OnEventPanel;
        }
    }
}
