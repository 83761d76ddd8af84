using System;
using System.Configuration;
using System.Data;
using System.Reflection;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;

namespace EVROLIN.HG.Proceso
{
    /// <summary>
    /// Clase base de los procesos.
    /// </summary>
    public class BasePrc : IDisposable
    {
        /// <summary>
        /// Shared with derived processes and set to null by Dispose; this class does not dispose
        /// the Motor itself.
        /// </summary>
        public Motor Motor;

        /// <summary>
        /// Administrador de las validaciones
        /// </summary>
        private ExcepcionGeneral _Validacion = null; public ExcepcionGeneral Validacion { get { if (_Validacion == null) _Validacion = new ExcepcionGeneral(); return _Validacion; } }

        private bool bIsDisposed = false;

        public BasePrc(Motor MotorBD)
        {
            Motor = MotorBD;
        }

        /// <summary>
        /// Liberación de la clase.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Sobrecarga del metodo Dispose, para dejarlo en un estado óptimo.
        /// </summary>
        /// <param name="disposing">disposing=true: el origen del Dispose es interno de la clase. disposing=false: el origen del Dispose es otro que la clase.</param>
        protected virtual void Dispose(bool disposing)
        {
            // The flag only guards the managed-cleanup block. Motor is cleared on every call.
            if (!bIsDisposed)
            {
                if (disposing)
                {
                    // Free other state (managed objects).
                }
            }

            Motor = null;
            this.bIsDisposed = true;
        }

        /// <summary>
        /// The finalizer passes false, so derived overrides must not touch other managed objects in
        /// that case.
        /// </summary>
        ~BasePrc()
        {
            this.Dispose(false);
        }

        /// <summary>
        /// Dado un objeto, se crea un string con la serialización en las propiedades
        /// </summary>
        /// <param name="Objeto">El objeto a serializar.</param>
        protected string SerializarObjetoUrl(object Objeto)
        {
            // Each public property with a non-null value becomes name=value, with the value
            // escaped and the name not. For example, {A=1, B=null} yields "A=1&", trimmed to
            // "A=1".
            string sSubmit = string.Empty;
            PropertyInfo[] properties = Objeto.GetType().GetProperties();
            for (int i = 0; i < properties.Length; i++)
            {
                if (properties[i].GetValue(Objeto) != null)
                {
                    sSubmit += properties[i].Name + "=" + Uri.EscapeDataString(properties[i].GetValue(Objeto).ToString());
                    if (i < properties.Length - 1) sSubmit += "&";
                }
            }
            if (sSubmit.Length > 0 && sSubmit.Substring(sSubmit.Length - 1).Equals("&"))
            {
                sSubmit = sSubmit.TrimEnd('&');
            }
            return sSubmit;
        }

        protected string LeerAppSetting(string Llave)
        {
            // Returns null when the key is absent.
            string sAppLlave = ConfigurationManager.AppSettings[Llave];
            return sAppLlave;
        }
    }
}
