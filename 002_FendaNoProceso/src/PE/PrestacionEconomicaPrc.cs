/*
 * Loads, routes and assembles economic benefit (prestación) records. The local control database is
 * reached through PrestacionEconomicaBD, and an external HTTP API is reached through
 * ClienteApiDorlenex for entities whose USARAPI flag is "S". Records held on each entity's own
 * database are read through a PrestacionEconomicaEntidadPrc, built from a connection resolved in
 * the order prestación → entity → connection by ObtenerConexionAsync. Most "...API" methods first
 * load the prestación, then read its entity's flag, and then either call the API or fall back to
 * the local method of the same name. CargarExpedienteAsync builds the full case detail view from
 * many of these sources. Other methods sum cesantías payments per period and request or download a
 * certificate through a report petition.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Utilidades = FendaNo.Comun.Util;
using System.Net.Http;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.AH;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.Particular.PE;
using FendaNo.Comun.Enums;
using FendaNo.Modelo.HG;
using FendaNo.BD.AH;
using FendaNo.BD.PE;
using FendaNo.Proceso.ClienteHttp.ApiDorlenex;
using FendaNo.BD;
using FendaNo.Modelo.PE.PEParticular;

namespace FendaNo.Proceso.PE
{
	/// <summary>
	/// Works on the Motor held by BasePrc, which supplies the user, the settings and the
	/// configuration reads. Every helper Prc or BD object created here is built from that same
	/// Motor.
	/// </summary>
	public class PrestacionEconomicaPrc : BasePrc
	{
		/// <summary>
		/// Created once in the constructor and used for every read and write against the control
		/// database.
		/// </summary>
		private readonly PrestacionEconomicaBD _prestacionEconomicaBD;
		private readonly AH.LogPrc _logPrc;

		public PrestacionEconomicaPrc(Motor motor)
			: base(motor)
		{
			_prestacionEconomicaBD = new PrestacionEconomicaBD(motor);
			_logPrc = new AH.LogPrc(motor);
		}

		/// <summary>
		/// Looks in the local table first and asks the API only when the record is missing locally.
		/// The API is queried if any entity has USARAPI = "S", since the prestación's own entity
		/// cannot be known without its record. Returns null when the record is not found locally
		/// and no entity uses the API.
		/// </summary>
		public async Task<PrestacionEconomica_MPE> SeleccionarAsyncAPI(decimal codPrestacionEconomica)
		{
			PrestacionEconomica_MPE resultado = await SeleccionarAsync(codPrestacionEconomica);

			if (resultado == null)
			{
				//Si clp_prestacioneconomica no tiene el registro lo busca en la api
				var entidades = await SeleccionarEntidadListaAsync();
				// Only the existence of a flagged entity matters here; the entity itself is not
				// passed to the API call.
				var entidad = entidades.FirstOrDefault(x => x.USARAPI == "S");
				if (entidad != null)
				{
					//Si usa api se consulta desde el sistema de la api
					resultado =
						await ClienteApiDorlenex
						.ConsumirApi<PrestacionEconomica_MPE, string>(MetodosHttpEnum.Get, "", Motor, Motor.Settings.ClienteHttpConfig.ApiDorlenexUrl, Motor.Settings.ClienteHttpConfig.ApiDorlenexUriSeleccionar,
						cadenaConsulta: $"codPrestacionEconomica={codPrestacionEconomica}");

				}
			}
			// Can be null; each caller that needs a record checks for null and throws its own
			// ApplicationException.
			return resultado;
		}

		public async Task<PrestacionEconomica_MPE> SeleccionarAsync(decimal codPrestacionEconomica)
		{
			return await _prestacionEconomicaBD.SeleccionarAsync(codPrestacionEconomica);
		}

		public async Task<List<PrestacionXEstado_M>> ObtenerPrestacionXEstadoAsync()
		{
			return await _prestacionEconomicaBD.ObtenerPrestacionXEstadoAsync();
		}

		public async Task<List<TipoPrestacion_MPE>> SeleccionarTipoPrestacionListAsync()
		{
			return await _prestacionEconomicaBD.SeleccionarTipoPrestacionListAsync();
		}

		public async Task<List<EstadoPrestacion_MPE>> SeleccionarEstadoPrestacionListAsync()
		{
			return await _prestacionEconomicaBD.SeleccionarEstadoPrestacionListAsync();
		}

		public async Task<Conexion_MH> SeleccionarConexionAsync(string codConexion)
		{
			return await _prestacionEconomicaBD.SeleccionarConexionAsync(codConexion);
		}

		public async Task<List<Conexion_MH>> SeleccionarConexionListaAsync()
		{
			return await _prestacionEconomicaBD.SeleccionarConexionListaAsync();
		}

		public async Task<Entidad_MH> SeleccionarEntidadAsync(decimal codEntidad)
		{
			return await _prestacionEconomicaBD.SeleccionarEntidadAsync(codEntidad);
		}

		public async Task<List<TipoDocumento_MPE>> SeleccionarTipoArchivoListaAsync()
		{
			return await _prestacionEconomicaBD.SeleccionarTipoArchivoListaAsync();
		}

		/// <summary>
		/// Sets filtro.Usuario on the caller's object before both queries, so the local role check
		/// and the API request body carry the same user. The caller's filter is left with that
		/// value afterwards.
		/// </summary>
		public async Task<List<ExpedienteFiltroItem>> CargarFiltroAsyncAPI(ExpedienteFiltroViewModel filtro)
		{
			filtro.Usuario = Motor.Usuario;
			var filtroLista = new List<ExpedienteFiltroItem>();
			// Prestaciones del control
			var lista = await CargarFiltroAsync(filtro);
			// A null or empty local result adds nothing, and the API results are still gathered.
			if (lista != null && lista.Any()) filtroLista.AddRange(lista);

			#region Prestaciones desde la API
			// Only the presence of a flagged entity decides whether the API is called, as in
			// SeleccionarAsyncAPI.
			var entidadApi = (await SeleccionarEntidadListaAsync()).FirstOrDefault(x => x.USARAPI == "S");
			if (entidadApi != null)
			{
				//Si usa api se consulta desde el sistema de la api
				lista = await ClienteApiDorlenex.ConsumirApi<List<ExpedienteFiltroItem>, ExpedienteFiltroViewModel>(MetodosHttpEnum.Post, filtro, Motor, Motor.Settings.ClienteHttpConfig.ApiDorlenexUrl,
					Motor.Settings.ClienteHttpConfig.ApiDorlenexUriCargarFiltroExpediente);
				// The API list is appended after the local one, and both feed the final sort.
				if (lista != null && lista.Any()) filtroLista.AddRange(lista);
			}
			#endregion

			// Local and API results are appended without removing duplicates, then sorted by
			// OrdenGalbedex and FechaOrden.
			return filtroLista.OrderBy(x => x.OrdenGalbedex).ThenBy(x => x.FechaOrden).ToList();
		}

		/// <summary>
		/// Returns the local count plus the API count, with the same filter sent to both. For
		/// example, 12 local matches and 5 from the API return 17.
		/// </summary>
		public async Task<decimal> CargarTotalFiltroAsyncAPI(ExpedienteFiltroViewModel filtro)
		{
			// Must be set before CargarTotalFiltroAsync, because the coordinator role check reads
			// filtro.Usuario.
			filtro.Usuario = Motor.Usuario;
			// Prestaciones del control
			var total = await CargarTotalFiltroAsync(filtro);
			#region Prestaciones desde la API
			var entidadApi = (await SeleccionarEntidadListaAsync()).FirstOrDefault(x => x.USARAPI == "S");
			// Without a flagged entity the result is the local total alone.
			if (entidadApi != null)
			{
				//Si usa api se consulta desde el sistema de la api
				total += await ClienteApiDorlenex.ConsumirApi<decimal, ExpedienteFiltroViewModel>(MetodosHttpEnum.Post, filtro, Motor, Motor.Settings.ClienteHttpConfig.ApiDorlenexUrl,
								Motor.Settings.ClienteHttpConfig.ApiDorlenexUriCargarTotalFiltroExpediente);
			}
			#endregion

			return total;
		}

		/// <summary>
		/// Checks whether filtro.Usuario has the "CoordinadorPECesantias" role and passes that flag
		/// and the user to the query. Called directly, it relies on the caller having set
		/// filtro.Usuario.
		/// </summary>
		public async Task<List<ExpedienteFiltroItem>> CargarFiltroAsync(ExpedienteFiltroViewModel filtro)
		{
			var usuarioBD = new UsuarioBD(Motor);
			var esCoordinador = await usuarioBD.TieneRol(filtro.Usuario, "CoordinadorPECesantias");

			return await _prestacionEconomicaBD.CargarFiltroAsync(filtro, esCoordinador, filtro.Usuario);
		}

		/// <summary>
		/// Same role check as CargarFiltroAsync, so the total and the list are filtered under the
		/// same rules.
		/// </summary>
		public async Task<decimal> CargarTotalFiltroAsync(ExpedienteFiltroViewModel filtro)
		{
			var usuarioBD = new UsuarioBD(Motor);
			var esCoordinador = await usuarioBD.TieneRol(filtro.Usuario, "CoordinadorPECesantias");

			return await _prestacionEconomicaBD.CargarTotalFiltroAsync(filtro, esCoordinador, filtro.Usuario);
		}

		public async Task<RespuestaPrestacion_MPE> SeleccionarRespuestaAsync(decimal codPrestacionEconomica)
		{
			return await _prestacionEconomicaBD.SeleccionarRespuestaAsync(codPrestacionEconomica);
		}

		/// <summary>
		/// Resolves the entity database for a prestación in three lookups, and each one throws
		/// ApplicationException when it returns null. It uses only the local SeleccionarAsync, so a
		/// prestación known only through the API throws at the first step.
		/// </summary>
		public async Task<Conexion_MH> ObtenerConexionAsync(decimal codPrestacionEconomica)
		{
			var prestacionEconomica = await SeleccionarAsync(codPrestacionEconomica);
			if (prestacionEconomica == null) throw new ApplicationException($"No se encontró una prestación con código {codPrestacionEconomica}");

			var entidad = await SeleccionarEntidadAsync(prestacionEconomica.CODENTIDAD);
			if (entidad == null) throw new ApplicationException($"No se encontró una entidad con código {prestacionEconomica.CODENTIDAD}");

			var conexion = await SeleccionarConexionAsync(entidad.CODCONEXION);
			if (conexion == null) throw new ApplicationException($"Error obteniendo la cadena de conexión de la entidad");

			return conexion;
		}

		/// <summary>
		/// Routes on the flag of the prestación's own entity. The record may come from the API, but
		/// the entity is always read locally.
		/// </summary>
		public async Task<DetalleExpedienteViewModel> CargarExpedienteAsyncAPI(decimal codPrestacionEconomica)
		{
			var prestacionEconomica = await SeleccionarAsyncAPI(codPrestacionEconomica);
			if (prestacionEconomica == null) throw new ApplicationException("No fue posible encontrar la prestación. Consulte con su proveedor");
			var entidad = await SeleccionarEntidadAsync(prestacionEconomica.CODENTIDAD);
			//Si la entidad de la prestación debe de obtenerse desde la API
			if (entidad.USARAPI == "S")
			{
				var modelo =
					await ClienteApiDorlenex
					.ConsumirApi<DetalleExpedienteViewModel, string>(MetodosHttpEnum.Get, "", Motor, Motor.Settings.ClienteHttpConfig.ApiDorlenexUrl,
						Motor.Settings.ClienteHttpConfig.ApiDorlenexUriCargarExpediente, cadenaConsulta: $"codPrestacionEconomica={codPrestacionEconomica}");
				// An API-backed entity returns the API model as is, with none of the local
				// assembly in CargarExpedienteAsync.
				return modelo;
			}

			//Se consulta normal cuando la informacion esta en el control
			return await CargarExpedienteAsync(codPrestacionEconomica);
		}

		/// <summary>
		/// Each entry must parse as a decimal, or decimal.Parse throws FormatException and stops
		/// the loop. A new connection lookup and entity Prc is made for each entry, because
		/// prestaciones can belong to different entities.
		/// </summary>
		public async Task<List<ActualizarConsultaPrestacion>> ObtenerCedulasBeneficiarios(string[] prestaciones)
		{
			var cedulasBeneficiarios = new List<ActualizarConsultaPrestacion>();

			foreach (var prestacion in prestaciones)
			{
				var codPrestacion = decimal.Parse(prestacion);

				var conexion = await ObtenerConexionAsync(codPrestacion);
				var prestacionEconomicaEntidadPrc = new PrestacionEconomicaEntidadPrc(Motor, conexion, Motor.Settings);
				var lista = await prestacionEconomicaEntidadPrc.ObtenerCedulasBeneficiarios(codPrestacion);

				// Results are concatenated in input order, with no merging of beneficiaries
				// repeated across prestaciones.
				cedulasBeneficiarios.AddRange(lista);
			}

			return cedulasBeneficiarios;
		}

		/// <summary>
		/// Each item is written to the database of its own prestación's entity. Items are processed
		/// one at a time, and a failed lookup throws before any later item is updated.
		/// </summary>
		public async Task ActualizarRegistraduriaBeneficiarios(List<ActualizarConsultaPrestacion> prestaciones)
		{
			foreach (var prestacion in prestaciones)
			{
				var conexion = await ObtenerConexionAsync(prestacion.CodPrestacion);
				var prestacionEconomicaEntidadPrc = new PrestacionEconomicaEntidadPrc(Motor, conexion, Motor.Settings);
				await prestacionEconomicaEntidadPrc.ActualizarConsultaPrestacionBeneficiarios(prestacion);
			}
		}

		/// <summary>
		/// Builds the case detail view from three sources: the entity database through
		/// prestacionEconomicaEntidadPrc, the control database through this class and PEListaPrc,
		/// and the configuration. The prestación must exist locally, or ObtenerConexionAsync throws
		/// before anything is loaded.
		/// </summary>
		public async Task<DetalleExpedienteViewModel> CargarExpedienteAsync(decimal codPrestacionEconomica)
		{
			var detalleExpediente = new DetalleExpedienteViewModel();
			// Placeholder only; it is replaced by the local record read further down.
			var prestacionEconomica = new PrestacionEconomica_MPE();

			// Every entity-level read below goes through this connection.
			var conexion = await ObtenerConexionAsync(codPrestacionEconomica);
			var prestacionEconomicaEntidadPrc = new PrestacionEconomicaEntidadPrc(Motor, conexion, Motor.Settings);
			
			// The nested SolicitudCesantias, GestionLiquidacion, RespuestaPrestacionModel and
			// HistoriaPrestacion objects are assigned into directly, so the view model must create
			// them itself.
			detalleExpediente.CodPrestacionEconomica = codPrestacionEconomica;

			//Cargar datos solicitud de cesantias
			detalleExpediente.SolicitudCesantias.InformacionBancariaSolicitud = await prestacionEconomicaEntidadPrc.SeleccionarInformacionBancariaSolicitudAsync(codPrestacionEconomica);
			detalleExpediente.SolicitudCesantias.InfoBancariaTercero = await prestacionEconomicaEntidadPrc.SeleccionarInfoBancariaTerceroAsync(codPrestacionEconomica);
			detalleExpediente.SolicitudCesantias.BeneficiarioSolicitudLista = await prestacionEconomicaEntidadPrc.SeleccionarBeneficiarioSolicitudListaAsync(codPrestacionEconomica); ;
			detalleExpediente.SolicitudCesantias.InformacionVivienda = await prestacionEconomicaEntidadPrc.SeleccionarInformacionViviendaAsync(codPrestacionEconomica);
			detalleExpediente.SolicitudCesantias.PrestacionDocumentoLista = await prestacionEconomicaEntidadPrc.SeleccionarPrestacionDocumentoListaAsync(codPrestacionEconomica);

			//Cargar datos gestión de liquidación
			detalleExpediente.GestionLiquidacion.TiempoServicio = await prestacionEconomicaEntidadPrc.SeleccionarTiempoServicioAsync(codPrestacionEconomica);
			detalleExpediente.GestionLiquidacion.LiquidacionFactorTotal = await prestacionEconomicaEntidadPrc.SeleccionarLiquidacionAsync(codPrestacionEconomica);
			detalleExpediente.GestionLiquidacion.LiquidacionFactorLista = await prestacionEconomicaEntidadPrc.SeleccionarLiquidacionListaAsync(codPrestacionEconomica);

			//Cargar datos Respuesta Prestacion
			detalleExpediente.RespuestaPrestacionModel.RespuestaPrestacion = await SeleccionarRespuestaAsync(codPrestacionEconomica);
			detalleExpediente.RespuestaPrestacionModel.PrestacionActoLista = await prestacionEconomicaEntidadPrc.SeleccionarPrestacionActoAsync(codPrestacionEconomica);
			detalleExpediente.RespuestaPrestacionModel.PrestacionOtroDocumentoLista = await prestacionEconomicaEntidadPrc.SeleccionarPrestacionOtroDocumentoAsync(codPrestacionEconomica, "Entidad");

			//Cargar listas
			var listaPrc = new PEListaPrc(Motor);

			// Document, account and result catalogs come from the shared PEListaPrc, while housing
			// types and banks are read per entity.
			detalleExpediente.SolicitudCesantias.TipoArchivoLista = (await listaPrc.ObtenerListaAsync<TipoDocumento_MPE>()).ToList();
			detalleExpediente.SolicitudCesantias.TipoDocumentoLista = (await listaPrc.ObtenerListaAsync<TipoDocumento_MPP>()).ToList();
			detalleExpediente.SolicitudCesantias.CuentaTipoLista = (await listaPrc.ObtenerListaAsync<CuentaTipo_MPP>()).ToList();

			detalleExpediente.RespuestaPrestacionModel.ResultadoLista = (await listaPrc.ObtenerListaAsync<ResultadoPrestacion_MPE>()).ToList();
			detalleExpediente.RespuestaPrestacionModel.ActoAdministrativoLista = (await listaPrc.ObtenerListaAsync<ActoAdministrativo_MH>()).ToList();

			//Cargar otras listas
			detalleExpediente.SolicitudCesantias.TipoViviendaLista = (await prestacionEconomicaEntidadPrc.ObtenerListaAsync<TipoVivienda_MPE>()).ToList();
			detalleExpediente.SolicitudCesantias.BancoLista = (await prestacionEconomicaEntidadPrc.ObtenerListaAsync<Banco_MH>()).ToList();

			//Cargar Proceso Prestacion 
			prestacionEconomica = await SeleccionarAsync(codPrestacionEconomica);
			// All steps defined for this benefit type and procedure.
			var procesoPasosTodos = await prestacionEconomicaEntidadPrc.SeleccionarProcesoPasos(prestacionEconomica.CODTIPOPRESTACION, prestacionEconomica.CODTIPOTRAMITE);
			// Steps already recorded for this prestación; they drive the completed part of the
			// flow.
			var procesoPasosExistentes = await prestacionEconomicaEntidadPrc.SeleccionarProcesoPrestacion(codPrestacionEconomica);
			var procesoPasos = new List<ProcesoPasoMD>();
			var procesoPrestacion = new ProcesoPrestacionViewModel();

			// Recorded steps are listed in the order of their CODPROCESOPRESTACION. Each one's
			// CODPROCESOPASO is expected to appear in procesoPasosTodos, because paso is
			// dereferenced without a check.
			if (procesoPasosExistentes != null && procesoPasosExistentes.Any())
			{
				foreach (var item in procesoPasosExistentes.OrderBy(x => x.CODPROCESOPRESTACION))
				{
					var paso = procesoPasosTodos.FirstOrDefault(x => x.CODPROCESOPASO == item.CODPROCESOPASO);
					// One state lookup per recorded step; CodEstadoPaso becomes null when
					// EstadoPAsoEnum has no matching Id.
					var estadoPrestacion = await prestacionEconomicaEntidadPrc.TraerEstadoPresacionAsync(item.CODESTADOPRESTACION);

					procesoPasos.Add(new ProcesoPasoMD
					{
						CodProcesoPaso = item.CODPROCESOPASO,
						ProcesoPaso = paso.PROCESOPASO,
						Descripcion = paso.DESCRIPCION,
						CodResponsable = paso.CODRESPONSABLE,
						Rol = paso.ROL,
						Usuario = item.USUARIO,
						CodTipoPaso = paso.CODTIPOPASO,
						UrlPaso = paso.URLPASO,
						Existe = true,
						CodProcesoPrestacion = item.CODPROCESOPRESTACION,
						CodEstadoPaso = EstadoPAsoEnum.List().FirstOrDefault(x => x.Id == item.CODESTADOPASO)?.Nombre,
						Fecha = item.FECHA.ToShortDateString(),
						EstadoPrestacion = estadoPrestacion
					});
				}
			}

			// Stays 0 when nothing is recorded, so every template step with a positive code is
			// shown as pending.
			decimal ultimoCodProcesoPaso = 0;

			// Takes the step code of the most recent recorded row, meaning the row with the
			// highest CODPROCESOPRESTACION, not the highest step code.
			if (procesoPasosExistentes != null && procesoPasosExistentes.Any())
				ultimoCodProcesoPaso = procesoPasosExistentes.OrderBy(x => x.CODPROCESOPRESTACION).ToList().LastOrDefault().CODPROCESOPASO;

			// Pending steps are chosen by step code and then shown in ORDEN. For example, if the
			// latest recorded row is step 5 and the template has steps 1 to 8, steps 6, 7 and 8
			// are appended with Existe = false. This relies on step codes increasing along the
			// flow.
			if (procesoPasosTodos.Any(x => x.CODPROCESOPASO > ultimoCodProcesoPaso))
			{

				foreach (var item in procesoPasosTodos.Where(x => x.CODPROCESOPASO > ultimoCodProcesoPaso).OrderBy(x => x.ORDEN))
				{
					procesoPasos.Add(new ProcesoPasoMD
					{
						CodProcesoPaso = item.CODPROCESOPASO,
						ProcesoPaso = item.PROCESOPASO,
						Descripcion = item.DESCRIPCION,
						CodResponsable = item.CODRESPONSABLE,
						Rol = item.ROL,
						Usuario = item.USUARIO,
						CodTipoPaso = item.CODTIPOPASO,
						UrlPaso = item.URLPASO,
						Existe = false,
						CodProcesoPrestacion = null,
						CodEstadoPaso = null,
						Fecha = "",
						EstadoPrestacion = ""
					});
				}
			}

			detalleExpediente.ProcesoPasos = procesoPasos;

			//dejar la fecha de notificacion de acto administrativo en la tabla              
			if (procesoPasosExistentes.Any(x => x.CODESTADOPRESTACION == 34))
			{
				// When several rows have that state, the date of the one with the highest
				// CODPROCESOPRESTACION is used.
				detalleExpediente.RespuestaPrestacionModel.FechaNotificacionActo = procesoPasosExistentes.Where(x => x.CODESTADOPRESTACION == 34).OrderBy(x => x.CODPROCESOPRESTACION).ToList().LastOrDefault().FECHA;
			}

			//Cargar historia laboral
			detalleExpediente.HistoriaPrestacion.HistoriaLaboralLista = await ObtenerObjetoHistoriaLaboral(prestacionEconomicaEntidadPrc, codPrestacionEconomica);

			//Cargar historia salarial
			detalleExpediente.HistoriaPrestacion.HistoriaSalarialLista = await ObtenerHistoriaSalarial(prestacionEconomicaEntidadPrc, codPrestacionEconomica);

			//Cargar historia detallada
			detalleExpediente.HistoriaPrestacion.HistoriaSalarialListas = await ObtenerHistoriaSalarialListas(prestacionEconomicaEntidadPrc, codPrestacionEconomica);

			// Cesantías FNA Parametro
			detalleExpediente.HistoriaPrestacion.ActivarFNASaldoInt = Motor.LeerConfiguracion2("ACTISALDOFNAINT", "N") == "S" ? true : false;

			// Enabled only when configuration ACTISALDOFNAINT is exactly "S"; the default "N"
			// leaves all FNA fields unset.
			if (detalleExpediente.HistoriaPrestacion.ActivarFNASaldoInt)
			{
				var interesesCesantiasPrc = new FM.IntCesantiasPrc(Motor);
				//Cesantías FNA -------- 
				var empleado = await prestacionEconomicaEntidadPrc.ObtenerDatosEmpleado(prestacionEconomica.CODEMPLEADO);
				// The document number must pass ValidarNumero before decimal.Parse; otherwise the
				// FNA values are skipped and nothing is thrown.
				if (Utilidades.ValidarNumero(empleado.NUMDOCUMENTO))
				{
					var InteresesFNA = await interesesCesantiasPrc.ObtenerInteresesFNAAsync(empleado.CODTIPODOCUMENTO, decimal.Parse(empleado.NUMDOCUMENTO));
					detalleExpediente.HistoriaPrestacion.AnticiposFNA = InteresesFNA.AnticiposFNA;
					detalleExpediente.HistoriaPrestacion.ValoresReportadosFNA = InteresesFNA.ValoresReportadosFNA;
					detalleExpediente.HistoriaPrestacion.SaldoTotalFNA = InteresesFNA.SaldoTotalFNA;

					// Copies each interest row into the view's own ValorInteresFNA_M type, field
					// by field.
					var valores = InteresesFNA.ListaValoresIntereses.Select(v => new ValorInteresFNA_M
					{
						Periodo = v.Periodo,
						ValorFNA = v.ValorFNA,
						ValorInteres = v.ValorInteres,
						AnticipoPeriodo = v.AnticipoPeriodo,
						PrestacionAnticipo = v.PrestacionAnticipo

					}).ToList();

					detalleExpediente.HistoriaPrestacion.ValoresFNA = valores;
				}
			}

			// Cargar anticipos
			detalleExpediente.HistoriaPrestacion.AnticipoLista = await CargarAnticipos(prestacionEconomica.CODEMPLEADO, codPrestacionEconomica);

			#region Validar Valor Confirmado- Aprobar prestación
			// PRECES_VALCON is the threshold, and an empty or non-numeric value turns the check
			// off.
			var valorMaxConfigurado = await prestacionEconomicaEntidadPrc.SeleccionarConfiguracion2("PRECES_VALCON", "");
			// PRECES_VALCON_EST is a comma-separated list of state codes; entries are compared as
			// written, so spaces around commas stop a match.
			var estadosPermitidos = await prestacionEconomicaEntidadPrc.SeleccionarConfiguracion2("PRECES_VALCON_EST", "0");
			var estadosPermitidosArr = estadosPermitidos.Split(',');
			// A missing or invalid threshold becomes 0, and the valorMax > 0 test below then makes
			// ConfirmarValor false.
			decimal valorMax = Utilidades.ValidarNumero(valorMaxConfigurado) ? Convert.ToDecimal(valorMaxConfigurado) : 0;
			var valorGalbedex = prestacionEconomica.VALORFINALCONFIRMADO ?? 0;
			// True only when threshold and value are both positive, the state is in the allowed
			// list and the value reaches the threshold. For example, threshold 5000000, states
			// "3,7", state 7 and value 6000000 give true; state 4 gives false. The "#0" format
			// writes the state code without decimals so it can match the list text.
			detalleExpediente.ConfirmarValor = valorMax > 0 && valorGalbedex > 0 && estadosPermitidosArr.Contains(prestacionEconomica.CODESTADOPRESTACION.ToString("#0")) && valorGalbedex >= valorMax;
			detalleExpediente.ValorConfirmado = prestacionEconomica.VALORCONFIRMADO;
			#endregion

			return detalleExpediente;
		}

		/// <summary>
		/// Maps the entity's work history rows to the view model, labels each with its entity's
		/// short name from the control list, and orders them by start date. Returns an empty list
		/// when there are no rows.
		/// </summary>
		private async Task<List<Modelo.PE.HistoriaLaboral>> ObtenerObjetoHistoriaLaboral(PrestacionEconomicaEntidadPrc prestacionEconomicaEntidadPrc, decimal codPrestacionEconomica)
		{
			var historiaLaboralLista = await prestacionEconomicaEntidadPrc.SeleccionarHistoriaLaboral(codPrestacionEconomica);
			var historiaLaboral = new List<Modelo.PE.HistoriaLaboral>();

			if (historiaLaboralLista != null && historiaLaboralLista.Any())
			{
				// Loaded only when there is history to label; an unknown CODENTIDAD leaves Entidad
				// null.
				var entidades = await SeleccionarEntidadListaAsync();

				historiaLaboral = historiaLaboralLista.Select(x => new Modelo.PE.HistoriaLaboral()
				{
					CodHistoriaLaboral = x.CODHISTORIALABORAL,
					CodPrestacionEconomica = x.CODPRESTACIONECONOMICA,
					CodEntidad = x.CODENTIDAD,
					Novedad = x.NOVEDAD,
					ActoAdministrativo = x.ACTOADMINISTRATIVO,
					NumeroActoAdministrativo = x.NUMEROACTOADMINISTRATIVO,
					FechaActoAdministrativo = x.FECHAACTOADMINISTRATIVO,
					PosesionFecha = x.POSESIONFECHA,
					FechaIni = x.FECHAINI,
					FechaFin = x.FECHAFIN,
					Entidad = entidades.FirstOrDefault(y => y.CODENTIDAD == x.CODENTIDAD)?.NOMBRECORTE
				}).OrderBy(x => x.FechaIni).ToList();
			}

			return historiaLaboral;
		}

		/// <summary>
		/// Builds the settled salary history (TIPO "L") for a window of N years, summing VALOR per
		/// entity, year, month, end date and concept. Returns an empty list when there are no "L"
		/// rows.
		/// </summary>
		private async Task<List<HistoriaSalarial>> ObtenerHistoriaSalarial(PrestacionEconomicaEntidadPrc prestacionEconomicaEntidadPrc, decimal codPrestacionEconomica)
		{
			var historiaSalarial = await prestacionEconomicaEntidadPrc.SeleccionarHistoriaSalarial(codPrestacionEconomica);
			var historiaSalarialLista = new List<HistoriaSalarial>();

			if (historiaSalarial != null && historiaSalarial.Any(x => x.TIPO == "L"))
			{
				// N is read from alias PREECOCONF/HISSALTIEATR with default "10", and
				// Convert.ToInt32 throws if the value is not an integer.
				var tiempoAtrasMaximoConf = await prestacionEconomicaEntidadPrc.SeleccionarAliasNumero("PREECOCONF", "HISSALTIEATR", "10");
				int tiempoAtrasMaximo = Convert.ToInt32(tiempoAtrasMaximoConf);

				// The window is anchored on the latest FECHAFIN over all rows, of any TIPO. A
				// latest date in June of year Y with N = 10 gives fechaMinima = June 1 of Y−10.
				var fechaMaxima = historiaSalarial.Max(x => x.FECHAFIN);
				var fechaMinima = new DateTime(fechaMaxima.Year - tiempoAtrasMaximo, fechaMaxima.Month, 1);

				var entidades = await SeleccionarEntidadListaAsync();

				// Rows of the same key are merged: VALOR is summed, and the upper-cased maximum
				// text is used for CONCEPTO and TIPOCONCEPTO.
				historiaSalarialLista = historiaSalarial.Where(x => x.TIPO == "L" && x.FECHAFIN >= fechaMinima)
					.GroupBy(x => new { x.CODENTIDAD, PERIODO = x.FECHAFIN.Year, MES = x.FECHAFIN.Month, FECHA = x.FECHAFIN, x.CODCONCEPTO })
					.Select(x => new HistoriaSalarial
					{
						CodEntidad = x.Key.CODENTIDAD,
						Periodo = x.Key.PERIODO,
						Mes = x.Key.MES,
						Fecha = x.Key.FECHA,
						CodConcepto = x.Key.CODCONCEPTO,
						Concepto = x.Max(y => y.CONCEPTO).ToUpperInvariant(),
						Valor = x.Sum(y => y.VALOR),
						TipoConcepto = x.Max(y => y.TIPOCONCEPTO)
					}).ToList();

				// Entity names are filled in after grouping, so the lookup runs once per grouped
				// row.
				foreach (var item in historiaSalarialLista)
				{
					item.Entidad = entidades.FirstOrDefault(x => x.CODENTIDAD == item.CodEntidad)?.NOMBRECORTE;
				}
			}

			// OrderBy is stable and each later call becomes the primary key. The result is
			// therefore sorted by CodEntidad, then Periodo, Mes, Fecha and CodConcepto.
			return historiaSalarialLista.OrderBy(x => x.CodConcepto).OrderBy(x => x.Fecha).OrderBy(x => x.Mes).OrderBy(x => x.Periodo).OrderBy(x => x.CodEntidad).ToList();
		}

		/// <summary>
		/// Returns the raw salary history together with the basic-average detail for the twelve
		/// months ending at the prestación's end date.
		/// </summary>
		private async Task<HistoriaSalarialListas> ObtenerHistoriaSalarialListas(PrestacionEconomicaEntidadPrc prestacionEconomicaEntidadPrc, decimal codPrestacionEconomica)
		{
			var historiaSalarialListas = new HistoriaSalarialListas();
			historiaSalarialListas.HistoriaSalarialLista = await prestacionEconomicaEntidadPrc.SeleccionarHistoriaSalarial(codPrestacionEconomica);
			var prestacionEconomica = await SeleccionarAsync(codPrestacionEconomica);
			// Uses the prestación's FECHAFIN when present, and otherwise the latest end date in
			// the work history, which throws when none exists.
			var fechaFin = prestacionEconomica.FECHAFIN ?? await CargarFechaFinPrestacion(prestacionEconomicaEntidadPrc, codPrestacionEconomica);
			// For example, a fechaFin of December 31 gives a fechaIni of December 31 of the
			// previous year.
			var fechaIni = fechaFin.AddMonths(-12);
			var resultado = await prestacionEconomicaEntidadPrc.ObtenerBasicoPromedio(codPrestacionEconomica, fechaIni, fechaFin);
			// Only the second item of the returned tuple is kept; a null item leaves
			// LiqVinculacionDetLista null.
			historiaSalarialListas.LiqVinculacionDetLista = resultado.Item2?.ToList();

			return historiaSalarialListas;
		}

		/// <summary>
		/// Throws ApplicationException when the work history is null or has no row with FECHAFIN;
		/// otherwise returns the latest FECHAFIN.
		/// </summary>
		private async Task<DateTime> CargarFechaFinPrestacion(PrestacionEconomicaEntidadPrc prestacionEconomicaEntidadPrc, decimal codPrestacionEconomica)
		{
			var historiaLaboralLista = await prestacionEconomicaEntidadPrc.SeleccionarHistoriaLaboral(codPrestacionEconomica);

			if (historiaLaboralLista == null || !historiaLaboralLista.Any(x => x.FECHAFIN != null))
				throw new ApplicationException("No fue posible cargar la fecha final de la prestación económica");

			return historiaLaboralLista.Where(x => x.FECHAFIN != null).Max(x => x.FECHAFIN.Value);
		}

		/// <summary>
		/// The prestación is resolved in the control database to find the entity; the document type
		/// lookup itself runs on the entity database.
		/// </summary>
		public async Task<PrestacionDocumento_MPE> SeleccionarPrestacionTipoDocumentoAsync(decimal codPrestacionEconomica, decimal codTipoDocumento)
		{
			//La prestación se valida en la clase original, el tipo de documento es propio de cada entidad
			var conexion = await ObtenerConexionAsync(codPrestacionEconomica);
			var _prestacionEconomicaEntidadPrc = new PrestacionEconomicaEntidadPrc(Motor, conexion, Motor.Settings);

			return await _prestacionEconomicaEntidadPrc.SeleccionarPrestacionTipoDocumentoAsync(codPrestacionEconomica, codTipoDocumento);
		}

		public async Task<ResultadoPrestacion_MPE> SeleccionarResultadoPrestacionAsync(decimal codResultadoPrestacion)
		{
			return await _prestacionEconomicaBD.SeleccionarResultadoPrestacionAsync(codResultadoPrestacion);
		}

		/// <summary>
		/// Same routing as CargarExpedienteAsyncAPI, returning the header either from the API
		/// endpoint or from the control database.
		/// </summary>
		public async Task<PrestacionEncabezado_MPE> SeleccionarPrestacionEncabezadoAsyncAPI(decimal codPrestacionEconomica)
		{
			var prestacionEconomica = await SeleccionarAsyncAPI(codPrestacionEconomica);
			if (prestacionEconomica == null) throw new ApplicationException("No fue posible encontrar la prestación. Consulte con su proveedor");
			var entidad = await SeleccionarEntidadAsync(prestacionEconomica.CODENTIDAD);
			//Si la entidad de la prestación debe de obtenerse desde la API
			if (entidad.USARAPI == "S")
			{
				var modelo =
					await ClienteApiDorlenex
					.ConsumirApi<PrestacionEncabezado_MPE, string>(MetodosHttpEnum.Get, "", Motor, Motor.Settings.ClienteHttpConfig.ApiDorlenexUrl,
						Motor.Settings.ClienteHttpConfig.ApiDorlenexUriSeleccionarEncabezado, cadenaConsulta: $"codPrestacionEconomica={codPrestacionEconomica}");
				return modelo;
			}
			//Se consulta normal cuando la informacion esta en el control
			return await SeleccionarPrestacionEncabezadoAsync(codPrestacionEconomica);
		}
		public async Task<PrestacionEncabezado_MPE> SeleccionarPrestacionEncabezadoAsync(decimal codPrestacionEconomica)
		{
			return await _prestacionEconomicaBD.SeleccionarPrestacionEncabezadoAsync(codPrestacionEconomica);
		}

		/// <summary>
		/// Same routing; both codes go in the API query string, and the local path reads through
		/// PrestacionEconomicaPPrc.
		/// </summary>
		public async Task<PrestacionDocumento_MPE> CargarDocumentoAsyncAPI(decimal codPrestacionEconomica, decimal codTipoDocumento)
		{
			var prestacionEconomica = await SeleccionarAsyncAPI(codPrestacionEconomica);
			if (prestacionEconomica == null) throw new ApplicationException("No fue posible encontrar la prestación. Consulte con su proveedor");
			var entidad = await SeleccionarEntidadAsync(prestacionEconomica.CODENTIDAD);
			//Si la entidad de la prestación debe de obtenerse desde la API
			if (entidad.USARAPI == "S")
			{
				var modelo =
					await ClienteApiDorlenex
					.ConsumirApi<PrestacionDocumento_MPE, string>(MetodosHttpEnum.Get, "", Motor, Motor.Settings.ClienteHttpConfig.ApiDorlenexUrl,
						Motor.Settings.ClienteHttpConfig.ApiDorlenexUriCargarDocumento, cadenaConsulta: $"codPrestacionEconomica={codPrestacionEconomica}&codTipoDocumento={codTipoDocumento}");
				return modelo;
			}
			//Se consulta normal cuando la informacion esta en el control
			return await CargarDocumentoAsync(codPrestacionEconomica, codTipoDocumento);
		}

		/// <summary>
		/// PrestacionEconomicaPPrc is built for one prestación and disposed by the using block once
		/// the awaited read finishes.
		/// </summary>
		public async Task<PrestacionDocumento_MPE> CargarDocumentoAsync(decimal codPrestacionEconomica, decimal codTipoDocumento)
		{
			using (var prestacionEconomicaPPrc = new Particular.PE.PrestacionEconomicaPPrc(Motor, codPrestacionEconomica))
			{
				return await prestacionEconomicaPPrc.SeleccionarPrestacionDocumentoAsync(codPrestacionEconomica, codTipoDocumento);
			}
		}

		/// <summary>
		/// Same routing as CargarDocumentoAsyncAPI, keyed by codPrestacionActo instead of a
		/// document type.
		/// </summary>
		public async Task<PrestacionActo_MPE> CargarDocumentoActoAsyncAPI(decimal codPrestacionEconomica, decimal codPrestacionActo)
		{
			var prestacionEconomica = await SeleccionarAsyncAPI(codPrestacionEconomica);
			if (prestacionEconomica == null) throw new ApplicationException("No fue posible encontrar la prestación. Consulte con su proveedor");
			var entidad = await SeleccionarEntidadAsync(prestacionEconomica.CODENTIDAD);
			//Si la entidad de la prestación debe de obtenerse desde la API
			if (entidad.USARAPI == "S")
			{
				var modelo =
					await ClienteApiDorlenex
					.ConsumirApi<PrestacionActo_MPE, string>(MetodosHttpEnum.Get, "", Motor, Motor.Settings.ClienteHttpConfig.ApiDorlenexUrl,
						Motor.Settings.ClienteHttpConfig.ApiDorlenexUriCargarDocumentoActo, cadenaConsulta: $"codPrestacionEconomica={codPrestacionEconomica}&codPrestacionActo={codPrestacionActo}");
				return modelo;
			}
			//Se consulta normal cuando la informacion esta en el control
			return await CargarDocumentoActoAsync(codPrestacionEconomica, codPrestacionActo);
		}

		public async Task<PrestacionActo_MPE> CargarDocumentoActoAsync(decimal codPrestacionEconomica, decimal codPrestacionActo)
		{
			using (var prestacionEconomicaPPrc = new Particular.PE.PrestacionEconomicaPPrc(Motor, codPrestacionEconomica))
			{
				return await prestacionEconomicaPPrc.SeleccionarPrestacionActoAsync(codPrestacionActo);
			}
		}

		/// <summary>
		/// Downloads a file from the HumanoELUrl service's DocumentoSP endpoint with
		/// tipoDocumento=P, and throws with the reason phrase and URL on a non-success status.
		/// </summary>
		public async Task<Stream> CargarDocumentoSP(decimal codPrestacionEconomica, string ruta, string nombre)
		{
			// ServicePointManager.SecurityProtocol is process-wide, so forcing TLS 1.2 here
			// affects every later connection in the process unless it is already SystemDefault.
			if (ServicePointManager.SecurityProtocol != SecurityProtocolType.SystemDefault) ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

			using (var httpClient = new HttpClient())
			{
				var urlBase = Motor.Settings.ClienteHttpConfig.HumanoELUrl;
				// ruta and nombre are URL-escaped, and null values become empty parameters.
				// urlBase must end with "/" because "api/" is appended directly.
				var urlApi = $"{urlBase}api/DocumentoSP?codigo={codPrestacionEconomica}&ruta={Uri.EscapeDataString(ruta ?? "")}&archivoNombre={Uri.EscapeDataString(nombre ?? "")}&tipoDocumento=P";

				var result = await httpClient.GetAsync(urlApi);

				if (result.IsSuccessStatusCode)
				{
					return await result.Content.ReadAsStreamAsync();
				}
				else
				{
					throw new ApplicationException(result.ReasonPhrase + ". Url consultada: " + urlApi);
				}
			}
		}

		/// <summary>
		/// Lists the employee's prestaciones matching all three filters: one of the seven listed
		/// types, state Pagada, and procedure type Normal.
		/// </summary>
		public async Task<List<PrestacionEconomica_M>> SeleccionarPrestacionPagadaNormalLista(decimal codEmpleado)
		{
			var tipoPrestacionLista = new List<decimal>()
			{
				(decimal)TipoVinculacionEnum.CES_TPRestitucionCesantias,
				(decimal)TipoVinculacionEnum.PEN_TPPensionVejez,
				(decimal)TipoVinculacionEnum.PEN_TPPensionSustitutaMuerte,
				(decimal)TipoVinculacionEnum.PEN_TPDevolucionAporteOIB,
				(decimal)TipoVinculacionEnum.PEN_TPSustitucionPensional,
				(decimal)TipoVinculacionEnum.PEN_TPPensionInvalidezVejez,
				(decimal)TipoVinculacionEnum.PEN_TPPensionInvalidez
			};
			var estadoLista = new List<decimal>()
			{
				(decimal) EnumEstadoPrestacion.Pagada
			};
			var tipoTramiteLista = new List<decimal>()
			{
				(decimal) EnumTipoTramite.Normal
			};

			return await _prestacionEconomicaBD.SeleccionarPrestacionLista(codEmpleado, tipoPrestacionLista, estadoLista, tipoTramiteLista);
		}

		public async Task<List<FNA_MCL>> SeleccionarPagosCesantiasFNA(decimal codTipoDocumento, decimal numeroDocumento)
		{
			return await _prestacionEconomicaBD.SeleccionarPagosCesantiasFNA(codTipoDocumento, numeroDocumento);
		}

		public async Task<List<FNADet_MCL>> SeleccionarRegistrosFNADet(decimal numeroDocumento)
		{
			return await _prestacionEconomicaBD.SeleccionarRegistrosFNADet(numeroDocumento);
		}

		public async Task InsertarFNADet(List<FNADet_MCL> registros, decimal numeroDoc)
		{
			await _prestacionEconomicaBD.InsertarFNADet(registros, numeroDoc);
		}

		public async Task EliminarFNADet(decimal numDocumento)
		{
			await _prestacionEconomicaBD.EliminarFNADet(numDocumento);
		}

		/// <summary>
		/// Internal advances are read with the current prestación code, then external advances for
		/// the employee are appended. A null from either query is skipped, so the result is never
		/// null.
		/// </summary>
		public async Task<List<Anticipo>> CargarAnticipos(decimal codEmpleado, decimal codPrestacionEconomicaActual)
		{
			var anticipoLista = new List<Anticipo>();
			var lista = await _prestacionEconomicaBD.SeleccionarAnticipos(codEmpleado, codPrestacionEconomicaActual);

			if (lista != null) anticipoLista.AddRange(lista);

			lista = await _prestacionEconomicaBD.SeleccionarAnticiposExternos(codEmpleado);
			if (lista != null) anticipoLista.AddRange(lista);

			return anticipoLista;
		}

		/// <summary>
		/// Same local-then-API lookup as SeleccionarAsyncAPI, using the API's prestación endpoint
		/// and codPrestacion.
		/// </summary>
		public async Task<Prestacion_MPE> SeleccionarPrestacionAPI(decimal codPrestacion)
		{
			Prestacion_MPE resultado = await SeleccionarPrestacion(codPrestacion);

			if (resultado == null)
			{
				//Si clp_prestacion no tiene el registro lo busca en la api
				var entidades = await SeleccionarEntidadListaAsync();
				var entidad = entidades.FirstOrDefault(x => x.USARAPI == "S");
				if (entidad != null)
				{
					//Si usa api se consulta desde el sistema de la api
					resultado =
						await ClienteApiDorlenex
						.ConsumirApi<Prestacion_MPE, string>(MetodosHttpEnum.Get, "", Motor, Motor.Settings.ClienteHttpConfig.ApiDorlenexUrl, Motor.Settings.ClienteHttpConfig.ApiDorlenexUriSeleccionarPrestacion,
						cadenaConsulta: $"codPrestacion={codPrestacion}");

				}
			}

			return resultado;
		}

		public async Task<Prestacion_MPE> SeleccionarPrestacion(decimal codPrestacion)
		{
			return await _prestacionEconomicaBD.SeleccionarPrestacion(codPrestacion);
		}

		/// <summary>
		/// Routes on the prestación's entity flag. The API call takes its endpoint from
		/// configuration key APICES_ACTVALCONF instead of a settings URI, and the value is passed
		/// as text in the query string.
		/// </summary>
		public async Task ActualizarValorConfirmadoApi(decimal codPrestacionEconomica, string valorConfirmado)
		{
			var prestacionEconomica = await SeleccionarAsyncAPI(codPrestacionEconomica);
			if (prestacionEconomica == null) throw new ApplicationException("No fue posible encontrar la prestación. Consulte con su proveedor");
			var entidad = await SeleccionarEntidadAsync(prestacionEconomica.CODENTIDAD);
			//Si la entidad de la prestación debe de obtenerse desde la API
			if (entidad.USARAPI == "S")
			{
				await ClienteApiDorlenex
					.ConsumirApiConfigurada<ResponseOk_M, string>(MetodosHttpEnum.Get, "", Motor, Motor.Settings.ClienteHttpConfig.ApiDorlenexUrl, "APICES_ACTVALCONF",
						cadenaConsulta: $"codPrestacionEconomica={codPrestacionEconomica}&valorConfirmado={valorConfirmado}");
			}
			else
			{
				//Se consulta normal cuando la informacion esta en el control
				await ActualizarValorConfirmado(codPrestacionEconomica, valorConfirmado);
			}
		}

		public async Task ActualizarValorConfirmado(decimal codPrestacionEconomica, string valorConfirmado)
		{
			await _prestacionEconomicaBD.ActualizarValorConfirmado(codPrestacionEconomica, valorConfirmado);
		}

		public async Task RegresarActoAdministrativoAprobado(decimal codPrestacionEconomica)
		{
			await _prestacionEconomicaBD.RegresarActoAdministrativoAprobado(codPrestacionEconomica);
		}

		/// <summary>
		/// Same routing; the API endpoint comes from configuration key APICES_GENCER.
		/// </summary>
		public async Task GenerarCertificadoCesantiasApi(decimal codPrestacionEconomica)
		{
			var prestacionEconomica = await SeleccionarAsyncAPI(codPrestacionEconomica);
			if (prestacionEconomica == null) throw new ApplicationException("No fue posible encontrar la prestación. Consulte con su proveedor");
			var entidad = await SeleccionarEntidadAsync(prestacionEconomica.CODENTIDAD);
			//Si la entidad de la prestación debe de obtenerse desde la API
			if (entidad.USARAPI == "S")
			{
				await ClienteApiDorlenex
					.ConsumirApiConfigurada<ResponseOk_M, string>(MetodosHttpEnum.Get, "", Motor, Motor.Settings.ClienteHttpConfig.ApiDorlenexUrl, "APICES_GENCER",
						cadenaConsulta: $"codPrestacionEconomica={codPrestacionEconomica}");
			}
			else
			{
				//Se consulta normal cuando la informacion esta en el control
				await GenerarCertificadoCesantias(codPrestacionEconomica);
			}
		}

		/// <summary>
		/// Queues a report petition for code 12103 with parameter 1 set to the employee code and
		/// parameter 2 to the prestación code, both formatted without decimals. The petition code
		/// is stored on the prestación so DescargarCertificadoCesantias can find it later.
		/// </summary>
		public async Task GenerarCertificadoCesantias(decimal codPrestacionEconomica)
		{
			var prestacionEconomica = await _prestacionEconomicaBD.SeleccionarAsync(codPrestacionEconomica);
			if (prestacionEconomica == null) throw new ApplicationException($"No fue posible cargar la prestación con código: {codPrestacionEconomica}");

			var codReporte = new decimal(12103);
			var peticionPrc = new AH.PeticionPrc(Motor);
			var parametros = new Dictionary<decimal, string>
			{
				{ 1, prestacionEconomica.CODEMPLEADO.ToString("#0") },
				{ 2, codPrestacionEconomica.ToString("#0") }
			};
			var codPeticion = await peticionPrc.InsertarPeticionReporte(codPrestacionEconomica, codReporte, parametros);
			await _prestacionEconomicaBD.ActualizarCodPeticionCertificacion(codPrestacionEconomica, codPeticion);
		}

		/// <summary>
		/// Same routing; the API endpoint comes from configuration key APICES_DESCER.
		/// </summary>
		public async Task<PeticionArchivo_M> DescargarCertificadoCesantiasApi(decimal codPrestacionEconomica)
		{
			var prestacionEconomica = await SeleccionarAsyncAPI(codPrestacionEconomica);
			if (prestacionEconomica == null) throw new ApplicationException("No fue posible encontrar la prestación. Consulte con su proveedor");
			var entidad = await SeleccionarEntidadAsync(prestacionEconomica.CODENTIDAD);
			//Si la entidad de la prestación debe de obtenerse desde la API
			if (entidad.USARAPI == "S")
			{
				return
					await ClienteApiDorlenex
						.ConsumirApiConfigurada<PeticionArchivo_M, string>(MetodosHttpEnum.Get, "", Motor, Motor.Settings.ClienteHttpConfig.ApiDorlenexUrl, "APICES_DESCER",
							cadenaConsulta: $"codPrestacionEconomica={codPrestacionEconomica}");
			}
			else
			{
				//Se consulta normal cuando la informacion esta en el control
				return await DescargarCertificadoCesantias(codPrestacionEconomica);
			}
		}

		/// <summary>
		/// Returns the generated certificate only when the petition has finished. The checks run in
		/// order: prestación found, petition linked, file row present, state not "E", state "T",
		/// file text not blank.
		/// </summary>
		public async Task<PeticionArchivo_M> DescargarCertificadoCesantias(decimal codPrestacionEconomica)
		{

			var prestacionEconomica = await _prestacionEconomicaBD.SeleccionarAsync(codPrestacionEconomica);
			if (prestacionEconomica == null) throw new ApplicationException($"No fue posible cargar la prestación con código: {codPrestacionEconomica}");
			if (!prestacionEconomica.CODPETICIONCER.HasValue)
				throw new ApplicationException($"No tiene una petición asociada de un certificado de cesantías. Prestación: {codPrestacionEconomica}");

			// The petition file is stored on the entity database, so the connection is resolved
			// after the petition code is known.
			var conexion = await ObtenerConexionAsync(codPrestacionEconomica);
			var prestacionEconomicaEntidadPrc = new PrestacionEconomicaEntidadPrc(Motor, conexion, Motor.Settings);
			var peticionArchivo = await prestacionEconomicaEntidadPrc.SeleccionarPeticionArchivo(prestacionEconomica.CODPETICIONCER.Value);
			if (peticionArchivo == null) throw new ApplicationException($"La petición no tiene un archivo asociado. Petición: {prestacionEconomica.CODPETICIONCER.Value}");
			// "E" is checked before "T", so a failed petition gets its own message instead of the
			// still-running one.
			if (peticionArchivo.ESTADO == "E") throw new ApplicationException("La petición presento un problema. Consulte con su proveedor");
			if (peticionArchivo.ESTADO != "T") throw new ApplicationException("La petición aún esta en ejecución. Intentelo mas tarde");
			if (string.IsNullOrWhiteSpace(peticionArchivo.ARCHIVO)) throw new ApplicationException("La petición no genero un archivo con datos");

			return peticionArchivo;
		}

		public List<InfoEmpleadosMultiEntidad> ObtenerEmpleadoPrescripcion(decimal codEntidad, decimal codEmpleado, DateTime fecha)
		{
			return _prestacionEconomicaBD.ObtenerEmpleadoPrescripcion(codEntidad, codEmpleado, fecha);
		}

		public List<EmpleadoPrescripcion_MPE> ObtenerPrescripcionesXEntidad(decimal CodEmpleado, List<EmpleadoEntidadActiva> vinculaciones, List<PrestacionEconomica_MPE> prestacionesEconomicas)
		{
			return _prestacionEconomicaBD.ObtenerPrescripcionesXEntidad(CodEmpleado, vinculaciones, prestacionesEconomicas);
		}

		public async Task ActualizarEsatdoRegistrosFNA(decimal codPrestacion)
		{
			await _prestacionEconomicaBD.ActualizarEsatdoRegistrosFNA(codPrestacion);
		}

		/// <summary>
		/// Builds per-period and total sums of cesantías (type 1) and interest (type 2), first from
		/// internal payments and then from external ones. Each source is summed on its own, so a
		/// period found in both sources produces two items in PagoCesantiaLista.
		/// </summary>
		public async Task<PagoCesantia_M> CargarPagosCesantias(decimal codEmpleado)
		{
		
			var lista = await SeleccionarPagosCesantias(codEmpleado);

			var pagoCesantia = new PagoCesantia_M
			{
				PagoCesantiaLista = new List<PagoCesantiaItem_M>(),
				PagoCesantiaLista2 = new List<PagoCesantia_MCL>()

			};

			
			if (lista != null && lista.Any())
			{
				// PagoCesantiaLista2 takes the internal list instance, and the external rows are
				// later added into that same instance.
				pagoCesantia.PagoCesantiaLista2 = lista;

				var periodos = lista.Select(x => x.PERIODO).Distinct();

				foreach (var periodo in periodos)
				{
					// For example, internal rows for one period of type 1 with 100 and 50 and type
					// 2 with 12 give an item with ValorCesantias 150 and ValorIntereses 12.
					var valorCesantias = lista.Where(x => x.PERIODO == periodo && x.CODTIPOVALORCESANTIA == 1)?.Sum(x => x.VALOR);
					var valorIntereses = lista.Where(x => x.PERIODO == periodo && x.CODTIPOVALORCESANTIA == 2)?.Sum(x => x.VALOR);

					pagoCesantia.PagoCesantiaLista.Add(new PagoCesantiaItem_M
					{
						Periodo = periodo,
						ValorCesantias = valorCesantias.GetValueOrDefault(),
						ValorIntereses = valorIntereses.GetValueOrDefault()
					});
				}

				pagoCesantia.TotalCesantias = lista.Where(x => x.CODTIPOVALORCESANTIA == 1)?.Sum(x => x.VALOR) ?? 0;
				pagoCesantia.TotalIntereses = lista.Where(x => x.CODTIPOVALORCESANTIA == 2)?.Sum(x => x.VALOR) ?? 0;
			}

			// External payments are first converted to PagoCesantia_MCL, so both sources share one
			// row type.
			lista = await SeleccionarPagCesExt2PagCes(codEmpleado);
			if (lista != null && lista.Any())
			{
				pagoCesantia.PagoCesantiaLista2.AddRange(lista);

				var periodos = lista.Select(x => x.PERIODO).Distinct();
				foreach (var periodo in periodos)
				{
					var valorCesantias = lista.Where(x => x.PERIODO == periodo && x.CODTIPOVALORCESANTIA == 1)?.Sum(x => x.VALOR);
					var valorIntereses = lista.Where(x => x.PERIODO == periodo && x.CODTIPOVALORCESANTIA == 2)?.Sum(x => x.VALOR);

					pagoCesantia.PagoCesantiaLista.Add(new PagoCesantiaItem_M
					{
						Periodo = periodo,
						ValorCesantias = valorCesantias.GetValueOrDefault(),
						ValorIntereses = valorIntereses.GetValueOrDefault()
					});
				}

			
				// Adds to the internal totals, which are still 0 when there were no internal rows.
				pagoCesantia.TotalCesantias = pagoCesantia.TotalCesantias + (lista.Where(x => x.CODTIPOVALORCESANTIA == 1)?.Sum(x => x.VALOR) ?? 0);
				pagoCesantia.TotalIntereses = pagoCesantia.TotalIntereses + (lista.Where(x => x.CODTIPOVALORCESANTIA == 2)?.Sum(x => x.VALOR) ?? 0);
			}

			return pagoCesantia;
		}


		public async Task<List<PagoCesantia_MCL>> SeleccionarPagosCesantias(decimal codEmpleado)
		{
			return await _prestacionEconomicaBD.SeleccionarPagosCesantias(codEmpleado);
		}

		/// <summary>
		/// Converts external cesantías payments to the internal row type, copying the shared fields
		/// and leaving the audit fields and OBSERVACIONES null. Calls Any() on the query result, so
		/// it expects a non-null list.
		/// </summary>
		public async Task<List<PagoCesantia_MCL>> SeleccionarPagCesExt2PagCes(decimal codEmpleado)
		{
			var cesantiasExternas = await SeleccionarPagosCesantiasExternas(codEmpleado);

			var cesantias = new List<PagoCesantia_MCL>();
			if (cesantiasExternas.Any())
			{
				cesantias.AddRange(cesantiasExternas
				.Select(item => new PagoCesantia_MCL
				{
					CODPAGOCESANTIA = item.CODPAGOCESANTIA,
					PERIODO = item.PERIODO,
					NUMVINCULACION = item.NUMVINCULACION,
					CODENTIDAD = item.CODENTIDAD,
					CODTIPOVALORCESANTIA = item.CODTIPOVALORCESANTIA,
					VALOR = item.VALOR,
					CODEMPLEADO = item.CODEMPLEADO,
					DTF = item.DTF,
					FECHAREPORTE = item.FECHAREPORTE,
					FECHAPAGOINTERES = item.FECHAPAGOINTERES,
					CODESTADOPAGOCESANTIA = item.CODESTADOPAGOCESANTIA,
					TIPOCUENTA = item.TIPOCUENTA,
					CODBANCO = item.CODBANCO,
					NUMCUENTA = item.NUMCUENTA,
					CODCRONOGRAMA = item.CODCRONOGRAMA,
					RESPUESTAPAGO = item.RESPUESTAPAGO,
					OBSERVACIONES = null,
					USUARIOCREACION = null,
					FECHACREACION = null,
					USUARIOMODIFICACION = null,
					FECHAMODIFICACION = null
				}));
			}

			return cesantias;
		}

		public async Task<List<PagoCesantiaExt_MCL>> SeleccionarPagosCesantiasExternas(decimal codEmpleado)
		{
			return await _prestacionEconomicaBD.SeleccionarPagosCesantiasExternas(codEmpleado);
		}

		public async Task<List<InformacionNovedades>> CargarNovedades(decimal codTipoDocumento, string numeroDocumento)
		{
			return await _prestacionEconomicaBD.CargarNovedades(codTipoDocumento, numeroDocumento);
		}

		public async Task<List<InformacionEmbargo>> CargarEmbargos(decimal codTipoDocumento, string numeroDocumento)
		{
			return await _prestacionEconomicaBD.CargarEmbargos(codTipoDocumento, numeroDocumento);
		}

		public async Task<Prestacion_M> ObtenerPrestacionAsync(decimal codPrestacion)
		{
			return await _prestacionEconomicaBD.ObtenerPrestacionAsync(codPrestacion);
		}

		public List<PagoCesantia_MCL> ObtenerPagoCesantia(decimal codEmpleado)
		{
			return _prestacionEconomicaBD.ObtenerPagoCesantia(codEmpleado);
		}

		public List<InfoEmpleadosMultiEntidad> ObtenerEmpleadoPrescripcion(decimal codEntidad, decimal codEmpleado, DateTime fecha, List<PagoCesantia_MCL> pagoCesantia)
		{
			return _prestacionEconomicaBD.ObtenerEmpleadoPrescripcion(codEntidad, codEmpleado, fecha, pagoCesantia);
		}

		public async Task<AfiliacionFondo_MFM> ObtenerAfiliacionFondo(decimal codEmpleado)
		{
			return await _prestacionEconomicaBD.ObtenerAfiliacionFondo(codEmpleado);
		}

		public List<ValoresCesantias_M> SeleccionarValoresCesantiasLista(decimal codEmpleado, int periodo, List<EmpleadoPrescripcion_MPE> listPrescripciones, List<VinculacionIntCesantias> vinculaciones, List<PagoCesantia_MCL> pagosCesantia, List<ValoresCesantias_MPE> valoresCesantia)
		{
			return _prestacionEconomicaBD.SeleccionarValoresCesantiasLista(codEmpleado, periodo, listPrescripciones, vinculaciones, pagosCesantia, valoresCesantia);
		}

		public async Task<List<InformacionEmbargos>> ObtenerEmbargosXNumDocumento(string numDocumento)
		{
			return await _prestacionEconomicaBD.ObtenerEmbargosXNumDocumento(numDocumento);
		}

	}
}
