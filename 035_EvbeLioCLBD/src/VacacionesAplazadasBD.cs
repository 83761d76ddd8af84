/*
 * Reads and writes deferred-vacation data for an employment link: header rows go in
 * VacacionesAplazadas_TCL and per-period detail rows in VacacionesAplazadasDet_TCL, and the
 * queries check them against the taken-vacation tables. The constructor builds the insert and
 * delete commands once on one shared connection. Each write sets the parameter values, checks a
 * permission through Motor.Seguridad, runs the command and then records an audit entry. Each query
 * method creates its own command and returns a scalar, a flag or a dictionary. A typed dataset
 * holds two in-memory tables: taken vacations loaded from the database and grid rows added one at
 * a time.
 */
using System;
using System.Data;
using System.Data.OracleClient;
using EVROLIN.HG.BD;
using System.Collections.Generic;
using EvbeLio.FM.Modelo;


namespace EvbeLio.CL.BD
{
    /// <summary>
    /// Keeps one connection, four reusable write commands and the dataset for the life of the
    /// instance, so an instance must be disposed to release them.
    /// </summary>
    public class VacacionesAplazadasBD : BaseBD
    {
        private IDbConnection cnBD;
        private IDbCommand dcIns;
        private IDbCommand dcInsDet;
        private IDbCommand dcDel;
        private IDbCommand dcDelDet;
        private VacacionesAplazadasDs dsVacacionesAplazadas;

        /// <summary>
        /// Every command is created on cnBD, and its parameters are declared here once. The write
        /// methods then only assign values through Motor.ValorParam under the same names, so a
        /// renamed parameter must change in both places.
        /// </summary>
        public VacacionesAplazadasBD(Motor MotorBD) : base(MotorBD)
        {
            cnBD = Motor.CrearConnection();
            dcIns = Motor.CrearCommand(cnBD);
            dcInsDet = Motor.CrearCommand(cnBD);
            dcDel = Motor.CrearCommand(cnBD);
            dcDelDet = Motor.CrearCommand(cnBD);
            dsVacacionesAplazadas = new VacacionesAplazadasDs();

            dcIns.CommandText = "INSERT INTO VacacionesAplazadas_TCL(NumVinculacion, ProcesoAplazamiento, ProcesoRef, CodActoAdministrativo, ActoAdministrativoFecha, ActoAdministrativoNumero)"
                                + " VALUES (" + Motor.CrearParam(dcIns, "NumVinculacion") + ","
                                        + Motor.CrearParam(dcIns, "ProcesoAplazamiento") + ","
                                        + Motor.CrearParam(dcIns, "ProcesoRef") + ","
                                        + Motor.CrearParam(dcIns, "CodActoAdministrativo") + ","
                                        + Motor.CrearParam(dcIns, "ActoAdministrativoFecha") + ","
                                        + Motor.CrearParam(dcIns, "ActoAdministrativoNumero") + ")";


            // The two date parameters are declared with DbType.DateTime and size 0, while every
            // other parameter here is declared without a type.
            dcInsDet.CommandText = "INSERT INTO VacacionesAplazadasDet_TCL(NumVinculacion, ProcesoAplazamiento, Periodo, FechaIni, FechaFin, Dias)"
                                + " VALUES (" + Motor.CrearParam(dcInsDet, "NumVinculacion") + ","
                                        + Motor.CrearParam(dcInsDet, "ProcesoAplazamiento") + ","
                                        + Motor.CrearParam(dcInsDet, "Periodo") + ","
                                        + Motor.CrearParam(dcInsDet, "FechaIni", DbType.DateTime, 0) + ","
                                        + Motor.CrearParam(dcInsDet, "FechaFin", DbType.DateTime, 0) + ","
                                        + Motor.CrearParam(dcInsDet, "Dias") + ")";

            // Both delete commands match on the pair NumVinculacion and ProcesoAplazamiento, so a
            // call removes every row with that pair from its own table and touches no other table.
            dcDel.CommandText = "DELETE FROM VacacionesAplazadas_TCL"
                        + " WHERE NumVinculacion = " + Motor.CrearParam(dcDel, "NumVinculacion")
                        + " AND ProcesoAplazamiento = " + Motor.CrearParam(dcDel, "ProcesoAplazamiento");

            dcDelDet.CommandText = "DELETE FROM VacacionesAplazadasDet_TCL"
                        + " WHERE NumVinculacion = " + Motor.CrearParam(dcDelDet, "NumVinculacion")
                        + " AND ProcesoAplazamiento = " + Motor.CrearParam(dcDelDet, "ProcesoAplazamiento");
        }


        /// <summary>
        /// Disposes the owned objects only when called with disposing true, but always nulls the
        /// fields before handing off to the base class.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                cnBD.Dispose();
                dcIns.Dispose();
                dcInsDet.Dispose();
                dcDel.Dispose();
                dcDelDet.Dispose();
                dsVacacionesAplazadas.Dispose();
            }
            cnBD = null;
            dcIns = null;
            dcInsDet = null;
            dcDel = null;
            dcDelDet = null;
            dsVacacionesAplazadas = null;
            base.Dispose(disposing);
        }


        /// <summary>
        /// Typed table filled by CargarVacacionesTomadas with the periods of the latest process in
        /// state 'H'.
        /// </summary>
        public DataTable TablaVacacionesTomadas
        {
            get { return dsVacacionesAplazadas.Tables["VacacionesTomadas"]; }
        }

        /// <summary>
        /// Typed table that exists only in memory: rows arrive through CargarDatosGrid, and nothing
        /// in this class saves or clears them.
        /// </summary>
        public DataTable TablaDatosGrid
        {
            get { return dsVacacionesAplazadas.Tables["DatosGrid"]; }
        }

        public void Insertar(decimal NumVinculacion, decimal ProcesoAplazamiento, decimal ProcesoRef, object CodActoAdministrativo, object ActoAdministrativoFecha, object ActoAdministrativoNumero)
        {
            // The audit text is built from the raw argument values; the three object arguments are
            // concatenated as they are, so a null one adds nothing to the text.
            string descOrig = " NumVinculacion = " + NumVinculacion.ToString()
                        + " Proceso = " + ProcesoAplazamiento.ToString()
                        + " ProcesoRef = " + ProcesoRef.ToString()
                        + " CodActoAdministrativo = " + CodActoAdministrativo
                        + " ActoAdministrativoFecha = " + ActoAdministrativoFecha
                        + " ActoAdministrativoNumero = " + ActoAdministrativoNumero;
            // The permission check runs before any parameter is set. If EjecutarNoQuery throws,
            // the audit call after it is never reached, so a failed insert leaves no audit entry.
            Motor.Seguridad.Permiso("VacacionesAplazadas", "I");

            Motor.ValorParam(dcIns, "NumVinculacion", NumVinculacion);
            Motor.ValorParam(dcIns, "ProcesoAplazamiento", ProcesoAplazamiento);
            Motor.ValorParam(dcIns, "ProcesoRef", ProcesoRef);
            Motor.ValorParam(dcIns, "CodActoAdministrativo", CodActoAdministrativo);
            Motor.ValorParam(dcIns, "ActoAdministrativoFecha", ActoAdministrativoFecha);
            Motor.ValorParam(dcIns, "ActoAdministrativoNumero", ActoAdministrativoNumero);

            Motor.EjecutarNoQuery(dcIns);
            Motor.Auditoria.Pista("CL", "VacacionesAplazadas", "I", descOrig);
        }

        public void InsertarDet(decimal NumVinculacion, decimal ProcesoAplazamiento, decimal Periodo, DateTime FechaIni, DateTime FechaFin, decimal Dias)
        {
            // ToShortDateString formats with the current culture, so the audited dates depend on
            // the thread's culture settings.
            string descDesp = " NumVinculacion = " + NumVinculacion.ToString()
                        + " Proceso = " + ProcesoAplazamiento.ToString()
                        + " Periodo = " + Periodo.ToString()
                        + " FechaIni = " + FechaIni.ToShortDateString()
                        + " FechaFin= " + FechaFin.ToShortDateString()
                        + " Dias = " + Dias.ToString();

            Motor.Seguridad.Permiso("VacacionesAplazadas", "I");

            Motor.ValorParam(dcInsDet, "NumVinculacion", NumVinculacion);
            Motor.ValorParam(dcInsDet, "ProcesoAplazamiento", ProcesoAplazamiento);
            Motor.ValorParam(dcInsDet, "Periodo", Periodo);
            Motor.ValorParam(dcInsDet, "FechaIni", FechaIni);
            Motor.ValorParam(dcInsDet, "FechaFin", FechaFin);
            Motor.ValorParam(dcInsDet, "Dias", Dias);

            Motor.EjecutarNoQuery(dcInsDet);
            // The detail insert is audited under the name "VacacionesAplazadasDet", but its
            // permission is checked under "VacacionesAplazadas", the same name the header uses.
            Motor.Auditoria.Pista("CL", "VacacionesAplazadasDet", "I", descDesp);
        }

        /// <summary>
        /// Deletes only the header rows of the pair; BorrarDet removes the matching detail rows,
        /// and this class leaves the order of the two calls to the caller.
        /// </summary>
        public void Borrar(decimal NumVinculacion, decimal ProcesoAplazamiento)
        {
            string descOrig = " NumVinculacion = " + NumVinculacion.ToString()
                        + " ProcesoAplazamiento = " + ProcesoAplazamiento.ToString();
            Motor.Seguridad.Permiso("VacacionesAplazadas", "D");

            Motor.ValorParam(dcDel, "NumVinculacion", NumVinculacion);
            Motor.ValorParam(dcDel, "ProcesoAplazamiento", ProcesoAplazamiento);
            Motor.EjecutarNoQuery(dcDel);
            Motor.Auditoria.Pista("CL", "VacacionesAplazadas", "D", descOrig);
        }

        public void BorrarDet(decimal NumVinculacion, decimal ProcesoAplazamiento)
        {
            string descOrig = " NumVinculacion = " + NumVinculacion.ToString()
                        + " ProcesoAplazamiento = " + ProcesoAplazamiento.ToString();
            Motor.Seguridad.Permiso("VacacionesAplazadas", "D");

            Motor.ValorParam(dcDelDet, "NumVinculacion", NumVinculacion);
            Motor.ValorParam(dcDelDet, "ProcesoAplazamiento", ProcesoAplazamiento);
            Motor.EjecutarNoQuery(dcDelDet);
            Motor.Auditoria.Pista("CL", "VacacionesAplazadasDet", "D", descOrig);
        }

        /// <summary>
        /// Finds the highest process in state 'H' first and then loads that process's detail rows
        /// into TablaVacacionesTomadas. It returns the process number so the caller knows which
        /// process the loaded rows belong to.
        /// </summary>
        public decimal CargarVacacionesTomadas(decimal NumVinculacion)
        {
            decimal lnMaxProceso = MaxProcesoTomadas(NumVinculacion);

            using (IDbCommand dcSel = Motor.CrearCommand(cnBD))
            {
                // When a period already has deferral detail rows, its start date moves to the day
                // after the latest deferred FechaFin. For example, a detail row starting on 1
                // March whose period has a deferred FechaFin of 10 March loads with FechaIni 11
                // March. DiasTomados is DiasTomadosTiempo minus DiasAplazados, and only rows with
                // TipoDisfrute 'T' and a positive remainder are kept: 15 taken minus 15 deferred
                // is dropped, while 15 minus 5 loads as 10.
                dcSel.CommandText = "SELECT vtd.Proceso, "
                            + "vtd.Periodo, "
                            + "CASE WHEN vad.FechaFin IS NULL "
                            + "THEN vtd.FechaIni "
                            + "ELSE vad.FechaFin + 1 "
                            + "END FechaIni, "
                            + "vtd.FechaFin, "
                            + "vdi.DiasTomadosTiempo - vdi.DiasAplazados DiasTomados, "
                            + "vdi.DiasTipo "
                            + "FROM VacacionesDias_VICL vdi, "
                            + "VacacionesTomadasDet_TCL vtd "
                            + "LEFT JOIN ( "
                            + "  SELECT NumVinculacion, Periodo, MAX(FechaFin) FechaFin "
                            + "  FROM VacacionesAplazadasDet_TCL "
                            + "  GROUP BY "
                            + "  NumVinculacion, Periodo "
                            + " ) vad "
                            + " ON vad.NumVinculacion = vtd.NumVinculacion "
                            + " AND vad.Periodo = vtd.Periodo "
                            + "WHERE vdi.NumVinculacion = vtd.NumVinculacion "
                            + "AND vdi.Periodo = vtd.Periodo "
                            + "AND vtd.TipoDisfrute = 'T' "
                            + "AND vtd.NumVinculacion = " + Motor.CrearParam(dcSel, "NumVinculacion", NumVinculacion)
                            + " AND vtd.Proceso = " + Motor.CrearParam(dcSel, "Proceso", lnMaxProceso)
                            + " AND (vdi.DiasTomadosTiempo - vdi.DiasAplazados) > 0";
                Motor.CargarDatos(TablaVacacionesTomadas, dcSel, false);
                return lnMaxProceso;
            }
        }

        /// <summary>
        /// Returns the highest Proceso in state 'H' for the link. The scalar is turned into text
        /// and then parsed, so whatever LeerEscalar returns must print as a decimal.
        /// </summary>
        public decimal MaxProcesoTomadas(decimal NumVinculacion)
        {
            using (IDbCommand dcSel = Motor.CrearCommand(cnBD))
            {
                dcSel.CommandText = "SELECT Max(vt.Proceso) "
                                  + "FROM VacacionesTomadas_TCL vt "
                                  + "WHERE vt.Estado = 'H'"
                                  + " AND vt.NumVinculacion = " + Motor.CrearParam(dcSel, "NumVinculacion", NumVinculacion);
                return decimal.Parse(Motor.LeerEscalar(dcSel, 0).ToString());
            }
        }

        /// <summary>
        /// Copies the arguments into a new typed row and appends it. Repeated calls with the same
        /// values add duplicate rows, because nothing here checks for existing ones.
        /// </summary>
        public void CargarDatosGrid(decimal Periodo, DateTime FechaIni, DateTime FechaFin, decimal DiasTomados, string DiasTipo, DateTime FechaIniDet, decimal Dias)
        {
            VacacionesAplazadasDs.DatosGridRow drNuevo = (VacacionesAplazadasDs.DatosGridRow)TablaDatosGrid.NewRow();
            drNuevo.Periodo = Periodo;
            drNuevo.FechaIni = FechaIni;
            drNuevo.FechaFin = FechaFin;
            drNuevo.DiasTomados = DiasTomados;
            drNuevo.DiasTipo = DiasTipo;
            drNuevo.FechaIniDet = FechaIniDet;
            drNuevo.Dias = Dias;
            TablaDatosGrid.Rows.Add(drNuevo);
        }

        /// <summary>
        /// A link counts as active when a Vinculacion_TPP row has CodVinculacionEstado 1. The query
        /// can only yield the text 'true', so a false result depends on the "false" value given to
        /// LeerEscalar.
        /// </summary>
        public bool EsVinculacionActiva(decimal NumVinculacion)
        {
            using (IDbCommand dcSel = Motor.CrearCommand(cnBD))
            {
                dcSel.CommandText = "SELECT 'true' FROM Vinculacion_TPP WHERE NumVinculacion = " + Motor.CrearParam(dcSel, "NumVinculacion", NumVinculacion)
                                  + " AND CodVinculacionEstado = 1";

                return bool.Parse(Motor.LeerEscalar(dcSel, "false").ToString());
            }
        }

        /// <summary>
        /// Returns a new command on the shared connection outside any using block, so the caller
        /// owns it and disposes it. An empty NumVinculacion adds no filter clause.
        /// </summary>
        public IDbCommand CargarFiltro(string NumVinculacion)
        {
            IDbCommand dcSel;
            dcSel = Motor.CrearCommand(cnBD);
            {
                if (NumVinculacion != "")
                    dcSel.CommandText = dcSel.CommandText + " AND NUMVINCULACION = " + Motor.CrearParam(dcSel, "NUMVINCULACION", NumVinculacion);
            }

            return dcSel;
        }

        /// <summary>
        /// True when a taken-vacation process of type 'A' in state 'R' has a detail period that
        /// also appears in the deferral details of the given ProcesoAplazamiento. The deferral
        /// details are joined to the taken process by link and to its details by period only.
        /// </summary>
        public bool VacacionesTomadasApEnProceso(decimal NumVinculacion, decimal ProcesoAplazamiento)
        {
            using (IDbCommand dcSel = Motor.CrearCommand(cnBD))
            {
                dcSel.CommandText = "SELECT 'true' "
                          + "FROM VacacionesTomadas_TCL vt, VacacionesTomadasDet_TCL vtd, VacacionesAplazadasDet_TCL vad "
                          + "WHERE vtd.NumVinculacion = vt.NumVinculacion "
                          + "AND vtd.Proceso = vt.Proceso "
                          + "AND vad.NumVinculacion = vt.NumVinculacion "
                          + "AND vad.Periodo = vtd.Periodo "
                          + "AND vt.Tipo = 'A' "
                          + "AND vt.Estado = 'R' "
                          + "AND vt.NumVinculacion = " + Motor.CrearParam(dcSel, "NumVinculacion", NumVinculacion)
                          + " AND vad.ProcesoAplazamiento = " + Motor.CrearParam(dcSel, "ProcesoAplazamiento", ProcesoAplazamiento);

                return bool.Parse(Motor.LeerEscalar(dcSel, "false").ToString());
            }
        }

        public decimal MaxProcesoTomadasFecha(decimal NumVinculacion, DateTime FechaIniOcurrencia, DateTime FechaFinOcurrencia)
        {
            using (IDbCommand dcSel = Motor.CrearCommand(cnBD))
            {
                // The date test matches any vacation range that overlaps the occurrence. Either
                // occurrence end can fall inside the range, or the occurrence can enclose it. For
                // a vacation from 10 to 20, the occurrences 5–12, 18–25 and 5–25 all match, and
                // 22–30 does not. The third clause reuses the two date parameters by name instead
                // of creating them again.
                dcSel.CommandText = "SELECT Max(vt.Proceso) FROM VacacionesTomadas_TCL vt "
                          + "WHERE vt.Estado = 'H' "
                          + "and ((" + Motor.CrearParam(dcSel, "FechaIniOcurrencia", FechaIniOcurrencia) + " between vt.fechaini and vt.fechafin ) "
                          + "OR (" + Motor.CrearParam(dcSel, "FechaFinOcurrencia", FechaFinOcurrencia) + " between vt.fechaini and vt.fechafin "
                          + "OR (" + Motor.NombreParam("FechaIniOcurrencia") + " < vt.FECHAINI AND " + Motor.NombreParam("FechaFinOcurrencia") + " > vt.FECHAFIN) )) "
                          + "AND vt.NumVinculacion = " + Motor.CrearParam(dcSel, "NumVinculacion", NumVinculacion);
                return decimal.Parse(Motor.LeerEscalar(dcSel, 0).ToString());
            }
        }


        /// <summary>
        /// Uses the same overlap test as MaxProcesoTomadasFecha, but without the 'H' filter. Estado
        /// true restricts to state 'R' and false to state 'V', so no other state can be chosen.
        /// </summary>
        public decimal MaxProcesoTomadasRFecha(decimal NumVinculacion, DateTime FechaIniOcurrencia, DateTime FechaFinOcurrencia, bool Estado = true)
        {
            using (IDbCommand dcSel = Motor.CrearCommand(cnBD))
            {
                dcSel.CommandText = "SELECT Max(vt.Proceso) Proceso FROM VacacionesTomadas_TCL vt "
                + "WHERE 1=1 "
                + "and ((" + Motor.CrearParam(dcSel, "FechaIniOcurrencia", FechaIniOcurrencia) + " between vt.fechaini and vt.fechafin ) "
                + "OR (" + Motor.CrearParam(dcSel, "FechaFinOcurrencia", FechaFinOcurrencia) + " between vt.fechaini and vt.fechafin "
                + "OR (" + Motor.NombreParam("FechaIniOcurrencia") + " < vt.FECHAINI AND " + Motor.NombreParam("FechaFinOcurrencia") + " > vt.FECHAFIN) ))";
                if (Estado)
                    dcSel.CommandText += " and  vt.Estado = 'R' ";
                else
                    dcSel.CommandText += " and  vt.Estado = 'V' ";
                // The link number is written into the SQL text as its decimal string, unlike the
                // dates, which go in as parameters.
                dcSel.CommandText = dcSel.CommandText + " AND vt.NumVinculacion = " + NumVinculacion.ToString();
                return decimal.Parse(Motor.LeerEscalar(dcSel, 0).ToString());


            }
        }

        /// <summary>
        /// Highest Proceso for the link with no date condition; Estado true selects state 'R' and
        /// false selects state 'V'.
        /// </summary>
        public decimal MaxProcesoTomadasR(decimal NumVinculacion, bool Estado = true)
        {
            
            using (IDbCommand dcSel = Motor.CrearCommand(cnBD))
            {
                dcSel.CommandText = "SELECT Max(vt.Proceso) Proceso FROM VacacionesTomadas_TCL vt "
                + "WHERE 1=1";
                if (Estado)
                    dcSel.CommandText += " and  vt.Estado = 'R' ";
                else
                    dcSel.CommandText += " and  vt.Estado = 'V' ";
                dcSel.CommandText = dcSel.CommandText + " AND vt.NumVinculacion = " + NumVinculacion.ToString();
                return decimal.Parse(Motor.LeerEscalar(dcSel, 0).ToString());
            }
        }

        /// <summary>
        /// Counts distinct processes in state 'H' or 'R' whose header dates overlap the occurrence
        /// and returns true from two upward: a count of 1 gives false and 2 gives true. The LEFT
        /// JOIN to the details cannot change the count, because it is taken over distinct
        /// processes.
        /// </summary>
        public bool CantidadProcesosTomados(decimal NumVinculacion, DateTime FechaIniOcurrencia, DateTime FechaFinOcurrencia)
        {
            
            using (IDbCommand dcSel = Motor.CrearCommand(cnBD))
            {
                dcSel.CommandText = "SELECT count(distinct vt.proceso) FROM VACACIONESTOMADAS_TCL vt " +
                "LEFT JOIN VACACIONESTOMADASDET_TCL vcd ON vt.NUMVINCULACION = vcd.NUMVINCULACION AND vt.PROCESO = vcd.PROCESO  " +
                "WHERE  vt.Estado in ('H','R')  AND ((" + Motor.CrearParam(dcSel, "FechaIniOcurrencia", FechaIniOcurrencia) + " BETWEEN vt.FECHAINI AND vt.FECHAFIN  ) " +
                "OR (" + Motor.CrearParam(dcSel, "FechaFinOcurrencia", FechaFinOcurrencia) + " BETWEEN vt.FECHAINI AND vt.FECHAFIN  OR (" + Motor.NombreParam("FechaIniOcurrencia") + " < vt.FECHAINI " +
                "AND " + Motor.NombreParam("FechaFinOcurrencia") + " > vt.FECHAFIN) )) AND vt.NumVinculacion = " + Motor.CrearParam(dcSel, "NumVinculacion", NumVinculacion);
                int lnCantidad = int.Parse(Motor.LeerEscalar(dcSel, 0).ToString());
                if (lnCantidad >= 2)
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// Maps each start date to its end date for one process of the link. The inner join to
        /// VINCULACION_TPP keeps only links that exist there.
        /// </summary>
        public Dictionary<DateTime, DateTime> ObtenerVacacionesTomadasPeriodo(decimal NumVinculacion, decimal Proceso)
        {
            Dictionary<DateTime, DateTime> lisVacaTomadasPeriodo = new Dictionary<DateTime, DateTime>();
            try
            {
                using (IDbCommand dcSel = Motor.CrearCommand(cnBD))
                {
                    dcSel.CommandText = "SELECT vt.fechaini, vt.fechafin FROM VacacionesTomadas_TCL vt INNER JOIN VINCULACION_TPP V ON V.NUMVINCULACION= vt.NUMVINCULACION " +
                        "WHERE vt.Proceso = " + Motor.CrearParam(dcSel, "Proceso") + " AND vt.numvinculacion = " + Motor.CrearParam(dcSel, "NumVinculacion");
                    // GROUP BY removes repeated date pairs, but Dictionary.Add still throws
                    // ArgumentException when two rows share a start date with different end dates.
                    dcSel.CommandText += " GROUP BY vt.fechaini, vt.fechafin ";
                    Motor.ValorParam(dcSel, "Proceso", Proceso);
                    Motor.ValorParam(dcSel, "NumVinculacion", NumVinculacion);

                    // The connection is opened by hand because the data reader needs an open
                    // connection. The finally block closes it only when it is open, so a failure
                    // inside Open does not lead to a second error on Close.
                    cnBD.Open();
                    using (IDataReader dr = Motor.CrearDataReader(dcSel))
                    {
                        while (dr.Read())
                            lisVacaTomadasPeriodo.Add(dr.GetDateTime(0), dr.GetDateTime(1));
                    }
                }
                return lisVacaTomadasPeriodo;
            }
            catch
            {
                throw;
            }
            finally
            {
                if (cnBD.State.Equals(ConnectionState.Open))
                    cnBD.Close();
            }
        }

        /// <summary>
        /// Same overlap test as the other date methods, but against the detail rows' dates rather
        /// than the header's. It returns the highest overlapping Periodo among processes in state
        /// 'H' or 'R'. A header with no detail rows gets null detail dates through the LEFT JOIN,
        /// so BETWEEN fails for it and it adds nothing.
        /// </summary>
        public decimal MaxPeriodoTomadasFecha(decimal NumVinculacion, DateTime FechaIniOcurrencia, DateTime FechaFinOcurrencia)
        {
            using (IDbCommand dcSel = Motor.CrearCommand(cnBD))
            {
                dcSel.CommandText = "SELECT Max(vcd.periodo) FROM VACACIONESTOMADAS_TCL vt " +
                "LEFT JOIN VACACIONESTOMADASDET_TCL vcd ON vt.NUMVINCULACION = vcd.NUMVINCULACION AND vt.PROCESO = vcd.PROCESO  " +
                "WHERE  vt.Estado in ('H','R')  AND ((" + Motor.CrearParam(dcSel, "FechaIniOcurrencia", FechaIniOcurrencia) + " BETWEEN vcd.FECHAINI AND vcd.FECHAFIN  ) " +
                "OR (" + Motor.CrearParam(dcSel, "FechaFinOcurrencia", FechaFinOcurrencia) + " BETWEEN vcd.FECHAINI AND vcd.FECHAFIN  OR (" + Motor.NombreParam("FechaIniOcurrencia") + " < vcd.FECHAINI " +
                "AND " + Motor.NombreParam("FechaFinOcurrencia") + " > vcd.FECHAFIN) )) " +

                "AND vt.NumVinculacion = " + Motor.CrearParam(dcSel, "NumVinculacion", NumVinculacion);
                return decimal.Parse(Motor.LeerEscalar(dcSel, 0).ToString());
            }
        }

        /// <summary>
        /// True when any deferral detail row for the link has the given period. The header join
        /// requires the detail's ProcesoAplazamiento and NumVinculacion to match a header row.
        /// </summary>
        public bool ValidarPeriodo(decimal NumVinculacion, decimal Periodo)
        {
            using (IDbCommand dcSel = Motor.CrearCommand(cnBD))
            {
                dcSel.CommandText = "SELECT 'true' \r\n" +
                                    "                                      FROM vacacionesaplazadas_tcl va \r\n" +
                                    "                                      INNER JOIN vacacionesaplazadasdet_tcl vad ON vad.procesoaplazamiento= va.procesoaplazamiento  and VA.NUMVINCULACION=VAD.NUMVINCULACION\r\n" +
                                    "                                      WHERE\r\n" +
                                    "                                         VA.NUMVINCULACION = " + Motor.CrearParam(dcSel, "NumVinculacion", NumVinculacion) +
                                    " AND VAD.PERIODO = " + Motor.CrearParam(dcSel, "Periodo", Periodo);
                
                return bool.Parse(Motor.LeerEscalar(dcSel, "false").ToString());
            }
        }

        /// <summary>
        /// True when a process in state 'R' with exactly this number has a detail row for the given
        /// link and period. The parameters are placed into the SQL through string interpolation,
        /// but the values still travel as parameters.
        /// </summary>
        public bool ValidarPeriodoAplazado(decimal NumVinculacion, decimal Periodo, decimal Proceso)
        {
            using (IDbCommand dcSel = Motor.CrearCommand(cnBD))
            {
                dcSel.CommandText = $@"SELECT 'true' 
                                    from VacacionesTomadas_TCL  VT
                                    inner join  VACACIONESTOMADASDET_TCL VTD on VTD.NUMVINCULACION = vt.NUMVINCULACION and vtd.PROCESO =vt.PROCESO 
                                    where 
                                    1=1
                                    and vt.ESTADO='R'
                                    and VTD.NUMVINCULACION=  { Motor.CrearParam(dcSel, "NumVinculacion", NumVinculacion)} AND VTD.PERIODO = { Motor.CrearParam(dcSel, "Periodo", Periodo)} and vtd.PROCESO= { Motor.CrearParam(dcSel, "Proceso", Proceso)}";
                return bool.Parse(Motor.LeerEscalar(dcSel, "false").ToString());
            }
        }
    }
}
