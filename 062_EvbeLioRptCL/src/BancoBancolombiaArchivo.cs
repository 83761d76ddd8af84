/*
 * Builds a fixed-width payroll payment text file for one company bank account in one of five
 * layouts, chosen by parameter 7 of the request XML. Inicializar must run first: it stores the
 * request XML, request code and flags, and marks the request as in process. Ejecutar then runs a
 * header query on the company's account and writes one header line per row, then runs a
 * per-employee net-pay query and writes one detail line per row while counting rows and summing
 * amounts. The count and the layout's sum then go to prcHerramientas.SobreEscribir, the file is
 * finished and inserted, and the request is marked finished; any exception marks it as failed
 * instead. ResultadoParametro reads every query value by position from the stored XML.
 */
#region


using System;
using System.Text;
using System.Data;
using System.Xml;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.HG.Modelo;
using EvbeLio.CL.Modelo;



#endregion

namespace EvbeLio.Rpt.CL
{
    public class BancoBancolombiaArchivo : BaseBD, IArchivosPLanos
    {

        
        #region Constructor

        /// <summary>
        /// Shared by the whole run: started with the process and form names, given every line and
        /// both totals, and finally asked to insert the flat file.
        /// </summary>
        private HerramientasReportes prcHerramientas;
        /// <summary>
        /// A field rather than a local so the finally block in Ejecutar can still close it after
        /// the using block assigns it.
        /// </summary>
        private IDbConnection cnBD;
        /// <summary>
        /// Created here and again in Inicializar; moves the request through Proceso, Terminado or
        /// Error using CodPeticion.
        /// </summary>
        private PeticionBD bdPeticion;
        /// <summary>
        /// Request XML set by Inicializar; ResultadoParametro reparses it on every call, so each
        /// query value costs a full XML load.
        /// </summary>
        private string sParamXML = "";
        /// <summary>
        /// Request code used for every state change and when the finished file is inserted.
        /// </summary>
        private long CodPeticion;
        /// <summary>
        /// When true, each built line goes through ReemplazarCaracteresEspeciales before it is
        /// written.
        /// </summary>
        private bool bCterEspeciales;
        /// <summary>
        /// Passed unchanged to both inicializarGeneracionArchivo and InsertarArchivoPlano.
        /// </summary>
        private bool bArchivoBase;

        /// <summary>
        /// Only builds the two helpers from Motor; the request state is not touched until
        /// Inicializar is called.
        /// </summary>
        public BancoBancolombiaArchivo(Motor MotorBD)
            : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);

        }

        #endregion

        #region Propiedades


        /// <summary>
        /// Its signature fits a WaitCallback or ParameterizedThreadStart delegate; the argument is
        /// ignored.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }
        public void Ejecutar()
        {
            const string sNomPrc = "BancoBancolombiaArchivo";
            const string sNomFrm = "BancoBancolombia";
            // sbLinea is reused for every line; lSuma adds Valor2SAP (whole units), lSuma2 adds
            // Valor2 (the same amount times 100), and lEmpleados counts detail rows.
            StringBuilder sbLinea = new StringBuilder();
            long lNumReg = 0;
            decimal lSuma=0;
            decimal lSuma2=0;
            int lEmpleados = 0;
            int TipoArchivo=0;

            try
            {

                // The using assigns the field cnBD, so the connection is disposed here and also
                // checked in finally.
                using (cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();
                    // The output is started before any query runs, so even a run that later fails
                    // has already begun a file.
                    prcHerramientas.inicializarGeneracionArchivo(sNomPrc, sNomFrm, bArchivoBase);

                    // Parameter 7 must parse as an int; a value other than 1 to 5 matches no
                    // branch below, so every row still sends an empty line and the switch sets no
                    // totals.
                    TipoArchivo = int.Parse(ResultadoParametro(7).ToString());
                    using (IDbCommand com = Motor.CrearCommand())
                    {
                        // Oracle SQL returning one row per BancosEmpresa_TCL row that has the
                        // given bank code and account, joined to its company; zero matches means
                        // no header line, two matches mean two. Every layout's header columns come
                        // in one row, with lpad and rpad fixing each width and cutting longer
                        // values to it. A decode with no match yields null, and appending DBNull
                        // adds nothing, so an unknown account type shortens the line. The second
                        // use of each date refers by name to the parameter already created with
                        // CrearParam.
                        com.CommandText = " Select '1' as TipoRegistro, " +
                                        "        lpad(trim(Emp.NitEmpresa),10,'0') as Nit, " +
                                        "        rpad(Emp.Empresa,16) as Empresa, " +
                                        "        '225' as ClaseTransaccion, " +
                                        "        rpad(' ',10) as Descripcion, " +
                                        "        to_char(" + Motor.CrearParam(com, "FechaCreacion", DbType.Date, 0)  + ",'YYMMDD') as FechaCreacion, " +
                                        "        'A' as SecuenciaEnvio, " +
                                        "        to_char(" + Motor.CrearParam(com, "FechaPago", DbType.Date, 0)  + ",'YYMMDD') as FechaPago, " +
                                        "        null as NumeroGiros, " +
                                        "        lpad('0',12,'0') as Filler, " +
                                        "        null as TotalGiroSAP, " +
                                        "        lpad(BEm.Cuenta,11,'0') as CuentaCliente, " +
                                        "       decode(BEm.TipoCuenta,'C','D','A','S') as TipoCuenta, " +
                                        "        lpad(rtrim(Emp.NitEmpresa),15,'0') as NitPAB, " +
                                        "        'I' as Aplicacion, " +
                                        "        rpad(' ',15) as Filler2, " +
                                        "        to_char("+Motor.NombreParam("FechaCreacion")+ ",'YYYYMMDD') as FechaCreacionPAB, " +
                                        "        'AA' as SecuenciaEnvioPAB, " +
                                        "        to_char("+Motor.NombreParam("FechaPago")+ ",'YYYYMMDD') as FechaPagoPAB, " +
                                        "        lpad('0',17,'0') as Filler3, " +
                                        "        null as TotalGiro, " +
                                        "        rpad(' ',149) as Filler4, " +
                                        "        '0' as TipoRegistroFIL, " +
                                        "        '01' as Version, " +
                                        "        'NOE' as Formato, " +
                                        "        '0001' as CodRegional, " +
                                        "        rpad(' ',13) as CodInstalacion, "+
                                        "        LPAD(rtrim(Emp.NitEmpresa),13,'0') as NitFIL, " +
                                        "        '570110' as EntidadOrigen, " +
                                        "        '0000' as OficinaOrigen, " +
                                        "        lpad(BEm.Cuenta,17,'0') as CuentaClienteFIL, " +
                                        "        Decode(BEm.TipoCuenta,'C','1','A','2','2','1','1','2') as TipoCuentaFIL, "+
                                        "        rpad(' ',100) as Filler5 ,"+
                                        "        substr('NOMINA'||to_char(to_date(substr("+Motor.CrearParam(com, "Liquidacion")+",1,6)||'01','yyyymmdd'),'MONTH'),1,10) "+
                                        "From    Empresa_TPP Emp, " +
                                        "        BancosEmpresa_TCL BEm " +
                                        "Where    Emp.CodEmpresa = BEm.CodEmpresa " +
                                        "And BEm.CodBanco =" + Motor.CrearParam(com, "Banco")  + 
                                        " And BEm.Cuenta =" + Motor.CrearParam(com, "Cuenta");

                        // Parameter positions in the request XML: 0 payroll code, 1 bank, 2
                        // account, 5 payment date, 6 creation date; both dates must come from
                        // Param entries whose TipoDato is F so they bind as DateTime.
                        Motor.ValorParam(com, "Liquidacion", this.ResultadoParametro(0));
                        Motor.ValorParam(com, "Banco", this.ResultadoParametro(1));
                        Motor.ValorParam(com, "Cuenta", this.ResultadoParametro(2));
                        Motor.ValorParam(com, "FechaPago", this.ResultadoParametro(5));
                        Motor.ValorParam(com, "FechaCreacion", this.ResultadoParametro(6));

                        com.Connection = cnBD;

                        using (IDataReader reader = com.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                // Clearing instead of allocating keeps one builder for the whole
                                // file.
                                sbLinea.Remove(0, sbLinea.Length);

                                // Layout 1 header: YYMMDD dates and the 11-digit account with D or
                                // S as account type.
                                if (TipoArchivo==1)
                                {
                                    
                                    sbLinea.Append(reader["TipoRegistro"]);
                                    sbLinea.Append(reader["Nit"]);
                                    sbLinea.Append(reader["Empresa"]);
                                    sbLinea.Append(reader["ClaseTransaccion"]);
                                    sbLinea.Append(reader["Descripcion"]);
                                    sbLinea.Append(reader["FechaCreacion"]);
                                    sbLinea.Append(reader["SecuenciaEnvio"]);
                                    sbLinea.Append(reader["FechaPago"]);
                                    // The six-pipe and twelve-pipe runs have the same widths as
                                    // the count and lSuma strings built for layout 1 in the switch
                                    // below; changing one width without the other breaks that
                                    // match.
                                    sbLinea.Append("|".PadLeft(6, '|'));
                                    sbLinea.Append(reader["Filler"]);
                                    sbLinea.Append("|".PadLeft(12, '|'));
                                    sbLinea.Append(reader["CuentaCliente"]);
                                    sbLinea.Append(reader["TipoCuenta"]);
                                }

                                // Layout 2 header uses the 15-digit NIT, YYYYMMDD dates and an AA
                                // sequence; its 17-pipe run matches the 17-wide lSuma2 string.
                                if (TipoArchivo==2)
                                {
                                    sbLinea.Append(reader["TipoRegistro"]);
                                    sbLinea.Append(reader["NitPAB"]);
                                    sbLinea.Append(reader["Aplicacion"]);
                                    sbLinea.Append(reader["Filler2"]);
                                    sbLinea.Append(reader["ClaseTransaccion"]);
                                    sbLinea.Append(reader["Descripcion"]);
                                    sbLinea.Append(reader["FechaCreacionPAB"]);
                                    sbLinea.Append(reader["SecuenciaEnvioPAB"]);
                                    sbLinea.Append(reader["FechaPagoPAB"]);
                                    sbLinea.Append("|".PadLeft(6, '|'));
                                    sbLinea.Append(reader["Filler3"]);
                                    sbLinea.Append("|".PadLeft(17, '|'));
                                    sbLinea.Append(reader["CuentaCliente"]);
                                    sbLinea.Append(reader["TipoCuenta"]);
                                    sbLinea.Append(reader["Filler4"]);
                                }

                                // Layout 3 header uses the FIL columns, numeric account type and
                                // 17-digit account; after six pipes a literal 0 follows, then a
                                // 16-pipe run matching the 16-wide lSuma2 string.
                                if (TipoArchivo==3)
                                {
                                    sbLinea.Append(reader["TipoRegistroFIL"]);
                                    sbLinea.Append(reader["Version"]);
                                    sbLinea.Append(reader["Formato"]);
                                    sbLinea.Append(reader["CodRegional"]);
                                    sbLinea.Append(reader["CodInstalacion"]);
                                    sbLinea.Append(reader["NitFIL"]);
                                    sbLinea.Append(reader["EntidadOrigen"]);
                                    sbLinea.Append(reader["OficinaOrigen"]);
                                    sbLinea.Append(reader["CuentaClienteFIL"]);
                                    sbLinea.Append(reader["TipoCuentaFIL"]);
                                    sbLinea.Append("|".PadLeft(6, '|')+"0");
                                    sbLinea.Append("|".PadLeft(16, '|'));
                                    sbLinea.Append(reader["Filler5"]);
                                }

                                // Layout 4 header is layout 1 except that column 33 replaces
                                // Descripcion and a literal H replaces the A sequence.
                                if (TipoArchivo==4)
                                {
                                    
                                    sbLinea.Append(reader["TipoRegistro"]);
                                    sbLinea.Append(reader["Nit"]);
                                    sbLinea.Append(reader["Empresa"]);
                                    sbLinea.Append(reader["ClaseTransaccion"]);
                                    // Column 33 is the unnamed last select column: NOMINA followed
                                    // by the month name of the first six characters of the payroll
                                    // code read as yyyymm, cut to 10 characters, so only the first
                                    // four letters of the month survive. The month's language and
                                    // case follow the Oracle session settings.
                                    sbLinea.Append(reader.GetValue(33));
                                    sbLinea.Append(reader["FechaCreacion"]);
                                    sbLinea.Append("H");
                                    sbLinea.Append(reader["FechaPago"]);
                                    sbLinea.Append("|".PadLeft(6, '|'));
                                    sbLinea.Append(reader["Filler"]);
                                    sbLinea.Append("|".PadLeft(12, '|'));
                                    sbLinea.Append(reader["CuentaCliente"]);
                                    sbLinea.Append(reader["TipoCuenta"]);
                                }

                                // Layout 5 header is identical to layout 1.
                                if (TipoArchivo ==5)
                                {
                                    
                                    sbLinea.Append(reader["TipoRegistro"]);
                                    sbLinea.Append(reader["Nit"]);
                                    sbLinea.Append(reader["Empresa"]);
                                    sbLinea.Append(reader["ClaseTransaccion"]);
                                    sbLinea.Append(reader["Descripcion"]);
                                    sbLinea.Append(reader["FechaCreacion"]);
                                    sbLinea.Append(reader["SecuenciaEnvio"]);
                                    sbLinea.Append(reader["FechaPago"]);
                                    sbLinea.Append("|".PadLeft(6, '|'));
                                    sbLinea.Append(reader["Filler"]);
                                    sbLinea.Append("|".PadLeft(12, '|'));
                                    sbLinea.Append(reader["CuentaCliente"]);
                                    sbLinea.Append(reader["TipoCuenta"]);
                                }

                                // The helper returns a builder that replaces sbLinea, so later
                                // Remove calls act on the returned one.
                                if (this.bCterEspeciales) sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);
                                prcHerramientas.GenerarNodoGuia(reader);
                                // The running record count goes in and comes back updated; the
                                // header and detail calls differ only in the third argument, true
                                // here.
                                lNumReg = prcHerramientas.EscribirLinea(sbLinea, true, true, lNumReg);
                            }
                        }
                    }

                    // Second query: detail lines, run only after every header line is written.
                    using (IDbCommand com = Motor.CrearCommand())
                    {
                        // Groups by employee document, name, ACH code, account, account type and
                        // payroll, so an employee paid into two accounts gives two rows. The net
                        // is Sum(SumaIngresos - SumaEgresos) cut by trunc; for a net of 1234567.89
                        // ValorSAP is 0001234567 and Valor is 00000000123456700. Transaccion maps
                        // C or 2 to 27 and A or 1 to 37, else 00; TipoCuenta maps A or 1 to 2, C
                        // or 2 to 1, passes other codes through and null becomes 0. A null account
                        // becomes 17 zeros. Only the header query filters on the account number.
                        com.CommandText = " Select '6' as TipoRegistro, " +
                                        "        lpad(trim(Emp.NumDocumento),15,'0') as NumDocumento, " +
                                        "        rpad(trim(Emp.Apellido1)||' '||trim(Emp.Nombre1),18) as Empleado, " +
                                        "        '005600078' as BancoCuenta, " +
                                        "        nvl(lpad(LBa.NumCuenta,17,'0'),lpad('0',17,'0')) as CuentaEmpleado, " +
                                        "        'S' as LugarPago, " +
                                        "        decode(LBa.TipoCuenta,'C','27','A','37','2','27','1','37','00') as Transaccion, " +
                                        "        lpad(trunc(Sum(SIE.SumaIngresos-SIE.SumaEgresos)),10,'0') as ValorSAP, " +
                                        "        trunc(Sum(SIE.SumaIngresos-SIE.SumaEgresos)) as Valor2SAP, " +
                                        "        lpad("+ Motor.CrearParam(com, "Concepto") +",9) as Concepto, " +
                                        "        lpad("+ Motor.CrearParam(com, "Referencia") +",12) as Referencia, " +
                        
                                        "        ' ' as Filler, " +
                                        "        rpad(trim(Emp.NumDocumento),15) as NumDocumentoPAB, " +
                                        "        rpad(trim(Emp.Apellido1)||' '||trim(Emp.Nombre1),30) as EmpleadoPAB, " +
                                        "        nvl(rpad(LBa.NumCuenta,17),lpad(' ',17)) as CuentaEmpleadoPAB, " +
                                        "        lpad(trunc(Sum(SIE.SumaIngresos-SIE.SumaEgresos))*100,17,'0') as Valor, " +
                                        "        trunc(Sum(SIE.SumaIngresos-SIE.SumaEgresos))*100 as Valor2, " +
                                        "        '00000000' as FechaAplicacion, " +
                                        "        lpad(' ',21) as ReferenciaPAB,  " +
                                        "        ' ' as TipoDoc,  " +
                                        "        lpad('0',5,'0') as OficinaEntrega,  " +
                                        "        lpad(' ',15,' ') as Fax,  " +
                                        "        lpad(' ',80,' ') as Email,  " +
                                        "        lpad(' ',15,' ') as IdAutorizado, " +
                                        "        lpad(' ',27,' ') as Filler2, " +
                                        "        '1' as TipoRegistroFIL, " +
                                        "        nvl(lpad(Ban.CodACH,6,'0'),lpad('0',6,'0')) as BancoCuentaFIL, " +
                                        "        '0000' as OficinaDestino, " +
                                        "        nvl(decode(LBa.TipoCuenta,'A','2','1','2','C','1','2','1',LBa.TipoCuenta),'0') as TipoCuenta, " +
                                        "        rpad("+Motor.NombreParam("Concepto")+",9) " +
                                        "From  " +
                                        "\t Empleado_TPP Emp, " +
                                        "\t LiquidacionBase_TCL LBa, " +
                                        " SumaIngresosEgresos_VICL SIE,  " +
                                        "\t EsquemaGrupoDet_TCL EGD, " +
                                        "\t GrupoProcedenciaDet_TCL GPD, " +
                                        "\t Banco_TH Ban " +
                                        "Where\t LBa.CodNomina = SIE.CodNomina " +
                                        "And LBa.NumVinculacion = SIE.NumVinculacion " +
                                        "And Emp.CodEmpleado = SIE.CodEmpleado " +
                                        "And EGD.CodEsquema = SIE.CodEsquema " +
                                        "And GPD.CodProcedencia = SIE.CodProcedencia " +
                                        "And Ban.CodBanco = LBa.CodBanco " +
                                        "And EGD.CodEsquemaGrupo =" + Motor.CrearParam(com, "Esquemas") +
                                        " And GPD.CodGrupoProcedencia =" + Motor.CrearParam(com, "Procedencias")  +
                                        " And SIE.CodNomina =" + Motor.CrearParam(com, "Liquidacion")  +
                                        " And LBa.CodBanco =" + Motor.CrearParam(com, "Banco")  +
                                        " Group by trim(Emp.NumDocumento), trim(Emp.Apellido1)||' '||trim(Emp.Nombre1), Ban.CodACH,LBa.NumCuenta, LBa.TipoCuenta,LBa.CodNomina";
                        
                        // Parameter positions: 3 scheme group, 4 origin group, 0 payroll code, 1
                        // bank, 8 concept, 9 reference.
                        Motor.ValorParam(com, "Esquemas", this.ResultadoParametro(3));
                        Motor.ValorParam(com, "Procedencias", this.ResultadoParametro(4));
                        Motor.ValorParam(com, "Liquidacion", this.ResultadoParametro(0));
                        Motor.ValorParam(com, "Banco", this.ResultadoParametro(1));
                        Motor.ValorParam(com, "Concepto", this.ResultadoParametro(8));
                        Motor.ValorParam(com, "Referencia", this.ResultadoParametro(9));


                        com.Connection = cnBD;

                        using (IDataReader reader = com.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                
                                // Both sums go through their string form; a null net sum makes
                                // decimal.Parse throw, which sends the whole run to the catch.
                                lSuma = lSuma + decimal.Parse(reader["Valor2SAP"].ToString());    
                                lSuma2 = lSuma2 + decimal.Parse(reader["Valor2"].ToString());    
                                // Counts rows, not distinct employees.
                                lEmpleados = lEmpleados+1;

                                sbLinea.Remove(0, sbLinea.Length);

                                // Layout 1 detail: 15-digit document, 18-character name, 17-digit
                                // account and 10-digit whole amount, then concept and reference
                                // left-padded to 9 and 12.
                                if (TipoArchivo==1)
                                {
                                    
                                    sbLinea.Append(reader["TipoRegistro"]);
                                    sbLinea.Append(reader["NumDocumento"]);
                                    sbLinea.Append(reader["Empleado"]);
                                    sbLinea.Append(reader["BancoCuenta"]);
                                    sbLinea.Append(reader["CuentaEmpleado"]);
                                    sbLinea.Append(reader["LugarPago"]);
                                    sbLinea.Append(reader["Transaccion"]);
                                    sbLinea.Append(reader["ValorSAP"]);
                                    sbLinea.Append(reader["Concepto"]);
                                    sbLinea.Append(reader["Referencia"]);
                                    sbLinea.Append(reader["Filler"]);
                            
                                }

                                // Layout 2 detail uses the right-padded PAB document, 30-character
                                // name and account, the amount times 100 in 17 digits, and blank
                                // or zero fixed fields.
                                if (TipoArchivo == 2)
                                {
                                
                                    sbLinea.Append(reader["TipoRegistro"]);
                                    sbLinea.Append(reader["NumDocumentoPAB"]);
                                    sbLinea.Append(reader["EmpleadoPAB"]);
                                    sbLinea.Append(reader["BancoCuenta"]);
                                    sbLinea.Append(reader["CuentaEmpleadoPAB"]);
                                    sbLinea.Append(reader["LugarPago"]);
                                    sbLinea.Append(reader["Transaccion"]);
                                    sbLinea.Append(reader["Valor"]);
                                    sbLinea.Append(reader["FechaAplicacion"]);
                                    sbLinea.Append(reader["ReferenciaPAB"]);
                                    sbLinea.Append(reader["TipoDoc"]);
                                    sbLinea.Append(reader["OficinaEntrega"]);
                                    sbLinea.Append(reader["Fax"]);
                                    sbLinea.Append(reader["Email"]);
                                    sbLinea.Append(reader["IdAutorizado"]);
                                    sbLinea.Append(reader["Filler2"]);
                            
                                }

                                // Layout 3 detail: ACH bank code in six digits, 0000 office, the
                                // constant BancoCuenta, the zero-padded account, numeric account
                                // type and the 17-digit amount times 100.
                                if (TipoArchivo == 3)
                                {
                                    
                                    sbLinea.Append(reader["TipoRegistroFIL"]);
                                    sbLinea.Append(reader["BancoCuentaFIL"]);
                                    sbLinea.Append(reader["OficinaDestino"]);
                                    sbLinea.Append(reader["BancoCuenta"]);
                                    sbLinea.Append(reader["CuentaEmpleado"]);
                                    sbLinea.Append(reader["TipoCuenta"]);
                                    sbLinea.Append(reader["Valor"]);
                                    
                                }

                                // Layout 4 detail: column 29 is the concept right-padded to 9, and
                                // twelve spaces take the reference's place.
                                if (TipoArchivo == 4)
                                {
                                    sbLinea.Append(reader["TipoRegistro"]);
                                    sbLinea.Append(reader["NumDocumento"]);
                                    sbLinea.Append(reader["Empleado"]);
                                    sbLinea.Append(reader["BancoCuenta"]);
                                    sbLinea.Append(reader["CuentaEmpleado"]);
                                    sbLinea.Append(reader["LugarPago"]);
                                    sbLinea.Append(reader["Transaccion"]);
                                    sbLinea.Append(reader["ValorSAP"]);
                                    sbLinea.Append(reader.GetValue(29));
                                    sbLinea.Append("            ");
                                    sbLinea.Append(reader["Filler"]);
                                }

                                // Layout 5 detail leaves concept and reference blank: the 21
                                // spaces equal their 9 plus 12 widths.
                                if (TipoArchivo == 5)
                                {
                                    
                                    sbLinea.Append(reader["TipoRegistro"]);
                                    sbLinea.Append(reader["NumDocumento"]);
                                    sbLinea.Append(reader["Empleado"]);
                                    sbLinea.Append(reader["BancoCuenta"]);
                                    sbLinea.Append(reader["CuentaEmpleado"]);
                                    sbLinea.Append(reader["LugarPago"]);
                                    sbLinea.Append(reader["Transaccion"]);
                                    sbLinea.Append(reader["ValorSAP"]);
                                    sbLinea.Append("                     ");
                                    sbLinea.Append(reader["Filler"]);
                                }

                                

                                if (this.bCterEspeciales) sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);
                                prcHerramientas.GenerarNodoGuia(reader);
                                // Same record counter as the header lines; the third argument is
                                // false for detail lines.
                                lNumReg = prcHerramientas.EscribirLinea(sbLinea, true, false, lNumReg);
                            }
                        }
                    }
                    
                    // Layouts 1, 4 and 5 report lSuma in 12 digits, layout 2 reports lSuma2 in 17
                    // and layout 3 reports lSuma2 in 16; each count is 6 digits.
                    switch (TipoArchivo)
                    {
                        case 1:
                            // PadLeft then Substring keeps the leftmost digits: 42 rows give
                            // 000042, while 1234567 rows would give 123456.
                            prcHerramientas.SobreEscribir(1, lEmpleados.ToString().PadLeft(6, '0').Substring(0, 6));
                            prcHerramientas.SobreEscribir(2, lSuma.ToString().PadLeft(12, '0').Substring(0, 12));
                            break;
                            case 2:
                            prcHerramientas.SobreEscribir(1, lEmpleados.ToString().PadLeft(6, '0').Substring(0, 6));
                            // lSuma2 is cents: a total net of 1500 gives 150000, padded to
                            // 00000000000150000.
                            prcHerramientas.SobreEscribir(2, lSuma2.ToString().PadLeft(17, '0').Substring(0, 17));
                            break;
                            case 3:
                            prcHerramientas.SobreEscribir(1, lEmpleados.ToString().PadLeft(6, '0').Substring(0, 6));
                            prcHerramientas.SobreEscribir(2, lSuma2.ToString().PadLeft(16, '0').Substring(0, 16));
                            break;
                            case 4:
                            prcHerramientas.SobreEscribir(1, lEmpleados.ToString().PadLeft(6, '0').Substring(0, 6));
                            prcHerramientas.SobreEscribir(2, lSuma.ToString().PadLeft(12, '0').Substring(0, 12));
                            break;
                            case 5:
                            prcHerramientas.SobreEscribir(1, lEmpleados.ToString().PadLeft(6, '0').Substring(0, 6));
                            prcHerramientas.SobreEscribir(2, lSuma.ToString().PadLeft(12, '0').Substring(0, 12));
                            break;
                    }
                    
                    // Totals are passed before the file is finished and inserted, and the request
                    // becomes Terminado only after the insert succeeds.
                    prcHerramientas.TerminarGeneracionArchivo();
                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT");

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }

            }
            catch (Exception ex)
            {
                // Any failure, including parameter parsing, logs the exception and stores its full
                // text as the request's Error state; no totals or insert happen after it.
                UtilHG.EventoCatch(ex);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());

            }
            finally
            {
                // cnBD stays null when CrearConnection throws before the assignment, hence the
                // null test.
                if (cnBD != null && cnBD.State == ConnectionState.Open) cnBD.Close();
            }
        }

        /// <summary>
        /// Must be called before Ejecutar: it stores what Ejecutar reads, builds a fresh PeticionBD
        /// and marks the request Proceso.
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            this.sParamXML = ParamXML;
            this.CodPeticion = pCodPeticion;
            this.bCterEspeciales = CterEspeciales;
            this.bArchivoBase = ArchivoBase;
            this.bdPeticion = new PeticionBD(Motor);
            this.bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }

        /// <summary>
        /// Returns the value of the iIndex-th Param under the first PeticionReporte element's
        /// Params node, counted from zero by position rather than by Cod.
        /// </summary>
        object ResultadoParametro(int iIndex)
        {
            XmlDocument xmlDoc = new XmlDocument();
            decimal lnumCod;
            object objVal;
            string sTipoDato;

            // With no resolver, LoadXml fetches no external DTDs or entities.
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(sParamXML);

            // With no PeticionReporte element the indexer returns null and the next line throws.
            XmlNode xmlNod = xmlDoc.GetElementsByTagName("PeticionReporte")[0]; ;
            XmlNode item; ;

            // An index past the last Param yields null, so the following SelectSingleNode call
            // throws NullReferenceException.
            item = xmlNod.SelectSingleNode("Params").SelectNodes("Param")[iIndex];
            // Cod must parse as a decimal or the call throws.
            lnumCod = decimal.Parse(item.SelectSingleNode("Cod").InnerText);
            sTipoDato = item.SelectSingleNode("TipoDato").InnerText.ToString();

            // TipoDato F becomes a DateTime from a yyyy/MM/dd string read with the current
            // culture, where the slash stands for that culture's date separator; any other type
            // returns the raw text.
            if (sTipoDato == "F") objVal = DateTime.ParseExact(item.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else objVal = item.SelectSingleNode("Valor").InnerText.ToString();

            return objVal;

        }
        #endregion
    }
}
