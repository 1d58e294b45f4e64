/*
 * Subclass of ipe81jr whose constructor passes owner and host up, then calls cw("*").
 */
using System.Net.Sockets;

namespace nsoftware.core
{
  internal class ipe81jg:ipe81jr {
  
   
   
  public ipe81jg(object owner, object host) : base(owner, host) {
  cw("*");
  }
  }

}
