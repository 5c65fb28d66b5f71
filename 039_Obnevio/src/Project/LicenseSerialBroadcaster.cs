using System;
using System.Collections;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Obnevio.Project
{
	/// <summary>
	/// A class used to broadcast Obnevio serial numbers over multicast.
	/// </summary>
	public class LicenseSerialBroadcaster : System.IDisposable
	{
		#region Fields
		/// <summary>
		/// Receive buffer size in bytes. "Destroy", up to 7 digits and "ident" take 19, so a
		/// Destroy message fits only while the serial is at most 21 UTF-8 bytes.
		/// </summary>
		const int MessageLength = 40;
		/// <summary>
		/// Milliseconds between announcements after the first one.
		/// </summary>
		const int SendPeriod = 60000;
		string ipAddress;
		/// <summary>
		/// -1 means unset, and Start rejects it.
		/// </summary>
		int port = -1;
		string serialInfo;
		ManualResetEventSlim stopEvent = new ManualResetEventSlim();
		#endregion

		#region Events
		/// <summary>
		/// This event is fired when a license conflict exists. Register an event into this to customize how a license conflict is
		/// handled. This event will not be fired if the product tries to broadcast out the same serial as the conflict.
		/// </summary>
		public event LicenseConflictExistsDelegate LicensingConflictEvent;

		/// <summary>
		/// This event is fired when a license broadcaster encounters an exception while broadcasting serials.
		/// </summary>
		public event ExceptionOccurredDelegate ExceptionOccurredEvent;
		#endregion

		#region Constructors
		/// <summary>
		/// Creates a new instance of the license serial broadcaster. This instance still needs an address and port set.
		/// </summary>
		/// <param name="serial">PCID serial string.</param>
		public LicenseSerialBroadcaster(string serial)
		{
			this.serialInfo = serial;
		}

		/// <summary>
		/// Creates a new instance of the license serial broadcaster.
		/// </summary>
		/// <param name="ipAddress">Multicast ip addres of the broadcaster group.</param>
		/// <param name="port">Port for the broadcaster group.</param>
		/// <param name="serial">PCID serial string.</param>
		public LicenseSerialBroadcaster(string ipAddress, int port, string serial)
		{
			this.ipAddress = ipAddress;
			this.serialInfo = serial;
			this.port = port;
		}
		#endregion

		#region Public Properties
		/// <summary>
		/// Gets or sets the multicast ip address of the broadcaster group.
		/// </summary>
		public string Address
		{
			get { return ipAddress; }
			set { ipAddress = value; }
		}

		/// <summary>
		/// Gets or sets the port of the broadcaster group.
		/// </summary>
		public int Port
		{
			get { return port; }
			set { port = value; }
		}

		/// <summary>
		/// Gets the serial being broadcasted.
		/// </summary>
		public string Serial
		{
			get { return serialInfo; }
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Starts the serial number broadcaster which allows other Obnevio products to notify when there is a conflicting license.
		/// </summary>
		/// <exception cref="System.ArgumentException">This is thrown if the port or ip address is not specified.</exception>
		public void Start()
		{
			if (string.IsNullOrEmpty(this.ipAddress) || this.port == -1)
				throw ER.NewArgumentException(ExceptionResource.ArgumentInvalid, "BroadcastAddress");
			// The broadcasting thread disposes and nulls stopEvent when it ends, so an instance
			// cannot be started again after that.
			if (stopEvent == null)
				throw ER.NewObjectDisposedException("stopEvent");
			Thread t = new Thread(new ParameterizedThreadStart(BroadcastingThread));
			t.IsBackground = true; // At program exit just kill the thread
			t.Start(this.serialInfo); 
		}
		
		/// <summary>
		/// Stops the serial number broadcaster. This method does not throw.
		/// </summary>
		public void Stop()
		{
			if (stopEvent != null)
			{
				stopEvent.Set();
			}
		}

		/// <summary>
		/// Stops the broadcaster.
		/// </summary>
		public void Dispose()
		{
			Stop();
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// The thread that broadcasts PCID serial numbers and identifies any broadcasting conflicts
		/// </summary>
		private void BroadcastingThread(object state)
		{
			string serialNumber = state.ToString();
			try
			{			
				// Create a Socket and bind it to a Multicast Address
				Socket receivingListenSocket = new Socket ( AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp );

				// Let multiple apps access the port simultaneously
				receivingListenSocket.ExclusiveAddressUse = false;

				// Prevent the sender from receiving its own multicast messages.
				receivingListenSocket.MulticastLoopback = false; // don't receive messages that I sent

				// Create a local end point that represents any IP address but the correct port number
				IPEndPoint localEndPoint = new IPEndPoint(IPAddress.Any, this.Port);

				// Bind to the local end point
				receivingListenSocket.Bind(localEndPoint);

				// Setup the multicast group we want to join
				IPAddress multicastAddress = IPAddress.Parse(this.Address );
				
				// Join the multicast goup
				receivingListenSocket.SetSocketOption ( SocketOptionLevel.IP, SocketOptionName.AddMembership,
					new MulticastOption (multicastAddress, IPAddress.Any));

				// Create a Socket and bind it to one port higher than the Group port
				Socket sendingSocket = new Socket ( AddressFamily.InterNetwork,
					SocketType.Dgram, ProtocolType.Udp );

				// Bind to one port higher
				localEndPoint.Port = this.Port + 1;
				// The sender binds Port + 1 so it does not share the listening port. Datagrams
				// still go to the group on Port, e.g. sent from 5001 to group port 5000.
				sendingSocket.Bind(localEndPoint);
				
				// Create an end point that points to the multicast group
				IPEndPoint receivingMulticastIPEndPoint = new IPEndPoint(IPAddress.Parse(this.Address), this.Port);

				// Create a serial number we use to hopefully not get a conflict, hopefully we do not get the exact
				// same serial number from two machines.
				Random random = new Random();
				// Random.Next(0, 9999999) yields 0 to 9999998, giving e.g. "4711identABC"; the
				// Destroy form is then "Destroy4711identABC".
				string uniqueIdent = string.Format("{0}ident{1}",random.Next(0,9999999),this.Serial);
				string destroyUniqueIdent = string.Format("Destroy{0}",uniqueIdent);

				//Sets last time broadcasted 
				int lastTimeBroadcasted = Environment.TickCount;
				// The first announcement comes after about 3 s.
				int duration = 3000;

				// Done setting up communications with the multicast group, set up a while loop that monitors
				// if it gets any messages from another process.
				while ( true )
				{
					//ArrayList of sockets, only the listening socket
					ArrayList checkRead = new ArrayList ();
					checkRead.Add(receivingListenSocket);

					bool hasAvailable = false;
					try 
					{ 
						// Select takes microseconds, so 3000 ms is 3,000,000. The socket counts as
						// ready whenever Select does not throw, so the receive below runs on every
						// pass and its timeout drives the periodic send.
						Socket.Select(checkRead, null, null, duration * 1000);
						hasAvailable = true;
					}
					catch { }

					// Check to see if we received anything
					if ( hasAvailable )
					{
						// Process the lfguardian ident
						byte [] buffer = new byte[MessageLength];

						// Read for TimeOut in milsec
						receivingListenSocket.ReceiveTimeout = duration;
						SocketError socketError = SocketError.Success;

						// Get a sender EndPoint
						EndPoint rempotePoint = new IPEndPoint(IPAddress.Any, 0);
						int received = 0;

						// try reading socket and check if it has a timeout
						try
						{
							received = receivingListenSocket.ReceiveFrom(buffer, 0, MessageLength,
								SocketFlags.None, ref rempotePoint);
						}
						catch (SocketException se) 
						{ 
							socketError = (SocketError)se.ErrorCode;
						}
						
						// Only log when someone send us message not TimedOut
						if ( received > 0 && socketError == SocketError.Success)
						{
							// Get the ident
							string ident = Encoding.UTF8.GetString(buffer);
							// A short message leaves the zero-filled rest of the buffer as NUL
							// characters, which are trimmed before comparing.
							ident = ident.Trim('\0');
							
							// Was it our ident? then just ignore it. That means we are still broadcasting
							if ( ident.CompareTo(uniqueIdent) == 0 ) 
							{
								// Our own announcements and Destroy messages are skipped.
								continue;
							}
							else if ( ident.CompareTo(destroyUniqueIdent) == 0 )
							{
								continue;
							}
								// [0..6] == Destroy and remaining words
							else if ( ident.IndexOf("ident") != -1 )
							{
								// Were we trying to broadcast the same serial number
								int identIndex = ident.IndexOf("ident");
								// Only the characters after "ident" are compared, over
								// serialNumber's length, so a foreign serial that starts with ours
								// also counts as a match.
								if ( string.Compare(ident, identIndex + 5,serialNumber , 0, serialNumber.Length) == 0 )
								{
									// Someone else is using our serial number
									// see if it's Destroy message or a regular ident
									if ( ident.StartsWith("Destroy") )
									{
										// A Destroy message with our serial kills the process when
										// no handler is subscribed; otherwise the sender's address
										// is passed to the handler. A plain announcement with our
										// serial is answered with our own Destroy message instead.
										if ( LicensingConflictEvent == null )
										{
											Process.GetCurrentProcess().Kill();
										}
										else
										{
											string foreignIpAddress = string.Empty;
											if ( rempotePoint != null )
											{
												foreignIpAddress = (rempotePoint as IPEndPoint).Address.ToString();
											}
											LicensingConflictEvent(this, foreignIpAddress);
										}
									}
									else
									{
										// Broadcast the unique ident out
										sendingSocket.SendTo(Encoding.UTF8.GetBytes(destroyUniqueIdent), 
											SocketFlags.None, receivingMulticastIPEndPoint);

										//time last braodcasted
										lastTimeBroadcasted = Environment.TickCount;
									}
								}
							}
						}
						//resend after user active, bump up it's frequency
						if (socketError == SocketError.TimedOut && 
							(Environment.TickCount - lastTimeBroadcasted) > duration )
						{
							//try again in 60sec
							duration = SendPeriod;
							// An announcement is sent only when the receive timed out and more
							// than duration ms have passed since the last send. The first one
							// raises duration from 3000 to 60000.
							sendingSocket.SendTo(Encoding.UTF8.GetBytes(uniqueIdent),
								SocketFlags.None, receivingMulticastIPEndPoint);
							//time last braodcasted
							lastTimeBroadcasted = Environment.TickCount;
						}
					}

					// Check to see if we have been asked to stop.
					if (stopEvent.IsSet)
					{
						// Stop is seen only between passes, after up to one Select wait and one
						// receive wait, about 120 s once duration is 60000.
						break;
					}
				} // while ( true )
			}
			catch (System.Exception ex)
			{
				// Any exception ends broadcasting, and the event is raised on this background
				// thread.
				if (ExceptionOccurredEvent != null)
				{
					ExceptionOccurredEvent(this, ex);
				}
			}
			finally
			{
				stopEvent.Dispose();
				stopEvent = null;
			}

		} // BroadcastingThread()
		#endregion
	} // public class LicenseSerialBroadcaster
} // namespace Obnevio.Project
