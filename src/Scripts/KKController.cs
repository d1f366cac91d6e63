/*
 * Abstract base for UI controllers. B names the concrete subclass so that Singleton<B> is
 * parameterised with it, and T is the window type exposed through view. Subclasses implement Open,
 * Close, ResetView and Reset, set _view, and pass server responses to NetworkProc, which hands
 * them to this controller's own NetworlEventProcessor.
 */
using KKNetworkProtocol;

using TorvoNia;

abstract public class KKController<T, B> : Singleton<B>
   where T : KKUIWindow  //T will only derive from KKUIWindow
   where B : KKController<T, B>, new()
{
    private NetworlEventProcessor _processor = new NetworlEventProcessor();
    protected T _view;


    protected KKController() { }

    public abstract bool Open();

    public abstract bool Close();

    public abstract bool ResetView();

    public abstract bool Reset();

    public T view
    {
        get {
            return _view;
        }
    }

    public NetworlEventProcessor processor
    {
        get
        {
			return _processor;
		}
	}

    /// <summary>
    /// The processor's result is not passed back to the caller.
    /// </summary>
    protected virtual void NetworkProc(KKProtocol.RspMsgCntx msgCtx)
    {
        processor.Process(msgCtx);
    }
}
