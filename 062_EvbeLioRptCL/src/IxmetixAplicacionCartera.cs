/*
 * Writes a semicolon-separated file of unsent portfolio deductions for one payroll. A single query
 * sums LIQUIDACION_TCL values in state P for concepts in the FINDAPLICARTERA collection. The query
 * then keeps only rows whose matching NOVOCASIONAL_TCL observation is marked NOENVIADO. Each
 * grouped row becomes one line holding the collection date parameter, employee, portfolio id,
 * summed discount, NUMVINCULACION and liquidation date. The request flow, with Inicializar first
 * and then Ejecutar, and the status reporting match the other report classes that read the same
 * parameter XML.
 */
using System;
using System.Linq;
using System.Text;
using System.Xml;
using EVROLIN.HG.BD;
using System.Data;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Comun;

namespace EvbeLio.Rpt.CL
{
    public class IxmetixAplicacionCartera : BaseBD, IArchivosPLanos
    {
        /// <summary>
        /// Owns the output file, opened with Encoding.Default, written one line per row, then
        /// closed and stored as TXT.
        /// </summary>
        private HerramientasReportes prcHerramientas;
        /// <summary>
        /// Kept as a field so the finally block can close the connection after a failure inside the
        /// using block.
        /// </summary>
        private IDbConnection cnBD;
        private PeticionBD bdPeticion;
        private UtilHG Funcion;
        private UtilRptBD Util;

        private long CodPeticion;
        private bool bCterEspeciales;
        private bool bArchivoBase;
        /// <summary>
        /// Request XML parsed by ResultadoParametro; Inicializar must set it before Ejecutar or the
        /// first parameter read fails.
        /// </summary>
        private string sParamXML = "";

        public IxmetixAplicacionCartera(Motor MotorBD) : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);
        }
        /// <summary>
        /// Ignores its argument and runs the parameterless Ejecutar.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }

        public void Ejecutar()
        {
            string sPeticion = "IxmetixAplicacionCartera";
            string sTitulo = "LIQUIDACION_TCL";
            decimal count = 0;
            StringBuilder sbLinea; string sSeparador = ";";
            try
            {
                using (cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();
                    prcHerramientas.inicializarGeneracionArchivo(sPeticion, sTitulo, bArchivoBase,Encoding.Default);
                    // One builder is reused for every row and cleared at the top of each
                    // iteration; if ReemplazarCaracteresEspeciales returns another builder, that
                    // one is reused from then on.
                    sbLinea = new StringBuilder();

                    using (IDbCommand cmdConsulta = Motor.CrearCommand(cnBD))
                    {
                        // Parameter 2 goes into a LIKE on CODEMPLEADO: the value 0 becomes % so
                        // every employee matches, and any other value is matched as a pattern.
                        string sCedulas = (string)ResultadoParametro(2);
                        if (sCedulas == "0")
                            sCedulas = "%";

                        // OBS holds an id, a semicolon and a status. For OBS ABC;NOENVIADO the
                        // first semicolon is at position 4, so IDCARTERA is ABC and the outer
                        // filter compares NOENVIADO. An OBS with no semicolon is compared whole,
                        // and a NULL OBS drops the row. Parameter 1 is selected as a constant
                        // FECHARECAUDO column and is part of the grouping.
                        cmdConsulta.CommandText = @"SELECT L.FECHARECAUDO,
                                                L.CODEMPLEADO,
                                                SUBSTR(L.OBS, 0,INSTR(L.OBS,';',1,1)-1) IDCARTERA,
                                                SUM(L.VALOR) DESCUENTO,
                                                L.NUMVINCULACION,
                                                L.FECHALIQUIDACION
                                                FROM
                                                        (SELECT " + Motor.CrearParam(cmdConsulta, "FechaRecaudo", ResultadoParametro(1)) + @" FECHARECAUDO,
                                                        L.FECHA FECHALIQUIDACION,
                                                        L.CODEMPLEADO
                                                        ,L.VALOR
                                                        ,(SELECT NO.OBS FROM NOVOCASIONAL_TCL NO WHERE 1=1 AND NO.NUMVINCULACION=L.NUMVINCULACION AND EXISTS (SELECT 'X' FROM COLECCIONCONCEPTO_TCL CC2 WHERE CC2.CODCOLECCION='FINDAPLICARTERA' AND CC2.CODCONCEPTO=L.CODCONCEPTO) AND L.FECHANOMINA >= NO.FECHALIQUIDACION AND L.FECHAINI <= NO.FECHALIQUIDACION AND NO.ORIGEN=14 AND NO.DETORIGEN=0 AND NO.CODCONCEPTO = L.CODCONCEPTO  GROUP BY NO.OBS) OBS,
                                                        L.NUMVINCULACION
                                                        FROM 
                                                        LIQUIDACION_TCL L
                                                        INNER JOIN COLECCIONCONCEPTO_TCL CC ON CC.CODCOLECCION='FINDAPLICARTERA' AND L.CODCONCEPTO=CC.CODCONCEPTO
                                                        WHERE 
                                                        1=1
                                                        AND L.CODNOMINA=" + Motor.CrearParam(cmdConsulta, "Liquidacion", ResultadoParametro(0)) + @"
                                                        AND L.ESTADO='P'
                                                        AND L.CODEMPLEADO LIKE " + Motor.CrearParam(cmdConsulta, "Cedulas", sCedulas) + @"
                                                        ) L
                                                WHERE SUBSTR(L.OBS, INSTR(L.OBS,';',1,1)+1) ='NOENVIADO'
                                                GROUP BY
                                                L.FECHARECAUDO,
                                                L.CODEMPLEADO,
                                                SUBSTR(OBS, 0,INSTR(OBS,';',1,1)-1),
                                                L.NUMVINCULACION,
                                                L.FECHALIQUIDACION";
                        using (IDataReader dr = cmdConsulta.ExecuteReader())
                        {
                            while (dr.Read())
                            {
                                // Clearing here stops the previous row's fields from carrying into
                                // the next line.
                                sbLinea.Clear();
                                count++;
                                // Status is updated on the first row and on every 500th row after
                                // it.
                                if (count == 1 || count % 500 == 0)
                                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + count);
                                // Both date columns go through ToString and DateTime.Parse before
                                // being formatted dd/MM/yyyy, so a NULL date throws and the run
                                // ends in Error.
                                sbLinea.Append(DateTime.Parse(dr.GetValue(0).ToString()).ToString("dd/MM/yyyy") + sSeparador);
                                sbLinea.Append(dr.GetValue(1).ToString() + sSeparador);
                                sbLinea.Append(dr.GetValue(2).ToString() + sSeparador);
                                sbLinea.Append(dr.GetValue(3).ToString() + sSeparador);
                                sbLinea.Append(dr.GetValue(4).ToString() + sSeparador);
                                // The last field has no trailing separator, so each line has six
                                // fields and five separators.
                                sbLinea.Append(DateTime.Parse(dr.GetValue(5).ToString()).ToString("dd/MM/yyyy"));
                                if (bCterEspeciales)
                                    sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);

                                prcHerramientas.GenerarNodoGuia(dr);
                                prcHerramientas.EscribirLinea(sbLinea);
                            }
                        }
                    }
                    // These status steps run only after all rows were written without error; a
                    // failure skips file storage entirely.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                    prcHerramientas.TerminarGeneracionArchivo();
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");
                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT");
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
            }
            catch (Exception ex)
            {
                // The exception goes to EventoCatch first and is then saved as the request's Error
                // message; it is not rethrown.
                UtilHG.EventoCatch(ex);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                // The null check covers failures before any connection was created.
                if (cnBD != null && cnBD.State == ConnectionState.Open)
                    cnBD.Close();
            }


        }
        /// <summary>
        /// Stores the inputs that Ejecutar and ResultadoParametro depend on and marks the request
        /// as started.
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
        /// Each call reparses the full XML and returns the zero-based Param at iIndex: type F is
        /// read as a DateTime in yyyy/MM/dd form and anything else as text. The (string) cast on
        /// parameter 2 therefore throws if that parameter is declared with type F.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            decimal iCod;
            object oValorParametro;
            string sTipoDato;

            XmlDocument xDoc = new XmlDocument();
            xDoc.LoadXml(sParamXML);
            XmlNode xNode = xDoc.GetElementsByTagName("PeticionReporte")[0];
            XmlNode xParams = xNode.SelectSingleNode("Params");
            XmlNode xParam = xParams.SelectNodes("Param")[iIndex];

            iCod = decimal.Parse(xParam.SelectSingleNode("Cod").InnerText);
            sTipoDato = xParam.SelectSingleNode("TipoDato").InnerText.ToString();
            if (sTipoDato == "F")
                oValorParametro = DateTime.ParseExact(xParam.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                oValorParametro = xParam.SelectSingleNode("Valor").InnerText.ToString();

            return oValorParametro;
        }

    }
}
