using System.Collections;
using System.Collections.Generic;
using System.Threading;
 
/// <summary>
/// Runs the AsyncCall handlers on a new thread. The main thread polls Update() to find out when the
/// work is done.
/// </summary>
public class ThreadObject 
{  
	/// <summary>
	/// Async delegate
	/// </summary>
	/// <remarks>
	/// This is the function pointer to add in a sync call inside the 
	/// thread you don't need to do anything other then override the function.
	/// </remarks>
	public delegate void AsyncDelegate();
	
	/// <summary>
	/// The AsyncCall
	/// </summary>
	/// <remarks>
	/// The AsyncCall is required for the thread to actavly do   somthing when it is called.
	/// </remarks>
	public event AsyncDelegate AsyncCall;
	 
	/// <summary>
	/// private done variable
	/// </summary>
	/// <remarks>
	/// The variable _done is overrided inside the thread object.
	/// </remarks>
	private bool _done = false;
	
	/// <summary>
	/// Start to do this work after the thread has started. 
	/// </summary>
	/// <remarks>
	/// If you have thread starting variables or need to call some code after the 
	/// thread is running you can use this function it will automaticly
	/// when the Start(); is called be called after the thread is created.
	/// </remarks>
    public virtual void Start()
    {
        // A new Start replaces the reference to any thread started earlier.
        IsDone = false;
        _thread = new System.Threading.Thread(new ThreadStart(this.Run));
		_thread.Start();
    } 
	
	/// <summary>
	/// Aborte the thread in a none nice way.
	/// </summary>
	/// <remarks>
	/// This function will never be called by Unity dispose or the c# garbage 
	/// collector so you need to use Abort() if you don't want to have problems.
	/// </remarks>
	 public virtual void Abort()
	 {
		 if (_thread != null)
		 {
			_thread.Abort();
		 }
	 }
	 
	 /// <summary>
	/// Called when the thread is Done
	/// </summary>
	/// <remarks>
	/// When the thread has closet inside the main thread we will call called 
	/// this function you can use this to do some final event handling after the
	/// thread is finished.
	/// </remarks>
	protected virtual void OnFinished()
    {
		
    }
    
	 /// <summary>
	 /// This this is the thread continus function
	 /// </summary>
	 /// <returns>
	 /// true if the thread is don.
	 /// </returns>
	 /// <remarks>
	 /// if the thread is done it will return 
	 /// OnFinished() will be called OnFinished() do nothing per default.
	 /// </remarks>
	 public virtual bool Update()
    {
        // OnFinished runs on whichever thread calls Update. It runs again on every call once
        // IsDone is true.
        if (IsDone)
        {
            OnFinished();
            return true;
        }else 
		{
        	return false;
		}
    }
	 
	 /// <summary>
	 /// Starts the thread for us inside the main thread
	 /// </summary>
	 /// <remarks>
	 /// This code will loop and vate for the background thread to exit
	 /// it is part of the thread abstraction.
	 /// </remarks>
	 IEnumerator WaitFor()
    {
        while (!Update())
		{
            yield return null;
		}
    } 
	
	/// <summary>
	/// This is the main thread code.
	/// </summary>
	/// <remarks>
	/// This function will be called inside the tread and will then start the AsyncCall
	/// delegate so you don't need to do anything other then add the code you that
	/// you need't to wrokk on inside the AsyncCall = delegate()  in your code
	/// </remarks>
	 private void Run()
    { 
        if (AsyncCall != null) 
		  AsyncCall.Invoke();
				
        // Set after the handlers return. If a handler throws, this is never reached.
        IsDone = true;
    } 
	  
	/// <summary>
	/// The IsDone variable
	/// </summary>
	/// <remarks>
	/// You can use it to check the state inside the thread
	/// </remarks>
    public bool IsDone
    {
        get
        {
            bool tmp;
            // The lock guards _done, which is shared between the worker thread and the poller.
            lock (this)
            {
                tmp = _done;
            }
            return tmp;
        }
        set
        {
            lock (this)
            {
                _done = value;
            }
        }
    }  
	
	/// <summary>
	/// The .Net Thread
	/// </summary>
	/// <remarks>
	/// private background .Net thread.
	/// </remarks>
    private System.Threading.Thread _thread;
}
