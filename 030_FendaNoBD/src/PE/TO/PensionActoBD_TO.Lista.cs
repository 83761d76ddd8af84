using System.Collections.Generic;
using System.Linq;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.TO;

namespace FendaNo.BD.PE.TO
{
    public partial class PensionActoBD_TO
    {
        /// <summary>
        /// Actos de la pensión con su paso del flujo (los pasos, de la base de la entidad como en SeleccionarPensionActoDetLista),
        /// el estado del último detalle y su notificación; con soloPasofinal "S", solo los del paso final. Lógica de su homónima
        /// de EvbeLio.PE.BD.PensionActoBD.
        /// </summary>
        public List<PensionActoItem_M_TO> SeleccionarPensionActoLista(decimal codPrestacion, string soloPasofinal, string cadenaConexion)
        {
            List<PensionActoFlujo_MPE> flujos;
            using (var peParticularContexto = new Contexto.PEParticularContexto(cadenaConexion, Motor.Settings))
            {
                flujos = peParticularContexto.PensionActoFlujo_MPE.ToList();
            }

            var lista = _peContexto.PensionActo_MPE.Where(x => x.CODPRESTACION == codPrestacion).ToList()
                .Join(flujos, aa => aa.CODPENSIONACTOFLUJO, aaf => aaf.CODPENSIONACTOFLUJO, (aa, aaf) => new PensionActoItem_M_TO
                {
                    CodPensionActo = aa.CODPENSIONACTO,
                    PensionActo = aa,
                    EsPasoFinal = aaf.ESPASOFINAL,
                    Paso = aaf.PASO
                }).ToList();

            foreach (var item in lista)
            {
                item.EstadoAADet = _peContexto.PensionActoDet_MPE.Where(x => x.CODPENSIONACTO == item.CodPensionActo).OrderByDescending(x => x.CODPENSIONACTODET).FirstOrDefault()?.ESTADO;
                item.ActoNotifPension = _peContexto.ActoNotifPension_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion && x.CODPENSIONACTO == item.CodPensionActo);
                if (item.ActoNotifPension != null)
                    item.EstadoNotificacion = _peContexto.ActoNotifEstado_MPE.Where(x => x.CODACTONOTIFESTADO == item.ActoNotifPension.CODACTONOTIFESTADO).Select(x => x.ACTONOTIFESTADO).FirstOrDefault();
            }

            if (soloPasofinal == "S") lista = lista.Where(x => x.EsPasoFinal == "S").ToList();

            return lista;
        }
    }
}
