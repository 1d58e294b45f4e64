/*
 * Holds two parts of the listening side. ipe81i3 keeps at most one pending listener callback: a
 * setter stores its arguments plus a kind code in fn, and b() replays that call on the listener
 * and then passes mypendingprocessevent to ipe81id.a. ipe81al is an abstract TCP server. Calling
 * a(true) creates and configures a socket, binds it, starts AcceptLoop on its own thread, and
 * waits until that thread sets rh. Each accepted socket is queued to the thread pool, where
 * HandleConnection passes it to the subclass through eg() while holding lock x. e() clears rh,
 * closes the socket and waits until AcceptLoop sets rd to null.
 */
using System;
using System.Threading;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;

namespace nsoftware.core
{
  //holds one pending listener event and fires it on request
  internal class ipe81i3
  {
    private ipe81hi mylistener;
    private object mypendingprocessevent;
    /// <summary>
    /// fn is 0 when nothing is pending, and 1 to 4 to select which listener call b() makes. Each
    /// setter overwrites whatever was pending before it.
    /// </summary>
    private int fn = 0;
    private int direction;
    private string fileName = ipe81cg.d;
    private string fileTime = ipe81cg.d;
    private bool isDir;
    private long fileSize;
    private long offset;
    private byte[] data = ipe81cg.la;
    private string fileInfo = ipe81cg.d;

    internal ipe81i3(ipe81hi listener, object pendingprocessevent)
    {
      this.mylistener = listener;
      this.mypendingprocessevent = pendingprocessevent;
    }

    internal void b()
    {
      // fn is cleared before the listener call, so a setter run from inside that call leaves a new
      // pending event instead of having it wiped.
      int kind = fn;
      fn = 0;
      switch (kind)
      {
        case 1:
          mylistener.e5(direction);
          break;
        case 2:
          mylistener.a(fileName, fileTime, isDir, fileSize, fileInfo);
          break;
        case 3:
          mylistener.e6(direction, offset, data);
          break;
        case 4:
          mylistener.e7(direction);
          break;
      }

      // This runs for every kind, including an empty slot.
      ipe81id.a(mypendingprocessevent);
    }

    internal bool a()
    {

      return (fn == 0);
    }

    internal void a(int direction)
    {
      this.direction = direction;
      fn = 1;
    }

    internal void a(string filename, string filetime, bool isdir, long filesize, string fileinfo)
    {
      this.fileName = filename;
      this.fileTime = filetime;
      this.isDir = isdir;
      this.fileSize = filesize;
      this.fileInfo = fileinfo;
      fn = 2;
    }

    internal void a(int direction, long offset, byte[] data)
    {
      this.direction = direction;
      this.offset = offset;
      this.data = data;
      fn = 3;
    }

    internal void b(int direction)
    {
      this.direction = direction;
      fn = 4;
    }

  }

  internal abstract class ipe81al : ipe81g6
  {
    //socket management
    public System.Threading.Thread rd = null;
    private System.Net.Sockets.Socket listenSocket = null;
    /// <summary>
    /// rf decides ExclusiveAddressUse and its opposite, ReuseAddress, when the socket is
    /// configured.
    /// </summary>
    protected internal bool rf = true;
    /// <summary>
    /// rg is the Listen backlog; 0 means 50.
    /// </summary>
    protected internal int rg = 0;
    /// <summary>
    /// rh is set by the accept thread once it runs and cleared by e(). It gates property changes
    /// and the accept loop.
    /// </summary>
    protected internal bool rh = false;
    protected internal bool ri = false;
    /// <summary>
    /// g allows the fallback socket creation, which is tried only when no local host is set.
    /// </summary>
    protected internal bool g = false;
    private string portRange = ipe81cg.d;
    /// <summary>
    /// -1 means no port has been picked from portRange yet. Setting a new range resets it.
    /// </summary>
    private int currentPort = -1;

    protected internal abstract bool ef();

    protected internal abstract bool eg(System.Net.Sockets.Socket connection);

    internal ipe81al(object x, object me) : base(x, me)
    {
    }

    internal ipe81al(object x) : this(null, x)
    {
    }

    protected internal override string ez(ipe81dn config)
    {
      // Only BindExclusively is handled here, and every other setting goes to the base class.
      // Depending on config.c(), the current flag is returned as text or config.e() is stored
      // through b().
      if (config.a("BindExclusively"))
      {
        if (config.c())
        {
          return (ipe81cg.d + d());
        }
        b(config.e());
      }
      else
      {
        return base.ez(config);
      }

      return ipe81cg.d;

    }

    public override void s(int port)
    {
      lock (((ipe81cg)this).x)
      {
        // Changing the port while listening throws error 106.
        if (rh)
        {
          throw new ipe81dd(106, "Cannot change LocalPort when Listening is true.");
        }

        base.s(port);
      }
    }

    public override int t()
    {
      lock (((ipe81cg)this).x)
      {
        // While listening, the port is read from listenSocket rather than from the stored setting.
        if (rh)
        {
          return ipe81id.d(listenSocket);
        }

        return base.t();
      }

    }

    public override void u(string host)
    {
      lock (((ipe81cg)this).x)
      {
        if (rh)
        {
          throw new ipe81dd(107, "Cannot change LocalHost when Listening is true.");
        }

        this.nq = host;
      }

    }

    public override string v()
    {
      lock (((ipe81cg)this).x)
      {
        if (rh)
        {
          return ipe81id.c(listenSocket);
        }

        // The order of answers is the socket address while listening, then an explicit host, then
        // c() when ri is set, and otherwise "".
        if (((object)this.nq != null && this.nq.Length > 0))
        {
          return this.nq;
        }

        if (ri)
        {
          return c();
        }

        return "";
      }
    }

    protected internal virtual string c()
    {
      return ipe81id.a();
    }

    //whether to bind exclusively
    public void b(bool doExclusive)
    {
      rf = doExclusive;
    }

    //whether to bind exclusively
    public bool d()
    {
      return rf;
    }

    //the local port range
    public string f()
    {
      return portRange;
    }

    //the local port range
    public void a(string value)
    {
      currentPort = -1;
      portRange = (value == null ? ipe81cg.d : value);
    }

    //if true, Listen is still waiting for next incoming connection
    //when set to false, Listen will exit
    public virtual void a(bool value)
    {
      if (value)
      {
        // close a previous listening socket
        if (rh)
        {
          // An existing listening socket is closed first, so a second a(true) rebinds from
          // scratch.
          e();
        }

        dt();

        if (av && be() == 1 && cu() == null)
        {
          string errorMessage = "A valid certificate is required before the server can be activated.";
          throw new ipe81dd(282, errorMessage);
        }

        // creates socket
        IPAddress localIP = null;
        String lh = v();
        int lp = t();
        Exception bindException = null;
        try
        {
          // The default is the wildcard address of the family that cz() selects. For a host other
          // than "localhost", the first listed address of that family is used; if none matches,
          // the last address listed is used.
          localIP = cz() ? IPAddress.IPv6Any : IPAddress.Any;
          if (lh.Length > 0)
          {
            // Only if not Localhost - determine the local interface
            if (string.Compare(lh, "localhost", true) != 0)
            {
              IPHostEntry hostInfo = Dns.GetHostByName(lh);
              if (hostInfo.AddressList.Length > 0)
              {
                // select a localIP matching the AddressFamily requirement
                for (int i = 0; i < hostInfo.AddressList.Length; i++)
                {
                  localIP = hostInfo.AddressList[i];
                  if (hostInfo.AddressList[i].AddressFamily == (cz() ? AddressFamily.InterNetworkV6 : AddressFamily.InterNetwork))
                    break;
                }
              }
            }
          }
          listenSocket = new System.Net.Sockets.Socket(localIP.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
        }
        catch (System.Exception ex)
        {
          listenSocket = null;
          bindException = ex;
        }

        // attempts an alternative local interface for setting up the running-server socket
        try
        {
          if (listenSocket == null && (lh == null || lh.Length == 0) && g)
          {
            localIP = nsoftware.core.j2cs.ipe81e.a();
            listenSocket = new System.Net.Sockets.Socket(localIP.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
          }
        }
        catch (System.Exception ex)
        {
          listenSocket = null;
          bindException = ex;
        }

        if (listenSocket == null)
        {
          string errorMessage = "Could not create server socket";
          if (bindException != null)
            errorMessage = errorMessage + ": " + ipe81dd.c(bindException);
          else
            errorMessage += ".";

          // The error code is taken from a SocketException; any other cause gives 0.
          throw new ipe81dd(((bindException is System.Net.Sockets.SocketException) ? ((System.Net.Sockets.SocketException)bindException).ErrorCode : 0), errorMessage);
        }

        try
        {
          // ExclusiveAddressUse is skipped when the Mono.Runtime type exists. ReuseAddress is
          // always set to the opposite of rf.
          if (!(Type.GetType("Mono.Runtime", false) != null))	// mono doesn't support ExclusiveAddressUse
            listenSocket.SetSocketOption(SocketOptionLevel.Socket,
                SocketOptionName.ExclusiveAddressUse, (rf ? 1 : 0));

          listenSocket.SetSocketOption(SocketOptionLevel.Socket,
              SocketOptionName.ReuseAddress, (rf ? 0 : 1));
        }
        catch (System.Exception ex)
        {
          listenSocket = null;
          string errorMessage = "Could not configure server socket: " + ipe81dd.c(ex);
          throw new ipe81dd(((ex is System.Net.Sockets.SocketException) ? ((System.Net.Sockets.SocketException)ex).ErrorCode : 0), errorMessage);
        }

        // With a range, the first call takes the first port in the range, and later calls start
        // from the port kept in currentPort.
        if ((portRange == null || portRange.Length == 0) == false)
        {
          if (currentPort == -1)
            currentPort = FindPort(portRange, currentPort);
          lp = currentPort;
        }

        // When bind fails and a range is given, the failure is reported through e8 and the next
        // port is tried. Without a range, or once the range is used up, the socket is dropped and
        // the error is thrown; exceptions that are not socket errors get code 700.
        while (true) // repeatedly try to bind the local port
        {
          try
          {
            listenSocket.Bind(new IPEndPoint(localIP, lp));
            listenSocket.Listen((rg == 0) ? 50 : rg);
            //  Save the port.
            currentPort = lp;
            break;
          }
          catch (System.Exception ex)
          {
            int errorCode = (ex is System.Net.Sockets.SocketException) ? ((System.Net.Sockets.SocketException)ex).ErrorCode : 700;
            string errorMessage = "Could not bind server socket: " + ipe81dd.c(ex);
            // attempts an alternative local port
            if (portRange != null && portRange.Length != 0 && ((currentPort = FindPort(portRange, currentPort)) != -1))
            {
              // not fatal when a port range is given: report it and try the next port
              lp = currentPort;
              e8(errorCode, errorMessage);
            }
            else
            {
              listenSocket = null;
              throw new ipe81dd(errorCode, errorMessage);
            }
          }
        }

        try
        {
          rd = new Thread(new ThreadStart(AcceptLoop));
          rd.Start();

          // The caller returns only after AcceptLoop has set rh. An ipe81dd thrown while waiting
          // closes the socket through e() before it is rethrown.
          while (rh == false)
            dv();
        }
        catch (ipe81dd bpe)
        {
          e();
          throw bpe;
        }
      }
      else
      {
        if (rh)
          e();
      }
    }

    //tries to find a port within the specified port range
    //returns the available port; -1 if fails
    private static int FindPort(string expr, int currentPort)
    {
      // Returns the next port above currentPort. Trace with "5000-5002": -1 gives 5000, 5000 gives
      // 5001, 5001 gives 5002, and 5002 moves on to the next entry, returning -1 if none is left.
      // A bare "6000" is returned only when it exceeds currentPort. Entries that fail to parse are
      // skipped.
      String[] substrings = ipe81bl.a(expr, ",", true);

      for (int i = 0; i < substrings.Length; i++)
      {
        if (substrings[i].Length == 0)
          continue;
        String[] ranges = ipe81bl.a(substrings[i], "-", true);
        int rangemin = 0, rangemax = 0;
        try
        {
          if (ranges.Length > 0)
          {
            rangemin = int.Parse(ranges[0]);
            if (rangemin > currentPort)
              return rangemin;  // we want to use the port with increasing magnitude as much as possible.
          }

          if (ranges.Length > 1)
          {
            rangemax = int.Parse(ranges[1]);
            if (currentPort < rangemax)
              return currentPort + 1;
          }
          else
          {
            if (rangemin == currentPort)
              continue;
          }
        }
        catch (System.Exception)
        {
        }
      }

      return -1;
    }

    //close the listening socket (Listening = false has same effect)
    protected internal void e()
    {
      lock (((ipe81cg)this).x)
      {
        // rh is cleared first so that AcceptLoop's while(rh) ends. Closing the socket makes a
        // blocked Accept call fail, which lets the loop see the cleared flag.
        this.rh = false;

        if (listenSocket != null)
        {
          try
          {
            listenSocket.Shutdown(SocketShutdown.Receive);
          }
          catch (SocketException)
          {

            // silently ignore when not applicable
          }

          try
          {
            listenSocket.Close();
          }
          catch (System.IO.IOException)
          {
          }

          //  wait for the listening thread to end

          ipe81id.a(((ipe81cg)this).x);

          // AcceptLoop sets rd to null as its last step, and this loop waits for that.
          while (rd != null)
          {
            dv();
          }
        }
      }
    }

    // The accept loop -- the thread remains here until the listen socket is
    //  closed.  Each accepted connection is handed to the thread pool.

    private void AcceptLoop()
    {

      // The flag is set on the accept thread itself; a(true) waits on it before returning.
      this.rh = true;

      while (rh)
      {
        lock (((ipe81cg)this).x)
        {
          // The loop keeps calling ipe81id.a(x, 0) until ef() returns true or rh is cleared, so no
          // connection is accepted while ef() is false.
          while (!ef() && rh)
          {
            ipe81id.a(((ipe81cg)this).x, 0);
          }

          if (!rh)
            break;
        }

        try
        {
          System.Net.Sockets.Socket accepted = listenSocket.Accept();
          // Each accepted socket is handled on a pool thread, so the loop can return to Accept at
          // once.
          ThreadPool.QueueUserWorkItem(new WaitCallback(HandleConnection), accepted);
        }
        catch (SocketException)
        {
        }
        catch (System.IO.IOException)
        {
        }
        catch (System.Exception ex)
        {
          // Other exceptions are reported through e8, and the loop keeps running.
          e8(0, ipe81dd.c(ex));
        }
      }

      lock (((ipe81cg)this).x)
      {
        // listenSocket and rd both become null here, which marks the end that e() waits for.
        listenSocket = null;
        ipe81id.a(((ipe81cg)this).x);
      }

      rd = null;

    }

    // hands the accepted socket over; closes it when it is refused
    private void HandleConnection(Object state)
    {
      Socket accepted = (Socket)state;

      lock (((ipe81cg)this).x)
      {
        try
        {
          // A false result from eg refuses the socket and closes it. An exception also closes it
          // and is reported through both e8 and ee.
          if (!eg(accepted))
          {
            try
            {
              accepted.Shutdown(SocketShutdown.Both);
            }
            catch (SocketException) { }
            try
            {
              accepted.Close();
            }
            catch (Exception) { }
          }
        }
        catch (Exception ec)
        {
          try
          {
            accepted.Shutdown(SocketShutdown.Both);
          }
          catch (SocketException) { }
          try
          {
            accepted.Close();
          }
          catch (Exception) { }

          string serviceError = "Listening error: " + ipe81dd.c(ec);
          e8(0, serviceError);
          ee(ec);
        }
      }
    }
  }
}
