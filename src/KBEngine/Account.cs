/*
 * A client-side account entity. When the networking layer initialises it, it announces a
 * successful login with its uuid, id and itself. It then listens for reqAvatar and forwards that
 * call to the server side.
 */
namespace KBEngine
{
    public class Account : Entity
    {
        public Account() : base()
        {

        }
        public override void __init__()
        {
            Event.fireOut("onLoginSuccessfully", KBEngineApp.app.entity_uuid,id,this);
            Event.registerIn("reqAvatar", this, "reqAvatar");
        }
        public void reqAvatar()
        {
            baseCall("reqAvatar");
        }
    }
}
