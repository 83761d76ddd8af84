/*
 * Writes error and information entries to the log store through LogBD, stamping each with the
 * current time and Motor's user, and reads the stored list back. InsertarError trims its fields to
 * fit and catches exceptions raised while building or inserting the entry, returning a message
 * instead. InsertarInformacion has no such guard.
 */
using FendaNo.BD;
using FendaNo.BD.AH;
using FendaNo.Comun;
using FendaNo.Modelo;
using FendaNo.Modelo.AH;
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Threading.Tasks;

namespace FendaNo.Proceso.AH
{
    public class LogPrc : BasePrc
    {
        private readonly LogBD _logBD;

        public LogPrc(Motor motor) : base(motor)
        {
            _logBD = new LogBD(motor);
        }

        #region Error

        /// <summary>
        /// Returns the full exception message text on success, even though the stored MENSAJE is
        /// cut to its first 1000 characters, as is the stack-trace description.
        /// </summary>
        public string InsertarError(Exception exception, string area, string controlador, string accion)
        {
            string cadenaMensaje = "";
            try
            {
                cadenaMensaje = Util.ObtenerCadenaMensajeException(exception);
                string mensaje = cadenaMensaje;
                string descripcion = "StackTrace: " + exception?.StackTrace;
                if (cadenaMensaje.Length > 1000)
                    mensaje = cadenaMensaje.Substring(0, 1000);
                if (descripcion.Length > 1000)
                    descripcion = descripcion.Substring(0, 1000);
                Log_MFM Log = new Log_MFM
                {
                    TIPO = EnumTipoLog.Error.ToString(),
                    MENSAJE = mensaje,
                    DESCRIPCION = descripcion,
                    AREA = area,
                    CONTROLADOR = controlador,
                    ACCION = accion,
                    FECHA = DateTime.Now,
                    USUARIO = Motor.Usuario
                };

                _logBD.Insertar(Log);

                return cadenaMensaje;
            }
            catch (Exception ex)
            {
                string cadenaMensajeDetalle = Util.ObtenerCadenaMensajeException(ex);
                // cadenaMensaje starts as an empty string, so if reading the original exception's
                // message is what failed, the result begins with "Error: ." followed by the
                // logging error.
                cadenaMensajeDetalle = $"Error: {cadenaMensaje}. Error Log: {cadenaMensajeDetalle}";
                Console.WriteLine(cadenaMensajeDetalle);

                return cadenaMensajeDetalle;
            }
        }

        #endregion

        #region Informacion

        public void InsertarInformacion(string mensaje, string descripcion)
        {
            // The description is capped at 2000 characters here, twice the error path's limit;
            // area, controller and action stay unset.
            if (descripcion.Length > 2000)
                descripcion = descripcion.Substring(0, 2000);
            Log_MFM Log = new Log_MFM
            {
                TIPO = EnumTipoLog.Informacion.ToString(),
                MENSAJE = mensaje,
                DESCRIPCION = descripcion,
                FECHA = DateTime.Now,
                USUARIO = Motor.Usuario
            };

            _logBD.Insertar(Log);
        }

        #endregion

        #region Lista

        public async Task<List<Log_MFM>> SeleccionarLista()
        {
            return await _logBD.SeleccionarLista();
        }

        #endregion
    }
}
