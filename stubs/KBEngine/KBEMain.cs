// Stand-in for the KBEngine client plugin's KBEMain: the component that sets up the app and
// runs the plugin's per-frame work.
using UnityEngine;

namespace KBEngine
{
    public class KBEMain : MonoBehaviour
    {
        KBEngineApp app;

        void Start()
        {
            DontDestroyOnLoad(gameObject);
            app = new KBEngineApp();
        }

        // In-events, then the server's time and messages, then out-events.
        void Update()
        {
            Event.processIn();
            if (app != null && app == KBEngineApp.app)
                app.process(Time.deltaTime);
            Event.processOut();
        }

        void OnDestroy()
        {
            Event.deregisterIn(this);
            Event.deregisterOut(this);
            if (app != null)
                app.destroy();
            app = null;
        }
    }
}
