/*
 * Sets up a data-access object for Fia forms. The constructor creates a FiaDs instance, a
 * Hashtable, one connection and a set of command objects, all bound to that one connection, and
 * then gives each command its SQL text. Parameters are created through Motor while the text is
 * being concatenated, so a command must exist before its text is assigned, and each placeholder
 * belongs to the command passed in with it. The read queries cover employment details, fund
 * affiliations, risk rates and payroll sums for a period. The writes insert, change the state of,
 * or delete a form's header, detail, per-fund totals and beneficiary rows, keyed by Periodo and
 * SecFormulario.
 */
using System;
using System.Collections;
using System.Data;
using System.Linq;
using EVROLIN.HG.BD;
using EvbeLio.CL.Modelo;
using EVROLIN.HG.Comun;
using EvbeLio.PP.Modelo;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.Modelo;
using EvbeLio.FM.Modelo;

namespace EvbeLio.CL.BD
{
    public partial class FiaBD : BaseBD
    {
        #region Constructor

        /// <summary>
        /// Takes the engine and hands it to BaseBD. From then on the body works through the Motor
        /// member, not the MotorBD argument, to create the connection, the commands, the parameters
        /// and the SQL fragments such as concatenation and date functions.
        /// </summary>
        public FiaBD(Motor MotorBD)
            : base(MotorBD)
        {
            // dsFia gets a fresh FiaDs for each FiaBD instance, so two instances never share the
            // tables it holds. Nothing is loaded into it here.
            dsFia = new FiaDs();
            // Datos starts empty. A Hashtable takes keys and values of any type, so whatever is
            // stored in it later has to be cast when it is read back.
            Datos = new Hashtable();

            // One connection is created and shared. Each command below is created on cnBD, so all
            // of them run over this same connection and any transaction or open state it carries.
            cnBD = Motor.CrearConnection();

            // All commands are created in this block before any CommandText is set. The
            // text-building code further down passes each command to Motor.CrearParam, and that
            // call needs the command object so the parameter can be attached to it. Names follow a
            // pattern: dcSel for reads, dcIns for inserts, dcUp or dcUpd for updates, and dcDel
            // for deletes.
            dcSelFia = Motor.CrearCommand(cnBD);
            dcUpFiaEstado = Motor.CrearCommand(cnBD);
            dcSelNovVct = Motor.CrearCommand(cnBD);
            dcSelNivelContra = Motor.CrearCommand(cnBD);
            dcSelTarArp = Motor.CrearCommand(cnBD);
            dcSelCuentaArp = Motor.CrearCommand(cnBD);
            dcSelEstados = Motor.CrearCommand(cnBD);
            dcSelNovRet = Motor.CrearCommand(cnBD);
            dcSelNovRetN = Motor.CrearCommand(cnBD);
            dcSelNovRetPension = Motor.CrearCommand(cnBD);
            dcSelParCiudad = Motor.CrearCommand(cnBD);
            dcSelFiaDet = Motor.CrearCommand(cnBD);
            dcSelFxEmp = Motor.CrearCommand(cnBD);
            dcSelFxEmpDoc = Motor.CrearCommand(cnBD);
            dcSelProLiq = Motor.CrearCommand(cnBD);
            dcUpdFia = Motor.CrearCommand(cnBD);
            dcInsAfp = Motor.CrearCommand(cnBD);
            dcInsEps = Motor.CrearCommand(cnBD);
            dcInsArp = Motor.CrearCommand(cnBD);
            dcInsCcF = Motor.CrearCommand(cnBD);
            dcInsEsap = Motor.CrearCommand(cnBD);
            dcInsIcbf = Motor.CrearCommand(cnBD);
            dcInsMen = Motor.CrearCommand(cnBD);
            dcInsSena = Motor.CrearCommand(cnBD);
            dcInsTotal = Motor.CrearCommand(cnBD);
            dcInsFia = Motor.CrearCommand(cnBD);
            dcInsFiaDet = Motor.CrearCommand(cnBD);
            dcSelFondoEmp = Motor.CrearCommand(cnBD);
            dcSelFondoEmpDoc = Motor.CrearCommand(cnBD);
            dcSelVinc = Motor.CrearCommand(cnBD);
            dcDelFiaDet = Motor.CrearCommand(cnBD);
            dcDelFiaAfp = Motor.CrearCommand(cnBD);
            dcDelFiaEps = Motor.CrearCommand(cnBD);
            dcDelFiaArp = Motor.CrearCommand(cnBD);
            dcDelFiaCcf = Motor.CrearCommand(cnBD);
            dcDelFiaEsap = Motor.CrearCommand(cnBD);
            dcDelFiaIcbf = Motor.CrearCommand(cnBD);
            dcDelFiaMen = Motor.CrearCommand(cnBD);
            dcDelFiaSena = Motor.CrearCommand(cnBD);
            dcDelFiaTotal = Motor.CrearCommand(cnBD);
            dcDelFiaBeneficiarioUPC = Motor.CrearCommand(cnBD);
            dcDelFia = Motor.CrearCommand(cnBD);
            dcSelFechaAux = Motor.CrearCommand(cnBD);
            dcDelFiaEnca = Motor.CrearCommand(cnBD);
            dcSelAfiModo = Motor.CrearCommand(cnBD);
            dcInsFiaBeneficiarioUPC = Motor.CrearCommand(cnBD);
            dcUpdEstadoFia = Motor.CrearCommand(cnBD);
            dcUpdEstadoFiaDet = Motor.CrearCommand(cnBD);
            dcUpdEstadoFiaSF = Motor.CrearCommand(cnBD);

            // dtBeneficiariosEmpleado is created with only a table name and no columns. It must be
            // given a schema or columns before any rows can be added or read.
            dtBeneficiariosEmpleado = new DataTable("BeneficiariosEmpleado");

            // Builds a text key Codigo by joining 'M', TipoFondo, a comma and FiaTipoCotizante.
            // The concatenation operator and the char conversion come from Motor.Sql rather than
            // being written into the text. Example: TipoFondo 2 and FiaTipoCotizante 1 give Codigo
            // "M2,1", returned with AfiliacionModo as Valor. There are no parameters, so the whole
            // table is read.
            dcSelAfiModo.CommandText = "Select 'M'" + Motor.Sql.Concat()
                                       + Motor.Sql.ConvChar("TipoFondo") + Motor.Sql.Concat() + "','"
                                       + Motor.Sql.Concat() + Motor.Sql.ConvChar("FiaTipoCotizante")
                                       + " Codigo,AfiliacionModo Valor from FiaAfiliacionModo_TCL";

            // Returns one 'X' when the vinculacion changed cost center in the period. Act is the
            // detail with the latest FechaIni between FechaIni and FechaFin. Each group of details
            // that share a cost center passes when its center differs from Act's and its latest
            // start month is before Act's month. Example: details start in 2023-01 (center A) and
            // 2023-06 (center B), and the period is June 2023. Group A has max 202301 < 202306 and
            // A differs from B, so the result is 'X'. If no detail falls in the period, the
            // comparison is null and no row returns. This query calls to_char with 'YYYYMM'
            // directly instead of going through Motor.Sql.
            dcSelNovVct.CommandText = " Select distinct 'X'  as Valor FROM VinculacionDet_TPP Ant where Ant.NumVinculacion=" + Motor.CrearParam(dcSelNovVct, "NumVinculacion")
                                      + " having max(to_char(Ant.FechaIni,'YYYYMM'))<(Select to_char(Act.FechaIni,'YYYYMM') FROM VinculacionDet_TPP Act where Act.NumVinculacion="
                                      + " Ant.NumVinculacion and Act.FechaIni =(Select  Max( ActMax.FechaIni) FROM VinculacionDet_TPP ActMax "
                                      + " where ActMax.NumVinculacion=Act.NumVinculacion and ActMax.FechaIni between " + Motor.CrearParam(dcSelNovVct, "FechaIni", DbType.Date)
                                      + " and" + Motor.CrearParam(dcSelNovVct, "FechaFin", DbType.Date) + ") and Act.CodCentroCosto<>Ant.CodCentroCosto) group by Ant.CodCentroCosto,Ant.NumVinculacion";

            // Lists the children of the collection given as ColeccionNct in Coleccion_TH whose
            // codes also begin with that value. The second reference uses NombreParam, so the
            // parameter is created once but appears twice in the text, and the caller sets a
            // single value. For a value P, a row is returned when CodPadre is P and CodColeccion
            // is P followed by anything. The results come back as CodColeccion and Coleccion.
            dcSelNivelContra.CommandText = " Select CodColeccion,ColeccionAlias  Coleccion from Coleccion_TH "
                                           + " where CodColeccion like " + Motor.CrearParam(dcSelNivelContra, "ColeccionNct") + Motor.Sql.Concat() + "'%' and CodPadre = " + Motor.NombreParam("ColeccionNct");

            // Returns every risk group, keyed by 'k' plus the group code, with the percentage
            // divided by 100 to turn it into a fraction. Example: group 3 with PorcRiesgo 0.522
            // gives key "k3" and rate 0.00522, and a PorcRiesgo of 100 gives 1. There is no
            // filter, so every row of GrupoRiesgo_TPP comes back.
            dcSelTarArp.CommandText = "Select 'k'" + Motor.Sql.Concat() + Motor.Sql.ConvChar("CodGrupoRiesgo")
                                      + " CodGrupoRiesgo , PorcRiesgo/100 PorcRiesgo from GrupoRiesgo_TPP";

            // Sets Estado on every header of a period whose SecFormulario lies in an inclusive
            // range. BETWEEN includes both limits, so LimInferior 3 and LimSuperior 5 update forms
            // 3, 4 and 5. A lower limit above the upper one updates nothing. The state parameter
            // here is named Estados, unlike the Estado parameter of dcUpdEstadoFia.
            dcUpFiaEstado.CommandText = "Update Fia_TCL set Estado=" + Motor.CrearParam(dcUpFiaEstado, "Estados") + " where Periodo=" + Motor.CrearParam(dcUpFiaEstado, "Periodo")
                                        + " and SecFormulario between " + Motor.CrearParam(dcUpFiaEstado, "LimInferior") + " and " + Motor.CrearParam(dcUpFiaEstado, "LimSuperior");

            // Finds company fund accounts of TipoFondo 12 whose validity overlaps the period: they
            // start on or before the period end, and they either end on or after the period start
            // or have no end. Example for March 2024: a row starting 2023-01-01 with no FechaFin
            // qualifies, and a row ending 2024-02-29 does not. SiNulo treats a null CodEsquema as
            // 0 when sorting. Only the third party's CodAlterno is returned.
            dcSelCuentaArp.CommandText = "Select T.CodAlterno from FondoEmpresa_TPP FE,Terceros_TCL T where FE.CodTercero=T.CodTercero and TipoFondo =12 "
                                         + " and FechaIni <=" + Motor.CrearParam(dcSelCuentaArp, "FechaFin", DbType.Date) + " and (FechaFin >= " + Motor.CrearParam(dcSelCuentaArp, "FechaIni", DbType.Date)
                                         + " or FechaFin is null) order by " + Motor.Sql.SiNulo("CodEsquema", "0");

            // Counts headers in the same period and inclusive SecFormulario range as
            // dcUpFiaEstado, using the same parameter names, so both commands can take the same
            // three values. COUNT(*) without GROUP BY always yields one row, so an empty range
            // gives 0 rather than no result.
            dcSelEstados.CommandText = "Select count(*) from Fia_TCL where Periodo=" + Motor.CrearParam(dcSelEstados, "Periodo") + " and SecFormulario between "
                                       + Motor.CrearParam(dcSelEstados, "LimInferior") + " and " + Motor.CrearParam(dcSelEstados, "LimSuperior");

            // Yields one 'X' row, labeled Retiro, when the vinculacion's RetiroFechaLiq falls
            // inside the period (both ends included) and RetiroConfirmado is 'S'. Any other
            // RetiroConfirmado value, or a null RetiroFechaLiq, gives no row. This differs from
            // dcSelNovRetN only in testing RetiroFechaLiq instead of RetiroFecha.
            dcSelNovRet.CommandText = " Select  'X' Retiro From Vinculacion_TPP Where NumVinculacion =" + Motor.CrearParam(dcSelNovRet, "NumVinculacion")
                                      + " and RetiroFechaLiq between " + Motor.CrearParam(dcSelNovRet, "FechaIni", DbType.Date) + " and " + Motor.CrearParam(dcSelNovRet, "FechaFin", DbType.Date)
                                      + " and RetiroConfirmado='S'";

            // For the employee's INFOADICIONAL_TPP rows with VALOR 4 or 6 and type COTIZ or SUBCO,
            // returns 'P' when the month and the year of the FechaIni parameter are each at or
            // below those of the row's FECHAINI column minus one month; otherwise it returns a
            // blank. The parameter is created once and then referenced through NombreParam, while
            // the bare "FECHAINI" names the table column. Example: with parameter 2024-03-01 and
            // row 2024-05-10, the shifted date is 2024-04-10, and 3<=4 and 2024<=2024, so the
            // result is 'P'. Month and year are compared separately, so a parameter of 2023-11
            // against a shifted 2024-02 gives a blank. Several matching rows give several results.
            dcSelNovRetPension.CommandText =
                @" 
                    SELECT  CASE WHEN VALOR = 4 AND " + Motor.Sql.ConvNumber(Motor.Sql.DatePart(Motor.CrearParam(dcSelNovRetPension, "FechaIni", DbType.Date), "month")) + " <= " + Motor.Sql.ConvNumber(Motor.Sql.DatePart(Motor.Sql.FechaAddMonths("FECHAINI", -1), "month")) + " AND " + Motor.Sql.ConvNumber(Motor.Sql.DatePart(Motor.NombreParam("FechaIni"), "year")) + " <= " + Motor.Sql.ConvNumber(Motor.Sql.DatePart(Motor.Sql.FechaAddMonths("FECHAINI", -1), "year")) + " THEN 'P' " +
                @" 
                                 WHEN VALOR = 6 AND " + Motor.Sql.ConvNumber(Motor.Sql.DatePart(Motor.NombreParam("FechaIni"), "month")) + " <= " + Motor.Sql.ConvNumber(Motor.Sql.DatePart(Motor.Sql.FechaAddMonths("FECHAINI", -1), "month")) + " AND " + Motor.Sql.ConvNumber(Motor.Sql.DatePart(Motor.NombreParam("FechaIni"), "year")) + " <= " + Motor.Sql.ConvNumber(Motor.Sql.DatePart(Motor.Sql.FechaAddMonths("FECHAINI", -1), "year")) + " THEN 'P' " +
                @" 
                                 ELSE ' ' 
                            END Retiro 
                    FROM INFOADICIONAL_TPP
                    WHERE   CODEMPLEADO = " + Motor.CrearParam(dcSelNovRetPension, "CodEmpleado") + " " +
                    @" 
                            AND VALOR IN (4, 6) AND CODINFOADICIONALTIPO IN ('COTIZ', 'SUBCO')";

            // Same shape as dcSelNovRet but tests RetiroFecha. A confirmed retirement whose
            // RetiroFecha is in the period while RetiroFechaLiq is not, or the reverse, is found
            // by only one of the two commands.
            dcSelNovRetN.CommandText = " Select  'X' Retiro From Vinculacion_TPP Where NumVinculacion =" + Motor.CrearParam(dcSelNovRetN, "NumVinculacion")
                                      + " and RetiroFecha between " + Motor.CrearParam(dcSelNovRetN, "FechaIni", DbType.Date) + " and " + Motor.CrearParam(dcSelNovRetN, "FechaFin", DbType.Date)
                                      + " and RetiroConfirmado='S'";

            // Returns the work-location city of every detail of the vinculacion that overlaps the
            // period, newest FechaIni first. The first row therefore belongs to the detail that
            // started most recently. A detail with a null FechaFin counts as still open. The
            // unqualified FechaFin refers to VinculacionDet_tpp, the only table in FROM. Example:
            // details from January and from June both overlapping June return June's city first.
            dcSelParCiudad.CommandText = " SELECT V.CodCiudadUbicacionLaboral " +
                                         " FROM VinculacionDet_tpp v " +
                                         " where v.NumVinculacion=" + Motor.CrearParam(dcSelParCiudad, "NumVinculacion") +
                                         " and v.FechaIni <=" + Motor.CrearParam(dcSelParCiudad, "FechaFin", DbType.Date) +
                                         " and (FechaFin >=" + Motor.CrearParam(dcSelParCiudad, "FechaIni", DbType.Date) +
                                         " or v.FechaFin is null) order by FechaIni desc";

            // Takes MAX(FechaIni) over the details of one vinculacion and detail number whose
            // FechaIni is strictly before Fecha, so a detail starting exactly on Fecha is
            // excluded. When none qualifies, MAX still returns one row holding null rather than an
            // empty result. Both this command and dcSelVinc key on NumVinculacion and
            // VinculacionDet. The date returned here, together with those two values, therefore
            // matches the equality test on FechaIni in dcSelVinc.
            dcSelFechaAux.CommandText = "SELECT max(FechaIni) FROM VinculacionDet_TPP where NumVinculacion =" + Motor.CrearParam(dcSelFechaAux, "NumVinculacion") + " and " +
                                        " VinculacionDet=" + Motor.CrearParam(dcSelFechaAux, "VinculacionDet") + " and FechaIni <" + Motor.CrearParam(dcSelFechaAux, "Fecha", DbType.Date);

            // Returns company-level funds of types 1, 2, 5, 12, 31, 32, 33 and 14 that overlap the
            // period and belong to the given CodEsquema or to none. Sorting uses SiNulo, so rows
            // without a scheme sort as 0 and come before rows whose scheme code is above 0. Unlike
            // dcSelCuentaArp, the two date parameters here are created without DbType.Date. Each
            // row carries the fund type, the third-party code and its CodAlterno.
            dcSelFxEmp.CommandText = " Select TipoFondo,T.CodTercero,T.CodAlterno from FondoEmpresa_TPP FE,Terceros_TCL T where "
                                     + " FE.CodTercero=T.CodTercero and TipoFondo in(1,2,5,12,31,32,33,14)  and FechaIni <=" + Motor.CrearParam(dcSelFxEmp, "FechaFin")
                                     + " and (FechaFin >= " + Motor.CrearParam(dcSelFxEmp, "FechaIni") + " or FechaFin is null) and (CodEsquema ="
                                     + Motor.CrearParam(dcSelFxEmp, "CodEsquema") + " or CodEsquema is null) order by " + Motor.Sql.SiNulo("CodEsquema", "0");

            // Same as dcSelFxEmp except for the type list: 1, 5, 31, 32, 33 and 14, leaving out 2
            // and 12. The scheme filter, the date overlap and the ordering are identical, so the
            // two commands differ only in which fund types they can return.
            dcSelFxEmpDoc.CommandText = " Select TipoFondo,T.CodTercero,T.CodAlterno from FondoEmpresa_TPP FE,Terceros_TCL T where "
                                       + " FE.CodTercero=T.CodTercero and TipoFondo in(1,5,31,32,33,14)  and FechaIni <=" + Motor.CrearParam(dcSelFxEmpDoc, "FechaFin")
                                       + " and (FechaFin >= " + Motor.CrearParam(dcSelFxEmpDoc, "FechaIni") + " or FechaFin is null) and (CodEsquema ="
                                       + Motor.CrearParam(dcSelFxEmpDoc, "CodEsquema") + " or CodEsquema is null) order by " + Motor.Sql.SiNulo("CodEsquema", "0");

            // Sums liquidation values per child collection of ColeccionCnc for one vinculacion. VN
            // and RJ rows add; any other class subtracts, and the filter lets only RI from
            // procedencia 31 reach that branch. Rows whose concept has Signo 0 are selected by
            // FECHA inside the period. Rows with Signo 1 are selected by a CodNomina that starts
            // with Periodo. The procedencia must belong to GrupoProcedencia. Example: VN 1,000,000
            // plus RJ 200,000 plus RI 50,000 from procedencia 31 gives 1,150,000 for that
            // collection.
            dcSelProLiq.CommandText =
                " Select CC.CodColeccion, SUM(l.Valor * (CASE WHEN L.CLASECONCEPTO = 'RJ' OR L.CLASECONCEPTO = 'VN' THEN 1 ELSE -1 END)) Valor " +
				" from Liquidacion_TCL L, ColeccionConcepto_TCL CC, Coleccion_TH C " +
				" Where CC.CodColeccion = C.CodColeccion " +
				" and CC.CodConcepto = L.CodConcepto " +
                " AND ( (l.codprocedencia in (31) AND l.ClaseConcepto IN('VN', 'RJ', 'RI')) OR (l.codprocedencia not in (31) AND l.ClaseConcepto IN('VN', 'RJ')))" +
				" and C.CodPadre =" + Motor.CrearParam(dcSelProLiq, "ColeccionCnc") +
				" and l.NumVinculacion =" + Motor.CrearParam(dcSelProLiq, "NumVinculacion") +
				" and ((L.FECHA between " + Motor.CrearParam(dcSelProLiq, "FechaIni", DbType.Date) + " and " + Motor.CrearParam(dcSelProLiq, "FechaFin", DbType.Date) + " and CC.Signo = 0) or ( L.CodNomina like " + Motor.CrearParam(dcSelProLiq, "Periodo") + Motor.Sql.Concat() + "'%' and CC.Signo = 1))" +
				" and exists(Select * from GrupoProcedenciaDet_TCL GpD where GpD.CodProcedencia = L.CodProcedencia and GpD.CodGrupoProcedencia =" + Motor.CrearParam(dcSelProLiq, "GrupoProcedencia") + ") group by CC.CodColeccion";

            // Updates one header, found by Periodo and SecFormulario, with its ARP code, employee
            // count and payroll total. The parameter names differ from the column names:
            // TotalEmpleados is fed from SecDetalle and ValorTotalNomina from TotalVtn, so callers
            // must set those names. An unknown key updates no row without raising an error.
            dcUpdFia.CommandText = "Update Fia_TCL set CodArp=" + Motor.CrearParam(dcUpdFia, "UltCodArp") + ",TotalEmpleados= "
                                   + Motor.CrearParam(dcUpdFia, "SecDetalle") + ",ValorTotalNomina=" + Motor.CrearParam(dcUpdFia, "TotalVtn") + " where Periodo="
                                   + Motor.CrearParam(dcUpdFia, "Periodo") + " And SecFormulario=" + Motor.CrearParam(dcUpdFia, "SecFormulario");

            // Inserts one pension-fund total row for a form, identified by Periodo, SecFormulario,
            // CodTercero and Sec. Every value list here follows the column list one for one, and
            // parameter names match the columns. Adding a column therefore means adding a
            // parameter at the same position in the values.
            dcInsAfp.CommandText = " insert into FiaTotalAfp_TCL ( Periodo, SecFormulario, CodTercero, Sec, TotApObligatorio, TotApVoluntarioEmpleado, "
                                   + "TotApVoluntarioPatrono, TotApFsp, DiasMora, IntMoraAportes, IntMoraFsp, TotalPagar, TotalAfiliados, TotApFspSubsistencia, IntMoraFspSubsistencia ) "
                                   + " values ( " + Motor.CrearParam(dcInsAfp, "Periodo") + "," + Motor.CrearParam(dcInsAfp, "SecFormulario") + "," 
                                   + Motor.CrearParam(dcInsAfp, "CodTercero") + "," + Motor.CrearParam(dcInsAfp, "Sec") + "," + Motor.CrearParam(dcInsAfp, "TotApObligatorio") + "," 
                                   + Motor.CrearParam(dcInsAfp, "TotApVoluntarioEmpleado") + "," + Motor.CrearParam(dcInsAfp, "TotApVoluntarioPatrono") + "," + Motor.CrearParam(dcInsAfp, "TotApFsp") 
                                   + "," + Motor.CrearParam(dcInsAfp, "DiasMora") + "," + Motor.CrearParam(dcInsAfp, "IntMoraAportes") + "," + Motor.CrearParam(dcInsAfp, "IntMoraFsp") + "," 
                                   + Motor.CrearParam(dcInsAfp, "TotalPagar") + "," + Motor.CrearParam(dcInsAfp, "TotalAfiliados") + "," + Motor.CrearParam(dcInsAfp, "TotApFspSubsistencia") 
                                   + "," + Motor.CrearParam(dcInsAfp, "IntMoraFspSubsistencia") + ")";

            // Inserts one health-entity total row, with aportes, UPC, incapacity and maternity
            // authorizations, arrears interest, subtotals with and without favorable balances, and
            // FSGS. The parameter for TotValorIncEG is registered as "TotvalorIncEg", so its value
            // must be set under that exact spelling.
            dcInsEps.CommandText = " insert into FiaTotalEps_TCL ( Periodo, SecFormulario, CodTercero, Sec, TotApObligatorio, TotUpc, NumAutIncEg, TotValorIncEG, "
                                   + " NumAutLicMat, TotValorLicMat, NetoAp, DiasMora, IntMoraAportes, IntMoraUpc, SubTotalAp, SubTotalUpc,  NumRadSaldoFavor, ValorSaldoFavorAp, "
                                   + " ValorSaldoFavorUpc, SubTotalApSF, SubTotalUpcSF, TotalPagar, ValorFSGS, TotalAfiliados ) values (" + Motor.CrearParam(dcInsEps, "Periodo") + ","
                                   + Motor.CrearParam(dcInsEps, "SecFormulario") + "," + Motor.CrearParam(dcInsEps, "CodTercero") + "," + Motor.CrearParam(dcInsEps, "Sec") + "," 
                                   + Motor.CrearParam(dcInsEps, "TotApObligatorio") + "," + Motor.CrearParam(dcInsEps, "TotUpc") + "," + Motor.CrearParam(dcInsEps, "NumAutIncEg") + "," 
                                   + Motor.CrearParam(dcInsEps, "TotvalorIncEg") + "," + Motor.CrearParam(dcInsEps, "NumAutLicMat") + "," + Motor.CrearParam(dcInsEps, "TotValorLicMat") + "," 
                                   + Motor.CrearParam(dcInsEps, "NetoAp") + "," + Motor.CrearParam(dcInsEps, "DiasMora") + "," + Motor.CrearParam(dcInsEps, "IntMoraAportes") + "," 
                                   + Motor.CrearParam(dcInsEps, "IntMoraUpc") + "," + Motor.CrearParam(dcInsEps, "SubTotalAp") + "," + Motor.CrearParam(dcInsEps, "SubTotalUpc") + "," 
                                   + Motor.CrearParam(dcInsEps, "NumRadSaldoFavor") + "," + Motor.CrearParam(dcInsEps, "ValorSaldoFavorAp") + "," + Motor.CrearParam(dcInsEps, "ValorSaldoFavorUpc") + "," 
                                   + Motor.CrearParam(dcInsEps, "SubTotalApSF") + "," + Motor.CrearParam(dcInsEps, "SubTotalUpcSF") + "," + Motor.CrearParam(dcInsEps, "TotalPagar") + "," 
                                   + Motor.CrearParam(dcInsEps, "ValorFSGS") + "," + Motor.CrearParam(dcInsEps, "TotalAfiliados") + ")";

            // Inserts one occupational-risk total row for a form, with incapacity values,
            // other-risk payments, arrears, favorable balance, ValorFSRP and the affiliate count.
            // The key columns are the same four used by the other per-fund total inserts.
            dcInsArp.CommandText = " INSERT INTO FiaTotalArp_TCL ( Periodo, SecFormulario, CodTercero, Sec, TotApObligatorio,NumAutInc, TotValorInc, "
                                   + " PagoOtrosRiesgos, NetoAp, DiasMora, IntMoraAportes, SubTotalAp, NumRadSaldoFavor, ValorSaldoFavorAp, TotalPagar, ValorFSRP, TotalAfiliados ) values ( "
                                   + Motor.CrearParam(dcInsArp, "Periodo") + "," + Motor.CrearParam(dcInsArp, "SecFormulario") + "," + Motor.CrearParam(dcInsArp, "CodTercero") + ","
                                   + Motor.CrearParam(dcInsArp, "Sec") + "," + Motor.CrearParam(dcInsArp, "TotApObligatorio") + "," + Motor.CrearParam(dcInsArp, "NumAutInc") + ","
                                   + Motor.CrearParam(dcInsArp, "TotValorInc") + "," + Motor.CrearParam(dcInsArp, "PagoOtrosRiesgos") + "," + Motor.CrearParam(dcInsArp, "NetoAp") + ","
                                   + Motor.CrearParam(dcInsArp, "DiasMora") + "," + Motor.CrearParam(dcInsArp, "IntMoraAportes") + "," + Motor.CrearParam(dcInsArp, "SubTotalAp") + ","
                                   + Motor.CrearParam(dcInsArp, "NumRadSaldoFavor") + "," + Motor.CrearParam(dcInsArp, "ValorSaldoFavorAp") + "," + Motor.CrearParam(dcInsArp, "TotalPagar") + ","
                                   + Motor.CrearParam(dcInsArp, "ValorFSRP") + "," + Motor.CrearParam(dcInsArp, "TotalAfiliados") + ")";

            // Inserts one family-compensation total row. Like the AFP, EPS and ARP totals, it
            // carries TotalAfiliados; the ESAP and MEN totals do not.
            dcInsCcF.CommandText = " INSERT INTO FiaTotalCcf_TCL ( Periodo,SecFormulario,CodTercero,Sec,TotApObligatorio,DiasMora,IntMoraAportes,TotalPagar, TotalAfiliados) "
                                   + "values ( " + Motor.CrearParam(dcInsCcF, "Periodo") + "," + Motor.CrearParam(dcInsCcF, "SecFormulario") + "," + Motor.CrearParam(dcInsCcF, "CodTercero")
                                   + "," + Motor.CrearParam(dcInsCcF, "Sec") + "," + Motor.CrearParam(dcInsCcF, "TotApObligatorio") + "," + Motor.CrearParam(dcInsCcF, "DiasMora") +
                                   "," + Motor.CrearParam(dcInsCcF, "IntMoraAportes") + "," + Motor.CrearParam(dcInsCcF, "TotalPagar") + "," + Motor.CrearParam(dcInsCcF, "TotalAfiliados") + ")";

            // Inserts one ESAP total row with only the obligatory contribution, days and interest
            // of arrears, and total to pay. It has no affiliate count.
            dcInsEsap.CommandText = " INSERT INTO FiaTotalEsap_TCL (Periodo,SecFormulario,CodTercero,Sec,TotApObligatorio,DiasMora,IntMoraAportes,TotalPagar) "
                                    + " values ( " + Motor.CrearParam(dcInsEsap, "Periodo") + "," + Motor.CrearParam(dcInsEsap, "SecFormulario") + "," + Motor.CrearParam(dcInsEsap, "CodTercero")
                                    + "," + Motor.CrearParam(dcInsEsap, "Sec") + "," + Motor.CrearParam(dcInsEsap, "TotApObligatorio") + "," + Motor.CrearParam(dcInsEsap, "DiasMora")
                                    + "," + Motor.CrearParam(dcInsEsap, "IntMoraAportes") + "," + Motor.CrearParam(dcInsEsap, "TotalPagar") + ")";

            // Inserts ICBF totals per TipoConcepto, with the contribution, arrears, amount to pay
            // and number of persons for that concept. A form can therefore hold several rows for
            // one third party, told apart by Sec.
            dcInsIcbf.CommandText = " INSERT INTO FiaTotalIcbf_TCL (Periodo,SecFormulario,CodTercero,Sec,TipoConcepto,AporteConcepto, "
                                    + " DiasMora,IntMoraAportes,TotalPagarConcepto,NumPersonasConcepto) values ( " + Motor.CrearParam(dcInsIcbf, "Periodo") + ","
                                    + Motor.CrearParam(dcInsIcbf, "SecFormulario") + "," + Motor.CrearParam(dcInsIcbf, "CodTercero") + "," + Motor.CrearParam(dcInsIcbf, "Sec") + ","
                                    + Motor.CrearParam(dcInsIcbf, "TipoConcepto") + "," + Motor.CrearParam(dcInsIcbf, "AporteConcepto") + "," + Motor.CrearParam(dcInsIcbf, "DiasMora") + ","
                                    + Motor.CrearParam(dcInsIcbf, "IntMoraAportes") + "," + Motor.CrearParam(dcInsIcbf, "TotalPagarConcepto") + "," + Motor.CrearParam(dcInsIcbf, "NumPersonasConcepto") + ")";

            // Inserts one MEN total row with the same column shape as the ESAP insert: obligatory
            // contribution, arrears days, interest and total to pay.
            dcInsMen.CommandText = " INSERT INTO FiaTotalMen_TCL (Periodo,SecFormulario, CodTercero, Sec,TotApObligatorio,DiasMora,IntMoraAportes,TotalPagar) "
                                   + " values ( " + Motor.CrearParam(dcInsMen, "Periodo") + "," + Motor.CrearParam(dcInsMen, "SecFormulario") + "," + Motor.CrearParam(dcInsMen, "CodTercero") + "," + Motor.CrearParam(dcInsMen, "Sec") +
                                    "," + Motor.CrearParam(dcInsMen, "TotApObligatorio") + "," + Motor.CrearParam(dcInsMen, "DiasMora") +
                                    "," + Motor.CrearParam(dcInsMen, "IntMoraAportes") + "," + Motor.CrearParam(dcInsMen, "TotalPagar") + ")";

            // Inserts SENA totals per TipoConcepto with the same column shape as the ICBF insert,
            // including NumPersonasConcepto.
            dcInsSena.CommandText = " INSERT INTO FiaTotalSena_TCL (Periodo,SecFormulario,CodTercero,Sec, TipoConcepto,AporteConcepto,DiasMora,IntMoraAportes,TotalPagarConcepto,NumPersonasConcepto) "
                                    + " values ( " + Motor.CrearParam(dcInsSena, "Periodo") + "," + Motor.CrearParam(dcInsSena, "SecFormulario") + "," + Motor.CrearParam(dcInsSena, "CodTercero")
                                    + "," + Motor.CrearParam(dcInsSena, "Sec") + "," + Motor.CrearParam(dcInsSena, "TipoConcepto") + "," + Motor.CrearParam(dcInsSena, "AporteConcepto") + ","
                                    + Motor.CrearParam(dcInsSena, "DiasMora") + "," + Motor.CrearParam(dcInsSena, "IntMoraAportes") + "," + Motor.CrearParam(dcInsSena, "TotalPagarConcepto") + ","
                                    + Motor.CrearParam(dcInsSena, "NumPersonasConcepto") + ")";

            // Inserts the form's single summary row. It holds the contribution total per entity
            // type, GranTotal, and the number of administrators for AFP, EPS, ARP and CCF. The
            // column is spelled numAdmEps while the parameter is NumAdmEps.
            dcInsTotal.CommandText = " INSERT INTO FiaTotal_TCL (Periodo,SecFormulario,TotApAfp,TotApEps,TotApArp, TotApCcf,TotApSena,TotApIcbf,TotApEsap,TotApMen,GranTotal,NumAdmAfp,numAdmEps,numAdmArp,numAdmCcf) "
                                     + " values ( " + Motor.CrearParam(dcInsTotal, "Periodo") + "," + Motor.CrearParam(dcInsTotal, "SecFormulario") + "," + Motor.CrearParam(dcInsTotal, "TotApAfp")
                                     + "," + Motor.CrearParam(dcInsTotal, "TotApEps") + "," + Motor.CrearParam(dcInsTotal, "TotApArp") + "," + Motor.CrearParam(dcInsTotal, "TotApCcf") + ","
                                     + Motor.CrearParam(dcInsTotal, "TotApSena") + "," + Motor.CrearParam(dcInsTotal, "TotApIcbf") + "," + Motor.CrearParam(dcInsTotal, "TotApEsap")
                                     + "," + Motor.CrearParam(dcInsTotal, "TotApMen") + "," + Motor.CrearParam(dcInsTotal, "GranTotal") + "," + Motor.CrearParam(dcInsTotal, "NumAdmAfp") + ","
                                     + Motor.CrearParam(dcInsTotal, "NumAdmEps") + "," + Motor.CrearParam(dcInsTotal, "NumAdmArp") + "," + Motor.CrearParam(dcInsTotal, "NumAdmCcf") + ")";

            // Inserts the form header keyed by Periodo and SecFormulario. SecFormularioRef lets a
            // header point to another form number. CodSucursal is the only parameter created with
            // an explicit type and size, String of length 10. The others, FechaPago included, are
            // created without DbType.
            dcInsFia.CommandText = " Insert into Fia_TCL (Periodo,SecFormulario,Formulario,Estado,Sec,FormaPresentacion,CodSucursal, NombreSucursal,CodArp,PeriodoOtros,PeriodoSalud,NumRadicacion,"
                                   + "FechaPago,TotalEmpleados,ValorTotalNomina,TipoAportante,CodPlanillaTipo,CodTipo,CodModo,PeriodoProceso, SecFormularioRef) "
                                   + "values("
                                   + Motor.CrearParam(dcInsFia, "Periodo") + ","
                                   + Motor.CrearParam(dcInsFia, "SecFormulario") + ","
                                   + Motor.CrearParam(dcInsFia, "Formulario") + ","
                                   + Motor.CrearParam(dcInsFia, "Estado") + ","
                                   + Motor.CrearParam(dcInsFia, "Sec") + ","
                                   + Motor.CrearParam(dcInsFia, "FormaPresentacion") + ","
                                   + Motor.CrearParam(dcInsFia, "CodSucursal", DbType.String, 10) + ","
                                   + Motor.CrearParam(dcInsFia, "NombreSucursal") + ","
                                   + Motor.CrearParam(dcInsFia, "CodArp") + ","
                                   + Motor.CrearParam(dcInsFia, "PeriodoOtros") + ","
                                   + Motor.CrearParam(dcInsFia, "PeriodoSalud") + ","
                                   + Motor.CrearParam(dcInsFia, "NumRadicacion") + ","
                                   + Motor.CrearParam(dcInsFia, "FechaPago") + ","
                                   + Motor.CrearParam(dcInsFia, "TotalEmpleados") + ","
                                   + Motor.CrearParam(dcInsFia, "ValorTotalNomina") + ","
                                   + Motor.CrearParam(dcInsFia, "TipoAportante") + ","
                                   + Motor.CrearParam(dcInsFia, "CodPlanillaTipo") + ","
                                   + Motor.CrearParam(dcInsFia, "CodTipo") + ","
                                   + Motor.CrearParam(dcInsFia, "CodModo") + ","
                                   + Motor.CrearParam(dcInsFia, "PeriodoProceso") + ","
                                   + Motor.CrearParam(dcInsFia, "SecFormularioRef") + ")";

            #region InsertaFiaDet

            // Inserts one detail row per vinculacion in a form. It holds the fund third parties,
            // novelty flags, quoted days, IBC bases, rates and contributions per entity. It also
            // carries per-absence breakdowns for vacation, incapacity, maternity or paternity
            // leave, LR and commission. The values follow the column list strictly by position;
            // nothing matches them by name. Adding or removing a column means editing both lists
            // at the same place. Novelty start and end dates are typed Date, while
            // FechaRadExterior is created without a type.
            dcInsFiaDet.CommandText = "Insert into FiaDet_TCL "
                                    + "(Periodo,SecFormulario,NumVinculacion,CodEmpleado,CodTerceroEps,CodTerceroAfp,CodTerceroArp,CodTerceroCcf,CodTerceroSena,CodTerceroIcbf,CodTerceroEsap,CodTerceroMen,Estado,Sec,TipoCotizante,NovIng,NovRet,NovTde,NovTae,NovTdp,NovTap,NovVsp,NovVte,NovVst,NovSln,NovIge,NovLma,NovVac,NovAvp,NovVct,NovIrp,CodAfpPertenece,CodAfpTraslada,CodEpsPertenece,CodEpsTraslada,CodCCF,DiasCotAfp,DiasCotEps,DiasCotCCF,DiasCotArp,DiasCotFSP,SalarioBasico,IBCAfp,IBCEps,IBCArp,IBCCCF,IBCRef,AfpTarifa,AfpApObligatorio,AfpApVoluntarioEmpleado,AfpApVoluntarioPatrono,AfpTotalAporte,AfpApFSP,AfpApFSPSubsistencia,AfpApSubsistenciaPensionados,AfpValorNoRetenido,EpsTarifa,EpsApObligatorio,EpsUpcAdicional,EpsNumAutIncEG,EpsValorIncEG,EpsNumAutLicMat,EpsValorLicMat,ArpTarifa,ArpCentroTrabajo,ArpApObligatorio,ArpValorInc,CCFTarifa,CCFAporte,SenaTarifa,SenaAporte,IcbfTarifa,IcbfAporte,EsapTarifa,EsapAporte,MinEduTarifa,MinEduAporte,CodCiudadUbicacion,AfpApEmpleado,AfpApPatrono,EpsApEmpleado,EpsApPatrono,SubTipoCotizante, EsSalarioIntegral,DiasSLN,IbcEpsSLN,IbcAFPSLN,DiasCOM,EpsApPatronoSLN,AfpApPatronoSLN,DiasLAB,IBCAFPCOMIS,IBCARPCOMIS,IBCEPSCOMIS,IBCCCFCOMIS,IBCARPSLN,IBCCCFSLN,EXONERASENAICBF,EPSTARIFASLN,AFPTARIFASLN,EXONERASALUD,Riesgo,FechaIngreso,FechaRetiro,FechaIniVSP,FechaIniSLN,FechaFinSLN,FechaIniIGE,FechaFinIGE,FechaIniLMA,FechaFinLMA,FechaIniVACLR,FechaFinVACLR,FechaIniVCT,FechaFinVCT,FechaIniIRL,FechaFinIRL,IBCOtros,NumHoraLab "
                                    + " ,DiasVac,IBCEpsVac,IBCAfpVac,IBCCcfVac,EpsPatronoVac,EpsEmpleadoVac,AfpPatronoVac,AfpEmpleadoVac,CcfPatronoVac,SnPatronoVac,EsPatronoVac,ItPatronoVac,BfPatronoVac,DiasIncap,IBCEpsIncap,IBCAfpIncap,IBCCcfIncap,EpsPatronoIncap,EpsEmpleadoIncap,AfpPatronoIncap,AfpEmpleadoIncap,CcfPatronoIncap,SnPatronoIncap,EsPatronoIncap,ItPatronoIncap,BfPatronoIncap,DiasLicMP,IBCEpsLicMP,IBCAfpLicMP,IBCCcfLicMP,EpsPatronoLicMP,EpsEmpleadoLicMP,AfpPatronoLicMP,AfpEmpleadoLicMP,CcfPatronoLicMP,SnPatronoLicMP,EsPatronoLicMP,ItPatronoLicMP,BfPatronoLicMP, FechaRadExterior, ValorMesadaPen "
                                    + " ,IbcArpVac, IbcArpIncap, IbcArpLicMP, IbcOtrosVac, IbcOtrosIncap, IbcOtrosLicMP, AFPAPFSolVac, AFPAPFSSubVac, AFPAPFSolIncap, AFPAPFSSubIncap, AFPAPFSolLicMP, AFPAPFSSubLicMP, IbcOtrosLicSan, IbcOtrosComis, NOVLR , FECHAINILR ,FECHAFINLR ,DIASLR ,IBCEPSLR ,IBCAFPLR ,IBCCCFLR ,EPSPATRONOLR ,EPSEMPLEADOLR ,AFPPATRONOLR ,AFPEMPLEADOLR ,CCFPATRONOLR ,SNPATRONOLR ,ESPATRONOLR ,ITPATRONOLR ,BFPATRONOLR ,IBCARPLR ,IBCOTROSLR ,AFPAPFSOLLR ,AFPAPFSSUBLR,ESEXTRANJERONOPENSION, TOTALMESADAPEN "
                                    + " , ACTECO,NOVCOM,FECHAINICOM,FECHAFINCOM) values("
                                    + Motor.CrearParam(dcInsFiaDet, "Periodo") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "SecFormulario") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "NumVinculacion") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "CodEmpleado") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "CodTerceroEps") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "CodTerceroAfp") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "CodTerceroArp") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "CodTerceroCcf") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "CodTerceroSena") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "CodTerceroIcbf") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "CodTerceroEsap") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "CodTerceroMen") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "Estado") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "Sec") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "TipoCotizante") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "NovIng") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "NovRet") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "NovTde") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "NovTae") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "NovTdp") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "NovTap") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "NovVsp") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "NovVte") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "NovVst") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "NovSln") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "NovIge") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "NovLma") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "NovVac") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "NovAvp") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "NovVct") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "NovIrp") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "CodAfpPertenece") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "CodAfpTraslada") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "CodEpsPertenece") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "CodEpsTraslada") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "CodCCF") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "DiasCotAfp") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "DiasCotEps") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "DiasCotCCF") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "DiasCotArp") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "DiasCotFSP") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "SalarioBasico") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "IBCAfp") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "IBCEps") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "IBCArp") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "IBCCCF") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "IBCRef") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "AfpTarifa") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "AfpApObligatorio") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "AfpApVoluntarioEmpleado") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "AfpApVoluntarioPatrono") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "AfpTotalAporte") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "AfpApFSP") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "AfpApFSPSubsistencia") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "AfpApSubsistenciaPensionados") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "AfpValorNoRetenido") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "EpsTarifa") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "EpsApObligatorio") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "EpsUpcAdicional") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "EpsNumAutIncEG") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "EpsValorIncEG") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "EpsNumAutLicMat") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "EpsValorLicMat") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "ArpTarifa") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "ArpCentroTrabajo") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "ArpApObligatorio") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "ArpValorInc") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "CCFTarifa") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "CCFAporte") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "SenaTarifa") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "SenaAporte") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "IcbfTarifa") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "IcbfAporte") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "EsapTarifa") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "EsapAporte") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "MinEduTarifa") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "MinEduAporte") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "CodCiudadUbicacion") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "AfpApEmpleado") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "AfpApPatrono") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "EpsApEmpleado") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "EpsApPatrono") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "SubTipoCotizante") + ","

                                    + Motor.CrearParam(dcInsFiaDet, "EsSalarioIntegral") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "DiasSLN") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "IbcEpsSLN") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "IbcAFPSLN") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "DiasCOM") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "EpsApPatronoSLN") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "AfpApPatronoSLN") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "DiasLAB") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "IBCAFPCOMIS") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "IBCARPCOMIS") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "IBCEPSCOMIS") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "IBCCCFCOMIS") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "IBCARPSLN") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "IBCCCFSLN") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "EXONERASENAICBF") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "EPSTARIFASLN") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "AFPTARIFASLN") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "EXONERASALUD") + ","

                                    + Motor.CrearParam(dcInsFiaDet, "Riesgo") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "FechaIngreso", DbType.Date) + ","
                                    + Motor.CrearParam(dcInsFiaDet, "FechaRetiro", DbType.Date) + ","
                                    + Motor.CrearParam(dcInsFiaDet, "FechaIniVSP", DbType.Date) + ","
                                    + Motor.CrearParam(dcInsFiaDet, "FechaIniSLN", DbType.Date) + ","
                                    + Motor.CrearParam(dcInsFiaDet, "FechaFinSLN", DbType.Date) + ","
                                    + Motor.CrearParam(dcInsFiaDet, "FechaIniIGE", DbType.Date) + ","
                                    + Motor.CrearParam(dcInsFiaDet, "FechaFinIGE", DbType.Date) + ","
                                    + Motor.CrearParam(dcInsFiaDet, "FechaIniLMA", DbType.Date) + ","
                                    + Motor.CrearParam(dcInsFiaDet, "FechaFinLMA", DbType.Date) + ","
                                    + Motor.CrearParam(dcInsFiaDet, "FechaIniVACLR", DbType.Date) + ","
                                    + Motor.CrearParam(dcInsFiaDet, "FechaFinVACLR", DbType.Date) + ","
                                    + Motor.CrearParam(dcInsFiaDet, "FechaIniVCT", DbType.Date) + ","
                                    + Motor.CrearParam(dcInsFiaDet, "FechaFinVCT", DbType.Date) + ","
                                    + Motor.CrearParam(dcInsFiaDet, "FechaIniIRL", DbType.Date) + ","
                                    + Motor.CrearParam(dcInsFiaDet, "FechaFinIRL", DbType.Date) + ","
                                    + Motor.CrearParam(dcInsFiaDet, "IBCOtros") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "NumHoraLab") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "DiasVac") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "IBCEpsVac") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "IBCAfpVac") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "IBCCcfVac") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "EpsPatronoVac") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "EpsEmpleadoVac") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "AfpPatronoVac") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "AfpEmpleadoVac") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "CcfPatronoVac") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "SnPatronoVac") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "EsPatronoVac") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "ItPatronoVac") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "BfPatronoVac") + ","

                                    + Motor.CrearParam(dcInsFiaDet, "DiasIncap") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "IBCEpsIncap") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "IBCAfpIncap") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "IBCCcfIncap") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "EpsPatronoIncap") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "EpsEmpleadoIncap") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "AfpPatronoIncap") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "AfpEmpleadoIncap") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "CcfPatronoIncap") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "SnPatronoIncap") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "EsPatronoIncap") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "ItPatronoIncap") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "BfPatronoIncap") + ","

                                    + Motor.CrearParam(dcInsFiaDet, "DiasLicMP") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "IBCEpsLicMP") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "IBCAfpLicMP") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "IBCCcfLicMP") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "EpsPatronoLicMP") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "EpsEmpleadoLicMP") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "AfpPatronoLicMP") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "AfpEmpleadoLicMP") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "CcfPatronoLicMP") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "SnPatronoLicMP") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "EsPatronoLicMP") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "ItPatronoLicMP") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "BfPatronoLicMP") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "FechaRadExterior") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "ValorMesadaPen") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "IbcArpVac") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "IbcArpIncap") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "IbcArpLicMP") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "IbcOtrosVac") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "IbcOtrosIncap") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "IbcOtrosLicMP") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "AFPAPFSolVac") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "AFPAPFSSubVac") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "AFPAPFSolIncap") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "AFPAPFSSubIncap") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "AFPAPFSolLicMP") + ","
                                    + Motor.CrearParam(dcInsFiaDet, "AFPAPFSSubLicMP") + ", "
                                    + Motor.CrearParam(dcInsFiaDet, "IbcOtrosLicSan") + ", "
                                    + Motor.CrearParam(dcInsFiaDet, "IbcOtrosComis") + ", "

                                    + Motor.CrearParam(dcInsFiaDet, "NOVLR") + ", "
                                    + Motor.CrearParam(dcInsFiaDet, "FECHAINILR", DbType.Date) + ", "
                                    + Motor.CrearParam(dcInsFiaDet, "FECHAFINLR", DbType.Date) + ", "
                                    + Motor.CrearParam(dcInsFiaDet, "DIASLR") + ", "
                                    + Motor.CrearParam(dcInsFiaDet, "IBCEPSLR") + ", "
                                    + Motor.CrearParam(dcInsFiaDet, "IBCAFPLR") + ", "
                                    + Motor.CrearParam(dcInsFiaDet, "IBCCCFLR") + ", "
                                    + Motor.CrearParam(dcInsFiaDet, "EPSPATRONOLR") + ", "
                                    + Motor.CrearParam(dcInsFiaDet, "EPSEMPLEADOLR") + ", "
                                    + Motor.CrearParam(dcInsFiaDet, "AFPPATRONOLR") + ", "
                                    + Motor.CrearParam(dcInsFiaDet, "AFPEMPLEADOLR") + ", "
                                    + Motor.CrearParam(dcInsFiaDet, "CCFPATRONOLR") + ", "
                                    + Motor.CrearParam(dcInsFiaDet, "SNPATRONOLR") + ", "
                                    + Motor.CrearParam(dcInsFiaDet, "ESPATRONOLR") + ", "
                                    + Motor.CrearParam(dcInsFiaDet, "ITPATRONOLR") + ", "
                                    + Motor.CrearParam(dcInsFiaDet, "BFPATRONOLR") + ", "
                                    + Motor.CrearParam(dcInsFiaDet, "IBCARPLR") + ", "
                                    + Motor.CrearParam(dcInsFiaDet, "IBCOTROSLR") + ", "
                                    + Motor.CrearParam(dcInsFiaDet, "AFPAPFSOLLR") + ", "
                                    + Motor.CrearParam(dcInsFiaDet, "AFPAPFSSUBLR") + ", "
                                    + Motor.CrearParam(dcInsFiaDet, "ESEXTRANJERONOPENSION") + ", "
                                    + Motor.CrearParam(dcInsFiaDet, "TOTALMESADAPEN") + ", "
                                    + Motor.CrearParam(dcInsFiaDet, "ACTECO") + ", "
                                    + Motor.CrearParam(dcInsFiaDet, "NOVCOM") + ", "
                                    + Motor.CrearParam(dcInsFiaDet, "FECHAINICOM", DbType.Date) + ", "
                                    + Motor.CrearParam(dcInsFiaDet, "FECHAFINCOM", DbType.Date) + ")";
            #endregion

            // Returns the employee's fund affiliations of types 1, 2, 5, 12, 31, 32, 33 and 14
            // that took effect by the period end and were not disaffiliated before the period
            // start; a null FechaDesAfiliacion counts as still affiliated. The fund is joined to
            // Terceros_TCL through CodFondo = CodTercero. Each row gives the fund type,
            // CodAlterno, effective date, novelty type and third party.
            dcSelFondoEmp.CommandText = " Select CodFondoTipo,CodAlterno,FechaEfectiva,NovedadTipo,CodTercero From FONDOXEMPLEADO_TPP , Terceros_TCL Where CodFondo "
                                        + "= CodTercero and CodFondoTipo in(1,2,5,12,31,32,33,14) and CodEmpleado=" + Motor.CrearParam(dcSelFondoEmp, "CodEmpleado")
                                        + " and FechaEfectiva<=" + Motor.CrearParam(dcSelFondoEmp, "FechaFin")
                                        + " and (FechaDesAfiliacion >= " + Motor.CrearParam(dcSelFondoEmp, "FechaIni") + " or FechaDesAfiliacion is null)";

            // Same as dcSelFondoEmp but limited to fund types 5 and 24. Type 24 appears only in
            // this query, so it is the only command here that can return such affiliations.
            dcSelFondoEmpDoc.CommandText = " Select CodFondoTipo,CodAlterno,FechaEfectiva,NovedadTipo,CodTercero From FONDOXEMPLEADO_TPP , Terceros_TCL Where CodFondo "
                                           + "= CodTercero and CodFondoTipo in(5,24) and CodEmpleado=" + Motor.CrearParam(dcSelFondoEmpDoc, "CodEmpleado")
                                           + " and FechaEfectiva<=" + Motor.CrearParam(dcSelFondoEmpDoc, "FechaFin")
                                           + " and (FechaDesAfiliacion >= " + Motor.CrearParam(dcSelFondoEmpDoc, "FechaIni") + " or FechaDesAfiliacion is null)";

            // Reads one detail of a vinculacion with its scheme, risk group, hiring level,
            // liquidation start, novelty, basic salary and the company entry date from the header.
            // The row must match NumVinculacion, VinculacionDet, the owning CodEmployee, and
            // FechaIni exactly. A FechaIni that falls inside a detail but is not its start returns
            // nothing.
            dcSelVinc.CommandText =
                @" Select d.CodEsquema, d.CodGrupoRiesgo, d.CodNivelContratacion, d.FechaIniLiq, d.CodVinculacionNovedad, d.Basico, v.FechaIngresoEmpresa"
                + @" from VinculacionDet_TPP"
                + @" D,Vinculacion_TPP V Where D.NumVinculacion=V.NumVinculacion and V.NumVinculacion="
                + Motor.CrearParam(dcSelVinc, "NumVinculacion") +
                @" and D.VinculacionDet=" + Motor.CrearParam(dcSelVinc, "VinculacionDet") +
                @" and  V.CodEmpleado="
                + Motor.CrearParam(dcSelVinc, "CodEmpleado")
                + @" and D.FechaIni=" + Motor.CrearParam(dcSelVinc, "FechaIni", DbType.Date);

            // Reads back a detail row of a form for one vinculacion, limited to the columns up to
            // SubTipoCotizante. The absence breakdowns, SLN and LR columns written by dcInsFiaDet
            // are not read here.
            dcSelFiaDet.CommandText = "Select Periodo,SecFormulario,NumVinculacion,CodEmpleado,CodTerceroEps,CodTerceroAfp,CodTerceroArp,CodTerceroCcf,CodTerceroSena,"
                                      + "CodTerceroIcbf,CodTerceroEsap,CodTerceroMen,Estado,Sec,TipoCotizante,NovIng,NovRet,NovTde,NovTae,NovTdp,NovTap,NovVsp,NovVte,NovVst,"
                                      + "NovSln,NovIge,NovLma,NovVac,NovAvp,NovVct,NovIrp,CodAfpPertenece,CodAfpTraslada,CodEpsPertenece,CodEpsTraslada,CodCCF,DiasCotAfp,DiasCotEps,"
                                      + "DiasCotCCF,DiasCotArp,DiasCotFSP,SalarioBasico,IBCAfp,IBCEps,IBCArp,IBCCCF,IBCRef,AfpTarifa,AfpApObligatorio,AfpApVoluntarioEmpleado,"
                                      + "AfpApVoluntarioPatrono,AfpTotalAporte,AfpApFSP,AfpApFSPSubsistencia,AfpApSubsistenciaPensionados,AfpValorNoRetenido,EpsTarifa,EpsApObligatorio,"
                                      + "EpsUpcAdicional,EpsNumAutIncEG,EpsValorIncEG,EpsNumAutLicMat,EpsValorLicMat,ArpTarifa,ArpCentroTrabajo,ArpApObligatorio,ArpValorInc,CCFTarifa,"
                                      + "CCFAporte,SenaTarifa,SenaAporte,IcbfTarifa,IcbfAporte,EsapTarifa,EsapAporte,MinEduTarifa,MinEduAporte,CodCiudadUbicacion,AfpApEmpleado,AfpApPatrono,"
                                      + "EpsApEmpleado,EpsApPatrono,SubTipoCotizante From FiaDet_TCL"
                                      + " Where NumVinculacion=" + Motor.CrearParam(dcSelFiaDet, "NumVinculacion")
                                      + " and Periodo=" + Motor.CrearParam(dcSelFiaDet, "Periodo")
                                      + " and SecFormulario=" + Motor.CrearParam(dcSelFiaDet, "SecFormulario");

            // Each delete here removes all rows of one form from one table, matched on Periodo and
            // SecFormulario. Deleting a form that has no rows in a table affects nothing and is
            // not an error.
            dcDelFiaDet.CommandText = "Delete from FiaDet_TCL where Periodo=" + Motor.CrearParam(dcDelFiaDet, "Periodo") + " and SecFormulario = " + Motor.CrearParam(dcDelFiaDet, "SecFormulario");
            dcDelFiaAfp.CommandText = "Delete from FiaTotalAfp_TCL where Periodo=" + Motor.CrearParam(dcDelFiaAfp, "Periodo") + " and SecFormulario = " + Motor.CrearParam(dcDelFiaAfp, "SecFormulario");
            dcDelFiaEps.CommandText = "Delete from FiaTotalEps_TCL where Periodo=" + Motor.CrearParam(dcDelFiaEps, "Periodo") + " and SecFormulario = " + Motor.CrearParam(dcDelFiaEps, "SecFormulario");
            dcDelFiaArp.CommandText = "Delete from FiaTotalArp_TCL where Periodo=" + Motor.CrearParam(dcDelFiaArp, "Periodo") + " and SecFormulario = " + Motor.CrearParam(dcDelFiaArp, "SecFormulario");
            dcDelFiaCcf.CommandText = "Delete from FiaTotalCcf_TCL where Periodo=" + Motor.CrearParam(dcDelFiaCcf, "Periodo") + " and SecFormulario = " + Motor.CrearParam(dcDelFiaCcf, "SecFormulario");
            dcDelFiaEsap.CommandText = "Delete from FiaTotalEsap_TCL where Periodo=" + Motor.CrearParam(dcDelFiaEsap, "Periodo") + " and SecFormulario = " + Motor.CrearParam(dcDelFiaEsap, "SecFormulario");
            dcDelFiaIcbf.CommandText = "Delete from FiaTotalIcbf_TCL where Periodo=" + Motor.CrearParam(dcDelFiaIcbf, "Periodo") + " and SecFormulario = " + Motor.CrearParam(dcDelFiaIcbf, "SecFormulario");
            dcDelFiaMen.CommandText = "Delete from FiaTotalMen_TCL where Periodo=" + Motor.CrearParam(dcDelFiaMen, "Periodo") + " and SecFormulario = " + Motor.CrearParam(dcDelFiaMen, "SecFormulario");
            dcDelFiaSena.CommandText = "Delete from FiaTotalSena_TCL where Periodo=" + Motor.CrearParam(dcDelFiaSena, "Periodo") + " and SecFormulario = " + Motor.CrearParam(dcDelFiaSena, "SecFormulario");
            // Removes the summary row that dcInsTotal writes for the form.
            dcDelFiaTotal.CommandText = "Delete from FiaTotal_TCL where Periodo=" + Motor.CrearParam(dcDelFiaTotal, "Periodo") + " and SecFormulario = " + Motor.CrearParam(dcDelFiaTotal, "SecFormulario");
            // Removes every UPC beneficiary row of the form, whichever employee or family member
            // it belongs to.
            dcDelFiaBeneficiarioUPC.CommandText = "DELETE FROM FiaBeneficiarioUPC_TCL WHERE Periodo = " + Motor.CrearParam(dcDelFiaBeneficiarioUPC, "Periodo") + " AND SecFormulario = " + Motor.CrearParam(dcDelFiaBeneficiarioUPC, "SecFormulario");

            // Removes the form header from Fia_TCL.
            dcDelFia.CommandText = "Delete from Fia_TCL where Periodo=" + Motor.CrearParam(dcDelFia, "Periodo") + " and SecFormulario = " + Motor.CrearParam(dcDelFia, "SecFormulario");
            // dcDelFiaEnca holds the same delete on Fia_TCL as dcDelFia. It is a separate command
            // object with its own parameters, so each one's values are set independently.
            dcDelFiaEnca.CommandText = "Delete from Fia_TCL  where Periodo=" + Motor.CrearParam(dcDelFiaEnca, "Periodo") + " and  SecFormulario=" + Motor.CrearParam(dcDelFiaEnca, "SecFormulario");

            // Giving the typed collection table a primary key on CodColeccion enables Rows.Find by
            // code. While constraints are enforced, loading two rows with the same code raises a
            // constraint error.
            TablaColeccion_th.PrimaryKey = new DataColumn[] { TablaColeccion_th.CodColeccionColumn };
            // Same for the risk-group table: CodGrupoRiesgo becomes the key for Rows.Find, and a
            // duplicate code breaks the constraint.
            GrupoRiesgo_TPP.PrimaryKey = new DataColumn[] { GrupoRiesgo_TPP.CodGrupoRiesgoColumn };

            // Inserts one UPC beneficiary per employee family member, identified by
            // ConsecutivoFamiliar, with the health entity, UPC value, state and Sec. These are the
            // rows that dcDelFiaBeneficiarioUPC clears by form.
            dcInsFiaBeneficiarioUPC.CommandText = "INSERT INTO FIABENEFICIARIOUPC_TCL( " +
                                               "PERIODO, SECFORMULARIO, CODEMPLEADO, CONSECUTIVOFAMILIAR, " +
                                               "NUMVINCULACION, ESTADO, CODTERCEROEPS, EPSVALORUPC, SEC " +
                                             ") VALUES (" +
                                                Motor.CrearParam(dcInsFiaBeneficiarioUPC, "Periodo") + "," +
                                                Motor.CrearParam(dcInsFiaBeneficiarioUPC, "SecFormulario") + "," +
                                                Motor.CrearParam(dcInsFiaBeneficiarioUPC, "CodEmpleado") + "," +
                                                Motor.CrearParam(dcInsFiaBeneficiarioUPC, "ConsecutivoFamiliar") + "," +
                                                Motor.CrearParam(dcInsFiaBeneficiarioUPC, "NumVinculacion") + "," +
                                                Motor.CrearParam(dcInsFiaBeneficiarioUPC, "Estado") + "," +
                                                Motor.CrearParam(dcInsFiaBeneficiarioUPC, "CodTerceroEPS") + "," +
                                                Motor.CrearParam(dcInsFiaBeneficiarioUPC, "EPSValorUPC") + "," +
                                                Motor.CrearParam(dcInsFiaBeneficiarioUPC, "Sec") +
                                            ")";

            // Sets the state of a single header by its exact Periodo and SecFormulario, unlike
            // dcUpFiaEstado, which covers a range of form numbers.
            dcUpdEstadoFia.CommandText = "UPDATE Fia_TCL SET Estado = " + Motor.CrearParam(dcUpdEstadoFia, "Estado") +
                                        " WHERE Periodo = " + Motor.CrearParam(dcUpdEstadoFia, "Periodo") +
                                        " AND SecFormulario = " + Motor.CrearParam(dcUpdEstadoFia, "SecFormulario");

            // Sets one state on every detail row of the form at once, so a header and its details
            // can be given the same state with the same three values.
            dcUpdEstadoFiaDet.CommandText = "UPDATE FiaDet_TCL SET Estado = " + Motor.CrearParam(dcUpdEstadoFiaDet, "Estado") +
                                        " WHERE Periodo = " + Motor.CrearParam(dcUpdEstadoFiaDet, "Periodo") +
                                        " AND SecFormulario = " + Motor.CrearParam(dcUpdEstadoFiaDet, "SecFormulario");

            // Sets the state of a FiaSecFormulario_TCL row matched on five columns: Periodo,
            // PeriodoProceso, CodPlanillaTipo, CodTipo and Secuencia. All five must match, so one
            // wrong value updates nothing and raises no error.
            dcUpdEstadoFiaSF.CommandText = "UPDATE FiaSecFormulario_TCL SET Estado = " + Motor.CrearParam(dcUpdEstadoFiaSF, "Estado") +
                                           " WHERE Periodo = " + Motor.CrearParam(dcUpdEstadoFiaSF, "Periodo") +
                                           " AND PeriodoProceso = " + Motor.CrearParam(dcUpdEstadoFiaSF, "PeriodoProceso") +
                                           " AND CodPlanillaTipo = " + Motor.CrearParam(dcUpdEstadoFiaSF, "CodPlanillaTipo") +
                                           " AND CodTipo = " + Motor.CrearParam(dcUpdEstadoFiaSF, "CodTipo") +
                                           " AND Secuencia = " + Motor.CrearParam(dcUpdEstadoFiaSF, "Secuencia");
        }
        #endregion
    }
}
