/*
 * Produces a semicolon-separated comparison of payroll concepts over four monthly periods: the
 * month taken from parameter 0 and the three months before it. Ejecutar reduces parameter 0 to a
 * YYYYMM code, and CalcularTresUltimasNominas fills the earlier periods into the same array. Those
 * codes become both the header columns and the CASE branches of one grouped query that returns one
 * sum per period. Parameter 1 is the origin group, parameter 2 the vinculation type ('%' for all)
 * and parameter 3 the cargo type. Inicializar must run first, and the result is stored as plain
 * text.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Xml;
using EVROLIN.HG.Comun;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;

namespace EvbeLio.Rpt.CL
{
    public class NominaComparativo : BaseBD, EVROLIN.HG.Proceso.IArchivosPLanos
    {
        /// <summary>
        /// Owns the output file through inicializarGeneracionArchivo, the EscribirLinea calls,
        /// TerminarGeneracionArchivo and InsertarArchivoPlano, in that order.
        /// </summary>
        private HerramientasReportes prcHerramientas;

        private IDbConnection cnBD;
        private PeticionBD bdPeticion;
        private long CodPeticion;
        private bool bCterEspeciales;
        private bool bArchivoBase;

        /// <summary>
        /// Request XML stored by Inicializar and parsed by ResultadoParametro on each call.
        /// </summary>
        private string sParamXML = "";

        public NominaComparativo (Motor MotorBD) : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
        }

        #region Ejecutar
		/// <summary>
		/// Metodo que ejecuta la generacion de archivo plano
		/// </summary>
		public void Ejecutar (object o)
		{
			// The argument is not used; this overload just runs the parameterless Ejecutar.
			Ejecutar();
		} 
        
        
        public void Ejecutar ()
		{
            string sSeparador = ";";
            decimal Registro = 0;

            // Slot 0 holds the requested period and slots 1 to 3 the three previous months, newest
            // first.
            string[] Nomina = new string[4];

            // Keeps only letters and digits and takes the first six, e.g. both "2024/03" and
            // "2024-03-15" give "202403".
            Nomina[0] = new string(ResultadoParametro(0).ToString().Where(ch => char.IsLetterOrDigit(ch)).Take(6).ToArray());

            // Runs before the try block, so an exception here reaches the caller directly and the
            // request status is not changed.
            this.CalcularTresUltimasNominas(Nomina);

            try
            {
                using (cnBD = Motor.CrearConnection())  
                {

                    //Inicializar la Generacion de Archivo Plano
                    prcHerramientas.inicializarGeneracionArchivo("NominaComparativo", "Liquidacion", bArchivoBase);

                    StringBuilder linea = new StringBuilder();

                    //Construir Encabezado

                    linea.Append("COD" + sSeparador);
                    // The header is written before the connection opens, and unlike the detail
                    // lines it is not passed through GenerarNodoGuia.
                    linea.Append("NOMBRE CONCEPTO" + sSeparador);
                    linea.Append("NAT" + sSeparador);
                    // Period codes become column titles in the same order as the query's four
                    // sums.
                    linea.Append(Nomina[0] + sSeparador);
                    linea.Append(Nomina[1] + sSeparador);
                    linea.Append(Nomina[2] + sSeparador);
                    linea.Append(Nomina[3] + sSeparador);
                    linea.Append("CARGO");

                    prcHerramientas.EscribirLinea(linea, true, false, 0);

                    cnBD.Open();

                    string Filtro = "";
                     
                    IDbCommand cmdTransacion = Motor.CrearCommand(cnBD);

                    try
                    {
                        // '%' means any vinculation type. Otherwise a condition on
                        // CodVinculacionTipo is added, with its value given directly to
                        // CrearParam.
                        if (ResultadoParametro(2).ToString() != "%")
                            Filtro = " AND vd.CodVinculacionTipo =" + Motor.CrearParam(cmdTransacion, "VinculacionTipo", ResultadoParametro(2));

                        // Each of the four sums adds l.valor only for rows whose payroll code
                        // starts with that period, and negates rows with ClaseConcepto 'RI'. For
                        // example, values 100 and 30 (RI) in 202403 give 70 in that column. The
                        // LIKE clause keeps only rows of the four periods, whose codes are written
                        // into the SQL text. Cargo type 9 matches every type. Rows are grouped by
                        // concept and cargo type, sorted 'I' before 'D' and then by concept name.
                        cmdTransacion.CommandText = "SELECT l.codconcepto, cp.concepto, l.tipoconcepto,"
                                                    + string.Format(" SUM(CASE {0} WHEN '{1}' then l.valor * (CASE l.ClaseConcepto WHEN 'RI' THEN -1 ELSE 1 END)  ELSE 0 end)  cd{1},", Motor.Sql.SubStr("l.codNomina", 1, "6"), Nomina[0])
                                                    + string.Format(" SUM(CASE {0} WHEN '{1}' then l.valor * (CASE l.ClaseConcepto WHEN 'RI' THEN -1 ELSE 1 END)  ELSE 0 end)  cd{1},", Motor.Sql.SubStr("l.codNomina", 1, "6"), Nomina[1])
                                                    + string.Format(" SUM(CASE {0} WHEN '{1}' then l.valor * (CASE l.ClaseConcepto WHEN 'RI' THEN -1 ELSE 1 END)  ELSE 0 end)  cd{1},", Motor.Sql.SubStr("l.codNomina", 1, "6"), Nomina[2])
                                                    + string.Format(" SUM(CASE {0} WHEN '{1}' then l.valor *  (CASE l.ClaseConcepto WHEN 'RI' THEN -1 ELSE 1 END) ELSE 0 end)  cd{1}", Motor.Sql.SubStr("l.codNomina", 1, "6"), Nomina[3])
                                                    + " ,CT.cargotipo "
                                                    + " FROM liquidacion_tcl l, concepto_tcl cp, vinculaciondet_tpp vd, grupoprocedenciadet_tcl gp, CARGOEMPRESA_TPP CEM, CARGO_TPP C, cargotipo_tpp CT "
                                                    + " WHERE  l.codconcepto = cp.codconcepto AND l.NumVinculacion = vd.NumVinculacion AND l.VinculacionDet = vd.VinculacionDet AND l.codprocedencia = gp.codprocedencia"
                                                    + string.Format(" AND (l.codnomina LIKE '{0}%' OR l.codnomina LIKE '{1}%'OR l.codnomina LIKE '{2}%' OR l.codnomina LIKE '{3}%')", Nomina[0], Nomina[1], Nomina[2], Nomina[3])
                                                    + " AND l.tipoconcepto in ('I','D')" + Filtro + " AND gp.codgrupoprocedencia = " + Motor.CrearParam(cmdTransacion, "Procedencias")
                                                    + " and CEM.CODCARGOEMPRESA =  (case when VD.CODENCARGO is null then VD.CODCARGOEMPRESA else VD.CODENCARGO end)  and C.CODCARGO = CEM.CODCARGO "
                                                    + " and (C.CODCARGOTIPO =  " + Motor.CrearParam(cmdTransacion, "CargoTipo") + " or " + Motor.NombreParam("CargoTipo") + " =9) and C.CODCARGOTIPO=CT.codcargotipo"
                                                    + " GROUP BY l.codconcepto,cp.concepto, l.tipoconcepto,CT.cargotipo ORDER BY l.tipoconcepto desc, cp.concepto";

                        Motor.ValorParam(cmdTransacion, "Procedencias", ResultadoParametro(1));
                        Motor.ValorParam(cmdTransacion, "CargoTipo", ResultadoParametro(3));

                        // A 1000-second timeout, for a query that scans four periods at once.
                        cmdTransacion.CommandTimeout = 1000;

                        using (IDataReader drDatos = cmdTransacion.ExecuteReader())
                        {
                            while (drDatos.Read())
                            {
                                Registro += 1;
                                if (Registro == 1 || Registro % 500 == 0)
                                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + Registro.ToString());

                                // A new builder for each row, so the header text is not reused.
                                linea = new StringBuilder();

                                //Construir Detalle
                                linea.Append(drDatos.GetValue(0)?.ToString() + sSeparador);
                                linea.Append(drDatos.GetValue(1)?.ToString() + sSeparador);
                                linea.Append(drDatos.GetValue(2)?.ToString() + sSeparador);
                                // Truncate drops decimals toward zero, e.g. 1234.99 gives "1234"
                                // and -5.7 gives "-5". Columns 3 to 6 must come back as decimals
                                // for GetDecimal.
                                linea.Append(Decimal.Truncate(drDatos.GetDecimal(3)).ToString() + sSeparador);
                                linea.Append(Decimal.Truncate(drDatos.GetDecimal(4)).ToString() + sSeparador);
                                linea.Append(Decimal.Truncate(drDatos.GetDecimal(5)).ToString() + sSeparador);
                                linea.Append(Decimal.Truncate(drDatos.GetDecimal(6)).ToString() + sSeparador);
                                // The cargo type name closes the line with no trailing separator.
                                linea.Append(drDatos.GetValue(7));

                                if (bCterEspeciales)
                                    linea = prcHerramientas.ReemplazarCaracteresEspeciales(linea);

                                prcHerramientas.GenerarNodoGuia(drDatos);
                                prcHerramientas.EscribirLinea(linea, true, false, 0);
                            }
                        }
                    }
                    finally
                    {
                        if (cmdTransacion != null) cmdTransacion.Dispose();
                    }

                    // Generation is terminated before the file is inserted, and Terminado is set
                    // only after the insertion.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo" );
                    prcHerramientas.TerminarGeneracionArchivo();
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo" );

                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT");
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado" );
                }

            } 
            catch (Exception ex) 
            {
                UtilHG.EventoCatch(ex);
                // ex.ToString() stores the full exception text as the status message.
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally 
            {
                if (cnBD != null && cnBD.State == System.Data.ConnectionState.Open) cnBD.Close();
            }

		}
        #endregion
        #region Inicializar
        /// <summary>
        /// Inicializa el Objeto
        /// </summary>
        /// <param name="ParamXML"></param>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            CterEspeciales = CterEspeciales;
            ArchivoBase = ArchivoBase;

            // These fields, not the parameters, are what Ejecutar reads.
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;

            // Replaces the PeticionBD created in the constructor and marks the request
            // "Iniciando...".
            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }
        #endregion        
        /// <summary>
        /// Obtiene los valores de  un parametro (posicion del parametro)
        /// </summary>
        /// <param name="iIndex"></param>
        /// <returns></returns>
        #region ResultadoParametro
        private object ResultadoParametro(int iIndex)
        {
            decimal CodParametro;
            object ValorParametro;
            string TipoParametro;
            XmlDocument doc = new XmlDocument();

            doc.LoadXml(sParamXML);

            XmlNode PeticionReporte = doc.GetElementsByTagName("PeticionReporte")[0];
            // Takes the Param at zero-based position iIndex inside Params. Past the end the list
            // yields null, and the next line throws.
            XmlNode Params = PeticionReporte.SelectSingleNode("Params").SelectNodes("Param")[iIndex];

            CodParametro = decimal.Parse(Params.SelectSingleNode("Cod").InnerText);
            TipoParametro = Params.SelectSingleNode("TipoDato").InnerText.ToString();
            // 'F' values must match "yyyy/MM/dd" exactly; every other type is returned as the raw
            // text of Valor.
            if (TipoParametro == "F")
                ValorParametro = System.DateTime.ParseExact(Params.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                ValorParametro = Params.SelectSingleNode("Valor").InnerText.ToString();


            return ValorParametro;
        }
        #endregion
        /// <summary>
        /// Completa Nomina[1..3] con los periodos (AAAAMM) anteriores al de Nomina[0]
        /// </summary>
        /// <param name="Nomina"></param>
        #region CalcularTresUltimasNominas
        private void CalcularTresUltimasNominas(string[] Nomina)
        {
            // Nomina[0] must start with a four-digit year and a two-digit month, or int.Parse
            // throws.
            int CodAno = int.Parse(Nomina[0].Substring(0, 4));
            int CodMes = int.Parse(Nomina[0].Substring(4, 2));
            int i;

            // Runs once for each slot after the first, so slots 1 to 3 of the four-slot array are
            // filled, each one month before the previous slot.
            for (i = 1; i < Nomina.Length; i++)
            {
                // Stepping back from January wraps to December of the year before, e.g. 202402
                // gives 202401, 202312 and 202311.
                CodMes -= 1;
                if (CodMes == 0)
                {
                    CodMes = 12;
                    CodAno -= 1;
                }
                // Padding by prefix and last two characters: month 3 gives "003" and then "03",
                // and month 12 gives "0012" and then "12".
                string sMes = "00" + CodMes.ToString();

                Nomina[i] = CodAno.ToString() + (sMes.Substring(sMes.Length - 2, 2));
            }
        }
        #endregion
    }

}
