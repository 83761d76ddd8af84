/*
 * Builds a pipe-separated bank payment flat file from one payroll run and stores it against a
 * report request, updating the request's status message as it goes. Inicializar must run first: it
 * keeps the request's parameter XML, which ResultadoParametro re-parses on every call to fetch
 * parameters by position, and the flags used later. For layout types 1 to 3, Ejecutar writes a
 * column-name header and a totals line of asterisk placeholders. It then streams one detail line
 * per grouped row of a single query, looking up the employee code and any active guardian through
 * traerTutor for each. Running totals gathered in the loop are written back over the placeholders
 * before the file is closed and inserted.
 */
using System;
using System.Text;
using System.IO;
using System.Data;
using System.Xml;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Comun;


namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Implements IArchivosPLanos through Inicializar and the two Ejecutar overloads. Motor, from
    /// the BaseBD base, supplies connections, commands, parameters and configuration to every step.
    /// </summary>
    public class BancoAgrarioArchivo : BaseBD,IArchivosPLanos
    {

        /// <summary>
        /// Owns the file being built. Within Ejecutar it is started, receives each line, fills the
        /// totals placeholders, and is finally closed and stored.
        /// </summary>
        HerramientasReportes prcHerramientas;
        /// <summary>
        /// Main connection for the detail query, opened and disposed inside Ejecutar; the employee
        /// and guardian lookups use their own connections.
        /// </summary>
        private IDbConnection cnBD;
        /// <summary>
        /// Status writer for the request; Inicializar replaces the instance created in the
        /// constructor.
        /// </summary>
        private PeticionBD bdPeticion;
        private UtilHG Funcion;
        private UtilRptBD Util;

        /// <summary>
        /// Request key passed to every status change and to the stored file; stays 0 until
        /// Inicializar sets it.
        /// </summary>
        private long CodPeticion = 0;
        /// <summary>
        /// When true, the header, totals and detail lines all pass through
        /// ReemplazarCaracteresEspeciales before being written.
        /// </summary>
        private bool bCterEspeciales = false;
        /// <summary>
        /// Passed both when file generation starts and when the finished file is inserted.
        /// </summary>
        private bool bArchivoBase = false;

        /// <summary>
        /// Request parameters as XML. This stays empty until Inicializar, so ResultadoParametro,
        /// and therefore Ejecutar, fails if called before it.
        /// </summary>
        string sParamXML = "";

        /// <summary>
        /// Decimal-comma formatter for money fields: 1234.5m with format 0.00 gives 1234,50.
        /// </summary>
        private static readonly System.Globalization.NumberFormatInfo FormatoComa = new System.Globalization.NumberFormatInfo { NumberDecimalSeparator = "," };

        /// <summary>
        /// Builds the helpers on the shared Motor; request-specific state comes later from
        /// Inicializar.
        /// </summary>
        public BancoAgrarioArchivo(Motor MotorBD) : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);
        }

        /// <summary>
        /// Overload shaped for callers that pass a state object; the argument is ignored and the
        /// same generation runs.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }
        /// <summary>
        /// Any exception inside the outer try ends with the request in Error state carrying the
        /// exception text; nothing is rethrown.
        /// </summary>
        public void Ejecutar()
        {
            const string sProceso = "BancoAgrarioArchivo";
            const string sCodigo = "BancoAgrario";
            const string sSeparador = "|";
            string FiltroNumCuenta;



            long CodArchivo = 0;
            int TipoArbol = 0;
            // Configuration 101, default N, decides how NumCuenta is rendered for account types G
            // and 3 in the query below. It is read outside the try, so a failure here reaches the
            // caller instead of setting the Error state.
            FiltroNumCuenta = Motor.LeerConfiguracion(101, "N");
            try
            {
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");

                System.Text.StringBuilder sb;
                // Running totals for the placeholders. nSumaValor2 and nSumaValorSinConcepIncapac
                // hold only the last row's commission and IVA until they are scaled by the row
                // count after the loop.
                decimal nSumValor2 = 0;
                decimal nContTotReg = 0;
                decimal nSumaTotVrComision = 0;
                decimal nSumaTotVrIva = 0;
                decimal nSumaCuentaCompleta = 0;
                decimal nSumaValor2 = 0;
                decimal nSumaValorSinConcepIncapac = 0;

                cnBD = Motor.CrearConnection();
                try
                {
                    cnBD.Open();
                    IDbCommand dc;
                    IDataReader dr;

                    // Starts the file before any EscribirLinea. CodArchivo begins at 0, and each
                    // write returns the value passed to the next one.
                    prcHerramientas.inicializarGeneracionArchivo(sProceso, sCodigo, bArchivoBase);
                    // Parameter 9 selects the layout, and int.Parse throws on a non-numeric value,
                    // which ends in the Error state. Any value other than 1, 2 or 3 skips the
                    // header, the totals line and the final overwrite, leaving only detail lines.
                    TipoArbol = int.Parse(ResultadoParametro(9).ToString());

                    if (TipoArbol == 1 || TipoArbol == 2 || TipoArbol == 3)
                    {
                        //Inicio Encabezado
                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Encabezado");

                        // Column names, each followed by the separator, so the header ends in a
                        // trailing pipe. Detail lines instead end with the agreement code and no
                        // pipe.
                        sb = new StringBuilder();

                        sb.Append("OFIEXPIDE" + sSeparador);
                        sb.Append("FECHAGIRO" + sSeparador);
                        sb.Append("OFIDESTI" + sSeparador);
                        sb.Append("TIPO_DOC_SOLIC" + sSeparador);
                        sb.Append("NUM_DOC_SOLIC" + sSeparador);
                        sb.Append("DIG_VERIF_NIT_SOLIC" + sSeparador);
                        sb.Append("APELLIDOS_SOLIC" + sSeparador);
                        sb.Append("NOMBRE_SOLIC" + sSeparador);
                        sb.Append("DIRECCION_SOLIC" + sSeparador);
                        sb.Append("TEL_SOLIC" + sSeparador);
                        sb.Append("TIPO_DOC_BENEF" + sSeparador);
                        sb.Append("NUM_DOC_BENEF" + sSeparador);
                        sb.Append("DIG_VERIF_NIT_BENEF" + sSeparador);
                        sb.Append("APELLIDOS_BENEF" + sSeparador);
                        sb.Append("NOMBRE_BENEF" + sSeparador);
                        sb.Append("DIRECCION_BENEF" + sSeparador);
                        sb.Append("TEL_BENEF" + sSeparador);
                        sb.Append("TIPO_BENEFI" + sSeparador);
                        sb.Append("COD_FORMA_PAGO" + sSeparador);
                        sb.Append("NUM_CTA" + sSeparador);
                        sb.Append("VALOR_GIRO" + sSeparador);
                        sb.Append("VALOR_COMIS" + sSeparador);
                        sb.Append("VALOR_PORTE" + sSeparador);
                        sb.Append("VALOR_IVA" + sSeparador);
                        sb.Append("COD_CONVENIO" + sSeparador);

                        if (bCterEspeciales)
                            sb = prcHerramientas.ReemplazarCaracteresEspeciales(sb);

                        // Written with false as the third argument, like the detail lines; only
                        // the totals line passes true there.
                        CodArchivo = prcHerramientas.EscribirLinea(sb, true, false, CodArchivo);

                        //Formatear el Encabezado
                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Totales");



                        // Totals line for layouts 1 and 3: a fixed 9999, then seven asterisk runs
                        // of widths 18, 10, 15, 20, 15, 15 and 15 among empty fields. Each run is
                        // a slot that SobreEscribir 1 to 7 fills after the detail loop.
                        sb = new StringBuilder();

                        //Total Registros
                        if (TipoArbol == 1 || TipoArbol == 3)
                        {
                            sb.Append("9999" + sSeparador); //Fijo
                            sb.Append("*".PadLeft(18, '*') + sSeparador);
                            sb.Append("*".PadLeft(10, '*') + sSeparador);
                            sb.Append("|||||||" + sSeparador);
                            sb.Append("*".PadLeft(15, '*') + sSeparador);
                            sb.Append("||||||" + sSeparador);
                            sb.Append("*".PadLeft(20, '*') + sSeparador);
                            sb.Append("*".PadLeft(15, '*') + sSeparador);
                            sb.Append("*".PadLeft(15, '*') + sSeparador);
                            sb.Append(sSeparador);
                            sb.Append("*".PadLeft(15, '*') + sSeparador);
                            sb.Append(sSeparador);
                        }
                        // Layout 2 has four runs, of widths 18, 10, 15 and 15, filled by
                        // SobreEscribir 1 to 4. The bare pipes here are appended without the extra
                        // separator.
                        if (TipoArbol == 2)
                        {
                            sb.Append("9999" + sSeparador); //Fijo
                            sb.Append("*".PadLeft(18, '*') + sSeparador);
                            sb.Append("*".PadLeft(10, '*') + sSeparador);
                            sb.Append("|");
                            sb.Append("*".PadLeft(15, '*') + sSeparador);
                            sb.Append("|||||||||||||||");
                            sb.Append("*".PadLeft(15, '*') + sSeparador);
                            sb.Append("||||");
                        }

                        if (bCterEspeciales)
                            sb = prcHerramientas.ReemplazarCaracteresEspeciales(sb);

                        // Set to the same character the placeholder runs are made of, just before
                        // the totals line is written.
                        prcHerramientas.sKomodin = "*";


                        // The only write that passes true as the third argument.
                        CodArchivo = prcHerramientas.EscribirLinea(sb, true, true, CodArchivo);
                    }
                    
                    

                    using (dc = Motor.CrearCommand())
                    {
                        // Returns one row per account and employee/company grouping for the chosen
                        // payroll, bank, schema group and origin group; Fecha, Oficina, VrComision
                        // and VrIva are repeated in every row. Select positions 0 to 20 are what
                        // dr.GetValue reads below, so adding or reordering a column shifts them
                        // all. OficinaDestino takes four account characters, skipping the first
                        // when it is 4, 0 or 3: 412345678901 gives 1234, and a null account gives
                        // 0000. TipoCuenta maps A/1 to 3, C/2 to 2 and G/3 to 1.
                        dc.CommandText = " Select " +
                                    " To_Char(" + Motor.CrearParam(dc, "Fecha", DbType.Date, 0) + ",'yyyy/mm/dd') as Fecha, " +
                                    "lpad(Nvl(substr(LBa.NumCuenta,decode(substr(LBa.NumCuenta,1,1),'4',2,'0',2,'3',2,1),4),0),4,0) as OficinaDestino, " +  //2
                                    "trim(Em.NitEmpresa) as Nit, " + //3
                                    "Em.DigitoVerificacion as DigitoVerificacion, " +  //4
                                    "substr(trim(Em.Empresa),0,25) as Empresa1, " + //5
                                    "substr(trim(Em.Empresa),0,19) as Empresa2, " +  //6
                                    "substr(trim(Em.Direccion),0,30) as DireccionEmpresa, " + //7
                                    "substr(trim(Em.Telefono),1,10) as TelefonoEmpresa, " + //8
                                    "lpad(trim(Emp.NumDocumento),11,'0') as NumDocumento, " +
                                    "substr(trim(Emp.Apellido1)||' '||trim(Emp.Apellido2),1,25) as Apellido1, " + //9
                                    "substr(trim(Emp.Nombre1)||' '||trim(Emp.Nombre2),1,19) as Nombre1, " + //10
                                    "substr(decode(trim(Emp.Direccion),'ND',trim(Em.Direccion),null,trim(Em.Direccion),trim(Emp.Direccion)),1,30) as Direccion, " + //11
                                    "substr(decode(trim(Emp.Telefono),'ND','0',null,'0',trim(Emp.Telefono)),1,10) as Telefono, " + //12
                                    "decode(LBa.TipoCuenta, 'A', '3', 'C', '2', 'G', '1', '1', '3', '2', '2', '3', '1') as TipoCuenta,";
                        // S blanks NumCuenta to 12 spaces for account types G and 3, and C fills
                        // it with 12 zeros instead. Any other setting left-pads every account to
                        // 12 digits with zeros.
                        if (FiltroNumCuenta == "S")
                        {
                            dc.CommandText += "decode(LBa.TipoCuenta,'G',lpad(' ',12,' '),3,lpad(' ',12,' '),lpad(LBa.NumCuenta,12,'0')) as NumCuenta,";
                        }
                        else if (FiltroNumCuenta == "C")
                        {
                            dc.CommandText += "decode(LBa.TipoCuenta,'G',lpad('0',12,'0'),3,lpad('0',12,'0'),lpad(LBa.NumCuenta,12,'0')) as NumCuenta,";
                        }
                        else
                        {
                            dc.CommandText += "lpad(LBa.NumCuenta,12,'0') as NumCuenta,";
                        }

                        // Valor2 is column 15, the net of incomes minus deductions truncated to
                        // two decimals. NumCuentaOriginal (19) keeps the raw account for the
                        // numeric check on field 20, and CodTipoDocumento (20) feeds the document
                        // type alias.
                        dc.CommandText += " trunc(Sum(SIE.SumaIngresos-SIE.SumaEgresos),2) as Valor2, " +//14
                                    " to_Char(" + Motor.CrearParam(dc, "Oficina") + ") as oficina, " +//15
                                    " to_Char(" + Motor.CrearParam(dc, "VrComision") + ") as VrComision, " + //16
                                    " to_Char(" + Motor.CrearParam(dc, "VrIva") + ") as VrIva, " + //17
                                    "LBa.NumCuenta as NumCuentaOriginal, " + //18
                                    "emp.CodTipoDocumento " + //19
                                "From " +
                                " 	Empresa_TPP Em, Empleado_TPP Emp, LiquidacionBase_TCL LBa, " +
                                "	SumaIngresosEgresos_VICL SIE, EsquemaGrupoDet_TCL EGD, GrupoProcedenciaDet_TCL GPD " +
                                "Where " +
                                "	LBa.CodNomina = SIE.CodNomina " +
                                "	And LBa.NumVinculacion = SIE.NumVinculacion " +
                                "   And Emp.CodEmpleado = SIE.CodEmpleado " +

                                "   And EGD.CodEsquema = SIE.CodEsquema " +
                                "   And GPD.CodProcedencia = SIE.CodProcedencia " +
                                "	And EGD.CodEsquemaGrupo =" + Motor.CrearParam(dc, "Esquemas") +
                                "	And GPD.CodGrupoProcedencia =" + Motor.CrearParam(dc, "Procedencias") +
                                "	And SIE.CodNomina =" + Motor.CrearParam(dc, "Liquidacion") +
                                "   And LBa.CodBanco =" + Motor.CrearParam(dc, "Banco") +

                                " Group By " +
                                "	LBa.NumCuenta, trim(Em.NitEmpresa), Em.DigitoVerificacion, trim(Em.Empresa), trim(Em.Direccion), " +
                                "	trim(Em.Telefono), trim(Emp.NumDocumento), trim(Emp.Apellido1), trim(Emp.Apellido2), trim(Emp.Nombre1), trim(Emp.Nombre2), " +
                                "	trim(Emp.Direccion), trim(Em.Direccion), trim(Emp.Telefono), LBa.TipoCuenta, emp.CodTipoDocumento";

                        // Parameter positions: 0 payroll, 1 bank, 2 schema group, 3 origin group,
                        // 4 date, 5 issuing office, 7 commission, 8 IVA; 6 and 9 are read
                        // elsewhere. Each call re-parses the XML.
                        Motor.ValorParam(dc, "Liquidacion", ResultadoParametro(0));
                        Motor.ValorParam(dc, "Banco", ResultadoParametro(1));
                        Motor.ValorParam(dc, "Esquemas", ResultadoParametro(2));
                        Motor.ValorParam(dc, "Procedencias", ResultadoParametro(3));
                        Motor.ValorParam(dc, "Fecha", ResultadoParametro(4));
                        Motor.ValorParam(dc, "Oficina", ResultadoParametro(5));
                        Motor.ValorParam(dc, "VrComision", ResultadoParametro(7));
                        Motor.ValorParam(dc, "VrIva", ResultadoParametro(8));
                          
                        dc.Connection = cnBD;
                        using (dr = dc.ExecuteReader())
                        {
                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle (Final)");

                            while (dr.Read())
                            {
                                sb = new StringBuilder();

                                // Incremented before use, so the status shows rows from 1, and the
                                // final value is the detail count written to placeholder 1.
                                nContTotReg += 1;
                                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + nContTotReg.ToString());

                                // Month start of the payroll: the first six characters of
                                // parameter 0 are read as year and month, with the day fixed to
                                // 01. If parsing fails, TryParseExact leaves DateTime.MinValue; a
                                // code shorter than six characters throws.
                                DateTime.TryParseExact(ResultadoParametro(0).ToString().Substring(0, 6) + "01", "yyyyMMdd",
                                   System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None,
                                   out DateTime fechacontrato);

                                string codEmpleado;
                                // Opens a separate connection per row to find the employee by the
                                // same 11-digit zero-padded document the query returns. With no
                                // match, Convert.ToString of the null result gives an empty code,
                                // so traerTutor finds nothing and the row uses employee data.
                                using (IDbConnection cnEmpleado = Motor.CrearConnection())
                                using (IDbCommand dcEmpleado = Motor.CrearCommand(cnEmpleado))
                                {
                                    cnEmpleado.Open();
                                    dcEmpleado.CommandText = "select CODEMPLEADO from EMPLEADO_TPP where lpad(trim(NUMDOCUMENTO),11,'0') = " + Motor.CrearParam(dcEmpleado, "NumDocumento");
                                    Motor.ValorParam(dcEmpleado, "NumDocumento", dr["NUMDOCUMENTO"].ToString());
                                    codEmpleado = Convert.ToString(dcEmpleado.ExecuteScalar());
                                }
                                // Guardian data active at that month start; each empty part falls
                                // back to the matching employee column below.
                                var infobanca = traerTutor(codEmpleado, fechacontrato);

                                string banco_tutor = infobanca.Item2;
                                string cuenta_tutor = infobanca.Item1;
                                string tipocuenta_tutor = infobanca.Item3;
                                // Item4 is the CEDULATUTOR value, used below as the field 12
                                // document and in its running total.
                                string tipodoc_tutor = infobanca.Item4;
                                string nombre_tutor = infobanca.Item6;
                                string ape_tutor = infobanca.Item7;

                                tipocuenta_tutor = (string)Funcion.Decode(tipocuenta_tutor, "A", "02", "1", "02", "C", "01", "2", "01", "02");


                                // Field 1 is the issuing office request parameter (column 16), not
                                // a table value.
                                sb.Append(dr.GetValue(16)?.ToString() + sSeparador);//1 oficina que expide
                                sb.Append(dr.GetValue(0)?.ToString() + sSeparador);//2 Fecha

                                // A non-numeric destination office is not rejected: the text ERROR
                                // - Numero Invalido goes into the field, and the row is still
                                // written and counted.
                                if (Validar.EsNumero(dr.GetValue(1).ToString()))
                                {
                                    sb.Append(dr.GetValue(1)?.ToString() + sSeparador);//3 Numero oficina //BANAGRA_OFICINA nro cuenta BANAGRA_ASOCIACION
                                }
                                else
                                {
                                    sb.Append("ERROR - Numero Invalido: " + dr.GetValue(1)?.ToString() + sSeparador);//3 Numero oficina //BANAGRA_OFICINA nro cuenta BANAGRA_ASOCIACION
                                }

                                sb.Append("02" + sSeparador);//4 tipo documento solicitante
                                sb.Append(dr.GetValue(2)?.ToString() + sSeparador);//5 nit compañia
                                sb.Append(dr.GetValue(3)?.ToString() + sSeparador);//6 digito de verificacion informacion compañia
                                sb.Append(dr.GetValue(4)?.ToString() + sSeparador);//7 Nombre compañia
                                sb.Append(dr.GetValue(5)?.ToString() + sSeparador);//8 informacion compañia
                                sb.Append(dr.GetValue(6)?.ToString() + sSeparador);//9 informacion de la compañia Direccion
                                sb.Append(dr.GetValue(7)?.ToString() + sSeparador);//10 informacion compañia telefono
                                // Employee document type translated through the BANAGRA_TIPODOC
                                // alias with default 0, then left-padded to two digits.
                                sb.Append(Funcion.LPad(Util.AliasNumero("BANAGRA_TIPODOC", dr.GetValue(20).ToString(), "0"), 2, '0') + sSeparador);//11 tipo de documento informacion empleado
                                // Field 12 is the guardian's ID when one was found, otherwise the
                                // employee's padded document. The same choice feeds nSumaTotVrIva
                                // below.
                                if (Validar.EsNumero(string.IsNullOrEmpty(tipodoc_tutor) ? dr.GetValue(8).ToString() : tipodoc_tutor))
                                {
                                    sb.Append((string.IsNullOrEmpty(tipodoc_tutor) ? dr.GetValue(8).ToString() : tipodoc_tutor) + sSeparador);//12 numero documento empleado informacion empleado
                                }
                                else
                                {
                                    sb.Append("ERROR - Numero Invalido: " + (string.IsNullOrEmpty(tipodoc_tutor) ? dr.GetValue(8).ToString() : tipodoc_tutor) + sSeparador);//12 numero documento empleado informacion empleado
                                }

                                sb.Append("0" + sSeparador);//13 informacion empleado informacion empleado
                                // Guardian surname and name replace the employee's only when
                                // non-empty. A guardian row with empty name parts still yields a
                                // single space, which counts as non-empty.
                                sb.Append((string.IsNullOrEmpty(ape_tutor) ? dr.GetValue(9) : ape_tutor) + sSeparador);//14 Apellido 1 informacion empleado
                                sb.Append((string.IsNullOrEmpty(nombre_tutor) ? dr.GetValue(10) : nombre_tutor) + sSeparador);//15 Nombre informacion empleado
                                // Layout 3 leaves beneficiary address and phone empty. Other
                                // layouts use columns 11 and 12, which fall back to the company
                                // address and to phone 0 when the employee's value is ND or null.
                                if (TipoArbol == 3)
                                {
                                    sb.Append(sSeparador);//16 informacion empleado informacion empleado
                                    sb.Append(sSeparador);//17 informacion empleado informacion empleado
                                }
                                else
                                {
                                    sb.Append(dr.GetValue(11)?.ToString() + sSeparador);//16 informacion empleado informacion empleado
                                    sb.Append(dr.GetValue(12)?.ToString() + sSeparador);//17 informacion empleado informacion empleado
                                }
                                sb.Append("1" + sSeparador);//18 informacion empleado informacion empleado

                                //19 forma de pago empleado
                                sb.Append(dr.GetValue(13)?.ToString() + sSeparador);
                                // The numeric test checks the raw account (column 19), but the
                                // value written is the guardian's account or column 14. Under
                                // configuration S, column 14 may be blank.
                                if (Validar.EsNumero(dr.GetValue(19).ToString()))
                                {
                                    sb.Append((string.IsNullOrEmpty(cuenta_tutor) ? dr.GetValue(14) : cuenta_tutor) + sSeparador);//20 numero cuenta informacion empleado
                                }
                                else
                                {
                                    sb.Append("ERROR - Numero Invalido: " + dr.GetValue(19)?.ToString() + sSeparador);//20 numero cuenta informacion empleado
                                }

                                // Net value with a decimal comma: 1500.25 becomes 1500,25.
                                sb.Append(Convert.ToDecimal(dr.GetValue(15)).ToString("0.00", FormatoComa) + sSeparador);//informative empleado valor giro
                                if (Validar.EsNumero(dr.GetValue(17).ToString()))
                                {
                                    // Commission and IVA are appended with a literal ,00, so a
                                    // parameter of 2500 prints 2500,00.
                                    sb.Append(dr.GetValue(17)?.ToString() + ",00" + sSeparador);//informative empleado VALOR COMISION
                                }
                                else
                                {
                                    sb.Append("ERROR - Numero Invalido: " + dr.GetValue(17)?.ToString() + sSeparador);//informative empleado VALOR COMISION
                                }
                                sb.Append("0,00" + sSeparador);//informative empleado VALOR PORTE
                                if (Validar.EsNumero(dr.GetValue(18).ToString()))
                                {
                                    sb.Append(dr.GetValue(18)?.ToString() + ",00" + sSeparador);//informative empleado VALOR IVA
                                }
                                else
                                {
                                    sb.Append("ERROR - Numero Invalido: " + dr.GetValue(18)?.ToString() + sSeparador);//informative empleado VALOR IVA
                                }
                                // Agreement code (parameter 6) closes the line without a trailing
                                // separator.
                                sb.Append(ResultadoParametro(6).ToString());//codigo convenio
                                // nSumValor2 adds each row's net value. nSumaTotVrComision adds
                                // the numeric destination office (column 1), and nSumaTotVrIva
                                // adds the numeric document written in field 12.
                                nSumValor2 += decimal.Parse(dr.GetValue(15).ToString());
                                if (Validar.EsNumero(dr.GetValue(1).ToString()))
                                {
                                    nSumaTotVrComision += decimal.Parse(dr.GetValue(1).ToString());
                                }
                                if (Validar.EsNumero(string.IsNullOrEmpty(tipodoc_tutor) ? dr.GetValue(8).ToString() : tipodoc_tutor))
                                {
                                    nSumaTotVrIva += decimal.Parse(string.IsNullOrEmpty(tipodoc_tutor) ? dr.GetValue(8).ToString() : tipodoc_tutor);
                                }

                                if (Validar.EsNumero(string.IsNullOrEmpty(cuenta_tutor) ? dr.GetValue(14).ToString() : cuenta_tutor))
                                {
                                    // Adds the guardian account or column 14 when numeric, so
                                    // blank or padded-space accounts are skipped.
                                    nSumaCuentaCompleta += decimal.Parse(string.IsNullOrEmpty(cuenta_tutor) ? dr.GetValue(14).ToString() : cuenta_tutor);
                                }
                                if (Validar.EsNumero(dr.GetValue(17).ToString()))
                                {
                                    // Assignment, not addition: these keep the last numeric
                                    // commission and IVA, which come from the same request
                                    // parameter on every row.
                                    nSumaValor2 = decimal.Parse(dr.GetValue(17).ToString());
                                }
                                if (Validar.EsNumero(dr.GetValue(18).ToString()))
                                {
                                    nSumaValorSinConcepIncapac = decimal.Parse(dr.GetValue(18).ToString());
                                }
                                if (bCterEspeciales)
                                    sb = prcHerramientas.ReemplazarCaracteresEspeciales(sb);



                                // Receives the current reader row before its line is written.
                                prcHerramientas.GenerarNodoGuia(dr);
                                CodArchivo = prcHerramientas.EscribirLinea(sb, true, false, CodArchivo);
                            }

                            // Turns the per-row commission and IVA into totals: 2500 with 40 rows
                            // gives 100000. With no rows both stay 0.
                            nSumaValor2 *= nContTotReg;
                            nSumaValorSinConcepIncapac *= nContTotReg;
                        }
                    }
                    

                    // Runs only after all detail lines exist and fills the slots in the order they
                    // appear on the totals line.
                    if (TipoArbol == 1 || TipoArbol == 3)
                    {
                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "SobreEcribirLineas");
                        prcHerramientas.SobreEscribir(1, nContTotReg.ToString().PadLeft(18, '0'));
                        prcHerramientas.SobreEscribir(2, nSumaTotVrComision.ToString().PadLeft(10, '0'));
                        prcHerramientas.SobreEscribir(3, nSumaTotVrIva.ToString().PadLeft(15, '0'));
                        prcHerramientas.SobreEscribir(4, nSumaCuentaCompleta.ToString().PadLeft(20, '0'));
                        // Each value is padded to its placeholder width: 18, 10, 15 and 20 here,
                        // and 15 for the last three: the net total with its own two decimals
                        // after a comma, the other two as 12 digits plus ",00". For example, 42
                        // rows gives "000000000000000042". PadLeft never truncates, so a longer
                        // value is wider than its run of asterisks.
                        prcHerramientas.SobreEscribir(5, nSumValor2.ToString("0.00", FormatoComa).PadLeft(15, '0'));
                        prcHerramientas.SobreEscribir(6, nSumaValor2.ToString().PadLeft(12, '0') + ",00");
                        prcHerramientas.SobreEscribir(7, nSumaValorSinConcepIncapac.ToString().PadLeft(12, '0') + ",00");
                    }
                    // Layout 2 fills its four slots; the fourth is the net total, formatted like
                    // the detail values.
                    if (TipoArbol == 2)
                    {
                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "SobreEcribirLineas");
                        prcHerramientas.SobreEscribir(1, nContTotReg.ToString().PadLeft(18, '0'));
                        prcHerramientas.SobreEscribir(2, nSumaTotVrComision.ToString().PadLeft(10, '0'));
                        prcHerramientas.SobreEscribir(3, nSumaTotVrIva.ToString().PadLeft(15, '0'));
                        prcHerramientas.SobreEscribir(4, nSumValor2.ToString("0.00", FormatoComa).PadLeft(15, '0'));
                    }

                    


                    // The file is closed before it is inserted, and only then is the request
                    // marked finished. A failure in either step leaves the Error state instead.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Terminar Generacion de Archivo");
                    prcHerramientas.TerminarGeneracionArchivo();

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Insertar Archivo");
                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT", null);

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
                finally
                {
                    // Disposes the main connection on success or failure, so the outer finally
                    // normally finds it already closed.
                    cnBD.Dispose();
                }
            }
            catch (Exception ex)
            {
                // Logs the exception and records its full text as the request's error message.
                UtilHG.EventoCatch(ex);

                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                if (cnBD != null && cnBD.State == ConnectionState.Open)
                    cnBD.Close();
            }

        }

       

        /// <summary>
        /// Must run before Ejecutar: stores the request's parameters and flags and reports
        /// Iniciando..., which Ejecutar reports again when it starts.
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
        /// Returns parameter number iIndex, its zero-based position among the Param elements under
        /// PeticionReporte/Params rather than its Cod. Type F gives a DateTime parsed from
        /// yyyy/MM/dd; anything else gives the raw text. An index past the last Param yields a null
        /// node, and the next SelectSingleNode throws.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            decimal nCodigo;
            object RetValor;
            string sTipoDato;

            XmlDocument x = new XmlDocument();
            x.LoadXml(sParamXML);

            XmlNode nodoParametros = x.GetElementsByTagName("PeticionReporte")[0];
            XmlNode nodoParametroItem = nodoParametros.SelectSingleNode("Params").SelectNodes("Param")[iIndex];
            nCodigo = decimal.Parse(nodoParametroItem.SelectSingleNode("Cod").InnerText);
            sTipoDato = nodoParametroItem.SelectSingleNode("TipoDato").InnerText.ToString();

            if (sTipoDato == "F")
                RetValor = DateTime.ParseExact(nodoParametroItem.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                RetValor = nodoParametroItem.SelectSingleNode("Valor").InnerText.ToString();

            return RetValor;
        }

        /// <summary>
        /// Returns the guardian row active on fecha: either open-ended (FECHAFIN null) and started
        /// on or before it, or with fecha inside FECHAINICIO..FECHAFIN inclusive. If several rows
        /// match, the last one read wins. With no row all seven strings are empty and the caller
        /// falls back to employee data; errors reach the caller.
        /// </summary>
        private Tuple<string, string, string, string, string, string, string> traerTutor(string codEmpleado, DateTime fecha)
        {

            // Own connection and command, disposed at the end even when the query fails.
            using (IDbConnection cnBD = Motor.CrearConnection())
            using (IDbCommand dc = Motor.CrearCommand(cnBD))
            {

                string NumCuenta = "";
                string CodBanco = "";
                string CodCuentaTipo = "";
                string CedulaTutor = "";
                string codtipodocumento = "";
                string nombre_tutor = "";
                string ape_tutor = "";

                try
                {
                    cnBD.Open();
                    // Same query for both engines; only the date literal syntax differs, Oracle
                    // TO_DATE versus CONVERT style 103, both reading day/month/year text.
                    if (Motor.Certificado.TipoBD == EnumTipoBD.Oracle)
                    {
                        dc.CommandText = "SELECT NUMCUENTA,CODBANCO,CODCUENTATIPO,CEDULATUTOR,CODTIPODOCUMENTO, NOMBRE1, NOMBRE2, APELLIDO1, APELLIDO2 FROM INFORMACIONBANCARIATUTOR_TPP " +
                                         "WHERE CODEMPLEADO=" + Motor.CrearParam(dc, "CodEmpleado") + $" AND ( ( FECHAFIN is null AND TO_DATE('{fecha.ToString("dd/MM/yyyy")}','DD/MM/YYYY') >= FECHAINICIO) " +
                                         $"or (TO_DATE('{fecha.ToString("dd/MM/yyyy")}','DD/MM/YYYY') between FECHAINICIO AND FECHAFIN ) ) ";
                    }
                    else
                    {
                        dc.CommandText = "SELECT NUMCUENTA,CODBANCO,CODCUENTATIPO,CEDULATUTOR,CODTIPODOCUMENTO, NOMBRE1, NOMBRE2, APELLIDO1, APELLIDO2 FROM INFORMACIONBANCARIATUTOR_TPP " +
                                         "WHERE CODEMPLEADO=" + Motor.CrearParam(dc, "CodEmpleado") + $" AND ( ( FECHAFIN is null AND CONVERT(DATE, '{fecha.ToString("dd/MM/yyyy")}', 103) >= FECHAINICIO ) " +
                                         $"or (CONVERT(DATE, '{fecha.ToString("dd/MM/yyyy")}', 103) BETWEEN FECHAINICIO AND FECHAFIN)  ) ";
                    }
                    // Only the employee code is a bound parameter; the date is written into the
                    // SQL text.
                    Motor.ValorParam(dc, "CodEmpleado", codEmpleado);
                    
                    var r = Motor.EjecutarReader(dc);

                    // Each row overwrites the previous row's values. Names and surnames are each
                    // joined with a single space.
                    while (r.Read())
                    {
                        NumCuenta = r["NUMCUENTA"].ToString();
                        CodBanco = r["CODBANCO"].ToString();
                        CodCuentaTipo = r["CODCUENTATIPO"].ToString();
                        CedulaTutor = r["CEDULATUTOR"].ToString();
                        codtipodocumento = r["CODTIPODOCUMENTO"].ToString();
                        nombre_tutor = r["NOMBRE1"].ToString() + " " + r["NOMBRE2"].ToString();
                        ape_tutor = r["APELLIDO1"].ToString() + " " + r["APELLIDO2"].ToString();
                    }

                    cnBD.Close();
                }
                catch (Exception)
                {
                    // Rethrows unchanged, so the handler in Ejecutar sets the Error state.
                    throw;
                }

                // Order matters to the caller: account, bank, account type, guardian ID, document
                // type, names and surnames arrive as Item1 to Item7.
                return Tuple.Create(NumCuenta, CodBanco, CodCuentaTipo, CedulaTutor, codtipodocumento, nombre_tutor, ape_tutor);
            }

        }


    }
}
