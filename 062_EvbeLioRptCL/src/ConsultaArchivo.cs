/*
 * Runs a query whose text is stored in the database under a code given as a request parameter.
 * Every column of every row goes to a delimited text file, which is stored against the request.
 * Inicializar supplies the parameter XML, request code and flags. Ejecutar reads the code and
 * separator through ResultadoParametro, assembles the query from stored SELECT, FROM, WHERE, GROUP
 * BY and ORDER BY parts, writes a header from the reader's column names and then the rows.
 * Completion or errors are recorded through PeticionBD.
 */
using System;
using System.Text;
using System.Xml;

using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Comun;


namespace EvbeLio.Rpt.CL
{
	public class ConsultaArchivo : BaseBD, IArchivosPLanos
	{
		#region Variables

		HerramientasReportes prcHerramientas;
		System.Data.IDbConnection cnBD;

		ReporteBD bdReporte;

		PeticionBD bdPeticion;
		private long CodPeticion;
		private bool bCterEspeciales;
		private bool bArchivoBase;

    string sParamXML = "";
		#endregion


		public ConsultaArchivo(EVROLIN.HG.BD.Motor MotorBD)
			: base(MotorBD)
		{
			prcHerramientas = new HerramientasReportes(Motor);
			bdPeticion = new PeticionBD(Motor);
		}


		#region IArchivosPLanos Members

		public void Ejecutar(Object o)
		{
			Ejecutar();
		}

		public void Ejecutar()
		{
			const string IdentReporte = "ConsultaArchivo";
			const string TipoArchivo = "Consulta";
			string sCSVSeparador = "\t";
			long iContLinea = 0;

			StringBuilder sbLinea = new StringBuilder();

			try
			{

				using (cnBD = Motor.CrearConnection())
				{
					cnBD.Open();

					prcHerramientas.inicializarGeneracionArchivo(IdentReporte, TipoArchivo, bArchivoBase);

					// Created without a connection; cnBD is attached just before execution.
					using (System.Data.IDbCommand cm = Motor.CrearCommand())
					{

						string sCodConsulta;
						string sSelect;

          // The cast requires a string, so this parameter must not be of type "F".
          sCodConsulta = (string)ResultadoParametro(0);
						// The separator arrives as text, so the two-character sequence backslash-t
						// becomes a real tab; any other value is used as given.
						sCSVSeparador = this.ResultadoParametro(1).ToString();

						if (sCSVSeparador == "\\t")
							sCSVSeparador = "\t";

						string sConcatOracle;
						switch (Motor.Certificado.TipoBD)
						{
							case EnumTipoBD.Oracle:
								sConcatOracle = "||";
								break;
							case EnumTipoBD.SqlServer:
								sConcatOracle = "+";
								break;
							default:
								sConcatOracle = "";
								break;
						}

						// For a partial request of a consolidated report, the query parts come
						// from CONSULTACONEXION_TDC instead of CONSULTA_TDC. Each line also gets a
						// leading column holding configuration entry 5009 (default "0") under the
						// header "Secretaria".
						bool bEsUnidadOrgReportadora= bdPeticion.EsPeticionParcialDeReporteConsolidado(CodPeticion);

          string sUnidadOrganizacionalRpt =String.Empty ;
          if(bEsUnidadOrgReportadora)
          {
            sUnidadOrganizacionalRpt = Motor.LeerConfiguracion(5009, "0");
							// Each part is read by code and followed by a space, and the parts are
							// joined in SQL clause order, so empty parts add only a space.
							sSelect = Motor.LeerEscalar("TEXTOSELECT", "CONSULTACONEXION_TDC", "CODCONSULTA = " + Motor.Sql.Cadena(sCodConsulta), "") + " ";
							sSelect += Motor.LeerEscalar("TEXTOFROM", "CONSULTACONEXION_TDC", "CODCONSULTA = " + Motor.Sql.Cadena(sCodConsulta), "") + " ";
							sSelect += Motor.LeerEscalar("TEXTOWHERE", "CONSULTACONEXION_TDC", "CODCONSULTA = " + Motor.Sql.Cadena(sCodConsulta), "") + " ";
							sSelect += Motor.LeerEscalar("TEXTOGROUPBY", "CONSULTACONEXION_TDC", "CODCONSULTA = " + Motor.Sql.Cadena(sCodConsulta), "") + " ";
							sSelect += Motor.LeerEscalar("TEXTOORDERBY", "CONSULTACONEXION_TDC", "CODCONSULTA = " + Motor.Sql.Cadena(sCodConsulta), "") + " ";

						}
          else
          {
							sSelect = Motor.LeerEscalar("TEXTOSELECT", "CONSULTA_TDC", "CODCONSULTA = " + Motor.Sql.Cadena(sCodConsulta), "") + " ";
							sSelect += Motor.LeerEscalar("TEXTOFROM", "CONSULTA_TDC", "CODCONSULTA = " + Motor.Sql.Cadena(sCodConsulta), "") + " ";
							sSelect += Motor.LeerEscalar("TEXTOWHERE", "CONSULTA_TDC", "CODCONSULTA = " + Motor.Sql.Cadena(sCodConsulta), "") + " ";
							sSelect += Motor.LeerEscalar("TEXTOGROUPBY", "CONSULTA_TDC", "CODCONSULTA = " + Motor.Sql.Cadena(sCodConsulta), "") + " ";
							sSelect += Motor.LeerEscalar("TEXTOORDERBY", "CONSULTA_TDC", "CODCONSULTA = " + Motor.Sql.Cadena(sCodConsulta), "") + " ";

						}

						// The stored text runs as it is, with no command parameters.
						cm.CommandText = sSelect;
						cm.Connection = cnBD;

						System.Data.IDataReader dr;
						using (dr = cm.ExecuteReader())
						{
            // Escribir encabezados
            if(bEsUnidadOrgReportadora)
              sbLinea.Append("Secretaria" +sCSVSeparador);

            // A separator goes only between reader columns, not after the last; the leading column
            // added above carries its own separator.
            for (int iCampos = 0; iCampos < dr.FieldCount ; iCampos++)
							{
								sbLinea.Append(dr.GetName(iCampos));

								if (iCampos < (dr.FieldCount - 1))
									sbLinea.Append(sCSVSeparador);
							}
            
            iContLinea = prcHerramientas.EscribirLinea(sbLinea, true, false, iContLinea);

							// Carga informacion de cuerpo.

							while (dr.Read())
							{
								// The builder is cleared and reused for each row. Every value is
								// written with ToString, so DBNull becomes empty text and numbers
								// and dates use the current culture.
								sbLinea.Clear();

              if(bEsUnidadOrgReportadora)
                sbLinea.Append(sUnidadOrganizacionalRpt + sCSVSeparador);

								for (int iCampos = 0; iCampos < dr.FieldCount ; iCampos++)
								{
									sbLinea.Append(dr.GetValue(iCampos).ToString());

									if (iCampos < (dr.FieldCount - 1))
										sbLinea.Append(sCSVSeparador);
								}

								prcHerramientas.GenerarNodoGuia(dr);
								// EscribirLinea takes the running line count and returns the
								// updated one, which is kept for the next call.
								iContLinea = prcHerramientas.EscribirLinea(sbLinea, true, false, iContLinea);
							}

						}

					}

					// No progress state is written per row, so the request keeps the state set by
					// Inicializar until it becomes Terminado or Error.
					prcHerramientas.TerminarGeneracionArchivo();
					prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT");

					bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
				}
			}
			catch (System.Exception e)
			{
				// The exception goes to EventoCatch and its full text becomes the request's Error
				// message; Ejecutar does not rethrow.
				UtilHG.EventoCatch(e);
				bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, e.ToString());
			}
			finally
			{
				if (cnBD != null && cnBD.State == System.Data.ConnectionState.Open)
					cnBD.Close();
			}


		}

		/// <summary>
		/// Must run before Ejecutar, which needs the XML and request code stored here. It also
		/// replaces bdPeticion and marks the request as in process.
		/// </summary>
		public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
		{

      sParamXML = ParamXML;
      CodPeticion = pCodPeticion;
      CterEspeciales = CterEspeciales;
      ArchivoBase = ArchivoBase;

			this.bCterEspeciales = CterEspeciales;
			this.bArchivoBase = ArchivoBase;

			bdPeticion = new PeticionBD(Motor);
			bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");

		}
		#endregion

		#region Metodos Privados

		/// <summary>
		/// Parses the stored XML on every call and returns the Valor of the iIndex-th Param: a
		/// DateTime for TipoDato "F", otherwise a string. Ejecutar uses index 0 for the query code
		/// and index 1 for the separator.
		/// </summary>
		private object ResultadoParametro(int iIndex)
		{
			
			XmlDocument pXML = new XmlDocument();
			pXML.LoadXml(sParamXML);

			XmlNode identPetXML = pXML.GetElementsByTagName("PeticionReporte")[0];
			XmlNode paramsXML = identPetXML.SelectSingleNode("Params").SelectNodes("Param")[iIndex];

			decimal iCodParam = Decimal.Parse(paramsXML.SelectSingleNode("Cod").InnerText);
			string sTipoDato = paramsXML.SelectSingleNode("TipoDato").InnerText.ToString();

			object Valor;
			if (sTipoDato == "F")
				Valor = DateTime.ParseExact(paramsXML.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
			else
				Valor = paramsXML.SelectSingleNode("Valor").InnerText.ToString();

			return Valor;
			
		}


		#endregion
	}
}
