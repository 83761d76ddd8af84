/*
 * Builds a pipe-separated file of payroll deductions for one payroll run, grouped by third party
 * and deduction code, and delivers it as a UTF-8 text file or, for XLSX requests, as a converted
 * workbook. Inicializar must run before Ejecutar: it stores and deserializes the request XML and
 * marks the request as in process. Ejecutar takes its five filter values positionally from that
 * XML through ResultadoParametro, writes one line per grouped row and records a status at each
 * stage. Configuration 6301 decides whether bank account type and number are written. Any
 * exception leaves the request in error state with the exception text.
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
    public class ArchivoSIIFDeducciones : BaseBD, IArchivosPLanos
    {
        private HerramientasReportes prcHerramientas;
        private PeticionBD bdPeticion;
        private UtilHG Funcion;
        private UtilRptBD Util;

        private PeticionReporte oPeticionReporte;

        private IDbConnection cnBD;
        private IDbCommand dcDetalle;
        /// <summary>
        /// Holds the query reader only inside Ejecutar's using block, which disposes it when the
        /// rows are done.
        /// </summary>
        private IDataReader drDetalle;

        private string sParamXML = "";
        private long CodPeticion;

        private bool bCterEspeciales;
        private bool bArchivoBase;
        private decimal dFila = 0;

        public ArchivoSIIFDeducciones(Motor MotorBD)
            : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);
            // Ejecutar assigns a new connection before opening, so the one created here is never
            // opened.
            cnBD = Motor.CrearConnection();
        }

        public void Inicializar(String ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            CterEspeciales = CterEspeciales;
            ArchivoBase = ArchivoBase;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;
            // Replaces the status helper built in the constructor with a new one on the same
            // Motor.
            bdPeticion = new PeticionBD(Motor);

            oPeticionReporte = (PeticionReporte)Xml.Deserializar(typeof(PeticionReporte), ParamXML);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");

        }
        public void Ejecutar(object o)
        {
            this.Ejecutar();
        }
        public void Ejecutar()
        {
            string sNombreArchivo = "SIIF Deducciones Archivo";
            string sLink = "SIIF Deducciones Archivo";

            string sSeparadorArchivo = "|";

            System.Text.StringBuilder Linea = new StringBuilder();

            try
            {
                string sFormato = oPeticionReporte.Formato;
                cnBD = Motor.CrearConnection();
                using (cnBD)
                {
                    cnBD.Open();

                    // This overload fixes the output text encoding to UTF-8.
                    prcHerramientas.inicializarGeneracionArchivo(sNombreArchivo, sLink, bArchivoBase, System.Text.Encoding.UTF8);

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso");

                    using (IDbCommand cmd = Motor.CrearCommand(cnBD))
                    {
                        // Sums deduction ('D') liquidation lines per deduction code, document
                        // type, NIT, account type and account number. For example, two employees
                        // owing 50,000 and 70,000 on the same concept to the same third party give
                        // one row of 120,000. Third parties with PUBLICA = 'S' take their code
                        // from the SIIFDEDUCPUB alias, others from SIIFDEDUCPRIV. An Area of 99
                        // disables the area filter, and the cost center matches as a prefix. ORDER
                        // BY 1,3 sorts by deduction code, then NIT.
                        cmd.CommandText = @"SELECT
                                                        (CASE WHEN T.PUBLICA = 'S' THEN " + Motor.Sql.Owner() + "ALIASNUMERO_FRTH('SIIFDEDUCPUB',L.CODCONCEPTO) ELSE " + Motor.Sql.Owner() + "ALIASNUMERO_FRTH('SIIFDEDUCPRIV',L.CODCONCEPTO) END) CODIGODEDUC," + Motor.Sql.Owner() + @"AliasNumero_FRTH('SIIFTIPODOC2', T.TIPODOCUMENTO) TIPODOCUMENTO,		
                                                        T.NIT NIT," + Motor.Sql.Owner() + @"AliasNumero_FRTH('SIIFTIPOCUEN', T.CUENTATIPO) CUENTATIPO,
                                                        T.NUMCUENTA	NUMCUENTA,	                                                    
	                                                    SUM(L.VALOR) VALOR
                                                    FROM
                                                        LIQUIDACION_TCL L
                                                        INNER JOIN VINCULACIONDET_TPP VD ON VD.NUMVINCULACION = L.NUMVINCULACION AND
															                                                        VD.CODEMPLEADO = L.CODEMPLEADO		 AND
															                                                        VD.VINCULACIONDET = L.VINCULACIONDET
                                                        INNER JOIN TERCEROS_TCL T ON T.CODTERCERO = L.CODTERCERO
                                                        INNER JOIN ESQUEMAGRUPODET_TCL EG ON EG.CODESQUEMA = VD.CODESQUEMA
                                                    WHERE
                                                        L.CODNOMINA = " + Motor.CrearParam(cmd, "CodNomina") + @"
                                                        AND L.TIPOCONCEPTO = 'D'
                                                        AND EG.CODESQUEMAGRUPO  = " + Motor.CrearParam(cmd, "Esquema") + @"
                                                        AND(VD.CODAREA = " + Motor.CrearParam(cmd, "Area") + " or " + Motor.NombreParam("Area") + @" = 99)
                                                        AND EXISTS (
                                                        SELECT 'X' FROM GRUPOPROCEDENCIADET_TCL GP
                                                        WHERE
                                                        GP.CODPROCEDENCIA = L.CODPROCEDENCIA
                                                        AND GP.CODGRUPOPROCEDENCIA = " + Motor.CrearParam(cmd, "Procedencia") + @"
                                                        )
                                                        and (CASE WHEN VD.CodCentroCostoEncargo IS NULL THEN VD.CODCENTROCOSTO ELSE  VD.CodCentroCostoEncargo END) like " + Motor.CrearParam(cmd, "CODCENTROCOSTO") + Motor.Sql.Concat() + "'%'" + @"

                                                    GROUP BY
                                                       (CASE WHEN T.PUBLICA = 'S' THEN " + Motor.Sql.Owner() + "ALIASNUMERO_FRTH('SIIFDEDUCPUB',L.CODCONCEPTO) ELSE " + Motor.Sql.Owner() + "ALIASNUMERO_FRTH('SIIFDEDUCPRIV',L.CODCONCEPTO) END)," + Motor.Sql.Owner() + @"AliasNumero_FRTH('SIIFTIPODOC2', T.TIPODOCUMENTO),
                                                        T.NIT," + Motor.Sql.Owner() + @"AliasNumero_FRTH('SIIFTIPOCUEN', T.CUENTATIPO),
                                                        T.NUMCUENTA
                                                    ORDER BY 1,3";

                        // Positional like the other extract: Param 0 payroll, 1 schema group, 2
                        // area, 3 origin group, 4 cost center.
                        Motor.ValorParam(cmd, "CodNomina", ResultadoParametro(0));
                        Motor.ValorParam(cmd, "Esquema", ResultadoParametro(1));
                        Motor.ValorParam(cmd, "Area", ResultadoParametro(2));
                        Motor.ValorParam(cmd, "Procedencia", ResultadoParametro(3));
                        Motor.ValorParam(cmd, "CODCENTROCOSTO", ResultadoParametro(4));

                        using (drDetalle = cmd.ExecuteReader())
                        {

                            // Nine column titles, written only for XLSX so they become the sheet's
                            // first row.
                            if (sFormato.ToUpper() == "XLSX")
                            {
                                Linea.Append("CONSECUTIVO" + sSeparadorArchivo);
                                Linea.Append("CTA PAGO NO PPTAL" + sSeparadorArchivo);
                                Linea.Append("TIPO DOC IDENT" + sSeparadorArchivo);
                                Linea.Append("No DOC TERCERO" + sSeparadorArchivo);
                                Linea.Append("TIPO CTA BCARIA" + sSeparadorArchivo);
                                Linea.Append("No CTA BCARIA" + sSeparadorArchivo);
                                Linea.Append("BASE GRAVABLE" + sSeparadorArchivo);
                                Linea.Append("TARIFA" + sSeparadorArchivo);
                                Linea.Append("Vr DEDUCCION" + sSeparadorArchivo);
                                prcHerramientas.EscribirLinea(Linea, true, false, 0);
                            }

                            while (drDetalle.Read())
                            {
                                //Se limpia la variable antes de llenarla
                                Linea.Clear();

                                //Se lleva un sonsecutivo del detalle
                                dFila++;

                                // One status write per row, so the request shows which line is
                                // being produced.
                                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + dFila.ToString());
                                Linea.Append(dFila.ToString() + sSeparadorArchivo);
                                Linea.Append(drDetalle.GetValue(drDetalle.GetOrdinal("CODIGODEDUC")).ToString() + sSeparadorArchivo);
                                Linea.Append(drDetalle.GetValue(drDetalle.GetOrdinal("TIPODOCUMENTO")).ToString() + sSeparadorArchivo);
                                Linea.Append(drDetalle.GetValue(drDetalle.GetOrdinal("NIT")).ToString() + sSeparadorArchivo);
                                // Only when configuration 6301 reads "S" are the account type and
                                // number written. Otherwise a bare separator keeps each column in
                                // place, so the amount still lands in the ninth column.
                                Linea.Append(((Motor.LeerConfiguracion(6301, "N").Equals("S")) ? drDetalle.GetValue(drDetalle.GetOrdinal("CUENTATIPO")).ToString() + sSeparadorArchivo : sSeparadorArchivo));
                                Linea.Append(((Motor.LeerConfiguracion(6301, "N").Equals("S")) ? drDetalle.GetValue(drDetalle.GetOrdinal("NUMCUENTA")).ToString() + sSeparadorArchivo : sSeparadorArchivo));
                                // These two bare separators leave BASE GRAVABLE and TARIFA empty.
                                Linea.Append( sSeparadorArchivo);
                                Linea.Append( sSeparadorArchivo);
                                // Truncated toward zero, so 120,000.75 is written as 120000.
                                Linea.Append(Math.Truncate(decimal.Parse(drDetalle.GetValue(drDetalle.GetOrdinal("VALOR")).ToString())));

                                if (bCterEspeciales)
                                    Linea = prcHerramientas.ReemplazarCaracteresEspeciales(Linea);

                                // Receives the reader on its current row, so it must run before
                                // the next Read.
                                prcHerramientas.GenerarNodoGuia(drDetalle);

                                prcHerramientas.EscribirLinea(Linea, true, false, 0);
                            }
                        }
                    }
                   
                    // Generation is finished before conversion or insertion, which both work on
                    // the completed output.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                    prcHerramientas.TerminarGeneracionArchivo();

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");

                    if (sFormato.ToUpper() == "XLSX")
                    {
                        char separador = char.Parse(sSeparadorArchivo);
                        // Receives the same single-character separator used to write the lines.
                        String sValorNombreArchivo = prcHerramientas.TextToExcel(separador, "ArchivoSIIFDeducciones", "Datos");
                        SpreadsheetLight.SLDocument sl = new SpreadsheetLight.SLDocument(sValorNombreArchivo);
                        int numCol = sl.GetWorksheetStatistics().NumberOfColumns;
                        sl.AutoFitColumn(1, numCol);
                        
                        //ESTILO PARA LAS COLUMNAS QUE PUEDEN SALIR COMO NUMEROS
                        SpreadsheetLight.SLStyle style = sl.CreateStyle();
                        // "@" is Excel's text number format, applied to column 2 (CTA PAGO NO
                        // PPTAL) and column 6 (No CTA BCARIA) before the workbook is saved over
                        // the same path.
                        style.FormatCode = "@";
                        sl.SetColumnStyle(2, style);
                        sl.SetColumnStyle(6, style);

                        sl.SaveAs(sValorNombreArchivo);
                        prcHerramientas.InsertarArchivo(bArchivoBase, CodPeticion, sValorNombreArchivo);
                    }
                    else
                    {
                        //inserta el archivo plano en archivos y peticionreporte
                        prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT", null);
                    }

                    // Reached only when no step threw; otherwise the catch records the error
                    // status instead.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
            }
            catch (Exception Ex)
            {
                UtilHG.EventoCatch(Ex);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, Ex.ToString());
            }
            finally
            {
                // Closes the connection if it is still open on any exit path.
                if (cnBD != null && cnBD.State == ConnectionState.Open) cnBD.Close();
            }
        }

        /// <summary>
        /// Parses sParamXML on each call and returns the iIndex-th Param's Valor. TipoDato "F"
        /// gives a DateTime parsed exactly as yyyy/MM/dd; any other type returns the raw text. Cod
        /// must parse as a decimal, and an index with no matching Param ends in a
        /// NullReferenceException.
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
    }
}
