// Plain stand-in for StrangeIoC's namespace strange.extensions.signal.api: the interface BaseSignal
// implements and the exception kind the game's SignalException carries.
using System;
using System.Collections.Generic;

namespace strange.extensions.signal.api
{
    public interface IBaseSignal
    {
        void Dispatch(object[] args);

        List<Type> GetTypes();
    }

    /// <summary>
    /// Kinds of SignalException. Nothing in the stand-in raises one.
    /// </summary>
    public enum SignalExceptionType
    {
        /// <summary>The arguments given do not match the signal's types.</summary>
        SIGNAL_TYPE_MISMATCH
    }
}
