/*
 * Thrown by Reader.readFromStream when a stream holds no document-level packet.
 */
using System;

namespace BaXterX
{
	public class NonBarberaDocumentException : Exception
	{
		public NonBarberaDocumentException (string message) : base(message)
		{
		}
	}
}
