/*
 * Event arguments that carry one settable SystemInfo value to event handlers.
 */
using System;

namespace Container
{
    public class InitInfoEventArgs : EventArgs
    {
        public  SystemInfo Info { get; set; }
    }
}
