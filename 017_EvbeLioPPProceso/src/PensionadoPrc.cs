/*
 * Manages pension links (vinculaciones) keyed by NumVinculacion. Simple inserts, updates, deletes
 * and reads pass straight to PensionadoBD. SuspenderPension, ActivarPension and RetirarPension
 * register a novelty and can confirm it inside the payroll schedule. The first two then re-project
 * the monthly amounts of newer detail records through ProyectarMesada, and all three clear the
 * pensioner's mark, saving a failure of that last payroll step as the pensioner's last error.
 * SeleccionarMesadaCalculada rebuilds yearly increase rows from dated percentage or value tables,
 * with extra steps for shared pensions. Email methods fill stored templates from a model's
 * properties, and static ObtenerMotor* methods build Motors for other schemas from stored
 * connection records.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.BD;
using EvbeLio.PE.Modelo;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.PE.BD;
using EvbeLio.FM.Modelo;
using EvbeLio.FM.BD;
using EVROLIN.HG.Comun;
using Empleado_MPP = FendaNo.Modelo.Particular.FM.Empleado_MPP;
using Novedad_MFM = FendaNo.Modelo.FM.Novedad_MFM;
using PensionAsignacionDet_MPE = FendaNo.Modelo.PE.PensionAsignacionDet_MPE;
using Pensionado_MPP = FendaNo.Modelo.Pensionado.Pensionado_MPP;
using PrestacionPension_MPE = FendaNo.Modelo.PE.PrestacionPension_MPE;
using Prestacion_MPE = FendaNo.Modelo.PE.Prestacion_MPE;
using PrestacionInfo_MPE = FendaNo.Modelo.PE.PrestacionInfo_MPE;

using ConexionBD = EvbeLio.FM.BD.ConexionBD;
namespace EvbeLio.PP.Proceso
{
	/// <summary>
	/// Process-layer class over PensionadoBD. It works through the inherited Motor property and
	/// overrides Dispose, so it is meant to be used inside using blocks, the same way this file
	/// wraps the other *Prc classes it calls.
	/// </summary>
	public class PensionadoPrc : BasePrc
	{
		/// <summary>
		/// Shared accessor created in the constructor. Insertar, ActualizarCompartida, Actualizar,
		/// Borrar, EraseAumentoMesada, the Seleccionar* table readers and
		/// EliminarLiquidacionesNominaEnProceso use it. Several methods declare a local with the
		/// same name, which hides this field inside those methods.
		/// </summary>
		private PensionadoBD bdPensionado;
		/// <summary>
		/// Increment type read from the database at the start of SeleccionarMesadaCalculada and
		/// used within that same call. The branches there handle "E", "I" and "M"; any other value
		/// leaves the returned amount at 0.
		/// </summary>
		private string IncrementoTipo { get; set; }

		public PensionadoPrc(Motor MotorBD)
			: base(MotorBD)
		{
            // The accessor gets the same Motor the caller handed to the base class.
            bdPensionado = new PensionadoBD(MotorBD);
		}

		/// <summary>
		/// The shared accessor is released only when called with disposing true. The field is set
		/// to null on both paths, so the pass-through methods that use it cannot run after
		/// disposal.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				bdPensionado.Dispose();
			}
			bdPensionado = null;

			// Base cleanup runs last, after this class has dropped its own accessor.
			base.Dispose(disposing);
		}

		public static bool EsEsquemaPensionado(Motor motor)
		{
			// True only when configuration 6425 reads "S". "N" is the default value passed to
			// LeerConfiguracion.
			return motor.LeerConfiguracion(6425, "N") == "S";
		}

		#region Métodos
		
		/// <summary>
		/// Forwards every value unchanged to PensionadoBD.Insertar. The object-typed parameters can
		/// carry DBNull.Value for empty database fields.
		/// </summary>
		public void Insertar(decimal CodEmpleado, decimal NumVinculacion, decimal CodPensionTipo, decimal CodPensionadoTipo, string EsCompartida, object CodCausante, object CodActoAdministrativo, object FechaActoAdministrativo, object NumeroActoAdministrativo, string Porcentaje, object ValorMesadaInicial, object ValorInicial, object ValorActual, object FechaStatus, object Resolucion, object FechaEfectividad, object FechaIniNovedad)
		{
			bdPensionado.Insertar(CodEmpleado,NumVinculacion,CodPensionTipo,CodPensionadoTipo,EsCompartida,CodCausante,CodActoAdministrativo,FechaActoAdministrativo,NumeroActoAdministrativo,Porcentaje,ValorMesadaInicial,ValorInicial,ValorActual,FechaStatus,Resolucion,FechaEfectividad,FechaIniNovedad);
		}
        
        /// <summary>
        /// Records a new basic value for a shared pension detail. It loads the existing detail row
        /// and sets up an IncrementoRetroActivoPrc from that row, using the caller's ValorBasico
        /// and FechaIni. It then generates the retroactive amounts for the shared case and
        /// refreshes the observation on the increase rows with action "R".
        /// </summary>
        public void InsertarDetalleCompartido(decimal CodEmpleado, decimal NumVinculacion, decimal VinculacionDet, decimal ValorBasico, DateTime FechaIni)
        {
            // Both helpers are disposed when the method ends, including when an exception leaves
            // it.
            using (IncrementoRetroActivoPrc prc = new IncrementoRetroActivoPrc(Motor))
            using (VinculacionDetBD bdVinculacionDet = new VinculacionDetBD(Motor))
            {
                // Seleccionar fills the accessor's DataSource, which the next line reads back as
                // the typed detail table.
                bdVinculacionDet.Seleccionar(NumVinculacion, VinculacionDet);
                VinculacionDetDs.VinculacionDet_TPPDataTable dt = (VinculacionDetDs.VinculacionDet_TPPDataTable)bdVinculacionDet.DataSource;
                // Only a single matching row is processed. Zero or several rows end the method
                // without writing anything.
                if (dt.Rows.Count == 1)
                {
                    VinculacionDetDs.VinculacionDet_TPPRow dr = (VinculacionDetDs.VinculacionDet_TPPRow)dt.Rows[0];
                    // Nullable columns are turned into DBNull.Value so they can go to
                    // IniciarValores as database parameter values. Non-nullable columns are read
                    // straight from the row in the call below.
                    object FechaFin = dr.IsFechaFinNull() ? (object)DBNull.Value : dr.FechaFin;
                    object CodAreaEducativa = dr.IsCodAreaEducativaNull() ? (object)DBNull.Value : dr.CodAreaEducativa;
                    object CodAreaEducativaTecnica = dr.IsCodAreaEducativaTecnicaNull() ? (object)DBNull.Value : dr.CodAreaEducativaTecnica;
                    object CodNivelEducacion = dr.IsCodNivelEducacionNull() ? (object)DBNull.Value : dr.CodNivelEducacion;
                    object CodNivelDicta = dr.IsCodNivelDictaNull() ? (object)DBNull.Value : dr.CodNivelDicta;
                    object CodEncargo = dr.IsCodEncargoNull() ? (object)DBNull.Value : dr.CodEncargo;
                    object Obs = dr.IsObsNull() ? (object)DBNull.Value : dr.Obs;
                    object RefNumVinculacion = dr.IsRefNumVinculacionNull() ? (object)DBNull.Value : dr.RefNumVinculacion;
                    object RefVinculacionDet = dr.IsRefVinculacionDetNull() ? (object)DBNull.Value : dr.RefVinculacionDet;
                    object GradoEncargo = dr.IsGradoEncargoNull() ? (object)DBNull.Value : dr.GradoEncargo;
                    object OtraAreaEducativaTecnica = dr.IsOtraAreaEducativaTecnicaNull() ? (object)DBNull.Value : dr.OtraAreaEducativaTecnica;
                    object CodDependenciaEncargo = dr.IsCodDependenciaEncargoNull() ? (object)DBNull.Value : dr.CodDependenciaEncargo;
                    object CodCentroCostoEncargo = dr.IsCodCentroCostoEncargoNull() ? (object)DBNull.Value : dr.CodCentroCostoEncargo;
                    object CodOcurrencia = dr.IsCodOcurrenciaNull() ? (object)DBNull.Value : dr.CodOcurrencia;
                    object CodOcurrenciaRef = dr.IsCodOcurrenciaRefNull() ? (object)DBNull.Value : dr.CodOcurrenciaRef;
                    object CodPosicion = dr.IsCodPosicionNull() ? (object)DBNull.Value : dr.CodPosicion;

                    // Holds the same value as FechaFin. It is kept as a separate variable for the
                    // GenerarRetroActivoCompartida call.
                    object FechaFin2 = !dr.IsFechaFinNull() ? dr.FechaFin : DBNull.Value;

                    /*Actualiza mesadas futuras con un registro de aumentos*/
                    string TipoIncre = Motor.LeerConfiguracion(6541, string.Empty).ToString();

                    // The increase novelty code comes from configuration 6541. When it is blank
                    // the method throws before IniciarValores, so nothing has been written yet.
                    if (string.IsNullOrWhiteSpace(TipoIncre))
                        throw new ApplicationException("El código de novedad correspondiente a cambio de sueldo para llenado a tabla AumentoMesada_tpp no se encuentra parametrizado.");

                    // Loads the row into the retroactive process, putting the caller's FechaIni
                    // and ValorBasico in place of the stored start date and basic. decimal.Parse
                    // throws FormatException if the configured novelty code is not numeric.
                    prc.IniciarValores(dr.CodEmpleado,
                                      dr.VinculacionDet,
                                      dr.NumVinculacion,
                                      FechaIni,
                                      (FechaFin),
                                      dr.CodEsquema,
                                      dr.CodCargoEmpresa,
                                      dr.CodNivelContratacion,
                                      dr.CodFrecuencia,
                                      dr.CodDedicacionLaboral,
                                      dr.CodCentroCosto,
                                      ValorBasico,
                                      dr.CodTurno,
                                      dr.CodSituacionLaboral,
                                      CodEncargo,
                                      0,
                                      dr.CodGrupoRiesgo,
                                      dr.CodSucursal,
                                      dr.CodDependencia,
                                      dr.ManejaPuntos,
                                      decimal.Parse(TipoIncre),
                                      dr.CodArea,
                                      dr.CodCiudadUbicacionLaboral,
                                      dr.TipoReg,
                                      RefNumVinculacion,
                                      dr.RealVinculacionDet,
                                      RefVinculacionDet,
                                      CodAreaEducativa,
                                      CodAreaEducativaTecnica,
                                      CodNivelEducacion,
                                      CodNivelDicta,
                                      dr.CodVinculacionTipo,
                                      Obs,
                                      1,
                                      FechaIni,
                                      string.Empty,
                                      dr.Usuario,
                                      dr.HorasTrab,
                                      dr.Grado,
                                      GradoEncargo,
                                      "11",
                                      OtraAreaEducativaTecnica,
                                      CodDependenciaEncargo,
                                      CodCentroCostoEncargo,
                                      CodOcurrencia,
                                      CodOcurrenciaRef,
                                      CodPosicion,
                                      false);

                    // Called on the same instance after IniciarValores. It covers the detail from
                    // its stored start date and end date up to the new FechaIni, and the detail
                    // number is passed twice.
                    prc.GenerarRetroActivoCompartida(NumVinculacion,
                                            VinculacionDet,
                                            dr.FechaIni,
                                            FechaFin2,
                                            VinculacionDet,
                                            FechaIni);

                    // Once the retroactive rows exist, their observation text is rebuilt from the
                    // row's situation code and stored with action type "R".
                    using (VinculacionDetPrc objVDet = new VinculacionDetPrc(Motor))
                    {
                        string obs = objVDet.ObtenerAumentoObs(decimal.Parse(dr.CodSituacionLaboral.ToString()));
                        objVDet.ActualizarAumentoMesadaObs(decimal.Parse(dr.CodEmpleado.ToString()), obs, dr.NumVinculacion, "R");
                    }
                }
            }
        }

		/// <summary>
		/// Forwards the new basic and start date of a shared pension to the shared accessor.
		/// </summary>
		public void ActualizarCompartida(decimal CodEmpleado,decimal NumVinculacion,DateTime FechaIni,decimal Basico)
		{
			bdPensionado.ActualizarCompartida(CodEmpleado,NumVinculacion,FechaIni,Basico);
		}

		/// <summary>
		/// Update counterpart of Insertar, with the same parameter list and the same plain
		/// forwarding.
		/// </summary>
		public void Actualizar(decimal CodEmpleado,decimal NumVinculacion,decimal CodPensionTipo,decimal CodPensionadoTipo,string EsCompartida,object CodCausante,object CodActoAdministrativo,object FechaActoAdministrativo,object NumeroActoAdministrativo,string Porcentaje,object ValorMesadaInicial,object ValorInicial,object ValorActual,object FechaStatus,object Resolucion,object FechaEfectividad,object FechaIniNovedad)
		{
			bdPensionado.Actualizar(CodEmpleado,NumVinculacion,CodPensionTipo,CodPensionadoTipo,EsCompartida,CodCausante,CodActoAdministrativo,FechaActoAdministrativo,NumeroActoAdministrativo,Porcentaje,ValorMesadaInicial,ValorInicial,ValorActual,FechaStatus,Resolucion,FechaEfectividad,FechaIniNovedad);
		}

		/// <summary>
		/// Deletes by link number alone; no employee code is involved.
		/// </summary>
		public void Borrar(decimal NumVinculacion)
		{
			bdPensionado.Borrar(NumVinculacion);
		}

		/// <summary>
		/// Removes a link's increase rows for one action type. SeleccionarMesadaCalculada calls it
		/// before inserting its recalculated rows.
		/// </summary>
		public void EraseAumentoMesada(decimal CodEmpleado, decimal NumVinculacion, string AccionTipo)
		{
			bdPensionado.EraseAumentoMesada(CodEmpleado, NumVinculacion, AccionTipo);
		}

		/// <summary>
		/// Reads one link for editing and insists on exactly one row. Zero or several rows throw,
		/// with the count in the message, so callers can rely on Rows[0].
		/// </summary>
		public PensionadoDS.Pensionado_TPPDataTable Seleccionar(decimal NumVinculacion)
		{
			// Fills the shared accessor's DataSource, which is read back as the typed pensioner
			// table.
			bdPensionado.Seleccionar(NumVinculacion);
			PensionadoDS.Pensionado_TPPDataTable dt = (PensionadoDS.Pensionado_TPPDataTable)bdPensionado.DataSource;
			if (dt.Rows.Count != 1)
				throw new ApplicationException("No se puede editar. Registros leidos=" + dt.Rows.Count.ToString());
			return dt;
		}

		/// <summary>
		/// Unlike Seleccionar, this returns the table with no row-count check, so it may be empty.
		/// </summary>
		public PensionadoDS.Pensionado_TPPDataTable SeleccionarXEmpleado(decimal Codempleado)
		{
			bdPensionado.SeleccionarXEmpleado(Codempleado);
			PensionadoDS.Pensionado_TPPDataTable dt = (PensionadoDS.Pensionado_TPPDataTable)bdPensionado.DataSource;
			return dt;
		}

		/// <summary>
		/// Same as SeleccionarXEmpleado but narrowed to one link, again with no row-count check.
		/// </summary>
		public PensionadoDS.Pensionado_TPPDataTable SeleccionarXVinculacion(decimal Codempleado, decimal NumVinculacion)
		{
			bdPensionado.SeleccionarXVinculacion(Codempleado, NumVinculacion);
			PensionadoDS.Pensionado_TPPDataTable dt = (PensionadoDS.Pensionado_TPPDataTable)bdPensionado.DataSource;
			return dt;
		}


		#endregion

        #region Suspender

        /// <summary>
        /// Suspends a pension. It validates the situation against a configured list and registers
        /// an unconfirmed novelty with action 1. When confirmarRegistro is true it also checks the
        /// schedule, confirms the novelty, re-projects the monthly amount of detail records newer
        /// than those that existed at the start, and clears the pensioner's mark. With
        /// confirmarRegistro false it stops after the unconfirmed novelty.
        /// </summary>
        public void SuspenderPension(decimal numVinculacion, DateTime fechaIni, decimal codSituacionLaboral, decimal codVinculacionNovedad, string obs, bool confirmarRegistro)
        {
            // This local accessor hides the bdPensionado field for the whole method. It and the
            // utility accessor are disposed when the method ends.
            using (PensionadoBD bdPensionado = new PensionadoBD(Motor))
            using (UtilHGBD bdHGUtil = new UtilHGBD(Motor))
            {
                // si la situación laboral ingresada está en una de las configuradas, se obtiene la novedad de retiro parametrizada en BD
                List<decimal> simSusEmpleCodSituacionLaboralLista = Motor.LeerConfiguracion2("NOVSUS_SILAB_RETHOS", "0").Split(',').Select(decimal.Parse).ToList();
                // The NOVSUS_SILAB_RETHOS list (comma-separated, default "0") is parsed with
                // decimal.Parse, so a blank or non-numeric entry throws FormatException. For a
                // listed situation, alias CODTITUASUSPEN must map the situation to something other
                // than "0", the default passed to LeerEscalar; otherwise the suspension is
                // refused.
                if (simSusEmpleCodSituacionLaboralLista.Contains(codSituacionLaboral))
                {
                    string consulta = Motor.LeerEscalar(string.Format("SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = {0} AND CODENTRADA = {1}", Motor.Sql.Cadena("CODTITUASUSPEN"), codSituacionLaboral), "0").ToString();
                    if (consulta == "0")
                        throw new ApplicationException("Para esta situación laboral no hay configurado una novedad de retiro, por favor cree el registro para el alias CODTITUASUSPEN.");
                }

                // se obtiene la ultima novedad de la vinculación de pension
                List<VinculacionDet_MPP> listaVinculacionDet = bdPensionado.SeleccionarVinculacionDetLista(numVinculacion);
                // Highest detail number before the new novelty is added; Max throws
                // InvalidOperationException on an empty list. The recalculation loop later skips
                // every detail at or below this number, so it only touches records added after
                // this point.
                decimal ultimoVinculacionDet = listaVinculacionDet.Max(x => x.VINCULACIONDET);

                // se obtiene el ultimo registro de la vinculación de pensión por seguridad para obtener la recencia del mismo, es el que se va a incrementar
                VinculacionDet_MPP ultimaVinculacionDet = bdPensionado.SeleccionarUltimaVinculacionDet(numVinculacion);

                // se calcula la fecha inicial del incremento por recencia
                DateTime nuevaFechaIni = bdHGUtil.FrecuenciaFechaIni(ultimaVinculacionDet.CODFRECUENCIA);
                //si es un aumento y esta(fechaIniAplicarMesada) en la fecha de aplicación de mesada se hace(nuevaFechaIni)

                #region Adición empleado

                var codNovedadAumentoActual = SeleccionarPensionadoAccionXTipo(9)?.FirstOrDefault();

                // When the first configured action of type 9 has the same situation code as this
                // suspension, the novelty starts at the current period start instead of the
                // requested date. With no such action the null-conditional gives null, the
                // comparison is false and fechaIni is kept.
                if (codNovedadAumentoActual?.CODSITUACIONLABORAL == codSituacionLaboral)
                    fechaIni = nuevaFechaIni;

                #endregion

                // se obtiene el origen de la novedad a crear
                decimal origen = ObtenerOrigen(numVinculacion, fechaIni, 15);

                // se procede a registrar la novedad
                decimal nuevaVinculacionDet = bdPensionado.NovedadPensionNoConfirmada(numVinculacion, codSituacionLaboral, codVinculacionNovedad, fechaIni, nuevaFechaIni, obs, decimal.One, origen);

                if (confirmarRegistro)
                {
                    // se comprueba si se está dentro del pazo máximo para confirmar la novedad
                    EstadoCronograma estadoPlazo = bdHGUtil.CronogramaNovedad(enumNovedadTipo.NovedadPension3Suspension);
                    // Outside the current schedule the method throws after the unconfirmed novelty
                    // has already been stored, so that novelty stays registered but unconfirmed.
                    if (!estadoPlazo.ObtenerEstado())
                        throw new ApplicationException("No se puede confirmar esta novedad debido a que se encuentra por fuera del cronograma actual");

                    // se procede a confirmar la modificación
                    using (Confirmar confirmarPrc = new Confirmar(Motor))
                    {
                        // Confirms the detail just registered. The recalculation below re-reads
                        // the detail list, so it sees the state this call leaves.
                        confirmarPrc.Ejecutar(numVinculacion, nuevaVinculacionDet);
                    }

                    #region Se recalcula la mesada de todas las vinculaciones del detalle de la liquidación

                    try
                    {
                        listaVinculacionDet = bdPensionado.SeleccionarVinculacionDetLista(numVinculacion);// se consulta nuevamente los detalles de la vinculación

                        // The base record for the projection is the last detail, in list order,
                        // that starts at least one day before fechaIni. For a fechaIni on the 10th
                        // of a month it accepts details starting on the 9th or earlier.
                        // FECHAINI.Value throws if a detail has no start date.
                        var ultimaVinculacionDetAntFecha = listaVinculacionDet?.LastOrDefault(x => x.FECHAINI.Value <= fechaIni.AddDays(-1));

                        if (ultimaVinculacionDetAntFecha == null)
                        {
                            //si no hay registros antes de esa fecha ,debo buscar los siguientes mas proximos
                            ultimaVinculacionDetAntFecha = listaVinculacionDet?.LastOrDefault(x => x.FECHAINI.Value <= fechaIni);

                            // The fallback also accepts a detail starting on fechaIni itself. If
                            // none qualifies either, the recalculation fails and the wrapper below
                            // reports it.
                            if (ultimaVinculacionDetAntFecha == null)
                                throw new ApplicationException("No fue posible cargar la ultima novedad de planta a la fecha de corte para la actualización de mesadas");
                        }

                        // Candidates are details starting on or after fechaIni. Among them, the
                        // number check on the next line keeps only the ones created after the
                        // snapshot.
                        foreach (var vDet in listaVinculacionDet.Where(x => x.FECHAINI.Value >= fechaIni))
                        {
                            if (vDet.VINCULACIONDET <= ultimoVinculacionDet) continue; //si el detalle de liquidación es diferente a la que se creó anteriormente, omite la iteración para crear la nueva novedad
                            // Projects the base record's basic from its start year to the
                            // candidate's start year, by minimum-wage jumps or IPC compounding as
                            // ProyectarMesada decides.
                            decimal mesadaInicial = ProyectarMesada(ultimaVinculacionDetAntFecha.FECHAINI.Value, ultimaVinculacionDetAntFecha.BASICO, ultimaVinculacionDetAntFecha.CODESQUEMA, vDet.FECHAINI.Value);

                            //Proyecta la mesada del pensionado para las vigencias posteriores
                            bdPensionado.ActualizarMesada(numVinculacion, vDet.VINCULACIONDET, mesadaInicial, nuevaFechaIni);
                        }
                    }
                    catch (Exception exRecalculoMesada)
                    {
                        // Any failure in the recalculation is rethrown as ApplicationException
                        // with this prefix. The confirmation done above is not reverted here.
                        string mensaje = UtilHGPrc.ObtenerCadenaMensajeException(exRecalculoMesada);
                        throw new ApplicationException("Error actualizando mesada de la suspensión. " + mensaje);
                    }

                    #endregion

                    #region Se normaliza el ingreso a la nómina

                    try
                    {
                        // Clears the pensioner's mark for action 1. A failure here is not rethrown
                        // but saved as the last error, so the caller sees the suspension as
                        // finished.
                        bdPensionado.QuitarMarcaPensionado(numVinculacion, decimal.One);
                    }
                    catch (Exception ex)
                    {
                        // The message flattened from the whole exception chain is what gets stored
                        // on the link.
                        string mensaje = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                        bdPensionado.ActualizarUltimoErrorPensionado(numVinculacion, mensaje);
                    }

                    #endregion
                }
            }
        }

        #endregion

        #region Activar

        /// <summary>
        /// Activates a pension with the same flow as SuspenderPension, without the situation-list
        /// check and the action-9 date adjustment. It uses action 2. Instead of a single amount
        /// update, each new detail gets per-year amounts normalised through NormalizarMesadas.
        /// </summary>
        public void ActivarPension(decimal numVinculacion, DateTime fechaIni, decimal codSituacionLaboral, decimal codNovedadVinculacion, string obs, bool confirmarRegistro)
        {
            using (PensionadoBD bdPensionado = new PensionadoBD(Motor))
            using (UtilHGBD bdHGUtil = new UtilHGBD(Motor))
            {
                // se obtiene la ultima novedad de la vinculación de pension
                List<VinculacionDet_MPP> listaVinculacionDet = bdPensionado.SeleccionarVinculacionDetLista(numVinculacion);
                // Captured before registering, so the loop below can tell which details are new;
                // Max throws on an empty list.
                decimal ultimoVinculacionDet = listaVinculacionDet.Max(x => x.VINCULACIONDET);
                // se obtiene el ultimo registro de la vinculación de pensión por seguridad para obtener la recencia del mismo, es el que se va a incrementar
                VinculacionDet_MPP ultimaVinculacionDet = bdPensionado.SeleccionarUltimaVinculacionDet(numVinculacion);
                // se calcula la fecha inicial del incremento por recencia
                DateTime nuevaFechaIni = bdHGUtil.FrecuenciaFechaIni(ultimaVinculacionDet.CODFRECUENCIA);
                // se obtiene el origen de la novedad a crear
                decimal origen = ObtenerOrigen(numVinculacion, fechaIni, 15);
                // se procede a registrar la novedad
                decimal nuevaVinculacionDet = bdPensionado.NovedadPensionNoConfirmada(numVinculacion, codSituacionLaboral, codNovedadVinculacion, fechaIni, nuevaFechaIni, obs, 2, origen);

                if (confirmarRegistro)
                {
                    // se comprueba si se está dentro del plazo máximo para confirmar la novedad
                    EstadoCronograma estadoPlazo = bdHGUtil.CronogramaNovedad(enumNovedadTipo.NovedadPension3Suspension);
                    // The schedule checked is NovedadPension3Suspension, the same type
                    // SuspenderPension checks. Outside it, the unconfirmed novelty stays stored
                    // and the method throws.
                    if (!estadoPlazo.ObtenerEstado())
                        throw new ApplicationException("No se puede confirmar esta novedad debido a que se encuentra por fuera del cronograma actual");

                    // se procede a confirmar la modificación
                    using (Confirmar confirmarPrc = new Confirmar(Motor))
                    {
                        // Confirms the registered detail before the amounts are rebuilt from the
                        // re-read list.
                        confirmarPrc.Ejecutar(numVinculacion, nuevaVinculacionDet);
                    }

                    #region Se recalcula la mesada de todas las vinculaciones del detalle de la liquidación

                    try
                    {
                        listaVinculacionDet = bdPensionado.SeleccionarVinculacionDetLista(numVinculacion);// se consulta nuevamente los detalles de la vinculación

                        // The base record is the last detail in list order starting no later than
                        // the day before fechaIni. The fallback below also accepts a detail
                        // starting on fechaIni itself.
                        var ultimaVinculacionDetAntFecha = listaVinculacionDet?.LastOrDefault(x => x.FECHAINI.Value <= fechaIni.AddDays(-1));

                        if (ultimaVinculacionDetAntFecha == null)
                        {
                            //si no hay registros antes de esa fecha ,debo buscar los siguientes mas proximos
                            ultimaVinculacionDetAntFecha = listaVinculacionDet?.LastOrDefault(x => x.FECHAINI.Value <= fechaIni);

                            // Without a base record nothing can be projected, so activation fails
                            // after the confirmation has already run.
                            if (ultimaVinculacionDetAntFecha == null)
                                throw new ApplicationException("No fue posible cargar la ultima novedad de planta a la fecha de corte para la actualización de mesadas");
                        }

                        // Only details from fechaIni onwards, and among them only numbers above
                        // the pre-registration maximum, are normalised.
                        foreach (var vDet in listaVinculacionDet.Where(x => x.FECHAINI.Value >= fechaIni))
                        {
                            if (vDet.VINCULACIONDET <= ultimoVinculacionDet) continue; //si el detalle de liquidación es diferente a la que se creó anteriormente, omite la iteración para crear la nueva novedad
                            // Amount for the year the detail starts, projected from the base
                            // record's basic and scheme.
                            decimal mesadaProyectada = ProyectarMesada(ultimaVinculacionDetAntFecha.FECHAINI.Value, ultimaVinculacionDetAntFecha.BASICO, ultimaVinculacionDetAntFecha.CODESQUEMA, vDet.FECHAINI.Value);

                            // Builds one entry per calendar year after the detail's start year, up
                            // to its end date or today when it has none.
                            List<PensionadoMesada> aumentosMesada = ObtenerRegistroXVigenciaLista((vDet.FECHAINI.Value), vDet.FECHAFIN, mesadaProyectada, ultimaVinculacionDetAntFecha.CODESQUEMA);//Obtiene los registros con las mesadas de los aumentos

                            using (PensionadoConsultaBD objPconsulta = new PensionadoConsultaBD(Motor))
                            {
                                // Hands the detail, its yearly entries, its projected amount and
                                // the period start to NormalizarMesadas in the consultation
                                // accessor, which is disposed after each detail.
                                objPconsulta.NormalizarMesadas(vDet, aumentosMesada, mesadaProyectada, nuevaFechaIni);
                            }
                        }
                    }
                    catch (Exception exRecalculoMesada)
                    {
                        string mensaje = UtilHGPrc.ObtenerCadenaMensajeException(exRecalculoMesada);
                        // Errors during normalisation surface with this prefix; the confirmation
                        // is not undone here.
                        throw new ApplicationException("Error normalizando los registros de cada vigencia. " + mensaje);
                    }

                    #endregion

                    #region Se normaliza el ingreso a la nómina

                    try
                    {
                        // Clears the mark for action 2.
                        bdPensionado.QuitarMarcaPensionado(numVinculacion, 2);
                    }
                    catch (Exception ex)
                    {
                        // As in suspension, a failed mark clearing is recorded on the link and not
                        // rethrown.
                        string mensaje = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                        bdPensionado.ActualizarUltimoErrorPensionado(numVinculacion, mensaje);
                    }

                    #endregion
                }
            }
        }

        #endregion

        #region Proyectar Mesada

        /// <summary>
        /// Carries a monthly amount from the year of fecha to the year of fechaProyectada. If the
        /// amount equals the SALMI value for the starting year and scheme, each later year takes
        /// that year's SALMI value. Otherwise each year adds that year's IPC percentage to the
        /// running amount. Example: 1,000,000 with IPC 5 then 4 gives 1,050,000, then 1,092,000.
        /// </summary>
        public decimal ProyectarMesada(DateTime fecha, decimal mesadaInicial, decimal codEsquema, DateTime fechaProyectada)
        {
            using (PensionadoBD objPensionado = new PensionadoBD(Motor))
            {
                // Only the years of the two dates matter; months and days play no part in the
                // projection.
                int fechaInicialAnio = fecha.Year;
                int fechaFinalAnio = fechaProyectada.Year;
                decimal tmpMesada = mesadaInicial;
                // Decided once from the starting year, so an IPC-based amount stays on the IPC
                // track in later years even if it happens to reach a SALMI value.
                bool usaSALMI = objPensionado.ObtenerSALMI(fechaInicialAnio, codEsquema) == tmpMesada;//Obtiene si el pensionado se basó en el smlmv. En caso contrario se basó en el IPC
                // Starts at the year after fecha. When both dates share a year, or the projected
                // year is earlier, the loop does not run and the input comes back only rounded.
                for (int i = fechaInicialAnio + 1; i <= fechaFinalAnio; i++)
                {
                    if (usaSALMI)
                    {
                        // Minimum-wage track: the amount is replaced, not increased, by that
                        // year's SALMI value for the scheme.
                        decimal smlmv = objPensionado.ObtenerSALMI(i, codEsquema);
                        tmpMesada = smlmv;
                    }
                    else
                    {
                        // IPC track: the percentage depends only on the year, not on the scheme.
                        decimal ipc = objPensionado.ObtenerIPC(i);
                        // Compound step: the percentage applies to the amount already increased in
                        // earlier years, and no rounding happens between years.
                        tmpMesada += (tmpMesada * ipc) / 100;
                    }
                }
                // Math.Round with 0 digits uses banker's rounding for decimals, so 1,500.5 becomes
                // 1,500 and 1,501.5 becomes 1,502.
                tmpMesada = Math.Round(tmpMesada, 0);
                return tmpMesada;
            }
        }

        /// <summary>
        /// Builds one PensionadoMesada per calendar year after fechaIni's year through the end
        /// year. Each entry runs from January 1 to December 31, or to fechaFin in the final year.
        /// The starting year gets no entry. Example: a start in year Y and an end in year Y+2 give
        /// entries for Y+1 and Y+2.
        /// </summary>
        public List<PensionadoMesada> ObtenerRegistroXVigenciaLista(DateTime fechaIni, DateTime? fechaFin, decimal mesada, decimal codEsquema)
        {
            // Returned empty when the end year is not after the start year.
            List<PensionadoMesada> listaMesada = new List<PensionadoMesada>();
            int fechaInicialAnio = fechaIni.Year;
            // Without an end date, the current date decides the last year, while the last entry's
            // stored FechaFin stays null.
            DateTime FechaFinal = fechaFin != null ? (DateTime)fechaFin : DateTime.Now;//Cuando no se le pase una fecha final, coloca la fecha del dia
            int fechaFinalAnio = FechaFinal.Year;

            for (int i = fechaInicialAnio + 1; i <= fechaFinalAnio; i++)
            {
                // Every entry starts on January 1 of its year, including the first one produced.
                DateTime fechaIniAnio = new DateTime(i, 1, 1); //Obtiene la primera fecha del año
                // In the year that holds the end date, FechaFin is the caller's fechaFin, which is
                // null when none was given; earlier years end on December 31.
                DateTime? fechaFinAnio = FechaFinal <= new DateTime(i, 12, 31) ? fechaFin : new DateTime(i, 12, 31);//Obtiene la ultima fecha del año
                // Each year's amount is projected from the original start date to January 1 of
                // that year. Every year is computed afresh from the same base, not from the
                // previous entry, and each call opens its own accessor.
                decimal mesadaProyectada = ProyectarMesada(fechaIni, mesada, codEsquema, fechaIniAnio);//Proyecta las mesadas de cada año
                listaMesada.Add(new PensionadoMesada() { FechaIni = fechaIniAnio, FechaFin = fechaFinAnio, Mesada = mesadaProyectada });//Agrega el elemento de cada año a la lista
            }
            return listaMesada;//Retorna una lista con las mesadas proyectadas para cada año por vigencia
        }

        #endregion

        #region Retiro

        /// <summary>
        /// Obtiene el origen de registro en función de la fecha pasada y la última fecha de pago aplicada miembro de pensión
        /// </summary>
        /// <param name="numVinculacion">Número de vinculación de la pensión</param>
        /// <param name="fechaIni">Fecha de ingreso de la novedad a registrar</param>
        /// <param name="origenDefecto">Origen en caso de una novedad posterior a la fecha de pago o en caso de que la fecha de pago sea nula</param>
        /// <returns></returns>
        private decimal ObtenerOrigen(decimal numVinculacion, DateTime fechaIni, decimal origenDefecto)
        {
            /*Si la fecha de corte es igual ó inferior a la última de pago,
              envía como origen 5 (anexo en archivo) a la novedad que se va a guardar
            */
            using (ProcesosBD objProcesos = new ProcesosBD(Motor))
            {
                // ObtenerMaxFechaPago is called twice: once to rule out DBNull and once to
                // compare. Example: with the last payment dated at month end, a fechaIni inside
                // that month returns 5, and a fechaIni in the next month returns origenDefecto.
                if (objProcesos.ObtenerMaxFechaPago(numVinculacion, decimal.One) != DBNull.Value
                    && fechaIni <= (DateTime)objProcesos.ObtenerMaxFechaPago(numVinculacion, decimal.One))
                {
                    return 5;
                }
                /* De lo contrario, envía el origen por defecto
                */
                return origenDefecto;
            }
        }
        /// <summary>
        /// Genera la novedad de retiro de la pensión y la confirma si es necesario
        /// </summary>
        /// <param name="pensionadoRetiro"></param>
        /// <param name="confirmarRegistro"></param>
        public void RetirarPension(PensionadoRetiro_M pensionadoRetiro, bool confirmarRegistro)
        {
            // Retirement runs in two stages. Errors while building and storing the retirement
            // novelty propagate to the caller. The payroll follow-up after it runs inside a try
            // whose errors are stored as the pensioner's last error instead.
            using (PensionadoBD bdPensionado = new PensionadoBD(Motor))
            {
                #region Consulta de detalles

                FendaNo.Modelo.PE.PEParticular.Vinculacion_MPP vinculacionModelo;
                // Declared outside the utility block because the payroll stage below needs the
                // newest detail's frequency again.
                VinculacionDet_MPP ultimaVinculacionDet;
                using (UtilHGBD objUtilBD = new UtilHGBD(Motor))
                {
                    // se obtiene la vinculación de la pensión
                    vinculacionModelo = bdPensionado.SeleccionarVinculacion(pensionadoRetiro.NumVinculacion);
                    // se obtiene el ultimo detalle por seguridad para obtener la frecuencia del mismo
                    ultimaVinculacionDet = bdPensionado.SeleccionarUltimaVinculacionDet(pensionadoRetiro.NumVinculacion);
                    // A link with no detail records cannot be retired: the newest detail's
                    // frequency is needed for the retirement date and for the payroll cleanup.
                    if (ultimaVinculacionDet == null)
                        throw new ApplicationException(string.Format("No fue posible cargar la última novedad de planta para el beneficiario con número de vinculación {0}", pensionadoRetiro.NumVinculacion));

                    #endregion

                    #region Novedad de retiro

                    // The novelty is created only while the link has no retirement date. When one
                    // is already set, this stage is skipped and only the payroll follow-up runs.
                    if (!vinculacionModelo.RETIROFECHA.HasValue)
                    {
                        // se calcula los nuevos porcentajes de participación
                        Dictionary<decimal, decimal> parientesPorcentaje = CalcularBeneficiarioPorcentaje(pensionadoRetiro.NumVinculacion);

                        // se homologa el código de motivo de acrecimiento
                        decimal? motivoAcrecimiento = HomologarCausalRetiroXMotivoAcrecimiento(pensionadoRetiro.CodCausalRetiro.Value);

                        // CodCausalRetiro must be set: .Value on a null cause throws
                        // InvalidOperationException, here and in the homologation call above.
                        decimal? codDocumento = bdPensionado.ObtenerPensionDocumentoXCausaRetiro(pensionadoRetiro.NumVinculacion, pensionadoRetiro.CodCausalRetiro.Value);


                        // se obtiene la fecha de retiro según la regla de negocio establecida
                        DateTime fechaFinLiquidacion = ObtenerFechaFinLiquidacion(pensionadoRetiro, ultimaVinculacionDet.CODFRECUENCIA);

                        // se procede a crear la novedad de retiro
                        bdPensionado.RetirarPension(pensionadoRetiro, fechaFinLiquidacion, parientesPorcentaje, confirmarRegistro, motivoAcrecimiento, codDocumento);
                    }

                    #endregion
                }

                #region Novedady confirmación en nómina

                try
                {
                    // The payroll novelty is generated only when configuration 6380 reads "S"; "N"
                    // is the default passed.
                    if (Motor.LeerConfiguracion(6380, "N") == "S")
                    {
                        EvbeLio.PP.Modelo.Vinculacion_MPP objVinculacion;
                        using (VinculacionPrc Vprc = new VinculacionPrc(Motor))
                        {
                            // The link is read again through VinculacionPrc to get its current
                            // retirement date, confirmation flag and employee code. The process
                            // object is disposed right after the read.
                            objVinculacion = Vprc.SeleccionarModelo(pensionadoRetiro.NumVinculacion);
                        }

                        // Cause codes listed under alias EXCINSERTRET for entry "S" are excluded
                        // from payroll novelties. The default "-1" parses to the single value -1.
                        string CodigosCausalRetiro = Motor.LeerEscalar("SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = " + Motor.Sql.Cadena("EXCINSERTRET") + " AND CODENTRADA = " + Motor.Sql.Cadena("S"), "-1").ToString();

                        // decimal.Parse runs on each comma-separated entry, so a blank or
                        // non-numeric entry throws and lands in the catch below.
                        decimal[] CodigosCausalRetiroArry = CodigosCausalRetiro.Split(',').Select(decimal.Parse).ToArray();

                        // Generar novedad de retiro en la nómina
                        if ((objVinculacion.RETIROFECHA == null || objVinculacion.RETIROCONFIRMADO != 'S') &&
                            pensionadoRetiro.FechaRetiro <= DateTime.Now && !CodigosCausalRetiroArry.Contains((decimal)pensionadoRetiro.CodCausalRetiro))
                        {
                            // A payroll novelty is created when the retirement is unset or
                            // unconfirmed, the retirement date is not in the future, and the cause
                            // is not excluded. It carries zero novelty and situation codes and the
                            // retirement date as its start.
                            var novedad = new NovedadPlanta
                            {
                                CodEmpleado = objVinculacion.CODEMPLEADO,
                                NumVinculacion = pensionadoRetiro.NumVinculacion,
                                CodVinculacionNovedad = new decimal(0),
                                CodSituacionLaboral = new decimal(0),
                                FechaIni = (DateTime)pensionadoRetiro.FechaRetiro
                            };

                            using (NovedadGalbedexPrc objNov = new NovedadGalbedexPrc(Motor))
                            {
                                // The cause code goes along with the novelty. The casts on
                                // nullable values throw if those values are null, and the catch
                                // below records that as the last error.
                                objNov.ProcesarNovedadPlanta(novedad, true, (decimal)pensionadoRetiro.CodCausalRetiro, false, false);
                            }
                        }
                    }

                    // si existen liquidaciones en proceso de la nómina se eliminan. Se valida también si la fecha de retiro pertenece al periodo que está elaborando la nómina
                    if (pensionadoRetiro.CodCausalRetiro == 5)
                        EliminarLiquidacionesNominaEnProceso(pensionadoRetiro, ultimaVinculacionDet.CODFRECUENCIA);

                    // actualización del pensionado
                    bdPensionado.QuitarMarcaPensionado(pensionadoRetiro.NumVinculacion, 3);
                }
                catch (Exception ex)
                {
                    // Errors in the payroll stage, including the wrapped one from
                    // EliminarLiquidacionesNominaEnProceso, are saved on the link and not
                    // rethrown.
                    string mensaje = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                    // The novelty from the first stage stays stored even when this stage fails.
                    bdPensionado.ActualizarUltimoErrorPensionado(pensionadoRetiro.NumVinculacion, mensaje);
                }

                #endregion
            }
        }

        /// <summary>
        /// Realiza la homologación del código del motivo acrecimiento pasado el código del retiro
        /// </summary>
        /// <param name="codCausalRetiro"></param>
        /// <returns></returns>
        public decimal? HomologarCausalRetiroXMotivoAcrecimiento(decimal codCausalRetiro)
        {
            using (PensionadoAcrecimientoBD objPensionadoAcrecimientoBD = new PensionadoAcrecimientoBD(Motor))
            {
                // Maps a retirement cause to a growth (acrecimiento) reason code; the nullable
                // result is passed on unchanged.
                return objPensionadoAcrecimientoBD.BuscarMotivoAcrecimientoPorCausalRetiro(codCausalRetiro);
            }
        }

        /// <summary>
        /// Calcula el porcentaje de participación de los beneficiarios activos , cuyo retiro se está gestionando
        /// según los criterios establecidos
        /// </summary>
        /// <param name="numVinculacion"></param>
        /// <returns></returns>
        public Dictionary<decimal/*numVinculacion*/, decimal/*porcentajeParticipacion*/> CalcularBeneficiarioPorcentaje(decimal numVinculacion)
        {
            // Starts empty and stays empty, meaning no redistribution, unless the retiring
            // beneficiary qualifies and one of the kinship rules below matches.
            Dictionary<decimal, decimal> beneficiarioNuevoPorcentaje = new Dictionary<decimal, decimal>();

            // Both the retiree and the active beneficiaries are read inside one accessor scope,
            // which closes before the rules run.
            Pensionado_MPP retiroPension;
            List<Pensionado_MPP> parienteLista;
            using (PensionadoBD objPensionado = new PensionadoBD(Motor))
            {
                retiroPension = objPensionado.SeleccionarPensionado(numVinculacion);
                // A missing retiring beneficiary throws before the active beneficiaries are read.
                if (retiroPension == null)
                    throw new ApplicationException(string.Format("No fue posible cargar al beneficiario con número de vinculación {0}", numVinculacion));
                // se carga la lista
                parienteLista = objPensionado.CargarListaBeneficiariosActivos(numVinculacion);
            }

            // para que un registro tenga opción de incrementar primero debe ser del grupo familiar(pensionado)
            if (retiroPension.CODPENSIONADOTIPO == 2 && retiroPension.CODPARENTESCO != null && retiroPension.PORCENTAJEPARTICIPACION != null &&
                parienteLista.Any(x => x.CODPARENTESCO != null))// y segundo debe tener parentesco para poder realizar las acciones
            {
                // se obtienen los pensionados a incrementar
                List<Pensionado_MPP> parienteSoloLista = parienteLista.Where(x => x.CODPARENTESCO != null).ToList();
                // se cargan los tipos de pepariente
                Dictionary<string/*alias*/, string/*valores separados por comas*/> aliasNumero = Motor.LeerAliasNumero("PENRET_PAR");
                // Kinship groups come from alias PENRET_PAR, keys CON, HIJ, PAD and HER, each a
                // comma list. A missing key yields the list [0].
                List<decimal> conyuges = ObtenerListaParentesco(aliasNumero, "CON");
                List<decimal> hijos = ObtenerListaParentesco(aliasNumero, "HIJ");
                // manejo de código repetido, ya que los padres y los hermanos tienen la misma operación determinada según la siguiente regla de negocio
                List<decimal> ParentescoPadre = ObtenerListaParentesco(aliasNumero, "PAD");
                List<decimal> ParentescoHermano = ObtenerListaParentesco(aliasNumero, "HER");
                // Parents and siblings share one rule, so their codes are merged into a single
                // list.
                List<decimal> padresHermanos = new List<decimal>();
                padresHermanos.AddRange(ParentescoPadre);
                padresHermanos.AddRange(ParentescoHermano);

                // se determina el porcentaje de participación el cual se dividirá para poder obtener la nueva participación
                decimal porcentajeParticipacion = retiroPension.PORCENTAJEPARTICIPACION.Value;
                // The retiree's share, porcentajeParticipacion, is what gets split among the
                // remaining beneficiaries of the chosen group.
                decimal codParentesco = retiroPension.CODPARENTESCO.Value;

                //Regla de negocio
                if (hijos.Contains(codParentesco) && parienteSoloLista.Any(x => hijos.Contains(x.CODPARENTESCO.Value)))
                {
                    // Rules are tried in order and only the first match applies. A retiring
                    // child's share goes to the remaining children. Example: a child holding 20
                    // retires and two children hold 40 each; each receives 10 and ends at 50.
                    AsignarPorcentajeParticipacion(porcentajeParticipacion, beneficiarioNuevoPorcentaje, parienteSoloLista, hijos);
                }
                else if (conyuges.Contains(codParentesco) && parienteSoloLista.Any(x => hijos.Contains(x.CODPARENTESCO.Value)))
                {
                    // A retiring spouse's share goes to the children when any remain, ahead of
                    // other spouses.
                    AsignarPorcentajeParticipacion(porcentajeParticipacion, beneficiarioNuevoPorcentaje, parienteSoloLista, hijos);
                }
                else if (conyuges.Contains(codParentesco) && parienteSoloLista.Any(x => conyuges.Contains(x.CODPARENTESCO.Value)))
                {
                    // A spouse's share goes to other spouses only when no remaining beneficiary is
                    // a child, because the previous branch takes that case.
                    AsignarPorcentajeParticipacion(porcentajeParticipacion, beneficiarioNuevoPorcentaje, parienteSoloLista, conyuges);
                }
                else if (hijos.Contains(codParentesco) && parienteSoloLista.Any(x => conyuges.Contains(x.CODPARENTESCO.Value)))
                {
                    // A retiring child's share goes to spouses only when no other child remains,
                    // because the first branch takes that case.
                    AsignarPorcentajeParticipacion(porcentajeParticipacion, beneficiarioNuevoPorcentaje, parienteSoloLista, conyuges);
                }
                else if (padresHermanos.Contains(codParentesco) && parienteSoloLista.Any(x => padresHermanos.Contains(x.CODPARENTESCO.Value)))
                {
                    // Parents and siblings draw on the merged list, so a parent's share may go to
                    // a sibling and the other way round.
                    AsignarPorcentajeParticipacion(porcentajeParticipacion, beneficiarioNuevoPorcentaje, parienteSoloLista, padresHermanos);
                }
            }

            return beneficiarioNuevoPorcentaje;
        }

        private DateTime ObtenerFechaFinLiquidacion(PensionadoRetiro_M pensionadoRetiro, decimal codFrecuencia)
        {
            using UtilHGBD objHgUtil = new UtilHGBD(Motor);

            // End of the current payroll period for the frequency; it is the result unless rule 1
            // or rule 2 returns first. The using declaration above disposes the accessor when the
            // method returns.
            DateTime fechaFinPeriodo = objHgUtil.FrecuenciaFechaFin(codFrecuencia);

            #region Regla 1
            // en caso de que el documento corresponda a un documento de suspensión y si la fecha de retiro pertenece al periodo que está elaborando la nómina
            // actualmente la nómina liquida desde el primero de cada mes
            // se coloca como fecha de retiro el primero del corte de la nómina o la fecha de retiro ingresada paraq ue no se liquide, lo que sea mayor
            if (pensionadoRetiro.CodCausalRetiro == 5)
            {
                // Cause 5: a retirement date before the period start is moved up to the period
                // start, and a date inside the period is kept. A date after the period end, or a
                // null date, falls through to the period end.
                DateTime periodoIni = objHgUtil.FrecuenciaFechaIni(codFrecuencia);
                // valida si la fecha de retiro es inferior al inicio del periodo de liquidación de nómina, devuelve el inicio del periodo
                if (pensionadoRetiro.FechaRetiro != null && pensionadoRetiro.FechaRetiro < periodoIni)
                    return periodoIni;
                // valida si la fecha de retiro es igual ó superior al periodo de liquidación de nómina y la fecha de retiro es inferior ó igual al final del período de nómina. En futuro pueden ser válidos los casos donde la fecha de retiro sea mayor al fin de la nómina, pero por los momentos se colcoa el final de la nómina
                if (pensionadoRetiro.FechaRetiro != null && pensionadoRetiro.FechaRetiro >= periodoIni && pensionadoRetiro.FechaRetiro <= fechaFinPeriodo)
                    return (DateTime)pensionadoRetiro.FechaRetiro;
            }
            #endregion

            #region Regla 2: Si es fallecido, se establece una nómina con solo el mes de la fecha de fallecimiento
            // Cause 10 is decided on the date alone, without the payroll period computed above.
            if (pensionadoRetiro.CodCausalRetiro == 10)
            {
                // The retirement date of a deceased pensioner is the date of death (both callers
                // require it). A day up to 5 passes a date of the previous month to
                // Fecha.UltimoDiaMes; a later day passes the same month. Example: the 4th of March
                // gives a February date, and the 20th gives a March date.
                DateTime fechaFallecimiento = pensionadoRetiro.FechaRetiro.Value;
                if (fechaFallecimiento.Day <= 5)
                    return Fecha.UltimoDiaMes(fechaFallecimiento.AddMonths(-1));

                return Fecha.UltimoDiaMes(fechaFallecimiento);
            }
            #endregion

            // Any other cause, or cause 5 with a date past the period or missing, ends at the
            // period end.
            return fechaFinPeriodo;
        }

        /// <summary>
        /// Elimina las liquidaciones en proceso del pensionado cuando la fecha de retiro es igual ó superior
        /// al periodo de la nómina
        /// </summary>
        /// <param name="pensionadoRetiro"></param>
        private void EliminarLiquidacionesNominaEnProceso(PensionadoRetiro_M pensionadoRetiro, decimal codfrecuencia)
        {
            // Deletes in-process payroll settlements only when the retirement date lies within the
            // current payroll period for the frequency. A null date fails both comparisons, so
            // nothing is deleted.
            try
            {
                using (UtilHGBD objHgUtil = new UtilHGBD(Motor))
                {
                    DateTime fechaPeriodoNominaIni = objHgUtil.FrecuenciaFechaIni(codfrecuencia);
                    DateTime fechaPeriodoNominaFin = objHgUtil.FrecuenciaFechaFin(codfrecuencia);

                    // en caso de que la fecha de retiro pertenezca al periodo que está elaborando la nómina
                    if (pensionadoRetiro.FechaRetiro >= fechaPeriodoNominaIni && pensionadoRetiro.FechaRetiro <= fechaPeriodoNominaFin)
                    {
                        // Uses the shared bdPensionado field, not a local accessor, so the
                        // instance must not be disposed yet.
                        bdPensionado.EliminarLiquidacionesNominaEnProceso(pensionadoRetiro.NumVinculacion);
                    }
                }
            }
            catch (Exception ex)
            {
                // Only ex.Message is kept in the wrapper. When reached from RetirarPension, the
                // wrapper is caught there and stored as the last error.
                throw new ApplicationException("Error al eliminar las liquidaciones de nómina en proceso. " + ex.Message);
            }
        }

        #endregion

        /// <summary>
        /// Each reader from here on opens a PensionadoBD for the single call and disposes it
        /// afterwards.
        /// </summary>
        public string SeleccionarMesadaXEmpleado(decimal CodEmpleado, decimal NumVinculacion)
        {
            using (PensionadoBD objPensionado = new PensionadoBD(Motor))
            {
                return objPensionado.SeleccionarMesadaXEmpleado(CodEmpleado, NumVinculacion);
            }
        }
        
        public DateTime SeleccionarFechaIngresoEmpresa(decimal CodEmpleado, decimal NumVinculacion)
        {
            using (PensionadoBD objPensionado = new PensionadoBD(Motor))
            {
                return objPensionado.SeleccionarFechaIngresoEmpresa(CodEmpleado, NumVinculacion);
            }
        }
        
        public DateTime SeleccionarFechaIngresoNomina(decimal CodEmpleado, decimal NumVinculacion)
        {
            using (PensionadoBD objPensionado = new PensionadoBD(Motor))
            {
                return objPensionado.SeleccionarFechaIngresoNomina(CodEmpleado, NumVinculacion);
            }
        }
        
        /// <summary>
        /// Overload keyed by link number only, without the employee code.
        /// </summary>
        public DateTime SeleccionarFechaIngresoEmpresa(decimal NumVinculacion)
        {
            using (PensionadoBD objPensionado = new PensionadoBD(Motor))
            {
                return objPensionado.SeleccionarFechaIngresoEmpresa(NumVinculacion);
            }
        }

        public DateTime SeleccionarFechaRetiro(decimal CodEmpleado, decimal NumVinculacion)
        {
            using (PensionadoBD objPensionado = new PensionadoBD(Motor))
            {
                return objPensionado.SeleccionarFechaRetiro(CodEmpleado, NumVinculacion);
            }
        }

        #region Mesada calculada

        /// <summary>
        /// Rebuilds a link's increase rows (InsertarAumento) year by year and returns the final
        /// monthly amount as a whole-number string. The rows come from a table of dated values for
        /// the pensioner's increment type: "E" and "I" read them as percentages, "M" as the new
        /// amounts. Shared pensions (EsCompartida "S" with a FechaEfectividad) track the shared
        /// part separately and record and return the net amount.
        /// </summary>
        public string SeleccionarMesadaCalculada(decimal CodEmpleado, DateTime FechaIni, decimal NumVinculacion, object RetiroFecha, string EsCompartida, DateTime FechaEfectividad, decimal ValorInicial, string AccionTipo, decimal VinculacionDet = 0m)
        {
            using (PensionadoBD objPensionado = new PensionadoBD(Motor))
            {
                // These lookups run before the existence check further down, so a missing
                // pensioner still performs them first.
                bool existenMesadas = objPensionado.ExistenRegistrosMesada(CodEmpleado, NumVinculacion);
                string existePensionado = objPensionado.ExistePensionado(CodEmpleado, NumVinculacion);
                string mesada = objPensionado.SeleccionarMesadaXEmpleado(CodEmpleado, NumVinculacion);
                // Running values for the loop: mesadaAnterior is the previous gross amount and
                // mesadaCalculada the current one. mesadaNeta and mesadaNetaAnterior are the
                // current and previous net amounts for shared pensions. valorCompartido (type "I"
                // and "M") and valorCompartidoIncremento (type "E") hold the shared part.
                decimal mesadaCalculada = 0;
                decimal mesadaAnterior = 0;
                decimal diferencia = 0;
                decimal resultado = 0;
                decimal valorCompartidoIncremento = 0;
                decimal porcentaje = 0;
                decimal mesadaNetaAnterior = 0;
                decimal mesadaNeta = 0;
                decimal mesadaInicial = 0;
                decimal valorCompartido = 0;
                // Set to false after the first table row, which is handled as the starting point
                // rather than as an increase.
                bool primerRegistro = true;

                IncrementoTipo = objPensionado.SeleccionarIncrementoTipo(CodEmpleado, NumVinculacion);
                // The increment type selects which PORCVARIABLEINCRE variable names the value
                // table.
                string variableIncremento = objPensionado.SeleccionarIncrementoTipoVariable("PORCVARIABLEINCRE", IncrementoTipo);
                // Company entry date: the fallback base date, and the base date for unshared type
                // "I" first rows.
                DateTime fechaIngreso = objPensionado.SeleccionarFechaIngresoEmpresa(NumVinculacion);
                // The value table is selected with the caller's FechaIni. FechaIni is reassigned
                // on the next line, so this call must stay before it.
                DataTable dtPorcentaje = objPensionado.SeleccionarPorcentaje(FechaIni, variableIncremento);
                // After the table is read, FechaIni becomes the effectivity date, or the company
                // entry date when no effectivity date was given. It is the base date stored on the
                // rows.
                FechaIni = FechaEfectividad.Equals(default(DateTime)) ? fechaIngreso : FechaEfectividad;
                // Shared pensions also read the "M" table from the effectivity date; otherwise an
                // empty table leaves filasCompartida empty.
                DataTable dtCompartida = EsCompartida.Equals("S") ? objPensionado.SeleccionarPorcentaje(FechaEfectividad, objPensionado.SeleccionarIncrementoTipoVariable("PORCVARIABLEINCRE", "M")) : new DataTable();
                // Per-date shared values, searched by ValorPorFecha in the shared branches of
                // types "I" and "M".
                DataRow[] filasCompartida = dtCompartida.Select();

                // valor vigente del tipo de incremento para la fecha
                decimal PorcentajeActual(DateTime fecha, string tipo)
                {
                    // Value in force at a date for the variable of type tipo. The "M" value is
                    // compared with amounts as a minimum wage, and the "I" value is used as a
                    // percentage.
                    return objPensionado.SeleccionaPorcentajeActual(fecha, objPensionado.SeleccionarIncrementoTipoVariable("PORCVARIABLEINCRE", tipo));
                }

                // valor registrado para la fecha en las filas indicadas
                decimal ValorPorFecha(DataRow[] filas, DateTime fecha)
                {
                    // Value of the row whose Fechaini equals the date; with no match
                    // FirstOrDefault gives 0. The date goes through its string form in the current
                    // culture before comparing, so sub-second parts are not compared.
                    return filas.Where(x => x.Field<DateTime>("Fechaini") == DateTime.Parse(fecha.ToString())).Select(x => x.Field<decimal>("Valor")).FirstOrDefault();
                }

                // Writes one increase row. A default RetiroFecha and a zero VinculacionDet are
                // stored as DBNull, and the current user and today's date are stamped on the row.
                void RegistrarAumento(DateTime fechaBase, DateTime fechaAumento, decimal valorAnterior, decimal valorNuevo, decimal porcentajeAumento, object diferenciaAumento)
                {
                    // When the base date and the increase date share a year, the base date, month
                    // and year are stored; otherwise the increase's are.
                    bool mismoAnio = fechaBase.Year.Equals(fechaAumento.Year);
                    objPensionado.InsertarAumento(CodEmpleado,
                                                  mismoAnio ? fechaBase : fechaAumento,
                                                  mismoAnio ? fechaBase.Month : fechaAumento.Month,
                                                  mismoAnio ? fechaBase.Year : fechaAumento.Year,
                                                  valorAnterior,
                                                  valorNuevo,
                                                  DBNull.Value,
                                                  RetiroFecha.Equals(default(DateTime)) ? DBNull.Value : RetiroFecha,
                                                  DBNull.Value,
                                                  Motor.Certificado.Usuario,
                                                  Fecha.ParseFecha(DateTime.Now.ToShortDateString()),
                                                  porcentajeAumento,
                                                  diferenciaAumento,
                                                  DBNull.Value,
                                                  NumVinculacion,
                                                  AccionTipo,
                                                  VinculacionDet.Equals(decimal.Zero) ? DBNull.Value : (object)VinculacionDet);
                }

                // An empty string from ExistePensionado means no pensioner record. The method
                // stops before anything is deleted.
                if (existePensionado.Equals(""))
                    throw new ApplicationException("NO existe registro en Pensionado para el Pensionado " + CodEmpleado.ToString());

                // Old rows for this action type are deleted first so the rebuild does not
                // duplicate them.
                if (existenMesadas)
                    EraseAumentoMesada(CodEmpleado, NumVinculacion, AccionTipo);

                // Types "E" and "I" share one loop: the first row records the starting amount and
                // later rows apply increases.
                if (IncrementoTipo.Equals("E") || IncrementoTipo.Equals("I"))
                {
                    // Rows of the value table, read again by ValorPorFecha to find each date's
                    // percentage.
                    DataRow[] filasPorcentaje = dtPorcentaje.Select();
                    // With no current amount, no rows are written and 0 is returned.
                    if (!mesada.ToString().Equals(""))
                    {
                        // mesadaAnterior tracks the gross amount before each increase;
                        // mesadaInicial keeps the untouched starting amount.
                        mesadaAnterior = decimal.Parse(mesada);
                        mesadaInicial = decimal.Parse(mesada);
                        // Iterates the FechaIni of each value-table row, in the order the table
                        // returns them.
                        foreach (DateTime fechaAumento in filasPorcentaje.Select(x => x.Field<DateTime>("FechaIni")))
                        {
                            // The shared treatment applies from the effectivity year on; earlier
                            // rows are handled as unshared.
                            bool aplicaCompartida = EsCompartida.Equals("S") && FechaEfectividad.Year <= fechaAumento.Year && FechaEfectividad != default(DateTime);

                            // The first row is stored with 0 as the previous value and 0 as
                            // diferencia.
                            if (primerRegistro)
                            {
                                if (IncrementoTipo.Equals("E"))
                                {
                                    if (aplicaCompartida)
                                    {
                                        // Type "E", shared: an amount above five times the "M"
                                        // value is raised by the "I" percentage. Example:
                                        // 6,000,000 with "M" at 1,000,000 and "I" at 10 becomes
                                        // 6,600,000. At or below 5,000,000 the amount is kept.
                                        if (decimal.Parse(mesada) > PorcentajeActual(fechaAumento, "M") * 5)
                                        {
                                            porcentaje = PorcentajeActual(fechaAumento, "I");
                                            mesada = (mesadaAnterior / 100 * porcentaje + (mesadaCalculada.Equals(decimal.Zero) ? decimal.Parse(mesada) : mesadaCalculada)).ToString();
                                            mesadaCalculada = decimal.Parse(mesada);
                                        }
                                        else
                                        {
                                            // At or below the threshold, the starting amount is
                                            // kept as it is.
                                            mesadaCalculada = decimal.Parse(mesada);
                                        }
                                        decimal salarioMinimo = PorcentajeActual(fechaAumento, "M");
                                        // The recorded percentage is the "M" value itself when
                                        // ValorInicial does not exceed it, and the "I" value
                                        // otherwise.
                                        porcentaje = ValorInicial <= salarioMinimo ? salarioMinimo : PorcentajeActual(fechaAumento, "I");
                                        // The stored first row excludes the shared part
                                        // ValorInicial, and mesadaNetaAnterior is seeded with that
                                        // net for the later rows.
                                        decimal mesadaSinCompartir = mesadaCalculada - ValorInicial;
                                        RegistrarAumento(FechaIni, fechaAumento, decimal.Zero, mesadaSinCompartir, porcentaje, 0);
                                        mesadaNetaAnterior = mesadaSinCompartir;
                                        // mesadaAnterior now holds the gross amount, possibly
                                        // raised, for the next row.
                                        mesadaAnterior = mesadaCalculada;
                                    }
                                    else
                                    {
                                        // Type "E", unshared: the same five-times-"M" test decides
                                        // whether the "I" percentage is applied before the first
                                        // row is written.
                                        if (decimal.Parse(mesada) > PorcentajeActual(fechaAumento, "M") * 5)
                                        {
                                            porcentaje = PorcentajeActual(fechaAumento, "I");
                                            mesada = (mesadaAnterior / 100 * porcentaje + (mesadaCalculada.Equals(decimal.Zero) ? decimal.Parse(mesada) : mesadaCalculada)).ToString();
                                            RegistrarAumento(FechaIni, fechaAumento, decimal.Zero, decimal.Parse(mesada), porcentaje, 0);
                                            mesadaCalculada = decimal.Parse(mesada);
                                        }
                                        else
                                        {
                                            // Below the threshold, the amount is recorded
                                            // unchanged with the table percentage for that date.
                                            porcentaje = ValorPorFecha(filasPorcentaje, fechaAumento);
                                            RegistrarAumento(FechaIni, fechaAumento, decimal.Zero, decimal.Parse(mesada), porcentaje, 0);
                                            mesadaCalculada = decimal.Parse(mesada);
                                        }
                                    }
                                }
                                else
                                {
                                    if (aplicaCompartida)
                                    {
                                        // Type "I", shared: the net amount is the starting amount
                                        // minus ValorInicial, and valorCompartido starts at
                                        // ValorInicial for the later rows.
                                        valorCompartido = ValorInicial;
                                        mesadaNeta = mesadaInicial - valorCompartido;
                                        porcentaje = ValorPorFecha(filasPorcentaje, fechaAumento);
                                        RegistrarAumento(FechaIni, fechaAumento, decimal.Zero, mesadaNeta, porcentaje, 0);
                                        // The gross amount stays the untouched mesada; only the
                                        // stored row is net.
                                        mesadaCalculada = decimal.Parse(mesada);
                                        mesadaNetaAnterior = mesadaNeta;
                                    }
                                    else
                                    {
                                        porcentaje = ValorPorFecha(filasPorcentaje, fechaAumento);
                                        // This case stores the company entry date as the base
                                        // date; the other first-row cases use FechaIni.
                                        RegistrarAumento(fechaIngreso, fechaAumento, decimal.Zero, decimal.Parse(mesada), porcentaje, 0);
                                        mesadaCalculada = decimal.Parse(mesada);
                                    }
                                }
                            }
                            else
                            {
                                // Later rows raise the previous gross amount and store the
                                // previous and new values rounded to whole units.
                                if (IncrementoTipo.Equals("E"))
                                {
                                    if (aplicaCompartida)
                                    {
                                        // Type "E", shared: the table percentage is tried first. A
                                        // result above five times "M" is recomputed with the "I"
                                        // percentage. Example: previous 2,000,000 with table value
                                        // 5 gives 2,100,000.
                                        porcentaje = ValorPorFecha(filasPorcentaje, fechaAumento);
                                        mesadaCalculada = mesadaAnterior / 100 * porcentaje + mesadaAnterior;
                                        if (mesadaCalculada > PorcentajeActual(fechaAumento, "M") * 5)
                                        {
                                            porcentaje = PorcentajeActual(fechaAumento, "I");
                                            mesadaCalculada = mesadaAnterior / 100 * porcentaje + mesadaAnterior;
                                            diferencia = mesadaCalculada - mesadaAnterior;
                                            mesadaAnterior = mesadaCalculada;
                                        }
                                        else
                                        {
                                            diferencia = mesadaCalculada - mesadaAnterior;
                                            mesadaAnterior = mesadaCalculada;
                                        }
                                        decimal salarioMinimo = PorcentajeActual(fechaAumento, "M");
                                        // Shared part for this year: ValorInicial in the
                                        // effectivity year. In later years it is the part grown by
                                        // the "I" percentage, floored at the "M" value. Example:
                                        // base 900,000 with "I" at 5 gives 945,000, below an "M"
                                        // of 1,000,000, so the part becomes 1,000,000.
                                        decimal baseCompartida = valorCompartidoIncremento.Equals(decimal.Zero) ? ValorInicial : valorCompartidoIncremento;
                                        valorCompartidoIncremento = FechaEfectividad.Year.Equals(fechaAumento.Year)
                                            ? ValorInicial
                                            : ((mesadaNeta.Equals(decimal.Zero) ? ValorInicial : valorCompartidoIncremento) / 100 * PorcentajeActual(fechaAumento, "I") + baseCompartida <= salarioMinimo
                                                ? salarioMinimo
                                                : baseCompartida / 100 * PorcentajeActual(fechaAumento, "I") + baseCompartida);
                                        // Net amount is gross minus the shared part. The
                                        // percentage compares it with the previous net and is 0
                                        // when that base is 0.
                                        mesadaNeta = mesadaCalculada - valorCompartidoIncremento;
                                        // Before any net exists, the previous gross stands in as
                                        // the comparison base.
                                        decimal netaAnterior = mesadaNetaAnterior.Equals(decimal.Zero) ? mesadaAnterior : mesadaNetaAnterior;
                                        porcentaje = netaAnterior.Equals(decimal.Zero) ? decimal.Zero : (mesadaNeta - netaAnterior) / netaAnterior * 100;
                                        // When the net is exactly 0, the gross amount is used for
                                        // the difference instead.
                                        diferencia = (mesadaNeta.Equals(decimal.Zero) ? mesadaCalculada : mesadaNeta) - netaAnterior;
                                        // Amounts are rounded to whole units by formatting with
                                        // "0" and parsing back before they are stored.
                                        RegistrarAumento(FechaIni, fechaAumento, decimal.Parse(mesadaNetaAnterior.ToString("0")), decimal.Parse(mesadaNeta.ToString("0")), porcentaje, diferencia);
                                        // Both trackers move forward so the next row compares
                                        // against this one.
                                        mesadaNetaAnterior = mesadaNeta;
                                        mesadaAnterior = mesadaCalculada;
                                    }
                                    else
                                    {
                                        // Type "E", unshared: same threshold rule, without any
                                        // shared part.
                                        porcentaje = ValorPorFecha(filasPorcentaje, fechaAumento);
                                        // On the first later row mesadaCalculada already holds the
                                        // first amount, so the fallback to mesada applies only
                                        // while it is still 0.
                                        mesadaCalculada = mesadaAnterior / 100 * porcentaje + (mesadaCalculada.Equals(decimal.Zero) ? decimal.Parse(mesada) : mesadaCalculada);
                                        // Above five times "M", the table percentage gives way to
                                        // the "I" percentage and the amount is recomputed from the
                                        // previous gross.
                                        if (mesadaCalculada > PorcentajeActual(fechaAumento, "M") * 5)
                                        {
                                            porcentaje = PorcentajeActual(fechaAumento, "I");
                                            mesadaCalculada = mesadaAnterior / 100 * porcentaje + mesadaAnterior;
                                            diferencia = mesadaCalculada - mesadaAnterior;
                                            RegistrarAumento(FechaIni, fechaAumento, decimal.Parse(mesadaAnterior.ToString("0")), decimal.Parse(mesadaCalculada.ToString("0")), porcentaje, diferencia);
                                            mesadaAnterior = mesadaCalculada;
                                        }
                                        else
                                        {
                                            diferencia = mesadaCalculada - mesadaAnterior;
                                            RegistrarAumento(FechaIni, fechaAumento, decimal.Parse(mesadaAnterior.ToString("0")), decimal.Parse(mesadaCalculada.ToString("0")), porcentaje, diferencia);
                                            mesadaAnterior = mesadaCalculada;
                                        }
                                    }
                                }
                                else
                                {
                                    // Type "I": the table percentage raises the previous amount,
                                    // and the result is floored at the "M" value. Example: 900,000
                                    // plus 5% is 945,000, below 1,000,000, so 1,000,000 is used.
                                    porcentaje = ValorPorFecha(filasPorcentaje, fechaAumento);
                                    decimal mesadaIncrementada = mesadaAnterior / 100 * porcentaje + (mesadaCalculada.Equals(decimal.Zero) ? decimal.Parse(mesada) : mesadaCalculada);
                                    decimal salarioMinimo = PorcentajeActual(fechaAumento, "M");
                                    mesadaCalculada = mesadaIncrementada <= salarioMinimo ? salarioMinimo : mesadaIncrementada;
                                    if (aplicaCompartida)
                                    {
                                        // Outside the effectivity year, the shared part grows by
                                        // the "I" percentage but is lifted to the shared table's
                                        // value for that date when the grown amount does not
                                        // exceed it.
                                        decimal valorCompartidaFecha = ValorPorFecha(filasCompartida, fechaAumento);
                                        valorCompartido = FechaEfectividad.Year.Equals(fechaAumento.Year)
                                            ? ValorInicial
                                            : (valorCompartido / 100 * PorcentajeActual(fechaAumento, "I") + valorCompartido <= valorCompartidaFecha
                                                ? valorCompartidaFecha
                                                : valorCompartido / 100 * PorcentajeActual(fechaAumento, "I") + valorCompartido);
                                        // Net amount, and its percentage change against the
                                        // previous net, with 0 when the previous base is 0.
                                        mesadaNeta = mesadaCalculada - valorCompartido;
                                        decimal netaAnterior = mesadaNetaAnterior.Equals(decimal.Zero) ? mesadaAnterior : mesadaNetaAnterior;
                                        porcentaje = netaAnterior.Equals(decimal.Zero) ? decimal.Zero : (mesadaNeta - netaAnterior) / netaAnterior * 100;
                                        diferencia = (mesadaNeta.Equals(decimal.Zero) ? mesadaCalculada : mesadaNeta) - netaAnterior;
                                        // The previous value stored is the previous net, or the
                                        // previous gross when no net exists yet.
                                        RegistrarAumento(FechaIni, fechaAumento, decimal.Parse(mesadaNetaAnterior.Equals(decimal.Zero) ? mesadaAnterior.ToString("0") : mesadaNetaAnterior.ToString("0")), decimal.Parse(mesadaNeta.ToString("0")), porcentaje, diferencia);
                                        mesadaAnterior = mesadaCalculada;
                                        mesadaNetaAnterior = mesadaNeta;
                                    }
                                    else
                                    {
                                        // When the amount grown by the "I" percentage, plus the
                                        // shared part, stays at or below the "M" value, the row
                                        // records the actual percentage change. Otherwise it
                                        // records the table percentage.
                                        porcentaje = mesadaCalculada / 100 * PorcentajeActual(fechaAumento, "I") + valorCompartido <= PorcentajeActual(fechaAumento, "M")
                                            ? (mesadaCalculada - mesadaAnterior) / mesadaAnterior * 100
                                            : ValorPorFecha(filasPorcentaje, fechaAumento);
                                        // diferencia is the gross change, including any lift from
                                        // the minimum-wage floor.
                                        diferencia = mesadaCalculada - mesadaAnterior;
                                        RegistrarAumento(FechaIni, fechaAumento, decimal.Parse(mesadaAnterior.ToString("0")), decimal.Parse(mesadaCalculada.ToString("0")), porcentaje, diferencia);
                                        mesadaAnterior = mesadaCalculada;
                                    }
                                }
                            }
                            // From here on, rows take the increase branches.
                            primerRegistro = false;
                        }
                    }
                    // Shared pensions with an effectivity date return the last net amount; the
                    // others return the last gross amount.
                    resultado = EsCompartida.Equals("S") && FechaEfectividad != default(DateTime) ? mesadaNeta : mesadaCalculada;
                }
                else if (IncrementoTipo.Equals("M"))
                {
                    // Type "M": the table holds the amounts themselves. Each later row takes the
                    // table value as the new amount and derives the percentage from the previous
                    // one.
                    DataRow[] filasPorcentaje = dtPorcentaje.Select();
                    // Same empty-amount rule as types "E" and "I": no rows and a result of 0.
                    if (!mesada.ToString().Equals(""))
                    {
                        // The current amount seeds mesadaAnterior for the first percentage change.
                        mesadaAnterior = decimal.Parse(mesada);
                        foreach (DateTime fechaAumento in filasPorcentaje.Select(x => x.Field<DateTime>("FechaIni")))
                        {
                            bool aplicaCompartida = EsCompartida.Equals("S") && FechaEfectividad.Year <= fechaAumento.Year && FechaEfectividad != default(DateTime);

                            if (primerRegistro)
                            {
                                if (aplicaCompartida)
                                {
                                    // Shared first row: the shared part is removed from the
                                    // starting amount before it is stored and used as the previous
                                    // net.
                                    valorCompartido = ValorInicial;
                                    mesada = (decimal.Parse(mesada) - valorCompartido).ToString();
                                    RegistrarAumento(FechaIni, fechaAumento, decimal.Zero, decimal.Parse(mesada), decimal.Zero, 0);
                                    mesadaCalculada = decimal.Parse(mesada);
                                    mesadaNetaAnterior = decimal.Parse(mesada);
                                }
                                else
                                {
                                    // The unshared first row stores the starting amount with
                                    // percentage 0.
                                    RegistrarAumento(FechaIni, fechaAumento, decimal.Zero, decimal.Parse(mesada), decimal.Zero, 0);
                                    mesadaCalculada = decimal.Parse(mesada);
                                    mesadaNetaAnterior = mesadaCalculada;
                                }
                            }
                            else
                            {
                                if (aplicaCompartida)
                                {
                                    // The shared part follows the same growth-and-floor rule as in
                                    // type "I".
                                    decimal valorCompartidaFecha = ValorPorFecha(filasCompartida, fechaAumento);
                                    valorCompartido = FechaEfectividad.Year.Equals(fechaAumento.Year)
                                        ? ValorInicial
                                        : (valorCompartido / 100 * PorcentajeActual(fechaAumento, "I") + valorCompartido <= valorCompartidaFecha
                                            ? valorCompartidaFecha
                                            : valorCompartido / 100 * PorcentajeActual(fechaAumento, "I") + valorCompartido);
                                    // The new gross amount is read from the table; no percentage
                                    // is applied to it.
                                    mesadaCalculada = ValorPorFecha(filasPorcentaje, fechaAumento);
                                    mesadaNeta = mesadaCalculada - valorCompartido;
                                    // diferencia compares the net with the previous net, falling
                                    // back to gross amounts when either is 0.
                                    diferencia = (mesadaNeta.Equals(decimal.Zero) ? mesadaCalculada : mesadaNeta) - (mesadaNetaAnterior.Equals(decimal.Zero) ? mesadaAnterior : mesadaNetaAnterior);
                                    // Example: previous 1,000,000 and a table value of 1,100,000
                                    // give percentage 10; unshared, diferencia is 100,000.
                                    porcentaje = (mesadaCalculada - mesadaAnterior) / mesadaAnterior * 100;
                                    RegistrarAumento(FechaIni, fechaAumento, decimal.Parse(mesadaNetaAnterior.ToString("0")), decimal.Parse(mesadaNeta.ToString("0")), porcentaje, diferencia);
                                    mesadaAnterior = mesadaCalculada;
                                    mesadaNetaAnterior = mesadaNeta;
                                }
                                else
                                {
                                    mesadaCalculada = ValorPorFecha(filasPorcentaje, fechaAumento);
                                    diferencia = mesadaCalculada - mesadaAnterior;
                                    porcentaje = (mesadaCalculada - mesadaAnterior) / mesadaAnterior * 100;
                                    RegistrarAumento(FechaIni, fechaAumento, decimal.Parse(mesadaAnterior.ToString("0")), decimal.Parse(mesadaCalculada.ToString("0")), porcentaje, diferencia);
                                    mesadaAnterior = mesadaCalculada;
                                    // mesadaNetaAnterior follows the gross amount, so a later
                                    // shared row has a base to compare against.
                                    mesadaNetaAnterior = mesadaAnterior;
                                }
                            }
                            primerRegistro = false;
                        }
                    }
                    resultado = EsCompartida.Equals("S") && FechaEfectividad != default(DateTime) ? mesadaNeta : mesadaCalculada;
                }

                // Formatted with "0", so the returned string is a whole number. An increment type
                // other than "E", "I" or "M" returns "0".
                return resultado.ToString("0");
            }
        }

        #endregion

        #region Alertas y correos

        public List<PensionFechaLimiteVencida> CargarPrestacionFechaLimiteVencida(decimal codTipoPrestacion)
        {
            using (PensionadoBD objPensionado = new PensionadoBD(Motor))
            {
                return objPensionado.ObtenerListaPrestacionFechaLimiteVencidad(codTipoPrestacion);
            }
        }

        public void InsertarPensionadoError(string fuente, string mensaje)
        {
            using (PensionadoBD objPensionado = new PensionadoBD(Motor))
            {
                objPensionado.InsertarPensionadoError(fuente, mensaje);
            }
        }

        /// <summary>
        /// Returns the accessor's dictionary as it comes.
        /// </summary>
        public Dictionary<decimal, int> CargarEdadMaximaLista()
        {
            using (PensionadoBD objPensionado = new PensionadoBD(Motor))
            {
                return objPensionado.CargarEdadMaximaLista();
            }
        }

        public List<PensionEdadCumplida_M> CargarPensionEdadCumplidaLista(decimal codTipoPrestacion, int edad, int diasAviso)
        {
            using (PensionadoBD objPensionado = new PensionadoBD(Motor))
            {
                return objPensionado.CargarPensionEdadCumplidaLista(codTipoPrestacion, edad, diasAviso);
            }
        }

        public List<Novedad_MFM> Cargar19AntesCumplirLista()
        {
            using (PensionadoBD objPensionado = new PensionadoBD(Motor))
            {
                return objPensionado.Cargar19AntesCumplirLista();
            }
        }

        public List<Novedad_MFM> PosMorten18CumplirLista()
        {
            using (PensionadoBD objPensionado = new PensionadoBD(Motor))
            {
                return objPensionado.PosMorten18CumplirLista();
            }
        }

        public List<DocumentoEdadCumplida_M> CargarDocumentoEdadCumplidaLista(int edad, int diasAviso)
        {
            using (PensionadoBD objPensionado = new PensionadoBD(Motor))
            {
                return objPensionado.CargarDocumentoEdadCumplidaLista(edad, diasAviso);
            }
        }

        public List<Novedad_MFM> CargarDocumentoEdadCumplidaListaPAaraRetiro()
        {
            using (PensionadoBD objPensionado = new PensionadoBD(Motor))
            {
                return objPensionado.CargarDocumentoEdadCumplidaListaPAaraRetiro();
            }
        }

        public Empleado_MPP SeleccionarEmpleadoXVinculacion(decimal numVinculacion)
        {
            using (PensionadoBD objPensionado = new PensionadoBD(Motor))
            {
                return objPensionado.SeleccionarEmpleadoXVinculacion(numVinculacion);
            }
        }

        /// <summary>
        /// Convenience overload that uses the employee record itself as the template model. The
        /// employee is read here and again in the overload it calls, and a failure of this first
        /// read is stored as the last error.
        /// </summary>
        public void EnviarCorreoAPensionado(decimal numVinculacion, string plantilla)
        {
            using (PensionadoBD objPensionado = new PensionadoBD(Motor))
            {
                try
                {
                    Empleado_MPP empleado = objPensionado.SeleccionarEmpleadoXVinculacion(numVinculacion);
                    EnviarCorreoAPensionado(numVinculacion, plantilla, empleado);
                }
                catch (Exception ex)
                {
                    string mensaje = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                    objPensionado.ActualizarUltimoErrorPensionado(numVinculacion, mensaje);
                }
            }
        }

        /// <summary>
        /// Sends one templated email to the pensioner of a link. Each {Name} placeholder in the
        /// template body is replaced by the value of the model property with that name. Every
        /// failure is stored as the link's last error and the method returns normally.
        /// </summary>
        public void EnviarCorreoAPensionado<T>(decimal numVinculacion, string plantilla, T modelo) where T : class
        {
            using (PensionadoBD objPensionado = new PensionadoBD(Motor))
            {
                try
                {
                    // The employee is read inside the try, so a missing record becomes a stored
                    // error rather than an exception for the caller.
                    Empleado_MPP empleado = objPensionado.SeleccionarEmpleadoXVinculacion(numVinculacion);
                    if (empleado == null)
                        throw new ApplicationException(string.Format("No fue posible cargar los datos del pensionado para el envío de correo. NumVinculacion: {0}", numVinculacion));

                    // The address is EMAIL, or EMAILPERSONAL when EMAIL is blank. With both blank
                    // nothing is sent and the error is stored.
                    if (string.IsNullOrWhiteSpace(empleado.EMAIL) && string.IsNullOrWhiteSpace(empleado.EMAILPERSONAL))
                        throw new ApplicationException("No se pudo encontrar un email asociado al pensionado");

                    string email = !string.IsNullOrWhiteSpace(empleado.EMAIL) ? empleado.EMAIL : empleado.EMAILPERSONAL;

                    using (CorreoPrc objCorreo = new CorreoPrc(Motor))
                    {
                        // Template loaded by name; its body, subject and format are used below.
                        CorreoDs.PlantillaRow plantillaRow = objCorreo.CargarPlantilla(plantilla);
                        string cuerpo = plantillaRow.PlantillaCuerpo;
                        // Property names map to their formatted values. Placeholders with no
                        // matching property stay in the body as written.
                        Dictionary<string, string> valores = ObtenerObjetoDiccionario(modelo);
                        foreach (KeyValuePair<string, string> valor in valores)
                            cuerpo = cuerpo.Replace("{" + valor.Key + "}", valor.Value);

                        using (CorreoBD bdCorreo = new CorreoBD(Motor))
                        {
                            // Inserts the mail with a new global "Correo" sequence value. Enviar
                            // then receives the sequence that ObtenerMaximaSecuenciaCorreo returns
                            // for that address.
                            bdCorreo.InsertarCorreo((decimal)Motor.ValorSecuenciaGlobal("Correo"), email, plantillaRow.Asunto, cuerpo, plantillaRow.Formato);
                            objCorreo.Enviar(objCorreo.ObtenerMaximaSecuenciaCorreo(email));
                            // Send failures are reported through MensajeError, not through
                            // exceptions, so a non-empty message is turned into one to reach the
                            // catch.
                            if (!string.IsNullOrWhiteSpace(objCorreo.MensajeError))
                                throw new ApplicationException(objCorreo.MensajeError);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Failures of the template load, the insert or the send all end here and are
                    // saved on the link.
                    string mensaje = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                    objPensionado.ActualizarUltimoErrorPensionado(numVinculacion, mensaje);
                }
            }
        }

        /// <summary>
        /// Sends the same template to each address in emailLista. A failure for one address is
        /// collected and the remaining addresses are still tried. Collected errors are joined and
        /// stored as the link's last error.
        /// </summary>
        public void EnviarCorreoAPensionado<T>(decimal numVinculacion, List<string> emailLista, string plantilla, T modelo) where T : class
        {
            List<string> errores = new List<string>();
            foreach (string email in emailLista)
            {
                try
                {
                    using (CorreoPrc objCorreo = new CorreoPrc(Motor))
                    {
                        // The template is loaded and filled again for each address.
                        CorreoDs.PlantillaRow plantillaRow = objCorreo.CargarPlantilla(plantilla);
                        string cuerpo = plantillaRow.PlantillaCuerpo;
                        Dictionary<string, string> valores = ObtenerObjetoDiccionario(modelo);
                        foreach (KeyValuePair<string, string> valor in valores)
                            cuerpo = cuerpo.Replace("{" + valor.Key + "}", valor.Value);

                        using (CorreoBD bdCorreo = new CorreoBD(Motor))
                        {
                            // Each address gets its own sequence value and is sent right after its
                            // insert.
                            bdCorreo.InsertarCorreo((decimal)Motor.ValorSecuenciaGlobal("Correo"), email, plantillaRow.Asunto, cuerpo, plantillaRow.Formato);
                            objCorreo.Enviar(objCorreo.ObtenerMaximaSecuenciaCorreo(email));
                            if (!string.IsNullOrWhiteSpace(objCorreo.MensajeError))
                                throw new ApplicationException(objCorreo.MensajeError);
                        }
                    }
                }
                catch (Exception ex)
                {
                    string mensaje = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                    // Each error is prefixed with its address, so the stored message shows which
                    // recipients failed.
                    errores.Add(email + ": " + mensaje + ".");
                }
            }

            // Nothing is written on the link when every address succeeds.
            if (errores.Any())
            {
                string mensajeError = string.Join(" ", errores);
                // The joined message is cut to its first 2,000 characters; for example, errors
                // totalling 2,300 characters are stored as their first 2,000.
                mensajeError = mensajeError.Length > 2000 ? mensajeError.Substring(0, 2000) : mensajeError;
                using (PensionadoBD objPensionado = new PensionadoBD(Motor))
                {
                    objPensionado.ActualizarUltimoErrorPensionado(numVinculacion, mensajeError);
                }
            }
        }

        /// <summary>
        /// Maps each public property name of the object's runtime type to its formatted value. A
        /// null object gives an empty map, which leaves every placeholder untouched.
        /// </summary>
        private Dictionary<string, string> ObtenerObjetoDiccionario<T>(T objeto) where T : class
        {
            Dictionary<string, string> diccionario = new Dictionary<string, string>();
            if (objeto == null)
                return diccionario;

            // GetType returns the runtime type, so properties declared on a derived model are
            // included as well.
            Type tipo = objeto.GetType();
            List<PropertyInfo> propiedades = tipo.GetProperties().ToList();
            foreach (PropertyInfo propiedad in propiedades)
                diccionario.Add(propiedad.Name, ValorPropiedad(propiedad, objeto));

            return diccionario;
        }

        private string ValorPropiedad<T>(PropertyInfo propiedadInfo, T objeto) where T : class
        {
            object valor = propiedadInfo.GetValue(objeto);
            // Null property values become empty strings in the template.
            if (valor == null)
                return string.Empty;
            // Matching on the type's full name also covers nullable forms such as
            // Nullable<decimal>. Decimals use "#0", so 1234.56 becomes "1235"; dates use the short
            // date format; strings are used as they are; other types such as int or bool become
            // empty.
            if (propiedadInfo.PropertyType.FullName.ToUpperInvariant().Contains("DECIMAL"))
                return Convert.ToDecimal(valor).ToString("#0");
            if (propiedadInfo.PropertyType.FullName.ToUpperInvariant().Contains("DATETIME"))
                return Convert.ToDateTime(valor).ToShortDateString();
            if (propiedadInfo.PropertyType.FullName.ToUpperInvariant().Contains("STRING"))
                return valor.ToString();
            return string.Empty;
        }

        #endregion

        /// <summary>
        /// Loads the employee's existing link numbers and derives the next one with the overload
        /// below.
        /// </summary>
        public static decimal ObtenerNumVinculacionNueva(Motor motor, decimal codEmpleado)
        {
            using (PensionadoBD objPensionado = new PensionadoBD(motor))
            {
                IEnumerable<decimal> numVinculacionLista = objPensionado.ObtenerNumVinculacionLista(codEmpleado);
                return ObtenerNumVinculacionNueva(codEmpleado, numVinculacionLista);
            }
        }

        /// <summary>
        /// Link numbers are the employee code followed by a two-digit sequence. Example: employee
        /// 123 with links 12301 and 12302 gets 12303. With no links, or only links that do not
        /// start with 123 or equal 123 itself, it gets 12301. Past 99 the sequence grows to three
        /// digits, giving 123100.
        /// </summary>
        public static decimal ObtenerNumVinculacionNueva(decimal codEmpleado, IEnumerable<decimal> numVinculacionLista)
        {
            // The code is formatted without decimals so it can serve as a string prefix.
            string sCodEmpleado = codEmpleado.ToString("#0");
            // A null or empty list gives the first number, the employee code followed by "01".
            if (numVinculacionLista == null || numVinculacionLista.Count() == 0)
                return Convert.ToDecimal(sCodEmpleado + "01");

            if (!numVinculacionLista.Any(x => x.ToString().StartsWith(sCodEmpleado) && x != codEmpleado))
                return Convert.ToDecimal(sCodEmpleado + "01");

            // The sequence is the digits after the employee code, and the highest one is taken.
            decimal consecutivoMaximo = numVinculacionLista.Where(x => x.ToString().StartsWith(sCodEmpleado) && x != codEmpleado)
                                                           .Select(x => Convert.ToDecimal(x.ToString("#0").Substring(sCodEmpleado.Length)))
                                                           .Max();
            return Convert.ToDecimal(sCodEmpleado + (consecutivoMaximo + 1).ToString("00"));
        }

        /// <summary>
        /// Reads the comma list of kinship codes for one key. A null dictionary or a missing key
        /// yields [0]; Convert.ToDecimal throws on a non-numeric entry. Example: "3,5" yields [3,
        /// 5].
        /// </summary>
        internal static List<decimal> ObtenerListaParentesco(Dictionary<string, string> dic, string parentesco)
        {
            string valor;
            if (dic == null || !dic.ContainsKey(parentesco))
                valor = "0";
            else
                valor = dic[parentesco];

            return valor.Split(',').Select(x => Convert.ToDecimal(x)).ToList();
        }

        /// <summary>
        /// Splits the retiree's share equally among the pensioners whose kinship is in the given
        /// group and adds each part to their current share, with Util.Redondeo applied to both.
        /// CalcularBeneficiarioPorcentaje calls it only after checking that the group has a member,
        /// so the count is not zero. A beneficiary link appearing twice would make Add throw.
        /// </summary>
        internal static void AsignarPorcentajeParticipacion(decimal porcentajeParticipacion, Dictionary<decimal, decimal> beneficiarioNuevoPorcentaje, List<Pensionado_MPP> parienteLista, List<decimal> tipoParienteLista)
        {
            // Number of group members, used as the divisor of the retiree's share.
            int cantidadBeneficiario = parienteLista.Count(x => tipoParienteLista.Contains(x.CODPARENTESCO.Value));
            // se determina el porcentaje a dividir por cada beneficiario
            decimal porcentajeIncrementar = Util.Redondeo(porcentajeParticipacion / cantidadBeneficiario, 5, 2);
            // se recorre la de pensionados para asignar el nuevo porcentaje
            foreach (Pensionado_MPP pension in parienteLista.Where(x => tipoParienteLista.Contains(x.CODPARENTESCO.Value)))
            {
                // A missing current share counts as 0.
                decimal porcetajeBeneficiario = Util.Redondeo(pension.PORCENTAJEPARTICIPACION.GetValueOrDefault() + porcentajeIncrementar, 5, 2);
                // Keyed by the beneficiary's link number, which is the form RetirarPension hands
                // to the accessor.
                beneficiarioNuevoPorcentaje.Add(pension.NUMVINCULACION, porcetajeBeneficiario);
            }
        }


        #region Escolaridad

        /// <summary>
        /// Selecciona el listado de pensionados cuya fecha de escolaridad se venció
        /// </summary>
        /// <param name="fechaAviso"></param>
        /// <returns></returns>
        public List<PensionadoEscolaridadVencida_M> SeleccionarPensionadoEscolaridadVencida(DateTime fechaAviso, DateTime fechaContabilidad)
        {
            using (PensionadoBD objPensionado = new PensionadoBD(Motor))
            {
                return objPensionado.SeleccionarPensionadoEscolaridadVencida(fechaAviso, fechaContabilidad);
            }
        }

        #endregion

        /// <summary>
        /// Verifica si el pensionado existe en el esquema de pensionados con una pensión
        /// </summary>
        /// <param name="motorPensionado"></param>
        /// <param name="codTipoDocumento"></param>
        /// <param name="numDocumento"></param>
        /// <returns></returns>
        public bool EstaEnEsquemaPensionadosConPension(Motor motorPensionado, decimal codTipoDocumento, string numDocumento)
        {
            // Both the accessor and the check use the Motor passed in, not the instance's own
            // Motor.
            using (PensionadoBD objPensionado = new PensionadoBD(motorPensionado))
            {
                return objPensionado.EstaEnEsquemaPensionadosConPension(motorPensionado, codTipoDocumento, numDocumento);
            }
        }

        public DateTime? ObtenerFechaDictamenPorDocumento(decimal numVinculacion, decimal tipoDocumento)
        {
            using (PensionadoBD objPensionado = new PensionadoBD(Motor))
            {
                return objPensionado.ObtenerFechaDictamenPorDocumento(numVinculacion, tipoDocumento);
            }
        }

        #region Reverso Nómina

        /// <summary>
        /// Obtiene el documento que solicita el reverso que se acaba de registrar
        /// </summary>
        /// <param name="codReversoNomina"></param>
        /// <param name="motorEntidad"></param>
        /// <returns></returns>
        public ReversarNominaDoc_MPP ObtenerDocReversoNomina(decimal codReversoNomina, Motor motorEntidad)
        {
            // The accessor runs on the instance's Motor, while motorEntidad is passed on for the
            // lookup itself.
            using (PensionadoBD objPensionado = new PensionadoBD(Motor))
            {
                return objPensionado.ObtenerDocReversoNomina(codReversoNomina, motorEntidad);
            }
        }

        #endregion

        #region Acción Pensionado (de cara a la prestacion)

        /// <summary>
        /// Acceso a la información del esquema de pensionados externo a través de un ws RestFul
        /// Si no existe el registro o el llamado al ws produce error, se accede directamente a la Bd del esquema de pensionado
        /// </summary>
        /// <param name="accionEsquemaPensionados"></param>
        /// <param name="parametros"></param>
        /// <returns></returns>
        public AccionEsquemaPensionadosResult AccionEsquemaPensionadosApi(int accionEsquemaPensionados, AccionEsquemaPensionados_M parametros)
        {
            // Prefers the remote service. When the application setting read into esGalbedex is not
            // "S", and an entity flagged USARAPI "S" has a stored connection, the request is
            // posted and its Resultado returned. A missing entity or connection falls back to the
            // direct query below; exceptions from the HTTP call are not caught here.
            using (CertificacionPrc objCertificacionPrc = new CertificacionPrc(Motor))
            {
                using (PrestacionEconomicaBD objPrestacionBD = new PrestacionEconomicaBD(Motor))
                {
                    string esGalbedex = System.Configuration.ConfigurationManager.AppSettings["UsaBDFOMAG"];
                    // Only the first entity with USARAPI "S" is considered.
                    EvbeLio.PP.Modelo.Entidad_MH entidad = objPrestacionBD.SeleccionarEntidadLista().FirstOrDefault(x => x.USARAPI == "S");
                    if (esGalbedex != "S" && entidad != null)
                    {
                        // The entity's connection comes from the stored connection records; a null
                        // result skips the remote call.
                        EvbeLio.HG.Modelo.Conexion_MH conexion = objPrestacionBD.SeleccionarConexion(entidad.CODCONEXION);

                        if (conexion != null)
                        {
                            // The endpoint address is taken from the UriAccionEsquemaPensionados
                            // application setting.
                            var conUrlAccEsqPension = System.Configuration.ConfigurationManager.AppSettings["UriAccionEsquemaPensionados"];
                            // The numeric action and its parameters form the request body
                            // unchanged.
                            AccionEsquemaPensionadosRequest requestEsqPension = new AccionEsquemaPensionadosRequest() { AccionEsquemaPensionados = accionEsquemaPensionados, Parametros = parametros };

                            return objCertificacionPrc.ClienteHttpPrestaciones<AccionEsquemaPensionadosResponse, AccionEsquemaPensionadosRequest>
                                    (conUrlAccEsqPension, requestEsqPension, conexion).Resultado;
                        }
                    }
                }
            }

            // Direct path against the pension schema.
            return AccionEsquemaPensionados(accionEsquemaPensionados, parametros);
        }

        /// <summary>
        /// Acceso a la información del esquema de pensionados
        /// </summary>
        /// <param name="accionEsquemaPensionados"></param>
        /// <param name="parametros"></param>
        /// <returns></returns>
        public AccionEsquemaPensionadosResult AccionEsquemaPensionados(int accionEsquemaPensionados, AccionEsquemaPensionados_M parametros)
        {
            // Null when the pension connection is missing and not mandatory; an empty result is
            // returned in that case.
            Motor motor = ObtenerMotorPensionadosOpcional();

            if (motor == null)
                return new AccionEsquemaPensionadosResult();

            // Each case opens the accessor it needs on the pension-schema motor and fills only the
            // result field for that action.
            switch ((EnumAccionEsquemaPensionados)accionEsquemaPensionados)
            {
                case EnumAccionEsquemaPensionados.UltimaVinculacionDetXCodEmpleado:
                    // Basic of the newest detail, looked up by employee code. A missing detail
                    // leaves Basico null.
                    using (LiquidacionPrestacionProcesoBD objLiqPresPro = new LiquidacionPrestacionProcesoBD(motor))
                    {
                        var modeloDet = objLiqPresPro.SeleccionarUltimaVinculacionDet(parametros.CodEmpleado);
                        return new AccionEsquemaPensionadosResult() { Basico = modeloDet?.BASICO };
                    }

                case EnumAccionEsquemaPensionados.UltimaVinculacionDet:
                    using (LiquidacionPrestacionProcesoBD objLiqPresPro = new LiquidacionPrestacionProcesoBD(motor))
                    {
                        // Same lookup, found by document type and number instead of the employee
                        // code.
                        var modeloDet = objLiqPresPro.SeleccionarUltimaVinculacionDet(parametros.CodTipoDocumento, parametros.NumeroDocumento);
                        return new AccionEsquemaPensionadosResult() { Basico = modeloDet?.BASICO };
                    }

                case EnumAccionEsquemaPensionados.BasicoFecha:
                    using (PrestacionOTBD objPresOtBD = new PrestacionOTBD(motor))
                    {
                        // Basic salary in force at parametros.Fecha for the document.
                        decimal basico = objPresOtBD.ObtenerBasico(parametros.NumeroDocumento, parametros.CodTipoDocumento, parametros.Fecha);
                        return new AccionEsquemaPensionadosResult() { Basico = basico };
                    }

                case EnumAccionEsquemaPensionados.Pensionado:
                    using (PrestacionBD objPrestacionBD = new PrestacionBD(motor))
                    {
                        // Only the pension type code is copied into the result, and it is null
                        // when no pension is found.
                        var modeloPension = objPrestacionBD.ObtenerPensionPensionado(parametros.CodTipoDocumento, parametros.NumeroDocumento);
                        return new AccionEsquemaPensionadosResult() { CodPensionTipo = modeloPension?.CODPENSIONTIPO };
                    }
                    
                case EnumAccionEsquemaPensionados.SustitucionPrevia:
                    using (PrestacionPensionBD objPresPendBD = new PrestacionPensionBD(motor))
                    {
                        // Earlier substitution pensions for the document, filtered by the
                        // requested prestación types.
                        var listaSustitucion = objPresPendBD.ObtenerPensionSustitucionPrevia(parametros.NumeroDocumento, parametros.CodTipoDocumento, parametros.TipoPrestacionLista);
                        return new AccionEsquemaPensionadosResult() { PensionSustitucionLista = listaSustitucion };
                    }

                case EnumAccionEsquemaPensionados.PensionadoOTDatos:
                    using (PrestacionOTBD objPrestacionOTBD = new PrestacionOTBD(motor))
                    {
                        // Lookup by link reference number; the radicado case further down uses the
                        // filing number instead.
                        var modeloPensionOT = objPrestacionOTBD.ObtenerPensionadoOTDatos(parametros.NumvinculacionRef);
                        return new AccionEsquemaPensionadosResult() { PensionadoOTDatos = modeloPensionOT };
                    }
                    
                case EnumAccionEsquemaPensionados.PensionadoReconocidas:
                    using (PrestacionOTBD objPrestacionOTBD = new PrestacionOTBD(motor))
                    {
                        var listaPensionadoOTDatos = objPrestacionOTBD.ObtenerListaPensionadoOTDatos(parametros.NumeroDocumento, parametros.CodTipoDocumento, parametros.CodTipoPrestacion);
                        return new AccionEsquemaPensionadosResult() { ListaPensionadoOTDatos = listaPensionadoOTDatos };
                    }

                case EnumAccionEsquemaPensionados.PensionadoOTDatosXRadicado:
                    using (PrestacionOTBD objPrestacionOTBD = new PrestacionOTBD(motor))
                    {
                        var modeloPensionOT = objPrestacionOTBD.ObtenerPensionadoOTDatos(parametros.NumeroRadicado);
                        return new AccionEsquemaPensionadosResult() { PensionadoOTDatos = modeloPensionOT };
                    }
                    
                case EnumAccionEsquemaPensionados.MesadaHerederosPrevia:
                    using (PrestacionPensionBD objPresPendBD = new PrestacionPensionBD(motor))
                    {
                        // Earlier heirs' payments for the document, filtered by the requested
                        // prestación types.
                        var listaPensionMesadaHerederos = objPresPendBD.ObtenerPensionMesadaHerederosPrevia(parametros.NumeroDocumento, parametros.CodTipoDocumento, parametros.TipoPrestacionLista);
                        return new AccionEsquemaPensionadosResult() { PensionesMesadaHerederos = listaPensionMesadaHerederos };
                    }

                case EnumAccionEsquemaPensionados.PensionReconocidaDatos:
                    using (PrestacionPensionBD objPresPendBD = new PrestacionPensionBD(motor))
                    {
                        var modeloPensionReconocida = objPresPendBD.ObtenerPensionReconocida(parametros.NumvinculacionRef);
                        return new AccionEsquemaPensionadosResult() { PensionReconocidaDatos = modeloPensionReconocida };
                    }

                case EnumAccionEsquemaPensionados.PensionadoInfoLista:
                    using (PensionadoBD objPenBD = new PensionadoBD(motor))
                    {
                        var lista = objPenBD.CargarPensionadoInfoLista(parametros.CodTipoDocumento, parametros.NumeroDocumento);
                        return new AccionEsquemaPensionadosResult() { PensionadoInfoLista = lista };
                    }

                case EnumAccionEsquemaPensionados.PensionadoInfo:
                    using (PensionadoBD objPenBD = new PensionadoBD(motor))
                    {
                        var pensionado = objPenBD.CargarPensionadoInfo(parametros.NumvinculacionRef);
                        return new AccionEsquemaPensionadosResult() { PensionadoInfo = pensionado };
                    }

                case EnumAccionEsquemaPensionados.PensionadoHistoriaSalarial:
                    using (PrestacionEconomicaBD objPresBD = new PrestacionEconomicaBD(motor))
                    {
                        // The pension-schema motor is also passed as an argument to the
                        // salary-history read.
                        var listaHistoriaSalarial = objPresBD.CargarHistoriaSalarial(motor, parametros.CodPrestacion, parametros.CodEmpleado, parametros.CodEntidad, parametros.FechaDesde, parametros.FechaHasta);
                        return new AccionEsquemaPensionadosResult() { HistoriaSalarial = listaHistoriaSalarial };
                    }

                case EnumAccionEsquemaPensionados.DatosPensionadoPlanta:
                    using (PensionadoBD objPenBD = new PensionadoBD(motor))
                    {
                        var datosPlanta = objPenBD.CargarDatosPensionadoPlanta(parametros.CodTipoDocumento, parametros.NumeroDocumento);
                        return new AccionEsquemaPensionadosResult() { DatosPensionadoPlanta = datosPlanta };
                    }

                case EnumAccionEsquemaPensionados.ExistePensionadoConPension:
                    using (PensionadoBD objPenBD = new PensionadoBD(motor))
                    {
                        // The motor is passed both to the accessor and as the check's argument.
                        bool esta = objPenBD.EstaEnEsquemaPensionadosConPension(motor, parametros.CodTipoDocumento, parametros.NumeroDocumento);
                        return new AccionEsquemaPensionadosResult() { ExisteEnPensionadoConPension = esta };
                    }

                case EnumAccionEsquemaPensionados.EstaActivoEnSecretaria:
                    {
                        // Unlike the other cases, this one runs on the instance's own Motor
                        // through EstaActivoEnSecretaria, not on the pension-schema motor.
                        bool esta = EstaActivoEnSecretaria(parametros.CodEmpleado);
                        return new AccionEsquemaPensionadosResult() { EstaActivoEnSecretaria = esta };
                    }

                    case EnumAccionEsquemaPensionados.PensionadoRetiradoXFallecimiento:
                    using (LiquidacionPrestacionProcesoBD objPensionado = new LiquidacionPrestacionProcesoBD(motor))
                    {
                        // Returns the link found for the document by the retired-by-death check; a
                        // null result is passed on unchanged.
                        EvbeLio.PP.Modelo.Vinculacion_MPP vinculacionPensionado = objPensionado.EsPensionadoRetiradoXFallecimiento(parametros.CodTipoDocumento, parametros.NumeroDocumento);
                        return new AccionEsquemaPensionadosResult() { Vinculacion = vinculacionPensionado };
                    }


                default:
                    // Unknown action numbers are rejected with the number in the message.
                    throw new ApplicationException(string.Format("Acción desconocida. Acción: {0}", accionEsquemaPensionados));
            }
        }

        /// <summary>
        /// Obtiene Motor Pensionados
        /// </summary>
        /// <returns></returns>
        private Motor ObtenerMotorPensionadosOpcional()
        {
            // Whether the pension connection is mandatory comes from PREPEN_LIQ_ESQPENOBL, with
            // "S" as the default.
            bool motorObligatorio = Motor.LeerConfiguracion2("PREPEN_LIQ_ESQPENOBL", "S") == "S";

            // These checks only verify that CONEXION_PEN is set and names a stored connection. If
            // either fails, a mandatory setting rethrows the exception and an optional one returns
            // null.
            try
            {
                string conexion2 = Motor.LeerConfiguracion2("CONEXION_PEN", "");
                if (string.IsNullOrWhiteSpace(conexion2))
                    throw new ApplicationException("No fue posible cargar la conexión del esquema de pensionados");

                using (ConexionBD objConBD = new ConexionBD(Motor))
                {
                    EvbeLio.HG.Modelo.Conexion_MH conexionModelo = objConBD.Seleccionar(conexion2);
                    if (conexionModelo == null)
                        throw new ApplicationException("No fue posible cargar la conexión del esquema de pensionados");
                }
            }
            catch (Exception ex)
            {
                if (motorObligatorio)
                    throw ex;
                else
                    return null;
            }

            // The motor itself is built by ObtenerMotorPensionados, which reads the same
            // configuration again.
            return ObtenerMotorPensionados(Motor);
        }

        /// <summary>
        /// Verifica si el empleado se encuentra activo en secretaria y sólo tiene 1 vinculación de pensión
        /// </summary>
        /// <param name="codEmpleado"></param>
        /// <returns></returns>
        public bool EstaActivoEnSecretaria(decimal codEmpleado, bool validarCantVinculaciones = false)
        {
            // True when the pensioner's prestación leads to a pension-schema link in estado 1.
            // With validarCantVinculaciones true, the answer is instead whether the employee has
            // more than one active link. A missing pensioner, pension or prestación code, or
            // prestación, gives false.
            using (PensionadoBD objPensionado = new PensionadoBD(Motor))
            {
                // se obtiene el pensionado de pensión
                Pensionado_MPP modelo = SeleccionarPensionadoxCdEmpleado(codEmpleado);

                if (modelo != null)
                {
                    Pension_MPP modeloPension = objPensionado.SeleccionarPensionXCodPEnsion((decimal)modelo.CODPENSION);

                    if (modeloPension != null)
                    {
                        if (modeloPension.CODPRESTACION != null)
                        {
                            // si el pensionado existe en nomina se obtiene toda su info a partir de una vinculacion
                            using (PensionadoConsultaBD objprestacion = new PensionadoConsultaBD(Motor))
                            {
                                // para llegar a la información del empleado debe acceder al esquema de la prestación por medio de la codprestacion de la pension
                                Motor motorPrestacion = ObtenerMotorGeneralExterno(Motor);
                                // The prestación is read in the external general schema through a
                                // Motor built for that call.
                                Prestacion_MPE prestacion = objprestacion.CargarPrestacion(motorPrestacion, (decimal)modeloPension.CODPRESTACION);

                                #region Esquema de pensiones

                                if (prestacion != null)
                                {
                                    // para cargar la vinculación se debe hacer en el contexto de pensionados
                                    Motor motorPensionados = ObtenerMotorEntidad(Motor, prestacion.CODENTIDAD);
                                    // The link belongs to the entity's own schema, so an accessor
                                    // for that schema is opened on a Motor built from the entity's
                                    // connection record.
                                    using (PrestacionBD objpresBD = new PrestacionBD(motorPensionados))
                                    {
                                        PrestacionInfo_MPE prestacionInfo = objpresBD.SeleccionarPrestacionInfo((decimal)modeloPension.CODPRESTACION);
                                        // Without a link number on the prestación info, the method
                                        // falls through to false.
                                        if (prestacionInfo.NUMVINCULACION != null)
                                        {
                                            using (VinculacionPrc vinPrc = new VinculacionPrc(motorPensionados))
                                            {
                                                EvbeLio.PP.Modelo.Vinculacion_MPP vinculacionModelo = vinPrc.SeleccionarModelo((decimal)prestacionInfo.NUMVINCULACION);
                                                // The active-link count is taken before either
                                                // check, in both modes.
                                                decimal cantVinculaciones = vinPrc.VinculacionesActivas(codEmpleado);
                                                // Without count validation, a link that is found
                                                // decides the answer; a missing link falls through
                                                // to false.
                                                if (vinculacionModelo != null && !validarCantVinculaciones)
                                                    return vinculacionModelo.CODVINCULACIONESTADO == 1;
                                                
                                                // With count validation, the link state is ignored
                                                // and only the count decides.
                                                if (validarCantVinculaciones)
                                                    return cantVinculaciones > 1;
                                            }
                                        }
                                    }
                                }

                                #endregion
                            }
                        }
                    }
                }
            }

            // Reached when any step of the chain is missing.
            return false;
        }

        #endregion

        #region Métodos CallCenter

        /// <summary>
        /// Insertar trazabilidad de la observacion
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <param name="observacion"></param>
        /// <param name="Modulo">Modulo en el cual se realiza la trazabilidad</param>
        /// <param name="motorEntidad"></param>
        public void InsertarTrazabilidadNomina(decimal codPrestacion, decimal CodPension, decimal NumVinculacion, string observacion, string Modulo, Motor motorEntidad)
        {
            using (PensionadoBD objPensionado = new PensionadoBD(Motor))
            {
                objPensionado.InsertarTrazabilidadObservacion(codPrestacion, CodPension, NumVinculacion, observacion, Modulo, motorEntidad);
            }
        }

        public Prestacion_MPE ObtenerPrestacionPension(decimal codPrestacion, Motor motorEntidad)
        {
            using (PensionadoBD objPensionado = new PensionadoBD(Motor))
            {
                Prestacion_MPE modelo = objPensionado.ObtenerPrestacionPension(codPrestacion, motorEntidad);

                return modelo;
            }
        }

        public PensionAsignacionDet_MPE SeleccionarAsignacionDetalle(decimal codPrestacion, decimal codPensionAsignacion, Motor motorEntidad)
        {
            using (PensionadoBD objPensionado = new PensionadoBD(Motor))
            {
                PensionAsignacionDet_MPE modelo = objPensionado.SeleccionarAsignacionDetalle(codPrestacion, codPensionAsignacion, motorEntidad);

                return modelo;
            }
        }

        public Usuario_MH UsuariosSED(string usuario, Motor motorEntidad)
        {
            using (PensionadoBD objPensionado = new PensionadoBD(Motor))
            {
                return objPensionado.UsuariosSED(usuario, motorEntidad);
            }
        }

        public PrestacionPension_MPE SeleccionarPrestacionPension(decimal codPrestacion, Motor motorEntidad)
        {
            using (PensionadoBD objPensionado = new PensionadoBD(Motor))
            {
                PrestacionPension_MPE modelo = objPensionado.SeleccionarPrestacionPension(codPrestacion, motorEntidad);

                return modelo;
            }
        }

        /// <summary>
        /// Se dedica anunlaciones de asignacion por pre fallecimiento.
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <param name="motorGeneral"></param>
        public string ActualizarUsuarioAsignadoPension(decimal codPrestacion, Motor motorGeneral)
        {
            // Keeps the current user of assignment 2 while that user is still active (INACTIVO
            // "N"). Otherwise it picks a user holding permission "U" on an object built from the
            // prestación's pension and procedure types, among the statuses from PENREP_ESTSUS. It
            // stores that assignment and returns the user, and throws when there is no candidate.
            string usuarioAsignado = "";
            // Reads the prestación in motorGeneral to learn its entity.
            Prestacion_MPE PensionModelo = ObtenerPrestacionPension(codPrestacion, motorGeneral);

            // The entity Motor is used for user lookups, while assignment and prestación data come
            // from motorGeneral.
            Motor motorPensionado = ObtenerMotorEntidad(Motor, PensionModelo.CODENTIDAD);

            // Assignment detail type 2 is the one checked here and later overwritten.
            PensionAsignacionDet_MPE modeloAsig = SeleccionarAsignacionDetalle(codPrestacion, 2, motorGeneral);

            if (modeloAsig != null)
            {
                if (modeloAsig.CODPENSIONASIGNACION == 2)
                {
                    Usuario_MH usuario = UsuariosSED(modeloAsig.USUARIO, motorPensionado);

                    if (usuario.INACTIVO == "N")
                        return modeloAsig.USUARIO;
                }
            }

            // The prestación-pension record provides the pension and procedure types for the
            // object name.
            PrestacionPension_MPE PrestacionModelo = SeleccionarPrestacionPension(codPrestacion, motorGeneral);

            //Identificador de sus objetos habilitados  GestionarPension-2-5

            string objeto = string.Format("GestionarPension-{0}-{1}", PrestacionModelo.CODTIPOPENSION, PrestacionModelo.CODTIPOTRAMITEPENSION);

            // Fixed permission letter passed to the user search.
            string permiso = "U";

            // Statuses default to "3,4,5" and are parsed with Convert.ToDecimal, so a non-numeric
            // entry throws.
            var estatus = motorPensionado.LeerConfiguracion2EF("PENREP_ESTSUS", "3,4,5").Split(',').Select(x => Convert.ToDecimal(x)).ToList();

            var ps = new PensionadoBD(Motor);

            // Candidate user for assignment type 2 on the object and permission built above.
            usuarioAsignado = ps.ObtenerUsuarioAsignarPrePension(objeto, permiso, estatus, 2, motorPensionado);

            // An empty or whitespace result means no user holds that object and permission.
            if (string.IsNullOrWhiteSpace(usuarioAsignado))
                throw new ApplicationException("Error asignando usuario a la prestación. No existen usuarios asignados al objeto " + objeto + ", permiso " + permiso + ".");

            // Saves the chosen user on the prestación's assignment of type 2.
            ps.ActualizarUsuarioSustanciacion(codPrestacion, 2, motorGeneral, usuarioAsignado);

            return usuarioAsignado;
        }

        public List<ObservacionReversarNomina> ConsultarListaObservacionesNomina(decimal codPrestacion, Motor motorEntidad)
        {
            using (PensionadoBD objPensionado = new PensionadoBD(Motor))
            {
                return objPensionado.CargarListaObservacionPrestacion(codPrestacion, motorEntidad);
            }
        }

        #endregion

        #region Métodos estáticos

        /// <summary>
        /// Builds a Motor for the pension schema from the connection record named by CONEXION_PEN.
        /// The stored password is decrypted with SeguridadBD.Desencriptar, provider and database
        /// type are cast from the record's numeric fields, and the caller's user is copied onto the
        /// new Motor. Any failure is rethrown as ApplicationException with a connection prefix.
        /// </summary>
        public static EVROLIN.HG.BD.Motor ObtenerMotorPensionados(Motor motor)
        {
            try
            {
                // A blank CONEXION_PEN setting stops before any connection record is read.
                string conexion2 = motor.LeerConfiguracion2("CONEXION_PEN", "");
                if (string.IsNullOrWhiteSpace(conexion2))
                    throw new ApplicationException("No fue posible cargar la configuración del esquema de pensionados");

                using (ConexionBD objConBD = new ConexionBD(motor))
                {
                    EvbeLio.HG.Modelo.Conexion_MH conexionModelo = objConBD.Seleccionar(conexion2);
                    if (conexionModelo == null)
                        throw new ApplicationException("No fue posible cargar la conexión del esquema de pensionados");

                    string clave = "<clave-desencriptado>";
                    string usuarioPensionado = conexionModelo.USUARIOBD;
                    string contraseñaPesionado = conexionModelo.CLAVEBD;
                    contraseñaPesionado = SeguridadBD.Desencriptar(contraseñaPesionado, clave);
                    
                    string cadenaConPension = conexionModelo.CADENACONEXION;
                    // With CONPEN_FORCON set to "2", the report connection string is used instead,
                    // with its "jdbc:oracle:thin:@" prefix replaced by "Data Source=".
                    if (motor.LeerConfiguracion2EF("CONPEN_FORCON", "1") == "2")
                    {
                        cadenaConPension = conexionModelo.CADENACONEXIONRPT.Replace("jdbc:oracle:thin:@", "Data Source=");
                    }
                    
                    // TIPOBD and PROVEEDORBD are stored as numbers and cast to the library's
                    // enums.
                    int tipoBd = Convert.ToInt32(conexionModelo.TIPOBD);
                    int proveedorBd = Convert.ToInt32(conexionModelo.PROVEEDORBD);
                    EVROLIN.HG.BD.Certificado certificadoPensionado = new EVROLIN.HG.BD.Certificado(usuarioPensionado, 
                        contraseñaPesionado, cadenaConPension, (EVROLIN.HG.BD.EnumProveedorBD)proveedorBd,
                        (EVROLIN.HG.BD.EnumTipoBD)tipoBd, conexion2, "", "", "", 1);
                    var motorPensionado = new EVROLIN.HG.BD.Motor(certificadoPensionado);

                    // Certificado.Usuario is overwritten with the caller's user after
                    // construction, while the database user stays the stored one.
                    motorPensionado.Certificado.Usuario = motor.Certificado.Usuario;

                    return motorPensionado;
                }
            }
            catch (Exception ex)
            {
                // Inner messages are flattened into the wrapper, so callers receive an
                // ApplicationException whatever the original exception type was.
                string mensaje = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                throw new ApplicationException("Error estableciendo la conexión de la prestación: " + mensaje);
            }
        }

        /// <summary>
        /// Same construction as ObtenerMotorPensionados, but for the CONEXION_GEN record and
        /// without the report-string option.
        /// </summary>
        public static EVROLIN.HG.BD.Motor ObtenerMotorGeneral(Motor motor)
        {
            try
            {
                string conexion2 = motor.LeerConfiguracion2("CONEXION_GEN", "");
                if (string.IsNullOrWhiteSpace(conexion2))
                    throw new ApplicationException("No fue posible cargar la configuración del esquema general");

                using (ConexionBD objConBD = new ConexionBD(motor))
                {
                    EvbeLio.HG.Modelo.Conexion_MH conexionModelo = objConBD.Seleccionar(conexion2);
                    if (conexionModelo == null)
                        throw new ApplicationException("No fue posible cargar la conexión del esquema general");

                    string clave = "<clave-desencriptado>";
                    string usr = conexionModelo.USUARIOBD;
                    string pwd = conexionModelo.CLAVEBD;
                    pwd = SeguridadBD.Desencriptar(pwd, clave);
                    string cadenaConPension = conexionModelo.CADENACONEXION;
                    int tipoBd = Convert.ToInt32(conexionModelo.TIPOBD);
                    int proveedorBd = Convert.ToInt32(conexionModelo.PROVEEDORBD);
                    EVROLIN.HG.BD.Certificado certificado = new EVROLIN.HG.BD.Certificado(usr, pwd, cadenaConPension, (EVROLIN.HG.BD.EnumProveedorBD)proveedorBd, (EVROLIN.HG.BD.EnumTipoBD)tipoBd, conexion2, "", "", "", 1);
                    var motorPensionado = new EVROLIN.HG.BD.Motor(certificado);
                    motorPensionado.Certificado.Usuario = motor.Certificado.Usuario;

                    return motorPensionado;
                }
            }
            catch (Exception ex)
            {
                string mensaje = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                throw new ApplicationException("Error estableciendo la conexión: " + mensaje);
            }
        }

        /// <summary>
        /// Same as ObtenerMotorGeneral but for CONEXION_GENEXT; EstaActivoEnSecretaria uses it to
        /// read prestaciones.
        /// </summary>
        public static EVROLIN.HG.BD.Motor ObtenerMotorGeneralExterno(Motor motor)
        {
            try
            {
                string conexion2 = motor.LeerConfiguracion2("CONEXION_GENEXT", "");
                if (string.IsNullOrWhiteSpace(conexion2))
                    throw new ApplicationException("No fue posible cargar la configuración del esquema general externo");

                using (ConexionBD objConBD = new ConexionBD(motor))
                {
                    EvbeLio.HG.Modelo.Conexion_MH conexionModelo = objConBD.Seleccionar(conexion2);
                    if (conexionModelo == null)
                        throw new ApplicationException("No fue posible cargar la conexión del esquema general externo");

                    string clave = "<clave-desencriptado>";
                    string usr = conexionModelo.USUARIOBD;
                    string pwd = conexionModelo.CLAVEBD;
                    pwd = SeguridadBD.Desencriptar(pwd, clave);
                    string cadenaConPension = conexionModelo.CADENACONEXION;
                    int tipoBd = Convert.ToInt32(conexionModelo.TIPOBD);
                    int proveedorBd = Convert.ToInt32(conexionModelo.PROVEEDORBD);
                    EVROLIN.HG.BD.Certificado certificado = new EVROLIN.HG.BD.Certificado(usr, pwd, cadenaConPension, (EVROLIN.HG.BD.EnumProveedorBD)proveedorBd, (EVROLIN.HG.BD.EnumTipoBD)tipoBd, conexion2, "", "", "", 1);
                    var motorPensionado = new EVROLIN.HG.BD.Motor(certificado);
                    motorPensionado.Certificado.Usuario = motor.Certificado.Usuario;

                    return motorPensionado;
                }
            }
            catch (Exception ex)
            {
                string mensaje = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                throw new ApplicationException("Error estableciendo la conexión: " + mensaje);
            }
        }

        /// <summary>
        /// Builds a Motor for an entity's own connection, found through the entity's CODCONEXION.
        /// Unlike the other builders it has no catch, so its ApplicationExceptions reach the caller
        /// unwrapped.
        /// </summary>
        public static EVROLIN.HG.BD.Motor ObtenerMotorEntidad(Motor motor, decimal codEntidad)
        {
            using (PensionadoBD objPensionado = new PensionadoBD(motor))
            using (ConexionBD objConBD = new ConexionBD(motor))
            {
                // An unknown entity code throws before any connection is read.
                EvbeLio.PP.Modelo.Entidad_MH entidad = objPensionado.SeleccionarEntidad(codEntidad);
                if (entidad == null)
                    throw new ApplicationException(string.Format("No fue posible cargar la entidad con código {0}", codEntidad));

                EvbeLio.HG.Modelo.Conexion_MH conexionModelo = objConBD.Seleccionar(entidad.CODCONEXION);
                if (conexionModelo == null)
                    throw new ApplicationException("No fue posible cargar la conexión de la entidad " + entidad.ENTIDAD);

                string clave = "<clave-desencriptado>";
                string usr = conexionModelo.USUARIOBD;
                string pwd = conexionModelo.CLAVEBD;
                pwd = SeguridadBD.Desencriptar(pwd, clave);
                string cadenaConPension = conexionModelo.CADENACONEXION;
                int tipoBd = Convert.ToInt32(conexionModelo.TIPOBD);
                int proveedorBd = Convert.ToInt32(conexionModelo.PROVEEDORBD);
                // The entity's CODCONEXION fills the connection-name slot that the other builders
                // fill with the configured name.
                EVROLIN.HG.BD.Certificado certificado = new EVROLIN.HG.BD.Certificado(usr, pwd, cadenaConPension, (EVROLIN.HG.BD.EnumProveedorBD)proveedorBd, (EVROLIN.HG.BD.EnumTipoBD)tipoBd, entidad.CODCONEXION, "", "", "", 1);
                var motorPensionado = new EVROLIN.HG.BD.Motor(certificado);
                motorPensionado.Certificado.Usuario = motor.Certificado.Usuario;

                return motorPensionado;
            }
        }

        /// <summary>
        /// Same construction as ObtenerMotorGeneral, but for CONEXION_FM, and it also sets
        /// EsEsquemaGALBEDEX on the new motor.
        /// </summary>
        public static EVROLIN.HG.BD.Motor ObtenerMotorGALBEDEX(Motor motor)
        {
            try
            {
                string conexion2 = motor.LeerConfiguracion2("CONEXION_FM", "");
                if (string.IsNullOrWhiteSpace(conexion2))
                    throw new ApplicationException("No fue posible cargar la configuración para el esquema de GALBEDEX");

                using (ConexionBD objConBD = new ConexionBD(motor))
                {
                    EvbeLio.HG.Modelo.Conexion_MH conexionModelo = objConBD.Seleccionar(conexion2);
                    if (conexionModelo == null)
                        throw new ApplicationException("No fue posible cargar la conexión del esquema de GALBEDEX");

                    string clave = "<clave-desencriptado>";
                    string usr = conexionModelo.USUARIOBD;
                    string pwd = conexionModelo.CLAVEBD;
                    pwd = SeguridadBD.Desencriptar(pwd, clave);
                    string cadenaConPension = conexionModelo.CADENACONEXION;
                    int tipoBd = Convert.ToInt32(conexionModelo.TIPOBD);
                    int proveedorBd = Convert.ToInt32(conexionModelo.PROVEEDORBD);
                    EVROLIN.HG.BD.Certificado certificado = new EVROLIN.HG.BD.Certificado(usr, pwd, cadenaConPension, (EVROLIN.HG.BD.EnumProveedorBD)proveedorBd, (EVROLIN.HG.BD.EnumTipoBD)tipoBd, conexion2, "", "", "", 1);
                    var motorPensionado = new EVROLIN.HG.BD.Motor(certificado);
                    motorPensionado.Certificado.Usuario = motor.Certificado.Usuario;
                    motorPensionado.EsEsquemaGALBEDEX = true;

                    return motorPensionado;
                }
            }
            catch (Exception ex)
            {
                string mensaje = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                throw new ApplicationException("Error estableciendo la conexión: " + mensaje);
            }
        }

        /// <summary>
        /// Same as ObtenerMotorGALBEDEX, but for CONEXION_FMEXT.
        /// </summary>
        public static EVROLIN.HG.BD.Motor ObtenerMotorGALBEDEXExterno(Motor motor)
        {
            try
            {
                string conexion2 = motor.LeerConfiguracion2("CONEXION_FMEXT", "");
                if (string.IsNullOrWhiteSpace(conexion2))
                    throw new ApplicationException("No fue posible cargar la configuración para el esquema de GALBEDEX Externo");

                using (ConexionBD objConBD = new ConexionBD(motor))
                {
                    EvbeLio.HG.Modelo.Conexion_MH conexionModelo = objConBD.Seleccionar(conexion2);
                    if (conexionModelo == null)
                        throw new ApplicationException("No fue posible cargar la conexión del esquema de GALBEDEX Externo");

                    string clave = "<clave-desencriptado>";
                    string usr = conexionModelo.USUARIOBD;
                    string pwd = conexionModelo.CLAVEBD;
                    pwd = SeguridadBD.Desencriptar(pwd, clave);
                    string cadenaConPension = conexionModelo.CADENACONEXION;
                    int tipoBd = Convert.ToInt32(conexionModelo.TIPOBD);
                    int proveedorBd = Convert.ToInt32(conexionModelo.PROVEEDORBD);
                    EVROLIN.HG.BD.Certificado certificado = new EVROLIN.HG.BD.Certificado(usr, pwd, cadenaConPension, (EVROLIN.HG.BD.EnumProveedorBD)proveedorBd, (EVROLIN.HG.BD.EnumTipoBD)tipoBd, conexion2, "", "", "", 1);
                    var motorPensionado = new EVROLIN.HG.BD.Motor(certificado);
                    motorPensionado.Certificado.Usuario = motor.Certificado.Usuario;
                    motorPensionado.EsEsquemaGALBEDEX = true;

                    return motorPensionado;
                }
            }
            catch (Exception ex)
            {
                string mensaje = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                throw new ApplicationException("Error estableciendo la conexión: " + mensaje);
            }
        }

        #endregion

        #region Actualiza error

        public void ActualizarUltimoErrorPensionado(decimal numVinculacion, string mensaje)
        {
            using (PensionadoBD objPensionado = new PensionadoBD(Motor))
            {
                objPensionado.ActualizarUltimoErrorPensionado(numVinculacion, mensaje);
            }
        }

        /// <summary>
        /// Stores an error text for the suspend, activate and retire flow, separate from
        /// ActualizarUltimoErrorPensionado.
        /// </summary>
        public void ActualizarErrorSusActRet(decimal numVinculacion, string mensaje)
        {
            using (PensionadoBD objPensionado = new PensionadoBD(Motor))
            {
                objPensionado.ActualizarErrorSusActRet(numVinculacion, mensaje);
            }
        }

        #endregion

        #region Marcar para suspender, activar, retirar

        /// <summary>
        /// Stores a candidate suspension for a link; fechaRegistraduria defaults to null and is
        /// passed through.
        /// </summary>
        public void MarcarPosibleSuspension(decimal numVinculacion, decimal? codSituacionLaboral, decimal? codVinculacionNovedad, DateTime? fecha, decimal? codPensionadoAccion, DateTime? fechaRegistraduria = null)
        {
            using (PensionadoBD objPensionado = new PensionadoBD(Motor))
            {
                objPensionado.MarcarPosibleSuspension(numVinculacion, codSituacionLaboral, codVinculacionNovedad, fecha, codPensionadoAccion, fechaRegistraduria);
            }
        }

        /// <summary>
        /// Activation counterpart, with no registry date parameter.
        /// </summary>
        public void MarcarPosibleActivacion(decimal numVinculacion, decimal? codSituacionLaboral, decimal? codVinculacionNovedad, DateTime? fecha, decimal? codPensionadoAccion)
        {
            using (PensionadoBD objPensionado = new PensionadoBD(Motor))
            {
                objPensionado.MarcarPosibleActivacion(numVinculacion, codSituacionLaboral, codVinculacionNovedad, fecha, codPensionadoAccion);
            }
        }

        /// <summary>
        /// Retirement counterpart, taking a cause code instead of situation and novelty codes.
        /// </summary>
        public void MarcarPosibleRetiro(decimal numVinculacion, decimal? codCausaRetiro, DateTime? fecha, decimal? codPensionadoAccion, DateTime? fechaRegistraduria = null)
        {
            using (PensionadoBD objPensionado = new PensionadoBD(Motor))
            {
                objPensionado.MarcarPosibleRetiro(numVinculacion, codCausaRetiro, fecha, codPensionadoAccion, fechaRegistraduria);
            }
        }

        #endregion

        #region Select relacionados con pensión

        public Pensionado_MPP SeleccionarPensionado(decimal numVinculacion)
        {
            using (PensionadoBD objPensionado = new PensionadoBD(Motor))
            {
                return objPensionado.SeleccionarPensionado(numVinculacion);
            }
        }

        public Pensionado_MPP SeleccionarPensionadoxCdEmpleado(decimal codEmpleado)
        {
            using (PensionadoBD objPensionado = new PensionadoBD(Motor))
            {
                return objPensionado.SeleccionarPensionadoXCodEmpleado(codEmpleado);
            }
        }

        public Pension_MPP SeleccionarPensionXCodPension(decimal codPension)
        {
            using (PensionadoBD objPensionado = new PensionadoBD(Motor))
            {
                return objPensionado.SeleccionarPensionXCodPEnsion(codPension);
            }
        }

        /// <summary>
        /// SuspenderPension calls this with type 9 and uses the first entry; the list is returned
        /// as the accessor gives it.
        /// </summary>
        public List<PensionadoAccion_MPP> SeleccionarPensionadoAccionXTipo(decimal codPensionadoAccionTipo)
        {
            using (PensionadoBD objPensionado = new PensionadoBD(Motor))
            {
                return objPensionado.SeleccionarPensionadoAccionXTipo(codPensionadoAccionTipo);
            }
        }

        /// <summary>
        /// The defaults false and null are passed through when the caller omits them.
        /// </summary>
        public VinculacionDet_MPP SeleccionarUltimaVinculacionDet(decimal numVinculacion, bool incluyeNoConfirmado = false, DateTime? fechaCorte = null)
        {
            using (PensionadoBD objPensionado = new PensionadoBD(Motor))
            {
                return objPensionado.SeleccionarUltimaVinculacionDet(numVinculacion, incluyeNoConfirmado, fechaCorte);
            }
        }

        #endregion

        /// <summary>
        /// Verifica si el empleado se encuentra en situación laboral suspendido
        /// </summary>
        /// <param name="numVinculacion"></param>
        /// <returns></returns>
        public bool EnSituacionLaboralSuspendido(decimal numVinculacion)
        {
            // Compares the newest detail's situation, formatted "#0", with the codes in
            // PPNOMPEN_SITLABSUS (default "0"). Entries are not trimmed, so "3, 4" matches 3 but
            // not 4. A link with no detail throws NullReferenceException here.
            VinculacionDet_MPP vinculacionDetUltima = SeleccionarUltimaVinculacionDet(numVinculacion);
            string[] codigosSitLabSuspendido = Motor.LeerConfiguracion2("PPNOMPEN_SITLABSUS", "0").Split(',');
            // se evalua usando el alias
            return codigosSitLabSuspendido.Any(x => x == vinculacionDetUltima.CODSITUACIONLABORAL.ToString("#0"));
        }

        public bool EnSituacionLaboralActivo(decimal numVinculacion)
        {
            VinculacionDet_MPP vinculacionDetUltima = SeleccionarUltimaVinculacionDet(numVinculacion);
            // Same test against PPNOMPEN_SITLABACT. Here a missing detail compares against null
            // and the result is false.
            string[] codigosSitLabSuspendido = Motor.LeerConfiguracion2("PPNOMPEN_SITLABACT", "0").Split(',');
            // se evalua usando el alias
            return codigosSitLabSuspendido.Any(x => x == vinculacionDetUltima?.CODSITUACIONLABORAL.ToString("#0"));
        }
        /// <summary>
        /// Determina si un empleado está retirado sin considerar aún la fecha de retiro efectiva
        /// </summary>
        /// <param name="numVinculacion"></param>
        /// <returns></returns>
        public bool EstaRetirado(decimal numVinculacion, bool validarContraFechaActual = true)
        {
            // Retired means a retirement date plus RETIROCONFIRMADO "S". With
            // validarContraFechaActual true, the default, the date must also not be in the future.
            // An unknown link throws.
            using (PensionadoBD objPensionado = new PensionadoBD(Motor))
            {
                // se obtiene el pensionado de pensión
                FendaNo.Modelo.PE.PEParticular.Vinculacion_MPP modeloVinculacion = objPensionado.SeleccionarVinculacion(numVinculacion);
                if (modeloVinculacion == null)
                    throw new ApplicationException(string.Format("No se encontró una vinculación con número {0}", numVinculacion));

                return modeloVinculacion.RETIROFECHA.HasValue && modeloVinculacion.RETIROCONFIRMADO?.ToString() == "S" && (!validarContraFechaActual || modeloVinculacion.RETIROFECHA.Value <= DateTime.Now);
            }
        }
    }

}
