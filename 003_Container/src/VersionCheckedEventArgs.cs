/*
 * Event arguments wrapping a VersionCheckInfo, raised by NewVersionChecker after each completed
 * check.
 */
using System;

namespace Container
{
    public class VersionCheckedEventArgs : EventArgs
    {
        public VersionCheckInfo VersionCheckInfo { get; set; }
    }
}
