/*
 * Assigns budget codes to the payroll liquidation rows of one nomina, driven by a request whose
 * parameters arrive as XML. The constructor prepares one connection and seven parameterized UPDATE
 * commands on it. Inicializar stores the XML and the request id and marks the request as in
 * process. Ejecutar reads the parameters, first resets Vigencia and clears CodUnidad, CodRecurso
 * and CodGasto, then, depending on a type parameter, runs either four or two passes that fill
 * those codes from PresupuestoConcepto_TCL. Progress, completion and errors are reported through
 * PeticionBD.CambiarEstado, and DisposeObject releases the connection and commands.
 */
using System;
using EVROLIN.HG.BD;
using System.Data;
using EVROLIN.HG.Comun;
using System.Xml;
using EVROLIN.HG.Proceso;
using EvbeLio.Rpt.CL;

namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Each instance serves one request: Inicializar must run before Ejecutar, because the
    /// parameter XML and CodPeticion are only set there.
    /// </summary>
    public class AplicarPresupuesto : BaseBD, IArchivosPLanos
    {
        /// <summary>
        /// Shared by all seven commands below; DisposeObject disposes it together with them.
        /// </summary>
        private IDbConnection cnBD;
        /// <summary>
        /// Reports the request's state; Inicializar replaces the instance created in the
        /// constructor.
        /// </summary>
        private PeticionBD bdPeticion;
        /// <summary>
        /// Resets Vigencia and clears the budget codes; always the first update Ejecutar runs.
        /// </summary>
        private IDbCommand dcUpdLiqVigencia;
        /// <summary>
        /// Tc1 to Tc4 match budget rows through the worker's cargo and run only when the type
        /// parameter is 1; Tc1 takes budget rows with neither CodCentroCosto nor CodEsquema, Tc2
        /// those with a centro de costo, Tc3 those with an esquema, Tc4 those with both.
        /// </summary>
        private IDbCommand dcUpdPresupTc1;
        private IDbCommand dcUpdPresupTc2;
        private IDbCommand dcUpdPresupTc3;
        private IDbCommand dcUpdPresupTc4;
        /// <summary>
        /// Es1 and Es2 match budget rows through VinculacionDet_TPP.CodEsquema and run only when
        /// the type parameter is 2; Es1 takes budget rows without CodCentroCosto, Es2 those with
        /// one.
        /// </summary>
        private IDbCommand dcUpdPresupEs1;
        private IDbCommand dcUpdPresupEs2;

        /// <summary>
        /// Id of the request whose state is changed; set in Inicializar.
        /// </summary>
        private long CodPeticion;
        /// <summary>
        /// Request parameters as XML, parsed again by ResultadoParametro on every call.
        /// </summary>
        private string sParamXML = "";
        /// <summary>
        /// Builds all SQL once. The text that Motor.CrearParam returns for each named parameter is
        /// spliced into the statement, and Ejecutar later sets values under the same names through
        /// Motor.ValorParam, so a renamed parameter must change in both places.
        /// </summary>
        public AplicarPresupuesto(Motor MotorBD) : base(MotorBD)
        {
            bdPeticion = new PeticionBD(Motor);
            cnBD = Motor.CrearConnection();
            dcUpdLiqVigencia = Motor.CrearCommand(cnBD);
            dcUpdPresupTc1 = Motor.CrearCommand(cnBD);
            dcUpdPresupTc2 = Motor.CrearCommand(cnBD);
            dcUpdPresupTc3 = Motor.CrearCommand(cnBD);
            dcUpdPresupTc4 = Motor.CrearCommand(cnBD);
            dcUpdPresupEs1 = Motor.CrearCommand(cnBD);
            dcUpdPresupEs2 = Motor.CrearCommand(cnBD);

            // Targets liquidation rows whose CodEsquema belongs to the given esquema group and
            // whose CodProcedencia belongs to the given procedencia group, for the given nomina
            // while its ProcesoLiquidacion_TCL row has Estado 'P'. Vigencia becomes the number
            // formed by the first four characters of CodNomina, so one starting with 0150 gets
            // 150; if those characters are not numeric the conversion raises an error. Clearing
            // the three codes here means a row no later pass matches ends with them null.
            dcUpdLiqVigencia.CommandText = " Update Liquidacion_TCL L Set Vigencia = To_Number(substr(CodNomina,1,4)), CodUnidad= null, CodRecurso=null, CodGasto=null"
                + " where Exists("
                + " Select * From EsquemaGrupoDet_TCL DGE,GrupoProcedenciaDet_TCL  DGP"
                + " where DGE.CodEsquema = L.CodEsquema and DGE.CodEsquemaGrupo=" + Motor.CrearParam(dcUpdLiqVigencia, "CodEsquemaGrupo")
                + " and DGP.CodGrupoProcedencia = " + Motor.CrearParam(dcUpdLiqVigencia, "CodGrupoProcedencia")
                + " and DGP.CodProcedencia = L.CodProcedencia"
                + ") and Exists (Select * from ProcesoLiquidacion_TCL Lb "
                + " where Lb.CodNomina=l.CodNomina and Lb.Estado='P' and Lb.CodNomina= " + Motor.CrearParam(dcUpdLiqVigencia, "CodNomina")
                + ")";

            // The SET subquery picks the budget row for the concept, with CodCentroCosto and
            // CodEsquema both null, whose CodUnidad maps through AliasNumero_FRTH to the cargo
            // type of the liquidation's vinculación detail (the CodEncargo cargo when set, else
            // CodCargoEmpresa), with matching CodArea and esPublica null or equal to the tercero's
            // Publica. The outer WHERE repeats it inside Exists because a SET subquery finding
            // nothing yields null and would wipe codes from other passes; it must also yield at
            // most one row per liquidation row, or the statement raises an error.
            dcUpdPresupTc1.CommandText = " Update Liquidacion_TCL l Set (l.CodUnidad,l.CodRecurso,l.CodGasto) = ("
                   + " Select p.CodUnidad,p.CodRecurso,p.CodGasto From PresupuestoConcepto_TCL p Where "
                   + " l.CodConcepto=p.CodConcepto"
                   + " And p.CodCentroCosto is NULL And p.CodEsquema is NULL"
                   + " And Exists("
                   + " Select *  From VinculacionDet_TPP vd, CargoEmpresa_TPP ce, Cargo_TPP c"
                   + " Where vd.NumVinculacion=l.NumVinculacion"
                   + " And vd.VinculacionDet=l.VinculacionDet"
                   + " And ce.CodCargoEmpresa=Case When vd.CodEncargo is null Then vd.CodCargoEmpresa Else vd.CodEncargo End"
                   + " And c.CodCargo=ce.CodCargo"
                   + " And c.CodCargoTipo=AliasNumero_FRTH('CODUNIDADPRESUPUESTO',p.CodUnidad)"
                   + " And vd.CodArea=p.CodArea"
                   + " ) And (p.esPublica is NULL Or p.esPublica = ("
                   + " Select t.Publica"
                   + " From Terceros_TCL t"
                   + " Where t.CodTercero=l.CodTercero))) Where Exists("
                   + " Select * From EsquemaGrupoDet_TCL e, GrupoProcedenciaDet_TCL p"
                   + " Where e.CodEsquema=l.CodEsquema"
                   + " And p.CodProcedencia=l.CodProcedencia"
                   + " And e.CodEsquemaGrupo=" + Motor.CrearParam(dcUpdPresupTc1, "CodEsquemaGrupo")
                   + " And p.CodGrupoProcedencia=" + Motor.CrearParam(dcUpdPresupTc1, "CodGrupoProcedencia")
                   + " ) And Exists ("
                   + " Select * from ProcesoLiquidacion_TCL pl"
                   + " Where pl.CodNomina=l.CodNomina"
                   + " And pl.Estado='P'"
                   + " And pl.CodNomina=" + Motor.CrearParam(dcUpdPresupTc1, "CodNomina")
                   + " ) And l.TipoConcepto in ('I','A')"
                   + " And l.ClaseConcepto <> 'RI'"
                   + " And Exists("
                   + " Select * From PresupuestoConcepto_TCL p Where "
                   + " l.CodConcepto=p.CodConcepto"
                   + " And p.CodCentroCosto is NULL And p.CodEsquema is NULL"
                   + " And Exists("
                   + " Select *  From VinculacionDet_TPP vd, CargoEmpresa_TPP ce, Cargo_TPP c"
                   + " Where vd.NumVinculacion=l.NumVinculacion"
                   + " And vd.VinculacionDet=l.VinculacionDet"
                   + " And ce.CodCargoEmpresa=Case When vd.CodEncargo is null Then vd.CodCargoEmpresa Else vd.CodEncargo End"
                   + " And c.CodCargo=ce.CodCargo"
                   + " And c.CodCargoTipo=AliasNumero_FRTH('CODUNIDADPRESUPUESTO',p.CodUnidad)"
                   + " And vd.CodArea=p.CodArea"
                   + " ) And (p.esPublica is NULL Or p.esPublica = ("
                   + " Select t.Publica From Terceros_TCL t where t.CodTercero=l.CodTercero))"
                   + ")";

            // Same as the first pass, plus TipoConcepto 'I' or 'A' and ClaseConcepto other than
            // 'RI', but for budget rows that have a CodCentroCosto, which must equal the
            // vinculación detail's. Running after the first pass, it overwrites the codes of any
            // row both match, so a concept with a general budget row and one for its centro de
            // costo ends with the latter's codes.
            dcUpdPresupTc2.CommandText = " Update Liquidacion_TCL l Set (l.CodUnidad,l.CodRecurso,l.CodGasto) = ("
                               + " Select p.CodUnidad,p.CodRecurso,p.CodGasto From PresupuestoConcepto_TCL p Where "
                               + " l.CodConcepto=p.CodConcepto"
                               + " And p.CodCentroCosto is NOT NULL And p.CodEsquema is NULL"
                               + " And Exists("
                               + " Select *  From VinculacionDet_TPP vd, CargoEmpresa_TPP ce, Cargo_TPP c"
                               + " Where vd.NumVinculacion=l.NumVinculacion"
                               + " And vd.VinculacionDet=l.VinculacionDet"
                               + " And ce.CodCargoEmpresa=Case When vd.CodEncargo is null Then vd.CodCargoEmpresa Else vd.CodEncargo End"
                               + " And c.CodCargo=ce.CodCargo"
                               + " And c.CodCargoTipo=AliasNumero_FRTH('CODUNIDADPRESUPUESTO',p.CodUnidad)"
                               + " And vd.CodArea=p.CodArea"
                               + " And vd.CodCentroCosto=p.CodCentroCosto"
                               + " ) And (p.esPublica is NULL Or p.esPublica = ("
                               + " Select t.Publica"
                               + " From Terceros_TCL t"
                               + " Where t.CodTercero=l.CodTercero))) Where Exists("
                               + " Select * From EsquemaGrupoDet_TCL e, GrupoProcedenciaDet_TCL p"
                               + " Where e.CodEsquema=l.CodEsquema"
                               + " And p.CodProcedencia=l.CodProcedencia"
                               + " And e.CodEsquemaGrupo=" + Motor.CrearParam(dcUpdPresupTc2, "CodEsquemaGrupo")
                               + " And p.CodGrupoProcedencia=" + Motor.CrearParam(dcUpdPresupTc2, "CodGrupoProcedencia")
                               + " ) And Exists ("
                               + " Select * from ProcesoLiquidacion_TCL pl"
                               + " Where pl.CodNomina=l.CodNomina"
                               + " And pl.Estado='P'"
                               + " And pl.CodNomina=" + Motor.CrearParam(dcUpdPresupTc2, "CodNomina")
                               + " ) And l.TipoConcepto in ('I','A')"
                               + " And l.ClaseConcepto <> 'RI'"
                               + " And Exists("
                               + " Select * From PresupuestoConcepto_TCL p Where "
                               + " l.CodConcepto=p.CodConcepto"
                               + " And p.CodCentroCosto is NOT NULL And p.CodEsquema is NULL"
                               + " And Exists("
                               + " Select *  From VinculacionDet_TPP vd, CargoEmpresa_TPP ce, Cargo_TPP c"
                               + " Where vd.NumVinculacion=l.NumVinculacion"
                               + " And vd.VinculacionDet=l.VinculacionDet"
                               + " And ce.CodCargoEmpresa=Case When vd.CodEncargo is null Then vd.CodCargoEmpresa Else vd.CodEncargo End"
                               + " And c.CodCargo=ce.CodCargo"
                               + " And c.CodCargoTipo=AliasNumero_FRTH('CODUNIDADPRESUPUESTO',p.CodUnidad)"
                               + " And vd.CodArea=p.CodArea"
                               + " And vd.CodCentroCosto=p.CodCentroCosto"
                               + " ) And (p.esPublica is NULL Or p.esPublica = ("
                               + " Select t.Publica From Terceros_TCL t where t.CodTercero=l.CodTercero))"
                               + ")";

            // Third pass: budget rows with a CodEsquema but no CodCentroCosto, matched against
            // vd.CodEsquema. A row matched by both the second and third passes keeps the third's
            // codes, since each later update replaces the earlier values.
            dcUpdPresupTc3.CommandText = " Update Liquidacion_TCL l Set (l.CodUnidad,l.CodRecurso,l.CodGasto) = ("
                               + " Select p.CodUnidad,p.CodRecurso,p.CodGasto From PresupuestoConcepto_TCL p Where "
                               + " l.CodConcepto=p.CodConcepto"
                               + " And p.CodCentroCosto is NULL And p.CodEsquema is NOT NULL"
                               + " And Exists("
                               + " Select *  From VinculacionDet_TPP vd, CargoEmpresa_TPP ce, Cargo_TPP c"
                               + " Where vd.NumVinculacion=l.NumVinculacion"
                               + " And vd.VinculacionDet=l.VinculacionDet"
                               + " And ce.CodCargoEmpresa=Case When vd.CodEncargo is null Then vd.CodCargoEmpresa Else vd.CodEncargo End"
                               + " And c.CodCargo=ce.CodCargo"
                               + " And c.CodCargoTipo=AliasNumero_FRTH('CODUNIDADPRESUPUESTO',p.CodUnidad)"
                               + " And vd.CodArea=p.CodArea"
                               + " And vd.CodEsquema=p.CodEsquema"
                               + " ) And (p.esPublica is NULL Or p.esPublica = ("
                               + " Select t.Publica"
                               + " From Terceros_TCL t"
                               + " Where t.CodTercero=l.CodTercero))) Where Exists("
                               + " Select * From EsquemaGrupoDet_TCL e, GrupoProcedenciaDet_TCL p"
                               + " Where e.CodEsquema=l.CodEsquema"
                               + " And p.CodProcedencia=l.CodProcedencia"
                               + " And e.CodEsquemaGrupo=" + Motor.CrearParam(dcUpdPresupTc3, "CodEsquemaGrupo")
                               + " And p.CodGrupoProcedencia=" + Motor.CrearParam(dcUpdPresupTc3, "CodGrupoProcedencia")
                               + " ) And Exists ("
                               + " Select * from ProcesoLiquidacion_TCL pl"
                               + " Where pl.CodNomina=l.CodNomina"
                               + " And pl.Estado='P'"
                               + " And pl.CodNomina=" + Motor.CrearParam(dcUpdPresupTc3, "CodNomina")
                               + " ) And l.TipoConcepto in ('I','A')"
                               + " And l.ClaseConcepto <> 'RI'"
                               + " And Exists("
                               + " Select * From PresupuestoConcepto_TCL p Where "
                               + " l.CodConcepto=p.CodConcepto"
                               + " And p.CodCentroCosto is NULL And p.CodEsquema is NOT NULL"
                               + " And Exists("
                               + " Select *  From VinculacionDet_TPP vd, CargoEmpresa_TPP ce, Cargo_TPP c"
                               + " Where vd.NumVinculacion=l.NumVinculacion"
                               + " And vd.VinculacionDet=l.VinculacionDet"
                               + " And ce.CodCargoEmpresa=Case When vd.CodEncargo is null Then vd.CodCargoEmpresa Else vd.CodEncargo End"
                               + " And c.CodCargo=ce.CodCargo"
                               + " And c.CodCargoTipo=AliasNumero_FRTH('CODUNIDADPRESUPUESTO',p.CodUnidad)"
                               + " And vd.CodArea=p.CodArea"
                               + " And vd.CodEsquema=p.CodEsquema"
                               + " ) And (p.esPublica is NULL Or p.esPublica = ("
                               + " Select t.Publica From Terceros_TCL t where t.CodTercero=l.CodTercero))"
                               + ")";

            // Fourth and narrowest pass: budget rows with both CodCentroCosto and CodEsquema, both
            // matched against the vinculación detail, so for the rows it matches its codes
            // override those of all earlier passes.
            dcUpdPresupTc4.CommandText = " Update Liquidacion_TCL l Set (l.CodUnidad,l.CodRecurso,l.CodGasto) = ("
                               + " Select p.CodUnidad,p.CodRecurso,p.CodGasto From PresupuestoConcepto_TCL p Where "
                               + " l.CodConcepto=p.CodConcepto"
                               + " And p.CodCentroCosto is NOT NULL And p.CodEsquema is NOT NULL"
                               + " And Exists("
                               + " Select *  From VinculacionDet_TPP vd, CargoEmpresa_TPP ce, Cargo_TPP c"
                               + " Where vd.NumVinculacion=l.NumVinculacion"
                               + " And vd.VinculacionDet=l.VinculacionDet"
                               + " And ce.CodCargoEmpresa=Case When vd.CodEncargo is null Then vd.CodCargoEmpresa Else vd.CodEncargo End"
                               + " And c.CodCargo=ce.CodCargo"
                               + " And c.CodCargoTipo=AliasNumero_FRTH('CODUNIDADPRESUPUESTO',p.CodUnidad)"
                               + " And vd.CodArea=p.CodArea"
                               + " And vd.CodCentroCosto=p.CodCentroCosto"
                               + " And vd.CodEsquema=p.CodEsquema"
                               + " ) And (p.esPublica is NULL Or p.esPublica = ("
                               + " Select t.Publica"
                               + " From Terceros_TCL t"
                               + " Where t.CodTercero=l.CodTercero))) Where Exists("
                               + " Select * From EsquemaGrupoDet_TCL e, GrupoProcedenciaDet_TCL p"
                               + " Where e.CodEsquema=l.CodEsquema"
                               + " And p.CodProcedencia=l.CodProcedencia"
                               + " And e.CodEsquemaGrupo=" + Motor.CrearParam(dcUpdPresupTc4, "CodEsquemaGrupo")
                               + " And p.CodGrupoProcedencia=" + Motor.CrearParam(dcUpdPresupTc4, "CodGrupoProcedencia")
                               + " ) And Exists ("
                               + " Select * from ProcesoLiquidacion_TCL pl"
                               + " Where pl.CodNomina=l.CodNomina"
                               + " And pl.Estado='P'"
                               + " And pl.CodNomina=" + Motor.CrearParam(dcUpdPresupTc4, "CodNomina")
                               + " ) And l.TipoConcepto in ('I','A')"
                               + " And l.ClaseConcepto <> 'RI'"
                               + " And Exists("
                               + " Select * From PresupuestoConcepto_TCL p Where "
                               + " l.CodConcepto=p.CodConcepto"
                               + " And p.CodCentroCosto is NOT NULL And p.CodEsquema is NOT NULL"
                               + " And Exists("
                               + " Select *  From VinculacionDet_TPP vd, CargoEmpresa_TPP ce, Cargo_TPP c"
                               + " Where vd.NumVinculacion=l.NumVinculacion"
                               + " And vd.VinculacionDet=l.VinculacionDet"
                               + " And ce.CodCargoEmpresa=Case When vd.CodEncargo is null Then vd.CodCargoEmpresa Else vd.CodEncargo End"
                               + " And c.CodCargo=ce.CodCargo"
                               + " And c.CodCargoTipo=AliasNumero_FRTH('CODUNIDADPRESUPUESTO',p.CodUnidad)"
                               + " And vd.CodArea=p.CodArea"
                               + " And vd.CodCentroCosto=p.CodCentroCosto"
                               + " And vd.CodEsquema=p.CodEsquema"
                               + " ) And (p.esPublica is NULL Or p.esPublica = ("
                               + " Select t.Publica From Terceros_TCL t where t.CodTercero=l.CodTercero))"
                               + ")";

            // Type 2 variant: instead of following the cargo chain, the vinculación detail's own
            // CodEsquema must equal AliasNumero_FRTH('CODUNIDADPRESUPUESTO', p.CodUnidad), plus
            // the CodArea match; only budget rows with neither CodCentroCosto nor CodEsquema
            // qualify. The outer Exists again keeps unmatched rows from being set to null.
            dcUpdPresupEs1.CommandText = " Update Liquidacion_TCL l Set (l.CodUnidad,l.CodRecurso,l.CodGasto) = ("
                               + " Select p.CodUnidad,p.CodRecurso,p.CodGasto From PresupuestoConcepto_TCL p Where "
                               + " l.CodConcepto=p.CodConcepto"
                               + " And p.CodCentroCosto is NULL And p.CodEsquema is NULL"
                               + " And Exists("
                               + " Select *  From VinculacionDet_TPP vd"
                               + " Where vd.NumVinculacion=l.NumVinculacion"
                               + " And vd.VinculacionDet=l.VinculacionDet"
                               + " And vd.CodEsquema=AliasNumero_FRTH('CODUNIDADPRESUPUESTO',p.CodUnidad)"
                               + " And vd.CodArea=p.CodArea"
                               + " ) And (p.esPublica is NULL Or p.esPublica = ("
                               + " Select t.Publica"
                               + " From Terceros_TCL t"
                               + " Where t.CodTercero=l.CodTercero))) Where Exists("
                               + " Select * From EsquemaGrupoDet_TCL e, GrupoProcedenciaDet_TCL p"
                               + " Where e.CodEsquema = l.CodEsquema"
                               + " And p.CodProcedencia = l.CodProcedencia"
                               + " And e.CodEsquemaGrupo=" + Motor.CrearParam(dcUpdPresupEs1, "CodEsquemaGrupo")
                               + " And p.CodGrupoProcedencia=" + Motor.CrearParam(dcUpdPresupEs1, "CodGrupoProcedencia")
                               + " ) And Exists ("
                               + " Select * from ProcesoLiquidacion_TCL pl"
                               + " Where pl.CodNomina=l.CodNomina"
                               + " And pl.Estado='P'"
                               + " And pl.CodNomina=" + Motor.CrearParam(dcUpdPresupEs1, "CodNomina")
                               + " ) And l.TipoConcepto in ('I','A')"
                               + " And l.ClaseConcepto <> 'RI'"
                               + " And Exists("
                               + " Select * From PresupuestoConcepto_TCL p Where "
                               + " l.CodConcepto = p.CodConcepto"
                               + " And p.CodCentroCosto is NULL And p.CodEsquema is NULL"
                               + " And Exists("
                               + " Select *  From VinculacionDet_TPP vd"
                               + " Where vd.NumVinculacion=l.NumVinculacion"
                               + " And vd.VinculacionDet=l.VinculacionDet"
                               + " And vd.CodEsquema=AliasNumero_FRTH('CODUNIDADPRESUPUESTO',p.CodUnidad)"
                               + " And vd.CodArea=p.CodArea"
                               + " ) And (p.esPublica is NULL Or p.esPublica = ("
                               + " Select t.Publica From Terceros_TCL t where t.CodTercero = l.CodTercero))"
                               + ")";

            // Second type 2 pass: budget rows whose CodCentroCosto equals the vinculación
            // detail's; it runs after Es1, so its codes replace Es1's for rows both match. Budget
            // rows with a CodEsquema are used by neither type 2 pass.
            dcUpdPresupEs2.CommandText = " Update Liquidacion_TCL l Set (l.CodUnidad,l.CodRecurso,l.CodGasto) = ("
                               + " Select p.CodUnidad,p.CodRecurso,p.CodGasto From PresupuestoConcepto_TCL p Where "
                               + " l.CodConcepto=p.CodConcepto"
                               + " And p.CodCentroCosto is NOT NULL And p.CodEsquema is NULL"
                               + " And Exists("
                               + " Select *  From VinculacionDet_TPP vd"
                               + " Where vd.NumVinculacion=l.NumVinculacion"
                               + " And vd.VinculacionDet=l.VinculacionDet"
                               + " And vd.CodEsquema=AliasNumero_FRTH('CODUNIDADPRESUPUESTO',p.CodUnidad)"
                               + " And vd.CodArea=p.CodArea"
                               + " And vd.CodCentroCosto=p.CodCentroCosto"
                               + " ) And (p.esPublica is NULL Or p.esPublica = ("
                               + " Select t.Publica"
                               + " From Terceros_TCL t"
                               + " Where t.CodTercero=l.CodTercero))) Where Exists("
                               + " Select * From EsquemaGrupoDet_TCL e, GrupoProcedenciaDet_TCL p"
                               + " Where e.CodEsquema = l.CodEsquema"
                               + " And p.CodProcedencia = l.CodProcedencia"
                               + " And e.CodEsquemaGrupo=" + Motor.CrearParam(dcUpdPresupEs2, "CodEsquemaGrupo")
                               + " And p.CodGrupoProcedencia=" + Motor.CrearParam(dcUpdPresupEs2, "CodGrupoProcedencia")
                               + " ) And Exists ("
                               + " Select * from ProcesoLiquidacion_TCL pl"
                               + " Where pl.CodNomina=l.CodNomina"
                               + " And pl.Estado='P'"
                               + " And pl.CodNomina=" + Motor.CrearParam(dcUpdPresupEs2, "CodNomina")
                               + " ) And l.TipoConcepto in ('I','A')"
                               + " And l.ClaseConcepto <> 'RI'"
                               + " And Exists("
                               + " Select * From PresupuestoConcepto_TCL p Where "
                               + " l.CodConcepto = p.CodConcepto"
                               + " And p.CodCentroCosto is NOT NULL And p.CodEsquema is NULL"
                               + " And Exists("
                               + " Select *  From VinculacionDet_TPP vd"
                               + " Where vd.NumVinculacion=l.NumVinculacion"
                               + " And vd.VinculacionDet=l.VinculacionDet"
                               + " And vd.CodEsquema=AliasNumero_FRTH('CODUNIDADPRESUPUESTO',p.CodUnidad)"
                               + " And vd.CodArea=p.CodArea"
                               + " And vd.CodCentroCosto=p.CodCentroCosto"
                               + " ) And (p.esPublica is NULL Or p.esPublica = ("
                               + " Select t.Publica From Terceros_TCL t where t.CodTercero = l.CodTercero))"
                               + ")";
        }
        /// <summary>
        /// Disposes the shared connection and the seven commands only when disposing is true, but
        /// clears the references in both cases, so the instance cannot run its updates afterward.
        /// </summary>
        public void DisposeObject(bool disposing)
        {
            if (disposing)
            {
                cnBD.Dispose();
                dcUpdLiqVigencia.Dispose();
                dcUpdPresupTc1.Dispose();
                dcUpdPresupTc2.Dispose();
                dcUpdPresupTc3.Dispose();
                dcUpdPresupTc4.Dispose();
                dcUpdPresupEs1.Dispose();
                dcUpdPresupEs2.Dispose();
            }
            cnBD = null;
            dcUpdLiqVigencia = null;
            dcUpdPresupTc1 = null;
            dcUpdPresupTc2 = null;
            dcUpdPresupTc3 = null;
            dcUpdPresupTc4 = null;
            dcUpdPresupEs1 = null;
            dcUpdPresupEs2 = null;
        }


        /// <summary>
        /// Stores the parameter XML and request id that Ejecutar depends on, then sets the request
        /// to the in-process state.
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            CterEspeciales=CterEspeciales;
            ArchivoBase=ArchivoBase;
            // Later state changes, including those in Ejecutar, go through this new instance.
            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }
        /// <summary>
        /// Ignores its argument and runs the same work, so it can be passed where a method taking
        /// one object is expected.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }
        /// <summary>
        /// Parameter positions in the XML: 0 is the esquema group, 1 the procedencia group, 2 the
        /// nomina, 3 the type; positions 0 to 2 are bound to every command under the same names.
        /// </summary>
        public void Ejecutar()
        {
            int Tipo = 0;
            try
            {
                // The type must parse as an int, otherwise the exception goes straight to the
                // catch block before any update runs. Values other than 1 or 2 leave only the
                // vigencia update.
                Tipo = int.Parse(ResultadoParametro(3).ToString());
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Aplicando Presupuesto de Vigencias");
                Motor.ValorParam(dcUpdLiqVigencia, "CodEsquemaGrupo", ResultadoParametro(0));
                Motor.ValorParam(dcUpdLiqVigencia, "CodGrupoProcedencia", ResultadoParametro(1));
                Motor.ValorParam(dcUpdLiqVigencia, "CodNomina", ResultadoParametro(2));
                // Runs before any budget pass because it clears the three codes those passes fill;
                // in the reverse order it would erase their work.
                Motor.EjecutarNoQuery(dcUpdLiqVigencia);
                // Type 1: the four cargo-based passes, from least to most specific, so the last
                // pass matching a row decides its codes.
                if (Tipo == 1)
                {
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Aplicando Presupuesto");

                    Motor.ValorParam(dcUpdPresupTc1, "CodEsquemaGrupo", ResultadoParametro(0));
                    Motor.ValorParam(dcUpdPresupTc1, "CodGrupoProcedencia", ResultadoParametro(1));
                    Motor.ValorParam(dcUpdPresupTc1, "CodNomina", ResultadoParametro(2));
                    Motor.EjecutarNoQuery(dcUpdPresupTc1);

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Aplicando Presupuesto");
                    Motor.ValorParam(dcUpdPresupTc2, "CodEsquemaGrupo", ResultadoParametro(0));
                    Motor.ValorParam(dcUpdPresupTc2, "CodGrupoProcedencia", ResultadoParametro(1));
                    Motor.ValorParam(dcUpdPresupTc2, "CodNomina", ResultadoParametro(2));
                    Motor.EjecutarNoQuery(dcUpdPresupTc2);

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Aplicando Presupuesto");
                    Motor.ValorParam(dcUpdPresupTc3, "CodEsquemaGrupo", ResultadoParametro(0));
                    Motor.ValorParam(dcUpdPresupTc3, "CodGrupoProcedencia", ResultadoParametro(1));
                    Motor.ValorParam(dcUpdPresupTc3, "CodNomina", ResultadoParametro(2));
                    Motor.EjecutarNoQuery(dcUpdPresupTc3);

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Aplicando Presupuesto");
                    Motor.ValorParam(dcUpdPresupTc4, "CodEsquemaGrupo", ResultadoParametro(0));
                    Motor.ValorParam(dcUpdPresupTc4, "CodGrupoProcedencia", ResultadoParametro(1));
                    Motor.ValorParam(dcUpdPresupTc4, "CodNomina", ResultadoParametro(2));
                    Motor.EjecutarNoQuery(dcUpdPresupTc4);
                }
                // Type 2: the two esquema-based passes; the type can equal only one of 1 and 2, so
                // at most one branch runs.
                if (Tipo == 2)
                {
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Aplicando Presupuesto");
                    Motor.ValorParam(dcUpdPresupEs1, "CodEsquemaGrupo", ResultadoParametro(0));
                    Motor.ValorParam(dcUpdPresupEs1, "CodGrupoProcedencia", ResultadoParametro(1));
                    Motor.ValorParam(dcUpdPresupEs1, "CodNomina", ResultadoParametro(2));
                    Motor.EjecutarNoQuery(dcUpdPresupEs1);

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Aplicando Presupuesto");
                    Motor.ValorParam(dcUpdPresupEs2, "CodEsquemaGrupo", ResultadoParametro(0));
                    Motor.ValorParam(dcUpdPresupEs2, "CodGrupoProcedencia", ResultadoParametro(1));
                    Motor.ValorParam(dcUpdPresupEs2, "CodNomina", ResultadoParametro(2));
                    Motor.EjecutarNoQuery(dcUpdPresupEs2);
                }                    
                    // Reached only when every executed update completed without an exception.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Proceso Terminado");
            }
            catch (Exception Ex)
            {
                // Any failure, from XML parsing to SQL, is logged and stored as the request's
                // error state with the full exception text; updates executed before the failure
                // have already run.
                UtilHG.EventoCatch(Ex);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, Ex.ToString());
            }
        }

        /// <summary>
        /// Returns the value of the iIndex-th Param under the Params child of the first
        /// PeticionReporte element, parsing sParamXML anew on each call; Ejecutar calls it at least
        /// four times per run. An index past the last Param gives a null node and a
        /// NullReferenceException.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            decimal iCod;
            object oValor;
            string sTipoDato;
            XmlDocument xmlDocument = new XmlDocument();
            xmlDocument.LoadXml(sParamXML);
            XmlNode xmlTerceros = xmlDocument.GetElementsByTagName("PeticionReporte")[0];
            XmlNode xmlParams = xmlTerceros.SelectSingleNode("Params").SelectNodes("Param")[iIndex];
            // Cod must parse as a decimal or the call throws.
            iCod = decimal.Parse(xmlParams.SelectSingleNode("Cod").InnerText);

            sTipoDato = xmlParams.SelectSingleNode("TipoDato").InnerText.ToString();
            // TipoDato F yields a DateTime parsed exactly as year/month/day; with a null provider
            // the current culture applies, so the slash in the pattern matches that culture's date
            // separator. Any other TipoDato returns Valor as a string, which the commands receive
            // as such.
            if (sTipoDato == "F")
                oValor = DateTime.ParseExact(xmlParams.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                oValor = xmlParams.SelectSingleNode("Valor").InnerText.ToString();
            return oValor;
        }
    }
}
