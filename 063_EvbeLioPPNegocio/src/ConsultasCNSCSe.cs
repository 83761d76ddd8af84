/*
 * Builds report lists about staff appointments, retirements, position occupancy and
 * career-registry events across a range of entity databases. Every public method follows the same
 * path: check a permission through the central Motor, read the 'SECRETARIASREPORTE' alias rows
 * whose numeric entry code lies in the requested range, decrypt each row's password into a
 * per-entity Conexion, run report SQL against that entity, and map the rows into one of the nested
 * models. The collected rows are audited once, sorted and handed to the injected IResponseService,
 * which is also where any exception ends up as an error message with Estado set to false. Shared
 * state is the response service instance, the request IP values captured at construction, and the
 * Conexion property of the HumanoDbContext type, which each entity iteration replaces.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using EvbeLio.PP.Interfaces;
using System.Threading.Tasks;
using EvbeLio.PP.Datos;
using System.Data;
using System.ComponentModel.DataAnnotations;
using Microsoft.Extensions.Configuration;
using Microsoft.AspNetCore.Http;

namespace EvbeLio.PP.Negocio
{
    /// <summary>
    /// Service behind IConsultasCNSCSe. It holds no per-call state between methods except the
    /// injected response service, so one instance serves one request's worth of report calls and
    /// each call overwrites Estado and the response payload.
    /// </summary>
    public class ConsultasCNSCSe : IConsultasCNSCSe
    {
        /// <summary>
        /// Central context. Its Motor creates commands on the catalog database, binds parameters,
        /// checks permissions and writes the audit trail; entity databases are reached through
        /// separate Conexion objects built per alias row.
        /// </summary>
        private readonly HumanoDbContext _contexto;
        /// <summary>
        /// Shared result holder returned by every public method. Its Errores list is cleared only
        /// in the constructor, so messages from an earlier failed call on the same instance stay in
        /// the list.
        /// </summary>
        private readonly IResponseService _responseService;
        /// <summary>
        /// Turns a caught exception into the message text appended to Errores.
        /// </summary>
        private readonly IExceptionHandler _exceptionHandler;
        /// <summary>
        /// Filled with the client's remote address in the constructor and passed into every
        /// Conexion as its host argument.
        /// </summary>
        private string _hostLocal = "";
        /// <summary>
        /// Remote client address, also forwarded to every per-entity Conexion.
        /// </summary>
        private string _ipRemote = "";
        /// <summary>
        /// Server-side local address of the current connection, forwarded to every per-entity
        /// Conexion.
        /// </summary>
        private string _ipLocal = "";
        /// <summary>
        /// Only read in the constructor to reach the current HttpContext.
        /// </summary>
        private IHttpContextAccessor _accessor;
        private readonly IConfiguration _configuration;
        /// <summary>
        /// Raw value of HumanoConfig:SeguridadIntegrada from configuration, passed unchanged to
        /// every Conexion; it is null when the key is absent.
        /// </summary>
        private string _seguridadIntegrada = "";
        /// <summary>
        /// Needs an active HTTP request: HttpContext, RemoteIpAddress and LocalIpAddress are
        /// dereferenced immediately, so building the service where any of them is null throws here
        /// rather than in a report method.
        /// </summary>
        public ConsultasCNSCSe(HumanoDbContext contexto, IResponseService responseService, IExceptionHandler exceptionHandler, IHttpContextAccessor accessor, IConfiguration iConfiguracion)
        {
            _contexto = contexto;
            _responseService = responseService;
            _exceptionHandler = exceptionHandler;
            _accessor = accessor;
            _configuration = iConfiguracion;
            // _hostLocal and _ipRemote both receive the remote address; _ipLocal is the only field
            // taken from LocalIpAddress.
            _hostLocal = _accessor.HttpContext.Connection.RemoteIpAddress.ToString();
            _ipRemote = _accessor.HttpContext.Connection.RemoteIpAddress.ToString();
            _ipLocal = _accessor.HttpContext.Connection.LocalIpAddress.ToString();
            // Read once per instance; later configuration changes are not seen by this object.
            _seguridadIntegrada = _configuration["HumanoConfig:SeguridadIntegrada"];
            // Starts the instance with an empty error list so errors reported to the caller come
            // from calls on this instance only.
            _responseService.Errores.Clear();
        }

        /// <summary>
        /// Output row of NuevasVinculacionesPruebaPropiedad. All values are strings; dates are
        /// already formatted as day/month/four-digit year when present and empty strings otherwise.
        /// </summary>
        public class NuevasVinculacionesPruebaPropiedadModel
        {
            public string Configuracion { get; set; }
            public string CodCargo { get; set; }
            public string Cargo { get; set; }
            public string CodCargoNivel { get; set; }
            public string CodDependencia { get; set; }
            public string Dependencia { get; set; }
            public string CodAreaEducativa { get; set; }
            public string CodAreaEducativaTecnica { get; set; }
            public string CodNivelContratacion { get; set; }
            public string Nombre1 { get; set; }
            public string Nombre2 { get; set; }
            public string Apellido1 { get; set; }
            public string Apellido2 { get; set; }
            public string Sexo { get; set; }
            public string NumDocumento { get; set; }
            public string CodTipoDocumento { get; set; }
            public string NombramientoCodActoAdmin { get; set; }
            public string NombramientoFecha { get; set; }
            public string NombramientoNumero { get; set; }
            public string PosesionCodActoAdministrativo { get; set; }
            public string PosesionFecha { get; set; }
            public string PosesionNumero { get; set; }
            public string CodDependenciaTipo { get; set; }
            public string CodAlterno { get; set; }
            public string CodGradoGrupo { get; set; }
            public string GradoGrupo { get; set; }
            /// <summary>
            /// These two properties are hidden by same-named properties on
            /// ConsultaNuevasVinculacionesPruebaPropiedadModel; values written through the derived
            /// type do not reach these base slots unless copied explicitly, which the report method
            /// does when it builds output rows.
            /// </summary>
            public string Continuidad { get; set; }
            public string CodContinuidadMotivo { get; set; }
        }
        /// <summary>
        /// Intermediate row read straight from the query. It adds Configmotivo, which only drives
        /// the continuity filter and is not copied into the output row.
        /// </summary>
        public class ConsultaNuevasVinculacionesPruebaPropiedadModel: NuevasVinculacionesPruebaPropiedadModel
        {
            /// <summary>
            /// Redeclares Continuidad and CodContinuidadMotivo, hiding the base properties. Code
            /// that holds the object as this derived type reads and writes these, while code
            /// holding it as the base type would see the separate, unset base properties.
            /// </summary>
            public string Continuidad { get; set; }
            public string CodContinuidadMotivo { get; set; }
            /// <summary>
            /// Comma-separated list of continuity motive codes read per row from configuration code
            /// 6458 in the entity database.
            /// </summary>
            public string Configmotivo { get; set; }
        }
        /// <summary>
        /// Lists new appointments for every entity whose code lies between the two bounds, created
        /// between FechaInicio and FechaFin inclusive. Rows from all entities accumulate in one
        /// list sorted by entity code; any exception discards the partial list and returns the
        /// service with Estado false and no audit entry.
        /// </summary>
        public async Task<IResponseService> NuevasVinculacionesPruebaPropiedad(string entidadInicio, string EntidadFinal, DateTime FechaInicio, DateTime FechaFin)
        {

            // Output list shared by all entity iterations; unlike consulta it is never reset
            // inside the loop.
            List<NuevasVinculacionesPruebaPropiedadModel> respuesta = new List<NuevasVinculacionesPruebaPropiedadModel>();
            // Raw rows of the entity currently processed; reassigned for each entity so rows are
            // filtered once.
            List<ConsultaNuevasVinculacionesPruebaPropiedadModel> consulta = new List<ConsultaNuevasVinculacionesPruebaPropiedadModel>();
            ConsultaNuevasVinculacionesPruebaPropiedadModel registro = new ConsultaNuevasVinculacionesPruebaPropiedadModel();
            // One element per alias row returned by the catalog query, each describing one entity
            // database.
            List<AliasNumeroDet> aliasNumero = new List<AliasNumeroDet>();
            // Captured by the ForEach lambda and set to the current entity code before the query
            // text is built, so the literal configuracion column carries that code.
            string Entidad = string.Empty;
            try
            {
                // Context over the central Motor, disposed when the method leaves this block
                // either by return or by exception.
                using (PPContext db = new PPContext(_contexto.Motor))
                {
                    IDbConnection cnBD = _contexto.Motor.CrearConnection();
                    // Checked before any data is read; a denied permission surfaces through the
                    // catch block like any other failure.
                    _contexto.Motor.Seguridad.Permiso("APINUEVINPP", "E");
                    IDbCommand dc;
                    using (dc = _contexto.Motor.CrearCommand(cnBD))
                    {
                        // codentrada is cast to int, so the range is numeric: bounds 5 and 12 take
                        // entity codes 5 through 12, including 9 even though the text "9" sorts
                        // after "12". A non-numeric codentrada in the alias table makes the
                        // database cast fail.
                        dc.CommandText = "select * from aliasnumerodet_th aliasdet " +
                        "inner join conexion_th conexion on conexion.codconexion = aliasdet.codsalida " +
                        "where codaliasnumero = 'SECRETARIASREPORTE' and cast(codentrada as int) between " + _contexto.Motor.CrearParam(dc, "EntidadInicio", entidadInicio) + " and " + _contexto.Motor.CrearParam(dc, "EntidadFinal", EntidadFinal) + " ";
                    }
                    // Loads every matching alias row joined with its connection record before any
                    // entity database is opened.
                    DataTable respuestaDatosConexion = _contexto.Motor.CargarDatos(dc);
                    // Columns are read by position from select *, so the mapping assumes the alias
                    // table contributes exactly three leading columns followed by eight connection
                    // columns in this order. Adding or reordering columns in either table shifts
                    // every field.
                    for (int i = 0; i < respuestaDatosConexion.Rows.Count; i++)
                    {
                        AliasNumeroDet AliasNumeroDetModel = new AliasNumeroDet
                        {
                            CodAliasNumero = respuestaDatosConexion.Rows[i].ItemArray[0].ToString(),
                            CodEntrada = respuestaDatosConexion.Rows[i].ItemArray[1].ToString(),
                            CodSalida = respuestaDatosConexion.Rows[i].ItemArray[2].ToString(),
                            CodConexion = respuestaDatosConexion.Rows[i].ItemArray[3].ToString(),
                            CadenaConexion = respuestaDatosConexion.Rows[i].ItemArray[4].ToString(),
                            UsuarioBd = respuestaDatosConexion.Rows[i].ItemArray[5].ToString(),
                            ClaveBd = respuestaDatosConexion.Rows[i].ItemArray[6].ToString(),
                            TipoBd = respuestaDatosConexion.Rows[i].ItemArray[7].ToString(),
                            ProvedorBd = respuestaDatosConexion.Rows[i].ItemArray[8].ToString(),
                            Activa = respuestaDatosConexion.Rows[i].ItemArray[9].ToString(),
                            CadenaConexionRpt = respuestaDatosConexion.Rows[i].ItemArray[10].ToString(),

                        };
                        aliasNumero.Add(AliasNumeroDetModel);
                    }
                    // Processes entities one at a time in alias query order; an exception in any
                    // entity stops the loop and the whole call fails.
                    aliasNumero.ForEach(x =>
                    {
                        Entidad = x.CodEntrada;
                        // ClaveBd is stored encrypted and is only decrypted here, immediately
                        // before building the connection.
                        string Clave = ToolkitSt.Desencriptar(x.ClaveBd);
                        // ProvedorBd and TipoBd are parsed with Convert.ToInt32, so a non-numeric
                        // value throws FormatException and ends the whole report through the catch
                        // block.
                        Conexion conexion = new Conexion(x.UsuarioBd, Clave, x.CadenaConexion, Convert.ToInt32(x.ProvedorBd), Convert.ToInt32(x.TipoBd), "1", _hostLocal, _seguridadIntegrada, _ipRemote, _ipLocal, "1")
                        {
                            Certificado = { Usuario = x.UsuarioBd }
                        };
                        // Replaces the Conexion held on the HumanoDbContext type itself, not on
                        // the injected _contexto instance, so it always reflects the entity
                        // currently being processed.
                        HumanoDbContext.Conexion = conexion;
                        // Entity-level context over the new connection's Motor, disposed at the
                        // end of each entity iteration.
                        using (PPContext dbRp = new PPContext(conexion.Motor))
                        {
                            IDbConnection cn = conexion.Motor.CrearConnection();

                            // Shared SELECT for both halves of the union below. The dependency
                            // name and codalterno subselects prefer the dependency returned by
                            // DependenciaGobiernaXTipo_FREO with argument 4 and fall back to
                            // argument 1 through nvl. Unlike the other queries here it also
                            // inner-joins DEPENDENCIA_TEO on DEPENDENCIAPADREXTIPO_FREO(...,1),
                            // which excludes any row whose dependency yields no match there.
                            // Column order must stay aligned with the positional mapping further
                            // down.
                            string query = " SELECT " +
                                "'" + Entidad + "' configuracion, " +
                                "cargo.codcargo, " +
                                "cargo.cargo, " +
                                "cargo.codcargonivel, " +
                                "depen.coddependencia, " + 
                                "(select dependencia from dependencia_teo where coddependencia = nvl(DependenciaGobiernaXTipo_FREO(depen.coddependencia,4),DependenciaGobiernaXTipo_FREO(depen.coddependencia,1))) as dependencia, " +
                                "vincdet.codareaeducativa, " +
                                "vincdet.codareaeducativatecnica, " +
                                "vincdet.codnivelcontratacion, " +
                                "empl.nombre1, " +
                                "empl.nombre2, " +
                                "empl.apellido1, " +
                                "empl.apellido2, " +
                                "empl.sexo, " +
                                "empl.numdocumento, " +
                                "empl.codtipodocumento, " +
                                "vinc.nombramientocodactoadmin, " +
                                "vinc.nombramientofecha, " +
                                "vinc.nombramientonumero, " +
                                "vinc.posesioncodactoadministrativo, " +
                                "vinc.posesionfecha, " +
                                "vinc.posesionnumero, " +
                                "depen.coddependenciatipo , " +
                                "(SELECT codalterno FROM dependencia_teo WHERE coddependencia = nvl(dependenciagobiernaxtipo_freo(depen.coddependencia, 4),dependenciagobiernaxtipo_freo(depen.coddependencia, 1))) AS codalterno " +
                                " , vinc.continuidad, " +
                                "vinc.CODCONTINUIDADMOTIVO, (select configuracion from configuracion_th where codconfiguracion = 6458) configmotivo, " +
                                "gragr.codgradogrupo, gragr.gradogrupo " +
                                "FROM vinculacion_tpp vinc  LEFT OUTER JOIN vinculaciondet_tpp vincdet ON ( vinc.numvinculacion = vincdet.numvinculacion ) " +
                                "LEFT OUTER JOIN empleado_tpp empl ON ( vinc.codempleado = empl.codempleado ) " +
                                "LEFT OUTER JOIN cargoempresa_tpp caremp ON ( caremp.codcargoempresa = vincdet.codcargoempresa ) " +
                                "LEFT OUTER JOIN cargo_tpp cargo ON ( caremp.codcargo = cargo.codcargo ) " +
                                "LEFT OUTER JOIN cargotipo_tpp cargotipo ON ( cargotipo.codcargotipo = cargo.codcargotipo ) " +
                                "LEFT OUTER JOIN dependencia_teo depen ON ( vincdet.coddependencia = depen.coddependencia ) " +
                                "INNER JOIN DEPENDENCIA_TEO DP2 ON DP2.CODDEPENDENCIA = DEPENDENCIAPADREXTIPO_FREO(depen.CODDEPENDENCIA,1) LEFT OUTER JOIN cargodependencia_teo cargdep ON ( vincdet.coddependencia = cargdep.coddependencia " +
                                "AND vincdet.codcargoempresa = cargdep.codcargoempresa " +
                                "AND vincdet.coddedicacionlaboral = cargdep.coddedicacionlaboral ) " +
                                "LEFT OUTER JOIN grado_tpp gra ON ( gra.codgrado = vincdet.grado ) " +
                                "LEFT OUTER JOIN gradogrupo_tpp gragr ON ( gra.codgradogrupo = gragr.codgradogrupo ) " +
                                "LEFT OUTER JOIN nivelcontratacion_tpp nivcon ON ( vincdet.codnivelcontratacion = nivcon.codnivelcontratacion )  " +
                                "LEFT OUTER JOIN continuidadmotivo_tpp cont ON ( vinc.CODCONTINUIDADMOTIVO = cont.CODCONTINUIDADMOTIVO ) " +
                                "LEFT JOIN dependenciatipo_teo deptipo on deptipo.coddependenciatipo = depen.coddependenciatipo " +
                                "LEFT JOIN dependencia_teo deppadre on ( (deptipo.opciones not in (1,4) and deppadre.coddependencia = depen.codpadre) or (deptipo.opciones in (1,4) and deppadre.coddependencia = depen.coddependencia) )";
                            // Appended to both union halves: only grade groups 1 to 3, contracting
                            // levels 1 and 4 and position types 1 and 2 pass.
                            string condicion = " WHERE gragr.codgradogrupo in (1,2,3) AND nivcon.codnivelcontratacion in (1,4) AND cargotipo.codcargotipo in (1,2) ";
                            // Default used when the entity has no row for configuration code 6459;
                            // it then restricts the second union half to novelty code 0.
                            string configuracionTipoVinculacion = "0";
                            IDbCommand dc1;
                            using (dc1 = conexion.Motor.CrearCommand(cn))
                            {
                                // Read from the entity database, not the central one, so each
                                // entity can configure its own novelty codes.
                                dc1.CommandText = "select configuracion from configuracion_th where codconfiguracion = 6459";
                            }
                            DataTable conf = conexion.Motor.CargarDatos(dc1);
                            // Only the first row's first column is used if several rows exist.
                            if (conf.Rows.Count != 0)
                            {
                                configuracionTipoVinculacion = conf.Rows[0].ItemArray[0].ToString();
                            }
                            // Main report command, built through the central Motor and its
                            // connection, with parameters bound by that same Motor.
                            dc = _contexto.Motor.CrearCommand(cnBD);
                            // The first half takes detail rows with tiporeg 2 whose vinculación
                            // was created in the range. The second half joins the novelty table
                            // and takes tiporeg 1 or 2 details whose own creation date is in the
                            // range and whose novelty code is in the configured list, spliced in
                            // as text, so a stored "3,7" becomes IN (3,7). UNION ALL keeps a row
                            // that matches both halves twice.
                            dc.CommandText = query + condicion +
                            " AND vincdet.tiporeg = 2  " +
                            "AND vinc.fechacreacion BETWEEN " + _contexto.Motor.CrearParam(dc, "FechaIni", DbType.Date) + " AND " + _contexto.Motor.CrearParam(dc, "FechaFin", DbType.Date) + "  " +
                            "UNION ALL " + query +
                            " INNER JOIN vinculacionnovedad_tpp   vincnov ON ( vincdet.codvinculacionnovedad = vincnov.codvinculacionnovedad ) " + condicion +
                            "AND vincnov.codvinculacionnovedad IN (" + configuracionTipoVinculacion + ") " + 
                            "AND vincdet.tiporeg in ( 1, 2 )  " +
                            "AND vincdet.fechacreacion BETWEEN " + _contexto.Motor.CrearParam(dc, "FechaIni", DbType.Date) + " AND " + _contexto.Motor.CrearParam(dc, "FechaFin", DbType.Date) + " ";
                            // Values are assigned after the whole command text is built; each
                            // parameter name is declared twice in the text and receives the same
                            // value.
                            _contexto.Motor.ValorParam(dc, "FechaIni", FechaInicio);
                            _contexto.Motor.ValorParam(dc, "FechaFin", FechaFin);
                            // Executed through the entity connection's Motor.
                            DataTable respuestaDatos = conexion.Motor.CargarDatos(dc);
                            // Reset per entity so the filter loop below handles only this entity's
                            // rows, while respuesta keeps the earlier entities' results.
                            consulta = new List<ConsultaNuevasVinculacionesPruebaPropiedadModel>();
                            // Positions follow the SELECT list: 24 to 26 are continuity, motive
                            // code and the configured motive list, 27 and 28 the grade group.
                            // Database nulls come back as DBNull, whose ToString is empty, so null
                            // columns end up as empty strings rather than null.
                            for (int i = 0; i < respuestaDatos.Rows.Count; i++)
                            {
                                // The two date columns are tested on their text and converted only
                                // when not empty, then formatted as dd/MM/yyyy. Every other column
                                // is copied as text.
                                registro = new ConsultaNuevasVinculacionesPruebaPropiedadModel
                                {
                                    Configuracion = respuestaDatos.Rows[i].ItemArray[0] == null ? "" : respuestaDatos.Rows[i].ItemArray[0].ToString(),
                                    CodCargo = respuestaDatos.Rows[i].ItemArray[1] == null ? "" : respuestaDatos.Rows[i].ItemArray[1].ToString(),
                                    Cargo = respuestaDatos.Rows[i].ItemArray[2] == null ? "" : respuestaDatos.Rows[i].ItemArray[2].ToString(),
                                    CodCargoNivel = respuestaDatos.Rows[i].ItemArray[3] == null ? "" : respuestaDatos.Rows[i].ItemArray[3].ToString(),
                                    CodDependencia = respuestaDatos.Rows[i].ItemArray[4] == null ? "" : respuestaDatos.Rows[i].ItemArray[4].ToString(),
                                    Dependencia = respuestaDatos.Rows[i].ItemArray[5] == null ? "" : respuestaDatos.Rows[i].ItemArray[5].ToString(),
                                    CodAreaEducativa = respuestaDatos.Rows[i].ItemArray[6] == null ? "" : respuestaDatos.Rows[i].ItemArray[6].ToString(),
                                    CodAreaEducativaTecnica = respuestaDatos.Rows[i].ItemArray[7] == null ? "" : respuestaDatos.Rows[i].ItemArray[7].ToString(),
                                    CodNivelContratacion = respuestaDatos.Rows[i].ItemArray[8] == null ? "" : respuestaDatos.Rows[i].ItemArray[8].ToString(),
                                    Nombre1 = respuestaDatos.Rows[i].ItemArray[9] == null ? "" : respuestaDatos.Rows[i].ItemArray[9].ToString(),
                                    Nombre2 = respuestaDatos.Rows[i].ItemArray[10] == null ? "" : respuestaDatos.Rows[i].ItemArray[10].ToString(),
                                    Apellido1 = respuestaDatos.Rows[i].ItemArray[11] == null ? "" : respuestaDatos.Rows[i].ItemArray[11].ToString(),
                                    Apellido2 = respuestaDatos.Rows[i].ItemArray[12] == null ? "" : respuestaDatos.Rows[i].ItemArray[12].ToString(),
                                    Sexo = respuestaDatos.Rows[i].ItemArray[13] == null ? "" : respuestaDatos.Rows[i].ItemArray[13].ToString(),
                                    NumDocumento = respuestaDatos.Rows[i].ItemArray[14] == null ? "" : respuestaDatos.Rows[i].ItemArray[14].ToString(),
                                    CodTipoDocumento = respuestaDatos.Rows[i].ItemArray[15] == null ? "" : respuestaDatos.Rows[i].ItemArray[15].ToString(),
                                    NombramientoCodActoAdmin = respuestaDatos.Rows[i].ItemArray[16] == null ? "" : respuestaDatos.Rows[i].ItemArray[16].ToString(),
                                    NombramientoFecha = respuestaDatos.Rows[i].ItemArray[17].ToString() == "" ? "" : Convert.ToDateTime(respuestaDatos.Rows[i].ItemArray[17]).ToString("dd/MM/yyyy"),
                                    NombramientoNumero = respuestaDatos.Rows[i].ItemArray[18] == null ? "" : respuestaDatos.Rows[i].ItemArray[18].ToString(),
                                    PosesionCodActoAdministrativo = respuestaDatos.Rows[i].ItemArray[19] == null ? "" : respuestaDatos.Rows[i].ItemArray[19].ToString(),
                                    PosesionFecha = respuestaDatos.Rows[i].ItemArray[20].ToString() == "" ? "" : Convert.ToDateTime(respuestaDatos.Rows[i].ItemArray[20].ToString()).ToString("dd/MM/yyyy"),
                                    PosesionNumero = respuestaDatos.Rows[i].ItemArray[21] == null ? "" : respuestaDatos.Rows[i].ItemArray[21].ToString(),
                                    CodDependenciaTipo = respuestaDatos.Rows[i].ItemArray[22] == null ? "" : respuestaDatos.Rows[i].ItemArray[22].ToString(),
                                    CodAlterno = respuestaDatos.Rows[i].ItemArray[23] == null ? "" : respuestaDatos.Rows[i].ItemArray[23].ToString(),
                                    Continuidad = respuestaDatos.Rows[i].ItemArray[24] == null ? "" : respuestaDatos.Rows[i].ItemArray[24].ToString(),
                                    CodContinuidadMotivo = respuestaDatos.Rows[i].ItemArray[25] == null ? "" : respuestaDatos.Rows[i].ItemArray[25].ToString(),
                                    Configmotivo = respuestaDatos.Rows[i].ItemArray[26] == null ? "" : respuestaDatos.Rows[i].ItemArray[26].ToString(),
                                    CodGradoGrupo = respuestaDatos.Rows[i].ItemArray[27] == null ? "" : respuestaDatos.Rows[i].ItemArray[27].ToString(),
                                    GradoGrupo = respuestaDatos.Rows[i].ItemArray[28] == null ? "" : respuestaDatos.Rows[i].ItemArray[28].ToString()
                                };
                                // Each raw row is added once, even if it later fails the
                                // continuity filter.
                                consulta.Add(registro);
                            }
                            // Keeps every row whose Continuidad is not "S"; rows with "S" survive
                            // only when their motive code is listed in Configmotivo. Example:
                            // Continuidad "S", motive "12", Configmotivo "12,15" is kept; motive
                            // "1" with the same list is dropped; Continuidad "N" is kept
                            // regardless of motive.
                            foreach (ConsultaNuevasVinculacionesPruebaPropiedadModel item in consulta)
                            {
                                // Comparison is exact and case-sensitive, so "s" goes to the else
                                // branch and is kept unconditionally.
                                if (item.Continuidad.Equals("S"))
                                {
                                    // configmotivo is split on commas and each code is compared
                                    // whole. With configmotivo "12,15", only "12" or "15" matches.
                                    if (item.Configmotivo.Split(',').Select(m => m.Trim()).Contains(item.CodContinuidadMotivo))
                                    {
                                        // Copies every output field except Configmotivo into a
                                        // fresh base-model instance; because item is typed as the
                                        // derived model, Continuidad and CodContinuidadMotivo are
                                        // read from the derived properties that the mapping
                                        // filled.
                                        NuevasVinculacionesPruebaPropiedadModel registroItem = new NuevasVinculacionesPruebaPropiedadModel()
                                        {
                                            Apellido1 = item.Apellido1,
                                            Apellido2 = item.Apellido2,
                                            Cargo = item.Cargo,
                                            CodAlterno = item.CodAlterno,
                                            CodAreaEducativa = item.CodAreaEducativa,
                                            CodAreaEducativaTecnica = item.CodAreaEducativaTecnica,
                                            CodCargo = item.CodCargo,
                                            CodCargoNivel = item.CodCargoNivel,
                                            CodContinuidadMotivo = item.CodContinuidadMotivo,
                                            CodDependencia = item.CodDependencia,
                                            CodDependenciaTipo = item.CodDependenciaTipo,
                                            CodGradoGrupo = item.CodGradoGrupo,
                                            CodTipoDocumento = item.CodTipoDocumento,
                                            CodNivelContratacion = item.CodNivelContratacion,
                                            Configuracion = item.Configuracion,
                                            Continuidad = item.Continuidad,
                                            Dependencia = item.Dependencia,
                                            GradoGrupo = item.GradoGrupo,
                                            NombramientoCodActoAdmin = item.NombramientoCodActoAdmin,
                                            NombramientoFecha = item.NombramientoFecha,
                                            NombramientoNumero = item.NombramientoNumero,
                                            Nombre1 = item.Nombre1,
                                            Nombre2 = item.Nombre2,
                                            NumDocumento = item.NumDocumento,
                                            PosesionCodActoAdministrativo = item.PosesionCodActoAdministrativo,
                                            PosesionFecha = item.PosesionFecha,
                                            PosesionNumero = item.PosesionNumero,
                                            Sexo = item.Sexo
                                        };
                                        // Appended to the list shared by all entities.
                                        respuesta.Add(registroItem);
                                    }
                                }
                                else
                                {
                                    // Same field-by-field copy as the matching-motive branch; a
                                    // new field must be added to both copies to appear in the
                                    // output.
                                    NuevasVinculacionesPruebaPropiedadModel registroItem = new NuevasVinculacionesPruebaPropiedadModel()
                                    {
                                        Apellido1 = item.Apellido1,
                                        Apellido2 = item.Apellido2,
                                        Cargo = item.Cargo,
                                        CodAlterno = item.CodAlterno,
                                        CodAreaEducativa = item.CodAreaEducativa,
                                        CodAreaEducativaTecnica = item.CodAreaEducativaTecnica,
                                        CodCargo = item.CodCargo,
                                        CodCargoNivel = item.CodCargoNivel,
                                        CodContinuidadMotivo = item.CodContinuidadMotivo,
                                        CodDependencia = item.CodDependencia,
                                        CodDependenciaTipo = item.CodDependenciaTipo,
                                        CodGradoGrupo = item.CodGradoGrupo,
                                        CodTipoDocumento = item.CodTipoDocumento,
                                        CodNivelContratacion = item.CodNivelContratacion,
                                        Configuracion = item.Configuracion,
                                        Continuidad = item.Continuidad,
                                        Dependencia = item.Dependencia,
                                        GradoGrupo = item.GradoGrupo,
                                        NombramientoCodActoAdmin = item.NombramientoCodActoAdmin,
                                        NombramientoFecha = item.NombramientoFecha,
                                        NombramientoNumero = item.NombramientoNumero,
                                        Nombre1 = item.Nombre1,
                                        Nombre2 = item.Nombre2,
                                        NumDocumento = item.NumDocumento,
                                        PosesionCodActoAdministrativo = item.PosesionCodActoAdministrativo,
                                        PosesionFecha = item.PosesionFecha,
                                        PosesionNumero = item.PosesionNumero,
                                        Sexo = item.Sexo
                                    };
                                    respuesta.Add(registroItem);
                                }
                            }
                        }
                    });
                    //Auditoria
                    string CodModulo = "API";
                    // Permission code checked at the start of the method is reused here as the
                    // audit module code.
                    string CodModuloAuditoria = "APINUEVINPP";
                    string Accion = "E";
                    // DateTime values are formatted with string.Format's default current-culture
                    // format, so the audit text depends on the server culture.
                    string Detalle =
                        "Consulta reporte: 18383 - CNSC  Consulta de nuevas vinculaciones" +
                        ", EntidadInicial=" + entidadInicio +
                        ", EntidadFinal= " + EntidadFinal +
                        string.Format(", FechaInicio={0}", FechaInicio) +
                        string.Format(", FechaFin={0}", FechaFin);


                    // Written once after all entities, and only on the success path; an exception
                    // anywhere above skips the audit entry.
                    _contexto.Motor.Auditoria.Pista(CodModulo, CodModuloAuditoria, Accion, Detalle);
                    //Fin Auditoria
                    _responseService.Estado = true;
                    // Sorts by entity code as a string, so "10" is placed before "9". OrderBy is
                    // stable, so rows of one entity keep their database order. The count passed is
                    // the number of rows after filtering.
                    _responseService.EstablecerRespuesta(true, respuesta.OrderBy(x => x.Configuracion), respuesta.Count());

                    return _responseService;
                }
            }
            catch (Exception e)
            {
                // Any earlier rows are discarded; the caller only receives the message and Estado
                // false.
                _responseService.Errores.Add(_exceptionHandler.GetMessage(e));
                _responseService.Estado = false;
                return _responseService;
            }
        }

        /// <summary>
        /// Output row of NuevasVacantes, one per confirmed retirement. Retirement dates are
        /// dd/MM/yyyy strings or null when the column was empty.
        /// </summary>
        public class NuevasVacantesModel
        {
            public string Configuracion { get; set; }
            public string CodCargo { get; set; }
            public string Cargo { get; set; }
            public string CodCargoNivel { get; set; }
            public string CodDependencia { get; set; }
            public string Dependencia { get; set; }
            public string CodAreaEducativa { get; set; }
            public string CodAreaEducativaTecnica { get; set; }
            public string RetiroFecha { get; set; }
            public string RetiroCodActoAdministrativo { get; set; }
            public string RetiroFechaActoAdministrativo { get; set; }
            public string RetiroNumeroActoAdministrativo { get; set; }
            public string CodCausaRetiro { get; set; }
            public string CodNivelContratacion { get; set; }
            public string NumDocumento { get; set; }
            public string CodTipoDocumento { get; set; }
            public string Nombre1 { get; set; }
            public string Nombre2 { get; set; }
            public string Apellido1 { get; set; }
            public string Apellido2 { get; set; }
            public string Sexo { get; set; }
            public string CodDependenciaTipo { get; set; }
            public string CodAlterno { get; set; }
            /// <summary>
            /// Declared as object with internal setters; the mapping stores a non-empty string or
            /// null, and callers outside this assembly can only read it.
            /// </summary>
            public object CodGradoGrupo { get; internal set; }
            public object GradoGrupo { get; internal set; }
        }
        /// <summary>
        /// Lists retirements confirmed for each entity in the code range whose liquidation date
        /// falls between FechaInicio and FechaFin inclusive. It follows the same alias, decryption
        /// and per-entity connection path as the appointments report, without post-filtering rows
        /// in C#.
        /// </summary>
        public async Task<IResponseService> NuevasVacantes(string entidadInicio, string EntidadFinal, DateTime FechaInicio, DateTime FechaFin)
        {

            // Accumulates retirements from every entity; never reset inside the loop.
            List<NuevasVacantesModel> respuesta = new List<NuevasVacantesModel>();
            NuevasVacantesModel registro = new NuevasVacantesModel();
            // One element per entity database to query.
            List<AliasNumeroDet> aliasNumero = new List<AliasNumeroDet>();
            string Entidad = string.Empty;
            try
            {
                using (PPContext db = new PPContext(_contexto.Motor))
                {
                    IDbConnection cnBD = _contexto.Motor.CrearConnection();
                    // A denied permission throws before the alias catalog is read and is reported
                    // through the catch block.
                    _contexto.Motor.Seguridad.Permiso("APINUEVACPP", "E");
                    IDbCommand dc;
                    using (dc = _contexto.Motor.CrearCommand(cnBD))
                    {
                        // Same numeric range rule as the other reports: codentrada is cast to int
                        // before comparison with the two bounds.
                        dc.CommandText = "select * from aliasnumerodet_th aliasdet " +
                        "inner join conexion_th conexion on conexion.codconexion = aliasdet.codsalida " +
                        "where codaliasnumero = 'SECRETARIASREPORTE' and cast(codentrada as int) between " + _contexto.Motor.CrearParam(dc, "EntidadInicio", entidadInicio) + " and " + _contexto.Motor.CrearParam(dc, "EntidadFinal", EntidadFinal) + " ";
                    }
                    // All alias rows are loaded before any entity connection is built.
                    DataTable respuestaDatos = _contexto.Motor.CargarDatos(dc);
                    // Positional mapping assumes three alias columns followed by eight connection
                    // columns.
                    for (int i = 0; i < respuestaDatos.Rows.Count; i++)
                    {
                        AliasNumeroDet AliasNumeroDetModel = new AliasNumeroDet
                        {
                            CodAliasNumero = respuestaDatos.Rows[i].ItemArray[0].ToString(),
                            CodEntrada = respuestaDatos.Rows[i].ItemArray[1].ToString(),
                            CodSalida = respuestaDatos.Rows[i].ItemArray[2].ToString(),
                            CodConexion = respuestaDatos.Rows[i].ItemArray[3].ToString(),
                            CadenaConexion = respuestaDatos.Rows[i].ItemArray[4].ToString(),
                            UsuarioBd = respuestaDatos.Rows[i].ItemArray[5].ToString(),
                            ClaveBd = respuestaDatos.Rows[i].ItemArray[6].ToString(),
                            TipoBd = respuestaDatos.Rows[i].ItemArray[7].ToString(),
                            ProvedorBd = respuestaDatos.Rows[i].ItemArray[8].ToString(),
                            Activa = respuestaDatos.Rows[i].ItemArray[9].ToString(),
                            CadenaConexionRpt = respuestaDatos.Rows[i].ItemArray[10].ToString(),

                        };
                        aliasNumero.Add(AliasNumeroDetModel);
                    }
                    // Entities are processed sequentially; a failure in one ends the whole report
                    // with no partial result.
                    aliasNumero.ForEach(x =>
                    {
                        // Decrypted only in memory, right before the connection is created.
                        string Clave = ToolkitSt.Desencriptar(x.ClaveBd);
                        // Non-numeric provider or type values make Convert.ToInt32 throw, which
                        // ends the report through the catch block.
                        Conexion conexion = new Conexion(x.UsuarioBd, Clave, x.CadenaConexion, Convert.ToInt32(x.ProvedorBd), Convert.ToInt32(x.TipoBd), "1", _hostLocal, _seguridadIntegrada, _ipRemote, _ipLocal, "1")
                        {
                            Certificado = { Usuario = x.UsuarioBd }
                        };
                        // Replaces the connection held on the HumanoDbContext type, so it follows
                        // the entity currently processed.
                        HumanoDbContext.Conexion = conexion;
                        // Context over the entity connection, disposed at the end of each
                        // iteration.
                        using (PPContext dbRp = new PPContext(conexion.Motor))
                        {
                            IDbConnection cn = conexion.Motor.CrearConnection();
                            IDbCommand dc1;
                            using (dc1 = conexion.Motor.CrearCommand(cn))
                            {
                                // Only the most recent detail per vinculación, by fechaini among
                                // tiporeg 1 and 2, is joined, so one retirement yields one row
                                // unless several details share that latest date. Rows must also be
                                // confirmed ('S'), in grade groups 1 to 3, contracting levels 1
                                // and 4 and position types 1 and 2. The first column is a constant
                                // empty string; the entity code is supplied in C# instead.
                                dc1.CommandText = @"SELECT
                                        '' as configuracion,
                                        cargo.codcargo,
                                        cargo.cargo,
                                        cargo.codcargonivel,
                                        depen.coddependencia,
                                        (select dependencia from dependencia_teo where coddependencia = nvl(DependenciaGobiernaXTipo_FREO(depen.coddependencia,4),DependenciaGobiernaXTipo_FREO(depen.coddependencia,1))) as dependencia,
                                        vincdet.codareaeducativa,
                                        vincdet.codareaeducativatecnica,
                                        vinc.retirofecha,
                                        vinc.retirocodactoadministrativo,
                                        vinc.retirofechaactoadministrativo,
                                        vinc.retironumeroactoadministrativo,
                                        vinc.codcausaretiro,
                                        vincdet.codnivelcontratacion, 
                                        empl.numdocumento,
                                        empl.codtipodocumento,
                                        empl.nombre1,
                                        empl.nombre2,
                                        empl.apellido1,
                                        empl.apellido2,
                                        empl.sexo,
                                        depen.coddependenciatipo,
                                        (SELECT codalterno FROM dependencia_teo WHERE coddependencia = nvl(dependenciagobiernaxtipo_freo(depen.coddependencia, 4),dependenciagobiernaxtipo_freo(depen.coddependencia, 1))) AS codalterno,
                                        gragr.codgradogrupo,
                                        gragr.gradogrupo
                                    FROM
                                        vinculacion_tpp       vinc
                                        LEFT OUTER JOIN vinculaciondet_tpp    vincdet ON ( vinc.numvinculacion = vincdet.numvinculacion )
                                        LEFT OUTER JOIN empleado_tpp          empl ON ( vinc.codempleado = empl.codempleado )
                                        LEFT OUTER JOIN cargoempresa_tpp      caremp ON ( caremp.codcargoempresa = vincdet.codcargoempresa )
                                        LEFT OUTER JOIN cargo_tpp             cargo ON ( caremp.codcargo = cargo.codcargo )
                                        LEFT OUTER JOIN cargotipo_tpp         cargotipo ON ( cargotipo.codcargotipo = cargo.codcargotipo )
                                        LEFT OUTER JOIN dependencia_teo       depen ON ( vincdet.coddependencia = depen.coddependencia )
                                        LEFT OUTER JOIN cargodependencia_teo  cargdep ON ( vincdet.coddependencia = cargdep.coddependencia
                                                                                          AND vincdet.codcargoempresa = cargdep.codcargoempresa
                                                                                          AND vincdet.coddedicacionlaboral = cargdep.coddedicacionlaboral )
                                        LEFT OUTER JOIN grado_tpp             gra ON ( gra.codgrado = vincdet.grado )
                                        LEFT OUTER JOIN gradogrupo_tpp        gragr ON ( gra.codgradogrupo = gragr.codgradogrupo )
                                        LEFT OUTER JOIN nivelcontratacion_tpp nivcon ON ( vincdet.codnivelcontratacion = nivcon.codnivelcontratacion )
                                        LEFT JOIN dependenciatipo_teo   deptipo on deptipo.coddependenciatipo = depen.coddependenciatipo
                                        LEFT JOIN dependencia_teo deppadre on ( (deptipo.opciones not in (1,4) and deppadre.coddependencia = depen.codpadre) or (deptipo.opciones in (1,4) and deppadre.coddependencia = depen.coddependencia) )
                                     WHERE vinc.retirofechaliq BETWEEN " + _contexto.Motor.CrearParam(dc1, "FechaIni", DbType.Date) + " AND " + _contexto.Motor.CrearParam(dc1, "FechaFin", DbType.Date) + @" 
                                     AND gragr.codgradogrupo IN( 1, 2, 3 )
                                     AND nivcon.codnivelcontratacion IN( 1, 4 )
                                     AND vincdet.tiporeg in (1, 2)
                                     AND cargotipo.codcargotipo IN( 1, 2 )
                                     AND vinc.retiroconfirmado = 'S'
                                     and vincdet.fechaini = (select max(fechaini) from vinculaciondet_tpp vd where vd.numvinculacion = vinc.numvinculacion AND vd.tiporeg in (1,2))";
                                // Parameters are declared through the central Motor on the entity
                                // command and valued after the text is complete.
                                _contexto.Motor.ValorParam(dc1, "FechaIni", FechaInicio);
                                _contexto.Motor.ValorParam(dc1, "FechaFin", FechaFin);
                            // Runs on the entity database through the entity Motor.
                            DataTable respuestaDatosConfiguracion = conexion.Motor.CargarDatos(dc1);
                            // Cleared so a fresh object is created for every row and no instance
                            // is shared between entities.
                            registro = null;
                            for (int i = 0; i < respuestaDatosConfiguracion.Rows.Count; i++)
                            {
                                // Configuracion comes from the alias entry code, not from column
                                // 0. Null text columns become empty strings via DBNull.ToString,
                                // while the two dates and the grade group fields become null when
                                // empty.
                                registro = new NuevasVacantesModel()
                                {
                                    Configuracion = x.CodEntrada,
                                    CodCargo = respuestaDatosConfiguracion.Rows[i].ItemArray[1].ToString(),
                                    Cargo = respuestaDatosConfiguracion.Rows[i].ItemArray[2].ToString(),
                                    CodCargoNivel = respuestaDatosConfiguracion.Rows[i].ItemArray[3].ToString(),
                                    CodDependencia = respuestaDatosConfiguracion.Rows[i].ItemArray[4].ToString(),
                                    Dependencia = respuestaDatosConfiguracion.Rows[i].ItemArray[5].ToString(),
                                    CodAreaEducativa = respuestaDatosConfiguracion.Rows[i].ItemArray[6].ToString(),
                                    CodAreaEducativaTecnica = respuestaDatosConfiguracion.Rows[i].ItemArray[7].ToString(),
                                    RetiroFecha = respuestaDatosConfiguracion.Rows[i].ItemArray[8].ToString() != string.Empty ? DateTime.Parse(respuestaDatosConfiguracion.Rows[i].ItemArray[8].ToString()).ToString("dd/MM/yyyy") : null,
                                    RetiroCodActoAdministrativo = respuestaDatosConfiguracion.Rows[i].ItemArray[9].ToString(),
                                    RetiroFechaActoAdministrativo = respuestaDatosConfiguracion.Rows[i].ItemArray[10].ToString() != string.Empty ? DateTime.Parse(respuestaDatosConfiguracion.Rows[i].ItemArray[10].ToString()).ToString("dd/MM/yyyy") : null,
                                    RetiroNumeroActoAdministrativo = respuestaDatosConfiguracion.Rows[i].ItemArray[11].ToString(),
                                    CodCausaRetiro = respuestaDatosConfiguracion.Rows[i].ItemArray[12].ToString(),
                                    CodNivelContratacion = respuestaDatosConfiguracion.Rows[i].ItemArray[13].ToString(),
                                    NumDocumento = respuestaDatosConfiguracion.Rows[i].ItemArray[14].ToString(),
                                    CodTipoDocumento = respuestaDatosConfiguracion.Rows[i].ItemArray[15].ToString(),
                                    Nombre1 = respuestaDatosConfiguracion.Rows[i].ItemArray[16].ToString(),
                                    Nombre2 = respuestaDatosConfiguracion.Rows[i].ItemArray[17].ToString(),
                                    Apellido1 = respuestaDatosConfiguracion.Rows[i].ItemArray[18].ToString(),
                                    Apellido2 = respuestaDatosConfiguracion.Rows[i].ItemArray[19].ToString(),
                                    Sexo = respuestaDatosConfiguracion.Rows[i].ItemArray[20].ToString(),
                                    CodDependenciaTipo = respuestaDatosConfiguracion.Rows[i].ItemArray[21].ToString(),
                                    CodAlterno = respuestaDatosConfiguracion.Rows[i].ItemArray[22].ToString(),
                                    CodGradoGrupo = respuestaDatosConfiguracion.Rows[i].ItemArray[23].ToString() != string.Empty ? respuestaDatosConfiguracion.Rows[i].ItemArray[23].ToString() : null,
                                    GradoGrupo = respuestaDatosConfiguracion.Rows[i].ItemArray[24].ToString() != string.Empty ? respuestaDatosConfiguracion.Rows[i].ItemArray[24].ToString() : null
                                };
                                // Added to the list shared by all entities.
                                respuesta.Add(registro);
                            }
                            }
                        }
                    });
                    //Auditoria
                    string CodModulo = "API";
                    // Same code as the permission checked at the start of the method.
                    string CodModuloAuditoria = "APINUEVACPP";
                    string Accion = "E";
                    // The pieces are concatenated without separators, so the audit text runs the
                    // labels and values together.
                    string Detalle =
                        "Consulta reporte: 18384- CNSC Consulta de nuevas vacantes" +
                        "EntidadInicial=" + entidadInicio +
                        "EntidadFinal= " + EntidadFinal +
                        string.Format("FechaInicio={0}", FechaInicio) +
                        string.Format("FechaFin={0}", FechaFin);


                    // Only reached after every entity has been processed without an exception.
                    _contexto.Motor.Auditoria.Pista(CodModulo, CodModuloAuditoria, Accion, Detalle);
                    //Fin Auditoria
                    _responseService.Estado = true;
                    // Ordered by entity code as text; stable ordering keeps each entity's rows in
                    // the order the database returned them.
                    _responseService.EstablecerRespuesta(true, respuesta.OrderBy(x => x.Configuracion), respuesta.Count());

                    return _responseService;
                }
            }
            catch (Exception e)
            {
                // Partial results are dropped; the response only signals the failure.
                _responseService.Errores.Add(_exceptionHandler.GetMessage(e));
                _responseService.Estado = false;
                return _responseService;
            }
        }
        #region Modelo AliasNumeroDet

        /// <summary>
        /// One alias row joined with its connection record, read positionally from select *. It is
        /// the only input the report methods need to open an entity database.
        /// </summary>
        public class AliasNumeroDet
        {
            public string CodAliasNumero { get; set; }
            public string CodEntrada { get; set; }
            public string CodSalida { get; set; }
            public string CodConexion { get; set; }
            public string CadenaConexion { get; set; }
            public string UsuarioBd { get; set; }
            /// <summary>
            /// Holds the encrypted password; it is turned into plain text only through
            /// ToolkitSt.Desencriptar when a connection is built.
            /// </summary>
            public string ClaveBd { get; set; }
            /// <summary>
            /// Parsed with Convert.ToInt32 when building a Conexion, so it must contain digits
            /// only.
            /// </summary>
            public string TipoBd { get; set; }
            /// <summary>
            /// Parsed with Convert.ToInt32 as the provider argument of Conexion.
            /// </summary>
            public string ProvedorBd { get; set; }
            public string Activa { get; set; }
            public string CadenaConexionRpt { get; set; }
        }
        #endregion
        /// <summary>
        /// Output row of CargosEntidadesTerritoriales. Besides occupant data, it carries the number
        /// of occurrences configured for the position in the dependency and whether this row
        /// exceeds that number.
        /// </summary>
        public class CargosEntidadesTerritorialesPropiedadModel
        {
            public string Configuracion { get; set; }
            public string CodCargo { get; set; }
            public string Cargo { get; set; }
            public string CodCargoNivel { get; set; }
            public string CodDependencia { get; set; }
            public string CodNivelContratacion { get; set; }
            public string CodAreaEducativa { get; set; }
            public string CodAreaEducativaTecnica { get; set; }
            public string Dependencia { get; set; }
            public string Nombre1 { get; set; }
            public string Nombre2 { get; set; }
            public string Apellido1 { get; set; }
            public string Apellido2 { get; set; }
            public string Sexo { get; set; }
            public string NumDocumento { get; set; }
            public string CodTipoDocumento { get; set; }
            public string FechaIni { get; set; }
            public string CodVinculacionTipo { get; set; }
            public string CodCiudadUbicacionLaboral { get; set; }
            public string NombramientoCodActoAdmin { get; set; }
            public string NombramientoFecha { get; set; }
            public string NombramientoNumero { get; set; }
            public string PosesionCodActoAdministrativo { get; set; }
            public string PosesionFecha { get; set; }
            public string PosesionNumero { get; set; }
            public string CodDependenciaTipo { get; set; }
            public string CodAlterno { get; set; }
            public string CodGradoGrupo { get; set; }
            public string GradoGrupo { get; set; }
            /// <summary>
            /// Configured occurrence count as text; the mapping stores "0" when the column is empty
            /// and the grouping step parses it with long.Parse.
            /// </summary>
            public string OcurrenciaCargo { get; set; }
            /// <summary>
            /// "N" for rows within the configured occurrences, including padded empty rows, and "S"
            /// for occupants beyond the count.
            /// </summary>
            public string Excedente { get; set; }
        }

        /// <summary>
        /// Lists positions per dependency for each entity in the code range, together with their
        /// occupants, padded with empty rows up to the configured number of occurrences and with
        /// extra occupants flagged. Which SQL is used depends on configuration code 6020 in each
        /// entity database; entities without that configuration row contribute nothing.
        /// </summary>
        public async Task<IResponseService> CargosEntidadesTerritoriales(string entidadInicio, string EntidadFinal)
        {
            // Rows of the entity currently processed; replaced for each entity before grouping.
            List<CargosEntidadesTerritorialesPropiedadModel> respuesta = new List<CargosEntidadesTerritorialesPropiedadModel>();
            // Final result; each entity's grouped rows are appended to it.
            List<CargosEntidadesTerritorialesPropiedadModel> respuestaReporte = new List<CargosEntidadesTerritorialesPropiedadModel>();
            CargosEntidadesTerritorialesPropiedadModel registro = new CargosEntidadesTerritorialesPropiedadModel();
            // One element per entity database in the requested range.
            List<AliasNumeroDet> aliasNumero = new List<AliasNumeroDet>();
            try
            {
                using (PPContext db = new PPContext(_contexto.Motor))
                {
                    IDbConnection cnBD = _contexto.Motor.CrearConnection();
                    // A denied permission ends the call through the catch block before any entity
                    // is read.
                    _contexto.Motor.Seguridad.Permiso("APICARGOTPP", "E");
                    IDbCommand dc;
                    using (dc = _contexto.Motor.CrearCommand(cnBD))
                    {
                        // Entity codes are compared as integers after the cast, so the bounds act
                        // as a numeric range.
                        dc.CommandText = "select * from aliasnumerodet_th aliasdet " +
                        "inner join conexion_th conexion on conexion.codconexion = aliasdet.codsalida " +
                        "where codaliasnumero = 'SECRETARIASREPORTE' and cast(codentrada as int) between " + _contexto.Motor.CrearParam(dc, "EntidadInicio", entidadInicio) + " and " + _contexto.Motor.CrearParam(dc, "EntidadFinal", EntidadFinal) + " ";
                    }
                    // All alias rows are read before the first entity connection is opened.
                    DataTable respuestaDatos = _contexto.Motor.CargarDatos(dc);
                    // Fields are taken by position, which assumes three alias columns ahead of
                    // eight connection columns.
                    for (int i = 0; i < respuestaDatos.Rows.Count; i++)
                    {
                        AliasNumeroDet AliasNumeroDetModel = new AliasNumeroDet
                        {
                            CodAliasNumero = respuestaDatos.Rows[i].ItemArray[0].ToString(),
                            CodEntrada = respuestaDatos.Rows[i].ItemArray[1].ToString(),
                            CodSalida = respuestaDatos.Rows[i].ItemArray[2].ToString(),
                            CodConexion = respuestaDatos.Rows[i].ItemArray[3].ToString(),
                            CadenaConexion = respuestaDatos.Rows[i].ItemArray[4].ToString(),
                            UsuarioBd = respuestaDatos.Rows[i].ItemArray[5].ToString(),
                            ClaveBd = respuestaDatos.Rows[i].ItemArray[6].ToString(),
                            TipoBd = respuestaDatos.Rows[i].ItemArray[7].ToString(),
                            ProvedorBd = respuestaDatos.Rows[i].ItemArray[8].ToString(),
                            Activa = respuestaDatos.Rows[i].ItemArray[9].ToString(),
                            CadenaConexionRpt = respuestaDatos.Rows[i].ItemArray[10].ToString(),

                        };
                        aliasNumero.Add(AliasNumeroDetModel);
                    }
                    // Entities are handled in alias query order; one failure aborts the entire
                    // report.
                    aliasNumero.ForEach(x =>
                    {
                        // Decryption happens per entity right before the connection object is
                        // built.
                        string Clave = ToolkitSt.Desencriptar(x.ClaveBd);
                        // Convert.ToInt32 on provider and type throws on non-numeric text, ending
                        // the report through the catch block.
                        Conexion conexion = new Conexion(x.UsuarioBd, Clave, x.CadenaConexion, Convert.ToInt32(x.ProvedorBd), Convert.ToInt32(x.TipoBd), "1", _hostLocal, _seguridadIntegrada, _ipRemote, _ipLocal, "1")
                        {
                            Certificado = { Usuario = x.UsuarioBd }
                        };
                        // Replaces the Conexion on the HumanoDbContext type for the current
                        // entity.
                        HumanoDbContext.Conexion = conexion;
                        // Disposed at the end of each entity iteration.
                        using (PPContext dbRp = new PPContext(conexion.Motor))
                        {
                            IDbConnection cn = conexion.Motor.CrearConnection();
                            IDbCommand dc1;
                            using (dc1 = conexion.Motor.CrearCommand(cn))
                            {
                                // Selects every column; only the second column of the first row is
                                // used below.
                                dc1.CommandText = "select * from configuracion_th where codconfiguracion = 6020";
                            }
                            DataTable respuestaDatosConfiguracion = conexion.Motor.CargarDatos(dc1);
                            // An entity without a row for code 6020 is skipped entirely, with no
                            // rows and no error.
                            if (respuestaDatosConfiguracion.Rows.Count > 0) {
                                // Second column of configuration_th as returned by select *;
                                // reordering that table's columns changes what is read.
                                object codigoConfiguracion = respuestaDatosConfiguracion.Rows[0].ItemArray[1];
                                
                                // Compared in upper case, so "n" also selects the union query; any
                                // other value, including empty, selects the occurrence-table
                                // query.
                                if (codigoConfiguracion.ToString().ToUpper() == "N")
                                {
                                    // The first half lists occupied positions: tiporeg 2 details
                                    // in active structures within grade groups 1 to 3, contracting
                                    // levels 1 and 4 and position types 1 and 2. The second half
                                    // starts from the position-per-dependency table with full
                                    // outer joins and keeps rows with no grade group and no
                                    // contracting level but an occurrence count above zero, i.e.
                                    // positions with no matching occupant detail. UNION removes
                                    // identical rows across and within both halves.
                                    dc1.CommandText = @"(select '' AS configuracion,
                                                        cargo.codcargo,
                                                        cargo.cargo,
                                                        cargo.codcargonivel,
                                                        dep.coddependencia,
                                                        vincdet.codnivelcontratacion,
                                                        vincdet.codareaeducativa,
                                                        vincdet.codareaeducativatecnica,
                                                        nvl((select dependencia from dependencia_teo where coddependencia = nvl(DependenciaGobiernaXTipo_FREO(dep.coddependencia,4),DependenciaGobiernaXTipo_FREO(dep.coddependencia,1))),dep.dependencia) as dependencia,
                                                        empl.nombre1,
                                                        empl.nombre2,
                                                        empl.apellido1,
                                                        empl.apellido2,
                                                        empl.sexo,
                                                        empl.numdocumento,
                                                        empl.codtipodocumento,
                                                        vincdet.fechaini,
                                                        vincdet.codvinculaciontipo,
                                                        vincdet.codciudadubicacionlaboral,
                                                        vinc.nombramientocodactoadmin,
                                                        vinc.nombramientofecha,
                                                        vinc.nombramientonumero,
                                                        vinc.posesioncodactoadministrativo,
                                                        vinc.posesionfecha,
                                                        vinc.posesionnumero,
                                                        dep.coddependenciatipo,
                                                        (SELECT codalterno FROM dependencia_teo WHERE coddependencia = nvl(dependenciagobiernaxtipo_freo(dep.coddependencia, 4),dependenciagobiernaxtipo_freo(dep.coddependencia, 1))) AS codalterno ,
                                                        gragr.codgradogrupo,
                                                        gragr.gradogrupo,
                                                        cargodep.ocurrenciacargo
                                                    from 
                                                        vinculaciondet_tpp vincdet
                                                        INNER JOIN vinculacion_tpp vinc on vinc.numvinculacion = vincdet.numvinculacion
                                                        LEFT JOIN empleado_tpp empl on empl.codempleado = vinc.codempleado
                                                        LEFT JOIN dependencia_teo dep on dep.coddependencia = vincdet.coddependencia
                                                        LEFT JOIN dependenciatipo_teo   deptipo on deptipo.coddependenciatipo = dep.coddependenciatipo
                                                        LEFT JOIN cargodependencia_teo cargodep on cargodep.coddependencia = dep.coddependencia and cargodep.codcargoempresa = vincdet.codcargoempresa 
                                                        LEFT JOIN grado_tpp grado on grado.codgrado = vincdet.grado
                                                        LEFT JOIN gradogrupo_tpp gragr on gragr.codgradogrupo = grado.codgradogrupo
                                                        LEFT JOIN nivelcontratacion_tpp nivelcon on nivelcon.codnivelcontratacion = vincdet.codnivelcontratacion
                                                        LEFT JOIN cargoempresa_tpp cargoemp on cargoemp.codcargoempresa = vincdet.codcargoempresa
                                                        LEFT JOIN cargo_tpp cargo on cargo.codcargo = cargoemp.codcargo
                                                        LEFT JOIN cargotipo_tpp cargotipo on cargotipo.codcargotipo = cargo.codcargotipo
                                                        LEFT JOIN plantaviacargoempresa_tah plantacargoemp on plantacargoemp.codcargoempresa = vincdet.codcargoempresa
                                                        INNER JOIN dependencia_teo deppadre on ( (deptipo.opciones not in (1,4) and deppadre.coddependencia = dep.codpadre) or (deptipo.opciones in (1,4) and deppadre.coddependencia = dep.coddependencia) )
                                                        INNER JOIN estructura_teo est on est.codestructura = dep.codestructura and est.estado = 'A'
                                                    WHERE
                                                        gragr.codgradogrupo IN ( 1, 2, 3 )
                                                        AND nivelcon.codnivelcontratacion IN ( 1, 4 )
                                                        and vincdet.tiporeg = 2
                                                        AND cargotipo.codcargotipo IN ( 1, 2 )
                                                    )
                                                    UNION
                                                    (select
                                                        '' AS configuracion,
                                                        cargo.codcargo,
                                                        cargo.cargo,
                                                        cargo.codcargonivel,
                                                        dep.coddependencia,
                                                        vincdet.codnivelcontratacion,
                                                        vincdet.codareaeducativa,
                                                        vincdet.codareaeducativatecnica,
                                                        nvl((select dependencia from dependencia_teo where coddependencia = nvl(DependenciaGobiernaXTipo_FREO(dep.coddependencia,4),DependenciaGobiernaXTipo_FREO(dep.coddependencia,1))),dep.dependencia) as dependencia,
                                                        empl.nombre1,
                                                        empl.nombre2,
                                                        empl.apellido1,
                                                        empl.apellido2,
                                                        empl.sexo,
                                                        empl.numdocumento,
                                                        empl.codtipodocumento,
                                                        vincdet.fechaini,
                                                        vincdet.codvinculaciontipo,
                                                        vincdet.codciudadubicacionlaboral,
                                                        vinc.nombramientocodactoadmin,
                                                        vinc.nombramientofecha,
                                                        vinc.nombramientonumero,
                                                        vinc.posesioncodactoadministrativo,
                                                        vinc.posesionfecha,
                                                        vinc.posesionnumero,
                                                        dep.coddependenciatipo,
                                                        (SELECT codalterno FROM dependencia_teo WHERE coddependencia = nvl(dependenciagobiernaxtipo_freo(dep.coddependencia, 4),dependenciagobiernaxtipo_freo(dep.coddependencia, 1))) AS codalterno,
                                                        gragr.codgradogrupo,
                                                        gragr.gradogrupo,
                                                        cargodep.ocurrenciacargo
                                                    from cargodependencia_teo cargodep 
                                                        full outer join dependencia_teo dep on cargodep.coddependencia = dep.coddependencia
                                                        full outer join vinculaciondet_tpp vincdet on vincdet.coddependencia = dep.coddependencia and vincdet.codcargoempresa = cargodep.codcargoempresa and vincdet.tiporeg = 2 and vincdet.codnivelcontratacion IN ( 1, 4 )
                                                        left JOIN vinculacion_tpp vinc on vinc.numvinculacion = vincdet.numvinculacion
                                                        LEFT JOIN grado_tpp grado on grado.codgrado = vincdet.grado
                                                        LEFT JOIN gradogrupo_tpp gragr on gragr.codgradogrupo = grado.codgradogrupo
                                                        LEFT JOIN nivelcontratacion_tpp nivelcon on nivelcon.codnivelcontratacion = vincdet.codnivelcontratacion
                                                        LEFT JOIN cargoempresa_tpp cargoemp on cargoemp.codcargoempresa = cargodep.codcargoempresa
                                                        LEFT JOIN cargo_tpp cargo on cargo.codcargo = cargoemp.codcargo
                                                        LEFT JOIN cargotipo_tpp cargotipo on cargotipo.codcargotipo = cargo.codcargotipo
                                                        LEFT JOIN empleado_tpp empl on empl.codempleado = vinc.codempleado
                                                        LEFT JOIN dependenciatipo_teo   deptipo on deptipo.coddependenciatipo = dep.coddependenciatipo
                                                        LEFT JOIN dependencia_teo deppadre on ( (deptipo.opciones not in (1,4) and deppadre.coddependencia = dep.codpadre) or (deptipo.opciones in (1,4) and deppadre.coddependencia = dep.coddependencia) )
                                                        INNER JOIN estructura_teo est on est.codestructura = dep.codestructura and est.estado = 'A'
                                                    where 
                                                        gragr.codgradogrupo is null
                                                        AND nivelcon.codnivelcontratacion is null
                                                        AND cargotipo.codcargotipo IN ( 1, 2 )
                                                        and cargodep.ocurrenciacargo > 0
                                                    )";
                                } 
                                else
                                {
                                    // Starts from cargodepocurrencia_teo limited to
                                    // plantaviabilizada type 1, joining each occurrence to the
                                    // detail that references it. ocurrenciacargo is recomputed as
                                    // the count of type-1 occurrences for the dependency and
                                    // position instead of the stored value, and only occupied
                                    // occurrences in grade groups 1 to 3, levels 1 and 4 and
                                    // position types 1 and 2 pass. Positions whose stored
                                    // occurrence count is not above zero are excluded.
                                    dc1.CommandText = @"select 
                                                       '' AS configuracion,
                                                        cargo.codcargo,
                                                        cargo.cargo,
                                                        cargo.codcargonivel,
                                                        dep.coddependencia,
                                                        vincdet.codnivelcontratacion,
                                                        vincdet.codareaeducativa,
                                                        vincdet.codareaeducativatecnica,
                                                        nvl((select dependencia from dependencia_teo where coddependencia = nvl(DependenciaGobiernaXTipo_FREO(dep.coddependencia,4),DependenciaGobiernaXTipo_FREO(dep.coddependencia,1))),dep.dependencia) as dependencia,
                                                        empl.nombre1,
                                                        empl.nombre2,
                                                        empl.apellido1,
                                                        empl.apellido2,
                                                        empl.sexo,
                                                        empl.numdocumento,
                                                        empl.codtipodocumento,
                                                        vincdet.fechaini,
                                                        vincdet.codvinculaciontipo,
                                                        vincdet.codciudadubicacionlaboral,
                                                        vinc.nombramientocodactoadmin,
                                                        vinc.nombramientofecha,
                                                        vinc.nombramientonumero,
                                                        vinc.posesioncodactoadministrativo,
                                                        vinc.posesionfecha,
                                                        vinc.posesionnumero,
                                                        dep.coddependenciatipo,
                                                        (SELECT codalterno FROM dependencia_teo WHERE coddependencia = nvl(dependenciagobiernaxtipo_freo(dep.coddependencia, 4),dependenciagobiernaxtipo_freo(dep.coddependencia, 1))) AS codalterno ,
                                                        gragr.codgradogrupo,
                                                        gragr.gradogrupo,
                                                        ( select count(*) from cargodepocurrencia_teo cdot where cdot.coddependencia = dep.coddependencia and cdot.codcargoempresa = cargodep.codcargoempresa and cdot.codplantaviabilizadatipo = 1 ) as ocurrenciacargo
                                                    from 
                                                        cargodepocurrencia_teo cdo 
                                                        LEFT JOIN cargodependencia_teo cargodep on cargodep.coddependencia = cdo.coddependencia and cargodep.codcargoempresa = cdo.codcargoempresa
                                                        LEFT JOIN dependencia_teo dep on dep.coddependencia = cargodep.coddependencia
                                                        LEFT JOIN dependenciatipo_teo   deptipo on deptipo.coddependenciatipo = dep.coddependenciatipo
                                                        LEFT JOIN cargoempresa_tpp cargoemp on cargoemp.codcargoempresa = cargodep.codcargoempresa and cargoemp.codcargoempresa = cdo.codcargoempresa
                                                        LEFT JOIN cargo_tpp cargo on cargo.codcargo = cargoemp.codcargo
                                                        LEFT JOIN vinculaciondet_tpp vincdet on vincdet.coddependencia = dep.coddependencia and vincdet.codcargoempresa = cdo.codcargoempresa and vincdet.codocurrencia = cdo.codocurrencia
                                                        LEFT JOIN vinculacion_tpp vinc on vinc.numvinculacion = vincdet.numvinculacion
                                                        LEFT JOIN empleado_tpp empl on empl.codempleado = vinc.codempleado
                                                        LEFT JOIN grado_tpp grado on grado.codgrado = vincdet.grado
                                                        LEFT JOIN gradogrupo_tpp gragr on gragr.codgradogrupo = grado.codgradogrupo
                                                        LEFT JOIN nivelcontratacion_tpp nivelcon on nivelcon.codnivelcontratacion = vincdet.codnivelcontratacion
                                                        LEFT JOIN cargotipo_tpp cargotipo on cargotipo.codcargotipo = cargo.codcargotipo
                                                        LEFT JOIN dependencia_teo deppadre on ( (deptipo.opciones not in (1,4) and deppadre.coddependencia = dep.codpadre) or (deptipo.opciones in (1,4) and deppadre.coddependencia = dep.coddependencia) )
                                                        INNER JOIN estructura_teo est on est.codestructura = dep.codestructura and est.estado = 'A'
                                                    where 
                                                        gragr.codgradogrupo in (1,2,3)
                                                        and nivelcon.codnivelcontratacion in (1,4)
                                                        and vincdet.tiporeg = 2
                                                        and cargotipo.codcargotipo in (1,2) 
                                                        AND cdo.codplantaviabilizadatipo = 1
                                                        and cargodep.ocurrenciacargo > 0";
                                }
                                // Either query is run on the same command object, whose text was
                                // replaced in one of the branches above.
                                DataTable respuestaDatosConfiguracion2 = conexion.Motor.CargarDatos(dc1);
                                
                                // Fresh objects per row; nothing carries over between entities.
                                registro = null;
                                // Reset so grouping and padding below only see this entity's rows.
                                respuesta = new List<CargosEntidadesTerritorialesPropiedadModel>();
                                // Column 0 is ignored in favour of the alias entry code. Empty
                                // text becomes null for most fields, dates are reformatted as
                                // dd/MM/yyyy, OcurrenciaCargo defaults to "0" and every row starts
                                // with Excedente "N"; PosesionCodActoAdministrativo keeps an empty
                                // string instead of null.
                                for (int i = 0; i < respuestaDatosConfiguracion2.Rows.Count; i++)
                                {
                                    registro = new CargosEntidadesTerritorialesPropiedadModel()
                                    {
                                        Configuracion = x.CodEntrada,
                                        CodCargo = respuestaDatosConfiguracion2.Rows[i].ItemArray[1].ToString(),
                                        Cargo = respuestaDatosConfiguracion2.Rows[i].ItemArray[2].ToString(),
                                        CodCargoNivel = respuestaDatosConfiguracion2.Rows[i].ItemArray[3].ToString(),
                                        CodDependencia = respuestaDatosConfiguracion2.Rows[i].ItemArray[4].ToString(),
                                        CodNivelContratacion = respuestaDatosConfiguracion2.Rows[i].ItemArray[5].ToString() != string.Empty ? respuestaDatosConfiguracion2.Rows[i].ItemArray[5].ToString() : null,
                                        CodAreaEducativa = respuestaDatosConfiguracion2.Rows[i].ItemArray[6].ToString() != string.Empty ? respuestaDatosConfiguracion2.Rows[i].ItemArray[6].ToString() : null,
                                        CodAreaEducativaTecnica = respuestaDatosConfiguracion2.Rows[i].ItemArray[7].ToString() != string.Empty ? respuestaDatosConfiguracion2.Rows[i].ItemArray[7].ToString() : null,
                                        Dependencia = respuestaDatosConfiguracion2.Rows[i].ItemArray[8].ToString() != string.Empty ? respuestaDatosConfiguracion2.Rows[i].ItemArray[8].ToString() : null,
                                        Nombre1 = respuestaDatosConfiguracion2.Rows[i].ItemArray[9].ToString() != string.Empty ? respuestaDatosConfiguracion2.Rows[i].ItemArray[9].ToString() : null,
                                        Nombre2 = respuestaDatosConfiguracion2.Rows[i].ItemArray[10].ToString() != string.Empty ? respuestaDatosConfiguracion2.Rows[i].ItemArray[10].ToString() : null,
                                        Apellido1 = respuestaDatosConfiguracion2.Rows[i].ItemArray[11].ToString() != string.Empty ? respuestaDatosConfiguracion2.Rows[i].ItemArray[11].ToString() : null,
                                        Apellido2 = respuestaDatosConfiguracion2.Rows[i].ItemArray[12].ToString() != string.Empty ? respuestaDatosConfiguracion2.Rows[i].ItemArray[12].ToString() : null,
                                        Sexo = respuestaDatosConfiguracion2.Rows[i].ItemArray[13].ToString() != string.Empty ? respuestaDatosConfiguracion2.Rows[i].ItemArray[13].ToString() : null,
                                        NumDocumento = respuestaDatosConfiguracion2.Rows[i].ItemArray[14].ToString() != string.Empty ? respuestaDatosConfiguracion2.Rows[i].ItemArray[14].ToString() : null,
                                        CodTipoDocumento = respuestaDatosConfiguracion2.Rows[i].ItemArray[15].ToString() != string.Empty ? respuestaDatosConfiguracion2.Rows[i].ItemArray[15].ToString() : null,
                                        FechaIni = respuestaDatosConfiguracion2.Rows[i].ItemArray[16].ToString() != string.Empty ? DateTime.Parse(respuestaDatosConfiguracion2.Rows[i].ItemArray[16].ToString()).ToString("dd/MM/yyyy") : null,
                                        CodVinculacionTipo = respuestaDatosConfiguracion2.Rows[i].ItemArray[17].ToString() != string.Empty ? respuestaDatosConfiguracion2.Rows[i].ItemArray[17].ToString() : null,
                                        CodCiudadUbicacionLaboral = respuestaDatosConfiguracion2.Rows[i].ItemArray[18].ToString() != string.Empty ? respuestaDatosConfiguracion2.Rows[i].ItemArray[18].ToString() : null,
                                        NombramientoCodActoAdmin = respuestaDatosConfiguracion2.Rows[i].ItemArray[19].ToString() != string.Empty ? respuestaDatosConfiguracion2.Rows[i].ItemArray[19].ToString() : null,
                                        NombramientoFecha = respuestaDatosConfiguracion2.Rows[i].ItemArray[20].ToString() != string.Empty ? DateTime.Parse(respuestaDatosConfiguracion2.Rows[i].ItemArray[20].ToString()).ToString("dd/MM/yyyy") : null,
                                        NombramientoNumero = respuestaDatosConfiguracion2.Rows[i].ItemArray[21].ToString() != string.Empty ? respuestaDatosConfiguracion2.Rows[i].ItemArray[21].ToString() : null,
                                        PosesionCodActoAdministrativo = respuestaDatosConfiguracion2.Rows[i].ItemArray[22].ToString(),
                                        PosesionFecha = respuestaDatosConfiguracion2.Rows[i].ItemArray[23].ToString() != string.Empty ? DateTime.Parse(respuestaDatosConfiguracion2.Rows[i].ItemArray[23].ToString()).ToString("dd/MM/yyyy") : null,
                                        PosesionNumero = respuestaDatosConfiguracion2.Rows[i].ItemArray[24].ToString() != string.Empty ? respuestaDatosConfiguracion2.Rows[i].ItemArray[24].ToString() : null,
                                        CodDependenciaTipo = respuestaDatosConfiguracion2.Rows[i].ItemArray[25].ToString() != string.Empty ? respuestaDatosConfiguracion2.Rows[i].ItemArray[25].ToString() : null,
                                        CodAlterno = respuestaDatosConfiguracion2.Rows[i].ItemArray[26].ToString() != string.Empty ? respuestaDatosConfiguracion2.Rows[i].ItemArray[26].ToString() : null,
                                        CodGradoGrupo = respuestaDatosConfiguracion2.Rows[i].ItemArray[27].ToString() != string.Empty ? respuestaDatosConfiguracion2.Rows[i].ItemArray[27].ToString() : null,
                                        GradoGrupo = respuestaDatosConfiguracion2.Rows[i].ItemArray[28].ToString() != string.Empty ? respuestaDatosConfiguracion2.Rows[i].ItemArray[28].ToString() : null,
                                        OcurrenciaCargo = respuestaDatosConfiguracion2.Rows[i].ItemArray[29].ToString() != string.Empty ? respuestaDatosConfiguracion2.Rows[i].ItemArray[29].ToString() : "0",
                                        Excedente = "N"
                                    };
                                    // Row order here decides which item's OcurrenciaCargo governs
                                    // its dependency and position group below.
                                    respuesta.Add(registro);
                                }
                                // Grouped and padded rows of the current entity.
                                List<CargosEntidadesTerritorialesPropiedadModel> respuesta2 = new List<CargosEntidadesTerritorialesPropiedadModel>();
                                // Walks rows in query order; the first row of each dependency and
                                // position pair triggers processing of the whole pair.
                                foreach (CargosEntidadesTerritorialesPropiedadModel item in respuesta)
                                {
                                    // A pair already present in respuesta2 was handled when its
                                    // first row was met, so later rows of the same pair are
                                    // skipped.
                                    var values = respuesta2.Where(item1 => item1.CodDependencia == item.CodDependencia && item1.CodCargo == item.CodCargo);
                                    if (values.Count() == 0)
                                    {
                                        // All rows of this entity sharing the pair, including item
                                        // itself, so the count is at least 1.
                                        List<CargosEntidadesTerritorialesPropiedadModel> items = respuesta.Where(item1 => item1.CodDependencia == item.CodDependencia && item1.CodCargo == item.CodCargo).ToList();
                                        // Uses the first row's OcurrenciaCargo for the whole
                                        // group. Example: occurrence "4" with 1 occupant gives 3;
                                        // "3" with 5 occupants gives -2; "2" with 2 gives 0. Text
                                        // that long.Parse cannot read throws and ends the report
                                        // through the catch block.
                                        long diferencia = long.Parse(item.OcurrenciaCargo) - items.Count();
                                        // Positive difference means fewer rows than configured
                                        // occurrences, so empty rows are added.
                                        if (diferencia > 0)
                                        {
                                            // Real rows are added first, keeping their original
                                            // Excedente "N".
                                            foreach (CargosEntidadesTerritorialesPropiedadModel item2 in items)
                                                respuesta2.Add(item2);
                                            // Adds exactly diferencia empty rows; with occurrence
                                            // 4 and 1 occupant, three empty rows follow the
                                            // occupant.
                                            for (int i = 0; i < diferencia; i++)
                                            {
                                                // Empty rows carry only the position and dependency
                                                // identifiers plus the occurrence count, so
                                                // occupant, grade and date fields stay null.
                                                respuesta2.Add(new CargosEntidadesTerritorialesPropiedadModel()
                                                {
                                                    Configuracion = item.Configuracion,
                                                    CodCargo = item.CodCargo,
                                                    Cargo = item.Cargo,
                                                    CodCargoNivel = item.CodCargoNivel,
                                                    CodDependencia = item.CodDependencia,
                                                    CodDependenciaTipo = item.CodDependenciaTipo,
                                                    CodAlterno = item.CodAlterno,
                                                    OcurrenciaCargo = item.OcurrenciaCargo,
                                                    Excedente = "N"
                                                });
                                            }
                                        }
                                        else
                                        {
                                            // Reached when rows equal or exceed the occurrence
                                            // count; every row is copied and none are padded.
                                            for (int i = 0; i < items.Count(); i++)
                                            {
                                                // Field-by-field copy of the grouped row; a new
                                                // model field must be added here to survive this
                                                // branch.
                                                CargosEntidadesTerritorialesPropiedadModel itemRegistro = new CargosEntidadesTerritorialesPropiedadModel()
                                                {
                                                    Apellido1 = items[i].Apellido1,
                                                    Apellido2 = items[i].Apellido2,
                                                    Cargo = items[i].Cargo,
                                                    CodAlterno = items[i].CodAlterno,
                                                    CodAreaEducativa = items[i].CodAreaEducativa,
                                                    CodAreaEducativaTecnica = items[i].CodAreaEducativaTecnica,
                                                    CodCargo = items[i].CodCargo,
                                                    CodCargoNivel = items[i].CodCargoNivel,
                                                    CodCiudadUbicacionLaboral = items[i].CodCiudadUbicacionLaboral,
                                                    CodDependencia = items[i].CodDependencia,
                                                    CodDependenciaTipo = items[i].CodDependenciaTipo,
                                                    CodGradoGrupo = items[i].CodGradoGrupo,
                                                    CodNivelContratacion = items[i].CodNivelContratacion,
                                                    CodTipoDocumento = items[i].CodTipoDocumento,
                                                    CodVinculacionTipo = items[i].CodVinculacionTipo,
                                                    Configuracion = items[i].Configuracion,
                                                    Dependencia = items[i].Dependencia,
                                                    Excedente = items[i].Excedente,
                                                    FechaIni = items[i].FechaIni,
                                                    GradoGrupo = items[i].GradoGrupo,
                                                    NombramientoCodActoAdmin = items[i].NombramientoCodActoAdmin,
                                                    NombramientoFecha = items[i].NombramientoFecha,
                                                    NombramientoNumero = items[i].NombramientoNumero,
                                                    Nombre1 = items[i].Nombre1,
                                                    Nombre2 = items[i].Nombre2,
                                                    NumDocumento = items[i].NumDocumento,
                                                    OcurrenciaCargo = items[i].OcurrenciaCargo,
                                                    PosesionCodActoAdministrativo = items[i].PosesionCodActoAdministrativo,
                                                    PosesionFecha = items[i].PosesionFecha,
                                                    PosesionNumero = items[i].PosesionNumero,
                                                    Sexo = items[i].Sexo
                                                };
                                                // Marks rows from index OcurrenciaCargo onward. With
                                                // occurrence 3 and 5 rows, indexes 0 to 2 stay "N"
                                                // and 3 and 4 become "S"; with occurrence 0 every
                                                // row becomes "S".
                                                if (i > (long.Parse(item.OcurrenciaCargo) - 1))
                                                {
                                                    itemRegistro.Excedente = "S";
                                                }
                                                // Rows are added in the order returned by the query
                                                // for that pair.
                                                respuesta2.Add(itemRegistro);
                                            }
                                        }
                                    }
                                }
                                // Appends this entity's result; respuestaReporte is reassigned, so
                                // the lambda writes to the captured outer variable.
                                respuestaReporte = respuestaReporte.Concat(respuesta2).ToList();
                            }
                        }
                    });
                    //Auditoria
                    string CodModulo = "API";
                    // Same code as the permission checked at the start.
                    string CodModuloAuditoria = "APICARGOTPP";
                    string Accion = "E";
                    // No dates apply to this report, so only the entity range is recorded.
                    string Detalle =
                        "Consulta reporte: 18382- CNSC Consulta de cargos en entidades territoriales " +
                        " certificadas en educación" +
                        "EntidadInicial=" + entidadInicio +
                        "EntidadFinal= " + EntidadFinal;


                    // Written only after every entity succeeded.
                    _contexto.Motor.Auditoria.Pista(CodModulo, CodModuloAuditoria, Accion, Detalle);
                    //Fin Auditoria
                    _responseService.Estado = true;
                    // Sorted by entity code, then dependency code, then position code, all
                    // compared as strings; padded rows sort among their pair's occupants in their
                    // insertion order because the sort is stable.
                    _responseService.EstablecerRespuesta(true, respuestaReporte.OrderBy(x => x.Configuracion).ThenBy(x => x.CodDependencia).ThenBy(x => x.CodCargo), respuestaReporte.Count());

                    return _responseService;
                }
            }
            catch (Exception e)
            {
                // The accumulated report is discarded on any failure.
                _responseService.Errores.Add(_exceptionHandler.GetMessage(e));
                _responseService.Estado = false;
                return _responseService;
            }
        }

        /// <summary>
        /// Output row of NovedadRegistroPublicoCarreraAdministrativa. Anotacion holds the event
        /// code under which the row was found, and dates are dd/MM/yyyy strings or null.
        /// </summary>
        public class NovedadDocenteModel
        {
            public string Configuracion { get; set; }
            public string Anotacion { get; set; }
            public string CodCargo { get; set; }
            public string Cargo { get; set; }
            public string CodCargoNivel { get; set; }
            public string CodNivelContratacion { get; set; }
            public string Grado { get; set; }
            public string Nombre1 { get; set; }
            public string Nombre2 { get; set; }
            public string Apellido1 { get; set; }
            public string Apellido2 { get; set; }
            public string NumDocumento { get; set; }
            public string CodTipoDocumento { get; set; }
            public string Email { get; set; }
            public string Movil { get; set; }
            public string Direccion { get; set; }
            public string Telefono { get; set; }
            public string ContinuidadFecha { get; set; }
            public string NombramientoCodActoAdmin { get; set; }
            public string NombramientoFecha { get; set; }
            public string NombramientoNumero { get; set; }
            public string PosesionCodActoAdministrativo { get; set; }
            public string PosesionFecha { get; set; }
            public string PosesionNumero { get; set; }
            public string RetiroFecha { get; set; }
            public string RetiroCodActoAdministrativo { get; set; }
            public string RetiroFechaActoAdministrativo { get; set; }
            public string RetiroNumeroActoAdministrativo { get; set; }
            public string CodCausaRetiro { get; set; }
        }

        /// <summary>
        /// Completes a report query by prefixing the caller's WHERE body with the shared SELECT.
        /// codEntidad and codNovedad become literal columns 0 and 1, and numreg, column 31, counts
        /// the employee's detail rows carrying the same novelty code as this detail. The condition
        /// is both replaced through ref and returned, so callers may use either.
        /// </summary>
        public string SQLRegistroPublicoCarreraAdministrativa(string codEntidad, string codNovedad, ref string condicion)
        {
            //Parametros para el SELECT
            string sql = @"SELECT '" + codEntidad + @"' AS configuracion, '" + codNovedad + @"' AS anotacion, cargo.codcargo,
                                cargo.cargo,
                                cargo.codcargonivel,
                                vincdet.codnivelcontratacion,
                                vincdet.grado,
                                empl.nombre1,
                                empl.nombre2,
                                empl.apellido1,
                                empl.apellido2,
                                empl.numdocumento,
                                empl.codtipodocumento,
                                empl.email,
                                empl.movil,
                                empl.direccion,
                                empl.telefono,    
                                vinc.continuidadfecha,
                                vinc.nombramientocodactoadmin,
                                vinc.nombramientofecha,
                                vinc.nombramientonumero,
                                vinc.posesioncodactoadministrativo,
                                vinc.posesionfecha,
                                vinc.posesionnumero,
                                vinc.retirofecha,
                                vinc.retirocodactoadministrativo,
                                vinc.retirofechaactoadministrativo,
                                vinc.retironumeroactoadministrativo,
                                vinc.codcausaretiro,
                                gragr.codgradogrupo,
                                gragr.gradogrupo,
                                (SELECT COUNT(*) FROM vinculaciondet_tpp WHERE codempleado = empl.codempleado AND codvinculacionnovedad = vincdet.codvinculacionnovedad) AS numreg
                            FROM
                                vinculacion_tpp       vinc
                                LEFT OUTER JOIN vinculaciondet_tpp    vincdet ON ( vinc.numvinculacion = vincdet.numvinculacion )
                                LEFT OUTER JOIN empleado_tpp          empl ON ( vinc.codempleado = empl.codempleado )
                                LEFT OUTER JOIN cargoempresa_tpp      caremp ON ( caremp.codcargoempresa = vincdet.codcargoempresa )
                                LEFT OUTER JOIN cargo_tpp             cargo ON ( caremp.codcargo = cargo.codcargo )
                                LEFT OUTER JOIN cargotipo_tpp         cargotipo ON ( cargotipo.codcargotipo = cargo.codcargotipo )
                                LEFT OUTER JOIN dependencia_teo       depen ON ( vincdet.coddependencia = depen.coddependencia )
                                LEFT OUTER JOIN grado_tpp             gra ON ( gra.codgrado = vincdet.grado )
                                LEFT OUTER JOIN gradogrupo_tpp        gragr ON ( gra.codgradogrupo = gragr.codgradogrupo )
                                LEFT OUTER JOIN nivelcontratacion_tpp nivcon ON ( vincdet.codnivelcontratacion = nivcon.codnivelcontratacion )
                                LEFT JOIN dependenciatipo_teo   deptipo on deptipo.coddependenciatipo = depen.coddependenciatipo
                                LEFT JOIN dependencia_teo deppadre on ( (deptipo.opciones not in (1,4) and deppadre.coddependencia = depen.codpadre) or (deptipo.opciones in (1,4) and deppadre.coddependencia = depen.coddependencia) )
                            WHERE ";
            // The condition must be a bare predicate with no leading WHERE, since the SELECT text
            // already ends with it.
            condicion = sql + condicion;

            // Same string that condicion now holds.
            return condicion;
        }
        /// <summary>
        /// Runs one registry event query for one entity and appends matching rows to respuesta.
        /// codNovedad picks the predicate: "1" and "3.1" use detail creation dates, "2" uses the
        /// vinculación creation date with continuity 'S' and a motive in pConfiguracion6458, "3"
        /// uses detail creation dates for employees found by a subquery, and "4" uses retirement
        /// liquidation dates. Any other code leaves the predicate empty, which produces an invalid
        /// query.
        /// </summary>
        private void Consultas04CNSC(AliasNumeroDet x, string codNovedad, DateTime fechaInicio, DateTime fechaFin, string identificacion, ref List<NovedadDocenteModel> respuesta, string pConfiguracion6462, string pConfiguracion6458, string pConfiguracion6461, string pConfiguracion6464, string pConfiguracionPrueProd)
        {
            // Decrypted per call; the caller invokes this five times per entity, so the password
            // is decrypted and a connection built five times.
            string Clave = ToolkitSt.Desencriptar(x.ClaveBd);
            // Non-numeric provider or type text throws here and propagates to the public method's
            // catch block.
            Conexion conexion = new Conexion(x.UsuarioBd, Clave, x.CadenaConexion, Convert.ToInt32(x.ProvedorBd), Convert.ToInt32(x.TipoBd), "1", _hostLocal, _seguridadIntegrada, _ipRemote, _ipLocal, "1")
            {
                Certificado = { Usuario = x.UsuarioBd }
            };
            // Replaces the Conexion held on the HumanoDbContext type for this entity and event
            // code.
            HumanoDbContext.Conexion = conexion;
            // Disposed after this event query finishes.
            using (PPContext dbRp = new PPContext(conexion.Motor))
            {
                IDbConnection cn = conexion.Motor.CrearConnection();
                // Filled by exactly one branch below, then extended with the identity and date
                // filters.
                string condicion = "";
                // Date column checked by BETWEEN; kept for code "2", replaced by the other
                // branches.
                string campoFecha = "vinc.fechacreacion";
                NovedadDocenteModel registro;
                // Parameters are declared through the central Motor on this entity command and
                // resolved when the entity Motor loads it.
                using (IDbCommand dc = conexion.Motor.CrearCommand(cn))
                {
                    // Code "1": active vinculaciones at contracting level 1, grade group 1, with a
                    // start date and a novelty code equal to pConfiguracion6462. That value is
                    // bound as one parameter, so it matches exactly one code even if it contains
                    // commas.
                    if (codNovedad == "1")
                    {
                        //Nuevo Ingreso
                        condicion = @" nivcon.codnivelcontratacion IN( 1, 4 )
                                     AND vincdet.codnivelcontratacion IN (1)
                                     AND cargotipo.codcargotipo IN( 1, 2 )
                                     AND gragr.codgradogrupo IN( 1 )
                                     AND vinc.codvinculacionestado IN( 1 )
                                     AND vincdet.tiporeg in (1, 2)   
                                     AND NOT vincdet.fechaini IS NULL
                                     AND vincdet.codvinculacionnovedad IN(" + _contexto.Motor.CrearParam(dc, "CodVinculacionNovedad", pConfiguracion6462) + ")";
                        // Range applies to when the detail was created, not the parent
                        // vinculación.
                        campoFecha = "vincdet.fechacreacion";
                    }
                    else if (codNovedad == "2")
                    {
                        //Habilitacion
                        condicion = @" vincdet.fechaini = (SELECT MAX(fechaini) FROM vinculaciondet_tpp vd WHERE vd.numvinculacion = vinc.numvinculacion AND vd.tiporeg IN (1,2) AND NOT fechaini IS NULL)
                                     AND nivcon.codnivelcontratacion IN( 1, 4 )
                                     AND vincdet.codnivelcontratacion in (1)
                                     AND cargotipo.codcargotipo IN( 1, 2 )
                                     AND vinc.codvinculacionestado IN( 1 )
                                     AND vinc.continuidad = 'S'
                                     AND vinc.codcontinuidadmotivo IN(" + pConfiguracion6458 + @")
                                     AND gragr.codgradogrupo IN( 1 )
                                     AND vincdet.tiporeg in (1, 2)  ";
                    }
                    else if (codNovedad == "3")
                    {
                        //Reingreso
                        string empleadosEncargo = @" SELECT distinct vincdet.codempleado
                                     FROM vinculacion_tpp       vinc
                                     LEFT OUTER JOIN vinculaciondet_tpp    vincdet ON ( vinc.numvinculacion = vincdet.numvinculacion )
                                     LEFT OUTER JOIN empleado_tpp          empl ON ( vinc.codempleado = empl.codempleado )
                                     LEFT OUTER JOIN cargoempresa_tpp      caremp ON ( caremp.codcargoempresa = vincdet.codcargoempresa )
                                     LEFT OUTER JOIN cargo_tpp             cargo ON ( caremp.codcargo = cargo.codcargo )
                                     WHERE cargo.codcargotipo IN( 1 )
                                     AND NOT vincdet.codencargo IS NULL
                                     AND vincdet.codnivelcontratacion IN( 4 )
                                     AND vincdet.tiporeg in (1, 2)
                                     AND vincdet.codsituacionlaboral IN ( " + pConfiguracion6461 + " ) ";
                        // Code "3": active vinculaciones at level 1, grade group 1 and position
                        // type 2 whose employee appears in the subquery above (employees with a
                        // type-1 position under an encargo at level 4 in the configured labour
                        // situations) and whose detail novelty code is in pConfiguracionPrueProd.
                        // Both configured lists are spliced as text, so a comma-separated value
                        // widens the IN list; with the default "0" only novelty code 0 matches.
                        condicion = @" vinc.codvinculacionestado IN( 1 )
                                     AND gragr.codgradogrupo IN( 1 )
                                     AND vincdet.tiporeg in (1, 2)
                                     AND nivcon.codnivelcontratacion IN( 1 )
                                     AND cargotipo.codcargotipo IN( 2 )
                                     AND vinc.codempleado IN( " + empleadosEncargo + @" )
                                     AND NOT vincdet.fechaini IS NULL
                                     AND vincdet.codvinculacionnovedad IN ( " + pConfiguracionPrueProd + " )  ";
                        // Filtered on detail creation date like codes "1" and "3.1".
                        campoFecha = "vincdet.fechacreacion";
                    }
                    else if (codNovedad == "3.1")
                    {
                        //Traslado
                        condicion = @" vinc.codvinculacionestado IN( 1 )
                                     AND gragr.codgradogrupo IN( 1 )
                                     AND vincdet.tiporeg in (1, 2)
                                     AND nivcon.codnivelcontratacion IN( 1,4 )
                                     AND vincdet.codvinculacionnovedad IN(" + pConfiguracion6464 + @")
                                     AND NOT vincdet.fechaini IS NULL  ";
                        // Traslado rows are reported under annotation "3", sharing the reingreso
                        // code and its exclusion rule below.
                        codNovedad = "3";
                        // Detail creation date, as for new entries and reingresos.
                        campoFecha = "vincdet.fechacreacion";
                    }
                    else if (codNovedad == "4")
                    {
                        //Retiro Novedad Docente CNSC
                        condicion = @" vincdet.fechaini = (SELECT MAX(fechaini) FROM vinculaciondet_tpp vd WHERE vd.numvinculacion = vinc.numvinculacion AND vd.tiporeg IN (1,2) AND NOT fechaini IS NULL)
                                     AND gragr.codgradogrupo IN( 1 )
                                     AND vincdet.tiporeg in (1, 2)   
                                     AND nivcon.codnivelcontratacion IN( 1 )
                                     AND vinc.retiroconfirmado = 'S'
                                     AND NOT vinc.codcausaretiro IS NULL
                                     AND NOT vinc.retirofecha IS NULL
                                     AND NOT vinc.retirofechaliq IS NULL ";
                        // Code "4" selects the latest detail per vinculación and requires a
                        // confirmed retirement with cause, date and liquidation date set; the
                        // range applies to the liquidation date.
                        campoFecha = "vinc.retirofechaliq";
                    }
                    // A null identificacion means all employees; an empty string still adds the
                    // filter and matches only an empty document number.
                    if (identificacion != null)
                    {
                        // Bound with its value at declaration, unlike the dates, which are valued
                        // later.
                        condicion += " AND empl.numdocumento = " + _contexto.Motor.CrearParam(dc, "NumDocumento", identificacion) + "";
                    }
                    // BETWEEN includes both ends of the range.
                    condicion += " AND " + campoFecha + " BETWEEN " + _contexto.Motor.CrearParam(dc, "FechaInicio", System.Data.DbType.Date) + " AND " + _contexto.Motor.CrearParam(dc, "FechaFin", System.Data.DbType.Date) + " ";

                    // The result is the full SQL text: SELECT, the branch predicate, the optional
                    // identity filter and the date range.
                    condicion = this.SQLRegistroPublicoCarreraAdministrativa(x.CodEntrada, codNovedad, ref condicion);

                    // Both date parameters are valued before execution; if these calls were
                    // removed the parameters would stay unset.
                    _contexto.Motor.ValorParam(dc, "FechaInicio", fechaInicio);
                    _contexto.Motor.ValorParam(dc, "FechaFin", fechaFin);
                    dc.CommandText = condicion;
                    // Runs on the entity database through the entity Motor.
                    DataTable dataResult = conexion.Motor.CargarDatos(dc);

                    registro = null;
                    // Column positions follow the SELECT in
                    // SQLRegistroPublicoCarreraAdministrativa: 1 is the annotation, 28 the
                    // retirement cause, 31 numreg.
                    for (int i = 0; i < dataResult.Rows.Count; i++)
                    {
                        // Rows under annotation "3", from both reingreso and traslado, are dropped
                        // when their retirement cause code is "4".
                        if (dataResult.Rows[i].ItemArray[1].ToString() == "3" && dataResult.Rows[i].ItemArray[28].ToString() == "4")
                        {
                            // No se tiene en cuenta 
                        }
                        else
                        {
                            // For new entries, an employee with more than one detail carrying the
                            // same novelty code is left out; numreg 1 keeps the row, 2 or more
                            // skips it. A non-numeric count would make Convert.ToInt32 throw.
                            if (dataResult.Rows[i].ItemArray[1].ToString() == "1" && Convert.ToInt32(dataResult.Rows[i].ItemArray[31].ToString()) > 1)
                            {
                                continue;
                            }
                            // Dates are re-parsed from text and formatted as dd/MM/yyyy, null when
                            // empty; other columns are copied as text, with database nulls
                            // becoming empty strings. Grade group columns 29 and 30 are not
                            // mapped.
                            registro = new NovedadDocenteModel()
                            {
                                Configuracion = dataResult.Rows[i].ItemArray[0].ToString() ,
                                Anotacion = dataResult.Rows[i].ItemArray[1].ToString(),
                                CodCargo = dataResult.Rows[i].ItemArray[2].ToString(),
                                Cargo = dataResult.Rows[i].ItemArray[3].ToString(),
                                CodCargoNivel = dataResult.Rows[i].ItemArray[4].ToString(),
                                CodNivelContratacion = dataResult.Rows[i].ItemArray[5].ToString(),
                                Grado = dataResult.Rows[i].ItemArray[6].ToString(),
                                Nombre1 = dataResult.Rows[i].ItemArray[7].ToString(),
                                Nombre2 = dataResult.Rows[i].ItemArray[8].ToString(),
                                Apellido1 = dataResult.Rows[i].ItemArray[9].ToString(),
                                Apellido2 = dataResult.Rows[i].ItemArray[10].ToString(),
                                NumDocumento = dataResult.Rows[i].ItemArray[11].ToString(),
                                CodTipoDocumento = dataResult.Rows[i].ItemArray[12].ToString(),
                                Email = dataResult.Rows[i].ItemArray[13].ToString(),
                                Movil = dataResult.Rows[i].ItemArray[14].ToString(),
                                Direccion = dataResult.Rows[i].ItemArray[15].ToString(),
                                Telefono = dataResult.Rows[i].ItemArray[16].ToString(),
                                ContinuidadFecha = dataResult.Rows[i].ItemArray[17].ToString() != string.Empty ? DateTime.Parse(dataResult.Rows[i].ItemArray[17].ToString()).ToString("dd/MM/yyyy") : null,
                                NombramientoCodActoAdmin = dataResult.Rows[i].ItemArray[18].ToString(),
                                NombramientoFecha = dataResult.Rows[i].ItemArray[19].ToString() != string.Empty ? DateTime.Parse(dataResult.Rows[i].ItemArray[19].ToString()).ToString("dd/MM/yyyy") : null,
                                NombramientoNumero = dataResult.Rows[i].ItemArray[20].ToString(),
                                PosesionCodActoAdministrativo = dataResult.Rows[i].ItemArray[21].ToString(),
                                PosesionFecha = dataResult.Rows[i].ItemArray[22].ToString() != string.Empty ? DateTime.Parse(dataResult.Rows[i].ItemArray[22].ToString()).ToString("dd/MM/yyyy") : null,
                                PosesionNumero = dataResult.Rows[i].ItemArray[23].ToString(),
                                RetiroFecha = dataResult.Rows[i].ItemArray[24].ToString() != string.Empty ? DateTime.Parse(dataResult.Rows[i].ItemArray[24].ToString()).ToString("dd/MM/yyyy") : null,
                                RetiroCodActoAdministrativo = dataResult.Rows[i].ItemArray[25].ToString(),
                                RetiroFechaActoAdministrativo = dataResult.Rows[i].ItemArray[26].ToString() != string.Empty ? DateTime.Parse(dataResult.Rows[i].ItemArray[26].ToString()).ToString("dd/MM/yyyy") : null,
                                RetiroNumeroActoAdministrativo = dataResult.Rows[i].ItemArray[27].ToString(),
                                CodCausaRetiro = dataResult.Rows[i].ItemArray[28].ToString()
                            };
                            // Appended to the caller's list passed by ref, so results of all five
                            // event codes and all entities collect in one list.
                            respuesta.Add(registro);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds the registry events report for entities in the code range: reads the shared
        /// configuration codes from the central database once, then runs five event queries per
        /// entity through Consultas04CNSC. identificacion, when not null, limits every event query
        /// to one document number.
        /// </summary>
        public async Task<IResponseService> NovedadRegistroPublicoCarreraAdministrativa(string entidadInicio, string entidadFinal, DateTime fechaInicio, DateTime fechaFin, string identificacion)
        {

            // Passed by ref into every Consultas04CNSC call and accumulates rows from all entities
            // and events.
            List<NovedadDocenteModel> respuesta = new List<NovedadDocenteModel>();
            NovedadDocenteModel registro = new NovedadDocenteModel();
            List<AliasNumeroDet> aliasNumero = new List<AliasNumeroDet>();
            string Entidad = string.Empty;
            try
            {
                using (PPContext db = new PPContext(_contexto.Motor))
                {
                    IDbConnection cnBD = _contexto.Motor.CrearConnection();
                    // Uses the same permission code as NuevasVacantes; a denial throws and is
                    // reported through the catch block.
                    _contexto.Motor.Seguridad.Permiso("APINUEVACPP", "E");

                    // Each configuration lookup below follows one pattern: the default stays when
                    // configuration_th in the central database has no row for the code, otherwise
                    // the first column of the first row replaces it.
                    string codVinculacionNovedad = "25";
                    IDbCommand dcConf;
                    using (dcConf = _contexto.Motor.CrearCommand(cnBD))
                    {
                        dcConf.CommandText = "select configuracion from configuracion_th where codconfiguracion = 6404";
                    }
                    DataTable respuestaDatosConfiguracion = _contexto.Motor.CargarDatos(dcConf);
                    if (respuestaDatosConfiguracion.Rows.Count != 0)
                    {
                        codVinculacionNovedad = respuestaDatosConfiguracion.Rows[0].ItemArray[0].ToString();
                    }
                    // Passed to event "1" and bound as a single parameter value.
                    string codConfiguracion6462 = "25";
                    using (dcConf = _contexto.Motor.CrearCommand(cnBD))
                    {
                        dcConf.CommandText = "select configuracion from configuracion_th where codconfiguracion = 6462";
                    }
                    respuestaDatosConfiguracion = _contexto.Motor.CargarDatos(dcConf);
                    if (respuestaDatosConfiguracion.Rows.Count != 0)
                    {
                        codConfiguracion6462 = respuestaDatosConfiguracion.Rows[0].ItemArray[0].ToString();
                    }
                    // Passed to event "2" and spliced into an IN list of continuity motives.
                    string codConfiguracion6458 = "2";
                    using (dcConf = _contexto.Motor.CrearCommand(cnBD))
                    {
                        dcConf.CommandText = "select configuracion from configuracion_th where codconfiguracion = 6458";
                    }
                    respuestaDatosConfiguracion = _contexto.Motor.CargarDatos(dcConf);
                    if (respuestaDatosConfiguracion.Rows.Count != 0)
                    {
                        codConfiguracion6458 = respuestaDatosConfiguracion.Rows[0].ItemArray[0].ToString();
                    }
                    // Passed to event "3" and spliced into the labour-situation IN list of the
                    // employee subquery.
                    string codConfiguracion6461 = "55";
                    using (dcConf = _contexto.Motor.CrearCommand(cnBD))
                    {
                        dcConf.CommandText = "select configuracion from configuracion_th where codconfiguracion = 6461";
                    }
                    respuestaDatosConfiguracion = _contexto.Motor.CargarDatos(dcConf);
                    if (respuestaDatosConfiguracion.Rows.Count != 0)
                    {
                        codConfiguracion6461 = respuestaDatosConfiguracion.Rows[0].ItemArray[0].ToString();
                    }
                    // Passed to event "3.1" and spliced into its novelty IN list.
                    string codConfiguracion6464 = "91";
                    using (dcConf = _contexto.Motor.CrearCommand(cnBD))
                    {
                        dcConf.CommandText = "select configuracion from configuracion_th where codconfiguracion = 6464";
                    }
                    respuestaDatosConfiguracion = _contexto.Motor.CargarDatos(dcConf);
                    if (respuestaDatosConfiguracion.Rows.Count != 0)
                    {
                        codConfiguracion6464 = respuestaDatosConfiguracion.Rows[0].ItemArray[0].ToString();
                    }
                    // Passed to event "3"; the default "0" restricts reingresos to novelty code 0
                    // unless configured.
                    string codConfiguracionPrueProd = "0";
                    using (dcConf = _contexto.Motor.CrearCommand(cnBD))
                    {
                        dcConf.CommandText = "select configuracion from configuracion_th where codconfiguracion = 6468";
                    }
                    respuestaDatosConfiguracion = _contexto.Motor.CargarDatos(dcConf);
                    if (respuestaDatosConfiguracion.Rows.Count != 0)
                    {
                        codConfiguracionPrueProd = respuestaDatosConfiguracion.Rows[0].ItemArray[0].ToString();
                    }
                    IDbCommand dc;
                    using (dc = _contexto.Motor.CrearCommand(cnBD))
                    {
                        // Numeric range on the cast entry code, as in the other reports.
                        dc.CommandText = "select * from aliasnumerodet_th aliasdet " +
                        "inner join conexion_th conexion on conexion.codconexion = aliasdet.codsalida " +
                        "where codaliasnumero =  'SECRETARIASREPORTE' and cast(codentrada as int) between " + _contexto.Motor.CrearParam(dc, "EntidadInicio", entidadInicio) + " and " + _contexto.Motor.CrearParam(dc, "EntidadFinal", entidadFinal);
                    }
                    // All alias rows are read before the first entity query runs.
                    DataTable respuestaDatos = _contexto.Motor.CargarDatos(dc);
                    // Positional mapping assumes three alias columns followed by eight connection
                    // columns.
                    for (int i = 0; i < respuestaDatos.Rows.Count; i++)
                    {
                        AliasNumeroDet AliasNumeroDetModel = new AliasNumeroDet
                        {
                            CodAliasNumero = respuestaDatos.Rows[i].ItemArray[0].ToString(),
                            CodEntrada = respuestaDatos.Rows[i].ItemArray[1].ToString(),
                            CodSalida = respuestaDatos.Rows[i].ItemArray[2].ToString(),
                            CodConexion = respuestaDatos.Rows[i].ItemArray[3].ToString(),
                            CadenaConexion = respuestaDatos.Rows[i].ItemArray[4].ToString(),
                            UsuarioBd = respuestaDatos.Rows[i].ItemArray[5].ToString(),
                            ClaveBd = respuestaDatos.Rows[i].ItemArray[6].ToString(),
                            TipoBd = respuestaDatos.Rows[i].ItemArray[7].ToString(),
                            ProvedorBd = respuestaDatos.Rows[i].ItemArray[8].ToString(),
                            Activa = respuestaDatos.Rows[i].ItemArray[9].ToString(),
                            CadenaConexionRpt = respuestaDatos.Rows[i].ItemArray[10].ToString(),

                        };
                        aliasNumero.Add(AliasNumeroDetModel);
                    }
                    // For each entity the events run in the fixed order 1, 2, 3, 3.1, 4; an
                    // exception in any of them aborts the remaining calls and the whole report.
                    aliasNumero.ForEach(x =>
                    {
                        // Each call builds its own connection from the alias row and appends to
                        // respuesta.
                        this.Consultas04CNSC(x, "1", fechaInicio, fechaFin, identificacion, ref respuesta, codConfiguracion6462, codConfiguracion6458, codConfiguracion6461, codConfiguracion6464, codConfiguracionPrueProd);
                        this.Consultas04CNSC(x, "2", fechaInicio, fechaFin, identificacion, ref respuesta, codConfiguracion6462, codConfiguracion6458, codConfiguracion6461, codConfiguracion6464, codConfiguracionPrueProd);
                        this.Consultas04CNSC(x, "3", fechaInicio, fechaFin, identificacion, ref respuesta, codConfiguracion6462, codConfiguracion6458, codConfiguracion6461, codConfiguracion6464, codConfiguracionPrueProd);
                        // Results of this call carry annotation "3", so they sort together with
                        // reingresos.
                        this.Consultas04CNSC(x, "3.1", fechaInicio, fechaFin, identificacion, ref respuesta, codConfiguracion6462, codConfiguracion6458, codConfiguracion6461, codConfiguracion6464, codConfiguracionPrueProd);
                        this.Consultas04CNSC(x, "4", fechaInicio, fechaFin, identificacion, ref respuesta, codConfiguracion6462, codConfiguracion6458, codConfiguracion6461, codConfiguracion6464, codConfiguracionPrueProd);
                    });
                    //Auditoria
                    string CodModulo = "API";
                    // Same audit code as NuevasVacantes.
                    string CodModuloAuditoria = "APINUEVACPP";
                    string Accion = "E";
                    // A null identificacion simply adds nothing after its label in the text.
                    string Detalle =
                        "Consulta reporte: 04- CNSC Consulta reporte Novedad Inscripcion" +
                        "EntidadInicial=" + entidadInicio +
                        "EntidadFinal= " + entidadFinal +
                        string.Format("FechaNovedadInicio={0}", fechaInicio) +
                        string.Format("FechaNovedadFin={0}", fechaFin) +
                        "Identificacion=" + identificacion;


                    // Written only after every entity and event query succeeded.
                    _contexto.Motor.Auditoria.Pista(CodModulo, CodModuloAuditoria, Accion, Detalle);
                    //Fin Auditoria
                    _responseService.Estado = true;
                    // Sorted by annotation code as text, so "1" comes before "2", "3" and "4".
                    // Within one annotation the stable sort keeps entity order and, for "3",
                    // reingreso rows before traslado rows of the same entity.
                    _responseService.EstablecerRespuesta(true, respuesta.OrderBy(x => x.Anotacion), respuesta.Count());

                    return _responseService;
                }
            }
            catch (Exception e)
            {
                // Rows gathered before the failure are discarded; only the message and Estado
                // false reach the caller.
                _responseService.Errores.Add(_exceptionHandler.GetMessage(e));
                _responseService.Estado = false;
                return _responseService;
            }
        }
    }
}
