/*
 * Exception type that only passes a message and an optional inner exception to Exception, with no
 * fields of its own.
 */
using System;

namespace GarriDor.Exceptions
{
	[Serializable]
	public class StaticThresholdToHighException : Exception
	{
		public StaticThresholdToHighException ()
		{
		}

		public StaticThresholdToHighException (string message) : base (message)
		{
		}

		public StaticThresholdToHighException (string message, Exception innerException) : base (message, innerException)
		{
		}
	}
}
