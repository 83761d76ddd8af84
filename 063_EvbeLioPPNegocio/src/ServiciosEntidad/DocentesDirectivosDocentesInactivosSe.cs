/*
 * Collects, across several entity databases, the teaching and directive staff whose employment was
 * confirmed as retired within a date window, along with any later active employment of the same
 * people. A first query on the main database lists the connection records of the
 * 'SECRETARIASREPORTE' alias whose entry code falls in the requested entity range. For each
 * record, the stored password is decrypted with ToolkitSt.Desencriptar and used to open that
 * entity's own database, where a CTE query picks the rows. Those rows are mapped to string-only
 * RespuestaDocente objects and gathered in one list. After all entities are read, the call is
 * audited and the list is returned through IResponseService; any exception ends the call with
 * Estado false.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using EvbeLio.PP.Datos;
using EvbeLio.PP.Entidades;
using EvbeLio.PP.Interfaces;
using EvbeLio.PP.Interfaces.ServiciosEntidad;
using EVROLIN.HG.Comun.Entidades;
using EvbeLio.PP.Recursos;

namespace EvbeLio.PP.Negocio.ServiciosEntidad
{
    // Consulta Docentes y Directivos Docentes que pasaron a estado Inactivo
    public class DocentesDirectivosDocentesInactivosSe : IDocentesDirectivosDocentesInactivosSe
    {
        private readonly HumanoDbContext _contexto;
        private readonly IResponseService _responseService;
        private readonly IExceptionHandler _exceptionHandler;
        private IHttpContextAccessor _accessor;
        private readonly IConfiguration _configuration;
        /// <summary>
        /// Request and configuration values read once in the constructor and passed to every
        /// per-entity Conexion built in ObtenerDocentesInactivos.
        /// </summary>
        string _hostLocal = "";
        string _ipRemote = "";
        string _ipLocal = "";
        string _seguridadIntegrada = "";


        /// <summary>
        /// Needs an active HTTP request: HttpContext and its connection addresses are read here, so
        /// if HttpContext or an address is null, ToString() throws while building the service.
        /// </summary>
        public DocentesDirectivosDocentesInactivosSe(HumanoDbContext contexto, IResponseService responseService, IExceptionHandler exceptionHandler, IHttpContextAccessor accessor, IConfiguration iConfiguracion)
        {
            _contexto = contexto;
            _responseService = responseService;
            _exceptionHandler = exceptionHandler;
            _accessor = accessor;
            _configuration = iConfiguracion;
            _hostLocal = _accessor.HttpContext.Connection.RemoteIpAddress.ToString();
            _ipRemote = _accessor.HttpContext.Connection.RemoteIpAddress.ToString();
            _ipLocal = _accessor.HttpContext.Connection.LocalIpAddress.ToString();
            // Read from the HumanoConfig:SeguridadIntegrada key; IConfiguration yields null when
            // the key is absent.
            _seguridadIntegrada = _configuration["HumanoConfig:SeguridadIntegrada"];
            // Empties the response's error list before any call, so the catch block of
            // ObtenerDocentesInactivos adds to a list that starts empty.
            _responseService.Errores.Clear();
        }

        /// <summary>
        /// entidadInicio and entidadFinal must parse as integers through Convert.ToInt32, otherwise
        /// the FormatException is caught and returned as an error. The range is inclusive because
        /// SQL BETWEEN is, and fechaIni and fechaFin bound both the retirement and the entry date
        /// inclusively. Example: entidadInicio "5" and entidadFinal "7" read alias rows with entry
        /// codes 5, 6 and 7 and query each of those databases in turn.
        /// </summary>
        public async Task<IResponseService> ObtenerDocentesInactivos(string entidadInicio, string entidadFinal, DateTime fechaIni, DateTime fechaFin)
        {
            //PARAMETROS PARA CONSULTAR BASE DE DATOS
            IDbCommand cmd;
            List<ConsultasCNSCSe.AliasNumeroDet> ListaEntidades = new List<ConsultasCNSCSe.AliasNumeroDet>();
            List<RespuestaDocente> ListaDocentes = new List<RespuestaDocente>();
            List<RespuestaDocenteV> ListaDocentesV = new List<RespuestaDocenteV>();
            // Connection on the main database, used for the alias lookup.
            IDbConnection cn = _contexto.Motor.CrearConnection();
            try
            {
                using (var ctx = new PPContext(_contexto.Motor))
                {
                    // Permission check for module APICONDDDI, action E, run before any data is
                    // read.
                    _contexto.Motor.Seguridad.Permiso("APICONDDDI", "E");

                    cmd = _contexto.Motor.CrearCommand(cn);

                    using (cmd)
                    {
                        // cast(codentrada as int) compares entry codes numerically, so a code such
                        // as '05' still matches entity 5.
                        cmd.CommandText = "select * from aliasnumerodet_th aliasdet \r\ninner join conexion_th conexion on conexion.codconexion = aliasdet.codsalida\r\nwhere codaliasnumero = 'SECRETARIASREPORTE' and cast(codentrada as int) between " + _contexto.Motor.CrearParam(cmd, "EntidadInicio", DbType.Int32, 0) + " and " + _contexto.Motor.CrearParam(cmd, "EntidadFinal", DbType.Int32, 0) + " ";
                        _contexto.Motor.ValorParam(cmd, "EntidadInicio", Convert.ToInt32(entidadInicio));
                        _contexto.Motor.ValorParam(cmd, "EntidadFinal", Convert.ToInt32(entidadFinal));
                    }

                    // Loads the matching alias and connection rows; zero rows leaves
                    // ListaEntidades empty, and the method then returns an empty list.
                    DataTable datos = _contexto.Motor.CargarDatos(cmd);
                    for (int i = 0; i < datos.Rows.Count; i++)
                    {
                        ConsultasCNSCSe.AliasNumeroDet Entidad = new ConsultasCNSCSe.AliasNumeroDet();
                        // Each index is bound to a column position of the select * result, so
                        // adding or reordering columns in either joined table shifts these values.
                        Entidad.CodAliasNumero = datos.Rows[i].ItemArray[0].ToString();
                        Entidad.CodEntrada = datos.Rows[i].ItemArray[1].ToString();
                        Entidad.CodSalida = datos.Rows[i].ItemArray[2].ToString();
                        Entidad.CodConexion = datos.Rows[i].ItemArray[3].ToString();
                        Entidad.CadenaConexion = datos.Rows[i].ItemArray[4].ToString();
                        Entidad.UsuarioBd = datos.Rows[i].ItemArray[5].ToString();
                        Entidad.ClaveBd = datos.Rows[i].ItemArray[6].ToString();
                        Entidad.TipoBd = datos.Rows[i].ItemArray[7].ToString();
                        Entidad.ProvedorBd = datos.Rows[i].ItemArray[8].ToString();
                        Entidad.Activa = datos.Rows[i].ItemArray[9].ToString();
                        Entidad.CadenaConexionRpt = datos.Rows[i].ItemArray[10].ToString();
                        ListaEntidades.Add(Entidad);
                    }
                }

                // Runs sequentially over the entities. An exception in one (undecodable password,
                // unreachable database, query error) stops the loop, and the catch block returns
                // no list, so rows gathered so far are dropped.
                ListaEntidades.ForEach(x =>
                {
                    // The stored password is hex text of the form ToolkitSt.Encriptar produces; it
                    // is turned back into plain text before the entity's database is opened.
                    string clave = ToolkitSt.Desencriptar(x.ClaveBd);
                    // ProvedorBd and TipoBd must be numeric text, since Convert.ToInt32 throws
                    // otherwise. The request addresses and the integrated-security setting
                    // captured in the constructor travel with every connection.
                    Conexion Conex = new Conexion(x.UsuarioBd, clave, x.CadenaConexion, Convert.ToInt32(x.ProvedorBd), Convert.ToInt32(x.TipoBd), "1", _hostLocal, _seguridadIntegrada, _ipRemote, _ipLocal, "1");

                    Conex.Certificado.Usuario = x.UsuarioBd;
                    // Assigns the static HumanoDbContext.Conexion, so after the loop it holds the
                    // last entity's connection.
                    HumanoDbContext.Conexion = Conex;

                    using (var ctx = new PPContext(Conex.Motor))
                    {
                        IDbConnection cnn;
                        cnn = Conex.Motor.CrearConnection();
                        // The command is created by the main database's engine over the entity's
                        // connection, then executed with Conex.Motor in CargarDatos.
                        cmd = _contexto.Motor.CrearCommand(cnn);

                        // VINCULACIONGENERAL keeps cargo types 1 and 2 with retirement or entry
                        // inside the window, numbering details per employee and entry date, newest
                        // first (RNG). ULTIMAVINCULACIONINACTIVA and INACTIVAVINCULACION keep each
                        // employee's latest TIPOREG 1 row when its retirement is confirmed ('S')
                        // and its state code is 2. ACTIVAVINCULACION rows (TIPOREG 2) are added
                        // only when they start after that retirement. Example: a retired post and
                        // a later new post, both in the window, give two rows for the person, with
                        // the newer 'ACTIVO' row first.
                        var query = @" WITH VINCULACIONGENERAL AS (  SELECT   V.NUMVINCULACION, V.FECHAINGRESOEMPRESA  ,V.RETIROFECHA  ,V.NOMBRAMIENTOFECHA, V.POSESIONFECHA, V.CODVINCULACIONESTADO, V.RETIROCONFIRMADO, V.CODEMPLEADO, VD.VINCULACIONDET, VD.CODCARGOEMPRESA, VD.CODNIVELCONTRATACION, CE.CARGOEMPRESA, VD.TIPOREG, ROW_NUMBER() OVER  (  PARTITION BY V.CODEMPLEADO, V.FECHAINGRESOEMPRESA ORDER BY V.FECHAINGRESOEMPRESA DESC, VD.VINCULACIONDET DESC  ) AS RNG  FROM  VINCULACION_TPP V  INNER JOIN VINCULACIONDET_TPP VD ON V.NUMVINCULACION = VD.NUMVINCULACION  INNER JOIN CARGOEMPRESA_TPP CE ON VD.CODCARGOEMPRESA = CE.CODCARGOEMPRESA  INNER JOIN CARGO_TPP C ON CE.CODCARGO = C.CODCARGO  INNER JOIN CARGOTIPO_TPP CT ON C.CODCARGOTIPO = CT.CODCARGOTIPO  WHERE   CT.CODCARGOTIPO IN(1,2)  AND (V.RETIROFECHA BETWEEN " + _contexto.Motor.CrearParam(cmd, "FechaIni", DbType.Date, 0) + " AND " + _contexto.Motor.CrearParam(cmd, "FechaFin", DbType.Date, 0) + "  OR V.FECHAINGRESOEMPRESA BETWEEN " + _contexto.Motor.CrearParam(cmd, "FechaIni", DbType.Date, 0) + " AND " + _contexto.Motor.CrearParam(cmd, "FechaFin", DbType.Date, 0) + ")  ), ULTIMAVINCULACIONINACTIVA AS ( SELECT VG.*, ROW_NUMBER() OVER  (  PARTITION BY VG.CODEMPLEADO   ORDER BY VG.FECHAINGRESOEMPRESA DESC ) AS RN  FROM  VINCULACIONGENERAL VG WHERE VG.RNG = 1 AND VG.TIPOREG = 1 ), INACTIVAVINCULACION AS ( SELECT * FROM ULTIMAVINCULACIONINACTIVA VD  WHERE  VD.RN = 1  AND VD.RETIROCONFIRMADO = 'S'  AND VD.CODVINCULACIONESTADO = 2 ), ACTIVAVINCULACION AS ( SELECT * FROM  VINCULACIONGENERAL VG  WHERE  VG.TIPOREG = 2  AND VG.RNG = 1 ), VINCULACIONDETALLE AS ( SELECT  I.CODEMPLEADO, I.NUMVINCULACION, I.VINCULACIONDET, I.FECHAINGRESOEMPRESA, I.RETIROFECHA, I.NOMBRAMIENTOFECHA, I.POSESIONFECHA, I.CODCARGOEMPRESA, I.CARGOEMPRESA, I.CODNIVELCONTRATACION, I.CODVINCULACIONESTADO, 'INACTIVO' AS VINCULACIONESTADO FROM INACTIVAVINCULACION I UNION ALL SELECT  A.CODEMPLEADO, A.NUMVINCULACION, A.VINCULACIONDET, A.FECHAINGRESOEMPRESA, NULL AS RETIROFECHA, A.NOMBRAMIENTOFECHA, A.POSESIONFECHA, A.CODCARGOEMPRESA, A.CARGOEMPRESA, A.CODNIVELCONTRATACION, A.CODVINCULACIONESTADO, 'ACTIVO' AS VINCULACIONESTADO FROM ACTIVAVINCULACION A INNER JOIN INACTIVAVINCULACION I  ON I.CODEMPLEADO = A.CODEMPLEADO AND A.FECHAINGRESOEMPRESA > I.RETIROFECHA   ) SELECT   '" + x.CodEntrada + "' AS ENTIDAD,  E.NUMDOCUMENTO  ,VD.NUMVINCULACION  ,TIPODOCUMENTO, NOMBRE1 ,NOMBRE2 ,APELLIDO1 ,APELLIDO2 , VD.FECHAINGRESOEMPRESA  ,VD.RETIROFECHA  ,VD.NOMBRAMIENTOFECHA   ,VD.POSESIONFECHA  ,VD.CODCARGOEMPRESA ,VD.CARGOEMPRESA , VD.CODNIVELCONTRATACION ,NC.NIVELCONTRATACION  ,VD.CODVINCULACIONESTADO ,VE.VINCULACIONESTADO  FROM   VINCULACIONDETALLE VD  JOIN EMPLEADO_TPP E ON VD.CODEMPLEADO = E.CODEMPLEADO  JOIN NIVELCONTRATACION_TPP NC ON VD.CODNIVELCONTRATACION = NC.CODNIVELCONTRATACION  JOIN VINCULACIONESTADO_TPP VE ON VD.CODVINCULACIONESTADO = VE.CODVINCULACIONESTADO  JOIN TIPODOCUMENTO_TPP T ON E.CODTIPODOCUMENTO = T.CODTIPODOCUMENTO  ORDER BY numdocumento, VD.FECHAINGRESOEMPRESA DESC";
                        // Every row carries the entity code as its first column, so rows from
                        // different databases remain distinguishable in the merged list.
                        cmd.CommandText = query;
                        // Both date bounds are set by name, and the query text references each
                        // name twice.
                        _contexto.Motor.ValorParam(cmd, "FechaIni", fechaIni);
                        _contexto.Motor.ValorParam(cmd, "FechaFin", fechaFin);

                        // Rows arrive ordered by document number, then by entry date newest first,
                        // within this entity only; the combined list is grouped by entity in loop
                        // order.
                        DataTable datos2 = Conex.Motor.CargarDatos(cmd);

                        for (int i = 0; i < datos2.Rows.Count; i++)
                        {
                            RespuestaDocente Docente = new RespuestaDocente();
                            // A database NULL comes back as DBNull, whose ToString() is empty, so
                            // absent values end up as empty strings.
                            Docente.ENTIDAD = datos2.Rows[i].ItemArray[0] == null ? "" : datos2.Rows[i].ItemArray[0].ToString();
                            Docente.NUMDOCUMENTO = datos2.Rows[i].ItemArray[1] == null ? "" : datos2.Rows[i].ItemArray[1].ToString();
                            Docente.NUMVINCULACION = datos2.Rows[i].ItemArray[2] == null ? "" : datos2.Rows[i].ItemArray[2].ToString();
                            Docente.TIPODOCUMENTO = datos2.Rows[i].ItemArray[3] == null ? "" : datos2.Rows[i].ItemArray[3].ToString();
                            Docente.PRIMERNOMBRE = datos2.Rows[i].ItemArray[4] == null ? "" : datos2.Rows[i].ItemArray[4].ToString();
                            Docente.SEGUNDONOMBRE = datos2.Rows[i].ItemArray[5] == null ? "" : datos2.Rows[i].ItemArray[5].ToString();
                            Docente.PRIMERAPELLIDO = datos2.Rows[i].ItemArray[6] == null ? "" : datos2.Rows[i].ItemArray[6].ToString();
                            Docente.SEGUNDOAPELLIDO = datos2.Rows[i].ItemArray[7] == null ? "" : datos2.Rows[i].ItemArray[7].ToString();
                            // Each date is turned into text, parsed back with the current culture
                            // and reformatted as dd/MM/yyyy. An empty (NULL) value stays empty, as
                            // RETIROFECHA does for 'ACTIVO' rows.
                            Docente.FECHAINGRESOEMPRESA = datos2.Rows[i].ItemArray[8].ToString() == "" ? "" : Convert.ToDateTime(datos2.Rows[i].ItemArray[8].ToString()).ToString("dd/MM/yyyy");
                            Docente.RETIROFECHA = datos2.Rows[i].ItemArray[9].ToString() == "" ? "" : Convert.ToDateTime(datos2.Rows[i].ItemArray[9].ToString()).ToString("dd/MM/yyyy");
                            Docente.NOMBRAMIENTOFECHA = datos2.Rows[i].ItemArray[10].ToString() == "" ? "" : Convert.ToDateTime(datos2.Rows[i].ItemArray[10].ToString()).ToString("dd/MM/yyyy");
                            Docente.POSESIONFECHA = datos2.Rows[i].ItemArray[11].ToString() == "" ? "" : Convert.ToDateTime(datos2.Rows[i].ItemArray[11].ToString()).ToString("dd/MM/yyyy");
                            Docente.CODCARGOEMPRESA = datos2.Rows[i].ItemArray[12] == null ? "" : datos2.Rows[i].ItemArray[12].ToString();
                            Docente.Cargo = datos2.Rows[i].ItemArray[13] == null ? "" : datos2.Rows[i].ItemArray[13].ToString();
                            Docente.CODNIVELCONTRATACION = datos2.Rows[i].ItemArray[14] == null ? "" : datos2.Rows[i].ItemArray[14].ToString();
                            Docente.NIVELCONTRATACION = datos2.Rows[i].ItemArray[15] == null ? "" : datos2.Rows[i].ItemArray[15].ToString();
                            Docente.CODVINCULACIONESTADO = datos2.Rows[i].ItemArray[16] == null ? "" : datos2.Rows[i].ItemArray[16].ToString();
                            Docente.VINCULACIONESTADO = datos2.Rows[i].ItemArray[17] == null ? "" : datos2.Rows[i].ItemArray[17].ToString();

                            ListaDocentes.Add(Docente);
                        }
                    }
                });

                //AUDITORIA
                string CodModulo = "API";
                string CodModuloAuditoria = "APICONDDDI";
                string Accion = "E";
                // The detail records the range as received and the dates in DateTime's default
                // string form.
                string Detalle = "Consulta de Docentes y Directivos Docentes Inactivos, EntidadInicial=" + entidadInicio + ", EntidadFinal= " + entidadFinal + string.Format(", FechaInicio={0}", fechaIni) + string.Format(", FechaFin={0}", fechaFin);
                // Auditing runs only after every entity was queried, so a call that throws earlier
                // is not audited by this line.
                _contexto.Motor.Auditoria.Pista(CodModulo, CodModuloAuditoria, Accion, Detalle);

                _responseService.Estado = true;
                // The record count passed is that of the merged list across all entities.
                _responseService.EstablecerRespuesta(true, await Task.FromResult(ListaDocentes), ListaDocentes.Count());
                return _responseService;
            }
            catch (Exception e)
            {
                // Any failure, whether from permission, parsing, connection or query, ends here
                // with the handler's message and Estado false; rows already collected are not
                // returned.
                _responseService.Errores.Add(_exceptionHandler.GetMessage(e));
                _responseService.Estado = false;
                return _responseService;
            }
        }

        /// <summary>
        /// One result row, all strings: dates as dd/MM/yyyy and NULL values as empty text. The
        /// properties follow the query's column positions 0 to 17.
        /// </summary>
        public class RespuestaDocente
        {
            public string ENTIDAD { get; set; }
            public string NUMDOCUMENTO { get; set; }
            public string NUMVINCULACION { get; set; }
            public string TIPODOCUMENTO { get; set; }
            public string PRIMERNOMBRE { get; set; }
            public string SEGUNDONOMBRE { get; set; }
            public string PRIMERAPELLIDO { get; set; }
            public string SEGUNDOAPELLIDO { get; set; }
            public string FECHAINGRESOEMPRESA { get; set; }
            public string RETIROFECHA { get; set; }
            public string NOMBRAMIENTOFECHA { get; set; }
            public string POSESIONFECHA { get; set; }
            public string CODCARGOEMPRESA { get; set; }
            public string Cargo { get; set; }
            public string CODNIVELCONTRATACION { get; set; }
            public string NIVELCONTRATACION { get; set; }
            public string CODVINCULACIONESTADO { get; set; }
            public string VINCULACIONESTADO { get; set; }
        }

        /// <summary>
        /// Same columns with typed values: decimal codes, nullable retirement, appointment and
        /// possession dates, and the query's own name fields NOMBRE1 to APELLIDO2.
        /// </summary>
        public class RespuestaDocenteV
        {
            public string ENTIDAD { get; set; }
            public string NUMDOCUMENTO { get; set; }
            public decimal NUMVINCULACION { get; set; }
            public string TIPODOCUMENTO { get; set; }
            public string NOMBRE1 { get; set; }
            public string NOMBRE2 { get; set; }
            public string APELLIDO1 { get; set; }
            public string APELLIDO2 { get; set; }
            public DateTime FECHAINGRESOEMPRESA { get; set; }
            public DateTime? RETIROFECHA { get; set; }
            public DateTime? NOMBRAMIENTOFECHA { get; set; }
            public DateTime? POSESIONFECHA { get; set; }
            public string CODCARGOEMPRESA { get; set; }
            public string Cargo { get; set; }
            public decimal CODNIVELCONTRATACION { get; set; }
            public string NIVELCONTRATACION { get; set; }
            public decimal CODVINCULACIONESTADO { get; set; }
            public string VINCULACIONESTADO { get; set; }
        }


    }



}
