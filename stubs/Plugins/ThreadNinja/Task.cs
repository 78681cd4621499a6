// Stands in for CielaSpike Thread Ninja's Task: runs a coroutine (on the main thread here), passing over the Ninja markers and keeping its TaskState.
using System;
using System.Collections;

namespace CielaSpike
{
    public class Task : IEnumerator
    {
        private readonly IEnumerator routine;
        private object current;

        public Task(IEnumerator routine)
        {
            this.routine = routine;
            State = TaskState.Init;
        }

        public TaskState State { get; private set; }

        public object Current
        {
            get { return current; }
        }

        public bool MoveNext()
        {
            State = TaskState.Running;
            try
            {
                while (routine.MoveNext())
                {
                    current = routine.Current;
                    // A jump between threads costs no frame here: everything already runs on the main thread.
                    if (current != Ninja.JumpToUnity && current != Ninja.JumpBack)
                    {
                        return true;
                    }
                }
            }
            catch (Exception)
            {
                State = TaskState.Error;
                throw;
            }
            current = null;
            State = TaskState.Done;
            return false;
        }

        public void Reset()
        {
            throw new NotSupportedException();
        }
    }
}
