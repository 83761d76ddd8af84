/*
 * Deletes payroll liquidation data for a payroll code and a vinculación, employee or process, and
 * answers whether a payroll is being processed or simulated. The tables covered are results,
 * bases, process bases, messages, cost-center distributions, reliquidations and vacation
 * entitlements. The constructor opens one connection through the inherited Motor and prepares a
 * set of parameterized DELETE commands once; later calls only set their parameter values and
 * execute them. Finer-grained deletes build a short-lived command per call instead. Every delete
 * method except the vacation one checks Motor.Seguridad.Permiso before executing and writes an
 * audit entry through Motor.Auditoria.Pista afterwards. Projected variants temporarily retarget a
 * prepared command to the projected table.
 */
using System;
using System.Data;
using EVROLIN.HG.BD;

namespace EvbeLio.CL.BD
{
    public class BorrarLiquidacionBD : BaseBD
    {
        /// <summary>
        /// Single connection shared by every prepared command built in the constructor and by each
        /// short-lived command created in the methods.
        /// </summary>
        private IDbConnection cnBD;
        /// <summary>
        /// Prepared commands: their SQL and parameter placeholders are fixed once in the
        /// constructor, and each call only overwrites parameter values. Calls on one instance
        /// therefore share these objects, so the instance must be used by one caller at a time or
        /// values set by one call can be executed by another.
        /// </summary>
        private IDbCommand dcDel;
        private IDbCommand dcDelCC;
        private IDbCommand dcDelRe;
        private IDbCommand dcDelMensaje;
        private IDbCommand dcDelLiqBase;
        private IDbCommand dcDelLiqDet;
        private IDbCommand dcDelLiqBaseProceso;
        private IDbCommand dcDelVacacionesDerechoPeriodo;
        //Borrar proceso
        private IDbCommand dcDelProceso;
        //Borrar proceso por empleado
        private IDbCommand dcDelProcesoEmpleado;
        //Borrar Reliquidacion
        private IDbCommand dcDelReliq;
        //Borrar mensajes por proceso
        private IDbCommand dcDelMensajeProceso;
        //Borrar mensajes por empleado
        private IDbCommand dcDelMensajeProcesoEmpleado;
        /// <summary>
        /// Same deletion as dcDelMensajeProcesoEmpleado but written with DELETE ... JOIN syntax;
        /// BorrarLiquidacionMensajeEmpleado picks it for any provider other than OracleClient.
        /// </summary>
        private IDbCommand dcDelMensajeProcesoEmpleadoServer;
        //Borrar bases por proceso
        private IDbCommand dcDelLiqBaseProcesoProc;
        //Borrar bases por empleado
        private IDbCommand dcDelLiqBaseProcesoProcEmpleado;
        /// <summary>
        /// JOIN-syntax twin of dcDelLiqBaseProcesoProcEmpleado, chosen by
        /// BorrarLiquidacionBaseProcesoEmpleado for providers other than OracleClient.
        /// </summary>
        private IDbCommand dcDelLiqBaseProcesoProcEmpleadoServer;

        /// <summary>
        /// Result of CargarListaVinculaciones: one NumVinculacion column with distinct values; each
        /// call replaces it with a new table.
        /// </summary>
        public DataTable dtVinculaciones;

        /// <summary>
        /// Builds every prepared command against cnBD. CrearParam is called here without a value
        /// and its return value is spliced into the SQL as the placeholder. The methods later bind
        /// values with ValorParam using exactly the same names, so renaming a parameter here
        /// requires the same change in the matching method.
        /// </summary>
        public BorrarLiquidacionBD(Motor MotorBD) : base(MotorBD)
        {
            cnBD = Motor.CrearConnection();

            dcDel = Motor.CrearCommand(cnBD);
            dcDelCC = Motor.CrearCommand(cnBD);
            dcDelRe = Motor.CrearCommand(cnBD);
            dcDelLiqBase = Motor.CrearCommand(cnBD);
            dcDelLiqDet = Motor.CrearCommand(cnBD);
            dcDelMensaje = Motor.CrearCommand(cnBD);
            dcDelLiqBaseProceso = Motor.CrearCommand(cnBD);
            dcDelVacacionesDerechoPeriodo = Motor.CrearCommand(cnBD);
            dcDelProceso = Motor.CrearCommand(cnBD);
            dcDelProcesoEmpleado = Motor.CrearCommand(cnBD);
            dcDelReliq = Motor.CrearCommand(cnBD);
            dcDelMensajeProceso = Motor.CrearCommand(cnBD);
            dcDelMensajeProcesoEmpleado = Motor.CrearCommand(cnBD);
            dcDelMensajeProcesoEmpleadoServer = Motor.CrearCommand(cnBD);
            dcDelLiqBaseProcesoProc = Motor.CrearCommand(cnBD);
            dcDelLiqBaseProcesoProcEmpleado = Motor.CrearCommand(cnBD);
            dcDelLiqBaseProcesoProcEmpleadoServer = Motor.CrearCommand(cnBD);            

            // Removes cost-center distribution rows for one payroll and vinculación, across all
            // processes.
            dcDelCC.CommandText = "DELETE FROM DISTRIBUCIONCENTROCOSTO_TCL"
                + " WHERE CodNomina = " + Motor.CrearParam(dcDelCC, "CodNomina")
                + " AND NumVinculacion = " + Motor.CrearParam(dcDelCC, "NumVinculacion");

            // Removes all liquidation result rows of a vinculación in a payroll. EnTablaProyectada
            // rewrites the table name in this text, so its exact spelling "Liquidacion_TCL" is
            // significant.
            dcDel.CommandText = "DELETE FROM Liquidacion_TCL"
                + " WHERE CodNomina = " + Motor.CrearParam(dcDel, "CodNomina")
                + " AND NumVinculacion = " + Motor.CrearParam(dcDel, "NumVinculacion");

            // Whole-vinculación delete from the reliquidation table, used by the two-argument
            // BorrarReLiquidacion.
            dcDelRe.CommandText = " DELETE FROM LIQUIDACIONRELIQUIDACION_TCL"
                + " WHERE CODNOMINA = " + Motor.CrearParam(dcDelRe, "CodNomina")
                + " AND NUMVINCULACION = " + Motor.CrearParam(dcDelRe, "NumVinculacion");

            dcDelMensaje.CommandText = "DELETE FROM LiquidacionMensaje_TCL"
                + " WHERE CodNomina = " + Motor.CrearParam(dcDelMensaje, "CodNomina")
                + " AND NumVinculacion = " + Motor.CrearParam(dcDelMensaje, "NumVinculacion");

            dcDelLiqBaseProceso.CommandText = "DELETE FROM LiquidacionBaseProceso_TCL"
                + " WHERE CodNomina = " + Motor.CrearParam(dcDelLiqBaseProceso, "CodNomina")
                + " AND NumVinculacion = " + Motor.CrearParam(dcDelLiqBaseProceso, "NumVinculacion");

            dcDelLiqBase.CommandText = "DELETE FROM LiquidacionBase_TCL" +
                                        " WHERE  CodNomina = " + Motor.CrearParam(dcDelLiqBase, "CodNomina") +
                                        " AND NumVinculacion = " + Motor.CrearParam(dcDelLiqBase, "NumVinculacion");

            dcDelLiqDet.CommandText = "DELETE FROM LiquidacionDet_TCL"
               + " WHERE CodNomina = " + Motor.CrearParam(dcDelLiqDet, "CodNomina")
               + " AND NumVinculacion = " + Motor.CrearParam(dcDelLiqDet, "NumVinculacion");

            // Keyed on vinculación, state and period only; no payroll code takes part in this
            // delete.
            dcDelVacacionesDerechoPeriodo.CommandText = "DELETE VacacionesDerecho_TCL WHERE VacacionesDerecho_TCL.NumVinculacion = " + Motor.CrearParam(dcDelVacacionesDerechoPeriodo, "NumVinculacion") + " AND VacacionesDerecho_TCL.Estado = " + Motor.CrearParam(dcDelVacacionesDerechoPeriodo, "Estado") + " AND VacacionesDerecho_TCL.Periodo = " + Motor.CrearParam(dcDelVacacionesDerechoPeriodo, "Periodo");

            dcDelProceso.CommandText = "DELETE FROM Liquidacion_TCL"
                  + " WHERE CodNomina = " + Motor.CrearParam(dcDelProceso, "CodNomina")
                  + " AND NumVinculacion = " + Motor.CrearParam(dcDelProceso, "NumVinculacion")
                  + " AND CodProceso = " + Motor.CrearParam(dcDelProceso, "CodProceso");

            // Keyed on CodEmpleado directly in Liquidacion_TCL, so it removes the process's rows
            // for every vinculación of that employee in the payroll.
            dcDelProcesoEmpleado.CommandText = "DELETE FROM Liquidacion_TCL"
                  + " WHERE CodNomina = " + Motor.CrearParam(dcDelProcesoEmpleado, "CodNomina")
                  + " AND CodEmpleado = " + Motor.CrearParam(dcDelProcesoEmpleado, "CodEmpleado")
                  + " AND CodProceso = " + Motor.CrearParam(dcDelProcesoEmpleado, "CodProceso");

            // Narrows dcDelProceso by CODPROCEDENCIA, so only result rows of the given origin
            // within the process are removed.
            dcDelReliq.CommandText = "DELETE FROM Liquidacion_TCL"
                  + " WHERE CodNomina = " + Motor.CrearParam(dcDelReliq, "CodNomina")
                  + " AND NumVinculacion = " + Motor.CrearParam(dcDelReliq, "NumVinculacion")
                  + " AND CodProceso = " + Motor.CrearParam(dcDelReliq, "CodProceso")
                  + " AND CODPROCEDENCIA = " + Motor.CrearParam(dcDelReliq, "CODPROCEDENCIA");

            dcDelMensajeProceso.CommandText = "DELETE FROM LiquidacionMensaje_TCL"
                  + " WHERE CodNomina = " + Motor.CrearParam(dcDelMensajeProceso, "CodNomina")
                  + " AND NumVinculacion = " + Motor.CrearParam(dcDelMensajeProceso, "NumVinculacion")
                  + " AND CodProceso = " + Motor.CrearParam(dcDelMensajeProceso, "CodProceso");

            // Oracle form: messages of the payroll and process whose vinculación belongs to the
            // employee are found through a correlated EXISTS on VINCULACION_TPP.
            dcDelMensajeProcesoEmpleado.CommandText = "DELETE FROM LiquidacionMensaje_TCL " +
                                                        " LM WHERE LM.CodNomina = " + Motor.CrearParam(dcDelMensajeProcesoEmpleado, "CodNomina") +
                                                        " AND LM.CodProceso = " + Motor.CrearParam(dcDelMensajeProcesoEmpleado, "CodProceso") +
                                                        " AND EXISTS (" +
                                                        "   SELECT 1" +
                                                        "    FROM VINCULACION_TPP V" +
                                                        " WHERE V.NUMVINCULACION = LM.NUMVINCULACION" +
                                                        " AND V.CodEmpleado = " + Motor.CrearParam(dcDelMensajeProcesoEmpleado, "CodEmpleado") + ")";

            // Join form with the same filter as dcDelMensajeProcesoEmpleado; the "DELETE LM FROM
            // ... JOIN" shape names the alias to delete from.
            dcDelMensajeProcesoEmpleadoServer.CommandText = " DELETE LM FROM LiquidacionMensaje_TCL LM" +
                                                                " JOIN VINCULACION_TPP V ON V.NUMVINCULACION = LM.NUMVINCULACION" +
                                                                " WHERE LM.CodNomina = " + Motor.CrearParam(dcDelMensajeProcesoEmpleadoServer, "CodNomina") +
                                                                " AND LM.CodProceso = " + Motor.CrearParam(dcDelMensajeProcesoEmpleadoServer, "CodProceso") +
                                                                " AND V.CodEmpleado = " + Motor.CrearParam(dcDelMensajeProcesoEmpleadoServer, "CodEmpleado");

            dcDelLiqBaseProcesoProc.CommandText = "DELETE FROM LiquidacionBaseProceso_TCL"
                  + " WHERE CodNomina = " + Motor.CrearParam(dcDelLiqBaseProcesoProc, "CodNomina")
                  + " AND NumVinculacion = " + Motor.CrearParam(dcDelLiqBaseProcesoProc, "NumVinculacion")
                  + " AND CodProceso = " + Motor.CrearParam(dcDelLiqBaseProcesoProc, "CodProceso");

            // Oracle form for process bases of one employee; the alias LM is reused from the
            // message command, and the EXISTS subquery maps each row's vinculación to the
            // employee.
            dcDelLiqBaseProcesoProcEmpleado.CommandText = "DELETE FROM LiquidacionBaseProceso_TCL " +
                                                        " LM WHERE LM.CodNomina = " + Motor.CrearParam(dcDelLiqBaseProcesoProcEmpleado, "CodNomina") +
                                                        " AND LM.CodProceso = " + Motor.CrearParam(dcDelLiqBaseProcesoProcEmpleado, "CodProceso") +
                                                        " AND EXISTS (" +
                                                        "   SELECT 1" +
                                                        "    FROM VINCULACION_TPP V" +
                                                        " WHERE V.NUMVINCULACION = LM.NUMVINCULACION" +
                                                        " AND V.CodEmpleado = " + Motor.CrearParam(dcDelLiqBaseProcesoProcEmpleado, "CodEmpleado") + ")";

            dcDelLiqBaseProcesoProcEmpleadoServer.CommandText = " DELETE LM FROM LiquidacionBaseProceso_TCL LM" +
                                                                " JOIN VINCULACION_TPP V ON V.NUMVINCULACION = LM.NUMVINCULACION" +
                                                                " WHERE LM.CodNomina = " + Motor.CrearParam(dcDelLiqBaseProcesoProcEmpleadoServer, "CodNomina") +
                                                                " AND LM.CodProceso = " + Motor.CrearParam(dcDelLiqBaseProcesoProcEmpleadoServer, "CodProceso") +
                                                                " AND V.CodEmpleado = " + Motor.CrearParam(dcDelLiqBaseProcesoProcEmpleadoServer, "CodEmpleado");

        }

        /// <summary>
        /// Disposes the shared connection and prepared commands when called from Dispose, and
        /// clears the fields in either case before the base class runs. After this the instance
        /// must not be used again, since the cleared fields are dereferenced by the delete methods.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Libera los recursos administrados
                cnBD.Dispose();
                dcDel.Dispose();
                dcDelCC.Dispose();
                dcDelRe.Dispose();
                dcDelReliq.Dispose();
                dcDelLiqBase.Dispose();
                dcDelLiqDet.Dispose();
                dcDelLiqBaseProceso.Dispose();
                dcDelMensaje.Dispose();
                dcDelVacacionesDerechoPeriodo.Dispose();
            }
            cnBD = null;

            dcDel = null;
            dcDelCC = null;
            dcDelRe = null;
            dcDelReliq = null;
            dcDelLiqBase = null;
            dcDelLiqDet = null;
            dcDelMensaje = null;
            dcDelLiqBaseProceso = null;
            dcDelVacacionesDerechoPeriodo = null;
            base.Dispose(disposing);
        }


        /// <summary>
        /// Loads into dtVinculaciones the distinct vinculaciones with base rows in the payroll,
        /// optionally narrowed by OpcionFiltro and a comma-separated ElementosFiltro. For example,
        /// OpcionFiltro "Cargo" with "'10','20'" appends "AND vc.CodCargo IN (p0, p1)", where p0
        /// and p1 are parameters holding 10 and 20. An unknown option, including null, applies no
        /// extra filter.
        /// </summary>
        public void CargarListaVinculaciones(string CodNomina, string OpcionFiltro, string ElementosFiltro)
        {
            dtVinculaciones = new DataTable();

            string Filtro = "";

            // The command lives only for this query and is disposed on exit, while the loaded rows
            // stay in dtVinculaciones.
            using (IDbCommand dcSel = Motor.CrearCommand(cnBD))
            {
                string ParamNomina = Motor.CrearParam(dcSel, "CodNomina", CodNomina);

                // Every branch puts its list into parameters named from the prefix "Filtro", and
                // only one branch runs, so names never collide on dcSel.
                switch (OpcionFiltro)
                {
                    case "Empleado": Filtro = "AND v.CodEmpleado IN (" + ParametrosLista(dcSel, "Filtro", ElementosFiltro) + ")";
                        break;
                    case "Esquema": Filtro = "AND vd.CodEsquema IN (" + ParametrosLista(dcSel, "Filtro", ElementosFiltro) + ")";
                        break;
                    // L comes from a LEFT JOIN, so under this filter base rows with no matching
                    // liquidation row drop out, because a NULL CodProceso never satisfies IN.
                    case "Detalle": Filtro = "AND L.CodProceso IN (" + ParametrosLista(dcSel, "Filtro", ElementosFiltro) + ")";
                        break;
                    case "CentroCosto": Filtro = "AND vd.CodCentroCosto IN (" + ParametrosLista(dcSel, "Filtro", ElementosFiltro) + ")";
                        break;
                    case "Cargo": Filtro = "AND vc.CodCargo IN (" + ParametrosLista(dcSel, "Filtro", ElementosFiltro) + ")";
                        break;
                    case "Sucursal": Filtro = "AND vd.CodSucursal IN (" + ParametrosLista(dcSel, "Filtro", ElementosFiltro) + ")";
                        break;
                    default:
                        Filtro = "";
                        break;
                }

                // DISTINCT is needed because the LEFT JOINs to liquidation and process-base rows
                // repeat each vinculación once per matching row. The INNER JOINs keep only bases
                // whose vinculación, detail and cargo rows exist.
                dcSel.CommandText = @"SELECT DISTINCT v.NumVinculacion
					 FROM
					 LiquidacionBase_TCL lb
					 LEFT JOIN LIQUIDACION_TCL L ON L.CODNOMINA = LB.CODNOMINA AND L.NUMVINCULACION=LB.NUMVINCULACION AND L.VINCULACIONDET = LB.VINCULACIONDET
                     LEFT JOIN LIQUIDACIONBASEPROCESO_TCL LBP ON LBP.CODNOMINA = LB.CODNOMINA AND LBP.NUMVINCULACION = LB.NUMVINCULACION
					 INNER JOIN Vinculacion_TPP v ON v.NumVinculacion = lb.NumVinculacion
					 INNER JOIN VinculacionDet_TPP vd ON vd.NumVinculacion = lb.NumVinculacion AND vd.VinculacionDet = lb.VinculacionDet
					 INNER JOIN VinculacionCargoEmpresa_VIPP vc ON vc.NumVinculacion = vd.NumVinculacion AND vc.VinculacionDet = vd.VinculacionDet
WHERE
					 lb.CodNomina = " + ParamNomina + " \r\n\t\t\t\t\t " + Filtro;

                Motor.CargarDatos(dtVinculaciones, dcSel, false);
               
            }

          
        }

        /// <summary>
        /// Turns a comma-separated list into one parameter per item and returns their placeholders
        /// joined by ", ", ready to sit inside IN (...). Items are trimmed, and an item wrapped in
        /// single quotes loses them and has doubled quotes collapsed. Example: " 'A' , 'B''C' "
        /// gives parameters Filtro0 = A and Filtro1 = B'C. A null list is treated as empty, so
        /// Split still yields one item and one parameter.
        /// </summary>
        private string ParametrosLista(IDbCommand dc, string Prefijo, string Elementos)
        {
            string[] valores = (Elementos ?? string.Empty).Split(',');
            string[] nombres = new string[valores.Length];
            for (int i = 0; i < valores.Length; i++)
            {
                string valor = valores[i].Trim();
                // The length test keeps a lone "'" from being treated as both opening and closing
                // quote.
                if (valor.Length >= 2 && valor.StartsWith("'") && valor.EndsWith("'"))
                    valor = valor.Substring(1, valor.Length - 2).Replace("''", "'");
                nombres[i] = Motor.CrearParam(dc, Prefijo + i.ToString(), valor);
            }
            return string.Join(", ", nombres);
        }

        /// <summary>
        /// True only when ProcesoLiquidacion_TCL holds a row for the payroll in state 'P'. Any
        /// other scalar, including the "N" given to LeerEscalar as its second argument, yields
        /// false.
        /// </summary>
        public bool EsNominaEnProceso(string CodNomina)
        {
            string escalar;

            using (IDbCommand dc = Motor.CrearCommand(cnBD))
            {
                dc.CommandText = "SELECT 'S' FROM ProcesoLiquidacion_TCL WHERE CodNomina = " + Motor.CrearParam(dc, "CodNomina", CodNomina) + " AND Estado = 'P'";
                escalar = Motor.LeerEscalar(dc, "N").ToString();
            }

            if (escalar == "S")
                return true;
            else
                return false;
        }

        /// <summary>
        /// Maps a process-detail code of a payroll to its CODPROCESO. The scalar is turned into
        /// text and parsed with decimal.Parse under the current culture, so a non-numeric value
        /// raises FormatException instead of returning a number.
        /// </summary>
        public decimal ObtenerCodProceso(string CodNomina, string CodProcesoLiqDet)
        {
            decimal resultado;

            using (IDbCommand dc = Motor.CrearCommand(cnBD))
            {
                dc.CommandText = "SELECT CODPROCESO FROM PROCESOLIQUIDACIONDET_TCL WHERE CODNOMINA = " + Motor.CrearParam(dc, "CODNOMINA", CodNomina) + " AND CODPROCESOLIQUIDACIONDET = " + Motor.CrearParam(dc, "CODPROCESOLIQDET", CodProcesoLiqDet);

                resultado = decimal.Parse(Motor.LeerEscalar(dc, "0").ToString());

            }

            return resultado;
        }

        /// <summary>
        /// Deletes every Liquidacion_TCL row of the vinculación in the payroll, then audits it
        /// under "Borrado Liquidacion". Permiso is called before any parameter is bound, so the
        /// check precedes the execution.
        /// </summary>
        public void BorrarLiquidacion(string CodNomina, decimal NumVinculacion)
        {
            Motor.Seguridad.Permiso("BorrarLiquidacion", "E");
            Motor.ValorParam(dcDel, "CodNomina", CodNomina);
            Motor.ValorParam(dcDel, "NumVinculacion", NumVinculacion);
            Motor.EjecutarNoQuery(dcDel);

            string informacion = string.Format("CodNomina={0}, NumVinculacion={1}", CodNomina, NumVinculacion);
            Motor.Auditoria.Pista(NumVinculacion, "CL", "Borrado Liquidacion", "D", "", informacion);
        }

        /// <summary>
        /// Runs BorrarLiquidacion with dcDel pointed at the projected table. The permission check
        /// and audit entry therefore come from BorrarLiquidacion and carry the same labels as a
        /// normal delete.
        /// </summary>
        public void BorrarLiquidacionProyectada(string CodNomina, decimal NumVinculacion)
        {
            EnTablaProyectada(dcDel, () => BorrarLiquidacion(CodNomina, NumVinculacion));
        }

        /// <summary>
        /// Points dc at LiquidacionProyectada_TCL while borrar runs and back at Liquidacion_TCL
        /// afterwards, also when borrar throws.
        /// </summary>
        private static void EnTablaProyectada(IDbCommand dc, Action borrar)
        {
            // String.Replace is ordinal and case-sensitive, so only the exact text
            // "Liquidacion_TCL" changes. For example, "DELETE FROM Liquidacion_TCL WHERE ..."
            // becomes "DELETE FROM LiquidacionProyectada_TCL WHERE ...".
            dc.CommandText = dc.CommandText.Replace("Liquidacion_TCL", "LiquidacionProyectada_TCL");
            try
            {
                borrar();
            }
            finally
            {
                // Restoring in finally keeps the shared command aimed at the real table for later
                // calls, even when the delete, the permission check or the audit throws.
                dc.CommandText = dc.CommandText.Replace("LiquidacionProyectada_TCL", "Liquidacion_TCL");
            }
        }

        /// <summary>
        /// Deletes all cost-center distribution rows of the vinculación, checked under its own
        /// permission name "BorrarDistribucionCentroCosto".
        /// </summary>
        public void BorrarDistribucionCentroCosto(string CodNomina, decimal NumVinculacion)
        {
            Motor.Seguridad.Permiso("BorrarDistribucionCentroCosto", "E");
            Motor.ValorParam(dcDelCC, "CodNomina", CodNomina);
            Motor.ValorParam(dcDelCC, "NumVinculacion", NumVinculacion);
            Motor.EjecutarNoQuery(dcDelCC);

            string informacion = string.Format("CodNomina={0}, NumVinculacion={1}", CodNomina, NumVinculacion);
            Motor.Auditoria.Pista(NumVinculacion, "CL", "Borrado Distribucion", "D", "", informacion);
        }

        /// <summary>
        /// Deletes only result rows of one process and one origin. The audit text records the
        /// process but not CodProcedencia.
        /// </summary>
        public void BorrarReLiquidacion(string CodNomina, decimal NumVinculacion, decimal CodProceso, decimal CodProcedencia)
        {
            Motor.Seguridad.Permiso("BorrarLiquidacion", "E");
            Motor.ValorParam(dcDelReliq, "CodNomina", CodNomina);
            Motor.ValorParam(dcDelReliq, "NumVinculacion", NumVinculacion);
            Motor.ValorParam(dcDelReliq, "CodProceso", CodProceso);
            Motor.ValorParam(dcDelReliq, "CODPROCEDENCIA", CodProcedencia);
            Motor.EjecutarNoQuery(dcDelReliq);

            string informacion = string.Format("CodNomina={0}, NumVinculacion={1}, CodProceso={2}", CodNomina, NumVinculacion, CodProceso);
            Motor.Auditoria.Pista(NumVinculacion, "CL", "Borrado Liquidacion", "D", "", informacion);
        }

        /// <summary>
        /// Overload with the same name that clears the reliquidation table (dcDelRe), not
        /// Liquidacion_TCL, for the whole vinculación.
        /// </summary>
        public void BorrarReLiquidacion(string CodNomina, decimal NumVinculacion)
        {
            Motor.Seguridad.Permiso("BorrarLiquidacion", "E");
            Motor.ValorParam(dcDelRe, "CodNomina", CodNomina);
            Motor.ValorParam(dcDelRe, "NumVinculacion", NumVinculacion);
            Motor.EjecutarNoQuery(dcDelRe);

            string informacion = string.Format("CodNomina={0}, NumVinculacion={1}", CodNomina, NumVinculacion);
            Motor.Auditoria.Pista(NumVinculacion, "CL", "Borrado ReLiquidacion", "D", "", informacion);
        }

        /// <summary>
        /// Reads one column of the PROCESOLIQUIDACIONDET_TCL row for the payroll and detail code.
        /// Columna is pasted into the SQL as text, and the callers here pass fixed column names. It
        /// returns the text of LeerEscalar's result, with "" passed as its second argument.
        /// </summary>
        private string LeerProcesoLiquidacionDet(string Columna, string CodNomina, string Proceso)
        {
            using (IDbCommand dc = Motor.CrearCommand(cnBD))
            {
                dc.CommandText = "SELECT " + Columna + " FROM PROCESOLIQUIDACIONDET_TCL WHERE CODNOMINA=" + Motor.CrearParam(dc, "CODNOMINA", CodNomina) + " AND CODPROCESOLIQUIDACIONDET=" + Motor.CrearParam(dc, "CODPROCESOLIQDET", Proceso);
                return Motor.LeerEscalar(dc, "").ToString();
            }
        }

        /// <summary>
        /// Resolves the detail code Proceso into its process and optional concept group, then
        /// deletes that process's result rows for the vinculación. When the group is blank, every
        /// concept of the process goes. When it is set, only concepts listed for the group in
        /// CONCEPTOGRUPODET_TCL are deleted.
        /// </summary>
        public void BorrarLiquidacionXProceso(string CodNomina, decimal NumVinculacion, string Proceso)
        {
            string CodProceso = LeerProcesoLiquidacionDet("CODPROCESO", CodNomina, Proceso);
            string codConceptoGrupo = LeerProcesoLiquidacionDet("CODCONCEPTOGRUPO", CodNomina, Proceso);

            using (IDbCommand dcDelete = Motor.CrearCommand(cnBD))
            {
                dcDelete.CommandText = "DELETE FROM LIQUIDACION_TCL WHERE CODNOMINA=" + Motor.CrearParam(dcDelete, "CODNOMINA", CodNomina) + @"
                                        AND NUMVINCULACION=" + Motor.CrearParam(dcDelete, "NUMVINCULACION", NumVinculacion) + @"
                                         AND CODPROCESO=" + Motor.CrearParam(dcDelete, "CODPROCESO", CodProceso)
                                        + (!string.IsNullOrWhiteSpace(codConceptoGrupo) ? " AND CODCONCEPTO IN (SELECT CODCONCEPTO FROM CONCEPTOGRUPODET_TCL WHERE CODCONCEPTOGRUPO=" + Motor.CrearParam(dcDelete, "CODCONCEPTOGRUPO", codConceptoGrupo) + ")" : string.Empty)
                    ;
                Motor.Seguridad.Permiso("BorrarLiquidacion", "E");
                Motor.EjecutarNoQuery(dcDelete);

                string informacion = string.Format("CodNomina={0}, NumVinculacion={1}, , Proceso={2}", CodNomina, NumVinculacion, Proceso);
                Motor.Auditoria.Pista(NumVinculacion, "CL", "Borrado Liquidacion", "D", "", informacion);
            }
        }
        /// <summary>
        /// Same logic as BorrarLiquidacionXProceso, written directly against
        /// LIQUIDACIONPROYECTADA_TCL with its own command, so no shared command needs retargeting.
        /// </summary>
        public void BorrarLiquidacionXProcesoProyectada(string CodNomina, decimal NumVinculacion, string Proceso)
        {
            string CodProceso = LeerProcesoLiquidacionDet("CODPROCESO", CodNomina, Proceso);
            string codConceptoGrupo = LeerProcesoLiquidacionDet("CODCONCEPTOGRUPO", CodNomina, Proceso);

            using (IDbCommand dcDelete = Motor.CrearCommand(cnBD))
            {
                dcDelete.CommandText = "DELETE FROM LIQUIDACIONPROYECTADA_TCL WHERE CODNOMINA=" + Motor.CrearParam(dcDelete, "CODNOMINA", CodNomina) + @"
                                        AND NUMVINCULACION=" + Motor.CrearParam(dcDelete, "NUMVINCULACION", NumVinculacion) + @"
                                         AND CODPROCESO=" + Motor.CrearParam(dcDelete, "CODPROCESO", CodProceso)
                                + (!string.IsNullOrWhiteSpace(codConceptoGrupo) ? " AND CODCONCEPTO IN (SELECT CODCONCEPTO FROM CONCEPTOGRUPODET_TCL WHERE CODCONCEPTOGRUPO=" + Motor.CrearParam(dcDelete, "CODCONCEPTOGRUPO", codConceptoGrupo) + ")" : string.Empty)
                    ;
                Motor.Seguridad.Permiso("BorrarLiquidacion", "E");
                Motor.EjecutarNoQuery(dcDelete);

                string informacion = string.Format("CodNomina={0}, NumVinculacion={1}, , Proceso={2}", CodNomina, NumVinculacion, Proceso);
                Motor.Auditoria.Pista(NumVinculacion, "CL", "Borrado Liquidacion", "D", "", informacion);
            }
        }

        /// <summary>
        /// Removes all message rows of the vinculación in the payroll, regardless of process.
        /// </summary>
        public void BorrarLiquidacionMensaje(string CodNomina, decimal NumVinculacion)
        {
            Motor.Seguridad.Permiso("BorrarLiquidacion", "E");
            Motor.ValorParam(dcDelMensaje, "CodNomina", CodNomina);
            Motor.ValorParam(dcDelMensaje, "NumVinculacion", NumVinculacion);
            Motor.EjecutarNoQuery(dcDelMensaje);

            string informacion = string.Format("CodNomina={0}, NumVinculacion={1}", CodNomina, NumVinculacion);
            Motor.Auditoria.Pista(NumVinculacion, "CL", "BorradoLiquidacionMensaje", "D", "", informacion);
        }

        /// <summary>
        /// Message delete limited to one process, using a command built for this call only.
        /// </summary>
        public void BorrarLiquidacionMensajeXProceso(string CodNomina, decimal NumVinculacion, decimal Proceso)
        {
            using (IDbCommand dcDelGeneracion = Motor.CrearCommand(cnBD))
            {
                dcDelGeneracion.CommandText = "DELETE FROM LIQUIDACIONMENSAJE_TCL WHERE CODNOMINA=" + Motor.CrearParam(dcDelGeneracion, "CODNOMINA", CodNomina) + @"
                                        AND NUMVINCULACION=" + Motor.CrearParam(dcDelGeneracion, "NUMVINCULACION", NumVinculacion) + @"
                                        AND CODPROCESO = " + Motor.CrearParam(dcDelGeneracion, "PROCESO", Proceso);
                Motor.Seguridad.Permiso("BorrarLiquidacion", "E");
                Motor.EjecutarNoQuery(dcDelGeneracion);

                string informacion = string.Format("CodNomina={0}, NumVinculacion={1}, Proceso={2}", CodNomina, NumVinculacion, Proceso);
                Motor.Auditoria.Pista(NumVinculacion, "CL", "BorradoLiquidacionMensaje", "D", "", informacion);
            }
        }

        /// <summary>
        /// Cost-center distribution delete limited to one process. It uses the permission name
        /// "BorradoDistribucionCentroCosto", which differs from the whole-vinculación variant.
        /// </summary>
        public void BorrarDistribucionCentroCostoXProceso(string CodNomina, decimal NumVinculacion, decimal Proceso)
        {
            using (IDbCommand dcDelGeneracion = Motor.CrearCommand(cnBD))
            {
                dcDelGeneracion.CommandText = "DELETE FROM DISTRIBUCIONCENTROCOSTO_TCL WHERE CODNOMINA=" + Motor.CrearParam(dcDelGeneracion, "CODNOMINA", CodNomina) + @"
                                        AND NUMVINCULACION=" + Motor.CrearParam(dcDelGeneracion, "NUMVINCULACION", NumVinculacion) + @"
                                        AND CODPROCESO = " + Motor.CrearParam(dcDelGeneracion, "PROCESO", Proceso);
                Motor.Seguridad.Permiso("BorradoDistribucionCentroCosto", "E");
                Motor.EjecutarNoQuery(dcDelGeneracion);

                string informacion = string.Format("CodNomina={0}, NumVinculacion={1}, Proceso={2}", CodNomina, NumVinculacion, Proceso);
                Motor.Auditoria.Pista(NumVinculacion, "CL", "BorradoDistribucionCentroCosto", "D", "", informacion);
            }
        }

        /// <summary>
        /// Removes all LiquidacionBase_TCL rows of the vinculación in the payroll.
        /// </summary>
        public void BorrarLiquidacionBase(string CodNomina, decimal NumVinculacion)
        {
            Motor.Seguridad.Permiso("BorrarLiquidacion", "E");
            Motor.ValorParam(dcDelLiqBase, "CodNomina", CodNomina);
            Motor.ValorParam(dcDelLiqBase, "NumVinculacion", NumVinculacion);
            Motor.EjecutarNoQuery(dcDelLiqBase);

            string informacion = string.Format("CodNomina={0}, NumVinculacion={1}", CodNomina, NumVinculacion);
            Motor.Auditoria.Pista(NumVinculacion, "CL", "BorradoLiquidacionBase", "D", "", informacion);
        }

        /// <summary>
        /// Removes all LiquidacionDet_TCL rows of the vinculación in the payroll; the audit label
        /// is "BorradoLiquidacionDet".
        /// </summary>
        public void BorrarLiquidacionDetalle(string CodNomina, decimal NumVinculacion)
        {
            Motor.Seguridad.Permiso("BorrarLiquidacion", "E");
            Motor.ValorParam(dcDelLiqDet, "CodNomina", CodNomina);
            Motor.ValorParam(dcDelLiqDet, "NumVinculacion", NumVinculacion);
            Motor.EjecutarNoQuery(dcDelLiqDet);

            string informacion = string.Format("CodNomina={0}, NumVinculacion={1}", CodNomina, NumVinculacion);
            Motor.Auditoria.Pista(NumVinculacion, "CL", "BorradoLiquidacionDet", "D", "", informacion);

        }

        /// <summary>
        /// Deletes the vinculación's base rows only when no process other than Proceso still has
        /// process-base or liquidation rows. Example: with rows for process 5 alone and Proceso =
        /// 5, the bases go, but any row for process 7 keeps them. For SqlClient the text is "DELETE
        /// LB FROM LIQUIDACIONBASE_TCL AS LB ..."; for other providers it is "DELETE FROM
        /// LIQUIDACIONBASE_TCL LB ...".
        /// </summary>
        public void BorrarLiquidacionBaseXProceso(string CodNomina, decimal NumVinculacion, decimal Proceso)
        {
            using (IDbCommand dcDelGeneracion = Motor.CrearCommand(cnBD))
            {
                dcDelGeneracion.CommandText = "DELETE " + (Motor.Certificado.ProveedorBD.Equals(EnumProveedorBD.SqlClient) ? "LB" : string.Empty) + " FROM LIQUIDACIONBASE_TCL " + (Motor.Certificado.ProveedorBD.Equals(EnumProveedorBD.SqlClient) ? "AS" : string.Empty) + " LB WHERE LB.CODNOMINA=" + Motor.CrearParam(dcDelGeneracion, "CODNOMINA", CodNomina) + @"
                                        AND LB.NUMVINCULACION=" + Motor.CrearParam(dcDelGeneracion, "NUMVINCULACION", NumVinculacion) + @"
                                        AND NOT EXISTS (SELECT 1 FROM LIQUIDACIONBASEPROCESO_TCL LBP WHERE LBP.CODNOMINA=LB.CODNOMINA AND LBP.NUMVINCULACION=LB.NUMVINCULACION AND LBP.CODPROCESO !=" + Motor.CrearParam(dcDelGeneracion, "PROCESO", Proceso) + @")
                                        AND NOT EXISTS (SELECT 1 FROM LIQUIDACION_TCL L WHERE L.CODNOMINA=LB.CODNOMINA AND L.NUMVINCULACION=LB.NUMVINCULACION AND L.CODPROCESO != " + Motor.NombreParam("PROCESO") + ")";
                Motor.Seguridad.Permiso("BorrarLiquidacion", "E");
                Motor.EjecutarNoQuery(dcDelGeneracion);

                string informacion = string.Format("CodNomina={0}, NumVinculacion={1}, Proceso={2}", CodNomina, NumVinculacion, Proceso);
                Motor.Auditoria.Pista(NumVinculacion, "CL", "BorradoLiquidacionBase", "D", "", informacion);
            }
        }

        /// <summary>
        /// Removes every process-base row of the vinculación in the payroll, whatever the process.
        /// </summary>
        public void BorrarLiquidacionBaseProceso(string CodNomina, decimal NumVinculacion)
        {
            Motor.Seguridad.Permiso("BorrarLiquidacion", "E");
            Motor.ValorParam(dcDelLiqBaseProceso, "CodNomina", CodNomina);
            Motor.ValorParam(dcDelLiqBaseProceso, "NumVinculacion", NumVinculacion);
            Motor.EjecutarNoQuery(dcDelLiqBaseProceso);

            string informacion = string.Format("CodNomina={0}, NumVinculacion={1}", CodNomina, NumVinculacion);
            Motor.Auditoria.Pista(NumVinculacion, "CL", "BorradoLiquidacionBaseProceso", "D", "", informacion);
        }

        /// <summary>
        /// Removes process-base rows of the vinculación for a single process, using a command built
        /// for this call.
        /// </summary>
        public void BorrarLiquidacionBaseProcesoXProceso(string CodNomina, decimal NumVinculacion, decimal Proceso)
        {
            using (IDbCommand dcDelGeneracion = Motor.CrearCommand(cnBD))
            {
                dcDelGeneracion.CommandText = "DELETE FROM LIQUIDACIONBASEPROCESO_TCL WHERE CODNOMINA=" + Motor.CrearParam(dcDelGeneracion, "CODNOMINA", CodNomina) + @"
                                        AND NUMVINCULACION=" + Motor.CrearParam(dcDelGeneracion, "NUMVINCULACION", NumVinculacion) + @"
                                        AND CODPROCESO = " + Motor.CrearParam(dcDelGeneracion, "PROCESO", Proceso);
                Motor.Seguridad.Permiso("BorrarLiquidacion", "E");
                Motor.ValorParam(dcDelGeneracion, "CodNomina", CodNomina);
                Motor.EjecutarNoQuery(dcDelGeneracion);

                string informacion = string.Format("CodNomina={0}, NumVinculacion={1}, Proceso={2}", CodNomina, NumVinculacion, Proceso);
                Motor.Auditoria.Pista(NumVinculacion, "CL", "BorradoLiquidacionBaseProceso", "D", "", informacion);
            }
        }

        /// <summary>
        /// Overload that deletes liquidation results of one process only, through the prepared
        /// dcDelProceso.
        /// </summary>
        public void BorrarLiquidacion(string CodNomina, decimal NumVinculacion, decimal CodProceso)
        {
            Motor.Seguridad.Permiso("BorrarLiquidacion", "E");
            Motor.ValorParam(dcDelProceso, "CodNomina", CodNomina);
            Motor.ValorParam(dcDelProceso, "NumVinculacion", NumVinculacion);
            Motor.ValorParam(dcDelProceso, "CodProceso", CodProceso);
            Motor.EjecutarNoQuery(dcDelProceso);

            string informacion = string.Format("CodNomina={0}, NumVinculacion={1}, CodProceso={2}", CodNomina, NumVinculacion, CodProceso);
            Motor.Auditoria.Pista(NumVinculacion, "CL", "Borrado Liquidacion", "D", "", informacion);
        }

        /// <summary>
        /// Projected form of the per-process delete. It retargets dcDelProceso for the duration of
        /// the call and restores it afterwards.
        /// </summary>
        public void BorrarLiquidacionProyectada(string CodNomina, decimal NumVinculacion, decimal CodProceso)
        {
            EnTablaProyectada(dcDelProceso, () => BorrarLiquidacion(CodNomina, NumVinculacion, CodProceso));
        }

        /// <summary>
        /// Deletes one process's result rows for an employee across all of that employee's
        /// vinculaciones. The audit entry is keyed by CodEmpleado instead of a vinculación number.
        /// </summary>
        public void BorrarLiquidacionEmpleado(string CodNomina, decimal CodEmpleado, decimal CodProceso)
        {
            Motor.Seguridad.Permiso("BorrarLiquidacion", "E");
            Motor.ValorParam(dcDelProcesoEmpleado, "CodNomina", CodNomina);
            Motor.ValorParam(dcDelProcesoEmpleado, "CodEmpleado", CodEmpleado);
            Motor.ValorParam(dcDelProcesoEmpleado, "CodProceso", CodProceso);
            Motor.EjecutarNoQuery(dcDelProcesoEmpleado);            
            
            string informacion = string.Format("CodNomina={0}, CodEmpleado={1}, CodProceso={2}", CodNomina, CodEmpleado, CodProceso);
            Motor.Auditoria.Pista(CodEmpleado, "CL", "Borrado Liquidacion Empleado", "D", "", informacion);
        }

        /// <summary>
        /// Projected per-employee delete that retargets dcDelProcesoEmpleado while
        /// BorrarLiquidacionEmpleado runs.
        /// </summary>
        public void BorrarLiquidacionProyectadaEmpleado(string CodNomina, decimal CodEmpleado, decimal CodProceso)
        {
            EnTablaProyectada(dcDelProcesoEmpleado, () => BorrarLiquidacionEmpleado(CodNomina, CodEmpleado, CodProceso));
        }

        /// <summary>
        /// Message delete for one process, through the prepared dcDelMensajeProceso instead of a
        /// per-call command.
        /// </summary>
        public void BorrarLiquidacionMensaje(string CodNomina, decimal NumVinculacion, decimal CodProceso)
        {
            Motor.Seguridad.Permiso("BorrarLiquidacion", "E");
            Motor.ValorParam(dcDelMensajeProceso, "CodNomina", CodNomina);
            Motor.ValorParam(dcDelMensajeProceso, "NumVinculacion", NumVinculacion);
            Motor.ValorParam(dcDelMensajeProceso, "CodProceso", CodProceso);
            Motor.EjecutarNoQuery(dcDelMensajeProceso);

            string informacion = string.Format("CodNomina={0}, NumVinculacion={1}, CodProceso={2}", CodNomina, NumVinculacion, CodProceso);
            Motor.Auditoria.Pista(NumVinculacion, "CL", "BorradoLiquidacionMensaje", "D", "", informacion);
        }

        /// <summary>
        /// Deletes one process's messages for every vinculación of an employee. OracleClient gets
        /// the EXISTS form of the SQL, and any other provider gets the JOIN form. The permission
        /// call and parameter binding are identical in both branches.
        /// </summary>
        public void BorrarLiquidacionMensajeEmpleado(string CodNomina, decimal CodEmpleado, decimal CodProceso)
        {
            if (Motor.Certificado.ProveedorBD == EnumProveedorBD.OracleClient)
            {
                Motor.Seguridad.Permiso("BorrarLiquidacion", "E");
                Motor.ValorParam(dcDelMensajeProcesoEmpleado, "CodNomina", CodNomina);
                Motor.ValorParam(dcDelMensajeProcesoEmpleado, "CodEmpleado", CodEmpleado);
                Motor.ValorParam(dcDelMensajeProcesoEmpleado, "CodProceso", CodProceso);
                Motor.EjecutarNoQuery(dcDelMensajeProcesoEmpleado);
            }
            else
            {
                Motor.Seguridad.Permiso("BorrarLiquidacion", "E");
                Motor.ValorParam(dcDelMensajeProcesoEmpleadoServer, "CodNomina", CodNomina);
                Motor.ValorParam(dcDelMensajeProcesoEmpleadoServer, "CodEmpleado", CodEmpleado);
                Motor.ValorParam(dcDelMensajeProcesoEmpleadoServer, "CodProceso", CodProceso);
                Motor.EjecutarNoQuery(dcDelMensajeProcesoEmpleadoServer);
            }

            string informacion = string.Format("CodNomina={0}, CodEmpleado={1}, CodProceso={2}", CodNomina, CodEmpleado, CodProceso);
            Motor.Auditoria.Pista(CodEmpleado, "CL", "BorradoLiquidacionMensajeEmpleado", "D", "", informacion);
        }

        /// <summary>
        /// Process-base delete for one process, through the prepared dcDelLiqBaseProcesoProc.
        /// </summary>
        public void BorrarLiquidacionBaseProceso(string CodNomina, decimal NumVinculacion, decimal CodProceso)
        {
            Motor.Seguridad.Permiso("BorrarLiquidacion", "E");
            Motor.ValorParam(dcDelLiqBaseProcesoProc, "CodNomina", CodNomina);
            Motor.ValorParam(dcDelLiqBaseProcesoProc, "NumVinculacion", NumVinculacion);
            Motor.ValorParam(dcDelLiqBaseProcesoProc, "CodProceso", CodProceso);
            Motor.EjecutarNoQuery(dcDelLiqBaseProcesoProc);

            string informacion = string.Format("CodNomina={0}, NumVinculacion={1}, CodProceso={2}", CodNomina, NumVinculacion, CodProceso);
            Motor.Auditoria.Pista(NumVinculacion, "CL", "BorradoLiquidacionBaseProceso", "D", "", informacion);
        }

        /// <summary>
        /// Deletes one process's process-base rows for every vinculación of the employee. The
        /// provider selects the EXISTS or JOIN SQL, just as BorrarLiquidacionMensajeEmpleado does.
        /// </summary>
        public void BorrarLiquidacionBaseProcesoEmpleado(string CodNomina, decimal CodEmpleado, decimal CodProceso)
        {
            if (Motor.Certificado.ProveedorBD == EnumProveedorBD.OracleClient)
            {
                Motor.Seguridad.Permiso("BorrarLiquidacion", "E");
                Motor.ValorParam(dcDelLiqBaseProcesoProcEmpleado, "CodNomina", CodNomina);
                Motor.ValorParam(dcDelLiqBaseProcesoProcEmpleado, "CodEmpleado", CodEmpleado);
                Motor.ValorParam(dcDelLiqBaseProcesoProcEmpleado, "CodProceso", CodProceso);
                Motor.EjecutarNoQuery(dcDelLiqBaseProcesoProcEmpleado);
            }
            else
            {
                Motor.Seguridad.Permiso("BorrarLiquidacion", "E");
                Motor.ValorParam(dcDelLiqBaseProcesoProcEmpleadoServer, "CodNomina", CodNomina);
                Motor.ValorParam(dcDelLiqBaseProcesoProcEmpleadoServer, "CodEmpleado", CodEmpleado);
                Motor.ValorParam(dcDelLiqBaseProcesoProcEmpleadoServer, "CodProceso", CodProceso);
                Motor.EjecutarNoQuery(dcDelLiqBaseProcesoProcEmpleadoServer);
            }

            string informacion = string.Format("CodNomina={0}, CodEmpleado={1}, CodProceso={2}", CodNomina, CodEmpleado, CodProceso);
            Motor.Auditoria.Pista(CodEmpleado, "CL", "BorradoLiquidacionBaseProceso", "D", "", informacion);
        }
        /// <summary>
        /// Deletes vacation entitlement rows matching vinculación, state and period, then audits
        /// them. Unlike the other deletes here, no Permiso check is made.
        /// </summary>
        public void EliminarVacacionesDerechoPeriodo(decimal NumVinculacion, string Estado, decimal Periodo)
        {
            Motor.ValorParam(dcDelVacacionesDerechoPeriodo, "NumVinculacion", NumVinculacion);
            Motor.ValorParam(dcDelVacacionesDerechoPeriodo, "Estado", Estado);
            Motor.ValorParam(dcDelVacacionesDerechoPeriodo, "Periodo", Periodo);

            Motor.EjecutarNoQuery(dcDelVacacionesDerechoPeriodo);

            string parameter = "NumVinculacion = " + NumVinculacion.ToString() + " Estado " + Estado + " Periodo " + Periodo.ToString();
            Motor.Auditoria.Pista(NumVinculacion, "CL", "VacacionesDerechoPeriodo", "D", "", parameter);
        }

        /// <summary>
        /// True only when the payroll has a ProcesoLiquidacion_TCL row in state 'E'. Any other
        /// scalar, including the "N" passed to LeerEscalar, yields false, just as in
        /// EsNominaEnProceso.
        /// </summary>
        public bool EsNominaEnSimulacion(string CodNomina)
        {
            string escalar;

            using (IDbCommand dc = Motor.CrearCommand(cnBD))
            {
                dc.CommandText = "SELECT 'S' FROM ProcesoLiquidacion_TCL WHERE CodNomina = " + Motor.CrearParam(dc, "CodNomina", CodNomina) + " AND Estado = 'E'";
                escalar = Motor.LeerEscalar(dc, "N").ToString();
            }

            if (escalar == "S")
                return true;
            else
                return false;
        }
    }
}
