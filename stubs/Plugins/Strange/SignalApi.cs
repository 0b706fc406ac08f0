// Plain stand-in for StrangeIoC's namespace strange.extensions.signal.api: the exception kind the
// game's SignalException carries.
namespace strange.extensions.signal.api
{
    /// <summary>
    /// Kinds of SignalException. Nothing in the stand-in raises one.
    /// </summary>
    public enum SignalExceptionType
    {
        /// <summary>The arguments given do not match the signal's types.</summary>
        SIGNAL_TYPE_MISMATCH
    }
}
