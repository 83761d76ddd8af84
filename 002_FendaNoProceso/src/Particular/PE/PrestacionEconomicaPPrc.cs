/*
 * Handles a prestación económica's documents and workflow steps against a database chosen by
 * benefit code or entity code. Document reads look up or accept a path and file name and download
 * the file as a stream from the DocumentoSP endpoint under HumanoELUrl. Step transitions read the
 * benefit's latest process row, work out the new state and pending step, and hand everything to
 * one data-layer call. Dispose releases the PrestacionEconomicaPBD built in the constructor.
 */
using FendaNo.BD;
using FendaNo.BD.Contexto;
using FendaNo.BD.Particular.PE;
using FendaNo.Comun;
using FendaNo.Modelo;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.Particular.PE;
using FendaNo.Modelo.PE.PEParticular;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Security;
using System.Text.Json;
using System.Threading.Tasks;

namespace FendaNo.Proceso.Particular.PE;

    public class PrestacionEconomicaPPrc : BasePrc, IDisposable
    {
        PrestacionEconomicaPBD _prestacionEconomicaPBD;

        /// <summary>
        /// Keyed by benefit code; the step transitions below build their lookup instance with this
        /// constructor.
        /// </summary>
        public PrestacionEconomicaPPrc(Motor motor, decimal codPrestacionEconomica) : base(motor)
        {
            string cadenaConexion = Conexion.ObtenerCadenaConexionXPrestacion(motor, codPrestacionEconomica);
            PEParticularContexto PEPContexto = new PEParticularContexto(cadenaConexion, motor.Settings);
            _prestacionEconomicaPBD = new PrestacionEconomicaPBD(motor, PEPContexto);
        }
        /// <summary>
        /// Keyed by entity code; the third argument only selects this overload.
        /// </summary>
        public PrestacionEconomicaPPrc(Motor motor, decimal codEntidad, object obj) : base(motor)
        {
            string cadenaConexion = Conexion.ObtenerCadenaConexionXEntidad(motor, codEntidad);
            PEParticularContexto PEPContexto = new PEParticularContexto(cadenaConexion, motor.Settings);
            _prestacionEconomicaPBD = new PrestacionEconomicaPBD(motor, PEPContexto);
        }

        public void Dispose()
        {
            _prestacionEconomicaPBD?.Dispose();
        }

        public async Task<PrestacionDocumento_MPE> SeleccionarPrestacionDocumentoAsync(decimal codPrestacionEconomica, decimal codTipoDocumento)
        {
            return await _prestacionEconomicaPBD.SeleccionarPrestacionDocumentoAsync(codPrestacionEconomica, codTipoDocumento);
        }

        public async Task<PrestacionActo_MPE> SeleccionarPrestacionActoAsync(decimal codPrestacionActo)
        {
            return await _prestacionEconomicaPBD.SeleccionarPrestacionActoAsync(codPrestacionActo);
        }

        public async Task<List<ProcesoPrestacion_MPE>> SeleccionarProcesoPrestacionListaAsync(decimal codPrestacionEconomica)
        {
            return await _prestacionEconomicaPBD.SeleccionarProcesoPrestacionListaAsync(codPrestacionEconomica);
        }

        public async Task<ProcesoAccion_MPE> SeleccionarProcesoAccionAsync(decimal codProcesoPaso, decimal codEstadoPaso)
        {
            return await _prestacionEconomicaPBD.SeleccionarProcesoAccionAsync(codProcesoPaso, codEstadoPaso);
        }

        public async Task<Stream> CargarDocumentoSP(decimal codPrestacionEconomica, decimal codTipoDocumento)
        {
            PrestacionDocumento_MPE prestacionDocumento = await SeleccionarPrestacionDocumentoAsync(codPrestacionEconomica, codTipoDocumento);
            // A missing document record stops here with an ApplicationException before any HTTP
            // call.
            if (prestacionDocumento == null) throw new ApplicationException("No se encontró el documento");

            // The global protocol setting is only overwritten when it is not SystemDefault; e.g.
            // Tls11 becomes Tls12, while SystemDefault is left as is.
            if (ServicePointManager.SecurityProtocol != SecurityProtocolType.SystemDefault)
            {
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            }

            using (var httpClient = new HttpClient())
            {
                string urlBase = Motor.Settings.ClienteHttpConfig.HumanoELUrl;
                // urlBase is joined directly to "api/", so HumanoELUrl must end with a slash. Null
                // path or name become empty and both are escaped, e.g. "a b/c.pdf" becomes
                // "a%20b%2Fc.pdf"; tipoDocumento is always P.
                string urlApi = $"{urlBase}api/DocumentoSP?codigo={codPrestacionEconomica}&ruta={Uri.EscapeDataString(prestacionDocumento.RUTA ?? string.Empty)}&archivoNombre={Uri.EscapeDataString(prestacionDocumento.NOMBRE ?? string.Empty)}&tipoDocumento=P";

                HttpResponseMessage response = await httpClient.GetAsync(urlApi);
                // A non-success status throws with the reason phrase instead of returning a
                // stream.
                if (response.IsSuccessStatusCode)
                {
                    return await response.Content.ReadAsStreamAsync();
                }
                else
                {
                    throw new ApplicationException(response.ReasonPhrase);
                }
            }
        }

        /// <summary>
        /// Same request as above, with code, path and name taken from the acto record instead of a
        /// document lookup.
        /// </summary>
        public async Task<Stream> CargarDocumentoSP(PrestacionActo_MPE prestacionActo)
        {
            if (ServicePointManager.SecurityProtocol != SecurityProtocolType.SystemDefault)
            {
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            }

            using (var httpClient = new HttpClient())
            {
                string urlBase = Motor.Settings.ClienteHttpConfig.HumanoELUrl;
                string urlApi = $"{urlBase}api/DocumentoSP?codigo={prestacionActo.CODPRESTACIONECONOMICA}&ruta={Uri.EscapeDataString(prestacionActo.RUTA ?? string.Empty)}&archivoNombre={Uri.EscapeDataString(prestacionActo.NOMBRE ?? string.Empty)}&tipoDocumento=P";

                HttpResponseMessage response = await httpClient.GetAsync(urlApi);
                if (response.IsSuccessStatusCode)
                {
                    return await response.Content.ReadAsStreamAsync();
                }
                else
                {
                    throw new ApplicationException(response.ReasonPhrase);
                }
            }
        }

        /// <summary>
        /// Variant for callers that already hold path and name; its error message also includes the
        /// requested URL.
        /// </summary>
        public async Task<Stream> CargarDocumentoSP(decimal codPrestacionEconomica, string ruta, string nombre)
        {
            if (ServicePointManager.SecurityProtocol != SecurityProtocolType.SystemDefault)
            {
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            }

            using (var httpClient = new HttpClient())
            {
                string urlBase = Motor.Settings.ClienteHttpConfig.HumanoELUrl;
                string urlApi = $"{urlBase}api/DocumentoSP?codigo={codPrestacionEconomica}&ruta={Uri.EscapeDataString(ruta ?? string.Empty)}&archivoNombre={Uri.EscapeDataString(nombre ?? string.Empty)}&tipoDocumento=P";

                HttpResponseMessage response = await httpClient.GetAsync(urlApi);
                if (response.IsSuccessStatusCode)
                {
                    return await response.Content.ReadAsStreamAsync();
                }
                else
                {
                    throw new ApplicationException(response.ReasonPhrase + ". Url consultada: " + urlApi);
                }
            }
        }

        /// <summary>
        /// Advances the workflow: the benefit's current step plus the outcome estadoPaso decide the
        /// new benefit state and, when configured, the next pending step.
        /// </summary>
        public async Task TransaccionSiguientePaso(decimal codPrestacionEconomica, decimal estadoPaso)
        {
            PrestacionEconomicaPPrc prestacionEconomicaPPrc = new PrestacionEconomicaPPrc(Motor, codPrestacionEconomica);
            List<ProcesoPrestacion_MPE> procesoPrestacionLista = await prestacionEconomicaPPrc.SeleccionarProcesoPrestacionListaAsync(codPrestacionEconomica);
            // The row with the highest CODPROCESOPRESTACION is taken as the current step; e.g.
            // codes 10, 12 and 11 select 12.
            ProcesoPrestacion_MPE procesoPrestacion = procesoPrestacionLista.OrderByDescending(x => x.CODPROCESOPRESTACION).FirstOrDefault();

            // The action is looked up by the current row's step and the outcome state passed in.
            ProcesoAccion_MPE procesoAccion = await prestacionEconomicaPPrc.SeleccionarProcesoAccionAsync(procesoPrestacion.CODPROCESOPASO, estadoPaso);

            decimal? codEstadoPrestacion = null;
            ProcesoPrestacion_MPE procesoPrestacionNuevo = null;
            // With no action configured, both the new state and the new row stay null and reach
            // the data layer as null.
            if (procesoAccion != null)
            {
                codEstadoPrestacion = procesoAccion.CODESTADOPRESTACION;
                // A new row is built only when the action names a following step; it starts
                // pending and carries the action's benefit state.
                if (procesoAccion.CODPROCESOPASOSIGUIENTE.HasValue)
                    procesoPrestacionNuevo = new ProcesoPrestacion_MPE
                    {
                        CODPRESTACIONECONOMICA = codPrestacionEconomica,
                        CODPROCESOPASO = procesoAccion.CODPROCESOPASOSIGUIENTE.Value,
                        CODESTADOPASO = 1, // PENDIENTE
                        CODESTADOPRESTACION = codEstadoPrestacion.Value
                    };
            }

            // The current row's code and estadoPaso go with the new state and optional row into
            // one data-layer call, together with Motor.Usuario.
            await _prestacionEconomicaPBD.TransaccionSiguientePaso(codPrestacionEconomica, codEstadoPrestacion, procesoPrestacion.CODPROCESOPRESTACION, estadoPaso, procesoPrestacionNuevo, this.Motor.Usuario);
        }

        /// <summary>
        /// Unlike TransaccionSiguientePaso, no action is looked up: the benefit always returns to
        /// the approved administrative act state and a pending manual-approval step is added.
        /// </summary>
        public async Task RegresarActoAdministrativoAprobado(decimal codPrestacionEconomica, decimal estadoPaso)
        {
            PrestacionEconomicaPPrc prestacionEconomicaPPrc = new PrestacionEconomicaPPrc(Motor, codPrestacionEconomica);
            List<ProcesoPrestacion_MPE> procesoPrestacionLista = await prestacionEconomicaPPrc.SeleccionarProcesoPrestacionListaAsync(codPrestacionEconomica);
            ProcesoPrestacion_MPE procesoPrestacion = procesoPrestacionLista.OrderByDescending(x => x.CODPROCESOPRESTACION).FirstOrDefault();

            decimal codEstadoPrestacion = (decimal)FendaNo.Modelo.PE.EnumEstadoPrestacion.ActoAdministrativoAprobado;

            ProcesoPrestacion_MPE procesoPrestacionNuevo = 
                new ProcesoPrestacion_MPE
                {
                    CODPRESTACIONECONOMICA = codPrestacionEconomica,
                    CODPROCESOPASO = (decimal)eProcesoPasoPrestacionEconomica.ActoAdministrativoAprobadoManual,
                    CODESTADOPASO = 1, // PENDIENTE
                    CODESTADOPRESTACION = codEstadoPrestacion
                };

            // The latest row's code and estadoPaso are passed with the fixed state and new row to
            // a separate data-layer method.
            await _prestacionEconomicaPBD.RegresarActoAdministrativoSiguientePaso(codPrestacionEconomica, codEstadoPrestacion, procesoPrestacion.CODPROCESOPRESTACION, estadoPaso, procesoPrestacionNuevo, this.Motor.Usuario);
        }

        /// <summary>
        /// Passes the schedule codes as one text value together with the entity code.
        /// </summary>
        public async Task<List<ResultadoPagoViewModel>> SeleccionarResultadoPago(string codCronogramaTexto, decimal codEntidad)
        {
            return await _prestacionEconomicaPBD.SeleccionarResultadoPago(codCronogramaTexto, codEntidad);
        }
    }
