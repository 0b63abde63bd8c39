// Stand-in for the KBEngine client plugin's Event: named in-events (game to plugin) and
// out-events (plugin to game), queued when fired and handled by KBEMain.Update.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace KBEngine
{
    public static class Event
    {
        class Listener
        {
            public string name;
            public object obj;
            public string method;
        }

        static List<Listener> ins = new List<Listener>();
        static List<Listener> outs = new List<Listener>();
        static Queue<KeyValuePair<string, object[]>> inQueue = new Queue<KeyValuePair<string, object[]>>();
        static Queue<KeyValuePair<string, object[]>> outQueue = new Queue<KeyValuePair<string, object[]>>();

        public static void registerIn(string name, object obj, string method)
        {
            ins.Add(new Listener { name = name, obj = obj, method = method });
        }

        /// <summary>
        /// The KBEngine plugin looks up a public method when a handler registers and logs an error
        /// then if there is none. This stub only stores the name, so a missing method shows up only
        /// when the event fires, and non-public methods are found as well.
        /// </summary>
        public static void registerOut(string name, object obj, string method)
        {
            outs.Add(new Listener { name = name, obj = obj, method = method });
        }

        public static void deregisterIn(object obj)
        {
            ins.RemoveAll(l => l.obj == obj);
        }

        public static void deregisterOut(object obj)
        {
            outs.RemoveAll(l => l.obj == obj);
        }

        public static void fireIn(string name, params object[] args)
        {
            inQueue.Enqueue(new KeyValuePair<string, object[]>(name, args ?? new object[0]));
        }

        public static void fireOut(string name, params object[] args)
        {
            outQueue.Enqueue(new KeyValuePair<string, object[]>(name, args ?? new object[0]));
        }

        // Handles everything queued, including what the handlers fire meanwhile.
        internal static void processIn()
        {
            process(inQueue, ins);
        }

        internal static void processOut()
        {
            process(outQueue, outs);
        }

        static void process(Queue<KeyValuePair<string, object[]>> queue, List<Listener> listeners)
        {
            while (queue.Count > 0)
            {
                KeyValuePair<string, object[]> e = queue.Dequeue();
                Listener[] heard = listeners.FindAll(l => l.name == e.Key).ToArray();
                foreach (Listener l in heard)
                    invoke(l.obj, l.method, e.Value);
                // An out-event nobody listens to is printed, so its values can still be seen.
                if (heard.Length == 0 && queue == outQueue)
                    UnityEngine.Debug.Log("KBEngine: " + e.Key + "(" + string.Join(", ", e.Value) + ")");
            }
        }

        // Calls obj's method (public or not, own or inherited) with args converted to its
        // parameter types; an exception is printed.
        internal static void invoke(object obj, string method, object[] args)
        {
            MethodInfo m = null;
            for (Type t = obj.GetType(); t != null && m == null; t = t.BaseType)
            {
                foreach (MethodInfo c in t.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                {
                    if (c.Name == method && c.GetParameters().Length == args.Length)
                    {
                        m = c;
                        break;
                    }
                }
            }
            if (m == null)
            {
                UnityEngine.Debug.LogError("KBEngine: no method " + obj.GetType().Name + "." + method + " with " + args.Length + " arguments");
                return;
            }
            ParameterInfo[] ps = m.GetParameters();
            object[] values = new object[args.Length];
            try
            {
                for (int i = 0; i < args.Length; i++)
                {
                    Type pt = ps[i].ParameterType;
                    // The plugin passes fired values to the method unchanged. This stub converts
                    // an IConvertible value to the parameter's type, for example a byte to an int.
                    values[i] = args[i] != null && !pt.IsInstanceOfType(args[i]) && args[i] is IConvertible ? Convert.ChangeType(args[i], pt) : args[i];
                }
                m.Invoke(obj, values);
            }
            catch (TargetInvocationException e)
            {
                UnityEngine.Debug.LogError(e.InnerException);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError(e);
            }
        }
    }
}
