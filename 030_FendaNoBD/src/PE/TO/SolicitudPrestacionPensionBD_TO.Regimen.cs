using System.Linq;

namespace FendaNo.BD.PE.TO
{
    public partial class SolicitudPrestacionPensionBD_TO
    {
        /// <summary>
        /// Régimen de pensión guardado en la última prestación del empleado que lo tiene; null si ninguna lo tiene (lógica
        /// de su homónima de EvbeLio.PE.BD.SolicitudPrestacionPensionBD).
        /// </summary>
        public string ObtenerRegimenPension(decimal codEmpleado)
        {
            return _peContexto.PrestacionInfo_MPE.Where(x => x.CODEMPLEADO == codEmpleado && x.REGIMENPENSION != null)
                .OrderByDescending(x => x.CODPRESTACION)
                .Select(x => x.REGIMENPENSION)
                .FirstOrDefault();
        }
    }
}
