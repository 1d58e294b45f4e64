using System;

namespace nsoftware.core {

  // Used by DirList method to parse output of the LIST FTP command.
  //  Parses the LIST command into a string array based on the formatting string.
  internal class ipe81d
  {

    /// <summary>
    /// Mask words are split on spaces and semicolons and trimmed; they line up by position with the
    /// fields of each entry.
    /// </summary>
    private String[] mask = null;   // a string array describing the format of a list of files

    internal String b = null;

    internal ipe81d(String mask)
    {
      nsoftware.core.j2cs.ipe81g temp = new nsoftware.core.j2cs.ipe81g();
      nsoftware.core.j2cs.ipe81n tok = new nsoftware.core.j2cs.ipe81n(mask, new string(new char[] { ' ', ';' }));
      while (tok.c()) {
        String t = tok.b();
        t = t.Trim();
        temp.Add(t);
      }

      this.mask = (String[])temp.ToArray(typeof(String));
      this.b = mask;
    }

    //  Parses a single entry of the listing and fires a DirList event if necessary.

    public void a(String list, ipe81g1 dirlist)
    {
      String filename = "";
      bool isdir = false;
      long filesize = 0;
      String filetime = "";

      nsoftware.core.j2cs.ipe81n tok = new nsoftware.core.j2cs.ipe81n(list, new string(new char[] { ' ', ';' }));

      for (int i = 0; i < mask.Length && tok.c(); i++)
      {
        String str = tok.b();

        if (ipe81bl.c(mask[i], "filename"))
        {
          filename = str;
          continue;
        }

        if (ipe81bl.c(mask[i], "filetime"))
        {
          if (filetime.Length > 0)
          {
            // Several filetime fields are joined with single spaces, so "Jan 5 12:00" survives as
            // one value.
            filetime += " ";
          }

          filetime += str;
          continue;
        }

        if (ipe81bl.c(mask[i], "filesize"))
        {
          // A non-numeric size field throws and no event fires for that entry.
          filesize = long.Parse(str);
          continue;
        }
      }

      if (dirlist != null)
      {
        dirlist.ea(list, filename, isdir, filesize, filetime);
      }
    }

  }
}
