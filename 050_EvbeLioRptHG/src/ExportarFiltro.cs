/*
 * Exports the result of a SQL query, taken from the first parameter of the request's parameter
 * XML, to a semicolon-delimited CSV file and registers that file against a request. Inicializar
 * must run first, because it stores the XML and request code and marks the request as in process.
 * Ejecutar then opens a connection and builds the query through ResultadoParametro. It writes an
 * upper-cased header line and one line per row through HerramientasReportes, stores the file and
 * marks the request finished. Any exception is logged and written into the request's status as an
 * error, so callers learn of failures only through that status.
 */
using System;
using System.Data;
using System.Text;
using System.Xml;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;

namespace EvbeLio.Rpt.HG
{
    /// <summary>
    /// Metodos para la generacion de archivos planos
    /// </summary>
    public class ExportarFiltro : BaseBD, IArchivosPLanos
    {
        HerramientasReportes prcHerramientas;
        IDbConnection cnBD;
        ReporteBD bdReporte;
        PeticionBD bdPeticion;
        long CodPeticion;
        bool bCterEspeciales;
        bool bArchivoBase;
        string sParamXML = "";

        /// <summary>
        /// The helper and request-status objects built here share the engine passed to the base
        /// class; Inicializar later replaces bdPeticion with a fresh instance.
        /// </summary>
        public ExportarFiltro(Motor MotorBD)
            : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
        }

        #region IArchivosPlanos Members

        /// <summary>
        /// Ignores its argument and runs the export, giving a single-object signature usable as a
        /// thread or queue callback.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }

        public void Ejecutar()
        {
            string CodRequisito = "ExportarFiltro";
            string TipoRequisito = "Consulta";
            string Pie = ";";
            long PosEncabezado = 0;
            StringBuilder lineaSB = new StringBuilder();
            decimal iFila = 0;


            // Dates are written in this format, read from app settings with dd/MM/yyyy as the
            // fallback; other column types use their default ToString.
            string sFormatoFecha = UtilHG.LeerAppSettings("FormatoFechaCorto", "dd/MM/yyyy");
            try
            {
                using (cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();

                    prcHerramientas.inicializarGeneracionArchivo(CodRequisito, TipoRequisito, bArchivoBase, UTF8Encoding.UTF8);

                    // The Valor of the first Param in the request XML is the complete SQL text and
                    // runs as is; if that parameter is typed F, the parsed DateTime's string
                    // becomes the command text.
                    var sbCommandText = new StringBuilder(ResultadoParametro(0).ToString());

                    using (IDbCommand cmd = Motor.CrearCommand())
                    {
                        cmd.CommandText = sbCommandText.ToString();
                        cmd.Connection = cnBD;
                        using (IDataReader dr = cmd.ExecuteReader())
                        {
                            // Each column name is upper-cased and followed by the separator, so
                            // columns id and name give ID;NAME; with a trailing semicolon, and
                            // data lines follow the same pattern.
                            for (int iCol = 0; iCol < dr.FieldCount; iCol++)
                                lineaSB.Append(dr.GetName(iCol).ToUpper() + Pie);

                            // The header is written at position 0 and its returned position is not
                            // kept; only data lines carry PosEncabezado forward from one call to
                            // the next.
                            prcHerramientas.EscribirLinea(lineaSB, true, false, 0);

                            while (dr.Read())
                            {
                                iFila++;
                                // Progress is reported on the first row and then on every 500th
                                // row, for example rows 1, 500 and 1000, which limits status
                                // writes on large results.
                                if ((iFila == 1) || (iFila % 500 == 0))
                                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + iFila.ToString());

                                lineaSB.Clear();

                                for (int j = 0; j < dr.FieldCount; j++)
                                {
                                    // A null column arrives as DBNull, whose type is not DateTime,
                                    // so it takes the else branch, where DBNull.ToString yields an
                                    // empty field.
                                    if (typeof(DateTime) == dr[j].GetType())
                                        lineaSB.Append(((dr.GetValue(j) != null && (dr.GetValue(j) != System.DBNull.Value)) ? ((DateTime)dr.GetValue(j)).ToString(sFormatoFecha) : string.Empty) + Pie);
                                    else
                                        lineaSB.Append(dr.GetValue(j).ToString() + Pie);
                                }

                                prcHerramientas.GenerarNodoGuia(dr);
                                PosEncabezado = prcHerramientas.EscribirLinea(lineaSB, true, false, PosEncabezado);
                            }
                        }
                    }

                    // These completion steps run only when every row was read without an
                    // exception; the file is stored with type CSV before the request is marked
                    // finished.
                    prcHerramientas.TerminarGeneracionArchivo();
                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "CSV", null);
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
                if (cnBD != null && cnBD.State == ConnectionState.Open)
                    cnBD.Close();
            }
        }
        #endregion

        /// <summary>
        /// Must run before Ejecutar: without it sParamXML is empty, so LoadXml in
        /// ResultadoParametro throws and Ejecutar records the error against request code 0.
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
        /// Re-parses the parameter XML on every call and takes the first PeticionReporte element,
        /// its Params child and the zero-based Param at iIndex. TipoDato F means a date written as
        /// yyyy/MM/dd, parsed with the current culture; any other type returns Valor as a string. A
        /// missing node gives a NullReferenceException and a bad Cod or date gives a
        /// FormatException, and Ejecutar catches both.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            decimal iCodParam;
            object uResultado;
            string sTipoDato;


            XmlDocument xmlParametros = new XmlDocument();
            xmlParametros.LoadXml(sParamXML);
            XmlNode nodoPeticion = xmlParametros.GetElementsByTagName("PeticionReporte")[0];
            XmlNode nodoParametro = nodoPeticion.SelectSingleNode("Params").SelectNodes("Param")[iIndex];

            iCodParam = decimal.Parse(nodoParametro.SelectSingleNode("Cod").InnerText);
            sTipoDato = nodoParametro.SelectSingleNode("TipoDato").InnerText.ToString();

            switch (sTipoDato)
            {
                case "F":
                    uResultado = DateTime.ParseExact(nodoParametro.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
                    break;
                default:
                    uResultado = nodoParametro.SelectSingleNode("Valor").InnerText.ToString();
                    break;
            }

            return uResultado;
        }
    }
}
