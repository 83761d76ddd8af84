/*
 * Connects to a network share with given credentials when constructed and disconnects when
 * disposed. A failed connect throws Win32Exception carrying the native error code, so no object is
 * returned. Wrapping the object in a using block closes the connection even if the work on the
 * share throws.
 */
using System;
using System.ComponentModel;
using System.Net;
using System.Runtime.InteropServices;

namespace EvbeLio.FM.Proceso
{
    /// <summary>
    /// Opens a connection to a network share with the given credentials for the life of the object
    /// (Windows WNetAddConnection2), and closes it on Dispose.
    /// </summary>
    public class ConnectToSharedFolder : IDisposable
    {
        /// <summary>
        /// Kept so Dispose can cancel the connection by the same remote name.
        /// </summary>
        private readonly string _networkName;

        public ConnectToSharedFolder(string networkName, NetworkCredential credentials)
        {
            _networkName = networkName;

            // LocalName is left null, so the share is connected without mapping a local drive
            // letter.
            var netResource = new NetResource
            {
                Scope = 2,
                ResourceType = 1,
                DisplayType = 3,
                RemoteName = networkName
            };

            // For example, Domain "CORP" and UserName "svc" give "CORP\svc"; an empty domain
            // passes the user name alone.
            var userName = string.IsNullOrEmpty(credentials.Domain)
                ? credentials.UserName
                : string.Format(@"{0}\{1}", credentials.Domain, credentials.UserName);

            // A nonzero return is a Windows error code, which is passed into the Win32Exception
            // thrown below.
            var result = WNetAddConnection2(netResource, credentials.Password, userName, 0);

            if (result != 0)
            {
                throw new Win32Exception(result, "Error conectando a la carpeta compartida " + networkName);
            }
        }

        public void Dispose()
        {
            // force true closes the connection even with files still open. The return value is
            // ignored, so Dispose never throws on a failed disconnect.
            WNetCancelConnection2(_networkName, 0, true);
        }

        [DllImport("mpr.dll")]
        private static extern int WNetAddConnection2(NetResource netResource, string password, string username, int flags);

        [DllImport("mpr.dll")]
        private static extern int WNetCancelConnection2(string name, int flags, bool force);

        /// <summary>
        /// Sequential layout keeps the fields in this order for the native call, so they must not
        /// be reordered. Being a class, it is passed to native code by reference.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private class NetResource
        {
            public int Scope;
            public int ResourceType;
            public int DisplayType;
            public int Usage;
            public string LocalName;
            public string RemoteName;
            public string Comment;
            public string Provider;
        }
    }
}
