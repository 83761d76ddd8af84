using Newtonsoft.Json;
using EvbeLio.PP.Datos;
using EvbeLio.PP.Entidades;
using EvbeLio.PE.Entidades;
using EvbeLio.PP.Interfaces;
using EvbeLio.PP.Proceso;
using EvbeLio.TL.Modelo;
using EvbeLio.TL.Proceso;
using EVROLIN.HG.Comun.Entidades;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security.Principal;
using System.Threading.Tasks;

namespace EvbeLio.PP.Negocio
{
    /// <summary>
    /// Starts with an empty error list on the injected response service, so errors recorded before
    /// construction never surface in this service's replies.
    /// </summary>
    public class VinculacionTramiteSe : IVinculacionTramiteSe
    {
        private readonly HumanoDbContext _contexto;
        private readonly IResponseService _responseService;
        private readonly IExceptionHandler _exceptionHandler;

        public VinculacionTramiteSe(HumanoDbContext contexto, IResponseService responseService, IExceptionHandler exceptionHandler)
        {
            _contexto = contexto;
            _responseService = responseService;
            _exceptionHandler = exceptionHandler;
            _responseService.Errores.Clear();
        }

        /// <summary>
        /// Registra la vinculación (nombramiento) del empleado que pidió el trámite con los datos
        /// del trámite, por el mismo camino que el cargue de nombramientos (número de vinculación,
        /// fecha de ingreso a nómina y validaciones de VinculacionPrc). Un trámite inexistente, un
        /// dato obligatorio que falte o una validación que no pase vuelven como Estado false con
        /// el mensaje, sin lanzarse.
        /// </summary>
        /// <param name="codTramite">Código del trámite.</param>
        public async Task<IResponseService> InsertarTramite(decimal codTramite)
        {
            try
            {
                Tramite_MTL tramite;
                using (var tramitePrc = new TramitePrc(_contexto.Motor))
                    tramite = tramitePrc.Seleccionar(codTramite);

                if (tramite == null)
                    throw new ApplicationException($"Trámite con código \"{ codTramite }\" no existe.");

                var datos = JsonConvert.DeserializeObject<List<TramiteDato>>(tramite.DATOS);
                var fechaIngresoEmpresa = datos.ObtenerValor<DateTime>("FechaIngresoEmpresa", true);
                var codVinculacionCategoria = datos.ObtenerValor<decimal>("CodVinculacionCategoria", true);
                var codVacacionesMetodo = datos.ObtenerValor<decimal>("CodVacacionesMetodo", true);
                var codCalendario = datos.ObtenerValor<decimal>("CodCalendario", true);
                var nombramientoFecha = datos.ObtenerValor<string>("NombramientoFecha", false);
                var nombramientoNumero = datos.ObtenerValor<string>("NombramientoNumero", false);
                var posesionFecha = datos.ObtenerValor<string>("PosesionFecha", false);
                var posesionNumero = datos.ObtenerValor<string>("PosesionNumero", false);

                // VinculacionPrc lee las fechas como texto dd/MM/yyyy; lo que el trámite no trae va
                // vacío, como en el cargue desde archivo (sin retiro ni continuidad).
                await Task.Run(() =>
                {
                    using (VinculacionPrc prcVinculacion = new VinculacionPrc(_contexto.Motor))
                        prcVinculacion.InsertarNombramientoDesdeArchivo(tramite.CODEMPLEADO.ToString("#0"),
                            fechaIngresoEmpresa.ToString("dd/MM/yyyy"),
                            FechaTexto(nombramientoFecha), "",
                            FechaTexto(posesionFecha), "",
                            "", "", "", "", "", "", "", "",
                            nombramientoNumero ?? "", posesionNumero ?? "", "",
                            "N", "",
                            codVinculacionCategoria.ToString("#0"), codVacacionesMetodo.ToString("#0"), codCalendario.ToString("#0"),
                            DBNull.Value, DBNull.Value, "", "", DBNull.Value, "");
                });

                _responseService.EstablecerRespuesta(true, new { tramite.CODEMPLEADO, fechaIngresoEmpresa, codVinculacionCategoria }, ResponseType.Save);
                return _responseService;
            }
            catch (Exception ex)
            {
                // Como en FondoTramiteSe: los errores de base de datos traen su mensaje en la
                // excepción interna.
                var innerException = ex.InnerException != null ? ex.InnerException : ex;
                _responseService.Errores.Add(_exceptionHandler.GetMessage(innerException));
                _responseService.Estado = false;
                return _responseService;
            }
        }

        /// <summary>
        /// Fecha opcional del trámite (texto invariante) en el formato dd/MM/yyyy que lee
        /// VinculacionPrc; vacía si el trámite no la trae.
        /// </summary>
        private static string FechaTexto(string valor)
        {
            return string.IsNullOrWhiteSpace(valor) ? "" : Convert.ToDateTime(valor, CultureInfo.InvariantCulture).ToString("dd/MM/yyyy");
        }
    }
}
