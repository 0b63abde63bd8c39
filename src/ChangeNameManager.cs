/*
 * Checks a nickname typed by the player and, if it passes, fires a changeName request into
 * KBEngine; the server's reply comes back through the registered OnChangeName. Each failure is
 * shown by replacing the input's placeholder text, and the input is cleared on every confirm so
 * that the message becomes visible.
 */
using UnityEngine;
using UnityEngine.UI;
using KBEngine;
using Event = KBEngine.Event;

public class ChangeNameManager : MonoBehaviour
{
    public InputField inputField; //输入框
    public Text placeholder;

    private void Start()
    {//前端改名//服务端广播
        Event.registerOut("onChangeName",this, "OnChangeName");
    }

    public void Confirm(){
        if(inputField.text == string.Empty){
            placeholder.text = "昵称不可为空";
        }else if(inputField.text.Length > 12){
            placeholder.text = "昵称过长";
        }else if(inputField.text.Equals(AccountInfo.name)){
            placeholder.text = "与现有名称相同";
        }else if(inputField.text.Length < 3){
            placeholder.text = "名称不可少于3个字符";
        }else{
            Event.fireIn("changeName",inputField.text);
        }
        inputField.text = string.Empty;
    }

    /// <summary>
    /// State 0 stores the new name and redraws the main panel; states 1 to 3 show a reason in the
    /// placeholder; any other state changes nothing.
    /// </summary>
    public void OnChangeName(byte state,string name){              //成功
        if(state == 0){
            AccountInfo.name = name;
            MainPanelController.instance.OnEventHandler();
        }else if(state == 1){//改名机会已用完
            placeholder.text = "您已无改名机会";
        }else if(state == 2){//名称已存在
            placeholder.text = "该名称已存在";
        }else if(state == 3){//更改名称不可以'游客'开头
            placeholder.text = "更改名称不可以'游客'开头";
        }
    }

    void OnDestroy(){
        Event.deregisterOut(this);
    }
}
