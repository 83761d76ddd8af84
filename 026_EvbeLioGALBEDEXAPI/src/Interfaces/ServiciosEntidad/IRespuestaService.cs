/*
 * Declares an edit taking RespuestaEditar and a RegresarAAP keyed by a decimal prestacion
 * economica code, both asynchronous.
 */
using System.Threading.Tasks;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.HG;
using EvbeLio.GALBEDEX.Interfaces;

namespace EvbeLio.GALBEDEX.Interfaces.ServiciosEntidad
{
    public interface IRespuestaService
    {
        Task<IResponseService> EditarRespuesta(RespuestaEditar respuesta);
        Task<IResponseService> RegresarAAP(decimal codPrestacionEconomica);
    }
}
