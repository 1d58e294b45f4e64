/*
 * Drives an FTP client session over a control channel from ipe81c8 and a separate ipe81i7 data
 * channel. Each public operation maps to a numbered action run by DoAction. DoAction lets only one
 * action run at a time through currentAction, and when bf() is false it first runs the
 * connect-and-login action. It then sends commands through SendCommand and ReadResponse, waits on
 * the data channel for transfers and listings, and finally cleans up and reports errors through
 * ee. Settings arrive by name through ez. Data-side events are either forwarded to the ipe81g1
 * owner or queued in ipe81i3 and drained by ds, and the shared state is guarded by the lock object
 * x.
 */
using nsoftware;
using nsoftware.core;
using nsoftware.core.j2cs;

namespace nsoftware.core
{
using System;
using System.IO;
using System.Threading;
using System.Web;

    internal class ipe81hi : ipe81c8
    {
        /// <summary>
        /// When true, the connect action sends CCC after login and then calls dh().
        /// </summary>
        private bool useClearCommandChannel = false;

        /// <summary>
        /// When true, the connect action sends PROT C, the data channel gets mode 3 with no copied
        /// security settings, and explicit negotiation skips PBSZ/PROT P.
        /// </summary>
        private bool useClearDataChannel = false;

        /// <summary>
        /// Chooses AUTH SSL over AUTH TLS. With AUTH SSL, ConnectAndNegotiate does not log in, so
        /// login happens in the connect action because loggedIn is still false.
        /// </summary>
        private bool useAuthSsl = false;

        /// <summary>
        /// When set, PBSZ 0 and PROT P are sent after login, but only for be() equal to 1, or be()
        /// equal to 0 with bo() other than 21.
        /// </summary>
        private bool useProtWhenImplicit = false;

        /// <summary>
        /// Copied into the data channel through m(h()) each time a data connection is opened.
        /// </summary>
        private bool reuseSslSessionInDataChannel = true;

        /// <summary>
        /// Text that action 17 sends verbatim, with no argument.
        /// </summary>
        private string rawCommand = "";

        /// <summary>
        /// Created in Initialize and shared for the object's life. Each data connection first
        /// closes it, then reconfigures it.
        /// </summary>
        private ipe81i7 dataChannel = null;

        /// <summary>
        /// Number of the running action, 0 when idle. DoAction refuses a second action while it is
        /// non-zero, except for 0 (cancel) and 1 (abort). It resets it in its final finally block,
        /// which is what ends the abort wait.
        /// </summary>
        private int currentAction = 0;

        internal int qd = 0;

        /// <summary>
        /// Decimal offset as text, parsed with long.Parse in DoAction. Any value other than "0"
        /// also sends REST with this exact text before RETR, STOR, APPE or STOU.
        /// </summary>
        private string startByte = "0";

        /// <summary>
        /// Reply codes matched by substring. With "550,553", a 550 reply no longer throws and
        /// instead closes the data channel. The value is cleared at the end of every action, so it
        /// applies to one action only.
        /// </summary>
        private string ignorableErrors = "";

        /// <summary>
        /// Chooses PASV/EPSV when true and PORT when false in OpenDataConnection.
        /// </summary>
        private bool passive = false;

        private string user = "";

        /// <summary>
        /// Login name sent in the second USER when the first reply starts with "220-". When it is
        /// empty, the part of user before '@' is used.
        /// </summary>
        private string proxyUser = "";

        private string password = "";

        private string account = "";

        /// <summary>
        /// Set only by Login and cleared at the start of the connect action. It keeps the connect
        /// action from logging in twice after ConnectAndNegotiate has already done so.
        /// </summary>
        private bool loggedIn = false;

        /// <summary>
        /// Sent with CWD (or CDUP for "..") on connect when it is not empty, and on action 16.
        /// </summary>
        private string remotePath = "";

        /// <summary>
        /// Argument for most commands: RETR, STOR, DELE, RNFR, NLST, LIST, MKD, RMD, SIZE and MDTM.
        /// </summary>
        private string remoteFile = "";

        private string renameTarget = "";

        /// <summary>
        /// Passed as returnOnPreliminary for raw commands, so a 1xx reply ends the wait.
        /// </summary>
        private bool singleLineCommandResponse = false;

        private bool overwrite = true;

        private bool useEpsv = false;

        /// <summary>
        /// When true, a passive connect waits until dataChannel.bf() is true before the transfer
        /// command is sent.
        /// </summary>
        private bool blockConnectOnPasv = false;

        /// <summary>
        /// When true, PASV connects to c5() instead of the address the server put in its reply.
        /// </summary>
        private bool useRemoteHostAddressForPassive = true;

        /// <summary>
        /// Sent verbatim as the PORT argument when set, so it must already hold the comma form with
        /// port bytes. When it is null or empty, the argument is built from the data channel.
        /// </summary>
        private string activeModePortAddress = ipe81cg.d;

        /// <summary>
        /// Cap on stored directory entries: -1 stores all, 0 stores none, and a positive n keeps
        /// the first n. The owner is still told about every line.
        /// </summary>
        private int maxDirEntries = -1;

        /// <summary>
        /// When set, detailed listing lines go to it instead of the built-in parser. The setter
        /// replaces it each time.
        /// </summary>
        private ipe81d dirEntryFormat = null;

        /// <summary>
        /// Null unless the constructor's owner object is an ipe81g1. Every event forward checks it,
        /// so events are dropped without it.
        /// </summary>
        private ipe81g1 owner = null;

        /// <summary>
        /// Holds events raised where ipe81id.b() is not lf until ds drains them.
        /// </summary>
        private ipe81i3 eventQueue = null;

        private bool synchronizeEvents = true;

        /// <summary>
        /// Filled by the listing actions and the a(...) callback. It is cleared on directory
        /// change, before each listing and after ac().
        /// </summary>
        private ipe81g dirEntries = new ipe81g();

        /// <summary>
        /// When true, downloads send SIZE to get a total and progress events report
        /// o[direction].a(bytes). A rejected SIZE then fails the whole download before RETR.
        /// </summary>
        private bool calculatePercentDone = true;

        // The first error of the data connection during an action: the reply of the command decides
        // first, so the error is raised after it, and only when the reply raised none.
        internal Exception dataError = null;

        public ipe81hi(object ownerObject, object context) : base(ownerObject, context)
        {
            // Other owner types leave owner null, so every event method quietly drops its events.
            if (ownerObject is ipe81g1)
            {
                owner = (ipe81g1)ownerObject;
            }

            // Must run after the base constructor, which already holds the lock object x that the
            // queue and data channel share.
            Initialize();
        }

        private void Initialize()
        {
            // Both helpers get the same lock object x, so the timeout and buffer forwards below
            // serialize with actions.
            eventQueue = new ipe81i3(this, ((ipe81cg)this).x);
            dataChannel = new ipe81i7(this, ((ipe81cg)this).x);
            // The timeout the base constructor set before the data channel existed.
            dataChannel.dv(ds());
            // The clear-command flag starts from ipe81cg.l. The other flags get fixed defaults,
            // and ResetProperties clears the identity and file fields.
            j(21);
            e(ipe81cg.l);
            u(true);
            currentAction = 0;
            qd = 0;
            passive = false;
            overwrite = true;
            useAuthSsl = false;
            useProtWhenImplicit = false;
            useEpsv = false;
            blockConnectOnPasv = false;
            useRemoteHostAddressForPassive = true;
            loggedIn = false;
            singleLineCommandResponse = false;
            ResetProperties();
        }

        internal void e(bool value)
        {
            useClearCommandChannel = value;
        }

        internal bool l()
        {
            return useClearCommandChannel;
        }

        internal void g(bool value)
        {
            useClearDataChannel = value;
        }

        internal bool aq()
        {
            return useClearDataChannel;
        }

        internal void f(bool value)
        {
            useAuthSsl = value;
        }

        internal bool j()
        {
            return useAuthSsl;
        }

        public bool h()
        {
            return reuseSslSessionInDataChannel;
        }

        public void i(bool value)
        {
            reuseSslSessionInDataChannel = value;
        }

        /// <summary>
        /// Action 1 aborts a running action and does nothing when idle.
        /// </summary>
        public void g()
        {
            DoAction(1);
        }

        public void ak()
        {
            DoAction(12);
        }

        /// <summary>
        /// Stores the name in remoteFile, because DELE reads it from there.
        /// </summary>
        public void m(string fileName)
        {
            n(fileName);
            DoAction(6);
        }

        public void i()
        {
            DoAction(4);
        }

        public override void dp()
        {
            d9();
        }

        public void ag()
        {
            DoAction(8);
        }

        public void al()
        {
            DoAction(9);
        }

        public void ad()
        {
            DoAction(3);
        }

        public void m()
        {
            DoAction(2);
        }

        /// <summary>
        /// MKD and RMD take their name from remoteFile, so these calls overwrite it.
        /// </summary>
        public void s(string directoryName)
        {
            n(directoryName);
            DoAction(10);
        }

        public void l(string directoryName)
        {
            n(directoryName);
            DoAction(11);
        }

        /// <summary>
        /// RNFR uses the current remoteFile and RNTO uses newName, so remoteFile must be set first.
        /// </summary>
        public void t(string newName)
        {
            renameTarget = newName;
            DoAction(7);
        }

        public void ab()
        {
            DoAction(13);
        }

        public void ao()
        {
            DoAction(5);
        }

        /// <summary>
        /// A non-null stream clears the local file name base.h. This keeps a stream and a file name
        /// from both being set.
        /// </summary>
        public void b(ipe81c stream)
        {
            f(stream);
            if (stream != null)
            {
                base.h = ipe81cg.d;
            }
        }

        public void a(ipe81c stream)
        {
            e(stream);
            if (stream != null)
            {
                base.h = ipe81cg.d;
            }
        }

        /// <summary>
        /// Reads or writes one setting by name. setting.c() true means a read that returns the
        /// text, and any other call applies the value and returns ipe81cg.d. Names that are not
        /// matched go to base.ez. Paired names such as BlockConnectOnPASV and ConnectDIFirst are
        /// aliases for one field.
        /// </summary>
        protected internal override string ez(ipe81dn setting)
        {
            if (setting.a("BlockConnectOnPASV") || setting.a("ConnectDIFirst"))
            {
                if (setting.c())
                {
                    return ipe81cg.d + GetBlockConnectOnPasv();
                }
                else
                {
                    SetBlockConnectOnPasv(setting.e());
                }
            }
            else if (setting.a("FTPProxyUser"))
            {
                if (setting.c())
                {
                    return proxyUser;
                }
                else
                {
                    proxyUser = setting.g();
                }
            }
            else if (setting.a("PortRange"))
            {
                if (setting.c())
                {
                    // The port range is kept by the data channel, not by this object.
                    return ipe81cg.d + dataChannel.f();
                }
                else
                {
                    dataChannel.a(setting.g());
                }
            }
            else if (setting.a("UseRemoteHostAddressForPassive"))
            {
                if (setting.c())
                {
                    return ipe81cg.d + useRemoteHostAddressForPassive;
                }
                else
                {
                    useRemoteHostAddressForPassive = setting.e();
                }
            }
            else if (setting.a("ActiveModePORTAddress"))
            {
                if (setting.c())
                {
                    return ipe81cg.d + activeModePortAddress;
                }
                else
                {
                    activeModePortAddress = setting.a();
                }
            }
            else if (setting.a("MaxDirEntries"))
            {
                if (setting.c())
                {
                    return ipe81cg.d + maxDirEntries;
                }
                else
                {
                    maxDirEntries = setting.b();
                }
            }
            else if (setting.a("UseClearChannel") || setting.a("UseClearCommandChannel"))
            {
                if (setting.c())
                {
                    return ipe81cg.d + l();
                }
                else
                {
                    e(setting.e());
                }
            }
            else if (setting.a("UseClearDataChannel"))
            {
                if (setting.c())
                {
                    return ipe81cg.d + aq();
                }
                else
                {
                    g(setting.e());
                }
            }
            else if (setting.a("IgnorableErrors"))
            {
                if (setting.c())
                {
                    return ignorableErrors;
                }
                else
                {
                    ignorableErrors = setting.a();
                }
            }
            else if (setting.a(""))
            {
                if (setting.c())
                {
                    return ipe81cg.d + j();
                }
                else
                {
                    f(setting.e());
                }
            }
            else if (setting.a("ReuseSSLSessionInDI"))
            {
                if (setting.c())
                {
                    return ipe81cg.d + h();
                }
                else
                {
                    i(setting.e());
                }
            }
            else if (setting.a("UseProtWhenImplicit"))
            {
                if (setting.c())
                {
                    return ipe81cg.d + useProtWhenImplicit;
                }
                else
                {
                    useProtWhenImplicit = setting.e();
                }
            }
            else if (setting.a("UseEPSV"))
            {
                if (setting.c())
                {
                    return ipe81cg.d + useEpsv;
                }
                else
                {
                    useEpsv = setting.e();
                }
            }
            else if (setting.a("SingleLineCommandResponse"))
            {
                if (setting.c())
                {
                    return ipe81cg.d + singleLineCommandResponse;
                }
                else
                {
                    singleLineCommandResponse = setting.e();
                }
            }
            else if (setting.a("DirEntryFormat"))
            {
                if (setting.c())
                {
                    return dirEntryFormat != null ? dirEntryFormat.b : ipe81cg.d;
                }
                else
                {
                    // Each set builds a new ipe81d from the text, so the getter returns that
                    // object's b.
                    dirEntryFormat = new ipe81d(setting.a());
                }
            }
            else if (setting.a("SynchronizeDIEvents"))
            {
                if (setting.c())
                {
                    return ipe81cg.d + synchronizeEvents;
                }
                else
                {
                    synchronizeEvents = setting.e();
                }
            }
            else if (setting.a("CalculatePercentDone"))
            {
                if (setting.c())
                {
                    return "" + calculatePercentDone;
                }
                else
                {
                    calculatePercentDone = setting.e();
                }
            }
            else
            {
                return base.ez(setting);
            }

            return ipe81cg.d;
        }

        /// <summary>
        /// Setting a local file drops the stream pt whenever base.h ends up non-empty, so the file
        /// takes over for uploads.
        /// </summary>
        public void am(string localFile)
        {
            base.am(localFile);
            if (base.h.Length != 0)
            {
                pt = null;
            }
        }

        private bool GetBlockConnectOnPasv()
        {
            return blockConnectOnPasv;
        }

        private void SetBlockConnectOnPasv(bool value)
        {
            blockConnectOnPasv = value;
        }

        /// <summary>
        /// The data channel is null while the base constructor runs, hence the check here.
        /// Initialize later copies the timeout across.
        /// </summary>
        public override void dv(int timeout)
        {
            lock (((ipe81cg)this).x)
            {
                if (dataChannel != null)
                {
                    dataChannel.dv(timeout);
                }

                base.dv(timeout);
            }
        }

        /// <summary>
        /// Keeps the data channel's setting in step with the control channel's under the shared
        /// lock.
        /// </summary>
        public override void dq(int value)
        {
            lock (((ipe81cg)this).x)
            {
                base.dq(value);
                dataChannel.dq(value);
            }
        }

        public override void dr(int value)
        {
            lock (((ipe81cg)this).x)
            {
                base.dr(value);
                dataChannel.dr(value);
            }
        }

        private void ResetProperties()
        {
            // The chained assignment clears base.h along with the remote file and login fields.
            remoteFile = base.h = account = password = user = ipe81cg.d;
            remotePath = ipe81cg.d;
            calculatePercentDone = true;
        }

        public void h(bool value)
        {
            overwrite = value;
        }

        public bool ae()
        {
            return overwrite;
        }

        /// <summary>
        /// Tells whether remoteFile appears in an NLST of itself. It returns false when bf() is
        /// false or any step throws, including a failed NLST. The limit is lifted to -1 so every
        /// name is kept. The finally block restores the limit and empties dirEntries, so any
        /// earlier listing is lost too.
        /// </summary>
        public bool ac()
        {
            if (!bf())
            {
                return false;
            }

            int savedMaxDirEntries = maxDirEntries;
            maxDirEntries = -1;
            try
            {
                try
                {
                    ag();
                    int index = 0;
                    for (; index < z(); index++)
                    {
                        // Compares each entry's d() with remoteFile through ipe81bl.c, and the
                        // first match ends the search.
                        if (ipe81bl.c(remoteFile, c(index).d()))
                        {
                            return true;
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
            finally
            {
                dirEntries.Clear();
                maxDirEntries = savedMaxDirEntries;
            }

            return false;
        }

        private void SendCommand(string command)
        {
            SendCommand(command, null, false, true);
        }

        private void SendCommand(string command, string argument)
        {
            SendCommand(command, argument, false, true);
        }

        private void SendCommand(string command, string argument, bool returnOnPreliminary)
        {
            SendCommand(command, argument, returnOnPreliminary, true);
        }

        /// <summary>
        /// With readResponse false, nothing is read, and ps keeps whatever line it held before.
        /// </summary>
        private void SendCommand(string command, string argument, bool returnOnPreliminary, bool readResponse)
        {
            if (argument != null)
            {
                // Strips CR and LF so an argument can't add a second command line.
                argument = argument.Replace("\r", "").Replace("\n", "");
            }

            if (command != null)
            {
                String line = command;
                if (argument != null && argument.Length > 0)
                {
                    // Only the reported text masks the password. The real argument still goes to c
                    // below.
                    line = line + " " + (command == "PASS" ? "********" : argument);
                }

                // Reports the line through e9 and the owner's eb, with direction 0 for sent lines.
                // A null command is not reported, but c is still called and the pending reply is
                // read.
                e9(0, line);
            }

            c(command, argument, ipe81cg.g);
            if (readResponse)
            {
                ReadResponse(returnOnPreliminary);
            }
        }

        /// <summary>
        /// Reads lines until a final reply and leaves it in ps. A 2xx or 3xx reply returns. A 1xx
        /// reply returns only when returnOnPreliminary is set and is skipped otherwise. A 4xx or
        /// 5xx reply throws unless its code is in ignorableErrors. Any other first character
        /// throws.
        /// </summary>
        private void ReadResponse(bool returnOnPreliminary)
        {
            // Holds the three-digit code and a space while a multi-line reply is open. A zero
            // first slot means no reply is open.
            char[] multiLineCode = new char[5];
            while (true)
            {
                r(false);
                e9(1, ps);
                // Empty lines are dropped through cp() and never reach the code checks.
                if (ps.Length == 0)
                {
                    cp();
                    continue;
                }
                else if (multiLineCode[0] == '\x0000')
                {
                    // A hyphen in the fourth place opens a multi-line reply. For "230-Welcome",
                    // the array holds "230 ", and later lines are skipped until one begins "230 ".
                    if (ps[3] == '-')
                    {
                        multiLineCode[0] = ps[0];
                        multiLineCode[1] = ps[1];
                        multiLineCode[2] = ps[2];
                        multiLineCode[3] = ' ';
                        multiLineCode[4] = '\x0000';
                        cp();
                        continue;
                    }
                }
                else if (multiLineCode[0] != ps[0] || multiLineCode[1] != ps[1] || multiLineCode[2] != ps[2] || (ps[3] != '\x0000' && multiLineCode[3] != ps[3]))
                {
                    cp();
                    continue;
                }
                else
                {
                    multiLineCode[0] = '\x0000';
                }

                switch (ps[0])
                {
                    case '1':
                        if (returnOnPreliminary)
                        {
                            return;
                        }

                        cp();
                        break;
                    case '2':
                    case '3':
                        return;
                    case '4':
                    case '5':
                        String replyCode = ipe81bl.a(ps, 0, 3);
                        // Substring test: "550,553" contains "550", so a 550 reply is accepted.
                        // The data channel is closed because no transfer will follow.
                        if (ignorableErrors.Length > 0 && ignorableErrors.IndexOf(replyCode) > -1)
                        {
                            dataChannel.c(false, false);
                            return;
                        }

                        throw new ipe81dd(141, "FTP protocol error: " + ps);
                    default:
                        String message = "Unexpected server response: " + ps;
                        throw new ipe81dd(141, message);
                }
            }
        }

        public void j(string value)
        {
            user = (value != null) ? value : ipe81cg.d;
        }

        public string y()
        {
            return user;
        }

        public void q(string value)
        {
            password = (value != null) ? value : ipe81cg.d;
        }

        public string k()
        {
            return password;
        }

        public void p(string value)
        {
            account = (value != null) ? value : ipe81cg.d;
        }

        public string ap()
        {
            return account;
        }

        /// <summary>
        /// Changing the path while an action runs is refused. When bf() is false, the path is only
        /// stored and is applied by the connect action.
        /// </summary>
        public void r(string value)
        {
            if (currentAction != 0)
            {
                throw new ipe81dd(143, "Busy performing current action.");
            }

            remotePath = (value != null) ? value : ipe81cg.d;
            if (bf())
            {
                DoAction(16);
            }
        }

        /// <summary>
        /// Sends PWD and takes the path between the first two double quotes of the reply. start
        /// ends just past the first quote and end stops at the next quote. Without quotes, both
        /// reach ps.Length. When bf() is false, this returns the cleared remotePath without sending
        /// anything.
        /// </summary>
        public string an()
        {
            remotePath = ipe81cg.d;
            if (bf())
            {
                SendCommand("PWD");
                int start;
                for (start = 0; start < ps.Length && ps[start++] != '"';)
                {
                }

                int end;
                for (end = start; end < ps.Length && ps[end] != '"'; end++)
                {
                }

                remotePath = ipe81bl.a(ps, start, end);
            }

            return remotePath;
        }

        public void n(string value)
        {
            remoteFile = (value != null) ? value : ipe81cg.d;
        }

        public string ai()
        {
            return remoteFile;
        }

        private string FormatModificationTime(string timestamp)
        {
            // Takes the digits by position: four for the year, two each for month, day, hour and
            // minute, and the rest as seconds. A fractional rest such as "45.123" makes int.Parse
            // throw.
            System.DateTime time = new DateTime(int.Parse(timestamp.Substring(0, 4)), int.Parse(timestamp.Substring(4, 2)), int.Parse(timestamp.Substring(6, 2)), int.Parse(timestamp.Substring(8, 2)), int.Parse(timestamp.Substring(10, 2)), int.Parse(timestamp.Substring(12)));
            // The DateTime has Unspecified kind, which ToLocalTime treats as UTC before
            // converting.
            return time.ToLocalTime().ToString();
        }

        /// <summary>
        /// Runs MDTM and formats the reply text from offset 4. Any exception, from the action or
        /// the parse, gives ipe81cg.d instead.
        /// </summary>
        public string w()
        {
            try
            {
                DoAction(19);
                return FormatModificationTime(ipe81bl.a(ps, 4));
            }
            catch (Exception)
            {
                return ipe81cg.d;
            }
        }

        /// <summary>
        /// Runs SIZE and parses the reply from offset 4. A failure returns 0, so 0 can mean an
        /// empty file or an error.
        /// </summary>
        public long ah()
        {
            try
            {
                DoAction(18);
                return long.Parse(ipe81bl.a(ps, 4));
            }
            catch (Exception)
            {
                return 0L;
            }
        }

        public virtual void d(bool value)
        {
            passive = value;
        }

        public bool am()
        {
            return passive;
        }

        public void d(int mode)
        {
            if (bf())
            {
                if (mode == 1)
                {
                    DoAction(14);
                }
                else if (mode == 2)
                {
                    DoAction(15);
                }
            }

            qd = mode;
        }

        public int s()
        {
            return qd;
        }

        public string u()
        {
            return startByte;
        }

        public void o(string value)
        {
            // Null or empty becomes "0", so REST is skipped and the transfer starts at zero.
            startByte = ((value == null || value.Length == 0) ? "0" : value);
        }

        /// <summary>
        /// Prepares the data channel for one transfer and must run before the transfer command. It
        /// closes any old connection and waits for da(), copies security settings unless mode 3 or
        /// clear data is in use, then asks for PASV/EPSV or announces PORT.
        /// </summary>
        private void OpenDataConnection()
        {
            dataChannel.c(false, false);
            // Keeps calling dv() until the data channel reports da(), so the old connection is
            // fully closed before reuse.
            while (!dataChannel.da())
            {
                dv();
            }


            dataChannel.bd();
            if (be() == 3 || useClearDataChannel)
            {
                dataChannel.i(3);
            }
            else
            {
                dataChannel.i(1);
                dataChannel.cw(cy());
                dataChannel.cz(c0());
                dataChannel.c1(c2());
                dataChannel.c(bp());
                dataChannel.cv(cu());
            }

            dataChannel.t(true);
            dataChannel.m(h());
            dataChannel.u(v());
            if (passive)
            {
                SendCommand(useEpsv ? "EPSV" : "PASV");
                // Accepts 227 and 229 replies, which both begin "22". Other replies are only
                // reported through e8 with code 141, and no connection is made.
                if (ps[0] == '2' && ps[1] == '2')
                {
                    ((ipe81g6)dataChannel).a(bh());
                    int start = 4, end = ps.Length;
                    // Trims the reply to the span from the first digit after offset 4 through the
                    // last digit. For EPSV this is just the port, as in "(|||6446|)" giving
                    // "6446".
                    while (!char.IsDigit(ps[start]))
                    {
                        start++;
                    }

                    while (!char.IsDigit(ps[end - 1]))
                    {
                        end--;
                    }

                    String hostPort = ipe81bl.a(ps, start, end);
                    if (useEpsv)
                    {
                        dataChannel.an(c5());
                        try
                        {
                            dataChannel.j(int.Parse(hostPort));
                        }
                        catch (FormatException error)
                        {
                            String message = "FTP protocol error: cannot parse port (" + ipe81dd.c(error) + ").";
                            throw new ipe81dd(141, message);
                        }
                    }
                    else
                    {
                        String[] parts = ipe81bl.a(hostPort, ",", true);
                        try
                        {
                            int[] portBytes = new int[2];
                            for (int index = 0; index < 2; index++)
                            {
                                // Fields 4 and 5 are the port bytes. A reply ending ",19,137"
                                // gives 19*256+137 = 5001.
                                portBytes[index] = int.Parse(parts[4 + index]);
                            }

                            dataChannel.j(portBytes[0] * 256 + portBytes[1]);
                        }
                        catch (Exception error)
                        {
                            String message = "FTP protocol error: cannot parse port (" + ipe81dd.c(error) + ").";
                            throw new ipe81dd(141, message);
                        }

                        if (useRemoteHostAddressForPassive)
                        {
                            dataChannel.an(c5());
                        }
                        else
                        {
                            // The first four comma fields joined with dots form the host from the
                            // server's reply.
                            dataChannel.an(ipe81bl.a(".", parts, 0, 4));
                        }
                    }

                    try
                    {
                        dataChannel.a();
                        dataChannel.c(true, false);
                    }
                    catch (ipe81dd error)
                    {
                        // When binding to the chosen local interface fails, the failure is
                        // reported and the connect retries with the local address cleared.
                        e8(error.a(), "Could not open a connection bound to a specific interface, trying INADDR_ANY");
                        dataChannel.u("");
                        dataChannel.c(true, false);
                    }

                    if (blockConnectOnPasv)
                    {
                        while (!dataChannel.bf())
                        {
                            dv();
                        }
                    }
                }
                else
                {
                    e8(141, "Unexpected server reply.");
                }
            }
            else
            {
                dataChannel.s(0);
                ((ipe81al)dataChannel).a(true);
                string address = activeModePortAddress;
                if (string.IsNullOrEmpty(address))
                {
                    String[] octets = ipe81bl.a(dataChannel.v(), ".", true);
                    int port = dataChannel.t();
                    // Builds "a,b,c,d,p1,p2" from the local address and port. For port 5001, p1 is
                    // 5001/256 = 19 and p2 is 5001%256 = 137.
                    address = ipe81bl.a(",", octets) + "," + port / 256 + "," + port % 256;
                }

                SendCommand("PORT", address);
            }
        }

        /// <summary>
        /// After each wait, the caller that is lf drains queued events, even when the base wait
        /// throws. This is what unblocks the aa() calls in the event methods.
        /// </summary>
        internal override void ds(int timeout)
        {
            try
            {
                base.ds(timeout);
            }
            finally
            {
                if (object.ReferenceEquals(ipe81id.b(), lf) && !eventQueue.a())
                {
                    eventQueue.b();
                }
            }
        }

        /// <summary>
        /// Blocks an event raiser until the queue is empty or an error is stored in u, by waiting
        /// in 20-unit steps.
        /// </summary>
        internal void aa()
        {
            lock (((ipe81cg)this).x)
            {
                ipe81id.a(((ipe81cg)this).x);
                while (((ipe81cg)this).u == null && !eventQueue.a())
                {
                    ds(20);
                }
            }
        }

        internal override void dt()
        {
            oa = 3;
        }

        /// <summary>
        /// Opens the control connection and sets up security by be(). Mode 2, or mode 0 with bo()
        /// equal to 21, reads the greeting and then sends AUTH and calls dg(). For AUTH TLS it also
        /// logs in and sends PBSZ 0/PROT P unless the data channel is clear. Modes 0 and 1
        /// otherwise call dg() before the greeting, and other modes just read it.
        /// </summary>
        private void ConnectAndNegotiate()
        {
            co();
            int sslStartMode = be();
            if (sslStartMode == 2 || (sslStartMode == 0 && bo() == 21))
            {
                SendCommand(null);
                SendCommand(useAuthSsl ? "AUTH SSL" : "AUTH TLS");
                dg();
                if (!useAuthSsl)
                {
                    Login();
                    if (!useClearDataChannel)
                    {
                        SendCommand("PBSZ 0");
                        SendCommand("PROT P");
                    }
                }

                return;
            }

            if (sslStartMode == 0 || sslStartMode == 1)
            {
                dg();
            }

            SendCommand(null);
        }

        /// <summary>
        /// Sends USER without reading, so the checks below see ps as it was before. When ps begins
        /// "220-", a second USER carries proxyUser or the part of user before '@', so "name@server"
        /// sends "name". PASS goes when a password is set or ps begins "331", and ACCT when an
        /// account is set.
        /// </summary>
        private void Login()
        {
            if (user.Length > 0)
            {
                SendCommand("USER", user, false, false);
                e9(1, ps);
                if (ps.StartsWith("220-"))
                {
                    String proxyLogin = proxyUser;
                    if (proxyLogin.Length == 0)
                    {
                        int atIndex = user.IndexOf("@");
                        if (atIndex > -1)
                        {
                            proxyLogin = ipe81bl.a(user, 0, atIndex);
                        }
                        else
                        {
                            proxyLogin = user;
                        }
                    }

                    SendCommand("USER", proxyLogin, false, true);
                }
                else if (ps[3] == '-')
                {
                    // Reads the reply left pending when ps ends in a multi-line marker.
                    SendCommand(null);
                }
            }

            if (password.Length > 0 || ps.StartsWith("331"))
            {
                SendCommand("PASS", password);
            }

            if (account.Length > 0)
            {
                SendCommand("ACCT", account);
            }

            loggedIn = true;
        }

        /// <summary>
        /// A disconnect also closes the data channel, so no transfer outlives the control
        /// connection.
        /// </summary>
        public void c(bool connected)
        {
            ((ipe81g6)this).c(connected);
            if (!connected)
            {
                dataChannel.c(false, false);
            }
        }

        public void k(string command)
        {
            rawCommand = (command != null) ? command : ipe81cg.d;
            DoAction(17);
        }

        internal override void d9()
        {
            DoAction(0);
        }

        public bool x()
        {
            return currentAction == 0;
        }

        /// <summary>
        /// Runs one numbered action. Under the lock, it handles cancel (0) and abort (1) against
        /// the running action and rejects anything else while busy. It then logs in first when
        /// needed, runs the command sequence and converts failures into ipe81dd errors through ee.
        /// Cleanup always closes the data channel, closes any streams the method owns and clears
        /// the busy state.
        /// </summary>
        private void DoAction(int action)
        {
            lock (((ipe81cg)this).x)
            {
                if (currentAction != 0)
                {
                    // Cancel while busy stops the base action and closes the data channel, then
                    // returns without waiting.
                    if (action == 0)
                    {
                        base.d9();
                        dataChannel.r(false);
                        dataChannel.c(false, false);
                        return;
                    }
                    else if (action != 1)
                    {
                        throw new ipe81dd(143, "Busy performing current action.");
                    }
                }
                else if (action == 0)
                {
                    return;
                }

                if (action == 1)
                {
                    if (currentAction != 0)
                    {
                        // This byte sequence is written while n(true) is set, and then ABOR is
                        // sent as a plain line.
                        byte[] interruptSequence = new byte[]{255, 244, 255, 242};
                        ((ipe81g6)this).n(true);
                        d(interruptSequence);
                        ((ipe81g6)this).n(false);
                        e9(0, "ABOR");
                        bc("ABOR\r\n");
                        // Waits in 20-unit steps on x until the running action's finally resets
                        // currentAction. Then it discards the current line and reads the ABOR
                        // reply.
                        while (currentAction != 0)
                        {
                            ipe81id.a(((ipe81cg)this).x, 20);
                        }

                        cp();
                        ReadResponse(false);
                    }

                    return;
                }

                bd();
                dataError = null;
            }

            // Any action except connect (2) and quit (3) first connects and logs in when bf() is
            // false. currentAction is set after this call, so the inner call is not refused as
            // busy.
            if (!bf() && action != 2 && action != 3)
            {
                DoAction(2);
            }

            currentAction = action;
            ipe81c uploadStream = null;
            ipe81c downloadStream = null;
            // Streams supplied by the caller are closed only when base.aa says so. Streams opened
            // here set this flag so they are always closed.
            bool closeStreams = base.aa;
            try
            {
                long startPosition = 0L;
                if (startByte != null && startByte.Length != 0)
                {
                    // A non-numeric startByte throws FormatException and ends up as error 202.
                    startPosition = long.Parse(startByte);
                }

                dataChannel.a(startPosition);
                lock (((ipe81cg)this).x)
                {
                    switch (action)
                    {
                        case 1:
                            break;
                        case 3:
                            if (bf())
                            {
                                try
                                {
                                    SendCommand("QUIT");
                                }
                                catch (ipe81dd error)
                                {
                                    // On QUIT failure, code 301 is reported as a forced
                                    // disconnect, the error is passed on, and c(false) still
                                    // closes both channels.
                                    if (error.a() == 301)
                                    {
                                        e9(2, "Forcing disconnection from FTP server.");
                                    }

                                    ee(error);
                                }
                                finally
                                {
                                    c(false);
                                }
                            }

                            break;
                        case 4:
                            // Refuses to replace a local file only when Overwrite is off, a name
                            // is set and the ipe81p check on it holds.
                            if (!overwrite && base.h.Length > 0 && (new nsoftware.core.j2cs.ipe81p(base.h)).j())
                            {
                                throw new ipe81dd(148, "LocalFile already exists and Overwrite is False.");
                            }

                            if (remoteFile == null || remoteFile.Length == 0)
                            {
                                throw new ipe81dd(146, "Plese specify a remote file for download.");
                            }

                            downloadStream = base.j;
                            if (downloadStream == null && base.h.Length > 0)
                            {
                                // A file opened here gets true for a non-zero start position, for
                                // a resumed download.
                                downloadStream = new ipe81k(base.h, startPosition > 0L);
                                closeStreams = true;
                            }

                            // o[1].ul is the download total used by progress in e6. It stays 0
                            // when percent calculation is off.
                            base.o[1].ul = 0L;
                            if (calculatePercentDone)
                            {
                                SendCommand("SIZE", remoteFile);
                                base.o[1].ul = long.Parse(ipe81bl.a(ps, 4));
                            }

                            // Mode 3 when the data goes to a file or stream, and mode 1 otherwise.
                            dataChannel.a((base.h.Length > 0 || base.j != null) ? 3 : 1);
                            OpenDataConnection();
                            dataChannel.a(downloadStream);
                            // REST must come before RETR so the server starts at the offset.
                            if (startByte.Length > 0 && !startByte.Equals("0"))
                            {
                                SendCommand("REST", startByte);
                            }

                            SendCommand("RETR", remoteFile);
                            // Waits until the data channel's b() reaches 0, meaning the transfer
                            // it drives has finished.
                            while (dataChannel.b() != 0)
                            {
                                dv();
                            }

                            break;
                        case 5:
                        case 12:
                        case 13:
                        {
                            // STOU (13) may go without a remote name, but STOR and APPE need one.
                            if (action != 13 && (remoteFile == null || remoteFile.Length == 0))
                            {
                                throw new ipe81dd(146, "Please specify a remote file for upload.");
                            }

                            if ((base.h == null || base.h.Length == 0) && pt == null)
                            {
                                throw new ipe81dd(145, "Plese specify a local file for upload.");
                            }

                            uploadStream = pt;
                            if (uploadStream == null)
                            {
                                ipe81p localFile = new ipe81p(base.h);
                                uploadStream = new ipe81b(localFile);
                                closeStreams = true;
                                // The upload total comes from the local file's c() or from
                                // pt.fh(), for progress in e6.
                                base.o[0].ul = localFile.c();
                            }
                            else
                            {
                                base.o[0].ul = pt.fh();
                            }

                            // Seeks the upload source to the resume offset, matching the REST sent
                            // below.
                            uploadStream.dy(startPosition);
                            dataChannel.a(2);
                            OpenDataConnection();
                            dataChannel.b(uploadStream);
                            if (startByte.Length > 0 && !startByte.Equals("0"))
                            {
                                SendCommand("REST", startByte);
                            }

                            switch (action)
                            {
                                case 5:
                                    SendCommand("STOR", remoteFile);
                                    break;
                                case 12:
                                    SendCommand("APPE", remoteFile);
                                    break;
                                case 13:
                                    SendCommand("STOU", remoteFile);
                                    break;
                            }

                            while (dataChannel.b() != 0)
                            {
                                dv();
                            }

                            break;
                        }

                        case 2:
                        case 16:
                            if (action == 2)
                            {
                                loggedIn = false;
                                if (!bf())
                                {
                                    e9(2, "Connecting to FTP server.");
                                    j(true);
                                    ConnectAndNegotiate();
                                }

                                // ConnectAndNegotiate logs in only for explicit AUTH TLS, so in
                                // every other case this call does the login.
                                if (!loggedIn)
                                {
                                    Login();
                                }

                                if (useClearDataChannel)
                                {
                                    SendCommand("PROT C");
                                }
                                else if (useProtWhenImplicit && (be() == 1 || (be() == 0 && bo() != 21)))
                                {
                                    SendCommand("PBSZ 0");
                                    SendCommand("PROT P");
                                }

                                if (useClearCommandChannel)
                                {
                                    SendCommand("CCC");
                                    dh();
                                }

                                if (qd == 1)
                                {
                                    SendCommand("TYPE", "A");
                                }
                                else if (qd == 2)
                                {
                                    SendCommand("TYPE", "I");
                                }
                            }

                            // Changing directory clears dirEntries, since they listed the old
                            // directory.
                            if (action == 16 || remotePath.Length != 0)
                            {
                                if (remotePath.Equals(".."))
                                {
                                    SendCommand("CDUP");
                                }
                                else
                                {
                                    SendCommand("CWD", remotePath);
                                }

                                dirEntries.Clear();
                            }

                            break;
                        case 6:
                            SendCommand("DELE", remoteFile);
                            break;
                        case 7:
                            SendCommand("RNFR", remoteFile);
                            SendCommand("RNTO", renameTarget);
                            break;
                        case 8:
                            dirEntries.Clear();
                            dataChannel.a(4);
                            OpenDataConnection();
                            SendCommand("NLST", remoteFile);
                            while (dataChannel.b() != 0)
                            {
                                dv();
                            }

                            break;
                        case 9:
                            dirEntries.Clear();
                            dataChannel.a(5);
                            OpenDataConnection();
                            SendCommand("LIST", remoteFile);
                            while (dataChannel.b() != 0)
                            {
                                dv();
                            }

                            break;
                        case 10:
                            SendCommand("MKD", remoteFile);
                            break;
                        case 11:
                            SendCommand("RMD", remoteFile);
                            break;
                        case 14:
                            SendCommand("TYPE", "A");
                            qd = 1;
                            break;
                        case 15:
                            SendCommand("TYPE", "I");
                            qd = 2;
                            break;
                        case 18:
                            SendCommand("SIZE", remoteFile);
                            break;
                        case 19:
                            SendCommand("MDTM", remoteFile);
                            break;
                        case 17:
                            // The raw command goes with no argument, and 1xx ends the wait when
                            // single-line mode is set.
                            SendCommand(rawCommand, null, singleLineCommandResponse);
                            break;
                        default:
                            break;
                    }
                }
            }
            catch (FormatException error)
            {
                String message = "Invalid StartByte: " + ipe81dd.c(error);
                ee(new ipe81dd(202, message));
            }
            catch (System.IO.IOException error)
            {
                String message = "Could not open LocalFile: " + ipe81dd.c(error);
                ee(new ipe81dd(303, message));
            }
            catch (ipe81dd error)
            {
                ee(new ipe81dd((Exception)error));
            }
            catch (Exception error)
            {
                String message = "Unknown error: " + ipe81dd.c(error);
                ee(new ipe81dd(error, 0, message));
            }

            try
            {
                lock (((ipe81cg)this).x)
                {
                    // Any data connection still open here is closed and waited out. A closed one
                    // is reset to mode 0 for the next action.
                    if (!dataChannel.da())
                    {
                        dataChannel.c(false, false);
                        dataChannel.e();
                        while (dataChannel.b() != 0)
                        {
                            dv();
                        }
                    }
                    else
                    {
                        dataChannel.a(0);
                    }
                }

                try
                {
                    if (downloadStream != null && closeStreams)
                    {
                        downloadStream.d3();
                    }

                    downloadStream = null;
                }
                catch (Exception)
                {
                }

                try
                {
                    if (uploadStream != null && closeStreams)
                    {
                        uploadStream.d3();
                    }

                    uploadStream = null;
                }
                catch (Exception)
                {
                }

                // A data-side error is reported only now, after the command's own reply has had
                // its say.
                if (dataError != null)
                {
                    ee(dataError);
                }

                // Code 301 is renamed "Interrupted." when bf() still holds and "Timeout." when it
                // does not, keeping the original as inner error.
                if (((ipe81cg)this).u != null && ((ipe81cg)this).u.a() == 301)
                {
                    String message = bf() ? "Interrupted." : "Timeout.";
                    ((ipe81cg)this).u = new ipe81dd((Exception)((ipe81cg)this).u, ((ipe81cg)this).u.a(), message);
                }

                d8();
            }
            finally
            {
                bw();
                ignorableErrors = "";
                // Clearing the busy state last lets a waiting abort and the next action proceed.
                currentAction = 0;
            }
        }

        public ipe81g af()
        {
            return dirEntries;
        }

        public int z()
        {
            return dirEntries.a();
        }

        /// <summary>
        /// Validates the index and fills an empty slot with a blank ipe81i9 before returning it.
        /// </summary>
        public ipe81i9 c(int index)
        {
            b(index);
            return (ipe81i9)dirEntries.b(index);
        }

        internal void b(int index)
        {
            // Throws 202 for an index below 0 or at or past the count.
            if (index < 0 || index >= dirEntries.a())
            {
                throw new ipe81dd(202, "Invalid DirEntry index.");
            }

            if (dirEntries.b(index) == null)
            {
                dirEntries.b(new ipe81i9(), index);
            }
        }

        /// <summary>
        /// Turns one listing line into an entry through a(...). Lines starting "total" in any case
        /// are skipped. Plain listings use the whole line as the name. A set dirEntryFormat parses
        /// detailed lines itself. Otherwise a line beginning with a digit is read as date, time,
        /// then "&lt;DIR&gt;" or a size, and other lines are read in Unix column order.
        /// </summary>
        public void a(string line, bool parseDetails)
        {
            if (line.ToLower().StartsWith("total"))
            {
                return;
            }

            if (parseDetails)
            {
                if (dirEntryFormat != null)
                {
                    dirEntryFormat.a(line, owner);
                }
                else
                {
                    String fileName = "";
                    String fileTime = "";
                    long fileSize = 0L;
                    bool isDir = false;
                    ipe81n tokens = new ipe81n(line);
                    char current = line[0];
                    if (current >= '0' && current <= '9')
                    {
                        fileTime = tokens.b() + " " + tokens.b();
                        String sizeOrDir = tokens.b();
                        isDir = ipe81bl.c(sizeOrDir, "<DIR>");
                        if (!isDir)
                        {
                            j2cs.ipe81j digits = new j2cs.ipe81j();
                            // Keeps only digits, so "1,024" becomes 1024.
                            for (int index = 0, length = sizeOrDir.Length; index < length; index++)
                            {
                                current = sizeOrDir[index];
                                if (current >= '0' && current <= '9')
                                    digits.a(current);
                            }

                            fileSize = long.Parse(digits.a());
                        }
                    }
                    else
                    {
                        // Skips three columns and then tests the fourth. A numeric fourth column
                        // is the size. When the next column is numeric too, the group was numeric:
                        // "1000 4096" first sets the size to 1000, then to 4096. A non-numeric
                        // fourth column is the group, and the column after it is the size.
                        isDir = current == 'd';
                        tokens.b();
                        tokens.b();
                        tokens.b();
                        String token = tokens.b();
                        if (IsNumeric(token))
                        {
                            fileSize = ParseNumber(token);
                            fileTime = tokens.b();
                            if (IsNumeric(fileTime))
                            {
                                fileSize = ParseNumber(fileTime);
                                fileTime = tokens.b();
                            }
                        }
                        else
                        {
                            fileSize = ParseNumber(tokens.b());
                            fileTime = tokens.b();
                        }

                        // Adds two more columns to the first time token, giving the month, day and
                        // time or year.
                        fileTime = fileTime + " " + tokens.b();
                        fileTime = fileTime + " " + tokens.b();
                    }

                    // The name is the next token, extended by tokens.a("") when tokens.c() reports
                    // more remain.
                    fileName = tokens.b() + (tokens.c() ? tokens.a("") : ipe81cg.d);
                    a(line, fileName, isDir, fileSize, fileTime);
                }
            }
            else
            {
                a(line, line, false, 0L, "");
            }
        }

        /// <summary>
        /// An empty string passes, since the loop finds no non-digit.
        /// </summary>
        private static bool IsNumeric(string text)
        {
            for (int index = 0; index < text.Length; index++)
            {
                char current = text[index];
                if (current < '0' || current > '9')
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Builds the value digit by digit with no checks. 48 is '0', so "4096" becomes
        /// ((4*10+0)*10+9)*10+6 = 4096.
        /// </summary>
        private static long ParseNumber(string text)
        {
            long result = 0L;
            for (int index = 0; index < text.Length; index++)
            {
                result = ((result * 10) + text[index] - 48);
            }

            return result;
        }

        /// <summary>
        /// Only host, port and name go to the owner, and value is dropped.
        /// </summary>
        public override void e1(string host, int port, string name, string value)
        {
            if (owner != null)
            {
                owner.d8(host, port, name);
            }
        }

        public override void e5(int direction)
        {
            // When events are synchronized, lf is set and ipe81id.b() is not lf, the event is
            // queued and this call blocks in aa() until it is drained. In every other case it goes
            // straight to the owner.
            if (synchronizeEvents && lf != null && !object.ReferenceEquals(ipe81id.b(), lf))
            {
                eventQueue.a(direction);
                aa();
            }
            else if (owner != null)
            {
                owner.e5(direction);
            }
        }

        public override void e6(int direction, long bytesTransferred, byte[] data)
        {
            if (synchronizeEvents && lf != null && !object.ReferenceEquals(ipe81id.b(), lf))
            {
                eventQueue.a(direction, bytesTransferred, data);
                aa();
            }
            else if (owner != null)
            {
                // Percent comes from o[direction].a(bytes) against the total set before the
                // transfer, or 0 when the calculation is off.
                owner.ec(direction, bytesTransferred, calculatePercentDone ? base.o[direction].a(bytesTransferred) : 0, data);
            }
        }

        public override void e7(int direction)
        {
            if (synchronizeEvents && lf != null && !object.ReferenceEquals(ipe81id.b(), lf))
            {
                eventQueue.b(direction);
                aa();
            }
            else if (owner != null)
            {
                owner.e7(direction);
            }
        }

        public override void e8(int code, string description)
        {
            if (owner != null)
            {
                owner.e8(code, description);
            }
        }

        public override void e9(int direction, string message)
        {
            if (owner != null)
            {
                owner.eb(direction, message);
            }
        }

        /// <summary>
        /// Records a parsed listing line, deferring to the event queue under the same rule as the
        /// other events. Otherwise it stores the entry within the maxDirEntries limit and always
        /// tells the owner.
        /// </summary>
        public virtual void a(string rawLine, string fileName, bool isDir, long fileSize, string fileTime)
        {
            if (synchronizeEvents && lf != null && !object.ReferenceEquals(ipe81id.b(), lf))
            {
                eventQueue.a(rawLine, fileName, isDir, fileSize, fileTime);
                aa();
            }
            else
            {
                // With the cap at 2, the first two lines are stored. At 0 nothing is stored, and
                // at -1 there is no cap.
                if (maxDirEntries == -1 || (maxDirEntries > 0 && (dirEntries.a() < maxDirEntries)))
                {
                    ipe81i9 entry = new ipe81i9(rawLine, fileName, isDir, fileSize, fileTime);
                    dirEntries.a(entry);
                }

                if (owner != null)
                {
                    owner.ea(rawLine, fileName, isDir, fileSize, fileTime);
                }
            }
        }
    }
}
