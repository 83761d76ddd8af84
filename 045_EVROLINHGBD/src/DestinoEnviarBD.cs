/*
 * Reads delivery-destination settings from the database: FTP connection details for a destination
 * code, and the automatic destination assigned to a report. Each method opens and disposes its own
 * connection, command and reader. Results come back through ref parameters that are written only
 * when a row is found, so callers must set them to their fallback values beforehand.
 */
using System.Data;

namespace EVROLIN.HG.BD
{
  public class DestinoEnviarBD : BaseBD
    {
        public DestinoEnviarBD(Motor MotorBD) : base(MotorBD)
        { }

        /// <summary>
        /// If no row matches, callers keep their prior values. The three text columns must be
        /// non-NULL, because the direct string casts reject DBNull.
        /// </summary>
        public void CargarDatosDestino(decimal CodDestinoFTP, ref string RutaServidorFtp, ref string UsuarioFtp, ref string ClaveFtp, ref bool UsarSSL)
        {
            using (IDbConnection cnBD = Motor.CrearConnection())
            {
                cnBD.Open();
                using (IDbCommand dcSel = Motor.CrearCommand(cnBD))
                {

                    dcSel.CommandText = "SELECT RutaServidorFTP, Usuario,Clave,UsarSSL " +
                                        " FROM DestinoFTP_TH " +
                                        " WHERE CodDestinoFTP = " + Motor.CrearParam(dcSel, "CodDestinoFTP", CodDestinoFTP);
                    using (IDataReader drLeer = Motor.EjecutarReader(dcSel))
                    {
                        if (drLeer.Read())
                        {

                            RutaServidorFtp = (string)drLeer["RutaServidorFTP"];
                            UsuarioFtp = (string)drLeer["Usuario"];
                            ClaveFtp = (string)drLeer["Clave"];
                            // The as-cast turns a NULL or non-string value into null, so only the
                            // exact text S yields true.
                            UsarSSL = (drLeer["UsarSSL"] as string) == "S";
                        }
                    }

                }
            }
        }

        public void CargarDestinoAutomaticoxReporte(decimal CodReporte, ref decimal CodDestino)
        {
            using (IDbConnection cnBD = Motor.CrearConnection())
            {
                cnBD.Open();
                using (IDbCommand dcSel = Motor.CrearCommand(cnBD))
                {

                    dcSel.CommandText = "SELECT CodDestino " +
                                        " FROM DestinoReporte_TH " +
                                        " WHERE CodReporte = " + Motor.CrearParam(dcSel, "CodReporte", CodReporte) + " And EsAutomatico = 'S'";
                    using (IDataReader drLeer = Motor.EjecutarReader(dcSel))
                    {
                        // Only the first matching row is read, so when one report has several
                        // automatic destinations the result depends on row order.
                        if (drLeer.Read())
                        {                            
                            CodDestino = (decimal)drLeer["CodDestino"];
                        }
                    }

                }
            }
        }
    }
}
