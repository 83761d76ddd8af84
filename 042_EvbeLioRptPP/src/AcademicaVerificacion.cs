/*
 * Writes a semicolon-delimited report of academic verification records whose status equals a
 * requested code and whose date falls in a requested range: one header line, then one line per
 * record, newest first. Parameters come from ResultadoParametro, which parses the request XML
 * stored by Inicializar again on every call, so Inicializar has to run before Ejecutar. The file
 * is finished and stored only when at least one record was written. The request ends in Terminado
 * either way, or in Error when an exception is caught.
 */
using System;
using System.Text;
using System.Data;
using System.Xml;
using EVROLIN.HG.Comun;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;

namespace EvbeLio.Rpt.PP
{
    public class AcademicaVerificacion : BaseBD, IArchivosPLanos
    {
        /// <summary>
        /// One generator serves the header, the detail lines and ErrorControlado.
        /// </summary>
        HerramientasReportes prcHerramientas;
        /// <summary>
        /// Kept as a field so the finally block can close the connection opened inside the try.
        /// </summary>
        IDbConnection cnBD;
        PeticionBD bdPeticion;
        UtilHG Funcion;
        UtilRptBD Util;
        long CodPeticion;
        bool bCterEspeciales, bArchivoBase;
        string sParamXML = "";
        /// <summary>
        /// The bdPeticion created here is replaced by a new instance in Inicializar.
        /// </summary>
        public AcademicaVerificacion(Motor MotorBD) : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);
        }

        public void Ejecutar(object o)
        {
            Ejecutar();
        }

        /// <summary>
        /// The header line is written before the parameters are read. A bad parameter therefore
        /// leaves a started file holding only the header, and that file is not stored.
        /// </summary>
        public void Ejecutar()
        {
            // proc and archivo are the names handed to the file generator.
            string proc = "AcademicaVerificacion";
            string archivo = "Academica_TPP";

            StringBuilder sDetalle = new StringBuilder();
            decimal iLineaDetalle;
            iLineaDetalle = 0;

            string separador = ";";
            DateTime dFechaInicial, dFechaFinal;
            long iSecuenciaArchivo = 0;
            IDbCommand cdCabecera;


            try
            {
                using (IDbConnection conn = cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();

                    prcHerramientas.inicializarGeneracionArchivo(proc, archivo, bArchivoBase);

                    sDetalle.Clear();

                    // Header labels match the eight detail fields, and each is followed by the
                    // separator, the last one included.
                    sDetalle.Append("Documento" + separador +
                                "Empleado" + separador +
                                "Tipo de estudio" + separador +
                                "Modalidad" + separador +
                                "Titulo" + separador +
                                "Fecha" + separador +
                                "Medio de verificacion" + separador +
                                "Descripcion" + separador);

                    if (bCterEspeciales == true)
                        sDetalle = prcHerramientas.ReemplazarCaracteresEspeciales(sDetalle);

                    // The header write passes both flags and the running sequence. Detail writes
                    // pass false and 0.
                    iSecuenciaArchivo = prcHerramientas.EscribirLinea(sDetalle, true, true, iSecuenciaArchivo);

                    // Parameter 0 is the verification status code and must parse as a decimal.
                    decimal iCodVerificacion = decimal.Parse(ResultadoParametro(0).ToString());
                    // When its type is F, parameter 1 arrives as a DateTime. It is turned into
                    // text and parsed back with the current culture.
                    dFechaInicial = DateTime.Parse(ResultadoParametro(1).ToString());
                    // One day is added so that the exclusive upper bound also keeps records stamped
                    // later in the day on the end date. An end date D becomes D+1 at 00:00.
                    dFechaFinal = DateTime.Parse((ResultadoParametro(2)).ToString()).AddDays(1);

                    using (IDbCommand dcConsulta = cdCabecera = Motor.CrearCommand(cnBD))
                    {

                        cdCabecera.CommandText = @"
                                    SELECT  EMPLEADO_VIPP.CodEmpleado,
                                            EMPLEADO_VIPP.Empleado,
                                            CASE WHEN ACADEMICA_TPP.CodTipoEstudio = 'S' THEN 'Superior'  
                                                 WHEN ACADEMICA_TPP.CodTipoEstudio = 'T' THEN 'Intermedia' 
                                                 WHEN ACADEMICA_TPP.CodTipoEstudio = 'B' THEN 'Basica' 
                                                 WHEN ACADEMICA_TPP.CodTipoEstudio = 'I' THEN 'Informal' 
                                            END TipoEstudio, 
                                            MODALIDADACADEMICA_TPP.ModalidadAcademica, 
                                            ACADEMICA_TPP.Programa, 
                                            ACADEMICAVERIFICACION_TPP.Fecha, 
                                            ACADEMICAVERIFICACION_TPP.Medio, 
                                            ACADEMICAVERIFICACION_TPP.Observaciones 
                                    FROM ACADEMICA_TPP 
                                    INNER JOIN EMPLEADO_VIPP ON EMPLEADO_VIPP.CODEMPLEADO = ACADEMICA_TPP.CODEMPLEADO 
                                    INNER JOIN MODALIDADACADEMICA_TPP ON MODALIDADACADEMICA_TPP.CODMODALIDADACADEMICA = ACADEMICA_TPP.CODMODALIDADACADEMICA 
                                    INNER JOIN ACADEMICAVERIFICACION_TPP ON ACADEMICAVERIFICACION_TPP.CODEMPLEADO = ACADEMICA_TPP.CODEMPLEADO AND 
                                                                            ACADEMICAVERIFICACION_TPP.CONSECUTIVO = ACADEMICA_TPP.CONSECUTIVO 
                                    WHERE ACADEMICAVERIFICACION_TPP.CodAcademicaEstadoVerifica = " + Motor.CrearParam(cdCabecera, "CodVerificaEstado", iCodVerificacion) + @" AND 
                                          ACADEMICAVERIFICACION_TPP.Fecha >= " + Motor.CrearParam(cdCabecera, "FechaInicial", dFechaInicial) + @" AND ACADEMICAVERIFICACION_TPP.Fecha < " + Motor.CrearParam(cdCabecera, "FechaFinal", dFechaFinal) + @" 
                                    ORDER BY ACADEMICAVERIFICACION_TPP.Fecha DESC";
                        using (IDataReader lectEncabezado = cdCabecera.ExecuteReader())
                        {
                            while (lectEncabezado.Read())
                            {
                                iLineaDetalle++;
                                // Progress is written on every 500th row.
                                if ((iLineaDetalle == 0) || (iLineaDetalle % 500 == 0))
                                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + iLineaDetalle.ToString());

                                // Formatea a formato corto los campos de las fechas
                                string sFecha = DateTime.Parse(lectEncabezado.GetValue(5).ToString()).ToShortDateString();

                                sDetalle.Clear();

                                // Columns are read by position and must follow the SELECT order.
                                // Fecha, column 5, cannot be null here because the WHERE clause
                                // compares it, so the parse above fails only on unexpected text.
                                sDetalle.Append(lectEncabezado.GetValue(0) + separador);
                                sDetalle.Append(lectEncabezado.GetValue(1) + separador);
                                sDetalle.Append(lectEncabezado.GetValue(2) + separador);
                                sDetalle.Append(lectEncabezado.GetValue(3) + separador);
                                sDetalle.Append(lectEncabezado.GetValue(4) + separador);
                                sDetalle.Append(sFecha + separador);
                                sDetalle.Append(lectEncabezado.GetValue(6) + separador);
                                sDetalle.Append(lectEncabezado.GetValue(7) + separador);

                                if (bCterEspeciales == true)
                                    sDetalle = prcHerramientas.ReemplazarCaracteresEspeciales(sDetalle);

                                prcHerramientas.GenerarNodoGuia(lectEncabezado);
                                prcHerramientas.EscribirLinea(sDetalle, true, false, 0);
                            }
                        }
                    }
                    // A report holding only the header line is neither finished nor stored.
                    if (iLineaDetalle > 0)
                    {
                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                        prcHerramientas.TerminarGeneracionArchivo();
                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");
                        prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT", null);
                    }
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
            }
            catch (Exception ex)
            {
                // Logs the exception and stores its full text as the request's error message. The
                // finally block still closes the connection after the return.
                UtilHG.EventoCatch(ex);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
                return;
            }
            finally
            {
                // cnBD is null if creating the connection failed, which is why it is checked
                // first.
                if (cnBD != null && cnBD.State == ConnectionState.Open) cnBD.Close();
                
            }
        }

        /// <summary>
        /// Writes the message as one extra line through the same generator, with the flags a detail
        /// line uses.
        /// </summary>
        public void ErrorControlado(string Mensaje)
        {
            StringBuilder texto = new StringBuilder(Mensaje);
            prcHerramientas.EscribirLinea(texto, true, false, 0);
        }

        /// <summary>
        /// Must run before Ejecutar. It stores the XML that ResultadoParametro reads and the
        /// request code used in every state change.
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
        /// <summary>
        /// Loads the stored XML and takes the Param element at position iIndex under the Params
        /// node of the first PeticionReporte. An index beyond the list gives a null node and a
        /// NullReferenceException. A Cod that is not decimal text throws FormatException.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            decimal iCod;
            object oValorParam;
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(sParamXML);
            XmlNode xParam;
            XmlNode xPeticion = doc.GetElementsByTagName("PeticionReporte")[0];
            XmlNode xParams = xPeticion.SelectSingleNode("Params");
            XmlNodeList xListaParams = xParams.SelectNodes("Param");
            xParam = xListaParams[iIndex];
            iCod = decimal.Parse(xParam.SelectSingleNode("Cod").InnerText);
            string sTipoDato = xParam.SelectSingleNode("TipoDato").InnerText.ToString();
            // Type F values must be exactly in yyyy/MM/dd form and come back as DateTime. Every
            // other type returns the raw string.
            if (sTipoDato == "F")
                oValorParam = DateTime.ParseExact(xParam.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                oValorParam = xParam.SelectSingleNode("Valor").InnerText.ToString();
            return oValorParam;
        }
    }
}
