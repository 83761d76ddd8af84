/*
 * Writes a semicolon-separated flat file with one line per employee bond that has liquidation rows
 * in a given payroll, and stores it against a report petition. Inicializar must run first to
 * supply the parameter XML and petition code. Ejecutar queries the liquidation base and, for
 * liquidations that include the concepts 'VACNS' or 'DIVAC', replaces the period dates with the
 * span of vacation records in state 'R'. Each row goes through the shared HerramientasReportes
 * instance, and progress and the final state go to the petition. ResultadoParametro re-reads the
 * XML on every call.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EvbeLio.CL.Modelo;
using System;
using System.Data;
using System.Text;
using System.Xml;

namespace EvbeLio.Rpt.CL
{
    public class IxmetixLiquidacionCartera : BaseBD, EVROLIN.HG.Proceso.IArchivosPLanos
    {
        /// <summary>
        /// Shared file builder that is initialized, fed every line, then finished and inserted as
        /// the petition's file.
        /// </summary>
        EVROLIN.HG.Proceso.HerramientasReportes prcHerramientas;

        IDbConnection cnBD;
        PeticionBD bdPeticion;
        UtilHG Funcion;
        UtilRptBD Util;

        long CodPeticion;
        private bool bCterEspeciales;
        private bool bArchivoBase;
        private string sParamXML = "";

        public IxmetixLiquidacionCartera(Motor MotorBD)
            : base(MotorBD)
        {
            prcHerramientas = new EVROLIN.HG.Proceso.HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);
        }

        public void Ejecutar(object o)
        {
            Ejecutar();
        }

        /// <summary>
        /// Parameters read: 0 is the liquidation code, 1 the collection date written into every
        /// row, and 2 an employee code filter.
        /// </summary>
        public void Ejecutar()
        {
            string strNomMedio = "IxmetixLiquidacionCartera";
            string strNomArchivoOri = "LIQUIDACION_TCL";
            // Counts written rows so that progress is reported on the first row and every 500th
            // row.
            decimal NumReg = 0;

            try
            {
                IDbCommand cmdBD;
                IDataReader drEmpleado;

                using (cnBD = Motor.CrearConnection())
                {
                cnBD.Open();

                prcHerramientas.inicializarGeneracionArchivo(strNomMedio, strNomArchivoOri, bArchivoBase, System.Text.Encoding.Default);
                StringBuilder sbLinea = new StringBuilder();
                string strSep = ";";

                using (cmdBD = Motor.CrearCommand(cnBD))
                {
                    // The direct cast throws InvalidCastException if this parameter is typed "F",
                    // because ResultadoParametro then returns a DateTime.
                    string paramRecaudo = (string)ResultadoParametro(2);
                    // "0" becomes "%", so the LIKE filter matches any employee code. Any other
                    // value is used as given, so it may contain its own wildcards.
                    if (paramRecaudo == "0")
                        paramRecaudo = "%";

                    // For a 'VAC' liquidation, the start date is the earliest vacation start whose
                    // FECHALIQUIDACION equals the base's end date, falling back to LB.FECHAINI
                    // when there is none. The end date is the latest matching vacation end,
                    // falling back to LB.FECHAFIN. The EXISTS clause keeps only bases with a
                    // liquidation row of the same detail and state.
                    cmdBD.CommandText = @"SELECT 
                                                        V.CODEMPLEADO,
                                                        (CASE WHEN EXISTS (SELECT 'X' FROM LIQUIDACION_TCL L2 WHERE 1=1 AND L2.CODNOMINA=LB.CODNOMINA AND L2.NUMVINCULACION = LB.NUMVINCULACION AND L2.CODCONCEPTO in ('VACNS','DIVAC') AND L2.ESTADO=LB.ESTADO)
                                                              THEN (SELECT CASE WHEN MIN(VT.FECHAINI) IS NULL THEN LB.FECHAINI ELSE MIN(VT.FECHAINI) END
                                                                       FROM VACACIONESTOMADAS_TCL VT
                                                                       WHERE VT.ESTADO = 'R'
                                                                       AND VT.FECHALIQUIDACION = LB.FECHAFIN
                                                                       AND VT.NUMVINCULACION = LB.NUMVINCULACION)
                                                              ELSE LB.FECHAINI END) FECHAINICIOCUOTAS,
                                                        (CASE WHEN EXISTS (SELECT 'X' FROM LIQUIDACION_TCL L2 WHERE 1=1 AND L2.CODNOMINA=LB.CODNOMINA AND L2.NUMVINCULACION = LB.NUMVINCULACION AND L2.CODCONCEPTO in ('VACNS','DIVAC') AND L2.ESTADO=LB.ESTADO)
                                                              THEN (SELECT CASE WHEN MAX(VT.FECHAFIN) IS NULL THEN LB.FECHAFIN ELSE MAX(VT.FECHAFIN) END
                                                                       FROM VACACIONESTOMADAS_TCL VT
                                                                       WHERE VT.ESTADO = 'R'
                                                                       AND VT.FECHALIQUIDACION = LB.FECHAFIN
                                                                       AND VT.NUMVINCULACION = LB.NUMVINCULACION)
                                                              ELSE LB.FECHAFIN END) FECHAFINCUOTAS, " + Motor.CrearParam(cmdBD, "FechaRecaudo", ResultadoParametro(1)) + @" FECHARECAUDO,
                                                        (CASE WHEN EXISTS(SELECT 'X' FROM LIQUIDACION_TCL L2 WHERE 1=1 AND L2.CODNOMINA=LB.CODNOMINA AND L2.NUMVINCULACION = LB.NUMVINCULACION AND L2.CODCONCEPTO in ('VACNS','DIVAC') AND L2.ESTADO=LB.ESTADO) THEN 'VAC' ELSE 'NOR' END) TIPOLIQUIDACION,
                                                        V.NUMVINCULACION
                                                        FROM 
                                                        LIQUIDACIONBASE_TCL LB
                                                        INNER JOIN VINCULACION_TPP V ON V.NUMVINCULACION=LB.NUMVINCULACION
                                                        WHERE LB.CODNOMINA=" + Motor.CrearParam(cmdBD, "Liquidacion", ResultadoParametro(0)) + @"
                                                        AND V.CODEMPLEADO LIKE " + Motor.CrearParam(cmdBD, "Recaudo", paramRecaudo) + @"
                                                        AND EXISTS (SELECT 'X' FROM LIQUIDACION_TCL L2 WHERE L2.NUMVINCULACION=LB.NUMVINCULACION AND L2.CODNOMINA=LB.CODNOMINA AND L2.VINCULACIONDET=LB.VINCULACIONDET AND L2.ESTADO=LB.ESTADO)
                                                        ORDER BY V.CODEMPLEADO";

                    // Columns 1 to 3 must parse as dates, or the run fails and the petition is
                    // marked Error.
                    using (drEmpleado = cmdBD.ExecuteReader())
                    {
                        while (drEmpleado.Read())
                        {
                            sbLinea.Clear();

                            NumReg++;
                            if (NumReg == 1 || NumReg % 500 == 0)
                                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + NumReg.ToString());

                            //Datos del Empleado
                            sbLinea.Append(drEmpleado.GetValue(0).ToString() + strSep);
                            // All three dates are written as dd/MM/yyyy.
                            sbLinea.Append(DateTime.Parse(drEmpleado.GetValue(1).ToString()).ToString("dd/MM/yyyy") + strSep);
                            sbLinea.Append(DateTime.Parse(drEmpleado.GetValue(2).ToString()).ToString("dd/MM/yyyy") + strSep);
                            sbLinea.Append(DateTime.Parse(drEmpleado.GetValue(3).ToString()).ToString("dd/MM/yyyy") + strSep);
                            sbLinea.Append(drEmpleado.GetValue(4).ToString() + strSep);
                            // The bond number is the last field, with no separator after it.
                            sbLinea.Append(drEmpleado.GetValue(5).ToString());

                            if (bCterEspeciales)
                                sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);

                            prcHerramientas.GenerarNodoGuia(drEmpleado);
                            prcHerramientas.EscribirLinea(sbLinea, true, false, 0);

                        }
                    }
                }

                // The file is finished, then inserted with the petition code and type "TXT", and
                // only then is the petition marked Terminado.
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                prcHerramientas.TerminarGeneracionArchivo();
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");
                prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT", null);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }

            }//Fin del try
            catch (Exception ex)
            {
                // The exception is logged and its full text stored as the petition's Error
                // message; it is not rethrown.
                UtilHG.EventoCatch(ex);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                // Closes the field-held connection if an exception left it open.
                if (cnBD != null && cnBD.State == ConnectionState.Open)
                    cnBD.Close();
            }
        }//Fin del metodo Ejecutar

        /// <summary>
        /// Must be called before Ejecutar. It stores the XML, petition code and flags, then records
        /// "Iniciando..." on the petition.
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            CterEspeciales = CterEspeciales;
            ArchivoBase = ArchivoBase;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;

            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }//Fin del metodo Inicializar

        /// <summary>
        /// Returns the zero-based Param under the first PeticionReporte's Params node. It yields a
        /// DateTime for type "F" and text otherwise.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            decimal codigo;
            object valor;
            string tipoDato;
            XmlDocument x = new XmlDocument();
            x.LoadXml(sParamXML);

            XmlNode nNode = x.GetElementsByTagName("PeticionReporte")[0];
            XmlNode Parametro = nNode.SelectSingleNode("Params").SelectNodes("Param")[iIndex];
            codigo = decimal.Parse(Parametro.SelectSingleNode("Cod").InnerText);
            tipoDato = Parametro.SelectSingleNode("TipoDato").InnerText.ToString();
            // Dates must match yyyy/MM/dd exactly, so a value such as "2024-05-31" throws
            // FormatException.
            if (tipoDato == "F")
                valor = DateTime.ParseExact(Parametro.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                valor = Parametro.SelectSingleNode("Valor").InnerText.ToString();
            return valor;
        }//Fin del metodo ResultadoParametro
    }//Fin de la clase IxmetixLiquidacionCartera 
}
