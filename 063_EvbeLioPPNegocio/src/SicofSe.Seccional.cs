/*
 * Looks up a branch record by its code and an area record by its code, and reports each result
 * through the shared _responseService. Each lookup opens its own PPContext built from
 * _contexto.Motor. A match sets success with an anonymous projection and Transaccion 1, and no
 * match sets failure with null data and Transaccion 0. An exception appends the handler's message
 * to Errores and clears Estado. ModeloPersonal is a flat personnel shape in which several values
 * appear twice: as a typed "Aux" member and as a string member.
 */
using Microsoft.EntityFrameworkCore.Internal;
using EvbeLio.PP.Datos;
using EvbeLio.PP.Entidades;
using EvbeLio.PP.Interfaces;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Proceso;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace EvbeLio.PP.Negocio
{
    /// <summary>
    /// Permite realizar acciones en la entidad Sucursal.
    /// </summary>
    public partial class SicofSe : ISicofSe
    {
        /// <summary>
        /// Obtiene la seccional.
        /// </summary>
        /// <returns>Retorna un response service con la seccional.</returns>
        async Task<IResponseService> ISicofSe.ObtenerSeccional(int CodNive)
        {
            try
            {
                // The context is created per call and disposed when the using block ends, so no
                // query state carries over between calls.
                using (PPContext datos = new PPContext(_contexto.Motor))
                {
                    // The query runs synchronously, and the later await is on an already completed
                    // Task.FromResult, so this method never yields before returning.
                    var resultado =  datos.Sucursal_TPP.FirstOrDefault(x => x.CODSUCURSAL == CodNive);                   
                    if (resultado != null)
                    {
                        // PadLeft only pads and never truncates: code 5 becomes "05", 12 stays
                        // "12", and 123 stays "123".
                        var sucursal = new { CODSUCURSAL = resultado.CODSUCURSAL.ToString().PadLeft(2, '0'),
                                             SUCURSAL = resultado.SUCURSAL}; 
                                                                               
                        _responseService.EstablecerRespuesta(true, await Task.FromResult(sucursal), Transaccion: 1);                         
                    }
                    else
                    {                         
                        // A missing branch is reported as Estado false with Transaccion 0, but
                        // nothing is added to Errores, so callers can tell "not found" apart from
                        // a failure.
                        _responseService.EstablecerRespuesta(false, null, Transaccion: 0);                       
                    }
                    
                    // Returning inside the using still disposes the context first, which is fine
                    // because the response only holds the projected values.
                    return _responseService;
                }
            }
            catch (Exception ex)
            {
                // The catch does not call EstablecerRespuesta, so only Errores and Estado change
                // here.
                _responseService.Errores.Add(_exceptionHandler.GetMessage(ex));
                _responseService.Estado = false;
            }

            // Reached only when an exception was caught, because both lookup paths return from
            // inside the using block.
            return _responseService;
        }

        /// <summary>
        /// Obtiene el área.
        /// </summary>
        /// <returns>Retorna un response service con el área.</returns>
        async Task<IResponseService> ISicofSe.ObtenerArea(int CodCcos)
        {
            try
            {
                using (PPContext datos = new PPContext(_contexto.Motor))
                {
                    // The projection happens inside the query, so CODAREA and AREA come back
                    // renamed as IdUnidadEjecutora and Nombre. The parameter CodCcos is matched
                    // against CODAREA.
                    var resultado = datos.Area_TPP.Where(x => x.CODAREA == CodCcos).Select(area => new { IdUnidadEjecutora = area.CODAREA, Nombre = area.AREA }).FirstOrDefault();
                    if (resultado != null)
                    {                               
                        _responseService.EstablecerRespuesta(true, await Task.FromResult(resultado), Transaccion: 1);                        
                    }
                    else
                    {                        
                        // As with the branch lookup, no match gives Estado false and Transaccion 0
                        // with Errores left untouched.
                        _responseService.EstablecerRespuesta(false, null, Transaccion: 0);                        
                    }
                    
                    return _responseService;
                }
            }
            catch (Exception ex)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(ex));
                _responseService.Estado = false;
            }

            return _responseService;
        }
    }    
    #region ModeloPersonal
    /// <summary>
    /// Typed members ending in "Aux" sit beside string members of the same name, for example
    /// FechaInicialContratoAux next to FechaInicialContrato.
    /// </summary>
    internal class ModeloPersonal
    {
        public string Cedula { get; set; }
        public string Apellido { get; set; }
        public string Nombre { get; set; }
        public string Direccion { get; set; }
        public decimal CodCiudad { get; set; }
        public string Ciudad { get; set; }
        public string Departamento { get; set; }
        public string Cargo { get; set; }
        public decimal? seccionalAux { get; set; }
        public string Seccional { get; set; }
        public string Despachos { get; set; }
        public decimal codarea { get; set; }
        public string UnidadEjecutora { get; set; }
        public string NumeroContrato { get; set; }
        public DateTime FechaInicialContratoAux { get; set; }
        public string FechaInicialContrato { get; set; }
        /// <summary>
        /// Nullable, unlike FechaInicialContratoAux, so a record may have no expiry date.
        /// </summary>
        public DateTime? FechaVencimientoAux { get; set; }
        public string FechaVencimiento { get; set; }
        public string Novedad { get; set; }
        public decimal NovedadAux { get; set; }
        public string FechaInicialNovedad { get; set; }
        public string FechaFinalNovedad { get; set; }
        public DateTime? FechaInicialNovedadAux { get; set; }
        public DateTime? FechaFinalNovedadAux { get; set; }

        public DateTime FechaCreacion { get; set; }

        /// <summary>
        /// Navigation-style members that hold whole entity objects alongside the flat fields.
        /// </summary>
        public NovVinculacion_TPP novvinculacion { get; set; }

        public Ausencia_TSS ausencia { get; set; }

        public VinculacionDetalle_TPP vinculaciondetalle { get; set; }

        // Columns of the Sicof model (modelopersonal) that SicofSe.cs filters and orders on, and
        // the link code that SicofSe.PersonalSe.cs compares.
        public decimal CodSitu { get; set; }
        public bool Estado { get; set; }
        public bool EsCargoLibreNombramiento { get; set; }
        public decimal IdVinculacion { get; set; }
        public string UsuarioModificacion { get; set; }
        public DateTime? FechaModificacion { get; set; }
        public DateTime FechaFinalContratoAux { get; set; }
        public decimal CodVinculacion { get; set; }
    }
    #endregion
}
