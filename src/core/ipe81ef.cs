/*
 * Subclass of ipe81gs whose constructor passes owner and host up, then calls cw("*").
 */
namespace nsoftware.core {
  internal class ipe81ef:ipe81gs {
  
   
   
  public ipe81ef(object owner, object host) : base(owner, host) {
  cw("*");
  }
  }

}
