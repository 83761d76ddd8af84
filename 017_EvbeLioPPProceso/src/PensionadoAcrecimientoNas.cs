/*
 * Specializes DocumentoNasBase for EnumCarpetaAcrecimiento, and its only override,
 * ObtenerCarpetaBase, returns the fixed string "Acrecimiento".
 */
using EvbeLio.PP.Modelo;
using EVROLIN.HG.Proceso;

namespace EvbeLio.PP.Proceso
{
    public class PensionadoAcrecimientoNas : DocumentoNasBase<EnumCarpetaAcrecimiento>
    {
        protected override string ObtenerCarpetaBase()
        {
            return "Acrecimiento";
        }
    }
}
