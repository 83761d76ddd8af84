/*
 * Validates a structure model and reads structures, dependencies and positions through
 * EstructuraBD, DependenciaBD and CargoDependenciaBD, each built on the shared Motor and mostly
 * disposed in a using block. BuscarUltimaDependencia computes the next zero-padded child code
 * under a parent. The search methods turn a JSON rule tree or a plain text into ParametroConsulta
 * conditions and run each condition. They merge the results so no CODDEPENDENCIA repeats, then
 * climb CODPADRE links through PrepararPadres so matches come back with their ancestors. The paged
 * variants slice the rows in memory and add parents back after paging.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EvbeLio.EO.BD;
using EvbeLio.EO.Modelo;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Linq;
namespace EOProceso 
{
	public class EstructuraPrc : EVROLIN.HG.Proceso.BasePrc
	{
		public const string sCodObligatorioActoAdm = "EOEstructura";
		public const string sObligatorioCodAlterno = "EOCodAlterno";
		public const string sCodObligatorioActoAdmDep = "EODependencia";
		public EstructuraPrc(Motor MotorBD) : base(MotorBD)
		{
		}

		/// <summary>
		/// Returns true only when no message was set. A negative PRESUPUESTO throws before any
		/// field is checked. The keys in EtiquetaObligatorios act only as on/off flags, and their
		/// values are ignored.
		/// </summary>
		public bool ValidacionCampos(Estructura_MEO model)
		{
			string msg = "";
			bool pObligatorioActoAdm, pObligatorioCodAlterno;
			pObligatorioActoAdm = model.EtiquetaObligatorios.TryGetValue("ObligatorioActoAdm", out _);
			pObligatorioCodAlterno = model.EtiquetaObligatorios.TryGetValue("ObligatorioCodAlterno", out _);
			// Reading .Value here means the model must carry an initial date before any check
			// runs.
			DateTime pFechaIni = model.FECHAINICIAL.Value;
			if (model.PRESUPUESTO < 0)
				throw new ApplicationException("El presupuesto no es valido");
			// The else-if chain keeps only the first failing field. The message text decides only
			// the boolean result and is never returned.
			if (model.CODESTRUCTURA == "") msg = "El codigo no es Valido";
			else if (pObligatorioActoAdm && model.CODACTOADMINISTRATIVO.ToString() == "") msg = "El acto administrativo no es valido";
			else if (pObligatorioActoAdm && model.FECHAACTOADMINISTRATIVO.ToString() == "") msg = "Fecha Acto Administrativo no es valida";
			else if (pObligatorioActoAdm && model.NUMEROACTOADMINISTRATIVO == "") msg = "Numero Acto Administrativo no es valido";
			else if (model.DESCRIPCION == "") msg = "La descripcion no es Valida";
			else if (!Validar.EsNumero(model.PRESUPUESTO.ToString())) msg = "El presupuesto no es valido";
			else if (!Validar.EsFecha(pFechaIni.ToShortDateString())) msg = "la Fecha Inicial no es Valida";
			else if (model.FECHAFIN.ToString() != "") if (!Validar.EsFecha(model.FECHAFIN.ToString())) msg = "la Fecha final no es Valida";
			// This check sits outside the chain, so a missing alternate code fails validation even
			// when every earlier field passed.
			if (pObligatorioCodAlterno && model.CODALTERNO == "")
				msg = "Se requiere Código Alterno";
			return msg == "";
		}

		/// <summary>
		/// Only the first row's ACTIVA value counts, and only an exact, case-sensitive "S" means
		/// active. The result must hold at least one row, because data[0] on an empty list throws.
		/// </summary>
		public bool EstaActivo(string CodDependencia)
		{
			using (EstructuraBD objDep = new EstructuraBD(Motor))
			{
				DataTable dtDatosEst = objDep.EstaActivo(CodDependencia);
				List<string> data = dtDatosEst.Rows.Cast<DataRow>().Select(x => x.Field<string>("ACTIVA")).ToList();
				string datoEstado = data[0];
				if (!string.IsNullOrWhiteSpace(datoEstado))
				{
					if (datoEstado.Equals("S"))
					{
						return true;
					}
					else
					{
						return false;
					}
				}
				else
				{
					return false;
				}
			}
		}

		/// <summary>
		/// Returns the filter command built by the data layer for the caller to execute.
		/// </summary>
		public IDbCommand CargarFiltro(string CodigoDependecia, string Descripcion, int Nivel, string EstadoEstructura)
		{
			EstructuraBD objDep = new EstructuraBD(Motor);
			return objDep.CargarFiltroDependencia(CodigoDependecia, Descripcion, Nivel, EstadoEstructura);
		}

		public IDbCommand CargarFiltroCargo(string CodigoDependecia)
		{
			// A blank or whitespace-only code is rejected before any data-layer object is created.
			if (string.IsNullOrWhiteSpace(CodigoDependecia))
				throw new ApplicationException("Debe ingresar un dato válido");
			EstructuraBD objEst = new EstructuraBD(Motor);
			return objEst.CargarFiltroCargo(CodigoDependecia);
		}

		public DataTable DataEstructura(string sCodigo)
		{
			DataTable ddata;
			using (EstructuraBD objest = new EstructuraBD(Motor))
			{
				// Seleccionar fills DataSourceEstructura. The table is taken before the using
				// block disposes objest.
				objest.Seleccionar(sCodigo);
				ddata = objest.DataSourceEstructura;
			}
			return ddata;
		}

		public DataTable DataDepencencia(string sCodigo)
		{
			DataTable ddata;
			string coldatos, coltipo;
			using (DependenciaBD objdep = new DependenciaBD(Motor))
			{
				// After Seleccionar, DataSource holds the rows for the given code, and that table
				// is returned.
				objdep.Seleccionar(sCodigo);
				ddata = objdep.DataSource;
				coldatos = string.Join(", ", ddata.Columns.Cast<DataColumn>().Select(col => col.ColumnName));
				coltipo = string.Join(", ", ddata.Columns.Cast<DataColumn>().Select(col => col.DataType.Name.ToLower() + " " + col.ColumnName.ToUpper()));
			}
			return ddata;
		}

		public DataTable DataEstructuras()
		{
			using (EstructuraBD objest = new EstructuraBD(Motor))
			{
				return objest.DataEstructura(null);
			}
		}

		public decimal EstructuraArbol(decimal dCodArbol, decimal dNivel)
		{
			// Reads the Longitud column of ARBOLFORMATODET_TH for one tree and level, defaulting
			// to 0 when no row matches. That length is the width passed as ancho to
			// BuscarUltimaDependencia.
			return (decimal)Motor.LeerEscalar("Longitud", "ARBOLFORMATODET_TH", string.Format("CODARBOLFORMATO={0} AND NIVEL={1}", dCodArbol, dNivel), 0m);
		}

		public string BuscarUltimaDependencia(string codPadre, decimal ancho)
		{
			// A width of zero means the level has no code segment, so an empty suffix is returned.
			if (ancho == 0)
				return "";
			else
			{
				// The query takes the last ancho characters of every child code under codPadre,
				// converts them to numbers, and takes MAX, using 0 when there are none. It adds 1
				// and left-pads with '0' to ancho. For example, with ancho 3 and children 01001
				// and 01007, the suffixes are 1 and 7, so the result is "008". Quotes in codPadre
				// are doubled.
				string sql =
					"SELECT " +
					Motor.Sql.LPad(Motor.Sql.SiNulo("MAX(" +
													Motor.Sql.ConvNumber(
														Motor.Sql.SubStr1(
															"CODDEPENDENCIA", Motor.Sql.Length1("CODDEPENDENCIA") + " - " + ancho + " + 1", ancho.ToString()))
													+ ")", "0") + " + 1", ancho.ToString(), "'0'") + " FROM DEPENDENCIA_TEO WHERE CODPADRE = '" + (codPadre ?? "").Replace("'", "''") + "'";
				var codigo = Motor.LeerEscalar(sql, "");

				// Fallback when the scalar comes back empty: ancho - 1 zeros followed by "1", so
				// ancho 3 gives "001". Only the suffix is returned, not the full code.
				if (codigo == null || string.IsNullOrEmpty(codigo.ToString()))
					return new string('0', (int)ancho - 1) + "1";
				else
					return codigo.ToString();
			}
		}

		public ResDataGen DataDependenciaxEstructuras(string sCodEstructura, decimal dPagina, decimal ItemsxPagina)
		{
			int primerNivel = 1;
			ResDataGen objRes = new ResDataGen();
			using (EstructuraBD obj = new EstructuraBD(Motor))
			{
				// registros is the total dependency count for the structure, not the size of this
				// page.
				objRes.registros = obj.CantidadDependencias(sCodEstructura);
				objRes.Estado = EsEstructuraActiva(sCodEstructura);

				DataTable dtDatos = obj.DataDependencias(sCodEstructura, dPagina, ItemsxPagina);

				if (dtDatos.Rows.Count > 0)
				{
					// On pages after the first, if the first row has a level of at least 1, its
					// ancestors are added so the page keeps its tree context.
					if (dPagina > 1 && (decimal?)dtDatos.Rows[0]["NIVEL"] >= primerNivel)
						dtDatos = PrepararPadres(dtDatos, sCodEstructura, dtDatos.Rows[0]["CODPADRE"].ToString());
				}

				objRes.data = dtDatos;
			}
			return objRes;
		}

		public ResDataGen DependenciasRaiz(string sCodEstructura)
		{
			ResDataGen objRes = new ResDataGen();
			using (EstructuraBD obj = new EstructuraBD(Motor))
			{
				// As in the paged query, registros counts every dependency of the structure, while
				// data holds only the root rows.
				objRes.registros = obj.CantidadDependencias(sCodEstructura);
				objRes.Estado = EsEstructuraActiva(sCodEstructura);
				DataTable dtDatos = obj.DataRaiz(sCodEstructura);
				objRes.data = dtDatos;
			}
			return objRes;
		}

		public ResDataGen DependenciasHijas(string sCodEstructura, string sCodPadre)
		{
			ResDataGen objRes = new ResDataGen();
			using (EstructuraBD obj = new EstructuraBD(Motor))
			{
				DataTable dtDatos = obj.DataDependenciasHijas(sCodEstructura, sCodPadre);
				// Here registros is just the number of children returned for sCodPadre.
				objRes.registros = dtDatos.Rows.Count;
				objRes.Estado = EsEstructuraActiva(sCodEstructura);
				objRes.data = dtDatos;
			}
			return objRes;
		}

		public DataTable DataDependencias(string CodEstructura, string ParentId = null, int? Nivel = null)
		{
			using (EstructuraBD obj = new EstructuraBD(Motor))
			{
				// ParentId and Nivel are optional narrowing filters passed straight to the data
				// layer.
				return obj.DataDependencias(CodEstructura, ParentId, Nivel);
			}
		}

		public DataTable DataCargo(string CodDependencia, string sCodCargoEmpresa, decimal Consecutivo)
		{
			DataTable ddata = new DataTable();
			string coldatos;

			using (CargoDependenciaBD objest = new CargoDependenciaBD(Motor))
			{
				// The row is selected by dependency, company position code and consecutive number.
				objest.Seleccionar(CodDependencia, sCodCargoEmpresa, Consecutivo);
				ddata = objest.DataSource;
				coldatos = string.Join(", ", ddata.Columns.Cast<DataColumn>().Select(col => col.DataType.Name.ToLower() + " " + col.ColumnName.ToUpper()));
			}
			return ddata;
		}

		public bool EsEstructuraActiva(string CodEstructura)
		{
			using (EstructuraBD obj = new EstructuraBD(Motor))
			{
				return obj.EsEstructuraActiva(CodEstructura);
			}
		}

		public DataTable ListDataCargo(string CodDependencia)
		{
			using (EstructuraBD obj = new EstructuraBD(Motor))
			{
				return obj.DataCargos(CodDependencia);
			}
		}

		/*Proceso para buscar regiatros de las dependencias*/
		private DataTable CopiarDatosTabla(DataTable DatosTabla, DataTable temp)
		{
			// Caso 1: temp es null o está vacío, retornamos DatosTabla sin cambios
			if (temp == null || temp.Rows.Count == 0)
				return DatosTabla;

			// Caso 2: DatosTabla es null o está vacío, retornamos una copia de temp
			if (DatosTabla == null || DatosTabla.Rows.Count == 0)
				return temp.Copy();

			// Caso 3: Ambas tablas tienen datos, copiamos las filas que no existen en DatosTabla
			HashSet<string> existentes = new HashSet<string>(
				DatosTabla.AsEnumerable()
						  .Select(r => r.Field<string>("CODDEPENDENCIA"))
						  .Where(c => !string.IsNullOrWhiteSpace(c))
						  .Select(c => c.Trim()),
				StringComparer.OrdinalIgnoreCase
			);

			// A row from temp is added only when its trimmed code is not already present, compared
			// case-insensitively. For example, an existing "A01 " blocks a temp row "a01". Blank
			// codes are skipped.
			foreach (DataRow fila in temp.Rows)
			{
				string codDependencia = fila.Field<string>("CODDEPENDENCIA");
				if (string.IsNullOrWhiteSpace(codDependencia))
					continue;

				codDependencia = codDependencia.Trim();

				if (existentes.Contains(codDependencia))
					continue;

				// ImportRow copies into DatosTabla's own schema. In this case the same instance is
				// changed and returned, while case 2 returns a new copy, so callers must keep the
				// returned table.
				DatosTabla.ImportRow(fila);
				// Adding each imported code also drops repeats that occur within temp itself.
				existentes.Add(codDependencia);
			}
			return DatosTabla;
		}

		public ResDataGen BuscarDatos_old(string CodEstructura, string reglas, bool esReglas, decimal dPagina, decimal ItemsxPagina)
		{
			int primerNivel = 1;
			ResDataGen objRes = new ResDataGen();
			string sReglas = reglas;
			DataTable dtDatos = new DataTable();

			List<DbParameter> sParam = new List<DbParameter>();
			List<ParametroConsulta> ProcesoData = new List<ParametroConsulta>();
			if (esReglas)
			{
				// Each top-level entry of the rule tree becomes one ParametroConsulta tagged "G"
				// for a nested group or "R" for a single rule.
				QueryRuleGroup rootGroup = Newtonsoft.Json.JsonConvert.DeserializeObject<QueryRuleGroup>(reglas); ;

				foreach (Newtonsoft.Json.Linq.JObject item in rootGroup.Rules)
				{
					var _r = ProcesarWhere(item);
					string cond = _r.condicion;
					List<DbParameter> param = _r.parametros;
					string esGrupo = _r.esgrupo;
					ProcesoData.Add(new ParametroConsulta() { Condition = cond, parametros = param, Esgrupo = esGrupo });
				}

				int _con = 0;
				DataRow _ultRegistro = null;
				foreach (ParametroConsulta data in ProcesoData)
				{
					var _grupo = new List<ParametroConsulta>();
					_grupo.Add(data);
					// Looks ahead one entry to see whether the next item is a group.
					bool _esgrupo = (_con + 1 < ProcesoData.Count) ? ProcesoData[_con + 1].Esgrupo == "G" : false;
					DataTable _dataGrupo = new DataTable();
					// A single plain rule goes straight to procesodatapage, which also expands the
					// children of its deepest level.
					if (ProcesoData.Count == 1 && !_esgrupo)
					{
						_dataGrupo = procesodatapage(CodEstructura, reglas, esReglas, dPagina, ItemsxPagina, _grupo);
					}
					else
					{
						using (EstructuraBD obje = new EstructuraBD(Motor))
						{
							if (data.Esgrupo == "G")
							{
								if (_ultRegistro != null)
								{
									// A group that follows a result is limited to descendants of
									// the last row found, matched by CODPADRE prefix. Every "AND"
									// in its condition text becomes "OR". _grupo[0] is the same
									// object as data, so the entry in ProcesoData changes too.
									_grupo[0].Condition = "(CODPADRE like '" + _ultRegistro.Field<string>("CODDEPENDENCIA") + "%') AND (" + data.Condition.Replace("AND", "OR") + ")";
								}
							}

							// Only a final non-group entry gets child expansion. Every other entry
							// is queried directly with paging values.
							if (!(data.Esgrupo == "G") && (ProcesoData.Count == _con + 1))
								_dataGrupo = procesodatapage(CodEstructura, reglas, esReglas, dPagina, ItemsxPagina, _grupo);
							else
								_dataGrupo = obje.BusquedaDependencias(CodEstructura, _grupo, dPagina, ItemsxPagina, esReglas);
							// Remembers the last row so the next group can be limited to that
							// row's subtree.
							_ultRegistro = _dataGrupo.AsEnumerable().LastOrDefault();
						}
					}

					if (dtDatos.Rows.Count > 0)
						CopiarDatosTabla(dtDatos, _dataGrupo);
					else
						dtDatos = _dataGrupo.Copy();
					_con++;
				}
			}
			else
			{
				dtDatos = procesodatapage(CodEstructura, reglas, esReglas, dPagina, ItemsxPagina, ProcesoData);
			}

			/*Proceso para buscar registros de padres en los ultimos niveles*/
			var padres = dtDatos.AsEnumerable().Where(f => f.Field<decimal>("NIVEL") <= 7 && f.Field<string>("ESGRUPO") == "S").ToList();
			// registros holds the total before in-memory paging.
			objRes.registros = dtDatos.Rows.Count;
			// Rows to skip are (page - 1) * size, so page 3 with 20 items skips 40 and takes 20.
			int cantidad = Convert.ToInt32(((dPagina - 1) * ItemsxPagina));
			var _filas = dtDatos.AsEnumerable().Skip(cantidad).Take(Convert.ToInt32(ItemsxPagina)).ToList();
			// CopyToDataTable throws on an empty sequence, so a page past the last row does not
			// produce an empty table.
			dtDatos = _filas.CopyToDataTable();
			DataTable dtconfiltro = dtDatos.Copy();
			// padres was collected before paging, and only from group rows at level 7 or less. On
			// later pages those parents are appended again, and their ancestor chains are
			// resolved.
			foreach (DataRow padre in padres)
			{
				if (dPagina > 1)
					dtDatos.ImportRow(padre);

				if (padre.Field<decimal>("NIVEL") >= primerNivel && padre.Field<string>("ESGRUPO") == "S")
					dtDatos = PrepararPadres(dtDatos, CodEstructura, padre.Field<string>("CODPADRE"));
			}
			objRes.data = dtDatos;
			// When everything fits on one page, the reported count becomes the final row count,
			// including added ancestors.
			if (objRes.registros <= ItemsxPagina)
				objRes.registros = dtDatos.Rows.Count;
			return objRes;
		}

		private DataTable procesodatapage(string CodEstructura, string reglas, bool esReglas,
			decimal dPagina, decimal ItemsxPagina, List<ParametroConsulta> ProcesoData)
		{
			DataTable _data = new DataTable();
			List<DbParameter> sParam = new List<DbParameter>();
			string sReglas = reglas;

			// A null placeholder is added to sParam.
			sParam.Add(null);
			// A plain-text search becomes a case-insensitive containment test on DEPENDENCIA, with
			// quotes doubled.
			if (!esReglas)
				ProcesoData.Add(new ParametroConsulta() { Condition = "(LOWER(DEPENDENCIA) like '%" + sReglas.ToLower().Trim().Replace("'", "''") + "%')", parametros = sParam });
			using (EstructuraBD obje = new EstructuraBD(Motor))
			{
				_data = obje.BusquedaDependencias(CodEstructura, ProcesoData, dPagina, ItemsxPagina, esReglas);
			}

			// Clearing the lists also empties the list the caller passed in, because it is the
			// same instance.
			sParam.Clear();
			ProcesoData.Clear();

			// Picks the rows at the deepest NIVEL present. On an empty result there are no rows,
			// so no child queries run.
			var _dataNivel = _data.AsEnumerable().Where(f => f.Field<decimal>("NIVEL") == _data.AsEnumerable().Max(r => r.Field<decimal>("NIVEL"))).ToList();
			foreach (DataRow data in _dataNivel)
			{
				// sParam and ProcesoData are reset for each row, so each query only receives
				// the condition for its own row.
				sParam = new List<DbParameter>();
				ProcesoData = new List<ParametroConsulta>();
				sParam.Add(null);
				ProcesoData.Add(new ParametroConsulta() { Condition = "(CODPADRE like '" + data.Field<string>("CODDEPENDENCIA") + "%')", parametros = sParam });
				using (EstructuraBD obje = new EstructuraBD(Motor))
				{
					DataTable hijos = obje.BusquedaDependencias(CodEstructura, ProcesoData, dPagina, ItemsxPagina, esReglas);
					foreach (DataRow hijo in hijos.Rows)
					{
						// Children whose CODPADRE starts with a deepest-level code are appended to
						// the same table, without duplicate checks.
						_data.ImportRow(hijo);
					}
				}
			}
			return _data;
		}

		private (string condicion, List<DbParameter> parametros, string esgrupo) ProcesarWhere(Newtonsoft.Json.Linq.JObject item)
		{
			List<DbParameter> param = new List<DbParameter>();
			QueryRuleGroup rootGroup = new QueryRuleGroup();
			string cond = "";
			string esGrupo = "";
			param = new List<DbParameter>();

			// A JSON item that carries its own "rules" array is treated as a nested group.
			// Anything else is read as a single rule.
			if (item?["rules"] != null)
			{
				rootGroup = item.ToObject<QueryRuleGroup>();
				// Motor.Sql.Concat() supplies the concatenation operator for the engine, and
				// generated parameters are appended to param.
				cond = QueryBuilderSqlGenerator.GenerarWhereClause(rootGroup, Motor.Sql.Concat(), param);
				esGrupo = "G";
			}
			else
			{
				QueryRule rule = item.ToObject<QueryRule>();
				cond = QueryBuilderSqlGenerator.ProcesarRegla(rule, Motor.Sql.Concat(), param);
				esGrupo = "R";
			}
			return (cond, param, esGrupo);
		}


		/// <summary>
		/// Climbs from sCodPadre toward the root, treating the first returned row as that code's
		/// record. Each record not already in data is added. For a chain 010203 → 0102 → 01, it
		/// stops when CODPADRE is empty or nothing is returned.
		/// </summary>
		private DataTable PrepararPadres(DataTable data, string sCodEstructura, string sCodPadre)
		{
			using (EstructuraBD obj = new EstructuraBD(Motor))
			{
				string codPadre = sCodPadre;
				bool termino = false;
				DataTable dtDatos = new DataTable();
				while (!termino)
				{
					dtDatos = obj.DataDependencias(sCodEstructura, codPadre);
					if (dtDatos.Rows.Count > 0)
					{
						DataRow row = dtDatos.Rows[0];
						if (!string.IsNullOrEmpty(codPadre))
							if (!data.AsEnumerable().Any(row => row.Field<string>("CODDEPENDENCIA") == codPadre))
								data.ImportRow(dtDatos.Rows[0]);

						codPadre = row.Field<string>("CODPADRE");
						termino = string.IsNullOrEmpty(codPadre);
					}
					else
						termino = true;
				}
				// Sorts by the first column and returns a new table. The table passed in has still
				// been changed by the imports.
				DataTable sorted = data.AsEnumerable().OrderBy(row => row[0]).CopyToDataTable();
				return sorted;
			}
		}
		#region CONSULTA AVANZADA 
		private List<ParametroConsulta> GenerarReglasBusqueda(string sReglas, bool bEsReglas)
		{
			List<ParametroConsulta> ProcesoData = new List<ParametroConsulta>();
			if (bEsReglas)
			{
				// Same decomposition as the rule branch of BuscarDatos_old: one ParametroConsulta
				// per top-level rule or group.
				QueryRuleGroup rootGroup = Newtonsoft.Json.JsonConvert.DeserializeObject<QueryRuleGroup>(sReglas); ;

				foreach (Newtonsoft.Json.Linq.JObject item in rootGroup.Rules)
				{
					var _r = ProcesarWhere(item);
					string cond = _r.condicion;
					List<DbParameter> param = _r.parametros;
					string esGrupo = _r.esgrupo;
					ProcesoData.Add(new ParametroConsulta() { Condition = cond, parametros = param, Esgrupo = esGrupo });
				}
			}
			else
			{
				// Plain text is passed as parameter p0, lowercased and trimmed, so " Ventas "
				// matches any DEPENDENCIA containing "ventas" in any case.
				var param = new List<DbParameter>
					{
						new SqlParameter{ ParameterName = "p0", Value = sReglas.ToLower().Trim(), DbType = System.Data.DbType.String },
					};
				// The parameter prefix is ':' on Oracle and '@' on other engines, matching the
				// placeholder name.
				ProcesoData.Add(new ParametroConsulta() { Condition = $"(LOWER(DEPENDENCIA) LIKE '%' {Motor.Sql.Concat()} LOWER({(Motor.Certificado.TipoBD == EnumTipoBD.Oracle ? ':' : '@')}p0) {Motor.Sql.Concat()} '%')", parametros = param, Esgrupo = "R" });
			}
			return ProcesoData;
		}

		/*Corrección Incidente ID 208975, se va recorriendo por cada grupo y va copiandolo a la tabla temporal donde se almacenan los resultados*/
		public ResDataGen BuscarDatos(string CodEstructura, string reglas, bool esReglas, decimal dPagina, decimal ItemsxPagina)
		{
			// Each top-level entry is queried on its own, and the results are joined as a union
			// without duplicate codes.
			List<ParametroConsulta> GruposProceso = GenerarReglasBusqueda(reglas, esReglas);
			DataTable DataTemporal = new DataTable();
			using (EstructuraBD obje = new EstructuraBD(Motor))
			{
				foreach (var It in GruposProceso)
				{
					var DtFiltroGrupo = obje.BusquedaDependencias(CodEstructura, [It]);

					if (DtFiltroGrupo.Rows.Count > 0)
						DataTemporal = CopiarDatosTabla(DataTemporal, DtFiltroGrupo);
				}
			}

			/*Proceso para buscar registros de los padres de los registros encontrados en la busqueda*/
			if (DataTemporal.Rows.Count == 0)
				return new ResDataGen { registros = 0, data = DataTemporal };

			/*Extraer los códigos de los registros encontrados y en las dependencias que hay registros de padres, se extraen sus códigos.*/
			var hashcodes = DataTemporal.AsEnumerable().Select(r => r.Field<string>("CODDEPENDENCIA").Trim()).ToHashSet();
			// Collects every non-empty parent code referenced by the found rows.
			var hashpadre = DataTemporal.AsEnumerable().Select(r => r.Field<string>("CODPADRE")).Where(p => !string.IsNullOrEmpty(p)).Select(p => p.Trim()).ToHashSet();
			// Parents referenced but not themselves in the results. Their chains still need
			// fetching so every match shows its ancestors.
			var codePadresFaltantes = hashpadre.Except(hashcodes).ToHashSet();
			/*Se compara, se verifica los registros faltantes y de los registros faltantes se extrae el codigo del padre, para traer todos los grupos superiores.*/
			foreach (var codePadreFaltante in codePadresFaltantes)
			{
				// Each chain is climbed separately. Ancestors already added by an earlier chain
				// are skipped by PrepararPadres' presence check.
				DataTemporal = PrepararPadres(DataTemporal, CodEstructura, codePadreFaltante);
			}
			/*Ordenamiento de los registros*/
			DataTable DataTemporalOrden = DataTemporal.AsEnumerable()
				.OrderBy(r => r.Field<string>("CODDEPENDENCIA"))
				.CopyToDataTable();

			/*Agregar la columna de la cantidad de hijos de cada registro*/
			DataTemporalOrden.Columns.Add("HIJOS", typeof(int));

			// HIJOS is filled with one CantidadHijos query per row, so n rows mean n extra round
			// trips.
			using (var obj = new EstructuraBD(Motor))
			{
				foreach (DataRow row in DataTemporalOrden.Rows)
				{
					string codigoDependencia = row.Field<string>("CODDEPENDENCIA");
					row["HIJOS"] = obj.CantidadHijos(codigoDependencia, CodEstructura);
				}
			}
			// registros equals the final row count, including the ancestors that were added. No
			// paging is applied here.
			return new ResDataGen { registros = DataTemporalOrden.Rows.Count, data = DataTemporalOrden };
		}



		#region ProcesoNivel
		/// <summary>
		/// Finds codes that no row names as a parent, meaning rows whose children are absent from
		/// the set. It then fetches every dependency whose CODPADRE starts with such a code and
		/// merges it. For example, rows 01 and 0101 (parent 01) leave 0101, which is expanded with
		/// CODPADRE LIKE '0101%'.
		/// </summary>
		private DataTable ProcesoDependencia(DataTable ddata, string CodEstructura)
		{
			HashSet<string> hashcodes = ddata.AsEnumerable().Where(r => r.Field<string>("CODDEPENDENCIA") != null).Select(r => r.Field<string>("CODDEPENDENCIA")?.Trim()).Where(c => !string.IsNullOrEmpty(c)).ToHashSet();
			HashSet<string> hashpadre = ddata.AsEnumerable().Where(r => r.Field<string>("CODPADRE") != null).Select(r => r.Field<string>("CODPADRE")?.Trim()).Where(c => !string.IsNullOrEmpty(c)).ToHashSet();

			var codePadresFaltantes = hashcodes.Except(hashpadre);
			var _filas = ddata.AsEnumerable().Where(f => f.Field<decimal>("NIVEL") == ddata.AsEnumerable().Max(r => r.Field<decimal>("NIVEL"))).ToList();
			DataTable dataprincipal = null;
			foreach (var codePadreFaltante in codePadresFaltantes)
			{
				List<DbParameter> sParam = new List<DbParameter>
				{
					new SqlParameter{ ParameterName = "p0", Value = codePadreFaltante.Trim(), DbType = System.Data.DbType.String },
				};
				List<ParametroConsulta> ProcesoData = new List<ParametroConsulta>()
					{
						new ParametroConsulta(){ Condition = $"(CODPADRE LIKE {(Motor.Certificado.TipoBD == EnumTipoBD.Oracle ? ':' : '@')}p0 {Motor.Sql.Concat()} '%')",
						parametros = sParam,
						Esgrupo = "R"
						}
					};

				using EstructuraBD obje = new EstructuraBD(Motor);
				// The using declaration disposes this EstructuraBD at the end of each loop pass.
				dataprincipal = obje.BusquedaDependencias(CodEstructura, ProcesoData);
				if (dataprincipal.Rows.Count > 0)
					ddata = CopiarDatosTabla(ddata, dataprincipal);
			}
			return ddata;
		}
		#endregion
		#endregion
	}
}
