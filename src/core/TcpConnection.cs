/*
 * Runs one TCP connection for its owner. It takes a supplied socket or creates one, resolves host
 * names and connects on thread-pool work items, then keeps at most one asynchronous receive
 * running into a 65537-byte ring buffer. ProcessData drains that buffer into FireDataIn, cutting
 * it at CR or LF in line mode, at the eol bytes when they are set, or into chunks of maxLineLength
 * capped by readLimit. Connect, OnReceive and WaitWritable each carry the socket they were started
 * for and return when socket no longer matches, so leftovers from a closed connection are dropped.
 * Send writes under a single-sender canSend flag, and when the socket would block, a WaitWritable
 * work item restores canSend.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace nsoftware.core
{
  // TCP connection under a TCP client (ipe81g6): connects, receives into a ring buffer and hands
  // the data on in lines, up to a delimiter or in chunks, and sends.
  internal class TcpConnection : ipe81cg
  {
    /// <summary>
    /// Set by SetConnected: 0 when the caller waits for the connection, 1 when it doesn't.
    /// OnConnected and OnConnectFailed only signal, or record the error, for a waiting caller (0).
    /// </summary>
    private int connectMode;

    internal bool marked;

    /// <summary>
    /// When set, each socket from BeginConnect or AttachSocket is passed through um.a and the
    /// result is used in its place. SetSocketWrapper creates and disposes it.
    /// </summary>
    internal SocketTrace um = null;
    // Set by MustUseThreadPool.
    internal bool at = false;
    /// <summary>
    /// The live socket, null when closed. Connect, OnReceive and WaitWritable compare their token
    /// to it, so replacing or clearing it makes older callbacks return without effect.
    /// </summary>
    protected internal ipe81eg socket = null;
    /// <summary>
    /// Socket handed over by the constructor or SetSocket. BeginConnect takes it once and then
    /// clears it.
    /// </summary>
    private object pendingSocket = null;
    /// <summary>
    /// A fresh object for each SetRemoteHost lookup. ResolveRemoteHost acts only while its token
    /// still equals this, so a lookup that finishes after the setter has ended is ignored.
    /// </summary>
    private object remoteResolveToken = null;
    private IPAddress remoteAddress = null;
    private string remoteHost = "";
    private int remotePort = 0;
    private object localResolveToken = null;
    private IPAddress localAddress = null;
    private bool useIPv6 = false;
    private string localHost = "";
    private int localPort = 0;
    private bool bindReservedPort = false;
    private int receiveBufferSize = 65536;
    private int sendBufferSize = 65536;
    private bool lineMode = false;
    private bool autoProcess = true;
    /// <summary>
    /// Delimiter for ReadUntil. An empty array means there is no delimiter, and ReadChunk then
    /// hands out whatever is buffered.
    /// </summary>
    private byte[] eol = ipe81cg.la;
    private int maxLineLength = 2048;
    /// <summary>
    /// Lowers the chunk size from maxLineLength when it is above zero; zero means no cap.
    /// </summary>
    private int readLimit = 0;
    /// <summary>
    /// The CR (13) or LF (10) that ended the last line in line mode, or -1. ProcessData uses it to
    /// drop the second byte of a CR LF or LF CR pair.
    /// </summary>
    private int lastTerminator = -1;
    private bool acceptData = true;
    private bool linger = false;
    private bool noDelay = false;
    private bool keepAlive = false;
    private bool blocking = true;
    /// <summary>
    /// Ring buffer. readPos is the first byte not yet delivered, writePos is where the next receive
    /// writes, and scanPos is how far the current terminator search has got, so a search resumes
    /// there when more data arrives. readPos == writePos means the buffer is empty.
    /// </summary>
    private byte[] buffer = null;
    private int readPos = 0;
    private int scanPos = 0;
    private int writePos = 0;
    private int bytesSent = 0;
    /// <summary>
    /// True when no receive is outstanding and BeginReceive may start one. BeginReceive clears it;
    /// a completed receive or a new connection sets it.
    /// </summary>
    internal bool ag = false;
    /// <summary>
    /// Single-sender flag: Send throws "Operation would block" when it is false and clears it while
    /// sending. Connect, a finished Send or WaitWritable set it back.
    /// </summary>
    private bool canSend = false;
    /// <summary>
    /// Keeps ProcessData from running twice at once, including re-entry from code it calls.
    /// </summary>
    private bool processing = false;
    /// <summary>
    /// 0 when closed or not yet connected, 1 when connected, 2 once a receive has returned no bytes
    /// or failed. In state 2 the rest of the buffer is delivered before Close.
    /// </summary>
    private int state = 0;
    private ipe81hg receiveTarget = null;
    /// <summary>
    /// True while the data of the outstanding receive belongs to receiveTarget instead of the ring
    /// buffer.
    /// </summary>
    internal bool redirectPending = false;
    private AsyncCallback receiveCallback = null;
    private WaitCallback connectCallback = null;
    private WaitCallback resolveRemoteCallback = null;
    private WaitCallback resolveLocalCallback = null;
    private WaitCallback waitWritableCallback = null;

    private ipe81y owner = null;
    /// <summary>
    /// Error from a failed receive. Send throws it, and it is passed to FireDisconnected and then
    /// cleared.
    /// </summary>
    private ipe81dd pendingError = null;
    /// <summary>
    /// True while Send runs. Close waits for it to clear before it shuts the socket.
    /// </summary>
    private bool sending = false;

    /// <summary>
    /// The delegates are built once here and reused for every work item and receive. An accepted
    /// socket is only stored as pendingSocket; nothing happens with it until BeginConnect.
    /// </summary>
    internal TcpConnection(ipe81y ownerComponent, Socket acceptedSocket, object context) : base(context)
    {
      owner = ownerComponent;

      pendingSocket = acceptedSocket;
      // 65537 bytes, because FreeSpace always keeps one byte unused so a full buffer never looks
      // empty; the ring holds at most 65536 bytes.
      buffer = new byte[65537];
      receiveCallback = new AsyncCallback(OnReceive);
      resolveLocalCallback = new WaitCallback(ResolveLocalHost);
      resolveRemoteCallback = new WaitCallback(ResolveRemoteHost);
      connectCallback = new WaitCallback(Connect);
      waitWritableCallback = new WaitCallback(WaitWritable);
    }

    internal void SetSocket(object value)
    {
      // Disconnects first, firing FireDisconnected if a socket was open, so the new value is taken
      // by the next BeginConnect.
      SetConnected(false, false);
      socket = null;
      pendingSocket = value;
    }

    internal void AttachSocket(ipe81eg value)
    {
      if (um != null)
      {
        value = um.a(value);
      }

      socket = value;
    }

    internal object GetSocketHandle()
    {
      return socket != null ? socket.b : null;
    }

    internal ipe81eg GetSocket()
    {
      return socket;
    }

    internal void SetRemoteHost(string value)
    {
      lock (base.x)
      {
        // The host can change only while there is no socket; the port, local host and local port
        // setters follow the same rule.
        if (socket != null)
          throw new ipe81dd(101, "Cannot change the RemoteHost at this time. A connection is in progress.");

        remoteAddress = null;
        remoteHost = (value != null ? value : "");
        // An empty host leaves remoteAddress null, and BeginConnect then throws error 102.
        if (remoteHost.Length == 0)
        {
          return;
        }

        // An IP literal is parsed in place and needs no name lookup.
        if (IPAddress.TryParse(remoteHost, out remoteAddress))
        {
          return;
        }

        // The lookup runs on a thread-pool item. The loop ends once that item has set
        // remoteAddress or stored an error in owner.u. owner.d decides whether owner.dv or
        // owner.ds(100) is called on each pass.
        remoteResolveToken = new object();
        try
        {
          try
          {
            owner.bd();
            ThreadPool.QueueUserWorkItem(resolveRemoteCallback, remoteResolveToken);
            while (remoteAddress == null && owner.u == null)
            {
              if (owner.d > 0)
              {
                owner.dv();
              }
              else
              {
                owner.ds(100);
              }
            }
          }
          catch (ipe81dd)
          {
            // Without a trace wrapper (um) the error goes to the caller. With one, the loopback
            // address is used and setup goes on.
            if (um == null) throw;
            remoteAddress = IPAddress.Parse("127.0.0.1");
            owner.bd();
          }
        }
        finally
        {
          // Clearing the token makes a lookup that is still running ignore its result.
          remoteResolveToken = null;
        }
      }
    }

    internal void ResolveRemoteHost(object token)
    {
      lock (base.x)
      {
        if (token != remoteResolveToken)
          return;

        IPHostEntry hostEntry;
        try
        {
          hostEntry = Dns.Resolve(remoteHost);
          // Takes the first address, then replaces it with the first one whose family matches
          // useIPv6 (IPv6 when set, IPv4 otherwise). Example: for [IPv6, IPv4] with useIPv6 false,
          // the IPv4 address is used; with no match the first one stays. An empty list throws, and
          // the catch turns that into owner.u.
          remoteAddress = hostEntry.AddressList[0];
          for (int i = 0; i < hostEntry.AddressList.Length; i++)
          {
            if (hostEntry.AddressList[i].AddressFamily == (useIPv6 ? AddressFamily.InterNetworkV6 : AddressFamily.InterNetwork))
            {
              remoteAddress = hostEntry.AddressList[i]; break;
            }
          }
        }
        catch (Exception ex) { owner.u = new ipe81dd(ex); }

        ipe81id.a(base.x);
      }
    }

    internal void SetRemotePort(int value)
    {
      lock (base.x)
      {
        if (socket != null)
          throw new ipe81dd(100, "Cannot change the RemotePort at this time. A connection is in progress.");

        remotePort = value;
      }
    }

    internal string GetLocalHost()
    {
      lock (base.x)
      {
        // The condition means socket is set and socket.da() is not null. The socket's bound
        // address then wins over the configured host; with neither, the machine's host name is
        // returned.
        if (!(socket == null ? true : socket.da() == null))
        {
          try
          {
            return ((IPEndPoint)(object)socket.da()).Address.ToString();
          }
          catch (Exception ex) { throw new ipe81dd(ex); }
        }

        if (localHost.Length > 0)
        {
          return localHost;
        }

        return Dns.GetHostName();
      }
    }

    internal void SetUseIPv6(bool value)
    {
      useIPv6 = value;
    }

    internal bool GetUseIPv6()
    {
      return useIPv6;
    }

    internal void SetLocalHost(string value)
    {
      lock (base.x)
      {
        if (socket != null)
          throw new ipe81dd(1119, "Cannot change the LocalHost at this time. A connection is in progress.");

        localAddress = null;
        localHost = (value != null ? value : "");
        if (localHost.Length == 0)
        {
          return;
        }

        if (IPAddress.TryParse(localHost, out localAddress))
        {
          return;
        }

        // Same wait as in SetRemoteHost, but only owner.dv is called and nothing is caught, so an
        // exception from the wait reaches the caller.
        localResolveToken = new object();
        try
        {
          owner.bd();
          ThreadPool.QueueUserWorkItem(resolveLocalCallback, localResolveToken);
          while (localAddress == null && owner.u == null)
          {
            owner.dv();
          }
        }
        finally
        {
          localResolveToken = null;
        }
      }
    }

    internal void ResolveLocalHost(object token)
    {
      lock (base.x)
      {
        if (token != localResolveToken)
          return;

        IPHostEntry hostEntry;
        try
        {
          hostEntry = Dns.Resolve(localHost);
          localAddress = hostEntry.AddressList[0];
          for (int i = 0; i < hostEntry.AddressList.Length; i++)
          {
            if (hostEntry.AddressList[i].AddressFamily == (useIPv6 ? AddressFamily.InterNetworkV6 : AddressFamily.InterNetwork))
            {
              localAddress = hostEntry.AddressList[i]; break;
            }
          }
        }
        catch (Exception ex) { owner.u = new ipe81dd(ex); }
        // Cleared here as well as in the setter's finally.
        localResolveToken = null;

        ipe81id.a(base.x);
      }
    }

    internal int GetLocalPort()
    {
      lock (base.x)
      {
        if (!(socket == null ? true : socket.da() == null))
        {
          try
          {
            return ((IPEndPoint)(object)socket.da()).Port;
          }
          catch (Exception ex) { throw new ipe81dd(ex); }
        }
        // Without a socket endpoint, the configured port is returned, which may be 0.
        return localPort;
      }
    }

    internal void SetLocalPort(int value)
    {
      lock (base.x)
      {
        if (socket != null)
          throw new ipe81dd(106, "Cannot change the LocalPort at this time. A connection is in progress.");
        localPort = value;
      }
    }

    protected internal void SetMaxLineLength(int value)
    {
      lock (base.x)
      {
        maxLineLength = value;

        // Buffered data runs through ProcessData again so the new value applies to bytes already
        // received. The readLimit, eol and acceptData setters do the same.
        if (acceptData && autoProcess)
        {
          ProcessData();
        }
      }
    }

    protected internal void SetReadLimit(int value)
    {
      lock (base.x)
      {
        readLimit = value;

        if (acceptData && autoProcess)
        {
          ProcessData();
        }
      }
    }

    protected internal void SetReceiveBufferSize(int value)
    {
      lock (base.x)
      {
        // The value reaches a live socket only when socket.dj() is true and the value exceeds
        // 2048, and errors are ignored. It is stored either way, and ApplySocketOptions uses it
        // for the next socket created.
        if (socket != null && socket.dj())
        {
          try
          {
            if (value > 2048)
              socket.dc(SocketOptionLevel.Socket, SocketOptionName.ReceiveBuffer, value);
          }
          catch { }
        }

        receiveBufferSize = value;
      }
    }

    protected internal int GetReceiveBufferSize()
    {
      lock (base.x)
      {
        return receiveBufferSize;
      }
    }

    protected internal void SetSendBufferSize(int value)
    {
      lock (base.x)
      {
        if (socket != null && socket.dj())
        {
          try
          {
            if (value > 2048)
              socket.dc(SocketOptionLevel.Socket, SocketOptionName.SendBuffer, value);
          }
          catch { }
        }

        sendBufferSize = value;
      }
    }

    protected internal int GetSendBufferSize()
    {
      lock (base.x)
      {
        return sendBufferSize;
      }
    }

    internal void SetLineMode(bool value)
    {
      lock (base.x)
      {
        lineMode = value;
        // Calls SetEol with the current value only to reprocess the buffer under the new mode.
        SetEol(eol);
      }
    }

    protected internal void SetEol(byte[] value)
    {
      lock (base.x)
      {
        eol = value;

        if (acceptData && autoProcess)
        {
          ProcessData();
        }
      }
    }

    public void SetOutOfBandInline(bool value)
    {
      lock (base.x)
      {
        // Applied only to a connected socket and not stored, so it does not carry over to a later
        // connection.
        if (IsConnected())
        {
          try
          {
            socket.dc(SocketOptionLevel.Socket, SocketOptionName.OutOfBandInline, value ? 1 : 0);
          }
          catch (Exception ex)
          {
            throw new ipe81dd(202, "Could not set OutOfBand: " + ex.Message);
          }
        }
      }
    }

    internal void SetKeepAlive(bool value)
    {
      lock (base.x)
      {
        // This is the same as socket != null && socket.dj(). In that case the option is set on the
        // live socket, with errors ignored; it is also stored for ApplySocketOptions.
        if (!(socket == null ? true : !socket.dj()))
        {
          try
          {
            socket.dc(SocketOptionLevel.Socket, SocketOptionName.KeepAlive, value ? 1 : 0);
          }
          catch { }
        }

        keepAlive = value;
      }
    }

    internal void SetNoDelay(bool value)
    {
      lock (base.x)
      {
        if (!(socket == null ? true : !socket.dj()))
        {
          try
          {
            socket.dl(SocketOptionLevel.Tcp, SocketOptionName.NoDelay, (object)value);
          }
          catch { }
        }

        noDelay = value;
      }
    }

    internal bool GetNoDelay()
    {
      lock (base.x)
      {
        return noDelay;
      }
    }

    internal void SetAcceptData(bool value)
    {
      lock (base.x)
      {
        // With acceptData false, ProcessData stops before delivering, yet receives go on until
        // FreeSpace reaches 0. Turning it back on delivers what has piled up.
        acceptData = value;

        if (value && autoProcess)
        {
          ProcessData();
        }
      }
    }

    internal void SetSocketWrapper(string value)
    {
      // Only a change between empty and non-empty does anything; a non-empty value while a wrapper
      // exists keeps the old wrapper. value must not be null.
      bool wasUnset = this.um == null;
      if (wasUnset)
      {
        if (value.Length != 0)
        {
          um = new SocketTrace(value);
        }
      }
      else
      {
        if (value.Length == 0)
        {
          um.Dispose();
          um = null;
        }
      }
    }

    internal bool IsConnected()
    {
      lock (base.x)
      {
        return state == 1;
      }
    }

    internal void SetConnected(bool connect, bool wait)
    {
      if (connect)
      {
        // 0 means the caller waits below; 1 means Connect reports the outcome only through
        // FireConnected.
        connectMode = wait ? 0 : 1;
        canSend = false;

        try
        {
          BeginConnect();

          if (connectMode == 0)
          {
            while (!IsConnected())
            {
              // Close, which Connect calls on a failed bind or connect, clears socket, and that
              // ends the wait with error 1120.
              if (socket == null)
              {
                throw new ipe81dd(1120, "Connection dropped by remote host.");
              }

              owner.dv();
            }
          }
        }
        catch (ipe81dd)
        {
          // On any ipe81dd, the half-open socket is closed before the error reaches the caller.
          Close();
          throw;
        }
      }
      else
      {
        if (socket == null)
        {
          return;
        }

        // FireDisconnected gets the receive error, if there is one, and the error is then cleared.
        Close();
        FireDisconnected(pendingError);
        pendingError = null;
      }
    }

    internal void BeginConnect()
    {
      owner.u = null;
      // The ring buffer and state start fresh for every connection.
      readPos = scanPos = writePos = 0;
      state = 0;

      if (remoteAddress == null)
      {
        throw new ipe81dd(102, "The RemoteHost address is invalid.");
      }

      if (localAddress == null)
      {
        localAddress = useIPv6 ? IPAddress.IPv6Any : IPAddress.Any;
      }

      // An accepted or supplied socket is used as it is, once. Options are applied only to
      // sockets created here.
      if (pendingSocket is ipe81eg)
      {
        socket = (ipe81eg)pendingSocket;
        pendingSocket = null;
      }
      else
      {
        if (pendingSocket != null)
        {
          socket = new ipe81eg(pendingSocket);
          pendingSocket = null;
        }
        else
        {
          // A new socket takes the remote address's family, so an IPv6 remote gets an IPv6 socket.
          socket = new ipe81eg((object)new Socket(remoteAddress.AddressFamily, SocketType.Stream, ProtocolType.Tcp), true);
          ApplySocketOptions(socket, false);
        }
      }

      if (um != null)
      {
        socket = um.a(socket);
      }

      // The socket itself is the work item's token; Connect returns if it no longer matches.
      ThreadPool.QueueUserWorkItem(connectCallback, (object)socket);
    }

    internal void SetBlocking(bool value)
    {
      lock (base.x)
      {
        blocking = value;
        if (IsConnected())
        {
          socket.de(value);
        }
      }
    }

    internal bool GetBlocking()
    {
      lock (base.x)
      {
        return socket != null ? socket.dd() : blocking;
      }
    }

    internal void Connect(object target)
    {
      lock (base.x)
      {
        if (target != (object)socket)
          return;

        try
        {
          // When socket.dj() is already true, bind and connect are skipped and the socket goes
          // straight to state 1.
          if (!socket.dj())
          {
            if (localPort == 0 && bindReservedPort)
            {
              bool bound = false;

              // Tries ports upward from 512 plus ipe81o.a() modulo 300, up to 999, and stops at
              // the first that binds. Example: a remainder of 37 starts at 549 and tries at most
              // 451 ports.
              for (int port = 512 + (int)(nsoftware.core.j2cs.ipe81o.a() % 300L); !bound && port < 1000; port++)
              {
                try
                {
                  socket.c6(new IPEndPoint(localAddress, port));
                  bound = true;
                }
                catch (SocketException)
                {
                  owner.q(0);
                }
              }

              if (!bound)
              {
                Close();
                ipe81dd error = new ipe81dd(5001, "All addresses are in use at this moment.");
                OnConnectFailed(error);
                return;
              }
            }
            else
            {
              try
              {
                socket.c6(new IPEndPoint(localAddress, localPort));
              }
              catch (Exception ex)
              {
                Close();

                ipe81dd error = new ipe81dd(ex, 5001, "Could not bind to LocalPort.");
                OnConnectFailed(error);
                return;
              }
            }

            try
            {
              socket.df(new IPEndPoint(remoteAddress, remotePort));
            }
            catch (Exception ex)
            {
              Close();

              OnConnectFailed(ex is ipe81dd ? (ipe81dd)ex : new ipe81dd(ex));
              return;
            }
          }

          if (socket.dj())
          {
            state = 1;
            socket.de(blocking);
            // Setting ag lets the ProcessData call below start the first receive; canSend allows
            // the first Send.
            canSend = ag = true;

            OnConnected();

            // A FireConnected or FireReadyToSend handler may have closed or replaced the socket;
            // in that case nothing more is done for this one.
            if (target != (object)socket)
            {
              return;
            }

            ProcessData();
          }
          else
          {
            OnConnectFailed(new ipe81dd(700, "Connection failed."));
          }
        }
        catch { }
      }
    }

    /// <summary>
    /// Moves position by count around the ring. It returns the new position if at least needed
    /// bytes lie between it and writePos, otherwise -1. Example with 65537 bytes: position 65536
    /// and count 1 give 0, and with writePos 5 that leaves 5 bytes, so needed 2 returns 0.
    /// </summary>
    private int Advance(int position, int count, int needed)
    {
      int next = Wrap(position, count);
      return Wrap(writePos, -next) >= needed ? next : -1;
    }

    /// <summary>
    /// Copies count bytes starting at readPos into target. The copy is one piece when the data
    /// doesn't pass the end of the array; otherwise it copies the array's tail and then continues
    /// from index 0. count must not exceed the buffered bytes.
    /// </summary>
    internal void CopyFromBuffer(byte[] target, int count)
    {
      if (writePos > readPos)
      {
        Array.Copy(buffer, readPos, target, 0, count);
        return;
      }

      if (readPos + count <= buffer.Length)
      {
        Array.Copy(buffer, readPos, target, 0, count);
        return;
      }

      Array.Copy(buffer, readPos, target, 0, buffer.Length - readPos);
      int rest = count - (buffer.Length - readPos);
      Array.Copy(buffer, 0, target, buffer.Length - readPos, rest);
    }

    /// <summary>
    /// Wraps only once, so offset must lie within one buffer length. Example with 65537 bytes:
    /// Wrap(3, -10) gives 65530, and Wrap(writePos, -readPos) gives the number of buffered bytes.
    /// </summary>
    internal int Wrap(int position, int offset)
    {
      int result = position + offset;

      if (result < 0)
      {
        result += buffer.Length;
      }
      else if (result >= buffer.Length)
      {
        result -= buffer.Length;
      }

      return result;
    }

    /// <summary>
    /// Tries each start position from scanPos onward that still has terminator.Length bytes after
    /// it. On a match it returns the bytes from readPos up to, but not including, the terminator
    /// and leaves scanPos after it. Without a match, scanPos stays at the last position tried, so
    /// the next call resumes there. Example: "AB\r\n" from 0 with eol CR LF matches at 2, position
    /// becomes 4, size is 4 - 2 = 2, and the result is "AB".
    /// </summary>
    private byte[] ReadUntil(byte[] terminator)
    {
      int start;
      int step = 0;
      int length = terminator.Length;
      byte[] result = null;

      while ((start = Advance(scanPos, step, length)) != -1)
      {
        scanPos = start;
        int position = scanPos;
        int matched = 0;
        // A partial match only ends this start; the loop then tries the next position with step 1.
        while (matched < length && buffer[position] == terminator[matched])
        {
          position = Wrap(position, 1);
          matched++;
        }

        if (matched == length)
        {
          int size = Wrap(position, -readPos) - length;
          result = new byte[size];
          CopyFromBuffer(result, size);
          scanPos = position;
          break;
        }
        step = 1;
      }

      return result;
    }

    /// <summary>
    /// Ends a line at the first CR (13) or LF (10) from scanPos. The result excludes that byte,
    /// scanPos moves past it and lastTerminator records it. Example: readPos 0 and "OK\r\n" give
    /// size 3 - 0 - 1 = 2 and the result "OK"; the LF is left for ProcessData to skip.
    /// </summary>
    private byte[] ReadLine()
    {
      int start;
      int step = 0;
      byte[] result = null;

      while ((start = Advance(scanPos, step, 1)) != -1)
      {
        scanPos = start;

        int current = buffer[scanPos];

        if (current == 10 || current == 13)
        {
          scanPos = Wrap(scanPos, 1);
          int size = Wrap(scanPos, -readPos) - 1;
          result = new byte[size];
          CopyFromBuffer(result, size);
          lastTerminator = current;
          break;
        }
        step = 1;
      }

      return result;
    }

    /// <summary>
    /// The chunk size is maxLineLength, lowered to readLimit when that is set. A full chunk is
    /// handed out whenever that much is buffered. A shorter remainder is handed out only when eol
    /// is empty; otherwise the method returns null so the delimiter can still arrive. Example:
    /// maxLineLength 2048, readLimit 100 and 250 buffered bytes give 100 bytes.
    /// </summary>
    internal byte[] ReadChunk()
    {
      byte[] data;
      int size = maxLineLength;

      if (readLimit > 0)
      {
        size = Math.Min(readLimit, size);
      }

      if (Wrap(writePos, -readPos) >= size)
      {
        data = new byte[size];
        CopyFromBuffer(data, size);
        scanPos = Wrap(readPos, size);
        return data;
      }

      if (eol.Length != 0)
      {
        return null;
      }

      int available = Wrap(writePos, -readPos);
      data = new byte[available];
      CopyFromBuffer(data, available);
      scanPos = writePos;
      return data;
    }

    /// <summary>
    /// Loops while socket is unchanged: it tries a line in line mode, then a delimited piece, then
    /// a chunk, moves readPos to scanPos and reports each piece with FireDataIn. When nothing more
    /// can be cut, it closes if state is 2 and the buffer is drained, or starts the next receive in
    /// state 1.
    /// </summary>
    internal void ProcessData()
    {
      if (state == 0)
      {
        return;
      }

      lock (base.x)
      {
        if (processing)
        {
          return;
        }
        processing = true;
      }

      try
      {
        object current = socket;
        // When owner.lf is set, only that thread processes; any other thread calls
        // ipe81id.a(base.x) and leaves.
        if (!(owner.lf == null || Thread.CurrentThread == owner.lf))
        {
          ipe81id.a(base.x);
          return;
        }

        while (current == (object)socket)
        {
          if (lastTerminator != -1)
          {
            // With nothing after the terminator yet, lastTerminator is kept so the pairing check
            // runs when more data arrives.
            if (scanPos == writePos)
            {
              break;
            }

            // lastTerminator is 13 or 10, so the sum is 23 only for CR then LF or LF then CR. The
            // second byte is skipped so the pair ends one line and does not yield an extra empty
            // line.
            if (lastTerminator + buffer[scanPos] == 23)
            {
              readPos = scanPos = Advance(scanPos, 1, 0);
            }
            lastTerminator = -1;
          }

          if (!acceptData)
          {
            break;
          }

          byte[] data;
          if (readPos != writePos)
          {
            if (lineMode)
            {
              data = ReadLine();
              if (data != null)
              {
                readPos = scanPos;
                owner.q(data.Length);
                FireDataIn(data, true);
                continue;
              }
            }

            if (eol.Length != 0)
            {
              data = ReadUntil(eol);
              if (data != null)
              {
                readPos = scanPos;
                owner.q(data.Length);
                FireDataIn(data, true);
                continue;
              }
            }

            data = ReadChunk();
            if (data != null)
            {
              readPos = scanPos;
              owner.q(data.Length);
              FireDataIn(data, false);
              continue;
            }
          }

          // In state 2, anything left that can't be cut into a piece is dropped so the check below
          // can close.
          if (state == 2)
          {
            readPos = scanPos = writePos;
          }
          break;
        }
      }
      finally
      {
        processing = false;
      }

      if (state == 2 && readPos == writePos)
      {
        Close();
        FireDisconnected(pendingError);
        pendingError = null;
      }

      if (state == 1)
      {
        BeginReceive();
      }
    }

    /// <summary>
    /// Returns the contiguous free run starting at writePos, since one receive writes there without
    /// wrapping. One byte always stays empty so writePos never catches up with readPos. Examples
    /// with 65537 bytes: readPos 0 and writePos 0 give 65536; readPos 100 and writePos 65000 give
    /// 537; readPos 100 and writePos 40 give 59.
    /// </summary>
    internal int FreeSpace()
    {
      int free;
      if (writePos < readPos)
      {
        free = readPos - writePos - 1;
      }
      else
      {
        free = buffer.Length - writePos;
        if (readPos == 0)
        {
          free--;
        }
      }
      return free;
    }

    /// <summary>
    /// ag is handed to the target and cleared here, so this connection stops starting its
    /// own receives. The target's buffer is at least 20000 bytes.
    /// </summary>
    internal void SetReceiveTarget(ipe81hg target)
    {
      receiveTarget = target;
      // A cleared ag means a receive is outstanding, so its data goes to the target; with ag set
      // there is no pending receive to redirect.
      redirectPending = !ag;
      target.a(ag);
      ag = false;
      target.b(receiveBufferSize > 20000 ? receiveBufferSize : 20000);
    }

    internal void BeginReceive()
    {
      // At most one receive is outstanding at a time. With a full buffer none starts until
      // ProcessData frees space and calls again.
      if (!ag)
      {
        return;
      }

      int free = FreeSpace();
      if (free <= 0)
      {
        return;
      }

      ag = false;
      try
      {
        // The socket is the receive's state; OnReceive checks it.
        socket.dh(buffer, writePos, free, SocketFlags.None, receiveCallback, socket);
      }
      catch (Exception ex)
      {
        // A failed start reports the error and disconnects; errors from the disconnect are
        // ignored.
        FireError(new ipe81dd(ex));
        try
        {
          SetConnected(false, false);
        }
        catch { }
      }
    }

    internal void OnReceive(IAsyncResult result)
    {
      lock (base.x)
      {
        if (result.AsyncState != (object)socket)
        {
          return;
        }

        int received = 0;

        try
        {
          // A failed end leaves received at 0, so the branch below moves to state 2 with
          // pendingError set.
          received = socket.di(result);
        }
        catch (Exception ex)
        {
          pendingError = new ipe81dd(ex);
        }

        try
        {
          if (received > 0)
          {
            if (redirectPending)
            {
              // Cleared first: the target may end its handshake in this call and let the owner's
              // thread start the next receive, whose data must not come back to it.
              redirectPending = false;
              receiveTarget.a(buffer, writePos, received);
              receiveTarget = null;
              return;
            }

            // owner.a gets the received bytes tagged 1, as Send passes outgoing bytes tagged 0.
            // FreeSpace never reaches past the array's end, so writePos wraps only to 0: writePos
            // 65500 plus 37 bytes gives 0.
            owner.a(1, buffer, writePos, received);
            writePos = Wrap(writePos, received);
            ag = true;
          }
          else
          {
            // Zero bytes or a failed end; buffered data is still delivered before Close.
            state = 2;
          }

          // ProcessData also starts the next receive while state is 1.
          ProcessData();
        }
        catch { }
      }
    }

    /// <summary>
    /// Shuts down and closes the socket, reporting errors through FireError rather than throwing.
    /// It then clears socket and state, so every outstanding callback for that socket returns. A
    /// pending receive target takes the socket's place first, so the target is what gets closed.
    /// </summary>
    private void Close()
    {
      lock (base.x)
      {
        if (receiveTarget != null)
        {
          socket = receiveTarget;
          receiveTarget = null;
          redirectPending = false;
        }

        // Waits for a running Send to end. Send clears sending before it calls Close itself, or
        // this loop would never end.
        while (sending)
        {
          owner.ds(10);
        }

        if (socket != null)
        {
          try
          {
            socket.c7(SocketShutdown.Both);
          }
          catch (Exception ex)
          {
            FireError(new ipe81dd(ex));
          }

          try
          {
            socket.c8();
          }
          catch (Exception ex)
          {
            FireError(new ipe81dd(ex));
          }
          socket = null;
        }

        state = 0;
      }
    }

    /// <summary>
    /// Sends with OutOfBand and does nothing when not connected or given no data. It does not go
    /// through canSend or the event hooks.
    /// </summary>
    internal void SendUrgent(byte[] data)
    {
      if (data != null && data.Length > 0 && IsConnected())
      {
        try
        {
          socket.dk(data, 0, data.Length, SocketFlags.OutOfBand);
        }
        catch (Exception ex)
        {
          throw new ipe81dd(0, "Error sending TCP urgent data: " + ex.Message);
        }
      }
    }

    internal void Send(byte[] data)
    {
      // data must not be null.
      Send(data, 0, data.Length);
    }

    internal void Send(byte[] data, int offset, int count)
    {
      lock (base.x)
      {
        if (socket == null)
        {
          throw new ipe81dd(1117, "Action impossible while not connected.");
        }
      }

      Send(data, offset, count, 1);
    }

    /// <summary>
    /// Mode 1, used by the two shorter overloads, skips FireDataOut; any other mode reports each
    /// piece sent. In blocking mode it loops until all count bytes are sent. In non-blocking mode
    /// it makes one send and returns, leaving the total in bytesSent.
    /// </summary>
    internal void Send(byte[] data, int offset, int count, int mode)
    {
      lock (base.x)
      {
        if (!canSend)
        {
          throw new ipe81dd(135, "Operation would block.");
        }

        canSend = false;
      }

      owner.a(0, data, offset, count);

      bytesSent = 0;

      ipe81eg current = null;

      try
      {
        sending = true;

        if (socket == null)
        {
          throw new ipe81dd(1117, "Action impossible while not connected.");
        }

        current = socket;

        while (count > 0)
        {
          lock (base.x)
          {
            // In blocking mode, waits until socket.db reports the socket writable, checking each
            // second for a receive error or a replaced socket.
            while (pendingError == null && blocking && current == socket)
            {
              if (socket.db(1000, SelectMode.SelectWrite))
              {
                break;
              }

              owner.dv();
            }

            if (pendingError != null)
            {
              throw pendingError;
            }

            if (current != socket)
            {
              throw new ipe81dd(1117, "Action impossible while not connected.");
            }
          }

          try
          {
            int sent = socket.dk(data, offset, count, SocketFlags.None);
            // owner.q gets the bytes sent before this piece, not the piece itself.
            owner.q(bytesSent);

            if (mode != 1)
            {
              byte[] chunk;
              if (sent < data.Length)
              {
                chunk = ipe81bl.h(data, offset, sent);
              }
              else
              {
                chunk = data;
              }

              FireDataOut(sent, chunk);
            }

            bytesSent += sent;
            offset += sent;
            count -= sent;

            if (!blocking)
            {
              break;
            }
          }
          catch (Exception e)
          {
            // A SocketException with code 10035 is the only error that keeps the connection. Any
            // other error closes a socket for which socket.dj() is still true, fires
            // FireDisconnected and is thrown.
            if (!(e is SocketException && ((SocketException)e).ErrorCode == 10035))
            {
              ipe81dd error = new ipe81dd(e);

              if (socket != null && socket.dj())
              {
                sending = false;
                Close();
                FireDisconnected(error);
              }

              throw error;
            }

            WriteWaiter waiter;

            lock (base.x)
            {
              // WaitWritable sets canSend once the socket can write. Wait is true only for a
              // blocking caller, who loops here until canSend; a non-blocking caller gets error
              // 135 and later FireReadyToSend.
              waiter = new WriteWaiter(socket, blocking);
              ThreadPool.QueueUserWorkItem(waitWritableCallback, (object)waiter);

              if (!blocking)
              {
                throw new ipe81dd(135, "Operation would block.");
              }

              while (!canSend)
              {
                try
                {
                  owner.dv();
                }
                catch (Exception)
                {
                  // Once the waiter knows nobody is waiting, WaitWritable fires FireReadyToSend
                  // instead.
                  waiter.Wait = false;
                  throw;
                }
              }

              // Taken again for the next pass of the send loop.
              canSend = false;
            }
          }
        }

        // Only a run that ends without an exception sets canSend again here.
        canSend = true;
      }
      finally
      {
        sending = false;
      }
    }

    /// <summary>
    /// Polls socket.db once a second until canSend is true, and leaves as soon as socket is no
    /// longer waiter.Target. When no caller waits (Wait false), it fires FireReadyToSend.
    /// </summary>
    private void WaitWritable(object waiterObject)
    {
      WriteWaiter waiter = (WriteWaiter)waiterObject;
      object target = waiter.Target;

      lock (base.x)
      {
        while (!canSend)
        {
          if (!(socket != null && target == (object)socket))
          {
            return;
          }

          try
          {
            canSend = socket.db(1000, SelectMode.SelectWrite);

            ipe81id.a(base.x, 10);

            if (!waiter.Wait)
            {
              owner.ds(1);
            }
          }
          catch (Exception) { }
        }

        if (target != (object)socket)
        {
          return;
        }

        canSend = true;

        if (!waiter.Wait)
        {
          FireReadyToSend();
        }

        ipe81id.a(base.x);
      }
    }

    /// <summary>
    /// Writes each stored option to target. When a write fails, it reads the socket's value back
    /// into the field so the field matches the socket. Buffer sizes of 2048 or less are not
    /// written, which leaves the system's size. With skip true nothing is done; BeginConnect passes
    /// false.
    /// </summary>
    internal void ApplySocketOptions(ipe81eg target, bool skip)
    {
      if (!skip)
      {
        try
        {
          target.dc(SocketOptionLevel.Tcp, SocketOptionName.NoDelay, noDelay ? 1 : 0);
        }
        catch
        {
          try
          {
            noDelay = (int)target.c9(SocketOptionLevel.Tcp, SocketOptionName.NoDelay) == 1;
          }
          catch { }
        }

        try
        {
          target.dc(SocketOptionLevel.Socket, SocketOptionName.KeepAlive, keepAlive ? 1 : 0);
        }
        catch
        {
          try
          {
            keepAlive = (int)target.c9(SocketOptionLevel.Socket, SocketOptionName.KeepAlive) == 1;
          }
          catch { }
        }

        try
        {
          if (receiveBufferSize > 2048)
            target.dc(SocketOptionLevel.Socket, SocketOptionName.ReceiveBuffer, receiveBufferSize);
        }
        catch
        {
          try
          {
            receiveBufferSize = (int)target.c9(SocketOptionLevel.Socket, SocketOptionName.ReceiveBuffer);
          }
          catch { }
        }

        try
        {
          if (sendBufferSize > 2048)
            target.dc(SocketOptionLevel.Socket, SocketOptionName.SendBuffer, sendBufferSize);
        }
        catch
        {
          try
          {
            sendBufferSize = (int)target.c9(SocketOptionLevel.Socket, SocketOptionName.SendBuffer);
          }
          catch { }
        }

        LingerOption lingerOption = null;
        try
        {
          // Linger uses the stored flag with a timeout of 0 seconds.
          lingerOption = new LingerOption(linger, 0);
          target.dl(SocketOptionLevel.Socket, SocketOptionName.Linger, lingerOption);
        }
        catch
        {
          try
          {
            lingerOption = (LingerOption)target.c9(SocketOptionLevel.Socket, SocketOptionName.Linger);
            linger = lingerOption.Enabled;
          }
          catch { }
        }
      }
    }

    /// <summary>
    /// Called from Connect with base.x held. It fires FireReadyToSend only if the FireConnected
    /// handler left the socket open.
    /// </summary>
    internal void OnConnected()
    {
      if (connectMode == 0)
      {
        ipe81id.a(base.x);
      }

      owner.q(0);

      FireConnected(null);

      if (socket != null)
      {
        FireReadyToSend();
      }
    }

    /// <summary>
    /// For a waiting caller, the first error is kept in owner.u; FireConnected then gets this
    /// error.
    /// </summary>
    internal void OnConnectFailed(ipe81dd error)
    {
      if (connectMode == 0)
      {
        if (owner.u == null)
        {
          owner.u = error;
        }
      }

      FireConnected(error);
      ipe81id.a(base.x);
    }

    // The members under the names the TCP client calls.
    internal void a(bool connect, bool wait) { SetConnected(connect, wait); }
    internal void a(string host) { SetRemoteHost(host); }
    internal void e(int port) { SetRemotePort(port); }
    internal void c(string host) { SetLocalHost(host); }
    internal string d() { return GetLocalHost(); }
    internal void f(int port) { SetLocalPort(port); }
    internal int s() { return GetLocalPort(); }
    internal void c(bool value) { SetUseIPv6(value); }
    internal bool c() { return GetUseIPv6(); }
    internal void a(bool value) { SetAcceptData(value); }
    internal void d(bool value) { SetLineMode(value); }
    internal void g(bool value) { SetNoDelay(value); }
    internal bool f() { return GetNoDelay(); }
    internal bool g() { return IsConnected(); }
    internal void e(bool value) { SetBlocking(value); }
    internal bool l() { return GetBlocking(); }
    internal void c(byte[] value) { SetEol(value); }
    internal void d(int value) { SetMaxLineLength(value); }
    internal void c(int value) { SetReceiveBufferSize(value); }
    internal int u() { return GetReceiveBufferSize(); }
    internal void b(int value) { SetSendBufferSize(value); }
    internal int m() { return GetSendBufferSize(); }
    internal void b(bool value) { SetOutOfBandInline(value); }
    /// <summary>
    /// Stores linger only. It reaches a socket through ApplySocketOptions, which applies it to the
    /// next socket BeginConnect creates.
    /// </summary>
    internal void f(bool value) { linger = value; }
    internal void d(object value) { SetSocket(value); }
    internal void d(byte[] data) { Send(data); }
    internal void b(byte[] data) { SendUrgent(data); }
    internal void a(byte[] data, int offset, int count) { Send(data, offset, count); }
    internal void a(byte[] data, int offset, int count, int mode) { Send(data, offset, count, mode); }
    internal ipe81eg x() { return GetSocket(); }
    internal object i() { return GetSocketHandle(); }
    internal void a(ipe81eg value) { AttachSocket(value); }
    internal void a(ipe81hg target) { SetReceiveTarget(target); }
    internal void a(ipe81eg target, bool skip) { ApplySocketOptions(target, skip); }
    internal void e(string value) { SetSocketWrapper(value); }
    internal void w() { BeginReceive(); }
    internal void k() { ProcessData(); }

    /// <summary>
    /// These hooks do nothing here. FireConnected gets null on success and the error on failure;
    /// FireDataIn's complete is true for a line or delimited piece and false for a chunk.
    /// </summary>
    public virtual void FireConnected(ipe81dd error) { }

    public virtual void FireDisconnected(ipe81dd error) { }

    public virtual void FireDataIn(byte[] data, bool complete) { }

    public virtual void FireError(ipe81dd error) { }

    public virtual void FireReadyToSend() { }

    public virtual void FireDataOut(int count, byte[] data) { }

    /// <summary>
    /// Target is the socket at the time the send would block; Wait is true when a blocking Send
    /// waits for canSend.
    /// </summary>
    private class WriteWaiter
    {
      public object Target = null;
      public bool Wait = false;
      public WriteWaiter(object target, bool wait)
      {
        Target = target;
        Wait = wait;
      }
    }
  }
}
