/*
 * Stores and lists employee bank-account records. Insertar checks a permission, validates the
 * incoming record and the uniqueness of its account number, then in one transaction closes the
 * employee's matching open record and adds the new one. ObtenerDatos checks another permission,
 * runs a parameterized SQL join against bank, city and account-type tables, and maps each row into
 * ResponseInformacionBancaria. Both methods report through the shared IResponseService. Its error
 * list is cleared only in the constructor, so errors added by one call stay for later calls on the
 * same instance.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EVROLIN.HG.Comun;
using EvbeLio.PP.Datos;
using EvbeLio.PP.Entidades;
using EvbeLio.PP.Interfaces;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;

namespace EvbeLio.PP.Negocio
{
    public class InformacionBancariaSe : IInformacionBancariaSe
    {
        #region Privados 
        private HumanoDbContext _contexto;
        private readonly IResponseService _responseService;
        private readonly IExceptionHandler _exceptionHandler;
        private const string sCodNivelEducacion = "PPNivelEdu";
        private const string sFechaExpDocumento = "PPFechaExpDoc";
        /// <summary>
        /// Flat result shape for ObtenerDatos. Every field is text, and the two dates hold
        /// dd/MM/yyyy strings or null.
        /// </summary>
        public class ResponseInformacionBancaria
         {
            public String codEmpleado { get; set; }
            public String codBanco { get; set; }
            public String banco { get; set; }
            public String codCiudad { get; set; }
            public String ciudad { get;  set; }
            public String numCuenta { get; set; }
            public String fechaIni { get; set; }
            public String fechaFin { get; set; }
            public String codCuentaTipo { get; set; }
            public String cuentaTipo { get; set; }
            public String cuentaNomina { get; set; }
        }
        #endregion
        public InformacionBancariaSe(HumanoDbContext contexto, IResponseService responseService, IExceptionHandler exceptionHandler)
        {
            _contexto = contexto;
            _responseService = responseService;
            _exceptionHandler = exceptionHandler;

            // Starts each service instance with an empty error list. The methods only add to it
            // afterwards.
            _responseService.Errores.Clear();
        }

        public async Task<IResponseService> Insertar(InformacionBancaria_TPP informacionBancaria)
        {
            try {
                // Runs before any database work. Any exception from it is caught below and
                // returned as an error message.
                _contexto.Motor.Seguridad.Permiso("APIINBINS", "E");
                using (var PPContext = new PPContext(_contexto.Motor))
                {
                    // All failed checks are collected first, so the caller gets every message
                    // together rather than only the first one.
                    List<String> validaciones = new List<String>();
                    if (String.IsNullOrWhiteSpace(informacionBancaria.CODEMPLEADO.ToString())) validaciones.Add("El codigo del empleado es obligatorio");
                    if (String.IsNullOrWhiteSpace(informacionBancaria.NUMCUENTA.ToString())) validaciones.Add("El numero de cuenta es obligatorio");
                    if (String.IsNullOrWhiteSpace(informacionBancaria.CODCIUDAD.ToString())) validaciones.Add("El codigo de ciudad es obligatorio");
                    if (String.IsNullOrWhiteSpace(informacionBancaria.CODCUENTATIPO.ToString())) validaciones.Add("El tipo de cuenta es obligatorio");
                    if (String.IsNullOrWhiteSpace(informacionBancaria.CUENTANOMINA.ToString())) validaciones.Add("Es cuenta nomina es obligatorio");
                    if (String.IsNullOrWhiteSpace(informacionBancaria.FECHAINI.ToString())) validaciones.Add("la fecha inicial es obligatorio");

                    if (!String.IsNullOrEmpty(informacionBancaria.NUMCUENTA))
                    {
                        // The account number must be unique across all records, not just within
                        // this employee. Task.FromResult only wraps the synchronous query.
                        var numcuenta = await Task.FromResult(PPContext.InformacionBancaria_TPP.FirstOrDefault(x => x.NUMCUENTA.Equals(informacionBancaria.NUMCUENTA)));
                        if (numcuenta != null)
                            validaciones.Add("El numero de cuenta ya se encuntra registrado");
                    }

                    // On any validation failure the method returns without opening a transaction
                    // or writing anything.
                    if (validaciones.Count > 0)
                    {
                        _responseService.Errores.AddRange(validaciones);
                        _responseService.Estado = false;
                    }
                    else
                    {
                        var transaccion = PPContext.Database.BeginTransaction();

                        // Looks for the employee's still-open record (no FECHAFIN) with the same
                        // CUENTANOMINA value as the incoming one.
                        var registro = await Task.FromResult(PPContext.InformacionBancaria_TPP.FirstOrDefault(x => x.CODEMPLEADO.Equals(informacionBancaria.CODEMPLEADO) && x.CUENTANOMINA.Equals(informacionBancaria.CUENTANOMINA) && x.FECHAFIN.Equals(null)));
                        if (registro != null)
                        {
                            // The old record stops being the payroll account and ends the day
                            // before the new one starts. For example, a new start on the 10th
                            // gives the old record an end on the 9th, so the two periods do not
                            // overlap.
                            registro.CUENTANOMINA = 0;
                            registro.FECHAFIN = informacionBancaria.FECHAINI.AddDays(-1);
                            // The closing is saved on its own, before the new record is added, in
                            // the same transaction as the new record.
                            var res = await PPContext.SaveChangesAsync();
                            // This response is replaced by the one set after the insert, so the
                            // caller only sees the final result.
                            _responseService.EstablecerRespuesta(res > 0, registro, 1);
                        }
                        else { _responseService.EstablecerRespuesta(false, null, 0); }

                        PPContext.InformacionBancaria_TPP.Add(informacionBancaria);

                        var result = await PPContext.SaveChangesAsync();
                        // Commit comes only after both saves succeed. If either save throws,
                        // Commit is skipped and the catch reports the error.
                        transaccion.Commit();

                        _responseService.EstablecerRespuesta(result > 0, informacionBancaria, 0);
                    }

                    return _responseService;
                }
            }
            catch (Exception ex)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(ex));
                _responseService.Estado = false;

                return _responseService;
            }
        }
        public async Task<IResponseService> ObtenerDatos(string codEmpleadoInicial, string codEmpleadoFinal, DateTime fechaInicial, DateTime fechaFinal)
        {
            List<ResponseInformacionBancaria> respuesta = new List<ResponseInformacionBancaria>();
            var registro = new ResponseInformacionBancaria();
            try
            {
                _contexto.Motor.Seguridad.Permiso("APIINBOBT", "E");
                using (var PPContext = new PPContext(_contexto.Motor))
                {
                    // The query runs on a connection and command built by Motor, not through
                    // PPContext.
                    IDbConnection cnBD = _contexto.Motor.CrearConnection();
                    IDbCommand dc = _contexto.Motor.CrearCommand(cnBD);
                    string strSql = " SELECT infban.codempleado, infban.codbanco, banth.banco, infban.codciudad, ciuth.ciudad, infban.numcuenta, infban.fechaini, infban.fechafin, infban.codcuentatipo, cuetip.cuentatipo, infban.cuentanomina FROM  informacionbancaria_tpp infban  INNER JOIN banco_th banth ON infban.codbanco = banth.codbanco   INNER JOIN ciudad_th ciuth ON infban.codciudad = ciuth.codciudad   INNER JOIN cuentatipo_tpp cuetip ON infban.codcuentatipo = cuetip.codcuentatipo ";
                    // Keeps only payroll accounts (cuentanomina = 1) whose employee code and start
                    // date fall within inclusive BETWEEN ranges. The codes are bound as strings
                    // and compared as text, so with the range "100" to "200" the code "1500" is
                    // included.
                    string strSqlWhere = " WHERE  cuentanomina = 1  AND codempleado BETWEEN " + _contexto.Motor.CrearParam(dc, "CodEmpleadoIni", DbType.String, 0) + " AND " + _contexto.Motor.CrearParam(dc, "CodEmpleadoFin", DbType.String, 0) + "  AND fechaini BETWEEN " + _contexto.Motor.CrearParam(dc, "FechaIni", DbType.Date, 0) + " AND " + _contexto.Motor.CrearParam(dc, "FechaFin", DbType.Date, 0) + " ";

                    dc.CommandText = strSql + strSqlWhere;
                    // These parameter names must match the ones created with CrearParam above, or
                    // the placeholders stay unbound.
                    _contexto.Motor.ValorParam(dc, "CodEmpleadoIni", codEmpleadoInicial.ToString());
                    _contexto.Motor.ValorParam(dc, "CodEmpleadoFin", codEmpleadoFinal.ToString());
                    _contexto.Motor.ValorParam(dc, "FechaIni", fechaInicial);
                    _contexto.Motor.ValorParam(dc, "FechaFin", fechaFinal);
                    var respuestaDatos = _contexto.Motor.CargarDatos(dc);

                    // Columns are read by position, so each index must follow the column order of
                    // the SELECT list.
                    for (int i = 0; i < respuestaDatos.Rows.Count; i++)
                    {
                        registro = new ResponseInformacionBancaria();
                        registro.codEmpleado = respuestaDatos.Rows[i].ItemArray[0].ToString();
                        registro.codBanco = respuestaDatos.Rows[i].ItemArray[1].ToString();
                        registro.banco = respuestaDatos.Rows[i].ItemArray[2].ToString();
                        registro.codCiudad = respuestaDatos.Rows[i].ItemArray[3].ToString();
                        registro.ciudad = respuestaDatos.Rows[i].ItemArray[4].ToString();
                        registro.numCuenta = respuestaDatos.Rows[i].ItemArray[5].ToString();                        
                        // A null column becomes an empty string through ToString and is mapped to
                        // null. Any other value is parsed and rewritten as dd/MM/yyyy.
                        registro.fechaIni =  respuestaDatos.Rows[i].ItemArray[6].ToString() != string.Empty ? DateTime.Parse(respuestaDatos.Rows[i].ItemArray[6].ToString()).ToString("dd/MM/yyyy") : null;
                        registro.fechaFin = respuestaDatos.Rows[i].ItemArray[7].ToString() != string.Empty ? DateTime.Parse(respuestaDatos.Rows[i].ItemArray[7].ToString()).ToString("dd/MM/yyyy") : null;
                        registro.codCuentaTipo = respuestaDatos.Rows[i].ItemArray[8].ToString();
                        registro.cuentaTipo = respuestaDatos.Rows[i].ItemArray[9].ToString();
                        registro.cuentaNomina = respuestaDatos.Rows[i].ItemArray[10].ToString();
                        respuesta.Add(registro);
                    }
                    // Results are sorted by employee code as text, and the row count is passed
                    // along with them.
                    _responseService.EstablecerRespuesta(true, respuesta.OrderBy(x => x.codEmpleado), respuesta.Count());

                    return _responseService;
                }
            } catch (Exception ex) {
                // Any failure, including the permission check or a date parse, is reported this
                // way instead of being thrown to the caller.
                _responseService.Errores.Add(_exceptionHandler.GetMessage(ex));
                _responseService.Estado = false;

                return _responseService;
            }
        }
    }
}
