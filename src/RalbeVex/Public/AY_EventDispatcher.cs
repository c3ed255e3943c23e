/*
 * Keeps an ordered list of handlers for each event type and calls them when that type is
 * dispatched. The add, remove and has-checks for both delegate kinds go through three private
 * methods that work on one dictionary, so both kinds share each type's list and its order.
 * Dispatch wraps the type and data in one AY_Event, passes it to AY_EventHandler entries, and
 * calls AY_EmptyHandler entries with no argument. Callers reach the dispatcher through Instance,
 * which creates it on first use.
 */
using System;
using System.Collections.Generic;

namespace RalbeVex.Public
{
    /// <summary>
    /// App-wide events by type (usually a string). A handler takes the AY_Event or nothing; each
    /// handler is held once per type, and handlers run in the order they were added.
    /// </summary>
    public class AY_EventDispatcher
    {
        private static AY_EventDispatcher instance;

        /// <summary>
        /// A type's list is created on its first add and stays in the dictionary after it empties;
        /// Dispatch treats an empty list the same as a missing one.
        /// </summary>
        private Dictionary<object, List<Delegate>> listeners = new Dictionary<object, List<Delegate>>();

        public static AY_EventDispatcher Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new AY_EventDispatcher();
                }
                return instance;
            }
        }

        public void AddListener(object eventType, AY_EventHandler handler)
        {
            AddDelegate(eventType, handler);
        }

        public void AddListener(object eventType, AY_EmptyHandler handler)
        {
            AddDelegate(eventType, handler);
        }

        public void RemoveListener(object eventType, AY_EventHandler handler)
        {
            RemoveDelegate(eventType, handler);
        }

        public void RemoveListener(object eventType, AY_EmptyHandler handler)
        {
            RemoveDelegate(eventType, handler);
        }

        /// <summary>
        /// Removes every handler, of any type, whose target is obj.
        /// </summary>
        public void RemoveListenerOfObject(object obj)
        {
            foreach (List<Delegate> list in listeners.Values)
            {
                // Target is the object a delegate's instance method is bound to. Delegates to
                // static methods have a null Target, so passing null removes all of them.
                list.RemoveAll(d => d.Target == obj);
            }
        }

        public bool HasListener(object eventType, AY_EventHandler handler)
        {
            return HasDelegate(eventType, handler);
        }

        public bool HasListener(object eventType, AY_EmptyHandler handler)
        {
            return HasDelegate(eventType, handler);
        }

        /// <summary>
        /// True adds and false removes, so a caller can mirror an on/off flag with a single call.
        /// </summary>
        public void UpdateListener(bool toAdd, object eventType, AY_EventHandler handler)
        {
            if (toAdd)
                AddListener(eventType, handler);
            else
                RemoveListener(eventType, handler);
        }

        public void UpdateListener(bool toAdd, object eventType, AY_EmptyHandler handler)
        {
            if (toAdd)
                AddListener(eventType, handler);
            else
                RemoveListener(eventType, handler);
        }

        public void Dispatch(object eventType)
        {
            Dispatch(eventType, null);
        }

        /// <summary>
        /// Calls the handlers of eventType with one AY_Event. The list is copied first, so a handler
        /// may add or remove handlers while it runs.
        /// </summary>
        public void Dispatch(object eventType, object data)
        {
            List<Delegate> list;
            // An event type with no list, or with an emptied list, returns before any AY_Event is
            // built.
            if (!listeners.TryGetValue(eventType, out list) || list.Count == 0)
            {
                return;
            }
            AY_Event evt = new AY_Event(eventType, data);
            // The handlers run from a snapshot. A handler removed during dispatch still runs this
            // round if it comes later in the list, and a handler added during dispatch first runs
            // on the next dispatch.
            foreach (Delegate d in list.ToArray())
            {
                // Any entry that is not an AY_EventHandler is cast to AY_EmptyHandler; the public
                // add methods accept only these two kinds.
                if (d is AY_EventHandler)
                {
                    ((AY_EventHandler)d)(evt);
                }
                else
                {
                    ((AY_EmptyHandler)d)();
                }
            }
        }

        private void AddDelegate(object eventType, Delegate handler)
        {
            // Null handlers are ignored, so Dispatch never calls a null delegate.
            if (handler == null)
            {
                return;
            }
            List<Delegate> list;
            if (!listeners.TryGetValue(eventType, out list))
            {
                list = new List<Delegate>();
                listeners[eventType] = list;
            }
            // Delegates compare equal when they have the same method and target. Adding one twice
            // keeps a single entry at the position of the first add.
            if (!list.Contains(handler))
            {
                list.Add(handler);
            }
        }

        private void RemoveDelegate(object eventType, Delegate handler)
        {
            List<Delegate> list;
            if (listeners.TryGetValue(eventType, out list))
            {
                // Removes the matching entry; a handler or type that isn't registered is a no-op.
                list.Remove(handler);
            }
        }

        private bool HasDelegate(object eventType, Delegate handler)
        {
            List<Delegate> list;
            return listeners.TryGetValue(eventType, out list) && list.Contains(handler);
        }
    }
}
