/*
 * Records the answer (result) of an auxilio prestación and moves its workflow on to the
 * administrative-act step. SeleccionarParaEditar builds the edit model and sets Modo to "I" or "U"
 * depending on whether a stored response exists. Insertar and Actualizar run the same sequence:
 * state validations, general data, result configuration, act numbering, report request,
 * substantiator lookup, persistence through _auxilioRespuestaBD, then
 * AuxiliosPrc.TransaccionSiguientePaso. They differ only in the write call and in Actualizar's
 * extra check. The data-access object is shared by all methods, while ReportePrc, PrestacionPrc
 * and AuxiliosPrc are created per call over Motor and disposed right after.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using FendaNo.Modelo.PE;
using AuxilioResultadoEntidad_MPE = FendaNo.Modelo.PE.TO.AuxilioResultadoEntidad_MPE_TO;
using FendaNo.Modelo.PE.PEParticular;
using Humano = EvbeLio;
using EstadoPasoAuxilioEnum = FendaNo.Modelo.PE.TO.EstadoPasoAuxilioEnum;
using AuxilioRespuesta_MPE = FendaNo.Modelo.PE.TO.AuxilioRespuesta_MPE_TO;

namespace EvbeLio.PE.Proceso
{
    /// <summary>
    /// Clase de procesos de la respuesta de auxilios
    /// </summary>
    public class AuxilioRespuestaPrc : PrestacionBasePrc
    {
        #region Atributos

        /// <summary>
        /// Owned by this instance: created in the constructor, disposed and set to null in Dispose,
        /// so any method called after Dispose fails with a NullReferenceException.
        /// </summary>
        AuxilioRespuestaBD _auxilioRespuestaBD;

        #endregion

        #region Constructores

        /// <summary>
        /// Inicializar una nueva instancia de la clase
        /// </summary>
        /// <param name="motor"></param>
        public AuxilioRespuestaPrc(Motor motor) : base(motor)
        {
            // Built over the base class's MotorGeneral rather than Motor, which the helper Prc
            // objects and the validations use.
            _auxilioRespuestaBD = new AuxilioRespuestaBD(MotorGeneral);
        }

        #endregion

        #region Métodos

        /// <summary>
        /// Liberar Motores y conexiones
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The data-access object is a managed resource, so it is released only on an explicit
            // Dispose and not from a finalizer pass.
            if (disposing)
            {
                _auxilioRespuestaBD.Dispose();
            }

            // Cleared in both paths so that later use fails at once instead of touching a disposed
            // object.
            _auxilioRespuestaBD = null;

            // The base class is released last, after the object built over its MotorGeneral.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Seleccionar datos necesarios para editar una respuesta de una prestación
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <returns></returns>
        public AuxilioRespuestaEditar_M SeleccionarParaEditar(decimal codPrestacion)
        {
            AuxilioRespuestaEditar_M modelo = new AuxilioRespuestaEditar_M()
            {
                CodPrestacion = codPrestacion
            };

            AuxilioDatosGenerales_M datosGenerales =
                _auxilioRespuestaBD.SeleccionarAuxilioDatosGenerales(codPrestacion);

            // A null read means the code matches no prestación, and the caller gets an
            // ApplicationException instead of an empty model.
            if (datosGenerales == null)
            {
                throw new ApplicationException(string.Format("No existe una prestación con código {0}", codPrestacion));
            }

            modelo.AuxilioRespuesta.CODPRESTACION = codPrestacion;
            modelo.CodSubTipoPrestacion = datosGenerales.TipoPrestacionAuxilio.CODTIPOPRESTACION;
            modelo.SubTipoPrestacion = datosGenerales.TipoPrestacionAuxilio.TIPOPRESTACION;
            // In C#, null names concatenate as empty text, and the double-space replace absorbs
            // one missing part. For example, "ANA", null, "PEREZ", "GOMEZ" gives "ANA  PEREZ
            // GOMEZ", which becomes "ANA PEREZ GOMEZ".
            modelo.Empleado =
                (datosGenerales.PrestacionInfo.NOMBRE1 + " " + datosGenerales.PrestacionInfo.NOMBRE2 + " "
                + datosGenerales.PrestacionInfo.APELLIDO1 + " " + datosGenerales.PrestacionInfo.APELLIDO2)
                .Replace("  ", " ").Trim();

            AuxilioRespuesta_MPE AuxilioRespuestaCreado =
                _auxilioRespuestaBD.SeleccionarAuxilioRespuesta(codPrestacion);

            // With no stored response, the model keeps its fresh AuxilioRespuesta holding only the
            // prestación code, and Modo "I" marks it as new. Otherwise the stored response
            // replaces it and Modo is "U".
            if (AuxilioRespuestaCreado == null)
            {
                modelo.AuxilioRespuesta.CODPRESTACION = codPrestacion;
                modelo.Modo = "I";
            }
            else
            {
                modelo.AuxilioRespuesta = AuxilioRespuestaCreado;
                modelo.Modo = "U";
            }

            return modelo;
        }

        /// <summary>
        /// Selecciona la respuesta de una prestación
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <returns></returns>
        public AuxilioRespuesta_MPE SeleccionarAuxilioRespuesta(decimal codPrestacion)
        {
            // Plain pass-through, so the result is null when no response has been saved.
            return _auxilioRespuestaBD.SeleccionarAuxilioRespuesta(codPrestacion);
        }

        /// <summary>
        /// Selecciona un resultado asociado a un subtipo de prestación
        /// </summary>
        /// <param name="codSubTipoPrestacion"></param>
        /// <param name="codPrestacionResultado"></param>
        /// <returns></returns>
        public AuxilioResultado_MPE SeleccionarAuxilioResultado(decimal codSubTipoPrestacion, decimal codPrestacionResultado)
        {
            // Unlike ObtenerAuxilioResultado, this returns null when nothing is configured instead
            // of throwing.
            return _auxilioRespuestaBD.SeleccionarAuxilioResultado(codSubTipoPrestacion, codPrestacionResultado);
        }

        /// <summary>
        /// Guardar el resultado de una prestación y genera la resolución en pdf
        /// </summary>
        /// <param name="modelo"></param>
        public void Insertar(AuxilioRespuestaEditar_M modelo)
        {
            #region Validar estado de la prestación

            // Both validations run before any read or write, so a prestación in the wrong state or
            // with a disallowed result stops the save with nothing changed.
            AuxiliosPrc.ValidarAccionXPrestacion(Motor, modelo.CodPrestacion, "VALACCRESPRE");
            AuxiliosPrc.ValidarEstadoXResultadoPrestacion(Motor, modelo.CodPrestacion, modelo.AuxilioRespuesta.CODPRESTACIONRESULTADO);

            #endregion

            AuxilioDatosGenerales_M datosGenerales
                = _auxilioRespuestaBD.SeleccionarAuxilioDatosGenerales(modelo.CodPrestacion);

            // Checked again here even though SeleccionarParaEditar already did it, because the
            // prestación may no longer exist when the save arrives.
            if (datosGenerales == null)
            {
                throw new ApplicationException(string.Format("No existe una prestación con código {0}", modelo.CodPrestacion));
            }

            // Throws when the subtype/result pair has no configuration, so auxilioResultado is
            // non-null from here on.
            AuxilioResultado_MPE auxilioResultado =
                ObtenerAuxilioResultado(datosGenerales.Auxilio.CODSUBTIPOPRESTACION, modelo.AuxilioRespuesta.CODPRESTACIONRESULTADO);

            // May be null; ObtenerNumeroActo treats a null entity as "no automatic numbering".
            AuxilioResultadoEntidad_MPE auxilioResultadoEntidad =
                ObtenerAuxilioResultadoEntidad(datosGenerales.Auxilio.CODSUBTIPOPRESTACION, modelo.AuxilioRespuesta.CODPRESTACIONRESULTADO);

            // The same instance goes to InsertarRespuesta, and its CODAUXILIOACTO is then passed
            // to the workflow step, so the write must come before the step.
            AuxilioActo_MPE auxilioActo = new AuxilioActo_MPE()
            {
                CODPRESTACION = modelo.CodPrestacion,
                CODAUXILIOACTOFLUJO = 1,
            };

            // Writes the act number into modelo.AuxilioRespuesta before the report checks, so the
            // model has already been changed if a later check throws.
            ObtenerNumeroActo(modelo, auxilioResultado, auxilioResultadoEntidad);

            // CODREPORTE is nullable, and .Value below would throw InvalidOperationException
            // without this guard.
            if (auxilioResultado.CODREPORTE == null) { throw new ApplicationException("No se encontró un reporte asociado a la respuesta seleccionada"); }

            PeticionReporte_M peticionReporte = ObtenerPeticionReporte(auxilioResultado.CODREPORTE.Value, datosGenerales);

            // Reads the assignment detail with type code 2, which the error message names as the
            // substantiator. Its USUARIO is stored with the response.
            FendaNo.Modelo.PE.AuxilioAsignacionDet_MPE AuxilioAsignacionDetSustanciador =
                _auxilioRespuestaBD.SeleccionarAuxilioAsignacionDet(modelo.CodPrestacion, 2);

            if (AuxilioAsignacionDetSustanciador == null) { throw new ApplicationException("No fue posible cargar al usuario sustanciador"); }

            // Saves the response, the act and the report request in one call, attributing them to
            // the substantiator instead of the current user.
            _auxilioRespuestaBD.InsertarRespuesta(modelo.AuxilioRespuesta, auxilioActo, peticionReporte, AuxilioAsignacionDetSustanciador.USUARIO);

            // The AuxiliosPrc is disposed as soon as the step transition ends.
            using (AuxiliosPrc auxiliosPrc = new AuxiliosPrc(Motor))
            {
                // Moves the prestación to step state Resuelto, process step ActoAdministrativo and
                // prestación state ActoAdministrativo, linking the act code the write produced.
                auxiliosPrc.TransaccionSiguientePaso(
                    modelo.CodPrestacion,
                    (decimal)EstadoPasoAuxilioEnum.Resuelto.Id,
                    (decimal)ProcesoPasoAuxilioEnum.ActoAdministrativo.Id,
                    (decimal)EstadoPrestacionAuxilioEnum.ActoAdministrativo.Id,
                    false,
                    null,
                    false,
                    null,
                    null,
                    false,
                    auxilioActo.CODAUXILIOACTO,
                    true
                    );
            }
        }

        /// <summary>
        /// Obtiene un número de acto administrativo y se la asigna al modelo según su tipo
        /// </summary>
        /// <param name="modelo"></param>
        /// <param name="auxilioResultado"></param>
        /// <param name="auxilioResultadoEntidad"></param>
        private void ObtenerNumeroActo(AuxilioRespuestaEditar_M modelo, AuxilioResultado_MPE auxilioResultado, AuxilioResultadoEntidad_MPE auxilioResultadoEntidad)
        {
            // The null-conditional makes a missing entity configuration, or any flag other than
            // "S", skip numbering entirely and leave the existing numbers untouched.
            if (auxilioResultadoEntidad?.NUMERACIONAUTOMATICA == "S")
            {
                // A missing setting defaults to "N", so the temporary-number path is off unless it
                // is configured as "S".
                bool habilitado = Motor.LeerConfiguracion2EF("NUMAATRA_HAB", "N") == "S";

                if (habilitado)
                {
                    // In the temporary path, the configured placeholder (default "PENDIENTE") is
                    // written and no sequence value is consumed.
                    string numeroActoTemporal = Motor.LeerConfiguracion2EF("NUMAATRA_TEMP", "PENDIENTE");

                    // The flags are tested in a fixed order and the first "S" wins. With
                    // ESRESOLUCION "N", ESACLARATORIA "S" and ESREVOCATORIA "S", only
                    // NUMEROACTOADMACLARATORIA is set. When no flag is "S", the number falls back
                    // to NUMEROACTOADMINISTRATIVO.
                    if (auxilioResultado.ESRESOLUCION == "S")
                    {
                        modelo.AuxilioRespuesta.NUMEROACTOADMINISTRATIVO = numeroActoTemporal;
                    }
                    else if (auxilioResultado.ESACLARATORIA == "S")
                    {
                        modelo.AuxilioRespuesta.NUMEROACTOADMACLARATORIA = numeroActoTemporal;
                    }
                    else if (auxilioResultado.ESREVOCATORIA == "S")
                    {
                        modelo.AuxilioRespuesta.NUMEROACTOADMREVOCATORIA = numeroActoTemporal;
                    }
                    else if (auxilioResultado.ESRECURSO == "S")
                    {
                        modelo.AuxilioRespuesta.NUMEROACTOADMRECURSO = numeroActoTemporal;
                    }
                    else
                    {
                        modelo.AuxilioRespuesta.NUMEROACTOADMINISTRATIVO = numeroActoTemporal;
                    }
                }
                else
                {
                    // Same priority order, but each branch draws a real sequence number whose
                    // prefix marks the act type: RES, ACL, REV, REC, or ND when no flag is set.
                    if (auxilioResultado.ESRESOLUCION == "S")
                    {
                        modelo.AuxilioRespuesta.NUMEROACTOADMINISTRATIVO = ObtenerNumeroActo("RES");
                    }
                    else if (auxilioResultado.ESACLARATORIA == "S")
                    {
                        modelo.AuxilioRespuesta.NUMEROACTOADMACLARATORIA = ObtenerNumeroActo("ACL");
                    }
                    else if (auxilioResultado.ESREVOCATORIA == "S")
                    {
                        modelo.AuxilioRespuesta.NUMEROACTOADMREVOCATORIA = ObtenerNumeroActo("REV");
                    }
                    else if (auxilioResultado.ESRECURSO == "S")
                    {
                        modelo.AuxilioRespuesta.NUMEROACTOADMRECURSO = ObtenerNumeroActo("REC");
                    }
                    else
                    {
                        modelo.AuxilioRespuesta.NUMEROACTOADMINISTRATIVO = ObtenerNumeroActo("ND");
                    }
                }
            }
        }

        /// <summary>
        /// Actualizar el resultado de una prestación
        /// se actualiza la peticion y creada para el reporte
        /// Se reemplaza el pdf de la resolución anterior por una nueva
        /// </summary>
        /// <param name="modelo"></param>
        public void Actualizar(AuxilioRespuestaEditar_M modelo)
        {
            #region Validar estado de la prestación

            AuxiliosPrc.ValidarAccionXPrestacion(Motor, modelo.CodPrestacion, "VALACCRESPRE");
            AuxiliosPrc.ValidarEstadoXResultadoPrestacion(Motor, modelo.CodPrestacion, modelo.AuxilioRespuesta.CODPRESTACIONRESULTADO);

            #endregion

            //Selecciona datos generales de la prestación
            AuxilioDatosGenerales_M datosGenerales
                = _auxilioRespuestaBD.SeleccionarAuxilioDatosGenerales(modelo.CodPrestacion);

            if (datosGenerales == null)
                throw new ApplicationException(string.Format("No existe una prestación con código {0}", modelo.CodPrestacion));

            // Only in Actualizar: a prestación in state FinalizadaVencimientoTerminos may only be
            // saved with result code 3, which the message calls Desistido.
            if (datosGenerales.Auxilio.CODESTADOPRESTACION == (decimal)EstadoPrestacionAuxilioEnum.FinalizadaVencimientoTerminos.Id
                && modelo.AuxilioRespuesta.CODPRESTACIONRESULTADO != 3)
            {
                throw new ApplicationException("Un proceso con desistimiento tácito no puede tener un resultado diferente a Desistido");
            }

            //Obtiene el resultado y resultadoEntidad
            AuxilioResultado_MPE auxilioResultado = ObtenerAuxilioResultado(datosGenerales.Auxilio.CODSUBTIPOPRESTACION, modelo.AuxilioRespuesta.CODPRESTACIONRESULTADO);

            AuxilioResultadoEntidad_MPE auxilioResultadoEntidad =
                ObtenerAuxilioResultadoEntidad(datosGenerales.Auxilio.CODSUBTIPOPRESTACION, modelo.AuxilioRespuesta.CODPRESTACIONRESULTADO);

            AuxilioActo_MPE auxilioActo = new AuxilioActo_MPE()
            {
                CODPRESTACION = modelo.CodPrestacion,
                CODAUXILIOACTOFLUJO = 1,
            };


            //Asigna el numero del acto segun su tipo
            ObtenerNumeroActo(modelo, auxilioResultado, auxilioResultadoEntidad);

            // The number has already been written into the model when this guard runs, as in
            // Insertar.
            if (auxilioResultado.CODREPORTE == null) { throw new ApplicationException("No se encontró un reporte asociado a la respuesta seleccionada"); }

            PeticionReporte_M peticionReporte = ObtenerPeticionReporte(auxilioResultado.CODREPORTE.Value, datosGenerales);

            FendaNo.Modelo.PE.AuxilioAsignacionDet_MPE AuxilioAsignacionDetSustanciador =
                _auxilioRespuestaBD.SeleccionarAuxilioAsignacionDet(modelo.CodPrestacion, 2);

            // The substantiator is required for updates as well, because ActualizarRespuesta also
            // stores its USUARIO.
            if (AuxilioAsignacionDetSustanciador == null) { throw new ApplicationException("No fue posible cargar al usuario sustanciador"); }

            // Rewrites the stored response and sends the newly built report request along with it.
            _auxilioRespuestaBD.ActualizarRespuesta(modelo.AuxilioRespuesta, auxilioActo, peticionReporte, AuxilioAsignacionDetSustanciador.USUARIO);

            // The step transition is repeated on every update with the same target states as
            // Insertar.
            using (AuxiliosPrc auxiliosPrc = new AuxiliosPrc(Motor))
            {
                auxiliosPrc.TransaccionSiguientePaso(
                    modelo.CodPrestacion,
                    (decimal)EstadoPasoAuxilioEnum.Resuelto.Id,
                    (decimal)ProcesoPasoAuxilioEnum.ActoAdministrativo.Id,
                    (decimal)EstadoPrestacionAuxilioEnum.ActoAdministrativo.Id,
                    false,
                    null,
                    false,
                    null,
                    null,
                    false,
                    auxilioActo.CODAUXILIOACTO,
                    true
                    );
            }
        }

        /// <summary>
        /// Obtener un número de acto administrativo
        /// </summary>
        /// <returns></returns>
        public string ObtenerNumeroActo(string prefijo)
        {
            // Each year uses its own sequence, named PREAUX_NUMACTADM_ followed by the current
            // four-digit year.
            long autonumerico = Motor.ValorSecuencia(string.Format("PREAUX_NUMACTADM_{0}", DateTime.Now.Year));

            using (PrestacionPrc prestacionPrc = new PrestacionPrc(Motor))
            {
                // The entity's SIGLA starts the number, so act numbers differ by entity.
                Humano.PP.Modelo.Entidad_MH entidad = prestacionPrc.ObtenerEntidadActual();

                // Builds SIGLA + "AUX" + prefix + year + "-" + the sequence value padded to seven
                // digits. For example, SIGLA "X", prefix "RES" and value 42 give "XAUXRES", the
                // year, then "-0000042". A long has no decimals, so ".##" prints nothing, and
                // values above seven digits print in full.
                return string.Format("{0}AUX{1}{2}-{3}", entidad.SIGLA, prefijo, DateTime.Now.Year, autonumerico.ToString("0000000.##"));
            }
        }

        /// <summary>
        /// Obtiene un resultado asociado a un subtipo de prestación
        /// </summary>
        /// <param name="codSubTipoPrestacion"></param>
        /// <param name="codPrestacionResultado"></param>
        /// <returns></returns>
        public AuxilioResultado_MPE ObtenerAuxilioResultado(decimal codSubTipoPrestacion, decimal codPrestacionResultado)
        {
            FendaNo.Modelo.PE.AuxilioResultado_MPE auxilioResultado =
                _auxilioRespuestaBD.SeleccionarAuxilioResultado(codSubTipoPrestacion, codPrestacionResultado);

            // A null here means the subtype/result pair is not configured, and every save path
            // stops at this point.
            if (auxilioResultado == null)
            {
                throw new ApplicationException("No se ha configurado un reporte asociado al resultado seleccionado");
            }

            return auxilioResultado;
        }

        /// <summary>
        /// Obtiene un resultado entidad asociado a un subtipo de prestación
        /// </summary>
        /// <param name="codSubTipoPrestacion"></param>
        /// <param name="codPrestacionResultado"></param>
        /// <returns></returns>
        public AuxilioResultadoEntidad_MPE ObtenerAuxilioResultadoEntidad(decimal codSubTipoPrestacion, decimal codPrestacionResultado)
        {
            // Returns the entity row unchanged, null included; callers must tolerate null.
            return _auxilioRespuestaBD.SeleccionarAuxilioResultadoEntidad(codSubTipoPrestacion, codPrestacionResultado);
        }

        /// <summary>
        /// Permite obtener la petición de un reporte
        /// </summary>
        /// <param name="codReporte"></param>
        /// <param name="AuxilioDatosGenerales"></param>
        /// <returns></returns>
        public PeticionReporte_M ObtenerPeticionReporte(decimal codReporte, AuxilioDatosGenerales_M AuxilioDatosGenerales)
        {
            // The ReportePrc is disposed when the request model has been built.
            using (ReportePrc reportePrc = new ReportePrc(Motor))
            {
                //Selecciona el reporte
                FendaNo.Modelo.PE.TO.Reporte_MPE_TO reporte = reportePrc.Seleccionar(codReporte);

                // After this check, each report parameter is given a value by its CODPARAMETRO: 1
                // takes the prestación code, 2, 3 and 4 take fixed labels, and any other code
                // takes an empty string.
                if (reporte == null)
                {
                    throw new ApplicationException(string.Format("No existe el reporte con código {0}", codReporte));
                }

                //Obtiene la lista de los parametros del reporte
                List<ParametroReporte_M> parametroReportes = reportePrc.SeleccionarParametroConTipo(reporte.CODREPORTE);

                //Obtiene los parametros para construir el xml para el reporte
                var resultadoServicio = parametroReportes.Select(a =>
                     new
                     {
                         CodParametro = a.Parametro.CODPARAMETRO,
                         TipoDato = a.ParametroTipo.TIPODATO,
                         Valor = a.Parametro.CODPARAMETRO == 1 ? AuxilioDatosGenerales.PrestacionInfo.CODPRESTACION.ToString() :
                            a.Parametro.CODPARAMETRO == 2 ? "Proyeccion" :
                            a.Parametro.CODPARAMETRO == 3 ? "RevisionJuridica" :
                            a.Parametro.CODPARAMETRO == 4 ? "RevisionAdministrativa" : string.Empty
                     }
                    );

                //Arma el XML con los parametros para la peticion del reporte
                XDocument petXml = new XDocument(new XDeclaration("1.0", "utf-16", null)
                    , new XElement("PeticionReporte"
                        , new XElement("CodReporte", reporte.CODREPORTE)
                        , new XElement("Formato", "PDF")
                        , new XElement("Params", resultadoServicio.OrderBy
                        (o => o.CodParametro)
                        .Select(o => new XElement("Param"
                            , new XElement("Cod", o.CodParametro)
                            , new System.Xml.Linq.XElement("Valor", o.Valor)
                            , new System.Xml.Linq.XElement("TipoDato", o.TipoDato)))
                        )
                    ));
                //Cambia la codificacion y reemplaza las dobles comillas
                System.IO.StringWriter stringWriter = new System.IO.StringWriter();
                // The XML is written into an in-memory string so that its text can be changed
                // before storing.
                System.Xml.XmlTextWriter xmlWriter = new System.Xml.XmlTextWriter(stringWriter);
                petXml.WriteTo(xmlWriter);
                // The replacements apply to the whole text, values included. The "utf-16"
                // declaration is relabelled ISO-8859-1, and every double quote, such as those
                // around attribute values, becomes a single quote.
                string petXmlString = stringWriter.ToString().Replace("utf-16", "ISO-8859-1").Replace("\"", "'");

                //Obtiene los registros del parametro en un array
                IEnumerable<string> registros = resultadoServicio.OrderBy(a => a.CodParametro).Select(a => a.Valor);
                // Values are joined in CodParametro order, matching the XML order. With parameters
                // 1 and 2 and prestación 15, this gives "15,Proyeccion", and the PETICION field
                // becomes the report name followed by " (15,Proyeccion)".
                string param = string.Join(",", registros.ToArray());

                //Crea el campo PETICION para la peticion del reporte
                //Estructura del campo PETICION para uso con el servicio de reportes REPORTEPRS:
                //NOMBRE DEL REPORTE + PARAMETROS DEL REPORTE
                string peticionString = reporte.REPORTE + " (" + param + ")";

                //Instancia de PETICION(ADM) para realizar el llamado del reporte
                Peticion_MPE peticion = new Peticion_MPE()
                {
                    PETICION = peticionString,
                    USUARIO = Motor.Certificado.Usuario,
                    PETICIONTIPO = "JR",
                    PARAMXML = petXmlString,
                    ESTADO = "I",
                    ESTADODESCRIPCION = "Iniciado",
                    PROPIETARIO = "ND",
                    CODCONEXION = Motor.Certificado.Entidad,
                    PESO = reporte.PESO,
                    CODREPORTE = reporte.CODREPORTE,
                    USUARIOIP = Motor.Certificado.UsuarioIP,
                    FECHA = DateTime.Now,
                };

                // Nothing is stored here: the callers in this class pass this model to
                // InsertarRespuesta or ActualizarRespuesta, which persist it together with the
                // response.
                PeticionReporte_M modelo = new PeticionReporte_M()
                {
                    Peticion = peticion,
                    Reporte = reporte,
                };

                return modelo;
            }
        }

        #endregion
    }
}
