using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.Entidades;
using EvbeLio.TL.Modelo;
using Newtonsoft.Json;

namespace EvbeLio.TL.Proceso
{
    /// <summary>
    /// Proceso de trámites (módulo TL): los trámites de TRAMITE_TTL y sus tipos (TIPOTRAMITE_TTL). Los campos de cada
    /// formulario se guardan en DATOS como lista JSON de TramiteDato (Nombre, Tipo, Valor), la que leen 031 AusenciaBD y 063.
    /// </summary>
    public class TramitePrc : BasePrc
    {
        public TramitePrc(Motor motor) : base(motor)
        {
        }

        /// <summary>
        /// El trámite del código dado, o null si no existe.
        /// </summary>
        public Tramite_MTL Seleccionar(decimal codTramite)
        {
            using (IDbConnection cnBD = Motor.CrearConnection())
            using (IDbCommand dc = Motor.CrearCommand(cnBD))
            {
                dc.CommandText = "SELECT CODTRAMITE, CODEMPLEADO, CODTIPOTRAMITE, DATOS FROM TRAMITE_TTL WHERE CODTRAMITE = " + Motor.CrearParam(dc, "CODTRAMITE", codTramite);
                DataTable dt = Motor.CargarDatos(dc);
                if (dt.Rows.Count == 0)
                    return null;
                DataRow fila = dt.Rows[0];
                return new Tramite_MTL()
                {
                    CODTRAMITE = Convert.ToDecimal(fila["CODTRAMITE"]),
                    CODEMPLEADO = Convert.ToDecimal(fila["CODEMPLEADO"]),
                    CODTIPOTRAMITE = Convert.ToDecimal(fila["CODTIPOTRAMITE"]),
                    DATOS = fila["DATOS"] == DBNull.Value ? null : fila["DATOS"].ToString()
                };
            }
        }

        /// <summary>
        /// El tipo de trámite del código dado, o null si no existe.
        /// </summary>
        public TipoTramite_MTL SeleccionarTipoTramite(decimal codTipoTramite)
        {
            using (IDbConnection cnBD = Motor.CrearConnection())
            using (IDbCommand dc = Motor.CrearCommand(cnBD))
            {
                dc.CommandText = "SELECT CODTIPOTRAMITE, TIPOTRAMITE, CODTIPOTRAMITEPADRE FROM TIPOTRAMITE_TTL WHERE CODTIPOTRAMITE = " + Motor.CrearParam(dc, "CODTIPOTRAMITE", codTipoTramite);
                List<TipoTramite_MTL> lista = LeerTiposTramite(Motor.CargarDatos(dc));
                return lista.Count == 0 ? null : lista[0];
            }
        }

        /// <summary>
        /// Los tipos de trámite de un nivel (1: los de primer nivel, sin padre; 2: los que tienen padre) y, si se da, de un
        /// padre; con agregarItemTodos, primero el elemento "(todos)" de código 0.
        /// </summary>
        public List<TipoTramite_MTL> ObtenerTipoTramiteLista(bool agregarItemTodos, decimal? nivel, decimal? codTipoTramitePadre = null)
        {
            using (IDbConnection cnBD = Motor.CrearConnection())
            using (IDbCommand dc = Motor.CrearCommand(cnBD))
            {
                string sql = "SELECT CODTIPOTRAMITE, TIPOTRAMITE, CODTIPOTRAMITEPADRE FROM TIPOTRAMITE_TTL WHERE 1 = 1";
                if (nivel == 1)
                    sql += " AND CODTIPOTRAMITEPADRE IS NULL";
                else if (nivel == 2)
                    sql += " AND CODTIPOTRAMITEPADRE IS NOT NULL";
                if (codTipoTramitePadre != null)
                    sql += " AND CODTIPOTRAMITEPADRE = " + Motor.CrearParam(dc, "CODTIPOTRAMITEPADRE", codTipoTramitePadre.Value);
                dc.CommandText = sql + " ORDER BY TIPOTRAMITE";
                List<TipoTramite_MTL> lista = LeerTiposTramite(Motor.CargarDatos(dc));
                if (agregarItemTodos)
                    lista.Insert(0, new TipoTramite_MTL() { CODTIPOTRAMITE = 0, TIPOTRAMITE = "(todos)" });
                return lista;
            }
        }

        /// <summary>Funcionalidad de los documentos de los trámites (DatoDigitalPrc). Código supuesto: el siguiente libre tras 63.</summary>
        public const decimal CodFuncionalidadTramite = 64;

        /// <summary>
        /// Los trámites del empleado (y, si se da, de un tipo padre), del más reciente al más antiguo.
        /// </summary>
        public List<TramiteFiltroResultado> CargarFiltro(TramiteFiltro filtro)
        {
            using (IDbConnection cnBD = Motor.CrearConnection())
            using (IDbCommand dc = Motor.CrearCommand(cnBD))
            {
                string sql = "SELECT T.CODTRAMITE, TT.TIPOTRAMITE, T.CODESTADOTRAMITE, T.FECHASOLICITUD FROM TRAMITE_TTL T" +
                    " INNER JOIN TIPOTRAMITE_TTL TT ON TT.CODTIPOTRAMITE = T.CODTIPOTRAMITE WHERE T.CODEMPLEADO = " + Motor.CrearParam(dc, "CODEMPLEADO", filtro.CodEmpleado);
                if (filtro.CodTipoTramitePadre != null)
                    sql += " AND TT.CODTIPOTRAMITEPADRE = " + Motor.CrearParam(dc, "CODTIPOTRAMITEPADRE", filtro.CodTipoTramitePadre.Value);
                dc.CommandText = sql + " ORDER BY T.FECHASOLICITUD DESC";
                return Motor.CargarDatos(dc).Rows.Cast<DataRow>().Select(fila => new TramiteFiltroResultado()
                {
                    CodTramite = Convert.ToDecimal(fila["CODTRAMITE"]),
                    TipoTramite = fila["TIPOTRAMITE"].ToString(),
                    EstadoTramite = ((EnumEstadoTramite)Convert.ToByte(fila["CODESTADOTRAMITE"])).ToString(),
                    FechaSolicitud = fila["FECHASOLICITUD"] == DBNull.Value ? (DateTime?)null : Convert.ToDateTime(fila["FECHASOLICITUD"])
                }).ToList();
            }
        }

        /// <summary>
        /// Si el empleado tiene una vinculación activa con un detalle vigente (sin fecha final o con ella por venir).
        /// </summary>
        public Task<bool> EmpleadoEstaActivo(decimal codEmpleado)
        {
            using (IDbConnection cnBD = Motor.CrearConnection())
            using (IDbCommand dc = Motor.CrearCommand(cnBD))
            {
                dc.CommandText = "SELECT COUNT(*) FROM VINCULACION_TPP V INNER JOIN VINCULACIONDET_TPP VD ON VD.NUMVINCULACION = V.NUMVINCULACION" +
                    " WHERE V.CODEMPLEADO = " + Motor.CrearParam(dc, "CODEMPLEADO", codEmpleado) + " AND V.ESTADO = 'A'" +
                    " AND (VD.FECHAFIN IS NULL OR VD.FECHAFIN >= " + Motor.Sql.Now() + ")";
                return Task.FromResult(Convert.ToDecimal(Motor.LeerEscalar(dc, 0)) > 0);
            }
        }

        /// <summary>
        /// El formulario de cada tipo de trámite (el mismo reparto que hace TramiteELController al recibirlo).
        /// </summary>
        private static TramiteBase CrearFormulario(EnumTipoTramitePadre tipoTramitePadre, EnumTipoTramite tipoTramite)
        {
            switch (tipoTramitePadre)
            {
                case EnumTipoTramitePadre.Incapacidad:
                    if (tipoTramite == EnumTipoTramite.Maternidad || tipoTramite == EnumTipoTramite.Paternidad)
                        return new TramiteLicenciaMaternidadPaternidad();
                    return new TramiteIncapacidad();
                case EnumTipoTramitePadre.LicenciaNoRemunerada: return new TramiteLicenciaNoRemunerada();
                case EnumTipoTramitePadre.LicenciaRemunerada: return new TramiteLicenciaRemunerada();
                case EnumTipoTramitePadre.Permiso: return new TramitePermiso();
                case EnumTipoTramitePadre.CambioDatosPersonales: return new TramiteCambioBanco();
                case EnumTipoTramitePadre.GrupoFamiliar: return new TramiteCambioFondo();
                case EnumTipoTramitePadre.Vacaciones:
                    if (tipoTramite == EnumTipoTramite.VacacionesProyectadas)
                        return new TramiteVacacionesProyectadas();
                    return new TramiteVacaciones();
                case EnumTipoTramitePadre.Cesantias: return new TramiteCesantias();
                default:
                    throw new ArgumentOutOfRangeException(nameof(tipoTramitePadre), tipoTramitePadre, "Tipo trámite no parametrizado correctamente");
            }
        }

        /// <summary>
        /// Un trámite nuevo del empleado, del tipo y padre dados, con el nombre del tipo padre.
        /// </summary>
        public ITramite CargarTramiteInicial(decimal codTipoTramitePadre, decimal codTipoTramite, decimal codEmpleado)
        {
            TramiteBase tramite = CrearFormulario((EnumTipoTramitePadre)(byte)codTipoTramitePadre, (EnumTipoTramite)(byte)codTipoTramite);
            tramite.CodEmpleado = codEmpleado;
            tramite.CodTipoTramite = codTipoTramite;
            tramite.CodTipoTramitePadre = codTipoTramitePadre;
            tramite.TipoTramitePadre = SeleccionarTipoTramite(codTipoTramitePadre)?.TIPOTRAMITE;
            return tramite;
        }

        /// <summary>
        /// Si el trámite está en manos del empleado (pendiente o devuelto para corregir).
        /// </summary>
        public bool PuedeEditarTramite(decimal codTramite)
        {
            using (IDbConnection cnBD = Motor.CrearConnection())
            using (IDbCommand dc = Motor.CrearCommand(cnBD))
            {
                dc.CommandText = "SELECT CODESTADOTRAMITE FROM TRAMITE_TTL WHERE CODTRAMITE = " + Motor.CrearParam(dc, "CODTRAMITE", codTramite);
                object estado = Motor.LeerEscalar(dc, DBNull.Value);
                if (estado == null || estado == DBNull.Value)
                    return false;
                EnumEstadoTramite estadoTramite = (EnumEstadoTramite)Convert.ToByte(estado);
                return estadoTramite == EnumEstadoTramite.Pendiente || estadoTramite == EnumEstadoTramite.Corregir;
            }
        }

        /// <summary>
        /// El trámite guardado, en el formulario de su tipo, con los campos de DATOS puestos por nombre.
        /// </summary>
        public ITramite CargarTramiteEditar(decimal codTramite)
        {
            Tramite_MTL guardado = Seleccionar(codTramite);
            if (guardado == null)
                throw new ApplicationException($"El trámite con código No: \"{codTramite}\" no existe.");
            TipoTramite_MTL tipoTramite = SeleccionarTipoTramite(guardado.CODTIPOTRAMITE);
            decimal codTipoTramitePadre = tipoTramite?.CODTIPOTRAMITEPADRE ?? 0;

            TramiteBase tramite = CrearFormulario((EnumTipoTramitePadre)(byte)codTipoTramitePadre, (EnumTipoTramite)(byte)guardado.CODTIPOTRAMITE);
            if (!string.IsNullOrEmpty(guardado.DATOS))
            {
                foreach (TramiteDato dato in JsonConvert.DeserializeObject<List<TramiteDato>>(guardado.DATOS))
                {
                    var propiedad = tramite.GetType().GetProperty(dato.Nombre);
                    if (propiedad == null || !propiedad.CanWrite || dato.Valor == null)
                        continue;
                    Type tipo = Nullable.GetUnderlyingType(propiedad.PropertyType) ?? propiedad.PropertyType;
                    propiedad.SetValue(tramite, Convert.ChangeType(dato.Valor, tipo, System.Globalization.CultureInfo.InvariantCulture));
                }
            }
            tramite.CodTramite = guardado.CODTRAMITE;
            tramite.CodEmpleado = guardado.CODEMPLEADO;
            tramite.CodTipoTramite = guardado.CODTIPOTRAMITE;
            tramite.CodTipoTramitePadre = codTipoTramitePadre;
            tramite.TipoTramitePadre = SeleccionarTipoTramite(codTipoTramitePadre)?.TIPOTRAMITE;
            return tramite;
        }

        /// <summary>
        /// "S" si el tipo de trámite pasa por la aprobación del jefe (PREAPROBACION de TIPOTRAMITE_TTL); "N" si no.
        /// </summary>
        public string ObtenerPreaprobacionPorTipoTramite(decimal codTipoTramite)
        {
            using (IDbConnection cnBD = Motor.CrearConnection())
            using (IDbCommand dc = Motor.CrearCommand(cnBD))
            {
                dc.CommandText = "SELECT PREAPROBACION FROM TIPOTRAMITE_TTL WHERE CODTIPOTRAMITE = " + Motor.CrearParam(dc, "CODTIPOTRAMITE", codTipoTramite);
                object valor = Motor.LeerEscalar(dc, "N");
                return valor == null || valor == DBNull.Value ? "N" : valor.ToString();
            }
        }

        /// <summary>Los campos del formulario como lista JSON de TramiteDato.</summary>
        private static string ArmarDatos(ITramite tramite)
        {
            return JsonConvert.SerializeObject(tramite.GetType().GetProperties().Where(p => p.CanRead && p.CanWrite).Select(p => new TramiteDato()
            {
                Nombre = p.Name,
                Tipo = (Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType).Name,
                Valor = Convert.ToString(p.GetValue(tramite), System.Globalization.CultureInfo.InvariantCulture)
            }).ToList());
        }

        /// <summary>Guarda los documentos del trámite (funcionalidad de trámites, referencia el código del trámite).</summary>
        private async Task GuardarDocumentos(decimal codTramite, List<DatoDigitalItem> datoDigitalLista)
        {
            if (datoDigitalLista == null || datoDigitalLista.Count == 0)
                return;
            using (DatoDigitalPrc datoDigitalPrc = new DatoDigitalPrc(Motor))
            {
                await datoDigitalPrc.EditarListaAsync(new DatoDigitalViewModel()
                {
                    CodFuncionalidad = CodFuncionalidadTramite,
                    Referencia = DatoDigitalPrc.ArmarReferencia(CodFuncionalidadTramite, new[] { codTramite.ToString() })
                }, datoDigitalLista);
            }
        }

        /// <summary>
        /// Crea el trámite (pendiente, con la fecha de hoy y sus datos) y guarda sus documentos.
        /// </summary>
        public async Task CrearTramiteAsync(ITramite tramite, List<DatoDigitalItem> datoDigitalLista)
        {
            tramite.CodTramite = Motor.ValorSecuencia("Tramite");
            using (IDbConnection cnBD = Motor.CrearConnection())
            using (IDbCommand dc = Motor.CrearCommand(cnBD))
            {
                dc.CommandText = "INSERT INTO TRAMITE_TTL (CODTRAMITE, CODEMPLEADO, CODTIPOTRAMITE, CODESTADOTRAMITE, FECHASOLICITUD, DATOS) VALUES (" +
                    Motor.CrearParam(dc, "CODTRAMITE", tramite.CodTramite.Value) + ", " +
                    Motor.CrearParam(dc, "CODEMPLEADO", tramite.CodEmpleado) + ", " +
                    Motor.CrearParam(dc, "CODTIPOTRAMITE", tramite.CodTipoTramite) + ", " +
                    Motor.CrearParam(dc, "CODESTADOTRAMITE", (decimal)EnumEstadoTramite.Pendiente) + ", " +
                    Motor.Sql.Now() + ", " +
                    Motor.CrearParam(dc, "DATOS", ArmarDatos(tramite)) + ")";
                Motor.EjecutarNoQuery(dc);
            }
            await GuardarDocumentos(tramite.CodTramite.Value, datoDigitalLista);
        }

        /// <summary>
        /// Guarda los datos corregidos del trámite, que vuelve a quedar pendiente, y sus documentos.
        /// </summary>
        public async Task EditarTramiteAsync(ITramite tramite, List<DatoDigitalItem> datoDigitalLista)
        {
            using (IDbConnection cnBD = Motor.CrearConnection())
            using (IDbCommand dc = Motor.CrearCommand(cnBD))
            {
                dc.CommandText = "UPDATE TRAMITE_TTL SET DATOS = " + Motor.CrearParam(dc, "DATOS", ArmarDatos(tramite)) +
                    ", CODESTADOTRAMITE = " + Motor.CrearParam(dc, "CODESTADOTRAMITE", (decimal)EnumEstadoTramite.Pendiente) +
                    " WHERE CODTRAMITE = " + Motor.CrearParam(dc, "CODTRAMITE", tramite.CodTramite.Value);
                Motor.EjecutarNoQuery(dc);
            }
            await GuardarDocumentos(tramite.CodTramite.Value, datoDigitalLista);
        }

        /// <summary>
        /// El empleado desiste del trámite.
        /// </summary>
        public Task DesistirTramite(decimal codTramite)
        {
            using (IDbConnection cnBD = Motor.CrearConnection())
            using (IDbCommand dc = Motor.CrearCommand(cnBD))
            {
                dc.CommandText = "UPDATE TRAMITE_TTL SET CODESTADOTRAMITE = " + Motor.CrearParam(dc, "CODESTADOTRAMITE", (decimal)EnumEstadoTramite.Desistido) +
                    " WHERE CODTRAMITE = " + Motor.CrearParam(dc, "CODTRAMITE", codTramite);
                Motor.EjecutarNoQuery(dc);
            }
            return Task.CompletedTask;
        }

        /// <summary>Las revisiones del trámite (TRAMITEAUTORIZACION_TTL), de la más antigua a la más reciente.</summary>
        private List<TramiteAutorizacionForm> CargarRevisiones(decimal codTramite)
        {
            using (IDbConnection cnBD = Motor.CrearConnection())
            using (IDbCommand dc = Motor.CrearCommand(cnBD))
            {
                dc.CommandText = "SELECT CODTRAMITE, CODEMPLEADOVALIDADOR, ACCION, CODMOTIVOMOVIMIENTOTRAMITE, OBSERVACION FROM TRAMITEAUTORIZACION_TTL WHERE CODTRAMITE = " +
                    Motor.CrearParam(dc, "CODTRAMITE", codTramite) + " ORDER BY FECHA";
                return Motor.CargarDatos(dc).Rows.Cast<DataRow>().Select(fila => new TramiteAutorizacionForm()
                {
                    CodTramite = Convert.ToDecimal(fila["CODTRAMITE"]),
                    CodEmpleadoValidador = fila["CODEMPLEADOVALIDADOR"].ToString(),
                    Accion = fila["ACCION"].ToString(),
                    CodMotivoMovimientoTramite = fila["CODMOTIVOMOVIMIENTOTRAMITE"] == DBNull.Value ? (decimal?)null : Convert.ToDecimal(fila["CODMOTIVOMOVIMIENTOTRAMITE"]),
                    Observacion = fila["OBSERVACION"] == DBNull.Value ? null : fila["OBSERVACION"].ToString()
                }).ToList();
            }
        }

        /// <summary>
        /// El flujo del trámite: el trámite, su tipo y sus revisiones.
        /// </summary>
        public Task<TramiteFlujoViewModel> CargarTramiteFlujo(decimal codTramite)
        {
            Tramite_MTL tramite = Seleccionar(codTramite);
            return Task.FromResult(new TramiteFlujoViewModel()
            {
                Tramite = tramite,
                TipoTramite = tramite == null ? "" : SeleccionarTipoTramite(tramite.CODTIPOTRAMITE)?.TIPOTRAMITE,
                Revisiones = CargarRevisiones(codTramite)
            });
        }

        /// <summary>
        /// La observación de la última revisión del trámite; "" si no tiene.
        /// </summary>
        public Task<string> UltimaRevisionTramiteAutorizacion(decimal codTramite)
        {
            TramiteAutorizacionForm ultima = CargarRevisiones(codTramite).LastOrDefault();
            return Task.FromResult(ultima?.Observacion ?? "");
        }

        /// <summary>
        /// Fecha final de una incapacidad de diasIncapacidad días calendario desde fechaIni, y los días hábiles que cubre
        /// según el calendario.
        /// </summary>
        public Tuple<DateTime, decimal> CargarFechaFinYDiasIncapacidad(DateTime fechaIni, decimal diasIncapacidad, decimal codCalendario)
        {
            DateTime fechaFin = fechaIni.AddDays((double)diasIncapacidad - 1);
            using (EvbeLio.SS.Proceso.AusenciaPrc ausenciaPrc = new EvbeLio.SS.Proceso.AusenciaPrc(Motor))
            {
                return Tuple.Create(fechaFin, ausenciaPrc.DiasHabiles(fechaIni, fechaFin, codCalendario));
            }
        }

        /// <summary>
        /// Fecha y hora final (en el formato dado) de una incapacidad de horasIncapacidad horas desde fechaIni, y los días
        /// hábiles que cubre según el calendario.
        /// </summary>
        public Tuple<string, decimal> CargarFechaFinYHorasIncapacidad(DateTime fechaIni, decimal horasIncapacidad, decimal codCalendario, string format)
        {
            DateTime fechaFin = fechaIni.AddHours((double)horasIncapacidad);
            using (EvbeLio.SS.Proceso.AusenciaPrc ausenciaPrc = new EvbeLio.SS.Proceso.AusenciaPrc(Motor))
            {
                return Tuple.Create(fechaFin.ToString(format), ausenciaPrc.DiasHabiles(fechaIni.Date, fechaFin.Date, codCalendario));
            }
        }

        /// <summary>
        /// Los trámites aprobados del empleado de ese tipo (las licencias no remuneradas ya concedidas).
        /// </summary>
        public Task<List<TramiteFiltroResultado>> ObtenerLicenciasNoRemConcedidas(decimal codEmpleado, EnumTipoTramite tipoTramite)
        {
            return Task.FromResult(TramitesAprobados(codEmpleado, tipoTramite));
        }

        private List<TramiteFiltroResultado> TramitesAprobados(decimal codEmpleado, EnumTipoTramite tipoTramite)
        {
            using (IDbConnection cnBD = Motor.CrearConnection())
            using (IDbCommand dc = Motor.CrearCommand(cnBD))
            {
                dc.CommandText = "SELECT T.CODTRAMITE, TT.TIPOTRAMITE, T.FECHASOLICITUD FROM TRAMITE_TTL T INNER JOIN TIPOTRAMITE_TTL TT ON TT.CODTIPOTRAMITE = T.CODTIPOTRAMITE" +
                    " WHERE T.CODEMPLEADO = " + Motor.CrearParam(dc, "CODEMPLEADO", codEmpleado) +
                    " AND T.CODTIPOTRAMITE = " + Motor.CrearParam(dc, "CODTIPOTRAMITE", (decimal)tipoTramite) +
                    " AND T.CODESTADOTRAMITE = " + Motor.CrearParam(dc, "CODESTADOTRAMITE", (decimal)EnumEstadoTramite.Aprobado) + " ORDER BY T.FECHASOLICITUD";
                return Motor.CargarDatos(dc).Rows.Cast<DataRow>().Select(fila => new TramiteFiltroResultado()
                {
                    CodTramite = Convert.ToDecimal(fila["CODTRAMITE"]),
                    TipoTramite = fila["TIPOTRAMITE"].ToString(),
                    EstadoTramite = EnumEstadoTramite.Aprobado.ToString(),
                    FechaSolicitud = fila["FECHASOLICITUD"] == DBNull.Value ? (DateTime?)null : Convert.ToDateTime(fila["FECHASOLICITUD"])
                }).ToList();
            }
        }

        /// <summary>
        /// Las incapacidades aprobadas del empleado de ese tipo que una prórroga puede continuar (código, tipo y fecha).
        /// </summary>
        public Dictionary<decimal, string> ObtenerIncapacidadesProrrogables(EnumTipoTramite tipoTramite, decimal codEmpleado)
        {
            return TramitesAprobados(codEmpleado, tipoTramite).ToDictionary(x => x.CodTramite,
                x => x.CodTramite.ToString("#0") + " - " + x.TipoTramite + (x.FechaSolicitud == null ? "" : " " + x.FechaSolicitud.Value.ToString("dd/MM/yyyy")));
        }

        /// <summary>
        /// La EPS vigente del empleado (FONDOXEMPLEADO_TPP, tipo de fondo Administradora).
        /// </summary>
        public Task<PP.Entidades.FondoPorEmpleado_TPP> ObtenerCargarFondoSalud(decimal codEmpleado)
        {
            using (FondoEmpleadoPrc fondoEmpleadoPrc = new FondoEmpleadoPrc(Motor))
            {
                return fondoEmpleadoPrc.ObtenerFondoPorEmpleadoYTipoFondo(codEmpleado, EnumFondoTipo.Administradora);
            }
        }

        /// <summary>
        /// La ARL vigente del empleado (FONDOXEMPLEADO_TPP, tipo de fondo ARL).
        /// </summary>
        public Task<PP.Entidades.FondoPorEmpleado_TPP> ObtenerCargarARL(decimal codEmpleado)
        {
            using (FondoEmpleadoPrc fondoEmpleadoPrc = new FondoEmpleadoPrc(Motor))
            {
                return fondoEmpleadoPrc.ObtenerFondoPorEmpleadoYTipoFondo(codEmpleado, EnumFondoTipo.ARL);
            }
        }

        private static List<TipoTramite_MTL> LeerTiposTramite(DataTable dt)
        {
            List<TipoTramite_MTL> lista = new List<TipoTramite_MTL>();
            foreach (DataRow fila in dt.Rows)
                lista.Add(new TipoTramite_MTL()
                {
                    CODTIPOTRAMITE = Convert.ToDecimal(fila["CODTIPOTRAMITE"]),
                    TIPOTRAMITE = fila["TIPOTRAMITE"].ToString(),
                    CODTIPOTRAMITEPADRE = fila["CODTIPOTRAMITEPADRE"] == DBNull.Value ? (decimal?)null : Convert.ToDecimal(fila["CODTIPOTRAMITEPADRE"])
                });
            return lista;
        }
    }
}
