/*
 * Runs IEnumerator coroutines on one lazily created manager GameObject through TaskState objects
 * that can be paused, resumed and stopped. CreateTask creates the manager on first use and must
 * come before Start, which hands a wrapper coroutine to it. The wrapper steps the wrapped
 * enumerator, idles while paused and raises Finished once its loop ends.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
 
class TaskToolManager : MonoBehaviour {
    private static TaskToolManager singleton;
    
    public class TaskState {
	    private bool running;
	    private bool paused;
	    private bool stopped;
        private IEnumerator coroutine;
        
        public TaskState(IEnumerator c)
        {
        	coroutine = c;
        }
        
        public event FinishedHandler Finished;
        public delegate void FinishedHandler (bool manual);

        public bool Running
        {
	      get { return running; }
        }
 
	    public bool Paused
	    {
	      get { return paused; }
	    }
 
	    public void Pause()
	    {
	      paused = true;
	    }
 
	    public void Unpause()
	    {
	      paused = false;
	    }
 
	    public void Start()
	    {
	      running = true;
	      // singleton is assigned only in CreateTask, so a TaskState must come from there before
	      // Start is called.
	      singleton.StartCoroutine (CallWrapper ());
	    }

        public void Stop()
        {
   	      stopped = true;
   	      running = false;
        }

        private IEnumerator CallWrapper()
        {
   	      // This first yield defers the wrapped enumerator's first step to the next frame.
   	      yield return null;
   	      IEnumerator e = coroutine;
   	      while (running) {
			    if (paused)
			      yield return null;
			    else
			    {
			      // Passing e.Current on to Unity lets the wrapped coroutine yield values such as
			      // WaitForSeconds and have them honored; when it runs out, running turns false
			      // and the loop ends.
			      if (e != null && e.MoveNext ())
			        yield return e.Current;
			      else
			        running = false;
			    }
          }
          // stopped is true only after Stop, which takes effect at the wrapper's next resume
          // rather than at once.
          FinishedHandler handler = Finished;
		      if (handler != null) handler(stopped);
        }
    }
        
    public static TaskState CreateTask (IEnumerator coroutine)
    {
        if (singleton == null) {
            GameObject go = new GameObject ("TaskToolManager");
            singleton = go.AddComponent<TaskToolManager>();
        }
        return new TaskState(coroutine);
    }
}
