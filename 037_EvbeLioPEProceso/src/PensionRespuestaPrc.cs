/*
 * Records the response to a pension benefit. It prepares the edit model, and on insert or update
 * it validates the request, numbers the administrative act when the result is set for automatic
 * numbering, and builds a report request for the document tied to the chosen result. It then
 * stores the response together with that act and request and closes the workflow step. Data access
 * goes through a PensionRespuestaBD created on MotorGeneral, while validation, numbering, entity
 * lookup and report lookup use helpers built on Motor. Because the act number is written into the
 * caller's model, the model passed to a save method is changed.
 */
using System;
using EVROLIN.HG.BD;
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.IO;
using System.Xml;
using System.Data;
using FendaNo.Modelo.PE;
using PensionDatosGenerales_M = FendaNo.Modelo.PE.TO.PensionDatosGenerales_M_TO;
using PensionRespuestaEditar_M = FendaNo.Modelo.PE.TO.PensionRespuestaEditar_M_TO;
using PensionResultadoEntidad_MPE = FendaNo.Modelo.PE.TO.PensionResultadoEntidad_MPE_TO;
using PensionResultado_MPE = FendaNo.Modelo.PE.TO.PensionResultado_MPE_TO;
using PensionRespuesta_MPE = FendaNo.Modelo.PE.TO.PensionRespuesta_MPE_TO;
using FendaNo.Modelo.PE.PEParticular;
using Reporte_MPE = FendaNo.Modelo.PE.TO.Reporte_MPE_TO;
using Entidad_MH = EvbeLio.PP.Modelo.Entidad_MH;

namespace EvbeLio.PE.Proceso
{
    public class PensionRespuestaPrc : PrestacionBasePrc
    {
        /// <summary>
        /// Data-access object owned by this instance and released in Dispose.
        /// </summary>
        private PensionRespuestaBD _pensionRespuestaBD;

        public PensionRespuestaPrc(Motor motor)
            : base(motor)
        {
            // Built on MotorGeneral, whereas the helpers created inside the methods below use
            // Motor.
            _pensionRespuestaBD = new PensionRespuestaBD(MotorGeneral);
        }

        /// <summary>
        /// Disposes the data-access object only on an explicit dispose, clears the reference in
        /// both cases and then lets the base class clean up.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _pensionRespuestaBD.Dispose();
            }
            _pensionRespuestaBD = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Prepares the edit model for a benefit: it fills in the pension type and the employee's
        /// full name, then loads any stored response. Modo is "I" when no response exists yet and
        /// "U" when one does.
        /// </summary>
        public PensionRespuestaEditar_M SeleccionarParaEditar(decimal codPrestacion)
        {
            PensionRespuestaEditar_M pensionRespuesta = new PensionRespuestaEditar_M { CodPrestacion = codPrestacion };

            PensionDatosGenerales_M pensionDatosGenerales = _pensionRespuestaBD.SeleccionarPensionDatosGenerales(codPrestacion);

            // A missing benefit is treated as an error here instead of returning an empty model.
            if (pensionDatosGenerales == null)
                throw new ApplicationException(string.Format("No existe una prestación con código {0}", codPrestacion));

            // Relies on the new model already holding a PensionRespuesta instance, so the nested
            // record carries the benefit code even when no stored response is found.
            pensionRespuesta.PensionRespuesta.CODPRESTACION = codPrestacion;

            pensionRespuesta.CodTipoPension = pensionDatosGenerales.TipoPension.CODTIPOPENSION;

            pensionRespuesta.TipoPension = pensionDatosGenerales.TipoPension.TIPOPENSION;

            // The four name parts are joined with single spaces, then one pass that replaces
            // double spaces, plus a trim, tidies an empty part. For example, parts A, empty, C, D
            // give "A  C D" and then "A C D".
            pensionRespuesta.Empleado = (pensionDatosGenerales.PrestacionInfo.NOMBRE1 + " " +
                                         pensionDatosGenerales.PrestacionInfo.NOMBRE2 + " " +
                                         pensionDatosGenerales.PrestacionInfo.APELLIDO1 + " " +
                                         pensionDatosGenerales.PrestacionInfo.APELLIDO2)
                                        .Replace("  ", " ").Trim();

            PensionRespuesta_MPE pensionRespuestaOriginal = _pensionRespuestaBD.SeleccionarPensionRespuesta(codPrestacion);

            if (pensionRespuestaOriginal == null)
            {
                pensionRespuesta.PensionRespuesta.CODPRESTACION = codPrestacion;
                pensionRespuesta.Modo = "I";
            }
            else
            {
                // The stored response replaces the nested record entirely, so CODPRESTACION and
                // every saved field come from the database.
                pensionRespuesta.PensionRespuesta = pensionRespuestaOriginal;
                pensionRespuesta.Modo = "U";
            }

            return pensionRespuesta;
        }

        public PensionRespuesta_MPE SeleccionarPensionRespuesta(decimal codPrestacion)
        {
            return _pensionRespuestaBD.SeleccionarPensionRespuesta(codPrestacion);
        }

        public PensionResultado_MPE SeleccionarPensionResultado(decimal codTipoPension, decimal codPrestacionResultado)
        {
            return _pensionRespuestaBD.SeleccionarPensionResultado(codTipoPension, codPrestacionResultado);
        }

        /// <summary>
        /// Stores a new response. The order is validations, result configuration, act number,
        /// report request, assigned user, write and then the workflow step. An exception before
        /// InsertarRespuesta leaves no response saved.
        /// </summary>
        public void Insertar(PensionRespuestaEditar_M modelo)
        {
            // Static validation run with the key VALACCRESPRE, before any data is read in this
            // method.
            PrestacionPensionPrc.ValidarAccionXPrestacion(this.Motor, modelo.CodPrestacion, "VALACCRESPRE");

            // Static validation given the benefit code and the chosen result code.
            PrestacionPensionPrc.ValidarEstadoXResultadoPrestacion(this.Motor, modelo.CodPrestacion, modelo.PensionRespuesta.CODPRESTACIONRESULTADO);

            PensionDatosGenerales_M pensionDatosGenerales = _pensionRespuestaBD.SeleccionarPensionDatosGenerales(modelo.CodPrestacion);

            if (pensionDatosGenerales == null)
                throw new ApplicationException(string.Format("No existe una prestación con código {0}", modelo.CodPrestacion));

            // Throws if no result configuration exists for this pension type and result.
            PensionResultado_MPE pensionResultado = ObtenerPensionResultado(pensionDatosGenerales.PrestacionPension.CODTIPOPENSION,
                                                                            modelo.PensionRespuesta.CODPRESTACIONRESULTADO);

            // May be null; ObtenerNumeroActo then leaves every act-number field as it is.
            PensionResultadoEntidad_MPE pensionResultadoEntidad = ObtenerPensionResultadoEntidad(pensionDatosGenerales.PrestacionPension.CODTIPOPENSION, modelo.PensionRespuesta.CODPRESTACIONRESULTADO);

            // The act starts with only the benefit code and flow value 1. Its CODPENSIONACTO is
            // read after InsertarRespuesta, so any value that call stores on this object is what
            // reaches the step transition.
            PensionActo_MPE pensionActo = new PensionActo_MPE
            {
                CODPRESTACION = modelo.CodPrestacion,
                CODPENSIONACTOFLUJO = 1
            };

            // Writes the number straight into modelo.PensionRespuesta, which is the record saved
            // below.
            ObtenerNumeroActo(modelo, pensionResultado, pensionResultadoEntidad);

            // A result without a linked report is rejected, because the report request below needs
            // the report code.
            if (!pensionResultado.CODREPORTE.HasValue)
                throw new ApplicationException("No se encontró un reporte asociado a la respuesta seleccionada");

            PeticionReporte_M peticionReporte = ObtenerPeticionReporte(pensionResultado.CODREPORTE.Value, pensionDatosGenerales);

            // The user from this assignment row, looked up with the fixed value 2, is passed to
            // the write; if there is no row, the save stops.
            PensionAsignacionDet_MPE pensionAsignacionDet = _pensionRespuestaBD.SeleccionarPensionAsignacionDet(modelo.CodPrestacion, 2);

            if (pensionAsignacionDet == null)
                throw new ApplicationException("No fue posible cargar al usuario sustanciador");

            _pensionRespuestaBD.InsertarRespuesta(modelo.PensionRespuesta, pensionActo, peticionReporte, pensionAsignacionDet.USUARIO);
            using (PrestacionPensionPrc prestacionPensionPrc = new PrestacionPensionPrc(this.Motor))
            {
                // Advances the pension workflow for this benefit as FINALIZADO and passes the act
                // code; the other arguments are fixed values.
                prestacionPensionPrc.TransaccionSiguientePaso((decimal)modelo.CodPrestacion,
                    EnumEstadoPaso.FINALIZADO,
                    false, pensionActo.CODPENSIONACTO, true, "N");
            }
        }

        /// <summary>
        /// Fills one act-number field on the response according to the result flags, checked in
        /// this order: resolution, aclaratoria, revocatoria, recurso. A result with none of them
        /// set uses NUMEROACTOADMINISTRATIVO, and a result flagged for more than one type gets only
        /// the first matching field.
        /// </summary>
        private void ObtenerNumeroActo(PensionRespuestaEditar_M modelo, 
                                       PensionResultado_MPE pensionResultado, 
                                       PensionResultadoEntidad_MPE pensionResultadoEntidad)
        {
            // Numbering runs only when an entity configuration exists and its flag is "S". A null
            // configuration makes the comparison null != "S", so the method returns without
            // changes.
            if (pensionResultadoEntidad?.NUMERACIONAUTOMATICA != "S")
                return;

            // When NUMAATRA_HAB is "S" (default "N"), the placeholder text from NUMAATRA_TEMP
            // (default "PENDIENTE") is written instead of a real number, and no sequence value is
            // drawn.
            bool aplazarNumero = Motor.LeerConfiguracion2EF("NUMAATRA_HAB", "N") == "S";

            if (aplazarNumero)
            {
                string temporal = Motor.LeerConfiguracion2EF("NUMAATRA_TEMP", "PENDIENTE");

                if (pensionResultado.ESRESOLUCION == "S") 
                    modelo.PensionRespuesta.NUMEROACTOADMINISTRATIVO = temporal;
                else if (pensionResultado.ESACLARATORIA == "S") 
                    modelo.PensionRespuesta.NUMEROACTOADMACLARATORIA = temporal;
                else if (pensionResultado.ESREVOCATORIA == "S") 
                    modelo.PensionRespuesta.NUMEROACTOADMREVOCATORIA = temporal;
                else if (pensionResultado.ESRECURSO == "S") 
                    modelo.PensionRespuesta.NUMEROACTOADMRECURSO = temporal;
                else 
                    modelo.PensionRespuesta.NUMEROACTOADMINISTRATIVO = temporal;
                return;
            }

            // Otherwise a real number is drawn, with the prefix matching the chosen field: RES,
            // ACL, REV, REC, or ND for the fallback.
            if (pensionResultado.ESRESOLUCION == "S") 
                modelo.PensionRespuesta.NUMEROACTOADMINISTRATIVO = ObtenerNumeroActo("RES");
            else if (pensionResultado.ESACLARATORIA == "S") 
                modelo.PensionRespuesta.NUMEROACTOADMACLARATORIA = ObtenerNumeroActo("ACL");
            else if (pensionResultado.ESREVOCATORIA == "S") 
                modelo.PensionRespuesta.NUMEROACTOADMREVOCATORIA = ObtenerNumeroActo("REV");
            else if (pensionResultado.ESRECURSO == "S") 
                modelo.PensionRespuesta.NUMEROACTOADMRECURSO = ObtenerNumeroActo("REC");
            else 
                modelo.PensionRespuesta.NUMEROACTOADMINISTRATIVO = ObtenerNumeroActo("ND");
        }

        /// <summary>
        /// Follows the same sequence as Insertar, but adds one rule before the configuration lookup
        /// and writes with ActualizarRespuesta.
        /// </summary>
        public void Actualizar(PensionRespuestaEditar_M modelo)
        {
            PrestacionPensionPrc.ValidarAccionXPrestacion(this.Motor, modelo.CodPrestacion, "VALACCRESPRE");

            PrestacionPensionPrc.ValidarEstadoXResultadoPrestacion(this.Motor, modelo.CodPrestacion, modelo.PensionRespuesta.CODPRESTACIONRESULTADO);

            PensionDatosGenerales_M pensionDatosGenerales = _pensionRespuestaBD.SeleccionarPensionDatosGenerales(modelo.CodPrestacion);

            if (pensionDatosGenerales == null)
                throw new ApplicationException(string.Format("No existe una prestación con código {0}", modelo.CodPrestacion));

            // When the stored pension state is 97, any result other than 3 is refused before the
            // configuration or numbering is touched.
            if (pensionDatosGenerales.PrestacionPension.CODESTADOPRESTACIONPENSION == Convert.ToDecimal(97)
                && modelo.PensionRespuesta.CODPRESTACIONRESULTADO != 3)
                throw new ApplicationException("Un proceso con desistimiento tácito no puede tener un resultado diferente a Desistido");

            PensionResultado_MPE pensionResultado = ObtenerPensionResultado(pensionDatosGenerales.PrestacionPension.CODTIPOPENSION,
                                                                            modelo.PensionRespuesta.CODPRESTACIONRESULTADO);

            PensionResultadoEntidad_MPE pensionResultadoEntidad = ObtenerPensionResultadoEntidad(pensionDatosGenerales.PrestacionPension.CODTIPOPENSION, modelo.PensionRespuesta.CODPRESTACIONRESULTADO);

            PensionActo_MPE pensionActo = new PensionActo_MPE
            {
                CODPRESTACION = modelo.CodPrestacion,
                CODPENSIONACTOFLUJO = 1
            };

            ObtenerNumeroActo(modelo, pensionResultado, pensionResultadoEntidad);

            if (!pensionResultado.CODREPORTE.HasValue)
                throw new ApplicationException("No se encontró un reporte asociado a la respuesta seleccionada");

            PeticionReporte_M peticionReporte = ObtenerPeticionReporte(pensionResultado.CODREPORTE.Value, pensionDatosGenerales);

            PensionAsignacionDet_MPE pensionAsignacionDet = _pensionRespuestaBD.SeleccionarPensionAsignacionDet(modelo.CodPrestacion, 2);

            if (pensionAsignacionDet == null)
                throw new ApplicationException("No fue posible cargar al usuario sustanciador");

            _pensionRespuestaBD.ActualizarRespuesta(modelo.PensionRespuesta, pensionActo, peticionReporte, pensionAsignacionDet.USUARIO);
            using (PrestacionPensionPrc prestacionPensionPrc = new PrestacionPensionPrc(this.Motor))
            {
                prestacionPensionPrc.TransaccionSiguientePaso((decimal)modelo.CodPrestacion,
                    EnumEstadoPaso.FINALIZADO,
                    false, pensionActo.CODPENSIONACTO, true, "N");
            }
        }

        /// <summary>
        /// Builds an act code from a per-year sequence and the current entity's SIGLA, in the form
        /// SIGLA, "PEN", prefix, year, "-", and a seven-digit number. For example, prefix RES with
        /// sequence value 42 ends in RES, the current year, then -0000042.
        /// </summary>
        public string ObtenerNumeroActo(string prefijo)
        {
            // Each calendar year has its own sequence name, and each call draws one value from it.
            long consecutivoTmp = Motor.ValorSecuencia(string.Format("PREPEN_NUMACTADM_{0}", DateTime.Now.Year));

            using (PrestacionPrc prestacionPrc = new PrestacionPrc(this.Motor))
            {
                Entidad_MH entidadActual = prestacionPrc.ObtenerEntidadActual();

                // The format "0000000.##" pads the integer to seven digits. The optional decimals
                // never appear for a long, and values longer than seven digits print in full.
                return string.Format("{0}PEN{1}{2}-{3}",entidadActual.SIGLA, prefijo, DateTime.Now.Year, consecutivoTmp.ToString("0000000.##"));
            }
        }
            

        /// <summary>
        /// Turns a missing configuration into an ApplicationException, so callers never receive
        /// null from this method.
        /// </summary>
        public PensionResultado_MPE ObtenerPensionResultado(decimal codTipoPension, decimal codPrestacionResultado)
        {
            PensionResultado_MPE pensionResultado = _pensionRespuestaBD.SeleccionarPensionResultado(codTipoPension, codPrestacionResultado);

            if (pensionResultado == null)
                throw new ApplicationException("No se ha configurado un reporte asociado al resultado seleccionado");

            return pensionResultado;
        }

        /// <summary>
        /// Returns null unchanged when nothing is configured; ObtenerNumeroActo handles that with
        /// its null-conditional check.
        /// </summary>
        public PensionResultadoEntidad_MPE ObtenerPensionResultadoEntidad(decimal codTipoPension, decimal codPrestacionResultado)
        {
            return _pensionRespuestaBD.SeleccionarPensionResultadoEntidad(codTipoPension, codPrestacionResultado);
        }

        /// <summary>
        /// Builds a report request for the given report without saving it. It produces the
        /// parameter XML, a readable description and a Peticion_MPE filled from the current
        /// certificate, and returns them with the report record.
        /// </summary>
        public PeticionReporte_M ObtenerPeticionReporte(decimal codReporte, PensionDatosGenerales_M pensionDatosGenerales)
        {
            using (ReportePrc reportePrc = new ReportePrc(this.Motor))
            {
                Reporte_MPE reporte = reportePrc.Seleccionar(codReporte);

                if (reporte == null)
                    throw new ApplicationException(string.Format("No existe el reporte con código {0}", codReporte));

                // Each parameter comes with its type, and TIPODATO goes into the XML next to the
                // value.
                List<ParametroReporte_M> parametroReportes = reportePrc.SeleccionarParametroConTipo(reporte.CODREPORTE);

                // This deferred query is enumerated twice, once for the XML and once for the
                // description; its inputs do not change in between, so both passes yield the same
                // values.
                var parametros =
                    from a in parametroReportes
                    select new
                    {
                        // Values depend only on the parameter code: 1 gets the benefit code, 2 to
                        // 4 get fixed labels, and any other code gets an empty string.
                        CodParametro = a.Parametro.CODPARAMETRO,
                        TipoDato = a.ParametroTipo.TIPODATO,
                        Valor = a.Parametro.CODPARAMETRO == 1 ? pensionDatosGenerales.PrestacionInfo.CODPRESTACION.ToString() :
                            a.Parametro.CODPARAMETRO == 2 ? "Proyeccion" :
                            a.Parametro.CODPARAMETRO == 3 ? "RevisionJuridica" :
                            a.Parametro.CODPARAMETRO == 4 ? "RevisionAdministrativa" :
                            string.Empty
                    };

                // Produces a PeticionReporte element holding the report code, the format PDF and
                // one Param (Cod, Valor, TipoDato) per parameter, ordered by parameter code.
                XDocument XmlEnt = new XDocument(new XDeclaration("1.0", "utf-16", null),
                                         new XElement("PeticionReporte",
                                                      new XElement("CodReporte", reporte.CODREPORTE),
                                                      new XElement("Formato", "PDF"),
                                                      new XElement("Params", (from o in parametros.OrderBy(o => o.CodParametro)
                                                                              select new XElement("Param",
                                                                                                  new XElement("Cod", o.CodParametro),
                                                                                                  new XElement("Valor", o.Valor),
                                                                                                  new XElement("TipoDato", o.TipoDato)
                                                                                                 )
                                                                             )
                                                                   )
                                                      )
                                    );

                // Serializes the document into a string through a StringWriter, whose encoding is
                // UTF-16, so the declaration reads utf-16.
                StringWriter sw1 = new StringWriter();
                XmlTextWriter xmlTextWriter = new XmlTextWriter(sw1);
                XmlEnt.WriteTo(xmlTextWriter);

                // The encoding name in the declaration becomes ISO-8859-1, and every double quote
                // in the text, including those around the declaration attributes, becomes a single
                // quote.
                var paramTmp = sw1.ToString()
                                  .Replace("utf-16", "ISO-8859-1")
                                  .Replace("\"", "'");

                IEnumerable<string> parametrosOrdenados = parametros.OrderBy(a => a.CodParametro)
                                                                    .Select(a => a.Valor);

                // Description example: a report named X with parameters 1 and 2 and benefit code
                // 15 gives "X (15,Proyeccion)".
                var descripcionTmp = string.Join(",", parametrosOrdenados.ToArray());

                var peticionTmp = reporte.REPORTE + " (" + descripcionTmp + ")";
                // The request starts in state I (Iniciado), with type JR and owner ND. User,
                // connection and IP come from the engine's certificate, and the weight is copied
                // from the report.
                var peticion = new Peticion_MPE
                {
                    PETICION = peticionTmp,
                    USUARIO = this.Motor.Certificado.Usuario,
                    PETICIONTIPO = "JR",
                    PARAMXML = paramTmp,
                    ESTADO = "I",
                    ESTADODESCRIPCION = "Iniciado",
                    PROPIETARIO = "ND",
                    CODCONEXION = this.Motor.Certificado.Entidad,
                    PESO = reporte.PESO,
                    CODREPORTE = reporte.CODREPORTE,
                    USUARIOIP = this.Motor.Certificado.UsuarioIP,
                    FECHA = DateTime.Now
                };
                return new PeticionReporte_M { Peticion = peticion, Reporte = reporte };
            }
        }
    }
}
