using EvbeLio.FM.Interfaces;
using EvbeLio.FM.Interfaces.ServiciosEntidad;
using EvbeLio.FM.Modelo;
using EvbeLio.FM.Proceso;
using EvbeLio.PP.Proceso;
using EVROLIN.HG.BD;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace EvbeLio.FM.Negocio.ServiciosEntidad
{
    /// <summary>
    /// Clase BeneficiarioAfiliacionService
    /// Metodos para consultar y gestionar la afiliacion de Beneficiario en Multiplataforma Galbedex
    /// </summary>
    public class BeneficiarioAfiliacionService : IBeneficiarioAfiliacionService
    {
        #region Variables
        private readonly Contexto _contexto;
        private readonly IResponseService _responseService;
        private readonly IExceptionHandler _exceptionHandler;
        #endregion

        #region Constructor
        /// <summary>
        /// One response object is shared by every method of this instance. Each call sets Estado on
        /// it and appends to Errores, and nothing here clears Errores, so messages from earlier
        /// failed calls stay in it.
        /// </summary>
        public BeneficiarioAfiliacionService
        (
            Contexto contexto, IResponseService responseService, IExceptionHandler exceptionHandler
        )
        {

            _contexto = contexto;
            _responseService = responseService;
            _exceptionHandler = exceptionHandler;

        }
        #endregion

        #region Metodos
        /// <summary>
        /// Metodo que consulta los afiliados por la novedad
        /// </summary>
        /// <param name="codNovedad">Codigo de la novedad</param>
        /// <returns>IResponseService</returns>
        public async Task<IResponseService> ConsultarAfiliacion(decimal codNovedad)
        {
            // Nothing is awaited, so the work runs synchronously and Task.FromResult only wraps
            // the result. The try also covers the process constructor and its Dispose, so any
            // failure comes back as Estado false with the handler's message, never as an
            // exception.
            try
            {
                using (BeneficiarioAfiliacionPrc beneficiarioAfiliacionPrc = new BeneficiarioAfiliacionPrc(_contexto.Motor))
                {
                    //Conversion del codigo de la novedad a decimal
                    var codNov = Convert.ToDecimal(Convert.ToInt64(codNovedad));
                    //Se envia al proceso el codigo de la novedad para devuelve el beneficiario
                    BeneficiarioViewModel modelo = beneficiarioAfiliacionPrc.ConsultarAfiliacion(codNov);

                    _responseService.Estado = true;
                    // The count is 0 when no record matches the code and 1 otherwise, so a caller
                    // can tell "not found" from a failure.
                    _responseService.EstablecerRespuesta(true, modelo, modelo == null ? 0 : 1);
                    return await Task.FromResult(_responseService);
                }
            }
            catch (Exception ex)
            {
                //Se pasa al manejador de excepciones el error capturado y se ingresa el mensaje a la lista de errores
                _responseService.Errores.Add(_exceptionHandler.GetMessage(ex));
                // Estado is set back to false here even if an earlier call on this instance left
                // it true.
                _responseService.Estado = false;

                return _responseService;
            }
        }

        /// <summary>
        /// Metodo que trae los beneficiarios de un afiliado
        /// </summary>
        /// <param name="codAfiliadoRef">Codigo del afiliado</param>
        /// <returns>IResponseService</returns>
        public async Task<IResponseService> TraerBeneficiarios(decimal codAfiliadoRef)
        {
            try
            {
                using (BeneficiarioNovedadPrc beneficiarioNovedadPrc = new BeneficiarioNovedadPrc(_contexto.Motor))
                {
                    //Conversion del codigo del Afiliado a decimal
                    var codRef = Convert.ToDecimal(Convert.ToInt64(codAfiliadoRef));
                    //Se traen de la base de datos todos los beneficiarios del afiliado y se guardan en una lista
                    List<Afiliado_M> lista = beneficiarioNovedadPrc.TraerBeneficiarios(codRef);

                    _responseService.Estado = true;
                    // A null list reports a count of 0 while Estado stays true, so an empty result
                    // is not treated as an error.
                    _responseService.EstablecerRespuesta(true, lista, lista == null ? 0 : lista.Count);
                    return await Task.FromResult(_responseService);
                }
            }
            catch (Exception ex)
            {
                //Se pasa al manejador de excepciones el error capturado y se ingresa el mensaje a la lista de errores
                _responseService.Errores.Add(_exceptionHandler.GetMessage(ex));
                _responseService.Estado = false;

                return _responseService;
            }
        }

        /// <summary>
        /// Metodo que ejecuta la afiliacion de un beneficiario
        /// </summary>
        /// <param name="beneficiarioViewModel">BeneficiarioViewModel</param>
        /// <returns>IResponseService</returns>
        public async Task<IResponseService> AfiliacionBeneficiario(BeneficiarioViewModel beneficiarioViewModel)
        {
            try
            {
                using (BeneficiarioAfiliacionPrc beneficiarioAfiliacionPrc = new BeneficiarioAfiliacionPrc(_contexto.Motor))
                {
                    //Se envia el modelo del beneficiario al metodo para retirar los decimales
                    beneficiarioViewModel = RetirarDecimales(beneficiarioViewModel);
                    //Se ejecuta la afiliacion del beneficiario y guarda en la respuesta true o false
                    bool respuesta = beneficiarioAfiliacionPrc.AfiliacionBeneficiario(beneficiarioViewModel);

                    _responseService.Estado = true;
                    // Estado true only means the call completed. Whether the enrollment went
                    // through is in the boolean payload.
                    _responseService.EstablecerRespuesta(true, respuesta, 1);
                    return await Task.FromResult(_responseService);
                }
            }
            catch (Exception ex)
            {
                //Se pasa al manejador de excepciones el error capturado y se ingresa el mensaje a la lista de errores
                _responseService.Errores.Add(_exceptionHandler.GetMessage(ex));
                _responseService.Estado = false;

                return _responseService;
            }
        }

        /// <summary>
        /// Metodo que ejecuta las novedades de un beneficiario
        /// </summary>
        /// <param name="novedadViewModel">NovedadViewModel</param>
        /// <param name="retiro">boolean</param>
        /// <param name="tpnov">boolean</param>
        /// <returns>IResponseService</returns>
        public async Task<IResponseService> NovedadesBeneficiario(NovedadViewModel novedadViewModel, bool retiro = true, bool tpnov = false)
        {
            try
            {
                using (BeneficiarioNovedadPrc beneficiarioNovedadPrc = new BeneficiarioNovedadPrc(_contexto.Motor))
                {
                    //Se envia el modelo de la novedad al metodo para retirar los decimales
                    novedadViewModel = RetirarDecimalesNov(novedadViewModel);
                    //Se ejecuta la novedad del beneficiario y guarda en la respuesta true o false
                    bool respuesta = beneficiarioNovedadPrc.NovedadBeneficiario(novedadViewModel, retiro, tpnov);

                    _responseService.Estado = true;
                    // As with enrollment, the payload boolean carries the process outcome. Estado
                    // only marks that no exception occurred.
                    _responseService.EstablecerRespuesta(true, respuesta, 1);
                    return await Task.FromResult(_responseService);
                }
            }
            catch (Exception ex)
            {
                //Se pasa al manejador de excepciones el error capturado y se ingresa el mensaje a la lista de errores
                _responseService.Errores.Add(_exceptionHandler.GetMessage(ex));
                _responseService.Estado = false;

                return _responseService;
            }
        }

        /// <summary>
        /// Metodo que carga la lista de los afiliados
        /// </summary>
        /// <param name="request">Solicitud con el codigo de afiliado y las opciones de la lista</param>
        /// <returns>Lista de Afiliados</returns>  
        public async Task<IResponseService> CargarListaAfiliados(AfiliadosRequest request)
        {
            try
            {
                using (EvbeLio.FM.Proceso.ClasesGeneralesPrc clasesGeneralesPrc = new EvbeLio.FM.Proceso.ClasesGeneralesPrc(_contexto.Motor))
                {

                    var codAfiliado = Convert.ToDecimal(Convert.ToInt64(request.CodAfiliado));

                    // The last argument is fixed to false, and the request has no way to change
                    // it.
                    var respuesta = clasesGeneralesPrc.CargarListaAfiliados(codAfiliado,
                        request.AgregarItemTodo, request.AgregarItemSeleccionar,
                        request.AgregarItemNinguno, request.Activo, request.Beneficiario, false);

                    _responseService.Estado = true;
                    // The count is 1 whatever the size of the list returned.
                    _responseService.EstablecerRespuesta(true, respuesta, 1);
                    return await Task.FromResult(_responseService);
                }

            }
            catch (Exception ex)
            {
                //Se pasa al manejador de excepciones el error capturado y se ingresa el mensaje a la lista de errores
                _responseService.Errores.Add(_exceptionHandler.GetMessage(ex));
                _responseService.Estado = false;

                return _responseService;
            }
        }

        /// <summary>
        /// Metodo que consulta la novedad por su codigo
        /// </summary>
        /// <param name="codNovedad">Codigo de la novedad</param>
        /// <returns>IResponseService</returns>
        public async Task<IResponseService> ConsultarNovedad(decimal codNovedad)
        {
            try
            {
                using (BeneficiarioNovedadPrc beneficiarioNovedadPrc = new BeneficiarioNovedadPrc(_contexto.Motor))
                {
                    //Conversion del codigo de la novedad a decimal
                    var codNov = Convert.ToDecimal(Convert.ToInt64(codNovedad));
                    //Se envia al proceso el codigo de la novedad para que devuelva la novedad
                    NovedadViewModel modelo = beneficiarioNovedadPrc.ConsultarNovedad(codNov);

                    _responseService.Estado = true;
                    _responseService.EstablecerRespuesta(true, modelo, modelo == null ? 0 : 1);
                    return await Task.FromResult(_responseService);
                }
            }
            catch (Exception ex)
            {
                //Se pasa al manejador de excepciones el error capturado y se ingresa el mensaje a la lista de errores
                _responseService.Errores.Add(_exceptionHandler.GetMessage(ex));
                _responseService.Estado = false;

                return _responseService;
            }
        }

        /// <summary>
        /// Metodo que actualiza la informacion del afiliado
        /// </summary>
        /// <param name="request">recibe un objeto de Tipo ClaseAfiliacionMultiplataforma</param>
        /// <returns>IResponseService</returns>
        public async Task<IResponseService> EditarAfiliadoMP(ClaseAfiliacionMultiplataforma<Afiliado_MFM> request)
        {
            try
            {
                // Stays null for non-pensioners, so the ?? below falls back to the main
                // connection. It also falls back if the pensioners lookup returns null.
                Motor motorPensionados = null;
                using (NovedadGalbedexPrc novedadPrc = new NovedadGalbedexPrc(_contexto.Motor))
                {
                    if (request.EsPensionado)
                        motorPensionados = novedadPrc.ObtenerMotorPensionados(_contexto.Motor);

                    // Rounding precedes the edit so the codes written are whole numbers.
                    // request.Modelo keeps the same object.
                    request.Modelo = this.RetirarDecimalesAfil(request.Modelo);
                    request.codTipoNovedad = Convert.ToDecimal(Convert.ToInt64(request.codTipoNovedad));

                    // The process object is built on the main connection, but the edit runs
                    // against the pensioners connection when there is one.
                    novedadPrc.EditarAfiliado(request, motorPensionados ?? _contexto.Motor);


                    _responseService.Estado = true;
                    // No data is returned. Success is Estado true with a count of 0.
                    _responseService.EstablecerRespuesta(true, null, 0);
                    return await Task.FromResult(_responseService);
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
        /// Metodo que actualiza la informacion del proteccion laboral de los beneficiarios
        /// </summary>
        /// <param name="request">recibe un objeto de Tipo ClaseAfiliacionMultiplataforma</param>
        /// <returns>IResponseService</returns>
        public async Task<IResponseService> ProteccionLaboralBeneficiarios(ClaseAfiliacionMultiplataforma<Afiliado_MFM> request)
        {
            try
            {
                // Unlike EditarAfiliadoMP, the model is passed to the update without rounding.
                Motor motorPensionados = null;
                using (NovedadGalbedexPrc novedadPrc = new NovedadGalbedexPrc(_contexto.Motor))
                {
                    if (request.EsPensionado)
                        motorPensionados = novedadPrc.ObtenerMotorPensionados(_contexto.Motor);

                    // The pensioners connection is used only when request.EsPensionado is true and
                    // the lookup returned one.
                    novedadPrc.ProteccionLaboralBeneficiariosMP(request, motorPensionados ?? _contexto.Motor);

                    _responseService.Estado = true;
                    _responseService.EstablecerRespuesta(true, null, 0);
                    return await Task.FromResult(_responseService);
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
        /// Metodo que actualiza la proteccion laboral de un beneficiario
        /// </summary>
        /// <param name="request">recibe un objeto de Tipo ClaseAfiliacionMultiplataforma</param>
        /// <returns>IResponseService</returns>
        public async Task<IResponseService> ProteccionLaboralMP(ClaseAfiliacionMultiplataforma<Afiliado_MFM> request)
        {
            try
            {
                // Also passes the model unrounded. The outer process exists only to obtain the
                // pensioners connection.
                Motor motorPensionados = null;
                using (NovedadGalbedexPrc novedadPrc = new NovedadGalbedexPrc(_contexto.Motor))
                {
                    if (request.EsPensionado)
                        motorPensionados = novedadPrc.ObtenerMotorPensionados(_contexto.Motor);

                    // Built on the main connection, yet the update receives the pensioners
                    // connection when one was obtained.
                    using (BeneficiarioNovedadPrc benNovedadPrc = new BeneficiarioNovedadPrc(_contexto.Motor))
                    {
                        benNovedadPrc.ActualizarProteccionLaboralMP(request, motorPensionados ?? _contexto.Motor);
                    }

                    _responseService.Estado = true;
                    _responseService.EstablecerRespuesta(true, null, 0);
                    return await Task.FromResult(_responseService);
                }
            }
            catch (Exception ex)
            {

                _responseService.Errores.Add(_exceptionHandler.GetMessage(ex));
                _responseService.Estado = false;

                return _responseService;
            }
        }
        #endregion

        #region funciones internas
        /// <summary>
        /// Metodo utilizado para retirar los decimales del beneficiario
        /// </summary>
        /// <param name="modelo">BeneficiarioViewModel</param>
        /// <returns>BeneficiarioViewModel</returns>
        protected BeneficiarioViewModel RetirarDecimales(BeneficiarioViewModel modelo)
        {
            // Works in place: vm is the same object as modelo, so the caller's model is changed
            // too. Convert.ToInt64 rounds to the nearest whole number with halves going to even,
            // so 12.5 becomes 12, 13.5 becomes 14 and 7.6 becomes 8. A null modelo, or a value
            // outside the long range, throws, and the calling method's catch turns that into an
            // error response.
            BeneficiarioViewModel vm = null;

            vm = modelo;
            vm.CODCIUDADNACIMIENTO = Convert.ToDecimal(Convert.ToInt64(vm.CODCIUDADNACIMIENTO));
            vm.CODCIUDADRESIDENCIA = Convert.ToDecimal(Convert.ToInt64(vm.CODCIUDADRESIDENCIA));
            vm.CODEMPLEADO = Convert.ToDecimal(Convert.ToInt64(vm.CODEMPLEADO));
            vm.CODESTADONOVEDAD = Convert.ToDecimal(Convert.ToInt64(vm.CODESTADONOVEDAD));
            vm.CODFAMILIAR = Convert.ToDecimal(Convert.ToInt64(vm.CODFAMILIAR));
            vm.CODGRADODISCAPACIDAD = Convert.ToDecimal(Convert.ToInt64(vm.CODGRADODISCAPACIDAD));
            vm.CODMOTIVO = Convert.ToDecimal(Convert.ToInt64(vm.CODMOTIVO));
            vm.CODMOTIVODEVOLUCION = Convert.ToDecimal(Convert.ToInt64(vm.CODMOTIVODEVOLUCION));
            vm.CODNOVEDAD = Convert.ToDecimal(Convert.ToInt64(vm.CODNOVEDAD));
            vm.CODPARENTESCO = Convert.ToDecimal(Convert.ToInt64(vm.CODPARENTESCO));
            vm.CODPROCESONOVEDAD = Convert.ToDecimal(Convert.ToInt64(vm.CODPROCESONOVEDAD));
            vm.CODTERCERO = Convert.ToDecimal(Convert.ToInt64(vm.CODTERCERO));
            vm.CODTIPODISCAPACIDAD = Convert.ToDecimal(Convert.ToInt64(vm.CODTIPODISCAPACIDAD));
            vm.CODTIPOFALLO = Convert.ToDecimal(Convert.ToInt64(vm.CODTIPOFALLO));
            vm.EDAD = Convert.ToDecimal(Convert.ToInt64(vm.EDAD));
            vm.ESTADOCIVIL = Convert.ToDecimal(Convert.ToInt64(vm.ESTADOCIVIL));
            vm.TIPODOCEMPLEADO = Convert.ToDecimal(Convert.ToInt64(vm.TIPODOCEMPLEADO));
            vm.TIPODOCUMENTO = Convert.ToDecimal(Convert.ToInt64(vm.TIPODOCUMENTO));

            return vm;
        }

        /// <summary>
        /// Metodo utilizado para retirar los decimales de la novedad
        /// </summary>
        /// <param name="modelo">NovedadViewModel</param>
        /// <returns>NovedadViewModel</returns>
        protected NovedadViewModel RetirarDecimalesNov(NovedadViewModel modelo)
        {
            // Same in-place rounding for the novedad model over a longer field list. A field not
            // listed here reaches the process with its fraction intact.
            NovedadViewModel vm = null;
           

            vm = modelo;
            vm.CODNOVEDAD = Convert.ToDecimal(Convert.ToInt64(vm.CODNOVEDAD));
            vm.CODESTADONOVEDAD = Convert.ToDecimal(Convert.ToInt64(vm.CODESTADONOVEDAD));
            vm.CODFAMILIAR = Convert.ToDecimal(Convert.ToInt64(vm.CODFAMILIAR));
            vm.TIPODOCEMPLEADO = Convert.ToDecimal(Convert.ToInt64(vm.TIPODOCEMPLEADO));
            vm.CODPARENTESCO = Convert.ToDecimal(Convert.ToInt64(vm.CODPARENTESCO));
            vm.NUEVOTIPODOCUMENTO = Convert.ToDecimal(Convert.ToInt64(vm.NUEVOTIPODOCUMENTO));
            vm.TIPODOCUMENTO = Convert.ToDecimal(Convert.ToInt64(vm.TIPODOCUMENTO));
            vm.CODCIUDADNACIMIENTO = Convert.ToDecimal(Convert.ToInt64(vm.CODCIUDADNACIMIENTO));
            vm.ESTADOCIVIL = Convert.ToDecimal(Convert.ToInt64(vm.ESTADOCIVIL));
            vm.CODCONCEPTOUPCM = Convert.ToDecimal(Convert.ToInt64(vm.CODCONCEPTOUPCM));
            vm.CODDEPARTAMENTONACIMIENTO = Convert.ToDecimal(Convert.ToInt64(vm.CODDEPARTAMENTONACIMIENTO));
            vm.CODDEPARTAMENTORESIDENCIA = Convert.ToDecimal(Convert.ToInt64(vm.CODDEPARTAMENTORESIDENCIA));
            vm.CODCIUDADRESIDENCIA = Convert.ToDecimal(Convert.ToInt64(vm.CODCIUDADRESIDENCIA));
            vm.CODTIPODISCAPACIDAD = Convert.ToDecimal(Convert.ToInt64(vm.CODTIPODISCAPACIDAD));
            vm.CODGRADODISCAPACIDAD = Convert.ToDecimal(Convert.ToInt64(vm.CODGRADODISCAPACIDAD));
            vm.CODMOTIVO = Convert.ToDecimal(Convert.ToInt64(vm.CODMOTIVO));
            vm.CODMOTIVODEVOLUCION = Convert.ToDecimal(Convert.ToInt64(vm.CODMOTIVODEVOLUCION));
            vm.CODAFILIADO = Convert.ToDecimal(Convert.ToInt64(vm.CODAFILIADO));
            vm.CODDEPARTAMENTOCORRESPONDENCIA = Convert.ToDecimal(Convert.ToInt64(vm.CODDEPARTAMENTOCORRESPONDENCIA));
            vm.CODCIUDADCORRESPONDENCIA = Convert.ToDecimal(Convert.ToInt64(vm.CODCIUDADCORRESPONDENCIA));
            vm.TELEFONOCORRESPONDENCIA = Convert.ToDecimal(Convert.ToInt64(vm.TELEFONOCORRESPONDENCIA));
            vm.CODPROCESONOVEDAD = Convert.ToDecimal(Convert.ToInt64(vm.CODPROCESONOVEDAD));
            vm.CODAFILIACIONNOVEDAD = Convert.ToDecimal(Convert.ToInt64(vm.CODAFILIACIONNOVEDAD));
            vm.CODESTADOPROCESOPOSIBLE = Convert.ToDecimal(Convert.ToInt64(vm.CODESTADOPROCESOPOSIBLE));
            vm.CODTIPOAFILIADO = Convert.ToDecimal(Convert.ToInt64(vm.CODTIPOAFILIADO));
            vm.CODTERCERO = Convert.ToDecimal(Convert.ToInt64(vm.CODTERCERO));
            vm.CODTIPOFALLO = Convert.ToDecimal(Convert.ToInt64(vm.CODTIPOFALLO));
            vm.CODMOTIVORETIRO = Convert.ToDecimal(Convert.ToInt64(vm.CODMOTIVORETIRO));
            vm.CODENTIDAD = Convert.ToDecimal(Convert.ToInt64(vm.CODENTIDAD));

            return vm;
        }
        /// <summary>
        /// Metodo utilizado para retirar los decimales del afiliado
        /// </summary>
        /// <param name="modelo">Afiliado_MFM</param>
        /// <returns>Afiliado_MFM</returns>
        protected Afiliado_MFM RetirarDecimalesAfil(Afiliado_MFM modelo)
        {
            // Rounds the member's codes in place. The modelo returned is the same object as vm.
            Afiliado_MFM vm = null;

            vm = modelo;
            vm.CODAFILIADO = Convert.ToDecimal(Convert.ToInt64(vm.CODAFILIADO));
            vm.CODTIPODOCUMENTO = Convert.ToDecimal(Convert.ToInt64(vm.CODTIPODOCUMENTO));
            vm.CODTIPOAFILIADO = Convert.ToDecimal(Convert.ToInt64(vm.CODTIPOAFILIADO));

            vm.CODAFILIADOREF = Convert.ToDecimal(Convert.ToInt64(vm.CODAFILIADOREF));
            vm.CODCIUDADNACIMIENTO = Convert.ToDecimal(Convert.ToInt64(vm.CODCIUDADNACIMIENTO));
            vm.CODPARENTESCO = Convert.ToDecimal(Convert.ToInt64(vm.CODPARENTESCO));
            vm.CODCIUDADRESIDENCIA = Convert.ToDecimal(Convert.ToInt64(vm.CODCIUDADRESIDENCIA));


            vm.CODESTADOCIVIL = Convert.ToDecimal(Convert.ToInt64(vm.CODESTADOCIVIL));
            vm.CODESTADOCIVIL = Convert.ToDecimal(Convert.ToInt64(vm.CODESTADOCIVIL));
            vm.CODTIPODISCAPACIDAD = Convert.ToDecimal(Convert.ToInt64(vm.CODTIPODISCAPACIDAD));
            vm.CODGRADODISCAPACIDAD = Convert.ToDecimal(Convert.ToInt64(vm.CODGRADODISCAPACIDAD));
            vm.CODENTIDAD = Convert.ToDecimal(Convert.ToInt64(vm.CODENTIDAD));

            return modelo;
        }
        #endregion
    }
}
