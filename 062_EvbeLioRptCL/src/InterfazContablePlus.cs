/*
 * Builds a semicolon-delimited accounting interface file from payroll liquidation data for one
 * report request, and tracks the request's status as it goes. Inicializar has to run before
 * Ejecutar, because it stores the XML parameters and request code that Ejecutar reads through
 * ResultadoParametro and passes to every status update. Ejecutar runs one grouped query filtered
 * by four of those parameters and writes a header line. It then writes one line per row and a
 * closing line that carries a signed debit-minus-credit total, with fields taken from the last row
 * and from configuration. All output goes through the shared HerramientasReportes instance, which
 * starts the file, writes each line, ends it and stores it against the request.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Xml;

using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Comun;

namespace EvbeLio.Rpt.CL
{
    public class InterfazContablePlus : BaseBD, IArchivosPLanos
    {
        /// <summary>
        /// Name of the runtime class, set once in the constructor from GetType().
        /// </summary>
        private String sNombreClase;
        private String sModulo;
        /// <summary>
        /// Namespace of the runtime class; sModulo is cut from its end.
        /// </summary>
        private String sEspacioNombres;

        /// <summary>
        /// Request code that Inicializar stores; every status change and the final file insert use
        /// it.
        /// </summary>
        private Int64 CodPeticion;
        /// <summary>
        /// When true, each detail line and the closing line pass through
        /// ReemplazarCaracteresEspeciales before they are written.
        /// </summary>
        private bool bCterEspeciales;
        /// <summary>
        /// Passed to both inicializarGeneracionArchivo and InsertarArchivoPlano, so the file is
        /// started and stored with the same flag.
        /// </summary>
        private bool bArchivoBase;

        /// <summary>
        /// Public connection field; Ejecutar assigns it inside a using block, and the finally block
        /// closes it again if it is still open.
        /// </summary>
        public System.Data.IDbConnection cnBD;

        /// <summary>
        /// Writes request status messages; Inicializar replaces the instance the constructor
        /// created.
        /// </summary>
        private PeticionBD bdPeticion;
        private PeticionReporte oPeticionReporte;
        /// <summary>
        /// File writer shared by every output step: start, header, detail lines, closing line, end
        /// and insert.
        /// </summary>
        private HerramientasReportes prcHerramientas;
        private UtilHG Funcion;
        private UtilRptBD Util;

        /// <summary>
        /// Raw XML of the request parameters; ResultadoParametro parses it again on every call, and
        /// while it is empty that parse throws.
        /// </summary>
        private String sParamXML = "";

        /// <summary>
        /// Creates the helpers that share the engine given to the base class. The namespace must be
        /// at least two characters long, or the Substring call throws.
        /// </summary>
        public InterfazContablePlus(Motor MotorBD) : base(MotorBD)   
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);
            sNombreClase = this.GetType().Name;
            sEspacioNombres = this.GetType().Namespace;
            // Keeps the last two characters of the namespace, so for EvbeLio.Rpt.CL this
            // is "CL".
            sModulo = sEspacioNombres.Substring( sEspacioNombres.Length - 2);            
        }

        /// <summary>
        /// Takes one object argument so it can be used where that signature is expected; the
        /// argument is ignored.
        /// </summary>
        public void Ejecutar( Object o )
        {
            Ejecutar();
        }
        
        /// <summary>
        /// Produces the whole file in one pass: it queries, writes the header, writes each row,
        /// writes the closing total line, then ends and inserts the file. Any exception is caught
        /// and recorded as the request's error status, so the method itself does not throw.
        /// </summary>
        public void Ejecutar()
        {
            String Codencabezado = "InterfazContablePlus";
            String Codroot = "InterfazContablePlus";
            // Every field, including the last one, is followed by this delimiter, so every line
            // ends with ';'.
            string Delimitador = ";";

            StringBuilder Linea = new StringBuilder();

            // Row counter; it also drives the progress updates and becomes the SECUENCIA value on
            // each line.
            decimal NumRegs = 0;

            try
            {
                // The using block disposes the connection when it leaves; the finally block below
                // closes it only if it is still open.
                using (cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();

                    // Must run before the first EscribirLinea call, because it prepares the output
                    // the later calls append to.
                    prcHerramientas.inicializarGeneracionArchivo(Codencabezado, Codroot, bArchivoBase);
                    using (IDbCommand cmd = Motor.CrearCommand(cnBD))
                    {

                        // Reads configuration entry 6057 (default empty) for the IN list used in
                        // the CC1 column. Single quotes are doubled, and commas become "','" so a
                        // comma-separated value turns into several quoted items; for example, A,B
                        // gives IN ('A','B').
                        string sCencos = Motor.LeerConfiguracion(6057, "");
                        if (sCencos != null) sCencos = sCencos.Replace("'", "''");
                        if (sCencos.Contains(",")) sCencos = sCencos.Replace(",", "','");

                        // Groups liquidation rows by period, concept, debit and credit accounts,
                        // expense, origin, cost center, employee document, third-party NIT,
                        // payroll and company NIT, and sums VALOR twice, once for each value
                        // column. A row is a credit when CC.CUENTATIPO is 'C' and then takes the
                        // credit account; otherwise it is a debit and takes the debit account. CC1
                        // carries L.CODGASTO only for concept types in the configured list.
                        // CentroCosto works as a prefix match through LIKE. The ORDER BY puts rows
                        // in order of nature (CRE before DEB), then document, then concept.
                        cmd.CommandText = @" SELECT 
                                " + Motor.Sql.Year("L.FECHANOMINA") + @" INTERCON_ANO,
                                " + Motor.Sql.Month("L.FECHANOMINA") + @" INTERCON_MES,
                                ALIASNUMERO_FRH('REPPERLIQ', VD.CODFRECUENCIA) INTERCON_PERIODO,
                                LB.FECHAINI INTERCON_FECHA_DESDE,
                                LB.FECHAFIN INTERCON_FECHA_HASTA,
                                (CASE WHEN CC.CUENTATIPO = 'C' THEN l.CTACREDITO ELSE L.CTADEBITO END) INTERCON_CUENTA_NIVEL1,
                                '' INTERCON_CUENTA_NIVEL2,
                                L.CODCONCEPTO INTERCON_CUENTA_NIVEL3,
                                C.CONCEPTO INTERCON_CUENTA_NIVEL4,
                                '' INTERCON_CUENTA_NIVEL5,
                                (CASE WHEN CC.CUENTATIPO = 'C' THEN 'CRE' ELSE 'DEB' END )  INTERCON_CUENTA_NATU,
                                SUM(L.VALOR) INTERCON_VALOR_ORIGEN,
                                SUM(L.VALOR) INTERCON_VALOR,
                                (SELECT CONFIGURACION FROM CONFIGURACION_TH WHERE CODCONFIGURACION = '6056')  INTERCON_CENCOS,
                                (CASE WHEN CC.TIPOCONCEPTO IN ('" + sCencos +  @"') THEN L.CODGASTO ELSE '' END) INTERCON_CC1,
                                '' INTERCON_CC2,
                                '' INTERCON_CC3,
                                '' INTERCON_CC4,
                                '' INTERCON_EN5,
                                '' INTERCON_EN6,
                                '' INTERCON_SOCIEDAD,
                                L.CODCENTROCOSTO INTERCON_LOCALIDAD,
                                E.NUMDOCUMENTO INTERCON_DOCU1,
                                '' INTERCON_DOCU2,
                                T.NIT INTERCON_OTROS1,
                                '' INTERCON_OTROS2,
                                '' INTERCON_OTROS3,
                                '' INTERCON_OTROS4,
                                '' INTERCON_OTROS5,
                                '' COD_TIPCOMP,
                                ALIASNUMERO_FRH('REPFORMALIQDET', L.CODPROCEDENCIA) FORM_LIQ,
                                ALIASNUMERO_FRH('REPFORMALIQ', L.CODPROCEDENCIA) INTERCON_CC_CONSEC,
                                '' INTERCON_CONSEC_COMP,
                                '' CONTROL_DE_IMPORTACION_FORMATO,
                                '' CONTROL_DE_IMPORTACION_NUMERO,
                                '' FORMULA,
                                '' DATO_CONTROL,
                                '' ESTADO,
                                PL.NOMINA OBSERVACION,
                                '' SECUENCIA,
                                EMP.NITEMPRESA
                            FROM  
                                VINCULACION_TPP V
                                INNER JOIN VINCULACIONDET_TPP VD ON V.NUMVINCULACION = VD.NUMVINCULACION
                                INNER JOIN LIQUIDACIONBASE_TCL LB ON LB.NUMVINCULACION = VD.NUMVINCULACION AND LB.VINCULACIONDET = VD.VINCULACIONDET
                                INNER JOIN LIQUIDACION_TCL L ON LB.NUMVINCULACION = L.NUMVINCULACION AND LB.CODNOMINA = L.CODNOMINA
                                INNER JOIN CONCEPTO_TCL C ON L.CODCONCEPTO = C.CODCONCEPTO
                                INNER JOIN CUENTACONCEPTO_TCL CC ON l.CODCONCEPTO = CC.CODCONCEPTO AND (L.CTADEBITO = CC.CODCUENTA OR L.CTACREDITO = CC.CODCUENTA)
                                INNER JOIN CUENTASCONTABLES_TCL CA ON CC.CODCUENTA = CA.CODCUENTA
                                INNER JOIN EMPLEADO_TPP E ON L.CODEMPLEADO = E.CODEMPLEADO
                                LEFT JOIN TERCEROS_TCL T ON T.CODTERCERO = L.CODTERCERO
                                INNER JOIN PROCESOLIQUIDACION_TCL PL ON PL.CODNOMINA = L.CODNOMINA
                                INNER JOIN ESQUEMAGRUPODET_TCL ED ON ED.CODESQUEMA = L.CODESQUEMA
                                INNER JOIN ESQUEMAGRUPO_TCL EG ON EG.CODESQUEMAGRUPO = ED.CODESQUEMAGRUPO
                                INNER JOIN GRUPOPROCEDENCIADET_TCL GP ON GP.CODPROCEDENCIA = L.CODPROCEDENCIA 
                                INNER JOIN GRUPOPROCEDENCIA_TCL GL ON GL.CODGRUPOPROCEDENCIA = GP.CODGRUPOPROCEDENCIA
                                INNER JOIN EMPRESA_TPP EMP ON EMP.CODEMPRESA = 1
                            WHERE 1 = 1
                                AND lb.CodNomina = " + Motor.CrearParam(cmd, "Liquidacion") + @" 
                                AND VD.CODCENTROCOSTO LIKE CONCAT(" + Motor.CrearParam(cmd, "CentroCosto") + @" ,'%')
                                AND EG.CODESQUEMAGRUPO = " + Motor.CrearParam(cmd, "Esquemas") + @"
                                AND GP.CODGRUPOPROCEDENCIA = " + Motor.CrearParam(cmd, "Procedencias") + @"
                                AND L.TIPOCONCEPTO IN ('I', 'D', 'A', 'P' )
                            GROUP BY 
                                    VD.CODFRECUENCIA,
                                    L.FECHANOMINA,
                                    LB.FECHAINI,
                                    LB.FECHAFIN,
                                    L.CODCONCEPTO,
                                    C.CONCEPTO,
                                    L.CTADEBITO,
                                    L.CTACREDITO,
                                    CC.TIPOCONCEPTO,
                                    CC.CUENTATIPO,
                                    L.CODGASTO,
                                    L.CODPROCEDENCIA,
                                    L.CODCENTROCOSTO,
                                    E.NUMDOCUMENTO,
                                    T.NIT,
                                    PL.NOMINA,
                                    EMP.NITEMPRESA
                            ORDER BY INTERCON_CUENTA_NATU, INTERCON_DOCU1, INTERCON_CUENTA_NIVEL3 ";
                        // The four filters take Param nodes 0 to 3 by position in the XML, so
                        // changing the parameter order in the request changes which value reaches
                        // which filter.
                        Motor.ValorParam(cmd, "Liquidacion", ResultadoParametro(0));
                        Motor.ValorParam(cmd, "CentroCosto", ResultadoParametro(1));
                        Motor.ValorParam(cmd, "Esquemas", ResultadoParametro(2));
                        Motor.ValorParam(cmd, "Procedencias", ResultadoParametro(3));

                        // Campos de control
                        object oINTERCON_ANO = "";
                        // The o* variables hold the closing line's fields. Some are fixed or read
                        // from configuration here, and the rest are overwritten by each detail
                        // row, so the last row's values are the ones that reach the closing line.
                        object oINTERCON_MES = "";
                        object oINTERCON_PERIODO = "";

                        // Taken once, so the header run, every detail line and the closing line
                        // share the same FECHA text.
                        object oINTERCON_FECHA = System.DateTime.Now.ToString();
                        object oINTERCON_FECHA_DESDE = "";
                        object oINTERCON_FECHA_HASTA = "";

                        // The closing line's level-1 account comes from configuration entry 6055
                        // (default "0"), not from any row.
                        object oINTERCON_CUENTA_NIVEL1 = Motor.LeerConfiguracion(6055, "0");
                        object oINTERCON_CUENTA_NIVEL2 = "";
                        object oINTERCON_CUENTA_NIVEL3 = "";
                        // The closing line always has this fixed label as level 4 and CRE as its
                        // nature, whatever the sign of the total.
                        object oINTERCON_CUENTA_NIVEL4 = "VALOR NETO";
                        object oINTERCON_CUENTA_NIVEL5 = "";

                        object oINTERCON_CUENTA_NATU = "CRE";

                        object oINTERCON_VALOR_ORIGEN = "";
                        object oINTERCON_VALOR = "";

                        object oINTERCON_CENCOS = "";

                        object oINTERCON_CC1 = "";
                        object oINTERCON_CC2 = "";
                        object oINTERCON_CC3 = "";
                        object oINTERCON_CC4 = "";
                        object oINTERCON_EN5 = "";
                        object oINTERCON_EN6 = "";

                        // oSociedadDetalle keeps the configuration 6058 value for the detail
                        // lines, because the loop overwrites oINTERCON_SOCIEDAD with each row's
                        // company NIT.
                        object oINTERCON_SOCIEDAD = Motor.LeerConfiguracion(6058, "0");
                        object oSociedadDetalle = oINTERCON_SOCIEDAD;
                        object oINTERCON_LOCALIDAD = "";

                        object oINTERCON_DOCU1 = "";
                        // Fixed DOCU2 text, written on the detail lines and on the closing line
                        // alike.
                        object oINTERCON_DOCU2 = "N.A";

                        object oINTERCON_OTROS1 = "";
                        object oINTERCON_OTROS2 = "";
                        object oINTERCON_OTROS3 = "";
                        object oINTERCON_OTROS4 = "";
                        object oINTERCON_OTROS5 = "";

                        // Configuration 6059 fills COD_TIPCOMP on every line; the query's empty
                        // COD_TIPCOMP column is never read.
                        object oCOD_TIPCOMP = Motor.LeerConfiguracion(6059, "0");

                        object oFORM_LIQ = "";
                        object oINTERCON_CC_CONSEC = "";

                        object oINTERCON_CONSEC_COMP = "";

                        // FORMATO (config 6060), NUMERO 0, FORMULA empty, DATO_CONTROL "S" and
                        // ESTADO "AC" are the same on the detail lines and the closing line.
                        object oFORMATO = Motor.LeerConfiguracion(6060, "0");
                        object oNUMERO = 0;
                        object oFORMULA = "";
                        object oDATO_CONTROL = "S";
                        object oESTADO = "AC";

                        object oOBSERVACION = "";

                        object oSECUENCIA = 0;

                        // Signed totals with debits added and credits subtracted; they are written
                        // only on the closing line.
                        decimal iValorNatu = 0;
                        decimal iValorTot = 0;

                        using (IDataReader dr = cmd.ExecuteReader())
                        {
                            // Header of 41 column names. Each detail line and the closing line
                            // append their fields in this same order, so a column added here must
                            // be added in both of those places too.
                            Linea.Clear();
                            Linea.Append("INTERCON_ANO" + Delimitador);
                            Linea.Append("INTERCON_MES" + Delimitador);
                            Linea.Append("INTERCON_PERIODO" + Delimitador);
                            Linea.Append("INTERCON_FECHA" + Delimitador);
                            Linea.Append("INTERCON_FECHA_DESDE" + Delimitador);
                            Linea.Append("INTERCON_FECHA_HASTA" + Delimitador);
                            Linea.Append("INTERCON_CUENTA_NIVEL1" + Delimitador);
                            Linea.Append("INTERCON_CUENTA_NIVEL2" + Delimitador);
                            Linea.Append("INTERCON_CUENTA_NIVEL3" + Delimitador);
                            Linea.Append("INTERCON_CUENTA_NIVEL4" + Delimitador);
                            Linea.Append("INTERCON_CUENTA_NIVEL5" + Delimitador);
                            Linea.Append("INTERCON_CUENTA_NATU" + Delimitador);
                            Linea.Append("INTERCON_VALOR_ORIGEN" + Delimitador);
                            Linea.Append("INTERCON_VALOR" + Delimitador);
                            Linea.Append("INTERCON_CENCOS" + Delimitador);
                            Linea.Append("INTERCON_CC1" + Delimitador);
                            Linea.Append("INTERCON_CC2" + Delimitador);
                            Linea.Append("INTERCON_CC3" + Delimitador);
                            Linea.Append("INTERCON_CC4" + Delimitador);
                            Linea.Append("INTERCON_EN5" + Delimitador);
                            Linea.Append("INTERCON_EN6" + Delimitador);
                            Linea.Append("INTERCON_SOCIEDAD" + Delimitador);
                            Linea.Append("INTERCON_LOCALIDAD" + Delimitador);
                            Linea.Append("INTERCON_DOCU1" + Delimitador);
                            Linea.Append("INTERCON_DOCU2" + Delimitador);
                            Linea.Append("INTERCON_OTROS1" + Delimitador);
                            Linea.Append("INTERCON_OTROS2" + Delimitador);
                            Linea.Append("INTERCON_OTROS3" + Delimitador);
                            Linea.Append("INTERCON_OTROS4" + Delimitador);
                            Linea.Append("INTERCON_OTROS5" + Delimitador);
                            Linea.Append("COD_TIPCOMP" + Delimitador);
                            Linea.Append("FORM_LIQ" + Delimitador);
                            Linea.Append("INTERCON_CC_CONSEC" + Delimitador);
                            Linea.Append("INTERCON_CONSEC_COMP" + Delimitador);
                            Linea.Append("FORMATO" + Delimitador);
                            Linea.Append("NUMERO" + Delimitador);
                            Linea.Append("FORMULA" + Delimitador);
                            Linea.Append("DATO_CONTROL" + Delimitador);
                            Linea.Append("ESTADO" + Delimitador);
                            Linea.Append("OBSERVACION" + Delimitador);
                            Linea.Append("SECUENCIA" + Delimitador);

                            // Obtiene los nodos y escribe los encabezados
                            prcHerramientas.GenerarNodoGuia(dr);
                            prcHerramientas.EscribirLinea(Linea, true, false, 0);

                            // The next row count at which a progress status is written: rows 1,
                            // 501, 1001 and so on.
                            int iProceso = 1;

                            // With no rows the loop body never runs, and the closing line still
                            // gets written with the initial values and zero totals.
                            while (dr.Read())
                            {
                                NumRegs = NumRegs + 1;
                                if (NumRegs == iProceso)
                                {
                                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + NumRegs.ToString());
                                    iProceso = iProceso + 500;
                                }

                                // Most fields come from the reader. FECHA, SOCIEDAD, DOCU2,
                                // TIPCOMP, FORMATO, NUMERO, FORMULA, DATO_CONTROL and ESTADO come
                                // from the fixed values above, and SECUENCIA is the running row
                                // count.
                                Linea.Clear();
                                Linea.Append(dr["INTERCON_ANO"].ToString() + Delimitador);
                                Linea.Append(dr["INTERCON_MES"].ToString() + Delimitador);
                                Linea.Append(dr["INTERCON_PERIODO"].ToString() + Delimitador);
                                Linea.Append(oINTERCON_FECHA + Delimitador);
                                Linea.Append(dr["INTERCON_FECHA_DESDE"].ToString() + Delimitador);
                                Linea.Append(dr["INTERCON_FECHA_HASTA"].ToString() + Delimitador);
                                Linea.Append(dr["INTERCON_CUENTA_NIVEL1"].ToString() + Delimitador);
                                Linea.Append(dr["INTERCON_CUENTA_NIVEL2"].ToString() + Delimitador);
                                Linea.Append(dr["INTERCON_CUENTA_NIVEL3"].ToString() + Delimitador);
                                Linea.Append(dr["INTERCON_CUENTA_NIVEL4"].ToString() + Delimitador);
                                Linea.Append(dr["INTERCON_CUENTA_NIVEL5"].ToString() + Delimitador);
                                Linea.Append(dr["INTERCON_CUENTA_NATU"].ToString() + Delimitador);
                                Linea.Append(dr["INTERCON_VALOR_ORIGEN"].ToString() + Delimitador);
                                Linea.Append(dr["INTERCON_VALOR"].ToString() + Delimitador);
                                Linea.Append(dr["INTERCON_CENCOS"].ToString() + Delimitador);
                                Linea.Append(dr["INTERCON_CC1"].ToString() + Delimitador);
                                Linea.Append(dr["INTERCON_CC2"].ToString() + Delimitador);
                                Linea.Append(dr["INTERCON_CC3"].ToString() + Delimitador);
                                Linea.Append(dr["INTERCON_CC4"].ToString() + Delimitador);
                                Linea.Append(dr["INTERCON_EN5"].ToString() + Delimitador);
                                Linea.Append(dr["INTERCON_EN6"].ToString() + Delimitador);
                                Linea.Append(oSociedadDetalle + Delimitador);
                                Linea.Append(dr["INTERCON_LOCALIDAD"].ToString() + Delimitador);
                                Linea.Append(dr["INTERCON_DOCU1"].ToString() + Delimitador);
                                Linea.Append(oINTERCON_DOCU2 + Delimitador);
                                Linea.Append(dr["INTERCON_OTROS1"].ToString() + Delimitador);
                                Linea.Append(dr["INTERCON_OTROS2"].ToString() + Delimitador);
                                Linea.Append(dr["INTERCON_OTROS3"].ToString() + Delimitador);
                                Linea.Append(dr["INTERCON_OTROS4"].ToString() + Delimitador);
                                Linea.Append(dr["INTERCON_OTROS5"].ToString() + Delimitador);
                                Linea.Append(oCOD_TIPCOMP + Delimitador);
                                Linea.Append(dr["FORM_LIQ"].ToString() + Delimitador);
                                Linea.Append(dr["INTERCON_CC_CONSEC"].ToString() + Delimitador);
                                Linea.Append(dr["INTERCON_CONSEC_COMP"].ToString() + Delimitador);
                                Linea.Append(oFORMATO + Delimitador);
                                Linea.Append(oNUMERO + Delimitador);
                                Linea.Append(oFORMULA + Delimitador);
                                Linea.Append(oDATO_CONTROL + Delimitador);
                                Linea.Append(oESTADO + Delimitador);
                                Linea.Append(dr["OBSERVACION"].ToString() + Delimitador);
                                Linea.Append(NumRegs.ToString() + Delimitador);

                                // These assignments keep the current row's values, so once the
                                // loop ends they hold the last row's values for the closing line.
                                oINTERCON_ANO = dr["INTERCON_ANO"].ToString();
                                oINTERCON_MES = dr["INTERCON_MES"].ToString();
                                oINTERCON_PERIODO = dr["INTERCON_PERIODO"].ToString();
                                oINTERCON_FECHA_DESDE = dr["INTERCON_FECHA_DESDE"].ToString();
                                oINTERCON_FECHA_HASTA = dr["INTERCON_FECHA_HASTA"].ToString();
                                // The sign comes from the nature column. For example, DEB 1000 and
                                // CRE 700 give 300. Both sums are read as decimal from the
                                // reader's value of the SUM.
                                iValorNatu += Convert.ToDecimal(dr["INTERCON_VALOR_ORIGEN"]) * (dr["INTERCON_CUENTA_NATU"].ToString().Equals("DEB") ? 1 : -1);
                                // Same signed sum as above, taken over INTERCON_VALOR; both
                                // columns are SUM(L.VALOR), so the two totals stay equal.
                                iValorTot += Convert.ToDecimal(dr["INTERCON_VALOR"]) * (dr["INTERCON_CUENTA_NATU"].ToString().Equals("DEB") ? 1 : -1);
                                // Starts as configuration 6058 and, after any row, holds that
                                // row's NITEMPRESA; the closing line may still replace it below.
                                oINTERCON_SOCIEDAD = dr["NITEMPRESA"].ToString();
                                oINTERCON_OTROS1 = dr["INTERCON_OTROS1"].ToString();
                                oFORM_LIQ = dr["FORM_LIQ"].ToString();
                                oINTERCON_CONSEC_COMP = dr["INTERCON_CONSEC_COMP"].ToString();

                                oOBSERVACION = dr["OBSERVACION"].ToString();
                                // Holds the decimal count; after the loop it is parsed back from
                                // text and increased by one to number the closing line.
                                oSECUENCIA = NumRegs;

                                // Reemplaza carácteres inválidos
                                if (bCterEspeciales)
                                    Linea = prcHerramientas.ReemplazarCaracteresEspeciales(Linea);

                                // Pinta Informacion detalle
                                prcHerramientas.GenerarNodoGuia(dr);
                                prcHerramientas.EscribirLinea(Linea, true, false, 0);
                            }
                            // Reuses the builder for the closing line; with no rows oSECUENCIA is
                            // still 0, so the closing line gets sequence 1.
                            Linea.Clear();

                            // 1Ra Fila Al Final "Interfaz Contabilidad Plus Axis"
                            oSECUENCIA = int.Parse(oSECUENCIA.ToString()) + 1;
                            // A company NIT in configuration 6075 replaces the SOCIEDAD value when
                            // it is neither blank nor "0". Otherwise the last row's NITEMPRESA
                            // stays, or the 6058 value when there were no rows.
                            string sNitEmpresa = Motor.LeerConfiguracion(6075, "0");
                            if (!String.IsNullOrWhiteSpace(sNitEmpresa) && String.Compare(sNitEmpresa, "0", true) != 0)
                                oINTERCON_SOCIEDAD = sNitEmpresa;

                            // Closing line, with the same 41 columns. Year, month, period and date
                            // range come from the last detail row.
                            Linea.Append(oINTERCON_ANO + Delimitador);
                            Linea.Append(oINTERCON_MES + Delimitador);
                            Linea.Append(oINTERCON_PERIODO + Delimitador);
                            Linea.Append(oINTERCON_FECHA + Delimitador);
                            Linea.Append(oINTERCON_FECHA_DESDE + Delimitador);
                            Linea.Append(oINTERCON_FECHA_HASTA + Delimitador);
                            Linea.Append(oINTERCON_CUENTA_NIVEL1 + Delimitador);
                            Linea.Append(oINTERCON_CUENTA_NIVEL2 + Delimitador);
                            Linea.Append(oINTERCON_CUENTA_NIVEL3 + Delimitador);
                            Linea.Append(oINTERCON_CUENTA_NIVEL4 + Delimitador);
                            Linea.Append(oINTERCON_CUENTA_NIVEL5 + Delimitador);
                            Linea.Append(oINTERCON_CUENTA_NATU + Delimitador);
                            // Both totals are the net debit minus credit; for example, DEB 1000
                            // with CRE 700 prints 300, and CRE exceeding DEB prints a negative
                            // number.
                            Linea.Append(iValorNatu.ToString() + Delimitador);
                            Linea.Append(iValorTot.ToString() + Delimitador);
                            Linea.Append(oINTERCON_CENCOS + Delimitador);
                            Linea.Append(oINTERCON_CC1 + Delimitador);
                            Linea.Append(oINTERCON_CC2 + Delimitador);
                            Linea.Append(oINTERCON_CC3 + Delimitador);
                            Linea.Append(oINTERCON_CC4 + Delimitador);
                            Linea.Append(oINTERCON_EN5 + Delimitador);
                            Linea.Append(oINTERCON_EN6 + Delimitador);
                            // Unlike the detail lines, which write oSociedadDetalle, the closing
                            // line writes this value, which may be the last row's company NIT or
                            // the 6075 value.
                            Linea.Append(oINTERCON_SOCIEDAD + Delimitador);
                            Linea.Append(oINTERCON_LOCALIDAD + Delimitador);
                            Linea.Append(oINTERCON_DOCU1 + Delimitador);
                            Linea.Append(oINTERCON_DOCU2 + Delimitador);
                            Linea.Append(oINTERCON_OTROS1 + Delimitador);
                            Linea.Append(oINTERCON_OTROS2 + Delimitador);
                            Linea.Append(oINTERCON_OTROS3 + Delimitador);
                            Linea.Append(oINTERCON_OTROS4 + Delimitador);
                            Linea.Append(oINTERCON_OTROS5 + Delimitador);
                            Linea.Append(oCOD_TIPCOMP + Delimitador);
                            Linea.Append(oFORM_LIQ + Delimitador);
                            Linea.Append(oINTERCON_CC_CONSEC + Delimitador);
                            Linea.Append(oINTERCON_CONSEC_COMP + Delimitador);
                            Linea.Append(oFORMATO + Delimitador);
                            Linea.Append(oNUMERO + Delimitador);
                            Linea.Append(oFORMULA + Delimitador);
                            Linea.Append(oDATO_CONTROL + Delimitador);
                            Linea.Append(oESTADO + Delimitador);
                            // OBSERVACION is the last row's PL.NOMINA value, and it stays empty
                            // when there were no rows.
                            Linea.Append(oOBSERVACION + Delimitador);
                            Linea.Append(oSECUENCIA.ToString() + Delimitador);

                            // Reemplaza carácteres inválidos
                            if (bCterEspeciales)
                                Linea = prcHerramientas.ReemplazarCaracteresEspeciales(Linea);

                            // Pinta Informacion
                            prcHerramientas.GenerarNodoGuia(dr);
                            prcHerramientas.EscribirLinea(Linea, true, false, 0);
                        }
                    }

                    // These steps run in order: status update, end the file, then store it against
                    // the request with type "TXT". Terminado is set only after all of them
                    // succeed.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");

                    prcHerramientas.TerminarGeneracionArchivo();
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");

                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT", null);

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
            }
            catch (Exception ex)
            {
                // Any failure from the query, the XML parsing or the file steps lands here and
                // becomes the request's Error status with the full exception text.
                UtilHG.EventoCatch(ex);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                // Closes the connection only when it was assigned and is still open, for example
                // when an exception escaped before the using block finished.
                if (cnBD != null && cnBD.State == System.Data.ConnectionState.Open)
                    cnBD.Close();
            }
        }

        /// <summary>
        /// Writes the message as a single line through the shared writer, using the same arguments
        /// as the report lines.
        /// </summary>
        public void ErrorControlado(String Mensaje)
        {
            StringBuilder strLinea = new StringBuilder(Mensaje);
            prcHerramientas.EscribirLinea(strLinea, true, false, 0);
        }

        /// <summary>
        /// Stores the parameter XML, the request code and both flags in fields for Ejecutar, then
        /// marks the request as starting. This has to come before Ejecutar, which relies on all of
        /// them.
        /// </summary>
        public void Inicializar(String ParamXML, Int64 pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            CterEspeciales = CterEspeciales;
            ArchivoBase = ArchivoBase;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;

            // Replaces the PeticionBD created in the constructor with a new one on the same
            // engine.
            bdPeticion = new PeticionBD(Motor);

            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }

        /// <summary>
        /// Returns the Valor of the Param node at the given zero-based position under
        /// PeticionReporte/Params. If TipoDato is "F", the value is parsed as a DateTime in
        /// yyyy/MM/dd form; otherwise it is returned as text. An index past the last Param gives a
        /// null node, so the call throws, and Ejecutar's catch then records that as an error.
        /// </summary>
        private Object ResultadoParametro(Int32 iIndex)
        {
            decimal iCod;
            Object vDato;
            String sDatoTipo;
            String sDatoCampo;

            XmlDocument oXMl = new XmlDocument();
            // The XML is parsed again on every call, so the four filter parameters cause four
            // parses of the same string.
            oXMl.LoadXml(sParamXML);
            XmlNode oNodePeticionRpt = oXMl.GetElementsByTagName("PeticionReporte")[0];
            XmlNode oNodeDatosParams = oNodePeticionRpt.SelectSingleNode("Params");
            XmlNode oNodeDatoParam = oNodeDatosParams.SelectNodes("Param")[iIndex];
            // Cod must parse as a decimal, or the call throws, even though the return value comes
            // only from Valor.
            iCod = decimal.Parse(oNodeDatoParam.SelectSingleNode("Cod").InnerText);
            sDatoTipo = oNodeDatoParam.SelectSingleNode("TipoDato").InnerText.ToString();

            if (sDatoTipo == "F")
                vDato = DateTime.ParseExact(oNodeDatoParam.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                vDato = oNodeDatoParam.SelectSingleNode("Valor").InnerText.ToString();
            

            return vDato;
        }
    }
}
