/*
 * Passes process, indicator, alert and log work to one FendaNo.BD.FM.ProcesoBD, created in the
 * constructor from the given context and motor and shared by every method. Indicator data starts
 * in two per-state count queries. ObtenerIndicadoresAsync maps their rows into IndicadorSimple_M
 * lists, and CargarIndicadores stores each list as JSON. The logging methods build Log_MFM rows
 * with fixed area, controller, action and user values, and write to the console when the error
 * insert itself fails. Two configuration reads use SeleccionarAliasNumeroDet entries under
 * "PROCON".
 */
using FendaNo.BD.AH;
using FendaNo.BD.Contexto;
using FendaNo.BD.FM;
using FendaNo.Comun;
using FendaNo.Modelo.AH;
using FendaNo.Modelo.FM;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace FendaNo.Proceso.FM
{
    public class ProcesoPrc
    {
        #region Parametros

        private readonly FendaNo.BD.FM.ProcesoBD _procesoBD;

        #endregion

        #region Constructor

        public ProcesoPrc(ProcesoContexto contexto, BD.Motor motor)
        {
            _procesoBD = new FendaNo.BD.FM.ProcesoBD(contexto, motor);
        }

        #endregion 

        #region Métodos

        public async Task<List<FendaNo.Modelo.FM.Proceso_MFM>> SeleccionarProcesoXFecha(DateTime fecha)
        {
            return await _procesoBD.SeleccionarProcesoXFecha(fecha);
        }

        public async Task ActualizarFechaProximaEjecucion(decimal codProceso)
        {
            await _procesoBD.ActualizarFechaProximaEjecucion(codProceso);
        }

        /// <summary>
        /// Stores prestación counts under indicator 1 and novedad counts under indicator 2; an
        /// empty result is serialized as "[]" and still written.
        /// </summary>
        public async Task CargarIndicadores()
        {
            IndicadoresSimple_M modelo = await ObtenerIndicadoresAsync();

            string json = Newtonsoft.Json.JsonConvert.SerializeObject(modelo.PrestacionXEstado);
            await _procesoBD.ActualizarIndicador(1, json);

            json = Newtonsoft.Json.JsonConvert.SerializeObject(modelo.NovedadXEstado);
            await _procesoBD.ActualizarIndicador(2, json);
        }

        public async Task CargarAlertas()
        {
            await _procesoBD.CargarAlertas(); 
        }

        /// <summary>
        /// Runs the two queries one after the other, not concurrently, so the shared ProcesoBD is
        /// used in sequence.
        /// </summary>
        public async Task<IndicadoresSimple_M> ObtenerIndicadoresAsync()
        {
            IndicadoresSimple_M indicadores = new IndicadoresSimple_M();
            indicadores.PrestacionXEstado = await ObtenerIndicadorPrestacionXEstadoAsync();
            indicadores.NovedadXEstado = await ObtenerIndicadorNovedadXEstadoAsync();

            return indicadores;
        }

        public async Task<List<IndicadorSimple_M>> ObtenerIndicadorPrestacionXEstadoAsync()
        {
            List<PrestacionXEstado_M> lista = await _procesoBD.ObtenerPrestacionXEstadoAsync();

            // A null or empty query result becomes an empty list, so callers never receive null;
            // each row maps its state code to Id, Cantidad to Can and CantidadRegistros to CanReg.
            if (lista != null && lista.Count > 0)
            {
                return lista.Select(x => new IndicadorSimple_M
                {
                    Id = x.CodEstadoPrestacion,
                    Can = x.Cantidad,
                    CanReg = x.CantidadRegistros,
                }).ToList();
            }
            return new List<IndicadorSimple_M>();
        }

        public async Task<List<IndicadorSimple_M>> ObtenerIndicadorNovedadXEstadoAsync()
        {
            List<NovedadXEstado_M> lista = await _procesoBD.ObtenerNovedadXEstadoAsync();

            // Same null and empty handling and field mapping as the prestación version, keyed by
            // the novedad state code.
            if (lista != null && lista.Count > 0)
            {
                return lista.Select(x => new IndicadorSimple_M
                {
                    Id = x.CodEstadoNovedad,
                    Can = x.Cantidad,
                    CanReg = x.CantidadRegistros,
                }).ToList();
            }
            return new List<IndicadorSimple_M>();
        }

        public async Task<List<Alerta2ViewModel>> ObtenerAlertasXUsuario(string usuario)
        {
            return await _procesoBD.ObtenerAlertasXUsuario(usuario);
        }

        /// <summary>
        /// Returns the full exception text when the insert succeeds, or a combined text that is
        /// also written to the console when it fails; errors are caught here rather than rethrown.
        /// </summary>
        public async Task<string> InsertarLogError(Exception exception)
        {
            // Declared outside the try so the catch can still report it; it stays empty if
            // building the message is what failed.
            string mensaje = "";

            try
            {
                mensaje = Util.ObtenerCadenaMensajeException(exception);
                var mensajeGuardar = mensaje;
                var descripcion = "StackTrace: " + exception?.StackTrace;
                var descripcionGuardar = descripcion;

                // Only the stored copies are cut to 1000 characters: a 1500-character message
                // saves its first 1000, while the caller still gets all 1500.
                if (mensaje.Length > 1000) mensajeGuardar = mensaje.Substring(0, 1000);
                if (descripcion.Length > 1000) descripcionGuardar = descripcion.Substring(0, 1000);


                var modelo = new Log_MFM()
                {
                    TIPO = EnumTipoLog.Error.ToString(),
                    MENSAJE = mensajeGuardar,
                    DESCRIPCION = descripcionGuardar,
                    FECHA = DateTime.Now,
                    AREA = "AH",
                    CONTROLADOR = "Proceso",
                    ACCION = "EjecutarProcesos",
                    USUARIO = "humano"
                };

                await this._procesoBD.InsertarLog(modelo);

                return mensaje;
            }
            catch (Exception ex)
            {
                string mensajeLog = Util.ObtenerCadenaMensajeException(ex);
                // With original text X and logging failure text Y, this gives "Error: X. Error
                // Log: Y".
                mensajeLog = "Error: " + mensaje + ". Error Log: " + mensajeLog;
                Console.Out.WriteLine(mensajeLog);

                return mensajeLog;
            }
        }

        public async Task<string> InsertarLogInformacion(string mensaje, string descripcion)
        {
            try
            {
                var modelo = new Log_MFM()
                {
                    TIPO = EnumTipoLog.Informacion.ToString(),
                    MENSAJE = mensaje,
                    DESCRIPCION = descripcion,
                    FECHA = DateTime.Now,
                    AREA = "AH",
                    CONTROLADOR = "Proceso",
                    ACCION = "EjecutarProcesos",
                    USUARIO = "humano"
                };

                await this._procesoBD.InsertarLog(modelo);

                return mensaje;
            }
            catch (Exception ex)
            {
                // A failed information insert is logged as an error instead, and the caller
                // receives that error text rather than the original message.
                return await InsertarLogError(ex);
            }
        }

        public int ObtenerTiempoEspera()
        {
            var modeloAliasND = _procesoBD.SeleccionarAliasNumeroDet("PROCON", "TIEESP");

            // Only a positive numeric CODSALIDA is used: "30" returns 30, while a missing row,
            // "0", "-5" or a value failing Util.ValidarNumero returns 0.
            if (modeloAliasND != null && Util.ValidarNumero(modeloAliasND.CODSALIDA) && Convert.ToInt32(modeloAliasND.CODSALIDA) > 0)
            {
                return Convert.ToInt32(modeloAliasND.CODSALIDA);
            }
            else return 0;
        }

        public bool ProcesosActivos()
        {
            var modeloAliasND = _procesoBD.SeleccionarAliasNumeroDet("PROCON", "ACTIVO");

            // Requires CODSALIDA to equal "1" exactly; a missing row or any other text, including
            // " 1", means processes are inactive.
            if (modeloAliasND == null || modeloAliasND.CODSALIDA != "1") return false;

            return true;
        }

        #endregion 
    }
}
