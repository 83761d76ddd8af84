/*
 * Reads and writes rows of INDICADORSALUD_TSS and of two tables linked to it through CODINDICADOR,
 * INDICADORSALUDMETA_TSS and INDICADORSALUDCARGO_TSS, all over one connection from the Motor
 * passed in. Main-table commands get their SQL once in the constructor and only have parameter
 * values set per call, while the child-table methods rebuild the text and parameters of two shared
 * commands on every call. Writes and Seleccionar check a permission through Motor.Seguridad first,
 * run the statement, then add an audit entry, so a refused permission or a failed statement leaves
 * no entry. Loads fill named tables in one data set that the DataSource properties expose.
 */
using System;
using System.Data;
using System.Linq;
using EVROLIN.HG.BD;


namespace EvbeLio.SO.BD
{
    public class IndicadoresSaludBD : BaseBD
    {
        /// <summary>
        /// Holds the tables filled by Seleccionar, CargarMetas, CargarMetaUnica and CargarCargo,
        /// each under its own table name.
        /// </summary>
        private IndicadoresSaludDs dsPrincipal;
        private IDbCommand dcIns;  
		        /// <summary>
		        /// Shared by every insert, update and delete on the meta and cargo tables; each of
		        /// those methods clears its parameters and replaces its text before running it.
		        /// </summary>
		        private IDbCommand dcInsDatos; 
		        private IDbCommand dcUpd;
        private IDbCommand dcDel;
        private IDbCommand dcSel;
        /// <summary>
        /// Shared by CargarMetas, CargarMetaUnica and CargarCargo; daDatosFecha wraps it, so
        /// whatever text was set last is what that adapter runs.
        /// </summary>
        private IDbCommand dcSelFechas;
        private IDbCommand dcSelCC;
        private IDbCommand dcSelGeneral;
        private IDbCommand dcSelFiltro;
        /// <summary>
        /// The one connection that every command here is bound to, including the ones CargarFiltro
        /// creates.
        /// </summary>
        private IDbConnection cnBD;
        private IDbDataAdapter daDatos;
        private IDbDataAdapter daDatosFecha;
        private IDbDataAdapter daDatosCC;
        public DataSet dsFiltro;
        private IDbDataAdapter daFiltro;
        private IDbDataAdapter daSelGeneral;

        /// <summary>
        /// Creates the connection first because each command is created against it, then wraps the
        /// select commands in adapters and sets the SQL of the main-table commands. The parameters
        /// declared here by CrearParam are the ones that Insertar, Actualizar, Seleccionar and
        /// Borrar later fill through ValorParam.
        /// </summary>
        public IndicadoresSaludBD(Motor MotorBD) : base(MotorBD)
        {
            dsPrincipal = new IndicadoresSaludDs();
            cnBD = Motor.CrearConnection();
            dcIns = Motor.CrearCommand(cnBD);
			            dcInsDatos = Motor.CrearCommand(cnBD);
            dcUpd = Motor.CrearCommand(cnBD);
            dcDel = Motor.CrearCommand(cnBD);
            dcSel = Motor.CrearCommand(cnBD);
            dcSelFechas = Motor.CrearCommand(cnBD);
            dcSelCC = Motor.CrearCommand(cnBD);
            dcSelGeneral = Motor.CrearCommand(cnBD);
            daDatos = Motor.CrearDataAdapter(dcSel);
            daDatosFecha = Motor.CrearDataAdapter(dcSelFechas);
            daDatosCC = Motor.CrearDataAdapter(dcSelCC);
            daSelGeneral = Motor.CrearDataAdapter(dcSelGeneral);
            // Twelve placeholders, one per column; FechaActualizacion is not taken from the caller
            // but set to the current time by Insertar.
            dcIns.CommandText = "Insert into INDICADORSALUD_TSS(CodRegistro, Anno, TipoIndicador, NombreIndicador, " +
						"Definicion, Formula, Interpretacion, FuenteInformacion, " + 
						"Periodicidad, UnidadMedida, FechaActualizacion, CodEmpresa) values(" + Motor.CrearParam(dcIns,"CodRegistro") + "," + 
						Motor.CrearParam(dcIns,"Anno") + "," + 
						Motor.CrearParam(dcIns,"TipoIndicador") + "," + 
						Motor.CrearParam(dcIns,"NombreIndicador") + "," + 
						Motor.CrearParam(dcIns,"Definicion") + "," + 
						Motor.CrearParam(dcIns,"Formula") + "," + 
						Motor.CrearParam(dcIns,"Interpretacion") + "," + 
						Motor.CrearParam(dcIns,"FuenteInformacion") + "," + 
						Motor.CrearParam(dcIns,"Periodicidad") + "," + 
						Motor.CrearParam(dcIns,"UnidadMedida") + "," + 
						Motor.CrearParam(dcIns,"FechaActualizacion") + "," + 
						Motor.CrearParam(dcIns,"CodEmpresa") + ")";
            // Sets every column except CodRegistro and CodEmpresa, so an update never moves a row
            // to another company; the row is found by its registration code.
            dcUpd.CommandText = "Update INDICADORSALUD_TSS set Anno=" + Motor.CrearParam(dcUpd, "Anno") +
                ", TipoIndicador=" + Motor.CrearParam(dcUpd, "TipoIndicador") + ", NombreIndicador=" + Motor.CrearParam(dcUpd, "NombreIndicador") +
                ", Definicion=" + Motor.CrearParam(dcUpd, "Definicion") + ", Formula=" + Motor.CrearParam(dcUpd, "Formula") +
                ", Interpretacion=" + Motor.CrearParam(dcUpd, "Interpretacion") + ", FuenteInformacion=" + Motor.CrearParam(dcUpd, "FuenteInformacion") +
                ", Periodicidad=" + Motor.CrearParam(dcUpd, "Periodicidad") + ", UnidadMedida=" + Motor.CrearParam(dcUpd, "UnidadMedida") +
                ", FechaActualizacion=" + Motor.CrearParam(dcUpd, "FechaActualizacion") + " where CODREGISTRO=" + Motor.CrearParam(dcUpd, "CODREGISTRO");
            dcDel.CommandText = "Delete from INDICADORSALUD_TSS  where CODREGISTRO=" + Motor.CrearParam(dcDel, "CODREGISTRO");
            // Reads one main row by code; Seleccionar fills the result into the INDICADORSALUD_TSS
            // table.
            dcSel.CommandText = "Select CodRegistro, Anno, TipoIndicador, NombreIndicador, Definicion, Formula, Interpretacion, FuenteInformacion, Periodicidad, UnidadMedida, FechaActualizacion " + 
                "from INDICADORSALUD_TSS" + 
                "  where CODREGISTRO=" + Motor.CrearParam(dcSel,"CODREGISTRO");
        }


        /// <summary>
        /// With disposing true it releases the connection, the data set and the commands listed; in
        /// both cases the fields are cleared before the base class runs its own cleanup.
        /// </summary>
        protected override void Dispose (bool disposing)
        {
            if (disposing)
            {
                cnBD.Dispose();
                dsPrincipal.Dispose();
                dcIns.Dispose();
                dcInsDatos.Dispose();
                dcUpd.Dispose();
                dcDel.Dispose();
                dcSel.Dispose();
                dcSelFechas.Dispose();
                dcSelCC.Dispose();
            }
            cnBD = null;
            dsPrincipal = null;
            dcIns = null;
            dcInsDatos = null;
            dcUpd = null;
            dcDel = null;
            dcSel = null;
            dcSelFechas = null;
            dcSelCC = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Adds one goal row for an indicator; oCodigoGrupo goes into CODINDICADOR. Values are
        /// passed to CrearParam together with the statement text, since dcInsDatos has no fixed
        /// parameter set. The audit text is built only after the insert runs, from each argument's
        /// ToString, e.g. "CODREGISTRO=7,CODINDICADOR=3,PERIODO=1,META=90,RESULTADO=85".
        /// </summary>
        public void InsertarMeta(object oCodigoRegistro, object oCodigoGrupo, object oPeriodo, object oMeta, object oResultado)
        {
            Motor.Seguridad.Permiso("INDICADORSALUDMETA_TSS ", "I");
            // Removes the parameters left by the previous statement on this shared command;
            // without it the old ones would stay alongside the new ones.
            dcInsDatos.Parameters.Clear();
            dcInsDatos.CommandText = "INSERT INTO INDICADORSALUDMETA_TSS (CODREGISTRO, CODINDICADOR, PERIODO, META, RESULTADO) " +
                " VALUES (" + Motor.CrearParam(dcInsDatos, "CODREGISTRO", oCodigoRegistro) + ", " + Motor.CrearParam(dcInsDatos, "CODINDICADOR", oCodigoGrupo) +
                ", " + Motor.CrearParam(dcInsDatos, "PERIODO", oPeriodo) + ", " + Motor.CrearParam(dcInsDatos, "META", oMeta) + ", " + Motor.CrearParam(dcInsDatos, "RESULTADO", oResultado) + ")";
            
            Motor.EjecutarNoQuery(dcInsDatos);
            string Registro = string.Format("CODREGISTRO={0},CODINDICADOR={1},PERIODO={2},META={3},RESULTADO={4}",
                oCodigoRegistro.ToString(), oCodigoGrupo.ToString(), oPeriodo.ToString(), oMeta.ToString(), oResultado.ToString());
            Motor.Auditoria.Pista("SO", "INDICADORSALUDMETA_TSS " ,"I", Registro);
        }
        /// <summary>
        /// Loads every goal row of the given indicator into the INDICADORSALUDMETA_TSS table
        /// through daDatosFecha, which runs the text set here on dcSelFechas. No audit entry is
        /// written for this read.
        /// </summary>
        public void CargarMetas(decimal oCodGrupo)
        {
            Motor.Seguridad.Permiso("INDICADORSALUDMETA_TSS", "S");
            dcSelFechas.Parameters.Clear();
            dcSelFechas.CommandText = @"SELECT CODREGISTRO, CODINDICADOR, PERIODO, META, RESULTADO from  INDICADORSALUDMETA_TSS t1
                where CODINDICADOR = " + Motor.CrearParam(dcSelFechas, "CODINDICADOR", oCodGrupo);
            // ORDER BY is appended after the WHERE clause so it ends the statement and periods
            // come out ascending.
            dcSelFechas.CommandText += " ORDER BY PERIODO ASC";
            
            Motor.CargarDatos(dsPrincipal, daDatosFecha, "INDICADORSALUDMETA_TSS");
        }
        /// <summary>
        /// Changes period, goal and result of one goal row found by CODREGISTRO; the indicator link
        /// is left as it was.
        /// </summary>
        public void ActualizarMeta(object oCodigoRegistro, object oPeriodo, object oMeta, object oResultado)
        {
            Motor.Seguridad.Permiso("INDICADORSALUDMETA_TSS ", "U");
            dcInsDatos.Parameters.Clear();
            dcInsDatos.CommandText = "UPDATE INDICADORSALUDMETA_TSS SET PERIODO = " + Motor.CrearParam(dcInsDatos, "PERIODO", oPeriodo) + ", META = " + Motor.CrearParam(dcInsDatos, "META", oMeta)
                + ", RESULTADO = "+ Motor.CrearParam(dcInsDatos, "RESULTADO", oResultado) + " WHERE CODREGISTRO = " + Motor.CrearParam(dcInsDatos, "CODREGISTRO", oCodigoRegistro);
            Motor.EjecutarNoQuery(dcInsDatos);
            string Registro = string.Format("CODREGISTRO={0},PERIODO={1},META={2},RESULTADO={3}",
                 oCodigoRegistro.ToString(), oPeriodo.ToString(), oMeta.ToString(), oResultado.ToString());
            Motor.Auditoria.Pista("SO", "INDICADORSALUDMETA_TSS " ,"U", Registro);
        }
        
        /// <summary>
        /// Loads a single goal row by its own code into the same INDICADORSALUDMETA_TSS table that
        /// CargarMetas fills, using the same shared command and adapter.
        /// </summary>
        public void CargarMetaUnica(decimal oCodMeta)
        {
            Motor.Seguridad.Permiso("INDICADORSALUDMETA_TSS", "S");
            dcSelFechas.Parameters.Clear();
            dcSelFechas.CommandText = @"SELECT CODREGISTRO, CODINDICADOR, PERIODO, META, RESULTADO from  INDICADORSALUDMETA_TSS t1
                where CODREGISTRO = " + Motor.CrearParam(dcSelFechas, "CODREGISTRO", oCodMeta);
            Motor.CargarDatos(dsPrincipal, daDatosFecha, "INDICADORSALUDMETA_TSS");
        }
        /// <summary>
        /// Returns the table that CargarMetas or CargarMetaUnica fills.
        /// </summary>
        public DataTable DataSourceMeta
        {
            get
            {
                return dsPrincipal.Tables["INDICADORSALUDMETA_TSS"];
            }
        }
        /// <summary>
        /// Deletes one goal row by its own code, then audits with just that code.
        /// </summary>
        public void EliminarMeta(Object oCodRegistro)
        {
            Motor.Seguridad.Permiso("INDICADORSALUDMETA_TSS ", "D");
            dcInsDatos.Parameters.Clear();
            dcInsDatos.CommandText = "DELETE FROM INDICADORSALUDMETA_TSS " +
                " WHERE CODREGISTRO = " + Motor.CrearParam(dcInsDatos, "CODREGISTRO", oCodRegistro);
            Motor.EjecutarNoQuery(dcInsDatos);
            string Registro = string.Format("CODREGISTRO={0}", oCodRegistro.ToString());
            Motor.Auditoria.Pista("SO", "INDICADORSALUDMETA_TSS " ,"D", Registro);
        }
        /// <summary>
        /// Adds one cargo row linked to the indicator through CODINDICADOR, following the same
        /// steps as InsertarMeta: clear parameters, rebuild text, run, then audit.
        /// </summary>
        public void InsertarCargo(object oCodigoRegistro, object oCodigoGrupo, object oCodCargo, object oCargo)
        {
            Motor.Seguridad.Permiso("INDICADORSALUDCARGO_TSS ", "I");
            dcInsDatos.Parameters.Clear();
            dcInsDatos.CommandText = "INSERT INTO INDICADORSALUDCARGO_TSS (CODREGISTRO, CODINDICADOR, CODCARGO, CARGO) " +
                " VALUES (" + Motor.CrearParam(dcInsDatos, "CODREGISTRO", oCodigoRegistro) + ", " + Motor.CrearParam(dcInsDatos, "CODINDICADOR", oCodigoGrupo) +
                ", " + Motor.CrearParam(dcInsDatos, "CODCARGO", oCodCargo) + ", " + Motor.CrearParam(dcInsDatos, "CARGO", oCargo) + ")";
            
            Motor.EjecutarNoQuery(dcInsDatos);
            string Registro = string.Format("CODREGISTRO={0},CODINDICADOR={1},CODCARGO={2},CARGO={3}",
                oCodigoRegistro.ToString(), oCodigoGrupo.ToString(), oCodCargo.ToString(), oCargo.ToString());
            Motor.Auditoria.Pista("SO", "INDICADORSALUDCARGO_TSS " ,"I", Registro);
        }
        /// <summary>
        /// Loads the cargo rows of one indicator into INDICADORSALUDCARGO_TSS; unlike CargarMetas
        /// it adds no ORDER BY, so row order is left to the database.
        /// </summary>
        public void CargarCargo(decimal oCodGrupo)
        {
            Motor.Seguridad.Permiso("INDICADORSALUDCARGO_TSS", "S");
            dcSelFechas.Parameters.Clear();
            dcSelFechas.CommandText = @"SELECT CODREGISTRO, CODINDICADOR, CODCARGO, CARGO from  INDICADORSALUDCARGO_TSS t1
                where CODINDICADOR = " + Motor.CrearParam(dcSelFechas, "CODINDICADOR", oCodGrupo);
            Motor.CargarDatos(dsPrincipal, daDatosFecha, "INDICADORSALUDCARGO_TSS");
        }
        /// <summary>
        /// Returns the table that CargarCargo fills.
        /// </summary>
        public DataTable DataSourceCargo
        {
            get
            {
                return dsPrincipal.Tables["INDICADORSALUDCARGO_TSS"];
            }
        }
        /// <summary>
        /// Deletes one cargo row by its own code, then audits with just that code.
        /// </summary>
        public void EliminarCargo(Object oCodRegistro)
        {
            Motor.Seguridad.Permiso("INDICADORSALUDCARGO_TSS ", "D");
            dcInsDatos.Parameters.Clear();
            dcInsDatos.CommandText = "DELETE FROM INDICADORSALUDCARGO_TSS " +
                " WHERE CODREGISTRO = " + Motor.CrearParam(dcInsDatos, "CODREGISTRO", oCodRegistro);
            Motor.EjecutarNoQuery(dcInsDatos);
            string Registro = string.Format("CODREGISTRO={0}", oCodRegistro.ToString());
            Motor.Auditoria.Pista("SO", "INDICADORSALUDCARGO_TSS " ,"D", Registro);
        }
        /// <summary>
        /// Inserts one main row. The audit text is built first, so a null argument fails on
        /// ToString before the permission check or the insert; CodEmpresa is stored but not
        /// included in the audit text.
        /// </summary>
        public void Insertar(Object CodRegistro, Object Anno, Object TipoIndicador, Object NombreIndicador, Object Definicion, 
            Object Formula, Object Interpretacion, Object FuenteInformacion, Object Periodicidad, Object UnidadMedida, Object CodEmpresa)
        {
			string Registro = " CodRegistro=" + CodRegistro.ToString() + " Anno=" + Anno.ToString() + " TipoIndicador=" + TipoIndicador.ToString() + " NombreIndicador=" + NombreIndicador.ToString() + " Definicion=" + Definicion.ToString() + " Formula=" + Formula.ToString() + " Interpretacion=" + Interpretacion.ToString() + " FuenteInformacion=" + FuenteInformacion.ToString() + " Periodicidad=" + Periodicidad.ToString() + " UnidadMedida=" + UnidadMedida.ToString();
			Motor.Seguridad.Permiso("INDICADORSALUD_TSS", "I");
            Motor.ValorParam(dcIns, "CodRegistro", CodRegistro);
            Motor.ValorParam(dcIns, "Anno", Anno);
            Motor.ValorParam(dcIns, "TipoIndicador", TipoIndicador);
            Motor.ValorParam(dcIns, "NombreIndicador", NombreIndicador);
            Motor.ValorParam(dcIns, "Definicion", Definicion);
            Motor.ValorParam(dcIns, "Formula", Formula);
            Motor.ValorParam(dcIns, "Interpretacion", Interpretacion);
            Motor.ValorParam(dcIns, "FuenteInformacion", FuenteInformacion);

            Motor.ValorParam(dcIns, "Periodicidad", Periodicidad);
            Motor.ValorParam(dcIns, "UnidadMedida", UnidadMedida);
            // Stamps the row with the local time of the machine running this code.
            Motor.ValorParam(dcIns, "FechaActualizacion", DateTime.Now);
            Motor.ValorParam(dcIns, "CodEmpresa", CodEmpresa);
            Motor.EjecutarNoQuery(dcIns);

			Motor.Auditoria.Pista("SO", "INDICADORSALUD_TSS" ,"I", Registro);
            }
        /// <summary>
        /// Updates one main row by CodRegistro and sets FechaActualizacion again to the current
        /// local time; CodEmpresa is not taken.
        /// </summary>
        public void Actualizar(Object CodRegistro, Object Anno, Object TipoIndicador, Object NombreIndicador, Object Definicion, Object Formula, Object Interpretacion, Object FuenteInformacion, Object Periodicidad, Object UnidadMedida)
        {
			string Registro = " CodRegistro=" + CodRegistro.ToString() + " Anno=" + Anno.ToString() + " TipoIndicador=" + TipoIndicador.ToString() + " NombreIndicador=" + NombreIndicador.ToString() + " Definicion=" + Definicion.ToString() + " Formula=" + Formula.ToString() + " Interpretacion=" + Interpretacion.ToString() + " FuenteInformacion=" + FuenteInformacion.ToString() + " Periodicidad=" + Periodicidad.ToString() + " UnidadMedida=" + UnidadMedida.ToString();
			Motor.Seguridad.Permiso("INDICADORSALUD_TSS", "U");
            Motor.ValorParam(dcUpd, "CodRegistro", CodRegistro);
            Motor.ValorParam(dcUpd, "Anno", Anno);
            Motor.ValorParam(dcUpd, "TipoIndicador", TipoIndicador);
            Motor.ValorParam(dcUpd, "NombreIndicador", NombreIndicador);
            Motor.ValorParam(dcUpd, "Definicion", Definicion);
            Motor.ValorParam(dcUpd, "Formula", Formula);
            Motor.ValorParam(dcUpd, "Interpretacion", Interpretacion);
            Motor.ValorParam(dcUpd, "FuenteInformacion", FuenteInformacion);
            Motor.ValorParam(dcUpd, "Periodicidad", Periodicidad);
            Motor.ValorParam(dcUpd, "UnidadMedida", UnidadMedida);
            Motor.ValorParam(dcUpd, "FechaActualizacion", DateTime.Now);
            Motor.EjecutarNoQuery(dcUpd);
			Motor.Auditoria.Pista("SO", "INDICADORSALUD_TSS" ,"U", Registro);
		}
        /// <summary>
        /// Sets the key on the fixed select and fills the INDICADORSALUD_TSS table through daDatos;
        /// unlike the child loads, this read is audited.
        /// </summary>
        public void Seleccionar(decimal CodRegistro)
        {
			string Registro = " CodRegistro=" + CodRegistro.ToString();
			Motor.Seguridad.Permiso("INDICADORSALUD_TSS", "S");
            Motor.ValorParam(dcSel, "CodRegistro", CodRegistro);
            Motor.CargarDatos(dsPrincipal, daDatos, "INDICADORSALUD_TSS");
			Motor.Auditoria.Pista("SO", "INDICADORSALUD_TSS", "S", Registro);
		}
        /// <summary>
        /// Deletes one main row by code; rows in the meta and cargo tables are not touched here.
        /// </summary>
        public void Borrar(decimal CodRegistro)
        {
			string Registro = " CodRegistro=" + CodRegistro.ToString();
			Motor.Seguridad.Permiso("INDICADORSALUD_TSS", "D");
            Motor.ValorParam(dcDel, "CodRegistro", CodRegistro);
            Motor.EjecutarNoQuery(dcDel);
			Motor.Auditoria.Pista("SO", "INDICADORSALUD_TSS" ,"D", Registro);
		}
        /// <summary>
        /// Builds filter conditions from the non-empty arguments and returns them for the caller to
        /// run. The text starts empty and each condition is appended with a leading " AND ". For
        /// example, Anno "", TipoIndicador "", NombreIndicador "" and CodEmpresa 5 give " AND
        /// CodEmpresa = " plus the placeholder CrearParam returns. Text conditions go through
        /// Motor.Sql.DividirParaLike, while CodEmpresa is compared for equality as a string. Each
        /// call creates a new command that the caller owns, with no permission check or audit.
        /// </summary>
        public IDbCommand CargarFiltro(object Anno, object TipoIndicador, object NombreIndicador, object CodEmpresa)
        {
            IDbCommand Consulta = Motor.CrearCommand(cnBD);
            {
                // An argument counts as absent when its ToString is empty; a null argument throws
                // instead.
                if (Anno.ToString() != "") Consulta.CommandText = Consulta.CommandText + " AND " + Motor.Sql.DividirParaLike(Anno.ToString(), "ANNO", Consulta);
                if (TipoIndicador.ToString() != "") Consulta.CommandText = Consulta.CommandText + " AND " + Motor.Sql.DividirParaLike(TipoIndicador.ToString(), "TipoIndicador", Consulta);
                if (NombreIndicador.ToString() != "") Consulta.CommandText = Consulta.CommandText + " AND " + Motor.Sql.DividirParaLike(NombreIndicador.ToString(), "NombreIndicador", Consulta);
                if (CodEmpresa.ToString() != "") Consulta.CommandText = Consulta.CommandText + " AND CodEmpresa = " + Motor.CrearParam(Consulta, "CodEmpresa", CodEmpresa.ToString());
                return Consulta;
            }
        }
        /// <summary>
        /// Reads the Filtro table from the public dsFiltro field, not from dsPrincipal.
        /// </summary>
        public DataTable DataSourceFiltro
        {
            get
            {
                return dsFiltro.Tables["Filtro"];
            }
        }
        /// <summary>
        /// Returns the main table that Seleccionar fills.
        /// </summary>
        public DataTable DataSource
        {
            get
            {
                return dsPrincipal.Tables["INDICADORSALUD_TSS"];
            }
        }
    }
}
