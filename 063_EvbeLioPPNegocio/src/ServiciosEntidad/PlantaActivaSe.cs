/*
 * Answers staff queries (active staff at a cut-off date, hires and absences within a date range)
 * by calling stored procedures on the PPContext of the injected HumanoDbContext and reshaping
 * their rows into the Modelo classes. Each method turns its DateTime arguments into text before
 * the call, puts the resulting list in IResponseService.Resultado and returns that same response
 * instance. Exceptions go to IExceptionHandler instead of propagating, and the response is still
 * returned.
 */
using Microsoft.EntityFrameworkCore.Metadata.Internal;
using Newtonsoft.Json;
using EvbeLio.PP.Datos;
using EvbeLio.PP.Interfaces;
using EvbeLio.PP.Interfaces.ServiciosEntidad;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using System.Data.Entity;

namespace EvbeLio.PP.Negocio.ServiciosEntidad
{
    public class PlantaActivaSe : IPlantaActivaSe
    {
        /// <summary>
        /// Each method writes its list into this one response object rather than creating a new
        /// one.
        /// </summary>
        private readonly HumanoDbContext _contexto;
        private readonly IResponseService _responseService;
        private readonly IExceptionHandler _exceptionHandler;

        #region constructor
        public PlantaActivaSe(HumanoDbContext contexto,
                             IResponseService responseService, IExceptionHandler exceptionHandler)
        {
            _contexto = contexto;
            _responseService = responseService;
            _exceptionHandler = exceptionHandler;
            // Runs at construction so the error list starts empty before any method here reports
            // into it.
            _responseService.Errores.Clear();
        }
        #endregion

        /// <summary>
        /// Passes Dependencia and CentroCosto unchanged to the procedure together with the cut-off
        /// date.
        /// </summary>
        public async Task<IResponseService> FuncionariosActivos(DateTime FechaCorte,
            string Dependencia, string CentroCosto)
        {
            try
            {
                var functions = _contexto.PPContext;
                // The cut-off date is sent day-first as dd/MM/yyyy text.
                var actives = functions.SP_TNV_RETORNAEMPLEADOSACTIVOS(FechaCorte.ToString("dd/MM/yyyy"), Dependencia, CentroCosto);
                // Rows are loaded asynchronously and then projected in memory; if
                // FECHAINICIOCONTRATO is null, .Value throws, control jumps to the catch and
                // Resultado keeps whatever it held before.
                var list = (await actives.ToListAsync()).Select(x => new ModeloPersonalActivo()
                {
                    Cedula = x.NUMDOCUMENTO,
                    Apellido = x.APELLIDO,
                    Nombre = x.NOMBRE,
                    Direccion = x.DIRECCION,
                    CodCiudad = x.CODCIUDAD,
                    CiudadResidencia = x.CIUDADRESIDENCIA,
                    CodTipoContrato = x.CODTIPOCONTRATO,
                    TipoContrato = x.TIPOCONTRATO,
                    CodDependencia = x.CODDEPENDENCIA,
                    Dependencia = x.DEPENDENCIA,
                    CodCentroCosto = x.CODCCOSTO,
                    CentroCosto = x.CCOSTO,
                    CodCargo = x.CODCARGO,
                    Cargo = x.NOMCARGO,
                    Sucursal = x.CODSUCURSAL,
                    CodArea = x.CODAREA,
                    NumeroContrato = x.NUMEROCONTRATO,
                    FechaInicioContrato = x.FECHAINICIOCONTRATO.Value
                }).ToList();
                _responseService.Resultado = list;
            }
            catch (Exception ex)
            {
                // Not rethrown; the caller still gets the response object, carrying whatever the
                // handler recorded.
                _exceptionHandler.HandleException(ex);
            }

            return _responseService;
        }

        /// <summary>
        /// Lists hire records whose range is bounded by FecInic and FecFina.
        /// </summary>
        public async Task<IResponseService> IngresosDePersonal(DateTime FecInic, DateTime FecFina)
        {
            try
            {
                var functions = _contexto.PPContext;
                // Unlike FuncionariosActivos, both bounds are sent month-first as MM/dd/yyyy.
                var ingresos = functions.SP_CURSOR_IDVINCULACION_NOV(FecInic.ToString("MM/dd/yyyy"), FecFina.ToString("MM/dd/yyyy"));
                // .Value on FECHANACIMIENTO and FECHAINICIOCONTRATO means a single row missing
                // either date aborts the entire list through the catch.
                var list = (await ingresos.ToListAsync()).Select(x => new ModeloIngresoPersonal()
                {
                    Cedula = x.CEDULA,
                    Nombre1 = x.NOMBRE1,
                    Nombre2 = x.NOMBRE2,
                    Apellido1 = x.APELLIDO1,
                    Apellido2 = x.APELLIDO2,
                    FechaNacimiento = x.FECHANACIMIENTO.Value,
                    CodGenero = x.CODGENERO,
                    Genero = x.GENERO,
                    GrupoSanguineo = x.GRUPOSANGUINEO,
                    Email = x.EMAIL,
                    NumeroCelular = x.NUMEROCELULAR,
                    CodNivelContratacion = x.NIVELCONTRATACION,
                    TipoContrato = x.TIPOCONTRATO,
                    CodDependencia = x.CODDEPENDENCIA,
                    Dependencia = x.DEPENDENCIA,
                    CodCentroCosto = x.CODCENTROCOSTO,
                    CentroCosto = x.CENTROCOSTO,
                    Sucursal = x.CODSUCURSAL,
                    Compania = x.COMPANIA,
                    CodArea = x.CODAREA,
                    CodCargo = x.CODCARGO,
                    Cargo = x.CARGO,
                    Salario = x.SALARIO,
                    CodVinculacionNovedad = x.CODVINCULACIONNOVEDAD,
                    Novedad = x.NOVEDAD,
                    NumeroContrato = x.NUMEROCONTRATO,
                    FechaInicioContrato = x.FECHAINICIOCONTRATO.Value,
                    FechaRetiro = x.FECHARETIRO
                }).ToList();
                _responseService.Resultado = list;
            }
            catch (Exception ex)
            {
                _exceptionHandler.HandleException(ex);
            }

            return _responseService;
        }

        public Task<IResponseService> RetirosDePersonal(string FecInic, string FecFina)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Merges absence rows and vacation rows for the same range into one list, with absences
        /// first.
        /// </summary>
        public async Task<IResponseService> AusentismoDePersonal(DateTime FecInic, DateTime FecFina)
        {
            try
            {
                var functions = _contexto.PPContext;
                // AsEnumerable keeps this query deferred, so it runs synchronously when AddRange
                // enumerates it. Missing source dates become empty strings. The final occurrence
                // day is the occurrence date plus DIASCALENDARIO minus one, or plus zero when the
                // count is zero or null: an occurrence on day 10 lasting 3 calendar days ends on
                // day 12.
                var ausentismo = functions.SP_IDAUSENC_F1(FecInic.ToString("MM/dd/yyyy"), FecFina.ToString("MM/dd/yyyy")).AsEnumerable().Select(x => new ModeloAusentismoPersonal()
                {
                    Cedula = x.NUMDOCUMENTO,
                    Apellido = x.Apellido,
                    Nombre = x.Nombre,
                    CodTipoAusencia = x.CODAUSENCIATIPO,
                    TipoAusencia = x.AUSENCIATIPO,
                    CodSubtipoAusencia = x.CODAUSENCIASUBTIPO,
                    SubtipoAusencia = x.AUSENCIASUBTIPO,
                    FechaInicialNovedad = x.FECHAINICIO?.ToString("dd/MM/yyyy") ?? "",
                    FechaFinalNovedad = x.FECHAFIN?.ToString("dd/MM/yyyy") ?? "",
                    FechaInicialOcurrencia = x.FECHAOCURRENCIA?.ToString("dd/MM/yyyy") ?? "",
                    FechaFinalOcurrencia = x.FECHAOCURRENCIA?.AddDays((double)x.DIASCALENDARIO.GetValueOrDefault(0.0M) != 0.0 ? (double)x.DIASCALENDARIO.GetValueOrDefault(0.0M) - 1.0 : 0.0).ToString("dd/MM/yyyy") ?? "",
                    FechaCreacion = x.FECHACREACION?.ToString("dd/MM/yyyy") ?? ""
                });
                // Materialising into a list here fixes the order: absences are added first and
                // vacations after them.
                List<ModeloAusentismoPersonal> ausentismo2 = new List<ModeloAusentismoPersonal>();
                ausentismo2.AddRange(ausentismo);
                // Vacation rows get code 0 and the label Vacaciones as both type and subtype, with
                // null occurrence dates, which sets them apart from absence rows.
                var vacaciones = (await functions.SP_IDVACACTOM(FecInic.ToString("MM/dd/yyyy"), FecFina.ToString("MM/dd/yyyy")).ToListAsync()).Select(x => new ModeloAusentismoPersonal()
                {
                    Cedula = x.NUMDOCUMENTO,
                    Apellido = x.Apellido,
                    Nombre = x.Nombre,
                    CodTipoAusencia = 0M,
                    TipoAusencia = "Vacaciones",
                    CodSubtipoAusencia = 0M,
                    SubtipoAusencia = "Vacaciones",
                    FechaInicialNovedad = x.FECHAINI.ToString("dd/MM/yyyy") ?? "",
                    FechaFinalNovedad = x.FECHAFIN.ToString("dd/MM/yyyy") ?? "",
                    FechaInicialOcurrencia = null,
                    FechaFinalOcurrencia = null,
                    FechaCreacion = x.FECHACREACION?.ToString("dd/MM/yyyy") ?? ""
                }).ToList();
                ausentismo2.AddRange(vacaciones);
                // The merged list replaces any earlier Resultado on the shared response.
                _responseService.Resultado = ausentismo2;
            }
            catch (Exception ex)
            {
                _exceptionHandler.HandleException(ex);
            }
            return _responseService;
        }
    }
}
