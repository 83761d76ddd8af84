/*
 * Declares two asynchronous operations answering with IResponseService: one takes an email address
 * string, the other takes no input.
 */
using System.Threading.Tasks;
using FendaNo.Modelo.Email;
using FendaNo.Modelo.HG;
using EvbeLio.GALBEDEX.Interfaces;

namespace EvbeLio.GALBEDEX.Interfaces.ServiciosEntidad
{
    public interface IUtilService
    {
        Task<IResponseService> EnviarCorreo(string email);
        Task<IResponseService> Validar();
    }
}
