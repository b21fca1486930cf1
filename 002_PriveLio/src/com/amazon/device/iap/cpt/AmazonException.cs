using System;
using System.Runtime.Serialization;

namespace com.amazon.device.iap.cpt
{
	/// <summary>
	/// An exception class to represent exceptions associated with this Amazon Catalog API.
	/// </summary>
	public class AmazonException : System.ApplicationException
	{
		public AmazonException()
		{
		}

		public AmazonException(string message) : base(message)
		{
		}

		public AmazonException(string message, Exception inner) : base(message,inner)
		{
		}

		protected AmazonException(SerializationInfo info,StreamingContext context) : base(info,context)
		{
		}
	}
}
