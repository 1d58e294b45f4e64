/*
 * Holds the values reported when a server response completes: the virtual file's name and
 * timestamp, user data, the destination, originator and creator identifiers, and a numeric reason
 * code with its text. Each value is set internally and is read-only to handlers.
 */
namespace nsoftware.SynoVel {
	using System;

	///<summary>
	///   Event arguments for Oftpclient.OnEndResponse.
	///</summary>
	///<remarks>
	///   This event is fired when a response from the server is complete.
	///</remarks>
	public class OftpclientEndResponseEventArgs:EventArgs {
		internal string _VirtualFileName = null;
		public string VirtualFileName {
			get { return _VirtualFileName; }
		}
		
		internal string _DateTimeStamp = null;
		public string DateTimeStamp {
			get { return _DateTimeStamp; }
		}
		
		internal string _UserData = null;
		public string UserData {
			get { return _UserData; }
		}
		
		internal string _Destination = null;
		public string Destination {
			get { return _Destination; }
		}
		
		internal string _Originator = null;
		public string Originator {
			get { return _Originator; }
		}
		
		internal string _Creator = null;
		public string Creator {
			get { return _Creator; }
		}
		
		/// <summary>
		/// An unset reason code reads as 0, and each unset string reads as null.
		/// </summary>
		internal int _ReasonCode = 0;
		public int ReasonCode {
			get { return _ReasonCode; }
		}
		
		internal string _ReasonText = null;
		public string ReasonText {
			get { return _ReasonText; }
		}
		
	}
}
