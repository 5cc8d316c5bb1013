/*
 * Event data carrying the license record an event refers to.
 */
namespace Container
{
    using System;

    public class LicenseEventArgs : EventArgs
    {
        public LicenseInfo LicenseInfo { get; set; }
    }
}
