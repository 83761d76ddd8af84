/*
 * Works with benefit records for employees: it links the latest PagoCesantia_MCL payment of each
 * entity to a benefit, lists ended employment links that still need an expiry record, reads
 * document templates through hand-built Oracle commands, and saves expiry records. Both listing
 * methods skip links already in EmpleadoPrescripcion_MPE, the table that
 * AgregarEmpleadoEntidadPrescripcion fills, so a caller that lists and then saves each result will
 * not get the same link again. Business days between two dates come from DiasHabiles, which the
 * listing methods call once for each later link they compare.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Oracle.ManagedDataAccess.Client;
using FendaNo.Comun;
using System.Net.Http;
using Newtonsoft.Json;
using FendaNo.Modelo;
using System.Security;
using System.Security.Cryptography;
using Microsoft.EntityFrameworkCore;
using Oracle.EntityFrameworkCore.Metadata;
using System.Reflection.Emit;
using FendaNo.Modelo.PE.PEParticular;
using System.Net.Http.Headers;
using FendaNo.Modelo.PE;
using static FendaNo.Modelo.PE.PrestacionEconomica_MPE;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.EntityFrameworkCore.ChangeTracking;

namespace FendaNo.BD.PE
{
	public partial class PrestacionEconomicaBD : BaseBD
	{
		/// <summary>
		/// Links a benefit to the most recent payment of each entity for this employee.
		/// Value-type-1 payments up to the given period are loaded and reduced to the latest period
		/// for each CODENTIDAD. Each remaining payment is then inserted into
		/// PE_SOLICITUD_ULTIMO_PAGO. Nothing is inserted when the employee has no such payment.
		/// </summary>
		public async Task CrearDetalleSolicitudUltimoPagoCesantia(decimal codPrestacionEconomica, decimal codEmpleado, decimal periodo, decimal codEntidad)
		{
			// Loaded into memory so the grouping below runs on the client; payments with a PERIODO
			// after the requested period are already excluded here.
			var pagos = await _contexto.PagoCesantia_MCL
					.Where(x => x.CODEMPLEADO == codEmpleado &&
							x.CODTIPOVALORCESANTIA == 1 &&
							periodo >= x.PERIODO).ToListAsync();
			// For each entity, keeps every row whose PERIODO equals that entity's maximum, so two
			// payments sharing the top period both survive. Example: periods 5 and 7 at one entity
			// with periodo 8 keep only the row for 7.
			var pagoCesantias = from pc in pagos
								group pc by pc.CODENTIDAD into grupo
								let maxPeriodo = grupo.Max(p => p.PERIODO)
								from pcMax in grupo
								where pcMax.PERIODO == maxPeriodo && maxPeriodo <= periodo
								select pcMax;
			// The join runs in memory because the employee set is enumerated first. It yields one
			// element for each paid (state 2) value-type-1 payment of the employee at codEntidad.
			// Each element carries the distinct entities found in pagos.
			var empleadoEntidades = (from e in _contexto.Empleado_MPE.AsEnumerable()
										   join pc in _contexto.PagoCesantia_MCL on e equals pc.EMPLEADO
										   where (
													pc.CODENTIDAD == codEntidad &&
													e.CODEMPLEADO == codEmpleado && pc.CODTIPOVALORCESANTIA == 1 && pc.CODESTADOPAGOCESANTIA == 2
													)
										   select new { EMPLEADO = e, ENTIDAD = (from pcsc in pagos where pcsc.CODEMPLEADO == e.CODEMPLEADO select pcsc.CODENTIDAD).Distinct().ToList() }).ToList();

			foreach(var item in pagoCesantias.ToList())
			{
				// Each ENTIDAD list holds every entity in pagos, and every item comes from pagos,
				// so the insert happens exactly when empleadoEntidades is non-empty. The doubled
				// braces leave {0} and {1} in the text, and ExecuteSqlRawAsync binds them as
				// parameters; only the schema name is spliced in. Each insert runs at once as its
				// own command.
				if(empleadoEntidades.Select(a => a.ENTIDAD)
				.FirstOrDefault(x => x.Contains(item.CODENTIDAD) != false) != null)
					await _contexto.Database.ExecuteSqlRawAsync($"INSERT INTO {_contextoEsquemaPersona}.PE_SOLICITUD_ULTIMO_PAGO (CODPRESTACIONECONOMICA,CODPAGOCESANTIA) VALUES ({{0}},{{1}})", codPrestacionEconomica, item.CODPAGOCESANTIA);
			}
			await _contexto.SaveChangesAsync();
		}

		/// <summary>
		/// Lists, for all employees with a qualifying tramite-type-1 benefit, each ended link that
		/// has no expiry record and was not followed by a new link at the same entity. Unlike the
		/// per-employee version, links at other entities never count as a continuation here.
		/// </summary>
		public List<PrescripcionGenerada_VM> ListarVinculacionesActivas()
		{
			// meses is the offset passed to AddMonths to get FECHAPRESCRIPCION from the cut date.
			// The cut date is the first benefit date returned for the employee, or the retirement
			// date when there is none.
			int meses = 1;
			// After the database query is materialized, a link is also dropped in memory when a
			// same-entity link starting on or after its retirement lies within this many business
			// days. That check makes one DiasHabiles call for each such later link.
			int dias = 11;
			// When the benefit date is chosen, a date equal to fechaDefault counts as missing. The
			// order is the NURF date, then the request date, then the creation date, so a NURF
			// date equal to the default falls through to the request date.
			DateTime fechaDefault = new DateTime(2000, 01, 01);
			// These benefit type codes filter the employee, the ended link and the projected
			// benefits. Each of the three uses has to see the same list.
			List<decimal> tiposPrestacion = new List<decimal>() { 9, 10, 14, 15, 17, 18, 21, 22, 23, 24, 25, 26, 27, 28, 29 };
			// This part runs as one database query. It keeps links with RETIROFECHA set and drops
			// those already in EmpleadoPrescripcion_MPE. It also drops any link followed by
			// another link at the same entity that starts on or after the retirement date, however
			// many days later.
			return _contexto.Empleado_MPE.Include(e => e.EmpleadoEntidadActiva)
				.Where(x => x.PrestacionEconomica.Any(y => y.CODTIPOTRAMITE == 1 && tiposPrestacion.Contains((decimal)y.CODTIPOPRESTACION)))
				.SelectMany(e => e.EmpleadoEntidadActiva, (e, v) => new { e, v })
				.Where(x => x.v.RETIROFECHA != null && _contexto.PrestacionEconomica_MPE.Any(z => z.EMPLEADO == x.e && tiposPrestacion.Contains(z.CODTIPOPRESTACION) && z.CODTIPOTRAMITE == 1))
				.Where(x =>
					!_contexto.EmpleadoPrescripcion_MPE.Any(a => a.CODEMPLEADO == x.e.CODEMPLEADO && a.NUMVINCULACION == x.v.NUMVINCULACION && a.CODENTIDAD == x.v.CODENTIDAD) &&
					!_contexto.EmpleadoEntidadActiva.Any(v2 => v2.CODEMPLEADO == x.v.CODEMPLEADO && v2.CODENTIDAD == x.v.CODENTIDAD && v2.NUMVINCULACION != x.v.NUMVINCULACION && v2.FECHAINGRESOEMPRESA >= x.v.RETIROFECHA))
				.Select(e => new
				{
					CODEMPLEADO = e.e.CODEMPLEADO,
					v = e.v,
					PE = _contexto.PrestacionEconomica_MPE
					.Where(a => a.CODEMPLEADO == e.v.CODEMPLEADO && a.CODTIPOTRAMITE == 1 && tiposPrestacion.Contains((decimal)a.CODTIPOPRESTACION))
					.Select(a => new
					{
						CODEMPLEADO = a.CODEMPLEADO,
						CODPRESTACIONECONOMICA = a.CODPRESTACIONECONOMICA,
						DA = ((a.FECHANURF != null && a.FECHANURF != fechaDefault) ? a.FECHANURF : ((a.FECHASOLICITUD != null && a.FECHASOLICITUD != fechaDefault) ? a.FECHASOLICITUD : a.FECHACREACION))
					}).ToList()
				})
				.ToList()
				.Where(x =>
					!_contexto.EmpleadoEntidadActiva.Where(v2 => v2.CODEMPLEADO == x.v.CODEMPLEADO && v2.CODENTIDAD == x.v.CODENTIDAD && v2.FECHAINGRESOEMPRESA >= x.v.RETIROFECHA).ToList().Any(v2 => DiasHabiles((decimal)x.v.CODCALENDARIO, x.v.RETIROFECHA, v2.FECHAINGRESOEMPRESA) <= dias)
				)
					.Select(x => new PrescripcionGenerada_VM
					{
						CODEMPLEADO = x.v.CODEMPLEADO.Value,
						NUMVINCULACION = x.v.NUMVINCULACION,
						CODENTIDAD = x.v.CODENTIDAD.Value,
						FECHACORTE = x.PE.FirstOrDefault() == null ? (DateTime)x.v.RETIROFECHA.Value : (DateTime)x.PE.FirstOrDefault().DA,
						FECHAPRESCRIPCION = AddMonths((x.PE.FirstOrDefault() == null ? (DateTime)x.v.RETIROFECHA.Value : (DateTime)x.PE.FirstOrDefault().DA), meses)
					})
						.ToList();
		}

		/// <summary>
		/// Per-employee variant that works fully in memory. It returns one unsaved
		/// EmpleadoPrescripcion_MPE for each pairing of an ended, unrecorded link with a qualifying
		/// benefit. A later link at any entity within the business-day limit removes the ended
		/// link.
		/// </summary>
		public List<EmpleadoPrescripcion_MPE> ListarVinculacionesActivasForEmployee(decimal CodEmpleado)
		{
			int meses = 1;
			int dias = 11;
			DateTime fechaDefault = new DateTime(2000, 01, 01);
			List<decimal> tiposPrestacion = new List<decimal>() { 9, 10, 14, 15, 17, 18, 21, 22, 23, 24, 25, 26, 27, 28, 29 };

			// Only ended links that have no expiry record are loaded. The continuation check below
			// compares against every link of the employee.
			var vinculaciones = _contexto.EmpleadoEntidadActiva
				.Where(v => v.CODEMPLEADO == CodEmpleado && v.RETIROFECHA != null &&
					!_contexto.EmpleadoPrescripcion_MPE.Any(a => a.CODEMPLEADO == v.CODEMPLEADO && a.NUMVINCULACION == v.NUMVINCULACION && a.CODENTIDAD == v.CODENTIDAD))
				.ToList();

			// Every link of the employee, ended or not, kept as candidates for the continuation
			// check.
			var todasVinculaciones = _contexto.EmpleadoEntidadActiva.Where(v => v.CODEMPLEADO == CodEmpleado).ToList();

			// AsEnumerable pulls the benefit rows before the CODEMPLEADO filter, so that filter
			// runs in memory. The date is chosen as in ListarVinculacionesActivas: NURF date, then
			// request date, then creation date, skipping values equal to fechaDefault.
			var prestaciones = from pes in _contexto.PrestacionEconomica_MPE.AsEnumerable().Where(x => x.CODEMPLEADO == CodEmpleado)
							   where tiposPrestacion.Contains(pes.CODTIPOPRESTACION) && pes.CODTIPOTRAMITE == 1
							   select new
							   {
								   CODEMPLEADO = pes.CODEMPLEADO,
								   CODPRESTACIONECONOMICA = pes.CODPRESTACIONECONOMICA,
								   FECHASOLICITUD = (pes.FECHANURF.HasValue && pes.FECHANURF.Value != fechaDefault) ? pes.FECHANURF.Value : ((pes.FECHASOLICITUD.HasValue && pes.FECHASOLICITUD.Value != fechaDefault) ? pes.FECHASOLICITUD.Value : pes.FECHACREACION)
							   };

			// Left join: a link yields one row for each qualifying benefit, or a single row cut at
			// the retirement date when there is none. Example: two qualifying benefits give two
			// rows for the same link, each with its own FECHACORTE. CODCALENDARIO must be set, or
			// .Value throws.
			return (from v in vinculaciones
					join pe in prestaciones on v.CODEMPLEADO.Value equals pe.CODEMPLEADO into prestacionesVinculacion
					from pe in prestacionesVinculacion.DefaultIfEmpty()
					where !todasVinculaciones.Any(v2 => v2.CODEMPLEADO == v.CODEMPLEADO &&
						((v2.CODENTIDAD == v.CODENTIDAD && v2.NUMVINCULACION != v.NUMVINCULACION) || v2.CODENTIDAD != v.CODENTIDAD) &&
						v2.FECHAINGRESOEMPRESA >= (v.RETIROFECHA ?? DateTime.MinValue) &&
						DiasHabiles(v.CODCALENDARIO.Value, v.RETIROFECHA, v2.FECHAINGRESOEMPRESA) <= dias)
					select new EmpleadoPrescripcion_MPE
					{
						// FECHAPRESCRIPCION is the cut date passed to AddMonths together with
						// meses, which is 1.
						CODEMPLEADO = v.CODEMPLEADO.Value,
						NUMVINCULACION = v.NUMVINCULACION,
						CODENTIDAD = v.CODENTIDAD.Value,
						FECHACORTE = pe == null ? v.RETIROFECHA.Value : pe.FECHASOLICITUD,
						FECHAPRESCRIPCION = AddMonths(pe == null ? v.RETIROFECHA.Value : pe.FECHASOLICITUD, meses)
					})
					.ToList();
		}
		
		/// <summary>
		/// Reads one template row from PE_MAESTRODOCUMENTO, joined to the row its TIPODOCUMENTO
		/// points to; that row's NOMBRE becomes TIPODOCUMENTONOMBRE. Returns null when no row
		/// matches. Null columns become 0 or an empty string.
		/// </summary>
		public PEMaestroDocumento_M ObtenerMaestroDocumento(int codDocumento)
		{
			try
			{
				// The interpolation holes are split by type below. Strings, such as the schema
				// name, go into the text as they are, and other values become bind parameters.
				// Here the holes are schema, schema and codDocumento, so the text gets :p2 and one
				// parameter named p2.
				FormattableString sql = $@"
				SELECT 
				MD.CODDOCUMENTO,
				MD.CODFORMATO,
				MD.NOMBRE AS NOMBREDOC,
				MD.URLREPORTE,
				MD.FASE,
				MD.TIPODOCUMENTO,
				MD.ADJUNTO,
				MD.FIRMA,
				MD.ESTADO,
				MD.ENTIDAD,
				MD.CONTENIDOHTML,
				MD.CODTIPOTRAMITE,
				MD.NOMBREPRIMERFIRMANTE,
				MD.CARGOPRIMERFIRMANTE,
				MD.NOMBRESEGUNDOFIRMANTE,
				MD.CARGOSEGUNDOFIRMANTE,
				MD.NOMBRERESSALVEID,
				MD.CARGORESSALVEID,
				MD.ENCABEZADO,
				MD2.NOMBRE AS TIPODOCUMENTONOMBRE
				 FROM {_contextoEsquemaPersona}.PE_MAESTRODOCUMENTO MD
				 INNER JOIN {_contextoEsquemaPersona}.PE_MAESTRODOCUMENTO MD2
				 ON md.TIPODOCUMENTO = md2.CODDOCUMENTO WHERE MD.CODDOCUMENTO = {codDocumento} order by MD.CODFORMATO DESC";
				var contexto = this._contexto;
				{
					PEMaestroDocumento_M result = null;
					using (var cmd = contexto.Database.GetDbConnection().CreateCommand())
					{
						var argumentos = sql.GetArguments();
						#pragma warning disable EF1002
						// Placeholder numbers follow the hole index, so the parameter names
						// created in the loop below must use the same index.
						cmd.CommandText = string.Format(sql.Format, argumentos.Select((a, i) => a is string ? a : (object)(":p" + i)).ToArray());
						#pragma warning restore EF1002
						for (int i = 0; i < argumentos.Length; i++)
						{
							if (argumentos[i] is string) continue;
							var parametro = cmd.CreateParameter();
							parametro.ParameterName = "p" + i;
							parametro.Value = argumentos[i];
							cmd.Parameters.Add(parametro);
						}
						// The command comes straight from the context's DbConnection, so the
						// connection is opened here and closed once reading ends.
						contexto.Database.OpenConnection();
						using (var reader = cmd.ExecuteReader())
						{
							// Only the first row is read. Because of ORDER BY CODFORMATO DESC,
							// that is the row with the highest CODFORMATO when several match.
							while (reader.Read())
							{
								result = new PEMaestroDocumento_M
								{
									CODDOCUMENTO = reader.IsDBNull(reader.GetOrdinal("CODDOCUMENTO")) ? 0 : reader.GetInt32(reader.GetOrdinal("CODDOCUMENTO")),
									CODFORMATO = reader.IsDBNull(reader.GetOrdinal("CODFORMATO")) ? 0 : reader.GetInt32(reader.GetOrdinal("CODFORMATO")),
									NOMBREDOC = reader.IsDBNull(reader.GetOrdinal("NOMBREDOC")) ? "" : reader.GetString(reader.GetOrdinal("NOMBREDOC")),
									URLREPORTE = reader.IsDBNull(reader.GetOrdinal("URLREPORTE")) ? "" : reader.GetString(reader.GetOrdinal("URLREPORTE")),
									FASE = reader.IsDBNull(reader.GetOrdinal("FASE")) ? "" : reader.GetString(reader.GetOrdinal("FASE")),
									TIPODOCUMENTO = reader.IsDBNull(reader.GetOrdinal("TIPODOCUMENTO")) ? 0 : reader.GetInt32(reader.GetOrdinal("TIPODOCUMENTO")),
									TIPODOCUMENTONOMBRE = reader.IsDBNull(reader.GetOrdinal("TIPODOCUMENTONOMBRE")) ? "" : reader.GetString(reader.GetOrdinal("TIPODOCUMENTONOMBRE")),
									CODTIPOTRAMITE = reader.IsDBNull(reader.GetOrdinal("CODTIPOTRAMITE")) ? 0 : reader.GetInt32(reader.GetOrdinal("CODTIPOTRAMITE")),
									ADJUNTO = reader.IsDBNull(reader.GetOrdinal("ADJUNTO")) ? "" : reader.GetString(reader.GetOrdinal("ADJUNTO")),
									FIRMA = reader.IsDBNull(reader.GetOrdinal("FIRMA")) ? "" : reader.GetString(reader.GetOrdinal("FIRMA")),
									ESTADO = reader.IsDBNull(reader.GetOrdinal("ESTADO")) ? "" : reader.GetString(reader.GetOrdinal("ESTADO")),
									ENTIDAD = reader.IsDBNull(reader.GetOrdinal("ENTIDAD")) ? "" : reader.GetString(reader.GetOrdinal("ENTIDAD")),
									CONTENIDOHTML = reader.IsDBNull(reader.GetOrdinal("CONTENIDOHTML")) ? "" : reader.GetString(reader.GetOrdinal("CONTENIDOHTML")),
									NOMBREPRIMERFIRMANTE = reader.IsDBNull(reader.GetOrdinal("NOMBREPRIMERFIRMANTE")) ? "" : reader.GetString(reader.GetOrdinal("NOMBREPRIMERFIRMANTE")),
									CARGOPRIMERFIRMANTE = reader.IsDBNull(reader.GetOrdinal("CARGOPRIMERFIRMANTE")) ? "" : reader.GetString(reader.GetOrdinal("CARGOPRIMERFIRMANTE")),
									NOMBRESEGUNDOFIRMANTE = reader.IsDBNull(reader.GetOrdinal("NOMBRESEGUNDOFIRMANTE")) ? "" : reader.GetString(reader.GetOrdinal("NOMBRESEGUNDOFIRMANTE")),
									CARGOSEGUNDOFIRMANTE = reader.IsDBNull(reader.GetOrdinal("CARGOSEGUNDOFIRMANTE")) ? "" : reader.GetString(reader.GetOrdinal("CARGOSEGUNDOFIRMANTE")),
									NOMBRERESSALVEID = reader.IsDBNull(reader.GetOrdinal("NOMBRERESSALVEID")) ? "" : reader.GetString(reader.GetOrdinal("NOMBRERESSALVEID")),
									CARGORESSALVEID = reader.IsDBNull(reader.GetOrdinal("CARGORESSALVEID")) ? "" : reader.GetString(reader.GetOrdinal("CARGORESSALVEID")),
									ENCABEZADO = reader.IsDBNull(reader.GetOrdinal("ENCABEZADO")) ? "" : reader.GetString(reader.GetOrdinal("ENCABEZADO")),
								};
								break;
							}
						}
						contexto.Database.CloseConnection();
					}
					return result;
				}

			} catch(Exception ex)
			{
				throw ex;
			}
		}
		
		/// <summary>
		/// Lists the documents to prepare for one benefit: first the benefit's own template, then
		/// the phase '2' templates reached through its opening result and causal links. Those
		/// templates must match the benefit's type and tramite type.
		/// </summary>
		public List<PEMaestroDocumento_M> ListarElaboraDocumento(int codPrestacion)
		{
			try
			{
				// The first branch sets ORDENFIRMA to -1, so its row sorts after any document with
				// a higher order. It also sets CARGO and NOMBREFIRMANTE to a single space, so they
				// come back as a space, not empty. UNION drops duplicate rows across both
				// branches. codPrestacion fills holes 3 and 12, so parameters p3 and p12 carry the
				// same value.
				FormattableString sql = $@"
                SELECT
                P.CODPRESTACIONECONOMICA,
                MD2.NOMBRE AS NOMBTIPODOC,
                MD.NOMBRE AS NOMBREDOC,
                - 1 AS ORDENFIRMA,
				' ' AS CARGO,
				' ' AS NOMBREFIRMANTE
                FROM
                {_contextoEsquemaPersona}.PE_PRESTACIONECONOMICA P INNER JOIN
                {_contextoEsquemaPersona}.PE_MAESTRODOCUMENTO MD ON p.CODDOCUMENTO = md.CODFORMATO
				INNER JOIN {_contextoEsquemaPersona}.PE_MAESTRODOCUMENTO MD2 ON md.TIPODOCUMENTO = md2.CODDOCUMENTO
				WHERE P.CODPRESTACIONECONOMICA = {codPrestacion}
	
				UNION
	
				SELECT
				PR.CODPRESTACIONECONOMICA,
				MD2.NOMBRE AS NOMBTIPODOC,
				MD.NOMBRE AS NOMBREDOC,
				MD.ORDENFIRMA,
				MD.CARGO,
				MD.NOMBREFIRMANTE
				FROM
				{_contextoEsquemaPersona}.PE_PRESTACIONECONOMICA P INNER JOIN
				{_contextoEsquemaPersona}.PE_TIPOPRESTACION PP ON p.TIPOPRESTACION = pp.CODIGO INNER JOIN
				{_contextoEsquemaPersona}.PE_APERTURAPRESTACION AP ON p.CODPRESTACIONECONOMICA = ap.CODPRESTACIONECONOMICA INNER JOIN
				{_contextoEsquemaPersona}.PE_RESULTADOPRESTACION R ON ap.CODRESULTADOPRESTACION= r.CODRESULTADOPRESTACION INNER JOIN
				{_contextoEsquemaPersona}.PE_RESULTADOPRESTACIONCAUSAL RP ON r.CODRESULTADOPRESTACION= rp.CODRESULTADOPRESTACION	INNER JOIN  {_contextoEsquemaPersona}.PE_PRESTACIONRESULCAUSAL PR ON
				rp.CODPRESTACIONRESULTADOCAUSAL = pr.CODPRESTACIONRESULTADOCAUSAL INNER JOIN
				{_contextoEsquemaPersona}.PE_MAESTRODOCUMENTO MD ON md.TIPODOCUMENTO = pr.CODTIPODOCUMENTO AND pp.CODIGO = md.TIPOPRESTACION INNER JOIN
				{_contextoEsquemaPersona}.PE_MAESTRODOCUMENTO MD2 ON md.TIPODOCUMENTO = md2.CODDOCUMENTO
				WHERE P.CODPRESTACIONECONOMICA = {codPrestacion}
				AND md.CODTIPOTRAMITE = p.CODTIPOTRAMITE
				AND md.FASE = '2'
				ORDER BY ORDENFIRMA DESC";

				var contexto = this._contexto;
				{
					var result = new List<PEMaestroDocumento_M>();
					using (var cmd = contexto.Database.GetDbConnection().CreateCommand())
					{
						var argumentos = sql.GetArguments();
						#pragma warning disable EF1002
						cmd.CommandText = string.Format(sql.Format, argumentos.Select((a, i) => a is string ? a : (object)(":p" + i)).ToArray());
						#pragma warning restore EF1002
						for (int i = 0; i < argumentos.Length; i++)
						{
							if (argumentos[i] is string) continue;
							var parametro = cmd.CreateParameter();
							parametro.ParameterName = "p" + i;
							parametro.Value = argumentos[i];
							cmd.Parameters.Add(parametro);
						}
						contexto.Database.OpenConnection();
						using (var reader = cmd.ExecuteReader())
						{
							while (reader.Read())
							{
								// ORDENFIRMA is read with GetValue and ToString because the query
								// yields a number and the model field is a string; -1 arrives as
								// "-1".
								result.Add(new PEMaestroDocumento_M
								{
									CODPRESTACIONECONOMICA = reader.IsDBNull(reader.GetOrdinal("CODPRESTACIONECONOMICA"))
									? 0
									: reader.GetInt32(reader.GetOrdinal("CODPRESTACIONECONOMICA")),

									NOMBTIPODOC = reader.IsDBNull(reader.GetOrdinal("NOMBTIPODOC"))
									? ""
									: reader.GetString(reader.GetOrdinal("NOMBTIPODOC")),

									NOMBREDOC = reader.IsDBNull(reader.GetOrdinal("NOMBREDOC"))
									? ""
									: reader.GetString(reader.GetOrdinal("NOMBREDOC")),

									ORDENFIRMA = reader.IsDBNull(reader.GetOrdinal("ORDENFIRMA"))
									? ""
									: reader.GetValue(reader.GetOrdinal("ORDENFIRMA")).ToString(),

									CARGO = reader.IsDBNull(reader.GetOrdinal("CARGO"))
									? ""
									: reader.GetString(reader.GetOrdinal("CARGO")),

									NOMBREFIRMANTE = reader.IsDBNull(reader.GetOrdinal("NOMBREFIRMANTE"))
									? ""
									: reader.GetString(reader.GetOrdinal("NOMBREFIRMANTE")),

								});
							}
						}
						contexto.Database.CloseConnection();
					}
					return result;
				}

			} catch(Exception ex)
			{
				throw ex;
			}
		}
		/// <summary>
		/// Returns the first value DiasHabilesPEN yields for the calendar and date range, or 0 when
		/// it yields nothing. Both listing methods treat 0 as within their 11-day limit.
		/// </summary>
		public decimal DiasHabiles(decimal codCalendario, DateTime? FechaI, DateTime? FechaF)
		{
			return _contexto.DiasHabilesPEN(codCalendario, FechaI, FechaF).FirstOrDefault();
		}

		/// <summary>
		/// Saves one expiry record for a link. Its key fields are the ones both listing methods
		/// check, so after saving, the link no longer appears in their results. SaveChangesAsync
		/// also writes any other pending changes in the context.
		/// </summary>
		public async Task AgregarEmpleadoEntidadPrescripcion(decimal codEmpleado, decimal numVinculacion, decimal codEntidad, DateTime fechaCorte, DateTime fechaPrescripcion)
		{
			EmpleadoPrescripcion_MPE entidad = new EmpleadoPrescripcion_MPE();
			entidad.CODEMPLEADO = codEmpleado;
			entidad.NUMVINCULACION = numVinculacion;
			entidad.CODENTIDAD = codEntidad;
			entidad.FECHACORTE = fechaCorte;
			entidad.FECHAPRESCRIPCION = fechaPrescripcion;
			_contexto.EmpleadoPrescripcion_MPE.Add(entidad);
			await _contexto.SaveChangesAsync();
		}
	}
}
