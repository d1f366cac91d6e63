abstract public class KKccM<T, M>
   where T : KKUIWindow  //T will only derive from KKUIWindow
   where M : KKRedPoint  //M will only derive from KKRedPoint
{
    protected KKccM() { }
}
