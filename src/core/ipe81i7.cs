using System;
using System.Net.Sockets;
using System.Text;
using System.Security.Cryptography.X509Certificates;

namespace nsoftware.core
{
  //listener for the data connection of a transfer
  internal class ipe81i7 : ipe81al
  {
    private ipe81hi mylistener;

    private long position = 0;

    //state indicates the ftp data state:
    //  0 - inactive, 
    //  1 - direct transfer of data,
    //  2 - transfer of data from local file, 
    //  3 - transfer of data to local file
    //  4 - directory listing (asc)
    //  5 - directory listing (binary)
    private int state = 0;
    private nsoftware.core.j2cs.ipe81c infile = null;
    private nsoftware.core.j2cs.ipe81c outfile = null;

    /// <summary>
    /// Takes the current local host and turns on u at once.
    /// </summary>
    public ipe81i7(ipe81hi parent, object x) : base(x)
    {
      this.mylistener = parent;
      u(v());
      u(true);
    }

    public void b(nsoftware.core.j2cs.ipe81c F)
    {
      this.infile = F;
    }

    public void a(nsoftware.core.j2cs.ipe81c F)
    {
      this.outfile = F;
    }

    public void a(long Position)
    {
      //the position to resume the file transfer from
      this.position = Position;
    }


    // Record the error and notify the listener about it; during an action the listener takes it
    // after the reply of its command, so the wait for that reply does not end before the reply.
    public override void ee(System.Exception e)
    {
      base.ee(e);
      if (e != null && !mylistener.x())
      {
        mylistener.dataError = mylistener.dataError ?? e;
        return;
      }

      mylistener.ee(e);
    }

    public int b()
    {
      return state;
    }

    /// <summary>
    /// Raw and file transfers turn u off and use la as the end marker; listings turn it on and use
    /// l.
    /// </summary>
    public void a(int value)
    {
      this.state = value;
      switch (value)
      {
        case 1: //direct input
        case 2: //read from infile
        case 3: //write to outfile
          u(false);
          e(ipe81cg.la);
          break;
        case 4: //directory listing (asc)
        case 5: //directory listing (binary)
          e(ipe81cg.l);
          u(true);
          break;
      }
    }

    // Return whether listener should allowed to accept
    protected internal override bool ef()
    {
      return !bf();
    }

    // Callback function, occured when connection established
    protected internal override bool eg(Socket connection)
    {
      //  cache the remote host properties; socket ops could fail upon request

      an(ipe81id.b(connection));
      j(ipe81id.a(connection));

      // The listener is closed after the first connection; a data transfer takes a single
      // connection.
      e();


      base.b(connection);

      c(true, false);

      return true;

    }

    //builds the name of the next data file and passes it on
    internal void a()
    {
      // Does nothing when there is no um to name the file after.
      if (mylistener.ns.um == null)
        return;
      StringBuilder sb = new StringBuilder();

      //construct the file and path first
      String[] sa = mylistener.ns.um.g;
      // Inserts ".DATA" and a rising counter before the last dot of the first part, for example
      // "a.txt" becoming "a.DATA1.txt"; a first part with no dot gets them at its end.
      int dot = sa[0].LastIndexOf('.');
      if (dot < 0)
        dot = sa[0].Length;
      sb.Append(sa[0].Insert(dot, ".DATA" + (++mylistener.ns.um.abx)));
      for (int i = 1; i < sa.Length; i++)
        sb.Append(";").Append(sa[i]);

      ns.e(sb.ToString());
    }

    // Fired when the data connection is ready.
    //  A nonzero code resets the state; otherwise the transfer starts.
    public override void e2(int ErrCode, string Description)
    {
      if (ErrCode != 0)
      {
        state = 0;
        return;
      }

      if (mylistener == null)
        return ;

      switch (state)
      {
        case 1:
        case 3:
          mylistener.e5(1);
          break;
        case 2:
          try
          {
            byte[] buf = new byte[di()];
            mylistener.e5(0);
            int cb;
            // Sends the local file until it ends or the connection closes; each chunk adds to the
            // position so progress includes any resume offset.
            while (bf() && (cb = infile.fj(buf, 0, buf.Length)) > 0)
            {
              d(buf, 0, cb);
              ((ipe81y)mylistener).q(cb);
              position += cb;

              //fire the progress event
              mylistener.e6(0, position, ipe81cg.la);
            }
          }
          catch (System.IO.IOException ce)
          {
            string RCEx = "Could not read LocalFile: " + ipe81dd.c(ce);
            mylistener.ee(new ipe81dd(303, RCEx));
          }
          catch (ipe81dd)
          {
          }
          finally
          {
            // The connection is always closed after upload, which ends the transfer.
            c(false, false);
          }
          break;
      }
    }

    public override void e3(int status, string uri)
    {
      //callback function.. called when transfer completed
      switch (state)
      {
        case 1:
        case 3:
          mylistener.e7(1);
          break;
        case 2:
          mylistener.e7(0);
          break;
      }

      // Every completion returns to inactive, whatever the state was.
      state = 0;
    }

    public override void e4(byte[] b, bool eom)
    {
      if (mylistener != null)
      {
        ((ipe81y)mylistener).q(b.Length);
      }

      // The position advances for every state, listings included.
      position += b.Length;

      switch (state)
      {
        case 3:
          try
          {
            outfile.d1(b, 0, b.Length);
            mylistener.e6(1, position, ipe81cg.la);
          }
          catch (System.IO.IOException ce)
          {
            String RCEx = "Can't write to LocalFile: " + ipe81dd.c(ce);
            // Write failures surface as error 304 to the caller of the receive path.
            throw new ipe81dd(304, RCEx);
          }
          break;
        case 1:
          mylistener.e6(1, position, b);
          break;
        case 4://directory listing (text) just fire an event
          mylistener.a(ipe81bl.b(b), false);
          break;
        case 5://directory listing (binary) just fire an event
          mylistener.a(ipe81bl.b(b), true);
          break;
      }
    }

    public override void e8(int errorcode, string description)
    {
      mylistener.e8(errorcode, description);
    }

    /// <summary>
    /// Messages from the listener's own thread, or with no lf, go to the parent with a "[DI]"
    /// prefix.
    /// </summary>
    public override void eh(string text)
    {
      if (lf == null || object.ReferenceEquals(ipe81id.b(), lf))
      {
        mylistener.eh("[DI] " + text);
        return;
      }

      base.eh(text);
    }

  }
}
