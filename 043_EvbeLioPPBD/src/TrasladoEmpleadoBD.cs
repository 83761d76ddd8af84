/*
 * Reads and writes the data behind employee transfers through Entity Framework contexts of type
 * BDContextTrasladoEmpleados, each built from the inherited Motor. Three lookups share one context
 * that is created lazily and kept for the life of the instance. Every other method opens its own
 * context in a using block and disposes it before returning. Most reads return a default such as
 * 0, null or false when nothing matches, and ObtenerOcurrencias chooses among several vacancy
 * queries before falling back to unreserved vacancies. Each write method runs its inserts and
 * updates inside one ReadCommitted transaction, commits at the end, and on any failure rolls back
 * and rethrows as ApplicationException.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Data.Entity;
using EVROLIN.HG.BD;
using EvbeLio.PP.Modelo;
using IsolationLevel = System.Data.IsolationLevel;
using EvbeLio.CL.Modelo;
using EvbeLio.EO.Modelo;

namespace EvbeLio.PP.BD
{
    /// <summary>
    /// Data-access class for transfers; its methods are independent calls, and the callers decide
    /// the order in which lookups and transactions run.
    /// </summary>
    public class TrasladoEmpleadoBD : BaseBD
    {
        #region Constructor


        /// <summary>
        /// Hands the engine to BaseBD; the Motor property used below to build every context is not
        /// declared in this class and comes from that base.
        /// </summary>
        public TrasladoEmpleadoBD(Motor MotorBD) : base(MotorBD)
        {
        }

        #endregion


        /// <summary>
        /// Backing store for the shared context; it stays null until BDContexto is first read.
        /// </summary>
        Contexto.BDContextTrasladoEmpleados _BDContexto { get; set; }
        /// <summary>
        /// Shared context used only by Filtro, obtenerDatosEmpleado and ObtenerMotivoReserva; it is
        /// built once on first access and kept for the life of this instance, so those three
        /// queries run against the same context.
        /// </summary>
        Contexto.BDContextTrasladoEmpleados BDContexto
        {
            get
            {
                // Lazy creation: the first read builds the context from Motor, and later reads
                // return that same object.
                if (_BDContexto == null)
                    _BDContexto = new Contexto.BDContextTrasladoEmpleados(Motor);
                return _BDContexto;
            }
        }
        /// <summary>
        /// Metodo para Filtrar datos al control Peopletab
        /// </summary>
        /// <param name="Modelo">Modelo Modelo con que se realizara el joinTable</param>
        /// <returns>lista del nuevo modelo TrasladoEmpleado_E con el resultado del Join</returns>
        public List<TrasladoEmpleado_E> Filtro(TrasladoEmpleado_M Modelo)
        {
                // Filters Empleado_MVPP by the model's employee code and projects only the code
                // and the name, so the SQL selects just those two columns.
                var join = from em in BDContexto.Empleado_MVPP
                           where em.CODEMPLEADO == Modelo.CODEMPLEADO
                           select new { em.CODEMPLEADO, em.EMPLEADO }; 
                // ToList runs the query first; the mapping into TrasladoEmpleado_E then happens in
                // memory. If no employee matches, the result is an empty list, not null.
                return join.ToList().Select(x => new TrasladoEmpleado_E()
                {
                    CODEMPLEADO = x.CODEMPLEADO,
                    EMPLEADO = x.EMPLEADO
                }).ToList();
        }

        /// <summary>
        /// Returns the transfer details for one employee from InformacionTrasEmp_MVEO, or null when
        /// no row has that code; if several rows match, no order is given, so the database decides
        /// which one comes back.
        /// </summary>
        public TrasladoInformacionEmpleado_M obtenerDatosEmpleado(decimal CodEmpleado) {
                var join = (from em in BDContexto.InformacionTrasEmp_MVEO
                           where em.CODEMPLEADO == CodEmpleado
                           select new TrasladoInformacionEmpleado_M {
                               // Maps each column by the same name, except the view's AREA column,
                               // which is copied into AREAEDUCATIVA.
                               CODEMPLEADO         = em.CODEMPLEADO,
                               EMPLEADO            = em.EMPLEADO,
                               CODDEPENDENCIA      = em.CODDEPENDENCIA,
                               DEPENDENCIA         = em.DEPENDENCIA,
                               CODVINCULACIONESTADO= em.CODVINCULACIONESTADO,
                               VINCULACIONESTADO   = em.VINCULACIONESTADO,
                               CODLOCALIDAD        = em.CODLOCALIDAD,
                               LOCALIDAD           = em.LOCALIDAD,
                               INSTITUCION         = em.INSTITUCION,
                               SEDE                = em.SEDE,
                               CODCARGOEMPRESA     = em.CODCARGOEMPRESA,
                               CARGOEMPRESA        = em.CARGOEMPRESA,
                               GRADO               = em.GRADO,
                               ENCARGO             = em.ENCARGO,
                               CODNIVELCONTRATACION= em.CODNIVELCONTRATACION,
                               NIVELCONTRATACION   = em.NIVELCONTRATACION,
                               FUNCION             = em.FUNCION,
                               CODFUNCION          = em.CODFUNCION,
                               AREAEDUCATIVA       = em.AREA,
                               CODESQUEMA          = em.CODESQUEMA
                           }).FirstOrDefault();
                // May be null; callers must check before reading fields.
                return join;
        }

        /// <summary>
        /// Gets the change-motive code from the newest history entry of any occurrence reserved by
        /// this employee.
        /// </summary>
        public decimal ObtenerMotivoReserva(decimal CodEmpleado) {
                // Joins each occurrence to its history rows on CODOCURRENCIA and keeps occurrences
                // whose reserving employee is CodEmpleado. Sorting by FECHA descending means
                // FirstOrDefault takes the latest entry. Example: if employee 500 reserved
                // occurrence 7, which has history dated earlier with motive 3 and later with
                // motive 9, the result is 9.
                var join = (from cdo in BDContexto.CargoDepOcurrencia_MEO
                           join cdoh in BDContexto.CargoDepOcurrenciaHistoria_MEO on cdo.CODOCURRENCIA equals cdoh.CODOCURRENCIA
                           where cdo.CODEMPLEADORESERVA == CodEmpleado
                           orderby cdoh.FECHA descending
                           select cdoh.CODMOTIVOCAMBIOOCURRENCIA).FirstOrDefault();
                // When no reserved occurrence or history exists, FirstOrDefault on the decimal
                // projection yields 0, so the method returns 0 in that case.
                return join == 0 ? 0 : join;
        }

        /// <summary>
        /// True when at least one occurrence in CargoDepOcurrencia_MEO has this employee as its
        /// reserving employee; uses its own short-lived context instead of the shared one.
        /// </summary>
        public bool TenerReservaEmpleado(decimal CodEmpleado)
        {
                using (var dbContext = new Contexto.BDContextTrasladoEmpleados(Motor))
                {
                    return dbContext.CargoDepOcurrencia_MEO.Any(x => x.CODEMPLEADORESERVA == CodEmpleado);
                }
        }

        


        /// <summary>
        /// Lists vacancies for a transfer. CodEsquema 1 uses cargo and grado, plus function when
        /// checkSeleccionado is not "REUBESPECIALIDAD". Any other scheme uses cargo with either
        /// OPCIONES "16" (for "REUBESPECIALIDAD") or AREA equal to Dependencia. Each branch first
        /// looks for vacancies already reserved by CodEmpleado, regardless of state. Only when that
        /// is empty and states were given does it return unreserved vacancies in those states.
        /// </summary>
        public List<OcurrenciasVacantes_E> ObtenerOcurrencias(string Dependencia, decimal CodEmpleado, decimal[] CodEstadoOcurrencia, string checkSeleccionado, decimal CodEsquema, string Funcion, string CodCargoEmpresa, string Grado)
        {
                using (var dbContext = new Contexto.BDContextTrasladoEmpleados(Motor))
                {
                    // Turns the function text into a number. An empty string gives 0. A null
                    // Funcion throws on Equals, and non-numeric text makes decimal.Parse throw
                    // FormatException. Example: "12" gives CodFuncion 12.
                    decimal CodFuncion = !Funcion.Equals(string.Empty) ? decimal.Parse(Funcion) : decimal.Zero;
                    // Scheme 1 branch, matched by value equality against 1.
                    if (CodEsquema.Equals(decimal.One))
                    {
                        // Exact, case-sensitive comparison; a null checkSeleccionado throws here,
                        // before any query runs.
                        if (checkSeleccionado.Equals("REUBESPECIALIDAD"))
                        {
                            // First pass: vacancies reserved by this employee with the requested
                            // cargo and grado.
                            var filtro = dbContext.OcurrenciaVacante_MVPP.Where(o => o.CODEMPLEADORESERVA == CodEmpleado && o.CODCARGOEMPRESA == CodCargoEmpresa && o.GRADO == Grado && o.CODFUNCION == o.CODFUNCION).Select(o => new OcurrenciasVacantes_E
                            {
                                CODOCURRENCIA             = o.CODOCURRENCIA,
                                ESTADOOCURRENCIA          = o.ESTADOOCURRENCIA,
                                CODLOCALIDAD              = o.CODLOCALIDAD,
                                LOCALIDAD                 = o.LOCALIDAD,
                                CODINSTITUCION            = o.CODINSTITUCION,
                                INSTITUCION               = o.INSTITUCION,
                                CODSEDE                   = o.CODSEDE,
                                SEDE                      = o.SEDE,
                                AREA                      = o.AREA,
                                FUNCION                   = o.FUNCION,
                                CODEMPLEADORESERVA        = o.CODEMPLEADORESERVA,
                                CODESTADOOCURRENCIA       = o.CODESTADOOCURRENCIA,
                                CODOCURRENCIAHISTORIA     = o.CODOCURRENCIAHISTORIA
                            }).ToList();
                            // Fallback runs only when nothing is reserved for the employee and at
                            // least one state code was passed. If the first pass found rows,
                            // CodEstadoOcurrencia is never read, because && stops evaluating
                            // before it.
                            if (filtro.Any() == false && CodEstadoOcurrencia.Any())
                            {
                                // Contains over the state array becomes an IN list in SQL.
                                // CODEMPLEADORESERVA == null keeps only vacancies that no one has
                                // reserved.
                                filtro = dbContext.OcurrenciaVacante_MVPP.Where(o => o.CODFUNCION == o.CODFUNCION && o.CODCARGOEMPRESA == CodCargoEmpresa && o.GRADO == Grado && CodEstadoOcurrencia.Contains(o.CODESTADOOCURRENCIA) && o.CODEMPLEADORESERVA == null).Select(o => new OcurrenciasVacantes_E
                                {
                                    CODOCURRENCIA = o.CODOCURRENCIA,
                                    ESTADOOCURRENCIA = o.ESTADOOCURRENCIA,
                                    CODLOCALIDAD = o.CODLOCALIDAD,
                                    LOCALIDAD = o.LOCALIDAD,
                                    CODINSTITUCION = o.CODINSTITUCION,
                                    INSTITUCION = o.INSTITUCION,
                                    CODSEDE = o.CODSEDE,
                                    SEDE = o.SEDE,
                                    AREA = o.AREA,
                                    FUNCION = o.FUNCION,
                                    CODEMPLEADORESERVA = o.CODEMPLEADORESERVA,
                                    CODESTADOOCURRENCIA = o.CODESTADOOCURRENCIA,
                                    CODOCURRENCIAHISTORIA = o.CODOCURRENCIAHISTORIA
                                }).ToList();
                            }
                            // Either the reserved vacancies, the unreserved fallback, or an empty
                            // list when both are empty or no states were given.
                            return filtro;
                        }
                        // Scheme 1 without "REUBESPECIALIDAD" additionally requires the vacancy's
                        // CODFUNCION to equal the parsed CodFuncion. Example: Funcion "12", cargo
                        // "A1", grado "3" keeps only employee-reserved rows with function 12,
                        // cargo A1, grado 3.
                        var filtro1 = dbContext.OcurrenciaVacante_MVPP.Where(o => o.CODEMPLEADORESERVA == CodEmpleado && o.CODCARGOEMPRESA == CodCargoEmpresa && o.GRADO == Grado && o.CODFUNCION == CodFuncion).Select(o => new OcurrenciasVacantes_E
                        {
                            CODOCURRENCIA         = o.CODOCURRENCIA,
                            ESTADOOCURRENCIA      = o.ESTADOOCURRENCIA,
                            CODLOCALIDAD          = o.CODLOCALIDAD,
                            LOCALIDAD             = o.LOCALIDAD,
                            CODINSTITUCION        = o.CODINSTITUCION,
                            INSTITUCION           = o.INSTITUCION,
                            CODSEDE               = o.CODSEDE,
                            SEDE                  = o.SEDE,
                            AREA                  = o.AREA,
                            FUNCION               = o.FUNCION,
                            CODEMPLEADORESERVA    = o.CODEMPLEADORESERVA,
                            CODESTADOOCURRENCIA   = o.CODESTADOOCURRENCIA,
                            CODOCURRENCIAHISTORIA = o.CODOCURRENCIAHISTORIA
                        }).ToList();
                        // Same fallback rule as above: only when no reserved vacancy exists and
                        // states were supplied.
                        if (filtro1.Any() == false && CodEstadoOcurrencia.Any())
                        {
                            // Unreserved vacancies with the same function, cargo and grado whose
                            // state is in the given list.
                            filtro1 = dbContext.OcurrenciaVacante_MVPP.Where(o => o.CODFUNCION == CodFuncion && o.CODCARGOEMPRESA == CodCargoEmpresa && o.GRADO == Grado && CodEstadoOcurrencia.Contains(o.CODESTADOOCURRENCIA) && o.CODEMPLEADORESERVA == null).Select(o => new OcurrenciasVacantes_E
                            {
                                CODOCURRENCIA = o.CODOCURRENCIA,
                                ESTADOOCURRENCIA = o.ESTADOOCURRENCIA,
                                CODLOCALIDAD = o.CODLOCALIDAD,
                                LOCALIDAD = o.LOCALIDAD,
                                CODINSTITUCION = o.CODINSTITUCION,
                                INSTITUCION = o.INSTITUCION,
                                CODSEDE = o.CODSEDE,
                                SEDE = o.SEDE,
                                AREA = o.AREA,
                                FUNCION = o.FUNCION,
                                CODEMPLEADORESERVA = o.CODEMPLEADORESERVA,
                                CODESTADOOCURRENCIA = o.CODESTADOOCURRENCIA,
                                CODOCURRENCIAHISTORIA = o.CODOCURRENCIAHISTORIA
                            }).ToList();
                        }
                        // Returns the scheme 1 result for the non-"REUBESPECIALIDAD" case.
                        return filtro1;
                    }
                    else if (checkSeleccionado.Equals("REUBESPECIALIDAD"))
                    {
                        // Any scheme other than 1 with "REUBESPECIALIDAD": grado and function are
                        // not used; the filter is cargo plus OPCIONES equal to the text "16".
                        var Traslado = dbContext.OcurrenciaVacante_MVPP.Where(o => o.CODEMPLEADORESERVA == CodEmpleado && o.CODCARGOEMPRESA == CodCargoEmpresa && o.OPCIONES == ("16")).Select(o => new OcurrenciasVacantes_E
                        {
                            CODOCURRENCIA         = o.CODOCURRENCIA,
                            ESTADOOCURRENCIA      = o.ESTADOOCURRENCIA,
                            CODLOCALIDAD          = o.CODLOCALIDAD,
                            LOCALIDAD             = o.LOCALIDAD,
                            CODINSTITUCION        = o.CODINSTITUCION,
                            INSTITUCION           = o.INSTITUCION,
                            CODSEDE               = o.CODSEDE,
                            SEDE                  = o.SEDE,
                            AREA                  = o.AREA,
                            FUNCION               = o.FUNCION,
                            CODEMPLEADORESERVA    = o.CODEMPLEADORESERVA,
                            CODESTADOOCURRENCIA   = o.CODESTADOOCURRENCIA,
                            CODOCURRENCIAHISTORIA = o.CODOCURRENCIAHISTORIA
                        }).ToList();
                        // Falls back to unreserved OPCIONES "16" vacancies in the requested states
                        // when the employee holds none.
                        if (Traslado.Any() == false && CodEstadoOcurrencia.Any())
                        {
                            // The projection writes CODEMPLEADORESERVA as null directly, which
                            // matches the filter that already requires it to be null.
                            Traslado = dbContext.OcurrenciaVacante_MVPP.Where(o => o.OPCIONES == ("16") && o.CODCARGOEMPRESA == CodCargoEmpresa && CodEstadoOcurrencia.Contains(o.CODESTADOOCURRENCIA) && o.CODEMPLEADORESERVA == null).Select(o => new OcurrenciasVacantes_E
                            {
                                CODOCURRENCIA = o.CODOCURRENCIA,
                                ESTADOOCURRENCIA = o.ESTADOOCURRENCIA,
                                CODLOCALIDAD = o.CODLOCALIDAD,
                                LOCALIDAD = o.LOCALIDAD,
                                CODINSTITUCION = o.CODINSTITUCION,
                                INSTITUCION = o.INSTITUCION,
                                CODSEDE = o.CODSEDE,
                                SEDE = o.SEDE,
                                AREA = o.AREA,
                                FUNCION = o.FUNCION,
                                CODEMPLEADORESERVA = null,
                                CODESTADOOCURRENCIA = o.CODESTADOOCURRENCIA,
                                CODOCURRENCIAHISTORIA = o.CODOCURRENCIAHISTORIA
                            }).ToList();
                        }
                        // Result for non-scheme-1 "REUBESPECIALIDAD".
                        return Traslado;
                    }
                    // Remaining case (scheme not 1, any other checkbox): vacancies reserved by the
                    // employee for the cargo whose AREA equals the Dependencia text.
                    var OcurrenciaT = dbContext.OcurrenciaVacante_MVPP.Where(o => o.CODEMPLEADORESERVA == CodEmpleado && o.CODCARGOEMPRESA == CodCargoEmpresa && o.AREA == Dependencia).Select(o => new OcurrenciasVacantes_E
                    {
                        CODOCURRENCIA         = o.CODOCURRENCIA,
                        ESTADOOCURRENCIA      = o.ESTADOOCURRENCIA,
                        CODLOCALIDAD          = o.CODLOCALIDAD,
                        LOCALIDAD             = o.LOCALIDAD,
                        CODINSTITUCION        = o.CODINSTITUCION,
                        INSTITUCION           = o.INSTITUCION,
                        CODSEDE               = o.CODSEDE,
                        SEDE                  = o.SEDE,
                        AREA                  = o.AREA,
                        FUNCION               = o.FUNCION,
                        CODEMPLEADORESERVA    = o.CODEMPLEADORESERVA,
                        CODESTADOOCURRENCIA   = o.CODESTADOOCURRENCIA,
                        CODOCURRENCIAHISTORIA = o.CODOCURRENCIAHISTORIA
                    }).ToList();
                    // Falls back to unreserved vacancies in the same area and cargo, limited to
                    // the given states.
                    if (OcurrenciaT.Any() == false && CodEstadoOcurrencia.Any())
                    {
                        // Example: Dependencia "Matemáticas", cargo "A1", states {1, 3} returns
                        // unreserved rows whose area is Matemáticas, cargo A1, and state 1 or 3.
                        OcurrenciaT = dbContext.OcurrenciaVacante_MVPP.Where(o => o.AREA == Dependencia && o.CODCARGOEMPRESA == CodCargoEmpresa && CodEstadoOcurrencia.Contains(o.CODESTADOOCURRENCIA) && o.CODEMPLEADORESERVA == null).Select(o => new OcurrenciasVacantes_E
                        {
                            CODOCURRENCIA = o.CODOCURRENCIA,
                            ESTADOOCURRENCIA = o.ESTADOOCURRENCIA,
                            CODLOCALIDAD = o.CODLOCALIDAD,
                            LOCALIDAD = o.LOCALIDAD,
                            CODINSTITUCION = o.CODINSTITUCION,
                            INSTITUCION = o.INSTITUCION,
                            CODSEDE = o.CODSEDE,
                            SEDE = o.SEDE,
                            AREA = o.AREA,
                            FUNCION = o.FUNCION,
                            CODEMPLEADORESERVA = null,
                            CODESTADOOCURRENCIA = o.CODESTADOOCURRENCIA,
                            CODOCURRENCIAHISTORIA = o.CODOCURRENCIAHISTORIA
                        }).ToList();
                    }
                    // The context is disposed after this return; the list is already materialized
                    // by ToList, so the caller can use it.
                    return OcurrenciaT;
                }
        }
        /// <summary>
        /// ObtenerSucursales
        /// </summary>
        /// <returns></returns>
        public List<SucursalE> ObtenerSucursales() {
            // Returns every branch with its code and name, with no filter and no ordering.
            using (var dbContext = new Contexto.BDContextTrasladoEmpleados(Motor))
            {
                var Sucursales = (from s in dbContext.Sucursal_MPP
                                  select new SucursalE() { CODSUCURSAL = s.CODSUCURSAL,SUCURSAL =s.SUCURSAL
                                  }).ToList();
                return Sucursales;
            }
        }
        /// <summary>
        /// validar dependencia
        /// </summary>
        /// <param name="CodDependencia"></param>
        /// <returns></returns>
        public bool EsDependenciaValida(string CodDependencia)
        {
            // True when a dependency with exactly this code exists.
            using (var dbContext = new Contexto.BDContextTrasladoEmpleados(Motor))
            {
                return dbContext.Dependencia_MEO.Any(x => x.CODDEPENDENCIA == CodDependencia);
            }
        }

        /// <summary>
        /// Obtener Dependencia
        /// </summary>
        /// <returns></returns>
        public string ObtenerDependenciaNP(string CodDependencia)
        {
            // Returns the dependency name for an exact code match, or null when none exists.
            using (var dbContext = new Contexto.BDContextTrasladoEmpleados(Motor))
            {
                var datos1 = dbContext.Dependencia_MEO.Where(x => x.CODDEPENDENCIA.Equals(CodDependencia)).Select(x => x.DEPENDENCIA).FirstOrDefault();
                return datos1;
            }
        }
        /// <summary>
        /// Obtener cod dependencia
        /// </summary>
        /// <param name="CodDependencia"></param>
        /// <param name="Dependencia"></param>
        /// <returns></returns>
        public string ObtenerCodDependenciaNP(string CodDependencia,string Dependencia)
        {
            // Looks up a dependency code from a code prefix and an exact name.
            using (var dbContext = new Contexto.BDContextTrasladoEmpleados(Motor))
            {
                // StartsWith becomes a prefix match in SQL. Example: CodDependencia "0102" and
                // Dependencia "Sede Norte" return "010205" if that row's name is "Sede Norte".
                // With no match the result is null.
                var result = dbContext.Dependencia_MEO.Where(x => x.CODDEPENDENCIA.StartsWith(CodDependencia) && x.DEPENDENCIA == Dependencia).Select(x => x.CODDEPENDENCIA).FirstOrDefault();
                return result;
            }
        }

        /// <summary>
        /// Validar coentro de costo
        /// </summary>
        /// <param name="codCentroCosto"></param>
        /// <returns></returns>
        public bool EsCentroCostoValido(string codCentroCosto)
        {
            // True when the cost-centre code exists in CentroCosto_MPP.
            using (var dbContext = new Contexto.BDContextTrasladoEmpleados(Motor))
            {
                return dbContext.CentroCosto_MPP.Any(x => x.CODCENTROCOSTO == codCentroCosto);
            }
        }
        /// <summary>
        /// Obtener el numero de vinculacion
        /// </summary>
        /// <param name="CodEmpleado"> codigo del empleado</param>
        /// <returns>Obtiene el numvinculacion activo del empleado seleccionado</returns>
        public decimal ObtenerNumVinculacion(decimal CodEmpleado)
        {
                // Filters to rows with CODVINCULACIONESTADO equal to 1 for the employee.
                using (var dbContext = new Contexto.BDContextTrasladoEmpleados(Motor))
                {
                    // Returns 0 when the employee has no such row. No ordering is applied, so if
                    // several match, the database decides which number comes back.
                    return dbContext.Vinculacion_MPP.Where(x => x.CODVINCULACIONESTADO == 1 && x.CODEMPLEADO == CodEmpleado).Select(X => X.NUMVINCULACION).FirstOrDefault();
                }
        }
        /// <summary>
        /// Obtener NUmVinculacion de referencia
        /// </summary>
        /// <param name="Numvinculacion"></param>
        /// <returns></returns>
        public decimal ObtenerRefNumVinculacion(decimal Numvinculacion)
        {
            // Reads the reference vinculación number from the detail rows of one vinculación.
            using (var dbContext = new Contexto.BDContextTrasladoEmpleados(Motor))
            {
                // ?? 0 turns a null REFNUMVINCULACION into 0, and FirstOrDefault also gives 0 when
                // no detail row exists, so a 0 result can mean either case.
                var sentecia = dbContext.VinculacionDet_MPP.Where(x => x.NUMVINCULACION == Numvinculacion).Select(X => X.REFNUMVINCULACION ?? 0)
                                                                   .FirstOrDefault();
                return sentecia;
            }
        }

        /// <summary>
        /// Returns the labour-situation code of a detail row of this vinculación, or 0 when there
        /// is none; with several detail rows the choice is left to the database.
        /// </summary>
        public decimal ObtenerTipoSituacionLaboral(decimal Numvinculacion)
        {
                using (var dbContext = new Contexto.BDContextTrasladoEmpleados(Motor))
            {
                return dbContext.VinculacionDet_MPP.Where(x => x.NUMVINCULACION == Numvinculacion).Select(X => X.CODSITUACIONLABORAL).FirstOrDefault();
            }
        }
        /// <summary>
        /// Returns the dependency name for an exact code, or null; the same lookup as
        /// ObtenerDependenciaNP, written with == instead of Equals.
        /// </summary>
        public string ObtenerDependencia(string CodDependencia)
        {
            
                    using (var dbContext = new Contexto.BDContextTrasladoEmpleados(Motor))
                    {
                var sentencia = dbContext.Dependencia_MEO.Where(x => x.CODDEPENDENCIA == CodDependencia).Select(X => X.DEPENDENCIA).FirstOrDefault();
                        return sentencia;
                    }
            
        }

        /// <summary>
        /// True when the vinculación has any detail row with TIPOREG 4.
        /// </summary>
        public bool ExistenRegistrosNoConfirmados(decimal NumVinculacion)
        {
            using (var dbContext = new Contexto.BDContextTrasladoEmpleados(Motor))
            {
                return dbContext.VinculacionDet_MPP.Any(x => x.NUMVINCULACION == NumVinculacion && x.TIPOREG == 4);
            }
        }

        /// <summary>
        /// Returns the detail row of TIPOREG 2 that is in effect now, or null.
        /// </summary>
        public VinculacionDet_MPP ObtenerVinculacionDet(decimal NumVinculacion)
        {
            using (var dbContext = new Contexto.BDContextTrasladoEmpleados(Motor))
            {
                // A row is in effect when FECHAINI is at or before the current local time, and
                // FECHAFIN is either empty or at or after it. Example: a row from the 1st with no
                // end date counts; one that ended yesterday does not.
                return dbContext.VinculacionDet_MPP.Where(x => x.NUMVINCULACION == NumVinculacion && x.FECHAINI <= DateTime.Now && (x.FECHAFIN == null || x.FECHAFIN >= DateTime.Now) && x.TIPOREG == 2).FirstOrDefault();
            }
        }

        /// <summary>
        /// Finds the vinculación number recorded on one history entry of an occurrence.
        /// </summary>
        public decimal? ObtenerHistoriaActual(decimal CodOcurrencia, String CodOcurrenciaHistoria)
        {
                using (var dbContext = new Contexto.BDContextTrasladoEmpleados(Motor))
                {
                // The history code arrives as text and is parsed here. Non-numeric text throws
                // FormatException before the query runs.
                var codHistoria = decimal.Parse(CodOcurrenciaHistoria);
                // The projection is nullable, so no match, or a row without a vinculación, returns
                // null instead of 0.
                return dbContext.OcurrenciaHistoria_MEO.Where(x=> x.CODOCURRENCIA == CodOcurrencia && x.CODOCURRENCIAHISTORIA == codHistoria).Select(x=> x.NUMVINCULACION).FirstOrDefault();
            }
        }

        /// <summary>
        /// Returns the frequency row for the code, or null.
        /// </summary>
        public Frecuencia_MCL ObtenerDatosFrecuencia(decimal CodFrecuencia)
        {
            using (var dbContext = new Contexto.BDContextTrasladoEmpleados(Motor))
            {
                return dbContext.Frecuencia_MCL.Where(x => x.CODFRECUENCIA == CodFrecuencia).FirstOrDefault();
            }
        }

        /// <summary>
        /// Records a reserved-replacement vacancy: inserts the occurrence, its history, the audit
        /// entry and the vinculación detail, in that order, inside one transaction.
        /// </summary>
        public void IniciarTransaccionVacanteReemplazado(CargoDepOcurrencia_MEO ModeloCargoDepOcurre, VinculacionDet_MPP ModeloVinculacion, OcurrenciaHistoria_MEO ModeloOcurrenciaHis, CargoDepOcurrenciaHistoria_MEO ModeloAuditoria)
        {
            using (var dbContext = new Contexto.BDContextTrasladoEmpleados(Motor))
            {
                // ReadCommitted transaction opened on the context's connection; every SaveChanges
                // below runs inside it, so nothing is permanent until Commit.
                using (var dbConxtextTransaction = dbContext.Database.BeginTransaction(IsolationLevel.ReadCommitted))
                {
                    try
                    {
                        // Saving after each Add sends the inserts in this fixed order. A failure
                        // at any step jumps to the catch, and the rollback undoes every earlier
                        // insert.
                        dbContext.CargoDepOcurrencia_MEO.Add(ModeloCargoDepOcurre);
                        dbContext.SaveChanges();
                        dbContext.OcurrenciaHistoria_MEO.Add(ModeloOcurrenciaHis);
                        dbContext.SaveChanges();
                        dbContext.CargoDepOcurrenciaHistoria_MEO.Add(ModeloAuditoria);
                        dbContext.SaveChanges();
                        dbContext.VinculacionDet_MPP.Add(ModeloVinculacion);
                        dbContext.SaveChanges();
                        // Commit runs only after all four saves succeed.
                        dbConxtextTransaction.Commit();
                    }
                    catch (Exception ex)
                    {
                        // Undoes any rows already sent inside the transaction.
                        dbConxtextTransaction.Rollback();
                        // Prefers the inner exception's message, often the more specific one for
                        // database errors, and keeps the original exception attached as the inner
                        // exception.
                        var lValor = ex.InnerException != null ? ex.InnerException.Message : ex.Message;
                        // Callers receive ApplicationException whichever step failed.
                        throw new ApplicationException(lValor, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Inserts a single vinculación detail row inside its own transaction.
        /// </summary>
        public void IniciarTransaccionVacante(VinculacionDet_MPP ModeloVinculacion)
        {
            using (var dbContext = new Contexto.BDContextTrasladoEmpleados(Motor))
            {
                using (var dbConxtextTransaction = dbContext.Database.BeginTransaction(IsolationLevel.ReadCommitted))
                {
                    try
                    {
                        dbContext.VinculacionDet_MPP.Add(ModeloVinculacion);
                        dbContext.SaveChanges();
                        dbConxtextTransaction.Commit();
                    }
                    catch (Exception ex)
                    {
                        // On failure, rolls back and rethrows as ApplicationException carrying
                        // only the caught exception's message.
                        dbConxtextTransaction.Rollback();
                        throw new ApplicationException(ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Inserts the occurrence, then two history rows (new and origin), then the audit entry,
        /// then the vinculación detail, all in one transaction.
        /// </summary>
        public void IniciarTransaccionVacanteTemporalReemplazado(CargoDepOcurrencia_MEO ModeloCargoDepOcurre, VinculacionDet_MPP ModeloVinculacion, OcurrenciaHistoria_MEO ModeloOcurrenciaHis, OcurrenciaHistoria_MEO ModeloOcurrenciaHistoriaOrigen, CargoDepOcurrenciaHistoria_MEO ModeloAuditoria)
        {
            using (var dbContext = new Contexto.BDContextTrasladoEmpleados(Motor))
            {
                using (var dbConxtextTransaction = dbContext.Database.BeginTransaction(IsolationLevel.ReadCommitted))
                {
                    try
                    {
                        dbContext.CargoDepOcurrencia_MEO.Add(ModeloCargoDepOcurre);
                        dbContext.SaveChanges();
                        // The two history inserts are saved separately, in this order: the new
                        // occurrence's history first, then the origin history.
                        dbContext.OcurrenciaHistoria_MEO.Add(ModeloOcurrenciaHis);
                        dbContext.SaveChanges();
                        dbContext.OcurrenciaHistoria_MEO.Add(ModeloOcurrenciaHistoriaOrigen);
                        dbContext.SaveChanges();
                        dbContext.CargoDepOcurrenciaHistoria_MEO.Add(ModeloAuditoria);
                        dbContext.SaveChanges();
                        dbContext.VinculacionDet_MPP.Add(ModeloVinculacion);
                        dbContext.SaveChanges();
                        dbConxtextTransaction.Commit();
                    }
                    catch (Exception ex)
                    {
                        // Any failed step rolls back all five inserts and rethrows with only the
                        // message.
                        dbConxtextTransaction.Rollback();
                        throw new ApplicationException(ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Same five inserts in the same order as IniciarTransaccionVacanteTemporalReemplazado,
        /// under one transaction.
        /// </summary>
        public void IniciarTransaccionVacanteTemporal(CargoDepOcurrencia_MEO ModeloCargoDepOcurre, VinculacionDet_MPP ModeloVinculacion, OcurrenciaHistoria_MEO ModeloOcurrenciaHis, OcurrenciaHistoria_MEO ModeloOcurrenciaHistoriaOrigen, CargoDepOcurrenciaHistoria_MEO ModeloAuditoria)
        {
            using (var dbContext = new Contexto.BDContextTrasladoEmpleados(Motor))
            {
                using (var dbConxtextTransaction = dbContext.Database.BeginTransaction(IsolationLevel.ReadCommitted))
                {
                    try
                    {
                        // Each SaveChanges flushes one insert; together they commit or roll back
                        // as a unit.
                        dbContext.CargoDepOcurrencia_MEO.Add(ModeloCargoDepOcurre);
                        dbContext.SaveChanges();
                        dbContext.OcurrenciaHistoria_MEO.Add(ModeloOcurrenciaHis);
                        dbContext.SaveChanges();
                        dbContext.OcurrenciaHistoria_MEO.Add(ModeloOcurrenciaHistoriaOrigen);
                        dbContext.SaveChanges();
                        dbContext.CargoDepOcurrenciaHistoria_MEO.Add(ModeloAuditoria);
                        dbContext.SaveChanges();
                        dbContext.VinculacionDet_MPP.Add(ModeloVinculacion);
                        dbContext.SaveChanges();
                        dbConxtextTransaction.Commit();
                    }
                    catch (Exception ex)
                    {
                        // Rollback, then ApplicationException with only the caught message.
                        dbConxtextTransaction.Rollback();
                        throw new ApplicationException(ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Releases an occurrence's reservation and inserts a vinculación detail, both in one
        /// transaction.
        /// </summary>
        public void IniciarTransaccionVacanteAlone(VinculacionDet_MPP ModeloVinculacion, CargoDepOcurrencia_MEO ModeloCargoDep)
        {
            using (var dbContext = new Contexto.BDContextTrasladoEmpleados(Motor))
            {
                using (var dbConxtextTransaction = dbContext.Database.BeginTransaction(IsolationLevel.ReadCommitted))
                {
                    try
                    {
                        // Only CODOCURRENCIA is read from the passed model; the row is reloaded so
                        // this context tracks it and SaveChanges can update it.
                        CargoDepOcurrencia_MEO ModeloCargoDep2 = null;
                        ModeloCargoDep2 = dbContext.CargoDepOcurrencia_MEO.FirstOrDefault(x => x.CODOCURRENCIA == ModeloCargoDep.CODOCURRENCIA);
                        // If no occurrence has that code, ModeloCargoDep2 is null, this assignment
                        // throws, and the catch rolls back and rethrows as ApplicationException.
                        ModeloCargoDep2.ESRESERVA = "N";
                        ModeloCargoDep2.FECHARESERVA = null;
                        ModeloCargoDep2.CODEMPLEADORESERVA = null;
                        // Saves the cleared reservation fields (ESRESERVA "N", no date, no
                        // employee) before the new detail row is inserted.
                        dbContext.SaveChanges();
                        dbContext.VinculacionDet_MPP.Add(ModeloVinculacion);
                        dbContext.SaveChanges();
                        dbConxtextTransaction.Commit();
                    }
                    catch (Exception ex)
                    {
                        // Rolls back both the release and the insert.
                        dbConxtextTransaction.Rollback();
                        throw new ApplicationException(ex.Message);
                    }
                }
            }

        }

        /// <summary>
        /// Marks an occurrence as deleted, clears its reservation, and adds a history row, in one
        /// transaction.
        /// </summary>
        public void IniciarTransaccionEliminacion(OcurrenciaHistoria_MEO ModeloOcurrenciaHist, CargoDepOcurrencia_MEO ModeloCargoDep)
        {
            // Value written to ESELIMINADA on the occurrence.
            int ESELIMINADA = 1;
            using (var dbContext = new Contexto.BDContextTrasladoEmpleados(Motor))
            {
                using (var dbConxtextTransaction = dbContext.Database.BeginTransaction(IsolationLevel.ReadCommitted))
                {
                    try
                    {
                        CargoDepOcurrencia_MEO ModeloCargoDep2 = null;
                        // Reloads the occurrence by the passed model's code so the update is
                        // tracked. A missing row leads to a null dereference on the next line,
                        // which is caught and turned into ApplicationException.
                        ModeloCargoDep2 = dbContext.CargoDepOcurrencia_MEO.FirstOrDefault(x => x.CODOCURRENCIA == ModeloCargoDep.CODOCURRENCIA);
                        ModeloCargoDep2.ESELIMINADA = ESELIMINADA;
                        ModeloCargoDep2.ESRESERVA = "N";
                        ModeloCargoDep2.FECHARESERVA = null;
                        ModeloCargoDep2.CODEMPLEADORESERVA = null;
                        // The deletion flag and the cleared reservation are saved before the
                        // history row is added; both are undone together on failure.
                        dbContext.SaveChanges();                     
                        dbContext.OcurrenciaHistoria_MEO.Add(ModeloOcurrenciaHist);
                        dbContext.SaveChanges();
                        dbConxtextTransaction.Commit();
                    }
                    catch (Exception ex)
                    {
                        dbConxtextTransaction.Rollback();
                        throw new ApplicationException(ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Sets the state code of one history row to 2 inside a transaction.
        /// </summary>
        public void IniciarTransaccioActualizacionEstado(decimal? CodOcurrencia, decimal NumVinculacion, DateTime FechaIni)
        {
            using (var dbContext = new Contexto.BDContextTrasladoEmpleados(Motor))
            {
                using (var dbConxtextTransaction = dbContext.Database.BeginTransaction(IsolationLevel.ReadCommitted))
                {
                    try
                    {
                        OcurrenciaHistoria_MEO ModeloOcurrenciaHist = null;
                        // The row is identified by occurrence, vinculación number and an exact
                        // FechaIni match, so FechaIni must equal the stored value precisely. If no
                        // row matches, the next line throws and the catch rethrows as
                        // ApplicationException.
                        ModeloOcurrenciaHist = dbContext.OcurrenciaHistoria_MEO.FirstOrDefault(x => x.CODOCURRENCIA == CodOcurrencia && x.NUMVINCULACION == NumVinculacion && x.FECHAINI == FechaIni);
                        ModeloOcurrenciaHist.CODESTADOOCURRENCIA = 2;
                        // Only this one modified row is sent; Commit follows immediately.
                        dbContext.SaveChanges();
                        dbConxtextTransaction.Commit();
                    }
                    catch (Exception ex)
                    {
                        dbConxtextTransaction.Rollback();
                        throw new ApplicationException(ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Inserts the vinculación detail first, then the two history rows (origin, then
        /// destination), all in one transaction.
        /// </summary>
        public void IniciarTransaccionVacanteOcupada(OcurrenciaHistoria_MEO ModeloOcurrencias, OcurrenciaHistoria_MEO ModeloOcurrenciaDestino , VinculacionDet_MPP ModeloVinculacion)
        {
            using (var dbContext = new Contexto.BDContextTrasladoEmpleados(Motor))
            {
                using (var dbConxtextTransaction = dbContext.Database.BeginTransaction(IsolationLevel.ReadCommitted))
                {
                    try
                    {
                        // Order of saves: detail row, then ModeloOcurrencias, then
                        // ModeloOcurrenciaDestino; a failure at any point undoes the earlier ones.
                        dbContext.VinculacionDet_MPP.Add(ModeloVinculacion);
                        dbContext.SaveChanges();
                        dbContext.OcurrenciaHistoria_MEO.Add(ModeloOcurrencias);
                        dbContext.SaveChanges();
                        dbContext.OcurrenciaHistoria_MEO.Add(ModeloOcurrenciaDestino);
                        dbContext.SaveChanges();
                        dbConxtextTransaction.Commit();
                    }
                    catch (Exception ex)
                    {
                        dbConxtextTransaction.Rollback();
                        throw new ApplicationException(ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the highest CODOCURRENCIAHISTORIA in the history table. Max over a non-nullable
        /// decimal throws InvalidOperationException when the table is empty.
        /// </summary>
        public decimal ObtenerMaxSecuencia()
        {
            using (var dbContext = new Contexto.BDContextTrasladoEmpleados(Motor))
            {
                return dbContext.OcurrenciaHistoria_MEO.Select(x => x.CODOCURRENCIAHISTORIA).Max();
            }
        }

        /// <summary>
        /// Returns the occurrence with this code, or null.
        /// </summary>
        public CargoDepOcurrencia_MEO ObtenerCargoDepOcurrencia(decimal CodOcurrencia)
        {
            using (var dbContext = new Contexto.BDContextTrasladoEmpleados(Motor))
            {
                return dbContext.CargoDepOcurrencia_MEO.Where(x => x.CODOCURRENCIA == CodOcurrencia).FirstOrDefault();
            }
        }
    }
}
