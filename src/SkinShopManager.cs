/*
 * Keeps a static reference to the shop component and, on Start, empties the skin grid before
 * calling OnInstance on the buy panel.
 */
using UnityEngine;
using UnityEngine.UI;
using KBEngine;
public class SkinShopManager : MonoBehaviour
{
    public static SkinShopManager instance;
    [HideInInspector]
    public SkinUI currentSkin;
    public GameObject skinPrefab;
    public RectTransform gridLayoutGroup;
    public BuySkinUI buySkinUI;
    bool isGetUserInventory;
    private string CatalogVersion = "SkinShop";
    private void Start()
    {
        instance = this;
        GetUserInventory();
        buySkinUI.OnInstance();
    }


    private void OnEnable()
    {
    }

    public void GetUserInventory()
    {
        // Destroy is deferred to the end of the frame, so childCount stays the same while the loop
        // walks every index and each child is removed.
        for (int i = 0; i < gridLayoutGroup.childCount; i++)
        {
            Destroy(gridLayoutGroup.GetChild(i).gameObject);
        }
    }

}
