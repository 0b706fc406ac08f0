/*
 * Exception carrying a SignalExceptionType category with its message; the parameterless
 * constructor leaves the category at its default.
 */
using System;
using strange.extensions.signal.api;

namespace strange.extensions.signal.impl
{	
	public class SignalException : Exception
	{
		public SignalExceptionType type { get; set; }
        public SignalException()
        {

        }
        public SignalException(string message, SignalExceptionType exceptionType) : base(message) {
			type = exceptionType;
		}
	}
}
