/*
 * Reads and writes employee evaluation data through a database engine object (Motor): the list of
 * evaluated employees with their rated percentage, dropdown lists of model attributes, evidence
 * linked to attributes, compliance and attribute ratings, and follow-up notes. The constructor
 * creates one shared connection and builds fixed parameterized commands for the write paths. The
 * query methods build SQL text on each call and load it into dsDatos under the table "Datos",
 * which callers then read through Datos; the follow-up methods use DataSourceFiltro and DataSource
 * instead. Rating saves first run an existence query and then choose update or insert. Writes and
 * some reads record an audit entry through Motor.Auditoria.Pista with an operation letter.
 */
using EVROLIN.HG.BD;
using EvbeLio.ED.BD;
using System;
using System.Data;

namespace EvbeLio.EL.BD
{
    /// <summary>
    /// Descripción breve de EvaluacionEmpleadosBD.
    /// </summary>
    public class EvaluacionEmpleadosBD : BaseBD
    {
        #region Definiciones

        // Propiedades Seguimiento 
        private EvalEmpleadoSeguimientoDs dsEvalEmpleadoSeguimiento;
        /// <summary>
        /// Delete, select, insert and update commands for EvalEmpleadoSeguimiento_TED. Each one
        /// locates a row by the five columns CodEvaluacion, CodEmpleado, Secuencia, Fecha and Tipo,
        /// so callers must supply all five to reach a row.
        /// </summary>
        private IDbCommand dcDelSeg;
        /// <summary>
        /// dcSelSeg is wrapped by daDatosSeg in the constructor, so SeleccionarSeguimiento only has
        /// to set its parameter values before loading.
        /// </summary>
        private IDbCommand dcSelSeg;
        private IDbCommand dcInsSeg;
        private IDbCommand dcUpdSeg;

        /// <summary>
        /// Insert and delete commands for the attribute-evidence link table. Their key is the
        /// employee, evaluation, sequence, attribute and evidence codes.
        /// </summary>
        private IDbCommand dcInsEvi;
        /// <summary>
        /// Select command shared by Seleccionar, CargarDatosEmpleadoEvaluacion and the
        /// four-argument CargarFiltro. Each of these clears its parameters and replaces its text
        /// before use, so its constructor text is never what runs.
        /// </summary>
        private IDbCommand dcSel;
        private IDbCommand dcDelEvi;
        /// <summary>
        /// Update command for attribute ratings in EVALUACIONEMPLEADOATRIBUTO_TED;
        /// ActualizarCalificacionAtriubuto chooses between it and dcInsdCal.
        /// </summary>
        private IDbCommand dcupdCal;

        private IDbCommand dcInsdCal;

        // ===== Agregado para ver cumplimientos ========//
        private IDbCommand dcupdCum;
        /// <summary>
        /// Insert command for compliance ratings; ActualizarCalificacionCumplimiento chooses
        /// between it and dcupdCum.
        /// </summary>
        private IDbCommand dcInsdCum;
        // ==============================================//

        private IDbConnection cnBD;
        /// <summary>
        /// Single connection shared by every command this class creates, including the commands
        /// built fresh inside the query methods.
        /// </summary>
        private IDbDataAdapter daDatos;
        /// <summary>
        /// Adapter over dcSelSeg that loads follow-up rows into dsEvalEmpleadoSeguimiento.
        /// </summary>
        private IDbDataAdapter daDatosSeg;

        /// <summary>
        /// State used by CargarFiltro with object arguments. The command, adapter and typed DataSet
        /// are all rebuilt on each call.
        /// </summary>
        private IDbDataAdapter daFiltro;
        private IDbCommand dcSelFiltro;
        /// <summary>
        /// Command for the list queries (Consultarddl, ConsultaEvidencias,
        /// ConsultaEvidenciasAtributos, ConsultaCumplimientos). Each of these methods creates a new
        /// one on cnBD and disposes it after loading.
        /// </summary>
        private IDbCommand dcDatos;
        /// <summary>
        /// Result holder for the query methods. Each method replaces it with a new DataSet and
        /// loads a table named "Datos", so Datos exposes only the rows of the most recent query.
        /// </summary>
        private DataSet dsDatos;
        private DataSet dsFiltro;

        #endregion

        /// <summary>
        /// Creates the shared connection and the fixed commands and writes their SQL once.
        /// Motor.CrearParam returns the placeholder text that is spliced into each statement. Later
        /// methods fill the values with Motor.ValorParam under the same parameter names, so
        /// renaming a parameter in one place requires the same change in the other.
        /// </summary>
        public EvaluacionEmpleadosBD(Motor MotorBD)
            : base(MotorBD)
        {
            #region Acciones
            // *******************************   SEGUIMIENTO *************************************    
            dsEvalEmpleadoSeguimiento = new EvalEmpleadoSeguimientoDs();
            // *******************************                *************************************

            //Objetos

            #region Creacion Conexion, Command, DataSet Objetos

            //conexion para todparte
            cnBD = Motor.CrearConnection();

            dcInsEvi = Motor.CrearCommand(cnBD);
            dcSel = Motor.CrearCommand(cnBD);
            dcSelSeg = Motor.CrearCommand(cnBD);
            dcDelEvi = Motor.CrearCommand(cnBD);

            dcInsdCal = Motor.CrearCommand(cnBD);

            dcupdCal = Motor.CrearCommand(cnBD);


            // =========== Agregado para cumplimientos ============== //
            dcInsdCum = Motor.CrearCommand(cnBD);

            dcupdCum = Motor.CrearCommand(cnBD);
            // ==================================================== //


            daDatos = Motor.CrearDataAdapter(dcSel);
            // Built over dcSelSeg before that command's text is assigned below. The adapter wraps
            // the same command object, so the text set afterwards is what it runs.
            daDatosSeg = Motor.CrearDataAdapter(dcSelSeg);

            //Creando Objetos de Seguimiento
            dcDelSeg = Motor.CrearCommand(cnBD);
            dcInsSeg = Motor.CrearCommand(cnBD);

            dcUpdSeg = Motor.CrearCommand(cnBD);
            // Every key column must equal its parameter, with no partial matching. Rows with the
            // same evaluation and employee but another date or type are not returned.
            dcSelSeg.CommandText =

               "Select CodEvaluacion,CodEmpleado, Secuencia,Fecha,Tipo,Observaciones "

               + "from EvalEmpleadoSeguimiento_TED "

               + " where CodEvaluacion=" + Motor.CrearParam(dcSelSeg, "CodEvaluacion") + " "

               + "And CodEmpleado=" + Motor.CrearParam(dcSelSeg, "CodEmpleado") + " "

               + "And Secuencia=" + Motor.CrearParam(dcSelSeg, "Secuencia") + " "

               + "And Fecha=" + Motor.CrearParam(dcSelSeg, "Fecha") + " "

               + "And Tipo=" + Motor.CrearParam(dcSelSeg, "Tipo");

            // Deletes only the rows whose five key columns all equal the bound values.
            dcDelSeg.CommandText =

              "Delete from EvalEmpleadoSeguimiento_TED "

              + " where CodEvaluacion=" + Motor.CrearParam(dcDelSeg, "CodEvaluacion") + " "

               + "And CodEmpleado=" + Motor.CrearParam(dcDelSeg, "CodEmpleado") + " "

                + "And Secuencia=" + Motor.CrearParam(dcDelSeg, "Secuencia") + " "

                + "And Fecha=" + Motor.CrearParam(dcDelSeg, "Fecha") + " "

                 + "And Tipo=" + Motor.CrearParam(dcDelSeg, "Tipo");

            // Only Observaciones changes. The five key columns locate the row and cannot be edited
            // through this command.
            dcUpdSeg.CommandText =

                "Update EvalEmpleadoSeguimiento_TED set "

                + "Observaciones=" + Motor.CrearParam(dcUpdSeg, "Observaciones") + " "

                + "where CodEvaluacion=" + Motor.CrearParam(dcUpdSeg, "CodEvaluacion") + " "

               + "And CodEmpleado=" + Motor.CrearParam(dcUpdSeg, "CodEmpleado") + " "

               + "And Secuencia=" + Motor.CrearParam(dcUpdSeg, "Secuencia") + " "

               + "And Fecha=" + Motor.CrearParam(dcUpdSeg, "Fecha") + " "

               + "And Tipo=" + Motor.CrearParam(dcUpdSeg, "Tipo");


            #endregion

            #region Consultas
            //Insertar las Evidencias 


            dcInsEvi.CommandText = "insert into evalatributoevidencia_ted (codempleado,codevaluacion,secuencia,codatributo,codevidencia) values"

                      + "(" + Motor.CrearParam(dcInsEvi, "codempleado") + ","

                      + "" + Motor.CrearParam(dcInsEvi, "codevaluacion") + ","

                      + "" + Motor.CrearParam(dcInsEvi, "secuencia") + ","

                      + "" + Motor.CrearParam(dcInsEvi, "codatributo") + ","

                      + "" + Motor.CrearParam(dcInsEvi, "codevidencia") + ")";

            //Selecciona Los empleados a evaluar
            dcSel.CommandText =

                "";


            //Elimimar las Evidencias 


            dcDelEvi.CommandText =

                "Delete from evalatributoevidencia_ted " +

                " where " +

                " codempleado = " + Motor.CrearParam(dcDelEvi, "codempleado") + 

                " and codevaluacion = " + Motor.CrearParam(dcDelEvi, "codevaluacion") + 

                " and secuencia = " + Motor.CrearParam(dcDelEvi, "secuencia") + 

                " and codatributo = " + Motor.CrearParam(dcDelEvi, "codatributo") +

                " and codevidencia = " + Motor.CrearParam(dcDelEvi, "codevidencia");

            //Insertar las calificaciones

            dcInsdCal.CommandText =

                " insert INTO EVALUACIONEMPLEADOATRIBUTO_TED (" +

                "CODEVALUACION," +

                "CODMODELO," +

                "CODEMPLEADO," +

                "SECUENCIA," + 

                "CODATRIBUTO," +

                "CODATRIBUTOTIPO," +

                "PUNTAJE," +

                "CALIFICACION," +

                "OBSERVACIONES," +

                "FECHAEDICION " +

                " ) VALUES(" +

                "" + Motor.CrearParam(dcInsdCal, "CODEVALUACION") + "," +

                "" + Motor.CrearParam(dcInsdCal, "CODMODELO") + "," +

                "" + Motor.CrearParam(dcInsdCal, "CODEMPLEADO") + "," +

                "" + Motor.CrearParam(dcInsdCal, "SECUENCIA") + "," +

                "" + Motor.CrearParam(dcInsdCal, "CODATRIBUTO") + "," +

                "" + Motor.CrearParam(dcInsdCal, "CODATRIBUTOTIPO") + "," +

                "" + Motor.CrearParam(dcInsdCal, "PUNTAJE") + "," +

                "" + Motor.CrearParam(dcInsdCal, "CALIFICACION") + "," +

                "" + Motor.CrearParam(dcInsdCal, "OBSERVACIONES") + "," +

                "" + Motor.CrearParam(dcInsdCal, "FECHAEDICION") + ""

                + ")";

            //editar las calificaciones

            dcupdCal.CommandText =

                " UPDATE EVALUACIONEMPLEADOATRIBUTO_TED SET    CALIFICACION = " + Motor.CrearParam(dcupdCal, "CALIFICACION") + ", "

                + "fechaedicion= "+ Motor.CrearParam(dcupdCal, "FECHAEDICION") +", "

                + "observaciones= "+ Motor.CrearParam(dcupdCal, "OBSERVACIONES") +" "

                + "where "

                + "CODEVALUACION=" + Motor.CrearParam(dcupdCal, "CODEVALUACION") + " and "

                + "CODATRIBUTO=" + Motor.CrearParam(dcupdCal, "CODATRIBUTO") + " and "

                + "CODEMPLEADO=" + Motor.CrearParam(dcupdCal, "CODEMPLEADO") + " and "

                + "SECUENCIA=" + Motor.CrearParam(dcupdCal, "SECUENCIA");

            // ======================== Nuevo => Agregar Cumplimientos ========================//

            dcInsdCum.CommandText =

                " insert INTO EVALEMPLEADOCUMPLIMIENTO_TED ("

                + "CODEVALUACION,"

                + "CODEMPLEADO,"

                + "SECUENCIA,"

                + "CODATRIBUTO,"

                + "CODCUMPLIMIENTO,"

                + "CALIFICACION"

                + ") VALUES("

                + "" + Motor.CrearParam(dcInsdCum, "CODEVALUACION") + ","

                + "" + Motor.CrearParam(dcInsdCum, "CODEMPLEADO") + ","

                + "" + Motor.CrearParam(dcInsdCum, "SECUENCIA") + ","

                + "" + Motor.CrearParam(dcInsdCum, "CODATRIBUTO") + ","

                + "" + Motor.CrearParam(dcInsdCum, "CODCUMPLIMIENTO") + ","

                + "" + Motor.CrearParam(dcInsdCum, "CALIFICACION") + ""

                + ")";


            //Editar Cumplimiento

            dcupdCum.CommandText =

                " UPDATE EVALEMPLEADOCUMPLIMIENTO_TED SET    "

                + "CALIFICACION = " + Motor.CrearParam(dcupdCum, "CALIFICACION") + " "

                + "where "

                + "CODEVALUACION=" + Motor.CrearParam(dcupdCum, "CODEVALUACION") + " and "

                + "CODATRIBUTO=" + Motor.CrearParam(dcupdCum, "CODATRIBUTO") + " and "

                + "CODEMPLEADO=" + Motor.CrearParam(dcupdCum, "CODEMPLEADO") + " and "

                + "CODCUMPLIMIENTO=" + Motor.CrearParam(dcupdCum, "CODCUMPLIMIENTO") + " and "

                + "SECUENCIA=" + Motor.CrearParam(dcupdCum, "SECUENCIA");

            // ================================================================================//

            //Insertar Seguimiento

            dcInsSeg.CommandText =

               "Insert into EvalEmpleadoSeguimiento_TED"

               + "(CodEvaluacion,CodEmpleado, Secuencia,Fecha,Tipo,Observaciones) "

               + "values"

               + "(" + Motor.CrearParam(dcInsSeg, "CodEvaluacion") + "," + Motor.CrearParam(dcInsSeg, "CodEmpleado") + ","

               + "" + Motor.CrearParam(dcInsSeg, "Secuencia") + "," + Motor.CrearParam(dcInsSeg, "Fecha") + ","

               + "" + Motor.CrearParam(dcInsSeg, "Tipo") + "," + Motor.CrearParam(dcInsSeg, "Observaciones") + ")";



            #endregion


            #endregion
        }

        #region Metodos

        #endregion

        #region metodo Seleccionar
        /// <summary>
        /// Loads the evaluated-employee list from evaluacionempleado2_ved into dsDatos table
        /// "Datos". The version flag always filters; evaluation, evaluator and employee filters are
        /// optional. A parameter is created only when its filter is added, so the SQL text and the
        /// bound parameters stay in step. PorcentajeEvaluado is the share of model attributes
        /// already rated, rounded to two decimals.
        /// </summary>
        public void Seleccionar(string Codevaluacion, string CodEvaluador, string Codempleado, string EsversionAnterior)
        {
            this.dsDatos = new DataSet();

            // dcSel is shared and CrearParam adds parameters to it, so parameters left by an
            // earlier query are cleared first. Without this, stale parameters would remain bound
            // to the new text.
            this.dcSel.Parameters.Clear();

            // Percentage example: 3 attributes evaluated out of a model of 4 gives round(3*100/4,
            // 2) = 75. A model count of 0 yields 0 instead of dividing by zero.
            string commandText = "SELECT codempleado,nombreevaluado,dependencia,evaluacionorigen, case when atributosmodelo = 0 then 0 else round(atributosevaluados*100/atributosmodelo,2) end  PorcentajeEvaluado, Secuencia FROM evaluacionempleado2_ved "
                        + "where ESVERSIONANTERIOR =" + this.Motor.CrearParam(this.dcSel, "EsversionAnterior") + " ";
            // The version flag is part of every query this method builds. A null argument is bound
            // as an empty string.
            this.Motor.ValorParam(this.dcSel, "EsversionAnterior", EsversionAnterior ?? "");

            // Only the exact empty string skips a filter. A blank string such as " " is sent as a
            // value; the four-argument CargarFiltro skips blanks instead.
            if (Codevaluacion != "")
            {
                commandText = commandText + " and CODEVALUACION = " + this.Motor.CrearParam(this.dcSel, "Codevaluacion");
                this.Motor.ValorParam(this.dcSel, "Codevaluacion", Codevaluacion);
            }


            if (CodEvaluador != "")
            {
                commandText = commandText + " and CODEMPLEADOEVALUADOR = " + this.Motor.CrearParam(this.dcSel, "CodEvaluador");
                this.Motor.ValorParam(this.dcSel, "CodEvaluador", CodEvaluador);
            }

            if (Codempleado != "")
            {
                commandText = commandText + " and codempleado = " + this.Motor.CrearParam(this.dcSel, "Codempleado");
                this.Motor.ValorParam(this.dcSel, "Codempleado", Codempleado);
            }

            // The audit text holds the three optional filter arguments; the version flag is not
            // included.
            string colVals = " Codevaluacion=" + Codevaluacion.ToString() + " CodEvaluador=" + CodEvaluador.ToString() + " Codempleado=" + Codempleado.ToString();

            this.dcSel.CommandText = commandText;
            // A new adapter is built over dcSel after its text is set. The load then fills "Datos"
            // in the fresh DataSet.
            this.daDatos = Motor.CrearDataAdapter(this.dcSel);


            this.Motor.CargarDatos(this.dsDatos, this.daDatos, "Datos");
            // Records a select ("S") audit entry with zero as the first argument.
            this.Motor.Auditoria.Pista(decimal.Zero, "ED", "Evaluacioempleado2", "S", colVals);
        }
        #endregion

        #region metodo CargarDatosEmpleado

        /// <summary>
        /// Builds "Select &lt;select&gt; From evaluacionempleado2_ved" and adds the where and order
        /// clauses verbatim from the arguments. An empty string omits that clause. Example: select
        /// "codempleado, secuencia", where "" and order "codempleado" give Select codempleado,
        /// secuencia From evaluacionempleado2_ved Order By codempleado. No parameters are bound, so
        /// any values must already be written into the where text.
        /// </summary>
        public void CargarDatosEmpleadoEvaluacion(string select, string @where, string order)
        {
            this.dsDatos = new DataSet();
            string str = "Select " + select;
            str = str + " From evaluacionempleado2_ved ";
            if (@where != "")
                str = str + " where " + @where;
            if (order != "")
                str = str + " Order By " + order;
            string colVals = select;

            // Parameters left by Seleccionar or CargarFiltro have no placeholders in this text, so
            // they are cleared before it is assigned.
            this.dcSel.Parameters.Clear();
            this.dcSel.CommandText = str;
            this.daDatos = Motor.CrearDataAdapter(this.dcSel);

            this.Motor.CargarDatos(this.dsDatos, this.daDatos, "Datos");
            // Only the column list goes into the audit entry; the where and order texts are not
            // recorded.
            this.Motor.Auditoria.Pista(decimal.Zero, "EL", "evaluacionempleado2_ved", "S", colVals);
        }
        #endregion

        #region Validar Empleados a Evaluar


        /// <summary>
        /// Returns the empleado column of empleado_vipp for the given employee code, converted to
        /// text. The scalar read gets "" as LeerEscalar's second argument, and a null code is bound
        /// as an empty string.
        /// </summary>
        public String ValidaEmpleado(String codEmpleado)
        {
            String descripcion = "";

            // Uses a new command on the shared connection so the prebuilt commands and their
            // parameters are left untouched.
            IDbCommand dcConsulta = this.Motor.CrearCommand(this.cnBD);

            dcConsulta.CommandText =

             "select empleado from empleado_vipp where codempleado =" + this.Motor.CrearParam(dcConsulta, "codempleado");

            this.Motor.ValorParam(dcConsulta, "codempleado", codEmpleado ?? "");


            descripcion = (this.Motor.LeerEscalar(dcConsulta, "")).ToString();

            return descripcion;
        }

        #endregion

        #region  ********************************************** METODO PARA CARGAR DDL ***********************************************

        /// <summary>
        /// Table "Datos" of whatever query last loaded dsDatos. dsDatos is not set in the
        /// constructor, so reading this before any query runs throws a NullReferenceException.
        /// </summary>
        public DataTable Datos
        {
            get
            {
                return this.dsDatos.Tables["Datos"];
            }
        }


        /// <summary>
        /// Fills "Datos" with Codigo/Descripcion pairs from evaluacionmodeloatributo_ved for
        /// cascading lists. ddl "G" lists the model's attribute groups, "T" the attribute types
        /// within CODATRIBUTOGRUPO, and "A" the attributes within that group and type, adding
        /// ESCUALIFICABLE. GROUP BY removes repeated view rows, so each code and description pair
        /// appears once. Any other ddl value matches no branch and leaves the query text empty. The
        /// "0" defaults for group and type are bound exactly as given.
        /// </summary>
        public void Consultarddl
              (String codModelo, String ddl = "G", String CODATRIBUTOGRUPO = "0", String CODATRIBUTOTIPO = "0")
        {
            String strConsulta = "";

            // A new command is created on each call. Its parameters are therefore only those
            // created in the branch that runs below.
            this.dcDatos = Motor.CrearCommand(cnBD);

            if (ddl == "G")
            {

                strConsulta = "SELECT  CODATRIBUTOGRUPO Codigo,ATRIBUTOGRUPO Descripcion ";

                strConsulta = strConsulta + " FROM evaluacionmodeloatributo_ved ";

                strConsulta = strConsulta + " where CODMODELO = " + Motor.CrearParam(this.dcDatos, "CODMODELO") + " ";

                strConsulta = strConsulta + "group by CODATRIBUTOGRUPO,ATRIBUTOGRUPO ";

                // A null model code is bound as an empty string. The group and type arguments in
                // the other branches are passed through unchanged.
                Motor.ValorParam(this.dcDatos, "CODMODELO", codModelo ?? "");

            }
            else if (ddl == "T")
            {

                strConsulta = "SELECT  CODATRIBUTOTIPO Codigo,ATRIBUTOTIPO Descripcion ";

                strConsulta = strConsulta + " FROM evaluacionmodeloatributo_ved ";

                strConsulta = strConsulta + "where CODMODELO = " + Motor.CrearParam(this.dcDatos, "CODMODELO") + " ";

                strConsulta = strConsulta + " AND CODATRIBUTOGRUPO = " + Motor.CrearParam(this.dcDatos, "CODATRIBUTOGRUPO") + " ";

                strConsulta = strConsulta + "group by CODATRIBUTOTIPO,ATRIBUTOTIPO ";

                Motor.ValorParam(this.dcDatos, "CODMODELO", codModelo ?? "");

                Motor.ValorParam(this.dcDatos, "CODATRIBUTOGRUPO", CODATRIBUTOGRUPO);

            }
            else if (ddl == "A")
            {

                strConsulta = "SELECT  CODATRIBUTO Codigo,ATRIBUTO Descripcion, ESCUALIFICABLE ";

                strConsulta = strConsulta + " FROM evaluacionmodeloatributo_ved ";

                strConsulta = strConsulta + "where CODMODELO = " + Motor.CrearParam(this.dcDatos, "CODMODELO") + " ";

                strConsulta = strConsulta + " AND CODATRIBUTOGRUPO = " + Motor.CrearParam(this.dcDatos, "CODATRIBUTOGRUPO");

                strConsulta = strConsulta + " AND CODATRIBUTOTIPO = " + Motor.CrearParam(this.dcDatos, "CODATRIBUTOTIPO") + " ";

                strConsulta = strConsulta + "group by CODATRIBUTO,ATRIBUTO,ESCUALIFICABLE ";

                Motor.ValorParam(this.dcDatos, "CODMODELO", codModelo ?? "");

                Motor.ValorParam(this.dcDatos, "CODATRIBUTOGRUPO", CODATRIBUTOGRUPO);

                Motor.ValorParam(this.dcDatos, "CODATRIBUTOTIPO", CODATRIBUTOTIPO);

            }


            this.dsDatos = new DataSet();

            this.daDatos = Motor.CrearDataAdapter(this.dcDatos);


            // The text is assigned to the same command object the adapter was just built on,
            // before the load that executes it.
            this.dcDatos.CommandText = strConsulta;


            this.Motor.CargarDatos(this.dsDatos, this.daDatos, "Datos");


            this.dcDatos.Dispose();

            this.dsDatos.Dispose();
        }

        #endregion


        #region ***************** CONSULTA EVIDENCIAS *****************

        /// <summary>
        /// Lists the evidence registered for one employee in one evaluation and sequence, as
        /// Codigo/Descripcion rows in "Datos". All three values are equality filters, so each must
        /// be supplied to get rows.
        /// </summary>
        public void ConsultaEvidencias(String codEvaluacion, String codEmpleado, String secuencia)
        {
            String strConsulta = "";

            this.dcDatos = Motor.CrearCommand(cnBD);


            strConsulta = "SELECT  CODEVIDENCIA Codigo,EVIDENCIA Descripcion ";

            strConsulta = strConsulta + " FROM evalevidenciaempleado_ted ";

            strConsulta = strConsulta + " where CODEVALUACION = " + Motor.CrearParam(this.dcDatos, "CODEVALUACION") + " ";

            strConsulta = strConsulta + " and CODEMPLEADO = " + Motor.CrearParam(this.dcDatos, "CODEMPLEADO") + " ";

            strConsulta = strConsulta + " and SECUENCIA = " + Motor.CrearParam(this.dcDatos, "SECUENCIA") + " ";

            Motor.ValorParam(this.dcDatos, "CODEVALUACION", codEvaluacion);

            Motor.ValorParam(this.dcDatos, "CODEMPLEADO", codEmpleado);

            Motor.ValorParam(this.dcDatos, "SECUENCIA", secuencia);


            this.dsDatos = new DataSet();

            this.daDatos = Motor.CrearDataAdapter(this.dcDatos);


            this.dcDatos.CommandText = strConsulta;


            this.Motor.CargarDatos(this.dsDatos, this.daDatos, "Datos");


            this.dcDatos.Dispose();

            this.dsDatos.Dispose();
        }

        #endregion

        #region ***************** CONSULTA EVIDENCIAS ATRIBUTOS*****************
        /// <summary>
        /// Lists the evidence linked to one attribute. evalatributoevidencia_ted gives the codes,
        /// evalevidenciaempleado_ted the description and type code, and evidenciatipo_ted the type
        /// name. The inner joins drop links whose evidence or type row is missing. The employee
        /// filter applies to the evidence table, while evaluation, sequence and attribute filter
        /// the link table.
        /// </summary>
        public void ConsultaEvidenciasAtributos(String codEvaluacion, String CodEmpleado, String secuencia, String atributo)
        {
            String strConsulta = "";

            this.dcDatos = Motor.CrearCommand(cnBD);

            strConsulta = " select eae.codevidencia, eee.evidencia Evidencia,et.evidenciatipo EvidenciaTipo  ";

            strConsulta += " from evalatributoevidencia_ted eae ";

            strConsulta += " inner join evalevidenciaempleado_ted eee on eae.codevidencia = eee.codevidencia ";

            strConsulta += " inner join evidenciatipo_ted et on eee.codevidenciatipo = et.codevidenciatipo ";

            strConsulta += " where ";

            strConsulta = strConsulta + " eae.CODEVALUACION = " + Motor.CrearParam(this.dcDatos, "CODEVALUACION") + " ";

            strConsulta = strConsulta + " and eee.CODEMPLEADO = " + Motor.CrearParam(this.dcDatos, "CODEMPLEADO") + " ";

            strConsulta = strConsulta + " and eae.secuencia = " + Motor.CrearParam(this.dcDatos, "SECUENCIA") + " ";

            strConsulta = strConsulta + " and eae.codatributo = " + Motor.CrearParam(this.dcDatos, "CODATRIBUTO") + " ";

            Motor.ValorParam(this.dcDatos, "CODEVALUACION", codEvaluacion);

            Motor.ValorParam(this.dcDatos, "CODEMPLEADO", CodEmpleado);

            Motor.ValorParam(this.dcDatos, "SECUENCIA", secuencia);

            Motor.ValorParam(this.dcDatos, "CODATRIBUTO", atributo);


            this.dsDatos = new DataSet();

            this.daDatos = Motor.CrearDataAdapter(this.dcDatos);


            this.dcDatos.CommandText = strConsulta;


            this.Motor.CargarDatos(this.dsDatos, this.daDatos, "Datos");


            this.dcDatos.Dispose();

            this.dsDatos.Dispose();
        }
        #endregion

        #region ***************** INSERTAR ****************

        /// <summary>
        /// Links one evidence to an attribute of an employee's evaluation through the prebuilt
        /// dcInsEvi. The "I" audit entry is written only after the insert call returns.
        /// </summary>
        public void InsertarEvidenciaAtributo(String codEvaluacion, String codEmpleado, String secuencia, String codAtributo, String codEvidencia)
        {
            try
            {

                // The audit text is built from all five key values before any parameter is bound.
                string colvals = " codempleado=" + codEmpleado.ToString() +
                               " codevaluacion=" + codEvaluacion.ToString() +
                               " secuencia=" + secuencia.ToString() +
                               " codatributo=" + codAtributo.ToString() +
                               " codevidencia=" + codEvidencia;

                Motor.ValorParam(dcInsEvi, "codempleado", codEmpleado);

                Motor.ValorParam(dcInsEvi, "codevaluacion", codEvaluacion);

                Motor.ValorParam(dcInsEvi, "secuencia", secuencia);

                Motor.ValorParam(dcInsEvi, "codatributo", codAtributo);

                Motor.ValorParam(dcInsEvi, "codevidencia", codEvidencia);


                Motor.EjecutarNoQuery(dcInsEvi);


                this.Motor.Auditoria.Pista(decimal.Zero, "EL", "evalatributoevidencia_ted", "I", colvals);
            }
            catch (Exception)
            { }
        }


        #endregion

        #region ***************** ELIMINAR ****************
        /// <summary>
        /// Removes the link row matching all five codes and then records a "D" audit entry. There
        /// is no try block here, so an error from the delete propagates and the audit call is not
        /// reached.
        /// </summary>
        public void EliminarEvidenciaAtributo(String codEvaluacion, String codEmpleado, String secuencia, String codAtributo, String codEvidencia)
        {
            string colvals = " codempleado=" + codEmpleado.ToString() +
                                " codevaluacion=" + codEvaluacion.ToString() +
                                " secuencia=" + secuencia.ToString() +
                                " codatributo=" + codAtributo.ToString() +
                                " codevidencia=" + codEvidencia;

            Motor.ValorParam(dcDelEvi, "codempleado", codEmpleado);

            Motor.ValorParam(dcDelEvi, "codevaluacion", codEvaluacion);

            Motor.ValorParam(dcDelEvi, "secuencia", secuencia);

            Motor.ValorParam(dcDelEvi, "codatributo", codAtributo);

            Motor.ValorParam(dcDelEvi, "codevidencia", codEvidencia);

            Motor.EjecutarNoQuery(dcDelEvi);


            this.Motor.Auditoria.Pista(decimal.Zero, "EL", "evalatributoevidencia_ted", "D", colvals);
        }
        #endregion

        #region ***************** CONSULTA de Cumplimientos y Calificaciones de Cumplimientos *****************

        /// <summary>
        /// Lists every compliance item defined for a charge, attribute and level in
        /// ATRIBUTOCUMPLIMIENTO_TED, with its description and the employee's current rating. The
        /// rating table is left-joined with the evaluation, employee and sequence conditions inside
        /// the ON clause, so items not yet rated still appear. NVL turns their missing rating into
        /// '0'. Placing those conditions in WHERE instead would drop every unrated item.
        /// </summary>
        public void ConsultaCumplimientos(String codEvaluacion, String codEmpleado, String secuencia, String codCargoEmpresa, String codNivel, String codAtributo)
        {
            String strConsulta = "";

            this.dcDatos = Motor.CrearCommand(cnBD);

            strConsulta =

                "select ac.codcumplimiento, c.cumplimiento, NVL(eec.calificacion, '0') calificacion ";

            strConsulta = strConsulta + " from ATRIBUTOCUMPLIMIENTO_TED ac ";

            strConsulta = strConsulta + " inner join cumplimiento_ted c on ac.codcumplimiento= c.codcumplimiento ";

            strConsulta = strConsulta + " left join evalempleadocumplimiento_ted eec";

            strConsulta = strConsulta + " on eec.codatributo=ac.codatributo and eec.codcumplimiento=ac.codcumplimiento ";

            strConsulta = strConsulta + " and eec.codevaluacion= " + Motor.CrearParam(this.dcDatos, "codevaluacion");

            strConsulta = strConsulta + " and eec.codempleado=" + Motor.CrearParam(this.dcDatos, "codempleado");

            strConsulta = strConsulta + " and eec.secuencia= " + Motor.CrearParam(this.dcDatos, "secuencia");

            // These filters apply to the defined items themselves, so they decide which compliance
            // rows appear at all.
            strConsulta = strConsulta + " WHERE ac.CODCARGOEMPRESA = " + Motor.CrearParam(this.dcDatos, "codcargoempresa") + " AND ac.CODATRIBUTO =" + Motor.CrearParam(this.dcDatos, "codatributo") + " AND ac.CODNIVEL = " + Motor.CrearParam(this.dcDatos, "codnivel");

            Motor.ValorParam(this.dcDatos, "codevaluacion", codEvaluacion);

            Motor.ValorParam(this.dcDatos, "codempleado", codEmpleado);

            Motor.ValorParam(this.dcDatos, "secuencia", secuencia);

            Motor.ValorParam(this.dcDatos, "codcargoempresa", codCargoEmpresa);

            Motor.ValorParam(this.dcDatos, "codatributo", codAtributo);

            Motor.ValorParam(this.dcDatos, "codnivel", codNivel);


            this.dsDatos = new DataSet();

            this.daDatos = Motor.CrearDataAdapter(this.dcDatos);


            this.dcDatos.CommandText = strConsulta;


            this.Motor.CargarDatos(this.dsDatos, this.daDatos, "Datos");


            this.dcDatos.Dispose();

            this.dsDatos.Dispose();
        }


        #endregion

        #region ***************** Actualizar Calificación Cumplimientos *****************

        /// <summary>
        /// Saves one compliance rating as an upsert. The existence query decides between dcupdCum,
        /// which changes only CALIFICACION, and dcInsdCum, which creates the row. For example, a
        /// lookup that finds the row returns 'x', which leads to an update and a "U" audit entry; a
        /// "0" result leads to an insert and an "I" entry.
        /// </summary>
        public void ActualizarCalificacionCumplimiento(String CodEmpleado, String CodEvaluacion, String CodAtributo, String Secuencia, String CodCumplimento, String Calificacion)
        {
            string colvals = " CODEVALUACION=" + CodEvaluacion.ToString() +
                             "CODEMPLEADO=" + CodEmpleado.ToString() +
                             "SECUENCIA=" + Secuencia.ToString() +
                             "CODATRIBUTO=" + CodAtributo.ToString() +
                             "CODCUMPLIMIENTO=" + CodCumplimento.ToString() +
                             "CALIFICACION=" + Calificacion.ToString();

            // The lookup selects the literal 'x' for a match and passes "0" to LeerEscalar as its
            // default. Only a "0" result takes the insert path.
            string existe = ExisteCalificacionCumplimiento(CodEmpleado, CodEvaluacion, CodAtributo, Secuencia, CodCumplimento);

            if (existe != "0")
            {
                Motor.ValorParam(dcupdCum, "CODEVALUACION", CodEvaluacion);
                Motor.ValorParam(dcupdCum, "CODEMPLEADO", CodEmpleado);
                Motor.ValorParam(dcupdCum, "SECUENCIA", Secuencia);
                Motor.ValorParam(dcupdCum, "CODATRIBUTO", CodAtributo);
                Motor.ValorParam(dcupdCum, "CODCUMPLIMIENTO", CodCumplimento);
                Motor.ValorParam(dcupdCum, "CALIFICACION", Calificacion);

                Motor.EjecutarNoQuery(dcupdCum);

                this.Motor.Auditoria.Pista(decimal.Zero, "EL", "EVALEMPLEADOCUMPLIMIENTO_TED", "U", colvals);
            }
            else
            {
                Motor.ValorParam(dcInsdCum, "CODEVALUACION", CodEvaluacion);
                Motor.ValorParam(dcInsdCum, "CODEMPLEADO", CodEmpleado);
                Motor.ValorParam(dcInsdCum, "SECUENCIA", Secuencia);
                Motor.ValorParam(dcInsdCum, "CODATRIBUTO", CodAtributo);
                Motor.ValorParam(dcInsdCum, "CODCUMPLIMIENTO", CodCumplimento);
                Motor.ValorParam(dcInsdCum, "CALIFICACION", Calificacion);

                Motor.EjecutarNoQuery(dcInsdCum);

                this.Motor.Auditoria.Pista(decimal.Zero, "EL", "EVALEMPLEADOCUMPLIMIENTO_TED", "I", colvals);
            }
        }

        #endregion

        #region *********************************** Destructor ***********************************
        /// <summary>
        /// When disposing is true, releases the connection, the shared select, evidence and
        /// attribute-update commands, and the follow-up DataSet and commands. The fields are set to
        /// null in both cases, with the base class disposed between the two groups of assignments.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.cnBD.Dispose();

                this.dcDelEvi.Dispose();
                this.dcInsEvi.Dispose();
                this.dcupdCal.Dispose();
                this.dcSel.Dispose();

                //Destruccion Seg
                this.dsEvalEmpleadoSeguimiento.Dispose();
                this.dcDelSeg.Dispose();
                this.dcSelSeg.Dispose();
                this.dcInsSeg.Dispose();
                this.dcUpdSeg.Dispose();
            }

            this.cnBD = null;

            this.dcInsEvi = null;
            this.dcDelEvi = null;
            this.dcupdCal = null;
            this.dcSel = null;
            //Destruccion Seg
            base.Dispose(disposing);
            this.dsEvalEmpleadoSeguimiento = null;
            this.dcDelSeg = null;
            this.dcSelSeg = null;
            this.dcInsSeg = null;
            this.dcUpdSeg = null;

        }
        #endregion

        #region ***************** ACTUALIZAR CALIFICACION ATRIBUTOS ****************

        /// <summary>
        /// Saves one attribute rating as an upsert keyed by evaluation, attribute, employee and
        /// sequence. An existing row gets only CALIFICACION, OBSERVACIONES and FECHAEDICION
        /// rewritten. modelo, attribute type and puntaje are written only when the row is first
        /// inserted. calificacion is bound as a decimal and fechaedit as a DateTime; the other
        /// values are bound as strings.
        /// </summary>
        public void ActualizarCalificacionAtriubuto(String modelo, String codEvaluacion, String codEmpleado, String secuencia, String codAtributo, String codAtriubutoTipo, String puntaje, decimal calificacion, String observacion, DateTime fechaedit)
        {

            // All ten arguments go into the audit text whichever path runs. A null string argument
            // makes its ToString throw before any database call.
            string colvals = " CODEVALUACION=" + codEvaluacion.ToString() +
                             "modelo=" + modelo.ToString() +
                             "CODEMPLEADO=" + codEmpleado.ToString() +
                             "SECUENCIA=" + secuencia.ToString() +
                             "CODATRIBUTO=" + codAtributo.ToString() +
                             "CODATRIBUTOTIPO=" + codAtriubutoTipo.ToString() +
                             "PUNTAJE=" + puntaje.ToString() +
                             "CALIFICACION=" + calificacion.ToString() +
                             "OBSERVACIONES=" + observacion.ToString() +
                             "FECHAEDICION=" + fechaedit.ToString();

            // Passes the arguments in the probe's own order (employee, evaluation, attribute,
            // sequence); a different order from this method's signature.
            string existe = ExisteCalificacionAtriubuto(codEmpleado, codEvaluacion, codAtributo, secuencia);

            if (existe != "0")
            {
                //Actualizar
                Motor.ValorParam(dcupdCal, "CODEVALUACION", codEvaluacion);

                Motor.ValorParam(dcupdCal, "CODEMPLEADO", codEmpleado);

                Motor.ValorParam(dcupdCal, "SECUENCIA", secuencia);

                Motor.ValorParam(dcupdCal, "CODATRIBUTO", codAtributo);

                Motor.ValorParam(dcupdCal, "CALIFICACION", calificacion);

                Motor.ValorParam(dcupdCal, "OBSERVACIONES", observacion);

                Motor.ValorParam(dcupdCal, "FECHAEDICION", fechaedit);

                Motor.EjecutarNoQuery(dcupdCal);

                this.Motor.Auditoria.Pista(decimal.Zero, "EL", "EVALUACIONEMPLEADOATRIBUTO_TED", "U", colvals);
            }
            else
            {
                //Insertar
                Motor.ValorParam(dcInsdCal, "CODEVALUACION", codEvaluacion);

                Motor.ValorParam(dcInsdCal, "CODMODELO", modelo);

                Motor.ValorParam(dcInsdCal, "CODEMPLEADO", codEmpleado);

                Motor.ValorParam(dcInsdCal, "SECUENCIA", secuencia);

                Motor.ValorParam(dcInsdCal, "CODATRIBUTO", codAtributo);

                Motor.ValorParam(dcInsdCal, "CODATRIBUTOTIPO", codAtriubutoTipo);

                Motor.ValorParam(dcInsdCal, "PUNTAJE", puntaje);

                Motor.ValorParam(dcInsdCal, "CALIFICACION", calificacion);

                Motor.ValorParam(dcInsdCal, "OBSERVACIONES", observacion);

                Motor.ValorParam(dcInsdCal, "FECHAEDICION", fechaedit);

                Motor.EjecutarNoQuery(dcInsdCal);

                this.Motor.Auditoria.Pista(decimal.Zero, "EL", "EVALUACIONEMPLEADOATRIBUTO_TED", "I", colvals);
            }
        }
        #endregion

        #region ***************** Existe Calificacion de Atriubutos *****************
        /// <summary>
        /// Existence probe used by ActualizarCalificacionAtriubuto. It selects the literal 'x' for
        /// a matching rating row and passes "0" to LeerEscalar as the default.
        /// </summary>
        public String ExisteCalificacionAtriubuto(String CodEmpleado,
                                      String CodEvaluacion,
                                      String CodAtributo,
                                      String Secuencia)
        {
            IDbCommand dcConsulta = Motor.CrearCommand(cnBD);
            dcConsulta.CommandText = "select 'x' from evaluacionempleadoatributo_ted where CODEVALUACION=" + Motor.CrearParam(dcConsulta, "CODEVALUACION") + " and CODATRIBUTO=" + Motor.CrearParam(dcConsulta, "CODATRIBUTO") + "  and CODEMPLEADO=" + Motor.CrearParam(dcConsulta, "CODEMPLEADO") + "  and SECUENCIA=" + Motor.CrearParam(dcConsulta, "SECUENCIA") + " ";
            Motor.ValorParam(dcConsulta, "CODEVALUACION", CodEvaluacion);
            Motor.ValorParam(dcConsulta, "CODATRIBUTO", CodAtributo);
            Motor.ValorParam(dcConsulta, "CODEMPLEADO", CodEmpleado);
            Motor.ValorParam(dcConsulta, "SECUENCIA", Secuencia);

            // The cast expects a text scalar, which both 'x' and the "0" default are.
            string variable = (string)Motor.LeerEscalar(dcConsulta, "0");
            return variable;
        }
        #endregion

        #region ***************  Existe Calificacion de Desempeño ***************
        /// <summary>
        /// Runs the same query, with the same four-part key, as ExisteCalificacionAtriubuto and
        /// returns the same kind of result.
        /// </summary>
        public String ExisteCalificacionDesempeño(String CodEmpleado,
                                      String CodEvaluacion,
                                      String CodAtributo,
                                      String Secuencia)
        {
            IDbCommand dcConsulta = Motor.CrearCommand(cnBD);
            dcConsulta.CommandText = "select 'x' from evaluacionempleadoatributo_ted where CODEVALUACION=" + Motor.CrearParam(dcConsulta, "CODEVALUACION") + " and CODATRIBUTO=" + Motor.CrearParam(dcConsulta, "CODATRIBUTO") + "  and CODEMPLEADO=" + Motor.CrearParam(dcConsulta, "CODEMPLEADO") + "  and SECUENCIA=" + Motor.CrearParam(dcConsulta, "SECUENCIA") + " ";
            Motor.ValorParam(dcConsulta, "CODEVALUACION", CodEvaluacion);
            Motor.ValorParam(dcConsulta, "CODATRIBUTO", CodAtributo);
            Motor.ValorParam(dcConsulta, "CODEMPLEADO", CodEmpleado);
            Motor.ValorParam(dcConsulta, "SECUENCIA", Secuencia);

            string variable = (string)Motor.LeerEscalar(dcConsulta, "0");
            return variable;
        }
        #endregion

        #region ***************  Existe Calificacion de Cumplimiento *****************

        /// <summary>
        /// Same existence probe for compliance ratings, with CODCUMPLIMIENTO added to the key.
        /// ActualizarCalificacionCumplimiento compares its result with "0".
        /// </summary>
        public string ExisteCalificacionCumplimiento(String CodEmpleado,
                                      String CodEvaluacion,
                                      String CodAtributo,
                                      String Secuencia,
                                      String CodCumplimiento)
        {
            string variable;

            IDbCommand dcConsulta = Motor.CrearCommand(cnBD);
            dcConsulta.CommandText = "select 'x' from EVALEMPLEADOCUMPLIMIENTO_TED where CODEVALUACION=" + Motor.CrearParam(dcConsulta, "CODEVALUACION") + " and CODATRIBUTO=" + Motor.CrearParam(dcConsulta, "CODATRIBUTO") + "  and CODEMPLEADO=" + Motor.CrearParam(dcConsulta, "CODEMPLEADO") + "  and SECUENCIA=" + Motor.CrearParam(dcConsulta, "SECUENCIA") + " and CODCUMPLIMIENTO = " + Motor.CrearParam(dcConsulta, "CODCUMPLIMIENTO");
            Motor.ValorParam(dcConsulta, "CODEVALUACION", CodEvaluacion);
            Motor.ValorParam(dcConsulta, "CODATRIBUTO", CodAtributo);
            Motor.ValorParam(dcConsulta, "CODEMPLEADO", CodEmpleado);
            Motor.ValorParam(dcConsulta, "SECUENCIA", Secuencia);
            Motor.ValorParam(dcConsulta, "CODCUMPLIMIENTO", CodCumplimiento);

            variable = (string)Motor.LeerEscalar(dcConsulta, "0");

            return variable;
        }
        #endregion

        #region ***************  Obtener la Observacion *****************
        /// <summary>
        /// Reads the observaciones text of one attribute rating row, with "0" passed to LeerEscalar
        /// as the default. The result is cast to string.
        /// </summary>
        public String ObtenerObservacionAtributo(String CodEmpleado,
                                      String CodEvaluacion,
                                      String CodAtributo,
                                      String Secuencia)
        {
            IDbCommand dcConsulta = Motor.CrearCommand(cnBD);
            dcConsulta.CommandText = "select observaciones from evaluacionempleadoatributo_ted where CODEVALUACION=" + Motor.CrearParam(dcConsulta, "CODEVALUACION") + " and CODATRIBUTO=" + Motor.CrearParam(dcConsulta, "CODATRIBUTO") + "  and CODEMPLEADO=" + Motor.CrearParam(dcConsulta, "CODEMPLEADO") + "  and SECUENCIA=" + Motor.CrearParam(dcConsulta, "SECUENCIA");
            Motor.ValorParam(dcConsulta, "CODEVALUACION", CodEvaluacion);
            Motor.ValorParam(dcConsulta, "CODATRIBUTO", CodAtributo);
            Motor.ValorParam(dcConsulta, "CODEMPLEADO", CodEmpleado);
            Motor.ValorParam(dcConsulta, "SECUENCIA", Secuencia);

            string variable = (string)Motor.LeerEscalar(dcConsulta, "0");
            return variable;
        }

        #endregion

        #region Filtro
        /// <summary>
        /// Loads follow-up rows into the "Filtro" table, with a WHERE clause holding only the
        /// non-empty arguments. NWhere starts as " Where " and becomes " And " after the first
        /// condition, so the conditions join correctly in any combination. Example: empty
        /// CodEvaluacion, CodEmpleado 15 and Secuencia 2 give Where CodEmpleado=… And Secuencia=…,
        /// with each value formatted by Motor.Sql.Numero. If all three are empty, the whole table
        /// is loaded. A null argument throws on ToString.
        /// </summary>
        public void CargarFiltro(object CodEvaluacion, object CodEmpleado, object Secuencia)
        {
            string commandText;

            string Where = "";
            string NWhere = " Where ";

            commandText = "Select CodEvaluacion,CodEmpleado, Secuencia,Fecha,Tipo,Observaciones From EvalEmpleadoSeguimiento_TED";
            if (CodEvaluacion.ToString() != "")
            {
                Where = Where + NWhere + "CodEvaluacion=" + this.Motor.Sql.Numero(CodEvaluacion.ToString());
                NWhere = " And ";
            }
            if (CodEmpleado.ToString() != "")
            {
                Where = Where + NWhere + "CodEmpleado=" + this.Motor.Sql.Numero(CodEmpleado.ToString());
                NWhere = " And ";
            }
            if (Secuencia.ToString() != "")
            {
                Where = Where + NWhere + "Secuencia=" + this.Motor.Sql.Numero(Secuencia.ToString());
                NWhere = " And ";
            }
            // The command, typed EvalEmpleadoSeguimientoFltDs and adapter are recreated on each
            // call, so results from the previous filter are not reused.
            dcSelFiltro = Motor.CrearCommand(cnBD);
            dsFiltro = new EvalEmpleadoSeguimientoFltDs();
            daFiltro = Motor.CrearDataAdapter(dcSelFiltro);
            dcSelFiltro.CommandText = commandText + Where;
            Motor.CargarDatos(this.dsFiltro, this.daFiltro, "Filtro", true);

            this.dcSelFiltro.Dispose();
            this.dsFiltro.Dispose();
        }

        /// <summary>
        /// Rows from the last call to CargarFiltro with object arguments. dsFiltro is null before
        /// the first call, so reading this earlier throws.
        /// </summary>
        public System.Data.DataTable DataSourceFiltro
        {
            get { return dsFiltro.Tables["Filtro"]; }
        }

        /// <summary>
        /// Rows loaded by SeleccionarSeguimiento into the DataSet created in the constructor.
        /// </summary>
        public System.Data.DataTable DataSource
        {
            get { return dsEvalEmpleadoSeguimiento.Tables["EvalEmpleadoSeguimiento_TED"]; }
        }
        #endregion

        #region Borrar
        /// <summary>
        /// Deletes the follow-up row matching all five key values. The audit entry passes
        /// CodEvaluacion as the first Pista argument, whereas the evaluation methods above pass
        /// zero.
        /// </summary>
        public void BorrarSeguimiento(decimal CodEvaluacion, decimal CodEmpleado, decimal Secuencia,
                            DateTime Fecha, string Tipo)
        {
            string colVals = " CodEvaluacion=" + CodEvaluacion.ToString() + " CodEmpleado=" + CodEmpleado.ToString() + " Secuencia=" + Secuencia.ToString() + " Fecha=" + Fecha.ToString() + " Tipo=" + Tipo.ToString();

            Motor.ValorParam(dcDelSeg, "CodEvaluacion", CodEvaluacion);
            Motor.ValorParam(dcDelSeg, "CodEmpleado", CodEmpleado);
            Motor.ValorParam(dcDelSeg, "Secuencia", Secuencia);
            Motor.ValorParam(dcDelSeg, "Fecha", Fecha);
            Motor.ValorParam(dcDelSeg, "Tipo", Tipo);

            Motor.EjecutarNoQuery(dcDelSeg);

            Motor.Auditoria.Pista(CodEvaluacion, "EL", "EvaluacionEmpSeguimientoUC", "D", colVals);
        }
        #endregion

        #region Seleccionar seguimiento
        /// <summary>
        /// Binds the five key values to dcSelSeg and loads through daDatosSeg into
        /// dsEvalEmpleadoSeguimiento, which DataSource then exposes.
        /// </summary>
        public void SeleccionarSeguimiento(decimal CodEvaluacion, decimal CodEmpleado, decimal Secuencia,
                            DateTime Fecha, string Tipo)
        {
            string colVals = " CodEvaluacion=" + CodEvaluacion.ToString() + " CodEmpleado=" + CodEmpleado.ToString() + " Secuencia=" + Secuencia.ToString() + " Fecha=" + Fecha.ToString() + " Tipo=" + Tipo.ToString();

            Motor.ValorParam(dcSelSeg, "CodEvaluacion", CodEvaluacion);
            Motor.ValorParam(dcSelSeg, "CodEmpleado", CodEmpleado);
            Motor.ValorParam(dcSelSeg, "Secuencia", Secuencia);
            Motor.ValorParam(dcSelSeg, "Fecha", Fecha);
            Motor.ValorParam(dcSelSeg, "Tipo", Tipo);

            Motor.CargarDatos(this.dsEvalEmpleadoSeguimiento, this.daDatosSeg, "EvalEmpleadoSeguimiento_TED");
            Motor.Auditoria.Pista(CodEvaluacion, "EL", "EvaluacionEmpSeguimientoUC", "S", colVals);
        }
        #endregion

        #region Insertar
        /// <summary>
        /// Adds one follow-up note through the prebuilt dcInsSeg and then records an "I" audit
        /// entry.
        /// </summary>
        public void InsertarSeguimiento(decimal CodEvaluacion, decimal CodEmpleado, decimal Secuencia,
            DateTime Fecha, string Tipo, string Observaciones)
        {
            // The audit text includes Observaciones, so a null note throws here before the insert
            // runs.
            string colVals = " CodEvaluacion=" + CodEvaluacion.ToString() + " CodEmpleado=" + CodEmpleado.ToString() + " Secuencia=" + Secuencia.ToString() + " Fecha=" + Fecha.ToString() + " Tipo=" + Tipo.ToString() + " Observaciones=" + Observaciones.ToString();
            Motor.ValorParam(dcInsSeg, "CodEvaluacion", CodEvaluacion);
            Motor.ValorParam(dcInsSeg, "CodEmpleado", CodEmpleado);
            Motor.ValorParam(dcInsSeg, "Secuencia", Secuencia);
            Motor.ValorParam(dcInsSeg, "Fecha", Fecha);
            Motor.ValorParam(dcInsSeg, "Tipo", Tipo);
            Motor.ValorParam(dcInsSeg, "Observaciones", Observaciones);

            Motor.EjecutarNoQuery(dcInsSeg);

            Motor.Auditoria.Pista(CodEvaluacion, "EL", "EvaluacionEmpSeguimientoUC", "I", colVals);
        }
        #endregion

        #region Actualizar
        /// <summary>
        /// Binds all six values but the statement rewrites only Observaciones. Fecha and Tipo act
        /// purely as part of the row key.
        /// </summary>
        public void ActualizarSeguimiento(decimal CodEvaluacion, decimal CodEmpleado, decimal Secuencia,
           DateTime Fecha, string Tipo, string Observaciones)
        {
            string colVals = " CodEvaluacion=" + CodEvaluacion.ToString() + " CodEmpleado=" + CodEmpleado.ToString() + " Secuencia=" + Secuencia.ToString() + " Fecha=" + Fecha.ToString() + " Tipo=" + Tipo.ToString() + " Observaciones=" + Observaciones.ToString();

            Motor.ValorParam(dcUpdSeg, "CodEvaluacion", CodEvaluacion);
            Motor.ValorParam(dcUpdSeg, "CodEmpleado", CodEmpleado);
            Motor.ValorParam(dcUpdSeg, "Secuencia", Secuencia);
            Motor.ValorParam(dcUpdSeg, "Fecha", Fecha);
            Motor.ValorParam(dcUpdSeg, "Tipo", Tipo);
            Motor.ValorParam(dcUpdSeg, "Observaciones", Observaciones);

            Motor.EjecutarNoQuery(dcUpdSeg);

            Motor.Auditoria.Pista(CodEvaluacion, "EL", "EvaluacionEmpSeguimientoUC", "U", colVals);
        }
        #endregion

        #region metodo CargarFiltro
        /// <summary>
        /// Builds the evaluated-employee list directly from base tables rather than from the view
        /// used by Seleccionar. The inner query groups by employee, name, effective dependency,
        /// origin and sequence, counting model attributes and rated attributes. The outer query
        /// adds the dependency name and the percentage. The evaluation, employee and evaluator
        /// filters use IsNullOrWhiteSpace, so null, empty and blank values all skip the filter. The
        /// version flag is inlined through Motor.Sql.Cadena rather than bound as a parameter.
        /// </summary>
        public void CargarFiltro(String codEvaluacion, String codEvaluador, String codEmpleado, String esVersionAnterior)
        {
            dsDatos = new DataSet();

            // Clears parameters left on the shared dcSel by the other query methods before new
            // ones are created.
            dcSel.Parameters.Clear();

            // Counting example: four joined rating rows with puntaje 5, 0, null and 3 give
            // atributosmodelo 4 and atributosevaluados 2, so porcentajeevaluado is ROUND(200/4, 2)
            // = 50. An employee with no rating rows still gets one row from the LEFT JOIN, with
            // both counts and the percentage at 0. Only rating rows with aplicacalificacion = 1
            // join, and rows whose ee.estado is 'A' are left out. The effective dependency is
            // coddependenciaencargo when present, otherwise coddependencia.
            string CommandText

              // SELECT
              = "SELECT t.codempleado, t.nombreevaluado, d.dependencia,"
              // ===
              + "       t.evaluacionorigen, t.atributosmodelo, t.atributosevaluados,"
              // ===
              + "       CASE WHEN t.atributosmodelo = 0 THEN 0 ELSE ROUND(atributosevaluados * 100 / atributosmodelo, 2) END porcentajeevaluado,"
              + "       t.secuencia"
              // FROM
              + "  FROM ("
              + "        SELECT ee.codempleado, e.empleado nombreevaluado, CASE WHEN vd.coddependenciaencargo IS NOT NULL THEN vd.coddependenciaencargo ELSE vd.coddependencia END coddependencia, eo.evaluacionorigen, SUM(CASE WHEN eea.codatributo IS NOT NULL THEN 1 ELSE 0 END) atributosmodelo, SUM(CASE WHEN eea.puntaje IS NULL THEN 0 WHEN eea.puntaje = 0 THEN 0 ELSE 1 END) atributosevaluados, ee.secuencia"
              + "          FROM EvaluacionEmpleado2_TED ee"
              + "         INNER JOIN Evaluacion_TED ev ON ev.codevaluacion = ee.codevaluacion"
              + "         INNER JOIN Empleado_VIPP e ON e.codempleado = ee.codempleado"
              + "         INNER JOIN VinculacionDet_TPP vd ON vd.numvinculacion = ee.numvinculacion AND vd.vinculaciondet = ee.vinculaciondet"
              + "         INNER JOIN EvaluacionOrigen_TED eo ON eo.codevaluacionorigen =  ee.codevaluacionorigen"
              + "          LEFT JOIN EvaluacionEmpleadoAtributo_TED eea "
              + "            ON eea.codevaluacion = ee.codevaluacion "
              + "           AND eea.codempleado = ee.codempleado "
              + "           AND eea.secuencia = ee.secuencia "
              + "           AND eea.aplicacalificacion = 1 "
              + "         WHERE ee.estado <> 'A' AND ev.esversionanterior = " + Motor.Sql.Cadena(esVersionAnterior);

            // WHERE
            if (!String.IsNullOrWhiteSpace(codEvaluacion))
            {
                // SP: Evaluación
                CommandText += " AND ee.codevaluacion = " + Motor.CrearParam(dcSel, "codevaluacion");
                Motor.ValorParam(dcSel, "codevaluacion", codEvaluacion);
            }

            // Filters must be appended here, before the GROUP BY text, because they belong to the
            // inner query's WHERE clause.
            if (!String.IsNullOrWhiteSpace(codEmpleado))
            {
                // SP: Evaluado
                CommandText += " AND ee.codempleado = " + Motor.CrearParam(dcSel, "codempleado");
                Motor.ValorParam(dcSel, "codempleado", codEmpleado);
            }

            // The evaluator filter is the last clause of the inner WHERE. The text appended next
            // closes the inner query with GROUP BY and joins Dependencia_TEO on
            // DependenciaGobiernaXTipo_FREO(t.coddependencia, 4), prefixed by Motor.Sql.Owner(),
            // when that result is not null, and on t.coddependencia otherwise. A row whose
            // resulting code has no Dependencia_TEO entry is dropped by the inner join.
            if (!String.IsNullOrWhiteSpace(codEvaluador))
            {
                // SP: Evaluador
                CommandText += " AND ee.codempleadoevaluador = " + Motor.CrearParam(dcSel, "codempleadoevaluador");
                Motor.ValorParam(dcSel, "codempleadoevaluador", codEvaluador);
            }

            // GROUP
            CommandText += "         GROUP BY ee.codempleado,"
                        + "                  e.empleado,"
                        + "                  CASE WHEN vd.coddependenciaencargo IS NOT NULL THEN vd.coddependenciaencargo ELSE vd.coddependencia END,"
                        + "                  eo.evaluacionorigen,"
                        + "                  ee.secuencia) t"
                        + "  INNER JOIN Dependencia_TEO d"
                        + "     ON d.coddependencia = CASE WHEN " + Motor.Sql.Owner() + "DependenciaGobiernaXTipo_FREO(t.coddependencia, 4) IS NOT NULL THEN " + Motor.Sql.Owner() + "DependenciaGobiernaXTipo_FREO(t.coddependencia, 4) ELSE t.coddependencia END";

            // Ejecutamos
            dcSel.CommandText = CommandText;
            // The adapter is built after the full text is assigned, over the same shared command.
            daDatos = Motor.CrearDataAdapter(dcSel);

            // Rows land in "Datos" of the new dsDatos and are read through Datos. Unlike
            // Seleccionar, this method writes no audit entry.
            Motor.CargarDatos(dsDatos, daDatos, "Datos");
        }
        #endregion
    }
}
