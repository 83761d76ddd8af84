/*
 * Reads job positions together with related descriptive data. Both methods build the same query,
 * in which each Cargo_TPP row is left-joined to the class, standard position, type, cost center,
 * education and category tables. Positions without a match in those tables still appear, with null
 * descriptions. ListarRegistros narrows that query with optional filters and returns the rows
 * ordered by position code, while Obtener returns the first row for one code. Results are placed
 * in the injected response service as a query response.
 */
using EvbeLio.PP.Datos;
using EvbeLio.PP.Entidades;
using EvbeLio.PP.Interfaces;
using System;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;

namespace EvbeLio.PP.Negocio
{
    public class CargoEmpresaSe : ICargoEmpresaSe
    {
        /// <summary>
        /// Referencia al contexto
        /// </summary>
        private readonly HumanoDbContext _contexto;

        /// <summary>
        /// Referencia al servicio de response
        /// </summary>
        private readonly IResponseService _responseService;

        /// <summary>
        /// Referencia al servicio de excepciones.
        /// </summary>
        private readonly IExceptionHandler _exceptionHandler;

        /// <summary>
        /// Constructor del servicio.
        /// </summary>
        /// <param name="contexto">Contexto</param>
        /// <param name="responseService">Servicio de respuesta.</param>
        /// <param name="exceptionHandler">Servicio de excepciones.</param>
        public CargoEmpresaSe(HumanoDbContext contexto, IResponseService responseService, IExceptionHandler exceptionHandler)
        {
            _contexto = contexto;
            _responseService = responseService;
            _exceptionHandler = exceptionHandler;
            // Errors already held by the response service are cleared when this instance is
            // created.
            _responseService.Errores.Clear();
        }

        #region Implementación ICargoEmpresaSe

        /// <summary>
        /// Listado de registros de Cargos.
        /// </summary>
        public async Task<IResponseService> ListarRegistros(string pCargoEmpresa, string pCargo, DateTime? pFechaCreacion, string pCargoNivel, string pGrado, string pActivo, string pCargoClase, string pCargoTipo, string pCodCargoOficial, string pCargoEstandar)
        {
            // Query failures are not turned into error entries; they propagate to the caller.
            try
            {
                // Each from, Where and DefaultIfEmpty group is a left outer join. A joined table
                // with several matching rows repeats the position once per match. The category
                // name depends on the category format join, so a missing format leaves NOMCLASE
                // null.
                var query =
                    from card in _contexto.CargoEmpresaContexto.Cargo_TPP
                    from crgc in _contexto.CargoEmpresaContexto.CargoClase_TPP.Where(crgc => crgc.CODCARGOCLASE == card.CODCARGOCLASE).DefaultIfEmpty()
                    from crgest in _contexto.CargoEmpresaContexto.Cargo_TPP_Estandar.Where(crgest => crgest.CODCARGOESTANDARD == card.CODCARGO).DefaultIfEmpty()
                    from crgst in _contexto.CargoEmpresaContexto.CargoTipo_TPP.Where(crgst => crgst.CODCARGOTIPO == card.CODCARGOTIPO).DefaultIfEmpty()
                    from ccst in _contexto.CargoEmpresaContexto.CentroCosto_TCL.Where(ccst => ccst.CODCENTROCOSTO == card.CODCENTROCOSTO).DefaultIfEmpty()
                    from ced in _contexto.CargoEmpresaContexto.Educacion_TCL.Where(ced => ced.CODEDUCACION == card.CODEDUCACION).DefaultIfEmpty()
                    from cgf in _contexto.CargoEmpresaContexto.ArbolCategoriaFormato_TCL.Where(cgf => cgf.CODARBOLCATEGORIAFORMATO == card.CODARBOLCATEGORIAFORMATO).DefaultIfEmpty()
                    from cgfc in _contexto.CargoEmpresaContexto.ArbolCategoria_TCL.Where(cgfc => cgfc.CODARBOLCATEGORIA == cgf.CODARBOLCATEGORIA).DefaultIfEmpty()
                    select new
                    {
                        // CENTROCOSTO, CARGO, CARGOTIPO and NOMCLASE come from joined tables and
                        // are null when no matching row exists. The other fields come from the
                        // position row itself.
                        card.ACTIVO,
                        ccst.CENTROCOSTO,
                        card.CODCENTROCOSTO,
                        card.CODCLASIFICACIONMEDICA,
                        card.CODEDUCACION,
                        card.CODGRADO,
                        card.FECHACREACION,
                        card.CODCARGOCLASE,
                        CodCargo = card.CODCARGO,
                        crgest.CARGO,
                        card.CODCARGOTIPO,
                        crgst.CARGOTIPO,
                        NOMCLASE = cgfc.NOMBRE,
                        card.CODMOVILIZACION,
                        card.PERFILCARGO,
                        card.RUTAMANUAL,
                    };

                // Each filter is applied only when its argument is not null. An empty string still
                // filters and matches only empty values. The Where calls compose on the query, so
                // the filtering runs in the database together with the joins.
                if (pCargoEmpresa != null)
                    query = query.Where(x => x.CODCENTROCOSTO == pCargoEmpresa);

                if (pCargo != null)
                    query = query.Where(x => x.CodCargo == pCargo);

                // The creation date is compared for exact equality, so any time part must match as
                // well.
                if (pFechaCreacion.HasValue)
                    query = query.Where(x => x.FECHACREACION == pFechaCreacion);

                if (pCargoNivel != null)
                    query = query.Where(x => x.CODEDUCACION == pCargoNivel);

                if (pGrado != null)
                    query = query.Where(x => x.CODGRADO == pGrado);

                if (pActivo != null)
                    query = query.Where(x => x.ACTIVO == pActivo);

                if (pCargoClase != null)
                    query = query.Where(x => x.CODCARGOCLASE == pCargoClase);

                if (pCargoTipo != null)
                    query = query.Where(x => x.CODCARGOTIPO == pCargoTipo);

                if (pCodCargoOficial != null)
                    query = query.Where(x => x.CODCLASIFICACIONMEDICA == pCodCargoOficial);

                // The standard position is joined on the position code, so pCargoEstandar is
                // compared with CodCargo.
                if (pCargoEstandar != null)
                    query = query.Where(x => x.CodCargo == pCargoEstandar);

                // ToList runs the query synchronously, and the ordering by CodCargo then happens
                // in memory. Task.FromResult only wraps the finished result, so the await
                // completes at once.
                var lista =
                    await Task.FromResult(query.ToList().OrderBy(x => x.CodCargo));

                // The data is the ordered sequence, not a list, so the loaded rows are sorted
                // again each time the sequence is enumerated.
                _responseService.EstablecerRespuesta(true, lista, ResponseType.Query);
                return _responseService;
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        /// <summary>
        /// Seleccionar un Cargo.
        /// </summary>
        /// <param name="codigo"></param>
        public async Task<IResponseService> Obtener(string codigo)
        {
            try
            {
                // Uses the same joins and projection as ListarRegistros, restricted in the
                // database to one position code.
                var query =
                    from card in _contexto.CargoEmpresaContexto.Cargo_TPP
                    from crgc in _contexto.CargoEmpresaContexto.CargoClase_TPP.Where(crgc => crgc.CODCARGOCLASE == card.CODCARGOCLASE).DefaultIfEmpty()
                    from crgest in _contexto.CargoEmpresaContexto.Cargo_TPP_Estandar.Where(crgest => crgest.CODCARGOESTANDARD == card.CODCARGO).DefaultIfEmpty()
                    from crgst in _contexto.CargoEmpresaContexto.CargoTipo_TPP.Where(crgst => crgst.CODCARGOTIPO == card.CODCARGOTIPO).DefaultIfEmpty()
                    from ccst in _contexto.CargoEmpresaContexto.CentroCosto_TCL.Where(ccst => ccst.CODCENTROCOSTO == card.CODCENTROCOSTO).DefaultIfEmpty()
                    from ced in _contexto.CargoEmpresaContexto.Educacion_TCL.Where(ced => ced.CODEDUCACION == card.CODEDUCACION).DefaultIfEmpty()
                    from cgf in _contexto.CargoEmpresaContexto.ArbolCategoriaFormato_TCL.Where(cgf => cgf.CODARBOLCATEGORIAFORMATO == card.CODARBOLCATEGORIAFORMATO).DefaultIfEmpty()
                    from cgfc in _contexto.CargoEmpresaContexto.ArbolCategoria_TCL.Where(cgfc => cgfc.CODARBOLCATEGORIA == cgf.CODARBOLCATEGORIA).DefaultIfEmpty()
                    where card.CODCARGO == codigo
                    select new
                    {
                        card.ACTIVO,
                        ccst.CENTROCOSTO,
                        card.CODCENTROCOSTO,
                        card.CODCLASIFICACIONMEDICA,
                        card.CODEDUCACION,
                        card.CODGRADO,
                        card.FECHACREACION,
                        card.CODCARGOCLASE,
                        CodCargo = card.CODCARGO,
                        crgest.CARGO,
                        card.CODCARGOTIPO,
                        crgst.CARGOTIPO,
                        NOMCLASE = cgfc.NOMBRE,
                        card.CODMOVILIZACION,
                        card.PERFILCARGO,
                        card.RUTAMANUAL
                    };
                // With no match, registro is null and the response still reports success with null
                // data. If the joins yield several rows for the code, only the first is returned,
                // with no ordering applied.
                var registro = await query.FirstOrDefaultAsync();

                _responseService.EstablecerRespuesta(true, registro, ResponseType.Query);
                return _responseService;
            }
            catch (Exception exception)
            {
                throw exception;
            }

        }
        #endregion
    }
}
