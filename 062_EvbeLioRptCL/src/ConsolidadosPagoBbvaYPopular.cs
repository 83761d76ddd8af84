/*
 * Builds a fixed-width text file for one payroll run. It writes one summary line with the latest
 * settlement date, the count of distinct receipts and the net total, then one line per liquidation
 * concept used in that run. Ejecutar opens a connection and runs the summary query and then the
 * concept query on it. It pads each column with EscribirLinea and passes each line to
 * HerramientasReportes, which owns the output from inicializarGeneracionArchivo through
 * TerminarGeneracionArchivo and InsertarArchivoPlano. Inicializar must run first, because it
 * stores the parameter XML, the request code and the flags Ejecutar reads. The request state moves
 * from Proceso to Terminado or to Error.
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
    public class ConsolidadosPagoBbvaYPopular : BaseBD, IArchivosPLanos
    {
        /// <summary>
        /// Output helper shared by both sections; lines reach the file in the order they are passed
        /// to it.
        /// </summary>
        HerramientasReportes prcHerramientas;
        /// <summary>
        /// Assigned by the using in Ejecutar and kept as a field so the finally block can close it
        /// if it is still open.
        /// </summary>
        IDbConnection cnBD;
        PeticionBD bdPeticion;
        /// <summary>
        /// Request code set by Inicializar; every state change in Ejecutar reports against it.
        /// </summary>
        long CodPeticion;
        bool bCterEspeciales;
        /// <summary>
        /// Passed both to inicializarGeneracionArchivo and to InsertarArchivoPlano.
        /// </summary>
        bool bArchivoBase;
        /// <summary>
        /// Parameter XML from Inicializar; ResultadoParametro parses it again on each call.
        /// </summary>
        string sParamXML = "";
        public ConsolidadosPagoBbvaYPopular(Motor MotorBD)
            : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
        }

        #region IArchivosPLanos Members

        /// <summary>
        /// Ignores its argument and runs the same generation as the parameterless overload.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }

        /// <summary>
        /// Returns exactly numCaracteres characters. With 'i' the text is left-aligned and with 'd'
        /// it is right-aligned, and spaces fill the rest. Longer text is cut to its first
        /// numCaracteres characters in both modes, because longitud caps the copy count. For
        /// example, ("123", 6, 'd') gives "   123", ("123", 6, 'i') gives "123   " and ("abcdefgh",
        /// 4, 'd') gives "abcd".
        /// </summary>
        private string EscribirLinea(string texto, int numCaracteres, char alineacion)
        {
            char[] NuevaLinea = new char[numCaracteres];
            char[] Elementos = texto.ToCharArray();
            int longitud = Math.Min(Elementos.Length, numCaracteres);

            // Inicializar el arreglo con espacios en blanco
            for (int indice = 0; indice < NuevaLinea.Length; indice++)
            {
                NuevaLinea[indice] = ' ';
            }

            if (alineacion == 'd') // Alineación a la derecha
            {
                for (int indice = 0; indice < longitud; indice++)
                {
                    // Copies from the end of the used part of the text into the end of the buffer,
                    // so slot numCaracteres-1 receives character longitud-1.
                    NuevaLinea[NuevaLinea.Length - 1 - indice] = Elementos[longitud - 1 - indice];
                }
            }
            else if (alineacion == 'i') // Alineación a la izquierda
            {
                for (int indice = 0; indice < longitud; indice++)
                {
                    NuevaLinea[indice] = Elementos[indice];
                }
            }
            else
            {
                // Any other alignment character throws, and Ejecutar's catch turns that into an
                // Error state for the request.
                throw new ArgumentException("Alineación no válida. Use 'i' o 'd'.");
            }

            return new string(NuevaLinea);
        }

        /// <summary>
        /// Ejecuta la generacion del archivo
        /// </summary>
        public void Ejecutar()
        {
            string Formato = "ConsolidadosPagoBbvaYPopular";
            string Archivo = "ConsolidadosPagoBbvaYPopular";

            // One builder is reused for every row of both queries, and each row clears it before
            // appending.
            StringBuilder Linea = new StringBuilder();
            try
            {
                using (cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();
                    // The file must be opened before any line is written and closed with
                    // TerminarGeneracionArchivo after both queries.
                    prcHerramientas.inicializarGeneracionArchivo(Formato, Archivo, bArchivoBase);
                    using (IDbCommand cmd = Motor.CrearCommand())
                    {
                        // The CTE joins each person's base settlement in the bank range with the
                        // net pay for the same payroll. Net pay is the sum of 'I' concept values
                        // minus the sum of 'D' values, and only groups above 1 are kept.
                        // ROW_NUMBER per NUMVINCULACION, ordered by FECHAFIN descending and
                        // filtered to RN = 1, leaves one row per person: the latest. The outer
                        // SELECT aggregates without GROUP BY, so it returns a single row. FECHAFIN
                        // has six characters (RRMMDD), and CONCAT adds "00" to fill the
                        // eight-character first field.
                        cmd.CommandText = @"
                                WITH Unicos AS (
                                    SELECT 
                                        L.NUMVINCULACION,
                                        LVB.CONSECUTIVO AS COMPROBANTE,
                                        TO_CHAR(LB.FECHAFIN, 'RRMMDD') AS FECHAFIN,
                                        PN.PAGO_NETO,
                                        ROW_NUMBER() OVER (PARTITION BY L.NUMVINCULACION ORDER BY LB.FECHAFIN DESC) AS RN
                                    FROM PENSIONADO_TPP P
                                    INNER JOIN LIQUIDACIONBASE_TCL LB ON P.NUMVINCULACION = LB.NUMVINCULACION AND LB.CODBANCO BETWEEN " + Motor.CrearParam(cmd, "BancoIni") + " AND " + Motor.CrearParam(cmd, "BancoFin") + @"
                                    INNER JOIN LIQUIDACIONBASE_VCL LVB ON LB.NUMVINCULACION = LVB.NUMVINCULACION
                                    INNER JOIN LIQUIDACION_TCL L ON LB.NUMVINCULACION = L.NUMVINCULACION AND LB.CODNOMINA = L.CODNOMINA
                                    INNER JOIN VINCULACIONDET_TPP VD ON P.NUMVINCULACION = VD.NUMVINCULACION 
                                    INNER JOIN (
                                        SELECT
                                            V2.NUMVINCULACION,
                                            LB2.CODNOMINA,
                                            VD2.CODCENTROCOSTO,
                                            SUM(CASE L2.TIPOCONCEPTO WHEN 'I' THEN L2.VALOR ELSE 0 END) - SUM(CASE L2.TIPOCONCEPTO WHEN 'D' THEN L2.VALOR ELSE 0 END) AS PAGO_NETO
                                        FROM LIQUIDACIONBASE_TCL LB2
                                        INNER JOIN LIQUIDACION_TCL L2 ON LB2.NUMVINCULACION = L2.NUMVINCULACION AND LB2.CODNOMINA = L2.CODNOMINA
                                        INNER JOIN VINCULACION_TPP V2 ON LB2.NUMVINCULACION = V2.NUMVINCULACION
                                        INNER JOIN VINCULACIONDET_TPP VD2 ON LB2.NUMVINCULACION = VD2.NUMVINCULACION AND LB2.VINCULACIONDET = VD2.VINCULACIONDET
                                        HAVING SUM(CASE L2.TIPOCONCEPTO WHEN 'I' THEN L2.VALOR ELSE 0 END) - SUM(CASE L2.TIPOCONCEPTO WHEN 'D' THEN L2.VALOR ELSE 0 END) > 1
                                        GROUP BY V2.NUMVINCULACION, LB2.CODNOMINA, VD2.CODCENTROCOSTO 
                                    ) PN ON LVB.NUMVINCULACION = PN.NUMVINCULACION AND PN.CODNOMINA = L.CODNOMINA
                                 WHERE L.CODNOMINA = " + Motor.CrearParam(cmd, "CodNomina") + @"
                                 AND VD.CODCENTROCOSTO LIKE " + Motor.CrearParam(cmd, "CodCentroCosto") + Motor.Sql.Concat() + @"'%' 
                                )
                                SELECT 
                                    CONCAT('00',MAX(FECHAFIN)) AS FECHAFIN,
                                    COUNT(DISTINCT COMPROBANTE) AS CONTADORCOMPROBANTES,
                                    ROUND(SUM(PAGO_NETO),2) TOTALNETOS
                                FROM Unicos
                                WHERE RN = 1";

                        //Agregar los parametros
                        Motor.ValorParam(cmd, "CodNomina", ResultadoParametro(0));
                        // Parameters are taken from the XML by position. Position 0 is the payroll
                        // code and position 1 is the cost-center prefix, which the query turns
                        // into a LIKE prefix match by appending '%'. Positions 2 and 3 are the
                        // inclusive BETWEEN range of bank codes.
                        Motor.ValorParam(cmd, "CodCentroCosto", ResultadoParametro(1));
                        Motor.ValorParam(cmd, "BancoIni", ResultadoParametro(2));
                        Motor.ValorParam(cmd, "BancoFin", ResultadoParametro(3));

                        // The command is created without a connection, so it is attached here
                        // before executing.
                        cmd.Connection = cnBD;

                        using (IDataReader dr = cmd.ExecuteReader())
                        {
                            while (dr.Read())
                            {
                                // Clears the text left from the previous row.
                                Linea.Remove(0, Linea.Length);

                                // The summary line is 40 characters: the date left-aligned in 8,
                                // then the receipt count and the net total right-aligned in 16
                                // each; a count of 25 becomes 14 spaces followed by "25".
                                Linea.Append(EscribirLinea(dr["FECHAFIN"].ToString(), 8, 'i'));
                                Linea.Append(EscribirLinea(dr["CONTADORCOMPROBANTES"].ToString(), 16, 'd'));
                                Linea.Append(EscribirLinea(dr["TOTALNETOS"].ToString(), 16, 'd'));

                                // The replacement returns a builder that is assigned back, so
                                // later rows clear and reuse that returned instance.
                                if (bCterEspeciales) Linea = prcHerramientas.ReemplazarCaracteresEspeciales(Linea);

                                // The current reader row goes to GenerarNodoGuia before its line
                                // is written.
                                prcHerramientas.GenerarNodoGuia(dr);
                                prcHerramientas.EscribirLinea(Linea, true, false, 0);
                            }
                        }
                    }

                    // The second section follows the summary. It lists each distinct concept in
                    // the payroll for the same cost-center prefix and bank range.
                    using (IDbCommand cmd = Motor.CrearCommand())
                    {
                        // CASE gives 'I' concepts a PRELACION of '011' and 'D' concepts '012', so
                        // ORDER BY PRELACION lists every 'I' concept before any 'D' concept. GROUP
                        // BY repeats the CASE expression, so each concept code and name appears
                        // once per type.
                        cmd.CommandText = @"
                                SELECT 
                                    CASE 
                                        WHEN L.TIPOCONCEPTO = 'I'
                                        THEN '011'
                                        WHEN L.TIPOCONCEPTO = 'D'
                                        THEN '012'
                                    END PRELACION,
                                    L.CODCONCEPTO,
                                    C.CONCEPTO
                                FROM LIQUIDACION_TCL L
                                INNER JOIN CONCEPTO_TCL C ON L.CODCONCEPTO = C.CODCONCEPTO 
                                INNER JOIN LIQUIDACIONBASE_TCL LB ON L.NUMVINCULACION = LB.NUMVINCULACION AND LB.CODBANCO BETWEEN " + Motor.CrearParam(cmd, "BancoIni") + " AND " + Motor.CrearParam(cmd, "BancoFin") + @"
                                INNER JOIN VINCULACIONDET_TPP VD ON L.NUMVINCULACION = VD.NUMVINCULACION     
                                WHERE L.CODNOMINA = " + Motor.CrearParam(cmd, "CodNomina") + @"
                                AND VD.CODCENTROCOSTO LIKE " + Motor.CrearParam(cmd, "CodCentroCosto") + Motor.Sql.Concat() + @"'%' 
                                AND L.TIPOCONCEPTO IN ('I', 'D')
                                GROUP BY 
                                CASE 
                                    WHEN L.TIPOCONCEPTO = 'I'
                                    THEN '011'
                                    WHEN L.TIPOCONCEPTO = 'D'
                                    THEN '012'
                                END,
                                L.CODCONCEPTO,
                                C.CONCEPTO
                                ORDER BY PRELACION";

                        //Agregar los parametros
                        Motor.ValorParam(cmd, "CodNomina", ResultadoParametro(0));
                        // Same positional parameters as the summary query; each call parses the
                        // XML again.
                        Motor.ValorParam(cmd, "CodCentroCosto", ResultadoParametro(1));
                        Motor.ValorParam(cmd, "BancoIni", ResultadoParametro(2));
                        Motor.ValorParam(cmd, "BancoFin", ResultadoParametro(3));

                        cmd.Connection = cnBD;

                        using (IDataReader dr = cmd.ExecuteReader())
                        {
                            while (dr.Read())
                            {
                                Linea.Remove(0, Linea.Length);

                                // Concept lines are 53 characters: 3 for PRELACION, 10 for the
                                // code and 40 for the name, all left-aligned; names longer than 40
                                // are cut.
                                Linea.Append(EscribirLinea(dr["PRELACION"].ToString(), 3, 'i'));
                                Linea.Append(EscribirLinea(dr["CODCONCEPTO"].ToString(), 10, 'i'));
                                Linea.Append(EscribirLinea(dr["CONCEPTO"].ToString(), 40, 'i'));

                                if (bCterEspeciales) Linea = prcHerramientas.ReemplazarCaracteresEspeciales(Linea);

                                prcHerramientas.GenerarNodoGuia(dr);
                                prcHerramientas.EscribirLinea(Linea, true, false, 0);
                            }
                        }
                    }

                    // Closes the generated file, which must happen before InsertarArchivoPlano
                    // stores it as TXT for the request.
                    prcHerramientas.TerminarGeneracionArchivo();
                }
                prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT", null);

                // Terminado is set only when every step above finished without an exception.
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
            }
            catch (Exception e)
            {
                // Exceptions from parsing, SQL or writing end here, and the request is marked
                // Error with the full exception text.
                UtilHG.EventoCatch(e);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, e.ToString());
            }
            finally
            {
                // The null check covers a failure in CrearConnection before the using assigns
                // cnBD.
                if (cnBD != null && cnBD.State == ConnectionState.Open)
                    cnBD.Close();
            }
        }

        /// <summary>
        /// Permite consultar la informacion con la que se debe generar el archivo
        /// </summary>
        /// <param name="ParamXML">Cadena o Nombre de Archivo</param>
        /// <param name="pCodPeticion"></param>
        /// <param name="CterEspeciales"></param>
        /// <param name="ArchivoBase"></param>
        public void Inicializar(String ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            // Must be called before Ejecutar: sParamXML feeds every query parameter, and
            // CodPeticion is the target of every state change.
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            CterEspeciales = CterEspeciales;
            ArchivoBase = ArchivoBase;
            // These field assignments are what carry the two flags into Ejecutar.
            this.bCterEspeciales = CterEspeciales;
            this.bArchivoBase = ArchivoBase;
            bdPeticion = new PeticionBD(Motor);
            // Marks the request as Proceso as soon as it is set up, before any file work.
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }
        /// <summary>
        /// Obtiene el resultado de un parametro pasandole el XML del parametro y su index
        /// </summary>
        /// <param name="iIndex"></param>
        /// <returns></returns>
        private object ResultadoParametro(int iIndex)
        {
            decimal iCod;
            object vValor;
            String sTipoDato;

            // Returns the value of the zero-based iIndex-th Param under Params in the first
            // PeticionReporte element, loading sParamXML on every call. When TipoDato is "F",
            // Valor is parsed as a DateTime with the exact format yyyy/MM/dd. Any other type
            // returns Valor as a string.
            XmlDocument XmlDoc = new XmlDocument();
            XmlDoc.LoadXml(sParamXML);
            XmlNode PeticionReporte = XmlDoc.GetElementsByTagName("PeticionReporte")[0]; // Peticion Reporte

            // An index past the last Param yields a null node, so the next line throws a
            // NullReferenceException that Ejecutar catches.
            XmlNode Param = PeticionReporte.SelectSingleNode("Params").SelectNodes("Param")[iIndex];

            // Cod must parse as a decimal, otherwise a FormatException is thrown.
            iCod = decimal.Parse(Param.SelectSingleNode("Cod").InnerText);
            sTipoDato = Param.SelectSingleNode("TipoDato").InnerText.ToString();
            if (sTipoDato == "F")
                vValor = DateTime.ParseExact(Param.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                vValor = Param.SelectSingleNode("Valor").InnerText.ToString();

            return vValor;
        }
        #endregion
    }
}
