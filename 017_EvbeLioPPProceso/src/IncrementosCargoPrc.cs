/*
 * Computes and applies salary increases through three flows that share this instance's fields. In
 * the first, IniciarValores then Aplicar loads the vinculaciones of an esquema group, validates
 * each one and hands raised rows to IncrementoRetroActivoPrc, or in update mode rewrites the basic
 * in place. In the second, CalcularIncremento or AgregarIncrementoDs fill the DatosGrid table,
 * then IniciarValoresIncrementoPorcentual and AplicarIncrementoPorcentual write new CargoValor
 * rows. In the third, employee and pensioner increments are staged in Incremento_TPP, saved, and
 * later confirmed by IniciarConfirmacionIncrementos and AplicarConfirmacionIncrementos. Progress
 * and errors go to a ProcesoEstadoPrc record that an Iniciar method must create first.
 */
using System;
using System.Data;

using EVROLIN.HG.Comun;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.PP.BD;

namespace EvbeLio.PP.Proceso
{
	/// <summary>
	/// Incrementos salariales por cargo, esquema, empleado y pensionado
	/// </summary>
	public class IncrementosCargoPrc : BasePrc
	{
		/// <summary>
		/// Increment date shared by the apply methods. IniciarValores sets it to DateTime.Now when
		/// given an empty string, the other Iniciar methods take it as given, and
		/// AplicarConfirmacionIncrementos overwrites it with each staged row's date.
		/// </summary>
		private DateTime dtFechaIncremento;
		private DateTime dtFechaActoAdministrativo;
		/// <summary>
		/// Esquema group filter parsed in IniciarValores; an empty string becomes 0, which is
		/// passed on to the loading queries as it is.
		/// </summary>
		private decimal dEsquemaGrupo;
		private decimal dCodActoAdministrativo;
		/// <summary>
		/// Employee filter parsed in IniciarValores; an empty string becomes 0 before it reaches
		/// CargarVinculacionesFecha or CargarVinculacionesActualizacion.
		/// </summary>
		private decimal dCodEmpleado;
		/// <summary>
		/// Code of the process-state record that every EstadoSet call in this class updates.
		/// ProcesoEstadoPrc.Nuevo returns it, and IniciarAplicarEmpleado can also set it directly.
		/// </summary>
		private long lCodProcesoEstado;
		private string sNumeroActoAdministrativo;
		/// <summary>
		/// Chooses the branch in Aplicar: false runs the full increment with retroactive
		/// generation, true only rewrites basics on the loaded details.
		/// </summary>
		private bool bActualizar;
		/// <summary>
		/// Only passed to CargarVinculacionesFecha, so it affects which rows Aplicar loads and
		/// nothing else in this class.
		/// </summary>
		private bool bInactivos;
		/// <summary>
		/// When true, AplicarConfirmacionIncrementos also records a mesada increase and may update
		/// the pensioner's shared value for each confirmed detail.
		/// </summary>
		public bool EsIncrementoPensionado { get; set; }
        /// <summary>
        /// Passed as the last argument to IncrementoRetroActivoPrc.IniciarValores in Aplicar; the
        /// confirmation flow passes false in its place.
        /// </summary>
        public bool esOrigenIncrementoEsquema { get; set; } = false;

        /// <summary>
        /// Dataset handed in by IniciarValoresIncrementoPorcentual or IniciarValoresEmpleado. It is
        /// read by the apply and save methods, and Dispose disposes it even though the caller
        /// supplied it.
        /// </summary>
        private ProcesosDs dsIncremento;

		/// <summary>
		/// Stays null until one of the Iniciar methods creates it. The apply, save and
		/// GenerarIncremento paths call EstadoSet on it, including inside their catch blocks, so an
		/// Iniciar call must come first.
		/// </summary>
		ProcesoEstadoPrc prcProcesoEstado;

		/// <summary>
		/// Constructor
		/// </summary>
		public IncrementosCargoPrc(Motor MotorPrc) : base(MotorPrc)
		{
			ProcesosDs Capacitacion_PPDs = new ProcesosDs();				
		}

		/// <summary>
		///
		/// Liberar Recursos
		///
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// The dataset is disposed only on an explicit Dispose, but the reference is cleared on
			// both paths before the base class releases its own resources.
			if(disposing)
			{
				dsIncremento?.Dispose();
			}
			dsIncremento = null;

			base.Dispose(disposing);
		}				

		/// <summary>
		/// Iniciar el proceso de incrementos por esquema
		/// </summary>
		public long IniciarValores(string FechaIncremento, string CodEsquemaGrupo, decimal CodActoAdministrativo,
		DateTime FechaActoAdministrativo, string NumeroActoAdministrativo, bool Actualizar, bool Inactivos, string CodEmpleado)
		{
			// An empty string means "today"; any other text goes through Fecha.ParseFecha, and a
			// parse failure escapes before any process record is created.
			if (FechaIncremento == "")
				dtFechaIncremento = DateTime.Now;
			else
				dtFechaIncremento = Fecha.ParseFecha(FechaIncremento);

			// decimal.Parse throws on non-numeric text. For example "12" becomes 12, and ""
			// becomes 0 through the branch above.
			if (CodEsquemaGrupo == "")
				dEsquemaGrupo = 0;
			else
				dEsquemaGrupo = decimal.Parse(CodEsquemaGrupo);
			dCodActoAdministrativo = CodActoAdministrativo;
			dtFechaActoAdministrativo = FechaActoAdministrativo;
			sNumeroActoAdministrativo = NumeroActoAdministrativo;
			bActualizar = Actualizar;
			bInactivos = Inactivos;

			// Same rule as the esquema group: an empty string gives 0, otherwise the text must
			// parse as a decimal.
			if (CodEmpleado == "")
				dCodEmpleado = 0;
			else
				dCodEmpleado = decimal.Parse(CodEmpleado);

			// A fresh process-state record is created on each call. Its description carries the
			// short increment date and the "IC" code, and the returned code is what the caller
			// tracks while Aplicar runs.
			prcProcesoEstado = new ProcesoEstadoPrc(Motor);
			lCodProcesoEstado = prcProcesoEstado.Nuevo("Incrementos salariales por esquema, Fecha Incremento " + dtFechaIncremento.ToShortDateString(), "IC");
			return lCodProcesoEstado;
		}


		/// <summary>
		/// Aplicar los incrementos salariales por grupo de esquema
		/// </summary>
		public void Aplicar()
		{
			// dCodEncargo is later filled from the row's BasicoEncargo and compared against
			// dBasicoEncargo, the encargo basic looked up for the increment date.
			decimal dCodEncargo = 0;
			decimal dBasicoEncargo;
			object oFechaFin;
			object oFechaFinVinculacion;
			object oFechaFinLiq;
			object oFechaLiqRetroActivo;
			object oBasicoEncargo;
			object oCodAreaEducativa;
			object oCodEncargo = null;
			object oCodOcurrenciaRef = null;

			object oRefNumVinculacion;
			object oRefVinculacionDet;
			object oObs;
			object oNumeroActoAdministrativo;
			object oFechaActoAdministrativo;
			object oCodActoAdministrativo;
			DateTime dtFechaIni;
			object oCodAreaEducativaTecnica;
			object oCodNivelDicta;
			object oCodNivelEducacion;
			object oCodOcurrencia;
			object oGradoEncargo;
			object oOtraAreaEducativaTecnica;
			object oCodDependenciaEncargo;
			object oCodCentroCostoEncargo;
			object oCodPosicion = null;
			// Declared outside the try so both catch blocks can prefix the error with the last
			// progress message and show which row failed.
			string sMensaje = "";
			string sBitacora = "";

			// Metodo de trabajo
			//	1. Realizar cruces y filtros de vinculacion
			//	3. Si existe registro calcular los incrementos y el rango de fechas en que aplica
			//	4. Actualizar los registros
			//		A. registro vigente sin pagos actualiza el basico
			//		B. registro vigente con pagos, se cierra la actual y se crea una nueva
			//		C. registro anterior, se cierra el valor anterior con fecha vigencia incremento - 1, se abre nuevo corte
			//	5. Crear registro de incrementos retroactivos entre la fecha de corte y la fecha de incremento , borrar los otors estados del incremento
			//      retroactivo y agregar este.  (este se calcula en el motor)
			try
			{
				// Both data helpers are scoped to the whole run. ProcesosBD also holds
				// TablaVincDetInc, which the loops below read after the Cargar call fills it.
				using (ProcesosBD ProcesosBD = new ProcesosBD(Motor))
				using (ClasesGeneralesBD ClasesGeneralesBD = new ClasesGeneralesBD(Motor))
				{
					if(!bActualizar)
					{
						// One IncrementoRetroActivoPrc serves every row. Its flag is set before
						// the loop so each GenerarRetroActivo call runs in the PP increment mode.
						using (IncrementoRetroActivoPrc IncrementoRetroActivoPrc = new IncrementoRetroActivoPrc(Motor))
						{
							IncrementoRetroActivoPrc.bEsProcesoIncrementoPP = true;
							Motor.Auditoria.Pista("PP", 146, "Inicio aplicar incrementos por esquema. Fecha=" + dtFechaIncremento +
								" GrupoEsquema=" + dEsquemaGrupo);
							// These EstadoSet calls mark the loading phases before per-row
							// progress starts at 0.
							prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", "Leyendo registros de vinculacion", 1, false);
							// cargar tabla tempoarl con todas las vinculaciones que comparten ese grupo de eesquema en la fecha de
							//ingreso del incremento
							ProcesosBD.CargarVinculacionesFecha(dtFechaIncremento, dEsquemaGrupo, dCodActoAdministrativo, sNumeroActoAdministrativo, bInactivos, dCodEmpleado);
							prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", "Registros cargados de vinculacion", 1, false);
							// ciclo para aplicar incrementos
							int I = 0;
							// Only used for progress text and percentage. The loop body never runs
							// when it is 0, so the division in the progress call cannot be by
							// zero.
							int TotalRegistros = ProcesosBD.TablaVincDetInc.Rows.Count;
							prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", "Preparando Datos " + TotalRegistros, 3, false);
							prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", "Aplicar Incremento a " + TotalRegistros, 0, false);
							foreach (ProcesosDs.VincDetIncRow rVincDet in ProcesosBD.TablaVincDetInc)
							{
								// Each row gets its own transaction, committed at the end of the
								// body. An exception rolls back only the current row in the catch,
								// leaves earlier rows committed and stops the remaining rows.
								Motor.BeginTransaction();
								I = I + 1;
								sMensaje = string.Format("Aplicando incremento {0} de {1}, Empleado {2}, Vinculacion {3}, VinculacionDet {4}", I, TotalRegistros, rVincDet.CodEmpleado, rVincDet.NumVinculacion, rVincDet.VinculacionDet);
								// Integer division truncates the percentage: row 1 of 3 gives
								// 100/3 = 33, row 2 gives 66 and row 3 gives 100.
								prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", sMensaje, (decimal)(I * 100 / TotalRegistros), false);
								// The three-argument overload always checks date consistency and
								// the entry date, but checks the active detail only when the
								// estado is 1. Any failure throws ApplicationException and ends
								// the whole run.
								ValidarInformacionVinculacionRetro(rVincDet.NumVinculacion, dtFechaIncremento.ToShortDateString(), rVincDet.CodVinculacionEstado);
								dBasicoEncargo = 0;
								// A row with an encargo gets the encargo basic that applies at the
								// increment date for its grade. Without an encargo both values are
								// zero, so the encargo part of the comparison below is false.
								if (!rVincDet.IsCodEncargoNull())
								{
									prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", "Buscar BasicoEncargo " + rVincDet.NumVinculacion.ToString() + " " + rVincDet.CodEncargo + " " + rVincDet.GradoEncargo, 0, false);
									dBasicoEncargo = ProcesosBD.BasicoFecha(rVincDet.CodEncargo, dtFechaIncremento, rVincDet.GradoEncargo);
									dCodEncargo = rVincDet.BasicoEncargo;
								}
								else
								{
									dBasicoEncargo = 0;
									dCodEncargo = 0;
								}

								// An open detail passes DBNull as its end date to
								// GenerarRetroActivo.
								if (!rVincDet.IsFechaFinNull())
									oFechaFin = rVincDet.FechaFin;
								else
									oFechaFin = System.DBNull.Value;

								// Strict less-than, so only raises are applied. For example Basico
								// 1,000,000 with CVBasico 1,050,000 is processed, while an equal
								// or lower CVBasico with no encargo raise skips the row and just
								// commits the empty transaction.
								if (rVincDet.Basico < rVincDet.CVBasico || dCodEncargo < dBasicoEncargo)
								{
									// When the vinculacion has any payment, pending retro
									// novelties for this increment date are deleted and one is
									// inserted that spans the increment date to the last payment
									// date. This keeps one "P" novelty per increment date.
									if (ProcesosBD.ObtenerMaxFechaPago(rVincDet.NumVinculacion, "1, 4") !=
										System.DBNull.Value)
									{
										DateTime FechaPago = (DateTime)ProcesosBD.ObtenerMaxFechaPago(rVincDet.NumVinculacion, "1, 4");
										ProcesosBD.BorrarNovIncrementoRetro(rVincDet.NumVinculacion, dtFechaIncremento, "P");
										// Next listing number of the retro-novelty sequence for
										// this vinculacion, used as the new novelty's key.
										decimal dNumListado = Motor.SecuenciaCodigo("NovRetroActivo_TCL",
											"NumVinculacion", "SecuenciaNovRetroActivo", rVincDet.NumVinculacion.ToString());
										ProcesosBD.InsertarNovIncrementoRetro( rVincDet.NumVinculacion, dNumListado,
												dtFechaIncremento, FechaPago, System.DBNull.Value,
												dCodActoAdministrativo, dtFechaActoAdministrativo, sNumeroActoAdministrativo, "P" );
									}

									sBitacora =
										string.Format("Inicio CodProceso = {0}, FechaIncremento={1}", lCodProcesoEstado, dtFechaIncremento.ToShortDateString());
									// Start and end audit entries bracket the retroactive work for
									// each vinculacion under the same process code.
									Motor.Auditoria.Pista(rVincDet.NumVinculacion, "PP", "IncrementosGrupoEsquema", "E", sBitacora);
									using (VinculacionDetBD VinculacionDetBD = new VinculacionDetBD(Motor))
									{
										// Loads the exact detail being raised. The work below runs
										// only when exactly one row comes back, otherwise the row
										// is skipped without error.
										VinculacionDetBD.Seleccionar(rVincDet.NumVinculacion,rVincDet.VinculacionDet);
										VinculacionDetDs.VinculacionDet_TPPDataTable TablaVinculacion =(VinculacionDetDs.VinculacionDet_TPPDataTable)VinculacionDetBD.DataSource;
										if (TablaVinculacion.Rows.Count == 1)
										{
											VinculacionDetDs.VinculacionDet_TPPRow rVinculacion = (VinculacionDetDs.VinculacionDet_TPPRow)TablaVinculacion.Rows[0];
											// The latest detail of the vinculacion is passed to
											// GenerarRetroActivo, so it can tell whether the row
											// being raised is the current one.
											decimal VinculacionDetActual = VinculacionDetBD.ObtenerVinculacionDetUltima(rVincDet.NumVinculacion);
											// Each nullable column is tested with its IsXNull
											// method before being read, because typed DataRow
											// properties throw StrongTypingException on null; a
											// null becomes DBNull.Value for the parameters.
											if (rVinculacion.IsFechaFinLiqNull())
												oFechaFinLiq = System.DBNull.Value;
											else
												oFechaFinLiq = rVinculacion.FechaFinLiq;
											if (rVinculacion.IsFechaFinNull())
												oFechaFinVinculacion = System.DBNull.Value;
											else
												oFechaFinVinculacion = rVinculacion.FechaFin;
											if (rVinculacion.IsFechaLiqRetroActivoNull())
												oFechaLiqRetroActivo = System.DBNull.Value;
											else
												oFechaLiqRetroActivo = rVinculacion.FechaLiqRetroActivo;
											if (rVinculacion.IsBasicoEncargoNull())
												oBasicoEncargo = System.DBNull.Value;
											else
												oBasicoEncargo = rVinculacion.BasicoEncargo;
											if (rVinculacion.IsCodAreaEducativaNull())
												oCodAreaEducativa = System.DBNull.Value;
											else
												oCodAreaEducativa = rVinculacion.CodAreaEducativa;
											if (rVinculacion.IsCodAreaEducativaTecnicaNull())
												oCodAreaEducativaTecnica = System.DBNull.Value;
											else
												oCodAreaEducativaTecnica = rVinculacion.CodAreaEducativaTecnica;
											if (rVinculacion.IsCodNivelEducacionNull())
												oCodNivelEducacion = System.DBNull.Value;
											else
												oCodNivelEducacion = rVinculacion.CodNivelEducacion;
											if (rVinculacion.IsCodNivelDictaNull())
												oCodNivelDicta = System.DBNull.Value;
											else
												oCodNivelDicta = rVinculacion.CodNivelDicta;
											if (rVinculacion.IsCodActoAdministrativoNull())
												oCodActoAdministrativo = System.DBNull.Value;
											else
												oCodActoAdministrativo = rVinculacion.CodActoAdministrativo;
											if (rVinculacion.IsFechaActoAdministrativoNull())
												oFechaActoAdministrativo = System.DBNull.Value;
											else
												oFechaActoAdministrativo = rVinculacion.FechaActoAdministrativo;
											if (rVinculacion.IsCodEncargoNull())
												oCodEncargo = System.DBNull.Value;
											else
												oCodEncargo = rVinculacion.CodEncargo;
											if (rVinculacion.IsNumeroActoAdministrativoNull())
												oNumeroActoAdministrativo = System.DBNull.Value;
											else
												oNumeroActoAdministrativo = rVinculacion.NumeroActoAdministrativo;
											if (rVinculacion.IsObsNull())
												oObs = System.DBNull.Value;
											else
												oObs = rVinculacion.Obs;
											if (rVinculacion.IsRefNumVinculacionNull())
												oRefNumVinculacion = System.DBNull.Value;
											else
												oRefNumVinculacion = rVinculacion.RefNumVinculacion;
											if (rVinculacion.IsRefVinculacionDetNull())
												oRefVinculacionDet = System.DBNull.Value;
											else
												oRefVinculacionDet = rVinculacion.RefVinculacionDet;
											if (rVinculacion.IsGradoEncargoNull())
												oGradoEncargo = System.DBNull.Value;
											else
												oGradoEncargo = rVinculacion.GradoEncargo;
											if (rVinculacion.IsOtraAreaEducativaTecnicaNull())
												oOtraAreaEducativaTecnica = System.DBNull.Value;
											else
												oOtraAreaEducativaTecnica = rVinculacion.OtraAreaEducativaTecnica;
											if (rVinculacion.IsCodDependenciaEncargoNull())
												oCodDependenciaEncargo = System.DBNull.Value;
											else
												oCodDependenciaEncargo = rVinculacion.CodDependenciaEncargo;
											if (rVinculacion.IsCodCentroCostoEncargoNull())
												oCodCentroCostoEncargo = System.DBNull.Value;
											else
												oCodCentroCostoEncargo = rVinculacion.CodCentroCostoEncargo;
											if (!rVinculacion.IsFechaIniNull())
												dtFechaIni = rVinculacion.FechaIni;
											else
												dtFechaIni = DateTime.MinValue;
											if (rVinculacion.IsCodOcurrenciaNull())
												oCodOcurrencia = System.DBNull.Value;
											else
												oCodOcurrencia = rVinculacion.CodOcurrencia;
											if (rVinculacion.IsCodOcurrenciaRefNull())
												oCodOcurrenciaRef = System.DBNull.Value;
											else
												oCodOcurrenciaRef = rVinculacion.CodOcurrenciaRef;
											if(rVinculacion.IsCodPosicionNull())
												oCodPosicion = System.DBNull.Value;
											else
												oCodPosicion = rVinculacion.CodPosicion;

											// The new basic is the row's CVBasico and the encargo
											// basic is the value looked up above. The act code,
											// date and number come from this run, not from the
											// stored detail, so the new detail carries the act
											// that authorises the increase.
											IncrementoRetroActivoPrc.IniciarValores(
												rVinculacion.CodEmpleado,
												rVinculacion.VinculacionDet,
												rVinculacion.NumVinculacion,
												rVincDet.FechaIni,
												oFechaFinVinculacion,
												rVinculacion.CodEsquema,
												rVinculacion.CodCargoEmpresa,
												rVinculacion.CodNivelContratacion,
												rVinculacion.CodFrecuencia,
												rVinculacion.CodDedicacionLaboral,
												rVinculacion.CodCentroCosto,
												rVincDet.CVBasico,
												rVinculacion.CodTurno,
												rVinculacion.CodSituacionLaboral,
												oCodEncargo,
												dBasicoEncargo,
												rVinculacion.CodGrupoRiesgo,
												rVinculacion.CodSucursal,
												rVinculacion.CodDependencia,
												rVinculacion.ManejaPuntos,
												2,
												rVinculacion.CodArea,
												rVinculacion.CodCiudadUbicacionLaboral,
												rVinculacion.TipoReg,
												oRefNumVinculacion,
												rVinculacion.RealVinculacionDet,
												oRefVinculacionDet,
												oCodAreaEducativa,
												oCodAreaEducativaTecnica,
												oCodNivelEducacion,
												oCodNivelDicta,
												rVinculacion.CodVinculacionTipo,
												oObs,
												dCodActoAdministrativo,
												dtFechaActoAdministrativo,
												sNumeroActoAdministrativo,
												rVinculacion.Usuario,
												rVinculacion.HorasTrab,
												rVinculacion.Grado,
												oGradoEncargo,
												"4",
												oOtraAreaEducativaTecnica,
												oCodDependenciaEncargo,
												oCodCentroCostoEncargo,
												oCodOcurrencia,
												oCodOcurrenciaRef,
												oCodPosicion,
												esOrigenIncrementoEsquema);
												// Runs after IniciarValores has loaded the new
												// detail values. It receives the detail's own start
												// and end, the current detail number and the
												// increment date to build the retroactive records.
												IncrementoRetroActivoPrc.GenerarRetroActivo(rVincDet.NumVinculacion,
												rVincDet.VinculacionDet,
												rVincDet.FechaIni,
												oFechaFin,
												VinculacionDetActual,
												dtFechaIncremento);
											
											sBitacora =
												string.Format("Fin CodProceso = {0}, FechaIncremento = {1}", lCodProcesoEstado, dtFechaIncremento.ToShortDateString());
											Motor.Auditoria.Pista(rVincDet.NumVinculacion, "PP", "IncrementosGrupoEsquema", "E", sBitacora);
										}
									}
								}						
								// Checked because an exception before this point has already left
								// through the catch; rows skipped by the basic comparison still
								// commit the transaction opened for them.
								if (Motor.TransaccionActiva)
									Motor.CommitTransaction();
							}
							// Closing audit entry and final "T" state at 100 are reached only when
							// every row succeeded.
							Motor.Auditoria.Pista("PP", "IncrementosCargo", "E", "Termina aplicar incrementos por cargo. Fecha = " + dtFechaIncremento +
								" GrupoEsquema = " + dEsquemaGrupo);
							prcProcesoEstado.EstadoSet(lCodProcesoEstado, "T", "Proceso terminado", 100, false);
						}
					}
					else
					{
						// actualizar vigencia y actos administrativos
						ProcesosBD.CargarVinculacionesActualizacion(dEsquemaGrupo, dCodActoAdministrativo,
							dtFechaActoAdministrativo, sNumeroActoAdministrativo, dCodEmpleado);

						// ciclo para aplicar incrementos
						int I = 0;
						// Update mode: rows come from CargarVinculacionesActualizacion, with no
						// validation and no retroactive novelties. Each row again gets its own
						// transaction.
						int TotalRegistros = ProcesosBD.TablaVincDetInc.Rows.Count;
						foreach (ProcesosDs.VincDetIncRow rVincDet in ProcesosBD.TablaVincDetInc)
						{
							Motor.BeginTransaction();
							I = I + 1;
							sMensaje = string.Format("Actualizar incremento {0} de {1}, Empleado {2}, Vinculacion {3}, VinculacionDet {4}", I, TotalRegistros, rVincDet.CodEmpleado, rVincDet.NumVinculacion, rVincDet.VinculacionDet);
							// Same truncating percentage as the increment branch.
							prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", sMensaje, (decimal)(I * 100 / TotalRegistros), false);

							dBasicoEncargo = 0;
							// The encargo basic is recomputed at the increment date so an encargo
							// change is detected even when the main basic is unchanged.
							if (!rVincDet.IsCodEncargoNull())
							{
								dBasicoEncargo = ProcesosBD.BasicoFecha(rVincDet.CodEncargo, dtFechaIncremento,
									rVincDet.GradoEncargo);
								dCodEncargo = rVincDet.BasicoEncargo;
							}
							else
							{
								dBasicoEncargo = 0;
								dCodEncargo = 0;
							}

							// si el basico es diferente o el basivo encargo tambien actualizar
							if (rVincDet.Basico != rVincDet.CVBasico || dCodEncargo != dBasicoEncargo)
							{
								// Reached when either basic differs in any direction, so unlike
								// the increment branch this also writes decreases.
								using (VinculacionDetBD VinculacionDetBD = new VinculacionDetBD(Motor))
								{
									// The detail is serialized before and after ActualizarBasico,
									// so the "U" audit entry carries the new and previous images.
									// Moving the first snapshot after the update would make both
									// images equal.
									VinculacionDetBD.Seleccionar(rVincDet.NumVinculacion, rVincDet.VinculacionDet, true);
									string sRegistroInicial =Motor.Auditoria.SerializarJson(VinculacionDetBD.DataSource);
									ProcesosBD.ActualizarBasico(rVincDet.NumVinculacion, rVincDet.VinculacionDet,
										rVincDet.CVBasico, dBasicoEncargo);
									VinculacionDetBD.Seleccionar(rVincDet.NumVinculacion, rVincDet.VinculacionDet, true);
									string sRegistro  = Motor.Auditoria.SerializarJson(VinculacionDetBD.DataSource);
									Motor.Auditoria.Pista("PP", "VinculacionDet", "U", sRegistro, sRegistroInicial);
								}
							}
							// Commits the row; a failure in ActualizarBasico reaches the catch,
							// which rolls back only this row.
							if (Motor.TransaccionActiva)
								Motor.CommitTransaction();
						}
						prcProcesoEstado.EstadoSet(lCodProcesoEstado, "T", "Proceso terminado", 100, false);

					}
				}
			}
			catch (ApplicationException ex)
			{
				// Expected validation failures record only the message. Any other exception
				// records ex.ToString, which includes the stack trace; both roll back the open row
				// transaction and mark the process "E" at 0.
				UtilHG.EventoCatch(ex);
				if (Motor.TransaccionActiva)
					Motor.RollbackTransaction();
				prcProcesoEstado.EstadoSet(lCodProcesoEstado, "E", sMensaje + ". Error: " + ex.Message, 0, false);
			}
			catch (Exception ex)
			{
				UtilHG.EventoCatch(ex);
				if (Motor.TransaccionActiva)
					Motor.RollbackTransaction();
				prcProcesoEstado.EstadoSet(lCodProcesoEstado, "E", sMensaje + ". Error: " + ex.ToString(), 0, false);
			}
		}

		/// <summary>
		/// Validar permiso de incrementos salariales
		/// </summary>
		public void InicializaIncrementos(ProcesosDs dsProcesos)
		{
			// Only checks the "IncrementosSalariales" permission with "E"; the dataset argument is
			// not touched.
			Motor.Seguridad.Permiso("IncrementosSalariales", "E");
		}

		public void CalcularIncremento(ProcesosDs dsProcesos, string CodCargo, string Grado, string Cargo, DateTime FechaIncremento, decimal Porcentaje, int MetodoRedondeo)
		{
			DataRow Fila;
			decimal Incremento = 0;
			using (ProcesosBD ProcesosBD = new ProcesosBD(Motor))
			{
				// Fills ProcesosBD.TablaCargoValor with the cargo values for the cargo and grade
				// at the date; each returned row yields one grid row.
				ProcesosBD.ObtenerCargoValor(CodCargo, Grado, FechaIncremento);
				ProcesosDs.CargoValorDataTable TablaCargoValor = ProcesosBD.TablaCargoValor;
				if (TablaCargoValor.Rows.Count > 0)
				{
					foreach (ProcesosDs.CargoValorRow rCargoValor in TablaCargoValor.Rows)
					{
						Incremento = decimal.Parse(rCargoValor.Basico.ToString());
						// The basic is raised by the percentage, then rounded to a multiple of
						// MetodoRedondeo. With Basico 1,234,567, 5 percent and 100,
						// 1,296,295.35/100 = 12,962.9535 rounds to 12,963, giving 1,296,300.
						// decimal.Round uses banker's rounding, so an exact .5 goes to the even
						// multiple, and MetodoRedondeo 0 throws DivideByZeroException.
						Incremento = decimal.Round(Incremento * (1 + Porcentaje / 100)/ MetodoRedondeo, 0) * MetodoRedondeo;
						// The grid row takes Cargo from the parameter but Grado and FechaIni from
						// the cargo value row, so one call can add several grades when the lookup
						// returns them.
						Fila = dsProcesos.Tables["DatosGrid"].NewRow();
						Fila["CodCargo"] = CodCargo.ToString();
						Fila["Cargo"] = Cargo.ToString();
						Fila["Grado"] = rCargoValor.Grado.ToString();
						Fila["BasicoAnterior"] = decimal.Parse(rCargoValor.Basico.ToString());
						Fila["NuevoValor"] = Incremento;
						Fila["FechaIni"] = rCargoValor.FechaIni;
						// Any failure while adding the row is rethrown as the "records already
						// exist" ApplicationException; rows added earlier in the loop stay in the
						// grid.
						try
						{
							dsProcesos.DatosGrid.Rows.Add(Fila);
						}
						catch (Exception)
						{
							throw new ApplicationException("Ya existen registros para cargo, fecha y grado seleccionado");
						}
					}
				}
			}
		}

		/// <summary>
		/// Adds a manually entered grid row with no rounding. Cargo is filled with the code itself,
		/// and an add failure is not caught here.
		/// </summary>
		public void AgregarIncrementoDs(ProcesosDs dsProcesos, string CodCargo, string Grado, DateTime FechaIni, decimal Basico, decimal NuevoValor)
		{
			DataRow Fila;
			Fila = dsProcesos.Tables["DatosGrid"].NewRow();
			Fila["CodCargo"] = CodCargo.ToString();
			Fila["Grado"] = Grado.ToString();
			Fila["Cargo"] = CodCargo.ToString();
			Fila["FechaIni"] = FechaIni;
			Fila["BasicoAnterior"] = decimal.Parse(Basico.ToString());
			Fila["NuevoValor"] = decimal.Parse(NuevoValor.ToString());
			dsProcesos.DatosGrid.Rows.Add(Fila);
		}
		

		/// <summary>
		/// Stores the grid dataset and date for AplicarIncrementoPorcentual and opens a new process
		/// record whose description uses the full DateTime text.
		/// </summary>
		public long IniciarValoresIncrementoPorcentual(ProcesosDs dsProcesos, DateTime FechaIncremento)
		{
			dsIncremento = dsProcesos;
			dtFechaIncremento = FechaIncremento;
			prcProcesoEstado = new ProcesoEstadoPrc(Motor);
			lCodProcesoEstado = prcProcesoEstado.Nuevo("Incrementos salariales por cargo, Fecha Incremento " + FechaIncremento.ToString(), "IC");
			return lCodProcesoEstado;
		}

		/// <summary>
		/// Writes a new CargoValor row from the increment date for each grid row, then closes the
		/// previous row on the day before. This method opens no transaction of its own, and its
		/// catch only records the error state.
		/// </summary>
		public void AplicarIncrementoPorcentual()
		{
			DateTime FechaIncrementoAnt;
			int I;
			int TotalRegistros;
			string sMensaje = "";
			try
			{
				using (ProcesosBD ProcesosBD = new ProcesosBD(Motor))
				{
					I = 0;
					TotalRegistros = dsIncremento.DatosGrid.Rows.Count;

					// Closing date of the previous value: for increment day D the old row ends on
					// D minus one day, so the two periods do not overlap.
					FechaIncrementoAnt = dtFechaIncremento.AddDays(-1);
					Motor.Auditoria.Pista("PP", "IncrementosCargo", "E", "Inicio aplicar incrementos por cargo. Fecha=" + dtFechaIncremento +	" ");

					foreach (ProcesosDs.DatosGridRow rDatos in dsIncremento.DatosGrid.Rows)
					{
						I = I + 1;
						// When configuration 6226 reads "S" (any case), the new value is inserted
						// once per esquema listed by EsquemaLsSel; otherwise it is inserted once
						// under the esquema code "0".
						if (Motor.LeerConfiguracion(6226, "N").Equals("S", StringComparison.OrdinalIgnoreCase))
						{
							//Se declara el esquema que originara la caracteristica por banda salarial
							EsquemaLsSel EsquemaLsSel = new EsquemaLsSel(Motor, false);
							EsquemaLsSel.CargarDatos();
	                        //Se realiza el incremento por cada regimen salarial obtenemos.
	                        foreach (DataRow Reg in EsquemaLsSel.DataSource.Rows)
	                        {
	                            // The end date for the new row is read before the duplicate check
	                            // and insert, so the new period can inherit the end of the period
	                            // it falls into.
	                            object oFechaFin = ProcesosBD.ObtenerFechaFinCargoValor(rDatos.CodCargo, rDatos.Grado, dtFechaIncremento.ToShortDateString(), Reg.ItemArray[0].ToString());

	                            // A CargoValor row already at the increment date throws
	                            // ApplicationException. This stops the whole loop, with earlier
	                            // inserts already written.
	                            if (ProcesosBD.ExisteRegistroCargoValor(rDatos.CodCargo, rDatos.Grado, dtFechaIncremento.ToShortDateString(), Reg.ItemArray[0].ToString()))
	                            throw new ApplicationException("Ya existe registro en CargoValor");

	                            Motor.Auditoria.Pista("PP", "CargoValor_TPP", "I", "Aplicando incremento. Fecha=" + dtFechaIncremento + " CodCargo=" + rDatos.CodCargo +
	                            " Grado=" + rDatos.Grado + " FechaIni=" + rDatos.FechaIni + " NuevoBasico=" + rDatos.NuevoValor + " CodEsquema=" + Reg.ItemArray[0].ToString());

	                            ProcesosBD.InsertarCargoValor(rDatos.CodCargo, rDatos.Grado, dtFechaIncremento, oFechaFin, rDatos.NuevoValor, rDatos.BasicoAnterior, Reg.ItemArray[0].ToString());
							}

						}
						else
						{
							// Single-esquema path with the same order: read the end date, reject
							// duplicates, audit, then insert.
							object oFechaFin = ProcesosBD.ObtenerFechaFinCargoValor(rDatos.CodCargo, rDatos.Grado, dtFechaIncremento.ToShortDateString(), "0");

							if (ProcesosBD.ExisteRegistroCargoValor(rDatos.CodCargo, rDatos.Grado, dtFechaIncremento.ToShortDateString(), "0"))
								throw new ApplicationException("Ya existe registro en CargoValor");

							Motor.Auditoria.Pista("PP", "CargoValor_TPP", "I", "Aplicando incremento. Fecha=" + dtFechaIncremento + " CodCargo=" + rDatos.CodCargo +
								" Grado=" + rDatos.Grado + " FechaIni=" + rDatos.FechaIni + " NuevoBasico=" + rDatos.NuevoValor + " ");

							ProcesosBD.InsertarCargoValor(rDatos.CodCargo, rDatos.Grado, dtFechaIncremento, oFechaFin, rDatos.NuevoValor, rDatos.BasicoAnterior, "0");
						}
						
						// The previous period, identified by the grid row's FechaIni, is closed
						// only after every insert for this grid row has succeeded.
						Motor.Auditoria.Pista("PP", "CargoValor_TPP", "U", "Cerrando registro anterior. Fecha=" + dtFechaIncremento + " CodCargo=" + rDatos.CodCargo + " Grado=" + rDatos.Grado +
							" FechaIni=" + rDatos.FechaIni + " FechaFin=" + FechaIncrementoAnt + " ");
						ProcesosBD.CerrarCargoValor(rDatos.CodCargo, rDatos.Grado, rDatos.FechaIni, FechaIncrementoAnt);

						sMensaje = string.Format("Aplicando incremento {0} de {1}, CodCargo {2}", I, TotalRegistros, rDatos.CodCargo);
						// Progress uses the same truncating integer percentage as the other loops.
						prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", sMensaje, (decimal)(I * 100 / TotalRegistros), false);
					}
					Motor.Auditoria.Pista("PP", "IncrementosCargo", "E", "Termina aplicar incrementos porcentuales por cargo. Fecha=" +
						dtFechaIncremento + " ");
					prcProcesoEstado.EstadoSet(lCodProcesoEstado, "T", "Proceso terminado", 100, false);
				}
			}
			catch(Exception ex)
			{
				// Any exception ends the run here with the message only and state "E".
				prcProcesoEstado.EstadoSet(lCodProcesoEstado, "E", sMensaje + ". Error:" + ex.Message, 0, false);
			}
		}

		/// <summary>
		/// Validar permiso y limpiar los incrementos por empleado
		/// </summary>
		public void InicializaIncrementosEmpleado(ProcesosDs dsProcesos)
		{
			// Clears the staging table after the permission check, so a new calculation starts
			// from an empty Incremento_TPP.
			Motor.Seguridad.Permiso("IncrementosSalariales", "E");
			dsProcesos.Incremento_TPP.Clear();
		}

		/// <summary>
		/// Validar permiso y limpiar los incrementos por pensionado
		/// </summary>
		public void InicializaIncrementosPensionados(ProcesosDs dsProcesos)
		{
			// Same check and clearing as the employee variant, on the same staging table.
			Motor.Seguridad.Permiso("IncrementosSalariales", "E");
			dsProcesos.Incremento_TPP.Clear();
		}

		public void IncrementoEmpleado(ProcesosDs dsProcesos, decimal NumVinculacion, DateTime FechaIncremento, decimal Valor, int MetodoRedondeo, string TipoIncremento)
		{
			DataRow Fila;
			decimal oBasico = 0;
			using (ProcesosBD ProcesosBD = new ProcesosBD(Motor))
			{
				// "P" raises by a percentage: basic 1,000,000 at 3.5 with rounding 1000 gives
				// 1,035,000/1000 = 1035, then 1,035,000.
				if (TipoIncremento == "P")
				{
					oBasico = ProcesosBD.ObtenerBasicoEmpleado(NumVinculacion, FechaIncremento);
					oBasico = decimal.Round(oBasico * (1 + Valor / 100) / MetodoRedondeo, 0) * MetodoRedondeo;
				}
				else if (TipoIncremento == "A")
				{
					// "A" adds a fixed amount and rounds: 980,400 + 20,000 = 1,000,400, /1000 =
					// 1000.4 rounds to 1000, giving 1,000,000.
					oBasico = ProcesosBD.ObtenerBasicoEmpleado(NumVinculacion, FechaIncremento);
					oBasico = decimal.Round((oBasico + Valor) / MetodoRedondeo, 0) * MetodoRedondeo;
				}
				else if (TipoIncremento == "S")
					oBasico = Valor;
			}
			// One staging row per call; GuardarIncrementoEmpleado later turns it into a stored
			// increment.
			Fila = dsProcesos.Tables["Incremento_TPP"].NewRow();
			Fila["NumVinculacion"] = NumVinculacion;
			Fila["Fecha"] = FechaIncremento;
			Fila["Sueldo"] = oBasico;
			dsProcesos.Incremento_TPP.Rows.Add(Fila);
		}

		public void IncrementoPensionado(ProcesosDs dsProcesos, decimal NumVinculacion, decimal PorcentajeIncre, DateTime FechaIncremento, int MetodoRedondeo, string TipoIncremento, string Obs)
		{
			DataRow Fila;
			decimal oBasico = 0;
			decimal oPorcentaje = 0;
			decimal oPorcentajeIncre = 0;
			decimal oValorIncremento = 0;
			decimal oValorActual = 0;
			decimal oValorActualComp = 0;
			string oCodCampo = string.Empty;
			string variablePorc = "PORCVARIABLEINCRE";
			string sVariablePorc = string.Empty;
			string sCodTermino = string.Empty;
			decimal dCodEmpleado = 0;

			// The employee code is needed to look up the pensioner's stored increment type.
			using (VinculacionDetPrc vinculacionDetPrc = new VinculacionDetPrc(Motor))
            {
				dCodEmpleado = vinculacionDetPrc.ObtenerCodEmpleado(NumVinculacion);
            }

			using (PensionadoBD PensionadoBD = new PensionadoBD(Motor)) {
				// An empty type is replaced by the type stored for this pensioner and vinculacion.
				TipoIncremento = TipoIncremento.Equals("") ?
					PensionadoBD.SeleccionarIncrementoTipo(dCodEmpleado, NumVinculacion) : TipoIncremento;

				// For a shared pension ("S") that has a novelty start date other than
				// default(DateTime), the current shared value is loaded. In every other case
				// oValorActualComp stays 0, which selects the simple paths in "I" and "M".
				sCodTermino = PensionadoBD.EsCompartida(NumVinculacion);
				if (sCodTermino.Equals("S"))
				{
					DateTime dtFechaIniNovedad = PensionadoBD.ObtenerFechaIniNovedad(NumVinculacion);
					if (!dtFechaIniNovedad.Equals(new DateTime()))
                    {
						oValorActualComp = PensionadoBD.ValorActualCompartida(NumVinculacion);
					}
				}
			}


			using (ProcesosBD ProcesosBD = new ProcesosBD(Motor))
            {
				// All percentages and amounts come from the variable named by
				// ObtenerVariableIncremento for PORCVARIABLEINCRE and a type letter, read over
				// January 1 to December 31 of the increment year.
				switch (TipoIncremento)
				{
						//Caso 1: IPC envio el porcentaje definido en la configuracion
					case "E":
						oBasico = ProcesosBD.ObtenerBasicoEmpleado(NumVinculacion, FechaIncremento);
						oCodCampo = ProcesosBD.ObtenerVariableIncremento(variablePorc, TipoIncremento);
						oPorcentaje = ProcesosBD.VariableEsquemaValor(oCodCampo, new DateTime(FechaIncremento.Year, 1, 1), new DateTime(FechaIncremento.Year, 12, 31));
						// Basic 2,000,000 at 4 with rounding 100: 2,000,000/100*4 = 80,000, /100 =
						// 800, rounds to 800, *100 = 80,000, plus basic gives 2,080,000.
						oValorIncremento = decimal.Round(oBasico / 100 * oPorcentaje / MetodoRedondeo, 0) * MetodoRedondeo + oBasico;
						decimal dValorMinimo = ProcesosBD.VariableEsquemaValor(ProcesosBD.ObtenerVariableIncremento(variablePorc, "M"), new DateTime(FechaIncremento.Year, 1, 1), new DateTime(FechaIncremento.Year, 12, 31));
						// If the result exceeds five times the "M" variable value, it is
						// recomputed with the "I" percentage. With an "M" value of 1,000,000 the
						// threshold is 5,000,000, so 2,080,000 keeps the "E" rate.
						if (oValorIncremento > decimal.Parse(dValorMinimo.ToString()) * 5)
						{
							oCodCampo = ProcesosBD.ObtenerVariableIncremento(variablePorc, "I");
							oPorcentaje = ProcesosBD.VariableEsquemaValor(oCodCampo, new DateTime(FechaIncremento.Year, 1, 1), new DateTime(FechaIncremento.Year, 12, 31));
							oValorIncremento = decimal.Round(oBasico / 100 * oPorcentaje / MetodoRedondeo, 0) * MetodoRedondeo + oBasico;
						}
						oPorcentajeIncre = oValorIncremento - oBasico;
						break;
					case "I":
                        // Without a shared value the "I" percentage is applied to the basic as in
                        // case "E".
                        if (oValorActualComp.Equals(0))
                        {
							oBasico = ProcesosBD.ObtenerBasicoEmpleado(NumVinculacion, FechaIncremento);
							oCodCampo = ProcesosBD.ObtenerVariableIncremento(variablePorc, TipoIncremento);
							oPorcentaje = ProcesosBD.VariableEsquemaValor(oCodCampo, new DateTime(FechaIncremento.Year, 1, 1), new DateTime(FechaIncremento.Year, 12, 31));
							oValorIncremento = decimal.Round(oBasico / 100 * oPorcentaje / MetodoRedondeo, 0) * MetodoRedondeo + oBasico;
							oPorcentajeIncre = oValorIncremento - oBasico;
						}
                        else
                        {
							using (PensionadoBD PensionadoBD = new PensionadoBD(Motor))
							{
								// Shared case: the percentage is applied to the basic plus the
								// shared value, and the recalculated shared value is subtracted at
								// the end.
								oBasico = ProcesosBD.ObtenerBasicoEmpleado(NumVinculacion, FechaIncremento) + oValorActualComp;
								oCodCampo = ProcesosBD.ObtenerVariableIncremento(variablePorc, TipoIncremento);
								decimal porcentajeMesada = PensionadoBD.SeleccionaPorcentajeActual(
															new DateTime(FechaIncremento.Year, 1, 1),
															PensionadoBD.SeleccionarIncrementoTipoVariable("PORCVARIABLEINCRE", "M"));
								DateTime dtFechaIniNovedad = PensionadoBD.ObtenerFechaIniNovedad(NumVinculacion);
								// When the novelty started in the increment year the shared value
								// is kept. Otherwise it is raised by the "I" percentage and
								// replaced by porcentajeMesada if the raised value does not exceed
								// it: 100,000 raised 5 percent is 105,000, which stays when
								// porcentajeMesada is 50,000.
								oValorActualComp = dtFechaIniNovedad.Year.Equals(FechaIncremento.Year) ?
									oValorActualComp
									: (((oValorActualComp / 100) * (PensionadoBD.SeleccionaPorcentajeActual(new DateTime(FechaIncremento.Year, 1, 1),
									PensionadoBD.SeleccionarIncrementoTipoVariable("PORCVARIABLEINCRE", "I"))) + oValorActualComp) <= porcentajeMesada ? porcentajeMesada
									: (oValorActualComp / 100) * (PensionadoBD.SeleccionaPorcentajeActual(new DateTime(FechaIncremento.Year, 1, 1),
									PensionadoBD.SeleccionarIncrementoTipoVariable("PORCVARIABLEINCRE", "I"))) + oValorActualComp);
								oPorcentaje = ProcesosBD.VariableEsquemaValor(oCodCampo, new DateTime(FechaIncremento.Year, 1, 1), new DateTime(FechaIncremento.Year, 12, 31));
								// Continuing the example with basic 900,000 (oBasico 1,000,000),
								// rate 5 and rounding 1: 50,000 plus 1,000,000 minus 105,000 gives
								// 945,000.
								oValorIncremento = decimal.Round((oBasico / 100 * oPorcentaje / MetodoRedondeo), 0) * MetodoRedondeo + oBasico - oValorActualComp;
								oPorcentajeIncre = oValorIncremento - oBasico;
							}
						}
						break;
					case "M":
                        // "M" sets a fixed amount instead of a percentage. The percentage is
                        // derived from it: basic 950,000 to 1,000,000 gives about 5.263. A basic
                        // of zero makes that division throw DivideByZeroException.
                        if (oValorActualComp.Equals(0))
                        {
							oBasico = ProcesosBD.ObtenerBasicoEmpleado(NumVinculacion, FechaIncremento);
							oCodCampo = ProcesosBD.ObtenerVariableIncremento(variablePorc, TipoIncremento);
							oValorIncremento = ProcesosBD.VariableEsquemaValor(oCodCampo, new DateTime(FechaIncremento.Year, 1, 1), new DateTime(FechaIncremento.Year, 12, 31));
							oValorIncremento = decimal.Round(oValorIncremento / MetodoRedondeo, 0) * MetodoRedondeo;
							oPorcentaje = (oValorIncremento - oBasico) /oBasico * 100;
						}
                        else
                        {
							using (PensionadoBD PensionadoBD = new PensionadoBD(Motor))
							{
								// Shared case of "M": the shared value is recalculated exactly as
								// in "I", and the fixed amount minus that value, rounded, becomes
								// the new value.
								oBasico = ProcesosBD.ObtenerBasicoEmpleado(NumVinculacion, FechaIncremento) + oValorActualComp;
								oCodCampo = ProcesosBD.ObtenerVariableIncremento(variablePorc, TipoIncremento);
								decimal porcentajeMesada = PensionadoBD.SeleccionaPorcentajeActual(
	                                                        new DateTime(FechaIncremento.Year, 1, 1),
	                                                        PensionadoBD.SeleccionarIncrementoTipoVariable("PORCVARIABLEINCRE", "M"));
								DateTime dtFechaIniNovedad = PensionadoBD.ObtenerFechaIniNovedad(NumVinculacion);
								oValorActualComp = dtFechaIniNovedad.Year.Equals(FechaIncremento.Year) ?
									oValorActualComp
									: (((oValorActualComp / 100) * (PensionadoBD.SeleccionaPorcentajeActual(new DateTime(FechaIncremento.Year, 1, 1),
									PensionadoBD.SeleccionarIncrementoTipoVariable("PORCVARIABLEINCRE", "I"))) + oValorActualComp) <= porcentajeMesada ? porcentajeMesada
									: (oValorActualComp / 100) * (PensionadoBD.SeleccionaPorcentajeActual(new DateTime(FechaIncremento.Year, 1, 1),
									PensionadoBD.SeleccionarIncrementoTipoVariable("PORCVARIABLEINCRE", "I"))) + oValorActualComp);
								oValorIncremento = ProcesosBD.VariableEsquemaValor(oCodCampo, new DateTime(FechaIncremento.Year, 1, 1), new DateTime(FechaIncremento.Year, 12, 31));
								oValorIncremento = decimal.Round((oValorIncremento - oValorActualComp) / MetodoRedondeo, 0) * MetodoRedondeo;
								oPorcentaje = (oValorIncremento - oBasico) / oBasico * 100;
							}
						}
						oPorcentajeIncre = oValorIncremento - oBasico;
						break;
					// An unknown type leaves oValorIncremento at 0, so the staged Sueldo is 0.
					default:
						break;
				}
			}
			// Sueldo holds the computed new value, and ValorActComp holds the shared value,
			// possibly recalculated, for GuardarIncrementoPensionado and the confirmation.
			Fila = dsProcesos.Tables["Incremento_TPP"].NewRow();
			Fila["NumVinculacion"] = NumVinculacion;
			Fila["Fecha"] = FechaIncremento;
			Fila["Sueldo"] = oValorIncremento;
			Fila["Observacion"] = Obs;
			Fila["ValorActComp"] = oValorActualComp;
			dsProcesos.Incremento_TPP.Rows.Add(Fila);
		}

		/// <summary>
		/// Stores the staging dataset and date used by both save methods and opens a process record
		/// for them.
		/// </summary>
		public long IniciarValoresEmpleado(ProcesosDs dsProcesos, DateTime FechaIncremento)
		{
			dsIncremento = dsProcesos;
			dtFechaIncremento = FechaIncremento;
			prcProcesoEstado = new ProcesoEstadoPrc(Motor);
			lCodProcesoEstado = prcProcesoEstado.Nuevo("Incrementos por Empleado ", "IC");
			return lCodProcesoEstado;
		}

		/// <summary>
		/// Saves each staged row as the stored increment of its vinculacion; the employee variant
		/// stores no observation or shared value.
		/// </summary>
		public void GuardarIncrementoEmpleado()
		{
			int I;
			int TotalRegistros;
			string sMensaje = "";
			try
			{
				using (ProcesosBD ProcesosBD = new ProcesosBD(Motor))
				{

					I = 0;
					TotalRegistros = dsIncremento.Incremento_TPP.Rows.Count;

					Motor.Auditoria.Pista("PP", "IncrementosCargo", "E", "Inicio guardar incrementos por Empleado. Fecha="
						+ dtFechaIncremento + " ");

					foreach (ProcesosDs.Incremento_TPPRow rDatos in dsIncremento.Incremento_TPP.Rows)
					{
						I = I + 1;
						Motor.Auditoria.Pista("PP", "Incremento_TPP", "I", "Guardando incremento. NumVinculacion="
							+ rDatos.NumVinculacion + " Fecha=" + rDatos.Fecha + " Sueldo=" + rDatos.Sueldo + " ");
						// The delete before each insert keeps one stored increment per
						// vinculacion; if the staging table holds a vinculacion twice, its last
						// row wins.
						ProcesosBD.BorrarIncrementoEmpleado(rDatos.NumVinculacion);
						ProcesosBD.InsertarIncrementoEmpleado(rDatos.NumVinculacion, rDatos.Fecha, rDatos.Sueldo, System.DBNull.Value, System.DBNull.Value);
						sMensaje = string.Format("Aplicando incremento {0} de {1}, NumVinculacion {2}", I, TotalRegistros, rDatos.NumVinculacion);
						prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", sMensaje, (decimal)(I * 100 / TotalRegistros), false);
					}
					Motor.Auditoria.Pista("PP", "IncrementosCargo", "E", "Termina guardar incrementos por Empleado. Fecha="
						+ dtFechaIncremento + " ");
				}
				sMensaje = string.Format("Incremento Finalizado {0} de {1}", I, TotalRegistros);
				// The final state is "T" with the processed count; the catch reports any failure
				// as "E" with the last progress message.
				prcProcesoEstado.EstadoSet(lCodProcesoEstado, "T", sMensaje, (decimal)(I * 100 / TotalRegistros), false);
			}
			catch (Exception ex)
			{
				prcProcesoEstado.EstadoSet(lCodProcesoEstado, "E", sMensaje + ". Error:" + ex.Message, 0, false);
			}
		}

		/// <summary>
		/// Same save loop as the employee variant, but the observation and shared value travel with
		/// each row into the stored increment.
		/// </summary>
		public void GuardarIncrementoPensionado()
		{
			int I;
			int TotalRegistros;
			string sMensaje = "";
			try
			{
				using (ProcesosBD ProcesosBD = new ProcesosBD(Motor))
				{

					I = 0;
					TotalRegistros = dsIncremento.Incremento_TPP.Rows.Count;

					Motor.Auditoria.Pista("PP", "IncrementosCargo", "E",
						"Inicio guardar incrementos por Pensionado. Fecha=" + dtFechaIncremento + " ");
					foreach (ProcesosDs.Incremento_TPPRow rDatos in dsIncremento.Incremento_TPP.Rows)
					{
						I = I + 1;
						Motor.Auditoria.Pista("PP", "Incremento_TPP", "I", "Guardando incremento. NumVinculacion="
							+ rDatos.NumVinculacion + " Fecha=" + rDatos.Fecha + " Sueldo=" + rDatos.Sueldo + " Obs=" + rDatos.Observacion + " ValorActualCompatida" + rDatos.ValorActComp);
						// Delete then insert, as in the employee save, so a resave replaces the
						// earlier increment for the vinculacion.
						ProcesosBD.BorrarIncrementoEmpleado(rDatos.NumVinculacion);
						ProcesosBD.InsertarIncrementoEmpleado(rDatos.NumVinculacion, rDatos.Fecha, rDatos.Sueldo, rDatos.Observacion, rDatos.ValorActComp);
						sMensaje = string.Format("Aplicando incremento {0} de {1}, NumVinculacion {2}", I, TotalRegistros, rDatos.NumVinculacion);
						prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", sMensaje, (decimal)(I * 100 / TotalRegistros), false);
					}
					Motor.Auditoria.Pista("PP", "IncrementosCargo", "E", "Termina guardar incrementos por Pensionado. Fecha="
						+ dtFechaIncremento + " ");
				}
				sMensaje = string.Format("Incremento Finalizado {0} de {1}", I, TotalRegistros);
				prcProcesoEstado.EstadoSet(lCodProcesoEstado, "T", sMensaje, (decimal)(I * 100 / TotalRegistros), false);
			}
			catch (Exception ex)
			{
				prcProcesoEstado.EstadoSet(lCodProcesoEstado, "E", sMensaje + ". Error:" + ex.Message, 0, false);
			}
		}


		/// <summary>
		/// Sets the process code and act fields without creating prcProcesoEstado, so another
		/// Iniciar method must already have run on this instance before GenerarIncremento is
		/// called.
		/// </summary>
		public void IniciarAplicarEmpleado(int CodProcesoEstado, decimal CodActoAdministrativo,
			DateTime FechaActoAdministrativo, string NumeroActoAdministrativo)
		{
			lCodProcesoEstado = CodProcesoEstado;
			dCodActoAdministrativo = CodActoAdministrativo;
			dtFechaActoAdministrativo = FechaActoAdministrativo;
			sNumeroActoAdministrativo = NumeroActoAdministrativo;
		}




		/// <summary>
		/// Chooses the path from the detail's last payment date. With no payment, or a last payment
		/// before the increment date, the sin-pagos path runs; a payment on or after the increment
		/// date needs the con-pagos path, which reopens paid periods.
		/// </summary>
		public void GenerarIncremento(decimal Numvinculacion, decimal VinculacionDet,
			decimal VinculacionDetActual, DateTime FechaIni, object FechaFin, DateTime FechaIniliq,
			decimal Basico, decimal BasicoActual, decimal BasicoEncargo, decimal BasicoEncargoActual, DateTime FechaIncremento,
			DateTime FechaActoAdministrativo, decimal CodActoAdministrativo, string NumeroActoAdministrativo)
		{
			prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", "Comenzar Generar Incremento" + Numvinculacion.ToString() + VinculacionDet.ToString(), 0, false);
			object dfecha;
			using (ProcesosBD ProcesosBD = new ProcesosBD(Motor))
			{
				dfecha = ProcesosBD.ObtenerMaxFechaPagoRegDet(Numvinculacion, VinculacionDet, "1, 4");
				if (dfecha == System.DBNull.Value)
					IncrementoRegSinPagos(Numvinculacion, VinculacionDet, VinculacionDetActual, dfecha, FechaIni, FechaFin, FechaIniliq, Basico, BasicoActual, BasicoEncargo, BasicoEncargoActual, FechaIncremento, FechaActoAdministrativo, CodActoAdministrativo, NumeroActoAdministrativo);
				else
				{
					if ((DateTime)dfecha < FechaIncremento)
						IncrementoRegSinPagos(Numvinculacion, VinculacionDet, VinculacionDetActual, dfecha, FechaIni, FechaFin, FechaIniliq, Basico, BasicoActual, BasicoEncargo, BasicoEncargoActual, FechaIncremento, FechaActoAdministrativo, CodActoAdministrativo, NumeroActoAdministrativo);
					else
						IncrementoRegConPagos(Numvinculacion, VinculacionDet, VinculacionDetActual, (DateTime)dfecha, FechaIni, FechaFin, FechaIniliq, Basico, BasicoActual, BasicoEncargo, BasicoEncargoActual, FechaIncremento, FechaActoAdministrativo, CodActoAdministrativo, NumeroActoAdministrativo);
				}
			}
			prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", "Genero Incremento" + Numvinculacion.ToString() + VinculacionDet.ToString(), 0, false);
		}

		/// <summary>
		/// Splits a detail whose paid period reaches the increment date. The old detail is closed,
		/// a new detail carries the raised basics, and, except when a non-current detail starts on
		/// or after the increment date, a "P" retro novelty is written from the increment date to
		/// the last payment.
		/// </summary>
		public void IncrementoRegConPagos(decimal NumVinculacion, decimal VinculacionDet, decimal VinculacionDetActual, DateTime FechaPago, DateTime FechaIni, object FechaFin,
			DateTime FechaIniliq, decimal Basico, decimal BasicoActual, decimal BasicoEncargo, decimal BasicoEncargoActual,
			DateTime FechaIncremento, DateTime FechaActoAdministrativo, decimal CodActoAdministrativo, string NumeroActoAdministrativo)
		{
			// Logica del proceso
			// GRUPO A
			//	Si el registro actual (de fecha fin vacia) tiene pagos, generar nuevo detalle con fecha fin vacia con los nuevos valores, realizar cruces de las
			//      fechas para que concuerden y cerrar el registro actual insertando la nueva fecha calculada para que concuerde
			//      Caso 1: el registro se inserta al ultimo (fecha inicial > fecha de pago de nomina) osea queda en la posicion siguiente
			//		FechaIni				FechaPago
			//			22/07/2003			01/05/2008 - ultimo registro hasta la fecha
			//			nuevo detalle		fecha cierre 16/03/2008
			//
			//		Caso 2: el registro se inserta con fecha de incremento anterior a la fecha de pago (osea volver a liquidar nomina)
			//		FechaIni								FechaPago
			//		01/01/2007								31/01/2008
			//		fecha cierre registro otro empleado		fecha de incremento anterior a la fecha de pago (16/01/2008) reliquidar
			//			22/07/2003			01/01/2007
			//					nuevo detalle
			//
			prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", "Generar Incremento Con Pagos" + NumVinculacion.ToString() + VinculacionDet.ToString(), 0, false);
			decimal dIdentidad; decimal dNumListado;
			DateTime dtFecha; DateTime dtFechaPagoRetroIncremento;
			using (ProcesosBD ProcesosBD = new ProcesosBD(Motor))
			{
				// New detail number for the inserted record; some branches insert it as is and
				// others as dIdentidad + 1.
				dIdentidad = ProcesosBD.NuevoVinculacionDet(NumVinculacion);
				if (VinculacionDetActual == VinculacionDet)
				{
					//---------------------------
					// El path varia dependiendo de la FechaIncremento
					// FecaIncremento <= FechaIni de registro actual
					// 1. Cerrar VinculacionDetHistorico
					// 2. F. Cierre = FechaPago
					// 3. F. Inicio = FechaIni de registro actual
					// 4. No cambiar VinculacionDet
					//----------------------------
					// FechaIncremento > FechaIni registro actual
					// 1. Cerrar VinculacionDetHistorico
					// 2. F. Cierre = FechaIncremento -1
					// 3. F. Inicio = FechaIncremento
					// 4. No cambiar VinculacionDet
					if (FechaIncremento <= FechaIni)
					{
						// The increment does not start after the current detail, so that detail is
						// closed on its last payment date and the new one starts at the same
						// FechaIni, with liquidation starting the day after the payment.
						dtFecha = FechaPago;
						dtFechaPagoRetroIncremento = FechaPago;
						// EsNovedadPlanta decides between the full detail insert and the EnTiempo
						// insert keyed by the increment date.
						if (ProcesosBD.EsNovedadPlanta(NumVinculacion, VinculacionDet, 1))
							ProcesosBD.InsertarVinculacionDet(NumVinculacion, VinculacionDet, dIdentidad + 1, FechaIni, FechaFin, Basico, BasicoEncargo, CodActoAdministrativo,
										FechaActoAdministrativo, NumeroActoAdministrativo, dtFechaPagoRetroIncremento.AddDays(1), System.DBNull.Value);
						else
							ProcesosBD.InsertarVinculacionDetEnTiempoxFechaIncremento(NumVinculacion, VinculacionDet, dIdentidad, Basico, BasicoEncargo, FechaIni, FechaFin, dtFechaPagoRetroIncremento.AddDays(1));
						// Closed after the insert, and the EnTiempo history of the closed detail
						// is then removed.
						ProcesosBD.CerrarVinculacionDet(NumVinculacion, VinculacionDet, dtFecha, dtFechaPagoRetroIncremento.ToShortDateString());
						ProcesosBD.BorrarEnTiempoVinculacionDetHistorico(NumVinculacion, VinculacionDet);
						DateTime FechaPagoMax = (DateTime)ProcesosBD.ObtenerMaxFechaPago(NumVinculacion, "1, 4");
						// Replaces any pending "P" novelty for this increment date with one that
						// spans the increment date to the vinculacion's last payment date.
						ProcesosBD.BorrarNovIncrementoRetro(NumVinculacion, FechaIncremento, "P");
						dNumListado = Motor.SecuenciaCodigo("NovRetroActivo_TCL",
							"NumVinculacion", "SecuenciaNovRetroActivo", NumVinculacion.ToString());
						ProcesosBD.InsertarNovIncrementoRetro(NumVinculacion, dNumListado, FechaIncremento, FechaPagoMax, System.DBNull.Value,
							CodActoAdministrativo, FechaActoAdministrativo, NumeroActoAdministrativo, "P");
					}
					else
					{
						// Increment day D after the detail start: the old detail ends on D minus
						// one day and the new one starts on D, with liquidation from the day after
						// payment P. The retro novelty then covers D up to the last payment.
						dtFecha = FechaIncremento.AddDays(-1);
						dtFechaPagoRetroIncremento = FechaPago;
						ProcesosBD.InsertarVinculacionDet(NumVinculacion, VinculacionDet, dIdentidad + 1, FechaIncremento, FechaFin, Basico, BasicoEncargo, CodActoAdministrativo,
										FechaActoAdministrativo, NumeroActoAdministrativo, FechaPago.AddDays(1).ToShortDateString(), System.DBNull.Value);
						ProcesosBD.CerrarVinculacionDet(NumVinculacion, VinculacionDet, dtFecha,
							dtFechaPagoRetroIncremento.ToShortDateString());
						DateTime FechaPagoMax = (DateTime)ProcesosBD.ObtenerMaxFechaPago(NumVinculacion, "1, 4");
						ProcesosBD.BorrarNovIncrementoRetro(NumVinculacion, FechaIncremento, "P");
						dNumListado = Motor.SecuenciaCodigo("NovRetroActivo_TCL",
							"NumVinculacion", "SecuenciaNovRetroActivo", NumVinculacion.ToString());
						ProcesosBD.InsertarNovIncrementoRetro(NumVinculacion, dNumListado, FechaIncremento,
							FechaPagoMax, System.DBNull.Value,
							CodActoAdministrativo, FechaActoAdministrativo, NumeroActoAdministrativo, "P");
					}
				}
				else
				{
					// For a non-current detail, the closing date again depends on whether the
					// increment starts after the detail's FechaIni.
					if (FechaIncremento <= FechaIni)
					{
						// 1. Cerrar VinculacionDetHistorico
						// 2. F. Cierre = FechaPago
						// 3. F. Inicio = FechaIni
						// 4. Cambiar VinculacionDet
						ProcesosBD.CerrarVinculacionDet(NumVinculacion, VinculacionDet, FechaPago,
							FechaPago.ToShortDateString());
						// Same planta or EnTiempo choice as for the current detail, but with
						// DBNull liquidation dates and no retro novelty.
						ProcesosBD.BorrarEnTiempoVinculacionDetHistorico(NumVinculacion, VinculacionDet);
						if (ProcesosBD.EsNovedadPlanta(NumVinculacion, VinculacionDet, 1))
							ProcesosBD.InsertarVinculacionDet(NumVinculacion, VinculacionDet, dIdentidad + 1, FechaIni, FechaFin, Basico, BasicoEncargo, CodActoAdministrativo,
										FechaActoAdministrativo, NumeroActoAdministrativo, System.DBNull.Value, System.DBNull.Value);
						else
							ProcesosBD.InsertarVinculacionDetEnTiempoxFechaIncremento(NumVinculacion, VinculacionDet, dIdentidad, Basico, BasicoEncargo, FechaIni, FechaFin, System.DBNull.Value);
					}
					else
					{
						// 1. Cerrar VinculacionDetHistorico
						// 2. F. Cierre = FechaIncremento -1
						// 3. F. Inicio = FechaIncremento
						// 4. Cambiar VinculacionDet
						ProcesosBD.CerrarVinculacionDet(NumVinculacion, VinculacionDet, FechaIncremento.AddDays(-1), FechaPago.ToShortDateString());
						ProcesosBD.InsertarVinculacionDet(NumVinculacion, VinculacionDet, dIdentidad, FechaIncremento, FechaFin, Basico, BasicoEncargo, CodActoAdministrativo,
										FechaActoAdministrativo, NumeroActoAdministrativo, System.DBNull.Value, System.DBNull.Value);
						DateTime FechaPagoMax = (DateTime)ProcesosBD.ObtenerMaxFechaPago(NumVinculacion, "1, 4");
						ProcesosBD.BorrarNovIncrementoRetro(NumVinculacion, FechaIncremento, "P");
						dNumListado = Motor.SecuenciaCodigo("NovRetroActivo_TCL",
							"NumVinculacion", "SecuenciaNovRetroActivo", NumVinculacion.ToString());
						ProcesosBD.InsertarNovIncrementoRetro(NumVinculacion, dNumListado, FechaIncremento, FechaPagoMax, System.DBNull.Value,
							CodActoAdministrativo, FechaActoAdministrativo, NumeroActoAdministrativo, "P");
					}
				}
			}
		}

		/// <summary>
		/// Handles details with no payment on or after the increment date, so basics can be updated
		/// in place or periods split without reopening paid liquidations. FechaPago is DBNull or a
		/// date before the increment.
		/// </summary>
		public void IncrementoRegSinPagos(decimal NumVinculacion, decimal VinculacionDet, decimal VinculacionDetActual, object FechaPago, DateTime FechaIni, object FechaFin,
			DateTime FechaIniliq, decimal Basico, decimal BasicoActual, decimal BasicoEncargo, decimal BasicoEncargoActual,
			DateTime FechaIncremento, DateTime FechaActoAdministrativo, decimal CodActoAdministrativo, string NumeroActoAdministrativo)
		{
			// Logica del proceso
			// GRUPO B
			// Si el detalle tiene fecha fin vacia, actualizar valores
			// Si el detalle no tiene fecha fin pero tiene actos administrativos, crear nuevo registro con la fecha igual fecha fin registro
			//      cerrar registro anterior con fecha fin igual fecha inicial segun este proceso
			// Si el detalle no tiene fecha fin, crear nuevo registro con fecha inicial igual a la fecha fin registro
			//	cerrar registro anterior con fecha fin igual fecha inicial segun este proceso
			//
			prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", "Generar Incremento sin Pagos" + NumVinculacion.ToString() + VinculacionDet.ToString(), 0, false);
			decimal dIdentidad;
			DateTime dtFecha;
			DateTime dtFechaNuevo;
			using (ProcesosBD ProcesosBD = new ProcesosBD(Motor))
			{
				dIdentidad = ProcesosBD.NuevoVinculacionDet(NumVinculacion);
				if (VinculacionDetActual == VinculacionDet)
				{
					// For the current detail, an increment on or before its start updates the
					// basics in place. A later increment only sets the split dates to the day
					// before it.
					if (FechaIncremento <= FechaIni)
					{
						dtFecha = FechaIni;
						dtFechaNuevo = FechaIni;
						ProcesosBD.ActualizarBasico(NumVinculacion, VinculacionDet, Basico, BasicoEncargo);
					}
					else
					{
						dtFecha = FechaIncremento.AddDays(-1);
						dtFechaNuevo = FechaIncremento.AddDays(-1);
					}
					// The split happens only when the detail starts before the increment. For a
					// start on day 1 and an increment on day 15, the new detail runs from day 15
					// and the old one is closed on day 14.
					if (FechaIni < FechaIncremento)
					{
						ProcesosBD.InsertarVinculacionDet(NumVinculacion, VinculacionDet, dIdentidad, FechaIncremento,
										FechaFin, Basico, BasicoEncargo, CodActoAdministrativo, FechaActoAdministrativo,
										NumeroActoAdministrativo, dtFechaNuevo.AddDays(1).ToShortDateString(), FechaFin);
						ProcesosBD.CerrarVinculacionDet(NumVinculacion, VinculacionDet, dtFecha, dtFechaNuevo.ToShortDateString());
					}
				}
				else
				{
					// For a non-current detail, the basics are updated in place or the detail is
					// closed the day before the increment and a new one inserted from the
					// increment date.
					if (FechaIncremento <= FechaIni)
						ProcesosBD.ActualizarBasico(NumVinculacion, VinculacionDet, Basico, BasicoEncargo);
					else
					{
						ProcesosBD.CerrarVinculacionDet(NumVinculacion, VinculacionDet,
							FechaIncremento.AddDays(-1), FechaPago);
						ProcesosBD.InsertarVinculacionDet(NumVinculacion, VinculacionDet, dIdentidad, FechaIncremento,
										FechaFin, Basico, BasicoEncargo, CodActoAdministrativo, FechaActoAdministrativo,
										NumeroActoAdministrativo, FechaIncremento.ToShortDateString(), FechaFin);
					}
				}
			}
		}

		/// <summary>
		/// Valida registros para incrementos, cruces de evolucion.
		/// </summary>
		public void ValidarInformacionVinculacionRetro(decimal NumVinculacion, string FechaIncremento)
		{
			// Checks in order that there is an active detail, that no several active registers
			// exist, that no detail ends before it starts, that no dates cross, and that an entry
			// date can be read. Each failure throws ApplicationException naming the vinculacion.
			using (ProcesosBD ProcesosBD = new ProcesosBD(Motor))
			{
				if (ProcesosBD.BuscarVinculacionDetActual(NumVinculacion) == 0)
					throw (new ApplicationException("Error. No existe  registro de detalle activo. NumVinculacion="
						+ NumVinculacion.ToString()));

				if (ProcesosBD.ExistenVariosTipoRegActivos(NumVinculacion))
					throw (new ApplicationException("Error. Existen varios registros de detalles activos. NumVinculacion="
						+ NumVinculacion.ToString()));

				if (ProcesosBD.FechasVinculacionDetErroneas(NumVinculacion, FechaIncremento))
					throw (new ApplicationException("Error. Existen  detalles de vinculacion con fecha final menor que fecha inicial. NumVinculacion = "
						+ NumVinculacion.ToString()));

				if (ProcesosBD.FechasVinculacionDetCruzadas(NumVinculacion, FechaIncremento))
					throw (new ApplicationException("Error. Existen detalles con problemas de cruces de Fechas. NumVinculacion = "
						+ NumVinculacion.ToString()));
				// FechaIngresoEmpresa returning that sentinel date means no entry date could be
				// obtained.
				using (VinculacionDetBD VinculacionDetBD = new VinculacionDetBD(Motor))
					if (VinculacionDetBD.FechaIngresoEmpresa(NumVinculacion)== DateTime.Parse("1900/01/01"))
						throw (new ApplicationException("Error. No se puede obtener Fecha Ingreso. NumVinculacion = " + NumVinculacion.ToString()));
			}
		}


		/// <summary>
		/// Used by Aplicar. The date and entry checks always run, while the active-detail checks
		/// run only for estado 1, so rows loaded through bInactivos are not rejected for lacking an
		/// active detail.
		/// </summary>
		public void ValidarInformacionVinculacionRetro(decimal NumVinculacion, string FechaIncremento, decimal CodVinculacionEstado)
		{
			using (ProcesosBD ProcesosBD = new ProcesosBD(Motor))
			{
				if (ProcesosBD.FechasVinculacionDetErroneas(NumVinculacion, FechaIncremento))
					throw (new ApplicationException("Error. Existen  detalles de vinculacion con fecha final menor que fecha inicial. NumVinculacion = "
						+ NumVinculacion.ToString()));

				if (ProcesosBD.FechasVinculacionDetCruzadas(NumVinculacion, FechaIncremento))
					throw (new ApplicationException("Error. Existen detalles con problemas de cruces de Fechas. NumVinculacion = "
						+ NumVinculacion.ToString()));
				using (VinculacionDetBD VinculacionDetBD = new VinculacionDetBD(Motor))
					if (VinculacionDetBD.FechaIngresoEmpresa(NumVinculacion) == DateTime.Parse("1900/01/01"))
						throw (new ApplicationException("Error. No se puede obtener Fecha Ingreso. NumVinculacion = " + NumVinculacion.ToString()));


				if (CodVinculacionEstado == 1)
				{
					if (ProcesosBD.BuscarVinculacionDetActual(NumVinculacion) == 0)
						throw (new ApplicationException("Error. No existe  registro de detalle activo. NumVinculacion = "
							+ NumVinculacion.ToString()));

					if (ProcesosBD.ExistenVariosTipoRegActivos(NumVinculacion))
						throw (new ApplicationException("Error. Existen varios registros de detalles activos. NumVinculacion = "
							+ NumVinculacion.ToString()));
				}
			}
		}



		/// <summary>
		/// Permission is checked before anything is stored, so a denied user leaves the fields
		/// untouched and gets no process record.
		/// </summary>
		public long IniciarConfirmacionIncrementos(decimal CodActoAdministrativo,
			DateTime FechaActoAdministrativo, string NumeroActoAdministrativo)
		{
			Motor.Seguridad.Permiso("IncrementosSalariales", "E");
			dCodActoAdministrativo = CodActoAdministrativo;
			dtFechaActoAdministrativo = FechaActoAdministrativo;
			sNumeroActoAdministrativo = NumeroActoAdministrativo;
			prcProcesoEstado = new ProcesoEstadoPrc(Motor);
			lCodProcesoEstado = prcProcesoEstado.Nuevo("Confirmar Incrementos salariales", "IC");
			return lCodProcesoEstado;
		}

		/// <summary>
		/// Confirms the increments staged by the save methods for one administrative act: each
		/// raised detail goes through IncrementoRetroActivoPrc, and retro novelties and
		/// transactions are handled per vinculacion.
		/// </summary>
		public void AplicarConfirmacionIncrementos()
		{
			decimal dCodEncargo = 0;
			decimal dVinculacionDetActual;
			decimal dBasicoEncargo;
			decimal dNumVinculacionAnt;
			object oCodEncargo = null;
			object oCodOcurrenciaRef = null;
			object oFechaFin = null;
			object oFechaFinVinculacion;
			object oFechaFinLiq;
			object oFechaLiqRetroActivo;
			object oBasicoEncargo;
			object oCodAreaEducativa;

			object oRefNumVinculacion;
			object oRefVinculacionDet;
			object oObs;
			object oNumeroActoAdministrativo;
			object oFechaActoAdministrativo;
			object oCodActoAdministrativo;
			object oCodAreaEducativaTecnica;
			object oCodNivelDicta;
			object oCodNivelEducacion;
			object oCodOcurrencia;
			object oGradoEncargo;
			object oOtraAreaEducativaTecnica;
			object oCodDependenciaEncargo;
			object oCodCentroCostoEncargo;
			object oCodPosicion = null;
			dNumVinculacionAnt = 0;

			string sMensaje="";
			string sBitacora = "";

			// Metodo de trabajo
			//	1. Realizar cruces y filtros de vinculacion
			//	3. Si existe registro calcular los incrementos y el rango de fechas en que aplica
			//	4. Actualizar los registros
			//		A. registro vigente sin pagos actualiza el basico
			//		B. registro vigente con pagos, se cierra la actual y se crea una nueva
			//		C. registro anterior, se cierra el valor anterior con fecha vigencia incremento - 1, se abre nuevo corte
			//	5. Crear registro de incrementos retroactivos entre la fecha de corte y la fecha de incremento , borrar los otors estados del incremento
			//      retroactivo y agregar este.  (este se calcula en el motor)
			try
			{
				// One IncrementoRetroActivoPrc instance is reused for every staged row.
				using (ProcesosBD ProcesosBD = new ProcesosBD(Motor))
				using (ClasesGeneralesBD ClasesGeneralesBD = new ClasesGeneralesBD(Motor))
				using (IncrementoRetroActivoPrc IncrementoRetroActivoPrc = new IncrementoRetroActivoPrc(Motor))
				{
					Motor.Auditoria.Pista("PP", "IncrementosCargo", "E", "Confirmar Incrementos. CodActoAdministrativo="
						+ dCodActoAdministrativo + " FechaActoAdministrativo=" + dtFechaActoAdministrativo.ToShortDateString()
						+ " NumeroActoAdministrativo=" + sNumeroActoAdministrativo);
					prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", "Leyendo registros de vinculacion", 1, false);
					// Fills ProcesosBD.TablaIncrementoVinculacion with staged increments matching
					// the act code and number.
					ProcesosBD.CargarIncrementosEmpleado(dCodActoAdministrativo, sNumeroActoAdministrativo);

					// ciclo para aplicar incrementos
					int I = 0;
					int TotalRegistros = ProcesosBD.TablaIncrementoVinculacion.Rows.Count;
					prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", "Preparando Datos  " + TotalRegistros, 3, false);
					// One transaction opens only when there are rows. It is committed and reopened
					// each time NumVinculacion changes, so consecutive rows of one vinculacion
					// share a transaction.
					if (TotalRegistros > 0)
					{
						Motor.BeginTransaction();
					}
					prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", "Confirmar Incrementos salariales:" + TotalRegistros, 0, false);
					foreach (ProcesosDs.IncrementoVinculacionRow rVincDet in ProcesosBD.TablaIncrementoVinculacion)
					{
						// The staged row's date becomes the increment date for validation, retro
						// generation and the novelty written below.
						dtFechaIncremento = rVincDet.Fecha;
						// Validar

						ValidarInformacionVinculacionRetro(rVincDet.NumVinculacion, rVincDet.Fecha.ToShortDateString());
						// A staged detail ending before it starts aborts the whole confirmation
						// through ApplicationException.
						if (!rVincDet.IsFechaFinNull())
							if (rVincDet.FechaFin < rVincDet.FechaIni)
								throw new ApplicationException("Error,En Registro de Vinculacion Detalle, FechaInicial > Fecha Final. NumVinculacion=" +
									rVincDet.NumVinculacion.ToString() + " VinculacionDet="+ rVincDet.VinculacionDet.ToString());


						// Ejecutar
						I = I + 1;
						// The first row seeds the previous vinculacion so no change is detected on
						// it.
						if (I == 1)
							dNumVinculacionAnt = rVincDet.NumVinculacion;
						sMensaje = "";

						prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", "Preparar Vinculacion" + rVincDet.NumVinculacion.ToString() +" " +  dNumVinculacionAnt.ToString(), 0, false);
						if (dNumVinculacionAnt != rVincDet.NumVinculacion)
						{
							// On a change of vinculacion, the finished one gets its retro novelty
							// when it has payments, and its transaction is then committed.
							if (ProcesosBD.ObtenerMaxFechaPago(dNumVinculacionAnt, "1, 4") !=
								System.DBNull.Value)
							{
								DateTime FechaPago = (DateTime)ProcesosBD.ObtenerMaxFechaPago(dNumVinculacionAnt, "1, 4");
								ProcesosBD.BorrarNovIncrementoRetro(dNumVinculacionAnt, dtFechaIncremento, "P");
								decimal dNumListado = Motor.SecuenciaCodigo("NovRetroActivo_TCL",
									"NumVinculacion", "SecuenciaNovRetroActivo", dNumVinculacionAnt.ToString());
								ProcesosBD.InsertarNovIncrementoRetro(dNumVinculacionAnt, dNumListado, 
									dtFechaIncremento, FechaPago, System.DBNull.Value, 
									dCodActoAdministrativo, dtFechaActoAdministrativo, sNumeroActoAdministrativo, "P");
							}
							dNumVinculacionAnt = rVincDet.NumVinculacion;
							Motor.CommitTransaction();
							Motor.BeginTransaction();
						}

						dBasicoEncargo = 0;
						dVinculacionDetActual = ProcesosBD.BuscarVinculacionDetActual(rVincDet.NumVinculacion);
						if (!rVincDet.IsFechaFinNull())
						{
							oFechaFin = rVincDet.FechaFin;
						}
						else
						{
							oFechaFin = System.DBNull.Value;
						}


						sMensaje = string.Format("Confirmar Incrementos salariales {0} de {1}, empleado {2}, Vinculacion {3}, VinculacionDet {4}", I, TotalRegistros, rVincDet.CodEmpleado, rVincDet.NumVinculacion, rVincDet.VinculacionDet);

						prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", sMensaje, (decimal)(I * 100 / TotalRegistros), false);

						// ValorActComp is parsed as a decimal and taken as 0 when null.
						decimal retroVer = (rVincDet.ValorActComp == null) ? 0 : decimal.Parse(rVincDet.ValorActComp);

						// With a nonzero shared value the test is Basico < Basico + 1, which holds
						// for any ordinary basic, so the row is processed. Otherwise it runs only
						// when the staged Sueldo exceeds Basico, for example 1,030,000 against
						// 1,000,000.
						if (rVincDet.Basico < (!retroVer.Equals(0) ? rVincDet.Basico + 1 : rVincDet.Sueldo))
						{
							sBitacora = string.Format("Inicio CodProceso={0}, FechaIncremento={1}", lCodProcesoEstado, dtFechaIncremento.ToShortDateString());
							Motor.Auditoria.Pista(rVincDet.NumVinculacion, "PP", "ConfirmarIncrementos", "E", sBitacora);
							using (VinculacionDetBD VinculacionDetBD = new VinculacionDetBD(Motor))
							{
								// As in Aplicar, only a detail that resolves to exactly one row is
								// processed.
								VinculacionDetBD.Seleccionar(rVincDet.NumVinculacion, rVincDet.VinculacionDet);
								VinculacionDetDs.VinculacionDet_TPPDataTable TablaVinculacion =
									(VinculacionDetDs.VinculacionDet_TPPDataTable)VinculacionDetBD.DataSource;
								if (TablaVinculacion.Rows.Count == 1)
								{
									VinculacionDetDs.VinculacionDet_TPPRow rVinculacion =
										(VinculacionDetDs.VinculacionDet_TPPRow)TablaVinculacion.Rows[0];

									// Same null-to-DBNull mapping as in Aplicar, needed because
									// typed row accessors throw on null.
									if (rVinculacion.IsFechaFinLiqNull())
										oFechaFinLiq = System.DBNull.Value;
									else
										oFechaFinLiq = rVinculacion.FechaFinLiq;
									if (rVinculacion.IsFechaFinNull())
										oFechaFinVinculacion = System.DBNull.Value;
									else
										oFechaFinVinculacion = rVinculacion.FechaFin;
									if (rVinculacion.IsFechaLiqRetroActivoNull())
										oFechaLiqRetroActivo = System.DBNull.Value;
									else
										oFechaLiqRetroActivo = rVinculacion.FechaLiqRetroActivo;
									if (rVinculacion.IsBasicoEncargoNull())
										oBasicoEncargo = System.DBNull.Value;
									else
										oBasicoEncargo = rVinculacion.BasicoEncargo;
									if (rVinculacion.IsCodAreaEducativaNull())
										oCodAreaEducativa = System.DBNull.Value;
									else
										oCodAreaEducativa = rVinculacion.CodAreaEducativa;
									if (rVinculacion.IsCodAreaEducativaTecnicaNull())
										oCodAreaEducativaTecnica = System.DBNull.Value;
									else
										oCodAreaEducativaTecnica = rVinculacion.CodAreaEducativaTecnica;
									if (rVinculacion.IsCodNivelEducacionNull())
										oCodNivelEducacion = System.DBNull.Value;
									else
										oCodNivelEducacion = rVinculacion.CodNivelEducacion;
									if (rVinculacion.IsCodNivelDictaNull())
										oCodNivelDicta = System.DBNull.Value;
									else
										oCodNivelDicta = rVinculacion.CodNivelDicta;
									if (rVinculacion.IsCodActoAdministrativoNull())
										oCodActoAdministrativo = System.DBNull.Value;
									else
										oCodActoAdministrativo = rVinculacion.CodActoAdministrativo;
									if (rVinculacion.IsFechaActoAdministrativoNull())
										oFechaActoAdministrativo = System.DBNull.Value;
									else
										oFechaActoAdministrativo = rVinculacion.FechaActoAdministrativo;
									if (rVinculacion.IsCodEncargoNull())
										oCodEncargo = System.DBNull.Value;
									else
										oCodEncargo = rVinculacion.CodEncargo;
									if (rVinculacion.IsNumeroActoAdministrativoNull())
										oNumeroActoAdministrativo = System.DBNull.Value;
									else
										oNumeroActoAdministrativo = rVinculacion.NumeroActoAdministrativo;
									if (rVinculacion.IsObsNull())
										oObs = System.DBNull.Value;
									else
										oObs = rVinculacion.Obs;
									if (rVinculacion.IsRefNumVinculacionNull())
										oRefNumVinculacion = System.DBNull.Value;
									else
										oRefNumVinculacion = rVinculacion.RefNumVinculacion;
									if (rVinculacion.IsRefVinculacionDetNull())
										oRefVinculacionDet = System.DBNull.Value;
									else
										oRefVinculacionDet = rVinculacion.RefVinculacionDet;
									if (rVinculacion.IsGradoEncargoNull())
										oGradoEncargo = System.DBNull.Value;
									else
										oGradoEncargo = rVinculacion.GradoEncargo;
									if (rVinculacion.IsOtraAreaEducativaTecnicaNull())
										oOtraAreaEducativaTecnica = System.DBNull.Value;
									else
										oOtraAreaEducativaTecnica = rVinculacion.OtraAreaEducativaTecnica;
									if (rVinculacion.IsCodDependenciaEncargoNull())
										oCodDependenciaEncargo = System.DBNull.Value;
									else
										oCodDependenciaEncargo = rVinculacion.CodDependenciaEncargo;
									if (rVinculacion.IsCodCentroCostoEncargoNull())
										oCodCentroCostoEncargo = System.DBNull.Value;
									else
										oCodCentroCostoEncargo = rVinculacion.CodCentroCostoEncargo;
									if (rVinculacion.IsCodOcurrenciaNull())
										oCodOcurrencia = System.DBNull.Value;
									else
										oCodOcurrencia = rVinculacion.CodOcurrencia;
									if (rVinculacion.IsCodOcurrenciaRefNull())
										oCodOcurrenciaRef = System.DBNull.Value;
									else
										oCodOcurrenciaRef = rVinculacion.CodOcurrenciaRef;

									// For pensioners the previous basic is read at the detail
									// start. 1,000,000 to 1,050,000 records 5 percent and 50,000,
									// with both basics formatted without decimals and parsed back;
									// a previous basic of zero would make the percentage throw.
									if (EsIncrementoPensionado)
	                                {
										using (VinculacionDetPrc vinculacionDetPrc = new VinculacionDetPrc(Motor))
	                                    {
											string observacion = ProcesosBD.ObtenerObservacion(rVinculacion.NumVinculacion);
											decimal bAnterior = ProcesosBD.ObtenerBasicoEmpleado(rVinculacion.NumVinculacion, rVinculacion.FechaIni);
											decimal dCodEmpleado = vinculacionDetPrc.ObtenerCodEmpleado(rVinculacion.NumVinculacion);
											decimal porcentajeIncre = ((rVincDet.Sueldo - bAnterior) / bAnterior) * 100;
											decimal valorIncre = rVincDet.Sueldo - bAnterior;

											vinculacionDetPrc.InsertarAumentoMesada(dCodEmpleado, dtFechaIncremento, decimal.Parse(bAnterior.ToString("0")), decimal.Parse(rVincDet.Sueldo.ToString("0")), observacion, porcentajeIncre, valorIncre, rVinculacion.NumVinculacion, "A", rVinculacion.VinculacionDet);
										}

										// A nonzero staged shared value is written to the
										// pensioner record for this vinculacion.
										if (!rVincDet.ValorActComp.Equals(0)) 
	                                    {
											using (PensionadoBD PensionadoBD = new PensionadoBD(Motor)) {
												using (VinculacionDetPrc vinculacionDetPrc = new VinculacionDetPrc(Motor))
	                                            {
													decimal dCodEmpleado = vinculacionDetPrc.ObtenerCodEmpleado(rVinculacion.NumVinculacion);
													PensionadoBD.ActualizarPensionadoValorActual(dCodEmpleado,rVinculacion.NumVinculacion, decimal.Parse(rVincDet.ValorActComp));
												}
											}
										}

									}

									if (rVinculacion.IsCodPosicionNull())
										oCodPosicion = System.DBNull.Value;
									else
										oCodPosicion = rVinculacion.CodPosicion;
									// The staged Sueldo is the new basic and the encargo basic is
									// 0; the run's act and false for the esquema origin are
									// passed.
									IncrementoRetroActivoPrc.IniciarValores(
										rVinculacion.CodEmpleado,
										rVinculacion.VinculacionDet,
										rVinculacion.NumVinculacion,
										rVinculacion.FechaIni,
										oFechaFinVinculacion,
										rVinculacion.CodEsquema,
										rVinculacion.CodCargoEmpresa,
										rVinculacion.CodNivelContratacion,
										rVinculacion.CodFrecuencia,
										rVinculacion.CodDedicacionLaboral,
										rVinculacion.CodCentroCosto,
										rVincDet.Sueldo,
										rVinculacion.CodTurno,
										rVinculacion.CodSituacionLaboral,
										oCodEncargo,
										dBasicoEncargo,
										rVinculacion.CodGrupoRiesgo,
										rVinculacion.CodSucursal,
										rVinculacion.CodDependencia,
										rVinculacion.ManejaPuntos,
										2,
										rVinculacion.CodArea,
										rVinculacion.CodCiudadUbicacionLaboral,
										rVinculacion.TipoReg,
										oRefNumVinculacion,
										rVinculacion.RealVinculacionDet,
										oRefVinculacionDet,
										oCodAreaEducativa,
										oCodAreaEducativaTecnica,
										oCodNivelEducacion,
										oCodNivelDicta,
										rVinculacion.CodVinculacionTipo,
										oObs,
										dCodActoAdministrativo,
										dtFechaActoAdministrativo,
										sNumeroActoAdministrativo,
										rVinculacion.Usuario,
										rVinculacion.HorasTrab,
										rVinculacion.Grado,
										oGradoEncargo,
										"4",
										oOtraAreaEducativaTecnica,
										oCodDependenciaEncargo,
										oCodCentroCostoEncargo,
										oCodOcurrencia,
										oCodOcurrenciaRef,
										oCodPosicion,
										false);

									// Generates the retroactive records for this detail against
									// the current detail number found before the row was
									// processed.
									IncrementoRetroActivoPrc.GenerarRetroActivo(rVincDet.NumVinculacion,
										rVincDet.VinculacionDet,
										rVincDet.FechaIni,
										oFechaFin,
										dVinculacionDetActual,
										dtFechaIncremento);

									sBitacora =
										string.Format("Fin CodProceso={0}, FechaIncremento={1}", lCodProcesoEstado, dtFechaIncremento.ToShortDateString());
									Motor.Auditoria.Pista(rVincDet.NumVinculacion, "PP", "ConfirmarIncrementos",
										"E", sBitacora);
								}
							}
						}
						sMensaje = string.Format("Confirmar Incrementos salariales {0} de {1}, empleado {2}, Vinculacion {3}, VinculacionDet {4}", I, TotalRegistros, rVincDet.CodEmpleado, rVincDet.NumVinculacion, rVincDet.VinculacionDet);

						prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P",  sMensaje, (decimal)(I * 100 / TotalRegistros), false);
					}
					// Commits the transaction of the last vinculacion.
					if (Motor.TransaccionActiva)
						Motor.CommitTransaction();
					// After the commit, the current detail of each staged row is reloaded and
					// logged as an "I" audit entry; a vinculacion staged several times is logged
					// once per row.
					foreach (ProcesosDs.IncrementoVinculacionRow rVincDet in ProcesosBD.TablaIncrementoVinculacion)
						using (VinculacionDetBD VinculacionDetBD = new VinculacionDetBD(Motor))
						{
							string oVinculacionDetActual = VinculacionDetBD.BuscarVinculacionDetActual(rVincDet.NumVinculacion);
							VinculacionDetBD.Seleccionar(rVincDet.NumVinculacion, decimal.Parse(oVinculacionDetActual));
							string sRegistro = Motor.Auditoria.SerializarJson(VinculacionDetBD.DataSource);
							if (!string.IsNullOrEmpty(sRegistro))
								Motor.Auditoria.Pista("PP", "VinculacionDet", "I", sRegistro);
						}
					Motor.Auditoria.Pista("PP", "IncrementosCargo", "E",
						"Termina Confirmar Incrementos salariales. CodActoAdministrativo=" + dCodActoAdministrativo +
						" FechaActoAdministrativo=" + dtFechaActoAdministrativo.ToShortDateString() +
						" NumeroActoAdministrativo=" + sNumeroActoAdministrativo);

					// Staged increments are removed only after the commit and audit, so a failure
					// earlier leaves them in place for another attempt.
					ProcesosBD.BorrarIncrementoEmpleado();
					prcProcesoEstado.EstadoSet(lCodProcesoEstado, "T", "Proceso terminado", 100, false);

					// The loop writes the retro novelty only when the vinculacion changes, so the
					// last vinculacion gets its novelty here, after the commit and outside the
					// loop's transactions.
					if (!((object)ProcesosBD.ObtenerMaxFechaPago(dNumVinculacionAnt, "1, 4") == System.DBNull.Value))
					{
						DateTime FechaPago = (DateTime)ProcesosBD.ObtenerMaxFechaPago(dNumVinculacionAnt, "1, 4");
						ProcesosBD.BorrarNovIncrementoRetro(dNumVinculacionAnt, dtFechaIncremento, "P");
						decimal dNumListado = Motor.SecuenciaCodigo("NovRetroActivo_TCL",
							"NumVinculacion", "SecuenciaNovRetroActivo", dNumVinculacionAnt.ToString());
						ProcesosBD.InsertarNovIncrementoRetro(dNumVinculacionAnt, dNumListado,
							dtFechaIncremento, FechaPago, System.DBNull.Value,
							dCodActoAdministrativo, dtFechaActoAdministrativo, sNumeroActoAdministrativo, "P");
					}
				}
			}
			catch (ApplicationException ex)
			{
				// Both catches roll back only the open vinculacion transaction, so vinculaciones
				// committed earlier stay confirmed; the state records the last message with the
				// error.
				UtilHG.EventoCatch(ex);
				if (Motor.TransaccionActiva)
					Motor.RollbackTransaction();
				prcProcesoEstado.EstadoSet(lCodProcesoEstado, "E", sMensaje + ". Error:" + ex.Message, 0, false);
			}
			catch (Exception ex)
			{
				UtilHG.EventoCatch(ex);
				if (Motor.TransaccionActiva)
					Motor.RollbackTransaction();
				prcProcesoEstado.EstadoSet(lCodProcesoEstado, "E", sMensaje + ". Error:" + ex.ToString(), 0, false);
			}
		}

	}
}
