/*
 * Writes a fixed-width TXT file of payment vouchers with one line per pensioner link in a payroll
 * run. The caller must call Inicializar before Ejecutar. Ejecutar runs an Oracle-style query that
 * keeps one row per NUMVINCULACION and pads each column through EscribirLinea. For each row it
 * also calls GenerarConceptoValor, which opens its own connection and adds a variable-length block
 * of concept/value pairs. The finished file is inserted as TXT and the request moves to Terminado,
 * or to Error with the exception text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using System.Data;
using EVROLIN.HG.Comun;
using System.Xml;

namespace EvbeLio.Rpt.CL
{
    public class ComprobantesPagoBbvaYPopular : BaseBD, IArchivosPLanos
    {
        /// <summary>
        /// Request XML stored by Inicializar. ResultadoParametro parses it again on every call,
        /// including once per output row inside GenerarConceptoValor.
        /// </summary>
        private string sParamXML = "";
        private HerramientasReportes prcHerramientas;
        private IDbConnection cnBD;
        private PeticionBD bdPeticion;
        /// <summary>
        /// Request record code used for the final status and for InsertarArchivoPlano.
        /// </summary>
        long CodPeticion;
        bool bCterEspeciales;
        bool bArchivoBase;
        /// <summary>
        /// Creates the report and status helpers on the shared Motor. Parameters and flags arrive
        /// only through Inicializar.
        /// </summary>
        public ComprobantesPagoBbvaYPopular(Motor MotorBD)
            : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
        }
        #region Eventos
        /// <summary>
        /// Matches a one-object delegate signature. The argument is ignored.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }

        /// <summary>
        /// Returns one 20-character pair per concept of the link in the payroll taken from
        /// parameter 0: the code left-aligned in 10 characters, then the summed value left-aligned
        /// in 10. With three concepts the result is 60 characters, and with none it is empty.
        /// </summary>
        private string GenerarConceptoValor(string numVinculacion)
        {
            // Opens a separate connection for each call, while the main reader in Ejecutar still
            // holds its own connection open.
            using (IDbConnection cnBD = Motor.CrearConnection())
            using (IDbCommand cmd = Motor.CrearCommand())
            {
                string cadena = "";

                cnBD.Open();

                // Sums VALOR per concept. Rows are ordered by TIPOCONCEPTO, so all 'D' concepts
                // come before all 'I' concepts.
                cmd.CommandText = @"
                    SELECT 
                    L.CODCONCEPTO,
                    SUM(L.VALOR) VALOR
                    FROM LIQUIDACION_TCL L
                    INNER JOIN LIQUIDACIONBASE_VCL LB ON L.NUMVINCULACION = LB.NUMVINCULACION AND L.CODNOMINA = LB.CODNOMINA
                    WHERE L.NUMVINCULACION = " + Motor.CrearParam(cmd, "NumVinculacion") + @" AND LB.CODNOMINA = " + Motor.CrearParam(cmd, "CodNomina") + @" AND L.TIPOCONCEPTO IN ('I','D')
                    GROUP BY 
                    L.CODCONCEPTO, L.TIPOCONCEPTO
                    ORDER BY 
                    L.TIPOCONCEPTO";
                Motor.ValorParam(cmd, "NumVinculacion", numVinculacion);
                // CodNomina is read from the XML again for each output row.
                Motor.ValorParam(cmd, "CodNomina", this.ResultadoParametro(0));

                cmd.Connection = cnBD;

                using (IDataReader drCuerpo = cmd.ExecuteReader())
                {
                    while (drCuerpo.Read())
                    {
                        // A value longer than 10 characters is cut to its first 10, for example a
                        // large amount with many decimals.
                        cadena +=
                            EscribirLinea(drCuerpo["CODCONCEPTO"].ToString(), 10, 'i') +
                            EscribirLinea(drCuerpo["VALOR"].ToString(), 10, 'i');
                    }
                }

                return cadena;
            }
        }
        /// <summary>
        /// Returns text of exactly numCaracteres characters. 'i' left-aligns and 'd' right-aligns,
        /// and spaces fill the rest. If texto is longer, only its first numCaracteres characters
        /// are kept with either alignment.
        /// </summary>
        private string EscribirLinea(string texto, int numCaracteres, char alineacion)
        {
            // Crear una nueva cadena que tenga la longitud deseada
            char[] dest = new char[numCaracteres];
            char[] src = texto.ToCharArray();

            // Calcular la longitud que puede ser copiada
            int copyLength = Math.Min(src.Length, numCaracteres);

            // Rellenar el destino con espacios en blanco
            for (int i = 0; i < dest.Length; i++)
            {
                dest[i] = ' ';
            }


            // Right alignment copies backwards from the last kept character. For example, "123" at
            // width 5 gives "  123", and "ABCDEFG" at width 4 gives "ABCD".
            if (alineacion == 'd')
            {
                for (int i = 0; i < copyLength; i++)
                {
                    dest[dest.Length - 1 - i] = src[copyLength - 1 - i];
                }
            }
            else if (alineacion == 'i')
            {
                // Left alignment copies from the start. For example, "AB" at width 5 gives "AB"
                // followed by three spaces.
                for (int i = 0; i < copyLength; i++)
                {
                    dest[i] = src[i];
                }
            }
            else
            {
                // Any alignment code other than 'i' or 'd' throws, and the exception ends up in
                // the Error status of Ejecutar.
                throw new ArgumentException("Alineación no válida. Use 'i' o 'd'.");
            }

            return new string(dest);
        }
        /// <summary>
        /// Metodo procesar, donde obtenemos datos del cursor
        /// generamos informacion y la escribimos en el archivo plano
        /// </summary>
        public void Ejecutar()
        {
            // Both the file name and the report name passed to inicializarGeneracionArchivo are
            // fixed text.
            String sNombreClase = "ComprobantesPagoBbvaYPopular";
            string sNombreRpt = "ComprobantesPagoBbvaYPopular";
            StringBuilder sbValores = new StringBuilder();
            try
            {
                /* Abrimos Conexion */
                using (cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();

                    //Creo el archivo generico
                    prcHerramientas.inicializarGeneracionArchivo(sNombreClase, sNombreRpt, bArchivoBase);

                    using (IDbCommand cmd = Motor.CrearCommand())
                    {
                        // The Unicos CTE numbers the rows of each NUMVINCULACION by FECHAFIN from
                        // newest to oldest, and the outer query keeps RN = 1, so each link appears
                        // once with its latest period. SECUENCIA then numbers those kept rows 1..n
                        // in NUMVINCULACION order. Names collapse runs of whitespace to single
                        // spaces. A missing account number becomes sixteen zeros, and FECHAFIN is
                        // formatted as six characters.
                        cmd.CommandText = @"
                                WITH Unicos AS (
                                    SELECT 
                                        L.NUMVINCULACION,
                                        LB.CODBANCOSUCURSAL AS CODIGO_SUCURSAL,
                                        LVB.CONSECUTIVO AS COMPROBANTE,
                                        REGEXP_REPLACE(E.NOMBRE1 || ' ' || E.NOMBRE2 || ' ' || E.APELLIDO1 || ' ' || E.APELLIDO2, '\s+', ' ') AS NOMBRE_PENSIONADO,
                                        E.NUMDOCUMENTO AS DOCUMENTO_PENSIONADO,
                                        P.CODPENSIONTIPO,
                                        CASE
                                            WHEN ALIASNUMERO_FRH('CONCLIQUICOMPROB', P.CODPENSIONTIPO) IS NOT NULL
                                            THEN ALIASNUMERO_FRH('CONCLIQUICOMPROB', P.CODPENSIONTIPO)
                                            ELSE NULL
                                        END AS TIPO_PENSION,
                                        NVL(LB.NUMCUENTA, '0000000000000000') AS NUMERO_CUENTA,
                                        REGEXP_REPLACE(BN.NOMBRE1 || ' ' || BN.NOMBRE2 || ' ' || BN.APELLIDO1 || ' ' || BN.APELLIDO2, '\s+', ' ') AS NOMBRE_BENEFICIARIO,
                                        BN.NUMDOCUMENTO AS DOCUMENTO_BENEFICIARIO,
                                        TO_CHAR(LB.FECHAFIN, 'RRMMDD') AS FECHAFIN,
                                        ROW_NUMBER() OVER (PARTITION BY L.NUMVINCULACION ORDER BY LB.FECHAFIN DESC) AS RN,
                                        PN.PAGO_NETO
                                    FROM PENSIONADO_TPP P
                                    INNER JOIN EMPLEADO_TPP E ON P.CODCAUSANTE = E.CODEMPLEADO
                                    LEFT JOIN EMPLEADO_TPP BN ON P.CODEMPLEADO = BN.CODEMPLEADO
                                    INNER JOIN LIQUIDACIONBASE_TCL LB ON P.NUMVINCULACION = LB.NUMVINCULACION AND LB.CODBANCO BETWEEN " + Motor.CrearParam(cmd, "BancoIni") + @" AND " + Motor.CrearParam(cmd, "BancoFin") + @"
                                    INNER JOIN LIQUIDACIONBASE_VCL LVB ON LB.NUMVINCULACION = LVB.NUMVINCULACION AND LB.CODNOMINA = LVB.CODNOMINA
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
                                 WHERE LB.CODNOMINA = " + Motor.CrearParam(cmd, "CodNomina") + @"
                                 AND VD.CODCENTROCOSTO LIKE " + Motor.CrearParam(cmd, "CodCentroCosto") + Motor.Sql.Concat() + @"'%' 
                                 )
                               SELECT 
                                    NUMVINCULACION,
                                    CODIGO_SUCURSAL,
                                    COMPROBANTE,
                                    ROW_NUMBER() OVER (ORDER BY NUMVINCULACION) AS SECUENCIA,
                                    NOMBRE_PENSIONADO,
                                    DOCUMENTO_PENSIONADO,
                                    CODPENSIONTIPO,
                                    TIPO_PENSION,
                                    NUMERO_CUENTA,
                                    NOMBRE_BENEFICIARIO,
                                    DOCUMENTO_BENEFICIARIO,
                                    FECHAFIN,
                                    PAGO_NETO
                                FROM Unicos
                                WHERE RN = 1
                                ORDER BY NUMVINCULACION";
                        // Positions in the request XML: 0 payroll, 1 cost-centre prefix, 2 and 3
                        // the inclusive range of bank codes.
                        Motor.ValorParam(cmd, "CodNomina", this.ResultadoParametro(0));
                        Motor.ValorParam(cmd, "CodCentroCosto", this.ResultadoParametro(1));
                        Motor.ValorParam(cmd, "BancoIni", this.ResultadoParametro(2));
                        Motor.ValorParam(cmd, "BancoFin", this.ResultadoParametro(3));

                        // The command was created without a connection, so it is attached here
                        // before ExecuteReader.
                        cmd.Connection = cnBD;

                        using (IDataReader drCuerpo = cmd.ExecuteReader())
                        {
                            while (drCuerpo.Read())
                            {
                                //reiniciar StringBuilder
                                sbValores.Remove(0, sbValores.Length);

                                /* Generamos Sb de la un registro (Fila) */
                                sbValores.Append(EscribirLinea(drCuerpo["CODIGO_SUCURSAL"].ToString(), 3, 'd'));
                                // The fixed fields before the concept block are 170 characters
                                // wide (3, 16, 13, 35, 13, 10, 16, 35, 13, 6, 10), and FECHAFIN
                                // adds 6 more after it. A row with k concepts is therefore 176 +
                                // 20·k characters, for example 236 with three concepts.
                                sbValores.Append(EscribirLinea(drCuerpo["COMPROBANTE"].ToString(), 16, 'd'));
                                sbValores.Append(EscribirLinea(drCuerpo["SECUENCIA"].ToString(), 13, 'd'));
                                sbValores.Append(EscribirLinea(drCuerpo["NOMBRE_PENSIONADO"].ToString(), 35, 'i'));
                                sbValores.Append(EscribirLinea(drCuerpo["DOCUMENTO_PENSIONADO"].ToString(), 13, 'd'));
                                sbValores.Append(EscribirLinea(drCuerpo["TIPO_PENSION"].ToString(), 10, 'i'));
                                sbValores.Append(EscribirLinea(drCuerpo["NUMERO_CUENTA"].ToString(), 16, 'i'));
                                sbValores.Append(EscribirLinea(drCuerpo["NOMBRE_BENEFICIARIO"].ToString(), 35, 'i'));
                                sbValores.Append(EscribirLinea(drCuerpo["DOCUMENTO_BENEFICIARIO"].ToString(), 13, 'd'));
                                sbValores.Append(EscribirLinea(drCuerpo["FECHAFIN"].ToString(), 6, 'i'));
                                // PAGO_NETO is right-aligned in 10 characters. Longer text keeps
                                // its first 10 characters.
                                sbValores.Append(EscribirLinea(drCuerpo["PAGO_NETO"].ToString(), 10, 'd'));
                                // Adds the concept block for this link. It performs one extra
                                // query per output row.
                                sbValores.Append(GenerarConceptoValor(drCuerpo["NUMVINCULACION"].ToString()));
                                // FECHAFIN is written a second time, closing the line after the
                                // variable-length block.
                                sbValores.Append(EscribirLinea(drCuerpo["FECHAFIN"].ToString(), 6, 'i'));

                                //ReemplazarCaracteresEspeciales
                                if (this.bCterEspeciales)
                                    sbValores = this.prcHerramientas.ReemplazarCaracteresEspeciales(sbValores);

                                // The guide node is built from the reader while it is still on the
                                // current row.
                                prcHerramientas.GenerarNodoGuia(drCuerpo);
                                prcHerramientas.EscribirLinea(sbValores, true, false, 0);
                            }
                        }
                    }
                }
                // Runs after the connection block has ended: first the file is finished, then it
                // is inserted as TXT, then the request is marked Terminado.
                prcHerramientas.TerminarGeneracionArchivo();
                prcHerramientas.InsertarArchivoPlano(this.bArchivoBase, CodPeticion, "TXT", null);
                this.bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
            }
            catch (Exception ex)
            {
                // Any failure, including one inside GenerarConceptoValor or EscribirLinea, is
                // logged and saved as the Error status text. It is not rethrown.
                UtilHG.EventoCatch(ex);
                this.bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                // Closes the connection only if it is still open.
                if (cnBD != null && cnBD.State == ConnectionState.Open)
                    cnBD.Close();
            } //try-catch-finally
        }//Fin del Metodo procesar
        /// <summary>
        /// Must run before Ejecutar. It stores the XML, the request code and the flags, and marks
        /// the request as Proceso with "Iniciando...".
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            CterEspeciales = CterEspeciales;
            ArchivoBase = ArchivoBase;
            // These two fields are what Ejecutar reads for character replacement and for the
            // base-file mode.
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;
            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }
        #endregion
        /// <summary>
        /// Returns the Valor of the Param at position iIndex as an object. It is a DateTime when
        /// TipoDato is "F", and the raw text otherwise.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            decimal sCodigo;
            object sValor;
            string sTipo;

            XmlDocument objXML = new XmlDocument();
            objXML.LoadXml(sParamXML); ;
            XmlNode nodo = objXML.GetElementsByTagName("PeticionReporte")[0];
            // Only the first PeticionReporte element is read. A missing node or an index past the
            // last Param throws an exception.
            XmlNode nParam = nodo.SelectSingleNode("Params").SelectNodes("Param")[iIndex];

            // Cod must be a valid decimal even though it is not returned. Non-numeric text throws
            // a FormatException.
            sCodigo = Decimal.Parse(nParam.SelectSingleNode("Cod").InnerText);
            sTipo = nParam.SelectSingleNode("TipoDato").InnerText.ToString();

            // Dates must match the year/month/day slash layout exactly. Any other form throws,
            // which marks the request as Error.
            if (sTipo == "F")
                sValor = DateTime.ParseExact(nParam.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                sValor = nParam.SelectSingleNode("Valor").InnerText.ToString();

            return sValor;
        }
    }
}
