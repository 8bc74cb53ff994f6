/*
 * Marshals delegates onto the SynchronizationContext held in its static property. Send waits for
 * the callback to finish, while Post queues it and returns. When no context has been set, every
 * overload runs the delegate inline on the calling thread, so Post then behaves synchronously. The
 * Action overloads wrap the delegate in a callback that ignores its state argument.
 */
using System;
using System.Threading;

namespace BMS.ViewModels
{
    public static class UiHelper
    {
        public static SynchronizationContext SynchronizationContext { get; set; }

        public static void Send(SendOrPostCallback d, object state)
        {
            if (SynchronizationContext == null)
            {
                d(state);
            }
            else
            {
                SynchronizationContext.Send(d, state);
            }
        }

        public static void Post(SendOrPostCallback d, object state)
        {
            if (SynchronizationContext == null)
            {
                d(state);
            }
            else
            {
                SynchronizationContext.Post(d, state);
            }
        }

        public static void Post(Action d)
        {
            if (SynchronizationContext == null)
            {
                d();
            }
            else
            {
                SynchronizationContext.Post((object o) => d(), null);
            }
        }

        public static void Send(Action d)
        {
            if (SynchronizationContext == null)
            {
                d();
            }
            else
            {
                SynchronizationContext.Send((object o) => d(), null);
            }
        }
    }
}
