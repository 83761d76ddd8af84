using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.Xml;
using EVROLIN.HG.Comun;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;

namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Writes the Banco Agrario payroll transfer file: a header, a totals line with placeholders,
    /// one line per payment in layout 1, 2 or 3, and then the filled-in totals. Progress and
    /// outcome are recorded in the request's status.
    /// </summary>
    public class BancoAgrarioArchivoSQL : BaseBD, IArchivosPLanos
    {
        #region Váriables Generales

        private HerramientasReportes prcHerramientas;
        private IDbConnection cnBD;
        private PeticionBD bdPeticion;
        private UtilHG Funcion;
        private UtilRptBD Util;

        private string sParamXML = "";
        private long CodPeticion;
        private bool bCterEspeciales;
        private bool bArchivoBase;

        #endregion

        #region Funciones de Inicialización

        public BancoAgrarioArchivoSQL(EVROLIN.HG.BD.Motor MotorBD) : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);
        }

        #endregion

        #region Generacion de Archivo
        /// <summary>
        /// The argument is never read. This overload fits a callback that takes a single object,
        /// such as ParameterizedThreadStart.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }

        public void Ejecutar()
        {
            string sTipoArchivo = "BancoAgrario";
            string sTipoFlujo = "BancoAgrario";

            string Separador = "|";
            string Mensaje = "";

            string sCtaAhorro = "0";

            decimal numRegistro = 0;

            long lFilesTotales = 0;

            StringBuilder sLinea;

            bool bEscribir = true;
            string sAgruparCuentas = Motor.LeerConfiguracion(101, "N");
            string sCodCuenta = "";

            string sTipoSalida;
            int iTipoSalida;
            decimal nCodEmpleado, nCodConvenio;
            decimal nPortes = decimal.Zero, nSumaValores = decimal.Zero, nSumaValoresNeto = decimal.Zero, nTotalRegistros = decimal.Zero, nSumaCuentas = decimal.Zero, nSumaPortes = decimal.Zero, nSumaIva = decimal.Zero;

            try
            {
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
                using (cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();
                    prcHerramientas.inicializarGeneracionArchivo(sTipoArchivo, sTipoFlujo, bArchivoBase);

                    // The layout is the parameter at index 10. A non-numeric value throws, and the
                    // request ends in ConError.
                    iTipoSalida = int.Parse(ResultadoParametro(10).ToString());


                    // Only layouts 1, 2 and 3 are built. Any other value writes the error text
                    // into the file, which is still finished, stored and marked Listo.
                    if (iTipoSalida == 1 || iTipoSalida == 2 || iTipoSalida == 3)
                    {

                        #region encabezados

                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Encabezado");

                        sLinea = new StringBuilder();
                        // The header names 25 columns, one for each field of a detail line. The
                        // header ends with a separator, while detail lines end with the
                        // destination office and no separator.
                        sLinea.Append("OFIEXPIDE" + Separador);
                        sLinea.Append("FECHAGIRO" + Separador);
                        sLinea.Append("OFIDESTI" + Separador);
                        sLinea.Append("TIPO_DOC_SOLIC" + Separador);
                        sLinea.Append("NUM_DOC_SOLIC" + Separador);
                        sLinea.Append("DIG_VERIF_NIT_SOLIC" + Separador);
                        sLinea.Append("APELLIDOS_SOLIC" + Separador);
                        sLinea.Append("NOMBRE_SOLIC" + Separador);
                        sLinea.Append("DIRECCION_SOLIC" + Separador);
                        sLinea.Append("TEL_SOLIC" + Separador);
                        sLinea.Append("TIPO_DOC_BENEF" + Separador);
                        sLinea.Append("NUM_DOC_BENEF" + Separador);
                        sLinea.Append("DIG_VERIF_NIT_BENEF" + Separador);
                        sLinea.Append("APELLIDOS_BENEF" + Separador);
                        sLinea.Append("NOMBRE_BENEF" + Separador);
                        sLinea.Append("DIRECCION_BENEF" + Separador);
                        sLinea.Append("TEL_BENEF" + Separador);
                        sLinea.Append("TIPO_BENEFI" + Separador);
                        sLinea.Append("COD_FORMA_PAGO" + Separador);
                        sLinea.Append("NUM_CTA" + Separador);
                        sLinea.Append("VALOR_GIRO" + Separador);
                        sLinea.Append("VALOR_COMIS" + Separador);
                        sLinea.Append("VALOR_PORTE" + Separador);
                        sLinea.Append("VALOR_IVA" + Separador);
                        sLinea.Append("COD_CONVENIO" + Separador);
                        if (bCterEspeciales)
                            sLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sLinea);
                        prcHerramientas.EscribirLinea(sLinea, true, false, 0);
                        #endregion

                        #region totales


                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Totales");
                        // The totals line is written right after the header with '*' placeholders,
                        // because its figures are known only once the reader is done.
                        // SobreEscribir fills them in at the end.
                        if (iTipoSalida == 1 || iTipoSalida == 3)
                        {
                            sLinea = new StringBuilder();
                            sLinea.Append("9999" + Separador); // nTiPo de registro "tipo entero 4"
                            sLinea.Append("*".PadLeft(18, '*') + Separador); // Número de registros "tipo entero 18"
                            sLinea.Append("*".PadLeft(10, '*') + Separador); // Suma de valores "tipo decimal 8 parte entera 2 parte decimal" 
                            sLinea.Append("|||||||" + Separador); // Campos en "0111" 
                            sLinea.Append("*".PadLeft(15, '*') + Separador); // ticket "tipo entero 15" 
                            sLinea.Append("||||||" + Separador); // en "0000"
                            sLinea.Append("*".PadLeft(20, '*') + Separador); // Sumatoria de cuentas "entero 12"
                            sLinea.Append("*".PadLeft(15, '*') + Separador); // Sumatoria total incluido portes tipo entero 15
                            sLinea.Append("*".PadLeft(15, '*') + Separador); // Sumatoria de portes tipo entero 15
                            sLinea.Append(Separador); // Campo correo
                            sLinea.Append("*".PadLeft(15, '*') + Separador); // Sumatoria del iva de pagos tipo entero 15
                            sLinea.Append(Separador); // campo codigo del convenio vacio
                            
                        }
                        if (iTipoSalida == 2)
                        {
                            sLinea = new StringBuilder();
                            sLinea.Append("9999" + Separador); // nTiPo de registro "tipo entero 4"
                            sLinea.Append("*".PadLeft(18, '*') + Separador); // Número de registros "tipo entero 18"
                            sLinea.Append("*".PadLeft(10, '*') + Separador); // Suma de valores "tipo decimal 8 parte entera 2 parte decimal" 
                            sLinea.Append("|"); // Campo "Moneda" 
                            sLinea.Append("*".PadLeft(15, '*') + Separador); // ticket "tipo entero 15" 
                            sLinea.Append("|||||||||||||||"); // Campos correo,iva,meddesp,mediCom, CodPlanCta,Eccetera "0111" 
                            sLinea.Append("*".PadLeft(15, '*') + Separador); // Sumatoria del valor con rrhh "tipo entero 15"
                            sLinea.Append("||||"); // Campo Número de la remisión; bar;cliente; in "0000"
                        }

                        if (bCterEspeciales)
                            sLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sLinea);
                        prcHerramientas.sKomodin = "*";
                        lFilesTotales = prcHerramientas.EscribirLinea(sLinea, true, true, lFilesTotales);
                        #endregion

                        #region cuerpo

                        

                        using (IDbCommand cmdSelect = Motor.CrearCommand(cnBD))
                        {
                            // Result columns by index are 0 CodEmpleado, 1 NumDocumento, 2
                            // CodTipoDocumento, 4-5 surnames, 6-7 names, 8 CodBanco, 9 TipoCuenta,
                            // 10 NumCuenta, 11 income sum, 12 deduction sum, 13-14 company NIT and
                            // check digit, 15-16 employee address and phone, and 17-19 company
                            // name, address and phone. Every read below relies on this order. The
                            // query returns one row per employee and account, with the company
                            // fixed at CodEmpresa=1. The cost center is matched with LIKE, so its
                            // value may carry wildcards.
                            cmdSelect.CommandText =
                            #region comandoBD
                            "Select e.CodEmpleado, e.NumDocumento, e.CodTipoDocumento, ev.Empleado, e.Apellido1, e.Apellido2, e.Nombre1, e.Nombre2, lb.CodBanco, lb.TipoCuenta, lb.NumCuenta, Sum(s.SumaIngresos), Sum(s.SumaEgresos), ep.NitEmpresa, ep.DigitoVerificacion, e.Direccion, e.Telefono, ep.Empresa, ep.Direccion, ep.Telefono "
                            + " From Empleado_TPP e, Empleado_VIPP ev, Vinculacion_TPP v, VinculacionDet_TPP vd, LiquidacionBase_TCL lb, SumIngresosEgresos_VICL s, Banco_TH b, Empresa_TPP ep "
                            + " Where "
                            + " vd.NumVinculacion=lb.NumVinculacion"
                            + " And vd.VinculacionDet=lb.VinculacionDet"
                            + " And v.NumVinculacion=lb.NumVinculacion "
                            + " And e.CodEmpleado=v.CodEmpleado "
                            + " And ev.CodEmpleado=e.CodEmpleado "
                            + " And s.CodNomina=lb.CodNomina "
                            + " And s.NumVinculacion=lb.NumVinculacion "
                            + " And b.CodBanco=lb.CodBanco "
                            + " And ep.CodEmpresa=1 "
                            + " And lb.CodNomina=" + Motor.CrearParam(cmdSelect, "Liquidacion")
                            + " And vd.CodCentroCosto like " + Motor.CrearParam(cmdSelect, "CentroCosto")
                            + " And Exists "
                            + " ( "
                            + " Select 'X' "
                            + "     From EsquemaGrupoDet_TCL eg,GrupoProcedenciaDet_TCL gp,"
                            + "     BancoGrupoDet_TCL bg "
                            + "     Where "
                            + "     eg.CodEsquema=vd.CodEsquema And  "
                            + "     gp.CodProcedencia=s.CodProcedencia And  "
                            + "     bg.CodBanco=lb.CodBanco  "
                            + "     And eg.CodEsquemaGrupo=" + Motor.CrearParam(cmdSelect, "Esquemas")
                            + "     And gp.CodGrupoProcedencia=" + Motor.CrearParam(cmdSelect, "Procedencias")
                            + "     And bg.CodBancoGrupo=" + Motor.CrearParam(cmdSelect, "BancoGrupo")
                            + " ) "
                            + "Group by e.CodEmpleado, e.NumDocumento, e.CodTipoDocumento, ev.Empleado, e.Apellido1, e.Apellido2, e.Nombre1, e.Nombre2, lb.CodBanco, lb.TipoCuenta, lb.NumCuenta, ep.NitEmpresa, ep.DigitoVerificacion, e.Direccion, e.Telefono, ep.Empresa, ep.Direccion, ep.Telefono";
                            // Positions in the request XML are 0 payroll, 1 scheme group, 2 origin
                            // group, 3 cost center and 4 bank group. Positions 5 to 9 are read
                            // below, and 10 selects the layout.
                            Motor.ValorParam(cmdSelect, "Liquidacion", ResultadoParametro(0));
                            Motor.ValorParam(cmdSelect, "Esquemas", ResultadoParametro(1));
                            Motor.ValorParam(cmdSelect, "Procedencias", ResultadoParametro(2));
                            Motor.ValorParam(cmdSelect, "CentroCosto", ResultadoParametro(3));
                            Motor.ValorParam(cmdSelect, "BancoGrupo", ResultadoParametro(4));
                            #endregion
                            DateTime dFechaPago;
                            string numSucursalFirmante, numSucursalDestinataria;
                            decimal montoAdicional, montoAhorro;
                            using (IDataReader drSelect = cmdSelect.ExecuteReader())
                            {
                                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle");
                                //Parámetros
                                dFechaPago = DateTime.Parse(ResultadoParametro(5).ToString());
                                numSucursalFirmante = ResultadoParametro(6).ToString();
                                numSucursalDestinataria = ResultadoParametro(7).ToString();
                                montoAdicional = decimal.Parse(ResultadoParametro(8).ToString());
                                montoAhorro = decimal.Parse(ResultadoParametro(9).ToString());
                                while (drSelect.Read())
                                {
                                    bEscribir = true;
                                    nCodEmpleado = decimal.Parse(Funcion.Nvl(drSelect, 8, (object)"0").ToString());
                                    sTipoSalida = Funcion.Nvl(drSelect, 9, (object)"0").ToString();
                                    sCodCuenta = Funcion.Nvl(drSelect, 10, (object)"0").ToString();

                                    // numRegistro counts every row read, including rows rejected
                                    // below. That count is what goes into the record count of the
                                    // totals line.
                                    numRegistro = (++numRegistro);
                                    // Progress is reported on the first row and then only on every
                                    // 500th row.
                                    if (numRegistro == 1 || (numRegistro % 500 == 0))
                                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + numRegistro.ToString());

                                    // Both checks always run, so when both fail, Mensaje keeps the
                                    // document-number message. A rejected row writes that message
                                    // as a line of the output file instead of a payment line.
                                    if (!Validar.EsNumero(drSelect.GetValue(10).ToString()))
                                    {
                                        bEscribir = false;
                                        Mensaje = "El campo cuenta debe ser numerico, por favor verificar datos. Empleado=" + drSelect.GetValue(0);
                                    }
                                    if (!Validar.EsNumero(drSelect.GetValue(1).ToString()))
                                    {
                                        bEscribir = false;
                                        Mensaje = "El campo numdocumento debe ser numerico, por favor verificar datos. Empleado=" + drSelect.GetValue(0);
                                    }

                                    if (bEscribir)
                                    {
                                        // The office code comes from the account number, whose
                                        // first digit picks where a four-digit slice starts. Read
                                        // as search/result pairs with a trailing default, a
                                        // leading 4, 0 or 3 gives position 2 and any other digit
                                        // gives 1. For example, account "300125678" starts with 3,
                                        // the slice from position 2 is "0012", and the code is 12.
                                        // The numeric check on column 10 above is what keeps these
                                        // parses from throwing.
                                        nCodConvenio = decimal.Parse(Funcion.Substr(sCodCuenta, 1, 1));
                                        nCodConvenio = decimal.Parse(Funcion.Decode(nCodConvenio,4,2,0,2,3,2,1).ToString());
                                        nCodConvenio = decimal.Parse(Funcion.Substr(sCodCuenta, int.Parse(nCodConvenio.ToString()), 4));
                                        nCodConvenio = decimal.Parse(Funcion.Nvl(nCodConvenio, 0).ToString());
                                        if (sAgruparCuentas == "S")
                                            sCtaAhorro = Funcion.Decode(sTipoSalida, "G", Funcion.LPad(" ", 12, ' '), "3", Funcion.LPad(" ", 12, ' '), Funcion.LPad(sCodCuenta, 12, '0')).ToString();
                                        if (sAgruparCuentas == "C")
                                            sCtaAhorro = Funcion.Decode(sTipoSalida, "G", Funcion.LPad("0", 12, '0'), "3", Funcion.LPad("0", 12, '0'), Funcion.LPad(sCodCuenta, 12, '0')).ToString();
                                        if (sAgruparCuentas == "N")
                                            sCtaAhorro = Funcion.LPad(sCodCuenta, 12, '0');

                                        // Net pay is income minus deductions, cut toward zero to
                                        // whole units, and ",00" is appended when it is written.
                                        // For example, 1523450.75 - 23450.40 = 1500000.35, which
                                        // is written as "1500000,00". A null sum turns into an
                                        // empty string and the parse throws, which fails the whole
                                        // request.
                                        nPortes= decimal.Parse(drSelect.GetValue(11).ToString()) - decimal.Parse(drSelect.GetValue(12).ToString());
                                        nPortes = decimal.Truncate(nPortes);
                                        #region cuerpo
                                        if (iTipoSalida ==1||iTipoSalida==2)
                                        {

                                            sLinea = new StringBuilder();
                                            sLinea.Append(numSucursalFirmante + Separador); // oficina de expedición del giro "numérico entre 1 y 10 dígitos"
                                            // In a .NET custom format "/" stands for the current
                                            // culture's date separator, so the text written here
                                            // depends on the server's culture.
                                            sLinea.Append(dFechaPago.ToString("yyyy/MM/dd") + Separador); // fecha del giro formato "dd/mm/yyyy"
                                            // The code was parsed into a number, which dropped its
                                            // leading zeros. Padding back to four digits restores
                                            // them, so 12 becomes "0012".
                                            sLinea.Append(Funcion.LPad(nCodConvenio.ToString(), 4, '0') + Separador); // Numique que identifica a la oficina destino. "numérico entre 1 y 4 dígitos"
                                            sLinea.Append("02" + Separador); // Campo en "02"
                                            sLinea.Append($"{drSelect.GetValue(13).ToString().Trim()}" + Separador); // nit de la empresa que remite "entero 1 y 13 dígitos"
                                            sLinea.Append($"{drSelect.GetValue(14)}" + Separador); // Digito de chequeo del nit de la empresa "numérico entre 1 y 2 dígitos"
                                            sLinea.Append($"{Funcion.Substr(drSelect.GetValue(17).ToString(),1,25)}" + Separador); // Apellidos del giradro. Si es persona jurídica, la razón social en apellidos "carácter 1 a 25"
                                            sLinea.Append($"{Funcion.Substr(drSelect.GetValue(17).ToString(),1,19)}" + Separador); // Nombre del Giradro. "carácter 1 a 20" Opcional
                                            sLinea.Append($"{Funcion.Substr(drSelect.GetValue(18).ToString(),1,30)}" + Separador); // Dirección del Giradro. carácter 1 a 30
                                            sLinea.Append($"{Funcion.Substr(drSelect.GetValue(19).ToString(),1,10)}" + Separador); // Teléfono del Giradro. "carácter 1 a 10 dígitos" Opcional.
                                            // The employee's document type goes through the
                                            // "BANAGRA_TIPODOC" alias list, with "0" as the
                                            // default, and is padded to two digits.
                                            sLinea.Append($"{Funcion.LPad(Util.AliasNumero("BANAGRA_TIPODOC",drSelect.GetValue(2).ToString(),"0"),2,'0')}" + Separador); // Tipo de documento del beneficiario. 2 dígitos
                                            sLinea.Append($"{drSelect.GetValue(1)}" + Separador); // Número del documento del beneficiario. "numérico entre 1 y 14 dígitos"
                                            sLinea.Append("0" + Separador); // Digito de verificación del beneficiario. "entero 1 dígito" Opcional
                                            sLinea.Append($"{(drSelect.GetValue(4).ToString() + " " + drSelect.GetValue(5).ToString()).Trim()}" + Separador); // Apellidos del beneficiario. "carácter 1 a 50"
                                            sLinea.Append($"{(drSelect.GetValue(6).ToString() + " " + drSelect.GetValue(7).ToString()).Trim()}" + Separador); // Nombre del Beneficiario. "carácter 1 a 50" Opcional
                                            // When the employee's address or phone is "ND", the
                                            // company's value is used instead. A null phone is
                                            // treated as "ND" too.
                                            sLinea.Append($"{Funcion.Decode(drSelect.GetValue(15).ToString(),"ND",drSelect.GetValue(18).ToString(), drSelect.GetValue(15).ToString())}" + Separador); // Dirección del Beneficiario "carácter 1 a 30"
                                            sLinea.Append($"{Funcion.Decode(Funcion.Nvl(drSelect, 16, (object)"ND").ToString(),"ND",drSelect.GetValue(19).ToString(), Funcion.Nvl(drSelect, 16, (object)"ND").ToString())}" + Separador); // Teléfono del Beneficiario "carácter 1 a 10 dígitos" Opcional
                                            sLinea.Append("1" + Separador); // Tipo de Beneficiario "numérico 1 dígito"
                                            // The account type maps to the payment form in pairs:
                                            // A to 3, C to 2, G to 1, 1 to 3, 2 to 2 and 3 to 1.
                                            sLinea.Append($"{Funcion.Decode(sTipoSalida, "A", "3", "C", "2", "G", "1", "1", "3", "2", "2", "3", "1")}" + Separador); // Forma de pago. Opcional
                                            sLinea.Append($"{sCodCuenta}" + Separador); // Número de la Cuenta de Ahorros GANA o Corriente. "carácter 1 a 13" Campo Opcional
                                            // montoAdicional and montoAhorro are written as they
                                            // are with ",00" appended, so these parameters must be
                                            // whole numbers.
                                            sLinea.Append($"{nPortes.ToString()},00" + Separador); // Valor del Giro, incluyendo comisión y portes "decimal de 9 a la izquierda parte entera y 2 a la derecha" Campo Opcional
                                            sLinea.Append($"{montoAdicional.ToString()},00" + Separador); // Valor Comisión en Pesos "decimal de 9 a la izquierda parte entera y 2 a la derecha" Campo Opcional
                                            sLinea.Append("0,00" + Separador); // Valor del porte "decimal de 9 a la izquierda parte entera y 2 a la derecha" Campo Opcional
                                            sLinea.Append($"{montoAhorro.ToString()},00" + Separador); // Valor del impuesto "decimal de 9 a la izquierda parte entera y 2 a la derecha" Campo Opcional
                                            sLinea.Append(numSucursalDestinataria);
                                        }
                                        // Layout 3 differs from layouts 1 and 2 only in the fixed
                                        // document type "01" and the empty beneficiary address and
                                        // phone.
                                        if (iTipoSalida == 3)
                                        {

                                            sLinea = new StringBuilder();
                                            sLinea.Append(numSucursalFirmante + Separador); // oficina de expedición del giro "numérico entre 1 y 10 dígitos"
                                            sLinea.Append(dFechaPago.ToString("yyyy/MM/dd") + Separador); // fecha del giro formato "dd/mm/yyyy"
                                            sLinea.Append(Funcion.LPad(nCodConvenio.ToString(), 4, '0') + Separador); // Numique que identifica a la oficina destino. "numérico entre 1 y 4 dígitos"
                                            sLinea.Append("02" + Separador); // Campo en "02"
                                            sLinea.Append($"{drSelect.GetValue(13).ToString().Trim()}" + Separador); // nit de la empresa que remite "entero 1 y 13 dígitos"
                                            sLinea.Append($"{drSelect.GetValue(14)}" + Separador); // Digito de chequeo del nit de la empresa "numérico entre 1 y 2 dígitos"
                                            sLinea.Append($"{Funcion.Substr(drSelect.GetValue(17).ToString(),1,25)}" + Separador); // Apellidos del giradro. Si es persona jurídica, la razón social en apellidos "carácter 1 a 25"
                                            sLinea.Append($"{Funcion.Substr(drSelect.GetValue(17).ToString(),1,19)}" + Separador); // Nombre del Giradro. "carácter 1 a 20" Opcional
                                            sLinea.Append($"{Funcion.Substr(drSelect.GetValue(18).ToString(),1,30)}" + Separador); // Dirección del Giradro. carácter 1 a 30
                                            sLinea.Append($"{Funcion.Substr(drSelect.GetValue(19).ToString(),1,10)}" + Separador); // Teléfono del Giradro. "carácter 1 a 10 dígitos" Opcional.
                                            sLinea.Append("01" + Separador); // Tipo de documento del beneficiario. 2 dígitos en blanco
                                            sLinea.Append($"{drSelect.GetValue(1)}" + Separador); // Número del documento del beneficiario. "numérico entre 1 y 14 dígitos"
                                            sLinea.Append("0" + Separador); // Digito de verificación del beneficiario. "entero 1 dígito" Opcional
                                            sLinea.Append($"{(drSelect.GetValue(4).ToString() + " " + drSelect.GetValue(5).ToString()).Trim()}" + Separador); // Apellidos del beneficiario. "carácter 1 a 50"
                                            sLinea.Append($"{(drSelect.GetValue(6).ToString() + " " + drSelect.GetValue(7).ToString()).Trim()}" + Separador); // Nombre del Beneficiario. "carácter 1 a 50" Opcional
                                            sLinea.Append(Separador); // Dirección del Beneficiario "carácter 1 a 30" vacío
                                            sLinea.Append(Separador); // Teléfono del Beneficiario "carácter 1 a 10 dígitos" Opcional vacío
                                            sLinea.Append("1" + Separador); // Tipo de Beneficiario "numérico 1 dígito"
                                            sLinea.Append($"{Funcion.Decode(sTipoSalida, "A", "3", "C", "2", "G", "1", "1", "3", "2", "2", "3", "1")}" + Separador); // Forma de pago. Opcional se deja en Ahorros
                                            sLinea.Append($"{sCodCuenta}" + Separador); // Número de la Cuenta de Ahorros GANA o Corriente. "carácter 1 a 13" Campo Opcional
                                            sLinea.Append($"{nPortes.ToString()},00" + Separador); // Valor del Giro, incluyendo comisión y portes "decimal de 9 a la izquierda parte entera y 2 a la derecha" Campo Opcional
                                            sLinea.Append($"{montoAdicional.ToString()},00" + Separador); // Valor Comisión en Pesos "decimal de 9 a la izquierda parte entera y 2 a la derecha" Campo Opcional
                                            sLinea.Append("0,00" + Separador); // Valor del porte "decimal de 9 a la izquierda parte entera y 2 a la derecha" Campo Opcional
                                            sLinea.Append($"{montoAhorro.ToString()},00" + Separador); // Valor del impuesto "decimal de 9 a la izquierda parte entera y 2 a la derecha" Campo Opcional
                                            sLinea.Append(numSucursalDestinataria); // Oficina destinataria
                                        }
                                        #endregion

                                        // Besides the net pay, the control figures add up the
                                        // office codes, the beneficiaries' document numbers and
                                        // the account numbers as plain numbers. For example, two
                                        // rows with documents 1020 and 3040 give 4060 in
                                        // nTotalRegistros. Only rows that pass validation are
                                        // added.
                                        nSumaValores = nSumaValores + nPortes;
                                        nSumaValoresNeto = nSumaValoresNeto + nCodConvenio;
                                        nTotalRegistros = nTotalRegistros + decimal.Parse(drSelect.GetValue(1).ToString());
                                        nSumaCuentas = nSumaCuentas + decimal.Parse(drSelect.GetValue(10).ToString());
                                        nSumaIva = nSumaIva + montoAhorro;

                                        if (bCterEspeciales)
                                            sLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sLinea);
                                        prcHerramientas.GenerarNodoGuia(drSelect);
                                        prcHerramientas.EscribirLinea(sLinea, true, false, 0);
                                    }
                                    else
                                        ErrorControlado(Mensaje);

                                } // Find del Reader de Detalle
                                nSumaPortes = numRegistro * nSumaPortes;
                            } //Using del reader de detalle
                        }//Using del comando de detalle


                        #endregion

                        #region GuardarCifrasControl

                        if (iTipoSalida == 1 || iTipoSalida == 3)
                        {
                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "SobreEcribirLineas");
                            // Each value replaces one run of '*' in the totals line, in the order
                            // the runs appear, and must keep that run's width: 18, 10, 15, 20,
                            // then 12 digits plus ",00" for 15. For example, 37 records become
                            // "000000000000000037". The ",00" is literal, so the sums must be
                            // whole numbers.
                            prcHerramientas.SobreEscribir(1, numRegistro.ToString().PadLeft(18, '0'));
                            prcHerramientas.SobreEscribir(2, nSumaValoresNeto.ToString().PadLeft(10, '0'));
                            prcHerramientas.SobreEscribir(3, nTotalRegistros.ToString().PadLeft(15, '0'));
                            prcHerramientas.SobreEscribir(4, nSumaCuentas.ToString().PadLeft(20, '0'));
                            prcHerramientas.SobreEscribir(5, nSumaValores.ToString().PadLeft(12, '0') + ",00");
                            prcHerramientas.SobreEscribir(6, nSumaPortes.ToString().PadLeft(12, '0') + ",00");
                            prcHerramientas.SobreEscribir(7, nSumaIva.ToString().PadLeft(12, '0') + ",00");
                        }
                        if (iTipoSalida == 2)
                        {
                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "SobreEcribirLineas");
                            // Layout 2 has only four placeholder runs, with widths 18, 10, 15 and
                            // 15 (12 digits plus ",00").
                            prcHerramientas.SobreEscribir(1, numRegistro.ToString().PadLeft(18, '0'));
                            prcHerramientas.SobreEscribir(2, nSumaValoresNeto.ToString().PadLeft(10, '0'));
                            prcHerramientas.SobreEscribir(3, nTotalRegistros.ToString().PadLeft(15, '0'));
                            prcHerramientas.SobreEscribir(4, nSumaValores.ToString().PadLeft(12, '0') + ",00");
                        }
                        #endregion


                    }
                    else
                    {
                        ErrorControlado("La estructura generada no se encuentra. Consulte con su proveedor de programa");
                    }
                    #region terminaArchivo
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                    prcHerramientas.TerminarGeneracionArchivo();
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");
                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT", null);
                    
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                    #endregion
                }
            }
            catch (Exception e)
            {
                // Any exception ends the request in ConError, with the full exception text as its
                // message, and the file is not inserted.
                UtilHG.EventoCatch(e);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, e.ToString());
            }
            finally
            {
                if (cnBD != null && cnBD.State == ConnectionState.Open)
                    cnBD.Close();
            }
        }
        
        /// <summary>
        /// Rejected rows and layout errors become ordinary lines in the output file, written the
        /// same way as data lines.
        /// </summary>
        public void ErrorControlado(string Mensaje)
        {
            StringBuilder sLinea = new StringBuilder(Mensaje);
            prcHerramientas.EscribirLinea(sLinea, true, false, 0);
        }
        #endregion


        #region Inicializacion Archivo
        /// <summary>
        /// This must run before Ejecutar, because it stores the request XML and the id under which
        /// every status change is recorded. It also replaces the PeticionBD created in the
        /// constructor.
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            CterEspeciales = CterEspeciales;
            ArchivoBase = ArchivoBase;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;
            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }

        /// <summary>
        /// Reads one parameter by position from the request XML and parses the whole document again
        /// on every call. A missing PeticionReporte, Params or position yields a null node and
        /// throws.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            decimal iCodigo;
            object oValor;
            string sTipoDato;

            XmlDocument xDatosXML = new XmlDocument();
            xDatosXML.LoadXml(sParamXML);

            XmlNode eRaiz = xDatosXML.GetElementsByTagName("PeticionReporte")[0];
            XmlNode eParametro = eRaiz.SelectSingleNode("Params").SelectNodes("Param")[iIndex];

            iCodigo = decimal.Parse(eParametro.SelectSingleNode("Cod").InnerText);
            sTipoDato = eParametro.SelectSingleNode("TipoDato").InnerText.ToString();

            // Values of type "F" must be exactly yyyy/MM/dd, parsed with the current culture
            // because the provider is null. Any other type is returned as raw text.
            if (sTipoDato == "F")
                oValor = DateTime.ParseExact(eParametro.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                oValor = eParametro.SelectSingleNode("Valor").InnerText.ToString();

            return oValor;
        }
        #endregion
    }
}
