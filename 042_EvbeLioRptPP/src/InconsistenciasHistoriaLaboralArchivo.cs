/*
 * Exports the labor-history inconsistencies of one depuration process as comma-separated lines.
 * Each row is joined to its inconsistency type, to the employee's depuration dependency and to the
 * secretary action. Inicializar stores the parameter XML, request code and output flags. Ejecutar
 * builds the query with an optional state filter, writes one line per row, with each column passed
 * through RPad at its own width, then finishes the file, inserts it as TXT and marks the request
 * Terminado. Errors are logged and recorded as the request's Error state.
 */
using System;
using System.Data;
using System.Text;

using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;

namespace EvbeLio.Rpt.PP
{
    /// <summary>
    /// Inicializar must run before Ejecutar. ErrorControlado writes extra lines through the same
    /// HerramientasReportes instance.
    /// </summary>
    public class InconsistenciasHistoriaLaboralArchivo : BaseBD, IArchivosPLanos
    {
        private HerramientasReportes prcHerramientas;
        /// <summary>
        /// Kept as a field, set inside the using statement, so that the finally block can close it.
        /// </summary>
        private IDbConnection cnBD;
        private PeticionBD bdPeticion;
        private UtilHG Funcion;
        private UtilRptBD Util;
        private Int64 CodPeticion;
        private bool bCterEspeciales;
        private bool bArchivoBase;
        private string sParamXML = "";

        public InconsistenciasHistoriaLaboralArchivo(Motor MotorBD)
            : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);
        }

        public void Ejecutar(Object o)
        {
            Ejecutar();
        }

        /// <summary>
        /// Param 0 is the depuration process code and Param 1 an optional inconsistency state; this
        /// file has no header line.
        /// </summary>
        public void Ejecutar()
        {

            StringBuilder strLinea;

            string strSQL;
            string myFieldData = "";

            string stpEscribirArchivo = "InconsistenciasHistoriaLaboral";
            string fileName = "InconsistenciasHistoriaLaboral";

            try
            {

                // Sets the same "Iniciando..." state that Inicializar already set, before the
                // connection opens.
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");

                using (IDbConnection tempCon = cnBD = Motor.CrearConnection())
                {

                    cnBD.Open();
                    prcHerramientas.inicializarGeneracionArchivo(stpEscribirArchivo, fileName, bArchivoBase);

                    using (IDbCommand dbCommand = Motor.CrearCommand(cnBD))
                    {
                        //SQL
                        strSQL = "SELECT IHL.CODDEPURACIONPROCESO , IHL.CODEMPLEADO , IHL.CODTIPOINCONSISTENCIA , TI.TIPOINCONSISTENCIA , IHL.CODNOVEDAD , IHL.NOVEDAD , IHL.FECHAREPORTE , IHL.ESTADO CODESTADO , DECODE(IHL.ESTADO ,0,'INGRESADA' ,1,'REPORTADA' ,2,'REVISADA' ,3,'ACTUALIZADO' ,4,'CERRADO' ,5,'PENDIENTE DE DOCUMENTACION') ESTADO, DE.CODDEPENDENCIA, DEP.DEPENDENCIA, IHL.CODACCIONSECRETARIA, ACS.ACCIONSECRETARIA FROM INCONSISTENCIAHISTLAB_TPP IHL, TIPOINCONSISTENCIA_TPP TI, DEPURACIONEMPLEADO_TPP DE, DEPENDENCIA_TEO DEP , DEPURACIONPROCESO_TPP DP, ACCIONSECRETARIA_TPP ACS WHERE TI.CODTIPOINCONSISTENCIA = IHL.CODTIPOINCONSISTENCIA AND DE.CODEMPLEADO = IHL.CODEMPLEADO AND DE.CODDEPURACIONPROCESO= IHL.CODDEPURACIONPROCESO AND DEP.CODDEPENDENCIA = DE.CODDEPENDENCIA AND DP.CODDEPURACIONPROCESO = IHL.CODDEPURACIONPROCESO AND IHL.CODACCIONSECRETARIA = ACS.CODACCIONSECRETARIA AND IHL.CODDEPURACIONPROCESO = " + Motor.CrearParam(dbCommand, "CodProceso");

                        // The state condition and its parameter are added only when Param 1 passes
                        // Validar.EsNumero; otherwise rows of every state are listed. The
                        // condition must be appended before ORDER BY.
                        if (Validar.EsNumero(ResultadoParametro(1).ToString()))
                        {
                            strSQL += " AND IHL.ESTADO = " + Motor.CrearParam(dbCommand, "Estado");
                            Motor.ValorParam(dbCommand, "Estado", ResultadoParametro(1));
                        }

                        strSQL += " ORDER BY IHL.FECHAREPORTE";
                        dbCommand.CommandText = strSQL;

                        // The process code is upper-cased before it is bound.
                        Motor.ValorParam(dbCommand, "CodProceso", ResultadoParametro(0).ToString().ToUpper());


                        using (IDataReader dbReader = dbCommand.ExecuteReader())
                        {
                            // Marked as running once the reader is open, before the first row is
                            // read.
                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso...");

                            while (dbReader.Read())
                            {
                                // NOVEDAD is cut when it contains a hyphen that is not its first
                                // character. Substring keeps one character less than the hyphen's
                                // position, so "ABC - Detalle", with the hyphen at 4, becomes
                                // "ABC". A leading hyphen leaves the text unchanged.
                                myFieldData = dbReader.GetValue(5).ToString();

                                if (myFieldData.IndexOf("-") > 0)
                                {
                                    myFieldData = myFieldData.Substring(0, myFieldData.IndexOf("-") - 1);
                                }

                                strLinea = new StringBuilder();
                                // Each column goes through RPad with its own width (6, 14, 3, 70
                                // and so on) and a space, followed by a comma; the last column
                                // gets no comma.
                                strLinea.Append(Funcion.RPad(dbReader.GetValue(0).ToString(), 6, ' ') + ",");
                                strLinea.Append(Funcion.RPad(dbReader.GetValue(1).ToString(), 14, ' ') + ",");
                                strLinea.Append(Funcion.RPad(dbReader.GetValue(2).ToString(), 3, ' ') + ",");
                                strLinea.Append(Funcion.RPad(dbReader.GetValue(3).ToString(), 70, ' ') + ",");
                                strLinea.Append(Funcion.RPad(dbReader.GetValue(4).ToString(), 3, ' ') + ",");
                                strLinea.Append(Funcion.RPad(myFieldData, 30, ' ') + ",");
                                strLinea.Append(Funcion.RPad(dbReader.GetValue(6).ToString(), 10, ' ') + ",");
                                strLinea.Append(Funcion.RPad(dbReader.GetValue(7).ToString(), 3, ' ') + ",");
                                strLinea.Append(Funcion.RPad(dbReader.GetValue(8).ToString(), 27, ' ') + ",");
                                strLinea.Append(Funcion.RPad(dbReader.GetValue(9).ToString(), 25, ' ') + ",");
                                strLinea.Append(Funcion.RPad(dbReader.GetValue(10).ToString(), 50, ' ') + ",");
                                strLinea.Append(Funcion.RPad(dbReader.GetValue(11).ToString(), 3, ' ') + ",");
                                strLinea.Append(Funcion.RPad(dbReader.GetValue(12).ToString(), 20, ' '));

                                if (bCterEspeciales)
                                {
                                    strLinea = prcHerramientas.ReemplazarCaracteresEspeciales(strLinea);
                                }

                                prcHerramientas.GenerarNodoGuia(dbReader);
                                // Uses the three-argument EscribirLinea, which takes no line
                                // counter.
                                prcHerramientas.EscribirLinea(strLinea, true, false);
                            }
                        }
                    }


                    // Unlike HistorialOcurrencias and InformacionAfiliacionFondos, there is no
                    // row-count check here, so a run with no rows still goes through
                    // TerminarGeneracionArchivo and InsertarArchivoPlano.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                    prcHerramientas.TerminarGeneracionArchivo();

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");

                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT");

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");

                }

            }
            catch (Exception exp)
            {

                // Not rethrown: the exception is logged and its full text is stored as the
                // request's Error message.
                UtilHG.EventoCatch(exp);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, exp.ToString());

            }
            finally
            {
                // Closes the connection even after an exception, if it is still open.
                if (cnBD != null && cnBD.State == ConnectionState.Open) cnBD.Close();
            }

        }

        /// <summary>
        /// Writes the message as a single line through the writer used for the rows.
        /// </summary>
        public void ErrorControlado(string Mensaje)
        {
            StringBuilder linea = new StringBuilder(Mensaje);
            prcHerramientas.EscribirLinea(linea, true, false);
        }

        /// <summary>
        /// Must precede Ejecutar. It stores the settings, creates a new PeticionBD and sets the
        /// request to Proceso.
        /// </summary>
        public void Inicializar(string ParamXML, Int64 pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;
            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }


        /// <summary>
        /// Parses sParamXML again on each call and returns the iIndex-th Param's Valor, as a
        /// DateTime parsed from yyyy/MM/dd when TipoDato is F and as a string otherwise. A
        /// non-decimal Cod throws, and a missing index gives a null node.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            decimal result = default(decimal);
            System.Xml.XmlDocument _XmlDocument = new System.Xml.XmlDocument();
            _XmlDocument.LoadXml(sParamXML);

            System.Xml.XmlNode _XmlNode = _XmlDocument.GetElementsByTagName("PeticionReporte")[0];
            System.Xml.XmlNode xnlParam = _XmlNode.SelectSingleNode("Params").SelectNodes("Param")[iIndex];

            result = decimal.Parse(xnlParam.SelectSingleNode("Cod").InnerText);
            var vTipoDato = xnlParam.SelectSingleNode("TipoDato").InnerText.ToString();
            if (vTipoDato == "F")
                return DateTime.ParseExact(xnlParam.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                return xnlParam.SelectSingleNode("Valor").InnerText.ToString();
        }

    }
}
