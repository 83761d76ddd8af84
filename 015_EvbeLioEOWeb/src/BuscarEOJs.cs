/*
 * Builds lookup strings by forwarding to BuscarJs. Each public method passes a fixed table
 * expression and the columns to use as code and description, plus the caller's condition and the
 * two object identifiers, and returns whatever string that call produces. Only the occurrence
 * lookup by position, dependency and grade builds its own condition, escaping each value before
 * placing it in the SQL text.
 */
using EVROLIN.HG.Web;

namespace EvbeLio.EO.Web
{
	public class BuscarEOJs
	{
		/// <summary>
		/// Passes exactly the same arguments as BuscarCodigoCargoEmpresaIl.
		/// </summary>
		public static string BuscarEmpresa_TEOIl(string Condicion, string ObjCodigo, string ObjDescripcion)
		{
			return BuscarJs.BuscarIl("CargoEmpresa_TPP", "CodCargoEmpresa", "CargoEmpresa", Condicion, ObjCodigo, ObjDescripcion);
		}

		public static string BuscarManualCargoIl(string Condicion, string ObjCodigo, string ObjDescripcion)
		{
			return BuscarJs.BuscarIl("ManualCargo_TEO", "CodManualCargo", "ManualCargo", Condicion, ObjCodigo, ObjDescripcion);
		}

		public static string BuscarCodigoCargoIl(string Condicion, string ObjCodigo, string ObjDescripcion)
		{
			return BuscarJs.BuscarIl("Cargo_TPP", "CodCargo", "Cargo", Condicion, ObjCodigo, ObjDescripcion);
		}

		public static string BuscarCodigoCargoEmpresaIl(string Condicion, string ObjCodigo, string ObjDescripcion)
		{
			return BuscarJs.BuscarIl("CargoEmpresa_TPP", "CodCargoEmpresa", "CargoEmpresa", Condicion, ObjCodigo, ObjDescripcion);
		}

		public static string BuscarDependencia_TEOIl(string Condicion, string ObjCodigo, string ObjDescripcion, string sFiltro)
		{
			return BuscarJs.BuscarIl("HGDependencia", "", "", Condicion, ObjCodigo, ObjDescripcion);
		}

		public static string BuscarEnfasis_TEOIl(string Condicion, string ObjCodigo, string ObjDescripcion)
		{
			return BuscarJs.BuscarIl("Enfasis_TEO", "CodEnfasis", "Enfasis", Condicion, ObjCodigo, ObjDescripcion);
		}

		/// <summary>
		/// If the caller gives a condition, the filters are joined to it with AND. Example:
		/// Condicion "x = 1" and codCargoEmpresa "A'1" give "x = 1 AND codcargoempresa = 'A''1' AND
		/// ...". With no condition, the text starts straight at the first filter. A row whose grado
		/// is null matches any grade, and rows with eseliminada other than 0 are left out. A null
		/// argument concatenates as an empty string, so that column is compared against ''.
		/// </summary>
		public static string BuscarCargoDependenciaOcurrencia_TEOIl(string Condicion, string codCargoEmpresa, string codDependencia, string grado, string ObjCodigo, string ObjDescripcion)
		{
			string text = string.Empty;
			if (!string.IsNullOrEmpty(Condicion))
				text = Condicion + " AND";
			text = text + " codcargoempresa = '" + EscaparSql(codCargoEmpresa) + "' AND coddependencia = '" + EscaparSql(codDependencia) + "' AND (grado IS NULL OR grado = '" + EscaparSql(grado) + "')";
			text += " AND eseliminada = 0";
			return BuscarJs.BuscarIl("CargoDepOcurrencia_TEO", "codocurrencia", "codocurrencia", text, ObjCodigo, ObjDescripcion);
		}

		/// <summary>
		/// Doubles each single quote so the value stays inside its quoted SQL literal, for example
		/// O'Hara becomes O''Hara. Null is returned as null.
		/// </summary>
		private static string EscaparSql(string valor)
		{
			return valor == null ? null : valor.Replace("'", "''");
		}

		public static string BuscarOcurrencia_TEOIl(string Condicion, string ObjCodigo, string ObjDescripcion)
		{
			return BuscarJs.BuscarIl("CargoDepOcurrencia_TEO", "codocurrencia", "codocurrencia", Condicion, ObjCodigo, ObjDescripcion);
		}

		public static string BuscarFuncion_TEOIl(string Condicion, string ObjCodigo, string ObjDescripcion)
		{
			return BuscarJs.BuscarIl("Funcion_TEO", "codfuncion", "funcion", Condicion, ObjCodigo, ObjDescripcion);
		}

		public static string BuscarDependenciaXOpciones_TEOIl(string Condicion, string ObjCodigo, string ObjDescripcion)
		{
			// The table argument is a join rather than a single table, so the column names carry
			// the d alias to stay unambiguous against DependenciaTipo_TEO.
			return BuscarJs.BuscarConPostBackIl("Dependencia_TEO d INNER JOIN DependenciaTipo_TEO dt ON d.coddependenciatipo = dt.coddependenciatipo", "d.coddependencia", "d.dependencia", Condicion, ObjCodigo, ObjDescripcion);
		}
	}
}
