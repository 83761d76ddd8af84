/*
 * Checks whether an employee may request a transfer bonus, computes the contributed days and weeks
 * behind it, and sends a notification mail. ValidacionBonosTraslado opens a separate database
 * engine for each entity that has an active connection. It rejects an employee who is still linked
 * anywhere, picks the most recent past link by retirement date, then runs the age check and the
 * certificate check. The day and week calculations each load the employee's certificates and
 * link-type work history through CertificacionPrc and HistoriaLabConsolidadaPrc on the inherited
 * Motor, then sum date spans minus absence days. Every failed rule surfaces as an
 * ApplicationException carrying a message for the user.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.FM.Modelo;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Proceso;
using System;
using System.Collections.Generic;
using System.Linq;
using FendaNo.Modelo.PE;
using Entidad_MH = EvbeLio.PP.Modelo.Entidad_MH;
using Conexion_MH = EvbeLio.HG.Modelo.Conexion_MH;
using HistoriaLabConsolidada_MPP = EvbeLio.PP.Modelo.HistoriaLabConsolidada_MPP;


namespace EvbeLio.PE.Proceso
{


    /// <summary>
    /// Proceso de los bonos de traslado
    /// </summary>
    public class BonoTrasladoGeneralPrc : BasePrc
    {
        /// <summary>
        /// Engine passed to the constructor; the methods read the inherited Motor property instead,
        /// and ValidacionBonosTraslado declares a local also named motor that hides this field.
        /// </summary>
        private Motor motor;
        /// <summary>
        /// Data access used by ValidarEdadBonosTraslados to read the employee's birth date and sex;
        /// built once on the same engine.
        /// </summary>
        private BonoTransladoGeneralBD _bonoTransladoGeneralBD;

        /// <summary>
        /// Proceso de los bonos de traslado
        /// </summary>
        public BonoTrasladoGeneralPrc(Motor MotorBD) : base(MotorBD)
        {
            motor = MotorBD;
            _bonoTransladoGeneralBD = new BonoTransladoGeneralBD(MotorBD);
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

    /// <summary>
    /// Validacíon de la entidad donde se relizo el ultimo aporte.
    /// </summary>
    public bool ValidacionBonosTraslado(decimal codEmpleado, decimal codEntidad, bool validar = true)
     {
            // The outcome is signalled by exceptions: each rule that fails throws
            // ApplicationException. With validar false, the missing-link and last-entity rules are
            // skipped, and the flag is passed on to the age check.
            EmpleadoEntidadActiva vinculacion = new EmpleadoEntidadActiva();
            List<Entidad_MH> entidades;
            List<Conexion_MH> conexiones;


        //Obteniendo un listado donde se indica el vínculo de la persona con las entidades de seguridad social sin importar si tiene novedad o no
        using (ValidarMultientidadPrc vmPrc = new ValidarMultientidadPrc(Motor))
        {
            // The entity list and the connection catalogue come from the current engine and are
            // read before the loop, so each entity can be matched to its connection by
            // CODCONEXION.
            entidades = vmPrc.CargarEntidades();
            conexiones = vmPrc.CargarConexiones();
        }

            string contrasenia = "CLAVE_DESENCRIPTACION_PLACEHOLDER";
            List<EmpleadoEntidadActiva> listVinculacion = new List<EmpleadoEntidadActiva>();
            // For each entity, opens an engine on that entity's own database; an entity whose
            // connection is missing or not flagged ACTIVA "S" is skipped without error.
            foreach(var item in entidades)
            {
                var c = conexiones.FirstOrDefault(x => x.CODCONEXION == item.CODCONEXION && x.ACTIVA == "S");
                if (c == null) continue;

                var userName = c.USUARIOBD;
                // The stored connection password is decrypted with the key above before the
                // certificate for the per-entity engine is built.
                var pass = SeguridadBD.Desencriptar(c.CLAVEBD, contrasenia);
                var cadena = c.CADENACONEXION;
                var tipoBd = Convert.ToInt32(c.TIPOBD);
                var proveedorBd = Convert.ToInt32(c.PROVEEDORBD);
                var certificado = new Certificado(userName, pass, cadena, (EnumProveedorBD)proveedorBd, (EnumTipoBD)tipoBd, c.CODCONEXION, string.Empty, string.Empty, string.Empty, 1);
                var motor = new Motor(certificado);
                // Copies the current user onto the per-entity engine, so queries there run under
                // the same user name.
                motor.Certificado.Usuario = Motor.Certificado.Usuario;

                using (ValidarMultientidadPrc multientidadPrc = new ValidarMultientidadPrc(motor))
                {
                    vinculacion = multientidadPrc.VinculacionActiva(codEmpleado);

                    // A single entity reporting an active link aborts the whole validation, even
                    // when other entities were already read.
                    if (vinculacion != null)
                        throw new ApplicationException("El funcionario debe tener una vinculación inactiva para solicitar este tipo de prestación");

                    vinculacion = multientidadPrc.UltimaVinculacion(codEmpleado);
                    if(vinculacion != null)
                    {
                            // The returned link is stamped with the employee and with the entity
                            // it came from, so the later comparison with codEntidad knows which
                            // entity each record belongs to.
                            vinculacion.CODEMPLEADO = codEmpleado;
                            vinculacion.CODENTIDAD = item.CODENTIDAD;
                            vinculacion.ENTIDAD = item.ENTIDAD;
                            listVinculacion.Add(vinculacion);
                    }
                }
            }

                // The latest RETIROFECHA wins: if entity A's link ended before entity B's, B is
                // chosen, and B must then equal codEntidad. With no links the result is null.
                EmpleadoEntidadActiva ultimoTraslado = listVinculacion.OrderByDescending(x => x.RETIROFECHA).FirstOrDefault();

                if (ultimoTraslado == null && validar)
                    throw new ApplicationException("No se encontró una vinculación anterior del funcionario en las entidades con conexión activa.");

                if (validar && ultimoTraslado.CODENTIDAD != codEntidad)
                    throw new ApplicationException("Él trasladó no se puede hacer en esta entidad porque no es la última donde estuvo cotizando tiempo de servicios.");

                // The age rule runs only after the link checks pass, and the certificate check
                // comes last.
                ValidarEdadBonosTraslados(validar, codEmpleado);

                using (CertificacionPrc certificacion = new CertificacionPrc(Motor))
                            {
                            //Consultando si existe un certificado finalizado, en caso de no existir se muestra un mensaje
                            List<Certificacion_MPP> certificaciones = certificacion.SeleccionarXEmpleado(codEmpleado);
                            // An employee with no certificates at all also fails here, because Any
                            // over an empty list is false.
                            if (!certificaciones.Any(x => x.CODESTADOCERTIFICACION == 2))
                                throw new ApplicationException(string.Format("No se encontró un certificado finalizado asocidado al empleado {0}", codEmpleado));
        }

            return false;
        }

    public void ValidarEdadBonosTraslados(bool traslado, decimal codEmpleado)
        {
            // Age is measured against the system clock at call time, so the same employee can fail
            // one day and pass from their birthday on.
            var funcionario = _bonoTransladoGeneralBD.DatosEmpleado(codEmpleado);
            var datos = CalcularEdad(funcionario.FECHANACIMIENTO,DateTime.Now);

            bool valida; // si el trasladado es hombre la edad debe ser 62 o superior, si es mujer 57 o superior; sino se muestra el mensaje correspondiente y no se puede continuar con el proceso de solicitud
            if (traslado)
            {
                // SEXO is compared exactly with "F" or "M"; any other value, lowercase included,
                // leaves valida false and throws.
                valida = (funcionario.SEXO.Equals("F") && datos >= 57) || ((funcionario.SEXO.Equals("M")) && (datos >= 62));
            }
            else
            {
                valida = (funcionario.SEXO.Equals("F") && datos >= 57) || ((funcionario.SEXO.Equals("M")) && (datos >= 62));
            }

            if (!valida) throw new ApplicationException("No cumple con la edad para solicitar este tramite.");
        }

        /// <summary>
        /// Whole years between the dates: the year difference, minus one when this year's birthday
        /// has not come yet. Example: years 60 apart, birthday on day 15 of month 8, today day 14
        /// of month 8 gives 59; on day 15 it gives 60.
        /// </summary>
        public int CalcularEdad(DateTime fechaNacimiento, DateTime hoy)
        {
            int edad = hoy.Year - fechaNacimiento.Year;
            if (hoy.Month < fechaNacimiento.Month ||
                (hoy.Month == fechaNacimiento.Month && hoy.Day < fechaNacimiento.Day))
            {
                edad--;
            }
            return edad;
        }
        /// <summary>
        /// Sums contributed days over the normalized link history, minus each row's absence days.
        /// With bono true, entradaVigenciaEntidad is the cutoff handed to normalization and rows
        /// are not clipped. With bono false, the last certificate's creation date is the cutoff
        /// (null if there is none) and each row's start moves forward to entradaVigenciaEntidad.
        /// </summary>
        public decimal CalcularDiasCotizados(decimal codEmpleado, bool bono, DateTime entradaVigenciaEntidad)
        {
            int diasCotizados = 0;



            using (HistoriaLabConsolidadaPrc historiaPrc = new HistoriaLabConsolidadaPrc(Motor))
            {
                using (CertificacionPrc certificacionPrc = new CertificacionPrc(Motor))
                {
                    //Consultando los certificados del empleado
                    List<Certificacion_MPP> certificaciones = certificacionPrc.SeleccionarXEmpleado(codEmpleado);

                    //Consultando la fecha de creación del certificado
                    DateTime? fechaCreacion = (bono) ? entradaVigenciaEntidad : certificaciones.LastOrDefault()?.FECHACREACION;

                    //Consultando la historia laboral de la persona teniendo en cuenta que debe ser novedad de vinculación como se indica en los requerimientos
                    List<HistoriaLabConsolidada_MPP> historialConsolidado = historiaPrc.SeleccionarListaXEmpleado(codEmpleado)
                                                                                        .FindAll(x => x.ESNOVEDADVINCULACION == "S");

                    //Normalizando la historia laboral
                    List<HistoriaLabConsolidada_MPP> historialConsolidadoNormalizado = historiaPrc.CargarHistoriaLabNormalizada(historialConsolidado, fechaCreacion);

                    //Recorriendo la historia laboral
                    foreach (HistoriaLabConsolidada_MPP item in historialConsolidadoNormalizado)
                    {
                        DateTime fechaInicio = item.FECHAINI;

                        if (!bono)
                        {
                            // Clipping changes only the local DateTime copy, so the history rows
                            // stay as loaded. Example: a row from day 1 to day 100 with entry on
                            // day 40 counts DiferenciaDias(day 40, day 100) minus its absences.
                            if (fechaInicio < entradaVigenciaEntidad)
                            {
                                fechaInicio = entradaVigenciaEntidad;
                            }
                        }


                        // A row without FECHAFIN runs to today, and a null absence count counts as
                        // zero.
                        diasCotizados += Fecha.DiferenciaDias(fechaInicio, item.FECHAFIN ?? DateTime.Today) - Convert.ToInt32(item.DIASAUSENCIAS ?? 0);


                    }
                }
            }

            return diasCotizados;
        }



        /// <summary>
        /// Returns two values in fixed order: index 0 is the gross day total and index 1 the summed
        /// absence days. Absences are not subtracted here, and no start date is clipped.
        /// </summary>
        public List<decimal> CalcularDiasTotalesCotizados(decimal codEmpleado)
        {
            List<decimal> diasCotizado = new List<decimal>();
            int diasCotizados = 0;
            int diasAusencias = 0;



            using (HistoriaLabConsolidadaPrc historiaPrc = new HistoriaLabConsolidadaPrc(Motor))
            {
                using (CertificacionPrc certificacionPrc = new CertificacionPrc(Motor))
                {
                    //Consultando los certificados del empleado
                    List<Certificacion_MPP> certificaciones = certificacionPrc.SeleccionarXEmpleado(codEmpleado);

                    //Consultando la fecha de creación del certificado
                    DateTime? fechaCreacion = certificaciones.LastOrDefault()?.FECHACREACION;

                    //Consultando la historia laboral de la persona teniendo en cuenta que debe ser novedad de vinculación como se indica en los requerimientos
                    List<HistoriaLabConsolidada_MPP> historialConsolidado = historiaPrc.SeleccionarListaXEmpleado(codEmpleado)
                                                                                        .FindAll(x => x.ESNOVEDADVINCULACION == "S");

                    //Normalizando la historia laboral
                    List<HistoriaLabConsolidada_MPP> historialConsolidadoNormalizado = historiaPrc.CargarHistoriaLabNormalizada(historialConsolidado, fechaCreacion);

                    //Recorriendo la historia laboral
                    foreach (HistoriaLabConsolidada_MPP item in historialConsolidadoNormalizado)
                    {
                        diasCotizados += Fecha.DiferenciaDias(item.FECHAINI, item.FECHAFIN ?? DateTime.Today);
                        diasAusencias += Convert.ToInt32(item.DIASAUSENCIAS ?? 0);
                    }
                }
            }

            diasCotizado.Add(diasCotizados);
            diasCotizado.Add(diasAusencias);

            return diasCotizado;
        }

        /// <summary>
        /// Takes the earliest FECHAINI from the raw link-type history, before any normalization, so
        /// the date is the one stored in the records.
        /// </summary>
        public DateTime ObtenerFechaInicio(decimal codEmpleado)
        {
            DateTime fechaInicio;


            using (HistoriaLabConsolidadaPrc historiaPrc = new HistoriaLabConsolidadaPrc(Motor))
            {
                using (CertificacionPrc certificacionPrc = new CertificacionPrc(Motor))
                {
                    //Consultando los certificados del empleado
                    List<Certificacion_MPP> certificaciones = certificacionPrc.SeleccionarXEmpleado(codEmpleado);

                    //Consultando la historia laboral de la persona teniendo en cuenta que debe ser novedad de vinculación como se indica en los requerimientos
                    List<HistoriaLabConsolidada_MPP> historialConsolidado = historiaPrc.SeleccionarListaXEmpleado(codEmpleado)
                                                                                        .FindAll(x => x.ESNOVEDADVINCULACION == "S");
                    fechaInicio = historialConsolidado.OrderBy(x => x.FECHAINI).FirstOrDefault().FECHAINI;


                }
            }

            return fechaInicio;
        }

        /// <summary>
        /// Calculamos el número de semanas cotizadas.
        /// </summary>
        public List<RegistroSemanasTraslado_MPE> CalcularSemanasCotizadasTraslado(decimal codEmpleado, DateTime entradaVigenciaEntidad)
        {
            // Produces one record per history row that reaches entradaVigenciaEntidad; weeks are
            // computed for each row on its own, not as a running total.
            int diasCotizados = 0;
            decimal semanas;
            List<RegistroSemanasTraslado_MPE> semanasCompleta = new List<RegistroSemanasTraslado_MPE>();


            using (HistoriaLabConsolidadaPrc historiaPrc = new HistoriaLabConsolidadaPrc(Motor))
            {
                using (CertificacionPrc certificacionPrc = new CertificacionPrc(Motor))
                {
                    //Consultando los certificados del empleado
                    List<Certificacion_MPP> certificaciones = certificacionPrc.SeleccionarXEmpleado(codEmpleado);

                    //Consultando la fecha de creación del certificado
                    DateTime? fechaCreacion = certificaciones.LastOrDefault()?.FECHACREACION;


                    //Consultando la historia laboral de la persona teniendo en cuenta que debe ser novedad de vinculación como se indica en los requerimientos
                    List<HistoriaLabConsolidada_MPP> historialConsolidado = historiaPrc.SeleccionarListaXEmpleado(codEmpleado)
                                                                                        .FindAll(x => x.ESNOVEDADVINCULACION == "S");

                    //Normalizando la historia laboral
                    List<HistoriaLabConsolidada_MPP> historialConsolidadoNormalizado = historiaPrc.CargarHistoriaLabNormalizada(historialConsolidado, fechaCreacion);

                    //Recorriendo la historia laboral
                    foreach (HistoriaLabConsolidada_MPP item in historialConsolidadoNormalizado)
                    {
                        // Rows that end before the entry date are dropped; a null FECHAFIN makes
                        // this lifted comparison false, so such rows are kept.
                        if ((item.FECHAFIN) < entradaVigenciaEntidad)
                        {
                            continue;
                        }

                        if (item.FECHAINI < entradaVigenciaEntidad)
                        {
                            // Writes the clipped start into the history item itself, so the record
                            // built below carries the clipped FECHAINI.
                            item.FECHAINI = entradaVigenciaEntidad;
                        }

                        diasCotizados = Fecha.DiferenciaDias(item.FECHAINI, item.FECHAFIN ?? DateTime.Today) - Convert.ToInt32(item.DIASAUSENCIAS ?? 0);

                        // Days divided by seven, rounded to two decimals. Example: 100 days with 2
                        // absences gives 98 days, 14.00 weeks; 100 days with none gives 14.2857,
                        // stored as 14.29.
                        semanas = decimal.Round(diasCotizados / 7m, 2);

                        RegistroSemanasTraslado_MPE fechas = new RegistroSemanasTraslado_MPE();
                        fechas.CODEMPLEADO = codEmpleado;
                        fechas.FECHAFIN = (item.FECHAFIN.Value);
                        fechas.FECHAINI = item.FECHAINI;
                        fechas.SEMANASTRASLADO = semanas;
                        semanasCompleta.Add(fechas);
                    }
                }
            }



            return semanasCompleta;
        }

        /// <summary>
        /// Finds the requester among external users, fills the stored template, then inserts one
        /// mail row and sends it.
        /// </summary>
        public void EnviarCorrero(decimal codSolicitante, string plantilla, string infoDocente, string nombreSolicitante)
        {
            UsuarioExternoBD afpDesde = new UsuarioExternoBD(Motor);

            // The key is codSolicitante rendered with ToString, so it must match the stored text
            // exactly.
            UsuarioExterno_MH usuarioExterno = afpDesde.Seleccionar(codSolicitante.ToString());
            if (usuarioExterno == null) throw new ApplicationException(string.Format("No fue posible cargar los datos del funcionario de la AFP para el envío de correo. NumDocumento: {0}", codSolicitante));

            if (string.IsNullOrWhiteSpace(usuarioExterno.EMAIL)) throw new ApplicationException("No se pudo encontrar un email asociado el funcionario");
            string emailSolicitante = usuarioExterno.EMAIL;


            using (CorreoPrc correoPrc = new CorreoPrc(Motor))
            {
                CorreoDs.PlantillaRow filaPlantilla = correoPrc.CargarPlantilla(plantilla);
                string plantillaCorreo = filaPlantilla.PlantillaCuerpo;

                // Only {SOLICITANTE} and {EMPLEADO} are substituted; any other placeholder in the
                // template stays as written.
                plantillaCorreo = plantillaCorreo.Replace("{SOLICITANTE}", nombreSolicitante)
          .Replace("{EMPLEADO}", infoDocente);

                using (CorreoBD correoBD = new CorreoBD(Motor))
                {
                    // The mail row takes its number from the global "Correo" sequence before
                    // anything is sent.
                    correoBD.InsertarCorreo(Motor.ValorSecuenciaGlobal("Correo"), emailSolicitante, filaPlantilla.Asunto, plantillaCorreo, filaPlantilla.Formato);

                    // Sends the mail with the highest sequence for this address, which relies on
                    // the row just inserted being that highest one.
                    correoPrc.Enviar(correoPrc.ObtenerMaximaSecuenciaCorreo(emailSolicitante));
                    // Send errors come back through MensajeError, not as an exception, and are
                    // rethrown here.
                    if (!string.IsNullOrWhiteSpace(correoPrc.MensajeError))
                        throw new ApplicationException(correoPrc.MensajeError);
                }
            }
        }
    }
}
