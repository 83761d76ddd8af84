/*
 * Integer status code plus a message; each Empleador keeps one in EstadoSolicitud.
 */
namespace EvbeLio.PP.Modelo.Cetil.Dto
{
    public class DtoServiceResponse
    {
        public int CodEstadoSolicitud { get; set; }
        public string Mensaje { get; set; }
    }

    
}
