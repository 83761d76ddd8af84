/*
 * Writes a semicolon-delimited text file of benefit uses per employee over a date range, with a
 * header row followed by one row per benefit use ordered by employee and benefit. Inicializar must
 * run first to store the parameter XML, the request code and the flags. Ejecutar starts the file,
 * then builds the query, adding the optional vinculation-type and benefit-type filters from
 * parameters 4 and 5. It binds the employee range and the date range from parameters 0 to 3 and
 * streams the rows into the file. Progress and the final state go through PeticionBD. Errors are
 * logged through UtilHG.EventoCatch and recorded as Error.
 */
#region Namespaces

using System;
using System.Data;
using System.Text;
using System.Xml;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;

#endregion

namespace EvbeLio.Rpt.CL {
	/// <summary>
	/// Clase <see cref="EmpleadoXBeneficioArchivo"/>
	/// Encargada del reporte plano de Empleados por Beneficio
	/// </summary>
	public class EmpleadoXBeneficioArchivo : BaseBD, IArchivosPLanos {

		#region Constructor

		/// <summary>
		/// Creates the helpers shared by every method; bdPeticion is created again in Inicializar.
		/// </summary>
		public EmpleadoXBeneficioArchivo( Motor MotorBD ): base ( MotorBD ) {
			prcHerramientas = new HerramientasReportes ( Motor );
			bdPeticion = new PeticionBD ( Motor );
			Funcion = new UtilHG ();
		}
		#endregion

		#region Funciones

		/// <summary>
		/// Función <see cref="Ejecutar"/>
		/// </summary>
		public void Ejecutar(object o) {
			// Lets the report run where a callback with one object argument is expected; the
			// argument is ignored.
			Ejecutar();
		}
		public void Ejecutar() {
			string Delimitador = ";" ;
			string sVinculacion = "";
			string sBenef = "";
			Decimal NroRegistros = 0;
			// Dates are written as day/month/year, while date parameters arrive as yyyy/MM/dd.
			string sFormato = "dd/MM/yyyy";

			try {

				StringBuilder sbTexto;
				using (cnBD = Motor.CrearConnection ()) {
					prcHerramientas.inicializarGeneracionArchivo ("EmpleadoXBeneficioArchivo", "Beneficio", bArchivoBase);
					cnBD.Open();

					using (IDbCommand cmdDetalles = Motor.CrearCommand(cnBD)) {

						// "%" in parameter 4 means every vinculation type, so the filter is left
						// out; otherwise it is added with a bound parameter.
						if (ResultadoParametro( 4 ).ToString() != "%")
							sVinculacion = " AND VD.CODVINCULACIONTIPO =" + Motor.CrearParam (cmdDetalles, "VinculacionTipo", ResultadoParametro( 4 ));

						// "9" in parameter 5 means every benefit type, so that filter is left out
						// as well.
						if (ResultadoParametro( 5 ).ToString() != "9")
							sBenef = " AND BT.CODBENEFICIOTIPO = " + Motor.CrearParam(cmdDetalles, "BeneficioTipo", ResultadoParametro(5));

						// Takes only the vinculation detail with the latest FechaIni. DIAS is
						// filled only for benefit 'DIASM', using the field with the highest
						// CODCAMPO. CODVIGENCIA comes from the subscription whose date range
						// contains the occurrence date. The optional filters are inserted between
						// the employee range and the date range.
						cmdDetalles.CommandText = 
						@"SELECT
                        EV.CODEMPLEADO, 
                        EV.NUMDOCUMENTO, 
                        EV.EMPLEADO, 
                        BD.CODBENEFICIO,
                        B.BENEFICIO, 
                        B.CODCONCEPTO,
                        BC.BENEFICIOCLASE PORTAFOLIO, 
                        BT.BENEFICIOTIPO, 
                        BD.FECHAOCURRENCIA FECHAOCURRENCIADISFRUTE, 
                        BD.VALOR,
                        CASE BD.CODBENEFICIO WHEN 'DIASM' THEN (SELECT BDC.VALOR FROM BENEFICIODISFRUTECAMPO_TBE BDC WHERE BDC.NUMVINCULACION=BD.NUMVINCULACION AND SECBENEFICIODISFRUTE=BD.SECBENEFICIODISFRUTE AND BDC.CODCAMPO=(SELECT MAX(BC.CODCAMPO) FROM BENEFICIOCAMPO_TBE BC WHERE BC.CODBENEFICIO=BD.CODBENEFICIO)) ELSE NULL END DIAS,    
                        (SELECT BSD.OBS FROM BENEFICIOSUSCRIPCIONDET_TBE BSD WHERE BSD.NUMVINCULACION=BD.NUMVINCULACION AND BSD.CODSUSCRIPCION=BD.CODSUSCRIPCION AND BD.CODBENEFICIO=BSD.CODBENEFICIO) OBS,
                        B.CODBENEFICIO,
                        (SELECT BS.CODVIGENCIA FROM BENEFICIOSUSCRIPCION_TBE BS WHERE BS.NUMVINCULACION=BD.NUMVINCULACION AND BD.FECHAOCURRENCIA BETWEEN BS.FECHAINI AND BS.FECHAFIN) CODVIGENCIA
                        FROM
                        BENEFICIODISFRUTE_TBE BD
                        INNER JOIN VINCULACION_TPP V ON V.NUMVINCULACION=BD.NUMVINCULACION
                        INNER JOIN VINCULACIONDET_TPP VD ON VD.NUMVINCULACION = V.NUMVINCULACION AND VD.FECHAINI= (SELECT MAX (V2.FECHAINI) FROM VINCULACIONDET_TPP V2 WHERE VD.NUMVINCULACION = V2.NUMVINCULACION) 
                        INNER JOIN VINCULACIONTIPO_TPP VT ON VT.CODVINCULACIONTIPO = VD.CODVINCULACIONTIPO 
                        INNER JOIN EMPLEADO_VIPP EV ON EV.CODEMPLEADO=V.CODEMPLEADO
                        INNER JOIN BENEFICIO_TBE B ON B.CODBENEFICIO=BD.CODBENEFICIO
                        INNER JOIN BENEFICIOCLASE_TBE BC ON BC.CODBENEFICIOCLASE = B.CODBENEFICIOCLASE
                        INNER JOIN BENEFICIOTIPO_TBE BT ON BT.CODBENEFICIOTIPO=B.CODBENEFICIOTIPO
                        WHERE
                        1=1
                        AND EV.CODEMPLEADO BETWEEN " + Motor.CrearParam(cmdDetalles, "EMPLEADOINI") + " AND " + Motor.CrearParam(cmdDetalles, "EMPLEADOFIN") + sVinculacion + sBenef + " AND BD.FECHAOCURRENCIA BETWEEN " + Motor.CrearParam(cmdDetalles, "FECHAINI") + " AND " + Motor.CrearParam(cmdDetalles, "FECHAFIN") + @"
                        ORDER BY EV.CODEMPLEADO,B.CODBENEFICIO";

						// Both ranges use BETWEEN, so the limits are inclusive: parameters 0 and 1
						// bound the employee code, parameters 2 and 3 the occurrence date.
						Motor.ValorParam (cmdDetalles, "EMPLEADOINI", ResultadoParametro( 0 ));
						Motor.ValorParam (cmdDetalles, "EMPLEADOFIN", ResultadoParametro( 1 ));
						Motor.ValorParam (cmdDetalles, "FECHAINI", ResultadoParametro( 2 ));
						Motor.ValorParam (cmdDetalles, "FECHAFIN", ResultadoParametro( 3 ));

						// CommandTimeout is in seconds, so the query may run for up to 1000
						// seconds.
						cmdDetalles.CommandTimeout = 1000;

						using ( IDataReader drDetalles = cmdDetalles.ExecuteReader () ) {

							// Eleven column names, each followed by the delimiter, so every line
							// ends with ";".
							sbTexto = new StringBuilder();
							sbTexto.Append("CodEmpleado" + Delimitador);
							sbTexto.Append("NumDocumento" + Delimitador);
							sbTexto.Append("Nombre" + Delimitador);
							sbTexto.Append("Beneficio" + Delimitador);
							sbTexto.Append("Portafolio" + Delimitador);
							sbTexto.Append("TipoBeneficio" + Delimitador);
							sbTexto.Append("Fecha" + Delimitador);
							sbTexto.Append("Dias" + Delimitador);
							sbTexto.Append("Valor" + Delimitador);
							sbTexto.Append("Vigencia" + Delimitador);
							sbTexto.Append("Observaciones" + Delimitador);

							if (bCterEspeciales)
								sbTexto = prcHerramientas.ReemplazarCaracteresEspeciales(sbTexto);

							// The guide node is generated from the reader before the first Read,
							// and again for each data row.
							prcHerramientas.GenerarNodoGuia(drDetalles );
							prcHerramientas.EscribirLinea(sbTexto, true, false, 0 );

							while ( drDetalles.Read() ) {

								NroRegistros++;

								if (NroRegistros == 1 || NroRegistros % 500 == 0)
									bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + NroRegistros.ToString());

								sbTexto.Clear();
								// The output order differs from the select order: columns 0, 1, 2,
								// 4, 6, 7, 8, 10, 9, 13, 11. A database null gives DBNull, whose
								// string form is empty, so the field stays blank.
								sbTexto.Append(drDetalles.GetValue(0)?.ToString() + Delimitador);
								sbTexto.Append(drDetalles.GetValue(1)?.ToString() + Delimitador);
								sbTexto.Append(drDetalles.GetValue(2)?.ToString() + Delimitador);
								sbTexto.Append(drDetalles.GetValue(4)?.ToString() + Delimitador);
								sbTexto.Append(drDetalles.GetValue(6)?.ToString() + Delimitador);
								sbTexto.Append(drDetalles.GetValue(7)?.ToString() + Delimitador);
								// The occurrence date is read as a DateTime, so this column must
								// not be null.
								sbTexto.Append(drDetalles.GetDateTime(8).ToString(sFormato) + Delimitador);
								sbTexto.Append(drDetalles.GetValue(10)?.ToString() + Delimitador);
								// The fractional part is dropped, not rounded: 1234.75 is written
								// as 1234.
								sbTexto.Append(Decimal.Truncate(drDetalles.GetDecimal(9)).ToString() + Delimitador);
								sbTexto.Append(drDetalles.GetValue(13)?.ToString() + Delimitador);
								sbTexto.Append(drDetalles.GetValue(11)?.ToString() + Delimitador);

								if (bCterEspeciales)
									sbTexto = prcHerramientas.ReemplazarCaracteresEspeciales(sbTexto);

								prcHerramientas.GenerarNodoGuia(drDetalles);
								prcHerramientas.EscribirLinea(sbTexto, true, false, 0);
							}
						}
					}

					// Same finishing order as the other reports: finish the file, insert it, then
					// mark the request Terminado.
					bdPeticion.CambiarEstado (CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
					prcHerramientas.TerminarGeneracionArchivo ();
					bdPeticion.CambiarEstado (CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");
					prcHerramientas.InsertarArchivoPlano (bArchivoBase, CodPeticion, "TXT");
					bdPeticion.CambiarEstado (CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
				}

			} catch (Exception ex) {
				// The exception is logged first, then stored as the request's error text; it is
				// not rethrown.
				UtilHG.EventoCatch(ex);
				bdPeticion.CambiarEstado (CodPeticion, enumPeticionEstado.Error, ex.ToString());
			}finally {
				if ( cnBD.State  == ConnectionState.Open ) cnBD.Close();
			}
		}

		/// <summary>
		/// Must be called before Ejecutar, because it supplies the parameter XML, the request code
		/// and the flags that Ejecutar uses.
		/// </summary>
		public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
		{
			sParamXML = ParamXML;
			CodPeticion = pCodPeticion;
			CterEspeciales = CterEspeciales;
			ArchivoBase = ArchivoBase;
			bCterEspeciales = CterEspeciales;
			bArchivoBase = ArchivoBase;
			bdPeticion = new PeticionBD(Motor);
			bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
		}
		/// <summary>
		/// Parses the whole parameter XML on each call and takes the Param at the zero-based index.
		/// Type "F" values are parsed as yyyy/MM/dd dates, and every other type is returned as the
		/// raw string.
		/// </summary>
		private Object ResultadoParametro( Int32 iIndex ) {
			XmlDocument xmlParametros = new XmlDocument ();
			xmlParametros.XmlResolver = null;
			xmlParametros.LoadXml( sParamXML ) ;
			XmlNode xmlPeticion = xmlParametros.GetElementsByTagName ( "PeticionReporte" )[0] ;
			XmlNode xmlParametro = xmlPeticion.SelectSingleNode( "Params" ).SelectNodes( "Param" )[iIndex] ;
			Decimal iCODIGO =Decimal.Parse(xmlParametro.SelectSingleNode( "Cod" ).InnerText );
			string sTipo = xmlParametro.SelectSingleNode( "TipoDato" ).InnerText.ToString();
			Object oVALOR;
			if (sTipo == "F")
				oVALOR = DateTime.ParseExact( xmlParametro.SelectSingleNode( "Valor" ).InnerText, "yyyy/MM/dd", null);
			else
				oVALOR =  xmlParametro.SelectSingleNode( "Valor" ).InnerText.ToString();
			return oVALOR;
		}
		#endregion

		#region Variables
		HerramientasReportes prcHerramientas ;
		IDbConnection cnBD;
		PeticionBD bdPeticion;
		long CodPeticion;
		bool bCterEspeciales;
		bool bArchivoBase;
		UtilHG Funcion;
		string sParamXML = "";
		#endregion
	}
}
