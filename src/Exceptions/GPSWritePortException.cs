/*
 * Exception type with the three standard constructors. UbloxGPSReceiver catches it around port
 * writes and logs it.
 */
using System;

namespace GarriDor.Exceptions
{
	[Serializable]
	public class GPSWritePortException : Exception
	{
		public GPSWritePortException ()
		{
		}

		public GPSWritePortException (string message) : base (message)
		{
		}

		public GPSWritePortException (string message, Exception innerException) : base (message, innerException)
		{
		}
	}
}
