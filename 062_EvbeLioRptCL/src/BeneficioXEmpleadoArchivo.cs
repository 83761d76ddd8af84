/*
 * Writes a semicolon-separated flat file of benefit entitlements per employee for one report
 * request. Inicializar must run first: it stores the parameter XML, the request code and two
 * flags, and marks the request as in process. Ejecutar writes a header row, then runs one query
 * filtered by employee range, optional link and benefit types, and a date window. It writes one
 * line per row through HerramientasReportes, stores the file and sets the request to finished, or
 * to error on any exception. ResultadoParametro reads each filter value from the XML by position.
 */
using System;
using System.Linq;
using System.Text;
using EVROLIN.HG.BD;
using System.Xml;
using System.Data;



namespace EvbeLio.Rpt.CL
{
    public class BeneficioXEmpleadoArchivo : BaseBD, EVROLIN.HG.Proceso.IArchivosPLanos  
{
        /// <summary>
        /// Every file step in Ejecutar goes through this one instance, which the constructor
        /// creates.
        /// </summary>
        EVROLIN.HG.Proceso.HerramientasReportes prcHerramientas;
        private IDbConnection cnBD;
        /// <summary>
        /// Stays empty until Inicializar runs; an empty string makes LoadXml in ResultadoParametro
        /// throw, so Ejecutar would only record an error.
        /// </summary>
        private string sParamXML = "";
        PeticionBD bdPeticion;
        /// <summary>
        /// Request code used in every status change and in InsertarArchivoPlano.
        /// </summary>
        private long CodPeticion;
        /// <summary>
        /// When true, each detail line goes through ReemplazarCaracteresEspeciales; the header line
        /// does not.
        /// </summary>
        private Boolean bCterEspeciales;
        private Boolean bArchivoBase;
        public BeneficioXEmpleadoArchivo(Motor MotorBD)
            : base(MotorBD)
        {
            prcHerramientas = new EVROLIN.HG.Proceso.HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
        }
        /// <summary>
        /// Ignores its argument; the single object parameter fits delegates such as WaitCallback.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }
        public void Ejecutar()
        {

            string sPuntoComa = ";";
            // SQL fragments that stay empty unless the matching parameter asks for one specific
            // value.
            string sVinculacionTipo = "";
            string sTipoBeneficio = "";
            
            Decimal dContador = 0;
            string sFormatoFecha = "dd/MM/yyyy";

            try
            {
                using (cnBD = Motor.CrearConnection())
                {
                    // The output is started before the connection opens; if anything later throws,
                    // the catch marks the request failed and InsertarArchivoPlano is never
                    // reached.
                    prcHerramientas.inicializarGeneracionArchivo("BeneficioXEmpleado", "Beneficio", bArchivoBase);

                    // Every field, the last one included, ends with a semicolon, so each line has
                    // a trailing separator; detail lines keep these eleven columns in this order.
                    StringBuilder sQuery = new StringBuilder();
                    sQuery.Append("CODEMPLEADO" + sPuntoComa);
                    sQuery.Append("NUMERODOCUMENTO" + sPuntoComa);
                    sQuery.Append("NOMBRE" + sPuntoComa);
                    sQuery.Append("CARGO" + sPuntoComa);
                    sQuery.Append("GRADO" + sPuntoComa);
                    sQuery.Append("BENEFICIO" + sPuntoComa);
                    sQuery.Append("PORTAFOLIO" + sPuntoComa);
                    sQuery.Append("FECHAINICIAL" + sPuntoComa);
                    sQuery.Append("DIAS" + sPuntoComa);
                    sQuery.Append("VALOR" + sPuntoComa);
                    sQuery.Append("OBSERVACIONES" + sPuntoComa);

                    prcHerramientas.EscribirLinea(sQuery, true,false,0);
                    cnBD.Open();
                    // Parameter 2 set to "%" and parameter 3 set to "9" mean no filter; any other
                    // value appends a bound equality test. These two parameters get their values
                    // when created, unlike the four bound further down.
                    using (IDbCommand cmd = Motor.CrearCommand(cnBD))
                    {
                        // Para indicar el tipo de vinculacion
                        if (ResultadoParametro(2).ToString() != "%")
                            sVinculacionTipo = " AND vd.CodVinculacionTipo = " + Motor.CrearParam(cmd, "VinculacionTipo", ResultadoParametro(2));

                        // Para indicar el tipo de Beneficio

                        if (ResultadoParametro(3).ToString() != "9")
                            sTipoBeneficio = " AND BT.CODBENEFICIOTIPO = " + Motor.CrearParam(cmd, "BeneficioTipo", ResultadoParametro(3)); 


                        // Only the latest link detail per NUMVINCULACION (highest FECHAINI) is
                        // used. DIAS exists only for benefit DIASM: VALORDISFRUTE * 30 divided by
                        // BasicoFecha_FRPP, rounded, so 600000 * 30 / 1800000 gives 10. VALOR
                        // takes VG.VALOR when VALORDISFRUTE equals the group element, otherwise
                        // VALORDISFRUTE. A novelty qualifies when its occurrence date or its
                        // period overlaps FechaIni..FechaFin, or when it is open-ended and starts
                        // by FechaFin; subscriptions are tested the same way. Rows are ordered by
                        // benefit code.
                        cmd.CommandText =
                           "SELECT E.CODEMPLEADO, E.NUMDOCUMENTO, E.EMPLEADO, VC.CARGO, VC.GRADO, B.BENEFICIO, BC.BENEFICIOCLASE PORTAFOLIO, " +
                            "BD.FECHAOCURRENCIADISFRUTE, CASE BDS.CODBENEFICIO WHEN 'DIASM' THEN CAST(ROUND(( BD.VALORDISFRUTE * 30 / " + Motor.Sql.Owner() + 
                            "BasicoFecha_FRPP(VD.NUMVINCULACION,BS.FECHAINI) ),0 ) AS INT) ELSE NULL END DIAS, " +
                            "CASE WHEN BD.VALORDISFRUTE = VG.ELEMENTO THEN VG.VALOR ELSE BD.VALORDISFRUTE END VALOR, " +
                            "BDS.OBS, B.CODBENEFICIO	" +
                            " FROM EMPLEADO_VIPP E, VINCULACION_TPP V, VINCULACIONDET_TPP VD, DISFRUTENOVEDAD_VRBE BD " +
                            "LEFT JOIN BENEFICIOSUSCRIPCIONDET_TBE BDS ON BDS.NUMVINCULACION = BD.NUMVINCULACION AND BD.CODBENEFICIO = BDS.CODBENEFICIO, " +
                            
                            "BENEFICIO_TBE B left JOIN  VALORGRUPO_TCL VG ON VG.GRUPO = B.CODCONCEPTO, " +
                            "BENEFICIOTIPO_TBE BT, VINCULACIONTIPO_TPP VT, VINCULACIONCARGOEMPRESA_VIPP VC, BENEFICIOCLASE_TBE BC, " +
                            "BENEFICIOSUSCRIPCION_TBE BS " +
                            "WHERE E.CODEMPLEADO = VD.CODEMPLEADO " +
                            " AND V.NUMVINCULACION = VD.NUMVINCULACION " +
                            "AND VC.NUMVINCULACION = V.NUMVINCULACION " +
                            "AND vd.numvinculacion = bs.numvinculacion " +
                            "AND VC.VINCULACIONDET = VD.VINCULACIONDET " +
                            "AND B.CODBENEFICIO = BD.CODBENEFICIO " +
                            "AND B.CODBENEFICIOTIPO = BT.CODBENEFICIOTIPO " +
                            "AND BD.NUMVINCULACION = V.NUMVINCULACION " +
                            "AND BC.CODBENEFICIOCLASE = B.CODBENEFICIOCLASE " +
                            " AND (VG.ELEMENTO = BD.VALORDISFRUTE OR VG.ELEMENTO IS NULL) " +
                            "AND VT.CODVINCULACIONTIPO = VD.CODVINCULACIONTIPO " +
                            "AND VD.FECHAINI= (SELECT MAX (V2.FECHAINI) FROM VINCULACIONDET_TPP V2 WHERE VD.NUMVINCULACION = V2.NUMVINCULACION) " +
                            "AND E.CODEMPLEADO BETWEEN " + Motor.CrearParam(cmd, "EmpleadoIni") + "   AND " + Motor.CrearParam(cmd, "EmpleadoFin") + sVinculacionTipo + sTipoBeneficio +
                            " AND ( (BD.FECHAOCURRENCIADISFRUTE BETWEEN " + Motor.CrearParam(cmd, "FechaIni") + "  AND " + Motor.CrearParam(cmd, "FechaFin") + " ) " +
                            " OR ( " + Motor.NombreParam("FechaIni") +  "   between BD.fechaIni AND BD.fechaFin )  " +
                            " OR ( " + Motor.NombreParam("FechaFin") + "   between BD.fechaIni AND BD.fechaFin )" +
                            " OR ( BD.fechaIni between " + Motor.NombreParam("FechaIni") + " AND " + Motor.NombreParam("FechaFin") + " )" +
                             " OR (BD.fechaIni <= " + Motor.NombreParam("FechaFin") + "  AND   BD.fechaFin IS NULL) ) " +
                             " AND ( (BS.FECHAINI BETWEEN " + Motor.NombreParam("FECHAINI") + " AND " + Motor.NombreParam("FECHAFIN") + " ) " +
                            " OR (" + Motor.NombreParam("FECHAINI") + " between BS.fechaIni AND BS.fechaFin )  " +
                            " OR (" + Motor.NombreParam("FECHAFIN") + "  between BS.fechaIni AND BS.fechaFin ) " +
                             "OR (BS.fechaIni <= " + Motor.NombreParam("FECHAFIN") + "  AND   BS.fechaFin IS NULL) )" +
                            "AND ((VG.FECHAINI BETWEEN    BD.FECHAINI " +
                            " AND    BD.FECHAFIN " +
                            " )OR (   BD.FECHAINI  between VG.fechaIni AND VG.fechaFin )OR (   BD.FECHAFIN    between VG.fechaIni AND VG.fechaFin )OR (VG.fechaIni <=     BD.FECHAINI   AND   VG.fechaFin IS NULL)" +
                            "OR VG.ELEMENTO IS NULL) " +
                            "AND (BS.CODSUSCRIPCION = BDS.CODSUSCRIPCION OR BDS.CODSUSCRIPCION IS NULL) ORDER BY B.CODBENEFICIO";
                        
                        // Parameters 0 and 1 give the employee code range and 4 and 5 the date
                        // window; the NombreParam references in the text reuse these.
                        Motor.ValorParam(cmd, "EmpleadoIni", ResultadoParametro(0));
                        Motor.ValorParam(cmd, "EmpleadoFin", ResultadoParametro(1));
                        Motor.ValorParam(cmd, "FechaIni", ResultadoParametro(4));
                        Motor.ValorParam(cmd, "FechaFin", ResultadoParametro(5));
                        
                        // Timeout is in seconds, so the query may run about 16 minutes before
                        // failing.
                        cmd.CommandTimeout = 1000;

                        using (IDataReader drLectura = cmd.ExecuteReader())
                        {
                            while (drLectura.Read())
                            {
                                dContador += 1;
                                // Status is written on row 1 and then on every 500th row (500,
                                // 1000, ...), not on each row.
                                if (dContador == 1 || (dContador % 500) == 0)
                                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + dContador);


                                sQuery.Clear();
                                sQuery.Append(drLectura.GetValue(0) + sPuntoComa);
                                sQuery.Append(drLectura.GetValue(1) + sPuntoComa);
                                sQuery.Append(drLectura.GetValue(2) + sPuntoComa);
                                sQuery.Append(drLectura.GetValue(3) + sPuntoComa);
                                sQuery.Append(drLectura.GetValue(4) + sPuntoComa);
                                sQuery.Append(drLectura.GetValue(5) + sPuntoComa);
                                sQuery.Append(drLectura.GetValue(6) + sPuntoComa);
                                sQuery.Append(drLectura.GetDateTime(7).ToString(sFormatoFecha) + sPuntoComa);
                                // DIAS is null except for DIASM; DBNull turns into an empty
                                // string, so the field is left blank.
                                sQuery.Append(drLectura.GetValue(8).ToString().Trim() + sPuntoComa);
                                // Truncate drops the fraction toward zero: 1234.99 is written as
                                // 1234 and -5.7 as -5.
                                sQuery.Append(Decimal.Truncate(drLectura.GetDecimal(9)).ToString() + sPuntoComa);
                                sQuery.Append(drLectura.GetValue(10).ToString().Trim() + sPuntoComa);

                                // The builder returned by the replacement becomes sQuery and is
                                // cleared again on the next row.
                                if (bCterEspeciales)
                                    sQuery = prcHerramientas.ReemplazarCaracteresEspeciales(sQuery);

                                prcHerramientas.GenerarNodoGuia(drLectura);

                                prcHerramientas.EscribirLinea(sQuery,true,false,0);

                            }
                        }
                    }
                    // The file is closed before it is inserted as TXT under the request, and
                    // status messages bracket each step.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                    prcHerramientas.TerminarGeneracionArchivo();
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");
                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT");
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
            }
            catch (Exception ex)
            {
                // Any failure, including bad parameter XML, ends here: it goes to EventoCatch and
                // the full exception text becomes the request's error state; nothing is rethrown.
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                if (cnBD != null && cnBD.State == ConnectionState.Open)
                    cnBD.Close();
            }
        }


        
		/// <summary>
		/// Replaces the PeticionBD made in the constructor and at once sets the request to in
		/// process.
		/// </summary>
		public void Inicializar(String ParamXML, long pCodPeticion, Boolean CterEspeciales,Boolean ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;
            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }
       
      
        
	    
		/// <summary>
		/// Reparses the whole XML on every call. It takes the first PeticionReporte element and the
		/// zero-based Param under its Params, so index 2 is the third Param; an index past the end
		/// yields a null node and a NullReferenceException. Cod must parse as a decimal.
		/// </summary>
		private Object ResultadoParametro(int iIndex)
        {
            Decimal iCod;
            Object oValor;
            String sTipoDato;

            XmlDocument XMLDoc = new XmlDocument();
            XMLDoc.LoadXml(sParamXML);


            XmlNode Nodo = XMLDoc.GetElementsByTagName("PeticionReporte")[0];
            XmlNode Param = Nodo.SelectSingleNode("Params").SelectNodes("Param")[iIndex];
            iCod = Decimal.Parse(Param.SelectSingleNode("Cod").InnerText);
            sTipoDato = Param.SelectSingleNode("TipoDato").InnerText.ToString();
            
            // TipoDato F returns a DateTime read strictly as yyyy/MM/dd; any other type returns
            // the raw text.
            if (sTipoDato == "F")            
                oValor = DateTime.ParseExact(Param.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                oValor = Param.SelectSingleNode("Valor").InnerText.ToString();
                
            return oValor;
        }
    }
}
