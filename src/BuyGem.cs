using UnityEngine;
using UnityEngine.UI;
using KBEngine;
using Event = KBEngine.Event;

/// <summary>
/// Gem packs on the gem panel. A pack button asks the server for an Apple order, the order goes to
/// the app store, and a paid receipt goes back to the server to verify; the server credits the gems
/// through onPayCallback, which MainPanelController shows before calling ApplePayCallback.
/// </summary>
public class BuyGem : MonoBehaviour
{
    public static BuyGem instance;
    public Button[] packs;      //钻石包按钮,下标即商品id
    bool buying;

    void Awake()
    {
        instance = this;
        Event.registerOut("onOrderInfo", this, "OnOrderInfo");
        for (int i = 0; i < packs.Length; i++)
        {
            int id = i;
            packs[i].onClick.AddListener(delegate () {
                Buy(id);
            });
        }
    }

    public void Buy(int id)
    {
        // One purchase at a time, until the server has credited it or the store has declined.
        if (buying)
            return;
        buying = true;
        Event.fireIn("reqOrderInfo", (byte)0, id);      //0:苹果支付
        AudioClipManager.Play(AudioClipManager.Instance.clickClip);
    }

    public void OnOrderInfo(string orderInfo)
    {
        string receipt = AppStore.Pay(orderInfo);
        if (receipt == null)
        {
            print("支付未完成");
            buying = false;
            return;
        }
        Event.fireIn("appleOrderVerify", receipt);
    }

    public void ApplePayCallback()
    {
        buying = false;
    }

    void OnDestroy()
    {
        Event.deregisterOut(this);
    }
}
