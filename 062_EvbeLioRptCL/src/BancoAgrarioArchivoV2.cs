/*
 * Builds a pipe-separated payment flat file from payroll liquidation data, driven by positional
 * parameters read from a request XML. Inicializar must run first to store that XML, the request
 * code and two flags; Ejecutar then writes a column-name line and a totals line filled with runs
 * of '*'. It then queries net pay per employee account and writes one record per row in one of
 * five layouts, taking a guardian's document and account from traerTutor when one is active.
 * Per-row sums are kept in locals so the starred totals fields can be overwritten through
 * SobreEscribir. Each stage reports progress and the final or error state through PeticionBD.
 */
using System;
using System.Xml;
using System.Data;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using System.Text;

namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// The fields below are shared between Inicializar and Ejecutar, so one instance carries one
    /// request's parameters and flags from the first call into the second.
    /// </summary>
    public class BancoAgrarioArchivoV2 : BaseBD, IArchivosPLanos
    {
        
        /// <summary>
        /// Owns the output file: every line goes through EscribirLinea, the totals fields are
        /// patched with SobreEscribir, and the finished file is stored by InsertarArchivoPlano.
        /// </summary>
        HerramientasReportes prcHerramientas;
        /// <summary>
        /// Kept as a field so the finally block in Ejecutar can still reach the connection;
        /// traerTutor declares a local of the same name, which hides this field inside that method.
        /// </summary>
        IDbConnection cnBD;
        /// <summary>
        /// Status writer for the request identified by CodPeticion; each stage of Ejecutar records
        /// its progress text here, and failures record the exception text.
        /// </summary>
        PeticionBD bdPeticion;
        UtilHG Funcion;
        /// <summary>
        /// Empty until Inicializar stores the request XML; ResultadoParametro loads it again on
        /// every call, so it must hold well-formed XML before Ejecutar runs.
        /// </summary>
        private String sParamXML = "";
        private long CodPeticion;
        UtilRptBD Util;
        /// <summary>
        /// When true, every line passes through ReemplazarCaracteresEspeciales just before it is
        /// written, including the header, the totals line, the blank line and each record.
        /// </summary>
        bool bCterEspeciales;
        /// <summary>
        /// Passed both to inicializarGeneracionArchivo and to InsertarArchivoPlano, so the same
        /// choice applies when the file is started and when it is stored.
        /// </summary>
        bool bArchivoBase;
        /// <summary>
        /// Builds the helpers on the Motor held by BaseBD; no parameters or request code are set
        /// here, which is why Inicializar has to be called before Ejecutar.
        /// </summary>
        public BancoAgrarioArchivoV2(Motor MotorBD)
            : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);
        }

        /// <summary>
        /// Ignores its argument and runs the same generation as the parameterless overload.
        /// </summary>
        public void Ejecutar(Object o)
        {
            Ejecutar();
        }
        /// <summary>
        /// Runs the whole generation in a fixed order: open the file, write the header and totals
        /// lines, write a blank line, write one record per query row, patch totals, close the file,
        /// store it, and mark the request finished. Any exception stops the sequence and marks the
        /// request as failed.
        /// </summary>
        public void Ejecutar()
        {


            String sTipoProd = "BancoAgrario";
            String sProceso = "BancoAgrario";
            String sSeparador = "|";
            String sMensaje = "";
            String TipoPago = "0";
            String NroCuenta = "0";
            Decimal CodBanco = 0;
            Decimal TotDebito = 0;
            Decimal NroRegistros = 0;
            long iNroLinea = 0;
            StringBuilder Linea;
            bool Logico = true;
            string ValorPago;

            string NoNegativo;
            String NomDoc = "";
            string OficinaExpide;
            int iCodTipoFormato;
            Decimal OficinaDestino = 0;
            Decimal ValorIva = 0;
            Decimal ValorComision = 0;
            string CodConvenio;
            Decimal VrTotal = 0;
            Decimal VrTotal2=0;
            decimal ValorComisionTotal=0 ;
            decimal ValorIvaTotal=0;
            decimal SumaDocumentos = 0;
            Decimal Primero = 0;
            Decimal OficinaCta = 0;


            // Configuration entry 101, defaulting to "N"; only the values "S", "C" and "N" are
            // checked further down.
            NoNegativo = Motor.LeerConfiguracion(101, "N");
            try
            {
                // Marks the request as running before any database work, so a failure after this
                // point can be told apart from one that never started.
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
                // The using block disposes the connection on exit; the same object stays in the
                // cnBD field for the finally block.
                using (cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();
                    // Must run before the first EscribirLinea call, since it receives the product
                    // and process names and the bArchivoBase flag for the file about to be
                    // written.
                    prcHerramientas.inicializarGeneracionArchivo(sTipoProd, sProceso, bArchivoBase);
                    // Parameter 10 selects the layout; a non-numeric value makes int.Parse throw,
                    // which the catch block turns into an error state for the request.
                    iCodTipoFormato = int.Parse(ResultadoParametro(10).ToString());

                    // Only layouts 1 to 5 get the header and totals lines; any other number skips
                    // both and goes straight to the blank line and the detail records.
                    if (iCodTipoFormato == 1 || iCodTipoFormato == 2 || iCodTipoFormato == 3 || iCodTipoFormato == 4 || iCodTipoFormato == 5)
                    {
                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Encabezado");
                        // Twenty-five column names, each followed by the separator, so the header
                        // line ends with a trailing "|".
                        Linea = new StringBuilder();
                        Linea.Append("OFIEXPIDE" + sSeparador);
                        Linea.Append("FECHAGIRO" + sSeparador);
                        Linea.Append("OFIDESTI" + sSeparador);
                        Linea.Append("TIPO_DOC_SOLIC" + sSeparador);
                        Linea.Append("NUM_DOC_SOLIC" + sSeparador);
                        Linea.Append("DIG_VERIF_NIT_SOLIC" + sSeparador);
                        Linea.Append("APELLIDOS_SOLIC" + sSeparador);
                        Linea.Append("NOMBRE_SOLIC" + sSeparador);
                        Linea.Append("DIRECCION_SOLIC" + sSeparador);
                        Linea.Append("TEL_SOLIC" + sSeparador);
                        Linea.Append("TIPO_DOC_BENEF" + sSeparador);
                        Linea.Append("NUM_DOC_BENEF" + sSeparador);
                        Linea.Append("DIG_VERIF_NIT_BENEF" + sSeparador);
                        Linea.Append("APELLIDOS_BENEF" + sSeparador);
                        Linea.Append("NOMBRE_BENEF" + sSeparador);
                        Linea.Append("DIRECCION_BENEF" + sSeparador);
                        Linea.Append("TEL_BENEF" + sSeparador);
                        Linea.Append("TIPO_BENEFI" + sSeparador);
                        Linea.Append("COD_FORMA_PAGO" + sSeparador);
                        Linea.Append("NUM_CTA" + sSeparador);
                        Linea.Append("VALOR_GIRO" + sSeparador);
                        Linea.Append("VALOR_COMIS" + sSeparador);
                        Linea.Append("VALOR_PORTE" + sSeparador);
                        Linea.Append("VALOR_IVA" + sSeparador);
                        Linea.Append("COD_CONVENIO" + sSeparador);

                        if (bCterEspeciales)
                            Linea = prcHerramientas.ReemplazarCaracteresEspeciales(Linea);
                        // The header is written with the running line counter, and the returned
                        // value is carried into the totals write below.
                        iNroLinea = prcHerramientas.EscribirLinea(Linea, true, false, iNroLinea);

                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Totales");

                        

                        // Totals line for layouts 1 and 3: the "9999" marker, then runs of '*'
                        // whose widths (18, 10, 15, 20, 15, 15, 15) match the PadLeft widths used
                        // for SobreEscribir positions 1 to 7 further down.
                        if (iCodTipoFormato == 1 ||iCodTipoFormato==3 )
                        {
                            Linea = new StringBuilder();

                            Linea.Append("9999" + sSeparador);
                            Linea.Append("*".PadLeft(18, '*') + sSeparador);
                            Linea.Append("*".PadLeft(10, '*') + sSeparador);
                            // Runs of bare separators here and below leave empty columns between
                            // the starred fields.
                            Linea.Append("|||||||" + sSeparador);
                            Linea.Append("*".PadLeft(15, '*') + sSeparador);
                            Linea.Append("||||||" + sSeparador);
                            Linea.Append("*".PadLeft(20, '*') + sSeparador);
                            Linea.Append("*".PadLeft(15, '*') + sSeparador);
                            Linea.Append("*".PadLeft(15, '*') + sSeparador);
                            Linea.Append(sSeparador);
                            Linea.Append("*".PadLeft(15, '*') + sSeparador);
                            Linea.Append(sSeparador);

                        }

                        // Layout 2 keeps only four starred fields (18, 10, 15, 15), matching
                        // SobreEscribir positions 1 to 4 for that layout.
                        if (iCodTipoFormato == 2)
                        {
                            Linea = new StringBuilder();

                            Linea.Append("9999" + sSeparador);
                            Linea.Append("*".PadLeft(18, '*') + sSeparador);
                            Linea.Append("*".PadLeft(10, '*') + sSeparador);
                            Linea.Append("|");
                            Linea.Append("*".PadLeft(15, '*') + sSeparador);
                            Linea.Append("|||||||||||||||");
                            Linea.Append("*".PadLeft(15, '*') + sSeparador);
                            Linea.Append("||||");
                        }

                        // Layout 4 uses narrower starred fields (3, 6, 10, 13, 12) and writes its
                        // commission, postage and IVA totals as the fixed text "0,00".
                        if (iCodTipoFormato == 4)
                        {
                            Linea = new StringBuilder();

                            Linea.Append("9999" + sSeparador);
                            Linea.Append("*".PadLeft(3, '*') + sSeparador);
                            Linea.Append("*".PadLeft(6, '*') + sSeparador);
                            Linea.Append("||||||||");
                            Linea.Append("*".PadLeft(10, '*') + sSeparador);
                            Linea.Append("|||||||");
                            Linea.Append("*".PadLeft(13, '*') + sSeparador);
                            Linea.Append("*".PadLeft(12, '*') + sSeparador);
                            Linea.Append("0,00" + sSeparador);
                            Linea.Append("0,00" + sSeparador);
                            Linea.Append("0,00" + sSeparador);
                            Linea.Append(sSeparador);
                        }

                        // Layout 5 has the same starred widths as layouts 1 and 3, but its last
                        // field has no trailing separator, and its values are patched only after
                        // the detail loop.
                        if (iCodTipoFormato == 5)
                        {
                            Linea = new StringBuilder();

                            Linea.Append("9999" + sSeparador);
                            Linea.Append("*".PadLeft(18, '*') + sSeparador);//NroRegistros
                            Linea.Append("*".PadLeft(10, '*') + sSeparador);
                            Linea.Append("|||||||" + sSeparador);
                            Linea.Append("*".PadLeft(15, '*') + sSeparador);
                            Linea.Append("||||||" + sSeparador);
                            Linea.Append("*".PadLeft(20, '*') + sSeparador);
                            Linea.Append("*".PadLeft(15, '*') + sSeparador);
                            Linea.Append("*".PadLeft(15, '*') + sSeparador);
                            Linea.Append(sSeparador);
                            Linea.Append("*".PadLeft(15, '*'));


                        }


                        if (bCterEspeciales)
                            Linea = prcHerramientas.ReemplazarCaracteresEspeciales(Linea);

                        // sKomodin is set to "*" right before the totals line is written, and this
                        // is the only EscribirLinea call that passes true as its third argument.
                        prcHerramientas.sKomodin = "*";
                        iNroLinea = prcHerramientas.EscribirLinea(Linea, true, true, iNroLinea);

                        // Each value is padded to the width of its starred field: with 42 rows,
                        // NroRegistros gives "000000000000000042" (18 characters). Amounts are
                        // padded to 12 and given ",00", which makes 15. PadLeft never shortens, so
                        // a longer value comes out wider than its field.
                        if (iCodTipoFormato == 1 || iCodTipoFormato==3)
                        {
                            // Layouts 1 to 4 call SobreEscribir here, before the detail query
                            // runs; layout 5 waits until after the loop.
                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "SobreEcribirLineas");
                        prcHerramientas.SobreEscribir(1, NroRegistros.ToString().PadLeft(18, '0'));
                        prcHerramientas.SobreEscribir(2, OficinaDestino.ToString().PadLeft(10, '0'));
                        prcHerramientas.SobreEscribir(3, SumaDocumentos.ToString().PadLeft(15, '0'));
                        prcHerramientas.SobreEscribir(4, VrTotal2.ToString().PadLeft(20, '0'));
                        // 12 padded digits plus ",00" make 15 characters, the width of the fifth
                        // starred field in layouts 1 and 3.
                        prcHerramientas.SobreEscribir(5, TotDebito.ToString().PadLeft(12, '0') + ",00");
                        prcHerramientas.SobreEscribir(6, ValorComisionTotal.ToString().PadLeft(12, '0') + ",00");
                        prcHerramientas.SobreEscribir(7, ValorIvaTotal.ToString().PadLeft(12, '0') + ",00");
                        }

                        // Layout 2 patches four positions; its debit total uses the same 12 + 3 =
                        // 15 characters as its fourth starred field.
                        if (iCodTipoFormato == 2)
                        {
                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "SobreEcribirLineas");
                            prcHerramientas.SobreEscribir(1, NroRegistros.ToString().PadLeft(18, '0'));
                            prcHerramientas.SobreEscribir(2, OficinaDestino.ToString().PadLeft(10, '0'));
                            prcHerramientas.SobreEscribir(3, SumaDocumentos.ToString().PadLeft(15, '0'));
                            prcHerramientas.SobreEscribir(4, TotDebito.ToString().PadLeft(12, '0') + ",00");

                        }
                        // Layout 4 widths: 3, 6, 10 and 13 digits, and 9 digits plus ",00" for the
                        // 12-character fifth field.
                        if (iCodTipoFormato == 4)
                        {
                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "SobreEcribirLineas");
                            prcHerramientas.SobreEscribir(1, NroRegistros.ToString().PadLeft(3, '0'));
                            prcHerramientas.SobreEscribir(2, OficinaDestino.ToString().PadLeft(6, '0'));
                            prcHerramientas.SobreEscribir(3, SumaDocumentos.ToString().PadLeft(10, '0'));
                            prcHerramientas.SobreEscribir(4, VrTotal2.ToString().PadLeft(13, '0'));
                            prcHerramientas.SobreEscribir(5, TotDebito.ToString().PadLeft(9, '0') + ",00");
                        }
                    }

                    // A blank line written with line number 0; it comes after the header and
                    // totals and before any detail record.
                    Linea = new StringBuilder();
                    Linea.Append(""); //Linea final
                    if (bCterEspeciales)
                        Linea = prcHerramientas.ReemplazarCaracteresEspeciales(Linea);
                    // Layout 5 writes no blank line.
                    if(iCodTipoFormato != 5)
                     prcHerramientas.EscribirLinea(Linea, true, false, 0);


                    // The detail query returns one row per employee and account, with income and
                    // deductions summed over the liquidation.
                    using (IDbCommand cmd = Motor.CrearCommand(cnBD))
                    {
                        // The code below reads these columns by position: 0 employee code, 1
                        // document number, 2 document type, 4 to 7 surnames and names, 8 to 10
                        // bank, account type and account number, 11 and 12 summed income and
                        // deductions, 13 and 14 company tax id and check digit, 15 and 16 employee
                        // address and phone, 17 to 19 company name, address and phone. Reordering
                        // the select list breaks those indexes. Company 1 is fixed, and the Exists
                        // clause keeps only rows whose scheme, origin and bank belong to the
                        // chosen groups.
                        cmd.CommandText = "Select e.CodEmpleado, e.NumDocumento, e.CodTipoDocumento, ev.Empleado, e.Apellido1, e.Apellido2, e.Nombre1, e.Nombre2, lb.CodBanco, lb.TipoCuenta, lb.NumCuenta, Sum(s.SumaIngresos), Sum(s.SumaEgresos), ep.NitEmpresa, ep.DigitoVerificacion, e.Direccion, e.Telefono, ep.Empresa, ep.Direccion, ep.Telefono," +
                                            Motor.Sql.Owner() + "  AliasNumero_FRTH('BANAGRTIPDOC', e.CodTipoDocumento) AS TipoDoc, " +
                                            Motor.Sql.Owner() + "  AliasNumero_FRTH('BANAGRTIPCUENT', lb.TipoCuenta) AS TipoCuen " +
                                            " From Empleado_TPP e, Empleado_VIPP ev, Vinculacion_TPP v, VinculacionDet_TPP vd, LiquidacionBase_TCL lb, SumIngresosEgresos_VICL s, Banco_TH b, Empresa_TPP ep" +
                                            " Where vd.NumVinculacion=lb.NumVinculacion And vd.VinculacionDet=lb.VinculacionDet And v.NumVinculacion=lb.NumVinculacion And e.CodEmpleado=v.CodEmpleado And ev.CodEmpleado=e.CodEmpleado And s.CodNomina=lb.CodNomina And s.NumVinculacion=lb.NumVinculacion And b.CodBanco=lb.CodBanco" +
                                            " And ep.CodEmpresa=1" +
                                            " And lb.CodNomina=" + Motor.CrearParam(cmd, "Liquidacion") + " And vd.CodCentroCosto like " + Motor.CrearParam(cmd, "CentroCosto") +
                                            " And Exists( " +
                                            " Select 'X' From EsquemaGrupoDet_TCL eg,GrupoProcedenciaDet_TCL gp,BancoGrupoDet_TCL bg " +
                                            " Where eg.CodEsquema=vd.CodEsquema And gp.CodProcedencia=s.CodProcedencia And bg.CodBanco=lb.CodBanco " +
                                            " And eg.CodEsquemaGrupo=" + Motor.CrearParam(cmd, "Esquemas") +
                                            "  And gp.CodGrupoProcedencia=" + Motor.CrearParam(cmd, "Procedencias") +
                                            "  And bg.CodBancoGrupo=" + Motor.CrearParam(cmd, "BancoGrupo") +
                                            " ) Group by e.CodEmpleado, e.NumDocumento, e.CodTipoDocumento, ev.Empleado, e.Apellido1, e.Apellido2, e.Nombre1, e.Nombre2, lb.CodBanco, lb.TipoCuenta, lb.NumCuenta, ep.NitEmpresa, ep.DigitoVerificacion, e.Direccion, e.Telefono, ep.Empresa, ep.Direccion, ep.Telefono";

                        // Parameters 0 to 4 of the request XML are bound by position, so the order
                        // of Param nodes in the request must match these indexes.
                        Motor.ValorParam(cmd, "Liquidacion", ResultadoParametro(0)); //numero de liquidacion
                        Motor.ValorParam(cmd, "Esquemas", ResultadoParametro(1)); //empleados x esquema
                        Motor.ValorParam(cmd, "Procedencias", ResultadoParametro(2)); //empleados x procedencia
                        // Compared with LIKE, so this value can be a pattern rather than a single
                        // cost centre.
                        Motor.ValorParam(cmd, "CentroCosto", ResultadoParametro(3));
                        Motor.ValorParam(cmd, "BancoGrupo", ResultadoParametro(4));

                        using (IDataReader reader = cmd.ExecuteReader())
                        {
                            // Parameters 5 to 9 are read once, before the loop, so the date,
                            // issuing office, agreement code, commission and IVA are the same on
                            // every record.
                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle");
                            // Goes through ToString and DateTime.Parse, so it accepts either the
                            // DateTime returned for a TipoDato "F" parameter or a plain date
                            // string.
                            DateTime dFechaResgistro = DateTime.Parse(ResultadoParametro(5).ToString());
                            OficinaExpide = ResultadoParametro(6).ToString();
                            CodConvenio = ResultadoParametro(7).ToString();
                            ValorComision = decimal.Parse(ResultadoParametro(8).ToString());
                            ValorIva = decimal.Parse(ResultadoParametro(9).ToString());
                            // Each pass builds one record; a row that fails validation writes an
                            // error message line instead of a record.
                            while (reader.Read())
                            {
                                // Looks up an active guardian bank record keyed by the row's
                                // NUMDOCUMENTO value, which traerTutor compares against
                                // CODEMPLEADO; all seven strings come back empty when nothing
                                // matches.
                                Tuple<String, String, String, String, String, String, String> tutor= traerTutor(reader["NUMDOCUMENTO"].ToString());
                                String NroCuentabansoc = tutor.Item1;
                                string CodBancoTutor = tutor.Item2;
                                string CuentaTutorTipo = tutor.Item3;
                                string CedulaTutor = tutor.Item4;
                                string CodTipoDocumentoTutor= tutor.Item5;
                                string NombreTutor = tutor.Item6;
                                string ApellidoTutor = tutor.Item7;


                                Linea = new StringBuilder();

                                // Nvl substitutes "0" for empty bank, account type and account
                                // number columns before they are parsed or copied.
                                CodBanco = decimal.Parse(Funcion.Nvl(reader, 8, "0").ToString());
                                TipoPago = Funcion.Nvl(reader, 9, "0").ToString();
                                NroCuenta = Funcion.Nvl(reader, 10, "0").ToString();
                                // Joins the two surnames and two names with spaces; the outer Trim
                                // removes leading or trailing spaces left when parts are missing.
                                NomDoc = (reader.GetValue(4).ToString().Trim() + " " + reader.GetValue(5).ToString().Trim() + " " + reader.GetValue(6).ToString().Trim() + " " + reader.GetValue(7).ToString().Trim()).Trim();
                                // Net pay is income minus deductions, cut to whole units toward
                                // zero: 1500000.75 - 200000.20 = 1300000.55 becomes 1300000, and
                                // -5.7 becomes -5. The records then add ",00" to this integer.
                                VrTotal = decimal.Parse(reader.GetValue(11).ToString()) - decimal.Parse(reader.GetValue(12).ToString());
                                VrTotal = decimal.Truncate(VrTotal);

                                // Counts every row, including rows later rejected for a
                                // non-numeric document, and this count is what fills the first
                                // totals field.
                                NroRegistros++;
                                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + NroRegistros.ToString());

                                bool iBndNroCTA = false;

                                // A non-numeric account is not rejected: the flag is set and the
                                // text "ERROR - Numero Invalido:" is put in front of it, and that
                                // text goes into the record's account column.
                                if (!Validar.EsNumero(reader.GetValue(10).ToString()))
                                {
                                    iBndNroCTA = true;
                                    NroCuenta = "ERROR - Numero Invalido:" + NroCuenta;
                                }

                                Logico = true;
                                // A non-numeric document number rejects the row: no record is
                                // built, and ErrorControlado writes sMensaje with the employee
                                // code in its place.
                                if (!Validar.EsNumero(reader.GetString(1)))
                                {
                                    Logico = false;
                                    sMensaje = "El campo numdocumento debe ser numerico, por favor verificar datos. Empleado=" + reader.GetValue(0)?.ToString();
                                }

                                // For a rejected row the empty Linea is still written after the
                                // message line, and none of the totals change.
                                if (Logico)
                                {
                                    if (!iBndNroCTA)
                                    {
                                        // Layout 5 takes the office from the four characters
                                        // starting at position 2 of the account; Nvl turns an
                                        // empty slice into "0" before parsing.
                                        if (iCodTipoFormato == 5)
                                        {
                                            OficinaCta = decimal.Parse(Funcion.Nvl(Funcion.Substr(NroCuenta, 2, 4), "0").ToString());
                                        }
                                        else
                                        {
                                            // For the other layouts the first digit of the account
                                            // picks where the office starts: the Decode arguments
                                            // pair 4, 0 and 3 with 2 and end with 1. For account
                                            // "40123456789", the digit 4 gives start 2, and the
                                            // four characters from there, "0123", parse to 123.
                                            Primero = decimal.Parse(Funcion.Substr(NroCuenta, 1, 1));
                                            Primero = decimal.Parse(Funcion.Decode(Primero, 4, 2, 0, 2, 3, 2, 1).ToString());
                                            OficinaCta = decimal.Parse(Funcion.Substr(NroCuenta, int.Parse(Primero.ToString()), 4));
                                            OficinaCta = decimal.Parse(Funcion.Nvl(OficinaCta, 0).ToString());
                                        }
                                    }
                                    else
                                    {
                                        // For an invalid account the same steps run on the literal
                                        // "0" in place of the account.
                                        Primero = decimal.Parse(Funcion.Substr("0", 1, 1));
                                        Primero = decimal.Parse(Funcion.Decode(Primero, 4, 2, 0, 2, 3, 2, 1).ToString());
                                        OficinaCta = decimal.Parse(Funcion.Substr("0", int.Parse(Primero.ToString()), 4));
                                        OficinaCta = decimal.Parse(Funcion.Nvl(OficinaCta, 0).ToString());
                                    }
                                    // ValorPago depends on NoNegativo: with "S", payment types G
                                    // and 3 get twelve blanks; with "C" they get twelve zeros;
                                    // otherwise, and always for "N", it is the account left-padded
                                    // with zeros to 12.
                                    if (NoNegativo == "S")
                                        ValorPago = Funcion.Decode(TipoPago, "G", Funcion.LPad(" ", 12, ' '), "3", Funcion.LPad(" ", 12, ' '), Funcion.LPad(NroCuenta, 12, '0')).ToString();
                                    if (NoNegativo == "C")
                                        ValorPago = Funcion.Decode(TipoPago, "G", Funcion.LPad("0", 12, '0'), "3", Funcion.LPad("0", 12, '0'), Funcion.LPad(NroCuenta, 12, '0')).ToString();
                                    if (NoNegativo == "N")
                                        ValorPago = Funcion.LPad(NroCuenta, 12, '0');

                                    // Layouts 1 and 2 share one record layout with 25 columns in
                                    // header order, ending with the agreement code and no trailing
                                    // separator.
                                    if (iCodTipoFormato == 1 || iCodTipoFormato == 2)
                                    {
                                        Linea.Append(OficinaExpide + sSeparador);
                                        Linea.Append(dFechaResgistro.ToString("yyyy/MM/dd") + sSeparador);
                                        // The office is left-padded to four digits, so 123 becomes
                                        // "0123".
                                        Linea.Append(Funcion.LPad(OficinaCta.ToString(), 4, '0') + sSeparador);
                                        // The requester fields come from the company: fixed type
                                        // "02", tax id, check digit, then the company name cut to
                                        // 25 and again to 19 characters, its address cut to 30 and
                                        // its phone cut to 10.
                                        Linea.Append("02" + sSeparador);
                                        Linea.Append(reader.GetValue(13).ToString().Trim() + sSeparador);
                                        Linea.Append(reader.GetValue(14)?.ToString() + sSeparador);
                                        Linea.Append(Funcion.Substr(reader.GetValue(17).ToString(), 1, 25) + sSeparador);
                                        Linea.Append(Funcion.Substr(reader.GetValue(17).ToString(), 1, 19) + sSeparador);
                                        Linea.Append(Funcion.Substr(reader.GetValue(18).ToString(), 1, 30) + sSeparador);
                                        Linea.Append(Funcion.Substr(reader.GetValue(19).ToString(), 1, 10) + sSeparador);

                                        // With no guardian account, the beneficiary is the
                                        // employee; otherwise the guardian's document type, number
                                        // and names are used.
                                        if (String.IsNullOrEmpty(NroCuentabansoc))
                                        {
                                            // Util.AliasNumero maps the document type under
                                            // "BANAGRA_TIPODOC" with "0" as its fallback, and the
                                            // result is padded to two digits.
                                            Linea.Append(Funcion.LPad(Util.AliasNumero("BANAGRA_TIPODOC", reader.GetValue(2).ToString(), "0"), 2, '0') + sSeparador);
                                            // Document number left-padded with zeros to 11:
                                            // "52123456" becomes "00052123456".
                                            Linea.Append(Funcion.LPad(reader.GetString(1), 11, '0') + sSeparador);
                                            // The beneficiary check digit is always written as
                                            // "0".
                                            Linea.Append("0" + sSeparador);
                                            Linea.Append((reader.GetValue(4).ToString().Trim() + " " + reader.GetValue(5).ToString().Trim()).Trim() + sSeparador);
                                            Linea.Append((reader.GetValue(6).ToString().Trim() + " " + reader.GetValue(7).ToString().Trim()).Trim() + sSeparador);
                                        }
                                        else
                                        {
                                            Linea.Append(Funcion.LPad(Util.AliasNumero("BANAGRA_TIPODOC", CodTipoDocumentoTutor, "0"), 2, '0') + sSeparador);
                                            Linea.Append(Funcion.LPad(CedulaTutor, 11, '0') + sSeparador);
                                            Linea.Append("0" + sSeparador);
                                            Linea.Append((ApellidoTutor).Trim() + sSeparador);
                                            Linea.Append((NombreTutor).Trim() + sSeparador);
                                        }

                                        // The employee address is replaced with the company
                                        // address when it is the text "ND".
                                        Linea.Append(Funcion.Decode(reader.GetValue(15).ToString(), "ND", reader.GetValue(18).ToString(), reader.GetValue(15).ToString())?.ToString() + sSeparador);
                                        // A null employee phone becomes "ND" through Nvl, so a
                                        // missing phone and the literal "ND" both end up as the
                                        // company phone.
                                        Linea.Append(Funcion.Decode(Funcion.Nvl(reader, 16, "ND").ToString(), "ND", reader.GetValue(19).ToString(), Funcion.Nvl(reader, 16, "ND").ToString())?.ToString() + sSeparador);
                                        // TIPO_BENEFI is the fixed value "1" on every record.
                                        Linea.Append("1" + sSeparador);

                                        if (String.IsNullOrEmpty(NroCuentabansoc))
                                        {
                                            // The account-type code goes to Decode with the
                                            // argument pairs A/3, C/2, G/1, 1/3, 2/2, 3/1; the
                                            // guardian branch passes the guardian's account type
                                            // through the same pairs.
                                            Linea.Append(Funcion.Decode(TipoPago, "A", "3", "C", "2", "G", "1", "1", "3", "2", "2", "3", "1")?.ToString() + sSeparador);
                                            Linea.Append(NroCuenta + sSeparador);
                                        }
                                        else
                                        {
                                            Linea.Append(Funcion.Decode(CuentaTutorTipo, "A", "3", "C", "2", "G", "1", "1", "3", "2", "2", "3", "1")?.ToString() + sSeparador);
                                            Linea.Append(NroCuentabansoc + sSeparador);
                                        }



                                        // Amounts are written as integer text plus ",00"; postage
                                        // is always "0,00". The commission and IVA are the raw
                                        // parameter text with ",00" added, so a parameter like
                                        // "1500" gives "1500,00".
                                        Linea.Append(VrTotal.ToString() + ",00" + sSeparador);
                                        Linea.Append(ValorComision.ToString() + ",00" + sSeparador);
                                        Linea.Append("0,00" + sSeparador);
                                        Linea.Append(ValorIva.ToString() + ",00" + sSeparador);
                                        Linea.Append(CodConvenio);
                                    }

                                    // Layout 3 differs from 1 and 2: it writes no document-type
                                    // column, puts the fixed "01" after the company phone, builds
                                    // names by joining the two parts with no space and cutting
                                    // them to 25 and 19 characters, and leaves address and phone
                                    // empty.
                                    if (iCodTipoFormato == 3)
                                    {
                                        Linea.Append(OficinaExpide + sSeparador);
                                        Linea.Append(dFechaResgistro.ToString("yyyy/MM/dd") + sSeparador);
                                        Linea.Append(Funcion.LPad(OficinaCta.ToString(), 4, '0') + sSeparador);
                                        Linea.Append("02" + sSeparador);
                                        Linea.Append(reader.GetValue(13).ToString().Trim() + sSeparador);
                                        Linea.Append(reader.GetValue(14)?.ToString() + sSeparador);
                                        Linea.Append(Funcion.Substr(reader.GetValue(17).ToString(), 1, 25) + sSeparador);
                                        Linea.Append(Funcion.Substr(reader.GetValue(17).ToString(), 1, 19) + sSeparador);
                                        Linea.Append(Funcion.Substr(reader.GetValue(18).ToString(), 1, 30) + sSeparador);
                                        Linea.Append(Funcion.Substr(reader.GetValue(19).ToString(), 1, 10) + sSeparador);
                                        Linea.Append("01" + sSeparador);//nacional

                                        if (String.IsNullOrEmpty(NroCuentabansoc))
                                        {
                                            Linea.Append(Funcion.LPad(reader.GetString(1), 11, '0') + sSeparador);
                                            Linea.Append("0" + sSeparador);
                                            // ToString is applied to each part before joining, so
                                            // a null second surname adds nothing; the 25 and 19
                                            // character cuts come after joining.
                                            Linea.Append(Funcion.Substr(reader.GetValue(4).ToString() + reader.GetValue(5).ToString(), 1, 25) + sSeparador);
                                            Linea.Append(Funcion.Substr(reader.GetValue(6).ToString() + reader.GetValue(7).ToString(), 1, 19) + sSeparador);
                                        }
                                        else
                                        {
                                            Linea.Append(Funcion.LPad(CedulaTutor, 11, '0') + sSeparador);
                                            Linea.Append("0" + sSeparador);
                                            Linea.Append(Funcion.Substr(ApellidoTutor, 1, 25) + sSeparador);
                                            Linea.Append(Funcion.Substr(NombreTutor, 1, 19) + sSeparador);
                                        }

                                        // These two separators leave the beneficiary address and
                                        // phone columns empty in layout 3.
                                        Linea.Append(sSeparador);
                                        Linea.Append(sSeparador);

                                        Linea.Append("1" + sSeparador);

                                        if (String.IsNullOrEmpty(NroCuentabansoc))
                                        {
                                            Linea.Append(Funcion.Decode(TipoPago, "A", "3", "C", "2", "G", "1", "1", "3", "2", "2", "3", "1")?.ToString() + sSeparador);
                                            Linea.Append(NroCuenta + sSeparador);
                                        }
                                        else
                                        {
                                            Linea.Append(Funcion.Decode(CuentaTutorTipo, "A", "3", "C", "2", "G", "1", "1", "3", "2", "2", "3", "1")?.ToString() + sSeparador);
                                            Linea.Append(NroCuentabansoc + sSeparador);
                                        }

                                        Linea.Append(VrTotal.ToString() + ",00" + sSeparador);
                                        Linea.Append(ValorComision.ToString() + ",00" + sSeparador);
                                        Linea.Append("0,00" + sSeparador);
                                        Linea.Append(ValorIva.ToString() + ",00" + sSeparador);
                                        Linea.Append(CodConvenio);
                                    }

                                    // Layout 4 follows layouts 1 and 2 except that the company
                                    // address is cut to 13 characters, the document number is not
                                    // padded, and the record ends with a separator after the
                                    // agreement code.
                                    if (iCodTipoFormato == 4)
                                    {
                                        Linea.Append(OficinaExpide + sSeparador);
                                        Linea.Append(dFechaResgistro.ToString("yyyy/MM/dd") + sSeparador);
                                        Linea.Append(Funcion.LPad(OficinaCta.ToString(), 4, '0') + sSeparador);
                                        Linea.Append("02" + sSeparador);
                                        Linea.Append(reader.GetValue(13).ToString().Trim() + sSeparador);
                                        Linea.Append(reader.GetValue(14)?.ToString() + sSeparador);
                                        Linea.Append(Funcion.Substr(reader.GetValue(17).ToString(), 1, 25) + sSeparador);
                                        Linea.Append(Funcion.Substr(reader.GetValue(17).ToString(), 1, 19) + sSeparador);
                                        Linea.Append(Funcion.Substr(reader.GetValue(18).ToString(), 1, 13) + sSeparador);
                                        Linea.Append(Funcion.Substr(reader.GetValue(19).ToString(), 1, 10) + sSeparador);

                                        if (String.IsNullOrEmpty(NroCuentabansoc))
                                        {
                                            Linea.Append(Funcion.LPad(Util.AliasNumero("BANAGRA_TIPODOC", reader.GetValue(2).ToString(), "0"), 2, '0') + sSeparador);
                                            // Written as stored, with no zero padding, unlike the
                                            // other layouts.
                                            Linea.Append(reader.GetString(1) + sSeparador);
                                            Linea.Append("0" + sSeparador);
                                            Linea.Append((reader.GetValue(4).ToString().Trim() + " " + reader.GetValue(5).ToString().Trim()).Trim() + sSeparador);
                                            Linea.Append((reader.GetValue(6).ToString().Trim() + " " + reader.GetValue(7).ToString().Trim()).Trim() + sSeparador);
                                        }
                                        else
                                        {
                                            Linea.Append(Funcion.LPad(Util.AliasNumero("BANAGRA_TIPODOC", CodTipoDocumentoTutor, "0"), 2, '0') + sSeparador);
                                            Linea.Append(CedulaTutor + sSeparador);
                                            Linea.Append("0" + sSeparador);
                                            Linea.Append(ApellidoTutor.Trim() + sSeparador);
                                            Linea.Append(NombreTutor.Trim() + sSeparador);
                                        }

                                        Linea.Append(Funcion.Decode(reader.GetValue(15).ToString(), "ND", reader.GetValue(18).ToString(), reader.GetValue(15).ToString())?.ToString() + sSeparador);
                                        Linea.Append(Funcion.Decode(Funcion.Nvl(reader, 16, "ND").ToString(), "ND", reader.GetValue(19).ToString(), Funcion.Nvl(reader, 16, "ND").ToString())?.ToString() + sSeparador);
                                        Linea.Append("1" + sSeparador);

                                        if (String.IsNullOrEmpty(NroCuentabansoc))
                                        {
                                            Linea.Append(Funcion.Decode(TipoPago, "A", "3", "C", "2", "G", "1", "1", "3", "2", "2", "3", "1")?.ToString() + sSeparador);
                                            Linea.Append(NroCuenta + sSeparador);
                                        }
                                        else
                                        {
                                            Linea.Append(Funcion.Decode(CuentaTutorTipo, "A", "3", "C", "2", "G", "1", "1", "3", "2", "2", "3", "1")?.ToString() + sSeparador);
                                            Linea.Append(NroCuentabansoc + sSeparador);
                                        }

                                        Linea.Append(VrTotal.ToString() + ",00" + sSeparador);
                                        Linea.Append(ValorComision.ToString() + ",00" + sSeparador);
                                        Linea.Append("0,00" + sSeparador);
                                        Linea.Append(ValorIva.ToString() + ",00" + sSeparador);
                                        Linea.Append(CodConvenio + sSeparador);
                                    }

                                    // Layout 5 puts the address, chosen with the same "ND"
                                    // fallback as the other layouts, into a 30-character column
                                    // and keeps the phone fallback. Like layouts 1 and 2, it ends
                                    // with no trailing separator.
                                    if (iCodTipoFormato == 5)
                                    {
                                        // The cast expects Decode to return a string; the chosen
                                        // address is then cut to 30 characters below.
                                        String cNomDoc = (String)Funcion.Decode(reader.GetValue(15).ToString(), "ND", reader.GetValue(18).ToString(), reader.GetValue(15).ToString());

                                        Linea.Append(OficinaExpide + sSeparador);
                                        Linea.Append(dFechaResgistro.ToString("yyyy/MM/dd") + sSeparador);
                                        Linea.Append(Funcion.LPad(OficinaCta.ToString(), 4, '0') + sSeparador);
                                        Linea.Append("02" + sSeparador);
                                        Linea.Append(reader.GetValue(13).ToString().Trim() + sSeparador);
                                        Linea.Append(reader.GetValue(14)?.ToString() + sSeparador);
                                        Linea.Append(Funcion.Substr(reader.GetValue(17).ToString(), 1, 25) + sSeparador);
                                        Linea.Append(Funcion.Substr(reader.GetValue(17).ToString(), 1, 19) + sSeparador);
                                        Linea.Append(Funcion.Substr(reader.GetValue(18).ToString(), 1, 30) + sSeparador);
                                        Linea.Append(Funcion.Substr(reader.GetValue(19).ToString(), 1, 10) + sSeparador);

                                        if (String.IsNullOrEmpty(NroCuentabansoc))
                                        {
                                            Linea.Append(Funcion.LPad(Util.AliasNumero("BANAGRA_TIPODOC", reader.GetValue(2).ToString(), "0"), 2, '0') + sSeparador);
                                            Linea.Append(Funcion.LPad(reader.GetString(1), 11, '0') + sSeparador);
                                            Linea.Append("0" + sSeparador);
                                            Linea.Append((reader.GetValue(4).ToString().Trim() + " " + reader.GetValue(5).ToString().Trim()).Trim() + sSeparador);
                                            Linea.Append((reader.GetValue(6).ToString().Trim() + " " + reader.GetValue(7).ToString().Trim()).Trim() + sSeparador);
                                        }
                                        else
                                        {
                                            Linea.Append(Funcion.LPad(Util.AliasNumero("BANAGRA_TIPODOC", CodTipoDocumentoTutor, "0"), 2, '0') + sSeparador);
                                            Linea.Append(Funcion.LPad(CedulaTutor, 11, '0') + sSeparador);
                                            Linea.Append("0" + sSeparador);
                                            Linea.Append(ApellidoTutor.Trim() + sSeparador);
                                            Linea.Append(NombreTutor.Trim() + sSeparador);
                                        }
                                                                                                                    
                                        Linea.Append(Funcion.Substr(cNomDoc, 1, 30) + sSeparador);

                                        Linea.Append(Funcion.Decode(Funcion.Nvl(reader, 16, "ND").ToString(), "ND", reader.GetValue(19).ToString(), Funcion.Nvl(reader, 16, "ND").ToString())?.ToString() + sSeparador);
                                        Linea.Append("1" + sSeparador);

                                        if (String.IsNullOrEmpty(NroCuentabansoc))
                                        {
                                            Linea.Append(Funcion.Decode(TipoPago, "A", "3", "C", "2", "G", "1", "1", "3", "2", "2", "3", "1")?.ToString() + sSeparador);
                                            Linea.Append(NroCuenta + sSeparador);
                                        }
                                        else
                                        {
                                            Linea.Append(Funcion.Decode(CuentaTutorTipo, "A", "3", "C", "2", "G", "1", "1", "3", "2", "2", "3", "1")?.ToString() + sSeparador);
                                            Linea.Append(NroCuentabansoc + sSeparador);
                                        }
                                        
                                        Linea.Append(VrTotal.ToString() + ",00" + sSeparador);
                                        Linea.Append(ValorComision.ToString() + ",00" + sSeparador);
                                        Linea.Append("0,00" + sSeparador);
                                        Linea.Append(ValorIva.ToString() + ",00" + sSeparador);
                                        Linea.Append(CodConvenio);
                                    }

                                    // Only accepted rows add to the totals: net pay into TotDebito
                                    // and the office number into OficinaDestino.
                                    TotDebito += VrTotal;
                                    OficinaDestino += OficinaCta;
                                    // Document numbers are summed as numbers: "52123456" and
                                    // "1000" give 52124456.
                                    SumaDocumentos += decimal.Parse(reader.GetString(1));

                                    // Account numbers are also summed as numbers; an account
                                    // flagged invalid adds 0 instead. For accounts 4001234567 and
                                    // 3002345678 the total is 7003580245.
                                    if(!iBndNroCTA)
                                    VrTotal2 += decimal.Parse(reader.GetValue(10).ToString());
                                    else
                                        VrTotal2 += decimal.Parse("0");
                                }
                                else
                                    ErrorControlado(sMensaje);

                                // Character replacement runs after any error message line, so it
                                // affects only the record line.
                                if (bCterEspeciales)
                                    Linea = prcHerramientas.ReemplazarCaracteresEspeciales(Linea);

                                // Called for every row read, accepted or rejected, before that
                                // row's line is written.
                                prcHerramientas.GenerarNodoGuia(reader);
                                prcHerramientas.EscribirLinea(Linea, true, false, 0);
                            }
                            
                            // Both totals are multiplied by the row count, rejected rows included,
                            // before layout 5 writes them.
                            ValorComisionTotal *= NroRegistros;
                            ValorIvaTotal *= NroRegistros;
                            // Only layout 5 patches its totals here, after every row has been
                            // added; its widths match its starred fields, as in layouts 1 and 3.
                            if (iCodTipoFormato == 5)
                            {
                                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "SobreEcribirLineas");
                                prcHerramientas.SobreEscribir(1, NroRegistros.ToString().PadLeft(18, '0'));
                                prcHerramientas.SobreEscribir(2, OficinaDestino.ToString().PadLeft(10, '0'));
                                prcHerramientas.SobreEscribir(3, SumaDocumentos.ToString().PadLeft(15, '0'));
                                prcHerramientas.SobreEscribir(4, VrTotal2.ToString().PadLeft(20, '0'));
                                prcHerramientas.SobreEscribir(5, TotDebito.ToString().PadLeft(12, '0') + ",00");
                                prcHerramientas.SobreEscribir(6, ValorComisionTotal.ToString().PadLeft(12, '0') + ",00");
                                prcHerramientas.SobreEscribir(7, ValorIvaTotal.ToString().PadLeft(12, '0') + ",00");
                            }
                        }
                    }
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");

                    // The file must be closed before it is stored; if anything above throws,
                    // neither call runs and the request ends in the error state.
                    prcHerramientas.TerminarGeneracionArchivo();

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");
                    // The finished file is stored against the request with type "TXT" and the
                    // bArchivoBase flag.
                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT", null);
                    // The request reaches Terminado only after the file has been stored.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }

            }
            catch (Exception Ex)
            {
                // Any failure, including parse errors in parameters or row values, is logged and
                // stored as the request's error text with the full exception. It is not rethrown
                // to the caller.
                UtilHG.EventoCatch(Ex);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, Ex.ToString());
            }
            finally
            {
                // Closes the connection if it is still open; the using block normally disposes it
                // already, so this mostly matters when an exception leaves it open.
                if (cnBD != null && cnBD.State == ConnectionState.Open)
                    cnBD.Close();
            }
        }

        /// <summary>
        /// Writes the message as a line of its own, line number 0, with no character replacement
        /// and no separators.
        /// </summary>
        public void ErrorControlado(String Mensaje)
        {
            StringBuilder Linea = new StringBuilder(Mensaje);
            prcHerramientas.EscribirLinea(Linea, true, false, 0);
        }
        /// <summary>
        /// Must be called before Ejecutar: it stores the parameter XML, the request code and both
        /// flags in the fields Ejecutar reads.
        /// </summary>
        public void Inicializar(String ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            CterEspeciales = CterEspeciales;
            ArchivoBase = ArchivoBase;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;
            // Replaces the PeticionBD built in the constructor and marks the request as starting
            // right away.
            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }
        /// <summary>
        /// Reads one request parameter by its position in the list, not by its Cod value. The XML
        /// is loaded again on each call.
        /// </summary>
        private Object ResultadoParametro(int iIndex)
        {
            Decimal dCodParam;
            Object oRetorno;
            String sTipoDato;
            XmlDocument xmlParams = new XmlDocument();

            //leer el xml
            xmlParams.LoadXml(sParamXML);
            // Expects a PeticionReporte element containing Params, which holds Param nodes each
            // with Cod, TipoDato and Valor children; a missing element leads to a
            // NullReferenceException.
            XmlNode nodoLeer = xmlParams.GetElementsByTagName("PeticionReporte")[0];
            XmlNode nodoParams = (XmlNode)nodoLeer.SelectSingleNode("Params");
            XmlNodeList lstParams = nodoParams.SelectNodes("Param");

            // XmlNodeList returns null for an index past the end, so asking for a parameter the
            // request does not contain fails on the next line.
            XmlNode param = lstParams[iIndex];
            // Cod is parsed as a decimal even though the result is not returned, so a non-numeric
            // Cod still throws.
            dCodParam = decimal.Parse(param.SelectSingleNode("Cod").InnerText);
            sTipoDato = param.SelectSingleNode("TipoDato").InnerText.ToString();
            // TipoDato "F" returns a DateTime parsed exactly as yyyy/MM/dd, such as "2024/01/31";
            // every other type returns the raw Valor text.
            if (sTipoDato == "F")
                oRetorno = DateTime.ParseExact(param.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                oRetorno = param.SelectSingleNode("Valor").InnerText.ToString();
            return oRetorno;
        }

        /// <summary>
        /// Returns, in order: guardian account, bank, account type, document number, document type,
        /// names and surnames. Every item is an empty string when no active row is found, and the
        /// caller checks the first item to decide whether to use the guardian.
        /// </summary>
        private Tuple < String , String , String , String , String, String, String > traerTutor(string codEmpleado)
        {
            string NroCuentabansoc      = "";
            string CodBancoTutor        = "";
            string CuentaTutorTipo      = "";
            string CedulaTutor          = "";
            string CodTipoDocumentoTutor = "";
            string NombreTutor          = "";
            string ApellidoTutor        = "";

            // Opens a separate connection for each call, so the detail loop opens one extra
            // connection per employee row.
            using (IDbConnection cnBD = Motor.CrearConnection())
            using (IDbCommand cmd = Motor.CrearCommand(cnBD))
            {
                try
                {
                    cnBD.Open();
                    // A row counts as active when today's date lies between FECHAINICIO and
                    // FECHAFIN, or when FECHAFIN is null; the parentheses keep the employee filter
                    // applied to both cases.
                    cmd.CommandText = "SELECT NUMCUENTA,CODBANCO,CODCUENTATIPO,CEDULATUTOR,CODTIPODOCUMENTO,NOMBRE1,NOMBRE2,APELLIDO1,APELLIDO2 FROM INFORMACIONBANCARIATUTOR_TPP WHERE CODEMPLEADO=" + Motor.CrearParam(cmd, "CodEmpleado") + " AND (TRUNC(sysdate) BETWEEN FECHAINICIO AND FECHAFIN OR FECHAFIN is null)";
                    Motor.ValorParam(cmd, "CodEmpleado", codEmpleado);

                    IDataReader reader = Motor.EjecutarReader(cmd);

                    // When more than one active row exists, each pass overwrites the values, so
                    // the last row read is the one returned.
                    while (reader.Read())
                    {
                        NroCuentabansoc = reader["NUMCUENTA"].ToString();
                        CodBancoTutor = reader["CODBANCO"].ToString();
                        CuentaTutorTipo = reader["CODCUENTATIPO"].ToString();
                        CedulaTutor = reader["CEDULATUTOR"].ToString();
                        CodTipoDocumentoTutor = reader["CODTIPODOCUMENTO"].ToString();
                        // The two name parts are joined with a space, so a missing second part
                        // leaves a trailing space; layouts 1, 2, 4 and 5 trim it, and layout 3
                        // only cuts the length.
                        NombreTutor = reader["NOMBRE1"].ToString() + " " + reader["NOMBRE2"].ToString();
                        ApellidoTutor = reader["APELLIDO1"].ToString() + " " + reader["APELLIDO2"].ToString();
                    }

                    cnBD.Close();
                }
                catch (Exception)
                {
                    throw;
                }
            }
            var Prueba = new Tuple<string, string, string, string, string, string, string>(NroCuentabansoc, CodBancoTutor, CuentaTutorTipo, CedulaTutor, CodTipoDocumentoTutor, NombreTutor, ApellidoTutor);
            return Prueba;
        }
    }
}
