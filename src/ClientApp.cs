/*
 * Keeps retrying the base relogin after a disconnect: first after one second, then every three
 * seconds, until onReloginBaseappSuccessfully clears startRelogin.
 */
using KBEngine;
using UnityEngine;

public class ClientApp : KBEMain {
	bool startRelogin = false;
	
	public ClientApp(){
		KBEngine.Event.registerOut("onDisconnected", this, "onDisconnected");
		KBEngine.Event.registerOut("onReloginBaseappSuccessfully", this, "onReloginBaseappSuccessfully");
	}
	
	public void onDisconnected()
	{
		print("disconnect! will try to reconnect...(你已掉线，尝试重连中!)");
		startRelogin = true;
		Invoke("onReloginBaseappTimer", 1f);
	}
	
	public void onReloginBaseappTimer()
	{
		KBEngineApp.app.reloginBaseapp();
		
		if(startRelogin) {
			Invoke("onReloginBaseappTimer", 3f);
		}
	}
	
	public void onReloginBaseappSuccessfully()
	{
		print("relogin is successfully!(重连成功!)");
		startRelogin = false;
	}
}
