/*
 * Records a fund affiliation change from a trámite record. InsertarTramite loads the trámite by
 * code and reads the new fund code, fund type and affiliation date from its JSON DATOS payload. It
 * then closes the employee's latest open affiliation of that fund type and adds the new
 * affiliation row. Both database changes go through HGContext and are written by one
 * SaveChangesAsync call. Any failure is reported in the injected response service instead of being
 * thrown.
 */
using Newtonsoft.Json;
using EvbeLio.PP.Datos;
using EvbeLio.PP.Entidades;
using EvbeLio.PE.Entidades;
using EvbeLio.PP.Interfaces;
using EvbeLio.TL.Modelo;
using EvbeLio.TL.Proceso;
using System;
using System.Data.Entity;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace EvbeLio.PP.Negocio
{
    public class FondoTramiteSe : IFondoTramiteSe
    {
        #region Construtores

        private readonly HumanoDbContext _contexto;
        private readonly IResponseService _responseService;
        private readonly IExceptionHandler _exceptionHandler;
        public FondoTramiteSe(HumanoDbContext contexto, IResponseService responseService, IExceptionHandler exceptionHandler)
        {
            _contexto = contexto;
            _responseService = responseService;
            _exceptionHandler = exceptionHandler;
            // Errors left in the injected response service are cleared only here, so a new
            // instance starts empty, but repeated failed calls on the same instance keep adding to
            // the same list.
            _responseService.Errores.Clear();
        }
        #endregion

        #region Metodos
        public async Task<IResponseService> InsertarTramite(decimal codTramite)
        {

            try
            {

                Tramite_MTL tramite;
                // The trámite is read through TramitePrc over the context's Motor rather than
                // through HGContext, and the using block disposes that processor right after the
                // lookup.
                using (var tramitePrc = new TramitePrc(_contexto.Motor))
                    tramite = tramitePrc.Seleccionar(codTramite);

                if (tramite == null)
                    throw new ApplicationException($"Trámite con código \"{ codTramite }\" no existe.");

                // DATOS holds a JSON array of TramiteDato, and the three values below are looked
                // up in it by key, so the keys must match the names the trámite was stored with.
                var datos = JsonConvert.DeserializeObject<List<TramiteDato>>(tramite.DATOS);
                var codFondo = datos.ObtenerValor<decimal>("CodFondoNuevo", true);
                var codTipoFondo = datos.ObtenerValor<decimal>("CodFondoTipoNuevo", true);
                var fechaAfiliacion = datos.ObtenerValor<DateTime>("FechaAfiliacion", true);



                // Only the latest affiliation of the same fund type (highest FECHAAFILIACION) is
                // checked. Older rows are left as they are, and when the latest one is already
                // closed nothing is changed.
                var fondoPorEmpleadoFecDesafiliacion = _contexto.HGContext.FondoPorEmpleado_TPP
                    .Where(x => x.CODEMPLEADO == tramite.CODEMPLEADO && x.CODFONDOTIPO == codTipoFondo)
                    .OrderByDescending(x => x.FECHAAFILIACION)
                    .FirstOrDefault();



                // An old affiliation that is still open ends the day before the new one starts, so
                // the two periods never overlap. For example, a new start on the 1st closes the old
                // one on the last day of the previous month.
                if (fondoPorEmpleadoFecDesafiliacion != null && fondoPorEmpleadoFecDesafiliacion.FECHADESAFILIACION == null)
                    fondoPorEmpleadoFecDesafiliacion.FECHADESAFILIACION = fechaAfiliacion.AddDays(-1);

                // FECHAEFECTIVA is set to the same date as FECHAAFILIACION, and the new row is
                // left open with no disaffiliation date.
                var afilicacion = new FondoPorEmpleado_TPP
                {
                    CODEMPLEADO = tramite.CODEMPLEADO,
                    CODFONDO = codFondo,
                    CODFONDOTIPO = codTipoFondo,
                    FECHAAFILIACION = fechaAfiliacion,
                    FECHADESAFILIACION = null,
                    FECHAEFECTIVA = fechaAfiliacion,
                    NOVEDADTIPO = 0
                };

                _contexto.HGContext.FondoPorEmpleado_TPP.Add(afilicacion);

                // The single save writes the closing date on the previous row, which EF tracks as
                // modified, together with the insert of the new row.
                await _contexto.HGContext.SaveChangesAsync();

                _responseService.EstablecerRespuesta(true, new { tramite.CODEMPLEADO, codFondo, codTipoFondo, fechaAfiliacion }, 1);
                return _responseService;

            }
            catch (Exception ex)
            {
                // When the exception wraps another, the wrapped one supplies the recorded message.
                // Estado false marks the failure instead of rethrowing.
                var innerException = ex.InnerException != null ? ex.InnerException : ex;
                _responseService.Errores.Add(_exceptionHandler.GetMessage(innerException));
                _responseService.Estado = false;
                return _responseService;
            }

        }

        #endregion
    }
}
