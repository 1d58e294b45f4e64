/*
 * Subclass of ipe81j4 whose constructor passes owner and host up, then calls cw("*").
 */
namespace nsoftware.core {
  internal class ipe81ex:ipe81j4 {
  
   
   
  public ipe81ex(object owner, object host) : base(owner, host) {
  cw("*");
  }
  }

}
