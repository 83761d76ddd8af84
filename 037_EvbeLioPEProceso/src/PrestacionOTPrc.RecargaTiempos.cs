/*
 * Sends notification emails for a prestación, validates a request before it proceeds, works out
 * and stores maximum payment dates, and recalculates service-time totals from an employee's labour
 * history and private-fund history. Email sending fills a configured template, picks a recipient,
 * inserts the mail row, then sends it by its sequence number. The time-recalculation methods build
 * a log in the `_ms`/`_sw` instance fields. They return that log through ObtenerArchivo and
 * dispose the fields in `finally`. Both recalculation paths persist their totals through the
 * shared `_prestacionOTBD` data object.
 */
using EvbeLio.CL.Modelo;
using EvbeLio.FM.Modelo;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.BD;
using EvbeLio.PE.BD.Contexto;
using EvbeLio.PE.Modelo;
using EvbeLio.PP.BD;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Proceso;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using System;
using System.Collections.Generic;
using System.Data;
using System.Dynamic;
using System.Linq;
using System.Web.Mvc;
using System.IO;
using Newtonsoft.Json;
using EvbeLio.CL.Proceso;
using FendaNo.Modelo.PE;
using HistoriaLabConsolidada_MPP = EvbeLio.PP.Modelo.HistoriaLabConsolidada_MPP;
using PrestacionOT_VPE = EvbeLio.PE.Modelo.PrestacionOT_VPE;
using ModeloEnvioCorreo = FendaNo.Modelo.PE.TO.ModeloEnvioCorreo_TO;
using Prestacion_M = EvbeLio.PE.Modelo.Prestacion_M;
using TipoPrestacionOT_MPE = EvbeLio.PE.Modelo.TipoPrestacionOT_MPE;

namespace EvbeLio.PE.Proceso
{
	/// <summary>
	/// Representa la lógica de negocio para Prestación Otros
	/// </summary>
	public partial class PrestacionOTPrc : BasePrc
	{
		#region "-->     Métodos públicos"

		/// <summary>
		/// Envía un correo
		/// </summary>
		/// <param name="codPrestacion">Código de la prestación</param>
		public void EnviarCorreo(decimal codPrestacion)
		{
			// Loads the prestación and picks a template by its current state;
			// ObtenerCorreoPlantilla throws for unmapped states, so no mail row is created in that
			// case.
			using (PrestacionOTBD bd = new PrestacionOTBD(Motor))
			{
				PrestacionOT_VPE prestacion = bd.SeleccionarPrestacionOT(codPrestacion);
				CorreoPlantilla_MH plantilla = ObtenerCorreoPlantilla(prestacion.CODESTADOPRESTACION);
				ModeloEnvioCorreo modeloEnvioCorreo = ModeloEnvioCorreo.Add(CorreoDestinatario(prestacion), plantilla.ASUNTO, plantilla.PLANTILLACUERPO);
				// A blank recipient (no solicitante, alternate or employee address found) skips
				// sending silently instead of failing.
				if (!string.IsNullOrWhiteSpace(modeloEnvioCorreo.Para))
				{
					EnviarCorreo(modeloEnvioCorreo);
				}
			}
		}

		/// <summary>
		/// Envía un correo de confirmación de la solicitud que figura en la Plataforma Humano
		/// </summary>
		/// <param name="solicitud">Datos de la solicitud</param>
		public void EnviarCorreoNotificacion(SolicitudOTViewModel solicitud)
		{
			// Uses the fixed template PREOTSOLINIWEB and fills its placeholders from both the
			// request and the stored prestación before sending.
			using (PrestacionOTBD bd = new PrestacionOTBD(Motor))
			{
				string entidad = "";
				PrestacionOT_VPE prestacion = bd.SeleccionarPrestacionOT(solicitud.CodPrestacion);
				using (ProcesoPrestacionPrc pro = new ProcesoPrestacionPrc(Motor))
				{
					CorreoPlantilla_MH plantilla = new CorreoPlantilla_MH();
					plantilla = pro.SeleccionarCorreoPlantilla("PREOTSOLINIWEB");
					// A missing template aborts before any lookup or placeholder work is done.
					if (plantilla == null) throw new ApplicationException("No pudo cargar la plantilla PREOTSOLINIWEB para el envío de correo");
					Prestacion_M prestacionM = ObtenerPrestacion(solicitud.CodPrestacion);
					// Maps the request's document-type code through the FIDUTIPODOC alias rows to
					// the value shown in the mail, passing "CC" as LeerEscalar's fallback
					// argument.
					string tipodoc = Motor.LeerEscalar("SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = " + Motor.Sql.Cadena("FIDUTIPODOC") + " AND CODENTRADA = " + Motor.Sql.Cadena(solicitud.CodTipoDocumento.ToString() ?? "1"), "CC").ToString();
					// When the prestación has no entity code, or one of zero or less, `entidad`
					// stays the empty string, so {ENTIDAD} is replaced with nothing.
					if (prestacionM.CodEntidad != null && prestacionM.CodEntidad > 0)
					{
						entidad = Motor.LeerEscalar("SELECT ENTIDAD FROM ENTIDAD_TH WHERE CODENTIDAD = " + Motor.Sql.Numero(prestacionM.CodEntidad.GetValueOrDefault()), "Sin Información").ToString();
					}
					// Null source values become empty strings so Replace never receives null; the
					// request date is written as day/month/four-digit year.
					plantilla.PLANTILLACUERPO = (plantilla.PLANTILLACUERPO.Replace("{DOCENTENOMBRE}", solicitud.Empleado ?? "")).Replace("{DOCENTETIPODOCUMENTO}", tipodoc).Replace("{DOCENTENUMDOCUMENTO}", solicitud.NumeroDocumento ?? "").Replace("{TIPOTRAMITE}", prestacion.TIPOTRAMITE ?? "").Replace("{SOLICITANTENOMBRE}", prestacion.SOLICITANTE ?? "").Replace("{FECHASOLICITUD}", prestacion.FECHASOLICITUD?.ToString("dd/MM/yyyy")??"").Replace("{ENTIDAD}", entidad);
					// An alternate address given in the request wins over the recipient rules in
					// CorreoDestinatario.
					ModeloEnvioCorreo modeloEnvioCorreo = ModeloEnvioCorreo.Add(string.IsNullOrEmpty(solicitud.EmailAlterno) ? CorreoDestinatario(prestacion) : solicitud.EmailAlterno, (plantilla.ASUNTO), (plantilla.PLANTILLACUERPO));
					if (!string.IsNullOrWhiteSpace(modeloEnvioCorreo.Para))
					{
						EnviarCorreo(modeloEnvioCorreo);
					}
				}
			}
		}

		/// <summary>
		/// Maps state codes to templates: 4 or 5 give PREOTSOLDEV, 6 gives PREOTSOLRECH, 97 gives
		/// PREOTIESOL; any other code throws before the template table is read.
		/// </summary>
		private CorreoPlantilla_MH ObtenerCorreoPlantilla(decimal codEstadoPrestacion)
		{
			using (ProcesoPrestacionPrc proceso = new ProcesoPrestacionPrc(Motor))
			{
				string codigoPlantilla = string.Empty;

				if (codEstadoPrestacion == 4 || codEstadoPrestacion == 5) codigoPlantilla = "PREOTSOLDEV";
				else if (codEstadoPrestacion == 6) codigoPlantilla = "PREOTSOLRECH";
				else if (codEstadoPrestacion == 97) codigoPlantilla = "PREOTIESOL";
				else throw new ApplicationException("No hay configuración de plantillas de correo para ese Estado");

				CorreoPlantilla_MH plantilla = proceso.SeleccionarCorreoPlantilla(codigoPlantilla);
				// Throws with the template code in the message when that code has no configured
				// template.
				if (plantilla == null) throw new ApplicationException("No pudo cargar la plantilla " + codigoPlantilla + " para el envío de correo");

				return plantilla;
			}
		}

		/// <summary>
		/// Inserts the mail with a new global "Correo" sequence value and the flag "H", then sends
		/// the highest sequence stored for that address, which must be the row just inserted for
		/// the right mail to go out.
		/// </summary>
		private void EnviarCorreo(ModeloEnvioCorreo correo)
		{
			using (CorreoPrc proceso = new CorreoPrc(Motor))
			{
				using (CorreoBD bd = new CorreoBD(Motor))
				{
					bd.InsertarCorreo((decimal)Motor.ValorSecuenciaGlobal("Correo"), correo.Para, correo.Asunto, correo.Mensaje, "H");
					proceso.Enviar(proceso.ObtenerMaximaSecuenciaCorreo(correo.Para));
					// A non-blank error message from the sender is turned into an exception, so
					// the caller sees the failure after the row was already inserted.
					if (!string.IsNullOrWhiteSpace(proceso.MensajeError)) throw new ApplicationException(proceso.MensajeError);
				}
			}
		}

		/// <summary>
		/// Recipient priority: the solicitante's email when the solicitante is not the employee and
		/// has one, else the prestación's alternate email, else the employee's email; e.g.
		/// solicitante equal to the employee skips straight to the alternate address.
		/// </summary>
		private string CorreoDestinatario(PrestacionOT_VPE prestacion)
		{
			using (PrestacionBD bd = new PrestacionBD(Motor))
			{
				PrestacionInfo_MPE prestacionInfo = bd.SeleccionarPrestacionInfo(prestacion.CODPRESTACION);
				if (prestacion.CODSOLICITANTE != prestacionInfo.CODEMPLEADO && !string.IsNullOrEmpty(prestacion.EMAILSOLICITANTE)) return prestacion.EMAILSOLICITANTE;
				if (!string.IsNullOrEmpty(prestacion.EMAILALTERNO)) return prestacion.EMAILALTERNO;
				return prestacionInfo.EMAIL;
			}
		}

		/// <summary>
		/// Valida que la solicitud de prestaciones otros tenga todos los documentos obligatorios
		/// </summary>
		public void ValidarSolicitud(decimal codPrestacion, decimal codTipoPrestacionPadre, decimal codTipoPrestacion, decimal codTipoTramite)
		{
			// Delegates the mandatory-document check to `_prestacionOTBD.ValidarDocumentos` with
			// its last argument false and throws when it reports failure.
			bool blnValidado;
			using (PrestacionDocumentoPrc prestacionDocumentoPrc = new PrestacionDocumentoPrc(Motor))
			{
				blnValidado = _prestacionOTBD.ValidarDocumentos(codPrestacion, codTipoPrestacionPadre, codTipoPrestacion, codTipoTramite, false);
				if (!blnValidado)
					throw new ApplicationException("Debe incluir los documentos obligatorios.");
			}
		}

		/// <summary>
		/// Metodo de validación de certificado para CRQ-43
		/// </summary>
		/// <param name="codEmpleado">Codigo de empleado</param>
		/// <param name="codTipoPrestacion">Codigo de tipo de prestacion</param>
		/// <param name="codTipoTramite">Codigo de tipo de tramite</param>
		/// <returns>Numero del certificado</returns>
		public decimal? ValidarCertificado(decimal codEmpleado, decimal codTipoPrestacion, decimal codTipoTramite)
		{
			// Stays null, and no certificate is required, when no type/tramite row exists or the
			// first matching row's VALIDACERT is not "S".
			decimal? numCertificado = null;
			using (Proceso.PEListaPrc proceso = new Proceso.PEListaPrc(Motor))
			{
				var oTipoOTXTipoTramite = proceso.ObtenerLista<TipoOTXTipoTramite_MPE>(x => x.CODTIPOPRESTACION == codTipoPrestacion && x.CODTIPOTRAMITE == codTipoTramite);

				if (oTipoOTXTipoTramite.Any() && oTipoOTXTipoTramite.FirstOrDefault().VALIDACERT == "S")
				{
					using (EvbeLio.PP.Proceso.CertificacionPrc procesoCertificacion = new EvbeLio.PP.Proceso.CertificacionPrc(Motor))
					{
						var oCertificaciones = procesoCertificacion.SeleccionarXEmpleado(codEmpleado);

						// When validation is required the employee must have at least one
						// certification in state 2, otherwise the PECERFIN message is thrown.
						if (!oCertificaciones.Any(x => x.CODESTADOCERTIFICACION == 2))
							throw new ApplicationException(PrestacionPrc.ObtenerMensaje(Motor, "PECERFIN", ""));
						// Takes the highest certification code among state-2 ones; e.g. state-2
						// codes 10 and 14 give 14.
						var oCertificacion = oCertificaciones.OrderByDescending(x => x.CODCERTIFICACION).Where(x => x.CODESTADOCERTIFICACION == 2).FirstOrDefault();
						numCertificado = oCertificacion.CODCERTIFICACION;
					}
				}
			}
			return numCertificado;
		}

		public void ValidarSiTieneEscalamiento(decimal codPrestacion)
		{
			// The whole block runs only when PREOT_BLOESC is "S"; the default "N" disables
			// escalation blocking.
			if (Motor.LeerConfiguracion2("PREOT_BLOESC", "N") == "S")
			{
				using (EscalamientoPrc prc = new EscalamientoPrc(Motor))
				{
					string mensajeBloqueo = Motor.LeerAliasNumero("ESCALAMIENTOCONF", "BLOQMENSAJEESC", "Configurar mensaje [BLOQMENSAJEESC]");

					PrestacionInfo_MPE prestacion = _prestacionOTBD.SeleccionarPrestacionInfo(codPrestacion);
					//Validando procesos escalamientos de la persona sin prestacion
					EscalamientoExiste_M existe = prc.TieneProcesoEscalamientoEmpleado(prestacion.CODEMPLEADO);
					// Escalations tied to the employee are checked before those tied to this
					// prestación; the first one found throws with the configured message plus its
					// number and entity.
					if (existe != null)
						throw new ApplicationException(mensajeBloqueo + string.Format(" Número escalamiento: {0} en la entidad {1}", existe.CodEscalamiento, existe.Entidad));

					//Validando procesos escalamientos de la persona con prestacion
					existe = prc.TieneProcesoEscalamientoPrestacion(codPrestacion);
					if (existe != null)
						throw new ApplicationException(mensajeBloqueo + string.Format(" Número escalamiento: {0} en la entidad {1}", existe.CodEscalamiento, existe.Entidad));
				}
			}
		}

		/// <summary>
		/// Looks up the prestación's tramite type and applies EsSancionMora to it.
		/// </summary>
		public bool EsSancionMoraXPrestacion(decimal codPrestacion)
		{
			PrestacionOT_VPE _prestacionOT = SeleccionarPrestacionOT(codPrestacion);
			return EsSancionMora(_prestacionOT.CODTIPOTRAMITE);
		}

		public bool EsSancionMora(decimal codTipoTramite)
		{
			// Tramite type 4 is the only one treated as a late-payment penalty.
			return codTipoTramite == 4; //Sanción de mora
		}

		public DateTime ObtenerFechaMaximaPagoSED(decimal codPrestacion)
		{
			PrestacionOT_VPE _prestacionOT = SeleccionarPrestacionOT(codPrestacion);
			return ObtenerFechaMaximaPagoSED(_prestacionOT);
		}

		/// <summary>
		/// Returns the stored date when present; otherwise computes and stores it so later calls
		/// read the saved value.
		/// </summary>
		public DateTime ObtenerFechaMaximaPagoSED(PrestacionOT_VPE prestacionOT)
		{
			if (!prestacionOT.FECHAMAXIMOPAGOSED.HasValue)
			{
				if (!prestacionOT.FECHARADICADO.HasValue)
					throw new ApplicationException("No fue posible obtener la fecha de radicación para poder calcular la fecha máxima de pago");

				// PREOTSM_FEMAPASE gives the day count (default 15); a non-numeric value makes
				// Convert.ToInt32 throw. With 15, the date is the filing date plus 15 days.
				int dias = Convert.ToInt32(Motor.LeerConfiguracion2("PREOTSM_FEMAPASE", "15"));
				DateTime fecha = prestacionOT.FECHARADICADO.Value.AddDays(dias);
				_prestacionOTBD.ActualizarFechaMaximoPagoSED(prestacionOT.CODPRESTACION, fecha);
				return fecha;
			}
			else return prestacionOT.FECHAMAXIMOPAGOSED.Value;
		}

		public DateTime ObtenerFechaMaximaPagoGALBEDEX(decimal codPrestacion)
		{
			PrestacionOT_VPE _prestacionOT = SeleccionarPrestacionOT(codPrestacion);
			return ObtenerFechaMaximaPagoGALBEDEX(_prestacionOT);
		}

		public DateTime ObtenerFechaMaximaPagoGALBEDEX(PrestacionOT_VPE prestacionOT)
		{
			// Same rule as the SED variant, but reads and stores FECHAMAXIMOPAGOFOMAG and takes
			// its day count from PREOTSM_FEMAPAFM.
			if (!prestacionOT.FECHAMAXIMOPAGOFOMAG.HasValue)
			{
				if (!prestacionOT.FECHARADICADO.HasValue)
					throw new ApplicationException("No fue posible obtener la fecha de radicación para poder calcular la fecha máxima de pago");

				int dias = Convert.ToInt32(Motor.LeerConfiguracion2("PREOTSM_FEMAPAFM", "15"));
				DateTime fecha = prestacionOT.FECHARADICADO.Value.AddDays(dias);
				_prestacionOTBD.ActualizarFechaMaximoPagoGALBEDEX(prestacionOT.CODPRESTACION, fecha);
				return fecha;
			}
			else return prestacionOT.FECHAMAXIMOPAGOFOMAG.Value;
		}

		/// <summary>
		/// Dispatches on the type code from TipoPresXCodTipoPrestacion: "PEN" uses the pension path
		/// with the reference prestación, "CES" ignores codPrestacionRef, anything else throws.
		/// </summary>
		public string RecargarTiempos(decimal codPrestacion, decimal codPrestacionRef,
																	bool actualizarTiempos = true, bool generarLog = false,
																	DateTime? fecha = null, bool? actualizarTiempoRetiro = false)
		{
			PrestacionOT_VPE _prestacionOT = _prestacionOTBD.SeleccionarPrestacionOT(codPrestacion);
			TipoPrestacionOT_MPE _tipoPrestacionOT = _prestacionOTBD.SeleccionarTipoPrestacionOT(_prestacionOT.CODTIPOPRESTACION);
			string tipoTipo = TipoPresXCodTipoPrestacion(_prestacionOT.CODTIPOPRESTACION);
			switch (tipoTipo)
			{
				case "PEN":
					return RecargarTiemposPen(_prestacionOT.CODPRESTACION, codPrestacionRef, actualizarTiempos, generarLog, fecha, actualizarTiempoRetiro);
				case "CES":
					return RecargarTiemposCes(_prestacionOT.CODPRESTACION, actualizarTiempos, generarLog, fecha, actualizarTiempoRetiro);
				default:
					throw new ApplicationException("Recargar tiempos no esta soportada para el tipo de prestación");
			}
		}

		public string RecargarTiemposPen(decimal codPrestacion, decimal codPrestacionRef,
																	bool actualizarTiempos = true, bool generarLog = false,
																	DateTime? fecha = null, bool? actualizarTiempoRetiro = false)
		{
			try
			{
				// The stream and writer are instance fields read later by ObtenerArchivo and
				// cleared in `finally`, so two recalculations running on the same instance would
				// share them.
				_ms = new MemoryStream();
				_sw = new StreamWriter(_ms);

				using (HistoriaLabConsolidadaPrc prcHistoriaLabConsolidada = new HistoriaLabConsolidadaPrc(Motor))
				{
					using (PrestacionPensionPrc prcPrestacionPension = new PrestacionPensionPrc(Motor))
					{

						PrestacionOTPen_MPE _prestacionOTPen = SeleccionarPrestacionPen(codPrestacion);
						// With a positive reference code the employee and regime come from the
						// referenced prestación instead of this one.
						PrestacionInfo_MPE _prestacion = prcPrestacionPension.SeleccionarPrestacionInfo(codPrestacionRef > 0 ? codPrestacionRef : codPrestacion);
						if (_prestacion == null) throw new ApplicationException(string.Format("No fue posible cargar los datos de la prestación con código {0}", codPrestacionRef > 0 ? codPrestacionRef : codPrestacion));
						DateTime fechaCorte;
						if (codPrestacionRef > 0)
						{
							PrestacionPension_MPE prestacionPension = prcPrestacionPension.SeleccionarPrestacionPension(codPrestacionRef);
							if (prestacionPension == null) throw new ApplicationException(string.Format("No fue posible cargar los datos de la prestación pensión con código {0}", codPrestacionRef));
							// The cut-off date is the OT pension record's FECHASTATUS when set,
							// otherwise the referenced pension's FECHACORTE; without a reference
							// it falls back to the OT's FECHASOLICITUD.
							fechaCorte = _prestacionOTPen?.FECHASTATUS ?? prestacionPension.FECHACORTE;
						}
						else
							fechaCorte = _prestacionOTPen?.FECHASTATUS ?? _prestacionOTPen.FECHASOLICITUD;

						// An explicit `fecha` argument overrides the computed cut-off for every
						// calculation below.
						DateTime xfecha = fecha ?? fechaCorte;
						// Keeps only history entries marked as vinculación that are not
						// retirements.
						var lst = prcHistoriaLabConsolidada.SeleccionarListaXEmpleado(_prestacion.CODEMPLEADO).FindAll(x => x.ESNOVEDADVINCULACION == "S" && !x.EsNovedadRetiro);

						var cfgExceptoPrestacionPension = prcPrestacionPension.ObtenerArrayDecimal("LEY33DE1985", "202");
						var lstFondo = CargarHistoriaFondosPrivados(codPrestacion);
						var lstFondoExceptoPrestacionPension = CargarHistoriaFondosPrivados(codPrestacion);
						var fondosprivados = prcPrestacionPension.ObtenerArrayDecimal("CODFONPRIVADO", "");
						// For regimes listed under LEY33DE1985 (default "202"), fund entries whose
						// code is in CODFONPRIVADO are dropped from the filtered list; `lstFondo`
						// keeps all entries and feeds the normalized fund history.
						if (_prestacion.CODREGIMENPENSION.HasValue && cfgExceptoPrestacionPension.Contains(_prestacion.CODREGIMENPENSION.Value))
							lstFondoExceptoPrestacionPension = lstFondoExceptoPrestacionPension.FindAll(x => !fondosprivados.Contains(x.CodFondoPrivado));

						// Raw SED history plus filtered fund history, used only for the first day
						// count and its log.
						List<HistoriaLabConsolidada_MPP> listaTotal = new List<HistoriaLabConsolidada_MPP>();
						listaTotal.AddRange(lst);
						listaTotal.AddRange(HistoriaFondoAHistoriaLab(lstFondoExceptoPrestacionPension));

						//Normalizando la historia
						var lstNormalizada = prcHistoriaLabConsolidada.CargarHistoriaLabNormalizada(lst, xfecha);

						var lstNormalizada2 = prcHistoriaLabConsolidada.CargarHistoriaLabNormalizada(lst, xfecha);

						//Historia de Fondo Privado: Inicio
						var historiaNormalizadaFondo = CargarHistoriaFondosNormalizadasColpensiones(lstFondo, xfecha);
						// Fund history is normalized in two passes: the Colpensiones-specific pass
						// first, then the general one.
						var historiaFondo = CargarHistoriaFondosNormalizadas(historiaNormalizadaFondo, xfecha);
						//Historia de Fondo Privado: Fin
						var listaTotalNormalizada = new List<HistoriaLabConsolidada_MPP>();
						listaTotalNormalizada.AddRange(lstNormalizada2);
						// Merges normalized SED history with normalized fund history before the
						// combined normalization.
						listaTotalNormalizada.AddRange(HistoriaFondoAHistoriaLab(historiaFondo));

						//Normalizando a como debe estar la historia
						listaTotalNormalizada = CargarHistoriaLabNormalizadaColpensiones(listaTotalNormalizada, xfecha);
						//Se hace de nuevo el normalizado para que no se cree espacios en medio de la historia
						var listaTotalNormalizadaDef = prcHistoriaLabConsolidada.CargarHistoriaLabNormalizada(listaTotalNormalizada, xfecha);

						//PrestacionOT: procedimiento para obtener los tiempos despues de CRQ43
						decimal tiemposCalculados1 = ObtenerCantidadDias("Historia SED y Otros", listaTotal, xfecha, generarLog);
						// Total 3 is days in normalized SED history, 4 the sum of absence days, 5
						// days in normalized fund history, 6 days in the combined normalized
						// history; 7 repeats 4.
						decimal tiemposCalculados3 = ObtenerCantidadDias("Historia SED Normalizada", lstNormalizada, xfecha, false);
						decimal tiemposCalculados4 = lstNormalizada != null ? lstNormalizada.Sum(x => x.DIASAUSENCIAS.GetValueOrDefault()) : 0;
						decimal tiemposCalculados5 = ObtenerCantidadDias("Historia Otros Normalizada", HistoriaFondoAHistoriaLab(historiaFondo), xfecha, false);
						decimal tiemposCalculados6 = ObtenerCantidadDias("Historia SED y Otros Normalizada", listaTotalNormalizadaDef, xfecha, generarLog);
						decimal tiemposCalculados7 = tiemposCalculados4;

						// All five totals are stored only when `actualizarTiempos` is true; with
						// false the method only builds the log.
						if (actualizarTiempos)
							_prestacionOTBD.ActualizarTiempos(codPrestacion, tiemposCalculados3, tiemposCalculados4, tiemposCalculados5, tiemposCalculados6, tiemposCalculados7);

						// Reading `.Value` throws when null is passed explicitly; when true, the
						// combined total 6 is also written through the single-value overload.
						if (actualizarTiempoRetiro.Value)
							_prestacionOTBD.ActualizarTiempos(codPrestacion, tiemposCalculados6);

						// Split time is computed from the unnormalized SED list and the
						// regime-filtered fund list, with the same persist and log flags.
						CalcularTiemposDivididos(lst, HistoriaFondoAHistoriaLab(lstFondoExceptoPrestacionPension), xfecha, actualizarTiempos, generarLog);

						// The log text is read before `finally` disposes the stream and writer.
						return ObtenerArchivo(generarLog);
					}
				}
			}
			catch (Exception ex)
			{
				// Rethrows after any failure; the `finally` block still releases the log stream.
				throw ex;
			}
			finally
			{
				if (_sw != null) _sw.Dispose();
				if (_ms != null) _ms.Dispose();
				_sw = null;
				_ms = null;
			}
		}

		public string RecargarTiemposCes(decimal codPrestacion,
																bool actualizarTiempos = true, bool generarLog = false,
																DateTime? fecha = null, bool? actualizarTiempoRetiro = false)
		{
			try
			{
				_ms = new MemoryStream();
				_sw = new StreamWriter(_ms);

				using (HistoriaLabConsolidadaPrc prcHistoriaLabConsolidada = new HistoriaLabConsolidadaPrc(Motor))
				{
					using (PrestacionInfoPrc prcPrestacionInfo = new PrestacionInfoPrc(Motor))
					{

						PrestacionOTCes_MPE _prestacionOTCes = SeleccionarPrestacionCes(codPrestacion);
						PrestacionInfo_MPE _prestacion = prcPrestacionInfo.SeleccionarPrestacionInfo(codPrestacion);
						if (_prestacion == null) throw new ApplicationException(string.Format("No fue posible cargar los datos de la prestación con código {0}", codPrestacion));
						// Severance uses the request date as the cut-off unless `fecha` is given;
						// no fund history is involved.
						DateTime xfecha = fecha ?? _prestacionOTCes.FECHASOLICITUD;
						var lst = prcHistoriaLabConsolidada.SeleccionarListaXEmpleado(_prestacion.CODEMPLEADO).FindAll(x => x.ESNOVEDADVINCULACION == "S" && !x.EsNovedadRetiro);

						List<HistoriaLabConsolidada_MPP> listaTotal = new List<HistoriaLabConsolidada_MPP>();
						listaTotal.AddRange(lst);

						//Normalizando la historia
						var lstNormalizada = prcHistoriaLabConsolidada.CargarHistoriaLabNormalizada(lst, xfecha);

						//PrestacionOT: procedimiento para obtener los tiempos despues de CRQ43
						decimal tiemposCalculados1 = ObtenerCantidadDias("Historia SED y Otros", listaTotal, xfecha, generarLog);
						// Only normalized SED days and absence days are computed, and
						// ActualizarTiemposCes stores just those two.
						decimal tiemposCalculados3 = ObtenerCantidadDias("Historia SED Normalizada", lstNormalizada, xfecha, false);
						decimal tiemposCalculados4 = lstNormalizada != null ? lstNormalizada.Sum(x => x.DIASAUSENCIAS.GetValueOrDefault()) : 0;

						if (actualizarTiempos)
							_prestacionOTBD.ActualizarTiemposCes(codPrestacion, tiemposCalculados3, tiemposCalculados4);

						return ObtenerArchivo(generarLog);
					}
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				if (_sw != null) _sw.Dispose();
				if (_ms != null) _ms.Dispose();
				_sw = null;
				_ms = null;
			}
		}

		public List<HistoriaLabConsolidada_MPP> CargarHistoriaLabNormalizadaColpensiones(List<HistoriaLabConsolidada_MPP> lista, DateTime? fechaFinPrestacion = null)
		{
			// PREOT_CAHILANO_COLPE defaults to "S", so this normalization runs unless configured
			// otherwise.
			string cahilano_colpe = Motor.LeerConfiguracion2("PREOT_CAHILANO_COLPE", "S");
			if (cahilano_colpe == "S")
			{
				// Empty entries are dropped; each other comma-separated code must be numeric, or
				// Convert.ToDecimal throws.
				List<decimal> codFondoColpensionesLista = PrestacionPensionPrc.CodigosFondoColpensiones(Motor).ToList();
				// The special normalization applies only if at least one entry carries a fund code
				// from the Colpensiones list.
				bool indEsColpensiones = lista.Any(x => x.CodFondoPrivado.HasValue && codFondoColpensionesLista.Contains(x.CodFondoPrivado.Value));
				if (indEsColpensiones)
				{
					using (HistoriaLabConsolidadaPrc prc = new HistoriaLabConsolidadaPrc(Motor))
					{
						var ll = prc.CargarHistoriaLabNormalizadaColpensiones(lista, codFondoColpensionesLista, fechaFinPrestacion);

						return ll;
					}
				}
			}
			// When disabled or when no Colpensiones entry exists, the same list instance is
			// returned unchanged.
			return lista;
		}

		#endregion
	}
}
