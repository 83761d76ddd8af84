/*
 * Reads and writes contract rows in ContratoG_TBS, their attached file records in
 * CONTRATOARCG_TBS, and totals drawn from several related tables, all through the Motor engine
 * inherited from BaseBD. The constructor opens one connection and builds the fixed insert, update,
 * delete and select statements once, and each call then only sets parameter values. Other queries
 * rebuild their command text on every call after clearing the old parameters. Each write or select
 * first calls Motor.Seguridad.Permiso and, once the statement has run, records a trail entry with
 * Motor.Auditoria.Pista. Loaded rows are kept in two DataSets and read back through the DataSource
 * properties after the matching load method has run.
 */
using System;
using System.Data;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;

namespace EvbeLio.BS.BD {
    public class ContratoBD : BaseBD {
        /// <summary>
        /// Holds the ContratoG_TBS table that Seleccionar fills and DataSource returns.
        /// </summary>
        private ContratoDs dsContrato;
        private IDbCommand dcIns;
        private IDbCommand dcUpd;
        private IDbCommand dcDel;
        private IDbCommand dcSel;
        /// <summary>
        /// This command has no fixed text: ObtenerAcumuladoContrato clears its parameters and
        /// rewrites it before each of its three queries.
        /// </summary>
        private IDbCommand dcSelPresupuesto;
        /// <summary>
        /// Shared by ExisteNumeroContrato, ExisteNumeroContratoU and ObtenerValorEjecutado, each of
        /// which clears its parameters and sets new text before running it.
        /// </summary>
        private IDbCommand dcSelDatos;
        /// <summary>
        /// Every command in this class is created on this single connection, including the one
        /// CargarGrid hands back to its caller.
        /// </summary>
        private IDbConnection cnBD;
        /// <summary>
        /// Built from dcSel, so Seleccionar loads through this adapter whatever dcSel's parameters
        /// are set to at that moment.
        /// </summary>
        private IDbDataAdapter daDatos;
        private IDbDataAdapter daArchivos;
        private IDbCommand dcUpdContrato;
        private IDbCommand dcUpdNomEntidad; 
        private IDbCommand dcInsArchivo;
        private IDbCommand dcDelArchivo;
        private IDbCommand dcSelArchivo;
        /// <summary>
        /// Receives the CONTRATOARCG_TBS rows from CargarArchivo, and it is also where
        /// DataSourceFiltro looks for a table named Filtro.
        /// </summary>
        private ContratoFltDs dsFiltro;

        /// <summary>
        /// Creates the connection and every command in advance so that the public methods only bind
        /// values and execute.
        /// </summary>
        public ContratoBD(Motor MotorBD):base(MotorBD) {
            dsContrato = new ContratoDs();

            cnBD = Motor.CrearConnection();

            dcIns = Motor.CrearCommand(cnBD);
            dcUpd = Motor.CrearCommand(cnBD);
            dcDel = Motor.CrearCommand(cnBD);
            dcSel = Motor.CrearCommand(cnBD);
            dcSelPresupuesto = Motor.CrearCommand(cnBD);
            dcSelDatos = Motor.CrearCommand(cnBD);
            dcUpdContrato = Motor.CrearCommand(cnBD);
            dcUpdNomEntidad = Motor.CrearCommand(cnBD);   
            dcInsArchivo = Motor.CrearCommand(cnBD);
            dcDelArchivo = Motor.CrearCommand(cnBD);
            dcSelArchivo = Motor.CrearCommand(cnBD);

            // Each adapter is tied to its select command here, so later changes to dcSel or
            // dcSelArchivo change what the adapter loads.
            daDatos=Motor.CrearDataAdapter(dcSel);
            daArchivos = Motor.CrearDataAdapter(dcSelArchivo);

            dsFiltro = new ContratoFltDs();

            // Motor.CrearParam adds a named parameter to the command and returns the placeholder
            // text spliced into the SQL, so the column list and the placeholder list must stay in
            // the same order.
            dcIns.CommandText="Insert into ContratoG_TBS(CodContrato,CodTercero,Tercero,TipoNovedad,EstadoContractual, NumeroContrato,FechaInicial,FechaFinal,ValorContrato,ValorEjecutado,Saldo,ContratoInicial,CodNivel) values(" + 
                Motor.CrearParam(dcIns,"CodContrato")+ "," +
                                                Motor.CrearParam(dcIns,"CodTercero")+ "," +
                                                Motor.CrearParam(dcIns,"Tercero")+ "," +
                                                Motor.CrearParam(dcIns,"TipoNovedad")+ "," +
                                                Motor.CrearParam(dcIns,"EstadoContractual")+ "," +
                                                Motor.CrearParam(dcIns,"NumeroContrato")+ "," +
                                                Motor.CrearParam(dcIns,"FechaInicial")+ "," +
                                                Motor.CrearParam(dcIns,"FechaFinal")+ "," +
                                                Motor.CrearParam(dcIns,"ValorContrato")+ "," +
                                                Motor.CrearParam(dcIns,"ValorEjecutado")+ "," +
                                                Motor.CrearParam(dcIns,"Saldo")+ "," +
                                                Motor.CrearParam(dcIns,"ContratoInicial")+ "," +
                                                Motor.CrearParam(dcIns,"CodNivel") +
                                                ")";

            // CodContrato and CodNivel appear only in the WHERE clause, so this statement cannot
            // change a row's key or its level.
            dcUpd.CommandText="Update ContratoG_TBS set " +
                                                " CodTercero=" + Motor.CrearParam(dcUpd,"CodTercero")+ "," +
                                                " Tercero=" + Motor.CrearParam(dcUpd,"Tercero")+ "," +
                                                " TipoNovedad=" + Motor.CrearParam(dcUpd,"TipoNovedad")+ "," +
                                                " EstadoContractual=" + Motor.CrearParam(dcUpd,"EstadoContractual")+ "," +
                                                " NumeroContrato=" + Motor.CrearParam(dcUpd,"NumeroContrato")+ "," +
                                                " FechaInicial=" + Motor.CrearParam(dcUpd,"FechaInicial")+ "," +
                                                " FechaFinal=" + Motor.CrearParam(dcUpd,"FechaFinal")+ "," +
                                                " ValorContrato=" + Motor.CrearParam(dcUpd,"ValorContrato")+ "," +
                                                " ValorEjecutado=" + Motor.CrearParam(dcUpd,"ValorEjecutado")+ "," +
                                                " Saldo=" + Motor.CrearParam(dcUpd,"Saldo")+ "," +
                                                " ContratoInicial=" + Motor.CrearParam(dcUpd,"ContratoInicial")
                                                + " where " +
                                                " CodContrato=" + Motor.CrearParam(dcUpd,"CodContrato")
                                                + " and CodNivel=" + Motor.CrearParam(dcUpd,"CodNivel");

            // Deletes only the row that matches both the contract code and the level.
            dcDel.CommandText="Delete from ContratoG_TBS " + 
                                                " where " +
                                                " CodContrato=" + Motor.CrearParam(dcDel,"CodContrato")
                                                + " and CodNivel=" + Motor.CrearParam(dcDel,"CodNivel");

            // Used only through daDatos, with the key values set by Seleccionar.
            dcSel.CommandText="Select " + 
                                                "CodContrato,CodTercero,Tercero,TipoNovedad,EstadoContractual, NumeroContrato,FechaInicial,FechaFinal,ValorContrato,ValorEjecutado,Saldo,ContratoInicial, " + 
                                                " CodNivel " +
                                                " from ContratoG_TBS " + 
                                                " where " +
                                                " CodContrato=" + Motor.CrearParam(dcSel,"CodContrato")
                                                + " and CodNivel=" + Motor.CrearParam(dcSel,"CodNivel");

            // Changes just ValorEjecutado on the keyed row, and UpdateValorEjecutado is the method
            // that sets its values.
            dcUpdContrato.CommandText = "UPDATE ContratoG_TBS SET "
                + " ValorEjecutado = " + Motor.CrearParam(dcUpdContrato, "ValorEjecutado")
                + " WHERE " +
                " CodContrato = " + Motor.CrearParam(dcUpdContrato, "CodContrato")
                + " and CodNivel=" + Motor.CrearParam(dcUpdContrato,"CodNivel");

            // Keyed on the third-party code and level rather than the contract, so every contract
            // of that third party at that level gets the new name.
            dcUpdNomEntidad.CommandText = "UPDATE ContratoG_TBS SET "
               + " Tercero = " + Motor.CrearParam(dcUpdNomEntidad, "Tercero")
               + " WHERE " +
               " CodTercero = " + Motor.CrearParam(dcUpdNomEntidad, "CodTercero")
               + " and CodNivel=" + Motor.CrearParam(dcUpdNomEntidad,"CodNivel");

        }

        /// <summary>
        /// Commands and the dataset are disposed only when disposing is true, while the fields are
        /// set to null in either case before the base class runs its own cleanup.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing) {
                cnBD.Dispose();
                dsContrato.Dispose();
                dcIns.Dispose();
                dcUpd.Dispose();
                dcDel.Dispose();
                dcSel.Dispose();
                dcSelPresupuesto.Dispose();
                dcUpdContrato.Dispose();
                dcInsArchivo.Dispose();
                dcDelArchivo.Dispose();
                dcSelArchivo.Dispose();
            }
            cnBD = null;
            dsContrato = null;
            dcIns = null;
            dcUpd = null;
            dcDel = null;
            dcSel = null;
            dcSelPresupuesto = null;
            dcUpdContrato = null;
            dcInsArchivo = null;
            dcDelArchivo = null;
            dcSelArchivo = null;

            base.Dispose(disposing);
        }

        /// <summary>
        /// The sInfo text is built before the permission check and calls ToString on every
        /// argument, so a null string or object argument throws NullReferenceException before
        /// anything is sent to the database.
        /// </summary>
        public void Insertar(decimal CodContrato,string CodTercero,string Tercero,string TipoNovedad,string EstadoContractual, 
                                    string NumeroContrato,
                                    Object FechaInicial,object FechaFinal,Object ValorContrato,Object ValorEjecutado,Object Saldo,Object ContratoInicial,Object CodNivel) {
            string sInfo=" CodContrato=" + CodContrato.ToString() + " CodTercero=" + CodTercero.ToString() + " Tercero=" + Tercero.ToString() + " TipoNovedad=" + TipoNovedad.ToString() + " EstadoContractual=" + EstadoContractual.ToString() + " NumeroContrato=" + NumeroContrato.ToString() + " FechaInicial=" + FechaInicial.ToString() + " FechaFinal=" + FechaFinal.ToString() + " ValorContrato=" + ValorContrato.ToString() + " ValorEjecutado=" + ValorEjecutado.ToString() + " Saldo=" + Saldo.ToString() + " ContratoInicial=" + ContratoInicial.ToString() + " CodNivel=" + CodNivel.ToString();
            // The permission check comes first, and the trail entry below is written only if
            // EjecutarNoQuery returns without throwing, so a failed insert leaves no audit record.
            Motor.Seguridad.Permiso("Contrato", "I");
            // ValorParam overwrites the values left from the previous call, and this is what lets
            // the one prebuilt dcIns be reused for every insert.
            Motor.ValorParam(dcIns,"CodContrato",CodContrato);
            Motor.ValorParam(dcIns,"CodTercero",CodTercero);
            Motor.ValorParam(dcIns,"Tercero",Tercero);
            Motor.ValorParam(dcIns,"TipoNovedad",TipoNovedad);
            Motor.ValorParam(dcIns,"EstadoContractual",EstadoContractual);
            Motor.ValorParam(dcIns,"NumeroContrato",NumeroContrato);
            Motor.ValorParam(dcIns,"FechaInicial",FechaInicial);
            Motor.ValorParam(dcIns,"FechaFinal",FechaFinal);
            Motor.ValorParam(dcIns,"ValorContrato",ValorContrato);
            Motor.ValorParam(dcIns,"ValorEjecutado",ValorEjecutado);
            Motor.ValorParam(dcIns,"Saldo",Saldo);
            Motor.ValorParam(dcIns,"ContratoInicial",ContratoInicial);
            Motor.ValorParam(dcIns, "CodNivel", CodNivel);
            Motor.EjecutarNoQuery(dcIns);
            Motor.Auditoria.Pista("BS","Contrato","I",sInfo);
        }

        /// <summary>
        /// Mirrors Insertar but runs dcUpd, which keys on CodContrato and CodNivel, so both must
        /// match an existing row or nothing is changed.
        /// </summary>
        public void Actualizar(decimal CodContrato,string CodTercero,string Tercero,string TipoNovedad,string EstadoContractual, 
                                    string NumeroContrato,
                                    Object FechaInicial,object FechaFinal,Object ValorContrato,Object ValorEjecutado,Object Saldo,Object ContratoInicial,Object CodNivel) {
            string sInfo=" CodContrato=" + CodContrato.ToString() + " CodTercero=" + CodTercero.ToString() + " Tercero=" + Tercero.ToString() + " TipoNovedad=" + TipoNovedad.ToString() + " EstadoContractual=" + EstadoContractual.ToString() + " NumeroContrato=" + NumeroContrato.ToString() + " FechaInicial=" + FechaInicial.ToString() + " FechaFinal=" + FechaFinal.ToString() + " ValorContrato=" + ValorContrato.ToString() + " ValorEjecutado=" + ValorEjecutado.ToString() + " Saldo=" + Saldo.ToString() + " ContratoInicial=" + ContratoInicial.ToString() + " CodNivel=" + CodNivel.ToString();
            Motor.Seguridad.Permiso("Contrato","U");
            Motor.ValorParam(dcUpd,"CodContrato",CodContrato);
            Motor.ValorParam(dcUpd,"CodTercero",CodTercero);
            Motor.ValorParam(dcUpd,"Tercero",Tercero);
            Motor.ValorParam(dcUpd,"TipoNovedad",TipoNovedad);
            Motor.ValorParam(dcUpd,"EstadoContractual",EstadoContractual);
            Motor.ValorParam(dcUpd,"NumeroContrato",NumeroContrato);
            Motor.ValorParam(dcUpd,"FechaInicial",FechaInicial);
            Motor.ValorParam(dcUpd,"FechaFinal",FechaFinal);
            Motor.ValorParam(dcUpd,"ValorContrato",ValorContrato);
            Motor.ValorParam(dcUpd,"ValorEjecutado",ValorEjecutado);
            Motor.ValorParam(dcUpd,"Saldo",Saldo);
            Motor.ValorParam(dcUpd,"ContratoInicial",ContratoInicial);
            Motor.ValorParam(dcUpd, "CodNivel", CodNivel);
            Motor.EjecutarNoQuery(dcUpd);
            Motor.Auditoria.Pista("BS","Contrato","U",sInfo);
        }

        /// <summary>
        /// Loads the matching row into dsContrato's ContratoG_TBS table, which callers then read
        /// through DataSource, and the audit text records only the contract code.
        /// </summary>
        public void Seleccionar(decimal CodContrato, decimal CodNivel) {
            string sInfo = " CodContrato=" + CodContrato.ToString();
            Motor.Seguridad.Permiso("Contrato", "S");
            // The contract code is bound here as its string form, while Borrar binds the decimal
            // directly.
            Motor.ValorParam(dcSel, "CodContrato", CodContrato.ToString());
            Motor.ValorParam(dcSel, "CodNivel", CodNivel);
            Motor.CargarDatos(dsContrato, daDatos, "ContratoG_TBS");
            Motor.Auditoria.Pista("BS", "Contrato", "S", sInfo);
        }

        /// <summary>
        /// Adds three SUM queries, one per table, each limited to ESTADOCONTRATO 2 or 3 for the
        /// given contract and level, and returns the total as text. For example, sums of 100,
        /// nothing and 250.5 give "350.5".
        /// </summary>
        public string ObtenerAcumuladoContrato(decimal CodContrato, decimal CodNivel) 
        {
            // Clearing the parameters before each rebuild keeps placeholders from the previous
            // query from staying attached to the command.
            dcSelPresupuesto.Parameters.Clear();
            dcSelPresupuesto.CommandText = "SELECT SUM(CODTERCERO) ACUMULADO "
                                            + "  FROM ACTIVIDADG_TBS WHERE ESTADOCONTRATO IN (2, 3) AND CODCONTRATO = "+Motor.CrearParam(dcSelPresupuesto,"CodContrato_", CodContrato)
                                            +" AND CODNIVEL =" + Motor.CrearParam(dcSelPresupuesto,"CodNivel_", CodNivel);
            // LeerEscalar is given string.Empty as its second argument, and the checks further
            // down treat an empty result as a zero total.
            string acumuladoProgramacion = Motor.LeerEscalar(dcSelPresupuesto, string.Empty).ToString();

            dcSelPresupuesto.Parameters.Clear();
            dcSelPresupuesto.CommandText = "SELECT SUM(CODTERCERO) ACUMULADO "
                                            + "  FROM CURSOCAPACITACIONG_TBS WHERE ESTADOCONTRATO IN (2, 3) AND CODCONTRATO = " + Motor.CrearParam(dcSelPresupuesto,"CodContrato_1", CodContrato)
                                            + " AND CODNIVEL =" + Motor.CrearParam(dcSelPresupuesto,"CodNivel_1", CodNivel);
            string acumuladoCurso = Motor.LeerEscalar(dcSelPresupuesto, string.Empty).ToString();

            dcSelPresupuesto.Parameters.Clear();
            dcSelPresupuesto.CommandText = "SELECT SUM(CODTERCERO) ACUMULADO "
                                            + "  FROM PROGRAMAG_TBS WHERE ESTADOCONTRATO IN (2, 3) AND CODCONTRATO = "+ Motor.CrearParam(dcSelPresupuesto,"CodContrato_2", CodContrato)
                                            + " AND CODNIVEL =" + Motor.CrearParam(dcSelPresupuesto,"CodNivel_2", CodNivel);
            string acumuladoPrograma = Motor.LeerEscalar(dcSelPresupuesto, string.Empty).ToString();

            // Setting empty results to "0" lets double.Parse run without a FormatException when a
            // table has no matching rows.
            if (acumuladoProgramacion == "")
                acumuladoProgramacion = "0";

            if (acumuladoCurso == "")
                acumuladoCurso = "0";

            if (acumuladoPrograma == "")
                acumuladoPrograma = "0";


            // double.Parse and ToString both use the current culture, so the decimal separator in
            // the returned text follows the thread's culture settings.
            return ((double.Parse(acumuladoProgramacion) + double.Parse(acumuladoCurso) + double.Parse(acumuladoPrograma)).ToString());
        }

        /// <summary>
        /// Removes the contract row for the given code and level after the delete permission check,
        /// and logs only the contract code.
        /// </summary>
        public void Borrar(decimal CodContrato, decimal CodNivel) {
            string sInfo=" CodContrato=" + CodContrato.ToString();
            Motor.Seguridad.Permiso("Contrato","D");
            Motor.ValorParam(dcDel,"CodContrato",CodContrato);
            Motor.ValorParam(dcDel, "CodNivel", CodNivel);
            Motor.EjecutarNoQuery(dcDel);
            Motor.Auditoria.Pista("BS","Contrato","D",sInfo);
        }
        /// <summary>
        /// Renames the third party on all of its contracts at one level, and the trail entry
        /// records the code and the new name.
        /// </summary>
        public void ActualizaNombreEntidad(Object CodTercero, Object Tercero, decimal CodNivel)
        {
            string sInfo = " CodTercero=" + CodTercero.ToString() + " Tercero = " + Tercero.ToString();
            Motor.Seguridad.Permiso("Contrato", "U");
            Motor.ValorParam(dcUpdNomEntidad, "CodTercero", CodTercero);
            Motor.ValorParam(dcUpdNomEntidad, "Tercero", Tercero);    
            Motor.ValorParam(dcUpdNomEntidad, "CodNivel", CodNivel);    
            Motor.EjecutarNoQuery(dcUpdNomEntidad);
            Motor.Auditoria.Pista("BS", "Contrato", "U", sInfo);
        }
        /// <summary>
        /// The query selects a constant for each matching row, so any contract already using this
        /// number at the level gives a non-empty scalar and the method returns true.
        /// </summary>
        public bool ExisteNumeroContrato(string NumeroContrato, decimal CodNivel) {
            dcSelDatos.Parameters.Clear();
            dcSelDatos.CommandText = "SELECT 'Contrato' FROM ContratoG_TBS WHERE NumeroContrato = " + Motor.CrearParam(dcSelDatos, "NumeroContrato", NumeroContrato)
                 + " AND CodNivel = " + Motor.CrearParam(dcSelDatos, "CodNivel", CodNivel);
            string sExiste = (string)Motor.LeerEscalar(dcSelDatos, string.Empty);
            if (string.IsNullOrEmpty(sExiste))
                return false;

            return true;
        }
        /// <summary>
        /// Same check as ExisteNumeroContrato but leaves out the contract whose code is given, so a
        /// contract that keeps its own number while being edited is not reported as a duplicate.
        /// </summary>
        public bool ExisteNumeroContratoU(string CodContrato,string NumeroContrato, decimal CodNivel) {
            dcSelDatos.Parameters.Clear();
            dcSelDatos.CommandText = "SELECT 'Contrato' FROM ContratoG_TBS WHERE NumeroContrato = " + Motor.CrearParam(dcSelDatos, "NumeroContrato", NumeroContrato) 
                 + " AND CodNivel = "+Motor.CrearParam(dcSelDatos, "CodNivel", CodNivel)
                 + " AND CodContrato <> "+Motor.CrearParam(dcSelDatos, "CodContrato", CodContrato);
                    string sExiste = (string)Motor.LeerEscalar(dcSelDatos, string.Empty);
            if (string.IsNullOrEmpty(sExiste))
                return false;

            return true;
        }

        /// <summary>
        /// Adds the CostoEntidad totals of two tables for one contract and level and returns the
        /// result as text, with an empty result counted as zero. For example, 1200 and nothing give
        /// "1200".
        /// </summary>
        public string ObtenerValorEjecutado(string CodContrato, decimal CodNivel) {
            dcSelDatos.Parameters.Clear();
            dcSelDatos.CommandText = "SELECT SUM(CostoEntidad) ValorEjecutado FROM Actividad_TBS " 
                                                                + " WHERE CodContrato = " + Motor.CrearParam(dcSelDatos, "CodContrato", CodContrato)
                                                                 + " AND CodNivel = " + Motor.CrearParam(dcSelDatos, "CodNivel", CodNivel);
            string strCostoEntidad = Motor.LeerEscalar(dcSelDatos, string.Empty).ToString();
            if (strCostoEntidad == "")
            {
                strCostoEntidad = "0";
            }

            // The second query uses the placeholder name CodContrato1, and because the parameters
            // were cleared first, the CodNivel name can be used again.
            dcSelDatos.Parameters.Clear();
            dcSelDatos.CommandText = "SELECT SUM(CostoEntidad) ValorEjecutado FROM CursoCapacitacion_TBS "
                                                               + " WHERE CodContrato = " + Motor.CrearParam(dcSelDatos, "CodContrato1", CodContrato)
                                                                 + " AND CodNivel = " + Motor.CrearParam(dcSelDatos, "CodNivel", CodNivel);
                     
            string strCostoEntidad2 = Motor.LeerEscalar(dcSelDatos, string.Empty).ToString();            
            if (strCostoEntidad2 == "")
            {
                strCostoEntidad2 = "0";
            }


            return (double.Parse(strCostoEntidad) + double.Parse(strCostoEntidad2)).ToString();
        }



        /// <summary>
        /// Writes the given amount into ValorEjecutado for one contract and level using the
        /// prebuilt dcUpdContrato, with the same permission and audit order as the other updates.
        /// </summary>
        public void UpdateValorEjecutado(Object CodContrato, Double ValorEjecutado, decimal CodNivel) {
            string sInfo = " CodContrato=" + CodContrato.ToString() + " CostoEnidad = " + ValorEjecutado.ToString(); 
            Motor.Seguridad.Permiso("Contrato", "U");
            Motor.ValorParam(dcUpdContrato, "CodContrato", CodContrato);
            Motor.ValorParam(dcUpdContrato,"ValorEjecutado", ValorEjecutado);                     
            Motor.ValorParam(dcUpdContrato, "CodNivel", CodNivel);
            Motor.EjecutarNoQuery(dcUpdContrato);
            Motor.Auditoria.Pista("BS", "Contrato", "U", sInfo);
        }

        /// <summary>
        /// Returns a new command on the shared connection that is not kept in a field, so this
        /// class's Dispose does not release it and the caller owns it.
        /// </summary>
        public IDbCommand CargarGrid(string CodContrato, string CodTercero, decimal CodNivel) 
        {
            var comando = Motor.CrearCommand(cnBD);
            {
                // The contract and third-party filters are appended only when their text is not
                // blank, while the level filter at the end is always appended.
                if (!string.IsNullOrWhiteSpace(CodContrato))
                    comando.CommandText = comando.CommandText + " AND CODCONTRATO = " + Motor.CrearParam(comando, "CODCONTRATO", CodContrato.ToString());
                // The third-party code goes through Motor.Sql.Numero before being bound, while the
                // contract code is bound as plain text.
                if (!string.IsNullOrWhiteSpace(CodTercero))
                    comando.CommandText = comando.CommandText + " AND CodTercero = " + Motor.CrearParam(comando, "CodTercero", Motor.Sql.Numero(CodTercero.ToString()));
                comando.CommandText = comando.CommandText + " AND CodNivel = " + Motor.CrearParam(comando, "CodNivel", CodNivel);
                return comando;
            }
        }

        /// <summary>
        /// Checks the PlanBienestar permission, not Contrato, then rebuilds the insert and stamps
        /// FECHACARGA with the local time at the moment of the call.
        /// </summary>
        public void InsertarArchivo(decimal codArchivo, decimal codContrato, decimal codSoporte, string NombreArchivo, decimal codNivel) {
            Motor.Seguridad.Permiso("PlanBienestar", "I");
            dcInsArchivo.Parameters.Clear();
            dcInsArchivo.CommandText = "INSERT INTO CONTRATOARCG_TBS " +
                                                "(CODARCHIVO, CODCONTRATO, CODSOPORTE, ARCHIVO, FECHACARGA,CODNIVEL) " +
                                                "VALUES " +
                                                "(" + Motor.CrearParam(dcInsArchivo, "CODARCHIVO", codArchivo) + ", " +
                                                Motor.CrearParam(dcInsArchivo, "CODCONTRATO", codContrato) + ", " +
                                                Motor.CrearParam(dcInsArchivo, "CODSOPORTE", codSoporte) + ", " +
                                                Motor.CrearParam(dcInsArchivo, "ARCHIVO", NombreArchivo) + ", " +
                                                Motor.CrearParam(dcInsArchivo, "FECHACARGA", DateTime.Now) + ", " +
                                                Motor.CrearParam(dcInsArchivo,"CODNIVEL",codNivel) + ")";

            // The audit entry after this line names only the file and contract codes, and it is
            // written only if the insert completes.
            Motor.EjecutarNoQuery(dcInsArchivo);
            string sInfo = string.Format(" codArchivo={0} codContrato={1}", codArchivo.ToString(),codContrato.ToString());
            Motor.Auditoria.Pista("BS", "ContratoArcG", "I", sInfo);
        }

        /// <summary>
        /// Deletes one file record by its code alone, with no contract or level in the condition,
        /// after an update-level permission check.
        /// </summary>
        public void BorrarArchivo(decimal codArchivo) {
            Motor.Seguridad.Permiso("PlanBienestar", "U");
            dcDelArchivo.Parameters.Clear();
            dcDelArchivo.CommandText = "DELETE FROM CONTRATOARCG_TBS " +
               "WHERE CODARCHIVO = " + Motor.CrearParam(dcDelArchivo, "CODARCHIVO", codArchivo);
            Motor.EjecutarNoQuery(dcDelArchivo);
            string sInfo = string.Format(" codArchivo={0}", codArchivo.ToString(),codArchivo.ToString());
            Motor.Auditoria.Pista("BS", "ContratoArcG", "D", sInfo);
        }

        /// <summary>
        /// Rewrites dcSelArchivo, which daArchivos was built from, so the adapter loads this
        /// contract's files for the level into dsFiltro's CONTRATOARCG_TBS table.
        /// </summary>
        public void CargarArchivo(decimal codContrato, decimal codNivel) {
            Motor.Seguridad.Permiso("PlanBienestar", "S");
            dcSelArchivo.Parameters.Clear();
            dcSelArchivo.CommandText =
                "SELECT codarchivo, codContrato, codsoporte, archivo, fechacarga, CodNivel " +
                "FROM CONTRATOARCG_TBS  WHERE CodContrato = " + Motor.CrearParam(dcSelArchivo, "CodContrato", codContrato) +
                " AND CodNivel = " + Motor.CrearParam(dcSelArchivo, "CODNIVEL", codNivel);
            Motor.CargarDatos(dsFiltro, daArchivos, "CONTRATOARCG_TBS");
        }

        /// <summary>
        /// Reads the table that Seleccionar fills, and DataTableCollection's name indexer returns
        /// null if that table is not in the dataset.
        /// </summary>
        public DataTable DataSource {
            get {
                return dsContrato.Tables["ContratoG_TBS"];
            }
        }

        /// <summary>
        /// Looks up the table named Filtro in dsFiltro, and the name indexer returns null if the
        /// dataset has no table by that name.
        /// </summary>
        public DataTable DataSourceFiltro {
            get {
                return dsFiltro.Tables["Filtro"];
            }
        }

        /// <summary>
        /// Returns the rows loaded by the most recent CargarArchivo call, so it must be read after
        /// that method has run.
        /// </summary>
        public DataTable DataSourceArchivos {
            get {
                return dsFiltro.Tables["CONTRATOARCG_TBS"];
            }
        }
    }
}
