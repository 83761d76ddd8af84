/*
 * Builds a payroll flat file for a bank from the liquidation, employee and company tables, using
 * one of several fixed-width layouts chosen by parameter 8 of the request XML. Inicializar must
 * run first: it stores the XML, the request code and two flags, and marks the request as in
 * process. Ejecutar then reads each value it needs through ResultadoParametro, opens one
 * connection, and runs the header, detail and, for some layouts, footer queries in that order.
 * Each line is built in one shared StringBuilder, optionally cleaned of special characters, and
 * handed to HerramientasReportes, which writes the line and later stores the finished file.
 * Running totals gathered from the detail lines feed the footer records or overwrite header
 * fields, and the request ends as Terminado or, on any exception, as Error.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Data;
using System.Text;

using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;

namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Clase que genera un archivo plano de nomina del Banco BANCAFE
    /// </summary>
    ///
    public class BancoBancafeArchivo : BaseBD, IArchivosPLanos
    {
        /// <summary>
        /// Writes the flat file. inicializarGeneracionArchivo must be called before any
        /// EscribirLinea or SobreEscribir call, and TerminarGeneracionArchivo must come before
        /// InsertarArchivoPlano.
        /// </summary>
        HerramientasReportes prcHerramientas;

        /// <summary>
        /// Held as a field, not a local, so the finally block in Ejecutar can close it even after
        /// an exception thrown inside a using block.
        /// </summary>
        IDbConnection cnBD;
        /// <summary>
        /// Updates the request state. It is created in the constructor and created again in
        /// Inicializar, so state changes always go through the Motor the class was built with.
        /// </summary>
        PeticionBD bdPeticion;
        /// <summary>
        /// Request parameters as XML, set only by Inicializar. ResultadoParametro parses it again
        /// on every call.
        /// </summary>
        string sParamXML = "";

        /// <summary>
        /// Helper instance whose LPad, Substr, Decode and Nvl methods build the fixed-width fields
        /// of layouts 4, 5 and 6. The static EventoCatch is used for error reporting.
        /// </summary>
        UtilHG Funcion;

        /// <summary>
        /// Request whose state is changed to Proceso, Terminado or Error, and under which the
        /// finished file is stored.
        /// </summary>
        long CodPeticion;
        /// <summary>
        /// When true, every line passes through ReemplazarCaracteresEspeciales before it is
        /// written.
        /// </summary>
        bool bCterEspeciales;
        /// <summary>
        /// Passed to inicializarGeneracionArchivo and InsertarArchivoPlano. Per the Inicializar
        /// docs, it decides whether the file is inserted into the ArchivoPlano table.
        /// </summary>
        bool bArchivoBase;

        /// <summary>
        /// Constructor de la Clase.
        /// </summary>
        /// <param name="MotorBD">Motor de la BD.</param>
        public BancoBancafeArchivo(Motor MotorBD) : base(MotorBD)
        {
            // The Motor passed in is the base-class Motor, so the file writer and the request
            // updater share the same database engine.
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
        }

        /// <summary>
        /// Its signature fits object-taking delegates such as WaitCallback or
        /// ParameterizedThreadStart. The argument is ignored and the call goes straight to the
        /// parameterless overload.
        /// </summary>
        public void Ejecutar(Object o)
        {
            Ejecutar();
        }

        /// <summary>
        /// Ejecuta el proceso.
        /// </summary>
        public void Ejecutar()
        {
            // Sequence number of the layout 1 lines. The header is fixed at 000001, so the counter
            // starts at 1 and is increased before each detail line; the first detail line
            // therefore gets 000002.
            decimal iSecuenciaRegistro = 1;

            string sReportePadre = "BancoBancafeArchivo";
            string sNombreReporte = "BancoBancafe";

            // One builder is reused for every line. It is emptied with Remove at the start of each
            // row, so no text carries over from one line to the next.
            StringBuilder sbLinea = new StringBuilder();
            // Sum of the Valor column over all detail rows. The footers of layouts 1 and 3 print
            // it, and layouts 4 to 6 write it back into the header.
            decimal dTotalValor = 0;
            // Number of detail rows. The layout 1 and 3 footers shift it by +2, -2 and +3 to print
            // the trailer counts and sequences.
            int iTotalRegistros = 0;
            
            // Layout selector taken from parameter 8. Only 1 to 6 are handled; any other number
            // matches no branch, so nothing is written and the request state is left unchanged.
            int iTipoArchivo = 0;

            long lNumReg = 0;

            // Every exception, from parameter parsing, SQL or file writing, is caught below and
            // marks the request as Error.
            try
            {
                // Tomar Parametros
                iTipoArchivo = int.Parse(ResultadoParametro(8).ToString());

                // Layouts 1, 4, 5 and 6 share the same header and detail queries and differ only
                // in how each row is formatted. Layout 1 also writes two trailer records, while
                // layouts 4, 5 and 6 patch totals into the header afterwards.
                if(iTipoArchivo == 1 || iTipoArchivo == 4 || iTipoArchivo == 5 || iTipoArchivo == 6)
                {                
                    // Primera Cabecera ------------------------------------------------------------------------------------

                    cnBD = Motor.CrearConnection();
                    // The using disposes the connection when the branch ends. The finally block
                    // only closes it if it is still open.
                    using (cnBD)
                    {
                        cnBD.Open();
                        // Starts the output file before any query runs, so the header is its first
                        // line.
                        prcHerramientas.inicializarGeneracionArchivo(sReportePadre, sNombreReporte, bArchivoBase);


                        using (IDbCommand cm = Motor.CrearCommand())
                        {
                            // The header query has no WHERE clause, so one header line is written
                            // for every row of Empresa_TPP. Columns 12 to 15 (company tax id,
                            // company account, its type mapped C to CC and anything else to CA,
                            // and the payment time) are read by position in layouts 4 to 6.
                            cm.CommandText = " Select '01' as TipoRegistro, 'RC' as RegistroControl, " +
                                             "        to_Char(" + Motor.CrearParam(cm, "FechaAbono", DbType.Date, 0) + ",'yyyymmdd') as FechaAbono, " +
                                             "        trim(Emp.NitEmpresa)||Emp.DigitoVerificacion as Nit," +
                                             "        " + Motor.CrearParam(cm, "CodigoConvenio") + " as CodigoConvenio, " +
                                             "        " + Motor.CrearParam(cm, "NombreConvenio") + " as NombreConvenio, " +
                                             "        'N' as TipoPaquete, '000' as IndicadorEstado, " +
                                             "        '3' as TipoNit, " +
                                             "        ' ' as Filler," +
                                             "        '000001' as Secuencia, '00000' as Clave, " +
                                             "        nitempresa, cuentaempresa_frcl(codempresa,"+ Motor.CrearParam(cm, "Banco") + ",1), decode(cuentaempresa_frcl(codempresa,"+ Motor.CrearParam(cm, "Banco") + ",2),'C','CC','A','CA','CA'), to_Char("+ Motor.NombreParam("FechaAbono") + ",'hh24miss') " + 
                                             " From Empresa_TPP Emp";

                            // Parameter indexes are fixed by position in the XML: 1 bank, 5
                            // payment date, 6 agreement code and 7 agreement name. The date must
                            // be sent with TipoDato F so ResultadoParametro returns a DateTime for
                            // the DbType.Date parameter.
                            Motor.ValorParam(cm, "Banco", ResultadoParametro(1));
                            Motor.ValorParam(cm, "FechaAbono", ResultadoParametro(5));
                            Motor.ValorParam(cm, "CodigoConvenio", ResultadoParametro(6));
                            Motor.ValorParam(cm, "NombreConvenio", ResultadoParametro(7));
                            cm.Connection = cnBD;
                            
                            // Each reader is disposed before the next command runs on the same
                            // connection, so only one reader is ever open at a time.
                            using (IDataReader dr = cm.ExecuteReader())
                            {
                                while (dr.Read())
                                {
                                    // Clears what the previous row left in the builder.
                                    sbLinea.Remove(0, sbLinea.Length);


                                    // Layout 1 header: fixed fields from the query, with padding
                                    // and cutting to exact widths. Values longer than a width keep
                                    // only their leftmost characters.
                                    if (iTipoArchivo == 1)
                                    {
                                        sbLinea.Append(dr["TipoRegistro"]);
                                        sbLinea.Append(dr["RegistroControl"]);
                                        sbLinea.Append(dr["FechaAbono"]);
                                        // The tax id with its check digit is left-padded with
                                        // zeros to 13. For example, 9001234567 plus digit 8 gives
                                        // 00900123456 78, written without a space as
                                        // 0090012345678.
                                        sbLinea.Append(dr["Nit"].ToString().PadLeft(13, '0').Substring(0, 13));
                                        // The agreement code is right-aligned in 12 characters
                                        // with leading spaces, while the name below is
                                        // left-aligned in 15 with trailing spaces.
                                        sbLinea.Append(dr["CodigoConvenio"].ToString().PadLeft(12, ' ').Substring(0, 12));
                                        sbLinea.Append(dr["NombreConvenio"].ToString().PadRight(15, ' ').Substring(0, 15));
                                        sbLinea.Append(dr["TipoPaquete"]);
                                        sbLinea.Append(dr["IndicadorEstado"]);
                                        sbLinea.Append(dr["TipoNit"]);
                                        // The single-space Filler is padded with spaces to exactly
                                        // 132 characters.
                                        sbLinea.Append(dr["Filler"].ToString().PadLeft(132, ' ').Substring(0, 132));
                                        sbLinea.Append(dr["Secuencia"]);
                                        sbLinea.Append(dr["Clave"]);
                                    }

                                    // Layouts 4, 5 and 6 ignore the named header columns and read
                                    // columns 12 to 15 by position. Changing the order of the
                                    // SELECT list breaks them.
                                    if (iTipoArchivo == 4)
                                    {
                                        sbLinea.Append("RC");
                                        // Company tax id (column 12), left-padded with zeros to
                                        // 16.
                                        sbLinea.Append(Funcion.LPad(dr.GetValue(12).ToString(), 16, '0'));
                                        sbLinea.Append("NOMINOAD");
                                        sbLinea.Append(Funcion.LPad(dr.GetValue(13).ToString(), 16, '0'));
                                        // Account type already mapped by the query's decode: C
                                        // becomes CC, and A or any other value becomes CA.
                                        sbLinea.Append(dr.GetValue(14));
                                        sbLinea.Append("000051");
                                        // Sixteen pipe characters followed by 00, then a run of
                                        // six pipes on the next line.
                                        sbLinea.Append(Funcion.LPad("|", 16, '|') + "00");
                                        sbLinea.Append(Funcion.LPad("|", 6, '|'));
                                        // Payment date as yyyymmdd (column 2), followed in layout
                                        // 4 by the payment time as hh24miss (column 15).
                                        sbLinea.Append(dr.GetValue(2));
                                        sbLinea.Append(dr.GetValue(15));
                                        sbLinea.Append("000099990000000000000000");
                                        sbLinea.Append("01");
                                        sbLinea.Append("00000000000 0000");
                                        sbLinea.Append(Funcion.LPad("0",40,'0'));
                                    }

                                    // Same as layout 4 except for the literal NOMIDEBI, six zeros
                                    // in place of the time, and a 4-character slice of the company
                                    // account before the final forty zeros.
                                    if (iTipoArchivo == 5)
                                    {
                                        sbLinea.Append("RC");
                                        sbLinea.Append(Funcion.LPad(dr.GetValue(12).ToString(), 16, '0'));
                                        sbLinea.Append("NOMIDEBI");
                                        sbLinea.Append(Funcion.LPad(dr.GetValue(13).ToString(), 16, '0'));
                                        sbLinea.Append(dr.GetValue(14));
                                        sbLinea.Append("000051");
                                        sbLinea.Append(Funcion.LPad("|", 16, '|') + "00");
                                        sbLinea.Append(Funcion.LPad("|", 6, '|'));
                                        sbLinea.Append(dr.GetValue(2));
                                        // Layouts 5 and 6 write six zeros where layout 4 writes
                                        // the payment time.
                                        sbLinea.Append("000000");
                                        sbLinea.Append("000099990000000000000000");
                                        sbLinea.Append("01");
                                        sbLinea.Append("000000000000");
                                        // Takes 4 characters of the company account (column 13)
                                        // through Funcion.Substr with arguments 1 and 4.
                                        sbLinea.Append(Funcion.Substr(dr.GetValue(13).ToString(), 1, 4));
                                        sbLinea.Append(Funcion.LPad("0", 40, '0'));
                                    }

                                    // Identical to layout 5 except for the code 000050 in place of
                                    // 000051.
                                    if (iTipoArchivo == 6)
                                    {
                                        sbLinea.Append("RC");
                                        sbLinea.Append(Funcion.LPad(dr.GetValue(12).ToString(), 16, '0'));
                                        sbLinea.Append("NOMIDEBI");
                                        sbLinea.Append(Funcion.LPad(dr.GetValue(13).ToString(), 16, '0'));
                                        sbLinea.Append(dr.GetValue(14));
                                        // The code that tells layout 6 apart from layout 5 in the
                                        // header. The detail lines carry the matching 50 or 51.
                                        sbLinea.Append("000050");
                                        sbLinea.Append(Funcion.LPad("|", 16, '|') + "00");
                                        sbLinea.Append(Funcion.LPad("|", 6, '|'));
                                        sbLinea.Append(dr.GetValue(2));
                                        sbLinea.Append("000000");
                                        sbLinea.Append("000099990000000000000000");
                                        sbLinea.Append("01");
                                        sbLinea.Append("000000000000");
                                        sbLinea.Append(Funcion.Substr(dr.GetValue(13).ToString(), 1, 4));
                                        sbLinea.Append(Funcion.LPad("0", 40, '0'));
                                    }

                                    //Reemplaza los caracteres Especiales
                                    if (bCterEspeciales)
                                        sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);

                                    // Records the current row with the file writer before the line
                                    // itself is written. Every branch keeps this same call order.
                                    prcHerramientas.GenerarNodoGuia(dr);
                                    // Only the header call passes true as the third argument and
                                    // keeps the returned count in lNumReg. Every other line passes
                                    // false and 0.
                                    lNumReg = prcHerramientas.EscribirLinea(sbLinea, true, true, lNumReg);

                                }
                            }
                        }


                        // Detalle ---------------------------------------------------------------------------------------------

                        using (IDbCommand cm = Motor.CrearCommand())
                        {
                            // Sums net pay (income minus deductions) per account and beneficiary
                            // for the selected payroll, scheme group, origin group and bank. A
                            // beneficiary with two accounts gives two rows. TipoCuenta maps C or 2
                            // to CC and A or 1 to AH; unmatched codes give null. The value is
                            // truncated to whole units, and ValorMaximo is that value times 100.
                            // Columns 18 to 23 repeat raw fields for the positional layouts 4 to
                            // 6.
                            cm.CommandText = " Select '02' as TipoRegistro, " +
                                            "        Decode(LBa.TipoCuenta,'C','CC','2','CC','A','AH','1','AH') as TipoCuenta, " +
                                            "        Decode(LBa.TipoCuenta,'C','00013','2','00013','A','00020','1','00020') as TipoTransaccion, " +
                                            "        '005' as CodigoBanco, " +
                                            "        '100'||trim(LBa.NumCuenta) as CuentaBeneficiario, " +                     
                                            "        Trunc(Sum(SIE.SumaIngresos-SIE.SumaEgresos)) as Valor, " +
                                            "        '999' as TipoReferencia, 1 as NumeroReferencia, " +
                                            "        trim(Emp.Apellido1)||' '||trim(Emp.Apellido2)||' '||trim(Emp.Nombre1)||' '||trim(Nombre2) as NombreBeneficiario, " +
                                            "        '000' as Estado, 'N' as Validar, " +
                                            "        trim(Emp.Apellido1)||' '||trim(Emp.Apellido2)||' '||trim(Emp.Nombre1)||' '||trim(Nombre2) as NombreDestino, " +
                                            "        '1' as TipoDocumento, " +
                                            "        trim(Emp.NumDocumento) as NumDocumento," +
                                            "        Trunc(Sum(SIE.SumaIngresos-SIE.SumaEgresos))*100 as ValorMaximo, " +
                                            "        nvl(trim(Emp.Telefono),0) as Telefono, ' ' as Filler, " +
                                            "        '00000' as Clave," +
                                            "        emp.numdocumento, lba.numcuenta, lba.tipocuenta, lba.codbanco, trunc(sum(sumaingresos-sumaegresos)), aliasnumero_frth('BANCAFETIPODOC2',emp.codtipodocumento) " +
                                            " From Empleado_TPP Emp, " +
                                            "    LiquidacionBase_TCL LBa, " +
                                            "    SumaIngresosEgresos_VICL SIE, " +
                                            "    EsquemaGrupoDet_TCL EGD, " +
                                            "    GrupoProcedenciaDet_TCL GPD " +
                                            " Where LBa.CodNomina = SIE.CodNomina " +
                                            "   And LBa.NumVinculacion = SIE.NumVinculacion " +
                                            "   And Emp.CodEmpleado = SIE.CodEmpleado " +
                                            "   And EGD.CodEsquema = SIE.CodEsquema " +
                                            "   And GPD.CodProcedencia = SIE.CodProcedencia " +
                                            "   And EGD.CodEsquemaGrupo = " + Motor.CrearParam(cm, "Esquemas") +
                                            "   And GPD.CodGrupoProcedencia = " + Motor.CrearParam(cm, "Procedencias") +
                                            "   And SIE.CodNomina = " + Motor.CrearParam(cm, "Liquidacion") +
                                            "   And LBa.CodBanco = " + Motor.CrearParam(cm, "Banco") +
                                            " Group by LBa.TipoCuenta, LBa.NumCuenta, " +
                                            "        trim(Emp.Apellido1)||' '||trim(Emp.Apellido2)||' '||trim(Emp.Nombre1)||' '||trim(Nombre2), " +
                                            "        Emp.NumDocumento, Emp.Telefono, lba.codbanco, aliasnumero_frth('BANCAFETIPODOC2',emp.codtipodocumento)" +
                                            "";
                            
                            // Parameter 3 is the scheme group, 4 the origin group, 0 the payroll
                            // code and 1 the bank.
                            Motor.ValorParam(cm, "Esquemas", ResultadoParametro(3));
                            Motor.ValorParam(cm, "Procedencias", ResultadoParametro(4));
                            Motor.ValorParam(cm, "Liquidacion", ResultadoParametro(0));
                            Motor.ValorParam(cm, "Banco", ResultadoParametro(1));
                            cm.Connection = cnBD;
                            
                            using (IDataReader dr = cm.ExecuteReader())
                            {
                                while (dr.Read())
                                {
                                    // Increased before the line is built, so with three detail
                                    // rows the sequences are 000002, 000003 and 000004.
                                    iSecuenciaRegistro++;
                                    
                                    // Parses the truncated sum, so dTotalValor holds a whole
                                    // number in layouts 1, 4, 5 and 6. The running totals are
                                    // updated for every layout before the line is formatted.
                                    dTotalValor += decimal.Parse(dr["Valor"].ToString());
                                    iTotalRegistros += 1;
                                
                                    sbLinea.Remove(0, sbLinea.Length);
                                    
                                    if (iTipoArchivo == 1)
                                    {
                                        sbLinea.Append(dr["TipoRegistro"]);
                                        sbLinea.Append(dr["TipoCuenta"]);
                                        sbLinea.Append(dr["TipoTransaccion"]);
                                        sbLinea.Append(dr["CodigoBanco"]);
                                        // The query already put 100 in front of the trimmed
                                        // account. For example, account 12345 becomes 10012345,
                                        // written as 0000000010012345.
                                        sbLinea.Append(dr["CuentaBeneficiario"].ToString().PadLeft(16, '0').Substring(0, 16));
                                        // Whole value in 15 digits followed by a literal 00 for
                                        // cents. For example, 1234567 becomes 00000000123456700.
                                        sbLinea.Append(dr["Valor"].ToString().PadLeft(15, '0').Substring(0, 15) + "00");
                                        sbLinea.Append(dr["TipoReferencia"]);
                                        sbLinea.Append(dr["NumeroReferencia"].ToString().PadLeft(14, '0').Substring(0, 14));
                                        sbLinea.Append(dr["NombreBeneficiario"].ToString().PadRight(30, ' ').Substring(0, 30));
                                        sbLinea.Append(dr["Estado"]);
                                        sbLinea.Append(dr["Validar"]);
                                        sbLinea.Append(dr["NombreDestino"].ToString().PadRight(30, ' ').Substring(0, 30));
                                        sbLinea.Append(dr["TipoDocumento"]);
                                        sbLinea.Append(dr["NumDocumento"].ToString().PadLeft(13, '0').Substring(0, 13));
                                        // ValorMaximo already carries the two cent digits as a
                                        // number, so it is padded to 17 directly, with nothing
                                        // appended.
                                        sbLinea.Append(dr["ValorMaximo"].ToString().PadLeft(17, '0').Substring(0, 17));
                                        sbLinea.Append(dr["Telefono"].ToString().PadLeft(7, '0').Substring(0, 7));
                                        sbLinea.Append(dr["Filler"].ToString().PadLeft(25, ' ').Substring(0, 25));
                                        // Uses the local counter, not a query column, so the
                                        // sequence continues from the header's 000001.
                                        sbLinea.Append(iSecuenciaRegistro.ToString().PadLeft(6, '0').Substring(0, 6));
                                        sbLinea.Append(dr["Clave"]);
                                    }

                                    // Layout 4 detail, read by position: employee document (18),
                                    // sixteen zeros, account number (19), mapped account type,
                                    // bank code (21) padded to 6, value (22) padded to 16 plus 00,
                                    // six zeros, and document type alias (23).
                                    if (iTipoArchivo == 4)
                                    {
                                        sbLinea.Append("TR");
                                        sbLinea.Append(Funcion.LPad(dr.GetValue(18).ToString(),16,'0'));
                                        sbLinea.Append("0000000000000000");
                                        sbLinea.Append(Funcion.LPad(dr.GetValue(19).ToString(),16,'0'));
                                        // Account type mapped A or 1 to CA and C or 2 to CC. Any
                                        // other code falls back to OP.
                                        sbLinea.Append(Funcion.Decode(dr.GetValue(20).ToString(), "A", "CA", "1", "CA", "C", "CC", "2", "CC", "OP"));
                                        // Layout 4 writes the employee's bank code from the data.
                                        // Layouts 5 and 6 write a fixed 51 or 50 padded to six
                                        // digits instead.
                                        sbLinea.Append(Funcion.LPad(dr.GetValue(21).ToString(),6,'0'));
                                        sbLinea.Append(Funcion.LPad(dr.GetValue(22).ToString(), 16, '0') + "00");
                                        sbLinea.Append("000000");

                                        // The document type alias may be null; Nvl replaces it
                                        // with 0, and it is padded to two characters.
                                        sbLinea.Append(Funcion.LPad(Funcion.Nvl(dr, 23, "0").ToString(), 2,'0'));
                                        // 09999 followed by 81 zeros. Layouts 5 and 6 fill the
                                        // same length as 66 zeros, 4 account characters and 11
                                        // zeros (66 + 4 + 11 = 81).
                                        sbLinea.Append("09999"+Funcion.LPad("0",81,'0'));
                                    }

                                    // Same as layout 4 except for the fixed 000051 and the account
                                    // slice inside the trailing zeros.
                                    if (iTipoArchivo == 5)
                                    {
                                        sbLinea.Append("TR");
                                        sbLinea.Append(Funcion.LPad(dr.GetValue(18).ToString(), 16, '0'));
                                        sbLinea.Append("0000000000000000");
                                        sbLinea.Append(Funcion.LPad(dr.GetValue(19).ToString(), 16, '0'));
                                        sbLinea.Append(Funcion.Decode(dr.GetValue(20).ToString(), "A", "CA", "1", "CA", "C", "CC", "2", "CC", "OP"));
                                        // Pads 51 to 000051, matching the code written in the
                                        // layout 5 header.
                                        sbLinea.Append(Funcion.LPad("51", 6, '0'));
                                        sbLinea.Append(Funcion.LPad(dr.GetValue(22).ToString(), 16, '0') + "00");
                                        sbLinea.Append("000000");
                                        sbLinea.Append(Funcion.LPad(Funcion.Nvl(dr, 23, "0").ToString(), 2, '0'));
                                        // The trailing zeros are split to fit 4 characters of the
                                        // employee account (column 19) between them.
                                        sbLinea.Append("09999" + Funcion.LPad("0",66, '0'));
                                        sbLinea.Append(Funcion.Substr(dr.GetValue(19).ToString(),1,4));
                                        sbLinea.Append(Funcion.LPad("0", 11, '0'));
                                    }

                                    // Same as layout 5 except that the code is 50, matching the
                                    // 000050 written in the layout 6 header.
                                    if (iTipoArchivo == 6)
                                    {
                                        sbLinea.Append("TR");
                                        sbLinea.Append(Funcion.LPad(dr.GetValue(18).ToString(), 16, '0'));
                                        sbLinea.Append("0000000000000000");
                                        sbLinea.Append(Funcion.LPad(dr.GetValue(19).ToString(), 16, '0'));
                                        sbLinea.Append(Funcion.Decode(dr.GetValue(20).ToString(), "A", "CA", "1", "CA", "C", "CC", "2", "CC", "OP"));
                                        // Pads 50 to 000050.
                                        sbLinea.Append(Funcion.LPad("50", 6, '0'));
                                        sbLinea.Append(Funcion.LPad(dr.GetValue(22).ToString(), 16, '0') + "00");
                                        sbLinea.Append("000000");
                                        sbLinea.Append(Funcion.LPad(Funcion.Nvl(dr, 23, "0").ToString(), 2, '0'));
                                        sbLinea.Append("09999" + Funcion.LPad("0", 66, '0'));
                                        sbLinea.Append(Funcion.Substr(dr.GetValue(19).ToString(), 1, 4));
                                        sbLinea.Append(Funcion.LPad("0", 11, '0'));
                                    }

                                    //Reemplaza los caracteres Especiales
                                    if (bCterEspeciales)
                                        sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);

                                    prcHerramientas.GenerarNodoGuia(dr);
                                    prcHerramientas.EscribirLinea(sbLinea, true, false, 0);
                                }

                            } 
                        }

                        // Only layout 1 has trailer records: a 03 company-account record and a
                        // closing 99 record.
                        if (iTipoArchivo == 1)
                        {
                            using (IDbCommand cm = Motor.CrearCommand())
                            {
                                // Looks up the debit account given as parameter 2 among the
                                // company's accounts at the chosen bank. If there is no match, no
                                // 03 line is written.
                                cm.CommandText = " Select '03' as  TipoRegistro, " +
                                                 "        Decode(BEm.TipoCuenta,'C','CC','2','CC','A','AH','1','AH') as TipoCuenta, " +
                                                 "        Decode(BEm.TipoCuenta,'C','00013','2','00013','A','00020','1','00020') as TipoTransaccion, " +
                                                 "        BEm.Cuenta as CuentaCliente, " +
                                                 "        null as NumeroGiros, null as TotalGiro, " +
                                                 "        '000' as IndicadorEstado, " +
                                                 "        ' ' as Filler, null as Secuencia, " +
                                                 "        '00000' as Clave " +
                                                 " From Empresa_TPP Emp, BancosEmpresa_TCL BEm" +
                                                 " Where Emp.CodEmpresa = BEm.CodEmpresa" +
                                                 " And BEm.CodBanco = " + Motor.CrearParam(cm, "Banco") +
                                                 " And BEm.Cuenta = " + Motor.CrearParam(cm, "Cuenta");
                                
                                Motor.ValorParam(cm, "Banco", ResultadoParametro(1));
                                Motor.ValorParam(cm, "Cuenta", ResultadoParametro(2));
                                cm.Connection = cnBD;
                                
                                using (IDataReader dr = cm.ExecuteReader())
                                {
                                    while (dr.Read())
                                    {
                                        sbLinea.Remove(0, sbLinea.Length);
                                        sbLinea.Append(dr["TipoRegistro"]);
                                        sbLinea.Append(dr["TipoCuenta"]);
                                        sbLinea.Append(dr["TipoTransaccion"]);
                                        sbLinea.Append(dr["CuentaCliente"].ToString().PadLeft(16, '0').Substring(0, 16));
                                        // Count of detail rows, written before the counter is
                                        // shifted below.
                                        sbLinea.Append(iTotalRegistros.ToString().PadLeft(6, '0').Substring(0, 6));
                                        // Total of the detail values in 15 digits plus 00,
                                        // formatted like the detail Valor field.
                                        sbLinea.Append(dTotalValor.ToString().PadLeft(15, '0').Substring(0, 15) + "00");
                                        sbLinea.Append(dr["IndicadorEstado"]);
                                        sbLinea.Append(dr["Filler"].ToString().PadLeft(138, ' ').Substring(0, 138));
                                        // Turns the detail count into this record's sequence. With
                                        // three details the count becomes 5, which is the header
                                        // plus three details plus this line, written as 000005.
                                        iTotalRegistros += 2;
                                        sbLinea.Append(iTotalRegistros.ToString().PadLeft(6, '0').Substring(0, 6));
                                        sbLinea.Append(dr["Clave"]);
                                        
                                        //Reemplaza los caracteres Especiales
                                        if (bCterEspeciales)
                                            sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);
                                            
                                        prcHerramientas.GenerarNodoGuia(dr);
                                        prcHerramientas.EscribirLinea(sbLinea, true, false, 0);
                                    }
                                }
                            }
                            

                            // Registro Primera tercer linea      
                            using (IDbCommand cm = Motor.CrearCommand())
                            {
                                // Selects one row from Dual, so exactly one closing 99 record is
                                // written. Its values come from the running totals, not the query.
                                cm.CommandText = " Select '99' as TipoRegistro, " +
                                                 "        'RF' as TipoRegistroRF, " +
                                                 "        '000001' as GirosXEmpresa, " +
                                                 "        null as TotalGiro, " +
                                                 "        null as NumeroGiros, null as TotalGiro, " +
                                                 "        '000' as IndicadorEstado, " +
                                                 "        ' ' as Filler, null as Secuencia, " +
                                                 "        '00000' as Clave " +
                                                 " From Dual";
                                
                                cm.Connection = cnBD;
                                
                                using (IDataReader dr = cm.ExecuteReader())
                                {
                                    while (dr.Read())
                                    {
                                        sbLinea.Remove(0, sbLinea.Length);
                                        sbLinea.Append(dr["TipoRegistro"]);
                                        sbLinea.Append(dr["TipoRegistroRF"]);
                                        sbLinea.Append(dr["GirosXEmpresa"]);
                                        sbLinea.Append(dTotalValor.ToString().PadLeft(15, '0').Substring(0, 15) + "00");
                                        // Undoes the +2 from the 03 record to recover the detail
                                        // count. With three details the 5 becomes 3 again, written
                                        // as 000003.
                                        iTotalRegistros -= 2;
                                        sbLinea.Append(iTotalRegistros.ToString().PadLeft(6, '0').Substring(0, 6));
                                        sbLinea.Append(dTotalValor.ToString().PadLeft(15, '0').Substring(0, 15) + "00");
                                        sbLinea.Append(dr["IndicadorEstado"]);
                                        sbLinea.Append(dr["Filler"].ToString().PadLeft(136, ' ').Substring(0, 136));
                                        // Adds three to give the closing line's own sequence. With
                                        // three details the 3 becomes 6, for header, three
                                        // details, 03 and 99.
                                        iTotalRegistros += 3;
                                        sbLinea.Append(iTotalRegistros.ToString().PadLeft(6, '0').Substring(0, 6));
                                        sbLinea.Append(dr["Clave"]);
                                        
                                        //Reemplaza los caracteres Especiales
                                        if (bCterEspeciales)
                                            sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);
                                            
                                        prcHerramientas.GenerarNodoGuia(dr);
                                        prcHerramientas.EscribirLinea(sbLinea, true, false, 0);
                                    }
                                }

                            }
                        }


                        // Layouts 4, 5 and 6 have no trailer; instead the totals known only after
                        // the detail loop are written back into the header.
                        if (iTipoArchivo == 4 || iTipoArchivo == 5 || iTipoArchivo == 6)
                        {                        
                            // Overwrites field 1 with the value total padded to 16 and field 2
                            // with the detail count padded to 6. For example, details of 100000
                            // and 250000 give 0000000000350000 and 000002.
                            prcHerramientas.SobreEscribir(1, Funcion.LPad(dTotalValor.ToString(), 16, '0'));
                            prcHerramientas.SobreEscribir(2, Funcion.LPad(iTotalRegistros.ToString(), 6, '0'));
                        }

                        // Terminar Archivo Plano
                        prcHerramientas.TerminarGeneracionArchivo();
                        // Runs only after TerminarGeneracionArchivo has closed the file, and
                        // stores it as TXT under this request.
                        prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT", null);                    
                        // The request is marked Terminado only after the file has been stored. An
                        // exception before this point leaves it for the catch block to mark as
                        // Error.
                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                    }
                }

                // Layout 2 has only detail lines, with no header, trailer or totals.
                if(iTipoArchivo == 2)
                {
                    cnBD = Motor.CrearConnection();
                    using (cnBD)
                    {
                        cnBD.Open();
                        prcHerramientas.inicializarGeneracionArchivo(sReportePadre, sNombreReporte, bArchivoBase);

                        using (IDbCommand cm = Motor.CrearCommand())
                        {
                            // The query does the padding itself: the document is right-padded to
                            // 15, the account to 17 and the name to 30. TipoCuenta maps C or 2 to
                            // 0 and A or 1 to 1, and the document type comes from the
                            // BANCAFETIPODOC alias. Valor is not truncated here.
                            cm.CommandText = " Select LBa.CodBanco as CodigoBanco, " +
                                            "        rpad(trim(Emp.NumDocumento),15) as NumDocumento, " +
                                            "        AliasNumero_FRTH('BANCAFETIPODOC',Emp.CodTipoDocumento) as TipoDocumento, " +
                                            "        rpad(trim(LBa.NumCuenta),17) as CuentaBeneficiario, " +
                                            "        Decode(LBa.TipoCuenta,'C','0','2','0','A','1','1','1') as TipoCuenta, " +
                                            "        rpad(trim(Emp.Apellido1)||' '||trim(Emp.Apellido2)||' '||trim(Emp.Nombre1)||' '||trim(Nombre2),30) as NombreBeneficiario, " +
                                            "        Sum(SIE.SumaIngresos-SIE.SumaEgresos) as Valor, " +
                                            "        '999' as TipoReferencia " +
                                            " From 	Empleado_TPP Emp, " +
                                            "        LiquidacionBase_TCL LBa, " +
                                            "        SumaIngresosEgresos_VICL SIE, " +
                                            "        EsquemaGrupoDet_TCL EGD, " +
                                            "        GrupoProcedenciaDet_TCL GPD " +
                                            " Where LBa.CodNomina = SIE.CodNomina " +
                                            "   And LBa.NumVinculacion = SIE.NumVinculacion " +
                                            "   And Emp.CodEmpleado = SIE.CodEmpleado " +
                                            "   And EGD.CodEsquema = SIE.CodEsquema " +
                                            "   And GPD.CodProcedencia = SIE.CodProcedencia " +
                                            "   And EGD.CodEsquemaGrupo = " + Motor.CrearParam(cm, "Esquemas") +
                                            "   And GPD.CodGrupoProcedencia = " + Motor.CrearParam(cm, "Procedencias") +
                                            "   And SIE.CodNomina = " + Motor.CrearParam(cm, "Liquidacion") +
                                            "   And LBa.CodBanco = " + Motor.CrearParam(cm, "Banco") +
                                            " Group by Emp.NumDocumento, " +
                                            "          LBa.CodBanco, " +
                                            "          Emp.CodTipoDocumento, " +
                                            "          LBa.NumCuenta, " +
                                            "          LBa.TipoCuenta, " +
                                            "          trim(Emp.Apellido1)||' '||trim(Emp.Apellido2)||' '||trim(Emp.Nombre1)||' '||trim(Nombre2)";

                            Motor.ValorParam(cm, "Esquemas", ResultadoParametro(3));
                            Motor.ValorParam(cm, "Procedencias", ResultadoParametro(4));
                            Motor.ValorParam(cm, "Liquidacion", ResultadoParametro(0));
                            Motor.ValorParam(cm, "Banco", ResultadoParametro(1));
                            cm.Connection = cnBD;

                            using (IDataReader dr = cm.ExecuteReader())
                            {
                                while (dr.Read())
                                {
                                    sbLinea.Remove(0, sbLinea.Length);
                                    
                                    sbLinea.Append(dr["CodigoBanco"]);
                                    sbLinea.Append(dr["NumDocumento"]);
                                    sbLinea.Append(dr["TipoDocumento"]);
                                    sbLinea.Append(dr["CuentaBeneficiario"]);                             
                                    sbLinea.Append(dr["TipoCuenta"]);
                                    sbLinea.Append(dr["NombreBeneficiario"]);
                                    // Left-pads the value to 13 and appends a literal .00. For
                                    // example, 150000 becomes 0000000150000.00.
                                    sbLinea.Append(dr["Valor"].ToString().PadLeft(13, '0') + ".00");
                                    sbLinea.Append(dr["TipoReferencia"]);

                                    if (bCterEspeciales)
                                        sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);

                                    prcHerramientas.GenerarNodoGuia(dr);
                                    prcHerramientas.EscribirLinea(sbLinea, true, false, 0);
                                    
                                }
                            }
                        }

                        // Same finishing order as the other layouts: close the file, store it,
                        // then mark the request as Terminado.
                        prcHerramientas.TerminarGeneracionArchivo();
                        prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT", null);                        
                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                    }
                }


                // Layout 3 writes a header, detail lines built mostly in SQL, a 03 company-account
                // record and a closing 99 record.
                if (iTipoArchivo == 3)
                {
                    cnBD = Motor.CrearConnection();
                    using (cnBD)
                    {
                        cnBD.Open();
                        prcHerramientas.inicializarGeneracionArchivo(sReportePadre, sNombreReporte, bArchivoBase);

                        //-- Cabecera
                        using (IDbCommand cm = Motor.CrearCommand())
                        {
                            // Like the layout 1 header but without the tax-id columns. Again there
                            // is no filter, so one line is written per Empresa_TPP row.
                            cm.CommandText = " Select '01' as TipoRegistro, 'RC' as RegistroControl, " +
                                             "        to_Char(" + Motor.CrearParam(cm, "FechaAbono", DbType.Date, 0) + ",'yyyymmdd') as FechaAbono, " +
                                             "        " + Motor.CrearParam(cm, "CodigoConvenio") + " as CodigoConvenio, " +
                                             "        " + Motor.CrearParam(cm, "NombreConvenio") + " as NombreConvenio, " +
                                             "        'N' as TipoPaquete, '000' as IndicadorEstado, " +
                                             "        '000001' as Secuencia, '00000' as Clave " +
                                             " From Empresa_TPP Emp";

                            Motor.ValorParam(cm, "FechaAbono", ResultadoParametro(5));
                            Motor.ValorParam(cm, "CodigoConvenio", ResultadoParametro(6));
                            Motor.ValorParam(cm, "NombreConvenio", ResultadoParametro(7));
                            cm.Connection = cnBD;

                            using (IDataReader dr = cm.ExecuteReader())
                            {
                                while (dr.Read())
                                {
                                    sbLinea.Remove(0, sbLinea.Length);

                                    sbLinea.Append(dr["TipoRegistro"]);
                                    sbLinea.Append(dr["RegistroControl"]);
                                    sbLinea.Append(dr["FechaAbono"]);
                                    // Fixed 13-character literal written right after the payment
                                    // date.
                                    sbLinea.Append("0008001431573");
                                    sbLinea.Append(dr["CodigoConvenio"].ToString().PadLeft(12, ' ').Substring(0, 12));
                                    sbLinea.Append(dr["NombreConvenio"].ToString().PadRight(15, ' ').Substring(0, 15));
                                    sbLinea.Append(dr["TipoPaquete"]);
                                    sbLinea.Append(dr["IndicadorEstado"]);
                                    sbLinea.Append(" ".PadLeft(83,' '));
                                    sbLinea.Append(dr["Secuencia"]);
                                    sbLinea.Append(dr["Clave"]);

                                    //Reemplaza los caracteres Especiales
                                    if (bCterEspeciales)
                                        sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);

                                    prcHerramientas.GenerarNodoGuia(dr);
                                    prcHerramientas.EscribirLinea(sbLinea, true, false, 0);
                                }
                            }
                        }

                        //-- Detalle
                        using (IDbCommand cm = Motor.CrearCommand())
                        {
                            // The inner query builds most of each detail record as one string, a.
                            // The outer query numbers the rows with rownum+1 padded to 6, so the
                            // first detail gets 000002, following the header's 000001. Valor is
                            // summed without truncation and is used only for the totals.
                            cm.CommandText = " Select a,lpad(rownum+1,6,0) consecutivo,b,valor from( Select '02'|| Decode(LBa.TipoCuenta,'C','CC','2','CC','A','AH','1','AH')|| Decode(LBa.TipoCuenta,'C','00013','2','00013','A','00020','1','00020')|| '005'|| lpad('100'||trim(LBa.NumCuenta),16,0)|| lpad(Sum(SIE.SumaIngresos-SIE.SumaEgresos),15,0)|| '00999'|| lpad(0,14,0)|| lpad(' ',30,' ')|| '000'|| lpad(' ',44,' ') a, '00000' b, Sum(SIE.SumaIngresos-SIE.SumaEgresos) valor " +
                                             " From Empleado_TPP Emp, " +
                                             "      LiquidacionBase_TCL LBa, " +
                                             "      SumaIngresosEgresos_VICL SIE, " +
                                             "      EsquemaGrupoDet_TCL EGD, " +
                                             "      GrupoProcedenciaDet_TCL GPD " +
                                             " Where LBa.CodNomina = SIE.CodNomina " +
                                             "   And LBa.NumVinculacion = SIE.NumVinculacion " +
                                             "   And Emp.CodEmpleado = SIE.CodEmpleado " +
                                             "   And EGD.CodEsquema = SIE.CodEsquema " +
                                             "   And GPD.CodProcedencia = SIE.CodProcedencia " +
                                             "   And EGD.CodEsquemaGrupo = " + Motor.CrearParam(cm, "Esquemas") +
                                             "   And GPD.CodGrupoProcedencia = " + Motor.CrearParam(cm, "Procedencias") +
                                             "   And SIE.CodNomina = " + Motor.CrearParam(cm, "Liquidacion") +
                                             "   And LBa.CodBanco = " + Motor.CrearParam(cm, "Banco") +
                                             " Group by LBa.TipoCuenta, LBa.NumCuenta )";

                            Motor.ValorParam(cm, "Esquemas", ResultadoParametro(3));
                            Motor.ValorParam(cm, "Procedencias", ResultadoParametro(4));
                            Motor.ValorParam(cm, "Liquidacion", ResultadoParametro(0));
                            Motor.ValorParam(cm, "Banco", ResultadoParametro(1));
                            cm.Connection = cnBD;

                            using (IDataReader dr = cm.ExecuteReader())
                            {
                                while (dr.Read())
                                {
                                    // This counter is increased here, but the sequence in layout 3
                                    // comes from the query's consecutivo column.
                                    iSecuenciaRegistro++;

                                    dTotalValor += decimal.Parse(dr["valor"].ToString());
                                    iTotalRegistros += 1;

                                    sbLinea.Remove(0, sbLinea.Length);

                                    // Record text, then its sequence, then the fixed 00000 key.
                                    sbLinea.Append(dr["a"]);
                                    sbLinea.Append(dr["consecutivo"]);
                                    sbLinea.Append(dr["b"]);

                                    //Reemplaza los caracteres Especiales
                                    if (bCterEspeciales)
                                        sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);

                                    prcHerramientas.GenerarNodoGuia(dr);
                                    prcHerramientas.EscribirLinea(sbLinea, true, false, 0);
                                }
                            }
                        }

                        //-- Pie
                        using (IDbCommand cm = Motor.CrearCommand())
                        {
                            // Same as the layout 1 03 record except that TipoTransaccion is mapped
                            // the other way: C or 2 gives 00020 and A or 1 gives 00013. The
                            // account is already padded to 16 in SQL.
                            cm.CommandText = " Select '03' as  TipoRegistro, " +
                                             "        Decode(BEm.TipoCuenta,'C','CC','2','CC','A','AH','1','AH') as TipoCuenta, " +
                                             "        Decode(BEm.TipoCuenta,'C','00020','2','00020','A','00013','1','00013') as TipoTransaccion, " +
                                             "        lpad(BEm.Cuenta,16,0) as CuentaCliente, " +
                                             "        null as NumeroGiros, null as TotalGiro, " +
                                             "        '000' as IndicadorEstado, " +
                                             "        ' ' as Filler, null as Secuencia, " +
                                             "        '00000' as Clave " +
                                             " From Empresa_TPP Emp, BancosEmpresa_TCL BEm" +
                                             " Where Emp.CodEmpresa = BEm.CodEmpresa" +
                                             " And BEm.CodBanco = " + Motor.CrearParam(cm, "Banco") +
                                             " And BEm.Cuenta = " + Motor.CrearParam(cm, "Cuenta");

                            Motor.ValorParam(cm, "Banco", ResultadoParametro(1));
                            Motor.ValorParam(cm, "Cuenta", ResultadoParametro(2));
                            cm.Connection = cnBD;

                            using (IDataReader dr = cm.ExecuteReader())
                            {
                                while (dr.Read())
                                {
                                    sbLinea.Remove(0, sbLinea.Length);
                                    sbLinea.Append(dr["TipoRegistro"]);
                                    sbLinea.Append(dr["TipoCuenta"]);
                                    sbLinea.Append(dr["TipoTransaccion"]);
                                    sbLinea.Append(dr["CuentaCliente"].ToString().PadLeft(16, '0').Substring(0, 16));
                                    sbLinea.Append(iTotalRegistros.ToString().PadLeft(6, '0').Substring(0, 6));
                                    sbLinea.Append(dTotalValor.ToString().PadLeft(15, '0').Substring(0, 15) + "00");
                                    sbLinea.Append(dr["IndicadorEstado"]);
                                    sbLinea.Append(" ".PadLeft(88,' '));
                                    // Same sequence arithmetic as layout 1: with three details the
                                    // count becomes 5, written as this record's sequence.
                                    iTotalRegistros += 2;
                                    sbLinea.Append(iTotalRegistros.ToString().PadLeft(6, '0').Substring(0, 6));
                                    sbLinea.Append(dr["Clave"]);

                                    //Reemplaza los caracteres Especiales
                                    if (bCterEspeciales)
                                        sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);

                                    prcHerramientas.GenerarNodoGuia(dr);
                                    prcHerramientas.EscribirLinea(sbLinea, true, false, 0);
                                }
                            }

                        }

                        using (IDbCommand cm = Motor.CrearCommand())
                        {
                            // One row from Dual, so exactly one closing 99 record.
                            cm.CommandText = " Select '99' as TipoRegistro, " +
                                             "        'RF' as TipoRegistroRF, " +
                                             "        '000001' as GirosXEmpresa, " +
                                             "        null as TotalGiro, " +
                                             "        null as NumeroGiros, null as TotalGiro, " +
                                             "        '000' as IndicadorEstado, " +
                                             "        ' ' as Filler, null as Secuencia, " +
                                             "        '00000' as Clave " +
                                             " From Dual";

                            cm.Connection = cnBD;

                            using (IDataReader dr = cm.ExecuteReader())
                            {
                                while (dr.Read())
                                {
                                    sbLinea.Remove(0, sbLinea.Length);
                                    sbLinea.Append(dr["TipoRegistro"]);
                                    sbLinea.Append(dr["TipoRegistroRF"]);
                                    sbLinea.Append(dr["GirosXEmpresa"]);
                                    sbLinea.Append(dTotalValor.ToString().PadLeft(15, '0').Substring(0, 15) + "00");
                                    // Restores the detail count for the count field and then adds
                                    // three for the closing sequence. With three details it writes
                                    // 000003 and then 000006.
                                    iTotalRegistros -= 2;
                                    sbLinea.Append(iTotalRegistros.ToString().PadLeft(6, '0').Substring(0, 6));
                                    sbLinea.Append(dTotalValor.ToString().PadLeft(15, '0').Substring(0, 15) + "00");
                                    sbLinea.Append(dr["IndicadorEstado"]);
                                    sbLinea.Append(" ".PadLeft(86,' '));
                                    iTotalRegistros += 3;
                                    sbLinea.Append(iTotalRegistros.ToString().PadLeft(6, '0').Substring(0, 6));
                                    sbLinea.Append(dr["Clave"]);

                                    //Reemplaza los caracteres Especiales
                                    if (bCterEspeciales)
                                        sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);

                                    prcHerramientas.GenerarNodoGuia(dr);
                                    prcHerramientas.EscribirLinea(sbLinea, true, false, 0);
                                }
                            }

                        }

                        // Same closing order as the other branches: close the file, store it, then
                        // mark the request as Terminado.
                        prcHerramientas.TerminarGeneracionArchivo();
                        prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT", null);
                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                    }
                }

            }
            catch (Exception ex)
            {
                // Reports the exception, then stores its full text as the request's error state,
                // so a failed run never reaches Terminado.
                UtilHG.EventoCatch(ex);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                // Checks the state because the connection may never have been opened, for example
                // when parameter parsing fails first. It may also already be closed by its using
                // block.
                if (cnBD != null && cnBD.State == ConnectionState.Open)
                    cnBD.Close();
            }
        }

        /// <summary>
        /// Inicia el Proceso
        /// </summary>
        /// <param name="ParamXML">Parametros del proceso en XML.</param>
        /// <param name="pCodPeticion">Código de la Peticion.</param>
        /// <param name="CterEspeciales">Determina si reemplaza los caracteres Especiales.</param>
        /// <param name="ArchivoBase">Determina si inserta en la tabla ArchivoPlano.</param>
        public void Inicializar(String ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            // Each value is stored before Ejecutar runs; ResultadoParametro depends on sParamXML
            // and every state change depends on CodPeticion.
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;

            // Creates a new request updater and moves the request to Proceso before any file work
            // starts.
            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }
        
        /// <summary>
        /// Retorna el valor del parametro. 
        /// </summary>
        /// <param name="iIndex">Indice de la posición en la XML.</param>
        /// <returns>Retorna el valor del parametro pedido.</returns>
        private object ResultadoParametro(int iIndex)
        {            
            // Reads parameter iIndex by position from the Param children of Params under the first
            // PeticionReporte element. It returns a DateTime when TipoDato is F and the raw text
            // otherwise.
            decimal CodPCampo;
            object vValor;
            string sTipoDato;

            // The XML is parsed again on every call, so each lookup is independent and always
            // reflects the current sParamXML.
            XmlDocument oXmlDoc = new XmlDocument();
            oXmlDoc.LoadXml(sParamXML);

            // Takes the first PeticionReporte element. If there is none, the indexer yields null
            // and the next line throws, which Ejecutar catches.
            XmlNode xnList = oXmlDoc.GetElementsByTagName("PeticionReporte")[0];
            // An index past the last Param yields null from the node list, so the Cod lookup below
            // throws.
            XmlNode xnParams = xnList.SelectSingleNode("Params").SelectNodes("Param")[iIndex];

            // Cod must parse as a decimal, or a FormatException goes up to the caller.
            CodPCampo = decimal.Parse(xnParams.SelectSingleNode("Cod").InnerText);

            sTipoDato = xnParams.SelectSingleNode("TipoDato").InnerText.ToString();
            // Dates must be written as yyyy/MM/dd, for example 2020/01/31. Any other format makes
            // ParseExact throw.
            if (sTipoDato == "F")
                vValor = DateTime.ParseExact(xnParams.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                vValor = xnParams.SelectSingleNode("Valor").InnerText.ToString();

            // Callers either bind this object as a command parameter or call ToString on it. The
            // layout selector, for example, is parsed with int.Parse.
            return vValor;
        }
    }
}
