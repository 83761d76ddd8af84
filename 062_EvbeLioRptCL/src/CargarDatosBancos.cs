/*
 * Produces a fixed-width bank payment file for one payroll run and one company, in one of three
 * layouts selected by parameter 7. For layouts 1 and 3, a company query first writes a header line
 * that holds placeholder runs. A second query returns one net amount per employee account. Each
 * row becomes a detail line while a row count and a running total are kept, and for layouts 1 and
 * 3 both are then handed to SobreEscribir. The file is closed, stored as TXT and the request
 * marked finished, or marked failed on any exception; Inicializar must run first.
 */
using System;
using System.Linq;
using System.Text;
using EVROLIN.HG.BD;
using System.Xml;
using System.Data;



namespace EvbeLio.Rpt.CL
{
    public class CargarDatosBancos : BaseBD, EVROLIN.HG.Proceso.IArchivosPLanos  
{
        /// <summary>
        /// Every file step goes through this instance; EscribirLinea returns the next sequence
        /// value, which Ejecutar stores back in dContadorSecuencia.
        /// </summary>
        EVROLIN.HG.Proceso.HerramientasReportes prcHerramientas;
        private IDbConnection cnBD;
        private string sParamXML = "";
        PeticionBD bdPeticion;
        EVROLIN.HG.Comun.UtilHG Funcion;
        private long CodPeticion;
        private Boolean bCterEspeciales;
        private Boolean bArchivoBase;
        public CargarDatosBancos(Motor MotorBD)
            : base(MotorBD)
        {
            prcHerramientas = new EVROLIN.HG.Proceso.HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new EVROLIN.HG.Comun.UtilHG();
        }
        public void Ejecutar(object o)
        {
            Ejecutar();
        }
        public void Ejecutar()
        {

            // Fixed identifiers passed to inicializarGeneracionArchivo; they are the same for all
            // three layouts.
            string sRelacionesBasicas = "BancoPopularArchivoDispersion";
            string sClaseRelacionBasica = "BancoPopularDispersion";

            StringBuilder sQuery;
            
            // Running total of the net amount (column 1) over all detail rows.
            Decimal dSumIngresoEgreso = 0;
            // Detail row count; together with the total, it is passed to SobreEscribir for layouts
            // 1 and 3.
            Decimal dContador = 0;
            // Layout from parameter 7: 1 AV, 2 CM, 3 AV with employee detail. Any other value
            // writes no header and passes an empty builder to EscribirLinea for each detail row.
            int I = 0;
            // Starts at 0 and is replaced by the return value of each EscribirLinea call, so
            // header and detail lines share one running sequence.
            long dContadorSecuencia = 0;

            try
            {
                using (cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();

                    prcHerramientas.inicializarGeneracionArchivo(sRelacionesBasicas, sClaseRelacionBasica, bArchivoBase);


                    // int.Parse throws on non-integer text, which sends control to the catch and
                    // marks the request failed.
                    I = int.Parse(ResultadoParametro(7).ToString());

                    if (I == 1 || I == 3)
                    {
                        using (IDbCommand cmd = Motor.CrearCommand())
                        {

                            // Reads the company name, two cuentaempresa_frcl values for the debit
                            // bank (the one with 2 is mapped through aliasnumerovd_frth) and the
                            // NIT; the BancoDebito parameter is created once and referenced again
                            // by name.
                            cmd.CommandText = " Select PersonaJuridica, aliasnumerovd_frth('RPT_A2',cuentaempresa_frcl(1," + Motor.CrearParam(cmd,"BancoDebito") + ",2),'110')," +
                                                " cuentaempresa_frcl(1," + Motor.NombreParam("BancoDebito") + ",1), NitPersonaJuridica " +
                                                "From  PersonaJuridica_TPP Where codpersonajuridica=" + Motor.CrearParam(cmd, "PersonaJuridica");

                            // Parameter 4 is the debit bank and parameter 6 the company code; the
                            // detail query filters by the same company.
                            Motor.ValorParam(cmd, "BancoDebito", ResultadoParametro(4));
                            Motor.ValorParam(cmd, "PersonaJuridica", ResultadoParametro(6));

                            cmd.Connection = cnBD;
                            using (IDataReader drLectura = cmd.ExecuteReader())
                            {
                                while (drLectura.Read())
                                {
                                    sQuery = new StringBuilder();

                                    if (I == 1) //AV
                                    {
                                        // Header: record type 01, parameter 5 as yyyyMMdd, company
                                        // name in 16, the two account values joined in 12, NIT in
                                        // 10. Parameter 5 is turned into text and parsed again
                                        // with DateTime.Parse, so a date-typed value round-trips
                                        // through the current culture.
                                        sQuery.Append("01");
                                        sQuery.Append(DateTime.Parse(ResultadoParametro(5).ToString()).ToString("yyyyMMdd")); 
                                        sQuery.Append(Funcion.RPad(drLectura.GetValue(0).ToString(), 16, ' '));
                                        sQuery.Append(Funcion.RPad(drLectura.GetValue(1).ToString() + drLectura.GetValue(2).ToString(), 12, ' '));
                                        sQuery.Append(Funcion.RPad(drLectura.GetValue(3).ToString(), 10, ' '));
                                    
                                        // Placeholders: runs of '|' padded to widths 6 and 17, the
                                        // second after a '0'. Their widths match the 6-character
                                        // count and the 17-character total (15 digits plus 00)
                                        // passed to SobreEscribir at the end.
                                        sQuery.Append(Funcion.LPad("|", 6, '|'));
                                        sQuery.Append("0" + Funcion.LPad("|", 17, '|'));
                                        sQuery.Append(Funcion.LPad(" ", 12, ' '));
                                        sQuery.Append(Funcion.LPad(" ", 10, ' '));
                                        sQuery.Append(Funcion.LPad(" ", 71, ' '));
                                        sQuery.Append("V ");
                                        sQuery.Append(Funcion.LPad(" ", 40, ' '));
                                    }

                                    // Same as layout 1, except that the 10-character field after
                                    // the blanks holds NOMINA instead of spaces.
                                    if (I == 3) //AV DETALLE EMPLEADO
                                    {
                                        sQuery.Append("01");
                                        sQuery.Append(DateTime.Parse(ResultadoParametro(5).ToString()).ToString("yyyyMMdd")); 
                                        sQuery.Append(Funcion.RPad(drLectura.GetValue(0).ToString(), 16, ' '));
                                        sQuery.Append(Funcion.RPad(drLectura.GetValue(1).ToString() + drLectura.GetValue(2).ToString(), 12, ' '));
                                        sQuery.Append(Funcion.RPad(drLectura.GetValue(3).ToString(), 10, ' '));
                                    
                                        sQuery.Append(Funcion.LPad("|", 6, '|'));
                                        sQuery.Append("0" + Funcion.LPad("|", 17, '|'));
                                        sQuery.Append(Funcion.LPad(" ", 12, ' '));
                                        sQuery.Append(Funcion.LPad("NOMINA", 10, ' '));
                                        sQuery.Append(Funcion.LPad(" ", 71, ' '));
                                        sQuery.Append("V ");
                                        sQuery.Append(Funcion.LPad(" ", 40, ' '));

                                    }
                                    
                                    if (bCterEspeciales)
                                        sQuery = prcHerramientas.ReemplazarCaracteresEspeciales(sQuery);

                                    prcHerramientas.GenerarNodoGuia(drLectura);

                                    // The third argument is true only for header lines; the result
                                    // becomes the next sequence value.
                                    dContadorSecuencia = prcHerramientas.EscribirLinea(sQuery, true,true, dContadorSecuencia);
                                }
                                
                            }
                        }
                    }

                    // Sums SumaIngresos minus SumaEgresos per employee document, name, ACH code,
                    // account type alias and account number. The rows are limited to one payroll
                    // run (parameter 0), bank group (1), scheme group (2), origin group (3) and
                    // company (6). An employee paid into two accounts yields two rows. The company
                    // NIT and name are grouped as well, so layout 3 can repeat them on every
                    // detail line.
                    using (IDbCommand cmd = Motor.CrearCommand())
                    {

                        cmd.CommandText = " Select Emp.NumDocumento, sum(SIE.SumaIngresos-SIE.SumaEgresos), empleado, Ban.CodACH," +
                                                    " aliasnumerovd_frth('RPT_A3',LBa.TipoCuenta,'22'), LBa.NumCuenta," +
                                                    " e.nitpersonajuridica, e.personajuridica " +
                                                    " From Empleado_TPP Emp, empleado_vipp ev, LiquidacionBase_TCL LBa,  " +
                                                    "SumaIngresosEgresos_VICL SIE, EsquemaGrupoDet_TCL EGD, GrupoProcedenciaDet_TCL GPD, BancoGrupoDet_TCL BGD,  " +
                                                    "Banco_TH Ban, personajuridica_TPP e  " +
                                                    "Where LBa.CodNomina = SIE.CodNomina " +
                                                    "And LBa.NumVinculacion = SIE.NumVinculacion " +
                                                    "And EGD.CodEsquema = SIE.CodEsquema " +
                                                    "And GPD.CodProcedencia = SIE.CodProcedencia " +
                                                    "And Emp.CodEmpleado = SIE.CodEmpleado " +
                                                    "and ev.codempleado=emp.codempleado " +
                                                    "And LBa.CodBanco = BGD.CodBanco " +
                                                    "And Ban.CodBanco = LBa.CodBanco " +
                                                    "And BGD.CodBancoGrupo = " + Motor.CrearParam(cmd,"BancoGrupo") + " And EGD.CodEsquemaGrupo = " + Motor.CrearParam(cmd,"Esquemas") + " " +
                                                    "And GPD.CodGrupoProcedencia = " + Motor.CrearParam(cmd,"Procedencias") + " And SIE.CodNomina = " + Motor.CrearParam(cmd,"Liquidacion")  +
                                                    " and e.codpersonajuridica=" + Motor.CrearParam(cmd, "PersonaJuridica") +
                                                    " Group by Emp.NumDocumento, empleado, Ban.CodACH, aliasnumerovd_frth('RPT_A3',LBa.TipoCuenta,'22'), LBa.NumCuenta," +
                                                    " e.nitpersonajuridica, e.personajuridica";

                        Motor.ValorParam(cmd, "Esquemas", ResultadoParametro(2));
                        Motor.ValorParam(cmd, "Procedencias", ResultadoParametro(3));
                        Motor.ValorParam(cmd, "Liquidacion", ResultadoParametro(0));
                        Motor.ValorParam(cmd, "BancoGrupo", ResultadoParametro(1));
                        // Bound again from parameter 6 because this is a new command with its own
                        // parameters.
                        Motor.ValorParam(cmd, "PersonaJuridica", ResultadoParametro(6));

                        cmd.Connection = cnBD;
                        using (IDataReader drLectura = cmd.ExecuteReader())
                        {
                            while (drLectura.Read())
                            {   

                                // The amount is parsed from its text, so a null sum (DBNull
                                // becomes an empty string) throws and fails the whole file.
                                dSumIngresoEgreso += Decimal.Parse(drLectura.GetValue(1).ToString());
                                dContador += 1;
                                
                                sQuery = new StringBuilder();
                                if (I == 1)//AV
                                {
                                    // Layout 1 detail: 02, document in 15, amount in 18, name in
                                    // 22, 00001 plus the ACH code (Nvl fallback 0000),
                                    // account-type alias, account number in 17, 80 spaces, V and
                                    // 40 spaces. The amount 1500000 gets two zeros, giving
                                    // 150000000, and is then left-filled with zeros to
                                    // 000000000150000000.
                                    sQuery.Append("02");
                                    sQuery.Append(Funcion.RPad(drLectura.GetValue(0).ToString(), 15, ' '));
                                    sQuery.Append(Funcion.LPad(drLectura.GetValue(1).ToString() + "00", 18, '0'));
                                    sQuery.Append(Funcion.RPad(drLectura.GetValue(2).ToString(), 22, ' '));
                                    sQuery.Append("00001" + Funcion.Nvl(drLectura,3,"0000"));
                                    sQuery.Append(drLectura.GetValue(4));
                                    sQuery.Append(Funcion.RPad(Funcion.Nvl(drLectura, 5, ' ').ToString(), 17, ' '));
                                    sQuery.Append(Funcion.LPad(" ", 80, ' '));
                                    sQuery.Append("V ");
                                    sQuery.Append(Funcion.LPad(" ", 40, ' '));
                                
                                }

                                // Layout 2 is the layout-1 detail without the 02 prefix and
                                // without the final 40 spaces.
                                if (I == 2)//CM
                                {

                                    sQuery.Append(Funcion.RPad(drLectura.GetValue(0).ToString(), 15, ' '));
                                    sQuery.Append(Funcion.LPad(drLectura.GetValue(1).ToString() + "00", 18, '0'));
                                    sQuery.Append(Funcion.RPad(drLectura.GetValue(2).ToString(), 22, ' '));
                                    sQuery.Append("00001" + Funcion.Nvl(drLectura, 3, "0000"));
                                    sQuery.Append(drLectura.GetValue(4));
                                    sQuery.Append(Funcion.RPad(Funcion.Nvl(drLectura, 5, ' ').ToString(), 17, ' '));
                                    sQuery.Append(Funcion.LPad(" ", 80, ' '));
                                    sQuery.Append("V ");
                                
                                }

                                // Where layout 1 has 80 blanks, layout 3 puts company NIT (15) and
                                // name (22), NOMINA padded to 10, thirty zeros and three spaces; V
                                // and 40 spaces still close the line.
                                if (I == 3)//AV DETALLE EMPLEADO
                                {
                                    sQuery.Append("02");
                                    sQuery.Append(Funcion.RPad(drLectura.GetValue(0).ToString(), 15, ' '));
                                    sQuery.Append(Funcion.LPad(drLectura.GetValue(1).ToString() + "00", 18, '0'));
                                    sQuery.Append(Funcion.RPad(drLectura.GetValue(2).ToString(), 22, ' '));
                                    sQuery.Append("00001" + Funcion.Nvl(drLectura, 3, "0000"));
                                    sQuery.Append(drLectura.GetValue(4));
                                    sQuery.Append(Funcion.RPad(Funcion.Nvl(drLectura, 5, ' ').ToString(), 17, ' '));
                                    sQuery.Append(Funcion.RPad(drLectura.GetValue(6).ToString(), 15, ' '));
                                    sQuery.Append(Funcion.RPad(drLectura.GetValue(7).ToString(), 22, ' '));
                                    sQuery.Append("NOMINA".PadRight(10,' '));
                                    sQuery.Append("0".PadLeft(30,'0') + "   ");
                                    sQuery.Append("V ");
                                    sQuery.Append(" ".PadLeft(40, ' '));
                                }

                                if (bCterEspeciales)
                                    sQuery = prcHerramientas.ReemplazarCaracteresEspeciales(sQuery);

                                prcHerramientas.GenerarNodoGuia(drLectura);

                                dContadorSecuencia = prcHerramientas.EscribirLinea(sQuery, true,false, dContadorSecuencia);

                            }
                        }
                    }                
                    // These are filled only after every detail is counted. The count is padded to
                    // 6 and cut to its first 6 characters (42 gives 000042, 1234567 gives 123456).
                    // The total is padded to 15, cut the same way, and gets 00 appended (12345678
                    // gives 000000012345678 then 00).
                    if (I == 1 || I == 3)
                    {
                        prcHerramientas.SobreEscribir(1, dContador.ToString().PadLeft(6, '0').Substring(0, 6));
                        prcHerramientas.SobreEscribir(2, dSumIngresoEgreso.ToString().PadLeft(15, '0').Substring(0, 15) + "00");
                    }
                    
                    // The file is closed before it is inserted as TXT under the request; only the
                    // final state is recorded, with no intermediate status messages.
                    prcHerramientas.TerminarGeneracionArchivo();
                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT");
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
            }
            catch (Exception ex)
            {
                // Any failure goes to EventoCatch, and its full text becomes the request's error
                // state; it is not rethrown.
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                if (cnBD != null && cnBD.State == ConnectionState.Open)
                    cnBD.Close();
            }
        }
        
       
      
        
	    /// <summary>
	    /// Must run before Ejecutar: stores the request data, replaces the constructor's PeticionBD
	    /// and sets the request to in process.
	    /// </summary>
	    public void Inicializar(String ParamXML, long pCodPeticion, Boolean CterEspeciales,Boolean ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;
            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }
       
		/// <summary>
		/// Reparses the XML on each call and returns the zero-based Param under the first
		/// PeticionReporte's Params; indexes 0 to 7 are read here. A missing index gives a null
		/// node and a NullReferenceException, which Ejecutar catches.
		/// </summary>
		private Object ResultadoParametro(int iIndex)
        {
            Decimal iCod;
            Object oValor;
            String sTipoDato;

            XmlDocument XMLDoc = new XmlDocument();
            XMLDoc.LoadXml(sParamXML);


            XmlNode Nodo = XMLDoc.GetElementsByTagName("PeticionReporte")[0];
            XmlNode Param = Nodo.SelectSingleNode("Params").SelectNodes("Param")[iIndex];
            iCod = Decimal.Parse(Param.SelectSingleNode("Cod").InnerText);
            sTipoDato = Param.SelectSingleNode("TipoDato").InnerText.ToString();
            
            // TipoDato F yields a DateTime read strictly as yyyy/MM/dd; otherwise the text is
            // returned, and Ejecutar parses it where needed, with int.Parse for index 7.
            if (sTipoDato == "F")            
                oValor = DateTime.ParseExact(Param.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                oValor = Param.SelectSingleNode("Valor").InnerText.ToString();
                
            return oValor;
        }
    }
}
