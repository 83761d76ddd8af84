/*
 * Reads personnel and catalogue data from the Sicof model and returns it through one shared
 * response object. The four personnel methods follow one path: load matching ModeloPersonal rows,
 * reattach a vinculaciondetalle row to each record with a separate query, set the novelty label
 * and dates where needed, then pass the list through ObtenerListadoPersonalFormateado and
 * ObtenerEstructura. The catalogue methods return entity lists directly, and two of them call
 * stored procedures through the injected context instead. Each public method either opens its own
 * SicofContexto or uses _contexto, writes Estado and Resultado on success, passes any exception to
 * _exceptionHandler, and returns the same _responseService.
 */
using Microsoft.EntityFrameworkCore;
using EvbeLio.PP.Datos;
using EvbeLio.PP.Datos.Sicof;
// The Sicof model of this file is read through its own context (SicofContexto), not the kept PPContext.
using PPContext = EvbeLio.PP.Datos.Sicof.SicofContexto;
using EvbeLio.PP.Entidades;
using EvbeLio.PP.Interfaces;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;

namespace EvbeLio.PP.Negocio
{
    public partial class SicofSe : ISicofSe
    {
        /// <summary>
        /// Supplies Motor for every SicofContexto built here, and runs the two stored procedures
        /// directly.
        /// </summary>
        private readonly HumanoDbContext _contexto;
        /// <summary>
        /// One response object is shared by every public method, and each returns it. Nothing in
        /// this class resets Estado or Resultado between calls, so values from an earlier call on
        /// the same instance remain until they are overwritten.
        /// </summary>
        private readonly IResponseService _responseService;
        private readonly IExceptionHandler _exceptionHandler;

        public SicofSe(HumanoDbContext contexto, IResponseService responseService, IExceptionHandler exceptionHandler)
        {
            _contexto = contexto;
            _responseService = responseService;
            _exceptionHandler = exceptionHandler;
            // Errores is cleared only here, once per instance, not at the start of each call.
            _responseService.Errores.Clear();
        }

        /// <summary>
        /// Obtienen los datos de Personal
        /// </summary>
        /// <returns></returns>
        public async Task<IResponseService> FuncionariosActivos(int Seccional)
        {
            // The method contains no await, so it runs synchronously and returns an already
            // completed task.
            try
            {
                // A new context is created for each call and disposed when the using block ends,
                // so every query is materialized with ToList inside the block.
                using (PPContext ppContext = new PPContext(_contexto.Motor))
                {
                    // ToList runs the query here, so the loop below changes loaded objects rather
                    // than the query. The filter on the vinculaciondetalle navigation is evaluated
                    // in the database, before that navigation is replaced.
                    var query = ppContext.modelopersonal.Where(x => x.CodSitu == (decimal)SitiacionLaboralPP.Activo &&
                                                                    x.Estado == true &&
                                                                    x.EsCargoLibreNombramiento == false &&
                                                                    x.vinculaciondetalle.CODCCOS > decimal.Zero &&
                                                                    x.vinculaciondetalle.CODCARGOEMPRESA != null).
                                                                    OrderByDescending(x => x.UsuarioModificacion).
                                                                    ThenByDescending(x => x.FechaModificacion).
                                                                    ThenBy(x => x.FechaInicialContratoAux).
                                                                    ToList();

                    foreach (var registro in query)
                    {
                        // Runs one extra database query per record. Seccional is applied only in
                        // this lookup, not in the main filter, and FirstOrDefault leaves the
                        // navigation null when no row matches.
                        registro.vinculaciondetalle = ppContext.vinculaciondetalle.FirstOrDefault(x => x.FKVINCULACION == registro.IdVinculacion &&
                                                                                                        x.IDTIPOEMPLEO == (decimal)PlantaPrestServ.NombramientoProvisional &&
                                                                                                      x.Estado == true &&
                                                                                              x.CODSUCURSAL == Seccional &&
                                                                                              (x.DESMOTIVOFINALVINCULACION == ConstantesComunesDB.CERO ||
                                                                                               x.DESMOTIVOFINALVINCULACION == ConstantesComunesDB.Numero2 ||
                                                                                               x.DESMOTIVOFINALVINCULACION == ConstantesComunesDB.Numero4 ||
                                                                                               x.DESMOTIVOFINALVINCULACION == ConstantesComunesDB.Numero5));
                    }

                    // AsQueryable wraps the in-memory list, so the formatting runs without the
                    // database. A record whose lookup returned null is still formatted, using the
                    // Cargo, seccionalAux, Despachos and codarea values it was loaded with.
                    List<ModeloPersonal> lista = ObtenerListadoPersonalFormateado(query.AsQueryable(), true);

                    // Estado is set only after the query and the formatting have both succeeded.
                    // If either throws, this call leaves Estado as it was.
                    _responseService.Estado = true;
                    // The projection is deferred, but it runs over the in-memory list, so it does
                    // not need the context after disposal.
                    _responseService.Resultado = ObtenerEstructura(lista);
                }
            }
            catch (Exception ex)
            {
                // The exception is not rethrown. The caller receives the same response object, and
                // what HandleException records in it is decided outside this class.
                _exceptionHandler.HandleException(ex);
            }

            return _responseService;
        }

        /// <summary>
        /// Metodo para obtener informacion sobre ingresos de personal entre un rango de fechas
        /// </summary>
        /// <param name="FecInic">Fecha inicial</param>
        /// <param name="FecFina">Fecha final</param>
        /// <returns></returns>
        public async Task<IResponseService> IngresosDePersonal(string FecInic, string FecFina)
        {
            try
            {
                using (PPContext ppContext = new PPContext(_contexto.Motor))
                {
                    DateTime fechaInicio;
                    DateTime fechaFinal;
                    decimal[] CodigosSitiacionLaboral =
                    {
                    (decimal)SitiacionLaboralPP.Activo,
                    (decimal)SitiacionLaboralPP.RetiradoActivoInactivo,
                    (decimal)SitiacionLaboralPP.RetiradoInactivo,
                    (decimal)SitiacionLaboralPP.SituDifinitiva,
                };

                    // Both bounds must be present. If only one is given, both are replaced by the
                    // default window below.
                    if (FecInic != null && FecFina != null)
                    {
                        // DateTime.Parse uses the current culture. Text it cannot read throws
                        // FormatException, which ends in the catch below.
                        fechaInicio = DateTime.Parse(FecInic);
                        // The extra day makes the end date inclusive. An end of day D becomes
                        // midnight of D+1, so a contract starting at any time on D passes the <=
                        // test, and so does one starting exactly at midnight of D+1.
                        fechaFinal = DateTime.Parse(FecFina).AddDays(1);
                    }
                    else
                    {
                        // The default window covers the last seven days up to the present moment,
                        // and both bounds keep the current time of day.
                        fechaInicio = DateTime.Now.AddDays(-7);
                        fechaFinal = DateTime.Now;
                    }

                    // Unlike FuncionariosActivos, four situation codes are accepted, and the range
                    // is tested on the contract start date.
                    var query = ppContext.modelopersonal.Where(x =>
                         CodigosSitiacionLaboral.Contains(x.CodSitu) &&
                         x.Estado == true &&
                         x.EsCargoLibreNombramiento == false &&
                         x.vinculaciondetalle.CODCCOS > decimal.Zero &&
                         x.vinculaciondetalle.CODCARGOEMPRESA != null &&
                         x.FechaInicialContratoAux >= fechaInicio && x.FechaInicialContratoAux <= fechaFinal).
                         OrderByDescending(x => x.UsuarioModificacion).
                         ThenByDescending(x => x.FechaModificacion).
                         ThenBy(x => x.FechaInicialContratoAux).
                         ToList();

                    foreach (var registro in query)
                    {
                        // Unlike FuncionariosActivos, this lookup has no seccional filter.
                        registro.vinculaciondetalle = ppContext.vinculaciondetalle.FirstOrDefault(x => x.FKVINCULACION == registro.IdVinculacion &&
                                                                                                        x.IDTIPOEMPLEO == (decimal)PlantaPrestServ.NombramientoProvisional &&
                                                                                                      x.Estado == true &&
                                                                                                      (x.DESMOTIVOFINALVINCULACION == ConstantesComunesDB.CERO ||
                                                                                                       x.DESMOTIVOFINALVINCULACION == ConstantesComunesDB.Numero2 ||
                                                                                                       x.DESMOTIVOFINALVINCULACION == ConstantesComunesDB.Numero4 ||
                                                                                                       x.DESMOTIVOFINALVINCULACION == ConstantesComunesDB.Numero5));

                        // The test compares the record's creation date with the start of the
                        // requested range, not with the contract start. With a range starting on
                        // day 1, a record created on day 1 is labelled ALTA, and one created on
                        // day 0 or day 3 is labelled ALTA TRASLADO. The second branch is the exact
                        // opposite test, so every record gets one of the two labels.
                        if (fechaInicio.Date == registro.FechaCreacion.Date)
                        {
                            registro.Novedad = "ALTA";
                            registro.FechaInicialNovedad = registro.FechaInicialContratoAux.ToString("yyyy-MM-dd");
                            registro.FechaFinalNovedad = registro.FechaInicialContratoAux.ToString("yyyy-MM-dd");
                        }
                        else if (fechaInicio.Date != registro.FechaCreacion.Date)
                        {
                            registro.Novedad = "ALTA TRASLADO";
                            registro.FechaInicialNovedad = registro.FechaInicialContratoAux.ToString("yyyy-MM-dd");
                            registro.FechaFinalNovedad = registro.FechaInicialContratoAux.ToString("yyyy-MM-dd");
                        }
                    }

                    // The novelty fields set in the loop pass through formatting unchanged and
                    // reach the output through ObtenerEstructura.
                    List<ModeloPersonal> lista = ObtenerListadoPersonalFormateado(query.AsQueryable(), true);

                    _responseService.Estado = true;
                    _responseService.Resultado = ObtenerEstructura(lista);
                }
            }
            catch (Exception ex)
            {
                _exceptionHandler.HandleException(ex);
            }

            return _responseService;
        }

        /// <summary>
        /// Metodo para obtener informacion sobre retiros de personal entre un rango de fechas
        /// </summary>
        /// <param name="FecInic">Fecha inicial</param>
        /// <param name="FecFina">Fecha final</param>
        /// <returns></returns>
        public async Task<IResponseService> RetirosDePersonal(string FecInic, string FecFina)
        {
            try
            {
                using (PPContext ppContext = new PPContext(_contexto.Motor))
                {
                    DateTime fechaInicio;
                    DateTime fechaFinal;
                    decimal[] CodigosSitiacionLaboral =
                    {
                    (decimal)SitiacionLaboralPP.Activo,
                    (decimal)SitiacionLaboralPP.RetiradoActivoInactivo,
                    (decimal)SitiacionLaboralPP.RetiradoInactivo,
                    (decimal)SitiacionLaboralPP.SituDifinitiva,
                };

                    // The date handling is the same as in IngresosDePersonal: both bounds are
                    // needed, and the end date is inclusive by adding one day.
                    if (FecInic != null && FecFina != null)
                    {
                        fechaInicio = DateTime.Parse(FecInic);
                        fechaFinal = DateTime.Parse(FecFina).AddDays(1);
                    }
                    else
                    {
                        fechaInicio = DateTime.Now.AddDays(-7);
                        fechaFinal = DateTime.Now;
                    }

                    // The range is tested on the contract end date instead of the start date.
                    var query = ppContext.modelopersonal.Where(x =>
                         CodigosSitiacionLaboral.Contains(x.CodSitu) &&
                         x.Estado == true &&
                         x.EsCargoLibreNombramiento == false &&
                         x.vinculaciondetalle.CODCCOS > decimal.Zero &&
                         x.vinculaciondetalle.CODCARGOEMPRESA != null &&
                         x.FechaFinalContratoAux >= fechaInicio && x.FechaFinalContratoAux <= fechaFinal).
                         OrderByDescending(x => x.UsuarioModificacion).
                         ThenByDescending(x => x.FechaModificacion).
                         ThenBy(x => x.FechaInicialContratoAux).
                         ToList();

                    foreach (var registro in query)
                    {
                        // This lookup checks neither seccional nor final motive, so a detail row
                        // is attached whatever its motive.
                        registro.vinculaciondetalle = ppContext.vinculaciondetalle.FirstOrDefault(x => x.FKVINCULACION == registro.IdVinculacion &&
                                                                                                        x.IDTIPOEMPLEO == (decimal)PlantaPrestServ.NombramientoProvisional &&
                                                                                                      x.Estado == true);

                        // Every selected record is labelled RETIRO. Both novelty dates are the
                        // contract end date, formatted as year-month-day.
                        registro.Novedad = "RETIRO";
                        registro.FechaInicialNovedad = registro.FechaFinalContratoAux.ToString("yyyy-MM-dd");
                        registro.FechaFinalNovedad = registro.FechaFinalContratoAux.ToString("yyyy-MM-dd");
                    }

                    List<ModeloPersonal> lista = ObtenerListadoPersonalFormateado(query.AsQueryable(), true);

                    _responseService.Estado = true;
                    _responseService.Resultado = ObtenerEstructura(lista);
                }
            }
            catch (Exception ex)
            {
                _exceptionHandler.HandleException(ex);
            }

            return _responseService;
        }

        /// <summary>
        /// Metodo para obtener informacion sobre ausentismos de personal entre un rango de fechas
        /// </summary>
        /// <param name="FecInic">Fecha inicial</param>
        /// <param name="FecFina">Fecha final</param>
        /// <returns></returns>
        public async Task<IResponseService> AusentismosDePersonal(string FecInic, string FecFina)
        {
            try
            {
                using (PPContext ppContext = new PPContext(_contexto.Motor))
                {
                    DateTime fechaInicio;
                    DateTime fechaFinal;
                    decimal[] CodigosSitiacionLaboral =
                    {
                        (decimal)SitiacionLaboralPP.Activo,
                        (decimal)SitiacionLaboralPP.RetiradoActivoInactivo,
                        (decimal)SitiacionLaboralPP.RetiradoInactivo,
                        (decimal)SitiacionLaboralPP.SituDifinitiva,
                    };

                    // The date handling is the same as in IngresosDePersonal, and the same range
                    // is used both for the absence overlap and for the contract start.
                    if (FecInic != null && FecFina != null)
                    {
                        fechaInicio = DateTime.Parse(FecInic);
                        fechaFinal = DateTime.Parse(FecFina).AddDays(1);
                    }
                    else
                    {
                        fechaInicio = DateTime.Now.AddDays(-7);
                        fechaFinal = DateTime.Now;
                    }

                    // An absence counts when it is active and its dates overlap the range from
                    // fechaInicio to fechaFinal.
                    var queryAusentismos = ppContext.ausentismo.Where(x =>
                        x.estado == true
                        && x.fechaInicial <= fechaFinal
                        && x.fechaFinal >= fechaInicio).
                        ToList();

                    // A person must pass both tests: their contract start falls inside the range,
                    // and their cedula appears in the absences loaded above. For a range from day
                    // 8 to day 15, an absence from day 3 to day 10 overlaps because 3 <= 15 and 10
                    // >= 8, but its holder is still left out if the contract started on day 2.
                    var query = ppContext.modelopersonal.Where(x =>
                         CodigosSitiacionLaboral.Contains(x.CodSitu) &&
                         x.Estado == true &&
                         x.EsCargoLibreNombramiento == false &&
                         x.vinculaciondetalle.CODCCOS > decimal.Zero &&
                         x.vinculaciondetalle.CODCARGOEMPRESA != null &&
                         x.FechaInicialContratoAux >= fechaInicio && x.FechaInicialContratoAux <= fechaFinal
                         &&
                         queryAusentismos.Select(s => s.cedula).Contains(x.Cedula)).
                         OrderByDescending(x => x.UsuarioModificacion).
                         ThenByDescending(x => x.FechaModificacion).
                         ThenBy(x => x.FechaInicialContratoAux).
                         ToList();

                    foreach (var registro in query)
                    {
                        // This is the same per-record lookup as in IngresosDePersonal, with one
                        // extra query per record.
                        registro.vinculaciondetalle = ppContext.vinculaciondetalle.FirstOrDefault(x => x.FKVINCULACION == registro.IdVinculacion &&
                                                                                                        x.IDTIPOEMPLEO == (decimal)PlantaPrestServ.NombramientoProvisional &&
                                                                                                      x.Estado == true &&
                                                                                                      (x.DESMOTIVOFINALVINCULACION == ConstantesComunesDB.CERO ||
                                                                                                       x.DESMOTIVOFINALVINCULACION == ConstantesComunesDB.Numero2 ||
                                                                                                       x.DESMOTIVOFINALVINCULACION == ConstantesComunesDB.Numero4 ||
                                                                                                       x.DESMOTIVOFINALVINCULACION == ConstantesComunesDB.Numero5));

                        // The novelty dates come from the contract start and end, not from the
                        // absence rows. Those rows are used only to select the people.
                        registro.Novedad = "LICENCIA";
                        registro.FechaInicialNovedad = registro.FechaInicialContratoAux.ToString("yyyy-MM-dd");
                        registro.FechaFinalNovedad = registro.FechaFinalContratoAux.ToString("yyyy-MM-dd");

                    }

                    List<ModeloPersonal> lista = ObtenerListadoPersonalFormateado(query.AsQueryable(), true);

                    _responseService.Estado = true;
                    _responseService.Resultado = ObtenerEstructura(lista);
                }
            }
            catch (Exception ex)
            {
                _exceptionHandler.HandleException(ex);
            }

            return _responseService;
        }

        /// <summary>
        /// Metodo para obtener informacion sobre cargos
        /// </summary>
        /// <param name="CodCarg">Codigo de cargo</param>
        /// <returns></returns>
        public async Task<IResponseService> Cargos(string CodCarg)
        {
            try
            {
                using (PPContext ppContext = new PPContext(_contexto.Motor))
                {
                    // The query is started in one of the two branches and awaited once below. Both
                    // branches run inside the using block, so the context stays alive until the
                    // await completes.
                    Task<List<cargoc>> queryAsync;

                    // When a code is given, the match compares the text form of CODCARGO, so the
                    // argument must equal that text exactly. That branch neither checks ESTACARGO
                    // nor loads afecta.
                    if (CodCarg != null)
                    {
                        queryAsync = ppContext.cargoc.Where(x => x.CODCARGO.ToString() == CodCarg).ToListAsync();
                    }
                    else
                    {
                        // With no code given, only active positions are returned, each with its
                        // afecta navigation loaded.
                        queryAsync = ppContext.cargoc.Where(x => x.ESTACARGO == true).Include(x => x.afecta).ToListAsync();
                    }

                    // This is the only await here. Query exceptions surface at this point and are
                    // caught below.
                    var query = await queryAsync;
                    _responseService.Estado = true;
                    _responseService.Resultado = query;
                }
            }
            catch (Exception ex)
            {
                _exceptionHandler.HandleException(ex);
            }

            return _responseService;
        }

        /// <summary>
        /// Metodo para obtener informacion sobre conceptos de ausentismos
        /// </summary>
        /// <param name="CodConc">Codigo de concepto</param>
        /// <returns></returns>
        public async Task<IResponseService> ConceptosDeAusentismos(string CodConc)
        {
            try
            {
                using (PPContext ppContext = new PPContext(_contexto.Motor))
                {

                    Task<List<conceptoausentismo>> queryAsync;

                    // This follows the same pattern as Cargos. A code compares the text form of
                    // CODCONC with no state filter, and no code returns active concepts with
                    // afecta loaded.
                    if (CodConc != null)
                    {
                        queryAsync = ppContext.conceptoausentismo.Where(x => x.CODCONC.ToString() == CodConc).ToListAsync();
                    }
                    else
                    {
                        queryAsync = ppContext.conceptoausentismo.Where(x => x.ESTACONC == true).Include(x => x.afecta).ToListAsync();
                    }

                    var query = await queryAsync;

                    _responseService.Estado = true;
                    _responseService.Resultado = query;
                }
            }
            catch (Exception ex)
            {
                _exceptionHandler.HandleException(ex);
            }

            return _responseService;
        }

        /// <summary>
        /// Metodo para obtener informacion sobre despachos
        /// </summary>
        /// <param name="CodDesp">Codigo de despacho</param>
        /// <returns></returns>
        public async Task<IResponseService> Despachos(string CodDesp)
        {
            try
            {
                using (PPContext ppContext = new PPContext(_contexto.Motor))
                {
                    Task<List<dependencia>> queryAsync;

                    // A code matches CODDEPE exactly, as text, with no state or level filter and
                    // without loading the superior dependency.
                    if (CodDesp != null)
                    {
                        queryAsync = ppContext.dependencia.Where(x => x.CODDEPE == CodDesp.ToString()).ToListAsync();
                    }
                    else
                    {
                        // With no code given, the results are limited by state, level and active
                        // indicator, and each row has dependenciasuperior loaded.
                        queryAsync = ppContext.dependencia.Where(x => x.DESMESTADODEPENDENCIA == ConstantesComunesDB.BDD &&
                                                                      x.IDNIVELDEPENDENCIA == (int)NivelDependencia.TresPuntoUno &&
                                                                      x.INDICACTIVO == ConstantesComunesDB.Estado)
                                                                .Include(x => x.dependenciasuperior).ToListAsync();
                    }

                    var query = await queryAsync;

                    _responseService.Estado = true;
                    _responseService.Resultado = query;
                }
            }
            catch (Exception ex)
            {
                _exceptionHandler.HandleException(ex);
            }

            return _responseService;
        }

        /// <summary>
        /// Metodo para obtener informacion sobre una unidad ejecutora en especifico
        /// </summary>
        /// <param name="CodCcos">Codigo de centro de costo</param>
        /// <returns></returns>
        public async Task<IResponseService> UnidadEjecutora(int CodCcos)
        {
            // Unlike the methods above, this one opens no SicofContexto. The stored procedure runs
            // on the injected context.
            try
            {

                // The procedure takes an integer output parameter and the cost-centre code. The
                // output value is not read in this method.
                var parametros = new[]
                {
                        new SqlParameter("@cansalida", SqlDbType.Int) { Direction = ParameterDirection.Output },
                        new SqlParameter("@codcent", SqlDbType.Int){ Value = CodCcos },
                    };

                var data = _contexto.EjecutarSPAsync<confrespapel>("spConsultarTiempos", parametros);

                _responseService.Estado = true;
                // Result blocks until the procedure finishes, so the method runs synchronously. A
                // failure arrives wrapped in AggregateException and is handled by the catch below.
                _responseService.Resultado = data.Result.ToList();
            }
            catch (Exception ex)
            {
                _exceptionHandler.HandleException(ex);
            }

            return _responseService;
        }

        /// <summary>
        /// Metodo para obtener informacion sobre una seccional en especifico
        /// </summary>
        /// <param name="CodNive">Codigo de nivel</param>
        /// <returns></returns>
        public async Task<IResponseService> Seccionales(int CodNive)
        {
            try
            {
                // The procedure receives only the level code.
                var parametros = new[]
                {
                    new SqlParameter("@niveccos", SqlDbType.Int){ Value =  CodNive },
                };

                var data = _contexto.EjecutarSPAsync<ccosto>("spsConsultarPPCCostos", parametros);

                _responseService.Estado = true;
                // Result blocks in the same way as in UnidadEjecutora, and the rows are copied
                // into a list.
                _responseService.Resultado = data.Result.ToList();
            }
            catch (Exception ex)
            {
                _exceptionHandler.HandleException(ex);
            }

            return _responseService;
        }

        /// <summary>
        /// Obtiene la estructura del registro a responder
        /// </summary>
        /// <param name="registros"></param>
        /// <returns></returns>
        private object ObtenerEstructura(List<ModeloPersonal> registros)
        {
            // This defines the public shape of each personnel row as an anonymous object with
            // camel-case names. numNombramiento comes from NumeroContrato, fechaInicioNov from the
            // formatted contract start, and fechaFinNov from FechaVencimiento, which is null when
            // there is no expiry date.
            var resultado = registros.Select(x => new
            {
                cedula = x.Cedula,
                primerApellido = x.Apellido,
                nombres = x.Nombre,
                direccion = x.Direccion,
                ciudad = x.Ciudad,
                departamento = x.Departamento,
                cargo = x.Cargo,
                seccional = x.Seccional,
                despachos = x.Despachos,
                unidadEjecutora = x.UnidadEjecutora,
                numNombramiento = x.NumeroContrato,
                fechaInicioNov = x.FechaInicialContrato,
                fechaFinNov = x.FechaVencimiento,
                novedad = x.Novedad,
                fechaInicialNovedad = x.FechaInicialNovedad,
                fechaFinalNovedad = x.FechaFinalNovedad
            });

            return resultado;
        }

        /// <summary>
        /// Realiza el formato de la estructura de los modelos de los registros obtenidos
        /// </summary>
        /// <param name="registros">Registros obtenidos</param>
        /// <param name="obtenerDatosVinculacion">valor True o False para saber si se deben obtener datos de la entidad vinculaciondetalle</param>
        /// <returns></returns>
        private List<ModeloPersonal> ObtenerListadoPersonalFormateado(IQueryable<ModeloPersonal> registros, bool obtenerDatosVinculacion = false)
        {
            // The records are changed in place, and the same objects are added to the new list.
            List<ModeloPersonal> listado = new List<ModeloPersonal>();

            foreach (var registro in registros)
            {
                // When the flag is false or no detail row is attached, this block is skipped and
                // the record keeps the values it was loaded with.
                if (obtenerDatosVinculacion && registro.vinculaciondetalle != null)
                {
                    if (registro.vinculaciondetalle != null)
                    {
                        // Cargo, seccionalAux, Despachos and codarea are copied from the detail
                        // row. Seccional and UnidadEjecutora are filled in from those values
                        // below.
                        registro.Cargo = registro.vinculaciondetalle.CODCARGOEMPRESA;
                        registro.seccionalAux = registro.vinculaciondetalle.CODSUCURSAL;
                        registro.Seccional = "";
                        registro.Despachos = registro.vinculaciondetalle.CODDEPENDENCIA;
                        registro.codarea = registro.vinculaciondetalle.CODAREA;
                        registro.UnidadEjecutora = "";
                    }
                    else
                    {
                        continue;
                    }
                }
                // Both values are cut from the same CodCiudad code. See ObtenerCiudadODepartamento
                // for how it is split.
                registro.Ciudad = ObtenerCiudadODepartamento(true, registro.CodCiudad);
                registro.Departamento = ObtenerCiudadODepartamento(false, registro.CodCiudad);
                // Pads the number to two digits, so 5 becomes "05" while 12 stays "12".
                registro.Seccional = registro.seccionalAux.ToString().PadLeft(2, '0');
                // Null and values of up to 12 characters stay as they are. A longer value keeps
                // the 12 characters after the first three, so a 16-character value loses its first
                // three and its last character. Substring(3, 12) needs at least 15 characters, so
                // a value of 13 or 14 characters throws and ends in the caller's catch.
                registro.Despachos = registro.Despachos == null ? registro.Despachos : registro.Despachos.Length > 12 ? registro.Despachos.Substring(3, 12) : registro.Despachos;
                // The area code is padded to two digits in the same way as Seccional.
                registro.UnidadEjecutora = registro.codarea.ToString().PadLeft(2, '0');
                registro.FechaInicialContrato = registro.FechaInicialContratoAux.ToString("yyyy-MM-dd");
                // FechaVencimiento stays null when the record has no expiry date.
                registro.FechaVencimiento = registro.FechaVencimientoAux.HasValue ? registro.FechaVencimientoAux.Value.ToString("yyyy-MM-dd") : null;
                listado.Add(registro);
            }

            return listado;
        }

        /// <summary>
        /// Obtiene ciuda o departamento con base del codigo completo
        /// </summary>
        /// <param name="ObtenerCiudad">Valor True o False para saber si se debe o no obtener la ciudad o departamento</param>
        /// <param name="codciudad">codigo de ciuda o departamento</param>
        /// <returns></returns>
        private string ObtenerCiudadODepartamento(bool ObtenerCiudad, decimal codciudad)
        {
            // The code is handled as text. For example, 5001 is padded to "05001", which gives
            // city "001" and department "05", and 11001 gives city "001" and department "11".
            string codciudadtexto = codciudad.ToString();

            // Padding to five characters makes sure there are at least three digits for the city
            // and two for the department.
            if (codciudadtexto.Length < 5) codciudadtexto = codciudadtexto.PadLeft(5, '0');

            // The last three characters are always the city part.
            string codigoCiudad = codciudadtexto.Substring(codciudadtexto.Length - 3);

            if (ObtenerCiudad)
            {
                codciudadtexto = codigoCiudad;
            }
            else
            {
                // The three-character suffix always has its last occurrence at Length - 3, so
                // Remove keeps everything before the city. A code longer than five digits
                // therefore yields a department longer than two characters.
                var index = codciudadtexto.LastIndexOf(codigoCiudad);
                codciudadtexto = codciudadtexto.Remove(index).PadLeft(2, '0');
            }

            return codciudadtexto;
        }
    }
}
