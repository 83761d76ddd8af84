/*
 * Writes a comma-separated accounting movement file for one payroll from liquidation totals. After
 * Inicializar stores the request XML, code and flags, Ejecutar reads the payroll code and document
 * date through ResultadoParametro. It sums liquidation values per account column and concept type,
 * and writes one line per sum with a running line number and a debit or credit mark. The request
 * state is updated at each stage and on every row, and the file is finished and stored even when
 * the query returns no rows.
 */
using System;
using System.Data;
using System.Text;
using System.Xml;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;

//-----------------------------------------------------------------
// Proposito:   Obtiene informacion del mcovimiento contable
//
// Parametro:   CodNomina: El codigo de la nomina a la que se va a generar el Movimiento Contable
// Parametro:   Fecha: Fecha de los documentos del movimiento contable
//
// Creación 02/09/2013 14:06
//-----------------------------------------------------------------
namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Follows the IArchivosPLanos flow: lines are built and stored through HerramientasReportes,
    /// and the request state is recorded through PeticionBD.
    /// </summary>
    public class MovimientoContable : BaseBD, IArchivosPLanos
    {
        HerramientasReportes prcHerramientas;
        IDbConnection cnBD;
        PeticionBD bdPeticion;
        long CodPeticion;

        bool bCterEspeciales;
        bool bArchivoBase;
        string sParamXML = "";
        /// <summary>
        /// Field separator placed after every field except the last.
        /// </summary>
        string sSeparador = ",";

        public MovimientoContable(Motor MotorBD) : base(MotorBD) {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
        }

        #region IArchivosPLanos Members
        public void Ejecutar(object o) {
            Ejecutar();
        }

        public void Ejecutar() {
            string Programa = "MovimientoContable";
            string Modelo = "MovimientoContable";
            // nLinea is fed to and taken back from EscribirLinea; ln is the one-based line number
            // written as the fifth field of each row.
            long nLinea = 0;
            long ln = 0;
            DateTime vFecha;
            StringBuilder sb;
            string sDocumento = "";
            string sDebCred = "";
            string sValorSigno = "";
            int nCont = 0;

            // Sets "Iniciando..." at the start of the run, in addition to the same state set by
            // Inicializar.
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
            try {
                IDbConnection dbConnection = cnBD = Motor.CrearConnection();
                try {
                    cnBD.Open();

                    prcHerramientas.inicializarGeneracionArchivo(Programa, Modelo, bArchivoBase);

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Encabezado");
                    //Encabezado
                    sb = new StringBuilder();

                    //Detalle
                    using (IDbCommand cmd = Motor.CrearCommand()) {
                        cmd.CommandText = " Select 1 MVCO_CIAS, 120 MVCO_TPCO,Decode(Lq.TipoConcepto,'I','1','D',AliasNumeroVd_frh('AUXILIARCTABLE',lq.CodTercero,0),'0'),Lq.TipoConcepto,Sum(Lq.Valor) " +
                                            " From ProcesoLiquidacion_TCL Pl,Liquidacion_TCL Lq Where Pl.CodNomina=" + Motor.CrearParam(cmd, "CodNomina") +
                                            " and Lq.CodNomina=Pl.CodNomina and Lq.TipoConcepto in('I','D') group by Decode(Lq.TipoConcepto,'I','1','D',AliasNumeroVd_frh('AUXILIARCTABLE',lq.CodTercero,0),'0'),Lq.TipoConcepto";
                        // The payroll code is bound as a command parameter rather than pasted into
                        // the SQL text.
                        Motor.ValorParam(cmd, "CodNomina", ResultadoParametro(0));
                        // The cast requires parameter 1 to have TipoDato "F"; any other type
                        // returns a string, the cast throws, and the request ends in the Error
                        // state.
                        vFecha = (DateTime)ResultadoParametro(1);
                        // The payroll code text must be at least six characters long: characters
                        // 1-4 fill ANO and characters 5-6 fill MES, while PERIODO is the fixed
                        // text "1". Each ResultadoParametro call parses the XML again.
                        sDocumento = string.Format("NOMINA DOCENTE ANO:{0} MES:{1} PERIODO:{2}", ResultadoParametro(0).ToString().Substring(0,4), ResultadoParametro(0).ToString().Substring(4,2), "1");
                        cmd.Connection = cnBD;

                        using (IDataReader rd = cmd.ExecuteReader()) {
                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle (Final)");
                            while (rd.Read()) {
                                if (rd.GetValue(3).ToString() == "I")
                                {
                                    sDebCred = "D";
                                    sValorSigno = "";
                                }
                                else
                                {
                                    sDebCred = "C";
                                    sValorSigno = "-";
                                }
                                ln++;
                                sb = new StringBuilder();
                                nCont += 1;
                                // Unlike the promotion file, progress is recorded on every row
                                // here.
                                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + nCont.ToString());

                                // Each line has eleven comma-separated fields: the two constants,
                                // "1", the parameter date as yyyyMM, the line number and the
                                // literal "111005004". They are followed by the decoded column,
                                // the document label, today's date as dd/MM/yyyy, the signed sum,
                                // and D or C.
                                sb.Append(rd.GetValue(0)?.ToString() + sSeparador);
                                sb.Append(rd.GetValue(1)?.ToString() + sSeparador);
                                sb.Append("1" + sSeparador);
                                sb.Append(vFecha.ToString("yyyyMM") + sSeparador);
                                sb.Append(ln.ToString() + sSeparador);
                                sb.Append("111005004" + sSeparador);
                                sb.Append(rd.GetValue(2)?.ToString() + sSeparador);
                                sb.Append(sDocumento + sSeparador);
                                sb.Append(DateTime.Now.ToString("dd/MM/yyyy") + sSeparador);
                                sb.Append(sValorSigno + rd.GetValue(4)?.ToString() + sSeparador);
                                sb.Append(sDebCred);

                                if (bCterEspeciales)
                                    sb = prcHerramientas.ReemplazarCaracteresEspeciales(sb);

                                prcHerramientas.GenerarNodoGuia(rd);
                                nLinea = prcHerramientas.EscribirLinea(sb, true, false, nLinea);
                            }
                        }
                    }

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Terminar Generacion de Archivo");
                    // These steps run whatever the row count, so an empty result still produces a
                    // stored file.
                    prcHerramientas.TerminarGeneracionArchivo();
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Insertar Archivo");
                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT");

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                    
                }
                finally {
                    if (dbConnection != null) dbConnection.Dispose();
                }
            }
            catch (Exception eReporteInfor) {
                // Every exception records its full ToString text, including the stack trace, as
                // the request's error message.
                UtilHG.EventoCatch(eReporteInfor);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, eReporteInfor.ToString());
            }
            finally {
                if (cnBD != null && cnBD.State == ConnectionState.Open)
                    cnBD.Close();
            }
        }

        /// <summary>
        /// Stores the parameter XML, request code and flags that Ejecutar reads, replaces the
        /// constructor's PeticionBD, and marks the request as in process.
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase) {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;

            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;

            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }

        /// <summary>
        /// Returns the iIndex-th Param value under Params in the first PeticionReporte element: a
        /// DateTime parsed exactly as yyyy/MM/dd when TipoDato is "F", and the Valor text
        /// otherwise. Cod must parse as a decimal, and a missing node leaves a null that makes the
        /// next access throw.
        /// </summary>
        private object ResultadoParametro(int iIndex) {
            decimal nValor;
            object vValor;
            string vTipoDato;

            XmlDocument xDoc = new XmlDocument();
            xDoc.LoadXml(sParamXML);

            XmlNode nPeticion = xDoc.GetElementsByTagName("PeticionReporte")[0];
            XmlNode nParams = nPeticion.SelectSingleNode("Params");
            XmlNode nLinea = nParams.SelectNodes("Param")[iIndex];
            XmlNode nCodigoConcepto = nLinea.SelectSingleNode("Cod");
            XmlNode nCampo = nLinea.SelectSingleNode("Valor");

            nValor = decimal.Parse(nCodigoConcepto.InnerText);
            vTipoDato = nLinea.SelectSingleNode("TipoDato").InnerText.ToString();

            if (vTipoDato == "F")
                vValor = DateTime.ParseExact(nCampo.InnerText, "yyyy/MM/dd", null);
            else
                vValor = nCampo.InnerText.ToString();
            return vValor;
        }
        #endregion
    }
}
