/*
 * Applies budget codes to payroll liquidation rows for one payroll run. The run is driven by a
 * request whose parameters arrive as XML. The constructor builds seven UPDATE commands on one
 * shared connection, using Oracle or SQL Server syntax according to the engine type. Inicializar
 * stores the parameter XML and the request code and marks the request as in process. Ejecutar then
 * runs a year-and-reset update, followed by one of two families of budget updates chosen by the
 * fourth parameter, reporting progress through PeticionBD.CambiarEstado. Exceptions in the
 * constructor and in Ejecutar are caught and written back as the request's Error state rather than
 * thrown.
 */
using System;
using System.Linq;
using System.Xml;
using System.Data;
using EVROLIN.HG.Comun;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;

namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// The shown methods need to be called in this order: construct, Inicializar, Ejecutar
    /// (directly or through the object overload), then DisposeObject. Ejecutar reads sParamXML and
    /// CodPeticion, and only Inicializar sets them.
    /// </summary>
    public class AplicarPresupuestoSQL : BaseBD, IArchivosPLanos
    {
        /// <summary>
        /// Single connection shared by all seven commands below. DisposeObject disposes it together
        /// with them.
        /// </summary>
        private IDbConnection cnBD;
        /// <summary>
        /// Writes the request's state and progress message. Inicializar replaces this instance with
        /// a new one, so the one built in the constructor is used only by the constructor's own
        /// error paths.
        /// </summary>
        private PeticionBD bdPeticion;
        /// <summary>
        /// Request code passed to every status update. It holds the long default of 0 until
        /// Inicializar assigns the caller's value.
        /// </summary>
        private long CodPeticion;
        /// <summary>
        /// Raw parameter XML. ResultadoParametro parses it anew on each call, so Inicializar must
        /// set it before Ejecutar reads any parameter.
        /// </summary>
        private string sParamXML = "";

        /// <summary>
        /// dcUpdLiqVigencia sets the year and resets the budget codes. The four Tc commands match
        /// budget rows through the charge on the VinculacionDet_TPP row (Cargo_TPP.CodCargoTipo).
        /// The two Es commands match through VinculacionDet_TPP.CodEsquema directly.
        /// </summary>
        private IDbCommand dcUpdLiqVigencia,
            dcUpdPresupTc1, dcUpdPresupTc2, dcUpdPresupTc3, dcUpdPresupTc4, dcUpdPresupEs1, dcUpdPresupEs2;

        /// <summary>
        /// Creates every command against the shared connection, then fills in the SQL and named
        /// parameters for the engine reported by Motor.Certificado.TipoBD. Each command gets the
        /// same three parameters: CodEsquemaGrupo, CodGrupoProcedencia and CodNomina. The text
        /// returned by Motor.CrearParam is spliced into the SQL where that parameter belongs, and
        /// Ejecutar later fills it by the same name through Motor.ValorParam.
        /// </summary>
        public AplicarPresupuestoSQL(Motor MotorBD) : base(MotorBD)
        {
            // An exception while building commands is logged and stored as the request's Error
            // state instead of propagating. The caller still receives an object, but its commands
            // may lack SQL.
            try
            {
                bdPeticion = new PeticionBD(Motor);
                cnBD = Motor.CrearConnection();
                // All seven commands are tied to cnBD when created. Their SQL text is assigned per
                // engine below.
                dcUpdLiqVigencia = Motor.CrearCommand(cnBD);
                dcUpdPresupTc1 = Motor.CrearCommand(cnBD);
                dcUpdPresupTc2 = Motor.CrearCommand(cnBD);
                dcUpdPresupTc3 = Motor.CrearCommand(cnBD);
                dcUpdPresupTc4 = Motor.CrearCommand(cnBD);
                dcUpdPresupEs1 = Motor.CrearCommand(cnBD);
                dcUpdPresupEs2 = Motor.CrearCommand(cnBD);

                // Only Oracle and SQL Server get SQL. Any other engine leaves every command
                // without text and marks the request as Error.
                switch (Motor.Certificado.TipoBD)
                {
                    // Oracle form: each budget update sets the three codes with a correlated
                    // select and repeats the same match as an EXISTS in the outer WHERE. Without
                    // that EXISTS, a later tier would also update rows it cannot match, and its
                    // empty select would overwrite an earlier tier's codes with nulls. The
                    // correlated select must give at most one row per liquidation row, or Oracle
                    // raises an error.
                    case EnumTipoBD.Oracle:
                        // Sets Vigencia to the number formed by the first four characters of
                        // CodNomina and clears CodUnidad, CodRecurso and CodGasto. It touches rows
                        // whose esquema is in the given esquema group, whose procedencia is in the
                        // given procedencia group, and whose nomina equals CodNomina with a
                        // ProcesoLiquidacion_TCL row in state 'P' or 'E'. For example, CodNomina
                        // '1234XY' gives Vigencia 1234; a non-numeric prefix makes the conversion
                        // fail.
                        dcUpdLiqVigencia.CommandText =
                            " Update Liquidacion_TCL L Set Vigencia = To_Number(substr(CodNomina,1,4)), CodUnidad= null, CodRecurso=null, CodGasto=null where " +
                            "Exists(Select * " +
                            "From EsquemaGrupoDet_TCL DGE,GrupoProcedenciaDet_TCL  DGP where DGE.CodEsquema = L.CodEsquema and DGE.CodEsquemaGrupo=" +
                            Motor.CrearParam(dcUpdLiqVigencia, "CodEsquemaGrupo") +
                            " and DGP.CodGrupoProcedencia = " +
                            Motor.CrearParam(dcUpdLiqVigencia, "CodGrupoProcedencia") +
                            " and DGP.CodProcedencia = L.CodProcedencia) " +
                            "and Exists (Select * from " +
                            "ProcesoLiquidacion_TCL Lb  where " +
                            "Lb.CodNomina=l.CodNomina and Lb.Estado IN ('P','E') and Lb.CodNomina= " +
                            Motor.CrearParam(dcUpdLiqVigencia, "CodNomina") + ")";
                        // CommandTimeout is in seconds, so each command may run for up to 3000
                        // seconds (50 minutes) before the provider aborts it. Every command below
                        // uses the same limit.
                        dcUpdLiqVigencia.CommandTimeout = 3000;

                        // First Tc tier: budget rows with both CodCentroCosto and CodEsquema null,
                        // matched on concept, on the VinculacionDet_TPP area, and on
                        // Cargo_TPP.CodCargoTipo equal to AliasNumero_FRTH('CODUNIDADPRESUPUESTO',
                        // p.CodUnidad). The cargo is taken from CodEncargo when it is set, and
                        // from CodCargoEmpresa otherwise. A budget row with null esPublica fits
                        // any tercero; otherwise it must equal the tercero's Publica. Only
                        // TipoConcepto 'I' or 'A' with ClaseConcepto other than 'RI' is changed.
                        dcUpdPresupTc1.CommandText =
                            " Update Liquidacion_TCL l Set (l.CodUnidad,l.CodRecurso,l.CodGasto) = ( Select p.CodUnidad,p.CodRecurso,p.CodGasto From PresupuestoConcepto_TCL p Where l.CodConcepto=p.CodConcepto And p.CodCentroCosto is NULL And p.CodEsquema is NULL And Exists( " +
                            " Select *  From VinculacionDet_TPP vd, CargoEmpresa_TPP ce, Cargo_TPP c " +
                            " Where vd.NumVinculacion=l.NumVinculacion " +
                            " And vd.VinculacionDet=l.VinculacionDet " +
                            " And ce.CodCargoEmpresa=Case When vd.CodEncargo is null Then vd.CodCargoEmpresa Else vd.CodEncargo End " +
                            " And c.CodCargo=ce.CodCargo " +
                            " And c.CodCargoTipo=AliasNumero_FRTH('CODUNIDADPRESUPUESTO',p.CodUnidad) " +
                            " And vd.CodArea=p.CodArea " +
                            " ) And (p.esPublica is NULL Or p.esPublica = ( " +
                            " Select t.Publica From Terceros_TCL t where t.CodTercero=l.CodTercero)) " +
                            " ) Where Exists( " +
                            " Select * " +
                            " From EsquemaGrupoDet_TCL e, GrupoProcedenciaDet_TCL p " +
                            " Where e.CodEsquema = l.CodEsquema " +
                            " And p.CodProcedencia = l.CodProcedencia " +
                            " And e.CodEsquemaGrupo=" + Motor.CrearParam(dcUpdPresupTc1, "CodEsquemaGrupo") + " And p.CodGrupoProcedencia=" + Motor.CrearParam(dcUpdPresupTc1, "CodGrupoProcedencia") + " )  And Exists ( " +
                            " Select * from ProcesoLiquidacion_TCL pl" +
                            " Where pl.CodNomina=l.CodNomina and pl.Estado  IN ('P','E')" +
                            " And pl.CodNomina=" + Motor.CrearParam(dcUpdPresupTc1, "CodNomina") + " )" +
                            " And l.TipoConcepto in ('I','A')  And l.ClaseConcepto <> 'RI'" +
                            " And Exists( Select * From PresupuestoConcepto_TCL p Where l.CodConcepto = p.CodConcepto And p.CodCentroCosto is NULL And p.CodEsquema is NULL " +
                            " And Exists( " +
                            " Select * " +
                            " From VinculacionDet_TPP vd, CargoEmpresa_TPP ce, Cargo_TPP c " +
                            " Where vd.NumVinculacion = l.NumVinculacion" +
                            " And vd.VinculacionDet=l.VinculacionDet " +
                            " And ce.CodCargoEmpresa = Case When vd.CodEncargo is null Then vd.CodCargoEmpresa Else vd.CodEncargo End " +
                            " And c.CodCargo = ce.CodCargo" +
                            " And c.CodCargoTipo = AliasNumero_FRTH('CODUNIDADPRESUPUESTO',p.CodUnidad) " +
                            " And vd.CodArea = p.CodArea" +
                            " ) And (p.esPublica is NULL Or p.esPublica = ( Select t.Publica From Terceros_TCL t where t.CodTercero = l.CodTercero))) ";
                        dcUpdPresupTc1.CommandTimeout = 3000;

                        // Second tier: the same match as the first, limited to budget rows that
                        // have a CodCentroCosto and a null CodEsquema, and the cost center must
                        // also equal the VinculacionDet_TPP row's. It runs after the first tier
                        // and only picks rows it can fill, so it replaces first-tier codes only
                        // where this more specific row matches.
                        dcUpdPresupTc2.CommandText =
                            " Update Liquidacion_TCL l Set (l.CodUnidad,l.CodRecurso,l.CodGasto) = ( Select p.CodUnidad,p.CodRecurso,p.CodGasto From PresupuestoConcepto_TCL p Where l.CodConcepto=p.CodConcepto And p.CodCentroCosto is NOT NULL And p.CodEsquema is NULL And Exists( " +
                            " Select *  From VinculacionDet_TPP vd, CargoEmpresa_TPP ce, Cargo_TPP c " +
                            " Where vd.NumVinculacion=l.NumVinculacion " +
                            " And vd.VinculacionDet=l.VinculacionDet " +
                            " And ce.CodCargoEmpresa=Case When vd.CodEncargo is null Then vd.CodCargoEmpresa Else vd.CodEncargo End " +
                            " And c.CodCargo=ce.CodCargo " +
                            " And c.CodCargoTipo=AliasNumero_FRTH('CODUNIDADPRESUPUESTO',p.CodUnidad) " +
                            " And vd.CodArea=p.CodArea " +
                            " And vd.CodCentroCosto=p.CodCentroCosto " +
                            " ) And (p.esPublica is NULL Or p.esPublica = ( " +
                            " Select t.Publica From Terceros_TCL t where t.CodTercero=l.CodTercero)) " +
                            " ) Where Exists( " +
                            " Select * " +
                            " From EsquemaGrupoDet_TCL e, GrupoProcedenciaDet_TCL p " +
                            " Where e.CodEsquema = l.CodEsquema " +
                            " And p.CodProcedencia = l.CodProcedencia " +
                            " And e.CodEsquemaGrupo=" + Motor.CrearParam(dcUpdPresupTc2, "CodEsquemaGrupo") + " " +
                            " And p.CodGrupoProcedencia=" + Motor.CrearParam(dcUpdPresupTc2, "CodGrupoProcedencia") + " " +
                            " ) And Exists ( " +
                            " Select * from ProcesoLiquidacion_TCL pl" +
                            " Where pl.CodNomina=l.CodNomina and pl.Estado  IN ('P','E')" +
                            " And pl.CodNomina=" + Motor.CrearParam(dcUpdPresupTc2, "CodNomina") + " ) " +
                            " And l.TipoConcepto in ('I','A')  And l.ClaseConcepto <> 'RI' " +
                            " And Exists( Select * From PresupuestoConcepto_TCL p Where l.CodConcepto = p.CodConcepto And p.CodCentroCosto is NOT NULL And p.CodEsquema is NULL " +
                            " And Exists( " +
                            " Select * " +
                            " From VinculacionDet_TPP vd, CargoEmpresa_TPP ce, Cargo_TPP c " +
                            " Where vd.NumVinculacion = l.NumVinculacion " +
                            " And vd.VinculacionDet=l.VinculacionDet " +
                            " And ce.CodCargoEmpresa = Case When vd.CodEncargo is null Then vd.CodCargoEmpresa Else vd.CodEncargo End " +
                            " And c.CodCargo = ce.CodCargo " +
                            " And c.CodCargoTipo = AliasNumero_FRTH('CODUNIDADPRESUPUESTO',p.CodUnidad) " +
                            " And vd.CodArea = p.CodArea " +
                            " And vd.CodCentroCosto = p.CodCentroCosto " +
                            " )  And (p.esPublica is NULL Or p.esPublica = ( Select t.Publica From Terceros_TCL t where t.CodTercero = l.CodTercero))) ";
                        dcUpdPresupTc2.CommandTimeout = 3000;

                        // Third tier: budget rows with a null CodCentroCosto and a CodEsquema that
                        // must equal VinculacionDet_TPP.CodEsquema. It runs after the cost-center
                        // tier, so for a row that both tiers match, this tier's codes are the ones
                        // kept.
                        dcUpdPresupTc3.CommandText =
                            " Update Liquidacion_TCL l Set (l.CodUnidad,l.CodRecurso,l.CodGasto) = ( Select p.CodUnidad,p.CodRecurso,p.CodGasto From PresupuestoConcepto_TCL p Where l.CodConcepto=p.CodConcepto And p.CodCentroCosto is NULL And p.CodEsquema is NOT NULL And Exists( " +
                            " Select *  From VinculacionDet_TPP vd, CargoEmpresa_TPP ce, Cargo_TPP c " +
                            " Where vd.NumVinculacion=l.NumVinculacion " +
                            " And vd.VinculacionDet=l.VinculacionDet " +
                            " And ce.CodCargoEmpresa=Case When vd.CodEncargo is null Then vd.CodCargoEmpresa Else vd.CodEncargo End " +
                            " And c.CodCargo=ce.CodCargo " +
                            " And c.CodCargoTipo=AliasNumero_FRTH('CODUNIDADPRESUPUESTO',p.CodUnidad) " +
                            " And vd.CodArea=p.CodArea " +
                            " And vd.CodEsquema=p.CodEsquema " +
                            " ) And (p.esPublica is NULL Or p.esPublica = ( " +
                            " Select t.Publica From Terceros_TCL t where t.CodTercero=l.CodTercero)) " +
                            " ) Where Exists( " +
                            " Select * " +
                            " From EsquemaGrupoDet_TCL e, GrupoProcedenciaDet_TCL p " +
                            " Where e.CodEsquema = l.CodEsquema " +
                            " And p.CodProcedencia = l.CodProcedencia " +
                            " And e.CodEsquemaGrupo=" + Motor.CrearParam(dcUpdPresupTc3, "CodEsquemaGrupo") + " " +
                            " And p.CodGrupoProcedencia=" + Motor.CrearParam(dcUpdPresupTc3, "CodGrupoProcedencia") + " " +
                            " ) And Exists ( " +
                            " Select * from ProcesoLiquidacion_TCL pl" +
                            " Where pl.CodNomina=l.CodNomina and pl.Estado  IN ('P','E')" +
                            " And pl.CodNomina=" + Motor.CrearParam(dcUpdPresupTc3, "CodNomina") + " ) " +
                            " And l.TipoConcepto in ('I','A')  And l.ClaseConcepto <> 'RI' " +
                            " And Exists( Select * From PresupuestoConcepto_TCL p Where l.CodConcepto = p.CodConcepto And p.CodCentroCosto is NULL And p.CodEsquema is NOT NULL " +
                            " And Exists( " +
                            " Select * " +
                            " From VinculacionDet_TPP vd, CargoEmpresa_TPP ce, Cargo_TPP c " +
                            " Where vd.NumVinculacion = l.NumVinculacion " +
                            " And vd.VinculacionDet=l.VinculacionDet " +
                            " And ce.CodCargoEmpresa = Case When vd.CodEncargo is null Then vd.CodCargoEmpresa Else vd.CodEncargo End " +
                            " And c.CodCargo = ce.CodCargo " +
                            " And c.CodCargoTipo = AliasNumero_FRTH('CODUNIDADPRESUPUESTO',p.CodUnidad) " +
                            " And vd.CodArea = p.CodArea " +
                            " And vd.CodEsquema=p.CodEsquema " +
                            " ) And (p.esPublica is NULL Or p.esPublica = ( Select t.Publica From Terceros_TCL t where t.CodTercero = l.CodTercero))) ";
                        dcUpdPresupTc3.CommandTimeout = 3000;

                        // Fourth tier: budget rows that set both CodCentroCosto and CodEsquema,
                        // and both must match the VinculacionDet_TPP row. As the last Tc command
                        // to run, its codes prevail over every earlier tier for the rows it
                        // matches.
                        dcUpdPresupTc4.CommandText =
                            " Update Liquidacion_TCL l Set (l.CodUnidad,l.CodRecurso,l.CodGasto) = ( Select p.CodUnidad,p.CodRecurso,p.CodGasto From PresupuestoConcepto_TCL p Where l.CodConcepto=p.CodConcepto And p.CodCentroCosto is NOT NULL And p.CodEsquema is NOT NULL And Exists( " +
                            " Select *  From VinculacionDet_TPP vd, CargoEmpresa_TPP ce, Cargo_TPP c " +
                            " Where vd.NumVinculacion=l.NumVinculacion " +
                            " And vd.VinculacionDet=l.VinculacionDet " +
                            " And ce.CodCargoEmpresa=Case When vd.CodEncargo is null Then vd.CodCargoEmpresa Else vd.CodEncargo End " +
                            " And c.CodCargo=ce.CodCargo " +
                            " And c.CodCargoTipo=AliasNumero_FRTH('CODUNIDADPRESUPUESTO',p.CodUnidad) " +
                            " And vd.CodArea=p.CodArea " +
                            " And vd.CodCentroCosto=p.CodCentroCosto " +
                            " And vd.CodEsquema=p.CodEsquema " +
                            " ) And (p.esPublica is NULL Or p.esPublica = ( " +
                            " Select t.Publica From Terceros_TCL t where t.CodTercero=l.CodTercero)) " +
                            " ) Where Exists( " +
                            " Select * " +
                            " From EsquemaGrupoDet_TCL e, GrupoProcedenciaDet_TCL p " +
                            " Where e.CodEsquema = l.CodEsquema " +
                            " And p.CodProcedencia = l.CodProcedencia " +
                            " And e.CodEsquemaGrupo=" + Motor.CrearParam(dcUpdPresupTc4, "CodEsquemaGrupo") + " " +
                            " And p.CodGrupoProcedencia=" + Motor.CrearParam(dcUpdPresupTc4, "CodGrupoProcedencia") + " " +
                            " ) And Exists ( " +
                            " Select * from ProcesoLiquidacion_TCL pl" +
                            " Where pl.CodNomina=l.CodNomina and pl.Estado IN ('P','E')" +
                            " And pl.CodNomina=" + Motor.CrearParam(dcUpdPresupTc4, "CodNomina") + " ) " +
                            " And l.TipoConcepto in ('I','A')  And l.ClaseConcepto <> 'RI' " +
                            " And Exists( Select * From PresupuestoConcepto_TCL p Where l.CodConcepto = p.CodConcepto And p.CodCentroCosto is NOT NULL And p.CodEsquema is NOT NULL " +
                            " And Exists( " +
                            " Select * " +
                            " From VinculacionDet_TPP vd, CargoEmpresa_TPP ce, Cargo_TPP c " +
                            " Where vd.NumVinculacion = l.NumVinculacion " +
                            " And vd.VinculacionDet=l.VinculacionDet " +
                            " And ce.CodCargoEmpresa = Case When vd.CodEncargo is null Then vd.CodCargoEmpresa Else vd.CodEncargo End " +
                            " And c.CodCargo = ce.CodCargo " +
                            " And c.CodCargoTipo = AliasNumero_FRTH('CODUNIDADPRESUPUESTO',p.CodUnidad) " +
                            " And vd.CodArea = p.CodArea " +
                            " And vd.CodCentroCosto=p.CodCentroCosto " +
                            " And vd.CodEsquema=p.CodEsquema " +
                            " )  And (p.esPublica is NULL Or p.esPublica = ( Select t.Publica From Terceros_TCL t where t.CodTercero = l.CodTercero))) ";
                        dcUpdPresupTc4.CommandTimeout = 3000;

                        // First Es tier: no cargo tables are joined. VinculacionDet_TPP.CodEsquema
                        // itself is compared with AliasNumero_FRTH('CODUNIDADPRESUPUESTO',
                        // p.CodUnidad), together with the area, for budget rows with null
                        // CodCentroCosto and CodEsquema. The concept-type, esPublica, group and
                        // nomina filters are the same as in the Tc commands.
                        dcUpdPresupEs1.CommandText =
                            " Update Liquidacion_TCL l Set (l.CodUnidad,l.CodRecurso,l.CodGasto) = ( Select p.CodUnidad,p.CodRecurso,p.CodGasto From PresupuestoConcepto_TCL p Where l.CodConcepto=p.CodConcepto And p.CodCentroCosto is NULL And p.CodEsquema is NULL And Exists( " +
                            " Select *  From VinculacionDet_TPP vd " +
                            " Where vd.NumVinculacion=l.NumVinculacion " +
                            " And vd.VinculacionDet=l.VinculacionDet " +
                            " And vd.CodEsquema=AliasNumero_FRTH('CODUNIDADPRESUPUESTO',p.CodUnidad) " +
                            " And vd.CodArea=p.CodArea " +
                            " ) And (p.esPublica is NULL Or p.esPublica = ( " +
                            " Select t.Publica From Terceros_TCL t where t.CodTercero=l.CodTercero)) " +
                            " ) Where Exists( " +
                            " Select * " +
                            " From EsquemaGrupoDet_TCL e, GrupoProcedenciaDet_TCL p " +
                            " Where e.CodEsquema = l.CodEsquema " +
                            " And p.CodProcedencia = l.CodProcedencia " +
                            " And e.CodEsquemaGrupo=" + Motor.CrearParam(dcUpdPresupEs1, "CodEsquemaGrupo") + " " +
                            " And p.CodGrupoProcedencia=" + Motor.CrearParam(dcUpdPresupEs1, "CodGrupoProcedencia") + " " +
                            " ) And Exists ( " +
                            " Select * from ProcesoLiquidacion_TCL pl " +
                            " Where pl.CodNomina=l.CodNomina and pl.Estado  IN ('P','E') " +
                            " And pl.CodNomina=" + Motor.CrearParam(dcUpdPresupEs1, "CodNomina") + " ) " +
                            " And l.TipoConcepto in ('I','A')  And l.ClaseConcepto <> 'RI' " +
                            " And Exists( Select * From PresupuestoConcepto_TCL p Where l.CodConcepto = p.CodConcepto And p.CodCentroCosto is NULL And p.CodEsquema is NULL " +
                            " And Exists( " +
                            " Select * " +
                            " From VinculacionDet_TPP vd " +
                            " Where vd.NumVinculacion = l.NumVinculacion " +
                            " And vd.VinculacionDet=l.VinculacionDet " +
                            " And vd.CodEsquema = AliasNumero_FRTH('CODUNIDADPRESUPUESTO',p.CodUnidad) " +
                            " And vd.CodArea = p.CodArea " +
                            " ) And (p.esPublica is NULL Or p.esPublica = ( Select t.Publica From Terceros_TCL t where t.CodTercero = l.CodTercero))) ";
                        dcUpdPresupEs1.CommandTimeout = 3000;

                        // Second Es tier: adds the cost-center match for budget rows that set
                        // CodCentroCosto. It runs after the first Es command, so it replaces that
                        // command's codes wherever both match.
                        dcUpdPresupEs2.CommandText =
                            " Update Liquidacion_TCL l Set (l.CodUnidad,l.CodRecurso,l.CodGasto) = ( Select p.CodUnidad,p.CodRecurso,p.CodGasto From PresupuestoConcepto_TCL p Where l.CodConcepto=p.CodConcepto And p.CodCentroCosto is NOT NULL And p.CodEsquema is NULL And Exists( " +
                            " Select *  From VinculacionDet_TPP vd " +
                            " Where vd.NumVinculacion=l.NumVinculacion " +
                            " And vd.VinculacionDet=l.VinculacionDet " +
                            " And vd.CodEsquema=AliasNumero_FRTH('CODUNIDADPRESUPUESTO',p.CodUnidad) " +
                            " And vd.CodArea=p.CodArea " +
                            " And vd.CodCentroCosto=p.CodCentroCosto " +
                            " ) And (p.esPublica is NULL Or p.esPublica = ( " +
                            " Select t.Publica From Terceros_TCL t where t.CodTercero=l.CodTercero)) " +
                            " ) Where Exists( " +
                            " Select * " +
                            " From EsquemaGrupoDet_TCL e, GrupoProcedenciaDet_TCL p " +
                            " Where e.CodEsquema = l.CodEsquema " +
                            " And p.CodProcedencia = l.CodProcedencia " +
                            " And e.CodEsquemaGrupo=" + Motor.CrearParam(dcUpdPresupEs2, "CodEsquemaGrupo") + " " +
                            " And p.CodGrupoProcedencia=" + Motor.CrearParam(dcUpdPresupEs2, "CodGrupoProcedencia") + " " +
                            " ) And Exists ( " +
                            " Select * from ProcesoLiquidacion_TCL pl " +
                            " Where pl.CodNomina=l.CodNomina and pl.Estado  IN ('P','E') " +
                            " And pl.CodNomina=" + Motor.CrearParam(dcUpdPresupEs2, "CodNomina") + " )  " +
                            " And l.TipoConcepto in ('I','A') And l.ClaseConcepto <> 'RI' " +
                            " And Exists( Select * From PresupuestoConcepto_TCL p Where l.CodConcepto = p.CodConcepto And p.CodCentroCosto is NOT NULL And p.CodEsquema is NULL " +
                            " And Exists( " +
                            " Select * " +
                            " From VinculacionDet_TPP vd " +
                            " Where vd.NumVinculacion = l.NumVinculacion " +
                            " And vd.VinculacionDet=l.VinculacionDet " +
                            " And vd.CodEsquema=AliasNumero_FRTH('CODUNIDADPRESUPUESTO',p.CodUnidad) " +
                           " And vd.CodArea = p.CodArea " +
                            " And vd.CodCentroCosto = p.CodCentroCosto " +
                            " ) And (p.esPublica is NULL Or p.esPublica = ( Select t.Publica From Terceros_TCL t where t.CodTercero = l.CodTercero))) ";
                        dcUpdPresupEs2.CommandTimeout = 3000;
                        break;
                    // SQL Server form: UPDATE ... FROM joins PresupuestoConcepto_TCL directly, so
                    // only rows with a matching budget row change and no outer EXISTS is needed to
                    // protect earlier tiers. The target is named in full because it has no alias,
                    // and the scalar function needs the dbo. schema prefix. When several budget
                    // rows match one liquidation row, SQL Server applies one of them without
                    // raising an error.
                    case EnumTipoBD.SqlServer:

                        // Same effect as the Oracle version, with substring cast to numeric in
                        // place of substr and To_Number.
                        dcUpdLiqVigencia.CommandText =
                            " Update Liquidacion_TCL Set Vigencia = cast(substring(CodNomina,1,4) as numeric), CodUnidad= null, CodRecurso=null, CodGasto=null where " +
                            "Exists(Select * " +
                            "From EsquemaGrupoDet_TCL DGE,GrupoProcedenciaDet_TCL  DGP where DGE.CodEsquema = Liquidacion_TCL.CodEsquema and DGE.CodEsquemaGrupo=" +
                            Motor.CrearParam(dcUpdLiqVigencia, "CodEsquemaGrupo") +
                            " and DGP.CodGrupoProcedencia = " +
                            Motor.CrearParam(dcUpdLiqVigencia, "CodGrupoProcedencia") +
                            " and DGP.CodProcedencia = Liquidacion_TCL.CodProcedencia) " +
                            "and Exists (Select * from " +
                            "ProcesoLiquidacion_TCL Lb  where " +
                            "Lb.CodNomina=Liquidacion_TCL.CodNomina and Lb.Estado IN ('P','E') and Lb.CodNomina= " +
                            Motor.CrearParam(dcUpdLiqVigencia, "CodNomina") + ")";
                        dcUpdLiqVigencia.CommandTimeout = 3000;

                        // Same tier as the first Oracle Tc command. The alias p names
                        // PresupuestoConcepto_TCL in the FROM and GrupoProcedenciaDet_TCL inside
                        // the group EXISTS. Within that subquery the inner p hides the outer one,
                        // so changing either alias needs care.
                        dcUpdPresupTc1.CommandText =
                            " Update Liquidacion_TCL Set Liquidacion_TCL.CodUnidad=p.CodUnidad,Liquidacion_TCL.CodRecurso=p.CodRecurso,Liquidacion_TCL.CodGasto=p.CodGasto From PresupuestoConcepto_TCL p Where p.CodConcepto=Liquidacion_TCL.CodConcepto And p.CodCentroCosto is NULL And p.CodEsquema is NULL And Exists( " +
                            " Select * FROM VinculacionDet_TPP vd, CargoEmpresa_TPP ce, Cargo_TPP c " +
                            " Where vd.NumVinculacion=Liquidacion_TCL.NumVinculacion" +
                            " And vd.VinculacionDet=Liquidacion_TCL.VinculacionDet" +
                            " And ce.CodCargoEmpresa=Case When vd.CodEncargo is null Then vd.CodCargoEmpresa Else vd.CodEncargo End" +
                            " And c.CodCargo=ce.CodCargo" +
                            " And c.CodCargoTipo=dbo.AliasNumero_FRTH('CODUNIDADPRESUPUESTO',p.CodUnidad)" +
                            " And vd.CodArea=p.CodArea " +
                            " ) And (p.esPublica is NULL Or p.esPublica = ( " +
                            " Select t.Publica From Terceros_TCL t where t.CodTercero=Liquidacion_TCL.CodTercero)) and Exists( " +
                            " Select * From EsquemaGrupoDet_TCL e, GrupoProcedenciaDet_TCL p " +
                            " Where e.CodEsquema = Liquidacion_TCL.CodEsquema " +
                            " And p.CodProcedencia = Liquidacion_TCL.CodProcedencia " +
                            " And e.CodEsquemaGrupo=" + Motor.CrearParam(dcUpdPresupTc1, "CodEsquemaGrupo") + " " +
                            " And p.CodGrupoProcedencia=" + Motor.CrearParam(dcUpdPresupTc1, "CodGrupoProcedencia") + " )" +
                            " and Exists (Select * from " +
                            "ProcesoLiquidacion_TCL pl  where " +
                            "pl.CodNomina=Liquidacion_TCL.CodNomina and pl.Estado  IN ('P','E') and pl.CodNomina= " +
                            Motor.CrearParam(dcUpdPresupTc1, "CodNomina") + ") and Liquidacion_TCL.TipoConcepto in ('I','A') " +
                            " and Liquidacion_TCL.ClaseConcepto <> 'RI' ";
                        dcUpdPresupTc1.CommandTimeout = 3000;

                        // Cost-center tier, matching the second Oracle command; it runs after the
                        // first tier and overrides it where both match.
                        dcUpdPresupTc2.CommandText =
                            " Update Liquidacion_TCL Set Liquidacion_TCL.CodUnidad=p.CodUnidad,Liquidacion_TCL.CodRecurso=p.CodRecurso,Liquidacion_TCL.CodGasto=p.CodGasto From PresupuestoConcepto_TCL p Where p.CodConcepto=Liquidacion_TCL.CodConcepto And p.CodCentroCosto is NOT NULL And p.CodEsquema is NULL And Exists( " +
                            " Select * FROM VinculacionDet_TPP vd, CargoEmpresa_TPP ce, Cargo_TPP c " +
                            " Where vd.NumVinculacion=Liquidacion_TCL.NumVinculacion" +
                            " And vd.VinculacionDet=Liquidacion_TCL.VinculacionDet" +
                            " And ce.CodCargoEmpresa=Case When vd.CodEncargo is null Then vd.CodCargoEmpresa Else vd.CodEncargo End" +
                            " And c.CodCargo=ce.CodCargo" +
                            " And c.CodCargoTipo=dbo.AliasNumero_FRTH('CODUNIDADPRESUPUESTO',p.CodUnidad)" +
                            " And vd.CodArea=p.CodArea" +
                            " And vd.CodCentroCosto=p.CodCentroCosto " +
                            " ) And (p.esPublica is NULL Or p.esPublica = ( " +
                            " Select t.Publica From Terceros_TCL t where t.CodTercero=Liquidacion_TCL.CodTercero)) and Exists( " +
                            " Select * From EsquemaGrupoDet_TCL e, GrupoProcedenciaDet_TCL p " +
                            " Where e.CodEsquema = Liquidacion_TCL.CodEsquema " +
                            " And p.CodProcedencia = Liquidacion_TCL.CodProcedencia " +
                            " And e.CodEsquemaGrupo=" + Motor.CrearParam(dcUpdPresupTc2, "CodEsquemaGrupo") + " " +
                            " And p.CodGrupoProcedencia=" + Motor.CrearParam(dcUpdPresupTc2, "CodGrupoProcedencia") + " )" +
                            " and Exists (Select * from " +
                            "ProcesoLiquidacion_TCL pl  where " +
                            "pl.CodNomina=Liquidacion_TCL.CodNomina and pl.Estado  IN ('P','E') and pl.CodNomina= " +
                            Motor.CrearParam(dcUpdPresupTc2, "CodNomina") + ") and Liquidacion_TCL.TipoConcepto in ('I','A') " +
                            " and Liquidacion_TCL.ClaseConcepto <> 'RI' ";
                        dcUpdPresupTc2.CommandTimeout = 3000;

                        // Esquema tier, matching the third Oracle command, with
                        // VinculacionDet_TPP.CodEsquema compared to the budget row's CodEsquema.
                        dcUpdPresupTc3.CommandText =
                            " Update Liquidacion_TCL Set Liquidacion_TCL.CodUnidad=p.CodUnidad,Liquidacion_TCL.CodRecurso=p.CodRecurso,Liquidacion_TCL.CodGasto=p.CodGasto From PresupuestoConcepto_TCL p Where p.CodConcepto=Liquidacion_TCL.CodConcepto And p.CodCentroCosto is NULL And p.CodEsquema is NOT NULL And Exists( " +
                            " Select * FROM VinculacionDet_TPP vd, CargoEmpresa_TPP ce, Cargo_TPP c " +
                            " Where vd.NumVinculacion=Liquidacion_TCL.NumVinculacion" +
                            " And vd.VinculacionDet=Liquidacion_TCL.VinculacionDet" +
                            " And ce.CodCargoEmpresa=Case When vd.CodEncargo is null Then vd.CodCargoEmpresa Else vd.CodEncargo End" +
                            " And c.CodCargo=ce.CodCargo" +
                            " And c.CodCargoTipo=dbo.AliasNumero_FRTH('CODUNIDADPRESUPUESTO',p.CodUnidad)" +
                            " And vd.CodArea=p.CodArea" +
                            " And vd.CodEsquema=p.CodEsquema " +
                            " ) And (p.esPublica is NULL Or p.esPublica = ( " +
                            " Select t.Publica From Terceros_TCL t where t.CodTercero=Liquidacion_TCL.CodTercero)) and Exists( " +
                            " Select * From EsquemaGrupoDet_TCL e, GrupoProcedenciaDet_TCL p " +
                            " Where e.CodEsquema = Liquidacion_TCL.CodEsquema " +
                            " And p.CodProcedencia = Liquidacion_TCL.CodProcedencia " +
                            " And e.CodEsquemaGrupo=" + Motor.CrearParam(dcUpdPresupTc3, "CodEsquemaGrupo") + " " +
                            " And p.CodGrupoProcedencia=" + Motor.CrearParam(dcUpdPresupTc3, "CodGrupoProcedencia") + " )" +
                            " and Exists (Select * from " +
                            "ProcesoLiquidacion_TCL pl  where " +
                            "pl.CodNomina=Liquidacion_TCL.CodNomina and pl.Estado  IN ('P','E') and pl.CodNomina= " +
                            Motor.CrearParam(dcUpdPresupTc3, "CodNomina") + ") and Liquidacion_TCL.TipoConcepto in ('I','A') " +
                            " and Liquidacion_TCL.ClaseConcepto <> 'RI' ";
                        dcUpdPresupTc3.CommandTimeout = 3000;

                        // Tier with both cost center and esquema; as the last Tc command it
                        // decides the final codes for the rows it matches.
                        dcUpdPresupTc4.CommandText =
                            " Update Liquidacion_TCL Set Liquidacion_TCL.CodUnidad=p.CodUnidad,Liquidacion_TCL.CodRecurso=p.CodRecurso,Liquidacion_TCL.CodGasto=p.CodGasto From PresupuestoConcepto_TCL p Where p.CodConcepto=Liquidacion_TCL.CodConcepto And p.CodCentroCosto is NOT NULL And p.CodEsquema is NOT NULL And Exists( " +
                            " Select * FROM VinculacionDet_TPP vd, CargoEmpresa_TPP ce, Cargo_TPP c " +
                            " Where vd.NumVinculacion=Liquidacion_TCL.NumVinculacion" +
                            " And vd.VinculacionDet=Liquidacion_TCL.VinculacionDet" +
                            " And ce.CodCargoEmpresa=Case When vd.CodEncargo is null Then vd.CodCargoEmpresa Else vd.CodEncargo End" +
                            " And c.CodCargo=ce.CodCargo" +
                            " And c.CodCargoTipo=dbo.AliasNumero_FRTH('CODUNIDADPRESUPUESTO',p.CodUnidad)" +
                            " And vd.CodArea=p.CodArea" +
                            " And vd.CodCentroCosto=p.CodCentroCosto "+
                            " And vd.CodEsquema=p.CodEsquema " +
                            " ) And (p.esPublica is NULL Or p.esPublica = ( " +
                            " Select t.Publica From Terceros_TCL t where t.CodTercero=Liquidacion_TCL.CodTercero)) and Exists( " +
                            " Select * From EsquemaGrupoDet_TCL e, GrupoProcedenciaDet_TCL p " +
                            " Where e.CodEsquema = Liquidacion_TCL.CodEsquema " +
                            " And p.CodProcedencia = Liquidacion_TCL.CodProcedencia " +
                            " And e.CodEsquemaGrupo=" + Motor.CrearParam(dcUpdPresupTc4, "CodEsquemaGrupo") + " " +
                            " And p.CodGrupoProcedencia=" + Motor.CrearParam(dcUpdPresupTc4, "CodGrupoProcedencia") + " )" +
                            " and Exists (Select * from " +
                            "ProcesoLiquidacion_TCL pl  where " +
                            "pl.CodNomina=Liquidacion_TCL.CodNomina and pl.Estado  IN ('P','E') and pl.CodNomina= " +
                            Motor.CrearParam(dcUpdPresupTc4, "CodNomina") + ") and Liquidacion_TCL.TipoConcepto in ('I','A') " +
                            " and Liquidacion_TCL.ClaseConcepto <> 'RI' ";
                        dcUpdPresupTc4.CommandTimeout = 3000;

                        // First Es tier on SQL Server, matching VinculacionDet_TPP.CodEsquema
                        // against the function result rather than a cargo type.
                        dcUpdPresupEs1.CommandText =
                            " Update Liquidacion_TCL Set Liquidacion_TCL.CodUnidad=p.CodUnidad,Liquidacion_TCL.CodRecurso=p.CodRecurso,Liquidacion_TCL.CodGasto=p.CodGasto From PresupuestoConcepto_TCL p Where p.CodConcepto=Liquidacion_TCL.CodConcepto And p.CodCentroCosto is NULL And p.CodEsquema is NULL And Exists( " +
                            " Select *  From VinculacionDet_TPP vd " +
                            " Where vd.NumVinculacion=Liquidacion_TCL.NumVinculacion" +
                            " And vd.VinculacionDet=Liquidacion_TCL.VinculacionDet" +
                            " And vd.CodEsquema=dbo.AliasNumero_FRTH('CODUNIDADPRESUPUESTO',p.CodUnidad)" +
                            " And vd.CodArea=p.CodArea " +
                            " ) And (p.esPublica is NULL Or p.esPublica = ( " +
                            " Select t.Publica From Terceros_TCL t where t.CodTercero=Liquidacion_TCL.CodTercero)) and Exists( " +
                            " Select * From EsquemaGrupoDet_TCL e, GrupoProcedenciaDet_TCL p " +
                            " Where e.CodEsquema = Liquidacion_TCL.CodEsquema " +
                            " And p.CodProcedencia = Liquidacion_TCL.CodProcedencia " +
                            " And e.CodEsquemaGrupo=" + Motor.CrearParam(dcUpdPresupEs1, "CodEsquemaGrupo") + " " +
                            " And p.CodGrupoProcedencia=" + Motor.CrearParam(dcUpdPresupEs1, "CodGrupoProcedencia") + " )" +
                            " and Exists (Select * from " +
                            "ProcesoLiquidacion_TCL pl  where " +
                            "pl.CodNomina=Liquidacion_TCL.CodNomina and pl.Estado  IN ('P','E') and pl.CodNomina= " +
                            Motor.CrearParam(dcUpdPresupEs1, "CodNomina") + ") and Liquidacion_TCL.TipoConcepto in ('I','A') " +
                            " and Liquidacion_TCL.ClaseConcepto <> 'RI' ";
                        dcUpdPresupEs1.CommandTimeout = 3000;

                        // Second Es tier on SQL Server, adding the cost-center match; it runs
                        // after the first Es command and overrides it where both match.
                        dcUpdPresupEs2.CommandText =
                            " Update Liquidacion_TCL Set Liquidacion_TCL.CodUnidad=p.CodUnidad,Liquidacion_TCL.CodRecurso=p.CodRecurso,Liquidacion_TCL.CodGasto=p.CodGasto From PresupuestoConcepto_TCL p Where p.CodConcepto=Liquidacion_TCL.CodConcepto And p.CodCentroCosto is NOT NULL And p.CodEsquema is NULL And Exists( " +
                            " Select *  From VinculacionDet_TPP vd " +
                            " Where vd.NumVinculacion=Liquidacion_TCL.NumVinculacion" +
                            " And vd.VinculacionDet=Liquidacion_TCL.VinculacionDet" +
                            " And vd.CodEsquema=dbo.AliasNumero_FRTH('CODUNIDADPRESUPUESTO',p.CodUnidad) " +
                            " And vd.CodArea = p.CodArea" +
                            " And vd.CodCentroCosto = p.CodCentroCosto" +
                            " ) And (p.esPublica is NULL Or p.esPublica = ( " +
                            " Select t.Publica From Terceros_TCL t where t.CodTercero=Liquidacion_TCL.CodTercero)) and Exists( " +
                            " Select * From EsquemaGrupoDet_TCL e, GrupoProcedenciaDet_TCL p " +
                            " Where e.CodEsquema = Liquidacion_TCL.CodEsquema " +
                            " And p.CodProcedencia = Liquidacion_TCL.CodProcedencia " +
                            " And e.CodEsquemaGrupo=" + Motor.CrearParam(dcUpdPresupEs2, "CodEsquemaGrupo") + " " +
                            " And p.CodGrupoProcedencia=" + Motor.CrearParam(dcUpdPresupEs2, "CodGrupoProcedencia") + " )" +
                            " and Exists (Select * from " +
                            "ProcesoLiquidacion_TCL pl  where " +
                            "pl.CodNomina=Liquidacion_TCL.CodNomina and pl.Estado  IN ('P','E') and pl.CodNomina= " +
                            Motor.CrearParam(dcUpdPresupEs2, "CodNomina") + ") and Liquidacion_TCL.TipoConcepto in ('I','A') " +
                            " and Liquidacion_TCL.ClaseConcepto <> 'RI' ";
                        dcUpdPresupEs2.CommandTimeout = 3000;
                        break;
                    // Unsupported engine: the commands keep no SQL, and the request is set to
                    // Error through bdPeticion with a fixed message.
                    default:
                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error,
                            "El motor de BD no ha sido implementado. Consulte con su proveedor de aplicativo");
                        break;
                }
            }
            catch (Exception exp)
            {
                // UtilHG.EventoCatch receives the exception first. Then the full exception text,
                // including the stack trace from ToString, is stored as the request's error
                // message.
                UtilHG.EventoCatch(exp);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, exp.ToString());
            }
        }

        /// <summary>
        /// Disposes the connection and the seven commands only when disposing is true. In both
        /// cases it clears the references afterwards.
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

            // Nulling happens whatever the value of disposing, so after any call these commands
            // can no longer be run through this instance.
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
        /// Stores the parameter XML and request code that Ejecutar depends on, then marks the
        /// request as in process with the message 'Iniciando...'.
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            CterEspeciales = CterEspeciales;
            ArchivoBase = ArchivoBase;
            // A new PeticionBD replaces the constructor's instance, and every later status write
            // goes through this one.
            bdPeticion = new PeticionBD(Motor);

            // The first status write to the caller's request code happens here, since CodPeticion
            // was assigned just above.
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }

        /// <summary>
        /// Overload that takes one object, so the run can be started through a delegate with a
        /// single object argument. The argument is ignored.
        /// </summary>
        public void Ejecutar(Object o)
        {
            Ejecutar();
        }

        /// <summary>
        /// Reads four parameters by position: 0 is CodEsquemaGrupo, 1 is CodGrupoProcedencia, 2 is
        /// CodNomina and 3 is the budget type. The year-and-reset update runs first. Type 1 then
        /// runs the four Tc tiers and type 2 the two Es tiers, each from least to most specific.
        /// Any other type runs only the reset, leaving the three codes null, and still ends as
        /// Terminado.
        /// </summary>
        public void Ejecutar()
        {
            // Stays 0 only if parsing below fails; in that case the catch handles the failure
            // before any update runs.
            int tipoPresup = 0;

            try
            {
                // The type is parsed before any SQL runs, so a missing fourth Param or a
                // non-integer Valor fails the request without touching the database.
                tipoPresup = int.Parse(ResultadoParametro(3).ToString());

                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Aplicando Presupuesto de Vigencias");
                Motor.ValorParam(dcUpdLiqVigencia, "CodEsquemaGrupo", ResultadoParametro(0));
                Motor.ValorParam(dcUpdLiqVigencia, "CodGrupoProcedencia", ResultadoParametro(1));
                Motor.ValorParam(dcUpdLiqVigencia, "CodNomina", ResultadoParametro(2));
                // Must run before the tier updates. It clears CodUnidad, CodRecurso and CodGasto,
                // so rows that no tier matches end with nulls rather than codes left from an
                // earlier run.
                Motor.EjecutarNoQuery(dcUpdLiqVigencia);

                // Order matters: each later Tc command overwrites the codes an earlier one set on
                // the same row. A row matched by both the first and fourth tiers ends with the
                // fourth tier's codes, so reordering these blocks changes the result.
                if (tipoPresup == 1)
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

                // Checked separately from type 1. The two values are exclusive, so at most one
                // family of updates runs.
                if (tipoPresup == 2)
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

                // Reached only when every command above finished without an exception. Each
                // ResultadoParametro call along the way parsed the XML again.
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Proceso Terminado");
            }
            catch (Exception exp)
            {
                // Any failure ends here, whether from XML parsing, parameter conversion or SQL
                // execution. It is logged and the request is set to Error with the exception text.
                UtilHG.EventoCatch(exp);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, exp.ToString());
            }
        }

        /// <summary>
        /// Returns the Valor of the zero-based iIndex-th Param element under the first
        /// PeticionReporte/Params. The value is a DateTime when TipoDato is 'F' and a string
        /// otherwise. The whole XML is loaded again on every call, so Ejecutar's twenty-two calls
        /// parse it twenty-two times under type 1.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            decimal codNodo;
            object valParamVar;
            string strTipoDato;
            XmlDocument doc = new XmlDocument();
            // A null resolver keeps LoadXml from fetching external DTDs or entities that the text
            // references.
            doc.XmlResolver = null;
            doc.LoadXml(sParamXML);
            // Only the first PeticionReporte element is used. If there is none, the indexer
            // returns null and the next line throws.
            XmlNode PeticionReporteNode = doc.GetElementsByTagName("PeticionReporte")[0];
            // An iIndex past the last Param also returns null, so the Cod lookup below throws.
            // Ejecutar uses indexes 0 to 3, so the XML needs at least four Param elements, each
            // with Cod, TipoDato and Valor children.
            XmlNode ParamNode = PeticionReporteNode.SelectSingleNode("Params").SelectNodes("Param")[iIndex];
            // Cod must be present and must parse as a decimal, or this call throws.
            codNodo = decimal.Parse(ParamNode.SelectSingleNode("Cod").InnerText);
            strTipoDato = ParamNode.SelectSingleNode("TipoDato").InnerText.ToString();
            // With a null provider, ParseExact uses the current culture, and '/' in the pattern
            // stands for that culture's date separator. 'F' values must therefore follow the
            // yyyy/MM/dd layout exactly.
            if (strTipoDato == "F")
                valParamVar = DateTime.ParseExact(ParamNode.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                valParamVar = ParamNode.SelectSingleNode("Valor").InnerText.ToString();
            // Ejecutar hands this object unchanged to Motor.ValorParam. For index 3 it calls
            // ToString on it before int.Parse, so a date-typed fourth parameter would fail that
            // parse.
            return valParamVar;
        }
    }
}
