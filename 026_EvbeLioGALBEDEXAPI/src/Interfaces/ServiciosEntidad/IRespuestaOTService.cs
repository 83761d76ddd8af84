/*
 * Declares two asynchronous operations answering with IResponseService, with the same signatures
 * as IRespuestaService apart from the parameter name of RegresarAAP.
 */
using System.Threading.Tasks;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.HG;
using FendaNo.Modelo.PE;
using EvbeLio.GALBEDEX.Interfaces;

namespace EvbeLio.GALBEDEX.Interfaces.ServiciosEntidad
{
    public interface IRespuestaOTService
    {
        Task<IResponseService> EditarRespuesta(RespuestaEditar respuesta);
        Task<IResponseService> RegresarAAP(decimal codPrestacion);
    }
}
