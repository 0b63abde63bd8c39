// Stand-in for the KBEngine client plugin's KBEngineApp: the client's connection to the game
// server (here the in-process GameServer) and the entities the server made on the client.
using System;
using System.Collections.Generic;

namespace KBEngine
{
    public class KBEngineApp
    {
        public static KBEngineApp app;
        // The network switch (the example's `network off|on`).
        public static bool networkAvailable = true;

        // The client's versions; a new server data file starts with the same.
        public const string version = "1.0.0";
        public const string scriptVersion = "1.0.0";

        public ulong entity_uuid;
        public string serverVersion = string.Empty;
        public string clientVersion = version;
        public string serverScriptVersion = string.Empty;
        public string clientScriptVersion = scriptVersion;

        class Message
        {
            public int id;
            public string cls;
            public string method;
            public object[] args;
        }

        GameServer server;
        bool connected;
        bool loggedIn;
        Entity playerEntity;
        Dictionary<int, Entity> entities = new Dictionary<int, Entity>();
        List<Message> inbox = new List<Message>();

        /// <summary>
        /// These texts are fixed in the stub, while the KBEngine plugin gets its error descriptions
        /// from the server.
        /// </summary>
        static Dictionary<ushort, string> errors = new Dictionary<ushort, string>
        {
            { 0, "成功" },
            { 1, "无法连接服务器" },
            { 23, "账号不存在" },
            { 24, "密码错误" },
            { 25, "账号已存在" },
        };

        /// <summary>
        /// The KBEngine plugin's KBEngineApp is built from a KBEngineArgs and reaches the server
        /// over the network; this stub takes no arguments and drives an in-process GameServer
        /// instead.
        /// </summary>
        public KBEngineApp()
        {
            if (app != null)
                app.destroy();
            app = this;
            server = GameServer.instance = new GameServer(UnityEngine.Application.persistentDataPath);
            Event.registerIn("login", this, "login");
            Event.registerIn("createAccount", this, "createAccount");
        }

        public Entity player()
        {
            return playerEntity;
        }

        public string serverErr(ushort code)
        {
            string text;
            return errors.TryGetValue(code, out text) ? text : "未知错误(" + code + ")";
        }

        void login(string name, string password, byte[] datas)
        {
            if (!networkAvailable)
            {
                Event.fireOut("onLoginFailed", (ushort)1);
                return;
            }
            answered();
            int id;
            ushort code = server.login(this, name, password, out id);
            if (code != 0)
            {
                Event.fireOut("onLoginFailed", code);
                return;
            }
            dropEntities();
            connected = loggedIn = true;
            // The stub draws entity_uuid at random; in the KBEngine plugin it is the UUID the
            // server sends when it creates the proxy entity.
            entity_uuid = (ulong)new Random().NextInt64(1, long.MaxValue);
            create("KBEngine.Account", id);
        }

        void createAccount(string name, string password, byte[] datas)
        {
            if (!networkAvailable)
            {
                Event.fireOut("onCreateAccountResult", (ushort)1, new byte[0]);
                return;
            }
            answered();
            Event.fireOut("onCreateAccountResult", server.createAccount(name, password), new byte[0]);
        }

        void answered()
        {
            serverVersion = server.data.serverVersion;
            serverScriptVersion = server.data.serverScriptVersion;
        }

        // Comes back with the same account and avatar once the network is on.
        public void reloginBaseapp()
        {
            if (!networkAvailable || !loggedIn)
            {
                Event.fireOut("onReloginBaseappFailed", (ushort)1);
                return;
            }
            connected = true;
            Event.fireOut("onReloginBaseappSuccessfully");
        }

        // A call from a client entity to the server; lost while the connection is down.
        internal void send(int id, string method, object[] args)
        {
            if (connected && networkAvailable && server != null)
                server.call(this, id, method, args);
        }

        // The server creates an entity on the client.
        internal void receiveCreate(string cls, int id)
        {
            if (connected && networkAvailable)
                inbox.Add(new Message { id = id, cls = cls });
        }

        // The server calls a client entity's method.
        internal void receive(int id, string method, params object[] args)
        {
            if (connected && networkAvailable)
                inbox.Add(new Message { id = id, method = method, args = args });
        }

        internal void process(float deltaTime)
        {
            if (connected && !networkAvailable)
            {
                connected = false;
                inbox.Clear();
                Event.fireOut("onDisconnected");
            }
            server.tick(deltaTime);
            while (inbox.Count > 0)
            {
                Message m = inbox[0];
                inbox.RemoveAt(0);
                Entity e;
                if (m.cls != null)
                    create(m.cls, m.id);
                else if (entities.TryGetValue(m.id, out e))
                    Event.invoke(e, m.method, m.args);
            }
        }

        // Makes the game's entity class of that name (found in the loaded assemblies).
        void create(string cls, int id)
        {
            Type type = null;
            foreach (System.Reflection.Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                type = a.GetType(cls);
                if (type != null)
                    break;
            }
            if (type == null)
            {
                UnityEngine.Debug.LogError("KBEngine: no entity class " + cls);
                return;
            }
            Entity e = (Entity)Activator.CreateInstance(type);
            e.id = id;
            entities[id] = e;
            if (cls == "KBEngine.Avatar")
                playerEntity = e;
            e.__init__();
        }

        void dropEntities()
        {
            foreach (Entity e in entities.Values)
                Event.deregisterIn(e);
            entities.Clear();
            playerEntity = null;
            inbox.Clear();
        }

        // The app is replaced or its KBEMain destroyed: connection and entities go.
        internal void destroy()
        {
            dropEntities();
            Event.deregisterIn(this);
            connected = loggedIn = false;
            if (server != null)
                server.drop(this);
            server = null;
            if (app == this)
                app = null;
        }
    }
}
