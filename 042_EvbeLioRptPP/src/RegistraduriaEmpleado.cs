/*
 * Writes a semicolon-separated CSV of document type and number for employees whose employment is
 * in configured states, plus pensioner representatives with state 1, and stores it against a
 * report request. Inicializar must run first to set the request code and flags. Ejecutar writes
 * the header first but runs the query only when configuration 6425 reads S. Rows are counted, and
 * the file is finished and inserted only when at least one row was written. The request ends as
 * Terminado whether or not a file was inserted, or as Error when an exception is caught.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Xml;
namespace EvbeLio.Rpt.PP
{
    public class RegistraduriaEmpleado : BaseBD, IArchivosPLanos
    {
        private HerramientasReportes prcHerramientas;
        private IDbConnection cnBD;
        private PeticionBD bdPeticion;
        private UtilHG Funcion;
        private UtilRptBD Util;

        private long CodPeticion;

        private bool bCterEspeciales;
        private bool bArchivoBase;
        private decimal CodEntidad;
        private string sParamXML = "";


        public RegistraduriaEmpleado(Motor MotorBD) : base(MotorBD)
        {
            // The helpers use the same Motor that is passed to BaseBD.
            prcHerramientas = new HerramientasReportes(MotorBD);
            bdPeticion = new PeticionBD(MotorBD);
            Funcion = new UtilHG();
            Util = new UtilRptBD(MotorBD);
        }

        /// <summary>
        /// The argument is ignored; the call runs the same export as the parameterless overload.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }

        public void Ejecutar()
        {
            string sNombreArchivo = "ConsultaRegistraduria";
            string sProp1 = "EMPLEADO_TPP";
            StringBuilder sb = new StringBuilder();
            decimal count = 0;
            // The separator is local to this method and is used for the header and the rows alike.
            string sSeparador = ";";
            Int64 x = 0;
            try
            {
                using (cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();
                    prcHerramientas.inicializarGeneracionArchivo(sNombreArchivo, sProp1, bArchivoBase);

                    
                    sb.Clear();
                    sb.Append("Tipo Documento" + sSeparador + "Numero Documento");

                    // Here the header also goes through character replacement when the flag is
                    // set.
                    if (bCterEspeciales) sb = prcHerramientas.ReemplazarCaracteresEspeciales(sb);
                    // The header call passes true as the third argument, while data rows pass
                    // false.
                    x = prcHerramientas.EscribirLinea(sb, true, true, x);

                    //Consulto los datos a exportar

                    using (var cm = Motor.CrearCommand(cnBD))
                    {

                        // The query text is set, and the query run, only when configuration 6425
                        // reads S, and its default is N. The employment state defaults to 1; each
                        // comma-separated state is bound as its own value inside the IN list.
                        if (Motor.LeerConfiguracion(6425, "N") == "S")
                        {
                            string sCodEstadoVinculacion = Motor.LeerConfiguracion2("RNEC_ESTVINRPT", "1");
                            string[] aEstados = sCodEstadoVinculacion.Split(',');
                            // For example, a setting of "1, 3" splits into "1" and " 3", which are
                            // trimmed and bound as CodEstadoVinculacion0 and
                            // CodEstadoVinculacion1, giving an IN list of two placeholders joined
                            // by a comma.
                            string sParamsEstado = string.Join(",", aEstados.Select((e, i) => Motor.CrearParam(cm, "CodEstadoVinculacion" + i, e.Trim())));
                            // UNION drops duplicate type and number pairs, so a person found both
                            // as an employee and as a representative appears once. Ordering is
                            // numeric because both branches convert the number with TO_NUMBER,
                            // which needs document numbers made only of digits or the query fails
                            // and the request ends in Error. Representatives are filtered by state
                            // 1, fixed in the text, not by the configured list.
                            cm.CommandText = @"
                                    SELECT TD.TIPODOCUMENTO TIPODOCUMENTO,
                                           TO_NUMBER(E.NUMDOCUMENTO) AS NUMERODOCUMENTO
                                    FROM VINCULACIONDET_TPP VD,
                                         EMPLEADO_TPP E,
                                         VINCULACION_TPP V,
                                         TIPODOCUMENTO_TPP TD
                                    WHERE V.CODEMPLEADO = E.CODEMPLEADO
                                      AND VD.TIPOREG = 2
                                      AND TD.CODTIPODOCUMENTO = E.CODTIPODOCUMENTO
                                      AND VD.NUMVINCULACION = V.NUMVINCULACION
                                      AND V.CODVINCULACIONESTADO IN (" + sParamsEstado + @")
                                      AND V.NUMVINCULACION = VD.NUMVINCULACION
                                    UNION
                                    SELECT TD.TIPODOCUMENTO TIPODOCUMENTO,
                                           TO_NUMBER(PR.NUMERODOCUMENTO) AS NUMERODOCUMENTO
                                    FROM PENSIONADOREPRESENTANTE_TPP PR,
                                         TIPODOCUMENTO_TPP TD
                                    WHERE PR.CODESTADO = 1
                                      AND TD.CODTIPODOCUMENTO = PR.CODTIPODOCUMENTO
                                    ORDER BY NUMERODOCUMENTO
                            ";

                            using (IDataReader dr = cm.ExecuteReader())
                            {
                                //Escribo las lineas correspondientes a los datos de la BD
                                while (dr.Read())
                                {
                                    // The counter decides below whether the file is finished and
                                    // inserted.
                                    count = count + 1;
                                    //Construyo la línea
                                    sb.Clear();
                                    // A null type gives an empty field; the number follows with no
                                    // trailing separator, so each line reads type;number.
                                    sb.Append(dr.GetValue(0)?.ToString() + sSeparador);
                                    sb.Append(dr.GetValue(1));


                                    if (bCterEspeciales) sb = prcHerramientas.ReemplazarCaracteresEspeciales(sb);

                                    prcHerramientas.GenerarNodoGuia(dr);
                                    // Rows pass 0 as the position and discard the returned value,
                                    // unlike the header call, which keeps it in x.
                                    prcHerramientas.EscribirLinea(sb, true, false, 0);

                                }
                            }
                        }
                    }
                    // With zero rows, including when configuration 6425 is not S, the file is
                    // neither finished nor inserted, yet the request is still marked Terminado
                    // below.
                    if (count > 0)
                    {
                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Generando archivo...");
                        prcHerramientas.TerminarGeneracionArchivo();
                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Insertando archivo...");
                        prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "CSV", null);
                    }
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Terminado");
                }
            }
            catch (Exception exp)
            {
                // Any failure inside the try lands here, and the full exception text becomes the
                // request's Error message.
                UtilHG.EventoCatch(exp);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, exp.ToString());
            }
            finally
            {
                // Closes the connection if it is still open; cnBD is still null if creation failed
                // on the first run.
                if (cnBD != null && cnBD.State == ConnectionState.Open)
                    cnBD.Close();
            }
        }

        /// <summary>
        /// Writes Mensaje as one line with the same flags as the header; it neither changes the
        /// request state nor finishes or inserts the file.
        /// </summary>
        public void ErrorControlado(string Mensaje)
        {
            StringBuilder sb = new StringBuilder(Mensaje);
            prcHerramientas.EscribirLinea(sb, true, true, 0);
        }

        /// <summary>
        /// Stores the request code, flags and XML, builds a new bdPeticion and sets the request to
        /// Proceso; Ejecutar reads the code and flags set here.
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;

            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }



        private static DateTime? TryParseDateTime(string fecha)
        {
            if (DateTime.TryParse(fecha, out DateTime parsedDate))
            {
                return parsedDate;
            }
            return null;
        }

        private object ResultadoParametro(int iIndex)
        {
            var xDoc = new XmlDocument();
            xDoc.LoadXml(sParamXML);
            var nodoPeticion = xDoc.GetElementsByTagName("PeticionReporte")[0];
            var nodoParam = nodoPeticion.SelectSingleNode("Params").SelectNodes("Param")[iIndex];

            decimal iCodParametroReporte = decimal.Parse(nodoParam.SelectSingleNode("Cod").InnerText);
            string sTipoDato = nodoParam.SelectSingleNode("TipoDato").InnerText.ToString();
            object Resultado;
            if (sTipoDato == "F")
                Resultado = DateTime.ParseExact(nodoParam.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                Resultado = nodoParam.SelectSingleNode("Valor").InnerText.ToString();
            return Resultado;
        }

    }
}
