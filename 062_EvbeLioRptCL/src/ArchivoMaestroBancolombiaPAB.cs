/*
 * Builds a fixed-width bank payment file for one payroll settlement. It writes header lines for
 * the company's account at one bank, then, for each employee, a detail line with the net amount
 * followed by a fixed 264-character line taken from configuration. Inicializar must run first to
 * store the request XML, the request code and the flags. Ejecutar reads all inputs by position
 * through ResultadoParametro and writes lines through HerramientasReportes. It then passes a line
 * count and a summed total to SobreEscribir before storing the file. The request moves from
 * Proceso to Terminado, or to Error with the exception text when anything throws.
 */
using System;
using System.Text;
using System.Xml;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;

namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Implements IArchivosPLanos on top of BaseBD, whose Motor supplies connections, commands,
    /// parameters and configuration values.
    /// </summary>
    public class ArchivoMaestroBancolombiaPAB : BaseBD, IArchivosPLanos
    {
        /// <summary>
        /// Request XML stored by Inicializar. An empty value makes the first ResultadoParametro
        /// call fail in LoadXml.
        /// </summary>
        private string sParamXML = "";

        HerramientasReportes prcHerramientas;
        /// <summary>
        /// Kept as a field so the finally block can reach the connection opened in the using
        /// statement.
        /// </summary>
        System.Data.IDbConnection cnBD;
        PeticionBD bdPeticion;
        UtilHG Funcion;
        UtilRptBD Util;

        /// <summary>
        /// Request code updated by CambiarEstado. It is zero until Inicializar sets it.
        /// </summary>
        long CodPeticion;

        #region Miembros de IArchivosPLanos
        public ArchivoMaestroBancolombiaPAB(Motor MotorBD)
            : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);
        }

        bool bCterEspeciales;
        bool bArchivoBase;
        /// <summary>
        /// Ignores its argument and runs the parameterless Ejecutar.
        /// </summary>
        public void Ejecutar(Object o)
        {
            Ejecutar();
        }

        public void Ejecutar()
        {
            string sTipoReporte = "ArchivoMaestroBancolombiaPAB";
            string sNombreArchivo = "ArchivoMaestroBancolombiaPAB";
            string sValor1 = "0";
            string sValor2 = "0";

            StringBuilder sb = new StringBuilder();

            // Counts written lines, not employees: each employee adds 2, one for the detail line
            // and one for the configured line.
            decimal dCont;
            dCont = 0;

            // Running sum of the truncated net amounts, written after the loop as the 17-character
            // total.
            decimal dTotal;
            dTotal = 0;

            decimal dDatoIdentificador;

            decimal dSuma;

            long lNodo = 0;
            decimal dTransaccion;
            dTransaccion = 0;
            try
            {
                using (cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();
                    prcHerramientas.inicializarGeneracionArchivo(sTipoReporte,
                                                                 sNombreArchivo,
                                                                 bArchivoBase);
                    DateTime dFecha;
                    DateTime dFecha2;

                    // Positions used: 0 Liquidacion, 1 Esquemas, 2 Procedencias, 3 CentroCosto, 4
                    // BancoGrupo, 5 bank code, 6 application date, 7 file date, 8 name text, 9
                    // PersonaJuridica. Dates go through ToString and Parse, so both "F" values and
                    // text the current culture can parse are accepted.
                    dFecha = DateTime.Parse(ResultadoParametro(7).ToString());
                    dFecha2 = DateTime.Parse(ResultadoParametro(6).ToString());
                    int iCodBanco;
                    iCodBanco = int.Parse(ResultadoParametro(5).ToString());
                    string sLiquidacion;
                    sLiquidacion = ResultadoParametro(0).ToString();
                    string sNomPres;
                    sNomPres = ResultadoParametro(8).ToString();

                    using (System.Data.IDbCommand cmdHeader = Motor.CrearCommand(cnBD))
                    {
                        // Uses the company from parameter 9 and the bank from parameter 5. One
                        // header line is written per account row found; none is written when there
                        // is no such row.
                        cmdHeader.CommandText = "Select" +
                                        @"
                            pj.CodPersonaJuridica,
                            pj.NitPersonaJuridica,
                            pj.PersonaJuridica,
                            pj.DigitoVerificacion,
                            AliasNumero_FRTH('ARCBANCOLOTIPOCUEN',BE.TIPOCUENTA) TIPOCUENTA
                            From
                            PersonaJuridica_TPP pj
                            INNER JOIN BancosEmpresa_TCL BE ON BE.CODEMPRESA=pj.CODPERSONAJURIDICA
                            Where pj.CodPersonaJuridica=" + Motor.CrearParam(cmdHeader, "PersonaJuridica") + " AND BE.CODBANCO=" + Motor.CrearParam(cmdHeader, "Banco", iCodBanco);
                        Motor.ValorParam(cmdHeader, "PersonaJuridica", ResultadoParametro(9));
                        using (System.Data.IDataReader dr = cmdHeader.ExecuteReader())
                        {
                            while (dr.Read())
                            {
                                sb.Clear();
                                // The header fields add up to 264 characters, the same width as
                                // the detail line and the configured line.
                                sb.Append("1");//TIPO DE REGISTRO
                                sb.Append(Funcion.LPad(dr.GetValue(1).ToString(), 15, '0'));//NUMERO DE SERVICIO EMPRESA CONAVE 
                                sb.Append("I");//IDENTIFICADOR DE LA INFORMACIÓN CONTENIDA EN EL DETALLE DE LA TRANSACCIÓN
                                sb.Append(Funcion.LPad(" ", 15, ' '));//USO FUTURO   
                                sb.Append("240");
                                sb.Append(Funcion.LPad(" ", 10, ' '));//NOMBRE ARCHIVO
                                sb.Append(dFecha.ToString("yyyyMMdd"));//FECHA ACTUAL
                                sb.Append("AA");

                                sb.Append(dFecha2.ToString("yyyyMMdd"));//FECHA DE APLICACION
                                // Six '|' characters, matching the width of the six-digit count
                                // passed to SobreEscribir(1, …).
                                sb.Append(Funcion.LPad("|", 6, '|'));//HORA DE GENERACION

                                sb.Append(Funcion.LPad("0", 17, '0'));//IDENTIFICADOR REMESSA

                                // Seventeen '|' characters, matching the width of the 17-character
                                // total passed to SobreEscribir(2, …).
                                sb.Append(Funcion.LPad("|", 17, '|'));//NUEMRO DE AVISADO
                                // The charge account comes from Util.CuentaEmpresa using the bank
                                // code, not from the header query, with "0" as its last argument.
                                sb.Append(Funcion.LPad(Util.CuentaEmpresa(1, iCodBanco, 1, "0"), 11, '0'));//CUENTA CARGA
                                sb.Append(Funcion.LPad(dr.GetValue(4).ToString(), 1, '0'));//TIPO CUENTA CARGA

                                sb.Append(Funcion.LPad(" ", 149, ' '));//USO FUTURO

                                if (bCterEspeciales) sb = prcHerramientas.ReemplazarCaracteresEspeciales(sb);

                                prcHerramientas.GenerarNodoGuia(dr);
                                // Header lines pass true as the third argument and chain the node
                                // value returned by the previous call.
                                lNodo = prcHerramientas.EscribirLinea(sb, true, true, lNodo);
                            }
                        }
                    }

                    using (System.Data.IDbCommand cmd = Motor.CrearCommand(cnBD))
                    {
                        // Groups by employee and account so SumaIngresos and SumaEgresos become
                        // one pair of totals for each. The EXISTS clause keeps only rows whose
                        // schema, origin and bank belong to the requested groups. The cost center
                        // is a prefix match.
                        cmd.CommandText = "Select e.CodEmpleado, e.NumDocumento, e.CodTipoDocumento, ev.Empleado, e.Apellido1, e.Apellido2, e.Nombre1, e.Nombre2, lb.CodBanco, AliasNumero_FRTH('ARCBANCOLOTIPOCUEN',lb.TipoCuenta) TIPOCUENTA, lb.NumCuenta, Sum(s.SumaIngresos), Sum(s.SumaEgresos), pj.NitPersonaJuridica, pj.DigitoVerificacion, b.CodACH, b.CODBANCOLOMBIA " +
                                        @"From 
                            Empleado_TPP e, Empleado_VIPP ev, Vinculacion_TPP v, VinculacionDet_TPP vd, LiquidacionBase_TCL lb, SumIngresosEgresos_VICL s, Banco_TH b, PersonaJuridica_TPP pj " +
                             @"Where
                            vd.NumVinculacion=lb.NumVinculacion And vd.VinculacionDet=lb.VinculacionDet And v.NumVinculacion=lb.NumVinculacion And e.CodEmpleado=v.CodEmpleado And ev.CodEmpleado=e.CodEmpleado And s.CodNomina=lb.CodNomina And s.NumVinculacion=lb.NumVinculacion And b.CodBanco=lb.CodBanco " +
                            " And lb.CodNomina=" + Motor.CrearParam(cmd, "Liquidacion") + " " +
                            " And vd.CodCentroCosto like CONCAT(" + Motor.CrearParam(cmd, "CentroCosto") + ",'%') " +
                            " And pj.CodPersonaJuridica=" + Motor.CrearParam(cmd, "PersonaJuridica") + " " +
                            @" And Exists( 
                            Select 
                            'X' From EsquemaGrupoDet_TCL eg,GrupoProcedenciaDet_TCL gp,BancoGrupoDet_TCL bg 
                            Where eg.CodEsquema=vd.CodEsquema And gp.CodProcedencia=s.CodProcedencia And bg.CodBanco=lb.CodBanco 
                            And eg.CodEsquemaGrupo=" + Motor.CrearParam(cmd, "Esquemas") + @" 
                            And gp.CodGrupoProcedencia=" + Motor.CrearParam(cmd, "Procedencias") + @" 
                            And bg.CodBancoGrupo=" + Motor.CrearParam(cmd, "BancoGrupo") + " " +
                            @" ) Group by e.CodEmpleado, e.NumDocumento, e.CodTipoDocumento, ev.Empleado, e.Apellido1, e.Apellido2, e.Nombre1, e.Nombre2, lb.CodBanco, lb.TipoCuenta, lb.NumCuenta, pj.NitPersonaJuridica, pj.DigitoVerificacion, b.CodACH, b.CODBANCOLOMBIA";
                        // Binds every placeholder created in the SQL text above. PersonaJuridica
                        // reuses parameter 9, the same value the header query used.
                        Motor.ValorParam(cmd, "Liquidacion", ResultadoParametro(0));
                        Motor.ValorParam(cmd, "Esquemas", ResultadoParametro(1));
                        Motor.ValorParam(cmd, "Procedencias", ResultadoParametro(2));
                        Motor.ValorParam(cmd, "CentroCosto", ResultadoParametro(3));
                        Motor.ValorParam(cmd, "BancoGrupo", ResultadoParametro(4));
                        Motor.ValorParam(cmd, "PersonaJuridica", ResultadoParametro(9));
                        cmd.CommandTimeout = 1000;

                        using (System.Data.IDataReader dr = cmd.ExecuteReader())
                        {
                            string sTipoTransaccion;
                            // Only configuration 6107 fills the 21-character field of each detail
                            // line.
                            sTipoTransaccion = Motor.LeerConfiguracion(6107, "");

                            // Built once before the loop from configuration 6524: Substr cuts it
                            // to 264 characters and RPad fills it with spaces to 264. The same
                            // builder is then written after every detail line.
                            var sLineaTransaccion_Grande = new StringBuilder(Funcion.RPad(Funcion.Substr(Motor.LeerConfiguracion(6524, ""), 0, 264), 264, ' '));
                            while (dr.Read())
                            {

                                dDatoIdentificador = decimal.Parse(Funcion.Nvl(dr, 8, "0").ToString());// Identificador
                                sValor1 = Funcion.Nvl(dr, 9, "0").ToString();// Codigo Tipo Cuenta
                                sValor2 = Funcion.Nvl(dr, 10, "0").ToString();// Numero de la Cuenta


                                string sCodACHDestino;
                                // Column 16 is read through Nvl, so a missing value becomes "0"
                                // before padding.
                                sCodACHDestino = Funcion.Nvl(dr, 16, "0").ToString();

                                // Example: three employees leave dCont at 6.
                                dCont += 2;

                                // The net amount is the income sum (column 11) minus the deduction
                                // sum (column 12). Truncate drops the fraction toward zero, so
                                // 1234.75 becomes 1234.
                                dSuma = decimal.Parse(dr.GetValue(11).ToString()) - decimal.Parse(dr.GetValue(12).ToString());

                                dSuma = decimal.Truncate(dSuma);

                                // The total adds the truncated values, so it equals the sum of the
                                // amounts printed on the lines.
                                dTotal += dSuma;
                                sb.Clear();

                                // The detail fields also total 264 characters:
                                // 1+15+30+9+17+1+2+17+8+21+1+5+15+80+15+27.
                                sb.Append("6");//TIPO DE REGISTRO
                                sb.Append(Funcion.RPad(dr.GetValue(1).ToString(), 15, ' '));//NUMER DOCUMENTO DEL EMPLEADO
                                // The name joins column 4 and column 6 with one space before
                                // padding to 30.
                                sb.Append(Funcion.RPad((dr.GetValue(4).ToString().Trim()) + " " + dr.GetValue(6).ToString().Trim(), 30, ' '));//NOMBRE COMPLETO DEL EMPLEADO

                                // Column 16 is the bank's format-specific code, zero-padded to 9.
                                sb.Append(Funcion.LPad(sCodACHDestino, 9, '0'));//RUT DEL EMPLEADO


                                sb.Append(Funcion.RPad(sValor2, 17, ' '));//CUENTA BANCARIA DESTINO 
                                sb.Append(" ");//INDICADOR DE GMF
                                // Column 9 is the account type mapped through AliasNumero_FRTH.
                                sb.Append(Funcion.LPad(dr.GetValue(9).ToString(), 2, '0'));//INDICADOR_BANCO_AVISO 


                                // Two zeros are appended to the whole amount before padding: 1234
                                // becomes "123400", then "00000000000123400".
                                sb.Append(Funcion.LPad(dSuma.ToString() + "00", 17, '0'));//VALOR DE LA TRANACCION                     

                                sb.Append("00000000");//FECHA DE APLICACION

                                sb.Append(Funcion.RPad(sTipoTransaccion.ToString(), 21, ' '));//NUMERO DE CUENTA O CREDITO
                                sb.Append(" ");//TIPO DE DOCUMENTO DE IDENTIFICACION DEL TITULAR
                                sb.Append(Funcion.LPad(" ", 5, ' '));//COD BANCO BENEFICIARIO
                                sb.Append(Funcion.LPad(" ", 15, ' '));//NIT DEL BENEFICIARIO
                                sb.Append(Funcion.LPad(" ", 80, ' '));//NOMBRE DEL BENEFICIARIO
                                sb.Append(Funcion.LPad(" ", 15, ' '));//IDENTIFICADOR DE LA TRANSACCION DEL BENEFICIARIO
                                sb.Append(Funcion.LPad(" ", 27, ' '));//USO FUTURO
                                if (bCterEspeciales) sb = prcHerramientas.ReemplazarCaracteresEspeciales(sb);

                                prcHerramientas.GenerarNodoGuia(dr);
                                prcHerramientas.EscribirLinea(sb, true, false);
                                // Each detail line is followed by the configured line, which is
                                // why dCont grew by 2 for this pair.
                                prcHerramientas.EscribirLinea(sLineaTransaccion_Grande, true, false);
                            }
                        }
                    }

                    // Count example: three employees give dCont 6 and "000006". Above 999999, only
                    // the first six digits are kept.
                    prcHerramientas.SobreEscribir(1, dCont.ToString().PadLeft(6, '0').Substring(0, 6));
                    // Total example: dTotal 2500 becomes "250000", then "00000000000250000". When
                    // longer, only the first 17 characters are kept.
                    prcHerramientas.SobreEscribir(2, (dTotal.ToString() + "00").PadLeft(17, '0').Substring(0, 17));

                    // The state changes to Terminado only after InsertarArchivoPlano returns. An
                    // exception in either step sets Error instead.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                    prcHerramientas.TerminarGeneracionArchivo();

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");
                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT", null);

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
            }
            catch (Exception ex)
            {
                // Any failure is logged and its full text stored as the request's Error message.
                // Nothing is rethrown.
                UtilHG.EventoCatch(ex);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                // Closes the connection only if it is still open.
                if (cnBD != null && cnBD.State == System.Data.ConnectionState.Open) cnBD.Close();
            }
        }

        /// <summary>
        /// Writes the message as one ordinary, non-header line through the same
        /// HerramientasReportes instance.
        /// </summary>
        public void ErrorControlado(string Mensaje)
        {
            StringBuilder sb = new StringBuilder(Mensaje);
            prcHerramientas.EscribirLinea(sb, true, false);
        }

        /// <summary>
        /// Must be called before Ejecutar. It stores the request XML, the request code and the
        /// flags, then marks the request as Proceso "Iniciando...".
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            CterEspeciales = CterEspeciales;
            ArchivoBase = ArchivoBase;

            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;

            // Replaces the PeticionBD made in the constructor before the first state change.
            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }

        /// <summary>
        /// Returns the Param at position iIndex: a DateTime when TipoDato is "F", otherwise the
        /// Valor text. The XML is reloaded on each call.
        /// </summary>
        object ResultadoParametro(int iIndex)
        {
            decimal iCodParametro;
            object sResultado;
            string sTipoDato;

            XmlDocument XmlPeticion = new XmlDocument();
            XmlPeticion.LoadXml(sParamXML);
            XmlNode xmlPeticionReporte = XmlPeticion.GetElementsByTagName("PeticionReporte")[0];
            // Only the first PeticionReporte is read. An index past the last Param yields null, so
            // the next line throws NullReferenceException.
            XmlNode xmlPeticionReporteParam = xmlPeticionReporte.SelectSingleNode("Params").SelectNodes("Param")[iIndex];

            iCodParametro = decimal.Parse(xmlPeticionReporteParam.SelectSingleNode("Cod").InnerText);

            sTipoDato = xmlPeticionReporteParam.SelectSingleNode("TipoDato").InnerText.ToString();
            // "F" values must match "yyyy/MM/dd" exactly, or ParseExact throws FormatException.
            if (sTipoDato == "F")
                sResultado = DateTime.ParseExact(xmlPeticionReporteParam.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                sResultado = xmlPeticionReporteParam.SelectSingleNode("Valor").InnerText.ToString();

            return sResultado;
        }
        #endregion
    }
}
