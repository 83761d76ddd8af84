/*
 * Argument of IEscalamientoService.Editar: a whole Escalamiento_MTH record plus a user string.
 */
using Escalamiento_MTH = FendaNo.Modelo.PE.Escalamiento_MTH;

namespace EvbeLio.HG.Modelo
{
    public class EscalamientoRespuestaRequest
    {
        public Escalamiento_MTH Escalamiento { get; set; }
        public string Usuario { get; set; }
    }
}
