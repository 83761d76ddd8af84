/*
 * Reads an employee's profile data: basic personal data, work history, family members and the
 * latest employment link, each from its own database view filtered by CODEMPLEADO. Each method
 * opens a new PPContext over the Motor of the injected HumanoDbContext. It projects the view rows
 * into one of the private model classes at the bottom and stores the result in the injected
 * response service with the EXITO code. The methods share no state besides that response service,
 * so they can be called in any order. Failures are caught and become an error message on the
 * response with Estado set to false.
 */
using Newtonsoft.Json.Linq;
using EvbeLio.PP.Datos;
using EvbeLio.PP.Interfaces;
using EvbeLio.PP.Modelo;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Data.Entity;
using EVROLIN.HG.Proceso;

namespace EvbeLio.PP.Negocio
{
    /// <summary>
    /// Each public method returns the same injected IResponseService instance it received, after
    /// writing either data or an error into it, so callers tell success from failure by its Estado.
    /// </summary>
    public class GccSe : IGcc
    {
        #region Constructores

        private readonly HumanoDbContext _contexto;
        private readonly IResponseService _responseService;
        private readonly IExceptionHandler _exceptionHandler;
        public GccSe(HumanoDbContext contexto, IResponseService responseService, IExceptionHandler exceptionHandler)
        {
            _contexto = contexto;
            _responseService = responseService;
            _exceptionHandler = exceptionHandler;
            // Errores is emptied only at construction, so failures from several calls on one
            // instance accumulate in the same list.
            _responseService.Errores.Clear();
        }

        #endregion
        #region Metodos

        public async Task<IResponseService> DatosBasicoServidor(decimal CODEMPLEADO)
        {
            try
            {
                // A new PPContext is built on each call over the shared Motor, so these reads go
                // through a separate context from HumanoDbContext's own sets.
                var context = new PPContext(_contexto.Motor);

                // The query is deferred and nothing runs until ToListAsync. Because it projects
                // into ModeloDatosBasicos rather than returning entities, only the listed columns
                // are selected.
                var DatosBasicos = from a in context.Vw_DatosBasicosEmpleado_TPP
                                   where a.CODEMPLEADO == CODEMPLEADO                                
                                   select new ModeloDatosBasicos
                                   {                                       
                                       TIPODOCUMENTO = a.TIPODOCUMENTO,
                                       NUMDOCUMENTO = a.NUMDOCUMENTO,
                                       NOMBRE1 = a.NOMBRE1,
                                       NOMBRE2 = a.NOMBRE2,
                                       APELLIDO1 = a.APELLIDO1,
                                       APELLIDO2 = a.APELLIDO2,
                                       ESTADOEMPLEADO = a.ESTADOEMPLEADO,
                                       SEXO = a.SEXO,
                                       ESTADOCIVIL = a.ESTADOCIVIL,
                                       PROFESION = a.PROFESION,
                                       NIVELEDUCATIVO = a.NIVELEDUCATIVO,
                                       CORREO = a.CORREO,
                                       RESIDENCIA = a.RESIDENCIA,
                                       DIRECCION = a.DIRECCION,
                                       TELEFONO = a.TELEFONO,
                                       MOVIL = a.MOVIL,
                                       CORREOPERSONAL = a.CORREOPERSONAL
                                   };
                // An employee with no row in the view yields an empty list, which is still
                // reported as success.
                var resultado = await DatosBasicos.ToListAsync();

                // The list itself becomes the payload, and the numeric code comes from the EXITO
                // constant.
                _responseService.EstablecerRespuesta(true, resultado, (int)Constantes.ECodigoRespuesta.EXITO);
                return _responseService;
            }
            catch (Exception ex)
            {
                // When there is a wrapped inner exception, it supplies the recorded message;
                // otherwise the caught exception does.
                var innerException = ex.InnerException ?? ex;
                _responseService.Errores.Add(_exceptionHandler.GetMessage(innerException));
                _responseService.Estado = false;
                return _responseService;
            }
        }

        public async Task<IResponseService> HistoriaLaboralServidor(decimal CODEMPLEADO)
        {
            try
            {
                var context = new PPContext(_contexto.Motor);

                // Work history returns every matching row. No OrderBy is applied, so rows come
                // back in whatever order the view yields them.
                var HistoriLaboral = from a in context.Vw_HistoriaLaboralEmpleado_TPP
                                     where a.CODEMPLEADO == CODEMPLEADO                                     
                                     select new ModeloHistoriLaboral
                                     {
                                         EMPRESA = a.EMPRESA,
                                         TIPOEMPRESA = a.TIPOEMPRESA,
                                         PAIS =a.PAIS,                                   
                                         CIUDAD = a.CIUDAD,
                                         DIRECCION = a.DIRECCION,
                                         TELEFONO = a.TELEFONO,
                                         CORREO = a.CORREO,
                                         CARGO = a.CARGO,
                                         FECHAINICIO = a.FECHAINICIO,
                                         FECHARETIRO = a.FECHARETIRO,
                                         CAUSARETIRO = a.CAUSARETIRO
                                     };
                // An empty list here also counts as success, so callers cannot tell an unknown
                // employee from one with no recorded history.
                var resultado = await HistoriLaboral.ToListAsync();

                _responseService.EstablecerRespuesta(true, resultado, (int)Constantes.ECodigoRespuesta.EXITO);
                return _responseService;
            }
            catch (Exception ex)
            {

                // Same error path as the other methods: the message goes into Errores and the
                // method returns normally, so the awaiting caller sees no exception.
                var innerException = ex.InnerException ?? ex;
                _responseService.Errores.Add(_exceptionHandler.GetMessage(innerException));
                _responseService.Estado = false;
                return _responseService;
            }
        }

        public async Task<IResponseService> InformacionFamiliarServidor(decimal CODEMPLEADO)
        {
            try
            {
                var context = new PPContext(_contexto.Motor);

                // Family members are projected with FECHANACIMIENTO kept as a nullable date, so
                // rows without a birth date still map.
                var InformacionFamiliar = from a in context.Vw_InformacionFamiliar_TPP
                                          where a.CODEMPLEADO == CODEMPLEADO                                         
                                          select new ModeloInformacionF
                                          {
                                              NOMBRE1 = a.NOMBRE1,
                                              NOMBRE2 = a.NOMBRE2,
                                              APELLIDO1 = a.APELLIDO1,
                                              APELLIDO2 = a.APELLIDO2,
                                              TIPODOCUMENTO = a.TIPODOCUMENTO,
                                              NUMDOCUMENTO = a.NUMDOCUMENTO,
                                              FECHANACIMIENTO = a.FECHANACIMIENTO,
                                              PARENTESCO = a.PARENTESCO,
                                              RESIDENCIA = a.RESIDENCIA,
                                              DIRECCION = a.DIRECCION,
                                              TELEFONO =a.TELEFONO,
                                              CORREO = a.CORREO
                                          };
                var resultado = await InformacionFamiliar.ToListAsync();

                _responseService.EstablecerRespuesta(true, resultado, (int)Constantes.ECodigoRespuesta.EXITO);
                return _responseService;
            }
            catch (Exception ex)
            {

                // A failure here leaves Estado false, while any message added by an earlier failed
                // call on this instance stays in Errores alongside the new one.
                var innerException = ex.InnerException ?? ex;
                _responseService.Errores.Add(_exceptionHandler.GetMessage(innerException));
                _responseService.Estado = false;
                return _responseService;
            }
        }

        public async Task<IResponseService> UltimaVinculacionServidor(decimal CODEMPLEADO)
        {
            try
            {
                var context = new PPContext(_contexto.Motor);

                // Unlike the other three methods, this one yields a single object rather than a
                // list.
                var UltimaVinculacion = from a in context.Vw_UltimaVinculacion_TPP
                                        where a.CODEMPLEADO == CODEMPLEADO
                                        select new ModeloVinculacion
                                        {
                                            TIPOVINCULACION = a.TIPOVINCULACION,
                                            FECHAINICIO = a.FECHAINICIO,
                                            FECHARETIRO = a.FECHARETIRO,
                                            CARGO = a.CARGO,
                                            GRADO = a.GRADO,
                                            SECCIONAL = a.SECCIONAL,
                                            DEPENDENCIA = a.DEPENDENCIA,

                                        };
                // Without an OrderBy, the database decides which row comes first when the view has
                // several for one employee. When it has none, the payload is null and Estado is
                // still true.
                var resultado = await UltimaVinculacion.FirstOrDefaultAsync();

                _responseService.EstablecerRespuesta(true, resultado, (int)Constantes.ECodigoRespuesta.EXITO);
                return _responseService;
            }
            catch (Exception ex)
            {

                // The error handling matches the other methods, so a null payload and a failed
                // query are told apart only by Estado.
                var innerException = ex.InnerException ?? ex;
                _responseService.Errores.Add(_exceptionHandler.GetMessage(innerException));
                _responseService.Estado = false;
                return _responseService;
            }
        }



        #endregion
        #region Clases


        /// <summary>
        /// Private projection target for DatosBasicoServidor. Every field is a string copied
        /// one-to-one from the view column of the same name.
        /// </summary>
        class ModeloDatosBasicos
        {            
            public string TIPODOCUMENTO { get; set; }
            public string NUMDOCUMENTO { get; set; }
            public string NOMBRE1 { get; set; }
            public string NOMBRE2 { get; set; }
            public string APELLIDO1 { get; set; }
            public string APELLIDO2 { get; set; }
            public string ESTADOEMPLEADO { get; set; }
            public string SEXO { get; set; }
            public string ESTADOCIVIL { get; set; }
            public string PROFESION { get; set; }
            public string NIVELEDUCATIVO { get; set; }
            public string CORREO { get; set; }
            public string RESIDENCIA { get; set; }
            public string DIRECCION { get; set; }
            public string TELEFONO { get; set; }
            public string MOVIL { get; set; }
            public string CORREOPERSONAL { get; set; }


        }
        /// <summary>
        /// Result type of UltimaVinculacionServidor. The start and retirement dates are nullable,
        /// so a row without a retirement date maps to a null FECHARETIRO.
        /// </summary>
        class ModeloVinculacion
        {
            public string TIPOVINCULACION { get; set; }
            public DateTime? FECHAINICIO { get; set; }
            public DateTime? FECHARETIRO { get; set; }
            public string CARGO { get; set; }
            public string GRADO { get; set; }
            public string SECCIONAL { get; set; }
            public string DEPENDENCIA { get; set; }

        }
        /// <summary>
        /// Row type for HistoriaLaboralServidor, holding the retirement cause next to the nullable
        /// start and retirement dates.
        /// </summary>
        class ModeloHistoriLaboral
        {
            public string EMPRESA { get; set; }
            public string TIPOEMPRESA { get; set; }
            public string PAIS { get; set; }
            public string CIUDAD { get; set; }
            public string DIRECCION { get; set; }
            public string TELEFONO { get; set; }
            public string CORREO { get; set; }
            public string CARGO { get; set; }
            public DateTime? FECHAINICIO { get; set; }
            public DateTime? FECHARETIRO { get; set; }
            public string CAUSARETIRO { get; set; }

        }
        /// <summary>
        /// Row type for InformacionFamiliarServidor. PARENTESCO and the other text fields are
        /// passed through as strings from the view.
        /// </summary>
        class ModeloInformacionF
        {
            public string NOMBRE1 { get; set; }
            public string NOMBRE2 { get; set; }
            public string APELLIDO1 { get; set; }
            public string APELLIDO2 { get; set; }
            public string TIPODOCUMENTO { get; set; }
            public string NUMDOCUMENTO { get; set; }
            public DateTime? FECHANACIMIENTO { get; set; }
            public string PARENTESCO { get; set; }
            public string RESIDENCIA { get; set; }
            public string DIRECCION { get; set; }
            public string TELEFONO { get; set; }
            public string CORREO { get; set; }



        }

        #endregion
    }
}
