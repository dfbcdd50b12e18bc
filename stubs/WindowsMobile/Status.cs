// Stand-in for Microsoft.WindowsMobile.Status (Windows Mobile SDK): the owner name comes from the
// setting WINDOWSMOBILE_OWNER (default: the user's name).
using System;

namespace Microsoft.WindowsMobile.Status
{
    public static class SystemState
    {
        public static string OwnerName
        {
            get { return Device.Setting("WINDOWSMOBILE_OWNER", Environment.UserName); }
        }
    }
}
