using EvbeLio.FM.Interfaces;
using EvbeLio.FM.Interfaces.ServiciosEntidad;
using EvbeLio.FM.Modelo;
using EvbeLio.FM.Proceso;
using System;
using System.Threading.Tasks;

namespace EvbeLio.FM.Interfaces.ServiciosEntidad
{
    /// <summary>
    /// Contrato de ProcesoGALBEDEXService que el controlador recibe por inyección.
    /// </summary>
    public interface IProcesoGALBEDEXService
    {
        Task<IResponseService> SincronizarDatosAccion(SincronizarDatosRequest_M request);
        Task<IResponseService> InicializarConsultaArchivo(ConsultaArchivoRequest_M request);
    }
}
