/*
 * Reads and writes the economic-benefit process records through one Entity Framework context,
 * which is created in the constructor and released in Dispose. Most lookups are LINQ queries on
 * that context. Others are raw SQL strings whose values go in through Motor.CrearParamEF and run
 * with Database.SqlQuery. The Existe…/Es…/Tiene… checks return true when their SELECT yields at
 * least one row. The Tuple methods load anonymous rows first and then wrap them, because Entity
 * Framework queries cannot build Tuple objects. Insertar and ObtenerConsecutivo can instead use a
 * context the caller passes in.
 */
using EvbeLio.PE.BD.Contexto;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EvbeLio.PE.Modelo;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using LinqKit;
using System.Data.Common;
using System.Transactions;
using EvbeLio.HG.Modelo;
using EvbeLio.PP.Modelo;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.Particular.PE;
using ProcesoPrestacion = FendaNo.Modelo.PE.TO.ProcesoPrestacion_TO;
using Conexion_MH = EvbeLio.HG.Modelo.Conexion_MH;
using Entidad_MH = EvbeLio.PP.Modelo.Entidad_MH;
using ProcesoPrestacion_MPE = EvbeLio.PE.Modelo.ProcesoPrestacion_MPE;
using EstadoPaso_MPE = FendaNo.Modelo.PE.TO.EstadoPaso_MPE_TO;
using Vinculacion_MPP = EvbeLio.PP.Modelo.Vinculacion_MPP;
using CausaRetiro_MPP = EvbeLio.PE.Modelo.CausaRetiro_MPP;
using PrestacionInformacion_MPE = EvbeLio.PE.Modelo.PrestacionInformacion_MPE;

namespace EvbeLio.PE.BD
{
    /// <summary>
    /// Data access for process rows of economic benefits, plus related lookups of entities,
    /// connections, employee links and mail templates.
    /// </summary>
    public class ProcesoPrestacionBD : BaseBD
    {

        /// <summary>
        /// Single context shared by every method here. It is created with the Motor handed to the
        /// base class and disposed together with this object.
        /// </summary>
        private BDContextoPrestacionesEconomicas _contexto;

        public ProcesoPrestacionBD(Motor MotorBD) : base(MotorBD) { _contexto = new BDContextoPrestacionesEconomicas(Motor); }

        #region Destruccion

        /// <summary>
        /// Disposes the context only when called from Dispose(true). The field is cleared in either
        /// case before the base class releases its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _contexto.Dispose();
            }

            _contexto = null;
            base.Dispose(disposing);

        }

        #endregion

        /// <summary>
        /// Returns the steps of one process. The steps are joined to PASOXPROCESO_TPE, so a step
        /// appears once for each link row that points at codProceso.
        /// </summary>
        public List<ProcesoPaso_MPE> SeleccionarProcesoPasos(decimal codProceso)
        {
            var parametros = new List<object>();
            // Each CrearParamEF call writes a placeholder into the text and records the value in
            // parametros. The list is then passed with the query, so the order of the calls must
            // match the order of the placeholders.
            var consulta = $@"
SELECT *
FROM PROCESOPASO_TPE PP
INNER JOIN PASOXPROCESO_TPE PXP ON PXP.CODPROCESOPASO = PP.CODPROCESOPASO
WHERE PXP.CODPROCESO = {Motor.CrearParamEF(parametros, codProceso)}";
            return _contexto.Database.SqlQuery<ProcesoPaso_MPE>(consulta, parametros.ToArray()).ToList();
        }

        /// <summary>
        /// Returns null when no process row has this code.
        /// </summary>
        public ProcesoPrestacion_MPE Seleccionar(decimal codProcesoPrestacion)
        {
            return _contexto.ProcesoPrestacion_MPE.FirstOrDefault(x=>x.CODPROCESOPRESTACION == codProcesoPrestacion);
        }

        /// <summary>
        /// Returns every process row of one benefit, in no particular order. The list is empty if
        /// there are none.
        /// </summary>
        public List<ProcesoPrestacion_MPE> SeleccionarProcesoPrestacion(decimal codPrestacionEconomica)
        {
            return _contexto.ProcesoPrestacion_MPE.Where(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica).ToList();
        }

        public void Eliminar(decimal codProcesoPrestacion)
        {
            var objeto = _contexto.ProcesoPrestacion_MPE.FirstOrDefault(x => x.CODPROCESOPRESTACION == codProcesoPrestacion);
            _contexto.ProcesoPrestacion_MPE.Remove(objeto);
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Changes only the two audit fields of an existing row and saves them at once.
        /// </summary>
        public void Actualizar(decimal codProcesoPrestacion, DateTime? fechaModificacion, string usuarioModificacion)
        {
            var objeto = _contexto.ProcesoPrestacion_MPE.FirstOrDefault(x => x.CODPROCESOPRESTACION == codProcesoPrestacion);
            objeto.FECHAMODIFICACION = fechaModificacion;
            objeto.USUARIOMODIFICACION = usuarioModificacion;
            _contexto.SaveChanges();
        }

        public List<Entidad_MH> SeleccionarEntidades()
        {
            // Entities marked "S" in IGNORARALCONSOLIDAR are left out.
            return _contexto.Entidad_MH.Where(x => x.IGNORARALCONSOLIDAR != "S").ToList();
        }

        public Entidad_MH SeleccionarEntidad(decimal codEntidad)
        {
            return _contexto.Entidad_MH.FirstOrDefault(x => x.CODENTIDAD == codEntidad);
        }

        public Conexion_MH SeleccionarConexion(string codConexion)
        {
            return _contexto.Conexion_MH.FirstOrDefault(x => x.CODCONEXION == codConexion);
        }

        public List<Conexion_MH> SeleccionarConexiones()
        {
            return _contexto.Conexion_MH.ToList();
        }

        /// <summary>
        /// Next code for a process row: the current maximum plus one. With codes 1, 2 and 57 in the
        /// table it returns 58. If contexto is null, the class's own context is used.
        /// </summary>
        public decimal ObtenerConsecutivo(BDContextoPrestacionesEconomicas contexto)
        {
            if (contexto == null) { contexto = _contexto; }

            decimal cod = 0;
            // Max over an empty set of non-nullable decimals throws, so the Any check keeps an
            // empty table at 0, and the first code becomes 1.
            if (contexto.ProcesoPrestacion_MPE.Any())
                cod = contexto.ProcesoPrestacion_MPE.Max(x=>x.CODPROCESOPRESTACION);
            
            return cod + 1;
        }

        /// <summary>
        /// Stamps the row with a new code, the current time and the certificate's user, then adds
        /// it and saves it. When a context is passed, numbering, adding and saving all run on that
        /// context instead of the class's own.
        /// </summary>
        public void Insertar(ProcesoPrestacion_MPE proceso, BDContextoPrestacionesEconomicas contexto = null)
        {
            if (contexto == null) { contexto = _contexto; }

            proceso.CODPROCESOPRESTACION = ObtenerConsecutivo(contexto);

            proceso.FECHA = DateTime.Now;
            proceso.USUARIO = Motor.Certificado.Usuario;
            contexto.ProcesoPrestacion_MPE.Add(proceso);
            contexto.SaveChanges();
        }

        /// <summary>
        /// Benefits of one employee for one applicant, each shown with its latest process step.
        /// Every optional filter left null is simply not added to the query.
        /// </summary>
        public List<ProcesoPrestacion> CargarProcesoPrestacionFiltro(decimal codEmpleado, decimal? codTipoPrestacionPadre, decimal? codTipoPrestacion, decimal? codTipoTramite, decimal codSolicitante)
        {
            var parametros = new List<object>();
            // The correlated subquery keeps only the process row with the highest
            // CODPROCESOPRESTACION of each benefit. So a benefit with process rows 10, 14 and 12
            // appears once, with the step and date of row 14.
            var consulta = $@"
SELECT
PE.CODPRESTACIONECONOMICA
, TP.TIPOPRESTACION
, PE.CODTIPOTRAMITE
, TT.TIPOTRAMITE
, PS.PROCESOPASO
, EP.ESTADOPRESTACION
, PE.RADICADOPOROFICIO
, PE.RADICADOPOROFICIONIT
, PP.FECHA
FROM PRESTACIONECONOMICA_TPE PE
INNER JOIN PROCESOPRESTACION_TPE PP ON PP.CODPRESTACIONECONOMICA = PE.CODPRESTACIONECONOMICA
INNER JOIN TIPOPRESTACION_TPE TP ON TP.CODTIPOPRESTACION = PE.CODTIPOPRESTACION
INNER JOIN TIPOTRAMITE_TPE TT ON TT.CODTIPOTRAMITE = PE.CODTIPOTRAMITE
INNER JOIN PROCESOPASO_TPE PS ON PS.CODPROCESOPASO = PP.CODPROCESOPASO
INNER JOIN ESTADOPRESTACION_TPE EP ON EP.CODESTADOPRESTACION = PE.CODESTADOPRESTACION
WHERE PE.CODEMPLEADO = {Motor.CrearParamEF(parametros, codEmpleado)}
AND PP.CODPROCESOPRESTACION = (SELECT MAX(PP2.CODPROCESOPRESTACION) FROM PROCESOPRESTACION_TPE PP2 WHERE PP2.CODPRESTACIONECONOMICA = PE.CODPRESTACIONECONOMICA)
AND PE.CODSOLICITANTE = {Motor.CrearParamEF(parametros, codSolicitante)}";

            // Each optional filter appends its own AND clause and parameter. The parameter order
            // follows the order of these checks.
            if(codTipoPrestacionPadre != null)
                consulta += $@"
AND TP.CODTIPOPRESTACIONPADRE = {Motor.CrearParamEF(parametros, codTipoPrestacionPadre.Value)}";

            if (codTipoPrestacion != null)
                consulta += $@"
AND PE.CODTIPOPRESTACION = {Motor.CrearParamEF(parametros, codTipoPrestacion.Value)}";

            if (codTipoTramite != null)
                consulta += $@"
AND PE.CODTIPOTRAMITE = {Motor.CrearParamEF(parametros, codTipoTramite.Value)}";

            // Newest request first.
            consulta += $@" ORDER BY PE.FECHASOLICITUD DESC";
            return _contexto.Database.SqlQuery<ProcesoPrestacion>(consulta, parametros.ToArray()).ToList();
        }

        /// <summary>
        /// True when the employee has a certification in any of the listed states.
        /// </summary>
        public bool ExisteCertificacionPPEnCurso(decimal codEmpleado)
        {
            var parametros = new List<object>();
            var consulta = $@"SELECT {Motor.Sql.Numero("1")} TIENEPROCESO
                FROM CERTIFICACION_TPP
                WHERE CODEMPLEADO = {Motor.CrearParamEF(parametros, codEmpleado)}
                AND CODESTADOCERTIFICACION IN (1, 100, 102)";
            // SqlQuery<decimal?>.FirstOrDefault gives null when no row matches. HasValue therefore
            // turns "any row" into true and "no row" into false.
            return _contexto.Database.SqlQuery<decimal?>(consulta, parametros.ToArray()).FirstOrDefault().HasValue;
        }

        public ProcesoAccion_MPE SeleccionarProcesoAccion(decimal codProcesoPaso, decimal codEstadoPaso)
        {
            return _contexto.ProcesoAccion_MPE.FirstOrDefault(x => x.CODPROCESOPASO == codProcesoPaso && x.CODESTADOPASO == codEstadoPaso);
        }

        /// <summary>
        /// True when at least one of the employee's links has state 1.
        /// </summary>
        public bool EsEmpleadoActivo(decimal codEmpleado)
        {
            var parametros = new List<object>();
            string consulta = $@"
                SELECT {Motor.Sql.ConvNumber("1")} FROM VINCULACION_TPP
                WHERE CODEMPLEADO = {Motor.CrearParamEF(parametros, codEmpleado)}
                AND CODVINCULACIONESTADO = {Motor.Sql.ConvNumber("1")}";
            return _contexto.Database.SqlQuery<decimal?>(consulta, parametros.ToArray()).FirstOrDefault().HasValue;
        }

        /// <summary>
        /// Same check as EsEmpleadoActivo, but for links in state 2. Both can be true for the same
        /// employee.
        /// </summary>
        public bool TieneVinculacionInactiva(decimal codEmpleado)
        {
            var parametros = new List<object>();
            string consulta = $@"
                SELECT {Motor.Sql.ConvNumber("1")} FROM VINCULACION_TPP
                WHERE CODEMPLEADO = {Motor.CrearParamEF(parametros, codEmpleado)}
                AND CODVINCULACIONESTADO = {Motor.Sql.ConvNumber("2")}";
            return _contexto.Database.SqlQuery<decimal?>(consulta, parametros.ToArray()).FirstOrDefault().HasValue;
        }

        /// <summary>
        /// True when the employee has a benefit of one of the given types and of the given
        /// procedure type whose state is not final and is not 99.
        /// </summary>
        public bool ExisteSolicitudPrestacionEnCurso(decimal codEmpleado, List<decimal> codTipoPrestacionLista, decimal codTipoTramite)
        {
            var parametros = new List<object>();
            // The IN list gets one parameter per element. For types 3, 5 and 8 it becomes three
            // comma-separated placeholders. The 99m value is written into the SQL text as a
            // literal, not as a parameter.
            string consulta = $@"
                SELECT {Motor.Sql.ConvNumber("1")}
                FROM PRESTACIONECONOMICA_TPE PE
                INNER JOIN ESTADOPRESTACION_TPE EP ON EP.CODESTADOPRESTACION = PE.CODESTADOPRESTACION
                WHERE PE.CODEMPLEADO = {Motor.CrearParamEF(parametros, codEmpleado)}
                AND PE.CODTIPOPRESTACION IN ({string.Join(",", codTipoPrestacionLista.Select(x => Motor.CrearParamEF(parametros, x)))})
                AND PE.CODTIPOTRAMITE = {Motor.CrearParamEF(parametros, codTipoTramite)}
                AND EP.ESESTADOFINAL <> 'S'
                AND EP.CODESTADOPRESTACION <> {99m}";
            return _contexto.Database.SqlQuery<decimal?>(consulta, parametros.ToArray()).FirstOrDefault().HasValue;
        }

        /// <summary>
        /// Same check as the overload above, but without limiting the benefit type.
        /// </summary>
        public bool ExisteSolicitudPrestacionEnCurso(decimal codEmpleado, decimal codTipoTramite)
        {
            var parametros = new List<object>();
            string consulta = $@"
                SELECT {Motor.Sql.ConvNumber("1")}
                FROM PRESTACIONECONOMICA_TPE PE
                INNER JOIN ESTADOPRESTACION_TPE EP ON EP.CODESTADOPRESTACION = PE.CODESTADOPRESTACION
                WHERE PE.CODEMPLEADO = {Motor.CrearParamEF(parametros, codEmpleado)}
                AND PE.CODTIPOTRAMITE = {Motor.CrearParamEF(parametros, codTipoTramite)}
                AND EP.ESESTADOFINAL <> 'S'
                AND EP.CODESTADOPRESTACION <> {99m}";
            return _contexto.Database.SqlQuery<decimal?>(consulta, parametros.ToArray()).FirstOrDefault().HasValue;
        }

        /// <summary>
        /// True when this specific benefit exists and is still open, using the same state rules as
        /// the overloads above.
        /// </summary>
        public bool ExisteSolicitudPrestacionEnCurso(decimal codPrestacionEconomica)
        {
            var parametros = new List<object>();
            string consulta = $@"
                SELECT {Motor.Sql.ConvNumber("1")}
                FROM PRESTACIONECONOMICA_TPE PE
                INNER JOIN ESTADOPRESTACION_TPE EP ON EP.CODESTADOPRESTACION = PE.CODESTADOPRESTACION
                WHERE PE.CODPRESTACIONECONOMICA = {Motor.CrearParamEF(parametros, codPrestacionEconomica)}
                AND EP.ESESTADOFINAL <> 'S'
                AND EP.CODESTADOPRESTACION <> {99m}";
            return _contexto.Database.SqlQuery<decimal?>(consulta, parametros.ToArray()).FirstOrDefault().HasValue;
        }

        /// <summary>
        /// True when the employee has a row in PRESTACIONONBASE_TPE with procedure type 1 and a
        /// benefit type other than 34.
        /// </summary>
        public bool ExisteEnCursoOnBase(decimal codEmpleado)
        {
            var parametros = new List<object>();
            string consulta = $@"
                SELECT {Motor.Sql.ConvNumber("1")}
                FROM PRESTACIONONBASE_TPE PE
                WHERE PE.CODEMPLEADO = {Motor.CrearParamEF(parametros, codEmpleado)}
                AND PE.CODTIPOPRESTACION <> 34
                AND PE.CODTIPOTRAMITE = 1";
            return _contexto.Database.SqlQuery<decimal?>(consulta, parametros.ToArray()).FirstOrDefault().HasValue;
        }

        /// <summary>
        /// Process linked to a benefit type and procedure type. Returns 0 when there is no link. If
        /// several rows match, the database decides which one comes first.
        /// </summary>
        public decimal SeleccionarProceso(decimal codTipoPrestacion, decimal codTipoTramite)
        {
            var parametros = new List<object>();
            var consulta = $@"
SELECT CODPROCESO FROM PRESTACIONXPROCESO_TPE
WHERE CODTIPOPRESTACION = {Motor.CrearParamEF(parametros, codTipoPrestacion)}
AND CODTIPOTRAMITE = {Motor.CrearParamEF(parametros, codTipoTramite)}";
            var codProceso = _contexto.Database.SqlQuery<decimal?>(consulta, parametros.ToArray()).FirstOrDefault();
            return codProceso != null ? codProceso.Value : 0;
        }

        /// <summary>
        /// Mail template by code, or null when none matches.
        /// </summary>
        public CorreoPlantilla_MH SeleccionarCorreoPlantilla(string codCorreoPlantilla)
        {
            return _contexto.CorreoPlantilla_MH.FirstOrDefault(x => x.CODCORREOPLANTILLA == codCorreoPlantilla);
        }

        /// <summary>
        /// Reads the list of configured queries per table, with no parameters.
        /// </summary>
        public List<TablaConsulta_MPE> TablaConsultaLista()
        {
            string consulta = "SELECT TABLA, CONSULTAXEMPLEADO, CONSULTAXPRESTACION FROM TABLACONSULTA_TPE";
            return _contexto.Database.SqlQuery<TablaConsulta_MPE>(consulta).ToList();
        }

        public DataTable GetDataTableFromQuery(string query, decimal? codEmpleado, decimal? codPrestacionEconomica)
        {
            // The check is a case-insensitive substring match anywhere in the text. Any identifier
            // that merely contains one of these words also makes the method throw.
            if (query.IndexOf("INSERT", StringComparison.OrdinalIgnoreCase) >= 0 || query.IndexOf("UPDATE", StringComparison.OrdinalIgnoreCase) >= 0 || query.IndexOf("DELETE", StringComparison.OrdinalIgnoreCase) >= 0 || query.IndexOf("CREATE", StringComparison.OrdinalIgnoreCase) >= 0 || query.IndexOf("ALTER", StringComparison.OrdinalIgnoreCase) >= 0 || query.IndexOf("DROP", StringComparison.OrdinalIgnoreCase) >= 0) { throw new ApplicationException("Error de sintaxis al ejecutar la consulta"); }

            DataTable dt;
            using (DbCommand cmd = _contexto.Database.Connection.CreateCommand())
            {
                // Null codes become 0, and "#0" writes the value without decimals. For example,
                // 1234.6 becomes "1235" and 42 becomes "42".
                cmd.CommandText = query
                    .Replace("@CODEMPLEADO@", codEmpleado.GetValueOrDefault().ToString("#0"))
                    .Replace("@CODPRESTACIONECONOMICA@", codPrestacionEconomica.GetValueOrDefault().ToString("#0"));

                // The context may not have opened its connection yet, so the connection is opened
                // here when needed.
                if (cmd.Connection.State != ConnectionState.Open) cmd.Connection.Open();
                using (DbDataReader dr = cmd.ExecuteReader())
                {
                    // DataTable.Load moves the reader to the next result set and closes it after
                    // the last one. Each pass replaces dt, so with several result sets only the
                    // last is returned.
                    do
                    {
                        dt = new DataTable();
                        dt.Load(dr);
                    } while (!dr.IsClosed);
                }
            }

            return dt;
        }

        /// <summary>
        /// Acciones del paso actual, cada una con el paso siguiente (null si no hay), el estado de prestación y el estado de paso que produce
        /// </summary>
        public List<Tuple<ProcesoAccion_MPE, ProcesoPaso_MPE, EstadoPrestacion_MPE, EstadoPaso_MPE>> SeleccionarProcesoAccion(decimal codProcesoPasoActual)
        {
            // Left join on the next step keeps actions that have no following step, with pp null
            // in that case. The cast to decimal? matches the nullable key. The joins on both state
            // tables are inner joins, so an action whose states are not found is dropped.
            var lista = (from pa in _contexto.ProcesoAccion_MPE
                         join pp in _contexto.ProcesoPaso_MPE on pa.CODPROCESOPASOSIGUIENTE equals (decimal?)pp.CODPROCESOPASO into pasos
                         from pp in pasos.DefaultIfEmpty()
                         join ep in _contexto.EstadoPrestacion_MPE on pa.CODESTADOPRESTACION equals ep.CODESTADOPRESTACION
                         join es in _contexto.EstadoPaso_MPE on pa.CODESTADOPASO equals es.CODESTADOPASO
                         where pa.CODPROCESOPASO == codProcesoPasoActual
                         select new { pa, pp, ep, es }).ToList();
            // Wrapping happens in memory, after ToList, because the LINQ-to-Entities query itself
            // can only project into anonymous or parameterless-constructed types.
            return lista.Select(x => Tuple.Create(x.pa, x.pp, x.ep, x.es)).ToList();
        }

        /// <summary>
        /// Última vinculación del empleado (mayor NUMVINCULACION) y su causa de retiro (null si no tiene); null si no tiene vinculaciones
        /// </summary>
        public Tuple<Vinculacion_MPP, CausaRetiro_MPP> TupleVinculacionCausaRetiro(decimal codEmpleado)
        {
            // Ordering by NUMVINCULACION descending and taking the first row gives the link with
            // the highest number. The left join leaves the cause null when CODCAUSARETIRO is empty
            // or has no match.
            var item = (from v in _contexto.Vinculacion_MPP
                        join c in _contexto.CausaRetiro_MPP on v.CODCAUSARETIRO equals (decimal?)c.CODCAUSARETIRO into causas
                        from c in causas.DefaultIfEmpty()
                        where v.CODEMPLEADO == codEmpleado
                        orderby v.NUMVINCULACION descending
                        select new { v, c }).FirstOrDefault();
            return item == null ? null : Tuple.Create(item.v, item.c);
        }

        /// <summary>
        /// Prestaciones del empleado con su estado y su tipo de prestación
        /// </summary>
        public List<Tuple<PrestacionEconomica_MPE, EstadoPrestacion_MPE, TipoPrestacion_MPE>> TuplePrestacionEstadoLista(decimal codEmpleado)
        {
            // Inner joins leave out benefits whose state or type is not found. The result can
            // therefore hold fewer items than the employee has benefits.
            var lista = (from pe in _contexto.PrestacionEconomica_MPE
                         join ep in _contexto.EstadoPrestacion_MPE on pe.CODESTADOPRESTACION equals ep.CODESTADOPRESTACION
                         join tp in _contexto.TipoPrestacion_MPE on pe.CODTIPOPRESTACION equals tp.CODTIPOPRESTACION
                         where pe.CODEMPLEADO == codEmpleado
                         select new { pe, ep, tp }).ToList();
            return lista.Select(x => Tuple.Create(x.pe, x.ep, x.tp)).ToList();
        }

        /// <summary>
        /// Prestación con su información, estado, tipo de prestación y tipo de trámite (copiados por nombre de propiedad); null si no existe
        /// </summary>
        public FendaNo.Modelo.PE.TO.PrestacionInfo_TO SeleccionarPrestacionInfo(decimal codPrestacionEconomica)
        {
            // All joins are left joins, so the benefit is returned even when its information,
            // state, type or procedure type is missing. If several information rows exist,
            // FirstOrDefault keeps one of them, with no ordering applied.
            var item = (from pe in _contexto.PrestacionEconomica_MPE
                        join pi in _contexto.PrestacionInformacion_MPE on pe.CODPRESTACIONECONOMICA equals pi.CODPRESTACIONECONOMICA into informaciones
                        from pi in informaciones.DefaultIfEmpty()
                        join ep in _contexto.EstadoPrestacion_MPE on pe.CODESTADOPRESTACION equals ep.CODESTADOPRESTACION into estados
                        from ep in estados.DefaultIfEmpty()
                        join tp in _contexto.TipoPrestacion_MPE on pe.CODTIPOPRESTACION equals tp.CODTIPOPRESTACION into tipos
                        from tp in tipos.DefaultIfEmpty()
                        join tt in _contexto.TipoTramite_MPE on pe.CODTIPOTRAMITE equals tt.CODTIPOTRAMITE into tramites
                        from tt in tramites.DefaultIfEmpty()
                        where pe.CODPRESTACIONECONOMICA == codPrestacionEconomica
                        select new { pe, pi, ep, tp, tt }).FirstOrDefault();
            if (item == null)
                return null;

            // A new mapping configuration is built on every call. It maps only these five pairs,
            // by matching property names.
            var mapper = new AutoMapper.MapperConfiguration(x =>
            {
                x.CreateMap<PrestacionEconomica_MPE, FendaNo.Modelo.PE.TO.PrestacionEconomica_MPE_TO>();
                x.CreateMap<PrestacionInformacion_MPE, FendaNo.Modelo.PE.TO.PrestacionInformacion_MPE_TO>();
                x.CreateMap<EstadoPrestacion_MPE, FendaNo.Modelo.PE.TO.EstadoPrestacion_MPE_TO>();
                x.CreateMap<TipoPrestacion_MPE, FendaNo.Modelo.PE.TO.TipoPrestacion_MPE_TO>();
                x.CreateMap<TipoTramite_MPE, FendaNo.Modelo.PE.TO.TipoTramite_MPE_TO>();
            }).CreateMapper();

            // Each part that the left joins left null stays null instead of being mapped. The
            // benefit itself is never null at this point, because item was found.
            return new FendaNo.Modelo.PE.TO.PrestacionInfo_TO
            {
                PrestacionEconomica = mapper.Map<FendaNo.Modelo.PE.TO.PrestacionEconomica_MPE_TO>(item.pe),
                PrestacionInformacion = item.pi == null ? null : mapper.Map<FendaNo.Modelo.PE.TO.PrestacionInformacion_MPE_TO>(item.pi),
                EstadoPrestacion = item.ep == null ? null : mapper.Map<FendaNo.Modelo.PE.TO.EstadoPrestacion_MPE_TO>(item.ep),
                TipoPrestacion = item.tp == null ? null : mapper.Map<FendaNo.Modelo.PE.TO.TipoPrestacion_MPE_TO>(item.tp),
                TipoTramite = item.tt == null ? null : mapper.Map<FendaNo.Modelo.PE.TO.TipoTramite_MPE_TO>(item.tt)
            };
        }
    }
}
