/*
 * Builds a fixed-width plain-text accounting file from one payroll liquidation and records its
 * progress on a request row. The caller runs Inicializar first. It keeps the request's XML
 * parameters and request code and creates the PeticionBD used for every status change. Ejecutar
 * then reads its positional parameters back out of that XML through ResultadoParametro, runs one
 * three-part UNION ALL query over the liquidation tables, and turns each result row into one line.
 * Lines go through the HerramientasReportes instance made in the constructor, which is started on
 * the first row, given each line and a guide node, then finished and stored as a TXT file only
 * when at least one row came back. Any exception is logged and written to the request as an error
 * state instead of being rethrown.
 */
using System;
using System.Data;
using System.Text;
using System.Xml;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;

namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Implements IArchivosPLanos on top of BaseBD; all per-request state lives in instance fields
    /// filled by Inicializar, and a second Inicializar call overwrites them.
    /// </summary>
    class ArchivoVeltenex : BaseBD, global::EVROLIN.HG.Proceso.IArchivosPLanos
    {
        #region Variables

        // Ejecucion en segundo Plano
        private String sParamXML = "";
        /// <summary>
        /// Filled in the constructor from GetType(), so they follow the runtime type; sModulo keeps
        /// the namespace's last two characters.
        /// </summary>
        private String sNombreClase, sModulo, sEspacioNombres;

        // JOB
        private PeticionBD bdPeticion;
        /// <summary>
        /// Supplies the RPad and LPad helpers that give every output field its fixed width.
        /// </summary>
        public UtilHG Funcion;

        // Reportes
        private global::EVROLIN.HG.Comun.PeticionReporte oPeticionReporte;
        /// <summary>
        /// Created and opened anew in each Ejecutar run and disposed by its inner finally; the
        /// outer finally only closes it if it is still open.
        /// </summary>
        private IDbConnection cnBD;
        /// <summary>
        /// Request code set by Inicializar; every status change and the stored file are keyed on
        /// it.
        /// </summary>
        private Int64 CodPeticion;
        /// <summary>
        /// bCterEspeciales makes each built line pass through ReemplazarCaracteresEspeciales before
        /// it is written; bArchivoBase is passed both when file generation starts and when the file
        /// is stored.
        /// </summary>
        private Boolean bCterEspeciales, bArchivoBase;
        /// <summary>
        /// Owns the output file: Ejecutar starts it on the first row, writes each line and guide
        /// node through it, then finishes and stores it.
        /// </summary>
        HerramientasReportes prcHerramientas;
        #endregion

        #region Generales
        /// <summary>
        /// Needs a Motor both for the base class and for HerramientasReportes; no connection is
        /// opened here.
        /// </summary>
        public ArchivoVeltenex(Motor MotorBD)
            : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            sNombreClase = this.GetType().Name;
            sEspacioNombres = this.GetType().Namespace;
            // The module code is the namespace's last two characters: "EvbeLio.Rpt.CL"
            // gives "CL".
            sModulo = sEspacioNombres.Substring(sEspacioNombres.Length - 2); //Últimos 2 caracteres
            Funcion = new UtilHG();

        }

        /// <summary>
        /// Ejecucion desde el Job
        /// </summary>
        /// <param name="o"></param>
        public void Ejecutar(Object o)
        {
            // The argument is ignored and the call only forwards to the parameterless run, so
            // Inicializar must still have been called on this instance.
            this.Ejecutar();
        }
        /// <summary>
        /// Parameters are read by position from the XML kept by Inicializar: 0 area code, 1
        /// cost-centre prefix, 2 payroll code, 3 payment date, 4 support document for 'R.A.' rows,
        /// 5 accrual document, 6 optional origin group, 7 dispersion document for 'RASF' rows.
        /// </summary>
        public void Ejecutar()
        {
            // sClase is passed to inicializarGeneracionArchivo as is and again with an "XML"
            // suffix.
            String sClase = "ArchivoVeltenex", sReporte = "LIQUIDACION_TCL";
            StringBuilder sbLinea = new StringBuilder(); 

            // Appended after every field but the last; being empty, fields are joined directly and
            // each sits at a fixed offset, so any text here would shift every later column.
            String FinLineaCol = string.Empty;   
            // Position returned by EscribirLinea and handed back on the next call, so each line is
            // written after the previous one.
            Int64 iPosicionLinea = 0;
            // Row counter; 0 means the file has not been started, which triggers
            // inicializarGeneracionArchivo on the first row and skips storing a file when no rows
            // come back.
            Decimal iLineas = 0;

            try
            {

                // These locals feed SQL parameters of other names: HistoricoFF binds CodArea,
                // LIQUIDACION binds CodCentroCosto and NOMINA binds Liquidacion, which is matched
                // against CODNOMINA. Parameter 0 must be an integer string or Int64.Parse throws
                // into the outer catch.
                System.Int64 HistoricoFF = Int64.Parse(ResultadoParametro(0).ToString());
                string LIQUIDACION = ResultadoParametro(1).ToString();
                string NOMINA = ResultadoParametro(2).ToString();
                // The direct cast works only when parameter 3 has TipoDato "F", because
                // ResultadoParametro returns a DateTime just for that type and a string otherwise;
                // a string here throws InvalidCastException.
                System.DateTime FECHA_PAGO = (DateTime)ResultadoParametro(3);
                // DOCUMENTO_SOPORTE fills the document field of 'R.A.' rows;
                // DOCUMENTO_SOPORTE_DEVENGADO is written unchanged into a 64-wide field on every
                // line.
                string DOCUMENTO_SOPORTE = ResultadoParametro(4).ToString();
                string DOCUMENTO_SOPORTE_DEVENGADO = ResultadoParametro(5).ToString();
                // A blank parameter 6 leaves the group null, which drops the
                // GRUPOPROCEDENCIADET_TCL join and its parameter from all three query blocks; a
                // non-numeric value throws in long.Parse.
                long? CodGrupoProcedencia = null;
                if (!string.IsNullOrWhiteSpace(ResultadoParametro(6).ToString())) CodGrupoProcedencia= long.Parse(ResultadoParametro(6).ToString());
                // Used for rows marked 'RASF'. ResultadoParametro returns text for non-date
                // parameters, so the value is never null here and only a whitespace-only value
                // such as "   " is changed, to empty.
                string sNumeroDocDispersion = ResultadoParametro(7).ToString();
                if (string.IsNullOrWhiteSpace(sNumeroDocDispersion)) sNumeroDocDispersion = string.Empty;
                // esquema tercero
                String sCtaEsquemaTercero = Motor.LeerConfiguracion(6108, string.Empty);

                // Abrir conex
                cnBD = Motor.CrearConnection();

                // The finally below disposes the connection even when the query or file writing
                // fails, and the exception still reaches the outer catch. sCtaEsquemaTercero, read
                // just above from configuration 6108 with an empty default, is spliced into the
                // SQL as a quoted literal in each block.
                try
                {
                    // The request is set to in-process before the query runs; row-count progress
                    // follows inside the loop.
                    cnBD.Open();
                    // cambia estado en Proceso
                    bdPeticion.CambiarEstado(this.CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle");
                    IDbCommand dbCommand;
                    using (dbCommand = Motor.CrearCommand(cnBD))   // tomar el Commando y precarga la conexion
                    {
                        // The query is three UNION ALL blocks that must return the same 26 columns
                        // in the same order, because the loop reads them by ordinal (0
                        // TIPO_DOCUMENTO, 19 debit, 20 credit, 25 BASE_ORIGEN). This first block
                        // sums deductions (TIPOCONCEPTO 'D') as credits to L.CTACREDITO. NIT takes
                        // the first match in this order: embargo concepts whose third party
                        // differs from configuration 6053 (default 900) use VALOR5 from the
                        // VeltenexNitXEmbargo list, then the per-concept alias, then the third
                        // party's NIT, then the per-cost-centre alias. Each CASE in the GROUP BY
                        // must repeat its SELECT expression exactly, or that column is neither
                        // grouped nor aggregated and the query fails.
                        dbCommand.CommandText = @"
                            SELECT  " + Motor.Sql.Owner() + @"ALIASNUMERO_FRH('VELTENEXTIPODOCXFF', VD.CODAREA) TIPO_DOCUMENTO,
                                    " + Motor.Sql.Owner() + @"ALIASNUMERO_FRH('VELTENEXCONCEPTOXCC', VD.CODCENTROCOSTO) CONCEPTO,
                                    '' NUMERO_DOCUMENTO,
                                    L.CTACREDITO CUENTA,
                                    " + Motor.Sql.Owner() + @"ALIASNUMERO_FRH('VELTENEXCENTROXFF', VD.CODCENTROCOSTO) CENTRO,
                                    CASE WHEN CC.CODCOLECCION IS NOT NULL AND L.CODTERCERO <> " + Motor.LeerConfiguracion(6053, "900") + @" THEN LV.VALOR5
                                         WHEN CC.CODCOLECCION IS NULL AND " + Motor.Sql.Owner() + @"ALIASNUMERO_FRH('VELTENEXNITXCONCEPT', L.CODCONCEPTO) IS NOT NULL THEN " + Motor.Sql.Owner() + @"ALIASNUMERO_FRH('VELTENEXNITXCONCEPT', L.CODCONCEPTO)
                                         WHEN T.NIT IS NOT NULL THEN " + Motor.Sql.ConvChar("T.NIT") + @"
                                         ELSE " + Motor.Sql.Owner() + @"ALIASNUMERO_FRH('VELTENEXNITXFF', VD.CODCENTROCOSTO)
                                    END NIT,
                                    CASE WHEN L.CTACREDITO = '" + sCtaEsquemaTercero + @"' AND EXISTS(SELECT 1 FROM ESQUEMAGRUPODET_TCL EGPD WHERE EGPD.CODESQUEMA = VD.CODESQUEMA AND " + Motor.Sql.ConvChar("EGPD.CODESQUEMAGRUPO") + @" = " + Motor.Sql.Owner() + @"CONFIGURACION_FRH(117)) THEN 'RASF' ELSE 'R.A.' END DOCUMENTO_SOPORTE,
                                    '1' NUMERO_VENCIMIENTO,
                                    '' NUMERO_CUOTAS, 
                                    '' FECHA_DESCUENTO,
                                    '0' VALOR_DESCUENTO,
                                    '0' PORCENTAJE_DESCUENTO,
                                    '0' REFERENCIA,
                                    '0' BASE_IVA_RTE,
                                    '0' VALOR_IVA,
                                    '0' VALOR_RETENCION,
                                    '' FECHA_TASA_CAMBIO,
                                    '0' VALOR_DEBITO_MONEDA_ORIGEN,
                                    '0' VALOR_CREDITO_MONEDA_ORIGEN,
                                    0 VALOR_DEBITO_MONEDA_LOCAL,
                                    SUM(L.VALOR) VALOR_CREDITO_MONEDA_LOCAL,
                                    '07' CONTABILIDAD,
                                    '' TIPO_DOCUMENTO_SOP_PRES,
                                    '' NUMDOC_SOP_PRES,
                                    '' PERI_FISCAL_SOP_PRES,
                                    '0' BASE_ORIGEN
                            FROM  VINCULACIONDET_TPP VD
                            INNER JOIN LIQUIDACIONBASE_TCL LB ON LB.NUMVINCULACION = VD.NUMVINCULACION AND
                                                                LB.VINCULACIONDET = VD.VINCULACIONDET
                            INNER JOIN LIQUIDACION_TCL L ON LB.NUMVINCULACION = L.NUMVINCULACION AND
                                                            LB.CODNOMINA = L.CODNOMINA
                            LEFT JOIN LISTAVALOR_TH LV ON LV.VALOR3 = VD.CODCENTROCOSTO AND
                                                        LV.VALOR4 = L.CTACREDITO AND
                                                        LV.CODLISTAVALOR = 'VeltenexNitXEmbargo'
                            LEFT JOIN TERCEROS_TCL T ON T.CODTERCERO = L.CODTERCERO
                            LEFT JOIN COLECCIONCONCEPTO_TCL CC ON CC.CODCONCEPTO = L.CODCONCEPTO AND
                                                                CC.CODCOLECCION = 'VELTENEXEMBARGOS'
                            INNER JOIN CONCEPTO_TCL C ON C.CODCONCEPTO = L.CODCONCEPTO ";

                        // filtrar por grupo de procedencias
                        if (CodGrupoProcedencia.HasValue && CodGrupoProcedencia.Value > 0)
                            dbCommand.CommandText+=@"
                            INNER JOIN GRUPOPROCEDENCIADET_TCL GP ON GP.CODPROCEDENCIA = L.CODPROCEDENCIA AND GP.CODGRUPOPROCEDENCIA = " + Motor.CrearParam(dbCommand, "CodGrupoProcedencia")+" ";

                        // Closes the first block and builds the second, which nets each group:
                        // credit is the sum of 'I' minus the sum of 'D', so 1,000,000 of income
                        // and 150,000 of deductions give 850,000, and the result goes negative
                        // when deductions are larger. Its account is the VELTENEXCCXFFNETO alias
                        // keyed on the area plus 'D' when the scheme is in the group from
                        // CONFIGURACION_FRH(117), else 'A' (area 12 gives "12D" or "12A"). Its NIT
                        // is the employee code when the bank is null or 0, otherwise the
                        // VELTENEXNITXFFNETO alias on the same kind of key.
                        dbCommand.CommandText +=@"
                            WHERE   LB.CODNOMINA = " + Motor.CrearParam(dbCommand, "Liquidacion") + @" AND
                                    VD.CODAREA = " + Motor.CrearParam(dbCommand, "CodArea") + @" AND
                                    VD.CODCENTROCOSTO LIKE " + Motor.CrearParam(dbCommand, "CodCentroCosto") + Motor.Sql.Concat() + @"'%' AND
                                    L.TIPOCONCEPTO IN ('D')
                            GROUP BY VD.CODAREA,
                                        L.CTACREDITO,
                                        " + Motor.Sql.Owner() + @"ALIASNUMERO_FRH('VELTENEXCONCEPTOXCC', VD.CODCENTROCOSTO),
                                        " + Motor.Sql.Owner() + @"ALIASNUMERO_FRH('VELTENEXCENTROXFF', VD.CODCENTROCOSTO),
                                        CASE WHEN CC.CODCOLECCION IS NOT NULL AND L.CODTERCERO <> " + Motor.LeerConfiguracion(6053, "900") + @" THEN LV.VALOR5
                                             WHEN CC.CODCOLECCION IS NULL AND " + Motor.Sql.Owner() + @"ALIASNUMERO_FRH('VELTENEXNITXCONCEPT', L.CODCONCEPTO) IS NOT NULL THEN " + Motor.Sql.Owner() + @"ALIASNUMERO_FRH('VELTENEXNITXCONCEPT', L.CODCONCEPTO)
                                             WHEN T.NIT IS NOT NULL THEN " + Motor.Sql.ConvChar("T.NIT") + @"
                                             ELSE " + Motor.Sql.Owner() + @"ALIASNUMERO_FRH('VELTENEXNITXFF', VD.CODCENTROCOSTO)
                                        END,
                                        CASE WHEN L.CTACREDITO = '" + sCtaEsquemaTercero + @"' AND EXISTS(SELECT 1 FROM ESQUEMAGRUPODET_TCL EGPD WHERE EGPD.CODESQUEMA = VD.CODESQUEMA AND " + Motor.Sql.ConvChar("EGPD.CODESQUEMAGRUPO") + @" = " + Motor.Sql.Owner() + @"CONFIGURACION_FRH(117)) THEN 'RASF' ELSE 'R.A.' END
                            UNION ALL
                            SELECT  " + Motor.Sql.Owner() + @"ALIASNUMERO_FRH('VELTENEXTIPODOCXFF', VD.CODAREA) TIPO_DOCUMENTO,
                                    " + Motor.Sql.Owner() + @"ALIASNUMERO_FRH('VELTENEXCONCEPTOXCC', VD.CODCENTROCOSTO) CONCEPTO,
                                    '' NUMERO_DOCUMENTO,
                                    " + Motor.Sql.Owner() + @"ALIASNUMERO_FRH('VELTENEXCCXFFNETO', " + Motor.Sql.ConvChar("VD.CODAREA") + Motor.Sql.Concat() + @" CASE WHEN EXISTS(SELECT 1 FROM ESQUEMAGRUPODET_TCL EGPD WHERE EGPD.CODESQUEMA = VD.CODESQUEMA AND " + Motor.Sql.ConvChar("EGPD.CODESQUEMAGRUPO") + @" = " + Motor.Sql.Owner() + @"CONFIGURACION_FRH(117)) THEN 'D' ELSE 'A' END) CUENTA,
                                    " + Motor.Sql.Owner() + @"ALIASNUMERO_FRH('VELTENEXCENTROXFF', VD.CODCENTROCOSTO) CENTRO,
                                    CASE WHEN (LB.CODBANCO IS NULL OR LB.CODBANCO = 0) THEN " + Motor.Sql.ConvChar("VD.CODEMPLEADO") + @"
                                         WHEN EXISTS(SELECT 1 FROM ESQUEMAGRUPODET_TCL EGPD WHERE EGPD.CODESQUEMA = VD.CODESQUEMA AND " + Motor.Sql.ConvChar("EGPD.CODESQUEMAGRUPO") + " = " + Motor.Sql.Owner() + @"CONFIGURACION_FRH(117)) THEN " + Motor.Sql.Owner() + @"ALIASNUMERO_FRH('VELTENEXNITXFFNETO', " + Motor.Sql.ConvChar("VD.CODAREA") + Motor.Sql.Concat() + @"'D')
                                         WHEN NOT EXISTS(SELECT 1 FROM ESQUEMAGRUPODET_TCL EGPD WHERE EGPD.CODESQUEMA = VD.CODESQUEMA AND " + Motor.Sql.ConvChar("EGPD.CODESQUEMAGRUPO") + " = " + Motor.Sql.Owner() + @"CONFIGURACION_FRH(117)) THEN " + Motor.Sql.Owner() + @"ALIASNUMERO_FRH('VELTENEXNITXFFNETO', " + Motor.Sql.ConvChar("VD.CODAREA") + Motor.Sql.Concat() + @"'A')
                                         ELSE " + Motor.Sql.Owner() + @"ALIASNUMERO_FRH('VELTENEXNITXFFNETO', VD.CODAREA) 
                                    END NIT,
                                    CASE WHEN " + Motor.Sql.Owner() + @"ALIASNUMERO_FRH('VELTENEXCCXFFNETO', " + Motor.Sql.ConvChar("VD.CODAREA") + Motor.Sql.Concat() + @" CASE WHEN EXISTS(SELECT 1 FROM ESQUEMAGRUPODET_TCL EGPD WHERE EGPD.CODESQUEMA = VD.CODESQUEMA AND " + Motor.Sql.ConvChar("EGPD.CODESQUEMAGRUPO") + @" = " + Motor.Sql.Owner() + "CONFIGURACION_FRH(117)) THEN 'D' ELSE 'A' END) = '" + sCtaEsquemaTercero + @"' AND EXISTS(SELECT 1 FROM ESQUEMAGRUPODET_TCL EGPD WHERE EGPD.CODESQUEMA = VD.CODESQUEMA AND " + Motor.Sql.ConvChar("EGPD.CODESQUEMAGRUPO") + @" = " + Motor.Sql.Owner() + @"CONFIGURACION_FRH(117)) THEN 'RASF' ELSE 'R.A.' END DOCUMENTO_SOPORTE,
                                    '1' NUMERO_VENCIMIENTO,
                                    '' NUMERO_CUOTAS, 
                                    '' FECHA_DESCUENTO,
                                    '0' VALOR_DESCUENTO,
                                    '0' PORCENTAJE_DESCUENTO,
                                    '0' REFERENCIA,
                                    '0' BASE_IVA_RTE,
                                    '0' VALOR_IVA,
                                    '0' VALOR_RETENCION,
                                    '' FECHA_TASA_CAMBIO,
                                    '0' VALOR_DEBITO_MONEDA_ORIGEN,
                                    '0' VALOR_CREDITO_MONEDA_ORIGEN,
                                    0 VALOR_DEBITO_MONEDA_LOCAL,
                                    SUM(CASE WHEN L.TIPOCONCEPTO = 'I' THEN L.VALOR ELSE 0 END) - 
                                    SUM(CASE WHEN L.TIPOCONCEPTO = 'D' THEN L.VALOR ELSE 0 END) VALOR_CREDITO_MONEDA_LOCAL,
                                    '07' CONTABILIDAD,
                                    '' TIPO_DOCUMENTO_SOP_PRES,
                                    '' NUMDOC_SOP_PRES,
                                    '' PERI_FISCAL_SOP_PRES,
                                    '0' BASE_ORIGEN
                            FROM  VINCULACIONDET_TPP VD,
                                    LIQUIDACIONBASE_TCL LB,
                                    LIQUIDACION_TCL L ";



                        // filtrar por grupo de procedencias
                        if (CodGrupoProcedencia.HasValue && CodGrupoProcedencia.Value > 0)
                            dbCommand.CommandText += @"
                            INNER JOIN GRUPOPROCEDENCIADET_TCL GP ON GP.CODPROCEDENCIA = L.CODPROCEDENCIA AND GP.CODGRUPOPROCEDENCIA = " + Motor.NombreParam("CodGrupoProcedencia") + " ";

                        // Blocks two and three refer by NombreParam to the parameters the first
                        // block made with CrearParam, so one ValorParam per name serves all three
                        // blocks. Their FROM lists are comma-joined, and the explicit INNER and
                        // LEFT JOINs bind only to L, so those ON clauses can use L but not VD or
                        // LB. LIKE with '%' appended is a prefix match: prefix "01" keeps cost
                        // centres "01" and "0105", and an empty prefix keeps every non-null one.
                        dbCommand.CommandText += @"
                            LEFT JOIN TERCEROS_TCL T ON T.CODTERCERO = L.CODTERCERO,
                                    CONCEPTO_TCL C
                            WHERE LB.NUMVINCULACION = VD.NUMVINCULACION AND
                                    LB.VINCULACIONDET = VD.VINCULACIONDET AND
                                    LB.NUMVINCULACION = L.NUMVINCULACION AND
                                    LB.CODNOMINA = L.CODNOMINA AND
                                    C.CODCONCEPTO = L.CODCONCEPTO AND
                                    LB.CODNOMINA = " + Motor.NombreParam("Liquidacion") + @" AND
                                    VD.CODAREA = " + Motor.NombreParam("CodArea") + @" AND
                                    VD.CODCENTROCOSTO LIKE " + Motor.NombreParam("CodCentroCosto") + Motor.Sql.Concat() + @"'%' AND
                                    L.TIPOCONCEPTO IN ('I','D')
                            GROUP BY VD.CODAREA,
                                    " + Motor.Sql.Owner() + @"ALIASNUMERO_FRH('VELTENEXCCXFFNETO', " + Motor.Sql.ConvChar("VD.CODAREA") + Motor.Sql.Concat() + @" CASE WHEN EXISTS(SELECT 1 FROM ESQUEMAGRUPODET_TCL EGPD WHERE EGPD.CODESQUEMA = VD.CODESQUEMA AND " + Motor.Sql.ConvChar("EGPD.CODESQUEMAGRUPO") + @" = " + Motor.Sql.Owner() + @"CONFIGURACION_FRH(117)) THEN 'D' ELSE 'A' END),
                                    " + Motor.Sql.Owner() + @"ALIASNUMERO_FRH('VELTENEXCONCEPTOXCC', VD.CODCENTROCOSTO),
                                    " + Motor.Sql.Owner() + @"ALIASNUMERO_FRH('VELTENEXCENTROXFF', VD.CODCENTROCOSTO),
                                    CASE WHEN (LB.CODBANCO IS NULL OR LB.CODBANCO = 0) THEN " + Motor.Sql.ConvChar("VD.CODEMPLEADO") + @"
                                         WHEN EXISTS(SELECT 1 FROM ESQUEMAGRUPODET_TCL EGPD WHERE EGPD.CODESQUEMA = VD.CODESQUEMA AND " + Motor.Sql.ConvChar("EGPD.CODESQUEMAGRUPO") + " = " + Motor.Sql.Owner() + @"CONFIGURACION_FRH(117)) THEN " + Motor.Sql.Owner() + @"ALIASNUMERO_FRH('VELTENEXNITXFFNETO', " + Motor.Sql.ConvChar("VD.CODAREA") + Motor.Sql.Concat() + @"'D')
                                         WHEN NOT EXISTS(SELECT 1 FROM ESQUEMAGRUPODET_TCL EGPD WHERE EGPD.CODESQUEMA = VD.CODESQUEMA AND " + Motor.Sql.ConvChar("EGPD.CODESQUEMAGRUPO") + " = " + Motor.Sql.Owner() + @"CONFIGURACION_FRH(117)) THEN " + Motor.Sql.Owner() + @"ALIASNUMERO_FRH('VELTENEXNITXFFNETO', " + Motor.Sql.ConvChar("VD.CODAREA") + Motor.Sql.Concat() + @"'A')
                                         ELSE " + Motor.Sql.Owner() + @"ALIASNUMERO_FRH('VELTENEXNITXFFNETO', VD.CODAREA) 
                                    END,
                                    CASE WHEN " + Motor.Sql.Owner() + @"ALIASNUMERO_FRH('VELTENEXCCXFFNETO', " + Motor.Sql.ConvChar("VD.CODAREA") + Motor.Sql.Concat() + @" CASE WHEN EXISTS(SELECT 1 FROM ESQUEMAGRUPODET_TCL EGPD WHERE EGPD.CODESQUEMA = VD.CODESQUEMA AND " + Motor.Sql.ConvChar("EGPD.CODESQUEMAGRUPO") + @" = " + Motor.Sql.Owner() + "CONFIGURACION_FRH(117)) THEN 'D' ELSE 'A' END) = '" + sCtaEsquemaTercero + @"' AND EXISTS(SELECT 1 FROM ESQUEMAGRUPODET_TCL EGPD WHERE EGPD.CODESQUEMA = VD.CODESQUEMA AND " + Motor.Sql.ConvChar("EGPD.CODESQUEMAGRUPO") + @" = " + Motor.Sql.Owner() + @"CONFIGURACION_FRH(117)) THEN 'RASF' ELSE 'R.A.' END
                            UNION ALL
                            SELECT  " + Motor.Sql.Owner() + @"ALIASNUMERO_FRH('VELTENEXTIPODOCXFF', VD.CODAREA) TIPO_DOCUMENTO,
                                    " + Motor.Sql.Owner() + @"ALIASNUMERO_FRH('VELTENEXCONCEPTOXCC', VD.CODCENTROCOSTO) CONCEPTO,
                                    '' NUMERO_DOCUMENTO,
                                    L.CTADEBITO CUENTA,
                                    " + Motor.Sql.Owner() + @"ALIASNUMERO_FRH('VELTENEXCENTROXFF', VD.CODCENTROCOSTO) CENTRO,
                                    CASE  WHEN " + Motor.Sql.Owner() + @"ALIASNUMERO_FRH('VELTENEXNITXCONCEPT', L.CODCONCEPTO) IS NOT NULL THEN " + Motor.Sql.Owner() + @"ALIASNUMERO_FRH('VELTENEXNITXCONCEPT', L.CODCONCEPTO)
                                            WHEN T.NIT IS NOT NULL THEN " + Motor.Sql.ConvChar("T.NIT") + @"
                                            ELSE " + Motor.Sql.Owner() + @"ALIASNUMERO_FRH('VELTENEXNITXFF', VD.CODCENTROCOSTO)
                                    END NIT,
                                    CASE WHEN L.CTADEBITO = '" + sCtaEsquemaTercero + @"' AND EXISTS(SELECT 1 FROM ESQUEMAGRUPODET_TCL EGPD WHERE EGPD.CODESQUEMA = VD.CODESQUEMA AND " + Motor.Sql.ConvChar("EGPD.CODESQUEMAGRUPO") + @" = " + Motor.Sql.Owner() + @"CONFIGURACION_FRH(117)) THEN 'RASF' ELSE 'R.A.' END DOCUMENTO_SOPORTE,
                                    '1' NUMERO_VENCIMIENTO,
                                    '' NUMERO_CUOTAS, 
                                    '' FECHA_DESCUENTO,
                                    '0' VALOR_DESCUENTO,
                                    '0' PORCENTAJE_DESCUENTO,
                                    '0' REFERENCIA,
                                    '0' BASE_IVA_RTE,
                                    '0' VALOR_IVA,
                                    '0' VALOR_RETENCION,
                                    '' FECHA_TASA_CAMBIO,
                                    '0' VALOR_DEBITO_MONEDA_ORIGEN,
                                    '0' VALOR_CREDITO_MONEDA_ORIGEN,
                                    SUM(L.VALOR) VALOR_DEBITO_MONEDA_LOCAL,
                                    0 VALOR_CREDITO_MONEDA_LOCAL,
                                    '07' CONTABILIDAD,
                                    '' TIPO_DOCUMENTO_SOP_PRES,
                                    '' NUMDOC_SOP_PRES,
                                    '' PERI_FISCAL_SOP_PRES,
                                    '0' BASE_ORIGEN
                            FROM  VINCULACIONDET_TPP VD,
                                    LIQUIDACIONBASE_TCL LB,
                                    LIQUIDACION_TCL L ";

                        // filtrar por grupo de procedencias
                        if (CodGrupoProcedencia.HasValue && CodGrupoProcedencia.Value > 0)
                            dbCommand.CommandText += @"
                            INNER JOIN GRUPOPROCEDENCIADET_TCL GP ON GP.CODPROCEDENCIA = L.CODPROCEDENCIA AND GP.CODGRUPOPROCEDENCIA = " + Motor.NombreParam("CodGrupoProcedencia") + " ";

                        // Third block: income concepts ('I') summed as debits to L.CTADEBITO. Its
                        // NIT is the concept alias, then the third party's NIT, then the
                        // cost-centre alias, with no embargo rule. ORDER BY sorts the whole UNION
                        // ALL by the CUENTA and NIT output columns, so rows of one account and NIT
                        // from different blocks come out together.
                        dbCommand.CommandText += @"
                            LEFT JOIN TERCEROS_TCL T ON T.CODTERCERO = L.CODTERCERO,
                                    CONCEPTO_TCL C
                            WHERE LB.NUMVINCULACION = VD.NUMVINCULACION AND
                                    LB.VINCULACIONDET = VD.VINCULACIONDET AND
                                    LB.NUMVINCULACION = L.NUMVINCULACION AND
                                    LB.CODNOMINA = L.CODNOMINA AND
                                    C.CODCONCEPTO = L.CODCONCEPTO AND
                                    LB.CODNOMINA = " + Motor.NombreParam("Liquidacion") + @" AND
                                    VD.CODAREA = " + Motor.NombreParam("CodArea") + @" AND
                                    VD.CODCENTROCOSTO LIKE " + Motor.NombreParam("CodCentroCosto") + Motor.Sql.Concat() + @"'%' AND
                                    L.TIPOCONCEPTO IN ('I')
                            GROUP BY VD.CODAREA,
                                    L.CTADEBITO,
                                    " + Motor.Sql.Owner() + @"ALIASNUMERO_FRH('VELTENEXCONCEPTOXCC', VD.CODCENTROCOSTO),
                                    " + Motor.Sql.Owner() + @"ALIASNUMERO_FRH('VELTENEXCENTROXFF', VD.CODCENTROCOSTO),
                                    CASE  WHEN " + Motor.Sql.Owner() + @"ALIASNUMERO_FRH('VELTENEXNITXCONCEPT', L.CODCONCEPTO) IS NOT NULL THEN " + Motor.Sql.Owner() + @"ALIASNUMERO_FRH('VELTENEXNITXCONCEPT', L.CODCONCEPTO)
                                        WHEN T.NIT IS NOT NULL THEN " + Motor.Sql.ConvChar("T.NIT") + @"
                                        ELSE " + Motor.Sql.Owner() + @"ALIASNUMERO_FRH('VELTENEXNITXFF', VD.CODCENTROCOSTO)
                                    END,
                                    CASE WHEN L.CTADEBITO = '" + sCtaEsquemaTercero + @"' AND EXISTS(SELECT 1 FROM ESQUEMAGRUPODET_TCL EGPD WHERE EGPD.CODESQUEMA = VD.CODESQUEMA AND " + Motor.Sql.ConvChar("EGPD.CODESQUEMAGRUPO") + @" = " + Motor.Sql.Owner() + @"CONFIGURACION_FRH(117)) THEN 'RASF' ELSE 'R.A.' END
                            ORDER BY CUENTA, NIT";

                            
                            
                        // Bound once the text is complete, one value per name, shared by every
                        // block that names it.
                        Motor.ValorParam(dbCommand, "CodArea", HistoricoFF);
                        Motor.ValorParam(dbCommand, "CodCentroCosto", LIQUIDACION);
                        Motor.ValorParam(dbCommand, "Liquidacion", NOMINA);

                        // filtrar por grupo de procedencias
                        if (CodGrupoProcedencia.HasValue && CodGrupoProcedencia.Value > 0)
                            Motor.ValorParam(dbCommand, "CodGrupoProcedencia", CodGrupoProcedencia.Value);

                        // CommandTimeout is in seconds, so the query may run for about 16.7
                        // minutes before the provider aborts it.
                        dbCommand.CommandTimeout = 1000;
                        // The reader is disposed before the file is finished and the request
                        // marked as done.
                        using (IDataReader drd = dbCommand.ExecuteReader())
                        {
                                      
                            // Each row becomes one fixed-width line. Fields are read by ordinal in
                            // the query's column order, with the payment and due dates inserted
                            // between them, so a new column must go at the same position in all
                            // three blocks and here.
                            while (drd.Read()) // lista
                            {
                                
                                // The file is opened only on the first row, so a query with no
                                // rows produces no file.
                                if (iLineas == 0) prcHerramientas.inicializarGeneracionArchivo(sClase, sClase + "XML",bArchivoBase);
                                iLineas++;
                                // Progress is written on rows 1, 500, 1000 and so on, which keeps
                                // status updates few on large results.
                                if (iLineas == 1 || iLineas % 500 == 0) bdPeticion.CambiarEstado(this.CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle " + iLineas);
                                // The builder is reused across rows; clearing it keeps the
                                // previous row's text out of this line.
                                sbLinea.Clear();

                                // Nullable text columns map DBNull to empty before padding; RPad
                                // is used for text fields and LPad for the numeric-looking ones.
                                sbLinea.Append(Funcion.RPad(drd[0] != DBNull.Value ? drd.GetString(0) : string.Empty, 4, ' ') + FinLineaCol);

                                sbLinea.Append(Funcion.RPad(drd[1] != DBNull.Value ? drd.GetString(1) : string.Empty, 4, ' ') + FinLineaCol);

                                // NUMERO_DOCUMENTO is '' in every block, so this field is only
                                // blank padding.
                                sbLinea.Append(Funcion.RPad(drd[2] != DBNull.Value ? drd.GetString(2) : string.Empty, 8, ' ') + FinLineaCol);

                                // In a custom format string "/" is the current culture's date
                                // separator, so this field reads with slashes only when that
                                // separator is a slash.
                                sbLinea.Append(FECHA_PAGO.ToString("dd/MM/yyyy") + FinLineaCol);

                                sbLinea.Append(Funcion.RPad(drd[3] != DBNull.Value ? drd.GetString(3) : string.Empty, 16, ' ') + FinLineaCol);

                                sbLinea.Append(Funcion.RPad(drd[4] != DBNull.Value ? drd.GetString(4) : string.Empty, 16, ' ') + FinLineaCol);

                                sbLinea.Append(Funcion.RPad(drd[5] != DBNull.Value ? drd.GetString(5) : string.Empty, 16, ' ') + FinLineaCol);

                                // DOCUMENTO_SOPORTE is always 'RASF' or 'R.A.' from its CASE,
                                // never NULL, which is why it is read without a DBNull check.
                                sbLinea.Append(Funcion.RPad(drd.GetString(6), 4, ' ') + FinLineaCol);

                                // 'R.A.' rows carry parameter 4; every other row, which is 'RASF',
                                // carries the dispersion document number from parameter 7.
                                sbLinea.Append(Funcion.RPad(drd.GetString(6).Equals("R.A.") ? DOCUMENTO_SOPORTE : sNumeroDocDispersion, 16, ' ') + FinLineaCol);

                                // NUMERO_VENCIMIENTO and the later constant columns are string
                                // literals in every block; GetString relies on that and would
                                // throw if one became numeric.
                                sbLinea.Append(Funcion.RPad(drd.GetString(7), 2, ' ') + FinLineaCol);

                                sbLinea.Append(Funcion.RPad(drd[8] != DBNull.Value ? drd.GetString(8) : string.Empty, 2, ' ') + FinLineaCol);

                                sbLinea.Append(FECHA_PAGO.ToString("dd/MM/yyyy") + FinLineaCol);

                                // The due date is one year after payment; AddYears on 29 February
                                // lands on 28 February.
                                sbLinea.Append(FECHA_PAGO.AddYears(1).ToString("dd/MM/yyyy") + FinLineaCol);

                                sbLinea.Append(Funcion.RPad(drd[9] != DBNull.Value ? drd.GetString(9) : string.Empty, 10, ' ') + FinLineaCol);

                                // Columns 10 to 15 are the string '0' in every block, so each
                                // field comes out as a single 0 at the end of its width.
                                sbLinea.Append(Funcion.LPad(drd.GetString(10), 17, ' ') + FinLineaCol);

                                sbLinea.Append(Funcion.LPad(drd.GetString(11), 8, ' ') + FinLineaCol);

                                sbLinea.Append(Funcion.LPad(drd.GetString(12), 16, ' ') + FinLineaCol);

                                sbLinea.Append(Funcion.LPad(drd.GetString(13), 17, ' ') + FinLineaCol);

                                sbLinea.Append(Funcion.LPad(drd.GetString(14), 17, ' ') + FinLineaCol);

                                sbLinea.Append(Funcion.LPad(drd.GetString(15), 17, ' ') + FinLineaCol);

                                // FECHA_TASA_CAMBIO is '' in every block, so this is blank padding
                                // of 10.
                                sbLinea.Append(Funcion.RPad(drd[16] != DBNull.Value ? drd.GetString(16) : string.Empty, 10, ' ') + FinLineaCol);

                                sbLinea.Append(Funcion.LPad(drd.GetString(17), 17, ' ') + FinLineaCol);

                                // The two local-currency amounts follow, columns 19 (debit) and 20
                                // (credit). The Int64 cast drops any fraction. A positive amount
                                // is padded to 15 and followed by "00", keeping the field 17 wide
                                // with two implied decimals, so 1234.56 prints as 1234 then 00.
                                // Zero or negative amounts are padded to 17 with no suffix, so a
                                // net credit of -5000 from the second block prints as -5000.
                                sbLinea.Append(Funcion.LPad(drd.GetString(18), 17, ' ') + FinLineaCol);

                                //Agregar los dos ceros si se manejan decimales
                                if (drd.GetDecimal(19) > 0) sbLinea.Append(Funcion.LPad(((Int64)drd.GetDecimal(19)).ToString(), 15, ' ') + "00" + FinLineaCol);
                                else sbLinea.Append(Funcion.LPad(((Int64)drd.GetDecimal(19)).ToString(), 17, ' ') + FinLineaCol);

                                //Agregar los dos ceros si se manejan decimales
                                if (drd.GetDecimal(20) > 0) sbLinea.Append(Funcion.LPad(((Int64)drd.GetDecimal(20)).ToString(), 15, ' ') + "00" + FinLineaCol);
                                else sbLinea.Append(Funcion.LPad(((Int64)drd.GetDecimal(20)).ToString(), 17, ' ') + FinLineaCol);

                                // The same accrual document is repeated on every line.
                                sbLinea.Append(Funcion.RPad(DOCUMENTO_SOPORTE_DEVENGADO, 64, ' ') + FinLineaCol);

                                // Columns 21 to 24 are '' in every block and come out as blank
                                // padding of 4, 4, 16 and 4.
                                sbLinea.Append(Funcion.RPad(drd[21] != DBNull.Value ? drd.GetString(21) : string.Empty, 4, ' ') + FinLineaCol);

                                sbLinea.Append(Funcion.RPad(drd[22] != DBNull.Value ? drd.GetString(22) : string.Empty, 4, ' ') + FinLineaCol);

                                sbLinea.Append(Funcion.RPad(drd[23] != DBNull.Value ? drd.GetString(23) : string.Empty, 16, ' ') + FinLineaCol);

                                sbLinea.Append(Funcion.RPad(drd[24] != DBNull.Value ? drd.GetString(24) : string.Empty, 4, ' ') + FinLineaCol);

                                // BASE_ORIGEN closes the line, so no FinLineaCol follows it.
                                sbLinea.Append(Funcion.LPad(drd.GetString(25), 17, ' '));
                                // reemplazar caracteres especiales

                                if (bCterEspeciales)
                                    sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);

                                // GenerarNodoGuia gets the reader while it is still on this row.
                                // The line, already passed through special-character replacement
                                // when that is on, is then written by EscribirLinea, whose
                                // returned position feeds the next call.
                                prcHerramientas.GenerarNodoGuia(drd);
                                // escribir en el disco
                                iPosicionLinea = prcHerramientas.EscribirLinea(sbLinea, true, false, iPosicionLinea);
                            }
                        }

                        
                        // Finishing and storing happen only when at least one row produced a line,
                        // matching the start on the first row.
                        if (iLineas > 0)
                        {
                            prcHerramientas.TerminarGeneracionArchivo();
                            // Stored under the request code as a TXT file, after generation is
                            // finished.
                            prcHerramientas.InsertarArchivoPlano(this.bArchivoBase, CodPeticion, "TXT", null);
                        }
                        // Reached with zero rows too, so a run with no matches ends as finished
                        // with no stored file.
                        bdPeticion.CambiarEstado(this.CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado"); 
                    }
                }
                finally
                {
                    // Runs on success and failure alike, before the outer catch records any error.
                    cnBD.Dispose();
                }
            }

            catch (Exception e)
            {
                // The request's error message is the full exception text, stack trace included.
                UtilHG.EventoCatch(e);
                bdPeticion.CambiarEstado(this.CodPeticion, enumPeticionEstado.Error, e.ToString());
            }
            finally
            {
                // Closes only a connection that is still open; the null check covers a failure
                // before any connection was created, such as a bad parameter.
                if (cnBD != null && cnBD.State == ConnectionState.Open) cnBD.Close();
            }
            
        }

        #endregion

        //recibe la para metros, nombre del archivo y nombre del reporte
        public void Inicializar(String ParamXML, Int64 pCodPeticion, Boolean CterEspeciales, Boolean ArchivoBase)
        {
            // Desde base de datos tipo XML
            sParamXML = ParamXML;
            // Kept for every status change and for storing the file.
            this.CodPeticion = pCodPeticion;
            bCterEspeciales = CterEspeciales;
            this.bArchivoBase = ArchivoBase;
            // Created here and used by Ejecutar, so Inicializar must run first; otherwise Ejecutar
            // has no request to update and no parameters to read.
            bdPeticion = new PeticionBD(Motor);
            // The request shows this status before any data work starts.
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
            oPeticionReporte = (global::EVROLIN.HG.Comun.PeticionReporte)Xml.Deserializar(typeof(global::EVROLIN.HG.Comun.PeticionReporte), ParamXML);

        }
        /// <summary>
        /// Reloads and parses the whole XML on every call, and Ejecutar makes nine calls. The index
        /// is the 0-based position among the Param elements under Params of the first
        /// PeticionReporte element; an index past the last Param yields a null node and a
        /// NullReferenceException.
        /// </summary>
        private Object ResultadoParametro(int iIndex)
        {
            // Obtener un parametro del XML
            Decimal iCodParam;
            Object vResultado;
            string sTipoDato;
            // Primero tengo que recuperar el XML
            XmlDocument xmldoc = new XmlDocument();
            xmldoc.LoadXml(sParamXML);
            XmlNode peticion = xmldoc.GetElementsByTagName("PeticionReporte")[0];
            // Buscar los params desde el 0
            XmlNode param = peticion.SelectSingleNode("Params").SelectNodes("Param")[iIndex];
            // Cod must parse as a decimal or the call throws, even though only TipoDato and Valor
            // decide the result.
            iCodParam = decimal.Parse(param.SelectSingleNode("Cod").InnerText);
            // TipoDato "F" yields a DateTime parsed exactly as yyyy/MM/dd, where with a null
            // provider "/" stands for the current culture's date separator; any other type yields
            // Valor's text, so numeric parameters reach the caller as strings and are parsed
            // there.
            sTipoDato = param.SelectSingleNode("TipoDato").InnerText.ToString();
            // Asignar el valor
            if (sTipoDato == "F") vResultado = DateTime.ParseExact(param.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else vResultado = param.SelectSingleNode("Valor").InnerText.ToString();
            return vResultado;

        }



       

    }

}
