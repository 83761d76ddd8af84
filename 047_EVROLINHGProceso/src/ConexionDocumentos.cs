using System;
using System.ComponentModel;
using System.Net;
using System.Runtime.InteropServices;

namespace EVROLIN.HG.Proceso
{
    /// <summary>
    /// Conexión a la carpeta compartida del NAS (servidor) con las credenciales dadas, abierta mientras dura el using.
    /// En Windows la abre y la cierra con WNetAddConnection2/WNetCancelConnection2; en otro sistema la carpeta
    /// se lee como ruta ya montada y no hay nada que abrir.
    /// </summary>
    public class ConexionDocumentos : IDisposable
    {
        private readonly string _servidor;
        private readonly bool _conectado;

        public ConexionDocumentos(string servidor, NetworkCredential credenciales)
        {
            _servidor = servidor;
            if (Environment.OSVersion.Platform != PlatformID.Win32NT) return;

            var recurso = new RecursoRed { Tipo = 1, NombreRemoto = servidor };
            int resultado = WNetAddConnection2(recurso, credenciales.Password, credenciales.UserName, 0);
            if (resultado != 0) throw new Win32Exception(resultado, "No se pudo conectar a " + servidor);
            _conectado = true;
        }

        public void Dispose()
        {
            if (_conectado) WNetCancelConnection2(_servidor, 0, true);
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private class RecursoRed
        {
            public int Alcance;
            public int Tipo;
            public int TipoVisual;
            public int Uso;
            public string NombreLocal;
            public string NombreRemoto;
            public string Comentario;
            public string Proveedor;
        }

        [DllImport("mpr.dll", CharSet = CharSet.Unicode)]
        private static extern int WNetAddConnection2(RecursoRed recurso, string clave, string usuario, int opciones);

        [DllImport("mpr.dll", CharSet = CharSet.Unicode)]
        private static extern int WNetCancelConnection2(string nombre, int opciones, bool forzar);
    }
}
