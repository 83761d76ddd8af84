using FendaNo.BD.Contexto;
using FendaNo.Modelo.PE;
using System.Collections.Generic;
using System.Linq;

namespace FendaNo.BD.PE
{
    /// <summary>
    /// The acto list 002 PrestacionAuxilioPrc calls and no 030 piece holds (the logic of 039's AuxilioActoBD.SeleccionarAuxilioActoLista
    /// over the kept model).
    /// </summary>
    public partial class PrestacionAuxilioBD
    {
        /// <summary>
        /// Actos del auxilio en la base de la entidad, el más reciente primero, cada uno con sus pasos (detalle), su notificación
        /// y el estado de ésta, y su recurso si lo tiene.
        /// </summary>
        public List<AuxilioActo_M> SeleccionarAuxilioActoLista(decimal codPrestacion, string cadenaConexion)
        {
            using (PEParticularContexto contexto = new PEParticularContexto(cadenaConexion, Motor.Settings))
            {
                var lista = contexto.AuxilioActo_MPE.Where(x => x.CODPRESTACION == codPrestacion)
                    .OrderByDescending(x => x.CODAUXILIOACTO).ToList()
                    .Select(x => new AuxilioActo_M { AuxilioActo = x }).ToList();

                foreach (var item in lista)
                {
                    item.AuxilioActoDetLista = SeleccionarAuxilioActoDetLista(item.AuxilioActo.CODAUXILIOACTO, contexto);
                    item.ActoNotificacion = contexto.ActoNotifAuxilio_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion && x.CODAUXILIOACTO == item.AuxilioActo.CODAUXILIOACTO);
                    if (item.ActoNotificacion != null)
                        item.EstadoNotificacion = contexto.ActoNotifEstado_MPE.Where(x => x.CODACTONOTIFESTADO == item.ActoNotificacion.CODACTONOTIFESTADO).Select(x => x.ACTONOTIFESTADO).FirstOrDefault();
                    item.AuxilioRecurso = contexto.AuxilioRecurso_MPE.FirstOrDefault(x => x.CODAUXILIOACTO == item.AuxilioActo.CODAUXILIOACTO);
                }

                return lista;
            }
        }
    }
}
