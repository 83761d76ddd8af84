/*
 * Confirms one detail row of a vinculación inside a database transaction. It checks the row,
 * re-dates the neighbouring detail rows so their periods meet, and sets the row's TipoReg. Rows
 * with Origen 5 are instead rebuilt through IncrementoRetroActivoPrc. After that it runs the
 * downstream steps: liquidation-base marking, fund affiliation and planta novelties, and the
 * pension-amount cap. Ejecutar drives this path and calls the private helpers in a fixed order.
 * ValidarTopeMaximoMesada leaves the over-cap pensioner in the _pensionadoSuperaTopeMesada field
 * so that Ejecutar's ApplicationException handler can mail it after the rollback.
 * EjecutarHistoricos and EjecutarImpHistoricos, helped by ObtenerOpcion and
 * ValidacionesImportacion, shift neighbouring dates for historical and imported rows, and the
 * other public members are standalone checks and queries that read configuration from Motor.
 */
using EVROLIN.HG.BD;
using EvbeLio.PP.BD;
using EVROLIN.HG.Comun;
using System;
using System.Collections.Generic;
using EvbeLio.PP.Proceso;
using System.Linq;
using System.Data;
using EVROLIN.HG.Proceso;
using System.Threading.Tasks;
using Newtonsoft.Json;
using EvbeLio.PP.Modelo;
using EvbeLio.EO.Modelo;
using EvbeLio.FM.Modelo;

using Empleado_MPP = FendaNo.Modelo.Particular.FM.Empleado_MPP;
using Docente_MPP = FendaNo.Modelo.PP.TO.Docente_MPP_TO;
using Pensionado_MPP = FendaNo.Modelo.Pensionado.Pensionado_MPP;
namespace EvbeLio.PP.Proceso
{
    /// <summary>
    /// Derives from BasePrc, whose Motor supplies configuration reads, scalar queries, SQL literal
    /// formatting and the transaction; every BD and process object created in this class is built
    /// on that same Motor.
    /// </summary>
    public class Confirmar : EVROLIN.HG.Proceso.BasePrc
    {
        /// <summary>
        /// Code passed to EsObligatorio at the start of Ejecutar; when it is flagged as required, a
        /// detail whose NumeroActoAdministrativo is null or "0" stops the whole confirmation with
        /// an ApplicationException.
        /// </summary>
        private const string sCodObligatorioActoAdm = "PPViDNovedad";
        /// <summary>
        /// Report helper created once in the constructor; only EjecutarImpHistoricos reads it, to
        /// look up the IMPNOVEDADVINCU alias of a base novelty code.
        /// </summary>
        private EVROLIN.HG.BD.UtilRptBD bdUtilRpt;
        /// <summary>
        /// Code checked by ValidarDatosPosesion; the possession-field validation runs only when
        /// EsObligatorio reports this code as required.
        /// </summary>
        private const string sObligatorioPosesion = "PPVinPosesion";

        /// <summary>
        /// Set by ValidarTopeMaximoMesada just before it throws for a pension amount above the cap,
        /// and read by Ejecutar's ApplicationException handler, which mails the notice after
        /// rolling back; it is null until some cap check on this instance has failed.
        /// </summary>
        private PensionadoSuperaTopeMesada_M _pensionadoSuperaTopeMesada = null;

        public Confirmar(EVROLIN.HG.BD.Motor MotorPrc)
            : base(MotorPrc)
        {
            // Built on the Motor already stored by the base constructor, so it must come after the
            // base call.
            bdUtilRpt = new EVROLIN.HG.BD.UtilRptBD(Motor);
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing) { }

            base.Dispose(disposing);
        }
        //----------------------------------------------------------------
        //Cambia Estado a 1 en el Detalle de una vinculacion y Actualiza 
        //la Ultima FechaIni a la Fecha de Hoy y le pone Estado 1 al 
        //Encabezado de la Solicitud
        //----------------------------------------------------------------
        public void Ejecutar(decimal NumVinculacion, decimal VinculacionDet)
        {
            // TipoReg starts at 1 and keeps that value on the Origen 5 path, so those rows still
            // reach the liquidation-base marking; nuevaVinculacionDet stays 0 unless the
            // retroactive path creates a replacement detail.
            string FechaIni;
            string FechaFin;
            string FechaIniLiq;
            string FechaFinLiq;
            string numVinculacionDetAnterior;
            string NumVinculacionDetActual;
            string NumVinculacionDetSig;
            decimal TipoReg = 1;
            string SqlFrecuencia;
            bool EsNovedadSiguiente = false;
            decimal nuevaVinculacionDet = 0;

			// Read before any transaction is opened; the answer is only applied once the detail
			// row has been loaded and its act number can be tested.
			EVROLIN.HG.BD.UtilHGBD bdUtilHG = new EVROLIN.HG.BD.UtilHGBD(this.Motor);
			bool existeObligatorio = bdUtilHG.EsObligatorio(sCodObligatorioActoAdm);

            try
            {
                //Seteando la transaccion
                EvbeLio.PP.BD.VinculacionDetBD bdVinculacionDet  = new EvbeLio.PP.BD.VinculacionDetBD(Motor);
                try
                {
                // With the Web provider no transaction is opened, which is why the commit and both
                // rollbacks test TransaccionActiva instead of assuming one exists.
                if (Motor.Certificado.ProveedorBD != EnumProveedorBD.Web) Motor.BeginTransaction();
                // The header is marked confirmed before the detail is even read; when a
                // transaction is open, any later exception is undone by the rollback in the catch
                // blocks.
                bdVinculacionDet.ActualizarEstadoaConfirmadoVinculacion(NumVinculacion);
                bdVinculacionDet.Seleccionar(NumVinculacion, VinculacionDet);
                
                EvbeLio.PP.BD.VinculacionDetDs.VinculacionDet_TPPDataTable tabla = (EvbeLio.PP.BD.VinculacionDetDs.VinculacionDet_TPPDataTable)bdVinculacionDet.DataSource;
                // When the two keys do not yield exactly one row, every detail step is skipped,
                // yet the method still commits the header update made above.
                if (tabla.Rows.Count == 1)
                {
                    EvbeLio.PP.BD.VinculacionDetDs.VinculacionDet_TPPRow drDato = (EvbeLio.PP.BD.VinculacionDetDs.VinculacionDet_TPPRow)tabla.Rows[0];
                    
                    //Validar ActoAdm
                    if ((drDato.IsNumeroActoAdministrativoNull() || drDato.NumeroActoAdministrativo == "0") & existeObligatorio)
                    {
                        throw new System.ApplicationException("Uno o Varios Empleados contienen un Acto Administrativo NO valido");
                    }

                    // Configuration 803 holds the novelty code compared below; with the default
                    // "0" the date recalculation runs only for rows whose CodVinculacionNovedad is
                    // 0.
                    decimal codVinculacionNovedadIncremento = decimal.Parse(Motor.LeerConfiguracion(803, "0"));
                    //Verificar si se debe Aplicar Valores retroactivos para Incrementos Retroactivos

                    if (drDato.CodVinculacionNovedad == codVinculacionNovedadIncremento && drDato.VinculacionDet == 1 && drDato.TipoReg == 4)
                    {
                        AplicarActualizacionFechas(NumVinculacion, VinculacionDet, drDato);
                    }
                    //Verificar si la fecha Fin de Frecuencia es menor que la Fecha Inicial de la Actualización

                    if (DateTime.Parse(bdVinculacionDet.FechaFinFrecuencia_TCL(drDato.CodFrecuencia)) < Fecha.ParseFecha(drDato.FechaIni.ToShortDateString()))
                        EsNovedadSiguiente = true;

                    // Runs before any neighbour dates change, so a missing possession field aborts
                    // with only the header update to roll back.
                    ValidarDatosPosesion(NumVinculacion);
                    // Also needed outside the Origen != 5 branch, because the retroactive call and
                    // AccionesPensionados read this value directly.
                    numVinculacionDetAnterior = bdVinculacionDet.BuscarVinculacionDetActualAnterior(NumVinculacion, drDato.VinculacionDet);
                    // Default end date for the previous detail: the day before this detail starts,
                    // e.g. a start on day 15 gives day 14.
                    FechaIni = drDato.FechaIni.AddDays(-1).ToShortDateString();

                    // Occurrence history is handled before the neighbours are re-dated, and only
                    // when configuration 6020 is "S".
                    GestionarOcurrencia(drDato, bdVinculacionDet);
                    
                    //Obtiene la Informacion de la nueva VinculacionDet para afectar la Anterior y la Siguiente     
                    //Evitar Errores por No tener detalle en TIEMPO
                    if (drDato.Origen != 5)
                    {
                        // Stops on duplicate start dates or several active details before any
                        // neighbour row is changed.
                        ValidarInformacionConfirmacion(NumVinculacion, VinculacionDet, drDato.FechaIni.ToShortDateString());
                        NumVinculacionDetActual = bdVinculacionDet.BuscarVinculacionDetActual(NumVinculacion);

                        // Neighbour handling applies only when the vinculación has more than one
                        // detail row; with a single row the else branch sets TipoReg to 2.
                        if (decimal.Parse((Motor.LeerEscalar("Select Count(*) from VinculacionDet_TPP Where NumVinculacion=" + drDato.NumVinculacion, 0)).ToString()) > 1)
                        {
                            // A result of "0" means no current detail was found; the fallback asks
                            // for the active detail by frequency, fails the whole confirmation if
                            // that also returns 0, and marks the found row confirmed with TipoReg
                            // 2.
                            if (NumVinculacionDetActual == "0")
                            {
                                decimal detalleActivo = bdVinculacionDet.VinculacionDetActualFrecuencia(NumVinculacion);
                                if (detalleActivo == 0) throw new System.ApplicationException("Error. No existe  registro de detalle activo. NumVinculacion=" + NumVinculacion);
                                NumVinculacionDetActual = Convert.ToString(detalleActivo);

                                bdVinculacionDet.ActualizarEstadoaConfirmado(NumVinculacion, detalleActivo, 2);
                            }
                            // Looked up again after the fallback, together with the detail that
                            // follows this one.
                            numVinculacionDetAnterior = bdVinculacionDet.BuscarVinculacionDetActualAnterior(NumVinculacion, drDato.VinculacionDet);
                            NumVinculacionDetSig = bdVinculacionDet.BuscarVinculacionDetActualSig(NumVinculacion, drDato.VinculacionDet);

                            if (NumVinculacionDetActual != "0")
                            {
                                // End of the current frequency period as a string; it is reused in
                                // both TipoReg decisions below.
                                SqlFrecuencia = bdVinculacionDet.FechaFinFrecuencia_TCL(drDato.CodFrecuencia);

                                // A single-space result skips the previous-detail update; any
                                // other value is parsed by decimal.Parse in the lines below, so it
                                // must be a number.
                                if (numVinculacionDetAnterior != " ")
                                {
                                    // The previous detail ends, and stops liquidating, the day
                                    // before this one begins, e.g. FechaIni day 15 and FechaIniLiq
                                    // day 10 give day 14 and day 9.
                                    FechaIni = drDato.FechaIni.AddDays(-1).ToShortDateString();
                                    FechaIniLiq = drDato.FechaIniLiq.AddDays(-1).ToShortDateString();

                                    TipoReg = bdVinculacionDet.ObtenerTipoReg(drDato.NumVinculacion, decimal.Parse(numVinculacionDetAnterior));

                                    // The previous detail keeps TipoReg 2 or 3 only when this
                                    // detail starts after the current frequency period ends; in
                                    // every other case it becomes 1. Example: period ending day
                                    // 30, this detail starting in the next month and previous
                                    // TipoReg 3 keeps 3; a start on day 20 resets it to 1.
                                    if (DateTime.Parse(SqlFrecuencia) < Fecha.ParseFecha(drDato.FechaIni.ToShortDateString()) && TipoReg == 2) TipoReg = 2;
                                    else if (DateTime.Parse(SqlFrecuencia) < Fecha.ParseFecha(drDato.FechaIni.ToShortDateString()) && TipoReg == 3) TipoReg = 3;
                                    else TipoReg = 1;

                                    bdVinculacionDet.ActualizarRegistro(NumVinculacion, decimal.Parse(numVinculacionDetAnterior), FechaIni, FechaIniLiq, TipoReg);
                                }

                                // "0" means there is no later detail; otherwise this detail is
                                // closed the day before the next one starts.
                                if (NumVinculacionDetSig != "0")
                                {
                                    // Reads the next detail's start and subtracts one day, e.g. a
                                    // next start on day 10 gives this detail an end on day 9; the
                                    // same value is used as the liquidation end.
                                    FechaFin = DateTime.Parse((Motor.LeerEscalar("Select FechaIni from VinculacionDet_TPP Where NumVinculacion=" + drDato.NumVinculacion + " and VinculacionDet=" + Motor.Sql.Numero(NumVinculacionDetSig), " "))
                                    .ToString()).AddDays(-1).ToShortDateString();
                                    FechaFinLiq = FechaFin;

                                    // TipoReg here is what the previous-detail step chose, or the
                                    // initial 1 when there was no previous detail to adjust.
                                    bdVinculacionDet.ActualizarRegistro(NumVinculacion, drDato.VinculacionDet, FechaFin, FechaFinLiq, TipoReg);
                                    // With configuration 9107 set to "S", this detail's start and
                                    // the computed end are also sent to
                                    // CaracteristicaOcurrenciaPrc.Actualizar for the row's
                                    // CodEmpleado.
                                    if (Motor.LeerConfiguracion(9107, "N").Equals("S")
                                        && !string.IsNullOrWhiteSpace(drDato.FechaIni.ToString())
                                        && !string.IsNullOrWhiteSpace(FechaFin))
                                    {
                                        using (EOProceso.CaracteristicaOcurrenciaPrc prcCaracteristica = new EOProceso.CaracteristicaOcurrenciaPrc(Motor))
                                        {
                                            prcCaracteristica.Actualizar(new EvbeLio.EO.Modelo.CaracteristicaOcurrencia_MEO()
                                            {
                                                CODEMPLEADOTITULAR = drDato.CodEmpleado,
                                                FECHAINICIAL = drDato.FechaIni,
                                                FECHAFINAL = Convert.ToDateTime(FechaFin)
                                            });
                                        }
                                    }
                                }

                                // Final TipoReg for the confirmed detail: 3 when it starts after
                                // the current frequency period ends; otherwise 1 when the current
                                // detail starts later than this one, else 2. Example: current
                                // detail starting day 20 and this one day 5 inside the period
                                // gives 1.
                                if (DateTime.Parse(SqlFrecuencia) < Fecha.ParseFecha(drDato.FechaIni.ToShortDateString())) TipoReg = 3;
                                else if (DateTime.Parse((Motor.LeerEscalar("Select FechaIni from VinculacionDet_TPP Where NumVinculacion=" + drDato.NumVinculacion + " and VinculacionDet=" + Motor.Sql.Numero(NumVinculacionDetActual), " ")).ToString()) > drDato.FechaIni) TipoReg = 1;
                                else TipoReg = 2;
                            }
                        }
                        else TipoReg = 2;
                    }
                    else if (drDato.Origen == 5)
                    {
                        // Configuration 9127 is a comma list of CodSituacionLaboral values; empty
                        // entries are dropped and blanks trimmed, e.g. "3, 7," gives "3" and "7".
                        // With the default "0", only situation 0 matches.
                        string codigosSituacionLab = Motor.LeerConfiguracion(9127, "0");
                        string[] arrSituacionLab = codigosSituacionLab.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                                            .Select(x => x.Trim()).ToArray();

                        // On this path only the next detail is looked up; the previous detail is
                        // not re-dated.
                        NumVinculacionDetSig = bdVinculacionDet.BuscarVinculacionDetActualSig(NumVinculacion, drDato.VinculacionDet);

                        // The characteristic dates are updated only when a next detail exists and
                        // the row's labour situation is in the configured list.
                        if (NumVinculacionDetSig != "0" && 
                            arrSituacionLab.Contains(drDato.CodSituacionLaboral.ToString()))
                        {
                            // Same derivation as in the other branch, next start minus one day,
                            // but here the value only feeds the characteristic update and is not
                            // written to the detail row.
                            FechaFin = DateTime.Parse((Motor.LeerEscalar("Select FechaIni from VinculacionDet_TPP Where NumVinculacion=" + drDato.NumVinculacion + " and VinculacionDet=" + Motor.Sql.Numero(NumVinculacionDetSig), " "))
                            .ToString()).AddDays(-1).ToShortDateString();

                            if (Motor.LeerConfiguracion(9107, "N").Equals("S")
                                && !string.IsNullOrWhiteSpace(drDato.FechaIni.ToString())
                                && !string.IsNullOrWhiteSpace(FechaFin))
                            {
                                using (EOProceso.CaracteristicaOcurrenciaPrc prcCaracteristica = new EOProceso.CaracteristicaOcurrenciaPrc(Motor))
                                {
                                    prcCaracteristica.Actualizar(new EvbeLio.EO.Modelo.CaracteristicaOcurrencia_MEO()
                                    {
                                        CODEMPLEADOTITULAR = drDato.CodEmpleado,
                                        FECHAINICIAL = drDato.FechaIni,
                                        FECHAFINAL = Convert.ToDateTime(FechaFin)
                                    });
                                }
                            }
                        }

                        // The Origen 5 row is not confirmed in place: IncrementoRetroActivoPrc
                        // receives all its values and applies them, the original row is then
                        // removed, and the confirmed data ends up in the row the process creates.
                        using (IncrementoRetroActivoPrc prcIncrementoRetroactivo = new IncrementoRetroActivoPrc(Motor))
                        {
                            /*
                             CONSULTAR VALORES SEGÚN LA VINCULACIÓN ACTUAL QUE REGISTRA EL
                             USUARIO PARA APLICARLA A LA NOVEDAD A LA NOVEDAD GUIA QUE SE
                             CONFIRMA EN ESTE MOMENTO Y A SU VEZ, CORROBORAR SI ESTOS 
                             VALORES SON DISTINTOS A LA VINCULACIÓN QUE SE CONFIRMA
                             PARA LUEGO INSERTAR UNA NUEVA, Y SI NO, DEJAR LA ORIGINAL
                             */

                            object valorVinculacionDetAnterior;
                            // A null previous-detail number becomes DBNull.Value so the process
                            // receives a database null.
                            if (numVinculacionDetAnterior == null) valorVinculacionDetAnterior = DBNull.Value; else valorVinculacionDetAnterior = numVinculacionDetAnterior;
                            object valorFechaFin, valorBasicoEncargo, valorCodAreaEducativa, valorCodAreaEducativaTecnica, valorCodNivelEducacion, valorCodNivelDicta,
                                valorCodActoAdministrativo, valorFechaActoAdministrativo, valorCodEncargo, valorNumeroActoAdministrativo, valorObs, valorRefNumVinculacion,
                                valorRefVinculacionDet, valorGradoEncargo, valorOtraAreaEducativaTecnica, valorCodDependenciaEncargo, valorCodCentroCostoEncargo,
                                valorCodOcurrencia, valorCodOcurrenciaRef, valorCodPosicion;
                            // Typed DataSet getters throw on null columns, so each nullable column
                            // is first tested with its Is...Null method and replaced by
                            // DBNull.Value.
                            if (drDato.IsFechaFinNull()) valorFechaFin = DBNull.Value; else valorFechaFin = drDato.FechaFin;
                            if (drDato.IsBasicoEncargoNull()) valorBasicoEncargo = DBNull.Value; else valorBasicoEncargo = drDato.BasicoEncargo;
                            if (drDato.IsCodAreaEducativaNull()) valorCodAreaEducativa = DBNull.Value; else valorCodAreaEducativa = drDato.CodAreaEducativa;
                            if (drDato.IsCodAreaEducativaTecnicaNull()) valorCodAreaEducativaTecnica = DBNull.Value; else valorCodAreaEducativaTecnica = drDato.CodAreaEducativaTecnica;
                            if (drDato.IsCodNivelEducacionNull()) valorCodNivelEducacion = DBNull.Value; else valorCodNivelEducacion = drDato.CodNivelEducacion;
                            if (drDato.IsCodNivelDictaNull()) valorCodNivelDicta = DBNull.Value; else valorCodNivelDicta = drDato.CodNivelDicta;
                            if (drDato.IsCodActoAdministrativoNull()) valorCodActoAdministrativo = DBNull.Value; else valorCodActoAdministrativo = drDato.CodActoAdministrativo;
                            if (drDato.IsFechaActoAdministrativoNull()) valorFechaActoAdministrativo = DBNull.Value; else valorFechaActoAdministrativo = drDato.FechaActoAdministrativo;
                            if (drDato.IsCodEncargoNull()) valorCodEncargo = DBNull.Value; else valorCodEncargo = drDato.CodEncargo;
                            if (drDato.IsNumeroActoAdministrativoNull()) valorNumeroActoAdministrativo = DBNull.Value; else valorNumeroActoAdministrativo = drDato.NumeroActoAdministrativo;
                            if (drDato.IsObsNull()) valorObs = DBNull.Value; else valorObs = drDato.Obs;
                            if (drDato.IsRefNumVinculacionNull()) valorRefNumVinculacion = DBNull.Value; else valorRefNumVinculacion = drDato.RefNumVinculacion;
                            if (drDato.IsRefVinculacionDetNull()) valorRefVinculacionDet = DBNull.Value; else valorRefVinculacionDet = drDato.RefVinculacionDet;
                            if (drDato.IsGradoEncargoNull()) valorGradoEncargo = DBNull.Value; else valorGradoEncargo = drDato.GradoEncargo;
                            if (drDato.IsOtraAreaEducativaTecnicaNull()) valorOtraAreaEducativaTecnica = DBNull.Value; else valorOtraAreaEducativaTecnica = drDato.OtraAreaEducativaTecnica;
                            if (drDato.IsCodDependenciaEncargoNull()) valorCodDependenciaEncargo = DBNull.Value; else valorCodDependenciaEncargo = drDato.CodDependenciaEncargo;
                            if (drDato.IsCodCentroCostoEncargoNull()) valorCodCentroCostoEncargo = DBNull.Value; else valorCodCentroCostoEncargo = drDato.CodCentroCostoEncargo;
                            if (drDato.IsCodOcurrenciaNull()) valorCodOcurrencia = DBNull.Value; else valorCodOcurrencia = drDato.CodOcurrencia;
                            if (drDato.IsCodOcurrenciaRefNull()) valorCodOcurrenciaRef = DBNull.Value; else valorCodOcurrenciaRef = drDato.CodOcurrenciaRef;
                            if (drDato.IsCodPosicionNull()) valorCodPosicion = DBNull.Value; else valorCodPosicion = drDato.CodPosicion;
                            // Non-nullable columns go straight from the row and nullable ones
                            // through the prepared objects; only position binds each argument, so
                            // adding a column means changing both sides together.
                            prcIncrementoRetroactivo.IniciarValoresRetroActivos( //El de la derecha es el real, necesitada en el constructor, el de al lado solo para identificar
                                                                                 /*CodEmpleado*/              drDato.CodEmpleado,
                                                                                 /*VinculacionDet*/           drDato.VinculacionDet,
                                                                                 /*NumVinculacion*/           drDato.NumVinculacion,
                                                                                 /*FechaIni*/                 drDato.FechaIni,
                                                                                 /*FechaFin=*/                valorFechaFin,
                                                                                 /*CodEsquema*/               drDato.CodEsquema,
                                                                                 /*CodCargoEmpresa*/          drDato.CodCargoEmpresa,
                                                                                 /*CodNivelContratacion*/     drDato.CodNivelContratacion,
                                                                                 /*CodFrecuencia*/            drDato.CodFrecuencia,
                                                                                 /*CodDedicacionLaboral*/     drDato.CodDedicacionLaboral,
                                                                                 /*CodCentroCosto*/           drDato.CodCentroCosto,
                                                                                 /*Basico*/                   drDato.Basico,
                                                                                 /*CodTurno*/                 drDato.CodTurno,
                                                                                 /*CodSituacionLaboral*/      drDato.CodSituacionLaboral,
                                                                                 /*CodEncargo*/               valorCodEncargo,
                                                                                 /*BasicoEncargo*/            valorBasicoEncargo,
                                                                                 /*CodGrupoRiesgo*/           drDato.CodGrupoRiesgo,
                                                                                 /*CodSucursal*/              drDato.CodSucursal,
                                                                                 /*CodDependencia*/           drDato.CodDependencia,
                                                                                 /*ManejaPuntos*/             drDato.ManejaPuntos,
                                                                                 /*CodVinculacionNovedad*/    drDato.CodVinculacionNovedad,
                                                                                 /*Area*/                     drDato.CodArea,
                                                                                 /*CodCiudadUbicacionLaboral*/ drDato.CodCiudadUbicacionLaboral,
                                                                                 /*TipoReg*/                  drDato.TipoReg,
                                                                                 /*RefNumVinculacion*/        valorRefNumVinculacion,
                                                                                 /*RealVinculacionDet*/       drDato.RealVinculacionDet,
                                                                                 /*RefVinculacionDet*/        valorRefVinculacionDet,
                                                                                 /*CodAreaEducativa*/         valorCodAreaEducativa,
                                                                                 /*CodAreaEducativaTecnica*/  valorCodAreaEducativaTecnica,
                                                                                 /*CodNivelEducacion*/        valorCodNivelEducacion,
                                                                                 /*CodNivelDicta*/            valorCodNivelDicta,
                                                                                 /*CodVinculacionTipo*/       drDato.CodVinculacionTipo,
                                                                                 /*Obs*/                      valorObs,
                                                                                 /*CodActoAdministrativo*/    valorCodActoAdministrativo,
                                                                                 /*FechaActoAdministrativo*/  valorFechaActoAdministrativo,
                                                                                 /*NumeroActoAdministrativo*/ valorNumeroActoAdministrativo,
                                                                                 /*Usuario*/                  drDato.Usuario,
                                                                                 /*HorasTrab*/                drDato.HorasTrab,
                                                                                 /*Grado*/                    drDato.Grado,
                                                                                 /*GradoEncargo*/             valorGradoEncargo,
                                                                                 /*Origen*/                   drDato.Origen,
                                                                                 /*OtraAreaEducativaTecnica*/ valorOtraAreaEducativaTecnica,
                                                                                 /*CodDependenciaEncargo*/    valorCodDependenciaEncargo,
                                                                                 /*CodCentroCostoEncargo*/    valorCodCentroCostoEncargo,
                                                                                 /*CodOcurrencia*/            valorCodOcurrencia,
                                                                                 /*CodOcurrenciaRef*/         valorCodOcurrenciaRef,
                                                                                 /*CodPosicion*/              valorCodPosicion,
                                                                                 /*VinculacionDetAnterior*/   valorVinculacionDetAnterior
                            );

                            // Must follow IniciarValoresRetroActivos, which loads the values it
                            // applies.
                            prcIncrementoRetroactivo.AplicarRetroActivos();

                            // The original row is removed only after AplicarRetroActivos returns,
                            // so an exception there leaves it for the rollback.
                            bdVinculacionDet.Borrar(drDato.NumVinculacion, drDato.VinculacionDet);

                            // Kept for AccionesPensionados and the hour distribution, which use it
                            // instead of VinculacionDet whenever it is greater than 0.
                            nuevaVinculacionDet = prcIncrementoRetroactivo.NuevaVinculacionDet;
                        }
                    }

                    // Compared as text; Origen 5 rows were removed above and are not updated here.
                    if (drDato.Origen.ToString() != "5") bdVinculacionDet.ActualizarEstadoaConfirmado(NumVinculacion, VinculacionDet, TipoReg);

                    // Origen 2 rows also update the aspirant process identified by DetOrigen and
                    // DetOrigen2 and set the employee's state code to 1; each value goes through
                    // ToString and decimal.Parse, so it must hold a number.
                    if (!drDato.IsOrigenNull())
                    {
                        if (drDato.Origen.ToString() == "2")
                        {
                            bdVinculacionDet.ActualizarEstadoAspiranteProceso_TSP(decimal.Parse(drDato.DetOrigen.ToString()), decimal.Parse(drDato.DetOrigen2.ToString()), decimal.Parse(drDato.CodEmpleado.ToString()));
                            using (EvbeLio.PP.BD.EmpleadoBD bdEmpleado = new EvbeLio.PP.BD.EmpleadoBD(Motor))
                            {
                                bdEmpleado.ActualizarCodEstadoEmpleado(decimal.Parse(drDato.CodEmpleado.ToString()), 1);
                            }
                        }
                    }

                    //Llama Procedimiento Para marcar la Liquidaciones Base en Liqconprocesos-LiquidacionProceso_TNM y Liquidaciones-Liquidacion_TNM

                    if (TipoReg != 3)
                    {
                        //MARCA COMO LIQUIDACION BASE LOS REGISTROS EN LiqConProceso_TNM
                        using (EvbeLio.PP.BD.ClasesGeneralesBD bdVarios = new EvbeLio.PP.BD.ClasesGeneralesBD(Motor))
                        {
                            bdVarios.MarcarLiquidacionBase(NumVinculacion);
                        }
                    }

                    //Validar Vinculacion Det
                    ValidarViculacionDet(NumVinculacion, drDato.CodEsquema.ToString(), drDato.CodEmpleado, drDato.CodVinculacionNovedad, drDato.CodNivelContratacion, drDato.CodSituacionLaboral, drDato.FechaIni);

                    // Last step before the commit: a pension amount above the cap throws here and
                    // reaches the ApplicationException handler with _pensionadoSuperaTopeMesada
                    // set.
                    AccionesPensionados(drDato, bdVinculacionDet, numVinculacionDetAnterior, nuevaVinculacionDet);
                }
                }
                finally
                {
                    // Runs on success and on failure, before either the commit or the catch
                    // blocks.
                    if (bdVinculacionDet != null) bdVinculacionDet.Dispose();
                }

                // Commits only when a transaction is really open, which is not the case for the
                // Web provider.
                if (Motor.TransaccionActiva) Motor.CommitTransaction();

                //Distribuir las horas
                if (Motor.LeerConfiguracion(6519, "N") == "S")
                {
                    using (DistribucionBolsaHoraExtraPrc prcDistribucionHoraExtra = new DistribucionBolsaHoraExtraPrc(Motor))
                    {
                        prcDistribucionHoraExtra.RegistroDistribucionHorasExtras(NumVinculacion, nuevaVinculacionDet > 0 ? nuevaVinculacionDet : VinculacionDet);
                    }
                }
            }
            catch (System.ApplicationException ex)
            {
                // Business-rule failures are logged and rolled back. If the cap check left a
                // pensioner record, the notice is mailed only after the rollback; a mail failure
                // replaces the original exception with one that carries both messages.
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                if (Motor.TransaccionActiva) Motor.RollbackTransaction();

                if (_pensionadoSuperaTopeMesada != null)
                {
                    try
                    {
                        EnviarCorreoTopeMaximoMesada(NumVinculacion, _pensionadoSuperaTopeMesada);
                    }
                    catch(Exception exCorreo)
                    {
                        throw new ApplicationException(EVROLIN.HG.Proceso.UtilHGPrc.ObtenerCadenaMensajeException(ex) + ". Error enviando correo por tope máximo: " + UtilHGPrc.ObtenerCadenaMensajeException(exCorreo));
                    }
                }

                // Rethrows the original exception with its stack trace when no mail was needed or
                // the mail succeeded.
                throw;
            }
            catch (System.Exception ex)
            {
                // Any other exception is logged, rolled back and rethrown unchanged; no cap notice
                // is mailed from this path.
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                if (Motor.TransaccionActiva) Motor.RollbackTransaction();
                throw;
            }
            //Aca termina la accion de confirmar un registro
        }

        /// <summary>
        /// Hace acciones sobre la VinDet confirmada: valida el tope de la mesada y notifica cambios de situación laboral.
        /// </summary>
        /// <param name="drDato"></param>
        /// <param name="bdVinculacionDet"></param>
        /// <param name="nuevaVinculacionDet"></param>
        private void AccionesPensionados(VinculacionDetDs.VinculacionDet_TPPRow drDato, VinculacionDetBD bdVinculacionDet, string numVinculacionDetAnterior, decimal nuevaVinculacionDet)
        {
            // Configuration 6425 defaults to "S", so these pension checks run unless another value
            // is configured.
            if (Motor.LeerConfiguracion(6425, "S") == "S")
            {
                using (EvbeLio.PP.BD.ConfirmarBD bd = new ConfirmarBD(Motor))
                {
                    VinculacionDet_MPP vincuDetAnt = null;

                    // The previous detail is loaded only when its number is numeric; otherwise
                    // vincuDetAnt stays null.
                    if (Validar.EsNumero(numVinculacionDetAnterior)) vincuDetAnt = bdVinculacionDet.SeleccionarModelo(drDato.NumVinculacion, Convert.ToDecimal(numVinculacionDetAnterior));

                    // The replacement detail from the Origen 5 path wins when it exists; a value
                    // of 0 falls back to the confirmed row's own number.
                    decimal numVincDetFinal = nuevaVinculacionDet > 0 ? nuevaVinculacionDet : drDato.VinculacionDet;

                    // Without a previous detail the amount is always checked, with 0 as the
                    // previous amount; with one, only a changed BASICO triggers the check.
                    // enviarCorreo is false because Ejecutar mails from its catch after the
                    // rollback.
                    if (vincuDetAnt == null || vincuDetAnt.BASICO != drDato.Basico) //Si la mesada es diferente a la anterior
                        ValidarTopeMaximoMesada(bd, drDato.NumVinculacion, numVincDetFinal, vincuDetAnt?.BASICO ?? 0, drDato.Basico, false);

                    // A null previous detail means no change is detected, so no situation mail is
                    // sent.
                    InsertarCambioSituacionLaboral(vincuDetAnt, drDato.NumVinculacion, drDato.CodSituacionLaboral);
                }
            }
        }

        /// <summary>
        /// Hace acciones sobre la VinDet actualizada: valida el tope de la mesada y notifica cambios de situación laboral.
        /// </summary>
        /// <param name="numVinculacion"></param>
        /// <param name="vinculacionDet"></param>
        public void AccionesPensionadosActualizacion(decimal numVinculacion, decimal vinculacionDet, decimal nuevaMesada, decimal nuevaSituacionLaboral)
        {
            // Public entry for updates made outside Ejecutar: it compares the stored detail with
            // the supplied amount and situation, and passes enviarCorreo true so
            // ValidarTopeMaximoMesada mails the cap notice itself, since no catch here does it.
            if (Motor.LeerConfiguracion(6425, "S") == "S")
            {
                using (VinculacionDetBD bdVinculacionDet = new VinculacionDetBD(Motor))
                using (EvbeLio.PP.BD.ConfirmarBD bd = new ConfirmarBD(Motor))
                {
                    VinculacionDet_MPP vinculacionDetActual = bdVinculacionDet.SeleccionarModelo(numVinculacion, vinculacionDet);

                    // A missing detail skips the cap check and, inside
                    // InsertarCambioSituacionLaboral, the situation mail as well.
                    if (vinculacionDetActual != null && vinculacionDetActual.BASICO != nuevaMesada) //Si la mesada es diferente a la anterior
                        ValidarTopeMaximoMesada(bd, numVinculacion, vinculacionDet, vinculacionDetActual.BASICO, nuevaMesada, true);
                    
                    InsertarCambioSituacionLaboral(vinculacionDetActual, numVinculacion, nuevaSituacionLaboral);
                }
            }
        }

        /// <summary>
        /// Valida que la mesada no supere un valor establecido en configuración
        /// </summary>
        private void ValidarTopeMaximoMesada(ConfirmarBD confirmarBD, decimal numVinculacion, decimal vinculacionDet, decimal mesadaAnterior, decimal nuevaMesada, bool enviarCorreo)
        {
            // PENMES_MAXSALMI is a count of minimum salaries, converted with Convert.ToDecimal, so
            // the setting must be numeric.
            decimal maxSalMinimos = Convert.ToDecimal(Motor.LeerConfiguracion2EF("PENMES_MAXSALMI", "0"));

            // The minimum salary is the one in force on the last day of the current calendar year,
            // not at the detail's start date.
            decimal salMinimoEnElAnnio = confirmarBD.ObtenerSalarioMinimo(new DateTime(DateTime.Now.Year, 12, 31));

            // A zero count or a zero minimum salary disables the cap. Example: a count of 10 and a
            // minimum salary of 1,000 give a cap of 10,000, so a new amount of 10,500 fails while
            // exactly 10,000 passes.
            if(maxSalMinimos > 0 && salMinimoEnElAnnio > 0 && maxSalMinimos * salMinimoEnElAnnio < nuevaMesada)
            {
                // Asterisks are stripped before the list is split on commas; the entries are not
                // trimmed.
                string enviarCorreosElectronicosA = Motor.LeerConfiguracion2EF("PENVID_EMSUTOMA", "").Replace("*", "");

                if (!string.IsNullOrWhiteSpace(enviarCorreosElectronicosA))
                {
                    List<string> listaCorreos = enviarCorreosElectronicosA.Split(new[] { ',' }).ToList();

                    using (EvbeLio.PP.Proceso.PensionadoPrc pensionadoPrc = new PensionadoPrc(Motor))
                    {
                        Empleado_MPP empDatos = pensionadoPrc.SeleccionarEmpleadoXVinculacion(numVinculacion);

                        // The record is stored in the field even when enviarCorreo is false, so
                        // Ejecutar's catch can mail it later. One pass of Replace collapses a
                        // doubled space from an empty name part, e.g. "A", "", "B", "C" gives "A B
                        // C".
                        _pensionadoSuperaTopeMesada = new PensionadoSuperaTopeMesada_M()
                        {
                            Usuario = Motor.Certificado.Usuario,
                            NumeroDocumento = empDatos.NUMDOCUMENTO,
                            NombreCompleto = (empDatos.NOMBRE1 + " " + empDatos.NOMBRE2 + " " + empDatos.APELLIDO1 + " " + empDatos.APELLIDO2).Replace("  ", " ").Trim(),
                            ValorMesadaActual = mesadaAnterior,
                            ValorMesadaNueva = nuevaMesada,
                            Fecha = DateTime.Now
                        };

                        // Only direct updates mail from here; the confirmation path mails from its
                        // catch instead.
                        if (enviarCorreo)
                            pensionadoPrc.EnviarCorreoAPensionado(numVinculacion, listaCorreos, "PENVID_SUTOMA", _pensionadoSuperaTopeMesada);
                    }
                }

                // Throws whether or not any address is configured; with no addresses this call
                // does not set the field, so no notice is mailed anywhere.
                throw new ApplicationException(string.Format("El valor de la mesada no puede superar la cantidad máxima de salarios minimos definida. Cantidad máxima: {0} salario(s) mínimo(s)", maxSalMinimos));
            }

            // Reached only when the amount is within the cap or the cap is disabled; the old and
            // new amounts are stored as JSON in the detail's action log as a mesada update.
            string textoLog = JsonConvert.SerializeObject(new VinDetAccion_CambioMesada() {
                MesadaAnterior = mesadaAnterior,
                Mesada = nuevaMesada
            });

            confirmarBD.InsertarVinDetLog(numVinculacion, vinculacionDet, EnumVinDetAccion.ActualizacionMesada, textoLog);
        }

        private void EnviarCorreoTopeMaximoMesada(decimal numVinculacion, PensionadoSuperaTopeMesada_M pensionadoSuperaTopeMesada)
        {
            // Reads the same address setting as ValidarTopeMaximoMesada and does nothing when it
            // is blank; the record passed in is the one that method stored.
            string enviarCorreosElectronicosA = Motor.LeerConfiguracion2EF("PENVID_EMSUTOMA", "").Replace("*", "");

            if (!string.IsNullOrWhiteSpace(enviarCorreosElectronicosA))
            {
                List<string> listaCorreos = enviarCorreosElectronicosA.Split(new[] { ',' }).ToList();

                using (EvbeLio.PP.Proceso.PensionadoPrc pensionadoPrc = new PensionadoPrc(Motor))
                {
                    pensionadoPrc.EnviarCorreoAPensionado(numVinculacion, listaCorreos, "PENVID_SUTOMA", pensionadoSuperaTopeMesada);
                }
            }
        }

        /// <summary>
        /// Envía correos si la acción fue un cambio en la situación laboral
        /// </summary>
        /// <param name="vinculacionDet"></param>
        /// <param name="numVinculacion"></param>
        /// <param name="nuevaSituacionLaboral"></param>
        private void InsertarCambioSituacionLaboral(VinculacionDet_MPP vinculacionDet, decimal numVinculacion, decimal nuevaSituacionLaboral)
        {
            // PENSITLAB_NOT is a comma list with all spaces removed, e.g. " 3, 7" gives "3" and
            // "7"; the default "0" matches only situation 0.
            string[] codSitLabArr = Motor.LeerConfiguracion2EF("PENSITLAB_NOT", "0").Replace(" ", "").Split(',');

            //Si hay un cambio de situación laboral y corresponde a las configuradas
            if (vinculacionDet != null && vinculacionDet.CODSITUACIONLABORAL != nuevaSituacionLaboral && codSitLabArr.Contains(nuevaSituacionLaboral.ToString("#0")))
            {
                using (EvbeLio.PP.Proceso.PensionadoPrc pensionadoPrc = new PensionadoPrc(Motor))
                {
                    pensionadoPrc.EnviarCorreoAPensionado(numVinculacion, "PENVID_CAMSIT");
                }
            }
        }

        //Valida que no se generen movimientos luego de la Fecha de Afil al Fondo

        public void ValidarViculacionDet(decimal NumVinculacion, string CodEsquema, decimal CodEmpleado, decimal CodVinculacionNovedad, decimal CodNivelContratacion, decimal CodSituacionLaboral, DateTime FechaIni)
        {
            // Two flags are set up here for the rules below: dejarNovedadPlanta can only be turned
            // off, while activoEnSecretariaOEntidadExterna is switched several times, so the last
            // rule that matches decides its value.
            int CodVinculacionEstado = 1;
            bool dejarNovedadPlanta = true;
            // Alias IXDEDOR_DESQU maps the scheme code to a flag, defaulting to "0"; a value of
            // "1" opens both the affiliation block and the planta novelty at the end.
            string codParamEsquemaSubsidio = ((object)Motor.LeerEscalar("SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'IXDEDOR_DESQU' AND CODENTRADA = " + Motor.Sql.Numero(CodEsquema), "0")).ToString();
            Docente_MPP docente;
            Pensionado_MPP pensionado;
            // Contratación levels tested on a new latest detail when deciding whether a pensioner
            // still counts as externally active.
            decimal[] codigoTipoNivelPensionado = new decimal[] { 12, 62 };

            // Levels that, for a vinculación in state 1 of someone active in the Secretaría, force
            // the external-activity flag off.
            decimal[] codigosNivelNoNovTemporalOCtolSoc = new decimal[] {
                10, 70, 31, 41, 68
            };

            bool activoEnSecretaria = false, activoEnSecretariaOEntidadExterna = false;
            // A found pensioner forces activoEnSecretariaOEntidadExterna to true, whatever the
            // second EstaActivoEnSecretaria call returned.
            using (PensionadoPrc prcPensionado = new PensionadoPrc(Motor))
            {
                pensionado = prcPensionado.SeleccionarPensionado(NumVinculacion);
                activoEnSecretaria = prcPensionado.EstaActivoEnSecretaria(CodEmpleado);
                activoEnSecretariaOEntidadExterna = prcPensionado.EstaActivoEnSecretaria(CodEmpleado, true);
                if (pensionado != null) activoEnSecretariaOEntidadExterna = true;
            }

            // Alias CODVINCNOVSUS with entry "S" lists novelty codes; every comma-separated entry
            // must parse as a decimal or decimal.Parse throws, and the default gives the single
            // value -1.
            string codVincNovsSusp = ((object)Motor.LeerEscalar("SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = " + Motor.Sql.Cadena("CODVINCNOVSUS") + " AND CODENTRADA = " + Motor.Sql.Cadena("S"), "-1")).ToString();
            decimal[] arrCodVincNovsSusp = codVincNovsSusp.Split(new string[] { "," }, StringSplitOptions.None).Select(decimal.Parse).ToArray();

            // The description found for the connection's entity is compared with configuration
            // ENTPEN; a match is the pensioner route into the blocks below.
            string entidadPensionadosConDoscripcion = Motor.LeerConfiguracion2("ENTPEN", "-1");
            string codEntidad = Motor.Certificado.Entidad;
            string codEntDescripcion = "";
            using (ClasesGeneralesBD bdVarios = new ClasesGeneralesBD(Motor))
            {
                codEntDescripcion = bdVarios.ObtenerDescripcion("ENTIDAD_TH", "CODCONEXION", Motor.Sql.Cadena(codEntidad), "CODENTIDAD", "");
            }

            //Si la vinculacion corresponde a un docente, entonces avísale a GALBEDEX de la afiliación
            if ((codParamEsquemaSubsidio == "1" || (codEntDescripcion == entidadPensionadosConDoscripcion && pensionado != null && pensionado.CODPENSIONADOTIPO == 2)) && Motor.LeerConfiguracion(6424, "N") == "S")
            {
                using (EmpleadoPrc prcEmpleado = new EmpleadoPrc(Motor))
                using (VinculacionPrc prcVinculacion = new VinculacionPrc(Motor))
                {
                    // Because the block admits pensioners only with type 2, this inner test is
                    // true exactly when the scheme flag is "1"; in that case missing teacher
                    // information stops the confirmation.
                    if (codParamEsquemaSubsidio == "1" || (pensionado != null && pensionado.CODPENSIONADOTIPO != 2))
                    {
                        docente = prcVinculacion.SeleccionarInfoDocente(NumVinculacion);

                        if (docente == null) throw new ApplicationException("No se encontró la Información de Origen Vinculación del Docente.");
                    }

                }

                using (ValidarContinuidadPrc prcContinuidad = new ValidarContinuidadPrc(Motor))
                {
                    // The employee's active external entities drive the two rejections below.
                    List<EmpleadoEntidadActiva> empleadoEntAct = prcContinuidad.EmpleadoActivoListaEntidadApi(CodEmpleado, NumVinculacion);

                    using (VinculacionPrc prcVinculacion = new VinculacionPrc(Motor))
                    {
                        EvbeLio.PP.Modelo.Vinculacion_MPP vinculacionEmpleado = prcVinculacion.SeleccionarModelo(NumVinculacion);

                        // Any entity whose retirement date is on or after this vinculación's
                        // company entry date counts as an overlap, e.g. retirement on day 20 with
                        // entry on day 15 fails; a null retirement date never matches.
                        var tieneCruceNovedadDeAfiliacion = empleadoEntAct.Where(x => x.RETIROFECHA >= vinculacionEmpleado.FECHAINGRESOEMPRESA).ToList();

                        if (tieneCruceNovedadDeAfiliacion.Count > 0)
                            throw new ApplicationException("La Secretaria reporta afiliación con fecha de posesión que cruza con el ultimo nombramiento.");

                        // Only the first entry is tested for an affiliation with no retirement,
                        // and pensioners are exempt from this check.
                        if (empleadoEntAct.Count > 0 && empleadoEntAct.FirstOrDefault().RETIROFECHA.HasValue == false && pensionado == null)
                            throw new ApplicationException("El Docente tiene una vinculación activa en la Entidad " + empleadoEntAct.FirstOrDefault().ENTIDAD + ", no existe novedad de retiro.");

                        string codigoMotivosEx = ((object)Motor.LeerEscalar("SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = " + Motor.Sql.Cadena("CONTMOTEX") + " AND CODENTRADA = " + Motor.Sql.Cadena("A"), "-1")).ToString();
                        decimal[] arrMotivosEx = codigoMotivosEx.Split(new string[] { "," }, StringSplitOptions.None).Select(decimal.Parse).ToArray();

                        // The affiliation date starts as the possession date, which must exist. It
                        // is replaced by the data ContinuidadConCesantiasApi returns, when it
                        // returns a record: CONTINUIDADFECHA if present, otherwise that record's
                        // company entry date.
                        DateTime fechaAfilFondo = DateTime.Now;

                        if (vinculacionEmpleado.POSESIONFECHA.HasValue)
                            fechaAfilFondo = vinculacionEmpleado.POSESIONFECHA.Value;
                        else
                            throw new ApplicationException("El Docente no tiene Fecha de posesión registrada en el sistema.");

                        EmpleadoEntidadActiva continuidadCesantiasReintegro = prcContinuidad.ContinuidadConCesantiasApi(CodEmpleado, vinculacionEmpleado.POSESIONFECHA.Value);

                        if (continuidadCesantiasReintegro != null)
                        {
                            if (continuidadCesantiasReintegro.CONTINUIDADFECHA.HasValue)
                                fechaAfilFondo = Fecha.ParseFecha(continuidadCesantiasReintegro.CONTINUIDADFECHA.Value.ToShortDateString());
                            else
                                fechaAfilFondo = continuidadCesantiasReintegro.FECHAINGRESOEMPRESA;
                        }


                        //Enviar Notificación
                        try
                        {
                            // The async insert runs on a pool thread and is waited on with
                            // GetResult, so the notification finishes before the affiliation is
                            // added; notification type 18 and code NOVCOTFONDO are passed as
                            // given.
                            using (EVROLIN.HG.Proceso.NotificacionPrc prcNotificacion = new EVROLIN.HG.Proceso.NotificacionPrc(Motor))
                            {
                                string descripcion = "Ud ha sido afiliado al FONDO.";
                                string url = "/GALBEDEX/ProcesoNovedad/Filtro";

                                //Evita que falle la confirmación por no guardar la notificación
                                Task.Run(async () =>
                                {
                                    await prcNotificacion.NotificacionInsertar(CodEmpleado, CodEmpleado, 18, 1, descripcion, "NOVCOTFONDO", url);
                                }).GetAwaiter().GetResult();
                            }
                        }
                        catch (Exception ex)
                        {
                            /*No interrumpa el bloque por notificación*/
                        }

                        // The entity description is converted to a decimal here, so it must be
                        // numeric for the affiliation to be recorded.
                        prcVinculacion.AgregarAfiliacionFondo(Convert.ToDecimal(codEntDescripcion), CodEmpleado, NumVinculacion, fechaAfilFondo);

                        // Pensioner-only rules, active while ACTCONFHOS_VERSION is "1" (its
                        // default); they read the latest existing detail and adjust the two flags
                        // in the order written.
                        if (pensionado != null && Motor.LeerConfiguracion2EF("ACTCONFHOS_VERSION", "1") == "1")//Solo entra a validar novedad planta si el empleado es pensionado
                        {
                            VinculacionDet_MPP vinculacionDetUltimaExistente = null;
                            using (VinculacionDetPrc prcDetalleVinculacion = new VinculacionDetPrc(Motor))
                            {
                                vinculacionDetUltimaExistente = prcDetalleVinculacion.SeleccionarUltimaVincDetExistente(NumVinculacion);
                            }
                            // First rule: the external-activity flag is cleared for a pensioner in
                            // state 1 who is active in the Secretaría with novelty 1 and situation
                            // 1, when the latest detail is a new TipoReg 2 row at level 12 or 62.
                            if (activoEnSecretaria && CodVinculacionNovedad == 1 && CodSituacionLaboral == 1
                                && pensionado.CODESTADOPENSIONADO == CodVinculacionEstado
                                && vinculacionDetUltimaExistente.TIPOREG == 2 //Es nuevo
                                && codigoTipoNivelPensionado.Contains(vinculacionDetUltimaExistente.CODNIVELCONTRATACION)
                            )
                                activoEnSecretariaOEntidadExterna = false;

                            //Es servicio social o medico libre:
                            if (activoEnSecretaria && vinculacionEmpleado.CODVINCULACIONESTADO == 1
                                &&
                                (vinculacionDetUltimaExistente.TIPOREG == 4)
                                &&
                                (vinculacionDetUltimaExistente.CODNIVELCONTRATACION == 12 || vinculacionDetUltimaExistente.CODNIVELCONTRATACION == 20)
                                )
                                activoEnSecretariaOEntidadExterna = true;


                            // Runs after the TipoReg 4 rule just above, so for a vinculación in
                            // state 1 a level in codigosNivelNoNovTemporalOCtolSoc has the final
                            // say. Example: level 12 with TipoReg 4 sets the flag true above and
                            // keeps it, while level 10 clears it here.
                            if (activoEnSecretaria && vinculacionEmpleado.CODVINCULACIONESTADO == 1
                                &&
                                Array.Exists(codigosNivelNoNovTemporalOCtolSoc, codNivCont => codNivCont == vinculacionDetUltimaExistente.CODNIVELCONTRATACION)
                                )
                                activoEnSecretariaOEntidadExterna = false;

                            // When the employee is not active in the Secretaría, a vinculación in
                            // state 2 whose latest detail is level 10 sets the flag back to true.
                            if (!activoEnSecretaria && vinculacionEmpleado.CODVINCULACIONESTADO == 2
                                && vinculacionDetUltimaExistente.CODNIVELCONTRATACION == 10)
                                activoEnSecretariaOEntidadExterna = true;


                            //Si cambia de vacaciones remunerado a licencia remunerada no se dispara la novedad planta.
                            if (CodSituacionLaboral == 70 && CodVinculacionNovedad == 3 &&
                                vinculacionDetUltimaExistente.TIPOREG == 4)
                                dejarNovedadPlanta = false;

                            //Si cambia de lic. fallecimiento a vacaciones remunerado no se dispara la novedad planta (caso que lo pueden hacer pensionados)
                            if (CodSituacionLaboral == 7 && CodVinculacionNovedad == 3 &&
                                vinculacionDetUltimaExistente.TIPOREG == 4
                                && vinculacionDetUltimaExistente.CODNIVELCONTRATACION == 22)
                            {
                                // This rule and the one before it only switch the planta novelty
                                // off, both for novelty 3 on a TipoReg 4 latest detail: situation
                                // 70 at any level, or situation 7 at level 22.
                                dejarNovedadPlanta = false;
                            }
                        }

                        //El personal de Acreencias realizó una modificación a una novedad en la cual el campo CODSECRE de VINCULACIONDET_TPP = 'S', pero el campo CODVINCULACIONESTADO de VINCULACION_TPP = 2
                        //Esto ocasiona que en el proceso de confirmar quede mal configurada la planta de personal
                        //Por esta razón se evita que se cambie el estado de vinculación
                        if (pensionado != null
                            && arrCodVincNovsSusp.Contains(CodVinculacionNovedad))
                        {                            
                            // For pensioners whose novelty is in the CODVINCNOVSUS list, more than
                            // one vinculación in state 1 clears the flag, e.g. two such
                            // vinculaciones give a count of 2 and block the planta novelty on the
                            // ENTPEN route.
                            List<Vinculacion_MPP> vinAdministrativas = prcVinculacion.SeleccionarVinculacionLista(CodEmpleado, false);
                            int countVinAdministrativas = vinAdministrativas.Where(x => x.CODVINCULACIONESTADO == 1).Count();

                            if (countVinAdministrativas > 1) activoEnSecretariaOEntidadExterna = false;
                        }
                    }
                }
            }


            // The planta novelty is raised when no rule vetoed it, configuration 6380 is "S", and
            // either the scheme flag is "1" or the entity matches ENTPEN with the
            // external-activity flag still true. This test sits outside the affiliation block, so
            // it also applies when configuration 6424 is off.
            if (dejarNovedadPlanta && Motor.LeerConfiguracion(6380, "N") == "S"
                && (codParamEsquemaSubsidio == "1" || (codEntDescripcion == entidadPensionadosConDoscripcion && activoEnSecretariaOEntidadExterna)))
            {
                NovedadPlanta novPlanta = new NovedadPlanta()
                {
                    CodEmpleado = CodEmpleado,
                    NumVinculacion = NumVinculacion,
                    CodVinculacionNovedad = CodVinculacionNovedad,
                    CodSituacionLaboral = CodSituacionLaboral,
                    FechaIni = FechaIni
                };

                using (NovedadGalbedexPrc prcNoveGalbedex = new NovedadGalbedexPrc(Motor))
                {
                    // activoEnSecretaria is passed on, and the other trailing arguments are fixed
                    // values.
                    prcNoveGalbedex.ProcesarNovedadPlanta(novPlanta, false, 0, false, activoEnSecretaria);
                }
            }
        }

        //------------------------------------------------------------------
        //Aplicar Fechas de Actualización para Incrementos Retroactivos   
        //-----------------------------------------------------------------
        private void AplicarActualizacionFechas(decimal NumVinculacion, decimal VinculacionDet, EvbeLio.PP.BD.VinculacionDetDs.VinculacionDet_TPPRow drDato)
        {
            // Called from Ejecutar only for rows matching configuration 803 with detail 1 and
            // TipoReg 4; it may rewrite the row's liquidation start.
            DateTime FIncremt;
            DateTime FIncremtLiq;
            string sFIncremt = "";

            using (EvbeLio.PP.BD.VinculacionBD bdVinculacion = new EvbeLio.PP.BD.VinculacionBD(Motor))
            {
                bdVinculacion.Seleccionar(NumVinculacion);
                EvbeLio.PP.BD.VinculacionDs.Vinculacion_TPPDataTable tablaVinculacion = (EvbeLio.PP.BD.VinculacionDs.Vinculacion_TPPDataTable)bdVinculacion.DataSource;
                // Does nothing unless the vinculación header yields exactly one row.
                if (tablaVinculacion.Rows.Count == 1)
                {
                    EvbeLio.PP.BD.VinculacionDs.Vinculacion_TPPRow drVinculacion;
                    drVinculacion = (EvbeLio.PP.BD.VinculacionDs.Vinculacion_TPPRow)tablaVinculacion.Rows[0];

                    using (VinculacionPrc prcVinculacion = new VinculacionPrc(Motor))
                    using (VinculacionDetPrc prcVinculacionDet = new VinculacionDetPrc(Motor))
                    using (EvbeLio.PP.BD.VinculacionDetBD bdVinculacionDet = new EvbeLio.PP.BD.VinculacionDetBD(Motor))
                    {
                        // Start and end of the current frequency period for the row's frequency
                        // code.
                        DateTime xFechPFin = prcVinculacionDet.ObtenerFechaIniFrecuenciaXFrecuencia(drDato.CodFrecuencia);
                        DateTime fechaFinFrecuencia = prcVinculacionDet.ObtenerFechaFinFrecuenciaXFrecuencia(drDato.CodFrecuencia);

                        // ValidarFechas fills sFIncremt through ref; an empty result falls back to
                        // the row's existing FechaIniLiq.
                        prcVinculacionDet.ValidarFechas(NumVinculacion, VinculacionDet, drDato.CodFrecuencia, drDato.FechaIni.ToShortDateString(), drDato.Origen.ToString(), "I", ref sFIncremt);
                        // Se evalua si la fecha obtenida es diferente a vacío
                        if (!string.IsNullOrEmpty(sFIncremt))
                        {
                            FIncremt = Fecha.ParseFecha(sFIncremt);
                        }
                        else
                        {
                            FIncremt = drDato.FechaIniLiq;
                        }

                        // FechaIniLiq is rewritten only when the detail starts outside the current
                        // period, e.g. a period from day 1 to day 30 and a start on day 5 keep it,
                        // while a start in an earlier month replaces it with FIncremt.
                        if (!(drDato.FechaIni.Date >= xFechPFin.Date && drDato.FechaIni.Date <= fechaFinFrecuencia))
                            bdVinculacionDet.ActualizarFechaIniLiqVinculacionDet(NumVinculacion, VinculacionDet, FIncremt);

                        // Cleared so the next ref call starts from an empty value.
                        sFIncremt = "";
                        //VALIDAR FECHA INICIAL DE LA OCURRENCIAS SI ES QUE AL MARCAR EL CHECKBOX CONFIRM2 ESTÁ HABILITADO, YA QUE AUTOMÁTICAMENTE CONFIRMA TODO
                        if (Motor.LeerConfiguracion(6095, "N").Equals("S", StringComparison.OrdinalIgnoreCase))
                        {
                            prcVinculacion.ValidarFechasOcurrenciaConfirmar(
                                drVinculacion.CodEmpleado,
                                NumVinculacion,
                                drVinculacion.CodVacacionesMetodo,
                                drVinculacion.CodVinculacionEstado,
                                drVinculacion.Origen,
                                "I",
                                drVinculacion.FechaIngresoNomina,
                                ref sFIncremt);
                        }
                        // Se evalua si la fecha obtenida es diferente a vacío
                        if (!string.IsNullOrEmpty(sFIncremt))
                        {
                            FIncremtLiq = Fecha.ParseFecha(sFIncremt);
                        }
                        else
                        {
                            FIncremtLiq = drDato.FechaIniLiq;
                        }
                        sFIncremt = "";
                        if (!drVinculacion.IsRetiroConfirmadoNull())
                        {
                            if (drVinculacion.RetiroConfirmado == "S")
                            {
                                //VALIDAR FECHA FINAL DE LA OCURRENCIAS SI ES QUE AL MARCAR EL CHECKBOX CONFIRM2 ESTÁ ACTIVO, YA QUE AUTOMÁTICAMENTE CONFIRMA TODO
                                if (Motor.LeerConfiguracion(6095, "N").Equals("S", StringComparison.OrdinalIgnoreCase))
                                {
                                    prcVinculacion.ValidarFechasOcurrenciaConfirmar(
                                    drVinculacion.CodEmpleado,
                                    NumVinculacion,
                                    drVinculacion.CodVacacionesMetodo,
                                    drVinculacion.CodVinculacionEstado,
                                    drVinculacion.Origen,
                                    "I",
                                    drVinculacion.RetiroFecha,
                                    ref sFIncremt);
                                }
                                // Se evalua si la fecha obtenida es diferente a vacío
                                if (!string.IsNullOrEmpty(sFIncremt))
                                {
                                    FIncremt = Fecha.ParseFecha(sFIncremt);
                                }
                                else
                                {
                                    FIncremt = drDato.FechaIniLiq;
                                }
                            }
                        }
                    }
                }
            }
        }
        //-------------------------------------------------------------------- 
        //Ejecuta Procedimiento para Formarios que Ingresan al Historico     
        //donde no se necesita Confirmar la Informacion                      
        //--------------------------------------------------------------------
        public void EjecutarHistoricos(decimal NumVinculacion, decimal VinculacionDet)
        {
            // Adjusts the neighbour named by DetOrigen and confirms the historical detail, inside
            // a transaction that is opened for every provider.
            decimal VinculacionDetAnt;
            string SqlMaxCod = "";
            decimal VinculacionDetActual = 1;

            try
            {
                Motor.BeginTransaction();

                using (EvbeLio.PP.BD.VinculacionDetBD bdVinculacionDet = new EvbeLio.PP.BD.VinculacionDetBD(Motor))
                {
                    bdVinculacionDet.Seleccionar(NumVinculacion, VinculacionDet);
                    EvbeLio.PP.BD.VinculacionDetDs.VinculacionDet_TPPDataTable tabla = (EvbeLio.PP.BD.VinculacionDetDs.VinculacionDet_TPPDataTable)bdVinculacionDet.DataSource;
                    if (tabla.Rows.Count == 1)
                    {
                        EvbeLio.PP.BD.VinculacionDetDs.VinculacionDet_TPPRow drDato = (EvbeLio.PP.BD.VinculacionDetDs.VinculacionDet_TPPRow)tabla.Rows[0];

                        // With a single detail there is no neighbour to adjust.
                        if (decimal.Parse((Motor.LeerEscalar("Select Count(*) from VinculacionDet_TPP Where NumVinculacion=" + drDato.NumVinculacion, 0)).ToString()) > 1)
                        {
                            //Ajusta el inicio o Fin del registro anterior o posterior
                            VinculacionDetAnt = decimal.Parse(drDato.DetOrigen.ToString());
                            // When the historical row starts on the same day as the DetOrigen
                            // detail, that detail moves to start the day after the historical row
                            // ends; otherwise it is cut to end the day before the historical row
                            // starts. Example: historical row from day 5 to day 12 and DetOrigen
                            // starting day 5 moves that detail to day 13.
                            if (drDato.FechaIni == DateTime.Parse(bdVinculacionDet.ObtenerFechaIni(NumVinculacion, VinculacionDetAnt).ToString()))
                            {
                                //Si el Registro es Posterior
                                if (bdVinculacionDet.ObtenerCodVinculacionNovedad(NumVinculacion, VinculacionDetAnt) == "1")
                                {
                                    // For novelty 1 the move also passes configuration 805, read
                                    // here with default "2", to ActualizarAdelante.
                                    SqlMaxCod = Motor.LeerConfiguracion(805, "2");
                                    bdVinculacionDet.ActualizarAdelante(NumVinculacion, VinculacionDetAnt, drDato.FechaFin.AddDays(1), decimal.Parse(SqlMaxCod));
                                }
                                else //Si el Registro es Anterior
                                    bdVinculacionDet.ActualizarAdelante(NumVinculacion, VinculacionDetAnt, drDato.FechaFin.AddDays(1));
                            }
                            else //Si el Registro es Anterior
                                bdVinculacionDet.ActualizarAtras(NumVinculacion, VinculacionDetAnt, drDato.FechaIni.AddDays(-1));
                        }
                        else

                            VinculacionDetActual = 1;

                        // VinculacionDetActual is 1 on every path, so the detail is confirmed with
                        // 1.
                        bdVinculacionDet.ActualizarEstadoaConfirmado(NumVinculacion, VinculacionDet, VinculacionDetActual);
                    }
                }

                Motor.CommitTransaction();
            }
            catch (System.ApplicationException ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                // The exceptions rethrown below keep only the message, or the full ToString text
                // for other errors, in a new exception instead of the original.
                Motor.RollbackTransaction();
                throw new System.ApplicationException(ex.Message);
            }
            catch (System.Exception ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                Motor.RollbackTransaction();
                throw new Exception(ex.ToString());
            }
            //Aca termina la accion de confirmar un registro
        }
        //--------------------------------------------------------------------
        //Valida Que El Cronograma Este Activo antes de Confirmar una Novedad
        //--------------------------------------------------------------------
        private void VerificarCronograma(decimal Origen, bool EsProyectado, decimal NumVinculacion)
        {

            using (EVROLIN.HG.BD.UtilHGBD bdUtilHG = new EVROLIN.HG.BD.UtilHGBD(this.Motor))
            {
                // Origen 6 and projected records skip the schedule check; otherwise an inactive
                // FechasNovedades schedule throws with the schedule's own message.
                if (Origen == 6) return;
                if (EsProyectado == true) return;

                EVROLIN.HG.BD.EstadoCronograma estadoCronograma = bdUtilHG.CronogramaNovedad(EVROLIN.HG.BD.enumNovedadTipo.FechasNovedades);

                if (!estadoCronograma.ObtenerEstado()) throw new System.ApplicationException(estadoCronograma.ObtenerMensaje().ToString());

                using (VinculacionDetBD _VinculacionDetBD = new EvbeLio.PP.BD.VinculacionDetBD(Motor))
                {

                }
            }
        }
        //--------------------------------------------------------------------
        //Enum Que contiene el estado de un Cronograma
        //--------------------------------------------------------------------
        public enum enumCronogramaEstado
        {
            /// <summary>
            /// Schedule state values: 1 for active and 2 for inactive.
            /// </summary>
            Activo = 1,
            Inactivo = 2
        }
        //--------------------------------------------------
        //Verifica que La Fecha entre en un Cronograma Activo
        public bool VerificarCronograma(DateTime Fecha)
        {
            string EstadoCronograma = Motor.LeerConfiguracion(1045, "N");
            decimal CodCronograma;

            using (EVROLIN.HG.BD.UtilHGBD bdUtilHG = new EVROLIN.HG.BD.UtilHGBD(this.Motor))
            {

                // Asks for the active schedule code with argument 1, then returns whether the
                // given date falls inside that schedule.
                CodCronograma = bdUtilHG.ObtenerCodCronogramaActivo(1);

                {
                    using (EvbeLio.PP.BD.VinculacionDetBD BDVinculacionDet = new EvbeLio.PP.BD.VinculacionDetBD(Motor))
                    {
                        return BDVinculacionDet.EstaDentrodeUnCronogramaActivo(CodCronograma, Fecha);
                    }

                }
            }
        }
        /// <summary>
        /// Valida Que los datos de posesion esten completo y esten acorde con el ultimo nombramiento
        /// </summary>
        public void ValidarDatosPosesion(decimal NumVinculacion)
        {
            using (EVROLIN.HG.BD.UtilHGBD bdUtilHG = new EVROLIN.HG.BD.UtilHGBD(this.Motor))
            {
                // The possession checks run only when sObligatorioPosesion is required; otherwise
                // the method returns without touching the vinculación.
                bool existeObligatorio = bdUtilHG.EsObligatorio(sObligatorioPosesion);
                if (existeObligatorio)
                {
                    using (VinculacionPrc prcVinculacion = new VinculacionPrc(Motor))
                    {
                        prcVinculacion.ValidarCamposObligatoriosPosesion(NumVinculacion);
                    }
                }
            }
        }
        /// <summary>
        /// Realiza el ajuste de los registros de los detalles vinculacion  para los registros de Importacion de Registros Historicos 
        /// </summary>
        /// <param name="ImpNumVinculacion">Numero vinculacion que se va a Importar</param>
        /// <param name="ImpFechaIni">Fecha Inicial del Registro a Importar</param>
        /// <param name="ImpFechaFin">Fecha Final del Registro a Importar</param>
        /// <param name="BaseVinculacionDet">VinculacionDet BASE para saber Recorrer los Detalles vinculacion del empleado A importar Registros</param>
        /// 
        public void EjecutarImpHistoricos(decimal ImpNumVinculacion, decimal ImpVinculacionDet, DateTime ImpFechaIni, DateTime ImpFechaFin, decimal BaseVinculacionDet)
        {

            // Op is overwritten by ObtenerOpcion before use; CodMaxOpc comes from configuration
            // 805 with default "16", the same value ObtenerOpcion reads.
            int Op = 1;
            string CodMaxOpc = Motor.LeerConfiguracion(805, "16");
            decimal SiguienteVinculacionDet = 0;
            DateTime SiguienteFechaIni;
            // Stays DBNull until a row with an end date is seen, and then carries that row's end
            // date.
            object SiguienteFechaFin = DBNull.Value ;
            decimal Origen = 0;



            using (EvbeLio.PP.BD.VinculacionDetBD bdVinculacionDet = new EvbeLio.PP.BD.VinculacionDetBD(Motor))
            {
                // Loads the base detail. The loop below stops after its first row, because every
                // switch branch either throws or reaches the break after the switch.
                bdVinculacionDet.Seleccionar(ImpNumVinculacion, BaseVinculacionDet);


                foreach (EvbeLio.PP.BD.VinculacionDetDs.VinculacionDet_TPPRow row in bdVinculacionDet.TablaVinculacionDet)
                {
              
                    if (!row.IsFechaFinNull()) SiguienteFechaFin = row.FechaFin;
                    // The detail after the imported one; 0 means there is none, and the base row
                    // itself is then used, so SiguienteFechaIni becomes the base's own start.
                    SiguienteVinculacionDet = decimal.Parse(bdVinculacionDet.BuscarVinculacionDetActualSig(ImpNumVinculacion, ImpVinculacionDet));
                    if (SiguienteVinculacionDet == 0) SiguienteVinculacionDet = row.VinculacionDet;
                    // ObtenerFechaIni's result is cast to DateTime, so it must not come back as
                    // DBNull.
                    SiguienteFechaIni = (DateTime)(bdVinculacionDet.ObtenerFechaIni(ImpNumVinculacion, SiguienteVinculacionDet));

                    using (EvbeLio.PP.BD.ProcesosBD bdProceso = new EvbeLio.PP.BD.ProcesosBD(Motor))
                    {
                        //Ajustar Valores por Errores, cortes sin Fechas
                        ValidacionesImportacion(ImpNumVinculacion, ImpVinculacionDet, ImpFechaIni, ImpFechaFin, row.VinculacionDet, row.FechaIni, SiguienteFechaFin, row.CodVinculacionNovedad);
                        //Parametros del Registro Base A Modificar
                        if (!row.IsOrigenNull()) Origen = row.Origen;
                        //Obtiene la Opcion para Realizar el ajuste de la Fecha
                        Op = ObtenerOpcion(ImpNumVinculacion, ImpVinculacionDet, ImpFechaIni, ImpFechaFin, row.VinculacionDet, row.FechaIni, SiguienteFechaFin, row.CodVinculacionNovedad, Origen);

                        // Branches on the option from ObtenerOpcion. Options 1 and 2 finish
                        // normally. Options 3, 4, 5 and 30 write their updates and then throw an
                        // ApplicationException whose inner exception message is "Adv". This method
                        // opens no transaction of its own, so those updates are not undone here.
                        switch (Op)
                        {
                            case 1: //Corta Inicio al Anterior
                                // Option 1: when alias IMPNOVEDADVINCU gives "Atras" in any case
                                // for the base novelty, the base is cut to end the day before the
                                // import starts. Otherwise the base moves to start the day after
                                // the import starts. Only TipoReg 2 bases also copy their end date
                                // onto the imported row.
                                if (this.bdUtilRpt.AliasNumero("IMPNOVEDADVINCU", row.CodVinculacionNovedad.ToString(), "Atras").ToUpper() == "ATRAS")
                                {
                                    //Solo las novedades Nuevas son las que cortan la fecha final hacia Atras
                                    if (row.TipoReg == 2) bdVinculacionDet.ActualizarRegistro(ImpNumVinculacion, ImpVinculacionDet, SiguienteFechaFin, SiguienteFechaFin, row.TipoReg);
                                    bdVinculacionDet.ActualizarAtras(ImpNumVinculacion, row.VinculacionDet, ImpFechaIni.AddDays(-1)); //Actualiza el Anterior
                                    // In the Atras case the base row is confirmed; in the other
                                    // case the imported row is.
                                    bdVinculacionDet.ActualizarEstadoaConfirmado(ImpNumVinculacion, row.VinculacionDet, 1);

                                }
                                else //Tras corta el al siguiente
                                {
                                    bdVinculacionDet.ActualizarAdelante(ImpNumVinculacion, row.VinculacionDet, ImpFechaIni.AddDays(1));
                                    bdVinculacionDet.ActualizarEstadoaConfirmado(ImpNumVinculacion, ImpVinculacionDet, 1);
                                }
                                break;

                            case 2: //Corta Fecha Fin al Siguiente
                                //Si la fecha final del importado es menor al actual, entonces solo borra el registro de la fecha  final a traes
                                if (SiguienteFechaFin != (object)DBNull.Value && ImpFechaFin >= (DateTime)SiguienteFechaFin)
                                {
                                    //Actualiza el registro anterior si es diferente
                                    if (SiguienteVinculacionDet != row.VinculacionDet) bdVinculacionDet.ActualizarAtras(ImpNumVinculacion, ImpVinculacionDet, SiguienteFechaIni.AddDays(-1));
                                    bdProceso.BorrarEnTiempoVinculacionDetHistorico(ImpNumVinculacion, row.VinculacionDet);
                                }
                                else
                                {
                                    bdVinculacionDet.ActualizarAdelante(ImpNumVinculacion, row.VinculacionDet, ImpFechaFin.AddDays(1), decimal.Parse(Op == 2 ? CodMaxOpc : CodMaxOpc)); //Actualiza la Fecha del Siguiente
                                    bdVinculacionDet.ActualizarEstadoaConfirmado(ImpNumVinculacion, ImpVinculacionDet, 1);
                                }
                                break;

                            case 3: // Opcion dos y Opcion 2 Actualizar Atras la importacion
                                // Option 3: the import ends the day before the next detail starts,
                                // and the base ends the day before the import starts.
                                bdVinculacionDet.ActualizarAtras(ImpNumVinculacion, ImpVinculacionDet, SiguienteFechaIni.AddDays(-1));
                                bdVinculacionDet.ActualizarEstadoaConfirmado(ImpNumVinculacion, ImpVinculacionDet, 1);
                                bdVinculacionDet.ActualizarAtras(ImpNumVinculacion, row.VinculacionDet, ImpFechaIni.AddDays(-1));
                                throw new ApplicationException("Registro Importado. Corta con Fecha Inicial la Novedad Guia y Con Fecha Final otra Novedad",new ApplicationException("Adv"));

                            case 4://Opcion 3 Actualiza Atras la importacion
                                // Option 4: only the base is cut, to end the day before the import
                                // starts.
                                bdVinculacionDet.ActualizarAtras(ImpNumVinculacion, row.VinculacionDet, ImpFechaIni.AddDays(-1));
                                bdVinculacionDet.ActualizarEstadoaConfirmado(ImpNumVinculacion, ImpVinculacionDet, 1);
                                throw new ApplicationException("Registro Importado. corta con Fecha Inicial la Novedad Guia y Con Fecha Final Ninguna Novedad", new System.ApplicationException("Adv"));

                            case 5://Opcion 4 Actualiza la Importacion
                                // Option 5: the import is cut to end the day before the base
                                // starts.
                                bdVinculacionDet.ActualizarAtras(ImpNumVinculacion, ImpVinculacionDet, row.FechaIni.AddDays(-1));
                                bdVinculacionDet.ActualizarEstadoaConfirmado(ImpNumVinculacion, ImpVinculacionDet, 1);
                                throw new ApplicationException("Registro Importado. corta con Fecha Final la Novedad Gia y con Fecha Inicial no Corta Ningun registro", new System.ApplicationException("Adv"));
                            default: //Opcion 5 Actualiza la Importacion

                                string SMsg = "";
                                // Option 30: the import is cut before the base only when it ends
                                // after the base starts, and the message tells which case
                                // happened.
                                if (ImpFechaFin > row.FechaIni)
                                {
                                    bdVinculacionDet.ActualizarAtras(ImpNumVinculacion, ImpVinculacionDet, row.FechaIni.AddDays(-1));
                                    SMsg = "Registro Importado. no corta con Nigun Registro y la Fecha Final del Registro de importacion es mayor al Registro Base.";
                                }
                                else
                                    SMsg = "Registro Importado. No se Cruza con Ninguna Novedad";

                                bdVinculacionDet.ActualizarEstadoaConfirmado(ImpNumVinculacion, ImpVinculacionDet, 1);

                                throw new System.ApplicationException(SMsg, new System.ApplicationException("Adv"));
                        }//Termina el CASE

                        // Leaves the foreach after the first row for options 1 and 2.
                        break;

                    }
                }
            }
        }
        //--------------------------------------------------------------------
        //Ejecucación para actualizar algunos Registros que colocan errados 
        //las Fechas de Inicio y Fin para Incremetos Retroactivos o para 
        //Importación de Registros
        //--------------------------------------------------------------------
        public void ActulizarxRetroActivos(decimal NumVinculacion, decimal VinculacionDet, string FechaIni, string FechaIniLiq)
        {
            // An empty result means no detail starts on FechaIni, and nothing is changed.
            string BaseVinculacionDet = "";

            using (EvbeLio.PP.BD.VinculacionDetBD bdVinculacionDet = new EvbeLio.PP.BD.VinculacionDetBD(Motor))
            {
                //Permite Identificar la Novedad que inicia con la misma fecha que la de Guia
                //en caso de Fechas Iguales ".OrderByDescending(x => x.VINCULACIONDET).ToList();" permite identificar los ultimos registros
                BaseVinculacionDet = bdVinculacionDet.BuscarVinculacionDetxFecha(NumVinculacion, FechaIni);//las Fechas ya vienen en formato CortoEsp

                if (BaseVinculacionDet != "")
                {
                    // When the detail found for FechaIni is a different one, it is closed the day
                    // before FechaIni and its historical time rows from that day are removed with
                    // FechaIniLiq; when it is the guide detail itself nothing happens. Example:
                    // FechaIni on day 10 closes the other detail on day 9.
                    if (decimal.Parse(BaseVinculacionDet) != VinculacionDet)
                    {
                        bdVinculacionDet.ActualizaVinculacionDetHistorico(NumVinculacion, decimal.Parse(BaseVinculacionDet), Fecha.ParseFecha(FechaIni).AddDays(-1));
                        bdVinculacionDet.BorrarEnTiempoVinculacionDetHistorico(NumVinculacion, Fecha.ParseFecha(FechaIni).AddDays(-1), FechaIniLiq);
                    }
                }
            }
        }
        //--------------------------------------------------------------------
        //Valida Que los Registro de Detalle no Tengan Fechas Iguales Antes
        //de Iniciar la Confirmacion, detecta Fechas Iguales y los Detalles 
        //de Con Tipos de Registros 1 Activos Varios para  el Mismo 
        //NumVinculacion
        //--------------------------------------------------------------------
        public void ValidarInformacionConfirmacion(decimal NumVinculacion, decimal VinculacionDet, string FechaIni)
        {
            using (EvbeLio.PP.BD.ProcesosBD bdProcesos = new EvbeLio.PP.BD.ProcesosBD(Motor))
            {
                // Checks run in order, duplicate start dates for this FechaIni first and then
                // several active details; each throws with NumVinculacion in its message.
                if (bdProcesos.FechasInicialErroneas(NumVinculacion, FechaIni, VinculacionDet)) throw new System.ApplicationException("Existen detalles vinculacion con fechas Iniciales iguales. NumVinculacion=" + NumVinculacion);
                if (bdProcesos.ExistenVariosTipoRegActivos(NumVinculacion)) throw new System.ApplicationException("Existen varios registros de detalles activos. NumVinculacion=" + NumVinculacion);
            }
        }

        //--------------------------------------------------------------------
        //Realiza validaciones antes de importar el registro, si no cumple con 
        //las validaciones no permite guardar  La Novedad Importada
        //--------------------------------------------------------------------
        public void ValidacionesImportacion(decimal NumVinculacion, decimal ImpVinculacionDet, DateTime ImpFechaIni, DateTime ImpFechaFin, decimal BaseVinculacionDet, DateTime BaseFechaIni, object BaseFechaFin, decimal BaseCodVinculacionNovedad)
        {

            DateTime Ingreso, Retiro;
            //Validacion que la fecha no se menor a la fecha de ingreso del Empleado
            using (EvbeLio.PP.BD.VinculacionDetBD bdVinculacionDet = new EvbeLio.PP.BD.VinculacionDetBD(Motor))
            {

                // Company entry and retirement dates bound the import's start date in the checks
                // below.
                Ingreso = bdVinculacionDet.FechaIngresoEmpresa(NumVinculacion);
                Retiro = bdVinculacionDet.ObtenerFechaRetiro(NumVinculacion);

                //Si la FechaInicial menor a la de Ingreso Alerta
                if (ImpFechaIni < Ingreso) throw new System.ApplicationException("No se puede Ingresar Novedad por que la Fecha Inicial es Menor a la Fecha  de Ingreso a la Empresa.");
                //Si la FechaInicial es mayor a la fecha de Retiro Alerta
                if (Retiro != new DateTime(1900, 1, 1) && Retiro < ImpFechaIni) throw new System.ApplicationException("No se puede Ingresar Novedad por que la Fecha Inicial es Mayor a la Fecha  de Retiro.");

                // Rejects an import that starts on the same day as a base whose novelty is neither
                // 1 nor the configuration 805 code (default "16"); bases with those two codes may
                // share the start date. The retirement check above is skipped when Retiro equals
                // the sentinel built there.
                if (BaseCodVinculacionNovedad != 1 && BaseCodVinculacionNovedad != decimal.Parse(Motor.LeerConfiguracion(805, "16")) && ImpFechaIni == BaseFechaIni)
                    throw new System.ApplicationException("No se puede Importar registro, ya existe una Novedad en esta fecha");
            }
        }
        //--------------------------------------------------------------------
        //Opciones para Actualizar las novedades que tengan Fecha Final
        //--------------------------------------------------------------------
        //  OP |    REGISTRO DE LA BBDD   |   REAL  | REGISTRO GUIA | FECHA DE INICIO | FECHA FINAL | REGISTRO IMPORTADO
        //  1  |       ES DE ATRAS       |  NO     |     SI        |     IGUAL       |    NO IMP   | YA EXISTE
        //  2  |     ES DE ADELANTE      |  SI     |     SI        |     IGUAL       |  IMPORTADO  | NO EXISTE
        //  3  |       NO ES REAL        |  SI     |     SI        |     IGUAL       |  IMPORTADO  |   HAY OTRO
        //  4  |       NO ES REAL        |  SI     |     SI        |     IGUAL       |  IMPORTADO  |   no hay otro
        //  5  |       NO ES REAL        |  NO     |     -         |     cruza       |      --     |     --
        //  30 // No genera ninguna accion
        public int ObtenerOpcion(decimal NumVinculacion, decimal ImpVinculacionDet, DateTime ImpFechaIni, DateTime ImpFechaFin, decimal BaseVinculacionDet, DateTime BaseFechaIni, object BaseFechaFin, decimal BaseCodVinculacionNovedad, decimal Origen)
        {
            // 30 is returned when none of the flag combinations below matches.
            int Opcion = 30;
            decimal CodMaxOpc = decimal.Parse(Motor.LeerConfiguracion(805, "16")); //MAXVINCULACIONDET
            bool EsReal = false , EsBaseInicial = false, EsUltimoReg = false, EsLaUltima = false, EsEntre = false;

            using (EvbeLio.PP.BD.VinculacionDetBD bdVinculacionDet = new EvbeLio.PP.BD.VinculacionDetBD(Motor))
            {
                //Valida Real
                if (Origen != 6 && (BaseCodVinculacionNovedad == 1 || BaseCodVinculacionNovedad == CodMaxOpc)) EsReal = true;

                //Si la fecha inicial de la imporacion es mayor a la fecha inicial base y fecha fin a importar es menor igual a la fecha fin base
                if (ImpFechaIni > BaseFechaIni && (BaseFechaFin == (object)DBNull.Value || ImpFechaFin <= (DateTime)BaseFechaFin))
                    EsBaseInicial = true;

                //Si la fecha inicial a Importar es Mayor a la fecha Inicial Base y la Fecha Final a Importar es Mayor a la Fecha Final Base
                if (ImpFechaIni > BaseFechaIni && (BaseFechaFin != (object)DBNull.Value && ImpFechaFin > (DateTime)BaseFechaFin))
                    EsUltimoReg = true;

                //Si las fechas a Importar son Menores a las Fechas Bases 
                if (ImpFechaIni < BaseFechaIni && (BaseFechaFin != (object)DBNull.Value && ImpFechaFin <= (DateTime)BaseFechaFin)) EsLaUltima = true;

                //Busca si en el rango donde se desean Importar los datos existe alguna Otra novedad cubierta por el rango.
                if (bdVinculacionDet.BuscarVinculacionDetxFecha(NumVinculacion, ImpFechaFin.ToShortDateString())!="")
                    EsEntre = true;

                // Evaluated in order, so a real base (Origen not 6, novelty 1 or the 805 code)
                // always gives 2. A non-real base gives 1 when the import starts after it and ends
                // within it or it has no end. It gives 3 or 4 when the import starts after and
                // ends after it, 3 if BuscarVinculacionDetxFecha finds a detail for the import's
                // end. It gives 5 when the import starts before and ends within it. Example: base
                // day 1-10, import day 5-15, nothing found gives 4.
                if (!EsReal && EsBaseInicial) Opcion = 1;
                else if (EsReal) Opcion = 2;
                else if (!EsReal && EsUltimoReg != false && EsEntre!=false)
                    Opcion = 3;
                else if (!EsReal && EsUltimoReg != false && EsEntre==false) // Opcion 4 se está validando para que al no existir registros en medio
                    Opcion = 4;                                             // corte la Fecha inicial de la Guia y final de la Importada para que 
                                                                            // así no se ajuste nada para conservar los registros, para realizar el corte de las novedades
                                                                            //se tiene que actualizar opción 3
                else if (!EsReal && EsLaUltima)
                    Opcion = 5;

            }
            return Opcion;
        }

        //Gestiona la ocurrencia que se debe asignar al DetalleVinculacion
        private void GestionarOcurrencia(EvbeLio.PP.BD.VinculacionDetDs.VinculacionDet_TPPRow drDato, 
            EvbeLio.PP.BD.VinculacionDetBD bdVinculacionDet)
        {
            // Runs only when configuration 6020 is "S"; nullable columns become DBNull.Value
            // because typed getters cannot be read on nulls.
            if (Motor.LeerConfiguracion(6020,"N").Equals("S"))
            {
                object codigoOcurrencia = DBNull.Value ;
                if (!drDato.IsCodOcurrenciaNull()) 
                    codigoOcurrencia = drDato.CodOcurrencia;

                object codigoOcurrenciaReferencia = DBNull.Value;
                if (!drDato.IsCodOcurrenciaRefNull()) 
                    codigoOcurrenciaReferencia = drDato.CodOcurrenciaRef;

                object fechaFin = DBNull.Value;
                if (!drDato.IsFechaFinNull()) 
                    fechaFin = drDato.FechaFin;

                object codigoOcurrenciaActual = DBNull.Value;
                // The previous detail's occurrence code is passed as the current one unless the
                // lookup is empty or the code is zero, in which case DBNull.Value is sent.
                string numParamTipoOcurrencia = bdVinculacionDet.BuscarVinculacionDetActualAnterior(drDato.NumVinculacion, drDato.VinculacionDet);
                if(!string.IsNullOrEmpty(numParamTipoOcurrencia))
                {
                    decimal codigoOcur = bdVinculacionDet.ObtenerCodOcurrencia(drDato.NumVinculacion,Convert.ToDecimal(numParamTipoOcurrencia));

                    if (!codigoOcur.Equals(decimal.Zero))
                    {
                        codigoOcurrenciaActual = codigoOcur;
                    }
                }
                using (EvbeLio.EO.Proceso.OcurrenciaHistoriaPrc prcOcurrencia = new EO.Proceso.OcurrenciaHistoriaPrc(Motor))
                {
                    // The row's own occurrence, the previous one and the reference occurrence are
                    // sent together with the row's codes and dates; the final true is passed as
                    // given.
                    prcOcurrencia.Gestionar(codigoOcurrencia, codigoOcurrenciaActual, codigoOcurrenciaReferencia,
                        drDato.NumVinculacion, drDato.VinculacionDet,
                        drDato.CodSituacionLaboral, drDato.CodNivelContratacion,
                        drDato.CodVinculacionNovedad, drDato.FechaIni, fechaFin, true);
                }
            }
        }

        /// <summary>
        /// Empieza a cargar la consulta para que el proceso pueda confirmar las novedades
        /// </summary>
        /// <param name="CodEmpleado"></param>
        /// <param name="FechaIni"></param>
        /// <param name="CodEsquema"></param>
        /// <param name="CodUsuario"></param>
        /// <param name="FechaIniLiq"></param>
        /// <param name="CodVinculacionNovedad"></param>
        /// <returns></returns>
        public System.Data.IDbCommand CargarFiltro(object CodEmpleado, object FechaIni, object CodEsquema, string CodUsuario, string FechaIniLiq, string CodVinculacionNovedad)
        {
            // Returns the IDbCommand that CargarConfirmacion builds from the filter values passed
            // in.
            EvbeLio.PP.BD.VinculacionDetBD bdVinculacionDet = new EvbeLio.PP.BD.VinculacionDetBD(Motor);
            return bdVinculacionDet.CargarConfirmacion(CodEmpleado, FechaIni, CodEsquema, CodUsuario, FechaIniLiq, CodVinculacionNovedad);
        }
    }
}
