/*
 * Builds a fixed-width payroll payment text file in one of ten layouts, chosen by the number in
 * request parameter 8. Inicializar stores the request's parameter XML, request code and two flags,
 * and Ejecutar then reads each parameter through ResultadoParametro, which parses that XML again
 * on every call, so Inicializar has to run first. Ejecutar writes a header for the chosen layout,
 * one detail line per row of a summed payroll query and a trailer, handing every line to
 * HerramientasReportes, which also starts, closes and registers the file. Progress, completion and
 * any exception text are reported as state changes on the request through PeticionBD.
 */
using System;
using System.Data;
using System.Xml;
using System.Text;

using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;

namespace EvbeLio.Rpt.CL
{
    /// <summary>
    ///     Archivo Plano Banco AV Villas Nominas Abiertas
    /// </summary>
    public class BancoAvVillasArchivoV2 : BaseBD, IArchivosPLanos
    {
        /// <summary>
        /// Passed with configuration key 1207's neighbour, key 1206, to LeerConfiguracion when type
        /// 10 builds the account-kind field of its header; type 7 writes the same two letters as a
        /// literal.
        /// </summary>
        private const string csConfigTipoCuentaP = "PP";
        /// <summary>
        /// Passed with configuration key 1207 for the office field of type 10 and left-padded to 4
        /// digits; type 7 writes the same value as a literal in its header and in every detail
        /// line.
        /// </summary>
        private const string csConfigOficina = "0735";

        // IA: Variables
        private HerramientasReportes prcHerramientas;
        // IA: Conexiones
        private IDbConnection cnBD;
        /// <summary>
        /// Target of every state change; the constructor creates one and Inicializar replaces it
        /// with a new instance before reporting the first state.
        /// </summary>
        private PeticionBD bdPeticion;
        /// <summary>
        /// Supplies the LPad, RPad, Decode and Nvl calls that shape every field.
        /// </summary>
        private UtilHG Funcion;
        /// <summary>
        /// Used for CuentaEmpresa lookups, in the type 1 company line and in the details of types
        /// 2, 3, 5 and 6.
        /// </summary>
        private UtilRptBD Util;
        // IA: Mucho de parametros
        private long CodPeticion;
        /// <summary>
        /// bCterEspeciales decides whether each line goes through ReemplazarCaracteresEspeciales
        /// before it is written; bArchivoBase is handed to the file start and to the final insert.
        /// </summary>
        private bool bCterEspeciales, bArchivoBase;
        /// <summary>
        /// Stays empty until Inicializar sets it; ResultadoParametro loads it again for every
        /// lookup.
        /// </summary>
        private string sParamXML = "";

        /// <summary>
        ///     Constructor normal de la clase
        /// </summary>
        /// <param name="MotorBD">Motor de BD para la conexión</param>
        public BancoAvVillasArchivoV2(Motor MotorBD) : base(MotorBD)
        {
            // All helpers receive the Motor held by the base class, so file work, request states
            // and account lookups share one engine.
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);
        }

        /// <summary>
        ///     Ejecutar uso del Threads
        /// </summary>
        /// <param name="o"></param>
        public void Ejecutar(object o)
        {
            // Ignores its argument so the method can serve as a callback that receives one object;
            // all input comes from Inicializar.
            this.Ejecutar();
        }

        /// <summary>
        ///     Ejecuta el algoritmo de creación del Archivo
        /// </summary>
        public void Ejecutar()
        {
            // The report name and description given to the file start are both fixed.
            string sNomReporte = "BancoAvVillas", sNomDescripcion = "BancoAvVillas";
            string sCodBanco = "0";
            string sCuentaBanco = "0";
            // Registros counts detail rows and SumaNeto totals their net pay; trailers and the
            // type 1 overwrites print both. Three rows of 100000, 250000 and 50000 leave them at 3
            // and 400000.
            decimal Registros = 0;
            decimal SumaNeto = 0;
            StringBuilder sbLinea;
            // Only header writes and the type 8 and 9 trailers pass and receive this counter;
            // other writes pass 0 and drop the result.
            long NumLinea = 0;
            decimal decValorPago;
            int iCodOficina;
            int iTipoProceso = 0;
            int iCodContador;
            // Taken once, so every date and time field of a run shares one instant, even if the
            // run crosses midnight.
            DateTime dFecha = DateTime.Now;
            try
            {
                // The connection goes into the field so the finally block can still see it after
                // an exception.
                using (cnBD = Motor.CrearConnection())
                {
                    // IA: Se abre la conexión, se inicializa y procesa el Encabezado
                    cnBD.Open();
                    // Starts the output file before any line exists; every EscribirLinea and
                    // SobreEscribir call below relies on it.
                    prcHerramientas.inicializarGeneracionArchivo(sNomReporte, sNomDescripcion, bArchivoBase);

                    // Parameter 8 picks the layout; non-numeric text throws and ends in the Error
                    // state. A number outside 1 to 10 writes no header or trailer, yet each query
                    // row still produces an empty line, because the detail builder is written
                    // whether or not any type block appended to it.
                    iTipoProceso = int.Parse(this.ResultadoParametro(8).ToString());
            
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Encabezado 1");

					// Type 1 header: 01, date, 08802, 15 pipes, 39 zeros and 888, 72 characters.
					// The pipe run has the same width as the value SobreEscribir 1 writes at the
					// end.
					if (iTipoProceso == 1)
                    {
                        // IA: Averiguar por el Encabezado del Archivo
                        sbLinea = new StringBuilder();
                            sbLinea.Append("01");
                            sbLinea.Append(dFecha.ToString("yyyyMMdd"));
                            sbLinea.Append("08802");
                            sbLinea.Append("|".PadLeft(15, '|'));
                            sbLinea.Append("0".PadLeft(39, '0'));
                            sbLinea.Append("888");

                            // When bCterEspeciales is set, every line of every layout passes
                            // through this call and the builder it returns is the one written.
                            if (bCterEspeciales)
                                sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);
                            
                            // Header lines pass NumLinea and keep the counter that comes back.
                            NumLinea = prcHerramientas.EscribirLinea(sbLinea, true, true, NumLinea);                        
                    }

                    // Types 2 and 5 share a header of 01, date, a fixed 120000, 08802 and 170
                    // spaces, 191 characters, the same length as their detail lines.
                    if (iTipoProceso == 2 || iTipoProceso == 5)
                    {
                        // IA: Averiguar por el Encabezado del Archivo
                        sbLinea = new StringBuilder();
                            sbLinea.Append("01");
                            sbLinea.Append(dFecha.ToString("yyyyMMdd"));
                            sbLinea.Append("120000");
                            sbLinea.Append("08802");
                            sbLinea.Append(" ".PadLeft(170, ' '));

                            if (bCterEspeciales)
                                sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);

                            NumLinea = prcHerramientas.EscribirLinea(sbLinea, true, true, NumLinea);                        
                    }
                    // Type 3 starts like types 2 and 5 but adds only 50 spaces, 71 characters.
                    if (iTipoProceso == 3 )
                    {
                        // IA: Averiguar por el Encabezado del Archivo
                        sbLinea = new StringBuilder();
                            sbLinea.Append("01");
                            sbLinea.Append(dFecha.ToString("yyyyMMdd"));
                            sbLinea.Append("120000");
                            sbLinea.Append("08802");
                            sbLinea.Append(" ".PadLeft(50, ' '));

                            if (bCterEspeciales)
                                sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);

                            NumLinea = prcHerramientas.EscribirLinea(sbLinea, true, true, NumLinea);                        
                    }
                    // Type 6 matches type 3 except that the 50 fill characters are the letter B,
                    // which type 6 also uses to pad employee names.
                    if (iTipoProceso == 6)
                    {
                        // IA: Averiguar por el Encabezado del Archivo
                        sbLinea = new StringBuilder();
                            sbLinea.Append("01");
                            sbLinea.Append(dFecha.ToString("yyyyMMdd"));
                            sbLinea.Append("120000");
                            sbLinea.Append("08802");
                            sbLinea.Append("B".PadLeft(50, 'B'));

                            if (bCterEspeciales)
                                sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);
                            
                            NumLinea = prcHerramientas.EscribirLinea(sbLinea, true, true, NumLinea);                        
                    }



                    // IA: Lo primero es grabar la cabecera

                    if (iTipoProceso == 1)
                    {
                        // Type 1 adds two more header lines whose field widths, like its detail
                        // lines, add up to 80. This one carries 9 zeros, the short date, D, then 4
                        // pipes, a 0 and 14 pipes; the two pipe runs match the widths
                        // SobreEscribir 2 and 3 write later.
                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Encabezado 2");

                        sbLinea = new StringBuilder();

                            sbLinea.Append("006");
                            sbLinea.Append(Funcion.LPad("0", 9, '0'));
                            sbLinea.Append(dFecha.ToString("yyMMdd"));
                            sbLinea.Append("D");
                            sbLinea.Append("|".PadLeft(4, '|') + "0");
                            sbLinea.Append("|".PadLeft(14, '|'));
                            sbLinea.Append(Funcion.LPad("0", 39, '0'));
                            sbLinea.Append("888");

                        if (bCterEspeciales)
                            sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);
                        
                        NumLinea = prcHerramientas.EscribirLinea(sbLinea, true, true, NumLinea);


                        // For type 1 parameter 5 is passed to CuentaEmpresa; types 7 and 10 bind
                        // the same parameter as the bank in their account query.
                        iCodContador = int.Parse(this.ResultadoParametro(5).ToString());
                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Encabezado Empresa");

                        sbLinea = new StringBuilder();

                            sbLinea.Append("005");
                            // The company account is left-padded to 9 digits and followed by 13
                            // pipes, the width SobreEscribir 4 writes.
                            sbLinea.Append(Funcion.LPad(Util.CuentaEmpresa(1, iCodContador, 1, "0"), 9, '0'));
                            sbLinea.Append("|".PadLeft(13, '|'));
                            sbLinea.Append(Funcion.LPad("0", 52, '0'));
                            sbLinea.Append("888");

                        if (bCterEspeciales)
                            sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);

                        NumLinea = prcHerramientas.EscribirLinea(sbLinea, true, true, NumLinea);
                        
                    }

                    // Type 7 reads the debit account, its kind, and the tax id and name of the
                    // company tied to the bank in parameter 5. Only the first row is used; when
                    // none is found no header is written and the details follow directly.
                    if (iTipoProceso == 7)
                    {
                                using (IDbCommand cmdCtaEmpresa = Motor.CrearCommand(cnBD))
                                {
                                    // The bank value is bound as a command parameter rather than
                                    // joined into the SQL text.
                                    cmdCtaEmpresa.CommandText = "Select be.cuenta, be.tipocuenta, e.nitempresa, e.empresa from bancosempresa_tcl be, empresa_tpp e where be.codbanco = " + Motor.CrearParam(cmdCtaEmpresa, "BancoDebitar") + " And e.codempresa= be.codempresa";
                                    Motor.ValorParam(cmdCtaEmpresa, "BancoDebitar", ResultadoParametro(5));

                                    using (IDataReader rdEmpleado = cmdCtaEmpresa.ExecuteReader())
                                    {
                                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Encabezado");
                                        if (rdEmpleado.Read())
                                        {
                                            sbLinea = new StringBuilder();

                                                sbLinea.Append("1");
                                                sbLinea.Append(Funcion.RPad(rdEmpleado.GetString(0), 17, ' '));
                                                // Decode receives A with 1 and C with 0, then a
                                                // space as its final argument.
                                                sbLinea.Append(Funcion.Decode(rdEmpleado.GetString(1), "A", "1", "C", "0", " "));
                                                sbLinea.Append("PP");
                                                sbLinea.Append(dFecha.ToString("yyyyMMdd"));
                                                sbLinea.Append(Funcion.LPad(rdEmpleado.GetString(2), 15, '0'));
                                                sbLinea.Append("03");
                                                sbLinea.Append(Funcion.RPad(rdEmpleado.GetString(3), 16, ' '));
                                                sbLinea.Append("0735");
                                                sbLinea.Append("PPD");
                                                // Parameter 7 is left-padded to 6 digits; the
                                                // header's field widths add up to 76.
                                                sbLinea.Append(Funcion.LPad(ResultadoParametro(7).ToString(), 6, '0'));
                                                sbLinea.Append("4");

                                            if (bCterEspeciales)
                                                sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);

                                            // Written without the line counter, like the detail
                                            // lines.
                                            prcHerramientas.EscribirLinea(sbLinea, true, false, 0);

                                        }
                                    }
                                    
                                }
                    }
                    
                    // Type 8 header: 01, date, the current time, 088, 02 and 50 spaces, 71
                    // characters.
                    if (iTipoProceso == 8)
                    {
                        sbLinea = new StringBuilder();

                            sbLinea.Append("01");
                            sbLinea.Append(dFecha.ToString("yyyyMMdd"));
                            // Types 2, 3, 5 and 6 write a fixed 120000 instead.
                            sbLinea.Append(dFecha.ToString("HHmmss"));
                            // 088 followed by 02 gives the same 08802 the other headers write as
                            // one literal.
                            sbLinea.Append("088");
                            sbLinea.Append("02");
                            sbLinea.Append(Funcion.LPad(" ", 50, ' '));

                        if (bCterEspeciales)
                            sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);
                        
                        NumLinea = prcHerramientas.EscribirLinea(sbLinea, true, true, NumLinea);
                    }
                    // Type 9 adds 120 more spaces to the type 8 header, reaching 191 characters
                    // like its details and trailer.
                    if (iTipoProceso == 9)
                    {
                        sbLinea = new StringBuilder();

                            sbLinea.Append("01");
                            sbLinea.Append(dFecha.ToString("yyyyMMdd"));
                            sbLinea.Append(dFecha.ToString("HHmmss"));
                            sbLinea.Append("088");
                            sbLinea.Append("02");
                            sbLinea.Append(Funcion.LPad(" ", 50, ' '));
                            sbLinea.Append(Funcion.LPad(" ", 120, ' '));

                        if (bCterEspeciales)
                            sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);
                        
                        NumLinea = prcHerramientas.EscribirLinea(sbLinea, true, true, NumLinea);
                    }
                    // Type 10 repeats the type 7 header but takes the account kind and office from
                    // configuration keys 1206 and 1207, passing the class constants alongside each
                    // key.
                    if (iTipoProceso == 10)
                    {
                        using (IDbCommand cmdCtaEmpresa = Motor.CrearCommand(cnBD))
                        {
                            cmdCtaEmpresa.CommandText = "Select be.cuenta, be.tipocuenta, e.nitempresa, e.empresa from bancosempresa_tcl be, empresa_tpp e where be.codbanco = " + Motor.CrearParam(cmdCtaEmpresa, "BancoDebitar") + " And e.codempresa= be.codempresa";
                            Motor.ValorParam(cmdCtaEmpresa, "BancoDebitar", ResultadoParametro(5));

                            using (IDataReader rdEmpleado = cmdCtaEmpresa.ExecuteReader())
                            {
                                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Encabezado");
                                if (rdEmpleado.Read())
                                {
                                    sbLinea = new StringBuilder();

                                        sbLinea.Append("1");
                                        sbLinea.Append(Funcion.RPad(rdEmpleado.GetString(0), 17, ' '));
                                        sbLinea.Append(Funcion.Decode(rdEmpleado.GetString(1), "A", "1", "C", "0", " "));
                                        sbLinea.Append(Motor.LeerConfiguracion(1206, csConfigTipoCuentaP));
                                        sbLinea.Append(dFecha.ToString("yyyyMMdd"));
                                        sbLinea.Append(Funcion.LPad(rdEmpleado.GetString(2), 15, '0'));
                                        sbLinea.Append("03");
                                        sbLinea.Append(Funcion.RPad(rdEmpleado.GetString(3), 16, ' '));
                                        // The configured office is left-padded to 4 digits to keep
                                        // the field width.
                                        sbLinea.Append(Funcion.LPad(Motor.LeerConfiguracion(1207, csConfigOficina), 4, '0'));
                                        sbLinea.Append("PPD");
                                        sbLinea.Append(Funcion.LPad(ResultadoParametro(7).ToString(), 6, '0'));
                                        sbLinea.Append("4");

                                    if (bCterEspeciales)
                                        sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);

                                    prcHerramientas.EscribirLinea(sbLinea, true, false, 0);

                                }
                            }
                            
                        }
                    }

                    // One row per employee, employee account and company account, with income and
                    // deductions summed, for liquidation parameter 0, company 1 and cost centers
                    // matching parameter 3 by LIKE. The Exists clause keeps only rows whose
                    // scheme, origin and bank belong to the groups in parameters 1, 2 and 4.
                    // Detail code reads columns by position, so the select list must stay in step
                    // with the indexes below: 1 document, 3 name, 9 account kind, 10 account, 20
                    // codsuperbancaria, 21 and 22 company account and kind.
                    using (IDbCommand cmdLiquida = Motor.CrearCommand(cnBD))
                    {

                        cmdLiquida.CommandText = " "
                                + " Select e.CodEmpleado,"
                                + "        e.NumDocumento,"
                                + "        e.CodTipoDocumento,"
                                + "        ev.Empleado,"
                                + "        ev.Apellido1,"
                                + "        ev.Apellido2,"
                                + "        ev.Nombre1,"
                                + "        ev.Nombre2,"
                                + "        lb.CodBanco,"
                                + "        lb.TipoCuenta,"
                                + "        lb.NumCuenta,"
                                + "        Sum(s.SumaIngresos),"
                                + "        Sum(s.SumaEgresos)," 
                                + "        ep.NitEmpresa,"
                                + "        ep.DigitoVerificacion,"
                                + "        e.Direccion,"
                                + "        e.Telefono,"
                                + "        ep.Empresa,"
                                + "        ep.Direccion,"
                                + "        ep.Telefono,"
                                + "        b.codsuperbancaria,"
                                + "        be.cuenta,"
                                + "        be.tipocuenta"
                                + " From Empleado_TPP e,"
                                + "      Empleado_VIPP ev,"
                                + "      Vinculacion_TPP v,"
                                + "      VinculacionDet_TPP vd,"
                                + "      LiquidacionBase_TCL lb,"
                                + "      SumIngresosEgresos_VICL s,"
                                + "      Banco_TH b,"
                                + "      Empresa_TPP ep,"
                                + "      BancosEmpresa_TCL be"
                                + " Where vd.NumVinculacion=lb.NumVinculacion"
                                + " And vd.VinculacionDet=lb.VinculacionDet"
                                + " And v.NumVinculacion=lb.NumVinculacion"
                                + " And e.CodEmpleado=v.CodEmpleado"
                                + " And ev.CodEmpleado=e.CodEmpleado"
                                + " And s.CodNomina=lb.CodNomina"
                                + " And s.NumVinculacion=lb.NumVinculacion"
                                + " And b.CodBanco=lb.CodBanco"
                                + " And be.CodEmpresa= ep.CodEmpresa"
                                + " And be.codbanco = lb.codbanco"
                                + " And ep.CodEmpresa=1"
                                + " And lb.CodNomina=" + Motor.CrearParam(cmdLiquida, "Liquidacion")
                                + " And vd.CodCentroCosto like " + Motor.CrearParam(cmdLiquida, "CentroCosto")
                                + " And Exists("
                                + "  Select 'X' From EsquemaGrupoDet_TCL eg,GrupoProcedenciaDet_TCL gp,BancoGrupoDet_TCL bg "
                                + "  Where eg.CodEsquema=vd.CodEsquema And gp.CodProcedencia=s.CodProcedencia And bg.CodBanco=lb.CodBanco "
                                + "  And eg.CodEsquemaGrupo=" + Motor.CrearParam(cmdLiquida, "Esquemas")
                                + "  And gp.CodGrupoProcedencia=" + Motor.CrearParam(cmdLiquida, "Procedencias")
                                + "  And bg.CodBancoGrupo=" + Motor.CrearParam(cmdLiquida, "BancoGrupo")
                                + " )"
                                + " Group by e.CodEmpleado,"
                                + "          e.NumDocumento,"
                                + "          e.CodTipoDocumento,"
                                + "          ev.Empleado,"
                                + "          ev.Apellido1,"
                                + "          ev.Apellido2,"
                                + "          ev.Nombre1,"
                                + "          ev.Nombre2,"
                                + "          lb.CodBanco,"
                                + "          lb.TipoCuenta,"
                                + "          lb.NumCuenta,"
                                + "          ep.NitEmpresa,"
                                + "          ep.DigitoVerificacion,"
                                + "          e.Direccion,"
                                + "          e.Telefono,"
                                + "          ep.Empresa,"
                                + "          ep.Direccion,"
                                + "          ep.Telefono,"
                                + "          b.codsuperbancaria,"
                                + "          be.cuenta,"
                                + "          be.tipocuenta";


                        // Parameters in order: 0 liquidation, 1 scheme group, 2 origin group, 3
                        // cost center pattern, 4 bank group; each value is text, or a DateTime
                        // when its TipoDato is F.
                        Motor.ValorParam(cmdLiquida, "Liquidacion", ResultadoParametro(0));
                        Motor.ValorParam(cmdLiquida, "Esquemas", ResultadoParametro(1));
						Motor.ValorParam(cmdLiquida, "Procedencias", ResultadoParametro(2));
						Motor.ValorParam(cmdLiquida, "CentroCosto", ResultadoParametro(3));
                        Motor.ValorParam(cmdLiquida, "BancoGrupo", ResultadoParametro(4));

                        

                        using (IDataReader rdLiquida = cmdLiquida.ExecuteReader())
                        {
                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle");
                            while (rdLiquida.Read())
                            {
                                // Whatever the names say, iCodOficina holds column 8, the bank
                                // code, as an int; sCodBanco holds column 9, the account kind; and
                                // sCuentaBanco column 10, the account number. Nvl gives 0 for a
                                // null in each, and a non-numeric bank code throws at int.Parse.
                                iCodOficina = int.Parse(Funcion.Nvl(rdLiquida, 8, "0").ToString());
                                sCodBanco = Funcion.Nvl(rdLiquida, 9, "0").ToString();
                                sCuentaBanco = Funcion.Nvl(rdLiquida, 10, "0").ToString();
                                Registros = Registros + 1;
                                // The request state changes once per employee row.
                                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + Registros.ToString());
                                // Net pay is income minus deductions, parsed from the text of
                                // columns 11 and 12; a null sum gives empty text and decimal.Parse
                                // throws. Income 2000000 and deductions 350000 give 1650000.
                                decValorPago = decimal.Parse(rdLiquida.GetValue(11).ToString()) - decimal.Parse(rdLiquida.GetValue(12).ToString());
                                SumaNeto = SumaNeto + decValorPago;

                                // IA: Detalle del Archivo
                                sbLinea = new StringBuilder();

                                // Type 1 detail, 80 characters by field width: 006, account in 9
                                // digits, amount in 13, 52 zeros and 888. Adding 00 before padding
                                // scales whole amounts to cents, so 1650000 becomes 0000165000000.
                                if (iTipoProceso == 1)
                                {
                                    sbLinea.Append("006");
                                    sbLinea.Append(Funcion.LPad(sCuentaBanco, 9, '0'));
                                    sbLinea.Append(Funcion.LPad(decValorPago.ToString() + "00", 13, '0'));
                                    sbLinea.Append("0".PadLeft(52, '0'));
                                    sbLinea.Append("888");
                                }
                            
                                // Types 2 and 3 share a 191-character detail. The company account
                                // and its kind come from two CuentaEmpresa calls with the row's
                                // bank code, the employee's kind and account from the row; Decode
                                // gets A with 01, C with 06 and 01 last. The 9-zero field is the
                                // one type 5 fills with the running count.
                                if (iTipoProceso == 2 || iTipoProceso == 3)
                                {
                                    // IA: Detalle del Archivo
                                    sbLinea.Append("02000023");
                                    sbLinea.Append(Funcion.Decode(Util.CuentaEmpresa(1, iCodOficina, 2, ""), "A", "01", "C", "06", "01"));
                                    sbLinea.Append(Funcion.LPad(Util.CuentaEmpresa(1, iCodOficina, 1, "0"), 16, '0'));
                                    sbLinea.Append("052");
                                    sbLinea.Append(Funcion.Decode(sCodBanco, "A", "01", "C", "06", "01"));
                                    sbLinea.Append(Funcion.LPad(sCuentaBanco, 16, '0'));
                                    sbLinea.Append("0".PadLeft(9, '0'));
                                    sbLinea.Append(Funcion.LPad(decValorPago.ToString() + "00", 18, '0'));
                                    sbLinea.Append("0".PadLeft(48, '0'));
                                    // The name is right-padded to 30 and the document left-padded
                                    // with zeros to 11.
                                    sbLinea.Append(Funcion.RPad(rdLiquida.GetValue(3).ToString(), 30, ' '));
                                    sbLinea.Append(Funcion.LPad(rdLiquida.GetValue(1).ToString(), 11, '0'));
                                    sbLinea.Append("0".PadLeft(28, '0'));
                                }

                                // Type 4 writes only the account and the amount, 22 characters,
                                // with no 00 suffix, no header and no trailer.
                                if (iTipoProceso == 4)
                                {
                                    sbLinea.Append(" " + Funcion.LPad(sCuentaBanco, 12, '0'));
                                    sbLinea.Append(Funcion.LPad(decValorPago.ToString(), 9, '0'));
                                }

                                // Type 5 writes the company account kind as a fixed 01 and puts
                                // the running row number where types 2, 3 and 6 write 9 zeros, so
                                // the third row carries 000000003.
                                if (iTipoProceso == 5)
                                {
                                    // IA: Detalle del Archivo
                                    sbLinea.Append("0200002301");
                                    sbLinea.Append(Funcion.LPad(Util.CuentaEmpresa(1, iCodOficina, 1, "0"), 16, '0'));
                                    sbLinea.Append("052");
                                    sbLinea.Append(Funcion.Decode(sCodBanco, "A", "01", "C", "06", "01"));
                                    sbLinea.Append(Funcion.LPad(sCuentaBanco, 16, '0'));
                                    sbLinea.Append(Registros.ToString().PadLeft(9, '0'));
                                    sbLinea.Append(Funcion.LPad(decValorPago.ToString() + "00", 18, '0'));
                                    sbLinea.Append("0".PadLeft(48, '0'));
                                    sbLinea.Append(Funcion.RPad(rdLiquida.GetValue(3).ToString(), 30, ' '));
                                    sbLinea.Append(Funcion.LPad(rdLiquida.GetValue(1).ToString(), 11, '0'));
                                    sbLinea.Append("0".PadLeft(28, '0'));
                                }

                                // Type 6 differs from types 2 and 3 only in padding the name with
                                // B.
                                if (iTipoProceso == 6)
                                {
                                    // IA: Detalle del Archivo
                                    sbLinea.Append("02000023");
                                    sbLinea.Append(Funcion.Decode(Util.CuentaEmpresa(1, iCodOficina, 2, ""), "A", "01", "C", "06", "01"));
                                    sbLinea.Append(Funcion.LPad(Util.CuentaEmpresa(1, iCodOficina, 1, "0"), 16, '0'));
                                    sbLinea.Append("052");
                                    sbLinea.Append(Funcion.Decode(sCodBanco, "A", "01", "C", "06", "01"));
                                    sbLinea.Append(Funcion.LPad(sCuentaBanco, 16, '0'));
                                    sbLinea.Append("0".PadLeft(9, '0'));
                                    sbLinea.Append(Funcion.LPad(decValorPago.ToString() + "00", 18, '0'));
                                    sbLinea.Append("0".PadLeft(48, '0'));
                                    sbLinea.Append(Funcion.RPad(rdLiquida.GetValue(3).ToString(), 30, 'B'));
                                    sbLinea.Append(Funcion.LPad(rdLiquida.GetValue(1).ToString(), 11, '0'));
                                    sbLinea.Append("0".PadLeft(28, '0'));
                                }

                                // Type 7 detail, 88 characters by field width: Decode gets A with
                                // 32, C with 22 and 32 last; then codsuperbancaria, the fixed
                                // office, the document right-aligned in 15 spaces, the document
                                // type, the account, the name in 22 and the net amount in cents.
                                // Type 10 builds the same line with the configured office.
                                if (iTipoProceso == 7)
                                {
                                    sbLinea.Append("2");
                                    sbLinea.Append(Funcion.Decode(sCodBanco, "A", "32", "C", "22", "32"));
                                    sbLinea.Append(Funcion.LPad(rdLiquida.GetValue(20).ToString(), 4, '0'));
                                    sbLinea.Append("0735");
                                    sbLinea.Append(Funcion.LPad(rdLiquida.GetValue(1).ToString(), 15, ' '));
                                    sbLinea.Append(Funcion.LPad(rdLiquida.GetValue(2).ToString(), 2, '0'));
                                    sbLinea.Append(Funcion.RPad(rdLiquida.GetValue(10).ToString(), 17, ' '));
                                    sbLinea.Append("1");
				                    sbLinea.Append(Funcion.RPad(rdLiquida.GetValue(3).ToString(), 22, ' '));
                                    sbLinea.Append("0");
                                    sbLinea.Append(Funcion.LPad(decValorPago.ToString() + "00", 18, '0'));
                                    sbLinea.Append("1");
                                }
                                
                                // Types 8 and 9 take the company account and its kind from query
                                // columns 21 and 22 instead of CuentaEmpresa, and their Decode
                                // also maps 1 to 01 and 2 to 06, with 00 last. Field widths add up
                                // to 191.
                                if (iTipoProceso == 8 || iTipoProceso == 9)
                                {
                                    sbLinea.Append("02");
                                    sbLinea.Append("000023");
                                    sbLinea.Append(Funcion.Decode(rdLiquida.GetValue(22).ToString(), "A", "01", "1", "01", "C", "06", "2", "06", "00"));
                                    sbLinea.Append(Funcion.LPad(rdLiquida.GetValue(21).ToString(), 16, '0'));
                                    sbLinea.Append("052");
                                    sbLinea.Append(Funcion.Decode(rdLiquida.GetValue(9).ToString(), "A", "01", "1", "01", "C", "06", "2", "06", "00"));
                                    sbLinea.Append(Funcion.LPad(rdLiquida.GetValue(10).ToString(), 16, '0'));
                                    sbLinea.Append(Funcion.LPad(Registros.ToString(), 9, '0'));
                                    sbLinea.Append(Funcion.LPad(decValorPago.ToString() + "00", 18, '0'));
                                    sbLinea.Append(Funcion.LPad("0", 16, '0'));
                                    sbLinea.Append(Funcion.LPad("0", 16, '0'));
                                    sbLinea.Append(Funcion.LPad("0", 16, '0'));

                                    sbLinea.Append(Funcion.RPad(rdLiquida.GetValue(3).ToString(), 30, ' '));
                                    sbLinea.Append(Funcion.LPad(rdLiquida.GetValue(1).ToString(), 11, '0'));
                                    sbLinea.Append(Funcion.RPad("0", 6, '0'));
                                    sbLinea.Append(Funcion.RPad("0", 2, '0'));
                                    sbLinea.Append(Funcion.RPad("0", 20, '0'));
                                }
                                // Configuration key 1207 is read again for every row.
                                if (iTipoProceso == 10)
                                {
                                    sbLinea.Append("2");
                                    sbLinea.Append(Funcion.Decode(sCodBanco, "A", "32", "C", "22", "32"));
                                    sbLinea.Append(Funcion.LPad(rdLiquida.GetValue(20).ToString(), 4, '0'));
                                    sbLinea.Append(Funcion.LPad(Motor.LeerConfiguracion(1207, csConfigOficina), 4, '0'));
                                    sbLinea.Append(Funcion.LPad(rdLiquida.GetValue(1).ToString(), 15, ' '));
                                    sbLinea.Append(Funcion.LPad(rdLiquida.GetValue(2).ToString(), 2, '0'));
                                    sbLinea.Append(Funcion.RPad(rdLiquida.GetValue(10).ToString(), 17, ' '));
                                    sbLinea.Append("1");
				                    sbLinea.Append(Funcion.RPad(rdLiquida.GetValue(3).ToString(), 22, ' '));
                                    sbLinea.Append("0");
                                    sbLinea.Append(Funcion.LPad(decValorPago.ToString() + "00", 18, '0'));
                                    sbLinea.Append("1");
                                }

                                if (bCterEspeciales)
                                    sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);

                                // Called while the reader still sits on the current row, before
                                // the next Read moves it.
                                prcHerramientas.GenerarNodoGuia(rdLiquida);
                                prcHerramientas.EscribirLinea(sbLinea, true, false, 0);
                            }

                            // Trailer for types 2, 3, 5 and 6, written once after the last row:
                            // 03, the count in 9 digits and the total padded to 18 with 00 added,
                            // 31 characters. A count of 3 and a total of 400000 give 03,
                            // 000000003, 000000000000400000 and 00. With no rows the trailer still
                            // appears, holding zeros.
                            if (iTipoProceso == 2 ||iTipoProceso == 3 ||iTipoProceso == 5 ||iTipoProceso == 6 )
                            {
                                sbLinea = new StringBuilder();
                                    sbLinea.Append("03");
                                    sbLinea.Append(Registros.ToString().PadLeft(9, '0'));
                                    sbLinea.Append(SumaNeto.ToString().PadLeft(18, '0') + "00");

                                if (bCterEspeciales)
                                    sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);

                                prcHerramientas.EscribirLinea(sbLinea, true, false, 0);
                            }
                            // Type 2 ends with one more line of 160 spaces after its trailer.
                            if (iTipoProceso == 2)
                            {
                                sbLinea = new StringBuilder();
                                    sbLinea.Append(" ".PadLeft(160, ' '));

                                if (bCterEspeciales)
                                    sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);
                                    
                                prcHerramientas.EscribirLinea(sbLinea, true, false, 0);
                            }
                            if (iTipoProceso == 7)
                            {
                                sbLinea = new StringBuilder();
                                    sbLinea.Append("4");
                                    // Type 7 writes the count in 8 digits and, like type 10, pads
                                    // the sum to 16 and then adds "00", so both trailers are 27
                                    // characters for whole amounts.
                                    sbLinea.Append(Registros.ToString().PadLeft(8, '0'));
                                    sbLinea.Append(SumaNeto.ToString().PadLeft(16, '0') + "00");


                                if (bCterEspeciales)
                                    sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);

                                prcHerramientas.EscribirLinea(sbLinea, true, false, 0);
                            }
                            // As with type 7, this trailer is written even when the query returned
                            // no rows, then holding a zero count and total.
                            if (iTipoProceso == 10)
                            {
                                sbLinea = new StringBuilder();
                                    sbLinea.Append("4");
                                    sbLinea.Append(Registros.ToString().PadLeft(8, '0'));
                                    sbLinea.Append(SumaNeto.ToString().PadLeft(16, '0'));
                                    sbLinea.Append("00");


                                if (bCterEspeciales)
                                    sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);

                                prcHerramientas.EscribirLinea(sbLinea, true, false, 0);
                            }
                        }
                    }
                    // Type 1 has no trailer line; instead SobreEscribir 1 to 4 receive the total
                    // in cents and the count, cut to 15, 4, 14 and 13 characters, the widths of
                    // the four pipe runs in its header lines. Substring keeps the leftmost
                    // characters, so a longer value loses its last digits. A total of 400000
                    // becomes 40000000, written as 000000040000000 for field 1.
                    if ( iTipoProceso == 1 )
                    {
                            SumaNeto = SumaNeto * 100;
                            prcHerramientas.SobreEscribir(1, SumaNeto.ToString().PadLeft(15, '0').Substring(0, 15));
                            prcHerramientas.SobreEscribir(2, Registros.ToString().PadLeft(4, '0').Substring(0, 4));
                            prcHerramientas.SobreEscribir(3, SumaNeto.ToString().PadLeft(14, '0').Substring(0, 14));
                            prcHerramientas.SobreEscribir(4, SumaNeto.ToString().PadLeft(13, '0').Substring(0, 13));
                    }
                    // Type 8 trailer, 31 characters: 03, count in 9 digits, and the total with 00
                    // added then padded to 20, the same digits as the type 2 trailer for whole
                    // totals. Unlike that trailer, it is written after the reader closes and with
                    // the line counter.
                    if (iTipoProceso == 8)
                    {
                        sbLinea = new StringBuilder();

                        sbLinea.Append("03");
                        sbLinea.Append(Funcion.LPad(Registros.ToString(), 9, '0'));
                        sbLinea.Append(Funcion.LPad(SumaNeto.ToString() + "00", 20, '0'));

                        if (bCterEspeciales)
                            sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);
                        
                        NumLinea = prcHerramientas.EscribirLinea(sbLinea, true, true, NumLinea);
                    }
                    // Type 9 pads the same trailer with 160 more spaces, to 191 characters.
                    if (iTipoProceso == 9)
                    {
                        sbLinea = new StringBuilder();

                            sbLinea.Append("03");
                            sbLinea.Append(Funcion.LPad(Registros.ToString(), 9, '0'));
                            sbLinea.Append(Funcion.LPad(SumaNeto.ToString() + "00", 20, '0'));
                            sbLinea.Append(Funcion.RPad(" ", 15, ' '));
                            sbLinea.Append(Funcion.LPad(" ", 145, ' '));

                        if (bCterEspeciales)
                            sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);
                        
                        NumLinea = prcHerramientas.EscribirLinea(sbLinea, true, true, NumLinea);
                    }


                
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                    // IA: Se cierran todos los streams de escritura de archivos, zips, xmls
                    prcHerramientas.TerminarGeneracionArchivo();

                    // IA: Crear Registro en la tabla de ArchivosPlanos
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");
                    // Registers the finished file as TXT for this request; reached only when every
                    // step above succeeded.
                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT", null);

                    // The Terminado state is set only after the insert.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
            }
            catch (Exception x)
            {
                // Any failure, such as a bad parameter or a row that fails to parse, skips closing
                // and registering the file; the request gets the Error state with the full
                // exception text.
                UtilHG.EventoCatch(x);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, x.ToString());
            }
            finally 
            { 
                // Closes only a connection still reported open, so the cleanup itself does not
                // throw on a closed or never-opened one.
                if (cnBD != null && cnBD.State == ConnectionState.Open) cnBD.Close(); 
            }        
        }

        /// <summary>
        ///     Paso de datos requeridos de reflexión en las PeticionRptBDes
        /// </summary>
        /// <param name="ParamXML">Columnas dle Origen para la Interfaz</param>
        /// <param name="pCodPeticion">Codígo de La Petición del Reporte o Archivo Plano</param>
        /// <param name="CterEspeciales">Reemplazar Caracteres Especiales</param>
        /// <param name="ArchivoBase">Archivo Base</param>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            // Must run before Ejecutar: it supplies the XML every parameter lookup reads and the
            // request code all state changes target.
            this.sParamXML = ParamXML;
            this.CodPeticion = pCodPeticion;
            this.bCterEspeciales = CterEspeciales;
            this.bArchivoBase = ArchivoBase;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;
            // Replaces the PeticionBD built by the constructor and reports the starting state on
            // the request.
            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }

        /// <summary>
        ///     Acceder a los el Parametro Lanzado en la Clase Entidad PeticionRpt de Reporteador
        /// </summary>
        /// <param name="iIndex">Posición del Valor en el XML Lanzador, relativo a Params/Param/Valor</param>
        /// <returns>Nunca null</returns>
        /// <remarks>el orden es de base 0</remarks>
        private Object ResultadoParametro(int iIndex)
        {
            decimal iCodigo; object vValorParametro; string sTipoDato;

            XmlDocument oDOM = new XmlDocument();
            // The XML is parsed again on every call, once for each parameter Ejecutar reads.
            oDOM.LoadXml(this.sParamXML);
            XmlNode oXP = oDOM.GetElementsByTagName("PeticionReporte")[0];
            // Takes the first PeticionReporte element, its Params child and the Param at the
            // zero-based index; an index past the last Param yields null and the next line throws.
            XmlNode oXPParam = ((XmlElement)oXP.SelectSingleNode("Params")).SelectNodes("Param")[iIndex];
            // Cod must be numeric text or decimal.Parse throws.
            iCodigo = decimal.Parse(((XmlElement)oXPParam.SelectSingleNode("Cod")).InnerText);
            sTipoDato = ((XmlElement)oXPParam.SelectSingleNode("TipoDato")).InnerText.ToString();
            // TipoDato F marks a date whose Valor must match yyyy/MM/dd exactly; the null provider
            // means the current culture, whose date separator stands in for each slash. Any other
            // type returns the raw Valor text, which is why callers call ToString on the result.
            if (sTipoDato == "F")
                vValorParametro = DateTime.ParseExact(((XmlElement)oXPParam.SelectSingleNode("Valor")).InnerText, "yyyy/MM/dd", null);
            else 
                vValorParametro = ((XmlElement)oXPParam.SelectSingleNode("Valor")).InnerText.ToString();

            return vValorParametro;
        }
    }
}
