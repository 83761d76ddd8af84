/*
 * Builds the monthly contribution form records for a period. IniciarFIA stores the run parameters
 * and opens or attaches a process-state record. Generar then removes earlier non-historic forms of
 * the same kind, reserves a range of form numbers and writes one header per ModoTipo row of the
 * chosen mode. For each employee of a row, GenerarEmpleado reads the scheme rates, the company and
 * personal fund affiliations and the concept values in clCNC, validates them, derives flags, dates
 * and amounts, writes one detail record and adds its amounts to clResumen, and
 * GenerarBeneficiariosEmpleado adds beneficiary records. After each row the clResumen entries
 * become per-fund total records and a form total, and errors are written into the process state
 * instead of being thrown.
 */
using System;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Comun;
using EvbeLio.CL.BD;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace EvbeLio.CL.Proceso
{
    /// <summary>
    /// Run settings arrive through IniciarFIA, and working values live in the fields below.
    /// Generar, GenerarEmpleado and the helpers read and overwrite those fields as they go, so
    /// results depend on the order in which those calls run.
    /// </summary>
    public class FiaPrc : EVROLIN.HG.Proceso.BasePrc
    {
        #region Variables

        /// <summary>
        /// Cotizante type of the employee being processed. GenerarEmpleado takes it from the
        /// employee row, or uses 62, 23 or 1 by BaseGrupo when that is 0, and a matching FIANCT
        /// collection row overrides it. AfiliacionModo uses it in its lookup key, and on planilla
        /// type 1 the values 12 and 19 switch off the ARP and AFP codes.
        /// </summary>
        private decimal dTipoCotizante = 0;
        /// <summary>
        /// Created only by the IniciarFIA overloads. Generar and GenerarEmpleado report progress
        /// and errors through it, so one of those overloads must run before Generar.
        /// </summary>
        private ProcesoEstadoPrc prcProcesoEstado = null;
        
        /// <summary>
        /// Filled only for BaseGrupo 1, from ObtenerTipoPension. The pension types 4, 7, 11 and 14
        /// make GenerarEmpleado demand an AFP code, a nonzero AFP rate and a nonzero AOP amount.
        /// </summary>
        public decimal dTipoPension = 0;
        /// <summary>
        /// Concept values of the current employee, replaced by bdFia.Datos in each GenerarEmpleado
        /// call. ValorCero, PagoFondo and GenerarBeneficiariosEmpleado read it, so they only see
        /// the employee whose data was loaded last.
        /// </summary>
        public Hashtable clCNC;
        /// <summary>
        /// Running per-fund totals of the current ModoTipo row, keyed "Tipo:CodTercero" by
        /// AgregarResumen. Generar clears it at the start of each row and turns its entries into
        /// total records at the end of the row.
        /// </summary>
        public Hashtable clResumen;


        /// <summary>
        /// Values match the Modo number passed to IniciarFIA. Generar compares Modo with Empresa to
        /// decide whether headers carry a row code and description. The literal 5 (AreaLiquidacion)
        /// makes it pass the row code to GenerarEmpleado as the area.
        /// </summary>
        public enum ModoFiaEnum
        {
            Empresa=1,
            Esquema=2,
            Sucursal=3,
            CentroCosto=4,
            AreaLiquidacion = 5,
        }

        /// <summary>
        /// Quoted, comma-separated list of the same codes as the single constants below. Every load
        /// of scheme variables asks for all of them, and the readers then pick out the rows they
        /// need by CodVariable.
        /// </summary>
        private const string cVarPrTodas = "'PREPS','PRAFP','PRARP','PRCCF','PRSEN','PRESP','PRICB','PRMEN','PREPR','PRPSLN','PRSSLN','PSEMP'";
        /// <summary>
        /// Scheme whose variables and company funds are currently loaded. Generar sets -1 before
        /// the employee loop so that the first employee loads its own scheme.
        /// </summary>
        private int iCodEsquema;
        /// <summary>
        /// Date window of the current employee. Generar sets it to the whole period month, and the
        /// employee loop narrows it to a single day for an employee with a retirement date. The
        /// SigMes pair is the window used for next-month fund affiliations.
        /// </summary>
        DateTime dFechaIni;
        DateTime dFechaFin;
        DateTime dFechaIniSigMes;
        DateTime dFechaFinSigMes;
        private int iGrupoProcedencia;
        private int iBaseRango = 500;
        private int iSecFormulario;
        private string sPeriodo;
        private object vTerArp = DBNull.Value;
        private object vmTerSena;
        private object vmTerEsap;
        private object vmTerIcbf;
        private object vmTerMen;

        /// <summary>
        /// Third-party ids of the current employee per fund. GenerarEmpleado copies them from the
        /// company values in the vmTer fields and then replaces them with the employee's own fund
        /// rows. DBNull means no affiliation and keeps the fund out of the summary.
        /// </summary>
        private object vTerSena;
        private object vTerEsap;
        private object vTerIcbf;
        private object vTerMen;
        private object vTerEps;
        private object vTerAfp;
        private object vTerCcf;           
        private object vmTerEps;
        private object vmTerAfp;
        private object vmTerCcf;
        private object vmTerArp;
        /// <summary>
        /// Scheme rates loaded by LeerVariableEsquema. They hold row values or boxed numbers as
        /// objects, and they reach the detail record through decimal.Parse of their text.
        /// </summary>
        private object vTarifaAfp;
        private object vTarifaArp;
        private object vTarifaCcf;
        private object vTarifaSena;
        private object vTarifaEsap;
        private object vTarifaIcbf;
        private object vTarifaMen;
        /// <summary>
        /// Both the PREPS and the PSEMP rows fill this rate. GenerarEmpleado recomputes it per
        /// employee from residence, exoneration and group, so it holds the plain scheme value only
        /// briefly.
        /// </summary>
        private object vTarifaEps = 0;
        /// <summary>
        /// SLN rates. GenerarEmpleado recomputes them per employee, and for BaseGrupo 2 they are
        /// forced to zero in several places before the detail is written.
        /// </summary>
        private object vEpsTarifaSLN;
        private object vAfpTarifaSLN;
        private const string cVarPrEps = "PREPS";
        private const string cVarPrEPR = "PREPR";
        private const string cVarPrPSLN = "PRPSLN";
        private const string cVarPrSSLN = "PRSSLN";
        private const string cVarPsEMP = "PSEMP";
        private const string cVarPrRes = "PREPR";
        private const string cVarPrAfp = "PRAFP";
        private const string cVarPrArp = "PRARP";
        private const string cVarPrCcf = "PRCCF";
        private const string cVarPrSena = "PRSEN";
        private const string cVarPrEsap = "PRESP";
        private const string cVarPrIcbf = "PRICB";
        private const string cVarPrMen = "PRMEN";
        /// <summary>
        /// Working copies of BaseGrupo, set at the start of Generar; iBaseGrupo goes into each
        /// header. iBaseValor is BaseGrupo times cBaseRango, for example 2 × 500 = 1000.
        /// </summary>
        private int iBaseGrupo;
        private int iBaseValor;
        private const int cBaseRango = 500;

        /// <summary>
        /// ARP code written into the form header. LeerArpEmpresa sets it once per run, and
        /// LeerFondoEmpresa and each employee's ARP fund row overwrite it. The header insert
        /// therefore sees the value before the row's employees, and the totals update sees the
        /// value after them.
        /// </summary>
        private object oUltCodArp = DBNull.Value;
        /// <summary>
        /// Collection prefixes. FIANCT plus a contracting level is the key looked up in the level
        /// collection, and FIACNC names the concept collection loaded into clCNC.
        /// </summary>
        private const string sColeccionNct = "FIANCT";
        private const string sColeccionCnc = "FIACNC";
        /// <summary>
        /// Company alternate codes per fund, set by LeerFondoEmpresa. GenerarEmpleado uses them as
        /// the default EPS, AFP, CCF and ARP codes until the employee's own fund rows replace them.
        /// </summary>
        private object smCodEps;
        private object smCodAfp = DBNull.Value;
        private object smCodCcf;
        private object smCodArp;

        private string sGrupo;
        /// <summary>
        /// Form-wide sums of the VTN, FSS and FSR concepts over all employees of a ModoTipo row.
        /// They are reset at each row, added to in GenerarEmpleado and read when the totals are
        /// written.
        /// </summary>
        private decimal vTotalVtn;
        private decimal vTotalFSS;
        private decimal vTotalFSR;
        /// <summary>
        /// Detail number within the current form. Generar resets it per row and adds one before
        /// each GenerarEmpleado call, so the first detail gets 1. Afterwards it is the detail count
        /// stored in the header.
        /// </summary>
        private long lSecDetalle;
        private decimal SubTipoCotizante;
        private bool bPlanillaAdicional;
        /// <summary>
        /// Together with iCodEsquema, this tells LeerDatosEsquema whether the loaded scheme data
        /// can be reused. GenerarEmpleado clears it after zeroing vTarifaAfp, which forces the next
        /// employee to reload even within the same scheme.
        /// </summary>
        private bool bCambiaValorAFP = false;

        /// <summary>
        /// Run parameters copied in by IniciarFIA and read by Generar. Generar changes BaseGrupo
        /// from 3 to 2 in the case it handles, and that change stays in the field.
        /// </summary>
        private string Periodo;
        private string sPeriodoProceso;
        private int Modo;
        private int GrupoEsquema;
        private int GrupoProcedencia;
        private int BaseGrupo;
        private int iCodPlanillaTipo;
        private long lCodProcesoEstado;
        /// <summary>
        /// Passed unchanged to the data calls. For planilla type 3 it also selects the stored
        /// process period that sets the date window.
        /// </summary>
        private object oSecFormularioRef;
        /// <summary>
        /// EPS third party of the employee last processed by GenerarEmpleado.
        /// GenerarBeneficiariosEmpleado reads it, which is why the beneficiaries are generated
        /// right after their employee.
        /// </summary>
        private object oCodTerceroEPS;

        /// <summary>
        /// Sequence given to beneficiary records. Generar seeds it with the number of employees in
        /// the row and each beneficiary adds one, so with 10 employees the first beneficiary gets
        /// 11.
        /// </summary>
        private decimal dSec;

        /// <summary>
        /// Data access object. Its dsFia tables are refilled by each load call, so a table
        /// reference taken from dsFia reflects the most recent load.
        /// </summary>
        private EvbeLio.CL.BD.FiaBD bdFia;

        //Tablas
        EvbeLio.CL.BD.FiaDs.GrupoRiesgo_TPPDataTable dtTarifaArp;
        /// <summary>
        /// Lookup tables filled once per Generar. dtAfiliacionModo serves AfiliacionModo, dtNivCont
        /// serves the contracting-level override, and dtTarifaArp holds the ARP rates by risk
        /// group.
        /// </summary>
        EvbeLio.CL.BD.FiaDs.FiaAfiliacionModo_TCLDataTable dtAfiliacionModo;
        EvbeLio.CL.BD.FiaDs.Coleccion_thDataTable dtNivCont;

        #endregion

        #region Inicializacion

        /// <summary>
        /// Only creates the data object and the empty hashtables; the run parameters stay unset
        /// until IniciarFIA is called.
        /// </summary>
        public FiaPrc(Motor Motor) : base(Motor){
            this.clCNC = new Hashtable();
            this.bdFia = new FiaBD(Motor);
            this.clResumen = new Hashtable();
        }


        /// <summary>
        /// The tables are only assigned during Generar, so they may still be null when this
        /// runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                bdFia?.Dispose();
                dtTarifaArp?.Dispose();
                dtAfiliacionModo?.Dispose();
                dtNivCont?.Dispose();
            }
            // These references are cleared on both the disposing and the finalizer paths; only the
            // Dispose calls above are limited to disposing.
            bdFia = null;
            dtTarifaArp = null;
            dtAfiliacionModo = null;
            dtNivCont = null;
            base.Dispose(disposing);
        }
        #endregion

        /// <summary>
        /// Adds one call's amounts to the summary entry of the fund type and third party, creating
        /// the entry on first use. Contador counts calls, except for Arp, where only calls with V1
        /// above zero count. Example: Eps:700 gets V1 1000 from the employee and V2 50 from a
        /// beneficiary; the entry ends with V1 1000, V2 50 and Contador 2.
        /// </summary>
        public void AgregarResumen(string Tipo, string CodTercero, decimal V1, decimal V2, decimal V3, decimal V4, decimal V5)
        {
            FiaResumen rResumen;
            // Callers pass Afp, Eps, Arp, Ccf, Sena, Icbf, Esap and Men, which are the values the
            // totals switch in Generar recognises.
            string sKeyResumen = Tipo + ":" + CodTercero;
            if (clResumen.ContainsKey(sKeyResumen))
            {
                rResumen = (FiaResumen)clResumen[sKeyResumen];
                if (Tipo.Equals("Arp", StringComparison.OrdinalIgnoreCase))
                { 
                    if (V1 > 0)
                        rResumen.Contador = rResumen.Contador + 1;
                }
                else
                    rResumen.Contador = rResumen.Contador + 1;
                rResumen.V1 = rResumen.V1 + V1;
                rResumen.V2 = rResumen.V2 + V2;
                rResumen.V3 = rResumen.V3 + V3;
                rResumen.V4 = rResumen.V4 + V4;
                rResumen.V5 = rResumen.V5 + V5;
            }
            else
            {
                rResumen = new FiaResumen();
                rResumen.id = sKeyResumen;
                rResumen.Tipo = Tipo;
                rResumen.CodTercero = CodTercero;
                if (Tipo.Equals("Arp", StringComparison.OrdinalIgnoreCase))
                {
                    // A new Arp entry whose first V1 is zero or negative is still stored, with
                    // Contador left at the starting value of FiaResumen, so it is written as a
                    // total but not counted.
                    if (V1 > 0) rResumen.Contador = rResumen.Contador + 1;
                }
                else
                    rResumen.Contador = 1;
                rResumen.V1 = V1;
                rResumen.V2 = V2;
                rResumen.V3 = V3;
                rResumen.V4 = V4;
                rResumen.V5 = V5;
                clResumen.Add(sKeyResumen, rResumen);
            }
        }


        #region Funciones Auxiliares

        /// <summary>
        /// Returns the affiliation mode for a fund type and the current dTipoCotizante by scanning
        /// dtAfiliacionModo for the code "M&lt;fund&gt;,&lt;type&gt;"; fund 2 and type 1 give
        /// "M2,1". With no matching row it returns "N". Callers treat N as always needing an
        /// affiliation, O as needing one only when there is a payment, and E as exempt.
        /// </summary>
        private string AfiliacionModo(int TipoFondo)
        {
            string AfiliacionModo;
            // The type is formatted with decimal.ToString, so the key matches only if the stored
            // codes use the same text form of the number.
            string Key = "M" + TipoFondo.ToString() + "," + dTipoCotizante.ToString();              
            AfiliacionModo = "N";
            foreach (EvbeLio.CL.BD.FiaDs.FiaAfiliacionModo_TCLRow r in dtAfiliacionModo)
            {
                if (r.Codigo.ToString() == Key)
                {
                    AfiliacionModo = r.Valor;
                    break;
                }
            }
            return AfiliacionModo;                 
        }

        /// <summary>
        /// True when the data layer counts at least one form for the period, planilla type, group
        /// and any of the given states; Estados is passed on as given.
        /// </summary>
        public bool ExistenRegistrosXEstado(string Periodo, string PeriodoProceso,  int CodPlanillaTipo, int CodTipo, string Estados, decimal SecFormulario = 0)
        {
            decimal Rta = bdFia.RegistrosXEstado(Periodo, PeriodoProceso, CodPlanillaTipo, CodTipo,Estados, SecFormulario);
            return (Rta > 0);
        }
        
        /// <summary>
        /// Loads company funds and scheme variables only when the scheme changes or the cache flag
        /// was cleared. Two employees in a row in scheme 40 cause one load, but if the first one
        /// zeroed the AFP rate, the second reloads.
        /// </summary>
        private void LeerDatosEsquema(int CodEsquema)
        {
            if (CodEsquema == iCodEsquema && bCambiaValorAFP)
                return;

            LeerFondoEmpresa(CodEsquema);
            LeerVariableEsquema(CodEsquema);
            iCodEsquema = CodEsquema;
            bCambiaValorAFP = true;
        }

        /// <summary>
        /// Resets the AFP, ARP, CCF, SENA, ESAP, ICBF and MEN rates to 0, so a scheme without those
        /// rows yields 0, then copies each matching variable. The EPS and SLN rates are not reset
        /// here and keep their previous values when the scheme lacks those rows.
        /// </summary>
        private void LeerVariableEsquema(int CodEsquema)
        {
            vTarifaAfp = 0;
            vTarifaArp = 0;
            vTarifaCcf = 0;
            vTarifaSena = 0;
            vTarifaEsap = 0;
            vTarifaIcbf = 0;
            vTarifaMen = 0;

            Boolean Educador = bdFia.EsEducador(CodEsquema);
            // For BaseGrupo 0, an educator scheme takes its variables from the scheme code stored
            // in configuration 131 instead of its own code.
            if (BaseGrupo == 0 && Educador)
                CodEsquema = int.Parse(Motor.LeerConfiguracion(131, "0"));
            
            // The window passed is the current dFechaIni/dFechaFin, which may be an employee's
            // single retirement day rather than the whole month.
            bdFia.cargarVariableEsquema(CodEsquema, dFechaIni, dFechaFin, cVarPrTodas);
            FiaDs.VariableEsquema_TCLDataTable tab = bdFia.dsFia.VariableEsquema_TCL;

            foreach (EvbeLio.CL.BD.FiaDs.VariableEsquema_TCLRow r in tab)
            {
                switch (r.CodVariable)
                {
                    case cVarPrEps:
                        vTarifaEps = r.Valor;
                        break;
                    case cVarPrAfp:
                        vTarifaAfp = r.Valor;
                        break;
                    case cVarPrArp:
                        vTarifaArp = r.Valor;
                        break;
                    case cVarPrCcf:
                        vTarifaCcf = r.Valor;
                        break;
                    case cVarPrSena:
                        vTarifaSena = r.Valor;
                        break;
                    case cVarPrEsap:
                        vTarifaEsap = r.Valor;
                        break;
                    case cVarPrIcbf:
                        vTarifaIcbf = r.Valor;
                        break;
                    case cVarPrMen:
                        vTarifaMen = r.Valor;
                        break;
                    case cVarPrSSLN:
                        vEpsTarifaSLN = r.Valor;
                        break;
                    case cVarPrPSLN:
                        vAfpTarifaSLN = r.Valor;
                        break;
                    // PREPS and PSEMP both land in vTarifaEps; when a scheme has both rows, the
                    // one that comes later in the table wins.
                    case cVarPsEMP:
                        vTarifaEps = r.Valor;
                        break;
                }
            }
        }

        /// <summary>
        /// Reloads every scheme variable, replacing bdFia.dsFia.VariableEsquema_TCL, and keeps the
        /// value of the requested code in vTarifaEps. With no matching row the field keeps whatever
        /// it held. Unlike LeerVariableEsquema, it uses the scheme code as given, with no educator
        /// substitution.
        /// </summary>
        private void ObtenerValorTarifaEps(decimal CodEsquema, string CodVariableEsquema)
        {
            bdFia.cargarVariableEsquema(CodEsquema, dFechaIni, dFechaFin, cVarPrTodas);
            FiaDs.VariableEsquema_TCLDataTable tab = bdFia.dsFia.VariableEsquema_TCL;

            foreach (EvbeLio.CL.BD.FiaDs.VariableEsquema_TCLRow r in tab)
            {
                if (r.CodVariable == CodVariableEsquema)
                {
                    vTarifaEps = r.Valor;
                }
            }
        }
        /// <summary>
        /// Same pattern as ObtenerValorTarifaEps, but writes the matching value into vEpsTarifaSLN.
        /// </summary>
        private void ObtenerValorTarifaEpsSLN(decimal CodEsquema, string CodVariableEsquema)
        {
            bdFia.cargarVariableEsquema(CodEsquema, dFechaIni, dFechaFin, cVarPrTodas);
            FiaDs.VariableEsquema_TCLDataTable tab = bdFia.dsFia.VariableEsquema_TCL;

            foreach (EvbeLio.CL.BD.FiaDs.VariableEsquema_TCLRow r in tab)
            {
                if (r.CodVariable == CodVariableEsquema)
                {
                    vEpsTarifaSLN = r.Valor;
                }
            }
        }

        /// <summary>
        /// Same as ObtenerValorTarifaEps. GenerarEmpleado calls it with the PSEMP code for an
        /// employee exonerated from health when configuration 1162 is S.
        /// </summary>
        private void ObtenerValorTarifaExoSalud(decimal CodEsquema , string CodVariableEsquema)
        {
            bdFia.cargarVariableEsquema(CodEsquema, dFechaIni, dFechaFin, cVarPrTodas);
            FiaDs.VariableEsquema_TCLDataTable tab = bdFia.dsFia.VariableEsquema_TCL;
            foreach (EvbeLio.CL.BD.FiaDs.VariableEsquema_TCLRow r in tab)
            {
                if (r.CodVariable == CodVariableEsquema)
                {
                    vTarifaEps = r.Valor;
                }
            }
        }
        /// <summary>
        /// Same pattern, but writes into vAfpTarifaSLN. It is called only for subtypes other than 1
        /// and 4.
        /// </summary>
        private void ObtenerValorTarifaAFPSLN(decimal CodEsquema, string CodVariableEsquema)
        {
            bdFia.cargarVariableEsquema(CodEsquema, dFechaIni, dFechaFin, cVarPrTodas);
            FiaDs.VariableEsquema_TCLDataTable tab = bdFia.dsFia.VariableEsquema_TCL;

            foreach (EvbeLio.CL.BD.FiaDs.VariableEsquema_TCLRow r in tab)
            {
                if (r.CodVariable == CodVariableEsquema)
                {
                    vAfpTarifaSLN = r.Valor;
                }
            }
        }

        /// <summary>
        /// Sets the company-level fund third parties and alternate codes for a scheme. Everything
        /// starts as DBNull, so funds without a row count as missing. BaseGrupo 2 reads the Doc
        /// variant and seeds the ARP and AFP third parties with 0, which is not DBNull, so
        /// ValidarAfiliacionFondo does not report them missing.
        /// </summary>
        private void LeerFondoEmpresa(int CodEsquema)
        {
            vmTerSena = DBNull.Value;
            vmTerEsap = DBNull.Value;
            vmTerIcbf = DBNull.Value;
            vmTerMen = DBNull.Value;

            vmTerEps = DBNull.Value;
            vmTerAfp = DBNull.Value;
            vmTerCcf = DBNull.Value;
            vmTerArp = DBNull.Value;

            smCodEps = DBNull.Value;
            smCodAfp = DBNull.Value;
            smCodCcf = DBNull.Value;
            smCodArp = DBNull.Value;
            if (BaseGrupo == 2)
            {
                bdFia.CargarFondoEmpresaDoc(CodEsquema, dFechaIni, dFechaFin);
                vmTerArp = 0;
                vmTerAfp = 0;
                vEpsTarifaSLN = 0;
                vAfpTarifaSLN = 0;
            }
            else
                bdFia.CargarFondoEmpresa(CodEsquema, dFechaIni, dFechaFin);
            FiaDs.FondoEmpresaDataTable tab = bdFia.dsFia.FondoEmpresa;
            
            foreach (EvbeLio.CL.BD.FiaDs.FondoEmpresaRow r in tab)
            {
                // Every row with a fund type up to 12 must carry an alternate code, so a single
                // company fund without one stops the run with this error.
                if (r.TipoFondo <= 12 && r.IsCodAlternoNull())
                    throw new ApplicationException("CodAlterno es nulo para Tercero=" + r.CodTercero);

                // Fund types 1, 2, 5 and 12 set both the code and the third party, while 31, 32,
                // 33 and 14 set only the third party. Other types are ignored.
                switch ((int)r.TipoFondo)
                {
                    case 1:
                        smCodEps = r.CodAlterno;
                        vmTerEps = r.CodTercero;
                        break;
                    case 2:
                        smCodAfp = r.CodAlterno;
                        vmTerAfp = r.CodTercero;
                        break;
                    case 5:
                        // BaseGrupo 3 leaves CCF unset, so those forms carry no company CCF.
                        if (!(BaseGrupo == 3))
                        {
                            smCodCcf = r.CodAlterno;
                            vmTerCcf = r.CodTercero;
                        }
                        break;
                    case 12:
                        smCodArp = r.CodAlterno;
                        oUltCodArp = (string)smCodArp;
                        vmTerArp = r.CodTercero;
                        break;
                    case 31:
                        vmTerSena = r.CodTercero;
                        break;
                    case 32:
                        vmTerEsap = r.CodTercero;
                        break;
                    case 33:
                        vmTerIcbf = r.CodTercero;
                        break;
                    case 14:
                        vmTerMen = r.CodTercero;
                        break;
                }
            }
        }

        /// <summary>
        /// Sets the header ARP code once per Generar, before any employee. For BaseGrupo 2 with
        /// configuration 1928 set to "S", the code comes from configuration 1929; otherwise it
        /// comes from CuentaRegistrosArpEmpresa for the period window.
        /// </summary>
        private void LeerArpEmpresa()
        {
            if (BaseGrupo == 2)
            {
                oUltCodArp = ((Motor.LeerConfiguracion(1928, "N") == "S") ? Motor.LeerConfiguracion(1929, "")  : bdFia.CuentaRegistrosArpEmpresa(dFechaIni, dFechaFin));
            }
            else
                oUltCodArp = bdFia.CuentaRegistrosArpEmpresa(dFechaIni, dFechaFin);
        }

        /// <summary>
        /// Moves every form of one generation to a new state. The range SecIni..SecFin comes from
        /// the sequence record: SecIni 5 and SecFin 7 update forms 5, 6 and 7, then the sequence
        /// record itself, then an audit entry.
        /// </summary>
        public void CambiarEstado(string Periodo, string PeriodoProceso, int CodPlanillaTipo, int CodTipo, string NuevoEstado)
        {
            decimal SecIni=0;
            decimal SecFin=0;
            decimal Secuencia=0;
            bool Encontrado=false;
            
            // Only P, B and H are accepted; anything else is rejected before any data is read.
            if (!(NuevoEstado == "P" || NuevoEstado == "B" || NuevoEstado == "H"))
                throw new ApplicationException("Nuevo estado no es valido");

            // Encontrado false means there is no sequence record for these parameters, or, per the
            // message below, the state is already historic. Nothing is updated in that case.
            bdFia.CargarSecuenciaFormulario(Periodo, PeriodoProceso,CodPlanillaTipo, CodTipo, ref SecIni, ref SecFin, ref Secuencia, ref Encontrado);
            if (Encontrado)
            {
                
                for (int i = ((int)SecIni); i <= SecFin; i++)
                {
                    bdFia.ActualizarFiaEstado(Periodo, i, NuevoEstado);
                }
                bdFia.ActualizarFiaSFEstado(Periodo,PeriodoProceso,CodPlanillaTipo, CodTipo, Secuencia, NuevoEstado);
                string Robjeto;
                Robjeto = "Periodo = " + Periodo + " PeriodoProceso = " + PeriodoProceso + " CodPlanillaTipo = " + CodPlanillaTipo.ToString() + " CodTipo = " + CodTipo.ToString() + " Secuencia = " + Secuencia.ToString();
                Motor.Auditoria.Pista("CL", "CambiarEstadoFia", "U", Robjeto);

            }
            else
                throw new ApplicationException("No existen planillas con los parametros seleccionados o el estado ya es historico");
        }

        /// <summary>
        /// Adds up the current employee's concepts that belong to a fund type; type 12, for
        /// example, sums AOR and VIR. Types without a case give 0. It reads clCNC, so the result is
        /// only meaningful after CargarDatosFIACNC for that employee.
        /// </summary>
        private decimal PagoFondo(int TipoFondo)
        {
            decimal PagoFondo = 0;
            switch (TipoFondo)
            {
                case 1:
                    PagoFondo = ValorCero("AOS") + ValorCero("UPC") + ValorCero("VIG") + ValorCero("MAT") + ValorCero("AESINCAP") + ValorCero("APSINCAP") + ValorCero("AESVAC") + ValorCero("APSVAC") + ValorCero("AESLICMP") + ValorCero("APSLICMP");
                    break;
                case 2:
                    PagoFondo = ValorCero("AOP") + ValorCero("VEP") + ValorCero("VPP") + ValorCero("NRP") + ValorCero("APPINCAP") + ValorCero("AEPINCAP") + ValorCero("APPVAC") + ValorCero("AEPVAC") + ValorCero("APPLICMP") + ValorCero("AEPLICMP");
                    break;
                case 5:
                    PagoFondo = ValorCero("CCF");
                    break;
                case 12:
                    PagoFondo = ValorCero("AOR") + ValorCero("VIR");
                    break;
                case 31:
                    PagoFondo = ValorCero("SEN");
                    break;
                case 32:
                    PagoFondo = ValorCero("ESP");
                    break;
                case 33:
                    PagoFondo = ValorCero("ICB");
                    break;
                case 14:
                    PagoFondo = ValorCero("MEN");
                    break;

            }
            return PagoFondo;
        }

        /// <summary>
        /// Returns the concept value, or 0 when the key is missing. Stored values become decimals
        /// through their text with decimal.Parse, so formatting follows the current culture and a
        /// non-numeric value throws FormatException.
        /// </summary>
        private decimal ValorCero(string Key)
        {
            if (clCNC.Contains(Key))
            {
                return decimal.Parse(clCNC[Key].ToString());                
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// GenerarEmpleado finds rows with Rows.Find("K" + risk group), so the table needs a
        /// primary key in that form. A group without a row gives null, and reading its PorcRiesgo
        /// there throws.
        /// </summary>
        private void CargarTarifasArp() {
            bdFia.cargarDatosTarifasArp();
            dtTarifaArp = (EvbeLio.CL.BD.FiaDs.GrupoRiesgo_TPPDataTable)bdFia.dsFia.GrupoRiesgo_TPP;           
        }

        /// <summary>
        /// Checks each of the eight funds of the current employee against its affiliation mode,
        /// using the parallel arrays below. It throws when a fund has no third party and mode N, or
        /// has mode O, no third party and a payment; a missing AFP is allowed when
        /// ExtranjeroNoPension is not N. It also throws when a fund in mode E has a payment.
        /// Example: CCF in mode O with no third party passes when CCF is 0 and throws when it is
        /// 120.
        /// </summary>
        private void ValidarAfiliacionFondo(string vEsExtranjeroNoPension)
        {
            object[] Fondos = { vTerEps, vTerAfp, vTerCcf, vTerArp, vTerSena, vTerEsap, vTerIcbf, vTerMen };
            int[] TipoFondos = { 1, 2, 5, 12, 31, 32, 33, 14 };
            
            for (int i = 0; i < 8; i++)
            {
                object Tercero = Fondos[i];
                int TipoFondo = TipoFondos[i];
                string afiliacionModo = AfiliacionModo(TipoFondo);               
                
                // && binds tighter than ||, so this reads as (no third party and mode N) or (mode
                // O, no third party and a payment).
                if (Tercero == DBNull.Value && afiliacionModo == "N" || (afiliacionModo == "O" && Tercero == DBNull.Value && PagoFondo(TipoFondo) != 0))
                {                    
                    if (TipoFondo != 2 || (TipoFondo == 2 && vEsExtranjeroNoPension == "N"))
                    {
                        throw new ApplicationException("No existe afiliacion de tercero para TipoFondo=" + TipoFondo + " TipoCotizanteFia=" + dTipoCotizante.ToString() + " Pago=" + PagoFondo(TipoFondo));
                    }
                }                

                // Both sides are evaluated because & does not short-circuit; the outcome is the
                // same as with &&.
                if (PagoFondo(TipoFondo) != 0 & AfiliacionModo(TipoFondo) == "E")
                {
                    throw new ApplicationException("Existe un pago para Tipo Fondo " + TipoFondo.ToString() + " pero el tipo de cotizante es excento");
                }
            }
        }

        /// <summary>
        /// Only fund type 2 is supported. The AFP rate applies in mode N, or in mode O when there
        /// is an AFP payment, and the result is 0 otherwise. Any other type throws.
        /// </summary>
        private decimal TarifaFondo(int TipoFondo)
        {
            string afiliacionModo = AfiliacionModo(TipoFondo);
            switch (TipoFondo)
            {
                case 2:
                    if (afiliacionModo == "N" || (afiliacionModo == "O" && PagoFondo(TipoFondo) != 0))
                    {
                        return decimal.Parse(vTarifaAfp.ToString());
                    }
                    else
                        return 0;
                default:
                    throw new ApplicationException("Error en funcion TarifaFondo");
            }
        }
        #endregion

        #region EjecucionFIA
        /// <summary>
        /// Fits delegates that pass a state object, such as a thread start; the argument is
        /// ignored.
        /// </summary>
        public void Generar(object o)
        {
            Generar();
        }
        /// <summary>
        /// Runs the whole generation with the parameters from IniciarFIA. Errors are caught at the
        /// end and written to the process state, so callers do not see exceptions from here.
        /// </summary>
        public void Generar()
        {
            FiaDs.ModoTipoDataTable dt;
            FiaDs.EmpleadoDataTable tabEmpleado;
            
            int iNumRegistros;
            int iPorAvance = 0;
            
            int iNumModo;
            int iCodLocalizacion;

            object vPeriodoModo;
            object vDescModo;
            string vFmtModo;
            string vAvance = "";
            string Robjeto;

            decimal vNumVinculacionTmp;
            decimal SecIni = 0;
            decimal SecFin = 0;
            decimal Secuencia = 0;
            bool bExiste = false;
            bool SoloDocentesCompletos = false;

            // iBaseValor is derived before the group can change below: BaseGrupo 1 gives 500.
            iBaseGrupo = BaseGrupo;
            iBaseValor = (int)(BaseGrupo * cBaseRango);

            try
            {

                // Finds the form range of a previous generation with the same period, process
                // period, planilla type and group. Forms already in state H are kept, and every
                // other form number in the range has its data removed before the new run.
                bdFia.CargarSecuenciaFormulario(Periodo, sPeriodoProceso, iCodPlanillaTipo, BaseGrupo, ref SecIni, ref SecFin, ref Secuencia, ref bExiste);
                if (bExiste)
                {
                    for (int i = ((int)SecIni); i <= SecFin; i++)
                    {                        
                        if (!bdFia.EsPlanillaEstado(Periodo, i,"'H'"))
                            bdFia.EliminarFormulariosPeriodo(Periodo, i); //Eliminar toda la informacion de las tablas                       
                    }
                    bdFia.MarcarSecFormulario(Periodo, sPeriodoProceso, iCodPlanillaTipo, BaseGrupo, Secuencia, "N", "H"); //Estado =H
                    Robjeto = "Periodo = " + Periodo + " PeriodoProceso = " + sPeriodoProceso + " CodPlanillaTipo = " + iCodPlanillaTipo.ToString() + " CodTipo = " + BaseGrupo.ToString() + " Secuencia = " + Secuencia.ToString();
                    Motor.Auditoria.Pista("CL", "EliminarFia", "E", Robjeto);
                }
                // Group label for BaseGrupo 0 to 3. Index 3 reads Estudiantes for planilla type 4
                // and Quincenal otherwise, and a value outside 0..3 throws
                // IndexOutOfRangeException, which the general catch reports. Only "General" is
                // tested later, to require fund rows.
                sGrupo = (new string[] { "General", "Pensionados", "Docentes", (iCodPlanillaTipo == 4 ? "Estudiantes" : "Quincenal") })[BaseGrupo];
                string sPrefijoPeriodo = Motor.LeerEscalar("PlanillaTipo", "FiaPlanillaTipo_TCL", "CodPlanillaTipo = " + iCodPlanillaTipo.ToString(), "").ToString();
                // BaseGrupo 3 on a planilla type other than 4 is processed as group 2, while the
                // label computed above and the sequence type below stay 3. BaseGrupo is a field,
                // so the change persists for later calls on this instance.
                if (BaseGrupo == 3 && iCodPlanillaTipo != 4)
                {
                    SoloDocentesCompletos = true;
                    BaseGrupo = 2;
                    iBaseGrupo = BaseGrupo;
                    iBaseValor = (int)(BaseGrupo * cBaseRango);
                }


                // Periodo is yyyyMM: "202402" gives year 2024 and month 2. Planilla types 2 and 3
                // take the month from sPeriodoProceso instead, and type 3 first prefers the
                // periodoproceso stored for the referenced form.
                int x = int.Parse(Periodo.Substring(0, 4));
                int y = int.Parse(Periodo.Substring(4, 2));
                if (iCodPlanillaTipo==2 || iCodPlanillaTipo==3)
                {
                    if (iCodPlanillaTipo==3)
                    {
                        DataTable tab = bdFia.ObtenerFiaPeriodoProceso(sPeriodoProceso, oSecFormularioRef);
                        if (tab!=null && tab.Rows.Count>0 && !String.IsNullOrWhiteSpace(tab.Rows[0]["periodoproceso"]?.ToString()))
                        {
                            x = int.Parse(tab.Rows[0]["periodoproceso"].ToString().Substring(0, 4));
                            y = int.Parse(tab.Rows[0]["periodoproceso"].ToString().Substring(4, 2));
                        }
                        else
                        {
                            x = int.Parse(sPeriodoProceso.Substring(0, 4));
                            y = int.Parse(sPeriodoProceso.Substring(4, 2));
                        }
                        tab.Dispose();
                    }
                    else
                    {
                        x = int.Parse(sPeriodoProceso.Substring(0, 4));
                        y = int.Parse(sPeriodoProceso.Substring(4, 2));
                    }
                    
                }

                iCodEsquema = -1;
                // For February 2024 the window is 2024-02-01 to 2024-02-29. dFechaIniSigMes is
                // that end plus one month, 2024-03-29, and dFechaFinSigMes is the start plus two
                // months minus a day, 2024-03-31. For January 2024 both SigMes dates are
                // 2024-02-29.
                dFechaIni = new DateTime(x, y, 1);
                dFechaFin = new DateTime(x, y, DateTime.DaysInMonth(x, y));
                dFechaIniSigMes = dFechaFin.AddMonths(1);
                dFechaFinSigMes = dFechaIni.AddMonths(2).AddDays(-1);
                // Saved copies of the month window. The employee loop overwrites the fields for
                // employees with a retirement date and restores them from these copies.
                DateTime dFechaIniPeriodo = dFechaIni;
                DateTime dFechaFinPeriodo = dFechaFin;
                DateTime dFechaIniSigMesPeriodo = dFechaIniSigMes;
                DateTime dFechaFinSigMesPeriodo = dFechaFinSigMes;
                

                sPeriodo = Periodo;
                iGrupoProcedencia = GrupoProcedencia;

                // Contributor type for the group, written into every header of the run.
                decimal vTipoAportante = bdFia.ObtenerTipoAportante(BaseGrupo);
                                                               

                // These lookup tables are loaded once per run, before the loop, and reused for
                // every employee.
                CargarTarifasArp();
                
                
                bdFia.NivelContraColeccion(sColeccionNct);
                dtNivCont = (EvbeLio.CL.BD.FiaDs.Coleccion_thDataTable)bdFia.dsFia.Coleccion_th;

                
                
                // Cargar Afiliacion por Modo y TipoCotizante
                
                
                bdFia.CargarAfiliacionModo();
                dtAfiliacionModo = (EvbeLio.CL.BD.FiaDs.FiaAfiliacionModo_TCLDataTable)bdFia.dsFia.FiaAfiliacionModo_TCL;


                // First free form number: one past the larger of the last used number and the
                // period's highest sequence. Last used 12 and highest 15 give 16; last used 20 and
                // highest 15 give 21.
                iSecFormulario = (int)bdFia.UltimoSecFormularioUsado(Periodo) + 1;
                if (iSecFormulario <= (int)bdFia.ObtenerMaxSecuenciaxPeriodo(sPeriodo))
                    iSecFormulario = (int)bdFia.ObtenerMaxSecuenciaxPeriodo(sPeriodo) + 1;

                // Sets the header ARP code before the first header insert.
                LeerArpEmpresa();
                
                // One form is built for each ModoTipo row of the chosen mode.
                bdFia.Modo(Modo);
                dt = bdFia.dsFia.ModoTipo;

                
                iNumModo = 0;                
                
                                
                // Reserves one form number per row: starting at 16 with 3 rows gives 16 to 18.
                // Every row advances iSecFormulario even when its header is deleted, so the
                // numbers used match this range.
                SecIni = iSecFormulario;
                SecFin = SecIni + (dt.Rows.Count - 1);

                // The sequence record keeps type 3 in the docentes case, so the cleanup at the top
                // of a later run, which queries with the BaseGrupo 3 passed to IniciarFIA, finds
                // it.
                int TipoSecuencia = (SoloDocentesCompletos ? 3 : BaseGrupo);
                Secuencia = bdFia.UltimaSecuenciaSecFormulario(Periodo, sPeriodoProceso, (decimal)iCodPlanillaTipo, TipoSecuencia) + 1;

                // Written before the first header, so a run that stops with an error still leaves
                // this range recorded for a later cleanup or CambiarEstado; the flag S is passed
                // as given.
                bdFia.InsertarFiaSecFormulario(Periodo, sPeriodoProceso, iCodPlanillaTipo.ToString(), TipoSecuencia.ToString(), SecIni, SecFin, "S", Secuencia);
                Robjeto = "Periodo = " + Periodo + " PeriodoProceso = " + sPeriodoProceso + " CodPlanillaTipo = " + iCodPlanillaTipo.ToString() + " CodTipo = " + TipoSecuencia.ToString() + " Secuencia = " + Secuencia.ToString();
                Motor.Auditoria.Pista("CL", "GenerarFia", "E", Robjeto);
                // Each row starts with empty summaries and zero form totals, so totals never mix
                // between forms.
                foreach (EvbeLio.CL.BD.FiaDs.ModoTipoRow r in dt)
                {
                    iNumModo++;
                    clResumen.Clear();
                    vTotalVtn = 0;
                    vTotalFSS = 0;
                    vTotalFSR = 0;

                    // Outside Empresa mode the header carries the row code and at most 40
                    // characters of its description; a 55-character description keeps its first
                    // 40.
                    if (Modo != (int)ModoFiaEnum.Empresa)
                    {
                        
                        vPeriodoModo = r.CodigoSalida;
                        iCodLocalizacion = r.Descripcion.ToString().Length;

                        if (iCodLocalizacion > 40)
                            iCodLocalizacion = 40;
                        vDescModo = r.Descripcion.ToString().Substring(0, iCodLocalizacion);
                    }
                    else
                    {
                        vPeriodoModo = DBNull.Value;
                        vDescModo = DBNull.Value;
                    }
                    
                    // Header label built from prefix, group and mode: prefix "X", group General
                    // and mode 2 give "X[General(2)]".
                    vFmtModo = sPrefijoPeriodo + "[" + sGrupo + "(" + r.Modo + ")]";
                    string vFormaPresentacion = r.FormaPresentacion;
                    string CodModo = "";
                    string CodModoParam;
                    CodModo = r.Codigo.ToString();                    
                    
                    CodModoParam = CodModo;
                    
                    // Employees are selected with the saved month window, not with the
                    // per-employee fields, which may still hold the previous employee's retirement
                    // day.
                    bdFia.CargarEmpleado(Modo, GrupoEsquema, dFechaIniPeriodo, dFechaFinPeriodo, CodModoParam, BaseGrupo, iCodPlanillaTipo, sPeriodo,sPeriodoProceso,bPlanillaAdicional, GrupoProcedencia, oSecFormularioRef);
                    tabEmpleado = bdFia.dsFia.Empleado;
                    // The header is inserted in state P before its details. Its following period
                    // is the next month of sPeriodoProceso, except on planilla type 4, where it
                    // repeats the same period. ActulizarTotalesEnbezado fills in the totals
                    // afterwards.
                    bdFia.insertarDatosFiat_tcl(Periodo, iSecFormulario, vFmtModo, "P", 1, vFormaPresentacion, vPeriodoModo, vDescModo, oUltCodArp, 
                        sPeriodoProceso, (iCodPlanillaTipo == 4 ? sPeriodoProceso : SiguientePeriodo(sPeriodoProceso)), DBNull.Value, System.DateTime.Now,
                        0, 0, vTipoAportante, iCodPlanillaTipo, Modo, iBaseGrupo, sPeriodoProceso, oSecFormularioRef);
                                        
                    lSecDetalle = 0;
                    iNumRegistros = tabEmpleado.Rows.Count;

                    dSec = iNumRegistros;

                    string PeriodoLiqDifAus = null;
                    // In mode 5 the row code is passed on as the area for the concept load; other
                    // modes pass null and use the load without an area.
                    if (Modo == 5) PeriodoLiqDifAus = CodModo;
                    foreach (EvbeLio.CL.BD.FiaDs.EmpleadoRow er in tabEmpleado)
                    {
                        vNumVinculacionTmp = er.NumVinculacion;
                        if (!er.IsRetiroFechaNull())
                        {
                            // A retirement date replaces the month window with that single day.
                            // These are fields, so the next employee without one restores the
                            // month window.
                            dFechaIni = Convert.ToDateTime(er.RetiroFecha);
                            dFechaFin = Convert.ToDateTime(er.RetiroFecha);
                            dFechaIniSigMes = dFechaFin.AddMonths(1);
                            dFechaFinSigMes = dFechaIni.AddMonths(2).AddDays(-1);
                        }
                        else
                        {
                            dFechaIni = dFechaIniPeriodo;
                            dFechaFin = dFechaFinPeriodo;
                            dFechaIniSigMes = dFechaIniSigMesPeriodo;
                            dFechaFinSigMes = dFechaFinSigMesPeriodo;
                        }

                        vAvance = String.Format("Generando Proceso de Fia {0} de {1}, Empleado {2}, Vinculacion {3}, VinculacionDet {4}  ModoTipo {5}", lSecDetalle, iNumRegistros, er.CodEmpleado, vNumVinculacionTmp, er.VinculacionDet, r.Codigo);
                        // Percentage of employees processed before this one, using long division:
                        // the third of 8 employees shows 2 * 100 / 8 = 25. iNumRegistros is at
                        // least 1 inside the loop.
                        prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", vAvance, lSecDetalle * 100 / iNumRegistros);
                        lSecDetalle += 1;
                        // The employee's detail comes first because it sets oCodTerceroEPS and
                        // clCNC, which the beneficiary step reads. An exception from either call
                        // ends the whole run through the catch blocks at the end of Generar.
                        GenerarEmpleado(er.CodEmpleado, er.FechaIni, vNumVinculacionTmp, er.VinculacionDet, er.ResideEnElExterior, er.ResExtConEps, decimal.Parse(er.CodTipoCotizante.ToString()), decimal.Parse(er.CodSubtipoCotizante.ToString()), er.ExtranjeroNoPension,PeriodoLiqDifAus);
                        GenerarBeneficiariosEmpleado(er.CodEmpleado, vNumVinculacionTmp);

                    }
                    // Form-level progress: the second of 3 rows gives 200 / 3 = 66.
                    iPorAvance = (((int.Parse(iNumModo.ToString())) * 100) / dt.Rows.Count);
                    // Totals are written only when the row had employees.
                    if (lSecDetalle > 0)
                    {
                        decimal TotalSLRI = 0;
                        decimal TotalSLRT = 0;
                        decimal TotalSLRF = 0;
                        decimal TotalSLRC = 0;
                        decimal TotalSLRS = 0;
                        decimal TotalSLRM = 0;
                        decimal TotalSLRO = 0;
                        decimal TotalSLRE = 0;
                        int iFondoAfp = 0;
                        int iFondoEps = 0;
                        int iFondoArp = 0;
                        int iFondoCcf = 0;
                        int iResumenOtros = 0;
                        int iFondoSena = 0;
                        int iFondoIcbf = 0;
                        int iFondoMen = 0;                              

                        // Each summary entry becomes one total record for its fund type. The
                        // iFondo counters give each entry its ordinal within its type, and the
                        // TotalSLR variables collect each type's amount for the form total.
                        foreach (FiaResumen res in clResumen.Values)
                        {
                            
                            prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", "Insertando Totales " + res.Tipo.ToString(), iPorAvance);

                            switch (res.Tipo)
                            {
                                case "Afp":
                                    iFondoAfp += 1;
                                    bdFia.insertarDatosTotalAfp_TCL(sPeriodo, iSecFormulario, decimal.Parse(res.CodTercero), iFondoAfp, res.V1, res.V2, res.V3, res.V4, 0, 0, 0, res.Total, res.Contador, res.V5, 0);
                                    // The AFP amount added to the form total is FiaResumen.Total,
                                    // which that class computes.
                                    TotalSLRI = (TotalSLRI + res.Total);
                                    break;
                                case "Eps":
                                    iFondoEps += 1;
                                    // The EPS net is V1 + V2 - V3 - V4: 1000, 200, 50 and 30 give
                                    // 1120. The form-wide vTotalFSS is passed with each EPS entry
                                    // and added to TotalSLRT once, with the first EPS entry.
                                    bdFia.insertarDatosFiaTotalEps_TCL(sPeriodo, iSecFormulario, decimal.Parse(res.CodTercero), iFondoEps, res.V1, res.V2, "", res.V3, "", res.V4, (res.V1 + res.V2 - res.V3 - res.V4), 0, 0, 0, res.V1, res.V2, "", 0, 0, (res.V1 - res.V3 - res.V4), res.V2, (res.V1 + res.V2 - res.V3 - res.V4), decimal.Parse(vTotalFSS.ToString()), res.Contador);
                                    TotalSLRT = (TotalSLRT + (res.V1 + res.V2 - res.V3 - res.V4) + (iFondoEps == 1 ? decimal.Parse(vTotalFSS.ToString()) : 0));
                                    break;
                                case "Arp":
                                    iFondoArp = (iFondoArp + 1);
                                    // ARP net is V1 - V2. The form-wide vTotalFSR is passed with
                                    // each entry and added to TotalSLRF for every ARP entry, so
                                    // two ARP entries add it twice.
                                    bdFia.insertarDatosFiaTotalArp_TCL(sPeriodo, iSecFormulario, decimal.Parse(res.CodTercero), iFondoArp, res.V1, "", res.V2, "0", ((decimal)res.V1) - ((decimal)res.V2), 0, 0, (res.V1 - res.V2), "", 0, (res.V1 - res.V2), decimal.Parse(vTotalFSR.ToString()), res.Contador);
                                    TotalSLRF = ((TotalSLRF + res.V1 - res.V2) + decimal.Parse(vTotalFSR.ToString()));
                                    break;
                                case "Ccf":
                                    iFondoCcf = (iFondoCcf + 1);
                                    // CCF, SENA, ICBF, ESAP and MEN carry a single amount in V1,
                                    // written as both the value and the total.
                                    bdFia.insertarDatosFiaTotalCcf_TCL(sPeriodo, (decimal)iSecFormulario, decimal.Parse(res.CodTercero.ToString()), iFondoCcf, res.V1, 0, 0, res.V1, (decimal)res.Contador);
                                    TotalSLRC = (TotalSLRC + res.V1);
                                    break;
                                case "Sena":
                                    iFondoSena = (iFondoSena + 1);
                                    bdFia.insertarDatosFiaTotalISena_TCL(sPeriodo, iSecFormulario, decimal.Parse(res.CodTercero), iFondoSena, "01", res.V1, 0, 0, res.V1, res.Contador);
                                    TotalSLRS = (TotalSLRS + res.V1);
                                    break;
                                case "Icbf":
                                    iFondoIcbf = (iFondoIcbf + 1);
                                    bdFia.insertarDatosFiaTotalIcbf_TCL(sPeriodo, iSecFormulario, decimal.Parse(res.CodTercero), iFondoIcbf, "01", res.V1, 0, 0, res.V1, res.Contador);
                                    TotalSLRM = (TotalSLRM + res.V1);
                                    break;
                                case "Esap":
                                    // ESAP entries take their ordinal from iResumenOtros.
                                    iResumenOtros = (iResumenOtros + 1);
                                    bdFia.insertarDatosFiaTotalEsap_TCL(sPeriodo, iSecFormulario, decimal.Parse(res.CodTercero), iResumenOtros, res.V1, 0, 0, res.V1);
                                    TotalSLRE = (TotalSLRE + res.V1);
                                    break;
                                case "Men":                                
                                    iFondoMen = (iFondoMen + 1);
                                    bdFia.insertarDatosFiaTotalIMen_TCL(sPeriodo, iSecFormulario, decimal.Parse(res.CodTercero), iFondoMen, res.V1, 0, 0, res.V1);
                                    TotalSLRO = (TotalSLRO + res.V1);
                                    break;
                            }
                        }
                        prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", "Insertando FiaTotal", iPorAvance);
                        // The form total is the sum of the eight type totals: 1000 + 500 + 200 and
                        // five zeros give 1700.
                        bdFia.insertarDatosFiaTotal_TCL(sPeriodo, decimal.Parse(iSecFormulario.ToString()), decimal.Parse(TotalSLRI.ToString()), decimal.Parse(TotalSLRT.ToString()), decimal.Parse(TotalSLRF.ToString()), decimal.Parse(TotalSLRC.ToString()), decimal.Parse(TotalSLRS.ToString()), decimal.Parse(TotalSLRM.ToString()), decimal.Parse(TotalSLRE.ToString()), decimal.Parse(TotalSLRO.ToString()), (decimal.Parse(TotalSLRI.ToString()) + decimal.Parse(TotalSLRT.ToString()) + decimal.Parse(TotalSLRF.ToString()) + decimal.Parse(TotalSLRC.ToString()) + decimal.Parse(TotalSLRS.ToString()) + decimal.Parse(TotalSLRM.ToString()) + decimal.Parse(TotalSLRO.ToString()) + decimal.Parse(TotalSLRE.ToString())), iFondoAfp, iFondoEps, iFondoArp, iFondoCcf);
                        prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", " Actualizando Totales Encabezado " + (oUltCodArp?.ToString() + "," + lSecDetalle.ToString() + "," + vTotalVtn.ToString()), iPorAvance);
                        // The header gets the ARP code left after the row's employees, the detail
                        // count and the VTN total.
                        bdFia.ActulizarTotalesEnbezado(oUltCodArp, lSecDetalle, vTotalVtn, sPeriodo, iSecFormulario);
                    }
                    else
                    {
                        // A row without employees loses its header unless its code is ND; its form
                        // number is still used up below.
                        if (CodModo != "ND")  
                            bdFia.BorrarencabezadoFia(sPeriodo, iSecFormulario);
                    }
                    iSecFormulario += 1;
                }
                // State T at 100% marks success and is reached only when no exception escaped the
                // loop.
                prcProcesoEstado.EstadoSet(lCodProcesoEstado, "T", " Proceso Terminado", 100);
            }
            catch (ApplicationException ex)
            {
                // Expected errors report only their message, prefixed by the last progress text,
                // which names the employee and row being processed.
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);                
                prcProcesoEstado.EstadoSet(lCodProcesoEstado, "E", vAvance + " " + ex.Message, 0);
            }
            catch (Exception ex)
            {
                // Other exceptions report their full ToString, stack trace included; neither catch
                // rethrows.
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);                
                prcProcesoEstado.EstadoSet(lCodProcesoEstado, "E", vAvance + " " + ex.ToString(), 0);
            }
        }
        #endregion

        #region GenerarEmpleado

        /// <summary>
        /// Builds and inserts one detail record for an employee link and adds its amounts to
        /// clResumen. It loads the current plant record and its scheme, settles the cotizante type,
        /// resolves fund affiliations for this month and the next, and loads and validates the
        /// concepts in clCNC. It then derives flags, days, bases, rates and novelty dates, applies
        /// group-specific zeroing, and writes everything with one insert whose argument order must
        /// match the data layer.
        /// </summary>
        private void GenerarEmpleado(decimal CodEmpleado, DateTime FechaIniPlanta, decimal NumVinculacion, decimal VinculacionDet, string ResideEnElExterior, string ResExtConEps, decimal CodTipoCotizante, decimal CodSubtipoCotizante, string ExtranjeroNoPension, string areaLiquidacion = null)
        {
            DateTime dRadicacionNuevaEPS = bdFia.ObtenerFechaIngresoNomina(NumVinculacion);
            DateTime FechaIngresoEmpresa;

            object oCodTercero1;
            object oCodTercero2;
            object oCodTercero3;
            object oCodTercero4;
            object oCodTercero5 = DBNull.Value;
            object oCodTercero6 = DBNull.Value;
            object oCodTercero7;
            object oCodTercero8;

            String vNovPagoCom = " ";
            decimal dNovPagoSigMes = 0;
            decimal dCodGrupoRiesgoArp = 0;

            // Only the first plant row is used; with no row, the employee stops the run.
            bdFia.CuentaRegistrosPlanta(NumVinculacion, VinculacionDet, CodEmpleado, FechaIniPlanta);
            FiaDs.EsquemaEmpDataTable tabPlanta = bdFia.dsFia.EsquemaEmp;
            if (tabPlanta.Rows.Count == 0)
                throw new ApplicationException("No se encuentra registro actual de Vinculacion para " + CodEmpleado.ToString());

            FiaDs.EsquemaEmpRow rPlanta = (FiaDs.EsquemaEmpRow)tabPlanta.Rows[0];

            FechaIngresoEmpresa = rPlanta.FechaIngresoEmpresa;

            // Reuses the loaded scheme data when the scheme matches the previous employee's (see
            // LeerDatosEsquema).
            LeerDatosEsquema(int.Parse(rPlanta.CodEsquema.ToString()));
                        
            // Defaults when the employee row has type 0: 62 for BaseGrupo 2, 23 for BaseGrupo 3
            // and 1 otherwise. Group 2 also starts with zero SLN rates.
            if (BaseGrupo == 2)
            {
                if (CodTipoCotizante != 0)
                    dTipoCotizante = int.Parse(CodTipoCotizante.ToString());
                else
                    dTipoCotizante = 62;
                if (CodSubtipoCotizante != 0)
                    SubTipoCotizante = decimal.Parse(CodSubtipoCotizante.ToString());
                else
                    SubTipoCotizante = 0;
                vAfpTarifaSLN = 0;
                vEpsTarifaSLN = 0;
            }
            else
            {
                if (BaseGrupo == 3)
                {
                    if (CodTipoCotizante != 0)
                        dTipoCotizante = int.Parse(CodTipoCotizante.ToString());
                    else
                        dTipoCotizante = 23;
                }
                else
                {
                    if (CodTipoCotizante != 0)
                        dTipoCotizante = int.Parse(CodTipoCotizante.ToString());
                    else
                        dTipoCotizante = 1;
                }

                if (CodSubtipoCotizante != 0)
                    SubTipoCotizante = decimal.Parse(CodSubtipoCotizante.ToString());
                else
                    SubTipoCotizante = 0;
            }

            dtNivCont = (EvbeLio.CL.BD.FiaDs.Coleccion_thDataTable)bdFia.dsFia.Coleccion_th;
            // A contracting-level row overrides the cotizante type. Level 3 is looked up as
            // "FIANCT3", and the row's Coleccion value replaces whatever type was set above.
            EvbeLio.CL.BD.FiaDs.Coleccion_thRow ntr = (EvbeLio.CL.BD.FiaDs.Coleccion_thRow)dtNivCont.Rows.Find(sColeccionNct + rPlanta.CodNivelContratacion.ToString());
            if (ntr != null)
            {
                dTipoCotizante = decimal.Parse(ntr.Coleccion.ToString());                
            }

            // Risk group 2 is looked up as "K2", and the row's percentage becomes the ARP rate.
            EvbeLio.CL.BD.FiaDs.GrupoRiesgo_TPPRow ntc = (EvbeLio.CL.BD.FiaDs.GrupoRiesgo_TPPRow)dtTarifaArp.Rows.Find("K" + rPlanta.CodGrupoRiesgo.ToString());

            //Tarifas ARP
            vTarifaArp = ntc.PorcRiesgo;
            // Rounded to 7 decimals: 0.0052200004 becomes 0.0052200.
            vTarifaArp = decimal.Round(Convert.ToDecimal(vTarifaArp), 7);

            decimal CodRiesgoArp= rPlanta.CodGrupoRiesgo;           
            decimal CodRiesgoAlias = bdFia.ObtenerGrupoRiesgoEnAlias(CodRiesgoArp);

            // Company defaults seed the employee's codes and third parties; the fund rows read
            // below replace them.
            oCodTercero1 = smCodEps;
            oCodTercero3 = smCodCcf;

            vTerSena = vmTerSena;
            vTerEsap = vmTerEsap;
            vTerIcbf = vmTerIcbf;
            vTerMen = vmTerMen;

            vTerEps = vmTerEps;
            vTerCcf = vmTerCcf;
            vTerAfp = vmTerAfp;

            // On planilla type 1, cotizante type 12 gets an ARP third party of 0 and an empty ARP
            // code, and type 19 gets an empty AFP code.
            if ((dTipoCotizante == 12) && (iCodPlanillaTipo.Equals(1)))
            {
                vTerArp = 0d;
                oCodTercero4 = "";
            }
            else
            {
                vTerArp = vmTerArp;
                oCodTercero4 = smCodArp;
            }
            if((dTipoCotizante==19) && (iCodPlanillaTipo.Equals(1)))
            {
                oCodTercero2 = "";
            }
            else
            {
                oCodTercero2 = smCodAfp;
            }

            int iFondoEps = 0;
            int iFondoAfp = 0;
            int iFondoCcf = 0;
            int iFondoArp = 0;


            String sNov_Eps = " ";
            String sNov_Afv = " ";
            
            // Retirement parameter: when the first lookup is blank, the pension lookup decides.
            // Because the third test assigns, a blank first result always ends up holding the
            // pension lookup's value, fetched a second time when the test passes. A non-blank
            // first result is kept.
            string vParametroNov = bdFia.ParametroNovRet(NumVinculacion, dFechaIni, dFechaFin);
            if (String.IsNullOrWhiteSpace(vParametroNov) && (CodSubtipoCotizante == 4 || CodSubtipoCotizante == 6 || (vParametroNov = bdFia.ParametroNovRetPension(CodEmpleado, dFechaIni, dFechaFin)).Equals("P")))
                vParametroNov = bdFia.ParametroNovRetPension(CodEmpleado, dFechaIni, dFechaFin);

            DateTime dPticipaPension = DateTime.MinValue;
            // With X, the liquidation date can end the fund window early; for BaseGrupo 0 the
            // retirement date takes its place.
            if (vParametroNov == "X")
            {               
                DateTime dTemp0 = Fecha.ParseFecha(bdFia.DevolverFechaLiq(NumVinculacion, dFechaIni, dFechaFin).ToShortDateString());
                dPticipaPension = (dTemp0 == DateTime.MinValue ? DateTime.MinValue : dTemp0);
            }
            if (BaseGrupo == 0 && vParametroNov == "X")  
                dPticipaPension = Fecha.ParseFecha(bdFia.ObtenerFechaRetiro(NumVinculacion).ToShortDateString());
            // Fund rows are read from the later of company entry and period start, up to the end
            // date chosen above or the period end, whichever is earlier. Entry on the 10th and a
            // liquidation on the 20th read from the 10th to the 20th.
            if (BaseGrupo == 2)
                bdFia.cargarDatosFondoxEmpDoc(CodEmpleado, ((FechaIngresoEmpresa > dFechaIni) ? FechaIngresoEmpresa : dFechaIni), ((dPticipaPension != DateTime.MinValue && dPticipaPension < dFechaFin) ? dPticipaPension : dFechaFin));
            else
                bdFia.cargarDatosFondoxEmp(CodEmpleado, ((FechaIngresoEmpresa > dFechaIni) ? FechaIngresoEmpresa : dFechaIni), ((dPticipaPension != DateTime.MinValue && dPticipaPension < dFechaFin) ? dPticipaPension : dFechaFin));
            
            FiaDs.FondoxEmpleado_TPPDataTable tabFondo = bdFia.dsFia.FondoxEmpleado_TPP;
            // Missing fund rows stop the run only for the General group; other groups continue
            // with the company defaults.
            if ((tabFondo.Rows.Count == 0) && (sGrupo == "General"))
                throw new ApplicationException("Empleado sin Afiliacion a fondo, CodEmpleado=" + CodEmpleado.ToString());
            
            // Same shape as LeerFondoEmpresa, but it counts rows per fund type so that more than
            // one EPS, AFP, CCF or ARP row is rejected after the loop.
            foreach (EvbeLio.CL.BD.FiaDs.FondoxEmpleado_TPPRow r in tabFondo)
            {               
                if (r.CodFondoTipo <= 12 && r.IsCodAlternoNull())
                    throw new ApplicationException("CodAlterno es nulo para Tercero=" + r.CodTercero);

                switch ((int)r.CodFondoTipo)
                {
                    case 1:
                        oCodTercero1 = r.CodAlterno;
                        vTerEps = r.CodTercero;
                        iFondoEps++;
                        // A type-1 novelty effective on or after the window start sets the entry
                        // flag; a later row of the same fund type resets it.
                        if (r.NovedadTipo == 1 && r.FechaEfectiva >= dFechaIni) sNov_Eps = "X"; else sNov_Eps = " ";
                        break;
                    case 2:
                        // Subtypes 1 and 4 carry no AFP code for this month or the next; type 19
                        // on planilla 1 loses only this month's code.
                        if (SubTipoCotizante == 1 || SubTipoCotizante == 4)
                        {
                            oCodTercero2 = "";
                            oCodTercero6 = "";
                        }
                        else if (dTipoCotizante == 19 && iCodPlanillaTipo.Equals(1))
                        {
                            oCodTercero2 = "";
                        }
                        else
                        {
                            oCodTercero2 = r.CodAlterno;
                        }
                        vTerAfp = r.CodTercero;
                        iFondoAfp++;
                        if (r.NovedadTipo == 1 && r.FechaEfectiva >= dFechaIni) sNov_Afv = "X"; else sNov_Afv = " ";
                        break;
                    case 5:
                        oCodTercero3 = r.CodAlterno;
                        if (!(BaseGrupo == 3))
                        {
                            vTerCcf = r.CodTercero;
                            iFondoCcf++;
                        }
                        break;
                    case 12:
                        oCodTercero4 = r.CodAlterno;
                        oUltCodArp = (string)oCodTercero4;
                        vTerArp = r.CodTercero;
                        // Outside BaseGrupo 2, cotizante type 12 clears the ARP code, the header
                        // code and the third party even when the employee has an ARP row.
                        if (!(BaseGrupo == 2))
                        {
                            if (dTipoCotizante == 12)
                            {
                                oCodTercero4 = "";
                                oUltCodArp = "";
                                vTerArp = 0d;
                            }
                        }
                        iFondoArp++;
                        break;
                    case 31:
                        vTerSena = r.CodTercero;
                        break;
                    case 32:
                        vTerEsap = r.CodTercero;
                        break;
                    case 33:
                        vTerIcbf = r.CodTercero;
                        break;
                    case 14:
                        vTerMen = r.CodTercero;
                        break;
                }
            }
            if (iFondoEps > 1)
                throw new ApplicationException("Existe mas de una afiliacion para Eps");
            if (iFondoAfp > 1)
                throw new ApplicationException("Existe mas de una afiliacion para Afp");
            if (iFondoCcf > 1)
                throw new ApplicationException("Existe mas de una afiliacion para Ccf");
            if (iFondoArp > 1)
                throw new ApplicationException("Existe mas de una afiliacion para Arp");
            
            // Second read, for the next-month window. The loop below reuses the tabFondo reference
            // taken earlier, which holds these rows as long as this load refills the existing
            // FondoxEmpleado_TPP table of dsFia.
            if (BaseGrupo == 2)
                bdFia.cargarDatosFondoxEmpDoc(CodEmpleado, dFechaIniSigMes, dFechaFinSigMes);
            else
                bdFia.cargarDatosFondoxEmp(CodEmpleado, dFechaIniSigMes, dFechaFinSigMes);
            int iFondoEpsSigMes = 0;
            int iFondoAfpSigMes = 0;
            
            foreach (EvbeLio.CL.BD.FiaDs.FondoxEmpleado_TPPRow r in tabFondo)
            {
                switch ((int)r.CodFondoTipo)
                {
                    case 1:
                        oCodTercero5 = r.CodAlterno;
                        iFondoEpsSigMes++;
                        // Only EPS and AFP rows are read here. dNovPagoSigMes keeps the novelty
                        // type of whichever of them comes last; AFP rows for subtypes 1 and 4 do
                        // not count.
                        dNovPagoSigMes = r.NovedadTipo;
                        break;
                    case 2:
                        if (CodSubtipoCotizante != 1 && CodSubtipoCotizante != 4)
                        {                        
                            oCodTercero6 = r.CodAlterno;
                            iFondoAfpSigMes++;
                            dNovPagoSigMes = r.NovedadTipo;
                        }
                        else
                        {
                            //Si es este caso el nit va vacio para el siguiente mes
                            oCodTercero6 = 0;
                            vTarifaAfp = 0;
                            bCambiaValorAFP = false;  
                        }                        
                        break;
                }
            }            

            // The area form of the load is used only when an area was given, which happens in mode
            // 5.
            if (String.IsNullOrWhiteSpace(areaLiquidacion))
                bdFia.CargarDatosFIACNC(sColeccionCnc, NumVinculacion, dFechaIni, dFechaFin, sPeriodo, iGrupoProcedencia, iCodPlanillaTipo);
            else
                bdFia.CargarDatosFIACNC(sColeccionCnc, NumVinculacion, dFechaIni, dFechaFin, sPeriodo, iGrupoProcedencia, iCodPlanillaTipo, areaLiquidacion);


            // From here on, ValorCero and PagoFondo read this employee's concepts.
            clCNC = bdFia.Datos;
            // BaseGrupo 3 skips the affiliation checks.
            if (!(BaseGrupo == 3))
                ValidarAfiliacionFondo(ExtranjeroNoPension);
            
            // Entry flag X when the company entry date falls inside the current window.
            string vParFechaIngreso = ((FechaIngresoEmpresa >= dFechaIni && FechaIngresoEmpresa <= dFechaFin) ? "X" : " ");
            // Same lookup and pension fallback as vParametroNov above, repeated with the same
            // window.
            string vParLiquidacion = bdFia.ParametroNovRet(NumVinculacion, dFechaIni, dFechaFin);
            if (String.IsNullOrWhiteSpace(vParLiquidacion) && (CodSubtipoCotizante == 4 || CodSubtipoCotizante==6 || (vParLiquidacion = bdFia.ParametroNovRetPension(CodEmpleado, dFechaIni, dFechaFin)).Equals("P")))
                vParLiquidacion = bdFia.ParametroNovRetPension(CodEmpleado, dFechaIni, dFechaFin);

            object oFechaIni = DBNull.Value;
            object oFechaFin = DBNull.Value;
            if (vParFechaIngreso == "X")
            {
                oFechaIni = Fecha.ParseFecha(FechaIngresoEmpresa.ToShortDateString());
            }
            // With X, the liquidation date becomes the end date, and MinValue is turned into
            // DBNull; for BaseGrupo 0 the retirement date then replaces it.
            if (vParLiquidacion == "X")
            {
                DateTime dFechaFinTemp = Fecha.ParseFecha(bdFia.DevolverFechaLiq(NumVinculacion, dFechaIni, dFechaFin).ToShortDateString());
                oFechaFin = (dFechaFinTemp == DateTime.MinValue ? DBNull.Value : (object)dFechaFinTemp);
            }
            if (BaseGrupo == 0)
            {
                if (vParLiquidacion == "X")
                {
                    oFechaFin = Fecha.ParseFecha(bdFia.ObtenerFechaRetiro(NumVinculacion).ToShortDateString());
                }
            }
            // Transfer flags compare this month's code with next month's as text.
            // DBNull.Value.ToString() is an empty string, so an empty code and DBNull compare
            // equal. EPS also needs a next-month code, and AFP a next-month novelty type of 1.
            String vParTrasladoEps = (oCodTercero1.ToString() != oCodTercero5.ToString() && oCodTercero5 != DBNull.Value) ? "X" : " ";
            String vParTrasladoAfp = (oCodTercero2.ToString() != oCodTercero6.ToString() && dNovPagoSigMes == 1) ? "X" : " ";
            // A plant record that starts inside the window with link novelty 2 sets this flag, and
            // its start date is sent as oFecha120.
            String sPlaVac = (FechaIniPlanta >= dFechaIni && FechaIniPlanta <= dFechaFin && rPlanta.CodVinculacionNovedad == 2) ? "X" : " ";
            object oFecha120 = (sPlaVac == "X") ? FechaIniPlanta : (object)DBNull.Value;
            String vCorrecciones = " ";
            String vParVst = (ValorCero("VST") != 0 ? "X" : " ");
            String vDiasCompSalud;
            // Pensioners get S and others get X, so the X test further down sends pensioners with
            // SLN days through its else branch.
            if (BaseGrupo == 1)
                vDiasCompSalud = (ValorCero("DSLN") != 0 ? "S" : " ");
            else
                vDiasCompSalud = (ValorCero("DSLN") != 0 ? "X" : " ");
            String vParIncapacidad = (ValorCero("DIASINCAP") != 0 ? "X" : " ");
            String vLMA = (ValorCero("DIASLICMP") != 0 ? "X" : " ");
            String vDifAusentismo = (ValorCero("DIASVAC") - ValorCero("DIASVACI") != 0 ? "X" : " ");
            String vAusenEntePublico = (ValorCero("AVP") != 0 ? "X" : " ");
            String vParVct = bdFia.ParametroNovVct(NumVinculacion, dFechaIni, dFechaFin);
            String sExonerado = (ValorCero("EXO") != 0 ? "S" : "N");
            String sExoneradoSalud = (ValorCero("EXOSALUD") != 0 ? "S" : "N");
            String sConfExoneracion = Motor.LeerConfiguracion(1162, "N");
            // IRP days are capped at 30, so 35 gives 30. When all incapacity days are IRP days,
            // the incapacity flag is cleared.
            decimal dDiasIRP = (ValorCero("IRP") > 0 ? iMin(ValorCero("IRP"), 30) : 0);
            if (ValorCero("DIASINCAP") == ValorCero("IRP"))
                vParIncapacidad = " ";

            // Adds this employee to the form-wide sums written with the totals.
            vTotalVtn += ValorCero("VTN");
            vTotalFSS += ValorCero("FSS");
            vTotalFSR += ValorCero("FSR");

            // Negative concept values become 0 for these SLN, COM and related amounts.
            decimal dDiasSLN = (ValorCero("DSLN") > 0 ? ValorCero("DSLN") : 0);
            decimal dDiasCOM = (ValorCero("DCOM") > 0 ? ValorCero("DCOM") : 0);
            decimal dASSLN = (ValorCero("ASSLN") > 0 ? ValorCero("ASSLN") : 0);
            decimal dAPSLN = (ValorCero("APSLN") > 0 ? ValorCero("APSLN") : 0);
            decimal dISSLN = (ValorCero("ISSLN") > 0 ? ValorCero("ISSLN") : 0);
            decimal dIPSLN = (ValorCero("IPSLN") > 0 ? ValorCero("IPSLN") : 0);
            decimal dDLAB = (ValorCero("DLAB") > 0 ? ValorCero("DLAB") : 0);
            decimal dIPCOM = (ValorCero("IPCOM") > 0 ? ValorCero("IPCOM") : 0);
            decimal dISCOM = (ValorCero("ISCOM") > 0 ? ValorCero("ISCOM") : 0);
            decimal dIRCOM = (ValorCero("IRCOM") > 0 ? ValorCero("IRCOM") : 0);
            decimal dICCOM = (ValorCero("ICCOM") > 0 ? ValorCero("ICCOM") : 0);
            decimal dIRSLN = (ValorCero("IRSLN") > 0 ? ValorCero("IRSLN") : 0);
            decimal dCCFSLN = (ValorCero("CCFSLN") > 0 ? ValorCero("CCFSLN") : 0);

            // Group 2 has no next-month codes and no SLN health, pension or ARP amounts.
            if (BaseGrupo == 2)
            {
                oCodTercero7 = " ";
                oCodTercero8 = " ";
                dASSLN = 0;
                dAPSLN = 0;
                dISSLN = 0;
                vEpsTarifaSLN = 0;
                vAfpTarifaSLN = 0;
                dIRSLN = 0;
            }
            else
            {
                if (BaseGrupo == 1)
                {
                    // Pension types 4, 7, 11 and 14 need an AFP code; an empty code is not DBNull
                    // and passes this check.
                    dTipoPension = bdFia.ObtenerTipoPension(CodEmpleado);
                    if (dTipoPension == 4 || dTipoPension == 7 || dTipoPension == 11 || dTipoPension == 14)
                    {
                        if (oCodTercero2 == DBNull.Value)
                            throw new ApplicationException("Empleado sin Afiliacion a fondo, CodEmpleado=" + CodEmpleado.ToString());
                    }
                }
                // Next-month codes are written only when they change. AFP also needs a next-month
                // novelty type of 1; EPS needs only a different code.
                oCodTercero7 = (oCodTercero2.ToString() != oCodTercero6.ToString() && dNovPagoSigMes == 1) ? oCodTercero6 : DBNull.Value;
                oCodTercero8 = (oCodTercero1.ToString() != oCodTercero5.ToString()) ? oCodTercero5 : DBNull.Value;
            }

            decimal dDiasPension;
            decimal dDiasSalud;
            decimal dDiasCaja;
            decimal dDiasDFS;
            decimal dDiasRiesgo;
            decimal dIBCPension;
            decimal dIBCSalud;
            decimal dIBCRiesgo;
            decimal dTarifaAfp;
            decimal dFSP;
            decimal dFSU;
            decimal dAOR;
            // Days and bases by group. Group 2 keeps pension, caja and DFS days and the pension
            // base; group 3 keeps only the ARP days, ARP base and AOR. Other groups keep
            // everything, with days capped at 30, so DIS 31 gives 30.
            if (BaseGrupo == 2)
            {
                dDiasPension = ValorCero("DIP");
                dDiasSalud = 0;
                dDiasRiesgo = 0;
                dIBCPension = ValorCero("IBP");
                dIBCSalud = 0;
                dTarifaAfp = 0;
                dFSP = ValorCero("FSP");
                dFSU = ValorCero("FSU");
                vTarifaArp = 0;
                vEpsTarifaSLN = "0.00";
                vAfpTarifaSLN = "0.00";
                dIBCRiesgo = 0;
                dAOR = 0;
                oCodTercero1 = DBNull.Value;
                dISCOM = 0;
                dDiasCaja = iMin(ValorCero("DIC"), 30);
                dDiasDFS = iMin(ValorCero("DFS"), 30);
            }
            else
            {
                // Subtype 4 has no AFP rate; every other subtype gets the rate from TarifaFondo,
                // which applies the affiliation mode.
                if (CodSubtipoCotizante != 4)
                    dTarifaAfp = TarifaFondo(2);
                else
                    dTarifaAfp = 0;

                if (!(BaseGrupo == 3))
                {
                    dDiasPension = iMin(ValorCero("DIP"), 30);
                    dIBCPension = ValorCero("IBP");
                    dDiasSalud = iMin(ValorCero("DIS"), 30);
                    dIBCSalud = ValorCero("IBS");
                    dDiasRiesgo = iMin(ValorCero("DIR"), 30);
                    dIBCRiesgo = ValorCero("IBR");
                    dFSP = ValorCero("FSP");
                    dFSU = ValorCero("FSU");
                    dAOR = ValorCero("AOR");
                    dDiasCaja = iMin(ValorCero("DIC"), 30);
                    dDiasDFS = iMin(ValorCero("DFS"), 30);
                }
                else
                {
                    dDiasPension = 0;
                    dIBCPension = 0;
                    dDiasSalud = 0;
                    dIBCSalud = 0;
                    dDiasRiesgo = iMin(ValorCero("DIR"), 30);
                    dIBCRiesgo = ValorCero("IBR");
                    dFSP = 0;
                    dFSU = 0;
                    dAOR = ValorCero("AOR");
                    dDiasCaja = 0;
                    dDiasDFS = 0;
                }
            }

            // Basic salary: group 3 uses the IBR concept. Otherwise, when configuration 6535 is
            // not N, schemes listed in configuration 6540 use the HORCAT concept, and all others
            // use the plant basic.
            string sBasicoHoraCatedra = Motor.LeerConfiguracion(6535, "N");
            string sEsquemasHoraCatedra = Motor.LeerConfiguracion(6540, "0");
            string[] vEsquemasHoraCatedra = sEsquemasHoraCatedra.Split(new char[] { ',' });
            decimal dBasico;
            if (!(BaseGrupo == 3))
            {
                if (sBasicoHoraCatedra.Equals("N"))
                    dBasico = rPlanta.Basico;
                else if (vEsquemasHoraCatedra.Contains(rPlanta.CodEsquema.ToString()))
                    dBasico = ValorCero("HORCAT");
                else
                    dBasico = rPlanta.Basico;
            }
            else
                dBasico = ValorCero("IBR");

            decimal dIBC = ValorCero("IBC");
            decimal dIBG = ValorCero("IBG");
            decimal dAOP = ValorCero("AOP");
            decimal dVEP = ValorCero("VEP");
            decimal dVPP = ValorCero("VPP");
            // Total pension is AOP + VEP + VPP: 400, 50 and 0 give 450.
            decimal dTotalPension = ValorCero("AOP") + ValorCero("VEP") + ValorCero("VPP");
            decimal dASP = ValorCero("ASP");
            decimal dNRP = ValorCero("NRP");
            decimal dAEP = ValorCero("AEP");
            decimal dAPP = ValorCero("APP");
            decimal dAES = ValorCero("AES");
            decimal dAPS = ValorCero("APS");

            // Vacation days are DIASVAC minus DIASVACI when positive: 15 and 5 give 10, while 5
            // and 15 give 0.
            decimal dDiasVac = (ValorCero("DIASVAC") - ValorCero("DIASVACI") > 0 ? ValorCero("DIASVAC") - ValorCero("DIASVACI") : 0);
            decimal dIBCEpsVac = (ValorCero("IBCEPSVAC") > 0 ? ValorCero("IBCEPSVAC") : 0);
            decimal dIBCAfpVac = (ValorCero("IBCAFPVAC") > 0 ? ValorCero("IBCAFPVAC") : 0);
            decimal dIBCCcfVac = (ValorCero("IBCCCFVAC") > 0 ? ValorCero("IBCCCFVAC") : 0);
            decimal dIBCArpVac = (ValorCero("IBCARPVAC") > 0 ? ValorCero("IBCARPVAC") : 0);
            decimal dIBCOtrosVac = (ValorCero("IBCOTROSVAC") > 0 ? ValorCero("IBCOTROSVAC") : 0);
            decimal dAPSVac = (ValorCero("APSVAC") > 0 ? ValorCero("APSVAC") : 0);
            decimal dAESVac = (ValorCero("AESVAC") > 0 ? ValorCero("AESVAC") : 0);
            decimal dAPPVac = (ValorCero("APPVAC") > 0 ? ValorCero("APPVAC") : 0);
            decimal dAEPVac = (ValorCero("AEPVAC") > 0 ? ValorCero("AEPVAC") : 0);
            decimal dCCFVac = (ValorCero("CCFVAC") > 0 ? ValorCero("CCFVAC") : 0);
            decimal dSNVac = (ValorCero("SNVAC") > 0 ? ValorCero("SNVAC") : 0);
            decimal dESVac = (ValorCero("ESVAC") > 0 ? ValorCero("ESVAC") : 0);
            decimal dITVac = (ValorCero("ITVAC") > 0 ? ValorCero("ITVAC") : 0);
            decimal dBFVac = (ValorCero("BFVAC") > 0 ? ValorCero("BFVAC") : 0);
            decimal dFSPV = (ValorCero("FSPV") > 0 ? ValorCero("FSPV") : 0);
            decimal dFSUV = (ValorCero("FSUV") > 0 ? ValorCero("FSUV") : 0);

            decimal dDiasIncap = (ValorCero("DIASINCAP") > 0 ? ValorCero("DIASINCAP") : 0);
            decimal dIBCEpsIncap = (ValorCero("IBCEPSINCAP") > 0 ? ValorCero("IBCEPSINCAP") : 0);
            decimal dIBCAfpIncap = (ValorCero("IBCAFPINCAP") > 0 ? ValorCero("IBCAFPINCAP") : 0);
            decimal dIBCCcfIncap = (ValorCero("IBCCCFINCAP") > 0 ? ValorCero("IBCCCFINCAP") : 0);
            decimal dIBCArpIncap = (ValorCero("IBCARPINCAP") > 0 ? ValorCero("IBCARPINCAP") : 0);
            decimal dIBCOtrosIncap = (ValorCero("IBCOTROSINCAP") > 0 ? ValorCero("IBCOTROSINCAP") : 0);
            decimal dAPSIncap = (ValorCero("APSINCAP") > 0 ? ValorCero("APSINCAP") : 0);
            decimal dAESIncap = (ValorCero("AESINCAP") > 0 ? ValorCero("AESINCAP") : 0);
            decimal dAPPIncap = (ValorCero("APPINCAP") > 0 ? ValorCero("APPINCAP") : 0);
            decimal dAEPIncap = (ValorCero("AEPINCAP") > 0 ? ValorCero("AEPINCAP") : 0);
            decimal dCCFIncap = (ValorCero("CCFINCAP") > 0 ? ValorCero("CCFINCAP") : 0);
            decimal dSNIncap = (ValorCero("SNINCAP") > 0 ? ValorCero("SNINCAP") : 0);
            decimal dESIncap = (ValorCero("ESINCAP") > 0 ? ValorCero("ESINCAP") : 0);
            decimal dITIncap = (ValorCero("ITINCAP") > 0 ? ValorCero("ITINCAP") : 0);
            decimal dBFIncap = (ValorCero("BFINCAP") > 0 ? ValorCero("BFINCAP") : 0);
            decimal dFSPI = (ValorCero("FSPI") > 0 ? ValorCero("FSPI") : 0);
            decimal dFSUI = (ValorCero("FSUI") > 0 ? ValorCero("FSUI") : 0);

            decimal dDiasLicMP = (ValorCero("DIASLICMP") > 0 ? ValorCero("DIASLICMP") : 0);
            decimal dIBCEpsLicMP = (ValorCero("IBCEPSLICMP") > 0 ? ValorCero("IBCEPSLICMP") : 0);
            decimal dIBCAfpLicMP = (ValorCero("IBCAFPLICMP") > 0 ? ValorCero("IBCAFPLICMP") : 0);
            decimal dIBCCcfLicMP = (ValorCero("IBCCCFLICMP") > 0 ? ValorCero("IBCCCFLICMP") : 0);
            decimal dIBCArpLicMP = (ValorCero("IBCARPLICMP") > 0 ? ValorCero("IBCARPLICMP") : 0);
            decimal dIBCOtrosLicMP = (ValorCero("IBCOTROSLICMP") > 0 ? ValorCero("IBCOTROSLICMP") : 0);
            decimal dAPSLicMP = (ValorCero("APSLICMP") > 0 ? ValorCero("APSLICMP") : 0);
            decimal dAESLicMP = (ValorCero("AESLICMP") > 0 ? ValorCero("AESLICMP") : 0);
            decimal dAPPLicMP = (ValorCero("APPLICMP") > 0 ? ValorCero("APPLICMP") : 0);
            decimal dAEPLicMP = (ValorCero("AEPLICMP") > 0 ? ValorCero("AEPLICMP") : 0);
            decimal dCCFLicMP = (ValorCero("CCFLICMP") > 0 ? ValorCero("CCFLICMP") : 0);
            decimal dSNLicMP = (ValorCero("SNLICMP") > 0 ? ValorCero("SNLICMP") : 0);
            decimal dESLicMP = (ValorCero("ESLICMP") > 0 ? ValorCero("ESLICMP") : 0);
            decimal dITLicMP = (ValorCero("ITLICMP") > 0 ? ValorCero("ITLICMP") : 0);
            decimal dBFLicMP = (ValorCero("BFLICMP") > 0 ? ValorCero("BFLICMP") : 0);
            decimal dFSPL = (ValorCero("FSPL") > 0 ? ValorCero("FSPL") : 0);
            decimal dFSUL = (ValorCero("FSUL") > 0 ? ValorCero("FSUL") : 0);
            decimal dIBCOtrosLicSan = (ValorCero("IBCOTROSLICSAN") > 0 ? ValorCero("IBCOTROSLICSAN") : 0);
            decimal dIBCOtrosComis = (ValorCero("IBCOTROSCOMIS") > 0 ? ValorCero("IBCOTROSCOMIS") : 0);

            object oFechaIniLR = DBNull.Value;
            object oFechaFinLR = DBNull.Value;
            decimal dDiasLR = 0;
            decimal dIBCEpsLR = 0;
            decimal dIBCAfpLR = 0;
            decimal dIBCCcfLR = 0;
            decimal dAPSLR = 0;
            decimal dAESLR = 0;
            decimal dAPPLR = 0;
            decimal dAEPLR = 0;
            decimal dCCFLR = 0;
            decimal dSNLR = 0;
            decimal dESLR = 0;
            decimal dITLR = 0;
            decimal dBFLR = 0;
            decimal dIBCArpLR = 0;
            decimal dIBCOtrosLR = 0;
            decimal dFSPVLR = 0;
            decimal dFSUVLR = 0;
            // The LR amounts and dates are read only when DIASLR is nonzero. The start moves up to
            // dFechaIni when earlier, the end moves down to dFechaFin when later, and a missing
            // end becomes dFechaFin. A failed lookup or parse leaves DBNull.
            String sLicRem = (ValorCero("DIASLR") != 0 ? "L" : " ");
            if (!String.IsNullOrWhiteSpace(sLicRem))
            {
                dDiasLR = (ValorCero("DIASLR") > 0 ? ValorCero("DIASLR") : 0);
                dIBCEpsLR = (ValorCero("IBCEPSLR") > 0 ? ValorCero("IBCEPSLR") : 0);
                dIBCAfpLR = (ValorCero("IBCAFPLR") > 0 ? ValorCero("IBCAFPLR") : 0);
                dIBCCcfLR = (ValorCero("IBCCCFLR") > 0 ? ValorCero("IBCCCFLR") : 0);
                dIBCArpLR = (ValorCero("IBCARPLR") > 0 ? ValorCero("IBCARPLR") : 0);
                dIBCOtrosLR = (ValorCero("IBCOTROSLR") > 0 ? ValorCero("IBCOTROSLR") : 0);
                dAPSLR = (ValorCero("APSLR") > 0 ? ValorCero("APSLR") : 0);
                dAESLR = (ValorCero("AESLR") > 0 ? ValorCero("AESLR") : 0);
                dAPPLR = (ValorCero("APPLR") > 0 ? ValorCero("APPLR") : 0);
                dAEPLR = (ValorCero("AEPLR") > 0 ? ValorCero("AEPLR") : 0);
                dCCFLR = (ValorCero("CCFLR") > 0 ? ValorCero("CCFLR") : 0);
                dSNLR = (ValorCero("SNLR") > 0 ? ValorCero("SNLR") : 0);
                dESLR = (ValorCero("ESLR") > 0 ? ValorCero("ESLR") : 0);
                dITLR = (ValorCero("ITLR") > 0 ? ValorCero("ITLR") : 0);
                dBFLR = (ValorCero("BFLR") > 0 ? ValorCero("BFLR") : 0);
                dFSPVLR = (ValorCero("FSPVLR") > 0 ? ValorCero("FSPVLR") : 0);
                dFSUVLR = (ValorCero("FSUVLR") > 0 ? ValorCero("FSUVLR") : 0);
                try
                {
                    oFechaIniLR = String.IsNullOrWhiteSpace(sLicRem) ? DBNull.Value : (object)bdFia.ObtenerFechaIniVinculacionLR("FIACNCDIASLR", NumVinculacion, dFechaIni, dFechaFin, sPeriodo, iGrupoProcedencia, iCodPlanillaTipo);
                    if (oFechaIniLR != DBNull.Value)
                    {
                        if (oFechaIniLR.GetType() == typeof(DateTime))
                            oFechaIniLR = ((DateTime)oFechaIniLR < dFechaIni ? dFechaIni : (DateTime)oFechaIniLR);
                    }
                }
                catch (Exception) { }
                try
                {
                    oFechaFinLR = String.IsNullOrWhiteSpace(sLicRem) ? DBNull.Value : (object)bdFia.ObtenerFechaFinVinculacionLR("FIACNCDIASLR", NumVinculacion, dFechaIni, dFechaFin, sPeriodo, iGrupoProcedencia, iCodPlanillaTipo, DateTime.Parse(oFechaIniLR.ToString()));
                    if (oFechaFinLR != DBNull.Value)
                    {
                        if (oFechaFinLR.GetType() == typeof(DateTime))
                            oFechaFinLR = ((DateTime)oFechaFinLR < dFechaFin ? (DateTime)oFechaFinLR : dFechaFin);
                    }
                    else
                        oFechaFinLR = dFechaFin;
                }
                catch (Exception) { }
            }

            // Pensioners of types 4, 7, 11 and 14 also need a nonzero AFP rate and a nonzero AOP
            // amount.
            if (BaseGrupo == 1)
            {
                dTipoPension = bdFia.ObtenerTipoPension(CodEmpleado);
                if (dTipoPension == 4 || dTipoPension == 7 || dTipoPension == 11 || dTipoPension == 14)
                {
                    if (dTarifaAfp == 0 || dAOP == 0)
                        throw new ApplicationException("Empleado sin Afiliacion a fondo, CodEmpleado=" + CodEmpleado.ToString());
                }
            }
            // Group 2 carries no EPS or ARP bases for vacations, incapacity or LICMP.
            if (BaseGrupo == 2)
            {
                dIBCEpsVac = 0;
                dIBCEpsIncap = 0;
                dIBCEpsLicMP = 0;
                dIBCArpVac = 0;
                dIBCArpIncap = 0;
                dIBCArpLicMP = 0;
            }

            // The AFP summary covers groups 0 and 1 only. V1 is AOP plus its SLN, incapacity,
            // LICMP, vacation and LR parts; V2 and V3 are VEP and VPP; V4 is the FSP parts and V5
            // the FSU and ASP parts. It runs before the ExtranjeroNoPension block further down,
            // which zeroes these amounts only in the detail.
            if (!(BaseGrupo == 2))
            {
                if (!(BaseGrupo == 3))
                {
                    if (vTerAfp != DBNull.Value)
                        AgregarResumen("Afp", vTerAfp.ToString(), dAOP + dAPSLN + dAPPIncap + dAEPIncap + dAPPLicMP + dAEPLicMP + dAPPVac + dAEPVac + dAPPLR + dAEPLR, dVEP, dVPP, dFSP + dFSPV + dFSPL + dFSPI + dFSPVLR, dFSU + dASP + dFSUV + dFSUL + dFSUI + dFSUVLR);
                }
            }

            decimal dAOS = ValorCero("AOS");
            decimal dUPC;
            // UPC is taken only for pensioners.
            if (BaseGrupo == 1)
                dUPC = ValorCero("UPC");
            else
                dUPC = 0;
            decimal dVIG = ValorCero("VIG");
            decimal dMAT = ValorCero("MAT");
            // EPS summary for groups other than 3. V1 is AOS plus its SLN and absence parts, V2 is
            // UPC, V3 is VIG and V4 is MAT, and Generar later nets them as V1 + V2 - V3 - V4.
            if (!(BaseGrupo == 3))
            {
                if (vTerEps != DBNull.Value)
                    AgregarResumen("Eps", vTerEps.ToString(), dAOS + dASSLN + dAPSIncap + dAESIncap + dAPSLicMP + dAESLicMP + dAPSVac + dAESVac + dAESLR + dAPSLR, dUPC, dVIG, dMAT, 0);
            }

            dAOR = (BaseGrupo == 2 ? 0 : ValorCero("AOR"));
            decimal dVIR = ValorCero("VIR");
            if (!(BaseGrupo == 2))
            {
                // The ARP summary is keyed by the company ARP third party vmTerArp, not by the
                // employee's vTerArp; V1 is AOR and V2 is VIR.
                if (vmTerArp != DBNull.Value)
                    AgregarResumen("Arp", vmTerArp.ToString(), dAOR, dVIR, 0, 0, 0);
                // The risk group goes into the detail only outside group 2; group 2 sends 0.
                dCodGrupoRiesgoArp = rPlanta.CodGrupoRiesgo;
            }

            decimal dCCF = ValorCero("CCF");
            // Cotizante type 19 without a positive CCF amount sends no caja code.
            if (dCCF <= 0 && dTipoCotizante == 19)
                oCodTercero3 = DBNull.Value;
            if (!(BaseGrupo == 3))
            {
                if (vTerCcf != DBNull.Value)
                    AgregarResumen("Ccf", vTerCcf.ToString(), dCCF + dCCFIncap + dCCFLicMP + dCCFVac + dCCFLR, 0, 0, 0, 0);
            }

            decimal dSEN = ValorCero("SEN");
            if (!(BaseGrupo == 3))
            {
                if (vTerSena != DBNull.Value)
                    AgregarResumen("Sena", vTerSena.ToString(), dSEN + dSNIncap + dSNLicMP + dSNVac + dSNLR, 0, 0, 0, 0);
            }

            decimal dICB = ValorCero("ICB");
            if (!(BaseGrupo == 3))
            {
                if (vTerIcbf != DBNull.Value)
                    AgregarResumen("Icbf", vTerIcbf.ToString(), dICB + dBFIncap + dBFLicMP + dBFVac + dBFLR, 0, 0, 0, 0);
            }

            decimal dESP = ValorCero("ESP");
            if (!(BaseGrupo == 3))
            {
                if (vTerEsap != DBNull.Value)
                    AgregarResumen("Esap", vTerEsap.ToString(), dESP + dESIncap + dESLicMP + dESVac + dESLR, 0, 0, 0, 0);
            }

            decimal dMEN = ValorCero("MEN");
            object oCodCiudad = bdFia.ParametroCodCiudad(NumVinculacion, dFechaIni, dFechaFin);
            if (!(BaseGrupo == 3))
            {
                if (vTerMen != DBNull.Value)
                    AgregarResumen("Men", vTerMen.ToString(), dMEN + dITIncap + dITLicMP + dITVac + dITLR, 0, 0, 0, 0);
            }

            // Rates copied for the detail. The ARP rate is 0 for type 12 outside group 2, and the
            // exoneration test below sets the SENA and ICBF rates again.
            object oTarifaCcf = vTarifaCcf;
            object oTarifaSena = vTarifaSena;
            object oTarifaIcbf = vTarifaIcbf;
            object oTarifaEsap = vTarifaEsap;
            object oTarifaMen = vTarifaMen;
            object oTarifaArp = vTarifaArp;
            if (!(BaseGrupo == 2))
            {
                if (dTipoCotizante == 12)
                    oTarifaArp = 0;
            }

            // EPS rate: pensioners read it for their link. In other groups except 3, a resident
            // uses PSEMP when exonerated from health and PREPS otherwise, someone abroad with EPS
            // uses PREPR, and someone abroad without EPS gets no EPS code and rate 0. Group 3
            // never sends EPS. A ResideEnElExterior value other than N or S keeps the rate already
            // held.
            if (BaseGrupo == 1)
            {
                vTarifaEps = bdFia.DevolverTarifaEpsPensionados(NumVinculacion, dFechaIni, dFechaFin);
            }
            else
            {
                if (!(BaseGrupo == 3))
                {
                    if (ResideEnElExterior == "N")
                    {
                        ObtenerValorTarifaEps(int.Parse(rPlanta.CodEsquema.ToString()), (sExoneradoSalud == "S" ? cVarPsEMP : cVarPrEps));
                    }
                    if (ResideEnElExterior == "S")
                    {
                        if (ResExtConEps == "S")
                            ObtenerValorTarifaEps(int.Parse(rPlanta.CodEsquema.ToString()), cVarPrEPR);
                        else
                        {
                            oCodTercero1 = DBNull.Value;
                            vTarifaEps = 0d;
                        }
                    }
                }
                else
                {
                    oCodTercero1 = DBNull.Value;
                    vTarifaEps = 0d;
                }
            }

            // Any COM days set the COM novelty to C.
            if (dDiasCOM != 0)
                vNovPagoCom = "C";

            // With the X flag, the SLN health rate comes from PRSSLN, or is 0 when configuration
            // 1162 is S and the employee is exonerated from health. The SLN AFP rate comes from
            // PRPSLN, except for subtypes 1 and 4, which get 0. Without the flag both SLN rates
            // are 0, and outside group 2 an exonerated employee under that configuration reloads
            // the EPS rate from PSEMP.
            if (vDiasCompSalud == "X")
            {
                if (sConfExoneracion == "S" && sExoneradoSalud == "S")
                    vEpsTarifaSLN = 0;
                else
                    ObtenerValorTarifaEpsSLN(int.Parse(rPlanta.CodEsquema.ToString()), cVarPrSSLN);

                if (CodSubtipoCotizante != 1 && CodSubtipoCotizante != 4)
                    ObtenerValorTarifaAFPSLN(int.Parse(rPlanta.CodEsquema.ToString()), cVarPrPSLN);
                else
                    vAfpTarifaSLN = 0;
            }
            else
            {
                if (sExoneradoSalud == "S" && sConfExoneracion == "S" && !(BaseGrupo == 2))
                    ObtenerValorTarifaExoSalud(int.Parse(rPlanta.CodEsquema.ToString()), cVarPsEMP);
                vEpsTarifaSLN = 0;
                vAfpTarifaSLN = 0;
            }

            // Exonerated employees send SENA and ICBF rates of 0.
            if (sExonerado == "S")
            {
                oTarifaSena = 0d;
                oTarifaIcbf = 0d;
            }
            else
            {
                oTarifaSena = vTarifaSena;
                oTarifaIcbf = vTarifaIcbf;
            }

            // A full 30 COM days zeroes the SLN amounts and bases.
            if (dDiasCOM == 30)
            {
                dASSLN = 0;
                dAPSLN = 0;
                dISSLN = 0;
                dIPSLN = 0;
            }

            // Saved after every change to vTerEps, so GenerarBeneficiariosEmpleado uses the final
            // EPS third party.
            oCodTerceroEPS = vTerEps;

            String sIndicadorESI = (ValorCero("ESI") != 0 ? "X" : " ");
            // On planilla 1 and group 0, the ESI indicator is X when there is an ESI amount, V
            // when the contracting level is listed in configuration 6260, and F for types other
            // than 19 and 12. In every other case it stays blank.
            if (iCodPlanillaTipo.Equals(1) && BaseGrupo.Equals(0))
            {
                bool bNivelConfigurado = false;
                string sNivelesContratacion = Motor.LeerConfiguracion(6260, "0");
                string[] vNivelesContratacion = sNivelesContratacion.Split(new char[] { ',' });
                foreach (string Nivel in vNivelesContratacion)
                {
                    if (rPlanta.CodNivelContratacion.ToString() == Nivel)
                        bNivelConfigurado = true;
                }
                if (ValorCero("ESI") != 0)
                    sIndicadorESI = "X";
                else if (bNivelConfigurado)
                    sIndicadorESI = "V";
                else if (dTipoCotizante != 19 && dTipoCotizante != 12)
                    sIndicadorESI = "F";
            }

            // Group 2 sends no EPS or SLN rates.
            if (BaseGrupo == 2)
            {
                vEpsTarifaSLN = 0;
                vAfpTarifaSLN = 0;
                vTarifaEps = 0d;
            }

            // The combination of planilla 1, group 0, scheme group 1 and subtype 1 sends no
            // pension days, base, rate or AOP.
            if (iCodPlanillaTipo.Equals(1) && BaseGrupo.Equals(0) && GrupoEsquema.Equals(1) && SubTipoCotizante.Equals(1m))
            {
                dDiasPension = 0;
                dIBCPension = 0;
                dTarifaAfp = 0;
                dAOP = 0;
            }

            String sExtranjeroNoPension;
            // Employees flagged S send X and have every pension amount, base and rate zeroed in
            // the detail; the AFP summary above is unaffected.
            if (ExtranjeroNoPension == "S")
            {
                sExtranjeroNoPension = "X";
                dDiasPension = 0;
                dIBCPension = 0;
                dTarifaAfp = 0;
                dAOP = 0;
                dVEP = 0;
                dNRP = 0;
                dTotalPension = 0;
                dFSP = 0;
                dFSU = 0;
                dAEP = 0;
                dAPP = 0;
                dIBCAfpIncap = 0;
                dAPPIncap = 0;
                dAEPIncap = 0;
                dIBCAfpLicMP = 0;
                dAPPLicMP = 0;
                dAEPLicMP = 0;
                dIBCAfpVac = 0;
                dIBCAfpLR = 0;
                dAPSLN = 0;
                dIPSLN = 0;
                dFSPL = 0;
                dFSUL = 0;
                vAfpTarifaSLN = 0;
                dIPCOM = 0;
                dFSPVLR = 0;
                dFSUVLR = 0;
                dFSPV = 0;
                dFSUV = 0;
                dFSPI = 0;
                dFSUI = 0;
                dAPPVac = 0;
                dAEPVac = 0;
            }
            else
                sExtranjeroNoPension = " ";

            // Planilla type 3 sends no negative amounts. Its retirement flag and end date come
            // from ParametroNovRetN and the retirement date instead.
            if (iCodPlanillaTipo == 3)
            {
                if (dIBCPension < 0) dIBCPension = 0;
                if (dIBCSalud < 0) dIBCSalud = 0;
                if (dIBCRiesgo < 0) dIBCRiesgo = 0;
                if (dIBC < 0) dIBC = 0;
                if (dIBG < 0) dIBG = 0;
                if (dAOP < 0) dAOP = 0;
                if (dVEP < 0) dVEP = 0;
                if (dVPP < 0) dVPP = 0;
                if (dTotalPension < 0) dTotalPension = 0;
                if (dFSP < 0) dFSP = 0;
                if (dNRP < 0) dNRP = 0;
                if (dAOS < 0) dAOS = 0;
                if (dUPC < 0) dUPC = 0;
                if (dVIG < 0) dVIG = 0;
                if (dMAT < 0) dMAT = 0;
                if (dAOR < 0) dAOR = 0;
                if (dCCF < 0) dCCF = 0;
                if (dSEN < 0) dSEN = 0;
                if (dICB < 0) dICB = 0;
                if (dESP < 0) dESP = 0;
                if (dMEN < 0) dMEN = 0;
                if (dVIR < 0) dVIR = 0;
                if (dFSU < 0) dFSU = 0;
                if (dAEP < 0) dAEP = 0;
                if (dAPP < 0) dAPP = 0;
                if (dAES < 0) dAES = 0;
                if (dAPS < 0) dAPS = 0;
                if (dASP < 0) dASP = 0;

                vParLiquidacion = bdFia.ParametroNovRetN(NumVinculacion, dFechaIni, dFechaFin);
                if (vParLiquidacion == "X")
                {
                    oFechaFin = Fecha.ParseFecha(bdFia.ObtenerFechaRetiro(NumVinculacion).ToShortDateString());
                }
            }

            // Progress text per link, sent with 0%.
            prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", "Insertando Fia Detalle Vinculacion " + NumVinculacion,0);
                        
            object FechaIniSLN = DBNull.Value;
            object FechaFinSLN = DBNull.Value;
            object FechaIniCom = DBNull.Value;
            object FechaFinCom = DBNull.Value;

            // COM dates: the start moves up to dFechaIni when earlier, the end moves down to
            // dFechaFin when later, and a start without an end gets dFechaFin. A failed lookup or
            // parse leaves DBNull.
            if (dDiasCOM != 0)
            {
                try
                {
                    FechaIniCom = String.IsNullOrWhiteSpace(vNovPagoCom) ? DBNull.Value : (object)bdFia.ObtenerFechaIniVinculacion("FIACNCDCOM", NumVinculacion, dFechaIni, dFechaFin, sPeriodo, iGrupoProcedencia, iCodPlanillaTipo);
                    if (FechaIniCom != DBNull.Value)
                        FechaIniCom = ((DateTime)FechaIniCom < dFechaIni ? dFechaIni : FechaIniCom);

                }
                catch (Exception) { }
                try
                {
                    FechaFinCom = String.IsNullOrWhiteSpace(vNovPagoCom) ? DBNull.Value : (object)bdFia.ObtenerFechaFinVinculacion("FIACNCDCOM", NumVinculacion, dFechaIni, dFechaFin, sPeriodo, iGrupoProcedencia, iCodPlanillaTipo, DateTime.Parse(FechaIniCom.ToString()));
                    if (FechaFinCom != DBNull.Value)
                        FechaFinCom = ((DateTime)FechaFinCom < dFechaFin ? (DateTime)FechaFinCom : dFechaFin);
                    else if (FechaIniCom != DBNull.Value)
                        FechaFinCom = dFechaFin;

                }
                catch (Exception) { }
            }
            // SLN dates are clamped the same way and are looked up only when the SLN flag is S or
            // X.
            if (dDiasSLN != 0)
            {
                try
                {
                    FechaIniSLN = String.IsNullOrWhiteSpace(vDiasCompSalud) ? DBNull.Value : ((object)bdFia.ObtenerFechaIniVinculacion("FIACNCDSLN", NumVinculacion, dFechaIni, dFechaFin, sPeriodo, iGrupoProcedencia, iCodPlanillaTipo));
                    if (FechaIniSLN != DBNull.Value)
                        FechaIniSLN = ((DateTime)FechaIniSLN < dFechaIni ? dFechaIni : FechaIniSLN);
                }
                catch (Exception) { }
                try
                {
                    FechaFinSLN = String.IsNullOrWhiteSpace(vDiasCompSalud) ? DBNull.Value : (object)bdFia.ObtenerFechaFinVinculacion("FIACNCDSLN", NumVinculacion, dFechaIni, dFechaFin, sPeriodo, iGrupoProcedencia, iCodPlanillaTipo, DateTime.Parse(FechaIniSLN.ToString()));
                    if (FechaFinSLN != DBNull.Value)
                        FechaFinSLN = ((DateTime)FechaFinSLN < dFechaFin ? (DateTime)FechaFinSLN : dFechaFin);
                    else if (FechaIniSLN != DBNull.Value)
                        FechaFinSLN = dFechaFin;

                }
                catch (Exception) { }
            }

            // Incapacity dates follow the flag. The start moves up to dFechaIni, the end moves
            // down to dFechaFin, and a start without an end gets dFechaFin. A value that is not a
            // DateTime fails the cast and is kept as returned.
            object FechaIniAus = String.IsNullOrWhiteSpace(vParIncapacidad) ? DBNull.Value : (object)bdFia.ObtenerFechaIniAusencia("FIACNCDIASINCAP", NumVinculacion, dFechaIni, dFechaFin, sPeriodo, iGrupoProcedencia, iCodPlanillaTipo);
            try
            {
                if (FechaIniAus != DBNull.Value)
                {
                    DateTime dtTmp = (DateTime)FechaIniAus;
                    FechaIniAus = (dtTmp < dFechaIni ? dFechaIni : dtTmp);
                }
            }
            catch (Exception) { }
            object FechaFinAus = String.IsNullOrWhiteSpace(vParIncapacidad) ? DBNull.Value : (object)bdFia.ObtenerFechaFinAusencia("FIACNCDIASINCAP", NumVinculacion, dFechaIni, dFechaFin, sPeriodo, iGrupoProcedencia, iCodPlanillaTipo);
            if (FechaFinAus != DBNull.Value)
            {
                try
                {
                    DateTime dtTmp = (DateTime)FechaFinAus;
                    FechaFinAus = (dtTmp > dFechaFin ? dFechaFin : dtTmp);
                }
                catch (Exception) { }
            }
            else if (FechaIniAus != DBNull.Value) FechaFinAus = dFechaFin;

            // LICMP dates are clamped the same way, but a start without an end leaves the end as
            // DBNull.
            object FechaIniLMA = String.IsNullOrWhiteSpace(vLMA) ? DBNull.Value : (object)bdFia.ObtenerFechaIniAusencia("FIACNCDIASLICMP", NumVinculacion, dFechaIni, dFechaFin, sPeriodo, iGrupoProcedencia, iCodPlanillaTipo);
            try
            {
                if (FechaIniLMA != DBNull.Value)
                {
                    DateTime dtTmp = (DateTime)FechaIniLMA;
                    FechaIniLMA = (dtTmp < dFechaIni ? dFechaIni : dtTmp);
                }
            }
            catch (Exception) { }
            
            object FechaFinLMA = String.IsNullOrWhiteSpace(vLMA) ? DBNull.Value : (object)bdFia.ObtenerFechaFinAusencia("FIACNCDIASLICMP", NumVinculacion, dFechaIni, dFechaFin, sPeriodo, iGrupoProcedencia, iCodPlanillaTipo);
            if (FechaFinLMA != DBNull.Value)
            {
                try
                {
                    DateTime dtTmp = (DateTime)FechaFinLMA;
                    FechaFinLMA = (dtTmp > dFechaFin ? dFechaFin : dtTmp);
                }
                catch (Exception) { }
            }

            object FechaIniSV = DBNull.Value;
            object FechaFinSV = DBNull.Value;

            // Vacation dates are set only when the vacation-difference flag is X.
            if (!String.IsNullOrWhiteSpace(vDifAusentismo))
            {
                if (BaseGrupo == 2)
                {
                    // For group 2, the month part of sPeriodo ("202406" gives "06") selects a
                    // variable code through an alias. That code's date alias, read as dd/MM/yyyy
                    // in es-CO, starts the range, and the day count ends it: 15/06/2024 with 10
                    // days gives 15/06 to 24/06.
                    string CodVariable = bdFia.ObtenerValorAlias("MESESVACDOCENTE", sPeriodo.Remove(0, 4));
                    if (CodVariable != "")
                    {
                        string Fecha = bdFia.ObtenerValorAlias("FECHAVACDOCENTE", CodVariable);
                        DateTime fechaConvertida = DateTime.Now;
                        decimal numDias = bdFia.ObtenerValorVacDocente(CodVariable);
                        if (!String.IsNullOrWhiteSpace(Fecha) && DateTime.TryParseExact(Fecha, "dd/MM/yyyy",
                                              (IFormatProvider)
                                              new System.Globalization.CultureInfo
                                                        ("es-CO"), System.Globalization.DateTimeStyles.None,
                                              out fechaConvertida))
                        {
                            FechaIniSV = fechaConvertida;
                            FechaFinSV = fechaConvertida.AddDays(Convert.ToDouble(numDias) - 1);
                        }
                        else
                        {
                            // Without a readable date, DIJUN and DIDIC place the days at the end
                            // of the window, and DIJUL and DIENE at its start. In a window ending
                            // on the 30th, 10 days run from the 21st to the 30th. Other codes
                            // leave both dates DBNull.
                            if (CodVariable == "DIJUN" || CodVariable == "DIDIC")
                            {
                                FechaIniSV = dFechaFin.AddDays(-(double.Parse(numDias.ToString()))+1);
                                FechaFinSV = dFechaFin;
                            }
                            else if (CodVariable == "DIJUL" || CodVariable == "DIENE")
                            {
                                FechaIniSV = dFechaIni;
                                FechaFinSV = dFechaIni.AddDays(double.Parse(numDias.ToString())-1);
                            }
                        }
                    }
                }
                else
                {
                    // Other groups read the vacation dates from the concept data, clamped to the
                    // window.
                    FechaIniSV = bdFia.ObtenerFechaIniVacaciones("FIACNCDIASVAC", NumVinculacion, sPeriodo, iGrupoProcedencia, iCodPlanillaTipo, dFechaIni, dFechaFin);
                    try
                    {
                        if (FechaIniSV != DBNull.Value)
                        {
                            if ((DateTime)FechaIniSV < dFechaIni) FechaIniSV = dFechaIni;
                        }
                    }
                    catch (Exception) { }
                    FechaFinSV = bdFia.ObtenerFechaFinVacaciones("FIACNCDIASVAC", NumVinculacion, sPeriodo, iGrupoProcedencia, iCodPlanillaTipo, dFechaIni, dFechaFin);
                    if (FechaFinSV != DBNull.Value)
                    {
                        DateTime dFin = DateTime.MinValue;
                        try
                        {
                            dFin = DateTime.Parse(FechaFinSV.ToString());
                            FechaFinSV = (dFin > dFechaFin ? dFechaFin : dFin);
                        }
                        catch (Exception) { }
                    }
                }
            }

            // VCT novelty dates are reparsed with Fecha.ParseFecha, and a flagged novelty without
            // an end date ends at dFechaFin.
            object FechaIniNov = string.IsNullOrWhiteSpace(vParVct) ? DBNull.Value : (object)bdFia.ObtenerFechaIniNovVct(NumVinculacion, dFechaIni, dFechaFin);
            try { if (FechaIniNov != DBNull.Value) FechaIniNov = Fecha.ParseFecha(FechaIniNov.ToString()); } catch (Exception) { }
            object FechaFinNov = String.IsNullOrWhiteSpace(vParVct) ? DBNull.Value : (object)bdFia.ObtenerFechaFinNovVct(NumVinculacion, dFechaIni, dFechaFin);
            try
            {
                if (FechaFinNov != DBNull.Value)
                    FechaFinNov = Fecha.ParseFecha(FechaFinNov.ToString());
                else if (!String.IsNullOrWhiteSpace(vParVct))
                    FechaFinNov = dFechaFin;
            }
            catch (Exception) { }

            // A decimal's ToString is never blank, so both IRP lookups run for every employee,
            // even with zero IRP days. The start moves up to dFechaIni, and when a start exists
            // the end moves down to dFechaFin.
            object FechaIniIRP = String.IsNullOrWhiteSpace(dDiasIRP.ToString()) ? DBNull.Value : (object)bdFia.ObtenerFechaIniAusencia("FIACNCIRP", NumVinculacion, dFechaIni, dFechaFin, sPeriodo, iGrupoProcedencia, iCodPlanillaTipo);
            try
            {
                if (FechaIniIRP != DBNull.Value)
                {
                    DateTime dtTmp = DateTime.Parse(FechaIniIRP.ToString());
                    FechaIniIRP = (dtTmp < dFechaIni ? dFechaIni : Fecha.ParseFecha(FechaIniIRP.ToString()));
                }
            }
            catch (Exception) { }
            object FechaFinIRP = String.IsNullOrWhiteSpace(dDiasIRP.ToString()) ? DBNull.Value : (object)bdFia.ObtenerFechaFinAusencia("FIACNCIRP", NumVinculacion, dFechaIni, dFechaFin, sPeriodo, iGrupoProcedencia, iCodPlanillaTipo);
            if (FechaIniIRP != DBNull.Value)
            {
                try
                {
                    DateTime dtTmp = DateTime.Parse(FechaFinIRP.ToString());
                    FechaFinIRP = (dtTmp > dFechaFin ? dFechaFin : dtTmp);
                }
                catch (Exception) { }
            }
            // Only a positive IBCOTROS is sent; anything else becomes 0.
            object oIBCOTROS = (ValorCero("IBCOTROS") > decimal.Zero ? (object)ValorCero("IBCOTROS") : (object)0);

            decimal dIBCOtros = decimal.Parse(oIBCOTROS.ToString());

            decimal dAuxTrans = 0;
            // DLAB times the link's hours, divided by 30 and rounded half away from zero: 10 and 8
            // give 80 / 30 = 2.67, sent as 3. Group 3 sends 0.
            decimal iHorasT = decimal.Parse(bdFia.ObtenerHorasTrabEmpleado(NumVinculacion, VinculacionDet));
            if (BaseGrupo != 3)
            {
                dAuxTrans = (dDLAB * iHorasT);
                dAuxTrans = (dAuxTrans / 30);
                dAuxTrans = Math.Round(dAuxTrans, MidpointRounding.AwayFromZero);
            }

            object FechaRadExt = DBNull.Value;
            decimal MesesAlDia1 = default(decimal);
            decimal TotMesesAlDia = default(decimal);
            // Pensioners abroad send the date from ObtenerFechaRadicacionExterior as short date
            // text; MESAD and TOTMESAD are sent only for pensioners.
            if (BaseGrupo == 1)
            {
                FechaRadExt = ResideEnElExterior != "S" ? DBNull.Value : (object)bdFia.ObtenerFechaRadicacionExterior(NumVinculacion, dFechaIni, dFechaFin);
                try { if (FechaRadExt != DBNull.Value) { if (FechaRadExt.GetType() == typeof(DateTime)) FechaRadExt = ((DateTime)FechaRadExt).ToShortDateString(); } } catch (Exception) { }
                MesesAlDia1 = ValorCero("MESAD") > 0 ? ValorCero("MESAD") : 0;
                TotMesesAlDia = ValorCero("TOTMESAD") > 0 ? ValorCero("TOTMESAD") : 0;
            }

            // Computed for each employee; it reads the configuration every time and throws when
            // configuration 6428 is empty.
            string ActEconomica = ObtenerActividadEconomica(NumVinculacion, VinculacionDet,CodEmpleado,BaseGrupo);

            // Arguments are positional and must stay in the data layer's order. The DBNull and
            // fixed-text arguments are the same for every detail.
            bdFia.insertarDatosFiatDet_tcl(sPeriodo, iSecFormulario, NumVinculacion, CodEmpleado, vTerEps, vTerAfp, vTerArp, vTerCcf, vTerSena, vTerIcbf, vTerEsap, vTerMen,
                "P", lSecDetalle, dTipoCotizante,
                vParFechaIngreso, vParLiquidacion, sNov_Eps, vParTrasladoEps, sNov_Afv, vParTrasladoAfp, sPlaVac, vCorrecciones, vParVst, vDiasCompSalud,
                vNovPagoCom, vParIncapacidad, vLMA, vDifAusentismo, vAusenEntePublico, vParVct, dDiasIRP,
                oCodTercero2, oCodTercero7, oCodTercero1, oCodTercero8, oCodTercero3,
                dDiasPension, dDiasSalud, dDiasCaja, dDiasRiesgo, dDiasDFS, dBasico, dIBCPension, dIBCSalud, dIBCRiesgo, dIBC, dIBG,
                dTarifaAfp, dAOP, dVEP, dVPP, dTotalPension, dFSP, dFSU, dASP, dNRP,
                decimal.Parse(vTarifaEps.ToString()), dAOS, dUPC, DBNull.Value, dVIG, DBNull.Value, dMAT,
                decimal.Parse(oTarifaArp.ToString()), dCodGrupoRiesgoArp, dAOR, dVIR,
                decimal.Parse(oTarifaCcf.ToString()), dCCF,
                decimal.Parse(oTarifaSena.ToString()), dSEN,
                decimal.Parse(oTarifaIcbf.ToString()), dICB,
                decimal.Parse(oTarifaEsap.ToString()), dESP,
                oTarifaMen, dMEN, oCodCiudad, dAEP, dAPP, dAES, dAPS, SubTipoCotizante, sIndicadorESI,
                dDiasSLN, dISSLN, dIPSLN, dDiasCOM, dASSLN, dAPSLN, dDLAB, dIPCOM, dIRCOM, dISCOM, dICCOM, dIRSLN, dCCFSLN,
                sExonerado, decimal.Parse(vEpsTarifaSLN.ToString()), decimal.Parse(vAfpTarifaSLN.ToString()), sExoneradoSalud, CodRiesgoAlias,
                oFechaIni, oFechaFin, oFecha120, FechaIniSLN, FechaFinSLN, FechaIniCom, FechaFinCom, FechaIniAus, FechaFinAus,
                FechaIniLMA, FechaFinLMA, FechaIniSV, FechaFinSV, FechaIniNov, FechaFinNov, FechaIniIRP, FechaFinIRP, dIBCOtros, dAuxTrans,
                dDiasVac, dIBCEpsVac, dIBCAfpVac, dIBCCcfVac, dAPSVac, dAESVac, dAPPVac, dAEPVac, dCCFVac, dSNVac, dESVac, dITVac, dBFVac,
                dDiasIncap, dIBCEpsIncap, dIBCAfpIncap, dIBCCcfIncap, dAPSIncap, dAESIncap, dAPPIncap, dAEPIncap, dCCFIncap, dSNIncap, dESIncap, dITIncap, dBFIncap,
                dDiasLicMP, dIBCEpsLicMP, dIBCAfpLicMP, dIBCCcfLicMP, dAPSLicMP, dAESLicMP, dAPPLicMP, dAEPLicMP, dCCFLicMP, dSNLicMP, dESLicMP, dITLicMP, dBFLicMP,
                FechaRadExt, MesesAlDia1,
                dIBCArpVac, dIBCArpIncap, dIBCArpLicMP, dIBCOtrosVac, dIBCOtrosIncap, dIBCOtrosLicMP,
                dFSPV, dFSUV, dFSPI, dFSUI, dFSPL, dFSUL, dIBCOtrosLicSan, dIBCOtrosComis,
                sLicRem, oFechaIniLR, oFechaFinLR, dDiasLR, dIBCEpsLR, dIBCAfpLR, dIBCCcfLR, dAPSLR, dAESLR, dAPPLR, dAEPLR, dCCFLR, dSNLR, dESLR, dITLR, dBFLR,
                dIBCArpLR, dIBCOtrosLR, dFSPVLR, dFSUVLR,
                sExtranjeroNoPension, TotMesesAlDia, ActEconomica);
        }
        #endregion

        #region GenerarBeneficiariosEmpleado
        /// <summary>
        /// Writes one record per beneficiary of the employee. Column 0 is the beneficiary code and
        /// column 1 a concept code looked up in the employee's clCNC. A nonzero value is sent as
        /// the UPC discount and added to the EPS summary as V2; a zero value sends DBNull and adds
        /// nothing.
        /// </summary>
        private void GenerarBeneficiariosEmpleado(decimal CodEmpleado, decimal NumVinculacion)
        {
            bdFia.CargarDatosBeneficiariosEmpleado(CodEmpleado);
            DataTable tab = bdFia.TablaBeneficiariosEmpleado;            
            for (int i = 0; i < tab.Rows.Count; i++)
            {
                // dSec only grows within a row, so beneficiary sequences never repeat within a
                // form.
                dSec++;                
                decimal CodBeneficiario = decimal.Parse(tab.Rows[i][0].ToString());
                string CodColeccion = tab.Rows[i][1].ToString();               
                decimal ValDescUPC = ValorCero(CodColeccion);
                object DescUPC;
                if (ValDescUPC !=0)
                    DescUPC = ValDescUPC;
                else
                    DescUPC = DBNull.Value;
                bdFia.InsertarFiaBeneficiarioUPC(sPeriodo, iSecFormulario, CodEmpleado, CodBeneficiario, NumVinculacion, "P", oCodTerceroEPS, DescUPC, dSec);               
                if (oCodTerceroEPS != DBNull.Value)
                {
                    if (DescUPC!=DBNull.Value)
                        AgregarResumen("Eps", oCodTerceroEPS.ToString(), 0, decimal.Parse(DescUPC.ToString()), 0, 0, 0);
                }
            }
        }
        #endregion

        #region Funciones Auxiliares
        /// <summary>
        /// Next period in yyyyMM form: "202411" gives "202412", and "202412" gives "202501".
        /// </summary>
        public string SiguientePeriodo(String Periodo)
        {
            int Ano = int.Parse(Periodo.Substring(0, 4));
            int Mes = int.Parse(Periodo.Substring(4, 2));
            Mes++;
            if (Mes >= 13)
            {
                Mes = 1;
                Ano++;
            }
            return Ano.ToString("0000") + Mes.ToString("00");
        }

        /// <summary>
        /// Smaller of two values; used to cap day counts at 30.
        /// </summary>
        public decimal iMin(decimal x, decimal y)
        {
            return (x < y ? x : y);
        }
        #endregion

        #region Proceso
        /// <summary>
        /// Checks the FIA execution permission, stores the run parameters and creates a new
        /// process-state record, whose id it returns. Call Generar afterwards.
        /// </summary>
        public long IniciarFIA(string sPeriodo, int iModo, int iGrupoEsquema, int iGrupoProcedencia, int iBaseGrupo,  string PeriodoProceso, int CodPlanillaTipo, object SecFormularioRef, bool PlanillaAdicional)
        {
            Motor.Seguridad.Permiso("FIA", "E");

            Periodo = sPeriodo;
            Modo = iModo;
            GrupoEsquema = iGrupoEsquema;
            GrupoProcedencia = iGrupoProcedencia;
            BaseGrupo = iBaseGrupo;
            sPeriodoProceso = PeriodoProceso;
            iCodPlanillaTipo = CodPlanillaTipo;
            oSecFormularioRef = SecFormularioRef;
            bPlanillaAdicional = PlanillaAdicional;

            prcProcesoEstado = new ProcesoEstadoPrc(Motor);
            lCodProcesoEstado = prcProcesoEstado.Nuevo("Formulario Integrado Aportes periodo " + sPeriodo, "FIA");
            prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", "Proceso configurado", 0);
            return lCodProcesoEstado;
        }
        /// <summary>
        /// Same as the other overload, but it reports into the existing process record CodProceso
        /// instead of creating a new one.
        /// </summary>
        public void IniciarFIA(long CodProceso,string sPeriodo, int iModo, int iGrupoEsquema, int iGrupoProcedencia, int iBaseGrupo, string PeriodoProceso, int CodPlanillaTipo, object SecFormularioRef, bool PlanillaAdicional)
        {
            Motor.Seguridad.Permiso("FIA", "E");
            Periodo = sPeriodo;
            Modo = iModo;
            GrupoEsquema = iGrupoEsquema;
            GrupoProcedencia = iGrupoProcedencia;
            BaseGrupo = iBaseGrupo;
            sPeriodoProceso = PeriodoProceso;
            iCodPlanillaTipo = CodPlanillaTipo;
            oSecFormularioRef = SecFormularioRef;
            bPlanillaAdicional = PlanillaAdicional;

            prcProcesoEstado = new ProcesoEstadoPrc(Motor);
            lCodProcesoEstado = CodProceso;
            prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", "Proceso configurado", 0);

        }
        #endregion

        #region Actividad Económica

        /// <summary>
        /// Activity code for the detail. Before the month given by configuration 6428 it is "0";
        /// from then on it is the employee's risk code followed by an activity code. Groups listed
        /// in configuration 6508 try the employee's additional info, then the position, then the
        /// company, then "0", while other groups skip the first step. Example: risk "3" and
        /// activity "1234" give "31234".
        /// </summary>
        public string ObtenerActividadEconomica(decimal NumVinculacion,decimal VinculacionDet,decimal CodEmpleado, int Basegrupo)
        {
            String vActividadEconomica= "0";

            String vConfActivEconomica = Motor.LeerConfiguracion(6428, "");
            if (String.IsNullOrWhiteSpace(vConfActivEconomica)) throw new ApplicationException("Debe configurar la fecha para el manejo de actividad económica. Configuración: 6428");

            String  vListaGruposA= Motor.LeerConfiguracion(6508, "");
            String[] vParametrosGrupos;
         
            vParametrosGrupos = vListaGruposA.Split(new char[] { ',' });
            Boolean bEntroA = false;

            foreach (string Variable in vParametrosGrupos)
            {
                if (Variable == Basegrupo.ToString())
                {
                    bEntroA = true;
                    break;
                }
            }
            
            // Both periods are compared as yyyyMM numbers. A cutoff of 01052024 becomes 202405, so
            // process period 202406 uses the new code and 202404 returns "0".
            Boolean bFormA = Convert.ToInt32(sPeriodoProceso) >= Convert.ToInt32(ObtenerFechaPeriodo(vConfActivEconomica));
            
            if (bFormA)
            {
                String vCodRiesgoEmpledo = bdFia.ObtenerCodRiesgoPorEmpleado(NumVinculacion,VinculacionDet);                
                String vCodCargo = bdFia.ObtenerCodCargo(NumVinculacion, VinculacionDet);
                
                if (bEntroA)
                {
                    String vCodigoActividadEconomica = bdFia.ObtenerActEconomicaCodInfoadicional(CodEmpleado);

                    if (String.IsNullOrWhiteSpace(vCodigoActividadEconomica))
                        vCodigoActividadEconomica = bdFia.ObtenerActividadEconomicaPorCargo(vCodCargo);

                    if (String.IsNullOrWhiteSpace(vCodigoActividadEconomica))
                        vCodigoActividadEconomica = bdFia.ObtenerActividadEconomicaPorEmpresa();

                    if (String.IsNullOrWhiteSpace(vCodigoActividadEconomica))
                        vCodigoActividadEconomica = "0";

                    vActividadEconomica = vCodRiesgoEmpledo + vCodigoActividadEconomica;
                }
                else
                {
                    String vCodigoActividadEconomica = bdFia.ObtenerActividadEconomicaPorCargo(vCodCargo);

                    if (String.IsNullOrWhiteSpace(vCodigoActividadEconomica))
                        vCodigoActividadEconomica = bdFia.ObtenerActividadEconomicaPorEmpresa();

                    if (String.IsNullOrWhiteSpace(vCodigoActividadEconomica))
                        vCodigoActividadEconomica = "0";

                    vActividadEconomica = vCodRiesgoEmpledo + vCodigoActividadEconomica;
                }
            }
            return vActividadEconomica;
        }

        /// <summary>
        /// Turns a ddMMyyyy date into yyyyMM, so 15032024 becomes 202403. Any parse failure is
        /// reported as an ApplicationException naming configuration 6428.
        /// </summary>
        private String ObtenerFechaPeriodo(String fecha)
        {
            try
            {
                DateTime dFecha = DateTime.ParseExact(fecha, "ddMMyyyy", null);
                return dFecha.ToString("yyyyMM");
            }
            catch {
                throw new ApplicationException("La fecha de actividad económica parametrizada en la configuración 6428 no es válida");
            }
        }
        #endregion
    }
}
