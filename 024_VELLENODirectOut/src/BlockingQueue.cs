using System;
using System.Collections.Generic;

using System.Collections;
using System.Threading;

namespace VELLENODirectOut
{
    public class BlockingQueue<T> : IDisposable
    {
        // Create a queue object
        private Queue<T> _queue = new Queue<T>();

        // Declare semaphore object which represents number of items in Queue
        private Semaphore _semaphore = new Semaphore(0, int.MaxValue);

        public void Enqueue(T data)
        {
            // Validate supplied value
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            //lock queue - protects readers and writers
            lock (_queue)
            {
                // Add item to the Queue once lock has been granted
                _queue.Enqueue(data);
            }

            // Inidicate to the Semaphore that an item has been added to queue
            // effectily increments the 'count'
            _semaphore.Release();
        }

        public int Count
        {
            get
            {
                //lock queue - protects readers and writers
                lock (_queue)
                {
                    return _queue.Count;
                }
            }
        }

        public T Dequeue()
        {
            // The following call blocks if _semaphore's count =0
            // If count > 0 it decrements the count and allows the code to continue executing
            _semaphore.WaitOne();

            //lock queue - protects readers and writers
            lock (_queue)
            {
                // Remove item from the Queue if lock has been granted
                return _queue.Dequeue();
            }
        }

        void IDisposable.Dispose()
        {
            if (_semaphore != null)
            {
                _semaphore.Close();
                _semaphore = null;
            }
        }
    }
}
