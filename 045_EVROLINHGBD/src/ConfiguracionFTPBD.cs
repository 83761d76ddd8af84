/*
 * Records and checks which reports have been sent for a petition, and looks up the FTP and
 * encryption settings linked to a report. Each instance creates a connection and a context from
 * the engine when constructed, and every query goes through that shared context until Dispose
 * releases both. The sent-report check and the insert both load the petition and flatten its
 * nested XML parameters into one pipe-joined string. They then compare or store that string, so a
 * report counts as sent by petition code or by an identical parameter list.
 */
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Xml;
using EVROLIN.HG.BD.Contexto;
using EVROLIN.HG.Comun;
using EvbeLio.HG.Modelo;

namespace EVROLIN.HG.BD
{
    public class ConfiguracionFTPBD : BaseBD
    {
        private IDbConnection _connection;
        private HGContexto _contexto;

        public ConfiguracionFTPBD(Motor MotorBD) : base(MotorBD)
        {
            _connection = Motor.CrearConnection();
            _contexto = new HGContexto(Motor);
        }

        /// <summary>
        /// The connection and context are disposed only when disposing is true, but the fields are
        /// nulled on both paths, and the base class is called last.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _connection.Dispose();
                _contexto.Dispose();
            }

            _connection = null;
            _contexto = null;

            base.Dispose(disposing);
        }

        /// <summary>
        /// Returns false when no petition has the code. Otherwise any send record for the same
        /// report matches if it has the same petition code or the same parameter string, so another
        /// petition with identical parameter values also counts as already sent.
        /// </summary>
        public bool ExisteReporteEnviado(decimal codReporte, decimal codPeticion)
        {
            var peticion = _contexto.Peticion_MH.FirstOrDefault(x => x.CODPETICION == codPeticion);
            if (peticion != null)
            {
                var parametroListaCadena = ObtenerParametroListaCadena(peticion.PARAMXML);
                return _contexto.ReporteEnvio_MH.Any(x => x.CODREPORTE == codReporte
                                                        && (x.CODPETICION == peticion.CODPETICION
                                                        || x.PETICION == parametroListaCadena));
            }

            return false;
        }

        /// <summary>
        /// Deserializes the outer XML into ParamPeticion, loads its inner ParamXML text, and takes
        /// the first PeticionReporte element. It then joins the Valor text of each Params/Param
        /// node with "|"; values "A" and "B" give "A|B". A missing PeticionReporte or Params
        /// element makes the next call throw NullReferenceException.
        /// </summary>
        private string ObtenerParametroListaCadena(string paramXML)
        {
            ParamPeticion peticionReporte = (ParamPeticion)Xml.Deserializar(typeof(ParamPeticion), paramXML);
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(peticionReporte.ParamXML);
            XmlNode xNodoLista = xmlDoc.GetElementsByTagName("PeticionReporte")[0];
            XmlNodeList xParam = xNodoLista.SelectSingleNode("Params").SelectNodes("Param");
            if (xParam != null && xParam.Count > 0)
            {
                List<string> parametros = new List<string>();
                for (int j = 0; j < xParam.Count; ++j)
                {
                    XmlNode param = xParam[j];
                    parametros.Add(param.SelectSingleNode("Valor").InnerText);
                }
                return string.Join("|", parametros);
            }

            // With no Param nodes the result is "|", which differs from a single empty Valor,
            // since that joins to "".
            return "|";
        }


        /// <summary>
        /// Does nothing when the petition code is not found. It checks for no existing record, and
        /// SaveChanges commits the new row at once.
        /// </summary>
        public void InsertarReporteEnviado(decimal codReporte, decimal codPeticion)
        {
            var peticion = _contexto.Peticion_MH.FirstOrDefault(x => x.CODPETICION == codPeticion);           
            if (peticion != null)
            {
                var parametroListaCadena = ObtenerParametroListaCadena(peticion.PARAMXML);

                var reporteEnvio = new ReporteEnvio_MH
                {
                    CODREPORTE = codReporte,
                    CODPETICION = peticion.CODPETICION,
                    PETICION = parametroListaCadena
                };

                _contexto.ReporteEnvio_MH.Add(reporteEnvio);
                _contexto.SaveChanges();
            }
        }

        /// <summary>
        /// Joins report-to-FTP links with the FTP settings on the configuration code and wraps the
        /// first match with the report's output file name. The result is null when the report has
        /// no link, and no ordering is applied when it has several.
        /// </summary>
        public ConfiguracionFTP_M ObtenerConfiguracionFTP(decimal codReporte)
        {
            return _contexto.ConfiguracionFTPReporte_MH
                    .Join(_contexto.ConfiguracionFTP_MH, cr => cr.CODCONFIGURACIONFTP, cf => cf.CODCONFIGURACIONFTP, (cr, cf) => new { cr, cf })
                    .Where(x => x.cr.CODREPORTE == codReporte)
                    .Select(h => new ConfiguracionFTP_M { ConfiguracionFTP = h.cf, ArchivoSalida = h.cr.ARCHIVOSALIDA })
                    .FirstOrDefault();
        }

        /// <summary>
        /// Uses the same join-and-filter shape as ObtenerConfiguracionFTP, but returns only the
        /// encryption entity, or null when the report has no link.
        /// </summary>
        public ConfiguracionEncriptacion_MH ObtenerConfiguracionEncriptacion(decimal codReporte)
        {
            return _contexto.ConfiguracionEncReporte_MH
                    .Join(_contexto.ConfiguracionEncriptacion_MH, cr => cr.CODCONFIGURACIONENCRIPTACION, ce => ce.CODCONFIGURACIONENCRIPTACION, (cr, ce) => new { cr, ce })
                    .Where(x => x.cr.CODREPORTE == codReporte)
                    .Select(h => h.ce)
                    .FirstOrDefault();
        }
    }
}
