/*
 * Builds a semicolon-separated text file with one line per employee vinculación that has a
 * retirement date and appears in LIQUIDACION_TCL for a given payroll code with procedencia 4. Call
 * Inicializar before Ejecutar. Inicializar stores the XML parameters, the request code and two
 * flags, and marks the request as in process. Ejecutar opens a connection and runs the query,
 * using ResultadoParametro to read the payroll code. It writes each row through
 * HerramientasReportes, then closes and stores the file and moves the request to Terminado. Any
 * exception is logged and the request is set to Error with the exception text.
 */
#region   .NET    NameSpaces

using      System.Data;
using      System.Xml;
using      System.Text;
using      System;

#endregion    .NET    NameSpaces

#region     EVROLIN    NameSpaces

using      EVROLIN.HG.BD;
using      EVROLIN.HG.Proceso;
using      EVROLIN.HG.Comun;



#endregion   EVROLIN    NameSpaces



namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Descripción breve de IxmetixRetiroNomina.
    /// </summary>
    public class IxmetixRetiroNomina : BaseBD, IArchivosPLanos
    {
    
        /// <summary>
        /// Holds the state of the file being built between inicializarGeneracionArchivo,
        /// EscribirLinea and TerminarGeneracionArchivo, so those calls must run in that order on
        /// this one instance.
        /// </summary>
        private HerramientasReportes  prcHerramientas;       
        /// <summary>
        /// Kept as a field so the finally block in Ejecutar can reach it after the try scope.
        /// </summary>
        private IDbConnection   cnBD;
   
        private PeticionBD      bdPeticion;
        private UtilHG          Funcion ;
        private UtilRptBD       Util; 
        /// <summary>
        /// Request whose state Ejecutar reports; set only by Inicializar.
        /// </summary>
        private long           CodPeticion;            
        private bool           bCterEspeciales;
        private bool           bArchivoBase;
        /// <summary>
        /// Parameter XML parsed by ResultadoParametro; set by Inicializar.
        /// </summary>
        private string         sParamXML = "";
	


        #region Constructor

        /// <summary>
        /// All helpers are built on the same Motor that was passed to the base class.
        /// </summary>
        public IxmetixRetiroNomina(EVROLIN.HG.BD.Motor MotorBD):base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);                                     
            bdPeticion      = new PeticionBD(Motor);
            Funcion         = new UtilHG();
            Util            = new UtilRptBD(Motor);
           
        }



        #endregion Constructor


        #region  Metodos y Atributos Publicos

        /// <summary>
        ///Metodo Utilizado por la cola de procesamiento para llamar su codigo
        /// </summary>
        /// <param name="o">objeto para colita</param>
        public void  Ejecutar(object o)
        {
            // Entry point for the processing queue; the argument is ignored.
            Ejecutar();
        }    
        
        public void  Ejecutar()
        {

            // Also passed to ActualizarPeticion once the file has been stored.
            string         NombreArchivo = "IxmetixRetiroNomina";
            string         identdoc      = "LIQUIDACION_TCL";
            Decimal        NumFila;
		
            // Row counter that drives the progress messages.
            NumFila       = 0;
          
            StringBuilder linea;
            string        separador = ";";

            try
            {
              
                IDbCommand     comLocal;
                IDataReader    drReferencia;

                // The using disposes the connection; the finally block also closes it if it is
                // still open.
                using (cnBD = Motor.CrearConnection())
                {
              
                    cnBD.Open();
               
                    //Inicializar las variables utilizadas por el proceso de generacion del archivo
                    prcHerramientas.inicializarGeneracionArchivo(NombreArchivo,identdoc, bArchivoBase,
                                                                  Encoding.Default);
               
                    linea = new StringBuilder();


                    using (comLocal = Motor.CrearCommand(cnBD))
                    {
                        // The subquery collects distinct NUMVINCULACION values for the payroll
                        // code, which is bound as a parameter, and CODPROCEDENCIA 4. The join then
                        // keeps only vinculaciones with a RETIROFECHA, and ALIASNUMERO_FRTH maps
                        // the retirement cause under 'FINDRETNOMINA'.
                        comLocal.CommandText = @"SELECT 
                                                    V.CODEMPLEADO,
                                                    " + Motor.Sql.Owner() + @"ALIASNUMERO_FRTH('FINDRETNOMINA',V.CODCAUSARETIRO) CODCAUSARETIRO,
                                                    V.RETIROFECHA
                                                    FROM VINCULACION_TPP V 
                                                    INNER JOIN 
                                                    (
                                                    SELECT 
                                                    DISTINCT(L.NUMVINCULACION) NUMVINCULACION
                                                    FROM 
                                                    LIQUIDACION_TCL L
                                                    WHERE
                                                    1=1
                                                    AND L.CODNOMINA=" + Motor.CrearParam(comLocal, "Liquidacion", ResultadoParametro(0))  + @" AND L.CODPROCEDENCIA = 4
                                                    ) L ON L.NUMVINCULACION = V.NUMVINCULACION AND V.RETIROFECHA IS NOT NULL";

                        using (drReferencia = comLocal.ExecuteReader())
                        {
                            while (drReferencia.Read())
                            {
                                // The builder is reused, so it is emptied before each row.
                                linea.Clear();

                                NumFila             = NumFila + 1;


                                // Progress is reported on the first row and on every 500th row (1,
                                // 500, 1000, ...), which limits database writes on large results.
                                if ( NumFila == 1 || ( NumFila % 500 == 0 ))
                                  bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + NumFila);

			
                                // The line format is employee;cause;date, with no separator after
                                // the date.
                                linea.Append(drReferencia.GetValue(0).ToString() + separador);

                                linea.Append(drReferencia.GetValue(1).ToString() + separador);

                                // The value is converted to text and parsed again as a date, so
                                // day 5 of month 3 prints as 05/03 followed by the four-digit
                                // year.
                                linea.Append(DateTime.Parse(drReferencia.GetValue(2).ToString()).ToString("dd/MM/yyyy"));
                      

                                // The result is assigned back because the helper returns the
                                // builder to use from then on.
                                if (bCterEspeciales)
                                    linea = prcHerramientas.ReemplazarCaracteresEspeciales(linea);

                                // Receives the reader while it is still on the current row.
                                prcHerramientas.GenerarNodoGuia(drReferencia);

                                prcHerramientas.EscribirLinea(linea, true, false, 0);

                            }
                        }
                    }
               
              
                    // These status messages track the steps after the loop; a failure in any step
                    // lands in the catch block.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
               
                    //terminar el proceso de generar archivo
                    prcHerramientas.TerminarGeneracionArchivo();

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");
                
               
                    // Stores the finished file as TXT under the request, using the ArchivoBase
                    // flag given to Inicializar.
                    prcHerramientas.InsertarArchivoPlano(bArchivoBase,
                                                         CodPeticion,
                                                         "TXT",
                                                         null);
              
                    // Only reached if every previous step succeeded.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
              

                    bdPeticion.ActualizarPeticion(CodPeticion, NombreArchivo);
                }
            
            }
            catch (Exception e)
            {
                // Logs the exception first, then records its full text as the Error state of the
                // request.
                UtilHG.EventoCatch(e);

                //Indica que el procesamiento no termino como era deseado
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, e.ToString());

            }
            finally
            {
                // cnBD is null if CrearConnection threw before assignment, so it is checked before
                // State.
                if (cnBD != null && cnBD.State == ConnectionState.Open)
                    cnBD.Close();
            }
        }
        

        /// <summary>
        /// Must run before Ejecutar, which reads every value stored here.
        /// </summary>
        public void Inicializar(string      ParamXML,
                                long        pCodPeticion,
                                bool        CterEspeciales,
                                bool        ArchivoBase)
        {
        
            //se inicializan variables propias de la clase
            sParamXML           = ParamXML;
            CodPeticion         = pCodPeticion;
            CterEspeciales      = CterEspeciales;
            ArchivoBase         = ArchivoBase;
            // These two fields are the ones Ejecutar reads.
            bCterEspeciales      = CterEspeciales;
            bArchivoBase         = ArchivoBase;
           
            bdPeticion      = new PeticionBD(Motor);
            // The first status written for the request.
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");

          
         
        }

        #endregion  Metodos y Atributos Publicos


        #region Metodos y Atributos


        /// <summary>
        /// Returns the value of the Param at position iIndex (zero-based) under Params in the first
        /// PeticionReporte element of sParamXML.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {

            Decimal Codigo;
            object Resultado;
            string tipoValor;
            XmlDocument oXmlv = new XmlDocument();

            oXmlv.LoadXml(sParamXML);

            XmlNode nodoPeticionXML = oXmlv.GetElementsByTagName("PeticionReporte").Item(0);

            XmlNode nodoParamXML = nodoPeticionXML.SelectSingleNode("Params").SelectNodes("Param").Item(iIndex);

            //Obtiene el codigo del XML
            Codigo = Decimal.Parse(nodoParamXML.SelectSingleNode("Cod").InnerText);
            tipoValor = nodoParamXML.SelectSingleNode("TipoDato").InnerText.ToString();


            // A TipoDato of "F" means a date, given as four-digit year/month/day with slashes. Any
            // other type returns the Valor text unchanged.
            if (tipoValor == "F")
            {
                Resultado = DateTime.ParseExact(nodoParamXML.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);

            }
            else
            {
                Resultado = nodoParamXML.SelectSingleNode("Valor").InnerText.ToString();
            }

            return Resultado;

        }

        #endregion Metodos y Atributos
    }
}
