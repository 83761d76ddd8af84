/*
 * Runs queued callbacks on a fixed set of background threads started by the first enqueue.
 * QueueUserWorkItem adds a callback and state pair to a shared queue under a lock, then calls V
 * once on _trabajosPendientes. Each worker calls P on it before dequeuing, so every queued item
 * has one V call and one P call. Workers wrap each callback in an atomic increment and decrement
 * of the active count.
 */
using System.Collections.Generic;
using System.Threading;

namespace Meldedex.Threading
{
    /// <summary>
    /// Pool propio de hilos de fondo: un numero fijo de hilos (MaxThreads) atiende la cola de
    /// trabajos; ActiveThreads cuenta los que estan ejecutando uno. El EP consulta la diferencia
    /// para saber cuantos registros puede reservar.
    /// </summary>
    public static class ManagedThreadPool
    {
        private const int _maxWorkerThreads = 25;

        private static readonly Queue<KeyValuePair<WaitCallback, object>> _colaTrabajos = new Queue<KeyValuePair<WaitCallback, object>>();
        /// <summary>
        /// Created with 0, and every enqueue is followed by exactly one V call.
        /// </summary>
        private static readonly Semaphore _trabajosPendientes = new Semaphore(0);
        private static readonly object _bloqueo = new object();
        private static int _hilosActivos;
        private static bool _iniciado;

        public static int MaxThreads
        {
            get { return _maxWorkerThreads; }
        }

        public static int ActiveThreads
        {
            get { return _hilosActivos; }
        }

        public static void QueueUserWorkItem(WaitCallback callback)
        {
            QueueUserWorkItem(callback, null);
        }

        public static void QueueUserWorkItem(WaitCallback callback, object state)
        {
            lock (_bloqueo)
            {
                // Threads start lazily under the lock, so concurrent first calls still start the
                // 25 workers only once. They are background threads and do not keep the process
                // alive.
                if (!_iniciado)
                {
                    for (int i = 0; i < _maxWorkerThreads; i++)
                    {
                        Thread hilo = new Thread(ProcesarCola);
                        hilo.Name = "ManagedPoolThread #" + i;
                        hilo.IsBackground = true;
                        hilo.Start();
                    }
                    _iniciado = true;
                }
                _colaTrabajos.Enqueue(new KeyValuePair<WaitCallback, object>(callback, state));
            }
            _trabajosPendientes.V();
        }

        private static void ProcesarCola()
        {
            while (true)
            {
                _trabajosPendientes.P();
                KeyValuePair<WaitCallback, object> trabajo;
                lock (_bloqueo)
                {
                    trabajo = _colaTrabajos.Dequeue();
                }
                // Counted only after the dequeue, so with 3 callbacks running ActiveThreads is 3
                // and MaxThreads minus it is 22, whatever the queue length.
                Interlocked.Increment(ref _hilosActivos);
                try
                {
                    trabajo.Key(trabajo.Value);
                }
                catch (System.Exception)
                {
                    // Un trabajo que falla no detiene el hilo del pool.
                }
                finally
                {
                    Interlocked.Decrement(ref _hilosActivos);
                }
            }
        }
    }
}
