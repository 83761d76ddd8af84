/*
 * Declares three asynchronous operations, each answering with IResponseService: one takes a
 * Peticion_MH, one takes a PeticionArchivoConsultaApi, and ObtenerPeticiones takes no input at
 * all.
 */
using System.Threading.Tasks;
using FendaNo.Modelo.AH;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.PE;
using EvbeLio.GALBEDEX.Interfaces;

namespace EvbeLio.GALBEDEX.Interfaces.ServiciosEntidad
{
    public interface ICertificadoIngRetService
    {
        Task<IResponseService> GenerarPeticionReporte(Peticion_MH request);
        Task<IResponseService> ObtenerPeticionArchivos(PeticionArchivoConsultaApi modelo);
        Task<IResponseService> ObtenerPeticiones();
    }
}
