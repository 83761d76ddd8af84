/*
 * Exports electronic payroll records filtered by period, a list of states and a document-number
 * range into a semicolon-delimited file, optionally converted to an Excel workbook, and stores it
 * against a report request. Inicializar must run first: it keeps the request XML, deserializes it
 * and marks the request as in process. Ejecutar then reads four positional parameters from that
 * XML, opens a connection, writes the header row, and lets Detalle stream one line per record,
 * decoding the RESPONSE column through ConvertBase. The shared StringBuilder sbLinea and the row
 * counter dFila carry state between these methods. Any exception inside the try block marks the
 * request as failed, with the exception text as its message.
 */
#region 

using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using System.Xml;
using EVROLIN.HG.Proceso;
using Newtonsoft.Json.Linq;

#endregion

namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Report generator driven through IArchivosPLanos; all file writing goes through the
    /// HerramientasReportes helper created in the constructor.
    /// </summary>
    public class NominaElectronicaExcel : BaseBD, IArchivosPLanos
    {
        public string sMeses = "";
        public string sMesesSql = "";

        public long Posicion = 0;
        /// <summary>
        /// Field delimiter appended after every column, including the last one. It must stay one
        /// character, because the XLSX branch converts it with char.Parse.
        /// </summary>
        public string sSeparador = ";";


        #region Atributos

        private string sNombreClase, sModulo, sEspacioNombres; //Datos Principales que se deben Inicializar
        private long CodPeticion;

        /// <summary>
        /// When true, each detail line goes through ReemplazarCaracteresEspeciales before it is
        /// written.
        /// </summary>
        private bool bCterEspeciales;

        private bool bArchivoBase;

        private StringBuilder sbLinea;

        private PeticionBD bdPeticion;
        private PeticionReporte oPeticionReporte;
        private HerramientasReportes prcHerramientas;

        // DECLARACION DE LAS VARIABLES DE CONEXION Y OBJETOS NECESARIOS 
        IDbConnection cnBD;
        IDbCommand dcDetalle;
        IDataReader drDetalle;

        IDbCommand dcEncabezado;
        IDataReader drEncabezado;

        //Cantidad de filas procesadas;
        private Decimal dFila = 0;
        #endregion

        private UtilHG Funcion;
        private UtilRptBD Util;

        #region Constructor

        public NominaElectronicaExcel(Motor MotorBD) : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);
        }

        /// <summary>
        /// Must be called before Ejecutar, which reads both sParamXML (through ResultadoParametro)
        /// and oPeticionReporte.Formato.
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;
            bdPeticion = new PeticionBD(Motor);

            oPeticionReporte = (PeticionReporte) Xml.Deserializar(typeof(PeticionReporte), ParamXML);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }

        #endregion

        #region métodos Generales

        private string sParamXML = ""; //Parametros que recibe el método generar

        /// <summary>
        /// Parses sParamXML again on every call and returns the value of the iIndex-th Param under
        /// Params. A TipoDato of "F" gives a DateTime parsed as yyyy/MM/dd; any other type gives
        /// the raw text. An index past the last Param yields a null node, so the next access
        /// throws. Cod must be numeric or Decimal.Parse throws.
        /// </summary>
        private Object ResultadoParametro(int iIndex)
        {
            Decimal iCod;
            string sTipoDato;
            Object sValor;

            XmlDocument xDoc = new XmlDocument();

            xDoc.LoadXml(sParamXML);
            XmlNode xPeticionReporte = xDoc.GetElementsByTagName("PeticionReporte")[0];
            XmlNode xParam = xPeticionReporte.SelectSingleNode("Params").SelectNodes("Param")[iIndex];

            iCod = Decimal.Parse(xParam.SelectSingleNode("Cod").InnerText);
            sTipoDato = xParam.SelectSingleNode("TipoDato").InnerText.ToString();
            if (sTipoDato == "F")
                sValor = DateTime.ParseExact(xParam.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd",
                    null);
            else
                sValor = xParam.SelectSingleNode("Valor").InnerText.ToString();

            return sValor;
        }

        #endregion

        #region IArchivoPlano Members

        /// <summary>
        /// Ignores its argument and runs the same export as the parameterless overload.
        /// </summary>
        public void Ejecutar(Object o)
        {
            Ejecutar();
        }

        public void Ejecutar()
        {
            // Realiza la ejecución del reporte

            string sModulo = "HistorialNominaPorEmpleado";
            string sNombreClase = "HistorialNominaPorEmpleado";

            // Parameter order is fixed: 0 is the period, 1 a comma-separated list of states, 2 and
            // 3 the inclusive document-number range. These reads run before the try block, so a
            // parse failure here reaches the caller without setting the Error state.
            string Periodo = ResultadoParametro(0).ToString();
            string Estado = ResultadoParametro(1).ToString();

            decimal CodEmpleadoIni = decimal.Parse(ResultadoParametro(2).ToString());
            decimal CodEmpleadoFin = decimal.Parse(ResultadoParametro(3).ToString());

            using (cnBD = Motor.CrearConnection())
            {
                prcHerramientas.inicializarGeneracionArchivo(sNombreClase, sModulo, bArchivoBase);
                sbLinea = new StringBuilder();
            
                    try
                    {
                        string EstrucArchi = oPeticionReporte.Formato;

                        cnBD.Open();

                        // The header goes first so the column titles form the first line of the
                        // file.
                        Encabezado(Posicion, sSeparador);

                        Detalle(cnBD, Posicion, CodEmpleadoIni, CodEmpleadoFin, Periodo, Estado, sSeparador
                            );
                        // With no matching rows, no file is inserted, but the request is still
                        // marked as finished below.
                        if (dFila > 0)
                        {
                            prcHerramientas.TerminarGeneracionArchivo();
          // Formato is compared case-insensitively with "XLSX". Any other value, such as "CSV",
          // stores the plain text file instead. A null Formato throws and ends in the Error state.
          if (EstrucArchi.ToUpper() == "XLSX")
                            {
                               char Delintador = char.Parse(sSeparador);
                                string Path= prcHerramientas.TextToExcel(Delintador , "HistorialNominaPorEmpleado", "Datos");
                                prcHerramientas.InsertarArchivo(bArchivoBase, CodPeticion, Path);
                            }
                            else
                            {
                                prcHerramientas.InsertarArchivoPlano(
                                    bArchivoBase, CodPeticion, "CSV", null);
                            }
                        }
                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                    }
                    catch (Exception e)
                    {
                        UtilHG.EventoCatch(e);
                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, e.ToString());
                    }
                    finally
                    {
                        // Closes the connection whether the export succeeded or failed. The using
                        // block then disposes it.
                        if (cnBD.State == ConnectionState.Open) cnBD.Close();
                    }
                }
            
            
        }

        /// <summary>
        /// Posicion is a value parameter, so the position returned by the helper is not seen by the
        /// caller.
        /// </summary>
        public void EscribirLinea(StringBuilder sbLinea, long Posicion, IDataReader dr,
            bool SaltoLineaFinal = true, bool LLenarReserva = true)
        {
            if (bCterEspeciales)
                sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);

            prcHerramientas.GenerarNodoGuia(dr);

            Posicion = prcHerramientas.EscribirLinea(sbLinea, SaltoLineaFinal, LLenarReserva, Posicion);
        }


        /// <summary>
        /// Overwrites a reserved field with a zero-padded value of exactly Posicion characters.
        /// Option 1 first truncates a decimal: "123.9" with width 6 gives "123", then "000123". A
        /// value longer than the width keeps its leftmost characters: "1234567" with width 5 gives
        /// "12345". Option 2 pads the text as given. Other options do nothing.
        /// </summary>
        public void EspaciosReservados(int opcion, long id, string Cadena, int Posicion)
        {
            switch (opcion)
            {
                case 1:
                    prcHerramientas.SobreEscribir(id
                        , Math.Truncate(decimal.Parse(Cadena)).ToString().PadLeft(Posicion, '0').Substring(0,
                            Posicion));
                    break;
                case 2:
                    prcHerramientas.SobreEscribir(id, Cadena.PadLeft(Posicion, '0').Substring(0, Posicion));
                    break;
            }
        }

        /// <summary>
        /// The twelve titles match, in the same order, the twelve columns that Detalle writes. The
        /// line is written at position 0 without filling reserves.
        /// </summary>
        public void Encabezado(long Posicion, string sSeparador)
        {
            /* AGREGAR LÍNEAS. UTILIZAR ESTE FORMATO*/
            sbLinea.Append("NOMINA ELECTRONICA" + sSeparador);
            sbLinea.Append("NUMERO DOCUMENTO" + sSeparador);
            sbLinea.Append("PERIODO" + sSeparador);
            sbLinea.Append("CONSECUTIVO" + sSeparador);
            sbLinea.Append("ESTADO" + sSeparador);
            sbLinea.Append("CODIGO PROCESO" + sSeparador);
            sbLinea.Append("REQUEST" + sSeparador);
            sbLinea.Append("RESPONSE" + sSeparador);
            sbLinea.Append("CUNE" + sSeparador);
            sbLinea.Append("SISTEMA" + sSeparador);
            sbLinea.Append("FECHA SISTEMA" + sSeparador);
            sbLinea.Append("CODIGO NOMINA" + sSeparador);

            /* NO BORRAR ESTA LÍNEA*/
            prcHerramientas.EscribirLinea(sbLinea, true, false, 0);
        }

        public void Detalle(
            IDbConnection cnBD
            , long Posicion
            , decimal CodEmpleadoIni
            , decimal CodEmpleadoFin
            , string Periodo
            , string Estado
            , string sSeparador
        )
        {
            using (dcDetalle = Motor.CrearCommand(cnBD))
            {
                // The state list is split on commas, and each part is formatted with
                // Motor.Sql.Cadena before the parts are joined for the IN clause. Spaces are not
                // trimmed, so in "A, B" the second state keeps its leading space.
                var TipoValoresEst= string.Join(",", Estado.Split(',').Select(c => Motor.Sql.Cadena(c)));
                
                // BETWEEN includes both ends of the document range.
                dcDetalle.CommandText = @"SELECT 
                                    CODNOMINAELECTRONICA, 
                                    NUMERODOCUMENTO,
                                    PERIODO,
                                    CONSECUTIVO,
                                    ESTADO,
                                    CODPROCESO,
                                    REQUEST,
                                    RESPONSE,
                                    CUNE,
                                    SISTEMA,
                                    FECHASISTEMA,
                                    CODIGONOMINA
                                    FROM 
                                    NOMINAELECTMAESTRA_TCL
                                    WHERE 
                                   PERIODO = " + Motor.Sql.Cadena(Periodo) + @"
                                            AND ESTADO IN ("+ TipoValoresEst +@")
                                            AND NUMERODOCUMENTO BETWEEN " + Motor.Sql.Numero(CodEmpleadoIni) + @" AND " + Motor.Sql.Numero(CodEmpleadoFin) + @"
                                            ";
                using (drDetalle = dcDetalle.ExecuteReader())
                {
                    while (drDetalle.Read())
                    {
                        // sbLinea is shared with the header and with earlier rows, so it is
                        // emptied before each record.
                        sbLinea.Clear();

                        /* Mensaje de la peticion y avance de fila */
                        this.dFila = this.dFila + 1;
                        // Progress is reported on row 1 and then on every 500th row (500, 1000,
                        // ...), which limits writes to the request table.
                        if (this.dFila == 1 || this.dFila % 500 == 0)
                            bdPeticion.CambiarEstado(this.CodPeticion, enumPeticionEstado.Proceso,
                                "En Proceso Detalle - Fila: " + this.dFila.ToString());
                        // RESPONSE (column 7) is stored as Base64-encoded UTF-8 JSON. An empty
                        // value gives an empty field. Other text that is not valid Base64 or JSON
                        // throws here, which stops the whole export and puts the request in the
                        // Error state.
                        var Response = ConvertBase(drDetalle.GetValue(7).ToString());
                        
                        /* AGREGAR LÍNEAS. UTILIZAR ESTE FORMATO*/
                        sbLinea.Append(drDetalle.GetValue(0).ToString() + sSeparador);
                        sbLinea.Append(drDetalle.GetValue(1).ToString() + sSeparador);
                        sbLinea.Append(drDetalle.GetValue(2).ToString() + sSeparador);
                        sbLinea.Append(drDetalle.GetValue(3).ToString() + sSeparador);
                        sbLinea.Append(drDetalle.GetValue(4).ToString() + sSeparador);
                        sbLinea.Append(drDetalle.GetValue(5).ToString() + sSeparador);
                        sbLinea.Append(drDetalle.GetValue(6).ToString() + sSeparador);
                        sbLinea.Append(Response + sSeparador);
                        sbLinea.Append(drDetalle.GetValue(8).ToString() + sSeparador);
                        sbLinea.Append(drDetalle.GetValue(9).ToString() + sSeparador);
                        sbLinea.Append(drDetalle.GetValue(10).ToString() + sSeparador);
                        sbLinea.Append(drDetalle.GetValue(11).ToString() + sSeparador);

                        /* NO BORRAR ESTA LÍNEA*/
                        if (bCterEspeciales)
                            sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);

                        // Reserves are not filled for detail lines.
                        EscribirLinea(sbLinea, Posicion, drDetalle, true, /*Llenar reservas*/false);
                    }
                }
            }
        }

        /// <summary>
        /// Decodes Base64 into UTF-8 JSON and summarizes the first element of its "DIAN" array. A
        /// missing or empty array gives "". For {"Valido":true,"Descripcion":"X"} the result is
        /// "Documento X". For an invalid entry with Descripcion "Rechazado" and Respuesta items
        /// "a,b" and "c", the result is "Rechazado  Respuesta: a°b| c". A missing Valido or
        /// Descripcion key, or a missing Respuesta on an invalid entry, throws.
        /// </summary>
        public string ConvertBase(string info)
        {
            if (string.IsNullOrWhiteSpace(info))
                return "";
            // Convertir cadena Base64 en bytes
            byte[] decodedBytes = Convert.FromBase64String(info);
            string jsonString = Encoding.UTF8.GetString(decodedBytes);
            
            // Analiza la cadena de texto para obtener el objeto JObject
            JObject jsonObject = JObject.Parse(jsonString);
            
            // Extrae el valor de la clave "DIAN"
            JArray dianArray = jsonObject["DIAN"]?.ToObject<JArray>();

            string cadena = "";
            // Verifica si el arreglo "DIAN" está presente y no está vacío
            if (dianArray != null && dianArray.Count > 0)
            {
                // Obtiene el primer objeto dentro del arreglo "DIAN"
                JToken dianObject = dianArray[0];

                // Extrae los valores de las claves "Valido" y "Descripcion"
                bool isValid = dianObject["Valido"].Value<bool>();
                cadena = cadena + (isValid?"Documento ":"") + dianObject["Descripcion"].Value<string>();
                
                if (!isValid)
                {
                    // Commas inside each response description become "°", and the descriptions are
                    // joined with "| ".
                    var respuestas = string.Join("| ", dianObject["Respuesta"].Select(r => r["descripcion"].ToString().Replace(",","°")).ToArray());
                    cadena = cadena + "  Respuesta: " + respuestas;
                }
            }

            return cadena;
        }
        #endregion
    }
}
