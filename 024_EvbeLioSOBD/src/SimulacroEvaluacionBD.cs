/*
 * Reads and writes evaluations of evacuation drills in SIMULACROEVALUACION_TSS, and rows in two
 * child tables: logged activities (SIMULACROEVALUACIONACT_TSS) and scored evaluation items
 * (SIMULACROEVALUACIONCAL_TSS). The constructor builds fixed update, delete and select commands on
 * one shared connection. The child-table methods instead rewrite shared commands on each call.
 * Each data-access method except CargarFiltro first calls Motor.Seguridad.Permiso with a table
 * name and an operation letter before running anything through Motor. Writes and Seleccionar then
 * log an audit entry through Motor.Auditoria.Pista. Loaded rows go into one dataset under
 * per-table names and are read back through the DataSource properties, so the matching load must
 * run before the property is read.
 */
using EVROLIN.HG.BD;
using System;
using System.Data;

namespace EvbeLio.SO.BD
{
    /// <summary>
    /// Inherits Motor from BaseBD, and every command, parameter, permission check, load and audit
    /// call goes through it.
    /// </summary>
    public class SimulacroEvaluacionBD : BaseBD
    {
        #region Atributos - Clases Acceso a Datos (IL-SO010) Desarrollo Base de Datos para Simulacro Evaluaciones  Administra Base de Datos SIMULACROEVALUACION_TSS 
        /// <summary>
        /// Holds every table this class loads, each under its database table name:
        /// "SIMULACROEVALUACION_TSS", "SIMULACROEVALUACIONACT_TSS" and
        /// "SIMULACROEVALUACIONCAL_TSS".
        /// </summary>
        SimulacroEvaluacionDs dsPrincipal;
        /// <summary>
        /// The commands share cnBD. dcInsDatos serves every child-table insert and delete, and
        /// dcSelFechas serves both child-table loads.
        /// </summary>
        IDbCommand dcIns;
        IDbCommand dcInsDatos;
        IDbCommand dcUpd;
        IDbCommand dcDel;
        IDbCommand dcSel;
        IDbCommand dcSelFechas;
        IDbCommand dcSelCC;
        IDbCommand dcSelGeneral;
        IDbCommand dcSelFiltro;
        /// <summary>
        /// Every command created in this class, including those from CargarFiltro, is bound to this
        /// connection.
        /// </summary>
        IDbConnection cnBD;
        /// <summary>
        /// Each adapter is tied to the command passed to it at construction, so later changes to
        /// that command's text change what the adapter fetches.
        /// </summary>
        IDbDataAdapter daDatos;
        IDbDataAdapter daDatosFecha;
        IDbDataAdapter daDatosCC;
        IDbDataAdapter daFiltro;
        IDbDataAdapter daSelGeneral;

        /// <summary>
        /// DataSourceFiltro reads its "Filtro" table; no method in this class assigns this field.
        /// </summary>
        public System.Data.DataSet dsFiltro;
        #endregion


        /// <summary>
        /// Builds the connection, commands and adapters once per instance. Only the update, delete
        /// and main select get their SQL here, so their parameters are created a single time and
        /// later calls only set values.
        /// </summary>
        public SimulacroEvaluacionBD(Motor MotorBD)
            : base(MotorBD)
        {
            dsPrincipal = new SimulacroEvaluacionDs();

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

            // Rows are addressed by CODPLANEACION, the planning record they belong to, through a
            // parameter named CODREGISTRO. For example, Actualizar(7, ...) changes the evaluation
            // whose CODPLANEACION is 7.
            dcUpd.CommandText = "Update " + "SIMULACROEVALUACION_TSS" + " set " +
			"SimulacroAvisado=" + Motor.CrearParam(dcUpd, "SimulacroAvisado") + ", " + 
			"ApoyoExterno=" + Motor.CrearParam(dcUpd, "ApoyoExterno") + ", " + 
			"CualApoyoExterno=" + Motor.CrearParam(dcUpd, "CualApoyoExterno") + ", " + 
			"NumeroJudiciales=" + Motor.CrearParam(dcUpd, "NumeroJudiciales") + ", " + 
			"NumeroContratistas=" + Motor.CrearParam(dcUpd, "NumeroContratistas") + ", " + 
			"NumeroVisitantes=" + Motor.CrearParam(dcUpd, "NumeroVisitantes") + ", " + 
			"NumeroPasantes=" + Motor.CrearParam(dcUpd, "NumeroPasantes") + ", " + 
			"OtroEvacuado=" + Motor.CrearParam(dcUpd, "OtroEvacuado") + ", " + 
			"TotalEvacuados=" + Motor.CrearParam(dcUpd, "TotalEvacuados") + ", " + 
			"NumeroNoEvacuaron=" + Motor.CrearParam(dcUpd, "NumeroNoEvacuaron") + ", " + 
			"MotivoNoEvacuaron=" + Motor.CrearParam(dcUpd, "MotivoNoEvacuaron") + ", " + 
			"PersonasDiscapacidad=" + Motor.CrearParam(dcUpd, "PersonasDiscapacidad") + ", " + 
			"CuantosDiscapacidad=" + Motor.CrearParam(dcUpd, "CuantosDiscapacidad") + ", " + 
			"TipoDiscapacidad=" + Motor.CrearParam(dcUpd, "TipoDiscapacidad") + ", " + 
			"SuministroPersonal=" + Motor.CrearParam(dcUpd, "SuministroPersonal") + ", " + 
			"SuministroElementosEquipos=" + Motor.CrearParam(dcUpd, "SuministroElementosEquipos") + ", " + 
			"Comentarios=" + Motor.CrearParam(dcUpd, "Comentarios") + ", " + 
			"Recomendaciones=" + Motor.CrearParam(dcUpd, "Recomendaciones") + ", " + 
			"CedulaEvaluador=" + Motor.CrearParam(dcUpd, "CedulaEvaluador") + ", " + 
			"NombreEvaluador=" + Motor.CrearParam(dcUpd, "NombreEvaluador") + ", " + 
			"CargoEvaluador=" + Motor.CrearParam(dcUpd, "CargoEvaluador") + ", " + 
			"EntidadEvaluador=" + Motor.CrearParam(dcUpd, "EntidadEvaluador") + " where " + "CODPLANEACION" + "=" + Motor.CrearParam(dcUpd, "CODREGISTRO");

            // Like the update, this deletes by CODPLANEACION. Every evaluation row linked to the
            // given planning code is removed.
            dcDel.CommandText = "Delete from " + "SIMULACROEVALUACION_TSS" + "  where " + "CODPLANEACION" + "=" + Motor.CrearParam(dcDel, "CODREGISTRO");

            // The inner join pulls date, location and the simulated event from the planning row
            // (EventoSimular is renamed EventoSimulado). The filter is on the planning record's
            // CODREGISTRO, so an evaluation with no matching planning row is not returned.
            dcSel.CommandText = "Select " +
			"t.CodRegistro, " + 
			"t1.FechaElaboracion, " + 
			"t1.CodSeccional, " + 
			"t1.CodCiudad, " + 
			"t1.CodEdificio, " + 
			"t1.EventoSimular EventoSimulado, " + 
			"t.SimulacroAvisado, " + 
			"t.ApoyoExterno, " + 
			"t.CualApoyoExterno, " + 
			"t.NumeroJudiciales, " + 
			"t.NumeroContratistas, " + 
			"t.NumeroVisitantes, " + 
			"t.NumeroPasantes, " + 
			"t.OtroEvacuado, " + 
			"t.TotalEvacuados, " + 
			"t.NumeroNoEvacuaron, " + 
			"t.MotivoNoEvacuaron, " + 
			"t.PersonasDiscapacidad, " + 
			"t.CuantosDiscapacidad, " + 
			"t.TipoDiscapacidad, " + 
			"t.SuministroPersonal, " + 
			"t.SuministroElementosEquipos, " + 
			"t.Comentarios, " + 
			"t.Recomendaciones, " + 
			"t.CedulaEvaluador, " + 
			"t.NombreEvaluador, " + 
			"t.CargoEvaluador, " + 
			"t.EntidadEvaluador from SIMULACROEVALUACION_TSS t INNER JOIN SIMULACROPLANEACION_TSS t1 ON (t.CODPLANEACION = t1.CODREGISTRO)  where t1." + "CODREGISTRO" + "=" + Motor.CrearParam(dcSel, "CODREGISTRO");
        }

        #region Destructor
        /// <summary>
        /// Managed objects are disposed only when disposing is true. References are cleared in both
        /// cases, and the base class is disposed last.
        /// </summary>
        protected override void Dispose(bool disposing)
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
        #endregion
        #region Metodos
        /// <summary>
        /// Overwrites every editable column of the evaluation tied to CodRegistro; no column is
        /// left unchanged. To store a database null, pass DBNull.Value, whose ToString gives an
        /// empty string.
        /// </summary>
        public void Actualizar(Object CodRegistro,Object SimulacroAvisado,Object ApoyoExterno,Object CualApoyoExterno,Object NumeroJudiciales,Object NumeroContratistas,Object NumeroVisitantes,Object NumeroPasantes,Object OtroEvacuado,Object TotalEvacuados,Object NumeroNoEvacuaron,Object MotivoNoEvacuaron,Object PersonasDiscapacidad,Object CuantosDiscapacidad,Object TipoDiscapacidad,Object SuministroPersonal,Object SuministroElementosEquipos,Object Comentarios,Object Recomendaciones,Object CedulaEvaluador,Object NombreEvaluador,Object CargoEvaluador,Object EntidadEvaluador) 
        {
            // The audit text is built before the permission check. Calling ToString on a null
            // argument throws here, before any database work.
            string sValorPista = " CodRegistro=" + CodRegistro.ToString() + " SimulacroAvisado=" + SimulacroAvisado.ToString() + " ApoyoExterno=" + ApoyoExterno.ToString() + " CualApoyoExterno=" + CualApoyoExterno.ToString() + " NumeroJudiciales=" + NumeroJudiciales.ToString() + " NumeroContratistas=" + NumeroContratistas.ToString() + " NumeroVisitantes=" + NumeroVisitantes.ToString() + " NumeroPasantes=" + NumeroPasantes.ToString() + " OtroEvacuado=" + OtroEvacuado.ToString() + " TotalEvacuados=" + TotalEvacuados.ToString() + " NumeroNoEvacuaron=" + NumeroNoEvacuaron.ToString() + " MotivoNoEvacuaron=" + MotivoNoEvacuaron.ToString() + " PersonasDiscapacidad=" + PersonasDiscapacidad.ToString() + " CuantosDiscapacidad=" + CuantosDiscapacidad.ToString() + " TipoDiscapacidad=" + TipoDiscapacidad.ToString() + " SuministroPersonal=" + SuministroPersonal.ToString() + " SuministroElementosEquipos=" + SuministroElementosEquipos.ToString() + " Comentarios=" + Comentarios.ToString() + " Recomendaciones=" + Recomendaciones.ToString() + " CedulaEvaluador=" + CedulaEvaluador.ToString() + " NombreEvaluador=" + NombreEvaluador.ToString() + " CargoEvaluador=" + CargoEvaluador.ToString() + " EntidadEvaluador=" + EntidadEvaluador.ToString();
            // The permission check runs before any parameter is set. If it throws, dcUpd keeps the
            // values from the previous call.
            Motor.Seguridad.Permiso("SIMULACROEVALUACION_TSS","U");
            Motor.ValorParam(dcUpd, "CodRegistro", CodRegistro);
            Motor.ValorParam(dcUpd, "SimulacroAvisado", SimulacroAvisado);
            Motor.ValorParam(dcUpd, "ApoyoExterno", ApoyoExterno);
            Motor.ValorParam(dcUpd, "CualApoyoExterno", CualApoyoExterno);
            Motor.ValorParam(dcUpd, "NumeroJudiciales", NumeroJudiciales);
            Motor.ValorParam(dcUpd, "NumeroContratistas", NumeroContratistas);
            Motor.ValorParam(dcUpd, "NumeroVisitantes", NumeroVisitantes);
            Motor.ValorParam(dcUpd, "NumeroPasantes", NumeroPasantes);
            Motor.ValorParam(dcUpd, "OtroEvacuado", OtroEvacuado);
            Motor.ValorParam(dcUpd, "TotalEvacuados", TotalEvacuados);
            Motor.ValorParam(dcUpd, "NumeroNoEvacuaron", NumeroNoEvacuaron);
            Motor.ValorParam(dcUpd, "MotivoNoEvacuaron", MotivoNoEvacuaron);
            Motor.ValorParam(dcUpd, "PersonasDiscapacidad", PersonasDiscapacidad);
            Motor.ValorParam(dcUpd, "CuantosDiscapacidad", CuantosDiscapacidad);
            Motor.ValorParam(dcUpd, "TipoDiscapacidad", TipoDiscapacidad);
            Motor.ValorParam(dcUpd, "SuministroPersonal", SuministroPersonal);
            Motor.ValorParam(dcUpd, "SuministroElementosEquipos", SuministroElementosEquipos);
            Motor.ValorParam(dcUpd, "Comentarios", Comentarios);
            Motor.ValorParam(dcUpd, "Recomendaciones", Recomendaciones);
            Motor.ValorParam(dcUpd, "CedulaEvaluador", CedulaEvaluador);
            Motor.ValorParam(dcUpd, "NombreEvaluador", NombreEvaluador);
            Motor.ValorParam(dcUpd, "CargoEvaluador", CargoEvaluador);
            Motor.ValorParam(dcUpd, "EntidadEvaluador", EntidadEvaluador);
            // The audit entry is written only after EjecutarNoQuery returns. If execution throws,
            // no trail is recorded.
            Motor.EjecutarNoQuery(dcUpd);
            Motor.Auditoria.Pista("SO", "SIMULACROEVALUACION_TSS", "U", sValorPista);
        }

        /// <summary>
        /// Loads the evaluation joined with its planning data into the "SIMULACROEVALUACION_TSS"
        /// table of dsPrincipal, which DataSource then exposes.
        /// </summary>
        public void Seleccionar(decimal CodRegistro)
        {
            string sValorPista = " CodRegistro=" + CodRegistro.ToString();
            Motor.Seguridad.Permiso("SIMULACROEVALUACION_TSS","S");
            Motor.ValorParam(dcSel, "CodRegistro", CodRegistro);
            Motor.CargarDatos(dsPrincipal, daDatos, "SIMULACROEVALUACION_TSS");
            Motor.Auditoria.Pista("SO", "SIMULACROEVALUACION_TSS", "S", sValorPista);
        }

        /// <summary>
        /// Removes the evaluation rows whose planning code equals CodRegistro, then logs a "D"
        /// audit entry.
        /// </summary>
        public void Borrar(decimal CodRegistro)
        {
            string sValorPista = " CodRegistro=" + CodRegistro.ToString();
            Motor.Seguridad.Permiso("SIMULACROEVALUACION_TSS","D");
            Motor.ValorParam(dcDel, "CodRegistro", CodRegistro);
            Motor.EjecutarNoQuery(dcDel);
            Motor.Auditoria.Pista("SO", "SIMULACROEVALUACION_TSS", "D", sValorPista);
        }

        /// <summary>
        /// Returns only a condition fragment in which each clause starts with " AND", so the caller
        /// must append it to a query that already has a WHERE clause. Arguments whose ToString is
        /// empty add nothing, so with all three empty the text is empty. For example, CodSeccional
        /// "5" with the other two empty gives " AND CODSECCIONAL = " plus a parameter marker
        /// holding "5".
        /// </summary>
        public IDbCommand CargarFiltro(object CodSeccional, object CodCiudad, object CodEdificio)
        {
            // A new command is created on each call and this class keeps no reference to it, so
            // the caller owns it.
            IDbCommand dcFiltro = Motor.CrearCommand(cnBD);
            {
                if (CodSeccional.ToString() != "")
                    dcFiltro.CommandText += " AND CODSECCIONAL = " + Motor.CrearParam(dcFiltro, "CODSECCIONAL", CodSeccional.ToString());
                // City and building values go through Motor.Sql.DividirParaLike, which returns the
                // clause text and adds its parameters to dcFiltro.
                if (CodCiudad.ToString() != "")
                    dcFiltro.CommandText += " AND " + Motor.Sql.DividirParaLike(CodCiudad.ToString(), "CODCIUDAD", dcFiltro);
                if (CodEdificio.ToString() != "")
                    dcFiltro.CommandText += " AND " + Motor.Sql.DividirParaLike(CodEdificio.ToString(), "CODEDIFICIO", dcFiltro);
                return dcFiltro;
            }
        }
        /// <summary>
        /// Reads the "Filtro" table of dsFiltro. That field must be assigned before this getter is
        /// used.
        /// </summary>
        public System.Data.DataTable DataSourceFiltro
        {
            get
            {
                return dsFiltro.Tables["Filtro"];
            }
        }
        #endregion


        /// <summary>
        /// Holds the rows from the last Seleccionar call. Before any load, the dataset may not
        /// contain this table.
        /// </summary>
        public System.Data.DataTable DataSource
        {
            get
            {
                return dsPrincipal.Tables["SIMULACROEVALUACION_TSS"] ;
            }
        }

        #region Metodos Actividad
        /// <summary>
        /// Adds one activity row. The caller supplies both keys; no key is generated here.
        /// </summary>
        public void InsertarActividad(object oCodigoRegistro, object oCodigoSimulacro, object oFechaHora, object oActividad, object oIdentificacionResponsable, object oNombreResponsable)
        {
            Motor.Seguridad.Permiso("SIMULACROEVALUACIONACT_TSS ","I");

            // dcInsDatos is shared with the other child-table inserts and deletes. Clearing its
            // parameters drops those left by the previous call before CrearParam adds this call's
            // parameters.
            dcInsDatos.Parameters.Clear();
            dcInsDatos.CommandText = "INSERT INTO SIMULACROEVALUACIONACT_TSS" + 
                                        " (" + "CODREGISTRO" + ", " + "CODSIMULACRO" + ", " + "FechaHora" + ", " + "Actividad" + ", " + "IdentificacionResponsable" + ", " + "NombreResponsable" + ") " + 
                                        " VALUES (" + Motor.CrearParam(dcInsDatos,"CODREGISTRO",oCodigoRegistro) + ", " + Motor.CrearParam(dcInsDatos,"CODSIMULACRO",oCodigoSimulacro) + ", " + Motor.CrearParam(dcInsDatos,"FechaHora",oFechaHora) + ", " + Motor.CrearParam(dcInsDatos,"Actividad",oActividad) + ", " + Motor.CrearParam(dcInsDatos,"IdentificacionResponsable",oIdentificacionResponsable) + ", " + Motor.CrearParam(dcInsDatos,"NombreResponsable",oNombreResponsable) + ")" ;
            Motor.EjecutarNoQuery(dcInsDatos);

            // This text is built only after the insert has run, from the same six arguments.
            string sValorPista = String.Format("CODREGISTRO={0},CODSIMULACRO={1},FechaHora={2},Actividad={3},IdentificacionResponsable={4},NombreResponsable={5}", oCodigoRegistro.ToString(), oCodigoSimulacro.ToString(), oFechaHora.ToString(), oActividad.ToString(), oIdentificacionResponsable.ToString(), oNombreResponsable.ToString());
            Motor.Auditoria.Pista("SO", "SIMULACROEVALUACIONACT_TSS ", "I", sValorPista);

        }

        /// <summary>
        /// Loads every activity of one drill into the "SIMULACROEVALUACIONACT_TSS" table. Unlike
        /// Seleccionar, it records no audit entry.
        /// </summary>
        public void CargarActividad(decimal oCodigoLista)
        {
            Motor.Seguridad.Permiso("SIMULACROEVALUACIONACT_TSS","S");

            // daDatosFecha was built on dcSelFechas, so rewriting this command's text switches
            // that adapter to the activity query. CargarEvaluacion does the same, so the two loads
            // can share the command without conflict.
            dcSelFechas.Parameters.Clear();
            dcSelFechas.CommandText = "SELECT CODREGISTRO, CODSIMULACRO, FechaHora, Actividad, IdentificacionResponsable, NombreResponsable\r\n" +
				"\t\t\t\tfrom  SIMULACROEVALUACIONACT_TSS\r\n" +
                "                where CODSIMULACRO = " + Motor.CrearParam(dcSelFechas, "CODSIMULACRO", oCodigoLista);

            Motor.CargarDatos(dsPrincipal, daDatosFecha, "SIMULACROEVALUACIONACT_TSS");

        }


        /// <summary>
        /// Holds the rows from the last CargarActividad call.
        /// </summary>
        public System.Data.DataTable DataSourceActividad
        {
            get
            {
                return dsPrincipal.Tables["SIMULACROEVALUACIONACT_TSS"];
            }
        }

        /// <summary>
        /// Deletes a single activity by its own CODREGISTRO, not by drill code.
        /// </summary>
        public void EliminarActividad(object oCodRegistro)
        {
            Motor.Seguridad.Permiso("SIMULACROEVALUACIONACT_TSS ", "D");

            dcInsDatos.Parameters.Clear();
            dcInsDatos.CommandText = "DELETE" +
                                     " FROM " + "SIMULACROEVALUACIONACT_TSS" + " " +
                                     " WHERE CODREGISTRO = " + Motor.CrearParam(dcInsDatos, "CODREGISTRO", oCodRegistro);

            Motor.EjecutarNoQuery(dcInsDatos);

            string sValorPista = String.Format("CODREGISTRO={0}", oCodRegistro.ToString());
            Motor.Auditoria.Pista("SO", "SIMULACROEVALUACIONACT_TSS ", "D", sValorPista);

        }

        #endregion 

        #region Metodos Evaluacion
        /// <summary>
        /// Adds one scored item for a drill. TipoEvaluacion and ItemEvaluacion should hold codes
        /// present in SIMULACROEMERGENCIATIPO_TSS, or CargarEvaluacion's inner joins will leave
        /// this row out.
        /// </summary>
        public void InsertarEvaluacion(object oCodigoRegistro, object oCodigoSimulacro, object oTipoEvaluacion, object oItemEvaluacion, object oResultado, object oObservacion)
        {
            Motor.Seguridad.Permiso("SIMULACROEVALUACIONCAL_TSS ", "I");

            dcInsDatos.Parameters.Clear();
            dcInsDatos.CommandText = "INSERT INTO SIMULACROEVALUACIONCAL_TSS" + 
                                        " (" + "CODREGISTRO" + ", " + "CODSIMULACRO" + ", " + "TipoEvaluacion" + ", " + "ItemEvaluacion" + ", " + "Resultado" + ", " + "Observacion" + ") " + 
                                        " VALUES (" + Motor.CrearParam(dcInsDatos,"CODREGISTRO",oCodigoRegistro) + ", " + Motor.CrearParam(dcInsDatos,"CODSIMULACRO",oCodigoSimulacro) + ", " + Motor.CrearParam(dcInsDatos,"TipoEvaluacion",oTipoEvaluacion) + ", " + Motor.CrearParam(dcInsDatos,"ItemEvaluacion",oItemEvaluacion) + ", " + Motor.CrearParam(dcInsDatos,"Resultado",oResultado) + ", " + Motor.CrearParam(dcInsDatos,"Observacion",oObservacion) + ")" ;
            Motor.EjecutarNoQuery(dcInsDatos);

            string sValorPista = String.Format("CODREGISTRO={0},CODSIMULACRO={1},TipoEvaluacion={2},ItemEvaluacion={3},Resultado={4},Observacion={5}", oCodigoRegistro.ToString(), oCodigoSimulacro.ToString(), oTipoEvaluacion.ToString(), oItemEvaluacion.ToString(), oResultado.ToString(), oObservacion.ToString());
            Motor.Auditoria.Pista("SO", "SIMULACROEVALUACIONCAL_TSS ", "I", sValorPista);

        }

        /// <summary>
        /// Loads every scored item of one drill into the "SIMULACROEVALUACIONCAL_TSS" table,
        /// reusing dcSelFechas and its adapter like CargarActividad.
        /// </summary>
        public void CargarEvaluacion(decimal oCodigoLista)
        {
            Motor.Seguridad.Permiso("SIMULACROEVALUACIONCAL_TSS","S");

            dcSelFechas.Parameters.Clear();
            // The classification table is joined twice under different aliases, so the type code
            // and the item code each get their own VALOR text (DescTipoEvaluacion,
            // DescItemValuacion). Rows come back grouped by type and then by item.
            dcSelFechas.CommandText = "SELECT t1.CODREGISTRO, t1.CODSIMULACRO, t1.TipoEvaluacion, t2.VALOR DescTipoEvaluacion, t1.ItemEvaluacion, t3.VALOR DescItemValuacion, t1.Resultado, t1.Observacion\r\n" +
				"\t\t\t\tfrom  SIMULACROEVALUACIONCAL_TSS t1\r\n" +
				"\t\t\t\tINNER JOIN SIMULACROEMERGENCIATIPO_TSS t2 ON (t1.TipoEvaluacion = t2.CODCLASIFICACION)\r\n" +
				"\t\t\t\tINNER JOIN SIMULACROEMERGENCIATIPO_TSS t3 ON (t1.ItemEvaluacion = t3.CODCLASIFICACION)\r\n" +
                "                where CODSIMULACRO = " + Motor.CrearParam(dcSelFechas, "CODSIMULACRO", oCodigoLista) + " ORDER BY TipoEvaluacion, ItemEvaluacion";

            Motor.CargarDatos(dsPrincipal, daDatosFecha, "SIMULACROEVALUACIONCAL_TSS");

        }


        /// <summary>
        /// Holds the rows from the last CargarEvaluacion call, including the two description
        /// columns.
        /// </summary>
        public System.Data.DataTable DataSourceEvaluacion
        {
            get
            {
                return dsPrincipal.Tables["SIMULACROEVALUACIONCAL_TSS"];
            }
        }

        /// <summary>
        /// Deletes a single scored item by its own CODREGISTRO, reusing dcInsDatos after clearing
        /// its parameters.
        /// </summary>
        public void EliminarEvaluacion(object oCodRegistro)
        {
            Motor.Seguridad.Permiso("SIMULACROEVALUACIONCAL_TSS ", "D");

            dcInsDatos.Parameters.Clear();
            dcInsDatos.CommandText = "DELETE" +
                                     " FROM " + "SIMULACROEVALUACIONCAL_TSS" + " " +
                                     " WHERE CODREGISTRO = " + Motor.CrearParam(dcInsDatos, "CODREGISTRO", oCodRegistro);

            Motor.EjecutarNoQuery(dcInsDatos);

            string sValorPista = String.Format("CODREGISTRO={0}", oCodRegistro.ToString());
            Motor.Auditoria.Pista("SO", "SIMULACROEVALUACIONCAL_TSS ", "D", sValorPista);

        }


        #endregion
    }
}
