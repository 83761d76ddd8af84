/*
 * Handles employee fund affiliations. A raw SQL query lists current affiliations filtered by
 * employee range, novelty type and affiliation date range. An insert closes the employee's open
 * affiliation for the same fund type before adding the new one. Both public methods run a
 * permission check first, work through the engine on the injected context, and report data,
 * validation messages and caught exception messages on the injected response service, which they
 * return.
 */
using EvbeLio.PP.Entidades;
using EvbeLio.PP.Datos;
using EvbeLio.PP.Interfaces;
using System;
using System.Collections.Generic;
using System.Data;
using System.Dynamic;
using System.Linq;
using System.Threading.Tasks;

namespace EvbeLio.PP.Negocio
{
    public class FondoEmpleadoSe : IFondoEmpleadoSe
    {
        private HumanoDbContext _contexto;
        private readonly IResponseService _responseService;
        private readonly IExceptionHandler _exceptionHandler;

        private const string sCodNivelEducacion = "PPNivelEdu";
        private const string sFechaExpDocumento = "PPFechaExpDoc";

        public FondoEmpleadoSe(HumanoDbContext contexto,
                             IResponseService responseService,
                             IExceptionHandler exceptionHandler)
        {
            _contexto = contexto;
            _responseService = responseService;
            _exceptionHandler = exceptionHandler;
            // Errores is cleared once here, and the methods below only append to it.
            _responseService.Errores.Clear();
        }

        /// <summary>
        /// Output shape for ObtenerDatos: every field is text, and each date is dd/MM/yyyy or null
        /// when its column was empty.
        /// </summary>
        public class ResponseFondoEmpleado
        {
            public string codempleado { get; set; }
            public string fechaafiliacion { get; set; }
            public string fechadesafiliacion { get; set; }
            public string novedadtipo { get; set; }
            public string fechaefectiva { get; set; }
            public string codfondotipo { get; set; }
            public string codfondo { get; set; }
        }

        public async Task<IResponseService> ObtenerDatos(string codEmpleadoInicial, string codEmpleadoFinal, string novedadTipo, DateTime fechaAfiliacionInicial, DateTime fechaAfiliacionFinal)
        {
            List<ResponseFondoEmpleado> respuesta = new List<ResponseFondoEmpleado>();
            ResponseFondoEmpleado registro = new ResponseFondoEmpleado();
            try
            {
                _contexto.Motor.Seguridad.Permiso("APIFOEOBT", "E");
                using (PPContext PPContext = new PPContext(_contexto.Motor))
                {
                    // The command is built on a connection from the engine rather than on
                    // PPContext, and its rows are read through CargarDatos.
                    IDbConnection cnBD = _contexto.Motor.CrearConnection();
                    IDbCommand dc = _contexto.Motor.CrearCommand(cnBD);

                    // The column order in this SELECT fixes the ItemArray positions read in the
                    // loop below.
                    string strSql = @" SELECT fonemp.codempleado, fonemp.fechaafiliacion, fonemp.fechadesafiliacion, fonemp.novedadtipo, fonemp.fechaefectiva, fonemp.codfondotipo, fonemp.codfondo FROM " +
                                        @" fondoxempleado_tpp " + " fonemp INNER JOIN fondotipo_tpp fontip ON fonemp.codfondotipo = fontip.codfondotipo ";

                    // Only affiliations without a withdrawal date are returned, and both BETWEEN
                    // tests include their end values. Each CrearParam result is placed into the
                    // SQL text, and the values are set later under the same names through
                    // ValorParam.
                    string strSqlWhere = @" WHERE " +
                        @" fechadesafiliacion IS NULL " +
                        @" AND codempleado between " + _contexto.Motor.CrearParam(dc, "CodEmpIni", DbType.String) + " AND " + _contexto.Motor.CrearParam(dc, "CodEmpFin", DbType.String) + " " +
                        @" AND novedadtipo = CASE " + _contexto.Motor.CrearParam(dc, "NovTipo1", DbType.Decimal) + " WHEN -1 THEN novedadtipo ELSE " + _contexto.Motor.CrearParam(dc, "NovTipo2", DbType.Decimal) + " END " +
                        @" AND fechaafiliacion BETWEEN " + _contexto.Motor.CrearParam(dc, "FechaIni", DbType.Date) + " AND " + _contexto.Motor.CrearParam(dc, "FechaFin", DbType.Date) + " ";

                    dc.CommandText = strSql + strSqlWhere;

                    // A null novedadTipo becomes -1, which the CASE turns into novedadtipo =
                    // novedadtipo, so every non-null type matches; "3" becomes 3 and keeps only
                    // type 3. The value is bound twice because the CASE uses it in two places, and
                    // non-numeric text throws into the catch.
                    decimal valorNovedadTipo = novedadTipo == null ? -1 : Convert.ToDecimal(novedadTipo);

                    _contexto.Motor.ValorParam(dc, "CodEmpIni", codEmpleadoInicial);
                    _contexto.Motor.ValorParam(dc, "CodEmpFin", codEmpleadoFinal);
                    _contexto.Motor.ValorParam(dc, "NovTipo1", valorNovedadTipo);
                    _contexto.Motor.ValorParam(dc, "NovTipo2", valorNovedadTipo);
                    _contexto.Motor.ValorParam(dc, "FechaIni", fechaAfiliacionInicial);
                    _contexto.Motor.ValorParam(dc, "FechaFin", fechaAfiliacionFinal);

                    DataTable respuestaDatos = _contexto.Motor.CargarDatos(dc);

                    for (int i = 0; i < respuestaDatos.Rows.Count; i++) 
                    {
                        registro = new ResponseFondoEmpleado();
                        registro.codempleado = respuestaDatos.Rows[i].ItemArray[0].ToString();
                        // Empty cells, including database nulls whose text is empty, give null
                        // instead of a parsed date. Given the WHERE clause, the withdrawal date is
                        // always null in this output.
                        registro.fechaafiliacion = respuestaDatos.Rows[i].ItemArray[1].ToString() != string.Empty ? DateTime.Parse(respuestaDatos.Rows[i].ItemArray[1].ToString()).ToString("dd/MM/yyyy") : null;
                        registro.fechadesafiliacion = respuestaDatos.Rows[i].ItemArray[2].ToString() != string.Empty ? DateTime.Parse(respuestaDatos.Rows[i].ItemArray[2].ToString()).ToString("dd/MM/yyyy") : null;
                        registro.novedadtipo = respuestaDatos.Rows[i].ItemArray[3].ToString();
                        registro.fechaefectiva = respuestaDatos.Rows[i].ItemArray[4].ToString() != string.Empty ? DateTime.Parse(respuestaDatos.Rows[i].ItemArray[4].ToString()).ToString("dd/MM/yyyy") : null;
                        registro.codfondotipo = respuestaDatos.Rows[i].ItemArray[5].ToString();
                        registro.codfondo = respuestaDatos.Rows[i].ItemArray[6].ToString();
                        respuesta.Add(registro);
                    }

                    // Sorting is on the employee code as text, so "10" comes before "9". An empty
                    // result is still a success with a count of 0.
                    _responseService.EstablecerRespuesta(true, respuesta.OrderBy(x => x.codempleado), respuesta.Count());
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

        public async Task<IResponseService> Insertar(FondoPorEmpleado_TPP fondoEmpleado)
        {
            try
            {
                _contexto.Motor.Seguridad.Permiso("APIFOEINS", "E");

                using (PPContext PPContext = new PPContext(_contexto.Motor))
                {
                    List<string> validaciones = new List<string>();

                    // All missing fields are gathered before any database work.
                    if (string.IsNullOrWhiteSpace(fondoEmpleado.CODEMPLEADO.ToString())) validaciones.Add("El codigo del empleado es obligatorio");
                    if (string.IsNullOrWhiteSpace(fondoEmpleado.CODFONDO.ToString())) validaciones.Add("El codigo del fondo es obligatorio");
                    if (string.IsNullOrWhiteSpace(fondoEmpleado.CODFONDOTIPO.ToString())) validaciones.Add("El codigo del fondo tipo es obligatorio");
                    if (string.IsNullOrWhiteSpace(fondoEmpleado.FECHAAFILIACION.ToString())) validaciones.Add("La fecha de afiliacion es obligatorio");
                    if (string.IsNullOrWhiteSpace(fondoEmpleado.FECHAEFECTIVA.ToString())) validaciones.Add("La fecha efectiva es obligatorio");
                    if (string.IsNullOrWhiteSpace(fondoEmpleado.NOVEDADTIPO.ToString())) validaciones.Add("El tipo de novedad es obligatorio");

                    if (validaciones.Count > 0)
                    {
                        _responseService.Errores.AddRange(validaciones);
                        _responseService.Estado = false;
                    }
                    else
                    {
                        // Looks for the employee's open affiliation of the same fund type, meaning
                        // one with no withdrawal date.
                        FondoPorEmpleado_TPP registro = await Task.FromResult(PPContext.FondoPorEmpleado_TPP.FirstOrDefault(x => x.CODEMPLEADO.Equals(fondoEmpleado.CODEMPLEADO) && x.CODFONDOTIPO.Equals(fondoEmpleado.CODFONDOTIPO) && x.FECHADESAFILIACION.Equals(null)));

                        if (registro != null)
                        {
                            // The open affiliation is closed on the day before the new one starts,
                            // so a new affiliation on the first of a month ends the old one on the
                            // last day of the previous month. This change is saved on its own,
                            // before the insert.
                            registro.FECHADESAFILIACION = fondoEmpleado.FECHAAFILIACION.AddDays(-1);
                            _responseService.EstablecerRespuesta(await PPContext.SaveChangesAsync() > 0, registro, 1);
                        }
                        else 
                        {
                            _responseService.EstablecerRespuesta(false);
                        }

                        // The new row is added whether or not an open one was found. This second
                        // result replaces the first on the response, so the caller sees the new
                        // row as data.
                        PPContext.FondoPorEmpleado_TPP.Add(fondoEmpleado);
                        _responseService.EstablecerRespuesta(await PPContext.SaveChangesAsync() > 0, fondoEmpleado);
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

        /// <summary>
        /// Maps null, or any value whose text trims to empty, to DBNull.Value and returns other
        /// values as they are; a string of spaces becomes DBNull.
        /// </summary>
        private object ObtenerValor(object oData)
        {
            if (oData == null || oData.ToString().Trim() == "")
                return DBNull.Value;
            else
                return oData;
        }
    }
}
