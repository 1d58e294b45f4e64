/*
 * Parses header parameter text such as `a=1; b="x;y"` into a collection of HeaderParameter
 * name/value pairs, and offers lookups by name over such a collection. Parsing runs in two passes.
 * The first pass splits the text into pairs. The second pass joins RFC 2184 pieces named
 * `name*0*`, `name*1*`, … into the `*0*` entry and percent-decodes its value after the charset and
 * language prefix. Lookups scan the collection in order and stop at the first name that c()
 * matches.
 */
using System;
namespace nsoftware.core {

  internal class HeaderParameter
  {
    //trim leading and trailing white space
    private static String Substring(char[] charArray, int start, int end, bool trim, bool allowquoted)
    {
      if (trim)
      {
        while (start < charArray.Length && char.IsWhiteSpace(charArray[start])) start++;
        while (end > start && char.IsWhiteSpace(charArray[end - 1])) end--;
      }

      // Quote stripping runs after trimming and drops at most one quote from each end, so ` "abc"
      // ` gives abc; a lone `"` gives an empty string because the second check sees start equal to
      // end.
      if (allowquoted)
      {
        if (start < end && charArray[start] == '"') start++;
        if (start < end && charArray[end - 1] == '"') end--;
      }

      return new String(charArray, start, end - start);
    }

    //returns a collection of Parameter objects
    public static nsoftware.core.j2cs.ipe81g a(String value)
    {
      return a(value, ';');
    }

    //returns a collection of Parameter objects
    public static nsoftware.core.j2cs.ipe81g a(String value, char delimiter)
    {
      nsoftware.core.j2cs.ipe81g col = new nsoftware.core.j2cs.ipe81g();
      // State 0 collects a name up to '='; state 1 collects a value up to a delimiter that is
      // outside quotes.
      int state = 0;
      int pindex = 0, cindex = 0, i = 0;
      String name="", val="";
      bool inquote = false;

      char[] charArray = new char[0];
      if (value != null && value.Length > 0)
      {
        charArray = value.ToCharArray();
      }

      pindex = i = 0;

      // Trace of `a=1; b="x;y"`: '=' gives name "a"; ';' gives value "1"; " b" trims to "b"; the
      // quotes toggle inquote so the inner ';' does not split; the end of input closes the value
      // as x;y.
      while (i < charArray.Length)
      {
        char c = charArray[i];

        switch (state)
        {
          case 0:
            if (c == '=') {
              name = Substring(charArray, pindex, i, true, false);
              pindex = i + 1;
              state = 1;
            }
            break;
          case 1:
            if (c == '"') {
              inquote = !inquote;
            } else if (c == delimiter && !inquote) {
              val = Substring(charArray, pindex, i, true, true);
              col.a(new HeaderParameter(name, val));
              pindex = i + 1;
              state = 0;
            }
            break;
        }

        i++;
      }

      // A value still open at the end of input becomes the last pair. Trailing text with no '='
      // yields no pair. Null or empty input gives an empty collection.
      if (state == 1) {
        val = Substring(charArray, pindex, i, true, true);
        col.a(new HeaderParameter(name, val));
      }

      //decode 'charset\'lang\'value (rfc 2184)

      for (i = 0; i < col.a(); i++) {
        HeaderParameter p=(HeaderParameter) col.b(i);
        if (p.b().EndsWith("*0*")) {
          name = p.b();
          name = ipe81bl.a(name, 0, name.Length - 3);
          val = p.a();
          int cind = 1;

          for (cindex = 0; cindex < col.a(); cindex++) {
            HeaderParameter p2p=((HeaderParameter)col.b(cindex));
            // Pieces are matched by rising number, `name*1*`, then `name*2*`, each appended to val
            // and removed from the collection.
            if (p2p.c(name+"*"+cind+"*")) {
              val += p2p.a();
              col.Remove(cindex);
              // A removal before index i shifts p down one slot, so i follows it.
              if ( cindex < i )
              {
                  i--;
              }
              cind++;
              // Stepping back rechecks the slot that the removal just filled.
              cindex--;
            }
          }

          int charset = val.IndexOf('\'', 0);
          int language = val.IndexOf('\'', charset + 1);
          String encoding = ipe81bl.a(val, 0, charset);
          String languageTag = ipe81bl.a(val, charset + 1, language);
          byte[] ba = ipe81bl.d(ipe81bl.a(val, language + 1));
          ipe81eq newval = new ipe81eq();
          newval.a(encoding);
          // Each '%' consumes the two bytes after it, which ipe81fn.a turns into one byte; other
          // bytes pass through unchanged.
          for (int j = 0; j < ba.Length; ) {
            byte b = ba[j++];
            if (b == '%') {
              b = ipe81fn.a(ba, j);
              j += 2;
            }
            newval.e((int) b);
          }

          p.b(name);
          p.d(newval.b());
        }
      }

      return col;
    }

    //checks whether there's an occurence of the name within the collection
    public static bool b(nsoftware.core.j2cs.ipe81g col, String name) {
      for (int i=0; i<col.a(); i++) {
        HeaderParameter p=(HeaderParameter) col.b(i);
        // Only the first matching entry counts; later entries with the same name are ignored.
        if (p.c(name))
          return true;
      }

      return false;
    }

    //gets the 'value' by specified 'name'
    public static String a(nsoftware.core.j2cs.ipe81g col, String name) {
      for (int i=0; i<col.a(); i++) {
        HeaderParameter p=(HeaderParameter) col.b(i);
        if (p.c(name))
          return p.a();
      }

      // An absent name and an empty value both give "", so b() is needed to tell them apart.
      return "";
    }

    private string name = "";   // 'name' of the name-value pair
    private string value = "";  // 'value' of the name-value pair

    public HeaderParameter(String name, String value)
    {
      this.name = name;
      this.value = value;
    }

    //sets the name of the pair
    public void b(String name)
    {
      this.name = name;
    }

    //returns the name of the pair
    public String b()
    {
      return name;
    }

    //sets the value of the pair
    public void d(String value)
    {
      this.value = value;
    }

    //returns the value of the pair
    public String a()
    {
      return value;
    }

    //checks whether the specified compa equals the name of the pair
    public bool c(String compa)
    {
      return ipe81bl.c(compa, name);
    }

    public override String ToString() {
      // The value is always wrapped in double quotes as stored.
      return name + "=\"" + value + "\"";
    }

  }
}
