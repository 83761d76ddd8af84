/*
 * Builds a report's SQL from a stored query definition, runs it with the request's parameter
 * values and attaches the result, with the report's signature tables, to the request as an XML
 * file. Inicializar keeps the parameter XML and request code and marks the request as in process.
 * Ejecutar reads the report code from that XML and loads the report, its parameters and its
 * signatures. It then assembles the statement, binds parameters, writes the DataSet to a temporary
 * file and uploads that file as XML BASE. On success the request is moved to the FOP stage; any
 * error inside the try is logged and recorded as the request's error status.
 */
using System.Data;
using System.IO;
using System.Xml;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.Rpt.HG;

namespace EvbeLio.Rpt.HG
{
    /// <summary>
    /// Metodos para la generacion de archivos planos
    /// </summary>
    public class SQLDinamico : BaseBD, IArchivosPLanos
    {
        IDbConnection cnBD;
        PeticionBD bdPeticion;
        long CodPeticion;
        bool bCterEspeciales;
        bool bArchivoBase;
        string sParamXML = "";

        /// <summary>
        /// Nothing is created here, unlike the other exporters; bdPeticion exists only after
        /// Inicializar, so Ejecutar must not run first.
        /// </summary>
        public SQLDinamico(Motor MotorBD)
            : base(MotorBD)
        {
        }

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

        #region IArchivosPlanos Members

        public void Ejecutar(object o)
        {
            Ejecutar();
        }

        public void Ejecutar()
        {
            string sSQLDinamico = "";
            string sConcat;
            ReporteDs.ReporteRow filaReporte;
            // The Datos DataSet holds three tables: Primario receives the query rows, while Firma
            // and FirmaTitulo receive the signatures. Their names become element names in the
            // written XML.
            DataSet dsDatos = new DataSet("Datos");
            DataTable dtPrimario = new DataTable("Primario");
            DataTable dtFirma = new DataTable("Firma");
            DataTable dtFirmaTitulo = new DataTable("FirmaTitulo");
            dsDatos.Tables.Add(dtPrimario);
            dsDatos.Tables.Add(dtFirma);
            dsDatos.Tables.Add(dtFirmaTitulo);
            int cantidadParametros = 0;
            // GetTempFileName creates an empty file on disk at once; WriteXml later fills it and
            // it is deleted after the upload.
            string sArchivo = Path.GetTempFileName();
            // CodigoReporte runs outside the try, so a missing or invalid CodReporte throws out of
            // Ejecutar instead of being recorded as the request's error.
            int CodReporte = CodigoReporte();

            try
            {
                string sComandoBD;
                using (cnBD = Motor.CrearConnection())
                {
                    using (ReporteBD bdReporte = new ReporteBD(Motor))
                    {
                        bdReporte.CargarReporte(CodReporte);
                        // Only the first report row is used; if the report was not found, the row
                        // indexer throws an IndexOutOfRangeException, which the catch records.
                        filaReporte = (ReporteDs.ReporteRow)bdReporte.DataSourceReporte.Rows[0];
                        bdReporte.CargarParametros(CodReporte);
                        // Signature tables are filled only when the report names a group or a
                        // title; otherwise they stay empty but are still written to the XML.
                        if (!filaReporte.IsCodFirmaGrupoNull())
                            bdReporte.CargarFirmas(dtFirma, filaReporte.CodFirmaGrupo.ToString());
                        if (!filaReporte.IsCodFirmaTituloNull())
                            bdReporte.CargarFirmaTitulo(dtFirmaTitulo, filaReporte.CodFirmaTitulo.ToString());

                        sComandoBD = filaReporte.ComandoBD;
                        sConcat = Motor.Sql.Concat();
                        // ComandoBD is the key into Consulta_TDC. The five text columns are joined
                        // with single spaces through the engine's concatenation operator, so
                        // 'SELECT a', 'FROM t', 'WHERE b={P0}', 'GROUP BY a' and 'ORDER BY a'
                        // become one statement.
                        sSQLDinamico = Motor.LeerEscalar("TextoSelect" + sConcat + "' '" + sConcat + "TextoFrom" + sConcat + "' '" + sConcat + "TextoWhere" + sConcat + "' '" + sConcat + "TextoGroupBy" + sConcat + "' '" + sConcat + "TextoOrderBy", "Consulta_TDC", "CodConsulta=" + Motor.Sql.Cadena(sComandoBD), "").ToString();

                        using (IDbCommand cmdSQLDinamico = Motor.CrearCommand(cnBD))
                        {
                            cantidadParametros = HerramientasReportes.NumeroParametrosXML(sParamXML);
                            cmdSQLDinamico.CommandText = sSQLDinamico;
                            ReporteDs.ParametroDataTable dtParametros = (ReporteDs.ParametroDataTable)bdReporte.DataSourceParametro;
                            // Parameters match by position: row i of the report's parameter table
                            // must describe Param i of the request XML, and that table needs at
                            // least as many rows as the XML has params.
                            for (int i = 0; i < cantidadParametros; i++)
                            {
                                // Only parameters whose Destino has the bit worth 4 set are bound
                                // to the SQL. Destino 5 (4+1) is bound; Destino 3 is not, and its
                                // placeholder stays in the text.
                                if (((int)dtParametros[i].Destino & 4) == 4)
                                {
                                    // Replaces a placeholder such as {P0} with the marker that
                                    // CrearParam returns, then sets that parameter's value from
                                    // the request XML.
                                    cmdSQLDinamico.CommandText = cmdSQLDinamico.CommandText.Replace("{P" + i.ToString() + "}", Motor.CrearParam(cmdSQLDinamico, "P" + i.ToString()));
                                    Motor.ValorParam(cmdSQLDinamico, "P" + i.ToString(), HerramientasReportes.ResultadoParametro(sParamXML, i));
                                }
                            }
                            cmdSQLDinamico.Connection = cnBD;

                            Motor.CargarDatos(dtPrimario, cmdSQLDinamico, false);
                            dsDatos.WriteXml(sArchivo);

                            // The stream must be closed before File.Delete, because on Windows an
                            // open read handle makes the delete fail.
                            FileStream fsSQLDinamicoBase = new FileStream(sArchivo, FileMode.Open, FileAccess.Read);

                            using (HerramientasReportes herrReportes = new HerramientasReportes(Motor))
                            {
                                herrReportes.InsertarArchivo(CodPeticion, fsSQLDinamicoBase, "XML", "BASE");
                            }
                            fsSQLDinamicoBase.Close();

                            if (File.Exists(sArchivo))
                                File.Delete(sArchivo);
                        }
                    }
                }
                // Reached only after the upload succeeded; it moves the request to the FOP stage
                // with the message shown.
                bdPeticion.CambiarEstadoIniciado(CodPeticion, "FOP", "Iniciando formato");
            }
            catch (System.Exception ex)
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

        /// <summary>
        /// Takes the first CodReporte element anywhere in the parameter XML. Convert.ToInt16 limits
        /// the code to -32768..32767: larger values throw an OverflowException and non-numeric text
        /// throws a FormatException.
        /// </summary>
        public int CodigoReporte()
        {
            int CodReporte;

            XmlDocument xmlParametros = new XmlDocument();
            xmlParametros.LoadXml(sParamXML);
            XmlNode nodoCodReporte = xmlParametros.GetElementsByTagName("CodReporte")[0];
            CodReporte = System.Convert.ToInt16(nodoCodReporte.InnerText);

            return CodReporte;
        }
        #endregion
    }

}
