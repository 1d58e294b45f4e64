using System;
using System.Threading;

namespace nsoftware.core {
  // Base of the engines that block: the timeout of an operation, the thread that runs it (events
  // raised on other threads wait for that thread), waiting on the sync root, interruption and the
  // pending error raised on the caller's thread.
  internal class ipe81y : ipe81cg, ipe81ky {
    protected internal static int a, b, c;

    // Timeout in seconds; 0 means the calls do not block.
    protected internal int d = 0;
    // When the running operation started (or last made progress), in milliseconds; 0 when no
    // timed operation runs.
    protected internal long e = 0L;
    // True when bd() made the current thread the event thread, so bw() has to release it.
    protected internal bool j = false;
    protected internal Thread lf = null;

    // HF12FireFromMasterThread: events of a connection are fired on the thread that waits for it.
    private bool fireFromMasterThread = false;
    // Whether an operation makes its thread the event thread (lf): the line-protocol clients do, so
    // their events fire on the caller's thread; the others fire them where they happen. With it,
    // waits inside a TLS session go through this engine (m), so its events fire meanwhile.
    private bool masterThread = false;

    public ipe81y() : base(null) {
    }

    public ipe81y(object context) : base(context) {
    }

    public virtual void dv(int timeout) {
      d = timeout;
    }

    public int ds() {
      return d;
    }

    // Starts an operation on the calling thread.
    internal void bd() {
      e = Now();
      j = lf == null && masterThread;
      if (j) {
        lf = Thread.CurrentThread;
      }
      u = null;
    }

    // Ends the operation started by bd().
    internal void bw() {
      e = 0L;
      j = false;
      lf = null;
    }

    // Waits up to the given time for a signal on the sync root.
    internal virtual void ds(int milliseconds) {
      if (Monitor.IsEntered(base.x)) {
        Monitor.Wait(base.x, milliseconds);
      }
      else if (milliseconds > 0) {
        Thread.Sleep(milliseconds);
      }
    }

    // One step of a blocking wait: raises the pending error and ends the operation when its
    // timeout has passed.
    internal void dv() {
      if (d > 0 && e != 0L && Now() - e > d * 1000L) {
        e = 0L;
        ee(new ipe81dd(301, "Timeout."));
        d9();
      }
      ds(10);
      d8();
    }

    // Raises the pending error, if any, on the calling thread.
    internal void d8() {
      ipe81dd error = u;
      if (error != null) {
        u = null;
        throw error;
      }
    }

    // Interrupts the operation in progress.
    internal virtual void d9() {
      ee(new ipe81dd(301, "Interrupted."));
      if (Monitor.IsEntered(base.x)) {
        Monitor.PulseAll(base.x);
      }
    }

    public virtual void dp() {
      d9();
    }

    // Processes the events waiting for the event thread.
    public virtual void dw(bool wait) {
      ds(wait ? 10 : 0);
    }

    public void dw() {
      dw(false);
    }

    public void w(bool value) {
      fireFromMasterThread = value;
    }

    public bool d0() {
      return fireFromMasterThread;
    }

    public void x(bool value) {
      masterThread = value;
    }

    internal bool dz() {
      return masterThread;
    }

    // The connection is up: a timed operation made progress.
    internal void dn() {
      q(0);
    }

    // The connection is down: threads waiting for it look again.
    internal void dy() {
      ipe81id.a(base.x);
    }

    public void m(int milliseconds) {
      ds(milliseconds);
    }

    // Data moved: the running operation made progress, so its timeout starts again.
    internal override void q(int count) {
      if (e != 0L) {
        e = Now();
      }
    }

    private static long Now() {
      return DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
    }
  }
}
