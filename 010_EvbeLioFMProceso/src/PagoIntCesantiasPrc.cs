using EVROLIN.HG.Proceso;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Text.RegularExpressions;
using EVROLIN.HG.Proceso.ClienteHttp;
using System.Threading.Tasks;

using ServicioDocente = EvbeLio.PE.Proceso.PrestacionEconomicaPrc;
using BD = EvbeLio.FM.BD;
using EvbeLio.FM.Modelo;
using EvbeLio.PE.Modelo;
using EVROLIN.HG.Comun;
using EvbeLio.CL.Proceso;
using EvbeLio.FM.Proceso;
using EvbeLio.PE.Modelo.PeopleSoft;
using System.Linq;
using ModeloPE = EvbeLio.PE.Modelo;
using DataControl = EvbeLio.CL.BD;
using EvbeLio.SS.Modelo;
using Cronograma_MFM = FendaNo.Modelo.FM.Cronograma_MFM;

namespace EvbeLio.FM.Proceso
{
	/// <summary>
	/// Proceso que permite realizar el pago de intereses de cesantías
	/// </summary>
	public class PagoIntCesantiasPrc : BasePrc, IProcesoFM
	{
		// Procesos
		private ProcesoEstadoPrc _procesoEstadoPrc;

		// Base de datos
		private BD.CronogramaBD _cronogramaBD;

        //Procesos
        private InteresesCesantiasPrc _interesesCesantiasPrc;

        //Base de datos
        private DataControl.InteresesCesantiasBD _interesesCesantiasBD;

        // Definidos
        // Ejecución
        private long _codProceso;
		private string _codCronogramaTexto;
		private string _mensajeGeneral;
		private int _totalRegistros = 0;
		private long _total = 0;
		private int _valor = 0;
		private decimal _conTercero = 0;
		List<AliasNumeroDet_MFM> _aliasLista = null;
		List<Banco_MPE> _bancoLista = null;

		#region Construccion - Finalización

		/// <summary>
		/// Contructor
		/// </summary>
		/// <param name="MotorBD">Motor de base de datos</param>
		public PagoIntCesantiasPrc(EVROLIN.HG.BD.Motor MotorBD) : base(MotorBD)
		{
			_procesoEstadoPrc = new ProcesoEstadoPrc(Motor);
			_cronogramaBD = new BD.CronogramaBD(Motor);
            _interesesCesantiasPrc = new InteresesCesantiasPrc(Motor);
            _interesesCesantiasBD = new DataControl.InteresesCesantiasBD(Motor);
		}

		/// <summary>
		/// Finaliza el proceso dispose
		/// </summary>
		/// <param name="disposing">Finaliza dispose</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				_procesoEstadoPrc.Dispose();
				_cronogramaBD.Dispose();
                _interesesCesantiasPrc.Dispose();
                _interesesCesantiasBD.Dispose();
			}
			// Fields are cleared whether or not disposing is true.
			_procesoEstadoPrc = null;
			_cronogramaBD = null;
            _interesesCesantiasPrc = null;
            _interesesCesantiasBD = null;
			base.Dispose(disposing);
		}

		#endregion

		#region Implementacion de IProcesoFM

		/// <summary>
		/// Inicializa el componente
		/// </summary>
		/// <param name="codProceso">Código del proceso</param>
		/// <param name="parametros">Parámetros</param>
		public void Inicializar(long codProceso, List<ProcesoFMParametro> parametros)
		{
			// Inicializar variables del procesos
			_codProceso = codProceso;
			// The first parameter is the schedule code, kept as text.
			_codCronogramaTexto = parametros.ValorParametro(0);
		}

		/// <summary>
		/// Inicializa para el reporte a archivo plano del procesamiento
		/// </summary>
		/// <param name="codCronogramaTexto">Código del cronograma</param>
		public void InicializarParaReporte(string codCronogramaTexto)
		{
			// Inicializar variables de reporte
			_codCronogramaTexto = codCronogramaTexto;
		}

		/// <summary>
		/// Ejecuta el pago de prestaciones
		/// </summary>
		/// <param name="obj">No se utiliza</param>
		public void Ejecutar(object obj)
		{
			Ejecutar();
		}

		#endregion

		#region Ejecución

		/// <summary>
		/// Ejecuta el proceso
		/// </summary>
		public void Ejecutar()
		{
			bool estadoCrono = false;
			List<AsignadoIntCesantias_MFM> asignadoLista = null;
			try
			{
				_mensajeGeneral = $"Pago intereses cesantías: CodCronograma = {_codCronogramaTexto}";
				_procesoEstadoPrc.EstadoSet(_codProceso, "P", $"{_mensajeGeneral}.", 0, false);

				// Validaciones del cronograma
				Cronograma_MFM cronoOT = ValidacionesCronograma();

				// Bloquear el estado del cronograma
				_cronogramaBD.ActualizarEstadoCronograma(_codCronogramaTexto, EnumEstadoCronogramaFM.BLOQUEADOADM);
				// Set only after the lock update returns, so the finally block releases only a
				// lock this run took. A validation failure leaves the schedule state untouched.
				estadoCrono = true;

				// Construir el objeto de envío al servicio
				DateTime cronogramaFecha = DateTime.Now;
				PagoPrestacion pagoPrestacion = new PagoPrestacion();
				// The same timestamp feeds LEASE_PYMNT_DT, ACCOUNTING_DT and, on success, the
				// schedule's reported date.
				asignadoLista = ConstruirModeloPago(pagoPrestacion, cronogramaFecha);
				// No pending assignees ends the run as "T" without calling the service. The
				// finally block still releases the lock.
				if (asignadoLista == null || !asignadoLista.Any())
				{
					_procesoEstadoPrc.EstadoSet(_codProceso, "T", $" No hay registros para reportar asociados al cronograma {_codCronogramaTexto}. Proceso Terminado.", 100);
					return;
				}

				// Envio del servicio a peopleSoft
				RespuestaPagoPrestacion respuesta = EnviarAPeopleSoft(pagoPrestacion);
				// Thrown as a business exception so the catch reverts assignee states and records
				// the message without logging the event.
				if (respuesta == null)
					throw new ApplicationException("La respuesta recibida por la entidad es nula.");

				// Exitoso - CONDICIÓN SEGÚN ETY_COMPROBANTES_AP_RS.ESTADO
				if (respuesta.ETY_COMPROBANTES_AP_RS.ESTADO == "0")
				{
					// Only ESTADO "0" counts as success. Any other value goes to the reversal
					// branch, including the "-1" that InteroperabilidadPeopleSoft returns for
					// configuration or transport errors.
					_procesoEstadoPrc.EstadoSet(_codProceso, "P", $"{_mensajeGeneral}. Finalizando proceso.", 99);
					_cronogramaBD.ActualizarAsignarPagoOT(_codCronogramaTexto, "P", "C");

					// Actualizar fecha proceso del cronograma
					_cronogramaBD.ActualizarCronogramaFechaReportado(_codCronogramaTexto, cronogramaFecha);

					// Finalizar proceso
					_procesoEstadoPrc.EstadoSet(_codProceso, "T", $" Proceso Terminado. Se procesaron {_totalRegistros} registros correspondientes al cronograma {_codCronogramaTexto}. Respuesta: {respuesta.ETY_COMPROBANTES_AP_RS.ESTADO} - Correcta la transacción.", 100);
				}
				// No exitoso Reversa - CONDICIÓN SEGÚN ETY_COMPROBANTES_AP_RS.ESTADO
				else
				{
					_procesoEstadoPrc.EstadoSet(_codProceso, "P", $"{_mensajeGeneral}. Reversando proceso.", 99);

					// Reversar estado asignado
					ReversarDetallePagos(asignadoLista);

					// Finalizar proceso
					_procesoEstadoPrc.EstadoSet(_codProceso, "E", $" Proceso Terminado. Se procesaron {_totalRegistros} registros correspondientes al cronograma {_codCronogramaTexto}. Respuesta: {respuesta.ETY_COMPROBANTES_AP_RS.ESTADO} - {respuesta.ETY_COMPROBANTES_AP_RS.DESCRIPCION}.", 100);
				}
			}
			catch (ApplicationException appex)
			{
				// Manejo de la excepción de negocio funcional
				try
				{
					// Es necesario activar el reverso de estados
					if (asignadoLista != null && asignadoLista.Any())
						ReversarDetallePagos(asignadoLista);
					// Reversal runs inside its own try, so a failure while reverting still records
					// status "E" with both messages.
					_procesoEstadoPrc.EstadoSet(_codProceso, "E", $" {appex.Message}.", 100);
				}
				catch (Exception ex2)
				{
					string mensajeInt2 = ex2.ObtenerCadenaMensajeException();
					ex2.EventoCatch();
					_procesoEstadoPrc.EstadoSet(_codProceso, "E", $" {appex.Message}. Reversando: {mensajeInt2}.", 100);
				}
			}
			catch (Exception ex)
			{
				// Manejo de la excepción de negocio técnica
				try
				{
					// Es necesario activar el reverso de estados
					if (asignadoLista != null && asignadoLista.Any())
						ReversarDetallePagos(asignadoLista);
					// Technical errors are also logged through EventoCatch; business errors are
					// logged only when the reversal itself fails.
					string mensajeInt = ex.ObtenerCadenaMensajeException();
					ex.EventoCatch();
					_procesoEstadoPrc.EstadoSet(_codProceso, "E", $" {mensajeInt}.", 100);
				}
				catch (Exception ex2)
				{
					string mensajeInt = ex.ObtenerCadenaMensajeException();
					string mensajeInt2 = ex2.ObtenerCadenaMensajeException();
					ex.EventoCatch();
					ex2.EventoCatch();
					_procesoEstadoPrc.EstadoSet(_codProceso, "E", $" {mensajeInt}. Reversando: {mensajeInt2}", 100);
				}
			}
			finally
			{
				// Libre de nuevo el estado del cronograma
				if (estadoCrono)
				{
					// Runs for every exit after the lock, including the early return and both
					// catch paths.
					_cronogramaBD.ActualizarEstadoCronograma(_codCronogramaTexto, EnumEstadoCronogramaFM.LIBRE);
				}
			}
		}

		/// <summary>
		/// Validaciones al cronograma (estado lógico RN04 y RN05)
		/// </summary>
		/// <returns></returns>
		public Cronograma_MFM ValidacionesCronograma()
		{
			Cronograma_MFM cronoOT = _cronogramaBD.Seleccionar(_codCronogramaTexto);
			if (cronoOT == null)
				throw new ApplicationException("No se encontro el cronograma " + _codCronogramaTexto);
			if (cronoOT.CODTIPOCRONOGRAMA != 2)
				throw new ApplicationException("Solo es válido para cronogramas de intereses de cesantías");
			if (cronoOT.CODESTADOCRONOGRAMA == 3)
				throw new ApplicationException("El cronograma esta bloqueado por otro proceso");
			return cronoOT;
		}

		/// <summary>
		/// Construye el modelo para el pago
		/// </summary>
		/// <param name="pagoPrestacion">Modelo pago prestación GALBEDEX/PeopleSoft</param>
		/// <param name="cronogramaFecha">Fecha del cronograma fiduciario definida en la generación</param>
		/// <param name="esReporte">Determina si está construyendo un reporte</param>
		/// <returns>Lista de asignados pendientes por pago incluidos en el modelo</returns>
		/// <exception cref="ApplicationException"></exception>
		public List<AsignadoIntCesantias_MFM> ConstruirModeloPago(PagoPrestacion pagoPrestacion, DateTime cronogramaFecha, bool esReporte = false)
		{
			// Seleccionar los asignados pendientes por pago
			List<AsignadoIntCesantias_MFM> asignadoLista = _interesesCesantiasBD.CargarAsignadoParaPagoLista(_codCronogramaTexto);
			// Null and empty are returned as they are, and the caller treats both as nothing to
			// report. _totalRegistros is not updated in that case.
			if (asignadoLista == null || !asignadoLista.Any()) 
				return asignadoLista;

			// Número de registros del cronograma actual
			_totalRegistros = asignadoLista.Count;

			// Cargar la lista de valores Alias
			AliasNumeroDetPrc aliasPrc = new AliasNumeroDetPrc(Motor);
			
			// The alias list is rebuilt on every call and merges three groups. Lookups key on both
			// group and entry, so the same entry code in different groups does not collide.
			_aliasLista = new List<AliasNumeroDet_MFM>();

			List<AliasNumeroDet_MFM> aliasLista = aliasPrc.SeleccionarLista("PAGINTCESCAM");
			if (aliasLista != null && aliasLista.Any())
				_aliasLista.AddRange(aliasLista);

			// Tipos documento
			aliasLista = aliasPrc.SeleccionarLista("PEOPLESOFTTIPDOC");
			if (aliasLista != null && aliasLista.Any())
				_aliasLista.AddRange(aliasLista);

			// Tipo cuenta
			aliasLista = aliasPrc.SeleccionarLista("PEOPLESOFTTIPCUE");
			if (aliasLista != null && aliasLista.Any())
				_aliasLista.AddRange(aliasLista);

			// Construir el encabezado
			ConstruirCabecera(pagoPrestacion, cronogramaFecha);

			// Construir la línea (LIN_STG) *** Importante el total se define más adelante
			ConstruirLineaFactura(pagoPrestacion);

			// Construir la distribución (DST_STG) *** Importante el total se define más adelante
			ConstruirLineaDistribucion(pagoPrestacion);

			// Construir la linea de pago
			ConstruirLineaPago(pagoPrestacion);

			// Construir los terceros (TER_STG)
			ConstruirDetallePagos(asignadoLista, pagoPrestacion, esReporte);
			return asignadoLista;
		}

		/// <summary>
		/// Construye el encabezado de la estructura invoices (PagoPrestacion)
		/// </summary>
		/// <param name="pagoPrestacion">Estructura PagoPrestacion</param>
		/// <param name="cronogramaFecha"></param>
		private void ConstruirCabecera(PagoPrestacion pagoPrestacion, DateTime cronogramaFecha)
		{
			pagoPrestacion.BUSINESS_UNIT = ValorAlias("PAGINTCESCAM", "ENC_BUSINESS_UNIT");
			pagoPrestacion.VCHR_BLD_KEY_N2 = ValorAlias("PAGINTCESCAM", "ENC_VCHR_BLD_KEY_N2");
			pagoPrestacion.VOUCHER_ID = ValorAlias("PAGINTCESCAM", "ENC_VOUCHER_ID");
			// Date only in yyyy-MM-dd; the time of day is dropped.
			pagoPrestacion.LEASE_PYMNT_DT = cronogramaFecha.ToString("yyyy-MM-dd");
			pagoPrestacion.ORIGIN = ValorAlias("PAGINTCESCAM", "ENC_ORIGIN");
			pagoPrestacion.TAX_EXEMPT = ValorAlias("PAGINTCESCAM", "ENC_TAX_EXEMPT");
			pagoPrestacion.MATCH_ACTION = ValorAlias("PAGINTCESCAM", "ENC_MATCH_ACTION");
			pagoPrestacion.VCHR_SRC = ValorAlias("PAGINTCESCAM", "ENC_VCHR_SRC");
			pagoPrestacion.VAT_CALC_TYPE = ValorAlias("PAGINTCESCAM", "ENC_VAT_CALC_TYPE");
			pagoPrestacion.ACCOUNTING_DT = cronogramaFecha.ToString("yyyy-MM-dd");
			// Placeholder; the real total is written after all payees are added.
			pagoPrestacion.GROSS_AMT = "0";
			pagoPrestacion.VAT_ENTRD_AMT = ValorAlias("PAGINTCESCAM", "ENC_VAT_ENTRD_AMT");
			pagoPrestacion.VENDOR_ID = ValorAlias("PAGINTCESCAM", "ENC_VENDOR_ID");
			pagoPrestacion.DESCR254_MIXED = ValorAlias("PAGINTCESCAM", "ENC_DESCR254_MIXED");
			pagoPrestacion.BUSINESS_UNIT_PO = ValorAlias("PAGINTCESCAM", "ENC_BUSINESS_UNIT_PO");
			pagoPrestacion.PO_ID = ValorAlias("PAGINTCESCAM", "ENC_PO_ID");
			pagoPrestacion.DST_CNTRL_ID = ValorAlias("PAGINTCESCAM", "ENC_DST_CNTRL_ID");
			// The voucher's invoice id is the schedule code.
			pagoPrestacion.INVOICE_ID = _codCronogramaTexto;
		}

		/// <summary>
		/// Construye la línea de la factura (DETALLE_LINEA.LIN_STG)
		/// </summary>
		/// <param name="pagoPrestacion">Estructura PagoPrestacion</param>
		private void ConstruirLineaFactura(PagoPrestacion pagoPrestacion)
		{
			// Línea
			pagoPrestacion.DETALLE_LINEA = new DetalleLinea();
			pagoPrestacion.DETALLE_LINEA.LIN_STG = new List<Linea>() { new Linea()
			{
				VOUCHER_LINE_NUM = ValorAlias("PAGINTCESCAM", "LIN_VOUCHER_LINE_NUM"),
				MERCHANDISE_AMT = "0",
				VAT_USE_ID = ValorAlias("PAGINTCESCAM", "LIN_VAT_USE_ID"),
			} };
		}

		/// <summary>
		/// Construye la línea de distribución de la factura (DETALLE_DISTRIBUCION.DST_STG)
		/// </summary>
		/// <param name="pagoPrestacion">Estructura PagoPrestacion</param>
		private void ConstruirLineaDistribucion(PagoPrestacion pagoPrestacion)
		{
			// Distribución
			pagoPrestacion.DETALLE_DISTRIBUCION = new DetalleDistribucion();
			pagoPrestacion.DETALLE_DISTRIBUCION.DST_STG = new List<Distribucion>()
			{
				new Distribucion()
				{
					VOUCHER_LINE_NUM = ValorAlias("PAGINTCESCAM", "DIS_VOUCHER_LINE_NUM"),
					DISTRIB_LINE_NUM = ValorAlias("PAGINTCESCAM", "DIS_DISTRIB_LINE_NUM"),
					BUSINESS_UNIT_GL = ValorAlias("PAGINTCESCAM", "DIS_BUSINESS_UNIT_GL"),
					ACCOUNT = ValorAlias("PAGINTCESCAM", "DIS_ACCOUNT"),
					CHARTFIELD2 = ValorAlias("PAGINTCESCAM", "DIS_CHARTFIELD2"),
					MERCHANDISE_AMT = "0",
					CHARTFIELD1 = ValorAlias("PAGINTCESCAM", "DIS_CHARTFIELD1"),
					CHARTFIELD3 = ValorAlias("PAGINTCESCAM", "DIS_CHARTFIELD3"),
					DEPTID = ValorAlias("PAGINTCESCAM", "DIS_DEPTID"),
				}
			};
		}

		/// <summary>
		/// Construye la línea de pago de la factura (DETALLE_PAGO.PYM_STG)
		/// </summary>
		/// <param name="pagoPrestacion">Estructura PagoPrestacion</param>
		private void ConstruirLineaPago(PagoPrestacion pagoPrestacion)
		{
			// Línea
			pagoPrestacion.DETALLE_PAGO = new DetallePago();
			pagoPrestacion.DETALLE_PAGO.PYM_STG = new List<Pago>() { new Pago()
			{
				PYMNT_CNT = ValorAlias("PAGINTCESCAM", "PAG_PYMNT_CNT"),
				PYMNT_METHOD = ValorAlias("PAGINTCESCAM", "PAG_PYMNT_METHOD"),
				BANK_CD = ValorAlias("PAGINTCESCAM", "PAG_BANK_CD"),
				BANK_ACCT_KEY = ValorAlias("PAGINTCESCAM", "PAG_BANK_ACCT_KEY"),
				FF_TIPOTRANSACCION = ValorAlias("PAGINTCESCAM", "PAG_FF_TIPOTRANSACCION"),
				PYMNT_GROUP_CD = ValorAlias("PAGINTCESCAM", "PAG_PYMNT_GROUP_CD"),
				FF_DET_PAGO = ValorAlias("PAGINTCESCAM", "PAG_FF_DET_PAGO"),
				REMIT_VENDOR = ValorAlias("PAGINTCESCAM", "PAG_REMIT_VENDOR"),
			} };
		}

		/// <summary>
		/// Construye el detalle de pagoss de la factura (PagoPrestacion.DETALLE_DISPERSION.TER_STG)
		/// </summary>
		/// <param name="asignadoLista">Lista de asignados para pago</param>
		/// <param name="pagoPrestacion">Estructura PagoPrestacion</param>
		/// <param name="esReporte">Determina si está construyendo un reporte</param>
		/// <exception cref="ApplicationException"></exception>
		private void ConstruirDetallePagos(List<AsignadoIntCesantias_MFM> asignadoLista, PagoPrestacion pagoPrestacion, bool esReporte = false)
		{
			// Inicializar
			pagoPrestacion.DETALLE_DISPERSION = new DetalleDispersion();
			pagoPrestacion.DETALLE_DISPERSION.TER_STG = new List<Dispersion>();

			int porcentaje = 0;
			int totalReg = 0;
			string uriCallBack = ConfigurationManager.AppSettings["UriPagoPrestacion"];

			// Levantar todas las fiduciarias asociadas a los asignados
			IEnumerable<decimal> entidadLista = asignadoLista.Select(x => x.CODENTIDAD).Distinct();

			// Iniciar el proceso por Entidad Fiduciaria
			foreach (decimal codEntidad in entidadLista)
			{
				// Construir motor (carga base de datos de homologación también)
				EVROLIN.HG.BD.Motor motorEntidad = UtilHGPrc.ObtenerMotor(Motor, codEntidad, valAliasPeopleSoft: true);

				using (ServicioDocente prestacionEconomicaEntidad = new ServicioDocente(motorEntidad))
				{
					// Reset per entity so the bank catalog is reloaded from that entity's database
					// on first use.
					_bancoLista = null;

					//Recorrer los asignados de la entidad fiduciaria
					foreach (AsignadoIntCesantias_MFM asign in asignadoLista.Where(x => x.CODENTIDAD == codEntidad))
					{
						// Procesamiento y por cada 100 asignados marcar el proceso
						if (!esReporte)
						{
							totalReg++;
							// Integer percentage, for example 250 of 1000 gives 25.
							// _totalRegistros is at least 1 here because an empty list returns
							// earlier. Status is written on the first record, every 100th and the
							// last.
							porcentaje = (totalReg * 100) / _totalRegistros;
							if (totalReg == 1 || (totalReg % 100) == 0 || totalReg == _totalRegistros)
								_procesoEstadoPrc.EstadoSet(_codProceso, "P", $"{_mensajeGeneral}. Procesando registro - Entidad {asign.CODENTIDAD}, Código {asign.CODASIGNADO}.", porcentaje, false);
						}

						// Construir el detalle de pago del asignado
						string pagoDetalle = ConstruirDetallePagoPrestacion(asign, pagoPrestacion, prestacionEconomicaEntidad);

						// La actualización del estado no es funcional en modo reporte
						if (!esReporte)							
							_interesesCesantiasBD.ActualizarAsignadoEstado(asign.CODENTIDAD, asign.CODASIGNADO, EnumEstadoAsignado.REPORTADO, pagoDetalle);
					}
				}
			}

			// Runs only after the header, line and distribution have been built, because it
			// overwrites their zero amounts and dereferences the single LIN_STG and DST_STG
			// entries. For example, two payees of 150000 and 80000 set GROSS_AMT and both
			// MERCHANDISE_AMT values to "230000".
			pagoPrestacion.GROSS_AMT = _total.ToString();

			// Configurar la línea y distribución por el total
			pagoPrestacion.DETALLE_LINEA.LIN_STG.FirstOrDefault().MERCHANDISE_AMT = _total.ToString();
			pagoPrestacion.DETALLE_DISTRIBUCION.DST_STG.FirstOrDefault().MERCHANDISE_AMT = _total.ToString();
		}

		/// <summary>
		/// Reversa el estado de los asignados
		/// </summary>
		/// <param name="asginadoLista"></param>
		private void ReversarDetallePagos(List<AsignadoIntCesantias_MFM> asginadoLista)
		{
			// Every assignee in the list goes back to POR_PAGAR, whichever entity it belongs to.
			foreach (AsignadoIntCesantias_MFM asign in asginadoLista)
				_interesesCesantiasBD.ActualizarAsignadoEstado(asign.CODENTIDAD, asign.CODASIGNADO, EnumEstadoAsignado.POR_PAGAR);
		}

		/// <summary>
		/// Construye los proveedores de la factura (PagoPrestacion.DETALLE_DISPERSION.TER_STG)
		/// </summary>
		/// <param name="asignado">Asignado de intereses de cesantías (puede ser fallecido)</param>
		/// <param name="pagoPrestacion">Estructura pago de la prestación</param>
		/// <param name="prestacionEconomicaEntidad">Procesos de prestación económica</param>
		/// <returns>En caso OK = lista de valores a pagar, en caso de error excepción</returns>
		/// <exception cref="ApplicationException"></exception>
		private string ConstruirDetallePagoPrestacion(AsignadoIntCesantias_MFM asignado, PagoPrestacion pagoPrestacion, ServicioDocente prestacionEconomicaEntidad)
		{
			// Convertir mensaje log
			string mensajeLog = $"Entidad={asignado.CODENTIDAD}, Código={asignado.CODASIGNADO}, Empleado={asignado.CODEMPLEADO}";
			// Stays empty for a teacher's own payment, so the error message then omits the
			// beneficiary section.
			string mensajeBenef = "";
			List<string> valorDetalle = new List<string>();

			// Any failure is rethrown as an ApplicationException carrying entity, code and
			// employee, plus the beneficiary when one was being processed. One bad record
			// therefore aborts the whole run and reverts every assignee.
			try
			{
                // Validaciones previas
                if (!asignado.VALORINTERES.HasValue || asignado.VALORINTERES.Value <= 0)
					throw new ApplicationException("No se puede reportar un registro sin valor");

				if (asignado.FALLECIDO == "S" && !asignado.CODPRESTACIONEPAGO.HasValue)
					throw new ApplicationException("No se puede reportar el registro de un docente fallecido que no tiene prestación definitiva asociada");

                string nombreProveedor;
				string tipoDocumento;
				string numeroDocumento;

                // Docente fallecido: pago a los beneficiarios
                if (asignado.CODPRESTACIONEPAGO.HasValue)
				{
					// Información de la prestación del docente
					PagoPrestacionItem docentePago = prestacionEconomicaEntidad.SeleccionarPagoPrestacion(asignado.CODPRESTACIONEPAGO.Value, _bancoLista == null);
					List<AsignadoIntCesBeneficiario_MFM> beneficiarioLista =_interesesCesantiasPrc.ObtenerBeneficiariosAsignadoIntCes(asignado.CODASIGNADO, asignado.CODENTIDAD);
					if (beneficiarioLista == null || !beneficiarioLista.Any() || docentePago == null || !docentePago.BeneficiarioEducacionLista.Any())
						throw new ApplicationException("No fue posible cargar los beneficiarios del asignado");

					// Recorrer los beneficiarios a pagar
					foreach (AsignadoIntCesBeneficiario_MFM beneficiario in beneficiarioLista)
					{	
						// Información del beneficiario
						BeneficiarioEducacion ben = docentePago.BeneficiarioEducacionLista
							.Where(x => x.CODBENEFICIARIOSOLICITUD == beneficiario.CODBENEFICIARIO)
							.FirstOrDefault();
						mensajeBenef = $"Código={ben.CODBENEFICIARIOSOLICITUD}, Documento={ben.NUMDOCUMENTO}, Tipo={ben.TIPOPAGO}";
						tipoDocumento = ben.CODTIPODOCUMENTO.ToString("#0");
						numeroDocumento = ben.NUMDOCUMENTO;
						nombreProveedor = ben.NOMBRECOMPLETO;

						// Pago a cuenta del representante
						if (ben.TIPOPAGO == "R") 
						{
							if(docentePago.UsuarioExterno_MPE == null)
								throw new ApplicationException("Para pago a cuenta del representante se requiere la información del solicitante (usuario externo)");

							tipoDocumento = docentePago.UsuarioExterno_MPE.CODTIPODOCUMENTO.ToString("#0");
							numeroDocumento = docentePago.UsuarioExterno_MPE.NUMERODOCUMENTO;
							// Parts are joined with single spaces. An empty middle part leaves a
							// double space that is collapsed once, after trimming the ends.
							nombreProveedor = $"{docentePago.UsuarioExterno_MPE.NOMBRE1} {docentePago.UsuarioExterno_MPE.NOMBRE2} {docentePago.UsuarioExterno_MPE.APELLIDO1} {docentePago.UsuarioExterno_MPE.APELLIDO2}".Trim().Replace("  ", " ");
						}

						// Convert.ToInt32 rounds midpoints to even: 1500.5 becomes 1500 and 1501.5
						// becomes 1502. A value beyond the int range throws OverflowException,
						// which the catch below wraps.
						_valor = Convert.ToInt32(beneficiario.VALOR);

						pagoPrestacion.DETALLE_DISPERSION.TER_STG.Add(new Dispersion()
						{
							FI_CONS_TERCERO = (++_conTercero).ToString(),
							NATIONAL_ID_TYPE = ValorAlias("PEOPLESOFTTIPDOC", tipoDocumento, true),
							NATIONAL_ID = ReemplazarNoAlfanumericos(numeroDocumento),
							BNK_ID_NBR = ObtenerCodSuperBancaria(ben.CODBANCO.GetValueOrDefault(), prestacionEconomicaEntidad),
							BRANCH_NAME = ValorAlias("PAGINTCESCAM", "DET_BRANCH_NAME"),
							FI_ID_PAGO_ARCH_EX = ValorAlias("PAGINTCESCAM", "DET_FI_ID_PAGO_ARCH_EX"),
							BANK_ACCT_TYPE = ValorAlias("PEOPLESOFTTIPCUE", ben.CODCUENTATIPO, true),
							BANK_ACCOUNT_NUM = ReemplazarNoAlfanumericos(ben.NUMCUENTA),
							MONETARY_AMOUNT = _valor.ToString(),
							DESCR254  = ReemplazarNoAlfanumericos(nombreProveedor),
							ADDRESS1 = ValorAlias("PAGINTCESCAM", "DET_ADDRESS1"),
							ADDRESS2 = ValorAlias("PAGINTCESCAM", "DET_ADDRESS2"),                            
							ADDRESS3 = ValorAlias("PAGINTCESCAM", "DET_ADDRESS3")
						});

						_total += _valor;
						valorDetalle.Add($"Beneficiario {beneficiario.CODBENEFICIARIO}: {_valor}");
					}
				}
				// Docente
				else
				{
					_valor = Convert.ToInt32(asignado.VALORINTERES.Value);

					string razonESocial = $"{asignado.NOMBRE1} {asignado.NOMBRE2} {asignado.APELLIDO1} {asignado.APELLIDO2}".Replace("  ", " ").Trim();

					// The teacher's own bank code is sent as stored, without the CODSUPBAN
					// homologation applied to beneficiaries.
					pagoPrestacion.DETALLE_DISPERSION.TER_STG.Add(new Dispersion()
					{
						FI_CONS_TERCERO = (++_conTercero).ToString(),
						NATIONAL_ID_TYPE = ValorAlias("PEOPLESOFTTIPDOC", asignado.CODTIPODOCUMENTO.ToString("#0"), true),
						NATIONAL_ID = ReemplazarNoAlfanumericos(asignado.NUMERODOCUMENTO),
						BNK_ID_NBR = asignado.CODSUPERBANCARIA,
						BRANCH_NAME = ValorAlias("PAGINTCESCAM", "DET_BRANCH_NAME"),
						FI_ID_PAGO_ARCH_EX = ValorAlias("PAGINTCESCAM", "DET_FI_ID_PAGO_ARCH_EX"),
						BANK_ACCT_TYPE = ValorAlias("PEOPLESOFTTIPCUE", asignado.CODCUENTATIPO, true),
						BANK_ACCOUNT_NUM = ReemplazarNoAlfanumericos(asignado.NUMCUENTA),
						MONETARY_AMOUNT = _valor.ToString(),
						DESCR254 = ReemplazarNoAlfanumericos(razonESocial),
						ADDRESS1 = ValorAlias("PAGINTCESCAM", "DET_ADDRESS1"),
						ADDRESS2 = ValorAlias("PAGINTCESCAM", "DET_ADDRESS2"),						
						ADDRESS3 = ValorAlias("PAGINTCESCAM", "DET_ADDRESS3")
					});

					_total += _valor;
					valorDetalle.Add($"Docente: {_valor}");
				}

				return string.Join(", ", valorDetalle);
			}
			catch (Exception ex)
			{
				string mensajeInt = ex.ObtenerCadenaMensajeException();
				throw new ApplicationException($"Error: Registro({mensajeLog})" + (!string.IsNullOrEmpty(mensajeBenef) ? $" Beneficiario({mensajeBenef})" : "") + $" Mensaje={mensajeInt}");
			}			
		}
		#endregion

		#region Métodos auxiliares

		#region Implementación tablas homologación

		/// <summary>
		/// Valor homologación del ALIAS
		/// </summary>
		/// <param name="codAliasNumero">Código del alias</param>
		/// <param name="codEntrada">Código de entrada</param>
		/// <param name="validarExistencia">Determina si valida la existencia</param>
		/// <returns>Código persistente o excepción en caso de no encontrarlo</returns>
		/// <exception cref="ApplicationException"></exception>
		private string ValorAlias(string codAliasNumero, string codEntrada, bool validarExistencia = false)
		{
			// A missing mapping returns an empty string unless validarExistencia is true, in which
			// case it throws. Header and fixed fields use the lenient form; document type, account
			// type and bank code use the strict one.
			if (_aliasLista == null || !(_aliasLista.Any(x => x.CODALIASNUMERO == codAliasNumero && x.CODENTRADA == codEntrada)))
			{
				if (!validarExistencia)
					return string.Empty;
				throw new ApplicationException($"No se pudo resolver la homologación: Alias={codAliasNumero}, Entrada={codEntrada}");
			}
			// If a group and entry pair appears more than once, the first match wins.
			return _aliasLista.FirstOrDefault(x => x.CODALIASNUMERO == codAliasNumero && x.CODENTRADA == codEntrada).CODSALIDA;
		}

		/// <summary>
		/// Obtiene el código de la Superbancaria
		/// </summary>
		/// <param name="codSuperBancaria">Código de superbancaria</param>
		/// <returns>Si es nulo se genera la excepción, en caso contrario el código</returns>
		/// <exception cref="ApplicationException"></exception>
		private string ObtenerCodSuperBancaria(string codSuperBancaria)
		{
			if (string.IsNullOrWhiteSpace(codSuperBancaria))
				throw new ApplicationException("No fue posible cargar el código de superbancaria");
			
			return ValorAlias("PAGINTCESCAM", "CODSUPBAN-" + codSuperBancaria);
		}

		/// <summary>
		/// Obtiene el código de superbancaria por CODBANCO
		/// </summary>
		/// <param name="codBanco">Código del banco</param>
		/// <param name="prestacionEconomicaEntidad"></param>
		/// <returns>Código de superbancaria</returns>
		/// <exception cref="ApplicationException"></exception>
		private string ObtenerCodSuperBancaria(decimal codBanco, ServicioDocente prestacionEconomicaEntidad)
		{
			// Cargar la lista
			if (_bancoLista == null)
			{
				_bancoLista = prestacionEconomicaEntidad.ObtenerListaBanco();
			}					

			// Obtener el código
			if (_bancoLista != null && _bancoLista.Any(x => x.CODBANCO == codBanco))
			{
				// Obtener el código superbancaria
				string codSuperBancaria = _bancoLista.FirstOrDefault(x => x.CODBANCO == codBanco).CODSUPERBANCARIA;
				if (string.IsNullOrWhiteSpace(codSuperBancaria))
					throw new ApplicationException($"No fue posible cargar el código de superbancaria del banco {codBanco}");

				return ValorAlias("PAGINTCESCAM", "CODSUPBAN-" + codSuperBancaria, true);
			}
			else
				throw new ApplicationException($"No fue posible cargar la lista de bancos");
		}
		#endregion

		/// <summary>
		/// Reemplaza la expresión regular usada en PeopleSoft \D o [^a-zA-Z0-9\s]
		/// </summary>
		/// <param name="valor"></param>
		/// <returns></returns>
		private string ReemplazarNoAlfanumericos(string valor)
		{
			// Reemplazar acentos por vocales sin acento
			valor = (valor ?? string.Empty)
				.Replace("ñ", "n").Replace("Ñ", "N")
				.Replace("á", "a").Replace("Á", "A")
				.Replace("é", "e").Replace("É", "E")
				.Replace("í", "i").Replace("Í", "I")
				.Replace("ó", "o").Replace("Ó", "O")
				.Replace("ú", "u").Replace("Ú", "U");

			// Reemplaza la expresión regular usada en PeopleSoft \D o [^a-zA-Z0-9\s]
			valor = Regex.Replace(valor, @"[^a-zA-Z0-9\s]", string.Empty);
			return valor;
		}

		/// <summary>
		/// Consume los servicios de GALBEDEX PeopleSoft
		/// </summary>
		/// <param name="pagoPrestacion"></param>
		/// <returns>Respuesta PeopleSoft</returns>
		private RespuestaPagoPrestacion EnviarAPeopleSoft(PagoPrestacion pagoPrestacion)
		{
			// Blocks the calling thread until the HTTP exchange, including its retries, completes.
			RespuestaPagoPrestacion respuesta = AsyncUtil.RunSync(() => InteroperabilidadPeopleSoft(pagoPrestacion));
			return respuesta;
		}

		/// <summary>
		/// Implementa la interoperabilidad con GALBEDEX PeopleSoft
		/// </summary>
		/// <param name="pagoPrestacion"></param>
		/// <returns>Retorna la respuesta de Interoperabilidad</returns>
		private async Task<RespuestaPagoPrestacion> InteroperabilidadPeopleSoft(PagoPrestacion pagoPrestacion)
		{
			string peopleSoftUrl;
			string peopleSoftUriPagosMasivos;
			PollyConfig pollyConfig;
			// Configuration errors become an ESTADO "-1" response instead of an exception, so
			// Ejecutar reverts and records the description. Convert.ToInt32 of a missing setting
			// (null) yields 0 rather than throwing.
			try
			{
				peopleSoftUrl = ConfigurationManager.AppSettings["PeopleSoftUrl"];
				peopleSoftUriPagosMasivos = ConfigurationManager.AppSettings["PeopleSoftUriPagosPrestacion"];

				// Obtener configuración Polly
				pollyConfig = new PollyConfig() 
				{ 
					IntentosMaximos = Convert.ToInt32(ConfigurationManager.AppSettings["IntentosMaximos"]), 
					TiempoEspera = Convert.ToInt32(ConfigurationManager.AppSettings["TiempoEsperaPolly"]) 
				};
			}
			catch(Exception ex)
			{
				string mensaje = ex.ObtenerCadenaMensajeException();
				return new RespuestaPagoPrestacion()
				{
					ETY_COMPROBANTES_AP_RS = new DetalleRespuestaPagoPrestacion()
					{
						ESTADO = "-1",
						DESCRIPCION = "Error configurando el llamado a servicios GALBEDEX. " + mensaje
					}
				};
			}
		
			try
			{
				ClientePeopleSoftPago cliente = new ClientePeopleSoftPago(peopleSoftUrl, pollyConfig, "");
				RespuestaPagoPrestacion respuesta = await cliente.ReportarPagoPrestacion(pagoPrestacion, peopleSoftUriPagosMasivos, null);
				return respuesta;
			}
			catch (Exception ex)
			{
				// Errors from the client are also returned as ESTADO "-1" with the exception text,
				// never thrown to the caller.
				string mensaje = ex.ObtenerCadenaMensajeException();
				return new RespuestaPagoPrestacion()
				{
					ETY_COMPROBANTES_AP_RS = new DetalleRespuestaPagoPrestacion()
					{
						ESTADO = "-1",
						DESCRIPCION = mensaje
					}
				};
			}
		}
		#endregion
	}
}
