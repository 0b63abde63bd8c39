/*
 * Formation screen with a scrollable hero grid and a row of formation slots. Start draws each slot
 * from AccountInfo.legion, requests the hero list and hides itself; OnHeros paints owned heroes
 * first, then unowned ones. Each touch is classified on its first drag: mostly horizontal movement
 * goes to the ScrollRect, otherwise a copy of an owned hero follows the pointer and, if it is
 * dropped on a Legion-layer slot, writes that hero's id into AccountInfo.legion. A tap with no
 * drag opens HeroInfo, and a changed formation is sent when the screen is disabled.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using KBEngine;
using Event = KBEngine.Event;
/// <summary>
/// Two sprites per hero, indexed by hero id in heroImage: have for owned or placed heroes, noHave
/// for unowned ones in the grid.
/// </summary>
[System.Serializable]
public class HeroImage {
    public Sprite have;     //有英雄
    public Sprite noHave;   //没英雄
}

public class Legion : MonoBehaviour , IPointerClickHandler , IPointerDownHandler , IPointerUpHandler , IDragHandler{
    public HeroImage[] heroImage;       //英雄图片
    public Image[] combination;         //一号位,二号位,三号位,四号位,五号位,大后方,小后方,  7个数组
    public Image[] heros;          //阵容队列
    public Image[] heros_background;    //阵容队列背景
    public GameObject heroInfo;         //英雄详情界面,点击阵容队形传给他英雄数据
    private ScrollRect scrollRect;      //滑轮组件
    private Transform dragTran;         //当前拖拽对象
    private bool firstDrag = true;      //第一次拖拽
    public DragType dragType;
    private Vector2 beginPosition;
    private bool isUpdate;
    private bool isClick = true;

    void Awake(){
        Event.registerOut("onHeros",this,"OnHeros");
        scrollRect = GetComponentInChildren<ScrollRect>();
    }
    void Start(){
        for(int i = 0;i < combination.Length;i++){          //读取英雄阵容
            // Slot i reads key "n" + i, and the stored id indexes heroImage, so every slot needs a
            // key and a valid id.
            combination[i].sprite = heroImage[(int)AccountInfo.legion["n" + i]].have;
        }
        Event.fireIn("reqHeros");                           //请求英雄
        // Hidden until PowerLegion toggles it on; this triggers OnDisable, but isUpdate is still
        // false, so nothing is sent.
        gameObject.SetActive(false);
    }

    public void OnHeros(List<object> haveHeros,List<object> noHaveHeros){           //有无英雄 //响应服务器英雄

        AccountInfo.heros = haveHeros;                                              //拥有英雄列表
        for (int x = 0; x < haveHeros.Count; x++)                                   //当前拥有
        {
            // heros must hold at least owned plus unowned images; the Drag layer is what makes an
            // image draggable and marks it as owned for HeroInit.
            heros[x].sprite = heroImage[(int)haveHeros[x]].have;                    //拥有图片
            heros[x].gameObject.layer = LayerMask.NameToLayer("Drag");              //可拖拽
        }
        int n = haveHeros.Count;                                                    //所有英雄队列
        for (int x = 0; x < noHaveHeros.Count; x++)                                 //生成未拥有
        {
            heros[x + n].sprite = heroImage[(int)noHaveHeros[x]].noHave;            //未拥有图片
        }
    }

    public void OnDrag(PointerEventData eventData)                                  //拖拽事件
    {
        isClick = false;
        if (dragType == DragType.Horizontal) {                                      //横向拖拽
            scrollRect.OnDrag(eventData);
        } else if (dragType == DragType.None) {                                     //钩子
            // Decided once per touch: horizontal only if x movement exceeds 2.8 times y movement,
            // e.g. 30 px right and 10 px down gives 30 > 28, so the grid scrolls, while 20 right
            // and 10 down is treated as vertical.
            if (Mathf.Abs(eventData.position.x - beginPosition.x) > Mathf.Abs(eventData.position.y - beginPosition.y) * 2.8f) {
                dragType = DragType.Horizontal;
                scrollRect.enabled = true;
                scrollRect.OnBeginDrag(eventData);
            } else {
                dragType = DragType.Vertical;                                       //纵向拖拽
                if (firstDrag)                                                      //只进入一次,该物体
                {
                    if (eventData.pointerCurrentRaycast.gameObject.layer == LayerMask.NameToLayer("Drag"))   //如果是可拖拽对象
                    {
                        firstDrag = false;
                        // The copy is parented to this object and stops catching raycasts, so the
                        // raycast on release hits the slot underneath rather than the copy.
                        dragTran = Instantiate(eventData.pointerCurrentRaycast.gameObject, transform).transform;
                        dragTran.GetComponent<Image>().raycastTarget = false; //取消射线碰撞检测         
                    }
                }
                if (dragTran) { dragTran.position = eventData.position; }           //将拖动对象设置为当前鼠标位置
            }
        } else {                                                      //纵向拖拽
            dragType = DragType.Vertical;                                       //纵向拖拽
            if (firstDrag)                                                      //只进入一次,该物体
            {
                if (eventData.pointerCurrentRaycast.gameObject.layer == LayerMask.NameToLayer("Drag"))   //如果是可拖拽对象
                {
                    firstDrag = false;
                    dragTran = Instantiate(eventData.pointerCurrentRaycast.gameObject, transform).transform;
                    dragTran.GetComponent<Image>().raycastTarget = false; //取消射线碰撞检测         
                }
            }
            if (dragTran) { dragTran.position = eventData.position; }           //将拖动对象设置为当前鼠标位置
        }
    }
    public void OnPointerClick(PointerEventData eventData)                          //单击事件,判断是否单击
    {
        // Any OnDrag clears isClick, so a tap opens details only when no drag came before it; it
        // is set back to true after every click.
        if (isClick) {
            if (eventData.pointerCurrentRaycast.gameObject.tag == "Hero")          //只要碰中tag为Hero
            {
                // The hero id is the fourth underscore-separated part of the sprite name, e.g. a
                // sprite named a_b_c_5 gives id 5; a name with fewer parts throws.
                int n = int.Parse(eventData.pointerCurrentRaycast.gameObject.GetComponent<Image>().sprite.name.Split('_')[3]);    //点中英雄Id
                heroInfo.SetActive(true);                                               //开启英雄详情
                heroInfo.GetComponent<HeroInfo>().HeroInit(n, eventData.pointerCurrentRaycast.gameObject.layer == LayerMask.NameToLayer("Drag"), heroImage[n].have);
            }
        }
        isClick = true;
    }
    public void OnPointerDown(PointerEventData eventData)
    {
        dragType = DragType.None;
        beginPosition = eventData.position;
    }
    public void OnPointerUp(PointerEventData eventData) //拖拽事件,通过碰撞检测修改英雄状态
    {
        if (dragType == DragType.Horizontal) {
            scrollRect.OnEndDrag(eventData);
            scrollRect.enabled = false;
        } else {
            firstDrag = true;
            if (dragTran != null)
            {
                if (eventData.pointerCurrentRaycast.gameObject != null && eventData.pointerCurrentRaycast.gameObject.layer == LayerMask.NameToLayer("Legion"))    //如果松手位置Layer为Legion
                {
                    GameObject legion = eventData.pointerCurrentRaycast.gameObject;                          //抬起的碰撞物体
                    // The slot object's name is the formation key, so slot names must match the
                    // "n" + i keys read in Start.
                    AccountInfo.legion[legion.name] = int.Parse(dragTran.GetComponent<Image>().sprite.name.Split('_')[3]);                 //当前阵容Id修改
                    legion.GetComponent<Image>().sprite = dragTran.GetComponent<Image>().sprite;             //赋值图片
                    isUpdate = true;                                                                        //阵容发生改变
                }
                Destroy(dragTran.gameObject);                                                               //销毁该移动对象
                dragTran = null;
            }
        }
    }
    void OnDisable()
    {
        // Sends the formation only if a drop changed it, at most once each time the screen closes.
        if(isUpdate){
            isUpdate = false;
            Event.fireIn("reqUpdateLegion",AccountInfo.legion);   //修改阵容,提交至服务端
        }
    }

    void OnDestroy(){
        Event.deregisterOut(this);
    }
}
