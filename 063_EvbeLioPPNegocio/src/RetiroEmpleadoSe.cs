/*
 * Reads and records employee retirements on employment link rows, going through a PPContext built
 * for each call from the engine held by the injected context. Each method first runs a permission
 * check on "Vinculacion". It then opens its own PPContext and reports through the one injected
 * response service, which it also returns. That response object is state shared by both methods:
 * they set its Estado, result and errors, and a caught exception adds its message to the error
 * list.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using EvbeLio.PP.Datos;
using EvbeLio.PP.Entidades;
using EvbeLio.PP.Interfaces;
using EvbeLio.PP.Recursos;
using EVROLIN.HG.Proceso;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using EVROLIN.HG.Comun;
using System.Data.Entity;
using System.Data.Entity.Validation;
using System.Data.Common;
using System.Data;




namespace EvbeLio.PP.Negocio
{
    public class RetiroEmpleadoSe : IRetiroEmpleadoSe
    {
        private readonly HumanoDbContext _contexto;
        private readonly IResponseService _responseService;
        private readonly IExceptionHandler _exceptionHandler;

        public RetiroEmpleadoSe(HumanoDbContext contexto, IResponseService responseService, IExceptionHandler exceptionHandler)
        {
            _contexto = contexto;
            _responseService = responseService;
            _exceptionHandler = exceptionHandler;
            // Errors are cleared once here. The catch blocks append without clearing, so on a
            // reused instance, messages from earlier calls stay in the list.
            _responseService.Errores.Clear();
        }

        public async Task<IResponseService> Obtener(decimal? codigo, DateTime? fechaInicio, DateTime? fechaFin)
        {
            try
            {
                // The permission check comes before the context is opened. If it throws, the catch
                // records the message and no query runs.
                _contexto.Motor.Seguridad.Permiso("Vinculacion", "S");
                using (PPContext dbContext = new PPContext(_contexto.Motor))
                {
                    // Because this is an inner join, rows whose CODCAUSARETIRO has no match in
                    // CausaRetiro_TPP, including rows with no cause set, are left out of the
                    // result.
                    var consultaVinculaciones = (from vinculacion in dbContext.Vinculacion_TPP
                                                 join causaRetiro in dbContext.CausaRetiro_TPP on vinculacion.CODCAUSARETIRO equals causaRetiro.CODCAUSARETIRO
                                                 select new
                                                 {
                                                     vinculacion.CODEMPLEADO,
                                                     vinculacion.FECHAINGRESOEMPRESA,
                                                     vinculacion.CODCAUSARETIRO,
                                                     causaRetiro.CAUSARETIRO,
                                                     vinculacion.RETIROFECHA
                                                 }
                                                 );

                    if (codigo.HasValue)
                        consultaVinculaciones = consultaVinculaciones.Where(x => x.CODEMPLEADO == codigo.Value);

                    // The date filter applies only when both bounds are given, and it is
                    // inclusive. It compares full DateTime values, so an end bound at midnight
                    // leaves out later retirements on that same day.
                    if (fechaInicio.HasValue && fechaFin.HasValue)
                        consultaVinculaciones = consultaVinculaciones.Where(x => x.RETIROFECHA.HasValue && x.RETIROFECHA.Value >= fechaInicio.Value && x.RETIROFECHA.Value <= fechaFin.Value);

                    // Rows are grouped per employee, and only the row with the latest RETIROFECHA
                    // is kept. For example, an employee with retirements in 2019 and 2021 yields
                    // only the 2021 row.
                    var vinculaciones = 
                        (
                            await consultaVinculaciones.GroupBy(x => x.CODEMPLEADO).Select(g => g.OrderByDescending(x => x.RETIROFECHA).FirstOrDefault()).ToListAsync()
                        ); 

                    // Formatting happens in memory after ToListAsync, so ToString with a format
                    // string never reaches the database query. A null RETIROFECHA stays null.
                    var resultado = vinculaciones.Select(registro => new
                        {
                            registro.CODEMPLEADO,
                            FECHAINGRESOEMPRESA = registro.FECHAINGRESOEMPRESA.ToString("dd/MM/yyyy"),
                            registro.CODCAUSARETIRO, 
                            registro.CAUSARETIRO,
                            RETIROFECHA = registro.RETIROFECHA?.ToString("dd/MM/yyyy")
                        }
                    ).ToList();

                    _responseService.Estado = true;
                    // The count reported is the number of employees returned, not the number of
                    // rows before grouping.
                    _responseService.EstablecerRespuesta(true, await Task.FromResult(resultado), resultado.Count);
                }
            }
            catch (Exception ex)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(ex));
                _responseService.Estado = false;
            }

            return _responseService;
        }

        public async Task<IResponseService> Actualizar(Vinculacion_TPP vinculacion)
        {
            try
            {
                _contexto.Motor.Seguridad.Permiso("Vinculacion", "U");
                using (PPContext dbContext = new PPContext(_contexto.Motor))
                {
                    var Errores = new List<string>();

                    // For a nullable value with nothing in it, ToString gives an empty string.
                    // This is how a missing RETIROFECHA is detected.
                    if (string.IsNullOrWhiteSpace(vinculacion.CODEMPLEADO.ToString())) Errores.Add("El codigo de empleado es obligatorio");
                    if (string.IsNullOrWhiteSpace(vinculacion.FECHAINGRESOEMPRESA.ToString())) Errores.Add("La fecha ingreso empresa es obligatorio");
                    if (string.IsNullOrWhiteSpace(vinculacion.CODCAUSARETIRO.ToString())) Errores.Add("El codigo causa retiro es obligatorio");
                    if (string.IsNullOrWhiteSpace(vinculacion.RETIROFECHA.ToString())) Errores.Add("La fecha retiro es obligatorio");
                    if (string.IsNullOrWhiteSpace(vinculacion.RETIROCONFIRMADO)) Errores.Add("El retiro confirmado es obligatorio");

                    if (Errores.Count > 0)
                    {
                        _responseService.Errores.Clear();
                        _responseService.Errores.AddRange(Errores);
                        _responseService.Estado = false;
                    }
                    else
                    {
                        // The match is on employee, hire date and state, and only on rows with no
                        // cause and no retirement date. A row that already holds a retirement is
                        // never overwritten. The query runs synchronously, and Task.FromResult
                        // only wraps its result.
                        Vinculacion_TPP EntidadModificada = await Task.FromResult(dbContext.Vinculacion_TPP.FirstOrDefault(x => x.CODEMPLEADO == vinculacion.CODEMPLEADO && x.FECHAINGRESOEMPRESA == vinculacion.FECHAINGRESOEMPRESA && x.CODVINCULACIONESTADO == vinculacion.CODVINCULACIONESTADO && x.CODCAUSARETIRO == null && x.RETIROFECHA == null));
                        if (EntidadModificada != null)
                        {
                            EntidadModificada.CODCAUSARETIRO = vinculacion.CODCAUSARETIRO;
                            EntidadModificada.RETIROCONFIRMADO = vinculacion.RETIROCONFIRMADO;
                            EntidadModificada.RETIROFECHA = vinculacion.RETIROFECHA;
                            // This sets the last day of the retirement month. A retirement on the
                            // 10th of February yields the 29th in a leap year and the 28th
                            // otherwise. Validation above ensures RETIROFECHA has a value.
                            EntidadModificada.RETIROFECHALIQ = new DateTime(EntidadModificada.RETIROFECHA.Value.Year,
                                EntidadModificada.RETIROFECHA.Value.Month, DateTime.DaysInMonth(EntidadModificada.RETIROFECHA.Value.Year, EntidadModificada.RETIROFECHA.Value.Month));
                            EntidadModificada.RETIRODESLIGAR = "S";
                            // The flag is true whenever the save returns, because the count is
                            // never negative. A failing save throws and is handled by the catch
                            // below.
                            _responseService.EstablecerRespuesta(await dbContext.SaveChangesAsync() >= 0, EntidadModificada, 1);
                        }
                        else
                            _responseService.EstablecerRespuesta(false, null, 0);
                    }
                }
            }
            catch (Exception ex)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(ex));
                // Estado is set to false here, while any result set earlier on the shared response
                // object is left as it was.
                _responseService.Estado = false;
            }

            return _responseService;
        }
    }
}
