/*
 * Produces a flat file of benefit-enjoyment novelties with a header line and one
 * semicolon-separated line per row. The rows are filtered by an employee range, a benefit range
 * and a date range taken from the request XML. The constructor builds the helpers, and Inicializar
 * stores the XML, the request code and the flags and recreates bdPeticion. Ejecutar then runs the
 * query, writes the file through HerramientasReportes and reports each stage on the request. The
 * six query parameters are read by position through ResultadoParametro, which re-parses the stored
 * XML for every read, and any exception in Ejecutar is logged and stored as the request's error
 * state.
 */
using System;
using System.Data;
using System.Text;

using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using System.Xml;

namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Holds the request state between Inicializar and Ejecutar. Ejecutar reads CodPeticion, both
    /// flags and sParamXML, so it has to run after Inicializar.
    /// </summary>
    public class NovedadXDisfrute : BaseBD, IArchivosPLanos
    {
        HerramientasReportes prcHerramientas;
        private IDbConnection cnBD;
        private PeticionBD bdPeticion;
        private UtilHG Funcion;
        private UtilRptBD Util;
        private Int64 CodPeticion;
        private bool bCterEspeciales;
        private bool bArchivoBase;
        private string sParamXML = "";

        public NovedadXDisfrute(Motor MotorBD) : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            // bdPeticion is created here and again in Inicializar, so status calls never meet a
            // null object, though CodPeticion is still zero before Inicializar.
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);
        }

        /// <summary>
        /// Método para ejecutar proceso de manera independiente (Para ejecución desde SRV)
        /// </summary>
        /// <param name="o">Parámetro no usado, se hace para cumplir interface</param>
        public void Ejecutar(object o)
        {
            // The argument is ignored; both overloads do the same work.
            Ejecutar();
        }

        /// <summary>
        /// Método para ejecutar proceso de manera independiente
        /// </summary>
        public void Ejecutar()
        {
            string sNombreArchivo = "NovedadesPorDisfrute";
            string sIdentificador = "NovedadesPorDisfrute";
            StringBuilder sLinea = new StringBuilder();
            DateTime date = DateTime.Now;
            // The same pattern ResultadoParametro requires for type "F" values, used here to
            // format every date column written to the file.
            string sFormatoFecha = "yyyy/MM/dd";
            // Every field is followed by the separator, so each line, the header included, ends
            // with its seventeenth semicolon.
            string sSeparador = ";"; //Separador de campos
            // These locals hold the formatted values of the current row. Each branch in the loop
            // sets them, so no value carries over from an earlier row.
            string fechaOcurrencia = "";
            string fechalLiquidacion = "";
            string sFechaCausacionIni = "";
            string sFechaCausacionFin = "";
            string DIAS = "";
            try
            {


                // The using disposes the connection when the block ends, even on failure; this
                // method has no finally block.
                using (cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();

                    //Inicializar Procesamiento
                    prcHerramientas.inicializarGeneracionArchivo(sNombreArchivo, sIdentificador, bArchivoBase);

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Encabezado 1");

                    using (IDbCommand cmdConsulta = Motor.CrearCommand(cnBD))
                    {
                        // Each row is a benefit novelty joined to its employee's vinculación
                        // detail and to the benefit subscription in force on FECHAFIN. DIAS is
                        // computed only for benefit 'DIASM': VALORNOVEDAD * 30 divided by
                        // BasicoFecha_FRPP for the vinculación at the subscription start, then
                        // rounded to a whole number. For example, 500000 * 30 / 1500000 = 10.
                        // Other benefits get NULL. The VD.FECHAINI subquery keeps, for each
                        // vinculación, only the detail row with the latest start inside the date
                        // range. A vinculación with no detail row starting in the range is left
                        // out. A novelty qualifies if its enjoyment occurrence date is in the
                        // range, or the range start or end falls within its period, or its period
                        // starts inside the range, or it has no end and began by FECHAFIN. Each
                        // parameter is created once with CrearParam; later occurrences of FECHAINI
                        // and FECHAFIN only use NombreParam.
                        cmdConsulta.CommandText =
                            " SELECT " +
                            " E.CODEMPLEADO, " +
                            " E.EMPLEADO, " +
                            " VD.GRADO, " +
                            " BD.CODBENEFICIO, " +
                            " BD.BENEFICIO, " +
                            " BD.BENEFICIOTIPO, " +
                            " BD.BENEFICIOCLASE, " +
                            " BD.SECBENEFICIODISFRUTE, " +
                            " BD.TIPONOVEDAD, " +
                            " BD.CODCONCEPTO, " +
                            " BD.CONCEPTO, " +
                            " BD.VALORNOVEDAD, " +
                            " CASE BD.CODBENEFICIO WHEN 'DIASM' THEN CAST" +
                            "(ROUND(( BD.VALORNOVEDAD * 30 / " + Motor.Sql.Owner() + "BasicoFecha_FRPP(VD.NUMVINCULACION,BS.FECHAINI) ),0 ) AS INT) " +
                            " ELSE NULL END DIAS, " +
                            " BD.FECHAOCURRENCIA, " +
                            " BD.FECHALIQUIDACION, " +
                            " BD.FECHAINI, " +
                            " BD.FECHAFIN " +
                            " FROM " +
                            " DISFRUTENOVEDAD_VRBE BD, " +
                            " BENEFICIOSUSCRIPCION_TBE BS, " +
                            " EMPLEADO_VIPP E, " +
                            " VINCULACIONDET_TPP VD " +
                            " WHERE " +
                            " BD.NUMVINCULACION = VD.NUMVINCULACION " +

                            " AND VD.CODEMPLEADO = E.CODEMPLEADO" +

                            " AND BS.NUMVINCULACION = VD.NUMVINCULACION " +
                            " AND " + Motor.CrearParam(cmdConsulta, "FECHAFIN") + " BETWEEN BS.FECHAINI AND BS.FECHAFIN " +

                            " AND E.CODEMPLEADO BETWEEN   " + Motor.CrearParam(cmdConsulta, "EMPLEADOINI") + "   AND  " + Motor.CrearParam(cmdConsulta, "EMPLEADOFIN") +
                            " AND BD.CODBENEFICIO between   " + Motor.CrearParam(cmdConsulta, "BENEFICIOINI") + "   and   " + Motor.CrearParam(cmdConsulta, "BENEFICIOFIN") +
                            " AND VD.FECHAINI = (SELECT MAX(VD1.FECHAINI) FROM VINCULACIONDET_TPP VD1 WHERE VD1.NUMVINCULACION = VD.NUMVINCULACION AND VD1.FECHAINI BETWEEN " + Motor.CrearParam(cmdConsulta, "FECHAINI") + " AND " + Motor.NombreParam("FECHAFIN") + ") " +

                            " AND (        " +
                            "   (BD.FECHAOCURRENCIADISFRUTE between " + Motor.NombreParam("FECHAINI") + " AND " + Motor.NombreParam("FECHAFIN") + ")        " +
                            "   OR ( " + Motor.NombreParam("FECHAINI") + " between BD.fechaIni AND BD.fechaFin )        " +
                            "   OR ( " + Motor.NombreParam("FECHAFIN") + " between BD.fechaIni AND BD.fechaFin )        " +
                            "   OR ( BD.fechaIni between " + Motor.NombreParam("FECHAINI") + " AND " + Motor.NombreParam("FECHAFIN") + " )        " +
                            "   OR (BD.fechaIni <= " + Motor.NombreParam("FECHAFIN") + " and  BD.fechaFin is null)      " +
                            " ) ";

                        // Values are attached to the names created with CrearParam above. XML
                        // positions 0 to 5 must hold employee start, employee end, benefit start,
                        // benefit end, date start and date end, in that order. Date values arrive
                        // as DateTime when their TipoDato is "F" and as strings otherwise.
                        Motor.ValorParam(cmdConsulta, "EMPLEADOINI", ResultadoParametro(0));
                        Motor.ValorParam(cmdConsulta, "EMPLEADOFIN", ResultadoParametro(1));
                        Motor.ValorParam(cmdConsulta, "BENEFICIOINI", ResultadoParametro(2));
                        Motor.ValorParam(cmdConsulta, "BENEFICIOFIN", ResultadoParametro(3));
                        Motor.ValorParam(cmdConsulta, "FECHAINI", ResultadoParametro(4));
                        Motor.ValorParam(cmdConsulta, "FECHAFIN", ResultadoParametro(5));
                        // CommandTimeout is in seconds, so the query may run for up to five
                        // minutes.
                        cmdConsulta.CommandTimeout = 300;

                        using (IDataReader reader = cmdConsulta.ExecuteReader())
                        {
                            // The header is written once, before any data row, so an empty result
                            // still writes the header line. It goes through the same character
                            // replacement and guide-node step as the data lines.
                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle");
                            sLinea.Clear();
                            // The column names must stay in the same order as the values appended
                            // in the loop below.
                            sLinea.Append("EMPLEADO" + sSeparador);
                            sLinea.Append("NOMBREEMPLEADO" + sSeparador);
                            sLinea.Append("GRADO" + sSeparador);
                            sLinea.Append("CODBENEFICIO" + sSeparador);
                            sLinea.Append("BENEFICIO" + sSeparador);
                            sLinea.Append("BENEFICIOTIPO" + sSeparador);
                            sLinea.Append("BENEFICIOCLASE" + sSeparador);
                            sLinea.Append("SECDISFRUTE" + sSeparador);
                            sLinea.Append("TIPONOVEDAD" + sSeparador);
                            sLinea.Append("CODCONCEPTO" + sSeparador);
                            sLinea.Append("CONCEPTO" + sSeparador);
                            sLinea.Append("VALORNOVEDAD" + sSeparador);
                            sLinea.Append("DIAS" + sSeparador);
                            sLinea.Append("FECHAOCURRENCIA" + sSeparador);
                            sLinea.Append("FECHALIQUIDACION" + sSeparador);
                            sLinea.Append("FECHAINICIAL" + sSeparador);
                            sLinea.Append("FECHAFINAL" + sSeparador);

                            //Reemplazar Caracteres Especiales
                            if (bCterEspeciales)
                                sLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sLinea);
                            prcHerramientas.GenerarNodoGuia(reader);

                            prcHerramientas.EscribirLinea(sLinea, true, false, 0L);


                            while (reader.Read())
                            {
                                // In the SELECT, ordinals 13 to 16 are FECHAOCURRENCIA,
                                // FECHALIQUIDACION, FECHAINI and FECHAFIN. A null gives an empty
                                // column, and any other value is formatted with sFormatoFecha.
                                // Reordering the SELECT means changing these ordinals.
                                if (!reader.IsDBNull(13))
                                    fechaOcurrencia = reader.GetDateTime(13).ToString(sFormatoFecha);
                                else
                                    fechaOcurrencia = "";
                                if (!reader.IsDBNull(14))
                                    fechalLiquidacion = reader.GetDateTime(14).ToString(sFormatoFecha);
                                else
                                    fechalLiquidacion = "";
                                if (!reader.IsDBNull(15))
                                    sFechaCausacionIni = reader.GetDateTime(15).ToString(sFormatoFecha);
                                else
                                    sFechaCausacionIni = "";
                                if (!reader.IsDBNull(16))
                                    sFechaCausacionFin = reader.GetDateTime(16).ToString(sFormatoFecha);
                                else
                                    sFechaCausacionFin = "";

                                // Ordinal 11 is VALORNOVEDAD, not the SQL DIAS column. This local
                                // DIAS holds its whole-number part and fills the VALORNOVEDAD
                                // column, so 1234.75 becomes "1234" and -2.5 becomes "-2".
                                // GetDecimal expects the provider to return that column as a
                                // decimal.
                                if (!reader.IsDBNull(11))
                                    DIAS = Convert.ToString(Decimal.Truncate(reader.GetDecimal(11)));
                                else
                                    DIAS = "";

                                sLinea.Clear();
                                // Ordinals 0 to 10 are written as returned; a database null prints
                                // as an empty string, because DBNull.ToString returns one.
                                sLinea.Append(reader.GetValue(0).ToString() + sSeparador);
                                sLinea.Append(reader.GetValue(1).ToString() + sSeparador);
                                sLinea.Append(reader.GetValue(2).ToString() + sSeparador);
                                sLinea.Append(reader.GetValue(3).ToString() + sSeparador);
                                sLinea.Append(reader.GetValue(4).ToString() + sSeparador);
                                sLinea.Append(reader.GetValue(5).ToString() + sSeparador);
                                sLinea.Append(reader.GetValue(6).ToString() + sSeparador);
                                sLinea.Append(reader.GetValue(7).ToString() + sSeparador);
                                sLinea.Append(reader.GetValue(8).ToString() + sSeparador);
                                sLinea.Append(reader.GetValue(9).ToString() + sSeparador);
                                sLinea.Append(reader.GetValue(10).ToString() + sSeparador);

                                sLinea.Append(DIAS + sSeparador);
                                // Ordinal 12 is the SQL DIAS value, written under the DIAS header.
                                // It is empty for every benefit other than 'DIASM'.
                                sLinea.Append(reader.GetValue(12).ToString() + sSeparador);
                                sLinea.Append(fechaOcurrencia + sSeparador);
                                sLinea.Append(fechalLiquidacion + sSeparador);
                                sLinea.Append(sFechaCausacionIni + sSeparador);
                                sLinea.Append(sFechaCausacionFin + sSeparador);

                                //Si se pone true, reemplaza caracteres especiales
                                if (bCterEspeciales)
                                    sLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sLinea);

                                //GUIA ARCHIVO PLANO
                                prcHerramientas.GenerarNodoGuia(reader);

                                // Lines are written in reader order, and the query has no ORDER
                                // BY, so row order is whatever the database returns.
                                prcHerramientas.EscribirLinea(sLinea, true, false, 0L);

                            }

                            // These finishing steps run inside the reader's using, while the
                            // reader is still open, and only if the loop ends without an
                            // exception. A status update comes before each step, so after a
                            // failure the request shows the last step that started.
                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                            prcHerramientas.TerminarGeneracionArchivo();
                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");
                            prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT", null);
                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Logs the exception, then stores its full text as the request's error state.
                UtilHG.EventoCatch(ex);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
        }


        /// <summary>
        /// Método de inicialización de parámetros de ejecución del proceso
        /// </summary>
        /// <param name="ParamXML">XML con parámetros de ejecución</param>
        public void Inicializar(string ParamXML, Int64 pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            // Replaces the constructor's PeticionBD and marks the request as in process before
            // Ejecutar starts.
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;
            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }

        /// <summary>
        /// Método que retorna el valor de un parámetro dado su indíce.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            // The whole XML is re-parsed on every call, so one run of Ejecutar parses it six
            // times.
            XmlDocument xmlParam = new XmlDocument();
            xmlParam.LoadXml(sParamXML);

            XmlNode nodoRaizXML;
            XmlNode nodoPeticionReporteP;

            decimal iCod;
            String sTipoDato;
            object vResultado;

            nodoRaizXML = xmlParam.GetElementsByTagName("PeticionReporte")[0];
            // The index counts Param elements from zero in document order. An index past the last
            // one yields null, the next line then throws, and Ejecutar turns that into an error
            // state.
            nodoPeticionReporteP = nodoRaizXML.SelectSingleNode("Params").SelectNodes("Param")[iIndex];

            // Cod must hold a number, or decimal.Parse throws and the request ends in the error
            // state.
            iCod = decimal.Parse(nodoPeticionReporteP.SelectSingleNode("Cod").InnerText);
            sTipoDato = nodoPeticionReporteP.SelectSingleNode("TipoDato").InnerText.ToString();

            // A type "F" value must match year/month/day exactly. With no format provider, the
            // slashes stand for the current culture's date separator. Any other type comes back as
            // raw text.
            if (sTipoDato == "F")
                vResultado = DateTime.ParseExact(nodoPeticionReporteP.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                vResultado = nodoPeticionReporteP.SelectSingleNode("Valor").InnerText.ToString();


            return vResultado;
        }
    }
}
