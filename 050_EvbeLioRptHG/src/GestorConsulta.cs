/*
 * Runs a SQL statement supplied by the caller and writes its result as a delimited text file
 * attached to a request. Inicializar stores the request code and flags, reads the column separator
 * from the request's stored parameter XML and keeps the SQL. Ejecutar then writes a header of
 * column names and one line per row through HerramientasReportes. It stores the file as TXT and
 * marks the request finished. Failures are logged and recorded in the request's error status
 * together with the SQL text.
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
    public class GestorConsulta : BaseBD, IArchivosPLanosGestorConsulta
    {
        string sCodConsultaBase;
        string sSeparador;
        HerramientasReportes prcHerramientas;

        IDbConnection cnBD;
        PeticionBD bdPeticion;
        string sConsultaSQL;
        long CodPeticion;
        bool bCterEspeciales;
        bool bArchivoBase;
        
        
        public GestorConsulta(Motor MotorBD)
            : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
        }
        #region IArchivosPlanos Members

        /// <summary>
        /// Ignores its argument so the export can be started through a single-object callback
        /// signature.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }

        public void Ejecutar()
        {
            string sCodRequisito = "ConsultaArchivo";
            string sTipoRequisito = "Consulta";
            long PosEncabezado = 0;
            long lCantRegistros = 0;
            StringBuilder lineaSB = new StringBuilder();
            try
            {
                // Disposing the connection at the end of this block closes it on both the success
                // and the error path.
                using (cnBD = Motor.CrearConnection())
                {
                        cnBD.Open();
                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inicializar Generacion de archivo");
                        prcHerramientas.inicializarGeneracionArchivo(sCodRequisito, sTipoRequisito, bArchivoBase);

                        using (IDbCommand cmd = Motor.CrearCommand())
                        {

                            cmd.CommandText = sConsultaSQL;
                            cmd.Connection = cnBD;
                            using (IDataReader dr = cmd.ExecuteReader())
                            {
                                // The separator goes only between columns: names A, B and C with
                                // separator | give A|B|C, with no trailing separator, unlike the
                                // semicolon export.
                                for (int j = 0; j < dr.FieldCount; j++)
                                {
                                    lineaSB.Append(dr.GetName(j));
                                    if (j < dr.FieldCount - 1)
                                        lineaSB.Append(sSeparador);
                                }

                                PosEncabezado = prcHerramientas.EscribirLinea(lineaSB, true, false, PosEncabezado);
                                
                                while (dr.Read())
                                {

                                    // Each row starts from a fresh builder; values use ToString,
                                    // so DBNull becomes an empty field and dates follow the
                                    // current culture.
                                    lineaSB = new StringBuilder();
                                    for (int j = 0; j < dr.FieldCount; j++)
                                    {
                                        lineaSB.Append(dr.GetValue(j).ToString());
                                        // When special-character replacement is on, the helper
                                        // receives the line built so far after each value, and its
                                        // returned builder replaces lineaSB, so later values are
                                        // appended to that result.
                                        if (bCterEspeciales)
                                            lineaSB = prcHerramientas.ReemplazarCaracteresEspeciales(lineaSB);
                                        if (j < dr.FieldCount - 1)
                                            lineaSB.Append(sSeparador);
                                    }
                                    prcHerramientas.GenerarNodoGuia(dr);
                                    PosEncabezado = prcHerramientas.EscribirLinea(lineaSB, true, false, PosEncabezado);
                                    lCantRegistros++;
                                    // Status is updated after every row, which means one database
                                    // write per exported record.
                                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, " Generando registro " + lCantRegistros.ToString());

                                }

                            }
                        }

                        prcHerramientas.TerminarGeneracionArchivo();
                        prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT", null);
                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }

            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                // The error status carries the SQL text so the failing statement can be identified
                // from the request itself.
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex + " " + sConsultaSQL);
            }
        }
        #endregion


        /// <summary>
        /// Order matters: CodPeticion must be set before ParametrosXML, which looks up the
        /// request's XML by that code. If that lookup throws, sConsultaSQL is never assigned and
        /// the exception reaches the caller.
        /// </summary>
        public void Inicializar(long pCodPeticion, bool CterEspeciales, bool ArchivoBase, string ConsultaSQL)
        {
            CodPeticion = pCodPeticion;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;
            ParametrosXML();
            sConsultaSQL = ConsultaSQL;
        }

        /// <summary>
        /// Takes the first ParamGestorConsulta element and its Separador text; a missing element or
        /// child throws a NullReferenceException, and an empty Separador makes the columns run
        /// together.
        /// </summary>
        private void ParametrosXML()
        {
            string sParam;
            XmlDocument xmlParametros = new XmlDocument();

            sParam = bdPeticion.ParamXML(CodPeticion);
            xmlParametros.LoadXml(sParam);
            XmlNode nodoPeticion = xmlParametros.GetElementsByTagName("ParamGestorConsulta")[0];
            sSeparador = nodoPeticion.SelectSingleNode("Separador").InnerText;

        }
    }
}
