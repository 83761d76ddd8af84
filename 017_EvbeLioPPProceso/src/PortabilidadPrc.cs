/*
 * Runs the business side of a portability request that moves an employee's records from one
 * connected entity to another. Requests and their selected tables are validated here and stored
 * through PortabilidadBD, and each stored table gets an execution detail row whose ESTADO tracks
 * its progress. ObtenerInfoDeEntidadOrigen marks those rows DP, calls the SOAP service, converts
 * its reply into local models and marks the rows DT. ProcesarSolicitud then imports the employee
 * first and the other tables only after it succeeds, saving ESTADO and an HTML ESTADOMENSAJE after
 * each step. Database work goes through BD objects created from the shared Motor and disposed by
 * using blocks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;

namespace EvbeLio.PP.Proceso
{
    /// <summary>
    /// Extends BasePrc, which supplies Motor and Validacion. Motor is passed to every BD and
    /// process constructor, and its Certificado gives the current entity and user. Validacion
    /// collects Negocio messages and acts on them when Validar is called.
    /// </summary>
    public class PortabilidadPrc : EVROLIN.HG.Proceso.BasePrc
    {
        /// <summary>
        /// Only forwards MotorBD to the base class. The instance keeps no other state, so every
        /// method works from Motor and its own arguments.
        /// </summary>
        public PortabilidadPrc(EVROLIN.HG.BD.Motor MotorBD)
            : base(MotorBD)
        {
        }

        /// <summary>
        /// Looks up a request by its long key through a PortabilidadBD that is disposed before
        /// returning, so the caller holds only the returned entity. ObtenerInfoDeEntidadOrigen
        /// reads the connection codes, the key and CodEmpleado from this result.
        /// </summary>
        public EvbeLio.PP.BD.Entidades.PortabilidadSolicitud_TPP Seleccionar(long CodPortabilidadSolicitud)
        {
            EvbeLio.PP.BD.Entidades.PortabilidadSolicitud_TPP modelo = null;
            using (EvbeLio.PP.BD.PortabilidadBD BD = new BD.PortabilidadBD(Motor))
                modelo = BD.Seleccionar(CodPortabilidadSolicitud);
            return modelo;
        }

        /// <summary>
        /// Checks a request before it is written. A failed rule does not throw at once: it adds a
        /// Negocio message to Validacion, and the closing Validar call deals with all of them
        /// together, so one pass reports every missing field. bValidarTablas decides whether an
        /// empty table list counts as an error, which lets Actualizar skip that rule when it leaves
        /// the tables alone.
        /// </summary>
        private void ValidarModelo(EvbeLio.PP.BD.Entidades.PortabilidadSolicitud_TPP modelo, bool bValidarTablas)
        {
            if(modelo == null)
                Validacion.Agregar("No se ha recibido información.", Tipo: EVROLIN.HG.Comun.ExcepcionTipo.Negocio);
            // Validar runs here, between the null check and the field checks, so that a null model
            // is reported before any of its fields is read.
            Validacion.Validar();
            // A destination code of "0" counts the same as a blank one. For example, "0" and "  "
            // both add the CodConexionDestino required message, while "00" passes.
            if (String.IsNullOrWhiteSpace(modelo.CodConexionDestino) || modelo.CodConexionDestino.Equals("0"))
                Validacion.AgregarRequerido("CodConexionDestino", Tipo: EVROLIN.HG.Comun.ExcepcionTipo.Negocio);
            // Numeric codes must be strictly positive. Zero and negative values both count as
            // missing, for the reason code and the employee code alike.
            if (modelo.CodPortabilidadMotivo <= 0)
                Validacion.AgregarRequerido("CodPortabilidadMotivo", Tipo: EVROLIN.HG.Comun.ExcepcionTipo.Negocio);
            if (modelo.CodEmpleado <= 0)
                Validacion.AgregarRequerido("CodEmpleado", Tipo: EVROLIN.HG.Comun.ExcepcionTipo.Negocio);
            if (String.IsNullOrWhiteSpace(modelo.Estado))
                Validacion.AgregarRequerido("Estado", Tipo: EVROLIN.HG.Comun.ExcepcionTipo.Negocio);
            if (String.IsNullOrWhiteSpace(modelo.Usuario))
                Validacion.AgregarRequerido("Usuario", Tipo: EVROLIN.HG.Comun.ExcepcionTipo.Negocio);
            // The table rule applies only when bValidarTablas is true, and a null list fails the
            // same way as a list with Count 0. Only the presence of entries is checked here, not
            // whether any entry has EsSeleccionada set.
            if(bValidarTablas && (modelo.Tablas == null || modelo.Tablas.Count == 0))
                Validacion.Agregar("Se debe seleccionar al menos una tabla", Tipo: EVROLIN.HG.Comun.ExcepcionTipo.Negocio);
            Validacion.Validar();
        }

        /// <summary>
        /// Creates a request together with its first evolution row and one row per selected table,
        /// all through a single PortabilidadBD. The caller's CodConexionSolicita, Usuario and both
        /// dates are replaced before validation. Tables are validated on every call, so a request
        /// without a table list is rejected before anything is written.
        /// </summary>
        public EvbeLio.PP.BD.Entidades.PortabilidadSolicitud_TPP Insertar(EvbeLio.PP.BD.Entidades.PortabilidadSolicitud_TPP modelo)
        {
            // The requesting entity and user always come from the current certificate, whatever
            // the caller put in the model.
            modelo.CodConexionSolicita = Motor.Certificado.Entidad;
            modelo.Usuario = Motor.Certificado.Usuario;
            modelo.FechaCreacion = DateTime.Now;
            modelo.FechaModificacion = DateTime.Now;
            // Validation runs after the stamping, so the Usuario check is made against the
            // certificate value rather than the caller's.
            ValidarModelo(modelo, true);
            using(EvbeLio.PP.BD.PortabilidadBD BD = new BD.PortabilidadBD(Motor))
            {
                // modelo is replaced by the object BD.Insertar returns. The evolution row and the
                // table rows below read CodPortabilidadSolicitud from that object, so this insert
                // must come first.
                modelo = BD.Insertar(modelo);
                BD.InsertarSolicitudEvolucion(modelo);
                foreach (var tabla in modelo.Tablas)
                {
                    // Entries with EsSeleccionada false are skipped. For tables A (selected), B
                    // (not selected) and C (selected), only A and C get a
                    // PortabilidadSolicitudTabla_TPP row, each stamped with its own DateTime.Now.
                    if(tabla.EsSeleccionada == false)
                        continue;
                    var solicitudTabla = new EvbeLio.PP.BD.Entidades.PortabilidadSolicitudTabla_TPP();
                    solicitudTabla.CodPortabilidadSolicitud = modelo.CodPortabilidadSolicitud;
                    solicitudTabla.Tabla = tabla.Tabla;
                    solicitudTabla.FechaCreacion = DateTime.Now;
                    BD.InsertarSolicitudTabla(solicitudTabla);
                }
            }
            return modelo;
        }

        /// <summary>
        /// Updates a request and appends an evolution row. When bActualizarTablas is true, it also
        /// replaces the stored table rows with the currently selected ones. When it is false, the
        /// table list is neither validated nor touched, so a caller that only changes status fields
        /// can pass a model without Tablas.
        /// </summary>
        public EvbeLio.PP.BD.Entidades.PortabilidadSolicitud_TPP Actualizar(EvbeLio.PP.BD.Entidades.PortabilidadSolicitud_TPP modelo, bool bActualizarTablas)
        {
            // Only FechaModificacion is refreshed before validation. Usuario is left as the caller
            // sent it, so here ValidarModelo checks the caller's value, unlike in Insertar.
            modelo.FechaModificacion = DateTime.Now;
            ValidarModelo(modelo, bActualizarTablas);
            using(EvbeLio.PP.BD.PortabilidadBD BD = new BD.PortabilidadBD(Motor))
            {
                BD.Actualizar(modelo);
                // The update is written first with the caller's Usuario and dates. Usuario and
                // both dates are overwritten only afterwards, so the evolution row inserted next
                // carries the certificate user and a fresh creation time, while the updated
                // request keeps what the caller sent.
                modelo.Usuario = Motor.Certificado.Usuario;
                modelo.FechaCreacion = DateTime.Now;
                modelo.FechaModificacion = DateTime.Now;
                BD.InsertarSolicitudEvolucion(modelo);
                if (bActualizarTablas)
                {
                    // Existing table rows are deleted before the selected ones are inserted again.
                    // EliminarSolicitudTablas opens its own PortabilidadBD, separate from the BD
                    // used for the inserts. Example: stored rows A and B with a new selection of B
                    // and C end as B and C, and B gets a new FechaCreacion.
                    EliminarSolicitudTablas(modelo.CodPortabilidadSolicitud);
                    foreach (var tabla in modelo.Tablas)
                    {
                        if (tabla.EsSeleccionada == false)
                            continue;
                        var solicitudTabla = new EvbeLio.PP.BD.Entidades.PortabilidadSolicitudTabla_TPP();
                        solicitudTabla.CodPortabilidadSolicitud = modelo.CodPortabilidadSolicitud;
                        solicitudTabla.Tabla = tabla.Tabla;
                        solicitudTabla.FechaCreacion = DateTime.Now;
                        BD.InsertarSolicitudTabla(solicitudTabla);
                    }
                }
            }
            return modelo;
        }

        /// <summary>
        /// Passes modelo as the filter criteria to PortabilidadBD.Filtro and returns that list as
        /// it comes.
        /// </summary>
        public List<EvbeLio.PP.BD.Entidades.PortabilidadSolicitud_TPP> Filtro(EvbeLio.PP.BD.Entidades.PortabilidadSolicitud_TPP modelo)
        {
            List<EvbeLio.PP.BD.Entidades.PortabilidadSolicitud_TPP> filtro = null;
            using(EvbeLio.PP.BD.PortabilidadBD BD = new BD.PortabilidadBD(Motor))
                filtro = BD.Filtro(modelo);
            return filtro;
        }

        /// <summary>
        /// Takes the same kind of criteria as Filtro but returns the SQL string produced by
        /// PortabilidadBD.FiltroSql instead of the rows.
        /// </summary>
        public string FiltroSql(EvbeLio.PP.BD.Entidades.PortabilidadSolicitud_TPP modelo)
        {
            string sql = null;
            using (EvbeLio.PP.BD.PortabilidadBD BD = new BD.PortabilidadBD(Motor))
                sql = BD.FiltroSql(modelo);
            return sql;
        }

        /// <summary>
        /// Returns the ConexionEntidad_TH list read through PortabilidadBD. It takes no criteria.
        /// </summary>
        public List<EvbeLio.PP.BD.Entidades.ConexionEntidad_TH> FiltroConexionEntidad()
        {
            List<EvbeLio.PP.BD.Entidades.ConexionEntidad_TH> filtro = null;
            using(EvbeLio.PP.BD.PortabilidadBD BD = new BD.PortabilidadBD(Motor))
                filtro = BD.FiltroConexionEntidad();
            return filtro;
        }

        /// <summary>
        /// Returns the list of portability reasons. A request's CodPortabilidadMotivo must be
        /// positive to pass ValidarModelo.
        /// </summary>
        public List<EvbeLio.PP.BD.Entidades.PortabilidadMotivo_TPP> FiltroMotivo()
        {
            List<EvbeLio.PP.BD.Entidades.PortabilidadMotivo_TPP> filtro = null;
            using(EvbeLio.PP.BD.PortabilidadBD BD = new BD.PortabilidadBD(Motor))
                filtro = BD.FiltroMotivo();
            return filtro;
        }

        /// <summary>
        /// Returns the PortabilidadTabla_TPP rows from PortabilidadBD without any filter.
        /// </summary>
        public List<EvbeLio.PP.BD.Entidades.PortabilidadTabla_TPP> FiltroTabla()
        {
            List<EvbeLio.PP.BD.Entidades.PortabilidadTabla_TPP> filtro = null;
            using(EvbeLio.PP.BD.PortabilidadBD BD = new BD.PortabilidadBD(Motor))
                filtro = BD.FiltroTabla();
            return filtro;
        }

        /// <summary>
        /// Returns the table rows stored for one request. ProcesarSolicitud and
        /// ObtenerInfoDeEntidadOrigen use this list to decide which tables to handle, so only
        /// tables saved as selected by Insertar or Actualizar take part in an import.
        /// </summary>
        public List<EvbeLio.PP.BD.Entidades.PortabilidadSolicitudTabla_TPP> FiltroSolicitudTabla(long CodPortabilidadSolicitud)
        {
            List<EvbeLio.PP.BD.Entidades.PortabilidadSolicitudTabla_TPP> filtro = null;
            using(EvbeLio.PP.BD.PortabilidadBD BD = new BD.PortabilidadBD(Motor))
                filtro = BD.FiltroSolicitudTabla(CodPortabilidadSolicitud);
            return filtro;
        }

        /// <summary>
        /// Asks PortabilidadBD to delete the request's table rows and returns its boolean.
        /// Actualizar calls this method and does not look at the result.
        /// </summary>
        public bool EliminarSolicitudTablas(long CodPortabilidadSolicitud)
        {
            bool bElimino = false;
            using(EvbeLio.PP.BD.PortabilidadBD BD = new BD.PortabilidadBD(Motor))
                bElimino = BD.EliminarSolicitudTablas(CodPortabilidadSolicitud);
            return bElimino;
        }

        /// <summary>
        /// Reads the execution detail of one table in one request. Here the key is a decimal, while
        /// the other Seleccionar takes a long, and this is the overload the Importar methods and
        /// ObtenerInfoDeEntidadOrigen call. ObtenerInfoDeEntidadOrigen treats a null result as a
        /// table that has not started yet.
        /// </summary>
        public Modelo.PortabilidadEjecucionDet_MPP Seleccionar(decimal CodPortabilidadSolicitud, string Tabla)
        {
            using(EvbeLio.PP.BD.PortabilidadBD BD = new BD.PortabilidadBD(Motor))
                return BD.Seleccionar(CodPortabilidadSolicitud, Tabla);
        }

        /// <summary>
        /// Validates an execution detail with the same collect-then-Validar pattern as
        /// ValidarModelo: null is reported first, then every missing field is gathered before the
        /// second Validar. It runs on each Insertar and Actualizar of a detail, which includes
        /// every state change made during an import.
        /// </summary>
        private void Validar(Modelo.PortabilidadEjecucionDet_MPP modelo)
        {
            if (modelo == null)
                Validacion.Agregar("No se ha recibido información.", Tipo: EVROLIN.HG.Comun.ExcepcionTipo.Negocio);
            Validacion.Validar();
            if (modelo.CODPORTABILIDADSOLICITUD <= 0)
                Validacion.AgregarRequerido("CODPORTABILIDADSOLICITUD", Tipo: EVROLIN.HG.Comun.ExcepcionTipo.Negocio);
            if (String.IsNullOrWhiteSpace(modelo.TABLA))
                Validacion.AgregarRequerido("TABLA", Tipo: EVROLIN.HG.Comun.ExcepcionTipo.Negocio);
            if (String.IsNullOrWhiteSpace(modelo.ESTADO))
                Validacion.AgregarRequerido("ESTADO", Tipo: EVROLIN.HG.Comun.ExcepcionTipo.Negocio);
            // A date equal to DateTime.MinValue, the default of an unset DateTime, counts as
            // missing. Both dates must therefore be assigned before the first insert, as
            // ObtenerInfoDeEntidadOrigen does.
            if (modelo.FECHACREACION <= DateTime.MinValue)
                Validacion.AgregarRequerido("FECHACREACION", Tipo: EVROLIN.HG.Comun.ExcepcionTipo.Negocio);
            if (modelo.FECHAMODIFICACION <= DateTime.MinValue)
                Validacion.AgregarRequerido("FECHAMODIFICACION", Tipo: EVROLIN.HG.Comun.ExcepcionTipo.Negocio);
            Validacion.Validar();
        }

        /// <summary>
        /// Validates the detail and inserts it. modelo becomes whatever BD.Insertar returns.
        /// </summary>
        public Modelo.PortabilidadEjecucionDet_MPP Insertar(Modelo.PortabilidadEjecucionDet_MPP modelo)
        {
            Validar(modelo);
            using(EvbeLio.PP.BD.PortabilidadBD BD = new BD.PortabilidadBD(Motor))
                 modelo = BD.Insertar(modelo);
            return modelo;
        }

        /// <summary>
        /// Validates the detail, updates it and returns the object from BD.Actualizar.
        /// ESTADOMENSAJE is not among the validated fields, so an empty message is accepted, while
        /// ESTADO may not be blank.
        /// </summary>
        public Modelo.PortabilidadEjecucionDet_MPP Actualizar(Modelo.PortabilidadEjecucionDet_MPP modelo)
        {
            Validar(modelo);
            using(EvbeLio.PP.BD.PortabilidadBD BD = new BD.PortabilidadBD(Motor))
                return BD.Actualizar(modelo);
        }

        /// <summary>
        /// Returns the execution details that PortabilidadBD.Filtro gives for the request key.
        /// </summary>
        public List<Modelo.PortabilidadEjecucionDet_MPP> Filtro(decimal CodPortabilidadSolicitud)
        {
            using(EvbeLio.PP.BD.PortabilidadBD BD = new BD.PortabilidadBD(Motor))
                return BD.Filtro(CodPortabilidadSolicitud);
        }

        /// <summary>
        /// Imports the data in datos into the local tables in a fixed order. The employee step runs
        /// on every call, whether or not EMPLEADO_TPP is among the stored tables, and it gates the
        /// academic, family, escalafon history and vinculacion steps. The docente and vinculacion
        /// detail steps are gated by the vinculacion result instead. Table names are compared
        /// case-insensitively with the stored tables, so a table that was not stored is skipped
        /// even when datos carries its data.
        /// </summary>
        public int ProcesarSolicitud(EvbeLio.PP.Modelo.PortabilidadE datos, string urlBase)
        {
            // Each step result starts as an empty string, so a skipped step never equals "IT" in
            // the later checks.
            string estadoFinal = string.Empty;
            string estadoAcademica = string.Empty;
            string estadoFamiliar = string.Empty;
            string estadoDocente = string.Empty;
            string estadoEscalafonHistoria = string.Empty;
            string estadoVinculacion = string.Empty;
            string estadoVinculacionDet = string.Empty;

            // The key is converted to long because FiltroSolicitudTabla takes a long, while datos
            // carries a decimal.
            var tablas = FiltroSolicitudTabla(Convert.ToInt64(datos.CodPortabilidadSolicitud));

            // estadoFinal holds only the employee result. estadoVinculacion is set only when the
            // vinculacion step runs in this call, so docente and detail rows are never imported
            // for a request whose stored tables lack VINCULACION_TPP.
            estadoFinal = ImportarEmpleado(datos, urlBase);
            /// academica
            if (tablas.Any(x => String.Compare(x.Tabla, "ACADEMICA_TPP", true) == 0) && estadoFinal.Equals("IT"))
                estadoAcademica = ImportarAcademica(datos, urlBase);
            /// familiar
            if (tablas.Any(x => String.Compare(x.Tabla, "FAMILIAR_TPP", true) == 0) && estadoFinal.Equals("IT"))
                estadoFamiliar = ImportarFamiliar(datos, urlBase);
            ///// escalafonhistoria
            if (tablas.Any(x => String.Compare(x.Tabla, "ESCALAFONHISTORIA_TGE", true) == 0) && estadoFinal.Equals("IT"))
                estadoEscalafonHistoria = ImportarEscalafonHistoria(datos, urlBase);
            ///// vinculacion
            if (tablas.Any(x => String.Compare(x.Tabla, "VINCULACION_TPP", true) == 0) && estadoFinal.Equals("IT"))
                estadoVinculacion = ImportarVinculacion(datos, urlBase);
            /// docente
            if (tablas.Any(x => String.Compare(x.Tabla, "DOCENTE_TPP", true) == 0) && estadoVinculacion.Equals("IT"))
                estadoDocente = ImportarDocente(datos, urlBase);
            /// vinculaciondet
            if (tablas.Any(x => String.Compare(x.Tabla, "VINCULACIONDET_TPP", true) == 0) && estadoVinculacion.Equals("IT"))
                estadoVinculacionDet = ImportarVinculacionDet(datos, urlBase) ;
            // Returns 1 when the employee step ended IT and 0 otherwise, whatever the later steps
            // produced. Example: with the employee IT and the vinculacion step ending IP, docente
            // and detail are skipped and the result is 1. With the employee VE, every other step
            // is skipped and the result is 0.
            return estadoFinal.Equals("IT") ? 1 : 0;
        }

        /// <summary>
        /// Imports basic employee data for the EMPLEADO_TPP detail. Work happens only when ESTADO
        /// starts with "D", that is DP or DT as set by ObtenerInfoDeEntidadOrigen. Any other state,
        /// such as VE or IT from an earlier run, is returned without touching the database.
        /// ObtenerInfoDeEntidadOrigen puts non-IT rows back to DP, which is how a VE employee step
        /// gets retried.
        /// </summary>
        private string ImportarEmpleado(EvbeLio.PP.Modelo.PortabilidadE datos, string urlBase)
        {
            var modelo = Seleccionar(datos.CodPortabilidadSolicitud, "EMPLEADO_TPP");
            if (modelo.ESTADO.StartsWith("D"))
            {
                try
                {
                    // VP is saved before any check, so while the remaining work runs, the detail
                    // shows validation in progress instead of its earlier D state.
                    modelo.ESTADO = "VP";
                    modelo.ESTADOMENSAJE = "Validación de datos básicos en proceso.";
                    Actualizar(modelo);
                    using (EvbeLio.PP.BD.ClasesGeneralesBD BD = new EvbeLio.PP.BD.ClasesGeneralesBD(Motor))
                    {
                        // A non-blank reply from ClasesGeneralesBD.ValidaEmpleado is enough to
                        // mark the step IT, save it and return at once. In that case neither
                        // ValidaFormulario nor the insert runs, and no address is created.
                        string res = BD.ValidaEmpleado(datos.Empleado.CODEMPLEADO);
                        if (!String.IsNullOrWhiteSpace(res))
                        {
                            modelo.ESTADO = "IT";
                            modelo.ESTADOMENSAJE = "Datos básicos insertados correctamente.";
                            Actualizar(modelo);
                            return modelo.ESTADO;
                        }
                    }
                    // ValidaFormulario runs before the address and employee inserts. If it raises
                    // an exception, control goes to the catch blocks before either insert happens.
                    using (EvbeLio.PP.Proceso.EmpleadoPrc BD = new EvbeLio.PP.Proceso.EmpleadoPrc(Motor))
                    {
                        // Called in mode "I" with the raw values. Dates are passed as
                        // ToShortDateString text, which follows the current culture's short date
                        // pattern, and a missing FECHAEXPDOCUMENTO becomes DBNull.Value. Null
                        // strings are passed through here without the empty-string fallbacks used
                        // in the insert below.
                        BD.ValidaFormulario(
                            "I",
                            datos.Empleado.CODEMPLEADO,
                            datos.Empleado.NOMBRE1,
                            datos.Empleado.NOMBRE2,
                            datos.Empleado.APELLIDO1,
                            datos.Empleado.APELLIDO2,
                            datos.Empleado.CODPROFESION,
                            datos.Empleado.DIRECCION,
                            datos.Empleado.TELEFONO, 
                            datos.Empleado.SEXO, 
                            datos.Empleado.LIBRETA,
                            datos.Empleado.DISTRITO,
                            datos.Empleado.CODESTADOCIVIL,
                            datos.Empleado.NUMDOCUMENTO,
                            datos.Empleado.CODESTADOEMPLEADO,
                            datos.Empleado.FECHANACIMIENTO.ToShortDateString(),
                            datos.Empleado.CODCIUDADNACIMIENTO,
                            datos.Empleado.CODTIPODOCUMENTO,
                            datos.Empleado.LIBRETACLASE,
                            datos.Empleado.CODCIUDADRESIDENCIA,
                            datos.Empleado.GRUPOSANGUINEO,
                            datos.Empleado.CODCIUDADEXPEDICION,
                            datos.Empleado.CODACCESOGRUPO,
                            datos.Empleado.FECHACAMBIO,
                            datos.Empleado.CODPAISNACIONALIDAD,
                            datos.Empleado.EMAIL,
                            datos.Empleado.EMAILPERSONAL,
                            datos.Empleado.CODNIVELEDUCACION,
                            datos.Empleado.CODETNIA,
                            datos.Empleado.CLAVE,
                            datos.Empleado.ACTIVO,
                            datos.Empleado.CAMBIAR,
                            datos.Empleado.MOVIL,
                            datos.Empleado.FECHAEXPDOCUMENTO == null ? DBNull.Value : (Object)datos.Empleado.FECHAEXPDOCUMENTO.Value.ToShortDateString(),
                            datos.Empleado.CODGENEROEMPLEADO
                        );

                        // CodDireccion stays DBNull.Value when datos.Direccion is null, which is
                        // what ConvertirModeloDireccion returns for a missing address. The
                        // employee is then inserted without an address link.
                        Object CodDireccion = DBNull.Value;
                        if (datos.Direccion != null)
                        {
                            using(EVROLIN.HG.Proceso.DireccionPrc ProcesoDireccion = new EVROLIN.HG.Proceso.DireccionPrc(Motor))
                            {
                                // A new address code is generated locally instead of reusing the
                                // source CODDIRECCION. The same code is inserted with the address
                                // parts and then passed to the employee insert.
                                CodDireccion = ProcesoDireccion.CrearCodigoDireccion();
                                ProcesoDireccion.Insertar(
                                    CodDireccion,
                                    datos.Direccion.CODTIPOVIAPRINCIPAL,
                                    datos.Direccion.NUMVIAPRINCIPAL,
                                    datos.Direccion.CODLETRAVIAPRINCIPAL,
                                    datos.Direccion.CODPREFIJO,
                                    datos.Direccion.CODLETRAPREFIJO,
                                    datos.Direccion.CODORIENTACIONVIAPRINCIPAL,
                                    datos.Direccion.NUMVIASECUNDARIA,
                                    datos.Direccion.CODLETRAVIASECUNDARIA,
                                    datos.Direccion.CODSUFIJO,
                                    datos.Direccion.CODLETRASUFIJO,
                                    datos.Direccion.NUMPLACA,
                                    datos.Direccion.CODORIENTACIONVIASECUNDARIA,
                                    datos.Direccion.COMPLEMENTO
                                );
                            }
                        }
                        // Null optional strings are replaced by string.Empty. Casting to Object
                        // before ?? lets a value of any type fall back to an empty string. The
                        // literal values and the DBNull.Value arguments at the end are the same on
                        // every import.
                        BD.Insertar(
                            datos.Empleado.CODEMPLEADO,
                            datos.Empleado.NOMBRE1,
                            datos.Empleado.NOMBRE2 ?? string.Empty,
                            datos.Empleado.APELLIDO1,
                            datos.Empleado.APELLIDO2 ?? string.Empty,
                            datos.Empleado.CODPROFESION,
                            datos.Empleado.DIRECCION ?? string.Empty,
                            datos.Empleado.TELEFONO ?? string.Empty,
                            datos.Empleado.SEXO,
                            datos.Empleado.LIBRETA ?? string.Empty,
                            datos.Empleado.DISTRITO ?? string.Empty,
                            datos.Empleado.CODESTADOCIVIL,
                            datos.Empleado.NUMDOCUMENTO,
                            datos.Empleado.CODESTADOEMPLEADO,
                            datos.Empleado.FECHANACIMIENTO,
                            datos.Empleado.CODCIUDADNACIMIENTO,
                            datos.Empleado.CODTIPODOCUMENTO,
                            datos.Empleado.LIBRETACLASE ?? string.Empty,
                            datos.Empleado.CODCIUDADRESIDENCIA,
                            datos.Empleado.GRUPOSANGUINEO ?? string.Empty,
                            datos.Empleado.CODCIUDADEXPEDICION,
                            (Object)datos.Empleado.CODACCESOGRUPO ?? string.Empty,
                            (Object)datos.Empleado.FECHACAMBIO ?? string.Empty,
                            DateTime.Now,
                            datos.Empleado.CODPAISNACIONALIDAD,
                            datos.Empleado.EMAIL ?? string.Empty,
                            datos.Empleado.EMAILPERSONAL ?? string.Empty,
                            datos.Empleado.CODNIVELEDUCACION,
                            datos.Empleado.CODETNIA,
                            datos.Empleado.CLAVE,
                            datos.Empleado.ACTIVO, 
                            datos.Empleado.CAMBIAR ?? string.Empty,
                            datos.Empleado.USUARIOLDAP ?? string.Empty,
                            null,
                            datos.Empleado.MOVIL ?? string.Empty,
                            (Object)datos.Empleado.FECHAEXPDOCUMENTO ?? string.Empty,
                            "N",
                            CodDireccion,
                            datos.Empleado.CODGENEROEMPLEADO,
                            DBNull.Value,
                            DBNull.Value,
                            DBNull.Value,
                            DBNull.Value,
                            DBNull.Value,
                            DBNull.Value,
                            false,
                            "",
                            ""
                        );
                        // IT is set only after both the address insert and the employee insert
                        // return. It is saved by the shared Actualizar call after the catch
                        // blocks.
                        modelo.ESTADO = "IT";
                        modelo.ESTADOMENSAJE = "Datos básicos insertados correctamente.";
                    }
                }
                catch(ApplicationException ex)
                {
                    // An ApplicationException marks the step VE and puts its HTML-encoded message
                    // in the detail, with a link to the manual employee screen. urlBase is
                    // concatenated directly in front of Default.aspx, so it must already end with
                    // its path separator.
                    modelo.ESTADO = "VE";
                    modelo.ESTADOMENSAJE = "Se encontaron errores en la información de datos básicos, se requiere insertar manualmente la información. Para continuar de clic <a href='" + urlBase + @"Default.aspx?IdMenu=PPDB&IdControl=PP/EmpleadoUC&Modo=I&HGA=N' target='_blank'>aquí</a>.<div>Descripción del error: " + CodificarHtml(ex.Message) + "</div>";
                }
                catch (Exception ex)
                {
                    // Any other exception also marks VE, but its text is kept out of the message
                    // shown to the user. It is logged through UtilHGPrc.EventoCatch with module PP
                    // and the Portabilidad/Solicitud/Importar context.
                    modelo.ESTADO = "VE";
                    modelo.ESTADOMENSAJE = "Se encontaron errores en la información de datos básicos, se requiere insertar manualmente la información. Para continuar de clic <a href='" + urlBase + @"Default.aspx?IdMenu=PPDB&IdControl=PP/EmpleadoUC&Modo=I&HGA=N' target='_blank'>aquí</a>.";
                    EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, ex, "PP", "Portabilidad/Solicitud/Importar");
                }
                // This single save covers the successful insert path and both VE paths. The early
                // return after ValidaEmpleado saves on its own.
                Actualizar(modelo);
            }
            return modelo.ESTADO;
        }

        /// <summary>
        /// Imports academic records for ACADEMICA_TPP. Unlike the employee step, it also resumes
        /// from IP, the partial state it leaves when some records fail. An empty list marks IT at
        /// once. Otherwise each record is inserted unless AcademicaBD already holds one with the
        /// same CODEMPLEADO and CONSECUTIVO, and an HTML report entry is built for each record.
        /// </summary>
        private string ImportarAcademica(EvbeLio.PP.Modelo.PortabilidadE datos, string urlBase)
        {
            var modelo = Seleccionar(datos.CodPortabilidadSolicitud, "ACADEMICA_TPP");
            // IP is accepted here so that a rerun picks up the records that failed last time.
            // Records inserted before are found by SeleccionarModelo and counted again as
            // successes.
            if (modelo.ESTADO.StartsWith("D") || modelo.ESTADO.Equals("IP"))
            {
                if (datos.Academica.Count > 0)
                {
                    // Coming from IP, the state is not moved back to VP, so the detail keeps its
                    // previous partial report until the new one is saved.
                    if (!modelo.ESTADO.Equals("IP"))
                    {
                        modelo.ESTADO = "VP";
                        modelo.ESTADOMENSAJE = "Validación de información académica en proceso.";
                        Actualizar(modelo);
                    }
                }
                else
                {
                    // With no records, the step is marked IT and saved here. The check right after
                    // then returns before any AcademicaBD is opened.
                    modelo.ESTADO = "IT";
                    modelo.ESTADOMENSAJE = "No hay información Académica para importar.";
                    Actualizar(modelo);
                }
                if (modelo.ESTADO.Equals("IT"))
                    return modelo.ESTADO;
                using (EvbeLio.GE.BD.AcademicaBD BD = new EvbeLio.GE.BD.AcademicaBD(Motor))
                {
                    // insertados counts records that end up present, whether newly inserted or
                    // already there. consecutivo is the 1-based position in datos.Academica and is
                    // used only to number the report, separately from the record's own
                    // CONSECUTIVO.
                    int insertados = 0, consecutivo = 0;
                    StringBuilder sb = new StringBuilder();
                    foreach (var academica in datos.Academica)
                    {
                        consecutivo++;
                        // Existing records are not updated. A match on employee and CONSECUTIVO
                        // leaves the stored data as it is and only reports success.
                        if (BD.SeleccionarModelo(academica.CODEMPLEADO, academica.CONSECUTIVO) == null)
                        {
                            try
                            {
                                // Nullable values go in as DBNull.Value when null. Blank card,
                                // act, folio and book texts also become DBNull.Value instead of
                                // empty strings.
                                BD.Insertar(
                                    academica.CODEMPLEADO,
                                    academica.CONSECUTIVO,
                                    academica.FECHAINI == null ? DBNull.Value : (Object)academica.FECHAINI.Value,
                                    academica.CODAREACONOCIMIENTO,
                                    academica.PROGRAMA,
                                    academica.CODINSTITUCION,
                                    academica.INSTITUCION,
                                    academica.FECHAFIN == null ? DBNull.Value : (Object)academica.FECHAFIN.Value,
                                    academica.ACREDITADO,
                                    academica.CODMODALIDADACADEMICA,
                                    academica.INTENSIDAD == null ? DBNull.Value : (Object)academica.INTENSIDAD.Value,
                                    academica.CODMEDIDATIEMPO == null ? DBNull.Value : (Object)academica.CODMEDIDATIEMPO.Value,
                                    academica.CODTIPOESTUDIO,
                                    academica.PERIODOAPROBADO == null ? DBNull.Value : (Object)academica.PERIODOAPROBADO.Value,
                                    String.IsNullOrWhiteSpace(academica.TARJETAPROFESIONAL) ? DBNull.Value : (Object)academica.TARJETAPROFESIONAL,
                                    academica.CODNIVELEDUCACION,
                                    String.IsNullOrWhiteSpace(academica.ACTAGRADO) ? DBNull.Value : (Object)academica.ACTAGRADO,
                                    academica.FECHAGRADO == null ? DBNull.Value : (Object)academica.FECHAGRADO.Value,
                                    String.IsNullOrWhiteSpace(academica.FOLIO) ? DBNull.Value : (Object)academica.FOLIO,
                                    String.IsNullOrWhiteSpace(academica.LIBRO) ? DBNull.Value : (Object)academica.LIBRO
                                );
                                // Text taken from the data, such as PROGRAMA and exception
                                // messages, passes through CodificarHtml before it enters the
                                // report markup. Numbers and urlBase are concatenated as they are.
                                sb.AppendLine("<div class=\"alert alert-success\">");
                                sb.AppendLine("<strong>" + consecutivo.ToString() + ". " + CodificarHtml(academica.PROGRAMA) + ":</strong> Importado correctamente.");
                                sb.AppendLine("</div>");
                                insertados++;
                            }
                            catch (ApplicationException ex)
                            {
                                // An ApplicationException entry carries the encoded message and a
                                // link to the academic screen with the record's CONSECUTIVO, so
                                // the user can enter it by hand. The failed record does not count
                                // in insertados.
                                sb.AppendLine("<div class=\"alert alert-danger\">");
                                sb.Append("<strong>" + consecutivo.ToString() + ". " + CodificarHtml(academica.PROGRAMA) + ":</strong> Se encontaron errores en la información, se requiere insertar manualmente.");
                                sb.AppendLine("Para continuar de clic <a href=\"" + urlBase + "Default.aspx?IdMenu=PPHVAC&IdControl=PP/AcademicaUC&Modo=I&Consecutivo=" + academica.CONSECUTIVO + "&HGA=N\" target=\"_blank\">aquí</a>");
                                sb.AppendLine("<div>Descripción del error: " + CodificarHtml(ex.Message) + "</div>");
                                sb.AppendLine("</div>");
                            }
                            catch (Exception ex)
                            {
                                // Other exceptions are logged with EventoCatch and reported
                                // without their message.
                                EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, ex, "PP", "Portabilidad/Solicitud/Importar");
                                sb.AppendLine("<div class=\"alert alert-danger\">");
                                sb.Append("<strong>" + consecutivo.ToString() + ". " + CodificarHtml(academica.PROGRAMA) + ":</strong> Se encontaron errores en la información, se requiere insertar manualmente.");
                                sb.AppendLine("Para continuar de clic <a href=\"" + urlBase + "Default.aspx?IdMenu=PPHVAC&IdControl=PP/AcademicaUC&Modo=I&Consecutivo=" + academica.CONSECUTIVO + "&HGA=N\" target=\"_blank\">aquí</a>");
                                sb.AppendLine("</div>");
                            }
                        }
                        else {
                            sb.AppendLine("<div class=\"alert alert-success\">");
                            sb.AppendLine("<strong>" + consecutivo.ToString() + ". " + CodificarHtml(academica.PROGRAMA) + ":</strong> Importado correctamente.");
                            sb.AppendLine("</div>");
                            insertados++;
                        }
                    }
                    // Example: with 3 records where the second throws, insertados is 2, so ESTADO
                    // becomes IP. On a rerun, records 1 and 3 are found and counted, and if record
                    // 2 now inserts, the total reaches 3 and ESTADO becomes IT.
                    if (insertados < datos.Academica.Count)
                        modelo.ESTADO = "IP";
                    else
                        modelo.ESTADO = "IT";

                    // The whole HTML report replaces ESTADOMENSAJE, so after a rerun it lists
                    // every record again, not only the retried ones.
                    modelo.ESTADOMENSAJE = sb.ToString();
                    Actualizar(modelo);
                }
            }
            return modelo.ESTADO;
        }

        /// <summary>
        /// Same flow as the academic step, for FAMILIAR_TPP. FamiliarBD looks records up by
        /// CODEMPLEADO and CONSECUTIVO, and the report names each family member by NOMBRE1 and
        /// APELLIDO1. Here a null Familiar list is handled like an empty one and ends IT.
        /// </summary>
        private string ImportarFamiliar(EvbeLio.PP.Modelo.PortabilidadE datos, string urlBase)
        {
            var modelo = Seleccionar(datos.CodPortabilidadSolicitud, "FAMILIAR_TPP");
            if (modelo.ESTADO.StartsWith("D") || modelo.ESTADO.Equals("IP"))
            {
                if (datos.Familiar != null && datos.Familiar.Count > 0)
                {
                    if (!modelo.ESTADO.Equals("IP"))
                    {
                        modelo.ESTADO = "VP";
                        modelo.ESTADOMENSAJE = "Validación de información familiar en proceso.";
                        Actualizar(modelo);
                    }
                }
                else
                {
                    modelo.ESTADO = "IT";
                    modelo.ESTADOMENSAJE = "No hay información familiar para importar.";
                    Actualizar(modelo);
                }
                if (modelo.ESTADO.Equals("IT"))
                    return modelo.ESTADO;
                using (EvbeLio.PP.BD.FamiliarBD BD = new EvbeLio.PP.BD.FamiliarBD(Motor))
                {
                    int insertados = 0;
                    int consecutivo = 0;
                    StringBuilder sb = new StringBuilder();
                    foreach (var familiar in datos.Familiar)
                    {
                        consecutivo++;
                        // The existence check builds a Familiar_MPP that holds only the two key
                        // fields.
                        if (BD.Seleccionar(new Modelo.Familiar_MPP() { CODEMPLEADO = familiar.CODEMPLEADO, CONSECUTIVO = familiar.CONSECUTIVO }) == null)
                        {
                            try
                            {
                                // SUBSIDIO, DEPENDENCIA and DEPTRIBUTARIO go through
                                // Convert.ToDecimal. A null becomes 0, and a value that cannot be
                                // converted throws, which the generic catch logs and reports as a
                                // failed member. The trailing DBNull.Value and string.Empty
                                // arguments are the same on every import.
                                BD.Insertar(
                                    familiar.CODEMPLEADO,
                                    familiar.CONSECUTIVO,
                                    familiar.NUMDOC,
                                    familiar.CODTIPODOCUMENTO,
                                    familiar.NOMBRE,
                                    familiar.FECHANACIMIENTO,
                                    Convert.ToDecimal(familiar.SUBSIDIO),
                                    Convert.ToDecimal(familiar.DEPENDENCIA),
                                    familiar.CODPARENTESCO,
                                    familiar.CODCIUDADNACIMIENTO,
                                    string.IsNullOrWhiteSpace(familiar.TELEFONO) ? DBNull.Value : (Object)familiar.TELEFONO,
                                    string.IsNullOrWhiteSpace(familiar.DIRECCION) ? DBNull.Value : (Object)familiar.DIRECCION,
                                    familiar.GRUPOSANGUINEO,
                                    familiar.CODCIUDADRESIDENCIA,
                                    string.IsNullOrWhiteSpace(familiar.EMAIL) ? DBNull.Value : (Object)familiar.EMAIL,
                                    familiar.NOMBRE1,
                                    string.IsNullOrWhiteSpace(familiar.NOMBRE2) ? DBNull.Value : (Object)familiar.NOMBRE2,
                                    familiar.APELLIDO1,
                                    string.IsNullOrWhiteSpace(familiar.APELLIDO2) ? DBNull.Value : (Object)familiar.APELLIDO2,
                                    string.IsNullOrWhiteSpace(familiar.CODCONCEPTOUPC) ? DBNull.Value : (Object)familiar.CODCONCEPTOUPC,
                                    familiar.CONTACTOEMERGENCIA,
                                    DBNull.Value,
                                    DBNull.Value,
                                    string.Empty,
                                    DBNull.Value,
                                    DBNull.Value,
                                    DBNull.Value,
                                    DBNull.Value,
                                    Convert.ToDecimal(familiar.DEPTRIBUTARIO),
                                    DBNull.Value,
                                    DBNull.Value
                                );
                                sb.AppendLine("<div class=\"alert alert-success\">");
                                sb.AppendLine("<strong>" + consecutivo.ToString() + ". " + CodificarHtml(familiar.NOMBRE1) + " " + CodificarHtml(familiar.APELLIDO1) + ":</strong> Importado correctamente.");
                                sb.AppendLine("</div>");
                                insertados++;
                            }
                            catch (ApplicationException ex)
                            {
                                sb.AppendLine("<div class=\"alert alert-danger\">");
                                sb.Append("<strong>" + consecutivo.ToString() + ". " + CodificarHtml(familiar.NOMBRE1) + " " + CodificarHtml(familiar.APELLIDO1) + ":</strong> Se encontaron errores en la información, se requiere insertar manualmente.");
                                // The manual-entry link opens the family screen with the member's
                                // CONSECUTIVO.
                                sb.AppendLine("Para continuar de clic <a href=\"" + urlBase + "Default.aspx?IdMenu=PPHVFL&IdControl=PP/FamiliarUC&Modo=I&Consecutivo=" + familiar.CONSECUTIVO + "&HGA=N\" target=\"_blank\">aquí</a>");
                                sb.AppendLine("<div>Descripción del error: " + CodificarHtml(ex.Message) + "</div>");
                                sb.AppendLine("</div>");
                            }
                            catch (Exception ex)
                            {
                                EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, ex, "PP", "Portabilidad/Solicitud/Importar");
                                sb.AppendLine("<div class=\"alert alert-danger\">");
                                sb.Append("<strong>" + consecutivo.ToString() + ". " + CodificarHtml(familiar.NOMBRE1) + " " + CodificarHtml(familiar.APELLIDO1) + ":</strong> Se encontaron errores en la información, se requiere insertar manualmente.");
                                sb.AppendLine("Para continuar de clic <a href=\"" + urlBase + "Default.aspx?IdMenu=PPHVFL&IdControl=PP/FamiliarUC&Modo=I&Consecutivo=" + familiar.CONSECUTIVO + "&HGA=N\" target=\"_blank\">aquí</a>");
                                sb.AppendLine("</div>");
                            }
                        }
                        else
                        {
                            sb.AppendLine("<div class=\"alert alert-success\">");
                            sb.AppendLine("<strong>" + consecutivo.ToString() + ". " + CodificarHtml(familiar.NOMBRE1) + " " + CodificarHtml(familiar.APELLIDO1) + ":</strong> Importado correctamente.");
                            sb.AppendLine("</div>");
                            insertados++;
                        }
                    }
                    // As in the academic step, IP means at least one member failed. A rerun tries
                    // those members again and counts the ones already stored as successes.
                    if (insertados < datos.Familiar.Count)
                        modelo.ESTADO = "IP";
                    else
                        modelo.ESTADO = "IT";

                    modelo.ESTADOMENSAJE = sb.ToString();
                    Actualizar(modelo);
                }
            }
            return modelo.ESTADO;
        }

        /// <summary>
        /// Imports teacher data for DOCENTE_TPP, keyed by NUMVINCULACION alone. ProcesarSolicitud
        /// calls it only after the vinculacion step returned IT in the same call. A null or empty
        /// Docente list ends IT.
        /// </summary>
        private string ImportarDocente(EvbeLio.PP.Modelo.PortabilidadE datos, string urlBase)
        {
            var modelo = Seleccionar(datos.CodPortabilidadSolicitud, "DOCENTE_TPP");
            if (modelo.ESTADO.StartsWith("D") || modelo.ESTADO.Equals("IP"))
            {
                if (datos.Docente != null && datos.Docente.Count > 0)
                {
                    if (!modelo.ESTADO.Equals("IP"))
                    {
                        modelo.ESTADO = "VP";
                        modelo.ESTADOMENSAJE = "Validación de información docente en proceso.";
                        Actualizar(modelo);
                    }
                }
                else
                {
                    modelo.ESTADO = "IT";
                    modelo.ESTADOMENSAJE = "No hay información docente para importar.";
                    Actualizar(modelo);
                }
                if (modelo.ESTADO.Equals("IT"))
                    return modelo.ESTADO;
                using (EvbeLio.PP.BD.DocenteBD BD = new EvbeLio.PP.BD.DocenteBD(Motor))
                {
                    int insertados = 0;
                    int consecutivo = 0;
                    StringBuilder sb = new StringBuilder();
                    foreach (var docente in datos.Docente)
                    {
                        consecutivo++;
                        // The lookup uses only NUMVINCULACION, so at most one docente record per
                        // vinculacion is inserted. An existing one is counted as success without
                        // being updated.
                        if (BD.SeleccionarDocente(docente.NUMVINCULACION.Value) == null)
                        {
                            try
                            {
                                // Nullable codes become DBNull.Value when null, and a blank
                                // CONPASIVO or CONPASIVOFMG also becomes DBNull.Value. The last
                                // argument is a literal null.
                                BD.Insertar(
                                    docente.NUMVINCULACION.Value,
                                    docente.CESANTIASPAGADAS == null ? DBNull.Value : (Object)docente.CESANTIASPAGADAS,
                                    string.IsNullOrWhiteSpace(docente.CONPASIVO) ? DBNull.Value : (Object)docente.CONPASIVO,
                                    docente.REGIMENPENSIONES == null ? DBNull.Value : (Object)docente.REGIMENPENSIONES.Value,
                                    docente.CODREGIMENPENSION == null ? DBNull.Value : (Object)docente.CODREGIMENPENSION.Value,
                                    docente.CODREGIMENCESANTIA == null ? DBNull.Value : (Object)docente.CODREGIMENCESANTIA.Value,
                                    docente.CODSITUADOFISCAL == null ? DBNull.Value : (Object)docente.CODSITUADOFISCAL.Value,
                                    docente.CODREGIMENCESANTIASFG == null ? DBNull.Value : (Object)docente.CODREGIMENCESANTIASFG.Value,
                                    docente.CODNORMAVINCULACION == null ? DBNull.Value : (Object)docente.CODNORMAVINCULACION.Value,
                                    docente.CODVINCULACIONTIPO == null ? DBNull.Value : (Object)docente.CODVINCULACIONTIPO.Value,
                                    string.IsNullOrWhiteSpace(docente.CONPASIVOFMG) ? DBNull.Value : (Object)docente.CONPASIVOFMG,
                                    null
                                );
                                sb.AppendLine("<div class=\"alert alert-success\">");
                                sb.AppendLine("<strong>" + consecutivo.ToString() + ". " + docente.NUMVINCULACION.ToString() + ":</strong> Importado correctamente.");
                                sb.AppendLine("</div>");
                                insertados++;
                            }
                            catch (ApplicationException ex)
                            {
                                sb.AppendLine("<div class=\"alert alert-danger\">");
                                sb.Append("<strong>" + consecutivo.ToString() + ". " + docente.NUMVINCULACION.ToString() + ":</strong> Se encontaron errores en la información, se requiere insertar manualmente.");
                                // Report entries identify each docente by its NUMVINCULACION, and
                                // the failure link passes that value as NumVinculacion to the
                                // docente screen.
                                sb.AppendLine("Para continuar de clic <a href=\"" + urlBase + "Default.aspx?IdMenu=PPHVIDO&IdControl=PP/DocenteUC&Modo=I&NumVinculacion=" + docente.NUMVINCULACION + "&HGA=N\" target=\"_blank\">aquí</a>");
                                sb.AppendLine("<div>Descripción del error: " + CodificarHtml(ex.Message) + "</div>");
                                sb.AppendLine("</div>");
                            }
                            catch (Exception ex)
                            {
                                EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, ex, "PP", "Portabilidad/Solicitud/Importar");
                                sb.AppendLine("<div class=\"alert alert-danger\">");
                                sb.Append("<strong>" + consecutivo.ToString() + ". " + docente.NUMVINCULACION.ToString() + ":</strong> Se encontaron errores en la información, se requiere insertar manualmente.");
                                sb.AppendLine("Para continuar de clic <a href=\"" + urlBase + "Default.aspx?IdMenu=PPHVIDO&IdControl=PP/DocenteUC&Modo=I&NumVinculacion=" + docente.NUMVINCULACION + "&HGA=N\" target=\"_blank\">aquí</a>");
                                sb.AppendLine("</div>");
                            }
                        }
                        else
                        {
                            sb.AppendLine("<div class=\"alert alert-success\">");
                            sb.AppendLine("<strong>" + consecutivo.ToString() + ". " + docente.NUMVINCULACION.ToString() + ":</strong> Importado correctamente.");
                            sb.AppendLine("</div>");
                            insertados++;
                        }
                    }
                    // IP when any docente entry failed, otherwise IT. A later run resumes from IP.
                    if (insertados < datos.Docente.Count)
                        modelo.ESTADO = "IP";
                    else
                        modelo.ESTADO = "IT";

                    modelo.ESTADOMENSAJE = sb.ToString();
                    Actualizar(modelo);
                }
            }
            return modelo.ESTADO;
        }

        /// <summary>
        /// Imports escalafon history for ESCALAFONHISTORIA_TGE through EscalafonHistoriaBD, keyed
        /// by CODEMPLEADO and CONSECUTIVO. It uses the same VP, IP and IT handling as the other
        /// list steps, and a null or empty list ends IT.
        /// </summary>
        private string ImportarEscalafonHistoria(EvbeLio.PP.Modelo.PortabilidadE datos, string urlBase)
        {
            var modelo = Seleccionar(datos.CodPortabilidadSolicitud, "ESCALAFONHISTORIA_TGE");
            if (modelo.ESTADO.StartsWith("D") || modelo.ESTADO.Equals("IP"))
            {
                if (datos.EscalafonHistoria != null && datos.EscalafonHistoria.Count > 0)
                {
                    if (!modelo.ESTADO.Equals("IP"))
                    {
                        modelo.ESTADO = "VP";
                        modelo.ESTADOMENSAJE = "Validación de información de Escalafon historia en proceso.";
                        Actualizar(modelo);
                    }
                }
                else
                {
                    modelo.ESTADO = "IT";
                    modelo.ESTADOMENSAJE = "No hay información de Escalafon historia para importar.";
                    Actualizar(modelo);
                }
                if (modelo.ESTADO.Equals("IT"))
                    return modelo.ESTADO;
                using (EvbeLio.GE.BD.EscalafonHistoriaBD BD = new EvbeLio.GE.BD.EscalafonHistoriaBD(Motor))
                {
                    int insertados = 0;
                    int consecutivo = 0;
                    StringBuilder sb = new StringBuilder();
                    foreach (var esca in datos.EscalafonHistoria)
                    {
                        consecutivo++;
                        if (BD.Seleccionar(new EvbeLio.GE.Modelo.EscalafonHistoria_MGE() { CODEMPLEADO = esca.CODEMPLEADO, CONSECUTIVO = esca.CONSECUTIVO }) == null)
                        {
                            try
                            {
                                // Several nulls become concrete defaults instead of DBNull.Value.
                                // CONSECUTIVO, CODENTEEVALUADOR and CREDITOSREMANENTES become 0,
                                // blank resolution, origin and detail texts become String.Empty,
                                // and a missing FECHARESOLUCION or FECHAINI becomes
                                // DateTime.MinValue. FECHACREACION is passed from the source
                                // record.
                                BD.Insertar(
                                    esca.CODEMPLEADO,
                                    esca.GRADO,
                                    esca.CONSECUTIVO == null ? 0 : esca.CONSECUTIVO.Value,
                                    esca.CODENTEEVALUADOR == null ? 0 : esca.CODENTEEVALUADOR.Value,
                                    String.IsNullOrWhiteSpace(esca.NUMRESOLUCION) ? String.Empty : esca.NUMRESOLUCION,
                                    esca.FECHARESOLUCION == null ? DateTime.MinValue : esca.FECHARESOLUCION.Value,
                                    esca.CREDITOSREMANENTES == null ? 0 : esca.CREDITOSREMANENTES.Value,
                                    esca.FECHAINI == null ? DateTime.MinValue : esca.FECHAINI.Value,
                                    esca.FECHAFIN == null ? DBNull.Value : (Object)esca.FECHAFIN.Value,
                                    String.IsNullOrWhiteSpace(esca.ORIGEN) ? String.Empty : esca.ORIGEN,
                                    String.IsNullOrWhiteSpace(esca.DETORIGEN) ? String.Empty : esca.DETORIGEN,
                                    String.IsNullOrWhiteSpace(esca.OBS) ? DBNull.Value : (Object)esca.OBS,
                                    esca.FECHACREACION,
                                    String.IsNullOrWhiteSpace(esca.CODGRADOANTERIOR) ? DBNull.Value : (Object)esca.CODGRADOANTERIOR,
                                    esca.FECHARADICACION == null ? DBNull.Value : (Object)esca.FECHARADICACION.Value,
                                    esca.FECHACUMPLIOREQUISITOS == null ? DBNull.Value : (Object)esca.FECHACUMPLIOREQUISITOS.Value,
                                    esca.FECHAINICIALRETROACTIVO == null ? DBNull.Value : (Object)esca.FECHAINICIALRETROACTIVO.Value
                                );
                                sb.AppendLine("<div class=\"alert alert-success\">");
                                sb.AppendLine("<strong>" + consecutivo.ToString() + ". Grado " + CodificarHtml(esca.GRADO) + ":</strong> Importado correctamente.");
                                sb.AppendLine("</div>");
                                insertados++;
                            }
                            catch (ApplicationException ex)
                            {
                                // Failures in this step carry no manual-entry link. The
                                // ApplicationException entry shows only the encoded message.
                                sb.AppendLine("<div class=\"alert alert-danger\">");
                                sb.Append("<strong>" + consecutivo.ToString() + ". Grado " + CodificarHtml(esca.GRADO) + ":</strong> Se encontaron errores en la información, se requiere insertar manualmente.");
                                sb.AppendLine("<div>Descripción del error: " + CodificarHtml(ex.Message) + "</div>");
                                sb.AppendLine("</div>");
                            }
                            catch (Exception ex)
                            {
                                EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, ex, "PP", "Portabilidad/Solicitud/Importar");
                                sb.AppendLine("<div class=\"alert alert-danger\">");
                                sb.Append("<strong>" + consecutivo.ToString() + ". Grado " + CodificarHtml(esca.GRADO) + ":</strong> Se encontaron errores en la información, se requiere insertar manualmente.");
                                sb.AppendLine("</div>");
                            }
                        }
                        else
                        {
                            sb.AppendLine("<div class=\"alert alert-success\">");
                            sb.AppendLine("<strong>" + consecutivo.ToString() + ". Grado " + CodificarHtml(esca.GRADO) + ":</strong> Importado correctamente.");
                            sb.AppendLine("</div>");
                            insertados++;
                        }
                    }
                    // IP when any grade failed, otherwise IT, and the whole report replaces the
                    // previous message.
                    if (insertados < datos.EscalafonHistoria.Count)
                        modelo.ESTADO = "IP";
                    else
                        modelo.ESTADO = "IT";

                    modelo.ESTADOMENSAJE = sb.ToString();
                    Actualizar(modelo);
                }
            }
            return modelo.ESTADO;
        }
        
        /// <summary>
        /// Imports vinculaciones for VINCULACION_TPP through VinculacionPrc, keyed by
        /// NUMVINCULACION. Its result gates docente and vinculacion detail in ProcesarSolicitud.
        /// Those two steps therefore wait until this step returns IT, which happens with an empty
        /// list or when every entry is present.
        /// </summary>
        private string ImportarVinculacion(EvbeLio.PP.Modelo.PortabilidadE datos, string urlBase)
        {
            var modelo = Seleccionar(datos.CodPortabilidadSolicitud, "VINCULACION_TPP");
            if (modelo.ESTADO.StartsWith("D") || modelo.ESTADO.Equals("IP"))
            {
                // vinculacion
                if (datos.Vinculacion.Count > 0)
                {
                    if (!modelo.ESTADO.Equals("IP"))
                    {
                        modelo.ESTADO = "VP";
                        modelo.ESTADOMENSAJE = "Validación de información de vinculaciones en proceso.";
                        Actualizar(modelo);
                    }
                }
                else
                {
                    modelo.ESTADO = "IT";
                    modelo.ESTADOMENSAJE = "No hay vinculaciones para importar.";
                    Actualizar(modelo);
                }
                if (modelo.ESTADO.Equals("IT"))
                    return modelo.ESTADO;
                using (EvbeLio.PP.Proceso.VinculacionPrc BD = new EvbeLio.PP.Proceso.VinculacionPrc(Motor))
                {
                    int insertados = 0;
                    int consecutivo = 0;
                    StringBuilder sb = new StringBuilder();
                    foreach (var vinculacion in datos.Vinculacion)
                    {
                        consecutivo++;
                        // An existing vinculacion is counted as success and left unchanged.
                        if (BD.SeleccionarModelo(vinculacion.NUMVINCULACION) == null)
                        {
                            try
                            {
                                // CONTINUIDAD is passed as ToString text. RETIROCONFIRMADO becomes
                                // DBNull.Value and RETIRODESLIGAR becomes String.Empty when their
                                // text is blank. The fixed "Portabilidad" text is passed, and
                                // ORIGEN becomes 0 when null. For converted records,
                                // ConvertirModeloVinculacion has already set ORIGEN to the
                                // Portabilidad enum value.
                                BD.Insertar(
                                    vinculacion.CODEMPLEADO,
                                    vinculacion.NUMVINCULACION,
                                    vinculacion.FECHAINGRESONOMINA,
                                    vinculacion.FECHAINGRESOEMPRESA,
                                    vinculacion.CODVINCULACIONCATEGORIA,
                                    vinculacion.CODVINCULACIONESTADO,
                                    vinculacion.CODVACACIONESMETODO,
                                    vinculacion.CODCALENDARIO,
                                    vinculacion.NOMBRAMIENTOCODACTOADMIN == null ? DBNull.Value : (Object)vinculacion.NOMBRAMIENTOCODACTOADMIN,
                                    vinculacion.NOMBRAMIENTOFECHA == null ? DBNull.Value : (Object)vinculacion.NOMBRAMIENTOFECHA.Value,
                                    string.IsNullOrWhiteSpace(vinculacion.NOMBRAMIENTONUMERO) ? DBNull.Value : (Object)vinculacion.NOMBRAMIENTONUMERO,
                                    vinculacion.POSESIONCODACTOADMINISTRATIVO == null ? DBNull.Value : (Object)vinculacion.POSESIONCODACTOADMINISTRATIVO.Value,
                                    vinculacion.POSESIONFECHA == null ? DBNull.Value : (Object)vinculacion.POSESIONFECHA,
                                    string.IsNullOrWhiteSpace(vinculacion.POSESIONNUMERO) ? DBNull.Value : (Object)vinculacion.POSESIONNUMERO,
                                    vinculacion.CONTINUIDAD.ToString(),
                                    string.IsNullOrWhiteSpace(vinculacion.CONTINUIDADEMPRESA) ? DBNull.Value : (Object)vinculacion.CONTINUIDADEMPRESA,
                                    vinculacion.CONTINUIDADFECHA == null ? DBNull.Value : (Object)vinculacion.CONTINUIDADFECHA.Value,
                                    vinculacion.RETIROFECHA == null ? DBNull.Value : (Object)vinculacion.RETIROFECHA.Value,
                                    vinculacion.RETIROFECHALIQ == null ? DBNull.Value : (Object)vinculacion.RETIROFECHALIQ.Value,
                                    vinculacion.RETIROCODACTOADMINISTRATIVO == null ? DBNull.Value : (Object)vinculacion.RETIROCODACTOADMINISTRATIVO.Value,
                                    vinculacion.RETIROFECHAACTOADMINISTRATIVO == null ? DBNull.Value : (Object)vinculacion.RETIROFECHAACTOADMINISTRATIVO.Value,
                                    string.IsNullOrWhiteSpace(vinculacion.RETIRONUMEROACTOADMINISTRATIVO) ? DBNull.Value : (Object)vinculacion.RETIRONUMEROACTOADMINISTRATIVO,
                                    vinculacion.CODCAUSARETIRO == null ? DBNull.Value : (Object)vinculacion.CODCAUSARETIRO.Value,
                                    vinculacion.FECHACREACION,
                                    "Portabilidad",
                                    vinculacion.ORIGEN == null ? 0 : vinculacion.ORIGEN.Value,
                                    vinculacion.DETORIGEN == null ? DBNull.Value : (Object)vinculacion.DETORIGEN,
                                    vinculacion.DETORIGEN2 == null ? DBNull.Value : (Object)vinculacion.DETORIGEN2.Value,
                                    string.IsNullOrWhiteSpace(vinculacion.RETIROCONFIRMADO.ToString()) ? DBNull.Value : (Object)vinculacion.RETIROCONFIRMADO.ToString(),
                                    vinculacion.CODCONTINUIDADMOTIVO == null ? DBNull.Value : (Object)vinculacion.CODCONTINUIDADMOTIVO.Value,
                                    vinculacion.CODEMPRESACONTINUIDAD == null ? DBNull.Value : (Object)vinculacion.CODEMPRESACONTINUIDAD,
                                    vinculacion.CODEMPRESATRASLADO == null ? DBNull.Value : (Object)vinculacion.CODEMPRESATRASLADO.Value,
                                    !string.IsNullOrWhiteSpace(vinculacion.RETIRODESLIGAR.ToString()) ? vinculacion.RETIRODESLIGAR.ToString() : String.Empty,
                                    DBNull.Value,
                                    DBNull.Value,
                                    DBNull.Value,
                                    DBNull.Value,
                                    DBNull.Value,
                                    DBNull.Value,
                                    DBNull.Value
                                );
                                sb.AppendLine("<div class=\"alert alert-success\">");
                                sb.AppendLine("<strong>" + consecutivo.ToString() + ". " + vinculacion.NUMVINCULACION.ToString() + ":</strong> Importado correctamente.");
                                sb.AppendLine("</div>");
                                insertados++;
                            }
                            catch (ApplicationException ex)
                            {
                                sb.AppendLine("<div class=\"alert alert-danger\">");
                                sb.Append("<strong>" + consecutivo.ToString() + ". " + vinculacion.NUMVINCULACION.ToString() + ":</strong> Se encontaron errores en la información, se requiere insertar manualmente.");
                                // The failure link opens the vinculacion screen with
                                // NumVinculacion.
                                sb.AppendLine("Para continuar de clic <a href=\"" + urlBase + "Default.aspx?IdMenu=PPVI&IdControl=PP/VinculacionUC&Modo=I&NumVinculacion=" + vinculacion.NUMVINCULACION + "&HGA=N\" target=\"_blank\">aquí.</a>");
                                sb.AppendLine("<div>Descripción del error: " + CodificarHtml(ex.Message) + "</div>");
                                sb.AppendLine("</div>");
                            }
                            catch (Exception ex){
                                EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, ex, "PP", "Portabilidad/Solicitud/Importar");
                                sb.AppendLine("<div class=\"alert alert-danger\">");
                                sb.Append("<strong>" + consecutivo.ToString() + ". " + vinculacion.NUMVINCULACION.ToString() + ":</strong> Se encontaron errores en la información, se requiere insertar manualmente.");
                                sb.AppendLine("Para continuar de clic <a href=\"" + urlBase + "Default.aspx?IdMenu=PPVI&IdControl=PP/VinculacionUC&Modo=I&NumVinculacion=" + vinculacion.NUMVINCULACION + "&HGA=N\" target =\"_blank\">aquí</a>");
                                sb.AppendLine("</div>");
                            }
                        }
                        else
                        {
                            sb.AppendLine("<div class=\"alert alert-success\">");
                            sb.AppendLine("<strong>" + consecutivo.ToString() + ". " + vinculacion.NUMVINCULACION.ToString() + ":</strong> Importado correctamente.");
                            sb.AppendLine("</div>");
                            insertados++;
                        }
                    }
                    // IT requires every vinculacion to be new or already present. IP keeps docente
                    // and detail from running in this call.
                    if (insertados < datos.Vinculacion.Count)
                        modelo.ESTADO = "IP";
                    else
                        modelo.ESTADO = "IT";

                    modelo.ESTADOMENSAJE = sb.ToString();
                    Actualizar(modelo);
                }
            }
            return modelo.ESTADO;
        }

        /// <summary>
        /// Imports vinculacion detail rows for VINCULACIONDET_TPP. Existence is checked with
        /// VinculacionDetBD by NUMVINCULACION plus VINCULACIONDET, while inserts go through
        /// VinculacionDetPrc, so both objects stay open for the whole loop.
        /// </summary>
        private string ImportarVinculacionDet(EvbeLio.PP.Modelo.PortabilidadE datos, string urlBase)
        {
            var modelo = Seleccionar(datos.CodPortabilidadSolicitud, "VINCULACIONDET_TPP");
            if (modelo.ESTADO.StartsWith("D") || modelo.ESTADO.Equals("IP"))
            {
                if (datos.VinculacionDet.Count > 0)
                {
                    if (!modelo.ESTADO.Equals("IP"))
                    {
                        modelo.ESTADO = "VP";
                        modelo.ESTADOMENSAJE = "Validación de información de vinculación detalle en proceso.";
                        Actualizar(modelo);
                    }
                }
                else
                {
                    modelo.ESTADO = "IT";
                    modelo.ESTADOMENSAJE = "No hay vinculacion detalle para importar.";
                    Actualizar(modelo);
                }
                if (modelo.ESTADO.Equals("IT"))
                    return modelo.ESTADO;
                using (VinculacionDetPrc BD = new VinculacionDetPrc(Motor))
                using(EvbeLio.PP.BD.VinculacionDetBD VipBD = new EvbeLio.PP.BD.VinculacionDetBD(Motor))
                {
                    int insertados = 0;
                    int consecutivo = 0;
                    StringBuilder sb = new StringBuilder();
                    foreach (var vinculacionDet in datos.VinculacionDet)
                    {
                        consecutivo++;
                        if (VipBD.SeleccionarModelo(vinculacionDet.NUMVINCULACION, vinculacionDet.VINCULACIONDET) == null)
                        {
                            try
                            {
                                // Most nullable fields become DBNull.Value. FECHAINI becomes
                                // DateTime.MinValue, CODSUCURSAL and ORIGEN become 0 when null,
                                // and a blank GRADO becomes string.Empty. The literal
                                // "Portabilidad" is passed as well.
                                BD.Insertar(
                                    vinculacionDet.CODEMPLEADO,
                                    vinculacionDet.VINCULACIONDET,
                                    vinculacionDet.NUMVINCULACION,
                                    vinculacionDet.FECHAINILIQ == null ? DBNull.Value : (Object)vinculacionDet.FECHAINILIQ.Value,
                                    vinculacionDet.FECHAFINLIQ == null ? DBNull.Value : (Object)vinculacionDet.FECHAFINLIQ.Value,
                                    vinculacionDet.FECHALIQRETROACTIVO == null ? DBNull.Value : (Object)vinculacionDet.FECHALIQRETROACTIVO.Value,
                                    vinculacionDet.FECHAINI == null ? DateTime.MinValue : vinculacionDet.FECHAINI.Value,
                                    vinculacionDet.FECHAFIN == null ? DBNull.Value : (Object)vinculacionDet.FECHAFIN.Value,
                                    vinculacionDet.CODESQUEMA,
                                    vinculacionDet.CODCARGOEMPRESA,
                                    vinculacionDet.CODNIVELCONTRATACION,
                                    vinculacionDet.CODFRECUENCIA,
                                    vinculacionDet.CODDEDICACIONLABORAL,
                                    vinculacionDet.CODCENTROCOSTO,
                                    vinculacionDet.BASICO,
                                    vinculacionDet.CODTURNO,
                                    vinculacionDet.CODSITUACIONLABORAL,
                                    string.IsNullOrWhiteSpace(vinculacionDet.CODENCARGO) ? (Object)DBNull.Value : (Object)vinculacionDet.CODENCARGO,
                                    vinculacionDet.BASICOENCARGO == null ? DBNull.Value : (Object)vinculacionDet.BASICOENCARGO.Value,
                                    vinculacionDet.CODGRUPORIESGO,
                                    vinculacionDet.CODSUCURSAL == null ? 0 : vinculacionDet.CODSUCURSAL.Value,
                                    vinculacionDet.CODDEPENDENCIA,
                                    vinculacionDet.MANEJAPUNTOS,
                                    vinculacionDet.CODVINCULACIONNOVEDAD,
                                    vinculacionDet.CODAREA,
                                    vinculacionDet.CODCIUDADUBICACIONLABORAL,
                                    vinculacionDet.TIPOREG,
                                    vinculacionDet.REFNUMVINCULACION == null ? DBNull.Value : (Object)vinculacionDet.REFNUMVINCULACION.Value,
                                    vinculacionDet.REALVINCULACIONDET,
                                    vinculacionDet.REFVINCULACIONDET == null ? DBNull.Value : (Object)vinculacionDet.REFVINCULACIONDET.Value,
                                    vinculacionDet.CODAREAEDUCATIVA == null ? DBNull.Value : (Object)vinculacionDet.CODAREAEDUCATIVA.Value,
                                    vinculacionDet.CODAREAEDUCATIVATECNICA == null ? DBNull.Value : (Object)vinculacionDet.CODAREAEDUCATIVATECNICA.Value,
                                    vinculacionDet.CODNIVELEDUCACION == null ? DBNull.Value : (Object)vinculacionDet.CODNIVELEDUCACION.Value,
                                    vinculacionDet.CODNIVELDICTA == null ? DBNull.Value : (Object)vinculacionDet.CODNIVELDICTA.Value,
                                    vinculacionDet.CODVINCULACIONTIPO,
                                    string.IsNullOrWhiteSpace(vinculacionDet.OBS) ? DBNull.Value : (Object)vinculacionDet.OBS,
                                    vinculacionDet.CODACTOADMINISTRATIVO == null ? DBNull.Value : (Object)vinculacionDet.CODACTOADMINISTRATIVO.Value,
                                    vinculacionDet.FECHAACTOADMINISTRATIVO == null ? DBNull.Value : (Object)vinculacionDet.FECHAACTOADMINISTRATIVO.Value,
                                    string.IsNullOrWhiteSpace(vinculacionDet.NUMEROACTOADMINISTRATIVO) ? DBNull.Value : (Object)vinculacionDet.NUMEROACTOADMINISTRATIVO,
                                    vinculacionDet.FECHACREACION,
                                    "Portabilidad",
                                    vinculacionDet.HORASTRAB,
                                    vinculacionDet.ORIGEN == null ? 0 : vinculacionDet.ORIGEN.Value,
                                    vinculacionDet.DETORIGEN == null ? DBNull.Value : (Object)vinculacionDet.DETORIGEN.Value,
                                    vinculacionDet.DETORIGEN2 == null ? DBNull.Value : (Object)vinculacionDet.DETORIGEN2.Value,
                                    string.IsNullOrWhiteSpace(vinculacionDet.GRADO) ? string.Empty  : vinculacionDet.GRADO,
                                    string.IsNullOrWhiteSpace(vinculacionDet.GRADOENCARGO) ? DBNull.Value : (Object)vinculacionDet.GRADOENCARGO
                                );
                                sb.AppendLine("<div class=\"alert alert-success\">");
                                sb.AppendLine("<strong>" + consecutivo.ToString() + ". (Vinculación: " + vinculacionDet.NUMVINCULACION.ToString() + ", Consecutivo: " + vinculacionDet.VINCULACIONDET + ") :</strong> Importado correctamente.");
                                sb.AppendLine("</div>");
                                insertados++;
                            }
                            catch (ApplicationException ex)
                            {
                                sb.AppendLine("<div class=\"alert alert-danger\">");
                                sb.Append("<strong>" + consecutivo.ToString() + ". (Vinculación: " + vinculacionDet.NUMVINCULACION.ToString() + ", Consecutivo: " + vinculacionDet.VINCULACIONDET + "):</strong> Se encontaron errores en la información, se requiere insertar manualmente.");
                                // In the link, TipoInsercion is 0 for the first entry in the list
                                // and 1 for the rest, based on consecutivo. DetOrigen and
                                // DetOrigen2 are left empty when null, and Origen=6 is a fixed
                                // literal. Example: a third entry with DETORIGEN 5 and DETORIGEN2
                                // null gives TipoInsercion=1, DetOrigen=5 and an empty DetOrigen2.
                                sb.AppendLine("Para continuar de clic <a href=\"" + urlBase + "Default.aspx?IdMenu=PPVI&IdControl=PP/VinculacionDetUC&Modo=I&TipoInsercion=" + (consecutivo > 1 ? 1 : 0) + "&Origen=6&DetOrigen=" + (vinculacionDet.DETORIGEN.HasValue ? vinculacionDet.DETORIGEN.Value.ToString() : string.Empty) + "&DetOrigen2=" + (vinculacionDet.DETORIGEN2.HasValue ? vinculacionDet.DETORIGEN2.Value.ToString() : string.Empty) + "&NumVinculacion=" + vinculacionDet.NUMVINCULACION.ToString() + "&VinculacionDet=" + vinculacionDet.VINCULACIONDET + "&HGA=N\" target=\"_blank\">aquí.</a>");
                                sb.AppendLine("<div>Descripción del error: " + CodificarHtml(ex.Message) + "</div>");
                                sb.AppendLine("</div>");
                            }
                            catch (Exception ex)
                            {
                                EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, ex, "PP", "Portabilidad/Solicitud/Importar");
                                sb.AppendLine("<div class=\"alert alert-danger\">");
                                sb.Append("<strong>" + consecutivo.ToString() + ". (Vinculación: " + vinculacionDet.NUMVINCULACION.ToString() + ", Consecutivo: " + vinculacionDet.VINCULACIONDET + "):</strong> Se encontaron errores en la información, se requiere insertar manualmente.");
                                sb.AppendLine("Para continuar de clic <a href=\"" + urlBase + "Default.aspx?IdMenu=PPVI&IdControl=PP/VinculacionDetUC&Modo=I&TipoInsercion=" + (consecutivo > 1 ? 1 : 0) + "&Origen=6&DetOrigen=" + (vinculacionDet.DETORIGEN.HasValue ? vinculacionDet.DETORIGEN.Value.ToString() : string.Empty) + "&DetOrigen2=" + (vinculacionDet.DETORIGEN2.HasValue ? vinculacionDet.DETORIGEN2.Value.ToString() : string.Empty) + "&NumVinculacion=" + vinculacionDet.NUMVINCULACION.ToString() + "&VinculacionDet=" + vinculacionDet.VINCULACIONDET + "&HGA=N\" target=\"_blank\">aquí.</a>");
                                sb.AppendLine("</div>");
                            }
                        }
                        else
                        {
                            sb.AppendLine("<div class=\"alert alert-success\">");
                            sb.AppendLine("<strong>" + consecutivo.ToString() + ". (Vinculación: " + vinculacionDet.NUMVINCULACION.ToString() + ", Consecutivo: " + vinculacionDet.VINCULACIONDET + "):</strong> Importado correctamente.");
                            sb.AppendLine("</div>");
                            insertados++;
                        }
                    }
                    // IP when any detail row failed, otherwise IT.
                    if (insertados < datos.VinculacionDet.Count)
                        modelo.ESTADO = "IP";
                    else
                        modelo.ESTADO = "IT";

                    modelo.ESTADOMENSAJE = sb.ToString();
                    Actualizar(modelo);
                }
            }
            return modelo.ESTADO;
        }

        /// <summary>
        /// Consulta vía web service, al empleado que se va a portar y toda la información relacionada
        /// </summary>
        /// <param name="CodPortabilidadSolicitud">Solicitud de portabilidad</param>
        /// <param name="ClaveWS">Clave de ingreso al web service</param>
        public EvbeLio.PP.Modelo.PortabilidadE ObtenerInfoDeEntidadOrigen(long CodPortabilidadSolicitud, string ClaveWS)
        {
            // modelo is filled only inside the service block. The detail rows are prepared before
            // the call, so every stored table shows DP while the service is being called, and they
            // are moved to DT after it returns.
            Modelo.PortabilidadE modelo = new Modelo.PortabilidadE();
            var solicitud = Seleccionar(CodPortabilidadSolicitud);
            // The table list is read once and reused by both loops.
            var tablas = FiltroSolicitudTabla(solicitud.CodPortabilidadSolicitud);
            foreach (var tabla in tablas)
            {
                var det = Seleccionar((decimal)solicitud.CodPortabilidadSolicitud, tabla.Tabla);
                // A table without a detail row gets a new one in DP. Both dates are set because
                // Validar rejects unset dates, and the message names the destination connection's
                // CONEXIONENTIDAD, or uses a generic text when ConexionPrc finds no connection.
                if (det == null)
                {
                    det = new Modelo.PortabilidadEjecucionDet_MPP();
                    det.CODPORTABILIDADSOLICITUD = (decimal)solicitud.CodPortabilidadSolicitud;
                    det.TABLA = tabla.Tabla;
                    det.ESTADO = "DP";
                    // Obtener el nombre de la entidad destino.
                    using(EVROLIN.HG.Proceso.ConexionPrc BD = new EVROLIN.HG.Proceso.ConexionPrc(Motor)){
                        var conexión = BD.Seleccionar(solicitud.CodConexionDestino);
                        if (conexión != null)
                            det.ESTADOMENSAJE = "Obteniendo información de " + conexión.CONEXIONENTIDAD;
                        else
                            det.ESTADOMENSAJE = "Obteniendo información de la entidad de Destino.";
                    }
                    det.FECHACREACION = DateTime.Now;
                    det.FECHAMODIFICACION = DateTime.Now;
                    Insertar(det);
                }
                else {
                    // Rows already IT are left alone. Any other state, including VE and IP, is put
                    // back to DP, which lets the import steps process them again. Example: an
                    // employee row in VE returns to DP here, and ImportarEmpleado retries it.
                    if (!det.ESTADO.Equals("IT"))
                    {
                        det.ESTADO = "DP";
                        using (EVROLIN.HG.Proceso.ConexionPrc BD = new EVROLIN.HG.Proceso.ConexionPrc(Motor))
                        {
                            var conexión = BD.Seleccionar(solicitud.CodConexionDestino);
                            if (conexión != null)
                                det.ESTADOMENSAJE = "Obteniendo información de " + conexión.CONEXIONENTIDAD;
                            else
                                det.ESTADOMENSAJE = "Obteniendo información de la entidad de Destino.";
                        }
                        Actualizar(det);
                    }
                }
            }

            // The client is built from the "WSPortabilidadSoap12" endpoint configuration and
            // disposed once the response has been converted.
            using (EvbeLio.PP.Proceso.WSPortabilidad.WSPortabilidadSoapClient WS = new EvbeLio.PP.Proceso.WSPortabilidad.WSPortabilidadSoapClient("WSPortabilidadSoap12"))
            {
                // The call passes the requesting and destination connections, the request key, the
                // employee code and ClaveWS. An exception from the call leaves this method before
                // the second loop runs, so the rows stay in DP.
                EvbeLio.PP.Proceso.WSPortabilidad.MensajeRespuesta respuesta = 
                        WS.ObtenerInformacion(
                            solicitud.CodConexionSolicita,
                            solicitud.CodConexionDestino,
                            (decimal)solicitud.CodPortabilidadSolicitud,
                            (decimal)solicitud.CodEmpleado,
                            ClaveWS
                        );

                // The request key comes from the parameter. ProcesarSolicitud later uses it to
                // find the detail rows and the stored tables.
                modelo.CodPortabilidadSolicitud = (decimal) CodPortabilidadSolicitud;
                modelo.Empleado = ConvertirModeloEmpleado(respuesta.Empleado);
                modelo.Direccion = ConvertirModeloDireccion(respuesta.Direccion);
                // Lists the service does not return stay null in modelo. ImportarFamiliar,
                // ImportarDocente and ImportarEscalafonHistoria treat a null list like an empty
                // one.
                if (respuesta.Academica != null)
                    modelo.Academica = ConvertirModeloAcademica(respuesta.Academica.ToList());
                if(respuesta.Familiar != null)
                    modelo.Familiar = ConvertirModeloFamiliar(respuesta.Familiar.ToList());
                if (respuesta.Docente != null)
                    modelo.Docente = ConvertirModeloDocente(respuesta.Docente.ToList());
                if (respuesta.EscalafonHistoria != null)
                    modelo.EscalafonHistoria = ConvertirModeloEscalafonHistoria(respuesta.EscalafonHistoria.ToList());
                if (respuesta.Vinculacion != null)
                    modelo.Vinculacion = ConvertirModeloVinculacion(respuesta.Vinculacion);
                if (respuesta.VinculacionDet != null)
                    modelo.VinculacionDet = ConvertirModeloVinculacionDet(respuesta.VinculacionDet);
            }

            // After the service returns, every table row not yet IT is moved to DT. The rows exist
            // at this point because the first loop inserted any that were missing.
            foreach (var tabla in tablas)
            {
                var det = Seleccionar((decimal)solicitud.CodPortabilidadSolicitud, tabla.Tabla);
                if (det.ESTADO.Equals("IT"))
                    continue;
                det.ESTADO = "DT";
                // Obtener el nombre de la entidad destino.
                using (EVROLIN.HG.Proceso.ConexionPrc BD = new EVROLIN.HG.Proceso.ConexionPrc(Motor))
                {
                    var conexión = BD.Seleccionar(solicitud.CodConexionDestino);
                    if (conexión != null)
                        det.ESTADOMENSAJE = "Se obtuvo la información de " + conexión.CONEXIONENTIDAD;
                    else
                        det.ESTADOMENSAJE = "Se obtuvo la información de la entidad de Destino.";
                }
                Actualizar(det);
            }
            return modelo;
        }
        /// <summary>
        /// Copies the service's employee fields one by one into the local transfer model. No value
        /// is changed or defaulted, so null strings arrive as null and are handled later by the ??
        /// fallbacks in ImportarEmpleado.
        /// </summary>
        private FendaNo.Modelo.PP.TO.Empleado_MPP_TO ConvertirModeloEmpleado(EvbeLio.PP.Proceso.WSPortabilidad.Empleado_MPP ModeloExterno) {
            FendaNo.Modelo.PP.TO.Empleado_MPP_TO resultado = new FendaNo.Modelo.PP.TO.Empleado_MPP_TO();
            resultado.CODEMPLEADO = ModeloExterno.CODEMPLEADO;
            resultado.NOMBRE1 = ModeloExterno.NOMBRE1;
            resultado.NOMBRE2 = ModeloExterno.NOMBRE2;
            resultado.APELLIDO1 = ModeloExterno.APELLIDO1;
            resultado.APELLIDO2 = ModeloExterno.APELLIDO2;
            resultado.CODPROFESION = ModeloExterno.CODPROFESION;
            resultado.DIRECCION = ModeloExterno.DIRECCION;
            resultado.TELEFONO = ModeloExterno.TELEFONO;
            resultado.SEXO = ModeloExterno.SEXO;
            resultado.LIBRETA = ModeloExterno.LIBRETA;
            resultado.DISTRITO = ModeloExterno.DISTRITO;
            resultado.CODESTADOCIVIL = ModeloExterno.CODESTADOCIVIL;
            resultado.NUMDOCUMENTO = ModeloExterno.NUMDOCUMENTO;
            resultado.CODESTADOEMPLEADO = ModeloExterno.CODESTADOEMPLEADO;
            resultado.FECHANACIMIENTO = ModeloExterno.FECHANACIMIENTO;
            resultado.CODCIUDADNACIMIENTO = ModeloExterno.CODCIUDADNACIMIENTO;
            resultado.CODTIPODOCUMENTO = ModeloExterno.CODTIPODOCUMENTO;
            resultado.LIBRETACLASE = ModeloExterno.LIBRETACLASE;
            resultado.CODCIUDADRESIDENCIA = ModeloExterno.CODCIUDADRESIDENCIA;
            resultado.GRUPOSANGUINEO = ModeloExterno.GRUPOSANGUINEO;
            resultado.CODCIUDADEXPEDICION = ModeloExterno.CODCIUDADEXPEDICION;
            resultado.CODACCESOGRUPO = ModeloExterno.CODACCESOGRUPO;
            resultado.FECHACAMBIO = ModeloExterno.FECHACAMBIO;
            resultado.FECHAINSERCION = ModeloExterno.FECHAINSERCION;
            resultado.CODPAISNACIONALIDAD = ModeloExterno.CODPAISNACIONALIDAD;
            resultado.EMAIL = ModeloExterno.EMAIL;
            resultado.CODNIVELEDUCACION = ModeloExterno.CODNIVELEDUCACION;
            resultado.CODETNIA = ModeloExterno.CODETNIA;
            resultado.CLAVE = ModeloExterno.CLAVE;
            resultado.ACTIVO = ModeloExterno.ACTIVO;
            resultado.CAMBIAR = ModeloExterno.CAMBIAR;
            resultado.USUARIOLDAP = ModeloExterno.USUARIOLDAP;
            resultado.CODALTERNO = ModeloExterno.CODALTERNO;
            resultado.MOVIL = ModeloExterno.MOVIL;
            resultado.HABILITADOPARALIBRANZA = ModeloExterno.HABILITADOPARALIBRANZA;
            resultado.FECHAAUTORIZACIONLIBRANZA = ModeloExterno.FECHAAUTORIZACIONLIBRANZA;
            resultado.FECHAEXPDOCUMENTO = ModeloExterno.FECHAEXPDOCUMENTO;
            resultado.CODDIRECCION = ModeloExterno.CODDIRECCION;
            return resultado;
        }
        /// <summary>
        /// Returns null for a missing address, which ImportarEmpleado reads as no address to
        /// create. Otherwise it copies every component, including the source CODDIRECCION, which
        /// the import does not pass on because it generates a new code.
        /// </summary>
        private EvbeLio.FM.Modelo.Direccion_MTH ConvertirModeloDireccion(EvbeLio.PP.Proceso.WSPortabilidad.Direccion_MTH ModeloExterno)
        {
            if (ModeloExterno == null)
                return null;
            else
            {
                EvbeLio.FM.Modelo.Direccion_MTH resultado = new EvbeLio.FM.Modelo.Direccion_MTH();
                resultado.CODDIRECCION = ModeloExterno.CODDIRECCION;
                resultado.CODTIPOVIAPRINCIPAL = ModeloExterno.CODTIPOVIAPRINCIPAL;
                resultado.NUMVIAPRINCIPAL = ModeloExterno.NUMVIAPRINCIPAL;
                resultado.CODLETRAVIAPRINCIPAL = ModeloExterno.CODLETRAVIAPRINCIPAL;
                resultado.CODPREFIJO = ModeloExterno.CODPREFIJO;
                resultado.CODLETRAPREFIJO = ModeloExterno.CODLETRAPREFIJO;
                resultado.CODORIENTACIONVIAPRINCIPAL = ModeloExterno.CODORIENTACIONVIAPRINCIPAL;
                resultado.NUMVIASECUNDARIA = ModeloExterno.NUMVIASECUNDARIA;
                resultado.CODLETRAVIASECUNDARIA = ModeloExterno.CODLETRAVIASECUNDARIA;
                resultado.CODSUFIJO = ModeloExterno.CODSUFIJO;
                resultado.CODLETRASUFIJO = ModeloExterno.CODLETRASUFIJO;
                resultado.NUMPLACA = ModeloExterno.NUMPLACA;
                resultado.CODORIENTACIONVIASECUNDARIA = ModeloExterno.CODORIENTACIONVIASECUNDARIA;
                resultado.COMPLEMENTO = ModeloExterno.COMPLEMENTO;
                return resultado;
            }
        }

        /// <summary>
        /// Builds a new local list with one Academica_MPP per service record, in the same order, so
        /// the numbering in the import report follows the service's order.
        /// </summary>
        private List<EvbeLio.PP.Modelo.Academica_MPP> ConvertirModeloAcademica(List<EvbeLio.PP.Proceso.WSPortabilidad.Academica_MPP> ModeloAcademica)
        {
            List<Modelo.Academica_MPP> resultado = new List<Modelo.Academica_MPP>();
            foreach (var modelo in ModeloAcademica)
            {
                resultado.Add(new Modelo.Academica_MPP()
                {
                    CODEMPLEADO = modelo.CODEMPLEADO,
                    CONSECUTIVO = modelo.CONSECUTIVO,
                    FECHAINI = modelo.FECHAINI,
                    CODAREACONOCIMIENTO = modelo.CODAREACONOCIMIENTO,
                    PROGRAMA = modelo.PROGRAMA,
                    CODINSTITUCION = modelo.CODINSTITUCION,
                    INSTITUCION = modelo.INSTITUCION,
                    FECHAFIN = modelo.FECHAFIN,
                    ACREDITADO = modelo.ACREDITADO,
                    CODMODALIDADACADEMICA = modelo.CODMODALIDADACADEMICA,
                    INTENSIDAD = modelo.INTENSIDAD,
                    CODMEDIDATIEMPO = modelo.CODMEDIDATIEMPO,
                    CODTIPOESTUDIO = modelo.CODTIPOESTUDIO,
                    PERIODOAPROBADO = modelo.PERIODOAPROBADO,
                    TARJETAPROFESIONAL = modelo.TARJETAPROFESIONAL,
                    CODNIVELEDUCACION = modelo.CODNIVELEDUCACION,
                    ACTAGRADO = modelo.ACTAGRADO,
                    FECHAGRADO = modelo.FECHAGRADO,
                    FOLIO = modelo.FOLIO,
                    LIBRO = modelo.LIBRO
                });
            }
            return resultado;
        }

        /// <summary>
        /// Creates one Familiar_MPP per service record, in order. Only the fields listed are
        /// copied, and any other property of the new objects keeps its default.
        /// </summary>
        private List<EvbeLio.PP.Modelo.Familiar_MPP> ConvertirModeloFamiliar(List<EvbeLio.PP.Proceso.WSPortabilidad.Familiar_MPP> ModeloFamiliar)
        {
            List<Modelo.Familiar_MPP> resultado = new List<Modelo.Familiar_MPP>();
            foreach (var modelo in ModeloFamiliar)
            {
                resultado.Add(new Modelo.Familiar_MPP(){
                    CODEMPLEADO = modelo.CODEMPLEADO,
                    CONSECUTIVO = modelo.CONSECUTIVO,
                    NUMDOC = modelo.NUMDOC,
                    CODTIPODOCUMENTO = modelo.CODTIPODOCUMENTO,
                    NOMBRE = modelo.NOMBRE,
                    FECHANACIMIENTO = modelo.FECHANACIMIENTO,
                    SUBSIDIO = modelo.SUBSIDIO,
                    DEPENDENCIA = modelo.DEPENDENCIA,
                    CODPARENTESCO = modelo.CODPARENTESCO,
                    CODCIUDADNACIMIENTO = modelo.CODCIUDADNACIMIENTO,
                    TELEFONO = modelo.TELEFONO,
                    DIRECCION = modelo.DIRECCION,
                    GRUPOSANGUINEO = modelo.GRUPOSANGUINEO,
                    CODCIUDADRESIDENCIA = modelo.CODCIUDADRESIDENCIA,
                    EMAIL = modelo.EMAIL,
                    NOMBRE1 = modelo.NOMBRE1,
                    NOMBRE2 = modelo.NOMBRE2,
                    APELLIDO1 = modelo.APELLIDO1,
                    APELLIDO2 = modelo.APELLIDO2,
                    CODCONCEPTOUPC = modelo.CODCONCEPTOUPC
                });
            }
            return resultado;
        }

        /// <summary>
        /// Creates one Docente_MPP per service record. Only the seven listed fields are copied, and
        /// the other properties keep their defaults.
        /// </summary>
        private List<FendaNo.Modelo.PE.PEParticular.Docente_MPP> ConvertirModeloDocente(List<EvbeLio.PP.Proceso.WSPortabilidad.Docente_MPP> ModeloDocente)
        {
            List<FendaNo.Modelo.PE.PEParticular.Docente_MPP> resultado = new List<FendaNo.Modelo.PE.PEParticular.Docente_MPP>();
            foreach (var modelo in ModeloDocente)
            {
                resultado.Add(new FendaNo.Modelo.PE.PEParticular.Docente_MPP()
                {
                    NUMVINCULACION = modelo.NUMVINCULACION,
                    CESANTIASPAGADAS = modelo.CESANTIASPAGADAS,
                    CONPASIVO = modelo.CONPASIVO,
                    REGIMENPENSIONES = modelo.REGIMENPENSIONES,
                    CODREGIMENPENSION = modelo.CODREGIMENPENSION,
                    CODREGIMENCESANTIA = modelo.CODREGIMENCESANTIA,
                    CODSITUADOFISCAL = modelo.CODSITUADOFISCAL
                });
            }
            return resultado;
        }

        /// <summary>
        /// Copies escalafon history field by field. Nullable values stay null here and become
        /// defaults only at insert time in ImportarEscalafonHistoria.
        /// </summary>
        private List<EvbeLio.GE.Modelo.EscalafonHistoria_MGE> ConvertirModeloEscalafonHistoria(List<EvbeLio.PP.Proceso.WSPortabilidad.EscalafonHistoria_MGE> ModeloEscalafonHistoria)
        {
            List<EvbeLio.GE.Modelo.EscalafonHistoria_MGE> resultado = new List<EvbeLio.GE.Modelo.EscalafonHistoria_MGE>();
            foreach (var modelo in ModeloEscalafonHistoria)
            {
                resultado.Add(new EvbeLio.GE.Modelo.EscalafonHistoria_MGE()
                {
                    CODEMPLEADO = modelo.CODEMPLEADO,
                    GRADO = modelo.GRADO,
                    CONSECUTIVO = modelo.CONSECUTIVO,
                    CODENTEEVALUADOR = modelo.CODENTEEVALUADOR,
                    NUMRESOLUCION = modelo.NUMRESOLUCION,
                    FECHARESOLUCION = modelo.FECHARESOLUCION,
                    CREDITOSREMANENTES = modelo.CREDITOSREMANENTES,
                    ORIGEN = modelo.ORIGEN,
                    DETORIGEN = modelo.DETORIGEN,
                    OBS = modelo.OBS,
                    FECHAINI = modelo.FECHAINI,
                    FECHAFIN = modelo.FECHAFIN,
                    FECHACREACION = modelo.FECHACREACION,
                    CODGRADOANTERIOR = modelo.CODGRADOANTERIOR,
                    FECHARADICACION = modelo.FECHARADICACION,
                    FECHACUMPLIOREQUISITOS = modelo.FECHACUMPLIOREQUISITOS,
                    FECHAINICIALRETROACTIVO = modelo.FECHAINICIALRETROACTIVO
                });
            }
            return resultado;
        }

        /// <summary>
        /// Takes the service array directly and produces one Vinculacion_MPP per element, in order.
        /// Every element gets ORIGEN set to the Portabilidad value of VinculacionEnum.Origen in
        /// place of the source's origin, while DETORIGEN and DETORIGEN2 are kept from the source.
        /// </summary>
        private List<EvbeLio.PP.Modelo.Vinculacion_MPP> ConvertirModeloVinculacion(EvbeLio.PP.Proceso.WSPortabilidad.Vinculacion_MPP[] ModeloExterno)
        {
            int origen = (int) EvbeLio.PP.Modelo.Enum.VinculacionEnum.Origen.Portabilidad;
            List<Modelo.Vinculacion_MPP> resultado = new List<Modelo.Vinculacion_MPP>();
            for (int i = 0; i < ModeloExterno.Length; i++)
            {
                Modelo.Vinculacion_MPP detalle = new Modelo.Vinculacion_MPP();
                detalle.CODEMPLEADO = ModeloExterno[i].CODEMPLEADO;
                detalle.NUMVINCULACION = ModeloExterno[i].NUMVINCULACION;
                detalle.FECHAINGRESONOMINA = ModeloExterno[i].FECHAINGRESONOMINA;
                detalle.FECHAINGRESOEMPRESA = ModeloExterno[i].FECHAINGRESOEMPRESA;
                detalle.CODVINCULACIONCATEGORIA = ModeloExterno[i].CODVINCULACIONCATEGORIA;
                detalle.CODVINCULACIONESTADO = ModeloExterno[i].CODVINCULACIONESTADO;
                detalle.CODVACACIONESMETODO = ModeloExterno[i].CODVACACIONESMETODO;
                detalle.CODCALENDARIO = ModeloExterno[i].CODCALENDARIO;
                detalle.NOMBRAMIENTOCODACTOADMIN = ModeloExterno[i].NOMBRAMIENTOCODACTOADMIN;
                detalle.NOMBRAMIENTOFECHA = ModeloExterno[i].NOMBRAMIENTOFECHA;
                detalle.NOMBRAMIENTONUMERO = ModeloExterno[i].NOMBRAMIENTONUMERO;
                detalle.POSESIONCODACTOADMINISTRATIVO = ModeloExterno[i].POSESIONCODACTOADMINISTRATIVO;
                detalle.POSESIONFECHA = ModeloExterno[i].POSESIONFECHA;
                detalle.POSESIONNUMERO = ModeloExterno[i].POSESIONNUMERO;
                detalle.CONTINUIDAD = ModeloExterno[i].CONTINUIDAD;
                detalle.CONTINUIDADEMPRESA = ModeloExterno[i].CONTINUIDADEMPRESA;
                detalle.CONTINUIDADFECHA = ModeloExterno[i].CONTINUIDADFECHA;
                detalle.RETIROFECHA = ModeloExterno[i].RETIROFECHA;
                detalle.RETIROFECHALIQ = ModeloExterno[i].RETIROFECHALIQ;
                detalle.RETIROCODACTOADMINISTRATIVO = ModeloExterno[i].RETIROCODACTOADMINISTRATIVO;
                detalle.RETIROFECHAACTOADMINISTRATIVO = ModeloExterno[i].RETIROFECHAACTOADMINISTRATIVO;
                detalle.RETIRONUMEROACTOADMINISTRATIVO = ModeloExterno[i].RETIRONUMEROACTOADMINISTRATIVO;
                detalle.CODCAUSARETIRO = ModeloExterno[i].CODCAUSARETIRO;
                detalle.FECHACREACION = ModeloExterno[i].FECHACREACION;
                detalle.USUARIO = ModeloExterno[i].USUARIO;
                detalle.DETORIGEN = ModeloExterno[i].DETORIGEN;
                detalle.DETORIGEN2 = ModeloExterno[i].DETORIGEN2;
                detalle.ORIGEN = origen;
                detalle.RETIROCONFIRMADO = ModeloExterno[i].RETIROCONFIRMADO;
                detalle.CODCONTINUIDADMOTIVO = ModeloExterno[i].CODCONTINUIDADMOTIVO;
                detalle.CODEMPRESACONTINUIDAD = ModeloExterno[i].CODEMPRESACONTINUIDAD;
                detalle.CODEMPRESATRASLADO = ModeloExterno[i].CODEMPRESATRASLADO;
                detalle.RETIRODESLIGAR = ModeloExterno[i].RETIRODESLIGAR;
                detalle.FECHAMODIFICACION = ModeloExterno[i].FECHAMODIFICACION;
                detalle.FECHAMONITOREO = ModeloExterno[i].FECHAMONITOREO;
                resultado.Add(detalle);
            }
            return resultado;
        }

        /// <summary>
        /// Follows the same pattern for detail rows: one copy per array element, with ORIGEN forced
        /// to the Portabilidad origin. Liquidation dates, encargo fields and occurrence codes are
        /// carried over unchanged.
        /// </summary>
        private List<EvbeLio.PP.Modelo.VinculacionDet_MPP> ConvertirModeloVinculacionDet(EvbeLio.PP.Proceso.WSPortabilidad.VinculacionDet_MPP[] ModeloExterno)
        {
            int origen = (int)EvbeLio.PP.Modelo.Enum.VinculacionEnum.Origen.Portabilidad;
            List<Modelo.VinculacionDet_MPP> resultado = new List<Modelo.VinculacionDet_MPP>();
            for (int i = 0; i < ModeloExterno.Length; i++)
            {
                Modelo.VinculacionDet_MPP detalle = new Modelo.VinculacionDet_MPP();
                detalle.CODEMPLEADO = ModeloExterno[i].CODEMPLEADO;
                detalle.VINCULACIONDET = ModeloExterno[i].VINCULACIONDET;
                detalle.NUMVINCULACION = ModeloExterno[i].NUMVINCULACION;
                detalle.FECHAINI = ModeloExterno[i].FECHAINI;
                detalle.FECHAFIN = ModeloExterno[i].FECHAFIN;
                detalle.CODESQUEMA = ModeloExterno[i].CODESQUEMA;
                detalle.CODCARGOEMPRESA = ModeloExterno[i].CODCARGOEMPRESA;
                detalle.CODNIVELCONTRATACION = ModeloExterno[i].CODNIVELCONTRATACION;
                detalle.CODFRECUENCIA = ModeloExterno[i].CODFRECUENCIA;
                detalle.CODDEDICACIONLABORAL = ModeloExterno[i].CODDEDICACIONLABORAL;
                detalle.CODCENTROCOSTO = ModeloExterno[i].CODCENTROCOSTO;
                detalle.BASICO = ModeloExterno[i].BASICO;
                detalle.CODTURNO = ModeloExterno[i].CODTURNO;
                detalle.CODSITUACIONLABORAL = ModeloExterno[i].CODSITUACIONLABORAL;
                detalle.CODENCARGO = ModeloExterno[i].CODENCARGO;
                detalle.BASICOENCARGO = ModeloExterno[i].BASICOENCARGO;
                detalle.CODGRUPORIESGO = ModeloExterno[i].CODGRUPORIESGO;
                detalle.CODSUCURSAL = ModeloExterno[i].CODSUCURSAL;
                detalle.CODDEPENDENCIA = ModeloExterno[i].CODDEPENDENCIA;
                detalle.MANEJAPUNTOS = ModeloExterno[i].MANEJAPUNTOS;
                detalle.CODVINCULACIONNOVEDAD = ModeloExterno[i].CODVINCULACIONNOVEDAD;
                detalle.CODAREA = ModeloExterno[i].CODAREA;
                detalle.CODCIUDADUBICACIONLABORAL = ModeloExterno[i].CODCIUDADUBICACIONLABORAL;
                detalle.TIPOREG = ModeloExterno[i].TIPOREG;
                detalle.REFNUMVINCULACION = ModeloExterno[i].REFNUMVINCULACION;
                detalle.REALVINCULACIONDET = ModeloExterno[i].REALVINCULACIONDET;
                detalle.REFVINCULACIONDET = ModeloExterno[i].REFVINCULACIONDET;
                detalle.CODAREAEDUCATIVA = ModeloExterno[i].CODAREAEDUCATIVA;
                detalle.CODNIVELEDUCACION = ModeloExterno[i].CODNIVELEDUCACION;
                detalle.CODNIVELDICTA = ModeloExterno[i].CODNIVELDICTA;
                detalle.CODVINCULACIONTIPO = ModeloExterno[i].CODVINCULACIONTIPO;
                detalle.OBS = ModeloExterno[i].OBS;
                detalle.CODACTOADMINISTRATIVO = ModeloExterno[i].CODACTOADMINISTRATIVO;
                detalle.FECHAACTOADMINISTRATIVO = ModeloExterno[i].FECHAACTOADMINISTRATIVO;
                detalle.NUMEROACTOADMINISTRATIVO = ModeloExterno[i].NUMEROACTOADMINISTRATIVO;
                detalle.FECHACREACION = ModeloExterno[i].FECHACREACION;
                detalle.USUARIO = ModeloExterno[i].USUARIO;
                detalle.HORASTRAB = ModeloExterno[i].HORASTRAB;
                detalle.CODAREAEDUCATIVATECNICA = ModeloExterno[i].CODAREAEDUCATIVATECNICA;
                detalle.ORIGEN = origen;
                detalle.DETORIGEN = ModeloExterno[i].DETORIGEN;
                detalle.DETORIGEN2 = ModeloExterno[i].DETORIGEN2;
                detalle.GRADO = ModeloExterno[i].GRADO;
                detalle.GRADOENCARGO = ModeloExterno[i].GRADOENCARGO;
                detalle.FECHAINILIQ = ModeloExterno[i].FECHAINILIQ;
                detalle.FECHAFINLIQ = ModeloExterno[i].FECHAFINLIQ;
                detalle.FECHALIQRETROACTIVO = ModeloExterno[i].FECHALIQRETROACTIVO;
                detalle.OTRAAREAEDUCATIVATECNICA = ModeloExterno[i].OTRAAREAEDUCATIVATECNICA;
                detalle.CODDEPENDENCIAENCARGO = ModeloExterno[i].CODDEPENDENCIAENCARGO;
                detalle.CODCENTROCOSTOENCARGO = ModeloExterno[i].CODCENTROCOSTOENCARGO;
                detalle.FECHAMODIFICACION = ModeloExterno[i].FECHAMODIFICACION;
                detalle.FECHAMONITOREO = ModeloExterno[i].FECHAMONITOREO;
                detalle.CODOCURRENCIA = ModeloExterno[i].CODOCURRENCIA;
                detalle.CODOCURRENCIAREF = ModeloExterno[i].CODOCURRENCIAREF;
                resultado.Add(detalle);
            }
            return resultado;
        }

        /// <summary>
        /// Fetches an employee's vinculaciones through PortabilidadBD.ObtenerVinculaciones. An
        /// empty result adds a Negocio message, and Validar then runs while the BD object is still
        /// open.
        /// </summary>
        public List<EvbeLio.PP.Modelo.Vinculacion_MPP> ObtenerVinculacionesAPortar(decimal CodEmpleado)
        {
            List<Modelo.Vinculacion_MPP> resultado = null;
            using (EvbeLio.PP.BD.PortabilidadBD BD = new BD.PortabilidadBD(Motor))
            {
                resultado = BD.ObtenerVinculaciones(CodEmpleado);
                if (resultado.Count <= 0)
                    Validacion.Agregar("No se encontraron vinculaciones para el empleado.", Tipo: EVROLIN.HG.Comun.ExcepcionTipo.Negocio);
                Validacion.Validar();
            }
            return resultado;
        }

        /// <summary>
        /// HTML-encodes any value for the report markup. Convert.ToString turns null into an empty
        /// string, and WebUtility.HtmlEncode escapes characters such as &lt; and &amp;, so a
        /// PROGRAMA like "I+D &amp; Tec" is written as "I+D &amp;amp; Tec".
        /// </summary>
        private static string CodificarHtml(object valor)
        {
            return WebUtility.HtmlEncode(Convert.ToString(valor));
        }
    }
}
