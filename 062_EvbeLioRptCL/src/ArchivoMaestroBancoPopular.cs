/*
 * Builds a fixed-width payroll payment file with one header line per company bank account row and
 * one detail line per employee account, then writes the count and net totals back into it.
 * Inicializar must be called first to store the request XML, the request code and the flags, and
 * to mark the request as in process. Ejecutar opens one connection and starts the output through
 * HerramientasReportes. It runs the header query and then the detail query on that connection,
 * overwrites the totals once all detail lines exist, stores the file for the request and marks it
 * finished. Errors are logged and recorded as the request's error state, and ResultadoParametro
 * reads each request parameter by position.
 */
using System;
using System.Text;
using System.Data;

using EVROLIN.HG.BD;

using EVROLIN.HG.Proceso;

using EVROLIN.HG.Comun;

using System.Xml;


namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Motor, inherited from BaseBD, supplies connections, commands, SQL syntax helpers and
    /// configuration values.
    /// </summary>
    public class ArchivoMaestroBancoPopular : BaseBD, IArchivosPLanos
    {

        #region ---Variables---

        /// <summary>
        /// Owns the output file across the header, detail and totals steps.
        /// </summary>
        HerramientasReportes prcHerramientas;
        private IDbConnection cnBD;
        /// <summary>
        /// Reports state and progress for the request in CodPeticion.
        /// </summary>
        PeticionBD bdPeticion;
        private EVROLIN.HG.Comun.UtilHG Funcion;
        
        /// <summary>
        /// Request XML from Inicializar; it is parsed anew on each ResultadoParametro call.
        /// </summary>
        string sParamXML = "";
        long CodPeticion;
        /// <summary>
        /// When true, every line goes through ReemplazarCaracteresEspeciales before it is written.
        /// </summary>
        bool bCterEspeciales;        
        /// <summary>
        /// Passed to both the file start and the file insert.
        /// </summary>
        bool bArchivoBase;




        #endregion ---Variables---

       

        /// <summary>
        /// Constructor de la clase
        /// </summary>
        /// <param name="MotorBD">Parametro de Entrada</param>
        public ArchivoMaestroBancoPopular(Motor MotorBD)
            : base(MotorBD)
        {            
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
                     
        }



        /// <summary>
        /// Ignores its argument and runs Ejecutar(), which fits a single-object callback signature.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }


        public void Ejecutar()
        {

            string NombrePlantilla = "ArchivoMaestroBancoPopular";
            string sNombreReporteFuente = NombrePlantilla;


            StringBuilder sDatos = new StringBuilder();
            // Running value returned by EscribirLinea and passed back into each following call,
            // shared by header and detail lines.
            long LineasE2 = 0;
            DateTime mfecha;
            Decimal m_valor=0;
            string m_banco, m_cuenta;
            // Sum of the truncated net values of all detail rows, including rows left out because
            // their value is zero.
            Decimal m_TotalNeto = 0;
            // Count of detail rows read; it is only ever turned into text for the totals.
            Decimal m_TotalNomina = 0;

            //Abrir conexion. openfileoutput. abrir objetos
           

            try
            {
                // Kept in the cnBD field so the finally block can close it.
                using (cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();

                    prcHerramientas.inicializarGeneracionArchivo(NombrePlantilla, sNombreReporteFuente, bArchivoBase);


                    //Continua generando archivo Registros Fuente, header y cuerpo, ya el nombre de la plantilla esta listo            
                    String sched = ResultadoParametro(7).ToString();

                    // Parameter 5 goes through ToString and DateTime.Parse, so a date-typed value
                    // makes a round trip through the current culture's format before it is written
                    // as yyyyMMdd.
                    mfecha = DateTime.Parse(ResultadoParametro(5).ToString());
                    IDbCommand cmdArchivo;
                    IDataReader drArchivo;
                    using (cmdArchivo = this.Motor.CrearCommand())
                    {
                        // Header query: it returns the company name, the account type alias
                        // concatenated with the company account, and the tax id. It is filtered to
                        // the company in parameter 6 and the debit bank in parameter 4, and the
                        // company bank record is fixed to CodEmpresa 1. Each returned row produces
                        // one header line.
                        cmdArchivo.CommandText =
                            " Select " +
                            " Emp.PersonaJuridica as Empresa, " +
                            " (" + Motor.Sql.Owner() + "AliasNumero_FRTH('TIPOCUENTABANCO',bem.tipocuenta)" + Motor.Sql.Concat() + "bem.cuenta) AS CuentaE3, " +
                            " Emp.NitPersonaJuridica as Nit " +
                            " From " +
                            " PersonaJuridica_TPP Emp," +
                            " BancosEmpresa_TCL BEm " +
                            " Where BEm.CodEmpresa=1  " +
                            " and emp.codpersonajuridica=" + Motor.CrearParam(cmdArchivo, "PersonaJuridica") +
                            " And BEm.CodBanco =" + Motor.CrearParam(cmdArchivo, "BancoDebito");
                        // Parameter positions: 4 debit bank, 6 company. The ones used elsewhere
                        // are 0 payroll run, 1 bank group, 2 scheme group, 3 origin group, 5 file
                        // date, 7 the sched text and 8 cost center prefix.
                        Motor.ValorParam(cmdArchivo, "BancoDebito",  ResultadoParametro(4));
                        Motor.ValorParam(cmdArchivo, "PersonaJuridica", ResultadoParametro(6));
            
                        cmdArchivo.Connection = cnBD;

                        sDatos = new StringBuilder();


                        using (drArchivo = cmdArchivo.ExecuteReader())
                        {
                            while (drArchivo.Read())
                            {
                                sDatos.Clear(); //Cuadro limpio
                                // Header layout: record type 01, date yyyyMMdd, company name (16),
                                // account (12), tax id (10), six pipe characters, a 0 followed by
                                // seventeen pipes, 12 spaces, sched (10), 71 spaces, V and a
                                // space, then 40 spaces.
                                sDatos.Append("01");
                                sDatos.Append(mfecha.ToString("yyyyMMdd"));
                                sDatos.Append(Funcion.RPad(drArchivo.GetValue(0).ToString(), 16, ' '));
                                sDatos.Append(Funcion.RPad(drArchivo.GetValue(1).ToString(), 12, ' '));
                                sDatos.Append(Funcion.RPad(drArchivo.GetValue(2).ToString(), 10, ' '));
                                sDatos.Append("|".PadLeft(6, '|'));
                                sDatos.Append("0" + "|".PadLeft(17, '|'));
                                sDatos.Append(" ".PadLeft(12, ' '));
                                sDatos.Append(Funcion.RPad(sched,10));
                                sDatos.Append(" ".PadLeft(71, ' '));
                                sDatos.Append("V ");
                                sDatos.Append(" ".PadLeft(40, ' '));
                                if (bCterEspeciales)
                                    sDatos = prcHerramientas.ReemplazarCaracteresEspeciales(sDatos);
                                // Receives the reader on the current row, before the next Read
                                // moves it.
                                prcHerramientas.GenerarNodoGuia(drArchivo);
                                // Passes true as the third argument, where the detail writes pass
                                // false.
                                LineasE2 = prcHerramientas.EscribirLinea(sDatos, true, true, LineasE2);

                            }
                        }
                    }


                    //Continua generando archivo Registros de Destino Detalle, header, cuerpo y pie.
                    //Solicitar Archivo-- --Maestro


                    IDbCommand cmdArchivoD;
                    IDataReader drArchivoD;
                    using (cmdArchivoD = this.Motor.CrearCommand())
                    {
                        // Detail query: sums income and expenses per employee account within the
                        // payroll run. It groups by account type, account number, document, names,
                        // ACH bank code and company. The cost center matches as a prefix through
                        // LIKE, with % appended using the engine's concatenation syntax. SELECT
                        // positions 0 to 11 are the indexes read in the loop.
                        cmdArchivoD.CommandText = 
                            " Select " +
                            " Emp.NumDocumento As Documento, " +
                            " Sum(SIE.SumaIngresos), " +
                            " Sum(SIE.SumaEgresos), " +
                            " Emp.Apellido1, " +
                            " Emp.Apellido2, " +
                            " Emp.Nombre1, " +
                            " Emp.Nombre2, " +
                            " Ban.CodACH as BancoDestino, " +
                            " LBa.TipoCuenta as TipoCuentaE2, " +
                            " LBa.NumCuenta as NumCuentaE2, " +
                            " e.nitpersonajuridica, " +
                            " e.personajuridica " +
                            " From " +
                            " Empleado_TPP Emp, " +
                            " LiquidacionBase_TCL LBa, " +
                            " SumaIngresosEgresos_VICL SIE, " +
                            " EsquemaGrupoDet_TCL EGD, " +
                            " GrupoProcedenciaDet_TCL GPD, " +
                            " BancoGrupoDet_TCL BGD, " +
                            " Banco_TH Ban, " +
                            " personajuridica_TPP e, " +
                            " vinculaciondet_tpp vd " +
                            " Where " +
                            " LBa.CodNomina          = SIE.CodNomina " +
                            " And LBa.NumVinculacion = SIE.NumVinculacion " +
                            " and vd.numvinculacion = LBa.numvinculacion " +
                            " and vd.vinculaciondet = LBa.vinculaciondet " +
                            " And EGD.CodEsquema = SIE.CodEsquema " +
                            " And GPD.CodProcedencia = SIE.CodProcedencia " +
                            " And Emp.CodEmpleado = SIE.CodEmpleado " +
                            " And LBa.CodBanco = BGD.CodBanco " +
                            " And Ban.CodBanco = LBa.CodBanco " +
                            " And BGD.CodBancoGrupo =" + Motor.CrearParam(cmdArchivoD, "BancoGrupo") +
                            " And EGD.CodEsquemaGrupo =" + Motor.CrearParam(cmdArchivoD, "Esquemas") +
                            " And GPD.CodGrupoProcedencia =" + Motor.CrearParam(cmdArchivoD, "Procedencias") +
                            " And SIE.CodNomina =" + Motor.CrearParam(cmdArchivoD, "Liquidacion") +
                            " and e.codpersonajuridica=" + Motor.CrearParam(cmdArchivoD, "PersonaJuridica") +
                            " and vd.codcentrocosto like " + Motor.CrearParam(cmdArchivoD, "CentroCosto")+ Motor.Sql.Concat() + "'%' " +
                            " Group by " +                    
                            " LBa.TipoCuenta, " +
                            " LBa.NumCuenta, " +
                            " Emp.NumDocumento, " +
                            " Emp.Apellido1, " +
                            " Emp.Apellido2, " +
                            " Emp.Nombre1, " +
                            " Emp.Nombre2, " +
                            " Ban.CodACH, " +
                            " e.nitpersonajuridica, " +
                            " e.personajuridica";


                         Motor.ValorParam(cmdArchivoD, "Esquemas", ResultadoParametro(2));
                         Motor.ValorParam(cmdArchivoD, "Procedencias", ResultadoParametro(3));
                         Motor.ValorParam(cmdArchivoD, "Liquidacion", ResultadoParametro(0));
                         Motor.ValorParam(cmdArchivoD, "BancoGrupo", ResultadoParametro(1));
                         Motor.ValorParam(cmdArchivoD, "PersonaJuridica", ResultadoParametro(6));
                         // The cost center comes from position 8 here, while position 4 holds the
                         // debit bank used by the header query.
                         Motor.ValorParam(cmdArchivoD, "CentroCosto", ResultadoParametro(8));
                        cmdArchivoD.Connection = cnBD;


                        using (drArchivoD = cmdArchivoD.ExecuteReader())
                        {
                            // Configuration entries 6107 and 6106 joined by a space, computed once
                            // and written into every detail line.
                            string sCUS = Motor.LeerConfiguracion(6107, "") + " " + Motor.LeerConfiguracion(6106, "");
                            while (drArchivoD.Read())
                            {
                                sDatos.Clear();
                                // Counted before the zero-value check below, so lines left out
                                // still count.
                                m_TotalNomina++;
                                // Column 8 is the account type and column 9 the account number,
                                // each read through Nvl with a space as the fallback argument.
                                m_banco = Funcion.Nvl(drArchivoD, 8, " ").ToString();
                                m_cuenta = Funcion.Nvl(drArchivoD, 9, " ").ToString(); ;

                                // Net value is income minus expenses. Truncate drops the fraction
                                // toward zero, so 1300000.75 becomes 1300000 and -10.5 becomes
                                // -10.
                                m_valor = decimal.Parse(drArchivoD.GetValue(1).ToString()) - decimal.Parse(drArchivoD.GetValue(2).ToString());
                                m_valor = Decimal.Truncate(m_valor);
                                // Added before the zero check; a zero adds nothing, so skipping
                                // such lines leaves the total unchanged.
                                m_TotalNeto += m_valor;

                                /*No se reportan pagos con $0 cuando asi esta configurado*/
                                if ((Motor.LeerConfiguracion(6560, "N")?.Equals("S") ?? false) && m_valor == 0){
                                }else{
                                // Detail layout: 02, document (15), value (18, '0' fill), name
                                // (22), 00001 plus the ACH bank code (4, '0' fill, 0 when
                                // missing), account type code, account number (17), company tax id
                                // (15), two spaces, sched (10), sCUS (53), V and a space, 40
                                // spaces.
                                sDatos.Append("02");
                                sDatos.Append(Funcion.RPad(drArchivoD.GetValue(0).ToString(), 15, ' '));
                                // Two zeros take the place of decimals on the whole-number value:
                                // 1300000 becomes 130000000, then 000000000130000000 at width 18.
                                sDatos.Append(Funcion.LPad(m_valor.ToString() + "00", 18, '0'));
                                // Surnames come first, then names. Each pair is trimmed, joined by
                                // a space and trimmed again, so a missing second surname or second
                                // name leaves no stray space inside its pair.
                                sDatos.Append(Funcion.RPad((drArchivoD.GetValue(3).ToString().Trim() + " " + drArchivoD.GetValue(4).ToString().Trim()).Trim() + " " + (drArchivoD.GetValue(5).ToString().Trim() + " " + drArchivoD.GetValue(6).ToString().Trim()).Trim(), 22, ' '));
                                sDatos.Append("00001" + Funcion.LPad(Funcion.Nvl(drArchivoD, 7, "0").ToString(), 4, '0'));
                                // The account type in m_banco is passed to Decode with this value
                                // list, and the result is appended as the account type code.
                                sDatos.Append(Funcion.Decode(m_banco, new object[] { "A", "32", "1", "32", "C", "22", "2", "22", "32" }));
                                sDatos.Append(Funcion.RPad(m_cuenta, 17, ' '));
                                // Column 10 is the company tax id from personajuridica_TPP.
                                sDatos.Append(Funcion.RPad(drArchivoD.GetValue(10).ToString(), 15, ' '));
                                sDatos.Append("  ");
                                sDatos.Append(Funcion.RPad(sched,10));
                                sDatos.Append(Funcion.RPad(sCUS,53));
                                sDatos.Append("V ");
                                sDatos.Append(" ".PadLeft(40, ' '));
                                if (bCterEspeciales)
                                    sDatos = prcHerramientas.ReemplazarCaracteresEspeciales(sDatos);
                                prcHerramientas.GenerarNodoGuia(drArchivoD);
                                // The returned value feeds the next call, which keeps the running
                                // value going across header and detail lines.
                                LineasE2 = prcHerramientas.EscribirLinea(sDatos, true, false, LineasE2);
                                }
                            }
                        }
                    }

                    //Actualizar los totales de las sumas totales
                    prcHerramientas.SobreEscribir(1, m_TotalNomina.ToString().PadLeft(6, '0').Substring(0,6));
                    // Both totals are written only after the loop, because they depend on every
                    // detail row. Each is zero-padded and cut to its leading characters: a count
                    // of 42 gives 000042, and a net total of 2600000 gives 000000002600000
                    // followed by 00. A longer value keeps only its leading digits.
                    prcHerramientas.SobreEscribir(2, m_TotalNeto.ToString().PadLeft(15, '0').Substring(0,15) + "00");

                    // Finishes the output only after the totals have been overwritten.
                    prcHerramientas.TerminarGeneracionArchivo();
                    // Stores the finished file as TXT for the request.
                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT", null);
               
                    // Reached only when every step above completed without an exception.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }

            }
            catch (Exception exc)
            {
                //Error al momento de exportar tabla
                EVROLIN.HG.Comun.UtilHG.EventoCatch(exc);
                // The full exception text becomes the request's error message.
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, exc.ToString());

            }
            finally
            {
                // A no-op when the connection was never created or is already closed.
                if (cnBD != null && cnBD.State == ConnectionState.Open)
                    cnBD.Close();
            }




        }


        #region Metodos

        /// <summary>
        /// Inicializa el proceso y crea parametros actuales
        /// </summary>
        public void Inicializar(String ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            // The only place these values are set; Ejecutar depends on this having run first.
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            CterEspeciales = CterEspeciales;
            ArchivoBase = ArchivoBase;
            

            this.bCterEspeciales = CterEspeciales;
            this.bArchivoBase = ArchivoBase;

            // Replaces the PeticionBD from the constructor before the starting state is reported.
            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }


        #endregion ---------

       

        /// <summary>
        /// Obtiene el resultado del parametro
        /// </summary>
        /// <param name="iIndex">Index del Parametro</param>
        private Object ResultadoParametro(int iIndex)
        {

            XmlDocument oXMLParam = new XmlDocument();
            // The whole XML is parsed on every call; Ejecutar makes ten calls.
            oXMLParam.LoadXml(sParamXML);

            XmlNode oParams = oXMLParam.GetElementsByTagName("PeticionReporte")[0];
            // Zero-based position among the Param children of Params, under the first
            // PeticionReporte element. A position past the end yields null, and the next line then
            // throws.
            XmlNode oParam = oParams.SelectSingleNode("Params").SelectNodes("Param")[iIndex];

            Decimal iCod = Decimal.Parse(oParam.SelectSingleNode("Cod").InnerText);
            Object vValor;
            String sTipoD = oParam.SelectSingleNode("TipoDato").InnerText.ToString();

            // TipoDato F returns a DateTime parsed strictly in the yyyy/MM/dd format; any other
            // type returns the Valor text as a string.
            if (sTipoD == "F")
                vValor = DateTime.ParseExact(oParam.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                vValor = oParam.SelectSingleNode("Valor").InnerText.ToString();

            return vValor;
        }


    }
}
