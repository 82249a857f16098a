// Stand-in of the host's desktop and travel-data libraries (Fenvato.DesktopHelper,
// Fenvato.TravelData): there is no desktop window on this machine, so none is found.
using System;
using System.Collections.Generic;

namespace Fenvato.DesktopHelper
{
    public class GalileoDesktop
    {
        private static readonly GalileoDesktop instance = new GalileoDesktop();

        public static GalileoDesktop Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// The desktop's main window handle, 0 when there is none.
        /// </summary>
        public int GetMainHandle()
        {
            return 0;
        }

        /// <summary>
        /// The id of the process that owns the window, 0 when there is none.
        /// </summary>
        public int GetProcessId(int windowHandle)
        {
            return 0;
        }
    }

    /// <summary>
    /// The top-level windows of the session.
    /// </summary>
    public class Windows
    {
        public Windows()
        {
            this.Collection = new List<WindowInfo>();
        }

        public List<WindowInfo> Collection { get; private set; }
    }

    public class WindowInfo
    {
        public string Title { get; set; }
    }
}

namespace Fenvato.TravelData
{
    public class TransactionInProgressException : Exception
    {
    }
}
