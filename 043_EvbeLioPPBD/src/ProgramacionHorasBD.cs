/*
 * Handles data access for hour programmings and the hour-bank distributions they draw on. List
 * queries use a lazily created Entity Framework context, single-record reads and writes use
 * short-lived contexts, and scalar lookups, post checks and batch reports use raw SQL commands
 * built through Motor. Single-record reads, updates and the team check write an audit entry
 * through Motor.Auditoria, and each HWeb method only adds a permission check before delegating to
 * its plain counterpart. When an update sets state 5, the hours of the programming's detail rows
 * are added back to the saldo of their distributions through DistribucionBolsaHoraExtraBD. The
 * instance keeps one connection, one command field and one DataTable field that several methods
 * reuse and overwrite, so results in dtDatos last only until the next call that fills it.
 */
using EVROLIN.HG.BD;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration.Conventions;
using System.Data.SqlClient;
using EvbeLio.PP.Modelo;
using Oracle.ManagedDataAccess.Client;
using System.Data.OleDb;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EvbeLio.PE.BD;

namespace EvbeLio.PP.BD
{
    /// <summary>
    /// Descripción breve de ProgramacionHorasBD
    /// </summary>
    public partial class ProgramacionHorasBD : BaseBD
    {
        /// <summary>
        /// Connection created once in the constructor and passed to CrearCommand by
        /// ObtenerCodDependenciaRector, CompletarDistribucion and ObtenerTiposHorasXEsquema; the
        /// other raw SQL methods create their own connection instead.
        /// </summary>
        IDbConnection cnBD;
        /// <summary>
        /// Command slot shared by several methods; each assigns it inside a using block, so it is
        /// disposed at the end of that call and holds nothing usable between calls.
        /// </summary>
        IDbCommand dcSel;

        /// <summary>
        /// Application and module names passed with the audit entry written by
        /// ConsultaEsJefeEqupoTrabajo.
        /// </summary>
        const string sAplicacion = "HumanoEL";
        const string sModulo = "Programacion de Horas";

        /// <summary>
        /// Result table replaced by each call to ValidarCargoProgramacion or
        /// ConsultaEsJefeEqupoTrabajo; the boolean they return is read from it right after the
        /// load.
        /// </summary>
        DataTable dtDatos = null;

        /// <summary>
        /// The base class receives the Motor, and the shared connection is created at once but not
        /// opened here.
        /// </summary>
        public ProgramacionHorasBD(Motor MotorBD) : base(MotorBD)
        {
            cnBD = MotorBD.CrearConnection();
        }

        private BDContextoProgramacionHoras _BDContexto { get; set; }
        /// <summary>
        /// Context created on first use and kept for the life of this object, used by the list and
        /// distribution queries; methods that read one record or write declare a local context with
        /// the same name, which shadows this property and is disposed when they end.
        /// </summary>
        private BDContextoProgramacionHoras BDContexto
        {
            get
            {
                if (_BDContexto == null)
                    _BDContexto = new BDContextoProgramacionHoras(Motor);
                return _BDContexto;
            }
        }

        /// <summary>
        /// Lista de programacioh de horas
        /// </summary>
        /// <param name="Modelo">Modelo </param>
        /// <returns>Lista de ProgramacionHoras_MPP</returns>
        public List<ProgramacionHoras_MPP> Filtro(ProgramacionHorasFiltro Modelo)
        {
            // The inner join with the state table adds the state name, so a programming whose
            // state code has no row there is left out. The query stays composable until ToList, so
            // every filter below becomes part of a single SQL statement.
            var query = (from PH in BDContexto.ProgramacionHoras_MPP
                         join ep in BDContexto.EstadoProgramacionHoras_MPP on PH.CODESTADOPROGRAMACIONHORAS equals ep.CODESTADOPROGRAMACIONHORAS
                         select new
                         {
                             PH.CODPROGRAMACION, PH.PROGRAMACION, PH.FECHAINI, PH.FECHAFIN,
                             PH.CODEMPLEADORESPONSABLE, PH.CODESTADOPROGRAMACIONHORAS, ep.ESTADOPROGRAMACIONHORAS, PH.MOTIVORECHAZO, PH.FECHARECHAZO, 
                             PH.FECHANOTIFICACION
                         });

            // Zero or a negative code means no filter on the responsible employee; the same
            // convention holds for CODPROGRAMACION and the state code below.
            if(Modelo.CODEMPLEADORESPONSABLE > 0)
                query = query.Where(m => m.CODEMPLEADORESPONSABLE == Modelo.CODEMPLEADORESPONSABLE);

            if (Modelo.CODPROGRAMACION > 0)
                query = query.Where(m => (decimal?)m.CODPROGRAMACION == Modelo.CODPROGRAMACION);

            // Dates arrive as text and are parsed with DateTime.Parse under the current culture,
            // which matches the short date strings that Seleccionar returns; text that does not
            // parse raises FormatException. FECHAINI keeps programmings starting on or after it
            // and FECHAFIN those ending on or before it, so both together select programmings
            // lying wholly inside the range.
            if (Modelo.FECHAINI != null)
                query = query.Where(m => m.FECHAINI >= DateTime.Parse(Modelo.FECHAINI));

            if (Modelo.FECHAFIN != null)
                query = query.Where(m => m.FECHAFIN <= DateTime.Parse(Modelo.FECHAFIN));

            // The state filter is nullable here, so it must be both non-null and positive before
            // it restricts the rows.
            if (Modelo.CODESTADOPROGRAMACIONHORAS != null && Modelo.CODESTADOPROGRAMACIONHORAS > 0)
                query = query.Where(m => (decimal?)m.CODESTADOPROGRAMACIONHORAS == Modelo.CODESTADOPROGRAMACIONHORAS);

            // Rows are read as the anonymous projection and only then copied into new
            // ProgramacionHoras_MPP objects in memory. The returned objects are therefore not
            // attached to the context, and changing them does not update the database.
            return query.ToList().Select(x => new ProgramacionHoras_MPP()
            {
                CODPROGRAMACION = x.CODPROGRAMACION,
                PROGRAMACION = x.PROGRAMACION,
                FECHAINI = x.FECHAINI,
                FECHAFIN = x.FECHAFIN,
                CODEMPLEADORESPONSABLE = x.CODEMPLEADORESPONSABLE,
                CODESTADOPROGRAMACIONHORAS = x.CODESTADOPROGRAMACIONHORAS,
                ESTADOPROGRAMACIONHORAS = x.ESTADOPROGRAMACIONHORAS,
                MOTIVORECHAZO = x.MOTIVORECHAZO,
                FECHARECHAZO = x.FECHARECHAZO,
                FECHANOTIFICACION = x.FECHANOTIFICACION
            }).ToList();
        }

        /// <summary>
        /// Seleccionar programacioH de horas
        /// </summary>
        /// <param name="Modelo">Modelo con el código de la programación</param>
        /// <returns>ProgramacionHorasFiltro</returns>
        public ProgramacionHorasFiltro Seleccionar(ProgramacionHorasFiltro Modelo)
        {
            // Same join with the state table as Filtro, restricted to one code; FirstOrDefault
            // yields the single matching row.
            using (BDContextoProgramacionHoras BDContexto = new BDContextoProgramacionHoras(Motor))
            {
                var query = (from ph in BDContexto.ProgramacionHoras_MPP
                             join ep in BDContexto.EstadoProgramacionHoras_MPP on ph.CODESTADOPROGRAMACIONHORAS equals ep.CODESTADOPROGRAMACIONHORAS
                             select new { ph, ep })
                             .Where(x => x.ph.CODPROGRAMACION == Modelo.CODPROGRAMACION)
                             .Select(x => new
                             {
                                 x.ph.CODPROGRAMACION, x.ph.PROGRAMACION, x.ph.FECHAINI, x.ph.FECHAFIN,
                                 x.ph.CODEMPLEADORESPONSABLE, x.ph.CODESTADOPROGRAMACIONHORAS, x.ep.ESTADOPROGRAMACIONHORAS,
                                 x.ph.FECHAREPORTE, x.ph.FECHAULTIMAACTUALIZACION, x.ph.MOTIVORECHAZO, x.ph.FECHARECHAZO
                             })
                             .FirstOrDefault();

                // The read is audited under PROGRAMACIONHORAS_TPP with action S, carrying the
                // stored values but not the state name.
                this.Motor.Auditoria.Pista("PP", "PROGRAMACIONHORAS_TPP", "S", this.Motor.Auditoria.SerializarObjetoJson(
                            new { query.CODPROGRAMACION, query.PROGRAMACION, query.FECHAINI, query.FECHAFIN, query.CODEMPLEADORESPONSABLE, query.CODESTADOPROGRAMACIONHORAS, query.FECHAREPORTE, query.FECHAULTIMAACTUALIZACION, query.MOTIVORECHAZO, query.FECHARECHAZO }));

                // Dates become short date strings in the current culture so Filtro can parse them
                // back. Nullable dates that are null stay null here, whereas SeleccionarVista
                // turns them into empty strings.
                return new ProgramacionHorasFiltro()
                {
                    CODPROGRAMACION = query.CODPROGRAMACION,
                    PROGRAMACION = query.PROGRAMACION,
                    FECHAINI = query.FECHAINI.ToShortDateString(),
                    FECHAFIN = query.FECHAFIN.ToShortDateString(),
                    CODEMPLEADORESPONSABLE = query.CODEMPLEADORESPONSABLE,
                    CODESTADOPROGRAMACIONHORAS = query.CODESTADOPROGRAMACIONHORAS,
                    ESTADOPROGRAMACIONHORAS = query.ESTADOPROGRAMACIONHORAS,
                    FECHAREPORTE = query.FECHAREPORTE == null ? null : Convert.ToDateTime(query.FECHAREPORTE).ToShortDateString(),
                    FECHAULTIMAACTUALIZACION = query.FECHAULTIMAACTUALIZACION == null ? null : Convert.ToDateTime(query.FECHAULTIMAACTUALIZACION).ToShortDateString(),
                    MOTIVORECHAZO = query.MOTIVORECHAZO,
                    FECHARECHAZO= query.FECHARECHAZO == null ? null : Convert.ToDateTime(query.FECHARECHAZO).ToShortDateString()
                };
            }
        }

        /// <summary>
        /// Insertar programacion de horas
        /// </summary>
        /// <param name="modelo">ProgramacionHoras_MPP</param>
        public void Insertar(ProgramacionHoras_MPP modelo)
        {
            using (BDContextoProgramacionHoras BDContexto = new BDContextoProgramacionHoras(Motor))
            {
                // The key comes from the database sequence through Motor.ValorSecuencia and is
                // written into the caller's object before it is added, so afterwards the caller's
                // modelo carries the new code. This happens before the transaction starts, so the
                // code is set on modelo even when the save then fails.
                decimal CodProgramacion = Convert.ToDecimal(Motor.ValorSecuencia("PROGRAMACIONHORAS_TPP"));
                modelo.CODPROGRAMACION = CodProgramacion;

                using (var dbContextTransaction = BDContexto.Database.BeginTransaction())
                {
                    // Commit runs only after SaveChanges returns. An exception from SaveChanges
                    // leaves the using block without Commit, and disposing the uncommitted
                    // transaction rolls it back.
                    BDContexto.ProgramacionHoras_MPP.Add(modelo);

                    BDContexto.SaveChanges();
                    dbContextTransaction.Commit();
                }
            }
        }

        /// <summary>
        /// Actualizar la programacion de horas
        /// </summary>
        /// <param name="Modelo">ProgramacionHoras_MPP</param>
        /// <returns>ProgramacionHoras_MPP</returns>
        public ProgramacionHoras_MPP Actualizar(ProgramacionHoras_MPP Modelo)
        {
            using (BDContextoProgramacionHoras BDContexto = new BDContextoProgramacionHoras(Motor))
            {
                ProgramacionHoras_MPP programacionMod = null;

                // Loads the stored row as a tracked entity, so SaveChanges detects the property
                // assignments below.
                programacionMod = BDContexto.ProgramacionHoras_MPP.Where(x => x.CODPROGRAMACION == Modelo.CODPROGRAMACION).FirstOrDefault();
                // The audit entry receives the incoming values first and the stored values second.
                // It has to run before the assignments, because afterwards programacionMod would
                // already hold the new values.
                this.Motor.Auditoria.Pista("PP", "PROGRAMACIONHORAS_TPP", "U", this.Motor.Auditoria.SerializarObjetoJson(
                    new { Modelo.CODPROGRAMACION, Modelo.PROGRAMACION, Modelo.FECHAINI, Modelo.FECHAFIN, Modelo.CODEMPLEADORESPONSABLE, Modelo.CODESTADOPROGRAMACIONHORAS, Modelo.FECHAREPORTE, Modelo.FECHAULTIMAACTUALIZACION, Modelo.FECHACREACION, Modelo.MOTIVORECHAZO, Modelo.FECHARECHAZO, Modelo.FECHANOTIFICACION }),
                    this.Motor.Auditoria.SerializarObjetoJson(
                    new { programacionMod.CODPROGRAMACION, programacionMod.PROGRAMACION, programacionMod.FECHAINI, programacionMod.FECHAFIN, programacionMod.CODEMPLEADORESPONSABLE, programacionMod.CODESTADOPROGRAMACIONHORAS, programacionMod.FECHAREPORTE, programacionMod.FECHAULTIMAACTUALIZACION, programacionMod.FECHACREACION, programacionMod.MOTIVORECHAZO, programacionMod.FECHARECHAZO, programacionMod.FECHANOTIFICACION }));

                // Only these fields are copied. CODEMPLEADORESPONSABLE and FECHACREACION keep
                // their stored values even though the incoming model carries them and they appear
                // in the audit entry.
                programacionMod.PROGRAMACION = Modelo.PROGRAMACION;
                programacionMod.FECHAINI = Modelo.FECHAINI;
                programacionMod.FECHAFIN = Modelo.FECHAFIN;
                programacionMod.CODESTADOPROGRAMACIONHORAS = Modelo.CODESTADOPROGRAMACIONHORAS;
                programacionMod.FECHAREPORTE = Modelo.FECHAREPORTE;
                programacionMod.FECHAULTIMAACTUALIZACION = Modelo.FECHAULTIMAACTUALIZACION;
                programacionMod.MOTIVORECHAZO = Modelo.MOTIVORECHAZO;
                programacionMod.FECHARECHAZO = Modelo.FECHARECHAZO;
                programacionMod.FECHANOTIFICACION = Modelo.FECHANOTIFICACION;

                // The header change is saved on its own, before the transaction for the saldo step
                // is opened.
                BDContexto.SaveChanges();

                //Si la programacion es aceptada reintegrar las horas que queden sin ejecucion a la distribucion.
                if (Modelo.CODESTADOPROGRAMACIONHORAS == 5)
                {
                    using (var dbContextTransaction = BDContexto.Database.BeginTransaction())
                    {
                        // Detail rows of this programming, read inside the transaction opened
                        // above; rows without a distribution code are skipped because they have no
                        // saldo to give back.
                        var ListaDetalle = BDContexto.ProgramacionHorasDet_MPP.Where(x => x.CODPROGRAMACION == Modelo.CODPROGRAMACION).ToList();

                        foreach (var det in ListaDetalle)
                        {
                            if (det.CODDISTRIBUCIOBOLSAHORA != null)
                            {
                                // A separate DistribucionBolsaHoraExtraBD on the same Motor reads
                                // the current saldo and writes the new one, once per detail row.
                                // Two detail rows on the same distribution therefore add up one
                                // after the other.
                                using (DistribucionBolsaHoraExtraBD bd = new DistribucionBolsaHoraExtraBD(Motor))
                                {
                                    var distribucionMod = bd.Seleccionar(det.CODDISTRIBUCIOBOLSAHORA.Value);
                                    // The new saldo is the detail's hours plus the current saldo,
                                    // rounded to two decimals with Math.Round's default to-even
                                    // rule: HORAS 4.5 with SALDO 12.25 gives 16.75, and a sum of
                                    // 0.125 gives 0.12.
                                    bd.ActualizarSaldo(det.CODDISTRIBUCIOBOLSAHORA.Value, Math.Round(det.HORAS + distribucionMod.SALDO, 2));

                                }
                            }
                        }
                    }
                }

            }
            // Returns the object the caller passed in, not the entity read from the database.
            return Modelo;
        }

        /// <summary>
        /// Eliminar programcion de horas
        /// </summary>
        /// <param name="Modelo">ProgramacionHoras_MPP</param>
        /// <returns>bool</returns>
        public bool Eliminar(ProgramacionHoras_MPP Modelo)
        {
            bool Eliminado = false;

            using (BDContextoProgramacionHoras BDContexto = new BDContextoProgramacionHoras(Motor))
            {
                //elimina la programacion
                using (var dbContextTransaction =  BDContexto.Database.BeginTransaction())
                {
                    // The row is looked up by code inside the transaction and removed. Eliminado
                    // becomes true only after Commit, so the method either returns true or ends
                    // with an exception.
                    ProgramacionHoras_MPP Programacion = BDContexto.ProgramacionHoras_MPP.Where(x => x.CODPROGRAMACION == Modelo.CODPROGRAMACION).FirstOrDefault();
                    BDContexto.ProgramacionHoras_MPP.Remove(Programacion);

                    BDContexto.SaveChanges();
                    dbContextTransaction.Commit();
                    Eliminado = true;
                }
            }
            return Eliminado;
        }

        /// <summary>
        /// Obtener codigo de la dependencia del rector
        /// </summary>
        /// <param name="CodEmpleado">Código del empleado que ocupa el cargo rector</param>
        /// <returns>Codigo de la dependencia del rector</returns>
        public string ObtenerCodDependenciaRector(decimal CodEmpleado)
        {
            using (dcSel = Motor.CrearCommand(cnBD))
            {
                // Returns CODDEPENDENCIAENCARGO when it is set and CODDEPENDENCIA otherwise.
                // CrearParam adds the value to the command and returns the text placed in the SQL
                // for it, so the employee code travels as a parameter, not as literal text.
                dcSel.CommandText = @"SELECT (CASE WHEN CODDEPENDENCIAENCARGO IS NOT NULL THEN CODDEPENDENCIAENCARGO ELSE CODDEPENDENCIA END) DEPENDENCIA FROM EMPLEADOVINCULACIONDET_VPP WHERE CODEMPLEADO = " + Motor.CrearParam(dcSel, "CodEmpleado", CodEmpleado);
                // The scalar is returned as text. The SQL has no ORDER BY, so if the employee has
                // several rows in the view, which row is read is left to the database.
                return Motor.LeerEscalar(dcSel, "").ToString();
            }
        }

        /// <summary>
        /// Seleccionar los datos del empleado
        /// </summary>
        /// <param name="modelo">EmpleadoVinculacionDetFiltro</param>
        /// <returns>EmpleadoVinculacionDetFiltro</returns>
        public EmpleadoVinculacionDetFiltro SeleccionarEmpleado(EmpleadoVinculacionDetFiltro modelo)
        {
            using (BDContextoProgramacionHoras BDContexto = new BDContextoProgramacionHoras(Motor))
            {
                // Takes the first EmpleadoVinculacionDet_MPP row of the employee; with no
                // ordering, the database decides which row that is when there are several. No
                // matching row gives null instead of an empty model.
                var query = BDContexto.EmpleadoVinculacionDet_MPP.Where(cc => cc.CODEMPLEADO == modelo.CODEMPLEADO).FirstOrDefault();

                if (query == null) return null;

                return new EmpleadoVinculacionDetFiltro()
                {
                    CODEMPLEADO = query.CODEMPLEADO,
                    NUMVINCULACION = query.NUMVINCULACION,
                    VINCULACIONDET = query.VINCULACIONDET,
                    CODCARGOEMPRESA = query.CODCARGOEMPRESA,
                    CARGO = query.CARGO,
                    CODENCARGO = query.CODENCARGO,
                    CARGOENCARGO = query.CARGOENCARGO,
                    CODDEPENDENCIA = query.CODDEPENDENCIA,
                    DEPENDENCIA = query.DEPENDENCIA,
                    EMPLEADO = query.EMPLEADO,
                    CODESQUEMA = query.CODESQUEMA,
                    ESQUEMA = query.ESQUEMA,
                    CODSITUACIONLABORAL = query.CODSITUACIONLABORAL,
                    SITUACIONLABORAL = query.SITUACIONLABORAL,
                    RETIROFECHA = query.RETIROFECHA,
                    CODCARGOTIPO = query.CODCARGOTIPO
,
                    CAUSARETIRO = query.CAUSARETIRO
                };
            }
        }

        /// <summary>
        /// Seleccionar los datos del empleado
        /// </summary>
        /// <param name="modelo">EmpleadoVinculacionDetFiltro</param>
        /// <returns>EmpleadoVinculacionDetFiltro</returns>
        public EmpleadoVinculacionDetFiltro SeleccionarEmpleadoNumVinculacion(EmpleadoVinculacionDetFiltro modelo)
        {
            using (BDContextoProgramacionHoras BDContexto = new BDContextoProgramacionHoras(Motor))
            {
                // Same as SeleccionarEmpleado but keyed on NUMVINCULACION, with the same null
                // result when nothing matches.
                var query = BDContexto.EmpleadoVinculacionDet_MPP.Where(cc => cc.NUMVINCULACION == modelo.NUMVINCULACION).FirstOrDefault();

                if (query == null) return null;

                return new EmpleadoVinculacionDetFiltro()
                {
                    CODEMPLEADO = query.CODEMPLEADO,
                    NUMVINCULACION = query.NUMVINCULACION,
                    VINCULACIONDET = query.VINCULACIONDET,
                    CODCARGOEMPRESA = query.CODCARGOEMPRESA,
                    CARGO = query.CARGO,
                    CODENCARGO = query.CODENCARGO,
                    CARGOENCARGO = query.CARGOENCARGO,
                    CODDEPENDENCIA = query.CODDEPENDENCIA,
                    DEPENDENCIA = query.DEPENDENCIA,
                    EMPLEADO = query.EMPLEADO,
                    CODESQUEMA = query.CODESQUEMA,
                    ESQUEMA = query.ESQUEMA,
                    CODSITUACIONLABORAL = query.CODSITUACIONLABORAL,
                    SITUACIONLABORAL = query.SITUACIONLABORAL,
                    RETIROFECHA = query.RETIROFECHA,
                    CODCARGOTIPO = query.CODCARGOTIPO,
                    CAUSARETIRO = query.CAUSARETIRO
                };
            }
        }

        /// <summary>
        /// Seleccionar la distribución de la bolsa de horas
        /// </summary>
        /// <param name="CodDependencia">Dependencia</param>
        /// <param name="Anio">Año</param>
        /// <param name="CodSubTipoHora">Subtipo de hora aplica para hora extra</param>
        /// <param name="TipoHorasPermitido">Tipo de horas que se puede generar programacion de horas</param>
        /// <returns>Lista de DistribucionBolsaHoras_VPP</returns>
        public List<DistribucionBolsaHoras_VPP> SeleccionarListaDistribucion(string CodDependencia, decimal Anio, decimal CodSubTipoHora = 0, string TipoHorasPermitido = "")
        {
            //Consulta vista base DistribucionBolsaHoras_VPP
            var query = (from p in BDContexto.DistribucionBolsaHoras_VPP
                         where p.CODDEPENDENCIA.Contains(CodDependencia) && (decimal)p.FECHAINI.Year == Anio
                         select p);

            //Si la consulta es para un subtipo armamos el where correspondiente
            if (CodSubTipoHora > 0)
                query = query.Where(x => x.CODSUBTIPOHORA == CodSubTipoHora);

            //Filtra las distribuciones por los tipos de horas.
            if(!string.IsNullOrEmpty(TipoHorasPermitido))
                query = query.Where(x => TipoHorasPermitido.Contains(x.CODTIPOHORA.ToString()));

            // Runs the view query with its filters. CODDEPENDENCIA.Contains makes the dependency a
            // substring match, so "10" also matches "110" and "210", and the year compared is that
            // of FECHAINI. Allowed types are matched as text inside TipoHorasPermitido, so "12,3"
            // keeps types 12 and 3 and also 1 and 2.
            var lista = query.ToList();
            // The view does not return the type and subtype names or the assigned quantity, so
            // they are filled in on the materialized list before it is returned.
            CompletarDistribucion(lista);
            return lista;

        }

        /// <summary>
        /// Llena lo que la vista DISTRUBUCIONBOLSAHORAS_VPP no trae: nombres del tipo y subtipo de
        /// hora y la cantidad asignada a la distribución.
        /// </summary>
        private void CompletarDistribucion(List<DistribucionBolsaHoras_VPP> lista)
        {
            // Each row costs one context query for the subtype and one SQL command for the
            // quantity, so the number of round trips grows with the length of the list.
            foreach (var item in lista)
            {
                var subtipo = BDContexto.SubTipoHoraProgramacion_MVPP.Where(x => x.CODSUBTIPOHORA == item.CODSUBTIPOHORA).FirstOrDefault();
                // A subtype missing from SubTipoHoraProgramacion_MVPP leaves TIPOHORA and
                // SUBTIPOHORA as the view returned them.
                if (subtipo != null)
                {
                    item.TIPOHORA = subtipo.TIPOHORA;
                    item.SUBTIPOHORA = subtipo.SUBTIPOHORA;
                }
                using (IDbCommand cmd = Motor.CrearCommand(cnBD))
                {
                    cmd.CommandText = "SELECT CANTIDAD FROM DISTRIBUCIONBOLSAHORAEXTRA_TPP WHERE CODDISTRIBUCIOBOLSAHORA = " + Motor.CrearParam(cmd, "CodDistribucionBolsaHora", item.CODDISTRIBUCIOBOLSAHORA);
                    // The scalar is parsed with decimal.Parse in the current culture and replaces
                    // any CANTIDAD the item already had.
                    item.CANTIDAD = decimal.Parse(Motor.LeerEscalar(cmd, "0").ToString());
                }
            }
        }

        /// <summary>
        /// Consultar el saldo del vector de distribución por dependencia y anio
        /// </summary>
        /// <param name="CodDependencia">Dependencia</param>
        /// <param name="Anio">Anio</param>
        /// <param name="CodSubTipoHora">Subtipo de hora</param>
        /// <returns>Saldo</returns>
        public decimal ObtenerSaldoDistribicion(string CodDependencia, decimal Anio, decimal CodSubTipoHora = 0)
        {
            // Uses the same substring dependency match, FECHAINI year and subtype filter as
            // SeleccionarListaDistribucion. With no matching rows the database sum is null, and
            // it is returned as 0.
            decimal Saldo = (from p in BDContexto.DistribucionBolsaHoras_VPP
                             where p.CODDEPENDENCIA.Contains(CodDependencia) && (decimal)p.FECHAINI.Year== Anio
                                && (CodSubTipoHora <= 0 || p.CODSUBTIPOHORA == CodSubTipoHora)
                             select p).Sum(x => (decimal?)x.SALDO) ?? 0;

            return Saldo;

        }

        /// <summary>
        /// Validar Si el cargo del empleado es un cargo que tiene programacion
        /// </summary>
        /// <param name="sCodEmpleado">Código del empleado</param>
        /// <param name="CargosPermitidos">Cargos permitidos</param>
        /// <returns>True o False</returns>
        public bool ValidarCargoProgramacion(string sCodEmpleado, string CargosPermitidos)
        {
            dtDatos = new DataTable();
            using (IDbConnection cnConexion = Motor.CrearConnection())
            {
                using (dcSel = Motor.CrearCommand(cnConexion))
                {
                    // The allowed list is expanded twice with different prefixes because each
                    // parameter needs its own name. For CargosPermitidos "'101', '205'" the first
                    // IN list gets CARGO0 and CARGO1 and the second gets ENCARGO0 and ENCARGO1,
                    // holding 101 and 205. A row matches when either CODCARGOEMPRESA or CODENCARGO
                    // is one of them.
                    dcSel.CommandText = " SELECT CODCARGOEMPRESA, CODENCARGO FROM EMPLEADOVINCULACIONDET_VPP WHERE " +
                                        " CODEMPLEADO = " + Motor.CrearParam(dcSel, "CODEMPLEADO", sCodEmpleado) +
                                        " AND (CODCARGOEMPRESA IN(" + ListaParametros(dcSel, "CARGO", CargosPermitidos) + ") OR CODENCARGO IN(" + ListaParametros(dcSel, "ENCARGO", CargosPermitidos) + "))";
                    Motor.CargarDatos(dtDatos, dcSel);
                }
            }

            // Any matching row makes the result true; the columns themselves are not read.
            if (dtDatos.Rows.Count > 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Crea un parámetro por cada valor de una lista separada por comas
        /// </summary>
        /// <param name="dcComando">Comando</param>
        /// <param name="sPrefijo">Prefijo del nombre de los parámetros</param>
        /// <param name="sValores">Valores separados por comas</param>
        /// <returns>Parámetros separados por comas</returns>
        private string ListaParametros(IDbCommand dcComando, string sPrefijo, string sValores)
        {
            List<string> lParametros = new List<string>();
            // Null is treated as empty text, and Split then yields one element, so at least one
            // parameter is always created. Each piece is trimmed of spaces and then of single
            // quotes, so " 'A7' " becomes A7, while a space inside the quotes stays.
            string[] aValores = (sValores ?? string.Empty).Split(',');
            for (int i = 0; i < aValores.Length; i++)
                lParametros.Add(Motor.CrearParam(dcComando, sPrefijo + i, aValores[i].Trim().Trim('\'')));
            return string.Join(",", lParametros);
        }

        /// <summary>
        /// Consulta si el empleado es jefe de equipo de trabajo
        /// </summary>
        /// <param name="sCodEmpleado">Código del empleado</param>
        /// <returns>True o False</returns>
        public bool ConsultaEsJefeEqupoTrabajo(string sCodEmpleado)
        {
            dtDatos = new DataTable();
            using (IDbConnection cnConexion = Motor.CrearConnection())
            {
                using (dcSel = Motor.CrearCommand(cnConexion))
                {
                    // Returns true when at least one EQUIPOTRABAJO_TEO row names the employee as
                    // CODEMPLEADOPADRE with ESTADO 'A' and no FECHAFIN. The WHERE fixes a single
                    // CODEMPLEADOPADRE, so DISTINCT and GROUP BY leave at most one row.
                    dcSel.CommandText = "SELECT DISTINCT CODEMPLEADOPADRE FROM EQUIPOTRABAJO_TEO WHERE CODEMPLEADOPADRE = " + Motor.CrearParam(dcSel, "CODEMPLEADO", sCodEmpleado) + " AND ESTADO='A' AND FECHAFIN IS NULL GROUP BY CODEMPLEADOPADRE";
                    Motor.CargarDatos(dtDatos, dcSel);

                    // The audit entry carries the employee code parsed with decimal.Parse and the
                    // loaded rows as JSON. A non-numeric code throws FormatException here, after
                    // the query has already run.
                    Motor.Auditoria.Pista(decimal.Parse(sCodEmpleado), sAplicacion, sModulo, "S", Motor.Auditoria.SerializarJson(dtDatos));
                }
            }
            if (dtDatos.Rows.Count > 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Obtiene los tipos de horas por esquema 
        /// </summary>
        /// <param name="CodEsquema">Código del esquema</param>
        /// <returns>Tipos de horas</returns>
        public string ObtenerTiposHorasXEsquema(decimal CodEsquema)
        {
            using (dcSel = Motor.CrearCommand(cnBD))
            {
                // Maps the scheme code through the alias table entry TIPOHORAXESQUEMA, with
                // CODENTRADA holding the scheme and CODSALIDA the value returned as text.
                dcSel.CommandText = @"SELECT CODSALIDA
                     FROM ALIASNUMERODET_TH
                     WHERE
                     CODALIASNUMERO='TIPOHORAXESQUEMA'
                     AND CODENTRADA = " + Motor.CrearParam(dcSel, "CodEsquema", CodEsquema);
                

                return Motor.LeerEscalar(dcSel, "0").ToString();
            }
        }

        /// <summary>
        /// Lista de programacion de horas de la vista
        /// </summary>
        /// <param name="Modelo">ProgramacionHorasFiltro</param>
        /// <returns>Lista de ProgramacionHoras_VPP</returns>
        public List<ProgramacionHoras_VPP> FiltroVista(ProgramacionHorasFiltro Modelo)
        {
            // Applies the same filters as Filtro but reads from the view ProgramacionHoras_VPP.
            // The view already carries the state name, the responsible employee and dependency,
            // and the hour totals, so this query needs no join.
            var query = BDContexto.ProgramacionHoras_VPP
                        .Select(PH =>
                        new
                        {
                            PH.CODPROGRAMACION,
                            PH.PROGRAMACION,
                            PH.FECHAINI,
                            PH.FECHAFIN,
                            PH.CODEMPLEADORESPONSABLE,
                            PH.CODESTADOPROGRAMACIONHORAS,
                            PH.ESTADOPROGRAMACIONHORAS,
                            PH.CODDEPENDENCIARESPONSABLE,
                            PH.DEPENDENCIARESPONSABLE,
                            PH.FECHAREPORTE,
                            PH.EMPLEADORESPONSABLE,
                            PH.FECHAULTIMAACTUALIZACION,
                            PH.MOTIVORECHAZO,
                            PH.FECHARECHAZO,
                            PH.HORASPROGRAMADAS, 
                            PH.HORASACEPTADAS, 
                            PH.HORASEJECUTADAS, 
                            PH.HORASPENDIENTES,
                            PH.HORASRECHAZADAS
                        });

            // States listed in CODESTADOPROGRAMACIONHORASEXCLUIR are dropped; leaving it null
            // skips the exclusion entirely.
            if(Modelo.CODESTADOPROGRAMACIONHORASEXCLUIR != null)
                query = query.Where(x => !Modelo.CODESTADOPROGRAMACIONHORASEXCLUIR.Contains(x.CODESTADOPROGRAMACIONHORAS));

            if (Modelo.CODEMPLEADORESPONSABLE > 0)
                query = query.Where(m => (decimal?)m.CODEMPLEADORESPONSABLE == Modelo.CODEMPLEADORESPONSABLE);

            if (Modelo.CODPROGRAMACION > 0)
                query = query.Where(m => (decimal?)m.CODPROGRAMACION == Modelo.CODPROGRAMACION);

            if (Modelo.FECHAINI != null)
                query = query.Where(m => m.FECHAINI >= DateTime.Parse(Modelo.FECHAINI));

            if (Modelo.FECHAFIN != null)
                query = query.Where(m => m.FECHAFIN <= DateTime.Parse(Modelo.FECHAFIN));

            if (Modelo.CODESTADOPROGRAMACIONHORAS != null && Modelo.CODESTADOPROGRAMACIONHORAS > 0)
                query = query.Where(m => (decimal?)m.CODESTADOPROGRAMACIONHORAS == Modelo.CODESTADOPROGRAMACIONHORAS);

            // The dependency is matched as a substring, as in SeleccionarListaDistribucion; null,
            // empty or blank text means no dependency filter.
            if (!string.IsNullOrWhiteSpace(Modelo.CODDEPENDENCIARESPONSABLE))
                query = query.Where(m => m.CODDEPENDENCIARESPONSABLE.Contains(Modelo.CODDEPENDENCIARESPONSABLE));

            // As in Filtro, rows are materialized first and copied into new objects that the
            // context does not track.
            return query.ToList().Select(x => new ProgramacionHoras_VPP()
            {
                CODPROGRAMACION = x.CODPROGRAMACION,
                PROGRAMACION = x.PROGRAMACION,
                FECHAINI = x.FECHAINI,
                FECHAFIN = x.FECHAFIN,
                CODEMPLEADORESPONSABLE = x.CODEMPLEADORESPONSABLE,
                EMPLEADORESPONSABLE = x.EMPLEADORESPONSABLE,
                CODESTADOPROGRAMACIONHORAS = x.CODESTADOPROGRAMACIONHORAS,
                CODDEPENDENCIARESPONSABLE = x.CODDEPENDENCIARESPONSABLE,
                DEPENDENCIARESPONSABLE = x.DEPENDENCIARESPONSABLE,
                FECHAREPORTE = x.FECHAREPORTE,
                FECHAULTIMAACTUALIZACION= x.FECHAULTIMAACTUALIZACION,
                ESTADOPROGRAMACIONHORAS = x.ESTADOPROGRAMACIONHORAS,
                MOTIVORECHAZO = x.MOTIVORECHAZO,
                FECHARECHAZO = x.FECHARECHAZO,
                HORASPROGRAMADAS = x.HORASPROGRAMADAS,
                HORASACEPTADAS = x.HORASACEPTADAS,
                HORASEJECUTADAS = x.HORASEJECUTADAS,
                HORASPENDIENTES = x.HORASPENDIENTES,
                HORASRECHAZADAS = x.HORASRECHAZADAS
            }).ToList();
        }

        /// <summary>
        /// Seleccionar programacioh de horas de la vista
        /// </summary>
        /// <param name="Modelo">Modelo</param>
        /// <returns>ProgramacionHorasFiltro</returns>
        public ProgramacionHorasFiltro SeleccionarVista(ProgramacionHorasFiltro Modelo)
        {
            using (BDContextoProgramacionHoras BDContexto = new BDContextoProgramacionHoras(Motor))
            {
                // Reads one programming from the view by code, with no join in this query.
                var query = (from ph in BDContexto.ProgramacionHoras_VPP
                             where
                                ph.CODPROGRAMACION == Modelo.CODPROGRAMACION
                             select ph)
                             .Select(ph => new
                             {
                                 ph.CODPROGRAMACION,
                                 ph.PROGRAMACION,
                                 ph.FECHAINI,
                                 ph.FECHAFIN,
                                 ph.CODEMPLEADORESPONSABLE,
                                 ph.CODESTADOPROGRAMACIONHORAS,
                                 ph.ESTADOPROGRAMACIONHORAS,
                                 ph.CODDEPENDENCIARESPONSABLE,
                                 ph.DEPENDENCIARESPONSABLE,
                                 ph.FECHAREPORTE,
                                 ph.FECHAULTIMAACTUALIZACION,
                                 ph.EMPLEADORESPONSABLE,
                                 ph.MOTIVORECHAZO,
                                 ph.FECHARECHAZO,
                                 ph.HORASPROGRAMADAS, 
                                 ph.HORASACEPTADAS, 
                                 ph.HORASEJECUTADAS, 
                                 ph.HORASPENDIENTES,
                                 ph.HORASRECHAZADAS
                             })
                             .FirstOrDefault();
                // Audited under PROGRAMACIONHORAS_VPP with action S, this time including the hour
                // totals.
                this.Motor.Auditoria.Pista("PP", "PROGRAMACIONHORAS_VPP", "S", this.Motor.Auditoria.SerializarObjetoJson(
                    new { query.CODPROGRAMACION, query.PROGRAMACION, query.FECHAINI, query.FECHAFIN, 
                        query.CODEMPLEADORESPONSABLE, query.CODESTADOPROGRAMACIONHORAS, query.ESTADOPROGRAMACIONHORAS, 
                        query.CODDEPENDENCIARESPONSABLE, query.DEPENDENCIARESPONSABLE, query.FECHAREPORTE,
                        query.FECHAULTIMAACTUALIZACION, query.EMPLEADORESPONSABLE, query.MOTIVORECHAZO, query.FECHARECHAZO,
                        query.HORASPROGRAMADAS, query.HORASACEPTADAS, query.HORASEJECUTADAS, query.HORASPENDIENTES, query.HORASRECHAZADAS}));
                // Null dates become empty strings here rather than null as in Seleccionar, so
                // callers checking for a missing date must test for an empty string.
                ProgramacionHorasFiltro pro = new ProgramacionHorasFiltro()
                {
                    CODPROGRAMACION = query.CODPROGRAMACION,
                    PROGRAMACION = query.PROGRAMACION,
                    FECHAINI = query.FECHAINI.ToShortDateString(),
                    FECHAFIN = query.FECHAFIN.ToShortDateString(),
                    CODEMPLEADORESPONSABLE = query.CODEMPLEADORESPONSABLE,
                    CODESTADOPROGRAMACIONHORAS = query.CODESTADOPROGRAMACIONHORAS,
                    ESTADOPROGRAMACIONHORAS = query.ESTADOPROGRAMACIONHORAS,
                    CODDEPENDENCIARESPONSABLE = query.CODDEPENDENCIARESPONSABLE,
                    DEPENDENCIARESPONSABLE = query.DEPENDENCIARESPONSABLE,
                    FECHAREPORTE = query.FECHAREPORTE == null ? string.Empty : Convert.ToDateTime(query.FECHAREPORTE).ToShortDateString(),
                    FECHAULTIMAACTUALIZACION = query.FECHAULTIMAACTUALIZACION == null ? string.Empty : Convert.ToDateTime(query.FECHAULTIMAACTUALIZACION).ToShortDateString(),
                    EMPLEADORESPONSABLE = query.EMPLEADORESPONSABLE,
                    MOTIVORECHAZO = query.MOTIVORECHAZO,
                    FECHARECHAZO = query.FECHARECHAZO == null ? string.Empty : Convert.ToDateTime(query.FECHARECHAZO).ToShortDateString(),
                    HORASPROGRAMADAS = query.HORASPROGRAMADAS,
                    HORASACEPTADAS = query.HORASACEPTADAS,
                    HORASEJECUTADAS = query.HORASEJECUTADAS,
                    HORASPENDIENTES = query.HORASPENDIENTES,
                    HORASRECHAZADAS = query.HORASRECHAZADAS
                };
                return pro;
            }
        }
        /// <summary>
        /// Seleccionar programacioh de horas de la vista, Proceso de E&D
        /// </summary>
        /// <param name="CodProgramacion">Código de la programación</param>
        /// <returns>ProgramacionHorasFiltro</returns>
        public ProgramacionHorasFiltro SeleccionarVistaProceso(decimal CodProgramacion)
        {
            using (BDContextoProgramacionHoras BDContexto = new BDContextoProgramacionHoras(Motor))
            {
                // Same read as SeleccionarVista but taking the code directly; HORASEJECUTADAS is
                // absent from the projection, the audit entry and the result.
                var query = (from ph in BDContexto.ProgramacionHoras_VPP
                             where
                                ph.CODPROGRAMACION == CodProgramacion
                             select ph)
                             .Select(ph => new
                             {
                                 ph.CODPROGRAMACION,
                                 ph.PROGRAMACION,
                                 ph.FECHAINI,
                                 ph.FECHAFIN,
                                 ph.CODEMPLEADORESPONSABLE,
                                 ph.CODESTADOPROGRAMACIONHORAS,
                                 ph.ESTADOPROGRAMACIONHORAS,
                                 ph.CODDEPENDENCIARESPONSABLE,
                                 ph.DEPENDENCIARESPONSABLE,
                                 ph.FECHAREPORTE,
                                 ph.FECHAULTIMAACTUALIZACION,
                                 ph.EMPLEADORESPONSABLE,
                                 ph.MOTIVORECHAZO,
                                 ph.FECHARECHAZO,
                                 ph.HORASPROGRAMADAS,
                                 ph.HORASACEPTADAS,
                                 ph.HORASPENDIENTES,
                                 ph.HORASRECHAZADAS
                             })
                             .FirstOrDefault();
                this.Motor.Auditoria.Pista("PP", "PROGRAMACIONHORAS_VPP", "S", this.Motor.Auditoria.SerializarObjetoJson(
                    new
                    {
                        query.CODPROGRAMACION,
                        query.PROGRAMACION,
                        query.FECHAINI,
                        query.FECHAFIN,
                        query.CODEMPLEADORESPONSABLE,
                        query.CODESTADOPROGRAMACIONHORAS,
                        query.ESTADOPROGRAMACIONHORAS,
                        query.CODDEPENDENCIARESPONSABLE,
                        query.DEPENDENCIARESPONSABLE,
                        query.FECHAREPORTE,
                        query.FECHAULTIMAACTUALIZACION,
                        query.EMPLEADORESPONSABLE,
                        query.MOTIVORECHAZO,
                        query.FECHARECHAZO,
                        query.HORASPROGRAMADAS,
                        query.HORASACEPTADAS,
                        query.HORASPENDIENTES,
                        query.HORASRECHAZADAS
                    }));
                // Built like SeleccionarVista except that HORASEJECUTADAS is not set.
                ProgramacionHorasFiltro pro = new ProgramacionHorasFiltro()
                {
                    CODPROGRAMACION = query.CODPROGRAMACION,
                    PROGRAMACION = query.PROGRAMACION,
                    FECHAINI = query.FECHAINI.ToShortDateString(),
                    FECHAFIN = query.FECHAFIN.ToShortDateString(),
                    CODEMPLEADORESPONSABLE = query.CODEMPLEADORESPONSABLE,
                    CODESTADOPROGRAMACIONHORAS = query.CODESTADOPROGRAMACIONHORAS,
                    ESTADOPROGRAMACIONHORAS = query.ESTADOPROGRAMACIONHORAS,
                    CODDEPENDENCIARESPONSABLE = query.CODDEPENDENCIARESPONSABLE,
                    DEPENDENCIARESPONSABLE = query.DEPENDENCIARESPONSABLE,
                    FECHAREPORTE = query.FECHAREPORTE == null ? string.Empty : Convert.ToDateTime(query.FECHAREPORTE).ToShortDateString(),
                    FECHAULTIMAACTUALIZACION = query.FECHAULTIMAACTUALIZACION == null ? string.Empty : Convert.ToDateTime(query.FECHAULTIMAACTUALIZACION).ToShortDateString(),
                    EMPLEADORESPONSABLE = query.EMPLEADORESPONSABLE,
                    MOTIVORECHAZO = query.MOTIVORECHAZO,
                    FECHARECHAZO = query.FECHARECHAZO == null ? string.Empty : Convert.ToDateTime(query.FECHARECHAZO).ToShortDateString(),
                    HORASPROGRAMADAS = query.HORASPROGRAMADAS,
                    HORASACEPTADAS = query.HORASACEPTADAS,
                    HORASPENDIENTES = query.HORASPENDIENTES,
                    HORASRECHAZADAS = query.HORASRECHAZADAS
                };
                return pro;
            }
        }

        #region Api's para HGestion Web

        /// <summary>
        /// Lista de programacion de horas de la vista
        /// </summary>
        /// <param name="Modelo">Modelo</param>
        /// <returns>Lista</returns>
        public List<ProgramacionHoras_VPP> FiltroVistaHWeb(ProgramacionHorasFiltro Modelo)
        {
            // Read permission S on PROGRAMACIONHORAS is checked before any query runs; the result
            // is exactly that of FiltroVista.
            this.Motor.Seguridad.Permiso("PROGRAMACIONHORAS", "S");

            return FiltroVista(Modelo);
        }

        /// <summary>
        /// Seleccionar programacioh de horas de la vista
        /// </summary>
        /// <param name="Modelo">Modelo</param>
        /// <returns>Modelo</returns>
        public ProgramacionHorasFiltro SeleccionarVistaHWeb(ProgramacionHorasFiltro Modelo)
        {
            // Same permission check as FiltroVistaHWeb, then the single-record view read.
            this.Motor.Seguridad.Permiso("PROGRAMACIONHORAS", "S");

            return SeleccionarVista(Modelo);
        }

        /// <summary>
        /// Actualizar la programacion de horas
        /// </summary>
        /// <param name="Modelo">Modelo</param>
        /// <returns>Modelo</returns>
        public ProgramacionHoras_MPP ActualizarHWeb(ProgramacionHoras_MPP Modelo)
        {
            // Requires permission U instead of S, since Actualizar writes the header and may also
            // change distribution saldos.
            this.Motor.Seguridad.Permiso("PROGRAMACIONHORAS", "U");

            return Actualizar(Modelo);
        }

        /// <summary>
        /// Seleccionar programacioH de horas
        /// </summary>
        /// <param name="Modelo">Modelo con el código de la programación</param>
        /// <returns>Modelo</returns>
        public ProgramacionHorasFiltro SeleccionarHWeb(ProgramacionHorasFiltro Modelo)
        {
            // Permission S is checked before delegating to the table read in Seleccionar.
            this.Motor.Seguridad.Permiso("PROGRAMACIONHORAS", "S");

            return Seleccionar(Modelo);
        }

        #endregion Api's para HGestion Web

        public DataTable ObtenerProgramacionesVencidas(decimal Horas)
        {
            DataSet dsDatos = new DataSet();
            using (IDbConnection cnConexion = Motor.CrearConnection())
            {
                using (IDbCommand dcComando = Motor.CrearCommand(cnConexion))
                {
                    // Sums HORAS per programming and distribution over detail rows that point to a
                    // distribution and have CONFIRMACIONREGISTRO 'P', for programmings in state 6
                    // whose notification is older than the given number of hours. Motor.Sql builds
                    // the current-time and date-plus-hours expressions. With Horas 48, a
                    // programming notified at 08:00 on one day is listed only after 08:00 two days
                    // later.
                    dcComando.CommandText = @"SELECT PH.CODPROGRAMACION,PHD.CODDISTRIBUCIOBOLSAHORA,SUM(PHD.HORAS) HORAS FROM PROGRAMACIONHORAS_TPP PH INNER JOIN PROGRAMACIONHORASDET_TPP PHD ON PH.CODPROGRAMACION = PHD.CODPROGRAMACION WHERE PHD.CODDISTRIBUCIOBOLSAHORA IS NOT NULL AND PHD.CONFIRMACIONREGISTRO = 'P' AND PH.CODESTADOPROGRAMACIONHORAS = 6 AND PH.FECHANOTIFICACION IS NOT NULL AND " + Motor.Sql.Now() + " > " + Motor.Sql.FechaAddHours("PH.FECHANOTIFICACION", Horas.ToString()) + " GROUP BY PH.CODPROGRAMACION,PHD.CODDISTRIBUCIOBOLSAHORA";

                    // The connection is opened here and closed after loading; the using blocks
                    // dispose the command and connection again on any exit.
                    cnConexion.Open();

                    IDbDataAdapter daDatos = Motor.CrearDataAdapter(dcComando);
                    Motor.CargarDatos(dsDatos, daDatos, "DatosProgramacion");
                    dcComando.Dispose();
                    cnConexion.Close();
                }
            }
            // Returns the table named DatosProgramacion, with one row per pair of programming and
            // distribution.
            return dsDatos.Tables["DatosProgramacion"];
        }

        public DataTable ObtenerProgramacionesParciales(decimal Horas)
        {
            DataSet dsDatos = new DataSet();
            using (IDbConnection cnConexion = Motor.CrearConnection())
            {
                using (IDbCommand dcComando = Motor.CrearCommand(cnConexion))
                {
                    // The inner query gives each qualifying detail row, execution state 3, its
                    // hours minus the sum of its accepted hours, and the outer query adds these
                    // per programming and distribution. Example: a detail of 8 hours with 5 and 1
                    // accepted gives 2, and a detail of 4 hours with none accepted gives null. SUM
                    // skips the null, so the pair reports 2. When every difference is null, SiNulo
                    // turns the null sum into 0.
                    dcComando.CommandText = @"
                        SELECT CODPROGRAMACION,CODDISTRIBUCIOBOLSAHORA, " + Motor.Sql.SiNulo("SUM(PARCIALESRECHAZADAS)", "0") + @" PARCIALESRECHAZADAS
                        FROM(
                            SELECT PH.CODPROGRAMACION,PHD.CODPROGRAMACIONDET,PHD.CODDISTRIBUCIOBOLSAHORA,PHD.HORAS, PHD.HORAS - SUM(PHA.HORASACEPTADAS) PARCIALESRECHAZADAS
                            FROM PROGRAMACIONHORAS_TPP PH
                            INNER JOIN PROGRAMACIONHORASDET_TPP PHD ON PH.CODPROGRAMACION = PHD.CODPROGRAMACION
                            LEFT JOIN PROGHORASACEPTADAS_TPP PHA ON PHD.CODPROGRAMACION = PHA.CODPROGRAMACION AND PHD.CODPROGRAMACIONDET = PHA.CODPROGRAMACIONDET
                            WHERE PHD.CODDISTRIBUCIOBOLSAHORA IS NOT NULL AND PHD.CODESTADOEJECUCIONHORA = 3 AND PH.CODESTADOPROGRAMACIONHORAS = 6 AND PH.FECHANOTIFICACION IS NOT NULL AND " + Motor.Sql.Now() + " > " + Motor.Sql.FechaAddHours("PH.FECHANOTIFICACION", Horas.ToString()) + @"
                            GROUP BY PH.CODPROGRAMACION,PHD.CODDISTRIBUCIOBOLSAHORA,PHD.HORAS,PHD.CODPROGRAMACIONDET
                        ) X
                        GROUP BY CODPROGRAMACION,CODDISTRIBUCIOBOLSAHORA";

                    // Opened and closed explicitly around the load, as in
                    // ObtenerProgramacionesVencidas.
                    cnConexion.Open();

                    IDbDataAdapter daDatos = Motor.CrearDataAdapter(dcComando);
                    Motor.CargarDatos(dsDatos, daDatos, "DatosProgramacion");
                    dcComando.Dispose();
                    cnConexion.Close();
                }
            }
            // Same table name as ObtenerProgramacionesVencidas, with one row per pair of
            // programming and distribution.
            return dsDatos.Tables["DatosProgramacion"];
        }



    }
}
