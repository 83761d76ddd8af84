/*
 * Builds a pipe-separated payroll extract with one line per employee: accrued income,
 * withholding-tax deductions, other deductions and net pay for one payroll run. The output is a
 * text file or, when the request's Formato is XLSX, a workbook converted from that text.
 * Inicializar must run first: it stores the request XML, deserializes it into the report request
 * and marks the request as in process. Ejecutar then reads five positional parameters from that
 * same XML through ResultadoParametro, runs the query, writes lines through HerramientasReportes
 * and records a status for the request at each stage. Any exception ends with the request in error
 * state, holding the exception text.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.Common;

using EVROLIN.HG.Comun;
using EVROLIN.HG.BD;


using System.Xml;
using System.Xml.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;

using EVROLIN.HG.Proceso;


namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Both Ejecutar overloads do the same work; the object argument is ignored.
    /// </summary>
    public class ArchivoSIIFDIPsNomina : BaseBD, IArchivosPLanos
    {
        private HerramientasReportes prcHerramientas;
        private PeticionBD bdPeticion;
        private UtilHG Funcion;
        private UtilRptBD Util;

        /// <summary>
        /// Stays null until Inicializar runs; Ejecutar reads Formato from it inside its try block,
        /// so a missing Inicializar ends as an error status rather than an unhandled exception.
        /// </summary>
        private PeticionReporte oPeticionReporte;

        private IDbConnection cnBD;

        /// <summary>
        /// Raw request XML kept so ResultadoParametro can parse it again on each of its five calls.
        /// </summary>
        private string sParamXML = "";
        private long CodPeticion;

        private bool bCterEspeciales;
        private bool bArchivoBase;
        /// <summary>
        /// Running line number, incremented before each line is built so the first detail line is
        /// 1; a decimal holding whole numbers prints as 1, 2, 3 with no decimal point. Ejecutar
        /// does not reset it.
        /// </summary>
        private decimal dFila = 0;

        /// <summary>
        /// Every helper is built on the same Motor passed to the base class, so they share its
        /// database settings.
        /// </summary>
        public ArchivoSIIFDIPsNomina(Motor MotorBD)
            : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);
        }
        public void Ejecutar(object o)
        {
            this.Ejecutar();
        }
        public void Ejecutar()
        {
            string sNombreArchivo = "SIIF Deducciones Archivo";
            string sLink = "SIIF Deducciones Archivo";

            // Used between fields and also turned into a char for the Excel conversion, so it must
            // stay exactly one character or char.Parse throws.
            string sSeparadorArchivo = "|";

            string sConceptosRetencionFuente = "";

            System.Text.StringBuilder Linea = new StringBuilder();

            try
            {
                string sFormato = oPeticionReporte.Formato;
                cnBD = Motor.CrearConnection();
                using (cnBD)
                {
                    cnBD.Open();

                    // Output is opened before the query runs so the header and every detail line
                    // go to the same output, which TerminarGeneracionArchivo closes later.
                    prcHerramientas.inicializarGeneracionArchivo(sNombreArchivo, sLink, bArchivoBase);

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso");

                    using (IDbCommand cmd = Motor.CrearCommand(cnBD))
                    {
                        // Both branches produce the same comma-separated list of quoted concept
                        // codes from the concept collection, e.g. codes 101 and 205 become
                        // '101','205'. SQL Server builds it with FOR XML PATH and strips the
                        // leading comma with STUFF; the other engine uses LISTAGG ordered by code.
                        if (Motor.Certificado.TipoBD.Equals(EnumTipoBD.SqlServer))
                        {
                            sConceptosRetencionFuente = Motor.LeerEscalar(@"select STUFF((SELECT  ',' + '''' + CC.CODCONCEPTO + '''' FROM COLECCIONCONCEPTO_TCL CC WHERE CC.CODCOLECCION = 'SIIFDIPSNOMINARET'  for xml path('')),1,1,'' )").ToString();
                        }
                        else
                        {
                            sConceptosRetencionFuente = Motor.LeerEscalar(@"select (SELECT LISTAGG(''''||CC.CODCONCEPTO||'''',',') WITHIN GROUP (ORDER BY CC.CODCONCEPTO)  FROM COLECCIONCONCEPTO_TCL CC WHERE CC.CODCOLECCION = 'SIIFDIPSNOMINARET') AS Columnas from dual").ToString();
                        }
                        
                        // The list is spliced into both IN and NOT IN, so each deduction line
                        // falls in exactly one of the two deduction sums. A blank list would leave
                        // "IN ()" in the SQL, so in that case the query is skipped.
                        if (!String.IsNullOrWhiteSpace(sConceptosRetencionFuente))
                        {

                            // The inner query groups liquidation lines per employee and bank
                            // account, summing 'I' lines as accrued income and splitting 'D' lines
                            // by whether their concept is a withholding one. The outer query
                            // derives NETO, e.g. 3,000,000 accrued − 400,000 other − 150,000
                            // withholding = 2,450,000. An Area of 99 disables the area filter. The
                            // cost-center parameter matches as a prefix against the assignment
                            // cost center when present, otherwise the base one. The LEFT JOINs
                            // keep employees with no payroll account. ORDER BY 4 sorts by document
                            // number.
                            cmd.CommandText = @"SELECT 
	                            TIPODOCUMENTO,
	                            TIPONOMINA,
	                            CUENTATIPO,
	                            NUMDOCUMENTO,
	                            PRIMERNOMBRE,
	                            SEGUNDONOMBRE,
	                            PRIMERAPELLIDO,
	                            SEGUNDOAPELLIDO,
	                            NITBANCO,
	                            NUMEROCUENTA,
	                            VALORTOTALDEVENGADO,
	                            VALORRETEFUENTE,
	                            VALOROTRASDEDUCCIONES,
	                            (VALORTOTALDEVENGADO - VALOROTRASDEDUCCIONES - VALORRETEFUENTE) NETO
                            FROM 
                            (
                            SELECT " + Motor.Sql.Owner() + "AliasNumero_FRTH('SIIFTIPODOC2', C.CODTIPODOCUMENTO) TIPODOCUMENTO, " + Motor.Sql.Owner() + "AliasNumero_FRTH('SIIFTIPONOMINA', V.CODVINCULACIONCATEGORIA) TIPONOMINA, " + Motor.Sql.Owner() + "AliasNumero_FRTH('SIIFTIPOCUEN2', D.CODCUENTATIPO) CUENTATIPO," + @"
	                            C.NUMDOCUMENTO,
	                            C.NOMBRE1 PRIMERNOMBRE,
	                            C.NOMBRE2 SEGUNDONOMBRE,
	                            C.APELLIDO1 PRIMERAPELLIDO,
	                            C.APELLIDO2 SEGUNDOAPELLIDO,
	                            E.BANCONIT NITBANCO,
	                            D.NUMCUENTA NUMEROCUENTA,
	                            SUM(CASE WHEN L.TIPOCONCEPTO = 'I' THEN L.VALOR ELSE 0 END) VALORTOTALDEVENGADO,
	                            SUM(CASE WHEN L.TIPOCONCEPTO = 'D' AND L.CODCONCEPTO IN (" + sConceptosRetencionFuente + @") THEN L.VALOR ELSE 0 END) VALORRETEFUENTE,
	                            SUM(CASE WHEN L.TIPOCONCEPTO = 'D' AND L.CODCONCEPTO NOT IN (" + sConceptosRetencionFuente + @") THEN L.VALOR ELSE 0 END) VALOROTRASDEDUCCIONES
                            FROM
	                            VINCULACION_TPP V
	                            INNER JOIN VINCULACIONDET_TPP VD ON VD.NUMVINCULACION = V.NUMVINCULACION
	                            INNER JOIN LIQUIDACION_TCL L ON L.NUMVINCULACION = VD.NUMVINCULACION AND L.VINCULACIONDET = VD.VINCULACIONDET
	                            INNER JOIN EMPLEADO_TPP C ON V.CODEMPLEADO = C.CODEMPLEADO
	                            LEFT JOIN INFORMACIONBANCARIA_TPP D ON V.CODEMPLEADO = D.CODEMPLEADO AND D.CUENTANOMINA = 1
	                            LEFT JOIN BANCO_TH E ON D.CODBANCO = E.CODBANCO
	                            INNER JOIN ESQUEMAGRUPODET_TCL EG ON EG.CODESQUEMA = VD.CODESQUEMA
                            WHERE 1 = 1
	                            AND L.CODNOMINA = " + Motor.CrearParam(cmd, "CodNomina") + @"
	                            AND EG.CODESQUEMAGRUPO = " + Motor.CrearParam(cmd, "Esquema") + @"
	                            AND (VD.CODAREA = " + Motor.CrearParam(cmd, "Area") + " or " + Motor.NombreParam("Area") + @" = 99)
	                            AND V.CODVINCULACIONESTADO = 1
	                            AND L.TIPOCONCEPTO IN ('I','D')
		                        AND EXISTS (SELECT 'X' FROM GRUPOPROCEDENCIADET_TCL GP
					                WHERE
					                GP.CODPROCEDENCIA = L.CODPROCEDENCIA
					                AND GP.CODGRUPOPROCEDENCIA = " + Motor.CrearParam(cmd, "Procedencia") + @")
                                and (CASE WHEN VD.CodCentroCostoEncargo IS NULL THEN VD.CODCENTROCOSTO ELSE  VD.CodCentroCostoEncargo END) like " + Motor.CrearParam(cmd, "CODCENTROCOSTO") + Motor.Sql.Concat() + "'%'" + @"
                            GROUP BY " + Motor.Sql.Owner() + "AliasNumero_FRTH('SIIFTIPODOC2', C.CODTIPODOCUMENTO), " + Motor.Sql.Owner() + "AliasNumero_FRTH('SIIFTIPONOMINA', V.CODVINCULACIONCATEGORIA), " + Motor.Sql.Owner() + "AliasNumero_FRTH('SIIFTIPOCUEN2', D.CODCUENTATIPO)," + @"
	                            C.NUMDOCUMENTO,
	                            C.NOMBRE1,
	                            C.NOMBRE2,
	                            C.APELLIDO1,
	                            C.APELLIDO2,
	                            E.BANCONIT,
	                            D.NUMCUENTA
                            ) A
                            ORDER BY 4 ASC";

                            // Parameters are positional: Param elements 0 to 4 of the request XML
                            // must come in the order payroll, schema group, area, origin group,
                            // cost center.
                            Motor.ValorParam(cmd, "CodNomina", ResultadoParametro(0));
                            Motor.ValorParam(cmd, "Esquema", ResultadoParametro(1));
                            Motor.ValorParam(cmd, "Area", ResultadoParametro(2));
                            Motor.ValorParam(cmd, "Procedencia", ResultadoParametro(3));
                            Motor.ValorParam(cmd, "CODCENTROCOSTO", ResultadoParametro(4));

                            using (IDataReader dr = cmd.ExecuteReader())
                            {
                                // Only the XLSX output gets this column-title row, which becomes
                                // the first spreadsheet row; ToUpper lets "xlsx" match as well.
                                if (sFormato.ToUpper() == "XLSX")
                                {
                                   
                                    Linea.Append("CONSECUTIVO" + sSeparadorArchivo);
                                    Linea.Append("TIPO DOC IDENT" + sSeparadorArchivo);
                                    Linea.Append("No DOC TERCERO" + sSeparadorArchivo);
                                    Linea.Append("Vr TOTAL DEVENGADO" + sSeparadorArchivo);
                                    Linea.Append("Vr RTEFTE" + sSeparadorArchivo);
                                    Linea.Append("Vr OTRAS DEDUC" + sSeparadorArchivo);
                                    Linea.Append("Vr PAGAR" + sSeparadorArchivo);
                                    prcHerramientas.EscribirLinea(Linea, true, false, 0);
                                }

                                while (dr.Read())
                                {
                                    //Se limpia la variable antes de llenarla
                                    Linea.Clear();

                                    //Se lleva un sonsecutivo del detalle
                                    dFila++;

                                    // One status write per row, so the request shows which line is
                                    // being produced.
                                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + dFila.ToString());
                                    Linea.Append(dFila.ToString() + sSeparadorArchivo);
                                    Linea.Append(dr.GetValue(dr.GetOrdinal("TIPODOCUMENTO")).ToString() + sSeparadorArchivo);
                                    Linea.Append(dr.GetValue(dr.GetOrdinal("NUMDOCUMENTO")).ToString() + sSeparadorArchivo);
                                    // Amounts are truncated toward zero, not rounded: 1234.99
                                    // becomes 1234 and −12.7 becomes −12; the round trip through
                                    // ToString and decimal.Parse runs in the same culture.
                                    Linea.Append(Math.Truncate(decimal.Parse(dr.GetValue(dr.GetOrdinal("VALORTOTALDEVENGADO")).ToString())).ToString()+ sSeparadorArchivo);
                                    Linea.Append(Math.Truncate(decimal.Parse(dr.GetValue(dr.GetOrdinal("VALORRETEFUENTE")).ToString())).ToString()+ sSeparadorArchivo);
                                    Linea.Append(Math.Truncate(decimal.Parse(dr.GetValue(dr.GetOrdinal("VALOROTRASDEDUCCIONES")).ToString())).ToString()+ sSeparadorArchivo);
                                    Linea.Append(Math.Truncate(decimal.Parse(dr.GetValue(dr.GetOrdinal("NETO")).ToString())));

                                    // The helper returns the builder that replaces Linea, and it
                                    // only runs when the request asked for it.
                                    if (bCterEspeciales)
                                        Linea = prcHerramientas.ReemplazarCaracteresEspeciales(Linea);

                                    // Receives the reader while it sits on the current row, so it
                                    // must stay inside the loop before the next Read.
                                    prcHerramientas.GenerarNodoGuia(dr);

                                    prcHerramientas.EscribirLinea(Linea, true, false, 0);
                                }
                            }
                        }
                        else
                        {
                            //Se limpia la variable antes de llenarla
                            Linea.Clear();

                            //Se lleva un sonsecutivo del detalle
                            dFila++;

                            // With no withholding concepts configured, both formats get only this
                            // title line, with no CONSECUTIVO column and no trailing separator;
                            // dFila still advances to 1 for the status message.
                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + dFila.ToString());
                            Linea.Append("TIPO DOC IDENT" + sSeparadorArchivo);
                            Linea.Append("No DOC TERCERO" + sSeparadorArchivo);
                            Linea.Append("Vr TOTAL DEVENGADO" + sSeparadorArchivo);
                            Linea.Append("Vr RTEFTE" + sSeparadorArchivo);
                            Linea.Append("Vr OTRAS DEDUC" + sSeparadorArchivo);
                            Linea.Append("Vr PAGAR");

                            if (bCterEspeciales)
                                Linea = prcHerramientas.ReemplazarCaracteresEspeciales(Linea);

                            prcHerramientas.EscribirLinea(Linea, true, false, 0);
                        }
                    }

                    // Generation is finished before conversion or insertion, which both work on
                    // the completed output.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                    prcHerramientas.TerminarGeneracionArchivo();

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");

                    if (sFormato.ToUpper() == "XLSX")
                    {
                        // The same "|" used to write the lines tells the converter how to split
                        // them into cells.
                        char separador = char.Parse(sSeparadorArchivo);
                        // Receives the separator and returns the path of the workbook; that
                        // workbook is reopened to autofit every used column and saved over the
                        // same path before being stored with the request.
                        String sValorNombreArchivo = prcHerramientas.TextToExcel(separador, "ArchivoSIIFDIPsNomina", "Datos");
                        SpreadsheetLight.SLDocument sl = new SpreadsheetLight.SLDocument(sValorNombreArchivo);
                        int numCol = sl.GetWorksheetStatistics().NumberOfColumns;
                        sl.AutoFitColumn(1, numCol);

                        sl.SaveAs(sValorNombreArchivo);
                        prcHerramientas.InsertarArchivo(bArchivoBase, CodPeticion, sValorNombreArchivo);
                    }
                    else
                    {
                        //inserta el archivo plano en archivos y peticionreporte
                        prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT", null);
                    }

                    // Terminado is reached only when every earlier step succeeded; any exception
                    // jumps to the catch and leaves an error status instead.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
            }
            catch (Exception Ex)
            {
                UtilHG.EventoCatch(Ex);
                // Exception.ToString includes the stack trace, so the stored status carries the
                // full error detail.
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, Ex.ToString());
            }
            finally
            {
                // Closes the connection if it is still open on any exit path, including after an
                // exception.
                if (cnBD != null && cnBD.State == ConnectionState.Open) cnBD.Close();
            }
        }

        /// <summary>
        /// The flags are copied into bCterEspeciales and bArchivoBase, which Ejecutar reads; the
        /// XML is both deserialized here and kept raw for ResultadoParametro.
        /// </summary>
        public void Inicializar(String ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            CterEspeciales = CterEspeciales;
            ArchivoBase = ArchivoBase;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;

            oPeticionReporte = (PeticionReporte)Xml.Deserializar(typeof(PeticionReporte), ParamXML);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }
        #region Funciones privadas.
        /// <summary>
        /// Parses sParamXML again and takes the iIndex-th Param under the first PeticionReporte's
        /// Params. An index past the last Param gives a null node and a NullReferenceException. Cod
        /// must parse as a decimal or the call throws. TipoDato "F" is parsed exactly as yyyy/MM/dd
        /// into a DateTime; any other type returns the Valor text unchanged, so area 99 arrives as
        /// the string "99".
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            decimal dCod;
            object valorParametro;
            string sTipoDato;

            XmlDocument objModeloDocument = new XmlDocument();
            objModeloDocument.LoadXml(sParamXML);
            XmlNode objNodeRoot = objModeloDocument.GetElementsByTagName("PeticionReporte")[0];
            var Param = objNodeRoot.SelectSingleNode("Params").SelectNodes("Param")[iIndex];

            // Inicializar Codigo en el Indice del Codigo
            dCod = decimal.Parse(Param.SelectSingleNode("Cod").InnerText.ToString());

            // Inicializar Tipo de Dato en el indice del TipoDato
            sTipoDato = Param.SelectSingleNode("TipoDato").InnerText.ToString();

            // Inicializar el valor del Parametro con el indice del valor
            if (sTipoDato == "F")
                valorParametro = DateTime.ParseExact(Param.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                valorParametro = Param.SelectSingleNode("Valor").InnerText.ToString();

            return valorParametro;
        }

        #endregion
    }
}
