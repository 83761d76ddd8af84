/*
 * Sends edict notification emails built from stored templates and prepares PDF report requests for
 * the edict. NotificarActo loads the template by code, requires a destination address, fills the
 * body placeholders, then stores the mail and sends it, attaching the file when one is given.
 * ObtenerPeticionEdicto reads the report and its typed parameters and builds an XML request
 * record, which InsertarPeticion then persists. ObtenerNuevoNombreArchivo derives the edict file
 * name.
 */
using Newtonsoft.Json;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using FendaNo.Modelo.PE;
using ModeloEnvioCorreo = FendaNo.Modelo.PE.TO.ModeloEnvioCorreo_TO;

namespace EvbeLio.PE.Proceso
{
    public class ActoNotificacionPrc : PrestacionBasePrc
    {
        public ActoNotificacionPrc(Motor motor)
            : base(motor)
        {
        }

        /// <summary>
        /// This class holds nothing of its own to release, so disposing only defers to the base
        /// class.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing) { }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Realiza el envío de mensaje para realizar la notificación edicto
        /// </summary>
        /// <param name="archivo">Informacion del reporte edicto en pdf</param>
        public void NotificarActo(NotificacionDatosBasicos_M datosBasicos, PeticionArchivo_M archivo)
        {
            // The template is fetched before the address is checked, so a missing template is
            // reported ahead of a missing recipient.
            CorreoPlantilla_MH plantilla = ObtenerCorreoPlantilla(datosBasicos.CorreoPlantilla);
            if (string.IsNullOrWhiteSpace(datosBasicos.EmailDestino))
                throw new ApplicationException("No se encuentra el correo destinatario.");

            ModeloEnvioCorreo modeloCorreo = ModeloEnvioCorreo.Add(datosBasicos.EmailDestino, plantilla.ASUNTO, FormatearCuerpoEmail(plantilla.PLANTILLACUERPO, datosBasicos));
            // Sending happens only when the built model has a non-blank recipient; otherwise the
            // method returns without sending or throwing.
            if (!string.IsNullOrWhiteSpace(modeloCorreo.Para))
            {
                EnviarCorreo(modeloCorreo, archivo);
            }
        }

        private void EnviarCorreo(ModeloEnvioCorreo correo, PeticionArchivo_M archivo)
        {
            using (var correoP = new CorreoPrc(this.Motor))
            using (var bdCorreo = new CorreoBD(this.Motor))
            {
                // The mail row is stored first under a new global "Correo" sequence value with
                // state "H". Sending then looks up the highest sequence for the recipient instead
                // of reusing that value, so it relies on this row being the latest for the
                // address.
                bdCorreo.InsertarCorreo((decimal)Motor.ValorSecuenciaGlobal("Correo"), correo.Para, correo.Asunto, correo.Mensaje, "H");

                if(archivo == null)
                {
                    correoP.Enviar(correoP.ObtenerMaximaSecuenciaCorreo(correo.Para));
                }
                else
                {
                    correoP.EnviarCorreoConAdjunto(
                    correoP.ObtenerMaximaSecuenciaCorreo(correo.Para),
                    archivo.ARCHIVOBYTE,
                    archivo.NOMBREARCHIVO);
                }

                // CorreoPrc reports send failures through MensajeError rather than throwing, so
                // the message is raised here as an exception.
                if (!string.IsNullOrWhiteSpace(correoP.MensajeError))
                    throw new ApplicationException(correoP.MensajeError);
            }
        }

        private CorreoPlantilla_MH ObtenerCorreoPlantilla(string codCorreoPlantilla)
        {
            using (var prc = new ProcesoPrestacionPrc(Motor))
            {
                var reg = prc.SeleccionarCorreoPlantilla(codCorreoPlantilla);
                // A missing template stops the notification with an error that names the requested
                // code.
                if (reg == null) throw new ApplicationException($"No hay configuración de plantillas de correo para: {codCorreoPlantilla}");
                return reg;
            }
        }

        private string FormatearCuerpoEmail(string plantilla, NotificacionDatosBasicos_M datosBasicos)
        {
            // Null fields map to empty strings, so their placeholders are removed from the body
            // instead of left in it.
            var variables = new Dictionary<string, string>
            {
                { "{DOCENTENOMBRE}", datosBasicos.DocenteNombre ?? "" },
                { "{DOCENTETIPODOCUMENTO}", datosBasicos.DocenteTipoDocumento ?? "" },
                { "{DOCENTENUMDOCUMENTO}", datosBasicos.DocenteNumDocumento ?? "" },
                { "{APODERADONOMBRE}", datosBasicos.ApoderadoNombre ?? "" },
                { "{APODERADOTIPODOCUMENTO}", datosBasicos.ApoderadoTipoDocumento ?? "" },
                { "{APODERADONUMDOCUMENTO}", datosBasicos.ApoderadoNumDocumento ?? "" },
                { "{APODERADONUMTARJETAPROFESIONAL}", datosBasicos.ApoderadoNumTarjetaPro ?? "" },
                { "{NUMRESOLUCION}", datosBasicos.NumResolucion ?? "" },
                { "{FECHARESOLUCION}", datosBasicos.FechaResolucion ?? "" },
                { "{RESPUESTA_AA}", datosBasicos.RespuestaAA ?? "" },
            };

            // Keys are replaced one at a time in this order, case-sensitively. For example, "Sr.
            // {DOCENTENOMBRE}" with DocenteNombre "Ana" becomes "Sr. Ana".
            foreach (var v in variables)
            {
                plantilla = plantilla.Replace(v.Key, v.Value);
            }
            return plantilla;
        }

        public PeticionReporte_M ObtenerPeticionEdicto(decimal codReporte, NotificacionDatosBasicos_M datosBasicos)
        {
            using (var reportePrc = new ReportePrc(Motor))
            {
                var reporte = reportePrc.Seleccionar(codReporte);

                if (reporte == null)
                    throw new ApplicationException(string.Format("No existe el reporte con código {0}", codReporte));

                var parametros = reportePrc.SeleccionarParametroConTipo(reporte.CODREPORTE);

                // Only parameter code 1 receives the prestación code; every other parameter is
                // sent with an empty value.
                var dicParams = from p in parametros
                                select new
                                {
                                    CodParametro = p.Parametro.CODPARAMETRO,
                                    TipoDato = p.ParametroTipo.TIPODATO,
                                    Valor = p.Parametro.CODPARAMETRO == 1 ? datosBasicos.CodPrestacion.ToString() : string.Empty
                                };

                // The request XML lists the report code, the PDF format and one Param element per
                // parameter, ordered by parameter code.
                var xml = new XDocument(
                  new XDeclaration("1.0", "utf-16", null),
                  new XElement("PeticionReporte",
                      new XElement("CodReporte", reporte.CODREPORTE),
                      new XElement("Formato", "PDF"),
                      new XElement("Params",
                          from o in dicParams.OrderBy(o => o.CodParametro)
                          select new XElement("Param",
                              new XElement("Cod", o.CodParametro),
                              new XElement("Valor", o.Valor),
                              new XElement("TipoDato", o.TipoDato))))
                );
                var writer = new StringWriter();
                XmlTextWriter styledXmlWriter = new XmlTextWriter(writer);
                xml.WriteTo(styledXmlWriter);

                // The declaration reads utf-16 because the writer is string-based. The text
                // replace relabels it ISO-8859-1 and turns every double quote, including any
                // inside values, into a single quote.
                string xmlR = writer.ToString().Replace("utf-16", "ISO-8859-1").Replace("\"", "'");

                var datos = from a in dicParams.OrderBy(o => o.CodParametro) select a.Valor;
                // Values are joined in the same order as the XML. For example, parameters 1 and 2
                // with values "57" and "" give "57,", so the request is named "REPORTE (57,)".
                string xmlParametros = string.Join(",", datos.ToArray());

                var nomPeticion = reporte.REPORTE + " (" + xmlParametros + ")";
                // The request starts in state "I" ("Iniciado") with the caller's user, entity and
                // IP from the certificate, stamped with local time.
                var peticion = new Peticion_MPE
                {
                    PETICION = nomPeticion,
                    USUARIO = Motor.Certificado.Usuario,
                    PETICIONTIPO = "JR",
                    PARAMXML = xmlR,
                    ESTADO = "I",
                    ESTADODESCRIPCION = "Iniciado",
                    PROPIETARIO = "ND",
                    CODCONEXION = Motor.Certificado.Entidad,
                    PESO = reporte.PESO,
                    CODREPORTE = reporte.CODREPORTE,
                    USUARIOIP = Motor.Certificado.UsuarioIP,
                    FECHA = System.DateTime.Now
                };
                return new PeticionReporte_M { Peticion = peticion, Reporte = reporte };
            }

        }

        public decimal InsertarPeticion(PeticionReporte_M peticionReporte)
        {
            using (var bd = new PensionRespuestaBD(Motor))
            {
                // The returned code comes from the database layer's insert.
                var codPeticion = bd.InsertarPeticion(peticionReporte.Peticion);
                return codPeticion;
            }
        }

        public string ObtenerNuevoNombreArchivo(string nombreActual, decimal codPrestacion, decimal codActo, string prestacionCarpeta)
        {
            // The extension is the text after the last dot. With no dot, the whole name becomes
            // the extension. For example, "acta.final.pdf" with folder "pe", prestación 10 and act
            // 3 gives "EDICTO-PE10-3.pdf".
            string[] extv = nombreActual.Split('.');
            string ext = extv[extv.Length - 1];
            //Cambio del nombre del archivo a modo EDICTO-{CARPETA}{codPrestacion}-{codActo}.ext

            return $"EDICTO-{prestacionCarpeta.ToUpperInvariant()}{codPrestacion}-{codActo}.{ext}";
        }
    }
}
