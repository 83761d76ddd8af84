/*
 * Writes a fixed-width payment file: one header line per header query row, one detail line per
 * employee account, and a closing totals line, then stores the file for the request. Inicializar
 * must run first to load the parameter XML, the request code and the flags. Ejecutar reads
 * parameters 5–8 for the date, account, total value and company id. The header uses the system
 * date and a bank-account lookup keyed by configuration 6109, and the detail uses payroll sums
 * filtered by parameters 0–4. Line counts and net amounts are summed along the way for the footer,
 * and ValidarSecuenciaArchivo supplies a header sequence number that restarts when the day of the
 * month changes.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Xml;
using EVROLIN.HG.Comun;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;

namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Same IArchivosPLanos pattern as the other file generators. Each run reassigns the connection
    /// field and closes it in its finally block.
    /// </summary>
    public class ArchivoMaestroBancoOccidenteV2 : BaseBD, IArchivosPLanos
    {
        #region variables

        private HerramientasReportes prcHerramientas;
        private IDbConnection cnBD;
        private PeticionBD bdPeticion;
        private UtilHG Funcion;
        private UtilRptBD Util;
        /// <summary>
        /// Request code for every status change. It stays zero until Inicializar runs.
        /// </summary>
        private long CodPeticion;
        private bool bCterEspeciales;
        private bool bArchivoBase;
        /// <summary>
        /// Raw parameter XML, parsed again on every ResultadoParametro call.
        /// </summary>
        private string sParamXML = "";

        #endregion

        #region constructor

        public ArchivoMaestroBancoOccidenteV2(Motor MotorBD) : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);

        }

        #endregion

        #region metodos EJECUTAR

        public void Ejecutar(object o)
        {
            Ejecutar();
        }

        public void Ejecutar()
        {
            string sTipoReporte = "ArchivoMaestroBancoOccidente";
            string sNomReporte = "ArchivoMaestroBancoOccidente";
            // Date format used for the generation date in every detail line, for example 8 digits,
            // year first.
            string sCodConceptoFechas = "yyyyMMdd";
            string sFechaGeneracion, sCodCuenta, sNitEmpresa;
            // lCantEncab counts the header lines actually written, and lCantRegis counts the
            // detail lines. The footer needs both.
            decimal lCantRegis=0, dcSumTotalValores=0, lCantEncab=0;
            decimal dcNetoPago = 0, totalValor = 0;

            try
            {
                using (cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();
                    prcHerramientas.inicializarGeneracionArchivo(sTipoReporte, sNomReporte, bArchivoBase);

                    // Parameter 5 goes through ToString and back through DateTime.Parse. This
                    // works when both run under the same culture, then it is reformatted as
                    // yyyyMMdd.
                    sFechaGeneracion = DateTime.Parse(ResultadoParametro(5).ToString()).ToString(sCodConceptoFechas);
                    sCodCuenta = ResultadoParametro(6).ToString();
                    // Parsed once. It is written unchanged into every detail line, not summed.
                    totalValor = decimal.Parse(ResultadoParametro(7).ToString());
                    sNitEmpresa = ResultadoParametro(8).ToString();

                    StringBuilder sbCadena = new StringBuilder();
                    //#########################################################################
                    //                              Encabezado
                    //#########################################################################
                     
                    using (IDbCommand dbCommand = Motor.CrearCommand(cnBD))
                    {
                        // Uses Oracle forms (sysdate, TO_CHAR, DUAL) directly. The comma join with
                        // BancosEmpresa_TCL yields one row per account of the configured bank, and
                        // each such row produces a header line.
                        dbCommand.CommandText = @"SELECT 
                                                        TO_CHAR(TO_DATE(TO_CHAR(sysdate, 'YYYYMMDD'), 'YYYYMMDD'), 'YYYYMMDD') FECHA,
                                                        (CASE WHEN EXISTS(SELECT 1 FROM BANCOSEMPRESA_TCL WHERE CODBANCO = (SELECT CONFIGURACION_FRH(6109) FROM DUAL)) THEN TO_CHAR(BEm.Cuenta) ELSE '0' END) AS NumeroCuenta,
                                                        TO_CHAR(TO_DATE(TO_CHAR(sysdate, 'hh24miss'), 'hh24miss'), 'hh24miss') HORA
                                                    FROM
                                                        PersonaJuridica_TPP P INNER JOIN TERCEROS_TCL T ON T.CODTERCERO = P.CODTERCERO , 
                                                        BancosEmpresa_TCL BEm
                                                    WHERE
                                                        P.CodPersonaJuridica = 1
                                                        AND BEm.CodBanco = (SELECT CONFIGURACION_FRH(6109) FROM DUAL)";
                       
                        using (IDataReader drdr = dbCommand.ExecuteReader())
                        {
                            while (drdr.Read())
                            {
                                lCantEncab = lCantEncab + 1;
                                sbCadena.Clear();
                                // Header layout: "01", date, account padded to 16, sequence
                                // zero-padded to 6, zero fields of 6, 4 and 4, the date again, the
                                // time, then "2" padded with spaces to 155.
                                sbCadena.Append("01");
                                sbCadena.Append(drdr.GetValue(0).ToString());
                                sbCadena.Append(Funcion.RPad(drdr.GetValue(1).ToString(), 16, ' '));

                                // Called once per header row, so each header line takes its own
                                // sequence value.
                                sbCadena.Append(Funcion.LPad(ValidarSecuenciaArchivo().ToString(), 6, '0'));
                                sbCadena.Append(Funcion.LPad("0", 6, '0'));
                                sbCadena.Append(Funcion.LPad("0", 4, '0'));
                                sbCadena.Append(Funcion.LPad("0", 4, '0'));
                                sbCadena.Append(drdr.GetValue(0).ToString());
                                sbCadena.Append(drdr.GetValue(2).ToString());
                                sbCadena.Append(Funcion.RPad("2", 155, ' '));

                                if (bCterEspeciales) sbCadena = prcHerramientas.ReemplazarCaracteresEspeciales(sbCadena);
                                prcHerramientas.EscribirLinea(sbCadena, true, false);
                            }
                        }
                    }
                    //#########################################################################
                    //                              Detalle
                    //#########################################################################

                    using (IDbCommand dbCommand = Motor.CrearCommand(cnBD))
                    {
                        // Sums income and expense per employee and account. FORMAPAGO is 2 when
                        // the account's bank is the configured bank and 3 otherwise. Rows must
                        // match the payroll code, the cost-centre prefix, and one scheme,
                        // provenance and bank group together.
                        dbCommand.CommandText = @"Select
                                                     e.CodEmpleado,
                                                     e.NumDocumento,
                                                     ALIASNUMERO_FRH('ARCMAEOCCTIPODOC',e.CodTipoDocumento),
                                                     ev.Apellido1,
                                                     ev.Apellido2,
                                                     ev.Nombre1,
                                                     ev.Nombre2,
                                                     ev.Empleado,
                                                     B.CODSUPERBANCARIA,
                                                     ALIASNUMERO_FRH('ARCMAEOCCTIPOCUEN',lb.TipoCuenta),
                                                     lb.NumCuenta,
                                                     Sum(s.SumaIngresos),
                                                     Sum(s.SumaEgresos),
                                                     (CASE WHEN LB.CODBANCO = CONFIGURACION_FRH(6109) THEN 2 ELSE 3 END) FORMAPAGO
                                                 From
                                                     Empleado_TPP e,
                                                     Empleado_VIPP ev,
                                                     Vinculacion_TPP v,
                                                     VinculacionDet_TPP vd,
                                                     LiquidacionBase_TCL lb inner join BANCO_TH B ON B.CODBANCO=LB.CODBANCO,
                                                     SumIngresosEgresos_VICL s
                                                 Where
                                                     vd.NumVinculacion=lb.NumVinculacion
                                                     And vd.VinculacionDet=lb.VinculacionDet
                                                     And v.NumVinculacion=lb.NumVinculacion
                                                     And e.CodEmpleado=v.CodEmpleado
                                                     AND ev.CodEmpleado = e.CodEmpleado
                                                     And s.CodNomina=lb.CodNomina
                                                     And s.NumVinculacion=lb.NumVinculacion
                                                     And lb.CodNomina=" + Motor.CrearParam(dbCommand, "Liquidacion") + @"
                                                     And vd.CodCentroCosto like CONCAT(" + Motor.CrearParam(dbCommand, "CentroCosto") + @",'%')
                                                     And Exists(
                                                      Select 'X' From EsquemaGrupoDet_TCL eg,GrupoProcedenciaDet_TCL gp,BancoGrupoDet_TCL bg
                                                      Where eg.CodEsquema=vd.CodEsquema And gp.CodProcedencia=s.CodProcedencia And bg.CodBanco=lb.CodBanco
                                                      And eg.CodEsquemaGrupo=" + Motor.CrearParam(dbCommand, "Esquemas") + @"
                                                      And gp.CodGrupoProcedencia=" + Motor.CrearParam(dbCommand, "Procedencias") + @"
                                                      And bg.CodBancoGrupo=" + Motor.CrearParam(dbCommand, "BancoGrupo") + @"
                                                     )
                                                 Group by
                                                     e.CodEmpleado,
                                                     e.NumDocumento,
                                                     e.CodTipoDocumento,
                                                     ev.Apellido1,
                                                     ev.Apellido2,
                                                     ev.Nombre1,
                                                     ev.Nombre2,
                                                     ev.Empleado,
                                                     B.CODSUPERBANCARIA,
                                                     lb.TipoCuenta,
                                                     lb.NumCuenta,
                                                     LB.CODBANCO";

                         // Parameter indexes 0–4 map in order to payroll, scheme group, provenance
                         // group, cost centre and bank group.
                         Motor.ValorParam(dbCommand, "Liquidacion", ResultadoParametro(0));
                         Motor.ValorParam(dbCommand, "Esquemas", ResultadoParametro(1));
                         Motor.ValorParam(dbCommand, "Procedencias", ResultadoParametro(2));
                         Motor.ValorParam(dbCommand, "CentroCosto", ResultadoParametro(3));
                         Motor.ValorParam(dbCommand, "BancoGrupo", ResultadoParametro(4));

                        using (IDataReader drdr = dbCommand.ExecuteReader())
                        {
                            // Configuration values 6107 and 6106 are read once before the loop,
                            // and each falls back to "0" when absent.
                            string sinconformidad = Motor.LeerConfiguracion(6107, "0");
                            string sobservacion = Motor.LeerConfiguracion(6106, "0");
                            while (drdr.Read())
                            {
                                lCantRegis = lCantRegis + 1;

                                // Net pay is income minus expense, truncated toward zero. For
                                // example, 1234.99 − 0 gives 1234, and −5.7 gives −5. The running
                                // total uses the truncated value.
                                dcNetoPago = decimal.Parse(drdr.GetValue(11).ToString()) - decimal.Parse(drdr.GetValue(12).ToString());
                                dcNetoPago = decimal.Truncate(dcNetoPago);
                                dcSumTotalValores = dcSumTotalValores + dcNetoPago;

                                sbCadena.Clear();
                                sbCadena.Append("03");
                                sbCadena.Append(Funcion.RPad(sCodCuenta, 16, ' '));
                                sbCadena.Append(sFechaGeneracion);
                                sbCadena.Append(drdr.GetValue(13).ToString());

                                // The integer amount is zero-padded to 18 digits with "00" added
                                // as cents, so 1234 is written as 16 zeros, then 1234, then 00.
                                sbCadena.Append(Funcion.LPad(long.Parse(dcNetoPago.ToString()).ToString(), 18, '0') + "00");
                                // Fields that follow, in order: document type (1), document number
                                // (14), full name (30), bank code zero-padded to 4, account type
                                // (1) and account number (16).
                                sbCadena.Append(Funcion.RPad(drdr.GetValue(2).ToString(), 1, ' '));
                                sbCadena.Append(Funcion.RPad(drdr.GetValue(1).ToString(), 14, ' '));
                                sbCadena.Append(Funcion.RPad(drdr.GetValue(7).ToString(), 30, ' '));
                                sbCadena.Append(Funcion.LPad(drdr.GetValue(8).ToString(), 4, '0'));

                                sbCadena.Append(Funcion.RPad(drdr.GetValue(9).ToString(), 1, ' '));
                                sbCadena.Append(Funcion.RPad(drdr.GetValue(10).ToString(), 16, ' '));
                                // The same total value from parameter 7 appears in every detail
                                // line, padded with spaces on the left to 12.
                                sbCadena.Append(Funcion.LPad(totalValor.ToString(), 12, ' '));
                                // Prefixes "TR" and "DM" come before the two configuration values,
                                // zero-padded to 3 and space-padded to 17.
                                sbCadena.Append("TR" + Funcion.LPad(sinconformidad, 3, '0'));
                                sbCadena.Append("DM" + Funcion.RPad(sobservacion, 17, ' '));
                                sbCadena.Append(Funcion.RPad(sNitEmpresa, 56, ' '));
                                sbCadena.Append(Funcion.RPad("", 10, ' '));

                                if (bCterEspeciales) sbCadena = prcHerramientas.ReemplazarCaracteresEspeciales(sbCadena);
                                prcHerramientas.EscribirLinea(sbCadena, true, false);
                                
                            }
                        }
                    }

                    //#########################################################################
                    //                              Footer
                    //#########################################################################
                    sbCadena.Clear();
                    // Footer layout: "99", total line count, a zero field, the detail count, the
                    // net total with cents, two more zero fields, a zero amount with cents, and
                    // 148 spaces.
                    sbCadena.Append("99");
                    // The first count is the detail count plus the header lines written and this
                    // footer; with one header, 10 detail lines give 00012.
                    sbCadena.Append(Funcion.LPad((lCantRegis+lCantEncab+1).ToString(), 5, '0'));
                    sbCadena.Append( Funcion.LPad("",5,'0'));
                    // Second count is the detail count alone; 10 detail lines give 00010.
                    sbCadena.Append(Funcion.LPad(lCantRegis.ToString(), 5, '0'));
                    // Sum of the truncated nets. For example, details of 1234 and 500 give 1734,
                    // zero-padded to 18 digits plus "00".
                    sbCadena.Append(Funcion.LPad(long.Parse(dcSumTotalValores.ToString()).ToString(), 18, '0') + "00");
                    sbCadena.Append(Funcion.LPad("",5,'0'));
                    sbCadena.Append(Funcion.LPad("",5,'0'));
                    sbCadena.Append(Funcion.LPad("",18,'0')+"00");
                    sbCadena.Append(Funcion.RPad("", 148, ' '));
                    if (bCterEspeciales) sbCadena = prcHerramientas.ReemplazarCaracteresEspeciales(sbCadena);
                    // The footer is the only line written with the third argument true.
                    prcHerramientas.EscribirLinea(sbCadena, true, true);

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");

                    prcHerramientas.TerminarGeneracionArchivo();

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");

                    // Stores the file with extension "TXT". ActualizarPeticion runs after the
                    // request is already marked Terminado.
                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT", null);
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");

                    bdPeticion.ActualizarPeticion(CodPeticion, "Archivo Maestro Pago Banco Occidente Multipago");
                }
            }
            catch (Exception ex) {

                // The exception is not rethrown. It is logged, and its full text becomes the Error
                // message.
                UtilHG.EventoCatch(ex);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                // Closes the connection only if it is still open when Ejecutar exits, after
                // success or failure.
                if (cnBD != null && cnBD.State == ConnectionState.Open) cnBD.Close();
            }
        }

        /// <summary>
        /// ARCMAEBANOCC1 holds the day of the month of the last run, and ARCMAEBANOCC2 is the
        /// counter. When today's day differs from the stored one, the stored day is rewritten and
        /// the counter is reset to 0. Both paths then return the next value from ValorSecuencia.
        /// </summary>
        public decimal ValidarSecuenciaArchivo()
        {
            var Fecha = DateTime.Now;
            
            // Only the day of the month is compared. A run on the 15th of a later month, with 15
            // stored, keeps the counter going instead of resetting it.
            if (!(Fecha.Day == int.Parse(Motor.LeerEscalar("SELECT SECUENCIA FROM SECUENCIA_TH WHERE CODSECUENCIA='ARCMAEBANOCC1'", "0").ToString())))
            {
                Motor.LeerEscalar("UPDATE SECUENCIA_TH SET SECUENCIA=" + Fecha.Day.ToString() + " WHERE CODSECUENCIA='ARCMAEBANOCC1'");
                Motor.LeerEscalar("UPDATE SECUENCIA_TH SET SECUENCIA=0 WHERE CODSECUENCIA='ARCMAEBANOCC2'");
                return decimal.Parse(Motor.ValorSecuencia("ARCMAEBANOCC2").ToString());
            }
            else
            {
                return decimal.Parse(Motor.ValorSecuencia("ARCMAEBANOCC2").ToString());
            }  
        }

        #endregion

        #region metodos

        /// <summary>
        /// Picks the zero-based Param under the first PeticionReporte. A "F" type returns a
        /// DateTime parsed from yyyy/MM/dd, and any other type returns the text. A missing node
        /// throws, and Ejecutar's catch then marks the request as Error.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            decimal iCod;
            object Valor;
            string sTipoDato;

            var xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(sParamXML);

            XmlNode peticion = xmlDoc.GetElementsByTagName("PeticionReporte")[0];
            XmlNode prm = peticion.SelectSingleNode("Params").SelectNodes("Param")[iIndex];
            iCod = Decimal.Parse(prm.SelectSingleNode("Cod").InnerText);
            sTipoDato = prm.SelectSingleNode("TipoDato").InnerText.ToString();

            if (sTipoDato == "F") Valor = DateTime.ParseExact(prm.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else Valor = prm.SelectSingleNode("Valor").InnerText.ToString();
            
            return Valor;
        }

        /// <summary>
        /// Must run before Ejecutar. It stores the XML, request code and flags, replaces the
        /// PeticionBD instance, and sets the request to Proceso "Iniciando...".
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            CterEspeciales = CterEspeciales;
            ArchivoBase = ArchivoBase;
            this.bCterEspeciales = CterEspeciales;
            this.bArchivoBase = ArchivoBase;
            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }
        
        #endregion
    }
}
