/*
 * Controller for an editor of stored SQL queries, which lists, creates, edits and deletes them
 * through GestorConsultaPrc. Each action opens its own GestorConsultaPrc over the shared Motor
 * inside a using block. Saving splits the submitted SQL into SELECT, FROM, WHERE, GROUP BY and
 * ORDER BY fragments, stores each separately and joins them back when the editor is loaded.
 * Partial-view actions feed the editor with table and column data, and private helpers cache the
 * module list and the parsing patterns in TempData. Outcomes are queued in Mensajes and shown with
 * MostrarMensajes before a view or redirect.
 */
#region [ using ]

using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.Web.Areas.HG.Models;
using EVROLIN.HG.Web.Controllers;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.Mvc;

#endregion
namespace EvbeLio.Web.Areas.HG.Controllers
{
	/// <summary>
	/// Query codes handled here carry the "DC" prefix, which is both the default module filter and
	/// the prefix forced on new codes.
	/// </summary>
	public class EditorConsultasController : HGBaseController
	{
		#region [ OnActionExecuting ]
		protected override void OnActionExecuting(ActionExecutingContext filterContext)
		{
			base.OnActionExecuting(filterContext);
			// Runs before every action of this controller, after the base class has done its own
			// setup.
			this.ConfigurarBotones(true, true, true, false, true);
		}

		#endregion

		#region [ Consulta ]

		/// <summary>
		/// Lista las consultas del módulo
		/// </summary>
		public ActionResult Filtro(string CodModulo, Boolean HG_Exportar = false)
		{
			// A missing or blank module code falls back to "DC", so the list always has a module
			// to filter on.
			if (String.IsNullOrWhiteSpace(CodModulo))
            {
                CodModulo = "DC";
            }

			using (GestorConsultaPrc Gestor = new GestorConsultaPrc(Motor))
			{
				return View(Gestor.Filtro(CodModulo));
			}
		}
		#endregion

		#region [ Crear ]

		/// <summary>
		/// Crear
		/// </summary>
		public ActionResult Crear()
		{
			return View();
		}
		/// <summary>
		/// Crear
		/// </summary>
		[HttpPost]
		[ValidateAntiForgeryToken]
		public ActionResult Crear(ConsultaModelo modelo)
		{
			string sMensaje = string.Empty;

			try
			{
				using (GestorConsultaPrc Gestor = new GestorConsultaPrc(Motor))
				{
					// The prefix check ignores case, so "ventas" becomes "DCventas" while
					// "dcVentas" is kept as typed.
					if (!modelo.CodConsulta.ToUpper().StartsWith("DC")) { modelo.CodConsulta = "DC" + modelo.CodConsulta; }
					// The final code is passed both as the first argument and as the ninth, so
					// both slots receive the same value.
					Gestor.InsertarConsulta(modelo.CodConsulta, modelo.Consulta, modelo.Descripcion, Motor.Certificado.Usuario, string.Empty, string.Empty, string.Empty, string.Empty, modelo.CodConsulta, 1, 5);
					sMensaje = "La consulta se creó correctamente.";
					Mensajes.Agregar(sMensaje, null, ExcepcionTipo.Info);
					// On success the user goes straight to the editor for the new code, and the
					// IDMM request value is carried along.
					return RedirectToAction("Editar", new { Id = modelo.CodConsulta, IDMM = Request.Params["IDMM"] });
				}
			}
			catch (ApplicationException ex)
			{
				// ApplicationException is reported as an Error message and any other exception as
				// a Sistema message, but both flows redisplay the form with the posted model.
				sMensaje = UtilHGPrc.EventoCatch(Motor, ex, "HG", "EditorConsultas");
				Mensajes.Agregar(sMensaje, null, ExcepcionTipo.Error);
			}
			catch (Exception ex)
			{
				sMensaje = UtilHGPrc.EventoCatch(Motor, ex, "HG", "EditorConsultas");
				Mensajes.Agregar(sMensaje, null, ExcepcionTipo.Sistema);
			}
			MostrarMensajes(Mensajes);
			return View(modelo);
		}
		#endregion

		#region [ Editar ]

		/// <summary>
		/// Editar
		/// </summary>
		public ActionResult Editar(string Id)
		{
			// Without an id there is nothing to load, so the request returns to the list for the
			// default "DC" module.
			if (string.IsNullOrWhiteSpace(Id))
			{
				return RedirectToAction("Filtro", new { CodModulo = "DC" });
			}

			using (GestorConsultaPrc Gestor = new GestorConsultaPrc(Motor))
			{
				CargarListas();
				CargarExpresionesRegulares();

				GestorConsultaDs.Consulta_TDCRow _Consulta = Gestor.Seleccionar(Id);
				// The fragments go to the view only when a row exists with both SELECT and FROM
				// text set. Otherwise the view receives the row, which may be null, with no SQL in
				// ViewBag.
				if (_Consulta != null && !_Consulta.IsTextoSelectNull() && !_Consulta.IsTextoFromNull())
				{
					string _TextoSelect = _Consulta.IsTextoSelectNull() ? string.Empty : _Consulta.TextoSelect;
					string _TextoFrom = _Consulta.IsTextoFromNull() ? string.Empty : _Consulta.TextoFrom;
					string _TextoWhere = _Consulta.IsTextoWhereNull() ? string.Empty : _Consulta.TextoWhere;
					string _TextoOrderBy = _Consulta.IsTextoOrderByNull() ? string.Empty : _Consulta.TextoOrderBy;
					string _TextoGroupBy = _Consulta.IsTextoGroupByNull() ? string.Empty : _Consulta.TextoGroupBy;
					ViewBag.sqlSelect = _TextoSelect;
					ViewBag.sqlFrom = _TextoFrom;
					ViewBag.sqlWhere = _TextoWhere;
					ViewBag.sqlOrderBy = _TextoOrderBy;
					ViewBag.sqlGroupBy = _TextoGroupBy;
					// Joins the fragments in SQL clause order, which is not the order in which
					// they are read above: GROUP BY comes before ORDER BY.
					ViewBag.Consulta = _TextoSelect + _TextoFrom + _TextoWhere + _TextoGroupBy + _TextoOrderBy;
				}
				return View("Consulta", _Consulta);
			}
		}
		/// <summary>
		/// Editar
		/// </summary>
		[HttpPost]
		[ValidateAntiForgeryToken]
		public ActionResult Editar(string CodConsulta, string Consulta, string Descripcion, string ConsultaSql)
		{
			string sMensaje = string.Empty;
			using (GestorConsultaPrc Gestor = new GestorConsultaPrc(Motor))
			{
				string _TextoSelect = string.Empty;
				string _TextoFrom = string.Empty;
				string _TextoWhere = string.Empty;
				string _TextoGroupBy = string.Empty;
				string _TextoOrderBy = string.Empty;
				string _textoTmp = string.Empty;

				// The submitted SQL is cut into clauses in turn, each keyword found as the first
				// case-insensitive occurrence in the remaining text. For example, "SELECT a.X FROM
				// T a WHERE a.Y = 1 ORDER BY a.X" gives "SELECT a.X ", then "FROM T a ", then
				// "WHERE a.Y = 1 ", then "ORDER BY a.X".
				if (ConsultaSql != null && ConsultaSql.ToUpper().Contains("FROM"))
				{
					_TextoSelect = DividirSql(ConsultaSql, "FROM")[0];
					// DividirSql drops the keyword itself, so it is added back in front of the
					// clause.
					_TextoFrom = "FROM" + DividirSql(ConsultaSql, "FROM")[1];
				}

				// WHERE is searched only in the text after FROM. With no FROM, _TextoFrom is empty
				// and every later clause stays empty.
				if (_TextoFrom.ToUpper().Contains("WHERE"))
				{
					_TextoWhere = "WHERE" + DividirSql(_TextoFrom, "WHERE")[1];
					_TextoFrom = DividirSql(_TextoFrom, "WHERE")[0];
				}

				// GROUP is searched in the last clause split so far, WHERE if present, else FROM,
				// and the text before it is written back into that clause.
				if (!String.IsNullOrEmpty(_TextoWhere))
				{
					_textoTmp = _TextoWhere;
				}
				else
				{
					_textoTmp = _TextoFrom;
				}
				
				if (_textoTmp.ToUpper().Contains("GROUP"))
				{
					if (!String.IsNullOrEmpty(_TextoWhere))
					{
						_TextoWhere = DividirSql(_textoTmp, "GROUP")[0];
					}
					else
					{
						_TextoFrom = DividirSql(_textoTmp, "GROUP")[0];
					}
					
					_TextoGroupBy = "GROUP" + DividirSql(_textoTmp, "GROUP")[1];
				}

				// ORDER is searched in the latest clause found in the order GROUP BY, WHERE, FROM.
				// The text before it stays in that clause and the rest becomes ORDER BY.
				if (!String.IsNullOrEmpty(_TextoGroupBy))
				{
					_textoTmp = _TextoGroupBy;
				}
				else if (!String.IsNullOrEmpty(_TextoWhere))
				{
					_textoTmp = _TextoWhere;
				}
				else if (!String.IsNullOrEmpty(_TextoFrom))
				{
					_textoTmp = _TextoFrom;
				}

				if (_textoTmp.ToUpper().Contains("ORDER"))
				{
					if (!String.IsNullOrEmpty(_TextoGroupBy))
					{
						_TextoGroupBy = DividirSql(_textoTmp, "ORDER")[0];
					}
					else if (!String.IsNullOrEmpty(_TextoWhere))
					{
						_TextoWhere = DividirSql(_textoTmp, "ORDER")[0];
					}
					else
					{
						_TextoFrom = DividirSql(_textoTmp, "ORDER")[0];
					}
					_TextoOrderBy = "ORDER" + DividirSql(_textoTmp, "ORDER")[1];
				}
				try
				{
					// The keyword check runs on the whole upper-cased text after splitting and
					// before either update. A match throws ApplicationException, which is reported
					// as an Error, and nothing is saved.
					if ((ConsultaSql != null) && (ConsultaSql.ToUpper().Contains("DELETE") || ConsultaSql.ToUpper().Contains("UPDATE") || ConsultaSql.ToUpper().Contains("INSERT") || ConsultaSql.ToUpper().Contains("ALTER") || ConsultaSql.ToUpper().Contains("CREATE") || ConsultaSql.ToUpper().Contains("DROP")))
					{
						throw new ApplicationException("La consulta contine sentencias no permitidas.");
					}
					// Both stores receive the same five fragments, and the second update also
					// takes the current entity from the certificate and the query name.
					Gestor.ActualizarConsulta(CodConsulta, CodConsulta, _TextoSelect, _TextoFrom, _TextoWhere, _TextoGroupBy, _TextoOrderBy);
					Gestor.ActualizarConsultaConexion(CodConsulta, Motor.Certificado.Entidad, Consulta, _TextoSelect, _TextoFrom, _TextoWhere, _TextoGroupBy, _TextoOrderBy);
					sMensaje = "La información se guardó correctamente";
					Mensajes.Agregar(sMensaje, null, ExcepcionTipo.Info);
				}
				catch (ApplicationException ex)
				{
					sMensaje = UtilHGPrc.EventoCatch(Motor, ex, "HG", "EditorConsultas");
					Mensajes.Agregar(sMensaje, null, ExcepcionTipo.Error);
				}
				catch (Exception ex)
				{
					sMensaje = UtilHGPrc.EventoCatch(Motor, ex, "HG", "EditorConsultas");
					Mensajes.Agregar(sMensaje, null, ExcepcionTipo.Sistema);
				}
				MostrarMensajes(Mensajes);
			}
			// Every outcome, success or error, ends with a redirect to the create form with module
			// "AH". The queued messages are shown there.
			return RedirectToAction("Crear", new { IDMM = Request.Params["IDMM"], CodModulo = "AH" });
		}

		/// <summary>
		/// Returns the text before and after the first case-insensitive match of the word, with the
		/// word itself dropped. Every caller first checks that the text contains the word.
		/// </summary>
		private static string[] DividirSql(string texto, string palabra)
		{
			int _pos = texto.IndexOf(palabra, StringComparison.OrdinalIgnoreCase);
			return new string[] { texto.Substring(0, _pos), texto.Substring(_pos + palabra.Length) };
		}
		#endregion

		#region [ Eliminar ]		
		/// <summary>
		/// Eliminar
		/// </summary>
		[HttpPost]
		[ValidateAntiForgeryToken]
		public ActionResult Eliminar(string Id)
		{
			// An HGA query value of "C", in any case, makes the action redirect to the list. Any
			// other value makes it answer with JSON for a script caller.
			Boolean _eliminarHG = (String.Compare(Request.QueryString["HGA"], "C", true) == 0);
			string sMensaje = string.Empty;
			int iTipo = 0;
			try
			{
				using (GestorConsultaPrc Gestor = new GestorConsultaPrc(Motor))
				{
					iTipo = (int)(ExcepcionTipo.Info);
					// The success message is set before the delete call. If that call throws, the
					// catch blocks replace both the message and its type.
					sMensaje = "La consulta ha sido eliminada correctamente.";
					Gestor.EliminarConsulta(Id, Id);
					Mensajes.Agregar(sMensaje, null, ExcepcionTipo.Info);
				}
			}
			catch (ApplicationException ex)
			{
				iTipo = (int)(ExcepcionTipo.Error);
				sMensaje = UtilHGPrc.EventoCatch(Motor, ex, "HG", "GestorConsultaUC");
				Mensajes.Agregar(sMensaje, null, ExcepcionTipo.Error);
			}
			catch (Exception ex)
			{
				iTipo = (int)(ExcepcionTipo.Sistema);
				sMensaje = UtilHGPrc.EventoCatch(Motor, ex, "HG", "GestorConsultaUC");
				Mensajes.Agregar(sMensaje, null, ExcepcionTipo.Sistema);
			}
			if (_eliminarHG)
			{
				MostrarMensajes(Mensajes);
				return RedirectToAction("Filtro", "EditorConsultas", new { IDMM = Request.Params["IDMM"] });
			}
			// operacion is "1" only when no exception was caught, and "0" otherwise.
			return Json(new { operacion = (iTipo == (int)(ExcepcionTipo.Info)) ? "1" : "0", mensaje = sMensaje });
		}
		#endregion

		#region [ DropDownList ]
		
		public PartialViewResult DropDownList(string Opcion, string Filtro, string NombreCampo, string ValorSeleccionado)
		{
			using (GestorConsultaPrc Gestor = new GestorConsultaPrc(Motor))
			{
				ViewBag.NombreCampo = NombreCampo;
				ViewBag.ValorSeleccionado = ValorSeleccionado;
				DataTable _tabla = null;
				// Only "Tablas" and "Campos" load data. ViewBag.Valor and ViewBag.Texto name the
				// DataTable columns the partial view reads for each option's value and label.
				switch (Opcion)
				{
					case "Tablas":
						ViewBag.Valor = "TABLA";
						ViewBag.Texto = "DESCRIPCION";
						_tabla = Gestor.FiltroTabla(Filtro);
						break;
					case "Campos":
						ViewBag.Valor = "NOMBRE";
						ViewBag.Texto = "NOMBRE";
						_tabla = Gestor.FiltroCampo(Filtro);
						break;
				}				
				
				return PartialView(_tabla.Rows);
			}
		}

		/// <summary>
		/// Campos de una tabla
		/// </summary>
		public PartialViewResult TablaCampos(string Id, string Tabla, string Alias, string Campo, string Funcion1, string Valor, string Funcion2, bool EsTemplate = false)
		{
			using (GestorConsultaPrc Gestor = new GestorConsultaPrc(Motor))
			{
				ViewBag.Alias = Alias;
				ViewBag.Tabla = Tabla;
				ViewBag.Campo = Campo;
				ViewBag.Funcion1 = Funcion1;
				ViewBag.Valor = Valor;
				ViewBag.Funcion2 = Funcion2;

				List<TablaCampoModelo> _tablaCampo = new List<TablaCampoModelo>();
				// Normally one model is built for each column FiltroCampo returns for the table.
				if (!EsTemplate)
				{
					GestorConsultaDs.TABLACAMPODataTable _tabla = Gestor.FiltroCampo(Tabla);
					foreach (GestorConsultaDs.TABLACAMPORow _registro in _tabla)
					{
						TablaCampoModelo _modelo = new TablaCampoModelo();
						_modelo.Tabla = Tabla;
						_modelo.Campo = _registro.NOMBRE;
						_modelo.Longitud = _registro.LONGITUD;
						_modelo.TipoDato = _registro.TIPO;
						_tablaCampo.Add(_modelo);
					}
				}
				else
				{
					// A template request skips the database and yields a single blank VARCHAR
					// column of length 500.
					TablaCampoModelo _modelo = new TablaCampoModelo();
					_modelo.Tabla = Tabla;
					_modelo.Campo = string.Empty;
					_modelo.Longitud = 500;
					_modelo.TipoDato = "VARCHAR";
					_tablaCampo.Add(_modelo);
				}
				ViewBag.Id = Id;
				return PartialView(_tablaCampo);
			}
		}

		/// <summary>
		/// Registro de una tabla de la consulta
		/// </summary>
		public PartialViewResult TablaRegistro(string Tabla, string Alias, string ContadorTabla, string Relacion)
		{
			CargarListas();
			// "0" matches the code of the "Seleccione..." placeholder that CargarListas adds, so
			// no module is chosen until a table is found.
			ViewBag.CodModuloTabla = "0";
			ViewBag.ContadorTabla = ContadorTabla;
			ViewBag.Relacion = Relacion;

			GestorConsultaDs.TABLA_TDCRow _tabla = null;
			if (!String.IsNullOrWhiteSpace(Tabla))
			{
				ViewBag.Alias = Alias;
				using (GestorConsultaPrc Gestor = new GestorConsultaPrc(Motor))
				{
					_tabla = Gestor.SeleccionarTabla(Tabla);
					if (_tabla != null)
					{
						ViewBag.CodModuloTabla = _tabla.MODULO;
					}
					else
					{
						// A named table that SeleccionarTabla does not return is flagged in
						// ViewBag.ErrorSeguridad, and the view receives a null row.
						ViewBag.ErrorSeguridad = true;
					}
				}
			}
			return PartialView(_tabla);
		}

		/// <summary>
		/// Relación entre tablas
		/// </summary>
		public PartialViewResult TablaRelacion()
		{			
			return PartialView();
		}

		#endregion

		#region [ CargarListas ]

		private void CargarListas()
		{
			using (GestorConsultaPrc Gestor = new GestorConsultaPrc(Motor))
			{
				GestorConsultaDs.MODULO_THDataTable _modulos = null;

				// A module table already held in TempData is reused, and the database is queried
				// only when none is stored.
				if (TempData["ListaModulos"] != null)
				{
					_modulos = TempData["ListaModulos"] as GestorConsultaDs.MODULO_THDataTable;
				}
				else
				{
					_modulos = Gestor.FiltroModulo();
					// A placeholder row with code "0" is inserted at position 0 so the drop-down
					// list opens on "Seleccione...".
					var _modulo = _modulos.NewMODULO_THRow();
					_modulo.CODMODULO = "0";
					_modulo.MODULO = "Seleccione...";
					_modulo.ACTIVO = "S";
					_modulo.LIC = "";
					_modulos.Rows.InsertAt(_modulo, 0);
					TempData["ListaModulos"] = _modulos;
				}
				ViewBag.Modulos = _modulos;
			}
		}

		private void CargarExpresionesRegulares()
		{
			// Each pattern is read from PATRON_TH by its CODPATRON key only when TempData does not
			// already hold it, and is stored under that same key. The pattern text given as the
			// last argument uses named groups such as Relacion, Tabla and Alias, which break the
			// stored SQL back into its parts.
			if (TempData["DCSQLTABLAS"] == null)
			{
				TempData["DCSQLTABLAS"] = Motor.LeerEscalar("EXPRESIONREGULAR", "PATRON_TH", "CODPATRON = 'DCSQLTABLAS'", "(?:FROM|(?<Relacion>INNER|LEFT|RIGHT))\\s+(?:JOIN)?\\s*(?<Tabla>\\w+)\\s+(?:AS)?\\s*(?<Alias>\\w+)?\\s*(?:WHERE|ORDER\\s+BY|GROUP\\s+BY)?");
			}

			if (TempData["DCSQLCAMPOSSELECT"] == null)
			{
				TempData["DCSQLCAMPOSSELECT"] = Motor.LeerEscalar("EXPRESIONREGULAR", "PATRON_TH", "CODPATRON = 'DCSQLCAMPOSSELECT'", "(?:(?<Funcion>SUM|COUNT|MAX|MIN|AVG)\\()?(?<Tabla>\\w+)\\.(?<Campo>\\w+)(?:\\))?(?:\\s+(?:AS)?\\s*(?<Alias>\\w+))?");
			}

			if (TempData["DCSQLCAMPOSSELECTPERSONAL"] == null)
			{
				TempData["DCSQLCAMPOSSELECTPERSONAL"] = Motor.LeerEscalar("EXPRESIONREGULAR", "PATRON_TH", "CODPATRON = 'DCSQLCAMPOSSELECTPERSONAL'", "(?:SELECT)?(?<Expresion>.*)?\\s+AS\\s+(?<Alias>\\w+)(?:,|$)?");
			}

			if (TempData["DCSQLCAMPOSGROUPBY"] == null)
			{
				TempData["DCSQLCAMPOSGROUPBY"] = Motor.LeerEscalar("EXPRESIONREGULAR", "PATRON_TH", "CODPATRON = 'DCSQLCAMPOSGROUPBY'", "(?<Tabla>\\w+)\\.(?<Campo>\\w+)(?:,|\\n|ORDER)?");
			}

			if (TempData["DCSQLCAMPOSORDERBY"] == null)
			{
				TempData["DCSQLCAMPOSORDERBY"] = Motor.LeerEscalar("EXPRESIONREGULAR", "PATRON_TH", "CODPATRON = 'DCSQLCAMPOSORDERBY'", "(?<Tabla>\\w+)\\.(?<Campo>\\w+)\\s*(?<Ordenamiento>ASC|DESC)(?:,|\\n)?");
			}

			if (TempData["DCSQLCAMPOSWHERE"] == null)
			{
				// The WHERE pattern captures the table and column, the comparison in Funcion1, a
				// number or quoted value in Valor, an optional trailing "|| '%'" in Funcion2, and
				// the AND or OR that follows.
				TempData["DCSQLCAMPOSWHERE"] = Motor.LeerEscalar("EXPRESIONREGULAR", "PATRON_TH", "CODPATRON = 'DCSQLCAMPOSWHERE'", "(?:\\w+\\()?(?<Tabla>\\w+)\\.(?<Campo>\\w+)(?:\\))?\\s*(?<Funcion1>=|<>|<=|<|>=|>|IS\\s+NULL|IS\\s+NOT\\s+NULL|(?:LIKE|NOT\\s+LIKE)\\s+(?:'%'\\s+\\|\\|)?)\\s*(?:\\w+\\()?(?<Valor>(?:\\d+|'.+'))(?:\\))?\\s+(?<Funcion2>\\|\\|\\s+'%')?(?<Operador>AND|OR)?(?:\\s|\\n|$)");
			}
		}
		#endregion
	}
}
