/*
 * Distributes each employee's payroll values for one payroll run (CODNOMINA) across cost centers
 * and stores the result in DISTRIBUCIONCENTROCOSTO_TCL. Inicializar stores the request XML and
 * petition code. Ejecutar then checks that the payroll is in state P, deletes earlier rows for it
 * and walks every employee detail of the payroll. For each concept it first assigns value to the
 * cost centers named in occasional novelties, then spreads the rest by secondary-center
 * percentages, with the main center taking whatever remains of 100. Rows are grouped, summed and
 * inserted through the command prepared by IniciarObjetos. Per-concept and insert failures are
 * collected and written to a text file attached to the petition.
 */
using System;
using System.Xml;
using System.Linq;
using System.Data;
using System.Text;
using System.Collections.Generic;
using EVROLIN.HG.Comun;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;


namespace EvbeLio.Rpt.PP
{
    /// <summary>
    /// Implements IArchivosPLanos on top of BaseBD, which supplies Motor. The order of use is
    /// construction (which prepares the insert and delete commands), then Inicializar, then
    /// Ejecutar. Ejecutar reads the payroll code from the first Param of the XML given to
    /// Inicializar, and reports progress and the final state against the petition code stored
    /// there.
    /// </summary>
    public class DistribucionCentrosCosto : BaseBD, IArchivosPLanos
    {
        #region Variables

        /// <summary>
        /// Secondary cost-center rows of the detail being processed. Ejecutar replaces this table
        /// for every row of its main reader, so it only ever holds the current employee's data.
        /// </summary>
        DataTable dtDistribucion = new DataTable();

        /// <summary>
        /// Objeto HerramientasReportes
        /// </summary>
        HerramientasReportes prcHerramientas;

        /// <summary>
        /// Connection the two prepared commands were created on. Ejecutar also assigns a new
        /// connection to this field in its using block, and its finally block closes whatever
        /// connection the field holds if that connection is still open.
        /// </summary>
        IDbConnection cnBD;
        /// <summary>
        /// Parameterised INSERT into DISTRIBUCIONCENTROCOSTO_TCL. It is built once in
        /// IniciarObjetos and refilled by InsertarDistribucionCentroCosto for every output row.
        /// </summary>
        IDbCommand dcInsDistribucionCentrosCostos;
        /// <summary>
        /// DELETE of every row of one CODNOMINA. Ejecutar runs it before reading anything, so a
        /// repeated run does not leave earlier distributions next to the new ones.
        /// </summary>
        IDbCommand dcDelDistribucionCentrosCostos;
        /// <summary>
        /// Petition updater. Every state message of the run (Proceso, Cancelado, Terminado, Error)
        /// goes through it, keyed by CodPeticion.
        /// </summary>
        PeticionBD bdPeticion;
        /// <summary>
        /// In the code shown, used for the payroll state check at the start of Ejecutar.
        /// </summary>
        EVROLIN.HG.BD.UtilRptBD Util;
        /// <summary>
        /// Petition code set by Inicializar; it holds the default zero until then.
        /// </summary>
        Int64 CodPeticion;
        bool bCterEspeciales;
        /// <summary>
        /// Passed to the report helper when a file is started and stored, to choose where the file
        /// is kept; set by Inicializar.
        /// </summary>
        bool bArchivoBase;
        UtilHG Funcion;
        /// <summary>
        /// Runtime class name, used to name the error file written at the end of Ejecutar.
        /// </summary>
        string sNombreClase;
        /// <summary>
        /// Request XML set by Inicializar. ResultadoParametro parses it again on every call.
        /// </summary>
        string sParamXML = "";

        #endregion

        #region Constructor

        /// <summary>
        /// Metodo constructor de la clase Distribucion Centros Costo
        /// </summary>
        /// <param name="MotorBD">Instancia del Motor de Base de Datos</param>
        public DistribucionCentrosCosto(Motor MotorBD)
            : base(MotorBD)
        {
            // The helpers are created before IniciarObjetos is called. The finished constructor
            // therefore leaves the instance with both prepared commands ready, and needs only
            // Inicializar before Ejecutar.
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);
            // GetType().Name gives the runtime class name, so a subclass would name its error file
            // after itself.
            sNombreClase = this.GetType().Name;

            /// <summary>
            /// Metodo para Iniciar los objetos a utilizar en la sentencia sql
            /// </summary>
            IniciarObjetos();
        }
        #endregion

        /// <summary>
        /// Metodo para Iniciar los objetos a utilizar en la sentencia sql
        /// </summary>
        public void IniciarObjetos()
        {
            /// <summary>
            /// Comando de conexion a la base de datos
            /// </summary>
            cnBD = Motor.CrearConnection();
            // Both commands are created on the same connection. Their parameters are registered
            // through Motor.CrearParam while the SQL text is built below.
            dcInsDistribucionCentrosCostos = Motor.CrearCommand(cnBD);
            dcDelDistribucionCentrosCostos = Motor.CrearCommand(cnBD);

            // The column list and the VALUES list are matched by position: 25 columns and 25
            // parameters, with the four date columns typed as DbType.DateTime. A new column needs
            // its parameter at the same place here and a matching ValorParam call in
            // InsertarDistribucionCentroCosto, whose parameter names must equal the ones given
            // here.
            dcInsDistribucionCentrosCostos.CommandText =
                @" INSERT INTO DISTRIBUCIONCENTROCOSTO_TCL (CODDISTRIBUCIONCENTROCOSTO, SECUENCIADISTRIBUCION, NUMVINCULACION,CODCONCEPTO,FECHA,CODPROCEDENCIA,CODNOMINA,CODEMPLEADO,VINCULACIONDET,CLASECONCEPTO,TIPOCONCEPTO, CODPROCESO, VALORDISTRIBUIDO, VALORBASE, PORCENTAJEDISTRIBUCION, FECHANOMINA, FECHAINI, CODTERCERO, CTADEBITO, CTACREDITO, CLAVELIQUIDACION, FECHALIQUIDACION, USUARIO, CODCENTROCOSTO, CODESQUEMA) 
                   VALUES (" + Motor.CrearParam(dcInsDistribucionCentrosCostos, "CodDistribucionCentroCosto") +
                           "," + Motor.CrearParam(dcInsDistribucionCentrosCostos, "SecuenciaDistribucion") +
                           "," + Motor.CrearParam(dcInsDistribucionCentrosCostos, "NumVinculacion") +
                           "," + Motor.CrearParam(dcInsDistribucionCentrosCostos, "CodConcepto") +
                           "," + Motor.CrearParam(dcInsDistribucionCentrosCostos, "Fecha", DbType.DateTime) +
                           "," + Motor.CrearParam(dcInsDistribucionCentrosCostos, "CodProcedencia") +
                           "," + Motor.CrearParam(dcInsDistribucionCentrosCostos, "CodNomina") +
                           "," + Motor.CrearParam(dcInsDistribucionCentrosCostos, "CodEmpleado") +
                           "," + Motor.CrearParam(dcInsDistribucionCentrosCostos, "VinculacionDet") +
                           "," + Motor.CrearParam(dcInsDistribucionCentrosCostos, "ClaseConcepto") +
                           "," + Motor.CrearParam(dcInsDistribucionCentrosCostos, "TipoConcepto") +
                           "," + Motor.CrearParam(dcInsDistribucionCentrosCostos, "CodProceso") +
                           "," + Motor.CrearParam(dcInsDistribucionCentrosCostos, "ValorDistribuido") +
                           "," + Motor.CrearParam(dcInsDistribucionCentrosCostos, "ValorBase") +
                           "," + Motor.CrearParam(dcInsDistribucionCentrosCostos, "PorcentajeDistribucion") +
                           "," + Motor.CrearParam(dcInsDistribucionCentrosCostos, "FechaNomina", DbType.DateTime) +
                           "," + Motor.CrearParam(dcInsDistribucionCentrosCostos, "FechaIni", DbType.DateTime) +
                           "," + Motor.CrearParam(dcInsDistribucionCentrosCostos, "CodTercero") +
                           "," + Motor.CrearParam(dcInsDistribucionCentrosCostos, "CtaDebito") +
                           "," + Motor.CrearParam(dcInsDistribucionCentrosCostos, "CtaCredito") +
                           "," + Motor.CrearParam(dcInsDistribucionCentrosCostos, "ClaveLiquidacion") +
                           "," + Motor.CrearParam(dcInsDistribucionCentrosCostos, "FechaLiquidacion", DbType.DateTime) +
                           "," + Motor.CrearParam(dcInsDistribucionCentrosCostos, "Usuario") +
                           "," + Motor.CrearParam(dcInsDistribucionCentrosCostos, "CodCentroCosto") +
                           "," + Motor.CrearParam(dcInsDistribucionCentrosCostos, "CodEsquema") +
                           ")";

            // Only CODNOMINA filters the delete, so every distribution row of that payroll is
            // removed, whatever employee or concept it belongs to.
            dcDelDistribucionCentrosCostos.CommandText = "DELETE FROM DISTRIBUCIONCENTROCOSTO_TCL  WHERE CODNOMINA = " + Motor.CrearParam(dcDelDistribucionCentrosCostos, "CodNomina");
        }

        /// <summary>
        /// Entry point taking an object argument. The argument is not read, and the work is the
        /// same as the parameterless Ejecutar.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }

        /// <summary>
        /// Runs the whole distribution for one payroll, with three levels of failure handling. An
        /// ApplicationException inside one concept only records its message and moves on to the
        /// next concept. An insert failure does the same for one row. Anything else, including the
        /// configuration checks, ends the run with the petition in Error.
        /// </summary>
        public void Ejecutar()
        {
            // Counts the rows of the main reader; used only for progress messages.
            decimal numRegistro = 0;
            // The payroll code is the Valor of the first Param in the request XML, returned as
            // text.
            string sCodNomina = ResultadoParametro(0).ToString();
            // Obtained once from Motor.ValorSecuencia for the target table before any work, and
            // converted to decimal for the insert.
            decimal secuenciaDistribucion = Convert.ToDecimal(Motor.ValorSecuencia("DISTRIBUCIONCENTROCOSTO_TCL"));
            // Starts at zero and is incremented before each use, so the first
            // SecuenciaDistribucion stored is at least 1.
            decimal contadorSecuencia = 0;
            // Collects every computed distribution row of the whole run before grouping. Nothing
            // is inserted until every employee detail has been processed.
            List<DistribucionCentroCosto_MPP> _lClientes = new List<DistribucionCentroCosto_MPP>();
            // Messages from caught per-concept and per-insert failures. A non-empty list produces
            // the error file and the 'Proceso Terminado con errores' state.
            System.Collections.Generic.List<string> errores = new System.Collections.Generic.List<string>();
            // Local report helper that writes the files of this run.
            HerramientasReportes prcHerramienta = new HerramientasReportes(Motor);
            try
            {
                string sEstNomina = Util.NominaEstado(sCodNomina);
                // Only a payroll in state P is processed. For any other state the petition is set
                // to Cancelado and the method returns before the delete, so existing distribution
                // rows stay untouched; the finally block still runs.
                if (sEstNomina != "P")
                {
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Cancelado, "El proceso de nomina " + sCodNomina + " NO se encuentra en estado P (EN PROCESO)");
                    return;
                }

                // The using blocks dispose the connection and the reader command when the block
                // ends, including on exception.
                using (cnBD = Motor.CrearConnection())
                using (IDbCommand dccDistCentro = Motor.CrearCommand(cnBD))
                {
                    // Starts a file in the report helper under the class's fixed name, with UTF-8
                    // encoding, before the connection is opened.
                    prcHerramienta.inicializarGeneracionArchivo("DistribucionCentrosCosto", "DistribucionCentrosCosto", bArchivoBase, Encoding.UTF8);

                    cnBD.Open();
                    // The delete runs before any reading, so rows from an earlier run of the same
                    // payroll cannot be counted or grouped with the new ones.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Borrando Datos para evitar Duplicidad");//necesario 
                    Motor.ValorParam(dcDelDistribucionCentrosCostos, "CodNomina", sCodNomina);
                    Motor.EjecutarNoQuery(dcDelDistribucionCentrosCostos);

                    // Returns one row per distinct employee detail of the payroll. The loop reads
                    // NUMVINCULACION, VINCULACIONDET and the detail's main CODCENTROCOSTO by
                    // position (indexes 0, 1 and 3), so the column order of this SELECT must not
                    // change.
                    dccDistCentro.CommandText =
                        @"SELECT DISTINCT LIQ.NUMVINCULACION, LIQ.VINCULACIONDET, LIQ.CODEMPLEADO, VINCDET.CODCENTROCOSTO, VINCDET.CodCentroCostoEncargo
                                                FROM LIQUIDACION_TCL LIQ 
                                                INNER JOIN VINCULACIONDET_TPP VINCDET ON VINCDET.NUMVINCULACION = LIQ.NUMVINCULACION AND VINCDET.VINCULACIONDET = LIQ.VINCULACIONDET
                                                WHERE LIQ.CODNOMINA = " + Motor.CrearParam(dccDistCentro, "CodNomina");
                    // The parameter name must match the one given to CrearParam just above.
                    Motor.ValorParam(dccDistCentro, "CodNomina", sCodNomina);
                    using (IDataReader drDatosCentroCosto = dccDistCentro.ExecuteReader())
                    {
                        // Configuration 6472 is a comma-separated list of concept codes. Double
                        // quotes are removed before splitting, and entries are compared as they
                        // stand, without trimming, so a space after a comma becomes part of the
                        // code.
                        string sListaConceptos = Motor.LeerConfiguracion(6472, "").Replace("\"", "");
                        string[] listConceptos = sListaConceptos.Split(',');
                        string sTipoCtoIBC = "";
                        // These three concept codes are used in DataTable Select filters against
                        // the detail's IBC rows. Each defaults to "0" when its configuration entry
                        // is missing.
                        string diaLaborado = Motor.LeerConfiguracion(6528, "0");
                        string ibc_Homologo = Motor.LeerConfiguracion(6474, "0");
                        string ibcNovedad_Homologo = Motor.LeerConfiguracion(6496, "0");

                        // Each of the three entries must exist with a non-blank, non-zero value.
                        // The ApplicationException is thrown outside the per-concept try, so it
                        // reaches the outer catch and the petition ends in Error. By then the
                        // delete has already run, but nothing has been inserted.
                        if (diaLaborado.Equals("0") || string.IsNullOrWhiteSpace(diaLaborado))
                            throw new ApplicationException("Parametrización de configuración 6528 incorrecta");

                        if (ibc_Homologo.Equals("0") || string.IsNullOrWhiteSpace(ibc_Homologo))
                            throw new ApplicationException("Parametrización de configuración 6474 incorrecta");

                        if (ibcNovedad_Homologo.Equals("0") || string.IsNullOrWhiteSpace(ibcNovedad_Homologo))
                            throw new ApplicationException("Parametrización de configuración 6496 incorrecta");

                        while (drDatosCentroCosto.Read())
                        {
                            numRegistro++;
                            // Progress goes to the petition on the first row and then on rows 100,
                            // 200, 300 and so on.
                            if (numRegistro == 1 || (numRegistro % 100) == 0)
                                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso distribución centro costo - Fila: " + numRegistro);

                            // The detail keys are kept as text because they are spliced into the
                            // SQL and the DataTable filters below.
                            string NumVinculacion = drDatosCentroCosto.GetValue(0).ToString();
                            string VinculacionDet = drDatosCentroCosto.GetValue(1).ToString();
                            // Both dates depend only on the payroll, not on the current row. They
                            // bound the secondary-center query.
                            object fechaCorte = ObtenerFechaFin(sCodNomina);
                            object fechaNomInicio = ObtenerFechaInicio(sCodNomina);


                            // Secondary centers of this employee for the period. The query's date
                            // filter is broad, and the date test below keeps only the rows in
                            // force on the applying date.
                            dtDistribucion = ObtenerDatosDistribucionEmpleado(drDatosCentroCosto.GetValue(0).ToString(), fechaCorte, fechaNomInicio);
                            // Concept rows of this detail to be distributed, each carrying its
                            // debit account data.
                            DataTable dtDatosLiquidacionEmpleadoConceptos = ObtenerDatosLiquidacionEmpleado(NumVinculacion, sCodNomina, VinculacionDet);
                            // Rows of the configured day, IBC and IBC-novelty concepts, and of
                            // every IBC homologue concept, for this detail. They are used only
                            // through the Select filters below.
                            DataTable dtDatosLiquidacionNovOcasional = ObtenerDatosLiquidacionEmpleadoIngresoBaseCotizacion(NumVinculacion, sCodNomina, VinculacionDet);

                            /* Buscar fecha en la cual aplica la distribución */
                            DataRow[] filasFechaDistribucion = dtDatosLiquidacionEmpleadoConceptos.Select("VINCULACIONDET = " + VinculacionDet);
                            // If the detail has no concept rows, the applying date stays at
                            // DateTime.MinValue, and a secondary row passes the date test only if
                            // its own FECHAINI is also MinValue. Otherwise the FECHA of the first
                            // matching row serves as the applying date for every concept of the
                            // detail.
                            object fechaAplicaDistribucion = default(DateTime);
                            if (filasFechaDistribucion.Length != 0)
                            {
                                // The cell is turned to text and parsed with DateTime.Parse under
                                // the current culture.
                                fechaAplicaDistribucion = DateTime.Parse(filasFechaDistribucion[0]["FECHA"].ToString());
                            }
                            /* Buscar porcentaje vigente en la fecha a aplicar la distribución */
                            VinculacionValorProcentajeDistribucion NumVinculacionValoProcentajeDistribucion = new VinculacionValorProcentajeDistribucion();
                            // Secondary centers are added first and the main center last. The
                            // final loop depends on this order, because the last entry absorbs any
                            // rounding difference.
                            NumVinculacionValoProcentajeDistribucion.ValoresDistribucionCentrosCostos = new List<ValoresDistribucionCentrosCostos>();

                            foreach (DataRow drRow in dtDistribucion.Rows)
                            {
                                // An empty FECHAFIN (null in the database) means the secondary
                                // assignment has no end.
                                object fechaFin = drRow["FECHAFIN"].ToString();
                                object fechaIni = DateTime.Parse(drRow["FECHAINI"].ToString());

                                if (fechaFin.ToString() != "")
                                {
                                    // Closed interval: a row with FECHAINI on day 10 and FECHAFIN
                                    // on day 20 applies when the applying date falls on any day
                                    // from 10 to 20, both ends included.
                                    if ((Convert.ToDateTime(fechaAplicaDistribucion) >= Convert.ToDateTime(fechaIni))
                                    &&
                                    (Convert.ToDateTime(fechaAplicaDistribucion) <= Convert.ToDateTime(fechaFin)))
                                    {
                                        // Every row of dtDistribucion belongs to the same
                                        // vinculacion, so overwriting this value on each match
                                        // leaves it unchanged.
                                        NumVinculacionValoProcentajeDistribucion.NumVinculacion = decimal.Parse(drRow["NUMVINCULACION"].ToString());

                                        ValoresDistribucionCentrosCostos ValoresDistribucionCentrosCostos = new ValoresDistribucionCentrosCostos()
                                        {
                                            CodCentroCosto = drRow["CODCENTROCOSTO"].ToString(),
                                            Porcentaje = decimal.Parse(drRow["PORCENTAJE"].ToString())
                                        };

                                        NumVinculacionValoProcentajeDistribucion.ValoresDistribucionCentrosCostos.Add(ValoresDistribucionCentrosCostos);
                                        // TotalPorcentajes adds up every secondary percentage in
                                        // force. The main center's share is derived from it below.
                                        NumVinculacionValoProcentajeDistribucion.TotalPorcentajes = NumVinculacionValoProcentajeDistribucion.TotalPorcentajes + decimal.Parse(drRow["PORCENTAJE"].ToString());
                                    }
                                }
                                else
                                {
                                    // Open-ended assignment: it applies on FECHAINI and on every
                                    // later date.
                                    if ((Convert.ToDateTime(fechaAplicaDistribucion) >= Convert.ToDateTime(fechaIni)))
                                    {
                                        NumVinculacionValoProcentajeDistribucion.NumVinculacion = decimal.Parse(drRow["NUMVINCULACION"].ToString());

                                        ValoresDistribucionCentrosCostos ValoresDistribucionCentrosCostos = new ValoresDistribucionCentrosCostos()
                                        {
                                            CodCentroCosto = drRow["CODCENTROCOSTO"].ToString(),
                                            Porcentaje = decimal.Parse(drRow["PORCENTAJE"].ToString())
                                        };

                                        NumVinculacionValoProcentajeDistribucion.ValoresDistribucionCentrosCostos.Add(ValoresDistribucionCentrosCostos);
                                        NumVinculacionValoProcentajeDistribucion.TotalPorcentajes = NumVinculacionValoProcentajeDistribucion.TotalPorcentajes + decimal.Parse(drRow["PORCENTAJE"].ToString());
                                    }
                                }
                            }

                            /* Asignar Porcentaje de Centro de Costo Principal */
                            decimal sumaPorcentaje = 100;

                            if (NumVinculacionValoProcentajeDistribucion.TotalPorcentajes > 0)
                            {
                                sumaPorcentaje = 100 - NumVinculacionValoProcentajeDistribucion.TotalPorcentajes;
                                NumVinculacionValoProcentajeDistribucion.TotalPorcentajes = NumVinculacionValoProcentajeDistribucion.TotalPorcentajes + sumaPorcentaje;
                            }

                            // The main center is the detail's CODCENTROCOSTO, read from index 3 of
                            // the reader and added after all secondaries.
                            ValoresDistribucionCentrosCostos ValoresDistribucionCentrosCostosPricipal = new ValoresDistribucionCentrosCostos()
                            {
                                CodCentroCosto = drDatosCentroCosto.GetValue(3).ToString(),
                                Porcentaje = sumaPorcentaje
                            };
                            NumVinculacionValoProcentajeDistribucion.ValoresDistribucionCentrosCostos.Add(ValoresDistribucionCentrosCostosPricipal);

                            // Novelties of this vinculacion in the payroll, including values
                            // already split by hours through DISTCCHORAS. This table is not
                            // filtered by VinculacionDet.
                            DataTable dtDatosLiquidacionNovOcasionalEmpleado = ObtenerDatosLiquidacionNovOcasionalEmpleado(NumVinculacion, sCodNomina);
                            List<ValoresDistribucionPorcentajesConceptos> ValoresDistribucionPorcentajesConceptos = new List<ValoresDistribucionPorcentajesConceptos>();

                            // These bases and percentages live for the whole detail, not per
                            // concept. A value set while handling one concept stays in force for
                            // the following concepts unless it is recomputed.
                            decimal baseDiaLaborado = 0;
                            decimal baseIBC = 0;
                            decimal baseIBCNovedad = 0;
                            decimal porcentajeDiaLaborado = 0;
                            decimal porcentajeIBC = 0;
                            decimal porcentajeIBCNovedad = 0;

                            /* Buscar día laborado */
                            DataRow[] filasDiasLaborados = dtDatosLiquidacionNovOcasional.Select("CODCONCEPTO = '" + diaLaborado + "'");
                            DataRow[] filasIBC = dtDatosLiquidacionNovOcasional.Select("CODCONCEPTO = '" + ibc_Homologo + "'");
                            DataRow[] filasIBCNovedad = dtDatosLiquidacionNovOcasional.Select("CODCONCEPTO = '" + ibcNovedad_Homologo + "'");
                            // Only novelties tied to a cost center take part in the novelty
                            // branches below.
                            DataRow[] filasCentroCostosNovedades = dtDatosLiquidacionNovOcasionalEmpleado.Select("CODCENTROCOSTO IS NOT NULL");

                            List<CentrosCostosNovedades> Lstx_CentroCostosNovedades = new List<CentrosCostosNovedades>();

                            if (filasCentroCostosNovedades.Length != 0)
                            {
                                for (int i = 0; i < filasCentroCostosNovedades.Length; i++)
                                {
                                    // Values are kept as the DataTable's text and parsed with
                                    // decimal.Parse when a branch uses them.
                                    Lstx_CentroCostosNovedades.Add(new CentrosCostosNovedades
                                    {
                                        CodConceptoNovedad = filasCentroCostosNovedades[i]["CODCONCEPTO"].ToString(),
                                        CodCentroCosto = filasCentroCostosNovedades[i]["CODCENTROCOSTO"].ToString(),
                                        EsSalarial = filasCentroCostosNovedades[i]["ESSALARIAL"].ToString(),
                                        Valor = filasCentroCostosNovedades[i]["VALOR"].ToString()
                                    });
                                }
                            }

                            // These counts choose between branches. Exactly one non-salarial
                            // novelty uses the day ratio; more than one divides by the IBC-novelty
                            // base.
                            decimal cantSalario = Lstx_CentroCostosNovedades.Where(x => x.EsSalarial == "S").Count();
                            decimal cantNoSalario = Lstx_CentroCostosNovedades.Where(x => x.EsSalarial == "N").Count();

                            // Number of distinct details of this vinculacion in the payroll. Above
                            // 1, the IBC homologue value is summed from the database over all
                            // details instead of taken from this detail's rows.
                            decimal ReferenciaVinculacion = ObtenerCountNumVinculacionNomina(sCodNomina, decimal.Parse(NumVinculacion));


                            foreach (DataRow drliquidacionNovedades in dtDatosLiquidacionEmpleadoConceptos.Rows)
                            {
                                // The try covers one concept. An ApplicationException skips the
                                // rest of that concept and records its message, while any rows
                                // already added to _lClientes for it stay in the list.
                                try
                                {
                                    string ConceptoGeneral = drliquidacionNovedades["CODCONCEPTO"].ToString();
                                    bool calcular = false;
                                    decimal distribucionCentro = 0;
                                    decimal distribucionValor = 0;
                                    decimal valor = 0;
                                    decimal valorHomologo = 0;
                                    // decimal.Round with no digits gives a whole number using
                                    // banker's rounding, so 1000.5 becomes 1000 and 1001.5 becomes
                                    // 1002. VALORBASE still stores the unrounded VALOR.
                                    decimal ValorCalculado = decimal.Round(decimal.Parse(drliquidacionNovedades["VALOR"].ToString()));
                                    decimal valorIBC = 0;
                                    bool IbcDistribucionCentroCosto = true;

                                    // Empty when the concept has no DistCenCosIBC entry. That
                                    // skips the IBC value lookup and leaves valorIBC at 0.
                                    sTipoCtoIBC = ObtenerHomologoConceptoIBC(ConceptoGeneral);

                                    #region Validación concepto Distribución Centro de Costo
                                    // Only concepts of type A or P are checked here; any other
                                    // type always reaches the novelty branches. For A or P, VALOR3
                                    // of the DistCenCosIBC entry whose VALOR2 is this concept must
                                    // be S, with N as the default when no such entry exists.
                                    if (drliquidacionNovedades["TIPOCONCEPTO"].Equals("A") || drliquidacionNovedades["TIPOCONCEPTO"].Equals("P"))
                                    {
                                        string respDistribucionCentro = (Motor.LeerEscalar("VALOR3", "LISTAVALOR_TH", "CODLISTAVALOR='DistCenCosIBC' AND VALOR2 = '" + ConceptoGeneral + "'", "N")).ToString();
                                        if (!respDistribucionCentro.Equals("S"))
                                            IbcDistribucionCentroCosto = false;
                                    }
                                    #endregion

                                    #region Buscar valor homologo de IBC
                                    if (!string.IsNullOrWhiteSpace(sTipoCtoIBC))
                                    {
                                        // An employee with several details in the payroll takes
                                        // the homologue value summed over all of them.
                                        if (ReferenciaVinculacion > 1)
                                            valorIBC = ObtenerSumatoriaConcepto(sCodNomina, decimal.Parse(NumVinculacion), sTipoCtoIBC);
                                        else
                                        {
                                            // With a single detail, valorIBC is the first row of
                                            // the homologue concept in this detail's IBC table, or
                                            // 0 when there is no such row.
                                            DataRow[] rowsIBC = dtDatosLiquidacionNovOcasional.Select("CODCONCEPTO = '" + sTipoCtoIBC + "'");
                                            if (rowsIBC.Length != 0)
                                                valorIBC = Convert.ToDecimal(rowsIBC[0]["VALOR"]);
                                        }
                                    }
                                    #endregion

                                    #region Bases de porcentaje

                                    if (filasDiasLaborados.Length != 0)
                                    {
                                        // porcentajeDiaLaborado is a fraction, not a percentage. A
                                        // day value of 500 with valorIBC 2000 gives (500 * 100 /
                                        // 2000) / 100 = 0.25. It is recomputed only when both
                                        // values are positive.
                                        baseDiaLaborado = Convert.ToDecimal(filasDiasLaborados[0]["VALOR"]);

                                        if (baseDiaLaborado > 0 && valorIBC > 0)
                                        {
                                            porcentajeDiaLaborado = (((baseDiaLaborado * 100) / valorIBC) / 100);
                                        }
                                    }
                                    // valorHomologo and baseIBC are the divisors for salarial and
                                    // non-salarial novelty shares in the branches below.
                                    if (filasIBC.Length != 0)
                                        valorHomologo = Convert.ToDecimal(filasIBC[0]["VALOR"]);
                                    if (filasIBCNovedad.Length != 0)
                                        baseIBC = Convert.ToDecimal(filasIBCNovedad[0]["VALOR"]);
                                    #endregion

                                    object CodTercero = drliquidacionNovedades["CODTERCERO"].ToString();

                                    // An empty CODTERCERO becomes DBNull.Value, so the insert
                                    // writes a database NULL. The object type carries this value
                                    // through DistribucionCentroCosto_MPP.
                                    if (CodTercero.ToString() == "")
                                    {
                                        CodTercero = DBNull.Value;
                                    }

                                    if (IbcDistribucionCentroCosto)
                                    {
                                        #region Distribución centro costo novedad - IBC
                                        // Branch 1 needs a positive day ratio, the concept in the
                                        // 6472 list and at least one novelty with a center. Every
                                        // novelty gets a row. For example, ValorCalculado 1000
                                        // with a salarial novelty of 200 and valorHomologo 800
                                        // gives 1000 * 0.25 = 250 before rounding.
                                        if (porcentajeDiaLaborado > 0 && listConceptos.Contains(ConceptoGeneral) && Lstx_CentroCostosNovedades.Count() > 0)
                                        {
                                            foreach (CentrosCostosNovedades row in Lstx_CentroCostosNovedades)
                                            {
                                                decimal porcentajeValorNovedad = 0;
                                                decimal porcentajeValorNovedadNoSalarial = 0;

                                                if (row.EsSalarial == "S")
                                                {
                                                    // ibc_Homologo was already checked to be non-blank,
                                                    // so this throws whenever valorHomologo is 0, before
                                                    // the division is reached.
                                                    if (valorHomologo == 0 && !string.IsNullOrWhiteSpace(ibc_Homologo))
                                                        throw new ApplicationException(string.Format("NUMVINCULACION: {0}, VinculacionDet: {1}, No existe registro en nomina para el concepto {2}", drliquidacionNovedades["NUMVINCULACION"], drliquidacionNovedades["VINCULACIONDET"], ibc_Homologo));
                                                    // The novelty's share of the IBC homologue value
                                                    // becomes its share of the concept value.
                                                    porcentajeValorNovedad = decimal.Parse(row.Valor) / valorHomologo;
                                                    distribucionCentro = ValorCalculado * porcentajeValorNovedad;
                                                }
                                                else if (row.EsSalarial == "N" && cantNoSalario > 1)
                                                {
                                                    if (baseIBC == 0 && !string.IsNullOrWhiteSpace(ibcNovedad_Homologo))
                                                        throw new ApplicationException(string.Format("NUMVINCULACION: {0}, VinculacionDet: {1}, No existe registro en nomina para el concepto {2}", drliquidacionNovedades["NUMVINCULACION"], drliquidacionNovedades["VINCULACIONDET"], ibcNovedad_Homologo));
                                                    // With several non-salarial novelties, each one is
                                                    // weighted by baseIBC. For example, 150 over a
                                                    // baseIBC of 600 gives 0.25.
                                                    porcentajeValorNovedadNoSalarial = decimal.Parse(row.Valor) / baseIBC;
                                                    distribucionCentro = ValorCalculado * porcentajeValorNovedadNoSalarial;
                                                }
                                                else if (row.EsSalarial == "N" && cantNoSalario == 1)
                                                {
                                                    // A single non-salarial novelty receives the concept
                                                    // value times the day ratio, for example 1000 * 0.25
                                                    // = 250. A novelty whose flag is neither S nor N
                                                    // matches no branch and reuses the
                                                    // distribucionCentro left by the previous novelty,
                                                    // which is zero on the first.
                                                    distribucionCentro = ValorCalculado * porcentajeDiaLaborado;
                                                }

                                                // Each distributed amount is rounded to one decimal
                                                // with decimal.Round (banker's rounding) and then
                                                // passed to Redondeo with 3 and 1. Every branch and
                                                // the final loop use this same pair of calls.
                                                distribucionCentro = EVROLIN.HG.Comun.Util.Redondeo(decimal.Round(distribucionCentro, 1), 3, 1);
                                                // Novelty rows carry PORCENTAJEDISTRIBUCION 100,
                                                // which later becomes part of the grouping key.
                                                _lClientes.Add(new DistribucionCentroCosto_MPP
                                                {
                                                    NUMVINCULACION = decimal.Parse(drliquidacionNovedades["NUMVINCULACION"].ToString()),
                                                    CODCONCEPTO = drliquidacionNovedades["CODCONCEPTO"].ToString(),
                                                    FECHA = DateTime.Parse(drliquidacionNovedades["FECHA"].ToString()),
                                                    CODPROCEDENCIA = decimal.Parse(drliquidacionNovedades["CODPROCEDENCIA"].ToString()),
                                                    CODNOMINA = drliquidacionNovedades["CODNOMINA"].ToString(),
                                                    CODEMPLEADO = decimal.Parse(drliquidacionNovedades["CODEMPLEADO"].ToString()),
                                                    VINCULACIONDET = decimal.Parse(drliquidacionNovedades["VINCULACIONDET"].ToString()),
                                                    CLASECONCEPTO = drliquidacionNovedades["CLASECONCEPTO"].ToString(),
                                                    TIPOCONCEPTO = drliquidacionNovedades["TIPOCONCEPTO"].ToString(),
                                                    CODPROCESO = decimal.Parse(drliquidacionNovedades["CODPROCESO"].ToString()),
                                                    VALORDISTRIBUIDO = distribucionCentro,
                                                    VALORBASE = decimal.Parse(drliquidacionNovedades["VALOR"].ToString()),
                                                    PORCENTAJEDISTRIBUCION = 100,
                                                    FECHANOMINA = DateTime.Parse(drliquidacionNovedades["FECHANOMINA"].ToString()),
                                                    FECHAINI = DateTime.Parse(drliquidacionNovedades["FECHAINI"].ToString()),
                                                    CODTERCERO = CodTercero,
                                                    CTADEBITO = drliquidacionNovedades["CTADEBITO"].ToString(),
                                                    CTACREDITO = drliquidacionNovedades["CTACREDITO"].ToString(),
                                                    CLAVELIQUIDACION = drliquidacionNovedades["CLAVELIQUIDACION"].ToString(),
                                                    FECHALIQUIDACION = DateTime.Parse(drliquidacionNovedades["FECHALIQUIDACION"].ToString()),
                                                    USUARIO = drliquidacionNovedades["USUARIO"].ToString(),
                                                    CODCENTROCOSTO = row.CodCentroCosto,
                                                    CODESQUEMA = decimal.Parse(drliquidacionNovedades["CODESQUEMA"].ToString())
                                                });
                                                // distribucionValor tracks what has already gone to
                                                // novelty centers, so the percentage loop spreads
                                                // only what is left.
                                                distribucionValor += distribucionCentro;
                                            }
                                            // calcular switches the percentage loop to the
                                            // remainder. It is set after the loop even when the
                                            // novelties produced only zero amounts.
                                            calcular = true;
                                        }
                                        else if (Lstx_CentroCostosNovedades.Count > 0 &&
                                                 (drliquidacionNovedades["TIPOCONCEPTO"].Equals("A") || drliquidacionNovedades["TIPOCONCEPTO"].Equals("P"))
                                                 && porcentajeDiaLaborado == 0)
                                        {
                                            // Branch 2 applies to A or P concepts that have
                                            // novelties when the day ratio is 0. Only salarial
                                            // novelties are used, each weighted by valorIBC. With
                                            // no salarial novelty the loop does nothing and
                                            // calcular stays false, so the percentage loop spreads
                                            // the whole value.
                                            foreach (CentrosCostosNovedades row2 in Lstx_CentroCostosNovedades.Where(x => x.EsSalarial == "S"))
                                            {
                                                // The two messages tell apart a concept with no
                                                // homologue entry from one whose homologue has no
                                                // value in the payroll. Either way the division
                                                // below is never reached with a zero divisor.
                                                if (valorIBC == 0 && string.IsNullOrWhiteSpace(sTipoCtoIBC))
                                                    throw new ApplicationException(string.Format("NUMVINCULACION: {0}, VinculacionDet: {1}, No existe un homólogo de ingreso base de cotización para el concepto {2}.", drliquidacionNovedades["NUMVINCULACION"], drliquidacionNovedades["VINCULACIONDET"], ConceptoGeneral));
                                                if (valorIBC == 0 && !string.IsNullOrWhiteSpace(sTipoCtoIBC))
                                                    throw new ApplicationException(string.Format("NUMVINCULACION: {0}, VinculacionDet: {1}, No existe registro en nomina de ingreso base de cotización {2}, CODCONCEPTO: {3}.", drliquidacionNovedades["NUMVINCULACION"], drliquidacionNovedades["VINCULACIONDET"], sTipoCtoIBC, ConceptoGeneral));

                                                // For example, a salarial novelty of 300 with
                                                // valorIBC 1200 gives 0.25, so a ValorCalculado of
                                                // 1000 yields 250.
                                                valor = decimal.Parse(row2.Valor) / valorIBC;
                                                distribucionCentro = ValorCalculado * valor;

                                                distribucionCentro = EVROLIN.HG.Comun.Util.Redondeo(decimal.Round(distribucionCentro, 1), 3, 1);
                                                // CODDISTRIBUCIONCENTRO and SECUENCIADISTRIBUCION
                                                // are set to 0 here. The grouping drops both, and
                                                // the insert takes its keys from the run counters
                                                // instead.
                                                _lClientes.Add(new DistribucionCentroCosto_MPP
                                                {
                                                    NUMVINCULACION = decimal.Parse(drliquidacionNovedades["NUMVINCULACION"].ToString()),
                                                    CODCONCEPTO = drliquidacionNovedades["CODCONCEPTO"].ToString(),
                                                    FECHA = DateTime.Parse(drliquidacionNovedades["FECHA"].ToString()),
                                                    CODPROCEDENCIA = decimal.Parse(drliquidacionNovedades["CODPROCEDENCIA"].ToString()),
                                                    CODNOMINA = drliquidacionNovedades["CODNOMINA"].ToString(),
                                                    CODEMPLEADO = decimal.Parse(drliquidacionNovedades["CODEMPLEADO"].ToString()),
                                                    VINCULACIONDET = decimal.Parse(drliquidacionNovedades["VINCULACIONDET"].ToString()),
                                                    CLASECONCEPTO = drliquidacionNovedades["CLASECONCEPTO"].ToString(),
                                                    TIPOCONCEPTO = drliquidacionNovedades["TIPOCONCEPTO"].ToString(),
                                                    CODPROCESO = decimal.Parse(drliquidacionNovedades["CODPROCESO"].ToString()),
                                                    VALORDISTRIBUIDO = distribucionCentro,
                                                    VALORBASE = decimal.Parse(drliquidacionNovedades["VALOR"].ToString()),
                                                    PORCENTAJEDISTRIBUCION = 100,
                                                    FECHANOMINA = DateTime.Parse(drliquidacionNovedades["FECHANOMINA"].ToString()),
                                                    FECHAINI = DateTime.Parse(drliquidacionNovedades["FECHAINI"].ToString()),
                                                    CODTERCERO = CodTercero,
                                                    CTADEBITO = drliquidacionNovedades["CTADEBITO"].ToString(),
                                                    CTACREDITO = drliquidacionNovedades["CTACREDITO"].ToString(),
                                                    CLAVELIQUIDACION = drliquidacionNovedades["CLAVELIQUIDACION"].ToString(),
                                                    FECHALIQUIDACION = DateTime.Parse(drliquidacionNovedades["FECHALIQUIDACION"].ToString()),
                                                    USUARIO = drliquidacionNovedades["USUARIO"].ToString(),
                                                    CODCENTROCOSTO = row2.CodCentroCosto,
                                                    CODESQUEMA = decimal.Parse(drliquidacionNovedades["CODESQUEMA"].ToString()),
                                                    CODDISTRIBUCIONCENTRO = 0,
                                                    SECUENCIADISTRIBUCION = 0
                                                });

                                                // calcular is set only once a salarial novelty has
                                                // actually been distributed.
                                                calcular = true;
                                                distribucionValor += distribucionCentro;
                                            }
                                        }
                                        else if (cantSalario > 0 && cantNoSalario > 0 &&
                                                 (drliquidacionNovedades["TIPOCONCEPTO"].Equals("A") || drliquidacionNovedades["TIPOCONCEPTO"].Equals("P"))
                                                 && porcentajeDiaLaborado > 0)
                                        {

                                            // Branch 3 covers A or P concepts with both salarial
                                            // and non-salarial novelties and a positive day ratio,
                                            // reached when the concept is outside the 6472 list.
                                            // Only salarial novelties get rows, weighted by
                                            // valorHomologo as in branch 1.
                                            foreach (CentrosCostosNovedades row2 in Lstx_CentroCostosNovedades.Where(x => x.EsSalarial == "S"))
                                            {
                                                if (valorHomologo == 0 && !string.IsNullOrWhiteSpace(ibc_Homologo))
                                                    throw new ApplicationException(string.Format("NUMVINCULACION: {0}, VinculacionDet: {1}, No existe registro en nomina para el concepto {2}", drliquidacionNovedades["NUMVINCULACION"], drliquidacionNovedades["VINCULACIONDET"], ibc_Homologo));

                                                // For example, a novelty of 400 over a valorHomologo
                                                // of 1600 gives 0.25 of the concept value.
                                                porcentajeIBCNovedad = decimal.Parse(row2.Valor) / valorHomologo;
                                                distribucionCentro = ValorCalculado * porcentajeIBCNovedad;
                                                distribucionCentro = EVROLIN.HG.Comun.Util.Redondeo(decimal.Round(distribucionCentro, 1), 3, 1);

                                                _lClientes.Add(new DistribucionCentroCosto_MPP
                                                {
                                                    NUMVINCULACION = decimal.Parse(drliquidacionNovedades["NUMVINCULACION"].ToString()),
                                                    CODCONCEPTO = drliquidacionNovedades["CODCONCEPTO"].ToString(),
                                                    FECHA = DateTime.Parse(drliquidacionNovedades["FECHA"].ToString()),
                                                    CODPROCEDENCIA = decimal.Parse(drliquidacionNovedades["CODPROCEDENCIA"].ToString()),
                                                    CODNOMINA = drliquidacionNovedades["CODNOMINA"].ToString(),
                                                    CODEMPLEADO = decimal.Parse(drliquidacionNovedades["CODEMPLEADO"].ToString()),
                                                    VINCULACIONDET = decimal.Parse(drliquidacionNovedades["VINCULACIONDET"].ToString()),
                                                    CLASECONCEPTO = drliquidacionNovedades["CLASECONCEPTO"].ToString(),
                                                    TIPOCONCEPTO = drliquidacionNovedades["TIPOCONCEPTO"].ToString(),
                                                    CODPROCESO = decimal.Parse(drliquidacionNovedades["CODPROCESO"].ToString()),
                                                    VALORDISTRIBUIDO = distribucionCentro,
                                                    VALORBASE = decimal.Parse(drliquidacionNovedades["VALOR"].ToString()),
                                                    PORCENTAJEDISTRIBUCION = 100,
                                                    FECHANOMINA = DateTime.Parse(drliquidacionNovedades["FECHANOMINA"].ToString()),
                                                    FECHAINI = DateTime.Parse(drliquidacionNovedades["FECHAINI"].ToString()),
                                                    CODTERCERO = CodTercero,
                                                    CTADEBITO = drliquidacionNovedades["CTADEBITO"].ToString(),
                                                    CTACREDITO = drliquidacionNovedades["CTACREDITO"].ToString(),
                                                    CLAVELIQUIDACION = drliquidacionNovedades["CLAVELIQUIDACION"].ToString(),
                                                    FECHALIQUIDACION = DateTime.Parse(drliquidacionNovedades["FECHALIQUIDACION"].ToString()),
                                                    USUARIO = drliquidacionNovedades["USUARIO"].ToString(),
                                                    CODCENTROCOSTO = row2.CodCentroCosto,
                                                    CODESQUEMA = decimal.Parse(drliquidacionNovedades["CODESQUEMA"].ToString())
                                                });

                                                calcular = true;
                                                distribucionValor += distribucionCentro;
                                            }
                                        }
                                        else if (Lstx_CentroCostosNovedades.Where(x => x.CodConceptoNovedad == ConceptoGeneral).Count() > 0)
                                        {
                                            // Branch 4: novelties recorded under this same concept
                                            // code give their own value to their center.
                                            // Multiplying by 100 and dividing by 100 leaves the
                                            // value unchanged, so 350 stays 350 before rounding,
                                            // and the row records 100 as its percentage.
                                            foreach (CentrosCostosNovedades row3 in Lstx_CentroCostosNovedades.Where(x => x.CodConceptoNovedad == ConceptoGeneral))
                                            {
                                                decimal valorDistribucion = 100;
                                                distribucionCentro = decimal.Parse(row3.Valor) * valorDistribucion / 100;
                                                distribucionCentro = EVROLIN.HG.Comun.Util.Redondeo(decimal.Round(distribucionCentro, 1), 3, 1);
                                                contadorSecuencia++;

                                                _lClientes.Add(new DistribucionCentroCosto_MPP
                                                {
                                                    NUMVINCULACION = decimal.Parse(drliquidacionNovedades["NUMVINCULACION"].ToString()),
                                                    CODCONCEPTO = drliquidacionNovedades["CODCONCEPTO"].ToString(),
                                                    FECHA = DateTime.Parse(drliquidacionNovedades["FECHA"].ToString()),
                                                    CODPROCEDENCIA = decimal.Parse(drliquidacionNovedades["CODPROCEDENCIA"].ToString()),
                                                    CODNOMINA = drliquidacionNovedades["CODNOMINA"].ToString(),
                                                    CODEMPLEADO = decimal.Parse(drliquidacionNovedades["CODEMPLEADO"].ToString()),
                                                    VINCULACIONDET = decimal.Parse(drliquidacionNovedades["VINCULACIONDET"].ToString()),
                                                    CLASECONCEPTO = drliquidacionNovedades["CLASECONCEPTO"].ToString(),
                                                    TIPOCONCEPTO = drliquidacionNovedades["TIPOCONCEPTO"].ToString(),
                                                    CODPROCESO = decimal.Parse(drliquidacionNovedades["CODPROCESO"].ToString()),
                                                    VALORDISTRIBUIDO = distribucionCentro,
                                                    VALORBASE = decimal.Parse(drliquidacionNovedades["VALOR"].ToString()),
                                                    PORCENTAJEDISTRIBUCION = valorDistribucion,
                                                    FECHANOMINA = DateTime.Parse(drliquidacionNovedades["FECHANOMINA"].ToString()),
                                                    FECHAINI = DateTime.Parse(drliquidacionNovedades["FECHAINI"].ToString()),
                                                    CODTERCERO = CodTercero,
                                                    CTADEBITO = drliquidacionNovedades["CTADEBITO"].ToString(),
                                                    CTACREDITO = drliquidacionNovedades["CTACREDITO"].ToString(),
                                                    CLAVELIQUIDACION = drliquidacionNovedades["CLAVELIQUIDACION"].ToString(),
                                                    FECHALIQUIDACION = DateTime.Parse(drliquidacionNovedades["FECHALIQUIDACION"].ToString()),
                                                    USUARIO = drliquidacionNovedades["USUARIO"].ToString(),
                                                    CODCENTROCOSTO = row3.CodCentroCosto,
                                                    CODESQUEMA = decimal.Parse(drliquidacionNovedades["CODESQUEMA"].ToString())
                                                });
                                                calcular = true;
                                                distribucionValor += distribucionCentro;
                                            }
                                        }
                                        #endregion
                                    }

                                    // calcularBase is fixed before the loop, so every center's
                                    // share comes from the same remainder. With ValorCalculado
                                    // 1000 and 300 already on novelty centers, calcularBase is
                                    // 700, and centers of 50 and 50 get 350 each.
                                    int contador = 0;
                                    decimal calcularBase = ValorCalculado - distribucionValor;


                                    // Runs for every center entry, including the main one, so each
                                    // concept always yields at least one percentage row. Rows
                                    // whose value ends up zero are dropped when grouping.
                                    foreach (ValoresDistribucionCentrosCostos dr in NumVinculacionValoProcentajeDistribucion.ValoresDistribucionCentrosCostos)
                                    {
                                        contador++;
                                        decimal valorDistribucionCentro = 0;

                                        if (calcular)
                                        {
                                            // With a single entry both expressions give the same
                                            // number, because distribucionValor has not yet grown
                                            // inside this loop.
                                            if (NumVinculacionValoProcentajeDistribucion.ValoresDistribucionCentrosCostos.Count() > 1)
                                                valorDistribucionCentro = calcularBase * dr.Porcentaje / 100;
                                            else
                                                valorDistribucionCentro = (ValorCalculado - distribucionValor) * dr.Porcentaje / 100;
                                        }
                                        else
                                        {
                                            // When no novelty branch ran, the full rounded value
                                            // is spread. For example, 1000 at 30 and 70 gives 300
                                            // and 700.
                                            valorDistribucionCentro = ValorCalculado * dr.Porcentaje / 100;
                                        }


                                        valorDistribucionCentro = EVROLIN.HG.Comun.Util.Redondeo(decimal.Round(valorDistribucionCentro, 1), 3, 1);
                                        // distribucionValor now holds the novelty rows plus every
                                        // center handled so far for this concept.
                                        distribucionValor += valorDistribucionCentro;

                                        // The last entry takes the difference between
                                        // ValorCalculado and everything assigned, novelties
                                        // included, so the rows of one concept add up to the
                                        // rounded concept value. If the rounded shares total 999
                                        // for a value of 1000, the last center gets 1 more. Since
                                        // the main center is added last, it is the one adjusted.
                                        if (contador == NumVinculacionValoProcentajeDistribucion.ValoresDistribucionCentrosCostos.Count())
                                        {
                                            if (ValorCalculado != distribucionValor)
                                            {
                                                valorDistribucionCentro = valorDistribucionCentro + (ValorCalculado - distribucionValor);
                                            }
                                        }




                                        string CodCentroCosto = dr.CodCentroCosto.ToString();



                                        // PORCENTAJEDISTRIBUCION records the center's configured
                                        // percentage, not its share of any remainder.
                                        _lClientes.Add(new DistribucionCentroCosto_MPP
                                        {
                                            NUMVINCULACION = decimal.Parse(drliquidacionNovedades["NUMVINCULACION"].ToString()),
                                            CODCONCEPTO = drliquidacionNovedades["CODCONCEPTO"].ToString(),
                                            FECHA = DateTime.Parse(drliquidacionNovedades["FECHA"].ToString()),
                                            CODPROCEDENCIA = decimal.Parse(drliquidacionNovedades["CODPROCEDENCIA"].ToString()),
                                            CODNOMINA = drliquidacionNovedades["CODNOMINA"].ToString(),
                                            CODEMPLEADO = decimal.Parse(drliquidacionNovedades["CODEMPLEADO"].ToString()),
                                            VINCULACIONDET = decimal.Parse(drliquidacionNovedades["VINCULACIONDET"].ToString()),
                                            CLASECONCEPTO = drliquidacionNovedades["CLASECONCEPTO"].ToString(),
                                            TIPOCONCEPTO = drliquidacionNovedades["TIPOCONCEPTO"].ToString(),
                                            CODPROCESO = decimal.Parse(drliquidacionNovedades["CODPROCESO"].ToString()),
                                            VALORDISTRIBUIDO = valorDistribucionCentro,
                                            VALORBASE = decimal.Parse(drliquidacionNovedades["VALOR"].ToString()),
                                            PORCENTAJEDISTRIBUCION = dr.Porcentaje,
                                            FECHANOMINA = DateTime.Parse(drliquidacionNovedades["FECHANOMINA"].ToString()),
                                            FECHAINI = DateTime.Parse(drliquidacionNovedades["FECHAINI"].ToString()),
                                            CODTERCERO = CodTercero,
                                            CTADEBITO = drliquidacionNovedades["CTADEBITO"].ToString(),
                                            CTACREDITO = drliquidacionNovedades["CTACREDITO"].ToString(),
                                            CLAVELIQUIDACION = drliquidacionNovedades["CLAVELIQUIDACION"].ToString(),
                                            FECHALIQUIDACION = DateTime.Parse(drliquidacionNovedades["FECHALIQUIDACION"].ToString()),
                                            USUARIO = drliquidacionNovedades["USUARIO"].ToString(),
                                            CODCENTROCOSTO = CodCentroCosto,
                                            CODESQUEMA = decimal.Parse(drliquidacionNovedades["CODESQUEMA"].ToString())
                                        });
                                    }
                                }
                                catch (ApplicationException aex)
                                {
                                    // Only ApplicationException is caught here. Any other
                                    // exception from this concept, such as a FormatException from
                                    // decimal.Parse, leaves the reader loop and ends the run in
                                    // the outer catch.
                                    errores.Add(aex.Message);
                                }
                            }
                        }
                    }
                    // Zero-valued rows are dropped, then rows equal in every field except
                    // VALORDISTRIBUIDO are merged and their values summed. For example, a main
                    // center at 100 with no secondaries and a branch-4 novelty on the same center
                    // both carry percentage 100, so they become one row holding the sum. The
                    // anonymous-type key compares each member with default equality, so CODTERCERO
                    // matches on string value or on DBNull.Value.
                    List<DistribucionCentroCosto_MPP> ListaAgrupadaCentroCosto = _lClientes
                                                                                .Where(a => a.VALORDISTRIBUIDO != 0)
                                                                                .GroupBy(x => new
                                                                                {
                                                                                    x.NUMVINCULACION,
                                                                                    x.CODCONCEPTO,
                                                                                    x.FECHA,
                                                                                    x.CODPROCEDENCIA,
                                                                                    x.CODNOMINA,
                                                                                    x.CODEMPLEADO,
                                                                                    x.VINCULACIONDET,
                                                                                    x.CLASECONCEPTO,
                                                                                    x.TIPOCONCEPTO,
                                                                                    x.CODPROCESO,
                                                                                    x.VALORBASE,
                                                                                    x.PORCENTAJEDISTRIBUCION,
                                                                                    x.FECHANOMINA,
                                                                                    x.FECHAINI,
                                                                                    x.CODTERCERO,
                                                                                    x.CTADEBITO,
                                                                                    x.CTACREDITO,
                                                                                    x.CLAVELIQUIDACION,
                                                                                    x.FECHALIQUIDACION,
                                                                                    x.USUARIO,
                                                                                    x.CODCENTROCOSTO,
                                                                                    x.CODESQUEMA
                                                                                })
                                                                                .Select(y => new DistribucionCentroCosto_MPP
                                                                                {
                                                                                    NUMVINCULACION = y.Key.NUMVINCULACION,
                                                                                    CODCONCEPTO = y.Key.CODCONCEPTO,
                                                                                    FECHA = y.Key.FECHA,
                                                                                    CODPROCEDENCIA = y.Key.CODPROCEDENCIA,
                                                                                    CODNOMINA = y.Key.CODNOMINA,
                                                                                    CODEMPLEADO = y.Key.CODEMPLEADO,
                                                                                    VINCULACIONDET = y.Key.VINCULACIONDET,
                                                                                    CLASECONCEPTO = y.Key.CLASECONCEPTO,
                                                                                    TIPOCONCEPTO = y.Key.TIPOCONCEPTO,
                                                                                    CODPROCESO = y.Key.CODPROCESO,
                                                                                    VALORDISTRIBUIDO = y.Sum(z => z.VALORDISTRIBUIDO),
                                                                                    VALORBASE = y.Key.VALORBASE,
                                                                                    PORCENTAJEDISTRIBUCION = y.Key.PORCENTAJEDISTRIBUCION,
                                                                                    FECHANOMINA = y.Key.FECHANOMINA,
                                                                                    FECHAINI = y.Key.FECHAINI,
                                                                                    CODTERCERO = y.Key.CODTERCERO,
                                                                                    CTADEBITO = y.Key.CTADEBITO,
                                                                                    CTACREDITO = y.Key.CTACREDITO,
                                                                                    CLAVELIQUIDACION = y.Key.CLAVELIQUIDACION,
                                                                                    FECHALIQUIDACION = y.Key.FECHALIQUIDACION,
                                                                                    USUARIO = y.Key.USUARIO,
                                                                                    CODCENTROCOSTO = y.Key.CODCENTROCOSTO,
                                                                                    CODESQUEMA = y.Key.CODESQUEMA
                                                                                })
                                                                                .ToList();

                    // Every row of the run shares secuenciaDistribucion as
                    // CodDistribucionCentroCosto, and contadorSecuencia makes
                    // SecuenciaDistribucion unique within the run. The counter also advances at
                    // each same-concept novelty, so the stored numbers can have gaps. A failed
                    // insert does not stop this loop; its message goes to the error file.
                    foreach (DistribucionCentroCosto_MPP item in ListaAgrupadaCentroCosto)
                    {
                        contadorSecuencia++;
                        try
                        {
                            InsertarDistribucionCentroCosto(secuenciaDistribucion, contadorSecuencia, item.NUMVINCULACION, item.CODCONCEPTO, item.FECHA,
                                                    item.CODPROCEDENCIA, item.CODNOMINA, item.CODEMPLEADO, item.VINCULACIONDET, item.CLASECONCEPTO,
                                                    item.TIPOCONCEPTO, item.CODPROCESO, item.VALORDISTRIBUIDO, item.VALORBASE, item.PORCENTAJEDISTRIBUCION,
                                                    item.FECHANOMINA, item.FECHAINI, item.CODTERCERO, item.CTADEBITO, item.CTACREDITO,
                                                    item.CLAVELIQUIDACION, item.FECHALIQUIDACION, item.USUARIO, item.CODCENTROCOSTO, item.CODESQUEMA);
                        }
                        catch (Exception exInsert)
                        {
                            // Insert failures are logged by InsertarDistribucionCentroCosto before
                            // they are rethrown to this handler.
                            errores.Add(exInsert.Message);
                        }
                    }
                }

                // Any recorded message, whether from a concept or an insert, produces a text file
                // with one message per line, stored against the petition, and the final state
                // 'Proceso Terminado con errores'. With no messages the state is 'Proceso
                // Terminado'.
                if (errores.Count() > 0)
                {
                    // The error file is named after the runtime class, with an XML suffix on the
                    // second name, and stored according to bArchivoBase.
                    prcHerramienta.inicializarGeneracionArchivo(sNombreClase,
                                                  sNombreClase + "XML",
                                                  bArchivoBase);

                    StringBuilder sbLinea = new StringBuilder();
                    foreach (string error in errores)
                    {
                        // The builder is cleared before each message, so each EscribirLinea call
                        // writes exactly one message.
                        sbLinea.Clear();
                        sbLinea.Append(error);
                        prcHerramienta.EscribirLinea(sbLinea, true, false, 0);
                    }
                    prcHerramienta.TerminarGeneracionArchivo();
                    // The file is stored under the petition code with the txt extension once it
                    // has been finished.
                    prcHerramienta.InsertarArchivoPlano(bArchivoBase, CodPeticion, "txt", null);
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Proceso Terminado con errores");
                }
                else
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Proceso Terminado");
            }
            catch (Exception e)
            {
                // Lands here for any exception outside the per-concept and per-insert handlers:
                // configuration errors, query failures or parse errors. The petition gets state
                // Error with the full exception text.
                UtilHG.EventoCatch(e);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, e.ToString());
            }
            finally
            {
                // Closes the connection held by cnBD if it is still open. This also runs after the
                // early return for a payroll that is not in state P.
                if (cnBD != null && cnBD.State == ConnectionState.Open) cnBD.Close();
            }
        }

        #region DatosLiquidacionEmpleado

        /// <summary>
        /// Metodo para obtener los centros de costo secundarios y sus porcentajes de un empleado
        /// </summary>
        /// <param name="numVinculacion">Numero de la vinculacion</param>
        /// <param name="fechaFinCodNomina">Fecha fin de la nomina</param>
        /// <param name="fechaIniCodNomina">Fecha inicial de la nomina</param>
        /// <returns>objeto tipo DataTable</returns>
        public DataTable ObtenerDatosDistribucionEmpleado(string numVinculacion, object fechaFinCodNomina, object fechaIniCodNomina)
        {
            DataSet dsCentroCosto = new DataSet();//dataset
            IDbDataAdapter daCentroCosto;
            IDbCommand dcCentroCosto;
            using (IDbConnection cnCentroCosto = this.Motor.CrearConnection())
            using (dcCentroCosto = this.Motor.CrearCommand(cnCentroCosto))
            {
                // Each call uses its own connection and returns a table named
                // CentroCostoSecundario. The filter keeps rows that span the whole period
                // (FECHAINI on or before its start and FECHAFIN on or after its end), rows whose
                // FECHAFIN is on or before the period end or null, and open rows that start on or
                // before the period start.
                dcCentroCosto.CommandText =
                            @"
                            SELECT NUMVINCULACION, CODCENTROCOSTO, PORCENTAJE, FECHAINI, FECHAFIN FROM CENTROCOSTOSECUNDARIO_TPP CCSEC
                            WHERE CCSEC.NUMVINCULACION = " + numVinculacion + @" AND ((FECHAFIN >= " + Motor.CrearParam(dcCentroCosto, "FECHAFIN1", DbType.Date) + @" AND FECHAINI <= " + Motor.CrearParam(dcCentroCosto, "FECHAINI1", DbType.Date) + @") OR (FECHAFIN <= " + Motor.CrearParam(dcCentroCosto, "FECHAFIN2", DbType.Date) + @" OR FECHAFIN IS NULL)  OR(FECHAFIN IS NULL AND FECHAINI <= " + Motor.CrearParam(dcCentroCosto, "FECHAINI2", DbType.Date) + "))";
                // Each placeholder is a separate parameter, so the start and end dates are each
                // bound twice. The names must match those given to CrearParam above.
                this.Motor.ValorParam(dcCentroCosto, "FECHAINI1", fechaIniCodNomina);
                this.Motor.ValorParam(dcCentroCosto, "FECHAINI2", fechaIniCodNomina);
                this.Motor.ValorParam(dcCentroCosto, "FECHAFIN1", fechaFinCodNomina);
                this.Motor.ValorParam(dcCentroCosto, "FECHAFIN2", fechaFinCodNomina);

                cnCentroCosto.Open();
                daCentroCosto = this.Motor.CrearDataAdapter(dcCentroCosto);
                // Motor.CargarDatos fills the DataSet under the given table name, which is the
                // name the return statement looks up.
                this.Motor.CargarDatos(dsCentroCosto, daCentroCosto, "CentroCostoSecundario");
                dcCentroCosto.Dispose();
                cnCentroCosto.Close();
            }
            // Ejecutar iterates these rows and reads NUMVINCULACION, CODCENTROCOSTO, PORCENTAJE,
            // FECHAINI and FECHAFIN by name.
            return dsCentroCosto.Tables["CentroCostoSecundario"];
        }

        /// <summary>
        /// Metodo para obtener los datos de liquidacion de un empleado
        /// </summary>
        /// <param name="numVinculacion">Numero de la vinculacion</param>
        /// <param name="codNomina">Codigo nomina</param>
        /// <param name="vinculacionDet">Detalle de la vinculacion</param>
        /// <returns>objeto de tipo DataTable</returns>
        public DataTable ObtenerDatosLiquidacionEmpleado(string numVinculacion,string codNomina, string vinculacionDet)
        {
            DataSet dsLiquidacionEmpleado = new DataSet();
            IDbDataAdapter daLiquidacionEmpleado;
            IDbCommand dcLiquidacionEmpleado;
            using (IDbConnection cnLiquidacionEmpleado = this.Motor.CrearConnection())
            using (dcLiquidacionEmpleado = this.Motor.CrearCommand(cnLiquidacionEmpleado))
            {
                // Concept rows of one employee detail in the payroll, joined to CUENTACONCEPTO_TCL
                // rows of classification 1 and account type D whose area and scheme match the
                // detail or are null. A liquidation row comes back once for each account row that
                // matches, and Ejecutar distributes each returned row separately. ESSALARIAL comes
                // from CONCEPTO_TCL.
                dcLiquidacionEmpleado.CommandText =
                                                    @"
                                                    SELECT LIQ.NUMVINCULACION,
                                                              LIQ.CODCONCEPTO,
                                                              LIQ.FECHA,
                                                              LIQ.CODPROCEDENCIA,
                                                              LIQ.CODNOMINA,
                                                              LIQ.CODEMPLEADO,
                                                              LIQ.VINCULACIONDET,
                                                              LIQ.CLASECONCEPTO,
                                                              LIQ.TIPOCONCEPTO,
                                                              LIQ.CODPROCESO,
                                                              LIQ.VALOR,
                                                              LIQ.FECHANOMINA,
                                                              LIQ.FECHAINI,
                                                              LIQ.ESTADO,
                                                              LIQ.CODTERCERO,
                                                              LIQ.CTADEBITO,
                                                              LIQ.CTACREDITO,
                                                              LIQ.CLAVELIQUIDACION,
                                                              LIQ.FECHALIQUIDACION,
                                                              LIQ.USUARIO,
                                                              LIQ.CODCENTROCOSTO,
                                                              LIQ.CODESQUEMA,
                                                              CUTACON.CODCUENTA,
                                                              CONCEP.ESSALARIAL
                                                       FROM LIQUIDACION_TCL LIQ, CUENTACONCEPTO_TCL CUTACON, VINCULACIONDET_TPP VINCDET, CONCEPTO_TCL CONCEP
                                                       WHERE LIQ.CODNOMINA = " + this.Motor.CrearParam(dcLiquidacionEmpleado, "CodNomina") + @" AND LIQ.CODCONCEPTO = CUTACON.CODCONCEPTO AND CUTACON.CODCLASIFICACIONCUENTA = 1 AND CUTACON.CUENTATIPO = 'D' AND (VINCDET.CODAREA = CUTACON.CODAREA OR CUTACON.CODAREA IS NULL) AND (VINCDET.CODESQUEMA = CUTACON.CODESQUEMA OR CUTACON.CODESQUEMA IS NULL) AND LIQ.NUMVINCULACION = '" + numVinculacion + @"' AND VINCDET.NUMVINCULACION = LIQ.NUMVINCULACION AND VINCDET.VINCULACIONDET = LIQ.VINCULACIONDET AND CONCEP.CODCONCEPTO = LIQ.CODCONCEPTO AND VINCDET.VINCULACIONDET = " + vinculacionDet;
                // Only the payroll code is passed as a parameter; the vinculacion and detail are
                // part of the SQL text.
                this.Motor.ValorParam(dcLiquidacionEmpleado, "CodNomina", codNomina);
                cnLiquidacionEmpleado.Open();
                daLiquidacionEmpleado = this.Motor.CrearDataAdapter(dcLiquidacionEmpleado);
                this.Motor.CargarDatos(dsLiquidacionEmpleado, daLiquidacionEmpleado, "LiquidacionEmpleado");
                dcLiquidacionEmpleado.Dispose();
                cnLiquidacionEmpleado.Close();
            }
            // Ejecutar reads every column it copies into a distribution row from this table by
            // name.
            return dsLiquidacionEmpleado.Tables["LiquidacionEmpleado"];
        }

        /// <summary>
        /// Metodo para obtener los datos de IBC de un empleado
        /// </summary>
        /// <param name="numVinculacion">Numero de la vinculacion</param>
        /// <param name="codNomina">Codigo nomina</param>
        /// <param name="vinculacionDet">Detalle de la vinculacion</param>
        /// <returns>objeto de tipo DataTable</returns>
        public DataTable ObtenerDatosLiquidacionEmpleadoIngresoBaseCotizacion(string numVinculacion, string codNomina, string vinculacionDet)
        {
            DataSet dsLiquidacionEmpleado = new DataSet();
            IDbDataAdapter daLiquidacionEmpleado;
            IDbCommand dcLiquidacionEmpleado;
            // The same three configuration entries that Ejecutar validates are read again here,
            // without the zero or blank check.
            string diaLaborado = Motor.LeerConfiguracion(6528, "0");
            string ibc_Homologo = Motor.LeerConfiguracion(6474, "0");
            string ibcNovedad_Homologo = Motor.LeerConfiguracion(6496, "0");
            using (IDbConnection cnLiquidacionEmpleado = this.Motor.CrearConnection())
            using (dcLiquidacionEmpleado = this.Motor.CrearCommand(cnLiquidacionEmpleado))
            {
                // Returns the detail's rows for the day, IBC and IBC-novelty concepts, plus every
                // concept listed as VALOR1 in DistCenCosIBC. The single-detail case in Ejecutar
                // looks up the homologue returned by ObtenerHomologoConceptoIBC in this table.
                dcLiquidacionEmpleado.CommandText =
                                                        @"
                                                        SELECT LIQ.NUMVINCULACION, LIQ.CODCONCEPTO, LIQ.VINCULACIONDET, LIQ.VALOR, LIQ.FECHANOMINA
                                                        FROM LIQUIDACION_TCL LIQ 
                                                        INNER JOIN VINCULACIONDET_TPP VINCDET ON VINCDET.NUMVINCULACION = LIQ.NUMVINCULACION AND VINCDET.VINCULACIONDET = LIQ.VINCULACIONDET 
                                                        WHERE LIQ.CODNOMINA = " + this.Motor.CrearParam(dcLiquidacionEmpleado, "CodNomina") + " AND LIQ.NUMVINCULACION = '" + numVinculacion + "' AND VINCDET.VINCULACIONDET = '" + vinculacionDet + @"'
                                                        AND (LIQ.CODCONCEPTO IN ('" + diaLaborado + "','" + ibc_Homologo + "','" + ibcNovedad_Homologo + @"')
                                                        OR LIQ.CODCONCEPTO IN(SELECT VALOR1 FROM LISTAVALOR_TH WHERE CODLISTAVALOR='DistCenCosIBC' GROUP BY VALOR1))";
                this.Motor.ValorParam(dcLiquidacionEmpleado, "CodNomina", codNomina);
                cnLiquidacionEmpleado.Open();
                daLiquidacionEmpleado = this.Motor.CrearDataAdapter(dcLiquidacionEmpleado);
                this.Motor.CargarDatos(dsLiquidacionEmpleado, daLiquidacionEmpleado, "LiquidacionEmpleadoIngresoBase");
                dcLiquidacionEmpleado.Dispose();
                cnLiquidacionEmpleado.Close();
            }
            return dsLiquidacionEmpleado.Tables["LiquidacionEmpleadoIngresoBase"];
        }


        /// <summary>
        /// Builds the novelty table for the novelty branches of Ejecutar. Each row gives a concept,
        /// a value, a cost center and the concept's ESSALARIAL flag.
        /// </summary>
        public DataTable ObtenerDatosLiquidacionNovOcasionalEmpleado(string numVinculacion, string codNomina)
        {
            DataSet dsLiquidacionEmpleado = new DataSet();
            IDbDataAdapter daLiquidacionEmpleado;
            IDbCommand dcLiquidacionEmpleado;
            using (IDbConnection cnLiquidacionEmpleado = this.Motor.CrearConnection())
            using (dcLiquidacionEmpleado = this.Motor.CrearCommand(cnLiquidacionEmpleado))
            {
                // The first part of the UNION takes novelties whose concept is not an entry of
                // alias DISTCCHORAS, matched to liquidation rows of the payroll dated on the
                // novelty's FECHALIQUIDACION; GROUP BY removes repeats. The second part maps
                // DISTCCHORAS entries to their output concept and splits that concept's
                // liquidation value by each novelty's share. A value of 1000 with novelties of 30
                // and 10 on two centers gives 750 and 250, wrapped by Motor.Sql's ConvNumber and
                // TruncNumeric helpers. UNION also removes rows that are identical across both
                // parts.
                dcLiquidacionEmpleado.CommandText =
                                                        @"
                                                        SELECT NOV.CODCONCEPTO, NOV.VALOR, NOV.CODCENTROCOSTO, CONCEP.ESSALARIAL 
                                                        FROM NOVOCASIONAL_TCL  NOV
                                                        INNER JOIN LIQUIDACION_TCL LIQ ON LIQ.FECHA = NOV.FECHALIQUIDACION
                                                        INNER JOIN CONCEPTO_TCL CONCEP ON CONCEP.CODCONCEPTO = NOV.CODCONCEPTO
                                                        WHERE NOV.NUMVINCULACION = '" + numVinculacion + @"'  AND LIQ.CODNOMINA = " + this.Motor.CrearParam(dcLiquidacionEmpleado, "CodNomina1") + @" AND NOV.CODCONCEPTO NOT IN(SELECT CODENTRADA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'DISTCCHORAS') GROUP BY NOV.CODCONCEPTO, NOV.VALOR, NOV.CODCENTROCOSTO, CONCEP.ESSALARIAL
                                                        UNION
                                                        SELECT ANDET.CODSALIDA CODCONCEPTO," + this.Motor.Sql.TruncNumeric(this.Motor.Sql.ConvNumber("LIQ.VALOR*NOV.VALOR/SUM(NOV.VALOR) OVER (PARTITION BY NOV.CODCONCEPTO)"), 0, 0) + @" VALOR, NOV.CODCENTROCOSTO,CONCEP.ESSALARIAL
                                                        FROM NOVOCASIONAL_TCL NOV
                                                        INNER JOIN ALIASNUMERODET_TH ANDET ON NOV.CODCONCEPTO = ANDET.CODENTRADA AND ANDET.CODALIASNUMERO = 'DISTCCHORAS'
                                                        INNER JOIN LIQUIDACION_TCL LIQ ON LIQ.FECHA = NOV.FECHALIQUIDACION AND LIQ.CODCONCEPTO = ANDET.CODSALIDA AND NOV.NUMVINCULACION = LIQ.NUMVINCULACION
                                                        INNER JOIN CONCEPTO_TCL CONCEP ON CONCEP.CODCONCEPTO = ANDET.CODSALIDA
                                                        WHERE NOV.VALOR > 0 AND NOV.NUMVINCULACION = '" + @"" + numVinculacion + @"'
                                                        AND LIQ.CODNOMINA = " + this.Motor.CrearParam(dcLiquidacionEmpleado, "CodNomina2") + @"
                                                        GROUP BY NOV.CODCONCEPTO,ANDET.CODSALIDA, NOV.VALOR, NOV.CODCENTROCOSTO, CONCEP.ESSALARIAL,LIQ.VALOR
                                                        ";
                // Two parameter names are needed because the payroll code appears twice in the
                // statement; both receive the same value.
                this.Motor.ValorParam(dcLiquidacionEmpleado, "CodNomina1", codNomina);
                this.Motor.ValorParam(dcLiquidacionEmpleado, "CodNomina2", codNomina);
                cnLiquidacionEmpleado.Open();
                daLiquidacionEmpleado = this.Motor.CrearDataAdapter(dcLiquidacionEmpleado);
                this.Motor.CargarDatos(dsLiquidacionEmpleado, daLiquidacionEmpleado, "LiquidacionNovedadesEmpleado");
                dcLiquidacionEmpleado.Dispose();
                cnLiquidacionEmpleado.Close();
            }
            // Ejecutar keeps only the rows of this table whose CODCENTROCOSTO is not null.
            return dsLiquidacionEmpleado.Tables["LiquidacionNovedadesEmpleado"];
        }

        /// <summary>
        /// Metodo para consultar la liquidacion del empleado con cuenta de clasificacion de centro de costo
        /// </summary>
        /// <param name="numVinculacion">Numero de vinculacion del empleado</param>
        /// <param name="codNomina">Codigo nomina</param>
        /// <returns>boolean</returns>
        public bool DistribiurCentroCostoFijoEmpleado(string numVinculacion, string codNomina)
        {
            DataSet dsLiquidacionEmpleado = new DataSet();
            IDbDataAdapter daLiquidacionEmpleado;
            IDbCommand dcLiquidacionEmpleado;
            using (IDbConnection cnLiquidacionEmpleado = this.Motor.CrearConnection())
            using (dcLiquidacionEmpleado = this.Motor.CrearCommand(cnLiquidacionEmpleado))
            {
                dcLiquidacionEmpleado.CommandText =
                                                    @"
                            SELECT LIQ.NUMVINCULACION, LIQ.CODCONCEPTO, LIQ.FECHA, LIQ.CODPROCEDENCIA, LIQ.CODNOMINA, LIQ.CODEMPLEADO, LIQ.VINCULACIONDET,
                            LIQ.CLASECONCEPTO, LIQ.TIPOCONCEPTO, LIQ.CODPROCESO, LIQ.VALORBASE, LIQ.FECHANOMINA, LIQ.FECHAINI, LIQ.ESTADO, LIQ.CODTERCERO,
                            LIQ.CTADEBITO, LIQ.CTACREDITO, LIQ.CLAVELIQUIDACION, LIQ.FECHALIQUIDACION, LIQ.USUARIO, LIQ.CODCENTROCOSTO, LIQ.CODESQUEMA, CUTACON.CODCUENTA
                            FROM LIQUIDACION_TCL LIQ
                            INNER JOIN CUENTACONCEPTO_TCL CUTACON ON CUTACON.CODCONCEPTO = LIQ.CODCONCEPTO AND CUTACON.CODCUENTA = LIQ.CTADEBITO
                            WHERE LIQ.CODNOMINA = " + this.Motor.CrearParam(dcLiquidacionEmpleado, "CodNomina") + @" AND CUTACON.CODCLASIFICACIONCUENTA = 1 AND LIQ.NUMVINCULACION = '" + numVinculacion + "'";
                this.Motor.ValorParam(dcLiquidacionEmpleado, "CodNomina", codNomina);
                cnLiquidacionEmpleado.Open();
                daLiquidacionEmpleado = this.Motor.CrearDataAdapter(dcLiquidacionEmpleado);
                this.Motor.CargarDatos(dsLiquidacionEmpleado, daLiquidacionEmpleado, "LiquidacionCentroCosto");
                dcLiquidacionEmpleado.Dispose();
                cnLiquidacionEmpleado.Close();
            }
            foreach (DataRow dr in dsLiquidacionEmpleado.Tables["LiquidacionCentroCosto"].Rows)
            {
            }
            return true;
        }
        #endregion DatosLiquidacionEmpleado


        #region InsertRegistro

        /// <summary>
        /// Metodo para insertar en la base de datos
        /// </summary>
        public void InsertarDistribucionCentroCosto(decimal CodDistribucionCentroCosto, decimal SecuenciaDistribucion, decimal NumVinculacion,
                                                    string CodConcepto, DateTime Fecha, decimal CodProcedencia, string CodNomina, decimal CodEmpleado,
                                                    decimal VinculacionDet, string ClaseConcepto, string TipoConcepto, decimal CodProceso, decimal ValorDistribuido,
                                                    decimal ValorBase, decimal PorcentajeDistribucion, DateTime FechaNomina, DateTime FechaIni,
                                                    object CodTercero, string CtaDebito, string CtaCredito, string ClaveLiquidacion,
                                                    DateTime FechaLiquidacion, string Usuario, string CodCentroCosto, decimal CodEsquema)
        {
            // Any exception here goes to UtilHG.EventoCatch and is passed on to the caller.
            try
            {
                // Reuses the command prepared once in IniciarObjetos. All 25 values are set on
                // every call, so nothing from the previous row remains, and a CodTercero of
                // DBNull.Value stores NULL.
                Motor.ValorParam(dcInsDistribucionCentrosCostos, "CodDistribucionCentroCosto", CodDistribucionCentroCosto);
                Motor.ValorParam(dcInsDistribucionCentrosCostos, "SecuenciaDistribucion", SecuenciaDistribucion);
                Motor.ValorParam(dcInsDistribucionCentrosCostos, "NumVinculacion", NumVinculacion);
                Motor.ValorParam(dcInsDistribucionCentrosCostos, "CodConcepto", CodConcepto);
                Motor.ValorParam(dcInsDistribucionCentrosCostos, "Fecha", Fecha);
                Motor.ValorParam(dcInsDistribucionCentrosCostos, "CodProcedencia", CodProcedencia);
                Motor.ValorParam(dcInsDistribucionCentrosCostos, "CodNomina", CodNomina);
                Motor.ValorParam(dcInsDistribucionCentrosCostos, "CodEmpleado", CodEmpleado);
                Motor.ValorParam(dcInsDistribucionCentrosCostos, "VinculacionDet", VinculacionDet);
                Motor.ValorParam(dcInsDistribucionCentrosCostos, "ClaseConcepto", ClaseConcepto);
                Motor.ValorParam(dcInsDistribucionCentrosCostos, "TipoConcepto", TipoConcepto);
                Motor.ValorParam(dcInsDistribucionCentrosCostos, "CodProceso", CodProceso);
                Motor.ValorParam(dcInsDistribucionCentrosCostos, "ValorDistribuido", ValorDistribuido);
                Motor.ValorParam(dcInsDistribucionCentrosCostos, "ValorBase", ValorBase);
                Motor.ValorParam(dcInsDistribucionCentrosCostos, "PorcentajeDistribucion", PorcentajeDistribucion);
                Motor.ValorParam(dcInsDistribucionCentrosCostos, "FechaNomina", FechaNomina);
                Motor.ValorParam(dcInsDistribucionCentrosCostos, "FechaIni", FechaIni);
                Motor.ValorParam(dcInsDistribucionCentrosCostos, "CodTercero", CodTercero);
                Motor.ValorParam(dcInsDistribucionCentrosCostos, "CtaDebito", CtaDebito);
                Motor.ValorParam(dcInsDistribucionCentrosCostos, "CtaCredito", CtaCredito);
                Motor.ValorParam(dcInsDistribucionCentrosCostos, "ClaveLiquidacion", ClaveLiquidacion);
                Motor.ValorParam(dcInsDistribucionCentrosCostos, "FechaLiquidacion", FechaLiquidacion);
                Motor.ValorParam(dcInsDistribucionCentrosCostos, "Usuario", Usuario);
                Motor.ValorParam(dcInsDistribucionCentrosCostos, "CodCentroCosto", CodCentroCosto);
                Motor.ValorParam(dcInsDistribucionCentrosCostos, "CodEsquema", CodEsquema);

                // Each call inserts exactly one row; the caller supplies both key values from its
                // run counters.
                this.Motor.EjecutarNoQuery(dcInsDistribucionCentrosCostos);
            }
            catch (Exception e)
            {
                UtilHG.EventoCatch(e);
                throw;
            }
        }
        #endregion

        #region Fechas

        /// <summary>
        /// Metodo para obtener la fecha fin de codigo de nomina
        /// </summary>
        /// <returns>objeto tipo Date</returns>
        public object ObtenerFechaFin(string CodNomina)
        {
            // Takes FECHAFIN of the payroll's process detail, or FECHACORTE when FECHAFIN is null.
            // The scalar is turned to text and parsed with DateTime.Parse under the current
            // culture, then returned boxed as object for use as a query parameter.
            return DateTime.Parse((Motor.LeerEscalar(@"select ( CASE WHEN pl.fechafin IS NULL THEN PL.FECHACORTE ELSE pl.fechafin END) from procesoliquidaciondet_tcl pl where pl.CodNomina = " + Motor.Sql.Cadena(CodNomina)).ToString()));
        }

        /// <summary>
        /// Metodo para obtener la fecha de inicio de codigo de nomina
        /// </summary>
        /// <returns>objeto tipo Date</returns>
        public object ObtenerFechaInicio(string CodNomina)
        {
            // Takes FECHAINI of the process detail or, when it is null, the earliest FECHAINI
            // among the payroll's liquidation rows. The result is parsed and returned the same way
            // as in ObtenerFechaFin.
            return DateTime.Parse((Motor.LeerEscalar(@"select (CASE WHEN pl.fechaini IS NULL THEN (SELECT MIN(FECHAINI) FROM LIQUIDACION_TCL WHERE CODNOMINA =" + Motor.Sql.Cadena(CodNomina) + ") ELSE pl.fechaini END) from procesoliquidaciondet_tcl pl where pl.CodNomina = " + Motor.Sql.Cadena(CodNomina)).ToString()));
        }

        #endregion

        #region Calculos con el dataset de la liquidación

        public string ObtenerHomologoConceptoIBC(string CodConcepto)
        {
            // Looks up VALOR1 of the DistCenCosIBC list entry whose VALOR2 is the given concept.
            // An empty string comes back when there is no entry, and Ejecutar treats a blank
            // result as no homologue.
            string sql = @"SELECT VALOR1 FROM LISTAVALOR_TH WHERE CODLISTAVALOR='DistCenCosIBC' AND VALOR2 = '" + CodConcepto + @"'";
            string con = Motor.LeerEscalar(sql, string.Empty).ToString();
            return con;
        }

        public decimal ObtenerCountNumVinculacionNomina(string CodNomina, decimal NumVinculacion)
        {
            // Counts the distinct (NUMVINCULACION, VINCULACIONDET) pairs of one vinculacion in the
            // payroll. An employee with two details in the payroll gives 2, which makes Ejecutar
            // sum the IBC homologue over both details.
            string sql = string.Format(@"SELECT COUNT(NUMVINCULACION) FROM (
SELECT DISTINCT LIQ.NUMVINCULACION, LIQ.VINCULACIONDET
FROM LIQUIDACION_TCL LIQ 
INNER JOIN VINCULACIONDET_TPP VINCDET ON VINCDET.NUMVINCULACION = LIQ.NUMVINCULACION AND VINCDET.VINCULACIONDET = LIQ.VINCULACIONDET
WHERE LIQ.CODNOMINA = {0} AND LIQ.NUMVINCULACION= {1} 
) X", Motor.Sql.Cadena(CodNomina), NumVinculacion);
            string con = Motor.LeerEscalar(sql, 0).ToString();
            // The scalar is converted to text and parsed back to decimal.
            return decimal.Parse(con);
        }

        public decimal ObtenerSumatoriaConcepto(string CodNomina, decimal NumVinculacion, string CodConcepto)
        {
            // Sums VALOR of one concept over every detail of the vinculacion in the payroll. For
            // example, 1200 on one detail and 800 on another give 2000.
            string sql = string.Format(@"SELECT SUM(VALOR) VALOR FROM LIQUIDACION_TCL WHERE CODNOMINA = {0} AND NUMVINCULACION = {1} AND CODCONCEPTO = '{2}'", Motor.Sql.Cadena(CodNomina), NumVinculacion, CodConcepto);
            string con = Motor.LeerEscalar(sql, 0).ToString();
            return decimal.Parse(con);

        }
        #endregion


        public class DistribucionCentroCostoViewModel
        {
            public decimal NumVinculacion { get; set; }
            public string CodConcepto { get; set; }
            public DateTime Fecha { get; set; }
            public decimal CodProcedencia { get; set; }
            public string CodNomina { get; set; }
            public decimal CodEmpleado { get; set; }
            public decimal VinculacionDet { get; set; }
            public string ClaseConcepto { get; set; }
            public string TipoConcepto { get; set; }
            public decimal CodProceso { get; set; }
            public decimal ValorDistribuido { get; set; }
            public decimal ValorBase { get; set; }
            public decimal PorcentajeDistribucion { get; set; }
            public DateTime FechaNomina { get; set; }
            public DateTime FechaIni { get; set; }
            public string Estado { get; set; }
            public decimal CodTercero { get; set; }
            public string CtaDebito { get; set; }
            public string CtaCredito { get; set; }
            public string ClaveLiquidacion { get; set; }
            public DateTime FechaLiquidacion { get; set; }
            public string Usuario { get; set; }
            public string CodCentroCosto { get; set; }
            public decimal CodEsquema { get; set; }
        }

        #region Variables temporales

        /// <summary>
        /// Working set of centers for one employee detail: the secondary centers in force on the
        /// applying date, followed by the main center.
        /// </summary>
        public class VinculacionValorProcentajeDistribucion
        {
            public decimal NumVinculacion { get; set; }
            /// <summary>
            /// Sum of the secondary percentages, then raised to 100 by adding the main share. It
            /// stays 0 when no secondary applies.
            /// </summary>
            public decimal TotalPorcentajes { get; set; }
            public List<ValoresDistribucionCentrosCostos> ValoresDistribucionCentrosCostos { get; set; }
        }

        /// <summary>
        /// One center with its percentage of the concept value on a 0 to 100 scale, so 30 means 30
        /// percent.
        /// </summary>
        public class ValoresDistribucionCentrosCostos
        {
            public string CodCentroCosto { get; set; }
            public decimal Porcentaje { get; set; }
        }

        public class ValoresDistribucionPorcentajesConceptos
        {
            public string CodConcepto { get; set; }
            public decimal Porcentaje { get; set; }
            public string CodCentroCosto { get; set; }
        }
        /// <summary>
        /// One novelty tied to a center, kept as text from the DataTable.
        /// </summary>
        public class CentrosCostosNovedades
        {
            public string CodConceptoNovedad { get; set; }
            public string CodCentroCosto { get; set; }
            /// <summary>
            /// Compared with S and N. Any other value matches neither count, and in branch 1 it
            /// reuses the previous amount.
            /// </summary>
            public string EsSalarial { get; set; }
            /// <summary>
            /// Parsed with decimal.Parse in each branch that uses it.
            /// </summary>
            public string Valor { get; set; }
        }
        #endregion

        #region Metodos de generación de archivo plano

        /// <summary>
        /// Metodo de inicialización de parametros del formulario en pantalla que invoca la generación del archivo.
        /// </summary>
        /// <param name="ParamXML">XML de parametros de configuración.</param>
        /// <param name="pCodPeticion">Codigo de peticion que atiende el proceso.</param>
        /// <param name="ArchivoBase">Boleano que indicara la ubicación donde se almacenara el archivo.</param>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            // Must run before Ejecutar: it stores the request XML and petition code that Ejecutar
            // depends on.
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            CterEspeciales = CterEspeciales;
            ArchivoBase = ArchivoBase;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;
            // A new PeticionBD replaces the one made in the constructor, and the petition moves to
            // Proceso with 'Iniciando...'.
            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");

        }
        /// <summary>
        /// Reads Param number iIndex (zero-based) under Params of the first PeticionReporte
        /// element. A TipoDato of F returns a DateTime parsed exactly as yyyy/MM/dd; any other type
        /// returns the Valor text.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            XmlDocument Preferencias = new XmlDocument();
            // The XML is parsed again on every call, so it must be well formed each time the
            // method runs.
            Preferencias.LoadXml(sParamXML);
            XmlNode nodoReporteConsola = Preferencias.GetElementsByTagName("PeticionReporte")[0];
            XmlNode param = nodoReporteConsola.SelectSingleNode("Params").SelectNodes("Param")[iIndex];
            decimal Cod = decimal.Parse(param.SelectSingleNode("Cod").InnerText);
            string TipoDato = param.SelectSingleNode("TipoDato").InnerText.ToString();
            object valor;
            if (TipoDato == "F")
                valor = DateTime.ParseExact(param.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                valor = param.SelectSingleNode("Valor").InnerText.ToString();
            return valor;

        }

        #endregion

        /// <summary>
        /// One computed distribution row, either a center's share or a novelty, mirroring the
        /// target table's columns. CODTERCERO is object so it can hold either the text code or
        /// DBNull.Value.
        /// </summary>
        public class DistribucionCentroCosto_MPP
        {
            public decimal NUMVINCULACION { get; set; }
            public string CODCONCEPTO { get; set; }
            public DateTime FECHA { get; set; }
            public decimal CODPROCEDENCIA { get; set; }
            public string CODNOMINA { get; set; }
            public decimal CODEMPLEADO { get; set; }
            public decimal VINCULACIONDET { get; set; }
            public string CLASECONCEPTO { get; set; }
            public string TIPOCONCEPTO { get; set; }
            public decimal CODPROCESO { get; set; }
            /// <summary>
            /// VALORDISTRIBUIDO is the only field the grouping sums. Every other field except the
            /// last two is part of the group key.
            /// </summary>
            public decimal VALORDISTRIBUIDO { get; set; }
            public decimal VALORBASE { get; set; }
            public decimal PORCENTAJEDISTRIBUCION { get; set; }
            public DateTime FECHANOMINA { get; set; }
            public DateTime FECHAINI { get; set; }
            public object CODTERCERO { get; set; }
            public string CTADEBITO { get; set; }
            public string CTACREDITO { get; set; }
            public string CLAVELIQUIDACION { get; set; }
            public DateTime FECHALIQUIDACION { get; set; }
            public string USUARIO { get; set; }
            public string CODCENTROCOSTO { get; set; }
            public decimal CODESQUEMA { get; set; }
            public decimal CODDISTRIBUCIONCENTRO { get; set; }
            public decimal SECUENCIADISTRIBUCION { get; set; }
        }
    }
}
