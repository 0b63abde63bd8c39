// Stand-in for the KBEngine client plugin's Entity: the client part of a server entity.
namespace KBEngine
{
    public class Entity
    {
        public int id;

        public virtual void __init__()
        {
        }

        // Calls the entity's base part on the server.
        public void baseCall(string method, params object[] args)
        {
            if (KBEngineApp.app != null)
                KBEngineApp.app.send(id, method, args ?? new object[0]);
        }

        // Calls the entity's cell part (the match room) on the server.
        public void cellCall(string method, params object[] args)
        {
            baseCall(method, args);
        }
    }
}
