/*
 * Runs one callback on a separate STA thread and holds its result. Start creates and starts the
 * thread, Wait joins it, and the callback reports back by setting Result. Start must be called
 * before Wait, because Wait joins the thread that Start creates.
 */
namespace FenroTix
{
using System.Threading;


internal class FenroTixThreadWorker
{
	private FenroTixThreadCallback	callback;
	private object		state;
	private object		result;
	private Thread		thread;


	internal FenroTixThreadWorker( FenroTixThreadCallback callback, object state )
	{
		this.callback = callback;
		this.state = state;
	}


	///<summary>
	/// Starts a background thread to run the method.
	///</summary>
	internal void		Start()
	{
		ThreadStart ts = new ThreadStart(Invoke);
		thread = new Thread( ts );
		thread.ApartmentState = ApartmentState.STA;
		thread.Start();
	}


	internal void		Wait()
	{
		thread.Join();
	}


	private void		Invoke()
	{
		callback.Invoke(this);
	}


	internal object		State
	{
		get
		{
			return state;
		}
	}


	internal object		Result
	{
		get
		{
			return result;
		}
		set
		{
			result = value;
		}
	}
}

}
