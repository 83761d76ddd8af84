using System.Linq;

namespace EvbeLio.PE.BD
{
    public partial class LiquidacionPrestacionProcesoBD
    {
        /// <summary>
        /// Borra la historia de liquidación (detalle y encabezado) que GuardarLiquidacionHistoria guardó con ese consecutivo
        /// (FM LiquidarFalloPrc, cuando el cálculo con intereses falla).
        /// </summary>
        public void EliminarLiquidacionHistoria(decimal codPrestacion, decimal consecutivo)
        {
            var detalle = _PEPrestacionContexto.PreLiquidacionDet_H_MPE.Where(x => x.CODPRESTACION == codPrestacion && x.CONSECUTIVO == consecutivo).ToList();
            if (detalle.Any())
            {
                _PEPrestacionContexto.PreLiquidacionDet_H_MPE.RemoveRange(detalle);
                _PEPrestacionContexto.SaveChanges();
            }

            var historia = _PEPrestacionContexto.PreLiquidacion_H_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion && x.CONSECUTIVO == consecutivo);
            if (historia != null)
            {
                _PEPrestacionContexto.PreLiquidacion_H_MPE.Remove(historia);
                _PEPrestacionContexto.SaveChanges();
            }
        }
    }
}
