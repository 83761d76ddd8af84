/*
 * Produces a comma-separated file of signed yearly payment totals for employees and third parties,
 * filtered by year or payroll code, and attaches it to a report request. Inicializar must be
 * called first to store the parameter XML, request code and flags. Ejecutar then queries through a
 * UNION of two grouped branches and writes one line per row. Every field, numeric ones included,
 * passes through CampoCsv, so nulls become blank and commas, quotes or line breaks are quoted.
 * After the loop the file is closed and inserted, and the request is marked Terminado.
 */
using System;
using System.Text;
using System.Xml;
using System.Data;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;

namespace EvbeLio.Rpt.CL
{
	/// <summary>
	/// Depends on Motor from BaseBD for connections, commands and the SQL fragments for owner
	/// prefix, string literal, concatenation and date.
	/// </summary>
	public class InformacionExogena1001SQL: BaseBD, IArchivosPLanos
	{
		private HerramientasReportes prcHerramientas;
		/// <summary>
		/// Kept as a field so the finally block can still reach the connection after the using
		/// block ends.
		/// </summary>
		private IDbConnection cnBD;
		private PeticionBD bdPeticion;
		private UtilHG Funcion;
		private UtilRptBD Util;
		private Int64 CodPeticion;
		private bool bCterEspeciales, bArchivoBase;
		private String sParamXML = "";


		public InformacionExogena1001SQL(Motor MotorBD): base (MotorBD)
		{
			prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
		
			Funcion = new UtilHG();
			Util = new UtilRptBD(Motor);
		} 

		public void Ejecutar(object o)
		{
			this.Ejecutar();
		}

		public void Ejecutar()
		{
			const string FormatoReporte= "InformacionExogenaF1001";
			const string CodigoReporte = "InformacionExogenaF1001";
			const string SeparadorArchivo = ",";
			string sWhereFecha;
			Decimal iCont = 0;
			int iAno;
			DateTime msDate, meDate;
			StringBuilder linea = new StringBuilder();

			try
			{
				using(cnBD=Motor.CrearConnection())
				{
					cnBD.Open();

					// Both the year and the code filter read parameter 0, which must be integer
					// text; a date-typed value makes int.Parse throw.
					iAno = int.Parse( ResultadoParametro(0).ToString());
					prcHerramientas.inicializarGeneracionArchivo(FormatoReporte,CodigoReporte,bArchivoBase);

					msDate = new DateTime(iAno, 1, 1);
					meDate = new DateTime(iAno, 12, 31);


					// For year 2023 with mode 1, only payroll codes starting with 2023 are
					// matched. Other modes use BETWEEN the first and last day of 2023, both ends
					// included.
					if (int.Parse(this.ResultadoParametro(1).ToString()) == 1)
						sWhereFecha = " AND l.CodNomina LIKE "
							+ Motor.Sql.Cadena(this.ResultadoParametro(0).ToString())
							+ Motor.Sql.Concat()
							+ "'%'";
					else
						sWhereFecha = " AND l.Fecha BETWEEN "
							+ Motor.Sql.Fecha(msDate)
							+ " AND "
							+ Motor.Sql.Fecha(meDate);

					using(IDbCommand cmd = Motor.CrearCommand(cnBD))
					{
						// RIGHT(c.CodCiudad,3) keeps the last three characters of the city code.
						// Employees get check digit 0 and a null RazonSocial, while third parties
						// supply DV and their name there with document type alias '4'. Amounts are
						// SUM(Valor × Signo) per group, so a concept with Signo -1 subtracts.
						cmd.CommandText =
							"SELECT "+Motor.Sql.Owner()+"AliasNumero_FRH('INEXO_CONC', cc.CodColeccion) Concepto, "
							+Motor.Sql.Owner()+"AliasNumero_FRH('INEXO_TDOC', CAST(e.CodTipoDocumento AS VARCHAR(2))) TipoDocumento, e.NumDocumento, 0 DigitoVerificacion, e.Apellido1, "
							+ "e.Apellido2, e.Nombre1, e.Nombre2, null RazonSocial, e.Direccion, "
							+ "d.CodDepartamento, right (c.CodCiudad,3)CodCiudad, d.CodPais, "
							+ "SUM(l.Valor * cc.Signo) ValorPago, 0 ValorOtros "
							+ "FROM Liquidacion_TCL l, ColeccionConcepto_TCL cc, Vinculacion_TPP v, Empleado_TPP e, Ciudad_TH c, Departamento_TH d "
							+ "WHERE l.CodConcepto = cc.CodConcepto "
							+ "AND l.ClaseConcepto = cc.ClaseConcepto "
							+ "AND v.NumVinculacion = l.NumVinculacion "
							+ "AND e.CodEmpleado = v.CodEmpleado "
							+ "AND c.CodCiudad = e.CodCiudadResidencia "
							+ "AND d.CodDepartamento = c.CodDepartamento"
							+ sWhereFecha
							+ " AND cc.CodColeccion IN ('INEXO_DEVE', 'INEXO_OTRO') "
							+ "GROUP BY cc.CodColeccion, e.CodTipoDocumento, e.NumDocumento, "
							+ "e.Nombre1, e.Nombre2, e.Apellido1, e.Apellido2, e.Direccion, "
							+ "d.CodDepartamento, c.CodCiudad, d.CodPais "
							+ "UNION "
							+ "SELECT "+Motor.Sql.Owner()+"AliasNumero_FRH('INEXO_CONC', cc.CodColeccion), "+Motor.Sql.Owner()+" AliasNumero_FRH('INEXO_TDOC', '4'), "
							+ "CAST(t.Nit AS VARCHAR(14)), t.DV, null, null, null, null, t.Tercero, t.Direccion, "
							+ "d.CodDepartamento, right (c.CodCiudad,3)CodCiudad, d.CodPais, "
							+ "SUM(l.Valor * cc.Signo) ValorPago, 0 ValorRet "
							+ "FROM Liquidacion_TCL l, ColeccionConcepto_TCL cc, Terceros_TCL t, Ciudad_TH c, Departamento_TH d "
							+ "WHERE l.CodConcepto = cc.CodConcepto "
							+ "AND l.ClaseConcepto = cc.ClaseConcepto "
							+ "AND t.CodTercero = l.CodTercero "
							+ "AND c.CodCiudad = t.CodCiudad "
							+ "AND d.CodDepartamento = c.CodDepartamento"
							+ sWhereFecha
							+ " AND cc.CodColeccion IN ('INEXO_PARA', 'INEXO_EPAR', 'INEXO_PENS') "
							+ "GROUP BY cc.CodColeccion, t.Nit, t.DV, t.Tercero, t.Direccion, "
							+ "d.CodDepartamento, c.CodCiudad, d.CodPais "
							+ "ORDER BY Concepto, NumDocumento";
						// CommandTimeout is in seconds, so the query may run up to 200 seconds
						// before the provider gives up.
						cmd.CommandTimeout = 200;
						using(IDataReader rs=cmd.ExecuteReader())
						{
							while(rs.Read())
							{
								iCont++;

								// The first row reports at once; after that, status is updated
								// every 500 rows.
								if (iCont == 1 || iCont % 500 == 0)
									bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + iCont.ToString());
								
								linea.Clear();
								// GetValue returns DBNull for nulls, which CampoCsv turns into an
								// empty field.
								linea.Append(CampoCsv(rs.GetValue(0))+SeparadorArchivo); //concepto
								linea.Append(CampoCsv(rs.GetValue(1))+SeparadorArchivo); //TipoDocumento
								linea.Append(CampoCsv(rs.GetValue(2))+SeparadorArchivo); //numerodocumneto
								linea.Append(CampoCsv(rs.GetValue(3))+SeparadorArchivo); //digitoverificacion
								linea.Append(CampoCsv(rs.GetValue(4))+SeparadorArchivo); //apellido1
								linea.Append(CampoCsv(rs.GetValue(5))+SeparadorArchivo); //Apellido2
								linea.Append(CampoCsv(rs.GetValue(6))+SeparadorArchivo); //nombre1
								linea.Append(CampoCsv(rs.GetValue(7))+SeparadorArchivo); //Nombre2
								linea.Append(CampoCsv(rs.GetValue(8))+SeparadorArchivo); //Razon social
								linea.Append(CampoCsv(rs.GetValue(9))+SeparadorArchivo); //direccion
								// Numeric columns use their default text form here, so a null
								// number gives a blank field instead of an exception.
								linea.Append(CampoCsv(rs.GetValue(10))+SeparadorArchivo); //depatamento
								linea.Append(CampoCsv(rs.GetValue(11))+SeparadorArchivo); //codciudad
								linea.Append(CampoCsv(rs.GetValue(12))+SeparadorArchivo); //codpais
								linea.Append(CampoCsv(rs.GetValue(13))+SeparadorArchivo); //valorpago
								linea.Append(CampoCsv(rs.GetValue(14))); //valorotros

								// The builder returned by the replacement is the one kept, then
								// cleared on the next row.
								if (bCterEspeciales)
									linea = prcHerramientas.ReemplazarCaracteresEspeciales(linea);

								prcHerramientas.GenerarNodoGuia(rs);
								prcHerramientas.EscribirLinea(linea, true, false, 0);
								
							}
						}
					}
					
					// Order: status, close the file, status, insert it as TXT for CodPeticion,
					// then the final Terminado status.
					bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
					
					prcHerramientas.TerminarGeneracionArchivo();

					bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");
					
					prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT", null);

					bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
				
				}
			}
			catch (Exception e)
			{
				// Failures are logged and stored with full exception text as the Error status, and
				// Ejecutar returns normally.
				UtilHG.EventoCatch(e);
				bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, e.ToString());
			}
			finally
			{
				// Closes the connection only if it is still open.
				if (cnBD != null && cnBD.State == ConnectionState.Open)
					cnBD.Close();
			}
		}

		/// <summary>
		/// Must run before Ejecutar. It resets PeticionBD and posts "Iniciando..." for the new
		/// request immediately.
		/// </summary>
		public void Inicializar(String ParamXML, Int64 pCodPeticion, bool CterEspeciales, bool ArchivoBase)
		{
			sParamXML = ParamXML;
			CodPeticion = pCodPeticion;
			bCterEspeciales = CterEspeciales;
			bArchivoBase = ArchivoBase;
			bdPeticion = new PeticionBD(Motor);
			bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
		}

		/// <summary>
		/// Quotes a field that holds a comma, a quote or a line break, as CSV does.
		/// </summary>
		internal static string CampoCsv(object valor)
		{
			// Null and DBNull both yield an empty string.
			string s = valor?.ToString() ?? "";
			// Example: Calle 5, Apto 2 becomes "Calle 5, Apto 2", and a"b becomes "a""b", because
			// inner quotes are doubled.
			if (s.IndexOfAny(new[] { ',', '"', '\r', '\n' }) >= 0)
				s = "\"" + s.Replace("\"", "\"\"") + "\"";
			return s;
		}

		/// <summary>
		/// Loads the XML again on each call. It returns a DateTime for TipoDato "F" (strict
		/// yyyy/MM/dd), and otherwise the raw Valor text. An out-of-range index leaves pParam null
		/// and throws.
		/// </summary>
		private object ResultadoParametro(int iIndex)
		{
			Decimal CodParametro;
			object DatoReturn;
			string TipoDato;
			XmlDocument xml = new XmlDocument();
			xml.LoadXml(sParamXML);
			XmlNode root = xml.GetElementsByTagName("PeticionReporte")[0];
			XmlNode pParam = root.SelectSingleNode("Params").SelectNodes("Param")[iIndex];

			CodParametro = Decimal.Parse(pParam.SelectSingleNode("Cod").InnerText);
			TipoDato = pParam.SelectSingleNode("TipoDato").InnerText.ToString();

			if (TipoDato == "F")
				DatoReturn = DateTime.ParseExact(pParam.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
			else
				DatoReturn = pParam.SelectSingleNode("Valor").InnerText.ToString();

			return DatoReturn;
		}
	}
}
