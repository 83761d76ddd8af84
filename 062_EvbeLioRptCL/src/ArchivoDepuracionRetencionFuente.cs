/*
 * Builds a withholding-tax review workbook for one payroll liquidation and records the result
 * against a report request. Inicializar must run first: it stores the XML parameters, creates the
 * request-status object and marks the request as in progress. Ejecutar then calls EjecutarArchivo,
 * which opens three separate connections in turn. The first picks the workbook template from the
 * liquidation's start year, the second fills the "Rangos" sheet with that year's withholding
 * table, and the third fills the "Datos" sheet with one row per employee. Row 2's template
 * formulas are copied down to later rows. The file is then registered and the request marked
 * finished, or marked Error if anything throws.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using SpreadsheetLight;
using System;
using System.Data;
using System.Xml;
using System.Text;
using System.Text.RegularExpressions;

namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Reuses one HerramientasReportes instance for the whole run: it chooses and prepares the
    /// output file, reports whether a custom template exists, and stores the finished file.
    /// </summary>
    public class ArchivoDepuracionRetencionFuente : BaseBD, IArchivosPLanos
    {
        /// <summary>
        /// Created in the constructor so the report code can be assigned to it during Inicializar.
        /// </summary>
        HerramientasReportes prcHerramientas;
        long CodPeticion;
        /// <summary>
        /// Raw parameter XML. ResultadoParametro parses it again on every call, so it must be set
        /// before any parameter is read.
        /// </summary>
        string sParamXML = string.Empty;
        bool bCterEspeciales;
        bool bArchivoBase;
        /// <summary>
        /// Status writer for the request identified by CodPeticion; every progress message and the
        /// final Terminado or Error state goes through it.
        /// </summary>
        PeticionBD bdPeticion;
        PeticionReporte oPeticionReporte;
        /// <summary>
        /// Shared by the three using blocks in EjecutarArchivo; each block assigns a fresh
        /// connection here and disposes it on exit.
        /// </summary>
        IDbConnection cnBD;
        StringBuilder sbFormula;

        public ArchivoDepuracionRetencionFuente(Motor MotorBD)
            : base(MotorBD)
        {
            // Uses the same Motor as the base class, so helper queries go to the same database
            // engine as this report.
            this.prcHerramientas = new HerramientasReportes(this.Motor);
        }

        /// <summary>
        /// Must be called before Ejecutar. If it is skipped, ResultadoParametro fails on the empty
        /// XML, and the Error update in Ejecutar then fails on the null bdPeticion and is
        /// swallowed.
        /// </summary>
        public void Inicializar(string ParamXML, Int64 pCodPeticion, Boolean CterEspeciales, Boolean ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;

            bdPeticion = new PeticionBD(Motor);
            // The request is marked in progress before the XML is deserialized, so a malformed
            // ParamXML makes this method throw with the status already set to Proceso.
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");

            sbFormula = new StringBuilder();

            oPeticionReporte = (PeticionReporte)Xml.Deserializar(typeof(PeticionReporte), ParamXML);
            prcHerramientas.CodReporte = oPeticionReporte.CodReporte;

        }

        //Delegado para manejar los hilos
        public void Ejecutar(object o)
        {
            // The object argument is ignored; this overload only gives the run a signature that
            // takes one object.
            this.Ejecutar();
        }

        public void Ejecutar()
        {
            // A failure marks the request as Error instead of leaving it in Proceso; the EP's
            // queue only writes the exception to the console.
            try
            {
                this.EjecutarArchivo();
            }
            catch (Exception ex)
            {
                // The status update gets its own try so that a database failure while recording
                // the error is swallowed instead of escaping the worker.
                try
                {
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Output columns are grouped around template formulas. Each formula column is read from
        /// row 2 of the template and rewritten for each later row, and most of them are followed by
        /// a "(R)Humano" column holding the value the database computed for the same item.
        /// </summary>
        private void EjecutarArchivo()
        {
            string NombreArchivo = "DepuracionRetencionFuente";
            string NombreArchivoAntiguo = "DepuracionRetencionAntiguoFuente";
            string rutaArchivoSalida = "";
            DateTime fechaInicioLiq;
            decimal anioLiquidacion;

            // Parameter 0 is the liquidation code. Its first four characters are later read as the
            // year, so a code such as "2021..." yields the range 01/01/2021–12/31/2021.
            String Liquidacion = ResultadoParametro(0).ToString();

            // The first pass only chooses the template. A liquidation whose first start date is in
            // 2020 or later gets the "DepuracionRetencionFuente" layout, and any earlier year gets
            // the "Antiguo" one.
            using (cnBD = Motor.CrearConnection())
            {
                cnBD.Open();
                using (IDbCommand cmdRangos = Motor.CrearCommand(cnBD))
                {
                    cmdRangos.CommandText = "SELECT FECHAINI, FECHAFIN FROM liquidacionbaseproceso_tcl L\r\n"+
					"					where l.CodNomina = " + Motor.CrearParam(cmdRangos, "Liquidacion", Liquidacion) + "\r\n"+
					"					group by FECHAINI, FECHAFIN ";


                    using (IDataReader drRangos = cmdRangos.ExecuteReader())
                    {
                        // inicializarGeneracionArchivo is called once per distinct start/end pair,
                        // and only the path from the last row is kept. If the liquidation has no
                        // rows, rutaArchivoSalida stays empty and opening the workbook below
                        // fails.
                        while (drRangos.Read())
                        {
							// Example: a FECHAINI of 2021-03-01 gives "2021", then 2021, which is
							// at least 2020, so the newer layout is chosen.
							fechaInicioLiq = Convert.ToDateTime(drRangos["FECHAINI"]);
							//Obtenemos el año de la fecha inicial de la liquidación
							anioLiquidacion = Convert.ToDecimal(fechaInicioLiq.ToString("yyyy"));

							//Si el año de la fecha de la liquidación es 2020 o >, se usa la base de datos nueva
							if(anioLiquidacion >= 2020)
								rutaArchivoSalida = prcHerramientas.inicializarGeneracionArchivo(NombreArchivo, enumTipoArchivo.Datos);
							else
								rutaArchivoSalida = prcHerramientas.inicializarGeneracionArchivo(NombreArchivoAntiguo, enumTipoArchivo.Datos);
                        }
                    }
                }
            }

            // The second pass fills the "Rangos" sheet with the withholding table whose start and
            // end dates both fall inside the liquidation's calendar year.
            using (cnBD = Motor.CrearConnection())
            {
                cnBD.Open();
                using (IDbCommand cmdRangos = Motor.CrearCommand(cnBD))
                {
                    // PORCENTAJE is multiplied by 100 in SQL, so a stored 0.19 is written to the
                    // sheet as 19.
                    cmdRangos.CommandText = @"
						SELECT VALORMIN, VALORMAX, (PORCENTAJE * 100) PORCENTAJE
						FROM TABLARETENCION_TCL TR
						WHERE 1 = 1
							  AND TR.FECHAINI BETWEEN " + Motor.Sql.ConvDate2(Motor.Sql.Cadena("01/01/" + Liquidacion.Substring(0, 4))) + " AND " + Motor.Sql.ConvDate2(Motor.Sql.Cadena("12/31/" + Liquidacion.Substring(0, 4))) + @"
							  AND TR.FECHAFIN BETWEEN " + Motor.Sql.ConvDate2(Motor.Sql.Cadena("01/01/" + Liquidacion.Substring(0, 4))) + " AND " + Motor.Sql.ConvDate2(Motor.Sql.Cadena("12/31/" + Liquidacion.Substring(0, 4)));

                    // Row 1 of "Rangos" is left untouched, presumably for the template's headers;
                    // data starts at row 2.
                    int iRow = 2;
                    using (IDataReader drRangos = cmdRangos.ExecuteReader())
                    {
                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En proceso.");
                        // Opens the file chosen in the first pass and selects its existing
                        // "Rangos" sheet, so this step depends on that template already having the
                        // sheet.
                        SLDocument slRango = new SLDocument(rutaArchivoSalida, "Rangos");
                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En proceso..");
                        int iRowRango;
                        while (drRangos.Read())
                        {
                            // Despite its name, iRowRango is the column counter: each table row
                            // fills columns 1 to 3 (A to C) of the current sheet row.
                            iRowRango = 1;
                            slRango.SetCellValue(SLConvert.ToCellReference(iRow, iRowRango++), Convert.ToDecimal(drRangos["VALORMIN"]));
                            slRango.SetCellValue(SLConvert.ToCellReference(iRow, iRowRango++), Convert.ToDecimal(drRangos["VALORMAX"]));
                            slRango.SetCellValue(SLConvert.ToCellReference(iRow, iRowRango++), Convert.ToDecimal(drRangos["PORCENTAJE"]));
                            iRow++;
                        }
                        // Saved before the "Datos" pass opens the same file again, so the ranges
                        // are on disk when that second SLDocument loads it.
                        slRango.Save();
                    }
                }
            }

            // The third pass writes one "Datos" row per employee contract line of the liquidation,
            // limited to employee codes from parameter 1 to parameter 2 inclusive.
            using (cnBD = Motor.CrearConnection())
            {
                cnBD.Open();
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle");
                using (IDbCommand cmd = Motor.CrearCommand(cnBD))
                {
                    // Every VLRCOLECCIONXVINNOMINA_FRCL column uses the same contract, payroll and
                    // 15 arguments, and only the collection code changes. CODCARGO uses the
                    // temporary-assignment position when present and the company position
                    // otherwise. The UVT join also accepts an open-ended period whose FECHAFIN is
                    // null.
                    cmd.CommandText = @"
					SELECT  LB.CODNOMINA, 
							" + Motor.Sql.DatePart("LB.FECHAINI", "year") + @" ANIO, 
							" + Motor.Sql.DatePart("LB.FECHAINI", "month") + @" MES,
							TD.TIPODOCUMENTO,
							E.NUMDOCUMENTO,
							E.EMPLEADO NOMBRE,
							" + Motor.Sql.SiNulo("VD.CODENCARGO", "VD.CODCARGOEMPRESA") + @" CODCARGO,
							(SELECT DISTINCT L2.VALOR FROM LIQUIDACION_tCL L2 WHERE L2.CODNOMINA = LB.CODNOMINA AND L2.NUMVINCULACION = LB.NUMVINCULACION AND L2.VINCULACIONDET = LB.VINCULACIONDET AND L2.CODCONCEPTO = " + Motor.Sql.Owner() + @"CONFIGURACION_FRH(6063)) PROCEDIMIENTO,
							VE.VALOR VALORUVT,
							" + Motor.Sql.Owner() + @"VLRCOLECCIONXVINNOMINA_FRCL(LB.NUMVINCULACION,LB.CODNOMINA,15,'DEPRETINGRESOS') VALORINGRESOSRENTA,
							" + Motor.Sql.Owner() + @"VLRCOLECCIONXVINNOMINA_FRCL(LB.NUMVINCULACION,LB.CODNOMINA,15,'DEPRETAPOPENSION') VALORAPORTEPENSION,
							" + Motor.Sql.Owner() + @"VLRCOLECCIONXVINNOMINA_FRCL(LB.NUMVINCULACION,LB.CODNOMINA,15,'DEPRETAPOSALUD') VALORAPORTESALUD,
							" + Motor.Sql.Owner() + @"VLRCOLECCIONXVINNOMINA_FRCL(LB.NUMVINCULACION,LB.CODNOMINA,15,'DEPRETAPOSUBTOTAL1') VALORAPORTESSUBTOTAL,
							" + Motor.Sql.Owner() + @"VLRCOLECCIONXVINNOMINA_FRCL(LB.NUMVINCULACION,LB.CODNOMINA,15,'DEPRETDEDINTERESES') VALORDEDUCCIONINTERESES,
							" + Motor.Sql.Owner() + @"VLRCOLECCIONXVINNOMINA_FRCL(LB.NUMVINCULACION,LB.CODNOMINA,15,'DEPRETDEDDEPENDIENTE') VALORDEDUCCIONDEPENDIENTES,
							" + Motor.Sql.Owner() + @"VLRCOLECCIONXVINNOMINA_FRCL(LB.NUMVINCULACION,LB.CODNOMINA,15,'DEPRETDEDMEDICINAPRE') VALORDEDUCCIONPREPAGADA,
							" + Motor.Sql.Owner() + @"VLRCOLECCIONXVINNOMINA_FRCL(LB.NUMVINCULACION,LB.CODNOMINA,15,'DEPRETDEDARL') VALORDEDUCCIONARL,
							" + Motor.Sql.Owner() + @"VLRCOLECCIONXVINNOMINA_FRCL(LB.NUMVINCULACION,LB.CODNOMINA,15,'DEPRETAPOSUBTOTAL2') VALORDEDUCCIONSUBTOTAL,
							" + Motor.Sql.Owner() + @"VLRCOLECCIONXVINNOMINA_FRCL(LB.NUMVINCULACION,LB.CODNOMINA,15,'DEPRETRENEMPLEADOR') VALORRENTAEXENTAEMPLEADOR,
							" + Motor.Sql.Owner() + @"VLRCOLECCIONXVINNOMINA_FRCL(LB.NUMVINCULACION,LB.CODNOMINA,15,'DEPRETRENCUENTAAFC') VALORRENTAEXENTACUENTAAFC,
							" + Motor.Sql.Owner() + @"VLRCOLECCIONXVINNOMINA_FRCL(LB.NUMVINCULACION,LB.CODNOMINA,15,'DEPRETAPOSUBTOTAL3') VALORRENTAEXENTASUBTOTAL,
							" + Motor.Sql.Owner() + @"VLRCOLECCIONXVINNOMINA_FRCL(LB.NUMVINCULACION,LB.CODNOMINA,15,'DEPRETAPOSUBTOTAL4') VALORRENTATRABAJOSUBTOTAL,
							" + Motor.Sql.Owner() + @"VLRCOLECCIONXVINNOMINA_FRCL(LB.NUMVINCULACION,LB.CODNOMINA,15,'DEPRETINGMENSUAL') VALORINGRESOMENSUAL,
							(SELECT RR.PORCENTAJE 
								FROM RESULTADORETENCION_TCL RR 
								WHERE  RR.NUMVINCULACION = LB.NUMVINCULACION AND 
									LB.FECHAINI BETWEEN RR.FECHAINI AND RR.FECHAFIN) VALORPORCENTAJEFIJO,
							" + Motor.Sql.Owner() + @"VLRCOLECCIONXVINNOMINA_FRCL(LB.NUMVINCULACION,LB.CODNOMINA,15,'DEPRETRANGO2') VALORRANGO2,
							" + Motor.Sql.Owner() + @"VLRCOLECCIONXVINNOMINA_FRCL(LB.NUMVINCULACION,LB.CODNOMINA,15,'DEPRETFORMULARANGO') VALORFORMULARANGO,
							" + Motor.Sql.Owner() + @"VLRCOLECCIONXVINNOMINA_FRCL(LB.NUMVINCULACION,LB.CODNOMINA,15,'DEPRETSINREDONDEO') VALORRTFSASINREDONDEO,
							" + Motor.Sql.Owner() + @"VLRCOLECCIONXVINNOMINA_FRCL(LB.NUMVINCULACION,LB.CODNOMINA,15,'DEPRETCONREDONDEO') VALORRTFSACONREDONDEO
					FROM LIQUIDACIONBASE_TCL LB
					INNER JOIN VINCULACION_TPP V ON V.NUMVINCULACION = LB.NUMVINCULACION
					INNER JOIN EMPLEADO_VIPP E ON E.CODEMPLEADO = V.CODEMPLEADO 
					INNER JOIN TIPODOCUMENTO_TPP TD ON TD.CODTIPODOCUMENTO = E.CODTIPODOCUMENTO
					INNER JOIN VARIABLEESQUEMA_TCL VE ON VE.CODVARIABLE = 'UVT' AND 
														((LB.FECHAINI BETWEEN VE.FECHAINI AND VE.FECHAFIN) OR (LB.FECHAINI >= VE.FECHAINI AND VE.FECHAFIN IS NULL))
					INNER JOIN VINCULACIONDET_TPP VD ON VD.NUMVINCULACION = LB.NUMVINCULACION AND VD.VINCULACIONDET = LB.VINCULACIONDET
					WHERE LB.CODNOMINA = " + Motor.CrearParam(cmd, "Liquidacion", Liquidacion) + " AND\r\n" +
                    @"							V.CODEMPLEADO BETWEEN " + Motor.CrearParam(cmd, "CodEmpleadoIni", ResultadoParametro(1)) + " AND " + Motor.CrearParam(cmd, "CodEmpleadoFin", ResultadoParametro(2));

                    // Loads the same file saved above and selects the "Datos" sheet. Row 2 must
                    // already carry the template's formulas, because they are read from there
                    // below.
                    SLDocument slLista = new SLDocument(rutaArchivoSalida, "Datos");
                    // A custom template is taken to supply its own header row. Otherwise the 45
                    // headers are written in row 1, one per column filled in the loop below.
                    if (!prcHerramientas.bExisteArchivoPersonalizable)
                    {
                        slLista.SetCellValue(1, 1, "CodNomina");
                        slLista.SetCellValue(1, 2, "Año");
                        slLista.SetCellValue(1, 3, "Mes");
                        slLista.SetCellValue(1, 4, "Tipo de documento");
                        slLista.SetCellValue(1, 5, "Documento de identificación");
                        slLista.SetCellValue(1, 6, "Nombre del trabajador");
                        slLista.SetCellValue(1, 7, "CodCargo");
                        slLista.SetCellValue(1, 8, "Procedimiento de renteción");
                        slLista.SetCellValue(1, 9, "UVT (Año Vigente)");
                        slLista.SetCellValue(1, 10, "Total de ingresos renta de trabajo");
                        slLista.SetCellValue(1, 11, "Ingresos laborales");
                        slLista.SetCellValue(1, 12, "Aportes obligatorios a pensión");
                        slLista.SetCellValue(1, 13, "Aportes obligatorios a salud");
                        slLista.SetCellValue(1, 14, "Total ingresos no constitutivos");
                        slLista.SetCellValue(1, 15, "Subtotal 1");
                        slLista.SetCellValue(1, 16, "Subtotal 1 (R)Humano");
                        slLista.SetCellValue(1, 17, "Pago intereses de vivienda o Costo Financiero Leasing Habitacional");
                        slLista.SetCellValue(1, 18, "Deducción por dependientes");
                        slLista.SetCellValue(1, 19, "Pagos Por Salud medicina prepagada");
                        slLista.SetCellValue(1, 20, "Pago aporte ARL");
                        slLista.SetCellValue(1, 21, "Total Deducciones");
                        slLista.SetCellValue(1, 22, "Subtotal 2");
                        slLista.SetCellValue(1, 23, "Subtotal 2 (R)Humano");
                        slLista.SetCellValue(1, 24, "Aportes Voluntarios Empleador Fondo de Pensiones");
                        slLista.SetCellValue(1, 25, "Aportes a cuentas AFC");
                        slLista.SetCellValue(1, 26, "Total Rentas Exentas");
                        slLista.SetCellValue(1, 27, "Subtotal 3");
                        slLista.SetCellValue(1, 28, "Subtotal 3 (R)Humano");
                        slLista.SetCellValue(1, 29, "Renta de Trabajo Exenta (25%)");
                        slLista.SetCellValue(1, 30, "Renta de Trabajo Exenta (25%) (R)Humano");
                        slLista.SetCellValue(1, 31, "Subtotal 4");
                        slLista.SetCellValue(1, 32, "Subtotal 4 (R)Humano");
                        slLista.SetCellValue(1, 33, "Ingreso Laboral Mensual Base para Retención en la Fuente");
                        slLista.SetCellValue(1, 34, "Ingreso Laboral Mensual Base para Retención en la Fuente (R)Humano");
                        slLista.SetCellValue(1, 35, "Porcentaje Fijo");
                        slLista.SetCellValue(1, 36, "UVT 2019");
                        slLista.SetCellValue(1, 37, "Ingreso laboral gravado en uvt");
                        slLista.SetCellValue(1, 38, "Rango 2 (X - 87)");
                        slLista.SetCellValue(1, 39, "Rango 2 (X - 87) (R)HUMANO");
                        slLista.SetCellValue(1, 40, "Formula, según Rango: (UVT*0.19)");
                        slLista.SetCellValue(1, 41, "Formula, según Rango: (UVT*0.19) (R)Humano");
                        slLista.SetCellValue(1, 42, "RTFSA SIN REDONDEO");
                        slLista.SetCellValue(1, 43, "RTFSA SIN REDONDEO (R)Humano");
                        slLista.SetCellValue(1, 44, "RTFSA CON REDONDEO ");
                        slLista.SetCellValue(1, 45, "RTFSA CON REDONDEO (R)Humano");
                    }
                    // Each formula* variable holds the row-2 formula of one column, and the names
                    // do not match those columns. For example, formulaK serves column 14 (N) and
                    // formulaAN serves column 42, so map them by write order, not by name.
                    int iRow = 2;
                    string formulaK = string.Empty;
                    string formulaL = string.Empty;
                    string formulaQ = string.Empty;
                    string formulaR = string.Empty;
                    string formulaT = string.Empty;
                    string formulaU = string.Empty;
                    string formulaY = string.Empty;
                    string formulaZ = string.Empty;
                    string formulaAC = string.Empty;
                    string formulaAD = string.Empty;
                    string formulaAE = string.Empty;
                    string formulaAF = string.Empty;
                    string formulaAG = string.Empty;
                    string formulaAJ = string.Empty;
                    string formulaAL = string.Empty;
                    string formulaAN = string.Empty;
                    // Reading all rows through a single reader keeps column positions fixed: iCol
                    // restarts at 1 for every row and is advanced exactly once per column, 45
                    // times in all.
                    using (IDataReader dr = cmd.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            int iCol = 1;
                            // Overwritten with the row's CODNOMINA, which equals the filtered
                            // liquidation because of the WHERE clause.
                            Liquidacion = Convert.ToString(dr["CODNOMINA"]);
                            decimal anioRetencion = Convert.ToDecimal(dr["ANIO"]);
                            decimal mesRetencion = Convert.ToDecimal(dr["MES"]);
                            string tipoDocumento = Convert.ToString(dr["TIPODOCUMENTO"]);
                            string numDocumento = Convert.ToString(dr["NUMDOCUMENTO"]);
                            string nombreCompleto = Convert.ToString(dr["NOMBRE"]);
                            string codCargo = Convert.ToString(dr["CODCARGO"]);
                            // Only PROCEDIMIENTO and VALORPORCENTAJEFIJO turn a database null into
                            // 0. A null in any other numeric column makes Convert.ToDecimal throw,
                            // and Ejecutar records that as Error.
                            decimal procedimientoRetencion = Convert.ToDecimal(dr["PROCEDIMIENTO"] == DBNull.Value ? 0 : dr["PROCEDIMIENTO"]);
                            decimal valorUVT = Convert.ToDecimal(dr["VALORUVT"]);
                            decimal valorIngresosRenta = Convert.ToDecimal(dr["VALORINGRESOSRENTA"]);
                            decimal valorAportesPension = Convert.ToDecimal(dr["VALORAPORTEPENSION"]);
                            decimal valorAportesSalud = Convert.ToDecimal(dr["VALORAPORTESALUD"]);
                            decimal valorAportesSubtotal = Convert.ToDecimal(dr["VALORAPORTESSUBTOTAL"]);
                            decimal valorIntereses = Convert.ToDecimal(dr["VALORDEDUCCIONINTERESES"]);
                            decimal valorDependientes = Convert.ToDecimal(dr["VALORDEDUCCIONDEPENDIENTES"]);
                            decimal valorMedPre = Convert.ToDecimal(dr["VALORDEDUCCIONPREPAGADA"]);
                            decimal valorArl = Convert.ToDecimal(dr["VALORDEDUCCIONARL"]);
                            decimal valorSubTotal2 = Convert.ToDecimal(dr["VALORDEDUCCIONSUBTOTAL"]);
                            decimal valorRTEmpleador = Convert.ToDecimal(dr["VALORRENTAEXENTAEMPLEADOR"]);
                            decimal valorRTCuentaAFC = Convert.ToDecimal(dr["VALORRENTAEXENTACUENTAAFC"]);
                            decimal valorSubTotal3 = Convert.ToDecimal(dr["VALORRENTAEXENTASUBTOTAL"]);
                            decimal valorRentaTrabajo = Convert.ToDecimal(dr["VALORRENTATRABAJOSUBTOTAL"]);
                            decimal valorIngresoMensual = Convert.ToDecimal(dr["VALORINGRESOMENSUAL"]);
                            decimal valorPorcentajeFijo = dr["VALORPORCENTAJEFIJO"] == DBNull.Value ? 0 : Convert.ToDecimal(dr["VALORPORCENTAJEFIJO"]);
                            decimal valorRango2 = Convert.ToDecimal(dr["VALORRANGO2"]);
                            decimal valorFormulaRango = Convert.ToDecimal(dr["VALORFORMULARANGO"]);
                            decimal valorRTFSASinRedondeo = Convert.ToDecimal(dr["VALORRTFSASINREDONDEO"]);
                            decimal valorRTFSAConRedondeo = Convert.ToDecimal(dr["VALORRTFSACONREDONDEO"]);

                            slLista.SetCellValue(iRow, iCol++, Liquidacion);
                            slLista.SetCellValue(iRow, iCol++, anioRetencion);
                            slLista.SetCellValue(iRow, iCol++, mesRetencion);
                            slLista.SetCellValue(iRow, iCol++, tipoDocumento);
                            slLista.SetCellValue(iRow, iCol++, numDocumento);
                            slLista.SetCellValue(iRow, iCol++, nombreCompleto);
                            slLista.SetCellValue(iRow, iCol++, codCargo);
                            slLista.SetCellValue(iRow, iCol++, procedimientoRetencion);
                            slLista.SetCellValue(iRow, iCol++, valorUVT);
                            slLista.SetCellValue(iRow, iCol++, valorIngresosRenta);
                            // The same income value goes into both column 10 and column 11.
                            slLista.SetCellValue(iRow, iCol++, valorIngresosRenta);
                            slLista.SetCellValue(iRow, iCol++, valorAportesPension);
                            slLista.SetCellValue(iRow, iCol++, valorAportesSalud);
                            // On row 2 nothing is written; the template's own formula stays in the
                            // cell and is kept as text. Later rows replace the digits of every
                            // letters-then-digits reference with their own row number. For
                            // example, "L2+M2" copied to row 5 becomes "=L5+M5", and absolute or
                            // other-sheet references are rewritten the same way.
                            if (iRow == 2)
                                formulaK = "=" + slLista.GetCellFormula(iRow, iCol++);
                            else
                                slLista.SetCellValue(iRow, iCol++, Regex.Replace(formulaK, @"([A-Za-z]+)\d+", m => m.Groups[1].Value + iRow.ToString()));
                            if (iRow == 2)
                                formulaL = "=" + slLista.GetCellFormula(iRow, iCol++);
                            else
                                slLista.SetCellValue(iRow, iCol++, Regex.Replace(formulaL, @"([A-Za-z]+)\d+", m => m.Groups[1].Value + iRow.ToString()));
                            // Column 16 is the database's Subtotal 1, placed next to the
                            // template's Subtotal 1 in column 15.
                            slLista.SetCellValue(iRow, iCol++, valorAportesSubtotal);
                            slLista.SetCellValue(iRow, iCol++, valorIntereses);
                            slLista.SetCellValue(iRow, iCol++, valorDependientes);
                            slLista.SetCellValue(iRow, iCol++, valorMedPre);
                            slLista.SetCellValue(iRow, iCol++, valorArl);
                            // Columns 21 and 22 hold the template's total deductions and Subtotal
                            // 2. Column 23 after them carries the database Subtotal 2.
                            if (iRow == 2)
                                formulaR = "=" + slLista.GetCellFormula(iRow, iCol++);
                            else
                                slLista.SetCellValue(iRow, iCol++, Regex.Replace(formulaR, @"([A-Za-z]+)\d+", m => m.Groups[1].Value + iRow.ToString()));
                            if (iRow == 2)
                                formulaT = "=" + slLista.GetCellFormula(iRow, iCol++);
                            else
                                slLista.SetCellValue(iRow, iCol++, Regex.Replace(formulaT, @"([A-Za-z]+)\d+", m => m.Groups[1].Value + iRow.ToString()));
                            slLista.SetCellValue(iRow, iCol++, valorSubTotal2);
                            slLista.SetCellValue(iRow, iCol++, valorRTEmpleador);
                            slLista.SetCellValue(iRow, iCol++, valorRTCuentaAFC);
                            // Columns 26 and 27 hold the template's exempt-income total and
                            // Subtotal 3, followed by the database Subtotal 3 in column 28.
                            if (iRow == 2)
                                formulaU = "=" + slLista.GetCellFormula(iRow, iCol++);
                            else
                                slLista.SetCellValue(iRow, iCol++, Regex.Replace(formulaU, @"([A-Za-z]+)\d+", m => m.Groups[1].Value + iRow.ToString()));
                            if (iRow == 2)
                                formulaY = "=" + slLista.GetCellFormula(iRow, iCol++);
                            else
                                slLista.SetCellValue(iRow, iCol++, Regex.Replace(formulaY, @"([A-Za-z]+)\d+", m => m.Groups[1].Value + iRow.ToString()));
                            slLista.SetCellValue(iRow, iCol++, valorSubTotal3);
                            // Columns 29 to 31 are all template formulas: the 25% exempt income,
                            // its "(R)Humano" counterpart and Subtotal 4. Only Subtotal 4's
                            // database value comes next, in column 32.
                            if (iRow == 2)
                                formulaZ = "=" + slLista.GetCellFormula(iRow, iCol++);
                            else
                                slLista.SetCellValue(iRow, iCol++, Regex.Replace(formulaZ, @"([A-Za-z]+)\d+", m => m.Groups[1].Value + iRow.ToString()));
                            if (iRow == 2)
                                formulaAC = "=" + slLista.GetCellFormula(iRow, iCol++);
                            else
                                slLista.SetCellValue(iRow, iCol++, Regex.Replace(formulaAC, @"([A-Za-z]+)\d+", m => m.Groups[1].Value + iRow.ToString()));
                            if (iRow == 2)
                                formulaAD = "=" + slLista.GetCellFormula(iRow, iCol++);
                            else
                                slLista.SetCellValue(iRow, iCol++, Regex.Replace(formulaAD, @"([A-Za-z]+)\d+", m => m.Groups[1].Value + iRow.ToString()));
                            slLista.SetCellValue(iRow, iCol++, valorRentaTrabajo);
                            // Column 33 is the template's monthly base, and column 34 is the
                            // database's monthly income.
                            if (iRow == 2)
                                formulaAE = "=" + slLista.GetCellFormula(iRow, iCol++);
                            else
                                slLista.SetCellValue(iRow, iCol++, Regex.Replace(formulaAE, @"([A-Za-z]+)\d+", m => m.Groups[1].Value + iRow.ToString()));
                            slLista.SetCellValue(iRow, iCol++, valorIngresoMensual);
                            // A missing fixed percentage has already been turned into 0 above, so
                            // this cell is always numeric.
                            slLista.SetCellValue(iRow, iCol++, valorPorcentajeFijo);
                            // Column 36 repeats the UVT value from the row's own period, the same
                            // value as column 9.
                            slLista.SetCellValue(iRow, iCol++, valorUVT);
                            // Columns 37 and 38 are the template's UVT conversion and Rango 2
                            // formulas. The database Rango 2 value follows in column 39.
                            if (iRow == 2)
                                formulaAF = "=" + slLista.GetCellFormula(iRow, iCol++);
                            else
                                slLista.SetCellValue(iRow, iCol++, Regex.Replace(formulaAF, @"([A-Za-z]+)\d+", m => m.Groups[1].Value + iRow.ToString()));
                            if (iRow == 2)
                                formulaAG = "=" + slLista.GetCellFormula(iRow, iCol++);
                            else
                                slLista.SetCellValue(iRow, iCol++, Regex.Replace(formulaAG, @"([A-Za-z]+)\d+", m => m.Groups[1].Value + iRow.ToString()));
                            slLista.SetCellValue(iRow, iCol++, valorRango2);
                            if (iRow == 2)
                                formulaAJ = "=" + slLista.GetCellFormula(iRow, iCol++);
                            else
                                slLista.SetCellValue(iRow, iCol++, Regex.Replace(formulaAJ, @"([A-Za-z]+)\d+", m => m.Groups[1].Value + iRow.ToString()));
                            slLista.SetCellValue(iRow, iCol++, valorFormulaRango);
                            // formulaAN fills column 42 (unrounded result) and formulaAL fills
                            // column 44 (rounded result). Each is followed by its database value
                            // in columns 43 and 45.
                            if (iRow == 2)
                                formulaAN = "=" + slLista.GetCellFormula(iRow, iCol++);
                            else
                                slLista.SetCellValue(iRow, iCol++, Regex.Replace(formulaAN, @"([A-Za-z]+)\d+", m => m.Groups[1].Value + iRow.ToString()));
                            slLista.SetCellValue(iRow, iCol++, valorRTFSASinRedondeo);
                            if (iRow == 2)
                                formulaAL = "=" + slLista.GetCellFormula(iRow, iCol++);
                            else
                                slLista.SetCellValue(iRow, iCol++, Regex.Replace(formulaAL, @"([A-Za-z]+)\d+", m => m.Groups[1].Value + iRow.ToString()));
                            slLista.SetCellValue(iRow, iCol++, valorRTFSAConRedondeo);
                            iRow++;
                        }
                    }
                    // Only this save persists the "Datos" rows. An exception inside the loop skips
                    // it, and the request ends in Error.
                    slLista.Save();
                }
            }

            // Finishing and registering the file comes only after both sheets are saved, using the
            // path chosen in the first pass.
            prcHerramientas.TerminarGeneracionArchivo();
            prcHerramientas.InsertarArchivo(bArchivoBase, CodPeticion, rutaArchivoSalida);
            // Terminado is set only when every earlier step succeeded; any failure leaves the
            // Error state written by Ejecutar.
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
        }

        /// <summary>
        /// Returns the value of the Param at position iIndex, in document order, under the first
        /// PeticionReporte element's Params node. When TipoDato is "F" the value is a DateTime
        /// parsed from "yyyy/MM/dd"; otherwise it is the raw text.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            decimal iCodParam;
            object oValor;
            String sTipoDatoParam;

            XmlDocument oRespuesta = new XmlDocument();
            // The XML is parsed again on every call, so three parameter reads in EjecutarArchivo
            // parse the same string three times.
            oRespuesta.LoadXml(sParamXML);
            XmlNode oPeticionReporte = oRespuesta.GetElementsByTagName("PeticionReporte")[0];
            // XmlNodeList returns null for an index past the last Param, so a missing parameter
            // surfaces as a NullReferenceException on the next line.
            XmlNode oParam1 = oPeticionReporte.SelectSingleNode("Params").SelectNodes("Param")[iIndex];
            // Cod must be numeric even though only the value is returned. Non-numeric text makes
            // decimal.Parse throw a FormatException.
            iCodParam = decimal.Parse(oParam1.SelectSingleNode("Cod").InnerText);
            sTipoDatoParam = oParam1.SelectSingleNode("TipoDato").InnerText.ToString();

            // ParseExact with a null provider uses the current culture. A date value in any other
            // layout, such as "2021-03-01", throws.
            if (sTipoDatoParam == "F")
                oValor = DateTime.ParseExact(oParam1.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                oValor = oParam1.SelectSingleNode("Valor").InnerText.ToString();

            return oValor;
        }

    }
}
