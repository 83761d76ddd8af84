using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using EVROLIN.HG.BD;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.PEParticular;
using Reporte_MPE = FendaNo.Modelo.PE.TO.Reporte_MPE_TO;
using PresOTRespuesta_MPE = EvbeLio.PE.Modelo.PresOTRespuesta_MPE;
using PresOTResultadoEntidad_MPE = EvbeLio.PE.Modelo.PresOTResultadoEntidad_MPE;
using PresOTResultado_MPE = EvbeLio.PE.Modelo.PresOTResultado_MPE;
using PresOTActo_MPE = EvbeLio.PE.Modelo.PresOTActo_MPE;
using Entidad_MH = EvbeLio.PP.Modelo.Entidad_MH;

namespace EvbeLio.PE.Proceso
{
    public class PresOTRespuestaPrc : PrestacionBasePrc
    {
        private PresOTRespuestaBD _presOTRespuestaBD;

        public PresOTRespuestaPrc(Motor motor)
            : base(motor)
        {
            // Built on MotorGeneral, so creating this class resolves the general-schema
            // connection, and a failure there throws from the constructor.
            _presOTRespuestaBD = new PresOTRespuestaBD(MotorGeneral);
        }

        /// <summary>
        /// The BD object is disposed only on explicit disposal, but its reference is always cleared
        /// before the base class runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _presOTRespuestaBD.Dispose();
            }
            _presOTRespuestaBD = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Permite seleccionar los datos de una respuesta para editar
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <returns></returns>
        public PresOTRespuestaEditar_M SeleccionarParaEditar(decimal codPrestacion)
        {
            // The model starts with only the case code; header fields are copied from the general
            // data below.
            PresOTRespuestaEditar_M presOTRespuestaEditar = new PresOTRespuestaEditar_M() { CodPrestacion = codPrestacion };

            //Consulto los datos generales de la prestación
            PresOTDatosGenerales_M presOTDatosGenerales = _presOTRespuestaBD.SeleccionarPresOTDatosGenerales(codPrestacion);
            // A missing case stops the edit with an ApplicationException instead of returning an
            // empty model.
            if (presOTDatosGenerales == null)
            {
                throw new ApplicationException(string.Format("No existe una prestación con código {0}", codPrestacion));
            }

            //Datos básicos
            presOTRespuestaEditar.PresOTRespuesta.CODPRESTACION = codPrestacion;
            presOTRespuestaEditar.CodTipoPrestacion = presOTDatosGenerales.TipoPrestacion.CODTIPOPRESTACION;
            presOTRespuestaEditar.TipoPrestacion = presOTDatosGenerales.TipoPrestacion.TIPOPRESTACION;
            presOTRespuestaEditar.CodTipoTramite = presOTDatosGenerales.TipoTramite.CODTIPOTRAMITE;
            presOTRespuestaEditar.TipoTramite = presOTDatosGenerales.TipoTramite.TIPOTRAMITE;
            // Joins the four name parts with spaces, collapses the double space left by one empty
            // part, and trims the ends. For example, with NOMBRE2 empty, NOMBRE1 and APELLIDO1 end
            // up one space apart.
            presOTRespuestaEditar.Empleado = (string.Format("{0} {1} {2} {3}", presOTDatosGenerales.PrestacionInfo.NOMBRE1
                                                                             , presOTDatosGenerales.PrestacionInfo.NOMBRE2
                                                                             , presOTDatosGenerales.PrestacionInfo.APELLIDO1
                                                                             , presOTDatosGenerales.PrestacionInfo.APELLIDO2))
                .Replace("  ", " ").Trim();

            //Consulto los datos de la respuesta
            PresOTRespuesta_MPE presOTRespuesta = _presOTRespuestaBD.SeleccionarPresOTRespuesta(codPrestacion);
            if (presOTRespuesta == null)
            {
                presOTRespuestaEditar.PresOTRespuesta.CODPRESTACION = codPrestacion;
                presOTRespuestaEditar.Modo = "I";
            }
            else
            {
                presOTRespuestaEditar.PresOTRespuesta = presOTRespuesta;
                presOTRespuestaEditar.Modo = "U";
            }
            return presOTRespuestaEditar;
        }

        /// <summary>
        /// Seleccionar los datos de la respuesta de una prestación
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <returns></returns>
        public PresOTRespuesta_MPE SeleccionarPresOTRespuesta(decimal codPrestacion)
        {
            return _presOTRespuestaBD.SeleccionarPresOTRespuesta(codPrestacion);
        }

        /// <summary>
        /// Seleccionar los datos del resultado de una prestación
        /// </summary>
        /// <param name="codTipoPrestacion"></param>
        /// <param name="codTipoTramite"></param>
        /// <param name="codPrestacionResultado"></param>
        /// <returns></returns>
        public PresOTResultado_MPE SeleccionarPresOTResultado(decimal codTipoPrestacion, decimal codTipoTramite, decimal codPrestacionResultado)
        {
            return _presOTRespuestaBD.SeleccionarPresOTResultado(codTipoPrestacion, codTipoTramite, codPrestacionResultado);
        }

        /// <summary>
        /// Insertar la respuesta
        /// </summary>
        /// <param name="modelo"></param>
        public void Insertar(PresOTRespuestaEditar_M modelo)
        {
            // Rejects the call up front when action VALACCRESPRE isn't allowed for this case,
            // before any lookup or numbering.
            PrestacionOTPrc.ValidarAccionXPrestacion(base.Motor, modelo.CodPrestacion, "VALACCRESPRE");

            //Consulto los datos generales de la prestación de OT
            PresOTDatosGenerales_M presOTDatosGenerales = _presOTRespuestaBD.SeleccionarPresOTDatosGenerales(modelo.CodPrestacion);
            if (presOTDatosGenerales == null)
            {
                throw new ApplicationException(string.Format("No existe una prestación con código {0}", modelo.CodPrestacion));
            }

            //Consulto los datos del resultado de OT
            PresOTResultado_MPE presOTResultado = this.ObtenerPresOTResultado(presOTDatosGenerales.PrestacionOT.CODTIPOPRESTACION
                                                                            , presOTDatosGenerales.TipoTramite.CODTIPOTRAMITE
                                                                            , modelo.PresOTRespuesta.CODPRESTACIONRESULTADO);

            //Consulto los datos del resultado de la entidad
            PresOTResultadoEntidad_MPE presOTResultadoEntidad = this.ObtenerOTResultadoEntidad(presOTDatosGenerales.TipoPrestacion.CODTIPOPRESTACION
                                                                                             , presOTDatosGenerales.TipoTramite.CODTIPOTRAMITE
                                                                                             , modelo.PresOTRespuesta.CODPRESTACIONRESULTADO);

            // The act record for an answer is written with flow code 1.
            PresOTActo_MPE presOTActo = new PresOTActo_MPE()
            {
                CODPRESTACION = modelo.CodPrestacion,
                CODPRESOTACTOFLUJO = 1
            };

            // Must run before the save, because it writes the act number into
            // modelo.PresOTRespuesta, the object passed to InsertarRespuesta.
            this.ObtenerNumeroActo(modelo, presOTResultado, presOTResultadoEntidad);

            PeticionReporte_M peticionReporte;
            PresOTAsignacionDet_MPE presOTAsignacionDet;

            //Consulto los datos de la petición del reporte
            if (presOTResultado.CODREPORTE == null) throw new ApplicationException("No se encontró un reporte asociado a la respuesta seleccionada");
            peticionReporte = this.ObtenerPeticionReporte(presOTResultado.CODREPORTE.Value, presOTDatosGenerales);

            //Consulto los datos de la asignación del usuario sustanciador
            presOTAsignacionDet = _presOTRespuestaBD.SeleccionarPresOTAsignacionDet(modelo.CodPrestacion, 2);
            if (presOTAsignacionDet == null) throw new ApplicationException("No fue posible cargar al usuario sustanciador");

            //Ejecuto la transacción
            _presOTRespuestaBD.InsertarRespuesta(modelo.PresOTRespuesta, presOTActo, peticionReporte, presOTAsignacionDet.USUARIO);

            //Enviar a siguiente paso
            using (PrestacionOTPrc presOTPrc = new PrestacionOTPrc(this.Motor))
            {
                // Runs only after the save returns, so a throw in the save leaves the case at its
                // current step.
                presOTPrc.TransaccionSiguientePaso(modelo.CodPrestacion, EnumEstadoPaso.Respondido, false, null, "N");
            }
        }

        /// <summary>
        /// Fills an act number only when the entity result has NUMERACIONAUTOMATICA set to S. A
        /// null entity result or any other value leaves the number fields unchanged. The flags are
        /// checked in the order resolution, clarification, revocation, appeal, and the first S
        /// picks the field and prefix. With none set, NUMEROACTOADMINISTRATIVO gets prefix ND. For
        /// example, with ESACLARATORIA and ESRECURSO both S, only NUMEROACTOADMACLARATORIA is
        /// filled, with prefix ACL.
        /// </summary>
        private void ObtenerNumeroActo(PresOTRespuestaEditar_M modelo, PresOTResultado_MPE presOTResultado, PresOTResultadoEntidad_MPE presOTResultadoEntidad)
        {
            if (presOTResultadoEntidad?.NUMERACIONAUTOMATICA == "S")
            {

                // When NUMAATRA_HAB is S (default N), no sequence value is reserved. The chosen
                // field gets the NUMAATRA_TEMP text instead, PENDIENTE by default.
                bool traslada = this.Motor.LeerConfiguracion2EF("NUMAATRA_HAB", "N") == "S";

                if (traslada)
                {
                    string temporal = this.Motor.LeerConfiguracion2EF("NUMAATRA_TEMP", "PENDIENTE");

                    if (presOTResultado.ESRESOLUCION == "S")
                        modelo.PresOTRespuesta.NUMEROACTOADMINISTRATIVO = temporal;
                    else if (presOTResultado.ESACLARATORIA == "S")
                        modelo.PresOTRespuesta.NUMEROACTOADMACLARATORIA = temporal;
                    else if (presOTResultado.ESREVOCATORIA == "S")
                        modelo.PresOTRespuesta.NUMEROACTOADMREVOCATORIA = temporal;
                    else if (presOTResultado.ESRECURSO == "S")
                        modelo.PresOTRespuesta.NUMEROACTOADMRECURSO = temporal;
                    else
                        modelo.PresOTRespuesta.NUMEROACTOADMINISTRATIVO = temporal;
                }
                else
                {

                    // Each branch reserves a fresh sequence value through the public
                    // ObtenerNumeroActo, so every call here, from Insertar or Actualizar, takes a
                    // new number.
                    if (presOTResultado.ESRESOLUCION == "S")
                        modelo.PresOTRespuesta.NUMEROACTOADMINISTRATIVO = this.ObtenerNumeroActo("RES");
                    else if (presOTResultado.ESACLARATORIA == "S")
                        modelo.PresOTRespuesta.NUMEROACTOADMACLARATORIA = this.ObtenerNumeroActo("ACL");
                    else if (presOTResultado.ESREVOCATORIA == "S")
                        modelo.PresOTRespuesta.NUMEROACTOADMREVOCATORIA = this.ObtenerNumeroActo("REV");
                    else if (presOTResultado.ESRECURSO == "S")
                        modelo.PresOTRespuesta.NUMEROACTOADMRECURSO = this.ObtenerNumeroActo("REC");
                    else
                        modelo.PresOTRespuesta.NUMEROACTOADMINISTRATIVO = this.ObtenerNumeroActo("ND");
                }
            }

        }

        /// <summary>
        /// Actualizar la respuesta
        /// </summary>
        /// <param name="modelo"></param>
        public void Actualizar(PresOTRespuestaEditar_M modelo)
        {
            // Follows the same steps as Insertar, including numbering. With automatic numbering
            // on, an update therefore writes a newly reserved number or the temporary text into
            // the chosen field.
            PrestacionOTPrc.ValidarAccionXPrestacion(base.Motor, modelo.CodPrestacion, "VALACCRESPRE");

            //Consulto los datos generales de la prestación de OT
            PresOTDatosGenerales_M presOTDatosGenerales = _presOTRespuestaBD.SeleccionarPresOTDatosGenerales(modelo.CodPrestacion);
            if (presOTDatosGenerales == null)
            {
                throw new ApplicationException(string.Format("No existe una prestación con código {0}", modelo.CodPrestacion));
            }

            //Consulto los datos del resultado de OT
            PresOTResultado_MPE presOTResultado = this.ObtenerPresOTResultado(presOTDatosGenerales.PrestacionOT.CODTIPOPRESTACION
                                                                            , presOTDatosGenerales.PrestacionOT.CODTIPOTRAMITE
                                                                            , modelo.PresOTRespuesta.CODPRESTACIONRESULTADO);

            //Consulto los datos del resultado de la entidad
            PresOTResultadoEntidad_MPE presOTResultadoEntidad = this.ObtenerOTResultadoEntidad(presOTDatosGenerales.TipoPrestacion.CODTIPOPRESTACION
                                                                                             , presOTDatosGenerales.TipoTramite.CODTIPOTRAMITE
                                                                                             , modelo.PresOTRespuesta.CODPRESTACIONRESULTADO);

            PresOTActo_MPE presOTActo = new PresOTActo_MPE()
            {
                CODPRESTACION = modelo.CodPrestacion,
                CODPRESOTACTOFLUJO = 1
            };

            this.ObtenerNumeroActo(modelo, presOTResultado, presOTResultadoEntidad);

            PeticionReporte_M peticionReporte;
            PresOTAsignacionDet_MPE presOTAsignacionDet;

            //Consulto los datos de la petición del reporte
            if (presOTResultado.CODREPORTE == null) throw new ApplicationException("No se encontró un reporte asociado a la respuesta seleccionada");
            peticionReporte = this.ObtenerPeticionReporte(presOTResultado.CODREPORTE.Value, presOTDatosGenerales);

            //Consulto los datos de la asignación del usuario sustanciador
            presOTAsignacionDet = _presOTRespuestaBD.SeleccionarPresOTAsignacionDet(modelo.CodPrestacion, 2);
            if (presOTAsignacionDet == null) throw new ApplicationException("No fue posible cargar al usuario sustanciador");

            //Ejecuto la transacción
            _presOTRespuestaBD.ActualizarRespuesta(modelo.PresOTRespuesta, presOTActo, peticionReporte, presOTAsignacionDet.USUARIO);

            //Enviar a siguiente paso
            using (PrestacionOTPrc presOTPrc = new PrestacionOTPrc(this.Motor))
            {
                presOTPrc.TransaccionSiguientePaso(modelo.CodPrestacion, EnumEstadoPaso.Respondido, false, null, "N");
            }

        }

        /// <summary>
        /// Permite reservar un número de acto administrativo
        /// </summary>
        /// <returns></returns>
        public string ObtenerNumeroActo(string prefijo)
        {
            //Consulto el consecutivo siguiente
            long secuencia = this.Motor.ValorSecuencia(string.Format("PREPOT_NUMACTADM_{0}", DateTime.Now.Year));

            // The current entity is read through the current motor, and its SIGLA opens the
            // number.
            using (PrestacionPrc prestacionPrc = new PrestacionPrc(this.Motor))
            {
                Entidad_MH entidad = prestacionPrc.ObtenerEntidadActual();

                // The sequence name ends in the current year, so each year counts on its own. The
                // number is SIGLA, then POT, the prefix, the year, a hyphen and the value padded
                // to seven digits. For example, value 42 with prefix RES gives SIGLA, POTRES, the
                // year, then -0000042. The .## part adds nothing for a whole number.
                return string.Format("{0}POT{1}{2}-{3}", entidad.SIGLA, prefijo, DateTime.Now.Year, secuencia.ToString("0000000.##"));
            }
        }

        /// <summary>
        /// Unlike SeleccionarPresOTResultado, a missing result becomes an ApplicationException, so
        /// callers can use the value without a null check.
        /// </summary>
        public PresOTResultado_MPE ObtenerPresOTResultado(decimal codTipoPrestacion, decimal codTipoTramite, decimal codPrestacionResultado)
        {
            PresOTResultado_MPE presOTResultado = _presOTRespuestaBD.SeleccionarPresOTResultado(codTipoPrestacion, codTipoTramite, codPrestacionResultado);
            if (presOTResultado == null) throw new ApplicationException("No se ha configurado un reporte asociado al resultado seleccionado");
            return presOTResultado;
        }

        /// <summary>
        /// Returns null when nothing is configured; ObtenerNumeroActo treats that as no automatic
        /// numbering.
        /// </summary>
        public PresOTResultadoEntidad_MPE ObtenerOTResultadoEntidad(decimal codTipoPrestacion, decimal codTipoTramite, decimal codPrestacionResultado)
        {
            return _presOTRespuestaBD.SeleccionarOTResultadoEntidad(codTipoPrestacion, codTipoTramite, codPrestacionResultado);
        }

        /// <summary>
        /// Construir la petición de un reporte
        /// </summary>
        /// <param name="codReporte"></param>
        /// <param name="presOTDatosGenerales"></param>
        /// <returns></returns>
        public PeticionReporte_M ObtenerPeticionReporte(decimal codReporte, PresOTDatosGenerales_M presOTDatosGenerales)
        {
            // Builds the request without saving it. The report must exist, its parameters are
            // filled from the case, and the result pairs a new Peticion_MPE with the report for
            // the BD save.
            using (ReportePrc reportePrc = new ReportePrc(this.Motor))
            {
                //Consulto los datos del reporte
                Reporte_MPE reporte = reportePrc.Seleccionar(codReporte);
                if (reporte == null)
                {
                    throw new ApplicationException(string.Format("No existe el reporte con código {0}", codReporte));
                }

                //Consulto los parámetros asociados al reporte
                List<ParametroReporte_M> parametrosReporte = reportePrc.SeleccionarParametroConTipo(reporte.CODREPORTE);

                //Arma los valores de los parámetros a llevar a cada reporte con base en los datos que se enviarán
                var parametros = parametrosReporte.Select(a => new
                {
                    CodParametro = a.Parametro.CODPARAMETRO,
                    TipoDato = a.ParametroTipo.TIPODATO,
                    Valor =
                    a.Parametro.CODPARAMETRO == 1 ? presOTDatosGenerales.PrestacionInfo.CODPRESTACION.ToString() :
                    a.Parametro.CODPARAMETRO == 2 ? "Proyeccion" :
                    a.Parametro.CODPARAMETRO == 3 ? "RevisionJuridica" :
                    a.Parametro.CODPARAMETRO == 4 ? "RevisionAdministrativa" :
                    string.Empty
                });

                //Crea el documento XML enviado al reporte
                XDocument xdoc = new XDocument(
                    new XDeclaration("1.0", "utf-16", null),
                    new XElement("PeticionReporte",
                        new XElement("CodReporte", reporte.CODREPORTE),
                        new XElement("Formato", "PDF"),
                        new XElement("Params",
                            from arg in parametros.OrderBy(o => o.CodParametro)
                            select
                                new XElement("Param",
                                    new XElement("Cod", arg.CodParametro),
                                    new XElement("Valor", arg.Valor),
                                    new XElement("TipoDato", arg.TipoDato)
                                )
                            )
                    )
                );
                // The XML holds the report code, format PDF and one Param per report parameter,
                // sorted by code. Code 1 carries the case code, codes 2 to 4 carry fixed stage
                // names, and any other code an empty value.
                StringWriter stringWriter = new StringWriter();
                XmlTextWriter xmlTextWriter = new XmlTextWriter(stringWriter);
                xdoc.WriteTo(xmlTextWriter);
                // StringWriter is UTF-16, so the written declaration says utf-16. The text is
                // relabelled ISO-8859-1 and every double quote becomes a single quote before it is
                // stored in PARAMXML.
                string textoXml = stringWriter.ToString().Replace("utf-16", "ISO-8859-1").Replace("\"", "'");

                //Descripción de la petición
                var valores = parametros.OrderBy(a => a.CodParametro).Select(a => a.Valor);
                // The lazy parameter query runs again here, in code order. For case 123 with
                // parameters 1 and 2, the description is the report name followed by
                // (123,Proyeccion).
                string valornumerico = string.Join(",", valores.ToArray());
                string peticionDescripcion = reporte.REPORTE + " (" + valornumerico + ")";

                // The request starts in state I, Iniciado, type JR. It carries the user, entity
                // and IP of the current certificate, the report weight and the current time.
                Peticion_MPE peticion = new Peticion_MPE
                {
                    PETICION = peticionDescripcion,
                    USUARIO = this.Motor.Certificado.Usuario,
                    PETICIONTIPO = "JR",
                    PARAMXML = textoXml,
                    ESTADO = "I",
                    ESTADODESCRIPCION = "Iniciado",
                    PROPIETARIO = "ND",
                    CODCONEXION = this.Motor.Certificado.Entidad,
                    PESO = reporte.PESO,
                    CODREPORTE = reporte.CODREPORTE,
                    USUARIOIP = this.Motor.Certificado.UsuarioIP,
                    FECHA = DateTime.Now
                };

                PeticionReporte_M peticionReporte = new PeticionReporte_M { Peticion = peticion, Reporte = reporte };

                return peticionReporte;
            }
        }
    }
}
