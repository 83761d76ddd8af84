/*
 * Wraps the process database context with Entity Framework and opens Dapper connections through
 * the motor's FM connection string for alert count queries. It finds active processes that are
 * due, moves their next run date forward, and builds dashboard percentages per state for benefits
 * and news records. It recomputes per-user alert counts from SQL fragments stored on each alert,
 * and reads them back per user. It also writes log rows, updates indicator data and looks up alias
 * number details.
 */
using FendaNo.BD.Contexto;
using FendaNo.Comun;
using FendaNo.Modelo.AH;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.PE;
using Dapper;
using FendaNo.Modelo;
using Microsoft.EntityFrameworkCore;
using static Dapper.SqlMapper;

namespace FendaNo.BD.FM
{
    public class ProcesoBD
	{
		private readonly ProcesoContexto _contexto;
		private readonly Motor _motor;

		public ProcesoBD(ProcesoContexto contexto, Motor motor)
		{
			this._contexto = contexto;
			this._motor = motor;
		}

		#region Selecciones
		/// <summary>
		/// A process is due when it is active ("S") and its next run date is either unset or at or
		/// before the given date, so a process that has never been scheduled is always returned.
		/// </summary>
		public async Task<List<Proceso_MFM>> SeleccionarProcesoXFecha(DateTime fecha)
		{

			var lista = await _contexto.Proceso_MFM
				.Where(x => x.ACTIVO == "S" && (!x.FECHAPROXIMAEJECUCION.HasValue || x.FECHAPROXIMAEJECUCION.Value <= fecha))
				.ToListAsync();

			return lista;
		}

		#endregion

		#region Acciones
		public async Task ActualizarFechaProximaEjecucion(decimal codProceso)
		{
			var modelo = await _contexto.Proceso_MFM.FirstOrDefaultAsync(x => x.CODPROCESO == codProceso);
			// The next run is set to now plus MINUTOSPROXIMAEJECUCION converted to whole minutes.
			// For example, 30 gives a run 30 minutes after this call, and the last run is stamped
			// with the current time.
			modelo.FECHAPROXIMAEJECUCION = DateTime.Now.AddMinutes(Convert.ToInt32(modelo.MINUTOSPROXIMAEJECUCION));
			modelo.FECHAULTIMAEJECUCION = DateTime.Now;
			await _contexto.SaveChangesAsync();
		}

		#endregion

		#region Dashboard

		/// <summary>
		/// Benefits marked as migrated are left out. Grouping runs in memory after every matching
		/// row has been loaded.
		/// </summary>
		public async Task<List<PrestacionXEstado_M>> ObtenerPrestacionXEstadoAsync()
		{
			var query = from pe in _contexto.PrestacionEconomica_MPE
						join ep in _contexto.EstadoPrestacion_MPE on pe.CODESTADOPRESTACION equals ep.CODESTADOPRESTACION
						where pe.ESMIGRACION == null || pe.ESMIGRACION == "N"
						select new
						{
							CODESTADOPRESTACION = pe.CODESTADOPRESTACION,
							ESTADOPRESTACION = ep.ESTADOPRESTACION
						};

			var listaTotal = await query.ToListAsync();

			if (listaTotal != null && listaTotal.Count > 0)
			{
				// Cantidad is an integer percentage that is truncated. For example, 3 of 7 rows
				// gives 300 / 7 = 42, so the percentages may add up to less than 100.
				var lista = listaTotal.GroupBy(x => new { x.CODESTADOPRESTACION, x.ESTADOPRESTACION })
						.Select(x => new PrestacionXEstado_M
						{
							CodEstadoPrestacion = x.Key.CODESTADOPRESTACION,
							EstadoPrestacion = x.Key.ESTADOPRESTACION,
							CantidadRegistros = x.Count(),
							Cantidad = x.Count() * 100 / listaTotal.Count
						})
						.ToList();

				return lista;
			}

			return new List<PrestacionXEstado_M>();
		}

		/// <summary>
		/// Works the same way as the benefit breakdown, but with no migration filter, so every news
		/// record joined to its state is counted.
		/// </summary>
		public async Task<List<NovedadXEstado_M>> ObtenerNovedadXEstadoAsync()
		{
			var query = from n in _contexto.Novedad_MFM
						join en in _contexto.EstadoNovedad_MFM on n.CODESTADONOVEDAD equals en.CODESTADONOVEDAD
						select new
						{
							CODESTADONOVEDAD = n.CODESTADONOVEDAD,
							ESTADONOVEDAD = en.ESTADONOVEDAD
						};

			var listaTotal = await query.ToListAsync();

			if (listaTotal != null && listaTotal.Count > 0)
			{
				var lista = listaTotal.GroupBy(x => new { x.CODESTADONOVEDAD, x.ESTADONOVEDAD })
						.Select(x => new NovedadXEstado_M
						{
							CodEstadoNovedad = x.Key.CODESTADONOVEDAD,
							EstadoNovedad = x.Key.ESTADONOVEDAD,
							CantidadRegistros = x.Count(),
							Cantidad = x.Count() * 100 / listaTotal.Count
						})
						.ToList();

				return lista;
			}

			return new List<NovedadXEstado_M>();
		}

		#endregion	

		#region Alertas
		public async Task CargarAlertas()
		{
			using var dapperBD = new DapperBD(_motor, _motor.CadenaConexionFM);
			var bdComun = new BDComun(_motor.Settings);

			var alertas = await _contexto.Alerta2_MFM
				.Where(a => a.ACTIVA == "S")
				.ToListAsync();

			foreach (var alerta in alertas)
			{
				// The query is built from the alert's stored CAMPOFROM and CAMPOWHERE text, which
				// must hold a FROM clause and an optional WHERE clause. The CANTIDADREGISTROS
				// alias maps the count onto the view model.
				string query = $@"SELECT COUNT(1) CANTIDADREGISTROS {alerta.CAMPOFROM} {alerta.CAMPOWHERE}";

				var modelo = await dapperBD.SeleccionarRegistro<Alerta2ViewModel>(query);

				// A user who has several roles linked to the same alert is returned once per role.
				// The later calls only update the same user row again.
				var usuarios = await _contexto.AlertaRol2_MFM
					.Join(_contexto.RolUsuario_MH, ar => ar.ROL, ru => ru.ROL, (ar, ru) => new { ar, ru })
					.Where(x => x.ar.CODALERTA == alerta.CODALERTA)
					.Select(x => x.ru)
					.ToListAsync();

				foreach (var usuario in usuarios)
				{
					await EditarAlertaUsuario(alerta.CODALERTA, usuario.USUARIO, modelo.CantidadRegistros);
				}
			}
		}

		/// <summary>
		/// Inserts or updates the user's alert row when the count is positive, and deletes it when
		/// the count is zero or less. As a result, users keep rows only for alerts that have
		/// pending records.
		/// </summary>
		private async Task EditarAlertaUsuario(decimal codAlerta, string usuario, decimal cantidadRegistros)
		{
			var modelo = await _contexto.AlertaUsuario_MFM.FirstOrDefaultAsync(x => x.CODALERTA == codAlerta && x.USUARIO == usuario);

			if (cantidadRegistros > 0)
			{
				if (modelo == null)
				{
					modelo = new AlertaUsuario_MFM()
					{
						CODALERTA = codAlerta,
						USUARIO = usuario,
						CANTIDADREGISTROS = cantidadRegistros,
						FECHAACTUALIZACION = DateTime.Now
					};

					await _contexto.AlertaUsuario_MFM.AddAsync(modelo);
					await _contexto.SaveChangesAsync();
				}
				else
				{
					modelo.CANTIDADREGISTROS = cantidadRegistros;
					modelo.FECHAACTUALIZACION = DateTime.Now;
					await _contexto.SaveChangesAsync();
				}
			}
			else
			{
				if (modelo != null)
				{
					_contexto.AlertaUsuario_MFM.Remove(modelo);
					await _contexto.SaveChangesAsync();
				}
			}
		}

		public async Task<List<Alerta2ViewModel>> ObtenerAlertasXUsuario(string usuario)
		{
			using var dapperBD = new DapperBD(_motor, _motor.CadenaConexionFM);
			var bdComun = new BDComun(_motor.Settings);

			var alertas = await SeleccionarAlertasXUsuario(usuario);

			var lista = new List<Alerta2ViewModel>();

			foreach (var item in alertas)
			{
				// Single quotes in the alert name are doubled so it stays a valid SQL string
				// literal. The code is formatted "#0", with no decimals, before ConvertToNumber.
				string query = $@"SELECT {bdComun.ConvertToNumber(item.CODALERTA.ToString("#0"))} CODALERTA, '{item.ALERTA?.Replace("'", "''")}' ALERTA, COUNT(1) CANTIDAD {item.CAMPOFROM} {item.CAMPOWHERE}";

				var modelo = await dapperBD.SeleccionarRegistro<Alerta2ViewModel>(query);

				lista.Add(modelo);
			}

			return lista;
		}

		/// <summary>
		/// Alerts are joined through the user's alert rows with no ACTIVA filter, so an alert that
		/// has since been deactivated is still returned while its user row exists.
		/// </summary>
		public async Task<List<Alerta2_MFM>> SeleccionarAlertasXUsuario(string usuario)
		{

			var lista = await _contexto.AlertaUsuario_MFM
				 .Join(_contexto.Alerta2_MFM, au => au.CODALERTA, a => a.CODALERTA, (au, a) => new { au, a })
				 .Where(x => x.au.USUARIO == usuario)
				 .Select(x => x.a)
				 .ToListAsync();

			return lista;
		}



		#endregion

		#region Log
		public async Task InsertarLog(Log_MFM modelo)
		{
			decimal? consecutivo = 1;

			if (await _contexto.Log_MFM.AnyAsync())
			{
				// The next ID is the current maximum plus one, or 1 when the table is empty. For
				// example, a maximum of 41 gives 42.
				consecutivo = await _contexto.Log_MFM.MaxAsync(x => x.ID) + 1;
			}

			modelo.ID = (decimal)consecutivo;

			await _contexto.AddAsync(modelo);
			await _contexto.SaveChangesAsync();
		}
        #endregion

        #region Indicadores
		public async Task ActualizarIndicador(decimal codIndicador, string datos)
		{
			var modelo = await _contexto.Indicador_MFM.FirstOrDefaultAsync(x => x.CODINDICADOR == codIndicador);

			// An unknown indicator code is ignored and nothing is saved.
			if (modelo != null) 
			{
				modelo.DATOS = datos;
				modelo.FECHAACTUALIZACION = DateTime.Now;
				await _contexto.SaveChangesAsync();
			}
		}

		#endregion

		#region Operaciones Ethos

		#region Alias Numero

		public AliasNumeroDet_MFM SeleccionarAliasNumeroDet(string codAliasNumero, string codEntrada)
		{
			// Returns null when no detail matches both the alias code and the entry code.
			var modelo = _contexto.AliasNumeroDet_MFM.FirstOrDefault(x => x.CODALIASNUMERO == codAliasNumero && x.CODENTRADA == codEntrada);

			return modelo;
		}

		#endregion

		#endregion
	}
}
