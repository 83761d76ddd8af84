/*
 * Builds a fixed-width payment text file from one payroll run. A caller first calls Inicializar
 * with the request XML, the request code and two flags. Ejecutar then reads its settings from that
 * XML through ResultadoParametro, writes header lines from a company query, writes one detail line
 * per employee with positive net pay, and patches the header with the row count and total. A
 * numeric variant taken from parameter 12 picks the field layout used for both header and detail.
 * Writing, character replacement, header patching and storage of the file all go through one
 * HerramientasReportes instance, while PeticionBD records progress, the Terminado state or the
 * Error state against the request code.
 */
using System;
using System.Data;
using System.Text;
using System.Xml;

using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Comun;


namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Motor, used by the constructor and by every query, comes from BaseBD through the base
    /// constructor call, so it is set before any field below is built.
    /// </summary>
    public class BancoPopularArchivoV2 : BaseBD, IArchivosPLanos
	{
        /// <summary>
        /// Shared writer for the whole run: Ejecutar initializes it, writes header and detail lines
        /// through it, overwrites header values in it, then finishes and stores the file.
        /// ErrorControlado writes through the same instance.
        /// </summary>
        HerramientasReportes prcHerramientas;

        /// <summary>
        /// Kept as a field, not a local, so the finally block in Ejecutar can still reach it after
        /// the try body exits or throws.
        /// </summary>
        IDbConnection cnBD;
        /// <summary>
        /// Created in the constructor and created again in Inicializar. Every status change for
        /// CodPeticion goes through it.
        /// </summary>
        PeticionBD bdPeticion;
        /// <summary>
        /// Supplies the RPad, LPad, Decode and Nvl helpers used to build every field.
        /// </summary>
        UtilHG Funcion;
        /// <summary>
        /// Only used in the header blocks, where CuentaEmpresa is called twice with iCuenta: once
        /// with (2, "A") so its result can go through Decode, and once with (1, "") so its result
        /// is appended after that.
        /// </summary>
        UtilRptBD Util;

		/// <summary>
		/// Request code set by Inicializar and passed to every CambiarEstado call and to
		/// InsertarArchivoPlano. Before Inicializar it holds the default 0.
		/// </summary>
		long CodPeticion;
		/// <summary>
		/// When true, each header and detail builder is passed through
		/// ReemplazarCaracteresEspeciales before it is written.
		/// </summary>
		bool bCterEspeciales;
		/// <summary>
		/// Passed both to inicializarGeneracionArchivo and to InsertarArchivoPlano, so the same
		/// value governs how the file is started and how it is stored.
		/// </summary>
		bool bArchivoBase;
		
		/// <summary>
		/// Request XML read by ResultadoParametro on every call. Ejecutar depends on Inicializar
		/// having set it, because LoadXml fails on the initial value.
		/// </summary>
		string sParamXML = "";


		/// <summary>
		/// Builds the helpers that share Motor. PeticionBD is built here and again in Inicializar.
		/// </summary>
		public BancoPopularArchivoV2(Motor MotorBD) : base(MotorBD)
		{
		    prcHerramientas = new HerramientasReportes(Motor);

            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);
        }

        /// <summary>
        /// o is not read, so both overloads produce the same file.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }

        /// <summary>
        /// Runs the whole generation in one pass. It reads the parameters, writes the header pass
        /// for variants 1 to 14, writes the detail pass for every variant, overwrites the header
        /// totals, then finishes and stores the file. Any exception in these steps is reported as
        /// an Error state on the request instead of being thrown to the caller.
        /// </summary>
        public void Ejecutar()
        {
            // Both names are passed to inicializarGeneracionArchivo.
            string Archivo = "BancoPopular";
            string Plantilla = "BancoPopular";

            // These account defaults only matter until the first detail row overwrites them
            // through Nvl.
            string sTipoCuenta = "0";
            string sNumCuenta = "0";
            decimal iCantidad = 0;
            decimal iIngresos = 0;
            decimal iBalance = 0;

            // One builder serves every header and detail line. It is cleared before each line, and
            // it can be replaced by the result of ReemplazarCaracteresEspeciales.
            StringBuilder sbImprimir = new StringBuilder();
            string sApellidos;
            string sNombres;

            // Running sum of the truncated per-employee balances. Because it adds the same
            // truncated values that the detail lines print, the total written into the header
            // matches the detail lines.
            decimal iTotal = 0;

            // Layout selector read from parameter 12. The header pass handles 1 to 14, the detail
            // pass has blocks for 1 to 15, and the header overwrite handles 1, 3, 6, 7, 8, 9, 12
            // and 14.
            int iReporte = 0;

            int iCuenta;
            int iBanco;

            string sCodigoCliente;
            string sReferencia;
            string sCodigoBanco;
            
            
            DateTime dFechaCargo;

            // Counter that is passed into each header EscribirLinea call and replaced by its
            // return value. Detail writes pass 0 and ignore the result.
            long iContador = 0;
		
		
            // Any failure in here, including a parameter that does not parse or a missing XML
            // node, ends in the catch block and marks the request as Error.
            try
            {
              // Both queries run on this one connection, and both readers are closed by their
              // using blocks before the next step starts.
              using (cnBD = Motor.CrearConnection())
              {
                cnBD.Open();
                // Must run before any EscribirLinea or SobreEscribir call, because those calls
                // write into the file this starts.
                prcHerramientas.inicializarGeneracionArchivo(Archivo, Plantilla, bArchivoBase);

                // Parameters are read by position in the Params list. Index 5 is the account code
                // used by CuentaEmpresa, 7 the charge date, 8 the reference text, 9 the bank code
                // string, 10 the client code, 11 the bank number and 12 the layout variant.
                // int.Parse and DateTime.Parse throw on text that does not fit, which goes to the
                // catch block.
                iCuenta = int.Parse(ResultadoParametro(5).ToString());
                // If parameter 7 has type F, ResultadoParametro returns a DateTime. Its ToString
                // here is parsed back with the same current culture.
                dFechaCargo = DateTime.Parse(ResultadoParametro(7).ToString());
                sReferencia = ResultadoParametro(8).ToString();
                sCodigoBanco = ResultadoParametro(9).ToString();

                sCodigoCliente = ResultadoParametro(10).ToString();
                iBanco = int.Parse(ResultadoParametro(11).ToString());
                iReporte = int.Parse(ResultadoParametro(12).ToString());

                // The condition covers exactly the values 1 through 14, so variant 15 and any
                // other value skip the header pass and its status message.
                if (iReporte == 1|| iReporte == 2 || iReporte == 3 || iReporte == 4 || iReporte == 5 || iReporte == 6 || iReporte == 7 || iReporte == 8 || iReporte == 9 || iReporte == 10 || iReporte == 11 || iReporte == 12 || iReporte == 13 || iReporte == 14)
                {
                    using (IDbCommand comando = Motor.CrearCommand())
                    {

                        // For the variants that fill the header builder, each company row
                        // returned yields one header line, from column 0 (name) and column 1
                        // (NIT); the other variants write none. If no row is returned, no header
                        // line is written.
                        comando.CommandText = 
                            " Select pj.PersonaJuridica, pj.NitPersonaJuridica From " +
                            " PersonaJuridica_TPP pj Where pj.CodPersonaJuridica=" + Motor.CrearParam(comando, "PersonaJuridica");
                        // Parameter 6, the company code, is bound here and also to the detail
                        // query, so header and detail describe the same company.
                        Motor.ValorParam(comando, "PersonaJuridica", ResultadoParametro(6));
                        comando.Connection = cnBD;

                        using (IDataReader rdLector = comando.ExecuteReader())
                        {
                            // The status is set once, after the query has run but before any row
                            // is read.
                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Encabezado");
                            while (rdLector.Read())
                            {
                                // Clearing at the start of each row keeps a variant with no header
                                // block from carrying over text. Such a row leaves the builder
                                // empty, so the length check below skips it.
                                sbImprimir.Clear();
                                // Variant 1 header. Fecha Valor (86) is left as blanks, and both
                                // the company name (column 0) and the NIT (column 1) come from the
                                // reader.
                                if (iReporte == 1)
                                {
/* 01 */                              sbImprimir.Append("01");//TipoReg
/* 02-09 */                           sbImprimir.Append(dFechaCargo.ToString("yyyyMMdd"));//Fecha
/* 10-25 */                           sbImprimir.Append(Funcion.RPad(rdLector.GetValue(0).ToString(), 16, ' ')); // ClienteEmpresa
/* 26-37 */                           sbImprimir.Append(Funcion.RPad(Funcion.Decode(Util.CuentaEmpresa(1, iCuenta, 2, "A"), "A", "000", "C", "110")+Util.CuentaEmpresa(1, iCuenta, 1, ""), 12, ' ')); //Cuenta Débito
/* 38-47 */                           sbImprimir.Append(Funcion.RPad(rdLector.GetValue(1).ToString(), 10, ' ')); //Nit                                
/*  48 */                            sbImprimir.Append(Funcion.LPad("|", 6, '|')); //Artificio
/*  56 */                            sbImprimir.Append("0" + Funcion.LPad("|", 17,'|')); //Numero Linea Crédito                            
/*  74 */                            sbImprimir.Append(Funcion.LPad(" ", 12, ' ')); //Referencia
/*  86 */                            sbImprimir.Append(Funcion.LPad(" ", 10, ' ')); //Fecha Valor
/*  96 */                            sbImprimir.Append(Funcion.LPad(" ", 71, ' ')); //Filler
/*  167 */                           sbImprimir.Append("V ");  //Indicador Final Registro
/*  169-200 */                         sbImprimir.Append(Funcion.LPad(" ", 40, ' ')); //Filler                                   
                                }

                                // Same as variant 1 except Fecha Valor, which is filled with
                                // sReferencia through LPad instead of blanks.
                                if (iReporte == 3)
                                {
/* 01 */                              sbImprimir.Append("01");//TipoReg
/* 02-09 */                           sbImprimir.Append(dFechaCargo.ToString("yyyyMMdd"));//Fecha
/* 10-25 */                           sbImprimir.Append(Funcion.RPad(rdLector.GetValue(0).ToString(), 16, ' ')); // ClienteEmpresa
/* 26-37 */                           sbImprimir.Append(Funcion.RPad(Funcion.Decode(Util.CuentaEmpresa(1, iCuenta, 2, "A"), "A", "000", "C", "110") + Util.CuentaEmpresa(1, iCuenta, 1, ""), 12, ' ')); //Cuenta Débito
/* 38-47 */                           sbImprimir.Append(Funcion.RPad(rdLector.GetValue(1).ToString(), 10, ' ')); //Nit                                
/*  48 */                            sbImprimir.Append(Funcion.LPad("|", 6, '|')); //Artificio
/*  56 */                            sbImprimir.Append("0" + Funcion.LPad("|", 17, '|')); //Numero Linea Crédito                            
/*  74 */                            sbImprimir.Append(Funcion.LPad(" ", 12, ' ')); //Referencia
/*  86 */                            sbImprimir.Append(Funcion.LPad(sReferencia, 10, ' ')); //Fecha Valor
/*  96 */                            sbImprimir.Append(Funcion.LPad(" ", 71, ' ')); //Filler
/*  167 */                           sbImprimir.Append("V ");  //Indicador Final Registro
/*  169-200 */                         sbImprimir.Append(Funcion.LPad(" ", 40, ' ')); //Filler                                    
                                }

                                // Same fields as variant 3, but sReferencia goes through RPad
                                // instead of LPad in the Fecha Valor slot.
                                if (iReporte == 6 || iReporte == 12 || iReporte == 14)
                                {
/* 01 */                              sbImprimir.Append("01");//TipoReg
/* 02-09 */                           sbImprimir.Append(dFechaCargo.ToString("yyyyMMdd"));//Fecha
/* 10-25 */                           sbImprimir.Append(Funcion.RPad(rdLector.GetValue(0).ToString(), 16, ' ')); // ClienteEmpresa
/* 26-37 */                           sbImprimir.Append(Funcion.RPad(Funcion.Decode(Util.CuentaEmpresa(1, iCuenta, 2, "A"), "A", "000", "C", "110") + Util.CuentaEmpresa(1, iCuenta, 1, ""), 12, ' ')); //Cuenta Débito
/* 38-47 */                           sbImprimir.Append(Funcion.RPad(rdLector.GetValue(1).ToString(), 10, ' ')); //Nit                                
/*  48 */                            sbImprimir.Append(Funcion.LPad("|", 6, '|')); //Artificio
/*  56 */                            sbImprimir.Append("0" + Funcion.LPad("|", 17, '|')); //Numero Linea Crédito                            
/*  74 */                            sbImprimir.Append(Funcion.LPad(" ", 12, ' ')); //Referencia
/*  86 */                            sbImprimir.Append(Funcion.RPad(sReferencia, 10, ' ')); //Fecha Valor
/*  96 */                            sbImprimir.Append(Funcion.LPad(" ", 71, ' ')); //Filler
/*  167 */                           sbImprimir.Append("V ");  //Indicador Final Registro
/*  169-200 */                         sbImprimir.Append(Funcion.LPad(" ", 40, ' ')); //Filler
                                }

                                // Layout for variants 7 and 8. It reads no reader columns, only
                                // parameters, so each company row still produces one line, but its
                                // content does not depend on that row. The transaction type comes
                                // from the same CuentaEmpresa call passed to Decode with the pairs
                                // A/1 and C/0. Only the month and day of the charge date are
                                // written.
                                if (iReporte == 7 || iReporte == 8)
                                {
                                    sbImprimir.Append(sCodigoCliente);
                                    sbImprimir.Append(Funcion.Decode(Util.CuentaEmpresa(1, iCuenta, 2, "A"), "A", "1", "C", "0"));//Tipo Trans
                                    sbImprimir.Append(Funcion.LPad(iBanco.ToString(), 3, '0')); //Banco Origen
                                    sbImprimir.Append("13");//Tipo Cta Origen
                                    sbImprimir.Append(Funcion.LPad(iBanco.ToString(), 3, '0')); //Banco Zribasaciones                                    
                                    sbImprimir.Append(Funcion.LPad("|", 14, '|')); //Referencia
                                    sbImprimir.Append("C");//Plaza Destino
                                    sbImprimir.Append(dFechaCargo.ToString("MMdd"));//Fecha Efectiva                                    
                                    sbImprimir.Append(Funcion.LPad(" ", 81, ' ')); //Filler
                                }

                                // Same statements as the variant 6, 12 and 14 header.
                                if (iReporte == 9)
                                {
/* 01 */                              sbImprimir.Append("01");//TipoReg
/* 02-09 */                           sbImprimir.Append(dFechaCargo.ToString("yyyyMMdd"));//Fecha
/* 10-25 */                           sbImprimir.Append(Funcion.RPad(rdLector.GetValue(0).ToString(), 16, ' ')); // ClienteEmpresa
/* 26-37 */                           sbImprimir.Append(Funcion.RPad(Funcion.Decode(Util.CuentaEmpresa(1, iCuenta, 2, "A"), "A", "000", "C", "110") + Util.CuentaEmpresa(1, iCuenta, 1, ""), 12, ' ')); //Cuenta Débito
/* 38-47 */                           sbImprimir.Append(Funcion.RPad(rdLector.GetValue(1).ToString(), 10, ' ')); //Nit                                
/*  48 */                            sbImprimir.Append(Funcion.LPad("|", 6, '|')); //Artificio
/*  56 */                            sbImprimir.Append("0" + Funcion.LPad("|", 17, '|')); //Numero Linea Crédito                            
/*  74 */                            sbImprimir.Append(Funcion.LPad(" ", 12, ' ')); //Referencia
/*  86 */                            sbImprimir.Append(Funcion.RPad(sReferencia, 10, ' ')); //Fecha Valor
/*  96 */                            sbImprimir.Append(Funcion.LPad(" ", 71, ' ')); //Filler
/*  167 */                           sbImprimir.Append("V ");  //Indicador Final Registro
/*  169-200 */                         sbImprimir.Append(Funcion.LPad(" ", 40, ' ')); //Filler
                                }

                                // Replacement runs before the length check, so the check looks at
                                // the builder that will actually be written.
                                if (bCterEspeciales)
                                    sbImprimir = prcHerramientas.ReemplazarCaracteresEspeciales(sbImprimir);
                                // Variants 2, 4, 5, 10, 11 and 13 leave the builder empty here, so
                                // they write no header line and make no GenerarNodoGuia call.
                                if (sbImprimir.Length > 0)
                                {
                                    // GenerarNodoGuia gets the current reader row just before the
                                    // line is written, the same order the detail pass uses.
                                    prcHerramientas.GenerarNodoGuia(rdLector);
                                    iContador = prcHerramientas.EscribirLinea(sbImprimir, true, true, iContador);
                                }
                            }
                        }
                    }
                }
/*Detalle*/     
                    using (IDbCommand cmdDetalle = Motor.CrearCommand())
                    {

                        // Detail query: one row per employee, bank, account type and account,
                        // summing income and deductions from SumIngresosEgresos_VICL for the
                        // payroll in parameter 0. Rows are limited to the company in parameter 6
                        // and to cost centers matching parameter 3 by LIKE. Exists keeps only rows
                        // whose scheme, origin and bank belong to the groups in parameters 1, 2
                        // and 4. HAVING keeps only rows where income minus deductions is above
                        // zero. A null in either sum makes that comparison fail, so both sums read
                        // below are non-null and the balance is positive.
                        cmdDetalle.CommandText =
                            "Select e.CodEmpleado, e.NumDocumento, e.CodTipoDocumento, e.Apellido1, e.Apellido2, e.Nombre1, e.Nombre2, lb.CodBanco, " +
                            " lb.TipoCuenta, lb.NumCuenta, Sum(s.SumaIngresos), Sum(s.SumaEgresos), ep.NitPersonaJuridica, ep.DigitoVerificacion, b.CodACH, ep.PersonaJuridica, ep.NitPersonaJuridica " +
                            " From Empleado_TPP e, Vinculacion_TPP v, VinculacionDet_TPP vd, LiquidacionBase_TCL lb, " +
                            " SumIngresosEgresos_VICL s, Banco_TH b, PersonaJuridica_TPP ep " +
                            " Where vd.NumVinculacion=lb.NumVinculacion And vd.VinculacionDet=lb.VinculacionDet " +
                            " And v.NumVinculacion=lb.NumVinculacion And e.CodEmpleado=v.CodEmpleado " +
                            " And s.CodNomina=lb.CodNomina And s.NumVinculacion=lb.NumVinculacion  " +
                            " And b.CodBanco=lb.CodBanco " +
                            " And lb.CodNomina=" + Motor.CrearParam(cmdDetalle, "Liquidacion") + " " +
                            " And vd.CodCentroCosto like "+ Motor.CrearParam(cmdDetalle, "CentroCosto")+" " +
                            " And ep.CodPersonaJuridica=" + Motor.CrearParam(cmdDetalle, "PersonaJuridica") + " And  " +
                            " Exists( " +
                            "  Select 'X' From EsquemaGrupoDet_TCL eg,GrupoProcedenciaDet_TCL gp,BancoGrupoDet_TCL bg " +
                            "  Where eg.CodEsquema=vd.CodEsquema And gp.CodProcedencia=s.CodProcedencia " +
                            "  And bg.CodBanco=lb.CodBanco  And eg.CodEsquemaGrupo=" + Motor.CrearParam(cmdDetalle, "Esquemas") + " " +
                            "  And gp.CodGrupoProcedencia=" + Motor.CrearParam(cmdDetalle, "Procedencias") + " " +
                            "  And bg.CodBancoGrupo=" + Motor.CrearParam(cmdDetalle, "BancoGrupo") + " " +
                            " ) " +
                            " Group by e.CodEmpleado, e.NumDocumento, e.CodTipoDocumento, e.Apellido1, e.Apellido2, e.Nombre1, e.Nombre2, lb.CodBanco, " +
                            " lb.TipoCuenta, lb.NumCuenta, ep.NitPersonaJuridica, ep.DigitoVerificacion, b.CodACH, ep.PersonaJuridica " +
                            " having   (SUM(s.SumaIngresos)-SUM(s.SumaEgresos)) > 0 ";
                            
                            // Each parameter name must match a name given to CrearParam in the
                            // text above. Binding order does not need to follow the order in the
                            // text.
                            Motor.ValorParam(cmdDetalle, "Liquidacion", ResultadoParametro(0));
                            Motor.ValorParam(cmdDetalle, "Esquemas", ResultadoParametro(1));
                            Motor.ValorParam(cmdDetalle, "Procedencias", ResultadoParametro(2));
                            Motor.ValorParam(cmdDetalle, "CentroCosto", ResultadoParametro(3));
                            Motor.ValorParam(cmdDetalle, "BancoGrupo", ResultadoParametro(4));
                            Motor.ValorParam(cmdDetalle,"PersonaJuridica",ResultadoParametro(6));
                            cmdDetalle.Connection = cnBD;

                        // Columns by position: 1 document number, 3 to 6 surnames and given names,
                        // 8 account type, 9 account number, 10 and 11 the two sums, 12 NIT, 13
                        // verification digit, 14 CodACH, 15 company name, 16 NIT again. Column 16
                        // therefore holds the same value as column 12.
                        using (IDataReader rdLector = cmdDetalle.ExecuteReader())
                        {
                            while (rdLector.Read())
                            {
                                // iCantidad counts every detail row read, whatever the variant. It
                                // becomes the record count written into the header.
                                iCantidad += 1;
                                // The status is updated on row 1 and then on rows 500, 1000, 1500
                                // and so on, which limits the number of database writes on large
                                // runs.
                                if (iCantidad == 1 || iCantidad % 500 == 0)
                                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + iCantidad);

                                iIngresos = decimal.Parse((Funcion.Nvl(rdLector, 7, "0")).ToString());
                                // Nvl supplies a single blank when the account type or number is
                                // null, so the Decode and padding calls below always receive a
                                // string.
                                sTipoCuenta = (Funcion.Nvl(rdLector, 8, " ")).ToString();
                                sNumCuenta = (Funcion.Nvl(rdLector, 9, " ")).ToString();

                                // Each part is trimmed, joined with one space, and the result
                                // trimmed again, so a missing second surname leaves no trailing
                                // space: "Surname" and "" give "Surname".
                                sApellidos = (rdLector.GetValue(3).ToString().Trim() + " " + rdLector.GetValue(4).ToString().Trim()).Trim();
                                sNombres = (rdLector.GetValue(5).ToString().Trim() + " " + rdLector.GetValue(6).ToString().Trim()).Trim();
                                // Both sums are non-null because of the HAVING clause. Their
                                // difference is the employee's net amount.
                                iBalance = decimal.Parse(rdLector.GetValue(10).ToString()) - decimal.Parse(rdLector.GetValue(11).ToString());
                                // Drops the fraction toward zero, for example 1500.75 becomes
                                // 1500. The value fields then append "00", so fields always carry
                                // zero cents.
                                iBalance = decimal.Truncate(iBalance);
                                // The total is built from truncated balances, so the sum of the
                                // printed amounts equals the total written into the header.
                                iTotal = iTotal + iBalance;

                                string sNumeroDocumento;

                                     // NIT followed by its verification digit, for example
                                     // "900123" and "4" give "9001234". Only variant 13 writes it.
                                     sNumeroDocumento = rdLector.GetValue(12).ToString() + rdLector.GetValue(13).ToString();


                                    // The builder is cleared for every row whatever the variant.
                                    // For variant values without a detail block, the line written
                                    // below is empty.
                                    sbImprimir.Clear();


                                    // Variant 1 detail. The amount is iBalance followed by "00",
                                    // zero-padded on the left, so 1500 becomes "150000" before
                                    // padding. Decode gets the account type with the pairs A/32,
                                    // 1/32, C/22, 2/22 and a final 32. The field after the name is
                                    // "00001" followed by column 14, CodACH, padded with zeros to
                                    // four characters.
                                    if (iReporte == 1)
                                    {

                                    /*1*/
                                        sbImprimir.Append("02");//TipoReg
                                    /*2-16*/
                                        sbImprimir.Append(Funcion.RPad(rdLector.GetValue(1).ToString(), 15, ' ')); //Num Doc
                                    /*17-34*/
                                        sbImprimir.Append(Funcion.LPad(iBalance.ToString() + "00", 18, '0')); //Valor NN.999.999.999.99
                                    /*35-56*/
                                        sbImprimir.Append(Funcion.RPad(sApellidos + " " + sNombres, 22, ' ')); //Nombre 
                                    /*57-66*/
                                        sbImprimir.Append("00001"+Funcion.LPad(Funcion.Nvl(rdLector, 14, "0").ToString(), 4, '0')); //Codigo Empleado
                                    /*67-68*/
                                        sbImprimir.Append(Funcion.Decode(sTipoCuenta, "A", "32", "1", "32", "C", "22", "2", "22", "32")); //Tipo Cuenta N-Recibo,  1-Ahoros, 2-Cuenta Corriente
                                    /*69-86*/
                                        sbImprimir.Append(Funcion.RPad(sNumCuenta, 17, ' ')); //Num Cuenta
                                    /*87-166*/
                                        sbImprimir.Append(Funcion.LPad(" ", 80, ' ')); //Nombre 
                                    /*167*/
                                        sbImprimir.Append("V ");  //Indicador Final Registro
                                    /*169-200*/
                                        sbImprimir.Append(Funcion.LPad(" ", 40, ' ')); //Filler
                                    }
                                    // Variant 2 has the same fields as variant 1 without the
                                    // leading "02" record type and without the trailing 40-blank
                                    // filler.
                                    if (iReporte == 2)
                                    {

                                        /*1*/
                                        sbImprimir.Append(Funcion.RPad(rdLector.GetValue(1).ToString(), 15, ' ')); //Num Doc
                                        /*2-15*/
                                        sbImprimir.Append(Funcion.LPad(iBalance.ToString() + "00", 18, '0')); //Valor NN.999.999.999.99
                                        /*16-33*/
                                        sbImprimir.Append(Funcion.RPad(sApellidos + " " + sNombres, 22, ' ')); //Nombre 
                                        /*34-41*/
                                        sbImprimir.Append("00001"+Funcion.LPad(Funcion.Nvl(rdLector, 14, "0").ToString(), 4, '0')); //Codigo Empleado
                                        /*42-51*/
                                        sbImprimir.Append(Funcion.Decode(sTipoCuenta, "A", "32", "1", "32", "C", "22", "2", "22", "32")); //Tipo Cuenta N-Recibo,  1-Ahoros, 2-Cuenta Corriente
                                        /*52-59*/
                                        sbImprimir.Append(Funcion.RPad(sNumCuenta, 17, ' ')); //Num Cuenta
                                        /*60-143*/
                                        sbImprimir.Append(Funcion.LPad(" ", 80, ' ')); //Nombre 
                                        /*143*/
                                        sbImprimir.Append("V ");  //Indicador Final Registro
                                    }
                                    // Variant 3 replaces the 80 blanks of variant 1 with the
                                    // company NIT (column 12), the company name (column 15),
                                    // sReferencia, thirty zeros and three blanks, then ends with
                                    // "V " and 40 blanks.
                                    if (iReporte == 3)
                                    {

                                        /*1*/
                                        sbImprimir.Append("02");
                                        /*02*/
                                        sbImprimir.Append(Funcion.RPad(rdLector.GetValue(1).ToString(), 15, ' ')); //Num Doc
                                        /*17-24*/
                                        sbImprimir.Append(Funcion.LPad(iBalance.ToString() + "00", 18, '0')); //Valor NN.999.999.999.99
                                        /*35-56*/
                                        sbImprimir.Append(Funcion.RPad(sApellidos + " " + sNombres, 22, ' ')); //Nombre 
                                        /*57-66*/
                                        sbImprimir.Append("00001"+Funcion.LPad(Funcion.Nvl(rdLector, 14, "0").ToString(), 4, '0')); //Codigo Empleado
                                        /*67-68*/
                                        sbImprimir.Append(Funcion.Decode(sTipoCuenta, "A", "32", "1", "32", "C", "22", "2", "22", "32")); //Tipo Cuenta N-Recibo,  1-Ahoros, 2-Cuenta Corriente
                                        /*69-86*/
                                        sbImprimir.Append(Funcion.RPad(sNumCuenta, 17, ' ')); //Num Cuenta
                                        /*87-101*/
                                        sbImprimir.Append(Funcion.RPad(rdLector.GetValue(12).ToString(), 15, ' ')); //Cedula
                                        /*102-123*/
                                        sbImprimir.Append(Funcion.RPad(rdLector.GetValue(15).ToString(), 22, ' ')); //Nombre
                                        /*124-133*/
                                        sbImprimir.Append(Funcion.RPad(sReferencia, 10, ' ')); //Fecha
                                        /*134-167*/
                                        sbImprimir.Append("0".PadLeft(30, '0') + "   ");
                                        /*167*/
                                        sbImprimir.Append("V ");  //Indicador Final Registro
                                        /*168-200*/
                                        sbImprimir.Append(" ".PadLeft(40, ' ')); //Filler
                                    }
                                    // Variant 4 has no record type. It pads the amount with blanks
                                    // instead of zeros, puts "NOMINA" in the 80-character field,
                                    // and ends with a bare "V".
                                    if (iReporte == 4)
                                    {
                                        /*2-17*/
                                        sbImprimir.Append(Funcion.RPad(rdLector.GetValue(1).ToString(), 15, ' ')); //Num Doc
                                        /*18-35*/
                                        sbImprimir.Append(Funcion.LPad(iBalance.ToString() + "00", 18, ' ')); //Valor NN.999.999.999.99
                                        /*36-58*/
                                        sbImprimir.Append(Funcion.RPad(sApellidos + " " + sNombres, 22, ' ')); //Nombre 
                                        /*59-68*/
                                        sbImprimir.Append("00001"+Funcion.LPad(Funcion.Nvl(rdLector, 14, "0").ToString(), 4, '0')); //Codigo Empleado
                                        /*69-70*/
                                        sbImprimir.Append(Funcion.Decode(sTipoCuenta, "A", "32", "1", "32", "C", "22", "2", "22", "32")); //Tipo Cuenta N-Recibo,  1-Ahoros, 2-Cuenta Corriente
                                        /*71-88*/
                                        sbImprimir.Append(Funcion.RPad(sNumCuenta, 17, ' ')); //Num Cuenta
                                        /*92-167*/
                                        sbImprimir.Append(Funcion.RPad("NOMINA", 80, ' ')); //Nombre 
                                        /*168*/
                                        sbImprimir.Append("V"); //Indicador Final Registro
                                    }
                                    // Variant 5 has the same fields as variant 4 except that the
                                    // amount is zero-padded and the 80-character field is blank.
                                    if (iReporte == 5)
                                    {

                                        /*2-17*/
                                        sbImprimir.Append(Funcion.RPad(rdLector.GetValue(1).ToString(), 15, ' ')); //Num Doc
                                        /*18-24*/
                                        sbImprimir.Append(Funcion.LPad(iBalance.ToString() + "00", 18, '0')); //Valor NN.999.999.999.99
                                        /*37-58*/
                                        sbImprimir.Append(Funcion.RPad(sApellidos + " " + sNombres, 22, ' ')); //Nombre 
                                        /*59-68*/
                                        sbImprimir.Append("00001"+Funcion.LPad(Funcion.Nvl(rdLector, 14, "0").ToString(), 4, '0')); //Codigo Empleado
                                        /*69-70*/
                                        sbImprimir.Append(Funcion.Decode(sTipoCuenta, "A", "32", "1", "32", "C", "22", "2", "22", "32")); //Tipo Cuenta N-Recibo,  1-Ahoros, 2-Cuenta Corriente
                                        /*71-88*/
                                        sbImprimir.Append(Funcion.RPad(sNumCuenta, 17, ' ')); //Num Cuenta
                                        /*89-168*/
                                        sbImprimir.Append(Funcion.LPad(" ", 80, ' ')); //Nombre 
                                        /*168*/
                                        sbImprimir.Append("V"); //Indicador Final Registro
                                    }

                                    // Variant 6 follows variant 1, but the 80-character field
                                    // holds sCodigoBanco left-padded with blanks.
                                    if (iReporte == 6)
                                    {
                                        /*1*/
                                        sbImprimir.Append("02");//TipoReg
                                                                       /*02*/
                                        sbImprimir.Append(Funcion.RPad(rdLector.GetValue(1).ToString(), 15, ' ')); //Num Doc
                                                                       /*17-24*/
                                        sbImprimir.Append(Funcion.LPad(iBalance.ToString() + "00", 18, '0')); //Valor NN.999.999.999.99
                                                                       /*35-56*/
                                        sbImprimir.Append(Funcion.RPad(sApellidos + " " + sNombres, 22, ' ')); //Nombre 
                                                                       /*57-66*/
                                        sbImprimir.Append("00001"+Funcion.LPad(Funcion.Nvl(rdLector, 14, "0").ToString(), 4, '0')); //Codigo Empleado
                                                                       /*67-68*/
                                        sbImprimir.Append(Funcion.Decode(sTipoCuenta, "A", "32", "1", "32", "C", "22", "2", "22", "32")); //Tipo Cuenta N-Recibo,  1-Ahoros, 2-Cuenta Corriente
                                                                       /*69-86*/
                                        sbImprimir.Append(Funcion.RPad(sNumCuenta, 17, ' ')); //Num Cuenta
                                                                       /*87-169*/
                                        sbImprimir.Append(Funcion.LPad(sCodigoBanco, 80, ' ')); //Codigo Banco
                                                                       /*167*/
                                        sbImprimir.Append("V ");  //Indicador Final Registro
                                                                  /*169-200*/
                                        sbImprimir.Append(Funcion.LPad(" ", 40, ' ')); //Filler
                                    }

                                    // Variant 7 detail pairs with the variant 7/8 header layout.
                                    // Decode maps the account type with the pairs A/1, 1/1, C/0,
                                    // 2/0 and a final 1. The account number is zero-padded to nine
                                    // characters, and the amount is zero-padded to fourteen, so
                                    // 1500 becomes "00000000150000".
                                    if (iReporte == 7)
                                    {
                                        sbImprimir.Append(sCodigoCliente);//Referencia
                                        //Tipo Trans
                                        sbImprimir.Append(Funcion.Decode(sTipoCuenta, "A", "1", "1", "1", "C", "0", "2", "0", "1"));//Cuenta
                                        sbImprimir.Append(Funcion.LPad(iBanco.ToString(), 3, '0')); //Banco Origen
                                        sbImprimir.Append("13");//Tipo Cta Origen
                                        sbImprimir.Append(Funcion.LPad(sNumCuenta, 9, '0'));//Cuenta Destino                                
                                        sbImprimir.Append(Funcion.LPad(" ", 8, ' ')); //Referencia
                                        sbImprimir.Append(Funcion.LPad(iBalance.ToString() + "00", 14, '0')); //Valor NN.999.999.999.99
                                        sbImprimir.Append(Funcion.LPad("0", 23, '0'));//Numero Zribasaciones                                
                                        sbImprimir.Append(Funcion.LPad(" ", 8, ' '));//Fecha
                                        sbImprimir.Append(Funcion.LPad("0", 28, '0'));//Filler
                                        sbImprimir.Append(Funcion.LPad(" ", 13, ' ')); //Filler
                                    }

                                    // Same as variant 7 until the amount. After it come 14 zeros,
                                    // 17 blanks, 28 zeros and 13 zeros instead of 23 zeros, 8
                                    // blanks, 28 zeros and 13 blanks.
                                    if (iReporte == 8)
                                    {
                                        sbImprimir.Append(sCodigoCliente);//Referencia
                                        //Tipo Trans
                                        sbImprimir.Append(Funcion.Decode(sTipoCuenta, "A", "1", "1", "1", "C", "0", "2", "0", "1"));//Cuenta
                                        sbImprimir.Append(Funcion.LPad(iBanco.ToString(), 3, '0')); //Banco Origen
                                        sbImprimir.Append("13");//Tipo Cta Origen
                                        sbImprimir.Append(Funcion.LPad(sNumCuenta, 9, '0'));//Cuenta Destino                                
                                        sbImprimir.Append(Funcion.LPad(" ", 8, ' ')); //Referencia
                                        sbImprimir.Append(Funcion.LPad(iBalance.ToString() + "00", 14, '0')); //Valor NN.999.999.999.99
                                        sbImprimir.Append(Funcion.LPad("0", 14, '0'));//Numero Zribasaciones                                
                                        sbImprimir.Append(Funcion.LPad(" ", 17, ' '));//Fecha
                                        sbImprimir.Append(Funcion.LPad("0", 28, '0'));//Filler
                                        sbImprimir.Append(Funcion.LPad("0", 13, '0')); //Filler
                                    }
                                    
                                    // Variant 9 keeps the variant 1 fields up to the account
                                    // number, then ends directly with "V " and 40 blanks, with no
                                    // 80-character field.
                                    if (iReporte == 9)
                                    {

                                        /*1*/
                                        sbImprimir.Append("02");
                                        /*2-17*/
                                        sbImprimir.Append(Funcion.RPad(rdLector.GetValue(1).ToString(), 15, ' ')); //Num Doc
                                        /*18-35*/
                                        sbImprimir.Append(Funcion.LPad(iBalance.ToString() + "00", 18, '0')); //Valor NN.999.999.999.99
                                        /*36-58*/
                                        sbImprimir.Append(Funcion.RPad(sApellidos + " " + sNombres, 22, ' ')); //Nombre 
                                        /*59-68*/
                                        sbImprimir.Append("00001"+Funcion.LPad(Funcion.Nvl(rdLector, 14, "0").ToString(), 4, '0')); //Codigo Empleado
                                        /*69-70*/
                                        sbImprimir.Append(Funcion.Decode(sTipoCuenta, "A", "32", "1", "32", "C", "22", "2", "22", "32")); //Tipo Cuenta N-Recibo,  1-Ahoros, 2-Cuenta Corriente
                                        /*71-88*/
                                        sbImprimir.Append(Funcion.RPad(sNumCuenta, 17, ' ')); //Num Cuenta
                                        // The end marker follows the account number directly, so
                                        // this line is shorter than the variant 1 line.
                                        sbImprimir.Append("V " );  //Indicador Final Registro
                                        sbImprimir.Append(Funcion.LPad(" ", 40, ' ')); //Filler
                                    }
                                    // Variant 10 uses the pairs A/33, 1/33, C/23, 2/23 with a
                                    // final 33 instead of the 32 and 22 codes. It then writes
                                    // column 16 (the NIT), two blanks, sReferencia, sCodigoBanco
                                    // and a bare "V".
                                    if (iReporte == 10)
                                    {
                                        /*2-17*/
                                        sbImprimir.Append(Funcion.RPad(rdLector.GetValue(1).ToString(), 15, ' ')); //Num Doc
                                                                       /*18-35*/
                                        sbImprimir.Append(Funcion.LPad(iBalance.ToString() + "00", 18, '0')); //Valor NN.999.999.999.99
                                                                       /*36-58*/
                                        sbImprimir.Append(Funcion.RPad(sApellidos + " " + sNombres, 22, ' ')); //Nombre 
                                                                       /*59-68*/
                                        sbImprimir.Append("00001"+Funcion.LPad(Funcion.Nvl(rdLector, 14, "0").ToString(), 4, '0')); //Codigo Empleado
                                                                       /*69-70*/
                                        sbImprimir.Append(Funcion.Decode(sTipoCuenta, "A", "33", "1", "33", "C", "23", "2", "23", "33")); //Tipo Cuenta N-Recibo,  1-Ahoros, 2-Cuenta Corriente
                                                                       /*71-88*/
                                        sbImprimir.Append(Funcion.RPad(sNumCuenta, 17, ' ')); //Num Cuenta
                                                                       /*89-104*/
                                        sbImprimir.Append(Funcion.RPad(rdLector.GetValue(16).ToString(), 15, ' ')); //Cliente Empresa
                                                                       /*105-106*/
                                        sbImprimir.Append(Funcion.LPad(" ", 2, ' '));
                                        //Filler
                                                                       /*107-116*/
                                        sbImprimir.Append(Funcion.RPad(sReferencia, 10, ' ')); //Referencia
                                        /*117-167*/
                                        sbImprimir.Append(Funcion.RPad(sCodigoBanco, 53, ' ')); //Codigo Banco
                                                                       /*168*/
                                        sbImprimir.Append("V");//Indicador Final
                                    }

                                    // Variant 11 has the same fields as variant 10 except that
                                    // Decode uses the 32 and 22 codes.
                                    if (iReporte == 11)
                                    {
                                        /*2-17*/
                                        sbImprimir.Append(Funcion.RPad(rdLector.GetValue(1).ToString(), 15, ' ')); //Num Doc
                                                                       /*18-35*/
                                        sbImprimir.Append(Funcion.LPad(iBalance.ToString() + "00", 18, '0')); //Valor NN.999.999.999.99
                                                                       /*36-58*/
                                        sbImprimir.Append(Funcion.RPad(sApellidos + " " + sNombres, 22, ' ')); //Nombre 
                                                                       /*59-68*/
                                        sbImprimir.Append("00001"+Funcion.LPad(Funcion.Nvl(rdLector, 14, "0").ToString(), 4, '0')); //Codigo Empleado
                                                                       /*69-70*/
                                        sbImprimir.Append(Funcion.Decode(sTipoCuenta, "A", "32", "1", "32", "C", "22", "2", "22", "32")); //Tipo Cuenta N-Recibo,  1-Ahoros, 2-Cuenta Corriente
                                                                       /*71-88*/
                                        sbImprimir.Append(Funcion.RPad(sNumCuenta, 17, ' ')); //Num Cuenta
                                                                       /*89-104*/
                                        sbImprimir.Append(Funcion.RPad(rdLector.GetValue(16).ToString(), 15, ' ')); //Num Doc
                                                                       /*105-106*/
                                        sbImprimir.Append(Funcion.LPad(" ", 2, ' '));
                                        //Filler
                                                                       /*107-116*/
                                        sbImprimir.Append(Funcion.RPad(sReferencia, 10, ' ')); //Referencia
                                        /*117-167*/
                                        sbImprimir.Append(Funcion.RPad(sCodigoBanco, 53, ' ')); //Codigo Banco
                                                                       /*168*/
                                        sbImprimir.Append("V");//Indicador Final
                                    }

                                    // Variant 12 has the variant 11 fields with a leading "02"
                                    // record type and 41 trailing blanks after the end marker.
                                    if (iReporte == 12)
                                    {
                                        /*1*/
                                        sbImprimir.Append("02");
                                                                       /*2-17*/
                                        sbImprimir.Append(Funcion.RPad(rdLector.GetValue(1).ToString(), 15, ' ')); //Num Doc
                                                                       /*18-35*/
                                        sbImprimir.Append(Funcion.LPad(iBalance.ToString() + "00", 18, '0')); //Valor NN.999.999.999.99
                                                                       /*36-58*/
                                        sbImprimir.Append(Funcion.RPad(sApellidos + " " + sNombres, 22, ' ')); //Nombre 
                                                                       /*59-68*/
                                        sbImprimir.Append("00001"+Funcion.LPad(Funcion.Nvl(rdLector, 14, "0").ToString(), 4, '0')); //Codigo Empleado
                                                                       /*69-70*/
                                        sbImprimir.Append(Funcion.Decode(sTipoCuenta, "A", "32", "1", "32", "C", "22", "2", "22", "32")); //Tipo Cuenta N-Recibo,  1-Ahoros, 2-Cuenta Corriente
                                                                       /*71-88*/
                                        sbImprimir.Append(Funcion.RPad(sNumCuenta, 17, ' ')); //Num Cuenta
                                                                       /*89-104*/
                                        sbImprimir.Append(Funcion.RPad(rdLector.GetValue(16).ToString(), 15, ' ')); //Num Doc
                                                                       /*105-106*/
                                        sbImprimir.Append(Funcion.LPad(" ", 2, ' '));
                                        //Filler
                                                                       /*107-116*/
                                        sbImprimir.Append(Funcion.RPad(sReferencia, 10, ' ')); //Referencia
                                        /*117-167*/
                                        sbImprimir.Append(Funcion.RPad(sCodigoBanco, 53, ' ')); //Codigo Banco
                                                                       /*168*/
                                        sbImprimir.Append("V");//Indicador Final
                                        /*169-201*/
                                        sbImprimir.Append(Funcion.LPad(" ", 41, ' '));
                                    }

                                    // Variant 13 has the variant 11 fields except that the NIT
                                    // slot holds sNumeroDocumento, the NIT plus its verification
                                    // digit.
                                    if (iReporte == 13)
                                    {
                                        /*2-17*/
                                        sbImprimir.Append(Funcion.RPad(rdLector.GetValue(1).ToString(), 15, ' ')); //Num Doc
                                        /*18-35*/
                                        sbImprimir.Append(Funcion.LPad(iBalance.ToString() + "00", 18, '0')); //Valor NN.999.999.999.99
                                        /*36-58*/
                                        sbImprimir.Append(Funcion.RPad(sApellidos + " " + sNombres, 22, ' ')); //Nombre 
                                        /*59-68*/
                                        sbImprimir.Append("00001"+Funcion.LPad(Funcion.Nvl(rdLector, 14, "0").ToString(), 4, '0')); //Codigo Empleado
                                        /*69-70*/
                                        sbImprimir.Append(Funcion.Decode(sTipoCuenta, "A", "32", "1", "32", "C", "22", "2", "22", "32")); //Tipo Cuenta N-Recibo,  1-Ahoros, 2-Cuenta Corriente
                                        /*71-88*/
                                        sbImprimir.Append(Funcion.RPad(sNumCuenta, 17, ' ')); //Num Cuenta
                                        /*89-104*/
                                        sbImprimir.Append(Funcion.RPad(sNumeroDocumento, 15, ' ')); //Num Doc
                                        /*105-106*/
                                        sbImprimir.Append(Funcion.LPad(" ", 2, ' '));//Filler
                                                                       /*107-116*/
                                        sbImprimir.Append(Funcion.RPad(sReferencia, 10, ' ')); //Referencia
                                        /*117-167*/
                                        sbImprimir.Append(Funcion.RPad(sCodigoBanco, 53, ' ')); //Codigo Banco
                                                                       /*168*/
                                        sbImprimir.Append("V");//Indicador Final
                                    }

                                    // Variant 14 has the variant 12 fields, but sReferencia gets
                                    // 31 characters and sCodigoBanco 32, followed by "V " and 40
                                    // blanks.
                                    if (iReporte == 14)
                                    {
                                        /*1*/
                                        sbImprimir.Append("02");
                                                                       /*2-17*/
                                        sbImprimir.Append(Funcion.RPad(rdLector.GetValue(1).ToString(), 15, ' ')); //Num Doc
                                                                       /*18-35*/
                                        sbImprimir.Append(Funcion.LPad(iBalance.ToString() + "00", 18, '0')); //Valor NN.999.999.999.99
                                                                       /*36-58*/
                                        sbImprimir.Append(Funcion.RPad(sApellidos + " " + sNombres, 22, ' ')); //Nombre 
                                                                       /*59-68*/
                                        sbImprimir.Append("00001"+Funcion.LPad(Funcion.Nvl(rdLector, 14, "0").ToString(), 4, '0')); //Codigo Empleado
                                                                       /*69-70*/
                                        sbImprimir.Append(Funcion.Decode(sTipoCuenta, "A", "32", "1", "32", "C", "22", "2", "22", "32")); //Tipo Cuenta N-Recibo,  1-Ahoros, 2-Cuenta Corriente
                                                                       /*71-88*/
                                        sbImprimir.Append(Funcion.RPad(sNumCuenta, 17, ' ')); //Num Cuenta
                                                                       /*89-104*/
                                        sbImprimir.Append(Funcion.RPad(rdLector.GetValue(16).ToString(), 15, ' ')); //Num Doc
                                                                       /*105-106*/
                                        sbImprimir.Append(Funcion.LPad(" ", 2, ' '));
                                        //Filler
                                                                       /*107-137*/
                                        sbImprimir.Append(Funcion.RPad(sReferencia, 31, ' ')); //Referencia
                                        /*138-170*/
                                        sbImprimir.Append(Funcion.RPad(sCodigoBanco, 32, ' ')); //Codigo Banco
                                                                       /*169*/
                                        sbImprimir.Append("V ");//Indicador Final
                                                                        /*169-200*/
                                        sbImprimir.Append(Funcion.LPad(" ", 40, ' ')); //Filler
                                    }

                                    // Variant 15 repeats the variant 11 fields. No header line is
                                    // written for it and no header value is overwritten after the
                                    // detail pass.
                                    if (iReporte == 15)
                                    {
                                        /*2-17*/
                                        sbImprimir.Append(Funcion.RPad(rdLector.GetValue(1).ToString(), 15, ' ')); //Num Doc
                                        /*18-35*/
                                        sbImprimir.Append(Funcion.LPad(iBalance.ToString() + "00", 18, '0')); //Valor NN.999.999.999.99
                                        /*36-58*/
                                        sbImprimir.Append(Funcion.RPad(sApellidos + " " + sNombres, 22, ' ')); //Nombre 
                                        /*59-68*/
                                        sbImprimir.Append("00001"+Funcion.LPad(Funcion.Nvl(rdLector, 14, "0").ToString(), 4, '0')); //Codigo Empleado
                                        /*69-70*/
                                        sbImprimir.Append(Funcion.Decode(sTipoCuenta, "A", "32", "1", "32", "C", "22", "2", "22", "32")); //Tipo Cuenta N-Recibo,  1-Ahoros, 2-Cuenta Corriente
                                        /*71-88*/
                                        sbImprimir.Append(Funcion.RPad(sNumCuenta, 17, ' ')); //Num Cuenta
                                        /*89-104*/
                                        sbImprimir.Append(Funcion.RPad(rdLector.GetValue(16).ToString(), 15, ' ')); //Num Doc
                                        /*105-106*/
                                        sbImprimir.Append(Funcion.LPad(" ", 2, ' '));
                                        //Filler
                                        /*107-116*/
                                        sbImprimir.Append(Funcion.RPad(sReferencia, 10, ' ')); //Referencia
                                        /*117-167*/
                                        sbImprimir.Append(Funcion.RPad(sCodigoBanco, 53, ' ')); //Codigo Banco
                                                                       /*168*/
                                        sbImprimir.Append("V");//Indicador Final
                                    }

                                    // The same replacement as in the header pass, applied before
                                    // the row is handed to GenerarNodoGuia and written.
                                    if (bCterEspeciales)
                                        sbImprimir = prcHerramientas.ReemplazarCaracteresEspeciales(sbImprimir);
                                    // Unlike the header pass, there is no length check here, so
                                    // every detail row read produces a write.
                                    prcHerramientas.GenerarNodoGuia(rdLector);
                                                       
                                    // The counter returned by the write is not kept, and 0 is
                                    // passed, unlike the header writes that carry iContador
                                    // forward.
                                    prcHerramientas.EscribirLinea(sbImprimir, true, false, 0);


                            }
                        }
                    }

/**/
                    if (iReporte == 1 || iReporte == 3 || iReporte == 9)
                    {
                        // The count is zero-padded to six characters and cut to the first six, so
                        // 42 becomes "000042", while 1234567 becomes "123456" because Substring
                        // keeps the leading digits.
                        prcHerramientas.SobreEscribir(1, iCantidad.ToString().PadLeft(6,'0').Substring(0,6)); //Sobreescribe Registros
                        // The total is padded to fifteen characters, cut to the first fifteen, and
                        // followed by "00". A total of 1234567 becomes "000000001234567" plus
                        // "00". A total with more than fifteen digits keeps only its first
                        // fifteen.
                        prcHerramientas.SobreEscribir(2, iTotal.ToString().PadLeft(15, '0').Substring(0, 15)+"00"); //Sobreescribe Registros
                    }
                    if (iReporte == 6 || iReporte == 12 || iReporte == 14)
                    {
                        // Same count and total overwrite as variants 1, 3 and 9, for the variants
                        // that share their header layout.
                        prcHerramientas.SobreEscribir(1, iCantidad.ToString().PadLeft(6, '0').Substring(0, 6)); //Sobreescribe Registros
                        prcHerramientas.SobreEscribir(2, iTotal.ToString().PadLeft(15, '0').Substring(0, 15) + "00"); //Sobreescribe Registros
                    }
                    // Variants 7 and 8 get only a total: twelve characters plus "00", written with
                    // the 1 argument. A total of 1234567 becomes "000001234567" followed by "00".
                    // No count is written for them.
                    if (iReporte == 7 || iReporte == 8)
                    
                        prcHerramientas.SobreEscribir(1, iTotal.ToString().PadLeft(12, '0').Substring(0, 12) + "00"); //Sobreescribe Registros
                    
                    // The order matters: the file must be finished before it can be inserted, and
                    // Terminado is set only after the insert succeeds. If the insert throws, the
                    // catch sets Error instead.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                    prcHerramientas.TerminarGeneracionArchivo();
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");
                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT");
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
              }
            }
            catch (Exception ex)
            {
                // The exception goes to EventoCatch, and its full text, including the stack trace,
                // is stored as the request's error message.
                UtilHG.EventoCatch(ex);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                // This runs on success and on failure. The close happens only when the connection
                // object exists and still reports Open.
                if (cnBD != null && cnBD.State == ConnectionState.Open)
                    cnBD.Close();
            }
        }
		
		
		/// <summary>
		/// Writes the message as one line through the same writer and with the same flags as a
		/// detail line. It relies on prcHerramientas having been set up by the constructor.
		/// </summary>
		public void ErrorControlado(string Mensaje)
		{
		    // EscribirLinea takes a StringBuilder, so the message is wrapped in a new one.
		    var sbMensaje = new StringBuilder(Mensaje);
            prcHerramientas.EscribirLinea(sbMensaje, true, false, 0);
		}


        /// <summary>
        /// Must be called before Ejecutar. It stores the request XML, the request code and both
        /// flags that Ejecutar and ResultadoParametro read, then marks the request as started.
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
		{
			sParamXML = ParamXML;
			CodPeticion = pCodPeticion;

			bCterEspeciales = CterEspeciales;
			bArchivoBase = ArchivoBase;

			// A new PeticionBD replaces the one made in the constructor, so status updates from
			// here on go through this instance.
			bdPeticion = new PeticionBD(Motor);
			bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");		
		}
		
		
		
		/// <summary>
		/// Returns parameter iIndex, counting from zero, of the Param list inside Params under the
		/// first PeticionReporte element. A parameter with TipoDato F is returned as a DateTime,
		/// and any other as its Valor text. The XML is loaded again on every call, so Ejecutar's
		/// thirteen different indexes, several read more than once, each cause a fresh parse.
		/// </summary>
		private object ResultadoParametro(int iIndex)
		{
			XmlDocument xmlParam = new XmlDocument();

			// LoadXml throws on text that is not well-formed XML. Inside Ejecutar that lands in
			// the catch block.
			xmlParam.LoadXml(sParamXML);
			// With no PeticionReporte element, the indexer yields null and the next line throws.
			XmlNode xmlRoot = xmlParam.GetElementsByTagName("PeticionReporte")[0];
			// An index past the last Param yields null from the node list, so the following
			// SelectSingleNode call throws instead of returning a value.
			XmlNode xmlNodeParam = xmlRoot.SelectSingleNode("Params").SelectNodes("Param")[iIndex];

			// Cod must parse as a decimal, or the call throws.
			decimal decCodigo = decimal.Parse(xmlNodeParam.SelectSingleNode("Cod").InnerText);

			string sTipoDatoP = xmlNodeParam.SelectSingleNode("TipoDato").InnerText.ToString();
			
			object objValorP;
			// F values must match the yyyy/MM/dd pattern exactly. With a null provider, ParseExact
			// uses the current culture's date separator for "/".
			if (sTipoDatoP == "F")
				objValorP = DateTime.ParseExact(xmlNodeParam.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
			else
				objValorP = xmlNodeParam.SelectSingleNode("Valor").InnerText.ToString();

			// Callers receive either a DateTime or a string and convert it with ToString and a
			// Parse call of their own.
			return objValorP;
		}
    }

}
