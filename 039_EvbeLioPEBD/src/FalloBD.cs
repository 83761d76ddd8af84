/*
 * Records court rulings ("fallos") and their step history, and moves them through liquidation and
 * payment. It works over two Entity Framework contexts: _contexto holds the rulings, step,
 * assignment, adjustment and interest tables, and _contextoPePrestacion holds the benefit tables.
 * CrearFallo first picks a benefit code, then writes the benefit, the ruling under that same code,
 * an assignment row and the first step, inside a transaction opened on _contexto. Later changes go
 * through TransaccionSiguientePaso, which asks SeleccionarProcesoAccion for the next step, or
 * through the payment methods, which change the newest step row. Most helpers call SaveChanges
 * right away, so the order of the calls decides what the database holds.
 */
using EvbeLio.FM.Modelo;
using EVROLIN.HG.BD;
using EVROLIN.HG.BD.Contexto;
using EvbeLio.PE.BD.Contexto;
using EvbeLio.PE.Modelo;
using EvbeLio.PP.Modelo;
using System;
using System.Collections.Generic;
using System.Linq;
using FendaNo.Modelo.PE;
using EnumEstadoPasoFallo = EvbeLio.PE.Modelo.EnumEstadoPasoFallo;
using Fallo_MPE = EvbeLio.PE.Modelo.Fallo_MPE;
using TablaAjusteDet_MPE = EvbeLio.PE.Modelo.TablaAjusteDet_MPE;
using EnumEstadoFallo = EvbeLio.PE.Modelo.EnumEstadoFallo;
using EnumProcesoPasoFallo = EvbeLio.PE.Modelo.EnumProcesoPasoFallo;

namespace EvbeLio.PE.BD
{
    public class FalloBD: BaseBD
    {

        #region Contextos

        /// <summary>
        /// Context for the ruling-side tables: Fallo_MPE, ProcesoFallo_MPE, FalloAsigDet_MPE,
        /// TablaAjusteDet_MPE and InteresesLiquidacion_MCL.
        /// </summary>
        public readonly PESancionMoraContexto _contexto;
		/// <summary>
		/// Context for the benefit tables: Prestacion_MPE, PrestacionOTCes_MPE,
		/// ProcesoPrestacionOT_MPE, PrestacionInfo_MPE and PrestacionLiquidacionDet_MPE.
		/// </summary>
		public readonly PEPrestacionContexto _contextoPePrestacion;

		#endregion
		public FalloBD(Motor MotorBD) : base(MotorBD)
		{
			_contexto = new PESancionMoraContexto(MotorBD);
			_contextoPePrestacion = new PEPrestacionContexto(Motor);
		}

		public bool CrearFallo(Fallo_MPE falloModelo, ProcesoFallo_MPE procesoInicial, string usuario, Prestacion_MPE prestacion)
		{
			// Rulings are found by their entry number CONSECUTIVOLEGIS, so a repeated number
			// returns false before any row is written.
			var fallo = SeleccionarFalloXCodLegis(falloModelo.CONSECUTIVOLEGIS);
			if(fallo != null)
			{
				return false;
			}

			using (var transaction = _contexto.Database.BeginTransaction())
			{
				try
				{
					// One code serves both the benefit and the ruling, so the ruling's
					// CODPRESTACION is also the key of its Prestacion_MPE row.
					var codPrestacion = ObtenerConsecutivo();
					// The step code is taken before the inserts and passed to
					// InsertarProcesoFallo, so that method does not look it up again.
					var codProcesoFallo = base.ObtenerConsecutivo<ProcesoFallo_MPE>(_contexto, x => x.CODPROCESO, true);

					Insertar(prestacion, codPrestacion);

					InsertarFallo(falloModelo, codPrestacion);

					// This must come after InsertarFallo, because that call is what sets
					// falloModelo.CODPRESTACION to the new code.
					procesoInicial.CODPRESTACION = falloModelo.CODPRESTACION;
					// Assignment number 1 is created or refreshed, with the ruling's USUARIO as
					// the assignee and the caller's user as the one who assigns.
					GuardarFalloAsignacionDte(falloModelo.CODPRESTACION, 1, falloModelo.USUARIO, usuario);

					InsertarProcesoFallo(procesoInicial, usuario, codProcesoFallo);

					transaction.Commit();
				}
				catch (Exception)
				{
					// Any failure rolls back the transaction and is replaced by a generic message,
					// so the original exception is not passed on to the caller.
					transaction.Rollback();
					throw new ApplicationException("Tuvimos unos inconvenientes con el formato del documento, por favor revisar que todos los campos estén correctos el documento o de lo contrario consulte con su proveedor.");
				}
			}

            return true;
		}

		/// <summary>
		/// Tome el mayor consecutivo de la tabla de Prestaciones para asignarselo a esta nueva solicitud
		/// </summary>
		/// <returns></returns>
		public decimal ObtenerConsecutivo()
        {
			decimal conse = 0;
            // Two modes, set by configuration: "S" searches for free codes between used ones, and
            // any other value takes the highest code plus one.
            bool buscarEspaciosConsecutivos = Motor.LeerConfiguracion2("BuscarEspacionPres", "N") == "S";
            decimal codIniBusq = Convert.ToDecimal(Motor.LeerConfiguracion2("IniBusqEspaciosPresGen", "0"));
            // Configuration 6305 gives the lowest base code, 1000 by default.
            decimal codIniCons = Convert.ToDecimal(Motor.LeerConfiguracion(6305, "1000"));

            if (!buscarEspaciosConsecutivos)
			{
				// Any() is checked first because Max over an empty set of non-nullable decimals
				// throws.
				if (_contextoPePrestacion.Prestacion_MPE.Any())
					conse = _contextoPePrestacion.Prestacion_MPE.Max(x => x.CODPRESTACION);
				// The highest code is raised to the base if it is lower. With base 1000, a highest
				// code of 850 gives 1001 and a highest code of 1500 gives 1501. An empty table
				// gives 1001.
				conse = conse >= codIniCons ? conse : codIniCons;
				return conse + 1;
			}
            else
            {
				// In search mode an empty table returns 1 and ignores the configured base.
				if (!_contextoPePrestacion.Prestacion_MPE.Any())
					return conse + 1;

                PrestacionEconomicaBD beBd = new PrestacionEconomicaBD(Motor);
                // Codes used by benefits and codes used by ruling steps are both passed in, so the
                // search can avoid both.
                var prestacionesRegistradas = _contextoPePrestacion.Prestacion_MPE.Select(x => x.CODPRESTACION).ToHashSet();
                var procesoFalloPrestaciones = _contexto.ProcesoFallo_MPE.Select(x => x.CODPRESTACION).ToHashSet();
                var valor = beBd.BuscarEspaciosCodPrestacion(prestacionesRegistradas, "PresGeneral", codIniBusq, codIniCons, procesoFalloPrestaciones);
				return valor;
            }

		}

		/// <summary>
		/// Sets the code on the caller's model and saves it at once through the benefit context.
		/// </summary>
		public void Insertar(Prestacion_MPE modelo, decimal codPrestacion)
		{
			modelo.CODPRESTACION = codPrestacion;
			_contextoPePrestacion.Prestacion_MPE.Add(modelo);
			_contextoPePrestacion.SaveChanges();
		}

		/// <summary>
		/// Every new ruling starts in state RADICADO, with FECHAESTADO set to now.
		/// </summary>
		void InsertarFallo(Fallo_MPE modelo, decimal codFallo)
		{
			modelo.CODPRESTACION = codFallo;
			modelo.FECHAESTADO = DateTime.Now;
            modelo.CODESTADOFALLO = (int)EnumEstadoFallo.RADICADO;

            _contexto.Fallo_MPE.Add(modelo);
			_contexto.SaveChanges();
		}

		/// <summary>
		/// Updates the row if it exists, otherwise inserts it, keyed by ruling code and assignment
		/// number. A second call therefore refreshes the row and does not add another.
		/// </summary>
		void GuardarFalloAsignacionDte(decimal codFallo, decimal codAsignacion, string usuario, string usuarioAsigna)
		{
			var falloAsignacion = _contexto.FalloAsigDet_MPE.FirstOrDefault(x => x.CODPRESTACION == codFallo && x.CODFALLOASIG == codAsignacion);
			if (falloAsignacion != null)
				ActualizarFalloAsignacionDte(codFallo, codAsignacion, usuario, usuarioAsigna);
			else
				InsertarFalloAsignacionDte(codFallo, codAsignacion, usuario, usuarioAsigna);
		}

		public void InsertarFalloAsignacionDte(decimal codFallo, decimal codAsignacion, string usuario, string usuarioAsigna)
		{
			var falloAsignacion = new FalloAsigDet_MPE()
			{
				CODPRESTACION = codFallo,
				CODFALLOASIG = codAsignacion,
				USUARIO = usuario,
				FECHA = DateTime.Now,
				USUARIOASIGNA = usuarioAsigna
			};

			_contexto.FalloAsigDet_MPE.Add(falloAsignacion);
			_contexto.SaveChanges();
		}

		/// <summary>
		/// When codProceso is null, the next code comes from the base class. FECHA is set here, and
		/// SeleccionarProcesoActualPorFallo sorts by that field.
		/// </summary>
		void InsertarProcesoFallo(ProcesoFallo_MPE proceso, string usuario, decimal? codProceso = null)
        {
			proceso.CODPROCESO = codProceso ?? base.ObtenerConsecutivo<ProcesoFallo_MPE>(_contexto, x => x.CODPROCESO, true);
			proceso.FECHA = DateTime.Now;
			proceso.USUARIO = usuario;

			_contexto.ProcesoFallo_MPE.Add(proceso);
			_contexto.SaveChanges();
		}

		/// <summary>
		/// Expects the row to exist; GuardarFalloAsignacionDte calls it only after finding the row.
		/// </summary>
		public void ActualizarFalloAsignacionDte(decimal codFallo, decimal codAsignacion, string usuario, string usuarioAsigna)
		{
			var falloAsignacion = _contexto.FalloAsigDet_MPE.FirstOrDefault(x => x.CODPRESTACION == codFallo && x.CODFALLOASIG == codAsignacion);
			falloAsignacion.FECHA = DateTime.Now;
			falloAsignacion.USUARIO = usuario;
			falloAsignacion.USUARIOASIGNA = usuarioAsigna;


			_contexto.SaveChanges();
		}

		public List<ProcesoPasoFallo_MPE> SeleccionarProcesoPasos() => _contexto.ProcesoPasoFallo_MPE.ToList();

		/// <summary>
		/// Does nothing if the ruling is missing. With a null code the ruling is left as it is, but
		/// SaveChanges still runs and saves any other pending changes.
		/// </summary>
		public void ActualizarProcesoLiqFallo(decimal codPrestacion, decimal? codProcesoLiqFallo=null)
        {
			var fallo = _contexto.Fallo_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
			if (fallo != null)
			{
				if (codProcesoLiqFallo.HasValue) fallo.CODPROCESOLIQFALLO = codProcesoLiqFallo.Value;
				_contexto.SaveChanges();
			}
		}

		/// <summary>
		/// Obtener un fallo de la tabla
		/// </summary>
		/// <param name="codFallo"></param>
		/// <returns></returns>
		public Fallo_MPE SeleccionarFallo(decimal codFallo) => _contexto.Fallo_MPE.Where(x => x.CODPRESTACION == codFallo).FirstOrDefault();

		/// <summary>
		/// Consulta fallo por numero radicado de entrada legis
		/// </summary>
		/// <param name="consecutivoLegis"></param>
		/// <returns></returns>
		public Fallo_MPE SeleccionarFalloXCodLegis(string consecutivoLegis) => _contexto.Fallo_MPE.Where(x => x.CONSECUTIVOLEGIS == consecutivoLegis).FirstOrDefault();

		/// <summary>
		/// Se obtiene la tabla de ajuste del Ipc que esta en la tabla de fallos para calcular los valores
		/// </summary>
		/// <param name="fecha"></param>
		/// <returns></returns>
		public TablaAjusteDet_MPE SeleccionarTablaAjusteDet(DateTime fecha) => _contexto.TablaAjusteDet_MPE
		.Where(x => x.PERIODO == fecha.Year && x.MES == fecha.Month).FirstOrDefault();

		public void CambiarProcesoFalloLiquidado(decimal codFallo)
		{
			var fallo = SeleccionarFallo(codFallo);
			// Only a ruling that is in LIQUIDANDO moves on. Its current step is approved, and
			// SeleccionarProcesoAccion turns that into PENDIENTEMIGRACION when the step is 2.
			if(fallo.CODESTADOFALLO == (int)EnumEstadoFallo.LIQUIDANDO)
            {
				var procesoFallo = SeleccionarProcesoActualPorFallo(codFallo);
				TransaccionSiguientePaso(fallo, procesoFallo, EnumEstadoPasoFallo.APROBADO);

			}
		}

		public void AgregarArchivoLog(decimal codFallo, string arhivoLog, string codFactorLog)
		{
			// Does nothing when the ruling does not exist.
			var fallo = SeleccionarFallo(codFallo);
			if(fallo != null)
			{
				fallo.ARCHIVOLOG = arhivoLog;
				fallo.CODFACTORLOG = codFactorLog;
				_contexto.SaveChanges();
			}
		}

		/// <summary>
		/// el último en la lista es el proceso actual
		/// </summary>
		/// <param name="codFallo"></param>
		/// <returns></returns>
		public ProcesoFallo_MPE SeleccionarProcesoActualPorFallo(decimal codFallo)
        {
			// Steps are sorted by FECHA, oldest first, so the last one is the newest. The result
			// is null when the ruling has no steps.
			var procesosFallo = _contexto.ProcesoFallo_MPE.Where(x => x.CODPRESTACION == codFallo)
				.OrderBy(x => x.FECHA).ToList();
			var procesoActual = procesosFallo.LastOrDefault();
			return procesoActual;
        }

		public List<ProcesoFallo_MPE> SeleccionarProcesosFallo(decimal codFallo)
        {
			return _contexto.ProcesoFallo_MPE.Where(x => x.CODPRESTACION == codFallo).ToList();
        }

		/// <summary>
		/// Cambia el estado del fallo y del proceso del fallo y agrega un nuevo proceso si es requerido
		/// </summary>
		/// <param name="fallo"></param>
		/// <param name="procesoFallo"></param>
		/// <param name="estadoPaso"></param>
		/// <param name="actualizarEstadoFallo"></param>
		/// <param name="usuarioAsignacion"></param> puede ser nulo
		public void TransaccionSiguientePaso(Fallo_MPE fallo, ProcesoFallo_MPE procesoFallo, EnumEstadoPasoFallo estadoPaso, bool actualizarEstadoFallo = true, string usuarioAsignacion = null)
		{
			ProcesoFallo_MPE procesoNuevo = null; // null cuando solo se cambia el estado del último paso
			var estadoPasoId = (decimal)estadoPaso;

            // SeleccionarProcesoAccion throws for any step and state pair it does not handle, so
            // such a call stops before any write.
            var procesoAccion = SeleccionarProcesoAccion(fallo.CODPRESTACION, procesoFallo.CODPROCESOPASO, estadoPaso, fallo);
			if(procesoAccion != null)
			{
				// The new state is set on the caller's object here, before the duplicate check
				// below, so the object already carries it even if the method returns early.
				fallo.CODESTADOFALLO = procesoAccion.CODESTADOFALLO;
				procesoNuevo = new ProcesoFallo_MPE
				{
					CODPRESTACION = fallo.CODPRESTACION,
					CODPROCESOPASO = procesoAccion.CODPROCESOPASOSIGUIENTE.Value,
					CODESTADOPASO = (int)EnumEstadoPasoFallo.PENDIENTE, // todos entran como ⚪Pendiente
					CODESTADOPASOFALLO = fallo.CODESTADOFALLO
				};

				// This check makes the call safe to repeat. If the newest row by CODPROCESO
				// already has the same step and ruling state, nothing is written. For example,
				// approving a liquidation a second time finds the row (step 2, PENDIENTEMIGRACION)
				// and returns.
				var procesosFallo = SeleccionarProcesosFallo(fallo.CODPRESTACION);
				var ultimoProceso = procesosFallo.OrderBy(x => x.CODPROCESO).LastOrDefault();
				if (ultimoProceso.CODPROCESOPASO == procesoNuevo.CODPROCESOPASO && ultimoProceso.CODESTADOPASOFALLO == procesoNuevo.CODESTADOPASOFALLO)
					return;
			}

			// The ruling state, the closing of the current step and the new pending step are
			// written in one transaction. There is no Commit on an exception, so disposing the
			// transaction rolls it back.
			using (var transaction = _contexto.Database.BeginTransaction())
			{
				// A ruling state of zero or less is never written to the ruling.
				if (actualizarEstadoFallo && fallo.CODESTADOFALLO > 0)
					ActualizarEstadoFallo(fallo);
				ActualizarEstadoProcesoFallo(procesoFallo.CODPROCESO, estadoPasoId);
				if(procesoNuevo != null)
					InsertarProcesoFallo(procesoNuevo, Motor.Certificado.Usuario);

				transaction.Commit();
			}
			
		}

		/// <summary>
		/// Reloads the ruling by key and copies in the state, with a new FECHAESTADO.
		/// </summary>
		void ActualizarEstadoFallo(Fallo_MPE fallo)
        {
			var falloDb = SeleccionarFallo(fallo.CODPRESTACION);
			falloDb.CODESTADOFALLO = fallo.CODESTADOFALLO;
			falloDb.FECHAESTADO = DateTime.Now;
			_contexto.SaveChanges();
        }

		/// <summary>
		/// Closes a step: its state, the time of change and the user from the current certificate.
		/// </summary>
		void ActualizarEstadoProcesoFallo(decimal codProcesoFallo, decimal codEstadoPaso)
        {
			var proceso = SeleccionarProceso(codProcesoFallo);
			proceso.CODESTADOPASO = codEstadoPaso;
			proceso.FECHAMODIFICACION = DateTime.Now;
			proceso.USUARIOMODIFICACION = Motor.Certificado.Usuario;

			_contexto.SaveChanges();
		}

		/// <summary>
		/// Seleccionar proceso Fallo
		/// </summary>
		/// <param name="codProceso"></param>
		/// <returns></returns>
		public ProcesoFallo_MPE SeleccionarProceso(decimal codProceso) => _contexto.ProcesoFallo_MPE.Where(x => x.CODPROCESO == codProceso).FirstOrDefault();

		ProcesoAccionFallo_M SeleccionarProcesoAccion(decimal codFallo, decimal codProcesoPaso, EnumEstadoPasoFallo estadoPaso, Fallo_MPE fallo)
        {
			// Only one case is handled: step 2, with the ruling in LIQUIDANDO and the step
			// APROBADO. The next step is step 2 again, with the ruling state PENDIENTEMIGRACION.
			if(codProcesoPaso == 2) // liquidación
            {
				if(fallo.CODESTADOFALLO == (int)EnumEstadoFallo.LIQUIDANDO)
                {
					if(estadoPaso == EnumEstadoPasoFallo.APROBADO)
                    {
						return new ProcesoAccionFallo_M
						{
							CODPROCESOPASOSIGUIENTE = 2,
							CODESTADOFALLO = (decimal)EnumEstadoFallo.PENDIENTEMIGRACION
						};
                    }
                }
            }

            throw new ApplicationException(
                $"El escenario de el fallo {codFallo} para el paso {(EnumEstadoPasoFallo)codProcesoPaso} ({codProcesoPaso}) " +
                $"y el estado de paso {estadoPaso} ({(decimal)estadoPaso}) no esta contemplado en el flujo del fallo");
        }

		public List<PrestacionOTCes_MPE> ObtenerListaOtFallos()
        {
			// Rulings with tramite type 1 are listed unless their state is in this fixed list. The
			// list includes 96, the state that ActualizarFallosVA sets, so rulings already handled
			// there drop out of this list.
			decimal[] estados = new decimal[] { 20, 21, 22, 96, 97, 99 };
			var lista = _contextoPePrestacion.PrestacionOTCes_MPE.Where(x => x.CODTIPOTRAMITE == 1 && !estados.Contains(x.CODESTADOPRESTACION))
				.ToList();
            return lista;
        }

		public void ActualizarFallosVA(List<PrestacionOTCes_MPE> listaFallosVA)
        {
            // Each item is read again from the benefit context and saved on its own, so items
            // saved before a failure stay saved.
            foreach (var falloVA in listaFallosVA)
            {
				//Cambiar estado de prestacion a 96 V Anulado
				var prestacion = _contextoPePrestacion.PrestacionOTCes_MPE.FirstOrDefault(x => x.CODPRESTACION == falloVA.CODPRESTACION);
				prestacion.CODESTADOPRESTACION = 96;

				//Cambiar estado de proceso a 96 V Anulado
				var procesoActual = _contextoPePrestacion.ProcesoPrestacionOT_MPE.FirstOrDefault(x => x.CODPRESTACION == falloVA.CODPRESTACION);
				// The step is marked completed, and its benefit state is set to the same 96 as the
				// benefit.
				procesoActual.CODESTADOPASO = 2; // ✔️ completado
				procesoActual.FECHAMODIFICACION = DateTime.Now;
				procesoActual.CODESTADOPRESTACION = 96;
				procesoActual.USUARIOMODIFICACION = Motor.Certificado.Usuario;

				_contextoPePrestacion.SaveChanges();
			}
        }

		/// <summary>
		/// Buscar consecutivo por Prestacion, TipoEvaluado, Evaluado
		/// </summary>
		/// <param name="codPrestacion"></param>
		/// <param name="codTipoEvaluado"></param>
		/// <param name="codEvaluado"></param>
		/// <returns></returns>
		public decimal ObtenerConsecutivo1PrestacionInteresLiq(decimal codPrestacion, decimal codTipoEvaluado, decimal codEvaluado)
		{
			// Returns the next number within the group of benefit, evaluated type and evaluated,
			// or 1 for a new group. If the numbers 1, 2 and 4 exist, the result is 5.
			decimal valor = 0;
			if (_contexto.InteresesLiquidacion_MCL.Any(x => x.CODPRESTACION == codPrestacion && x.CODTIPOEVALUADO == codTipoEvaluado && x.CODEVALUADO == codEvaluado))
				valor = _contexto.InteresesLiquidacion_MCL.Where(x => x.CODPRESTACION == codPrestacion && x.CODTIPOEVALUADO == codTipoEvaluado && x.CODEVALUADO == codEvaluado).Max(x => x.CONSECUTIVO1);
			valor++;
			return valor;
		}

		/// <summary>
		/// Adds the interest row as given and saves it at once.
		/// </summary>
		public void InsertarPrestacionInteresLiq(InteresesLiquidacion_MCL prestacionInteresLiq)
		{
			_contexto.InteresesLiquidacion_MCL.Add(prestacionInteresLiq);
			_contexto.SaveChanges();
		}

		#region Pago fallo
		
		/// <summary>
		/// Cargar los fallos del cronograma enviado
		/// </summary>
		/// <param name="codCronograma"></param>
		/// <returns></returns>
		public List<FalloPago> CargarParaPagoListaFallo(string codCronograma)
        {
			// All rulings are loaded into a list, so the join, the filter and the ValorPago sums
			// run in memory. Each row found adds one more query for its sum.
			var fallos = _contexto.Fallo_MPE.ToList();
			var list = fallos.Join(_contextoPePrestacion.Prestacion_MPE,
				pb => pb.CODPRESTACION, p => p.CODPRESTACION, (pb, p) => new { pb, p })
				.Where(a => a.pb.CODCRONOGRAMAPAGO == codCronograma && a.pb.ESTADOPAGO == EnumEstadoEnCronogramaFallo.PENDIENTE.ToString())
				.Select(a => new FalloPago
				{
					Fallo = a.pb,
					EstadoPago = a.pb.ESTADOPAGO,
					ValorPago = ObtenerValorLiquidado(a.pb.CODPRESTACION),
					CodEntidad = a.p.CODENTIDAD
				}).ToList();

			return list;
		}

		/// <summary>
		/// Cargar un Fallo para realizar su pago
		/// </summary>
		/// <param name="codPrestacion"></param>
		/// <returns></returns>
		public PagoFalloItem SeleccionarPagoFallo(decimal codPrestacion, bool cargarBancoLista)
        {
			var fallos = _contexto.Fallo_MPE.ToList();
			// Inner joins with the benefit and its info, so a ruling missing either one gives
			// null.
			var item = fallos.Join(_contextoPePrestacion.Prestacion_MPE,
				a => a.CODPRESTACION, p => p.CODPRESTACION, (a, p) => new { a, p })
				.Join(_contextoPePrestacion.PrestacionInfo_MPE,
				a => a.a.CODPRESTACION, pi => pi.CODPRESTACION, (cgn, pi) => new { cgn, pi })
				.Where(a => a.cgn.a.CODPRESTACION == codPrestacion)
				.Select(a => new PagoFalloItem
				{
					Fallo = a.cgn.a,
					Prestacion = a.cgn.p,
					PrestacionInfo = a.pi
				});
			return item.FirstOrDefault();
        }

		/// <summary>
		/// Cambiar el estado LuegoDelRolloDelCertificado
		/// </summary>
		/// <param name="codPrestacion"></param>
		public void ReportarPagoFallo(decimal codPrestacion)
        {
			// Marks both the payment and the ruling as REALIZADO, then changes the step history.
			var pagoFallo = SeleccionarFallo(codPrestacion);
			if(pagoFallo != null)
            {
				pagoFallo.ESTADOPAGO = EnumEstadoEnCronogramaFallo.REALIZADO.ToString();
				pagoFallo.FECHAESTADO = DateTime.Now;
				pagoFallo.CODESTADOFALLO = (int)EnumEstadoFallo.REALIZADO;
				_contexto.SaveChanges();

				// The newest step is approved before the PAGO step is added; in the other order,
				// the new step would be the one approved.
				ActualizarProcesoPrestacionPago(codPrestacion, (int)EnumEstadoPasoFallo.APROBADO);
				CrearNuevoProcesoPrestacion(codPrestacion, (int)EnumProcesoPasoFallo.PAGO, (int)EnumEstadoFallo.REALIZADO);
			}
        }

		/// <summary>
		/// Cambiar el estado de la prestacion luego del rollo de Orfeo al subir el archivo paga y subsanacion
		/// </summary>
		/// <param name="codPrestacion"></param>
		/// <param name="codCronograma"></param>
		public void ReversarPagoFallo(decimal codPrestacion, string codCronograma)
		{
			// Only matches a ruling already paid within the given schedule, so any other call
			// changes nothing.
			var pagoFallo = _contexto.Fallo_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion
			&& x.ESTADOPAGO == EnumEstadoEnCronogramaFallo.REALIZADO.ToString()
			&& x.CODCRONOGRAMAPAGO == codCronograma);
			if (pagoFallo != null)
			{
				pagoFallo.ESTADOPAGO = EnumEstadoEnCronogramaFallo.PENDIENTE.ToString();
				pagoFallo.FECHAESTADO = DateTime.Now;
				// The ruling goes back to APRUEBAPAGO, and its payment goes back to PENDIENTE.
				pagoFallo.CODESTADOFALLO = (int)EnumEstadoFallo.APRUEBAPAGO;
				_contexto.SaveChanges();

				// The PAGO step is deleted first, so the newest step becomes the one
				// ReportarPagoFallo approved, and that step is set back to pending. This undoes
				// the report in reverse order.
				EliminarProcesoPrestacion(pagoFallo.CODPRESTACION, (int)EnumProcesoPasoFallo.PAGO, (int)EnumEstadoFallo.REALIZADO);
				ActualizarProcesoPrestacionPago(pagoFallo.CODPRESTACION, (int)EnumEstadoPasoFallo.PENDIENTE);
			}
		}

		void ActualizarProcesoPrestacionPago(decimal codPrestacion, decimal codEstadoPaso)
        {
			// The newest step is the one with the highest CODPROCESO. Nothing is changed when the
			// ruling has no steps.
			var proceso = _contexto.ProcesoFallo_MPE.Where(x => x.CODPRESTACION == codPrestacion).OrderByDescending(x => x.CODPROCESO).FirstOrDefault();
			if (proceso != null)
			{
				proceso.CODESTADOPASO = codEstadoPaso;
				proceso.FECHAMODIFICACION = DateTime.Now;
				proceso.USUARIOMODIFICACION = Motor.Certificado.Usuario;
				_contexto.SaveChanges();
			}
		}


		void CrearNuevoProcesoPrestacion(decimal codPrestacion, decimal codProcesoPaso, decimal codEstadoPrestacion)
        {
			// The new code is the highest CODPROCESO in the whole table plus one, not counted per
			// ruling: a highest code of 340 gives 341.
			var consecutivo = _contexto.ProcesoFallo_MPE.Max(x => x.CODPROCESO);
			var proceso = new ProcesoFallo_MPE
			{
				CODPROCESO = ++consecutivo,
				CODPRESTACION = codPrestacion,
				CODPROCESOPASO = codProcesoPaso,
				CODESTADOPASO = (int)EnumEstadoPasoFallo.PENDIENTE,
				CODESTADOPASOFALLO = codEstadoPrestacion,
				FECHA = DateTime.Now,
				USUARIO = Motor.Certificado.Usuario
			};
			_contexto.ProcesoFallo_MPE.Add(proceso);
			_contexto.SaveChanges();
		}

		void EliminarProcesoPrestacion(decimal codPrestacion, decimal codProcesoPaso, decimal codEstadoPrestacion)
        {
			// Removes the first step that matches the ruling, the step and the ruling state.
			var procesoPrestacion = _contexto.ProcesoFallo_MPE.FirstOrDefault(p =>
				p.CODPRESTACION == codPrestacion &&
				p.CODPROCESOPASO == codProcesoPaso &&
				p.CODESTADOPASOFALLO == codEstadoPrestacion);
			_contexto.ProcesoFallo_MPE.Remove(procesoPrestacion);
			_contexto.SaveChanges();
		}


		/// <summary>
		/// Sets the state of one step, found by its CODPROCESO, and stamps the time and the
		/// certificate user.
		/// </summary>
		void ActualizarProcesoPrestacion(decimal codProcesoPrestacion, decimal codEstadoPaso)
		{
			var proceso = _contexto.ProcesoFallo_MPE.FirstOrDefault(x => x.CODPROCESO == codProcesoPrestacion);
			proceso.CODESTADOPASO = codEstadoPaso;
			proceso.FECHAMODIFICACION = DateTime.Now;
			proceso.USUARIOMODIFICACION = Motor.Certificado.Usuario;
			_contexto.SaveChanges();
		}

		/// <summary>
		/// Devuelve la suma de los valores liquidados
		/// </summary>
		/// <param name="codPrestacion"></param>
		/// <returns></returns>
		decimal ObtenerValorLiquidado(decimal codPrestacion)
		{
			// Adds up VALOR over every liquidation detail line of the benefit.
			var suma = _contextoPePrestacion.PrestacionLiquidacionDet_MPE
				.Where(x => x.CODPRESTACION == codPrestacion).Sum(x => x.VALOR);
			return suma;
		}
		#endregion
	}
}
