/*
 * Replays a script instead of a network connection: entries whose a is 1 are responses handed to
 * reads, and other entries are split into lines that sent data must match. dk checks each complete
 * sent line against the next expected line, accepting mismatches in non-strict mode or when both
 * lines share an ignored prefix, and throwing otherwise. Reads with no response ready wait in
 * pendingReads and are retried after each send and on each tick of a 100 ms timer that runs while
 * a sent partial line is shorter than the expected one. Reads, sends and ticks all hold the lock
 * on pendingReads.
 */
using System;
using System.Text;
using System.Collections;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace nsoftware.core {

  internal class ipe81gc:ipe81eg {

private System.Collections.ArrayList entries;
private int entryIndex;
private bool connected;
/// <summary>
/// Response being served; responseOffset counts its bytes already copied out, and it is used up
/// when that equals its length.
/// </summary>
private ipe81fj currentResponse;
private int responseOffset;
/// <summary>
/// While non-null, LoadNextEntries loads nothing, so the next response is held back.
/// </summary>
private System.Threading.Timer timer;

/// <summary>
/// Lower-case prefixes; complete lines that differ but both start with the same one are accepted
/// even in strict mode.
/// </summary>
private string[] ignoredPrefixes = new string[] {" ", "--boundary", "message-id: ", "authorization: ", "date: ", "content-type: ", "content-length: ", "helo", "ehlo"};

private bool strict = false;

private bool sentBlankLineSeen = false;

private bool expectedBlankLineSeen = false;

private bool blocking = true;

private System.Collections.ArrayList expectedLines = new System.Collections.ArrayList();

/// <summary>
/// Partial-line remainders of sent and expected data, carried between dk calls.
/// </summary>
private byte[] pendingSent = new byte[0];

private byte[] pendingExpected = new byte[0];

private System.Collections.Queue pendingReads = new System.Collections.Queue(1);

/// <summary>
/// Reaching 30 ticks ends the wait, about 3 seconds at the 100 ms period.
/// </summary>
private int timerTicks = 0;

/// <summary>
/// Loads the first run of expected lines, or the first response if the script starts with one.
/// </summary>
internal ipe81gc(ipe81j9 script, bool strictMode) : base(null) {

entries = script.a();
strict = strictMode;
        LoadNextEntries();

}


  public override void c6(EndPoint endPoint) {
  }
  
   
   
  public override void df(EndPoint endPoint) {
  }
  
   
   
  /// <summary>
  /// Connects synchronously: sets connected and runs the callback before returning.
  /// </summary>
  public override IAsyncResult dg(EndPoint endPoint, AsyncCallback callback, object state) {
        ipe81a4 result = new ipe81a4(state);
        result.b = result.c = true;
        connected = true;
        callback(result);
        return result;
    }
  
   
   
  public override void dm(IAsyncResult asyncResult) {
  }
  
   
   
  public override bool dj() {
        return connected;
    }
  
   
   
/// <summary>
/// Cuts after each LF, keeping it; a trailing piece without LF is its own line. Example: "a\nbc"
/// gives "a\n" and "bc".
/// </summary>
private System.Collections.ArrayList SplitLines(byte[] buffer, int start, int end) {
        System.Collections.ArrayList lines;
        lines = new System.Collections.ArrayList();
        int index;
        for (index = start; index < end; index++) {
            if (buffer[index] == 10 || index + 1 == end) {
                byte[] line;
                line = new byte[index + 1 - start];
                Array.Copy(buffer, start, line, 0, line.Length);
                start = index + 1;                
                lines.Add(line);
            }
        }        
        return lines;
    }
  
   
   
private byte[] Concat(byte[] first, byte[] second) {
        byte[] result;
        if (first.Length > 0) {		
            result = new byte[first.Length + second.Length];
            Array.Copy(first, 0, result, 0, first.Length);
            Array.Copy(second, 0, result, first.Length, second.Length);			
        }
        else {		
            result = second;		
        }
        return result;
    }
  
   
   
private bool BytesEqual(byte[] first, byte[] second) {
        int length = CommonPrefixLength(first, second);
        return (length == first.Length && length == second.Length);
    }
  
   
   
/// <summary>
/// Argument order is suffix, then data; an empty data array gives false, so an empty pending buffer
/// never counts as ending in LF.
/// </summary>
private bool EndsWith(byte[] suffix, byte[] data) {		
		int start = data.Length - suffix.Length;        
		if (start >= 0) {
			for (int index = suffix.Length - 1; index >= 0; index--) {
				if (suffix[index] != data[start + index]) {
					return false;
				}
			}
			return true;
		}
  return false;
    }
  
   
   
private int CommonPrefixLength(byte[] first, byte[] second) {
        int length = 0;
        while (length < first.Length && length < second.Length) {
            if (first[length] != second[length]) {
                break;
            }
            length++;
        }
        return length;
    }
  
   
   
private bool IsBlankLine(byte[] line) {
        if (line[line.Length - 1] != 10) {		
            return false;		
        }
        if (line.Length == 1 || (line.Length == 2 && line[0] == 13)) {			
            return true;		
        }
        return false;
    }
  
   
   
private string ToAscii(byte[] data) {		

        return System.Text.Encoding.ASCII.GetString(data, 0, data.Length);    		
    }

/// <summary>
/// Loads nothing while the script is exhausted, the response has unread bytes, expected lines
/// remain or the timer runs. Otherwise it gathers lines of consecutive non-response entries and
/// takes the next response only if none were gathered. Example: for expected "HELO x\r\n" then
/// response "250 ok\r\n", the first call loads only the line; the response comes on a later call,
/// after that line is matched.
/// </summary>
private bool LoadNextEntries() {
        if (entryIndex == entries.Count) {
            return false;
        }
        if (currentResponse != null && responseOffset != currentResponse.b.Length) {
            return false;
        }
        if (expectedLines.Count != 0) {
            return false;
        }
        if (timer != null) {
            return false;
        }
        while (entryIndex != entries.Count) {
            ipe81fj entry;
            entry = (ipe81fj)entries[entryIndex];
            if (entry.a == 1) {
                if (expectedLines.Count == 0) {
                    responseOffset = 0;
                    currentResponse = entry;
                    entryIndex++;
                }
                break;
            }
            expectedLines.AddRange(SplitLines(entry.b, 0, entry.b.Length));
            entryIndex++;
        }
        return true;
    }

/// <summary>
/// Finishes the read when bytes were copied, or when no timer runs and no expected lines remain, in
/// which case a read that got nothing ends with zero bytes. Example: a 10-byte read against an
/// 8-byte response copies min(10, 8) = 8.
/// </summary>
private bool FillRead(ipe81a4 read) {
		while (read.Position != read.End) {
			if (currentResponse == null || responseOffset == currentResponse.b.Length) {
				if (!LoadNextEntries()) {
					break;
				}
				if (currentResponse == null || responseOffset == currentResponse.b.Length) {
					break;
				}
			}
			int length = Math.Min(read.End - read.Position, currentResponse.b.Length - responseOffset);
			Array.Copy(currentResponse.b, responseOffset, read.Buffer, read.Position, length);
			responseOffset += length;
			read.Position += length;
			// One copy per call, so a read never spans two responses.
			break;
		}
		return (timer == null && expectedLines.Count == 0) || read.Position != read.Start;
}
  
   
   
  /// <summary>
  /// A read that can finish runs its callback synchronously, after queued reads get another try;
  /// otherwise it waits in the queue.
  /// </summary>
  public override IAsyncResult dh(byte[] buffer, int offset, int count, SocketFlags flags, AsyncCallback callback, object state) {
        ipe81a4 read = new ipe81a4(callback, state, buffer, offset, count);
        lock (pendingReads) {
        if (FillRead(read)) {
            CompletePendingReads();
            read.b = read.c = true;
            callback(read);
        }
        else {
            pendingReads.Enqueue(read);
        }
        }
        return read;
    }
  
   
   
  public override int di(IAsyncResult asyncResult) {
        ipe81a4 read = (ipe81a4)asyncResult;
        return read.Position - read.Start;
    }
  
   
   
/// <summary>
/// dk also calls this directly, so each send during the wait counts as a tick; the null check drops
/// a tick arriving after disposal.
/// </summary>
private void OnTimer(object state) {
        lock (pendingReads) {
        if (timer == null) {
            return;
        }
        timerTicks++;
        if (timerTicks == 30 || pendingSent.Length >= pendingExpected.Length) {
            timer.Dispose();
            timer = null;
            timerTicks = 0;
            CompletePendingReads();
        }
        }
    }
  
   
   
/// <summary>
/// Uses the count taken on entry so reads re-queued at the tail are not retried in the same pass;
/// zero-length reads complete at once.
/// </summary>
private void CompletePendingReads() {
        int remaining = pendingReads.Count;
        while (remaining > 0) {
		
            if (pendingReads.Count == 0) {
                return;
            }
            ipe81a4 read = (ipe81a4)pendingReads.Dequeue();
            if (read.End == read.Start || FillRead(read)) {
                read.c = true;
                read.Callback(read);
            }
            else {
                pendingReads.Enqueue(read);
            }
            remaining--;
        }
    }
  
   
   
  /// <summary>
  /// Returns the bytes consumed, which can be fewer than count when the script expects no more sent
  /// data or a complete sent line waits on a partial expected line.
  /// </summary>
  public override int dk(byte[] buffer, int offset, int count, SocketFlags flags) {
        lock (pendingReads) {
        int start = offset;
        int end = offset + count;
        System.Collections.ArrayList sentLines = SplitLines(buffer, offset, end);
        while (offset != end) {
            if (expectedLines.Count == 0 && !EndsWith(new byte[] {10}, pendingExpected)) {
                LoadNextEntries();
                if (expectedLines.Count == 0 && pendingExpected.Length == 0) {
                    break;
                }
            }
            byte[] sent;
            sent = pendingSent;
            pendingSent = new byte[0];
            while (!EndsWith(new byte[] {10}, sent) && sentLines.Count > 0) {
                sent = Concat(sent, (byte[])sentLines[0]);
                offset += ((byte[])sentLines[0]).Length;
                sentLines.RemoveAt(0);
            }
            byte[] expected;
            expected = pendingExpected;
            pendingExpected = new byte[0];
            while (!EndsWith(new byte[] {10}, expected) && expectedLines.Count > 0) {
                expected = Concat(expected, (byte[])expectedLines[0]);
                expectedLines.RemoveAt(0);
            }
            if (!sentBlankLineSeen) {
                sentBlankLineSeen = IsBlankLine(sent);
            }
            if (!expectedBlankLineSeen) {
                expectedBlankLineSeen = IsBlankLine(expected);
            }
            // Differing complete lines are consumed unless strict mode finds no shared ignored
            // prefix, which throws. Example: "Message-ID: <1>\r\n" against "Message-ID: <2>\r\n"
            // both start with "message-id: " once lower-cased and pass.
            if (!BytesEqual(sent, expected)) {
                if (sent[sent.Length - 1] == 10) {
                    if (expected[expected.Length - 1] == 10) {
                        string sentText;
                        sentText = ToAscii(sent);
                        string expectedText;
                        expectedText = ToAscii(expected);
                        sentText = sentText.ToLower();
                        expectedText = expectedText.ToLower();
                        int index;
                        for (index = 0; index < ignoredPrefixes.Length; index++) {
                            string prefix = ignoredPrefixes[index];
                            if (sentText.StartsWith(prefix) && expectedText.StartsWith(prefix))
                            {
                                sentText = null;
                                break;
                            }
                        }
                        if (sentText != null && strict) {
                            throw new Exception("Expected:  <" + ToAscii(expected) + ">. Received:  <" + ToAscii(sent) + ">.");
                        }
                        continue;
                    }
                }
                // If either side is partial, both are held back; a complete sent line facing a
                // partial expected one ends this call.
                pendingSent = sent;
                pendingExpected = expected;
                if (sent[sent.Length - 1] == 10) {
                    break;
                }
            }
        }
        // Example: expecting "HELO x\r\n", sending "HEL" leaves 3 pending bytes against 8 and
        // starts the timer; a later "O x\r\n" completes an equal line, clears both, and this
        // OnTimer call sees 0 >= 0 and ends the wait.
        if (timer != null) {
            OnTimer(null);
        }
        else {
            if (pendingSent.Length < pendingExpected.Length) {
                timer = new System.Threading.Timer(new System.Threading.TimerCallback(OnTimer), null, 100, 100);
            }
        }
        CompletePendingReads();
        return offset - start;
        }
    }
  
   
   
public override bool dd() {
        return blocking;
    }
  
   
   
  public override void de(bool value) {
        blocking = value;
  }
  
   
   
public override object c9(SocketOptionLevel optionLevel, SocketOptionName optionName) {
        return null;
    }
  
   
   
public override EndPoint da() {
        return null;
    }
  
   
   
/// <summary>
/// Returns true whatever the wait time or SelectMode.
/// </summary>
public override bool db(int microSeconds, SelectMode mode) {
        return true;
    }
  
   
   
  public override void dc(SocketOptionLevel optionLevel, SocketOptionName optionName, int optionValue) {
  }
  
   
   
  public override void dl(SocketOptionLevel optionLevel, SocketOptionName optionName, object optionValue) {
  }
  
   
   
  /// <summary>
  /// Only clears connected, which dj reports.
  /// </summary>
  public override void c8() {
        connected = false;
  }
  
   
   
  public override void c7(SocketShutdown how) {
        connected = false;
  }
  
   
   
  }

}
