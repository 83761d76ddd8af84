/*
 * Applies a stored request that changes an employee's payroll bank account. InsertarTramite loads
 * the request through TramitePrc and reads the company's pay frequency to get the date the new
 * account starts. It takes the new account details from the request's JSON data, closes the
 * employee's current payroll accounts and adds the new one. Both changes are saved through the
 * shared context. The outcome is written to the injected response service, which is returned, and
 * failures become error entries instead of exceptions.
 */
using Newtonsoft.Json;
using EvbeLio.PP.Datos;
using EvbeLio.PP.Entidades;
using EvbeLio.PE.Entidades;
using EvbeLio.PP.Interfaces;
using EvbeLio.TL.Modelo;
using EvbeLio.TL.Proceso;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace EvbeLio.PP.Negocio
{
    public class BancoTramiteSe : IBancoTramiteSe
    {
        /// <summary>
        /// Referencia al contexto
        /// </summary>
        private readonly HumanoDbContext _contexto;

        /// <summary>
        /// Referencia al servicio de response
        /// </summary>
        private readonly IResponseService _responseService;

        /// <summary>
        /// Referencia al servicio de excepciones.
        /// </summary>
        private readonly IExceptionHandler _exceptionHandler;

        /// <summary>
        /// Constructor del servicio.
        /// </summary>
        /// <param name="contexto">Contexto</param>
        /// <param name="responseService">Servicio de respuesta.</param>
        /// <param name="exceptionHandler">Servicio de excepciones.</param>
        public BancoTramiteSe(HumanoDbContext contexto, IResponseService responseService,
            IExceptionHandler exceptionHandler)
        {
            _contexto = contexto;
            _responseService = responseService;
            _exceptionHandler = exceptionHandler;
            // Errors already held by the response service are dropped, so a response built by this
            // instance does not start with errors recorded before it was created.
            _responseService.Errores.Clear();
        }

        #region Implementación IBancoTramiteSe

        /// <summary>
        /// Registra la nueva cuenta bancaria de nómina indicada en un trámite.
        /// </summary>
        /// <param name="codTramite">Código del trámite.</param>
        /// <param name="codEmpresa">Código de la empresa.</param>
        public async Task<IResponseService> InsertarTramite(decimal codTramite, decimal codEmpresa)
        {
            try
            {
                try
                {
                    Tramite_MTL tramite;

                    // Obtengo tramite
                    using (TramitePrc tramitePrc = new TramitePrc(_contexto.Motor))
                    {
                        tramite = tramitePrc.Seleccionar(codTramite);
                    }

                    // A missing request or frequency is thrown as ApplicationException only to be
                    // caught by the inner catch below. The caller then sees Estado false with the
                    // message, not an exception.
                    if (tramite == null)
                    {
                        throw new ApplicationException($"Trámite con código \"{codTramite}\" no existe.");
                    }

                    // Takes the first frequency row the query returns for the company; its
                    // FECHAFIN marks the end of the current pay period.
                    Frecuencia_TCL frecuenciaActual = _contexto.HGContext.Frecuencia_TCL
                        .FirstOrDefault(x => x.CODEMPRESA == codEmpresa);

                    if (frecuenciaActual == null)
                    {
                        throw new ApplicationException($"Frecuencia con codEmpresa \"{codEmpresa}\" no existe.");
                    }

                    // Tomo la fecha final y le sumo un dia para evitar ponerla de inicio igual que la final
                    DateTime fechaInicialFrecuencia = frecuenciaActual.FECHAFIN.AddDays(1);

                    // Only accounts flagged as payroll (CUENTANOMINA 1) are loaded, and these are
                    // the ones closed below.
                    List<InformacionBancaria_TPP> cuentasEmpleado = _contexto.HGContext
                        .InformacionBancaria_TPP
                        .Where(x => x.CODEMPLEADO == tramite.CODEMPLEADO && x.CUENTANOMINA == 1).ToList();

                    List<TramiteDato> datosEmpleado = JsonConvert.DeserializeObject<List<TramiteDato>>(
                        tramite.DATOS);

                    // Each cast throws when the returned value is not boxed as exactly that type,
                    // and the inner catch reports it as an error.
                    string numCuenta = (string)datosEmpleado.ObtenerValor("NumeroCuentaNuevo", true);
                    decimal codBanco = (decimal)datosEmpleado.ObtenerValor("CodBancoNuevo", true);
                    decimal codCuentaTipoBanco = (decimal)datosEmpleado.ObtenerValor("CodTipoCuentaBancoNuevo", true);
                    decimal codCiudadBanco = (decimal)datosEmpleado.ObtenerValor("CodCiudadBancoNuevo", true);

                    if (cuentasEmpleado.Any())
                    {
                        InformacionBancaria_TPP cuenta =
                            cuentasEmpleado.FirstOrDefault(x =>
                                x.CODEMPLEADO == tramite.CODEMPLEADO && x.NUMCUENTA == numCuenta);

                        // An active payroll account with the same number means the request was
                        // already applied, so success is reported and nothing is changed or saved.
                        if (cuenta != null)
                        {
                            _responseService.EstablecerRespuesta(true, new
                            {
                                Codigo = tramite.CODEMPLEADO,
                                NumCuenta = numCuenta
                            }, ResponseType.Save);
                            return _responseService;
                        }

                        foreach (InformacionBancaria_TPP item in cuentasEmpleado)
                        {
                            item.FECHAMODIFICACION = DateTime.Now;
                            item.CUENTANOMINA = 0;
                            // Old accounts end the day before the new one starts, which is the
                            // frequency's own FECHAFIN. For a period ending on day D, old accounts
                            // end on D and the new account begins on D+1, so the two never
                            // overlap.
                            item.FECHAFIN = fechaInicialFrecuencia.AddDays(-1);
                        }
                    }

                    // CODCUENTATIPO is stored as text with the format "#0", which rounds away
                    // decimals: 3 becomes "3" and 3.6 becomes "4".
                    InformacionBancaria_TPP nuevaCuenta = new InformacionBancaria_TPP()
                    {
                        CODEMPLEADO = tramite.CODEMPLEADO,
                        NUMCUENTA = numCuenta,
                        CODBANCO = codBanco,
                        FECHAINI = fechaInicialFrecuencia,
                        FECHAFIN = null,
                        CUENTANOMINA = 1,
                        CODCUENTATIPO = codCuentaTipoBanco.ToString("#0"),
                        CODCIUDAD = codCiudadBanco,
                        CODSUCURSAL = null,
                        FECHACREACION = DateTime.Now,
                        FECHAMODIFICACION = DateTime.Now
                    };
                    _contexto.HGContext.InformacionBancaria_TPP.Add(nuevaCuenta);

                    // One save writes both the closed old accounts and the new account.
                    await _contexto.HGContext.SaveChangesAsync();

                    _responseService.EstablecerRespuesta(true, new
                    {
                        Codigo = tramite.CODEMPLEADO.ToString("#0"),
                        NumCuenta = numCuenta
                    }, ResponseType.Save);
                    return _responseService;
                }
                catch (Exception e)
                {
                    // Any failure in the steps above, including the checks thrown on purpose, ends
                    // here. The handler's message is added and Estado is set to false.
                    _responseService.Errores.Add(_exceptionHandler.GetMessage(e));
                    _responseService.Estado = false;
                    return _responseService;
                }
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }
        #endregion
    }
}
