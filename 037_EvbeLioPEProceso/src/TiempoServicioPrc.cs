using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Configuration;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using FendaNo.Modelo.Particular.PE;
using VinculacionSeleccionada = FendaNo.Modelo.PE.TO.VinculacionSeleccionada_TO;
using Entidad_MH = EvbeLio.PP.Modelo.Entidad_MH;
using Conexion_MH = EvbeLio.HG.Modelo.Conexion_MH;
using HistoriaLaboral_MPE = FendaNo.Modelo.PE.TO.HistoriaLaboral_MPE_TO;

namespace EvbeLio.PE.Proceso
{
    /// <summary>
    /// Clase que implementa las reglas de negocio de Tiempo de Servicio
    /// </summary>
    public class TiempoServicioPrc : IDisposable
    {
        #region Private
        /// <summary>
        /// Objeto que contiene los datos de conexión
        /// </summary>
        Motor motor;

        /// <summary>
        /// Objeto que contiene las reglas comunes para el proceso de negocio prestaciones
        /// </summary>
        ClasesGeneralesPrc prcClasesGenerales;

        /// <summary>
        /// Objeto que contiene los métodos comunes para acceder a los datos de Tiempo de Servicio
        /// </summary>
        TiempoServicioBD bdTiempoServicio;
        #endregion

        #region Public
        /// <summary>
        /// Lista de las vinculaciones tabuladas
        /// </summary>
        public DataView VinculacionesTabla { get; set; }
        /// <summary>
        /// Valor que determina la existencia de la información de Tiempo de Servicio de una prestacion
        /// </summary>
        public bool Existe { get; set; }

        /// <summary>
        /// Tiempo de servicio &lt; Prestación
        /// </summary>
        public decimal CodPrestacionEconomica { get; set; }

        /// <summary>
        /// Tiempo de servicio
        /// </summary>
        public DateTime FechaCorte { get; set; }

        /// <summary>
        /// Tiempo de servicio
        /// </summary>
        public bool IsFechaCorteNull { get; set; }

        /// <summary>
        /// Tiempo de servicio
        /// </summary>
        public DateTime FechaIni { get; set; }

        /// <summary>
        /// Tiempo de servicio
        /// </summary>
        public DateTime FechaFin { get; set; }

        /// <summary>
        /// Tiempo de servicio
        /// </summary>
        public decimal TiempoTotal { get; set; }

        /// <summary>
        /// Tiempo de servicio
        /// </summary>
        public decimal TiempoAusencias { get; set; }

        /// <summary>
        /// Tiempo de servicio
        /// </summary>
        public decimal TiempoServicio { get; set; }

        /// <summary>
        /// Tiempo de servicio
        /// </summary>
        public decimal TotalSemanas { get; set; }

        /// <summary>
        /// Tiempo de servicio
        /// </summary>
        public decimal AjusteDias { get; set; }

        /// <summary>
        /// Tiempo de servicio
        /// </summary>
        public bool IsAjusteDiasNull { get; set; }

        /// <summary>
        /// Tiempo de servicio
        /// </summary>
        public string Observaciones { get; set; }

        /// <summary>
        /// Tiempo de servicio
        /// </summary>
        public bool IsObservacionesNull { get; set; }

        /// <summary>
        /// Lista de vinculaciones
        /// </summary>
        public List<decimal> Vinculaciones { get; set; }
        #endregion

        /// <summary>
        /// Constructor de clase
        /// </summary>
        /// <param name="motor">Objeto que contiene los datos de conexión</param>
        public TiempoServicioPrc(Motor motor)
        {
            // Every helper gets the same Motor instance that the transaction methods below use.
            this.motor = motor;
            this.prcClasesGenerales = new ClasesGeneralesPrc(motor);
            this.bdTiempoServicio = new TiempoServicioBD(motor);
        }

        /// <summary>
        /// Procedimiento para seleccionar la información de Tiempo de servicio de una prestación
        /// </summary>
        /// <param name="codPrestacionEconomica">Identificador de la prestación</param>
        public void Seleccionar(decimal codPrestacionEconomica)
        {
            // Seleccionar la información de Tiempo de servicio
            this.bdTiempoServicio.Seleccionar(codPrestacionEconomica, true);
            this.Vinculaciones = new List<decimal>();

            TiempoServicioDs.TiempoServicio_TPEDataTable dt = (TiempoServicioDs.TiempoServicio_TPEDataTable)this.bdTiempoServicio.DataSource;

            // Only exactly one stored row counts as existing. Zero rows or several rows set Existe
            // to false and leave the other properties as they were, except Vinculaciones, which is
            // already reset to empty.
            if (dt.Rows.Count == 1)
            {
                TiempoServicioDs.TiempoServicio_TPERow dr = (TiempoServicioDs.TiempoServicio_TPERow)dt.Rows[0];
                this.CodPrestacionEconomica = dr.CodPrestacionEconomica;
                // FechaCorte, AjusteDias and Observaciones are assigned only when not null. When
                // the matching Is...Null flag is true, the property keeps its earlier value, so
                // read the flag first.
                this.IsFechaCorteNull = dr.IsFechaCorteNull();
                if (!this.IsFechaCorteNull)
                    this.FechaCorte = dr.FechaCorte;
                this.FechaIni = dr.FechaIni;
                this.FechaFin = dr.FechaFin;
                this.TiempoTotal = dr.TiempoTotal;
                this.TiempoAusencias = dr.TiempoAusencias;
                this.TiempoServicio = dr.TiempoServicio;
                this.TotalSemanas = dr.TotalSemanas;
                this.IsAjusteDiasNull = dr.IsAjusteDiasNull();
                if (!this.IsAjusteDiasNull)
                    this.AjusteDias = dr.AjusteDias;
                this.IsObservacionesNull = dr.IsObservacionesNull();
                if (!this.IsObservacionesNull)
                    this.Observaciones = dr.Observaciones;

                this.Vinculaciones = this.bdTiempoServicio.ObtenerListaVinculaciones(codPrestacionEconomica);
                this.Existe = true;
            }
            else
            {
                this.Existe = false;
            }
        }

        /// <summary>
        /// Procedimiento para insertar la información de tiempo de servicio y sus vinculaciones
        /// </summary>
        /// <param name="codPrestacionEconomica">Identificador de la prestación</param>
        /// <param name="fechaCorte">Fecha de corte</param>
        /// <param name="tiempoTotal">Tiempo total</param>
        /// <param name="tiempoAusencias">Tiempo de ausencias</param>
        /// <param name="tiempoServicio">Tiempo de servicio</param>
        /// <param name="totalSemanas">Totar de semanas</param>
        /// <param name="ajusteDias">Ajuste en días</param>
        /// <param name="observaciones">Observaciones</param>
        /// <param name="vinculacionesSeleccionadas">Lista de vinculaciones</param>
        /// <param name="edad"></param>
        /// <param name="fechaStatus"></param>
        public void Insertar(decimal codPrestacionEconomica, string fechaCorte, decimal tiempoTotal, decimal tiempoAusencias, decimal tiempoServicio, decimal totalSemanas, string ajusteDias, string observaciones, List<VinculacionSeleccionada> vinculacionesSeleccionadas,string edad, string fechaStatus)  
        {
            // Validar el permiso
            PrestacionEconomicaPrc.ValidarPermiso(this.motor, "GestionarPrestacion", "I");

            // Convertir los parámetros de fechaCorte y ajusteDias cuando son opcionales y queden en blanco
            object oFechaCorte = DBNull.Value;
            // A cut-off date that is not valid, an adjustment that is not numeric, or empty
            // observations are stored as DBNull.
            if (Validar.EsFecha(fechaCorte))
                oFechaCorte = Fecha.ParseFecha(fechaCorte);
            object oAjusteDias = DBNull.Value;
            if (Validar.EsNumero(ajusteDias))
                oAjusteDias = Convert.ToDecimal(ajusteDias);
            object oObservaciones = DBNull.Value;
            if (!String.IsNullOrEmpty(observaciones))
                oObservaciones = observaciones;

            // Fecha de inicio y final de tiempo de servicio
            DateTime fechaIni = vinculacionesSeleccionadas.Min(x => x.FechaIni);
            DateTime fechaFin = vinculacionesSeleccionadas.Max(x => x.FechaFin);
            
            //actualizar la edad de solicitud y el status del empleado
            SolicitarPrestacionPrc solicitarPrc = new SolicitarPrestacionPrc(this.motor);

            // The time-of-service rows and the request's management data are saved in one
            // transaction, so a failure in either one rolls back both.
            try
            {
                // Iniciar la transaccion
                this.motor.BeginTransaction();


                // Insertar la información del Tiempo de servicio y sus vinculaciones
                this.bdTiempoServicio.Insertar(codPrestacionEconomica, oFechaCorte, fechaIni, fechaFin, tiempoTotal, tiempoAusencias, tiempoServicio, totalSemanas, oAjusteDias, oObservaciones, vinculacionesSeleccionadas);

                solicitarPrc.ActualizarInformacionGestion(codPrestacionEconomica, edad, fechaStatus);

                // Terminar la transacción existosamente
                this.motor.CommitTransaction();
            }
            catch
            {
                // Reversar la transacción entrante cuando hay error en la transacción
                if (this.motor.TransaccionActiva)
                    this.motor.RollbackTransaction();
                solicitarPrc.Dispose();
                solicitarPrc = null;
                throw;
            }
        }

        /// <summary>
        /// Procedimiento para actualizar la información de tiempo de servicio y sus vinculaciones
        /// </summary>
        /// <param name="codPrestacionEconomica">Identificador de la prestación</param>
        /// <param name="fechaCorte">Fecha de corte</param>
        /// <param name="tiempoTotal">Tiempo total</param>
        /// <param name="tiempoAusencias">Tiempo de ausencias</param>
        /// <param name="tiempoServicio">Tiempo de servicio</param>
        /// <param name="totalSemanas">Totar de semanas</param>
        /// <param name="ajusteDias">Ajuste en días</param>
        /// <param name="observaciones">Observaciones</param>
        /// <param name="vinculacionesSeleccionadas">Lista de vinculaciones</param>
        /// <param name="edad"></param>
        /// <param name="fechaStatus"></param>
        public void Actualizar(decimal codPrestacionEconomica, string fechaCorte, decimal tiempoTotal, decimal tiempoAusencias, decimal tiempoServicio, decimal totalSemanas, string ajusteDias, string observaciones, List<VinculacionSeleccionada> vinculacionesSeleccionadas,string edad,string fechaStatus)
        {
            // Validar el permiso
            PrestacionEconomicaPrc.ValidarPermiso(this.motor, "GestionarPrestacion", "U");

            // Convertir los parámetros de fechaCorte y ajusteDias cuando son opcionales y queden en blanco
            object oFechaCorte = DBNull.Value;
            // Same conversion rules as in Insertar: values that are not valid, or are empty, are
            // stored as DBNull.
            if (Validar.EsFecha(fechaCorte))
                oFechaCorte = Fecha.ParseFecha(fechaCorte);
            object oAjusteDias = DBNull.Value;
            if (Validar.EsNumero(ajusteDias))
                oAjusteDias = Convert.ToDecimal(ajusteDias);
            object oObservaciones = DBNull.Value;
            if (!String.IsNullOrEmpty(observaciones))
                oObservaciones = observaciones;

            // Fecha de inicio y final de tiempo de servicio
            DateTime fechaIni = vinculacionesSeleccionadas.Min(x => x.FechaIni);
            DateTime fechaFin = vinculacionesSeleccionadas.Max(x => x.FechaFin);

            SolicitarPrestacionPrc solicitarPrc = new SolicitarPrestacionPrc(this.motor);

            // Update and management data are saved in one transaction, so a failure rolls back
            // both.
            try
            {
                // Iniciar la transaccion
                this.motor.BeginTransaction();


                // Actualizar la información del Tiempo de servicio y sus vinculaciones
                this.bdTiempoServicio.Actualizar(codPrestacionEconomica, oFechaCorte, fechaIni, fechaFin, tiempoTotal, tiempoAusencias, tiempoServicio, totalSemanas, oAjusteDias, oObservaciones, vinculacionesSeleccionadas);


                solicitarPrc.ActualizarInformacionGestion(codPrestacionEconomica, edad, fechaStatus);

                // Terminar la transacción existosamente
                this.motor.CommitTransaction();
            }
            catch
            {
                // Reversar la transacción entrante cuando hay error en la transacción
                if (this.motor.TransaccionActiva)
                    this.motor.RollbackTransaction();
                solicitarPrc.Dispose();
                solicitarPrc = null;
                throw;
            }
        }

        /// <summary>
        /// Procedimiento para cargar las vinculaciones y la tabulación para tiempo de servicio
        /// </summary>
        /// <param name="codPrestacionEconomica">Identificador de la prestación</param>
        /// <param name="fechaCorte">Fecha de corte del trámite</param>
        public void CargarVinculaciones(decimal codPrestacionEconomica, string fechaCorte)
        {
            using (SolicitarPrestacionPrc solicitarPrc = new SolicitarPrestacionPrc(this.motor))
            {
                solicitarPrc.Seleccionar(codPrestacionEconomica);
                if (solicitarPrc.Existe)
                {
                    string fechaIngresoEmpresa = prcClasesGenerales.Configuracion(Config.TiempoServicioCampoFechaIngreso, "fechaingresoempresa");
                    decimal tipoTSPrestacion = this.bdTiempoServicio.ObtenerMetodoTiempoServicio(solicitarPrc.CodTipoPrestacion);
                    decimal codVinculacionActiva = this.bdTiempoServicio.ObtenerVinculacionActiva(solicitarPrc.CodEmpleado);
                    string vinculacionInactivaPrestacion = "Para este tipo de prestación no puede tener vinculaciones activas (TipoReg = 2).";
                    // The match is made on the decimal's text, so only values that print exactly
                    // as "1" to "4" select a branch. Any other value leaves VinculacionesTabla as
                    // it was before the call.
                    switch (tipoTSPrestacion.ToString())
                    {
                        case "1": // El empleado no debe estar vinculado, pero sus vinculaciones deben ser continuas.
                            // ObtenerVinculacionActiva returns -1 when the employee has no active
                            // vinculación. Any other value means one exists.
                            if (!codVinculacionActiva.Equals(decimal.MinusOne))
                                throw new ApplicationException(vinculacionInactivaPrestacion);

                            this.bdTiempoServicio.CargarVinculaciones(solicitarPrc.CodEmpleado, fechaIngresoEmpresa, true);
                            this.VinculacionesTabla = this.bdTiempoServicio.DataSourceVinculaciones.DefaultView;
                            break;
                        case "2": // El empleado puede o no tener vinculaciones con retiro.
                            {
                                this.bdTiempoServicio.CargarVinculaciones(solicitarPrc.CodEmpleado, fechaIngresoEmpresa, true);

                                // Ordenar las vinculaciones descendentemente por la fecha de ingreso
                                EnumerableRowCollection<DataRow> enumerableRows = this.bdTiempoServicio.DataSourceVinculaciones.AsEnumerable().OrderByDescending(rows => rows["FechaIngreso"]);

                                // Obtener las vinculaciones mientras sea continua
                                if (enumerableRows.Count() > 0)
                                {
                                    bool vinculacionOrigen = false;
                                    // Goes from newest to oldest. Among rows with origin "V", the
                                    // first row marked Continuidad "N" is kept, and every older
                                    // "V" row after it is removed from the source table. Rows of
                                    // any other origin are never removed.
                                    foreach (DataRow rows in enumerableRows)
                                    {
                                        // Para el origen de las vinculaciones viejas se deben obtener las vinculaciones continuas.
                                        if (rows["Origen"].Equals("V"))
                                        {
                                            if (vinculacionOrigen)
                                                this.bdTiempoServicio.DataSourceVinculaciones.Rows.Remove(rows);
                                            else
                                            if (rows["Continuidad"].Equals("N"))
                                                vinculacionOrigen = true;
                                        }
                                    }
                                    this.VinculacionesTabla = this.bdTiempoServicio.DataSourceVinculaciones.DefaultView;
                                }
                                else
                                    throw new ApplicationException("Para este tipo de prestación debe tener por lo menos una vinculación con retiro.");
                                break;
                            }
                        case "3": // El empleado puede o no tener vinculaciones, pero debe estar vinculado actualmente.
                            if (codVinculacionActiva.Equals(decimal.MinusOne))
                                throw new ApplicationException("Para este tipo de prestación debe tener una vinculación activa (TipoReg = 2).");

                            this.bdTiempoServicio.CargarVinculaciones(solicitarPrc.CodEmpleado, fechaIngresoEmpresa, false);

                            // Actualizar la tabulación
                            EnumerableRowCollection<DataRow> enumerableRows1 = this.bdTiempoServicio.DataSourceVinculaciones.AsEnumerable().Select(rows => rows);
                            // CopyToDataTable builds a separate table, so the end-date fill below
                            // changes that copy and not DataSourceVinculaciones. It also throws
                            // when there are no rows.
                            VinculacionesTabla = enumerableRows1.CopyToDataTable().DefaultView;
                            break;
                        case "4": // El empleado puede o no tener vinculaciones activas
                            this.bdTiempoServicio.CargarVinculaciones(solicitarPrc.CodEmpleado, fechaIngresoEmpresa, false);
                            this.VinculacionesTabla = this.bdTiempoServicio.DataSourceVinculaciones.DefaultView;
                            break;
                    }

                    // After the ascending sort, the last row is the vinculación that started
                    // latest. Only that row gets an end date filled in.
                    VinculacionesTabla.Sort = "FechaIngreso";
                    if (VinculacionesTabla[VinculacionesTabla.Count - 1]["FechaRetiro"] == DBNull.Value)
                    {
                        // The end date is taken in order of preference: the request's status date,
                        // then a valid cut-off date, then the request date.
                        if (!solicitarPrc.IsFechaStatusNull)
                            VinculacionesTabla[VinculacionesTabla.Count - 1]["FechaRetiro"] = solicitarPrc.FechaStatus;
                        else
                        {
                            if (Validar.EsFecha(fechaCorte))
                                VinculacionesTabla[VinculacionesTabla.Count - 1]["FechaRetiro"] = Fecha.ParseFecha(fechaCorte);
                            else
                                VinculacionesTabla[VinculacionesTabla.Count - 1]["FechaRetiro"] = solicitarPrc.FechaSolicitud;
                        }

                    }

                }
                else
                {
                    throw new ApplicationException(String.Format("No se encuentra informacion de la prestación con identificador {0}", codPrestacionEconomica));
                }

            }
        }



        /// <summary>
        /// Procedimiento cargar las vinculaciones para tiempo de servicio guardadas previamente
        /// </summary>
        /// <param name="codPrestacionEconomica">Identificador de la prestación</param>
        public List<TiempoVinculacion> CargarVinculacionesGuardadas(decimal codPrestacionEconomica)
        {
            //cargar las vinculaciones del tiempo de servicio
            var vinculacionesGuardadasLista = this.bdTiempoServicio.ObtenerVinculacionesGuardadas(codPrestacionEconomica);

            List<Entidad_MH> entidades;
            using (ProcesoPrestacionPrc procesoPrestacionPrc = new ProcesoPrestacionPrc(this.motor))
            {
                // Entity names are resolved against the full entity list, not only the current
                // entity.
                entidades = procesoPrestacionPrc.CargarEntidades();
            }

            //mapear resultados lista
            List<TiempoVinculacion> vinculos = vinculacionesGuardadasLista.Select(x => new TiempoVinculacion()
            {
                NUMVINCULACION = x.NumVinculacion,
                FECHAINGRESO = x.FechaIni,
                FECHARETIRO = x.FechaFin,
                NOMBRAMIENTOFECHA = (DateTime?)x.NombramientoFecha,
                NOMBRAMIENTONUMERO = (string)x.NombramientoNumero,
                POSESIONFECHA = (DateTime?)x.PosesionFecha,
                POSESIONNUMERO = (string)x.PosesionNumero,
                ORIGEN = x.Origen,
                CODENTIDAD = x.CodEntidad,
                ENTIDAD = entidades.FirstOrDefault(y => y.CODENTIDAD == x.CodEntidad).NOMBRECORTE
            }).ToList();

            return vinculos;
        }

        /// <summary>
        /// Procedimiento cargar las vinculaciones por entidad
        /// </summary>
        /// <param name="codPrestacionEconomica">Identificador de la prestación</param>
        public List<TiempoVinculacion> CargarVinculacionesXEntidad(decimal codPrestacionEconomica)
        {
            bool cargarVinculacionesInactivas = false;
            decimal codEmpleado;
            DateTime fechaFin;
            bool cargarVinculacionesActivas;

            using (PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(motor))
            using (ProcesoPrestacionPrc procesoPrestacionPrc = new ProcesoPrestacionPrc(motor))
            {
                // Cargar la prestacion
                var prestacion = prestacionEconomicaPrc.Seleccionar(codPrestacionEconomica);
                codEmpleado = prestacion.CODEMPLEADO;
                // Benefit types 5 and 7 load inactive (retired) periods from every entity and from
                // the remote service. All other types load only active periods of the current
                // entity.
                if (prestacion.CODTIPOPRESTACION == 5 || prestacion.CODTIPOPRESTACION == 7)
                {
                    cargarVinculacionesInactivas = true;
                }
                using (ValidacionInformacionPrc validacionInformacionPrc = new ValidacionInformacionPrc(motor))
                {
                    fechaFin = prestacion.FECHAFIN ?? validacionInformacionPrc.CargarFechaFinPrestacion(codPrestacionEconomica, motor);
                }
            }
            // This value is passed as soloEntidadActual, so types that load active periods query
            // only the current entity's connection.
            cargarVinculacionesActivas = !cargarVinculacionesInactivas;

            // Cargar las vinculaciones de la entidad local
            var listVinculosLocal = CargarVinculacionesXEntidadLocal(codPrestacionEconomica, codEmpleado, cargarVinculacionesInactivas, fechaFin, cargarVinculacionesActivas);

            //logica para consultar conexiones
            if (cargarVinculacionesInactivas)
            {
                using (PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(motor))
                {
                    //Consultar la entidad marcada con usar API = S
                    var entidad = prestacionEconomicaPrc.SeleccionarEntidadLista().FirstOrDefault(x => x.USARAPI == "S");

                    //si existe la entidad y tiene la marca consultar la conexión
                    if (entidad != null)
                    {
                        var conexion = prestacionEconomicaPrc.SeleccionarConexion(entidad.CODCONEXION);

                        //si existe la conexión consultar la url
                        if (conexion != null)
                        {
                            // The service address comes from the appSettings key
                            // "UriTiempoVinculacion".
                            string url = ConfigurationManager.AppSettings["UriTiempoVinculacion"];

                            var solicitudTvCarga = new CargarTiempoVinculacionRequest
                            {
                                CodPrestacionEconomica = codPrestacionEconomica,
                                CodEmpleado = codEmpleado,
                                CargarVinculacionesInactivas = cargarVinculacionesInactivas,
                                FechaFin = fechaFin
                            };

                            var listaVinculosExt = prestacionEconomicaPrc.ClienteHttpPrestaciones<List<TiempoVinculacion>, CargarTiempoVinculacionRequest>(url, solicitudTvCarga, conexion);

                            //si el resultado es diferente de nullo y lista es mayor que 0 agregar a la lista inicial
                            if (listaVinculosExt != null && listaVinculosExt.Any())
                                listVinculosLocal.AddRange(listaVinculosExt);
                        }
                    }
                }
            }

            //obtener la lista ordenada
            var listaVinculoDtResult = listVinculosLocal.OrderBy(x => x.FECHAINGRESO).ToList();
            return listaVinculoDtResult;
        }

        /// <summary>
        /// Procedimiento cargar las vinculaciones por entidad local
        /// </summary>
        /// <param name="codPrestacionEconomica">Identificador de la prestación</param>
        /// <param name="codEmpleado">Identificador d empleado</param>
        /// <param name="cargarVinculacionesInactivas">Cargar vinculaciones inactivas</param>
        /// <param name="fechaFin">Fecha fin</param>
        /// <param name="soloEntidadActual">Entidad actual</param>
        public List<TiempoVinculacion> CargarVinculacionesXEntidadLocal(decimal codPrestacionEconomica, decimal codEmpleado, bool cargarVinculacionesInactivas, DateTime fechaFin, bool soloEntidadActual = false)
        {
            var listaVinculosResultLocal = new List<TiempoVinculacion>();
            List<Entidad_MH> entidades;
            List<Conexion_MH> conexiones;
            const string llave = "LLAVE_ENCRIPTACION_PLACEHOLDER";

            using (ProcesoPrestacionPrc procesoPrestacionPrc = new ProcesoPrestacionPrc(motor))
            {
                //cargar la entidad y la conexión
                entidades = procesoPrestacionPrc.CargarEntidades();
                conexiones = procesoPrestacionPrc.CargarConexiones();
            }

            //filtrar entidad solo si es la actual
            if (soloEntidadActual)
                entidades = entidades.Where(x => x.CODCONEXION == motor.Certificado.Entidad).ToList();

            string ausenciasSituaciones;
            using (var bdPrestacion = new PrestacionEconomicaBD(motor))
            {
                // When the setting returns null, "0" is passed as the absence situation filter.
                ausenciasSituaciones = bdPrestacion.ObtenerConfiguracion(6013) ?? "0";
            }

            //configurar la lista para consultar los tiempos en cada entidad local
            foreach (var entidad in entidades.Where(x => x.USARAPI != "S"))
            {
                var conexionMh = conexiones.FirstOrDefault(x => x.CODCONEXION == entidad.CODCONEXION && x.ACTIVA == "S");

                //si la conexion es nula pasar por alto
                if (conexionMh == null)
                    continue;

                string usuario = conexionMh.USUARIOBD;
                string clave = SeguridadBD.Desencriptar(conexionMh.CLAVEBD, llave);
                string cadenaConexion = conexionMh.CADENACONEXION;
                int tipoBd = Convert.ToInt32(conexionMh.TIPOBD);
                int proveedorBd = Convert.ToInt32(conexionMh.PROVEEDORBD);

                //consultar vinculaciones locales
                Certificado certificadoExt = new Certificado(usuario, clave, cadenaConexion, (EnumProveedorBD)proveedorBd, (EnumTipoBD)tipoBd, conexionMh.CODCONEXION, string.Empty, string.Empty, string.Empty, decimal.One);
                // Each entity gets its own Motor built from the stored connection data. The
                // current user's name is copied onto it.
                Motor motorExt = new Motor(certificadoExt);
                motorExt.Certificado.Usuario = this.motor.Certificado.Usuario;

                List<TiempoVinculacion> listaVinculosDtLocalExt;
                using (var bdPrestacion = new PrestacionEconomicaBD(motorExt))
                {
                    listaVinculosDtLocalExt = bdPrestacion.CargarTiempoVinculacion(codEmpleado, entidad.CODENTIDAD, cargarVinculacionesInactivas, codPrestacionEconomica, fechaFin);
                    foreach (var vinculo in listaVinculosDtLocalExt)
                    {
                        vinculo.CODENTIDAD = entidad.CODENTIDAD;
                        vinculo.ENTIDAD = entidad.NOMBRECORTE;
                        // A period with no end date is treated as running to fechaFin, and DIAS is
                        // measured to that date.
                        vinculo.FECHARETIRO = vinculo.FECHARETIRO ?? fechaFin;
                        vinculo.DIAS = Fecha.DiferenciaDias(vinculo.FECHAINGRESO, vinculo.FECHARETIRO.Value);

                        var listaAusenciasDtExt = bdPrestacion.CargarVinculacionDetAusencia(vinculo.NUMVINCULACION, vinculo.FECHAINGRESO, vinculo.FECHARETIRO.Value, ausenciasSituaciones);

                        if(listaAusenciasDtExt != null && listaAusenciasDtExt.Any())
                        {
                            // An absence with no end date runs to fechaFin. When no absences are
                            // found, DIASAUSENCIAS keeps whatever value came back from the query.
                            vinculo.DIASAUSENCIAS = listaAusenciasDtExt.Sum(x => Fecha.DiferenciaDias(x.FECHAINI, x.FECHAFIN.GetValueOrDefault(fechaFin)));
                        }
                    }
                }

                //adicionar elementos a la lista inicial
                if (listaVinculosDtLocalExt != null && listaVinculosDtLocalExt.Any())
                    listaVinculosResultLocal.AddRange(listaVinculosDtLocalExt);
            }

            return listaVinculosResultLocal;
        }

        /// <summary>
        /// Procedimiento cargar las vinculaciones por entidad en HL
        /// </summary>
        /// <param name="codPrestacionEconomica">Identificador de la prestación</param>
        public List<TiempoVinculacion> CargarVinculacionesXEntidadHL(decimal codPrestacionEconomica)
        {
            using (PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(motor))
            using (ProcesoPrestacionPrc procesoPrestacionPrc = new ProcesoPrestacionPrc(motor))
            {
                bool cargarVinculacionesInactivas = false;
                // Cargar la prestacion
                var prestacion = prestacionEconomicaPrc.Seleccionar(codPrestacionEconomica);
                if (prestacion.CODTIPOPRESTACION == 5 || prestacion.CODTIPOPRESTACION == 7)
                {
                    cargarVinculacionesInactivas = true;
                }

                DateTime fechaFin;
                using (ValidacionInformacionPrc validacionInformacionPrc = new ValidacionInformacionPrc(motor))
                {
                    fechaFin = prestacion.FECHAFIN ?? validacionInformacionPrc.CargarFechaFinPrestacion(codPrestacionEconomica, motor);
                }

                List<TiempoVinculacion> listaVinculosDt = null;
                var reprocesarHistoriaLaboral = false;
                // The first failure of any kind triggers one reload of the employment history,
                // then a second query. A second failure is not caught and reaches the caller.
                try
                {
                    listaVinculosDt = CargarVinculacionesXEntidadHL(prestacionEconomicaPrc, codPrestacionEconomica, cargarVinculacionesInactivas, fechaFin);
                }
                catch
                {
                    // Esperamos a que la historia laboral se recargue y volvemos a consultar. Esto no se realiza en un transaccion
                    reprocesarHistoriaLaboral = true;
                }
                if (reprocesarHistoriaLaboral)
                {
                    // Se recarga información de Historia laboral
                    using (ValidacionInformacionPrc validacionInformacionPrc = new ValidacionInformacionPrc(motor))
                    {
                        validacionInformacionPrc.RecargarHistoria(codPrestacionEconomica);
                    }
                    listaVinculosDt = CargarVinculacionesXEntidadHL(prestacionEconomicaPrc, codPrestacionEconomica, cargarVinculacionesInactivas, fechaFin);
                }

                //obtener la tabulación
                var listaVinculoDtResult = listaVinculosDt.OrderBy(x => x.FECHAINGRESO).ToList();
                return listaVinculoDtResult;
            }
        }

        /// <summary>
        /// Procedimiento cargar las vinculaciones por entidad
        /// </summary>
        /// <param name="codPrestacionEconomica">Identificador de la prestación</param>
        public List<TiempoVinculacion> CargarVinculacionesXEntidadHL(PrestacionEconomicaPrc prestacionEconomicaPrc, decimal codPrestacionEconomica, bool cargarVinculacionesInactivas, DateTime fechaFin)
        {
            using (ProcesoPrestacionPrc procesoPrestacionPrc = new ProcesoPrestacionPrc(motor))
            {
                //cargar la entidad 
                var entidades = procesoPrestacionPrc.CargarEntidades();
                var listaVinculosResult = new List<TiempoVinculacion>();

                // Cargar las vinculaciones del empleado
                var listaHistoriaLaboral = prestacionEconomicaPrc.SeleccionarHistoriaLaboral(codPrestacionEconomica);

                if (listaHistoriaLaboral == null)
                    throw new ApplicationException("No fue posible cargar la información de historia laboral asociada a la prestación");


                if (cargarVinculacionesInactivas)
                {
                    // The lookup below needs the entries before filtering, because the next line
                    // keeps only retirement entries.
                    var tempListaHistoriaLaboral = prestacionEconomicaPrc.SeleccionarHistoriaLaboral(codPrestacionEconomica);
                    // Keeps retirement entries that end on or before fechaFin. A filtered list can
                    // be empty, and an empty list does not raise the error at the check after this
                    // block.
                    listaHistoriaLaboral = listaHistoriaLaboral.Where(x => x.EsNovedadRetiro && x.FECHAFIN <= fechaFin).ToList();

                    foreach (var item in listaHistoriaLaboral)
                    {
                        // Each retirement takes its start date and absences from the "Vinculacion"
                        // entry with the same NUMVINCULACION and CODENTIDAD. Without a match both
                        // become null.
                        var tempRegistroHL = tempListaHistoriaLaboral.FirstOrDefault(x => x.NUMVINCULACION == item.NUMVINCULACION && x.CODENTIDAD == item.CODENTIDAD && x.NOVEDAD == "Vinculacion");
                        item.FECHAINI = tempRegistroHL?.FECHAINI;
                        item.DIASAUSENCIAS = tempRegistroHL?.DIASAUSENCIAS;
                    }
                }
                else
                {
                    // Obtener el ultimo registro de vinculaciones activo
                    var ultimoRegistroHL = listaHistoriaLaboral.Where(x => x.ESNOVEDADVINCULACION == "S" && !x.EsNovedadRetiro && x.FECHAINI <= fechaFin)
                                                                .OrderBy(x => x.FECHAINI).LastOrDefault();
                    listaHistoriaLaboral = ultimoRegistroHL != null ? new List<HistoriaLaboral_MPE> { ultimoRegistroHL } : null;
                }

                if (listaHistoriaLaboral == null)
                    throw new ApplicationException("No fue posible cargar la información de historia laboral asociada a la prestación con corte al " + fechaFin.ToShortDateString());

                foreach (var vinculacion in listaHistoriaLaboral)
                {
                    var vinculos = new TiempoVinculacion
                    {
                        NUMVINCULACION = vinculacion.NUMVINCULACION ?? 0,
                        FECHAINGRESO = vinculacion.FECHAINI ?? fechaFin,
                        FECHARETIRO = vinculacion.FECHAFIN ?? fechaFin,
                        NOMBRAMIENTOFECHA = vinculacion.FECHAACTOADMINISTRATIVO,
                        NOMBRAMIENTONUMERO = vinculacion.NUMEROACTOADMINISTRATIVO,
                        POSESIONFECHA = vinculacion.POSESIONFECHA,
                        POSESIONNUMERO = vinculacion.POSESIONNUMERO,
                        ORIGEN = "V",
                        CODENTIDAD = vinculacion.CODENTIDAD,
                        DIASAUSENCIAS = vinculacion.DIASAUSENCIAS
                    };
                    // An unknown entity gets an empty name instead of stopping the load.
                    vinculos.ENTIDAD = entidades.FirstOrDefault(y => y.CODENTIDAD == vinculos.CODENTIDAD)?.ENTIDAD ?? "";
                    vinculos.DIAS = Fecha.DiferenciaDias(vinculos.FECHAINGRESO, vinculos.FECHARETIRO.Value);
                    listaVinculosResult.Add(vinculos);
                }

                return listaVinculosResult;
            }
        }

        /// <summary>
        /// Convertir una lista en DataTable
        /// </summary>
        /// <param name="data">Lista</param>
        public DataTable ListaADataTable(List<TiempoVinculacion> data)
        {
            // Columns follow the public properties of TiempoVinculacion. Nullable types are
            // unwrapped because DataColumn does not accept Nullable<T>.
            var properties = TypeDescriptor.GetProperties(typeof(TiempoVinculacion));
            var dataTable = new DataTable();
            foreach (PropertyDescriptor prop in properties)
                dataTable.Columns.Add(prop.Name, Nullable.GetUnderlyingType(prop.PropertyType) ?? prop.PropertyType);
            foreach (TiempoVinculacion vinculo in data)
            {
                var row = dataTable.NewRow();
                foreach (PropertyDescriptor prop in properties)
                    row[prop.Name] = prop.GetValue(vinculo) ?? DBNull.Value;
                dataTable.Rows.Add(row);
            }
            return dataTable;
        }

        /// <summary>
        /// Procedimiento para calcular el Tiempo Total de Servicio, Tiempo de ausencias y Tiempo de servicio de la prestación
        /// </summary>
        /// <param name="vinculacionesSeleccionadas">Lista de vinculaciones seleccionadas</param>
        /// <param name="fechaCorte">Fecha de corte</param>
        /// <param name="diasAjuste">Dias de ajuste</param>
        /// <param name="tiempoTotal">Tiempo total de servicio</param>
        /// <param name="tiempoAusencias">Total de ausencias similares a vacaciones para los conceptos seleccionados en Configuración de Prestaciones</param>
        /// <param name="tiempoServicio">Tiempo total de servicio menos las ausencias similares a vacaciones mas el ajuste de días</param>
        public void CalcularTiempos(List<VinculacionSeleccionada> vinculacionesSeleccionadas, string fechaCorte, string diasAjuste, ref decimal tiempoTotal, ref decimal tiempoAusencias, ref decimal tiempoServicio)
        {
            // Totals are added up as whole days. The results are written to the ref parameters
            // only after the loop finishes.
            int tiempoTotalAux = 0;
            int tiempoAusenciasAux = 0;
            DateTime fechaFinAusencia;

            // Obtener la configuración de las ausencias similares a vacaciones
            string codSituacionesAusenciasSimilaresVacaciones = prcClasesGenerales.Configuracion(Config.SituacionesLaboralesAusencias, "0");

            // Calcular el Tiempo total de servicio
            foreach (var item in vinculacionesSeleccionadas)
            {
                // Cuando es de origen viejo se deben obtener las ausencias similares a vacaciones
                if (item.Origen == "V")
                {
                    this.bdTiempoServicio.CargarFechasVinculacionDet(item.NumVinculacion, codSituacionesAusenciasSimilaresVacaciones);

                    foreach (DataRow rows in this.bdTiempoServicio.DataSourceFechasVinculacionDet.Rows)
                    {
                        // An absence with no end date runs to the end of its vinculación.
                        if (!rows.IsNull("FechaFin"))
                            fechaFinAusencia = (DateTime)rows["FechaFin"];
                        else
                            fechaFinAusencia = item.FechaFin;

                        tiempoAusenciasAux += Fecha.DiferenciaDias((DateTime)rows["FechaIni"], fechaFinAusencia);
                    }
                }

                tiempoTotalAux += Fecha.DiferenciaDias(item.FechaIni, item.FechaFin);

                // Cuando el final de la vinculación es 31/12/dddd aumente un día
                if (item.FechaFin.Month == 12 && item.FechaFin.Day == 31)
                    tiempoTotalAux += 1;
            }

            tiempoTotal = tiempoTotalAux;
            tiempoAusencias = tiempoAusenciasAux;
            tiempoServicio = tiempoTotalAux - tiempoAusenciasAux;

            // Si se elige la opción de ajuste se suman los días
            if (Validar.EsNumero(diasAjuste))
                tiempoServicio += Convert.ToDecimal(diasAjuste);
        }

        /// <summary>
        /// Procedimiento de llamado al método que retorna la lista Historial Laboral
        /// </summary>
        /// <param name="codPrestacionEconomica">Identificador de la prestación</param>
        public List<HistoriaLaboral> SeleccionarHistorial(decimal codPrestacionEconomica)
        {
            List<HistoriaLaboral> historiaLaboralResult = new List<HistoriaLaboral>();
            using (HistoriaLaboralPrc historiaPrc = new HistoriaLaboralPrc(motor))
            {   // Seleccionar la lista de Historia laboral
                List<HistoriaLaboral_MPE> historiaLaboralLista = historiaPrc.Seleccionar(codPrestacionEconomica);
                historiaLaboralResult = ObtenerObjetoHistoriaLaboral(historiaLaboralLista);
            }

            return historiaLaboralResult;
        }

        /// <summary>
        /// Método que retorna la lista de objetos Historial Laboral
        /// </summary>
        /// <param name="historiaLaboralLista">lista historia laboral para convertir</param>
        private List<HistoriaLaboral> ObtenerObjetoHistoriaLaboral(List<HistoriaLaboral_MPE> historiaLaboralLista)
        {
            List<HistoriaLaboral> historiaLaboralResult = new List<HistoriaLaboral>();
            //Convertir la lista HistoriaLaboral_MPE a HistoriaLaboral para mostrar en el reporte
            if (historiaLaboralLista.Any(x => x.ESNOVEDADVINCULACION == "N" || x.EsNovedadRetiro))
            {
                using (ProcesoPrestacionPrc procesoPrestacionPrc = new ProcesoPrestacionPrc(motor))
                {
                    //cargar la entidad 
                    var entidades = procesoPrestacionPrc.CargarEntidades();

                    historiaLaboralResult = historiaLaboralLista.Where(x => x.ESNOVEDADVINCULACION == "N" || x.EsNovedadRetiro)
                        .Select(x => new HistoriaLaboral { CodHistoriaLaboral = x.CODHISTORIALABORAL, CodPrestacionEconomica = x.CODPRESTACIONECONOMICA, CodEntidad = x.CODENTIDAD, Novedad = x.NOVEDAD, ActoAdministrativo = x.ACTOADMINISTRATIVO, NumeroActoAdministrativo = x.NUMEROACTOADMINISTRATIVO, FechaActoAdministrativo = x.FECHAACTOADMINISTRATIVO, PosesionFecha = x.POSESIONFECHA, FechaIni = x.FECHAINI, FechaFin = x.FECHAFIN, Entidad = entidades.FirstOrDefault(y => y.CODENTIDAD == x.CODENTIDAD).NOMBRECORTE })
                        .ToList();
                }
            }

            return historiaLaboralResult;
        }

        /// <summary>
        /// Procedimiento cargar las vinculaciones normalizadas, es decir las vinculaciones se parten en sub-vinculaciones de acuerdo a su rango de fechas 
        /// </summary>
        /// <param name="codPrestacionEconomica">Identificador de la prestación</param>
        /// <param name="lista">Lista de vínculos</param>
        public List<TiempoVinculacion> CargarVinculacionesNormalizadas(decimal codPrestacionEconomica, List<TiempoVinculacion> lista)
        {
            DateTime fechaFin;
            DateTime fechaIni;
            DateTime fechaFinPrestacion;
            var vinculosResult = new List<TiempoVinculacion>();
            // Periods are handled in order of start date, so an earlier period is kept whole and
            // any later period that overlaps it is the one that gets cut.
            var listaVinculosDtOrdenados = lista.OrderBy(x => x.FECHAINGRESO);

            // Cargar configuración
            const string llave = "LLAVE_ENCRIPTACION_PLACEHOLDER";
            string ausenciasSituaciones;
            using (var bdPrestacion = new PrestacionEconomicaBD(this.motor))
            {
                var prestacion = bdPrestacion.Seleccionar(codPrestacionEconomica);
                // The benefit must have an end date. It closes open absences in the cut pieces.
                if (prestacion == null || !prestacion.FECHAFIN.HasValue)
                    throw new ApplicationException("No fue posible obtener la fecha fin de prestaciones");

                fechaFinPrestacion = prestacion.FECHAFIN.Value;
                ausenciasSituaciones = bdPrestacion.ObtenerConfiguracion(6013) ?? "0";
            }

            foreach (var rows in listaVinculosDtOrdenados)
            {
                fechaIni = rows.FECHAINGRESO;
                // Every incoming period must already have an end date.
                // CargarVinculacionesXEntidadLocal and CargarVinculacionesXEntidadHL fill one in
                // before this point.
                if (!rows.FECHARETIRO.HasValue)
                    throw new ApplicationException("Se encontró un registro de tiempos con fecha final vacia");

                fechaFin = rows.FECHARETIRO.Value;

                //obtener los rangos de fecha por vinculacion
                var listaTemp = vinculosResult.Where(x => x.FECHAINGRESO <= fechaFin && x.FECHARETIRO.Value >= fechaIni).ToList();

                if (listaTemp != null && listaTemp.Any())
                {
                    foreach (var vinculoExistente in listaTemp)
                    {
                        // Cuts the current period against each accepted period it overlaps. The
                        // start moves to the day after the accepted end unless the current start
                        // is earlier. The end moves to the day before the accepted start unless
                        // the current end is later. The cut bounds carry over to the next overlap
                        // in listaTemp. Example: accepted 01/01/2010–31/12/2010 and current
                        // 01/06/2010–30/06/2011 give 01/01/2011–30/06/2011.
                        fechaIni = fechaIni < vinculoExistente.FECHAINGRESO ? fechaIni : vinculoExistente.FECHARETIRO.Value.AddDays(1);
                        fechaFin = fechaFin > vinculoExistente.FECHARETIRO.Value ? fechaFin : vinculoExistente.FECHAINGRESO.AddDays(-1);

                        // A period that lies wholly inside an accepted one ends with start after
                        // end and is dropped. Example: 01/03/2010–30/09/2010 against
                        // 01/01/2010–31/12/2010 becomes 01/01/2011–31/12/2009.
                        if (fechaIni <= fechaFin)
                        {
                            //consultar entidad y conexion para asignar el nombre
                            Entidad_MH entidad;
                            Conexion_MH conexion;
                            // Only cut pieces need the entity's connection, because their absences
                            // are read again for the new range. A missing entity or an inactive
                            // connection stops the whole normalisation with an error.
                            using (var procesoPrestacion = new ProcesoPrestacionPrc(this.motor))
                            {
                                entidad = procesoPrestacion.SeleccionarEntidad(rows.CODENTIDAD.GetValueOrDefault());
                                if (entidad == null)
                                    throw new ApplicationException("Se encontró un registro de tiempos con entidad vacia");

                                conexion = procesoPrestacion.SeleccionarConexion(entidad.CODCONEXION);
                                if (conexion == null || conexion.ACTIVA != "S")
                                    throw new ApplicationException("Se encontró un registro de tiempos con conexión inexistente");
                            }

                            var vinculo = new TiempoVinculacion
                            {
                                NUMVINCULACION = rows.NUMVINCULACION,
                                FECHAINGRESO = fechaIni,
                                FECHARETIRO = fechaFin,
                                NOMBRAMIENTOFECHA = rows.NOMBRAMIENTOFECHA,
                                NOMBRAMIENTONUMERO = rows.NOMBRAMIENTONUMERO,
                                POSESIONFECHA = rows.POSESIONFECHA,
                                POSESIONNUMERO = rows.POSESIONNUMERO,
                                ORIGEN = rows.ORIGEN,
                                CODENTIDAD = rows.CODENTIDAD,
                                ENTIDAD = rows.ENTIDAD
                            };
                            // Days and absences are computed again for the cut range, so the piece
                            // does not keep the figures of the full period.
                            vinculo.DIAS = Fecha.DiferenciaDias(fechaIni, fechaFin);

                            string usuario = conexion.USUARIOBD;
                            string clave = SeguridadBD.Desencriptar(conexion.CLAVEBD, llave);
                            string cadenaConexion = conexion.CADENACONEXION;
                            int tipoBd = Convert.ToInt32(conexion.TIPOBD);
                            int proveedorBd = Convert.ToInt32(conexion.PROVEEDORBD);

                            //cargar ausencias
                            Certificado certificadoExt = new Certificado(usuario, clave, cadenaConexion, (EnumProveedorBD)proveedorBd, (EnumTipoBD)tipoBd, conexion.CODCONEXION, string.Empty, string.Empty, string.Empty, decimal.One);
                            Motor motorExt = new Motor(certificadoExt);
                            motorExt.Certificado.Usuario = this.motor.Certificado.Usuario;

                            using (var bdPrestacion = new PrestacionEconomicaBD(motorExt))
                            {
                                var listaAusenciasDtExt = bdPrestacion.CargarVinculacionDetAusencia(vinculo.NUMVINCULACION, fechaIni, fechaFin, ausenciasSituaciones);

                                if (listaAusenciasDtExt != null && listaAusenciasDtExt.Any())
                                {
                                    // An absence with no end date runs up to the benefit's end
                                    // date. It does not stop at the end of the piece.
                                    vinculo.DIASAUSENCIAS = listaAusenciasDtExt.Sum(x => Fecha.DiferenciaDias(x.FECHAINI, x.FECHAFIN.GetValueOrDefault(fechaFinPrestacion)));
                                }
                            }

                            vinculosResult.Add(vinculo);
                        }
                    }
                }
                else
                {
                    // A period with no overlap is copied as it came in, keeping its own DIAS and
                    // DIASAUSENCIAS.
                    vinculosResult.Add(new TiempoVinculacion
                    {
                        NUMVINCULACION = rows.NUMVINCULACION,
                        FECHAINGRESO = fechaIni,
                        FECHARETIRO = fechaFin,
                        NOMBRAMIENTOFECHA = rows.NOMBRAMIENTOFECHA,
                        NOMBRAMIENTONUMERO = rows.NOMBRAMIENTONUMERO,
                        POSESIONFECHA = rows.POSESIONFECHA,
                        POSESIONNUMERO = rows.POSESIONNUMERO,
                        ORIGEN = rows.ORIGEN,
                        CODENTIDAD = rows.CODENTIDAD,
                        ENTIDAD = rows.ENTIDAD,
                        DIAS = rows.DIAS,
                        DIASAUSENCIAS = rows.DIASAUSENCIAS
                    });
                }
            }
            return vinculosResult;
        }



        #region IDisposable Members
        protected void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Only the data helper is released here. The Motor passed to the constructor stays
                // with the caller.
                bdTiempoServicio.Dispose();
            }

            bdTiempoServicio = null;
        }

        public void Dispose()
        {
            Dispose(true);
        }
        #endregion
    }
}
