/*
 * Builds a semicolon-separated payment file that lists, for one payroll run, each employee's net
 * amount, and stores it as a CSV against a report request. Inicializar must run first, because it
 * stores the parameter XML, the request code and the flags that Ejecutar and ResultadoParametro
 * read. Ejecutar picks a SQL Server or Oracle query and binds four values taken by position from
 * the XML. It writes a header and one line per employee, each starting with a fifth XML value,
 * then closes the file, inserts it and marks the request finished. Progress and failures are
 * reported as request state changes.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using System.Data;
using System.Text;
using System;
using System.Linq;
using System.Xml;
using System.Globalization;


namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Generates the payment file for one request; the Motor passed to the constructor supplies
    /// connections, commands and the database provider.
    /// </summary>
    public class ArchivoPagosFincomercio : BaseBD, IArchivosPLanos
    {
        /// <summary>
        /// Owns the output file: opens it, writes lines, optionally replaces special characters,
        /// closes it and stores it for the request.
        /// </summary>
        HerramientasReportes prcHerramientas;
        /// <summary>
        /// Held in a field so the finally block in Ejecutar can close it if it is still open.
        /// </summary>
        IDbConnection cnBD;
        /// <summary>
        /// Reports request progress and final state; Inicializar replaces the instance built by the
        /// constructor.
        /// </summary>
        PeticionBD bdPeticion;
        /// <summary>
        /// Request code set by Inicializar and used on every state change and on file insertion.
        /// </summary>
        long CodPeticion;
        /// <summary>
        /// When true, every written line, the header included, passes through
        /// ReemplazarCaracteresEspeciales first.
        /// </summary>
        bool bCterEspeciales = false;
        /// <summary>
        /// Passed to both file initialization and file insertion, so both steps see the same flag.
        /// </summary>
        bool bArchivoBase = false;
        UtilHG Funcion;
        /// <summary>
        /// Raw parameter XML; ResultadoParametro parses it again on every call, so Inicializar must
        /// set it before Ejecutar.
        /// </summary>
        string sParamXML = "";

        public ArchivoPagosFincomercio(Motor MotorBD)
            : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(this.Motor);
            bdPeticion = new PeticionBD(this.Motor);
            Funcion = new UtilHG();
        }
        /// <summary>
        /// Ignores its argument and runs the same generation as the parameterless overload.
        /// </summary>
        public void Ejecutar(object o)
        {
            this.Ejecutar();
        }
        public void Ejecutar()
        {
            string sPuntoComa = ";";
            // Row counter used only to decide when to report progress.
            decimal dcRegistrosProcesados = 0;
            string sFormatoFecha = "dd/MM/yyyy";           

            try
            {
                using (cnBD = Motor.CrearConnection())
                {
                    // The file is opened in UTF-8 before the query runs, so the header is always
                    // its first line.
                    prcHerramientas.inicializarGeneracionArchivo("ArchivoPagosFincomercio", "ArchivoPagosFincomercio", bArchivoBase, Encoding.UTF8);
                    cnBD.Open();
                
                    using (IDbCommand oComando = Motor.CrearCommand(cnBD))
                    {
                        if (Motor.Certificado.ProveedorBD == EnumProveedorBD.SqlClient)
                            oComando.CommandText = @"SELECT
                                                          L.CODEMPLEADO AS CODEMPLEADO,
                                                          cast(sum(
                                                          CASE L.TIPOCONCEPTO
                                                          WHEN 'I' THEN l.VALOR
                                                          ELSE 0
                                                          END) -
                                                          sum(
                                                          CASE l.TIPOCONCEPTO
                                                          WHEN 'D' THEN l.VALOR
                                                          ELSE 0
                                                          END) as INT) AS NETO
                                                          FROM 
                                                          LIQUIDACION_TCL L
                                                          INNER JOIN VINCULACIONDET_TPP VD ON VD.NUMVINCULACION = L.NUMVINCULACION and vd.codesquema = l.codesquema AND VD.VINCULACIONDET = L.VINCULACIONDET
                                                          INNER JOIN CENTROCOSTO_TPP CC ON CC.CODCENTROCOSTO = (CASE WHEN VD.GRADOENCARGO IS NULL THEN VD.CODCENTROCOSTO ELSE VD.CODCENTROCOSTOENCARGO  END)
                                                          INNER JOIN grupoprocedenciadet_tcl GPD ON gpd.codgrupoprocedencia =" + Motor.CrearParam(oComando, "Procedencias") + @"
                                                          INNER JOIN GRUPOPROCEDENCIA_TCL GP ON gp.codgrupoprocedencia = GPD.codgrupoprocedencia and L.CODPROCEDENCIA = GPD.CODPROCEDENCIA
                                                          inner join esquemagrupodet_tcl ED ON ed.codesquemagrupo =" + Motor.CrearParam(oComando, "Esquemas") + @"
                                                          inner join esquema_TCL es on ES.CODESQUEMA = ED.CODESQUEMA AND es.codesquema = vd.codesquema 
                                                          where 
                                                          l.codnomina = " + Motor.CrearParam(oComando, "Liquidacion") + @"
                                                          and (CASE WHEN VD.GRADOENCARGO IS NULL THEN VD.CODCENTROCOSTO ELSE VD.CODCENTROCOSTOENCARGO  END) LIKE " + Motor.CrearParam(oComando, "CentroCosto") + " + '%'" + @"
                                                          GROUP BY
                                                          L.CODEMPLEADO";
                        else if (Motor.Certificado.ProveedorBD == EnumProveedorBD.OracleClient)
                            oComando.CommandText = @"SELECT
                                                          L.CODEMPLEADO AS CODEMPLEADO,
                                                          cast(sum(
                                                          CASE L.TIPOCONCEPTO
                                                          WHEN 'I' THEN l.VALOR
                                                          ELSE 0
                                                          END) -
                                                          sum(
                                                          CASE l.TIPOCONCEPTO
                                                          WHEN 'D' THEN l.VALOR
                                                          ELSE 0
                                                          END) as INT) AS NETO
                                                          FROM 
                                                          LIQUIDACION_TCL L
                                                          INNER JOIN VINCULACIONDET_TPP VD ON VD.NUMVINCULACION = L.NUMVINCULACION and vd.codesquema = l.codesquema AND VD.VINCULACIONDET = L.VINCULACIONDET
                                                          INNER JOIN CENTROCOSTO_TPP CC ON CC.CODCENTROCOSTO = (CASE WHEN VD.GRADOENCARGO IS NULL THEN VD.CODCENTROCOSTO ELSE VD.CODCENTROCOSTOENCARGO  END)
                                                          INNER JOIN grupoprocedenciadet_tcl GPD ON gpd.codgrupoprocedencia =" + Motor.CrearParam(oComando, "Procedencias") + @"
                                                          INNER JOIN GRUPOPROCEDENCIA_TCL GP ON gp.codgrupoprocedencia = GPD.codgrupoprocedencia and L.CODPROCEDENCIA = GPD.CODPROCEDENCIA
                                                          inner join esquemagrupodet_tcl ED ON ed.codesquemagrupo =" + Motor.CrearParam(oComando, "Esquemas") + @"
                                                          inner join esquema_TCL es on ES.CODESQUEMA = ED.CODESQUEMA AND es.codesquema = vd.codesquema 
                                                          where 
                                                          l.codnomina = " + Motor.CrearParam(oComando, "Liquidacion") + @"
                                                          and (CASE WHEN VD.GRADOENCARGO IS NULL THEN VD.CODCENTROCOSTO ELSE VD.CODCENTROCOSTOENCARGO END) LIKE " + Motor.CrearParam(oComando, "CentroCosto") + @" || '%'" +@"
                                                          GROUP BY
                                                          L.CODEMPLEADO";

                        // XML parameters 0 to 3 are bound by position to Liquidacion, Esquemas,
                        // Procedencias and CentroCosto. Reordering the Param nodes in the request
                        // therefore changes which filter gets which value.
                        Motor.ValorParam(oComando, "Liquidacion", this.ResultadoParametro(0));
                        Motor.ValorParam(oComando, "Esquemas", this.ResultadoParametro(1));
                        Motor.ValorParam(oComando, "Procedencias", this.ResultadoParametro(2));
                        Motor.ValorParam(oComando, "CentroCosto", this.ResultadoParametro(3));


                        // Timeout of 1000 seconds, because the grouped query can run long over a
                        // full payroll.
                        oComando.CommandTimeout = 1000;
                        using (IDataReader dr = oComando.ExecuteReader())
                        {
                            // Each header field ends with a semicolon, the last one too, matching
                            // the trailing separator on data rows.
                            StringBuilder SB = new StringBuilder();
                            SB.Append("Convenio" + sPuntoComa);
                            SB.Append("Numero de Identificacion" + sPuntoComa);
                            SB.Append("Neto a Pagar" + sPuntoComa);
                        
                            if (bCterEspeciales)
                                SB = prcHerramientas.ReemplazarCaracteresEspeciales(SB);
                            prcHerramientas.EscribirLinea(SB, true, false, 0);
                            // The separator is set to a comma, but nothing written below is
                            // formatted through this provider; values are written with their
                            // default ToString.
                            NumberFormatInfo formatProvider = new NumberFormatInfo();
                            formatProvider.NumberDecimalSeparator = ",";
                            while (dr.Read())
                            {
                                dcRegistrosProcesados++;
                                // Reports on the first row and then on every 500th, so rows 1, 500
                                // and 1000 trigger an update and row 501 does not.
                                if (dcRegistrosProcesados == 1 || dcRegistrosProcesados % 500 == 0)
                                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + dcRegistrosProcesados.ToString());
                                SB.Clear();
                                // Column one is XML parameter 4, written unchanged on every row.
                                SB.Append(this.ResultadoParametro(4)?.ToString() + sPuntoComa);
                                // Employee code, then the integer net from the query.
                                SB.Append(dr.GetValue(0)?.ToString() + sPuntoComa);
                                SB.Append(dr.GetValue(1)?.ToString() + sPuntoComa);
                                if (bCterEspeciales)
                                    SB = prcHerramientas.ReemplazarCaracteresEspeciales(SB);
                                prcHerramientas.EscribirLinea(SB, true, false, 0);
                            }
                        }
                    }

                    // Runs only after the reader and command are disposed. The file is closed,
                    // then inserted as CSV, and only then is the request set to Terminado.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                    prcHerramientas.TerminarGeneracionArchivo();

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");
                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "CSV");

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
            }
            catch (Exception ex)
            {
                // Any failure, in the query, the XML or the file steps, is logged and the request
                // is set to Error with the full exception text, so no file is inserted.
                UtilHG.EventoCatch(ex);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                // Closes the connection if an exception left it open.
                if (cnBD != null && cnBD.State == ConnectionState.Open) cnBD.Close();
            }
        }
        /// <summary>
        /// Stores the request settings Ejecutar needs and sets the request state to "Iniciando...".
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            CterEspeciales = CterEspeciales;
            ArchivoBase = ArchivoBase;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;
            bdPeticion = new PeticionBD(this.Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }
        /// <summary>
        /// Parses the parameter XML again on each call and returns the iIndex-th Param (zero-based)
        /// under PeticionReporte/Params. The result is a DateTime when TipoDato is "F", otherwise
        /// the Valor text.
        /// </summary>
        private object ResultadoParametro(System.Int32 iIndex)
        {
            decimal dcCodigoParametro;
            object oParametro;
            string sTipoDato;

            XmlDocument Documento = new XmlDocument();
            Documento.LoadXml(sParamXML);
            XmlNode raiz = Documento.GetElementsByTagName("PeticionReporte")[0];
            XmlNode rootParams = raiz.SelectSingleNode("Params");
            // An index past the last Param yields a null node, so the next line throws.
            XmlNode xNodo = rootParams.SelectNodes("Param")[iIndex];

            // Cod must parse as a decimal or the call throws, even though only Valor is returned.
            dcCodigoParametro = Decimal.Parse(xNodo.SelectSingleNode("Cod").InnerText);

            sTipoDato = xNodo.SelectSingleNode("TipoDato").InnerText.ToString();

            // Date values must match yyyy/MM/dd exactly, or ParseExact throws.
            if (sTipoDato == "F") //Si es fecha
                oParametro = DateTime.ParseExact(xNodo.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                oParametro = xNodo.SelectSingleNode("Valor").InnerText.ToString();
            return oParametro;
        }
    }
}
