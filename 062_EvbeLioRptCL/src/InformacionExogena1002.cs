/*
 * Builds a comma-separated file of per-employee yearly totals for two concept collections,
 * INEXO_RETE and INEXO_RETEFTE, and attaches it to a report request. Inicializar supplies the
 * parameter XML, request code and flags, and Ejecutar reads them. Ejecutar picks rows by year or
 * payroll code, aggregates both totals per employee in one query, and writes one line per
 * employee. Employees whose INEXO_RETE total is not positive are left out. Name and address are
 * quoted through InformacionExogena1001SQL.CampoCsv.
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
	/// Uses Motor from BaseBD for the connection, command and dialect-specific SQL pieces.
	/// </summary>
	public class InformacionExogena1002: BaseBD, IArchivosPLanos
	{
		private HerramientasReportes prcHerramientas;
		private IDbConnection cnBD;
		private PeticionBD bdPeticion;
		private UtilHG Funcion;
		private UtilRptBD Util;
		private Int64 CodPeticion;
		private bool bCterEspeciales, bArchivoBase;
		private String sParamXML = "";


		public InformacionExogena1002(Motor MotorBD): base (MotorBD)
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

					// Parameter 0 must be integer year text. It sets the date range and, in code
					// mode, the payroll code prefix.
					iAno = int.Parse( ResultadoParametro(0).ToString());
					prcHerramientas.inicializarGeneracionArchivo(FormatoReporte,CodigoReporte,bArchivoBase);

					msDate = new DateTime(iAno, 1, 1);
					meDate = new DateTime(iAno, 12, 31);


					// A value of 1 matches payroll codes starting with the year; any other integer
					// filters l.Fecha from 1 January to 31 December.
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
						// Every row gets the concept alias of INEXO_RETE. Conditional sums split
						// the collections: ValorRet adds only INEXO_RETEFTE rows and valorpago
						// only INEXO_RETE rows. For INEXO_RETE values 1000 and 500 and an
						// INEXO_RETEFTE value of 80, all with Signo 1, the row gives ValorRet 80
						// and valorpago 1500. GROUP BY repeats the select expressions. HAVING
						// drops employees whose INEXO_RETE total is zero or negative.
						cmd.CommandText =
							"SELECT "+Motor.Sql.Owner()+"AliasNumero_FRH('INEXO_CONC', 'INEXO_RETE') Concepto, "
							+Motor.Sql.Owner()+"AliasNumero_FRH('INEXO_TDOC', CAST(e.CodTipoDocumento AS VARCHAR(2))) TipoDocumento, e.NumDocumento, 0 DigitoVerificacion, e.Apellido1, "
							+ "e.Apellido2, e.Nombre1, e.Nombre2, '' RazonSocial, e.Direccion, d.CodDepartamento, SUBSTR(c.CodCiudad, -3) CodCiudad, d.CodPais, "
							+ "SUM(CASE cc.codcoleccion WHEN 'INEXO_RETEFTE' then l.valor * cc.signo ELSE 0 end) ValorRet, SUM(CASE cc.codcoleccion WHEN 'INEXO_RETE' then l.valor * cc.signo ELSE 0 end) valorpago "
							+ "FROM Liquidacion_TCL l, ColeccionConcepto_TCL cc, Vinculacion_TPP v, Empleado_TPP e, Ciudad_TH c, Departamento_TH d "
							+ "WHERE l.CodConcepto = cc.CodConcepto "
							+ "AND l.ClaseConcepto = cc.ClaseConcepto "
							+ "AND v.NumVinculacion = l.NumVinculacion "
							+ "AND e.CodEmpleado = v.CodEmpleado "
							+ "AND c.CodCiudad = e.CodCiudadResidencia "
							+ "AND d.CodDepartamento = c.CodDepartamento"
							+ sWhereFecha
							+ " AND cc.CodColeccion IN ('INEXO_RETE','INEXO_RETEFTE') "
							+ "GROUP BY "
							+  "ALIASNUMERO_FRH('INEXO_CONC', 'INEXO_RETE'), "
							+ "ALIASNUMERO_FRH('INEXO_TDOC', CAST(E.CODTIPODOCUMENTO AS VARCHAR(2))),  E.NUMDOCUMENTO, 0, "
							+ "E.APELLIDO1, E.APELLIDO2, "
							+ "E.NOMBRE1, E.NOMBRE2, '',  E.DIRECCION, D.CODDEPARTAMENTO,  SUBSTR(C.CODCIUDAD, -3), "
							+ "D.CODPAIS "
							+ "HAVING SUM(CASE cc.codcoleccion WHEN 'INEXO_RETE' then l.valor * cc.signo ELSE 0 end) > 0 "
							+ "ORDER BY NumDocumento";
						using(IDataReader rs=cmd.ExecuteReader())
						{
							while(rs.Read())
							{
								iCont++;

								// Status is posted on row 1 and then every 500 rows.
								if (iCont == 1 || iCont % 500 == 0)
									bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + iCont.ToString());
								
								linea.Clear();
								// Null text columns come back as DBNull and print as empty fields.
								linea.Append(rs.GetValue(0)?.ToString()+SeparadorArchivo); //concepto
								linea.Append(rs.GetValue(1)?.ToString()+SeparadorArchivo); //TipoDocumento
								linea.Append(rs.GetValue(2)?.ToString()+SeparadorArchivo); //numerodocumneto
								linea.Append(rs.GetValue(3)?.ToString()+SeparadorArchivo); //digitoverificacion
								linea.Append(rs.GetValue(4)?.ToString()+SeparadorArchivo); //apellido1
								linea.Append(rs.GetValue(5)?.ToString()+SeparadorArchivo); //Apellido2
								linea.Append(rs.GetValue(6)?.ToString()+SeparadorArchivo); //nombre1
								linea.Append(rs.GetValue(7)?.ToString()+SeparadorArchivo); //Nombre2
								linea.Append(InformacionExogena1001SQL.CampoCsv(rs.GetValue(8))+SeparadorArchivo); //Razon social
								linea.Append(InformacionExogena1001SQL.CampoCsv(rs.GetValue(9))+SeparadorArchivo); //direccion
								// GetDecimal needs a non-null number in department, country and
								// both amount columns.
								linea.Append(rs.GetDecimal(10).ToString()+SeparadorArchivo); //depatamento
								linea.Append(rs.GetValue(11)?.ToString()+SeparadorArchivo); //codciudad
								linea.Append(rs.GetDecimal(12).ToString()+SeparadorArchivo); //codpais
								// Column 13 is ValorRet and column 14 is valorpago, matching the
								// SELECT order.
								linea.Append(rs.GetDecimal(13).ToString()+SeparadorArchivo); //valorretencion
								linea.Append(rs.GetDecimal(14)); //valorpago

								if (bCterEspeciales)
									linea = prcHerramientas.ReemplazarCaracteresEspeciales(linea);

								prcHerramientas.GenerarNodoGuia(rs);
								prcHerramientas.EscribirLinea(linea, true, false, 0);
								
							}
						}
					}
					
					bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
					
					// The file is closed before it is inserted as TXT for the request, and only
					// then is Terminado posted.
					prcHerramientas.TerminarGeneracionArchivo();

					bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");
					
					prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT", null);

					bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
				
				}
			}
			catch (Exception e)
			{
				UtilHG.EventoCatch(e);
				// Errors are logged and become the request's Error status with the full exception
				// text. Nothing is rethrown.
				bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, e.ToString());
			}
			finally
			{
				if (cnBD != null && cnBD.State == ConnectionState.Open)
					cnBD.Close();
			}
		}

		/// <summary>
		/// Call before Ejecutar. It stores what ResultadoParametro and the status updates use and
		/// posts "Iniciando...".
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
		/// Reads the zero-based Param under Params of the first PeticionReporte element. It returns
		/// a DateTime for TipoDato "F" in yyyy/MM/dd form, otherwise the Valor text.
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
