using System.Collections.Generic;
using System.Linq;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.TO;

namespace FendaNo.BD.PE.TO
{
    public partial class AuxilioActoBD_TO
    {
        /// <summary>
        /// Actos del auxilio con su paso del flujo (los pasos, de la base de la entidad como en SeleccionarAuxilioActoDetLista),
        /// el estado del último detalle y su notificación; con soloPasofinal "S", solo los del paso final. Lógica de su homónima
        /// de EvbeLio.PE.BD.AuxilioActoBD.
        /// </summary>
        public List<AuxilioActoItem_M_TO> SeleccionarAuxilioActoLista(decimal codPrestacion, string soloPasofinal, string cadenaConexion)
        {
            List<AuxilioActoFlujo_MPE> flujos;
            using (var peParticularContexto = new Contexto.PEParticularContexto(cadenaConexion, Motor.Settings))
            {
                flujos = peParticularContexto.AuxilioActoFlujo_MPE.ToList();
            }

            var lista = _peContexto.AuxilioActo_MPE.Where(x => x.CODPRESTACION == codPrestacion).ToList()
                .Join(flujos, aa => aa.CODAUXILIOACTOFLUJO, aaf => aaf.CODAUXILIOACTOFLUJO, (aa, aaf) => new AuxilioActoItem_M_TO
                {
                    CodAuxilioActo = aa.CODAUXILIOACTO,
                    AuxilioActo = aa,
                    EsPasoFinal = aaf.ESPASOFINAL,
                    Paso = aaf.PASO
                }).ToList();

            foreach (var item in lista)
            {
                item.EstadoAADet = _peContexto.AuxilioActoDet_MPE.Where(x => x.CODAUXILIOACTO == item.CodAuxilioActo).OrderByDescending(x => x.CODAUXILIOACTODET).FirstOrDefault()?.ESTADO;
                item.ActoNotifAuxilio = _peContexto.ActoNotifAuxilio_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion && x.CODAUXILIOACTO == item.CodAuxilioActo);
                if (item.ActoNotifAuxilio != null)
                    item.EstadoNotificacion = _peContexto.ActoNotifEstado_MPE.Where(x => x.CODACTONOTIFESTADO == item.ActoNotifAuxilio.CODACTONOTIFESTADO).Select(x => x.ACTONOTIFESTADO).FirstOrDefault();
            }

            if (soloPasofinal == "S") lista = lista.Where(x => x.EsPasoFinal == "S").ToList();

            return lista;
        }
    }
}
