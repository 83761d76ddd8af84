/*
 * Stores and updates pension benefit records through Entity Framework Core contexts supplied by a
 * Motor, and computes new record keys along the way. CrearPrestacionPension inserts the benefit
 * header first, because Insertar assigns CODPRESTACION. The info, pension and process rows then
 * copy that key, all inside one transaction on _peContexto. TransaccionSiguientePaso moves a
 * benefit to its next step by running a chain of optional updates, then the state change and an
 * optional new process row, and commits once at the end. Every helper calls SaveChanges as it
 * goes, so within a transaction the order of calls decides which keys and rows later steps can
 * see.
 */
namespace FendaNo.BD.PE.TO
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    //--------------------------------------------------------
    using FendaNo.Modelo;
    using FendaNo.Modelo.FM;
    using FendaNo.Modelo.PE;
    using FendaNo.BD.Contexto;
    using FendaNo.BD.Contexto.TO;
    using FendaNo.Modelo.PE.TO;
    //------------------------
    using Microsoft.EntityFrameworkCore;

    public partial class PrestacionBD_TO : BaseBD
    {
        #region contexto
        //COMUNES
        private readonly PEPrestacionContexto_TO _contexto;
        /// <summary>
        /// Read only by Insertar, to fetch the tercero whose NIT is stamped on a new benefit.
        /// </summary>
        private readonly FMContexto _FMContexto;
        /// <summary>
        /// Holds most reads and writes, and is the context on which CrearPrestacionPension,
        /// Cancelar and TransaccionSiguientePaso open their transactions.
        /// </summary>
        private readonly PEContexto _peContexto;
        /// <summary>
        /// All three contexts are taken from the motor passed in; this class neither creates nor
        /// disposes them.
        /// </summary>
        public PrestacionBD_TO(Motor motor) : base(motor)
        {
            _contexto = motor.PEPrestacionContexto_TO;
            _FMContexto = motor.FMContexto;
            _peContexto = motor.PEContexto;
        }
        #endregion contexto

        /// <summary>
        /// Opens a short-lived PEParticularContexto on the given connection string for each call
        /// and disposes it on return.
        /// </summary>
        public string ObtenerMensaje(string codMensaje, string cadenaConexion = "", string valorDefecto = "")
        {
            using (PEParticularContexto contexto = new PEParticularContexto(cadenaConexion, Motor.Settings))
            {
                // A non-blank valorDefecto is returned as is, with no query. Otherwise the first
                // Mensaje_MPE row with that CODMENSAJE is used, and a missing row makes
                // FirstOrDefault return null, so reading MENSAJE throws NullReferenceException.
                string mensaje = !string.IsNullOrWhiteSpace(valorDefecto) ? valorDefecto : contexto.Mensaje_MPE.FirstOrDefault(x => x.CODMENSAJE == codMensaje).MENSAJE;
                return mensaje;
            }
        }
        /// <summary>
        /// Returns every observation of the benefit, an empty list when it has none, in no explicit
        /// order.
        /// </summary>
        public List<PrestacionObs_MPE> SeleccionarObservacionLista(decimal codPrestacion)
        {
            return _peContexto.PrestacionObs_MPE.Where(x => x.CODPRESTACION == codPrestacion).ToList();
        }
        /// <summary>
        /// Returns the key assigned to the new benefit. The header must go first: Insertar sets
        /// prestacion.CODPRESTACION, and each child row copies that value before it is saved.
        /// </summary>
        public decimal CrearPrestacionPension(Prestacion_MPE prestacion, PrestacionInfo_MPE prestacioninfo, PrestacionPension_MPE prestacionpension, ProcesoPrestacionPension_MPE procesoprestacion, string cadenaConexion)
        {
            // Each helper below saves on its own. If any step throws before Commit, disposing the
            // uncommitted transaction rolls back the rows already written.
            using (var scope = _peContexto.Database.BeginTransaction())
            {
                // Overwrites whatever CODPRESTACION the caller put on prestacion.
                Insertar(prestacion, cadenaConexion);

                prestacioninfo.CODPRESTACION = prestacion.CODPRESTACION;

                InsertarPrestacionInfo(prestacioninfo);

                prestacionpension.CODPRESTACION = prestacion.CODPRESTACION;

                InsertarPrestacionPension(prestacionpension);

                // InsertarProcesoPrestacion also overwrites the process row's own key, date and
                // user, so only the benefit key needs setting here.
                procesoprestacion.CODPRESTACION = prestacion.CODPRESTACION;

                InsertarProcesoPrestacion(procesoprestacion);

                scope.Commit();

                return prestacion.CODPRESTACION;
            }
        }
        public void Insertar(Prestacion_MPE modelo, string cadenaConexion)
        {
            // Looks up the tercero with CODTERCERO 999. When it exists, its NIT is copied as text
            // into RADICADOPOROFICIONIT; when it does not, the caller's value is left untouched.
            var Terceros_MFM = _FMContexto.Terceros_MFM.FirstOrDefault(x => x.CODTERCERO == 999);

            if (Terceros_MFM != null)
                modelo.RADICADOPOROFICIONIT = Terceros_MFM.NIT.ToString();

            // The key is always computed here, replacing any key already on the model.
            modelo.CODPRESTACION = ObtenerConsecutivo(cadenaConexion);


            _peContexto.Prestacion_MPE.Add(modelo);

            // Saves at once, so the new key is in the table before any child row refers to it.
            _peContexto.SaveChanges();
        }
        /// <summary>
        /// Picks the next benefit key in one of two modes. The mode is chosen by configuration
        /// "BuscarEspacionPres": gap search when it reads "S", and max-plus-one otherwise, which is
        /// also the default "N".
        /// </summary>
        public decimal ObtenerConsecutivo(string cadenaConexion)
        {
            decimal consecutivo = default;

            // Inicio
            var usarBusquedaEspacio = this.Motor.LeerConfiguracion2Ent_TO("BuscarEspacionPres", "N", cadenaConexion) == "S";

            // Start point for the gap search, default "0". Convert.ToDecimal throws
            // FormatException if the stored text is not numeric.
            decimal consecutivoConfigurado = Convert.ToDecimal(this.Motor.LeerConfiguracion2Ent_TO("IniBusqEspaciosPresGen", "0", cadenaConexion));

            // Floor for keys from configuration 6305, default "1000", used by both modes.
            decimal consConfigCodPrestacion = Convert.ToDecimal(this.Motor.LeerConfiguracion_TO(6305, "1000", cadenaConexion));

            // Max-plus-one mode. With a highest key of 850 and a floor of 1000, 850 is raised to
            // 1000 and 1001 is returned. With a highest key of 1200, 1201 is returned. An empty
            // table leaves consecutivo at 0, so the result is floor + 1.
            if (!usarBusquedaEspacio)
            {
                if (_peContexto.Prestacion_MPE.Any())
                    consecutivo = _peContexto.Prestacion_MPE.Max(x => x.CODPRESTACION);

                consecutivo = consecutivo >= consConfigCodPrestacion ? consecutivo : consConfigCodPrestacion;

                return consecutivo + 1;
            }

            // In gap mode an empty table returns 1 directly, without reading the sequence or the
            // configured start and floor.
            if (!_peContexto.Prestacion_MPE.Any())
                return consecutivo + 1;

            // Busca espacios en codigoSPrestacion
            var listaCodPrestaciones = _peContexto.Prestacion_MPE.Select(x => x.CODPRESTACION).ToHashSet();
            // Loads every existing key into memory, so lookups during the search are hash checks
            // rather than queries. This call always passes a non-null set.
            var consecSecuenGlobal = BuscarEspaciosCodPrestacion(listaCodPrestaciones, "PresGeneral", consecutivoConfigurado, consConfigCodPrestacion, cadenaConexion);

            return consecSecuenGlobal;
        }
        /// <summary>
        /// Works from a named global sequence kept by the motor. If the sequence reads 0, the
        /// search starts at inicio, or at consecutivoConfig when inicio is 0, and the result is the
        /// first free key from there. Otherwise the stored value is used as long as no benefit
        /// already has it. In both cases the value after the result is written back, so the next
        /// call starts past it.
        /// </summary>
        public decimal BuscarEspaciosCodPrestacion(HashSet<decimal>? listaCodPrestaciones, string secuencia, decimal inicio, decimal consecutivoConfig, string cadenaConexion)
        {
            long valorSecuencia = this.Motor.SecuenciaGlobalValor(secuencia, cadenaConexion);
            decimal consecSecuenGlobal;

            if (valorSecuencia == 0) // Si no hay, buscar a partir del inicio
            {
                // Example: keys {1000, 1001, 1003}, inicio 0 and consecutivoConfig 1000 give a
                // start of 1000. BuscarPrimerHueco returns 1002, and 1003 is stored in the
                // sequence.
                inicio = inicio == 0 ? consecutivoConfig : inicio;

                consecSecuenGlobal = this.BuscarPrimerHueco(listaCodPrestaciones, inicio);
                // Written with "I" on this branch, where the sequence had no value yet.
                this.Motor.InsertarSecuenciaGlobalValor(secuencia, consecSecuenGlobal + 1, "I", cadenaConexion);
            }

            else
            {
                consecSecuenGlobal = valorSecuencia;

                // Continuing the example, the next call reads 1003. That key is taken, so the walk
                // moves on to 1004, and 1005 is stored with "U".
                if (listaCodPrestaciones.Contains(consecSecuenGlobal))
                    consecSecuenGlobal = this.BuscarPrimerHueco(listaCodPrestaciones, consecSecuenGlobal);

                // The stored value is not compared with consecutivoConfig on this branch, so a
                // sequence value below the floor is used as is.
                this.Motor.InsertarSecuenciaGlobalValor(secuencia, consecSecuenGlobal + 1, "U", cadenaConexion);
            }

            return consecSecuenGlobal;
        }
        /// <summary>
        /// Linear scan upward from inicio that returns the first value not in the set, or inicio
        /// itself when it is free. With {5, 6, 8} and inicio 5 it returns 7. The loop ends because
        /// the set is finite.
        /// </summary>
        public decimal BuscarPrimerHueco(HashSet<decimal> listaCodPrestaciones, decimal inicio)
        {
            decimal consecSecuenciaGlobalHueco = inicio;

            while (listaCodPrestaciones.Contains(consecSecuenciaGlobalHueco))
            {
                consecSecuenciaGlobalHueco++;
            }

            return consecSecuenciaGlobalHueco;
        }
        /// <summary>
        /// Adds and saves immediately, so the row is written as soon as this returns. Inside
        /// CrearPrestacionPension that write stays in the caller's transaction.
        /// </summary>
        public void InsertarPrestacionInfo(PrestacionInfo_MPE modelo)
        {
            _peContexto.PrestacionInfo_MPE.Add(modelo);

            _peContexto.SaveChanges();
        }
        public void InsertarPrestacionPension(PrestacionPension_MPE modelo)
        {
            _peContexto.PrestacionPension_MPE.Add(modelo);
            _peContexto.SaveChanges();
        }
        /// <summary>
        /// Sets the key, the current time and the motor's user on the passed object, replacing any
        /// values the caller gave. Callers that read procesoprestacion.CODPROCESOPRESTACIONPENSION
        /// afterwards see the new key.
        /// </summary>
        public void InsertarProcesoPrestacion(ProcesoPrestacionPension_MPE procesoprestacion)
        {
            procesoprestacion.CODPROCESOPRESTACIONPENSION = ObtenerConsecutivoProcesoPrestacionPension();
            procesoprestacion.FECHA = System.DateTime.Now;
            procesoprestacion.USUARIO = Motor.Usuario;
            _peContexto.ProcesoPrestacionPension_MPE.Add(procesoprestacion);
            _peContexto.SaveChanges();
        }
        /// <summary>
        /// Highest process key in the whole table plus one, or 1 when the table is empty.
        /// </summary>
        public decimal ObtenerConsecutivoProcesoPrestacionPension()
        {
            decimal consecutivo = default(decimal);

            if (_peContexto.ProcesoPrestacionPension_MPE.Any())
                consecutivo = _peContexto.ProcesoPrestacionPension_MPE.Max(x => x.CODPROCESOPRESTACIONPENSION);

            return consecutivo + 1;
        }
        /// <summary>
        /// Returns null when no benefit has the key.
        /// </summary>
        public Prestacion_MPE Seleccionar(decimal codPrestacion)
        {
            return _peContexto.Prestacion_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
        }
        public PrestacionPension_MPE SeleccionarPrestacionPension(decimal codPrestacion)
        {
            return _peContexto.PrestacionPension_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
        }
        /// <summary>
        /// Targets the benefit's newest process row, the one with the highest
        /// CODPROCESOPRESTACIONPENSION, and sets its step state to 29.
        /// </summary>
        public void Cancelar(decimal codPrestacion)
        {
            using (var scope = _peContexto.Database.BeginTransaction())
            {
                // Read through _contexto. The update itself re-reads the row through _peContexto
                // by key. If the benefit has no process row this is null, and the next line throws
                // NullReferenceException.
                var _procesoPrestacion = _contexto.ProcesoPrestacionPension_MPE.Where(x => x.CODPRESTACION == codPrestacion).OrderByDescending(x => x.CODPROCESOPRESTACIONPENSION).FirstOrDefault();

                ActualizarEstadoProcesoPrestacionPension(_procesoPrestacion.CODPROCESOPRESTACIONPENSION, 29);

                scope.Commit();
            }
        }
        /// <summary>
        /// Re-reads the process row by key and stamps the new step state with the current time and
        /// the motor's user. An unknown key yields null and throws NullReferenceException on the
        /// first assignment.
        /// </summary>
        public void ActualizarEstadoProcesoPrestacionPension(decimal codProcesoPrestacion, decimal codEstadoPaso)
        {
            var _proceso = SeleccionarProcesoPrestacion(codProcesoPrestacion);
            _proceso.CODESTADOPASO = codEstadoPaso;
            _proceso.FECHAMODIFICACION = DateTime.Now;
            _proceso.USUARIOMODIFICACION = Motor.Usuario;

            _peContexto.SaveChanges();
        }
        public ProcesoPrestacionPension_MPE SeleccionarProcesoPrestacion(decimal codProcesoPrestacion)
        {
            return _peContexto.ProcesoPrestacionPension_MPE.FirstOrDefault(x => x.CODPROCESOPRESTACIONPENSION == codProcesoPrestacion);
        }
        public void ActualizarEstado(decimal codPrestacion, decimal codEstado)
        {
            var _Prestacion = Seleccionar(codPrestacion);

            _peContexto.SaveChanges();
        }
        /// <summary>
        /// Uses its own context on the given connection string and returns null when no regime
        /// matches.
        /// </summary>
        public RegimenPension_MPE SeleccionarRegimenPension(decimal codRegimenPensiones, string cadenaConexion)
        {
            using (PEParticularContexto contexto = new PEParticularContexto(cadenaConexion, Motor.Settings))
            {
                return contexto.RegimenPension_MPE.FirstOrDefault(x => x.CODREGIMENPENSIONES == codRegimenPensiones);
            }
        }
        /// <summary>
        /// Siguiente paso para el registro de prestación de pensión por Nivelación, Desvinculación, Rehabilitación, ... 
        /// Solicitud fondo, Solicitud docente activo, Solicitud docente jubilado
        /// </summary>
        /// <param name="codProcesoPrestacionPension"></param>
        /// <param name="codEstadoPaso"></param>
        /// <param name="procesoPrestacionNuevo"></param>
        public void TransaccionSiguientePaso(
            PrestacionPension_MPE prestacionPension,
            decimal codProcesoPrestacionPension,
            decimal codEstadoPaso,
            ProcesoPrestacionPension_MPE? procesoPrestacionNuevo,
            //Cambios opcionales
            bool actualizarEstadoPrestacion = true,
            bool actualizarDocenteActivo = false,
            bool actualizarDocenteFallecido = false,
            bool actualizarDocenteInvalidez = false,
            bool actualizarTipoPension = false,
            bool actualizarRadicadoYAsignacion = false,
            string? usuarioDocumentos = null,
            string? usuarioGALBEDEX = null,
            string? observacion = null,
            PensionSustitucion_MPE? pensionSustitucion = null,
            bool insertarNotificacion = false,
            decimal? codActo = null,
            bool asociarActoYProceso = false)
        {
            // The optional steps run in a fixed order, each saving as it goes, and nothing is kept
            // unless the final Commit is reached. An exception in any step rolls back the earlier
            // ones when the scope is disposed.
            using (var scope = _peContexto.Database.BeginTransaction())
            {
                // Assignment type 1 records usuarioDocumentos as the assignee, with Motor.Usuario
                // as the one who assigns.
                if (!string.IsNullOrWhiteSpace(usuarioDocumentos))
                    GuardarPensionAsignacionDte(prestacionPension.CODPRESTACION, 1, usuarioDocumentos, this.Motor.Usuario);

                if (actualizarDocenteActivo)
                    ActualizarSolicitudDocenteActivo(prestacionPension);

                if (actualizarDocenteFallecido)
                    ActualizarSolicitudDocenteFallecido(prestacionPension);

                if (actualizarDocenteInvalidez)
                    ActualizarSolicitudDocenteInvalidez(prestacionPension);

                if (actualizarTipoPension)
                    ActualizarTipoPensionPrestacion(prestacionPension);

                // Skipped silently unless the flag is set and NUMERORADICADO, FECHARADICADO and
                // USUARIOASIGNADO are all present on prestacionPension.
                if (actualizarRadicadoYAsignacion && 
                    !string.IsNullOrWhiteSpace(prestacionPension.NUMERORADICADO) && prestacionPension.FECHARADICADO.HasValue && 
                    !string.IsNullOrWhiteSpace(prestacionPension.USUARIOASIGNADO))
                    ActualizarRadicadoYAsignacion(prestacionPension);

                // Runs whatever the value of actualizarEstadoPrestacion, so the phase-2 criteria
                // are cleared even when the benefit state itself is not written.
                ActualizarCriterioXCodPrestacion(prestacionPension.CODPRESTACION, prestacionPension.CODESTADOPRESTACIONPENSION);

                // Only a positive state code is written. A zero or negative
                // CODESTADOPRESTACIONPENSION leaves the stored state unchanged.
                if (actualizarEstadoPrestacion && prestacionPension.CODESTADOPRESTACIONPENSION > 0)
                    ActualizarEstadoPrestacionPension(prestacionPension);

                // Always runs. A codProcesoPrestacionPension that does not exist throws here and
                // rolls back the whole step.
                ActualizarEstadoProcesoPrestacionPension(codProcesoPrestacionPension, codEstadoPaso);

                if (procesoPrestacionNuevo != null)
                    InsertarProcesoPrestacion(procesoPrestacionNuevo);

                if (!string.IsNullOrWhiteSpace(usuarioGALBEDEX))
                    GuardarPensionAsignacionDte(prestacionPension.CODPRESTACION, 3, usuarioGALBEDEX, this.Motor.Certificado.Usuario);

                if (!string.IsNullOrWhiteSpace(observacion))
                    InsertarObservacion(prestacionPension.CODPRESTACION, observacion, "S");

                if (pensionSustitucion != null)
                    GuardarPensionSustitucion(pensionSustitucion);

                if (insertarNotificacion && codActo.HasValue)
                    InsertarNotificacionActo(prestacionPension.CODPRESTACION, codActo.Value);

                // Needs both codActo and the new process row, whose key was filled in by the
                // insert above.
                if (asociarActoYProceso && codActo.HasValue && procesoPrestacionNuevo != null)
                    AsociarActoYProceso(prestacionPension.CODPRESTACION, codActo.Value, procesoPrestacionNuevo.CODPROCESOPRESTACIONPENSION);

                scope.Commit();
            }

        }
        /// <summary>
        /// Upsert keyed by benefit and assignment type, so each benefit holds at most one row per
        /// type through this path.
        /// </summary>
        public void GuardarPensionAsignacionDte(decimal codPrestacion, decimal codPensionAsignacion, string usuario, string usuarioAsigna)
        {
            var _PensionAsignacionDet = _peContexto.PensionAsignacionDet_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion && x.CODPENSIONASIGNACION == codPensionAsignacion);

            if (_PensionAsignacionDet != null)
                ActualizarPensionAsignacionDte(codPrestacion, codPensionAsignacion, usuario, usuarioAsigna);
            else
                InsertarPensionAsignacionDte(codPrestacion, codPensionAsignacion, usuario, usuarioAsigna);
        }
        public void ActualizarPensionAsignacionDte(decimal codPrestacion, decimal codPensionAsignacion, string usuario, string usuarioAsigna)
        {
            // Fetches the row again by the same pair, then refreshes the date, the assignee and
            // the one who assigns.
            var modelo = _peContexto.PensionAsignacionDet_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion && x.CODPENSIONASIGNACION == codPensionAsignacion);
            modelo.FECHA = DateTime.Now;
            modelo.USUARIO = usuario;
            modelo.USUARIOASIGNA = usuarioAsigna;
            _peContexto.SaveChanges();
        }
        /// <summary>
        /// Builds a new row with the current time. Used only when GuardarPensionAsignacionDte found
        /// no existing row.
        /// </summary>
        public void InsertarPensionAsignacionDte(decimal codPrestacion, decimal codPensionAsignacion, string usuario, string usuarioAsigna)
        {
            PensionAsignacionDet_MPE _modelo = new PensionAsignacionDet_MPE
            {
                CODPRESTACION = codPrestacion,
                CODPENSIONASIGNACION = codPensionAsignacion,
                USUARIO = usuario,
                FECHA = DateTime.Now,
                USUARIOASIGNA = usuarioAsigna
            };
            _peContexto.PensionAsignacionDet_MPE.Add(_modelo);
            _peContexto.SaveChanges();
        }
        /// <summary>
        /// Copies the fields edited for an active-teacher request, including bank account data,
        /// onto the stored pension row. Throws NullReferenceException if the benefit has no pension
        /// row.
        /// </summary>
        public void ActualizarSolicitudDocenteActivo(PrestacionPension_MPE prestacionPension)
        {
            var _PrestacionPension = SeleccionarPrestacionPension(prestacionPension.CODPRESTACION);
            _PrestacionPension.CODTIPOPENSION = prestacionPension.CODTIPOPENSION;
            _PrestacionPension.CODSUBTIPOPENSION = prestacionPension.CODSUBTIPOPENSION;
            _PrestacionPension.FECHASOLICITUD = prestacionPension.FECHASOLICITUD;
            _PrestacionPension.NUMCUENTA = prestacionPension.NUMCUENTA;
            _PrestacionPension.CODCUENTATIPO = prestacionPension.CODCUENTATIPO;
            _PrestacionPension.CODBANCO = prestacionPension.CODBANCO;
            _PrestacionPension.EMAILALTERNO = prestacionPension.EMAILALTERNO;
            _PrestacionPension.ESCUOTAPARTE = prestacionPension.ESCUOTAPARTE;
            _PrestacionPension.FECHASTATUS = prestacionPension.FECHASTATUS;
            _PrestacionPension.FECHACORTE = prestacionPension.FECHASTATUS;
            _PrestacionPension.FECHAEFECTIVIDAD = prestacionPension.FECHAEFECTIVIDAD;
            _PrestacionPension.FECHAPRESCRIPCION = prestacionPension.FECHAPRESCRIPCION;
            _PrestacionPension.SEMANASCOTIZADAS = prestacionPension.SEMANASCOTIZADAS;
            _PrestacionPension.DIASAUS = prestacionPension.DIASAUS;
            _PrestacionPension.DIASCOTIZADOS = prestacionPension.DIASCOTIZADOS;
            _PrestacionPension.DIASAUSTOTAL = prestacionPension.DIASAUSTOTAL;
            _PrestacionPension.ESTIPOPENSIONDESCONOCIDO = prestacionPension.ESTIPOPENSIONDESCONOCIDO;
            _PrestacionPension.CODTIPOPENSIONELEGIDAEMP = prestacionPension.CODTIPOPENSIONELEGIDAEMP;
            _PrestacionPension.CODTIPOPENSIONORIGINAL = prestacionPension.CODTIPOPENSIONORIGINAL;
            _PrestacionPension.TIPOPENSIONELEGIDAOBS = prestacionPension.TIPOPENSIONELEGIDAOBS;
            _PrestacionPension.DIASCETIL = prestacionPension.DIASCETIL;

            _peContexto.SaveChanges();
        }
        /// <summary>
        /// Counterpart for a deceased teacher. It carries the date of death and the other-pension
        /// fields, and leaves the stored bank account data unchanged.
        /// </summary>
        public void ActualizarSolicitudDocenteFallecido(PrestacionPension_MPE prestacionPension)
        {
            var _PrestacionPension = SeleccionarPrestacionPension(prestacionPension.CODPRESTACION);
            _PrestacionPension.CODTIPOPENSION = prestacionPension.CODTIPOPENSION;
            _PrestacionPension.CODSUBTIPOPENSION = prestacionPension.CODSUBTIPOPENSION;
            _PrestacionPension.FECHASOLICITUD = prestacionPension.FECHASOLICITUD;
            _PrestacionPension.FECHADECESO = prestacionPension.FECHADECESO;
            _PrestacionPension.ACTIVOFECHADECESO = prestacionPension.ACTIVOFECHADECESO;
            _PrestacionPension.PENSIONOTRAENTIDAD = prestacionPension.PENSIONOTRAENTIDAD;
            _PrestacionPension.CODFONDOOTRAPENSION = prestacionPension.CODFONDOOTRAPENSION;
            _PrestacionPension.FECHAOTRAPENSION = prestacionPension.FECHAOTRAPENSION;
            _PrestacionPension.ESCUOTAPARTE = prestacionPension.ESCUOTAPARTE;
            _PrestacionPension.FECHASTATUS = prestacionPension.FECHASTATUS;
            _PrestacionPension.FECHACORTE = prestacionPension.FECHASTATUS;
            _PrestacionPension.FECHAEFECTIVIDAD = prestacionPension.FECHAEFECTIVIDAD;
            _PrestacionPension.FECHAPRESCRIPCION = prestacionPension.FECHAPRESCRIPCION;
            _PrestacionPension.SEMANASCOTIZADAS = prestacionPension.SEMANASCOTIZADAS;
            _PrestacionPension.DIASAUS = prestacionPension.DIASAUS;
            _PrestacionPension.DIASCOTIZADOS = prestacionPension.DIASCOTIZADOS;
            _PrestacionPension.DIASAUSTOTAL = prestacionPension.DIASAUSTOTAL;
            _PrestacionPension.ESTIPOPENSIONDESCONOCIDO = prestacionPension.ESTIPOPENSIONDESCONOCIDO;
            _PrestacionPension.CODTIPOPENSIONELEGIDAEMP = prestacionPension.CODTIPOPENSIONELEGIDAEMP;
            _PrestacionPension.CODTIPOPENSIONORIGINAL = prestacionPension.CODTIPOPENSIONORIGINAL;
            _PrestacionPension.TIPOPENSIONELEGIDAOBS = prestacionPension.TIPOPENSIONELEGIDAOBS;
            _PrestacionPension.DIASCETIL = prestacionPension.DIASCETIL;

            _peContexto.SaveChanges();
        }
        /// <summary>
        /// Counterpart for disability. It carries bank data, ruling and structuring dates, capacity
        /// and deficiency percentages, motive and DIASINCAPACIDAD.
        /// </summary>
        public void ActualizarSolicitudDocenteInvalidez(PrestacionPension_MPE prestacionPension)
        {
            var _PrestacionPension = SeleccionarPrestacionPension(prestacionPension.CODPRESTACION);
            _PrestacionPension.CODTIPOPENSION = prestacionPension.CODTIPOPENSION;
            _PrestacionPension.CODSUBTIPOPENSION = prestacionPension.CODSUBTIPOPENSION;
            _PrestacionPension.FECHASOLICITUD = prestacionPension.FECHASOLICITUD;
            _PrestacionPension.NUMCUENTA = prestacionPension.NUMCUENTA;
            _PrestacionPension.CODCUENTATIPO = prestacionPension.CODCUENTATIPO;
            _PrestacionPension.CODBANCO = prestacionPension.CODBANCO;
            _PrestacionPension.EMAILALTERNO = prestacionPension.EMAILALTERNO;
            _PrestacionPension.FECHADICTAMEN = prestacionPension.FECHADICTAMEN;
            _PrestacionPension.FECHAESTRUCTURACION = prestacionPension.FECHAESTRUCTURACION;
            _PrestacionPension.PORCENTAJECAPACIDADLABORAL = prestacionPension.PORCENTAJECAPACIDADLABORAL;
            _PrestacionPension.PORCENTAJEDEFICIENCIA = prestacionPension.PORCENTAJEDEFICIENCIA;
            _PrestacionPension.CODMOTIVOINVALIDEZ = prestacionPension.CODMOTIVOINVALIDEZ;
            _PrestacionPension.FECHASTATUS = prestacionPension.FECHASTATUS;
            _PrestacionPension.FECHACORTE = prestacionPension.FECHASTATUS;
            _PrestacionPension.FECHAEFECTIVIDAD = prestacionPension.FECHAEFECTIVIDAD;
            _PrestacionPension.FECHAPRESCRIPCION = prestacionPension.FECHAPRESCRIPCION;
            _PrestacionPension.SEMANASCOTIZADAS = prestacionPension.SEMANASCOTIZADAS;
            _PrestacionPension.DIASAUS = prestacionPension.DIASAUS;
            _PrestacionPension.DIASCOTIZADOS = prestacionPension.DIASCOTIZADOS;
            _PrestacionPension.DIASAUSTOTAL = prestacionPension.DIASAUSTOTAL;
            _PrestacionPension.ESTIPOPENSIONDESCONOCIDO = prestacionPension.ESTIPOPENSIONDESCONOCIDO;
            _PrestacionPension.CODTIPOPENSIONELEGIDAEMP = prestacionPension.CODTIPOPENSIONELEGIDAEMP;
            _PrestacionPension.CODTIPOPENSIONORIGINAL = prestacionPension.CODTIPOPENSIONORIGINAL;
            _PrestacionPension.TIPOPENSIONELEGIDAOBS = prestacionPension.TIPOPENSIONELEGIDAOBS;
            _PrestacionPension.DIASCETIL = prestacionPension.DIASCETIL;
            _PrestacionPension.DIASINCAPACIDAD = prestacionPension.DIASINCAPACIDAD;

            _peContexto.SaveChanges();
        }
        /// <summary>
        /// Changes only the pension type and subtype and keeps every other stored field.
        /// </summary>
        public void ActualizarTipoPensionPrestacion(PrestacionPension_MPE prestacionPension)
        {
            var _PrestacionPension = SeleccionarPrestacionPension(prestacionPension.CODPRESTACION);
            _PrestacionPension.CODTIPOPENSION = prestacionPension.CODTIPOPENSION;
            _PrestacionPension.CODSUBTIPOPENSION = prestacionPension.CODSUBTIPOPENSION;

            _peContexto.SaveChanges();
        }
        /// <summary>
        /// Saves the filing number, filing date and assignee first. The upsert of assignment type 2
        /// then records the same assignee, with Motor.Certificado.Usuario as the one who assigns.
        /// </summary>
        public void ActualizarRadicadoYAsignacion(PrestacionPension_MPE prestacionPension)
        {
            var _PrestacionPension = SeleccionarPrestacionPension(prestacionPension.CODPRESTACION);
            _PrestacionPension.NUMERORADICADO = prestacionPension.NUMERORADICADO;
            _PrestacionPension.FECHARADICADO = prestacionPension.FECHARADICADO;
            _PrestacionPension.USUARIOASIGNADO = prestacionPension.USUARIOASIGNADO;

            _peContexto.SaveChanges();

            GuardarPensionAsignacionDte(prestacionPension.CODPRESTACION, 2, prestacionPension.USUARIOASIGNADO, Motor.Certificado.Usuario);
        }
        /// <summary>
        /// Maps the stored state to a code: states 1, 2 and 4 give 1, states 3 and 5 give 2, and
        /// any other state gives 0.
        /// </summary>
        public decimal ObtenerFasePension(decimal codPrestacion)
        {
            const decimal AprobadoEspecial = 3;
            const decimal AprobadoSinNovedad = 5;
            const decimal Negado = 2;
            const decimal Pendiente = 1;
            const decimal Radicacion = 4;

            // Throws NullReferenceException when the benefit has no pension row.
            var _Estado = _peContexto.PrestacionPension_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion).CODESTADOPRESTACIONPENSION;

            if (_Estado == Pendiente || _Estado == Negado || _Estado == Radicacion)
                return Pendiente;

            else if (_Estado == AprobadoEspecial || _Estado == AprobadoSinNovedad)
                return Negado;

            return 0;
        }
        /// <summary>
        /// Writes the state together with FECHAESTADO set to the current time.
        /// </summary>
        public void ActualizarEstadoPrestacionPension(PrestacionPension_MPE prestacionPension)
        {
            var _PrestacionPension = SeleccionarPrestacionPension(prestacionPension.CODPRESTACION);
            _PrestacionPension.CODESTADOPRESTACIONPENSION = prestacionPension.CODESTADOPRESTACIONPENSION;
            _PrestacionPension.FECHAESTADO = DateTime.Now;

            _peContexto.SaveChanges();
        }
        /// <summary>
        /// Uses the highest key across all observations plus one, not a per-benefit counter. The
        /// first observation ever gets 1. The user comes from Motor.Certificado.
        /// </summary>
        public void InsertarObservacion(decimal codPrestacion, string observacion, string? mostrarAEmpleado = null)
        {
            decimal consecutivo = 0;

            if (_peContexto.PrestacionObs_MPE.Any())
                consecutivo = _peContexto.PrestacionObs_MPE.Max(x => x.CODPRESTACIONOBS);

            PrestacionObs_MPE modelo = new PrestacionObs_MPE
            {
                CODPRESTACIONOBS = ++consecutivo,
                CODPRESTACION = codPrestacion,
                OBSERVACION = observacion,
                USUARIO = this.Motor.Certificado.Usuario,
                FECHA = DateTime.Now,
                MOSTRARAEMPLEADO = mostrarAEmpleado,
            };

            _peContexto.PrestacionObs_MPE.Add(modelo);

            _peContexto.SaveChanges();
        }
        /// <summary>
        /// Upsert keyed by CODPRESTACION alone, so each benefit keeps a single substitution row.
        /// </summary>
        public void GuardarPensionSustitucion(PensionSustitucion_MPE modelo)
        {
            var _PensionSustitucion = _peContexto.PensionSustitucion_MPE.FirstOrDefault(x => x.CODPRESTACION == modelo.CODPRESTACION);

            if (_PensionSustitucion != null)
                ActualizarPensionSustitucion(modelo);
            else
                InsertarPensionSustitucion(modelo);
        }
        /// <summary>
        /// Overwrites the binding, benefit type and resolution fields of the stored row.
        /// CODPRESTACION is left as it is, since it is the lookup key.
        /// </summary>
        public void ActualizarPensionSustitucion(PensionSustitucion_MPE modelo)
        {
            var _PensionSustitucion = _peContexto.PensionSustitucion_MPE.FirstOrDefault(x => x.CODPRESTACION == modelo.CODPRESTACION);

            _PensionSustitucion.NUMVINCULACION = modelo.NUMVINCULACION;
            _PensionSustitucion.CODVINCULACIONTIPO = modelo.CODVINCULACIONTIPO;
            _PensionSustitucion.VINCULACIONTIPO = modelo.VINCULACIONTIPO;
            _PensionSustitucion.CODTIPOPRESTACION = modelo.CODTIPOPRESTACION;
            _PensionSustitucion.TIPOPRESTACION = modelo.TIPOPRESTACION;
            _PensionSustitucion.NUMERORESOLUCION = modelo.NUMERORESOLUCION;
            _PensionSustitucion.FECHARESOLUCION = modelo.FECHARESOLUCION;

            _peContexto.SaveChanges();
        }
        /// <summary>
        /// Builds a separate entity from the passed model, so the caller's object is not the
        /// instance added to the context.
        /// </summary>
        public void InsertarPensionSustitucion(PensionSustitucion_MPE modelo)
        {
            var _PensionSustitucion = new PensionSustitucion_MPE
            {
                CODPRESTACION = modelo.CODPRESTACION,
                NUMVINCULACION = modelo.NUMVINCULACION,
                CODVINCULACIONTIPO = modelo.CODVINCULACIONTIPO,
                VINCULACIONTIPO = modelo.VINCULACIONTIPO,
                CODTIPOPRESTACION = modelo.CODTIPOPRESTACION,
                TIPOPRESTACION = modelo.TIPOPRESTACION,
                NUMERORESOLUCION = modelo.NUMERORESOLUCION,
                FECHARESOLUCION = modelo.FECHARESOLUCION
            };

            _peContexto.PensionSustitucion_MPE.Add(_PensionSustitucion);
            _peContexto.SaveChanges();
        }
        /// <summary>
        /// Creates a notification for the act with state 1, and both creation and notification
        /// dates set to the current time.
        /// </summary>
        public void InsertarNotificacionActo(decimal codPrestacion, decimal codActo)
        {
            var actoNotif = new ActoNotifPension_MPE
            {
                CODPRESTACION = codPrestacion,
                CODPENSIONACTO = codActo,
                CODACTONOTIFESTADO = 1,
                FECHACREACION = DateTime.Now,
                FECHANOTIFICACION = DateTime.Now 
            };

            _peContexto.ActoNotifPension_MPE.Add(actoNotif);
            _peContexto.SaveChanges();
        }
        /// <summary>
        /// Links the act to the process row only when the act exists for that benefit; otherwise it
        /// does nothing.
        /// </summary>
        public void AsociarActoYProceso(decimal codPrestacion, decimal codActo, decimal codProcesoPrestacionPension)
        {
            var Acto = _peContexto.PensionActo_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion && x.CODPENSIONACTO == codActo);

            if (Acto != null)
            {
                Acto.CODPROCESOPRESTACIONPENSION = codProcesoPrestacionPension;
                _peContexto.SaveChanges();
            }
        }
        /// <summary>
        /// Takes the employee's binding with the latest FECHAINGRESOEMPRESA and returns its
        /// POSESIONFECHA. An employee with no binding gives null from FirstOrDefault, and reading
        /// POSESIONFECHA then throws NullReferenceException.
        /// </summary>
        public DateTime? ObtenerFechaPosesion(decimal codEmpleado, string cadenaConexion)
        {
            using (PEParticularContexto contexto = new PEParticularContexto(cadenaConexion, Motor.Settings))
            {
                return contexto.Vinculacion_MPP.OrderByDescending(x => x.FECHAINGRESOEMPRESA).FirstOrDefault(x => x.CODEMPLEADO == codEmpleado).POSESIONFECHA;
            }
        }
        public void ActualizarPrestacion(Prestacion_MPE_TO modelo)
        {
            // This transaction is opened on _contexto, not on _peContexto.
            using (var scope = _contexto.Database.BeginTransaction())
            {
                Actualizar(modelo);

                scope.Commit();
            }
        }
        /// <summary>
        /// Falls back to _contexto when no context is passed, so callers can run the read inside a
        /// context they own.
        /// </summary>
        public PrestacionInfo_MPE_TO SeleccionarPrestacionInfo(decimal codprestacion, PEPrestacionContexto_TO? contexto = null)
        {
            if (contexto == null)
                contexto = _contexto;

            return contexto.PrestacionInfo_MPE.FirstOrDefault(x => x.CODPRESTACION == codprestacion);
        }
        public void Actualizar(Prestacion_MPE_TO modelo)
        {
            var _prestacion = Seleccionar(modelo.CODPRESTACION);
            _contexto.SaveChanges();
        }
        /// <summary>
        /// Updates only the document type and number. The row is read and saved through the same
        /// passed context, and an unknown benefit throws NullReferenceException.
        /// </summary>
        public void ActualizarPrestacionInfo(PrestacionInfo_MPE_TO modelo, PEPrestacionContexto_TO contexto)
        {
            var _prestacioninfo = SeleccionarPrestacionInfo(modelo.CODPRESTACION, contexto);
            _prestacioninfo.CODTIPODOCUMENTO = modelo.CODTIPODOCUMENTO;
            _prestacioninfo.NUMDOCUMENTO = modelo.NUMDOCUMENTO;

            contexto.SaveChanges();
        }
        /// <summary>
        /// Needs both codes to match exactly and returns null otherwise.
        /// </summary>
        public AliasNumeroDet_MH_TO SeleccionarAlias(string codAliasNumero, string codEntrada)
        {
            return _contexto.AliasNumeroDet_MH.FirstOrDefault(x => x.CODALIASNUMERO == codAliasNumero && x.CODENTRADA == codEntrada);
        }
        /// <summary>
        /// Assigns the highest error key across the table plus one, or 1 when the table is empty,
        /// overwriting the model's key.
        /// </summary>
        public void InsertarPrestacionError(PrestacionError_MPE_TO modelo)
        {
            decimal consecutivo = 0;

            if (_contexto.PrestacionError_MPE.Any())
                consecutivo = _contexto.PrestacionError_MPE.Max(x => x.CODPRESTACIONERROR);

            modelo.CODPRESTACIONERROR = ++consecutivo;

            _contexto.PrestacionError_MPE.Add(modelo);
            
            _contexto.SaveChanges();
        }
        #region util
        /// <summary>
        /// Takes the entity whose CODCONEXION equals the motor's FMCodConexion. When there is none,
        /// it falls back to the one with CODCONEXION "Beta", and First throws
        /// InvalidOperationException if that is absent too. The list comes from a new
        /// PrestacionEconomicaBD_TO built on the same motor.
        /// </summary>
        public Entidad_MH ObtenerEntidadActual()
        {
            var pre = new PrestacionEconomicaBD_TO(Motor);

            var lista = pre.SeleccionarEntidadLista();

            var entidad = lista.FirstOrDefault(x => x.CODCONEXION == this.Motor.Settings.FMCodConexion);

            if (entidad == null)
                entidad = lista.First(x => x.CODCONEXION.Equals("Beta"));

            return entidad;
        }
        #endregion

        /// <summary>
        /// Cuando la prestación pasa de validación de documentos (estados 1, 2 y 4, fase 1) a sustanciación
        /// (estado 3), se borran las evaluaciones de criterios de la fase de sustanciación (2), que se evalúa de nuevo.
        /// Se llama antes de guardar el nuevo estado, mientras la prestación guarda aún el anterior (la misma regla que
        /// EvbeLio.PE.BD.PrestacionBD/PrestacionOTBD aplican del lado EvbeLio).
        /// </summary>
        public void ActualizarCriterioXCodPrestacion(decimal codPrestacion, decimal codEstadoPrestacion)
        {
            // Reads the stored state through _contexto, while TransaccionSiguientePaso opens its
            // transaction on _peContexto.
            var prestacion = _contexto.PrestacionPension_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
            if (prestacion == null || codEstadoPrestacion != 3m) return;
            decimal anterior = prestacion.CODESTADOPRESTACIONPENSION;
            if (anterior != 1m && anterior != 2m && anterior != 4m) return;
            // Deletes only this benefit's criteria rows with FASE 2. Phase 1 criteria and other
            // benefits are untouched.
            _contexto.PresDocPenCriterio_MPE.RemoveRange(_contexto.PresDocPenCriterio_MPE.Where(x => x.CODPRESTACION == codPrestacion && x.FASE == 2m));
            _contexto.SaveChanges();
        }
    }
}
