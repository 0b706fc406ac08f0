/*
 * Signals with zero to four typed arguments. Each keeps a persistent Listener event and a
 * OnceListener event. Dispatch calls the persistent listeners, then the one-shot ones, replaces
 * OnceListener with an empty delegate and forwards the arguments as an object array to
 * BaseSignal's own Dispatch. GetTypes lists the argument types in parameter order.
 */
using System;
using System.Collections.Generic;
using strange.extensions.signal.api;

namespace strange.extensions.signal.impl {
	public class Signal : BaseSignal{
		//Events

		public event Action Listener = delegate{};			//A simple listener
		/// <summary>
		/// Both events start as empty delegates, so Dispatch can invoke them with no subscribers
		/// and no null check.
		/// </summary>
		public event Action OnceListener = delegate{};		//A one-shot listener. When dispatched, it is removed.
        /// <summary>
        /// Adding the same callback twice makes it run twice per dispatch.
        /// </summary>
        public void AddListener(Action callback)
        {
            this.Listener += callback;
        }
        /// <summary>
        /// One-shot callbacks cannot be removed before they fire; RemoveListener only touches the
        /// persistent event.
        /// </summary>
        public void AddOnce(Action callback)
        {
            this.OnceListener += callback;
        }

        /// <summary>
        /// Removes one registration of the callback; removing a callback that was never added
        /// leaves the event unchanged.
        /// </summary>
        public void RemoveListener(Action callback)
        {
            this.Listener -= callback;
        }

        public override List<Type> GetTypes()
		{
			return new List<Type>();
		}

		//Dispatch. Most calling functions will dispatch functions this way.
		//Only the event listener functions are called in dispatch, which
		//then propogates the call into the BaseSignal dispatcher.
		public void Dispatch()
		{
			// If any listener throws, the rest of Dispatch does not run, so one-shot listeners
			// stay registered and BaseSignal is not reached.
			Listener();
			OnceListener();
			// Callbacks added with AddOnce while the one-shot listeners are running are dropped
			// here without being called. Those added by a persistent listener run in this same
			// dispatch.
			OnceListener = delegate {}; //Clear any one-time listeners
			// Dispatch() takes no parameters, so this null goes to BaseSignal's object-array
			// overload.
			Dispatch (null);
		}
	}

    /// <summary>
    /// For example, a Signal&lt;float&gt; dispatching 0.5f calls Listener(0.5f), then
    /// OnceListener(0.5f), then BaseSignal with new object[]{0.5f}.
    /// </summary>
    public class Signal<T> : BaseSignal {
		//Events
		public event Action<T> Listener = delegate{};	
		public event Action<T> OnceListener = delegate{};
        public void AddListener(Action<T> callback)
        {
            this.Listener += callback;
        }
        public void AddOnce(Action<T> callback)
        {
            this.OnceListener += callback;
        }

        public void RemoveListener(Action<T> callback)
        {
            this.Listener -= callback;
        }

        public override List<Type> GetTypes()
		{
			List<Type> Type1List = new List<Type>();
			Type1List.Add(typeof(T));
			return Type1List;
		}

		public void Dispatch(T type1)
		{
			Listener(type1);
			OnceListener(type1);
			OnceListener = delegate {};
			object[] Type1Object = new object[]{type1};
			
			base.Dispatch(Type1Object);
		}
	}
    /// <summary>
    /// Same order and clearing as the one-argument form. Dispatch(T, U) needs two arguments, so the
    /// one-argument Dispatch call below binds to BaseSignal's overload.
    /// </summary>
    public class Signal<T, U> : BaseSignal {
        //Events
        public event Action<T, U> Listener = delegate {};
        public event Action<T, U> OnceListener = delegate {};
        public void AddListener(Action<T, U> callback) {
            this.Listener += callback;
        }
        public void AddOnce(Action<T, U> callback) {
            this.OnceListener += callback;
        }

        public void RemoveListener(Action<T, U> callback) {
            this.Listener -= callback;
        }

        /// <summary>
        /// Signal&lt;int, string&gt; returns Int32 then String, the same order in which Dispatch
        /// packs its arguments.
        /// </summary>
        public override List<Type> GetTypes() {
            List<Type> Type1List = new List<Type>();
            Type1List.Add(typeof(T));
            Type1List.Add(typeof(U));
            return Type1List;
        }

        public void Dispatch(T type1, U type2) {
            Listener(type1, type2);
            OnceListener(type1, type2);
            OnceListener = delegate {};
            object[] Type1Object = new object[] { type1, type2 };

            Dispatch(Type1Object);
        }
    }
    public class Signal<T, U, V> : BaseSignal
    {
        //Events
        public event Action<T, U, V> Listener = delegate { };
        public event Action<T, U, V> OnceListener = delegate { };
        public void AddListener(Action<T, U, V> callback)
        {
            this.Listener += callback;
        }
        public void AddOnce(Action<T, U, V> callback)
        {
            this.OnceListener += callback;
        }

        public void RemoveListener(Action<T, U, V> callback)
        {
            this.Listener -= callback;
        }

        public override List<Type> GetTypes()
        {
            List<Type> Type1List = new List<Type>();
            Type1List.Add(typeof(T));
            Type1List.Add(typeof(U));
            Type1List.Add(typeof(V));
            return Type1List;
        }

        public void Dispatch(T type1, U type2, V type3)
        {
            Listener(type1, type2, type3);
            OnceListener(type1, type2, type3);
            OnceListener = delegate { };
            object[] Type1Object = new object[] { type1, type2, type3 };

            Dispatch(Type1Object);
        }
    }
    /// <summary>
    /// Four-argument form; Dispatch(1, 2, 3, 4) forwards object[]{1, 2, 3, 4} to BaseSignal after
    /// both events run.
    /// </summary>
    public class Signal<T, U, V, W> : BaseSignal {
        //Events
        public event Action<T, U, V, W> Listener = delegate { };
        public event Action<T, U, V, W> OnceListener = delegate { };
        public void AddListener(Action<T, U, V, W> callback) {
            this.Listener += callback;
        }
        public void AddOnce(Action<T, U, V, W> callback) {
            this.OnceListener += callback;
        }

        public void RemoveListener(Action<T, U, V, W> callback) {
            this.Listener -= callback;
        }

        public override List<Type> GetTypes() {
            List<Type> Type1List = new List<Type>();
            Type1List.Add(typeof(T));
            Type1List.Add(typeof(U));
            Type1List.Add(typeof(V));
            Type1List.Add(typeof(W));
            return Type1List;
        }

        public void Dispatch(T type1, U type2, V type3, W type4) {
            Listener(type1, type2, type3, type4);
            OnceListener(type1, type2, type3, type4);
            OnceListener = delegate { };
            object[] Type1Object = new object[] { type1, type2, type3, type4 };

            Dispatch(Type1Object);
        }
    }
}
