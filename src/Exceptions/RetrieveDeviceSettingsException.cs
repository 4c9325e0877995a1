/*
 * Defines a serializable exception type with the usual three constructors: no arguments, a
 * message, or a message and an inner exception.
 */
using System;

namespace GarriDor.Exceptions
{
	[Serializable]
	public class RetrieveDeviceSettingsException : Exception
	{
		public RetrieveDeviceSettingsException()
		{
		}

		public RetrieveDeviceSettingsException(string message) : base(message)
		{
		}

		public RetrieveDeviceSettingsException(string message, Exception innerException) : base(message, innerException)
		{
		}
	}
}
