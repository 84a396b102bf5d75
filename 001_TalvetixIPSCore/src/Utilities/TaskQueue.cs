/*
 * Limits how many asynchronous operations run at once. Each Enqueue waits for a SemaphoreSlim slot
 * and only then calls the generator, so the work does not start early. The slot is released in
 * finally, so a failing task still frees it. With quantity 1, the operations run one after
 * another.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Talvetix.IPS.Core.Utilities
{
    public class TaskQueue
    {
        private SemaphoreSlim semaphore;

        public TaskQueue(int quantity)
        {
            this.semaphore = new SemaphoreSlim(quantity);
        }

        public async Task<T> Enqueue<T>(Func<Task<T>> taskGenerator)
        {            
            await semaphore.WaitAsync();
            try
            {
                return await taskGenerator();
            }
            finally
            {
                semaphore.Release();
            }
        }

        public async Task Enqueue(Func<Task> taskGenerator)
        {
            await semaphore.WaitAsync();
            try
            {
                await taskGenerator();
            }
            finally
            {
                semaphore.Release();
            }
        }
    }
}
