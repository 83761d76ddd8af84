/*
 * Wraps the novedad workflow tables (process rows, step states, actions) plus a few lookups,
 * against a database chosen at construction by novedad code or entity code. Methods ending in Api
 * read the entity's USARAPI flag: when it is "S" they post a request to the configured remote API,
 * otherwise they fall through to the matching local method, which calls NovedadPBD on the context
 * built here. The local insert and state update pass Motor.Usuario along. Dispose releases the
 * NovedadPBD built in the constructor.
 */
using FendaNo.BD;
using FendaNo.BD.Contexto;
using FendaNo.BD.Particular.FM;
using FendaNo.Comun.Enums;
using FendaNo.Modelo;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.Particular.FM;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.PEParticular;
using Ciudad_MH = FendaNo.Modelo.Particular.FM.Ciudad_MH;

namespace FendaNo.Proceso.Particular.FM
{
    public class NovedadPPrc : BasePrc, IDisposable
    {
        NovedadPBD _novedadPBD;

        /// <summary>
        /// Resolves the connection string from the novedad code, so every later query runs against
        /// the database Conexion associates with that code.
        /// </summary>
        public NovedadPPrc(Motor motor, decimal codNovedad) : base(motor)
        {
            string cadenaConexion = Conexion.ObtenerCadenaConexionXNovedad(motor, codNovedad);
            FMParticularContexto FMPContexto = new FMParticularContexto(cadenaConexion, Motor.Settings);
            _novedadPBD = new NovedadPBD(motor, FMPContexto);
        }
        /// <summary>
        /// Same wiring as the constructor above but keyed by entity code; the third argument only
        /// selects this overload, since both take a Motor and a decimal.
        /// </summary>
        public NovedadPPrc(Motor motor, decimal codEntidad, object obj) : base(motor)
        {
            string cadenaConexion = Conexion.ObtenerCadenaConexionXEntidad(motor, codEntidad);
            FMParticularContexto FMPContexto = new FMParticularContexto(cadenaConexion, Motor.Settings);
            _novedadPBD = new NovedadPBD(motor, FMPContexto);
        }

        public void Dispose()
        {
            _novedadPBD?.Dispose();
        }

        /// <summary>
        /// entidad must not be null, because its USARAPI flag is read first. The comparison is
        /// exact and case-sensitive: "S" goes remote, while "s", "N" or null use the local lookup
        /// by codProcesoNovedad alone.
        /// </summary>
        public async Task<ProcesoNovedad_MFM> SeleccionarProcesoNovedadAsyncAPI(decimal codProcesoNovedad, decimal codNovedad,Entidad_MH entidad)
        {
            if(entidad.USARAPI == "S")
            {
                var url = Motor.Settings.ClienteHttpConfig.ApiDorlenexUrl;
                var uri = Motor.Settings.ClienteHttpConfig.ApiGALBEDEXUriSeleccionarProcesoNovedad;
                var request = new SeleccionarProcesoNovedadRequest();
                request.CodNovedad = codNovedad;
                request.CodProcesoNovedad = codProcesoNovedad;

                // The remote call receives both codes, whereas the local branch below looks up
                // only codProcesoNovedad; base URL and route come from ClienteHttpConfig.
                ProcesoNovedad_MFM resultado = await ClienteHttp.ApiDorlenex.ClienteApiDorlenex.ConsumirApi<ProcesoNovedad_MFM, SeleccionarProcesoNovedadRequest>(MetodosHttpEnum.Post, request, Motor, url, uri);

                return resultado;
            }
            else
            {
                return await SeleccionarProcesoNovedadAsync(codProcesoNovedad);
            }
            
        }

        public async Task<ProcesoNovedad_MFM> SeleccionarProcesoNovedadAsync(decimal codProcesoNovedad)
        {
            return await _novedadPBD.SeleccionarProcesoNovedadAsync(codProcesoNovedad);
        }

        public async Task<decimal> ActualizarEstadoProcesoNovedadAsync(decimal codProcesoNovedad, decimal codEstadoPaso)
        {
            // Passes Motor.Usuario along with the step and state codes; the decimal returned is
            // whatever the data layer reports.
            return await _novedadPBD.ActualizarEstadoProcesoNovedadAsync(codProcesoNovedad, codEstadoPaso, Motor.Usuario);
        }

        public async Task<decimal> ActualizarEstadoProcesoNovedadAsyncApi(decimal codProcesoNovedad, decimal codEstadoPaso,Entidad_MH entidad)
        {
            if(entidad.USARAPI == "S")
            {
                var url = Motor.Settings.ClienteHttpConfig.ApiDorlenexUrl;
                var uri = Motor.Settings.ClienteHttpConfig.ApiGALBEDEXUriActualizarProcesoNovedad;

                var request = new ActualizarProcesoNovedadRequest();
                request.CodProcesoNovedad = codProcesoNovedad;
                request.CodEstadoPaso = codEstadoPaso;
                // Unlike the local path, the remote request also carries the entity code.
                request.CodEntidad = entidad.CODENTIDAD;

                return await ClienteHttp.ApiDorlenex.ClienteApiDorlenex.ConsumirApi<decimal, ActualizarProcesoNovedadRequest>(MetodosHttpEnum.Post, request, Motor, url, uri);
            }
            else
            {
                return await ActualizarEstadoProcesoNovedadAsync(codProcesoNovedad, codEstadoPaso);
            }
            
        }

        public async Task<List<ProcesoNovedad_MFM>> SeleccionarProcesoNovedadListaAsync(decimal codNovedad)
        {
            return await _novedadPBD.SeleccionarProcesoNovedadListaAsync(codNovedad);
        }

        /// <summary>
        /// Finds the action configured for a process step in a given step state; both branches take
        /// the same step and state codes, and only the remote one adds the entity code.
        /// </summary>
        public async Task<ProcesoAccion_MFM> SeleccionarProcesoAccionAsyncApi(decimal codProcesoPaso, decimal codEstadoPaso, Entidad_MH entidad)
        {
            if (entidad.USARAPI == "S")
            {
                var url = Motor.Settings.ClienteHttpConfig.ApiDorlenexUrl;
                var uri = Motor.Settings.ClienteHttpConfig.ApiGALBEDEXUriSeleccionarProcesoAccion;

                var request = new SeleccionarProcesoAccionRequest();
                request.CodProcesoPaso = codProcesoPaso;
                request.CodEstadoPaso = codEstadoPaso;
                request.CodEntidad = entidad.CODENTIDAD;

                return await ClienteHttp.ApiDorlenex.ClienteApiDorlenex.ConsumirApi<ProcesoAccion_MFM, SeleccionarProcesoAccionRequest>(MetodosHttpEnum.Post, request, Motor, url, uri);
            }
            else
            {
                return await SeleccionarProcesoAccionAsync(codProcesoPaso, codEstadoPaso);
            }
            
        }

        /// <summary>
        /// codEstadoNovedad is passed only on the local branch, to the PC variant of the action
        /// query; the remote branch posts the same request type and route as
        /// SeleccionarProcesoAccionAsyncApi.
        /// </summary>
        public async Task<ProcesoAccion_MFM> SeleccionarProcesoAccionPadresCotizantesAsyncApi(decimal codProcesoPaso, decimal codEstadoNovedad, decimal codEstadoPaso, Entidad_MH entidad)
        {
            if (entidad.USARAPI == "S")
            {
                var url = Motor.Settings.ClienteHttpConfig.ApiDorlenexUrl;
                var uri = Motor.Settings.ClienteHttpConfig.ApiGALBEDEXUriSeleccionarProcesoAccion;

                var request = new SeleccionarProcesoAccionRequest();
                request.CodProcesoPaso = codProcesoPaso;
                request.CodEstadoPaso = codEstadoPaso;
                request.CodEntidad = entidad.CODENTIDAD;

                return await ClienteHttp.ApiDorlenex.ClienteApiDorlenex.ConsumirApi<ProcesoAccion_MFM, SeleccionarProcesoAccionRequest>(MetodosHttpEnum.Post, request, Motor, url, uri);
            }
            else
            {
                return await SeleccionarProcesoAccionPCAsync(codProcesoPaso, codEstadoNovedad, codEstadoPaso);
            }

        }

        public async Task<ProcesoAccion_MFM> SeleccionarProcesoAccionAsync(decimal codProcesoPaso, decimal codEstadoPaso)
        {
            return await _novedadPBD.SeleccionarProcesoAccionAsync(codProcesoPaso, codEstadoPaso);
        }

        public async Task<ProcesoAccion_MFM> SeleccionarProcesoAccionPCAsync(decimal codProcesoPaso, decimal codEstadoNovedad, decimal codEstadoPaso)
        {
            return await _novedadPBD.SeleccionarProcesoAccionPCAsync(codProcesoPaso, codEstadoNovedad, codEstadoPaso);
        }

        /// <summary>
        /// Returns the decimal the data layer reports for the insert, passing Motor.Usuario with
        /// the record.
        /// </summary>
        public async Task<decimal> InsertarProcesoNovedadAsync(ProcesoNovedad_MFM procesoNovedad)
        {
            return await _novedadPBD.InsertarProcesoNovedad(procesoNovedad, this.Motor.Usuario);
        }

        public async Task<decimal> InsertarProcesoNovedadAsyncApi(ProcesoNovedad_MFM procesoNovedad,Entidad_MH entidad)
        {
            if (entidad.USARAPI == "S")
            {
                var url = Motor.Settings.ClienteHttpConfig.ApiDorlenexUrl;
                var uri = Motor.Settings.ClienteHttpConfig.ApiGALBEDEXUriInsertarProcesoNovedad;

                // Here the ProcesoNovedad_MFM itself is the request body, so no entity code is
                // added and no user is passed, unlike the local insert.
                return await ClienteHttp.ApiDorlenex.ClienteApiDorlenex.ConsumirApi<decimal, ProcesoNovedad_MFM>(MetodosHttpEnum.Post, procesoNovedad, Motor, url, uri);
            }
            else
            {
                return await InsertarProcesoNovedadAsync(procesoNovedad);
            }
            
        }

        public async Task<List<NovCotizante_MFM>> ConsultaNovedadesIXDEDOR(NovedadCotizanteFiltroViewModel novedadCotizanteFiltro)
        {
            
            // Null novedad and employee codes become 0, e.g. a filter with only dates and
            // CodEntidad sends 0 and 0.
            decimal codNovedad = novedadCotizanteFiltro.CodNovedad ?? 0;
            decimal codEmpleado = novedadCotizanteFiltro.CodEmpleado ?? 0;

            // The data layer gets FechaIni, FechaFin and FechaFin plus one day as separate
            // arguments, along with the entity code and the two codes above.
            List<NovCotizante_MFM> lista = await _novedadPBD.ConsultaNovedadesIXDEDOR(novedadCotizanteFiltro.FechaIni, novedadCotizanteFiltro.FechaFin, novedadCotizanteFiltro.FechaFin.AddDays(1), novedadCotizanteFiltro.CodEntidad, codNovedad, codEmpleado);

            return lista;
        }

        public async Task<List<NovedadCotizanteIXDEDOR_MFM>> ConsultaNovedadesCotizanteIXDEDOR(NovedadCotizanteIXDEDORFiltroViewModel novedadCotizanteFiltro)
        {

            decimal codNovedad = novedadCotizanteFiltro.CodNovedad ?? 0;
            decimal codEmpleado = novedadCotizanteFiltro.CodEmpleado ?? 0;

            // Same argument shape as ConsultaNovedadesIXDEDOR, with the IXDEDOR cotizante filter
            // and result types.
            List<NovedadCotizanteIXDEDOR_MFM> lista = await _novedadPBD.ConsultaNovedadesCotizanteIXDEDOR(novedadCotizanteFiltro.FechaIni, novedadCotizanteFiltro.FechaFin, novedadCotizanteFiltro.FechaFin.AddDays(1), novedadCotizanteFiltro.CodEntidad, codNovedad, codEmpleado);

            return lista;
        }

        /// <summary>
        /// Plain pass-through lookups by code on the bound context.
        /// </summary>
        public async Task<Ciudad_MH> SeleccionarCiudadAsync(decimal codCiudad)
        {
            return await _novedadPBD.SeleccionarCiudadAsync(codCiudad);
        }

        public async Task<Terceros_MFM> SeleccionarJuzgadoAsync(decimal codTercero)
        {
            return await _novedadPBD.SeleccionarJuzgadoAsync(codTercero);
        }

        public async Task<string> SeleccionarMensaje(string codMensaje, string valorDefecto = "")
        {
            Mensaje_MPE mensaje = await _novedadPBD.SeleccionarMensaje(codMensaje);
            // A missing message row or a blank text both return valorDefecto, e.g. a stored
            // MENSAJE of "  " yields the default, which is an empty string unless the caller
            // passes one.
            if (mensaje == null || string.IsNullOrWhiteSpace(mensaje.MENSAJE)) return valorDefecto;

            return mensaje.MENSAJE;
        }

        public async Task<Empleado_MPP> SeleccionarEmpleado(decimal codEmpleado)
        {
            return await _novedadPBD.SeleccionarEmpleado(codEmpleado);
        }

        /// <summary>
        /// Creating and closing the periodic record are delegated as-is with the PadreCotizante
        /// view model; neither passes Motor.Usuario.
        /// </summary>
        public async Task CrearNovedadPeriodicaMensualidadPago(NovPeriodica_MCL novedadPeriodica, PadreCotizanteViewModel novedad)
        {
            await _novedadPBD.CrearNovedadPeriodicaMensualidadPago(novedadPeriodica, novedad);
        }

        public async Task CerrarNovedadPeriodicaMensualidadPago(NovPeriodica_MCL novedadPeriodica, PadreCotizanteViewModel novedad)
        {
            await _novedadPBD.CerrarNovedadPeriodicaMensualidadPago(novedadPeriodica, novedad);
        }
    }
}
