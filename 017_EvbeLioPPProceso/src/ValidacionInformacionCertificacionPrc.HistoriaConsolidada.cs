/*
 * Builds an employee's consolidated salary and employment history for certification by gathering
 * records per entity and writing them into consolidated tables, and reads that consolidated data
 * back for display. Salary history is collected from each entity reachable through a stored active
 * database connection, each queried through its own Motor. Configuration flags choose between a
 * legacy path, which updates or inserts record by record, and a newer path, which first deletes
 * consolidated records in configured states and then inserts only records not already present. The
 * newer path writes through either the instance Motor or the one returned by ObtenerMotorGeneral.
 * Other methods persist the certification end date and shape consolidated employment history into
 * view rows.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.PP.BD;
using EvbeLio.PP.Modelo;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using InformacionEscalafon = EvbeLio.PE.Modelo.InformacionEscalafon;
using HistoriaLabConsolidada = FendaNo.Modelo.PP.TO.HistoriaLabConsolidada_TO;
using Conexion_MH = EvbeLio.HG.Modelo.Conexion_MH;
using Certificacion_MPP = FendaNo.Modelo.PE.Certificacion_MPP;

namespace EvbeLio.PP.Proceso
{
    public partial class ValidacionInformacionCertificacionPrc : BasePrc
    {
        /// <summary>
        /// Método para cargar la historia salarial de un empleado de acuerdo con el servicio de entidad
        /// </summary>
        /// <param name="codEmpleado"></param>
        /// <param name="acotarHistoria"></param>
        public List<HistoriaSalarial_MPP> CargarHistoriaSalarialXEntidadLocal(decimal codEmpleado,
                                                                               bool acotarHistoria = true)
        {
            // Entities and connections are loaded once and matched in memory inside the loop,
            // rather than queried per entity.
            List<Entidad_MH> entidades = _procesoCertificacionPrc.CargarEntidades();
            List<Conexion_MH> conexiones = _procesoCertificacionPrc.CargarConexiones();
            // Key handed to SeguridadBD.Desencriptar to recover each connection's stored database
            // password.
            var key = "DECRYPTION_KEY_PLACEHOLDER";
            List<HistoriaSalarial_MPP> historiaSalarial = new List<HistoriaSalarial_MPP>();
            // Only entities whose USARAPI is not "S" are read here; a null USARAPI also passes
            // this filter.
            foreach (Entidad_MH item in entidades.Where(x=>x.USARAPI != "S"))
            {
                // An entity needs a connection with the same CODCONEXION that is marked active
                // ("S"); without one it is skipped silently and contributes no rows.
                Conexion_MH conexion = conexiones.FirstOrDefault(x => x.CODCONEXION == item.CODCONEXION && x.ACTIVA == "S");
                if (conexion == null) continue;
                String usr = conexion.USUARIOBD;
                String psw = SeguridadBD.Desencriptar(conexion.CLAVEBD, key);
                String cnn = conexion.CADENACONEXION;
                // TIPOBD and PROVEEDORBD are stored as numbers and cast directly to EnumTipoBD and
                // EnumProveedorBD, so the stored values must match those enum members.
                Int32 typ = Convert.ToInt32(conexion.TIPOBD);
                Int32 prv = Convert.ToInt32(conexion.PROVEEDORBD);
                // The decrypted credentials and the connection string form a Certificado, so each
                // entity's history is read through a separate Motor bound to that entity's
                // database.
                Certificado cer = new Certificado(usr, psw, cnn, (EnumProveedorBD)prv, (EnumTipoBD)typ, conexion.CODCONEXION);
                Motor motorLoc = new Motor(cer);
                // Copies the user from the instance Motor onto the local one, so the entity query
                // carries the same user as the calling process.
                motorLoc.Certificado.Usuario = Motor.Certificado.Usuario;
                List<HistoriaSalarial_MPP> historiaSalLista = CargarHistoriaSalarial(motorLoc, codEmpleado, item.CODENTIDAD);
                // Null or empty results are ignored; the rest are appended in entity order, so the
                // combined list is grouped by entity.
                if (historiaSalLista != null && historiaSalLista.Any()) historiaSalarial.AddRange(historiaSalLista);
            }

            // With the default acotarHistoria = true, the merged list is passed through
            // AcotarHistoriaSalarial before it is returned; with false, the raw merged rows come
            // back.
            if (acotarHistoria) historiaSalarial = AcotarHistoriaSalarial(historiaSalarial);

            return historiaSalarial;
        }
        
        /// <summary>
        /// Método para cargar la historia salarial consolidada del empleado
        /// </summary>
        /// <param name="codEmpleado"></param>
        /// <param name="codCertificacion"></param>
        public void CargarHistoriaSalarialConsolidada(decimal codEmpleado, decimal codCertificacion)
        {

            // The default "S" means the newer method runs unless CERSAL_NUEMET is set to some
            // other value; the legacy code below runs only in that case.
            bool pMetodoNuevo = Motor.LeerConfiguracion2("CERSAL_NUEMET", "S") == "S";
            if (pMetodoNuevo) { CargarHistoriaSalarialConsolidadaNew(codEmpleado, codCertificacion); return; }

            // Source rows are always fetched with acotarHistoria set to true.
            List<HistoriaSalarial_MPP> historiaSalarialLista = CargarHistoriaSalarialXEntidad(codEmpleado, true);
            using (var procesoConsolidada = new HistoriaSalConsolidadaPrc(Motor))
            {
                // Stays false in this method, so the approved-record check below is always
                // applied.
                bool modificarAprobados = false;
                List<HistoriaSalConsolidada_MPP> historiaSalarialConsolidadaLista = procesoConsolidada.SeleccionarListaXEmpleado(codEmpleado);

                foreach (HistoriaSalarial_MPP item in historiaSalarialLista)
                {
                    // A source row whose key (entity, vinculation, concept, concept type, start
                    // and end dates) matches a consolidated record in state 2 or 3 is left
                    // untouched. A null FECHAINI or FECHAFIN on the source row is compared as
                    // DateTime.MinValue.
                    if (!modificarAprobados &&
                        historiaSalarialConsolidadaLista.Any(x => x.CODENTIDAD == item.CODENTIDAD &&
                                                                  x.NUMVINCULACION == item.NUMVINCULACION &&
                                                                  x.CODCONCEPTO == item.CODCONCEPTO &&
                                                                  x.TIPOCONCEPTO == item.TIPOCONCEPTO &&
                                                                  x.FECHAINI == (item.FECHAINI ?? DateTime.MinValue) &&
                                                                  x.FECHAFIN == (item.FECHAFIN ?? DateTime.MinValue) &&
                                                                  (x.CODESTADOHISTORIASAL == 2 || x.CODESTADOHISTORIASAL == 3)))
                    {
                        continue;
                    }

                    List<HistoriaSalConsolidada_MPP> exist_lst = historiaSalarialConsolidadaLista.Where(x => x.CODENTIDAD == item.CODENTIDAD &&
                                                                                                             x.NUMVINCULACION == item.NUMVINCULACION &&
                                                                                                             x.CODCONCEPTO == item.CODCONCEPTO &&
                                                                                                             x.TIPOCONCEPTO == item.TIPOCONCEPTO &&
                                                                                                             x.FECHAINI == (item.FECHAINI ?? DateTime.MinValue) &&
                                                                                                             x.FECHAFIN == (item.FECHAFIN ?? DateTime.MinValue)).ToList();
                    // When several consolidated records share the key, only the first one's
                    // CODHISTORIASALCONSOLIDADA receives the update; rows with no match are
                    // inserted in state Nuevo.
                    if (exist_lst != null && exist_lst.Any())
                    {
                        procesoConsolidada.Actualizar(item, exist_lst.FirstOrDefault().CODHISTORIASALCONSOLIDADA);
                    } else
                    {
                        procesoConsolidada.Insertar(item, EnumEstadoHistoriaSal.Nuevo);
                    }
                }
            }
        }

        /// <summary>
        /// Método para cargar la historia salarial consolidada del empleado
        /// </summary>
        /// <param name="codEmpleado"></param>
        /// <param name="codCertificacion"></param>
        public void CargarHistoriaSalarialConsolidadaNew(decimal codEmpleado, decimal codCertificacion)
        {
            // codCertificacion is not used on this path; only the employee code drives the load.
            List<HistoriaSalarial_MPP> historiaSalarialLista = CargarHistoriaSalarialXEntidad(codEmpleado, true);
            var modificarAprobados = false;

            // Default "N": the general Motor is used only when CERSAL_ESQGEN is explicitly "S";
            // otherwise consolidation writes through the instance Motor.
            bool esConsMetNuevo = Motor.LeerConfiguracion2("CERSAL_ESQGEN", "N") == "S";

            if (esConsMetNuevo)
            {
                Motor motorGen = ObtenerMotorGeneral(Motor);
                CargarHistoriaSalarialConsolidadaNew(motorGen, codEmpleado, historiaSalarialLista, modificarAprobados);
            }
            else CargarHistoriaSalarialConsolidadaNew(Motor, codEmpleado, historiaSalarialLista, modificarAprobados);
        }

        /// <summary>
        /// Shared step of the newer salary path: clear out records in excluded states, then insert
        /// the source rows that still have no consolidated counterpart. Nothing is ever updated
        /// here.
        /// </summary>
        public void CargarHistoriaSalarialConsolidadaNew(Motor motor, decimal codEmpleado, List<HistoriaSalarial_MPP> historiaSalarialLista, bool modificarAprobados)
        {
            using (var procesoConsolidada = new HistoriaSalConsolidadaPrc(motor))
            {
                // The state list comes from the ESTADOEXRECSAL setting, read through the instance
                // Motor even when motor is the general one. With the default "4,5" and
                // modificarAprobados false, the list becomes 4, 5, 2, 3. A non-numeric entry in
                // the setting makes decimal.Parse throw.
                List<decimal> lstEstados = CertificacionPrc.ConfiguracionCertificacion(Motor, "ESTADOEXRECSAL", "4,5").Split(',').Select(decimal.Parse).ToList();
                if (!modificarAprobados){ lstEstados.AddRange(new List<decimal>() {2,3}); }
                // Deletion has to run before the reselect below, so the existence check only sees
                // records that survived it.
                procesoConsolidada.Eliminar(codEmpleado, lstEstados);
                List<HistoriaSalConsolidada_MPP> historiaSalarialConsolidadaLista = procesoConsolidada.SeleccionarListaXEmpleado(codEmpleado);
                foreach (HistoriaSalarial_MPP item in historiaSalarialLista)
                {
                    // Unlike the legacy key, FECHAINI is not compared here; two source rows that
                    // differ only in start date map to the same consolidated record.
                    HistoriaSalConsolidada_MPP exist = historiaSalarialConsolidadaLista.FirstOrDefault(x => x.CODENTIDAD == item.CODENTIDAD &&
                                                                                                       x.NUMVINCULACION == item.NUMVINCULACION &&
                                                                                                       x.CODCONCEPTO == item.CODCONCEPTO &&
                                                                                                       x.TIPOCONCEPTO == item.TIPOCONCEPTO &&
                                                                                                       x.FECHAFIN == (item.FECHAFIN ?? DateTime.MinValue));                    
                    // Rows that already exist are skipped rather than updated, so surviving
                    // records keep their stored values and state.
                    if (exist != null) continue;
                    procesoConsolidada.Insertar(item, EnumEstadoHistoriaSal.Nuevo);
                }
            }
        }

        /// <summary>
        /// Método para cargar la historia laboral consolidada del empleado
        /// </summary>
        /// <param name="codEmpleado"></param>
        /// <param name="codCertificacion"></param>
        public void CargarHistoriaLaboralConsolidada(decimal codEmpleado, decimal codCertificacion)
        {

            // Same switch as the salary path: the default "S" routes to the newer method unless
            // CERLAB_NUEMET says otherwise.
            bool pMetodoNuevo = Motor.LeerConfiguracion2("CERLAB_NUEMET", "S") == "S";
            if (pMetodoNuevo) { CargarHistoriaLaboralConsolidadaNew(codEmpleado, codCertificacion); return; }

            List<HistoriaLaboral_MPP> historiaLaboralLista = CargarHistoriaLaboralXEntidad(codEmpleado, codCertificacion);
            // An empty or null employment history aborts consolidation with an
            // ApplicationException, and the consolidated table is not touched.
            if (historiaLaboralLista == null || !historiaLaboralLista.Any())
            {
                throw new ApplicationException("No cargo ningún registro de historia laboral");
            }

            using (var procesoConsolidada = new HistoriaLabConsolidadaPrc(Motor))
            {
                var modificarAprobados = false;
                List<HistoriaLabConsolidada_MPP> historiaLaboralConsolidadaLista = procesoConsolidada.SeleccionarListaXEmpleado(codEmpleado);

                foreach (HistoriaLaboral_MPP item in historiaLaboralLista)
                {
                    // Approved records (state 2 or 3) are protected by key: entity, vinculation (a
                    // null source value compares as 0), start date (a null compares as
                    // DateTime.MinValue) and the novedad flag.
                    if (!modificarAprobados &&
                        historiaLaboralConsolidadaLista.Any(x => x.CODENTIDAD == item.CODENTIDAD &&
                                                                  x.NUMVINCULACION == item.NUMVINCULACION.GetValueOrDefault() &&
                                                                  x.FECHAINI == (item.FECHAINI ?? DateTime.MinValue) &&
                                                                  x.ESNOVEDADVINCULACION == item.ESNOVEDADVINCULACION &&                                                                  
                                                                  (x.CODESTADOHISTORIALAB == 2 || x.CODESTADOHISTORIALAB == 3)))
                    { continue; }

                    List<HistoriaLabConsolidada_MPP> exist_lst = historiaLaboralConsolidadaLista.Where(x => x.CODENTIDAD == item.CODENTIDAD &&
                                                                                                             x.NUMVINCULACION == item.NUMVINCULACION.GetValueOrDefault() &&
                                                                                                             x.FECHAINI == (item.FECHAINI ?? DateTime.MinValue) &&
                                                                                                             x.ESNOVEDADVINCULACION == item.ESNOVEDADVINCULACION).ToList();
                    // Only the first match is updated when the key is shared; unmatched rows are
                    // inserted in state Nuevo.
                    if (exist_lst != null && exist_lst.Any())
                    {
                        procesoConsolidada.Actualizar(item, exist_lst.FirstOrDefault().CODHISTORIALABCONSOLIDADA);
                    }
                    else
                    {
                        procesoConsolidada.Insertar(item, EnumEstadoHistoriaLab.Nuevo);
                    }
                }
            }
        }

        /// <summary>
        /// Método para cargar la historia laboral consolidada del empleado
        /// </summary>
        /// <param name="codEmpleado"></param>
        /// <param name="codCertificacion"></param>
        public void CargarHistoriaLaboralConsolidadaNew(decimal codEmpleado, decimal codCertificacion)
        {
            // The emptiness check runs before any deletion, so a failed load leaves existing
            // consolidated records intact.
            List<HistoriaLaboral_MPP> historiaLaboralLista = CargarHistoriaLaboralXEntidad(codEmpleado, codCertificacion);
            if (historiaLaboralLista == null || !historiaLaboralLista.Any())
            {
                throw new ApplicationException("No cargo ningún registro de historia laboral");
            }

            var modificarAprobados = false;

            // Default "N": the general Motor is used only when CERLAB_ESQGEN is "S".
            bool esConsMetNuevo = Motor.LeerConfiguracion2("CERLAB_ESQGEN", "N") == "S";
            if (esConsMetNuevo)
            {
                Motor motorGen = ObtenerMotorGeneral(Motor);
                CargarHistoriaLaboralConsolidadaNew(motorGen, codEmpleado, historiaLaboralLista, modificarAprobados);
            }
            else CargarHistoriaLaboralConsolidadaNew(Motor, codEmpleado, historiaLaboralLista, modificarAprobados);
        }
        /// <summary>
        /// Employment counterpart of the newer salary step: it deletes records in excluded states
        /// and then inserts the missing rows.
        /// </summary>
        private void CargarHistoriaLaboralConsolidadaNew(Motor motor, decimal codEmpleado, List<HistoriaLaboral_MPP> historiaLaboralLista, bool modificarAprobados)
        {
            using (var procesoConsolidada = new HistoriaLabConsolidadaPrc(motor))
            {
                // Reads ESTADOEXRECLAB through the instance Motor; with the default "4,5" and
                // modificarAprobados false, records in states 4, 5, 2 and 3 are deleted.
                List<decimal> lstEstados = CertificacionPrc.ConfiguracionCertificacion(Motor, "ESTADOEXRECLAB", "4,5").Split(',').Select(decimal.Parse).ToList();
                if (!modificarAprobados){ lstEstados.AddRange(new List<decimal>() {2,3}); }
                procesoConsolidada.Eliminar(codEmpleado, lstEstados);
                List<HistoriaLabConsolidada_MPP> historiaLaboralConsolidadaLista = procesoConsolidada.SeleccionarListaXEmpleado(codEmpleado);
                foreach (HistoriaLaboral_MPP item in historiaLaboralLista)
                {
                    // The existence key is entity, vinculation, VINCULACIONDET and the novedad
                    // flag, with null numbers compared as 0; dates are not part of it, so one
                    // consolidated record stands for every source row sharing that key.
                    if (historiaLaboralConsolidadaLista.Any(x => x.CODENTIDAD == item.CODENTIDAD &&
                                                                 x.NUMVINCULACION == item.NUMVINCULACION.GetValueOrDefault() &&
                                                                 x.VINCULACIONDET == item.VINCULACIONDET.GetValueOrDefault() &&
                                                                   x.ESNOVEDADVINCULACION == item.ESNOVEDADVINCULACION))
                    { continue; }

                    procesoConsolidada.Insertar(item, EnumEstadoHistoriaLab.Nuevo);
                }
            }
        }

        /// <summary>
        /// Método para cargar la información de escalafón del empleado
        /// </summary>
        /// <param name="codEmpleado"></param>
        /// <returns></returns>
        public InformacionEscalafon CargarInformacionEscalafon(decimal codEmpleado)
        {
            // Delegates straight to the data layer with no extra processing.
            return _validacionInformacionBD.CargarInformacionEscalafon(codEmpleado);
        }

        /// <summary>
        /// Método para fijar la fecha de fin de la certificación al 31 de diciembre del año anterior al de su creación
        /// </summary>
        /// <param name="codCertificacion"></param>
        /// <param name="motor"></param>
        public DateTime CargarFechaFinCertificacion(decimal codCertificacion, Motor motor)
        {
            // The CertificacionPrc is built on the Motor passed in, so the read and the update run
            // on that Motor rather than on the instance one.
            using (var procesoCertificacion = new CertificacionPrc(motor))
            {
                Certificacion_MPP certificacion = procesoCertificacion.Seleccionar(codCertificacion);
                // The end date is December 31 of the year before creation: a certification created
                // in year N gets December 31 of year N − 1.
                Int32 añoAnterior = certificacion.FECHACREACION.Year - 1;
                DateTime fechaFin = new DateTime(añoAnterior, 12, 31);

                // The computed date is persisted before it is returned, so callers receive the
                // value already stored.
                procesoCertificacion.ActualizarFechaFin(codCertificacion, fechaFin);

                return fechaFin;
            }
        }

        /// <summary>
        /// Obtener historia laboral consolidada del empleado
        /// </summary>
        /// <param name="codEmpleado"></param>
        /// <returns></returns>
        public List<HistoriaLabConsolidada_MPP> SeleccionarHistoriaLabConsolidada(decimal codEmpleado)
        {
            // Returns consolidated employment records in whatever order SeleccionarListaXEmpleado
            // yields, across all states and novedad flags.
            using (var procesoHistoriaLabConsolidada = new HistoriaLabConsolidadaPrc(Motor))
            {
                return procesoHistoriaLabConsolidada.SeleccionarListaXEmpleado(codEmpleado);
            }
        }

        /// <summary>
        /// Método para obtener el modelo de la vista vinculacines
        /// </summary>
        /// <param name="codEmpleado"></param>
        /// <returns></returns>
        public List<HistoriaLabConsolidada> ObtenerModeloVinculacionesViewModel(decimal codEmpleado)
        {
            // Reads through the instance Motor, unlike the newer consolidation path, which may
            // have written through the general Motor.
            using (var procesoHistoriaLabConsolidada = new HistoriaLabConsolidadaPrc (Motor))
            {
                var lstHistLabCons = procesoHistoriaLabConsolidada.SeleccionarListaXEmpleado(codEmpleado);

                var ldtHistoriaLaboral = new List<HistoriaLabConsolidada>();
                // Entities and states are loaded only when the employee has records; otherwise the
                // empty list is returned directly.
                if(lstHistLabCons.Count > 0)
                {
                    List<Entidad_MH> entidades = _procesoCertificacionPrc.CargarEntidades();
                    List<EstadoHistoriaLab_MPP> estados = procesoHistoriaLabConsolidada.SeleccionarEstadoLista();
                    
                    // Only records flagged as vinculation novelties ("S") become view rows,
                    // ordered by start date. Entity short names and state names are looked up in
                    // memory and come out null when there is no match. Missing text fields and
                    // dates become empty strings, and dates are formatted with ToShortDateString
                    // under the current culture.
                    ldtHistoriaLaboral = lstHistLabCons.Where(x => x.ESNOVEDADVINCULACION == "S")
                        .OrderBy(x => x.FECHAINI)
                        .Select(x => new HistoriaLabConsolidada()
                        {
                            CodHistoriaLaboral = x.CODHISTORIALABCONSOLIDADA,
                            CodEntidad = x.CODENTIDAD,
                            Entidad = entidades.FirstOrDefault(y => y.CODENTIDAD == x.CODENTIDAD)?.NOMBRECORTE,
                            CodNovedad = x.CODNOVEDAD,
                            Novedad = x.NOVEDAD,
                            ActoAdministrativo = x.ACTOADMINISTRATIVO??"",
                            NumeroActoAdministrativo = x.NUMEROACTOADMINISTRATIVO??"",
                            FechaActoAdministrativo = x.FECHAACTOADMINISTRATIVO?.ToShortDateString() ?? "",
                            PosesionFecha = x.POSESIONFECHA?.ToShortDateString() ?? "",
                            PosesionNumero = x.POSESIONNUMERO,
                            FechaIni = x.FECHAINI.ToShortDateString() ?? "",
                            FechaFin = x.FECHAFIN?.ToShortDateString() ?? "",                            
                            CodEstadoHistoriaLab = x.CODESTADOHISTORIALAB,
                            Estado = estados.FirstOrDefault(y => y.CODESTADOHISTORIALAB == x.CODESTADOHISTORIALAB)?.ESTADOHISTORIALAB
                        }).ToList();
                }
                return ldtHistoriaLaboral;

            }
        }
    }
}
