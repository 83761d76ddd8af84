/*
 * Reads and writes planta novelty reports (ReporteNovedad_MPP) and looks up the employee,
 * dependency, schedule and absence data used to build them. Report CRUD goes through Entity
 * Framework contexts: Filtro uses a lazily created context kept by the instance, while the other
 * EF methods open and dispose their own context per call. The remaining lookups send raw SQL
 * through the base class's Motor, with values bound by Motor.CrearParam; two of them reuse the
 * connection made in the constructor and the others create one per call. Configuration keys 6485,
 * 6486 and 6487 supply comma-separated code lists that limit which labor situations, absence
 * subtypes and retirement causes are offered or returned. Select and update paths write audit
 * entries through Motor.Auditoria.Pista.
 */
#region Using

using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;

using EvbeLio.PP.Modelo;
using EvbeLio.PP.BD;
using System.Data.Entity;

#endregion

namespace EvbeLio.PP.BD
{
    public class ReporteNovedadBD : EVROLIN.HG.BD.BaseBD
    {
        IDbConnection cnBD;
        /// <summary>
        /// dcSel and dtDatos are replaced by each call to ValidarCargoReporteNovedad or
        /// ConsultaEsJefeEqupoTrabajo, so their values only mean something during that call.
        /// </summary>
        IDbCommand dcSel;
        private DataTable dtDatos = null;
        /// <summary>
        /// Application and module labels written into the audit entry of
        /// ConsultaEsJefeEqupoTrabajo.
        /// </summary>
        const string sAplicacion = "HumanoEL";
        const string sModulo = "Reporte Novedades de Planta";
        public ReporteNovedadBD(EVROLIN.HG.BD.Motor MotorBD) : base(MotorBD)
        {
            // This connection serves ObtenerCodDependenciaRector and ValidaEmpleado. The other
            // raw-SQL methods open their own connections.
            cnBD = MotorBD.CrearConnection();
        }



        #region Contexto

        private BDContextoReporteNovedad _BDContexto { get; set; }

        /// <summary>
        /// Created on first access and then kept for the life of this object; only Filtro reads it,
        /// because the other methods declare a local variable with the same name that hides it.
        /// </summary>
        private BDContextoReporteNovedad BDContexto
        {
            get
            {
                if (_BDContexto == null)
                {
                    _BDContexto = new BDContextoReporteNovedad(Motor);
                }
                return _BDContexto;
            }
        }

        #endregion
        #region Metodos
        /// <summary>
        /// Builds a query that projects five columns and adds one Where per filter that is set; a
        /// filter counts as unset when the code is not above zero, the period or responsable is
        /// null, or the state is blank. The query runs at the first ToList, and rows are then
        /// copied into new ReporteNovedad_MPP objects in memory, so every other property of the
        /// results keeps its default. Example: CodReporteNovedad 0 and CodEstadoRepNov "C" return
        /// every report in state C.
        /// </summary>
        public List<ReporteNovedad_MPP> Filtro(ReporteNovedadFiltro Modelo)
        {
            var lista = from PH in BDContexto.ReporteNovedad_MPP
                        select new
                        {
                            PH.CODREPORTENOVEDAD,
                            PH.REPORTENOVEDAD,
                            PH.PERIODO,
                            PH.CODESTADOREPNOV,
                            PH.CODEMPLEADORESPONSABLE
                        };

            #region Filtros
            if (Modelo.CodReporteNovedad > 0)
            {
                lista = lista.Where(m => (Decimal?)m.CODREPORTENOVEDAD == Modelo.CodReporteNovedad);
            }

            if (Modelo.Periodo != null)
            {
                lista = lista.Where(m => m.PERIODO == Modelo.Periodo);
            }
            if (!string.IsNullOrWhiteSpace(Modelo.CodEstadoRepNov))
            {
                lista = lista.Where(m => m.CODESTADOREPNOV == Modelo.CodEstadoRepNov);
            }
            if (Modelo.CodEmpleadoResponsable != null)
            {
                lista = lista.Where(m => m.CODEMPLEADORESPONSABLE == Modelo.CodEmpleadoResponsable);
            }
            #endregion

            return lista.ToList().Select(x => new ReporteNovedad_MPP
            {
                CODREPORTENOVEDAD = x.CODREPORTENOVEDAD,
                REPORTENOVEDAD = x.REPORTENOVEDAD,
                PERIODO = x.PERIODO,
                CODESTADOREPNOV = x.CODESTADOREPNOV,
                CODEMPLEADORESPONSABLE = x.CODEMPLEADORESPONSABLE,
            }).ToList(); 
        }

        /// <summary>
        /// Fetches one report by code in a context disposed at the end of the call, records an "S"
        /// audit entry with the entity serialized to JSON, and copies five fields into a new filter
        /// model.
        /// </summary>
        public ReporteNovedadFiltro Seleccionar(ReporteNovedadFiltro Modelo)
        {
            using (var BDContexto = new BDContextoReporteNovedad(Motor))
            {
                ReporteNovedad_MPP reporteNovedadMPP = BDContexto.ReporteNovedad_MPP.Where(cc => cc.CODREPORTENOVEDAD == Modelo.CodReporteNovedad).FirstOrDefault();
                
                Motor.Auditoria.Pista("PP", "REPORTENOVEDAD_TPP", "S", Motor.Auditoria.SerializarObjetoJson(reporteNovedadMPP));

                return new ReporteNovedadFiltro()
                {
                    CodReporteNovedad = reporteNovedadMPP.CODREPORTENOVEDAD,
                    ReporteNovedad = reporteNovedadMPP.REPORTENOVEDAD,
                    Periodo = reporteNovedadMPP.PERIODO,
                    CodEstadoRepNov = reporteNovedadMPP.CODESTADOREPNOV,
                    CodEmpleadoResponsable = reporteNovedadMPP.CODEMPLEADORESPONSABLE,
                };
            }
        }

        /// <summary>
        /// SaveChanges runs inside an explicit transaction; if it throws, the transaction is
        /// disposed without Commit and the insert does not persist.
        /// </summary>
        public void Insertar(ReporteNovedad_MPP modelo)
        {
            using (var BDContexto = new BDContextoReporteNovedad(Motor))
            {
                using (DbContextTransaction transaccion = BDContexto.Database.BeginTransaction())
                {
                    BDContexto.ReporteNovedad_MPP.Add(modelo);
                    BDContexto.SaveChanges();
                    transaccion.Commit();
                }
            }
        }

        /// <summary>
        /// Loads the stored row, then audits with the incoming values first and the stored values
        /// second; the audit is written before the copy so the second JSON still shows the old
        /// state. Only the six fields below are copied, and the method returns the caller's object,
        /// not the tracked entity.
        /// </summary>
        public ReporteNovedad_MPP Actualizar(ReporteNovedad_MPP Modelo)
        {
            using (var BDContexto = new BDContextoReporteNovedad(Motor))
            {
                ReporteNovedad_MPP Actualizar = BDContexto.ReporteNovedad_MPP.Where(x => x.CODREPORTENOVEDAD == Modelo.CODREPORTENOVEDAD).FirstOrDefault();

                Motor.Auditoria.Pista("PP", "REPORTENOVEDAD_TPP", "U", Motor.Auditoria.SerializarObjetoJson(Modelo), Motor.Auditoria.SerializarObjetoJson(Actualizar));

                Actualizar.REPORTENOVEDAD = Modelo.REPORTENOVEDAD;
                Actualizar.FECHACREACION = Modelo.FECHACREACION;
                Actualizar.PERIODO = Modelo.PERIODO;
                Actualizar.CODEMPLEADORESPONSABLE = Modelo.CODEMPLEADORESPONSABLE;
                Actualizar.CODDEPENDENCIA = Modelo.CODDEPENDENCIA;
                Actualizar.CODESTADOREPNOV = Modelo.CODESTADOREPNOV;

                BDContexto.SaveChanges();
            }

            return Modelo;
        }


        /// <summary>
        /// Returns true only after Commit completes; any exception on the way propagates instead of
        /// producing false.
        /// </summary>
        public bool Eliminar(ReporteNovedad_MPP Modelo)
        {
            bool respuesta = false;
            using (var BDContexto = new BDContextoReporteNovedad(Motor))
            {
                using (DbContextTransaction transaccion = BDContexto.Database.BeginTransaction())
                {
                    ReporteNovedad_MPP reporteNovedad = BDContexto.ReporteNovedad_MPP.Where(x => x.CODREPORTENOVEDAD == Modelo.CODREPORTENOVEDAD).FirstOrDefault();

                    BDContexto.ReporteNovedad_MPP.Remove(reporteNovedad);

                    BDContexto.SaveChanges();
                    transaccion.Commit();
                    respuesta = true;
                }
            }
            return respuesta;
        }

        /// <summary>
        /// Uses the shared connection cnBD and returns the detail row's CODDEPENDENCIAENCARGO when
        /// it is not null, else its Coddependencia. Example: encargo "0102" and dependency "01"
        /// give "0102"; with no encargo the result is "01".
        /// </summary>
        public string ObtenerCodDependenciaRector(decimal NumVinculacion, decimal VinculacionDet)
        {
            string codDependenciaRector = "";

            using (var sentencia = Motor.CrearCommand(cnBD))
            {

                sentencia.CommandText = @"SELECT  (CASE WHEN VD.CODDEPENDENCIAENCARGO IS NOT NULL THEN VD.CODDEPENDENCIAENCARGO ELSE VD.Coddependencia END) DEPENDENCIA
                     FROM VinculacionDet_TPP VD 
                     WHERE
                     VD.NumVinculacion = " + Motor.CrearParam(sentencia, "NumVinculacion", NumVinculacion) + @"
                     AND VD.VinculacionDet = " + Motor.CrearParam(sentencia, "VinculacionDet", VinculacionDet);

                // The scalar is turned into text with ToString, so the caller gets the dependency
                // code as a string.
                codDependenciaRector = Motor.LeerEscalar(sentencia, "").ToString();
            }

            return codDependenciaRector;
        }

        /// <summary>
        /// Uses the programming-hours context and takes the first vinculation detail row for the
        /// employee with no ordering, so this code does not decide which row wins when there are
        /// several. Twelve fields are copied into the returned filter model.
        /// </summary>
        public EmpleadoVinculacionDetFiltro SeleccionarEmpleado(EmpleadoVinculacionDetFiltro modelo)
        {
            using (var BDContexto = new BDContextoProgramacionHoras(Motor))
            {
                EmpleadoVinculacionDet_MPP empleadoVinculacionDet_MPP = BDContexto.EmpleadoVinculacionDet_MPP
                                                                        .Where(cc => cc.CODEMPLEADO == modelo.CODEMPLEADO).FirstOrDefault();
                return new EmpleadoVinculacionDetFiltro()
                {
                    CODEMPLEADO = empleadoVinculacionDet_MPP.CODEMPLEADO,
                    NUMVINCULACION = empleadoVinculacionDet_MPP.NUMVINCULACION,
                    VINCULACIONDET = empleadoVinculacionDet_MPP.VINCULACIONDET,
                    CODCARGOEMPRESA = empleadoVinculacionDet_MPP.CODCARGOEMPRESA,
                    CARGO = empleadoVinculacionDet_MPP.CARGO,
                    CODENCARGO = empleadoVinculacionDet_MPP.CODENCARGO,
                    CARGOENCARGO = empleadoVinculacionDet_MPP.CARGOENCARGO,
                    CODDEPENDENCIA = empleadoVinculacionDet_MPP.CODDEPENDENCIA,
                    DEPENDENCIA = empleadoVinculacionDet_MPP.DEPENDENCIA,
                    EMPLEADO = empleadoVinculacionDet_MPP.EMPLEADO,
                    CODESQUEMA = empleadoVinculacionDet_MPP.CODESQUEMA,
                    ESQUEMA = empleadoVinculacionDet_MPP.ESQUEMA,
                };

            }
        }

        /// <summary>
        /// True when the employee has a row whose company position or acting position appears in
        /// CargosPermitidos. That argument is placed into the SQL text as written, inside both IN
        /// lists, so it must be a comma-separated list of codes such as "10,20", which becomes
        /// IN(10,20).
        /// </summary>
        public bool ValidarCargoReporteNovedad(string sCodEmpleado, string CargosPermitidos)
        {
            dtDatos = new DataTable();
            using (IDbConnection cnCargo = Motor.CrearConnection())
            {
                using (dcSel = Motor.CrearCommand(cnCargo))
                {
                    // The employee code is bound as a parameter, while the position list becomes
                    // part of the statement text.
                    dcSel.CommandText = @" SELECT CODCARGOEMPRESA, CODENCARGO FROM EMPLEADOVINCULACIONDET_VPP WHERE  CODEMPLEADO = " + Motor.CrearParam(dcSel, "CODEMPLEADO", sCodEmpleado)
                                       + " AND (CODCARGOEMPRESA IN(" + CargosPermitidos + ") OR CODENCARGO IN(" + CargosPermitidos + "))";
                       
                    Motor.CargarDatos(dtDatos, dcSel);
                }
            }

            if (dtDatos.Rows.Count > 0) return true;

            return false;
        }


        /// <summary>
        /// True when the employee is the parent of at least one team row in state 'A' with no end
        /// date. sCodEmpleado must be numeric: the audit entry parses it with Decimal.Parse after
        /// the query has already run.
        /// </summary>
        public bool ConsultaEsJefeEqupoTrabajo(string sCodEmpleado)
        {
            dtDatos = new DataTable();
            using (IDbConnection cnJefe = Motor.CrearConnection())
            {
                using (dcSel = Motor.CrearCommand(cnJefe))
                {
                    dcSel.CommandText = "SELECT DISTINCT CODEMPLEADOPADRE FROM EQUIPOTRABAJO_TEO WHERE CODEMPLEADOPADRE = " + Motor.CrearParam(dcSel, "CODEMPLEADO", sCodEmpleado) 
                        + " AND ESTADO='A' AND FECHAFIN IS NULL GROUP BY CODEMPLEADOPADRE";
                    Motor.CargarDatos(dtDatos, dcSel);
                    Motor.Auditoria.Pista(Decimal.Parse(sCodEmpleado), sAplicacion, sModulo, "S", Motor.Auditoria.SerializarJson(dtDatos));
                }
            }

            if (dtDatos.Rows.Count > 0) return true;
            return false;
        }


        /// <summary>
        /// Loads the schedules of novelty type 13 in schedule state 1 into a DataSet table named
        /// "CronogramaReporteNovedad". The connection is opened explicitly before the data adapter
        /// is created and filled through Motor.
        /// </summary>
        public DataTable ObtenerCronogramaReporteNovedad()
        {
            IDbDataAdapter idaSelect;
            IDbCommand dcCronograma;
            IDbConnection cnCronograma;
            DataSet ds = new DataSet();

            using (cnCronograma = Motor.CrearConnection())
            {
                using (dcCronograma = Motor.CrearCommand(cnCronograma))

                {
                    dcCronograma.CommandText = @"SELECT CODCRONOGRAMA, FECHAINI, FECHAFIN FROM CRONOGRAMA_TH WHERE CODNOVEDADTIPO = 13 AND CODCRONOGRAMAESTADO = 1";
                    cnCronograma.Open();
                    idaSelect = Motor.CrearDataAdapter(dcCronograma);
                    Motor.CargarDatos(ds, idaSelect, "CronogramaReporteNovedad");

                    dcCronograma.Dispose();
                    cnCronograma.Close();
                }
            }

            // This name must match the one passed to CargarDatos; DataSet.Tables returns null for
            // an unknown name.
            return ds.Tables["CronogramaReporteNovedad"];
        }


        /// <summary>
        /// Reads the three permitted-code lists from configuration, with "0" as default, and places
        /// them as written into IN clauses, so a missing key gives IN(0). UNION joins situations,
        /// absence subtypes of active absence types, retirement causes and every additional
        /// novelty, and drops duplicate rows. Tipo records which source each row came from.
        /// SqlQuery maps the Codigo, Descripcion and Tipo columns by name onto NovedadesPermitidas,
        /// sorted by Descripcion.
        /// </summary>
        public List<NovedadesPermitidas> ObtenerListaNovedades()
        {
            var situacionesLabPermitidas = Motor.LeerConfiguracion(6485, "0");
            var ausenciasPermitidas = Motor.LeerConfiguracion(6486, "0");
            var retiroPermitidas = Motor.LeerConfiguracion(6487, "0");
            List<EvbeLio.PP.Modelo.NovedadesPermitidas> listaNovedades = new List<NovedadesPermitidas>();
            using (var BDContexto = new BDContextoProgramacionHoras(Motor))
            {
                string consulta = @"
                        SELECT
                        Codigo,Descripcion,Tipo
                        FROM(
                            SELECT
                            CODSITUACIONLABORAL Codigo,
                            CONCAT('Situacion Laboral - ', SITUACIONLABORAL) Descripcion,
                            'SituacionLaboral' Tipo
                            FROM SITUACIONLABORAL_TPP 
                            WHERE CODSITUACIONLABORAL IN(" + situacionesLabPermitidas + @")
                            UNION
                            SELECT
                            AST.CODAUSENCIASUBTIPO Codigo,
                            CONCAT('Ausencia - ',AST.AUSENCIASUBTIPO) Descripcion,
                            'AusenciaSubtipo' Tipo
                            FROM AUSENCIASUBTIPO_TSS AST
                            INNER JOIN AUSENCIATIPO_TSS AT ON(AST.CODAUSENCIATIPO = AT.CODAUSENCIATIPO)
                            WHERE CODAUSENCIASUBTIPO IN(" + ausenciasPermitidas + @") AND AT.ACTIVA='S'
                            UNION
                            SELECT 
                            CODCAUSARETIRO Codigo,
                            CONCAT('Retiro - ',CAUSARETIRO) Descripcion,
                            'CausaRetiro' Tipo
                            FROM CAUSARETIRO_TPP
                            WHERE CODCAUSARETIRO IN(" + retiroPermitidas + @")
                            UNION 
                            SELECT
                            CODNOVADICIONAL Codigo, 
                            NOVADICIONAL Descripcion,
                            'NovAdicional' Tipo
                            FROM NOVADICIONALRENO_TPP) X
                        ORDER BY Descripcion";

                listaNovedades = BDContexto.Database.SqlQuery<NovedadesPermitidas>(consulta).ToList();
            }

            return listaNovedades;
        } 


        /// <summary>
        /// Find looks the report up by primary key; the state is set to "C" and the entry is marked
        /// Modified, so SaveChanges writes the row as an update.
        /// </summary>
        public void ConfirmarReporte(ReporteNovedadFiltro Modelo)
        {
            using (var BDContexto = new BDContextoReporteNovedad(Motor))
            {
                ReporteNovedad_MPP reporteNovedadMPP = BDContexto.ReporteNovedad_MPP.Find(Modelo.CodReporteNovedad);
                reporteNovedadMPP.CODESTADOREPNOV = "C";
                BDContexto.Entry(reporteNovedadMPP).State = EntityState.Modified;
                BDContexto.SaveChanges();
            }
        }


        /// <summary>
        /// Reads the permitted absence subtypes from key 6486 and splits the value on commas into
        /// decimals, e.g. "3,7" gives [3,7]. A value of "0" gives [0], which still produces a list
        /// for the query. The list's Contains becomes an IN test in the translated query.
        /// </summary>
        public List<AusenciaReNo_VPP> ObtenerAusenciasEmpleado(decimal CodEmpleado, DateTime FechaIni, DateTime FechaFin)
        {
            var ausenciasPermitidas = Motor.LeerConfiguracion(6486, "0");

            List<decimal> ausenciasPermitidasList = new List<decimal>();

            if (!ausenciasPermitidas.Equals("0"))
            {
                ausenciasPermitidasList = ausenciasPermitidas.Split(',').Select(decimal.Parse).ToList();
            }
            else
            {
                ausenciasPermitidasList.Add(decimal.Parse(ausenciasPermitidas));
            }

            using (var BDContexto = new BDContextoReporteNovedad(Motor))
            {

                // The four date clauses together keep absences that overlap the period with
                // inclusive ends. Example: for 1–31 March, an absence from 25 February to 3 March
                // matches the second clause, and one from 10 to 12 March matches the first.
                var ausencias = BDContexto.AusenciaReNo_VPP
                                .Where(v => v.CODEMPLEADO == CodEmpleado && ausenciasPermitidasList.Contains(v.CODAUSENCIASUBTIPO) &&
                                (
                                    (v.FECHAINICIO >= FechaIni && v.FECHAINICIO <= FechaFin) ||
                                    (v.FECHAINICIO <= FechaIni && v.FECHAFIN >= FechaIni) ||
                                    (v.FECHAFIN >= FechaIni && v.FECHAFIN <= FechaFin) ||
                                    (v.FECHAINICIO <= FechaIni && v.FECHAFIN >= FechaFin)
                                )).ToList();

                return ausencias;
            }
        }


        /// <summary>
        /// Same steps as ObtenerAusenciasEmpleado, using key 6485 for labor situations; results
        /// come back ordered by start date.
        /// </summary>
        public List<SituacionLaboralReNo_VPP> ObtenerSituacionesLaboralesEmpleado(decimal CodEmpleado, DateTime FechaIni, DateTime FechaFin)
        {
            var situacionesLabPermitidas = Motor.LeerConfiguracion(6485, "0");

            List<decimal> situacionesLabPermitidasList = new List<decimal>();

            if (!situacionesLabPermitidas.Equals("0"))
            {
                situacionesLabPermitidasList = situacionesLabPermitidas.Split(',').Select(decimal.Parse).ToList();
            }
            else
            {
                situacionesLabPermitidasList.Add(decimal.Parse(situacionesLabPermitidas));
            }

            using (var BDContexto = new BDContextoReporteNovedad(Motor))
            {

                var situacionesLaborales = BDContexto.SituacionLaboralReNo_VPP
                                .Where(v => v.CODEMPLEADO == CodEmpleado && situacionesLabPermitidasList.Contains(v.CODSITUACIONLABORAL) &&
                                (
                                    (v.FECHAINI >= FechaIni && v.FECHAINI <= FechaFin) ||
                                    (v.FECHAINI <= FechaIni && v.FECHAFIN >= FechaIni) ||
                                    (v.FECHAFIN >= FechaIni && v.FECHAFIN <= FechaFin) ||
                                    (v.FECHAINI <= FechaIni && v.FECHAFIN >= FechaFin)
                                )).OrderBy(x => x.FECHAINI).ToList();

                return situacionesLaborales;
            }
        }

        /// <summary>
        /// Uses the same inclusive overlap test as the absence and situation lookups, with no
        /// configuration filter on vacation type and no ordering.
        /// </summary>
        public List<VacacionesTomadasReNo_VPP> ObtenerVacacionesEmpleado(decimal CodEmpleado, DateTime FechaIni, DateTime FechaFin)
        {
            using (var BDContexto = new BDContextoReporteNovedad(Motor))
            {

                var vacaciones = BDContexto.VacacionesTomadasReNo_VPP
                                .Where(v => v.CODEMPLEADO == CodEmpleado &&
                                (
                                    (v.FECHAINI >= FechaIni && v.FECHAINI <= FechaFin) ||
                                    (v.FECHAINI <= FechaIni && v.FECHAFIN >= FechaIni) ||
                                    (v.FECHAFIN >= FechaIni && v.FECHAFIN <= FechaFin) ||
                                    (v.FECHAINI <= FechaIni && v.FECHAFIN >= FechaFin)
                                )).ToList();
                return vacaciones;
            }
        }

        /// <summary>
        /// Runs on the shared connection cnBD and returns the EMPLEADO column for the employee when
        /// the employee falls under the responsible person and is not that person. The view and the
        /// extra conditions depend on EsSupervisor, and the result is cast to string.
        /// </summary>
        public string ValidaEmpleado(decimal CodEmpleado, string CodDependenciaResponsable, decimal CodEmpleadoResponsable, bool EsSupervisor = false)
        {
            using (var sentencia = Motor.CrearCommand(cnBD))
            {
                string VistaVinDet = "";
                string Condiciones = "";
                if (EsSupervisor)
                {
                    // Supervisor mode checks the direct team relation, matching rows whose parent
                    // employee is the responsible person.
                    VistaVinDet = "EMPLEADOVINDETRENO_VPP";
                    Condiciones = " AND CODEMPLEADOPADRE = " + Motor.CrearParam(sentencia, "CodEmpleadoPadre", CodEmpleadoResponsable);
                }
                else
                {
                    // Otherwise only rows of TIPOREG 1 or 2 are kept, and the dependency is
                    // matched by prefix: "0102" becomes the LIKE value "0102%", which matches
                    // "010205" but not "0103".
                    VistaVinDet = "VINCULACIONDET_VUPP";
                    Condiciones = " AND TIPOREG IN(1,2) AND CODDEPENDENCIA LIKE " + Motor.CrearParam(sentencia, "CodDependenciaResponsable", CodDependenciaResponsable + "%");
                }

                string sCodEmpleado = "";
                // The condition text is built before this assignment and appended at the end, and
                // all four values are bound as parameters on the same command.
                sentencia.CommandText = "SELECT EMPLEADO FROM " + VistaVinDet + " WHERE CODEMPLEADO = " + Motor.CrearParam(sentencia, "CodEmpleado", CodEmpleado)
                    + " AND CODEMPLEADO != " + Motor.CrearParam(sentencia, "CodEmpleadoResponsable", CodEmpleadoResponsable) + " " + Condiciones;
                sCodEmpleado = (string)Motor.LeerEscalar(sentencia, "");
                return sCodEmpleado;
            }
        }
        #endregion
    }
}
