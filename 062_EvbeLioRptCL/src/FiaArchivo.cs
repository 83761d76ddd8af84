/*
 * Builds a fixed-width text file from payroll-contribution tables for one form, chosen by period
 * and form sequence. Ejecutar needs Inicializar to be called first, because that call stores the
 * request's parameter XML, request code and option flags. Ejecutar reads the form's template type
 * and opens one connection. It then writes a master line, the detail lines, extra beneficiary
 * lines for type 1, and the EPS and ARP total lines, always in that order. All output goes through
 * HerramientasReportes. Progress, completion and errors are recorded on the request through
 * PeticionBD.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Xml;
namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Produces one flat file per request. The whole job runs in Ejecutar, and the request context
    /// comes from fields set by Inicializar.
    /// </summary>
    public class FiaArchivo : BaseBD, IArchivosPLanos
    {
        /// <summary>
        /// Handles the output side: opening, writing lines, replacing special characters, closing
        /// and registering the generated file.
        /// </summary>
        HerramientasReportes prcHerramientas;
        /// <summary>
        /// Held as a field so the finally block in Ejecutar can still reach the connection and
        /// close it after the using block or an exception.
        /// </summary>
        IDbConnection cnBD;
        /// <summary>
        /// Records request state (Proceso, Terminado, Error) with a message. Inicializar replaces
        /// the instance built in the constructor.
        /// </summary>
        PeticionBD bdPeticion;
        /// <summary>
        /// Parameter XML of the request. ResultadoParametro parses it again on every call.
        /// </summary>
        string sParamXML = "";
        UtilHG Funcion = new UtilHG();
        UtilRptBD Util; // Utilidad Base de Datos
        /// <summary>
        /// Request identifier set by Inicializar. Every CambiarEstado call and the final
        /// InsertarArchivoPlano use it.
        /// </summary>
        long CodPeticion;
        /// <summary>
        /// When true, every built line goes through ReemplazarCaracteresEspeciales before it is
        /// written.
        /// </summary>
        bool bCterEspeciales;
        /// <summary>
        /// Passed to both inicializarGeneracionArchivo and InsertarArchivoPlano, so both calls see
        /// the same setting.
        /// </summary>
        bool bArchivoBase;
        //====================================================================================//
        //    CONSTRUCTORES
        //
        // Es necesario el uso de él constructor con el parámetro MotorBD para se invocado desde otra aplicación.
        //====================================================================================//
        public FiaArchivo(Motor MotorBD) : base(MotorBD)
        {
            // All helpers share the Motor given to the base class, so they use the same database
            // engine settings as this class.
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Util = new UtilRptBD(Motor);
        }
        //====================================================================================//
        //   PÚBLICOS
        //
        // Los procesos públicos son todos aquellos procesos que están disponibles para invocarse 
        // desde otra aplicación.
        //====================================================================================//

        public void Ejecutar(object o)
        {
            // The argument is ignored. This overload only gives Ejecutar a signature that fits
            // delegates taking one object, such as a thread callback.
            Ejecutar();
        }
        /// <summary>
        /// Runs the whole generation. No exception leaves this method: any failure is caught below
        /// and stored as the request's Error state with the stage and row reached.
        /// </summary>
        public void Ejecutar()
        {
            // One builder is reused for every line. Each section clears it before appending the
            // fields of the next line.
            StringBuilder Contenido = new StringBuilder();
            string sCodReporte = "FiaArchivo"; // Este es el Código del Reporte, Debe ser el mismo que se configura en RPT_Reportes.sql
            string sNombreArchivo = "FiaArchivo"; // => Nombre Final del Archivo en Mayusculas sin caracteres Especiales y sin la extensión
            string sSql;
            // Row counter of the section currently being written. It is reset at the start of each
            // section, so an error message reports the row inside the failing section.
            decimal iContReg = 0;
            decimal iSec;
            // Stage marker for error messages. It is 1 after the template type is read, 2 before
            // the details, 3 before the beneficiaries, 4 before the EPS totals, 5 before the ARP
            // totals and 6 before closing.
            decimal iFlag = 0;
            // Always true here. It is passed unchanged to every EscribirLinea call.
            bool bCopiarTotal = true;

            try
            {
                // Parameter 1 holds the form text. Only the part that Substr returns from position
                // 7 is parsed as the form sequence, and a non-numeric remainder throws into the
                // catch block.
                iSec = decimal.Parse(Funcion.Substr(ResultadoParametro(1).ToString(),7));
                // Parameter 0 is the period. This lookup uses concatenated literals, while the
                // later queries use command parameters.
                sSql = "SELECT CodPlanillaTipo FROM Fia_TCL WHERE Periodo = " + Motor.Sql.Cadena(ResultadoParametro(0).ToString()) + " AND SecFormulario = " + Motor.Sql.Numero(iSec);
                // The scalar result is turned to text and parsed, so a missing form row makes the
                // parse fail and the request ends in Error.
                decimal iTipoPlanilla = decimal.Parse(Motor.LeerEscalar(sSql, 0).ToString());

                iFlag++;
                // Only template types 1, 2 and 3 are accepted. Any other value goes to the else
                // branch, which throws so that the catch block records the message.
                if (iTipoPlanilla == 1 || iTipoPlanilla == 2 || iTipoPlanilla == 3)
                {
                    // Every section below reuses this one open connection. The using block
                    // disposes it on exit, and the finally block covers paths where it is still
                    // open.
                    using (cnBD = Motor.CrearConnection())
                    {
                        cnBD.Open();
                        // Must run before the first EscribirLinea, because the lines below are
                        // written into the file that this call prepares.
                        prcHerramientas.inicializarGeneracionArchivo(sCodReporte, sNombreArchivo, bArchivoBase);

                        //******************* REGISTRO TIPO 1 - MAESTRO *******************//
                        using (var cmBD = Motor.CrearCommand(cnBD))
                        {
                            cmBD.CommandText = "SELECT pj.PersonaJuridica, pj.NitPersonaJuridica, pj.DigitoVerificacion, fp.Identificador, f.FormaPresentacion, f.CodSucursal, f.NombreSucursal, " +
                                "f.CodARP, f.PeriodoOtros, f.PeriodoSalud, f.NumRadicacion, f.TotalEmpleados, f.ValorTotalnomina, f.TipoAportante " +
                                "FROM Fia_TCL f, PersonaJuridica_tpp pj, FiaPlanillaTipo_TCL fp " +
                                "WHERE fp.CodPlanillaTipo = f.CodPlanillaTipo AND f.Periodo = " + Motor.CrearParam(cmBD, "Periodo") + " AND f.SecFormulario = " + Motor.CrearParam(cmBD, "SecFormulario") + " AND pj.CodPersonaJuridica = " + Motor.CrearParam(cmBD, "CodPersonaJuridica");
                            Motor.ValorParam(cmBD, "Periodo", ResultadoParametro(0));
                            Motor.ValorParam(cmBD, "SecFormulario", iSec);
                            Motor.ValorParam(cmBD, "CodPersonaJuridica", ResultadoParametro(2));
                            using (var drBD = cmBD.ExecuteReader())
                            {
                                // If no master row matches, no type-1 line is written, yet the
                                // detail and total sections still run.
                                if (drBD.Read())
                                {
                                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Registro Tipo 1");

                                    string sFIP;
                                    string sFSP;

                                    // Only type 3 fills the two 10-character date fields, from
                                    // parameters 3 and 4. Parameter 4 is parsed with
                                    // DateTime.Parse and reformatted as yyyy-MM-dd. Types 1 and 2
                                    // put spaces there.
                                    if (iTipoPlanilla == 3)
                                    {
                                        sFIP = Funcion.RPad(ResultadoParametro(3).ToString(), 10, ' ');
                                        sFSP = DateTime.Parse(ResultadoParametro(4).ToString()).ToString("yyyy-MM-dd");
                                    }
                                    else
                                    {
                                        sFIP = Funcion.LPad(" ", 10, ' ');
                                        sFSP = Funcion.LPad(" ", 10, ' ');
                                    }

                                    Contenido.Clear();
                                    Contenido.Append("0100001");
                                    // Columns read with GetString or GetDecimal instead of Nvl are
                                    // expected to be non-null. Nvl supplies the given default for
                                    // the others before padding.
                                    Contenido.Append(Funcion.RPad(drBD.GetString(0).Trim(), 200, ' '));
                                    Contenido.Append("NI");
                                    Contenido.Append(Funcion.RPad(drBD.GetString(1).Trim(), 16, ' '));
                                    Contenido.Append(drBD.GetString(2));
                                    Contenido.Append(drBD.GetString(3));
                                    Contenido.Append(sFIP);
                                    Contenido.Append(sFSP);
                                    Contenido.Append(drBD.GetString(4));
                                    Contenido.Append(Funcion.RPad((Funcion.Nvl(drBD, 5, ' ')).ToString(), 10, ' '));
                                    Contenido.Append(Funcion.RPad((Funcion.Nvl(drBD, 6, ' ')).ToString(), 40, ' '));
                                    Contenido.Append(Funcion.RPad((Funcion.Nvl(drBD, 7, ' ')).ToString(), 6, ' '));
                                    // Builds year-month text from a six-digit period. For example,
                                    // 202403 gives Substr(1,4)=2024 and Substr(5,2)=03, so the
                                    // field becomes 2024-03.
                                    Contenido.Append(Funcion.Substr(drBD.GetString(8), 1, 4) + "-" + Funcion.Substr(drBD.GetString(8), 5, 2));
                                    Contenido.Append(Funcion.Substr(drBD.GetString(9), 1, 4) + "-" + Funcion.Substr(drBD.GetString(9), 5, 2));
                                    // A null filing number falls back to the ten-zero default
                                    // before it is padded to width 20.
                                    Contenido.Append(Funcion.RPad((Funcion.Nvl(drBD, 10, "0000000000")).ToString(), 20, ' '));
                                    // Employee count, asked at width 5 with zero fill. A count of
                                    // 37 gives 00037.
                                    Contenido.Append(Funcion.LPad(drBD.GetDecimal(11).ToString(), 5, '0'));
                                    Contenido.Append(Funcion.LPad(drBD.GetDecimal(12).ToString(), 12, '0'));
                                    // TipoAportante goes in with plain decimal formatting and no
                                    // padding. It is followed by a constant two-character field.
                                    Contenido.Append(drBD.GetDecimal(13));
                                    Contenido.Append("00");

                                    // The helper's return value replaces the builder, so the line
                                    // written next is the one it returns.
                                    if (bCterEspeciales) Contenido = prcHerramientas.ReemplazarCaracteresEspeciales(Contenido);

                                    // Called for every line just before it is written, with the
                                    // reader on the row that produced that line.
                                    prcHerramientas.GenerarNodoGuia(drBD);
                                    prcHerramientas.EscribirLinea(Contenido, bCopiarTotal, false, 0);
                                }
                            }
                        }

                        //******************* REGISTRO TIPO 2 - DETALLE *******************//
                        iFlag++;
                        using (var cmBD = Motor.CrearCommand(cnBD))
                        {
                            // For type 3 the detail rows come from combining this form with the
                            // type-1 form of the period in PeriodoProceso that has the same
                            // CodTipo, matched on employee and NumVinculacion. Each match yields
                            // two rows. The 'A' row repeats the earlier form's values. The 'C' row
                            // uses this form's data, adds the IBC and contribution amounts of both
                            // forms together, and takes novelties and days from the earlier form.
                            if (iTipoPlanilla == 3)
                            {
                                // Column 18 carries the literal Tipo ('A' or 'C') where the other
                                // query returns NovVTE, so that letter is written into that slot
                                // of the line. The ORDER BY fd.Sec, fd.Tipo puts each 'A' row
                                // before its 'C' row.
                                cmBD.CommandText = "SELECT fd.Sec," + Motor.Sql.Owner()  + "AliasNumero_FRH('FIATIPODOC', e.CodTipoDocumento), e.NumDocumento, fd.TipoCotizante, fd.SubTipoCotizante, fd.EsExtranjeroNoPension, fd.CodCiudadUbicacion, " +
    "e.Apellido1, e.Apellido2, e.Nombre1, e.Nombre2, fd.NovING, fd.NovRET, fd.NovTDE, fd.NovTAE, fd.NovTDP, fd.NovTAP, fd.NovVSP, fd.Tipo, fd.NovVST, fd.NovSLN, fd.NovIGE, fd.NovLMA, fd.NovVAC, fd.NovAVP, fd.NovVCT, fd.NovIRP, " +
    "fd.CodAFPPertenece, fd.CodAFPTraslada, fd.CodEPSPertenece, fd.CodEPSTraslada, fd.CodCCF, fd.DiasCotAFP, fd.DiasCotEPS, fd.DiasCotARP, fd.DiasCotCCF, fd.Salariobasico, fd.EsSalarioIntegral, fd.IbcAFP, fd.IbcEPS, fd.IbcARP, fd.IbcCCF, " +
    "fd.AFPTarifa, fd.AFPApObligatorio, fd.AFPApVoluntarioEmpleado, fd.AFPApVoluntarioPatrono, fd.AFPApFSP, fd.AFPApFSPSubsistencia, fd.AFPValorNoRetenido, " +
    "fd.EPStarifa, fd.EPSApObligatorio, fd.EPSUpcAdicional, fd.EPSValorIncEg, fd.EPSValorLicMat, " +
    "fd.ARPTarifa, fd.ARPCentroTrabajo, fd.ARPApObligatorio, " +
    "fd.CCFTarifa, fd.CCFAporte, fd.SenaTarifa, fd.SenaAporte, fd.ICBFTarifa, fd.ICBFAporte, fd.ESAPTarifa, fd.ESAPAporte, fd.MinEduTarifa, fd.MinEduAporte " +
    "FROM ( " +
    "SELECT fdn.Sec, fde.TipoCotizante, fde.SubTipoCotizante, fde.EsExtranjeroNoPension, fde.CodCiudadUbicacion, fde.NovING, fde.NovRET, fde.NovTDE, fde.NovTAE, fde.NovTDP, fde.NovTAP, fde.NovVSP, 'A' Tipo, fde.NovVST, fde.NovSLN, fde.NovIGE, fde.NovLMA, fde.NovVAC, fde.NovAVP, fde.NovVCT, fde.NovIRP, " +
    "fde.CodAFPPertenece, fde.CodAFPTraslada, fde.CodEPSPertenece, fde.CodEPSTraslada, fde.CodCCF, fde.DiasCotAFP, fde.DiasCotEPS, fde.DiasCotARP, fde.DiasCotCCF, fde.Salariobasico, fde.EsSalarioIntegral, fde.IbcAFP, fde.IbcEPS, fde.IbcARP, fde.IbcCCF, " +
    "fde.AFPTarifa, fde.AFPApObligatorio, fde.AFPApVoluntarioEmpleado, fde.AFPApVoluntarioPatrono, fde.AFPApFSP, fde.AFPApFSPSubsistencia, fde.AFPValorNoRetenido, " +
    "fde.EPStarifa, fde.EPSApObligatorio, fde.EPSUpcAdicional, fde.EPSValorIncEg, fde.EPSValorLicMat, " +
    "fde.ARPTarifa, fde.ARPCentroTrabajo, fde.ARPApObligatorio, " +
    "fde.CCFTarifa, fde.CCFAporte, fde.SenaTarifa, fde.SenaAporte, fde.ICBFTarifa, fde.ICBFAporte, fde.ESAPTarifa, fde.ESAPAporte, fde.MinEduTarifa, fde.MinEduAporte, " +
    "fde.CodEmpleado " +
    "FROM Fia_TCL fe, FiaDet_TCL fde, Fia_TCL fn, FiaDet_TCL fdn WHERE fde.Periodo = fe.Periodo AND fde.SecFormulario = fe.SecFormulario AND fdn.Periodo = fn.Periodo AND fdn.SecFormulario = fn.SecFormulario " +
    "AND fe.Periodo = fn.PeriodoProceso AND fe.CodPlanillaTipo = 1 AND fe.CodTipo = fn.CodTipo AND fde.CodEmpleado = fdn.CodEmpleado AND fde.NumVinculacion = fdn.NumVinculacion " +
    "AND fn.Periodo = " + Motor.CrearParam(cmBD, "Periodo") + " AND fn.SecFormulario = " + Motor.CrearParam(cmBD, "SecFormulario") +  " " +
    "UNION " +
    "SELECT fdn.Sec, fdn.TipoCotizante, fdn.SubTipoCotizante, fdn.EsExtranjeroNoPension, fdn.CodCiudadUbicacion, fde.NovING, fde.NovRET, fde.NovTDE, fde.NovTAE, fde.NovTDP, fde.NovTAP, fde.NovVSP, 'C' Tipo, fde.NovVST, fde.NovSLN, fde.NovIGE, fde.NovLMA, fde.NovVAC, fde.NovAVP, fde.NovVCT, fde.NovIRP, " +
    "fdn.CodAFPPertenece, fdn.CodAFPTraslada, fdn.CodEPSPertenece, fdn.CodEPSTraslada, fdn.CodCCF, fde.DiasCotAFP, fde.DiasCotEPS, fde.DiasCotARP, fde.DiasCotCCF, fdn.Salariobasico, fdn.EsSalarioIntegral, " +
    "fde.IbcAFP + fdn.IbcAFP, fde.IbcEPS + fdn.IbcEPS, fde.IbcARP + fdn.IbcARP, fde.IbcCCF + fdn.IbcCCF, fdn.AFPTarifa, fde.AFPApObligatorio + fdn.AFPApObligatorio, fdn.AFPApVoluntarioEmpleado, fdn.AFPApVoluntarioPatrono, fde.AFPApFSP + fdn.AFPApFSP, " +
    "fde.AFPApFSPSubsistencia + fdn.AFPApFSPSubsistencia, fdn.AFPValorNoRetenido, fdn.EPStarifa, fde.EPSApObligatorio + fdn.EPSApObligatorio, fdn.EPSUpcAdicional, fdn.EPSValorIncEg, fdn.EPSValorLicMat, " +
    "fdn.ARPTarifa, fdn.ARPCentroTrabajo, fde.ARPApObligatorio + fdn.ARPApObligatorio, fdn.CCFTarifa, fde.CCFAporte + fdn.CCFAporte, fdn.SenaTarifa, fde.SenaAporte + fdn.SenaAporte, " +
    "fdn.ICBFTarifa, fde.ICBFAporte + fdn.ICBFAporte, fdn.ESAPTarifa, fde.ESAPAporte + fdn.ESAPAporte, fdn.MinEduTarifa, fde.MinEduAporte + fdn.MinEduAporte, " +
    "fdn.CodEmpleado " +
    "FROM Fia_TCL fe, FiaDet_TCL fde, Fia_TCL fn, FiaDet_TCL fdn WHERE fde.Periodo = fe.Periodo AND fde.SecFormulario = fe.SecFormulario AND fdn.Periodo = fn.Periodo AND fdn.SecFormulario = fn.SecFormulario " +
    "AND fe.Periodo = fn.PeriodoProceso AND fe.CodPlanillaTipo = 1 AND fe.CodTipo = fn.CodTipo AND fde.CodEmpleado = fdn.CodEmpleado AND fde.NumVinculacion = fdn.NumVinculacion " +
    "AND fn.Periodo = " + Motor.NombreParam("Periodo") + " AND fn.SecFormulario = " + Motor.NombreParam("SecFormulario") + " " +
    ") fd, Empleado_TPP e WHERE e.CodEmpleado = fd.CodEmpleado ORDER BY fd.Sec, fd.Tipo";
                            }
                            else
                            {
                                // For types 1 and 2 the detail rows come straight from this form's
                                // detail table, one per detail sequence, ordered by Sec.
                                cmBD.CommandText = "SELECT fd.Sec," + Motor.Sql.Owner()  + "AliasNumero_FRH('FIATIPODOC', e.CodTipoDocumento), e.NumDocumento, fd.TipoCotizante, fd.SubTipoCotizante, fd.EsExtranjeroNoPension, fd.CodCiudadUbicacion, " +
    "e.Apellido1, e.Apellido2, e.Nombre1, e.Nombre2, fd.NovING, fd.NovRET, fd.NovTDE, fd.NovTAE, fd.NovTDP, fd.NovTAP, fd.NovVSP, fd.NovVTE, fd.NovVST, fd.NovSLN, fd.NovIGE, fd.NovLMA, fd.NovVAC, fd.NovAVP, fd.NovVCT, fd.NovIRP, " +
    "fd.CodAFPPertenece, fd.CodAFPTraslada, fd.CodEPSPertenece, fd.CodEPSTraslada, fd.CodCCF, fd.DiasCotAFP, fd.DiasCotEPS, fd.DiasCotARP, fd.DiasCotCCF, fd.Salariobasico, fd.EsSalarioIntegral, fd.IbcAFP, fd.IbcEPS, fd.IbcARP, fd.IbcCCF, " +
    "fd.AFPTarifa, fd.AFPApObligatorio, fd.AFPApVoluntarioEmpleado, fd.AFPApVoluntarioPatrono, fd.AFPApFSP, fd.AFPApFSPSubsistencia, fd.AFPValorNoRetenido, " +
    "fd.EPStarifa, fd.EPSApObligatorio, fd.EPSUpcAdicional, fd.EPSValorIncEg, fd.EPSValorLicMat, " +
    "fd.ARPTarifa, fd.ARPCentroTrabajo, fd.ARPApObligatorio, " +
    "fd.CCFTarifa, fd.CCFAporte, fd.SenaTarifa, fd.SenaAporte, fd.ICBFTarifa, fd.ICBFAporte, fd.ESAPTarifa, fd.ESAPAporte, fd.MinEduTarifa, fd.MinEduAporte " +
    "FROM FiaDet_TCL fd, Empleado_TPP e WHERE e.CodEmpleado = fd.CodEmpleado AND fd.Periodo = " + Motor.CrearParam(cmBD, "Periodo") + " AND fd.SecFormulario = " + Motor.CrearParam(cmBD, "SecFormulario") + " ORDER BY fd.Sec";
                            }
                            Motor.ValorParam(cmBD, "Periodo", ResultadoParametro(0));
                            Motor.ValorParam(cmBD, "SecFormulario", iSec);
                            using (var drBD = cmBD.ExecuteReader())
                            {
                                iContReg = 0;
                                while (drBD.Read())
                                {
                                    iContReg++;
                                    // Progress is written on row 1 and on every 500th row (500,
                                    // 1000, ...), which keeps the number of updates small on large
                                    // forms.
                                    if (iContReg == 1 || iContReg % 500 == 0) bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Registros Tipo 2 - Fila: " + iContReg.ToString());
                                    
                                    decimal iSecDet;
                                    // Type 3 can give two rows per Sec, so a running counter
                                    // numbers them instead. An 'A'/'C' pair for the same Sec 7
                                    // could come out as 13 and 14. Other types keep the stored
                                    // Sec.
                                    if (iTipoPlanilla == 3)
                                        iSecDet = iContReg;
                                    else
                                        iSecDet = drBD.GetDecimal(0);

                                    Contenido.Clear();
                                    Contenido.Append("02");
                                    Contenido.Append(Funcion.LPad(iSecDet.ToString(), 5, '0'));
                                    // The document-type alias is asked at width 2 with space fill,
                                    // and a null becomes a blank.
                                    Contenido.Append(Funcion.LPad((Funcion.Nvl(drBD, 1, " ")).ToString(), 2, ' '));
                                    Contenido.Append(Funcion.RPad(drBD.GetString(2), 16, ' '));
                                    // TipoCotizante and SubTipoCotizante are zero-filled to two
                                    // digits. A null subtype becomes 0, which gives 00.
                                    Contenido.Append(Funcion.LPad(drBD.GetDecimal(3).ToString(), 2, '0'));
                                    Contenido.Append(Funcion.LPad((Funcion.Nvl(drBD, 4, 0)).ToString(), 2, '0'));
                                    Contenido.Append(drBD.GetString(5));
                                    // A one-character constant space placed between the foreign
                                    // flag and the location code.
                                    Contenido.Append(" ");
                                    Contenido.Append(Funcion.LPad((Funcion.Nvl(drBD, 6, 0)).ToString(), 5, '0'));
                                    Contenido.Append(Funcion.RPad(drBD.GetString(7).Trim(), 20, ' '));
                                    Contenido.Append(Funcion.RPad((Funcion.Nvl(drBD, 8, ' ')).ToString().Trim(), 30, ' '));
                                    Contenido.Append(Funcion.RPad(drBD.GetString(9).Trim(), 20, ' '));
                                    Contenido.Append(Funcion.RPad((Funcion.Nvl(drBD, 10, ' ')).ToString().Trim(), 30, ' '));
                                    // Columns 11 to 25 are single novelty markers. They are
                                    // appended unpadded, so each one must already have its final
                                    // width.
                                    Contenido.Append(drBD.GetString(11));
                                    Contenido.Append(drBD.GetString(12));
                                    Contenido.Append(drBD.GetString(13));
                                    Contenido.Append(drBD.GetString(14));
                                    Contenido.Append(drBD.GetString(15));
                                    Contenido.Append(drBD.GetString(16));
                                    Contenido.Append(drBD.GetString(17));
                                    Contenido.Append(drBD.GetString(18));
                                    Contenido.Append(drBD.GetString(19));
                                    Contenido.Append(drBD.GetString(20));
                                    Contenido.Append(drBD.GetString(21));
                                    Contenido.Append(drBD.GetString(22));
                                    Contenido.Append(drBD.GetString(23));
                                    Contenido.Append(drBD.GetString(24));
                                    Contenido.Append(drBD.GetString(25));
                                    // Novelty column 26 is zero-filled to two characters. Columns
                                    // 27 to 31 are entity codes asked at width 6 with space fill,
                                    // and each null becomes a blank.
                                    Contenido.Append(Funcion.LPad((Funcion.Nvl(drBD, 26, 0)).ToString(), 2, '0'));
                                    Contenido.Append(Funcion.RPad(Funcion.Nvl(drBD, 27, ' ').ToString(), 6, ' '));
                                    Contenido.Append(Funcion.RPad(Funcion.Nvl(drBD, 28, ' ').ToString(), 6, ' '));
                                    Contenido.Append(Funcion.RPad(Funcion.Nvl(drBD, 29, ' ').ToString(), 6, ' '));
                                    Contenido.Append(Funcion.RPad(Funcion.Nvl(drBD, 30, ' ').ToString(), 6, ' '));
                                    Contenido.Append(Funcion.RPad(Funcion.Nvl(drBD, 31, ' ').ToString(), 6, ' '));
                                    // Days contributed for AFP, EPS, ARP and CCF each take two
                                    // zero-filled characters, so 30 days gives 30 and 5 days gives
                                    // 05.
                                    Contenido.Append(Funcion.LPad(drBD.GetDecimal(32).ToString(), 2, '0'));
                                    Contenido.Append(Funcion.LPad(drBD.GetDecimal(33).ToString(), 2, '0'));
                                    Contenido.Append(Funcion.LPad(drBD.GetDecimal(34).ToString(), 2, '0'));
                                    Contenido.Append(Funcion.LPad(drBD.GetDecimal(35).ToString(), 2, '0'));
                                    // The basic salary and the four IBC amounts that follow are
                                    // each zero-filled to nine characters.
                                    Contenido.Append(Funcion.LPad(drBD.GetDecimal(36).ToString(), 9, '0'));
                                    Contenido.Append(drBD.GetString(37));
                                    Contenido.Append(Funcion.LPad(drBD.GetDecimal(38).ToString(), 9, '0'));
                                    Contenido.Append(Funcion.LPad(drBD.GetDecimal(39).ToString(), 9, '0'));
                                    Contenido.Append(Funcion.LPad(drBD.GetDecimal(40).ToString(), 9, '0'));
                                    Contenido.Append(Funcion.LPad(drBD.GetDecimal(41).ToString(), 9, '0'));
                                    // Rate fields: a zero rate becomes the literal 0.00000, which
                                    // is 7 characters and matches the width asked for otherwise. A
                                    // non-zero rate is padded with '0' to 7, and any comma from
                                    // culture formatting is replaced with a dot.
                                    Contenido.Append(((drBD.GetDecimal(42) == 0) ? "0.00000" : Funcion.RPad(drBD.GetDecimal(42).ToString(), 7, '0').Replace(",", ".")));
                                    Contenido.Append(Funcion.LPad(drBD.GetDecimal(43).ToString(), 9, '0'));
                                    Contenido.Append(Funcion.LPad((Funcion.Nvl(drBD, 44, 0)).ToString(), 9, '0'));
                                    Contenido.Append(Funcion.LPad((Funcion.Nvl(drBD, 45, 0)).ToString(), 9, '0'));
                                    // A constant nine-character field of zeros. No query column
                                    // feeds it.
                                    Contenido.Append(Funcion.LPad("0", 9, '0'));
                                    Contenido.Append(Funcion.LPad(drBD.GetDecimal(46).ToString(), 9, '0'));
                                    Contenido.Append(Funcion.LPad(drBD.GetDecimal(47).ToString(), 9, '0'));
                                    Contenido.Append(Funcion.LPad((Funcion.Nvl(drBD, 48, 0)).ToString(), 9, '0'));
                                    Contenido.Append(((drBD.GetDecimal(49) == 0) ? "0.00000" : Funcion.RPad(drBD.GetDecimal(49).ToString(), 7, '0').Replace(",", ".")));
                                    Contenido.Append(Funcion.LPad(drBD.GetDecimal(50).ToString(), 9, '0'));
                                    Contenido.Append(Funcion.LPad((Funcion.Nvl(drBD, 51, 0)).ToString(), 9, '0'));
                                    // A one-character flag asked at width 15: a space when the
                                    // amount in column 52 is null or zero, otherwise 1. The amount
                                    // itself follows at nine zero-filled characters.
                                    Contenido.Append(Funcion.RPad(((decimal.Parse((Funcion.Nvl(drBD, 52, 0)).ToString()) == 0) ? " " : "1"), 15, ' '));
                                    Contenido.Append(Funcion.LPad((Funcion.Nvl(drBD, 52, 0)).ToString(), 9, '0'));
                                    Contenido.Append(Funcion.RPad(((decimal.Parse((Funcion.Nvl(drBD, 53, 0)).ToString()) == 0) ? " " : "1"), 15, ' '));
                                    Contenido.Append(Funcion.LPad((Funcion.Nvl(drBD, 53, 0)).ToString(), 9, '0'));
                                    // This rate uses the wider 9-character pattern. A zero gives
                                    // the literal 0.0000000, and other values are padded to 9 with
                                    // '0'.
                                    Contenido.Append(((drBD.GetDecimal(54) == 0) ? "0.0000000" : Funcion.RPad(drBD.GetDecimal(54).ToString(), 9, '0').Replace(",", ".")));
                                    Contenido.Append(Funcion.LPad(drBD.GetDecimal(55).ToString(), 9, '0'));
                                    Contenido.Append(Funcion.LPad(drBD.GetDecimal(56).ToString(), 9, '0'));
                                    Contenido.Append(((drBD.GetDecimal(57) == 0) ? "0.00000" : Funcion.RPad(drBD.GetDecimal(57).ToString(), 7, '0').Replace(",", ".")));
                                    Contenido.Append(Funcion.LPad(drBD.GetDecimal(58).ToString(), 9, '0'));
                                    Contenido.Append(((drBD.GetDecimal(59) == 0) ? "0.00000" : Funcion.RPad(drBD.GetDecimal(59).ToString(), 7, '0').Replace(",", ".")));
                                    Contenido.Append(Funcion.LPad(drBD.GetDecimal(60).ToString(), 9, '0'));
                                    Contenido.Append(((drBD.GetDecimal(61) == 0) ? "0.00000" : Funcion.RPad(drBD.GetDecimal(61).ToString(), 7, '0').Replace(",", ".")));
                                    Contenido.Append(Funcion.LPad(drBD.GetDecimal(62).ToString(), 9, '0'));
                                    Contenido.Append(((drBD.GetDecimal(63) == 0) ? "0.00000" : Funcion.RPad(drBD.GetDecimal(63).ToString(), 7, '0').Replace(",", ".")));
                                    Contenido.Append(Funcion.LPad(drBD.GetDecimal(64).ToString(), 9, '0'));
                                    // Nvl is used only for the zero test. The formatting branch
                                    // reads column 65 with GetDecimal, which it reaches only when
                                    // the value is non-zero.
                                    Contenido.Append(((decimal.Parse((Funcion.Nvl(drBD, 65, 0)).ToString()) == 0) ? "0.00000" : Funcion.RPad(drBD.GetDecimal(65).ToString(), 7, '0').Replace(",", ".")));
                                    Contenido.Append(Funcion.LPad((Funcion.Nvl(drBD, 66, 0)).ToString(), 9, '0'));

                                    // Each detail line gets the same optional replacement, node
                                    // call and write as the master line.
                                    if (bCterEspeciales) Contenido = prcHerramientas.ReemplazarCaracteresEspeciales(Contenido);

                                    prcHerramientas.GenerarNodoGuia(drBD);
                                    prcHerramientas.EscribirLinea(Contenido, bCopiarTotal, false, 0);
                                }
                            }
                        }

                        //******************* REGISTRO TIPO 2 - Beneficiarios UPC ADICIONAL *******************//
                        iFlag++;
                        // Beneficiary lines for the additional UPC are produced only for template
                        // type 1. They are written as type-02 lines after all the detail lines.
                        if (iTipoPlanilla == 1) { 
                        using (var cmBD = Motor.CrearCommand(cnBD))
                        {
                            // Joins form, detail, relative and beneficiary rows of this period and
                            // form sequence. The LEFT JOIN keeps beneficiaries that have no
                            // matching EPS third party, and in that case column 8 is null.
                            cmBD.CommandText = "SELECT fb.Sec," + Motor.Sql.Owner() + "aliasnumero_frth ('FIATIPODOC', fa.codtipodocumento), fa.numdoc, fd.tipocotizante, " +
                                "fa.apellido1, fa.apellido2, fa.nombre1, fa.nombre2, t.CodAlterno, fb.EpsValorUpc " +
                                "FROM Fia_TCL f, FiaDet_TCL fd, Familiar_TPP fa, FiaBeneficiarioUPC_TCL fb " +
                                "LEFT JOIN Terceros_TCL t  ON t.CodTercero = fb.codterceroeps " +
                                "WHERE fd.Periodo = f.Periodo AND fd.SecFormulario = f.SecFormulario AND fb.Periodo = f.Periodo AND fb.SecFormulario = f.SecFormulario " +
                                "AND fb.CodEmpleado = fd.CodEmpleado AND fb.NumVinculacion = fd.NumVinculacion AND fa.CodEmpleado = fb.CodEmpleado AND fa.Consecutivo = fb.ConsecutivoFamiliar " +
                                "AND f.Periodo = " + Motor.CrearParam(cmBD, "Periodo") + " AND f.SecFormulario = " + Motor.CrearParam(cmBD, "SecFormulario") + " ORDER BY fb.Sec";
                            Motor.ValorParam(cmBD, "Periodo", ResultadoParametro(0));
                            Motor.ValorParam(cmBD, "SecFormulario", iSec);
                            using (var drBD = cmBD.ExecuteReader())
                            {
                                    // Counting restarts here, so the progress messages and error
                                    // text show the row within the beneficiary section.
                                    iContReg = 0;
                                    while (drBD.Read())
                                {
                                    iContReg++;
                                    if (iContReg == 1 || iContReg % 500 == 0) bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Registros Tipo 2 (Beneficiarios UPC) - Fila: " + iContReg.ToString());

                                    Contenido.Clear();
                                    Contenido.Append("02");
                                    // The beneficiary's own Sec is used as the sequence,
                                    // zero-filled to five characters.
                                    Contenido.Append(Funcion.LPad(drBD.GetDecimal(0).ToString(), 5, '0'));
                                    Contenido.Append(Funcion.RPad((Funcion.Nvl(drBD, 1, " ")).ToString(), 2, ' '));
                                    Contenido.Append(Funcion.RPad(drBD.GetString(2), 16, ' '));
                                    // From here most fields are fixed constants or blank and zero
                                    // fills. Only the names, document data, EPS code (column 8)
                                    // and UPC value (column 9) come from the query.
                                    Contenido.Append("40");
                                    Contenido.Append(Funcion.RPad("0", 2, '0'));
                                    Contenido.Append(Funcion.RPad(" ", 2, ' '));
                                    Contenido.Append(Funcion.RPad("0", 5, '0'));
                                    Contenido.Append(Funcion.RPad(drBD.GetString(4).Trim(), 20, ' '));
                                    Contenido.Append(Funcion.RPad((Funcion.Nvl(drBD, 5, ' ')).ToString().Trim(), 30, ' '));
                                    Contenido.Append(Funcion.RPad(drBD.GetString(6).Trim(), 20, ' '));
                                    Contenido.Append(Funcion.RPad((Funcion.Nvl(drBD, 7, ' ')).ToString().Trim(), 30, ' '));
                                    Contenido.Append(Funcion.RPad(" ", 15, ' '));
                                    Contenido.Append(Funcion.RPad("0", 2, '0'));
                                    Contenido.Append(Funcion.RPad(" ", 12, ' '));
                                    // The EPS alternate code is asked at width 6. A null, when the
                                    // third party is missing, becomes spaces.
                                    Contenido.Append(Funcion.RPad((Funcion.Nvl(drBD, 8, " ")).ToString(), 6, ' '));
                                    Contenido.Append(Funcion.RPad(" ", 12, ' '));
                                    Contenido.Append("00");
                                    Contenido.Append("30");
                                    Contenido.Append(Funcion.RPad("0", 13, '0'));
                                    Contenido.Append(" ");
                                    Contenido.Append(Funcion.RPad("0", 36, '0'));
                                    Contenido.Append(Funcion.RPad("0.", 70, '0'));
                                    Contenido.Append(Funcion.RPad("0.", 16, '0'));
                                    // The UPC value is zero-filled to nine characters, and a null
                                    // becomes zeros.
                                    Contenido.Append(Funcion.LPad((Funcion.Nvl(drBD, 9, 0)).ToString(), 9, '0'));
                                    Contenido.Append(Funcion.RPad(" ", 15, ' '));
                                    Contenido.Append(Funcion.RPad("0", 9, '0'));
                                    Contenido.Append(Funcion.RPad(" ", 15, ' '));
                                    Contenido.Append(Funcion.RPad("0", 9, '0'));
                                    Contenido.Append(Funcion.RPad("0.", 27, '0'));
                                    Contenido.Append(Funcion.RPad("0.", 16, '0'));
                                    Contenido.Append(Funcion.RPad("0.", 16, '0'));
                                    Contenido.Append(Funcion.RPad("0.", 16, '0'));
                                    Contenido.Append(Funcion.RPad("0.", 16, '0'));
                                    Contenido.Append(Funcion.RPad("0.", 16, '0'));

                                    if (bCterEspeciales) Contenido = prcHerramientas.ReemplazarCaracteresEspeciales(Contenido);

                                    prcHerramientas.GenerarNodoGuia(drBD);
                                    prcHerramientas.EscribirLinea(Contenido, bCopiarTotal, false, 0);
                                }
                            }
                        }
                        }
                        //******************* REGISTRO TIPO 4 - TOTALES EPS *******************//
                        iFlag++;
                        // EPS totals: one type-04 line per total row of this form, ordered by Sec.
                        // This section runs for all three template types.
                        using (var cmBD = Motor.CrearCommand(cnBD))
                        {
                            cmBD.CommandText = "SELECT fte.Sec, t.CodAlterno, t.Nit, fte.TotValorIncEg, fte.TotValorLicmat, fte.ValorSaldoFavorAp, fte.ValorSaldoFavorUpc " +
                                "FROM FiaTotalEPS_TCL fte, Terceros_TCL t WHERE t.CodTercero = fte.CodTercero " +
                                "AND fte.Periodo = " + Motor.CrearParam(cmBD, "Periodo") + " AND fte.SecFormulario = " + Motor.CrearParam(cmBD, "SecFormulario") + " ORDER BY fte.Sec";
                            Motor.ValorParam(cmBD, "Periodo", ResultadoParametro(0));
                            Motor.ValorParam(cmBD, "SecFormulario", iSec);
                            using (var drBD = cmBD.ExecuteReader())
                            {
                                iContReg = 0;
                                while (drBD.Read())
                                {
                                    iContReg++;
                                    if (iContReg == 1 || iContReg % 500 == 0) bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Registros Tipo 4 - Fila: " + iContReg.ToString());
                                    Contenido.Clear();
                                    Contenido.Append("04");
                                    Contenido.Append(Funcion.LPad(drBD.GetDecimal(0).ToString(), 5, '0'));
                                    // A null or empty alternate code is replaced by zeros at width
                                    // 6. Otherwise the code is asked at width 6 with space fill.
                                    Contenido.Append(((Funcion.Nvl(drBD, 1,"")).ToString()!="") ? Funcion.RPad(drBD.GetString(1), 6, ' ') : Funcion.RPad("0", 6, '0'));
                                    // The NIT is zero-filled to 16, and a null becomes all zeros.
                                    Contenido.Append(Funcion.LPad((Funcion.Nvl(drBD, 2,0)).ToString(), 16, '0'));
                                    Contenido.Append(Funcion.RPad("0", 21, '0'));
                                    // Only type 1 writes the incapacity and maternity-leave
                                    // totals, each with a flag that is a space when the total is
                                    // zero and 1 otherwise. Other types write a blank flag and ten
                                    // zeros for each.
                                    if (iTipoPlanilla == 1)
                                    {
                                        Contenido.Append(Funcion.RPad(((decimal.Parse((Funcion.Nvl(drBD, 3, 0)).ToString()) == 0) ? " " : "1"), 15, ' '));
                                        Contenido.Append(Funcion.LPad((Funcion.Nvl(drBD, 3, 0)).ToString(), 10, '0'));
                                        Contenido.Append(Funcion.RPad(((decimal.Parse((Funcion.Nvl(drBD, 4, 0)).ToString()) == 0) ? " " : "1"), 15, ' '));
                                        Contenido.Append(Funcion.LPad((Funcion.Nvl(drBD, 4, 0)).ToString(), 10, '0'));
                                    } else
                                    {
                                        Contenido.Append(Funcion.RPad(" ", 15, ' '));
                                        Contenido.Append(Funcion.LPad("0", 10, '0'));
                                        Contenido.Append(Funcion.RPad(" ", 15, ' '));
                                        Contenido.Append(Funcion.LPad("0", 10, '0'));
                                    }
                                    Contenido.Append(Funcion.RPad("0", 54, '0'));
                                    // Depends on the incapacity total in column 3: a zero or null
                                    // gives ten spaces, and any other value gives ten zeros.
                                    Contenido.Append(((decimal.Parse((Funcion.Nvl(drBD, 3, 0)).ToString()) == 0) ? Funcion.RPad(" ", 10, ' ') : Funcion.RPad("0", 10, '0')));
                                    // The two favourable-balance amounts are zero-filled to ten
                                    // each, and a null becomes zeros.
                                    Contenido.Append(Funcion.LPad((Funcion.Nvl(drBD, 5, 0)).ToString(), 10, '0'));
                                    Contenido.Append(Funcion.LPad((Funcion.Nvl(drBD, 6, 0)).ToString(), 10, '0'));
                                    Contenido.Append(Funcion.RPad("0", 46, '0'));

                                    if (bCterEspeciales) Contenido = prcHerramientas.ReemplazarCaracteresEspeciales(Contenido);

                                    prcHerramientas.GenerarNodoGuia(drBD);
                                    prcHerramientas.EscribirLinea(Contenido, bCopiarTotal, false, 0);
                                }
                            }
                        }

                        //******************* REGISTRO TIPO 5 - TOTALES ARP *******************//
                        iFlag++;
                        // ARP totals: one type-05 line per total row of this form, with the same
                        // code and NIT handling as the EPS section.
                        using (var cmBD = Motor.CrearCommand(cnBD))
                        {
                            cmBD.CommandText = "SELECT ftr.Sec, t.CodAlterno, t.Nit, ftr.TotValorInc, ftr.PagoOtrosRiesgos, ftr.NumRadSaldoFavor, ftr.ValorSaldoFavorAp " +
                                "FROM FiaTotalARP_TCL ftr, Terceros_TCL t WHERE t.CodTercero = ftr.CodTercero " +
                                "AND ftr.Periodo = " + Motor.CrearParam(cmBD, "Periodo") + " AND ftr.SecFormulario = " + Motor.CrearParam(cmBD, "SecFormulario") + " ORDER BY ftr.Sec";
                            Motor.ValorParam(cmBD, "Periodo", ResultadoParametro(0));
                            Motor.ValorParam(cmBD, "SecFormulario", iSec);
                            using (var drBD = cmBD.ExecuteReader())
                            {
                                iContReg = 0;
                                while (drBD.Read())
                                {
                                    iContReg++;
                                    if (iContReg == 1 || iContReg % 500 == 0) bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Registros Tipo 5 - Fila: " + iContReg.ToString());
                                    Contenido.Clear();
                                    Contenido.Append("05");
                                    Contenido.Append(Funcion.LPad(drBD.GetDecimal(0).ToString(), 5, '0'));
                                    Contenido.Append(((Funcion.Nvl(drBD, 1, "")).ToString() != "") ? Funcion.RPad(drBD.GetString(1), 6, ' ') : Funcion.RPad("0", 6, '0'));
                                    Contenido.Append(Funcion.LPad((Funcion.Nvl(drBD, 2, 0)).ToString(), 16, '0'));
                                    Contenido.Append(Funcion.RPad("0", 11, '0'));
                                    // The flag is a space when the total in column 3 is zero or
                                    // null, otherwise 1. The total itself follows at ten
                                    // zero-filled characters.
                                    Contenido.Append(Funcion.RPad(((decimal.Parse((Funcion.Nvl(drBD, 3, 0)).ToString()) == 0) ? " " : "1"), 15, ' '));
                                    Contenido.Append(Funcion.LPad((Funcion.Nvl(drBD, 3, 0)).ToString(), 10, '0'));
                                    Contenido.Append(Funcion.LPad((Funcion.Nvl(drBD, 4, 0)).ToString(), 10, '0'));
                                    Contenido.Append(Funcion.RPad("0", 34, '0'));
                                    // Unlike the other amounts, the filing number of the
                                    // favourable balance is filled with spaces on the padding
                                    // side, and a null becomes 0.
                                    Contenido.Append(Funcion.RPad((Funcion.Nvl(drBD, 5, 0)).ToString(), 10, ' '));
                                    Contenido.Append(Funcion.LPad((Funcion.Nvl(drBD, 6, 0)).ToString(), 10, '0'));
                                    Contenido.Append(Funcion.RPad("0", 26, '0'));

                                    if (bCterEspeciales) Contenido = prcHerramientas.ReemplazarCaracteresEspeciales(Contenido);

                                    prcHerramientas.GenerarNodoGuia(drBD);
                                    prcHerramientas.EscribirLinea(Contenido, bCopiarTotal, false, 0);
                                }
                            }
                        }

                        //******************* Cierre del Archivo y poner la ubicación en XML de Salida *******************//
                        iFlag++;
                        // Closes the generated file. This has to happen before the next call
                        // copies it into the flat-file store.
                        prcHerramientas.TerminarGeneracionArchivo();

                        // Copiar el archivo base al directorio de archivos planos
                        prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT", null);

                        // Marked Terminado only after the file has been closed and registered, so
                        // an error in either step leaves the request in Error instead.
                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                    }
                }
                else
                {
                    // Thrown inside the try block, so it ends in the catch below and the request
                    // records this message with Flag 1.
                    throw new Exception("No es un tipo de planilla conocido. Consulte con su proveedor");
                }
            }
            catch (Exception exError)
            {
                // Failures are reported, not rethrown. The request's error text holds the full
                // exception, the stage marker and the row count of the current section.
                UtilHG.EventoCatch(exError);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, exError.ToString() + " Flag: " + iFlag + " Fila: " + iContReg);
            }
            finally
            {
                // Closes the connection if it is still open. The null check matters when the
                // failure happened before any connection was created.
                if (cnBD != null && cnBD.State == ConnectionState.Open) cnBD.Close();
            }
        }
        /// <summary>
        /// Must be called before Ejecutar. It stores the parameter XML, the request code and the
        /// two options, and it marks the request as in process.
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;

            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;

            // Replaces the PeticionBD built in the constructor, using the same Motor.
            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }

        /// <summary>
        /// Returns the request parameter at the zero-based position iIndex. A date parameter
        /// (TipoDato F) comes back as a DateTime and anything else as the raw Valor text.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            decimal iCod;
            object iRes;
            String sTipoDato;

            //Cargue el XML de parametros
            XmlDocument xmlParams = new XmlDocument();
            // The XML is parsed again on each call, so Ejecutar's repeated lookups of the same
            // index each build a new document.
            xmlParams.LoadXml(sParamXML);

            XmlNode Xnod = xmlParams.GetElementsByTagName("PeticionReporte")[0];
            // Takes the first PeticionReporte element, then the Param at position iIndex under its
            // Params node. Ejecutar reads indexes 0 to 2, and 3 and 4 for template type 3.
            XmlNode XParam = Xnod.SelectSingleNode("Params").SelectNodes("Param")[iIndex];

            iCod = decimal.Parse(XParam.SelectSingleNode("Cod").InnerText);
            sTipoDato = XParam.SelectSingleNode("TipoDato").InnerText.ToString();
            // F values must match the exact yyyy/MM/dd format, or ParseExact throws, and in
            // Ejecutar that ends the request in Error.
            if (sTipoDato == "F")
                iRes = DateTime.ParseExact(XParam.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                iRes = XParam.SelectSingleNode("Valor").InnerText.ToString();
            return iRes;
        }

    }
}
