/*
 * Builds a semicolon-separated text file of accounting journal lines for one third party from
 * payroll settlement rows, and stores it against a report request. Inicializar keeps the request
 * XML, the request id and two flags. Ejecutar then reads positional parameters from that XML
 * through ResultadoParametro, picks a concept collection and runs two grouped queries on
 * LIQUIDACION_TCL. The first query yields detail lines of type '1' per concept, account and
 * dimension set; the second yields summary lines of type '3' per third-party NIT and payroll
 * prefix. Each row is written through HerramientasReportes, and progress, completion or error is
 * recorded on the request through PeticionBD.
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
    /// Clase para generar el informe de Dinamycs por tercero
    /// </summary>
    public class IxmetixDynamicsTerceros : BaseBD, IArchivosPLanos
    {
        #region Constructor

        /// <summary>
        /// constructor de la clase
        /// </summary>
        /// <param name="MotorBD">parametro con el motor de base de datos</param>
        public IxmetixDynamicsTerceros(Motor MotorBD) : base(MotorBD)
        {
            // All four helpers share the motor given to the base class; bdPeticion is created
            // again in Inicializar.
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);
        }

        #endregion
        #region Atributos

        private HerramientasReportes prcHerramientas;
        /// <summary>
        /// Kept as a field rather than a local so the finally block in Ejecutar can still reach the
        /// connection opened inside the using block.
        /// </summary>
        private IDbConnection cnBD;
        private PeticionBD bdPeticion;
        private UtilHG Funcion;
        private UtilRptBD Util;

        /// <summary>
        /// Request id set by Inicializar and passed to every status change and to
        /// InsertarArchivoPlano; it keeps its default value until Inicializar runs.
        /// </summary>
        private long CodPeticion;
        /// <summary>
        /// When true, every built line is passed through ReemplazarCaracteresEspeciales before it
        /// is written.
        /// </summary>
        private bool bCterEspeciales;
        /// <summary>
        /// Handed unchanged to both inicializarGeneracionArchivo and InsertarArchivoPlano, so
        /// starting and storing the file use the same setting.
        /// </summary>
        private bool bArchivoBase;
        /// <summary>
        /// Request XML that ResultadoParametro reads on every call; it must hold a PeticionReporte
        /// element with Params/Param children before Ejecutar runs.
        /// </summary>
        private string sParamXML = "";

        #endregion

        #region Metodos Generados

        /// <summary>
        /// Metodo para la implementacion en la asincronia
        /// </summary>
        /// <param name="o">objeto para los parametros del proceso</param>
        public void Ejecutar(object o)
        {
            // The argument is ignored: all inputs come from the state that Inicializar stored, so
            // Inicializar must be called first.
            Ejecutar();
        }

        /// <summary>
        /// metodo principal del informe
        /// </summary>
        public void Ejecutar()
        {
            // Both constants are used only by inicializarGeneracionArchivo, which receives them as
            // the process name and file type of the generated file.
            const string cNomProceso = "IxmetixDinamycsTerceros";
            const string cTipoArchivo = "LIQUIDACION_TCL";
            // Row counter shared by both query loops, so the progress count continues from the
            // detail lines into the summary lines.
            decimal iCont = 0;
            StringBuilder sb;
            const string cSep = ";";
            string sColeccion = "";
            try
            {
                // The connection is opened once and shared by both queries, which run one after
                // the other on the same command object.
                using (cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();
                    // The output file must be started before any EscribirLinea call below; it is
                    // written with the platform's default encoding.
                    prcHerramientas.inicializarGeneracionArchivo(cNomProceso, cTipoArchivo, bArchivoBase, Encoding.Default);

                    sb = new StringBuilder();

                    using (IDbCommand cmd = Motor.CrearCommand(cnBD))
                    {
                        // Parameter 0 picks the concept collection that both queries join on
                        // through COLECCIONCONCEPTO_TCL; for example "3" gives FINDDINASINDICATO.
                        // Any other value leaves sColeccion at its initial value, which is still
                        // spliced into both queries. Only these fixed strings are concatenated
                        // into the SQL; the request values go in as command parameters.
                        switch (ResultadoParametro(0))
                        {
                            case "1": sColeccion = "FINDDINAEMBARGOS"; break;
                            case "2": sColeccion = "FINDDINAAPORTES"; break;
                            case "3": sColeccion = "FINDDINASINDICATO"; break;
                            case "4": sColeccion = "FINDDINALIBRANZAS"; break;
                            case "5": sColeccion = "FINDDINAAFC"; break;
                            case "6": sColeccion = "FINDDINAPREPAGADA"; break;
                            case "7": sColeccion = "FINDDINAFNA"; break;
                            case "8": sColeccion = "FINDDINAPRESTACIONES"; break;
                            case "9": sColeccion = "FINDDINASEGSOCIAL"; break;
                            case "10": sColeccion = "FINDDINASEGSOCCAUSAC"; break;
                        }

                        //Parte1Inicio
                        cmd.CommandText = "SELECT\r\n                            "
                            + Motor.Sql.Fecha(DateTime.Parse(ResultadoParametro(6).ToString())) + ",\r\n                            "
                            + @"(CASE WHEN EXISTS (SELECT 'X' FROM CUENTAPRESUPUESTAL_TCL CP WHERE CP.CODCUENTAPRESUPUESTAL=CU.CODCUENTA)
                                THEN (SELECT CUENTAPRESUPUESTAL FROM CUENTAPRESUPUESTAL_TCL CP2 WHERE CP2.CODCUENTAPRESUPUESTAL=CU.CODCUENTA)
                                ELSE '' END
                            ) CODCONCEPTO"
                            + ",CU.CODCUENTA"
                            + ",C.CONCEPTO"
                            + ",'COP' DIVISA"
                            + ",CU.CUENTATIPO NATURALEZA"
                            + ",'' PERFILCONTABLE"
                            + ",'' TAXGROUP"
                            + ",'' TAXITEMGROUP"
                            + ",''TAXCODE"
                            + ",'1' TIPOLINEADIARIO"
                            + ",SUM(L.VALOR)"
                            + ",(CASE WHEN " + Motor.Sql.Owner() + @"ALIASNUMERO_FRTH('FINDDINADIMENAREA',CE.CODCENTROCOSTO) IS NOT NULL AND SUBSTR(CU.CODCUENTA,1,1) = '5' THEN " + Motor.Sql.Owner() + @"ALIASNUMERO_FRTH('FINDDINADIMENAREA',CE.CODCENTROCOSTO) ELSE '' END) DIMENSIONAREA"
                            + ",CE.CODALTERNO DIMENSIONCENCOSTO"
                            + ",(CASE WHEN EXISTS (SELECT 'X' FROM ALIASNUMERODET_TH AD2 WHERE AD2.CODALIASNUMERO='FINDDINADIMENPROGRAM' AND AD2.CODENTRADA=CU.CODCUENTA" + Motor.Sql.Concat() + @"'-'" + Motor.Sql.Concat() + @"CE.CODALTERNO)
                            THEN " + Motor.Sql.Owner() + @"ALIASNUMERO_FRTH('FINDDINADIMENPROGRAM',CU.CODCUENTA" + Motor.Sql.Concat() + @"'-'" + Motor.Sql.Concat() + "CE.CODALTERNO) ELSE '' END) DIMENSIONPROGRAMA"
                            + @",(CASE WHEN EXISTS (SELECT 'X' FROM ALIASNUMERODET_TH AD2 WHERE AD2.CODALIASNUMERO='FINDDINADIMENTERCERO' AND AD2.CODENTRADA=CU.CODCUENTA)
                            THEN " + Motor.Sql.Owner() + @"ALIASNUMERO_FRTH('FINDDINADIMENTERCERO',CU.CODCUENTA) ELSE  " + Motor.Sql.ConvChar("L.CODEMPLEADO") + " END) DIMENSIONTERCERO"
                            + @"
                            FROM
                            LIQUIDACION_TCL L
                            INNER JOIN COLECCIONCONCEPTO_TCL CC ON CC.CODCOLECCION='" + sColeccion + @"' AND CC.CODCONCEPTO = L.CODCONCEPTO
                            INNER JOIN CUENTACONCEPTO_TCL CU ON CU.CODCONCEPTO=L.CODCONCEPTO AND CU.TIPOCONCEPTO = L.TIPOCONCEPTO
                            INNER JOIN CUENTASCONTABLES_TCL CO ON CO.CODCUENTA=CU.CODCUENTA
                            INNER JOIN CENTROCOSTO_TPP CE ON CE.CODCENTROCOSTO=L.CODCENTROCOSTO 
                            INNER JOIN CONCEPTO_TCL C ON C.CODCONCEPTO=L.CODCONCEPTO
                            INNER JOIN TERCEROS_TCL TE ON TE.CODTERCERO=L.CODTERCERO
                            LEFT JOIN EMPRESA_TPP EP ON EP.CODEMPRESA = 1 ";

                        //Cuando se genera ajustes debe de ir por el número de la liquidación porque genera la misma label en el archivo
                        if ((ResultadoParametro(2).ToString() != "2000") && (ResultadoParametro(3).ToString() != "00"))
                        {
                            // The LIKE branch runs only when parameter 2 differs from "2000" and
                            // parameter 3 differs from "00". The two values are joined into a
                            // prefix, so "1234" and "07" match every CODNOMINA starting with
                            // "123407". If either value equals its marker, the else branch is used
                            // instead.
                            cmd.CommandText += "WHERE L.CODNOMINA like " + Motor.CrearParam(cmd, "Nomina", ResultadoParametro(2)?.ToString() + ResultadoParametro(3)?.ToString() + "%") + " AND ";
                        }
                        else
                        {
                            // Exact match on the single settlement code taken from parameter 4.
                            cmd.CommandText += "WHERE L.CODNOMINA = " + Motor.CrearParam(cmd, "Liquidacion", ResultadoParametro(4)) + " AND ";
                        }

                        // Completes the detail query. Rows are restricted to the third party in
                        // parameter 1 and to collection entries whose SIGNO equals the account's
                        // SECUENCIA, then summed per concept, account and dimension set. The 16
                        // columns are: the date from parameter 6, budget account or empty,
                        // account, concept, fixed currency, account type, four empty tax fields,
                        // line type '1', the sum, an area dimension only for accounts starting
                        // with '5', the cost-center alternate code, a program dimension keyed by
                        // account plus '-' plus that code, and a third-party dimension that falls
                        // back to the employee code.
                        cmd.CommandText += @"L.CODTERCERO = " + Motor.CrearParam(cmd,"Tercero",ResultadoParametro(1)) + @"
                            AND CC.SIGNO = CU.SECUENCIA
                            group by L.CODCONCEPTO, CU.CODCUENTA, C.CONCEPTO, 'COP', CU.CUENTATIPO, '', '', '', '', 
                            '1', (CASE WHEN ALIASNUMERO_FRTH('FINDDINADIMENAREA',CE.CODCENTROCOSTO) IS NOT NULL AND SUBSTR(CU.CODCUENTA,1,1) = '5' THEN ALIASNUMERO_FRTH('FINDDINADIMENAREA',CE.CODCENTROCOSTO) ELSE '' END),
                            CE.CODALTERNO, (CASE WHEN EXISTS (SELECT 'X' FROM ALIASNUMERODET_TH AD2 WHERE AD2.CODALIASNUMERO='FINDDINADIMENPROGRAM' AND AD2.CODENTRADA=CU.CODCUENTA||'-'||CE.CODALTERNO)
                            THEN ALIASNUMERO_FRTH('FINDDINADIMENPROGRAM',CU.CODCUENTA||'-'||CE.CODALTERNO) ELSE '' END), (CASE WHEN EXISTS (SELECT 'X' FROM ALIASNUMERODET_TH AD2 WHERE AD2.CODALIASNUMERO='FINDDINADIMENTERCERO'
                            AND AD2.CODENTRADA=CU.CODCUENTA) THEN ALIASNUMERO_FRTH('FINDDINADIMENTERCERO',CU.CODCUENTA) ELSE " + Motor.Sql.ConvChar("L.CODEMPLEADO") + @"  END)
                            ORDER BY L.CODCONCEPTO, CU.CUENTATIPO";
                        //Parte1Fin

                        using (IDataReader dr = cmd.ExecuteReader())
                        {
                            // One output line per result row; if the query returns nothing, no
                            // detail lines are written and the summary query still runs.
                            while (dr.Read())
                            {
                                // The same builder is reused for every line, so it is cleared
                                // first so no text carries over from the previous row.
                                sb.Clear();
                                iCont += 1;
                                // Status is written on the first row and then on every 500th row,
                                // so a run of 1200 rows reports progress at rows 1, 500 and 1000.
                                if (iCont == 1 || iCont % 500 == 0) bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + iCont.ToString());
                                // Column 0 is the date literal built from parameter 6. It is
                                // parsed back and written as dd/MM/yyyy, so a value that
                                // DateTime.Parse cannot read in the current culture throws and
                                // sends the run to the catch block.
                                sb.Append(DateTime.Parse(dr.GetValue(0).ToString()).ToString("dd/MM/yyyy") + cSep);
                                // Columns 1 to 15 are copied as text, each followed by the
                                // separator; a database null becomes an empty field, because
                                // DBNull.ToString returns an empty string.
                                sb.Append(dr.GetValue(1).ToString() + cSep);
                                sb.Append(dr.GetValue(2).ToString() + cSep);
                                sb.Append(dr.GetValue(3).ToString() + cSep);
                                sb.Append(dr.GetValue(4).ToString() + cSep);
                                sb.Append(dr.GetValue(5).ToString() + cSep);
                                sb.Append(dr.GetValue(6).ToString() + cSep);
                                sb.Append(dr.GetValue(7).ToString() + cSep);
                                sb.Append(dr.GetValue(8).ToString() + cSep);
                                sb.Append(dr.GetValue(9).ToString() + cSep);
                                sb.Append(dr.GetValue(10).ToString() + cSep);
                                sb.Append(dr.GetValue(11).ToString() + cSep);
                                sb.Append(dr.GetValue(12).ToString() + cSep);
                                sb.Append(dr.GetValue(13).ToString() + cSep);
                                sb.Append(dr.GetValue(14).ToString() + cSep);
                                sb.Append(dr.GetValue(15).ToString() + cSep);

                                //Añadir valor que viene por parámetro
                                sb.Append(ResultadoParametro(5).ToString());

                                // Parameter 5 is appended last with no trailing separator, which
                                // gives 17 fields per line. The helper returns a builder, so sb is
                                // reassigned to hold its result.
                                if (bCterEspeciales) sb = prcHerramientas.ReemplazarCaracteresEspeciales(sb);

                                //Crear el Archivo en el servidor
                                prcHerramientas.GenerarNodoGuia(dr);
                                // GenerarNodoGuia above receives the reader while it is positioned
                                // on this row; the line is then written with the flag set to true.
                                prcHerramientas.EscribirLinea(sb, true);
                            }
                        }

                        //Reigistro2 - Inicio
                        cmd.CommandText = "SELECT\r\n                            "
                            + Motor.Sql.Fecha(DateTime.Parse(ResultadoParametro(6).ToString())) + ",\r\n                            "
                            + "'' CODCONCEPTO,\r\n                            "
                            + "TE.NIT CODCUENTA,\r\n                            "
                            + "'NÓMINA '" + Motor.Sql.Concat() + "SUBSTR(LB.CODNOMINA,1,6) CUENTA,\r\n"
                            + @"                            'COP' DIVISA,
                            'C' NATURALEZA,
                            '' PERFILCONTABLE,
                            '' TAXGROUP,
                            '' TAXITEMGROUP,
                            ''TAXCODE,
                            '3' TIPOLINEADIARIO, 
                            SUM(L.VALOR) VALOR,
                            '' DIMENSIONAREA,
                            "
                            + Motor.Sql.Owner() + @"ALIASNUMERO_FRTH('FINDDINATERCEROS','" + sColeccion + @"') DIMENSIONCENCOSTO,
                            '' DIMENSIONPROGRAMA,
                            TE.NIT DIMENSIONTERCERO
                            FROM
                            LIQUIDACION_TCL L
                            INNER JOIN COLECCIONCONCEPTO_TCL CC ON CC.CODCOLECCION='" + sColeccion + @"' AND CC.CODCONCEPTO = L.CODCONCEPTO
                            INNER JOIN CUENTACONCEPTO_TCL CU ON CU.CODCONCEPTO=L.CODCONCEPTO AND CU.TIPOCONCEPTO = L.TIPOCONCEPTO
                            INNER JOIN CUENTASCONTABLES_TCL CO ON CO.CODCUENTA=CU.CODCUENTA
                            INNER JOIN CENTROCOSTO_TPP CE ON CE.CODCENTROCOSTO=L.CODCENTROCOSTO 
                            INNER JOIN CONCEPTO_TCL C ON C.CODCONCEPTO=L.CODCONCEPTO
                            INNER JOIN LIQUIDACIONBASE_TCL LB ON LB.NUMVINCULACION = L.NUMVINCULACION AND LB.CODNOMINA = L.CODNOMINA
                            INNER JOIN TERCEROS_TCL TE ON TE.CODTERCERO=L.CODTERCERO
                            LEFT JOIN EMPRESA_TPP EP ON EP.CODEMPRESA = 1 ";
                        //Reigistro2 - Fin

                        //Cuando se genera ajustes debe de ir por el número de la liquidación porque genera la misma label en el archivo
                        if ((ResultadoParametro(2).ToString() != "2000") && (ResultadoParametro(3).ToString() != "00"))
                        {
                            // Same filter choice and parameter values as in the detail query,
                            // added to the new SQL text on the same command.
                            cmd.CommandText += "WHERE L.CODNOMINA like " + Motor.CrearParam(cmd, "Nomina", ResultadoParametro(2)?.ToString() + ResultadoParametro(3)?.ToString() + "%") + " AND ";
                        }
                        else
                        {
                            cmd.CommandText += "WHERE L.CODNOMINA = " + Motor.CrearParam(cmd, "Liquidacion", ResultadoParametro(4)) + " AND ";
                        }

                        // Completes the summary query with the same third-party and SIGNO filters
                        // as the detail query. It sums L.VALOR into one line per NIT and per first
                        // six characters of the payroll code, with the NIT as both account and
                        // third-party dimension, a fixed nature 'C', line type '3', and a
                        // cost-center dimension taken from ALIASNUMERO_FRTH for the chosen
                        // collection. It also joins LIQUIDACIONBASE_TCL on employment number and
                        // payroll code, so settlement rows without a matching base row are left
                        // out.
                        cmd.CommandText += @"L.CODTERCERO = " + Motor.CrearParam(cmd, "Tercero", ResultadoParametro(1)) + @"
                            AND CC.SIGNO = CU.SECUENCIA
                            group by '', TE.NIT, 'NÓMINA '" + Motor.Sql.Concat() + @"SUBSTR(LB.CODNOMINA,1,6), 'COP', 'C', 
                            '', '', '', '', '3', 
                            '', '260', '',TE.NIT 
                            ";

                        // Summary rows are written after all detail rows, with the same counter
                        // and the same line format.
                        using (IDataReader dr = cmd.ExecuteReader())
                        {
                            while (dr.Read())
                            {
                                sb.Clear();
                                iCont += 1;
                                if (iCont == 1 || iCont % 500 == 0) bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + iCont.ToString());
                                sb.Append(DateTime.Parse(dr.GetValue(0).ToString()).ToString("dd/MM/yyyy") + cSep);
                                sb.Append(dr.GetValue(1).ToString() + cSep);
                                sb.Append(dr.GetValue(2).ToString() + cSep);
                                sb.Append(dr.GetValue(3).ToString() + cSep);
                                sb.Append(dr.GetValue(4).ToString() + cSep);
                                sb.Append(dr.GetValue(5).ToString() + cSep);
                                sb.Append(dr.GetValue(6).ToString() + cSep);
                                sb.Append(dr.GetValue(7).ToString() + cSep);
                                sb.Append(dr.GetValue(8).ToString() + cSep);
                                sb.Append(dr.GetValue(9).ToString() + cSep);
                                sb.Append(dr.GetValue(10).ToString() + cSep);
                                sb.Append(dr.GetValue(11).ToString() + cSep);
                                sb.Append(dr.GetValue(12).ToString() + cSep);
                                sb.Append(dr.GetValue(13).ToString() + cSep);
                                sb.Append(dr.GetValue(14).ToString() + cSep);
                                sb.Append(dr.GetValue(15).ToString() + cSep);

                                //Añadir valor que viene por parámetro
                                sb.Append(ResultadoParametro(5).ToString());

                                if (bCterEspeciales) sb = prcHerramientas.ReemplazarCaracteresEspeciales(sb);

                                //Crear el Archivo en el servidor
                                prcHerramientas.GenerarNodoGuia(dr);
                                prcHerramientas.EscribirLinea(sb, true);
                            }
                        }
                    }

                    // Reached only when both queries have finished. The file is closed before it
                    // is inserted, and the request is marked Terminado last.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                    prcHerramientas.TerminarGeneracionArchivo();
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");
                    // Stores the finished file against the request with the TXT extension, using
                    // the same base-file flag as when the file was started.
                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT");
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
            }
            catch (Exception e)
            {
                // Any failure lands here, including XML or date parsing in ResultadoParametro. The
                // request is set to Error with the full exception text, and the partly written
                // file is neither terminated nor inserted.
                UtilHG.EventoCatch(e);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, e.ToString());
            }
            finally
            {
                // Runs after the using block has already disposed the connection; it closes cnBD
                // only if the connection still reports itself as open.
                if (cnBD != null && cnBD.State == ConnectionState.Open)
                    cnBD.Close();
            }
        }

        /// <summary>
        /// Metodo para inicializar aspectos generales del informe
        /// </summary>
        /// <param name="ParamXML">Parametro donde llegan los datos del informe</param>
        /// <param name="pCodPeticion">Parametro del numero de la peticion</param>
        /// <param name="CterEspeciales">Parametro de caracteres especiales</param>
        /// <param name="ArchivoBase">Parametro de archivo base</param>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            //Mantener los parámetros desde afuera la función inicializar()
            sParamXML = ParamXML;
            // Values are stored in fields so that Ejecutar can read them when it runs later.
            CodPeticion = pCodPeticion;
            CterEspeciales = CterEspeciales;
            ArchivoBase = ArchivoBase;
            
            //Seteo de los atributos
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;

            //Establecer los parámetros de la función Inicializar
            bdPeticion = new PeticionBD(Motor);
            // A fresh PeticionBD replaces the one from the constructor, and the request is marked
            // as in process before any generation starts.
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
            
        }

        /// <summary>
        /// Metodo para obtener el dato enviado por parametro en el valor igual a la posicion establecida
        /// </summary>
        /// <param name="iIndex">Parametro en la posicion que se necesita el dato</param>
        /// <returns>Retorna el resultado del parametro</returns>
        private object ResultadoParametro(int iIndex)
        {
            // The XML is loaded again on every call. Parameters are picked by zero-based position
            // among the Param nodes, not by their Cod value, so index 2 is the third Param.
            decimal lPos = 0;
            object Resultado;
            string sTipoDato;
            //Obtener el parámetro en la posición iIndex
            XmlDocument Doc = new XmlDocument();
            Doc.LoadXml(sParamXML);
            XmlNode PeticionReporte = Doc.GetElementsByTagName("PeticionReporte")[0];
            // A missing PeticionReporte element, a missing Params node or an index past the last
            // Param yields null here, and the next line then throws.
            XmlNode Param = PeticionReporte.SelectSingleNode("Params").SelectNodes("Param")[iIndex];
            // Cod must parse as a decimal, or the call throws, even though the returned value
            // comes from Valor.
            lPos = decimal.Parse(Param.SelectSingleNode("Cod").InnerText);
            sTipoDato = Param.SelectSingleNode("TipoDato").InnerText.ToString();
            // TipoDato "F" marks a date, which must be written as yyyy/MM/dd in Valor and is
            // returned as a DateTime. Any other type returns the raw text, so callers call
            // ToString on the result in both cases.
            if (sTipoDato == "F")
                Resultado = DateTime.ParseExact(Param.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                Resultado = Param.SelectSingleNode("Valor").InnerText.ToString();
            return Resultado;
        }

        #endregion
    }
}
