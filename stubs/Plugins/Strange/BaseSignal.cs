// Plain stand-in for StrangeIoC's BaseSignal: the base the game's Signal classes
// (src/strange/extensions/signal/impl/Signal.cs) derive from. It keeps object[] listeners and
// runs them from Dispatch(object[]), which each typed Dispatch forwards to.
using System;
using System.Collections.Generic;

namespace strange.extensions.signal.impl
{
    public class BaseSignal
    {
        public event Action<object[]> BaseListener = delegate { };
        public event Action<object[]> OnceBaseListener = delegate { };

        /// <summary>
        /// Runs the persistent listeners, then the one-shot ones, then clears the one-shot list.
        /// A parameterless signal passes null.
        /// </summary>
        public void Dispatch(object[] args)
        {
            BaseListener(args);
            OnceBaseListener(args);
            OnceBaseListener = delegate { };
        }

        public virtual List<Type> GetTypes()
        {
            return new List<Type>();
        }
    }
}
