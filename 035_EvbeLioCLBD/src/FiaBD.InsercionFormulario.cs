/*
 * Holds three data-access methods of FiaBD, each working through Motor. EsEducador reads a
 * configured group code and runs a counting query to decide whether every scheme of a given group
 * also appears in that configured group. The two insert methods follow one pattern: each assigns
 * every named parameter of a command field, dcInsFia for the form header and dcInsFiaDet for the
 * detail row, then executes that command once with no result set. The command objects are fields
 * shared by every call, so each call rebinds all of its parameters before the single execute at
 * its end.
 */
using System;
using EVROLIN.HG.BD;
using EvbeLio.CL.Modelo;
using EvbeLio.PP.Modelo;
using EvbeLio.FM.Modelo;
using EvbeLio.PP.BD;

namespace EvbeLio.CL.BD
{
    /// <summary>
    /// Cases de acceso a datos de la Norma Colombiana
    /// </summary>
    public partial class FiaBD : BaseBD
    {
        /// <summary>
        /// Returns true only when group CodGrupoEsquema has no scheme missing from the group named
        /// by configuration entry 117. When that entry reads "0", no query runs and the answer is
        /// false. Example: if group 5 holds schemes A and B and the configured group 9 holds A, B
        /// and C, the count is 0 and the result is true. If group 5 also held D, the count would be
        /// 1 and the result false. A group with no rows at all also counts 0 and yields true.
        /// </summary>
        public bool EsEducador(decimal CodGrupoEsquema)
        {
            string sQuery;
            string sGrupos = "";
            // Starts at 1 so that skipping the query, when no group is configured, falls through
            // to false below.
            decimal iResultado = 1;


            sGrupos = Motor.LeerConfiguracion(117, "0");
            // "0" turns the check off. Any other value must parse as a decimal, or decimal.Parse
            // inside the query text throws FormatException.
            if (sGrupos != "0")
            {
                // Counts the rows of group CodGrupoEsquema whose CodEsquema has no matching row in
                // the configured group, an anti-join through NOT EXISTS. The configured value is
                // parsed and printed again as a decimal before it is spliced in, so text that is
                // not a number fails here and never reaches the database.
                sQuery = "SELECT COUNT(*) " +
                    " FROM EsquemaGrupoDet_TCL e1 " +
                    "WHERE e1.CodEsquemaGrupo =" + CodGrupoEsquema.ToString() +
                    " AND NOT EXISTS " +
                    "( SELECT * " +
                    "FROM EsquemaGrupoDet_TCL e2 " +
                    "WHERE e2.CodEsquemaGrupo = " + decimal.Parse(sGrupos).ToString() + " " +
                    "AND e2.CodEsquema = e1.CodEsquema)";
                // The scalar goes through its text form, so whatever integer type COUNT(*) comes
                // back as parses into a decimal. A count of 0 means every scheme of the group was
                // found in the configured group.
                iResultado = decimal.Parse(Motor.LeerEscalar(sQuery, 0).ToString());
            }
            // No missing schemes gives true. Any positive count, or the initial 1 left when no
            // group is configured, gives false.
            if (iResultado == 0)
                return true;
            else
                return false;

        }   

        /// <summary>
        /// Insertar en la tabla FIAT
        /// </summary>
        public void insertarDatosFiat_tcl(string sPeriodo, decimal iSecFormulario, string sFormulario,
            string sEstado, decimal iSec, string sFormaPresentacion, 
            Object oCodSucursal, Object oNombreSucursal, Object oCodArp,
            string sPeriodoOtros, string sPeriodoSalud, Object oNumRadicacion, 
            DateTime dFechaPago, decimal iTotalEmpleados, decimal iValorTotalNomina, 
            decimal TipoAportante, int CodPlanillaTipo, int CodModo, int CodTipo,
            string PeriodoProceso, Object SecFormularioRef)
        {
            // Fills the header command dcInsFia with one value per named parameter, taken from the
            // arguments, then runs it as a single insert. The branch code is the only value
            // altered on the way. Object-typed arguments are forwarded as given, with no null or
            // DBNull handling here.
            Motor.ValorParam(dcInsFia, "Periodo", sPeriodo);
            Motor.ValorParam(dcInsFia, "SecFormulario", iSecFormulario);
            Motor.ValorParam(dcInsFia, "Formulario", sFormulario);
            Motor.ValorParam(dcInsFia, "Estado", sEstado);
            Motor.ValorParam(dcInsFia, "Sec", iSec);
            Motor.ValorParam(dcInsFia, "FormaPresentacion", sFormaPresentacion);
            // Branch codes longer than 10 characters are cut to their first 10, e.g.
            // "SUC-0000123456" becomes "SUC-000012". The cut value is stored back as a string even
            // if a number came in. Because ToString is called, oCodSucursal must not be null;
            // DBNull.Value gives an empty string of length 0 and passes through unchanged.
            if (oCodSucursal.ToString().Length > 10)
                oCodSucursal = oCodSucursal.ToString().Substring(0, 10);
            Motor.ValorParam(dcInsFia, "CodSucursal", oCodSucursal);
            Motor.ValorParam(dcInsFia, "NombreSucursal", oNombreSucursal);
            Motor.ValorParam(dcInsFia, "CodArp", oCodArp);
            Motor.ValorParam(dcInsFia, "PeriodoOtros", sPeriodoOtros);
            Motor.ValorParam(dcInsFia, "PeriodoSalud", sPeriodoSalud);
            Motor.ValorParam(dcInsFia, "NumRadicacion", oNumRadicacion);
            Motor.ValorParam(dcInsFia, "FechaPago", dFechaPago);
            Motor.ValorParam(dcInsFia, "TotalEmpleados", iTotalEmpleados);
            Motor.ValorParam(dcInsFia, "ValorTotalNomina", iValorTotalNomina);
            Motor.ValorParam(dcInsFia, "TipoAportante", TipoAportante);
            // CodPlanillaTipo, CodModo and CodTipo arrive as int, unlike the decimal codes bound
            // above, and are forwarded with that type.
            Motor.ValorParam(dcInsFia, "CodPlanillaTipo", CodPlanillaTipo);
            Motor.ValorParam(dcInsFia, "CodModo", CodModo);
            Motor.ValorParam(dcInsFia, "CodTipo", CodTipo);
            Motor.ValorParam(dcInsFia, "PeriodoProceso", PeriodoProceso);
            // SecFormularioRef is Object-typed, unlike the decimal iSecFormulario, so it is
            // forwarded with whatever runtime type the caller supplies.
            Motor.ValorParam(dcInsFia, "SecFormularioRef", SecFormularioRef);

            // Runs the insert only after every parameter above has been assigned. Nothing here
            // catches a database error, so any exception from the call reaches the caller.
            Motor.EjecutarNoQuery(dcInsFia);
        }

        /// <summary>
        /// Binds each argument to a parameter of dcInsFiaDet and executes that command once;
        /// CodTerceroArp is the only value changed on the way. Many arguments are bound under keys
        /// that differ from their own names, so when adding or moving a column, match it by the
        /// string key and not by the argument name.
        /// </summary>
        public void insertarDatosFiatDet_tcl(string sPeriodo, decimal dSecFormulario,
            decimal NumVinculacion, decimal dCodEmpleado, Object oCodTerceroEps, Object oCodTerceroAfp,
            Object oCodTerceroArp, Object oCodTerceroCcf, Object oCodTerceroSena, Object oCodTerceroIcbf,
            Object oCodTerceroEsap, Object oCodTerceroMen, string sEstado, decimal dSec, decimal dTipoCotizante,
            string sNovIng, string sNovRet, string sNovTde, string sNovTae, string sNovTdp, string sNovTap,
            string sNovVsp, string sNovVte, string sNovVst, string sNovSln, string sNovCom, string sNovIge,
            string sNovLma, string sNovVac, string sNovAvp, string sNovVct, Object oNovIrp, Object oCodAfpPertenece,
            Object oCodAfpTraslada, Object oCodEpsPertenece, Object oCodEpsTraslada, Object oCodCCF, decimal dDiasCotAfp,
            decimal dDiasCotEps, decimal dDiasCotCCF, decimal dDiasCotArp,
            decimal dDiasCotFSP, decimal dSalarioBasico, decimal dIBCAfp, decimal dIBCEps,
            decimal dIBCArp, decimal dIBCCCF, decimal dIBCRef, decimal dAfpTarifa, decimal dAfpApObligatorio,
            Object oAfpApVoluntarioEmpleado, Object oAfpApVoluntarioPatrono, decimal dAfpTotalAporte,
            decimal dAfpApFSP, decimal dAfpApFSPSubsistencia, decimal dAfpApSubsistenciaPensionados,
            Object oAfpValorNoRetenido, decimal dEpsTarifa, decimal dEpsApObligatorio, Object oEpsUpcAdicional,
            Object oEpsNumAutIncEG, Object oEpsValorIncEG, Object oEpsNumAutLicMat, Object oEpsValorLicMat,
            decimal dArpTarifa, decimal dArpCentroTrabajo, decimal dArpApObligatorio, Object oArpValorInc,
            decimal dCCFTarifa, decimal dCCFAporte,
            decimal dSenaTarifa, decimal dSenaAporte,
            decimal dIcbfTarifa, decimal dIcbfAporte,
            decimal dEsapTarifa, decimal dEsapAporte,
            Object oMinEduTarifa, Object oMinEduAporte, Object oCodCiudadUbicacion, Object oAfpApEmpleado,
            Object oAfpApPatrono, Object oEpsApEmpleado, Object oEpsApPatrono, Object SubTipoCotizante,
            string EsSalarioIntegral, Object DiasSLN, Object oIbcEpsSLN, Object oIbcAFPSLN, Object DiasCOM,
            Object EpsApPatronoSLN, Object AfpApPatronoSLN, Object DiasLAB, Object oIBCAFPComis,
            Object oIBCARPComis, Object oIBCEPSComis, Object oIBCCCFComis, Object oIBCARPSLN,
            Object oIBCCCFSLN, string sExoneraSenaICBF, decimal dEpsTarifaSLN, decimal dAfpTarifaSLN, string sExoneraSalud,
            decimal dCodGrupoRiesgo, Object oFechaIngreso, Object oFechaRetiro, Object oFechaIniVSP,
            Object oFechaIniSLN, Object oFechaFinSLN, Object oFechaIniCOM, Object oFechaFinCOM, Object oFechaIniIGE,
            Object oFechaFinIGE, Object oFechaIniLMA, Object oFechaFinLMA, Object oFechaIniVACLR, Object oFechaFinVACLR,
            Object oFechaIniVCT, Object oFechaFinVCT, Object oFechaIniIRL, Object oFechaFinIRL, Object oIBCOtros,
            decimal dNumHoraLab, decimal dDiasVac, decimal dIBCEpsVac, decimal dIBCAfpVac,
            decimal dIBCCcfVac, decimal dEpsPatronoVac, decimal dEpsEmpleadoVac, decimal dAfpPatronoVac,
            decimal dAfpEmpleadoVac, decimal dCcfPatronoVac, decimal dSnPatronoVac, decimal dEsPatronoVac,
            decimal dItPatronoVac, decimal dBfPatronoVac, decimal dDiasIncap, decimal dIBCEpsIncap, decimal dIBCAfpIncap,
            decimal dIBCCcfIncap, decimal dEpsPatronoIncap, decimal dEpsEmpleadoIncap, decimal dAfpPatronoIncap,
            decimal dAfpEmpleadoIncap, decimal dCcfPatronoIncap, decimal dSnPatronoIncap, decimal dEsPatronoIncap,
            decimal dItPatronoIncap, decimal dBfPatronoIncap, decimal dDiasLicMP, decimal dIBCEpsLicMP,
            decimal dIBCAfpLicMP, decimal dIBCCcfLicMP, decimal dEpsPatronoLicMP, decimal dEpsEmpleadoLicMP,
            decimal dAfpPatronoLicMP, decimal dAfpEmpleadoLicMP, decimal dCcfPatronoLicMP, decimal dSnPatronoLicMP,
            decimal dEsPatronoLicMP, decimal dItPatronoLicMP, decimal dBfPatronoLicMP, Object oFechaRadicacionExterior,
            decimal dMesadaPensional, decimal dIBCArpVac, decimal dIBCArpIncap, decimal dIBCArpLicMP,
            decimal dIBCOtrosVac, decimal dIBCOtrosIncap, decimal dIBCOtrosLicMP, decimal dFSPVac, decimal dFSUVac,
            decimal dFSPIncap, decimal dFSUIncap, decimal dFSPLicMP, decimal dFSULicMP, decimal dIbcOtrosLicSan, decimal dIbcOtrosComis,
            string sNovLR, Object oFechaIniLR, Object oFechaFinLR, decimal dDiasLR, decimal dIbcEpsLR, decimal dIbcAfpLR, decimal dIbcCcfLR,
            decimal dEpsPatronoLR, decimal dEpsEmpleadoLR, decimal dAfpPatronoLR, decimal dAfpEmpleadoLR,
            decimal dCcfPatronoLR, decimal dSnPatronoLR, decimal dEsPatronoLR, decimal dItPatronoLR,
            decimal dBfPatronoLR, decimal dIbcArpLR, decimal dIbcOtrosLR, decimal dAfpApfSolLR, decimal dAfpApfSSubLR,
            string dEsExtranjeroNoPension, decimal dTotMesadaPensional, 
            string acteco)
        {
            // Periodo and SecFormulario are bound first, under the same parameter names the header
            // insert uses.
            Motor.ValorParam(dcInsFiaDet, "Periodo", sPeriodo);
            Motor.ValorParam(dcInsFiaDet, "SecFormulario", dSecFormulario);
            Motor.ValorParam(dcInsFiaDet, "NumVinculacion", NumVinculacion);
            Motor.ValorParam(dcInsFiaDet, "CodEmpleado", dCodEmpleado);
            Motor.ValorParam(dcInsFiaDet, "CodTerceroEps", oCodTerceroEps);
            Motor.ValorParam(dcInsFiaDet, "CodTerceroAfp", oCodTerceroAfp);
            // An ARP third-party code whose text parses to zero is replaced by DBNull.Value, so 0
            // or "0" is stored as NULL while 1234 passes through. Null and DBNull.Value are tested
            // first, and the short-circuit && keeps decimal.Parse from running on them. Any other
            // non-numeric text throws FormatException.
            Motor.ValorParam(dcInsFiaDet, "CodTerceroArp", (oCodTerceroArp != null && oCodTerceroArp != System.DBNull.Value
                 && decimal.Parse(oCodTerceroArp.ToString()) == 0) ? System.DBNull.Value : oCodTerceroArp);
            Motor.ValorParam(dcInsFiaDet, "CodTerceroCcf", oCodTerceroCcf);
            Motor.ValorParam(dcInsFiaDet, "CodTerceroSena", oCodTerceroSena);
            Motor.ValorParam(dcInsFiaDet, "CodTerceroIcbf", oCodTerceroIcbf);
            Motor.ValorParam(dcInsFiaDet, "CodTerceroEsap", oCodTerceroEsap);
            Motor.ValorParam(dcInsFiaDet, "CodTerceroMen", oCodTerceroMen);
            Motor.ValorParam(dcInsFiaDet, "Estado", sEstado);
            Motor.ValorParam(dcInsFiaDet, "Sec", dSec);
            Motor.ValorParam(dcInsFiaDet, "TipoCotizante", dTipoCotizante);
            // The novelty flags from NovIng to NovVct are plain strings bound as given. NovCom
            // sits between NovSln and NovIge in the signature, but it is bound near the end of the
            // method together with its dates.
            Motor.ValorParam(dcInsFiaDet, "NovIng", sNovIng);
            Motor.ValorParam(dcInsFiaDet, "NovRet", sNovRet);
            Motor.ValorParam(dcInsFiaDet, "NovTde", sNovTde);
            Motor.ValorParam(dcInsFiaDet, "NovTae", sNovTae);
            Motor.ValorParam(dcInsFiaDet, "NovTdp", sNovTdp);
            Motor.ValorParam(dcInsFiaDet, "NovTap", sNovTap);
            Motor.ValorParam(dcInsFiaDet, "NovVsp", sNovVsp);
            Motor.ValorParam(dcInsFiaDet, "NovVte", sNovVte);
            Motor.ValorParam(dcInsFiaDet, "NovVst", sNovVst);
            Motor.ValorParam(dcInsFiaDet, "NovSln", sNovSln);
            Motor.ValorParam(dcInsFiaDet, "NovIge", sNovIge);
            Motor.ValorParam(dcInsFiaDet, "NovLma", sNovLma);
            Motor.ValorParam(dcInsFiaDet, "NovVac", sNovVac);
            Motor.ValorParam(dcInsFiaDet, "NovAvp", sNovAvp);
            Motor.ValorParam(dcInsFiaDet, "NovVct", sNovVct);
            // NovIrp is the one novelty value typed Object rather than string.
            Motor.ValorParam(dcInsFiaDet, "NovIrp", oNovIrp);
            Motor.ValorParam(dcInsFiaDet, "CodAfpPertenece", oCodAfpPertenece);
            Motor.ValorParam(dcInsFiaDet, "CodAfpTraslada", oCodAfpTraslada);
            Motor.ValorParam(dcInsFiaDet, "CodEpsPertenece", oCodEpsPertenece);
            Motor.ValorParam(dcInsFiaDet, "CodEpsTraslada", oCodEpsTraslada);
            Motor.ValorParam(dcInsFiaDet, "CodCCF", oCodCCF);
            // Days, bases and rates from here on are decimals, so they can never be null; the
            // optional amounts among them are typed Object instead.
            Motor.ValorParam(dcInsFiaDet, "DiasCotAfp", dDiasCotAfp);
            Motor.ValorParam(dcInsFiaDet, "DiasCotEps", dDiasCotEps);
            Motor.ValorParam(dcInsFiaDet, "DiasCotCCF", dDiasCotCCF);
            Motor.ValorParam(dcInsFiaDet, "DiasCotArp", dDiasCotArp);
            Motor.ValorParam(dcInsFiaDet, "DiasCotFSP", dDiasCotFSP);
            Motor.ValorParam(dcInsFiaDet, "SalarioBasico", dSalarioBasico);
            Motor.ValorParam(dcInsFiaDet, "IBCAfp", dIBCAfp);
            Motor.ValorParam(dcInsFiaDet, "IBCEps", dIBCEps);
            Motor.ValorParam(dcInsFiaDet, "IBCArp", dIBCArp);
            Motor.ValorParam(dcInsFiaDet, "IBCCCF", dIBCCCF);
            Motor.ValorParam(dcInsFiaDet, "IBCRef", dIBCRef);
            Motor.ValorParam(dcInsFiaDet, "AfpTarifa", dAfpTarifa);
            Motor.ValorParam(dcInsFiaDet, "AfpApObligatorio", dAfpApObligatorio);
            // Voluntary contributions, like AfpValorNoRetenido and the EPS authorization numbers
            // and values below, are Object-typed and forwarded without conversion.
            Motor.ValorParam(dcInsFiaDet, "AfpApVoluntarioEmpleado", oAfpApVoluntarioEmpleado);
            Motor.ValorParam(dcInsFiaDet, "AfpApVoluntarioPatrono", oAfpApVoluntarioPatrono);
            Motor.ValorParam(dcInsFiaDet, "AfpTotalAporte", dAfpTotalAporte);
            Motor.ValorParam(dcInsFiaDet, "AfpApFSP", dAfpApFSP);
            Motor.ValorParam(dcInsFiaDet, "AfpApFSPSubsistencia", dAfpApFSPSubsistencia);
            Motor.ValorParam(dcInsFiaDet, "AfpApSubsistenciaPensionados", dAfpApSubsistenciaPensionados);
            Motor.ValorParam(dcInsFiaDet, "AfpValorNoRetenido", oAfpValorNoRetenido);
            Motor.ValorParam(dcInsFiaDet, "EpsTarifa", dEpsTarifa);
            Motor.ValorParam(dcInsFiaDet, "EpsApObligatorio", dEpsApObligatorio);
            Motor.ValorParam(dcInsFiaDet, "EpsUpcAdicional", oEpsUpcAdicional);
            Motor.ValorParam(dcInsFiaDet, "EpsNumAutIncEG", oEpsNumAutIncEG);
            Motor.ValorParam(dcInsFiaDet, "EpsValorIncEG", oEpsValorIncEG);
            Motor.ValorParam(dcInsFiaDet, "EpsNumAutLicMat", oEpsNumAutLicMat);
            Motor.ValorParam(dcInsFiaDet, "EpsValorLicMat", oEpsValorLicMat);
            Motor.ValorParam(dcInsFiaDet, "ArpTarifa", dArpTarifa);
            Motor.ValorParam(dcInsFiaDet, "ArpCentroTrabajo", dArpCentroTrabajo);
            Motor.ValorParam(dcInsFiaDet, "ArpApObligatorio", dArpApObligatorio);
            Motor.ValorParam(dcInsFiaDet, "ArpValorInc", oArpValorInc);
            Motor.ValorParam(dcInsFiaDet, "CCFTarifa", dCCFTarifa);
            Motor.ValorParam(dcInsFiaDet, "CCFAporte", dCCFAporte);
            Motor.ValorParam(dcInsFiaDet, "SenaTarifa", dSenaTarifa);
            Motor.ValorParam(dcInsFiaDet, "SenaAporte", dSenaAporte);
            Motor.ValorParam(dcInsFiaDet, "IcbfTarifa", dIcbfTarifa);
            Motor.ValorParam(dcInsFiaDet, "IcbfAporte", dIcbfAporte);
            Motor.ValorParam(dcInsFiaDet, "EsapTarifa", dEsapTarifa);
            Motor.ValorParam(dcInsFiaDet, "EsapAporte", dEsapAporte);
            // MinEdu is the only rate and contribution pair typed Object; the CCF, Sena, Icbf and
            // Esap pairs above are decimals.
            Motor.ValorParam(dcInsFiaDet, "MinEduTarifa", oMinEduTarifa);
            Motor.ValorParam(dcInsFiaDet, "MinEduAporte", oMinEduAporte);
            Motor.ValorParam(dcInsFiaDet, "CodCiudadUbicacion", oCodCiudadUbicacion);
            Motor.ValorParam(dcInsFiaDet, "AfpApEmpleado", oAfpApEmpleado);
            Motor.ValorParam(dcInsFiaDet, "AfpApPatrono", oAfpApPatrono);
            Motor.ValorParam(dcInsFiaDet, "EpsApEmpleado", oEpsApEmpleado);
            Motor.ValorParam(dcInsFiaDet, "EpsApPatrono", oEpsApPatrono);
            // SubTipoCotizante is Object-typed, unlike the decimal TipoCotizante, and
            // EsSalarioIntegral is bound as a string.
            Motor.ValorParam(dcInsFiaDet, "SubTipoCotizante", SubTipoCotizante);
            Motor.ValorParam(dcInsFiaDet, "EsSalarioIntegral", EsSalarioIntegral);
            // DiasSLN, DiasCOM and DiasLAB are Object-typed, unlike the decimal DiasCot values.
            // The SLN employer shares EpsApPatronoSLN and AfpApPatronoSLN are bound between them.
            Motor.ValorParam(dcInsFiaDet, "DiasSLN", DiasSLN);
            Motor.ValorParam(dcInsFiaDet, "IbcEpsSLN", oIbcEpsSLN);
            Motor.ValorParam(dcInsFiaDet, "IbcAFPSLN", oIbcAFPSLN);
            Motor.ValorParam(dcInsFiaDet, "DiasCOM", DiasCOM);
            Motor.ValorParam(dcInsFiaDet, "EpsApPatronoSLN", EpsApPatronoSLN);
            Motor.ValorParam(dcInsFiaDet, "AfpApPatronoSLN", AfpApPatronoSLN);
            Motor.ValorParam(dcInsFiaDet, "DiasLAB", DiasLAB);
            // The commission bases go to upper-case keys such as IBCAFPCOMIS, while their
            // arguments are named oIBCAFPComis and so on; the string key is what picks the
            // parameter.
            Motor.ValorParam(dcInsFiaDet, "IBCAFPCOMIS", oIBCAFPComis);
            Motor.ValorParam(dcInsFiaDet, "IBCARPCOMIS", oIBCARPComis);
            Motor.ValorParam(dcInsFiaDet, "IBCEPSCOMIS", oIBCEPSComis);
            Motor.ValorParam(dcInsFiaDet, "IBCCCFCOMIS", oIBCCCFComis);
            Motor.ValorParam(dcInsFiaDet, "IBCARPSLN", oIBCARPSLN);
            Motor.ValorParam(dcInsFiaDet, "IBCCCFSLN", oIBCCCFSLN);
            // sExoneraSenaICBF and sExoneraSalud are strings, and the decimals dEpsTarifaSLN and
            // dAfpTarifaSLN are bound between them.
            Motor.ValorParam(dcInsFiaDet, "EXONERASENAICBF", sExoneraSenaICBF);
            Motor.ValorParam(dcInsFiaDet, "EPSTARIFASLN", dEpsTarifaSLN);
            Motor.ValorParam(dcInsFiaDet, "AFPTARIFASLN", dAfpTarifaSLN);
            Motor.ValorParam(dcInsFiaDet, "EXONERASALUD", sExoneraSalud);
            // dCodGrupoRiesgo goes to the parameter named Riesgo.
            Motor.ValorParam(dcInsFiaDet, "Riesgo", dCodGrupoRiesgo);
            // Every date argument is Object-typed and forwarded without conversion. FechaIniCOM
            // and FechaFinCOM belong to this group but are bound at the end of the method.
            Motor.ValorParam(dcInsFiaDet, "FechaIngreso", oFechaIngreso);
            Motor.ValorParam(dcInsFiaDet, "FechaRetiro", oFechaRetiro);
            Motor.ValorParam(dcInsFiaDet, "FechaIniVSP", oFechaIniVSP);
            Motor.ValorParam(dcInsFiaDet, "FechaIniSLN", oFechaIniSLN);
            Motor.ValorParam(dcInsFiaDet, "FechaFinSLN", oFechaFinSLN);
            Motor.ValorParam(dcInsFiaDet, "FechaIniIGE", oFechaIniIGE);
            Motor.ValorParam(dcInsFiaDet, "FechaFinIGE", oFechaFinIGE);
            Motor.ValorParam(dcInsFiaDet, "FechaIniLMA", oFechaIniLMA);
            Motor.ValorParam(dcInsFiaDet, "FechaFinLMA", oFechaFinLMA);
            Motor.ValorParam(dcInsFiaDet, "FechaIniVACLR", oFechaIniVACLR);
            Motor.ValorParam(dcInsFiaDet, "FechaFinVACLR", oFechaFinVACLR);
            Motor.ValorParam(dcInsFiaDet, "FechaIniVCT", oFechaIniVCT);
            Motor.ValorParam(dcInsFiaDet, "FechaFinVCT", oFechaFinVCT);
            Motor.ValorParam(dcInsFiaDet, "FechaIniIRL", oFechaIniIRL);
            Motor.ValorParam(dcInsFiaDet, "FechaFinIRL", oFechaFinIRL);
            Motor.ValorParam(dcInsFiaDet, "IBCOtros", oIBCOtros);
            // dNumHoraLab is a decimal, separate from the Object-typed DiasLAB bound above.
            Motor.ValorParam(dcInsFiaDet, "NumHoraLab", dNumHoraLab);
            // The Vac block repeats a layout used again for Incap and LicMP: days, the Eps, Afp
            // and Ccf bases, then EpsPatrono, EpsEmpleado, AfpPatrono, AfpEmpleado, CcfPatrono,
            // SnPatrono, EsPatrono, ItPatrono and BfPatrono.
            Motor.ValorParam(dcInsFiaDet, "DiasVac", dDiasVac);
            Motor.ValorParam(dcInsFiaDet, "IBCEpsVac", dIBCEpsVac);
            Motor.ValorParam(dcInsFiaDet, "IBCAfpVac", dIBCAfpVac);
            Motor.ValorParam(dcInsFiaDet, "IBCCcfVac", dIBCCcfVac);
            Motor.ValorParam(dcInsFiaDet, "EpsPatronoVac", dEpsPatronoVac);
            Motor.ValorParam(dcInsFiaDet, "EpsEmpleadoVac", dEpsEmpleadoVac);
            Motor.ValorParam(dcInsFiaDet, "AfpPatronoVac", dAfpPatronoVac);
            Motor.ValorParam(dcInsFiaDet, "AfpEmpleadoVac", dAfpEmpleadoVac);
            Motor.ValorParam(dcInsFiaDet, "CcfPatronoVac", dCcfPatronoVac);
            Motor.ValorParam(dcInsFiaDet, "SnPatronoVac", dSnPatronoVac);
            Motor.ValorParam(dcInsFiaDet, "EsPatronoVac", dEsPatronoVac);
            Motor.ValorParam(dcInsFiaDet, "ItPatronoVac", dItPatronoVac);
            Motor.ValorParam(dcInsFiaDet, "BfPatronoVac", dBfPatronoVac);
            // Same layout as the Vac block, with the Incap suffix.
            Motor.ValorParam(dcInsFiaDet, "DiasIncap", dDiasIncap);
            Motor.ValorParam(dcInsFiaDet, "IBCEpsIncap", dIBCEpsIncap);
            Motor.ValorParam(dcInsFiaDet, "IBCAfpIncap", dIBCAfpIncap);
            Motor.ValorParam(dcInsFiaDet, "IBCCcfIncap", dIBCCcfIncap);
            Motor.ValorParam(dcInsFiaDet, "EpsPatronoIncap", dEpsPatronoIncap);
            Motor.ValorParam(dcInsFiaDet, "EpsEmpleadoIncap", dEpsEmpleadoIncap);
            Motor.ValorParam(dcInsFiaDet, "AfpPatronoIncap", dAfpPatronoIncap);
            Motor.ValorParam(dcInsFiaDet, "AfpEmpleadoIncap", dAfpEmpleadoIncap);
            Motor.ValorParam(dcInsFiaDet, "CcfPatronoIncap", dCcfPatronoIncap);
            Motor.ValorParam(dcInsFiaDet, "SnPatronoIncap", dSnPatronoIncap);
            Motor.ValorParam(dcInsFiaDet, "EsPatronoIncap", dEsPatronoIncap);
            Motor.ValorParam(dcInsFiaDet, "ItPatronoIncap", dItPatronoIncap);
            Motor.ValorParam(dcInsFiaDet, "BfPatronoIncap", dBfPatronoIncap);
            // Same layout again for LicMP. The Arp and Otros bases for all three blocks are bound
            // further down, after ValorMesadaPen.
            Motor.ValorParam(dcInsFiaDet, "DiasLicMP", dDiasLicMP);
            Motor.ValorParam(dcInsFiaDet, "IBCEpsLicMP", dIBCEpsLicMP);
            Motor.ValorParam(dcInsFiaDet, "IBCAfpLicMP", dIBCAfpLicMP);
            Motor.ValorParam(dcInsFiaDet, "IBCCcfLicMP", dIBCCcfLicMP);
            Motor.ValorParam(dcInsFiaDet, "EpsPatronoLicMP", dEpsPatronoLicMP);
            Motor.ValorParam(dcInsFiaDet, "EpsEmpleadoLicMP", dEpsEmpleadoLicMP);
            Motor.ValorParam(dcInsFiaDet, "AfpPatronoLicMP", dAfpPatronoLicMP);
            Motor.ValorParam(dcInsFiaDet, "AfpEmpleadoLicMP", dAfpEmpleadoLicMP);
            Motor.ValorParam(dcInsFiaDet, "CcfPatronoLicMP", dCcfPatronoLicMP);
            Motor.ValorParam(dcInsFiaDet, "SnPatronoLicMP", dSnPatronoLicMP);
            Motor.ValorParam(dcInsFiaDet, "EsPatronoLicMP", dEsPatronoLicMP);
            Motor.ValorParam(dcInsFiaDet, "ItPatronoLicMP", dItPatronoLicMP);
            Motor.ValorParam(dcInsFiaDet, "BfPatronoLicMP", dBfPatronoLicMP);
            // oFechaRadicacionExterior is bound under the shorter key FechaRadExterior, and
            // dMesadaPensional under ValorMesadaPen.
            Motor.ValorParam(dcInsFiaDet, "FechaRadExterior", oFechaRadicacionExterior);
            Motor.ValorParam(dcInsFiaDet, "ValorMesadaPen", dMesadaPensional);
            Motor.ValorParam(dcInsFiaDet, "IBCArpVac", dIBCArpVac);
            Motor.ValorParam(dcInsFiaDet, "IBCArpIncap", dIBCArpIncap);
            Motor.ValorParam(dcInsFiaDet, "IBCArpLicMP", dIBCArpLicMP);
            Motor.ValorParam(dcInsFiaDet, "IBCOtrosVac", dIBCOtrosVac);
            Motor.ValorParam(dcInsFiaDet, "IBCOtrosIncap", dIBCOtrosIncap);
            Motor.ValorParam(dcInsFiaDet, "IBCOtrosLicMP", dIBCOtrosLicMP);
            // The fund arguments are renamed: each dFSP value goes to an AFPAPFSol key and each
            // dFSU value to an AFPAPFSSub key, for Vac, Incap and LicMP in turn.
            Motor.ValorParam(dcInsFiaDet, "AFPAPFSolVac", dFSPVac);
            Motor.ValorParam(dcInsFiaDet, "AFPAPFSSubVac", dFSUVac);
            Motor.ValorParam(dcInsFiaDet, "AFPAPFSolIncap", dFSPIncap);
            Motor.ValorParam(dcInsFiaDet, "AFPAPFSSubIncap", dFSUIncap);
            Motor.ValorParam(dcInsFiaDet, "AFPAPFSolLicMP", dFSPLicMP);
            Motor.ValorParam(dcInsFiaDet, "AFPAPFSSubLicMP", dFSULicMP);

            // Two more Otros bases, each a plain decimal with no Eps, Afp or Ccf counterparts
            // bound beside it.
            Motor.ValorParam(dcInsFiaDet, "IbcOtrosLicSan", dIbcOtrosLicSan);
            Motor.ValorParam(dcInsFiaDet, "IbcOtrosComis", dIbcOtrosComis);

            // The LR block follows the Vac, Incap and LicMP layout with its novelty flag and start
            // and end dates added, and all its keys are upper case. dAfpApfSolLR and dAfpApfSSubLR
            // feed AFPAPFSOLLR and AFPAPFSSUBLR.
            Motor.ValorParam(dcInsFiaDet, "NOVLR", sNovLR);
            Motor.ValorParam(dcInsFiaDet, "FECHAINILR", oFechaIniLR);
            Motor.ValorParam(dcInsFiaDet, "FECHAFINLR", oFechaFinLR);
            Motor.ValorParam(dcInsFiaDet, "DIASLR", dDiasLR);
            Motor.ValorParam(dcInsFiaDet, "IBCEPSLR", dIbcEpsLR);
            Motor.ValorParam(dcInsFiaDet, "IBCAFPLR", dIbcAfpLR);
            Motor.ValorParam(dcInsFiaDet, "IBCCCFLR", dIbcCcfLR);
            Motor.ValorParam(dcInsFiaDet, "EPSPATRONOLR", dEpsPatronoLR);
            Motor.ValorParam(dcInsFiaDet, "EPSEMPLEADOLR", dEpsEmpleadoLR);
            Motor.ValorParam(dcInsFiaDet, "AFPPATRONOLR", dAfpPatronoLR);
            Motor.ValorParam(dcInsFiaDet, "AFPEMPLEADOLR", dAfpEmpleadoLR);
            Motor.ValorParam(dcInsFiaDet, "CCFPATRONOLR", dCcfPatronoLR);
            Motor.ValorParam(dcInsFiaDet, "SNPATRONOLR", dSnPatronoLR);
            Motor.ValorParam(dcInsFiaDet, "ESPATRONOLR", dEsPatronoLR);
            Motor.ValorParam(dcInsFiaDet, "ITPATRONOLR", dItPatronoLR);
            Motor.ValorParam(dcInsFiaDet, "BFPATRONOLR", dBfPatronoLR);
            Motor.ValorParam(dcInsFiaDet, "IBCARPLR", dIbcArpLR);
            Motor.ValorParam(dcInsFiaDet, "IBCOTROSLR", dIbcOtrosLR);
            Motor.ValorParam(dcInsFiaDet, "AFPAPFSOLLR", dAfpApfSolLR);
            Motor.ValorParam(dcInsFiaDet, "AFPAPFSSUBLR", dAfpApfSSubLR);
            // dEsExtranjeroNoPension is a string despite its d prefix and is bound as text.
            // dTotMesadaPensional goes to TOTALMESADAPEN, a separate key from ValorMesadaPen
            // above.
            Motor.ValorParam(dcInsFiaDet, "ESEXTRANJERONOPENSION", dEsExtranjeroNoPension);
            Motor.ValorParam(dcInsFiaDet, "TOTALMESADAPEN", dTotMesadaPensional);
            // acteco, the last argument in the signature, is bound as text under ACTECO.
            Motor.ValorParam(dcInsFiaDet, "ACTECO", acteco);


            // NovCom and the COM dates are bound here, after ACTECO, rather than next to NovSln
            // and the SLN dates where the signature lists them.
            Motor.ValorParam(dcInsFiaDet, "NovCom", sNovCom);
            Motor.ValorParam(dcInsFiaDet, "FechaIniCOM", oFechaIniCOM);
            Motor.ValorParam(dcInsFiaDet, "FechaFinCOM", oFechaFinCOM);

            // Runs the detail insert once with everything bound above. Nothing here catches a
            // database error, and no check is made that a matching header row exists, since the
            // header is written by a separate call with its own execute.
            Motor.EjecutarNoQuery(dcInsFiaDet);

        }
    }
}
