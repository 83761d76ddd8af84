/*
 * Counting semaphore built on Monitor: P waits until the count is positive and takes one, and V
 * adds one and wakes one waiter. WaitOne and AddOne are aliases for these.
 */
namespace Meldedex.Threading
{
    public class Semaphore
    {
        private int _count;

        public Semaphore() : this(1) {}

        public Semaphore(int count)
        {
            if (count < 0) throw new System.ArgumentException("Semaphore must have a count of at least 0.", "count");
            _count = count;
        }

        public void AddOne()
        {
            V();
        }

        public void WaitOne()
        {
            P();
        }

        public void P()
        {
            lock (this)
            {
                while (!(_count > 0)) System.Threading.Monitor.Wait(this);
                _count--;
            }
        }

        public void V()
        {
            lock (this)
            {
                _count++;
                System.Threading.Monitor.Pulse(this);
            }
        }

        public void Reset(int count)
        {
            lock (this) { _count = count; }
        }
    }
}
