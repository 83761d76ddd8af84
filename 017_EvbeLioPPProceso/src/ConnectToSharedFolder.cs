using System;
using System.Net;
using System.Runtime.InteropServices;

namespace EvbeLio.CL.Proceso
{
    /// <summary>
    /// (Lado net48 de FendaNo.Comun.ConnectToSharedFolder, que está en el ensamblado net10.)
    /// Conexión a una carpeta compartida de red (NAS) con las credenciales dadas, mientras dura el using:
    /// en Windows la abre con WNetAddConnection2 y la cierra con WNetCancelConnection2; en otro sistema
    /// la carpeta se lee como ruta ya montada y no hay conexión que abrir.
    /// </summary>
    public class ConnectToSharedFolder : IDisposable
    {
        private readonly string _networkName;
        private readonly bool _conectado;

        public ConnectToSharedFolder(string networkName, NetworkCredential credentials)
        {
            _networkName = networkName;
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
                return;

            var netResource = new NetResource
            {
                Scope = 2,        // RESOURCE_GLOBALNET
                ResourceType = 1, // RESOURCETYPE_DISK
                DisplayType = 3,  // RESOURCEDISPLAYTYPE_SHARE
                RemoteName = networkName
            };
            var userName = string.IsNullOrEmpty(credentials.Domain)
                ? credentials.UserName
                : string.Format(@"{0}\{1}", credentials.Domain, credentials.UserName);

            var result = WNetAddConnection2(netResource, credentials.Password, userName, 0);
            if (result != 0)
                throw new ApplicationException("Error conectando a la carpeta compartida " + networkName + ". Código: " + result);
            _conectado = true;
        }

        ~ConnectToSharedFolder()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (_conectado)
                WNetCancelConnection2(_networkName, 0, true);
        }

        [DllImport("mpr.dll")]
        private static extern int WNetAddConnection2(NetResource netResource, string password, string username, int flags);

        [DllImport("mpr.dll")]
        private static extern int WNetCancelConnection2(string name, int flags, bool force);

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
