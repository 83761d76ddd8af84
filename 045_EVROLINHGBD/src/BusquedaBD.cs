/*
 * Reads one search definition by code from Busqueda_TH and then builds queries from it against
 * whatever table the definition names. CargarDatosBusqueda fills the public fields, and
 * Descripcion and CargarLista each call it first, so those fields are shared state overwritten on
 * every call. An empty Tabla after loading means no definition matched, and both query methods
 * throw in that case.
 */
using EVROLIN.HG.Comun.Entidades;
using System;
using System.Data;

namespace EVROLIN.HG.BD
{
	public class BusquedaBD : BaseBD
	{
		/// <summary>
		/// Empty after CargarDatosBusqueda when no definition row was found, which is the callers'
		/// not-found signal.
		/// </summary>
		public string Tabla;
		public string ColumnaCodigo;
		public string TipoDatoCodigo;
		public string ColumnaDescripcion;
		public string Condicion;
		public string FiltroColumnaCodigo;
		public string FiltroTipoDatoCodigo;
		public BusquedaBD(Motor MotorBD) : base(MotorBD)
		{

		}

		public void CargarDatosBusqueda(string CodBusqueda)
		{
			using (var cnn = Motor.CrearConnection())
			{
			   cnn.Open();
				using (IDbCommand cmd = Motor.CrearCommand(cnn))
				{
					cmd.CommandText = "Select ColumnaCodigo,ColumnaDescripcion,Condicion,Tabla,TipoDatoCodigo,FiltroColumnaCodigo,FiltroTipoDatoCodigo" +
						" from Busqueda_TH where CodBusqueda=" + Motor.CrearParam(cmd, "CodBusqueda", CodBusqueda);
					// Cleared before reading so a missing row leaves Tabla empty; the other fields
					// keep whatever a previous call loaded.
					Tabla = "";
					using (IDataReader RsDatos = Motor.CrearDataReader(cmd))
					{
						if (RsDatos.Read())
						{
							ColumnaCodigo = RsDatos.GetString(0);
							ColumnaDescripcion = RsDatos.GetString(1);
							// Condicion and the two filter columns may be NULL and are stored as
							// empty strings, which later means "no extra clause".
							if (RsDatos.IsDBNull(2))
								Condicion = "";
							else
								Condicion = RsDatos.GetString(2);
							Tabla = RsDatos.GetString(3);
							TipoDatoCodigo = RsDatos.GetString(4);

							if (RsDatos.IsDBNull(5))
								FiltroColumnaCodigo = "";
							else
								FiltroColumnaCodigo = RsDatos.GetString(5);
							if (RsDatos.IsDBNull(6))
								FiltroTipoDatoCodigo = "";
							else
								FiltroTipoDatoCodigo = RsDatos.GetString(6);
						}
					}
				}
			}
		}
		public string Descripcion(string CodBusqueda, string Codigo)
		{
			CargarDatosBusqueda(CodBusqueda);

			if (Tabla == "")
				throw new Exception(string.Format("No se encuentra CodBusqueda = {0} en BusquedaBD.Descripcion()", CodBusqueda));

			using (var cnn = Motor.CrearConnection())
			{
				using (IDbCommand cmd = Motor.CrearCommand(cnn))
				{
					// Table and column names are placed into the text, and only the code value
					// goes through a parameter.
					cmd.CommandText = string.Format("Select {0} from {1} where {2}=", ColumnaDescripcion, Tabla, ColumnaCodigo) + Motor.CrearParam(cmd, "Codigo");
					if (Condicion != "")
						cmd.CommandText = cmd.CommandText + " and (" + Condicion + ")";

					// "N" means a numeric code, so "12" becomes 12m; a non-numeric code throws
					// from decimal.Parse.
					if (TipoDatoCodigo == "N")
						Motor.ValorParam(cmd, "Codigo", decimal.Parse(Codigo));
					else
						Motor.ValorParam(cmd, "Codigo", Codigo);

					// Returns the description column of the matching row.
					return (string)Motor.LeerEscalar(cmd, "");
				}
			}
		}

		public DataSet CargarLista(string CodBusqueda, string Codigo)
		{

			DataSet RsDatos = new DataSet("dsLista");
			DataTable Dt = new DataTable("Lista");
			RsDatos.Tables.Add(Dt);

			CargarDatosBusqueda(CodBusqueda);

			if (Tabla == "")
				throw new Exception(string.Format("No se encuentra CodBusqueda = {0} en BusquedaBD.CargarLista()", CodBusqueda));


			using (var cnn = Motor.CrearConnection())
			{
				using (IDbCommand cmd = Motor.CrearCommand(cnn))
				{
					// Aliases the columns as CODIGO and DESCRIPCION and filters on
					// FiltroColumnaCodigo rather than ColumnaCodigo, so one definition can list
					// child rows of a parent code.
					cmd.CommandText = string.Format("Select {0} CODIGO,{1} DESCRIPCION from {2} where {3}=",
						ColumnaCodigo, ColumnaDescripcion, Tabla, FiltroColumnaCodigo) + Motor.CrearParam(cmd, "Codigo");

					if (Condicion != "")
						cmd.CommandText = cmd.CommandText + " and (" + Condicion + ")";

					// The filter's own type marker decides whether the value is parsed as decimal.
					if (FiltroTipoDatoCodigo == "N")
						Motor.ValorParam(cmd, "Codigo", decimal.Parse(Codigo));
					else
						Motor.ValorParam(cmd, "Codigo", Codigo);

					Motor.CargarDatos(Dt, cmd);
					return RsDatos;
				}

			}

		}

	}
}
