/*
 * Writes and reads the rows behind the FIA contribution forms: one totals row per entity type, the
 * form summary, UPC beneficiary rows, and the reservation rows in FiaSecFormulario_TCL that hand
 * out form numbers. Each insert method binds its arguments by name onto a command held in a class
 * field (dcInsAfp, dcInsEps and so on) and runs it, so the values from a call stay on that shared
 * command until the next call overwrites them. The lookup methods build a one-off command and read
 * a single value through Motor.LeerEscalar, passing a default alongside it. Some methods run on
 * the shared cnBD connection and others create their own through Motor.CreateConnection.
 * CargarDatosFIACNC opens cnBD itself and fills the Datos collection from a reader.
 */
using System;
using System.Linq;
using System.Data;
using System.Data.Common;
using EVROLIN.HG.BD;
using EvbeLio.CL.Modelo;
using EvbeLio.PP.Modelo;
using EvbeLio.PE.Modelo;
using EvbeLio.FM.Modelo;

namespace EvbeLio.CL.BD
{
    public partial class FiaBD : BaseBD
    {
        #region Métodos

        /// <summary>
        /// Binds one pension-fund (AFP) totals row onto the shared dcInsAfp command and executes
        /// it. Every parameter is set on each call, so no value carries over from an earlier
        /// insert. Only the two voluntary-contribution amounts pass through VerificarNulos; all
        /// other values are bound exactly as given.
        /// </summary>
        public void insertarDatosTotalAfp_TCL(String sPeriodo, decimal iSecFormulario, decimal iCodTercero
            , decimal iSec, decimal iTotApObligatorio, decimal iTotApVoluntarioEmpleado, decimal iTotApVoluntarioPatrono
            , decimal iTotApFsp, decimal iDiasMora, decimal iIntMoraAportes, decimal iIntMoraFsp, decimal iTotalPagar
            , decimal iTotalAfiliados, decimal iTotApFspSubsistencia, decimal iIntMoraFspSubsistencia)
        {
            Motor.ValorParam(dcInsAfp, "Periodo", sPeriodo);
            Motor.ValorParam(dcInsAfp, "SecFormulario", iSecFormulario);
            Motor.ValorParam(dcInsAfp, "CodTercero", iCodTercero);
            Motor.ValorParam(dcInsAfp, "Sec", iSec);
            Motor.ValorParam(dcInsAfp, "TotApObligatorio", iTotApObligatorio);
            // VerificarNulos turns only an empty string into DBNull.Value. A decimal always prints
            // as digits, so these amounts arrive unchanged; a zero is stored as 0, not as NULL.
            Motor.ValorParam(dcInsAfp, "TotApVoluntarioEmpleado", this.VerificarNulos(iTotApVoluntarioEmpleado));
            Motor.ValorParam(dcInsAfp, "TotApVoluntarioPatrono", this.VerificarNulos(iTotApVoluntarioPatrono));
            Motor.ValorParam(dcInsAfp, "TotApFsp", iTotApFsp);
            Motor.ValorParam(dcInsAfp, "DiasMora", iDiasMora);
            Motor.ValorParam(dcInsAfp, "IntMoraAportes", iIntMoraAportes);
            Motor.ValorParam(dcInsAfp, "IntMoraFsp", iIntMoraFsp);
            Motor.ValorParam(dcInsAfp, "TotalPagar", iTotalPagar);
            Motor.ValorParam(dcInsAfp, "TotalAfiliados", iTotalAfiliados);
            Motor.ValorParam(dcInsAfp, "TotApFspSubsistencia", iTotApFspSubsistencia);
            Motor.ValorParam(dcInsAfp, "IntMoraFspSubsistencia", iIntMoraFspSubsistencia);
            Motor.EjecutarNoQuery(dcInsAfp);
        }

        /// <summary>
        /// Inserts one beneficiary UPC row for an employee's family member under a given form and
        /// Sec. CodTerceroEPS and EPSValorUPC are typed object, so whatever the caller passes,
        /// including DBNull.Value, is bound directly without going through VerificarNulos.
        /// </summary>
        public void InsertarFiaBeneficiarioUPC(String Periodo, decimal SecFormulario, decimal CodEmpleado,
            decimal ConsecutivoFamiliar, decimal NumVinculacion, String Estado, object CodTerceroEPS, 
            object EPSValorUPC, decimal Sec)
        {
            Motor.ValorParam(dcInsFiaBeneficiarioUPC, "Periodo", Periodo);
            Motor.ValorParam(dcInsFiaBeneficiarioUPC, "SecFormulario", SecFormulario);
            Motor.ValorParam(dcInsFiaBeneficiarioUPC, "CodEmpleado", CodEmpleado);
            Motor.ValorParam(dcInsFiaBeneficiarioUPC, "ConsecutivoFamiliar", ConsecutivoFamiliar);
            Motor.ValorParam(dcInsFiaBeneficiarioUPC, "NumVinculacion", NumVinculacion);
            Motor.ValorParam(dcInsFiaBeneficiarioUPC, "Estado", Estado);
            Motor.ValorParam(dcInsFiaBeneficiarioUPC, "CodTerceroEPS", CodTerceroEPS);
            Motor.ValorParam(dcInsFiaBeneficiarioUPC, "EPSValorUPC", EPSValorUPC);
            Motor.ValorParam(dcInsFiaBeneficiarioUPC, "Sec", Sec);
            Motor.EjecutarNoQuery(dcInsFiaBeneficiarioUPC);
        }

        /// <summary>
        /// Inserts the health-provider (EPS) totals row for one third party on a form. It carries
        /// the contribution and UPC totals, the incapacity and maternity-leave authorisations with
        /// their values, late-payment interest, the subtotals before and after the balance in
        /// favour, the FSGS amount and the member count. Every subtotal and total is stored as
        /// supplied; none is recomputed here.
        /// </summary>
        public void insertarDatosFiaTotalEps_TCL(String sPeriodo, decimal iSecFormulario, decimal iCodTercero
            , decimal iSec, decimal iTotApObligatorio, decimal iTotUpc, String sNumAutIncEg, decimal iTotvalorIncEg
            , String sNumAutLicMat, decimal iTotValorLicMat, decimal iNetoAp, decimal iDiasMora, decimal iIntMoraAportes
            , decimal iIntMoraUpc, decimal iSubTotalAp, decimal iSubTotalUpc, String sNumRadSaldoFavor
            , decimal iValorSaldoFavorAp, decimal iValorSaldoFavorUpc, decimal iSubTotalApSF, decimal iSubTotalUpcSF
            , decimal iTotalPagar, decimal iValorFSGS, decimal iTotalAfiliados)
        {
            Motor.ValorParam(dcInsEps, "Periodo", sPeriodo);
            Motor.ValorParam(dcInsEps, "SecFormulario", iSecFormulario);
            Motor.ValorParam(dcInsEps, "CodTercero", iCodTercero);
            Motor.ValorParam(dcInsEps, "Sec", iSec);
            Motor.ValorParam(dcInsEps, "TotApObligatorio", iTotApObligatorio);
            // The authorisation numbers and the filing number are strings, so an empty string is
            // stored as NULL. The decimal amounts wrapped here are never empty text and are stored
            // as given.
            Motor.ValorParam(dcInsEps, "TotUpc", this.VerificarNulos(iTotUpc));
            Motor.ValorParam(dcInsEps, "NumAutIncEg", this.VerificarNulos(sNumAutIncEg));
            Motor.ValorParam(dcInsEps, "TotvalorIncEg", this.VerificarNulos(iTotvalorIncEg));
            Motor.ValorParam(dcInsEps, "NumAutLicMat", this.VerificarNulos(sNumAutLicMat));
            Motor.ValorParam(dcInsEps, "TotValorLicMat", this.VerificarNulos(iTotValorLicMat));
            Motor.ValorParam(dcInsEps, "NetoAp", iNetoAp);
            Motor.ValorParam(dcInsEps, "DiasMora", iDiasMora);
            Motor.ValorParam(dcInsEps, "IntMoraAportes", iIntMoraAportes);
            Motor.ValorParam(dcInsEps, "IntMoraUpc", iIntMoraUpc);
            Motor.ValorParam(dcInsEps, "SubTotalAp", iSubTotalAp);
            Motor.ValorParam(dcInsEps, "SubTotalUpc", iSubTotalUpc);
            Motor.ValorParam(dcInsEps, "NumRadSaldoFavor", this.VerificarNulos(sNumRadSaldoFavor));
            Motor.ValorParam(dcInsEps, "ValorSaldoFavorAp", this.VerificarNulos(iValorSaldoFavorAp));
            Motor.ValorParam(dcInsEps, "ValorSaldoFavorUpc", this.VerificarNulos(iValorSaldoFavorUpc));
            Motor.ValorParam(dcInsEps, "SubTotalApSF", iSubTotalApSF);
            Motor.ValorParam(dcInsEps, "SubTotalUpcSF", iSubTotalUpcSF);
            Motor.ValorParam(dcInsEps, "TotalPagar", iTotalPagar);
            Motor.ValorParam(dcInsEps, "ValorFSGS", iValorFSGS);
            Motor.ValorParam(dcInsEps, "TotalAfiliados", iTotalAfiliados);
            Motor.EjecutarNoQuery(dcInsEps);
        }

        /// <summary>
        /// Inserts the occupational-risk (ARP) totals row. It has the same layout as the EPS row
        /// but without the UPC columns, and adds PagoOtrosRiesgos and ValorFSRP. The string fields
        /// sNumAutInc, sPagoOtrosRiesgos and sNumRadSaldoFavor become NULL when empty.
        /// </summary>
        public void insertarDatosFiaTotalArp_TCL(String sPeriodo, decimal iSecFormulario, decimal iCodTercero
            , decimal iSec, decimal iTotApObligatorio, String sNumAutInc, decimal iTotValorInc
            , String sPagoOtrosRiesgos, decimal iNetoAp, decimal iDiasMora, decimal iIntMoraAportes
            , decimal iSubTotalAp, String sNumRadSaldoFavor, decimal iValorSaldoFavorAp, decimal iTotalPagar
            , decimal iValorFSRP, decimal iTotalAfiliados)
        {
            Motor.ValorParam(dcInsArp, "Periodo", sPeriodo);
            Motor.ValorParam(dcInsArp, "SecFormulario", iSecFormulario);
            Motor.ValorParam(dcInsArp, "CodTercero", iCodTercero);
            Motor.ValorParam(dcInsArp, "Sec", iSec);
            Motor.ValorParam(dcInsArp, "TotApObligatorio", iTotApObligatorio);
            Motor.ValorParam(dcInsArp, "NumAutInc", this.VerificarNulos(sNumAutInc));
            Motor.ValorParam(dcInsArp, "TotValorInc", this.VerificarNulos(iTotValorInc));
            Motor.ValorParam(dcInsArp, "PagoOtrosRiesgos", this.VerificarNulos(sPagoOtrosRiesgos));
            Motor.ValorParam(dcInsArp, "NetoAp", iNetoAp);
            Motor.ValorParam(dcInsArp, "DiasMora", iDiasMora);
            Motor.ValorParam(dcInsArp, "IntMoraAportes", iIntMoraAportes);
            Motor.ValorParam(dcInsArp, "SubTotalAp", iSubTotalAp);
            Motor.ValorParam(dcInsArp, "NumRadSaldoFavor", this.VerificarNulos(sNumRadSaldoFavor));
            Motor.ValorParam(dcInsArp, "ValorSaldoFavorAp", this.VerificarNulos(iValorSaldoFavorAp));
            Motor.ValorParam(dcInsArp, "TotalPagar", iTotalPagar);
            Motor.ValorParam(dcInsArp, "ValorFSRP", iValorFSRP);
            Motor.ValorParam(dcInsArp, "TotalAfiliados", iTotalAfiliados);
            Motor.EjecutarNoQuery(dcInsArp);
        }

        /// <summary>
        /// Inserts the family-compensation (CCF) totals row, which has only the contribution,
        /// late-payment days and interest, the amount to pay and the member count. No value is
        /// routed through VerificarNulos.
        /// </summary>
        public void insertarDatosFiaTotalCcf_TCL(String sPeriodo, decimal iSecFormulario
            , decimal iCodTercero, decimal iSec, decimal iTotApObligatorio, decimal iDiasMora
            , decimal iIntMoraAportes, decimal iTotalPagar, decimal iTotalAfiliados)
        {
            Motor.ValorParam(dcInsCcF, "Periodo", sPeriodo);
            Motor.ValorParam(dcInsCcF, "SecFormulario", iSecFormulario);
            Motor.ValorParam(dcInsCcF, "CodTercero", iCodTercero);
            Motor.ValorParam(dcInsCcF, "Sec", iSec);
            Motor.ValorParam(dcInsCcF, "TotApObligatorio", iTotApObligatorio);
            Motor.ValorParam(dcInsCcF, "DiasMora", iDiasMora);
            Motor.ValorParam(dcInsCcF, "IntMoraAportes", iIntMoraAportes);
            Motor.ValorParam(dcInsCcF, "TotalPagar", iTotalPagar);
            Motor.ValorParam(dcInsCcF, "TotalAfiliados", iTotalAfiliados);
            Motor.EjecutarNoQuery(dcInsCcF);
        }

        /// <summary>
        /// Inserts the ESAP totals row. It matches the CCF row but has no member count.
        /// </summary>
        public void insertarDatosFiaTotalEsap_TCL(String sPeriodo, decimal iSecFormulario, decimal iCodTercero
            , decimal iSec, decimal iTotApObligatorio, decimal iDiasMora, decimal iIntMoraAportes, decimal iTotalPagar)
        {
            Motor.ValorParam(dcInsEsap, "Periodo", sPeriodo);
            Motor.ValorParam(dcInsEsap, "SecFormulario", iSecFormulario);
            Motor.ValorParam(dcInsEsap, "CodTercero", iCodTercero);
            Motor.ValorParam(dcInsEsap, "Sec", iSec);
            Motor.ValorParam(dcInsEsap, "TotApObligatorio", iTotApObligatorio);
            Motor.ValorParam(dcInsEsap, "DiasMora", iDiasMora);
            Motor.ValorParam(dcInsEsap, "IntMoraAportes", iIntMoraAportes);
            Motor.ValorParam(dcInsEsap, "TotalPagar", iTotalPagar);
            Motor.EjecutarNoQuery(dcInsEsap);
        }

        /// <summary>
        /// Inserts one ICBF row per concept. The row is keyed by sTipoConcepto, and its amount and
        /// head count go into the concept-level columns AporteConcepto, TotalPagarConcepto and
        /// NumPersonasConcepto, not TotApObligatorio and TotalAfiliados.
        /// </summary>
        public void insertarDatosFiaTotalIcbf_TCL(String sPeriodo, decimal iSecFormulario, decimal iCodTercero
            , decimal iSec, String sTipoConcepto, decimal iAporteConcepto, decimal iDiasMora, decimal iIntMoraAportes
            , decimal iTotalPagarConcepto, decimal iNumPersonasConcepto)
        {
            Motor.ValorParam(dcInsIcbf, "Periodo", sPeriodo);
            Motor.ValorParam(dcInsIcbf, "SecFormulario", iSecFormulario);
            Motor.ValorParam(dcInsIcbf, "CodTercero", iCodTercero);
            Motor.ValorParam(dcInsIcbf, "Sec", iSec);
            Motor.ValorParam(dcInsIcbf, "TipoConcepto", sTipoConcepto);
            Motor.ValorParam(dcInsIcbf, "AporteConcepto", iAporteConcepto);
            Motor.ValorParam(dcInsIcbf, "DiasMora", iDiasMora);
            Motor.ValorParam(dcInsIcbf, "IntMoraAportes", iIntMoraAportes);
            Motor.ValorParam(dcInsIcbf, "TotalPagarConcepto", iTotalPagarConcepto);
            Motor.ValorParam(dcInsIcbf, "NumPersonasConcepto", iNumPersonasConcepto);
            Motor.EjecutarNoQuery(dcInsIcbf);
        }

        /// <summary>
        /// Inserts the MEN totals row. Its parameter set is the same as the ESAP insert, but it
        /// goes through its own command, dcInsMen.
        /// </summary>
        public void insertarDatosFiaTotalIMen_TCL(String sPeriodo, decimal iSecFormulario, decimal iCodTercero
            , decimal iSec, decimal iTotApObligatorio, decimal iDiasMora, decimal iIntMoraAportes, decimal iTotalPagar)
        {
            Motor.ValorParam(dcInsMen, "Periodo", sPeriodo);
            Motor.ValorParam(dcInsMen, "SecFormulario", iSecFormulario);
            Motor.ValorParam(dcInsMen, "CodTercero", iCodTercero);
            Motor.ValorParam(dcInsMen, "Sec", iSec);
            Motor.ValorParam(dcInsMen, "TotApObligatorio", iTotApObligatorio);
            Motor.ValorParam(dcInsMen, "DiasMora", iDiasMora);
            Motor.ValorParam(dcInsMen, "IntMoraAportes", iIntMoraAportes);
            Motor.ValorParam(dcInsMen, "TotalPagar", iTotalPagar);
            Motor.EjecutarNoQuery(dcInsMen);
        }

        /// <summary>
        /// Inserts one SENA row per concept. It has the same parameter layout as the ICBF insert
        /// but runs on dcInsSena.
        /// </summary>
        public void insertarDatosFiaTotalISena_TCL(String sPeriodo, decimal iSecFormulario, decimal iCodTercero
            , decimal iSec, String sTipoConcepto, decimal iAporteConcepto, decimal iDiasMora, decimal iIntMoraAportes
            , decimal iTotalPagarConcepto, decimal iNumPersonasConcepto)
        {
            Motor.ValorParam(dcInsSena, "Periodo", sPeriodo);
            Motor.ValorParam(dcInsSena, "SecFormulario", iSecFormulario);
            Motor.ValorParam(dcInsSena, "CodTercero", iCodTercero);
            Motor.ValorParam(dcInsSena, "Sec", iSec);
            Motor.ValorParam(dcInsSena, "TipoConcepto", sTipoConcepto);
            Motor.ValorParam(dcInsSena, "AporteConcepto", iAporteConcepto);
            Motor.ValorParam(dcInsSena, "DiasMora", iDiasMora);
            Motor.ValorParam(dcInsSena, "IntMoraAportes", iIntMoraAportes);
            Motor.ValorParam(dcInsSena, "TotalPagarConcepto", iTotalPagarConcepto);
            Motor.ValorParam(dcInsSena, "NumPersonasConcepto", iNumPersonasConcepto);
            Motor.EjecutarNoQuery(dcInsSena);
        }

        /// <summary>
        /// Writes the form-level summary row: one contribution total per entity type, GranTotal,
        /// and the administrator counts for AFP, EPS, ARP and CCF. GranTotal is stored as passed;
        /// nothing here checks that it equals the sum of the eight totals.
        /// </summary>
        public void insertarDatosFiaTotal_TCL(String sPeriodo, decimal iSecFormulario, decimal iTotApAfp
            , decimal iTotApEps, decimal iTotApArp, decimal iTotApCcf, decimal iTotApSena, decimal iTotApIcbf
            , decimal iTotApEsap, decimal iTotApMen, decimal iGranTotal, decimal iNumAdmAfp
            , decimal iNumAdmEps, decimal iNumAdmArp, decimal iNumAdmCcf)
        {
            Motor.ValorParam(dcInsTotal, "Periodo", sPeriodo);
            Motor.ValorParam(dcInsTotal, "SecFormulario", iSecFormulario);
            Motor.ValorParam(dcInsTotal, "TotApAfp", iTotApAfp);
            Motor.ValorParam(dcInsTotal, "TotApEps", iTotApEps);
            Motor.ValorParam(dcInsTotal, "TotApArp", iTotApArp);
            Motor.ValorParam(dcInsTotal, "TotApCcf", iTotApCcf);
            Motor.ValorParam(dcInsTotal, "TotApSena", iTotApSena);
            Motor.ValorParam(dcInsTotal, "TotApIcbf", iTotApIcbf);
            Motor.ValorParam(dcInsTotal, "TotApEsap", iTotApEsap);
            Motor.ValorParam(dcInsTotal, "TotApMen", iTotApMen);
            Motor.ValorParam(dcInsTotal, "GranTotal", iGranTotal);
            Motor.ValorParam(dcInsTotal, "NumAdmAfp", iNumAdmAfp);
            Motor.ValorParam(dcInsTotal, "NumAdmEps", iNumAdmEps);
            Motor.ValorParam(dcInsTotal, "NumAdmArp", iNumAdmArp);
            Motor.ValorParam(dcInsTotal, "NumAdmCcf", iNumAdmCcf);
            Motor.EjecutarNoQuery(dcInsTotal);
        }

        /// <summary>
        /// Loads an employee's fund rows for the date range into dsFia.FondoxEmpleado_TPP through
        /// dcSelFondoEmp. Parameters are bound by name, so the order in which FechaFin and FechaIni
        /// are set does not matter.
        /// </summary>
        public void cargarDatosFondoxEmp(decimal iCodEmpleado, DateTime dFechaIni, DateTime dFechaFin)
        {
            Motor.ValorParam(dcSelFondoEmp, "CodEmpleado", iCodEmpleado);
            Motor.ValorParam(dcSelFondoEmp, "FechaFin", dFechaFin);
            Motor.ValorParam(dcSelFondoEmp, "FechaIni", dFechaIni);
            Motor.CargarDatos(dsFia.FondoxEmpleado_TPP, dcSelFondoEmp);
        }

        /// <summary>
        /// Fills the same dsFia.FondoxEmpleado_TPP table as cargarDatosFondoxEmp, but through
        /// dcSelFondoEmpDoc. Whichever of the two loaders ran last decides what that table holds.
        /// </summary>
        public void cargarDatosFondoxEmpDoc(decimal iCodEmpleado, DateTime dFechaIni, DateTime dFechaFin)
        {
            Motor.ValorParam(dcSelFondoEmpDoc, "CodEmpleado", iCodEmpleado);
            Motor.ValorParam(dcSelFondoEmpDoc, "FechaFin", dFechaFin);
            Motor.ValorParam(dcSelFondoEmpDoc, "FechaIni", dFechaIni);
            Motor.CargarDatos(dsFia.FondoxEmpleado_TPP, dcSelFondoEmpDoc);
        }

        /// <summary>
        /// Reads FechaIngresoNomina for one NumVinculacion from Vinculacion_TPP on the shared cnBD
        /// connection.
        /// </summary>
        public DateTime ObtenerFechaIngresoNomina(decimal NumVinculacion)
        {
            IDbCommand cmd;
            DateTime Fecha;

            // 1 January 1900 is the default handed to LeerEscalar with the command. Callers can
            // compare the result against this date to detect that no date was read.
            DateTime Fecha_vacia = new DateTime(1900, 1, 1);
            cmd = Motor.CrearCommand(cnBD);
            cmd.CommandText =
            " Select FechaIngresoNomina "
            + " From Vinculacion_TPP"
            + " Where NumVinculacion=" + Motor.CrearParam(cmd, "NumVinculacion");
            Motor.ValorParam(cmd, "NumVinculacion", NumVinculacion);
            // The scalar is converted to text and parsed back with DateTime.Parse, so the
            // conversion relies on the current culture both to format and to read the date.
            Fecha = DateTime.Parse(Motor.LeerEscalar(cmd, Fecha_vacia).ToString());
            // The command is disposed right away because it is built on cnBD, which belongs to the
            // object rather than to this method.
            cmd.Dispose(); cmd = null;
            return Fecha;
        }

        /// <summary>
        /// Looks up the reserved number range for a form. The result comes back through the ref
        /// arguments: SecFormularioIni, SecFormularioFin, Secuencia, and a flag saying whether a
        /// row was found. The method works on a connection of its own that it opens and closes,
        /// separate from cnBD.
        /// </summary>
        public void CargarSecuenciaFormulario(
            String Periodo, String PeriodoProceso, Int32 CodPlanillaTipo, Int32 CodTipo, 
            ref decimal SecFormularioIni, ref decimal SecFormularioFin, ref decimal Secuencia,
            ref bool ExisteSecFormulario)
        {
            using (IDbConnection cn = Motor.CrearConnection())
            {
                try
                {
                    cn.Open();
                    using (IDbCommand dc = Motor.CrearCommand(cn))
                    {                   
                // A reservation qualifies only if it is marked used (EsUsada = 'S') and its Estado
                // is 'B' or 'P', and it must match all four keys. The three columns are read with
                // GetDecimal, so they must come back as numeric values.
                dc.CommandText = "SELECT fs.SecFormularioIni, fs.SecFormularioFin, fs.Secuencia FROM FiaSecFormulario_TCL fs "
                                    + " WHERE fs.EsUsada = 'S' AND fs.Periodo = " + Motor.CrearParam(dc, "Periodo", Periodo)
                                    + " AND fs.PeriodoProceso = " + Motor.CrearParam(dc, "PeriodoProceso", PeriodoProceso)
                                    + " AND fs.CodPlanillaTipo = " + Motor.CrearParam(dc, "CodPlanillaTipo", CodPlanillaTipo)
                                    + " AND fs.CodTipo = " + Motor.CrearParam(dc, "CodTipo", CodTipo)
                                    + " AND fs.Estado IN ('B', 'P')";
                            using (IDataReader dr = dc.ExecuteReader())
                            {
                // Only the first matching row is read. If nothing matches, only
                // ExisteSecFormulario is set (to false), and the three number arguments keep
                // whatever values the caller passed in.
                if (dr.Read())
                {
                SecFormularioIni = dr.GetDecimal(0);
                SecFormularioFin = dr.GetDecimal(1);
                Secuencia = dr.GetDecimal(2);
                ExisteSecFormulario = true;
                }
                else
                ExisteSecFormulario = false;
                            }
                    }
               }
               catch (Exception e)
                {
                    // The original exception is replaced by a plain Exception with the same
                    // message, so callers see neither the provider exception type nor its stack
                    // trace.
                    throw new Exception(e.Message);
                }
                finally
                {
                    // The connection is closed here explicitly if it is still open, and the using
                    // block then disposes it as well.
                    if (cn.State == ConnectionState.Open) cn.Close();
                }
            }
        }

        /// <summary>
        /// Sets EsUsada and Estado on the FiaSecFormulario_TCL row identified by Periodo,
        /// PeriodoProceso, CodPlanillaTipo, CodTipo and Secuencia. This is the write-side
        /// counterpart to CargarSecuenciaFormulario, whose filter depends on exactly these two
        /// columns.
        /// </summary>
        public void MarcarSecFormulario(String Periodo, String PeriodoProceso, Int32 CodPlanillaTipo,
            Int32 CodTipo, decimal Secuencia, String EsUsada, String Estado)
        {
            IDbCommand cmd;
            using (cmd = Motor.CrearCommand(cnBD))
            {
            // Five key columns narrow the update to one Secuencia. If no row matches, the
            // statement simply changes nothing, and the method does not report it.
            cmd.CommandText = "UPDATE FiaSecFormulario_TCL "
                            + "SET EsUsada = " + Motor.CrearParam(cmd, "EsUsada", EsUsada) + ", "
                            + "Estado = " + Motor.CrearParam(cmd, "Estado", Estado) + " "
                            + "WHERE Periodo = " + Motor.CrearParam(cmd, "Periodo", Periodo) + " "
                            + "AND PeriodoProceso = " + Motor.CrearParam(cmd, "PeriodoProceso", PeriodoProceso) + " "
                            + "AND CodPlanillaTipo = " + Motor.CrearParam(cmd, "CodPlanillaTipo", CodPlanillaTipo) + " "
                            + "AND CodTipo = " + Motor.CrearParam(cmd, "CodTipo", CodTipo) + " "
                            + "AND Secuencia = " + Motor.CrearParam(cmd, "Secuencia", Secuencia);
            Motor.EjecutarNoQuery(cmd);
            }
        }

        /// <summary>
        /// Returns CodModo from Fia_TCL for one form as a string, or "0" when LeerEscalar falls
        /// back to its default.
        /// </summary>
        public String ObtenerFiaModo(String Periodo, Int32 SecFormulario)
        {
            String sPeriodo;
            String sConsulta;
            // Unlike the parameterised queries, this one puts the values into the SQL text.
            // Periodo is wrapped by Motor.Sql.Cadena, and SecFormulario is written as its integer
            // text; for example, 12 produces "SecFormulario=12".
            sConsulta = "Select CodModo "
                      + "From Fia_TCL "
                      + "Where Periodo=" + Motor.Sql.Cadena(Periodo)
                      + " and  SecFormulario=" + SecFormulario.ToString();
            sPeriodo = Motor.LeerEscalar(sConsulta, "0").ToString();
            return sPeriodo;
        }

        /// <summary>
        /// Identical to ObtenerFiaModo except that it reads CodTipo. It likewise returns "0" as
        /// text when the default is used.
        /// </summary>
        public String ObtenerFiaTipo(String Periodo, Int32 SecFormulario)
        {
            String sPeriodo;
            String sConsulta;
            sConsulta = "Select CodTipo "
                      + "From Fia_TCL "
                      + "Where Periodo=" + Motor.Sql.Cadena(Periodo)
                      + " and  SecFormulario=" + SecFormulario.ToString();
            sPeriodo = Motor.LeerEscalar(sConsulta, "0").ToString();
            return sPeriodo;
        }

        /// <summary>
        /// Returns the highest SecFormulario already stored in Fia_TCL for the period, with 0
        /// passed as the default to LeerEscalar. The value goes through ToString and decimal.Parse.
        /// </summary>
        public decimal ObtenerMaxSecuenciaxPeriodo(string Periodo)
        {
            IDbCommand cmd = Motor.CrearCommand(cnBD);
            cmd.CommandText =
            " Select Max(SecFormulario) "
            + " From Fia_TCL"
            + " Where Periodo=" + Motor.CrearParam(cmd, "Periodo");
            Motor.ValorParam(cmd, "Periodo", Periodo);
            // decimal.Parse runs under the current culture on the text of the scalar, so the
            // decimal separator the database value prints with has to match that culture.
            decimal Secuencia = decimal.Parse(Motor.LeerEscalar(cmd, 0).ToString());
            cmd.Dispose(); cmd = null;
            return Secuencia;
        }

        /// <summary>
        /// Returns the largest SecFormularioFin reserved for the period across all
        /// FiaSecFormulario_TCL rows, whatever their EsUsada or Estado. The command runs on a
        /// connection this method creates rather than on cnBD.
        /// </summary>
        public decimal UltimoSecFormularioUsado(String Periodo)
        {
            using (IDbConnection cn = Motor.CrearConnection())
            {
                using (IDbCommand cmd = Motor.CrearCommand(cn))
                {
                    // Periodo is the only filter, so ranges for every PeriodoProceso, planilla
                    // type and CodTipo count toward the maximum.
                    cmd.CommandText = "SELECT MAX(SecFormularioFin) FROM FiaSecFormulario_TCL "
                                    + "WHERE Periodo = "+Motor.CrearParam(cmd, "Periodo", Periodo);                                    
                                  
                    return decimal.Parse(Motor.LeerEscalar(cmd, 0).ToString());
                }
            }
        }

        /// <summary>
        /// Returns the highest Secuencia among reservations that share all four keys, with 0 passed
        /// as the default. Together with MarcarSecFormulario, this is how a row in
        /// FiaSecFormulario_TCL is identified by its Secuencia.
        /// </summary>
        public decimal UltimaSecuenciaSecFormulario(String Periodo, String PeriodoProceso, 
            decimal CodPlanillaTipo, decimal CodTipo)
        {
            using (IDbConnection cn = Motor.CrearConnection())
            {
                using (IDbCommand cmd = Motor.CrearCommand(cn))
                {
                    // CodPlanillaTipo and CodTipo are decimal here but Int32 in
                    // CargarSecuenciaFormulario and MarcarSecFormulario. Each value is bound as
                    // its own parameter type.
                    cmd.CommandText = "SELECT MAX(Secuencia) FROM FiaSecFormulario_TCL "
                                    + "WHERE Periodo = " + Motor.CrearParam(cmd, "Periodo", Periodo) + " "
                                    + "AND PeriodoProceso = " + Motor.CrearParam(cmd, "PeriodoProceso", PeriodoProceso) + " "
                                    + "AND CodPlanillaTipo = " + Motor.CrearParam(cmd, "CodPlanillaTipo", CodPlanillaTipo) + " "
                                    + "AND CodTipo = " + Motor.CrearParam(cmd, "CodTipo", CodTipo);
                
                    return decimal.Parse(Motor.LeerEscalar(cmd, 0).ToString());
                }
            }
        }

        /// <summary>
        /// Returns the TipoAportante number for a CodTipo from FiaTipo_TCL, with 0 as the default
        /// given to LeerEscalar.
        /// </summary>
        public decimal ObtenerTipoAportante(decimal CodTipo)
        {
            IDbCommand cmd = Motor.CrearCommand(cnBD);
            cmd.CommandText =
            " Select TipoAportante"
            + " From FiaTipo_TCL"
            + " Where CodTipo=" + Motor.CrearParam(cmd, "CodTipo");
            Motor.ValorParam(cmd, "CodTipo", CodTipo);
            decimal iGranTotal = decimal.Parse(Motor.LeerEscalar(cmd, 0).ToString());
            cmd.Dispose(); cmd = null;
            return iGranTotal;
        }

        /// <summary>
        /// Returns the employee's CodPensionTipo from Pensionado_tpp, with 0 as the default given
        /// to LeerEscalar. The insert and lookup methods on this class share the cnBD connection
        /// the command is built on.
        /// </summary>
        public decimal ObtenerTipoPension(decimal CodEmpleado)
        {
            IDbCommand cmd = Motor.CrearCommand(cnBD);
            cmd.CommandText =
            " Select CodPensionTipo"
            + " From Pensionado_tpp"
            + " Where CodEmpleado=" + Motor.CrearParam(cmd, "CodEmpleado");
            Motor.ValorParam(cmd, "CodEmpleado", CodEmpleado);
            decimal iCodPensionTipo = decimal.Parse(Motor.LeerEscalar(cmd, 0).ToString());
            cmd.Dispose(); cmd = null;
            return iCodPensionTipo;
        }

        /// <summary>
        /// Maps an empty string to DBNull.Value so it is stored as SQL NULL. Every other value,
        /// including 0 and whitespace such as " ", is returned unchanged.
        /// </summary>
        public object VerificarNulos(object oValor)
        {
            object oReturnValor = oValor;
            // The comparison is made on ToString(), so any value whose text is empty is treated as
            // missing. In practice that means an empty string.
            if (oValor.ToString() == null || oValor.ToString() == "")
                oReturnValor = DBNull.Value;
            return oReturnValor;
        }

        /// <summary>
        /// Finds the earliest PeriodoProceso among the forms linked to a given form that contain
        /// the same employee and vinculacion. It returns that value as a one-column DataTable,
        /// built by Motor.CargarDatos on a connection of its own.
        /// </summary>
        public DataTable ObtenerFiaPeriodoProceso(String PeriodoProceso, Object dSecFormularioRef)
        {
            using (IDbConnection cn = Motor.CrearConnection())
            {
                using (IDbCommand cmd = Motor.CrearCommand(cn))
                {
                    // F is the header of the given form. F2 is any form that shares its process
                    // period (or whose period is that process period) and also shares its
                    // reference (or is the referenced form itself). FD2 keeps an F2 row only when
                    // that form has a detail line for the same CodEmpleado and NumVinculacion. MIN
                    // then picks the earliest of those process periods.
                    cmd.CommandText = @" SELECT MIN(F2.PeriodoProceso) AS PeriodoProceso "
                                    + " FROM FIADET_TCL FD "
                                    + " INNER JOIN FIA_TCL F ON F.PERIODO = FD.PERIODO AND F.SECFORMULARIO = FD.SECFORMULARIO "
                                    + " INNER JOIN FIA_TCL F2 ON (F2.PERIODOPROCESO = F.PERIODOPROCESO OR F2.PERIODO = F.PERIODOPROCESO) "
                                    + " AND (F2.SECFORMULARIOREF = F.SECFORMULARIOREF OR F2.SECFORMULARIO = F.SECFORMULARIOREF) "
                                    + " INNER JOIN FIADET_TCL FD2 ON FD2.PERIODO = F2.PERIODO AND FD2.SECFORMULARIO = F2.SECFORMULARIO "
                                    + " AND FD2.CODEMPLEADO = FD.CODEMPLEADO AND FD2.NUMVINCULACION = FD.NUMVINCULACION "
                                    + " LEFT JOIN FIADET_TCL FD3 ON FD3.SECFORMULARIO = F.SECFORMULARIOREF AND FD3.PERIODO = F.PERIODOPROCESO "
                                    + " AND FD3.CODEMPLEADO = FD.CODEMPLEADO AND FD3.NUMVINCULACION = FD.NUMVINCULACION "
                                    + " LEFT JOIN TERCEROS_TCL T ON FD2.CODTERCEROARP = T.CODTERCERO "
                                    + " WHERE FD.PERIODO = " + Motor.CrearParam(cmd, "PeriodoProceso")
                                    + " AND F2.PERIODO <= " + Motor.CrearParam(cmd, "PeriodoProcesoFiltro")
                                    + " AND FD.SECFORMULARIO = " + Motor.CrearParam(cmd, "SecFormularioRef");

                    // The same PeriodoProceso value is bound twice, because the text has two
                    // separate placeholders: one for FD.PERIODO and one as the upper bound on
                    // F2.PERIODO.
                    Motor.ValorParam(cmd, "PeriodoProceso", PeriodoProceso);
                    Motor.ValorParam(cmd, "PeriodoProcesoFiltro", PeriodoProceso);
                    Motor.ValorParam(cmd, "SecFormularioRef", dSecFormularioRef);

                    return Motor.CargarDatos(cmd);
                }
            }
        }

        /// <summary>
        /// Sums liquidation values per collection under the parent collection ColeccionCnc for one
        /// vinculacion and date range, and loads each sum into Datos through CargarDatosTabla. It
        /// opens the shared cnBD connection itself and always closes it before returning.
        /// </summary>
        public void CargarDatosFIACNC(String ColeccionCnc, decimal NumVinculacion, DateTime FechaIni, DateTime FechaFin, String Periodo, Int32 GrupoProcedencia, Int32 CodPlanillaTipo)
        {
            try
            {
                // The query text on dcSelProLiq is replaced only for CodPlanillaTipo 2 or 3. For
                // any other type, the parameters below are bound onto whatever text the command
                // already holds.
                if (CodPlanillaTipo == 2 || CodPlanillaTipo == 3)
                {
                    // Origin 31 also counts class 'RI'; other origins count only 'VN' and 'RJ'.
                    // CodNomina must start with Periodo: Periodo is concatenated with '%' for
                    // LIKE, so a Periodo of "2024" would match a CodNomina of "202401". The origin
                    // must also belong to GrupoProcedencia. Rows are grouped so there is one sum
                    // per child collection.
                    dcSelProLiq.CommandText =
                  @"SELECT cc.CodColeccion, sum(L.Valor) Valor
                    FROM Liquidacion_TCL l, ColeccionConcepto_TCL cc, Coleccion_TH c
                    WHERE cc.CodColeccion = c.CodColeccion
                    AND cc.CodConcepto = l.CodConcepto
                    AND ( (l.codprocedencia in (31) AND l.ClaseConcepto IN('VN', 'RJ', 'RI'))
                       OR (l.codprocedencia not in (31) AND l.ClaseConcepto IN('VN', 'RJ')))
                    AND c.CodPadre = " + Motor.NombreParam("ColeccionCnc") + @"
                    AND l.NumVinculacion = " + Motor.NombreParam("NumVinculacion") + @"
                    AND l.CodNomina LIKE " + Motor.NombreParam("Periodo") + Motor.Sql.Concat() + @"'%'
                    AND l.Fecha BETWEEN " + Motor.NombreParam("FechaIni") + " AND " + Motor.NombreParam("FechaFin") + @"
                    AND EXISTS (
                      SELECT 'X' FROM GrupoProcedenciaDet_TCL p
                      WHERE
                      p.CodProcedencia = l.CodProcedencia
                      AND p.CodGrupoProcedencia = " + Motor.NombreParam("GrupoProcedencia") + @"
                    )
                    GROUP BY cc.CodColeccion";
                }
                // Values are assigned by the names used in NombreParam above. The order of these
                // calls does not matter.
                Motor.ValorParam(dcSelProLiq, "ColeccionCnc", ColeccionCnc);
                Motor.ValorParam(dcSelProLiq, "NumVinculacion", NumVinculacion);
                Motor.ValorParam(dcSelProLiq, "FechaIni", FechaIni);
                Motor.ValorParam(dcSelProLiq, "FechaFin", FechaFin);
                Motor.ValorParam(dcSelProLiq, "GrupoProcedencia", GrupoProcedencia);
                Motor.ValorParam(dcSelProLiq, "Periodo", Periodo);

                // cnBD is opened by hand here and not through a using block. The catch and finally
                // blocks below are what guarantee it gets closed.
                cnBD.Open();
                IDataReader dr = Motor.CrearDataReader(dcSelProLiq);
                // Datos is emptied once the reader has been created, so the collection is left
                // empty whenever the query returns no rows.
                Datos.Clear();
                while (dr.Read())
                {
                    // The collection code is cut at index 6, so only its characters from the
                    // seventh onward are passed on. For example, a 10-character code passes its
                    // last 4. A code of exactly 6 characters yields an empty key, and a shorter
                    // one throws ArgumentOutOfRangeException. Valor is passed on as text.
                    CargarDatosTabla(dr["CodColeccion"].ToString().Substring(6), dr["Valor"].ToString());
                }
                // The reader is released before finally runs, so closing cnBD afterwards does not
                // leave an open reader behind.
                dr.Dispose(); dr.Close();
            }
            catch (Exception error)
            {
                // cnBD is closed before the error is rethrown as a plain Exception carrying only
                // the message. The finally check then finds the connection already closed.
                cnBD.Close();
                throw new Exception(error.Message);
            }
            finally
            {
                // Runs on both the success and error paths, so cnBD is always returned to the
                // closed state. Any caller that depends on cnBD must open it again.
                if (cnBD.State == ConnectionState.Open) cnBD.Close();
            }
        }

        #endregion
    }
}
