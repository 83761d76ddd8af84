/*
 * Fills the CodUnidad, CodRecurso and CodGasto columns of Liquidacion_TCL rows from rules in
 * PresupuestoConcepto_TCL for one CodNomina, and reports progress on a request record. The
 * constructor builds seven parameterized UPDATE commands on one shared connection, and Inicializar
 * stores the request XML and request code. Ejecutar reads its parameters from that XML and first
 * runs a reset that sets Vigencia and clears the three codes. Parameter 3 then selects either four
 * cargo-based fill-in updates or two esquema-based ones. Updates run from the least to the most
 * specific rule, so a later update overwrites an earlier one on any row both fit.
 */
using System;
using System.Xml;
using System.Data;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Comun;
// using EvbeLio.HG.Modelo.Entidad; (no part declares this namespace)

namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Its whole effect is the UPDATE statements run on Liquidacion_TCL plus the status changes on
    /// the request, and it writes no file. Motor comes through the base constructor and creates the
    /// connection, the commands and their parameters.
    /// </summary>
    public class AplicarPresupuestoV2 : BaseBD, IArchivosPLanos
    {

        #region Atributos
        /// <summary>
        /// Single connection that every command below is bound to; it is created in the constructor
        /// and released only through DisposeObject.
        /// </summary>
        IDbConnection cnBD;
        /// <summary>
        /// Writes the request status that the caller sees; Inicializar replaces it with a fresh
        /// instance.
        /// </summary>
        PeticionBD bdPeticion;
        /// <summary>
        /// Key of the request whose status is changed; it stays zero until Inicializar sets it.
        /// </summary>
        long CodPeticion;

        /// <summary>
        /// Resets Vigencia and clears the three codes; Ejecutar always runs it first, whatever
        /// parameter 3 holds.
        /// </summary>
        IDbCommand dcUpdLiqVigencia;
        /// <summary>
        /// Tc1 to Tc4 run only when parameter 3 is 1. All six fill-in commands share one outer
        /// WHERE: the row must be in the given esquema and procedencia groups and belong to the
        /// given CodNomina in state P or E. Its ClaseConcepto must differ from 'RI', and a null
        /// ClaseConcepto also fails that test. The SET subquery's search is repeated there as an
        /// EXISTS, so a row with no fitting rule keeps its current, just-cleared codes instead of
        /// being rewritten.
        /// </summary>
        IDbCommand dcUpdPresupTc1;
        /// <summary>
        /// Tc2 takes rules that have a cost center and no esquema.
        /// </summary>
        IDbCommand dcUpdPresupTc2;
        /// <summary>
        /// Tc3 takes rules that have an esquema and no cost center.
        /// </summary>
        IDbCommand dcUpdPresupTc3;
        /// <summary>
        /// Tc4 takes rules that have both a cost center and an esquema.
        /// </summary>
        IDbCommand dcUpdPresupTc4;
        /// <summary>
        /// Es1 and Es2 run only when parameter 3 is 2, and they compare the rule's unit with
        /// vd.CodEsquema instead of with the cargo type.
        /// </summary>
        IDbCommand dcUpdPresupEs1;
        /// <summary>
        /// Es2 takes the cost-center rules of the esquema-based pair.
        /// </summary>
        IDbCommand dcUpdPresupEs2;

        /// <summary>
        /// Raw request XML that ResultadoParametro reparses on every call; Inicializar must set it
        /// before Ejecutar runs.
        /// </summary>
        string sParamXML = "";
        #endregion

        #region Constructor

        /// <summary>
        /// Only builds SQL text; no statement runs here. Each command gets the same three named
        /// parameters: CodEsquemaGrupo, CodGrupoProcedencia and CodNomina. Motor.CrearParam returns
        /// the placeholder text, which is spliced into the SQL. Motor.ValorParam can then change
        /// the values before each run while the text stays fixed.
        /// </summary>
        public AplicarPresupuestoV2(Motor MotorBD) : base(MotorBD)
        {
            // Inicializar swaps this instance for a new one before the first status change.
            bdPeticion = new PeticionBD(Motor);

            // The connection is created before any command, since each command is bound to it at
            // creation.
            cnBD = Motor.CrearConnection();
            dcUpdLiqVigencia = Motor.CrearCommand(cnBD);
            dcUpdPresupTc1 = Motor.CrearCommand(cnBD);
            dcUpdPresupTc2 = Motor.CrearCommand(cnBD);
            dcUpdPresupTc3 = Motor.CrearCommand(cnBD);
            dcUpdPresupTc4 = Motor.CrearCommand(cnBD);
            dcUpdPresupEs1 = Motor.CrearCommand(cnBD);
            dcUpdPresupEs2 = Motor.CrearCommand(cnBD);

            // Sets Vigencia to the first four characters of CodNomina read as a number, and nulls
            // CodUnidad, CodRecurso and CodGasto, so a row no later rule fits ends with empty
            // codes. It only touches rows whose CodEsquema is in the esquema group, whose
            // CodProcedencia is in the procedencia group, and whose CodNomina equals the parameter
            // and has a ProcesoLiquidacion_TCL row in state P or E. Example: a CodNomina beginning
            // with 1234 gives Vigencia 1234. A prefix that is not numeric makes To_Number fail,
            // and the request ends Cancelado.
            dcUpdLiqVigencia.CommandText = " Update Liquidacion_TCL L Set Vigencia = To_Number(substr(CodNomina,1,4)), CodUnidad= null, CodRecurso=null, CodGasto=null "
                + " where Exists(Select * From EsquemaGrupoDet_TCL DGE,GrupoProcedenciaDet_TCL  DGP where DGE.CodEsquema = L.CodEsquema and DGE.CodEsquemaGrupo="

                //Parametros: EsquemaGrupoDet_TCL DGE Where DGE.CodEsquemaGrupo
                + Motor.CrearParam(dcUpdLiqVigencia,"CodEsquemaGrupo") + " and DGP.CodGrupoProcedencia = "
                //Parametros: GrupoProcedenciaDet_TCL DGP Where DGP.CodGrupoProcedencia
                + Motor.CrearParam(dcUpdLiqVigencia,"CodGrupoProcedencia") + " and DGP.CodProcedencia = L.CodProcedencia) "
                + " and Exists (Select * from ProcesoLiquidacion_TCL Lb  where Lb.CodNomina=l.CodNomina and Lb.Estado IN ('P','E') and Lb.CodNomina= "
                //Consulta Parametro Where Lb.CodNomina
                + Motor.CrearParam(dcUpdLiqVigencia,"CodNomina") +")";              


            // Tc1 handles rules with neither CodCentroCosto nor CodEsquema. The SET subquery finds
            // the rule for the row's CodConcepto whose CodArea equals vd.CodArea and whose
            // CodUnidad, passed through AliasNumero_FRTH, equals the CodCargoTipo of the row's
            // cargo. That cargo is reached through CodEncargo when set, otherwise through
            // CodCargoEmpresa. A null esPublica fits any tercero; otherwise it must equal
            // Terceros_TCL.Publica of the row's tercero. If two rules fit one row, the scalar
            // subquery returns several rows and the database raises an error.
            dcUpdPresupTc1.CommandText = " Update Liquidacion_TCL l Set (l.CodUnidad,l.CodRecurso,l.CodGasto) = "
                                        + " ( Select "
                                        + " p.CodUnidad,p.CodRecurso,p.CodGasto "
                                        + " From PresupuestoConcepto_TCL p "
                                        + " Where l.CodConcepto=p.CodConcepto "
                                        + " And p.CodCentroCosto is NULL "
                                        + " And p.CodEsquema is NULL "
                                        + " And Exists( "
                                        + " Select "
                                        + " * "
                                        + " From VinculacionDet_TPP vd, CargoEmpresa_TPP ce, Cargo_TPP c "
                                        + " Where vd.NumVinculacion=l.NumVinculacion "
                                        + " And vd.VinculacionDet=l.VinculacionDet "
                                        + " And ce.CodCargoEmpresa=Case When vd.CodEncargo is null Then vd.CodCargoEmpresa Else vd.CodEncargo End "
                                        + " And c.CodCargo=ce.CodCargo "
                                        + " And c.CodCargoTipo=AliasNumero_FRTH('CODUNIDADPRESUPUESTO',p.CodUnidad) "
                                        + " And vd.CodArea=p.CodArea "
                                        + " ) "
                                        + " And (p.esPublica is NULL Or p.esPublica = ("
                                        + " Select "
                                        + " t.Publica "
                                        + " From Terceros_TCL t "
                                        + " Where t.CodTercero=l.CodTercero"
                                        + " )))"
                                        + " Where Exists("
                                        + " Select "
                                        + " * "
                                        + " From EsquemaGrupoDet_TCL e, GrupoProcedenciaDet_TCL p "
                                        + " Where e.CodEsquema=l.CodEsquema "
                                        + " And p.CodProcedencia=l.CodProcedencia"
                                        //Parametros EsquemaGrupoDet_TCL e, Where e.CodEsquemaGrupo
                                        + " And e.CodEsquemaGrupo=" + Motor.CrearParam(dcUpdPresupTc1,"CodEsquemaGrupo")
                                        + " And p.CodGrupoProcedencia=" 
                                        //Parametros GrupoProcedenciaDet_TCL p, Where p.CodGrupoProcedencia
                                        + Motor.CrearParam(dcUpdPresupTc1,"CodGrupoProcedencia")                                        
                                        + " ) "
                                        + " And Exists ("
                                        + " Select "
                                        + " * "
                                        + " from ProcesoLiquidacion_TCL pl"
                                        + " Where pl.CodNomina=l.CodNomina"
                                        + " And pl.Estado IN ('P','E')"
                                        + " And pl.CodNomina=" + Motor.CrearParam(dcUpdPresupTc1,"CodNomina")
                                        + " )"
                                        + " And l.ClaseConcepto <> 'RI'"
                                        + " And Exists( "
                                        + " Select "
                                        + " * "
                                        + " From PresupuestoConcepto_TCL p "
                                        + " Where l.CodConcepto=p.CodConcepto "
                                        + " And p.CodCentroCosto is NULL "
                                        + " And p.CodEsquema is NULL "
                                        + " And Exists( "
                                        + " Select "
                                        + " * "
                                        + " From VinculacionDet_TPP vd, CargoEmpresa_TPP ce, Cargo_TPP c "
                                        + " Where vd.NumVinculacion=l.NumVinculacion "
                                        + " And vd.VinculacionDet=l.VinculacionDet "
                                        + " And ce.CodCargoEmpresa=Case When vd.CodEncargo is null Then vd.CodCargoEmpresa Else vd.CodEncargo End "
                                        + " And c.CodCargo=ce.CodCargo "
                                        + " And c.CodCargoTipo=AliasNumero_FRTH('CODUNIDADPRESUPUESTO',p.CodUnidad) "
                                        + " And vd.CodArea=p.CodArea"
                                        + " ) "
                                        + " And (p.esPublica is NULL Or p.esPublica = ("
                                        + " Select "
                                        + " t.Publica "
                                        + " From Terceros_TCL t"
                                        + " where t.CodTercero=l.CodTercero"
                                        + " )))";
        
            // Tc2 is Tc1 limited to rules with a CodCentroCosto. That value must equal the
            // VinculacionDet_TPP cost center, taking codcentrocostoencargo when set and
            // codcentrocosto otherwise. Example: a row with encargo cost center 7 and base cost
            // center 3 only fits a rule whose CodCentroCosto is 7. Because Tc2 runs after Tc1, a
            // row fitting both keeps Tc2's codes.
            dcUpdPresupTc2.CommandText = " Update Liquidacion_TCL l Set (l.CodUnidad,l.CodRecurso,l.CodGasto) = "
                                        + " ( Select "
                                        + " p.CodUnidad,p.CodRecurso,p.CodGasto "
                                        + " From PresupuestoConcepto_TCL p "
                                        + " Where l.CodConcepto=p.CodConcepto "
                                        + " And p.CodCentroCosto is NOT NULL "
                                        + " And p.CodEsquema is NULL "
                                        + " And Exists( "
                                        + " Select "
                                        + " * "
                                        + " From VinculacionDet_TPP vd, CargoEmpresa_TPP ce, Cargo_TPP c "
                                        + " Where vd.NumVinculacion=l.NumVinculacion "
                                        + " And vd.VinculacionDet=l.VinculacionDet "
                                        + " And ce.CodCargoEmpresa=Case When vd.CodEncargo is null Then vd.CodCargoEmpresa Else vd.CodEncargo End "
                                        + " And c.CodCargo=ce.CodCargo "
                                        + " And c.CodCargoTipo=AliasNumero_FRTH('CODUNIDADPRESUPUESTO',p.CodUnidad) "
                                        + " And vd.CodArea=p.CodArea "
                                        + " And p.codcentrocosto = CASE WHEN vd.codcentrocostoencargo IS NULL THEN vd.codcentrocosto ELSE vd.codcentrocostoencargo END "
                                        + " ) "
                                        + " And (p.esPublica is NULL Or p.esPublica = ("
                                        + " Select "
                                        + " t.Publica "
                                        + " From Terceros_TCL t"
                                        + " Where t.CodTercero=l.CodTercero"
                                        + " )))"
                                        + " Where Exists("
                                        + " Select "
                                        + " * "
                                        + " From EsquemaGrupoDet_TCL e, GrupoProcedenciaDet_TCL p "
                                        + " Where e.CodEsquema=l.CodEsquema "
                                        + " And p.CodProcedencia=l.CodProcedencia"
                                        //Parametros EsquemaGrupoDet_TCL e, Where e.CodEsquemaGrupo
                                        + " And e.CodEsquemaGrupo=" + Motor.CrearParam(dcUpdPresupTc2,"CodEsquemaGrupo")
                                        + " And p.CodGrupoProcedencia="
                                        //Parametros GrupoProcedenciaDet_TCL p, Where p.CodGrupoProcedencia
                                        + Motor.CrearParam(dcUpdPresupTc2,"CodGrupoProcedencia")                                        
                                        + " ) "
                                        + " And Exists ("
                                        + " Select "
                                        + " * "
                                        + " from ProcesoLiquidacion_TCL pl"
                                        + " Where pl.CodNomina=l.CodNomina"
                                        + " And pl.Estado IN ('P','E')"
                                        + " And pl.CodNomina=" + Motor.CrearParam(dcUpdPresupTc2,"CodNomina")
                                        + " )"
                                        + " And l.ClaseConcepto <> 'RI'"
                                        + " And Exists( "
                                        + " Select "
                                        + " * "
                                        + " From PresupuestoConcepto_TCL p "
                                        + " Where l.CodConcepto=p.CodConcepto "
                                        + " And p.CodCentroCosto is NOT NULL "
                                        + " And p.CodEsquema is NULL "
                                        + " And Exists( "
                                        + " Select "
                                        + " * "
                                        + " From VinculacionDet_TPP vd, CargoEmpresa_TPP ce, Cargo_TPP c "
                                        + " Where vd.NumVinculacion=l.NumVinculacion "
                                        + " And vd.VinculacionDet=l.VinculacionDet "
                                        + " And ce.CodCargoEmpresa=Case When vd.CodEncargo is null Then vd.CodCargoEmpresa Else vd.CodEncargo End "
                                        + " And c.CodCargo=ce.CodCargo "
                                        + " And c.CodCargoTipo=AliasNumero_FRTH('CODUNIDADPRESUPUESTO',p.CodUnidad) "
                                        + " And vd.CodArea=p.CodArea"
                                        + " And p.codcentrocosto = CASE WHEN vd.codcentrocostoencargo IS NULL THEN vd.codcentrocosto ELSE vd.codcentrocostoencargo END "
                                        + " ) "
                                        + " And (p.esPublica is NULL Or p.esPublica = ("
                                        + " Select "
                                        + " t.Publica "
                                        + " From Terceros_TCL t"
                                        + " where t.CodTercero=l.CodTercero"
                                        + " )))";

            // Tc3 takes rules with a CodEsquema and no cost center, and requires vd.CodEsquema to
            // equal the rule's CodEsquema. The cargo, area and esPublica tests are the same as in
            // Tc1. It runs after Tc1 and Tc2, so it overwrites their codes on rows it also fits.
            dcUpdPresupTc3.CommandText = " Update Liquidacion_TCL l Set (l.CodUnidad,l.CodRecurso,l.CodGasto) = "
                                        + " ( Select "
                                        + " p.CodUnidad,p.CodRecurso,p.CodGasto "
                                        + " From PresupuestoConcepto_TCL p "
                                        + " Where l.CodConcepto=p.CodConcepto "
                                        + " And p.CodCentroCosto is NULL "
                                        + " And p.CodEsquema is NOT NULL "
                                        + " And Exists( "
                                        + " Select "
                                        + " * "
                                        + " From VinculacionDet_TPP vd, CargoEmpresa_TPP ce, Cargo_TPP c "
                                        + " Where vd.NumVinculacion=l.NumVinculacion "
                                        + " And vd.VinculacionDet=l.VinculacionDet "
                                        + " And ce.CodCargoEmpresa=Case When vd.CodEncargo is null Then vd.CodCargoEmpresa Else vd.CodEncargo End "
                                        + " And c.CodCargo=ce.CodCargo "
                                        + " And c.CodCargoTipo=AliasNumero_FRTH('CODUNIDADPRESUPUESTO',p.CodUnidad) "
                                        + " And vd.CodArea=p.CodArea "
                                        + " And vd.CodEsquema=p.CodEsquema"
                                        + " ) "
                                        + " And (p.esPublica is NULL Or p.esPublica = ("
                                        + " Select "
                                        + " t.Publica "
                                        + " From Terceros_TCL t"
                                        + " Where t.CodTercero=l.CodTercero"
                                        + " )))"
                                        + " Where Exists("
                                        + " Select "
                                        + " * "
                                        + " From EsquemaGrupoDet_TCL e, GrupoProcedenciaDet_TCL p "
                                        + " Where e.CodEsquema=l.CodEsquema "
                                        + " And p.CodProcedencia=l.CodProcedencia"
                                        //Parametros EsquemaGrupoDet_TCL e, Where e.CodEsquemaGrupo
                                        + " And e.CodEsquemaGrupo=" + Motor.CrearParam(dcUpdPresupTc3,"CodEsquemaGrupo")
                                        + " And p.CodGrupoProcedencia="
                                        //Parametros GrupoProcedenciaDet_TCL p, Where p.CodGrupoProcedencia
                                        + Motor.CrearParam(dcUpdPresupTc3,"CodGrupoProcedencia")                                        
                                        + " ) "
                                        + " And Exists ("
                                        + " Select "
                                        + " * "
                                        + " from ProcesoLiquidacion_TCL pl"
                                        + " Where pl.CodNomina=l.CodNomina"
                                        + " And pl.Estado IN ('P','E')"
                                        + " And pl.CodNomina=" + Motor.CrearParam(dcUpdPresupTc3,"CodNomina")
                                        + " )"
                                        + " And l.ClaseConcepto <> 'RI'"
                                        + " And Exists( "
                                        + " Select "
                                        + " * "
                                        + " From PresupuestoConcepto_TCL p "
                                        + " Where l.CodConcepto=p.CodConcepto "
                                        + " And p.CodCentroCosto is NULL "
                                        + " And p.CodEsquema is NOT NULL "
                                        + " And Exists( "
                                        + " Select "
                                        + " * "
                                        + " From VinculacionDet_TPP vd, CargoEmpresa_TPP ce, Cargo_TPP c "
                                        + " Where vd.NumVinculacion=l.NumVinculacion "
                                        + " And vd.VinculacionDet=l.VinculacionDet "
                                        + " And ce.CodCargoEmpresa=Case When vd.CodEncargo is null Then vd.CodCargoEmpresa Else vd.CodEncargo End "
                                        + " And c.CodCargo=ce.CodCargo "
                                        + " And c.CodCargoTipo=AliasNumero_FRTH('CODUNIDADPRESUPUESTO',p.CodUnidad) "
                                        + " And vd.CodArea=p.CodArea"
                                        + " And vd.CodEsquema=p.CodEsquema"
                                        + " ) "
                                        + " And (p.esPublica is NULL Or p.esPublica = ("
                                        + " Select "
                                        + " t.Publica "
                                        + " From Terceros_TCL t"
                                        + " where t.CodTercero=l.CodTercero"
                                        + " )))";
            
            // Tc4 requires both the cost center match of Tc2 and the esquema match of Tc3. As the
            // last of the four, its codes win on any row several of them fit. For example, a row
            // fitting a Tc1 rule and a Tc4 rule ends with the codes of the Tc4 rule.
            dcUpdPresupTc4.CommandText = " Update Liquidacion_TCL l Set (l.CodUnidad,l.CodRecurso,l.CodGasto) = "
                                        + " ( Select "
                                        + " p.CodUnidad,p.CodRecurso,p.CodGasto "
                                        + " From PresupuestoConcepto_TCL p "
                                        + " Where l.CodConcepto=p.CodConcepto "
                                        + " And p.CodCentroCosto is NOT NULL "
                                        + " And p.CodEsquema is NOT NULL "
                                        + " And Exists( "
                                        + " Select "
                                        + " * "
                                        + " From VinculacionDet_TPP vd, CargoEmpresa_TPP ce, Cargo_TPP c "
                                        + " Where vd.NumVinculacion=l.NumVinculacion "
                                        + " And vd.VinculacionDet=l.VinculacionDet "
                                        + " And ce.CodCargoEmpresa=Case When vd.CodEncargo is null Then vd.CodCargoEmpresa Else vd.CodEncargo End "
                                        + " And c.CodCargo=ce.CodCargo "
                                        + " And c.CodCargoTipo=AliasNumero_FRTH('CODUNIDADPRESUPUESTO',p.CodUnidad) "
                                        + " And vd.CodArea=p.CodArea "
                                        + " And p.codcentrocosto = CASE WHEN vd.codcentrocostoencargo IS NULL THEN vd.codcentrocosto ELSE vd.codcentrocostoencargo END "
                                        + " And vd.CodEsquema=p.CodEsquema"
                                        + " ) "
                                        + " And (p.esPublica is NULL Or p.esPublica = ("
                                        + " Select "
                                        + " t.Publica "
                                        + " From Terceros_TCL t"
                                        + " Where t.CodTercero=l.CodTercero"
                                        + " )))"
                                        + " Where Exists("
                                        + " Select "
                                        + " * "
                                        + " From EsquemaGrupoDet_TCL e, GrupoProcedenciaDet_TCL p "
                                        + " Where e.CodEsquema=l.CodEsquema "
                                        + " And p.CodProcedencia=l.CodProcedencia"
                                        //Parametros EsquemaGrupoDet_TCL e, Where e.CodEsquemaGrupo
                                        + " And e.CodEsquemaGrupo=" + Motor.CrearParam(dcUpdPresupTc4,"CodEsquemaGrupo")
                                        + " And p.CodGrupoProcedencia="
                                        //Parametros GrupoProcedenciaDet_TCL p, Where p.CodGrupoProcedencia
                                        + Motor.CrearParam(dcUpdPresupTc4,"CodGrupoProcedencia")                                        
                                        + " ) "
                                        + " And Exists ("
                                        + " Select "
                                        + " * "
                                        + " from ProcesoLiquidacion_TCL pl"
                                        + " Where pl.CodNomina=l.CodNomina"
                                        + " And pl.Estado IN ('P','E')"
                                        + " And pl.CodNomina=" + Motor.CrearParam(dcUpdPresupTc4,"CodNomina") //Parametros ProcesoLiquidacion_TCL pl, Where pl.CodNomina
                                        + " )"
                                        + " And l.ClaseConcepto <> 'RI'"
                                        + " And Exists( "
                                        + " Select "
                                        + " * "
                                        + " From PresupuestoConcepto_TCL p "
                                        + " Where l.CodConcepto=p.CodConcepto "
                                        + " And p.CodCentroCosto is NOT NULL "
                                        + " And p.CodEsquema is NOT NULL "
                                        + " And Exists( "
                                        + " Select "
                                        + " * "
                                        + " From VinculacionDet_TPP vd, CargoEmpresa_TPP ce, Cargo_TPP c "
                                        + " Where vd.NumVinculacion=l.NumVinculacion "
                                        + " And vd.VinculacionDet=l.VinculacionDet "
                                        + " And ce.CodCargoEmpresa=Case When vd.CodEncargo is null Then vd.CodCargoEmpresa Else vd.CodEncargo End "
                                        + " And c.CodCargo=ce.CodCargo "
                                        + " And c.CodCargoTipo=AliasNumero_FRTH('CODUNIDADPRESUPUESTO',p.CodUnidad) "
                                        + " And vd.CodArea=p.CodArea"
                                        + " And p.codcentrocosto = CASE WHEN vd.codcentrocostoencargo IS NULL THEN vd.codcentrocosto ELSE vd.codcentrocostoencargo END "
                                        + " And vd.CodEsquema=p.CodEsquema"
                                        + " ) "
                                        + " And (p.esPublica is NULL Or p.esPublica = ("
                                        + " Select "
                                        + " t.Publica "
                                        + " From Terceros_TCL t"
                                        + " where t.CodTercero=l.CodTercero"
                                        + " )))";

            // Es1 uses rules with neither cost center nor esquema and joins no cargo tables.
            // Instead it compares AliasNumero_FRTH('CODUNIDADPRESUPUESTO', p.CodUnidad) with
            // vd.CodEsquema and also matches vd.CodArea. The esPublica test, the one-rule-per-row
            // requirement of the SET subquery and the outer WHERE are the same as in the Tc
            // commands.
            dcUpdPresupEs1.CommandText = " Update Liquidacion_TCL l Set (l.CodUnidad,l.CodRecurso,l.CodGasto) = "
                                        + " ( Select "
                                        + " p.CodUnidad,p.CodRecurso,p.CodGasto "
                                        + " From PresupuestoConcepto_TCL p"
                                        + " Where l.CodConcepto=p.CodConcepto "
                                        + " And p.CodCentroCosto is NULL  "
                                        + " And p.CodEsquema is NULL "
                                        + " And Exists( "
                                        + " Select "
                                        + " * "
                                        + " From VinculacionDet_TPP vd"
                                        + " Where vd.NumVinculacion=l.NumVinculacion "
                                        + " And vd.VinculacionDet=l.VinculacionDet"
                                        + " And vd.CodEsquema=AliasNumero_FRTH('CODUNIDADPRESUPUESTO',p.CodUnidad)"
                                        + " And vd.CodArea=p.CodArea"
                                        + " ) "
                                        + " And (p.esPublica is NULL Or p.esPublica = ("
                                        + " Select "
                                        + " t.Publica "
                                        + " From Terceros_TCL t"
                                        + " Where t.CodTercero=l.CodTercero"
                                        + " )))"
                                        + " Where Exists("
                                        + " Select "
                                        + " * "
                                        + " From EsquemaGrupoDet_TCL e, GrupoProcedenciaDet_TCL p "
                                        + " Where e.CodEsquema = l.CodEsquema "
                                        + " And p.CodProcedencia = l.CodProcedencia "
                                        //Parametros EsquemaGrupoDet_TCL e, Where e.CodEsquemaGrupo
                                        + " And e.CodEsquemaGrupo=" + Motor.CrearParam(dcUpdPresupEs1,"CodEsquemaGrupo")
                                        + " And p.CodGrupoProcedencia="
                                        //Parametros GrupoProcedenciaDet_TCL p, Where p.CodGrupoProcedencia
                                        + Motor.CrearParam(dcUpdPresupEs1,"CodGrupoProcedencia")                                        
                                        + " ) "
                                        + " And Exists ("
                                        + " Select "
                                        + " * "
                                        + " from ProcesoLiquidacion_TCL pl"
                                        + " Where pl.CodNomina=l.CodNomina"
                                        + " And pl.Estado IN ('P','E')"
                                        + " And pl.CodNomina=" + Motor.CrearParam(dcUpdPresupEs1,"CodNomina") //Parametros ProcesoLiquidacion_TCL pl, Where pl.CodNomina
                                        + " )"
                                        + " And l.ClaseConcepto <> 'RI'"
                                        + " And Exists("
                                        + " Select "
                                        + " * "
                                        + " From PresupuestoConcepto_TCL p "
                                        + " Where l.CodConcepto = p.CodConcepto "
                                        + " And p.CodCentroCosto is NULL "
                                        + " And p.CodEsquema is NULL "
                                        + " And Exists( "
                                        + " Select "
                                        + " * "
                                        + " From VinculacionDet_TPP vd"
                                        + " Where vd.NumVinculacion=l.NumVinculacion "
                                        + " And vd.VinculacionDet=l.VinculacionDet"
                                        + " And vd.CodEsquema=AliasNumero_FRTH('CODUNIDADPRESUPUESTO',p.CodUnidad)"
                                        + " And vd.CodArea=p.CodArea"
                                        + " ) "
                                        + " And (p.esPublica is NULL Or p.esPublica = ("
                                        + " Select "
                                        + " t.Publica "
                                        + " From Terceros_TCL t"
                                        + " where t.CodTercero = l.CodTercero"
                                        + " )))";
            
            // Es2 is Es1 plus the cost center match of Tc2, taking the encargo cost center first.
            // It runs after Es1, so on a row both fit, Es2's codes are the ones kept.
            dcUpdPresupEs2.CommandText = " Update Liquidacion_TCL l Set (l.CodUnidad,l.CodRecurso,l.CodGasto) = "
                                        + " ( Select "
                                        + " p.CodUnidad,p.CodRecurso,p.CodGasto "
                                        + " From PresupuestoConcepto_TCL p"
                                        + " Where l.CodConcepto=p.CodConcepto "
                                        + " And p.CodCentroCosto is NOT NULL  "
                                        + " And p.CodEsquema is NULL "
                                        + " And Exists( "
                                        + " Select "
                                        + " * "
                                        + " From VinculacionDet_TPP vd"
                                        + " Where vd.NumVinculacion=l.NumVinculacion "
                                        + " And vd.VinculacionDet=l.VinculacionDet"
                                        + " And vd.CodEsquema=AliasNumero_FRTH('CODUNIDADPRESUPUESTO',p.CodUnidad)"
                                        + " And vd.CodArea=p.CodArea "
                                        + " And p.codcentrocosto = CASE WHEN vd.codcentrocostoencargo IS NULL THEN vd.codcentrocosto ELSE vd.codcentrocostoencargo END "
                                        + " ) "
                                        + " And (p.esPublica is NULL Or p.esPublica = ("
                                        + " Select "
                                        + " t.Publica "
                                        + " From Terceros_TCL t"
                                        + " Where t.CodTercero=l.CodTercero"
                                        + " )))"
                                        + " Where Exists("
                                        + " Select "
                                        + " * "
                                        + " From EsquemaGrupoDet_TCL e, GrupoProcedenciaDet_TCL p "
                                        + " Where e.CodEsquema = l.CodEsquema "
                                        + " And p.CodProcedencia = l.CodProcedencia "
                                        //Parametros EsquemaGrupoDet_TCL e, Where e.CodEsquemaGrupo
                                        + " And e.CodEsquemaGrupo=" + Motor.CrearParam(dcUpdPresupEs2,"CodEsquemaGrupo")
                                        + " And p.CodGrupoProcedencia="
                                        //Parametros GrupoProcedenciaDet_TCL p, Where p.CodGrupoProcedencia
                                        + Motor.CrearParam(dcUpdPresupEs2,"CodGrupoProcedencia")                                        
                                        + " ) "
                                        + " And Exists ("
                                        + " Select "
                                        + " * "
                                        + " from ProcesoLiquidacion_TCL pl"
                                        + " Where pl.CodNomina=l.CodNomina"
                                        + " And pl.Estado IN ('P','E')"
                                        + " And pl.CodNomina=" + Motor.CrearParam(dcUpdPresupEs2,"CodNomina") //Parametros ProcesoLiquidacion_TCL pl, Where pl.CodNomina
                                        + " )"
                                        + " And l.ClaseConcepto <> 'RI'"
                                        + " And Exists("
                                        + " Select "
                                        + " * "
                                        + " From PresupuestoConcepto_TCL p "
                                        + " Where l.CodConcepto = p.CodConcepto "
                                        + " And p.CodCentroCosto is NOT NULL "
                                        + " And p.CodEsquema is NULL "
                                        + " And Exists( "
                                        + " Select "
                                        + " * "
                                        + " From VinculacionDet_TPP vd"
                                        + " Where vd.NumVinculacion=l.NumVinculacion "
                                        + " And vd.VinculacionDet=l.VinculacionDet"
                                        + " And vd.CodEsquema=AliasNumero_FRTH('CODUNIDADPRESUPUESTO',p.CodUnidad)"
                                        + " And vd.CodArea=p.CodArea"
                                        + " And p.codcentrocosto = CASE WHEN vd.codcentrocostoencargo IS NULL THEN vd.codcentrocosto ELSE vd.codcentrocostoencargo END "
                                        + " ) "
                                        + " And (p.esPublica is NULL Or p.esPublica = ("
                                        + " Select "
                                        + " t.Publica "
                                        + " From Terceros_TCL t"
                                        + " where t.CodTercero = l.CodTercero"
                                        + " )))";

        }

        /// <summary>
        /// Releases the connection and the commands only when disposing is true, but nulls the
        /// fields in both cases. Every command field is null afterwards, so Ejecutar must not be
        /// called on this object again.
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

            // Fields are cleared even when disposing is false; in that case the objects are
            // dropped without being disposed.
            cnBD = null;
            dcUpdLiqVigencia = null;
            dcUpdPresupTc1 = null;
            dcUpdPresupTc2 = null;
            dcUpdPresupTc3 = null;
            dcUpdPresupTc4 = null;
            dcUpdPresupEs1 = null;
            dcUpdPresupEs2 = null;
        }
        #endregion

        /// <summary>
        /// Must run before Ejecutar, because it supplies the parameter XML and the request code,
        /// then marks the request as in process.
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            CterEspeciales = CterEspeciales;
            ArchivoBase = ArchivoBase;

            // A new PeticionBD is created here, so the status writes from now on go through this
            // instance.
            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }

        /// <summary>
        /// Taking an object lets this method serve as a WaitCallback or ParameterizedThreadStart
        /// target. The argument is ignored, and the work is the same as Ejecutar().
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }

        /// <summary>
        /// Runs the statements in a fixed order: the reset first, then the Tc or Es group chosen by
        /// parameter 3. Every failure ends in the catch, which logs it and marks the request
        /// Cancelado with the exception text. Statements that already ran are not undone here,
        /// because this class opens no transaction.
        /// </summary>
        public void Ejecutar()
        {
            // Selector from parameter 3: 1 runs Tc1 to Tc4, 2 runs Es1 and Es2, and any other
            // integer runs only the reset.
            int CodVigencia = 0;
            try
            {
                // The selector is parsed before any statement runs, so a failed parse cancels the
                // request with the database untouched. That happens when parameter 3 is not an
                // integer, or when it has type F and its DateTime text is not an integer.
                CodVigencia = int.Parse(ResultadoParametro(3).ToString());

                // This status is set once for the reset, before the selector decides what follows.
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Aplicando Presupuesto de Vigencias");
                                
                // Parameter 0 is the esquema group, 1 the procedencia group and 2 the CodNomina.
                // Each ResultadoParametro call parses the whole XML again, so one run parses it up
                // to sixteen times.
                Motor.ValorParam(dcUpdLiqVigencia,"CodEsquemaGrupo",ResultadoParametro(0));
                Motor.ValorParam(dcUpdLiqVigencia,"CodGrupoProcedencia",ResultadoParametro(1));
                Motor.ValorParam(dcUpdLiqVigencia,"CodNomina",ResultadoParametro(2));

                // Must run before the fill-in updates, which only write rows they match. Without
                // this reset, a row no rule fits would keep codes from an earlier run.
                Motor.EjecutarNoQuery(dcUpdLiqVigencia);

                if (CodVigencia == 1)
                {
                    // The same status text is written before each update in this group, so the
                    // request shows no step number.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Aplicando Presupuesto");

                    Motor.ValorParam(dcUpdPresupTc1, "CodEsquemaGrupo", ResultadoParametro(0));
                    Motor.ValorParam(dcUpdPresupTc1, "CodGrupoProcedencia", ResultadoParametro(1));
                    Motor.ValorParam(dcUpdPresupTc1, "CodNomina", ResultadoParametro(2));

                    // Least specific rules go first; the following updates overwrite these codes
                    // wherever a narrower rule also fits.
                    Motor.EjecutarNoQuery(dcUpdPresupTc1);

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Aplicando Presupuesto");

                    Motor.ValorParam(dcUpdPresupTc2, "CodEsquemaGrupo", ResultadoParametro(0));
                    Motor.ValorParam(dcUpdPresupTc2, "CodGrupoProcedencia", ResultadoParametro(1));
                    Motor.ValorParam(dcUpdPresupTc2, "CodNomina", ResultadoParametro(2));

                    // Runs after Tc1 so that cost-center rules replace the general codes on rows
                    // both fit.
                    Motor.EjecutarNoQuery(dcUpdPresupTc2);

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Aplicando Presupuesto");
                    Motor.ValorParam(dcUpdPresupTc3, "CodEsquemaGrupo", ResultadoParametro(0));
                    Motor.ValorParam(dcUpdPresupTc3, "CodGrupoProcedencia", ResultadoParametro(1));
                    Motor.ValorParam(dcUpdPresupTc3, "CodNomina", ResultadoParametro(2));

                    // Runs after Tc2, so on a row fitting both a cost-center rule and an esquema
                    // rule, the esquema rule's codes are kept.
                    Motor.EjecutarNoQuery(dcUpdPresupTc3);

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Aplicando Presupuesto");
                    Motor.ValorParam(dcUpdPresupTc4, "CodEsquemaGrupo", ResultadoParametro(0));
                    Motor.ValorParam(dcUpdPresupTc4, "CodGrupoProcedencia", ResultadoParametro(1));
                    Motor.ValorParam(dcUpdPresupTc4, "CodNomina", ResultadoParametro(2));

                    // Last write wins, so rules with both a cost center and an esquema take
                    // priority over all the others.
                    Motor.EjecutarNoQuery(dcUpdPresupTc4);
                }

                // Not an else branch, but the values 1 and 2 exclude each other, so at most one
                // group runs.
                if (CodVigencia == 2)
                {
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Aplicando Presupuesto");

                    Motor.ValorParam(dcUpdPresupEs1, "CodEsquemaGrupo", ResultadoParametro(0));
                    Motor.ValorParam(dcUpdPresupEs1, "CodGrupoProcedencia", ResultadoParametro(1));
                    Motor.ValorParam(dcUpdPresupEs1, "CodNomina", ResultadoParametro(2));

                    // Es1 fills rows from the general esquema-matched rules; Es2 may overwrite
                    // them next.
                    Motor.EjecutarNoQuery(dcUpdPresupEs1);

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Aplicando Presupuesto");

                    Motor.ValorParam(dcUpdPresupEs2, "CodEsquemaGrupo", ResultadoParametro(0));
                    Motor.ValorParam(dcUpdPresupEs2, "CodGrupoProcedencia", ResultadoParametro(1));
                    Motor.ValorParam(dcUpdPresupEs2, "CodNomina", ResultadoParametro(2));

                    // Runs after Es1 so that cost-center rules replace the general ones on rows
                    // both fit.
                    Motor.EjecutarNoQuery(dcUpdPresupEs2);
                }

                // Reached only when every statement succeeded. With a selector other than 1 or 2,
                // the request still ends Terminado after the reset alone.
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Proceso Terminado");
            }
            catch(Exception ex)
            {
                // Logging comes before the status change, so the error is recorded even if writing
                // the Cancelado state also throws.
                UtilHG.EventoCatch(ex);
                // The full ex.ToString(), stack trace included, becomes the status message.
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Cancelado, ex.ToString());
            }
        }

        /// <summary>
        /// Returns the value of the Param at zero-based index iIndex under the Params node of the
        /// first PeticionReporte element. The result is a DateTime when TipoDato is F, otherwise
        /// the Valor text as a string. Example: index 2 reads the third Param.
        /// </summary>
        object ResultadoParametro(int iIndex)
        {
            decimal iCod;
            object oValor;
            string strTipoDato;

            // The XML is loaded anew on each call; nothing is cached between calls.
            XmlDocument xmlParam = new XmlDocument();
            xmlParam.LoadXml(sParamXML);
            // Only the first PeticionReporte element is read. If there is none, the indexer yields
            // null and the next line throws.
            XmlNode nodReportePeticion = xmlParam.GetElementsByTagName("PeticionReporte")[0];
            // An index past the last Param yields null here, so the reads below throw
            // NullReferenceException, which Ejecutar catches.
            XmlNode nodParam = nodReportePeticion.SelectSingleNode("Params").SelectNodes("Param")[iIndex];

            // Cod must be present and parse as a decimal, otherwise the call throws.
            iCod = decimal.Parse(nodParam.SelectSingleNode("Cod").InnerText);
            // TipoDato must exist; a Param without it throws here.
            strTipoDato = nodParam.SelectSingleNode("TipoDato").InnerText.ToString();
            // TipoDato F means a date written as four-digit year, then month and day. The provider
            // is null, so each slash in the format stands for the current culture's date
            // separator. Any other layout throws FormatException.
            if (strTipoDato == "F")
                oValor = DateTime.ParseExact(nodParam.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                oValor = nodParam.SelectSingleNode("Valor").InnerText.ToString();


            // Non-date values come back as raw text, which callers must convert themselves, as
            // Ejecutar does with int.Parse for the selector.
            return oValor;
        }
    }
}
