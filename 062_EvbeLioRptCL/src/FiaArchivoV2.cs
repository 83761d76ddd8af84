using System;
using System.Data;
using System.Text;
using System.Xml;

using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;

namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Builds the contribution return file for one request. The records come in this order: a 01
    /// employer header, 02 detail lines, 02 lines for extra UPC beneficiaries on form type 1, then
    /// 04 EPS totals and 05 ARL totals. The request's parameters and flags live in instance fields
    /// set by Inicializar, so an instance holds one request at a time.
    /// </summary>
    public class FiaArchivoV2 : BaseBD, IArchivosPLanos
    {
        HerramientasReportes prcHerramientas;
        /// <summary>
        /// Ejecutar opens this only for a known form type and closes it in its finally block.
        /// </summary>
        IDbConnection cnBD;
        PeticionBD bdPeticion;
        UtilHG Funcion = new UtilHG();
        UtilRptBD Util;

        /// <summary>
        /// This is the request whose status every CambiarEstado call updates. Inicializar sets it;
        /// until then it is 0.
        /// </summary>
        long CodPeticion;

        bool bCterEspeciales;
        bool bArchivoBase;

        /// <summary>
        /// This holds the request's parameter XML, read by every ResultadoParametro call.
        /// </summary>
        string sParamXML = "";

        public FiaArchivoV2(Motor MotorBD)
            : base(MotorBD)
        {
            // All helpers share the base Motor. Nothing is opened or read until Ejecutar runs.
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Util = new UtilRptBD(Motor);
        }

        /*Ejecuta la generación del archivo cuando hay que obtener parámetros de la petición del resporte*/
        public void Ejecutar(object o)
        {
            // The argument is ignored; every input comes from the fields Inicializar set.
            Ejecutar();
        }

        /*Ejecuta la generación de la planilla con parámetros obtenidos en la instanciación*/
        public void Ejecutar()
        {
            // One builder serves every line. Each block clears it first, and
            // ReemplazarCaracteresEspeciales may hand back a different instance.
            StringBuilder sLinea = new StringBuilder();

            const string sTipoArchivo = "FiaArchivo";
            const string sAppAutor = "FiaArchivo";

            string sSql;

            /*Ultimo flag alcanzando en generación*/
            decimal iFlagGeneracion = 0;

            /*Registro actual en generación*/
            decimal iRegistroActual = 0;

            decimal iSecForm;
            decimal iTipoForm;

            // Every failure below ends in the catch, including bad parameters and an unknown form
            // type. The catch records Error on the request instead of throwing.
            try
            {
                // Parameter 1 holds the form sequence from position 7 on. decimal.Parse reads that
                // remainder with the current culture and throws FormatException if it is not a
                // number; the catch then reports flag 0.
                iSecForm = decimal.Parse(Funcion.Substr(ResultadoParametro(1).ToString(), 7));
                // Periodo (parameter 0) and the sequence select the Fia_TCL row whose
                // CodPlanillaTipo decides every layout below.
                sSql = "SELECT CodPlanillaTipo FROM Fia_TCL WHERE Periodo = " + Motor.Sql.Cadena(ResultadoParametro(0).ToString()) + " AND SecFormulario = " + Motor.Sql.Numero(iSecForm);

                // The scalar is turned into text and parsed, so it must be numeric.
                iTipoForm = decimal.Parse(Motor.LeerEscalar(sSql, (object)0).ToString());

                // This stage counter is reported with any error. It is 0 if reading the parameters
                // or the form type fails, 1 while writing the header and 2 during the detail
                // records. Each later section adds one more. The beneficiary section counts only
                // for form type 1. So the EPS totals run at 4 for type 1 but at 3 for types 2 and
                // 3, and a finished type-1 file reaches 6.
                iFlagGeneracion += 1;

                // Form types 1, 2 and 3 share this path. Any other value throws before the
                // connection is created, and the catch records Error with flag 1. Type 3 changes
                // the header, the detail query and the detail line. Only type 1 adds the
                // beneficiary lines and the EPS incapacity and maternity totals.
                if (iTipoForm == 1 || iTipoForm == 2 || iTipoForm == 3)
                {
                    // One connection serves every section. Each section's reader is disposed by
                    // its using block before the next command runs, so no two readers are ever
                    // open on it at once.
                    cnBD = Motor.CrearConnection();
                    cnBD.Open();

                    // This must come before the first EscribirLinea. TerminarGeneracionArchivo and
                    // InsertarArchivoPlano run only after the last section, so a failure in any
                    // section skips both.
                    prcHerramientas.inicializarGeneracionArchivo(sTipoArchivo, sAppAutor, bArchivoBase);




                    /* Registros tipo 01 
                     * Encuadernado: 1
                     * Carpeta: Todo
                     * Nombre Archivo: 01_AFIS_Registro_de_Contenido_TrabajadoresIndependientes.TXT
                     * Manual: Tabla 1
                     * Página: 34
                     */
                    using (IDbCommand cmdAux = Motor.CrearCommand(cnBD))
                    {
                        // PersonaJuridica_tpp is tied only to the code from parameter 2, not to
                        // the form row, so the employer written is whichever one that code names.
                        // Only the first row returned is used.
                        cmdAux.CommandText = "SELECT pj.PersonaJuridica, pj.NitPersonaJuridica, pj.DigitoVerificacion, fp.Identificador, f.FormaPresentacion, f.CodSucursal, f.NombreSucursal, f.CodARP, f.PeriodoOtros, f.PeriodoSalud, f.NumRadicacion, f.TotalEmpleados, f.ValorTotalnomina, f.TipoAportante FROM Fia_TCL f, PersonaJuridica_tpp pj, FiaPlanillaTipo_TCL fp WHERE fp.CodPlanillaTipo = f.CodPlanillaTipo AND f.Periodo = " + Motor.CrearParam(cmdAux, "Periodo") + " AND f.SecFormulario = " + Motor.CrearParam(cmdAux, "SecFormulario") + " AND pj.CodPersonaJuridica = " + Motor.CrearParam(cmdAux, "CodPersonaJuridica");
                        Motor.ValorParam(cmdAux, "Periodo", ResultadoParametro(0));
                        Motor.ValorParam(cmdAux, "SecFormulario", iSecForm);
                        Motor.ValorParam(cmdAux, "CodPersonaJuridica", ResultadoParametro(2));

                        using (IDataReader drAux = cmdAux.ExecuteReader())
                        {
                            // When no row matches, no 01 record is written and generation still
                            // goes on to the detail records.
                            if (drAux.Read())
                            {
                                // This status is set only when the header row exists.
                                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Registro Tipo 1");
                                string sFiligran;
                                string sFechaFiligran;
                                // Only form type 3 writes the paper filigree and its date, from
                                // parameters 3 and 4. Other types write ten blanks for each and
                                // never read those parameters, so their requests need not carry
                                // them.
                                if (iTipoForm == 3)
                                {
                                    sFiligran = Funcion.RPad(ResultadoParametro(3).ToString(), 10, ' ');
                                    // Parameter 4 is a DateTime when its TipoDato is F. Its text
                                    // is parsed back under the same culture and written as ten
                                    // characters, e.g. 2024/03/15 in the request gives 2024-03-15.
                                    sFechaFiligran = DateTime.Parse(ResultadoParametro(4).ToString()).ToString("yyyy-MM-dd");
                                }
                                else
                                {
                                    sFiligran = Funcion.LPad(" ", 10, ' ');
                                    sFechaFiligran = Funcion.LPad(" ", 10, ' ');
                                }


                                // sLinea is shared by every record in the method, so each line
                                // starts with Clear. Counts and totals are left-padded with zeros;
                                // e.g. 37 workers gives 00037, and a payroll of 45,800,000 gives
                                // 000045800000.
                                sLinea.Clear();

                                //SPACE(2)	REQUERIDO	Tipo de Registro  	10
                                sLinea.Append("0100001");
                                //60	PERSONA JURIDICA 	REQUERIDO 	Digite Informacion
                                sLinea.Append(Funcion.RPad(drAux.GetString(0).Trim(), 200, ' '));

                                //COL-2	TIPO DE DOCUMENTO	REQUERIDO	Seleccione informacion
                                sLinea.Append("NI");

                                //16	NIT. PERSONA JURIDICA	REQUERIDO 	Digite Informacion
                                sLinea.Append(Funcion.RPad(drAux.GetString(1).Trim(), 16, ' '));

                                //1	DIGITO DE VERIFICACION	ALF-NUM	Digite Informacion
                                sLinea.Append(drAux.GetString(2));

                                //4	IDENTIFICACION DE PLANILLA TIPO	REQUERIDO	Seleccione informacion
                                sLinea.Append(drAux.GetString(3));

                                //10	FILIGRANA DE VERIFICACION EN PAPEL PARA PRESENTACION MANUAL	OPCIONAL 	Digite Informacion (Este campo es requerido cuando el tipo de planilla corresponda a UNICA – E o INICIO –I o CORRECCION).
                                sLinea.Append(sFiligran);

                                //10	FECHA DEL FORMULARIO IMPRESO CON FILIGRANA	OPCIONAL	Digite Informacion (Este campo es requerido cuando el tipo de planilla corresponda a UNICA – E o INICIO –I o CORRECCION).
                                sLinea.Append(sFechaFiligran);

                                //1	FORMA DE PRESENTACION	REQUERIDO	Seleccione informacion
                                sLinea.Append(drAux.GetString(4));

                                //10	CODIGO DE LA SUCURSAL	REQUERIDO	Digite Informacion
                                sLinea.Append(Funcion.RPad(Funcion.Nvl(drAux, 5, ' ').ToString(), 10, ' '));

                                //40	NOMBRE DE LA SUCURSAL	REQUERIDO	Digite Informacion
                                sLinea.Append(Funcion.RPad(Funcion.Nvl(drAux, 6, ' ').ToString(), 40, ' '));

                                //6	CODIGO ARP AL CUAL ESTA AFILIADO	REQUERIDO 	Digite Informacion
                                sLinea.Append(Funcion.RPad(Funcion.Nvl(drAux, 7, ' ').ToString(), 6, ' '));

                                //7	PERÍODO	REQUERIDO	Digite Informacion (LIQUIDACIÓN)
                                sLinea.Append(
                                    Funcion.Substr(drAux.GetString(8), 1, 4) + "-" + Funcion.Substr(drAux.GetString(8), 5, 2)
                                );

                                //10	FECHA LIMITE DE COBRO	FECHA	Formato: AAAA-MM-DD.
                                sLinea.Append(
                                   Funcion.Substr(drAux.GetString(9), 1, 4) + "-" + Funcion.Substr(drAux.GetString(9), 5, 2)
                                );

                                //20	NUMERO DE LA RADICACION ASIGNADA POR OPERADOR PILA	OPCIONAL	Digite Informacion
                                sLinea.Append(Funcion.RPad(Funcion.Nvl(drAux, 10, "0000000000").ToString(), 20, ' '));

                                //5	TOTAL COTIZANTES NOMINA	REQUERIDO	Formato "5n" ej: 00001
                                sLinea.Append(Funcion.LPad(drAux.GetDecimal(11).ToString(), 5, '0'));

                                //12	VALOR TOTAL DE LA NÓMINA	REQUERIDO	Formato: "12n" ej: 000001000000
                                sLinea.Append(Funcion.LPad(drAux.GetDecimal(12).ToString(), 12, '0'));

                                //1	TIPO DE APORTANTE	REQUERIDO	Seleccione informacion
                                sLinea.Append(drAux.GetDecimal(13));

                                //2	ESTADO DE LA PLANILLA	REQUERIDO	Seleccione informacion
                                sLinea.Append("00");



                                // Replacement runs on the whole assembled line after padding, and
                                // only when Inicializar received CterEspeciales as true. The
                                // returned builder takes the place of sLinea, so later lines are
                                // built on whatever instance it returns. A replacement that
                                // changes the text length changes the fixed widths too.
                                if (bCterEspeciales)
                                    sLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sLinea);

                                // Every written line is preceded by this call, with the reader
                                // still on the row that produced the line. Each record block below
                                // keeps the same pair in the same order.
                                prcHerramientas.GenerarNodoGuia(drAux);
                                prcHerramientas.EscribirLinea(sLinea);

                            }
                        }
                    }













                    /* Registros tipo 02 
                     * Encuadernado: 2
                     * Carpeta: Todo
                     * Nombre Archivo: 02_AFIS_Registro_Detallado_de_Cotizantes_Independiente.TXT
                     * Manual: Tabla 2
                     * Página: 40
                     */
                    iFlagGeneracion += 1;
                    // These are the detail records. For form types 1 and 2, one query row may give
                    // up to three lines; for type 3, each row gives one.
                    using (IDbCommand cmdAux = Motor.CrearCommand(cnBD))
                    {

                        if (iTipoForm == 3)
                        {
                            // For form type 3, each worker of the requested form is matched by
                            // CodEmpleado and NumVinculacion with its row in a type-1 form. That
                            // form must have the same CodTipo, and its Periodo must equal this
                            // form's PeriodoProceso. The first half of the union returns mostly
                            // that type-1 row's values, tagged 'A'. The second half returns a row
                            // tagged 'C' whose IBC and contribution amounts are the sum of both
                            // rows; e.g. IbcAFP 1,000,000 there plus 200,000 here gives 1,200,000.
                            // The inner joins leave out workers with no matching type-1 row. ORDER
                            // BY Sec, Tipo puts each 'A' row just before its 'C' row.
                            cmdAux.CommandText = @"SELECT fd.Sec," + Motor.Sql.Owner() + @"AliasNumero_FRH('FIATIPODOC', e.CodTipoDocumento), 
                         e.NumDocumento, fd.TipoCotizante, fd.SubTipoCotizante, fd.EsExtranjeroNoPension, fd.CodCiudadUbicacion, 
                         e.Apellido1, e.Apellido2, e.Nombre1, e.Nombre2, fd.NovING, fd.NovRET, fd.NovTDE, fd.NovTAE, fd.NovTDP, fd.NovTAP, 
                         fd.NovVSP, fd.Tipo, fd.NovVST, fd.NovSLN, fd.NovIGE, fd.NovLMA, fd.NovVAC, fd.NovAVP, fd.NovVCT, fd.NovIRP, 
                         fd.CodAFPPertenece, fd.CodAFPTraslada, fd.CodEPSPertenece, fd.CodEPSTraslada, fd.CodCCF, 
                         fd.DiasCotAFP, fd.DiasCotEPS, fd.DiasCotARP, fd.DiasCotCCF, fd.Salariobasico, fd.EsSalarioIntegral, fd.IbcAFP, fd.IbcEPS, fd.IbcARP, 
                         fd.IbcCCF, fd.AFPTarifa, fd.AFPApObligatorio, fd.AFPApVoluntarioEmpleado, fd.AFPApVoluntarioPatrono, 
                         fd.AFPApFSP, fd.AFPApFSPSubsistencia, fd.AFPValorNoRetenido, fd.EPStarifa, fd.EPSApObligatorio, fd.EPSUpcAdicional, 
                         fd.EPSValorIncEg, fd.EPSValorLicMat, fd.ARPTarifa, fd.ARPCentroTrabajo, fd.ARPApObligatorio, fd.CCFTarifa, fd.CCFAporte, fd.SenaTarifa, fd.SenaAporte, 
                         fd.ICBFTarifa, fd.ICBFAporte, fd.ESAPTarifa, fd.ESAPAporte, fd.MinEduTarifa, fd.MinEduAporte, fd.DiasSLN, fd.DiasCOM, 
                         fd.EpsApPatronoSLN, fd.AfpApPatronoSLN, fd.DiasLAB, fd.IBCAFPCOMIS, fd.IBCEPSCOMIS, fd.IBCARPCOMIS, fd.IBCCCFCOMIS, 
                         fd.IBCARPSLN, fd.IBCCCFSLN, fd.EXONERASENAICBF, fd.IBCAFPSLN, fd.IBCEPSSLN, fd.AFPTARIFASLN, fd.EPSTARIFASLN  
                         FROM ( SELECT fdn.Sec, fde.TipoCotizante, 
                               fde.SubTipoCotizante, fde.EsExtranjeroNoPension, fde.CodCiudadUbicacion, fde.NovING, fde.NovRET, fde.NovTDE, 
                               fde.NovTAE, fde.NovTDP, fde.NovTAP, fde.NovVSP, 'A' Tipo, fde.NovVST, fde.NovSLN, fde.NovIGE, fde.NovLMA, fde.NovVAC, 
                               fde.NovAVP, fde.NovVCT, fde.NovIRP, fde.CodAFPPertenece, fde.CodAFPTraslada, fde.CodEPSPertenece, fde.CodEPSTraslada, 
                               fde.CodCCF, fde.DiasCotAFP, fde.DiasCotEPS, fde.DiasCotARP, fde.DiasCotCCF, fde.Salariobasico, fde.EsSalarioIntegral, 
                               fde.IbcAFP, fde.IbcEPS, fde.IbcARP, fde.IbcCCF, fde.AFPTarifa, 
                               fde.AFPApObligatorio, fde.AFPApVoluntarioEmpleado, fde.AFPApVoluntarioPatrono, fde.AFPApFSP, fde.AFPApFSPSubsistencia, 
                               fde.AFPValorNoRetenido, fde.EPStarifa, 
                               fde.EPSApObligatorio, fde.EPSUpcAdicional, fde.EPSValorIncEg, fde.EPSValorLicMat, fde.ARPTarifa, fde.ARPCentroTrabajo, 
                               fde.ARPApObligatorio, fde.CCFTarifa, fde.CCFAporte, fde.SenaTarifa, fde.SenaAporte, fde.ICBFTarifa, fde.ICBFAporte, 
                               fde.ESAPTarifa, fde.ESAPAporte, fde.MinEduTarifa, fde.MinEduAporte, fde.CodEmpleado, fde.DiasSLN, fde.DiasCOM, 
                               fde.EpsApPatronoSLN, fde.AfpApPatronoSLN, fde.DiasLAB, fde.IBCAFPCOMIS, fde.IBCEPSCOMIS, fde.IBCARPCOMIS, fde.IBCCCFCOMIS, 
                               fde.IBCARPSLN, fde.IBCCCFSLN, fde.EXONERASENAICBF, fde.IBCAFPSLN, fde.IBCEPSSLN, fde.AFPTARIFASLN, fde.EPSTARIFASLN  
                               FROM Fia_TCL fe, FiaDet_TCL fde, Fia_TCL fn, FiaDet_TCL fdn 
                               WHERE fde.Periodo = fe.Periodo AND fde.SecFormulario = fe.SecFormulario AND fdn.Periodo = fn.Periodo 
                               AND fdn.SecFormulario = fn.SecFormulario AND fe.Periodo = fn.PeriodoProceso AND fe.CodPlanillaTipo = 1 
                               AND fe.CodTipo = fn.CodTipo AND fde.CodEmpleado = fdn.CodEmpleado AND fde.NumVinculacion = fdn.NumVinculacion
                               AND fn.Periodo = " + Motor.CrearParam(cmdAux, "Periodo") + " AND fn.SecFormulario = " + Motor.CrearParam(cmdAux, "SecFormulario") + @" 
               UNION 
               SELECT fdn.Sec, fdn.TipoCotizante, fdn.SubTipoCotizante, fdn.EsExtranjeroNoPension, fdn.CodCiudadUbicacion, fde.NovING, 
               fdn.NovRET, fde.NovTDE, fde.NovTAE, fde.NovTDP, fde.NovTAP, fde.NovVSP, 'C' Tipo, fde.NovVST, fde.NovSLN, fde.NovIGE, 
               fde.NovLMA, fde.NovVAC, 
               fde.NovAVP, fde.NovVCT, fde.NovIRP, fdn.CodAFPPertenece, fdn.CodAFPTraslada, fdn.CodEPSPertenece, fdn.CodEPSTraslada, fdn.CodCCF, 
               fde.DiasCotAFP, fde.DiasCotEPS, fde.DiasCotARP, fde.DiasCotCCF, fdn.Salariobasico, fdn.EsSalarioIntegral, fde.IbcAFP + fdn.IbcAFP, 
               fde.IbcEPS + fdn.IbcEPS, fde.IbcARP + fdn.IbcARP, fde.IbcCCF + fdn.IbcCCF, fdn.AFPTarifa, fde.AFPApObligatorio + fdn.AFPApObligatorio, 
               fdn.AFPApVoluntarioEmpleado, fdn.AFPApVoluntarioPatrono, fde.AFPApFSP + fdn.AFPApFSP, fde.AFPApFSPSubsistencia + fdn.AFPApFSPSubsistencia, 
               fdn.AFPValorNoRetenido, fdn.EPStarifa, fde.EPSApObligatorio + fdn.EPSApObligatorio, fdn.EPSUpcAdicional, fdn.EPSValorIncEg, fdn.EPSValorLicMat, 
               fdn.ARPTarifa, fdn.ARPCentroTrabajo, fde.ARPApObligatorio + fdn.ARPApObligatorio, fdn.CCFTarifa, fde.CCFAporte + fdn.CCFAporte, fdn.SenaTarifa, 
               fde.SenaAporte + fdn.SenaAporte, fdn.ICBFTarifa, fde.ICBFAporte + fdn.ICBFAporte, fdn.ESAPTarifa, fde.ESAPAporte + fdn.ESAPAporte, fdn.MinEduTarifa, 
               fde.MinEduAporte + fdn.MinEduAporte, fdn.CodEmpleado, fdn.DiasSLN, fdn.DiasCOM, fdn.EpsApPatronoSLN, fdn.AfpApPatronoSLN, fdn.DiasLAB, 
               fdn.IBCAFPCOMIS, fdn.IBCEPSCOMIS, fdn.IBCARPCOMIS, fdn.IBCCCFCOMIS, fdn.IBCARPSLN, fdn.IBCCCFSLN, fdn.EXONERASENAICBF, 
               fdn.IBCAFPSLN, fdn.IBCEPSSLN, fdn.AFPTARIFASLN, fdn.EPSTARIFASLN  FROM Fia_TCL fe, FiaDet_TCL fde, Fia_TCL fn, FiaDet_TCL fdn 
               WHERE fde.Periodo = fe.Periodo AND fde.SecFormulario = fe.SecFormulario AND fdn.Periodo = fn.Periodo AND fdn.SecFormulario = fn.SecFormulario 
               AND fe.Periodo = fn.PeriodoProceso AND fe.CodPlanillaTipo = 1 AND fe.CodTipo = fn.CodTipo AND fde.CodEmpleado = fdn.CodEmpleado 
               AND fde.NumVinculacion = fdn.NumVinculacion AND fn.Periodo = " + Motor.NombreParam("Periodo") + @" AND fn.SecFormulario = " + Motor.NombreParam("SecFormulario") + @" ) fd, Empleado_TPP e 
               WHERE e.CodEmpleado = fd.CodEmpleado ORDER BY fd.Sec, fd.Tipo";

                        }
                        else
                        {
                            // The columns here match the type-3 query only at positions 0 to 17
                            // and 19 to 66. Position 18 is NovVTE here, but in the type-3 query it
                            // is the literal Tipo. From 67 on, this query adds ibcepssln and
                            // ibcafpsln at 71 and 72, which moves DiasLAB to 73 and
                            // EXONERASENAICBF to 80. The type-3 block reads no ordinal above 66.
                            // The blocks for form types 1 and 2 read up to 84 with this layout, so
                            // adding or moving a column here means rechecking every GetString and
                            // GetDecimal index below.
                            cmdAux.CommandText = @"SELECT fd.Sec," + Motor.Sql.Owner() + @"AliasNumero_FRH('FIATIPODOC', e.CodTipoDocumento), 
                               e.NumDocumento, fd.TipoCotizante, fd.SubTipoCotizante, fd.EsExtranjeroNoPension, fd.CodCiudadUbicacion, 
                         e.Apellido1, e.Apellido2, e.Nombre1, e.Nombre2, fd.NovING, fd.NovRET, fd.NovTDE, fd.NovTAE, fd.NovTDP, fd.NovTAP, 
                         fd.NovVSP, fd.NovVTE, fd.NovVST, fd.NovSLN, fd.NovIGE, fd.NovLMA, fd.NovVAC, fd.NovAVP, fd.NovVCT, fd.NovIRP, 
                         fd.CodAFPPertenece, fd.CodAFPTraslada, fd.CodEPSPertenece, fd.CodEPSTraslada, fd.CodCCF, 
                         fd.DiasCotAFP, fd.DiasCotEPS, fd.DiasCotARP, fd.DiasCotCCF, fd.Salariobasico, fd.EsSalarioIntegral, fd.IbcAFP, fd.IbcEPS, fd.IbcARP, 
                         fd.IbcCCF, fd.AFPTarifa, fd.AFPApObligatorio, fd.AFPApVoluntarioEmpleado, fd.AFPApVoluntarioPatrono, 
                         fd.AFPApFSP, fd.AFPApFSPSubsistencia, fd.AFPValorNoRetenido, fd.EPStarifa, fd.EPSApObligatorio, fd.EPSUpcAdicional, 
                         fd.EPSValorIncEg, fd.EPSValorLicMat, fd.ARPTarifa, fd.ARPCentroTrabajo, fd.ARPApObligatorio, fd.CCFTarifa, fd.CCFAporte, fd.SenaTarifa, fd.SenaAporte, 
                         fd.ICBFTarifa, fd.ICBFAporte, fd.ESAPTarifa, fd.ESAPAporte, fd.MinEduTarifa, fd.MinEduAporte, fd.DiasSLN, fd.DiasCOM, 
                         fd.EpsApPatronoSLN, fd.AfpApPatronoSLN, fd.ibcepssln, fd.ibcafpsln, fd.DiasLAB, fd.IBCAFPCOMIS, fd.IBCEPSCOMIS, fd.IBCARPCOMIS, 
                         fd.IBCCCFCOMIS,fd.IBCARPSLN, fd.IBCCCFSLN, fd.EXONERASENAICBF, fd.IBCAFPSLN, fd.IBCEPSSLN, fd.AFPTARIFASLN, fd.EPSTARIFASLN FROM FiaDet_TCL fd, Empleado_TPP e 
                               WHERE e.CodEmpleado = fd.CodEmpleado AND fd.Periodo = " + Motor.CrearParam(cmdAux, "Periodo") + @" AND fd.SecFormulario = " + Motor.CrearParam(cmdAux, "SecFormulario") + @" ORDER BY fd.Sec";

                        }
                        // Periodo and SecFormulario are set once, after the if/else. In the type-3
                        // text, the second half of the union names the same parameters through
                        // NombreParam, so these values serve both halves.
                        Motor.ValorParam(cmdAux, "Periodo", ResultadoParametro(0));
                        Motor.ValorParam(cmdAux, "SecFormulario", iSecForm);

                        // Columns read with GetString or GetDecimal must not be NULL; only the
                        // Nvl-wrapped ones fall back to a default. A NULL in any other column ends
                        // the run with Error status at this row.
                        using (IDataReader drAux = cmdAux.ExecuteReader())
                        {
                            // The count is reset for this section. Here it counts lines written,
                            // not query rows, and it is the Fila reported with an error.
                            iRegistroActual = 0;
                            while (drAux.Read())
                            {
                                // The status is written for every row, unlike in the later
                                // sections. It is written before this row's lines are counted, so
                                // it shows how many lines have been written so far.
                                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Registros Tipo 2 - Fila: " + iRegistroActual);

                                if (iTipoForm == 3)
                                {

                                    // The sequence written is this running count, not fd.Sec, so
                                    // it numbers lines rather than detail rows.
                                    iRegistroActual = iRegistroActual + 1;
                                    decimal iSec = iRegistroActual;

                                    // Each type-3 query row gives exactly one line. With the 'A'
                                    // and 'C' rows, every matched worker therefore takes two
                                    // consecutive sequence numbers; e.g. two workers give 1 for
                                    // the first A, 2 for its C, 3 and 4 for the second. Column 18
                                    // is the Tipo literal, so the eighth novelty position carries
                                    // A or C. The FSP solidarity amount is always nine zeros and
                                    // the last position is always N.
                                    sLinea.Clear();

                                    //SPACE(2)	REQUERIDO	Tipo de Registro  	2
                                    sLinea.Append("02");
                                    //5N.	SECUENCIA DE REGISTRO	REQUERIDO	Formato "5n" ej: 00001
                                    sLinea.Append(Funcion.LPad(iSec.ToString(), 5, '0'));
                                    //Tabla 1 Anexo 4 Tipos de id	COL-3	TIPO DE DOCUMENTO COTIZANTE	REQUERIDO	2
                                    sLinea.Append(Funcion.LPad(Funcion.Nvl(drAux, 1, " ").ToString(), 2, ' '));
                                    //16	NUMERO DE IDENTIFICACION	REQUERIDO	NO Puede ser “000000000000000”
                                    sLinea.Append(Funcion.RPad(drAux.GetString(2), 16, ' '));
                                    //2	TD-Tipo de cotizante	REQUERIDO	2
                                    sLinea.Append(Funcion.LPad(drAux.GetDecimal(3).ToString(), 2, '0'));
                                    //2	ST-Subtipo de Cotizante	REQ-COND	2
                                    sLinea.Append(Funcion.LPad(Funcion.Nvl(drAux, 4, 0).ToString(), 2, '0'));
                                    //1	Colombiano en Exterior	REQUERIDO	1
                                    sLinea.Append(drAux.GetString(5));
                                    //1	COD DEPARTAMENTO UBICACION	REQUERIDO	1
                                    sLinea.Append(" ");
                                    //5	COD CIUDAD UBICACION	REQUERIDO	5
                                    sLinea.Append(Funcion.LPad(Funcion.Nvl(drAux, 6, 0).ToString(), 5, '0'));
                                    //20	1 APELLIDO DEL COTIZANTE	REQUERIDO	
                                    sLinea.Append(Funcion.RPad(drAux.GetString(7).Trim(), 20, ' '));
                                    //30	2 APELLIDO DEL COTIZANTE	OPCIONAL	
                                    sLinea.Append(Funcion.RPad(Funcion.Nvl(drAux, 8, ' ').ToString().Trim(), 30, ' '));
                                    //20	1 NOMBRE DEL COTIZANTE	REQUERIDO
                                    sLinea.Append(Funcion.RPad(drAux.GetString(9).Trim(), 20, ' '));
                                    //30	2 NOMBRE DEL COTIZANTE	OPCIONAL	
                                    sLinea.Append(Funcion.RPad(Funcion.Nvl(drAux, 10, ' ').ToString().Trim(), 30, ' '));
                                    //1	INGRESO	REQUERIDO	
                                    sLinea.Append(drAux.GetString(11));
                                    //1	RETIRO	REQUERIDO	
                                    sLinea.Append(drAux.GetString(12));
                                    //1	TDE-TRASLADO DESDE OTRA EPS	REQUERIDO	NO INCLUIR REGISTROS DE NOVEDAD DE TRASLADO DESDE O HACIA OTRA EPS
                                    sLinea.Append(drAux.GetString(13));
                                    //1	TAE-TRASLADO HACIA OTRA EPS	REQUERIDO	NO INCLUIR REGISTROS DE NOVEDAD DE TRASLADO DESDE O HACIA OTRA EPS
                                    sLinea.Append(drAux.GetString(14));
                                    //1	TDP-TRASLADO DESDE OTRO FONDO	REQUERIDO	NO INCLUIR REGISTROS DE NOVEDAD DE TRASLADO DESDE O HACIA OTRO FONDO
                                    sLinea.Append(drAux.GetString(15));
                                    //1	TAP-TRASLADO HACIA OTRO FONDO	REQUERIDO	NO INCLUIR REGISTROS DE NOVEDAD DE TRASLADO DESDE O HACIA OTRO FONDO
                                    sLinea.Append(drAux.GetString(16));
                                    //1	VSP-VARIACION PERMANENTE SALARIO	REQUERIDO	
                                    sLinea.Append(drAux.GetString(17));
                                    //1	VACACIONES/LICENCIAS NO REMUNERADAS/SUSPENSION POR INICIO DE LEGALIZACIÓN DE CUOTAS MONETARIAS SINDICALES – VST	REQUERIDO –COND	
                                    sLinea.Append(drAux.GetString(18));
                                    //1	VACACIONES/LICENCIAS NO REMUNERADAS/SUSPENSION POR INICIO DE LEGALIZACIÓN DE CUOTAS MONETARIAS SINDICALES – VST	REQUERIDO –COND	
                                    sLinea.Append(drAux.GetString(19));
                                    //1	IGE-INCAPACIDAD GENERAL	REQUERIDO –COND	
                                    sLinea.Append(drAux.GetString(20));
                                    //1	LICENCIA DE MATERNIDAD-LMA	REQUERIDO –COND	
                                    sLinea.Append(drAux.GetString(21));
                                    //1	VACACIONES/LICENCIAS NO REMUNERADAS/SUSPENSION POR INICIO DE LEGALIZACIÓN DE CUOTAS MONETARIAS SINDICALES — VAC	REQUERIDO –COND	
                                    sLinea.Append(drAux.GetString(22));
                                    //1	AVP-Aporte voluntario pensionado	OPCIONAL	
                                    sLinea.Append(drAux.GetString(23));
                                    //1	VACACIONES/LICENCIAS NO REMUNERADAS/SUSPENSION POR INICIO DE LEGALIZACIÓN DE CUOTAS MONETARIAS SINDICALES - VCT	REQUERIDO –COND	
                                    sLinea.Append(drAux.GetString(24));
                                    //1	IRP-PENSIONADO POR INVALIDEZ	OPCIONAL	
                                    sLinea.Append(drAux.GetString(25));
                                    //2	CO-CODIGO DE AFP PERTENECIENTE	OPCIONAL	ID de la informacion anterior
                                    sLinea.Append(Funcion.LPad(Funcion.Nvl(drAux, 26, 0).ToString(), 2, '0'));
                                    //6	CO-CODIGO DE AFP HACIA LA CUAL TRASLADA	REQ-COND	ID de la informacion anterior
                                    sLinea.Append(Funcion.RPad(Funcion.Nvl(drAux, 27, ' ').ToString(), 6, ' '));
                                    //6	CO-CODIGO DE EPS PERTENECE	REQUERIDO	ID de la informacion anterior
                                    sLinea.Append(Funcion.RPad(Funcion.Nvl(drAux, 28, ' ').ToString(), 6, ' '));
                                    //6	CO-CODIGO DE EPS HACIA LA CUAL TRASLADA	REQ-COND	ID de la informacion anterior
                                    sLinea.Append(Funcion.RPad(Funcion.Nvl(drAux, 29, ' ').ToString(), 6, ' '));
                                    //6	CO-CODIGO DE CCF	REQUERIDO	ID de la informacion anterior
                                    sLinea.Append(Funcion.RPad(Funcion.Nvl(drAux, 30, ' ').ToString(), 6, ' '));
                                    //6	CO-CODIGO DE CCF	OPCIONAL	ID de la informacion anterior
                                    sLinea.Append(Funcion.RPad(Funcion.Nvl(drAux, 31, ' ').ToString(), 6, ' '));
                                    //2	DIAS COTIZADOS AFP	REQUERIDO –COND	
                                    sLinea.Append(Funcion.LPad(drAux.GetDecimal(32).ToString(), 2, '0'));
                                    //2	DIAS COTIZADOS EPS	REQUERIDO –COND	
                                    sLinea.Append(Funcion.LPad(drAux.GetDecimal(33).ToString(), 2, '0'));
                                    //2	DIAS COTIZADOS ARP	REQUERIDO –COND	
                                    sLinea.Append(Funcion.LPad(drAux.GetDecimal(34).ToString(), 2, '0'));
                                    //2	DIAS COTIZADOS CCF	REQUERIDO –COND	
                                    sLinea.Append(Funcion.LPad(drAux.GetDecimal(35).ToString(), 2, '0'));
                                    //9	SALARIO BASICO	REQUERIDO –COND	
                                    sLinea.Append(Funcion.LPad(drAux.GetDecimal(36).ToString(), 9, '0'));
                                    //1	e - INTEGRAL	REQUERIDO	
                                    sLinea.Append(drAux.GetString(37));
                                    //9	IBC AFP	REQUERIDO –COND	
                                    sLinea.Append(Funcion.LPad(drAux.GetDecimal(38).ToString(), 9, '0'));
                                    //9	IBC EPS	REQUERIDO –COND	
                                    sLinea.Append(Funcion.LPad(drAux.GetDecimal(39).ToString(), 9, '0'));
                                    //9	IBC ARP	REQUERIDO –COND	
                                    sLinea.Append(Funcion.LPad(drAux.GetDecimal(40).ToString(), 9, '0'));
                                    //9	IBC CCF	REQUERIDO –COND	
                                    sLinea.Append(Funcion.LPad(drAux.GetDecimal(41).ToString(), 9, '0'));
                                    //7	TARIFA AFP	REQUERIDO –COND	“Formato n.nn” ej: 0.092
                                    sLinea.Append(drAux.GetDecimal(42) != 0 ? Funcion.RPad(drAux.GetDecimal(42).ToString(), 7, '0').Replace(",", ".") : "0.00000");
                                    //9	COTIZACIÓN OBLIGATORIA AFP	REQUERIDO –COND	
                                    sLinea.Append(Funcion.LPad(drAux.GetDecimal(43).ToString(), 9, '0'));
                                    //9	COTIZACION VOLUNTARIA AFILIADO	REQUERIDO –COND	
                                    sLinea.Append(Funcion.LPad(Funcion.Nvl(drAux, 44, 0).ToString(), 9, '0'));
                                    //9	COTIZACIÓN VOLUNTARIA PATRONO	REQUERIDO –COND	
                                    sLinea.Append(Funcion.LPad(Funcion.Nvl(drAux, 45, 0).ToString(), 9, '0'));
                                    //9	FSP SOLIDARIDAD PENSIONAL (1%)	REQUERIDO -COND	
                                    sLinea.Append(Funcion.LPad("0", 9, '0'));
                                    //9	COTIZACIÓN APORTES A FSP SUBSISTENCIA	REQUERIDO –COND	
                                    sLinea.Append(Funcion.LPad(drAux.GetDecimal(46).ToString(), 9, '0'));
                                    //9	APORTE VOLUNTARIO AL FSP	REQUERIDO –COND	
                                    sLinea.Append(Funcion.LPad(drAux.GetDecimal(47).ToString(), 9, '0'));
                                    //9	VALOR NO RETENIDO P01	REQUERIDO –COND	
                                    sLinea.Append(Funcion.LPad(Funcion.Nvl(drAux, 48, 0).ToString(), 9, '0'));
                                    //7	TARIFA EPS	REQUERIDO –COND	“Formato n.nn” ej: 0.125
                                    sLinea.Append(drAux.GetDecimal(49) != 0 ? Funcion.RPad(drAux.GetDecimal(49).ToString(), 7, '0').Replace(",", ".") : "0.00000");
                                    //9	COTIZACIÓN OBLIGATORIA A SALUD	REQUERIDO –COND	
                                    sLinea.Append(Funcion.LPad(drAux.GetDecimal(50).ToString(), 9, '0'));
                                    //9	UPC ADICIONAL	REQUERIDO –COND	
                                    sLinea.Append(Funcion.LPad(Funcion.Nvl(drAux, 51, 0).ToString(), 9, '0'));
                                    //15	INDICADOR DE ENFERMEDAD GENERAL POR PAGAR O PAGADO POR LA EPS –B01	REQUERIDO –COND	
                                    sLinea.Append(Funcion.RPad(decimal.Parse(Funcion.Nvl(drAux, 52, 0).ToString()) == 0 ? " " : "1", 15, ' '));
                                    //9	VALOR INCAPACIDAD ENFERMEDAD	REQUERIDO –COND	
                                    sLinea.Append(Funcion.LPad(Funcion.Nvl(drAux, 52, 0).ToString(), 9, '0'));
                                    //15	INDICADOR LICENCIA DE MATERNIDAD P01	REQUERIDO –COND	
                                    sLinea.Append(Funcion.RPad(decimal.Parse(Funcion.Nvl(drAux, 53, 0).ToString()) == 0 ? " " : "1", 15, ' '));
                                    //9	VALOR LICENCIA DE MATERNIDAD	REQUERIDO –COND	
                                    sLinea.Append(Funcion.LPad(Funcion.Nvl(drAux, 53, 0).ToString(), 9, '0'));
                                    //7	TARIFA ARP (% TOTAL)	REQUERIDO –COND	“Formato n.nn” ej: 0.01044
                                    sLinea.Append(drAux.GetDecimal(54) != 0 ? Funcion.RPad(drAux.GetDecimal(54).ToString(), 9, '0').Replace(",",".") : "0.0000000");
                                    //9	COTIZACION O APORTE POR PAGAR ARP	REQUERIDO –COND	
                                    sLinea.Append(Funcion.LPad(drAux.GetDecimal(55).ToString(), 9, '0'));
                                    //9	APORTE O COTIZ O MULTAS POR PAGAR POR LA ARP O PAGADOS POR LA ARP	REQUERIDO –COND	
                                    sLinea.Append(Funcion.LPad(drAux.GetDecimal(56).ToString(), 9, '0'));
                                    //7	TARIFA CCF	REQUERIDO –COND	“Formato n.nn” ej: 0.004
                                    sLinea.Append(drAux.GetDecimal(57) != 0 ? Funcion.RPad(drAux.GetDecimal(57).ToString(), 7, '0').Replace(",", ".") : "0.00000");
                                    //9	APORTE A CCF	REQUERIDO –COND	
                                    sLinea.Append(Funcion.LPad(drAux.GetDecimal(58).ToString(), 9, '0'));
                                    //7	TARIFA SENA	REQUERIDO –COND	“Formato n.nn” ej: 0.002
                                    sLinea.Append(drAux.GetDecimal(59) != 0 ? Funcion.RPad(drAux.GetDecimal(59).ToString(), 7, '0').Replace(",", ".") : "0.00000");
                                    //9	COTIZ O APORTE AL SENA	REQUERIDO –COND	
                                    sLinea.Append(Funcion.LPad(drAux.GetDecimal(60).ToString(), 9, '0'));
                                    //7	TARIFA ICBF	REQUERIDO –COND	“Formato n.nn” ej: 0.003
                                    sLinea.Append(drAux.GetDecimal(61) != 0 ? Funcion.RPad(drAux.GetDecimal(61).ToString(), 7, '0').Replace(",", ".") : "0.00000");
                                    //9	COTIZ O APORTE AL ICBF	REQUERIDO –COND	
                                    sLinea.Append(Funcion.LPad(drAux.GetDecimal(62).ToString(), 9, '0'));
                                    //7	TARIFA ESAP	REQUERIDO –COND	“Formato n.nn” ej: 0.001
                                    sLinea.Append(drAux.GetDecimal(63) != 0 ? Funcion.RPad(drAux.GetDecimal(63).ToString(), 7, '0').Replace(",", ".") : "0.00000");
                                    //9	COTIZ O APORTE A LA ESAP	REQUERIDO –COND	
                                    sLinea.Append(Funcion.LPad(drAux.GetDecimal(64).ToString(), 9, '0'));
                                    //7	TARIFA MIN EDUCACION	REQUERIDO -COND	“Formato n.nn” ej: 0.001
                                    sLinea.Append(decimal.Parse(Funcion.Nvl(drAux, 65, 0).ToString()) != 0 ? Funcion.RPad(drAux.GetDecimal(65).ToString(), 7, '0').Replace(",", ".") : "0.00000");
                                    //9	COTIZ O APORTE AL MIN EDUCACION	REQUERIDO –COND	
                                    sLinea.Append(Funcion.LPad(Funcion.Nvl(drAux, 66, 0).ToString(), 9, '0'));
                                    //2	CO-CODIGO DE AFP DESDE LA CUAL TRASLADA	REQ-COND	ID de la informacion anterior
                                    sLinea.Append(Funcion.RPad(" ", 2, ' '));
                                    //16	NUMERO DE IDENTIFICACION DEL TRABAJADOR POR EL CUAL COTIZA	REQ-COND	ID del Tabla 01 Anexo 4
                                    sLinea.Append(Funcion.RPad(" ", 16, ' '));
                                    //1	MODALIDAD DE INGRESO	REQ-COND	N -> NORMAL, T -> FALLECIDO, E -> EMPLEADOR SIN APORTES
                                    sLinea.Append("N");

                                    if (bCterEspeciales)
                                        sLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sLinea);

                                    prcHerramientas.GenerarNodoGuia(drAux);
                                    prcHerramientas.EscribirLinea(sLinea);
                                }
                                else
                                {
                                    /*
                                   COLUMNAS

                                   1 INGRESO
                                   2 RETIRO
                                   3 TDE-TRASLADO DESDE OTRA EPS
                                   4 TAE-TRASLADO HACIA OTRA EPS
                                   5 TDP-TRASLADO DESDE OTRO FONDO
                                   6 TAP-TRASLADO HACIA OTRO FONDO
                                   7 VSP-VARIACION PERMANENTE SALARIO
                                   8 VST-VARIACION TRANSITORIA SALARIO/VACACIONES/LICENCIAS NO REMUNERADAS/SUSPENSION POR INICIO DE LEGALIZACIÓN DE CUOTAS MONETARIAS SINDICALES
                                   9 SLN-SUSPENSION TEMPORAL DEL CONTRATO DE TRABAJO O LICENCIAS NO REMUNERADAS O HUELGA LEGAL
                                   10 IGE-INCAPACIDAD GENERAL
                                   11 LMA-LICENCIA DE MATERNIDAD O LICENCIA DE PATERNIDAD
                                   12 VAC. DE LICENCIAS NO REMUNERADAS/SUSPENSION POR INICIO DE LEGALIZACIÓN DE CUOTAS MONETARIAS SINDICALES
                                   13 AVP-PENSIONADO CON SECTOR PRIVADO AUN SI DIVISION PENSION FONDO DE PENSIONES
                                   14 VACACIONES/LICENCIAS NO REMUNERADAS/SUSPENSION POR INICIO DE LEGALIZACIÓN DE CUOTAS MONETARIAS SINDICALES - VCT
                                   15 IRP-PENSIONADO POR INVALIDEZ
                                   */
                                    if (drAux.GetDecimal(73) > 0)
                                    {
                                        // One detail row can give up to three lines, always in
                                        // this order: this regular line when DiasLAB is above
                                        // zero, an SLN line when NovSLN is X, and a COM line when
                                        // DiasCOM is not zero. The count rises once per line
                                        // written, so the sequence has no gaps across the three
                                        // kinds. E.g. a first worker with only worked days takes
                                        // 1, and a second with worked days and an SLN takes 2 and
                                        // 3. A row that meets none of the three conditions writes
                                        // nothing.
                                        iRegistroActual = iRegistroActual + 1;
                                        decimal iSec = iRegistroActual;

                                        // Tariffs are written as the decimal's text, padded on the
                                        // right with zeros to seven characters, with any comma
                                        // turned into a point. So 0.16 gives 0.16000 under either
                                        // decimal separator. A zero tariff is written as the
                                        // literal 0.00000. In both layouts the ARP tariff takes
                                        // nine characters, e.g. 0.00522 gives 0.0052200 and zero
                                        // gives 0.0000000.
                                        sLinea.Clear();

                                        //SPACE(2)	REQUERIDO	Tipo de Registro  	2
                                        sLinea.Append("02");
                                        //5N.	SECUENCIA DE REGISTRO	REQUERIDO	Formato "5n" ej: 00001
                                        sLinea.Append(Funcion.LPad(iSec.ToString(), 5, '0'));
                                        //Tabla 1 Anexo 4 Tipos de id	COL-3	TIPO DE DOCUMENTO COTIZANTE	REQUERIDO	2
                                        sLinea.Append(Funcion.LPad(Funcion.Nvl(drAux, 1, " ").ToString(), 2, ' '));
                                        //16	NUMERO DE IDENTIFICACION	REQUERIDO	NO Puede ser “000000000000000”
                                        sLinea.Append(Funcion.RPad(drAux.GetString(2), 16, ' '));
                                        //2	TD-Tipo de cotizante	REQUERIDO	2
                                        sLinea.Append(Funcion.LPad(drAux.GetDecimal(3).ToString(), 2, '0'));
                                        //2	ST-Subtipo de Cotizante	REQ-COND	2
                                        sLinea.Append(Funcion.LPad(Funcion.Nvl(drAux, 4, 0).ToString(), 2, '0'));
                                        //1	Colombiano en Exterior	REQUERIDO	1
                                        sLinea.Append(drAux.GetString(5));
                                        //1	COD DEPARTAMENTO UBICACION	REQUERIDO	1
                                        sLinea.Append(" ");
                                        //5	COD CIUDAD UBICACION	REQUERIDO	5
                                        sLinea.Append(Funcion.LPad(Funcion.Nvl(drAux, 6, 0).ToString(), 5, '0'));
                                        //20	1 APELLIDO DEL COTIZANTE	REQUERIDO	
                                        sLinea.Append(Funcion.RPad(drAux.GetString(7).Trim(), 20, ' '));
                                        //30	2 APELLIDO DEL COTIZANTE	OPCIONAL	
                                        sLinea.Append(Funcion.RPad(Funcion.Nvl(drAux, 8, ' ').ToString().Trim(), 30, ' '));
                                        //20	1 NOMBRE DEL COTIZANTE	REQUERIDO
                                        sLinea.Append(Funcion.RPad(drAux.GetString(9).Trim(), 20, ' '));
                                        //30	2 NOMBRE DEL COTIZANTE	OPCIONAL	
                                        sLinea.Append(Funcion.RPad(Funcion.Nvl(drAux, 10, ' ').ToString().Trim(), 30, ' '));
                                        //1	INGRESO	REQUERIDO	
                                        sLinea.Append(drAux.GetString(11));
                                        //1	RETIRO	REQUERIDO	
                                        sLinea.Append(drAux.GetString(12));
                                        //1	TDE-TRASLADO DESDE OTRA EPS	REQUERIDO	NO INCLUIR REGISTROS DE NOVEDAD DE TRASLADO DESDE O HACIA OTRA EPS
                                        sLinea.Append(drAux.GetString(13));
                                        //1	TAE-TRASLADO HACIA OTRA EPS	REQUERIDO	NO INCLUIR REGISTROS DE NOVEDAD DE TRASLADO DESDE O HACIA OTRA EPS
                                        sLinea.Append(drAux.GetString(14));
                                        //1	TDP-TRASLADO DESDE OTRO FONDO	REQUERIDO	NO INCLUIR REGISTROS DE NOVEDAD DE TRASLADO DESDE O HACIA OTRO FONDO
                                        sLinea.Append(drAux.GetString(15));
                                        //1	TAP-TRASLADO HACIA OTRO FONDO	REQUERIDO	NO INCLUIR REGISTROS DE NOVEDAD DE TRASLADO DESDE O HACIA OTRO FONDO
                                        sLinea.Append(drAux.GetString(16));
                                        //1	VSP-VARIACION PERMANENTE SALARIO	REQUERIDO	
                                        sLinea.Append(drAux.GetString(17));
                                        //1	VACACIONES/LICENCIAS NO REMUNERADAS/SUSPENSION POR INICIO DE LEGALIZACIÓN DE CUOTAS MONETARIAS SINDICALES – VST	REQUERIDO –COND	
                                        sLinea.Append(drAux.GetString(18));
                                        //1	INACTIVACION, RETIRO, SUSPENSIÓN O VAC/LIC. NO REMUNERADAS CUANDO NO APLIQUE OTRA NOVEDAD	REQUERIDO –COND	
                                        sLinea.Append(drAux.GetString(19));
                                        //1	Filler	
                                        sLinea.Append(" ");
                                        //1	IGE-INCAPACIDAD GENERAL	REQUERIDO –COND	
                                        sLinea.Append(drAux.GetString(21));
                                        //1	LICENCIA DE MATERNIDAD-LMA	REQUERIDO –COND	
                                        sLinea.Append(drAux.GetString(22));
                                        //1	VAC	REQUERIDO –COND	
                                        sLinea.Append(drAux.GetString(23));
                                        //1	AVP-Aporte voluntario pensionado	OPCIONAL	
                                        sLinea.Append(drAux.GetString(24));
                                        //1	VCT	REQUERIDO –COND	
                                        sLinea.Append(drAux.GetString(25));
                                        //2	CO-CODIGO DE AFP PERTENECIENTE	OPCIONAL	ID de la informacion anterior
                                        sLinea.Append(Funcion.LPad(Funcion.Nvl(drAux, 26, 0).ToString(), 2, '0'));
                                        //6	CO-CODIGO DE AFP HACIA LA CUAL TRASLADA	REQ-COND	ID de la informacion anterior
                                        sLinea.Append(Funcion.RPad(Funcion.Nvl(drAux, 27, ' ').ToString(), 6, ' '));
                                        //6	CO-CODIGO DE EPS PERTENECE	REQUERIDO	ID de la informacion anterior
                                        sLinea.Append(Funcion.RPad(Funcion.Nvl(drAux, 28, ' ').ToString(), 6, ' '));
                                        //6	CO-CODIGO DE EPS HACIA LA CUAL TRASLADA	REQ-COND	ID de la informacion anterior
                                        sLinea.Append(Funcion.RPad(Funcion.Nvl(drAux, 29, ' ').ToString(), 6, ' '));
                                        //6	CO-CODIGO DE CCF	REQUERIDO	ID de la informacion anterior
                                        sLinea.Append(Funcion.RPad(Funcion.Nvl(drAux, 30, ' ').ToString(), 6, ' '));
                                        //6	CO-CODIGO DE CCF	OPCIONAL	ID de la informacion anterior
                                        sLinea.Append(Funcion.RPad(Funcion.Nvl(drAux, 31, ' ').ToString(), 6, ' '));
                                        //2	DIAS COTIZADOS AFP	REQUERIDO –COND	
                                        sLinea.Append(Funcion.LPad(drAux.GetDecimal(32).ToString(), 2, '0'));
                                        //2	DIAS COTIZADOS EPS	REQUERIDO –COND	
                                        sLinea.Append(Funcion.LPad(drAux.GetDecimal(33).ToString(), 2, '0'));
                                        //2	DIAS COTIZADOS ARP	REQUERIDO –COND	
                                        sLinea.Append(Funcion.LPad(drAux.GetDecimal(34).ToString(), 2, '0'));
                                        //2	DIAS COTIZADOS CCF	REQUERIDO –COND	
                                        sLinea.Append(Funcion.LPad(drAux.GetDecimal(35).ToString(), 2, '0'));
                                        //9	SALARIO BASICO	REQUERIDO –COND	
                                        sLinea.Append(Funcion.LPad(drAux.GetDecimal(36).ToString(), 9, '0'));
                                        //1	e - INTEGRAL	REQUERIDO	
                                        sLinea.Append(drAux.GetString(37));
                                        //9	IBC AFP	REQUERIDO –COND	
                                        sLinea.Append(Funcion.LPad(drAux.GetDecimal(38).ToString(), 9, '0'));
                                        //9	IBC EPS	REQUERIDO –COND	
                                        sLinea.Append(Funcion.LPad(drAux.GetDecimal(39).ToString(), 9, '0'));
                                        //9	IBC ARP	REQUERIDO –COND	
                                        sLinea.Append(Funcion.LPad(drAux.GetDecimal(40).ToString(), 9, '0'));
                                        //9	IBC CCF	REQUERIDO –COND	
                                        sLinea.Append(Funcion.LPad(drAux.GetDecimal(41).ToString(), 9, '0'));
                                        //7	TARIFA AFP	REQUERIDO –COND	“Formato n.nn” ej: 0.092
                                        sLinea.Append(drAux.GetDecimal(42) != 0 ? Funcion.RPad(drAux.GetDecimal(42).ToString(), 7, '0').Replace(",", ".") : "0.00000");
                                        //9	COTIZACIÓN OBLIGATORIA AFP	REQUERIDO –COND	
                                        sLinea.Append(Funcion.LPad(drAux.GetDecimal(43).ToString(), 9, '0'));
                                        //9	COTIZACION VOLUNTARIA AFILIADO	REQUERIDO –COND	
                                        sLinea.Append(Funcion.LPad(Funcion.Nvl(drAux, 44, 0).ToString(), 9, '0'));
                                        //9	COTIZACIÓN VOLUNTARIA PATRONO	REQUERIDO –COND	
                                        sLinea.Append(Funcion.LPad(Funcion.Nvl(drAux, 45, 0).ToString(), 9, '0'));
                                        //9	FSP SOLIDARIDAD PENSIONAL (1%)	REQUERIDO -COND	
                                        sLinea.Append(Funcion.LPad("0", 9, '0'));
                                        //9	COTIZACIÓN APORTES A FSP SUBSISTENCIA	REQUERIDO –COND	
                                        sLinea.Append(Funcion.LPad(drAux.GetDecimal(46).ToString(), 9, '0'));
                                        //9	APORTE VOLUNTARIO AL FSP	REQUERIDO –COND	
                                        sLinea.Append(Funcion.LPad(drAux.GetDecimal(47).ToString(), 9, '0'));
                                        //9	VALOR NO RETENIDO P01	REQUERIDO –COND	
                                        sLinea.Append(Funcion.LPad(Funcion.Nvl(drAux, 48, 0).ToString(), 9, '0'));
                                        //7	TARIFA EPS	REQUERIDO –COND	“Formato n.nn” ej: 0.125
                                        sLinea.Append(drAux.GetDecimal(49) != 0 ? Funcion.RPad(drAux.GetDecimal(49).ToString(), 7, '0').Replace(",", ".") : "0.00000");
                                        //9	COTIZACIÓN OBLIGATORIA A SALUD	REQUERIDO –COND	
                                        sLinea.Append(Funcion.LPad(drAux.GetDecimal(50).ToString(), 9, '0'));
                                        //9	UPC ADICIONAL	REQUERIDO –COND	
                                        sLinea.Append(Funcion.LPad(Funcion.Nvl(drAux, 51, 0).ToString(), 9, '0'));
                                        //15	Filler
                                        sLinea.Append(Funcion.RPad(decimal.Parse(Funcion.Nvl(drAux, 52, 0).ToString()) == 0 ? " " : "1", 15, ' '));
                                        //9	Filler
                                        sLinea.Append(Funcion.LPad(Funcion.Nvl(drAux, 52, 0).ToString(), 9, '0'));
                                        //15	Filler
                                        sLinea.Append(Funcion.RPad(decimal.Parse(Funcion.Nvl(drAux, 53, 0).ToString()) == 0 ? " " : "1", 15, ' '));
                                        //9	Filler
                                        sLinea.Append(Funcion.LPad(Funcion.Nvl(drAux, 53, 0).ToString(), 9, '0'));
                                        //7	Filler
                                        sLinea.Append(drAux.GetDecimal(54) != 0 ? Funcion.RPad(drAux.GetDecimal(54).ToString(), 9, '0').Replace(",", ".") : "0.0000000");
                                        //9	Filler
                                        sLinea.Append(Funcion.LPad(drAux.GetDecimal(55).ToString(), 9, '0'));
                                        //9	Filler
                                        sLinea.Append(Funcion.LPad(drAux.GetDecimal(56).ToString(), 9, '0'));
                                        //7	Filler
                                        sLinea.Append(drAux.GetDecimal(57) != 0 ? Funcion.RPad(drAux.GetDecimal(57).ToString(), 7, '0').Replace(",", ".") : "0.00000");
                                        //9	Filler
                                        sLinea.Append(Funcion.LPad(drAux.GetDecimal(58).ToString(), 9, '0'));
                                        //7	Filler
                                        sLinea.Append(drAux.GetDecimal(59) != 0 ? Funcion.RPad(drAux.GetDecimal(59).ToString(), 7, '0').Replace(",", ".") : "0.00000");
                                        //9	Filler
                                        sLinea.Append(Funcion.LPad(drAux.GetDecimal(60).ToString(), 9, '0'));
                                        //7	Filler
                                        sLinea.Append(drAux.GetDecimal(61) != 0 ? Funcion.RPad(drAux.GetDecimal(61).ToString(), 7, '0').Replace(",", ".") : "0.00000");
                                        //9	Filler
                                        sLinea.Append(Funcion.LPad(drAux.GetDecimal(62).ToString(), 9, '0'));
                                        //7	Filler
                                        sLinea.Append(drAux.GetDecimal(63) != 0 ? Funcion.RPad(drAux.GetDecimal(63).ToString(), 7, '0').Replace(",", ".") : "0.00000");
                                        //9	Filler
                                        sLinea.Append(Funcion.LPad(drAux.GetDecimal(64).ToString(), 9, '0'));
                                        //7	Filler
                                        sLinea.Append(decimal.Parse(Funcion.Nvl(drAux, 65, 0).ToString()) != 0 ? Funcion.RPad(drAux.GetDecimal(65).ToString(), 7, '0').Replace(",", ".") : "0.00000");
                                        //9	Filler
                                        sLinea.Append(Funcion.LPad(Funcion.Nvl(drAux, 66, 0).ToString(), 9, '0'));
                                        //2	CO-CODIGO DE AFP DESDE LA CUAL TRASLADA	REQ-COND	ID de la informacion anterior
                                        sLinea.Append(Funcion.RPad(" ", 2, ' '));
                                        //16	NUMERO DE IDENTIFICACION DEL TRABAJADOR POR EL CUAL COTIZA	REQ-COND	ID del Tabla 01 Anexo 4
                                        sLinea.Append(Funcion.RPad(" ", 16, ' '));
                                        //1	MODALIDAD DE INGRESO	REQ-COND	N -> NORMAL, T -> FALLECIDO, E -> EMPLEADOR SIN APORTES
                                        sLinea.Append(drAux.GetString(80));

                                        if (bCterEspeciales)
                                            sLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sLinea);

                                        prcHerramientas.GenerarNodoGuia(drAux);
                                        prcHerramientas.EscribirLinea(sLinea);
                                    }

                                    // This line is written whenever NovSLN (column 20) is X,
                                    // whether or not the regular line was written. So a worker
                                    // with no worked days in the period can still appear through
                                    // this line alone.
                                    if (drAux.GetString(20) == "X")
                                    {
                                        iRegistroActual = iRegistroActual + 1;
                                        decimal iSec = iRegistroActual;

                                        // The fifteen novelty positions here are eight blanks, a
                                        // blank filler, NovSLN and five fillers. So the X lands in
                                        // the tenth position, the one the regular line always
                                        // leaves blank. All four day fields take DiasSLN (67). IBC
                                        // AFP takes ibcafpsln (72) only when ibcepssln (71) is not
                                        // zero. The AFP and health contributions take
                                        // AfpApPatronoSLN (70) and EpsApPatronoSLN (69). Every
                                        // other amount from the voluntary contributions on is
                                        // zero.
                                        sLinea.Clear();

                                        //SPACE(2)	REQUERIDO	Tipo de Registro  	2
                                        sLinea.Append("02");
                                        //5N.	SECUENCIA DE REGISTRO	REQUERIDO	Formato "5n" ej: 00001
                                        sLinea.Append(Funcion.LPad(iSec.ToString(), 5, '0'));
                                        //Tabla 1 Anexo 4 Tipos de id	COL-3	TIPO DE DOCUMENTO COTIZANTE	REQUERIDO	2
                                        sLinea.Append(Funcion.LPad(Funcion.Nvl(drAux, 1, " ").ToString(), 2, ' '));
                                        //16	NUMERO DE IDENTIFICACION	REQUERIDO	NO Puede ser “000000000000000”
                                        sLinea.Append(Funcion.RPad(drAux.GetString(2), 16, ' '));
                                        //2	TD-Tipo de cotizante	REQUERIDO	2
                                        sLinea.Append(Funcion.LPad(drAux.GetDecimal(3).ToString(), 2, '0'));
                                        //2	ST-Subtipo de Cotizante	REQ-COND	2
                                        sLinea.Append(Funcion.LPad(Funcion.Nvl(drAux, 4, 0).ToString(), 2, '0'));
                                        //1	Colombiano en Exterior	REQUERIDO	1
                                        sLinea.Append(drAux.GetString(5));
                                        //1	COD DEPARTAMENTO UBICACION	REQUERIDO	1
                                        sLinea.Append(" ");
                                        //5	COD CIUDAD UBICACION	REQUERIDO	5
                                        sLinea.Append(Funcion.LPad(Funcion.Nvl(drAux, 6, 0).ToString(), 5, '0'));
                                        //20	1 APELLIDO DEL COTIZANTE	REQUERIDO	
                                        sLinea.Append(Funcion.RPad(drAux.GetString(7).Trim(), 20, ' '));
                                        //30	2 APELLIDO DEL COTIZANTE	OPCIONAL	
                                        sLinea.Append(Funcion.RPad(Funcion.Nvl(drAux, 8, ' ').ToString().Trim(), 30, ' '));
                                        //20	1 NOMBRE DEL COTIZANTE	REQUERIDO
                                        sLinea.Append(Funcion.RPad(drAux.GetString(9).Trim(), 20, ' '));
                                        //30	2 NOMBRE DEL COTIZANTE	OPCIONAL	
                                        sLinea.Append(Funcion.RPad(Funcion.Nvl(drAux, 10, ' ').ToString().Trim(), 30, ' '));
                                        //1	INGRESO	REQUERIDO	
                                        sLinea.Append(" ");
                                        //1	RETIRO	REQUERIDO	
                                        sLinea.Append(" ");
                                        //1	TDE-TRASLADO DESDE OTRA EPS	REQUERIDO	NO INCLUIR REGISTROS DE NOVEDAD DE TRASLADO DESDE O HACIA OTRA EPS
                                        sLinea.Append(" ");
                                        //1	TAE-TRASLADO HACIA OTRA EPS	REQUERIDO	NO INCLUIR REGISTROS DE NOVEDAD DE TRASLADO DESDE O HACIA OTRA EPS
                                        sLinea.Append(" ");
                                        //1	TDP-TRASLADO DESDE OTRO FONDO	REQUERIDO	NO INCLUIR REGISTROS DE NOVEDAD DE TRASLADO DESDE O HACIA OTRO FONDO
                                        sLinea.Append(" ");
                                        //1	TAP-TRASLADO HACIA OTRO FONDO	REQUERIDO	NO INCLUIR REGISTROS DE NOVEDAD DE TRASLADO DESDE O HACIA OTRO FONDO
                                        sLinea.Append(" ");
                                        //1	VSP-VARIACION PERMANENTE SALARIO	REQUERIDO	
                                        sLinea.Append(" ");
                                        //1	VACACIONES/LICENCIAS NO REMUNERADAS/SUSPENSION POR INICIO DE LEGALIZACIÓN DE CUOTAS MONETARIAS SINDICALES – VST	REQUERIDO –COND	
                                        sLinea.Append(" ");
                                        //1	Filler	
                                        sLinea.Append(" ");
                                        //1	INACTIVACION, RETIRO, SUSPENSIÓN O VAC/LIC. NO REMUNERADAS CUANDO NO APLIQUE OTRA NOVEDAD	REQUERIDO –COND	
                                        sLinea.Append(drAux.GetString(20));
                                        //1	Filler	
                                        sLinea.Append(" ");
                                        //1	Filler	
                                        sLinea.Append(" ");
                                        //1	Filler	
                                        sLinea.Append(" ");
                                        //1	Filler	
                                        sLinea.Append(" ");
                                        //1	Filler	
                                        sLinea.Append(" ");
                                        //2	CO-CODIGO DE AFP PERTENECIENTE	OPCIONAL	ID de la informacion anterior
                                        sLinea.Append(Funcion.LPad("00", 2, '0'));
                                        //6	CO-CODIGO DE AFP HACIA LA CUAL TRASLADA	REQ-COND	ID de la informacion anterior
                                        sLinea.Append(Funcion.RPad(Funcion.Nvl(drAux, 27, ' ').ToString(), 6, ' '));
                                        //6	CO-CODIGO DE EPS PERTENECE	REQUERIDO	ID de la informacion anterior
                                        sLinea.Append(Funcion.RPad(Funcion.Nvl(drAux, 28, ' ').ToString(), 6, ' '));
                                        //6	CO-CODIGO DE EPS HACIA LA CUAL TRASLADA	REQ-COND	ID de la informacion anterior
                                        sLinea.Append(Funcion.RPad(Funcion.Nvl(drAux, 29, ' ').ToString(), 6, ' '));
                                        //6	CO-CODIGO DE CCF	REQUERIDO	ID de la informacion anterior
                                        sLinea.Append(Funcion.RPad(Funcion.Nvl(drAux, 30, ' ').ToString(), 6, ' '));
                                        //6	CO-CODIGO DE CCF	OPCIONAL	ID de la informacion anterior
                                        sLinea.Append(Funcion.RPad(Funcion.Nvl(drAux, 31, ' ').ToString(), 6, ' '));
                                        //2	DIAS COTIZADOS AFP	REQUERIDO –COND	
                                        if (drAux.GetDecimal(70) != 0)
                                            sLinea.Append(Funcion.LPad(drAux.GetDecimal(67).ToString(), 2, '0'));
                                        else
                                            sLinea.Append(Funcion.LPad(drAux.GetDecimal(67).ToString(), 2, '0'));
                                        //2	DIAS COTIZADOS EPS	REQUERIDO –COND	
                                        sLinea.Append(Funcion.LPad(drAux.GetDecimal(67).ToString(), 2, '0'));
                                        //2	DIAS COTIZADOS ARP	REQUERIDO –COND	
                                        sLinea.Append(Funcion.LPad(drAux.GetDecimal(67).ToString(), 2, '0'));
                                        //2	DIAS COTIZADOS CCF	REQUERIDO –COND	
                                        sLinea.Append(Funcion.LPad(drAux.GetDecimal(67).ToString(), 2, '0'));
                                        //9	SALARIO BASICO	REQUERIDO –COND	
                                        sLinea.Append(Funcion.LPad(drAux.GetDecimal(36).ToString(), 9, '0'));
                                        //1	e - INTEGRAL	REQUERIDO	
                                        sLinea.Append(drAux.GetString(37));
                                        //9	IBC AFP	REQUERIDO –COND	
                                        if (drAux.GetDecimal(71) != 0)
                                            sLinea.Append(Funcion.LPad(drAux.GetDecimal(72).ToString(), 9, '0'));
                                        else
                                            sLinea.Append(Funcion.LPad("0", 9, '0'));
                                        //9	IBC EPS	REQUERIDO –COND	
                                        sLinea.Append(Funcion.LPad(drAux.GetDecimal(71).ToString(), 9, '0'));
                                        //9	IBC ARP	REQUERIDO –COND	
                                        sLinea.Append(Funcion.LPad(drAux.GetDecimal(78).ToString(), 9, '0'));
                                        //9	IBC CCF	REQUERIDO –COND	
                                        sLinea.Append(Funcion.LPad(drAux.GetDecimal(79).ToString(), 9, '0'));
                                        //7	TARIFA AFP	REQUERIDO –COND	“Formato n.nn” ej: 0.092
                                        if (drAux.GetDecimal(81) != 0 && drAux.GetDecimal(83) == 0)
                                        {
                                            // The AFP tariff comes from AFPTARIFASLN (83) only
                                            // when IBCAFPSLN (81) and 83 are both non-zero; every
                                            // other case writes 0.00000. This branch keeps the
                                            // n.nnnnn form when 83 is zero. Padding the text of a
                                            // zero with no decimal places gives 0000000, which has
                                            // no point.
                                            sLinea.Append("0.00000");
                                        }
                                        else
                                        {
                                            // With 81 at zero the tariff is 0.00000 even if 83
                                            // holds a rate; e.g. 83 = 0.16 writes 0.16000 when 81
                                            // is 900,000, and 0.00000 when 81 is 0.
                                            sLinea.Append(drAux.GetDecimal(81) != 0 ? Funcion.RPad(drAux.GetDecimal(83).ToString(), 7, '0').Replace(",", ".") : "0.00000");
                                        }
                                        //9	COTIZACIÓN OBLIGATORIA AFP	REQUERIDO –COND	
                                        sLinea.Append(Funcion.LPad(drAux.GetDecimal(70).ToString(), 9, '0'));
                                        //9	COTIZACION VOLUNTARIA AFILIADO	REQUERIDO –COND	
                                        sLinea.Append(Funcion.LPad("0", 9, '0'));
                                        //9	COTIZACIÓN VOLUNTARIA PATRONO	REQUERIDO –COND	
                                        sLinea.Append(Funcion.LPad("0", 9, '0'));
                                        //9	FSP SOLIDARIDAD PENSIONAL (1%)	REQUERIDO -COND	
                                        sLinea.Append(Funcion.LPad("0", 9, '0'));
                                        //9	COTIZACIÓN APORTES A FSP SUBSISTENCIA	REQUERIDO –COND	
                                        sLinea.Append(Funcion.LPad("0", 9, '0'));
                                        //9	APORTE VOLUNTARIO AL FSP	REQUERIDO –COND	
                                        sLinea.Append(Funcion.LPad("0", 9, '0'));
                                        //9	VALOR NO RETENIDO P01	REQUERIDO –COND	
                                        sLinea.Append(Funcion.LPad("0", 9, '0'));
                                        //7	TARIFA EPS	REQUERIDO –COND	“Formato n.nn” ej: 0.125
                                        if (drAux.GetDecimal(82) != 0 && drAux.GetDecimal(84) == 0)
                                        {
                                            // The health tariff follows the same rule: it comes
                                            // from EPSTARIFASLN (84) only when IBCEPSSLN (82) and
                                            // 84 are both non-zero, and is 0.00000 otherwise.
                                            sLinea.Append("0.00000");
                                        }
                                        else
                                        {
                                            sLinea.Append(drAux.GetDecimal(82) != 0 ? Funcion.RPad(drAux.GetDecimal(84).ToString(), 7, '0').Replace(",", ".") : "0.00000");
                                        }
                                        //9	COTIZACIÓN OBLIGATORIA A SALUD	REQUERIDO –COND	
                                        sLinea.Append(Funcion.LPad(drAux.GetDecimal(69).ToString(), 9, '0'));
                                        //9	UPC ADICIONAL	REQUERIDO –COND	
                                        sLinea.Append(Funcion.LPad("0", 9, '0'));
                                        //15	Filler
                                        sLinea.Append(Funcion.LPad(" ", 15, ' '));
                                        //9	Filler
                                        sLinea.Append(Funcion.LPad("0", 9, '0'));
                                        //15	Filler
                                        sLinea.Append(Funcion.LPad(" ", 15, ' '));
                                        //9	Filler
                                        sLinea.Append(Funcion.LPad("0", 9, '0'));
                                        //7	Filler
                                        sLinea.Append("0.0000000");
                                        //9	Filler
                                        sLinea.Append(Funcion.LPad("0", 9, '0'));
                                        //9	Filler
                                        sLinea.Append(Funcion.LPad("0", 9, '0'));
                                        //7	Filler
                                        sLinea.Append("0.00000");
                                        //9	Filler
                                        sLinea.Append(Funcion.LPad("0", 9, '0'));
                                        //7	Filler
                                        sLinea.Append("0.00000");
                                        //9	Filler
                                        sLinea.Append(Funcion.LPad("0", 9, '0'));
                                        //7	Filler
                                        sLinea.Append("0.00000");
                                        //9	Filler
                                        sLinea.Append(Funcion.LPad("0", 9, '0'));
                                        //7	Filler
                                        sLinea.Append("0.00000");
                                        //9	Filler
                                        sLinea.Append(Funcion.LPad("0", 9, '0'));
                                        //7	Filler
                                        sLinea.Append("0.00000");
                                        //9	Filler
                                        sLinea.Append(Funcion.LPad("0", 9, '0'));
                                        //2	CO-CODIGO DE AFP DESDE LA CUAL TRASLADA	REQ-COND	ID de la informacion anterior
                                        sLinea.Append(Funcion.RPad(" ", 2, ' '));
                                        //16	NUMERO DE IDENTIFICACION DEL TRABAJADOR POR EL CUAL COTIZA	REQ-COND	ID del Tabla 01 Anexo 4
                                        sLinea.Append(Funcion.RPad(" ", 16, ' '));
                                        //1	MODALIDAD DE INGRESO	REQ-COND	N -> NORMAL, T -> FALLECIDO, E -> EMPLEADOR SIN APORTES
                                        sLinea.Append(drAux.GetString(80));

                                        if (bCterEspeciales)
                                            sLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sLinea);

                                        prcHerramientas.GenerarNodoGuia(drAux);
                                        prcHerramientas.EscribirLinea(sLinea);
                                    }

                                    // This column is read by name, not by ordinal, so it is found
                                    // wherever DiasCOM sits in the query. The unboxing cast needs
                                    // a decimal. A NULL arrives as DBNull and throws
                                    // InvalidCastException, which ends the whole file with Error
                                    // status.
                                    if ((decimal)drAux["DiasCOM"] != 0)
                                    {
                                        iRegistroActual = iRegistroActual + 1;
                                        decimal iSec = iRegistroActual;

                                        // In the COM line, all four day fields take DiasCOM (68)
                                        // and the four IBCs take the COMIS columns 74 to 77. Every
                                        // tariff is the zero literal and every contribution is
                                        // zero.
                                        sLinea.Clear();

                                        //SPACE(2)	REQUERIDO	Tipo de Registro  	2
                                        sLinea.Append("02");
                                        //5N.	SECUENCIA DE REGISTRO	REQUERIDO	Formato "5n" ej: 00001
                                        sLinea.Append(Funcion.LPad(iSec.ToString(), 5, '0'));
                                        //Tabla 1 Anexo 4 Tipos de id	COL-3	TIPO DE DOCUMENTO COTIZANTE	REQUERIDO	2
                                        sLinea.Append(Funcion.LPad(Funcion.Nvl(drAux, 1, " ").ToString(), 2, ' '));
                                        //16	NUMERO DE IDENTIFICACION	REQUERIDO	NO Puede ser “000000000000000”
                                        sLinea.Append(Funcion.RPad(drAux.GetString(2), 16, ' '));
                                        //2	TD-Tipo de cotizante	REQUERIDO	2
                                        sLinea.Append(Funcion.LPad(drAux.GetDecimal(3).ToString(), 2, '0'));
                                        //2	ST-Subtipo de Cotizante	REQ-COND	2
                                        sLinea.Append(Funcion.LPad(Funcion.Nvl(drAux, 4, 0).ToString(), 2, '0'));
                                        //1	Colombiano en Exterior	REQUERIDO	1
                                        sLinea.Append(drAux.GetString(5));
                                        //1	COD DEPARTAMENTO UBICACION	REQUERIDO	1
                                        sLinea.Append(" ");
                                        //5	COD CIUDAD UBICACION	REQUERIDO	5
                                        sLinea.Append(Funcion.LPad(Funcion.Nvl(drAux, 6, 0).ToString(), 5, '0'));
                                        //20	1 APELLIDO DEL COTIZANTE	REQUERIDO	
                                        sLinea.Append(Funcion.RPad(drAux.GetString(7).Trim(), 20, ' '));
                                        //30	2 APELLIDO DEL COTIZANTE	OPCIONAL	
                                        sLinea.Append(Funcion.RPad(Funcion.Nvl(drAux, 8, ' ').ToString().Trim(), 30, ' '));
                                        //20	1 NOMBRE DEL COTIZANTE	REQUERIDO
                                        sLinea.Append(Funcion.RPad(drAux.GetString(9).Trim(), 20, ' '));
                                        //30	2 NOMBRE DEL COTIZANTE	OPCIONAL	
                                        sLinea.Append(Funcion.RPad(Funcion.Nvl(drAux, 10, ' ').ToString().Trim(), 30, ' '));

                                        // The novelty block is nine blanks, a C in the tenth
                                        // position, then five blanks. C takes the tenth position,
                                        // where the SLN line puts its X. This keeps the block
                                        // fifteen characters wide, as in the other detail lines.
                                        sLinea.Append(" ");
                                        sLinea.Append(" ");
                                        sLinea.Append(" ");
                                        sLinea.Append(" ");
                                        sLinea.Append(" ");
                                        sLinea.Append(" ");
                                        sLinea.Append(" ");
                                        sLinea.Append(" ");
                                        sLinea.Append(" ");
                                        //1	ACTUALIZACION DE DATOS – COND	
                                        sLinea.Append("C");
                                        sLinea.Append(" ");
                                        sLinea.Append(" ");
                                        sLinea.Append(" ");
                                        sLinea.Append(" ");
                                        sLinea.Append(" ");
                                        //2	CO-CODIGO DE AFP PERTENECIENTE	OPCIONAL	ID de la informacion anterior

                                        sLinea.Append("00");

                                        //6	CO-CODIGO DE AFP HACIA LA CUAL TRASLADA	REQ-COND	ID de la informacion anterior
                                        sLinea.Append(Funcion.RPad(Funcion.Nvl(drAux, 27, ' ').ToString(), 6, ' '));
                                        //6	CO-CODIGO DE EPS PERTENECE	REQUERIDO	ID de la informacion anterior
                                        sLinea.Append(Funcion.RPad(Funcion.Nvl(drAux, 28, ' ').ToString(), 6, ' '));
                                        //6	CO-CODIGO DE EPS HACIA LA CUAL TRASLADA	REQ-COND	ID de la informacion anterior
                                        sLinea.Append(Funcion.RPad(Funcion.Nvl(drAux, 29, ' ').ToString(), 6, ' '));
                                        //6	CO-CODIGO DE CCF	REQUERIDO	ID de la informacion anterior
                                        sLinea.Append(Funcion.RPad(Funcion.Nvl(drAux, 30, ' ').ToString(), 6, ' '));
                                        //6	CO-CODIGO DE CCF	OPCIONAL	ID de la informacion anterior
                                        sLinea.Append(Funcion.RPad(Funcion.Nvl(drAux, 31, ' ').ToString(), 6, ' '));
                                        //2	DIAS COTIZADOS AFP	REQUERIDO –COND	
                                        sLinea.Append(Funcion.LPad(drAux.GetDecimal(68).ToString(), 2, '0'));
                                        //2	DIAS COTIZADOS EPS	REQUERIDO –COND	
                                        sLinea.Append(Funcion.LPad(drAux.GetDecimal(68).ToString(), 2, '0'));
                                        //2	DIAS COTIZADOS ARP	REQUERIDO –COND	
                                        sLinea.Append(Funcion.LPad(drAux.GetDecimal(68).ToString(), 2, '0'));
                                        //2	DIAS COTIZADOS CCF	REQUERIDO –COND	
                                        sLinea.Append(Funcion.LPad(drAux.GetDecimal(68).ToString(), 2, '0'));
                                        //9	SALARIO BASICO	REQUERIDO –COND	
                                        sLinea.Append(Funcion.LPad(drAux.GetDecimal(36).ToString(), 9, '0'));
                                        //1	e - INTEGRAL	REQUERIDO	
                                        sLinea.Append(drAux.GetString(37));
                                        //9	IBC AFP	REQUERIDO –COND	
                                        sLinea.Append(Funcion.LPad(drAux.GetDecimal(74).ToString(), 9, '0'));
                                        //9	IBC EPS	REQUERIDO –COND	
                                        sLinea.Append(Funcion.LPad(drAux.GetDecimal(75).ToString(), 9, '0'));
                                        //9	IBC ARP	REQUERIDO –COND	
                                        sLinea.Append(Funcion.LPad(drAux.GetDecimal(76).ToString(), 9, '0'));
                                        //9	IBC CCF	REQUERIDO –COND	
                                        sLinea.Append(Funcion.LPad(drAux.GetDecimal(77).ToString(), 9, '0'));
                                        //7	TARIFA AFP	REQUERIDO –COND	“Formato n.nn” ej: 0.092
                                        sLinea.Append("0.00000");
                                        //9	COTIZACIÓN OBLIGATORIA AFP	REQUERIDO –COND	
                                        sLinea.Append(Funcion.LPad("0", 9, '0'));
                                        //9	COTIZACION VOLUNTARIA AFILIADO	REQUERIDO –COND	
                                        sLinea.Append(Funcion.LPad("0", 9, '0'));
                                        //9	COTIZACIÓN VOLUNTARIA PATRONO	REQUERIDO –COND	
                                        sLinea.Append(Funcion.LPad("0", 9, '0'));
                                        //9	FSP SOLIDARIDAD PENSIONAL (1%)	REQUERIDO -COND	
                                        sLinea.Append(Funcion.LPad("0", 9, '0'));
                                        //9	COTIZACIÓN APORTES A FSP SUBSISTENCIA	REQUERIDO –COND	
                                        sLinea.Append(Funcion.LPad("0", 9, '0'));
                                        //9	APORTE VOLUNTARIO AL FSP	REQUERIDO –COND	
                                        sLinea.Append(Funcion.LPad("0", 9, '0'));
                                        //9	VALOR NO RETENIDO P01	REQUERIDO –COND	
                                        sLinea.Append(Funcion.LPad("0", 9, '0'));
                                        //7	TARIFA EPS	REQUERIDO –COND	“Formato n.nn” ej: 0.125
                                        sLinea.Append("0.00000");
                                        //9	COTIZACIÓN OBLIGATORIA A SALUD	REQUERIDO –COND	
                                        sLinea.Append(Funcion.LPad("0", 9, '0'));
                                        //9	UPC ADICIONAL	REQUERIDO –COND	
                                        sLinea.Append(Funcion.LPad("0", 9, '0'));
                                        //15	Filler
                                        sLinea.Append(Funcion.LPad(" ", 15, ' '));
                                        //9	Filler
                                        sLinea.Append(Funcion.LPad("0", 9, '0'));
                                        //15	Filler
                                        sLinea.Append(Funcion.LPad(" ", 15, ' '));
                                        //9	Filler
                                        sLinea.Append(Funcion.LPad("0", 9, '0'));
                                        //7	Filler
                                        sLinea.Append("0.0000000");
                                        //9	Filler
                                        sLinea.Append(Funcion.LPad("0", 9, '0'));
                                        //9	Filler
                                        sLinea.Append(Funcion.LPad("0", 9, '0'));
                                        //7	Filler
                                        sLinea.Append("0.00000");
                                        //9	Filler
                                        sLinea.Append(Funcion.LPad("0", 9, '0'));
                                        //7	Filler
                                        sLinea.Append("0.00000");
                                        //9	Filler
                                        sLinea.Append(Funcion.LPad("0", 9, '0'));
                                        //7	Filler
                                        sLinea.Append("0.00000");
                                        //9	Filler
                                        sLinea.Append(Funcion.LPad("0", 9, '0'));
                                        //7	Filler
                                        sLinea.Append("0.00000");
                                        //9	Filler
                                        sLinea.Append(Funcion.LPad("0", 9, '0'));
                                        //7	Filler
                                        sLinea.Append("0.00000");
                                        //9	Filler
                                        sLinea.Append(Funcion.LPad("0", 9, '0'));
                                        //2	CO-CODIGO DE AFP DESDE LA CUAL TRASLADA	REQ-COND	ID de la informacion anterior
                                        sLinea.Append(Funcion.RPad(" ", 2, ' '));
                                        //16	NUMERO DE IDENTIFICACION DEL TRABAJADOR POR EL CUAL COTIZA	REQ-COND	ID del Tabla 01 Anexo 4
                                        sLinea.Append(Funcion.RPad(" ", 16, ' '));
                                        
                                        // Column 80 is EXONERASENAICBF in this query. The regular
                                        // and SLN lines end with it too, while the type-3 line
                                        // ends with a fixed N.
                                        sLinea.Append(drAux.GetString(80));

                                        if (bCterEspeciales)
                                            sLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sLinea);

                                        prcHerramientas.GenerarNodoGuia(drAux);
                                        prcHerramientas.EscribirLinea(sLinea);
                                    }
                                }
                            }
                        }
                    }





                    /* Registros tipo 03 
                     * Encuadernado: 3
                     * Carpeta: Todo
                     * Nombre Archivo: 03_AFIS_Registro_de_Adicion_para_Unidad_de_Pago_por_Capitacion_UPC_Adicional.TXT
                     * Manual: Tabla 4
                     * Página: 56
                     */
                    if (iTipoForm == 1)
                    {
                        // Only form type 1 writes beneficiary lines, and only then does the stage
                        // counter step here, which moves every later flag up by one.
                        iFlagGeneracion += 1;
                        using (IDbCommand cmdAux = Motor.CrearCommand(cnBD))
                        {
                            // Each beneficiary is reached through its worker's detail row in the
                            // same form and the family member numbered by ConsecutivoFamiliar. The
                            // EPS tercero comes through a LEFT JOIN, so a beneficiary without one
                            // still produces a line.
                            cmdAux.CommandText = @"SELECT fb.Sec," + Motor.Sql.Owner() + @"aliasnumero_frth ('FIATIPODOC', fa.codtipodocumento), 
                                               fa.numdoc, fd.tipocotizante, fa.apellido1, fa.apellido2, fa.nombre1, 
                                               fa.nombre2, t.CodAlterno, fb.EpsValorUpc," + Motor.Sql.Owner() + @"aliasnumero_frth ('FIATIPODOC', em.codtipodocumento), em.NumDocumento, fd.EXONERASENAICBF
                                               FROM Fia_TCL f, FiaDet_TCL fd, Familiar_TPP fa, Empleado_TPP em, FiaBeneficiarioUPC_TCL fb 
                                               LEFT JOIN Terceros_TCL t 
                                               ON t.CodTercero = fb.codterceroeps
                                               WHERE fd.Periodo = f.Periodo AND fd.SecFormulario = f.SecFormulario AND fb.Periodo = f.Periodo 
                                               AND fb.SecFormulario = f.SecFormulario AND fb.CodEmpleado = fd.CodEmpleado 
                                               AND fb.NumVinculacion = fd.NumVinculacion AND fa.CodEmpleado = fb.CodEmpleado AND fa.Consecutivo = fb.ConsecutivoFamiliar 
                                               AND fa.CodEmpleado = em.CodEmpleado AND em.CodEmpleado = fb.CodEmpleado
                                               AND f.Periodo = " + Motor.CrearParam(cmdAux, "Periodo") + @" AND f.SecFormulario = " + Motor.CrearParam(cmdAux, "SecFormulario") + @" ORDER BY fb.Sec";

                            Motor.ValorParam(cmdAux, "Periodo", ResultadoParametro(0));
                            Motor.ValorParam(cmdAux, "SecFormulario", iSecForm);

                            using (IDataReader drAux = cmdAux.ExecuteReader())
                            {
                                // This count is used only for status messages and for the Fila
                                // reported with an error.
                                iRegistroActual = 0;
                                while (drAux.Read())
                                {
                                    iRegistroActual = iRegistroActual + 1;

                                    // The status goes out on the first row and on every 500th;
                                    // e.g. 1,200 beneficiaries report at rows 1, 500 and 1000. The
                                    // message names record type 2 because these lines carry the 02
                                    // prefix.
                                    if ((iRegistroActual == 1) || (iRegistroActual % 500 == 0))
                                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Registros Tipo 2 (Beneficiarios UPC) - Fila: " + iRegistroActual);

                                    sLinea.Clear();

                                    // Beneficiary lines carry record type 02 and follow the detail
                                    // line layout field by field. Fixed values fill the positions
                                    // that hold novelties, days and contributions in a detail
                                    // line. When every padded value fits its width, a line is 506
                                    // characters, the same as a detail line.
                                    sLinea.Append("02");
                                    // The sequence is fb.Sec as stored, not a running count, so
                                    // these numbers come from the beneficiary table and do not
                                    // continue the detail lines' count.
                                    sLinea.Append(Funcion.LPad(drAux.GetDecimal(0).ToString(), 5, '0'));
                                    // The document type is right-padded here, while detail lines
                                    // left-pad it. A one-character alias therefore sits at the
                                    // other end of the two positions.
                                    sLinea.Append(Funcion.RPad(Funcion.Nvl(drAux, 1, " ").ToString(), 2, ' '));
                                    sLinea.Append(Funcion.RPad(drAux.GetString(2), 16, ' '));
                                    sLinea.Append("40");
                                    sLinea.Append(Funcion.RPad("0", 2, '0'));
                                    sLinea.Append(Funcion.RPad(" ", 2, ' '));
                                    sLinea.Append(Funcion.RPad("0", 5, '0'));
                                    // The names written are the family member's, from
                                    // Familiar_TPP, not the worker's.
                                    sLinea.Append(Funcion.RPad(drAux.GetString(4).Trim(), 20, ' '));
                                    sLinea.Append(Funcion.RPad(Funcion.Nvl(drAux, 5, ' ').ToString().Trim(), 30, ' '));
                                    sLinea.Append(Funcion.RPad(drAux.GetString(6).Trim(), 20, ' '));
                                    sLinea.Append(Funcion.RPad(Funcion.Nvl(drAux, 7, ' ').ToString().Trim(), 30, ' '));
                                    sLinea.Append(Funcion.RPad(" ", 15, ' '));
                                    sLinea.Append(Funcion.RPad("0", 2, '0'));
                                    sLinea.Append(Funcion.RPad(" ", 12, ' '));
                                    // This is the CodAlterno of the beneficiary's EPS. It is
                                    // written as six blanks when the LEFT JOIN found no tercero.
                                    sLinea.Append(Funcion.RPad(Funcion.Nvl(drAux, 8, " ").ToString(), 6, ' '));
                                    sLinea.Append(Funcion.RPad(" ", 12, ' '));
                                    sLinea.Append("00");
                                    sLinea.Append("30");
                                    sLinea.Append(Funcion.RPad("0", 13, '0'));
                                    sLinea.Append(" ");
                                    sLinea.Append(Funcion.RPad("0", 36, '0'));
                                    // "0." padded to 70 characters is a zero seven-character
                                    // tariff followed by seven nine-digit zero amounts. That is
                                    // the width of the AFP block in a detail line.
                                    sLinea.Append(Funcion.RPad("0.", 70, '0'));
                                    // These sixteen characters are 0.00000 plus nine zeros: a zero
                                    // tariff and a zero amount.
                                    sLinea.Append(Funcion.RPad("0.", 16, '0'));
                                    // EpsValorUpc goes in the detail line's UPC position. The Nvl
                                    // default 0 writes nine zeros.
                                    sLinea.Append(Funcion.LPad(Funcion.Nvl(drAux, 9, 0).ToString(), 9, '0'));
                                    sLinea.Append(Funcion.RPad(" ", 15, ' '));
                                    sLinea.Append(Funcion.RPad("0", 9, '0'));
                                    sLinea.Append(Funcion.RPad(" ", 15, ' '));
                                    sLinea.Append(Funcion.RPad("0", 9, '0'));
                                    // These twenty-seven characters are the nine-character zero
                                    // ARP tariff 0.0000000 and two nine-digit zero amounts.
                                    sLinea.Append(Funcion.RPad("0.", 27, '0'));
                                    // Five more sixteen-character tariff-and-amount pairs follow,
                                    // matching the last five pairs of a detail line.
                                    sLinea.Append(Funcion.RPad("0.", 16, '0'));
                                    sLinea.Append(Funcion.RPad("0.", 16, '0'));
                                    sLinea.Append(Funcion.RPad("0.", 16, '0'));
                                    sLinea.Append(Funcion.RPad("0.", 16, '0'));
                                    sLinea.Append(Funcion.RPad("0.", 16, '0'));
                                    // The worker's own document type and number close the line,
                                    // after the beneficiary's at the start.
                                    sLinea.Append(Funcion.RPad(Funcion.Nvl(drAux, 10, " ").ToString(), 2, ' '));
                                    sLinea.Append(Funcion.RPad(drAux.GetString(11), 16, ' '));
                                    // EXONERASENAICBF comes from the worker's detail row. It is
                                    // read without a default, so it must not be NULL.
                                    sLinea.Append(drAux.GetString(12));

                                    if (bCterEspeciales)
                                        sLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sLinea);

                                    prcHerramientas.GenerarNodoGuia(drAux);
                                    prcHerramientas.EscribirLinea(sLinea);
                                }
                            }
                        }
                    }










                    /* Registros tipo 04 
                     * Encuadernado: 4
                     * Carpeta: Todo
                     * Nombre Archivo: 04_AFIS_Registros_de_Totales_Liquidacion_por_Entidad_EPS.TXT
                     * Manual: Tabla 3
                     * Página: 48
                     */
                    iFlagGeneracion += 1;
                    using (IDbCommand cmdAux = Motor.CrearCommand(cnBD))
                    {
                        // There is one row per EPS total of the form. A total whose CodTercero has
                        // no Terceros_TCL row is dropped by the inner join.
                        cmdAux.CommandText = @"SELECT fte.Sec, t.CodAlterno, t.Nit, fte.TotValorIncEg, fte.TotValorLicmat, fte.ValorSaldoFavorAp, fte.ValorSaldoFavorUpc 
                                               FROM FiaTotalEPS_TCL fte, Terceros_TCL t 
                                               WHERE t.CodTercero = fte.CodTercero AND fte.Periodo = " + Motor.CrearParam(cmdAux, "Periodo") + @" AND fte.SecFormulario = " + Motor.CrearParam(cmdAux, "SecFormulario") + @" ORDER BY fte.Sec";
                        Motor.ValorParam(cmdAux, "Periodo", ResultadoParametro(0));
                        Motor.ValorParam(cmdAux, "SecFormulario", iSecForm);

                        using (IDataReader drAux = cmdAux.ExecuteReader())
                        {
                            // This counts rows of this section only; the sequence written comes
                            // from fte.Sec.
                            iRegistroActual = 0;
                            while (drAux.Read())
                            {
                                iRegistroActual = iRegistroActual + 1;

                                if ((iRegistroActual == 1) || (iRegistroActual % 500 == 0))
                                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Registros Tipo 4 - Fila: " + iRegistroActual);

                                sLinea.Clear();

                                // The EPS totals line takes 2, 5, 6, 16, 21, 15, 10, 15, 10, 54,
                                // 10, 10, 10 and 46 characters, 230 in all when every value fits
                                // its width.
                                sLinea.Append("04");
                                sLinea.Append(Funcion.LPad(drAux.GetDecimal(0).ToString(), 5, '0'));
                                // When Nvl returns its empty default, the code is written as six
                                // zeros rather than blanks. A present code is right-padded with
                                // spaces.
                                sLinea.Append(Funcion.Nvl(drAux, 1, "").ToString() != "" ? Funcion.RPad(drAux.GetString(1), 6, ' ') : Funcion.RPad("0", 6, '0'));
                                // The NIT is left-padded with zeros, e.g. 123456789 gives
                                // 0000000123456789. The Nvl default writes sixteen zeros.
                                sLinea.Append(Funcion.LPad(Funcion.Nvl(drAux, 2, 0).ToString(), 16, '0'));
                                sLinea.Append(Funcion.RPad("0", 21, '0'));

                                // Only form type 1 writes incapacity and maternity totals. Other
                                // types write blank indicators and zero amounts whatever the row
                                // holds.
                                if (iTipoForm == 1)
                                {
                                    // The fifteen-character indicator is 1 followed by fourteen
                                    // blanks when the amount is not zero, and fifteen blanks
                                    // otherwise. E.g. TotValorIncEg 250000 gives the indicator 1
                                    // and then 0000250000.
                                    sLinea.Append(Funcion.RPad(decimal.Parse(Funcion.Nvl(drAux, 3, 0).ToString()) == 0 ? " " : "1", 15, ' '));
                                    sLinea.Append(Funcion.LPad(Funcion.Nvl(drAux, 3, 0).ToString(), 10, '0'));
                                    sLinea.Append(Funcion.RPad(decimal.Parse(Funcion.Nvl(drAux, 4, 0).ToString()) == 0 ? " " : "1", 15, ' '));
                                    sLinea.Append(Funcion.LPad(Funcion.Nvl(drAux, 4, 0).ToString(), 10, '0'));
                                }
                                else
                                {
                                    sLinea.Append(Funcion.RPad(" ", 15, ' '));
                                    sLinea.Append(Funcion.LPad("0", 10, '0'));
                                    sLinea.Append(Funcion.RPad(" ", 15, ' '));
                                    sLinea.Append(Funcion.LPad("0", 10, '0'));
                                }

                                sLinea.Append(Funcion.RPad("0", 54, '0'));

                                sLinea.Append(
                                    decimal.Parse(Funcion.Nvl(drAux, 3, 0).ToString()) == 0
                                     ? Funcion.RPad("0", 10, '0') : Funcion.RPad("0", 10, '0')
                                );
                                // ValorSaldoFavorAp and ValorSaldoFavorUpc take ten digits each,
                                // with the Nvl default written as zeros.
                                sLinea.Append(Funcion.LPad(Funcion.Nvl(drAux, 5, 0).ToString(), 10, '0'));
                                sLinea.Append(Funcion.LPad(Funcion.Nvl(drAux, 6, 0).ToString(), 10, '0'));
                                sLinea.Append(Funcion.RPad("0", 46, '0'));

                                if (bCterEspeciales)
                                    sLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sLinea);

                                prcHerramientas.GenerarNodoGuia(drAux);
                                prcHerramientas.EscribirLinea(sLinea);

                            }
                        }
                    }










                    /* Registros tipo 05 
                     * Encuadernado: 5
                     * Carpeta: Todo
                     * Nombre Archivo: 05_AFIS_Registros_de_Totales_Liquidacion_por_ARL.TXT
                     * Manual: Tabla 5
                     * Página: 61
                     */
                    iFlagGeneracion += 1;
                    using (IDbCommand cmdAux = Motor.CrearCommand(cnBD))
                    {
                        // There is one row per ARL total of the form, joined to its tercero the
                        // same way as the EPS totals.
                        cmdAux.CommandText = @"SELECT ftr.Sec, t.CodAlterno, t.Nit, ftr.TotValorInc, ftr.PagoOtrosRiesgos, 
                                                ftr.NumRadSaldoFavor, ftr.ValorSaldoFavorAp 
                                                FROM FiaTotalARP_TCL ftr, Terceros_TCL t 
                                                WHERE t.CodTercero = ftr.CodTercero AND ftr.Periodo = " + Motor.CrearParam(cmdAux, "Periodo") + @" 
                                                AND ftr.SecFormulario = " + Motor.CrearParam(cmdAux, "SecFormulario") + @" ORDER BY ftr.Sec";

                        Motor.ValorParam(cmdAux, "Periodo", ResultadoParametro(0));
                        Motor.ValorParam(cmdAux, "SecFormulario", iSecForm);

                        using (IDataReader drAux = cmdAux.ExecuteReader())
                        {
                            iRegistroActual = 0;
                            while (drAux.Read())
                            {
                                iRegistroActual = iRegistroActual + 1;

                                if ((iRegistroActual == 1) || (iRegistroActual % 500 == 0))
                                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Registros Tipo 5 - Fila: " + iRegistroActual);

                                sLinea.Clear();

                                // The ARL totals line takes 2, 5, 6, 16, 11, 15, 10, 10, 34, 10,
                                // 10 and 26 characters, 155 in all when every value fits its
                                // width.
                                sLinea.Append("05");
                                sLinea.Append(Funcion.LPad(drAux.GetDecimal(0).ToString(), 5, '0'));
                                sLinea.Append(Funcion.Nvl(drAux, 1, "").ToString() != "" ? Funcion.RPad(drAux.GetString(1), 6, ' ') : Funcion.RPad("0", 6, '0'));
                                sLinea.Append(Funcion.LPad(Funcion.Nvl(drAux, 2, 0).ToString(), 16, '0'));
                                sLinea.Append(Funcion.RPad("0", 11, '0'));
                                // This is the same indicator rule as in the EPS totals, applied to
                                // TotValorInc for every form type.
                                sLinea.Append(Funcion.RPad(decimal.Parse(Funcion.Nvl(drAux, 3, 0).ToString()) == 0 ? " " : "1", 15, ' '));
                                sLinea.Append(Funcion.LPad(Funcion.Nvl(drAux, 3, 0).ToString(), 10, '0'));
                                // PagoOtrosRiesgos takes ten digits, left-padded with zeros.
                                sLinea.Append(Funcion.LPad(Funcion.Nvl(drAux, 4, 0).ToString(), 10, '0'));
                                sLinea.Append(Funcion.RPad("0", 34, '0'));
                                sLinea.Append(Funcion.RPad(Funcion.Nvl(drAux, 5, 0).ToString(), 10, '0'));
                                sLinea.Append(Funcion.LPad(Funcion.Nvl(drAux, 6, 0).ToString(), 10, '0'));
                                sLinea.Append(Funcion.RPad("0", 26, '0'));

                                if (bCterEspeciales)
                                    sLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sLinea);

                                prcHerramientas.GenerarNodoGuia(drAux);
                                prcHerramientas.EscribirLinea(sLinea);

                            }
                        }
                    }


                    // This is the final stage: 6 for form type 1, 5 for the others.
                    iFlagGeneracion += 1;
                    // The output is closed before it is stored. InsertarArchivoPlano then attaches
                    // it to the request as TXT. The status becomes Terminada only after both
                    // succeed, so a failure in either leaves the request in Error.
                    prcHerramientas.TerminarGeneracionArchivo();
                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT", null);
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
                else
                    throw new Exception("No es un tipo de planilla conocido. Consulte con su proveedor");


            }
            catch (Exception ex)
            {

                // The exception is logged, then recorded on the request with its full text, the
                // stage flag and the row count. Nothing is rethrown, so the caller returns
                // normally and must read the request status to learn of a failure. If this
                // CambiarEstado call fails, its exception leaves the method after the finally
                // block runs.
                UtilHG.EventoCatch(ex);

                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString() + " Flag: " + iFlagGeneracion.ToString() + " Fila: " + iRegistroActual.ToString());
            }
            finally
            {
                // cnBD stays null when the run fails before the connection is created on the first
                // run of this instance. On a later run it still holds the earlier, already closed
                // connection, which is why State is tested as well as null.
                if (cnBD != null && cnBD.State == ConnectionState.Open)
                    cnBD.Close();
            }
        }

        /*
          Inicializa los parámetros para generar el archivo
        */
        public void Inicializar(string ParamXML, Int64 pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            // Inicializar must run before Ejecutar. It supplies the parameter XML, the request
            // code that every status update targets, and the two flags.
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            CterEspeciales = CterEspeciales;
            ArchivoBase = ArchivoBase;

            // bCterEspeciales controls character replacement on every line. bArchivoBase is passed
            // when the output is started and again when it is stored.
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;
            // This replaces the PeticionBD made in the constructor, using the same Motor.
            bdPeticion = new PeticionBD(Motor);
            // This is the request's first status. Ejecutar later moves it through per-section
            // messages to Terminada or Error.
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }

        /*
         Obtiene los parámetros mediante XML enviado de la petición de generación del archivo
      */
        private object ResultadoParametro(int iIndex)
        {

            decimal iCodParam;
            string sTipoDato;
            object xValor;
            XmlDocument xmlDoc = new XmlDocument();

            // The XML is parsed again on every call. A run calls this seven times for form type 2
            // and eight for type 1. Type 3 makes nine calls when the header row exists.
            xmlDoc.LoadXml(sParamXML);

            // The first PeticionReporte element is used. If there is none, the indexer yields null
            // and the next line throws NullReferenceException.
            XmlNode xmlNod = xmlDoc.GetElementsByTagName("PeticionReporte")[0];
            // Parameters are picked by their position among the Param elements in document order,
            // not by Cod. An index past the last one gives null and a NullReferenceException on
            // the next line. Ejecutar uses 0 for Periodo, 1 for the form sequence and 2 for
            // CodPersonaJuridica. For form type 3 it also uses 3 and 4 for the filigree and its
            // date.
            XmlNode xmlResultado = xmlNod.SelectSingleNode("Params").SelectNodes("Param")[iIndex];
            // Cod must be numeric, or decimal.Parse throws.
            iCodParam = decimal.Parse(xmlResultado.SelectSingleNode("Cod").InnerText);
            sTipoDato = xmlResultado.SelectSingleNode("TipoDato").InnerText.ToString();

            // With TipoDato F, the value must match yyyy/MM/dd exactly, e.g. 2024/03/15, and comes
            // back as a DateTime. Because the provider is null, '/' stands for the current
            // culture's date separator. Any other type comes back as the raw string.
            if (sTipoDato == "F")
                xValor = DateTime.ParseExact(xmlResultado.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                xValor = xmlResultado.SelectSingleNode("Valor").InnerText.ToString();

            return xValor;

        }
    }
}
