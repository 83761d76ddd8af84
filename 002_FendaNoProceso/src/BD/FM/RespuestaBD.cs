using System.Threading.Tasks;
using FendaNo.BD.Contexto;
using FendaNo.Modelo.FM;
using Microsoft.EntityFrameworkCore;

namespace FendaNo.BD.FM
{
    /// <summary>
    /// Respuesta de GALBEDEX a una prestación (RespuestaPrestacion_TPE: resultado y observación),
    /// como AnticipoBD.EditarRespuesta para los demás campos de la respuesta.
    /// </summary>
    public class RespuestaBD : BaseBD
    {
        private readonly PEContexto _contexto;

        public RespuestaBD(Motor motor) : base(motor)
        {
            _contexto = motor.PEContexto;
        }

        public async Task EditarRespuesta(RespuestaEditar respuesta)
        {
            // Se actualiza la primera fila de respuesta de la prestación; una fila por prestación.
            var respuestaPrestacion = await _contexto.RespuestaPrestacion_MPE.FirstOrDefaultAsync(x => x.CODPRESTACIONECONOMICA == respuesta.CodPrestacionEconomica);

            respuestaPrestacion.CODRESULTADOFOMAG = respuesta.ResultadoGalbedex;
            respuestaPrestacion.OBSERVACIONFOMAG = respuesta.ObservacionGALBEDEX;

            await _contexto.SaveChangesAsync();
        }
    }
}
