/*
 * Subclass of ipe81hi whose constructor passes owner and host up, then calls d(true) and cw("*").
 */
using System.Net.Sockets;

namespace nsoftware.core
{
  internal class ipe81cl:ipe81hi {    		
    
   
   
  public ipe81cl(object owner, object host) : base(owner, host) {
  d(true);
  cw("*");
  }
  }

}
