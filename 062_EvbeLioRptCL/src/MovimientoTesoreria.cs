/*
 * Builds a comma-separated treasury movement file for one payroll. A single grouped query sums
 * liquidation values per bank auxiliary and per concept auxiliary, and each result row becomes one
 * line written through HerramientasReportes. Inicializar must run before Ejecutar, because it
 * stores the request XML that ResultadoParametro parses and the request code used in every
 * PeticionBD status change. Parameter 0 is the payroll code: it is bound into the query and cut
 * into year and month for the description. Parameter 1 must be a date parameter. Any exception is
 * logged and leaves the request in the Error state with the exception text.
 */
using System;
using System.Text;
using System.Data;
using System.Xml;

using EVROLIN.HG.Comun;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;


namespace EvbeLio.Rpt.CL
{
    public class MovimientoTesoreria : BaseBD, EVROLIN.HG.Proceso.IArchivosPLanos 
    {
        /// <summary>
        /// Owns the output file. Ejecutar drives it in a fixed order: inicializarGeneracionArchivo,
        /// then EscribirLinea for each row, then TerminarGeneracionArchivo, and finally
        /// InsertarArchivoPlano.
        /// </summary>
        private HerramientasReportes prcHerramientas;

        /// <summary>
        /// Assigned by the using block in Ejecutar; the finally block there closes it only when it
        /// is not null and still open.
        /// </summary>
        private IDbConnection cnBD;
        private PeticionBD bdPeticion;
        private long CodPeticion;
        private bool bCterEspeciales;
        private bool bArchivoBase;

        private string sParamXML = "";
        private string sSeparador = ",";
                                                            
        public MovimientoTesoreria(Motor MotorBD) : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
        }

        /// <summary>
        /// Metodo que ejecuta la generacion de archivo plano
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        } 
        
        public void Ejecutar()
        {
            string ModuloCodigo = "MovimientoTesoreria";
            string ModuloClase = "MovimientoTesoreria";
            // numFilas numbers the lines and is written as the last field of each one. numReg is
            // the count returned by EscribirLinea, passed back to it on the next call.
            long numFilas = 0;
            long numReg = 0;

            System.DateTime Fecha;
            StringBuilder linea = new StringBuilder();
            string sCodMes = "";
            string sDescripcion = "";

            decimal Registro = 0;

            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");

            try
            {
                using (cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();

                    //Inicializar la Generacion de Archivo Plano
                    prcHerramientas.inicializarGeneracionArchivo(ModuloCodigo, ModuloClase, bArchivoBase);

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Encabezado");

                    linea.Clear();

                    IDbCommand cmdTransacion = Motor.CrearCommand();

                    try
                    {
                        // Every 'I' row gets the literal '1' as its second column, so income
                        // values collapse into one sum per bank auxiliary. 'D' rows are split by
                        // the accounting auxiliary of their third party. Each liquidation row is
                        // tied to its bank through liquidacionBase_TCL on CodNomina and
                        // NumVinculacion.
                        cmdTransacion.CommandText = " Select  aliasnumerovd_frh('AUXILIARBANCO',Lb.CodBanco,0), Decode(Lq.TipoConcepto,'I','1','D',aliasnumerovd_frh('AUXILIARCTABLE',lq.CodTercero,0),'0'), Sum(Lq.Valor) From ProcesoLiquidacion_TCL Pl,Liquidacion_TCL Lq,liquidacionBase_TCL Lb Where Pl.CodNomina=" + Motor.CrearParam(cmdTransacion, "CodNomina") +
                                                    " and Lq.CodNomina=Pl.CodNomina and Lq.TipoConcepto in('I','D') and Lb.CodNomina=Lq.CodNomina and Lb.NumVinculacion=Lq.NumVinculacion" +
                                                    " group by aliasnumerovd_frh('AUXILIARBANCO',Lb.CodBanco,0),Decode(Lq.TipoConcepto,'I','1','D',aliasnumerovd_frh('AUXILIARCTABLE',lq.CodTercero,0),'0')";

                        Motor.ValorParam(cmdTransacion, "CodNomina", ResultadoParametro(0));

                        // The cast only succeeds when parameter 1 has TipoDato 'F', which makes
                        // ResultadoParametro return a DateTime; otherwise the InvalidCastException
                        // ends in the outer catch.
                        Fecha = (DateTime)ResultadoParametro(1);
                        // Year and month come from the payroll code text, e.g. "202403..." gives
                        // "ANO:2024 MES:03 PERIODO:1". The code needs at least six characters or
                        // Substring throws.
                        sDescripcion = string.Format("CANCELACION NOMINA DOCENTES ANO:{0} MES:{1} PERIODO:{2}", ResultadoParametro(0).ToString().Substring(0,4), ResultadoParametro(0).ToString().Substring(4,2),"1");

                        cmdTransacion.Connection = cnBD;

                        using (IDataReader drDatos = cmdTransacion.ExecuteReader())
                        {
                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle (Final)");
                            while (drDatos.Read())
                            {
                                numFilas++;
                                linea.Clear();
                                Registro += 1;
                                // Status is refreshed on the first row and on every 500th row,
                                // e.g. rows 1, 500 and 1000.
                                if (Registro == 1 || Registro % 500 == 0)                                   
                                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + Registro.ToString());

                                linea.Append("1"+ sSeparador);
                                linea.Append("121" + sSeparador);
                                linea.Append("1" + sSeparador);
                                // The period comes from the date parameter, e.g. 15 March 2024
                                // gives "202403".
                                linea.Append(Fecha.ToString("yyyyMM") + sSeparador);
                                linea.Append("111005004" + sSeparador);
                                linea.Append(drDatos.GetValue(0)?.ToString() + sSeparador);
                                linea.Append(drDatos.GetValue(1)?.ToString() + sSeparador);
                                linea.Append("29" + sSeparador);
                                linea.Append("E" + sSeparador);
                                // The summed value is written with a leading minus sign, e.g. a
                                // sum of 1500.00 becomes "-1500.00".
                                linea.Append("-" + drDatos.GetValue(2)?.ToString() + sSeparador);
                                // The current date, not the date parameter, fills this field and
                                // the two later date fields, as dd/MM/yyyy.
                                linea.Append(System.DateTime.Now.ToString("dd/MM/yyyy") + sSeparador);
                                linea.Append(System.DateTime.Now.ToString("dd/MM/yyyy") + sSeparador);
                                linea.Append("NOMHUMANO" + sSeparador);
                                linea.Append(System.DateTime.Now.ToString("dd/MM/yyyy") + sSeparador);
                                linea.Append(sDescripcion + sSeparador);
                                linea.Append(numFilas);

                                // ReemplazarCaracteresEspeciales returns the builder to continue
                                // with, so its result is assigned back to linea.
                                if (bCterEspeciales)
                                    linea = prcHerramientas.ReemplazarCaracteresEspeciales(linea);

                                prcHerramientas.GenerarNodoGuia(drDatos);
                                numReg = prcHerramientas.EscribirLinea(linea, true, false, numReg);
                            }
                        }
                    }
                    finally
                    {
                        if (cmdTransacion != null) cmdTransacion.Dispose();
                    }
                    // Generation is terminated before the file is inserted, and the request is
                    // marked Terminado only after the insertion returns.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Terminar Generacion de Archivo");
                    prcHerramientas.TerminarGeneracionArchivo();
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Insertar Archivo");

                
                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT");
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally 
            {
                if (cnBD != null && cnBD.State == System.Data.ConnectionState.Open) cnBD.Close();
            }
        }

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

            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;

            // Replaces the PeticionBD created in the constructor. The request is set to
            // "Iniciando..." here and again when Ejecutar starts.
            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }

        /// <summary>
        /// Obtiene los valores de  un parametro (posicion del parametro)
        /// </summary>
        /// <param name="iIndex"></param>
        /// <returns></returns>
        private object ResultadoParametro (int iIndex) 
        {
            decimal CodParametro;
            object ValorParametro;
            string TipoParametro;
            XmlDocument doc = new XmlDocument();

            // The whole XML is parsed again on every call.
            doc.LoadXml(sParamXML);

            XmlNode PeticionReporte = doc.GetElementsByTagName("PeticionReporte")[0];
			// Takes the first PeticionReporte element and the Param at zero-based position iIndex
			// inside Params. An index past the end yields null, and the next line then throws a
			// NullReferenceException.
			XmlNode Params = PeticionReporte.SelectSingleNode("Params").SelectNodes("Param")[iIndex];
				
			CodParametro = decimal.Parse(Params.SelectSingleNode("Cod").InnerText);
			TipoParametro = Params.SelectSingleNode("TipoDato").InnerText.ToString();
			// Type 'F' values must match "yyyy/MM/dd" exactly, e.g. "2024/03/15"; every other type
			// comes back as the raw text of Valor.
			if (TipoParametro == "F")
				ValorParametro = System.DateTime.ParseExact(Params.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
			else
				ValorParametro = Params.SelectSingleNode("Valor").InnerText.ToString();
			
			return ValorParametro;
        }
    }

}
