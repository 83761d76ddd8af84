/*
 * Holds the disposal logic, typed table accessors and a few data routines of the liquidation
 * data-access object. Most commands here are fields prepared elsewhere and shared across calls:
 * each routine binds values by parameter name onto one of them and runs it through Motor, so every
 * call overwrites the previous call's values. Tables come from two datasets, dsLiquidacion and
 * dsFormula, and are looked up by name on every access. The formulation loaders build a
 * short-lived command on the shared connection cnBD and fill the shared Formulacion table. The two
 * lookup routines open cnBD themselves and close it in a finally block. Dispose(true) tears all of
 * this down, and after any Dispose call the fields are null and the object cannot be used again.
 */
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Data;
using EVROLIN.HG.BD;

namespace EvbeLio.CL.BD
{
    /// <summary>
    /// Objeto de acceso a datos a la base de datos donde se calcula la liquidación
    /// </summary>
    public partial class LiquidacionBD : BaseBD
    {
        #region Miembros de BaseBD

        /// <summary>
        /// Releases the connection, the liquidation dataset, every prepared command and the two
        /// command dictionaries when disposing is true. Managed objects are only touched on that
        /// path. The field nulling below runs on both paths.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only an explicit Dispose (disposing == true) touches other managed objects. The
            // finalizer path skips straight to clearing references and calling the base class.
            if (disposing)
            {
                // Closing is conditional so that a connection already in the Closed state is not
                // closed twice. Dispose is then called on it either way.
                if (cnBD.State != ConnectionState.Closed)
                    cnBD.Close();
                // The connection is disposed before the commands built on it. Each command below
                // is checked for null first, because many are created lazily or only for some
                // liquidation paths, and a command that was never created must be skipped rather
                // than dereferenced.
                cnBD.Dispose();
                dsLiquidacion.Dispose();
                if (dcCargarFormulacion != null) dcCargarFormulacion.Dispose();
                if (dcCargarProcesoLiquidacion != null) dcCargarProcesoLiquidacion.Dispose();
                if (dcCargarProcesoLiquidacionDet != null) dcCargarProcesoLiquidacionDet.Dispose();
                if (dcCargarColeccionConcepto != null) dcCargarColeccionConcepto.Dispose();
                if (dcFechaUltimoPago != null) dcFechaUltimoPago.Dispose();
                if (dcFechainiVacBase != null) dcFechainiVacBase.Dispose();
                if (dcFechaUltimaNomina != null) dcFechaUltimaNomina.Dispose();
                if (dcInformacionBancaria != null) dcInformacionBancaria.Dispose();
                if (dcInfoCargoValor != null) dcInfoCargoValor.Dispose();
                if (dcVacacionesDiasDerecho != null) dcVacacionesDiasDerecho.Dispose();
                if (dcPromedioAnualConcepto != null) dcPromedioAnualConcepto.Dispose();
                if (dcValorFechas != null) dcValorFechas.Dispose();
                if (dcValorFechasIni != null) dcValorFechasIni.Dispose();
                if (dcValorFechas2 != null) dcValorFechas2.Dispose();
                if (dcValorMesFecha != null) dcValorMesFecha.Dispose();
                if (dcValorMesFecha2 != null) dcValorMesFecha2.Dispose();
                if (dcSelSumPrepagada != null) dcSelSumPrepagada.Dispose();
                if (dcValorMesFecha3 != null) dcValorMesFecha3.Dispose();
                if (dcValorMesFecha4 != null) dcValorMesFecha4.Dispose();
                if (dcValorNomina != null) dcValorNomina.Dispose();
                if (dcValorNominaProcedencia != null) dcValorNominaProcedencia.Dispose();
                if (dcValorNominaProcedenciaFecha != null) dcValorNominaProcedenciaFecha.Dispose();
                if (dcValorNominaFecha != null) dcValorNominaFecha.Dispose();
                if (dcValorNomina2 != null) dcValorNomina2.Dispose();
                if (dcRegistrosHistoricos != null) dcRegistrosHistoricos.Dispose();
                if (dcSumaValorActual != null) dcSumaValorActual.Dispose();
                if (dcBasicoFecha != null) dcBasicoFecha.Dispose();
                if (dcBasicoEncargo != null) dcBasicoEncargo.Dispose();
                if (dcAumentoMesada != null) dcAumentoMesada.Dispose();
                if (dcPorcRiesgo != null) dcPorcRiesgo.Dispose();
                if (dcSumaValorFecha != null) dcSumaValorFecha.Dispose();
                if (dcSumaValorFechaEstado != null) dcSumaValorFechaEstado.Dispose();
                if (dcCentroCostoFecha != null) dcCentroCostoFecha.Dispose();
                if (dcCiudadFecha != null) dcCiudadFecha.Dispose();
                if (dcProcedimientoRteFte != null) dcProcedimientoRteFte.Dispose();
                if (dcPorcRteFte != null) dcPorcRteFte.Dispose();
                if (dcPorcTablaRetencion != null) dcPorcTablaRetencion.Dispose();
                if (dcValorTablaRetencion != null) dcValorTablaRetencion.Dispose();
                if (dcMesesCompletos != null) dcMesesCompletos.Dispose();
                if (dcFondoEmpresa != null) dcFondoEmpresa.Dispose();
                if (dcFondo != null) dcFondo.Dispose();
                if (dcSexo != null) dcSexo.Dispose();
                if (dcRango != null) dcRango.Dispose();
                if (dcVincFechaIniAnteriorAFecha != null) dcVincFechaIniAnteriorAFecha.Dispose();
                if (dcBasicoPromedio != null) dcBasicoPromedio.Dispose();
                if (dcBasicoPromedioFecha != null) dcBasicoPromedioFecha.Dispose();
                if (dcNovPerFechaIniAnteriorAFecha != null) dcNovPerFechaIniAnteriorAFecha.Dispose();
                if (dcNovPerPromedio != null) dcNovPerPromedio.Dispose();
                if (dcValorGrupo != null) dcValorGrupo.Dispose();
                if (dcNovPeriodicaValor != null) dcNovPeriodicaValor.Dispose();
                if (dcNovPeriodicaValorLimite != null) dcNovPeriodicaValorLimite.Dispose();
                if (dcSumaNominaHistorica != null) dcSumaNominaHistorica.Dispose();
                if (dcSumaNominaHistValorIni != null) dcSumaNominaHistValorIni.Dispose();
                if (dcVariableFecha != null) dcVariableFecha.Dispose();
                if (dcFuncionEjecutar != null) dcFuncionEjecutar.Dispose();
                if (dcFuncionCargar != null) dcFuncionCargar.Dispose();
                if (dcCargarNovOcasional != null) dcCargarNovOcasional.Dispose();
                if (dcCargarNovPeriodica != null) dcCargarNovPeriodica.Dispose();
                if (dcCargarNovOcasional2 != null) dcCargarNovOcasional2.Dispose();
                if (dcCargarNovPeriodica2 != null) dcCargarNovPeriodica2.Dispose();
                if (dcCargarNovReajuste != null) dcCargarNovReajuste.Dispose();
                if (dcCargarNovReajuste2 != null) dcCargarNovReajuste2.Dispose();
                if (dcCargarVariables != null) dcCargarVariables.Dispose();
                if (dcCargarVinculacion != null) dcCargarVinculacion.Dispose();
                if (dcCargarVinculacionDet != null) dcCargarVinculacionDet.Dispose();
                if (dcCargarPensionado != null) dcCargarPensionado.Dispose();
                if (dcInsLiquidacion != null) dcInsLiquidacion.Dispose();
                if (dcInsLiquidacionII != null) dcInsLiquidacionII.Dispose();
                if (dcDelLiquidacion != null) dcDelLiquidacion.Dispose();
                if (dcInsMensaje != null) dcInsMensaje.Dispose();
                if (dcDelMensaje != null) dcDelMensaje.Dispose();
                if (dcDatosProcesoLiquidacion != null) dcDatosProcesoLiquidacion.Dispose();
                if (dcDatosFrecuencia != null) dcDatosFrecuencia.Dispose();
                if (dcDatosCargo != null) dcDatosCargo.Dispose();
                if (dcSelVacacionesTomar != null) dcSelVacacionesTomar.Dispose();
                if (dcSelVacacionesTomar2 != null) dcSelVacacionesTomar2.Dispose();
                if (dcSelVacacionesHistoricas != null) dcSelVacacionesHistoricas.Dispose();
                if (dcSelAusencias != null) dcSelAusencias.Dispose();
                if (dcInsVacacionesDerecho != null) dcInsVacacionesDerecho.Dispose();
                if (dcDelVacacionesDerecho != null) dcDelVacacionesDerecho.Dispose();
                if (dcDelVacacionesDerechoPeriodo != null) dcDelVacacionesDerechoPeriodo.Dispose();

                if (dcUpdVacacionesDerecho != null) dcUpdVacacionesDerecho.Dispose();
                if (dcUpdVacacionesDerechoDias != null) dcUpdVacacionesDerechoDias.Dispose();
                if (dcUpdCambioProcedencia != null) dcUpdCambioProcedencia.Dispose();
                
                if (dcSelVacacionesDerecho != null) dcSelVacacionesDerecho.Dispose();
                if (dcSelLiqHistorica != null) dcSelLiqHistorica.Dispose();
                if (dcSelVincFechasRompen != null) dcSelVincFechasRompen.Dispose();
                if (dcInsCosteoMensaje != null) dcInsCosteoMensaje.Dispose();
                if (dcDelCosteoLiquidacion != null) dcDelCosteoLiquidacion.Dispose();
                if (dcInsCosteoLiquidacion != null) dcInsCosteoLiquidacion.Dispose();
                if (dcDelCosteoMensaje != null) dcDelCosteoMensaje.Dispose();
                
                
                if (dcSelCodConceptoBase != null) dcSelCodConceptoBase.Dispose();
                if (dcInsLiquidacionBaseProceso != null) dcInsLiquidacionBaseProceso.Dispose();
                if (dcDelLiquidacionBaseProceso != null) dcDelLiquidacionBaseProceso.Dispose();
                if (dcSelCodNominaOtroProceso != null) dcSelCodNominaOtroProceso.Dispose();
                if (dcSelCodNominaOtroProcesoLiqDef != null) dcSelCodNominaOtroProcesoLiqDef.Dispose();
                if (dcSelCodNominaOtroProcesoPen != null) dcSelCodNominaOtroProcesoPen.Dispose();
                if (dcSelFechaNoHabilCalendario != null) dcSelFechaNoHabilCalendario.Dispose();
                if (dcSelInfoAdicionalVinculacion != null) dcSelInfoAdicionalVinculacion.Dispose();
                if (dcVacacionesHistoricas != null) dcVacacionesHistoricas.Dispose();
                if (dcValorBaseVacIni != null) dcValorBaseVacIni.Dispose();

                // These five commands are disposed without a null check, so Dispose(true) requires
                // all five to have been created beforehand. They are the ones the LiquidacionBase
                // routines in this part bind and execute directly.
                dcInsLiquidacionBase.Dispose();
                dcUpdLiquidacionBase.Dispose(); 
                dcUpdLiquidacionBase2.Dispose();
                dcSelContadorLiquidacionBase.Dispose();
                dcSelVinculacionDet.Dispose();

                // _liquidacionCondicion caches commands keyed by a decimal and _liquidacionClonar
                // caches commands keyed by a string. Entries whose value is null are skipped, and
                // every other entry is disposed.
                foreach (KeyValuePair<decimal, IDbCommand> x in _liquidacionCondicion)
                    if (x.Value != null)
                        x.Value.Dispose();
                foreach (KeyValuePair<string, IDbCommand> x in _liquidacionClonar)
                    if (x.Value != null)
                        x.Value.Dispose();

            }
                
            // Clearing the references runs whether or not disposing is true. Afterwards any
            // routine that reaches cnBD, dsLiquidacion or a command field fails on a null
            // reference, so the instance must not be reused after Dispose.
            cnBD = null;
            dsLiquidacion = null;
            dcCargarFormulacion = null;
            dcCargarProcesoLiquidacion = null;
            dcCargarProcesoLiquidacionDet = null;
            dcCargarColeccionConcepto = null;
            dcFechaUltimoPago = null;
            dcFechainiVacBase = null;
            dcFechaUltimaNomina = null;
            dcInformacionBancaria = null;
            dcInfoCargoValor = null;
            dcVacacionesDiasDerecho = null;
            dcPromedioAnualConcepto = null;
            dcValorFechas = null;
            dcValorFechas2 = null;
            dcValorFechasIni = null;
            dcValorMesFecha = null;
            dcValorMesFecha2 = null;
            dcSelSumPrepagada = null;
            dcValorMesFecha3 = null;
            dcValorMesFecha4 = null;
            dcValorNomina = null;
            dcValorNominaProcedencia = null;
            dcValorNominaProcedenciaFecha = null;
            dcValorNominaFecha = null;
            dcValorNomina2 = null;
            dcRegistrosHistoricos = null;
            dcSumaValorActual = null;
            dcBasicoFecha = null;
            dcBasicoEncargo = null;
            dcAumentoMesada = null;
            dcPorcRiesgo = null;
            dcSumaValorFecha = null;
            dcSumaValorFechaEstado = null;
            dcCentroCostoFecha = null;
            dcCiudadFecha = null;
            dcProcedimientoRteFte = null;
            dcPorcRteFte = null;
            dcPorcTablaRetencion = null;
            dcValorTablaRetencion = null;
            dcMesesCompletos = null;
            dcFondoEmpresa = null;
            dcFondo = null;
            dcSexo = null;
            dcRango = null;
            dcVincFechaIniAnteriorAFecha = null;
            dcBasicoPromedio = null;
            dcBasicoPromedioFecha = null;
            dcNovPerFechaIniAnteriorAFecha = null;
            dcNovPerPromedio = null;
            dcValorGrupo = null;
            dcNovPeriodicaValor = null;

            dcSumaNominaHistorica = null;
            dcSumaNominaHistValorIni = null;
            
            dcVariableFecha = null;
            dcFuncionEjecutar = null;
            dcFuncionCargar = null;
            dcCargarNovReajuste = null;
            dcCargarNovReajuste2 = null;
            dcCargarNovOcasional=null;
            dcCargarNovPeriodica = null;
            dcCargarNovOcasional2 = null;
            dcCargarNovPeriodica2 = null;
            dcCargarVariables = null;
            dcCargarVinculacion = null;
            dcCargarVinculacionDet = null;
            dcCargarPensionado = null;
            dcInsLiquidacion = null;
            dcInsLiquidacionII = null;
            dcDelLiquidacion = null;
            dcInsMensaje = null;
            dcDelMensaje=null;
            dcDatosProcesoLiquidacion = null;
            dcDatosFrecuencia = null;
            dcDatosCargo = null;
            dcInsLiquidacionBase = null;
            dcInsLiquidacionBaseProceso = null;
            dcDelLiquidacionBaseProceso = null;
            dcUpdLiquidacionBase = null;
            dcUpdLiquidacionBase2 = null;
            dcSelContadorLiquidacionBase = null;
            dcSelVacacionesTomar = null;
            dcSelVacacionesTomar2 = null;
            dcSelVacacionesHistoricas = null;
            dcSelAusencias = null;
            
            dcInsVacacionesDerecho = null;
            dcDelVacacionesDerecho = null;
            dcDelVacacionesDerechoPeriodo = null;
            dcUpdVacacionesDerecho = null;
            dcUpdVacacionesDerechoDias = null;
            dcUpdCambioProcedencia = null;

            dcSelVacacionesDerecho = null;
            dcSelLiqHistorica = null;
            dcSelVincFechasRompen = null;
            dcInsCosteoMensaje = null;
            dcDelCosteoLiquidacion = null;
            dcInsCosteoLiquidacion = null;
            dcDelCosteoMensaje = null;
            
            dcSelVinculacionDet = null;
            dcSelCodConceptoBase = null;
            dcSelCodNominaOtroProceso = null;
            dcSelCodNominaOtroProcesoLiqDef = null;
            dcSelCodNominaOtroProcesoPen = null;
            dcSelFechaNoHabilCalendario = null;
            dcSelInfoAdicionalVinculacion = null;
            dcVacacionesHistoricas = null;
            dcValorBaseVacIni = null;

            // The dictionaries are dropped only after their commands were disposed above. Nulling
            // them first would make the foreach loops fail on a null collection.
            _liquidacionCondicion=null;
            _liquidacionClonar = null;
            // The base class is disposed last, once every resource owned at this level has been
            // released or dereferenced.
            base.Dispose(disposing);
        }
        #endregion

        #region Propiedades

        /// <summary>
        /// Número de vinculacion.
        /// </summary>
        public Decimal NumVinculacion
        {
            // Plain access to the backing field with no validation. Any decimal, including 0, is
            // stored and returned unchanged.
            get { return this.dNumVinculacion; }
            set { this.dNumVinculacion = value; }
        }

        /// <summary>
        /// Código del empleado.
        /// </summary>
        public Decimal CodEmpleado
        {
            // Same pattern as NumVinculacion: the value is stored as given, with no range or
            // existence check.
            get { return this.dCodEmpleado; }
            set { this.dCodEmpleado = value; }
        }

        /// <summary>
        /// Fecha de ingreso de la vinculación.
        /// </summary>
        public DateTime FechaIngreso
        {
            // Stores whatever DateTime is assigned. An unassigned field stays at
            // DateTime.MinValue.
            get { return this.dtFechaIngreso; }
            set { this.dtFechaIngreso = value; }
        }

        /// <summary>
        /// Codigo del Esquema.
        /// </summary>
        public Decimal CodEsquema
        {
            // Unchecked pass-through to dCodEsquema. The schema overload of CargarFormulacion
            // takes its schema as an argument rather than reading this property.
            get { return this.dCodEsquema; }
            set { this.dCodEsquema = value; }
        }

        /// <summary>
        /// Tabla de novedad ocasional
        /// </summary>
        public LiquidacionDs.NovOcasionalDataTable TablaNovOcasional
        {
            get
            {
                // The table is looked up by name in dsLiquidacion on every access and cast to its
                // typed class. DataTableCollection returns null for an unknown name, so a dataset
                // without this table yields null rather than an exception. The returned object is
                // the live table, so rows added through it are seen by everything sharing
                // dsLiquidacion.
                return (LiquidacionDs.NovOcasionalDataTable)this.dsLiquidacion.Tables["NovOcasional"];
            }
        }

        /// <summary>
        /// Tabla de liquidación histórica.
        /// </summary>
        public LiquidacionDs.LiqHistoricaDataTable TablaLiqHistorica
        {
            get
            {
                // Same by-name lookup and cast as the other accessors. There is no caching, so
                // replacing the table in the dataset changes what later calls return.
                return (LiquidacionDs.LiqHistoricaDataTable)this.dsLiquidacion.Tables["LiqHistorica"];
            }
        }

        /// <summary>
        /// Tabla de Retroactivo de la lista de vinculadoss al proceso de liquidacion o pension.
        /// </summary>
        public LiquidacionDs.RetroActivoListaDataTable TablaRetroActivoLista
        {
            get
            {
                // Returns the live RetroActivoLista table of dsLiquidacion. A table of a different
                // type stored under that name makes the cast throw InvalidCastException.
                return (LiquidacionDs.RetroActivoListaDataTable)this.dsLiquidacion.Tables["RetroActivoLista"];
            }
        }

        /// <summary>
        /// The property name differs from the table it returns: it reads the table named
        /// "ReliquidacionLista".
        /// </summary>
        public LiquidacionDs.ReliquidacionListaDataTable TablaReLiqLista
        {
            get
            {
                // By-name lookup in dsLiquidacion, cast to the typed ReliquidacionLista table.
                return (LiquidacionDs.ReliquidacionListaDataTable)this.dsLiquidacion.Tables["ReliquidacionLista"];
            }
        }

        /// <summary>
        /// Tabla de formulación.
        /// </summary>
        public FormulaLiqDs.FormulacionDataTable TablaFormulacion
        {
            // Unlike most accessors this reads dsFormula, not dsLiquidacion. This is the table
            // every CargarFormulacion overload fills.
            get
            {
                return (FormulaLiqDs.FormulacionDataTable)this.dsFormula.Tables["Formulacion"];
            }
        }

        /// <summary>
        /// Tabla de liquidación parcial.
        /// </summary>
        public FormulaLiqDs.LiqParcialDataTable TablaLiqParcial
        {
            get
            {
                // Also read from dsFormula, so it shares that dataset's lifetime rather than
                // dsLiquidacion's.
                return (FormulaLiqDs.LiqParcialDataTable)this.dsFormula.Tables["LiqParcial"];
            }
        }

        /// <summary>
        /// Tabla de vacaciones por derecho.
        /// </summary>
        public LiquidacionDs.VacacionesDerechoDataTable TablaVacacionesDerecho
        {
            get
            {
                // Live VacacionesDerecho table from dsLiquidacion, looked up by name on each call.
                return (LiquidacionDs.VacacionesDerechoDataTable)this.dsLiquidacion.Tables["VacacionesDerecho"];
            }
        }

        /// <summary>
        /// Returns the table named "LiqFraccion" from dsLiquidacion. Null is returned if the
        /// dataset has no table of that name.
        /// </summary>
        public LiquidacionDs.LiqFraccionDataTable TablaLiqFraccion
        {
            get
            {
                return (LiquidacionDs.LiqFraccionDataTable)this.dsLiquidacion.Tables["LiqFraccion"];
            }
        }

        /// <summary>
        /// Tabla de proceso de liquidación.
        /// </summary>
        public LiquidacionDs.ProcesoLiquidacionDataTable TablaProcesoLiquidacion
        {
            get
            {
                // ProcesoLiquidacion table of dsLiquidacion, fetched and cast on each access.
                return (LiquidacionDs.ProcesoLiquidacionDataTable)this.dsLiquidacion.Tables["ProcesoLiquidacion"];
            }
        }

        /// <summary>
        /// Tabla de detalle de proceso de liquidación.
        /// </summary>
        public LiquidacionDs.ProcesoLiquidacionDetDataTable TablaProcesoLiquidacionDet
        {
            get
            {
                // Detail table paired with ProcesoLiquidacion. It comes from the same dataset, so
                // the two share any relations that dsLiquidacion defines between them.
                return (LiquidacionDs.ProcesoLiquidacionDetDataTable)this.dsLiquidacion.Tables["ProcesoLiquidacionDet"];
            }
        }

        /// <summary>
        /// Tabla de datos de vinculación.
        /// </summary>
        public LiquidacionDs.VinculacionDataTable TablaVinculacion
        {
            get
            {
                // Live Vinculacion table from dsLiquidacion, looked up by name.
                return (LiquidacionDs.VinculacionDataTable)this.dsLiquidacion.Tables["Vinculacion"];
            }
        }

        /// <summary>
        /// Tabla de datos de un pensionado(pensionado viene de la tabla Contrato_TCL).
        /// </summary>
        public LiquidacionDs.PensionadoDataTable TablaPensionado
        {
            get
            {
                // By-name lookup of the Pensionado table, cast to its typed class.
                return (LiquidacionDs.PensionadoDataTable)this.dsLiquidacion.Tables["Pensionado"];
            }
        }

        /// <summary>
        /// Tabla de vinculaciones a liquidar.
        /// </summary>
        public LiquidacionDs.VinculacionListaDataTable TablaVinculacionLista
        {
            get
            {
                // Returns the VinculacionLista table of dsLiquidacion.
                return (LiquidacionDs.VinculacionListaDataTable)this.dsLiquidacion.Tables["VinculacionLista"];
            }
        }

        /// <summary>
        /// Tabla de mensajes de liquidación.
        /// </summary>
        public LiquidacionDs.LiquidacionMensajeDataTable TablaLiquidacionMensaje
        {
            get
            {
                // Returns the LiquidacionMensaje table of dsLiquidacion, fetched by name on every
                // call.
                return (LiquidacionDs.LiquidacionMensajeDataTable)this.dsLiquidacion.Tables["LiquidacionMensaje"];
            }
        }

        /// <summary>
        /// Tabla de detalle de vinculación.
        /// </summary>
        public LiquidacionDs.VinculacionDetDataTable TablaVinculacionDet
        {
            get
            {
                // VinculacionDet table from dsLiquidacion, cast to its typed class.
                return (LiquidacionDs.VinculacionDetDataTable)this.dsLiquidacion.Tables["VinculacionDet"];
            }
        }

        /// <summary>
        /// Returns the table named "Contrato" from dsLiquidacion, or null if that name is absent.
        /// </summary>
        public LiquidacionDs.ContratoDataTable TablaContrato
        {
            get
            {
                return (LiquidacionDs.ContratoDataTable)this.dsLiquidacion.Tables["Contrato"];
            }
        }

        /// <summary>
        /// Tabla de las vacaciones tomadas o interrumpidas que se utilizaran
        /// en la liquidacion
        /// </summary>
        public LiquidacionDs.VacacionesTomarDataTable TablaVacacionesTomar
        {
            get
            {
                // By-name lookup of VacacionesTomar in dsLiquidacion.
                return (LiquidacionDs.VacacionesTomarDataTable)this.dsLiquidacion.Tables["VacacionesTomar"];
            }
        }

        /// <summary>
        /// Returns the table named "CargoLista" from dsLiquidacion.
        /// </summary>
        public LiquidacionDs.CargoListaDataTable TablaCargoLista
        {
            get
            {
                return (LiquidacionDs.CargoListaDataTable)this.dsLiquidacion.Tables["CargoLista"];
            }
        }

        /// <summary>
        /// Returns the table named "Sentencia" from dsLiquidacion.
        /// </summary>
        public LiquidacionDs.SentenciaDataTable TablaSentencia
        {
            get
            {
                return (LiquidacionDs.SentenciaDataTable)this.dsLiquidacion.Tables["Sentencia"];
            }
        }

        /// <summary>
        /// Returns the table named "ProcesoAdicional" from dsLiquidacion.
        /// </summary>
        public LiquidacionDs.ProcesoAdicionalDataTable TablaProcesoAdicional
        {
            get
            {
                return (LiquidacionDs.ProcesoAdicionalDataTable)this.dsLiquidacion.Tables["ProcesoAdicional"];
            }
        }

        /// <summary>
        /// Returns the table named "MultiPeriodoLista" from dsLiquidacion.
        /// </summary>
        public LiquidacionDs.MultiPeriodoListaDataTable TablaMultiPeriodoLista
        {
            get
            {
                return (LiquidacionDs.MultiPeriodoListaDataTable)this.dsLiquidacion.Tables["MultiPeriodoLista"];
            }
        }

        /// <summary>
        /// Returns the table named "Periodos" from dsLiquidacion.
        /// </summary>
        public LiquidacionDs.PeriodosDataTable TablaPeriodos
        {
            get
            {
                return (LiquidacionDs.PeriodosDataTable)this.dsLiquidacion.Tables["Periodos"];
            }
        }

        /// <summary>
        /// Returns the table named "NovPeriodicaDias30" from dsLiquidacion.
        /// </summary>
        public LiquidacionDs.NovPeriodicaDias30DataTable TablaNovPeriodicaDias30
        {
            get
            {
                return (LiquidacionDs.NovPeriodicaDias30DataTable)this.dsLiquidacion.Tables["NovPeriodicaDias30"];
            }
        }

        /// <summary>
        /// Returns the table named "ConceptoPagoBeneficio" from dsLiquidacion.
        /// </summary>
        public LiquidacionDs.ConceptoPagoBeneficioDataTable TablaConceptoPagoBeneficio
        {
            get
            {
                return (LiquidacionDs.ConceptoPagoBeneficioDataTable)this.dsLiquidacion.Tables["ConceptoPagoBeneficio"];
            }
        }

        /// <summary>
        /// Returns the table named "VacacionesAplazadasDer" from dsLiquidacion.
        /// </summary>
        public LiquidacionDs.VacacionesAplazadasDerDataTable TablaVacacionesAplazadasDer
        {
            get
            {
                return (LiquidacionDs.VacacionesAplazadasDerDataTable)this.dsLiquidacion.Tables["VacacionesAplazadasDer"];
            }
        }

        /// <summary>
        /// Returns the table named "VacacionesInterrumpidasDer" from dsLiquidacion. Like every
        /// accessor here, it is not cached between calls.
        /// </summary>
        public LiquidacionDs.VacacionesInterrumpidasDerDataTable TablaVacacionesInterrumpidasDer
        {
            get
            {
                return (LiquidacionDs.VacacionesInterrumpidasDerDataTable)this.dsLiquidacion.Tables["VacacionesInterrumpidasDer"];
            }
        }




        #endregion

        #region Funciones

        /// <summary>
        /// Inserta un registro en LiquidacionBase_TCL.
        /// </summary>
        /// <param name="CodNomina">Código de la nómina.</param>
        /// <param name="NumVinculacion">Número de la vinculación.</param>
        /// <param name="VinculacionDet">Detalle de la vinculación.</param>
        /// <param name="FechaIni">Fecha inicial del proceso.</param>
        /// <param name="FechaFin">Fecha final del proceso.</param>
        /// <param name="Estado">Estado del registro.</param>
        public void InsertarLiquidacionBase(string CodNomina, Decimal NumVinculacion,
                                            Decimal VinculacionDet, DateTime FechaIni, DateTime FechaFin, string Estado,
                                            Object TipoCuenta, Object CodBanco, Object NumCuenta, Object Mensaje, Object Obs)
        {
            // Values are bound by parameter name onto the shared prepared command
            // dcInsLiquidacionBase, replacing whatever the previous call left there. The
            // object-typed arguments are passed to Motor.ValorParam exactly as received.
            Motor.ValorParam(dcInsLiquidacionBase, "CodNomina", CodNomina);
            Motor.ValorParam(dcInsLiquidacionBase, "NumVinculacion", NumVinculacion);
            Motor.ValorParam(dcInsLiquidacionBase, "VinculacionDet", VinculacionDet);
            Motor.ValorParam(dcInsLiquidacionBase, "FechaIni", FechaIni);
            Motor.ValorParam(dcInsLiquidacionBase, "FechaFin", FechaFin);
            Motor.ValorParam(dcInsLiquidacionBase, "Estado", Estado);
            Motor.ValorParam(dcInsLiquidacionBase, "TipoCuenta", TipoCuenta);
            Motor.ValorParam(dcInsLiquidacionBase, "CodBanco", CodBanco);
            Motor.ValorParam(dcInsLiquidacionBase, "NumCuenta", NumCuenta);
            Motor.ValorParam(dcInsLiquidacionBase, "Mensaje", Mensaje);
            Motor.ValorParam(dcInsLiquidacionBase, "Obs", Obs);

            // The insert runs before the audit entry is written. If it throws, no audit record is
            // made.
            Motor.EjecutarNoQuery(dcInsLiquidacionBase);

            // Builds the audit text from the same values that were bound. Concatenating a null
            // string adds nothing, so a null TipoCuenta produces "TipoCuenta=, CodBanco=...". The
            // decimals and dates use the current culture's ToString. For example, NumVinculacion
            // 15 gives "NumVinculacion=15".
            string sActual = "CodNomina=" + CodNomina + ", NumVinculacion=" + NumVinculacion.ToString() +
                             ", VinculacionDet=" + VinculacionDet.ToString() + ", FechaIni=" + FechaIni.ToString() + ", FechaFin=" + FechaFin.ToString() +
                             ", Estado=" + Estado + ", TipoCuenta=" + (TipoCuenta != null ? TipoCuenta.ToString() : null) + ", CodBanco=" + (CodBanco != null ? CodBanco.ToString() : null) +
                             ", NumCuenta=" + (NumCuenta != null ? NumCuenta.ToString() : null) + ", Mensaje=" + (Mensaje != null ? Mensaje.ToString() : null) + ", Obs=" + (Obs != null ? Obs.ToString() : null);

            // The audit entry is keyed by NumVinculacion, with the literals "CL",
            // "HistoricoLiquidacion" and action "I". Neither update overload below writes an audit
            // entry.
            Motor.Auditoria.Pista(NumVinculacion, "CL", "HistoricoLiquidacion", "I", sActual);
        }

        /// <summary>
        /// Actualiza un registro en LiquidacionBase_TCL.
        /// </summary>
        /// <param name="CodNomina">Código de la nómina.</param>
        /// <param name="NumVinculacion">Número de la vinculación.</param>
        /// <param name="VinculacionDet">Detalle de la vinculación.</param>
        /// <param name="FechaIni">Fecha inicial del proceso.</param>
        /// <param name="FechaFin">Fecha final del proceso.</param>
        /// <param name="Estado">Estado del registro.</param>
        /// <param name="Contador">Consecutivo para liquidaciones de un mismo período.</param>
        public void ActualizarLiquidacionBase(string CodNomina, Decimal NumVinculacion,
                                              Decimal VinculacionDet, DateTime FechaIni, DateTime FechaFin, string Estado,
                                              Object TipoCuenta, Object CodBanco, Object NumCuenta, decimal Contador)
        {
            // Binds ten values, including Contador, onto the shared dcUpdLiquidacionBase. Contador
            // takes part, so the command can tell apart several rows for the same period. Mensaje
            // and Obs are not bound here, unlike the insert.
            Motor.ValorParam(dcUpdLiquidacionBase, "CodNomina", CodNomina);
            Motor.ValorParam(dcUpdLiquidacionBase, "NumVinculacion", NumVinculacion);
            Motor.ValorParam(dcUpdLiquidacionBase, "VinculacionDet", VinculacionDet);
            Motor.ValorParam(dcUpdLiquidacionBase, "FechaIni", FechaIni);
            Motor.ValorParam(dcUpdLiquidacionBase, "FechaFin", FechaFin);
            Motor.ValorParam(dcUpdLiquidacionBase, "Estado", Estado);
            Motor.ValorParam(dcUpdLiquidacionBase, "TipoCuenta", TipoCuenta);
            Motor.ValorParam(dcUpdLiquidacionBase, "CodBanco", CodBanco);
            Motor.ValorParam(dcUpdLiquidacionBase, "NumCuenta", NumCuenta);
            Motor.ValorParam(dcUpdLiquidacionBase, "Contador", Contador);

            // Runs the update through Motor with no audit call and no check of how many rows were
            // affected.
            Motor.EjecutarNoQuery(dcUpdLiquidacionBase);
        }

        /// <summary>
        /// Actualiza un registro en LiquidacionBase_TCL.
        /// </summary>
        /// <param name="CodNomina">Código de la nómina.</param>
        /// <param name="NumVinculacion">Número de la vinculación.</param>
        /// <param name="VinculacionDet">Detalle de la vinculación.</param>
        /// <param name="Estado">Estado del registro.</param>
        public void ActualizarLiquidacionBase(string CodNomina, Decimal NumVinculacion,
                                              Decimal VinculacionDet, string Estado,
                                              Object TipoCuenta, Object CodBanco, Object NumCuenta, decimal Contador)
        {
            // This overload binds no FechaIni or FechaFin, only eight values, and runs the
            // separate command dcUpdLiquidacionBase2. Callers choose it when the period dates are
            // not being supplied.
            Motor.ValorParam(dcUpdLiquidacionBase2, "CodNomina", CodNomina);
            Motor.ValorParam(dcUpdLiquidacionBase2, "NumVinculacion", NumVinculacion);
            Motor.ValorParam(dcUpdLiquidacionBase2, "VinculacionDet", VinculacionDet);
            Motor.ValorParam(dcUpdLiquidacionBase2, "Estado", Estado);
            Motor.ValorParam(dcUpdLiquidacionBase2, "TipoCuenta", TipoCuenta);
            Motor.ValorParam(dcUpdLiquidacionBase2, "CodBanco", CodBanco);
            Motor.ValorParam(dcUpdLiquidacionBase2, "NumCuenta", NumCuenta);
            Motor.ValorParam(dcUpdLiquidacionBase2, "Contador", Contador);

            // Executed through Motor like the first overload, again with no audit entry.
            Motor.EjecutarNoQuery(dcUpdLiquidacionBase2);
        }


        /// <summary>
        /// Obtiene el contador de la tabla LiquidacionBase_TCL,
        /// primero comprueba si existe el registro para obtener el contador, de lo contrario retorna 0.
        /// </summary>
        /// <param name="CodNomina">Código de la nómina.</param>
        /// <param name="NumVinculacion">Número de la vinculación.</param>
        /// <param name="Fechado">Fecha del último consecutivo.</param>
        /// <param name="FechaSistema">Fecha de la última consulta para el consecutivo.</param>
        /// <returns>Contador.</returns>
        public decimal ContadorLiquidacionBase(string CodNomina, decimal NumVinculacion, ref DateTime Fechado, ref DateTime FechaSistema)
        {
            // Both flags start from their "no row" values. A missing record therefore yields 0 and
            // leaves the ref dates as the caller passed them.
            decimal Resultado = 0;
            bool bExiste = false;

            Motor.ValorParam(dcSelContadorLiquidacionBase, "CodNomina", CodNomina);
            Motor.ValorParam(dcSelContadorLiquidacionBase, "NumVinculacion", NumVinculacion);

            // The connection is opened explicitly because the reader needs an open connection. The
            // finally block closes it even if the reader or a cast throws. The method expects cnBD
            // to be closed on entry.
            cnBD.Open();
            try
            {
                using (IDataReader dr = Motor.CrearDataReader(dcSelContadorLiquidacionBase))
                {
                    // Only the first row is read. Any further rows the query returns are ignored.
                    if (dr.Read())
                    {
                        // Direct casts: each of the three columns must be non-null and of the cast
                        // type, or the cast throws InvalidCastException. The ref dates are
                        // overwritten only when a row exists.
                        Fechado = (DateTime)dr["Fechado"];
                        FechaSistema = (DateTime)dr["FechaSistema"];
                        Resultado = (decimal)dr["Contador"];
                        bExiste = true;
                    }
                    dr.Close();
                }
            }
            finally
            {
                cnBD.Close();
            }

            // For example, with no matching row, Fechado and FechaSistema keep the caller's values
            // and the method returns 0. With a row whose Contador is 3, it returns 3 along with
            // that row's two dates.
            if (!bExiste)
            {
                Resultado = 0;
            }

            return Resultado;
        }

        /// <summary>
        /// Obtiene el indice del detalle de la vinculación 
        /// </summary>
        /// <param name="CodNomina">Código de la nómina.</param>
        /// <param name="NumVinculacion">Número de la vinculación.</param>
        /// <returns>Detalle de la vinculación.</returns>
        public decimal ObtenerVinculacionDet(string CodNomina, decimal NumVinculacion)
        {
            // Same read-one-row pattern as ContadorLiquidacionBase. A return of 0 means no row was
            // found, or a row whose VinculacionDet is 0; the caller cannot tell the two apart.
            decimal Resultado = 0;
            bool bExiste = false;

            Motor.ValorParam(dcSelVinculacionDet, "CodNomina", CodNomina);
            Motor.ValorParam(dcSelVinculacionDet, "NumVinculacion", NumVinculacion);

            // Opens cnBD for the reader and closes it in finally, so the connection is closed
            // again whether the read succeeds or throws.
            cnBD.Open();
            try
            {
                using (IDataReader dr = Motor.CrearDataReader(dcSelVinculacionDet))
                {
                    if (dr.Read())
                    {
                        // A DBNull VinculacionDet makes this cast throw. Only the first row's
                        // value is used.
                        Resultado = (decimal)dr["VinculacionDet"];
                        bExiste = true;
                    }
                    dr.Close();
                }
            }
            finally
            {
                cnBD.Close();
            }

            if (!bExiste)
            {
                Resultado = 0;
            }

            return Resultado;
        }

        /// <summary>
        /// Carga la formulación de los conceptos.
        /// </summary>
        /// <param name="CodEsquema">Código del esquema.</param>
        /// <param name="CodConceptoGrupo">Código del grupo de conceptos.</param>
        public void CargarFormulacion(decimal CodEsquema, string CodConceptoGrupo)
        {
            // A new command on cnBD is created for each call and assigned to the field. The
            // finally block disposes it, so after the call the field refers to an already disposed
            // command.
            this.dcCargarFormulacion = Motor.CrearCommand(this.cnBD);
            try
            {
                //se crea el comando y se carga en la tabla de formulas

                this.dcCargarFormulacion.CommandText = "Select F.CodConcepto,F.Formula,PrioridadDescuento,TipoConcepto,Prioridad, C.FuncionNovedad, (CASE WHEN CC.CODCONCEPTO IS NOT NULL THEN 1 ELSE 0 END)REDONDEO, tiporetact, C.DESCUENTOLIBRANZATIPO from Formula_TCL F,EsquemaFormulaGrupo_TCL EFG,Concepto_TCL C LEFT JOIN COLECCIONCONCEPTO_TCL CC ON CC.CODCONCEPTO=C.CODCONCEPTO AND CC.CODCOLECCION='CONLIQDECIMAL',ConceptoGrupoDet_TCL CGD where F.CodFormulaGrupo = EFG.CodFormulaGrupo and C.CodConcepto = F.CodConcepto and C.CodConcepto = CGD.CodConcepto and C.Activo='S'  and EFG.CodEsquema=" + Motor.CrearParam(this.dcCargarFormulacion, "CodEsquema") + " and CodConceptoGrupo=" + Motor.CrearParam(this.dcCargarFormulacion, "CodConceptoGrupo") + " order by F.Prioridad";
                Motor.ValorParam(this.dcCargarFormulacion, "CodEsquema", CodEsquema);
                Motor.ValorParam(this.dcCargarFormulacion, "CodConceptoGrupo", CodConceptoGrupo);
                // Motor.CargarDatos fills the shared Formulacion table of dsFormula with the
                // result. The F.Prioridad ordering of the query is the order in which the rows
                // arrive.
                Motor.CargarDatos(this.TablaFormulacion, this.dcCargarFormulacion);
                // Records which concept group the Formulacion table was last loaded for. The cache
                // overload below sets the same field.
                this.sFormulacionCodConceptoGrupo = CodConceptoGrupo;
            }
            finally
            {
                this.dcCargarFormulacion.Dispose();
            }
        }

        /// <summary>
        /// Carga la formulación de los conceptos.
        /// </summary>
        /// <param name="CodConceptoGrupo">Código del grupo de conceptos.</param>
        public void CargarFormulacion(string CodConceptoGrupo)
        {
            // Same lifecycle as the schema overload: a fresh command that is disposed in finally.
            this.dcCargarFormulacion = Motor.CrearCommand(this.cnBD);
            try
            {
                //se crea el comando y se carga en la tabla de formulas

                this.dcCargarFormulacion.CommandText = "Select F.CodConcepto,F.Formula,PrioridadDescuento,TipoConcepto,Prioridad, tiporetact from Formula_TCL F,Concepto_TCL C,ConceptoGrupoDet_TCL CGD where C.CodConcepto = F.CodConcepto and C.CodConcepto = CGD.CodConcepto and C.Activo='S'  and CodConceptoGrupo=" + Motor.CrearParam(this.dcCargarFormulacion, "CodConceptoGrupo") + " order by F.Prioridad";
                Motor.ValorParam(this.dcCargarFormulacion, "CodConceptoGrupo", CodConceptoGrupo);
                Motor.CargarDatos(this.TablaFormulacion, this.dcCargarFormulacion);
                // Stores the concept group, as the schema overload does.
                this.sFormulacionCodConceptoGrupo = CodConceptoGrupo;
            }
            finally
            {
                this.dcCargarFormulacion.Dispose();
            }
        }

        /// <summary>
        /// Carga la formulación de los conceptos.
        /// </summary>
        /// <param name="CondicionAdicional">Condición adicional para la consulta.</param>
        /// <param name="CodEsquema">Código del esquema.</param>
        public void CargarFormulacion(string CondicionAdicional, decimal CodEsquema)
        {
            // Fresh command per call, disposed in finally like the other loaders.
            this.dcCargarFormulacion = Motor.CrearCommand(this.cnBD);
            try
            {
                //se crea el comando y se carga en la tabla de formulas

                this.dcCargarFormulacion.CommandText = "Select F.CodConcepto,F.ClaseConcepto,F.Formula,PrioridadDescuento,C.TipoConcepto,TipoRetAct,Prioridad from Formula_TCL F,EsquemaFormulaGrupo_TCL EFG,Concepto_TCL C where F.CodFormulaGrupo = EFG.CodFormulaGrupo and C.CodConcepto = F.CodConcepto and EFG.CodEsquema=" + Motor.CrearParam(this.dcCargarFormulacion, "CodEsquema") + CondicionAdicional + " order by F.Prioridad";
                Motor.ValorParam(this.dcCargarFormulacion, "CodEsquema", CodEsquema);
                // Unlike the other overloads, this one leaves sFormulacionCodConceptoGrupo
                // unchanged, so the field keeps whatever group was loaded before.
                Motor.CargarDatos(this.TablaFormulacion, this.dcCargarFormulacion);
            }
            finally
            {
                this.dcCargarFormulacion.Dispose();
            }
        }

        /// <summary>
        /// Refills Formulacion from an in-memory table instead of the database, with no connection
        /// or command involved. CodConceptoGrupo defaults to an empty string when omitted.
        /// </summary>
        public void CargarFormulacion(FormulaLiqDs.FormulacionDataTable dtFormulacionCache, string CodConceptoGrupo = "")
        {
            // The table is cleared first so that no rows from an earlier load remain mixed with
            // the cached ones. If dtFormulacionCache is null, the next line throws and leaves the
            // table empty.
            this.dsFormula.Tables["Formulacion"].Clear();
            // CreateDataReader reads the cache's current rows without altering the cache. Load
            // then adds them to the emptied table.
            this.dsFormula.Tables["Formulacion"].Load(dtFormulacionCache.CreateDataReader());
            // Records the group passed in, which may be the empty default, in the same field the
            // database loaders set.
            sFormulacionCodConceptoGrupo = CodConceptoGrupo;
        }

        #endregion


    }//Fin clase LiquidacionBD.
}
